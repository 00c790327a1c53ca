/*
 * Lets rule code drive an index mask's UI. It shows alerts and hints, and refreshes, requires,
 * shows, enables, focuses and colors single fields. It toggles sections, labels and embedded
 * masks, enables the whole form or saving, creates documents in embedded masks, closes the item
 * and refreshes checklists.
 */
using SelriVex.Control;
using SelriVex.Tools;

namespace SelriVex.Rules {
    public interface IIndexMaskController {
        /// <summary>
        /// ShowAlert takes the title first and the message last, while ShowHint takes the message
        /// first, so the argument orders must not be mixed up.
        /// </summary>
        void ShowAlert(string title, string icon, string iconColor, string message);
        void ShowHint(string message, string icon, string iconColor, bool visible);
        void UpdateFieldValue(EcmFieldDefinition ecmField);
        void SetFieldRequired(EcmFieldDefinition ecmField, bool required);
        void SetFieldVisible(EcmFieldDefinition targetField, bool visible);
        void SetFieldEnabled(EcmFieldDefinition targetField, bool enabled);
        /// <summary>
        /// Field visibility and visibility of the field's whole row are set through separate calls.
        /// </summary>
        void SetFieldRowVisible(EcmFieldDefinition targetField, bool visible);
        void SetSectionVisible(EcmClientMaskSeparator targetSeparator, bool visible);
        void SetSectionExpanded(EcmClientMaskSeparator targetSeparator, bool expand);
        void SetEmbeddedMaskVisible(EcmEmbeddedClientMask targetMask, bool visible);
        void FocusField(EcmFieldDefinition targetField);
        /// <summary>
        /// Colors here are passed as strings, unlike the System.Drawing.Color used by IEntryAction.
        /// </summary>
        void SetFieldColor(EcmFieldDefinition targetField, string color);
        void SetFormEnabled(bool enabled);
        void SetLabel(EcmClientMaskLabel targetLabel, string text);
        void SetLabelVisible(EcmClientMaskLabel targetLabel, bool visible);
        void SetCellColor(EcmFieldDefinition targetField, string color);
        void SetLabelColor(EcmClientMaskLabel targetLabel, string color);
        void SetBorderColor(EcmFieldDefinition targetField, string color);
        /// <summary>
        /// Takes the embedded mask object, whereas IExtendingRuleTarget.CreateDocument takes a mask
        /// id.
        /// </summary>
        void CreateDocument(EcmEmbeddedClientMask targetMask, INDEX_MODE indexMode, bool bulk = false);
        void SetSectionEnabled(EcmClientMaskSeparator targetSeparator, bool enabled);
        void AllowSave(bool enabled);
        void CloseItem();
        void UpdateChecklist(EcmFieldDefinition targetField);
    }
}
