/*
 * Pairs a data center description with a deployer object and serializes it as XML under the root
 * DataCenterInfo; every constructor resolves the deployer type by its assembly-qualified name and
 * instantiates it, while the deployer itself stays out of the XML.
 */
using System;
using System.ComponentModel.Composition;
using System.Xml.Serialization;

using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.DeployService.Contract;

namespace Kingdee.BOS.DeployService
{
    [Serializable]
    [XmlRoot("DataCenterInfo")]
    public class DataCenterInfo
    {
        public DataCenterInfo()
        {
            const string depolyerClassName = "Kingdee.BOS.DeployService.DBDeployer, Kingdee.BOS.DeployService.DBDeployer";
            Type type = TypesContainer.GetOrRegister(depolyerClassName);
            // The as cast leaves Depoyer null when the created object does not implement
            // IDbServerDeployer.
            Depoyer = Activator.CreateInstance(type) as IDbServerDeployer;
        }

        public DataCenterInfo(AbstarctDataCenterInfo dc)
            : this()
        {
            DataCenter = dc;
        }

        /// <summary>
        /// 数据中心
        /// </summary>
        public AbstarctDataCenterInfo DataCenter { get; set; }

        /// <summary>
        /// 访问远程数据中心操作类
        /// </summary>
        [Import, XmlIgnore]
        public IDbServerDeployer Depoyer { get; set; }
    }


}
