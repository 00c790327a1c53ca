/*
 * Wraps one display field of a global client filter, with every property reading and writing the
 * DAO: position, width, the visible and searchable flags, and the ecmFieldId of the field shown.
 * [SOAPParent] marks the owning global client filter's id.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmGlobalClientFilterDisplayField : EcmControl<EcmGlobalClientFilterDisplayFieldDao, EcmGlobalClientFilterDisplayField>
    {
        public EcmGlobalClientFilterDisplayField(EcmContext context, EcmGlobalClientFilterDisplayFieldDao dao) : base(context, dao)
        {
        }

        /// <summary>
        /// Starts from a new DAO from the context's DaoProvider; the other constructor wraps an
        /// existing DAO.
        /// </summary>
        public EcmGlobalClientFilterDisplayField(EcmContext context) : base(context, context.DaoProvider.EcmGlobalClientFilterDisplayFieldDaoInstance())
        {
        }

        public override long Id { get => DAO.id; set => DAO.id = value; }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }

        [SOAP]
        public int position { get => DAO.position; set => DAO.position = value; }

        [SOAP]
        public int width { get => DAO.width; set => DAO.width = value; }

        [SOAP]
        public bool visible { get => DAO.visible; set => DAO.visible = value; }

        [SOAP]
        public bool searchable { get => DAO.searchable; set => DAO.searchable = value; }

        /// <summary>
        /// Refers to a field definition by this id; nothing here resolves it to an object.
        /// </summary>
        [SOAP]
        public long ecmFieldId { get => DAO.ecmFieldId; set => DAO.ecmFieldId = value; }

        [SOAPParent]
        public long EcmGlobalClientFilterId { get => DAO.EcmGlobalClientFilterId; set => DAO.EcmGlobalClientFilterId = value; }
    }
}
