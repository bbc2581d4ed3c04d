using System;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// Thrown when the supplied package id is invalid.<para />
    /// This exception will occur when <see cref="VirtualStoreExceptionCode.VirtualStoreIapPackageIdNotAvailableException"/> occurs.
    /// </summary>
    public class VirtualStoreIapPackageIdNotAvailableException : VirtualStoreException 
    {
        /// <summary>
        /// Only the message is carried. The type alone marks an unavailable package id.
        /// </summary>
        public VirtualStoreIapPackageIdNotAvailableException(String msg) : base(msg) { }
    }
}
