/*
 * Wraps a mask rule with an Active flag and one RuleConstraintAction per rule action, built once
 * in the constructor; a null rule throws.
 */
using SelriVex.Control;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelriVex.Rules
{
    public class RuleConstraint
    {
        private bool? isReversible;

        public RuleConstraint(EcmClientMaskRule rule)
        {
            Rule = rule ?? throw new ArgumentNullException("rule");
            ConstraintActions = Rule.Actions.Select(a => new RuleConstraintAction(a)).ToList();
        }

        public EcmClientMaskRule Rule { get; }

        public List<RuleConstraintAction> ConstraintActions { get; set; }

        /// <summary>
        /// Computed on first read and cached, so replacing ConstraintActions later does not change
        /// the result.
        /// </summary>
        public bool IsReversible => isReversible ?? (isReversible = ConstraintActions.Any(a => a.IsReversible)).Value;
        
        // whether this constraint is currently enabled or not. An inactive constraint does not get applied.
        public bool Active { get; set; }

        public EcmClientMaskRule.RULE_FLAG RuleFlag => Rule.RuleFlag;
    }
}
