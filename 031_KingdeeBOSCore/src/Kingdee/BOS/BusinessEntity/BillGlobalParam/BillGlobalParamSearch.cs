/*
 * Typed view over a DynamicObject describing a field's list-search settings. It exposes key, name,
 * search flags, sequence, column length and auto width by property name, with defaults for missing
 * values. The implicit conversion wraps a DynamicObject, and the explicit IComparable
 * implementation orders entries for sorting.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.BusinessEntity.BillGlobalParam
{
	/// <summary>
	/// 单据查看对象
	/// </summary>
	[Serializable]
	public class BillGlobalParamSearch : DynamicObjectView, IComparable<BillGlobalParamSearch>  
	{
		/// <summary>
		/// 隐式转换DynamicObject
		/// </summary>
		/// <param name="obj">动态对象</param>
		/// <returns>单据查看对象</returns>
		public static implicit operator BillGlobalParamSearch(DynamicObject obj)
		{
			// Each conversion creates a new view around the object.
			return new BillGlobalParamSearch(obj);
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="obj">动态对象</param>
		public BillGlobalParamSearch(DynamicObject obj) : base(obj)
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
				// Missing Id and FieldKey read as empty strings, which lets CompareTo call
				// FieldKey.CompareTo without a null check.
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
				// 'as string' yields null for a missing or non-string value, unlike Id and
				// FieldKey.
				return base.DataEntity["FieldName"] as string;
			}
			set
			{
				base.DataEntity["FieldName"] = value;
			}
		}

		/// <summary>
		/// 列表开启过滤
		/// </summary>
		public bool VisibleInSearch
		{
			get
			{
				// A missing flag reads as false.
				return base.DataEntity["VisibleInSearch"] != null && Convert.ToBoolean(base.DataEntity["VisibleInSearch"]);
			}
			set
			{
				base.DataEntity["VisibleInSearch"] = value;
			}
		}

		/// <summary>
		/// 高级过滤列表是否勾选
		/// </summary>
		public bool IsTakePartSearch
		{
			get
			{
				return base.DataEntity["IsTakePartSearch"] != null && Convert.ToBoolean(base.DataEntity["IsTakePartSearch"]);
			}
			set
			{
				base.DataEntity["IsTakePartSearch"] = value;
			}
		}

		/// <summary>
		///序号
		/// </summary>
		public int Seq
		{
			get
			{
				if (base.DataEntity["Seq"] != null)
				{
					// Convert.ToInt32 accepts a stored number or numeric text.
					return Convert.ToInt32(base.DataEntity["Seq"]);
				}
				return 0;
			}
			set
			{
				base.DataEntity["Seq"] = value;
			}
		}

		/// <summary>
		/// 列长
		/// </summary>
		public int ColLength
		{
			get
			{
				if (base.DataEntity["ColLength"] != null)
				{
					return Convert.ToInt32(base.DataEntity["ColLength"]);
				}
				// A missing column length defaults to 150, not 0.
				return 150;
			}
			set
			{
				base.DataEntity["ColLength"] = value;
			}
		}

		/// <summary>
		/// 是否自适应列宽
		/// </summary>
		public bool AutoColumnWidth
		{
			// The stored value is read only when DynamicObjectUtils.Contains reports the key;
			// otherwise the result is false.
			get { return DynamicObjectUtils.Contains(base.DataEntity, "FAUTOCOLUMNWIDTH") && Convert.ToBoolean(base.DataEntity["FAUTOCOLUMNWIDTH"]); }
			set { base.DataEntity["FAUTOCOLUMNWIDTH"] = value; }
		}

		/// <summary>
		/// 比较
		/// </summary>
		/// <param name="other">单据查看对象</param>
		/// <returns>比较结果</returns>
		int IComparable<BillGlobalParamSearch>.CompareTo(BillGlobalParamSearch other)
		{
			// Three comparisons are applied in order; a later one decides only when the earlier
			// ones tie.
			int result = FieldKey.CompareTo(other.FieldKey);
			if (result == 0)
			{
				// Booleans order false before true at each step.
				result = VisibleInSearch.CompareTo(other.VisibleInSearch);
			}
			if (result == 0)
			{
				result = IsTakePartSearch.CompareTo(other.IsTakePartSearch);
			}
			return result;
		}

	}
}
