namespace Welsarex.Asgard.Backend.Models.Common
{
    /// <summary>
    /// Unaccepted is 0, so a default value means no decision yet.
    /// </summary>
    public enum PolicyAcceptanceState
    {
        Unaccepted      = 0,
        Accepted        = 1,
        Rejected        = 2,

        // Names the app uses for the same states.
        Unhandled       = Unaccepted,
        Accept          = Accepted,
        Decline         = Rejected,
        Declined        = Rejected
    }
}
