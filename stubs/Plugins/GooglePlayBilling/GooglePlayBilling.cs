// Stand-in for the phone's billing service (Google Play in-app billing, reached through a plug-in that is
// not here): there is no store and nothing is paid. A product query answers "billing unavailable" and a
// purchase answers "unpaid". Only the host's part, which a test calls and nothing in the game or the
// Player does, opens the store with the prices it gives (OpenStore) and pays for the next purchase
// (ApproveNextPurchase); a paid purchase comes back with its order and purchase record. As from the
// store, each answer comes a second later, on the frame that passes it.
using System;
using System.Collections.Generic;
using UnityEngine;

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

    const float k_answerDelay = 1f;

    class Answers : MonoBehaviour
    {
        public readonly List<KeyValuePair<float, Action>> m_due = new List<KeyValuePair<float, Action>>();

        void Update()
        {
            foreach (KeyValuePair<float, Action> answer in m_due.ToArray())
            {
                if (Time.unscaledTime >= answer.Key)
                {
                    m_due.Remove(answer);
                    answer.Value();
                }
            }
        }
    }

    static readonly Dictionary<string, Product> s_products = new Dictionary<string, Product>();
    static bool s_nextPurchasePaid;
    static int s_orders;
    static Answers s_answers;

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

    static void Answer(Action answer)
    {
        if (s_answers == null)
        {
            GameObject service = new GameObject("GooglePlayBilling");
            UnityEngine.Object.DontDestroyOnLoad(service);
            s_answers = service.AddComponent<Answers>();
        }
        s_answers.m_due.Add(new KeyValuePair<float, Action>(Time.unscaledTime + k_answerDelay, answer));
    }

    // Answers with those of the asked products the store sells.
    public static void QueryProducts(string[] productIds, Action<Product[]> succeeded, Action<string> failed)
    {
        if (s_products.Count == 0)
        {
            Answer(() => failed("billing unavailable"));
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
        Answer(() => succeeded(found.ToArray()));
    }

    public static void BuyProduct(string productId, Action<Purchase> succeeded, Action<string> failed)
    {
        if (!s_products.ContainsKey(productId) || !s_nextPurchasePaid)
        {
            Answer(() => failed("unpaid"));
            return;
        }
        s_nextPurchasePaid = false;
        string orderId = "GPA.0000-" + (++s_orders);
        string record = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"purchaseState\":0}}", orderId, productId);
        Answer(() => succeeded(new Purchase { ProductId = productId, OrderId = orderId, OriginalJson = record, Signature = string.Empty }));
    }
}
