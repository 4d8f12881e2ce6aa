using UnityEngine;

/// <summary>
/// Shows the shop button as ready only when at least 300 coins are held; without a CoinMaster the
/// animator is left as it is.
/// </summary>
public class WeaponShopButton : MonoBehaviour {

    void Start () {
        CoinMaster cm = FindObjectOfType<CoinMaster>();
        if( cm ) {
            if( cm.GetCoinCount() >= 300 ) {
                GetComponent<Animator>().SetBool("Ready", true);
            } else {
                GetComponent<Animator>().SetBool("Ready", false);
            }
        }
    }

    void Update () {
    }
}
