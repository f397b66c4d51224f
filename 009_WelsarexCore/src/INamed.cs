namespace Welsarex.Core
{
    /// <summary>
    /// Interface representing an unambigously named class or object;
    /// </summary>
    public interface INamed
    {
        /// <summary>The name of the implementer</summary>
        string Name { get; }
    }
}
