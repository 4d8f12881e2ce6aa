// The weapon and robot shops, purchases, coins and the item detail in the started game; then the
// rules they rest on (draw weights, the robot draw's switch-off, refused and present draws, the
// store's fallback price and the purchase flag).
using System.Collections.Generic;
using System.Linq;
using Example;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts the game through Play.Start with its own save folder. Tests run one at a time,
/// set by the assembly attribute in Play.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// These are looked up on every use because each start builds new scene objects, so a cached
    /// reference would point to a destroyed one.
    /// </summary>
    static ItemMaster Im { get { return Play.Find<ItemMaster>(); } }
    static int Coins { get { return Play.Find<CoinMaster>().GetCoinCount(); } }

    /// <summary>The shop's button click: the panel opens and the shop builds its list.</summary>
    static T Open<T>() where T : ShopMaster
    {
        // The shop's panel is found under Canvas by the shop class's own name and switched on, as
        // the shop button's click does.
        Host.Press("Canvas/" + typeof(T).Name, "SetActive", "true");
        return Play.Find<T>();
    }

    /// <summary>
    /// The buttons come back in hierarchy order, which the tests treat as item order.
    /// </summary>
    static List<ShopItemButton> Buttons(ShopMaster shop) { return shop.useItemContents.GetComponentsInChildren<ShopItemButton>().ToList(); }

    /// <summary>The one button with the selected mark, which must be the one at the screen's centre.</summary>
    static ShopItemButton Selected(ShopMaster shop)
    {
        // Single fails if no button carries the mark or more than one does. The second check ties
        // the marked button to the one within 40 pixels of the screen's horizontal centre.
        ShopItemButton marked = Buttons(shop).Single(b => b.SelectedMark.activeSelf);
        Assert.Same(marked, Buttons(shop).Single(b => Mathf.Abs(b.transform.position.x - Screen.width / 2f) <= 40f));
        return marked;
    }

    /// <summary>The player drags the list by whole buttons (to the left for positive counts).</summary>
    static void Scroll<T>(int buttons) { Host.Drag("Canvas/" + typeof(T).Name + "/Scroll/Content", -90f * buttons); }

    [Fact]
    public void TheWeaponShopEquipsOwnedWeaponsOffersTheOthersAndDrawsForCoins()
    {
        // 1500 coins pay for exactly five draws at 300 each.
        Play.Start(null, (Const.prefCoinCount, 1500));
        WeaponShop shop = Open<WeaponShop>();
        // A rebuilt list keeps only its new buttons: draws below mark the drawn one as owned.
        Host.Press("Canvas/WeaponShop", "MakeList");
        // The short wait lets the old buttons go, so Buttons below finds only the rebuilt list.
        Host.Wait(0.05f);
        List<ShopItemButton> buttons = Buttons(shop);
        Assert.Equal(new[] { 101, 102, 103, 104, 105 }, buttons.Select(b => b.GetItem().id));
        Assert.Same(buttons[0], Selected(shop));
        // The handgun, owned from the start, shows damage 3 and 1 shot next to the full coin
        // count.
        Assert.Equal(("3", "1", "1500"), (shop.textDamage.text, shop.textShots.text, shop.coinCountText.text));
        // An owned weapon offers no purchase.
        Assert.False(shop.purchaseButton.activeSelf);
        // The draw button is Ready because 1500 is at least the 300 price; at 299 it is not (see
        // the refused-draw test).
        Assert.True(shop.gachaBtn.GetComponent<Animator>().GetBool("Ready"));

        // Scrolled one on, the twin gun, not owned, selects itself: greyed, offered at the store's price.
        Scroll<WeaponShop>(1);
        Assert.Same(buttons[1], Selected(shop));
        Assert.True(buttons[1].blindImage.activeSelf);
        Assert.True(shop.purchaseButton.activeSelf);
        Assert.Equal("$0.99", shop.purchaseButton.GetComponent<ItemPurchase>().priceText.text);
        Assert.Equal(("2", "2"), (shop.textDamage.text, shop.textShots.text));
        // Selecting an unowned weapon does not equip it: the stored design stays 101, whether the
        // key is set or falls back to the default.
        Assert.Equal(101, PlayerPrefs.GetInt(Const.prefWeaponDesign, 101));

        // Each draw spends 300, shows the weapon with its stars and equips it; until one repeats.
        int owned = 0;
        // Five weapons are listed and the handgun is already owned, so at most four draws can each
        // bring a new weapon, and the fifth must repeat one. That proves the draws <= 5 assert and
        // fits the 1500 coins.
        for (int draws = 1; owned < 2; draws++)
        {
            Assert.True(draws <= 5, "no weapon drawn twice");
            Host.Press("Canvas/WeaponShop", "GachaItem");
            // For example, after the third draw 1500 - 3 × 300 = 600 coins remain.
            Assert.Equal(1500 - 300 * draws, Coins);
            ShopItemButton drawn = Selected(shop);
            Item item = drawn.GetItem();
            owned = Im.inventory.GetItemCount(item);
            Assert.True(shop.gachaCanvas.activeSelf);
            Assert.Same(item.sprite, shop.gachaCharaPreview.sprite);
            // One star object is shown for each point of the item's rank.
            Assert.Equal(item.rank, shop.gachaStarArea.childCount);
            Assert.Equal(item.id, PlayerPrefs.GetInt(Const.prefWeaponDesign));
            Assert.False(drawn.blindImage.activeSelf || shop.purchaseButton.activeSelf);
            // The trailing space after the id keeps, for example, id 101 from matching a logged id
            // 1010.
            Assert.Contains(FirebaseAnalytics.Logged, l => l.StartsWith("ecommerce_purchase item_id=" + item.id + " "));
            if (owned >= 2)
            {
                // Copies beyond the first are shown as a bonus: with 2 owned, the button reads
                // "+1" and the damage reads the attack followed by "+1".
                Assert.Equal("+" + (owned - 1), drawn.countText.text);
                Assert.Equal(item.attack + "+" + (owned - 1), shop.textDamage.text);
            }
        }

        // Scrolled back to the handgun, owned: it is equipped again.
        Scroll<WeaponShop>(-buttons.IndexOf(Selected(shop)));
        Assert.Same(buttons[0], Selected(shop));
        Assert.Equal(101, PlayerPrefs.GetInt(Const.prefWeaponDesign));
        Play.NoErrors();
    }

    [Fact]
    public void TheRobotShopShowsTheSkinsBonusesAndDrawsAnUnownedSkin()
    {
        // 300 coins pay for exactly one draw.
        Play.Start(null, (Const.prefCoinCount, 300));
        RoboShop shop = Open<RoboShop>();
        List<ShopItemButton> buttons = Buttons(shop);
        Assert.Equal(new[] { 1, 2, 3, 4 }, buttons.Select(b => b.GetItem().id));
        Assert.Same(buttons[0], Selected(shop));
        Assert.Equal(("0%", "0%"), (shop.amingSpeed.text, shop.scopeLength.text));
        // The preview shows the selected skin's body mesh.
        Assert.Same(Im.GetItem(1).bodyMesh, shop.previewRobo.spriteMesh);

        Scroll<RoboShop>(3);
        Assert.Same(buttons[3], Selected(shop));
        // Skin 4 shows a +20% bonus on both stats, where skin 1 showed 0%.
        Assert.Equal(("+20%", "+20%"), (shop.amingSpeed.text, shop.scopeLength.text));
        Assert.Equal("$0.99", shop.purchaseButton.GetComponent<ItemPurchase>().priceText.text);
        Assert.Equal(1, PlayerPrefs.GetInt(Const.prefRoboDesign, 1));

        Host.Press("Canvas/RoboShop", "GachaItem");
        Item drawn = Selected(shop).GetItem();
        // Skin 1 is owned from the start and is never drawn, in line with the draw test below that
        // picks only unowned skins.
        Assert.NotEqual(1, drawn.id);
        Assert.Equal(1, Im.inventory.GetItemCount(drawn));
        Assert.Equal(drawn.id, PlayerPrefs.GetInt(Const.prefRoboDesign));
        Assert.Same(drawn.bodyMesh, shop.previewRobo.spriteMesh);

        // Skin ids 1–4 sit at buttons 0–3, so index = id - 1, and dragging by 1 - id returns to
        // button 0.
        Scroll<RoboShop>(1 - drawn.id);
        Assert.Same(buttons[0], Selected(shop));
        Assert.Equal(1, PlayerPrefs.GetInt(Const.prefRoboDesign));
        Play.NoErrors();
    }

    [Fact]
    public void PurchasesReachTheStoreWhichAnswersUnpaidAndGrantNothing()
    {
        Play.Start();
        WeaponShop shop = Open<WeaponShop>();
        var bp = Play.Find<BasePurchase>();
        Scroll<WeaponShop>(1);
        // Buy shows the loading overlay and sets the purchasing flag at once. The store's unpaid
        // answer, about 0.1 s later, clears both.
        shop.purchaseButton.GetComponent<ItemPurchase>().Buy();
        Assert.True(GameObject.Find("MovieLoadingCanvas(Clone)"));
        Assert.True(bp.IsPurchasing());
        Host.Wait(0.1f);
        // The product id is the weapon prefix followed by the item id, 102.
        Assert.Equal(new[] { BasePurchase.productIdWeapon + 102 }, UnityPurchasing.Initiated);
        Assert.False(GameObject.Find("MovieLoadingCanvas(Clone)"));
        Assert.False(bp.IsPurchasing());
        Assert.Equal(0, Im.inventory.GetItemCount(Im.GetItem(102)));
        // Nothing is granted, and the twin gun stays greyed out.
        Assert.True(Buttons(shop)[1].blindImage.activeSelf);

        // A purchase left without an answer times out after 30 s; the overlay goes 3 s later.
        shop.SetPurchaseItem(Im.GetItem(102));
        GameObject loading = GameObject.Find("MovieLoadingCanvas(Clone)");
        GameObject failed = loading.transform.Find("FailedPanel").gameObject;
        Host.Wait(29.9f);
        // The time-out falls between 29.9 s and 30.1 s after the purchase starts.
        Assert.False(failed.activeSelf);
        Host.Wait(0.2f);
        Assert.True(failed.activeSelf);
        Assert.Equal("Time out. Please reload.", failed.GetComponentInChildren<Text>().text);
        Host.Wait(3f);
        // A destroyed Unity object tests false, so this shows the overlay was removed about 3 s
        // after the failure.
        Assert.False(loading);

        // On the default platform the restore button is hidden; on iPhone it is shown below.
        Assert.False(Host.Find("Canvas/PanelTitle/Purchase/ButtonRestore").activeSelf);
        Host.Press("Canvas/PanelTitle/Purchase", "Buy", BasePurchase.productIdNoAds);
        Host.Wait(0.1f);
        Assert.Equal(BasePurchase.productIdNoAds, UnityPurchasing.Initiated.Last());
        // The NoAds purchase is sent to the store but not paid, so no flag is stored and the
        // purchase is no longer pending.
        Assert.False(PlayerPrefs.HasKey(Const.prefNoAds) || bp.IsPurchasing());

        // On an Apple platform the restore is offered; a restored NoAds that the store reports fails
        // the receipt validation and grants nothing.
        Play.Start(new Options { Platform = RuntimePlatform.IPhonePlayer });
        bp = Play.Find<BasePurchase>();
        Assert.True(Host.Find("Canvas/PanelTitle/Purchase/ButtonRestore").activeSelf);
        Host.Press("Canvas/PanelTitle/Purchase", "RestorePurchase");
        Assert.Equal(1, UnityPurchasing.Restores);
        Assert.True(UnityPurchasing.ReportPurchase(BasePurchase.productIdNoAds));
        Host.Wait(0.1f);
        // The reported NoAds fails validation: no flag is stored, the ad manager and its banner
        // stay, and the NoAds button is still offered.
        Assert.False(PlayerPrefs.HasKey(Const.prefNoAds) || bp.IsPurchasing());
        Assert.True(Play.Find<GoogleMobileAdManager>());
        Assert.Equal(1, MobileAds.ShowingBanners);
        Assert.True(Host.Find("Canvas/PanelTitle/Purchase/ButtonNoAds").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void CoinsAreKeptAcrossRunsAndShownAfterEachChange()
    {
        // 290 is below the 300 price, so the shop button is not Ready.
        Play.Start(null, (Const.prefCoinCount, 290));
        Text shown = Play.Find<DispCoin>().GetComponent<Text>();
        Assert.Equal("290", shown.text);
        Assert.False(Play.Find<WeaponShopButton>().GetComponent<Animator>().GetBool("Ready"));
        Open<WeaponShop>();
        Host.Press("Canvas/WeaponShop", "getRewardCoin");
        // The rewarded video adds 35 coins: 290 + 35 = 325.
        Play.Until(() => shown.text == "325", 3f, "the video's coins");
        Assert.Equal(1, MobileAds.ShownRewardedVideos);
        Host.Wait(0.1f);
        Assert.Equal("325", Play.Find<WeaponShop>().coinCountText.text);

        // Starting again with the same DataPath keeps the saved coins. 325 is now enough for a
        // draw, so the button is Ready.
        Host.Start(new Options { DataPath = Application.persistentDataPath });
        shown = Play.Find<DispCoin>().GetComponent<Text>();
        Assert.Equal("325", shown.text);
        Assert.True(Play.Find<WeaponShopButton>().GetComponent<Animator>().GetBool("Ready"));
        Open<WeaponShop>();
        Host.Press("Canvas/WeaponShop", "GachaItem");
        // One draw leaves 325 - 300 = 25, both shown and stored.
        Assert.Equal("25", shown.text);
        Assert.Equal(25, PlayerPrefs.GetInt(Const.prefCoinCount));
        Play.NoErrors();
    }

    [Fact]
    public void TheItemDetailShowsTheItemInTheStartsLanguageAndCloses()
    {
        // The start's language decides the detail texts, checked below against the Japanese
        // strings.
        Play.Start(new Options { Language = SystemLanguage.Japanese });
        Host.Press("Canvas/ItemDetail", "SetActive", "true");
        Host.Press("Canvas/ItemDetail/Dialog", "SetItemDetail", "101");
        var detail = Play.Find<ItemDetailController>();
        Assert.Equal(("ハンドガン", "標準の銃", "所持数:", "1"),
            (detail.nameText.text, detail.contents.text, detail.inventoryCountTitle.text, detail.inventoryCount.text));
        Assert.Equal("weapons_1", detail.image.sprite.name);
        Host.Press("Canvas/ItemDetail/Dialog", "Close");
        // Close hides the whole ItemDetail panel, not only its dialog.
        Assert.False(Host.Find("Canvas/ItemDetail").activeSelf);
        Play.NoErrors();
    }

    /// <summary>Draws n times, putting each drawn copy back so the weights stay as they were; the share of each id.</summary>
    static Dictionary<int, double> Shares(ShopMaster shop, string key, int n)
    {
        var counts = new Dictionary<int, int>();
        for (int i = 0; i < n; i++)
        {
            // Each draw equips the drawn item, so the stored design id names what was drawn.
            shop.GachaItem();
            Item drawn = Im.GetItem(PlayerPrefs.GetInt(key));
            counts[drawn.id] = counts.GetValueOrDefault(drawn.id) + 1;
            // The drawn copy is taken back, so every draw sees the same owned counts and therefore
            // the same weights.
            Im.inventory.DecreaseItem(drawn, 1);
            // One frame after each draw lets the scene process it before the next one.
            Engine.Frame(Host.FrameLength);
        }
        // For example, 300 draws of one id out of 2000 gives 0.15.
        return counts.ToDictionary(c => c.Key, c => c.Value / (double)n);
    }

    [Fact]
    public void DrawsWeighProbabilityOverOwnedPlusOneAndTheRobotDrawStopsWhenAllAreOwned()
    {
        // Weights: handgun 30/2, twin gun (4 owned) 25/5, rifle 20, shotgun 15, machine gun 10; never the daily-bonus ones.
        Play.Start(null, (Const.prefCoinCount, 300 * 2000));
        Im.inventory.IncreaseItem(Im.GetItem(102), 3);
        Dictionary<int, double> weapons = Shares(Open<WeaponShop>(), Const.prefWeaponDesign, 2000);
        var expected = new Dictionary<int, double> { { 101, 15 }, { 102, 5 }, { 103, 20 }, { 104, 15 }, { 105, 10 } };
        Assert.Equal(expected.Keys.OrderBy(k => k), weapons.Keys.OrderBy(k => k));
        // The weights sum to 15 + 5 + 20 + 15 + 10 = 65, so the rifle, for example, should come
        // out 20 / 65 ≈ 0.308, ± 0.03.
        foreach (var e in expected) Assert.InRange(weapons[e.Key], e.Value / 65 - 0.03, e.Value / 65 + 0.03);

        // Skins: only the unowned sniper (20) and ace (10) are drawn.
        Play.Start(null, (Const.prefCoinCount, 300 * 1000));
        // Skin 1 is owned from the start and skin 2 is added, which leaves skins 3 and 4 to draw.
        Im.inventory.IncreaseItem(Im.GetItem(2), 1);
        RoboShop robots = Open<RoboShop>();
        Dictionary<int, double> skins = Shares(robots, Const.prefRoboDesign, 600);
        Assert.Equal(new[] { 3, 4 }, skins.Keys.OrderBy(k => k));
        // The sniper's share is 20 / (20 + 10) = 2 / 3, ± 0.05.
        Assert.InRange(skins[3], 2 / 3.0 - 0.05, 2 / 3.0 + 0.05);

        // The draw of the last unowned skin switches the draw off, though coins remain.
        Animator ready = robots.gachaBtn.GetComponent<Animator>();
        // With skin 3 added, only skin 4 is unowned; the button is still Ready until that draw.
        Im.inventory.IncreaseItem(Im.GetItem(3), 1);
        Assert.True(ready.GetBool("Ready"));
        Host.Press("Canvas/RoboShop", "GachaItem");
        Assert.Equal(4, Selected(robots).GetItem().id);
        Host.Wait(0.1f);
        Assert.True(Coins >= 300);
        // Coins are left over, yet with every skin owned the draw is switched off, and it stays
        // off after the restart below.
        Assert.False(ready.GetBool("Ready"));
        Host.Start(new Options { DataPath = Application.persistentDataPath });
        Assert.False(Open<RoboShop>().gachaBtn.GetComponent<Animator>().GetBool("Ready"));
        Play.NoErrors();
    }

    [Fact]
    public void ADrawBelowItsPriceIsRefusedAndAStoredPresentDrawsOnceForFree()
    {
        // One coin short of the 300 price.
        Play.Start(null, (Const.prefCoinCount, 299));
        WeaponShop shop = Open<WeaponShop>();
        Assert.False(shop.gachaBtn.GetComponent<Animator>().GetBool("Ready"));
        Host.Press("Canvas/WeaponShop", "GachaItem");
        Assert.Equal(299, Coins);
        Assert.False(shop.gachaCanvas.activeSelf);
        // Only the handgun owned from the start is listed.
        Assert.Single(Im.inventory.GetList(Item.ITEM_TYPE.WEAPON_DESIGN));
        Assert.DoesNotContain(FirebaseAnalytics.Logged, l => l.StartsWith("ecommerce_purchase"));

        // A stored present draws as soon as the shop opens: no coins are spent, the present flag
        // is reset to 0, and the drawn weapon joins the handgun for 2 owned.
        Play.Start(null, (Const.prefCoinCount, 299), (Const.prefPresentGacha, 1));
        shop = Open<WeaponShop>();
        Assert.True(shop.gachaCanvas.activeSelf);
        Assert.Equal(299, Coins);
        Assert.Equal(0, PlayerPrefs.GetInt(Const.prefPresentGacha));
        int owned = Im.inventory.GetList(Item.ITEM_TYPE.WEAPON_DESIGN).Values.Sum();
        Assert.Equal(2, owned);

        // After a restart the present is used up: no draw screen appears and the count is
        // unchanged.
        Host.Start(new Options { DataPath = Application.persistentDataPath });
        shop = Open<WeaponShop>();
        Assert.False(shop.gachaCanvas.activeSelf);
        Assert.Equal(owned, Im.inventory.GetList(Item.ITEM_TYPE.WEAPON_DESIGN).Values.Sum());
        Play.NoErrors();
    }

    [Fact]
    public void TheStoresFallbackPriceAndThePurchaseFlagClearedOnEveryEarlyExit()
    {
        Play.Start();
        WeaponShop shop = Open<WeaponShop>();
        var bp = Play.Find<BasePurchase>();
        var buy = shop.purchaseButton.GetComponent<ItemPurchase>();

        // The daily-bonus weapons are not in the store.
        Assert.Equal(Im.GetItemList(Item.ITEM_TYPE.WEAPON_DESIGN, false).Where(i => !i.isDailyBonus), Im.GetItemList(Item.ITEM_TYPE.WEAPON_DESIGN, true));
        buy.SetItem(Im.GetItem(106));
        // Item 106 gets the fallback text because the store has no price for it.
        Assert.Equal("Failed to get the price", buy.priceText.text);
        buy.Buy();
        // This Buy leaves early: the purchasing flag stays clear and nothing is sent to the store.
        Assert.False(bp.IsPurchasing());
        Assert.Empty(UnityPurchasing.Initiated);
        Host.Wait(0.1f);
        // The loading overlay still appears after the early exit.
        Assert.True(GameObject.Find("MovieLoadingCanvas(Clone)"));
        Play.NoErrors();
    }
}
