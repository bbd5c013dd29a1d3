/*
 * Tests in-app purchases through a dummy store adapter. Shop sets up the price table, store
 * catalogue and product lists on inactive objects, then activates them. Purchases placed on the
 * adapter are expected to credit their reward about three seconds later, hide the loading object
 * and log analytics events. Tests read the results from PlayerPrefs and the captured Log. The last
 * test checks when installed apps are reported.
 */
using System;
using System.Collections.Generic;
using JalvoVio;
using JalvoVio.Internal.IAP;
using UnityEngine;
using Xunit;

public class PurchasesTests : EngineTest
{
	IAPManager iap;
	IAPDummyAdapter store;
	GameObject loading;

	/// <summary>
	/// Pairs a product's display name with its store id; purchases on the adapter are made by store
	/// id.
	/// </summary>
	static ProductInfo P(string name, string storeId)
	{
		return new ProductInfo { name = name, storeId = storeId };
	}

	/// <summary>The shop object, its products and the price tables, as the scene holds them.</summary>
	void Shop(string walletPrice = "4.99")
	{
		var refs = Scene.Inactive("References");
		// The wallet price can be overridden, so a price that cannot be parsed can be tested. The
		// VIP item has no promo price.
		var infoDB = refs.AddComponent<InAppInfoDB>().With("defaultItem", new InAppInfoItem { normalPrice = "" }).With("items", new List<InAppInfoItem> {
			new InAppInfoItem { productType = IAPManager.Products.FullWallet, normalPrice = walletPrice, promoPrice = "0.99" },
			new InAppInfoItem { productType = IAPManager.Products.VipAccount, normalPrice = "2.99", promoPrice = "" } });
		refs.AddComponent<PrefabReferences>().With("InAppInfoDB", infoDB);
		// The 4.99 car price shows up as 499 in the business event.
		var car = new StoreItem().With("name", "Drag Racer").With("premiumCarPrice", 4.99f);
		refs.AddComponent<StoreManager>().With("StoreDB", ScriptableObject.CreateInstance<StoreDB>().With("items", new List<StoreItem> { car }));
		refs.SetActive(true);

		var go = Scene.Inactive("Shop");
		var storeManager = go.AddComponent<ProductStoreManager>();
		store = go.AddComponent<IAPDummyAdapter>();
		go.AddComponent<ProductManager>().With("m_productStoreManager", storeManager)
			.With("m_consumable", new List<ProductInfo> { P("Full Wallet", "test.wallet"), P("Full Wallet Promo", "test.wallet.promo") })
			.With("m_nonConsumable", new List<ProductInfo> { P("DragRacer", "test.dragracer"), P("Vip Account", "test.vip") });
		iap = go.AddComponent<IAPManager>();
		go.SetActive(true);
		// The loading object is handed over after activation; each purchase re-shows it so tests
		// can see it hidden again.
		iap.SetLoadingObject(loading = new GameObject("Loading"));
		Host.Frames(1);
	}

	void Buy(string storeId)
	{
		loading.SetActive(true);
		store.PurchaseProduct(storeId);
		// 3.1 seconds is just past the three-second credit delay that the second test measures.
		Host.Seconds(3.1f);
	}

	[Fact]
	public void InitializeConnectsToTheStore()
	{
		Shop();
		iap.Initialize();
		Assert.True(store.p_IsConnected);
		Assert.Contains("OnConnectedToStore", Log);
	}

	[Fact]
	public void PurchaseCreditsCashThreeSecondsLaterAndReportsIt()
	{
		Shop();
		int purchased = 0;
		Action count = () => purchased++;
		// OnPurchased is static, so the handler is removed in finally to keep it from reaching
		// other tests.
		IAPManager.OnPurchased += count;
		try
		{
			loading.SetActive(true);
			store.PurchaseProduct("test.wallet");
			// Nothing is credited at 2.9 seconds; another 0.2 crosses the three-second mark.
			Host.Seconds(2.9f);
			Assert.Equal(0, PlayerPrefs.GetInt("TOTAL_CASH"));
			Host.Seconds(0.2f);
		}
		finally { IAPManager.OnPurchased -= count; }
		Assert.Equal(30000, PlayerPrefs.GetInt("TOTAL_CASH"));
		Assert.False(loading.activeSelf);
		Assert.Equal(1, purchased);
		Assert.Contains("CA: Transaction/InApp/Full Wallet || test.wallet", Log);
		// The 4.99 wallet price is reported as 499.
		Assert.Contains("GA: Business/USD/499/Cash Pack/Full Wallet/Shop", Log);
		Assert.Contains("GA: Design/DollarsSpent/2", Log);
	}

