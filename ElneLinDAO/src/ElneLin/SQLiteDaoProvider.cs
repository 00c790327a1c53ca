/*
 * Supplies SQLite-backed data access objects through the IDaoProvider contract, in two parallel
 * forms. Each public instance method builds and returns a fresh implementation object for one DAO
 * type. The internal static DaoTypeOf answers the same question with types: it maps a requested
 * DAO type to its SQLite implementation type without creating anything. Neither path holds state
 * or caches, so calls may come in any order, and repeated calls give separate objects. The factory
 * methods and the branches of DaoTypeOf cover the same set of types, so a new DAO must be added to
 * both.
 */
using System;
using SelriVex;
using SelriVex.DAO;
using ElneLin.DAO;

namespace ElneLin {
	/// <summary>
	/// Has no fields and no constructor logic, so any two provider instances behave identically.
	/// Everything it hands out comes from a new expression or a typeof constant.
	/// </summary>
	public class SQLiteDaoProvider: IDaoProvider {

        /// <summary>
        /// Each factory method has this shape: every call creates a new EcmClientActionDaoSqlite
        /// and returns it through the declared DAO type, so callers see only that type. Nothing is
        /// pooled or reused, so two calls yield two distinct objects, and this provider shares no
        /// state between them.
        /// </summary>
        public EcmClientActionDao EcmClientActionDaoInstance() {
            return new EcmClientActionDaoSqlite();
        }

        /// <summary>
        /// The remaining factories differ only in the type they construct. A change to how these
        /// objects are built has to be repeated in every method, and in step with the matching
        /// branch of DaoTypeOf.
        /// </summary>
        public EcmClientDataElementDao EcmClientDataElementDaoInstance() {
            return new EcmClientDataElementDaoSqlite();
        }

        public EcmClientDataMappingDao EcmClientDataMappingDaoInstance() {
            return new EcmClientDataMappingDaoSqlite();
        }

        public EcmClientDataValueDao EcmClientDataValueDaoInstance() {
            return new EcmClientDataValueDaoSqlite();
        }

        public EcmClientFileInfoDao EcmClientFileInfoDaoInstance() {
            return new EcmClientFileInfoDaoSqlite();
        }

        public EcmClientFilterDao EcmClientFilterDaoInstance() {
            return new EcmClientFilterDaoSqlite();
        }

        public EcmClientFilterGroupDao EcmClientFilterGroupDaoInstance() {
            return new EcmClientFilterGroupDaoSqlite();
        }

        public EcmClientMarkerSourceDao EcmClientMarkerSourceDaoInstance() {
            return new EcmClientMarkerSourceDaoSqlite();
        }

        public EcmClientMaskButtonDao EcmClientMaskButtonDaoInstance() {
            return new EcmClientMaskButtonDaoSqlite();
        }

        public EcmClientMaskColColorDao EcmClientMaskColColorDaoInstance() {
            return new EcmClientMaskColColorDaoSqlite();
        }

        public EcmClientMaskColumnDao EcmClientMaskColumnDaoInstance() {
            return new EcmClientMaskColumnDaoSqlite();
        }

        /// <summary>
        /// EcmClientMaskDao is a type of its own, separate from the many EcmClientMask...Dao types
        /// around it, and it has its own implementation class. The shared name prefix creates no
        /// link between these factories.
        /// </summary>
        public EcmClientMaskDao EcmClientMaskDaoInstance() {
            return new EcmClientMaskDaoSqlite();
        }

        public EcmClientMaskDashboardItemDao EcmClientMaskDashboardItemDaoInstance() {
            return new EcmClientMaskDashboardItemDaoSqlite();
        }

        public EcmClientMaskFieldAutoFillDao EcmClientMaskFieldAutoFillDaoInstance() {
            return new EcmClientMaskFieldAutoFillDaoSqlite();
        }

        public EcmClientMaskFieldColumnDao EcmClientMaskFieldColumnDaoInstance() {
            return new EcmClientMaskFieldColumnDaoSqlite();
        }

        public EcmClientMaskFieldConstraintDao EcmClientMaskFieldConstraintDaoInstance() {
            return new EcmClientMaskFieldConstraintDaoSqlite();
        }

