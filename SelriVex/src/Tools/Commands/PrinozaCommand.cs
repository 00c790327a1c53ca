/*
 * Describes a command made of an action, typed string parameters and key/operator/value data, and
 * reads such a command from an encrypted binary form. Deserialize reads a 16-byte header, takes
 * the AES IV from bytes 16 to 31, and decrypts everything from byte 32 onward with a key chosen by
 * the header's encryption mode. The payload holds the action byte, a name from version 2 onward,
 * the parameter list and the data list. Errors in the header or in choosing the key throw, while
 * errors during decryption or payload reading are only logged and the partly filled command is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Tools.Logger;

namespace SelriVex.Tools.Commands
{
    public class PrinozaCommand
    {
        private string _name;

        public int Version { get; set; } = 3;
        public ENCRYPTION_MODE EncryptionMode { get; set; } = ENCRYPTION_MODE.PRINOZA_KEY;
        public string Name
        {
            set { _name = value; }
        }

        public ACTION Action { get; set; }
        public ICollection<PrinozaCommandParam> Params { get; set; } = new List<PrinozaCommandParam>();
        public IList<CommandKeyOperatorValue> Data { get; set; } = null;

        /// <summary>
        /// Returns the first parameter of that type, or null when there is none.
        /// </summary>
        public string GetParam(PARAMTYPE type)
        {
            foreach (var param in Params)
            {
                if (param.Type == type)
                {
                    return param.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Overwrites the first parameter of that type or appends a new one, so commands built with
        /// SetParam hold at most one parameter per type; deserialized lists may hold duplicates,
        /// and GetParam sees only the first of them.
        /// </summary>
        public void SetParam(PARAMTYPE type, string value)
        {
            foreach (var param in Params)
            {
                if (param.Type == type)
                {
                    param.Value = value;
                    return;
                }
            }

            Params.Add(new PrinozaCommandParam {Type = type, Value = value});
        }

        /// <summary>
        /// Header layout, read little-endian: an Int32 that must equal 530, an Int32 version, then
        /// one byte of encryption mode; the remaining header bytes are not read. Input shorter than
        /// 16 bytes throws from the MemoryStream constructor.
        /// </summary>
        private static void DeserializeHeader(PrinozaCommand command, byte[] bytes)
        {
            using var dataStream = new MemoryStream(bytes, 0, 16);
            using var reader = new BinaryReader(dataStream);
            if (reader.ReadInt32() != 530)
            {
                throw new FormatException();
            }

            command.Version = reader.ReadInt32();
            // Versions up to 3 are accepted, so version 4 fails here; lower versions change what
            // the payload contains.
            if (command.Version > 3)
            {
                throw new FormatException("Command Version (" + command.Version + ") > Implementation (3)");
            }

            command.EncryptionMode = (ENCRYPTION_MODE) reader.ReadByte();
        }

        public static PrinozaCommand Deserialize(byte[] bytes, byte[] aesKey = null)
        {
            var command = new PrinozaCommand();
            DeserializeHeader(command, bytes);

            if (command.EncryptionMode == ENCRYPTION_MODE.PLAIN)
            {
                throw new FormatException("PLAIN encryption Mode not supported.");
            }

            // PRINOZA_KEY ignores any key passed in and uses the built-in one, while PRIVATE_KEY
            // needs the key supplied by the caller.
            if (command.EncryptionMode == ENCRYPTION_MODE.PRINOZA_KEY)
            {
                aesKey = AESKEY();
            }
            else if (command.EncryptionMode == ENCRYPTION_MODE.PRIVATE_KEY)
            {
                if (aesKey == null)
                {
                    throw new MissingCryptoKeyException(command.EncryptionMode);
                }
            }
            else
            {
                throw new FormatException("Unknown Encryption Mode: " + command.EncryptionMode);
            }

            // Copying the IV needs at least 32 input bytes, and like the header it sits outside
            // the try, so short input throws to the caller.
            var cryptoIv = new byte[16];
            Array.Copy(bytes, 16, cryptoIv, 0, 16);

            // Aes.Create uses its defaults, CBC with PKCS7 padding, so the payload must be
            // encrypted in that form.
            using (var aesAlg = Aes.Create())
            {
                aesAlg.Key = aesKey;
                aesAlg.IV = cryptoIv;

                try
                {
                    using var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                    using var dataStream = new MemoryStream(bytes, 32, bytes.Length - 32);
                    using var csDecrypt = new CryptoStream(dataStream, decryptor, CryptoStreamMode.Read);
                    using var reader = new BinaryReader(csDecrypt);
                    // Fields are filled in payload order; if reading fails partway, the fields
                    // already read keep their values and Data stays null.
                    command.Action = (ACTION) reader.ReadByte();
                    if (command.Version >= 2)
                    {
                        command.Name = reader.ReadString();
                    }

                    command.Params = PrinozaCommandParam.DeserializeParams(reader);

                    command.Data = DeserializeData(reader, command.Version);
                }
                catch (Exception e)
                {
                    Log.Error(LOG_CHANNEL.MISC, "QR Error:", e);
                }
            }

            return command;
        }

        private static IList<CommandKeyOperatorValue> DeserializeData(BinaryReader reader, int version)
        {
            IList<CommandKeyOperatorValue> data = new List<CommandKeyOperatorValue>();
            // A count of zero or less yields an empty list.
            int paramsCount = reader.ReadInt32();
            for (var i = 0; i < paramsCount; i++)
            {
                var key = reader.ReadString();
                var value = reader.ReadString();
                var o = OPERATOR.EQUAL;
                // Version 2 and earlier carry no operator byte, so every entry in those versions
                // compares with EQUAL.
                if (version > 2)
                    o = (OPERATOR) reader.ReadByte();

                data.Add(new CommandKeyOperatorValue(key, value, o));
            }

            return data;
        }

        /// <summary>
        /// Derives the PRINOZA_KEY key from a fixed string: the text returned by its MD5 extension
        /// is encoded as ASCII and those bytes become the AES key, so every command in this mode
        /// shares one key.
        /// </summary>
        public static byte[] AESKEY()
        {
            var password = "<QR_KEY_PASSWORD>";
            var fixedKey = password.MD5();
            var embeddedKey = System.Text.Encoding.ASCII.GetBytes(fixedKey);
            return embeddedKey;
        }
    }
}
