// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Extension; the IStoreListener API): a
// billing stand-in that answers unpaid. It initialises with the products it was configured with, knowing no store
// price or title for them, and every purchase fails with OnPurchaseFailed (PaymentDeclined); nothing is ever granted.
// Answers come on a later frame, as the store's do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (var store in stores)
				storeIds[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return storeIds.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; } = string.Empty;
		public string isoCurrencyCode { get; internal set; } = string.Empty;
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; } = new ProductMetadata();
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
	}

	public class ProductCollection
	{
		public Product[] all { get; internal set; }

		public Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// The modules passed in are ignored in this stub; the builder only collects product
		/// definitions.
		/// </summary>
		public static ConfigurationBuilder Instance(AbstractPurchasingModule first, params AbstractPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The type and storeIDs arguments are ignored here and storeSpecificId is always the
		/// product id, unlike Unity IAP, which takes the store-specific id for the current store
		/// from storeIDs when one is given.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new ProductDefinition { id = id, storeSpecificId = id });
			return this;
		}
	}

	public class StandardPurchasingModule : AbstractPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public abstract class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new UnpaidStore(listener, builder.products);
			Engine.Later(() =>
			{
				if (store.products.all.Length == 0)
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else
					listener.OnInitialized(store, store);
			});
		}
	}

	class UnpaidStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener listener;
		public ProductCollection products { get; }

		internal UnpaidStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
		{
			this.listener = listener;
			products = new ProductCollection { all = definitions.Select(d => new Product { definition = d, availableToPurchase = true }).ToArray() };
		}

		public void InitiatePurchase(Product product)
		{
			if (product == null)
				return;
			Engine.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T extension ? extension : default(T);
		}

		/// <summary>
		/// Reports success without restoring anything; unlike Unity IAP's Apple extension,
		/// ProcessPurchase is never called for earlier purchases.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			Engine.Later(() => callback(true));
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public abstract class AbstractPurchasingModule
	{
	}
}
