// The host's part: the shop panels of the "main" scene (weapon and robot shops, purchases, coins,
// item detail), as the scene file would create them. A shop's list sits in screen pixels (the canvas
// root at 0 with scale 1): its viewport at the screen's centre, where the camera sees the world's
// origin, its content's buttons one 90-pixel cell apart, as ShopMaster.SetScroll scrolls them.
using UnityEngine;
using UnityEngine.UI;
using Anima2D;
using static Example.Prefabs;
using static Example.Scenes;

namespace Example
{
    public static class ShopScene
    {
        const float Cell = 90f;

        public static void Build(Transform canvas)
        {
            GameObject star = Engine.Asset(() =>
            {
                GameObject go = Obj("Star");
                go.AddComponent<Text>().text = "*";
                return go;
            });
            GameObject itemButton = Engine.Asset(() => ItemButton(star));

            // The title's buttons: the shop buttons' clicks open the shop panels (SetActive true).
            Transform title = canvas.Find("PanelTitle");
            GameObject shopButton = UiButton("ButtonWeaponShop", title, "Weapons");
            shopButton.AddComponent<Animator>();
            shopButton.AddComponent<WeaponShopButton>();
            UiButton("ButtonRoboShop", title, "Robots");
            var purchase = Obj("Purchase", title).AddComponent<Purchase>();
            purchase.noAdsObj = UiButton("ButtonNoAds", purchase.transform, "No Ads");
            purchase.restoreObj = UiButton("ButtonRestore", purchase.transform, "Restore");
            Label("Coins", title).gameObject.AddComponent<DispCoin>();

            var weapons = Shop<WeaponShop>("WeaponShop", canvas, itemButton, star, Item.ITEM_TYPE.WEAPON_DESIGN, out GameObject weaponBuy);
            weapons.textDamage = Label("Damage", weapons.transform);
            weapons.textShots = Label("Shots", weapons.transform);
            weapons.purchaseButton = weaponBuy;
            var robots = Shop<RoboShop>("RoboShop", canvas, itemButton, star, Item.ITEM_TYPE.ROBO_DESIGN, out GameObject roboBuy);
            robots.amingSpeed = Label("AimingSpeed", robots.transform);
            robots.scopeLength = Label("ScopeLength", robots.transform);
            robots.purchaseButton = roboBuy;

            // Its Close hides the parent, the dialog's backdrop.
            GameObject detail = Scenes.Panel("Dialog", Scenes.Panel("ItemDetail", canvas, false).transform);
            var idc = detail.AddComponent<ItemDetailController>();
            idc.nameText = Label("Name", detail.transform);
            idc.contents = Label("Contents", detail.transform);
            idc.inventoryCountTitle = Label("CountTitle", detail.transform);
            idc.inventoryCount = Label("Count", detail.transform);
            idc.image = Picture("Image", detail.transform);
        }

        static GameObject UiButton(string name, Transform parent, string caption)
        {
            GameObject go = Scenes.Panel(name, parent);
            go.AddComponent<Button>();
            if (caption != null) Label("Text", go.transform, caption);
            return go;
        }

        /// <summary>The list's button: picture, name, count, selected mark, stars by rank, the blind over an item not owned.</summary>
        static GameObject ItemButton(GameObject star)
        {
            var go = new GameObject("ItemButton", typeof(RectTransform));
            go.AddComponent<Button>();
            var ib = go.AddComponent<ShopItemButton>();
            ib.imgs = Picture("Image", go.transform);
            ib.nameText = Label("Name", go.transform);
            ib.countText = Label("Count", go.transform);
            ib.SelectedMark = Label("Selected", go.transform, "selected").gameObject;
            ib.SelectedMark.SetActive(false);
            ib.starArea = Obj("StarArea", go.transform).transform;
            ib.starObj = star;
            ib.blindImage = Label("Blind", go.transform, "not owned").gameObject;
            return go;
        }

        /// <summary>A shop panel, closed until its button opens it; its purchase button is shown or hidden by the shop.</summary>
        static T Shop<T>(string name, Transform canvas, GameObject itemButton, GameObject star, Item.ITEM_TYPE type, out GameObject purchaseButton)
            where T : ShopMaster
        {
            GameObject panel = Scenes.Panel(name, canvas, false);
            var shop = panel.AddComponent<T>();
            shop.backColor = panel.GetComponent<Image>();
            shop.itemButton = itemButton;
            shop.coinCountText = Label("Coins", panel.transform);

            var view = new GameObject("Scroll", typeof(RectTransform));
            view.transform.SetParent(panel.transform, false);
            view.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(view.transform, false);
            content.AddComponent<GridLayoutGroup>().cellSize = new Vector2(Cell, Cell);
            shop.useItemContents = content;

            GameObject robo = Obj("PreviewRobo", panel.transform);
            shop.previewRobo = robo.AddComponent<SpriteMeshInstance>();
            robo.AddComponent<ShopRoboController>().anim = robo.AddComponent<Animator>();

            purchaseButton = UiButton("ButtonPurchase", panel.transform, null);
            var buy = purchaseButton.AddComponent<ItemPurchase>();
            buy.itemType = type;
            buy.priceText = Label("Price", purchaseButton.transform);

            GameObject gachaButton = UiButton("ButtonGacha", panel.transform, null);
            gachaButton.AddComponent<Animator>();
            shop.gachaBtn = gachaButton.GetComponent<Button>();
            shop.gachaCostText = Label("Cost", gachaButton.transform);
            shop.rewardedCoinText = Label("Coins", UiButton("ButtonRewardCoin", panel.transform, null).transform);

            // The draw's screen: its first child is the background picture.
            GameObject gacha = Obj("GachaCanvas", panel.transform);
            Picture("Back", gacha.transform);
            Label("Message", gacha.transform, "New item!");
            shop.gachaCharaPreview = Picture("Item", gacha.transform);
            shop.gachaStarArea = Obj("StarArea", gacha.transform).transform;
            shop.gachaStarObj = star;
            gacha.AddComponent<Animator>();
            Scenes.Speaker(gacha);
            gacha.AddComponent<GachaController>().getClip = new AudioClip("se_gacha_get");
            gacha.SetActive(false);
            shop.gachaCanvas = gacha;
            return shop;
        }
    }
}
