/*
 * Grants in-game rewards for store purchases and restores, and reports each purchase to analytics.
 * Awake takes the ProductManager from the same GameObject. While enabled, the component is
 * registered as an observer for every product and subscribed to the store's events, and it
 * unregisters on disable. A successful purchase goes through OnPurchaseSuccessful, which maps the
 * product name to cash, VIP status or a car, hides the optional loading object, logs analytics and
 * fires OnPurchased. The restoring flag, set between the restore-started and restore-finished or
 * restore-failed events, decides which service receives a car reward.
 */
using System;
using System.Linq;
using UnityEngine;
using JalvoVio;
using JalvoVio.Internal.IAP;
using System.Collections.Generic;
using SA.Common.Pattern;

public class IAPManager : MonoBehaviour, IProductEvents
{
    //Enumeration with all products
    public enum Products
    {
        /// <summary>
        /// The numeric comments match the default ordinals. TryLogOnIAPPurchasedEvent turns store
        /// product names into these members by name, so renaming a member breaks that lookup. For
        /// example, "Full Wallet" with its spaces removed becomes FullWallet.
        /// </summary>
        Pocket,         //0
        FullWallet,     //1
        FullCase,       //2
        FullTruck,      //3
        WholeSafe,      //4
        VipAccount,      //5
        /// <summary>
        /// The name parsing in TryLogOnIAPPurchasedEvent never produces the _Promo members, because
        /// it cuts "Promo" off first. It picks the promo price with its isPromo flag instead.
        /// </summary>
        FullWallet_Promo,
        FullCase_Promo,
        FullTruck_Promo,
        WholeSafe_Promo,
        Tank,
        Ego,
        DragRacer,
        NightRider
    }

    /// <summary>
    /// Starts as an empty lambda, so the call at the end of OnPurchaseSuccessful needs no null
    /// check as long as subscribers only use += and -=.
    /// </summary>
    public static Action OnPurchased = () => { };

    private AdAdapter adAdapter;
    private GameObject loadingObject;
    /// <summary>
    /// True from OnRestoreTransactionStarted until OnRestoreTransactionsFinished or
    /// OnRestoreTransactionsFailed. BuyOrRestoreCar reads it.
    /// </summary>
    private bool restoring = false;

    private ProductManager productManager;


    private void Awake()
    {
        // Unity runs Awake before OnEnable on the same script, so productManager is set before
        // OnEnable subscribes. Without a ProductManager on this GameObject, OnEnable throws.
        productManager = GetComponent<ProductManager>();
    }

    public void SetLoadingObject(GameObject loadingObject)
    {
        this.loadingObject = loadingObject;
    }

    //Add Observers here 
    private void OnEnable()
    {
        // Registers by item name for both consumables and non-consumables, so per-product
        // callbacks such as OnPurchaseFailed reach this component.
        foreach (var item in productManager.m_consumable.Concat(productManager.m_nonConsumable))
        {
            productManager.AddObserver(this, item.name); //Register for separate product callback
        }

        //Register for store callback
        productManager.m_productStoreManager.OnConnectedToStoreEvent += OnConnectedToStore;
        // OnDisable removes exactly these handlers, so a disabled manager grants nothing and
        // re-enabling does not subscribe twice.
        productManager.m_productStoreManager.OnPurchaseCancelledEvent += OnPurchaseCancelled;
        productManager.m_productStoreManager.OnPurchaseSuccessfulEvent += OnPurchaseSuccessful;
        productManager.m_productStoreManager.OnRestoreTransactionsFailedEvent += OnRestoreTransactionsFailed;
        productManager.m_productStoreManager.OnRestoreTransactionsFinishedEvent += OnRestoreTransactionsFinished;
        productManager.m_productStoreManager.OnRestoreTransactionsStartedEvent += OnRestoreTransactionStarted;
    }

    //Remove Observers here 
    private void OnDisable()
    {
        // Mirrors OnEnable and must list the same products and handlers.
        foreach (var item in productManager.m_consumable.Concat(productManager.m_nonConsumable))
        {
            productManager.RemoveObserver(this, item.name); //UnRegister from separate product callback
        }

        //UnRegister from store callback
        productManager.m_productStoreManager.OnConnectedToStoreEvent -= OnConnectedToStore;
        productManager.m_productStoreManager.OnPurchaseCancelledEvent -= OnPurchaseCancelled;
        productManager.m_productStoreManager.OnPurchaseSuccessfulEvent -= OnPurchaseSuccessful;
        productManager.m_productStoreManager.OnRestoreTransactionsFailedEvent -= OnRestoreTransactionsFailed;
        productManager.m_productStoreManager.OnRestoreTransactionsFinishedEvent -= OnRestoreTransactionsFinished;
        productManager.m_productStoreManager.OnRestoreTransactionsStartedEvent -= OnRestoreTransactionStarted;
    }

