/*
 * Plays background music from one AudioSource on a single object that survives scene loads. The
 * first instance is kept, later copies destroy themselves in Awake, and Awake also applies the
 * saved volume. Callers swap the clip through the play methods: stage and casino music loop, while
 * game-over and clear music play once.
 */
using UnityEngine;

public class BgmController : MonoBehaviour {

	static bool isInstance = false;
	
	AudioSource audioS;

	public AudioClip stageBgm;
	public AudioClip gameOverBgm;
	public AudioClip gameClearBgm;
	public AudioClip casinoBgm;
	
	void Awake () {
		if(!isInstance){
			DontDestroyOnLoad(gameObject);
			isInstance = true;
		}else{
			Destroy(gameObject);
			return;
		}

        // A first launch stores 1 so the read below always finds a value; AudioListener.volume
        // scales all audio output, not only this source.
        if (!PlayerPrefs.HasKey(Const.prefBgmVolume)) {
            PlayerPrefs.SetFloat(Const.prefBgmVolume, 1f);
        }

        AudioListener.volume = PlayerPrefs.GetFloat(Const.prefBgmVolume);
	}
	
	// Use this for initialization
	void Start () {
		
		audioS = GetComponent<AudioSource> ();
		playMusic ();
	}

	public void stopMusic ()
	{
		audioS.Stop ();
	}
	
	public void playMusic ()
	{
		if (!audioS.isPlaying) {
			audioS.Play ();
		}
	}

	public void playStageBgm (float pitch = 1.0f)
	{
		audioS.loop = true;
		audioS.pitch = pitch;
		audioS.clip = stageBgm;
		audioS.Play ();
	}

	public void playGameOver ()
	{
		audioS.loop = false;
		audioS.pitch = 1.0f;
		audioS.clip = gameOverBgm;
		audioS.Play ();
	}

	public void playGameClear ()
	{
		audioS.loop = false;
		audioS.pitch = 1.0f;
		audioS.clip = gameClearBgm;
		audioS.Play ();
	}

	public void playCasinoBgm ()
	{
		audioS.loop = true;
		audioS.pitch = 1.0f;
		audioS.clip = casinoBgm;
		audioS.Play ();
	}

	public void fast ()
	{
		audioS.pitch = 1.1f;
	}

}
