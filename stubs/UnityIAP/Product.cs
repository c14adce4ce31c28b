// Stand-in for Unity IAP's product types (UnityEngine.Purchasing): Product, ProductDefinition,
// ProductMetadata, ProductCollection, PurchaseEventArgs and the result/reason enums.
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; private set; }
        internal string storeSpecificId { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; private set; }
        public decimal localizedPrice { get; private set; }
        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }

        /// <summary>
        /// The title is the product id; the price follows the store price tier named in the id
        /// ("..._tier_5" costs 4.99 USD), tier 1 when the id names none.
        /// </summary>
        internal static ProductMetadata For(ProductDefinition definition)
        {
            int tier = 1;
            var at = definition.id.LastIndexOf("tier_");
            if (at >= 0 && int.TryParse(definition.id.Substring(at + 5), out var parsed) && parsed > 0)
                tier = parsed;
            var price = tier - 0.01m;
            return new ProductMetadata
            {
                localizedTitle = definition.id,
                localizedPrice = price,
                localizedPriceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture),
                isoCurrencyCode = "USD",
            };
        }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = ProductMetadata.For(definition);
            // Always true in this stub; in Unity IAP it reflects whether the store offered the
            // product.
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; private set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; private set; }
    }
}
