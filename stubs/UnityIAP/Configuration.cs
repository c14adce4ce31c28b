// Stand-in for Unity IAP's configuration types (UnityEngine.Purchasing): ConfigurationBuilder,
// StandardPurchasingModule, ProductType, IDs and the store names GooglePlay/AppleAppStore.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        /// <summary>
        /// Only Consumable exists here; Unity IAP also has NonConsumable and Subscription.
        /// </summary>
        Consumable,
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_instance;
        }
    }

    /// <summary>Store-specific product ids, keyed by store name.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
                m_ids[store] = id;
        }

        internal string Find(string store)
        {
            string id;
            return m_ids.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            var storeId = storeIDs == null ? null : storeIDs.Find(GooglePlay.Name);
            Products.RemoveAll(p => p.id == id);
            Products.Add(new ProductDefinition(id, string.IsNullOrEmpty(storeId) ? id : storeId));
            return this;
        }
    }
}
