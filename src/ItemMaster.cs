using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The catalogue of robot skins (ids from 1) and weapons (ids from 101), and the
/// player's inventory of them. Skin 1 and weapon 101 are the free defaults, granted on the first run.
/// </summary>
public class ItemMaster : MonoBehaviour
{
    public InventoryController inventory;

    // The lists and the inventory compare items by reference, so each id has one instance.
    private List<Item> itemList = new List<Item>();

    void Awake()
    {
        // Robot skins: scopeLength and aimingSpeed are bonus fractions, 0.1 shows "+10%".
        itemList.Add(new Item(1, Item.ITEM_TYPE.ROBO_DESIGN, Item.ITEM_EFFECT.NONE, "ノーマル", "Normal",
            "標準のロボ", "The standard robo", 30f, 0, 0, 0f, 0f, 1));
        itemList.Add(new Item(2, Item.ITEM_TYPE.ROBO_DESIGN, Item.ITEM_EFFECT.NONE, "スピード", "Speed",
            "照準が速く動く", "Aims faster", 20f, 0, 0, 0f, 0.1f, 2));
        itemList.Add(new Item(3, Item.ITEM_TYPE.ROBO_DESIGN, Item.ITEM_EFFECT.NONE, "スナイパー", "Sniper",
            "照準が長い", "Longer scope", 20f, 0, 0, 0.1f, 0f, 2));
        itemList.Add(new Item(4, Item.ITEM_TYPE.ROBO_DESIGN, Item.ITEM_EFFECT.NONE, "エース", "Ace",
            "照準が速くて長い", "Faster aim and longer scope", 10f, 0, 0, 0.2f, 0.2f, 3));

        // Weapons: scopeLength is the scope's x scale, aimingSpeed the swing speed.
        itemList.Add(new Item(101, Item.ITEM_TYPE.WEAPON_DESIGN, Item.ITEM_EFFECT.NONE, "ハンドガン", "Handgun",
            "標準の銃", "The standard gun", 30f, 3, 1, 1f, 1f, 1));
        itemList.Add(new Item(102, Item.ITEM_TYPE.WEAPON_DESIGN, Item.ITEM_EFFECT.NONE, "ツインガン", "Twin gun",
            "2連射", "Fires two shots", 25f, 2, 2, 1f, 1.1f, 2));
        itemList.Add(new Item(103, Item.ITEM_TYPE.WEAPON_DESIGN, Item.ITEM_EFFECT.NONE, "ライフル", "Rifle",
            "強力な一発と長い照準", "One strong shot, long scope", 20f, 6, 1, 1.4f, 0.9f, 2));
        itemList.Add(new Item(104, Item.ITEM_TYPE.WEAPON_DESIGN, Item.ITEM_EFFECT.NONE, "ショットガン", "Shotgun",
            "4連射、短い照準", "Fires four shots, short scope", 15f, 2, 4, 0.8f, 1f, 3));
        itemList.Add(new Item(105, Item.ITEM_TYPE.WEAPON_DESIGN, Item.ITEM_EFFECT.NONE, "マシンガン", "Machine gun",
            "8連射、弾がばらける", "Fires eight spreading shots", 10f, 1, 8, 1f, 1.2f, 4));
        // Daily-bonus weapons, given by the daily reward's day 7 only.
        itemList.Add(new Item(106, Item.ITEM_TYPE.WEAPON_DESIGN, Item.ITEM_EFFECT.NONE, "ゴールドガン", "Gold gun",
            "ログインボーナス限定の強力な銃", "A strong gun from the daily reward", 10f, 8, 2, 1.2f, 1f, 5, true));
        itemList.Add(new Item(107, Item.ITEM_TYPE.WEAPON_DESIGN, Item.ITEM_EFFECT.NONE, "レーザー", "Laser",
            "ログインボーナス限定の長い照準", "A long scope from the daily reward", 5f, 5, 3, 1.6f, 1f, 5, true));

        inventory = new InventoryController(itemList);
        if (!inventory.CheckHaveDefaultItem())
        {
            inventory.IncreaseItem(GetItem(1), 1);
            inventory.IncreaseItem(GetItem(101), 1);
        }
    }

    public Item GetItem(int id)
    {
        return itemList.Find(c => c.id == id);
    }

    /// <summary>
    /// That type's items in id order; exceptDailyBonus leaves out the daily-reward weapons.
    /// </summary>
    public List<Item> GetItemList(Item.ITEM_TYPE type, bool exceptDailyBonus)
    {
        return itemList.FindAll(c => c.itemType == type && !(exceptDailyBonus && c.isDailyBonus));
    }

    public List<Item> GetDailyBonusItemList()
    {
        return itemList.FindAll(c => c.isDailyBonus);
    }
}
