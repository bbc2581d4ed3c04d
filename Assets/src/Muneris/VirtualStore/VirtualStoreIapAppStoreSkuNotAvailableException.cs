using System;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// Thrown when the linked item was unavailable due to a temporary invalidation or when a non-existent product attempts to be accessed.<para />
    /// This exception will occur when <see cref="VirtualStoreExceptionCode.IapAppStoreSkuNotAvailable"/> occurs.
    /// </summary>
    public class VirtualStoreIapAppStoreSkuNotAvailableException : VirtualStoreException
    {
        /// <summary>
        /// Adds no data to the base type. The subclass itself identifies the unavailable SKU case.
        /// </summary>
        public VirtualStoreIapAppStoreSkuNotAvailableException(String msg) : base(msg) { }
    }
}
