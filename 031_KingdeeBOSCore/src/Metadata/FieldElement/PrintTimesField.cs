/*
 * Integer field for a print count that sets its own element type and SQL int storage, types its
 * values as Int64, and strips the copy bit from its function-control flags. The ElementType and
 * FieldType overrides only pass through to the base class, existing to declare the constructor's
 * values as serialization defaults.
 */
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{

    [Serializable]
    public class PrintTimesField : IntegerField
    {
        #region Constuctors
        public PrintTimesField()
            : this("")
        {
        }

        public PrintTimesField(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRINTTIMES;//打印序时簿 显示 打印次数
            FieldType = (int)SqlStorageType.SqlInt;
        }
        #endregion

        #region Properties
        /// <summary>
        /// 打印次数字段类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_PRINTTIMES)]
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
        /// 该字段的数据库类型，该类型应返回IntegerTableField的数据库类型对应的枚举值名称
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)SqlStorageType.SqlInt)]
        public override int FieldType
        {
            get
            {
                return base.FieldType;
            }
            set
            {
                base.FieldType = value;
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Values of this field are typed as Int64 on the data entity.
        /// </summary>
        public override System.Type GetPropertyType()
        {
            return typeof(Int64);
        }
        /// <summary>
        /// Clears the FUNCONTROL_COPY bit when it is set and leaves every other bit as given; the
        /// check stops the subtraction from running on a value that lacks the bit. Example:
        /// FUNCONTROL_COPY | X becomes X, while X alone is returned unchanged.
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
            if ((funControl & FUNCONTROL_COPY) == FUNCONTROL_COPY)
            {
                funControl -= FUNCONTROL_COPY;
            }
            return funControl;
        }
        #endregion
    }

}
