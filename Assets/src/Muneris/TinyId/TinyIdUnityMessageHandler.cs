using System;
using Wondermarket;

namespace Muneris.TinyId {
    /// <summary>
    /// Message handler for TinyId Unity bridging messages.
    /// E.g. when native calls Unity, this class will handle them.
    /// </summary>
    public class TinyIdUnityMessageHandler : IMunerisCallbackUnityMessageHandler {

        /// <summary>
        /// Convert a string to a <see cref="TinyIdException"/> object
        /// </summary>
        /// <param name="message">The message to be converted to a <see cref="TinyIdException"/> </param>
        /// <returns>A <see cref="TinyIdException"/> instance</returns>
        public static TinyIdException ToException(string message) {
            // A null message yields null rather than an exception with empty text, so callbacks
            // receive null as the error argument on success.
            TinyIdException tinyIdException = null;
            if (message != null) {
                tinyIdException = new TinyIdException(message);
            }
            return tinyIdException;
        }

        /// <seealso cref="IMunerisCallbackUnityMessageHandler"/>
	    public void HandleMessage(MunerisCallbackUnityMessage munerisUnityMessage, IMunerisCallback munerisCallback) {
            
            // Callbacks of any other type are ignored and the message is dropped without notice.
            if (munerisCallback is ITinyIdCallback) {
                ITinyIdCallback tinyIdCb = munerisCallback as ITinyIdCallback;

                // Both fields are read before dispatch because both TinyId callbacks take the same
                // pair; null is the fallback for an absent key.
                string tinyId = munerisUnityMessage.Params.OptString("tinyId", null);
                String tinyIdExceptionMessage = munerisUnityMessage.Params.OptString("tinyIdException", null);
                TinyIdException tinyIdException = ToException(tinyIdExceptionMessage);

                // Methods other than the two TinyId ones reach no callback.
                switch (munerisUnityMessage.Method) {
                case MunerisCallbackUnityMessageMethod.OnTinyIdCreate:
                        tinyIdCb.OnTinyIdCreate(tinyId, tinyIdException);
				        break;
                case MunerisCallbackUnityMessageMethod.OnTinyIdFind:
                        tinyIdCb.OnTinyIdFind(tinyId, tinyIdException);
				        break;
                }
            } 
        }
        
    }
}
