/*
 * Defines a unit field with element type 52 that, unlike its UnitField base, withholds bulk-edit
 * permission.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class BaseUnitField : UnitField
    {
        public BaseUnitField()
            : this("")
        {
        }

        public BaseUnitField(string key)
            : base(key)
        {
            // UnitField's constructor first sets 46; this line then replaces it with 52.
            this.ElementType = 52;
        }

        [SimpleProperty]
        [System.ComponentModel.DefaultValue(52)]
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
        /// 批改属性调整，基础资料单位类型批改权限变灰
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
            // Subtracts only when the whole flag is set, so the bit is cleared and other bits are
            // left alone; a mask without the flag is returned unchanged.
            if ((funControl & Field.FUNCONTROL_BULK_EDIT) == Field.FUNCONTROL_BULK_EDIT)
            {
                funControl -= Field.FUNCONTROL_BULK_EDIT;
            }
            return funControl;
        }
    }
}
