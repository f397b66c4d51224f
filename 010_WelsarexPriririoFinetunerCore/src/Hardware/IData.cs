using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    /// <summary>
    /// A data model that a medical device reads and writes; found through the service queries.
    /// </summary>
    public interface IData : IService
    {
    }
}
