// Stand-in for the queue client's MDS.Settings: the list of queue servers and the key/value settings,
// read from an XML file beside the program (MDSSettings.xml by default):
//   <MDSConfiguration>
//     <Settings><Setting Key="ThisServerName" Value="this_server" /><Setting Key="StorageType" Value="Memory" /></Settings>
//     <Servers><Server Name="this_server" IpAddress="127.0.0.1" Port="10905" /></Servers>
//   </MDSConfiguration>
// Without a file the one server is this machine (127.0.0.1) and the storage is memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MDS.Settings
{
	public class ServerInfoItem
	{
		public string Name { get; set; }

		public string IpAddress { get; set; }

		public int Port { get; set; }
	}

	public class MDSSettings
	{
		private const string DefaultFileName = "MDSSettings.xml";

		private static readonly object _sync = new object();

		private static MDSSettings _instance;

		private readonly Dictionary<string, string> _settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private readonly List<ServerInfoItem> _servers = new List<ServerInfoItem>();

		public static MDSSettings Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (_sync)
					{
						if (_instance == null)
						{
							_instance = GetSettingByConfig(DefaultFileName);
						}
					}
				}
				return _instance;
			}
		}

		public string this[string key]
		{
			get
			{
				string value;
				return this._settings.TryGetValue(key, out value) ? value : null;
			}
			set
			{
				this._settings[key] = value;
			}
		}

		private string ThisServerName
		{
			get { return this["ThisServerName"]; }
		}

		public static MDSSettings GetSettingByConfig(string configFileName)
		{
			MDSSettings settings = new MDSSettings();
			settings["ThisServerName"] = "this_server";
			settings["StorageType"] = "Memory";
			string path = configFileName;
			if (!string.IsNullOrEmpty(path) && !Path.IsPathRooted(path))
			{
				path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
			}
			if (!string.IsNullOrEmpty(path) && File.Exists(path))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(path);
				foreach (XmlElement node in doc.SelectNodes("//Settings/Setting"))
				{
					settings[node.GetAttribute("Key")] = node.GetAttribute("Value");
				}
				foreach (XmlElement node in doc.SelectNodes("//Servers/Server"))
				{
					settings._servers.Add(new ServerInfoItem
					{
						Name = node.GetAttribute("Name"),
						IpAddress = node.GetAttribute("IpAddress"),
						Port = int.Parse(node.GetAttribute("Port"))
					});
				}
			}
			if (settings._servers.Count == 0)
			{
				settings._servers.Add(new ServerInfoItem { Name = settings.ThisServerName, IpAddress = "127.0.0.1", Port = 10905 });
			}
			return settings;
		}

		public ServerInfoItem GetServerByName(string serverName, MDSSettings settings)
		{
			MDSSettings source = settings ?? this;
			foreach (ServerInfoItem server in source._servers)
			{
				if (string.Equals(server.Name, serverName, StringComparison.OrdinalIgnoreCase))
				{
					return server;
				}
			}
			throw new InvalidOperationException("No queue server named '" + serverName + "' in the settings.");
		}

		public ServerInfoItem GetThisServer()
		{
			return this.GetServerByName(this.ThisServerName, this);
		}
	}
}
