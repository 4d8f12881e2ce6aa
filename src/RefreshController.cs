/*
 * Confirmation dialog showing the localized default or a temporary message. Confirming plays the
 * click sound and calls refreshEvent 0.3 seconds later; closing plays the sound and then hides the
 * dialog. Both reset the text to the default for the next opening.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RefreshController : MonoBehaviour
{

	public delegate void RefreshEvent ();
	public RefreshEvent refreshEvent;
	
	public Text txt;
	private string defaultMessage;

	string message = string.Empty;

	void Start ()
	{
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			defaultMessage = "現在のゲームがリセットされます。\nよろしいですか？";
		} else {
			defaultMessage = "This game will be reset.\n Is it OK ？";
		}
		if(message == string.Empty){
			message = defaultMessage;
		}

		txt.text = message;
	}

	public void SetTempMessage (string s)
	{
		// Takes effect when the dialog is next enabled, since OnEnable and Start copy message into
		// txt.
		message = s;
	}

	void Update ()
	{
	
	}

	public void RefreshExecute ()
	{
		GetComponent<AudioSource> ().PlayOneShot (GetComponent<AudioSource> ().clip);

		message = defaultMessage;
		StartCoroutine (EventExecute ());
	}

	IEnumerator EventExecute ()
	{
		yield return new WaitForSeconds (0.3f);
		refreshEvent ();
	}
	
	public void Close ()
	{
		message = defaultMessage;
		GetComponent<AudioSource> ().PlayOneShot (GetComponent<AudioSource> ().clip);
		StartCoroutine (DisableExecute ());
	}
	
	IEnumerator DisableExecute ()
	{
		yield return new WaitForSeconds (0.3f);
		gameObject.SetActive (false);
	}

	void OnEnable ()
	{
		txt.text = message;
	}
}
