/*
 * Tests the patient-folder form. Extra fields are added through the attribute dialog, then a
 * folder is filled and created. Results are checked on screen and in dossiers.json, then again
 * after Restart reloads the scene. Typed values reach the added fields by list index, so the order
 * in which attributes are added decides which field gets which value.
 */
using System.IO;
using Xunit;

public class FolderTests : SceneTest
{
    /// <summary>
    /// type names the toggle to tick, isNum or isAlpha, and null ticks none. crypted is written
    /// into the command as True or False. Returns the dialog's error text.
    /// </summary>
    string AddAttribute(string name, string type, bool crypted = false)
    {
        Run("call MenuController.activateCreateAttribut", "set ViewCreateAttribut.nameIF.text " + name);
        if (type != null)
            Run("set ViewCreateAttribut." + type + ".isOn true");
        Run("set ViewCreateAttribut.crypted.isOn " + crypted, "call MenuController.ajoutAttributAlphaNums");
        return Get("ViewCreateAttribut.error.text");
    }

    void FillFolder(string name, string firstName, string age)
    {
        // The age goes into the first numeric field and Lyon into the first text field, so Age and
        // Ville must be the first of their kinds to be added.
        Run("set AttributesController.nameController.value.text " + name,
            "set AttributesController.firstNameController.value.text " + firstName,
            "set AttributesController.listAttributNum[0].value.text " + age,
            "set AttributesController.listAttributAlpha[0].value.text Lyon",
            "call MenuController.createFolder");
    }

    [Fact]
    public void Added_fields_are_saved_and_back_in_the_form_on_the_next_start()
    {
        SignIn();
        Run("call MenuController.activateMenuCreateDossier");
        AddAttribute("Age", "isNum");
        AddAttribute("Ville", "isAlpha", true);
        // After the restart the form is rebuilt from this save.
        Run("call LoadAttributs.save");

        Restart();

        // Four rows: name, first name and the two added fields.
        Assert.Equal("4", Get("AttributesController.Content.childCount"));
        Assert.Equal("Age :", Get("AttributesController.listAttributNum[0].attributName.text"));
        Assert.Equal("Ville :", Get("AttributesController.listAttributAlpha[0].attributName.text"));
    }

    [Fact]
    public void A_created_folder_is_saved_encrypted_and_opens_by_name_in_any_case()
    {
        SignIn();
        Run("call MenuController.activateMenuCreateDossier");
        AddAttribute("Age", "isNum");
        AddAttribute("Ville", "isAlpha", true);
        FillFolder("Dupont", "jean", "72");

        // Dupont jean is shown as DUPONT Jean. A new patient is offered only the calibration test,
        // as the single option.
        Assert.Equal("Patient : DUPONT Jean", Get("MenuController.namePatient.text"));
        Assert.Equal("TUG calibrage", Get("ViewChoiceTest.test.captionText.text"));
        Assert.Equal("1", Get("ViewChoiceTest.test.options.Count"));
        string saved = File.ReadAllText(Path.Combine(data, "dossiers.json"));
        // The numeric age is stored readable, while the name and the encrypted text field do not
        // appear in plain text.
        Assert.Contains("\"value\":\"72\"", saved);
        Assert.DoesNotContain("dupont", saved);
        Assert.DoesNotContain("Lyon", saved);

        Restart();
        SignIn();
        // The folder opens with the names typed in a different case from how they were entered.
        Run("call MenuController.activateSignInMenu", "set ViewSignIn.name.text DUPONT", "set ViewSignIn.firstName.text Jean", "call MenuController.loadDossier");

        Assert.Equal("Patient : DUPONT Jean", Get("MenuController.namePatient.text"));
        Assert.Equal("True", Get("MenuController.choiceTest.activeSelf"));
    }

    [Fact]
    public void Attribute_and_folder_checks_show_their_message_and_save_nothing()
    {
        SignIn();
        Run("call MenuController.activateMenuCreateDossier");
        // Each call holds one error: no type ticked, no name, then a name the form already has.
        Assert.Equal("Veuillez sélectionner un type", AddAttribute("Poids", null));
        Assert.Equal("L'attribut n'a pas de nom", AddAttribute("", "isNum"));
        Assert.Equal("Un attribut du même nom existe déjà", AddAttribute("Nom", "isNum"));
        AddAttribute("Age", "isNum");
        AddAttribute("Ville", "isAlpha");

        // Three refused folders: an empty first name, an age that is not a number, and an empty
        // age. The last is checked only by nothing being saved.
        FillFolder("Dupont", "", "72");
        Assert.Equal("Erreur", Get("AttributesController.firstNameController.errorMessage.text"));
        FillFolder("Dupont", "jean", "7a");
        Assert.Equal("Erreur", Get("AttributesController.listAttributNum[0].errorMessage.text"));
        FillFolder("Dupont", "jean", "");
        Assert.Equal("", File.ReadAllText(Path.Combine(data, "dossiers.json")));
        Assert.Equal("False", Get("MenuController.choiceTest.activeSelf"));

        // Since nothing was saved, the lookup fails with its message.
        Run("call MenuController.activateSignInMenu", "set ViewSignIn.name.text Dupont", "set ViewSignIn.firstName.text jean", "call MenuController.loadDossier");
        Assert.Equal("Le dossier demandé n'existe pas", Get("ViewSignIn.errorMessage.text"));
    }
}
