// Stand-in for Unity IAP's products (outside code no registry serves): an id and an empty price.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Always empty in this stub, while Unity IAP gives the store's localized,
        /// currency-formatted price.
        /// </summary>
        public string localizedPriceString { get { return ""; } }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        public Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); }
    }

    public class ProductCollection
    {
        readonly List<Product> mProducts = new List<Product>();

        public ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition d in definitions) mProducts.Add(new Product(d));
        }

        public Product WithID(string id)
        {
            return mProducts.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }
}
