/*
 * Holds one required pair of key and value strings read from configuration, with the key attribute
 * marked as the entry's identifying key.
 */
using System.Configuration;

namespace Kingdee.BOS
{
	public class KeyValuePairElement : ConfigurationElement
	{
		[ConfigurationProperty("key", IsRequired = true, IsKey = true)]
		public string Key
		{
			get
			{
				return base["key"] as string;
			}
			set { base["key"] = value; }
			
		}

		[ConfigurationProperty("value", IsRequired = true)]
		public string Value
		{
			get
			{
				return base["value"] as string;
			}
			set { base["value"] = value; }

		}
    }
}
