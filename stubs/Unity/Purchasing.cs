// Stand-in for the store (Unity IAP, UnityEngine.Purchasing and .Security): it initialises the
// configured products with the prices of its catalog and declines every purchase as unpaid, unless a
// test's own call sets payNextPurchase. The receipt validator holds no key and refuses every receipt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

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

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; } = new ProductDefinition();
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<(string id, ProductType type)> products = new List<(string, ProductType)>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add((id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store's prices in US dollars, by product id, as the store console holds them.</summary>
        public static readonly Dictionary<string, decimal> catalog = new Dictionary<string, decimal>();
        /// <summary>Set by a test to have the store take payment for the next purchase.</summary>
        public static bool payNextPurchase;

        /// <summary>
        /// The listener is called before Initialize returns, unlike Unity IAP, where the
        /// initialisation result arrives later.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Controller controller = new Controller(listener);
            foreach (var (id, type) in builder.products)
            {
                Product p = new Product { availableToPurchase = catalog.ContainsKey(id) };
                p.definition.id = id;
                p.definition.type = type;
                p.metadata.localizedPrice = catalog.GetValueOrDefault(id);
                p.metadata.localizedPriceString = p.availableToPurchase ? "$" + p.metadata.localizedPrice.ToString("0.00") : "";
                p.metadata.isoCurrencyCode = "USD";
                controller.products.all.Add(p);
            }
            if (controller.products.all.Any(p => p.availableToPurchase))
                listener.OnInitialized(controller, new Extensions());
            else
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
        }

        sealed class Extensions : IExtensionProvider { }

        sealed class Controller : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public Controller(IStoreListener listener) => this.listener = listener;

            /// <summary>
            /// availableToPurchase is not checked, so a product missing from the catalog can still
            /// be bought here, while Unity IAP reports such a purchase as failed.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (!payNextPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                payNextPurchase = false;
                product.transactionID = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16);
                product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"{}\"}";
                // The returned PurchaseProcessingResult is dropped, so Pending has no effect here,
                // while Unity IAP keeps such a purchase pending until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string transactionID { get; }
    }

    public class CrossPlatformValidator
    {
        readonly byte[] googlePublicKey, appleRootCert;

        /// <summary>
        /// appBundleId is ignored here, while Unity's validator checks each receipt's bundle id
        /// against it.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            this.appleRootCert = appleRootCert;
        }

        /// <summary>A receipt's signature can only be checked against the store's key; with none, every
        /// receipt is refused.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if ((googlePublicKey?.Length ?? 0) == 0 && (appleRootCert?.Length ?? 0) == 0)
                throw new IAPSecurityException("No key to check the receipt's signature");
            throw new IAPSecurityException("The receipt's signature could not be verified");
        }
    }

    /// <summary>Stand-in for the generated obfuscated Google Play key: it holds no key.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    /// <summary>Stand-in for the generated obfuscated Apple root certificate: it holds none.</summary>
    public static class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
