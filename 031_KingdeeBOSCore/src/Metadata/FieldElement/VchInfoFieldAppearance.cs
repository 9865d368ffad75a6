/*
 * Describes the appearance side of the element type 23 field: it fixes Visible at 28 whatever is
 * assigned, and builds its control from the base control JSON plus its own xtype.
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
    public class VchInfoFieldAppearance : FieldAppearance
    {
        #region Constructors
        public VchInfoFieldAppearance()
            : this("")
        {

        }

        public VchInfoFieldAppearance(string key)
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


        [DefaultValue(28)]
        [SimpleProperty]
        public override int Visible
        {
            get
            {
                // Always returns 28; a value that is set goes to base.Visible, but this getter
                // does not read it back.
                return 28;
            }
            set
            {
                base.Visible = value;
            }
        }

        public override JSONObject CreateControl()
        {
            var field = base.CreateControl();

            // Tags the control built by the base class with this field's xtype before returning
            // it.
            field.Put("xtype", "VchInfofield");

            return field;
        }

    }
}
