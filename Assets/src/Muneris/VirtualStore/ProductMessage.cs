using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Wondermarket;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// A message that can be sent to the store and optionally provides reward to the user at a later date.
    /// </summary>
    public class ProductMessage : Message
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Muneris.VirtualStore.ProductMessage"/> class.
        /// </summary>
        /// <param name="objectId">Native object identifier.</param>
        /// <param name="source">The source that generated the product message.</param>
        /// <param name="cargo">Message cargo to include up to 4096 bytes.</param>
        /// <param name="attachment">Native object attachment to be provided to the user upon receival.</param>
        /// <param name="productPackageBundles">List of product packages to purchase.</param>
        /// <param name="packageId">Package Identifier</param>
        public ProductMessage(string objectId, string source, Hashtable cargo, Attachment attachment, List<ProductPackageBundle> productPackageBundles, string packageId) 
            : base(objectId, source, cargo, attachment)
        {
            // The list is kept by reference, not copied, and exposed as IList, so later changes by
            // the caller show through.
            ProductPackageBundles = productPackageBundles;
            PackageId = packageId;
        }

        /// <summary>
        /// Gets the Product packages that makes up the product message along with its quantity.
        /// </summary>
        public IList<ProductPackageBundle> ProductPackageBundles { get; private set; }

        /// <summary>
        /// Gets the package identifier of the purchased product message.
        /// </summary>
        public String PackageId { get; private set; }

        /// <summary>
        /// Returns the localized message text in plain string.
        /// </summary>
        /// <param name="defaultString">Default string if the message if null</param>
        /// <returns>Localized message text</returns>
        public String GetText(String defaultString) {
            // The text is not stored here. Each call asks the native object, which also receives
            // defaultString.
            return ReferenceManager.INSTANCE.GetNativeObject(ObjectId).Call<String>("getText", new object[] { defaultString });
        }

        /// <seealso cref="object"/>
        public override String ToString()
        {
            // ProductPackageBundles must be non-null here, or Select throws. GetText makes a
            // native call, so ToString crosses the bridge.
            return "[ProductMessage: ProductPackageBundle=" + string.Join(",",ProductPackageBundles.Select(p => p.ToString()).ToArray()) + "]\nText = " + GetText("No Text") 
                + " ,PackageId = " + PackageId + "\n  [base]" + base.ToString();

        }
    }
}
