/*
 * Defines a text field that is always marked for database encryption. It reports encryption as on
 * unconditionally and passes its EncryptionType setting through GetFieldEncryptionType, so the
 * field answers both whether and how it is encrypted.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 数据库加密字段
    /// </summary>
    [Serializable]
    public class TextDBEncryptField : TextField
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TextDBEncryptField() : this("") { }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key"></param>
        public TextDBEncryptField(string key) : base(key)
        {
            ElementType = 77;
        }
        /// <summary>
        /// 字段数据库加密,这里重写获取加密方式（固定返回true）
        /// </summary>
        /// <returns></returns>
        public override bool GetFieldEncrty()
        {
            // No setting on this field type can turn encryption off.
            return true;
        }
        /// <summary>
        /// 标识类型
        /// </summary>
        [SimpleProperty, DefaultValue(77)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }
        /// <summary>
        /// 加密方式
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int EncryptionType { get; set; }
        /// <summary>
        /// 字段加密类型
        /// </summary>
        /// <returns></returns>
        public override int GetFieldEncryptionType()
        {
            // Returns the stored setting unchanged, which is 0 unless it has been set.
            return this.EncryptionType;
        }
    }
}
