/*
 * Lets callers check whether a mask field is enabled and set its value.
 */
namespace SelriVex.Actions {
    public interface IMaskFieldController {
        bool FieldEnabled { get; }
        void SetFieldValue(object value);
    }
}
