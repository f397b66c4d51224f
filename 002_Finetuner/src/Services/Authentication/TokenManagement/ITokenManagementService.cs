namespace Finetuner.Services.Authentication.TokenManagement
{
    /// <summary>
    /// A service for handling tokens.
    /// Implements <see cref="Welsarex.Core.IService"/>
    /// </summary>
    public interface ITokenManagementService : Welsarex.Core.IService
    {
        /// <summary>
        /// Gets a saved backend token. This is the token used for all communication with the backend.
        /// </summary>
        /// <returns></returns>
        string GetBackendToken();

        /// <summary>
        /// Gets the public signing key
        /// </summary>
        string GetPublicSigningKey();

        /// <summary>
        /// Saves both the JWT and the public sigining key given when logging in
        /// </summary>
        void SaveLoginTokens(string publicSigningKey, string backendToken);

        /// <summary>
        /// Gets a saved notitifcations token
        /// </summary>
        /// <returns></returns>
        string GetNotificationsToken();

        /// <summary>
        /// Saves the notifications token to "local storage"
        /// </summary>
        /// <param name="notificationsToken">The token to be stored</param>
        void SaveNotificationsToken(string notificationsToken);

        /// <summary>
        /// Checks wheter the currently stored backend token is still valid (ie, not expired)
        /// </summary>
        /// <returns></returns>
        bool IsBackendTokenValid();
    }
}
