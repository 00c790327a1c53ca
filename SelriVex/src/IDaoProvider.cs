/*
 * Declares the factory through which code reaches a DAO for each local storage table, with one
 * parameterless method per DAO type. A context exposes an implementation as DaoProvider. The
 * one-argument EcmClientMaskAction constructor asks it for an EcmClientMaskActionDao, so a control
 * can be built from its context alone instead of being handed a DAO. The interface needs no order
 * of calls. Whether a method returns a new object or a shared one is left to the implementation.
 */
using SelriVex.DAO;

namespace SelriVex
{
    /// <summary>
    /// Factory for every DAO type in local storage, with one method per table.
    /// </summary>
    public interface IDaoProvider
    {
        /// <summary>
        /// Each method returns a DAO of the type it names, so callers can reach a table without
        /// knowing the concrete storage.
        /// </summary>
        EcmClientActionDao EcmClientActionDaoInstance();
        EcmClientDataElementDao EcmClientDataElementDaoInstance();
        EcmClientDataMappingDao EcmClientDataMappingDaoInstance();
        EcmClientDataValueDao EcmClientDataValueDaoInstance();
        EcmClientFileInfoDao EcmClientFileInfoDaoInstance();
        EcmClientFilterDao EcmClientFilterDaoInstance();
        EcmClientFilterGroupDao EcmClientFilterGroupDaoInstance();
        EcmClientMarkerSourceDao EcmClientMarkerSourceDaoInstance();
        EcmClientMaskButtonDao EcmClientMaskButtonDaoInstance();
        EcmClientMaskColColorDao EcmClientMaskColColorDaoInstance();
        EcmClientMaskColumnDao EcmClientMaskColumnDaoInstance();
        /// <summary>
        /// Rows from this DAO are the parents of mask actions: an EcmClientMaskAction stores its
        /// mask's key in EcmClientMaskId, the property it marks as SOAPParent.
        /// </summary>
        EcmClientMaskDao EcmClientMaskDaoInstance();
        EcmClientMaskDashboardItemDao EcmClientMaskDashboardItemDaoInstance();
        EcmClientMaskFieldAutoFillDao EcmClientMaskFieldAutoFillDaoInstance();
        EcmClientMaskFieldColumnDao EcmClientMaskFieldColumnDaoInstance();
        EcmClientMaskFieldConstraintDao EcmClientMaskFieldConstraintDaoInstance();
        EcmClientMaskFieldDao EcmClientMaskFieldDaoInstance();
        EcmClientMaskFieldValidationConditionDao EcmClientMaskFieldValidationConditionDaoInstance();
        EcmClientMaskFilterDao EcmClientMaskFilterDaoInstance();
        EcmClientMaskFilterFieldDao EcmClientMaskFilterFieldDaoInstance();
        EcmClientMaskFilterValuesDao EcmClientMaskFilterValuesDaoInstance();
        EcmClientMaskIconDao EcmClientMaskIconDaoInstance();
        EcmClientMaskLabelDao EcmClientMaskLabelDaoInstance();
        EcmClientMaskPrintTemplateDao EcmClientMaskPrintTemplateDaoInstance();
        EcmClientMaskRowColorDao EcmClientMaskRowColorDaoInstance();
        EcmClientMaskRuleActionConstraintDao EcmClientMaskRuleActionConstraintDaoInstance();
        EcmClientMaskRuleActionDao EcmClientMaskRuleActionDaoInstance();
        EcmClientMaskRuleConditionDao EcmClientMaskRuleConditionDaoInstance();
        EcmClientMaskRuleDao EcmClientMaskRuleDaoInstance();
        EcmClientMaskScheduleConstraintDao EcmClientMaskScheduleConstraintDaoInstance();
        EcmClientMaskScheduleFilterFieldDao EcmClientMaskScheduleFilterFieldDaoInstance();
        EcmClientMaskScheduleViewDao EcmClientMaskScheduleViewDaoInstance();
        EcmClientMaskScheduleViewGroupFlagDao EcmClientMaskScheduleViewGroupFlagDaoInstance();
        EcmClientMaskScheduleViewMappingDao EcmClientMaskScheduleViewMappingDaoInstance();
        EcmClientMaskSeparatorDao EcmClientMaskSeparatorDaoInstance();
        EcmClientMaskStructureDao EcmClientMaskStructureDaoInstance();
        EcmClientMaskStructureNodeDao EcmClientMaskStructureNodeDaoInstance();
        /// <summary>
        /// Meta, commit-status, preference, user-claim and parameter DAOs hold client state rather
        /// than mask definitions.
        /// </summary>
        EcmClientMetaDao EcmClientMetaDaoInstance();
        EcmCommitStatusDao EcmCommitStatusDaoInstance();
        EcmEmbeddedClientMaskConstraintDao EcmEmbeddedClientMaskConstraintDaoInstance();
        EcmEmbeddedClientMaskDao EcmEmbeddedClientMaskDaoInstance();
        EcmEmbeddedClientMaskValueDao EcmEmbeddedClientMaskValueDaoInstance();
        EcmFieldDefinitionConstraintDao EcmFieldDefinitionConstraintDaoInstance();
        EcmFieldDefinitionDao EcmFieldDefinitionDaoInstance();
        EcmFileDataDao EcmFileDataDaoInstance();
        EcmGlobalClientFilterDisplayFieldDao EcmGlobalClientFilterDisplayFieldDaoInstance();
        EcmGlobalFilterDao EcmGlobalFilterDaoInstance();
        EcmGlobalParamDao EcmGlobalParamDaoInstance();
        EcmIndexDefinitionDao EcmIndexDefinitionDaoInstance();
        EcmLocalEntryDao EcmLocalEntryDaoInstance();
        EcmPreferenceDao EcmPreferenceDaoInstance();
        EcmUserClaimDao EcmUserClaimDaoInstance();
        /// <summary>
        /// Up to here the methods follow the alphabetical order of their DAO type names; the two
        /// after the summary below fall outside that order.
        /// </summary>
        EcmUserParamDao EcmUserParamDaoInstance();
        /// <summary>
        /// The vCard mapping DAO backs EcmClientMaskAction.VCardMappings.
        /// </summary>
        EcmClientMaskVCardMappingEntryDao EcmClientMaskVCardMappingEntryDaoInstance();
        /// <summary>
        /// The one-argument EcmClientMaskAction constructor gets its DAO from this method through
        /// Context.DaoProvider. The two-argument constructor takes a DAO directly and never calls
        /// the provider. The id of the returned DAO is the parent key that VCardMappings uses to
        /// query the action's vCard mapping entries.
        /// </summary>
        EcmClientMaskActionDao EcmClientMaskActionDaoInstance();
    }
}
