namespace Welsarex.Asgard.Backend.Models.Common
{
    /// <summary>
    /// No explicit values, so inserting a member shifts every later numeric code.
    /// </summary>
    public enum BackEndErrorCode
    {
        NotFound,
        UserWithEmailExists,
        Unauthorized,
        ServerError,
        InvalidArgument,
        InvalidUserkey,
        MissingMandatoryUserData,
        MissingMandatoryUserPolicies,
        MissingApiKey,
        InvalidApikey,
        AppIdorVersionIdInv,

        // The user key sent in X-User-Key is the backend token.
        BackendTokenInvalid = InvalidUserkey
    }
}
