/*
 * Wraps an EcmClientMaskFieldValidationConditionDao with pass-through properties for one
 * validation condition: a value and valueTo, a range flag, case sensitivity, position and filter
 * group. Unlike the sibling mask classes, it tags no property with [SOAP] or [SOAPParent], imports
 * no web-service types and does not override Id.
 */
using SelriVex.Context;
using SelriVex.DAO;

namespace SelriVex.Control
{
    public class EcmClientMaskFieldValidationCondition : EcmControl<EcmClientMaskFieldValidationConditionDao, EcmClientMaskFieldValidationCondition>
    {
        public EcmClientMaskFieldValidationCondition(EcmContext context, EcmClientMaskFieldValidationConditionDao dao) : base(context, dao) { }
        public EcmClientMaskFieldValidationCondition(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskFieldValidationConditionDaoInstance()) { }

        /// <summary>
        /// Plain pass-through: the wrapper keeps no copy, so a change here is a change to the DAO
        /// itself, and a change to the DAO shows here.
        /// </summary>
        public long remoteId
        {
            get { return DAO.remoteId; }
            set { DAO.remoteId = value; }
        }

        public string chooseValue
        {
            get { return DAO.chooseValue; }
            set { DAO.chooseValue = value; }
        }

        public bool isRange
        {
            get { return DAO.isRange; }
            set { DAO.isRange = value; }
        }

        public string value
        {
            get { return DAO.value; }
            set { DAO.value = value; }
        }

        public string valueTo
        {
            get { return DAO.valueTo; }
            set { DAO.valueTo = value; }
        }

        public bool caseSensitive
        {
            get { return DAO.caseSensitive; }
            set { DAO.caseSensitive = value; }
        }

        public int position
        {
            get { return DAO.position; }
            set { DAO.position = value; }
        }

        public int filterGroup
        {
            get { return DAO.filterGroup; }
            set { DAO.filterGroup = value; }
        }
    }
}
