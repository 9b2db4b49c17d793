using System.Diagnostics;
using System.Security.Cryptography;

namespace BRARIMEX.Security.Cryptography
{
    public class SymmetricCrypter<T> : SymmetricCrypter where T : SymmetricAlgorithm, new()
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SymmetricCrypter&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="key"> 
        /// The crypto key. 
        /// </param>
        /// <param name="iv"> 
        /// The vector required for transform. 
        /// </param>
        [DebuggerStepThrough]
        public SymmetricCrypter(string key = null, string iv = null)
            : base(new T(), key, iv)
        {
            // The crypter created this T instance itself, so it owns it and Dispose releases it.
            mRequireDispose = true;
        }

        #endregion
    }
}
