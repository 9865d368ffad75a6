using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.BusinessEntity.BillGlobalParam
{
	/// <summary>
	/// 表体列对象
	/// </summary>
	[Serializable]
	public class BillGlobalParamField : DynamicObjectView, IComparable<BillGlobalParamField>
	{
		/// <summary>
		/// 隐式转换DynamicObject
		/// </summary>
		/// <param name="obj">动态对象</param>
		/// <returns>表体列对象</returns>
		public static implicit operator BillGlobalParamField(DynamicObject obj)
		{
			// Each conversion wraps the same DynamicObject in a new view, so writes through the
			// view go to that object.
			return new BillGlobalParamField(obj);
		}

		/// <summary>
		/// 表体列构造函数
		/// </summary>
		/// <param name="obj">动态对象</param>
		public BillGlobalParamField(DynamicObject obj) : base(obj)
		{

		}

		/// <summary>
		/// 基础数据规则账套跟踪setID
		/// </summary>
		public string Id
		{
			get
			{
				if (base.DataEntity["Id"] != null)
				{
					// A missing Id reads back as an empty string, never null, so callers can
					// compare without a null check.
					return base.DataEntity["Id"].ToString();
				}
				return "";
			}
			set
			{
				base.DataEntity["Id"] = value;
			}
		}

		/// <summary>
		/// 字段标识
		/// </summary>
		public string FieldKey
		{
			get
			{
				if (base.DataEntity["FieldKey"] != null)
				{
					return base.DataEntity["FieldKey"].ToString();
				}

				return "";
			}
			set
			{
				base.DataEntity["FieldKey"] = value;
			}
		}

		/// <summary>
		/// 字段名
		/// </summary>
		public string FieldName
		{
			get
			{
				// Unlike FieldKey, this getter returns null when the value is missing or not a
				// string.
				return base.DataEntity["FieldName"] as string;
			}
			set
			{
				base.DataEntity["FieldName"] = value;
			}
		}

		/// <summary>
		/// 是否不可见
		/// </summary>
		public bool NotVisibleInBillType
		{
			get
			{
				// A missing value reads as false rather than throwing.
				return base.DataEntity["NotVisibleInBillType"] != null && Convert.ToBoolean(base.DataEntity["NotVisibleInBillType"]);
			}
			set
			{
				base.DataEntity["NotVisibleInBillType"] = value;
			}
		}

		/// <summary>
		/// 比较
		/// </summary>
		/// <param name="other">表体列对象</param>
		/// <returns>比较结果</returns>
		int IComparable<BillGlobalParamField>.CompareTo(BillGlobalParamField other)
		{
			// Keys are compared first; the visibility flag only orders items with equal keys.
			int result = FieldKey.CompareTo(other.FieldKey);
			return result != 0 ? result
				: NotVisibleInBillType.CompareTo(other.NotVisibleInBillType);
		}
	}
}
