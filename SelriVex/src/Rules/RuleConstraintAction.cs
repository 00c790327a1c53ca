using SelriVex.Control;
using System;

namespace SelriVex.Rules
{
    /// <summary>
    /// Wrapper object to store additional action-state information
    /// needed for reversing or target action display
    /// </summary>
    public class RuleConstraintAction
    {
        /// <summary>
        /// Null is rejected so IsReversible can read the wrapped action without a null check.
        /// </summary>
        public RuleConstraintAction(EcmClientMaskRuleAction action)
        {
            RuleAction = action ?? throw new ArgumentNullException("action");
        }

        public EcmClientMaskRuleAction RuleAction { get; }

        public bool IsReversible => RuleAction.IsReversible;

        // whether the constraint action is currently active
        public bool IsActive { get; set; }

        // the action value when the constraint is reversed
        public string ReverseValue { get; set; }
    }
}
