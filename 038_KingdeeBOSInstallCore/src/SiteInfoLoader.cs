/*
 * Loads a site configuration from XML, choosing the model type from the root element, and fills in
 * install paths. Load parses the file once to read the root name, then deserializes the same file
 * into MCSiteInfo or BizSiteInfo through ReadXmlToObject. It then resolves the "%InstallPath%"
 * placeholder in the site and in each deploy item's physical path. SaveObjectToXml writes any
 * object back out with the same serializer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using Kingdee.BOS.Package.ProductModel;

namespace Kingdee.BOS.Install.Core
{
	/// <summary>
	/// 站点信息加载器
	/// </summary>
	public static class SiteInfoLoader
	{
		private const string InstallPath = "%InstallPath%";

		/// <summary>
		/// 读取xml配置到实例对象
		/// </summary>
		/// <param name="xmlfile">SiteInfo配置文件</param>
		/// <param name="alleTraInstallPath">Cloud安装目录。如果未指定，则通过读取注册表获得。</param>
		/// <returns></returns>
		public static SiteInfo Load(string xmlfile ,string alleTraInstallPath = null)
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities.
			document.XmlResolver = null;
			document.Load(xmlfile);

			if (string.IsNullOrWhiteSpace(alleTraInstallPath))
			{
				// The install directory comes first from the argument, then from the registry. If
				// both are blank, the folder of the assembly that called Load is used below.
				alleTraInstallPath = RegistryHelper.Read(RegistryHive.LocalMachine, RegistryConst.AlleTraRegKey32, "InstallPath");
			}

			SiteInfo site = null;

			switch (document.DocumentElement.Name)
			{
				case "MCSiteInfo":
					site = ReadXmlToObject<MCSiteInfo>(xmlfile);
					break;
				case "BizSiteInfo":
					site = ReadXmlToObject<BizSiteInfo>(xmlfile);
					break;
				default:
					// Any other root element name stops loading with an exception.
					throw new Exception("Unkow document type:" + document.DocumentElement.Name);
			}

			if (string.IsNullOrWhiteSpace(site.InstallPath) || site.InstallPath.Equals(InstallPath, StringComparison.CurrentCultureIgnoreCase))
			{
				site.InstallPath = string.IsNullOrWhiteSpace(alleTraInstallPath) ? Path.GetDirectoryName(new Uri(Assembly.GetCallingAssembly().CodeBase).LocalPath) : alleTraInstallPath;
			}

			if (site is BizSiteInfo)
			{
				BizSiteInfo siteInfo = site as BizSiteInfo;
				if(string.IsNullOrWhiteSpace(siteInfo.MCUrl))
				{
					siteInfo.MCUrl = "http://localhost:8000";
				}
			}

			var items = site.GetDeployItems();

			foreach (var item in items)
			{
				// This match is case-sensitive, and Replace swaps every occurrence. For example,
				// "%InstallPath%\web" with install directory D:\K becomes "D:\K\web".
				if (item.PhysicalPath.StartsWith(InstallPath))
				{
					item.PhysicalPath = item.PhysicalPath.Replace(InstallPath, string.IsNullOrWhiteSpace(alleTraInstallPath) ? Path.GetDirectoryName(new Uri(Assembly.GetCallingAssembly().CodeBase).LocalPath) : alleTraInstallPath);
				}
			}

			return site;
		}

        /// <summary>
        /// XML反序列化直接返回指定类型的对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xmlfile"></param>
        /// <returns></returns>
        public static T ReadXmlToObject<T>(string xmlfile) where T: class
        {
			T result;

			XmlSerializer serializer = new XmlSerializer(typeof(T));

			using (XmlReader reader = XmlReader.Create(xmlfile))
			{
				// The reader is disposed before returning, so the file is not held open.
				result = serializer.Deserialize(reader) as T;
			}

			return result;
		}

		/// <summary>
		/// 任意类型对象Xml序列化到文件
		/// </summary>
		/// <param name="file">文件</param>
		/// <param name="value">对象值</param>
		public static void SaveObjectToXml(string file, object value)
		{
			string dir = Path.GetDirectoryName(file);
			if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			using (var writer = XmlWriter.Create(file, new XmlWriterSettings { Indent = true }))
			{
				// The serializer is built for the runtime type of value rather than the declared
				// object type, so derived members are written. A null value throws at GetType.
				var serializer = new XmlSerializer(value.GetType());
				serializer.Serialize(writer, value);
			}
		}
	}
}
