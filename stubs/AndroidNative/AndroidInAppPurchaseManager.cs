// Stand-in for the Android native plug-in's billing: the store connects and answers at once, owns
// nothing and never sells (every purchase answers 3, billing unavailable).
using System;
using System.Collections.Generic;

public class BillingResult
{
	public int response;
	public string message;

	public BillingResult(int a_response, string a_message)
	{
		response = a_response;
		message = a_message;
	}

	public bool isSuccess
	{
		get { return response == 0; }
	}
}

public class AndroidInventory
{
	public List<string> purchases = new List<string>();

	public bool IsProductPurchased(string a_sku)
	{
		return purchases.Contains(a_sku);
	}
}

public class AndroidInAppPurchaseManager
{
	private static AndroidInAppPurchaseManager m_instance;

	public static Action<BillingResult> ActionBillingSetupFinished;
	public static Action<BillingResult> ActionRetrieveProducsFinished;
	public static Action<BillingResult> ActionProductPurchased;

	public List<string> products = new List<string>();
	public AndroidInventory inventory = new AndroidInventory();

	public static AndroidInAppPurchaseManager instance
	{
		get {
			if (m_instance == null) {
				m_instance = new AndroidInAppPurchaseManager();
			}
			return m_instance;
		}
	}

	public static void reset()
	{
		m_instance = null;
		ActionBillingSetupFinished = null;
		ActionRetrieveProducsFinished = null;
		ActionProductPurchased = null;
	}

	public void addProduct(string a_sku)
	{
		products.Add(a_sku);
	}

	public void loadStore()
	{
		answer(ActionBillingSetupFinished, 0, "Setup successful.");
	}

	public void retrieveProducDetails()
	{
		answer(ActionRetrieveProducsFinished, 0, "Inventory refresh done.");
	}

	public void purchase(string a_sku)
	{
		// a_sku is ignored here, while the plug-in starts a Google Play billing flow for that SKU.
		answer(ActionProductPurchased, 3, "Billing service unavailable on device.");
	}

	private static void answer(Action<BillingResult> a_action, int a_response, string a_message)
	{
		if (a_action != null) {
			a_action(new BillingResult(a_response, a_message));
		}
	}
}
