namespace Welsarex.Asgard.Backend.Models.Common
{
    /// <summary>
    /// Created is 0, so a default state is a newly created user.
    /// </summary>
    public enum UserState
    {
        Created         = 0,
        Enabled         = 1,
        Disabled        = 2,
        MissingData     = 3,
        MissingPolicies = 4,

        // Names the app uses: Undefined is no state stored yet; the others name the states above.
        Undefined       = -1,
        Active          = Enabled,
        Confirmed       = Enabled,
        Incomplete      = MissingData,
        PolicyPartlyAccepted = MissingPolicies
    }
}
