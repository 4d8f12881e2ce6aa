/*
 * Serves as the base MonoBehaviour for shop screens, and subclasses fill in MakeList, ChangeItem
 * and SetItem. Start looks up the sound, item and coin managers and sets the backgrounds. It then
 * lets the subclass build its button list, and runs a free draw if the PresentGacha preference is
 * set. Update polls the coin count to refresh the text and the draw button. It also drives a
 * purchase cycle: SetPurchaseItem opens a loading canvas and starts a timer, SetPurchaseEnd with
 * the same item completes it, SetPurchaseFailed aborts it, and 30 seconds without either shows a
 * time-out panel. GachaItem charges coins and draws a weighted random item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Anima2D;

public class ShopMaster : MonoBehaviour {

	protected Dictionary<Item, int> selectedItems = new Dictionary<Item, int>();
	public GameObject useItemContents;
	protected List<ShopItemButton> itemButtonList = new List<ShopItemButton>();
	public SpriteMeshInstance previewRobo;
	public Image gachaCharaPreview;
	public GameObject itemButton;

	public Text coinCountText;
	public Text rewardedCoinText;
	public Text gachaCostText;
	protected ItemMaster im;
	protected CoinMaster cm;
	protected int coinCount;

	public GameObject gachaCanvas;
	public Image backColor;

	protected InventoryController inventory;
	private bool isPresentGacha;

	public Button gachaBtn;

	protected bool getMax;
	protected Item.ITEM_TYPE shopType;

	protected SeController sc;

	//ガチャ演出用
	public Transform gachaStarArea;
	public GameObject gachaStarObj;

	//入手判定用
	protected bool purchaseStart;
	protected float purchaseTimer;
	protected bool purchaseEnd;
	protected Item purchaseItem;
	protected bool purchaseFailed;

	private GameObject loadingObj;
	private GameObject failedPanel;

	void Start () {
		sc = FindObjectOfType<SeController> ();
		im = FindObjectOfType<ItemMaster> ();
		cm = FindObjectOfType<CoinMaster> ();

		var sprites = Resources.LoadAll<Sprite>("background");
		Sprite backSprite = System.Array.Find(sprites, sprite => (sprite.name.Equals("background_" + Map.GetNowBackGround())));
		backColor.sprite = System.Array.Find<Sprite>( sprites,sprite => (sprite.name.Equals("background_" + Map.GetNowBackGround())) );
		gachaCanvas.transform.GetChild(0).GetComponent<Image>().sprite = backSprite;
		rewardedCoinText.text = "+" + Const.reawardedCoin;
		gachaCostText.text = Const.gachaCost.ToString();

		// inventory must be set before Initialize, because subclass MakeList overrides read it.
		inventory = im.inventory;
		Initialize();
		coinCount = cm.GetCoinCount();
		coinCountText.text = coinCount.ToString();
		// The button is enabled only while coins cover the cost and getMax is unset; GachaItem
		// sets getMax when a single candidate is left.
		if (coinCount < Const.gachaCost) EnabledGacha(false);
		else if (!getMax) EnabledGacha(true);

		//プレゼントガチャ
		if (PlayerPrefs.GetInt("PresentGacha", 0) > 0)
        {
			// The flag is cleared before drawing, so one stored present gives exactly one free
			// draw.
			PlayerPrefs.SetInt("PresentGacha", 0);
			isPresentGacha = true;
			GachaItem();
        }
	}

    protected void EnabledGacha(bool enabled)
    {
		gachaBtn.GetComponent<Animator>().SetBool("Ready", enabled);
    }


    public virtual void MakeList()
    {
    }

	void Update()
    {
		// The cached coinCount is compared first, so the text and button are refreshed only when
		// the balance changes.
		if (coinCount != cm.GetCoinCount())
        {
			coinCount = cm.GetCoinCount();
			coinCountText.text = coinCount.ToString();
			if (coinCount < Const.gachaCost) EnabledGacha(false);
			else if (!getMax) EnabledGacha(true);
		}

		if (purchaseStart)
        {
			purchaseTimer += Time.deltaTime;
        }

		//タイムアウト処理
		if (purchaseTimer >= 30f)
        {
			PurchaseInitialize();
			StartCoroutine(LoadingFailed());
		}

		// A failure destroys the loading canvas at once, without showing the failed panel.
		if (purchaseFailed)
        {
			PurchaseInitialize();
			Destroy(loadingObj);
		}

		//演出
		if (purchaseStart && purchaseEnd)
		{
			SetItem(purchaseItem, true);
			PurchaseInitialize();
			Destroy(loadingObj);
		}
	}

	public void SetPurchaseFailed()
    {
		purchaseFailed = true;
    }

	/// <summary>
	/// Resets every purchase field; it is called on time-out, on failure and on completion alike.
	/// </summary>
	private void PurchaseInitialize()
    {
		purchaseItem = null;
		purchaseStart = false;
		purchaseEnd = false;
		purchaseFailed = false;
		purchaseTimer = 0f;
    }

	/// <summary>
	/// Shows the time-out panel for 3 seconds and then removes the loading canvas, skipping Destroy
	/// if the canvas is already gone.
	/// </summary>
	private IEnumerator LoadingFailed()
    {
		failedPanel.SetActive(true);
		yield return new WaitForSeconds(3f);
		if (loadingObj) Destroy(loadingObj);
    }

	/// <summary>
	/// Needs the MovieLoadingCanvas prefab to have a FailedPanel child with a Text; the panel stays
	/// hidden until a time-out.
	/// </summary>
	public void SetPurchaseItem(Item item)
    {
		loadingObj = Instantiate(Resources.Load<GameObject>("MovieLoadingCanvas"));
		failedPanel = loadingObj.transform.Find("FailedPanel").gameObject;
		failedPanel.transform.GetComponentInChildren<Text>().text = "Time out. Please reload.";
		failedPanel.SetActive(false);
		purchaseStart = true;
		purchaseItem = item;
	}

    public void SetPurchaseEnd(Item item)
    {
        // This compares references, so an end reported for any other item is ignored.
        if (purchaseItem == item)
        {
			purchaseEnd = true;
		}
    }

    protected virtual void SetItem(Item item, bool purchase = false)
    {
	}

    public void SelectedItem(ShopItemButton ib, bool having)
    {
        // Only owned items apply: every button is deselected, the id is stored as RoboDesign, and
        // the sprites are applied.
        if (having)
        {
			foreach (ShopItemButton ib2 in itemButtonList)
			{
				ib2.NotSelected();
			}
			PlayerPrefs.SetInt("RoboDesign", ib.GetItem().id);
			FindObjectOfType<RoboDesignMaster>().SetRoboSprites(ib.GetItem().id);
		}
    }


	private void Initialize()
    {
		// MakeList must fill itemButtonList and set shopType, because GachaItem relies on both.
		MakeList();
		gachaCanvas.SetActive(false);
	}

	public virtual void ChangeItem(Item item)
    {
		
    }

    public virtual void ChangeItem(Item item, ShopItemButton selectedButton, bool having = true)
    {

    }

	/// <summary>
	/// A present draw skips the charge. Otherwise, if UseCoin(Const.gachaCost) fails, nothing is drawn.
	/// </summary>
	public void GachaItem()
    {
		// A pending present draw is consumed without charging; otherwise the draw stops if UseCoin
		// refuses the cost.
		if (isPresentGacha)
        {
			isPresentGacha = false;
		}
		else if (!cm.UseCoin(Const.gachaCost)) return;

		gachaCanvas.SetActive(true);

		List<Item> itemList;
		// Robot designs draw only from items not yet owned; other types draw from the full item
		// list.
		if (shopType == Item.ITEM_TYPE.ROBO_DESIGN)
        {
			itemList = inventory.GetNoHaveItem(shopType);
		}
		else
        {
			itemList = im.GetItemList(shopType, false);
        }
		

		Dictionary<Item, float> prob = new Dictionary<Item, float>();
        foreach (var item in itemList)
        {
            if (!item.isDailyBonus)
            {
				// Daily bonus items are excluded, and each weight is divided by the owned count
				// plus one, e.g. probability 30 owned twice gives 30 / 3 = 10.
				prob.Add(item, item.probability / (inventory.GetItemCount(item) + 1));
			}
        }

        if (itemList.Count == 1)
        {
			// Once getMax is set, Update no longer re-enables the button.
			getMax = true;
			EnabledGacha(false);
        }
		Item itemResult = ProbabilityCalclator.DetermineFromDict<Item>(prob);
		// The drawn item must have a button in itemButtonList, because ib is used without a null
		// check.
		ShopItemButton ib = itemButtonList.Find(c => c.GetItem() == itemResult);
		inventory.IncreaseItem(itemResult, 1);
		gachaCharaPreview.sprite = itemResult.sprite;
		ib.getItem();
		ChangeItem(itemResult);

		if (gachaStarArea)
        {
			// Old stars are cleared before new ones are added, one per rank, so rank 3 shows 3
			// stars.
			foreach (Transform n in gachaStarArea.transform)
			{
				Destroy(n.gameObject);
			}
			for (int i = 0; i < itemResult.rank; i++){
				Instantiate(gachaStarObj, gachaStarArea, false);
			}
		}

		// The second argument is the button count minus the candidates beyond one, e.g. 10 buttons
		// and 4 candidates gives 7.
		FindObjectOfType<GAManager>().GaPurchaseItem(itemResult, itemButtonList.Count - (itemList.Count - 1));
    }

    public void getRewardCoin() {
		// The callback is set before PlayMovie so that the reward adds Const.reawardedCoin.
		FindObjectOfType<MovieRewardController>().rewardExecute = GetRewardCoinExecute;
		FindObjectOfType<MovieRewardController>().PlayMovie();
	}

	private void GetRewardCoinExecute()
    {
		cm.AddCoin(Const.reawardedCoin);
	}

	public void playButtonSe()
    {
		sc.Button();
    }

    protected void SetScroll(Item item)
    {
		// Scrolls the content to -90 units per button index, so index 3 gives x = -270; an item
		// with no button leaves it unchanged.
		for (int i = 0; i < itemButtonList.Count; i++)
        {
            if (itemButtonList[i].GetItem() == item)
            {
				Vector3 anchoredPosition = useItemContents.GetComponent<RectTransform>().anchoredPosition;
				anchoredPosition.x = i * - 90;
				useItemContents.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
				break;
            }
        }
    }
}
