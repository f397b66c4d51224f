// Stand-in for the hosted sign-in page that the phone shows (a sign-in service, not rebuilt here):
// it hands back the e-mail address from the setting FINETUNER_LOGIN_EMAIL and, as the access token,
// what the backend replacement (stubs/BackendServer) accepts from its sign-in: that address.
// Without the setting it answers as a user who closed the page (no access token).
using System;
using System.Threading.Tasks;
using Finetuner.Abstractions;

namespace SignIn
{
    public class LoginUiPresenter : ILoginUiPresenter
    {
        public Task<PresentedLoginResult> PresentLoginUiAsync()
        {
            var email = Environment.GetEnvironmentVariable("FINETUNER_LOGIN_EMAIL");
            return Task.FromResult(new PresentedLoginResult(email, string.IsNullOrEmpty(email) ? null : email));
        }
    }
}
