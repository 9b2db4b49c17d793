/*
 * Outcome values reported by a bill, with None as the zero default.
 */
namespace BRARIMEX.Payments
{
    public enum PaymentResult
    {
        None = 0,
        Reject,
        Deny,
        Approve
    }
}
