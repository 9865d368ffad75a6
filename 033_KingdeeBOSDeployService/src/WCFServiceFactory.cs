/*
 * Builds WCF client channels to the deployment, host-proxy and file-transfer services, choosing
 * the binding from the URI scheme. net.tcp gets an unsecured binding with a per-call timeout in
 * minutes, and http gets a basic MTOM binding. The deployer and host-proxy helpers first rebuild a
 * URI that lacks the expected service path.
 */
using System;
using System.Configuration;
using System.ServiceModel;

using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.DeployService
{
	/// <summary>
	/// WCF服务链接的工厂，
	/// </summary>
	public static class WCFServiceFactory
	{
		public static IWebServerDeployer CreateDeployerByDeployItem(this DeployItem item)
		{
			// The item's host gets the fixed port 8088 and a 59-minute operation timeout.
			Uri uri = new Uri(string.Format("net.tcp://{0}:8088/App/galdero", item.HostName));
			return CreateProxy<IWebServerDeployer>(uri, 59);
		}

		public static IWebServerDeployer CreateDeployer(Uri uri)
		{
			if (!uri.AbsoluteUri.EndsWith("App/galdero", StringComparison.CurrentCultureIgnoreCase))
			{
				uri = new Uri(string.Format("{0}://{1}:{2}{3}", uri.Scheme, uri.Host, GetGaldeRoDefaultPort(uri.Port), "/App/galdero"));
			}
			return CreateProxy<IWebServerDeployer>(uri, 30);
		}

		public static IHostProxy CreateHostProxy(Uri uri)
		{
			if (!uri.AbsoluteUri.EndsWith("App/hostproxy", StringComparison.CurrentCultureIgnoreCase))
			{
				uri = new Uri(string.Format("{0}://{1}:{2}{3}", uri.Scheme, uri.Host, GetGaldeRoDefaultPort(uri.Port), "/App/hostproxy"));
			}
			return CreateProxy<IHostProxy>(uri, 30);
		}

		private static int GetGaldeRoDefaultPort(int sPort)
		{
			// Port 808 maps to 8088; any other port gives way to the GaldeRoPort app setting when
			// present, and a non-numeric setting throws.
			if (sPort != 808)
			{
				if (ConfigurationManager.AppSettings.Get("GaldeRoPort") != null)
				{
					return int.Parse(ConfigurationManager.AppSettings.Get("GaldeRoPort"));
				}
				return sPort;
			}
			return 8088;
		}

		private static int GetHostProxyDefaultPort(int sPort)
		{
			if (sPort == 808)
			{
				if (ConfigurationManager.AppSettings.Get("HostProxyPort") != null)
				{
					return int.Parse(ConfigurationManager.AppSettings.Get("HostProxyPort"));
				}
				return sPort;
			}
			return 8087;
		}

		public static IFileTransfer CreateFileTrasfer(Uri uri)
		{
			return CreateProxy<IFileTransfer>(uri, 30);
		}

		/// <typeparam name="T"></typeparam>
		/// <param name="uri"></param>
		/// <param name="timeout">超时时间， 单位：分钟</param>
		/// <returns></returns>
		public static T CreateProxy<T>(Uri uri, int timeout = 30)
		{
			if (uri.Scheme == "http")
			{
				return CreateHttpBindingProxy<T>(uri);
			}
			if (uri.Scheme == "net.tcp")
			{
				return CreateNetTcpBindingProxy<T>(uri, timeout);
			}
			// Any other scheme, https included, throws with a localized message followed by the
			// scheme.
			throw new NotImplementedException(ResManager.LoadKDString("不支持协议", "002556030021421", SubSystemType.BOTP) + uri.Scheme);
		}

		private static T CreateNetTcpBindingProxy<T>(Uri uri, int timeout = 30)
		{
			NetTcpBinding tcpBinding = new NetTcpBinding();
			tcpBinding.TransactionFlow = false;
			tcpBinding.Security.Mode = SecurityMode.None;
			tcpBinding.MaxReceivedMessageSize = 2147483647L;
			// Send and receive timeouts never expire; the OperationTimeout set below bounds each
			// call, e.g. timeout 30 gives 30 minutes.
			tcpBinding.ReceiveTimeout = TimeSpan.MaxValue;
			tcpBinding.SendTimeout = TimeSpan.MaxValue;
			EndpointAddress addr = new EndpointAddress(uri);
			ChannelFactory<T> factory = new ChannelFactory<T>(tcpBinding, addr);
			T service = factory.CreateChannel();
			((IContextChannel)service).OperationTimeout = new TimeSpan(0, timeout, 0);
			return service;
		}

		private static T CreateHttpBindingProxy<T>(Uri uri)
		{
			BasicHttpBinding httpBinding = new BasicHttpBinding();
			httpBinding.MessageEncoding = WSMessageEncoding.Mtom;
			httpBinding.MaxReceivedMessageSize = 2147483647L;
			httpBinding.MaxBufferSize = 2147483647;
			EndpointAddress addr = new EndpointAddress(uri);
			ChannelFactory<T> factory = new ChannelFactory<T>(httpBinding, addr);
			T service = factory.CreateChannel();
			return service;
		}
	}
}
