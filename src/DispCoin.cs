/*
 * Copies the CoinMaster coin count into this Text at Start. Call Disp again after the count
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DispCoin : MonoBehaviour
{
    CoinMaster cm;
    Text txt;

    // Use this for initialization
    void Start()
    {
        cm = FindObjectOfType<CoinMaster>();
        txt = GetComponent<Text>();
        Disp();
    }

    public void Disp()
    {
        txt.text = cm.GetCoinCount().ToString();
    }
}
