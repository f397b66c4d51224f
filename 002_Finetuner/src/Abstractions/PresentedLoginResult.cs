/*
 * Immutable pair of the email and access token from a login UI, both fixed at construction without
 * checks, so either may be null.
 */
namespace Finetuner.Abstractions
{
    public class PresentedLoginResult
    {
        public string Email { get; }
        public string AccessToken { get; }

        public PresentedLoginResult(string email, string accessToken)
        {
            Email = email;
            AccessToken = accessToken;
        }
    }
}
