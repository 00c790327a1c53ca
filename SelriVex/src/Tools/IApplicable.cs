/*
 * Contract for something that can be applied and reset through two parameterless calls.
 */
namespace SelriVex.Tools {
    public interface IApplicable {
        void Apply();
        void Reset();
    }
}
