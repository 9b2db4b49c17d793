using System.Diagnostics;

namespace BRARIMEX.Finances
{
    /// <summary>
    /// Immutable after construction, because every setter is private.
    /// </summary>
    public class Currency : ICurrency
    {
        #region Constructors

        /// <summary>
        /// Placeholders used by the parameterless constructor, which Money and PaymentAccount take
        /// as their default currency.
        /// </summary>
        private const string DefaultName = "Unknown";
        private const string DefaultSign = "N/A";
        private const string DefaultCountryCode = "XXX";

        /// <summary>
        /// Initializes a new instance of the <see cref="Currency"/> class.
        /// </summary>
        public Currency()
        {
            Name = DefaultName;
            Sign = DefaultSign;
            CountryCode = DefaultCountryCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Currency"/> class.
        /// </summary>
        /// <param name="name"> 
        /// The currency name. 
        /// </param>
        /// <param name="sign"> 
        /// The currency sign. 
        /// </param>
        /// <param name="countryCode"> 
        /// The country code. 
        /// </param>
        [DebuggerStepThrough]
        public Currency(string name, string sign, string countryCode)
        {
            // Values are stored as given, with no null or format check.
            Name = name;
            Sign = sign;
            CountryCode = countryCode;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the sign.
        /// </summary>
        public string Sign
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the country code.
        /// </summary>
        public string CountryCode
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Converts the value of this currency object to its equivalent string representation.
        /// </summary>
        /// <returns>
        /// A string object that represents the value of this currency.
        /// </returns>
        public override string ToString()
        {
            // With the defaults this gives "BRARIMEX.Finances.Currency [N/A Unknown Code = XXX]".
            return string.Format(
                "{0} [{1} {2} Code = {3}]",
                base.ToString(), Sign, Name, CountryCode);
        }
    }
}
