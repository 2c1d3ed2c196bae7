// Stand-in for Unity IAP (billing): the store lists the products it is given, priced from its catalogue file; every purchase is declined as unpaid.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// Both modules are ignored here, whereas Unity IAP takes its store from the module it is
        /// given.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        /// <summary>
        /// The product type is dropped in this stub, whereas Unity IAP keeps it in the product's
        /// definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }

        public string id { get; private set; }
    }

    /// <summary>From the store's catalogue (Host.Settings.StoreFile: "id TAB price TAB currency TAB description" lines); a product it lacks has only its id as title.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedTitle = definition.id };
            var entry = System.IO.File.Exists(Host.Settings.StoreFile)
                ? System.IO.File.ReadLines(Host.Settings.StoreFile).Select(l => l.Split('\t')).FirstOrDefault(f => f.Length == 4 && f[0] == definition.id)
                : null;
            if (entry != null)
            {
                metadata.localizedPriceString = entry[1];
                metadata.isoCurrencyCode = entry[2];
                metadata.localizedDescription = entry[3];
            }
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Always true here; in Unity IAP it comes from the store's product data.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        internal ProductCollection(List<Product> products) { this.products = products; }

        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitializationFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public static class UnityPurchasing
    {
        /// <summary>The store answers one frame later with the products added to the builder.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, new ProductCollection(builder.products));
            // Initialization never fails in this stub, so OnInitializationFailed is never called,
            // whereas Unity IAP calls it when the store cannot be set up.
            Host.Engine.NextFrame(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>Not part of Unity IAP: the stand-in's store.</summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            Host.Engine.NextFrame(() =>
            {
                Host.Log.Write("[purchase] " + productId + " declined: unpaid");
                // An id that is not in the collection makes product null here, and the listener
                // still gets the failure.
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }
    }
}
