// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that declines every payment unless a test pays the next one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { NoProductsAvailable }

	public interface IPurchasingModule { }
	public interface IGooglePlayConfiguration { void SetPublicKey(string key); }
	public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>(); }
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		/// <summary>
		/// Every product reports it can be bought, unlike Unity IAP, where this depends on the
		/// store's product data.
		/// </summary>
		public bool availableToPurchase => true;
		internal Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class ProductCollection
	{
		readonly List<Product> all;
		internal ProductCollection(List<Product> all) { this.all = all; }
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public class ConfigurationBuilder : IGooglePlayConfiguration
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
		public T Configure<T>() => (T)(object)this;
		void IGooglePlayConfiguration.SetPublicKey(string key) { }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static bool payNext;

		// Test hook: the next purchase is paid (once).
		public static void PayNextPurchase() => payNext = true;

		/// <summary>
		/// The listener is called back before Initialize returns, while Unity IAP reports
		/// initialization later, once the store answers.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			else
			{
				var store = new Store(listener, builder.products.Select(d => new Product(d)).ToList());
				listener.OnInitialized(store, store);
			}
		}

		class Store : IStoreController, IExtensionProvider
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; }

			public Store(IStoreListener listener, List<Product> all) { this.listener = listener; products = new ProductCollection(all); }

			/// <summary>
			/// Every extension request gives null here, unlike Unity IAP, which returns an
			/// implementation of the requested extension.
			/// </summary>
			public T GetExtension<T>() => default(T);

			public void InitiatePurchase(Product product)
			{
				if (!payNext)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				payNext = false;
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}
}
