namespace Welsarex.Core.Data.Storage
{
    /// <summary>An object that data storages serialise and keep under its identity.</summary>
    public interface ISerializableObject : IIdentity
    {
    }
}
