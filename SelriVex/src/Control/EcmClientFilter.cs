/*
 * Represents one search filter condition: a server field id, a compare type, one or two values and
 * a structure flag, all mapped to SOAP and stored in a DAO. The static factories build conditions
 * from mask values and from several constraint kinds. Several of these take the compare value from
 * live form data through IFieldDataProvider, and all of the constraint-based ones convert BOOLEAN
 * fields to "1" or "0". A null result from a constraint factory means the condition should be left
 * out. ToString and EcmField look up the field definition by its remote id.
 */
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using SelriVex.WebService;
using static SelriVex.WebService.WebServiceRequests;
using System;

namespace SelriVex.Control
{
#pragma warning disable CS1591 // Fehlendes XML-Kommentar für öffentlich sichtbaren Typ oder Element.

    /// <summary>
    /// Its Id always reads 0 and ignores assignments, so instances are not identified by a local
    /// id.
    /// </summary>
    public class EcmClientFilter : EcmControl<EcmClientFilterDao, EcmClientFilter>
    {
        public EcmClientFilter(EcmContext context, EcmClientFilterDao dao) : base(context, dao)
        { }

        public EcmClientFilter(EcmContext context) : base(context, context.DaoProvider.EcmClientFilterDaoInstance())
        { }

        /// <summary>
        /// Cache for EcmField, filled on first access.
        /// </summary>
        EcmFieldDefinition ecmField;

        #region DAO Properties

        public override long Id { get { return 0; } set { } }

        [SOAP]
        public long fieldId { get { return DAO.fieldId; } set { DAO.fieldId = value; } }

        [SOAP]
        public string compareType { get { return DAO.compareType; } set { DAO.compareType = value; } }

        [SOAP]
        public string value1 { get { return DAO.value1; } set { DAO.value1 = value; } }

        [SOAP]
        public string value2 { get { return DAO.value2; } set { DAO.value2 = value; } }

        [SOAP]
        public bool structureFilter { get { return DAO.structureFilter; } set { DAO.structureFilter = value; } }

        #endregion DAO Properties

        #region Methods

        /// <summary>
        /// Creates a new filter with its own fresh DAO from the context and copies all five SOAP
        /// values into it.
        /// </summary>
        public EcmClientFilter Copy()
        {
            return new EcmClientFilter(Context)
            {
                compareType = compareType,
                fieldId = fieldId,
                structureFilter = structureFilter,
                value1 = value1,
                value2 = value2
            };
        }

        /// <summary>
        /// Copies the mask values one to one and always sets structureFilter to false.
        /// </summary>
        public static EcmClientFilter FromClientMaskFilterValues(EcmContext context, EcmClientMaskFilterValues ecmFilterValues)
        {
            return new EcmClientFilter(context)
            {
                fieldId = ecmFilterValues.ecmFieldId,
                compareType = ecmFilterValues.compareType,
                value1 = ecmFilterValues.value1,
                value2 = ecmFilterValues.value2,
                structureFilter = false
            };
        }

        /// <summary>
        /// Uses the constraint's fixed compareValue unless a parent mask field is set and data is
        /// supplied. In that case the parent field's current form value is used, with null turned
        /// into "". If that value is empty and filterEmpty is false, null is returned so no
        /// condition applies.
        /// </summary>
        public static EcmClientFilter FromEmbeddedMaskConstraint(EcmContext context, EcmEmbeddedClientMaskConstraint ecmConstraint, IFieldDataProvider data)
        {
            string value = ecmConstraint.compareValue;
            if (ecmConstraint.parentMaskFieldId > 0 && data != null)
            {
                if (!ecmConstraint.filterEmpty && data[EcmFieldDefinition.QueryByRemoteId(context, ecmConstraint.parentMaskFieldId).name].IsNullOrEmpty())
                {
                    return null;
                }
                value = data[EcmFieldDefinition.QueryByRemoteId(context, ecmConstraint.parentMaskFieldId).name]?.ToString() ?? "";
            }
            // For BOOLEAN fields, any value ToBool reads as true becomes "1" and everything else,
            // null included, becomes "0".
            if (ecmConstraint.EmbeddedMaskField.type == "BOOLEAN")
            {
                value = (value != null && value.ToBool()) ? "1" : "0";
            }
            return new EcmClientFilter(context)
            {
                fieldId = ecmConstraint.embeddedMaskFieldId,
                compareType = ecmConstraint.compareType,
                value1 = value,
                structureFilter = false
            };
        }

