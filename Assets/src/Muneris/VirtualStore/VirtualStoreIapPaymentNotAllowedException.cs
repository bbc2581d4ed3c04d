using System;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// Thrown when external purchase is not permitted.<para />
    /// This exception will occur when <see cref="VirtualStoreExceptionCode.VirtualStoreIapPaymentNotAllowedException"/> occurs.
    /// </summary>
    public class VirtualStoreIapPaymentNotAllowedException : VirtualStoreException 
    {
        /// <summary>
        /// Only the message is carried. The type alone marks a disallowed payment.
        /// </summary>
        public VirtualStoreIapPaymentNotAllowedException(String msg) : base(msg) { }
    }
}
