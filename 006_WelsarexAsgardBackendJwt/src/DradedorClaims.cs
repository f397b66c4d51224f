/*
 * Holds constant claim-type strings for device, user id and user status claims.
 */
namespace Welsarex.Asgard.Backend.Jwt
{
    public class DradedorClaims
    {
        public const string Device = "com.dradedor.device";

        public const string UserId = "com.dradedor.userId";

        public const string UserStatus = "com.dradedor.userStatus";
    }
}
