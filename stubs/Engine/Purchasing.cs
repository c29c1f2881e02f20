// Stand-in for Unity IAP's store (UnityEngine.Purchasing): only the members shopView calls. The
// store answers unpaid: a purchase is declined and no product has a receipt. Only a test's own call
// to StandInStore.AnswerPaid = true makes it answer paid.

namespace UnityEngine.Purchasing {

	/// <summary>Set by a test only; nothing in the game or the stand-ins sets it.</summary>
	public static class StandInStore {
		public static bool AnswerPaid;
	}

	public enum ProductType { NonConsumable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IExtensionProvider {
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	/// <summary>A paid store has the product on record: it has a receipt.</summary>
	public class Product {
		public bool hasReceipt => StandInStore.AnswerPaid;
	}

	public class ProductCollection {
		internal Dictionary<string, Product> byId = new Dictionary<string, Product>();

		public Product WithID(string id) {
			return byId.TryGetValue(id, out Product product) ? product : null;
		}
	}

	public class PurchaseEventArgs {
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() {
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder {
		internal List<string> productIds = new List<string>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) {
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			productIds.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing {
		/// <summary>The store starts at once and tells the listener so.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			StandInController controller = new StandInController(listener);
			foreach (string id in builder.productIds)
				controller.products.byId[id] = new Product();
			listener.OnInitialized(controller, controller);
		}
	}

	class StandInController : IStoreController, IExtensionProvider {
		IStoreListener listener;

		public ProductCollection products { get; } = new ProductCollection();

		public StandInController(IStoreListener listener) {
			this.listener = listener;
		}

		public void InitiatePurchase(string productId) {
			Product product = products.WithID(productId);
			if (StandInStore.AnswerPaid)
				listener.ProcessPurchase(new PurchaseEventArgs());
			else
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}
	}
}
