using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;

/// <summary>
/// Picks one promoted product per promo day, the same on every device, by replaying a
/// constant-seeded generator from a fixed UTC date.
/// </summary>
public class InAppPromoManager : MonoBehaviour
{
    private int usedDaysSeed;
    private System.Random randomGenerator;
    private const int RANDOM_SEED = 5745;
    private List<IAPManager.Products> availableProducts = new List<IAPManager.Products>();
    private const IAPManager.Products REFERENCE_PROMO_PRODUCT = IAPManager.Products.FullTruck; //This is base product to make a Random Seed

    //Data to be Synchronized With Dependent Objects
    private IAPManager.Products promoProduct = IAPManager.Products.FullWallet;
    private TimeSpan timeLeft = new TimeSpan(0);
    private string timeLeftFormated = "00:00:00";

    /// <summary>
    /// Day 0 of the schedule. Moving it changes which days are promo days and which products come
    /// out.
    /// </summary>
    private DateTime REFERENCE_DATE_TIME = new DateTime(2016, 11, 1, 0, 0, 0, 0, DateTimeKind.Utc);

    //----Delegates List And Data
    public delegate void RefreshTimerDelegate(TimeSpan timeLeft, string timeLeftFormated);
    public static RefreshTimerDelegate OnRefreshTimer = delegate { };
    
    public delegate void RefreshProductDelegate(bool isPromo, IAPManager.Products promoProduct, IsProductInPromoDelegate IsProductInPromo);
    public static RefreshProductDelegate OnRefreshProduct = delegate { };

    public delegate bool IsProductInPromoDelegate(IAPManager.Products product);

    private void Awake()
    {
        randomGenerator = new System.Random(RANDOM_SEED);
        ApplyAvailableProductsFromGTM();
        SetPromotion();
        StartCoroutine(TimerCor());
    }

    public bool IsProductInPromo(IAPManager.Products product)
    {
        // False on non-promo days, even though promoProduct still holds the last pick.
        return IsPromo() && product == promoProduct;
    }

    //For dependent objects to request refreshing timer
    public void RefreshDependentTimer(RefreshTimerDelegate refreshTimer)
    {
        RefreshTimerDelegateInvoke(refreshTimer);
    }

    //For dependent objects to request refreshing product promo state
    public void RefreshDependentProduct(RefreshProductDelegate refreshProduct)
    {
        RefreshProductDelegateInvoke(refreshProduct);
    }

    //We get active promo products. Ammount of available promotions is maintained in GTM. 
    //E.g.: Normally two half discount products are active.
    private void ApplyAvailableProductsFromGTM()
    {
        // Rebuilt on each call, so a GTM change does not append to the old list.
        availableProducts = new List<IAPManager.Products>(); //To handle runtime gtm changes.
        string productsToPromote = GTMParameters.InAppPromoHalfDiscountProducts;
        if (!String.IsNullOrEmpty(productsToPromote))
        {
            // Expected format is member names joined by ';', e.g. "FullWallet;FullCase;" gives
            // [FullWallet, FullCase]. Names match case-sensitively. Duplicates are kept, which
            // raises that product's odds and lets it follow itself.
            productsToPromote = productsToPromote.TrimEnd(';');
            string[] products = productsToPromote.Split(';');
            foreach (var product in products)
            {
                if (Enum.IsDefined(typeof(IAPManager.Products), product))
                {
                    IAPManager.Products availableProduct = (IAPManager.Products)Enum.Parse(typeof(IAPManager.Products), product);
                    availableProducts.Add(availableProduct);
                }
                else
                {
                    Debug.LogWarning("Product from promotion is not available :" + product);
                }
            }
        }
    }

    //We get the time for the promo. 
    //Promo time is calculated from a certain date and it goes until +1 day: The time is calculated based on currentDate - certainDate - reminderCurrentDays
    private TimeSpan GetActualPromoTimeLeft()
    {
        if (IsPromo())
        {
            TimeSpan sinceReference = DateTime.UtcNow - REFERENCE_DATE_TIME;
            // Leaves the time into the current UTC day, so 18:30 UTC gives 05:30 left and a promo
            // always ends at UTC midnight.
            sinceReference = sinceReference.Subtract(new TimeSpan(sinceReference.Days, 0, 0, 0));

            return new TimeSpan(1, 0, 0, 0).Subtract(sinceReference);
        }
        else
        {
            return new TimeSpan(0);
        }
    }

