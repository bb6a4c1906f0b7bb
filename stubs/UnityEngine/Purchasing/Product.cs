// Stands in for the Unity engine's purchasing (Unity IAP): products and the listener and controller interfaces of the store.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Only Consumable exists here, while Unity IAP also has NonConsumable and Subscription.
	/// </summary>
	public enum ProductType
	{
		Consumable,
	}

	/// <summary>
	/// Only Complete exists here, while Unity IAP also has Pending.
	/// </summary>
	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		UserCancelled,
		PaymentDeclined,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown,
	}

	public class ProductDefinition
	{
		/// <summary>
		/// The type argument is dropped and there is no type property, while Unity IAP's
		/// ProductDefinition keeps it as type.
		/// </summary>
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
	}

	public class ProductMetadata
	{
		public decimal localizedPrice { get; internal set; }
		public string localizedPriceString { get; internal set; } = string.Empty;
		public string isoCurrencyCode { get; internal set; } = string.Empty;
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		readonly List<Product> m_products;

		internal ProductCollection(List<Product> products)
		{
			m_products = products;
		}

		public Product[] all { get { return m_products.ToArray(); } }

		public Product WithID(string id)
		{
			return m_products.Find(p => p.definition.id == id);
		}

		public Product WithStoreSpecificID(string id)
		{
			return m_products.Find(p => p.definition.storeSpecificId == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	/// <summary>
	/// Unity IAP's listener also has OnInitializeFailed(InitializationFailureReason), which this
	/// stub leaves out.
	/// </summary>
	public interface IStoreListener
	{
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId, string payload);
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	/// <summary>
	/// Store-specific ids of a product, by store name.
	/// </summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> m_ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				m_ids[store] = id;
		}

		internal string For(string store)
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

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}
}
