/*
 * Handles the single "noads" in-app product through an Android billing plugin. init registers the
 * product and hooks three static plugin events. purchase and restore act at once when billing is
 * connected; otherwise they set a pending flag and call loadStore, and OnBillingConnected replays
 * that request after a successful setup. A completed purchase, or a restore that finds the product
 * owned, sets MySingletonCenter.isFullVersion (which persists it) and loads the "menu" scene.
 */
using UnityEngine;
using SmartLocalization;

public class ManagerPurchase
{
    static string SKU = "noads";

    public static ManagerPurchase instance;
    /// <summary>
    /// Pending requests made before billing was connected, replayed by OnBillingConnected.
    /// </summary>
    private bool requestRestore;
    private bool requestPurchase;
    /// <summary>
    /// True only after a successful billing setup; purchase and restore use it to decide whether to
    /// call loadStore.
    /// </summary>
    public bool isReady;

    public ManagerPurchase() { instance = this; }

    public void init()
    {
        AndroidInAppPurchaseManager manager = AndroidInAppPurchaseManager.instance;
        manager.addProduct(SKU);
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinished;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
    }

    private void OnBillingConnected(BillingResult result)
    {
        if (result.isSuccess) {
            isReady = true;
            if (requestPurchase) {
                purchase();
            }
            if (requestRestore) {
                restore();
            }
        }
        // Flags are cleared even when setup fails, so a failed connection drops the queued request
        // and the caller must ask again.
        requestPurchase = false;
        requestRestore = false;
        Debug.Log("Connection Response: " + result.response.ToString() + " " + result.message);
    }

    private void OnRetrieveProductsFinished(BillingResult result)
    {
        if (result.isSuccess) {
            if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(SKU)) {
                MySingletonCenter.instance.isFullVersion = true;
            }
        }
        // The menu loads whether or not retrieval succeeded, so a restore always ends on the menu.
        Loader.staticLoad("menu");
        Debug.Log("Retreive Response: " + result.response.ToString() + " " + result.message);
    }

    private void OnProductPurchased(BillingResult result)
    {
        // An already-owned response counts as success, so buying again unlocks the full version
        // instead of failing.
        if (result.isSuccess || result.response == 7)  // 7 - ITEM_ALREADY_OWNED
        {
            MySingletonCenter.instance.isFullVersion = true;
            Loader.staticLoad("menu");
        }

        if (result.response == 3 || result.response == 4) { // 3 - BILLING_UNAVAILABLE   4 - ITEM_UNAVAILABLE
            AndroidMessage.Create("Stack Heroes", LanguageManager.Instance.GetTextValue("ACHAT_INDISPONIBLE"));
        }

        Debug.Log("*** Purchase Response: " + result.response.ToString() + " " + result.message);
    }

    public void restore()
    {
        if (isReady) {
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();

        } else {
            requestRestore = true;
            AndroidInAppPurchaseManager.instance.loadStore();
        }
    }

    public void purchase()
    {
        // Owning the product skips billing entirely and just returns to the menu.
        if (MySingletonCenter.instance.isFullVersion) {
            Loader.staticLoad("menu");
            return;
        }

        if (isReady) {
            AndroidInAppPurchaseManager.instance.purchase(SKU);

        } else {
            requestPurchase = true;
            AndroidInAppPurchaseManager.instance.loadStore();
        }
    }

}
