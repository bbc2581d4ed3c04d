// Stand-in for the Java class muneris.unity.androidbridge.virtualstore.VirtualStoreBridge (Muneris billing on Android): no purchase is ever paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Muneris.VirtualStore
{
	public static class VirtualStoreBridge
	{
		// Only a test's own call sets this; then purchases answer paid.
		public static bool AnswerPaidForTests;

		// the packages handed out, by object id
		static readonly Dictionary<string, Hashtable> packages = new Dictionary<string, Hashtable>();
		static int lastObjectId;

		// The Java side is there when the game starts: the bridge answers its class' calls from then on.
#pragma warning disable CA2255 // the game assembly is the application here, as Unity's player loads it
		[ModuleInitializer]
		internal static void Register()
		{
			AndroidJavaClass.Register(VirtualStore.VirtualStoreBridgeClass, CallStatic);
		}

		// The Java class' static methods, as VirtualStore calls them through AndroidJavaClass.
		public static object CallStatic(string method, object[] args)
		{
			switch (method)
			{
				case "purchaseWithPackageId":
					Purchase(Package((string)args[0]));
					break;
				case "purchaseWithProductPackage":
					Hashtable package;
					if (packages.TryGetValue((string)args[0], out package))
						Purchase(package);
					else
						Send(MunerisCallbackUnityMessageMethod.OnPurchaseFail, "productPackage", new Hashtable { { "objectId", args[0] } },
							Error("VirtualStoreProductPackageNotFoundException", "No product package " + args[0]));
					break;
				case "restore":
					Send(MunerisCallbackUnityMessageMethod.OnPurchaseRestoreFail, null, null, Error("VirtualStoreIapRestoreException", "Nothing was bought: nothing to restore"));
					break;
				case "queryProductPackages":
					// {"query": {"sections": [...], "packageIds": [...]}}: the packages asked for by id; the store has no sections
					ArrayList found = new ArrayList();
					foreach (object id in (IList)((IDictionary)((IDictionary)MiniJSON.jsonDecode((string)args[0]))["query"])["packageIds"])
						found.Add(Package((string)id));
					Send(MunerisCallbackUnityMessageMethod.OnProductPackagesQueryComplete, "productPackages", found, null);
					break;
				case "queryProducts":
					ArrayList products = new ArrayList();
					foreach (object id in (IList)MiniJSON.jsonDecode((string)args[0]))
						products.Add(new Hashtable { { "productId", id }, { "name", id }, { "description", "" }, { "productType", "Consumable" }, { "objectId", NextObjectId() }, { "cargo", new Hashtable() } });
					Send(MunerisCallbackUnityMessageMethod.OnProductsQueryComplete, "products", products, null);
					break;
				case "checkSubscriptions":
					// nothing was paid, so nothing is subscribed
					Send(MunerisCallbackUnityMessageMethod.OnSubscriptionCheckComplete, "productPackages", new ArrayList(), null);
					break;
				case "login":
				case "logout":
					break;
				default:
					throw new MissingMethodException("VirtualStoreBridge", method);
			}
			return null;
		}

		static void Purchase(Hashtable package)
		{
			Send(AnswerPaidForTests ? MunerisCallbackUnityMessageMethod.OnPurchaseComplete : MunerisCallbackUnityMessageMethod.OnPurchaseCancel, "productPackage", package, null);
		}

		static Hashtable Package(string packageId)
		{
			Hashtable package = new Hashtable { { "packageId", packageId }, { "objectId", NextObjectId() }, { "cargo", new Hashtable() } };
			packages[(string)package["objectId"]] = package;
			return package;
		}

		static string NextObjectId()
		{
			return "VirtualStoreBridge#" + (++lastObjectId);
		}

		static Hashtable Error(string type, string message)
		{
			return new Hashtable { { "type", type }, { "message", message } };
		}

		// The native side's message to Unity, handled by the SDK's VirtualStoreUnityMessageHandler on a later frame.
		static void Send(MunerisCallbackUnityMessageMethod method, string key, object value, Hashtable exception)
		{
			Hashtable parameters = new Hashtable();
			if (key != null)
				parameters[key] = value;
			if (exception != null)
				parameters["exception"] = exception;
			Muneris.Send(method, parameters);
		}
	}
}
