/*
 * Builds vCard 3.0 text from a record's fields, using a caller-supplied list of mapping objects
 * that each name a field key and the vCard property or component it fills. GenerateVCard first
 * validates the list with CheckMapping and returns null if that fails. Otherwise it reads every
 * mapped field through IFieldDataProvider, merges name, address and geo parts that share an
 * elementId into one element each, and wraps every simple property mapping in its own element. The
 * resulting VElement objects are joined in a fixed property order, and GenerateVCardText writes
 * each representation as a line between BEGIN and END. Calls share no mutable state; the gender
 * word lists are static and are only read.
 */
namespace SelriVex.Tools
{

    using System.Collections.Generic;
    using System.Linq;
    using SelriVex.Tools.Logger;
    using System;

    public partial class VCardSolver {

        /// <summary>
        /// Written into TYPE parameters by its enum name through ToString, so HOME produces
        /// TYPE=HOME for addresses, phones, emails and URLs.
        /// </summary>
        public enum VLocalisationType {
            HOME,
            WORK
        }

        #region VMapping
        /// <summary>
        /// Base of every mapping from an entry's field to a part of the vCard.
        /// </summary>
        public abstract class VMapping {
        }
        /// <summary>
        /// An element renders the text of its vCard property without a trailing newline, because
        /// GenerateVCardText appends the line break after every representation. The name element
        /// packs two lines into one string.
        /// </summary>
        public interface VElement {
            string representation { get; }
        }
        /// <summary>
        /// GenerateVCard gathers the name parts that share an elementId into a single N/FN pair.
        /// Grouping happens only among name mappings, so an address or geo mapping with the same
        /// number is not linked to the name.
        /// </summary>
        public abstract class VNameMapping: VMapping {
            public int elementId { get; }
            public string access;
            public VNameMapping(string access, int vElementId) {
                this.access = access;
                this.elementId = vElementId;
            }
            /// <summary>
            /// Looks the field up by access with the Unknown change flag and an empty default, then
            /// casts with as string. A field whose value is not a string therefore yields null
            /// instead of throwing. The address, string, geo and phone mappings repeat this same
            /// lookup.
            /// </summary>
            public string GetAttribute(SelriVex.Storage.IFieldDataProvider currentHolder) {

                return currentHolder[access, SelriVex.Storage.Entry.FieldChangedFlag.Unknown, ""] as string;
            }
        }

        /// <summary>
        /// The five sealed name subclasses add nothing but their type. GenerateVCard tells the N
        /// components apart with is-checks, so a new component needs a new subclass plus matching
        /// handling there and in NFN.
        /// </summary>
        public sealed class N_name_m : VNameMapping {
            public N_name_m(string access, int vElementId) : base(access, vElementId) {}
        }
        public sealed class N_firstname_m : VNameMapping {
            public N_firstname_m(string access, int vElementId) : base(access, vElementId) {}
        }
        public sealed class N_additionalname_m : VNameMapping {
            public N_additionalname_m(string access, int vElementId) : base(access, vElementId) {}
        }
        public sealed class N_nameprefix_m : VNameMapping {
            public N_nameprefix_m(string access, int vElementId) : base(access, vElementId) {}
        }
        public sealed class N_namesuffix_m : VNameMapping {
            public N_namesuffix_m(string access, int vElementId) : base(access, vElementId) {}
        }

        /// <summary>
        /// Address parts with the same elementId form one ADR line. CheckMapping rejects a group
        /// that holds two mappings of the same part, and the first part with a non-null type
        /// supplies the group's TYPE.
        /// </summary>
        public abstract class VAdressMapping: VMapping {
            public int elementId { get; }
            public string access;
            /// <summary>
            /// Optional. A null here does not override a TYPE set on another part of the same
            /// group.
            /// </summary>
            public VLocalisationType? type;

            public VAdressMapping(string access, int vElementId, VLocalisationType? type = null) {
                this.access = access;
                this.elementId = vElementId;
                this.type = type;
            }
            public string GetAttribute(SelriVex.Storage.IFieldDataProvider currentHolder) {

                return currentHolder[access, SelriVex.Storage.Entry.FieldChangedFlag.Unknown, ""] as string;
            }
        }

