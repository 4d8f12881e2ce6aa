// The game's rules as public calls (inventory, probabilities, the stage table).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Both tests below pass items by position, so the order matters: items[0] and items[1] are robot
/// designs with ids 1 and 2, and items[2] is the weapon design with id 101.
/// </summary>
public class RulesTests
{
    static List<Item> Catalogue()
    {
        return new List<Item> {
            new Item(1, Item.ITEM_TYPE.ROBO_DESIGN, Item.ITEM_EFFECT.NONE, "a", "a", "", "", 10f),
            new Item(2, Item.ITEM_TYPE.ROBO_DESIGN, Item.ITEM_EFFECT.NONE, "b", "b", "", "", 10f),
            new Item(101, Item.ITEM_TYPE.WEAPON_DESIGN, Item.ITEM_EFFECT.NONE, "c", "c", "", "", 10f),
        };
    }

    [Fact]
    public void InventoryIsKeptAcrossControllersAndRefusesToGoBelowZero()
    {
        // A fresh save folder and engine mean the inventory starts empty, so no counts from
        // earlier tests leak in.
        Play.Fresh();
        List<Item> items = Catalogue();
        var inventory = new InventoryController(items);
        inventory.IncreaseItem(items[0], 2);
        // This takes an id, not an Item: 101 is items[2], and the reload below expects it counted
        // once.
        inventory.TakeFromWarehouse(101, 1);

        // A second controller built over the same list must read back the counts the first one
        // stored.
        var reloaded = new InventoryController(items);
        Assert.Equal(2, reloaded.GetItemCount(items[0]));
        Assert.Equal(1, reloaded.GetItemCount(items[2]));

        // Taking 2 from a count of 1 returns false and leaves the count at 1, as the last assert
        // confirms.
        Assert.False(reloaded.DecreaseItem(items[2], 2));
        Assert.True(reloaded.DecreaseItem(items[0], 2));
        var again = new InventoryController(items);
        Assert.Equal(0, again.GetItemCount(items[0]));
        Assert.Equal(1, again.GetItemCount(items[2]));
    }

    [Fact]
    public void ListsByTypeLeaveOutZeroCountsWhichCountAsNotOwned()
    {
        Play.Fresh();
        List<Item> items = Catalogue();
        var inventory = new InventoryController(items);
        inventory.IncreaseItem(items[0], 1);
        inventory.IncreaseItem(items[1], 1);
        inventory.DecreaseItem(items[1], 1);
        inventory.IncreaseItem(items[2], 1);

        // items[1] was raised to 1 and lowered back to 0, so it is left out of GetList and
        // reported by GetNoHaveItem.
        Assert.Equal(new[] { items[0] }, inventory.GetList(Item.ITEM_TYPE.ROBO_DESIGN).Keys.ToArray());
        Assert.Equal(new[] { items[1] }, inventory.GetNoHaveItem(Item.ITEM_TYPE.ROBO_DESIGN).ToArray());
        Assert.True(inventory.CheckHaveDefaultItem());
    }

    /// <summary>
    /// Returns the fraction of n trials that come out true; for example, 5000 hits in 40000 gives
    /// 0.125.
    /// </summary>
    static double Share(int n, System.Func<bool> trial)
    {
        int hits = 0;
        for (int i = 0; i < n; i++) if (trial()) hits++;
        return hits / (double)n;
    }

    [Fact]
    public void PercentKeepsItsDecimals()
    {
        Play.Fresh();
        // A fixed seed makes each run draw the same sequence.
        Random.InitState(7);
        // 12.5 % must give 0.125 ± 0.0025. A percent rounded to 12 or 13 would fall outside that
        // range, and 0.5 rounded to 0 or 1 would miss 0.003–0.007.
        Assert.InRange(Share(40000, () => ProbabilityCalclator.DetectFromPercent(12.5f)), 0.1225, 0.1275);
        Assert.InRange(Share(40000, () => ProbabilityCalclator.DetectFromPercent(0.5f)), 0.003, 0.007);
    }

    [Fact]
    public void WeightedPicksFollowTheWeightsAndTheMissingShare()
    {
        Play.Fresh();
        Random.InitState(7);
        var weights = new Dictionary<string, float> { { "a", 1f }, { "b", 3f } };
        // With weights 1 and 3, "b" should come out 3 / 4 = 0.75 of the time, ± 0.02.
        Assert.InRange(Share(20000, () => ProbabilityCalclator.DetermineFromDict(weights) == "b"), 0.73, 0.77);

        // 60 of 100 covered: the roll less up to half the uncovered 40 is <= 0 one time in ten and
        // past 60 three times in ten, both giving no result.
        var partial = new Dictionary<string, float> { { "a", 30f }, { "b", 30f } };
        var picks = Enumerable.Range(0, 20000).Select(_ => ProbabilityCalclator.DetermineFromDictIncludeMissing(partial, 100f)).ToList();
        // The two no-result cases add up: 0.1 + 0.3 = 0.4 give null.
        Assert.InRange(picks.Count(p => p == null) / 20000.0, 0.38, 0.42);
        // The 0.6 of rolls that do pick a key split evenly between the two equal weights, so "a"
        // gets 0.3.
        Assert.InRange(picks.Count(p => p == "a") / 20000.0, 0.28, 0.32);
    }

    [Fact]
    public void StagesPastTheTableLoopAndGrow()
    {
        // Only the static stage table is read here, so no fresh start is needed.
        Stage first = Map.GetStageByStageNo(0);
        Assert.Equal((3, 1, 8, 1), (first.mobCount, first.bossNo, first.bossHp, first.backGroundSpriteNo));
        Stage last = Map.GetStageByStageNo(99);
        Assert.Equal((13, 40, 122), (last.mobCount, last.bossNo, last.bossHp));
        // Stage 150 lies past the last index 99 and still yields a stage, with more mobs (27 > 13)
        // and more boss HP (246 > 122) than the last entry.
        Stage beyond = Map.GetStageByStageNo(150);
        Assert.Equal((27, 25, 246, 3), (beyond.mobCount, beyond.bossNo, beyond.bossHp, beyond.backGroundSpriteNo));
    }
}
