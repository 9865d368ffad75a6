/*
 * Maps one CacheType configuration element: its ID, ON/OFF switch, type name, description and
 * nested Item collection. Its Timespan is not read from configuration; it always returns 1 * 60 *
 * 60 = 3600, and its setter discards whatever is assigned.
 */
namespace Kingdee.BOS.Cache
{
	using System.Configuration;

	/// <summary>
	/// 缓存类型
	/// </summary>
	public class KCacheType : ConfigurationElement
	{
		/// <summary>
		/// 标识
		/// </summary>
		[System.Configuration.ConfigurationPropertyAttribute("ID", IsRequired = true)]
		public string ID
		{
			get
			{
				// This ID is the key KCacheTypes uses for lookups by name.
				return ((string)(base["ID"]));
			}
			set
			{
				base["ID"] = value;
			}
		}

		/// <summary>
		/// 是否开启
		/// </summary>
		public bool Switch
		{
			get
			{
				// Only ON, in any case, yields true; a blank value reads as off.
				if (InnerSwitch.ToUpperInvariant() == "ON")
				{
					return true;
				}
				return false;
			}
			set
			{
				InnerSwitch = value ? "ON" : "OFF";
			}
		}

		/// <summary>
		/// 开关属性
		/// </summary>
		[System.Configuration.ConfigurationPropertyAttribute("Switch", IsRequired = true)]
		public string InnerSwitch
		{
			get
			{
				return ((string)(base["Switch"]));
			}
			set
			{
				base["Switch"] = value;
			}
		}

		/// <summary>
		/// 缓存类型
		/// </summary>
		[System.Configuration.ConfigurationPropertyAttribute("Type", IsRequired = true)]
		public string TypeName
		{
			get
			{
				// Read-only in code; the value comes only from the configuration file.
				return ((string)(base["Type"]));
			}
		}

		/// <summary>
		/// 描述
		/// </summary>
		[System.Configuration.ConfigurationPropertyAttribute("Description", IsRequired = true)]
		public string Description
		{
			get
			{
				return ((string)(base["Description"]));
			}
		}

		/// <summary>
		/// 时间片
		/// </summary>
		public double Timespan { get { return 1 * 60 * 60; } set { } }

		/// <summary>
		/// 项组
		/// </summary>
		[System.Configuration.ConfigurationPropertyAttribute("", IsDefaultCollection = true)]
		public KCacheSetItems Items
		{
			get
			{
				// Default collection of Item elements, keyed by their ID.
				return ((KCacheSetItems)(base[""]));
			}
		}

	}
}
