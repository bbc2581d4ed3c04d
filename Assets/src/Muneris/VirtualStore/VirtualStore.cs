using System;
using System.Collections;
using Wondermarket;
using System.Collections.Generic;
using UnityEngine;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// Exposes API for querying product packages and products as well as initiating external virtual asset transactions.<para />
    /// This class is accessible after <see cref="Muneris.VirtualStore.VirtualStoreBridge.start()"/> is completed.
    /// </summary>
    public class VirtualStore {

        /// <summary>
        /// Every call below builds a new AndroidJavaClass for this name and calls its static
        /// methods, which only works where the Android bridge class is present.
        /// </summary>
        public const string VirtualStoreBridgeClass = "muneris.unity.androidbridge.virtualstore.VirtualStoreBridge";

        /// <summary>
        /// Initiates an external purchase transaction.<para />
        /// This will invoke callbacks according to the result of user actions and the availability of the resource.
        /// </summary>
        /// <param name="packageId">Unique identifier for a <see cref="Muneris.VirtualStore.ProductPackage"/> to purchase.</param>
        public static void Purchase(String packageId) {
            // Results arrive later through callbacks, not through a return value.
            var jc = new AndroidJavaClass(VirtualStoreBridgeClass);
            jc.CallStatic("purchaseWithPackageId", new object[] { packageId });
        }

        /// <summary>
        /// Initiates an external purchase transaction.<para />
        /// This will invoke callbacks according to the result of user actions and the availability of the resource.
        /// </summary>
        /// <param name="productPackage">Product Package to purchase</param>
        public static void Purchase(ProductPackage productPackage)
        {
            var jc = new AndroidJavaClass(VirtualStoreBridgeClass);
            // Only the ObjectId crosses the bridge, so productPackage must be non-null.
            jc.CallStatic("purchaseWithProductPackage", new object[] { productPackage.ObjectId });
        }

        /// <summary>
        /// Initiates a request to restore previous purchases.<para />
        /// This will invoke callbacks according to the result of user actions and the availability of the resource.
        /// </summary>
        public static void Restore()
        {
            var jc = new AndroidJavaClass(VirtualStoreBridgeClass);
            // The empty argument array matches a Java method that takes no parameters.
            jc.CallStatic("restore", new object[] { });
        }

        /// <summary>
        /// Queries product packages by <see cref="VirtualStore.ProductPackageQuery"/> query. <para/>
        /// This will invoke <see cref="IVirtualStoreCallback.OnProductPackagesQueryComplete(IList<ProductPackage>)"/> when product packages are retrieved successfully. <para/>
        /// This will invoke <see cref="IVirtualStoreCallback.OnProductPackagesQueryFail(VirtualStoreException)"/> when an error occured while retrieving product packages.
        /// </summary>
        /// <param name="query"></param>
        public static void QueryProductPackagesByQuery(ProductPackageQuery query)
        {
            var jc = new AndroidJavaClass(VirtualStoreBridgeClass);
            // The query crosses the bridge as a JSON string, for example
            // {"query":{"sections":[],"packageIds":["p1"]}}.
            jc.CallStatic("queryProductPackages", new object[] { MiniJSON.jsonEncode(query.ToHastable()) });
        }

        /// <summary>
        /// Queries product packages by package id. <para/>
        /// This will invoke <see cref="IVirtualStoreCallback.OnProductPackagesQueryComplete(IList<ProductPackage>)"/> when product packages are retrieved successfully. <para/>
        /// This will invoke <see cref="IVirtualStoreCallback.OnProductPackagesQueryFail(VirtualStoreException)"/> when an error occured while retrieving product packages.
        /// </summary>
        /// <param name="packageIds">Package identifier to search for.</param>
        public static void QueryProductPackages(params string[] packageIds)
        {
            // Only package ids are set, so sections is sent as an empty array.
            QueryProductPackagesByQuery( new ProductPackageQuery().PackageIds(packageIds));
        }


        /// <summary>
        /// Queries products by string product Ids. <para/>
        /// This will invoke <see cref="IVirtualStoreCallback.OnProductsQueryComplete(IList<Product>)"/> when products are retrieved successfully. <para/>
        /// This will invoke <see cref="IVirtualStoreCallback.OnProductPackagesQueryFail(VirtualStoreException)"/> when an error occured while retrieving products.
        /// </summary>
        /// <param name="productIds">Search for products by product Ids</param>
        public static void QueryProducts(params string[] productIds) {
            // The ids are copied into an ArrayList so they encode as a JSON array, such as
            // ["a","b"]. A null array makes the ArrayList constructor throw ArgumentNullException.
            var array = new ArrayList(productIds);
            var jc = new AndroidJavaClass(VirtualStoreBridgeClass);
            jc.CallStatic("queryProducts", new object[] { MiniJSON.jsonEncode(array) });
        }


       /// <summary>
       /// Checks for the subscription status for consumers with subscription products.
       /// </summary>
        public static void CheckSubscriptons()
        {
            var jc = new AndroidJavaClass(VirtualStoreBridgeClass);
            // The outcome is reported through ISubscriptionStatusCallback, not returned.
            jc.CallStatic("checkSubscriptions", new object[] { });
        }

        /// <summary>
        /// Login to the market place.
        /// </summary>
        public static void Login()
        {
            var jc = new AndroidJavaClass(VirtualStoreBridgeClass);
            jc.CallStatic("login", new object[] { });
        }

        /// <summary>
        /// Logout of the marketplace.
        /// </summary>
        public static void Logout()
        {
            var jc = new AndroidJavaClass(VirtualStoreBridgeClass);
            jc.CallStatic("logout", new object[] { });
        }
    }
}
