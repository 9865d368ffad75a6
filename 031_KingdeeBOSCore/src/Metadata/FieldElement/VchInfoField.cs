/*
 * Defines a field element that marks itself as element type 23 when constructed and always reports
 * an empty field name, while still passing any assigned name on to the base setter.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.JSON;
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 单据关联字段
    /// </summary>
    [Serializable]
    public class VchInfoField : Field
    {
        #region Constructors
        /// <summary>
        /// Chains to the keyed constructor with an empty key, so element type 23 is set whichever
        /// constructor is used.
        /// </summary>
        public VchInfoField()
            : this("")
        {

        }

        public VchInfoField(string key)
            : base(key)
        {
            //新的元素类型
            this.ElementType = 23;
        }
        #endregion

        /// <summary>
        /// 单据关联类型：从对应的子类型读取即可
        /// </summary>
        [DefaultValue(23)]
        [SimpleProperty]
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

        #region VchInfoField font fiels
        /// <summary>
        ///表名到相应的类来，查找相应的字段
        /// </summary>
        [SimpleProperty]
        public string TableName { get; set; }

        [SimpleProperty]
        public override string FieldName
        {
            get
            {
                // The getter ignores the stored value; assignments reach base.FieldName but are
                // never read back through this property.
                return "";
            }
            set
            {
                base.FieldName = value;
            }
        }

        #endregion VchInfoField font fiels
    }
}
