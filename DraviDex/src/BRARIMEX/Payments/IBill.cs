/*
 * Bill contract holding payment details and products, settled either by Confirm against a payment
 * account or by Reject, then exposing the result and any account error.
 */
using System.Collections.Generic;


namespace BRARIMEX.Payments
{
    using Entity;


    public interface IBill
    {
        IPayment Details { get; }
        PaymentResult Result { get; }
        PaymentAccountError Error { get; }

        IEnumerable<IProduct> Products { get; }
        int Count { get; }

        void Confirm(IPaymentAccount account);
        void Reject();
    }
}
