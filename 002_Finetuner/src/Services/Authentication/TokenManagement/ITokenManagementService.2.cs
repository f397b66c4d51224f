/*
 * Holds login tokens: the backend token and public signing key are saved together, the
 * notifications token separately, and the backend token's validity can be checked.
 */
namespace Finetuner.Services.Authentication.TokenManagement
{
    public interface ITokenManagementService
    {
        string GetBackendToken();
        string GetPublicSigningKey();
        void SaveLoginTokens(string publicSigningKey, string backendToken);
        string GetNotificationsToken();
        void SaveNotificationsToken(string notificationsToken);
        bool IsBackendTokenValid();
    }
}
