/*
 * Backs a skin or weapon buy button. SetItem stores the item and shows its store price, and Buy
 * turns the item into a product ID and passes it to BasePurchase. The itemType field picks the
 * skin or weapon prefix, so it has to match the shop the button belongs to.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItemPurchase : MonoBehaviour
{
    BasePurchase bp;

    public Item.ITEM_TYPE itemType;

    Item item = null;

    public Text priceText;

    // Use this for initialization
    void Awake()
    {
        bp = FindObjectOfType<BasePurchase>();
    }

    public void SetItem(Item i)
    {
        item = i;
        if(item != null)
        {
            string id;
            if (this.itemType == Item.ITEM_TYPE.ROBO_DESIGN)
            {
                id = BasePurchase.productIdSkin + item.id;
            }
            else
            {
                id = BasePurchase.productIdWeapon + item.id;
            }

            // Shows the failure text instead of a price when the store is not ready or the product
            // is missing.
            priceText.text = bp.GetItemPrice(id);
        }
    }

    // Activate購入処理が呼ばれた時に呼び出す
    public void Buy()
    {
        if (item == null)
        {
            return;
        }

        if (!bp.IsInitialized())
        {
            bp.InitializePurchasing();
        }

        // Ignores taps while another purchase is in flight; otherwise it raises the shared flag
        // that BasePurchase clears when the store answers.
        if (bp.IsPurchasing())
        {
            return;
        }
        bp.SetPurchasing(true);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("nonetwork");
            bp.SetPurchasing(false);
        }

        string id;
        if (this.itemType == Item.ITEM_TYPE.ROBO_DESIGN)
        {
            id = BasePurchase.productIdSkin + item.id;
        }
        else
        {
            id = BasePurchase.productIdWeapon + item.id;
        }
        bp.BuyProductID(id);

        MainController.insteOK = false;
        // Records the pending item on the active shop; this throws if no ShopMaster is in the
        // scene.
        FindObjectOfType<ShopMaster>().SetPurchaseItem(item);


    }
}
