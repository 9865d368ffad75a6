/*
 * Defines a quantity field whose element type is 47, set by the constructor and advertised as the
 * default by the ElementType override. The field can also list the quantity fields derived from
 * it.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class BaseQtyField : QtyField
    {
        public BaseQtyField()
            : this("")
        {
        }

        public BaseQtyField(string key)
            : base(key)
        {
            // Runs after the QtyField constructor, so 47 replaces whatever type the base set.
            this.ElementType = 47;
        }

        [SimpleProperty]
        [System.ComponentModel.DefaultValue(47)]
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
        /// boe参考此业务对象保存时，根据数量转换后换算得到的关联业务对象字段集合
        /// </summary>
        /// <value>The ref qty fields.</value>
        public List<QtyField> RefQtyFields { get; set; }
    }
}
