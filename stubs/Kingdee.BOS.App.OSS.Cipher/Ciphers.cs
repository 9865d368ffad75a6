using System;

namespace Kingdee.BOS.App.OSS.Cipher
{
    // STAND-IN: the product's data cipher. Its algorithm and keys are not in the tree (and none is written here),
    // so every decryptor refuses with NotSupportedException.

    /// <summary>The settings a cipher is made from.</summary>
    public class CipherProperties
    {
    }

    /// <summary>A block transform.</summary>
    public interface ICipher
    {
        byte[] TransformFinalBlock(byte[] input);
    }

    public static class Ciphers
    {
        public static ICipher GetDecryptor(CipherProperties properties)
        {
            return new UnavailableCipher();
        }

        private sealed class UnavailableCipher : ICipher
        {
            public byte[] TransformFinalBlock(byte[] input)
            {
                throw new NotSupportedException("The product's data cipher is not part of this build.");
            }
        }
    }
}
