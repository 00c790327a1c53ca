/*
 * Describes a schedule view of a client mask: a DAO-backed object whose scalar properties pass
 * straight through to the DAO, mostly ids of fields and masks plus display settings. Four child
 * collections, namely filter constraints, filter fields, field mappings and group flags, are
 * loaded lazily the first time their property is read. Each one calls the child type's
 * QueryByParent with this view's local DAO id and copies the result into a List. Each list is
 * cached on the object and reused on later reads.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;
using System.Collections.Generic;
using System.Linq;

namespace SelriVex.Control
{
    public class EcmClientMaskScheduleView : EcmControl<EcmClientMaskScheduleViewDao, EcmClientMaskScheduleView>
    {
        public EcmClientMaskScheduleView(EcmContext context, EcmClientMaskScheduleViewDao dao) : base(context, dao) { }
        /// <summary>
        /// Takes its DAO from the context's DaoProvider; Id, and so the parent key used by the
        /// child lists, comes from that DAO.
        /// </summary>
        public EcmClientMaskScheduleView(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskScheduleViewDaoInstance()) { }

        /// <summary>
        /// Local DAO id; the child lists below query by this value, not by remoteId, so a list
        /// first read before the id is set is loaded and cached for whatever id the DAO held then.
        /// </summary>
        public override long Id { get { return DAO.id; } set { DAO.id = value; } }

        [SOAP]
        public long remoteId { get { return DAO.remoteId; } set { DAO.remoteId = value; } }
        [SOAP]
        public string name { get { return DAO.name; } set { DAO.name = value; } }
        [SOAP]
        public string type { get { return DAO.type; } set { DAO.type = value; } }
        [SOAP]
        public int position { get { return DAO.position; } set { DAO.position = value; } }
        [SOAP]
        public int width { get { return DAO.width; } set { DAO.width = value; } }
        [SOAP]
        public string icon { get { return DAO.icon; } set { DAO.icon = value; } }
        [SOAP]
        public string iconColor { get { return DAO.iconColor; } set { DAO.iconColor = value; } }
        [SOAP]
        public string caption { get { return DAO.caption; } set { DAO.caption = value; } }
        [SOAP]
        public long ecmIndexId { get { return DAO.ecmIndexId; } set { DAO.ecmIndexId = value; } }
        [SOAP]
        public long keyFieldId { get { return DAO.keyFieldId; } set { DAO.keyFieldId = value; } }
        [SOAP]
        public long targetFieldId { get { return DAO.targetFieldId; } set { DAO.targetFieldId = value; } }
        [SOAP]
        public long displayFieldId { get { return DAO.displayFieldId; } set { DAO.displayFieldId = value; } }
        [SOAP]
        public long groupFieldId { get { return DAO.groupFieldId; } set { DAO.groupFieldId = value; } }
        [SOAP]
        public long detailFieldId { get { return DAO.detailFieldId; } set { DAO.detailFieldId = value; } }
        [SOAP]
        public long colorFieldId { get { return DAO.colorFieldId; } set { DAO.colorFieldId = value; } }
        [SOAP]
        public long sortFieldId { get { return DAO.sortFieldId; } set { DAO.sortFieldId = value; } }
        [SOAP]
        public string sortDirection { get { return DAO.sortDirection; } set { DAO.sortDirection = value; } }
        [SOAP]
        public string highlightPosition { get { return DAO.highlightPosition; } set { DAO.highlightPosition = value; } }
        [SOAP]
        public string destinationMaskType { get { return DAO.destinationMaskType; } set { DAO.destinationMaskType = value; } }
        [SOAP]
        public long destinationMaskId { get { return DAO.destinationMaskId; } set { DAO.destinationMaskId = value; } }
        [SOAP]
        public long destinationMaskIndexFieldId { get { return DAO.destinationMaskIndexFieldId; } set { DAO.destinationMaskIndexFieldId = value; } }
        [SOAP]
        public long destinationMaskMaskFieldId { get { return DAO.destinationMaskMaskFieldId; } set { DAO.destinationMaskMaskFieldId = value; } }
        [SOAP]
        public long destinationMaskIdFieldId { get { return DAO.destinationMaskIdFieldId; } set { DAO.destinationMaskIdFieldId = value; } }
        [SOAP]
        public long destinationLinkFieldId { get { return DAO.destinationLinkFieldId; } set { DAO.destinationLinkFieldId = value; } }
        [SOAP]
        public string hoverText { get { return DAO.hoverText; } set { DAO.hoverText = value; } }
        [SOAP]
        public long scheduleDisplayFieldId { get { return DAO.scheduleDisplayFieldId; } set { DAO.scheduleDisplayFieldId = value; } }
        [SOAP]
        public bool filterByView { get { return DAO.filterByView; } set { DAO.filterByView = value; } }
        [SOAP]
        public long displayIconFieldId { get { return DAO.displayIconFieldId; } set { DAO.displayIconFieldId = value; } }
        [SOAP]
        public long displayIconColorFieldId { get { return DAO.displayIconColorFieldId; } set { DAO.displayIconColorFieldId = value; } }
        [SOAP]
        public bool allowCreate { get { return DAO.allowCreate; } set { DAO.allowCreate = value; } }
        [SOAP]
        public long createMaskId { get { return DAO.createMaskId; } set { DAO.createMaskId = value; } }


        /// <summary>
        /// Ties the view to its client mask; the child records of this view are looked up by the
        /// view's own id, not by this value.
        /// </summary>
        [SOAPParent]
        public long EcmClientMaskId { get { return DAO.EcmClientMaskId; } set { DAO.EcmClientMaskId = value; } }
        /// <summary>
        /// Cached constraint list: ToList never returns null, so after the first successful read
        /// the field stays set and later reads return the same List instance, including any items a
        /// caller has added or removed.
        /// </summary>
        private List<EcmClientMaskScheduleConstraint> filters;
        [SOAP("filters")]
        public List<EcmClientMaskScheduleConstraint> Filters
        {
            get
            {
                // A view with no constraints yields an empty list, not null, so callers can
                // iterate without a null check.
                if ((filters == null))
                {
                    filters = EcmClientMaskScheduleConstraint.QueryByParent(Context, DAO.id).ToList();
                }
                return filters;
            }
        }
        /// <summary>
        /// Loaded and cached like Filters, from EcmClientMaskScheduleFilterField rows whose parent
        /// is this view.
        /// </summary>
        private List<EcmClientMaskScheduleFilterField> filterFields;
        [SOAP("filterFields")]
        public List<EcmClientMaskScheduleFilterField> FilterFields
        {
            get
            {
                if ((filterFields == null))
                {
                    filterFields = EcmClientMaskScheduleFilterField.QueryByParent(Context, DAO.id).ToList();
                }
                return filterFields;
            }
        }
        /// <summary>
        /// Source-to-target field pairs for this view, loaded and cached like Filters; nothing here
        /// resets the list if the view's id changes later.
        /// </summary>
        private List<EcmClientMaskScheduleViewMapping> mappings;
        [SOAP("mappings")]
        public List<EcmClientMaskScheduleViewMapping> Mappings
        {
            get
            {
                if ((mappings == null))
                {
                    mappings = EcmClientMaskScheduleViewMapping.QueryByParent(Context, DAO.id).ToList();
                }
                return mappings;
            }
        }
        /// <summary>
        /// Group flags of the view, each a label with a background color, loaded once and kept like
        /// the other three lists.
        /// </summary>
        private List<EcmClientMaskScheduleViewGroupFlag> groupFlags;
        [SOAP("groupFlags")]
        public List<EcmClientMaskScheduleViewGroupFlag> GroupFlags
        {
            get
            {
                if ((groupFlags == null))
                {
                    groupFlags = EcmClientMaskScheduleViewGroupFlag.QueryByParent(Context, DAO.id).ToList();
                }
                return groupFlags;
            }
        }
    }
}
