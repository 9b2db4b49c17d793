/*
 * Payment operation kind: Withdraw or Deposit, with None as the zero default.
 */
namespace BRARIMEX.Payments
{
    public enum PaymentOperation
    {
        None = 0,
        Withdraw,
        Deposit
    }
}
