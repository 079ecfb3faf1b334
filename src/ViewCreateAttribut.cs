using UnityEngine;
using UnityEngine.UI;

/*
* Classe qui gère les vues de la création d'attributs.
*/
public class ViewCreateAttribut : MonoBehaviour
{
    public InputField nameIF;
    public Toggle isNum; //pour le choix du type
    public Toggle isAlpha;
    public Toggle isChoices;
    /// <summary>
    /// crypted's state is read through getCrypted() and reset by Initialize().
    /// </summary>
    public Toggle crypted; //pour savoir si on le crypte ou pas
    public Text error;

    public bool getCrypted()
    {
        return crypted.isOn;
    }

    public string getName()
    {
        return nameIF.text;
    }

    /// <summary>
    /// The first checked toggle wins; the order is numeric, then alphanumeric, then multiple
    /// choice. If none is checked, an empty string is returned, and callers can test for that.
    /// </summary>
    public string getType()
    {
        if (isNum.isOn) {
            return "Attribut numérique";
        } else if (isAlpha.isOn) {
            return "Attribut alphaNumérique";
        } else if (isChoices.isOn) {
            return "Attribut à choix multiples";
        }
        return string.Empty;
    }

    public void activateError(string error)
    {
        this.error.text = error;
    }

    public void Initialize()
    {
        nameIF.text = string.Empty;
        error.text = string.Empty;
        isNum.isOn = false;
        isAlpha.isOn = false;
        isChoices.isOn = false;
        crypted.isOn = false;

    }
}
