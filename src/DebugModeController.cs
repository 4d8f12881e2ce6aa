/*
 * Provides a debug mode that, while on, lets UI buttons step the stage number and cycle the
 * background, passing each change to a GameMaster found in the scene. The mode flag, stage and
 * background index are static, so they outlive any one instance and carry over between scene
 * loads. Start reads the saved cleared-stage count only when debug mode is off, so a stage chosen
 * in debug mode survives a reload. Turning debug mode on also hides the banner and destroys the ad
 * manager's object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugModeController : MonoBehaviour
{
    public static bool isDebugMode = false;
    public static int backGroundNo = 0;

    Sprite[] sprites;
    public Text stageNoText;

    public static int stageNo;

    public Text debugModeText;
    // Start is called before the first frame update
    void Start()
    {
        if (!isDebugMode)
        {
            stageNo = PlayerPrefs.GetInt("MapStageClear", 0);
        }
        // The displayed stage is one-based, so a stored 0 shows "Stage 1".
        stageNoText.text = "Stage " + (stageNo + 1).ToString();

        if (isDebugMode)
        {
            debugModeText.color = Color.red;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeBackGround()
    {
        if (!isDebugMode)
        {
            return;
        }
        if (sprites == null || sprites.Length == 0)
        {
            sprites = Resources.LoadAll<Sprite>("background");
        }
        // Wraps to 0 after the last sprite index: with 3 sprites, index 2 becomes 0. If no sprites
        // are found, Length - 1 is -1, so the index stays 0.
        if (backGroundNo >= sprites.Length - 1)
        {
            backGroundNo = 0;
        }
        else
        {
            backGroundNo += 1;
        }
        FindObjectOfType<GameMaster>().ChangeFloorColor(backGroundNo);
    }

    public void ChangeDebugMode()
    {
        if (isDebugMode)
        {
            isDebugMode = false;
            debugModeText.color = Color.black;
        }
        else
        {
            isDebugMode = true;
            debugModeText.color = Color.red;
            // The banner is hidden before its object is destroyed.
            GoogleMobileAdManager admanager = FindObjectOfType<GoogleMobileAdManager>();
            if(admanager)
            {
                admanager.HideBanner();
                Destroy(admanager.gameObject);
            }
        }
    }

    public void ChangeStage(int i)
    {
        if(!isDebugMode)
        {
            return;
        }
        // Ignores steps that would go below stage 0, such as stage 0 with i = -1.
        if (stageNo + i < 0)
        {
            return;
        }

        stageNo += i;
        stageNoText.text = "Stage " + (stageNo + 1).ToString();

        GameMaster gm = FindObjectOfType<GameMaster>();
        if (gm)
        {
            gm.ChangeStage(stageNo);
        }
    }
}
