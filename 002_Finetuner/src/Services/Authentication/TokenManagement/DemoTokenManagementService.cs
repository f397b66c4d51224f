/*
 * Token handling for demo mode. Each of the five get and save members throws
 * NotSupportedException, and the validity check reports false.
 */
using System;
using Finetuner.Helpers;

namespace Finetuner.Services.Authentication.TokenManagement
{
    /// <summary>
    /// Implements <see cref="ITokenManagementService"/>
    /// </summary>
    public class DemoTokenManagementService : Welsarex.Core.Service, ITokenManagementService
    {
        /// <summary>
        /// <see cref="ITokenManagementService.GetBackendToken"/>
        /// </summary>
        public string GetBackendToken()
        {
            // This throws rather than returning null, so any caller that reaches it in demo mode
            // fails with NotSupportedException.
            throw new NotSupportedException("Not available in demo mode.");
        }

        /// <summary>
        /// <see cref="ITokenManagementService.GetPublicSigningKey"/>
        /// </summary>
        public string GetPublicSigningKey()
        {
            throw new NotSupportedException("Not available in demo mode.");
        }

        /// <summary>
        /// <see cref="ITokenManagementService.SaveLoginTokens(string, string)"/>
        /// </summary>
        public void SaveLoginTokens(string publicSigningKey, string backendToken)
        {
            // Nothing is stored, because the call throws before anything is written to Settings.
            throw new NotSupportedException("Not available in demo mode.");
        }

        /// <summary>
        /// <see cref="ITokenManagementService.GetNotificationsToken"/>
        /// </summary>
        public string GetNotificationsToken()
        {
            // LoginService.LoginAndStoreResources reads the notifications token through this
            // method, so that login path throws whenever this class is the registered token
            // service.
            throw new NotSupportedException("Not available in demo mode.");
        }

        /// <summary>
        /// <see cref="ITokenManagementService.SaveNotificationsToken(string)"/>
        /// </summary>
        public void SaveNotificationsToken(string notificationsToken)
        {
            throw new NotSupportedException("Not available in demo mode.");
        }

        /// <summary>
        /// <see cref="ITokenManagementService.IsBackendTokenValid"/>
        /// </summary>
        public bool IsBackendTokenValid()
        {
            // This is the only member that returns instead of throwing, and it never treats a
            // token as valid.
            return false;
        }
    }
}
