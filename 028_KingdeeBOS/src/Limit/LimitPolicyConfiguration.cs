using System.Configuration;

namespace Kingdee.BOS.Limit
{
	/// <summary>
	/// 请求数限制配置节点
	/// </summary>
	public class LimitPolicyConfiguration : ConfigurationSection
	{
		/// <summary>
		/// 允许每秒请求次数  [0-不限制]
		/// </summary>
		[LongValidator(MinValue = 0, ExcludeRange = false)]
		[ConfigurationProperty("perSecond", DefaultValue = "0", IsRequired = false)]
		public long PerSecond
		{
			// A missing attribute reads as the default 0 (no limit). LongValidator rejects
			// negative values when the section loads.
			get { return (long)this["perSecond"]; }
		}

		/// <summary>
		/// 允许每分钟请求次数  [0-不限制]
		/// </summary>
		[LongValidator(MinValue = 0, ExcludeRange = false)]
		[ConfigurationProperty("perMinute", DefaultValue = "0", IsRequired = false)]
		public long PerMinute
		{
			get { return (long)this["perMinute"]; }
		}
		/// <summary>
		/// 允许每小时请求次数  [0-不限制]
		/// </summary>
		[LongValidator(MinValue = 0, ExcludeRange = false)]
		[ConfigurationProperty("perHour", DefaultValue = "0", IsRequired = false)]
		public long PerHour
		{
			get { return (long)this["perHour"]; }
		}

		/// <summary>
		/// 允许每天请求次数  [0-不限制]
		/// </summary>
		[LongValidator(MinValue = 0, ExcludeRange = false)]
		[ConfigurationProperty("perDay", DefaultValue = "0", IsRequired = false)]
		public long PerDay
		{
			get { return (long)this["perDay"]; }
		}
		/// <summary>
		/// 允许每周请求次数  [0-不限制]
		/// </summary>
		[LongValidator(MinValue = 0, ExcludeRange = false)]
		[ConfigurationProperty("perWeek", DefaultValue = "0", IsRequired = false)]
		public long PerWeek
		{
			get { return (long)this["perWeek"]; }
		}

		/// <summary>
		/// 是否开启并发控制   [true-启用并发控制 **true时perSecond值不生效** 需要配合stackRequests配置使用 false-禁用并发控制]
		/// </summary>
		[ConfigurationProperty("isLimiting", DefaultValue = "false", IsRequired = false)]
		public bool IsLimiting
		{
			// Defaults to false when the attribute is absent.
			get { return (bool)this["isLimiting"]; }
		}

		/// <summary>
		/// 当超出限制是否排队  [true-产生阻塞等待一直到处理完当前请求释放执行器位置再执行请求**stackRequests值只在isLimiting启用时生效** false-超出的直接丢弃]
		/// </summary>
		[ConfigurationProperty("stackRequests", DefaultValue = "false", IsRequired = false)]
		public bool StackRequests
		{
			// Defaults to false. Per the summary, this setting only matters when isLimiting is
			// true.
			get { return (bool)this["stackRequests"]; }
		}

		/// <summary>
		/// 限制规则[配置文件的Rule节点]
		/// </summary>
		[ConfigurationProperty("limitRules")]
		public LimitPolicyRuleConfigurationCollection Rules
		{
			get { return this["limitRules"] as LimitPolicyRuleConfigurationCollection; }
		}

		/// <summary>
		/// 直接通过的白名单集合  说明 :目前只支持IP 类型白名单
		/// </summary>
		[ConfigurationProperty("passWhiteList")]
		public LimitPolicyPassWhiteListConfigurationCollection PassWhiteList
		{
			get { return this["passWhiteList"] as LimitPolicyPassWhiteListConfigurationCollection; }
		}
	}

	/// <summary>
	/// 直接通过白名单配置集合
	/// </summary>
	public class LimitPolicyPassWhiteListConfigurationCollection :
		ConfigurationElementCollection
	{
		/// <summary>
		/// 新增一个节点
		/// </summary>
		/// <returns></returns>
		protected override ConfigurationElement CreateNewElement()
		{
			return new LimitPolicyPassWhiteListConfigurationElement();
		}
		/// <summary>
		/// 获取当前key
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected override object GetElementKey(ConfigurationElement element)
		{
			var item = element as LimitPolicyPassWhiteListConfigurationElement;
			// Entries are keyed by Value alone, so the same address listed under two limitType
			// values counts as one key in this collection.
			return item.Value;
		}
	}