        public sealed class ADR_postbox_m : VAdressMapping {
            public ADR_postbox_m(string access, int vElementId, VLocalisationType? type) : base(access, vElementId, type) {
            }
        }
        public sealed class ADR_extension_m : VAdressMapping {
            public ADR_extension_m(string access, int vElementId, VLocalisationType? type) : base(access, vElementId, type) {
            }
        }
        public sealed class ADR_street_m : VAdressMapping {
            public ADR_street_m(string access, int vElementId, VLocalisationType? type) : base(access, vElementId, type) {
            }
        }
        public sealed class ADR_city_m : VAdressMapping {
            public ADR_city_m(string access, int vElementId, VLocalisationType? type) : base(access, vElementId, type) {
            }
        }
        public sealed class ADR_region_m : VAdressMapping {
            public ADR_region_m(string access, int vElementId, VLocalisationType? type) : base(access, vElementId, type) {
            }
        }
        public sealed class ADR_postal_m : VAdressMapping {
            public ADR_postal_m(string access, int vElementId, VLocalisationType? type) : base(access, vElementId, type) {
            }
        }
        public sealed class ADR_country_m : VAdressMapping {
            public ADR_country_m(string access, int vElementId, VLocalisationType? type) : base(access, vElementId, type) {
            }
        }

        /// <summary>
        /// Base for properties that read one field and produce one line each. GenerateVCard never
        /// groups these, so two BDAY_m mappings produce two BDAY lines.
        /// </summary>
        public abstract class VStringMapping : VMapping {
            public string access;
            public VStringMapping(string access) {
                this.access = access;
            }
            public string GetAttribute(SelriVex.Storage.IFieldDataProvider currentHolder) {

                return currentHolder[access, SelriVex.Storage.Entry.FieldChangedFlag.Unknown, ""] as string;
            }
        }

        public sealed class BDAY_m : VStringMapping {
            public BDAY_m(string access) : base(access) { }
        }
        public sealed class GENDER_m : VStringMapping {
            public GENDER_m(string access) : base(access) { }
        }
        public sealed class TITLE_m : VStringMapping {
            public TITLE_m(string access) : base(access) { }
        }
        public sealed class ROLE_m : VStringMapping {
            public ROLE_m(string access) : base(access) { }
        }
        public sealed class ORG_m : VStringMapping {
            public ORG_m(string access) : base(access) { }
        }
        /// <summary>
        /// Latitude and longitude mappings with the same elementId pair up into one GEO line.
        /// CheckMapping requires exactly one of each per group.
        /// </summary>
        public abstract class VGeoMapping : VMapping {
            public int elementId { get; }
            public string access;

            public VGeoMapping(string access, int vElementId) {
                this.access = access;
                this.elementId = vElementId;
            }
            public string GetAttribute(SelriVex.Storage.IFieldDataProvider currentHolder) {

                return currentHolder[access, SelriVex.Storage.Entry.FieldChangedFlag.Unknown, ""] as string;
            }
        }
        public sealed class GEO_longitude_m : VGeoMapping {
            public GEO_longitude_m(string access, int vElementId) : base(access, vElementId) { }
        }
        public sealed class GEO_latitude_m : VGeoMapping {
            public GEO_latitude_m(string access, int vElementId) : base(access, vElementId) { }
        }

        /// <summary>
        /// Derives from VMapping directly rather than from VStringMapping, but reads its field the
        /// same way. It also carries the optional home/work type and the cell/fax kind, both copied
        /// onto the TEL element.
        /// </summary>
        public sealed class TEL_m : VMapping {
            public string access;
            public VLocalisationType? type;
            public TEL.SpecificType? specificType;

