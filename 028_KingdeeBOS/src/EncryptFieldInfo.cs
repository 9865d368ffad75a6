/*
 * Pairs a field name with an encryption type code, held in two public fields.
 */
namespace Kingdee.BOS
{
    /// <summary>
    /// 数据加密字段信息
    /// </summary>
    public class EncryptFieldInfo
    {
        
        public string FieldName;

        /// <summary>
        /// 加密类型
        /// </summary>
        public int EncryptType;

        /// <summary>
        /// Without an explicit type, the code defaults to 1.
        /// </summary>
        public EncryptFieldInfo(string fieldName) : this(fieldName, 1)
        {

        }

        public EncryptFieldInfo(string fieldName, int encryptType)
        {
            FieldName = fieldName;
            EncryptType = encryptType;
        }


    }
}
