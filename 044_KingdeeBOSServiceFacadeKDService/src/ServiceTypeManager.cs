using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web;
using System.Xml.Linq;
using System.Xml.Serialization;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx.Manager
{
    /// <summary>
    /// 服务注册表：web 应用自带的数据文件（appSettings "KDServiceRegistry"，相对应用目录）中的 kdservice 记录，
    /// 按服务名（类型全名.方法名）索引；首次请求时读入
    /// </summary>
    public class ServiceTypeManager
    {
        private const string RegistrySetting = "KDServiceRegistry";

        private static readonly Lazy<Dictionary<string, ServiceType>> services = new Lazy<Dictionary<string, ServiceType>>(Load);

        /// <summary>
        /// The registered service of that name; null when there is none.
        /// </summary>
        public static ServiceType GetServiceType(string serviceName)
        {
            ServiceType svcType;
            services.Value.TryGetValue(serviceName, out svcType);
            return svcType;
        }

        /// <summary>
        /// Reads every kdservice record of the file. A record whose class or method cannot be
        /// found (its assembly is not in bin) is logged and left out.
        /// </summary>
        private static Dictionary<string, ServiceType> Load()
        {
            string file = Path.Combine(HttpRuntime.AppDomainAppPath, ConfigurationManager.AppSettings[RegistrySetting]);
            XmlRootAttribute root = (XmlRootAttribute)Attribute.GetCustomAttribute(typeof(ServiceType), typeof(XmlRootAttribute));
            XName recordName = XName.Get(root.ElementName, root.Namespace);
            XmlSerializer serializer = new XmlSerializer(typeof(ServiceType));
            Dictionary<string, ServiceType> result = new Dictionary<string, ServiceType>(StringComparer.OrdinalIgnoreCase);
            foreach (XElement record in XDocument.Load(file).Descendants(recordName))
            {
                try
                {
                    ServiceType svcType = (ServiceType)serializer.Deserialize(record.CreateReader());
                    result[svcType.ServiceName] = svcType;
                }
                catch (Exception ex)
                {
                    Logger.Error("BOS", "kdservice record left out: " + (string)record.Element(XName.Get("servicename", root.Namespace)), ex);
                }
            }
            return result;
        }
    }
}
