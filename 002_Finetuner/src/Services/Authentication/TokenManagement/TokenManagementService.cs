/*
 * Keeps the backend token, public signing key and notifications token in Settings. It checks the
 * stored backend token by validating it as a JWT against the stored signing key and the configured
 * issuer and audience. Outside demo mode, SaveLoginTokens must have stored a token and key before
 * IsBackendTokenValid can return true.
 */
using Welsarex.Asgard.Backend.ApiClient.Utils;
using System;
using Finetuner.Helpers;

namespace Finetuner.Services.Authentication.TokenManagement
{
    /// <summary>
    /// Implements <see cref="ITokenManagementService"/>.
    /// </summary>
    public class TokenManagementService : Welsarex.Core.Service, ITokenManagementService
    {
        // Issuer and audience come from the settings FINETUNER_BACKEND_ISSUER and
        // FINETUNER_BACKEND_AUDIENCE, as the backend's do.
        private static readonly string TokenIssuer = Environment.GetEnvironmentVariable("FINETUNER_BACKEND_ISSUER") ?? "https://api-backend.example/api";

        /// <summary>
        /// Falls back to the fixed client audience when the variable is unset. Because the field is
        /// static readonly, the value is read only once per process.
        /// </summary>
        private static readonly string TokenValidationAudience = Environment.GetEnvironmentVariable("FINETUNER_BACKEND_AUDIENCE") ?? "Finetuner.Client";

        /// <summary>
        /// <see cref="ITokenManagementService.GetBackendToken"/>
        /// </summary>
        public string GetBackendToken()
        {
            return Settings.BackendToken;
        }

        /// <summary>
        /// <see cref="ITokenManagementService.GetPublicSigningKey"/>
        /// </summary>
        public string GetPublicSigningKey()
        {
            return Settings.PublicSigningKey;
        }

        /// <summary>
        /// <see cref="ITokenManagementService.SaveLoginTokens(string, string)"/>
        /// </summary>
        public void SaveLoginTokens(string publicSigningKey, string backendToken)
        {
            // Both values are written in one call, and IsBackendTokenValid reads them back as a
            // pair.
            Settings.PublicSigningKey = publicSigningKey;
            Settings.BackendToken = backendToken;
        }

        /// <summary>
        /// <see cref="ITokenManagementService.GetNotificationsToken"/>
        /// </summary>
        public string GetNotificationsToken()
        {
            return Settings.NotificationsToken;
        }

        /// <summary>
        /// <see cref="ITokenManagementService.SaveNotificationsToken(string)"/>
        /// </summary>
        public void SaveNotificationsToken(string notificationsToken)
        {
            Settings.NotificationsToken = notificationsToken;
        }

        /// <summary>
        /// <see cref="ITokenManagementService.IsBackendTokenValid"/>
        /// </summary>
        public bool IsBackendTokenValid()
        {
            // Demo mode returns true straight away without reading any token.
            if (Settings.IsDemoMode)
                return true;

            var jwtStr = GetBackendToken();
            // A missing or empty token counts as invalid, and no validation is attempted.
            if (string.IsNullOrEmpty(jwtStr))
                return false;

            System.IdentityModel.Tokens.Jwt.JwtSecurityToken jwt;
            // Any exception from the validation helper is reported as false instead of being
            // propagated.
            try
            {
                jwt = Util.ValidateAndReadJwt(jwtStr, GetPublicSigningKey(), TokenIssuer, TokenValidationAudience);
            }
            catch (Exception)
            {
                return false;
            }

            // A token that passed validation counts as valid only if its string form is non-empty.
            return !string.IsNullOrEmpty(jwt.ToString());
        }
    }
}
