using System;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// Thrown when external restoration is not permitted.<para />
    /// This exception will occur when <see cref="VirtualStoreExceptionCode.VirtualStoreIapRestoreException"/> occurs.
    /// </summary>
    public class VirtualStoreIapRestoreException : VirtualStoreException 
    {
        /// <summary>
        /// Only the message is carried. The type alone marks a failed restore.
        /// </summary>
        public VirtualStoreIapRestoreException(String msg) : base(msg) { }
    }
}
