/*
 * Records what started a rule run: a RULE_FLAG plus at most one origin, either a clicked button or
 * a changed field with its kind of change. The button and field constructors chain to the
 * flag-only one. ClickedSeparator has no setter and no constructor here, so it stays null.
 */
using static SelriVex.Control.EcmClientMaskRule;

namespace SelriVex.Rules.Triggers
{
	public class RuleTriggerEvent
	{
		public RULE_FLAG RuleFlag { get; }
		public Control.EcmClientMaskSeparator ClickedSeparator { get; } = null;
		public Control.EcmClientMaskButton ClickedButton { get; } = null;
		public Control.EcmFieldDefinition ChangedField { get; } = null;
		public Storage.Entry.FieldChangedFlag ChangedFlag { get; } = Storage.Entry.FieldChangedFlag.NoChange;

		public RuleTriggerEvent(RULE_FLAG ruleFlag = RULE_FLAG.NONE)
		{
			RuleFlag = ruleFlag;
		}

		public RuleTriggerEvent(Control.EcmClientMaskButton button, RULE_FLAG ruleFlag = RULE_FLAG.NONE) : this(ruleFlag)
		{
			ClickedButton = button;
		}

		public RuleTriggerEvent(Control.EcmFieldDefinition field, Storage.Entry.FieldChangedFlag changedFlag, RULE_FLAG ruleFlag = RULE_FLAG.NONE) : this(ruleFlag)
		{
			ChangedField = field;
			ChangedFlag = changedFlag;
		}
	}
}
