/*
 * Describes a database host that holds business data centers keyed by ID and one management data
 * center, both built from a list of abstract data center records.
 */
using Kingdee.BOS.DataCenterInfo;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Kingdee.BOS.DeployService
{
    // 数据库宿主信息。对Host内DBHost的描述
    [Serializable]
    public class DBHost : BaseHost
    {
        // 构造函数
        public DBHost()
        {
            BusinessDataCenters = new Dictionary<string, DataCenterInfo>();
            ManagementDataCenter = null;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the dictionary exists even when the list is
        /// null.
        /// </summary>
        public DBHost(List<AbstarctDataCenterInfo> datacenters) : this()
        {
            if (datacenters == null)
                return;
            foreach (var data in datacenters)
            {
                if (data.DataCenterType == DataCenterType.Biz)//初始化业务数据中心
                {
                    var info = new DataCenterInfo(data);
                    // Indexer assignment means a duplicate DataCenterID overwrites the earlier
                    // entry instead of throwing.
                    BusinessDataCenters[info.DataCenter.DataCenterID] = info;
                }
                else//初始化管理数据中心
                {
                    // Any record that is not Biz lands here; if there are several, the last one
                    // wins.
                    ManagementDataCenter = new DataCenterInfo(data);
                }
            }

        }

        #region Attribute

        // 业务数据库宿主信息描述
        [XmlElement("BusinessDataCenters")]
        public Dictionary<string, DataCenterInfo> BusinessDataCenters { get; set; }

        // 管理数据库宿主信息描述
        [XmlElement("ManagementDataCenter")]
        public DataCenterInfo ManagementDataCenter { get; set; }

        #endregion
    }
}
