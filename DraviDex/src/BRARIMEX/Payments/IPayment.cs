/*
 * Payment request: a money total and its operation kind.
 */
namespace BRARIMEX.Payments
{
    using BRARIMEX.Finances;


    public interface IPayment
    {
        IMoney Total { get; }
        PaymentOperation Operation { get; }
    }
}
