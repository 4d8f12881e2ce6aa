/*
 * Runs the reward screen around a slot. SlotController spins once on its own, and once it stops
 * the buttons appear so the player can watch a movie for one more spin. When the second spin
 * stops, this object's Button becomes tappable, and LoadGame returns to the main scene with the
 * stage music.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RewardController : MonoBehaviour {
    public SlotController sc;
    public GameObject buttons;
    public GameObject touchTxt;
    private BgmController bc;
	// Use this for initialization
	private void Start () {
        bc = FindObjectOfType<BgmController>();
        // The button stays untappable until the second spin ends.
        GetComponent<Button>().interactable = false;
        buttons.SetActive(false);
        touchTxt.SetActive(false);
        sc.Initialize();
    }
	
	// Update is called once per frame
	private void Update () {
        
        if (!sc.isMove)
        {
            if (sc.spinCount == 1)
            {
                if (!buttons.activeSelf)
                {
                    buttons.SetActive(true);
                }
            }
            else if (sc.spinCount == 2)
            {
                if (!touchTxt.activeSelf)
                {
                    GetComponent<Button>().interactable = true;
                    touchTxt.SetActive(true);
                }
            }
        }
    }

    public void LoadGame()
    {
        SceneManager.LoadScene("main");
        bc.stopMusic();
        bc.playStageBgm(1f);
    }

    public void MovieReward()
    {
        // The callback is set before the movie plays, so a granted reward starts the second spin.
        FindObjectOfType<MovieRewardController>().rewardExecute = MovieRewardExecute;
        FindObjectOfType<MovieRewardController>().PlayMovie();
    }

    private void MovieRewardExecute() {
        sc.SlotStart();
        buttons.SetActive(false);
    }
}
