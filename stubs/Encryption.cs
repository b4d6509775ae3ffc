// Stand-in for the maker's licensing library (Obtanix.Encryption), which can't be had.
using System.Security.Cryptography;

namespace Obtanix.Encryption
{
    public interface IEncryptionAlgorithm
    {
    }

    public class RijndaelEncryption : IEncryptionAlgorithm
    {
        readonly SymmetricAlgorithm _sa = Rijndael.Create();

        //================================================================================
        //
        // Set up a Rijndael cipher with the given key.
        //
        //================================================================================
        public RijndaelEncryption(byte[] key)
        {
            _sa.Key = key;
        }
    }
}
