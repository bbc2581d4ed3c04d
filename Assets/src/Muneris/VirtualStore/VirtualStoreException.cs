using System;

namespace Muneris.VirtualStore
{
    /// <summary>
    /// Thrown when an error has occured in places that uses a <see cref="VirtualStoreExceptionCode"/>
    /// </summary>
    public class VirtualStoreException : MunerisException
    {
        /// <summary>
        /// Carries only message text. The kind of failure is conveyed by which subclass is thrown.
        /// </summary>
        public VirtualStoreException(String str) : base(str)  { }
    }
}
