/*
 * Endpoint identity given as two strings, a display name and a unique address.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common
{
    public interface IEndpoint
    {
        string DisplayName { get; }
        string UniqueAddress { get; }
    }
}
