/*
 * Writes one human-readable log of rule processing to a single writer, one call per engine event.
 * A trigger entry comes first, followed by blocks for each rule, its condition groups, its
 * conditions and its actions. Indentation shows nesting: the rule at two spaces, groups and
 * conditions at four. The class keeps no state of its own beyond the writer, so it does not
 * enforce the order of calls; the layout only reads correctly when the caller makes the calls in
 * nested order.
 */
using SelriVex.Control;
using SelriVex.Rules.Triggers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SelriVex.Rules
{
    /// <summary>
    /// Writes a plain-text, indented log of trigger handling and rule evaluation to the given
    /// writer; it never flushes or disposes the writer, so the owner must.
    /// </summary>
    public class TextRuleLogger : IRuleLogger
    {
        /// <summary>
        /// Every method writes complete lines straight to this writer, so the order of lines in the
        /// log is the order of the calls.
        /// </summary>
        private readonly StreamWriter writer;

        /// <summary>
        /// The writer is not checked here, so a null writer only fails at the first logging call.
        /// </summary>
        public TextRuleLogger(StreamWriter writer)
        {
            this.writer = writer;
        }

        public void ReceivedTrigger(RuleTriggerEvent triggerEvent, IEnumerable<RuleConstraint> triggeredConstraints)
        {
            writer.WriteLine("Received Trigger: " + TriggerString(triggerEvent));
            // The constraints are enumerated once when the text is built; for example, rules named
            // "A" and "B" produce "{A, B}".
            writer.WriteLine("Constraint evaluations triggered: " + ConstraintsString(triggeredConstraints));
        }

        public void StartedEvaluation(RuleConstraint constraint)
        {
            writer.WriteLine("_________________________");
            writer.WriteLine(" NEW RULE");
            writer.WriteLine("_________________________");
            // The rule's name is read through constraint.Rule, so the constraint and its rule must
            // be non-null.
            writer.WriteLine("  Evaluating " + constraint.Rule.name + "...");
        }

        public void FinishedEvaluation(RuleConstraint constraint, bool result, bool stateChange)
        {
            writer.WriteLine("  -> " + (result ? "Positive" : "Negative") + " evaluation for " + constraint.Rule.name);
            // A state change adds nothing extra to the log; only an evaluation that left the state
            // unchanged gets the marker line.
            if (!stateChange)
            {
                writer.WriteLine("     [no state change]");
            }
        }

        public void StartedConditionGroupEvaluation(int group)
        {
            writer.WriteLine("    Group " + group + "...");
        }

        public void FinishedConditionGroupEvaluation(int group, bool result)
        {
            writer.WriteLine("    -> Group " + group + (result ? " positive" : " negative"));
        }

        public void StartedConditionEvaluation(EcmClientMaskRuleCondition condition)
        {
            // The condition is written with its ToString text; in string concatenation a null
            // condition just adds nothing.
            writer.WriteLine("    Condition " + condition + "...");
        }

        public void FinishedConditionEvaluation(EcmClientMaskRuleCondition condition, bool result)
        {
            writer.WriteLine("    -> Condition " + condition + (result ? " positive" : " negative"));
        }

        /// <summary>
        /// The embedded "\n" puts the values on a second line whatever the platform's newline is.
        /// </summary>
        public void ExecutingAction(EcmClientMaskRuleAction action, string solvedValue, bool reverse)
        {
            // Logs both the raw action value and its solved form, so placeholder resolution can be
            // checked.
            writer.WriteLine("  " + (reverse ? "Reversing" : "Executing") + " action " + action + "\n   { ActionValue: " + action.value + "; Resolved: " + solvedValue + " }");
        }

        public void ActionFailed(EcmClientMaskRuleAction action, bool reverse, string reason)
        {
            writer.WriteLine("  -> " + (reverse ? "Reversing" : "Executing") + " action " + action + " failed: " + reason);
        }

        public void ConditionFailed(EcmClientMaskRuleCondition action, string reason)
        {
            writer.WriteLine("  -> Condition check " + action + " failed: " + reason);
        }

        #region To-String Helpers

        private string ConstraintsString(IEnumerable<RuleConstraint> triggeredConstraints)
        {
            return "{" + string.Join(", ", triggeredConstraints.Select(c => c.Rule.name)) + "}";
        }

        /// <summary>
        /// Lists only what is set on the event, joined with commas; a Never flag counts as no flag,
        /// and an empty event is written as "{}".
        /// </summary>
        private string TriggerString(RuleTriggerEvent triggerEvent)
        {
            StringBuilder sb = new StringBuilder();

            if (triggerEvent.ChangedField != null)
            {
                sb.Append("FieldValue Changed: " + triggerEvent.ChangedField);
            }

            if (triggerEvent.ClickedButton != null)
            {
                // A non-empty builder means an earlier entry exists, so commas only ever fall
                // between entries. For example, ChangedField "Price" with ClickedButton "Save"
                // gives "{FieldValue Changed: Price, Button Clicked: Save}".
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.Append("Button Clicked: " + triggerEvent.ClickedButton);
            }

            if (triggerEvent.ClickedSeparator != null)
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.Append("Separator Toggled: " + triggerEvent.ClickedSeparator);
            }

            // The flag is compared with NONE, so only a flag other than NONE is listed.
            if (triggerEvent.RuleFlag != EcmClientMaskRule.RULE_FLAG.NONE)
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.Append("Flag: " + triggerEvent.RuleFlag);
            }

            return "{" + sb + "}";
        }

        #endregion
    }
}
