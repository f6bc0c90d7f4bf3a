/*
 * Maps Parse "Purchase" records that describe store products: amount, price text, item kind,
 * description, special flag, header and store product id. The static purchases list caches every
 * loaded record. The static helpers scan that list in order to pick out special offers, filter by
 * item, collect product ids, or look up one record by id. The list must be assigned before any
 * helper runs; otherwise their foreach throws NullReferenceException.
 */
using System.Collections.Generic;
using UnityEngine;
using Parse;

[ParseClassName("Purchase")]
public class Purchase : ParseObject
{
    /// <summary>
    /// Cache of all purchase records read by the static helpers below.
    /// </summary>
    public static List<Purchase> purchases;

    public Purchase() { }

    [ParseFieldName("amount")]
    public int Amount
    {
        get { return GetProperty<int>("Amount"); }
        set { SetProperty<int>(value, "Amount"); }
    }

    [ParseFieldName("price")]
    public string Price
    {
        get { return GetProperty<string>("Price"); }
        set { SetProperty<string>(value, "Price"); }
    }

    [ParseFieldName("item")]
    public string Item
    {
        get { return GetProperty<string>("Item"); }
        set { SetProperty<string>(value, "Item"); }
    }

    [ParseFieldName("description")]
    public string Description
    {
        get { return GetProperty<string>("Description"); }
        set { SetProperty<string>(value, "Description"); }
    }

    [ParseFieldName("isSpecial")]
    public bool IsSpecial
    {
        get { return GetProperty<bool>("IsSpecial"); }
        set { SetProperty<bool>(value, "IsSpecial"); }
    }

    [ParseFieldName("header")]
    public string Header
    {
        get { return GetProperty<string>("Header"); }
        set { SetProperty<string>(value, "Header"); }
    }

    [ParseFieldName("productId")]
    public string ProductID
    {
        get { return GetProperty<string>("ProductID"); }
        set { SetProperty<string>(value, "ProductID"); }
    }

    public static List<Purchase> GetSpecialPurchases()
    {
        List<Purchase> newPurchases = new List<Purchase>();
        // Builds a new list on each call, keeping cache order.
        foreach (var purchase in purchases)
        {
            if (purchase.IsSpecial)
            {
                newPurchases.Add(purchase);
            }
        }
        return newPurchases;
    }

    /// <summary>
    /// Matches item with exact, case-sensitive string equality. Special records are skipped unless
    /// includeSpecial is true.
    /// </summary>
    public static List<Purchase> GetPurchasesWithItem(string item, bool includeSpecial)
    {
        List<Purchase> newPurchases = new List<Purchase>();
        foreach (var purchase in purchases)
        {
            if (purchase.Item == item)
            {
                if(purchase.IsSpecial == true && includeSpecial == false)
                    continue;
                newPurchases.Add(purchase);
            }
        }
        return newPurchases;
    }

    public static List<string> GetProductsIds()
    {
        // One id per record in cache order; duplicates and null ids are kept as they are.
        List<string> productsIds = new List<string>();
        foreach (var purchase in purchases)
        {
            productsIds.Add(purchase.ProductID);
        }
        return productsIds;
    }

    /// <summary>
    /// Returns the first record whose ProductID equals id, or null when none does.
    /// </summary>
    public static Purchase GetPurchaseByID(string id)
    {
        foreach (var purchase in purchases)
        {
            if (purchase.ProductID == id)
            {
                return purchase;
            }
        }
        return null;
    }
}
