// Stands in for the Unity engine's purchasing (Unity IAP): the store, which lists the game's products with their prices and answers unpaid; every purchase fails unless a test sets Paid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum FakeStoreUIMode
	{
		DeveloperUser,
	}

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return s_instance;
		}

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }
	}

	/// <summary>
	/// The products to sell, each with its store-specific ids.
	/// </summary>
	public class ConfigurationBuilder
	{
		internal readonly List<Product> m_products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule first, params StandardPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs?.For(Application.platform == RuntimePlatform.IPhonePlayer ? AppleAppStore.Name : GooglePlay.Name) ?? id;
			m_products.RemoveAll(p => p.definition.id == id);
			m_products.Add(new Product(new ProductDefinition(id, storeId, type)));
			return this;
		}
	}

	/// <summary>
	/// The store's stand-in. Initialize always succeeds, with each product that the store's price
	/// list holds available to purchase at its price in US dollars. A purchase fails with
	/// PaymentDeclined, unless a test has set Paid: then the store issues a Google Play style
	/// receipt, which CrossPlatformValidator accepts because this store issued it. Callbacks come
	/// on the next frame, as a store's do.
	/// </summary>
	public static class UnityPurchasing
	{
		static readonly HashSet<string> s_issued = new HashSet<string>();
		static int s_orders;

		/// <summary>
		/// Set only by a test's own call: the player pays for what they buy.
		/// </summary>
		public static bool Paid { get; set; }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Dictionary<string, decimal> prices = Prices();
			foreach (Product product in builder.m_products)
			{
				decimal price;
				product.availableToPurchase = prices.TryGetValue(product.definition.storeSpecificId, out price);
				product.metadata.localizedPrice = price;
				product.metadata.localizedPriceString = product.availableToPurchase ? "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
				product.metadata.isoCurrencyCode = product.availableToPurchase ? "USD" : string.Empty;
			}
			Store store = new Store(listener, builder.m_products);
			EngineLoop.Later(() => listener.OnInitialized(store, store));
		}

		/// <summary>
		/// The store's price list, as its console would hold it for this app: each store id of the
		/// game's in-app purchase sheet (Tables/412188311.json under Assets, or GAME_TABLES) with
		/// its US price.
		/// </summary>
		static Dictionary<string, decimal> Prices()
		{
			Dictionary<string, decimal> prices = new Dictionary<string, decimal>();
			string tables = Environment.GetEnvironmentVariable("GAME_TABLES") ?? Path.Combine(Application.dataPath, "Tables");
			using (JsonDocument sheet = JsonDocument.Parse(File.ReadAllText(Path.Combine(tables, "412188311.json"))))
			{
				foreach (JsonElement row in sheet.RootElement.EnumerateArray())
				{
					decimal price = row.GetProperty("PriceUs").GetDecimal();
					prices[row.GetProperty("AOSProductId").GetString()] = price;
					prices[row.GetProperty("iOSProductId").GetString()] = price;
				}
			}
			return prices;
		}

		internal static bool Issued(string receipt)
		{
			return receipt != null && s_issued.Contains(receipt);
		}

		internal static void Reset()
		{
			Paid = false;
			s_issued.Clear();
		}

		sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener m_listener;
			readonly ProductCollection m_products;

			internal Store(IStoreListener listener, List<Product> products)
			{
				m_listener = listener;
				m_products = new ProductCollection(new List<Product>(products));
			}

			public ProductCollection products { get { return m_products; } }

			public void InitiatePurchase(string productId, string payload)
			{
				Product product = m_products.WithID(productId) ?? m_products.WithStoreSpecificID(productId);
				if (product == null)
					EngineLoop.Later(() => m_listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable));
				else
					InitiatePurchase(product, payload);
			}

			public void InitiatePurchase(Product product, string payload)
			{
				if (!Paid)
				{
					EngineLoop.Later(() => m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
					return;
				}
				string order = "GPA.STANDIN-" + (++s_orders);
				string json = JsonSerializer.Serialize(new Dictionary<string, object>
				{
					{ "orderId", order },
					{ "packageName", Application.identifier },
					{ "productId", product.definition.storeSpecificId },
					{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString() },
					{ "purchaseState", "0" },
					{ "developerPayload", payload ?? string.Empty },
					{ "purchaseToken", "token-" + order },
				});
				string receiptPayload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", string.Empty } });
				product.transactionID = order;
				product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", GooglePlay.Name }, { "TransactionID", order }, { "Payload", receiptPayload } });
				s_issued.Add(product.receipt);
				EngineLoop.Later(() => m_listener.ProcessPurchase(new PurchaseEventArgs(product)));
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return this is T t ? t : default(T);
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				EngineLoop.Later(() => callback(true));
			}

			public void RegisterPurchaseDeferredListener(Action<Product> callback)
			{
			}
		}
	}
}
