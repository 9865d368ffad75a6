/*
 * Shows a date field whose lock state is fixed and whose values appear in the current user's time
 * zone. GetBindValue and FormatListCellValue both blank out missing or out-of-range dates. They
 * convert the rest from the system zone to the user zone when both zones are known.
 */
using System;
using System.ComponentModel;

using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 修改日期字段展现
	/// </summary>
	[Serializable]
	public class ModifyDateFieldAppearance : DateFieldAppearance
	{
		public ModifyDateFieldAppearance()
			: this(Constants.EmptyString)
		{

		}

		public ModifyDateFieldAppearance(string key)
			: base(key)
		{
			this.ElementType = 28;
		}

		[SimpleProperty]
		[DefaultValue(28)]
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
		/// 修改日期不需要锁定
		/// </summary>
		public override int Locked
		{
			get
			{
				// Locked always reads -1, whatever was set; the setter still stores the value in
				// the base.
				return -1;
			}
			
			set
			{
				base.Locked = value;
			}
		}

		public override JSONObject GetBindValue(ControlBindValueArgs arg)
		{
			JSONObject value = new JSONObject();
			object strDate = this.Field.GetFieldValue(arg.RowData);
			// A null value, or one whose text equals the minimum system date formatted as
			// yyyy-MM-dd, binds as empty; other values are parsed with Convert.ToDateTime.
			if (strDate != null && strDate.ToString() != KDTimeZone.MinSystemDateTime.ToString("yyyy-MM-dd"))
			{
				DateTime dtDate = Convert.ToDateTime(strDate);
				if (dtDate < KDTimeZone.MinSystemDateTime || dtDate > KDTimeZone.MaxSystemDateTime)
				{
					value[FS_VALUE] = Metadata.Constants.EmptyString;// 值不在日期范围时，默认为空
				}				
				else
				{
					if (arg.View.Context.CurrentUserTimeZone != null && arg.View.Context.SystemTimeZone != null)
					{
						// Conversion happens only when both zones are set; otherwise the stored
						// time is shown as it is.
						dtDate = arg.View.Context.SystemTimeZone.ConvertTime(dtDate, arg.View.Context.CurrentUserTimeZone);
					}
					value[FS_VALUE] = dtDate;
				}					
			}
			else
			{
				value[FS_VALUE] = Metadata.Constants.EmptyString;
			}
			return value;
		}

		public override string FormatListCellValue(object value, Context context)
		{
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
			{
				return string.Empty;
			}
			DateTime dtDate = Convert.ToDateTime(value);
			//System.DateTime.MinValue.Date，则会格式化为空字符串
			if (dtDate < KDTimeZone.MinSystemDateTime || dtDate > KDTimeZone.MaxSystemDateTime)
			{
				return string.Empty;
			}
			//转换为本地的日期格式
			if (context.CurrentUserTimeZone != null && context.SystemTimeZone != null)
			{
				dtDate = context.SystemTimeZone.ConvertTime(dtDate, context.CurrentUserTimeZone);
			}
			// Formatting uses the context's region, after the same range check and zone conversion
			// as GetBindValue.
			string dateValue = this.GetFormatString(dtDate, new FormatArgs(context.Region));
			return dateValue;
		}
	}
}
