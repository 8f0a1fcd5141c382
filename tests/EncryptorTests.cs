/*
 * Checks that Encrypt and Decrypt round-trip empty and non-ASCII text, and that HashPassword is
 * repeatable, differs by password, and ignores case when its flag is false.
 */
using NTierEncryptor;
using Xunit;

public class EncryptorTests
{
    [Fact]
    public void EncryptRoundTripsNonAsciiWithFreshKey()
    {
        string token = Encryptor.Encrypt("Zürich: 3 items");
        // Encrypting the same text twice must give different tokens, so tokens are not
        // deterministic.
        Assert.NotEqual(token, Encryptor.Encrypt("Zürich: 3 items"));
        Assert.Equal("Zürich: 3 items", Encryptor.Decrypt(token));
    }

    [Fact]
    public void EmptyTextRoundTrips()
    {
        Assert.Equal("", Encryptor.Decrypt(Encryptor.Encrypt("")));
    }

    [Fact]
    public void KeptTokenDecrypts()
    {
        // A fixed token must still decrypt, so any change to the token layout breaks this test.
        Assert.Equal("Zürich: 3 items", Encryptor.Decrypt("BVa7U4ROJG3P3x4K3zPjkPvFvQcb9I+iGf1aLCLfGqnx29jL5iardKhop4KWSB6y9LKhQYbCFaEKPXZNB6iugTSiwojJvK740EBNl5VEoIc="));
    }

    [Fact]
    public void HashIsStableAndDiffersByPassword()
    {
        Assert.Equal(Encryptor.HashPassword("Secret", true), Encryptor.HashPassword("Secret", true));
        Assert.NotEqual(Encryptor.HashPassword("Secret", true), Encryptor.HashPassword("Other", true));
    }

    [Fact]
    public void CaseFlagKeepsOrIgnoresCase()
    {
        Assert.NotEqual(Encryptor.HashPassword("Secret", true), Encryptor.HashPassword("SECRET", true));
        Assert.Equal(Encryptor.HashPassword("Secret", false), Encryptor.HashPassword("SECRET", false));
    }
}
