/*
 * Disposable contract turning a plain stream into an encrypted stream and back, returning a stream
 * each way.
 */
using System;
using System.IO;


namespace BRARIMEX.Security.Cryptography
{
    public interface ICrypter : IDisposable
    {
        Stream Encrypt(Stream plainStream);
        Stream Decrypt(Stream cryptoStream);
    }
}
