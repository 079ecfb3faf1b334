/*
 * Checks sign-in and doctor account creation through the scene. Commands set form fields and call
 * menu methods by name, and error texts and button visibility are read back as strings. Restart
 * reloads the scene, so an account that signs in afterwards has come from the saved medecins.json.
 */
using Xunit;

public class DoctorTests : SceneTest
{
    [Fact]
    public void The_default_account_signs_in_and_a_wrong_password_is_refused()
    {
        // The scene has logged no exception while starting, before any sign-in.
        Assert.Equal(0, UnityEngine.Engine.loggedExceptions);
        // SignIn with no arguments signs in the default administrator, as the asserts below show.
        // Here only the password is changed.
        SignIn(password: "wrong");
        Assert.Equal("Le medecin demandé n'existe pas dans la base de données ou le mot de passe est incorrect.", Get("ViewSignInMedecin.errorMessage.text"));

        SignIn();

        Assert.Equal("Administrateur : ADMIN Admin", Get("MenuController.nameMedecin1.text"));
        Assert.Equal("True", Get("MenuController.mainMenu.activeSelf"));
        Assert.Equal("True", Get("MenuController.buttonCreateMedecin.activeSelf"));
    }
}

public class AccountCreationTests : SceneTest
{
    /// <summary>
    /// Fills the four fields, submits, and returns the name error label, the one label every check
    /// below reads.
    /// </summary>
    string Add(string name, string firstName, string password1, string password2)
    {
        Run("set ViewCreateMedecin.nameMedecin.text " + name, "set ViewCreateMedecin.firstName.text " + firstName,
            "set ViewCreateMedecin.password1.text " + password1, "set ViewCreateMedecin.password2.text " + password2,
            "call MenuController.addMedecin");
        return Get("ViewCreateMedecin.errorMessageName.text");
    }

    [Fact]
    public void An_admin_creates_an_account_that_signs_in_after_a_restart()
    {
        SignIn();
        // Status 1 makes the new account a physiotherapist rather than an administrator, so after
        // signing in the create-account button stays hidden.
        Run("call MenuController.activateCreateMedecin", "set ViewCreateMedecin.status.value 1");
        Add("Martin", "claire", "secret", "secret");

        Restart();
        // The account was entered as Martin claire but signs in as MARTIN Claire. The name is
        // shown uppercased and the first name capitalised.
        SignIn("MARTIN", "Claire", "secret");

        Assert.Equal("Kinésithérapeute : MARTIN Claire", Get("MenuController.nameMedecin1.text"));
        Assert.Equal("False", Get("MenuController.buttonCreateMedecin.activeSelf"));
    }

    [Fact]
    public void Each_fault_sets_its_message_and_nothing_is_saved()
    {
        SignIn();
        Run("call MenuController.activateCreateMedecin");

        // Each call holds one error: an empty first name, differing passwords, empty passwords,
        // then the default account's name and first name in another case.
        Assert.Equal("Le nom ou le prénom est vide", Add("martin", "", "a", "a"));
        Assert.Equal("Les deux mots de passe ne sont pas éguaux", Add("martin", "claire", "a", "b"));
        Assert.Equal("Un des mots de passe n'a pas été rempli", Add("martin", "claire", "", ""));
        Assert.Equal("Un medecin du même nom existe déjà", Add("Admin", "admin", "a", "a"));
        // None of the refused entries reached medecins.json, which stays empty.
        Assert.Equal("", System.IO.File.ReadAllText(System.IO.Path.Combine(data, "medecins.json")));
    }
}
