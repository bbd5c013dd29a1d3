using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InAppInfoItem
{
    public IAPManager.Products productType; //Product type
    public Sprite sprite;                   //Related sprite
    public string name;                     //Item name - Store Item name for cars. Shop Item name for Cash Pack Bundles/Vip Account.
    public string normalPrice;              //Product normal price
    public string promoPrice;               //Product promo price
    public string offPercentageValue;       //Product off promo percentage
    public string visualAmmount;            //Visual ammount shown on shop item
}


public class InAppInfoDB : MonoBehaviour
{
    /// <summary>
    /// Returned for any product without an entry, so lookups share this one instance instead of
    /// returning null.
    /// </summary>
    [SerializeField] private InAppInfoItem defaultItem;     //Very nice to have defautl item (to avoid Nulls)
    [SerializeField] private List<InAppInfoItem> items;

    public InAppInfoItem GetInAppInfoItem(IAPManager.Products productType)
    {
        // The first matching entry wins; later duplicates are ignored.
        InAppInfoItem item = items.Find(x => x.productType == productType);
        if (item == null)   //Mechanist : If oups i forgot to add info for a product it won't crash
            item = defaultItem;
        return item;
    }
}
