/*
 * Static WCF helpers that share no state and can be called in any order. One maps an integer code
 * to a Binding, giving the two HTTP codes UTF-8 text encoding and a larger receive limit. Two
 * attach a data contract resolver built from the Kingdee.BOS.Core assembly to operations, adding
 * the serializer behavior where it is missing. The last resolves the name from
 * LocalComputer.GetHostName() to an address string.
 */
using System.ServiceModel;
using System.Net;              // For DNS resolution
using System.Net.NetworkInformation;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Text;
using Kingdee.BOS.Rpc;
using System.Reflection;

namespace Kingdee.BOS.Util
{
	public class RpcUtils
	{
		#region Binding 对象转换
		/// <summary>
		/// 根据类型获取绑定对象
		/// </summary>
		/// <param name="iType">类型，1，BasicHttpBinding，2，WSHttpBinding，3，WSDualHttpBinding，4，NetTcpBinding，5，NetNamedPipeBinding，其他，默认WSHttpBinding</param>
		/// <returns></returns>
		public static Binding GetBindingByType(int iType)
		{
			// Only codes 1 and 2 get tuned bindings; 3, 4, 5 and any other value (for example 0 or
			// 9) get default-constructed bindings, so the default WSHttpBinding keeps the stock
			// size limits.
			switch (iType)
			{
				case 1:
					return BuildingBasicHttpBing();
				case 2:
					return BuildingWSHttpBing();
				case 3:
					return new WSDualHttpBinding();
				case 4:
					return new NetTcpBinding();
				case 5:
					return new NetNamedPipeBinding();
				default:
					return new WSHttpBinding();
			}
		}
		/// <summary>
		/// 生成BasicHttpBinding方法
		/// </summary>
		/// <returns></returns>
		private static BasicHttpBinding BuildingBasicHttpBing()
		{
			// The receive limit is 20 * 1024 * 1024 + 10 = 20,971,530 bytes; reader quotas allow
			// arrays up to 5,000,000 elements and nesting depth 65535.
			BasicHttpBinding binding = new BasicHttpBinding()
			{
				TextEncoding = System.Text.Encoding.UTF8,
				MessageEncoding = WSMessageEncoding.Text,
				MaxReceivedMessageSize = 20 * 1024 * 1024 + 10,
				ReaderQuotas =
				{
					MaxArrayLength = 5 * 1000000,
					MaxDepth = 65535
				}
			};

			return binding;
		}
		/// <summary>
		/// 生成WSHttpBing方法
		/// </summary>
		/// <returns></returns>
		private static WSHttpBinding BuildingWSHttpBing()
		{
			// Unlike the basic binding, only the message size is raised here; reader quotas stay
			// at their defaults.
			WSHttpBinding binding = new WSHttpBinding()
			{
				TextEncoding = System.Text.Encoding.UTF8,
				MessageEncoding = WSMessageEncoding.Text,
				MaxReceivedMessageSize = 20 * 1024 * 1024 + 10
			};

			return binding;
		}
		#endregion 

		#region OperationDescription 转换
		/// <summary>
		/// 替换contractDescription中的 Operation的序列化方式
		/// </summary>
		/// <param name="contractDescription"></param>
		public static void ReplactDataContractResolver(ContractDescription contractDescription)
		{
			DataContractSerializerOperationBehavior dataContractBehavior = null;
			Assembly assembly = null;

			foreach (OperationDescription operation in contractDescription.Operations)
			{
				// An existing behavior is reused, so its other settings are kept and only its
				// resolver is replaced.
				dataContractBehavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();

				if (dataContractBehavior == null)
				{
					dataContractBehavior = new DataContractSerializerOperationBehavior(operation);
					operation.Behaviors.Add(dataContractBehavior);
				}

				// The assembly is loaded by name; Assembly.Load throws if it cannot be found,
				// leaving earlier operations already changed.
				assembly = Assembly.Load(new AssemblyName("Kingdee.BOS.Core"));

				dataContractBehavior.DataContractResolver = new RpcDataContractTypeResolver(assembly);
			}
		}
		/// <summary>
		/// 替换operationDescription的序列化方式
		/// </summary>
		/// <param name="operationDescription"></param>
		public static void ReplactDataContractResolver(OperationDescription operationDescription)
		{
			// Same steps as the contract overload, applied to one operation.
			DataContractSerializerOperationBehavior dataContractBehavior = operationDescription.Behaviors.Find<DataContractSerializerOperationBehavior>();

			if (dataContractBehavior == null)
			{
				dataContractBehavior = new DataContractSerializerOperationBehavior(operationDescription);
				operationDescription.Behaviors.Add(dataContractBehavior);
			}

			Assembly assembly = Assembly.Load(new AssemblyName("Kingdee.BOS.Core"));

			dataContractBehavior.DataContractResolver = new RpcDataContractTypeResolver(assembly);
		}
		#endregion

		#region IP、DNS转换
		/// <summary>
		/// 根据本机主机名获取IP地址
		/// </summary>
		/// <returns></returns>
		public static string GetHostNameByIp()
		{
			IPHostEntry iphost = System.Net.Dns.GetHostEntry(LocalComputer.GetHostName());
			// Takes the first resolved address, which may be IPv4 or IPv6 depending on resolution
			// order; an empty address list throws.
			return iphost.AddressList[0].ToString();
		}
        #endregion
    }
}
