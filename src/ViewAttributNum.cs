/*
 * Handles a named numeric field that accepts only the ASCII digits 0–9, so signs, decimal points
 * and spaces are rejected. getValue returns an empty string for any other character; otherwise it
 * returns the raw text, or its TestChiffrage.EncryptString form when crypted. getValid applies the
 * same digit check and also rejects empty input, which getValue lets through.
 */
using UnityEngine.UI;
using UnityEngine;



public class ViewAttributNum : MonoBehaviour
{
    public InputField value;
    public Text attributName;
    public Text errorMessage;

    private static char[] numbers = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
    private bool crypted;
    private bool valid;



    public void setCrypted(bool crypted)
    {
        this.crypted = crypted;
    }

    /// <summary>
    /// Linear scan of the ten-entry table: '7' matches at index 7, while '-' or a non-ASCII digit
    /// matches nothing and returns false.
    /// </summary>
    private static bool isNumbers(char c)
    {
        for (int i = 0; i < numbers.Length; i++)
        {
            if (c.Equals(numbers[i]))
                return true;
        }
        return false;
    }

    public string getName()
    {
        return (this.attributName.text);
    }

    public string getValue()
    {
        for (int i = 0; i < this.value.text.Length; i++) // on vérifie que tous les caractères sont des chiffres
        {
            if (!isNumbers(this.value.text[i]))
            {
                this.valid = false;
                // An empty input skips the loop and comes back as is, so "" is returned both for
                // "12a" and for empty text.
                return (string.Empty);
            }
        }
        this.valid = true;
        if (crypted)
        {
            return (TestChiffrage.EncryptString(this.value.text, "<encryption-key>"));
        }
        else
        {
            return (this.value.text);
        }

    }

    public bool getValid()
    {
        if (this.value.text.Equals(string.Empty))
        {
            return (false);
        } else
        {
            for (int i = 0; i < this.value.text.Length; i++) // on vérifie que tous les caractères sont des chiffres
            {
                if (!isNumbers(this.value.text[i]))
                {
                    return (false);
                }
            }
        }
        this.valid = true;
        return this.valid;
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
