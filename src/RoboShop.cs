/*
 * Skin shop built on ShopMaster. MakeList rebuilds one ShopItemButton per skin, marks the one
 * saved in RoboDesign, and turns the gacha off once every skin is owned. Choosing a button
 * previews the skin and shows its stats. An owned skin is equipped at once by saving its id, while
 * an unowned one is handed to the purchase button, which is then shown. SetItem with purchase true
 * also updates the matching button to owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoboShop : ShopMaster
{

    public Text amingSpeed;
    public Text scopeLength;

    public GameObject purchaseButton;

    public override void MakeList()
    {
        // Destroys the previous buttons first so repeated calls do not stack entries.
        foreach (ShopItemButton sib in itemButtonList)
        {
            Destroy(sib.gameObject);
        }
        itemButtonList.Clear();

        GameObject addItem;

        Item findItem = null;

        // Starts true and drops to false on the first unowned skin.
        getMax = true;

        //ロボットデザイン
        foreach (Item i in im.GetItemList(Item.ITEM_TYPE.ROBO_DESIGN, false))
        {
            addItem = Instantiate(itemButton);
            addItem.transform.SetParent(useItemContents.transform, false);

            if (inventory.GetItemCount(i) == 0)
            {
                getMax = false;
            }

            addItem.GetComponent<ShopItemButton>().SetItem(i, inventory.GetItemCount(i), this);
            // Defaults to skin 1, the same default that RoboDesignMaster loads.
            if (PlayerPrefs.GetInt("RoboDesign", 1) == i.id)
            {
                addItem.GetComponent<ShopItemButton>().Selected();
                findItem = i;
            }
            else
            {
                addItem.GetComponent<ShopItemButton>().NotSelected();
            }
            itemButtonList.Add(addItem.GetComponent<ShopItemButton>());
        }
        // findItem stays null when the saved id is not in the list.
        SetScroll(findItem);

        if (getMax)
        {
            EnabledGacha(false);
        }

        shopType = Item.ITEM_TYPE.ROBO_DESIGN;
    }

    public override void ChangeItem(Item item)
    {
        foreach (ShopItemButton sib in itemButtonList)
        {
            // Matches by reference, not by id.
            if (sib.GetItem() == item)
            {
                ChangeItem(item, sib);
                SetScroll(item);
            }
        }
    }

    public override void ChangeItem(Item item, ShopItemButton selectedButton, bool having = true)
    {
        previewRobo.spriteMesh = item.bodyMesh;

        foreach (ShopItemButton sib in itemButtonList)
        {
            sib.NotSelected();
        }

        // The stats are fractions shown as percents, so 0.15 prints +15%.
        DispStatus(amingSpeed, item.aimingSpeed * 100f);
        DispStatus(scopeLength, item.scopeLength * 100);

        selectedButton.Selected(true);

        if(having)
        {
            SetItem(item);
        }
        else
        {
            // For an unowned skin, the purchase button gets the item so its price label updates.
            purchaseButton.GetComponent<ItemPurchase>().SetItem(item);
            purchaseButton.SetActive(true);
        }
    }

    //プライベート
    protected override void SetItem(Item item, bool purchase = false)
    {
        if(purchase)
        {
            var selectedButton = itemButtonList.Find(c => c.GetItem() == item);
            // Marks the button as owned before the skin is saved as the current one.
            selectedButton.getItem();
        }

        PlayerPrefs.SetInt("RoboDesign", item.id);

        purchaseButton.GetComponent<ItemPurchase>().SetItem(null);
        purchaseButton.SetActive(false);
    }
    private void DispStatus(Text text, float val)
    {
        string sign = string.Empty;
        if (val > 0)
        {
            sign = "+";
        }

        // Negative values already carry their minus sign; zero prints 0% with no sign.
        text.text = sign + val + "%";
    }
}
