/*
 * Holds a permission data rule: its filter text and settings, a custom filter object, and the
 * table and key column it is stored under, which subclasses may override.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Permission
{
	[Serializable]
	public class DataRule : BaseStringItem
	{
		[SimpleProperty]
		public override string Id
		{
			get;
			set;
		}

		[SimpleProperty]
		public string FilterString
		{
			get;
			set;
		}

		[SimpleProperty]
		public string SelectEntitis
		{
			get;
			set;
		}

		[SimpleProperty]
		public string FilterSetting
		{
			get;
			set;
		}

		public string DataRuleFormId
		{
			get;
			set;
		}

		[SimpleProperty]
		public string CustomFilterSetting
		{
			get;
			set;
		}
		#region 支持继承规则存放表

		[DefaultValue("t_SEC_DataRule")]
		[SimpleProperty]
		public virtual string DataRuleTable
		{
			get;
			set;
		}

		[DefaultValue("FItemId")]
		[SimpleProperty]
		public virtual string PrimaryKey
		{
			get;
			set;
		}
		#endregion 支持继承规则存放表
		/// <summary>
		/// 用户自定义规则方案对应的动态过滤对象
		/// </summary>
		public DynamicObject CustomFilterObject { get; set; }

		public string BusinessObjectId { get; set; }

		/// <summary>
		/// Assigns the same table and key as the DefaultValue attributes, and the other text
		/// properties set here start empty rather than null.
		/// </summary>
		public DataRule()
		{
			Id = "";
			FilterSetting = "";
			FilterString = "";
			SelectEntitis = "";
			CustomFilterSetting = "";
			DataRuleTable = "t_SEC_DataRule";
			PrimaryKey = "FItemId";
			DataRuleFormId = "";
		}

		/// <summary>
		/// A rule is empty when it is null, has no Id, or has neither a filter string nor a custom
		/// filter object; a rule with only CustomFilterObject set is not empty.
		/// </summary>
		public static bool IsEmpty(DataRule rule)
		{
			if (rule == null)
			{
				return true;
			}
			if (StringUtils.IsEmpty(rule.Id))
			{
				return true;
			}
			if (StringUtils.IsEmpty(rule.FilterString) && rule.CustomFilterObject == null)
			{
				return true;
			}
			return false;
		}
	}
}
