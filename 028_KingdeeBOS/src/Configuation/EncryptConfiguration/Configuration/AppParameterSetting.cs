/*
 * Defines the appParameterSetting configuration section, which has two child collections, "eitems"
 * and "parameters". The properties read and write them through the ConfigurationSection indexer,
 * so their values come from the framework's parsed configuration rather than from fields.
 */
using System.Configuration;

namespace Kingdee.BOS.Configuation.EncryptConfiguration.Configuration
{
	/// <summary>
	/// 配置文件节点
	/// </summary>
	public class AppParameterSetting:ConfigurationSection
	{   
        private const string eItems_Name = "eitems";

        private const string Parameters_Name = "parameters";
		/// <summary>
		/// 节点名称
		/// </summary>
		public const string SECTION_NAME = "appParameterSetting";
        /// <summary>
        /// Exposes the section name constant, for callers such as
        /// AppDataConfigurationUtils.GetConfigurationSection that look the section up by name.
        /// </summary>
        public static string SectionName { get { return SECTION_NAME; } }

        /// <summary>
        /// 加密配置值
        /// </summary>
        [ConfigurationCollection(typeof(EncryptItemCollection))]
        [ConfigurationPropertyAttribute(eItems_Name)]
        public EncryptItemCollection EItems
        {
            get
            {
                return ((EncryptItemCollection)(base[eItems_Name]));
            }
            set
            {
                base[eItems_Name] = value;
            }
        }

		/// <summary>
		/// 混合参数
		/// </summary>
		[ConfigurationPropertyAttribute(Parameters_Name)]
        [ConfigurationCollection(typeof(EncryptParameterCollection))]
        public EncryptParameterCollection Parameters
        {
            get
            {
				return ((EncryptParameterCollection)(base[Parameters_Name]));
            }
            set
            {
				base[Parameters_Name] = value;
            }
        }
	}
}
