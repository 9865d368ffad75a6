/*
 * Describes a serializable web server node and opens WCF proxies to its management, host-proxy and
 * file-transfer services. Each URL comes from the node's own property, then an app setting, then a
 * net.tcp default, with {0} filled by GetAvalibeIpOrHostName. ManagementServiceExt reuses proxies
 * from a static cache keyed by full URL, while the other accessors build a new proxy on every
 * read.
 */
using System;
using System.Xml.Serialization;

using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Package.ProductModel;
using System.Configuration;
using System.Collections.Concurrent;
using System.ServiceModel;

namespace Kingdee.BOS.DeployService
{

	/// <summary>
	/// web服务器
	/// </summary>
	[Serializable]
	[XmlRoot("WebServer")]
	public class WebHost : BaseHost
	{
		public WebHost()
		{ }

		/// <summary>
		/// 服务器类型
		/// </summary>
		[XmlAttribute]
		public HostType Type { get; set; }

		/// <summary>
		/// 应用程序根目录
		/// </summary>
		[XmlAttribute]
		public string LocalAppDirectory { get; set; }

		/// <summary>
		/// 管理服务的URL地址
		/// </summary>
		[XmlAttribute]
		public string ManagementServiceURL { get; set; }

		/// <summary>
		/// 托管管理服务的URL地址
		/// </summary>
		[XmlAttribute]
		public string ProxyManagementServiceURL { get; set; }

		private static object objLock = new object();

		/// <summary>
		/// Shared by all WebHost instances; each URL maps to the last proxy stored for it.
		/// </summary>
		private static ConcurrentDictionary<string, IWebServerDeployer> deploerys = new ConcurrentDictionary<string, IWebServerDeployer>();

		private static IWebServerDeployer GetDeployerByKey(string key)
		{
			if (deploerys.ContainsKey(key))
			{
				return deploerys[key];
			}
			return null;
		}

		private static void SetDeployer(string key, IWebServerDeployer depoyer)
		{
            if (!deploerys.ContainsKey(key))
            {
                deploerys.TryAdd(key, depoyer);
            }
            else
            {
                deploerys[key] = depoyer;
            }

		}
		
		/// <summary>
		/// 管理服务的访问
		/// </summary>
		[XmlIgnore]
		public IWebServerDeployer ManagementServiceExt
		{
			get
			{
				string url = ManagementServiceURL;
				if (string.IsNullOrEmpty(url))
				{
					url = ConfigurationManager.AppSettings["ManagementServiceURL"];
				}
				if (string.IsNullOrEmpty(url))
				{
					url = "net.tcp://{0}:8088/App/galdero";
				}

				string fullUrl = string.Format(url, GetAvalibeIpOrHostName());
				var deployer = GetDeployerByKey(fullUrl);
                // A proxy is replaced when it is absent or its channel is not Opened; the check is
                // repeated inside the lock so that concurrent readers build only one replacement.
                if (deployer == null || (deployer is IContextChannel && ((IContextChannel)deployer).State != CommunicationState.Opened))
                {
                    lock(objLock)
                    {
                        if (deployer == null || (deployer is IContextChannel && ((IContextChannel)deployer).State != CommunicationState.Opened))
                        {
                            deployer = WCFServiceFactory.CreateDeployer(new Uri(fullUrl));
                            SetDeployer(fullUrl, deployer);
                        }
                    }
                    
                }
			   try
			   {
					// Probes with a real call; on any failure a fresh proxy is cached and returned
					// without being probed.
					deployer.GetAPIVersion();
			   }
			   catch
			   {
				   lock (objLock)
				   {
					   deployer = WCFServiceFactory.CreateDeployer(new Uri(fullUrl));
					   SetDeployer(fullUrl, deployer);
				   }
			   }
				return deployer;
			}
		}

		/// <summary>
		/// 管理服务的访问
		/// </summary>	
		[XmlIgnore]
		public IWebServerDeployer ManagementService
		{
			get
			{
				string url = ManagementServiceURL;
				if (string.IsNullOrEmpty(url))
				{
					url = ConfigurationManager.AppSettings["ManagementServiceURL"];
				}
				if (string.IsNullOrEmpty(url))
				{
					url = "net.tcp://{0}:8088/App/galdero";
				}

				string fullUrl = string.Format(url, GetAvalibeIpOrHostName());
				// Each read opens a new channel, so several reads mean several separate proxies.
				return WCFServiceFactory.CreateDeployer(new Uri(fullUrl));
			}
		}

		/// <summary>
		/// 托管管理服务的访问
		/// </summary>
		[XmlIgnore]
		public IHostProxy HostProxy
		{
			get
			{
				string url = ProxyManagementServiceURL;
				if (string.IsNullOrEmpty(url))
				{
					url = ConfigurationManager.AppSettings["ProxyManagementServiceURL"];
				}
				if (string.IsNullOrEmpty(url))
				{
					url = "net.tcp://{0}:8087/App/hostproxy";
				}

				string fullUrl = string.Format(url, GetAvalibeIpOrHostName());
				return WCFServiceFactory.CreateHostProxy(new Uri(fullUrl));
			}
		}

		[XmlIgnore]
		public IFileTransfer FileTransferService
		{
			get
			{
				// Only the FileTransferServiceURL app setting is read; the node has no property
				// for it.
				string url = ConfigurationManager.AppSettings["FileTransferServiceURL"];
				if (string.IsNullOrEmpty(url))
				{
					url = "net.tcp://{0}:8088/App/file";
				}

				string fullUrl = string.Format(url, GetAvalibeIpOrHostName());
				return WCFServiceFactory.CreateFileTrasfer(new Uri(fullUrl));
			}
		}
		/// <summary>
		/// 服务器的业务类型
		/// </summary>
		[XmlAttribute]
		public string BussinessSite { get; set; }
	}
}
