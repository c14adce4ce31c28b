// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): CrossPlatformValidator
// parses a Google Play receipt, checks its signature against the GooglePlayTangle key and its package
// against the app's identifier, and returns the receipt; anything else throws IAPSecurityException.
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public enum GooglePurchaseState
    {
        Purchased,
        Cancelled,
        Refunded,
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        internal GooglePlayReceipt(string productID, string transactionID, DateTime purchaseDate, GooglePurchaseState purchaseState, string purchaseToken)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseDate = purchaseDate;
            this.purchaseState = purchaseState;
            this.purchaseToken = purchaseToken;
        }

        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }
        public string purchaseToken { get; private set; }
    }

    /// <summary>An App Store receipt; this store issues none, so none is ever made.</summary>
    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        private AppleInAppPurchaseReceipt()
        {
        }

        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public int quantity { get; private set; }
        public DateTime cancellationDate { get; private set; }
        public string originalTransactionIdentifier { get; private set; }
    }

    public class CrossPlatformValidator
    {
        private readonly byte[] m_googlePublicKey;
        private readonly string m_appId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            // appleRootCert is ignored: unlike Unity IAP, this stub validates no App Store receipt
            // and throws for every store but Google Play.
            m_googlePublicKey = googlePublicKey;
            m_appId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                var receipt = JObject.Parse(unityIAPReceipt);
                var store = (string)receipt["Store"];
                if (store != GooglePlay.Name)
                    throw new IAPSecurityException("Cannot validate a receipt of store " + store);
                var payload = JObject.Parse((string)receipt["Payload"]);
                var json = (string)payload["json"];
                var signature = (string)payload["signature"];
                if (json == null || signature == null || m_googlePublicKey == null)
                    throw new IAPSecurityException("Incomplete Google Play receipt");
                // An HMAC under the key stands where Unity IAP verifies an RSA signature with the
                // public key.
                if (StandInStore.Sign(m_googlePublicKey, json) != signature)
                    throw new IAPSecurityException("Invalid Google Play receipt signature");
                var purchase = JObject.Parse(json);
                if ((string)purchase["packageName"] != m_appId)
                    throw new IAPSecurityException("The receipt is for another app: " + (string)purchase["packageName"]);

                var time = long.Parse((string)purchase["purchaseTime"], CultureInfo.InvariantCulture);
                var state = (GooglePurchaseState)int.Parse((string)purchase["purchaseState"], CultureInfo.InvariantCulture);
                return new IPurchaseReceipt[]
                {
                    new GooglePlayReceipt((string)purchase["productId"], (string)purchase["orderId"],
                        DateTimeOffset.FromUnixTimeMilliseconds(time).UtcDateTime, state, (string)purchase["purchaseToken"]),
                };
            }
            catch (IAPSecurityException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new IAPSecurityException("Cannot parse the receipt: " + e.Message);
            }
        }
    }
}
