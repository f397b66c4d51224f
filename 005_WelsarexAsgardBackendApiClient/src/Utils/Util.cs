/*
 * Static helpers: one that only touches a type argument, and one that validates a JWT against an
 * RSA public key, an issuer and an audience before decoding it.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using Welsarex.Asgard.Backend.Jwt;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Core.Diagnostics.Loggers;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace Welsarex.Asgard.Backend.ApiClient.Utils
{
	public static class Util
	{
		public static void EnsureStaticReference<T>()
		{
			var userType = typeof(T);
			// typeof(T) is never null, so this throw does not run; the call only references T.
			if (userType == null) throw new Exception("This code is used to ensure that the compiler will include assembly");
		}

		public static JwtSecurityToken ValidateAndReadJwt(string token, string publicKeyXml, string issuer, string audience)
		{
			var key = RsaKeyHelpers.LoadKey(publicKeyXml);
			var validator = new JwtValidator();
			var jwtValidResult = validator
				.ValidateJwt(token)
				.WithKey(key)
				.FromIssuer(issuer)
				.ForAudience(audience);

			// A failed validation throws UnauthorizedAccessException, and the token is decoded
			// only after validation passes.
			if (!jwtValidResult)
			{
				throw new UnauthorizedAccessException("Token is not valid");
			}
			var jwtHandler = new JwtSecurityTokenHandler();

			// ReadJwtToken only decodes the token; the signature, issuer and audience were checked
			// above.
			var jwtTokenDecoded = jwtHandler.ReadJwtToken(token);

			return jwtTokenDecoded;
		}
	}
}
