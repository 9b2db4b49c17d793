using System;
using System.Collections.Generic;
using System.Diagnostics;
using BRARIMEX.Finances;
using BRARIMEX.Reactive;

namespace BRARIMEX.Payments
{
    /// <summary>
    /// Maintains a payment account for financial transactions, 
    /// and contains methods for withdrawal, deposit, and 
    /// achieving the current account balance.
    /// </summary>
    public class PaymentAccount : ReactiveObject, IPaymentAccount
    {
        #region Constructors

        /// <summary>
        /// Assigned once in the static constructor and shared by all accounts.
        /// </summary>
        private static readonly IEqualityComparer<ICurrency> CurrencyComparer;

        private decimal _balance;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentAccount"/> class.
        /// </summary>
        [DebuggerStepThrough]
        protected PaymentAccount()
        {
            // For subclasses only. Starts at zero with the placeholder currency.
            this.Balance = 0;
            this.Currency = new Currency();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentAccount"/> class.
        /// </summary>
        /// <param name="currency">
        /// The currency of the account.
        /// </param>
        /// <param name="balance">
        /// The initial balance of the account.
        /// </param>
        [DebuggerStepThrough]
        public PaymentAccount(ICurrency currency, decimal balance)
        {
            // Neither argument is validated, so a starting balance outside Minimum..Maximum is
            // accepted.
            this.Currency = currency;
            this.Balance = balance;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentAccount"/> class.
        /// </summary>
        /// <param name="balance">
        /// The initial balance of the account.
        /// </param>
        [DebuggerStepThrough]
        public PaymentAccount(IMoney balance)
            : this(balance.Currency, balance.Amount)
        {
        }

        /// <summary>
        /// Initializes the <see cref="PaymentAccount"/> class.
        /// </summary>
        static PaymentAccount()
        {
            CurrencyComparer = new CurrencyEqualityComparer();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the balance.
        /// </summary>
        /// <returns>The balance.</returns>
        public decimal Balance
        {
            get
            {
                return _balance;
            }
            protected set
            {
                // All balance changes go through SetProperty. The name string must match the
                // property name.
                this.SetProperty(ref _balance, value, "Balance");
            }
        }

        /// <summary>
        /// Gets the currency.
        /// </summary>
        /// <returns>The currency.</returns>
        public ICurrency Currency
        {
            get;
            private set;
        }

        /// <summary>
        /// Upper bound for the balance after a deposit. Override it to cap the account.
        /// </summary>
        public virtual decimal Maximum
        {
            get
            {
                return decimal.MaxValue;
            }
        }

        /// <summary>
        /// The overdraft allowance. CanWithdraw adds Math.Abs(Minimum), so -100 and 100 both allow
        /// going 100 below zero; with Balance 50 the limit is 150.
        /// </summary>
        public virtual decimal Minimum
        {
            get
            {
                return 0m;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets a value indicating whether the account is suitable
        /// to support transaction of the specified currency.
        /// </summary>
        /// <param name="currency">
        /// The currency to check.
        /// </param>
        /// <returns>
        /// True if this account is compatible with te specified currency.
        /// </returns>
        public bool IsCurrencySupported(ICurrency currency)
        {
            return CurrencyComparer.Equals(Currency, currency);
        }

        /// <summary>
        /// Gets a value indicating whether the account can debit 
        /// funds of the specified amount.
        /// </summary>
        /// <param name="total">
        /// The amount of funds to check.
        /// </param>
        /// <returns>
        /// True if the amount to debit can be afforded.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <see cref="total"/> can't have a negative value.
        /// </exception>
        public bool CanWithdraw(decimal total)
        {
            // A zero amount passes whenever Balance + Math.Abs(Minimum) is not negative.
            if (total < 0)
            {
                throw new ArgumentOutOfRangeException("total", total, "Total amount can't be negative");
            }

            // debit max amount
            return Balance + Math.Abs(Minimum) >= total;
        }

        /// <summary>
        /// Gets a value indicating whether the account can deposit 
        /// funds of the specified amount.
        /// </summary>
        /// <param name="total">
        /// The amount of funds to check.
        /// </param>
        /// <returns>
        /// True if the amount to deposit can be afforded.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <see cref="total"/> can't have a negative value.
        /// </exception>
        public bool CanReceive(decimal total)
        {
            // With Maximum at decimal.MaxValue, Balance + total can exceed the decimal range.
            // Decimal addition then throws OverflowException instead of returning false.
            if (total < 0)
            {
                throw new ArgumentOutOfRangeException("total", total, "Total amount can't be negative");
            }

            // deposit max amount
            return Balance + total <= Maximum;
        }

        /// <summary>
        /// Gets a value indicating whether this <seealso cref="IPaymentAccount"/> instance can 
        /// debit/deposit funds fo th specified amount and operation.
        /// </summary>
        /// <param name="payment">
        /// Descriptive payment entity.
        /// </param>
        /// <returns>
        /// The errors that prevent the payment, or none if the amount to debit/deposit can be afforded.
        /// </returns>
        [DebuggerStepThrough]
        public PaymentAccountError CanExecute(IPayment payment)
        {
            // Flags accumulate, so one payment can report several errors, for example
            // NotSupportedCurrency | NotEnoughFunds. Null and negative totals are not checked
            // here; a negative amount makes CanWithdraw or CanReceive throw.
            PaymentAccountError result = PaymentAccountError.None;

            // check currency compatibility
            if (!IsCurrencySupported(payment.Total.Currency))
            {
                // flag
                result |= PaymentAccountError.NotSupportedCurrency;
            }

            // check operation
            switch (payment.Operation)
            {
                // The amount check runs even when the currency is unsupported, so both flags can
                // be set.
                case PaymentOperation.Withdraw:
                    if (!CanWithdraw(payment.Total.Amount))
                    {
                        // flag
                        result |= PaymentAccountError.NotEnoughFunds;
                    }
                    break;
                case PaymentOperation.Deposit:
                    if (!CanReceive(payment.Total.Amount))
                    {
                        // flag
                        result |= PaymentAccountError.MaximumReached;
                    }
                    break;
                // None and every other operation end up here.
                default:
                    // flag
                    result |= PaymentAccountError.NotSupportedOperation;
                    break;
            }

            return result;
        }

        [DebuggerStepThrough]
        public PaymentAccountError ExecutePayment(IPayment payment)
        {
            // Null payments, null totals and negative amounts throw before CanExecute runs.
            AssertPayment(payment);

            // check authorization
            PaymentAccountError result = CanExecute(payment);

            // error free
            if (result == PaymentAccountError.None)
            {
                // new balance value
                switch (payment.Operation)
                {
                    // Reached only when CanExecute returned None, so the new balance stays within
                    // Minimum..Maximum for this operation.
                    case PaymentOperation.Withdraw:
                        Balance -= payment.Total.Amount;
                        break;
                    case PaymentOperation.Deposit:
                        Balance += payment.Total.Amount;
                        break;
                    // For a payment whose Operation does not change, this is not reached, because
                    // CanExecute already flags every other operation.
                    default:
                        // flag
                        result |= PaymentAccountError.NotSupportedOperation;
                        break;
                }
            }

            // return error result
            return result;
        }

        private void AssertPayment(IPayment payment)
        {
            if (payment == null)
            {
                throw new NullReferenceException("Payment is null.");
            }

            if (payment.Total == null)
            {
                throw new NullReferenceException("Total is null.");
            }

            // check payment
            if (payment.Total.Amount < 0)
            {
                // A zero amount passes and is executed as a no-op change.
                throw new ArgumentOutOfRangeException("payment", payment.Total, "Payment amount cant be negative.");
            }
        }

        #endregion
    }
}
