/*
 * Pairs a field definition with an action type string and a label.
 */
using SelriVex.Control;

namespace SelriVex.Actions {
    public interface IFieldActionProvider {
        string FieldActionType { get; }
        EcmFieldDefinition Field { get; }
        string label { get; }
    }
}
