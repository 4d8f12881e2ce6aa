// The game's own masters in the started game: items and the reset dialog.
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MastersTests
{

    [Fact]
    public void FirstRunGrantsTheDefaultsOnceAndTheHeroArmsTheEquippedWeapon()
    {
        // On the first start the grant gives one each of items 1 and 101. With that one copy of
        // 101 equipped, the hero's weapon attack is 3.
        GameMaster gm = Play.Start();
        InventoryController inventory = Play.Find<ItemMaster>().inventory;
        Assert.Equal(1, inventory.GetItemCount(Play.Find<ItemMaster>().GetItem(1)));
        Assert.Equal(1, inventory.GetItemCount(Play.Find<ItemMaster>().GetItem(101)));
        Assert.Equal(3, gm.pc.GetWeaponAttack());
        Assert.Equal("player_01", Play.Find<RoboDesignMaster>().GetRoboSprites().name);

        // A second copy adds one to the attack; a new start grants nothing again.
        inventory.IncreaseItem(Play.Find<ItemMaster>().GetItem(101), 1);
        // Restarts on the same persistentDataPath, so the saved prefs of the first run are read
        // back. Counts of 2 for item 101 and 1 for item 1 show the grant did not run again. Two
        // copies of 101 lift the attack from 3 to 4.
        Host.Start(new Options { DataPath = Application.persistentDataPath });
        Assert.Equal(2, Play.Find<ItemMaster>().inventory.GetItemCount(Play.Find<ItemMaster>().GetItem(101)));
        Assert.Equal(1, Play.Find<ItemMaster>().inventory.GetItemCount(Play.Find<ItemMaster>().GetItem(1)));
        Assert.Equal(4, Play.Gm.pc.GetWeaponAttack());
        Play.NoErrors();
    }

    [Fact]
    public void TheResetDialogsOkLoadsTheFirstScene()
    {
        Play.Start();
        // Shows the dialog, then calls its OK handler. The scene stays "main" for at least 0.2 s,
        // then passes through "init" and comes back to "main", each step within 0.5 s.
        Host.Press("Canvas/RefreshDialog", "SetActive", "true");
        Host.Press("Canvas/RefreshDialog", "RefreshExecute");
        Host.Wait(0.2f);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        Play.Until(() => SceneManager.GetActiveScene().name == "init", 0.5f, "scene 0");
        Play.Until(() => SceneManager.GetActiveScene().name == "main", 0.5f, "main again");
        Play.NoErrors();
    }
}
