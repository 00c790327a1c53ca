using System;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.DAO;

namespace SelriVex.Tools.Commands
{
    public static class LegacyParser
    {
        public static bool IsLegacyFormat(string data)
        {
            if (data.StartsWith("http://PRINOZA#"))
            {
                return true;
            }

            if (data.StartsWith("https://PRINOZA#"))
            {
                return true;
            }

            if (data.StartsWith("PRINOZA#"))
            {
                return true;
            }

            return false;
        }
        
        public static PrinozaCommand Parse(EcmContext context, string data)
        {
            PrinozaCommand command = new PrinozaCommand();
            if (data.StartsWith("http://"))
            {
                data = data.Substring(7);
            }

            if (data.StartsWith("https://"))
            {
                data = data.Substring(8);
            }
            
            if (!data.StartsWith("PRINOZA#"))
            {
                throw new FormatException();
            }
            
            // Runs of ### collapse to a single separator before splitting, so PRINOZA###OPEN###
            // parses the same as PRINOZA#OPEN#.
            data = data.Replace("###", "#");

            if (data.StartsWith("PRINOZA#OPEN#"))
            {
                command.Action = ACTION.NAVIGATE_ENTRY;
                data = data.Replace("PRINOZA#OPEN#", "");
                var chunks = data.Split('#');
                // The first segment names the target; for example, PRINOZA#OPEN#42#nr="7" gives
                // index "42", key "nr" and value "7".
                var index = chunks[0];
                var maskId = 0L;
                long.TryParse(index, out maskId);

                // A segment that is not a number, or not positive, is looked up as a mask name,
                // then as an index definition name whose mask is found by ecmIndexId; if neither
                // matches, maskId keeps its parsed value, which is 0 when the text was not a
                // number.
                if (maskId <= 0)
                {
                    var mask = EcmControl<EcmClientMaskDao, EcmClientMask>.QueryByName(context, index);
                    if (mask == null)
                    {
                        var ddc = EcmControl<EcmIndexDefinitionDao, EcmIndexDefinition>.QueryByName(context, index);
                        if (ddc != null)
                        {
                            mask = EcmControl<EcmClientMaskDao, EcmClientMask>.QuerySingleBy(context, "ecmIndexId", ddc.remoteId);
                        }
                    }

                    if (mask != null)
                    {
                        maskId = mask.remoteId;
                    }
                }

                command.SetParam(PARAMTYPE.INDEX_MASK_ID, maskId.ToString());

                var queryParams = chunks.Length > 1 ? chunks[1] : "";
                // Only the first key=value pair is used, since the loop breaks after it; a first
                // pair without '=' ends the loop with no key set. The key is lower-cased and
                // double quotes are removed from the value.
                foreach (var param in queryParams.Split(';'))
                {
                    var keyvalue = param.Split('=');
                    if (keyvalue.Length < 2)
                    {
                        break;
                    }

                    var key = keyvalue[0].ToLower();
                    var value = keyvalue[1];
                    value = value.Replace("\"", "");

                    command.SetParam(PARAMTYPE.KEY_FIELD, key);
                    command.SetParam(PARAMTYPE.KEY_VALUE, value);
                    break;
                }
            }
            else if (data.StartsWith("PRINOZA#LOGIN") || data.StartsWith("PRINOZA#SYNC"))
            {
                command.Action = ACTION.ADD_CONTEXT;
                // Rewriting #USERNAME and #PASSWORD folds those segments into the third chunk's
                // ';' list, so PRINOZA#LOGIN#url=x#USERNAME=u#PASSWORD=p yields the chunk
                // url=x;username=u;password=p.
                data = data.Replace("#USERNAME", ";username");
                data = data.Replace("#PASSWORD", ";password");
                var chunks = data.Split('#');
                var resolver = chunks[0];
                var mode = chunks[1];
                // Expects at least three '#' segments and an '=' in every ';' item; otherwise the
                // indexing throws IndexOutOfRangeException.
                foreach (var chunk in chunks[2].Split(';'))
                {
                    var pair = chunk.Split('=');
                    var key = pair[0].ToLower();
                    // Only the text between the first and second '=' is taken as the value; keys
                    // that are not recognised are ignored.
                    var value = pair[1];
                    if (key.Equals("url", StringComparison.InvariantCultureIgnoreCase))
                    {
                        command.SetParam(PARAMTYPE.WS_URL, value);
                    }
                    else if (key.Equals("user", StringComparison.InvariantCultureIgnoreCase) || key.Equals("username", StringComparison.InvariantCultureIgnoreCase))
                    {
                        command.SetParam(PARAMTYPE.LOGIN, value);
                    }
                    else if (key.Equals("password", StringComparison.InvariantCultureIgnoreCase) || key.Equals("passwort", StringComparison.InvariantCultureIgnoreCase))
                    {
                        command.SetParam(PARAMTYPE.PASSWORD, value);
                    }
                }
            }

            return command;
        }
    }
}
