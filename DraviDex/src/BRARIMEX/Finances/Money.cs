using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BRARIMEX.Finances
{
    /// <summary>
    /// Amount plus currency. IsReadOnly freezes Amount, and Currency never changes after
    /// construction.
    /// </summary>
    public class Money : IMoney
    {
        #region Constructors

        private decimal mAmount;

        /// <summary>
        /// Shared by Union and both operators, so all three apply the same currency-equality rule.
        /// </summary>
        private static readonly EqualityComparer<ICurrency> CurrencyComparer = new CurrencyEqualityComparer();

        /// <summary>
        /// Initializes a new instance of the <see cref="Money"/> class.
        /// </summary>
        [DebuggerStepThrough]
        public Money()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Money"/> class.
        /// </summary>
        [DebuggerStepThrough]
        public Money(bool isReadOnly = false)
        {
            // This constructor always sets a non-null placeholder currency, and the amount starts
            // at zero.
            this.Currency = new Currency();
            this.IsReadOnly = isReadOnly;
            this.mAmount = 0m;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Money"/> class.
        /// </summary>
        [DebuggerStepThrough]
        public Money(ICurrency currency, decimal amount, bool isReadOnly = false)
        {
            // The currency is stored without a null check.
            this.Currency = currency;
            this.IsReadOnly = isReadOnly;
            this.mAmount = amount;
        }

        #endregion

        #region Properties

        public decimal Amount
        {
            get
            {
                return mAmount;
            }
            set
            {
                // Read-only instances reject every write, including the += inside Union.
                if (IsReadOnly)
                {
                    throw new InvalidOperationException("This instance is ReadOnly.");
                }

                mAmount = value;
            }
        }

        public ICurrency Currency
        {
            get;
            private set;
        }

        public bool IsReadOnly
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        public void Union(IMoney money)
        {
            // Mutates this instance, unlike operator + which returns a new Money. The read-only
            // check runs first, so a read-only target throws InvalidOperationException even when
            // the currencies differ.
            Assert.NotNull(money, "money");

            // readonly 
            if (IsReadOnly)
            {
                throw new InvalidOperationException("This instance is ReadOnly.");
            }

            // check
            if (!CurrencyComparer.Equals(this.Currency, money.Currency))
            {
                throw new CurrencyMismatchException();
            }

            // This goes through the Amount setter, which repeats the read-only check.
            this.Amount += money.Amount;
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
            // For example "BRARIMEX.Finances.Money [Currency = ...; Amount = 0; IsReadOnly =
            // False;]".
            return string.Format("{0} [Currency = {1}; Amount = {2}; IsReadOnly = {3};]",
                base.ToString(), this.Currency, Amount, IsReadOnly);
        }

        #region Overloads

        #region Operators

        /// <summary>
        /// Implements the operator +.
        /// </summary>
        /// <param name="left">
        /// The left operand.
        /// </param>
        /// <param name="right">
        /// The right operand.
        /// </param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        /// <exception cref="CurrencyMismatchException">
        /// The currencies of the operands are not equal.
        /// </exception>
        /// <exception cref="NullReferenceException">
        /// Any of the operands are a null refrence (Nothing in Visual Basic).
        /// </exception>
        [DebuggerStepThrough]
        public static Money operator +(Money left, Money right)
        {
            // check operands
            Assert.NotNull(left);
            // Operands are left unchanged. The result is a new writable Money in the left
            // currency, even when both operands are read-only. Decimal overflow throws
            // OverflowException.
            Assert.NotNull(right);

            // check compatibility
            if (!CurrencyComparer.Equals(left.Currency, right.Currency))
            {
                // throw exception
                throw new CurrencyMismatchException();
            }

            // return
            return new Money(left.Currency, left.Amount + right.Amount);
        }

        /// <summary>
        /// Implements the operator -.
        /// </summary>
        /// <param name="left">
        /// The left operand.
        /// </param>
        /// <param name="right">
        /// The right operand.
        /// </param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        /// <exception cref="CurrencyMismatchException">
        /// The currencies of the operands are not equal.
        /// </exception>
        /// <exception cref="NullReferenceException">
        /// Any of the operands are a null refrence (Nothing in Visual Basic).
        /// </exception>
        [DebuggerStepThrough]
        public static Money operator -(Money left, Money right)
        {
            //  check operands
            Assert.NotNull(left);
            // A negative result is allowed, for example 10 - 15 gives -5. The result is writable
            // and uses the left currency.
            Assert.NotNull(right);

            // check compatibility
            if (!CurrencyComparer.Equals(left.Currency, right.Currency))
            {
                // throw exception
                throw new CurrencyMismatchException();
            }

            // return
            return new Money(left.Currency, left.Amount - right.Amount);
        }

        #endregion

        #endregion
    }
}
