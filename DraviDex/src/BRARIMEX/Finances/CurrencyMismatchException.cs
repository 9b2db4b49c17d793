using System;
using System.Diagnostics;

namespace BRARIMEX.Finances
{
    public class CurrencyMismatchException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyMismatchException"/> class.
        /// </summary>
        [DebuggerStepThrough]
        public CurrencyMismatchException()
        {
            // empty constructor
        }

        /// <summary>
        /// The message is fixed here instead of being passed to the base constructor, so every
        /// instance reports the same text.
        /// </summary>
        public override string Message
        {
            [DebuggerStepThrough]
            get
            {
                return "Currency is not compatible.";
            }
        }
    }
}
