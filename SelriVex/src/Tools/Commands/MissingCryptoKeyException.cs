/*
 * Raised when a command's encryption mode needs a caller-supplied AES key but none was given; the
 * mode is kept with the exception.
 */
using System;

namespace SelriVex.Tools.Commands
{
    [Serializable]
    public class MissingCryptoKeyException : CommandParserException
    {
        private readonly ENCRYPTION_MODE _encryptionMode;

        public MissingCryptoKeyException(ENCRYPTION_MODE encryptionMode) : base("Missing crypto key.")
        {
            _encryptionMode = encryptionMode;
        }
    }
}
