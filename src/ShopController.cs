/*
 * Sells skins through the Prime31 IAP plugin and grants them locally once a purchase or restore is
 * reported. A static table maps each enum value to a store product ID, a display price and a grant
 * action. Awake initializes the plugin and Start requests product data. The response callback
 * fills in prices, raises OnProductsDataDownloaded and replays every purchase the plugin lists as
 * Purchased. Restores and both public ConsumeProduct overloads end in the same step: run the
 * product's grant action, then OnConsumed, so the shown shop button can refresh. Prices keep their
 * placeholder text until a non-null product list arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class ShopController : SingletonBehaviour<ShopController>
{
    #region Data storage
    /// <summary>
    /// One store entry. The price starts as placeholder text and is overwritten in place by the
    /// product-data callback. No table entry sets consumable, so it stays false and IsConsumable
    /// returns false for every product.
    /// </summary>
    internal class ShopProduct
    {
        public delegate void VoidDelegate();

        public string productId;
        public bool consumable;
        public string price = "pending...";
        public VoidDelegate OnPurchase;
    }

    /// <summary>
    /// Keys into shopProducts. Each of the 27 values has exactly one entry, whose product ID is the
    /// prefix followed by the value's own name.
    /// </summary>
    public enum ShopProductsEnum
    {
        jelly01,
        jelly02,
        jelly03,
        jelly04,
        jelly05,
        jelly06,
        jelly07,
        jelly08,
        jelly09,
        jelly10,
        jelly11,
        jelly12,
        jelly13,
        jelly14,
        jelly15,
        jelly16,
        jelly17,
        jelly18,
        jelly19,
        jelly20,
        jelly21,
        jelly22,
        jelly23,
        jelly24,
        jelly25,
        jelly26,
        jelly27
    }
    #endregion

    /// <summary>
    /// Prepended to every product ID in the table. ID lookups compare the full joined string, so
    /// store IDs must carry this exact prefix to match.
    /// </summary>
    private static readonly string iapPrefix = "com.cyrivio.jellyrally.";
    /// <summary>
    /// Name of the scene object whose ButtonScript OnConsumed refreshes. When it is null, no object
    /// lookup is made at all.
    /// </summary>
    public static string shopIndex;     //for show jelly
    [HideInInspector]
    public bool productsDataDonwloaded = false;

    /// <summary>
    /// Gates most logging here; the "Products data downloaded" and "Restored" messages are logged
    /// regardless.
    /// </summary>
    public bool showDebug;

    /// <summary>
    /// Starts as an empty delegate, so it can be invoked with no subscribers and needs no null
    /// check.
    /// </summary>
    public System.Action OnProductsDataDownloaded = delegate ()
    {
    };

    // Refreshes the skin the shop shows; with none shown (a purchase consumed at start, or a restart that
    // hides the menu) there is nothing to refresh.
    public System.Action OnConsumed = delegate
    {
        GameObject shown = shopIndex == null ? null : GameObject.Find(shopIndex);
        if (shown)
            shown.GetComponent<ButtonScript>().OnBought();
    };

    /// <summary>
    /// Static, so prices written by the callback last for the whole process and are shared by every
    /// ShopController instance. Each grant sets the skin's PlayerPrefs flag to 1, tells DrawScript
    /// the skin is unlocked, and sets the Bought flag. jelly01 to jelly26 map to JellySkin_14 to
    /// JellySkin_39, the number plus 13; for example, jelly05 unlocks JellySkin_18.
    /// </summary>
    private static readonly Dictionary<ShopProductsEnum, ShopProduct> shopProducts = new Dictionary<ShopProductsEnum, ShopProduct>()
    {
        {ShopProductsEnum.jelly01, new ShopProduct()
        {
            productId = iapPrefix + "jelly01",
            OnPurchase = delegate ()
            {
                // The skin flag is written before DrawScript is notified, so it is already set
                // when OnJellyUnlocked runs.
                PlayerPrefs.SetInt("JellySkin_14", 1);
                DrawScript.OnJellyUnlocked("JellySkin_14");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly02, new ShopProduct()
        {
            productId = iapPrefix + "jelly02",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_15", 1);
                DrawScript.OnJellyUnlocked("JellySkin_15");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly03, new ShopProduct()
        {
            productId = iapPrefix + "jelly03",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_16", 1);
                DrawScript.OnJellyUnlocked("JellySkin_16");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly04, new ShopProduct()
        {
            productId = iapPrefix + "jelly04",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_17", 1);
                DrawScript.OnJellyUnlocked("JellySkin_17");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly05, new ShopProduct()
        {
            productId = iapPrefix + "jelly05",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_18", 1);
                DrawScript.OnJellyUnlocked("JellySkin_18");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly06, new ShopProduct()
        {
            productId = iapPrefix + "jelly06",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_19", 1);
                DrawScript.OnJellyUnlocked("JellySkin_19");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly07, new ShopProduct()
        {
            productId = iapPrefix + "jelly07",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_20", 1);
                DrawScript.OnJellyUnlocked("JellySkin_20");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly08, new ShopProduct()
        {
            productId = iapPrefix + "jelly08",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_21", 1);
                DrawScript.OnJellyUnlocked("JellySkin_21");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},

        {ShopProductsEnum.jelly09, new ShopProduct()
        {
            productId = iapPrefix + "jelly09",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_22", 1);
                DrawScript.OnJellyUnlocked("JellySkin_22");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly10, new ShopProduct()
        {
            productId = iapPrefix + "jelly10",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_23", 1);
                DrawScript.OnJellyUnlocked("JellySkin_23");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly11, new ShopProduct()
        {
            productId = iapPrefix + "jelly11",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_24", 1);
                DrawScript.OnJellyUnlocked("JellySkin_24");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly12, new ShopProduct()
        {
            productId = iapPrefix + "jelly12",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_25", 1);
                DrawScript.OnJellyUnlocked("JellySkin_25");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly13, new ShopProduct()
        {
            productId = iapPrefix + "jelly13",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_26", 1);
                DrawScript.OnJellyUnlocked("JellySkin_26");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly14, new ShopProduct()
        {
            productId = iapPrefix + "jelly14",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_27", 1);
                DrawScript.OnJellyUnlocked("JellySkin_27");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly15, new ShopProduct()
        {
            productId = iapPrefix + "jelly15",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_28", 1);
                DrawScript.OnJellyUnlocked("JellySkin_28");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly16, new ShopProduct()
        {
            productId = iapPrefix + "jelly16",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_29", 1);
                DrawScript.OnJellyUnlocked("JellySkin_29");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly17, new ShopProduct()
        {
            productId = iapPrefix + "jelly17",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_30", 1);
                DrawScript.OnJellyUnlocked("JellySkin_30");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly18, new ShopProduct()
        {
            productId = iapPrefix + "jelly18",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_31", 1);
                DrawScript.OnJellyUnlocked("JellySkin_31");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly19, new ShopProduct()
        {
            productId = iapPrefix + "jelly19",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_32", 1);
                DrawScript.OnJellyUnlocked("JellySkin_32");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly20, new ShopProduct()
        {
            productId = iapPrefix + "jelly20",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_33", 1);
                DrawScript.OnJellyUnlocked("JellySkin_33");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly21, new ShopProduct()
        {
            productId = iapPrefix + "jelly21",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_34", 1);
                DrawScript.OnJellyUnlocked("JellySkin_34");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly22, new ShopProduct()
        {
            productId = iapPrefix + "jelly22",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_35", 1);
                DrawScript.OnJellyUnlocked("JellySkin_35");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly23, new ShopProduct()
        {
            productId = iapPrefix + "jelly23",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_36", 1);
                DrawScript.OnJellyUnlocked("JellySkin_36");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly24, new ShopProduct()
        {
            productId = iapPrefix + "jelly24",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_37", 1);
                DrawScript.OnJellyUnlocked("JellySkin_37");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly25, new ShopProduct()
        {
            productId = iapPrefix + "jelly25",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_38", 1);
                DrawScript.OnJellyUnlocked("JellySkin_38");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly26, new ShopProduct()
        {
            productId = iapPrefix + "jelly26",
            OnPurchase = delegate ()
            {
                PlayerPrefs.SetInt("JellySkin_39", 1);
                DrawScript.OnJellyUnlocked("JellySkin_39");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }},
        {ShopProductsEnum.jelly27, new ShopProduct()
        {
            productId = iapPrefix + "jelly27",
            OnPurchase = delegate ()
            {
                // Breaks the plus-13 pattern: this last entry unlocks JellySkin_03 rather than
                // JellySkin_40.
                PlayerPrefs.SetInt("JellySkin_03", 1);
                DrawScript.OnJellyUnlocked("JellySkin_03");
                PlayerPrefs.SetInt("Bought", 1);
            }
        }}
    };
    /// <summary>
    /// Unity calls Awake before Start, so the plugin is initialized with the configured key before
    /// Start requests product data.
    /// </summary>
    private void Awake()
    {
        Prime31.IAP.init(PluginsConfiguration.googlePublicKey);
    }

    private void Start()
    {
        // The ID array is built twice and the same list goes to both ID parameters. The answer
        // arrives later in OnRequestProductCompleted.
        IAP.requestProductData(ProductIdsToArray(), ProductIdsToArray(), OnRequestProductCompleted);
    }

    /// <summary>
    /// Counts null product-data responses. The counter goes up before the limit check, so null
    /// responses 1 to 9 each re-request and the tenth stops. That allows at most ten requests in
    /// total, counting Start's.
    /// </summary>
    int requestsAttempts = 0;

    private void OnRequestProductCompleted(List<IAPProduct> products)
    {
        // A null list counts as a failed request. Prices keep their placeholder text and
        // productsDataDonwloaded stays false unless a later retry succeeds.
        if (products == null)
        {
            requestsAttempts++;
            if (showDebug)
            {
                Debug.Log("GPG products data was null, attempt: " + requestsAttempts);
            }
            if (requestsAttempts < 10)
            {
                IAP.requestProductData(ProductIdsToArray(), ProductIdsToArray(), OnRequestProductCompleted);
            }
            // Returns without raising OnProductsDataDownloaded, so subscribers hear nothing if all
            // ten requests come back null.
            return;
        }

        if (showDebug)
        {
            Debug.Log("GPG OnRequestProductCompleted " + (products == null));
            Debug.Log("GPG " + products.ToString());

            Debug.Log("GPG products count " + products.Count);
        }
        // Each received product is matched by full ID against the table with a linear scan.
        // Unknown IDs are skipped and logged only with showDebug. Table entries the store did not
        // return keep their placeholder price.
        foreach (IAPProduct product in products)
        {
            bool productFound = false;
            if (showDebug)
            {
                Debug.Log("GPG received product: " + product.productId + " " + product.price + " " + product.currencyCode);
            }
            foreach (ShopProduct shopProduct in shopProducts.Values)
                if (shopProduct.productId == product.productId)
                {
                    // Price text joins the store's price and currency code with a space; for
                    // example, 0.99 and USD give "0.99 USD".
                    shopProduct.price = product.price + " " + product.currencyCode;
                    productFound = true;
                    break;
                }

            if (productFound == false && showDebug)
                Debug.Log("IAP OnRequestProductData: something went terribly wrong, no product found with product ID: " + product.productId);
        }

        Debug.Log("GPG Products data downloaded");

        productsDataDonwloaded = true;
        OnProductsDataDownloaded();

        // Runs only after prices are filled in. Every item the plugin lists in the Purchased state
        // goes through ConsumeProduct(string), so owned skins are granted again on each successful
        // data load. IDs not in the table match nothing and are ignored.
        foreach (GooglePurchase obj in Prime31.IAP.androidPurchasedItems)
        {
            if (obj.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                ConsumeProduct(obj.productId);
            }
            else if (obj.purchaseState == GooglePurchase.GooglePurchaseState.Refunded)
            {
            }
        }
    }

    /// <summary>
    /// Returns the placeholder text until product data arrives. The indexer cannot miss, because
    /// every enum value has a table entry.
    /// </summary>
    public string GetPrice(ShopProductsEnum product)
    {
        return shopProducts[product].price;
    }

    /// <summary>
    /// Builds a new array of all the table's product IDs on every call.
    /// </summary>
    private string[] ProductIdsToArray()
    {
        List<string> idsList = new List<string>();

        foreach (ShopProduct product in shopProducts.Values)
        {
            idsList.Add(product.productId);
        }
        return idsList.ToArray();
    }

    /// <summary>
    /// Returns the full prefixed store ID, the same string that ConsumeProduct(string) compares
    /// against.
    /// </summary>
    public string GetProductId(ShopProductsEnum product)
    {
        return shopProducts[product].productId;
    }

    public bool IsConsumable(ShopProductsEnum product)
    {
        return shopProducts[product].consumable;
    }

    /// <summary>
    /// Linear search by full ID. An ID that matches no entry does nothing, not even a log. Only the
    /// first match is handled before the loop stops; IDs are unique because each entry uses a
    /// distinct suffix.
    /// </summary>
    public void ConsumeProduct(string productId)
    {
        foreach (ShopController.ShopProduct shopProduct in shopProducts.Values)
        {
            if (shopProduct.productId == productId)
            {
                // A null action skips both the grant and OnConsumed, so no button refresh happens
                // either. Every table entry sets OnPurchase, so this branch only matters for
                // entries added without one.
                if (shopProduct.OnPurchase == null)
                {
                    if (showDebug)
                        Debug.Log("Purchase completed but there is no OnPurchase action!");
                }
                else
                {
                    // The grant runs first, so its PlayerPrefs writes are already done when
                    // OnConsumed fires.
                    shopProduct.OnPurchase();
                    OnConsumed();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Same flow as the string overload, but keyed by enum with a direct dictionary lookup instead
    /// of a scan. With showDebug on, it also logs the product before granting.
    /// </summary>
    public void ConsumeProduct(ShopProductsEnum product)
    {
        //if we didn't define OnPurchase for this product
        if (shopProducts[product].OnPurchase == null)
        {
            if (showDebug)
                Debug.Log("Purchase completed but there is no OnPurchase action!");
        }
        else
        {
            if (showDebug)
                Debug.Log("Product bought: " + product);
            shopProducts[product].OnPurchase();
            OnConsumed();
        }
    }

    /// <summary>
    /// Each restored item is passed to ConsumeProduct, resolved to the overload that matches the
    /// plugin callback's parameter type, so restores grant skins the same way purchases do. The
    /// "Restored" log line is written before the restore call is made, not when it finishes.
    /// </summary>
    public void RestorePuchases()
    {
        Debug.Log("Restored");
        IAP.restoreCompletedTransactions(ConsumeProduct);
    }

}
