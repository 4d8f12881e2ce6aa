// The game's own masters in the started game: items, coins, leaderboard, the reset dialog.
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MastersTests
{

    [Fact]
    public void FirstRunGrantsTheDefaultsOnceAndTheHeroArmsTheEquippedWeapon()
    {
        GameMaster gm = Play.Start();
        InventoryController inventory = Play.Find<ItemMaster>().inventory;
        Assert.Equal(1, inventory.GetItemCount(Play.Find<ItemMaster>().GetItem(1)));
        Assert.Equal(1, inventory.GetItemCount(Play.Find<ItemMaster>().GetItem(101)));
        Assert.Equal(3, gm.pc.GetWeaponAttack());

        // A second copy adds one to the attack; a new start grants nothing again.
        inventory.IncreaseItem(Play.Find<ItemMaster>().GetItem(101), 1);
        Host.Start(new Options { DataPath = Application.persistentDataPath });
        Assert.Equal(2, Play.Find<ItemMaster>().inventory.GetItemCount(Play.Find<ItemMaster>().GetItem(101)));
        Assert.Equal(1, Play.Find<ItemMaster>().inventory.GetItemCount(Play.Find<ItemMaster>().GetItem(1)));
        Assert.Equal(4, Play.Gm.pc.GetWeaponAttack());
        Play.NoErrors();
    }

    [Fact]
    public void TheStoreOffersEveryItemButTheDefaultsAndTheDailyBonusWeapons()
    {
        Play.Start();
        var im = Play.Find<ItemMaster>();
        var bp = Play.Find<BasePurchase>();
        Assert.True(bp.IsInitialized());
        Assert.NotEmpty(im.GetDailyBonusItemList());
        Assert.All(im.GetDailyBonusItemList(), i => Assert.Equal("Failed to get the price", bp.GetItemPrice(BasePurchase.productIdWeapon + i.id)));
        Assert.Equal("$0.99", bp.GetItemPrice(BasePurchase.productIdWeapon + 102));
        Assert.Equal("$0.99", bp.GetItemPrice(BasePurchase.productIdSkin + 2));
        Assert.Equal("Failed to get the price", bp.GetItemPrice(BasePurchase.productIdSkin + 1));
        Assert.Equal(im.GetItemList(Item.ITEM_TYPE.WEAPON_DESIGN, false).Where(i => !i.isDailyBonus), im.GetItemList(Item.ITEM_TYPE.WEAPON_DESIGN, true));
    }

    [Fact]
    public void UsingCoinsSpendsThemAndIsRefusedBelowThePrice()
    {
        Play.Start();
        var cm = Play.Find<CoinMaster>();
        cm.AddCoin(350);
        Assert.True(cm.UseCoin(300));
        Assert.Equal(50, cm.GetCoinCount());
        Assert.False(cm.UseCoin(300));
        Assert.Equal(50, PlayerPrefs.GetInt(Const.prefCoinCount));
    }

    [Fact]
    public void ScoresAreReportedUnderThePlatformsLeaderboard()
    {
        Play.Start();
        Play.Find<RankingController>().WriteLeaderBoard(40, "LEADERBOARD_ID_HIGH_SCORE");
        Play.Find<RankingController>().WriteLeaderBoard(3, "LEADERBOARD_ID_STAGE");
        Assert.Equal(new[] { (Const.androidHighScoreLeaderBoardId, 40L), (Const.androidTopStageLeaderBoardId, 3L) }, Social.reported.Select(r => (r.Key, r.Value)));
        Play.Start(new Options { Platform = RuntimePlatform.IPhonePlayer });
        Play.Find<RankingController>().WriteLeaderBoard(41, "LEADERBOARD_ID_HIGH_SCORE");
        Assert.Equal(new[] { (Const.iosHighScoreLeaderBoardId, 41L) }, Social.reported.Select(r => (r.Key, r.Value)));
        Assert.True(Social.localUser.authenticated);
    }

    [Fact]
    public void TheResetDialogsOkLoadsTheFirstScene()
    {
        Play.Start();
        Assert.Equal("pressed Canvas/RefreshDialog SetActive", Host.Press("Canvas/RefreshDialog", "SetActive", "true"));
        Host.Press("Canvas/RefreshDialog", "RefreshExecute");
        Host.Wait(0.2f);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        Play.Until(() => SceneManager.GetActiveScene().name == "init", 0.5f, "scene 0");
        Play.Until(() => SceneManager.GetActiveScene().name == "main", 0.5f, "main again");
        Play.NoErrors();
    }
}