            public TEL_m(string access, VLocalisationType? type, TEL.SpecificType? spec_type) {
                this.access = access;
                this.type = type;
                this.specificType = spec_type;
            }
            public string GetAttribute(SelriVex.Storage.IFieldDataProvider currentHolder) {

                return currentHolder[access, SelriVex.Storage.Entry.FieldChangedFlag.Unknown, ""] as string;
            }
        }
        /// <summary>
        /// Adds only the optional home/work type to the plain string mapping; URL_m below has the
        /// same shape.
        /// </summary>
        public sealed class EMAIL_m : VStringMapping {
            public VLocalisationType? type;
            public EMAIL_m(string access, VLocalisationType? type) : base(access) {
                this.type = type;
            }
        }
        public sealed class URL_m : VStringMapping {
            public VLocalisationType? type;
            public URL_m(string access, VLocalisationType? type) : base(access) {
                this.type = type;
            }
        }
        #endregion

        #region Tag types
        /// <summary>
        /// Holds every value of each name component for one name group. The arrays may be empty,
        /// and entries may be null when a field was missing or not a string.
        /// </summary>
        private class NFN : VElement {
            string[] names;
            string[] firstnames;
            string[] additionalnames;
            string[] nameprefixs;
            string[] namesuffixs;
            public NFN(string[] names, string[] firstnames, string[] additionalnames, string[] nameprefixs, string[] namesuffixs) {
                this.names = names;
                this.firstnames = firstnames;
                this.additionalnames = additionalnames;
                this.nameprefixs = nameprefixs;
                this.namesuffixs = namesuffixs;
            }

            /// <summary>
            /// Joins the values with the separator. Null or empty input gives "", a single value is
            /// returned unchanged, and more values are chained, so {"Anna","Marie"} with ',' gives
            /// "Anna,Marie".
            /// </summary>
            public string ToVCardRep(string[] input, char seperator) {
                if (input == null || !input.Any()) return "";
                if (input.Count() == 1) return input.First();
                return input.Aggregate((t, n) => t + seperator + n);

            }
            public string representation {

                get {
                    // The N line lists the family, given, additional, prefix and suffix components
                    // separated by semicolons, with the values inside each component comma-joined.
                    // The FN line reorders them as prefix, given, additional, family, suffix,
                    // joined by spaces. Example: names {"Berg"}, firstnames {"Anna"} and the rest
                    // empty give N:Berg;Anna;;; as the first line.
                    return $"N:{ToVCardRep(names, ',')};{ToVCardRep(firstnames, ',')};{ToVCardRep(additionalnames, ',')};{ToVCardRep(nameprefixs, ',')};{ToVCardRep(namesuffixs, ',')}\nFN:{ToVCardRep(nameprefixs, ' ')} {ToVCardRep(firstnames, ' ')} {ToVCardRep(additionalnames, ' ')} {ToVCardRep(names, ' ')} {ToVCardRep(namesuffixs, ' ')}";
                }
            }
        }
        /// <summary>
        /// The date is written exactly as read from the field, with no parsing or format check.
        /// </summary>
        private class BDAY: VElement {
            public string date { get; set; }
            public string representation {
                get {
                    return $"BDAY:{date}";
                }
            }
        }

        private class GENDER : VElement {

            public string content { get; set; }
            public string representation {
                get {

                    // Matching uses the lowercased text, but the fallback keeps the original
                    // casing. A null content stays null, matches no list and prints GENDER: with
                    // nothing after it.
                    var sanitized = content?.ToLower();
                    var result = content;
                    // Lists are tried in the order male, female, other, none, unknown, and the
                    // first hit wins. Example: "Weiblich" lowercases to "weiblich", is found in
                    // FemaleList and gives GENDER:F. "Female " with a trailing space matches
                    // nothing and is written unchanged.
                    if (MaleList.Contains(sanitized)) result = "M";
                    else if (FemaleList.Contains(sanitized)) result = "F";
                    else if (OtherList.Contains(sanitized)) result = "O";
                    else if (NoneList.Contains(sanitized)) result = "N";
                    else if (UnknownList.Contains(sanitized)) result = "U";

                    return $"GENDER:{result}";
                }
            }

