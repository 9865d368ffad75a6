/*
 * Proxy for the management-center cloud service: it creates a SQL Server data center and looks up
 * a data center by number, forwarding each call to base.ExecuteService under the name held in
 * _ServiceName.
 */
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    public class ManagementCenterCloudServiceProxy : RouterServiceProxy
    {
        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.ManagementCenterCloudService";
        protected override string ServiceName
        {
            get { return _ServiceName; }
        }

        public ManagementCenterCloudServiceProxy()
        {
            // TimeSpan(0, 60, 0) is 60 minutes, so every call made through this instance,
            // including database creation in CreateTDataCenter, may run for up to one hour.
            this.TimeOut = new TimeSpan(0,60,0);
        }
        protected override void OnSetServiceName()
        {
            this.serviceName = _ServiceName;
        }

        /// <summary>
        /// 在数据中心创建一个Sqlserver的数据中心数据库，创建后到管控台可查看创建的数据中心
        /// </summary>
        public bool CreateTDataCenter(SqlServerDataCenterInfo sqlInfo, string datacenterId, string ExpressUrl)
        {
            return base.ExecuteService<bool>("CreateTDataCenter", sqlInfo, datacenterId, ExpressUrl);
        }

        public DataCenter GetDataCenterByNumber(string number)
        {
            return base.ExecuteService<DataCenter>("GetDataCenterByNumber",number);
        }
    }
}
