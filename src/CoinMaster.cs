/*
 * Keeps the coin total in PlayerPrefs, caching it on read and refreshing any on-screen DispCoin
 * after each change; spending checks the balance first and then adds the negative amount.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinMaster : MonoBehaviour
{
	public InventoryController inventory;

	private static bool isInstance;

	private int coinCount;

	private List<Item> itemList = new List<Item> ();

	void Awake ()
	{
		if(!isInstance){
			DontDestroyOnLoad(gameObject);
			isInstance = true;
		}else{
			Destroy(gameObject);
			return;
		}

	}

	/// <summary>
	/// Starts true so the first GetCoinCount reads storage; AddCoin sets it again so the next read
	/// picks up the new total.
	/// </summary>
	bool changeCoinCount = true;

	public int GetCoinCount ()
	{
		if (changeCoinCount) {
			coinCount = PlayerPrefs.GetInt (Const.prefCoinCount, 0);
			changeCoinCount = false;
		}
		return coinCount;
	}

	public void AddCoin (int count)
	{
		PlayerPrefs.SetInt (Const.prefCoinCount, PlayerPrefs.GetInt (Const.prefCoinCount, 0) + count);
		changeCoinCount = true;
		DispCoin dc = FindObjectOfType<DispCoin> ();
		if (dc) {
			dc.Disp ();
		}
	}
	
	public bool UseCoin (int count)
	{

		if (!CheckUse (count))
			return false;
		AddCoin (-count);
		return true;

	}

	public bool CheckUse (int count)
	{
		int currentCoin = GetCoinCount ();
		// Example: with 300 coins, a cost of 300 leaves 0 and passes, while 301 fails.
		if (currentCoin - count < 0) {
			return false;
		}
		return true;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
