/*
 * Propagation directions: rising, falling, or both, numbered 0 to 2.
 */
namespace SelriVex.Tools {
    public enum PropagationMode {
        RISING = 0,
        FALLING = 1,
        BOTH = 2
    }
}
