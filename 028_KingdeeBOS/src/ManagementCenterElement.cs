/*
 * Describes one data center entry in configuration: its identity, number and name, database type,
 * server instance, login credentials and creation time. Every attribute except Encrypted is
 * required, and Id is marked as the element's key. Each property reads and writes the attribute of
 * the same name through the base indexer. The casts rely on the configuration system having
 * already converted the attribute text to the declared type.
 */
using System;
using System.Configuration;

namespace Kingdee.BOS
{
	public class ManagementCenterElement : ConfigurationElement
	{
		/// <summary>
		/// 是否启用集成数据中心查问
		/// </summary>
		[ConfigurationProperty("Enabled", IsRequired = true)]
		public bool Enabled
		{
			get
			{
				// This is an unboxing cast: the configuration system parses the attribute text to
				// bool before this runs, so a value such as "true" arrives already converted.
				return (bool)base["Enabled"];
			}
			set { base["Enabled"] = value; }

		}
		/// <summary>
		/// 数据中心Id
		/// </summary>
		[ConfigurationProperty("DataCenterID", IsRequired = true)]
		public string DataCenterID
		{
			get
			{
				return (string)base["DataCenterID"];
			}
			set { base["DataCenterID"] = value; }
		}

		/// <summary>
		/// 数据中心编码
		/// </summary>
		[ConfigurationProperty("DataCenterNumber", IsRequired = true)]
		public string DataCenterNumber
		{
			get
			{
				return (string)base["DataCenterNumber"];
			}
			set { base["DataCenterNumber"] = value; }

		}

		/// <summary>
		/// 数据中心名称
		/// </summary>
		[ConfigurationProperty("DataCenterName", IsRequired = true)]
		public string DataCenterName
		{
			get
			{
				return (string)base["DataCenterName"];
			}
			set { base["DataCenterName"] = value; }
			
		}

		/// <summary>
		/// 数据库实体
		/// </summary>
		[ConfigurationProperty("DatabaseEntity", IsRequired = true)]
		public string DatabaseEntity
		{
			get
			{
				return (string)base["DatabaseEntity"];
			}
			set { base["DatabaseEntity"] = value; }
			
		}

		/// <summary>
		/// 数据库系列
		/// </summary>
		[ConfigurationProperty("DatabaseType", IsRequired = true)]
		public DatabaseType DatabaseType
		{
			get
			{
				// The configuration system converts the attribute text to this enum by matching
				// DatabaseType member names.
				return (DatabaseType)base["DatabaseType"];
			}
			set { base["DatabaseType"] = value; }

		}

		/// <summary>
		/// 创建时间
		/// </summary>
		[ConfigurationProperty("CreateTime", IsRequired = true)]
		public DateTime CreateTime
		{
			get
			{
				// The attribute text is parsed into a DateTime by the configuration system, so a
				// malformed value fails at load time rather than here.
				return (DateTime)base["CreateTime"];
			}
			set { base["CreateTime"] = value; }
		}

		/// <summary>
		/// 数据库服务器实例
		/// </summary>
		[ConfigurationProperty("DbServerInstance", IsRequired = true)]
		public string DbServerInstance
		{
			get
			{
				return (string)base["DbServerInstance"];
			}
			set { base["DbServerInstance"] = value; }
		}

		/// <summary>
		/// 数据库用户名
		/// </summary>
		[ConfigurationProperty("DbUser", IsRequired = true)]
		public string DbUser
		{
			get
			{
				return (string)base["DbUser"];
			}
			set { base["DbUser"] = value; }

		}

		/// <summary>
		/// 数据库用户密码
		/// </summary>
		[ConfigurationProperty("DbPassword", IsRequired = true)]
		public string DbPassword
		{
			get
			{
				return (string)base["DbPassword"];
			}
			set { base["DbPassword"] = value; }

		}
		/// <summary>
		/// 唯一标识
		/// </summary>
		[ConfigurationProperty("Id", IsRequired = true, IsKey = true)]
		public string Id
		{
			get
			{
				return (string)base["Id"];
			}
			set { base["Id"] = value; }

		}

		/// <summary>
		/// 加密
		/// </summary>
		[ConfigurationProperty("Encrypted", IsRequired = false, IsKey = false)]
		public string Encrypted
		{
			// Encrypted is optional, so a null stored value is turned into string.Empty and
			// callers can test for emptiness without a null check.
			get { return (base["Encrypted"]) == null ? string.Empty : (string)base["Encrypted"]; }
			set { base["Encrypted"] = value; }
		}

	}
}
