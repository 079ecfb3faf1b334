/*
 * Wraps one labelled text input: setName fills the label, getValue returns the typed text, and
 * initialize clears both the input and the error text. When setCrypted(true) was called, getValue
 * lowercases the text and passes it through TestChiffrage.EncryptString.
 */
using UnityEngine.UI;
using UnityEngine;

public class NameController : MonoBehaviour {

    public InputField value;
    public Text attributName;
    public Text errorMessage;


    private bool crypted;

    public void setCrypted(bool crypted)
    {
        this.crypted = crypted;
    }

    public void setName(string name)
    {
        this.attributName.text = name;
    }

    public string getValue()
    {

        if (crypted)
        {
            // Only this branch lowercases, so "Abc" and "abc" reach EncryptString as the same
            // text; the plain branch returns the text exactly as typed.
            return (TestChiffrage.EncryptString(this.value.text.ToLower(), "<encryption-key>"));
        }
        else
        {
            return (value.text);
        }

    }
    
    public void activateErrorMessage()
    {
            errorMessage.text = ("Erreur");
    }

    public void initialize()
    {

        this.value.text = (string.Empty);
        this.errorMessage.text = (string.Empty);
        
    }
}
