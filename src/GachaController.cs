/*
 * Plays the assigned acquisition clip once through this object's AudioSource.
 */
using UnityEngine;

public class GachaController : MonoBehaviour
{

    public AudioClip getClip;

    public void PlayGetSe()
    {
        GetComponent<AudioSource>().PlayOneShot(getClip);
    }
}
