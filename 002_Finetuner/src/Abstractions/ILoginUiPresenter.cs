/*
 * Shows a login interface and, when awaited, returns the signed-in email and access token.
 */
using System.Threading.Tasks;

namespace Finetuner.Abstractions
{
    public interface ILoginUiPresenter
    {
        Task<PresentedLoginResult> PresentLoginUiAsync();
    }
}
