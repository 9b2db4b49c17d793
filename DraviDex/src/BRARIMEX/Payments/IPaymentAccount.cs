/*
 * Account with balance and currency that raises property changes; CanExecute and ExecutePayment
 * both take a payment and report PaymentAccountError flags.
 */
using System.ComponentModel;

namespace BRARIMEX.Payments
{
    using Finances;


    public interface IPaymentAccount : INotifyPropertyChanged
    {
        decimal Balance { get; }
        ICurrency Currency { get; }

        PaymentAccountError CanExecute(IPayment payment);
        PaymentAccountError ExecutePayment(IPayment payment);
    }
}
