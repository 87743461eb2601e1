/*
 * Wraps Google Play in-app billing. Start initialises the plugin, and the billing-supported event
 * queries the inventory for the skus array, storing owned purchases and product details. Purchase
 * consumes a sku that the stored inventory already owns and buys it otherwise. A successful
 * purchase and a successful consume both go to one handler, which turns ads off for pack1, and
 * failures are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour {

	public static StoreManager _instance;

	string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	public string[] skus = new string[]{"pack1"};

	bool isBillingSupported;


	List<GooglePurchase> lstPurchase;
	List<GoogleSkuInfo> lstSkus;

	/// <summary>
	/// OnEnable runs before Start, so these handlers are attached before init can report billing
	/// support.
	/// </summary>
	void OnEnable(){
		GoogleIABManager.billingSupportedEvent += HandlebillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += HandlebillingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += HandlequeryInventorySucceededEvent;
		GoogleIABManager.purchaseSucceededEvent += HandlepurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += HandlepurchaseFailedEvent;
		// Consume results share the purchase handlers, so consuming pack1 also removes ads.
		GoogleIABManager.consumePurchaseSucceededEvent += HandlepurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += HandlepurchaseFailedEvent;
	}
	void OnDisable(){
		GoogleIABManager.billingSupportedEvent -= HandlebillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= HandlebillingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= HandlequeryInventorySucceededEvent;
		GoogleIABManager.purchaseSucceededEvent -= HandlepurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= HandlepurchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= HandlepurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= HandlepurchaseFailedEvent;
		
	}

	void HandlequeryInventorySucceededEvent (List<GooglePurchase> arg1, List<GoogleSkuInfo> arg2)
	{
		Debug.Log ("Inventory succeeded");
		lstPurchase = arg1;
		lstSkus = arg2;

		foreach (GooglePurchase gp in lstPurchase) {
			Debug.Log("purchased:"+gp.productId+gp.purchaseTime);
		}
		
		foreach (GoogleSkuInfo gs in lstSkus) {
			Debug.Log("Not purchased:"+gs.productId+gs.price);
		}
	}
	
	void HandlebillingNotSupportedEvent (string obj)
	{
		Debug.Log("Billing not Supported");
		isBillingSupported = false;
	}
	
	void HandlebillingSupportedEvent ()
	{
		Debug.Log("Billing Supported");
		// The inventory is queried only once billing is confirmed. Until then isBillingSupported
		// stays false and Purchase does nothing.
		GoogleIAB.queryInventory(skus);
		isBillingSupported = true;
	}

	void Start () {
		DontDestroyOnLoad (this.gameObject);

		_instance = this;

		lstPurchase = new List<GooglePurchase> ();
		lstSkus = new List<GoogleSkuInfo> ();

		GoogleIAB.init (key);

	}

	public void Purchase(string sku)
	{
		if(!isBillingSupported)
		{
			return;
		}

		bool isPurchased = false;

		// Ownership comes from the purchase list captured by the inventory query. That list starts
		// empty in Start, so before the query returns every sku is bought rather than consumed.
		foreach (GooglePurchase gp in lstPurchase) {
			
			if(gp.productId == sku)
			{
				isPurchased = true;

				break;
			}
		}

		if (isPurchased) {
			ConsumeProduct(sku);
		}
		else{
			PurchaseProduct(sku);

		}
	}

	void PurchaseProduct(string sku)
	{
		GoogleIAB.purchaseProduct(sku);
		Debug.Log("purchase product:");
	}

	void HandlepurchaseSucceededEvent (GooglePurchase obj)
	{
		Debug.Log(obj.productId);

		switch(obj.productId)
		{
		case "pack1":
			RemoveAd();
			break;
		}

	}

	void HandlepurchaseFailedEvent (string obj)
	{
	}

	void ConsumeProduct(string sku)
	{
		GoogleIAB.consumeProduct (sku);
		Debug.Log("consume product:");
	}

	void RemoveAd()
	{
		// The setter stores 0 in PlayerPrefs, so GameManager skips ad setup on later launches.
		GameManager.ShowAd = 0;
		AdMobAndroid.destroyBanner ();
	}
}
