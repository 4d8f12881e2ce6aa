/*
 * Vibration on/off switch stored as 0 or 1 in Vibration, using the same sliding animation as the
 * sound switch. Devices without vibration are forced off and ignore toggles. Each change calls
 * SetVibratable on GameMaster and WeaponController.
 */
using UnityEngine;
using UnityEngine.UI;

public class VibrationController : MonoBehaviour {

    public Slider vibrationSlider;
    public GameObject incompatibleText;

    float timer = 1f;

    // Use this for initialization
    void Start () {

        if (!SystemInfo.supportsVibration)
        {
            // Writes 0 so other code reading the preference sees vibration as off on this device.
            PlayerPrefs.SetInt("Vibration", 0);
            vibrationSlider.value = 0f;
            incompatibleText.SetActive(true);
        }
        else
        {
            vibrationSlider.value = PlayerPrefs.GetInt("Vibration", 1);
            incompatibleText.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () {

        if(timer <= 1f)
        {
            timer += Time.deltaTime * 3.5f;

            // The timer passes 1 in about 0.29 seconds; the slider rises with it when vibration is
            // on and falls when it is off.
            if(PlayerPrefs.GetInt("Vibration", 1) == 0)
            {
                vibrationSlider.value = 1f - timer;
            }
            else
            {
                vibrationSlider.value = timer;
            }
        }
    }

    public void ChangeVibration()
    {
        if (!SystemInfo.supportsVibration) return;

        int vib = PlayerPrefs.GetInt("Vibration", 1);

        if(vib == 1)
        {
            vib = 0;
        }
        else
        {
            vib = 1;
        }

        timer = 0f;

        PlayerPrefs.SetInt("Vibration", vib);
        // Both objects must exist in the current scene; otherwise the call on the null result
        // throws.
        FindObjectOfType<GameMaster>().SetVibratable();
        FindObjectOfType<WeaponController>().SetVibratable();
    }
}