            /// <summary>
            /// Each list accepts single letters, with "w" also meaning female. No entry appears in
            /// two lists, so the order of the checks never changes a result.
            /// </summary>
            private static string[] MaleList = new[] { "männlich", "mann", "male", "man", "m" };
            private static string[] FemaleList = new[] { "weiblich", "frau", "female", "woman", "f", "w" };
            private static string[] OtherList = new[] { "divers", "sonstige", "anders", "diverse", "trans", "transgender", "other", "o" };
            private static string[] NoneList = new[] { "nichts", "keins", "none", "n" };
            private static string[] UnknownList = new[] { "unbekannt", "nicht bekannt", "unknown", "u" };


        }
        /// <summary>
        /// GenerateVCard presets every missing part to "", so all seven semicolon-separated slots
        /// always appear.
        /// </summary>
        private class ADR : VElement {
            public string postbox { get; set; }
            public string ADRExtension { get; set; }
            public string street { get; set; }
            public string city { get; set; }
            public string region { get; set; }
            public string postal { get; set; }
            public string country { get; set; }

            public VLocalisationType? type { get; set; }
            public string representation {
                get {
                    // Example: type WORK, street "Hauptstr. 1", city "Bonn" and all other parts
                    // empty give ADR;TYPE=WORK:;;Hauptstr. 1;Bonn;;;
                    return $"ADR;{(type.HasValue ? $"TYPE={type.ToString()}" : "")}:{postbox};{ADRExtension};{street};{city};{region};{postal};{country}";
                }
            }

        }

        /// <summary>
        /// Public because TEL_m refers to its nested SpecificType.
        /// </summary>
        public class TEL : VElement {
            public string content { get; set; }
            public VLocalisationType? type { get; set; }
            public SpecificType? specType { get; set; }

            public enum SpecificType {
                CELL,
                FAX
            }
            public string representation {
                get {
                    // Both kinds of type are written as separate TYPE parameters. Example: type
                    // HOME, specType CELL and content "0123" give TEL;TYPE=HOME;TYPE=CELL:0123.
                    return $"TEL;{(type.HasValue ? $"TYPE={type.ToString()}" : "")}{(specType.HasValue ? $";TYPE={specType.Value.ToString()}" : "")}:{content}";
                }
            }
        }
        public class EMAIL : VElement {
            public string content { get; set; }
            public VLocalisationType? type { get; set; }

            public string representation {
                get {
                    return $"EMAIL;{(type.HasValue ? $"TYPE={type.ToString()}" : "")}:{content}";
                }
            }
        }

        /// <summary>
        /// TITLE, ROLE and ORG each write their content unchanged after the property name.
        /// </summary>
        public sealed class TITLE : VElement {
            public string content { get; set; }

            public string representation {
                get {
                    return $"TITLE:{content}";
                }
            }
        }
        public sealed class ROLE : VElement {
            public string content { get; set; }

            public string representation {
                get {
                    return $"ROLE:{content}";
                }
            }
        }
        public sealed class ORG : VElement {
            public string content { get; set; }

            public string representation {
                get {
                    return $"ORG:{content}";
                }
            }
        }
        public sealed class URL : VElement {
            public string content { get; set; }
            public VLocalisationType? type { get; set; }

            public string representation {
                get {
                    // Same layout as EMAIL. Example: type HOME and content "x.de" give
                    // URL;TYPE=HOME:x.de.
                    return $"URL;{(type.HasValue ? $"TYPE={type.ToString()}" : "")}:{content}";
                }
            }
        }

        public sealed class GEO : VElement {

            public string Latitude { get; set; }
            public string Longitude { get; set; }

            public string representation {
                get {
                    // Writes latitude before longitude separated by a semicolon, as vCard 3.0 asks:
                    // "GEO:48.1;11.5". The values are inserted as stored, with no number parsing.
                    return $"GEO:{Latitude};{Longitude}";
                }
            }
        }
        #endregion

        #region VCard checker and basic functions