    //Produce actual promo product for today -> Delegate events.
    private void SetPromotion()
    {
        if (IsPromo())
        {
            promoProduct = GeneratePromoProduct();
            DL.Log("InAppPromoManager: Promo - " + promoProduct.ToString());
        }

        RefreshProductDelegateInvoke(OnRefreshProduct);
    }

    //Generates product to promo - Well.
    private IAPManager.Products GeneratePromoProduct()
    {
        IAPManager.Products chosenProduct = REFERENCE_PROMO_PRODUCT;
        usedDaysSeed = GetDaysSeed();
        // Reseeding makes every call replay the same sequence; the seed set in Awake does not
        // decide the product.
        randomGenerator = new System.Random(RANDOM_SEED);
        if (availableProducts.Count > 0)
        {
            // Walks promo days from the reference date. Each pick excludes the previous one, so
            // without duplicates in the list two consecutive promos never share a product. E.g.
            // span 3, day 6: i=0 gives the reference, i=3 the first pick, i=6 the second.
            for (int i = 0; i <= usedDaysSeed; i += GTMParameters.InAppPromoHalfDiscountDaySpan)
            {
                // On day 0 the reference product is returned even when it is not in the list.
                if (i == 0)
                {
                    chosenProduct = REFERENCE_PROMO_PRODUCT; //Set initial reference product.
                }
                else
                {
                    if (availableProducts.Count > 1)
                        chosenProduct = GetRandomProductExcluding(availableProducts, chosenProduct, i);
                    else
                        return availableProducts[0]; //No need for iterations we have only one available product.
                }
            }
            return chosenProduct;
        }

        Debug.LogError("NoProductsToGenerateFrom");
        return IAPManager.Products.FullWallet; //We just set something. This condition only occurs on error.
    }

    //Generates random product, excluding from list param.
    private IAPManager.Products GetRandomProductExcluding(List<IAPManager.Products> list, IAPManager.Products elementToExclude, int seed)
    {
        List<IAPManager.Products> auxList = new List<IAPManager.Products>(list);
        auxList.Remove(elementToExclude);
        int randomIndex = randomGenerator.Next(0, auxList.Count);
        return auxList[randomIndex];
    }

    //Gets easy to manage seed by day.
    private int GetDaysSeed()
    {
        return (DateTime.UtcNow - REFERENCE_DATE_TIME).Days;
    }

    //Mainly to set promo expiration logic.
    private IEnumerator TimerCor()
    {
        while (true)
        {
            // A new UTC day triggers re-selection and a product refresh.
            if (usedDaysSeed != GetDaysSeed())
            {
                SetPromotion();
            }

            timeLeft = Singleton<PrefabReferences>.Instance.InAppPromoManager.GetActualPromoTimeLeft();
            // Only hours, minutes and seconds are shown, so a full day left, exactly at midnight,
            // prints as 00:00:00.
            timeLeftFormated = String.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);

            RefreshTimerDelegateInvoke(OnRefreshTimer);
            yield return new WaitForSeconds(1);
        }
    }

    //Is promo defined by actual day and GTM values.
    private bool IsPromo()
    {
        return availableProducts.Count > 0 && IsDayToShowPromo(GetDaysSeed());
    }

    //This works like a good ol' utility function.
    private static bool IsDayToShowPromo(int day)
    {
        // The GTM span must be positive: zero throws here, and the loop in GeneratePromoProduct
        // would never advance.
        return day % GTMParameters.InAppPromoHalfDiscountDaySpan == 0;
    }

    //Delegate invokation for refresh timer.
    private void RefreshTimerDelegateInvoke(RefreshTimerDelegate refreshTimerDelegate)
    {
        refreshTimerDelegate(timeLeft, timeLeftFormated);
    }

    //Delegate invokation to refresh product state.
    private void RefreshProductDelegateInvoke(RefreshProductDelegate refreshProductDelegate)
    {
        refreshProductDelegate(IsPromo(), promoProduct, IsProductInPromo);
    }
}
