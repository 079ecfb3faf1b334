using UnityEngine;
using UnityEngine.UI;

public class ViewCreateMedecin : MonoBehaviour
{
    public InputField nameMedecin;
    public InputField firstName;
    public InputField password1;
    public InputField password2;
    public Dropdown status;
    public Toggle admin;
    public Text errorMessageName;

    public void Reset()
    {
        nameMedecin.text = string.Empty;
        firstName.text = string.Empty;
        password1.text = string.Empty;
        password2.text = string.Empty;
        status.value = 0;
        admin.isOn = false;
        errorMessageName.text = string.Empty;
    }

    //pour le name choisi dans l'interface
    public string getName()
    {
        return nameMedecin.text;
    }
    //pour le prenom choisi dans l'interface
    public string getFirstname()
    {
        return firstName.text;
    }
    //pour le status medecin choisi dans l'interface
    public string getStatus()
    {
        // This reads the caption text shown, not the index, so the result follows the dropdown
        // labels.
        return status.captionText.text;
    }

    //renvoi le password si les deux sont les memes
    public string getPassWord()
    {
        if (password1.text.Equals(password2.text))
        {
            return password1.text;
        }
        return null;
    }

    public bool getAdmin()
    {
        return admin.isOn;
    }

    public void setErrorName(string errorMessage)
    {
        errorMessageName.text = errorMessage;
    }
}
