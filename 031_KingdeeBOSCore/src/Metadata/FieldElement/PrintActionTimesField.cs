/*
 * An integer field with its own element type. It keeps the long value type and FieldType 56 of its
 * parent, and removes the copy and import flags from whatever function-control mask it is given.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 整数类型字段的元数据对象
	/// </summary>
	[Serializable]
	public class PrintActionTimesField : IntegerField
	{

		/// <summary>
		/// 构造方法
		/// </summary>
		public PrintActionTimesField() : this("")
		{
		}
		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="key"></param>
		public PrintActionTimesField(string key) : base(key)
		{
			// Both values match the DefaultValue attributes on the overriding properties below.
			this.ElementType = 85738;
			this.FieldType = 56;
		}
		[SimpleProperty, DefaultValue(85738)]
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
		[SimpleProperty, DefaultValue(56)]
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

		public override Type GetPropertyType()
		{
			return typeof(long);
		}

        /// <summary>
        /// 除去业务系统没有必要使用的特征，让内置字段看起来更“清爽”
        /// </summary>
        /// <param name="funControl"></param>
        /// <returns></returns>
        protected override int FilterFunControl(int funControl)
        {
            // 无需使用复制
            if ((funControl & Field.FUNCONTROL_COPY) == Field.FUNCONTROL_COPY)
                funControl -= Field.FUNCONTROL_COPY;

            // 无需使用引入
            if ((funControl & Field.FUNCONTROL_IMPORT_FIELD) == Field.FUNCONTROL_IMPORT_FIELD)
                funControl -= Field.FUNCONTROL_IMPORT_FIELD;

            // Each flag is subtracted only when all of its bits are present, so an absent flag is
            // never subtracted and other bits stay untouched. Example: a mask holding the copy
            // flag plus others loses only the copy bits.
            return funControl;
        }
    }
}