	/// <summary>
	/// 直接通过白名单配置
	/// </summary>
	public class LimitPolicyPassWhiteListConfigurationElement : ConfigurationElement
	{
		/// <summary>
		/// 配置白名单key [如IP地址]
		/// </summary>
		[ConfigurationProperty("value", IsRequired = true)]
		public string Value
		{
			get { return this["value"] as string; }
		}


		/// <summary>
		/// 配置类型 [0客户端-白名单,1客户端-黑名单,2服务端-白名单,3服务端-黑名单]
		/// </summary>
		[ConfigurationProperty("limitType", IsRequired = true)]
		public int LimitPolicyType
		{
			// Required, but it has no validator, so any int loads. The meanings of 0–3 come only
			// from the summary.
			get { return (int)this["limitType"]; }
		}
	}



	/// <summary>
	/// 限制规则配置
	/// </summary>
	public class LimitPolicyRuleConfigurationCollection :
	   ConfigurationElementCollection
	{
		/// <summary>
		/// 新增一个节点
		/// </summary>
		/// <returns></returns>
		protected override ConfigurationElement CreateNewElement()
		{
			return new LimitPolicyRuleConfigurationElement();
		}
		/// <summary>
		/// 获取当前key
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected override object GetElementKey(ConfigurationElement element)
		{
			var item = element as LimitPolicyRuleConfigurationElement;
			// Rules are keyed by Value alone, so there is one rule per value, whatever its
			// limitType.
			return item.Value;
		}
	}

	/// <summary>
	/// 限制规则配置
	/// </summary>
	public class LimitPolicyRuleConfigurationElement : ConfigurationElement
	{
		/// <summary>
		/// 允许每秒请求次数  [0-不限制]
		/// </summary>
		[LongValidator(MinValue = 0, ExcludeRange = false)]
		[ConfigurationProperty("perSecond", DefaultValue = "0", IsRequired = false)]
		public long PerSecond
		{
			// Each rule carries its own limits, each defaulting to 0 (no limit) and validated as
			// non-negative.
			get { return (long)this["perSecond"]; }
		}

		/// <summary>
		/// 允许每分钟请求次数  [0-不限制]
		/// </summary>
		[LongValidator(MinValue = 0, ExcludeRange = false)]
		[ConfigurationProperty("perMinute", DefaultValue = "0", IsRequired = false)]
		public long PerMinute
		{
			get { return (long)this["perMinute"]; }
		}

		/// <summary>
		/// 允许每小时请求次数  [0-不限制]
		/// </summary>
		[LongValidator(MinValue = 0, ExcludeRange = false)]
		[ConfigurationProperty("perHour", DefaultValue = "0", IsRequired = false)]
		public long PerHour
		{
			get { return (long)this["perHour"]; }
		}

		/// <summary>
		/// 允许每天请求次数  [0-不限制]
		/// </summary>
		[LongValidator(MinValue = 0, ExcludeRange = false)]
		[ConfigurationProperty("perDay", DefaultValue = "0", IsRequired = false)]
		public long PerDay
		{
			get { return (long)this["perDay"]; }
		}
		/// <summary>
		/// 允许每周请求次数  [0-不限制]
		/// </summary>
		[ConfigurationProperty("perWeek", DefaultValue = "0", IsRequired = false)]
		[LongValidator(MinValue = 0, ExcludeRange = false)]
		public long PerWeek
		{
			get { return (long)this["perWeek"]; }
		}

		/// <summary>
		/// 限制key [如IP地址]
		/// </summary>
		[ConfigurationProperty("value", IsRequired = true)]
		public string Value
		{
			get { return this["value"] as string; }
		}


		/// <summary>
		/// 配置类型 [0客户端-白名单,1客户端-黑名单,2服务端-白名单,3服务端-黑名单]
		/// </summary>
		[ConfigurationProperty("limitType", IsRequired = true)]
		public int LimitPolicyType
		{
			get { return (int)this["limitType"]; }
		}
	}
}
