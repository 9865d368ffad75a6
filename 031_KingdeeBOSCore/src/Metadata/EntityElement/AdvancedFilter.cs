using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
	/// <summary>
	/// 前置过滤规则配置，用于处理触发事件
	/// </summary>
	[Serializable]
	[DataEntityType]
	public class AdvancedFilter : ISupportPreCondition
	{
		protected string id;

		/// <summary>
		/// 构造方法
		/// </summary>
		public AdvancedFilter()
		{
			// Filters start enabled, which agrees with the DefaultValue(true) on IsEnabled.
			IsEnabled = true;
		}

		/// <summary>
		/// 标识
		/// </summary>
		[SimpleProperty(true)]
		public virtual string Id
		{
			get
			{
				// A missing or empty id is replaced by a new Guid on first read and kept, so the
				// getter never returns null or empty. Repeated reads return the same value until
				// the setter assigns a new one.
				id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
				return id;
			}
			set { id = value; }
		}

		/// <summary>
		/// 描述
		/// </summary>
		[SimpleProperty]
		public LocaleValue Description { get; set; }

		/// <summary>
		/// 启用
		/// </summary>
		[SimplePropertyAttribute]
		[System.ComponentModel.DefaultValue(true)]
		public bool IsEnabled { get; set; }
		/// <summary>
		/// 条件公式
		/// </summary>
		[SimpleProperty]
		public string PreCondition { get; set; }
		/// <summary>
		/// 条件公式描述
		/// </summary>
		[SimpleProperty]
		public LocaleValue PreConditionDesc { get; set; }
		/// <summary>
		/// 当条件满足时过滤规则
		/// </summary>
		[SimpleProperty]
		public string WhenTrueFilter { get; set; }
		/// <summary>
		///当条件满足时过滤规则行
		/// </summary>
		[SimpleProperty]
		public string WhenTrueFilterRows { get; set; }

		/// <summary>
		///当条件不满足时过滤规则
		/// </summary>
		[SimpleProperty]
		public string WhenFalseFilter { get; set; }

		/// <summary>
		/// 当条件不满足时过滤规则行
		/// </summary>
		[SimpleProperty]
		public string WhenFalseFilterRows { get; set; }
	}
}
