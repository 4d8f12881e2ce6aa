/*
 * Shows a seven-slot daily login reward when the scene starts. It appears only when no score is
 * carried over, a Start has already run since the static counter began, and MapStageClear is at
 * least 2. Three PlayerPrefs keys hold its state: the last claim date, a claim counter whose value
 * mod 7 picks today's slot, and the weapon reserved for the last slot. A new weapon is drawn at
 * the start of each cycle or when none is stored. Initialize marks the earlier slots, GetBonus
 * pays out and advances the counter, and the close button appears after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyReward : MonoBehaviour
{
    /// <summary>
    /// Static, so the count survives scene reloads. Every instance's Start adds to it.
    /// </summary>
    private static int playCount = 0;

    public DailyRewardItem[] items;
    public GameObject closeBtn;

    protected ItemMaster im;
    protected InventoryController inventory;

    int limitDay = 7;
    /// <summary>
    /// Coin amounts for slots 0 to 5, with slot 6 holding the weapon. Initialize and GetBonus
    /// together need items to hold exactly seven entries.
    /// </summary>
    int[] rewards = { 20, 35, 50, 75, 100, 120 };

    void Start()
    {
        if(GameMaster.carryOverScore == 0 && playCount > 0 && PlayerPrefs.GetInt("MapStageClear", 0) >= 2)
        {
            // Packs the date into one comparable int; Month*100 + Day stays below 10000, so later
            // dates always compare higher.
            int today = System.DateTime.Now.Year * 10000 + System.DateTime.Now.Month * 100 + System.DateTime.Now.Day;

            if (PlayerPrefs.GetInt("DailyBonusDate") < today)
            {
                im = FindObjectOfType<ItemMaster>();
                inventory = im.inventory;
                PlayerPrefs.SetInt("DailyBonusDate", today);

                // A counter that is a multiple of 7 starts a new cycle. For example, 7 gives slot
                // 0 and a fresh weapon draw.
                if (PlayerPrefs.GetInt("DailyBonus") % limitDay == 0 || PlayerPrefs.GetInt("DailyWeaponID", 0) == 0)
                {
                    var list = im.GetDailyBonusItemList();
                    Dictionary<Item, float> weaponDict = new Dictionary<Item, float>();

                    foreach(Item tmp in list)
                    {
                        // The first pass weighs only items the player owns none of.
                        if(inventory.GetItemCount(tmp) == 0)
                        {
                            weaponDict.Add(tmp, tmp.probability);
                        }
                    }

                    if (weaponDict.Count == 0)
                    {
                        foreach(Item tmp in list)
                        {
                            // If everything is owned, each weight is divided by count + 1:
                            // probability 0.3 with two owned gives 0.1. A list holding the same
                            // Item twice would make Add throw.
                            weaponDict.Add(tmp, tmp.probability / (inventory.GetItemCount(tmp) + 1));
                        }
                    }

                    Item weapon = ProbabilityCalclator.DetermineFromDict<Item>(weaponDict);
                    PlayerPrefs.SetInt("DailyWeaponID", weapon.id);
                }
            }
            else
            {
                // Already claimed today. This early return also skips the playCount increment
                // below.
                gameObject.SetActive(false);
                return;
            }

            Initialize();
            GetBonus();
            closeBtn.SetActive(false);
            StartCoroutine(CloseButton());
        }
        else
        {
            gameObject.SetActive(false);
        }

        playCount++;
    }

    void Initialize()
    {
        // The counter mod 7 is the number of slots already taken this cycle. A counter of 9 marks
        // slots 0 and 1 as gotten.
        int value = PlayerPrefs.GetInt("DailyBonus") % limitDay;

        for(int i = 0; i < items.Length; i++)
        {
            if(i == items.Length - 1)
            {
                // The last slot always shows the reserved weapon rather than coins.
                items[i].SetWeaponReward(PlayerPrefs.GetInt("DailyWeaponID", 0));
            }
            else
            {
                items[i].SetCoinReward(rewards[i]);
            }

            if(i < value)
            {
                items[i].IsGotten();
            }
        }
    }

    void GetBonus()
    {
        int value = PlayerPrefs.GetInt("DailyBonus") % limitDay;
        items[value].Get();

        // Slot 6 adds the weapon to the inventory, equips it through WeaponDesign and resets the
        // player's weapon.
        if (value == limitDay - 1)
        {
            Item weapon = im.GetItem(PlayerPrefs.GetInt("DailyWeaponID", 0));
            inventory.IncreaseItem(weapon, 1);
            var pc = FindObjectOfType<PlayerController>();
            PlayerPrefs.SetInt("WeaponDesign", weapon.id);
            pc.ResetWeapon();
        }
        else
        {
            CoinMaster cm = FindObjectOfType<CoinMaster>();
            cm.AddCoin(rewards[value]);
        }

        // Writing value + 1 instead of incrementing keeps the counter between 1 and 7. A stored 7
        // maps to slot 0 on the next day.
        PlayerPrefs.SetInt("DailyBonus", value + 1);
    }

    IEnumerator CloseButton()
    {
        yield return new WaitForSeconds(2f);
        closeBtn.SetActive(true);
        yield break;
    }

    void Update()
    {
    }
}
