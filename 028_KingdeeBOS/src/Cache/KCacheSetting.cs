/*
 * Maps the KCacheSetting configuration section. It holds a cache type ID, a log switch, an ON/OFF
 * switch, and the default collection of CacheType elements.
 */
namespace Kingdee.BOS.Cache
{
	using System;
	using System.Configuration;

	/// <summary>
	/// 缓存设置节点
	/// </summary>
	public class KCacheSetting : ConfigurationSection
	{
		/// <summary>
		/// 缓存节点名称
		/// </summary>
		public static string SectionName = "KCacheSetting";

		/// <summary>
		/// 缓存类型ID
		/// </summary>
		[System.Configuration.ConfigurationPropertyAttribute("CacheTypeID", IsRequired = true)]
		public string CacheType
		{
			get
			{
				// The XML attribute is named CacheTypeID even though the property is CacheType.
				return ((string)(base["CacheTypeID"]));
			}
			set
			{
				base["CacheTypeID"] = value;
			}
		}

		/// <summary>
		/// 日志开关
		/// </summary>
		[System.Configuration.ConfigurationPropertyAttribute("LogSwitch", IsRequired = true)]
		public string LogSwitch
		{
			get
			{
				return ((string)(base["LogSwitch"]));
			}
			set
			{
				base["LogSwitch"] = value;
			}
		}

		/// <summary>
		/// 对内开关
		/// </summary>
		public bool Switch
		{
			get
			{
				// Only ON, compared case-insensitively, gives true; unlike KCacheSetItem there is
				// no default for a blank value, so "" or "yes" reads as off.
				if (InnerSwitch.ToUpperInvariant() == "ON")
				{
					return true;
				}
				return false;
			}
			set
			{
				// Writes the text form so the value round-trips through the configuration file.
				InnerSwitch = value ? "ON" : "OFF";
			}
		}

		/// <summary>
		/// 开关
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
		/// 缓存类型组
		/// </summary>
		[System.Configuration.ConfigurationPropertyAttribute("", IsDefaultCollection = true)]
		public KCacheTypes CacheTypes
		{
			get
			{
				// The empty key makes this the default collection, so CacheType elements sit
				// directly under the section.
				return ((KCacheTypes)(base[""]));
			}
		}
	}
}
