// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that initializes and answers every purchase unpaid, unless a test sets TestPays.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    /// <summary>
    /// Empty in this stub, where Unity IAP names its reasons for a failed initialization here.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable
    }

    public class ProductDefinition
    {
        public string id { get; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }

        internal Product(string id)
        {
            definition = new ProductDefinition(id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason r);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is ignored here, unlike Unity IAP, which keeps it in the product's
        /// definition.
        /// </summary>
        public void AddProduct(string id, ProductType type)
        {
            products.Add(new Product(id));
        }
    }

    public static class UnityPurchasing
    {
        // Set only by a test: the store then answers purchases paid. Back to false on Engine.Reset.
        public static bool TestPays;

        static UnityPurchasing()
        {
            Engine.OnReset += () => TestPays = false;
        }

        /// <summary>
        /// Initialization here always succeeds, a frame later; Unity IAP can report a failed
        /// initialization to the listener instead.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            Engine.Post(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            readonly List<Product> products;

            public Store(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(string productId)
            {
                Product product = products.Find(p => p.definition.id == productId);
                if (product != null && TestPays)
                {
                    // Whatever ProcessPurchase returns is ignored here, so a pending result holds
                    // nothing back, unlike Unity IAP.
                    Engine.Post(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
                    return;
                }
                PurchaseFailureReason reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
                Engine.Post(() =>
                {
                    Engine.Print("store: purchase " + productId + " failed: " + reason);
                    listener.OnPurchaseFailed(product ?? new Product(productId), reason);
                });
            }
        }
    }
}
