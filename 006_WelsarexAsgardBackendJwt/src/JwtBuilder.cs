/*
 * Collects a signing key, issuer, audience, subject name, extra claims and lifetime through
 * chained setters, then produces an RSA-SHA256 signed JWT when the builder is converted to
 * JwtSecurityToken or string. Each setter stores a value and returns the same instance, so calls
 * can be chained in any order, and only the conversions read the state. Converting to string first
 * runs the token conversion and then serializes the result in compact form. Claims accumulate
 * across WithClaim calls and are never cleared, so reusing one builder carries earlier claims into
 * later tokens.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Principal;
using Microsoft.IdentityModel.Tokens;

namespace Welsarex.Asgard.Backend.Jwt
{
    public class JwtBuilder
    {
        /// <summary>
        /// Lifetime stays at one day when ExpiresInDays is never called.
        /// </summary>
        private int expiryPeriodInDays = 1;
        private string audience;
        private string issuer;
        private string identityName;
        private RsaSecurityKey signingKey;
        private List<Claim> claims = new List<Claim>();

        public JwtBuilder CreateJwt(RsaSecurityKey signingKey)
        {
            this.signingKey = signingKey;
            return this;
        }

        public JwtBuilder FromIssuer(string issuer)
        {
            this.issuer = issuer;
            return this;
        }

        public JwtBuilder ForAudience(string audience)
        {
            this.audience = audience;
            return this;
        }

        public JwtBuilder WithUserIdentity(string identityName)
        {
            this.identityName = identityName;
            return this;
        }

        public JwtBuilder WithClaim(string claimType, string claimValue)
        {
            this.claims.Add(new Claim(claimType, claimValue));
            return this;
        }
        
        public JwtBuilder ExpiresInDays(int expiryPeriodInDays)
        {
            this.expiryPeriodInDays = expiryPeriodInDays;
            return this;
        }

        public static implicit operator JwtSecurityToken(JwtBuilder builder)
        {
            var credentials = new SigningCredentials(builder.signingKey, SecurityAlgorithms.RsaSha256);
            var identity = new GenericIdentity(builder.identityName);
            // Claims added with WithClaim sit alongside the name claim taken from the
            // GenericIdentity.
            var subject = new ClaimsIdentity(identity, builder.claims);
            // IssuedAt, NotBefore and Expires all share this one instant, so with the default of
            // one day a token issued at 10:00 expires at 10:00 the next day.
            var now = builder.GetDateTimeNow();

            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Audience = builder.audience,
                Issuer = builder.issuer,
                Subject = subject,
                SigningCredentials = credentials,
                IssuedAt = now,
                Expires = now.AddDays(builder.expiryPeriodInDays),
                NotBefore = now
            };

            var tokenHandler = new JwtSecurityTokenHandler();
            var token = (JwtSecurityToken)tokenHandler.CreateJwtSecurityToken(tokenDescriptor);
            return token;
        }

        public static implicit operator string(JwtBuilder jwtBuilder)
        {
            // Assigning to SecurityToken goes through the JwtSecurityToken conversion above, which
            // builds and signs the token.
            SecurityToken tokenString = jwtBuilder;
            var tokenHandler = new JwtSecurityTokenHandler();
            return tokenHandler.WriteToken(tokenString);
        }

        protected DateTime GetDateTimeNow()
        {
            return DateTime.Now;
        }
    }
}
