/*
 * Immutable input for EncryptionUtils.Encryption. It holds the key text, the field's encryption
 * type code, the value to encrypt, and whether the ciphertext should be returned as Base64 text or
 * as raw bytes.
 */
namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 加密存储字段的一次加密：密钥、加密类型、原值及字段是否文本
    /// </summary>
    public class DbEncryptSetting
    {
        public DbEncryptSetting(string secretKey, int fieldEncryptionType, string value, bool isString)
        {
            this.SecretKey = secretKey;
            this.FieldEncryptionType = fieldEncryptionType;
            this.Value = value;
            this.IsString = isString;
        }

        public string SecretKey { get; private set; }

        public int FieldEncryptionType { get; private set; }

        public string Value { get; private set; }

        /// <summary>
        /// 字段是文本类型（密文存为Base64文本，否则存为字节）
        /// </summary>
        public bool IsString { get; private set; }
    }
}
