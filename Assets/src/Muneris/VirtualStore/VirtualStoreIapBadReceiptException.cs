using System;
namespace Muneris.VirtualStore
{
    /// <summary>
    /// Thrown when the receipt identified is invalid.<para />
    /// This exception will occur when <see cref="VirtualStoreExceptionCode.VirtualStoreIapBadReceiptException"/> occurs.
    /// </summary>
    public class VirtualStoreIapBadReceiptException : VirtualStoreException 
    {
        /// <summary>
        /// Only the message is carried. The type alone marks a bad receipt.
        /// </summary>
        public VirtualStoreIapBadReceiptException(String msg) : base(msg) { }
    }
}
