/*
 * Holds the OpenID Connect standard claim name used to read a user's email.
 */
namespace Finetuner.Abstractions
{
    public class Auth0Constants
    {
        public static class OidcStandardClaims
        {
            public const string Email = "email";
        }
    }
}
