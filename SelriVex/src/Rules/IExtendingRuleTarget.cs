/*
 * Target that rules act on at mask level. It exposes the settable index mode and the main and
 * parent masks. It lets rules save, toggle element-state actions, show or focus embedded masks
 * given by id, and create documents in a target mask.
 */
using SelriVex.Control;
using SelriVex.Tools;

namespace SelriVex.Rules {
    public interface IExtendingRuleTarget {
        INDEX_MODE MaskMode { get; set; }
        EcmClientMask MainMask { get; }
        EcmClientMask ParentMask { get; }

        void Save(int navigation);
        void SetElementStateActionsEnabled(bool enabled);
        void SetElementStateActionEnabled(long actionId, bool enabled);
        void SetEmbeddedMaskVisible(long maskId, bool visible);
        void SetEmbeddedMaskFocused(long maskId, bool focused);
        void CreateDocument(long targetMaskId, INDEX_MODE createMode, bool bulk = false);
    }
}
