/*
 * Drives one named free-text field on a form: getName and getValue read the label and the input.
 * When crypted is set, getValue passes the text to TestChiffrage.EncryptString with its case
 * unchanged; crypted is serialized, so it can come from the Inspector as well as from setCrypted.
 * getValid only checks that the input is non-empty. activateErrorMessage shows the error text and
 * initialize clears it.
 */
using UnityEngine.UI;
using UnityEngine;

public class ViewAttributAlpha : MonoBehaviour
{

    public InputField value;
    public Text attributName;
    public Text errorMessage;

    [SerializeField]
    private bool crypted;
    private bool valid;
    public void setCrypted(bool crypted)
    {
        this.crypted = crypted;
    }

    public string getName()
    {
        if (attributName.text != string.Empty)
        {
            valid = true;
        }
        return attributName.text;
    }

    public string getValue()
    {
        if (!attributName.text.Equals(string.Empty))
        {
            valid = true;
        }
        if (crypted)
        {
            return (TestChiffrage.EncryptString(this.value.text, "<encryption-key>"));
        }
        else
        {
            return (value.text);
        }

    }

    public bool getValid()
    {
        if (value.text.Equals(string.Empty))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void activateErrorMessage()
    {
        errorMessage.text = "Erreur";
    }

    public void initialize()
    {
        this.errorMessage.text = (string.Empty);
        this.value.text = (string.Empty);
    }
}
