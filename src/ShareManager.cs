/*
 * Shares a screenshot with a fixed message through the SocialConnector library, hiding the banner
 * and an optional panel so they stay out of the capture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SocialConnector;

public class ShareManager : MonoBehaviour
{
	void Start ()
	{
	}
	
	private string imagePath {
		get {
			return Application.persistentDataPath + "/image.png";
		}
	}
	
	
	public void PushShare (GameObject hidePanel = null)
	{

		GoogleMobileAdManager g = FindObjectOfType<GoogleMobileAdManager> ();
		if (g) {
			g.HideBanner ();
		}
        
		StartCoroutine (Share (hidePanel));
	}
	
	IEnumerator Share (GameObject hidePanel)
	{
		if (hidePanel) {
			hidePanel.SetActive (false);
		}
		Application.CaptureScreenshot ("image.png");
		// The capture is taken at the end of this frame, so the panel returns only after it.
		yield return null;
		if (hidePanel) {
			hidePanel.SetActive (true);
		}

		GoogleMobileAdManager gma = FindObjectOfType<GoogleMobileAdManager> ();
		if (gma) {
			gma.ShowBanner ();
		}

		string message = "'Robo Gunner' is so cool !";
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			message += "\n\n\n#RoboGunner\n";
			} else {
			message += "\n\n\n#RoboGunner\n";
		}

		// Gives the screenshot file time to be written before its path is passed to Share.
		yield return new WaitForSeconds (1f);

		GAManager gam = FindObjectOfType<GAManager> ();
		if (gam != null) {
			gam.GaShareLog ();
		}

		SocialConnector.SocialConnector.Share (
			message,
			"http://app.example/application/robogunner.html?referrer=utm_source%3DShare",
			imagePath);
	}
}
