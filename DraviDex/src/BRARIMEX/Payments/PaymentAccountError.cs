/*
 * Combinable account error flags; None is zero, meaning no bits set.
 */
using System;


namespace BRARIMEX.Payments
{
    [Flags]
    public enum PaymentAccountError
    {
        None = 0,
        NotSupportedCurrency = 1 << 0,
        NotEnoughFunds = 1 << 1,
        MaximumReached = 1 << 2,
        NotSupportedOperation = 1 << 3,
        NotSynchronized = 1 << 14,
        Blocked = 1 << 15,
        /// <summary>
        /// Mask over bits 12 to 15 (61440), so it also covers NotSynchronized and Blocked;
        /// HasFlag(Exception) needs all four bits, while a bitwise AND test catches any one of
        /// them.
        /// </summary>
        Exception = (1 << 12) | (1 << 13) | (1 << 14) | (1 << 15)
    }
}
