/*
 * Persistent sound-effect player. One AudioSource plays one-shot clips for buttons, shots, hits
 * and landing, and loops the step clip. Pan is a property of that shared source, so each
 * directional method sets it before playing.
 */
using UnityEngine;

public class SeController : MonoBehaviour
{
    public AudioSource audioS;
    public AudioClip buttonClip;
    public AudioClip gunClip;
    public AudioClip hitClip;
    public AudioClip stepClip;
    public AudioClip landClip;

    /// <summary>
    /// Tracks whether the step loop is running, so repeated PlayStep calls only adjust pan.
    /// </summary>
    private bool isPlaying = false;

    static bool isInstance = false;

    private void Awake()
    {
        if (!isInstance)
        {
            DontDestroyOnLoad(gameObject);
            isInstance = true;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    public void Button()
    {
        audioS.panStereo = 0f;
        audioS.PlayOneShot(buttonClip);
    }

    public void Gun(PlayerController.PLAYER_DIRECT dir, bool isPlayer = true)
    {
        PanSetting(dir, isPlayer);
        audioS.PlayOneShot(gunClip);
    }

    public void Hit(PlayerController.PLAYER_DIRECT dir, bool isPlayer = true)
    {
        PanSetting(dir, isPlayer);
        audioS.PlayOneShot(hitClip);
    }

    public void PlayStep(float position)
    {
        // Divides position by 2.4 to get the pan: 1.2 gives 0.6, and 2.4 gives full right.
        audioS.panStereo = position / 2.4f;
        if (!isPlaying)
        {
            isPlaying = true;
            audioS.loop = true;
            audioS.clip = stepClip;
            audioS.Play();
        }
    }

    public void StopStep()
    {
        audioS.loop = false;
        isPlaying = false;
        audioS.Stop();
    }

    public void Land(PlayerController.PLAYER_DIRECT dir)
    {
        PanSetting(dir, true);
        audioS.PlayOneShot(landClip);
    }

    /*-----------------------------------------------------------------------*/

    #region private

    public void PanSetting(PlayerController.PLAYER_DIRECT dir, bool isPlayer = true)
    {
        // LEFT gives +0.9, toward the right speaker, and any other direction gives -0.9. Sounds
        // not from the player are mirrored.
        var panPos = (PlayerController.PLAYER_DIRECT.LEFT == dir) ? 0.9f : -0.9f;
        audioS.panStereo = isPlayer ? panPos : panPos * -1f;
    }
        #endregion
}
