/*
 * Asynchronously obtains a picked image as raw bytes.
 */
using System.Threading.Tasks;

namespace Finetuner.Abstractions
{
    public interface IPicturePicker
    {
        Task<byte[]> GetImageStreamAsync();
    }
}