        public EcmClientMaskFieldDao EcmClientMaskFieldDaoInstance() {
            return new EcmClientMaskFieldDaoSqlite();
        }

        public EcmClientMaskFieldValidationConditionDao EcmClientMaskFieldValidationConditionDaoInstance() {
            return new EcmClientMaskFieldValidationConditionDaoSqlite();
        }

        public EcmClientMaskFilterDao EcmClientMaskFilterDaoInstance() {
            return new EcmClientMaskFilterDaoSqlite();
        }

        public EcmClientMaskFilterFieldDao EcmClientMaskFilterFieldDaoInstance() {
            return new EcmClientMaskFilterFieldDaoSqlite();
        }

        public EcmClientMaskFilterValuesDao EcmClientMaskFilterValuesDaoInstance() {
            return new EcmClientMaskFilterValuesDaoSqlite();
        }

        public EcmClientMaskIconDao EcmClientMaskIconDaoInstance() {
            return new EcmClientMaskIconDaoSqlite();
        }

        public EcmClientMaskLabelDao EcmClientMaskLabelDaoInstance() {
            return new EcmClientMaskLabelDaoSqlite();
        }

        public EcmClientMaskPrintTemplateDao EcmClientMaskPrintTemplateDaoInstance() {
            return new EcmClientMaskPrintTemplateDaoSqlite();
        }

        public EcmClientMaskRowColorDao EcmClientMaskRowColorDaoInstance() {
            return new EcmClientMaskRowColorDaoSqlite();
        }

        public EcmClientMaskRuleActionConstraintDao EcmClientMaskRuleActionConstraintDaoInstance() {
            return new EcmClientMaskRuleActionConstraintDaoSqlite();
        }

        public EcmClientMaskRuleActionDao EcmClientMaskRuleActionDaoInstance() {
            return new EcmClientMaskRuleActionDaoSqlite();
        }

        public EcmClientMaskRuleConditionDao EcmClientMaskRuleConditionDaoInstance() {
            return new EcmClientMaskRuleConditionDaoSqlite();
        }

        public EcmClientMaskRuleDao EcmClientMaskRuleDaoInstance() {
            return new EcmClientMaskRuleDaoSqlite();
        }

        public EcmClientMaskScheduleConstraintDao EcmClientMaskScheduleConstraintDaoInstance() {
            return new EcmClientMaskScheduleConstraintDaoSqlite();
        }

        public EcmClientMaskScheduleFilterFieldDao EcmClientMaskScheduleFilterFieldDaoInstance() {
            return new EcmClientMaskScheduleFilterFieldDaoSqlite();
        }

        public EcmClientMaskScheduleViewDao EcmClientMaskScheduleViewDaoInstance() {
            return new EcmClientMaskScheduleViewDaoSqlite();
        }

        public EcmClientMaskScheduleViewGroupFlagDao EcmClientMaskScheduleViewGroupFlagDaoInstance() {
            return new EcmClientMaskScheduleViewGroupFlagDaoSqlite();
        }

        public EcmClientMaskScheduleViewMappingDao EcmClientMaskScheduleViewMappingDaoInstance() {
            return new EcmClientMaskScheduleViewMappingDaoSqlite();
        }

        public EcmClientMaskSeparatorDao EcmClientMaskSeparatorDaoInstance() {
            return new EcmClientMaskSeparatorDaoSqlite();
        }

        public EcmClientMaskStructureDao EcmClientMaskStructureDaoInstance() {
            return new EcmClientMaskStructureDaoSqlite();
        }

        public EcmClientMaskStructureNodeDao EcmClientMaskStructureNodeDaoInstance() {
            return new EcmClientMaskStructureNodeDaoSqlite();
        }

        /// <summary>
        /// The order of the factory methods carries no meaning. Each one is independent and is
        /// reached by its own name, so methods can be regrouped freely.
        /// </summary>
        public EcmClientMetaDao EcmClientMetaDaoInstance() {
            return new EcmClientMetaDaoSqlite();
        }

        public EcmCommitStatusDao EcmCommitStatusDaoInstance() {
            return new EcmCommitStatusDaoSqlite();
        }

