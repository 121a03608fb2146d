// Stand-in for the OpenIAB in-app billing plugin (namespace OnePF) as SMOpenIAB calls it. No store and no
// network: the listing is made from the SKUs the game asks for (no price is known here, so the price texts
// are empty), and every purchase fails as unpaid ("unpaid"). Only test code may set OpenIAB.TestPaid to
// make purchases succeed; purchases made so stay owned until consumed, kept in openiab/purchases.json under
// the data folder. Results come as OpenIABEventManager events on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.StandIn;

namespace OnePF
{
    public class SkuDetails
    {
        public string Sku { get; set; }
        public string Price { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string PriceValue { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class Purchase
    {
        public string OrderId { get; set; }
        public string Sku { get; set; }
        public long PurchaseTime { get; set; }
        public string Token { get; set; }
        public string OriginalJson { get; set; }
        public string Signature { get; set; }
    }

    public class Inventory
    {
        private readonly List<SkuDetails> _skus;
        private readonly List<Purchase> _purchases;

        public Inventory(List<SkuDetails> skus, List<Purchase> purchases)
        {
            _skus = skus;
            _purchases = purchases;
        }

        public List<SkuDetails> GetAllAvailableSkus() { return _skus; }

        public List<Purchase> GetAllPurchases() { return _purchases; }
    }

    public static class OpenIABEventManager
    {
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void QueryInventorySucceeded(Inventory i) { Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(i); }); }
        internal static void QueryInventoryFailed(string e) { Post(() => { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }); }
        internal static void PurchaseSucceeded(Purchase p) { Post(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }); }
        internal static void PurchaseFailed(int c, string e) { Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(c, e); }); }
        internal static void ConsumePurchaseSucceeded(Purchase p) { Post(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }); }
        internal static void ConsumePurchaseFailed(string e) { Post(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }); }

        private static void Post(Action raise) { MainThread.Post(raise); }
    }

    public static class OpenIAB
    {
        /// <summary>
        /// Test code only: makes purchases succeed. The game never sets it, so every purchase it
        /// makes is answered unpaid.
        /// </summary>
        public static bool TestPaid;

        public const int BILLING_RESPONSE_RESULT_ERROR = 6;

        private static bool s_Inited;

        private static string PurchasesPath { get { return Path.Combine(Engine.DataDir, "openiab", "purchases.json"); } }

        private static List<Purchase> LoadPurchases()
        {
            return File.Exists(PurchasesPath) ? JsonConvert.DeserializeObject<List<Purchase>>(File.ReadAllText(PurchasesPath)) : new List<Purchase>();
        }

        private static void SavePurchases(List<Purchase> purchases)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PurchasesPath));
            File.WriteAllText(PurchasesPath, JsonConvert.SerializeObject(purchases, Formatting.Indented));
        }

        /// <summary>
        /// This init takes no arguments and only sets a flag at once. OpenIAB's init takes an
        /// Options object and reports whether billing is supported through OpenIABEventManager's
        /// billing-support events, and none of those exist or fire here.
        /// </summary>
        public static void init()
        {
            s_Inited = true;
        }

        /// <summary>Lists the SKUs asked for, with the purchases owned.</summary>
        public static void queryInventory(string[] skus)
        {
            if (!s_Inited)
            {
                OpenIABEventManager.QueryInventoryFailed("Billing not initialized");
                return;
            }
            // Each listing is built only from the SKU asked for, with the SKU as its title and an
            // empty description, where the store gives each product's own title and description.
            List<SkuDetails> details = skus.Select(sku => new SkuDetails {
                Sku = sku, Title = sku, Description = "",
                Price = "", PriceValue = "", CurrencyCode = "" }).ToList();
            // The owned purchases come from the local purchases file, not from the store.
            OpenIABEventManager.QueryInventorySucceeded(new Inventory(details, LoadPurchases()));
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (!s_Inited)
            {
                OpenIABEventManager.PurchaseFailed(BILLING_RESPONSE_RESULT_ERROR, "Billing not initialized");
                return;
            }
            if (!TestPaid)
            {
                OpenIABEventManager.PurchaseFailed(BILLING_RESPONSE_RESULT_ERROR, "unpaid");
                return;
            }
            string orderId = "local." + Guid.NewGuid().ToString("N");
            string token = Guid.NewGuid().ToString("N");
            long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // The signature is left empty, unlike a store purchase, which carries the store's
            // signature over OriginalJson.
            Purchase purchase = new Purchase {
                OrderId = orderId, Sku = sku, PurchaseTime = time, Token = token, Signature = "",
                OriginalJson = JsonConvert.SerializeObject(new Dictionary<string, object> {
                    { "orderId", orderId }, { "productId", sku }, { "purchaseTime", time }, { "purchaseToken", token },
                    { "developerPayload", developerPayload } }),
            };
            List<Purchase> purchases = LoadPurchases();
            purchases.Add(purchase);
            SavePurchases(purchases);
            OpenIABEventManager.PurchaseSucceeded(purchase);
        }

        public static void consumeProduct(Purchase purchase)
        {
            List<Purchase> purchases = LoadPurchases();
            // Ownership is checked by token against the local file only.
            if (purchases.RemoveAll(p => p.Token == purchase.Token) == 0)
            {
                OpenIABEventManager.ConsumePurchaseFailed("Item not owned: " + purchase.Sku);
                return;
            }
            SavePurchases(purchases);
            OpenIABEventManager.ConsumePurchaseSucceeded(purchase);
        }
    }
}
