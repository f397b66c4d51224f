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
        MissingPolicies = 4
    }
}
