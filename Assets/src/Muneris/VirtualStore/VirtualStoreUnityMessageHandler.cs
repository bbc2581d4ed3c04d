/*
 * Routes messages from the native virtual store bridge to game callbacks, choosing the handler by
 * which callback interfaces the given object implements. Each interface gets its own block with a
 * switch on the message method, so one callback object that implements several interfaces is
 * checked against every matching switch. Before a callback is invoked, its payload is read out of
 * the message's Params tables and turned into ProductPackage, Product, ProductMessage or
 * VirtualStoreException objects through VirtualStoreUnityMessageHelper. Purchase outcomes are sent
 * on through small private methods, while the other cases build their arguments inline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wondermarket;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// Message handler for VirtualStore Unity bridging messages.<para />
    /// E.g. when native calls Unity, this class will handle them.
    /// </summary>
    public class VirtualStoreUnityMessageHandler : IMunerisCallbackUnityMessageHandler
    {
        /// <seealso cref="IMunerisCallbackUnityMessageHandler"/>
		public void HandleMessage(MunerisCallbackUnityMessage munerisUnityMessage, IMunerisCallback munerisCallback)
        {
            // These are separate if blocks rather than else-if, so a callback implementing both
            // IPurchaseStatusCallback and IVirtualStoreCallback still reaches the query cases. A
            // method value not listed in a block's switch does nothing in that block.
            if (munerisCallback is IPurchaseStatusCallback)
            {
                IPurchaseStatusCallback purchaseStatusCallback = munerisCallback as IPurchaseStatusCallback;

                switch (munerisUnityMessage.Method)
                {
                    case MunerisCallbackUnityMessageMethod.OnPurchaseComplete:
                        OnPurchaseComplete(munerisUnityMessage, purchaseStatusCallback);
                        break;
                    case MunerisCallbackUnityMessageMethod.OnPurchaseFail:
                        OnPurchaseFail(munerisUnityMessage, purchaseStatusCallback);
                        break;
                    case MunerisCallbackUnityMessageMethod.OnPurchaseCancel:
                        OnPurchaseCancel(munerisUnityMessage, purchaseStatusCallback);
                        break;
                    case MunerisCallbackUnityMessageMethod.OnPurchaseRestoreComplete:
                        OnPurchaseRestoreComplete(munerisUnityMessage, purchaseStatusCallback);
                        break;
                    case MunerisCallbackUnityMessageMethod.OnPurchaseRestoreFail:
                        OnPurchaseRestoreFail(munerisUnityMessage, purchaseStatusCallback);
                        break;
                }
            }

            if (munerisCallback is IProductMessageCallback)
            {
                IProductMessageCallback productMessageStatusCallback = munerisCallback as IProductMessageCallback;
                switch (munerisUnityMessage.Method)
                {
                    case MunerisCallbackUnityMessageMethod.OnProductMessageReceive:
                        // Every field of the received message comes from the nested
                        // "productMessage" table, not from Params directly.
                        Hashtable productMessage = munerisUnityMessage.Params.OptTable("productMessage", null);
                        String productMessageObjectId = productMessage.OptString("objectId", null);
                        String source = productMessage.OptString("source", null);
                        Hashtable cargo = productMessage.OptTable("cargo", null);
                        Hashtable attachmentParams = productMessage.OptTable("attachment", null);

                        // The raw "productPackageBundles" value is handed to the helper, which
                        // builds the list of product and quantity pairs.
                        List<ProductPackageBundle> productPackageBundles = VirtualStoreUnityMessageHelper.ToProductPackageBundles(productMessage["productPackageBundles"]);

                        // The attachment is built from its own nested table and carries url,
                        // checksum, fileName and a separate cargo table, distinct from the message
                        // cargo.
                        Attachment attachment = new Attachment(attachmentParams.OptString("url", null),
                                    attachmentParams.OptString("checksum", null),
                                    attachmentParams.OptString("fileName", null), 
                                    attachmentParams.OptTable("cargo", null));
                        String packageId = productMessage.OptString("packageId", null);
                        // The object id ties this managed object to its native counterpart, and
                        // ProductMessage.GetText later calls the native side by this id.
                        ProductMessage productMessageObject = new ProductMessage(productMessageObjectId, source, cargo, 
                            attachment, productPackageBundles, packageId);

                        productMessageStatusCallback.OnProductMessageReceive(productMessageObject);
                        break;
                }
            }

            if (munerisCallback is IVirtualStoreCallback) 
            {
                IVirtualStoreCallback virtualStoreCb = munerisCallback as IVirtualStoreCallback;
                switch (munerisUnityMessage.Method) 
                {
                    case MunerisCallbackUnityMessageMethod.OnProductPackagesQueryComplete:
					{
						// Each package is converted on its own. One that throws is logged and left
						// out, so the callback still gets the rest. For example, with three
						// entries where the second fails, the callback receives a list of two.
						List<ProductPackage> COProductPackages = new List<ProductPackage>();
						ArrayList productPackages = munerisUnityMessage.Params.OptArray("productPackages", null);
						foreach (var productPackage in productPackages)
						{
							try {
								COProductPackages.Add(VirtualStoreUnityMessageHelper.ToProductPackage(productPackage));
							} catch (Exception e) {
                                UnityEngine.Debug.LogError(e);
							}
						}
						virtualStoreCb.OnProductPackagesQueryComplete(COProductPackages);
                    	break;
					}
					case MunerisCallbackUnityMessageMethod.OnProductPackagesQueryFail:
					{
						// A failed query sends no packages, only the exception built from the
						// message.
						virtualStoreCb.OnProductPackagesQueryFail(VirtualStoreUnityMessageHelper.ExtractVirtualStoreException(munerisUnityMessage));
                    	break;
					}
                    case MunerisCallbackUnityMessageMethod.OnProductsQueryComplete:
					{
						// Products use the same per-item conversion as packages, so a bad entry is
						// logged and dropped instead of stopping the whole result.
						List<Product> COProducts = new List<Product>();
						ArrayList products = munerisUnityMessage.Params.OptArray("products", null);
						foreach (var product in products)
						{
							try {
								COProducts.Add(VirtualStoreUnityMessageHelper.ToProduct(product));
							} catch (Exception e) {
                                UnityEngine.Debug.LogError(e);
							}
						}
						virtualStoreCb.OnProductsQueryComplete(COProducts);
                        break;
					}
					case MunerisCallbackUnityMessageMethod.OnProductsQueryFail:
					{
						virtualStoreCb.OnProductPackagesQueryFail(VirtualStoreUnityMessageHelper.ExtractVirtualStoreException(munerisUnityMessage));
                    	break;
					}
                }
            }

            if (munerisCallback is ISubscriptionStatusCallback)
            {
                ISubscriptionStatusCallback subscriptionStatusCb = munerisCallback as ISubscriptionStatusCallback;
                switch(munerisUnityMessage.Method) 
                {
                    case MunerisCallbackUnityMessageMethod.OnSubscriptionCheckComplete: 
					{
						// A subscription check returns product packages, converted with the same
						// skip-and-log rule as the package query.
						List<ProductPackage> COProductPackages = new List<ProductPackage>();
						ArrayList productPackages = munerisUnityMessage.Params.OptArray("productPackages", null);
						foreach (var productPackage in productPackages)
						{
							try {
								COProductPackages.Add(VirtualStoreUnityMessageHelper.ToProductPackage(productPackage));
							} catch (Exception e) {
                                UnityEngine.Debug.LogError(e);
							}
						}
						subscriptionStatusCb.OnSubscriptionCheckComplete(COProductPackages);
                    	break;
                	}
					case MunerisCallbackUnityMessageMethod.OnSubscriptionCheckFail:
					{
						subscriptionStatusCb.onSubscriptionCheckFail(VirtualStoreUnityMessageHelper.ExtractVirtualStoreException(munerisUnityMessage));
                    	break;
					}
                }
            }
        }

        /// <summary>
        /// Each purchase helper reads the affected product package from the message through the
        /// shared helper and passes it to the callback method of the same name.
        /// </summary>
        private void OnPurchaseComplete(MunerisCallbackUnityMessage munerisUnityMessage, IPurchaseStatusCallback purchaseStatusCallback) {
            purchaseStatusCallback.OnPurchaseComplete(VirtualStoreUnityMessageHelper.ExtractProductPackage(munerisUnityMessage));
        }

        /// <summary>
        /// A failure sends both the package and the exception, so the callback knows which purchase
        /// failed and why.
        /// </summary>
        private void OnPurchaseFail(MunerisCallbackUnityMessage munerisUnityMessage, IPurchaseStatusCallback purchaseStatusCallback) {
            purchaseStatusCallback.OnPurchaseFail(VirtualStoreUnityMessageHelper.ExtractProductPackage(munerisUnityMessage), VirtualStoreUnityMessageHelper.ExtractVirtualStoreException(munerisUnityMessage));
        }

        /// <summary>
        /// A cancel sends only the package, with no exception.
        /// </summary>
        private void OnPurchaseCancel(MunerisCallbackUnityMessage munerisUnityMessage, IPurchaseStatusCallback purchaseStatusCallback) {
            purchaseStatusCallback.OnPurchaseCancel(VirtualStoreUnityMessageHelper.ExtractProductPackage(munerisUnityMessage));
        }

        /// <summary>
        /// A restore can cover several purchases, so the plural extractor passes a collection of
        /// packages instead of a single one.
        /// </summary>
        private void OnPurchaseRestoreComplete(MunerisCallbackUnityMessage munerisUnityMessage, IPurchaseStatusCallback purchaseStatusCallback) {
            purchaseStatusCallback.OnPurchaseRestoreComplete(VirtualStoreUnityMessageHelper.ExtractProductPackages(munerisUnityMessage));
        }

        /// <summary>
        /// A restore failure sends only the exception, with no package.
        /// </summary>
        private void OnPurchaseRestoreFail(MunerisCallbackUnityMessage munerisUnityMessage, IPurchaseStatusCallback purchaseStatusCallback) {
            purchaseStatusCallback.OnPurchaseRestoreFail(VirtualStoreUnityMessageHelper.ExtractVirtualStoreException(munerisUnityMessage));
        }
    }
}