        public EcmEmbeddedClientMaskConstraintDao EcmEmbeddedClientMaskConstraintDaoInstance() {
            return new EcmEmbeddedClientMaskConstraintDaoSqlite();
        }

        public EcmEmbeddedClientMaskDao EcmEmbeddedClientMaskDaoInstance() {
            return new EcmEmbeddedClientMaskDaoSqlite();
        }

        public EcmEmbeddedClientMaskValueDao EcmEmbeddedClientMaskValueDaoInstance() {
            return new EcmEmbeddedClientMaskValueDaoSqlite();
        }

        public EcmFieldDefinitionConstraintDao EcmFieldDefinitionConstraintDaoInstance() {
            return new EcmFieldDefinitionConstraintDaoSqlite();
        }

        public EcmFieldDefinitionDao EcmFieldDefinitionDaoInstance() {
            return new EcmFieldDefinitionDaoSqlite();
        }

        public EcmFileDataDao EcmFileDataDaoInstance() {
            return new EcmFileDataDaoSqlite();
        }

        public EcmGlobalClientFilterDisplayFieldDao EcmGlobalClientFilterDisplayFieldDaoInstance() {
            return new EcmGlobalClientFilterDisplayFieldDaoSqlite();
        }

        public EcmGlobalFilterDao EcmGlobalFilterDaoInstance() {
            return new EcmGlobalFilterDaoSqlite();
        }

        public EcmGlobalParamDao EcmGlobalParamDaoInstance() {
            return new EcmGlobalParamDaoSqlite();
        }

        public EcmIndexDefinitionDao EcmIndexDefinitionDaoInstance() {
            return new EcmIndexDefinitionDaoSqlite();
        }

        public EcmLocalEntryDao EcmLocalEntryDaoInstance() {
            return new EcmLocalEntryDaoSqlite();
        }

        public EcmPreferenceDao EcmPreferenceDaoInstance() {
            return new EcmPreferenceDaoSqlite();
        }

        public EcmUserClaimDao EcmUserClaimDaoInstance() {
            return new EcmUserClaimDaoSqlite();
        }

        public EcmUserParamDao EcmUserParamDaoInstance() {
            return new EcmUserParamDaoSqlite();
        }

        /// <summary>
        /// This factory and the next appear in the opposite order inside DaoTypeOf. The swap
        /// changes nothing, because each lookup there matches one exact type, but the two lists
        /// will not line up when compared side by side.
        /// </summary>
        public EcmClientMaskVCardMappingEntryDao EcmClientMaskVCardMappingEntryDaoInstance() {
            return new EcmClientMaskVCardMappingEntryDaoSqlite();
        }

        public EcmClientMaskActionDao EcmClientMaskActionDaoInstance() {
            return new EcmClientMaskActionDaoSqlite();
        }

