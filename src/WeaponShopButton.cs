using UnityEngine;

/// <summary>
/// Shows the shop button as ready only when a draw (Const.gachaCost) can be paid; without a
/// CoinMaster the animator is left as it is.
/// </summary>
public class WeaponShopButton : MonoBehaviour {

    void Start () {
        CoinMaster cm = FindObjectOfType<CoinMaster>();
        if( cm ) {
            if( cm.GetCoinCount() >= Const.gachaCost ) {
                GetComponent<Animator>().SetBool("Ready", true);
            } else {
                GetComponent<Animator>().SetBool("Ready", false);
            }
        }
    }

    void Update () {
    }
}
