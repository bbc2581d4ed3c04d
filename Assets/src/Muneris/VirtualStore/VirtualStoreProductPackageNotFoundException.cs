using System;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// Thrown when the virtual product package cannot be found.<para />
    /// This exception will occur when <see cref="VirtualStoreExceptionCode.VirtualStoreProductPackageNotFound"/> occurs.
    /// </summary>
    public class VirtualStoreProductPackageNotFoundException : VirtualStoreException 
    {
        /// <summary>
        /// Only the message is carried. The type alone marks a missing product package.
        /// </summary>
        public VirtualStoreProductPackageNotFoundException(String msg) : base(msg) { }
    }
}
