/*
 * Drives the no-ads and restore buttons. Awake hides both once the NoAds key exists and hides
 * restore outside Apple platforms. Buy and RestorePurchase forward to the persistent BasePurchase
 * under its shared in-flight flag. BasePurchase.ProcessPurchase hides these same two objects when
 * the no-ads product is granted.
 */
using UnityEngine;
using UnityEngine.UI;


public class Purchase : MonoBehaviour
{
    BasePurchase bp;

    public GameObject noAdsObj;
    public GameObject restoreObj;

    // Use this for initialization
    void Awake()
    {
        if(PlayerPrefs.HasKey("NoAds"))
        {
            noAdsObj.SetActive(false);
            restoreObj.SetActive(false);
            // Once no-ads is owned there is nothing to buy or restore, and bp is not looked up.
            return;
        }
        if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
        {
            //IPhone以外の場合ボタンを消す
            restoreObj.SetActive(false);
        }
        bp = FindObjectOfType<BasePurchase>();
    }

    // Activate購入処理が呼ばれた時に呼び出す
    public void Buy(string productId)
    {
        if (!bp.IsInitialized())
        {
            // Initialization finishes asynchronously, so BuyProductID below may still find the
            // store unready; in that case it just clears the flag.
            bp.InitializePurchasing();
        }

        if (bp.IsPurchasing())
        {
            return;
        }
        bp.SetPurchasing(true);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("nonetwork");
            bp.SetPurchasing(false);
        }

        bp.BuyProductID(productId);

        MainController.insteOK = false;
    }

    // 	リストアボタンを押した時に呼び出す
    public void RestorePurchase()
    {
        if (!bp.IsInitialized())
        {
            bp.InitializePurchasing();
        }

        if (bp.IsPurchasing())
        {
            return;
        }
        // The flag raised here is cleared by ProcessPurchase for each restored product or by the
        // failure callbacks.
        bp.SetPurchasing(true);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("nonetwork");
            bp.SetPurchasing(false);
        }

        bp.RestorePurchases();
    }
}
