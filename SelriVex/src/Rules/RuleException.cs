/*
 * Rule error that carries either the condition or the action involved; each constructor sets only
 * one of them, leaving the other null, and passes the message to the base exception.
 */
using SelriVex.Control;
using SelriVex.Tools;

namespace SelriVex.Rules
{
    public class RuleException : PrinozaException
    {
        private readonly EcmClientMaskRuleCondition condition;
        private readonly EcmClientMaskRuleAction action;

        public RuleException(EcmClientMaskRuleCondition condition, string message) : base(message)
        {
            this.condition = condition;
        }

        public RuleException(EcmClientMaskRuleAction action, string message) : base(message)
        {
            this.action = action;
        }
    }
}