        /// <summary>
        /// Runs three rule checks and returns true only if all of them hold. Every check is
        /// evaluated when the list is built, and the final Aggregate logs the German message of
        /// each failed rule to the MISC channel, not just the first. The name rule needs at least
        /// one name mapping, so an empty list fails. The address rule allows at most one mapping
        /// per part within each address group. The geo rule needs exactly one latitude and one
        /// longitude per geo group, and it passes when there are no geo mappings.
        /// </summary>
        private static bool CheckMapping(List<VMapping> mapping) {

            return new List<(bool, string)> {
                ( mapping.Where(x => x is VNameMapping).Cast<VNameMapping>().GroupBy(x => x.elementId).Count() >= 1, "Es muss mindestens ein Name vorhanden sein"),
            (mapping.Where(x => x is VAdressMapping).Cast<VAdressMapping>().GroupBy(x => x.elementId).Aggregate(true, (t,m) =>  {
                 { 
                     // t carries the result of the earlier groups; once a group has failed, every
                     // later group falls through to the final return false.
                     if(t)
                     {
                        {
                            // Counts the mappings in the current group m that satisfy the
                            // predicate and accepts zero or one, so a missing part is allowed.
                            bool ql(Func<VAdressMapping, bool> isType)
                            {
                                return m.Where(u => isType(u)).Count() <= 1;
                            }
                            // The nested checks go through the seven parts in ADR order and stop
                            // at the first part that appears twice.
                            if(ql(c => c is ADR_postbox_m))
                            {
                                if(ql(c => c is ADR_extension_m))
                                {
                                    if(ql(c => c is ADR_street_m))
                                    {
                                        if(ql(c => c is ADR_city_m))
                                        {
                                            if(ql(c => c is ADR_region_m))
                                            {
                                                if(ql(c => c is ADR_postal_m))
                                                {
                                                    return ql(c => c is ADR_country_m);
                                                }
                                            }
                                        }
                                    }
                                }
                            } 
                            // Reached when any part before country is duplicated.
                            return false;
                        }
                    }
                 }
                 // Reached only when an earlier group has already failed.
                 return false;
            }), "Ein Adresselement kommt mehrfach vor (Bspw. bei einer Adresse sind mehrere Straßen angegeben)"),
            ( mapping.Where(x => x is VGeoMapping).Cast<VGeoMapping>().GroupBy(x => x.elementId).Aggregate(true, (t,m) => t && m.Where(u => u is GEO_longitude_m).Count() == 1 && m.Where(u => u is GEO_latitude_m).Count() == 1), "Wenn eine Geokoordinate angegeben ist, dann müssen genau eine Lat und Long angegeben sein"),
            }.Aggregate(true, (tmp, x) => { if (x.Item1) return tmp; Log.Error(LOG_CHANNEL.MISC, x.Item2); return false; });
        }

        /// <summary>
        /// Wraps the element lines in the header and footer, joined by \n, with no newline after
        /// END:VCARD. Example: a TITLE and a ROLE element give the lines BEGIN:VCARD, VERSION:3.0,
        /// TITLE:…, ROLE:…, END:VCARD. An empty list still produces the three framing lines.
        /// </summary>
        private static string GenerateVCardText(List<VElement> elementStack) {

            return elementStack.Aggregate("BEGIN:VCARD\nVERSION:3.0\n", (tmp, e) => tmp + e.representation + "\n") + "END:VCARD";
        }
        #endregion

