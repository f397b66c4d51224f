/*
 * Compile-time constants naming the Auth0 domain and client identifier.
 */
namespace Finetuner.Helpers
{
    public static class Auth0Settings
    {
        public const string Auth0Domain = "auth.example";
	    public const string Auth0ClientId = "YOUR_AUTH0_CLIENT_ID";
    }
}
