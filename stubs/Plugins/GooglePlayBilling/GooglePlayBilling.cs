// Stand-in for the phone's billing service (Google Play in-app billing, reached through a plug-in that is
// not here): there is no store and nothing is paid. A product query answers "billing unavailable" and a
// purchase answers "unpaid". Only the host's part, which a test calls and nothing in the game or the
// Player does, opens the store with the prices it gives (OpenStore) and pays for the next purchase
// (ApproveNextPurchase); a paid purchase comes back with its order and purchase record.
using System;
using System.Collections.Generic;

public static class GooglePlayBilling
{
    public class Product
    {
        public string ProductId;
        public string Price;        // as the store shows it, with the currency symbol
        public long PriceMicros;
    }

    public class Purchase
    {
        public string ProductId;
        public string OrderId;
        public string OriginalJson;
        public string Signature;
    }

    static readonly Dictionary<string, Product> s_products = new Dictionary<string, Product>();
    static bool s_nextPurchasePaid;
    static int s_orders;

    #region Host (tests only)

    public static void OpenStore(params Product[] products)
    {
        foreach (Product product in products)
        {
            s_products[product.ProductId] = product;
        }
    }

    public static void ApproveNextPurchase() { s_nextPurchasePaid = true; }

    public static void CloseStore()
    {
        s_products.Clear();
        s_nextPurchasePaid = false;
    }

    #endregion

    // Answers with those of the asked products the store sells.
    public static void QueryProducts(string[] productIds, Action<Product[]> succeeded, Action<string> failed)
    {
        if (s_products.Count == 0)
        {
            failed("billing unavailable");
            return;
        }
        List<Product> found = new List<Product>();
        foreach (string id in productIds)
        {
            if (s_products.ContainsKey(id))
            {
                found.Add(s_products[id]);
            }
        }
        succeeded(found.ToArray());
    }

    public static void BuyProduct(string productId, Action<Purchase> succeeded, Action<string> failed)
    {
        if (!s_products.ContainsKey(productId) || !s_nextPurchasePaid)
        {
            failed("unpaid");
            return;
        }
        s_nextPurchasePaid = false;
        string orderId = "GPA.0000-" + (++s_orders);
        string record = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"purchaseState\":0}}", orderId, productId);
        succeeded(new Purchase { ProductId = productId, OrderId = orderId, OriginalJson = record, Signature = string.Empty });
    }
}
