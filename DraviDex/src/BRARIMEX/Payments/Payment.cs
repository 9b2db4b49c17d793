using System;
using System.Diagnostics;
using BRARIMEX.Finances;

namespace BRARIMEX.Payments
{
    /// <summary>
    /// Operation says whether Total leaves an account (Withdraw) or enters it (Deposit).
    /// </summary>
    public class Payment : IPayment
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Payment"/> class.
        /// </summary>
        /// <param name="total"></param>
        /// <param name="operation"></param>
        [DebuggerStepThrough]
        public Payment(IMoney total, PaymentOperation operation)
        {
            // The given IMoney is stored as is, so a writable instance can still change after
            // construction.
            this.Operation = operation;
            this.Total = total;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Payment"/> class.
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="total"></param>
        /// <param name="participant"></param>
        [DebuggerStepThrough]
        public Payment(ICurrency currency, decimal total, Participant participant)
            : this(currency, total, GetPurpose(participant))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Payment"/> class.
        /// </summary>
        /// <param name="total"></param>
        /// <param name="participant"></param>
        [DebuggerStepThrough]
        public Payment(IMoney total, Participant participant)
            : this(total, GetPurpose(participant))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Payment"/> class.
        /// </summary>
        /// <param name="currency"></param>
        /// <param name="total"></param>
        /// <param name="operation"></param>
        [DebuggerStepThrough]
        public Payment(ICurrency currency, decimal total, PaymentOperation operation)
        {
            this.Operation = operation;
            // Wrapped in a read-only Money so the amount cannot change after construction.
            this.Total = new Money(currency, total, isReadOnly: true);
        }

        #endregion

        #region Methods

        [DebuggerStepThrough]
        public static PaymentOperation GetPurpose(Participant participant)
        {
            // A Sender pays, so it withdraws, and a Receiver gets paid, so it deposits. None maps
            // to None, which PaymentAccount reports as NotSupportedOperation.
            switch (participant)
            {
                case Participant.None:
                    return PaymentOperation.None;
                case Participant.Sender:
                    return PaymentOperation.Withdraw;
                case Participant.Receiver:
                    return PaymentOperation.Deposit;
                // unknown
                default:
                    // Values outside the enum, such as a cast integer, throw here before any
                    // Payment field is set.
                    throw new ArgumentOutOfRangeException("participant", participant, string.Empty);
            }
        }

        #endregion

        #region Properties

        public IMoney Total
        {
            get;
            private set;
        }

        public PaymentOperation Operation
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Converts the value of this payment object to its equivalent string representation.
        /// </summary>
        /// <returns>
        /// A string object that represents the value of this payment.
        /// </returns>
        public override string ToString()
        {
            return string.Format(
                "{0} [Operation = {1}; Total = {2} ]",
                base.ToString(), this.Operation, this.Total);
        }
    }
}
