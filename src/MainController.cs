/*
 * Scales cameras for screens taller than 16:9 and turns the Android back key into escapeEvent or a
 * quit. It reloads scene 0 when RefreshController confirms. On pause it schedules a reminder
 * notification, and on resume it may show an interstitial. The static showCount and insteOK are
 * shared with the ad classes.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class MainController : MonoBehaviour
{

	public delegate void EscapeEvent ();
	public EscapeEvent escapeEvent;

	public RefreshController rc;

    public static int showCount = 0;
    public static bool insteOK = true;
	
	bool isEscape;
	void Awake ()
	{
		float orgScreen = 16.0f / 9.0f;
		float aspectS = Screen.height / (float)Screen.width;
		// Example: a 2340 by 1080 screen gives 2.1667, a ratio of 1.219 to 16:9, so an
		// orthographic size of 5 becomes about 6.09 and the 16:9 width stays visible.
		if (aspectS >= orgScreen) {
			Camera[] cams = FindObjectsOfType<Camera> ();
			foreach (Camera c in cams) {
				c.orthographicSize = c.orthographicSize * (aspectS / orgScreen);
			}
		}

		UniLocalNotification.Initialize ();
	}

 
 
	void Start ()
	{
		rc.refreshEvent = LoadTitle;
	}
	
	void Update ()
	{
		
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKey (KeyCode.Escape)) {
				// isEscape makes a held key act once; it resets only on a frame without the key.
				if (!isEscape) {
					isEscape = true;
					if (escapeEvent == null) {
						Application.Quit ();
					} else {
						escapeEvent ();
					}
				}
			} else {
				isEscape = false;
			}
		}
	}
	
	void LoadTitle ()
	{
		SceneManager.LoadScene (0);
	}

	void OnApplicationPause (bool pause)
	{

 

        if (!pause) {
            if (MainController.insteOK) {
                // The first resume counted here shows nothing, and later ones show a loaded
                // interstitial; a resume right after an ad only restores insteOK.
                if (MainController.showCount == 0) {
                    MainController.showCount ++;
                } else {
                    GoogleMobileAdManager gma = FindObjectOfType<GoogleMobileAdManager> ();
                    if (gma) {
                        GoogleMobileAdManager.ShowInterstitial ();
                    }
                }
            } else {
                MainController.insteOK = true;
            }
            UniLocalNotification.CancelAll ();
        } else {
            int useTime = 0;
            // Example: pausing at 22:30 adds the 9 hours 30 minutes until 8:00 next day to the
            // week of 604800 seconds. At 5:00 it targets 8:00 the same day, and from 8:00 to 9:59
            // only the week is used.
            useTime += 24 * 60 * 60 * 7;
            //nextday
            if (System.DateTime.Now.Hour <= 7 || System.DateTime.Now.Hour > 9) {
                int dayPlus = 1;
                if (System.DateTime.Now.Hour <= 7) {
                    dayPlus = 0;
                }
                System.DateTime dest = new System.DateTime (System.DateTime.Now.AddDays (dayPlus).Year, System.DateTime.Now.AddDays (dayPlus).Month, System.DateTime.Now.AddDays (dayPlus).Day, 8, 0, 0);
                System.TimeSpan ts = dest - System.DateTime.Now;
                useTime += ts.Hours * 60 * 60 + ts.Minutes * 60 + ts.Seconds;
            }

            string message = string.Empty;
            if (Application.systemLanguage == SystemLanguage.Japanese) {
                message = "ロボが待ってます！";
            } else {
                message = "Robo is waiting for you !";
            }

            UniLocalNotification.Register (useTime, message, "Robo Gunner");
        }
	}
}
