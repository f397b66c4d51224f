namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Services
{
    using Welsarex.Core;

    /// <summary>
    /// Creates the connections and listeners of a communication interface, asked by the type wanted.
    /// </summary>
    public interface IConnectionFactory : IFactory
    {
    }
}