        /// <summary>
        /// Returns null when CheckMapping rejects the mapping list, so callers must handle null;
        /// otherwise it returns the complete vCard text.
        /// </summary>
        public static string GenerateVCard(List<VMapping> mapping, SelriVex.Storage.IFieldDataProvider entryHolder) {

            if (CheckMapping(mapping)) {
                // Builds one NFN per name elementId, collecting every value of each component in
                // mapping order. Two given-name mappings in one group therefore become a
                // comma-joined list in N.
                var nfn = mapping.Where(x => x is VNameMapping).Cast<VNameMapping>().GroupBy(x => x.elementId).Select(x => new NFN(
                        x.Where(u => u is N_name_m).Select(z => z.GetAttribute(entryHolder)).ToArray(),
                        x.Where(u => u is N_firstname_m).Select(z => z.GetAttribute(entryHolder)).ToArray(),
                        x.Where(u => u is N_additionalname_m).Select(z => z.GetAttribute(entryHolder)).ToArray(),
                        x.Where(u => u is N_nameprefix_m).Select(z => z.GetAttribute(entryHolder)).ToArray(),
                        x.Where(u => u is N_namesuffix_m).Select(z => z.GetAttribute(entryHolder)).ToArray()
                    )
                ).Select(x => (VElement)x);

                // The address check allows at most one mapping per part in a group, so
                // FirstOrDefault takes that single one. A missing part, or a field that is not a
                // string, becomes "" and leaves its slot empty. TYPE comes from the first mapping
                // of the group that has one.
                var adr = mapping.Where(x => x is VAdressMapping).Cast<VAdressMapping>().GroupBy(x => x.elementId).Select(x => new ADR() {
                    type = x.FirstOrDefault(b => b.type.HasValue)?.type,
                    postbox = x.FirstOrDefault(b => b is ADR_postbox_m)?.GetAttribute(entryHolder) ?? "",
                    ADRExtension = x.FirstOrDefault(b => b is ADR_extension_m)?.GetAttribute(entryHolder) ?? "",
                    street = x.FirstOrDefault(b => b is ADR_street_m)?.GetAttribute(entryHolder) ?? "",
                    city = x.FirstOrDefault(b => b is ADR_city_m)?.GetAttribute(entryHolder) ?? "",
                    region = x.FirstOrDefault(b => b is ADR_region_m)?.GetAttribute(entryHolder) ?? "",
                    postal = x.FirstOrDefault(b => b is ADR_postal_m)?.GetAttribute(entryHolder) ?? "",
                    country = x.FirstOrDefault(b => b is ADR_country_m)?.GetAttribute(entryHolder) ?? ""
                }).Select(x => (VElement)x);

                // BDAY and GENDER, like the simple properties below, make one element per mapping,
                // in mapping order, with no grouping or deduplication.
                var bday = mapping.Where(x => x is BDAY_m).Cast<BDAY_m>().Select(x => new BDAY() { date = x.GetAttribute(entryHolder) });
                var gender = mapping.Where(x => x is GENDER_m).Cast<GENDER_m>().Select(x => new GENDER() { content = x.GetAttribute(entryHolder) });

                // Copies both type values from the mapping; the field itself is read through the
                // mapping's own GetAttribute.
                var tel = mapping.Where(x => x is TEL_m).Cast<TEL_m>().Select(x => new TEL() { content = x.GetAttribute(entryHolder), specType = x.specificType, type = x.type });
                var email = mapping.Where(x => x is EMAIL_m).Cast<EMAIL_m>().Select(x => new EMAIL() { content = x.GetAttribute(entryHolder), type = x.type });
                var title = mapping.Where(x => x is TITLE_m).Cast<TITLE_m>().Select(x => new TITLE() { content = x.GetAttribute(entryHolder) });
                var role = mapping.Where(x => x is ROLE_m).Cast<ROLE_m>().Select(x => new ROLE() { content = x.GetAttribute(entryHolder) });
                var org = mapping.Where(x => x is ORG_m).Cast<ORG_m>().Select(x => new ORG() { content = x.GetAttribute(entryHolder) });
                var url = mapping.Where(x => x is URL_m).Cast<URL_m>().Select(x => new URL() { content = x.GetAttribute(entryHolder), type = x.type });

                // First cannot throw here, because CheckMapping has already required exactly one
                // longitude and one latitude per group.
                var geo = mapping.Where(x => x is VGeoMapping)
                    .Cast<VGeoMapping>()
                    .GroupBy(x => x.elementId)
                    .Select(x => new GEO() {
                        Longitude = x.First(z => z is GEO_longitude_m).GetAttribute(entryHolder),
                        Latitude = x.First(z => z is GEO_latitude_m).GetAttribute(entryHolder)
                    });

                // The queries above are lazy, so the field reads run when ToList enumerates them
                // here. This concatenation fixes the output order: names, addresses, birthday,
                // gender, phones, emails, title, role, organisation, URLs, geo.
                return GenerateVCardText(nfn.Concat(adr).Concat(bday).Concat(gender).Concat(tel).Concat(email).Concat(title).Concat(role).Concat(org).Concat(url).Concat(geo).ToList());
            }
            return null;
        }


    }
}
