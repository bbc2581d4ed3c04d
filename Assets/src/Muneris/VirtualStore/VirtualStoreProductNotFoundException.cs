using System;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// Thrown when the virtual product cannot be found.<para />
    /// This exception will occur when <see cref="VirtualStoreExceptionCode.VirtualStoreProductNotFound"/> occurs.
    /// </summary>
    public class VirtualStoreProductNotFoundException : VirtualStoreException 
    {
        /// <summary>
        /// Only the message is carried. The type alone marks a missing product.
        /// </summary>
        public VirtualStoreProductNotFoundException(String msg) : base(msg) { }
    }
}
