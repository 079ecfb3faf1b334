using Xunit;

public class DoctorTests : SceneTest
{
    [Fact]
    public void The_default_account_signs_in_and_a_wrong_password_is_refused()
    {
        Assert.Equal(0, UnityEngine.Engine.loggedExceptions);
        SignIn(password: "wrong");
        Assert.Equal("Le medecin demandé n'existe pas dans la base de données ou le mot de passe est incorrect.", Get("ViewSignInMedecin.errorMessage.text"));

        SignIn();

        Assert.Equal("Administrateur : ADMIN Admin", Get("MenuController.nameMedecin1.text"));
        Assert.Equal("True", Get("MenuController.mainMenu.activeSelf"));
        Assert.Equal("True", Get("MenuController.buttonCreateMedecin.activeSelf"));
    }
}
