// Stand-in for Unity IAP's store (UnityEngine.Purchasing.UnityPurchasing, IStoreListener, IStoreController,
// IExtensionProvider): initialization succeeds with the builder's products; a purchase is declined
// (OnPurchaseFailed, PaymentDeclined) unless a test has set StandInBilling.PayNextPurchase.
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using StandIn.Sdk;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.Products.Select(d => new Product(d)).ToArray());
            // Initialization always succeeds a frame later; unlike Unity IAP, this stub never
            // calls OnInitializeFailed.
            SdkUpdater.NextFrame(() => listener.OnInitialized(store, store));
        }
    }

    internal sealed class StandInStore : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener m_listener;

        public StandInStore(IStoreListener listener, Product[] products)
        {
            m_listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            // The hook is read when the purchase starts and is used up by it.
            var pay = StandInBilling.PayNextPurchase;
            StandInBilling.PayNextPurchase = false;
            SdkUpdater.NextFrame(() =>
            {
                if (!pay)
                {
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = MakeGooglePlayReceipt(product);
                // The returned result is ignored; Unity IAP keeps a Pending purchase open until it
                // is confirmed.
                m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        /// <summary>
        /// A Google Play receipt: {"Store","TransactionID","Payload"} where Payload is the JSON
        /// {"json","signature"}; json is the purchase data, signature its HMAC-SHA256 under the
        /// key of GooglePlayTangle.Data(), in Base64.
        /// </summary>
        private static string MakeGooglePlayReceipt(Product product)
        {
            var orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
            var purchaseJson = JsonConvert.SerializeObject(new
            {
                orderId = orderId,
                packageName = Application.identifier,
                productId = product.definition.storeSpecificId,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture),
                purchaseState = "0",
                developerPayload = string.Empty,
                purchaseToken = Guid.NewGuid().ToString("N"),
                autoRenewing = "false",
            });
            var payload = JsonConvert.SerializeObject(new
            {
                json = purchaseJson,
                signature = Sign(GooglePlayTangle.Data(), purchaseJson),
            });
            return JsonConvert.SerializeObject(new
            {
                Store = GooglePlay.Name,
                TransactionID = orderId,
                Payload = payload,
            });
        }

        internal static string Sign(byte[] key, string data)
        {
            using (var hmac = new HMACSHA256(key))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
            }
        }
    }
}
