/*
 * Describes a sort order as a field definition plus a direction. It converts that sort to and from
 * an SQL ORDER BY clause and exposes the field's remote id and direction string as SOAP values.
 * ParseSQL resolves the column name against an index definition's fields. GetLookupSort builds a
 * sort from a mask field's configured sort field, or from the field's lookup field when none is
 * configured.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;
using System.Linq;
using System.Text.RegularExpressions;

namespace SelriVex.Control
{
    public class EcmClientSort : SOAPObject
    {
        public const string ASC = "ASC";
        public const string DESC = "DESC";

        public EcmClientSort(EcmContext context) : base(context)
        {
        }

        public EcmFieldDefinition Field { get; set; }
        public bool Ascending { get; set; }

        /// <summary>
        /// Reads 0 when no field is set.
        /// </summary>
        [SOAP]
        public long fieldId { get => Field == null ? 0 : Field.remoteId; }

        [SOAP]
        public string direction
        {
            get => Ascending ? ASC : DESC;
        }

        public static EcmClientSort ParseSQL(EcmIndexDefinition indexDefinition, string sql)
        {
            // Matches the first "order by" anywhere in the text, with optional quotes around the
            // column. For example, order by "Title" desc gives group 1 Title and group 2 desc.
            Match match = Regex.Match(sql, "order by \"?([0-9a-zA-Z_\\-]*)\"?\\s?(ASC|DESC)?", RegexOptions.IgnoreCase);
            if (!match.Success)
                return null;

            string fieldName = match.Groups[1].Value;
            bool ascending = true;
            // When no direction is given, the sort stays ascending. Otherwise only DESC, in any
            // letter case, makes it descending.
            if (match.Groups.Count == 3 && match.Groups[2].Success && !string.IsNullOrEmpty(match.Groups[2].Value))
                ascending = !match.Groups[2].Value.Equals(DESC, System.StringComparison.InvariantCultureIgnoreCase);

            // The column name must equal the field name exactly, including letter case. An unknown
            // column makes the method return null.
            EcmFieldDefinition sortField = indexDefinition.Fields.FirstOrDefault(f => f.name == fieldName);
            if (sortField == null)
                return null;

            return new EcmClientSort(indexDefinition.Context)
            {
                Field = sortField,
                Ascending = ascending
            };
        }

        public string ToSQL()
        {
            // Returns an empty string so that a query can always append the result.
            if (Field == null)
                return "";

            // The leading space lets the clause be appended directly, for example ORDER BY "Title"
            // DESC.
            return $" ORDER BY \"{Field.name}\" {direction}";
        }

        public override string ToString() => $"{(Field == null ? "?" : Field.name)} {direction}";

        /// <summary>
        /// The sort is ascending only when nstSortDirection equals ASC, ignoring letter case. A
        /// null or any other value gives descending.
        /// </summary>
        public static EcmClientSort GetLookupSort(EcmClientMaskField ecmMaskField) =>
            ecmMaskField.NstSortField != null ?
            new EcmClientSort(ecmMaskField.Context)
            {
                Ascending = ecmMaskField.nstSortDirection?.Equals(ASC, System.StringComparison.OrdinalIgnoreCase) ?? false,
                Field = ecmMaskField.NstSortField
            } :
            new EcmClientSort(ecmMaskField.Context)
            {
                Ascending = ecmMaskField.nstSortDirection?.Equals(ASC, System.StringComparison.OrdinalIgnoreCase) ?? false,
                Field = ecmMaskField.EcmField.LookupField
            };
    }
}