	[Fact]
	public void PremiumCarIsBoughtThroughTheStoreAndVipIsSet()
	{
		Shop();
		Buy("test.dragracer");
		Buy("test.vip");
		Assert.Equal(1, PlayerPrefs.GetInt("CAR_BOUGHT_Car15"));
		Assert.Contains("GA: Business/USD/499/Premium Car/DragRacer/Shop", Log);
		Assert.Equal(1, PlayerPrefs.GetInt("VIP_ACCOUNT"));
		Assert.Contains("GA: Business/USD/299/Vip Account/Vip Account/Shop", Log);
	}

	[Fact]
	public void RestoreShowsLoadingRestoresCarsAndHidesLoadingWhenFinished()
	{
		Shop();
		// Restoring shows loading and sets the restoring flag. A restored car transaction is
		// credited at once, and the flag and loading clear after the delay.
		iap.RestorePurchases();
		Assert.True(loading.activeSelf);
		Assert.True((bool)iap.Get("restoring"));
		store.GetComponent<ProductStoreManager>().PurchaseSuccessful(new StoreTransactionInfo { productIdentifier = "test.dragracer" });
		Assert.Equal(1, PlayerPrefs.GetInt("CAR_BOUGHT_Car15"));
		Host.Seconds(3.1f);
		Assert.False((bool)iap.Get("restoring"));
		Assert.False(loading.activeSelf);
	}

	[Fact]
	public void BuyProductCreditsDirectly()
	{
		Shop();
		// BuyProduct credits without going through the store; only the promo case adds cash,
		// giving 100000 in total.
		iap.BuyProduct(IAPManager.Products.FullCase_Promo);
		iap.BuyProduct(IAPManager.Products.VipAccount);
		iap.BuyProduct(IAPManager.Products.NightRider);
		Assert.Equal(100000, PlayerPrefs.GetInt("TOTAL_CASH"));
		Assert.Equal(1, PlayerPrefs.GetInt("VIP_ACCOUNT"));
		Assert.Equal(1, PlayerPrefs.GetInt("CAR_BOUGHT_Car16"));
	}

	[Fact]
	public void BadProductNameLogsAnErrorAndCreditsNothing()
	{
		Shop();
		// A store id with no matching product logs an error and credits nothing.
		Buy("test.unknown");
		Assert.Contains("OnPurchaseSuccess: bad product Name", Log);
		Assert.Equal(0, PlayerPrefs.GetInt("TOTAL_CASH"));
		Assert.DoesNotContain("GA: Business", Log);
	}

	[Fact]
	public void PromoNameIsStrippedAndPaysThePromoPrice()
	{
		Shop();
		// The promo product credits the same 30000 as the wallet, but its business event uses the
		// 0.99 promo price, that is 99.
		Buy("test.wallet.promo");
		Assert.Equal(30000, PlayerPrefs.GetInt("TOTAL_CASH"));
		Assert.Contains("GA: Business/USD/99/Cash Pack/Full Wallet Promo/Shop", Log);
	}

	[Fact]
	public void FailedPriceParseIsReportedAndSendsNoBusinessEvent()
	{
		// An unparseable wallet price still credits the cash, but the business event is replaced
		// by an error report.
		Shop("free");
		Buy("test.wallet");
		Assert.Equal(30000, PlayerPrefs.GetInt("TOTAL_CASH"));
		Assert.Contains("CA: SelfMonitoring/Errors/En errow has occured while creating business event data. Message: Parsing normal cash pack price to float failed! Product: Full Wallet", Log);
		Assert.DoesNotContain("GA: Business", Log);
	}

	[Fact]
	public void InstalledAppsAreReportedOnce()
	{
		// Only the second package counts as installed, so the first reporter names it and does not
		// report None.
		var packages = new[] { "com.telrenex.geometryrace", "com.telrenex.jumpbuddies" };
		AndroidNativeUtility.InstalledPackages.Add("com.telrenex.jumpbuddies");
		try
		{
			var go = Scene.Inactive();
			go.AddComponent<InstalledAppsReporter>().With("appPackages", packages);
			go.SetActive(true);
			Assert.Contains("CA: Other/InstalledAppsReporter/JumpBuddies", Log);
			Assert.DoesNotContain("GeometryRace", Log);
			Assert.DoesNotContain("InstalledAppsReporter/None", Log);

			// With nothing installed, a second reporter still sends no None; only after
			// PlayerPrefs are wiped does a fresh one report None, so the first report is
			// remembered there.
			AndroidNativeUtility.InstalledPackages.Clear();
			var again = Scene.Inactive();
			again.AddComponent<InstalledAppsReporter>().With("appPackages", packages);
			again.SetActive(true);
			Assert.DoesNotContain("InstalledAppsReporter/None", Log);

			PlayerPrefs.DeleteAll();
			var fresh = Scene.Inactive();
			fresh.AddComponent<InstalledAppsReporter>().With("appPackages", packages);
			fresh.SetActive(true);
			Assert.Contains("CA: Other/InstalledAppsReporter/None", Log);
		}
		finally { AndroidNativeUtility.InstalledPackages.Clear(); }
	}
}
