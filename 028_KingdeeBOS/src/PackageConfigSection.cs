/*
 * Maps a custom configuration section onto typed properties. Seven attribute-named child elements
 * hold generic key/value lists, two hold data center lists of the same collection type, and one
 * holds login link entries. Each property reads and writes through the base indexer using the
 * configuration name, and the "as" casts return null instead of throwing if the stored object has
 * another type. The Save overloads write changes back through the Configuration the section was
 * loaded from.
 */
namespace Kingdee.BOS
{
	using System.Configuration;

	public class PackageConfigSection : ConfigurationSection
	{
		/// <summary>
		/// ConfigurationCollection names the collection type the configuration system builds for
		/// this child element, and the string in ConfigurationProperty is the XML element name.
		/// </summary>
		[ConfigurationProperty("businessService")]
		[ConfigurationCollection(typeof(KeyValueCollection))]
		public KeyValueCollection BusinessServices
		{
			get
			{
				return base["businessService"] as KeyValueCollection;
			}
			set { base["businessService"] = value; }
			
		}

		[ConfigurationProperty("metadataProvider")]
		[ConfigurationCollection(typeof(KeyValueCollection))]
		public KeyValueCollection MetadataProviders
		{
			get
			{
				return base["metadataProvider"] as KeyValueCollection;
			}
			set { base["metadataProvider"] = value; }
		}

		[ConfigurationProperty("urlBlockRules")]
		[ConfigurationCollection(typeof(KeyValueCollection))]
		public KeyValueCollection UrlBlockRules
		{
			get
			{
				return base["urlBlockRules"] as KeyValueCollection;
			}
			set { base["urlBlockRules"] = value; }

		}

		[ConfigurationProperty("textBlockRules")]
		[ConfigurationCollection(typeof(KeyValueCollection))]
		public KeyValueCollection TextBlockRules
		{
			get
			{
				return base["textBlockRules"] as KeyValueCollection;
			}
			set { base["textBlockRules"] = value; }

		}

		[ConfigurationProperty("textIDEBlockRules")]
		[ConfigurationCollection(typeof(KeyValueCollection))]
		public KeyValueCollection TextIDEBlockRules
		{
			get
			{
				return base["textIDEBlockRules"] as KeyValueCollection;
			}
			set { base["textIDEBlockRules"] = value; }

		}


		[ConfigurationProperty("bizTipsServerSetting")]
		[ConfigurationCollection(typeof(KeyValueCollection))]
		public KeyValueCollection BizTipsServerSetting
		{
			get
			{
				return base["bizTipsServerSetting"] as KeyValueCollection;
			}
			set { base["bizTipsServerSetting"] = value; }
			
		}

		[ConfigurationProperty("clientCustomControls")]
		[ConfigurationCollection(typeof(KeyValueCollection))]
		public KeyValueCollection ClientCustomControls
		{
			get
			{
				return base["clientCustomControls"] as KeyValueCollection;
			}
			set { base["clientCustomControls"] = value; }

		}


		/// <summary>
		/// 配置集团的管理数据中心
		/// </summary>
		[ConfigurationProperty("mcdc")]
		[ConfigurationCollection(typeof(ManagementCenterCollection))]
		public ManagementCenterCollection ManagementDatacenters
		{
			get
			{
				return base["mcdc"] as ManagementCenterCollection;
			}
			set { base["mcdc"] = value; }

		}

		[ConfigurationProperty("loginExtLinks")]
		[ConfigurationCollection(typeof(LoginExtLinkCollection))]
		public LoginExtLinkCollection LoginExtLinks
		{
			get
			{
				return base["loginExtLinks"] as LoginExtLinkCollection;
			}
			set { base["loginExtLinks"] = value; }
		}

		/// <summary>
		/// 配置集团的多语言数据中心
		/// </summary>
		[ConfigurationProperty("mldc")]
		[ConfigurationCollection(typeof(ManagementCenterCollection))]
		public ManagementCenterCollection MultiLanguageDatacenters
		{
			get
			{
				return base["mldc"] as ManagementCenterCollection;
			}
			set { base["mldc"] = value; }

		}

		public void Save()
		{
			// Saves in Modified mode. CurrentConfiguration is null if the section was not loaded
			// through a Configuration object, and the call then fails.
			base.CurrentConfiguration.Save();
        }
        /// <summary>
        /// saveMode chooses which settings are written, and forceSaveAll writes the section even
        /// when nothing has changed.
        /// </summary>
        public void Save(ConfigurationSaveMode saveMode, bool forceSaveAll)
		{
			base.CurrentConfiguration.Save(saveMode, forceSaveAll);
		}
    }

}
