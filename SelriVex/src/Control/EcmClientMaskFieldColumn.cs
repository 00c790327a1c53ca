/*
 * Describes one column of a client mask field's list. Layout values pass straight through to an
 * EcmClientMaskFieldColumnDao. The field definition named by ecmFieldId is loaded on first use and
 * then serves the IQueryColumn and IFieldActionProvider members. Label, Unit, label and
 * IFieldActionProvider.Field all go through EcmField, so whichever of them is read first triggers
 * the query.
 */
using SelriVex.Context;
using SelriVex.Tools;
using SelriVex.Actions;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskFieldColumn : EcmControl<EcmClientMaskFieldColumnDao, EcmClientMaskFieldColumn>, IQueryColumn, IFieldActionProvider
    {

        public EcmClientMaskFieldColumn(EcmContext context, EcmClientMaskFieldColumnDao dao) : base(context, dao) { }
        public EcmClientMaskFieldColumn(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskFieldColumnDaoInstance()) { }


        /// <summary>
        /// Cache for EcmField, which stays null until a lookup finds a definition.
        /// </summary>
        private EcmFieldDefinition ecmField;
        
        public override long Id
        {
            get { return DAO.id; }
            set { DAO.id = value; }
        }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set { DAO.remoteId = value; } }

        [SOAP]
        public int position
        {
            get { return DAO.position; }
            set { DAO.position = value; }
        }

        [SOAP]
        public int width
        {
            get { return DAO.width; }
            set { DAO.width = value; }
        }

        [SOAP]
        public bool visible
        {
            get { return DAO.visible; }
            set { DAO.visible = value; }
        }

        [SOAP]
        public bool searchable
        {
            get { return DAO.searchable; }
            set { DAO.searchable = value; }
        }

        [SOAP]
        public string textAlign
        {
            get { return DAO.textAlign; }
            set { DAO.textAlign = value; }
        }

        [SOAP]
        public long ecmFieldId
        {
            get { return DAO.ecmFieldId; }
            set { DAO.ecmFieldId = value; }
        }

        [SOAPParent]
        public long EcmClientMaskFieldId
        {
            get { return DAO.EcmClientMaskFieldId; }
            set { DAO.EcmClientMaskFieldId = value; }
        }

        /// <summary>
        /// Looked up by remote id, not by the local Id. A null result is not cached, so a missing
        /// definition is queried again on every read. Once a definition is found, later changes to
        /// ecmFieldId do not replace it.
        /// </summary>
        public EcmFieldDefinition EcmField
        {
            get
            {
                if (ecmField == null) ecmField = EcmFieldDefinition.QueryByRemoteId(Context,ecmFieldId);
                return ecmField;
            }
        }

        #region interface IQueryColumn

            /// <summary>
            /// Reads EcmField.name, so it throws a NullReferenceException when no definition
            /// matches ecmFieldId; Unit and label behave the same way.
            /// </summary>
            string IQueryColumn.Label
            {
                get { return EcmField.name; }
            }

            /// <summary>
            /// Fixed at false whatever the field is; ShowEmbedded and ShowEmpty are likewise fixed
            /// at true, and FieldActionType at "DEFAULT".
            /// </summary>
            bool IQueryColumn.ShowLabel
            {
                get { return false; }
            }

            bool IQueryColumn.Visible
            {
                get { return visible; }
            }

            string IQueryColumn.TextAlign
            {
                get { return textAlign; }
            }

            string IQueryColumn.Unit
            {
                get { return EcmField.unit; }
            }

            public bool ShowEmbedded
            {
                get { return true; }
            }

            EcmFieldDefinition IFieldActionProvider.Field { get => EcmField; }

            string IFieldActionProvider.FieldActionType { get => "DEFAULT"; }

            public bool ShowEmpty => true;

            public string label { get => EcmField.name; }

        #endregion
    }
}
