// Stand-in for the Muneris SDK's VirtualStore module (C# side): callbacks, ProductPackage, and the decoding of native messages.
using System;
using System.Collections;
using System.Collections.Generic;
using Wondermarket;

namespace Muneris.VirtualStore
{
	public interface IPurchaseStatusCallback : IMunerisCallback
	{
		void OnPurchaseComplete(ProductPackage productPackage);
		void OnPurchaseFail(ProductPackage productPackage, VirtualStoreException e);
		void OnPurchaseCancel(ProductPackage productPackage);
		void OnPurchaseRestoreComplete(ArrayList productPackages);
		void OnPurchaseRestoreFail(VirtualStoreException e);
	}

	public interface IVirtualStoreCallback : IMunerisCallback
	{
		void OnProductPackagesQueryComplete(List<ProductPackage> productPackages);
		void OnProductPackagesQueryFail(VirtualStoreException e);
		void OnProductsQueryComplete(List<Product> products);
		void OnProductsQueryFail(VirtualStoreException e);
	}

	public interface ISubscriptionStatusCallback : IMunerisCallback
	{
		void OnSubscriptionCheckComplete(List<ProductPackage> productPackages);
		void onSubscriptionCheckFail(VirtualStoreException e);
	}

	public interface IProductMessageCallback : IMunerisCallback
	{
		void OnProductMessageReceive(ProductMessage productMessage);
	}

	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	// A purchasable package of products, as the store sells it.
	public class ProductPackage : BridgedObject
	{
		public ProductPackage(string objectId, string packageId, Hashtable cargo) : base(objectId)
		{
			PackageId = packageId;
			Cargo = cargo;
		}

		public string PackageId { get; private set; }
		public Hashtable Cargo { get; private set; }

		public override string ToString()
		{
			return string.Format("[ProductPackage: PackageId={0}, ObjectId={1}]", PackageId, ObjectId);
		}
	}

	// Turns the tables of a decoded native message into the store's objects.
	public static class VirtualStoreUnityMessageHelper
	{
		public static ProductPackage ToProductPackage(object value)
		{
			Hashtable t = (Hashtable)value;
			return new ProductPackage(t.OptString("objectId", null), t.OptString("packageId", null), t.OptTable("cargo", new Hashtable()));
		}

		public static Product ToProduct(object value)
		{
			Hashtable t = (Hashtable)value;
			string image = t.OptString("image", null);
			ProductType type = (ProductType)Enum.Parse(typeof(ProductType), t.OptString("productType", "Consumable"), true);
			return new Product(image == null ? null : new Uri(image), t.OptString("productId", null), t.OptString("name", null),
				t.OptString("description", null), t.OptTable("cargo", new Hashtable()), type, t.OptString("objectId", null));
		}

		public static List<ProductPackageBundle> ToProductPackageBundles(object value)
		{
			List<ProductPackageBundle> bundles = new List<ProductPackageBundle>();
			if (value is ArrayList)
			{
				foreach (Hashtable t in (ArrayList)value)
					bundles.Add(new ProductPackageBundle(ToProduct(t["product"]), t["quantity"] == null ? (int?)null : Convert.ToInt32(t["quantity"])));
			}
			return bundles;
		}

		public static ProductPackage ExtractProductPackage(MunerisCallbackUnityMessage message)
		{
			return ToProductPackage(message.Params["productPackage"]);
		}

		public static ArrayList ExtractProductPackages(MunerisCallbackUnityMessage message)
		{
			ArrayList packages = new ArrayList();
			foreach (object value in message.Params.OptArray("productPackages", new ArrayList()))
				packages.Add(ToProductPackage(value));
			return packages;
		}

		// "exception": {"type": the exception class's name, "message": its text}
		public static VirtualStoreException ExtractVirtualStoreException(MunerisCallbackUnityMessage message)
		{
			Hashtable e = message.Params.OptTable("exception", null);
			if (e == null)
				return null;
			string text = e.OptString("message", "");
			Type type = Type.GetType("Muneris.VirtualStore." + e.OptString("type", ""));
			if (type != null && typeof(VirtualStoreException).IsAssignableFrom(type))
				return (VirtualStoreException)Activator.CreateInstance(type, text);
			return new VirtualStoreException(text);
		}
	}
}
