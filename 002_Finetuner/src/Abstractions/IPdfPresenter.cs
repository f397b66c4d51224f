/*
 * Shows a PDF identified by file name as an awaitable operation.
 */
using System.Threading.Tasks;

namespace Finetuner.Abstractions
{
    public interface IPdfPresenter
    {
        Task PresentPdf(string filename);
    }
}
