/*
 * Serializable holder for encryption settings: a type number, two keys, a data key path and file
 * path parts.
 */
using System;

namespace Kingdee.BOS.Core.Objects.Encrypt
{
    [Serializable]
    public class SecretSetting
    {
        public int EncryptType { get; set; }

        public string RootSecretKey { get; set; }

        public string DataSecretKey { get; set; }

        public string DataSecretPath { get; set; }

        public string[] FilePathParts { get; set; }
    }
}
