/*
 * Gives access to the name and first-name fields of a sign-in form, shows a fixed missing-folder
 * message, and init clears all three widgets.
 */
using UnityEngine;
using UnityEngine.UI;
public class ViewSignIn : MonoBehaviour {
	public InputField name;
	public InputField firstName;
	public Text errorMessage;
	public string getName() {
		return name.text;
	}

	public string getFirstName() {
		return firstName.text;
	}

	public void setErrorMessage() {
		errorMessage.text = "Le dossier demandé n'existe pas";
	}

	public void init() {
		name.text = string.Empty;
		firstName.text = string.Empty;
		errorMessage.text = string.Empty;
	}
}
