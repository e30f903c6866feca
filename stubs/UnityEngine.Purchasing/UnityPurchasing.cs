// Stands in for Unity IAP's setup and the store behind it. No store or payment exists here:
// Initialize reports OnInitialized at once with the builder's products; a purchase is answered
// unpaid (OnPurchaseFailed, PaymentDeclined) unless a test's own call to SetPaidForTest paid for
// that product (each call pays for one purchase), then ProcessPurchase. Restoring restores nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (products.Find(p => p.id == id) == null)
				products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static readonly List<string> paid = new List<string>();

		// Test only: the player pays for one purchase of this product. Nothing in src or host calls it.
		public static void SetPaidForTest(string productId)
		{
			paid.Add(productId);
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = new List<Product>();
			foreach (var definition in builder.products)
				products.Add(new Product(definition, new ProductMetadata("", definition.id, "", "", 0m), true));
			var store = new Store(listener, new ProductCollection(products.ToArray()));
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;

			public ProductCollection products { get; }

			public Store(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(Product product)
			{
				if (product == null || products.WithID(product.definition.id) != product)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!paid.Remove(product.definition.id))
				{
					Console.WriteLine("[IAP] " + product.definition.id + " not paid");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				Console.WriteLine("[IAP] " + product.definition.id + " paid");
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>()
			{
				return this is T extension ? extension : default(T);
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				callback(true);
			}
		}
	}
}