        /// <summary>
        /// Same steps as FromEmbeddedMaskConstraint, but it reads the field id and type from the
        /// NstMaskField side of the constraint.
        /// </summary>
        public static EcmClientFilter FromClientMaskFieldConstraint(EcmContext context, EcmClientMaskFieldConstraint ecmConstraint, IFieldDataProvider data)
        {
            string value = ecmConstraint.compareValue;
            if (ecmConstraint.parentMaskFieldId > 0 && data != null)
            {
                if (!ecmConstraint.filterEmpty && data[EcmFieldDefinition.QueryByRemoteId(context, ecmConstraint.parentMaskFieldId).name].IsNullOrEmpty())
                {
                    return null;
                }
                value = data[EcmFieldDefinition.QueryByRemoteId(context, ecmConstraint.parentMaskFieldId).name]?.ToString() ?? "";
            }
            if (ecmConstraint.NstMaskField.type == "BOOLEAN")
            {
                value = (value != null && value.ToBool()) ? "1" : "0";
            }
            return new EcmClientFilter(context)
            {
                fieldId = ecmConstraint.nstMaskFieldId,
                compareType = ecmConstraint.compareType,
                value1 = value,
                structureFilter = false
            };
        }

        /// <summary>
        /// The live value comes from CompareField when one is set. The lookup field supplies the
        /// field id, and chooseValue supplies the compare type. The BOOLEAN check is skipped when
        /// there is no LookupField.
        /// </summary>
        public static EcmClientFilter FromFieldDefinitionConstraint(EcmContext context, EcmFieldDefinitionConstraint ecmConstraint, IFieldDataProvider data)
        {
            string value = ecmConstraint.compareValue;
            if (ecmConstraint.CompareField != null && data != null)
            {
                if (!ecmConstraint.filterEmpty && data[ecmConstraint.CompareField.name].IsNullOrEmpty())
                {
                    return null;
                }
                value = data[ecmConstraint.CompareField.name]?.ToString() ?? "";
            }
            if (ecmConstraint.LookupField != null && ecmConstraint.LookupField.type == "BOOLEAN")
            {
                value = (value != null && value.ToBool()) ? "1" : "0";
            }
            return new EcmClientFilter(context)
            {
                fieldId = ecmConstraint.lookupFieldId,
                compareType = ecmConstraint.chooseValue,
                value1 = value,
                structureFilter = false
            };
        }

        /// <summary>
        /// Mirrors FromFieldDefinitionConstraint, with FilterField supplying the type and
        /// filterFieldId the target field.
        /// </summary>
        public static EcmClientFilter FromRuleActionConstraint(EcmContext context, EcmClientMaskRuleActionConstraint ecmConstraint, IFieldDataProvider data)
        {
            string value = ecmConstraint.compareValue;
            if (ecmConstraint.CompareField != null && data != null)
            {
                if (!ecmConstraint.filterEmpty && data[ecmConstraint.CompareField.name].IsNullOrEmpty())
                {
                    return null;
                }
                value = data[ecmConstraint.CompareField.name]?.ToString() ?? "";
            }
            if (ecmConstraint.FilterField.type == "BOOLEAN")
            {
                value = (value != null && value.ToBool()) ? "1" : "0";
            }
            return new EcmClientFilter(context)
            {
                fieldId = ecmConstraint.filterFieldId,
                compareType = ecmConstraint.chooseValue,
                value1 = value,
                structureFilter = false
            };
        }

        /// <summary>
        /// Produces text like "Status EQUAL 'open' " and adds "/'closed'" only when value2 is set.
        /// A failed field lookup gives a message string instead of an exception.
        /// </summary>
        public override string ToString()
        {
            try
            {
                string fieldName = EcmFieldDefinition.QueryByRemoteId(Context, fieldId).name;
                return ($"{fieldName} {compareType} '{value1}' " + (string.IsNullOrEmpty(value2) ? "" : $"/'{value2}'"));
            }
            catch (Exception ex)
            {
                return ("Filter to string message:" + ex.Message);
            }
        }

        /// <summary>
        /// Builds a single-value condition on the field's remote id, with EQUAL as the default
        /// compare type; structureFilter keeps its DAO default.
        /// </summary>
        public static EcmClientFilter CreateFieldEquals(EcmFieldDefinition field, string value, string compareType = "EQUAL")
        {
            return new EcmClientFilter(field.Context)
            {
                fieldId = field.remoteId,
                compareType = compareType,
                value1 = value
            };
        }
        /// <summary>
        /// Matches fieldName against field names without regard to case, or against a remote id
        /// written as text, so "Title", "title" or "42" can select a field. Throws
        /// InvalidOperationException when nothing matches.
        /// </summary>
        public static EcmClientFilter CreateFieldEquals(EcmIndexDefinition index, string fieldName, string value, string compareType = "EQUAL")
        {
            var field = index.Fields.Find(f => f.name.ToLower() == fieldName.ToLower() || f.remoteId.ToString() == fieldName.ToLower());
            if (field == null)
            {
                throw new InvalidOperationException($"Field \"{fieldName}\" not found!");
            }
            return CreateFieldEquals(field, value, compareType);
        }

        /// <summary>
        /// Looked up by remote id once and cached; assigning a new fieldId afterwards does not
        /// refresh it.
        /// </summary>
        public EcmFieldDefinition EcmField
        {
            get
            {
                if (ecmField == null) ecmField = EcmFieldDefinition.QueryByRemoteId(Context, fieldId);
                return ecmField;
            }
        }

        #endregion Methods
    }

#pragma warning restore CS1591 // Fehlendes XML-Kommentar für öffentlich sichtbaren Typ oder Element.
}
