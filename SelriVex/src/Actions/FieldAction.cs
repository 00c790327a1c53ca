/*
 * Represents one action bound to a single field definition of an entry, carrying its value, label,
 * type string, icon name and display colour. The constructor derives the icon from the type
 * string. IsValid decides which type strings qualify as actions, and allows HTML only on writable
 * fields.
 */
using SelriVex.Control;
using SelriVex.DAO;
using SelriVex.Tools;
using System.Drawing;

namespace SelriVex.Actions
{
    public class FieldAction : IEntryAction
    {
        public EcmFieldDefinition Field { get; private set; }

        public string Name { get; private set; }

        public string Type { get; set; }

        public object Value { get; set; }

        public string Icon { get; set; }

        public Color Color { get; set; }

        /// <summary>
        /// Returns Name, which holds the label passed to the constructor.
        /// </summary>
        public string Label
        {
            get { return Name; }
        }

        /// <summary>
        /// Unpacks a mask field into its field definition, label and type. A null mask field fails
        /// with NullReferenceException before the other constructor's null check runs.
        /// </summary>
        public FieldAction(EcmClientMaskField maskField, object value) :
            this(maskField.EcmField,maskField.label,maskField.type,value)
        {
            
        }

        public FieldAction(EcmFieldDefinition ecmField, string label, string type, object value)
        {
            if (ecmField == null)
            {
                throw new System.ArgumentNullException(nameof(ecmField));
            }
            this.Field = ecmField;
           
            Type = type;
            Name = label;
            Value = value;

            // A type with no matching branch, including null or an unknown string, leaves Icon
            // null.
            if (type == "MAIL")
            {
                Icon = "fa-envelope";
            }
            else if (type == "PHONE")
            {
                Icon = "fa-phone";
            }
            else if (type == "LINK")
            {
                Icon = "fa-globe";
            }
            else if (type == "GEOCOORDINATE" || type == "ADDRESS")
            {
                Icon = "fa-map-marker";
            }
            else if (type == "QR")
            {
                Icon = "fa-qrcode";
            }
            else if (type == "HTML")
            {
                Icon = "fa-edit";
            }
        }

        public static bool IsValid(string type, bool isReadonly)
        {
            // For example, HTML with isReadonly true returns false, while MAIL returns true
            // whatever isReadonly is.
            if (type == "ADDRESS" ||
                       type == "GEOCOORDINATE" ||
                       type == "LINK" ||
                       type == "MAIL" ||
                       (type == "HTML" && !isReadonly) ||
                       type == "PHONE")
            {
                return true;
            }
            return false;
        }
    }
}
