/*
 * On Awake, loads the "main" scene and initializes AppLovin, setting its SDK key first only on
 * iPhone; ChangeFPS disables vsync so the target frame rate applies.
 */
using UnityEngine;

public class InitializeMaster : MonoBehaviour {

    void Awake() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("main");
        if( Application.platform == RuntimePlatform.IPhonePlayer ) {
            AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        }
        AppLovin.InitializeSdk();
    }

    protected void ChangeFPS( int fps ) {
        QualitySettings.vSyncCount = 0;	//垂直同期をオフにする
        Application.targetFrameRate = fps;
    }
}
