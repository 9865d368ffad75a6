/*
 * Appearance counterpart of the attachment count field. It is an integer field appearance that
 * carries the same element type number, set in the constructor and declared as the serialization
 * default on ElementType.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class AttachmentCountFieldAppearance : IntegerFieldAppearance
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AttachmentCountFieldAppearance()
            : this("")
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">标识</param>
        public AttachmentCountFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 60529;
        }

        /// <summary>
        /// Forwards to the base; only the DefaultValue attribute is added, matching the
        /// constructor's value.
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(60529)]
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
    }
}
