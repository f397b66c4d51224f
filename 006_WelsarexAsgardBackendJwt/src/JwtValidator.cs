/*
 * Gathers a serialized token, the accepted keys, one issuer and one audience through chained
 * setters, then validates when the validator is converted to bool. The conversion builds
 * TokenValidationParameters from the stored state and lets JwtSecurityTokenHandler check the
 * signature, issuer, audience and lifetime, returning true on success. Failures raised as
 * SecurityTokenException or ArgumentException yield false instead of propagating.
 */
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;

namespace Welsarex.Asgard.Backend.Jwt
{
    public class JwtValidator
    {
        private string signedToken;
        private string audience;
        private string issuer;
        /// <summary>
        /// Keys from WithKey and WithKeys accumulate, and any one of them may verify the signature.
        /// </summary>
        private List<SecurityKey> validationKeys = new List<SecurityKey>();

        public JwtValidator ValidateJwt(string signedToken)
        {
            this.signedToken = signedToken;
            return this;
        }

        public JwtValidator WithKey(RsaSecurityKey validationKey)
        {
            this.validationKeys.Add(validationKey);
            return this;
        }

        public JwtValidator WithKeys(IEnumerable<SecurityKey> validationKeys)
        {
            this.validationKeys.AddRange(validationKeys);
            return this;
        }

        public JwtValidator FromIssuer(string issuer)
        {
            this.issuer = issuer;
            return this;
        }

        public JwtValidator ForAudience(string audience)
        {
            this.audience = audience;
            return this;
        }
        
        public static implicit operator bool(JwtValidator validator)
        {
            var issuers = new string[] { validator.issuer };
            var audiences = new string[] { validator.audience };

            var validationParameters = new TokenValidationParameters
            {
                ValidIssuers = issuers,
                ValidAudiences = audiences,
                IssuerSigningKeys = validator.validationKeys
            };

            try
            {
                SecurityToken validatedToken;
                var tokenHandler = new JwtSecurityTokenHandler();
                // The principal and validated token are not used; only whether this call throws
                // decides the result.
                var principal = tokenHandler.ValidateToken(validator.signedToken, validationParameters, out validatedToken);

                return true;
            }
            catch (SecurityTokenException)
            {
                return false;
            }
            catch (System.ArgumentException)
            {
                return false;
            }
        }
    }
}
