/*
 * Receives notices as rules run. It gets each trigger event with the constraints it set off, and
 * the start and end of each constraint, condition group and condition evaluation with their
 * results. It also gets each action run forward or in reverse, and failures of actions and
 * conditions with a reason.
 */
using System.Collections.Generic;
using SelriVex.Control;
using SelriVex.Rules.Triggers;

namespace SelriVex.Rules {
    public interface IRuleLogger {
        void ReceivedTrigger(RuleTriggerEvent triggerEvent, IEnumerable<RuleConstraint> triggeredConstraints);
        void StartedEvaluation(RuleConstraint constraint);
        void FinishedEvaluation(RuleConstraint constraint, bool result, bool stateChange);
        /// <summary>
        /// Condition groups are identified by an int rather than by an object.
        /// </summary>
        void StartedConditionGroupEvaluation(int group);
        void FinishedConditionGroupEvaluation(int group, bool result);
        void StartedConditionEvaluation(EcmClientMaskRuleCondition condition);
        void FinishedConditionEvaluation(EcmClientMaskRuleCondition condition, bool result);
        void ExecutingAction(EcmClientMaskRuleAction action, string value, bool reverse);
        void ActionFailed(EcmClientMaskRuleAction action, bool reverse, string reason);
        void ConditionFailed(EcmClientMaskRuleCondition condition, string reason);
    }
}
