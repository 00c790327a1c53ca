/*
 * Checks the two command formats. A binary command is built by hand, encrypted with AES and
 * decoded with and without the key. Text codes are checked for recognition and for parsing into
 * actions and parameters.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using SelriVex.Tools.Commands;
using Xunit;

namespace Enterprise.Tests
{
    public class CommandParserTests
    {
        [Fact]
        public void DeserializeDecryptsPrivateKeyCommand()
        {
            // 32 bytes, the values 1 to 32, so the key is an AES-256 key.
            var key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();

            // A MemoryStream over a 16-byte array has a fixed length of 16. The writes fill the
            // first 9 bytes (two 4-byte ints and a mode byte). The last 7 stay zero, and ToArray
            // still returns all 16.
            var header = new MemoryStream(new byte[16]);
            using (var w = new BinaryWriter(header))
            {
                w.Write(530);
                w.Write(3);
                w.Write((byte)ENCRYPTION_MODE.PRIVATE_KEY);
            }

            // Payload layout as written here: action byte, title, parameter count 2, then type
            // byte and value for each parameter, then data count 1, then key, value and operator
            // byte. BinaryWriter writes strings length-prefixed.
            var payload = new MemoryStream();
            using (var w = new BinaryWriter(payload))
            {
                w.Write((byte)ACTION.NAVIGATE_ENTRY);
                w.Write("Open order");
                w.Write(2);
                w.Write((byte)PARAMTYPE.INDEX_MASK_ID);
                w.Write("42");
                w.Write((byte)PARAMTYPE.ELEMENT_ID);
                w.Write("E-1");
                w.Write(1);
                w.Write("ORDERNO");
                w.Write("A-7");
                w.Write((byte)OPERATOR.LIKE);
            }

            // Aes.Create makes a random IV. The message is the 16-byte header, then that IV, then
            // the CBC ciphertext with the default PKCS7 padding.
            using var aes = Aes.Create();
            aes.Key = key;
            var bytes = header.ToArray().Concat(aes.IV).Concat(aes.EncryptCbc(payload.ToArray(), aes.IV)).ToArray();

            var command = PrinozaCommand.Deserialize(bytes, key);

            Assert.Equal(ACTION.NAVIGATE_ENTRY, command.Action);
            Assert.Equal("42", command.GetParam(PARAMTYPE.INDEX_MASK_ID));
            Assert.Equal("E-1", command.GetParam(PARAMTYPE.ELEMENT_ID));
            var data = Assert.Single(command.Data);
            Assert.Equal(("ORDERNO", "A-7", OPERATOR.LIKE), (data.Key, data.Value, data.Operator));
            // The same bytes without a key throw MissingCryptoKeyException.
            Assert.Throws<MissingCryptoKeyException>(() => PrinozaCommand.Deserialize(bytes));
        }

        [Fact]
        public void LegacyParserReadsOpenAndLoginCodes()
        {
            Assert.True(LegacyParser.IsLegacyFormat("https://PRINOZA#OPEN#42"));
            // The marker must come right after the scheme. The same code behind a real host and
            // path is not a legacy code.
            Assert.False(LegacyParser.IsLegacyFormat("https://example.com/PRINOZA#OPEN#42"));

            // A numeric mask id needs no lookup, so no context is required.
            var open = LegacyParser.Parse(null, "http://PRINOZA#OPEN#42#ORDERNO=\"A-7\"");
            Assert.Equal(ACTION.NAVIGATE_ENTRY, open.Action);
            Assert.Equal("42", open.GetParam(PARAMTYPE.INDEX_MASK_ID));
            // The key field comes back lowercased, and the value comes back without its quotes.
            Assert.Equal("orderno", open.GetParam(PARAMTYPE.KEY_FIELD));
            Assert.Equal("A-7", open.GetParam(PARAMTYPE.KEY_VALUE));

            // A login code needs no scheme. The URL and the user share one segment split by ';',
            // and the password has its own segment.
            var login = LegacyParser.Parse(null, "PRINOZA#LOGIN#url=https://ecm.example/ws;user=max#PASSWORD=secret");
            Assert.Equal(ACTION.ADD_CONTEXT, login.Action);
            Assert.Equal("https://ecm.example/ws", login.GetParam(PARAMTYPE.WS_URL));
            Assert.Equal("max", login.GetParam(PARAMTYPE.LOGIN));
            Assert.Equal("secret", login.GetParam(PARAMTYPE.PASSWORD));
        }
    }
}
