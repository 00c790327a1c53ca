/*
 * Contract for an entity with a settable numeric Id, bound to an EcmContext, that can be inserted
 * with its children, updated, deleted and have its caches invalidated.
 */
namespace SelriVex.Control {
    public interface IEcmControl {
        long Id { get; set; }

        Context.EcmContext Context { get; }
        void InvalidateCaches();
        void Update();
        void Delete(bool deleteChildren = true);
        long Insert();
        void InsertChildren();

    }
}
