/*
 * Weapon design shop built on ShopMaster. MakeList rebuilds the buttons and marks the one saved as
 * WeaponDesign. ChangeItem previews the weapon on the robot and updates the stats text, then
 * either equips the item or shows the purchase button. SetItem saves the choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponShop : ShopMaster {

	public Text textDamage;
	public Text textShots;
	public GameObject purchaseButton;
	GameObject weapon;

	public override void MakeList()
    {
		// Old buttons are destroyed first, so repeated calls do not duplicate the list.
		foreach (ShopItemButton ib in itemButtonList)
        {
			Destroy(ib.gameObject);
		}
		itemButtonList.Clear();

		previewRobo.spriteMesh = im.GetItem(PlayerPrefs.GetInt("RoboDesign", 1)).bodyMesh;

		GameObject o;
		Item selectedItem = null;
		foreach (Item i in im.GetItemList(Item.ITEM_TYPE.WEAPON_DESIGN, false))
		{
			// A daily bonus item is listed only if it is owned or debug mode is on.
			if (i.isDailyBonus && inventory.GetItemCount(i) == 0 && !DebugModeController.isDebugMode)
			{
				continue;
			}
			o = Instantiate(itemButton);
			o.transform.SetParent(useItemContents.transform, false);
			o.GetComponent<ShopItemButton>().SetItem(i, inventory.GetItemCount(i), this);
			// With no saved choice, id 101 counts as selected.
			if (PlayerPrefs.GetInt("WeaponDesign", 101) == i.id)
			{
				o.GetComponent<ShopItemButton>().Selected();
				selectedItem = i;
			}
			else
			{
				o.GetComponent<ShopItemButton>().NotSelected();
			}
			itemButtonList.Add(o.GetComponent<ShopItemButton>());
		}
		// If no button matches, selectedItem stays null and SetScroll changes nothing; shopType is
		// set for GachaItem.
		SetScroll(selectedItem);
		shopType = Item.ITEM_TYPE.WEAPON_DESIGN;
	}

    public override void ChangeItem(Item item)
    {
        foreach (ShopItemButton ib in itemButtonList)
        {
            if (ib.GetItem() == item)
            {
                ChangeItem(item, ib);
				SetScroll(item);
			}
        }
    }

	public override void ChangeItem(Item item, ShopItemButton selectedButton, bool having = true)
    {
		if (weapon) Destroy(weapon);
		// The previous weapon is destroyed so only one is shown; the prefab index is the id minus
		// 100, e.g. id 103 loads Weapon/Weapon_3.
		weapon = Instantiate(Resources.Load<GameObject>("Weapon/Weapon_" + (item.id - 100)));
		weapon.transform.SetParent(previewRobo.transform, false);
		foreach (ShopItemButton ib in itemButtonList)
		{
			ib.NotSelected();
		}
		selectedButton.Selected(true);

		//購入処理
		if (having) SetItem(item, false);
        else
        {
            purchaseButton.GetComponent<ItemPurchase>().SetItem(item);
            purchaseButton.SetActive(true);
		}

		//ステータス表示
		textDamage.text = item.attack.ToString();
		int count = inventory.GetItemCount(item);
		// Extra copies are shown as a bonus, e.g. 3 owned gives attack then "+2".
		if (count >= 2) textDamage.text += ("+" + (count - 1));
        textShots.text = item.fireCount.ToString();
    }

    protected override void SetItem(Item item, bool purchase = false)
    {
		// On purchase, the item's button is marked as acquired; in every case the id is saved and
		// the purchase button is cleared and hidden.
		if (purchase)
        {
			ShopItemButton ib = itemButtonList.Find(c => c.GetItem() == item);
			ib.getItem();
		}
		PlayerPrefs.SetInt("WeaponDesign", item.id);
		purchaseButton.GetComponent<ItemPurchase>().SetItem(null);
		purchaseButton.SetActive(false);
	}
}
