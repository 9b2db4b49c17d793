/*
 * Read-only pairing of a decimal amount with its currency.
 */
namespace BRARIMEX.Finances
{
    public interface IMoney
    {
        decimal Amount { get; }
        ICurrency Currency { get; }
    }
}
