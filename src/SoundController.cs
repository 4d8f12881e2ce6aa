/*
 * Toggles the BGM between full and muted, saves the choice in BgmVolume and applies it to
 * AudioListener.volume. The slider acts as an animated switch: ChangeVolume resets the timer, and
 * Update slides the value toward 0 or 1 over about 0.29 seconds (1/3.5).
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundController : MonoBehaviour {

    public Slider soundSlider;

    /// <summary>
    /// Starts at 1 so no animation plays on load.
    /// </summary>
    float timer = 1f;

    // Use this for initialization
    void Start () {

        soundSlider.value = PlayerPrefs.GetFloat("BgmVolume", 1f);
	}
	
	// Update is called once per frame
	void Update () {

        if(timer <= 1f)
        {
            timer += Time.deltaTime * 3.5f;

            if(PlayerPrefs.GetFloat("BgmVolume", 1f) == 0f)
            {
                soundSlider.value = 1f - timer;
            }
            else
            {
                soundSlider.value = timer;
            }
        }
    }

    public void ChangeVolume()
    {
        float vol = PlayerPrefs.GetFloat("BgmVolume", 1f);
        // Any value other than exactly 1 becomes 1, so after a toggle the preference holds only 0
        // or 1.
        if(vol == 1f)
        {
            vol = 0f;
        }
        else
        {
            vol = 1f;
        }
        timer = 0f;
        PlayerPrefs.SetFloat("BgmVolume", vol);
        AudioListener.volume = vol;
    }
}
