// Stand-in for Unity's purchasing package (UnityEngine.Purchasing), which is not available here.
// Initializing succeeds at once with the products configured in the builder. A purchase is refused
// as unpaid (OnPurchaseFailed, PaymentDeclined) unless a test has called
// UnityPurchasing.SetPaidForTests(true); then it comes back through ProcessPurchase.
// Restoring on Apple platforms answers false.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        SignatureInvalid,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    // The stand-in never fails to initialize, so no reason is ever given.
    public enum InitializationFailureReason
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }

        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedTitle, string localizedPriceString)
        {
            this.localizedTitle = localizedTitle;
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedTitle { get; }
        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // Every product gets the fixed price "$0.99" and a title made from its id, where a
            // real store supplies localized metadata.
            metadata = new ProductMetadata(TitleFromId(definition.id), "$0.99");
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true here, whatever the store would say.
        /// </summary>
        public bool availableToPurchase { get { return true; } }

        // "com.studio.app.remove_ads" gives "Remove Ads".
        static string TitleFromId(string id)
        {
            string last = id.Substring(id.LastIndexOf('.') + 1);
            string[] words = last.Split(new[] { '_', '-' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                words[i] = char.ToUpperInvariant(words[i][0]) + words[i].Substring(1);
            }
            return string.Join(" ", words);
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (var definition in definitions)
            {
                all.Add(new Product(definition));
            }
        }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class ConfigurationBuilder
    {
        ConfigurationBuilder()
        {
            products = new HashSet<ProductDefinition>();
        }

        public HashSet<ProductDefinition> products { get; }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is ignored, unlike Unity's builder, which keeps it in the definition.
        /// </summary>
        public void AddProduct(string id, ProductType type)
        {
            foreach (var definition in products)
            {
                if (definition.id == id)
                {
                    return;
                }
            }
            products.Add(new ProductDefinition(id));
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        static bool paid;

        /// <summary>
        /// Calls OnInitialized before returning; Unity's initialization finishes later and may end
        /// in OnInitializeFailed instead.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, new ProductCollection(builder.products));
            listener.OnInitialized(controller, new ExtensionProvider());
        }

        // Only tests call this: while set, purchases are paid and come back through ProcessPurchase.
        public static void SetPaidForTests(bool isPaid)
        {
            paid = isPaid;
        }

        class StoreController : IStoreController
        {
            readonly IStoreListener listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (paid)
                {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }

        class ExtensionProvider : IExtensionProvider
        {
            public T GetExtension<T>()
            {
                object apple = new AppleExtensions();
                return apple is T ? (T)apple : default(T);
            }
        }

        class AppleExtensions : IAppleExtensions
        {
            public void RestoreTransactions(Action<bool> callback)
            {
                callback(false);
            }
        }
    }
}
