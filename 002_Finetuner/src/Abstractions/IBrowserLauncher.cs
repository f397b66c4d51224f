/*
 * Abstracts opening a web address in a browser as an awaitable operation.
 */
using System;
using System.Threading.Tasks;

namespace Finetuner.Abstractions
{
    public interface IBrowserLauncher
    {
        Task OpenWebSiteAsync(Uri uri);
    }
}
