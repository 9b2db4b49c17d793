using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;

namespace BRARIMEX.Security.Cryptography
{
    /// <summary>
    /// Holds one algorithm plus raw Key and IV bytes. Each Encrypt or Decrypt call builds a fresh
    /// transform from them.
    /// </summary>
    public class SymmetricCrypter : IDisposable, ICrypter
    {
        #region Fields

        /// <summary>
        /// The algorithm of this crypter.
        /// </summary>
        private SymmetricAlgorithm _algorithm;

        /// <summary>
        /// Determinate if this instance require dispose.
        /// </summary>
        protected bool mRequireDispose;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SymmetricCrypter"/> class.
        /// </summary>
        /// <param name="key"> 
        /// The crypto key. 
        /// </param>
        /// <param name="iv"> 
        /// The vector required for transform. 
        /// </param>
        public SymmetricCrypter(string key = null, string iv = null)
            : this(SymmetricAlgorithm.Create(), key, iv)
        {
            // Owns the algorithm it created. An algorithm passed in through the other constructor
            // is never disposed by this class.
            mRequireDispose = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SymmetricCrypter"/> class.
        /// </summary>
        /// <param name="algorithm"> 
        /// The algorithm instance. 
        /// </param>
        /// <param name="key"> 
        /// The crypto key. 
        /// </param>
        /// <param name="iv"> 
        /// The vector required for transform. 
        /// </param>
        [DebuggerStepThrough]
        public SymmetricCrypter(SymmetricAlgorithm algorithm, string key = null, string iv = null)
        {
            if (algorithm == null) throw new ArgumentNullException("algorithm");

            _algorithm = algorithm;

            // Encoding.Unicode uses 2 bytes per character, so "abc" gives 6 bytes. These bytes
            // feed the key derivation rather than being used as the key.
            Key = key != null ? System.Text.Encoding.Unicode.GetBytes(key) : null;
            IV = iv != null ? CryptoUtility.GetIVBytes(iv) : null;
        }

        #endregion

        #region Methods

        public Stream Encrypt(Stream plainStream)
        {
            // Key and IV are read at call time, so setting them later only affects streams created
            // afterwards.
            return new DuplexCryptoStream(plainStream, _algorithm.CreateCryptoTransform(true, Key, IV));
        }

        public Stream Decrypt(Stream cryptoStream)
        {
            // Needs the same Key, IV and algorithm settings that were used to encrypt.
            return new DuplexCryptoStream(cryptoStream, _algorithm.CreateCryptoTransform(false, Key, IV));
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this <see cref="SymmetricCrypter"/> object.
        /// </summary>
        public void Dispose()
        {
            // Instances that wrap a caller's algorithm leave it alive.
            if (!mRequireDispose) return;

            if (_algorithm == null) return;
            ((IDisposable)_algorithm).Dispose();
            // Cleared so a second Dispose does nothing. Encrypt or Decrypt after this hit the
            // null-algorithm check and throw NullReferenceException.
            _algorithm = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the IV.
        /// </summary>
        public byte[] IV
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        public byte[] Key
        {
            get;
            set;
        }

        #endregion
    }
}
