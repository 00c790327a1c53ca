/*
 * Represents one rule of a client mask, with each scalar property reading and writing straight
 * through to the backing DAO record. Conditions and actions are loaded from their own tables by
 * this rule's DAO id on first access and then cached, and IsConstraint is derived from those
 * cached actions. The two booleans onloadonly and onsaveonly combine into RuleFlag, which
 * CanExecute compares with the current processing state to decide whether the rule applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control {

    /// <summary>
    /// This table is used to store field masks or rules of a client mask.
    /// </summary>
    public class EcmClientMaskRule : EcmControl<EcmClientMaskRuleDao, EcmClientMaskRule> {
        /// <summary>
        /// NONE, LOAD and SAVE serve as states passed to CanExecute, while LOAD_OR_SAVE only
        /// describes a rule whose two flags are both set.
        /// </summary>
        public enum RULE_FLAG {
            NONE, LOAD, SAVE, LOAD_OR_SAVE
        }

        public EcmClientMaskRule(Context.EcmContext context, EcmClientMaskRuleDao dao) : base(context, dao) { }

        public EcmClientMaskRule(Context.EcmContext context) : base(context, context.DaoProvider.EcmClientMaskRuleDaoInstance()) { }

        public override long Id {
            get => DAO.id;
            set => DAO.id = value;
        }

        [SOAP]
        public long remoteId {
            get => DAO.remoteId;
            set => DAO.remoteId = value;
        }

        [SOAP]
        public string name {
            get => DAO.name;
            set => DAO.name = value;
        }

        [SOAP]
        public int position {
            get => DAO.position;
            set => DAO.position = value;
        }

        [SOAP]
        public bool onloadonly {
            get => DAO.onloadonly;
            set => DAO.onloadonly = value;
        }

        [SOAP]
        public bool onsaveonly {
            get => DAO.onsaveonly;
            set => DAO.onsaveonly = value;
        }

        [SOAP]
        public bool stopProcessing {
            get => DAO.stopProcessing;
            set => DAO.stopProcessing = value;
        }

        [SOAPParent]
        public long EcmClientMaskId {
            get => DAO.EcmClientMaskId;
            set => DAO.EcmClientMaskId = value;
        }

        /// <summary>
        /// Filled by one query on the first read, keyed by the DAO id at that moment; later changes
        /// to Id do not reload it, and edits to the returned list are seen by later reads.
        /// </summary>
        private List<EcmClientMaskRuleCondition> conditions;
        [SOAP("conditions")]
        public List<EcmClientMaskRuleCondition> Conditions {
            get {
                if (this.conditions == null) {
                    this.conditions = EcmClientMaskRuleCondition.QueryByParent(Context, DAO.id).ToList();
                }

                return this.conditions;
            }
        }

        /// <summary>
        /// Loaded and cached the same way as the conditions list.
        /// </summary>
        private List<EcmClientMaskRuleAction> actions;
        [SOAP("actions")]
        public List<EcmClientMaskRuleAction> Actions {
            get {
                if (this.actions == null) {
                    this.actions = EcmClientMaskRuleAction.QueryByParent(Context, DAO.id).ToList();
                }

                return this.actions;
            }
        }

        /// <summary>
        /// Null until IsConstraint is first read, then fixed, so a rule with no actions stays false
        /// and later changes to Actions are not reflected.
        /// </summary>
        private bool? isConstraint;

        public bool IsConstraint {
            get {
                return this.isConstraint ??
                       (this.isConstraint = this.Actions.Any(a => a.IsReversible)).Value;
            }
        }

        /// <summary>
        /// The combined case is checked first; for example onloadonly true with onsaveonly false
        /// yields LOAD, and both false yields NONE.
        /// </summary>
        public RULE_FLAG RuleFlag {
            get {
                if (this.onloadonly && this.onsaveonly) {
                    return RULE_FLAG.LOAD_OR_SAVE;
                }

                if (this.onloadonly) {
                    return RULE_FLAG.LOAD;
                }

                if (this.onsaveonly) {
                    return RULE_FLAG.SAVE;
                }

                return RULE_FLAG.NONE;
            }
        }

        /// <summary>
        /// Checks if the rule can be processed for this state (RULE_FLAG.LOAD_OR_SAVE is invalid parameter!)
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool CanExecute(RULE_FLAG state) {
            if (state == RULE_FLAG.LOAD_OR_SAVE) {
                throw new ArgumentOutOfRangeException(nameof(state), "RuleFlag state can't be LOAD_OR_SAVE!");
            }

            // A rule with neither flag set runs in every state, including NONE.
            if (this.RuleFlag == RULE_FLAG.NONE) {
                return true;
            }

            // A rule flagged for both runs on load or save but not in the NONE state.
            if (this.RuleFlag == RULE_FLAG.LOAD_OR_SAVE) {
                return state != RULE_FLAG.NONE;
            }

            // Only single-flag rules reach here, so a LOAD rule checked with SAVE returns false.
            return this.RuleFlag == state;
        }
    }
}
