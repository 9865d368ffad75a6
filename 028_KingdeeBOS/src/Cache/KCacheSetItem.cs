/*
 * Maps one cache Item configuration element, keyed by ID, to code. Its on/off switch and its
 * timespan are both stored as strings. Switch and InnerSwitch convert between a bool and the text
 * ON/OFF.
 */
using System.Configuration;

namespace Kingdee.BOS.Cache
{
	/// <summary>
	/// 缓存项配置
	/// </summary>
	public class KCacheSetItem : ConfigurationElement, System.ICloneable
	{
		/// <summary>
		/// 缓存键属性
		/// </summary>
		[System.Configuration.ConfigurationPropertyAttribute("ID", IsRequired = true)]
		public string ID
		{
			get
			{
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
		private bool _innerSwitch = true;

		/// <summary>
		/// 是否开启
		/// </summary>
		public bool Switch
		{
			get
			{
				var swich = InnerSwitch;
				// A missing or blank value counts as on; any other value except ON, in any case,
				// counts as off, e.g. "off" or "no".
				return string.IsNullOrWhiteSpace(swich) || swich.ToUpperInvariant() == "ON";
			}
			set
			{
				_innerSwitch = value;
				InnerSwitch = _innerSwitch ? "ON" : "OFF";
			}
		}

		/// <summary>
		/// 是否开启键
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
				// A blank value is stored as ON, so setting "" reads back as on.
				var swich = string.IsNullOrWhiteSpace(value) ? "ON" : value;
				base["Switch"] = swich;
				_innerSwitch = swich.ToUpperInvariant() == "ON" ? true : false;
			}
		}

		/// <summary>
		/// 时间片
		/// </summary>
		[System.Configuration.ConfigurationPropertyAttribute("Timespan", IsRequired = true)]
		public double Timespan
		{
			get
			{
				// The value is stored as text and parsed with the current culture; text that
				// cannot be parsed throws FormatException.
				return double.Parse(base["Timespan"].ToString());
			}
			set
			{
				base["Timespan"] = value.ToString();
			}
		}

		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Shallow copy: reference fields, including those inside the ConfigurationElement
			// base, are shared with the original.
			return MemberwiseClone();
		}
	}
}
