/*
 * Sets up Unity IAP as one persistent object. It registers a no-ads product and one non-consumable
 * product for each purchasable skin and weapon listed by ItemMaster, then receives the store
 * callbacks. Shop scripts raise the shared isPurchasing flag and then call BuyProductID or
 * RestorePurchases. ProcessPurchase validates the receipt, removes ads or grants the item, and
 * clears the flag; the failure callbacks also clear it. The controller and extension provider are
 * static, so IsInitialized reports the same state for every instance. InitializePurchasing and
 * ProcessPurchase both build IDs as prefix plus item id and skip skin 1 and weapon 101 the same
 * way.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using System;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class BasePurchase : MonoBehaviour, IStoreListener
{
    // Unity Purchasingのサブシステムです。
    protected static IStoreController m_StoreController;

    // Unity Purchasingプラットフォームの明示的なストアプロバイダーを取得できるようにするための、Unity Purchasingのサブシステムです。
    protected static IExtensionProvider m_StoreExtensionProvider;

    // ここにUnity Purchasingで登録した商品IDを貼り付けてください。
    public static string productIdNoAds = "com.jalratec.robogunner.noads";
    /// <summary>
    /// Prefix for skin products; the item id is appended, so skin 3 becomes this prefix followed by
    /// 3. InitializePurchasing, ProcessPurchase and ItemPurchase build the same string, so all
    /// three must agree.
    /// </summary>
    public static string productIdSkin = "com.jalratec.robogunner.skin_";
    public static string productIdWeapon = "com.jalratec.robogunner.weapon_";

    /// <summary>
    /// True while a buy or restore is in flight, and callers check it to refuse a second request.
    /// It is cleared when BuyProductID cannot start a purchase, when ProcessPurchase finishes, or
    /// when initialization or a purchase fails.
    /// </summary>
    protected bool isPurchasing = false;

    /// <summary>
    /// Static so only the first BasePurchase survives scene loads; later copies destroy themselves
    /// before they initialize.
    /// </summary>
    static bool isInstance = false;

    private void Awake()
    {
        if (!isInstance)
        {
            DontDestroyOnLoad(gameObject);
            isInstance = true;
        }
        else
        {
            Destroy(gameObject);
            // Returning keeps the duplicate from calling InitializePurchasing while it is being
            // destroyed.
            return;
        }

        // Purchaserオブジェクトが初期化されていない場合、Purchaserクラスを初期化してください。
        InitializePurchasing();
    }

    public bool IsPurchasing()
    {
        return this.isPurchasing;
    }
    public void SetPurchasing(bool setPuchasing)
    {
        this.isPurchasing = setPuchasing;
    }

    public void InitializePurchasing()
    {
        // IsInitialized only turns true after the asynchronous OnInitialized callback, so calls
        // made before then build and submit the catalog again.
        if (IsInitialized())
        {
            return;
        }

        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        builder.AddProduct(productIdNoAds, ProductType.NonConsumable, new IDs()
        {
            { productIdNoAds, AppleAppStore.Name },
            { productIdNoAds, GooglePlay.Name }
        });

        // ItemMaster must already be in the scene; its skin and weapon lists decide which product
        // IDs the store knows about.
        var im = FindObjectOfType<ItemMaster>();

        var roboSkins = im.GetItemList(Item.ITEM_TYPE.ROBO_DESIGN, false);

        foreach (var s in roboSkins)
        {
            // Skin 1 gets no store product. ProcessPurchase skips the same id, and 1 is the
            // default read for the RoboDesign preference.
            if (s.id == 1) continue;
            var id = productIdSkin + s.id;
            builder.AddProduct(id, ProductType.NonConsumable, new IDs() {
                { id, AppleAppStore.Name },
                { id, GooglePlay.Name }
            });
        }

        var weapons = im.GetItemList(Item.ITEM_TYPE.WEAPON_DESIGN, true);

        foreach (var w in weapons)
        {
            // Weapon 101 likewise gets no product, and ProcessPurchase mirrors this skip.
            if (w.id == 101) continue;
            var id = productIdWeapon + w.id;
            builder.AddProduct(id, ProductType.NonConsumable, new IDs() {
                { id, AppleAppStore.Name },
                { id, GooglePlay.Name }
            });

        }

        // Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed on
        // this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        if (!IsInitialized())
        {
            // Clears the flag the caller raised, since no store callback will follow.
            this.isPurchasing = false;
            return;
        }

        Product product = m_StoreController.products.WithID(productId);

        // An unknown ID or an unavailable product ends the attempt here, with no store callback.
        if (product != null && product.availableToPurchase)
        {
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            this.isPurchasing = false;
        }

        return;
    }

    // IStoreListener
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = false;
        var product = args.purchasedProduct;

        // A failed validation skips all granting but still returns Complete below.
        validPurchase = Verify(product);

        if (validPurchase)
        {

            if (String.Equals(product.definition.id, productIdNoAds, StringComparison.Ordinal))
            {
                var ad = FindObjectOfType<GoogleMobileAdManager>();
                if (ad)
                {
                    ad.HideBanner();
                    Destroy(ad.gameObject);
                }

                // The NoAds key is what Purchase.Awake checks on later launches to hide the buy
                // and restore buttons.
                PlayerPrefs.SetInt("NoAds", 1);

                var purchase = FindObjectOfType<Purchase>();
                if (purchase)
                {
                    purchase.noAdsObj.SetActive(false);
                    purchase.restoreObj.SetActive(false);
                }

                // Analytics runs only when a request is in flight; a transaction delivered with
                // the flag false still removes ads.
                if (isPurchasing)
                {
                    var gam = FindObjectOfType<GAManager>();
                    if (gam)
                    {
                        gam.GaPurchaseNoads();
                    }
                }
            }


            // The purchased ID is matched by rebuilding the same prefix-plus-id strings for every
            // skin and weapon that InitializePurchasing registered.
            var im = FindObjectOfType<ItemMaster>();
            var roboSkins = im.GetItemList(Item.ITEM_TYPE.ROBO_DESIGN, false);
            foreach (var s in roboSkins)
            {
                if (s.id == 1) continue;

                var id = productIdSkin + s.id;
                if (String.Equals(product.definition.id, id, StringComparison.Ordinal))
                {
                    // Granting only at count zero means a redelivered or restored transaction
                    // never adds a second copy.
                    if (im.inventory.GetItemCount(s) == 0)
                    {
                        im.inventory.IncreaseItem(s, 1);
                    }

                    if (isPurchasing)
                    {
                        var gam = FindObjectOfType<GAManager>();
                        if (gam)
                        {
                            gam.GaPurchaseItem(s.id);
                        }
                        var shop = FindObjectOfType<RoboShop>();
                        // Lets an open skin shop react to the finished purchase of this item.
                        if (shop) shop.SetPurchaseEnd(s);

                    }
                }
            }

            var weapons = im.GetItemList(Item.ITEM_TYPE.WEAPON_DESIGN, true);
            foreach (var w in weapons)
            {
                if (w.id == 101) continue;

                var id = productIdWeapon + w.id;
                if (String.Equals(product.definition.id, id, StringComparison.Ordinal))
                {
                    if (im.inventory.GetItemCount(w) == 0)
                    {
                        im.inventory.IncreaseItem(w, 1);
                    }
                    if (isPurchasing)
                    {
                        var gam = FindObjectOfType<GAManager>();
                        if (gam)
                        {
                            gam.GaPurchaseItem(w.id);
                        }
                        var shop = FindObjectOfType<WeaponShop>();
                        if (shop) shop.SetPurchaseEnd(w);

                    }
                }
            }
        }

        // Reached for valid, invalid and unmatched products alike.
        this.isPurchasing = false;
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// On Apple platforms, restored products come back one by one through ProcessPurchase; the
    /// callback passed here ignores the overall result.
    /// </summary>
    public void RestorePurchases()
    {
        // Purchasingが初期化されない限りは処理を実行できません。
        if (!IsInitialized())
        {
            this.isPurchasing = false;
            return;
        }

        // iOSとOS XのAppStoreがサポートされていることを確認してください。
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {

            });
        }
        else
        {
            // iOS / OS X以外はサポートされていません。
        }
    }

    // Purchasingシステムが初期化されたときに呼ばれます。
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Storing both objects makes IsInitialized true for every instance, because the fields are
        // static.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    // Purchasingシステムが失敗したときに呼ばれます。
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        this.isPurchasing = false;
    }

    public bool ConfirmPendingPurchase(Product product)
    {
        // Returns false without confirming when the store is not ready.
        if (!IsInitialized()) return false;

        m_StoreController.ConfirmPendingPurchase(product);
        return true;
    }

    // Purchasingシステムの初期化が終了しているか
    // ストアの拡張機能を明示的に取得しているか確認します。
    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    // Purchasingシステムからの購入に失敗したときに呼ばれます。
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // The lookup is by the base ShopMaster type, so whichever shop subclass is open gets
        // notified.
        var shop = FindObjectOfType<ShopMaster>();

        if(shop)
        {
            shop.SetPurchaseFailed();
        }

        this.isPurchasing = false;
    }

    // 不正購入の防止
    public bool Verify(Product product)
    {
        // The validator checks receipt signatures against the store key data and this app's
        // identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] result = validator.Validate(product.receipt);
        }
        catch (IAPSecurityException)
        {
            // A receipt that fails validation ends the purchase attempt here.
            this.isPurchasing = false;
            return false;
        }
        // Any receipt that validates without an exception counts as genuine; the parsed receipts
        // are not inspected.
        return true;
    }
    
    /// <summary>
    /// Always returns display text: the localized price, or a fixed failure text when the product
    /// is unknown or not purchasable, or when the store is not initialized and the null controller
    /// throws.
    /// </summary>
    public string GetItemPrice(string productId)
    {
        try
        {
            Product p = m_StoreController.products.WithID(productId);

            // 定義した商品が購入可能であるか確認してください。
            if (p != null && p.availableToPurchase)
            {
                return p.metadata.localizedPriceString;
            }
            else
            {
                return "Failed to get the price";
            }
        }
        catch (Exception)
        {
            return "Failed to get the price";
        }
    }
}
