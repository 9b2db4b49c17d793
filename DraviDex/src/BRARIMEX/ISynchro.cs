/*
 * Exposes the same IsSynchronized and SyncRoot pair that System.Collections.ICollection has.
 */
namespace BRARIMEX
{
    public interface ISynchro
    {
        bool IsSynchronized { get; }

        object SyncRoot { get; }
    }
}
