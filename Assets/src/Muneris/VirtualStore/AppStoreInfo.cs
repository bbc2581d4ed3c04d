using System;
using System.Linq;
using UnityEngine;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// Represents app store information about an external purchasable asset. Only includes information available from the App Marketplace.
    /// </summary>
    public class AppStoreInfo : BridgedObject
    {
         /// <summary>
         /// The '$' is the JVM binary name of a nested class, which is the form the Java class
         /// lookup expects.
         /// </summary>
         public const string AppStoreInfoBridgeClass = "muneris.unity.androidbridge.virtualstore.VirtualStoreBridge$AppStoreInfo";

         /// <summary>
         /// Initializes a new instance of the <see cref="Muneris.VirtualStore.AppStoreInfo"/> class.
         /// </summary>
         /// <param name="objectId">Object identifier.</param>
         public AppStoreInfo(String objectId):base(objectId){}

         /// <summary>
         /// Gets the value in localized currency format of a purchasable asset.
         /// </summary>
         /// <value>The value in localized currency format of a purchasable asset.</value>
         public String LocalPriceWithCurrency {
            get
		    {
                // The price is fetched from the native side on every read and never cached here,
                // so each access, including ToString, crosses the Java bridge.
                return ReferenceManager.INSTANCE.GetAndroidJavaClass(AppStoreInfoBridgeClass).CallStatic<String>("getPriceWithCurrency", new object[] { ObjectId });
            }
         }        

         /// <seealso cref="object"/>
         public override String ToString()
         {
            return String.Format("[AppStoreInfo: LocalPriceWithCurrency={0}]", LocalPriceWithCurrency);
         }
    } 
}
