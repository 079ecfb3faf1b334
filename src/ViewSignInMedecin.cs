/*
 * Backs a sign-in form with name, first-name and password fields. The getters return the raw field
 * text, setErrorMessage shows a fixed unknown-user-or-wrong-password message, and init empties all
 * four widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewSignInMedecin : MonoBehaviour {
	public InputField name;
	public InputField firstName;
	public InputField mp;
	public Text errorMessage;



	public string getName() {
		return name.text;
	}

	public string getFirstName() {
		return firstName.text;
	}

	public string getMp() {
		return mp.text;
	}

	public void setErrorMessage() {
		errorMessage.text = "Le medecin demandé n'existe pas dans la base de données ou le mot de passe est incorrect.";
	}
	public void init() {
		name.text = string.Empty;
		firstName.text = string.Empty;
		errorMessage.text = string.Empty;
		mp.text=string.Empty;
	}
}
