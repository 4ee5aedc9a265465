// Stand-in for Unity IAP's setup and store (outside code no registry serves): a billing stand-in that initializes at once and answers every purchase unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return s_Instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Tells the listener OnInitialized at once, with a controller over the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitialized(new StoreController(listener, new ProductCollection(builder.products)), new ExtensionProvider());
        }

        sealed class ExtensionProvider : IExtensionProvider
        {
        }

        /// <summary>No payment is ever taken: every purchase fails as declined.</summary>
        sealed class StoreController : IStoreController
        {
            readonly IStoreListener mListener;

            public StoreController(IStoreListener listener, ProductCollection products) { mListener = listener; this.products = products; }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                mListener.OnPurchaseFailed(products.WithID(productId), PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
