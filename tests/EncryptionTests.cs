/*
 * Round-trips strings through TestChiffrage with one key, and checks that folders stored under
 * encrypted names are found by their plain names.
 */
using System.Security.Cryptography;
using Xunit;

public class EncryptionTests
{
    [Theory]
    [InlineData("Toujours7")]
    [InlineData("ADMIN_PASSWORD_PLACEHOLDER")]
    public void A_text_comes_back_whole_with_its_password_only(string text)
    {
        string crypted = TestChiffrage.EncryptString(text, "<encryption-key>");

        Assert.Equal(text, TestChiffrage.DecryptString(crypted, "<encryption-key>"));
        string other;
        // A wrong key either throws CryptographicException or yields other text, and both count as
        // a refusal.
        try { other = TestChiffrage.DecryptString(crypted, "another password"); }
        catch (CryptographicException) { other = null; }
        Assert.NotEqual(text, other);
    }

    [Fact]
    public void A_folder_and_the_default_account_are_found_by_their_plain_names()
    {
        DynamicFolders folders = new DynamicFolders();
        string name = TestChiffrage.EncryptString("dupont", "<encryption-key>");
        folders.addFolder(new DynamicFolder(name, TestChiffrage.EncryptString("jean", "<encryption-key>")));
        folders.transformListArray();

        DynamicFolder found = folders.getFolder("dupont", "jean");

        Assert.Equal("dupont", TestChiffrage.DecryptString(found.name, "<encryption-key>"));
        // A fresh Medecins finds the default account from its plain name, first name and password.
        Assert.NotNull(new Medecins().getMedecin("admin", "admin", "ADMIN_PASSWORD_PLACEHOLDER"));
    }
}
