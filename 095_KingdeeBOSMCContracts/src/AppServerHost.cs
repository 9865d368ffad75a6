/*
 * A plain serializable record naming one web server and where to reach it, with no behaviour of
 * its own, so it can pass between processes as is.
 */
using System;
using Kingdee.BOS.Package.ProductModel;

namespace Kingdee.BOS.MC.Contracts
{
    /// <summary>
    /// 应用服务器（部署环境 KDEnvironment 中的一台 Web 服务器）的描述。
    /// </summary>
    [Serializable]
    public class AppServerHost
    {
        public string HostName { get; set; }

        public HostType HostType { get; set; }

        public string Ip { get; set; }

        public string LocalAppDirectory { get; set; }

        public string ManagementServiceURL { get; set; }

        public string ProxyManagementServiceURL { get; set; }

        public string BussinessSite { get; set; }
    }
}
