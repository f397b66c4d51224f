/*
 * Puts encrypted text into a clone of each event and passes the clone on instead of the original.
 * The message is first combined with its arguments through string.Format, so the encrypted message
 * holds the full text. Each argument is then replaced by the encryption of its ToString text.
 */
using Welsarex.Core.Diagnostics.Events;
using Welsarex.Core.Cryptography;

namespace Welsarex.Core.Diagnostics.Loggers
{
    public class EncrypterBlock : LoggerBlock
    {
        private SimpleEncrypter encrypter;

        public EncrypterBlock(byte[] key = null, byte[] initialisationVector = null, ICryptoStreamProvider cryptoStreamProvider = null)
        {
            encrypter = new SimpleEncrypter(key, initialisationVector, cryptoStreamProvider);
        }

        protected override ILogEvent ProcessEvent(ILogEvent logEvent)
        {
            var newEvent = logEvent.Clone();

            // Example: a message of "x={0}" with arguments [5] is encrypted as "x=5", and the
            // argument list becomes the encryption of "5". With no arguments, the message is
            // encrypted as it is.
            var messageFormatted = newEvent.EventArgs == null || newEvent.EventArgs.Count == 0 ? newEvent.Message : string.Format(newEvent.Message, newEvent.EventArgs.ToArray());

            newEvent.Message = encrypter.Encrypt(messageFormatted);

            if (newEvent.EventArgs != null)
                for(var i=0; i<newEvent.EventArgs.Count; i++)
                    newEvent.EventArgs[i] = encrypter.Encrypt(newEvent.EventArgs[i].ToString());

            return newEvent;
        }
    }
}
