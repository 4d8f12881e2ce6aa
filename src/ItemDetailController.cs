/*
 * Fills a detail panel with an item's name, effect text, sprite and owned count, reading the count
 * from the inventory that ItemMaster holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDetailController : MonoBehaviour {

    public Text nameText;
    public Text contents;
    public Text inventoryCount;
    public Text inventoryCountTitle;
    public Image image;

    protected Item item;

    protected InventoryController inventory;

    void Start() {
        inventory = FindObjectOfType<ItemMaster>().inventory;
        if (Application.systemLanguage == SystemLanguage.Japanese) {
            inventoryCountTitle.text = "所持数:";
        } else {
            inventoryCountTitle.text = "Possesion:";
        }
    }

    void Update() {
    }

    public virtual void SetItemDetail(Item i) {
        // SetItemDetail can be called before Start has run, so the inventory is looked up here as
        // well.
        if (inventory == null) {
            inventory = FindObjectOfType<ItemMaster>().inventory;
        }

        item = i;

        nameText.text = item.itemName;
        contents.text = item.effectContents;
        inventoryCount.text = inventory.GetItemCount(item).ToString();
        image.sprite = item.sprite;
    }

    public void Close() {
        // Hides the parent object, so the whole panel closes, not just this component.
        transform.parent.gameObject.SetActive(false);
    }
}
