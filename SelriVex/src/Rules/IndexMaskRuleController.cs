/*
 * Applies a document index mask's client rules to that mask's field data and UI. The constructor
 * turns each of the mask's rules into a RuleConstraint. The public Trigger methods (button click,
 * field change, load, save) each pick the relevant constraints and evaluate them one after
 * another. A constraint's condition groups are OR'd together, and the conditions inside one group
 * are AND'd. When the outcome differs from the constraint's stored Active state, its actions are
 * executed or reversed through the IndexMaskController, the Data provider and the
 * PlaceholderSolver. Setting a field value from an action re-enters TriggerFieldValueChange, so
 * rules can cascade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelriVex.Control;
using SelriVex.Rules.Triggers;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Logger;

namespace SelriVex.Rules
{
    /// <summary>
    /// Controller that applies EcmClientMaskRules to a specific IndexMask.
    /// </summary>
    public class IndexMaskRuleController
    {
        /// <summary>
        /// The value per data provider field
        /// </summary>
        public IFieldDataProvider Data { get; set; }

        /// <summary>
        /// Field values of the parent item; read only by ONPARENTMASKFIELDVALUE conditions, and a
        /// null value makes those reads yield null.
        /// </summary>
        public IFieldDataProvider ParentData { get; set; }

        /// <summary>
        /// The controller of the index mask that the rules are applied to.
        /// </summary>
        public IIndexMaskController IndexMaskController { get; set; }

        /// <summary>
        /// The index mask that the rules are applied to.
        /// </summary>
        public EcmClientMask IndexMask { get; }

        /// <summary>
        /// Optional parent mask of type QUERY; the ONPARENTMASK condition compares its remoteId
        /// with the condition's compareMaskId.
        /// </summary>
        public EcmClientMask ParentQueryMask { get; }

        private readonly EcmClientMask _parentIndexMask;

        /// <summary>
        /// Set only by TriggerOnLoad; ONMASKACTION reads it to decide between "Update" and
        /// "Create", so until a load trigger it holds the enum's default.
        /// </summary>
        public INDEX_MODE MaskMode { get; private set; }
        
        /// <summary>
        /// One entry per mask rule plus any added through AddConstraint; each entry carries the
        /// Active state that EvaluateConstraint compares against.
        /// </summary>
        private List<RuleConstraint> Constraints;

        /// <summary>
        /// Null whenever Data is null, so conditions that need the context fail and are caught as
        /// false in CheckCondition.
        /// </summary>
        private Context.EcmContext Context => Data?.Context;

        /// <summary>
        /// The masks' type strings are checked against the exact upper-case values; a null parent
        /// mask is accepted and skips its check.
        /// </summary>
        public IndexMaskRuleController(EcmClientMask indexMask, EcmClientMask parentQueryMask = null, EcmClientMask parentIndexMask = null)
        {
            IndexMask = indexMask ?? throw new ArgumentNullException(nameof(indexMask));
            ParentQueryMask = parentQueryMask;
            _parentIndexMask = parentIndexMask;

            if (indexMask.type != "INDEX")
            {
                throw new ArgumentOutOfRangeException("indexMask has to be of type INDEX");
            }
            
            if (parentQueryMask != null && parentQueryMask.type != "QUERY")
            {
                throw new ArgumentOutOfRangeException("parentQueryMask has to be of type QUERY");
            }

            if (parentIndexMask != null && parentIndexMask.type != "INDEX")
            {
                throw new ArgumentOutOfRangeException("parentIndexMask has to be of type INDEX");
            }

            // Built once here; the list order is the order in which constraints are evaluated on
            // every trigger.
            Constraints = IndexMask.MaskRules
                .Select(rule => new RuleConstraint(rule))
                .ToList();
        }

        /// <summary>
        /// Triggers rules associated with a <see cref="EcmClientMaskButton"/>.
        /// </summary>
        /// <param name="button">The triggering button.</param>
        /// <returns>A task.</returns>
        public async Task TriggerButtonAsync(EcmClientMaskButton button)
        {
            // A null button selects no rules and is ignored rather than raising an error.
            if(button == null)
            {
                return;
            }

            var triggerEvent = new RuleTriggerEvent(button, EcmClientMaskRule.RULE_FLAG.NONE);

            // Selects every rule that has at least one ONBUTTONCLICK condition for this button;
            // the rule's other conditions are still checked during evaluation.
            var constraints = FindConstraints(c => c.type == "ONBUTTONCLICK" && c.CompareButton == button);

            Logger?.ReceivedTrigger(triggerEvent, constraints);

            await EvaluateConstraints(constraints, triggerEvent).ConfigureAwait(false);
        }

        /// <summary>
        /// Triggers rules associated with a <see cref="EcmFieldDefinition"/>.
        /// </summary>
        /// <param name="field">The triggering field.</param>
        /// <param name="changedFlag">The origin of the change.</param>
        /// <returns>A task.</returns>
        public async Task TriggerFieldValueChange(EcmFieldDefinition field, Entry.FieldChangedFlag changedFlag)
        {
            // A null field is ignored, so SetFieldValue and callers cannot start an evaluation
            // without a field.
            if (field == null)
            {
                return;
            }
            
            var triggerEvent = new RuleTriggerEvent(field, changedFlag, EcmClientMaskRule.RULE_FLAG.NONE);
            // A rule is picked when a field-value condition either reads this field or compares
            // against it, so changing either side re-evaluates the comparison.
            var constraints = FindConstraints(c => c.type == "ONMASKFIELDVALUE" && (c.TargetField == field || c.CompareField == field));

            Logger?.ReceivedTrigger(triggerEvent, constraints);

            await EvaluateConstraints(constraints, triggerEvent).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Triggers rules that should be executed when the index mask loads.
        /// </summary>
        /// <returns>A task.</returns>
        public async Task TriggerOnLoad(INDEX_MODE maskMode)
        {
            // Stored before evaluation so that ONMASKACTION conditions in this same pass already
            // see the new mode.
            MaskMode = maskMode;

            var triggerEvent = new RuleTriggerEvent(EcmClientMaskRule.RULE_FLAG.LOAD);
            // Load runs every constraint except those flagged SAVE only, so LOAD, LOAD_OR_SAVE and
            // NONE rules all take part; Rule.CanExecute still filters by the LOAD flag later.
            var constraints = Constraints.Where(c => c.RuleFlag != EcmClientMaskRule.RULE_FLAG.SAVE);

            Logger?.ReceivedTrigger(triggerEvent, constraints);

            await EvaluateConstraints(constraints, triggerEvent).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Triggers rules when the saving is triggered.
        /// </summary>
        /// <returns>A task.</returns>
        public async Task TriggerOnSave()
        {
            var triggerEvent = new RuleTriggerEvent(EcmClientMaskRule.RULE_FLAG.SAVE);
            // Only SAVE and LOAD_OR_SAVE rules take part in a save.
            var constraints = Constraints.Where(c => c.RuleFlag == EcmClientMaskRule.RULE_FLAG.SAVE || c.RuleFlag == EcmClientMaskRule.RULE_FLAG.LOAD_OR_SAVE);

            Logger?.ReceivedTrigger(triggerEvent, constraints);

            await EvaluateConstraints(constraints, triggerEvent).ConfigureAwait(false);
        }
        
        /// <summary>
        /// The list is not sorted, so an added constraint is evaluated after all constraints built
        /// from the mask rules.
        /// </summary>
        public void AddConstraint(RuleConstraint constraint)
        {
            Constraints.Add(constraint);
        }

        /// <summary>
        /// Each constraint is awaited before the next starts, so an earlier rule's value changes
        /// are visible to later rules in the same trigger.
        /// </summary>
        private async Task EvaluateConstraints(IEnumerable<RuleConstraint> constraints, RuleTriggerEvent triggerEvent)
        {
            foreach(var constraint in constraints)
            {
                await EvaluateConstraint(constraint, triggerEvent).ConfigureAwait(true);
            }
        }
        
        /// <summary>
        /// Actions run only when the condition outcome differs from the stored Active state. For a
        /// reversible rule that is true on load, Active goes false→true and its actions execute; a
        /// later true does nothing, and a later false reverses them. A non-reversible rule never
        /// stays Active, so it executes again on every true outcome and is never reversed.
        /// </summary>
        private async Task EvaluateConstraint(RuleConstraint constraint, RuleTriggerEvent triggerEvent)
        {
            Logger?.StartedEvaluation(constraint);

            var check = CheckConditions(constraint, triggerEvent);

            Logger?.FinishedEvaluation(constraint, check, !constraint.Active.Equals(check));

            if (!constraint.Active.Equals(check))
            {
                if (check)
                {
                    await ExecuteActionsAsync(constraint);
                }
                else
                {
                    await ReverseActionsAsync(constraint);
                }

                // Keeping Active false for non-reversible constraints is what lets them fire
                // repeatedly.
                constraint.Active = check && constraint.IsReversible;
            }
        }

        /// <summary>
        /// Failures are handled per action: an exception is logged and the loop moves on, so one
        /// broken action does not stop the remaining ones.
        /// </summary>
        private async Task ExecuteActionsAsync(RuleConstraint constraint)
        {
            foreach (var action in constraint.ConstraintActions)
            {
                try
                {
                    // Skipping already active actions stops a reversible action from being applied
                    // twice while its effect is still in place.
                    if (action.IsActive)
                    {
                        continue;
                    }

                    await ExecuteActionAsync(action).ConfigureAwait(true);
                    
                    // Only reversible actions are marked active, because only those are ever
                    // undone by ReverseActionsAsync.
                    if (action.IsReversible)
                    {
                        action.IsActive = true;
                    }
                }
                catch (Exception e)
                {
                    Logger?.ActionFailed(action.RuleAction, false, e.Message);
                    Log.Error(LOG_CHANNEL.RULE, "Could not execute EcmClientMaskRule: (" + constraint.Rule.name + ")[" + constraint.Rule.remoteId + "]", action, e);
                }
            }
        }

        /// <summary>
        /// Undoes only actions that are reversible and currently active, then clears their active
        /// mark so a later execution applies them again.
        /// </summary>
        private async Task ReverseActionsAsync(RuleConstraint constraint)
        {
            Log.Info(LOG_CHANNEL.RULE, "Rule: Reversing actions on '" + constraint.Rule.name + "' [" + constraint.Rule.remoteId + "]");

            foreach (var action in constraint.ConstraintActions.Where(a => a.IsReversible))
            {
                try
                {
                    if (!action.IsReversible || !action.IsActive)
                    {
                        continue;
                    }

                    await ExecuteActionAsync(action, true).ConfigureAwait(true);
                    
                    action.IsActive = false;
                }
                catch (Exception e)
                {
                    Logger?.ActionFailed(action.RuleAction, true, e.Message);
                    Log.Error(LOG_CHANNEL.RULE, "Could not execute EcmClientMaskRule: (" + constraint.Rule.name + ")[" + constraint.Rule.remoteId + "]", action, e);
                }
            }
        }

        /// <summary>
        /// Carries out one rule action on the mask, either forward or reversed. Forward runs take
        /// the action value with placeholders resolved against the target field's data type, or
        /// UNKNOWN when there is no target field. Reversed runs use the action's stored
        /// ReverseValue. The action type is matched case-insensitively by upper-casing it, and a
        /// type with no matching case does nothing. Many one-shot actions do nothing when reversed.
        /// Toggle actions pass the reverse flag as the enabled/visible state, so a forward run
        /// hides or disables and a reverse run restores.
        /// </summary>
        public async Task ExecuteActionAsync(RuleConstraintAction action, bool reverse = false)
        {
            var ruleAction = action.RuleAction;

            var actionType = ruleAction.type.ToUpper();

            var value = reverse ? action.ReverseValue : 
                PlaceholderSolver.Solve(action.RuleAction.value, action.RuleAction.TargetField?.DataType ?? DataType.UNKNOWN, PlaceholderContext);

            Logger?.ExecutingAction(action.RuleAction, value, reverse);

            switch (actionType)
            {
                case "ALERT":
                    if (reverse)
                    {
                        break;
                    }

                    // Alerts are one-shot; there is nothing to undo, so the reverse branch above
                    // skips them.
                    IndexMaskController?.ShowAlert(action.RuleAction.alertTitle, action.RuleAction.alertIcon, action.RuleAction.alertIconColor, value);
                    break;
                case "SHOWHINT":
                    // The last argument shows the hint on a forward run and removes it on a
                    // reverse run.
                    IndexMaskController?.ShowHint(value, action.RuleAction.alertIcon, action.RuleAction.alertIconColor, !reverse);
                    break;
                case "SETVALUE":
                    if (reverse)
                    {
                        break;
                    }

                    // Goes through SetFieldValue, which may re-trigger field-change rules on the
                    // target field.
                    await SetFieldValue(ruleAction.TargetField, value);
                    break;
                case "SETVALUEFROMNST":
                    if (reverse)
                    {
                        break;
                    }

                    // The lookup resolves a foreign field using the current data and placeholders;
                    // only the first returned row is used.
                    var lookupValue = await action.RuleAction.ForeignFieldLookup(Data, PlaceholderContext, false);

                    if (lookupValue != null && lookupValue.Any())
                    {
                        // Reads the configured source field from that first row and writes it to
                        // the target field.
                        await SetFieldValue(ruleAction.TargetField, lookupValue[0][action.RuleAction.SourceField.name, false, Entry.FieldChangedFlag.Unknown]).ConfigureAwait(false);
                        break;
                    }
                   
                    // An empty or null lookup result ends up as a logged failure in
                    // ExecuteActionsAsync, and the target field keeps its value.
                    throw new RuleException(ruleAction, "Could not find lookup value.");
                case "SETMANDATORY":
                    // Forward makes the field required and reverse makes it optional again;
                    // ISMANDATORY conditions also count this action while its rule is active.
                    IndexMaskController?.SetFieldRequired(ruleAction.TargetField, !reverse);
                    break;
                case "DISABLEFIELD":
                    IndexMaskController?.SetFieldEnabled(ruleAction.TargetField, reverse);
                    break;
                case "HIDEFIELD":
                    IndexMaskController?.SetFieldVisible(ruleAction.TargetField, reverse);
                    break;
                case "HIDEFIELDROW":
                    IndexMaskController?.SetFieldRowVisible(ruleAction.TargetField, reverse);
                    break;
                case "SHOWSECTION":
                    if (reverse)
                    {
                        break;
                    }

                    IndexMaskController?.SetSectionVisible(ruleAction.TargetSeparator, true);
                    break;
                case "HIDESECTION":
                    if (reverse)
                    {
                        break;
                    }

                    IndexMaskController?.SetSectionVisible(ruleAction.TargetSeparator, false);
                    break;
                case "OPENSECTION":
                    if (reverse)
                    {
                        break;
                    }

                    IndexMaskController?.SetSectionExpanded(ruleAction.TargetSeparator, true);
                    break;
                case "CLOSESECTION":
                    if (reverse)
                    {
                        break;
                    }

                    IndexMaskController?.SetSectionExpanded(ruleAction.TargetSeparator, false);
                    break;
                case "HIDEEMBEDDED":
                    IndexMaskController?.SetEmbeddedMaskVisible(ruleAction.TargetEmbeddedMask, reverse);
                    break;
                case "HIGHLIGHT":
                    if (reverse)
                    {
                        break;
                    }

                    IndexMaskController?.FocusField(ruleAction.TargetField);
                    break;
                case "SETCOLOR":
                    IndexMaskController?.SetFieldColor(ruleAction.TargetField, value);
                    // The undo value is recorded only after the colour has been applied, so a
                    // later reverse run sets the field colour to black.
                    action.ReverseValue = "black";
                    break;
                case "DISABLEFORM":
                    IndexMaskController?.SetFormEnabled(reverse);
                    break;
                case "SETLABEL":
                    if (reverse)
                    {
                        break;
                    }

                    IndexMaskController?.SetLabel(ruleAction.TargetLabel, value);
                    break;
                case "HIDELABEL":
                    IndexMaskController?.SetLabelVisible(ruleAction.TargetLabel, reverse);
                    break;
                case "SETCELLCOLOR":
                    IndexMaskController?.SetCellColor(ruleAction.TargetField, value);
                    // A reversed cell colour becomes transparent rather than black.
                    action.ReverseValue = "transparent";
                    break;
                case "SETLABELCOLOR":
                    IndexMaskController?.SetLabelColor(ruleAction.TargetLabel, value);
                    action.ReverseValue = "black";
                    break;
                case "SETBORDERCOLOR":
                    IndexMaskController?.SetBorderColor(ruleAction.TargetField, value);
                    action.ReverseValue = "black";
                    break;
                case "CLEARFIELD":
                    if (reverse)
                    {
                        break;
                    }

                    // Clearing writes null, and SetFieldValue skips it when the field is already
                    // equal to null.
                    await SetFieldValue(ruleAction.TargetField, null);
                    break;
                case "CREATEDOCUMENT":
                    if (reverse)
                    {
                        break;
                    }

                    // The three-argument CreateDocument call selects the creation mode, and its
                    // last flag picks multiple files or photos in the WITHFILES and WITHPHOTOS
                    // variants.
                    IndexMaskController?.CreateDocument(ruleAction.TargetEmbeddedMask, INDEX_MODE.CREATE_WITHOUT_FILE, false);
                    break;
                case "CREATEDOCUMENTWITHFILE":
                    if (reverse)
                    {
                        break;
                    }

                    IndexMaskController?.CreateDocument(ruleAction.TargetEmbeddedMask, INDEX_MODE.CREATE_WITH_FILE, false);
                    break;
                case "CREATEDOCUMENTWITHFILES":
                    if (reverse)
                    {
                        break;
                    }

                    IndexMaskController?.CreateDocument(ruleAction.TargetEmbeddedMask, INDEX_MODE.CREATE_WITH_FILE, true);
                    break;
                case "CREATEDOCUMENTWITHPHOTO":
                    if (reverse)
                    {
                        break;
                    }

                    IndexMaskController?.CreateDocument(ruleAction.TargetEmbeddedMask, INDEX_MODE.CREATE_WITH_CAMERA, false);
                    break;
                case "CREATEDOCUMENTWITHPHOTOS":
                    if (reverse)
                    {
                        break;
                    }

                    IndexMaskController?.CreateDocument(ruleAction.TargetEmbeddedMask, INDEX_MODE.CREATE_WITH_CAMERA, true);
                    break;
                case "DISABLESECTION":
                    IndexMaskController?.SetSectionEnabled(ruleAction.TargetSeparator, reverse);
                    break;

                case "SETERROR":
                case "DISABLEUPLOAD":
                    // SETERROR and DISABLEUPLOAD both block saving on a forward run and allow it
                    // again when reversed.
                    AllowSave = reverse;
                    IndexMaskController?.AllowSave(reverse);
                    break;
                case "CLOSEITEM":
                    // Runs the same way forward and reversed, so reversing a rule that closes the
                    // item closes it again.
                    IndexMaskController?.CloseItem();
                    break;
                case "UPDATECHECKLIST":
                    if (!reverse)
                    {
                        IndexMaskController?.UpdateChecklist(ruleAction.TargetField);
                    }
                    break;
            }
        }

        /// <summary>
        /// Evaluates a single condition and logs both its start and its result. Any exception
        /// thrown by a type-specific check, including RuleExceptions from the field lookups, is
        /// caught, logged and turned into false, so a broken condition fails its group instead of
        /// aborting the rule.
        /// </summary>
        private bool CheckCondition(EcmClientMaskRuleCondition condition, RuleConstraint constraint, RuleTriggerEvent triggerEvent)
        {
            Logger?.StartedConditionEvaluation(condition);

            var result = CheckCond();

            Logger?.FinishedConditionEvaluation(condition, result);
            return result;
            bool CheckCond()
            {
                try
                {
                    switch (condition.type)
                    {
                        case "ONMASKFIELDVALUE":
                            if (condition.TargetField == null)
                            {
                                return false;
                            }

                            switch (condition.compareType)
                            {
                                case "CHANGEDLOCAL":
                                    // True only in the evaluation started by a change to this very
                                    // field; on load, save or button triggers ChangedField does
                                    // not match.
                                    return triggerEvent.ChangedField == condition.TargetField;
                                case "CHANGEDBYUSER":
                                    // Changes written by rules carry the Rule flag, so rule
                                    // cascades do not satisfy a CHANGEDBYUSER condition.
                                    return triggerEvent.ChangedField == condition.TargetField &&
                                           triggerEvent.ChangedFlag == Entry.FieldChangedFlag.User;
                                default:
                                    // Any other compareType is a value comparison of the current
                                    // field value against a compare field or literal, interpreted
                                    // with the target field's data type.
                                    return ValueComparator.Compare(FindTargetFieldValue(condition), FindCompareObject(condition), condition.compareType, condition.TargetField.DataType);
                            }
                        case "ONBUTTONCLICK":
                            if (condition.CompareButton == null)
                            {
                                return false;
                            }
                            return triggerEvent.ClickedButton == condition.CompareButton;
                        case "ONUSERPARAM":
                            // The parameter name itself may hold placeholders, which are resolved
                            // before the parameter is looked up; the comparison is done as
                            // strings.
                            return ValueComparator.Compare(EcmUserParam.Get(Context, PlaceholderSolver.Solve(condition.targetParam, DataType.UNKNOWN, PlaceholderContext)), FindCompareObject(condition), condition.compareType, DataType.STRING);
                        case "ONCONFIGPARAM":
                            return ValueComparator.Compare(EcmGlobalParam.Get(Context, PlaceholderSolver.Solve(condition.targetParam, DataType.UNKNOWN, PlaceholderContext)), FindCompareObject(condition), condition.compareType, DataType.STRING);
                        case "ONMASKACTION":
                            // Any mode other than UPDATE counts as "Create", and the condition's
                            // compareValue is compared literally, without placeholder resolution.
                            return ValueComparator.Compare(MaskMode == INDEX_MODE.UPDATE ? "Update" : "Create", condition.compareValue, condition.compareType, DataType.STRING);
                        case "ONPARENTMASKFIELDVALUE":
                            if (condition.TargetField == null)
                            {
                                return false;
                            }
                            // The target value comes from ParentData, while FindCompareObject is
                            // called without its parent flag, so a CompareField is read from the
                            // current item's Data.
                            return ValueComparator.Compare(FindTargetFieldValue(condition, true), FindCompareObject(condition), condition.compareType, condition.TargetField.DataType);
                        case "ISMANDATORY":
                            if (condition.TargetField == null)
                            {
                                return false;
                            }
                            // Looks up the mask field whose EcmField is the condition's target; if
                            // none is found, the exception below is caught in CheckCond and the
                            // condition is false.
                            var maskField = IndexMask.MaskFields.FirstOrDefault(f => f.EcmField == condition.TargetField);

                            if (maskField == null)
                            {
                                throw new RuleException(condition, "Could not find MaskField for EcmField " + condition.TargetField);
                            }
                            
                            if (maskField.required)
                            {
                                return true;
                            }

                            // Counts as mandatory when any active constraint has a SETMANDATORY
                            // action on the condition's target field.
                            return Constraints.Any(c => c.Active && c.Rule.Actions.Any(a => a.type == "SETMANDATORY" && a.TargetField == condition.TargetField));
                        case "ONMAINMASK":
                            // Compares the mask references, not their ids.
                            return IndexMask == condition.CompareMask;
                        case "ONMASKSEPARATORTOGGLE":
                            if (condition.CompareSeparator == null)
                            {
                                return false;
                            }
                            return triggerEvent.ClickedSeparator == condition.CompareSeparator;
                        case "ONPARENTMASK":
                            // Without a parent query mask this condition is false.
                            return ParentQueryMask != null && ParentQueryMask.remoteId == condition.compareMaskId;
                        case "ONCURRENTUSER":
                            // The second HasClaim argument is false for a user id and true for a
                            // group id below.
                            return EcmUserClaim.HasClaim(Context, condition.compareUserId.ToString(), false);
                        case "ONCURRENTUSERGROUP":
                            return EcmUserClaim.HasClaim(Context, condition.compareGroupId, true);
                        case "ONCURRENTCUSTOMER":
                            // The tenant setting is compared as an integer with the compare field
                            // or the resolved compareValue.
                            return ValueComparator.Compare(Context.Config.TENANT, FindCompareObject(condition), condition.compareType, DataType.INTEGER);
                        case "ONPLAINVALUE":
                            // Both sides are taken literally from the condition, with no field
                            // lookup and no placeholder resolution.
                            return ValueComparator.Compare(condition.targetParam, condition.compareValue, condition.compareType, DataType.UNKNOWN);
                        default:
                            // An unrecognised condition type fails, which fails its whole group.
                            return false;
                    }
                }
                catch (Exception e)
                {
                    Logger?.ConditionFailed(condition, e.Message);
                    Log.Error(LOG_CHANNEL.RULE, "Could not check EcmClientMaskRuleCondition [" + condition.remoteId + "]", e);
                    return false;
                }
            }
        }

        /// <summary>
        /// All conditions sharing the given filterGroup must be true (logical AND). It stops at the
        /// first failing one, so later conditions in that group are not checked or logged.
        /// </summary>
        private bool CheckConditionGroup(RuleConstraint constraint, RuleTriggerEvent triggerEvent, int group)
        {
            Logger?.StartedConditionGroupEvaluation(group);

            foreach (var condition in constraint.Rule.Conditions)
            {
                if (condition.filterGroup == group)
                {
                    Log.Info(LOG_CHANNEL.RULE, "Rule: Checking Condition [" + condition.remoteId + "] " + condition.type + (condition.TargetField != null ? " " + condition.TargetField : ""));

                    if (!CheckCondition(condition, constraint, triggerEvent))
                    {
                        Logger?.FinishedConditionGroupEvaluation(group, false);
                        return false;
                    }

                    Logger?.FinishedConditionGroupEvaluation(group, true);
                }
            }

            return true;
        }

        /// <summary>
        /// First asks the rule whether it may run for the trigger's flag. It then ORs the distinct
        /// filter groups: with conditions A and B in group 1 and C in group 2, the result is (A
        /// &amp;&amp; B) || C. Any() stops at the first group that passes.
        /// </summary>
        private bool CheckConditions(RuleConstraint constraint, RuleTriggerEvent triggerEvent)
        {
            if (!constraint.Rule.CanExecute(triggerEvent.RuleFlag))
            {
                return false;
            }

            if (constraint.Rule.Conditions.Any())
            {
                // Groups are checked in the order their ids first appear in Conditions.
                return constraint.Rule.Conditions.Select(c => c.filterGroup).Distinct().Any(group => CheckConditionGroup(constraint, triggerEvent, group));
            }

            // Nothing to check, conditions are empty
            return true;
        }

        /// <summary>
        /// Returns a deferred query over Constraints, so it is evaluated only when the logger or
        /// EvaluateConstraints enumerates it.
        /// </summary>
        private IEnumerable<RuleConstraint> FindConstraints(Func<EcmClientMaskRuleCondition, bool> conditionSelector)
        {
            return Constraints.Where(constraint => constraint.Rule.Conditions.Any(conditionSelector));
        }

        /// <summary>
        /// Recorded by the SETERROR and DISABLEUPLOAD actions.
        /// </summary>
        private bool _allowSave = true;
        private bool AllowSave
        {
            set { _allowSave = value; }
        }

        /// <summary>
        /// Writes a value produced by a rule and lets dependent rules react to it. If the field
        /// already holds an equal value, nothing is written and no trigger fires, and this is what
        /// ends rule chains that keep setting the same value. Otherwise the value is stored with
        /// the Rule flag, field-change rules run, and only then is the controller told to refresh
        /// the field display.
        /// </summary>
        private async Task SetFieldValue(EcmFieldDefinition ecmField, object value)
        {
            if (Entry.EqualInValue(Data[ecmField.name, Entry.FieldChangedFlag.Unknown, ""], value, ecmField))
            {
                return;
            }

            Data[ecmField.name, Entry.FieldChangedFlag.Rule, "MaskRule"] = value;

            await TriggerFieldValueChange(ecmField, Entry.FieldChangedFlag.Rule).ConfigureAwait(true);

            IndexMaskController?.UpdateFieldValue(ecmField);
        }

        /// <summary>
        /// Supplies the context for every PlaceholderSolver call in this controller and for
        /// SETVALUEFROMNST lookups.
        /// </summary>
        public IPlaceholderContext PlaceholderContext { get; set; }
        /// <summary>
        /// Optional; every call goes through the null-conditional operator, so evaluation works
        /// without a logger.
        /// </summary>
        public IRuleLogger Logger { get; set; }

        /// <summary>
        /// Reads a condition's target field from Data, or from ParentData when parentValue is true;
        /// with no parent data that read is null. A missing target field throws, which
        /// CheckCondition turns into false.
        /// </summary>
        private object FindTargetFieldValue(EcmClientMaskRuleCondition condition, bool parentValue = false)
        {
            if (condition.TargetField != null)
            {
                if (parentValue)
                {
                    return ParentData?[condition.TargetField.name, Entry.FieldChangedFlag.Unknown, ""];
                }

                return Data[condition.TargetField.name, Entry.FieldChangedFlag.Unknown, ""];
            }
            else
            {
                throw new RuleException(condition, "Target field not found!");
            }
        }

        /// <summary>
        /// The right-hand side of a comparison: the compare field's current value if one is set,
        /// otherwise compareValue with placeholders resolved as UNKNOWN type.
        /// </summary>
        private object FindCompareObject(EcmClientMaskRuleCondition condition, bool parentValue = false)
        {
            if (condition.CompareField != null)
            {
                if (parentValue)
                {
                    return ParentData?[condition.CompareField.name, Entry.FieldChangedFlag.Unknown, ""];
                }
                
                return Data[condition.CompareField.name, Entry.FieldChangedFlag.Unknown, ""];
            }

            return PlaceholderSolver.Solve(condition.compareValue, DataType.UNKNOWN, PlaceholderContext);
        }
    }
}
