/*
 * Collects rule-evaluation log output in memory so it can be read back as a string. A
 * TextRuleLogger writes into a UTF-8 StreamWriter over a MemoryStream. Each logging method here
 * passes its arguments unchanged to that inner logger. ToString returns everything written so far,
 * and it may be called repeatedly because the buffer is never cleared. Dispose releases the writer
 * and stream, so reading the text must happen before disposal.
 */
using SelriVex.Control;
using SelriVex.Rules.Triggers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SelriVex.Rules
{
    public class BufferedTextRuleLogger : IRuleLogger, IDisposable
    {
        /// <summary>
        /// Accumulates every byte logged over this object's lifetime; nothing resets it, so output
        /// only grows.
        /// </summary>
        private MemoryStream memoryStream;
        private StreamWriter streamWriter;
        private IRuleLogger textRuleLogger;

        public BufferedTextRuleLogger()
        {
            memoryStream = new MemoryStream();
            streamWriter = new StreamWriter(memoryStream, Encoding.UTF8);
            textRuleLogger = new TextRuleLogger(streamWriter);
        }

        public override string ToString()
        {
            // StreamWriter buffers internally, so without this flush the most recent entries would
            // be missing from the returned text.
            streamWriter.Flush();
            return Encoding.UTF8.GetString(memoryStream.ToArray());
        }

        #region IDisposable Support
        public  void Dispose()
        {
            // Disposing the writer also closes the memory stream it wraps. After this, ToString
            // can no longer flush and will throw.
            streamWriter.Dispose();
            memoryStream.Dispose();
        }
        #endregion

        /// <summary>
        /// This and every following method only delegate to the inner text logger, which does the
        /// formatting.
        /// </summary>
        public void ReceivedTrigger(RuleTriggerEvent triggerEvent, IEnumerable<RuleConstraint> triggeredConstraints)
        {
            textRuleLogger.ReceivedTrigger(triggerEvent, triggeredConstraints);
        }

        public void StartedEvaluation(RuleConstraint constraint)
        {
            textRuleLogger.StartedEvaluation(constraint);
        }

        public void FinishedEvaluation(RuleConstraint constraint, bool result, bool stateChange)
        {
            textRuleLogger.FinishedEvaluation(constraint, result, stateChange);
        }

        public void StartedConditionGroupEvaluation(int group)
        {
            textRuleLogger.StartedConditionGroupEvaluation(group);
        }

        public void FinishedConditionGroupEvaluation(int group, bool result)
        {
            textRuleLogger.FinishedConditionGroupEvaluation(group, result);
        }

        public void StartedConditionEvaluation(EcmClientMaskRuleCondition condition)
        {
            textRuleLogger.StartedConditionEvaluation(condition);
        }
        public void FinishedConditionEvaluation(EcmClientMaskRuleCondition condition, bool result)
        {
            textRuleLogger.FinishedConditionEvaluation(condition, result);
        }

        public void ExecutingAction(EcmClientMaskRuleAction action, string value, bool reverse)
        {
            textRuleLogger.ExecutingAction(action, value, reverse);
        }

        public void ActionFailed(EcmClientMaskRuleAction action, bool reverse, string reason)
        {
            textRuleLogger.ActionFailed(action, reverse, reason);
        }

        public void ConditionFailed(EcmClientMaskRuleCondition condition, string reason)
        {
            textRuleLogger.ConditionFailed(condition, reason);
        }
    }
}
