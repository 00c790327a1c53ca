/*
 * Wraps one global filter record and exposes its columns as properties, most marked [SOAP], that
 * read and write the wrapped DAO directly, so the DAO is the only store of those values. The
 * filter has two value slots, each with its own field id, filter value, label, alias, search field
 * id and flags. Two lazily built lists split the display fields queried under this filter's id
 * into a first and a second group. Two other lazy properties resolve each slot's field id into a
 * field definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.WebService;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmGlobalFilter : EcmControl<EcmGlobalFilterDao, EcmGlobalFilter>
    {
        public EcmGlobalFilter(EcmContext context, EcmGlobalFilterDao dao) : base(context, dao)
        { }

        /// <summary>
        /// Builds a fresh DAO from the context's provider, so the new filter starts with whatever
        /// defaults that instance carries.
        /// </summary>
        public EcmGlobalFilter(EcmContext context) : base(context, context.DaoProvider.EcmGlobalFilterDaoInstance())
        { }

        /// <summary>
        /// The local id comes from DAO.id, which is also the parent key used to query display
        /// fields below.
        /// </summary>
        public override long Id
        {
            get { return DAO.id; }
            set { DAO.id = value; }
        }


        /// <summary>
        /// Every [SOAP] scalar below is a plain pass-through, so setting one changes the DAO at
        /// once with no validation or caching.
        /// </summary>
        [SOAP]
        public long remoteId
        {
            get { return DAO.remoteId; }
            set { DAO.remoteId = value; }
        }

        [SOAP]
        public String name
        {
            get { return DAO.name; }
            set { DAO.name = value; }
        }

        [SOAP]
        public String icon
        {
            get { return DAO.icon; }
            set { DAO.icon = value; }
        }

        [SOAP]
        public long ecmFieldValueOneId
        {
            get { return DAO.ecmFieldValueOneId; }
            set { DAO.ecmFieldValueOneId = value; }
        }

        [SOAP]
        public String filterValueOne
        {
            get { return DAO.filterValueOne; }
            set { DAO.filterValueOne = value; }
        }

        [SOAP]
        public String labelValueOne
        {
            get { return DAO.labelValueOne; }
            set { DAO.labelValueOne = value; }
        }
        
        [SOAP]
        public String aliasValueOne
        {
            get { return DAO.aliasValueOne; }
            set { DAO.aliasValueOne = value; }
        }

        [SOAP]
        public long searchFieldValueOneId
        {
            get { return DAO.searchFieldValueOneId; }
            set { DAO.searchFieldValueOneId = value; }
        }

        [SOAP]
        public String labelSearchValueOne
        {
            get { return DAO.labelSearchValueOne; }
            set { DAO.labelSearchValueOne = value; }
        }

        [SOAP]
        public long ecmFieldValueTwoId
        {
            get { return DAO.ecmFieldValueTwoId; }
            set { DAO.ecmFieldValueTwoId = value; }
        }

        [SOAP]
        public String filterValueTwo
        {
            get { return DAO.filterValueTwo; }
            set { DAO.filterValueTwo = value; }
        }

        [SOAP]
        public String labelValueTwo
        {
            get { return DAO.labelValueTwo; }
            set { DAO.labelValueTwo = value; }
        }

        [SOAP]
        public String aliasValueTwo
        {
            get { return DAO.aliasValueTwo; }
            set { DAO.aliasValueTwo = value; }
        }

        [SOAP]
        public long searchFieldValueTwoId
        {
            get { return DAO.searchFieldValueTwoId; }
            set { DAO.searchFieldValueTwoId = value; }
        }

        [SOAP]
        public String labelSearchValueTwo
        {
            get { return DAO.labelSearchValueTwo; }
            set { DAO.labelSearchValueTwo = value; }
        }

        [SOAP]
        public long ecmFieldValueTwoFilterKeyId
        {
            get { return DAO.ecmFieldValueTwoFilterKeyId; }
            set { DAO.ecmFieldValueTwoFilterKeyId = value; }
        }

        [SOAP]
        public long ecmFieldValueTwoForeignFilterId
        {
            get { return DAO.ecmFieldValueTwoForeignFilterId; }
            set { DAO.ecmFieldValueTwoForeignFilterId = value; }
        }

        /// <summary>
        /// Maps to the DAO member spelled searchbyKeyFieldOne, with a lowercase b, unlike the
        /// property name.
        /// </summary>
        [SOAP]
        public bool searchByKeyFieldOne
        {
            get { return DAO.searchbyKeyFieldOne; }
            set { DAO.searchbyKeyFieldOne = value; }
        }

        [SOAP]
        public bool searchByKeyFieldTwo
        {
            get { return DAO.searchbyKeyFieldTwo; }
            set { DAO.searchbyKeyFieldTwo = value; }
        }

        [SOAP]
        public bool allowMultipleOne
        {
            get { return DAO.allowMultipleOne; }
            set { DAO.allowMultipleOne = value; }
        }

        [SOAP]
        public bool allowMultipleTwo
        {
            get { return DAO.allowMultipleTwo; }
            set { DAO.allowMultipleTwo = value; }
        }

        /// <summary>
        /// Built on first read and then cached, so children added later are not seen by this
        /// instance.
        /// </summary>
        [SOAP("displayFieldsOne")]
        public List<EcmGlobalClientFilterDisplayField> DisplayFieldsOne
        {
            get
            {
                if (displayFieldsOne == null)
                {
                    // Ordering by remoteId fixes the sequence the grouping relies on, since a
                    // group is defined by where position equals 1.
                    IOrderedEnumerable<EcmGlobalClientFilterDisplayField> set = EcmGlobalClientFilterDisplayField.QueryByParent(Context, DAO.id, null).OrderBy(x => x.remoteId);

                    if (set.Count() > 0)
                    {
                        // Takes the first element unconditionally, then following elements until
                        // the next one with position 1. For positions [1,2,3,1,2] in remoteId
                        // order this gives [1,2,3], and with no later position 1 it takes every
                        // element.
                        displayFieldsOne = set.Skip(1).TakeWhile(x => x.position != 1).Prepend(set.First()).ToList();
                    }
                    else
                    {
                        displayFieldsOne = new List<EcmGlobalClientFilterDisplayField>();
                    }
                }

                return displayFieldsOne;
            }
        }

        /// <summary>
        /// Same query and ordering as DisplayFieldsOne, but returns the part after the first group,
        /// so the two lists split the children between them.
        /// </summary>
        [SOAP("displayFieldsTwo")]
        public List<EcmGlobalClientFilterDisplayField> DisplayFieldsTwo
        {
            get
            {
                if (displayFieldsTwo == null)
                {
                    IOrderedEnumerable<EcmGlobalClientFilterDisplayField> set = EcmGlobalClientFilterDisplayField.QueryByParent(Context, DAO.id, null).OrderBy(x => x.remoteId);

                    if (set.Count() > 0)
                    {
                        // Skipping the first element lets a leading position 1 not end the first
                        // group. Positions [1,2,3,1,2] give [1,2], and when no later element has
                        // position 1 the list is empty.
                        displayFieldsTwo = set.Skip(1).SkipWhile(x => x.position != 1).ToList();
                    }
                    else
                    {
                        displayFieldsTwo = new List<EcmGlobalClientFilterDisplayField>();
                    }
                }

                return displayFieldsTwo;
            }
        }
        /// <summary>
        /// Null means not yet built, while an empty list means built with no children.
        /// </summary>
        List<EcmGlobalClientFilterDisplayField> displayFieldsOne, displayFieldsTwo;

        /// <summary>
        /// Looks up the definition whose remote id equals ecmFieldValueOneId and caches it. If the
        /// lookup gives null, the cache stays null and the query runs again on the next read.
        /// </summary>
        public EcmFieldDefinition EcmFieldValueOneField
        {
            get
            {
                if (ecmFieldValueOneField == null)
                {
                    ecmFieldValueOneField = EcmFieldDefinition.QueryByRemoteId(Context, DAO.ecmFieldValueOneId);
                }

                return ecmFieldValueOneField;
            }
        }
        EcmFieldDefinition ecmFieldValueOneField;

        /// <summary>
        /// Same lazy, cached lookup as EcmFieldValueOneField, keyed by ecmFieldValueTwoId.
        /// </summary>
        public EcmFieldDefinition EcmFieldValueTwoField
        {
            get
            {
                if (ecmFieldValueTwoField == null)
                {
                    ecmFieldValueTwoField = EcmFieldDefinition.QueryByRemoteId(Context, DAO.ecmFieldValueTwoId);
                }

                return ecmFieldValueTwoField;
            }
        }
        EcmFieldDefinition ecmFieldValueTwoField;

        /// <summary>
        /// Lists the remote id, the name, the slot one values and the slot two filter key id. The
        /// other slot two values are left out.
        /// </summary>
        public override string ToString()
        {
            return String.Concat("GF: ", remoteId.ToString(), ", ", name, ", ", ecmFieldValueOneId.ToString(), ", ", 
                filterValueOne, ", ", labelValueOne, ", ", aliasValueOne, ", ", searchFieldValueOneId.ToString(), ", ",
                ecmFieldValueTwoFilterKeyId.ToString());
        }
    }
}