    public void Initialize()
    {
        // Must be called once to start the store connection. The connected handler only logs.
        productManager.m_productStoreManager.ConnectToStore();
    }

    public void BuyProduct(Products product)
    {
        // Grants rewards directly, with no store call. The cash amounts match
        // OnPurchaseSuccessful, but this path sends no analytics, leaves the loading object as it
        // is and does not fire OnPurchased.
        switch (product)
        {
            case Products.Pocket:
                // Each cash grant is followed by ForceSaveAfterPause, so the new balance is
                // persisted together with the grant.
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(10000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                break;

            case Products.FullWallet:
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(30000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                break;

            case Products.FullCase:
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(100000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                break;

            case Products.FullTruck:
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(300000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                break;

            case Products.WholeSafe:
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(1000000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                break;

            case Products.VipAccount:
                VIP.SetAccountAsVIP();
                break;

            case Products.FullWallet_Promo:
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(30000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                break;

            case Products.FullCase_Promo:
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(100000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                break;

            case Products.FullTruck_Promo:
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(300000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                break;

            case Products.WholeSafe_Promo:
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(1000000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                break;

            case Products.Tank:
                // BuyOrRestoreCar still checks restoring, so a call made during a restore grants
                // the car through PrefsDataFacade.
                BuyOrRestoreCar(CarDefinitions.CarEnum.Car13);
                break;

            case Products.Ego:
                BuyOrRestoreCar(CarDefinitions.CarEnum.Car11);
                break;

            case Products.DragRacer:
                BuyOrRestoreCar(CarDefinitions.CarEnum.Car15);
                break;

            case Products.NightRider:
                BuyOrRestoreCar(CarDefinitions.CarEnum.Car16);
                break;

            // Reached only by an int cast to Products outside the defined members.
            default:
                Debug.LogError("OnPurchaseSuccess: bad product Name " + product);
                break;
        }
    }

    //Call this method to restore user purchases
    public void RestorePurchases()
    {
        // The loading object stays visible until the restore-finished or restore-failed callback
        // hides it.
        if (loadingObject != null)
            loadingObject.SetActive(true);

        productManager.RequestRestore();
    }

    //Implementation of IProductEvents interface
    #region IProductEvents implementation
    private void OnConnectedToStore()
    {
        Debug.Log("OnConnectedToStore");
    }
    /// <summary>
    /// Only hides the loading object. The restoring flag is left unchanged.
    /// </summary>
    private void OnPurchaseCancelled(string reason)
    {
        if(loadingObject != null)
            loadingObject.SetActive(false);
    }


    /// <summary>
    /// Matches on productName, the spaced display name, not on the identifier, so case and spacing
    /// must match exactly. An unknown name logs an error and grants nothing. The loading object is
    /// still hidden, a zero dollar report is sent, the analytics parse fails inside its own catch,
    /// and OnPurchased still fires.
    /// </summary>
    public void OnPurchaseSuccessful(StoreTransactionInfo storeTransactionInfo)
    {
        Debug.Log("OnPurchaseSuccessful productIdentifier:" + storeTransactionInfo.productIdentifier);
        Debug.Log("OnPurchaseSuccessful transactionIdentifier:" + storeTransactionInfo.transactionIdentifier);

        // Stays 0 for the VIP account, for cars and for unknown names. Promo packs report less
        // than their normal packs, for example 2 for "Full Wallet" and 1 for "Full Wallet Promo".
        int priceForDollarsSpentGAReport = 0;
        switch (storeTransactionInfo.productName)
        {
            case "Pocket":
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(10000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                priceForDollarsSpentGAReport = 1;
                break;

            case "Full Wallet":
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(30000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                priceForDollarsSpentGAReport = 2;
                break;

            case "Full Case":
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(100000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                priceForDollarsSpentGAReport = 5;
                break;

            case "Full Truck":
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(300000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                priceForDollarsSpentGAReport = 10;
                break;

            case "Whole Safe":
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(1000000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                priceForDollarsSpentGAReport = 15;
                break;

            case "Full Wallet Promo":
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(30000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                priceForDollarsSpentGAReport = 1;
                break;

            case "Full Case Promo":
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(100000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                priceForDollarsSpentGAReport = 2;
                break;

            case "Full Truck Promo":
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(300000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                priceForDollarsSpentGAReport = 5;
                break;

            case "Whole Safe Promo":
                Singleton<PrefsDataFacade>.Instance.AddTotalCash(1000000);
                Singleton<PrefsDataFacade>.Instance.ForceSaveAfterPause();
                priceForDollarsSpentGAReport = 7;
                break;

            case "Vip Account":
                VIP.SetAccountAsVIP();
                priceForDollarsSpentGAReport = 0;
                break;

            case "Tank":
                BuyOrRestoreCar(CarDefinitions.CarEnum.Car13);
                priceForDollarsSpentGAReport = 0;
                break;

            case "Ego":
                BuyOrRestoreCar(CarDefinitions.CarEnum.Car11);
                priceForDollarsSpentGAReport = 0;
                break;

            case "DragRacer":
                BuyOrRestoreCar(CarDefinitions.CarEnum.Car15);
                priceForDollarsSpentGAReport = 0;
                break;

            case "NightRider":
                BuyOrRestoreCar(CarDefinitions.CarEnum.Car16);
                priceForDollarsSpentGAReport = 0;
                break;

            default:
                Debug.LogError("OnPurchaseSuccess: bad product Name " + storeTransactionInfo.productName);
                break;
        }

        if (loadingObject != null)
            loadingObject.SetActive(false);

        // Computes its own price in cents from InAppInfoDB and swallows its own errors, so the
        // logging and callback lines after it always run.
        TryLogOnIAPPurchasedEvent(storeTransactionInfo.productName);

        SelbeDor.Transaction.InApp.Purchased.LogEvent(storeTransactionInfo.productName + " || " + storeTransactionInfo.productIdentifier);
        SA.Common.Pattern.Singleton<GAHelper>.Instance.ReportDollarsSpent(priceForDollarsSpentGAReport);

        // Fires after the reward is granted and saved, for every success including unknown names.
        OnPurchased();
    }

    /// <summary>
    /// Sends a GameAnalytics business event whose price, in cents, is derived from data. For
    /// example, "Full Truck Promo" loses its spaces to become "FullTruckPromo", "Promo" is cut off
    /// to give "FullTruck", and the promo price of that info entry is used. Any exception only
    /// cancels the event.
    /// </summary>
    private void TryLogOnIAPPurchasedEvent(string productName)
    {
        // price stays -1 and itemType stays empty unless a branch sets them. The finally block
        // sends the event whenever reportFailed is still false.
        int price = -1;
        bool reportFailed = false;
        string itemType = string.Empty;
        try
        {
            //Strip string from promo tag  
            string strippedProductName = productName.Replace(" ", string.Empty);
            // Contains matches "Promo" anywhere. Remove then drops everything from its first
            // occurrence onward.
            bool isPromo = strippedProductName.Contains("Promo");
            if (isPromo)
            {
                int indexOfPromoTag = strippedProductName.IndexOf("Promo");
                strippedProductName = strippedProductName.Remove(indexOfPromoTag);
            }

            // Enum.Parse is case-sensitive here and throws for names that are not members, such as
            // "DragRacer" stripped of nothing. The throw lands in the catch.
            Products product = (Products)Enum.Parse(typeof(Products), strippedProductName);
            InAppInfoItem inAppItem = Singleton<PrefabReferences>.Instance.InAppInfoDB.GetInAppInfoItem(product);

            // An info entry whose productType is Pocket and whose normalPrice is empty is treated
            // as a car. This depends on the InAppInfoDB data, including the default item returned
            // for products that have no entry.
            bool isItemPremiumCar = inAppItem.productType == Products.Pocket && inAppItem.normalPrice == string.Empty;  //Reference to premium car
            if (isItemPremiumCar)
            {
                // A null StoreDB throws. The message records whether the StoreManager singleton
                // itself was null.
                StoreDB StoreDataBase = Singleton<StoreManager>.Instance.StoreDB;

                if (StoreDataBase == null)
                    throw new Exception("Could not get stored DB from StoreManager! Store Manager was " + (Singleton<StoreManager>.Instance == null ? "null!" : "not null!"));

                //:( Product name and item name are not identical. 
                //We need to format the shopItemName to ease the search process. 
                //To recreate real car name we need to split letters with and space. - E.g. ShopItemName: "DragRacer" -> Car Name: "Drag Racer"
                string itemNameWithSpace = productName; 
                // Inserts one space before the first uppercase letter after index 0, working on
                // the original productName. "DragRacer" becomes "Drag Racer", "NightRider" becomes
                // "Night Rider", and "Tank" stays as it is. Only the first split is made, so a
                // third capital gets no space.
                int charIndex = -1;
                for (int i = 1; i < itemNameWithSpace.Length; i++)
                {
                    if (Char.IsUpper(itemNameWithSpace[i]))
                    {
                        charIndex = i;
                        break;
                    }
                }

                if (charIndex != -1)
                {
                    itemNameWithSpace = itemNameWithSpace.Insert(charIndex, " ");
                }

                // When no store item has exactly that name, Find gives null. reportFailed is then
                // set and no event is sent, with no error logged.
                StoreItem targetItem = StoreDataBase.GetItems().Find(x => x.GetName() == itemNameWithSpace);

		        if (targetItem == null)
                {
                    reportFailed = true;
                }
                else
                {
                    // G7 formatting rounds float noise before the int parse. For example, 4.99f ×
                    // 100 gives "499", which parses to 499. A true fraction such as 4.995 × 100
                    // gives "499.5", which fails the parse and throws.
                    if (!Int32.TryParse((targetItem.GetPremiumCarPrice() * 100f).ToString("G7"), out price))
                        throw new Exception("Parsing premium car price failed! Product: " + productName);

                    itemType = "Premium Car";
                }
            }
            else
            {
                //Try parse to float because GA takes only int parameters (to eliminate division)
                float priceFloat = 0f;
                // Promo names use promoPrice and the others use normalPrice. For example, "1.99"
                // becomes 199 cents at the next step.
                if (isPromo)
                {
                    if (!float.TryParse(inAppItem.promoPrice, out priceFloat))
                        throw new Exception("Parsing promo cash pack price to float failed! Product: " + productName);
                }
                else
                {
                    if (!float.TryParse(inAppItem.normalPrice, out priceFloat))
                        throw new Exception("Parsing normal cash pack price to float failed! Product: " + productName);
                }

                //Try parse price to int because GA takes only int parameters, here cent value is case
                if (!Int32.TryParse((priceFloat * 100f).ToString("G7"), out price))
                    throw new Exception("Parsing cash pack float value to int failed! Product: " + productName);


                // Every non-car item other than the VIP account is labelled as a cash pack.
                if (product == Products.VipAccount)
                {
                    itemType = "Vip Account";
                }
                else
                {
                    itemType = "Cash Pack";
                }
            }
        }
        catch (Exception e)
        {
            // Logs to the Unity console and the error event. Any partially computed price is
            // discarded because the event is skipped.
            reportFailed = true;
            Debug.LogError("En errow has occured while creating business event data. Message: " + e.Message);
            SelbeDor.SelfMonitoring.Errors.Error.LogEvent("En errow has occured while creating business event data. Message: " + e.Message);
        }
        finally
        {
            if (!reportFailed)
            {
                // GameAnalytics business events take the amount in minor units, which is why
                // prices were multiplied by 100.
                GameAnalyticsSDK.GameAnalytics.NewBusinessEvent("USD", price, itemType, productName, "Shop");
            }
        }
    }


    /// <summary>
    /// During a restore the car goes straight to saved data through PrefsDataFacade. Otherwise
    /// StoreManager handles it as a new IAP car purchase.
    /// </summary>
    private void BuyOrRestoreCar(CarDefinitions.CarEnum car)
    {
        if (restoring)
            Singleton<PrefsDataFacade>.Instance.BuyCar(car);
        else
            Singleton<StoreManager>.Instance.CarBoughtFromIAP(car);
    }

    public void OnRestoreTransactionsFailed(string reason)
    {
        // Failure and finish both end the restore window and hide the loading object.
        restoring = false;

        if (loadingObject)
            loadingObject.SetActive(false);
    }

    public void OnRestoreTransactionsFinished()
    {
        restoring = false;

        if (loadingObject)
            loadingObject.SetActive(false);
    }

    public void OnRestoreTransactionStarted()
    {
        // Only sets the flag. RestorePurchases already showed the loading object.
        restoring = true;
    }

    /// <summary>
    /// Required by IProductEvents and intentionally empty.
    /// </summary>
    public void OnLeveledMaxLevelAchieved()
    {
        // method is mandatory, but do not implement if needed.
    }

    //When Purchase Fails this method is called
    public void OnPurchaseFailed(ProductInfo prodInfo, E_FailReason reason)
    {
        // A failed purchase only hides the loading object and grants nothing.
        if (loadingObject)
            loadingObject.SetActive(false);
    }

    //If the product metatdata was recived then this method is called. Useful for updating your product display name
    public void OnProductUpdated(ProductInfo prodInfo, E_UpdateReason reason)
    {
    }
    #endregion
}
