/*
 * Sells in-app products through Unity IAP and grants their rewards. Start registers one consumable
 * and nine non-consumable product ids and starts initialization with this object as listener;
 * OnInitialized stores the controller and extension provider, and until then purchase requests are
 * ignored. Each public Buy method forwards one product id to OnPurchaseClicked. When the store
 * confirms a purchase, ProcessPurchase matches its id and adds coins or unlocks skin indexes
 * through BlobManager.
 */
using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class StoreManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Restore button, shown only when running on the iPhone player.
    /// </summary>
    public GameObject RestorePurchases;
    private IStoreController controller;
    private IExtensionProvider extensions;

    /// <summary>
    /// Product ids sent to the store; ProcessPurchase compares against these same fields, so each
    /// reward follows its field.
    /// </summary>
    private string buyCoins_id = "money150000";
    private string color_dragons_bundle = "color_dragons_bundle";
    private string Crystal_dragon_id = "crystaldragon";
    private string Robo_dragon_id = "dragonrob";
    private string Watermelon_id = "dragonwatermelon";
    private string Animal_id = "dragonsbrutal";
    private string Fruit_bundle_id ="bundlefruit";
    private string Sweet_bundle_id="sweatbundle";
    private string Holiday_pack_id="dragonsexclusive";
    private string Starter_pack_id = "starter_dragon_pack";
    // Start is called before the first frame update
    void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            RestorePurchases.SetActive(true);
        }
        else
        {
            RestorePurchases.SetActive(false);
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(buyCoins_id, ProductType.Consumable);
        builder.AddProduct(color_dragons_bundle,ProductType.NonConsumable);
        builder.AddProduct(Crystal_dragon_id,ProductType.NonConsumable);
        builder.AddProduct(Robo_dragon_id,ProductType.NonConsumable);
        builder.AddProduct(Watermelon_id,ProductType.NonConsumable);
        builder.AddProduct(Animal_id,ProductType.NonConsumable);
        builder.AddProduct(Fruit_bundle_id,ProductType.NonConsumable);
        builder.AddProduct(Sweet_bundle_id,ProductType.NonConsumable);
        builder.AddProduct(Holiday_pack_id,ProductType.NonConsumable);
        builder.AddProduct(Starter_pack_id,ProductType.NonConsumable);
        
        
        
        // Initialization is asynchronous; the result arrives later in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this,builder);

    }

    public void BuyCoins()
    {
        OnPurchaseClicked(buyCoins_id);
    }

    public void BuyColorBundle()
    {
        OnPurchaseClicked(color_dragons_bundle);
    }
    public void BuyAnimalPack()
    {
        OnPurchaseClicked(Animal_id);
    }
    public void BuyFruitBundle()
    {
        OnPurchaseClicked(Fruit_bundle_id);
    }
    public void BuySweetBundle()
    {
        OnPurchaseClicked(Sweet_bundle_id);
    }
    public void BuyHolidayBundle()
    {
        OnPurchaseClicked(Holiday_pack_id);
    }
    public void BuyStarterPack()
    {
        OnPurchaseClicked(Starter_pack_id);
    }
    public void BuyCrystalDragon()
    {
        OnPurchaseClicked(Crystal_dragon_id);
    }

    public void BuyRoboDragon()
    {
        OnPurchaseClicked(Robo_dragon_id);
    }
    public void BuyWatermeloDragon()
    {
        OnPurchaseClicked(Watermelon_id);
    }

    void OnPurchaseClicked(string productId)
    {
        // The click sound plays even before initialization, when the request is then dropped
        // without any message.
        GetComponent<MainInterfaceManager>().PlayButtonSound();
        if (IsInitialized())
        {
            // The outcome arrives later in ProcessPurchase or OnPurchaseFailed.
            controller.InitiatePurchase(productId);
        }        
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        
        // Runs the Apple restore once as soon as the store is ready, besides the manual
        // RestorePurchasesIOS button.
        this.extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            if (result)
            {
                Debug.Log("Restoring transactions was successful");
            }
            else
            {
                Debug.Log("Restoration failed.");
            }
        });
    }
    
    /// <summary>
    /// Needs OnInitialized to have run first, since extensions stays null until then.
    /// </summary>
    public void RestorePurchasesIOS()
    {
        extensions.GetExtension <IAppleExtensions>().RestoreTransactions(result =>
        {
            if (result) {
                // This does not mean anything was restored,
                // merely that the restoration process succeeded.
                Debug.Log("Restoring transactions was successful");
            } else {
                // Restoration failed.
                Debug.Log("For some reason restoration failed.");
            }
        });
    }
    
    

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchasing instance failed to initialize, reason : " + error.ToString());
    }

    /// <summary>
    /// Restored non-consumables are delivered here too, so their unlocks run again after a restore.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        //If the purchased item is a consumable.
        if (e.purchasedProduct.definition.type == ProductType.Consumable)
        {
            //If the purchased item is buyCoins then add 50.000 coin to the player
            if (String.Equals(e.purchasedProduct.definition.id, buyCoins_id, StringComparison.Ordinal))
            {
                // The consumable coin product adds 50000 coins.
                GameManager.Instance.AddMoney(50000);
            }
        }
        //if the purchased item is non consumable
        else if(e.purchasedProduct.definition.type==ProductType.NonConsumable)
        {
            if (String.Equals(e.purchasedProduct.definition.id, color_dragons_bundle, StringComparison.Ordinal))
            {
                // Skin indexes are the same ids SkinManager uses, e.g. 33, 16 and 35 for the
                // single dragons; some appear in more than one bundle (25 is in the sweet and
                // holiday packs), so an index may already be unlocked.
                BlobManager.Instance.UnlockBundleSkins(new int[]{0,1,2,3,4,5,6});
            }
            else if (String.Equals(e.purchasedProduct.definition.id, Animal_id, StringComparison.Ordinal))
            {
                BlobManager.Instance.UnlockBundleSkins(new int[]{29,27,28,23,7});
            }
            else if (String.Equals(e.purchasedProduct.definition.id, Fruit_bundle_id, StringComparison.Ordinal))
            {
                BlobManager.Instance.UnlockBundleSkins(new int[]{14,18,17,16,19,15});
            }
            else if (String.Equals(e.purchasedProduct.definition.id, Sweet_bundle_id, StringComparison.Ordinal))
            {
                BlobManager.Instance.UnlockBundleSkins(new int[]{25,11,24});
            }
            else if (String.Equals(e.purchasedProduct.definition.id, Holiday_pack_id, StringComparison.Ordinal))
            {
                BlobManager.Instance.UnlockBundleSkins(new int[]{25,14,26,30,22});
            }
            else if (String.Equals(e.purchasedProduct.definition.id, Starter_pack_id, StringComparison.Ordinal))
            {
                BlobManager.Instance.UnlockBundleSkins(new int[]{2,1,17,16,32,23});
                // The starter pack also grants 25000 coins on top of its skins.
                GameManager.Instance.AddMoney(25000);
            }
            else if (String.Equals(e.purchasedProduct.definition.id, Crystal_dragon_id, StringComparison.Ordinal))
            {
                BlobManager.Instance.UnlockBundleSkins(new int[]{35});
            }
            else if (String.Equals(e.purchasedProduct.definition.id, Robo_dragon_id, StringComparison.Ordinal))
            {
                BlobManager.Instance.UnlockBundleSkins(new int[]{33});
            }
            else if (String.Equals(e.purchasedProduct.definition.id, Watermelon_id, StringComparison.Ordinal))
            {
                BlobManager.Instance.UnlockBundleSkins(new int[]{16});
            }
        }
        // Complete is returned for every product, including ids not matched above, telling Unity
        // IAP the transaction is finished and need not be delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // Only the purchasing-unavailable reason is logged; other failure reasons pass silently.
        if (p == PurchaseFailureReason.PurchasingUnavailable)
        {
            Debug.Log("IAP is unavailable");
        }
    }

    private bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so either being null means
        // initialization has not finished.
        return controller != null && extensions != null;
    }
}
