/*
 * Holds one typed string parameter of a command, and reads the parameter list from a decrypted
 * command payload.
 */
using System.Collections.Generic;
using System.IO;

namespace SelriVex.Tools.Commands
{
    public class PrinozaCommandParam
    {
        public PARAMTYPE Type { get; set; }
        public string Value { get; set; }

        public static List<PrinozaCommandParam> DeserializeParams(BinaryReader reader)
        {
            var result = new List<PrinozaCommandParam>();
            // Layout: an Int32 count, then for each parameter a type byte and a BinaryReader
            // length-prefixed string; a count of zero or less yields an empty list.
            var paramsCount = reader.ReadInt32();
            for (var i = 0; i < paramsCount; i++)
            {
                var param = new PrinozaCommandParam();
                param.Type = (PARAMTYPE)reader.ReadByte();
                param.Value = reader.ReadString();
                result.Add(param);
            }
            return result;
        }

    }
}
