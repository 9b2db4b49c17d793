using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using BRARIMEX;
using BRARIMEX.Entity;
using BRARIMEX.Payments;

namespace DraviDex.Shop
{
    public class Bill<T> : IBill where T : IProduct
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Bill&lt;T&gt;"/> class.
        /// </summary>
        [DebuggerStepThrough]
        public Bill(BRARIMEX.Finances.ICurrency currency, decimal total, params T[] products)
        {
            Details = new Payment(currency, total, PaymentOperation.Withdraw);
            Products = new ReadOnlyCollection<T>(new List<T>(products));
        }

        #endregion

        #region Properties

        IEnumerable<IProduct> IBill.Products
        {
            get
            {
                foreach (var product in Products)
                {
                    yield return product;
                }
            }
        }

        /// <summary>
        /// Gets the payment.
        /// </summary>
        public IPayment Details
        {
            get;
            private set;
        }

        public PaymentResult Result
        {
            get;
            private set;
        }

        public PaymentAccountError Error
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the products.
        /// </summary>
        public ReadOnlyCollection<T> Products
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the number of products.
        /// </summary>
        public int Count
        {
            get
            {
                return Products.Count;
            }
        }

        #endregion

        #region Methods

        [DebuggerStepThrough]
        public void Confirm(IPaymentAccount account)
        {
            Assert.NotNull(account);

            if (Result != PaymentResult.None)
            {
                throw new InvalidOperationException("This bill has been already processed.");
            }

            // fetch result
            Error = account.ExecutePayment(Details);
            Result = Error == PaymentAccountError.None ? PaymentResult.Approve : PaymentResult.Deny;
        }

        public void Reject()
        {
            // check state
            if (Result != PaymentResult.None)
            {
                throw new InvalidOperationException("This bill has been already processed.");
            }

            Result = PaymentResult.Reject;
        }

        #endregion

        /// <summary>
        /// Converts the value of this Bill object to its equivalent string representation.
        /// </summary>
        /// <returns>
        /// A string object that represents the value of this Bill.
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0} [Details = {1}; Products = {2}; Result = {3}; Error = {4};]",
                base.ToString(), this.Details, this.Products, this.Result, this.Error);
        }
    }
}
