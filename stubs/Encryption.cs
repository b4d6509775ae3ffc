// Stand-in for the maker's licensing library (Obtanix.Encryption), which can't be had.
using System.Security.Cryptography;

namespace Obtanix.Encryption
{
    public interface IEncryptionAlgorithm
    {
    }

    //================================================================================
    //
    // A Rijndael cipher set up with the given key.
    //
    //================================================================================
    public class RijndaelEncryption : IEncryptionAlgorithm
    {
        readonly SymmetricAlgorithm _sa = Rijndael.Create();

        public RijndaelEncryption(byte[] key)
        {
            _sa.Key = key;
        }
    }
}