		/// <summary>
		/// Maps a DAO type to the SQLite class this provider would instantiate for it, returning a
		/// Type rather than an object, so code in this assembly can work from a Type value alone.
		/// Each branch pairs the same two types as one of the factory methods above. A DAO that
		/// gets a factory method but no branch here makes the two views of the provider disagree.
		/// </summary>
		internal static Type DaoTypeOf(Type t) {
            // Each test uses == on Type, which checks for the exact type, not assignability. A
            // subtype or an implementation type such as EcmClientActionDaoSqlite itself will not
            // match and falls through to the final null. A null argument also matches no branch
            // and yields null without throwing, because the comparison never dereferences it.
            if (t == typeof(EcmClientActionDao)) {
                return typeof(EcmClientActionDaoSqlite);
            }
            if (t == typeof(EcmClientDataElementDao)) {
                return typeof(EcmClientDataElementDaoSqlite);
            }
            if (t == typeof(EcmClientDataMappingDao)) {
                return typeof(EcmClientDataMappingDaoSqlite);
            }
            if (t == typeof(EcmClientDataValueDao)) {
                return typeof(EcmClientDataValueDaoSqlite);
            }
            if (t == typeof(EcmClientFileInfoDao)) {
                return typeof(EcmClientFileInfoDaoSqlite);
            }
            if (t == typeof(EcmClientFilterDao)) {
                return typeof(EcmClientFilterDaoSqlite);
            }
            if (t == typeof(EcmClientFilterGroupDao)) {
                return typeof(EcmClientFilterGroupDaoSqlite);
            }
            if (t == typeof(EcmClientMarkerSourceDao)) {
                return typeof(EcmClientMarkerSourceDaoSqlite);
            }
            if (t == typeof(EcmClientMaskButtonDao)) {
                return typeof(EcmClientMaskButtonDaoSqlite);
            }
            if (t == typeof(EcmClientMaskColColorDao)) {
                return typeof(EcmClientMaskColColorDaoSqlite);
            }
            if (t == typeof(EcmClientMaskColumnDao)) {
                return typeof(EcmClientMaskColumnDaoSqlite);
            }
            // Since every test is exact equality, branch order does not affect results.
            // EcmClientMaskDao placed after EcmClientMaskColumnDao cannot be shadowed by it, and
            // the same holds for the other groups of similar names, such as the
            // EcmClientMaskRule...Dao and EcmClientMaskField...Dao types.
            if (t == typeof(EcmClientMaskDao)) {
                return typeof(EcmClientMaskDaoSqlite);
            }
            if (t == typeof(EcmClientMaskDashboardItemDao)) {
                return typeof(EcmClientMaskDashboardItemDaoSqlite);
            }
            if (t == typeof(EcmClientMaskFieldAutoFillDao)) {
                return typeof(EcmClientMaskFieldAutoFillDaoSqlite);
            }
            if (t == typeof(EcmClientMaskFieldColumnDao)) {
                return typeof(EcmClientMaskFieldColumnDaoSqlite);
            }
            if (t == typeof(EcmClientMaskFieldConstraintDao)) {
                return typeof(EcmClientMaskFieldConstraintDaoSqlite);
            }
            if (t == typeof(EcmClientMaskFieldDao)) {
                return typeof(EcmClientMaskFieldDaoSqlite);
            }
            if (t == typeof(EcmClientMaskFieldValidationConditionDao)) {
                return typeof(EcmClientMaskFieldValidationConditionDaoSqlite);
            }
            if (t == typeof(EcmClientMaskFilterDao)) {
                return typeof(EcmClientMaskFilterDaoSqlite);
            }
            if (t == typeof(EcmClientMaskFilterFieldDao)) {
                return typeof(EcmClientMaskFilterFieldDaoSqlite);
            }
            if (t == typeof(EcmClientMaskFilterValuesDao)) {
                return typeof(EcmClientMaskFilterValuesDaoSqlite);
            }
            if (t == typeof(EcmClientMaskIconDao)) {
                return typeof(EcmClientMaskIconDaoSqlite);
            }
            if (t == typeof(EcmClientMaskLabelDao)) {
                return typeof(EcmClientMaskLabelDaoSqlite);
            }
            if (t == typeof(EcmClientMaskPrintTemplateDao)) {
                return typeof(EcmClientMaskPrintTemplateDaoSqlite);
            }
            if (t == typeof(EcmClientMaskRowColorDao)) {
                return typeof(EcmClientMaskRowColorDaoSqlite);
            }
            if (t == typeof(EcmClientMaskRuleActionConstraintDao)) {
                return typeof(EcmClientMaskRuleActionConstraintDaoSqlite);
            }
            if (t == typeof(EcmClientMaskRuleActionDao)) {
                return typeof(EcmClientMaskRuleActionDaoSqlite);
            }
            if (t == typeof(EcmClientMaskRuleConditionDao)) {
                return typeof(EcmClientMaskRuleConditionDaoSqlite);
            }
            if (t == typeof(EcmClientMaskRuleDao)) {
                return typeof(EcmClientMaskRuleDaoSqlite);
            }
            if (t == typeof(EcmClientMaskScheduleConstraintDao)) {
                return typeof(EcmClientMaskScheduleConstraintDaoSqlite);
            }
            if (t == typeof(EcmClientMaskScheduleFilterFieldDao)) {
                return typeof(EcmClientMaskScheduleFilterFieldDaoSqlite);
            }
            if (t == typeof(EcmClientMaskScheduleViewDao)) {
                return typeof(EcmClientMaskScheduleViewDaoSqlite);
            }
            if (t == typeof(EcmClientMaskScheduleViewGroupFlagDao)) {
                return typeof(EcmClientMaskScheduleViewGroupFlagDaoSqlite);
            }
            if (t == typeof(EcmClientMaskScheduleViewMappingDao)) {
                return typeof(EcmClientMaskScheduleViewMappingDaoSqlite);
            }
            if (t == typeof(EcmClientMaskSeparatorDao)) {
                return typeof(EcmClientMaskSeparatorDaoSqlite);
            }
            if (t == typeof(EcmClientMaskStructureDao)) {
                return typeof(EcmClientMaskStructureDaoSqlite);
            }
            if (t == typeof(EcmClientMaskStructureNodeDao)) {
                return typeof(EcmClientMaskStructureNodeDaoSqlite);
            }
            if (t == typeof(EcmClientMetaDao)) {
                return typeof(EcmClientMetaDaoSqlite);
            }
            // The tests run top to bottom, one per branch, and stop at the first match. An early
            // type returns after a few comparisons, while a type near the end passes through
            // almost the whole chain first.
            if (t == typeof(EcmCommitStatusDao)) {
                return typeof(EcmCommitStatusDaoSqlite);
            }
            if (t == typeof(EcmEmbeddedClientMaskConstraintDao)) {
                return typeof(EcmEmbeddedClientMaskConstraintDaoSqlite);
            }
            if (t == typeof(EcmEmbeddedClientMaskDao)) {
                return typeof(EcmEmbeddedClientMaskDaoSqlite);
            }
            if (t == typeof(EcmEmbeddedClientMaskValueDao)) {
                return typeof(EcmEmbeddedClientMaskValueDaoSqlite);
            }
            if (t == typeof(EcmFieldDefinitionConstraintDao)) {
                return typeof(EcmFieldDefinitionConstraintDaoSqlite);
            }
            if (t == typeof(EcmFieldDefinitionDao)) {
                return typeof(EcmFieldDefinitionDaoSqlite);
            }
            if (t == typeof(EcmFileDataDao)) {
                return typeof(EcmFileDataDaoSqlite);
            }
            if (t == typeof(EcmGlobalClientFilterDisplayFieldDao)) {
                return typeof(EcmGlobalClientFilterDisplayFieldDaoSqlite);
            }
            if (t == typeof(EcmGlobalFilterDao)) {
                return typeof(EcmGlobalFilterDaoSqlite);
            }
            if (t == typeof(EcmGlobalParamDao)) {
                return typeof(EcmGlobalParamDaoSqlite);
            }
            if (t == typeof(EcmIndexDefinitionDao)) {
                return typeof(EcmIndexDefinitionDaoSqlite);
            }
            if (t == typeof(EcmLocalEntryDao)) {
                return typeof(EcmLocalEntryDaoSqlite);
            }
            if (t == typeof(EcmPreferenceDao)) {
                return typeof(EcmPreferenceDaoSqlite);
            }
            if (t == typeof(EcmUserClaimDao)) {
                return typeof(EcmUserClaimDaoSqlite);
            }
            // Worked example: DaoTypeOf(typeof(EcmUserParamDao)) fails the first fifty-two tests,
            // matches on the fifty-third, and returns typeof(EcmUserParamDaoSqlite).
            if (t == typeof(EcmUserParamDao)) {
                return typeof(EcmUserParamDaoSqlite);
            }
            // These last two branches appear in reverse order compared with the factory methods.
            // Because the tests are exact, reordering them has no effect on any result.
            if (t == typeof(EcmClientMaskActionDao)) {
                return typeof(EcmClientMaskActionDaoSqlite);
            }
            if (t == typeof(EcmClientMaskVCardMappingEntryDao)) {
                return typeof(EcmClientMaskVCardMappingEntryDaoSqlite);
            }
            // Reached when no branch matched: a null argument, a subtype, an implementation type,
            // or any DAO type this provider has no factory for. All fifty-five comparisons have
            // run by this point. The caller receives null rather than an exception and must check
            // for it before using the result.
            return null;
        }
    }
}
