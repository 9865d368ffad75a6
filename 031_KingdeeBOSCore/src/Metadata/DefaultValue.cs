using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata
{
	/// <summary>
	/// 字段的默认值定义
	/// 作用在：字段、实体、单据体
	/// </summary>
	/// <example>
	/// 例如：设置一个原因字段字段被单据调用时的默认值是“其他原因”，即：
	/// <code>
	/// var designer = radius.Get&lt;IEntityDesigner&gt;("LMB_CFPZ_SalesOrder");
	/// var field = desigher.Element.GetField("FReason");//FReason为新设计的原因字段
	/// field.DefaultValue = "其他原因";
	/// </code>
	/// </example>
	[DataEntityType, Serializable, JsonWithInstClassNameAttribute]
	public class DefaultValue
	{
		/// <summary>
		/// 字段默认值
		/// </summary>
		[SimpleProperty]
		public string Value
		{
			get;
			set;
		}

		/// <summary>
		/// 字符串转换为对象
		/// </summary>
		/// <param name="val">要转换的字符串</param>
		/// <returns>对象值</returns>
		public static implicit operator DefaultValue(string val)
		{
			// Lets a plain string be assigned wherever a DefaultValue is expected, as in the
			// example above.
			return new DefaultValue() { Value = val };
		}

		public static implicit operator DefaultValue(bool val)
		{
			// bool.ToString gives "True" or "False", with a capital first letter.
			return new DefaultValue() { Value = val.ToString() };
		}

		/// <summary>
		/// 对象转换为字符串
		/// </summary>
		/// <param name="val">要转换的对象</param>
		/// <returns>字符串值</returns>
		public static implicit operator string(DefaultValue val)
		{
			// A null DefaultValue converts to a null string instead of throwing.
			if (val == null)
			{
				return null;
			}
			// A null Value is returned as a null string.
			return val.Value;
		}

		/// <summary>
		/// 转换为字符串
		/// </summary>
		public override string ToString()
		{
			// A null Value gives an empty string.
			return this.Value ?? string.Empty;
		}
	}
}
