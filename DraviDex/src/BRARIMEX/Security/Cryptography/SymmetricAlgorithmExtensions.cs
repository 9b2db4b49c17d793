using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;

namespace BRARIMEX.Security.Cryptography
{
    /// <summary>
    /// Contains <see cref="SymmetricAlgorithm"/> extensions methods.
    /// </summary>
    public static class SymmetricAlgorithmExtensions
    {
        #region Methods

        /// <summary>
        /// The number of iterations for the operation.
        /// </summary>
        private const int Iterations = 1000;


        /// <summary>
        /// Creates a symmetric cryptographic transform object for encryption or decryption.
        /// </summary>
        /// <param name="algorithm"> 
        /// The symmetric algorithm. 
        /// </param>
        /// <param name="isEncryptor"> 
        /// True if the transformation is an encryption; 
        /// False if the transformation is a decryption.
        /// </param>
        /// <param name="key"> 
        /// The secret key to use for the symmetric algorithm. 
        /// </param>
        /// <param name="iv"> 
        /// The IV for the symmetric algorithm. 
        /// </param>
        /// <returns>
        /// A symmetric ICryptoTransform for encryption or decryption.
        /// </returns>
        /// <seealso cref="CryptoUtility">
        /// Utility class usefull when dealing with crypto transform.
        /// </seealso>
        /// <seealso cref="CreateCryptoTransform(SymmetricAlgorithm, bool, string, byte[])">
        /// Another method overload with same functionality.
        /// </seealso>
        [DebuggerStepThrough]
        public static ICryptoTransform CreateCryptoTransform(
            this SymmetricAlgorithm algorithm,
            bool isEncryptor, string key = null, string iv = null)
        {
            // The IV string is converted by CryptoUtility. A null iv stays null, so the byte[]
            // overload picks the defaults.
            return CreateCryptoTransform(
                algorithm, isEncryptor, key, iv != null ? CryptoUtility.GetIVBytes(iv) : null);
        }

        /// <summary>
        /// Creates a symmetric cryptographic transform object for encryption or decryption.
        /// </summary>
        /// <param name="algorithm"> 
        /// The symmetric algorithm. 
        /// </param>
        /// <param name="isEncryptor"> 
        /// True if the transformation is an encryption; 
        /// False if the transformation is a decryption.
        /// </param>
        /// <param name="key"> 
        /// The secret key to use for the symmetric algorithm. 
        /// </param>
        /// <param name="bytesIV"> 
        /// The encoded bytes representing the IV for the symmetric algorithm. 
        /// </param>
        /// <returns>
        /// A symmetric ICryptoTransform for encryption or decryption.
        /// </returns>
        /// <seealso cref="CryptoUtility">
        /// Utility class usefull when dealing with crypto transform.
        /// </seealso>
        /// <seealso cref="CreateCryptoTransform(SymmetricAlgorithm, bool, byte[], byte[])">
        /// Another method overload with same functionality.
        /// </seealso>
        [DebuggerStepThrough]
        public static ICryptoTransform CreateCryptoTransform(
            this SymmetricAlgorithm algorithm,
            bool isEncryptor, string key, params byte[] bytesIV)
        {
            // A null key stays null. If the IV is also null, that selects the algorithm's own Key
            // and IV.
            return CreateCryptoTransform(
                algorithm, isEncryptor, key != null ? CryptoUtility.GetKeyBytes(key) : null, bytesIV);
        }

        /// <summary>
        /// Creates a symmetric cryptographic transform object for encryption or decryption.
        /// </summary>
        /// <param name="algorithm"> 
        /// The symmetric algorithm. 
        /// </param>
        /// <param name="isEncryptor"> 
        /// True if the transformation is an encryption; 
        /// False if the transformation is a decryption.
        /// </param>
        /// <param name="key"> 
        /// The secret key to use for the symmetric algorithm. 
        /// </param>
        /// <param name="bytesIV"> 
        /// The encoded bytes representing the IV for the symmetric algorithm. 
        /// </param>
        /// <returns>
        /// A symmetric ICryptoTransform for encryption or decryption.
        /// </returns>
        /// <exception cref="NullReferenceException">
        /// <see cref="algorithm"/> is a null reference (Nothing in Visual Basic).
        /// </exception>
        /// <seealso cref="CryptoUtility">
        /// Utility class usefull when dealing with crypto transform.
        /// </seealso>
        [DebuggerStepThrough]
        public static ICryptoTransform CreateCryptoTransform(
            this SymmetricAlgorithm algorithm,
            bool isEncryptor, byte[] key, params byte[] bytesIV)
        {
            // crypto transform
            ICryptoTransform transform;
            // check algorithm
            if (algorithm == null)
            {
                // Extension methods can be called on a null receiver, so the algorithm is checked
                // explicitly.
                throw new NullReferenceException("Algorithm is NULL!");
            }

            // if bytesIV is NULL
            if (bytesIV == null)
            {
                // if key is not NULL
                if (key != null)
                {
                    // create default IV bytes
                    bytesIV = new byte[8];
                }
                // otherwise
                else
                {
                    // create transform
                    if (isEncryptor) transform = algorithm.CreateEncryptor();
                    else transform = algorithm.CreateDecryptor();

                    // With neither key nor IV, the transform uses the algorithm's current Key and
                    // IV unchanged. A key without an IV gets a new 8-byte array as its IV bytes.
                    return transform;
                }
            }

            // create derive bytes
            var derive = new Rfc2898DeriveBytes(key, CryptoUtility.GetIVBytes(bytesIV), Iterations);
            // get bytes key and IV
            var bytesKey = derive.GetBytes(algorithm.KeySize >> 3);
            // KeySize and BlockSize are in bits, and >> 3 turns them into bytes: a 256-bit key
            // gives 32 bytes and a 128-bit block gives 16. Both come from one derivation stream,
            // so the IV is the bytes after the key. Swapping these two calls changes both values.
            var bytesNewIV = derive.GetBytes(algorithm.BlockSize >> 3);

            // create transform
            if (isEncryptor) transform = algorithm.CreateEncryptor(bytesKey, bytesNewIV);
            else transform = algorithm.CreateDecryptor(bytesKey, bytesNewIV);

            // The IV bytes act as the salt. Decryption reproduces the key only with the same key
            // bytes, IV bytes, Iterations and algorithm sizes used to encrypt.
            return transform;
        }

        #endregion
    }
}
