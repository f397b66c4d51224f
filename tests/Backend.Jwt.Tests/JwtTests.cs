using System.Security.Cryptography;
using Microsoft.IdentityModel.Tokens;
using Welsarex.Asgard.Backend.Jwt;
using Xunit;

public class JwtTests
{
    /// <summary>
    /// One 2048-bit key is created once for the class and shared by every test.
    /// </summary>
    private static readonly RSA Rsa = RSA.Create(2048);

    private static string Build(RSA key, string issuer = "iss", string audience = "aud") =>
        new JwtBuilder().CreateJwt(new RsaSecurityKey(key)).FromIssuer(issuer).ForAudience(audience)
            .WithUserIdentity("user@example.org").WithClaim(DradedorClaims.UserId, "42");

    /// <summary>
    /// Only the public half is exported here, so validation must succeed without the private key.
    /// </summary>
    private static bool Validate(string token, RSA key, string issuer = "iss", string audience = "aud") =>
        new JwtValidator().ValidateJwt(token).WithKey(new RsaSecurityKey(key.ExportParameters(false)))
            .FromIssuer(issuer).ForAudience(audience);

    [Fact]
    public void BuiltTokenIsAcceptedWithThePublicKeyFromXml()
    {
        // The public key goes through XML and back before it is used for validation.
        var publicKey = RsaKeyHelpers.LoadKey(RsaKeyHelpers.ToXmlString(Rsa.ExportParameters(false)));
        bool valid = new JwtValidator().ValidateJwt(Build(Rsa)).WithKey(publicKey).FromIssuer("iss").ForAudience("aud");
        Assert.True(valid);
    }

    [Fact]
    public void TamperedOrForeignTokensAreRefused()
    {
        var token = Build(Rsa);
        var parts = token.Split('.');
        // The original header and signature are kept while the payload is replaced, so the
        // signature no longer matches the payload.
        var forged = parts[0] + "." + Base64UrlEncoder.Encode("{\"unique_name\":\"other\",\"iss\":\"iss\",\"aud\":\"aud\"}") + "." + parts[2];
        Assert.False(Validate(forged, Rsa));
        // A token signed by an unrelated key is refused.
        Assert.False(Validate(Build(RSA.Create(2048)), Rsa));
        Assert.False(Validate(token, Rsa, issuer: "other"));
        Assert.False(Validate(token, Rsa, audience: "other"));
        // Malformed and null tokens must give false instead of throwing.
        Assert.False(Validate("not-a-token", Rsa));
        Assert.False(Validate(null, Rsa));
    }
}
