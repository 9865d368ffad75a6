using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// Database node for one data centre; Name and data centre name are kept in step.
    /// </summary>
    [Serializable]
    public class DataBaseHostNode : DBHostNode
    {
        /// <summary>
        /// 数据中心id
        /// </summary>
        public string DataCenterId { get; set; }

        /// <summary>
        /// Written by the Name setter and not read anywhere here; DataCenterName is a separate
        /// auto-property that the Name setter also updates.
        /// </summary>
        string _datacentername;
        /// <summary>
        /// 数据中心名称 
        /// </summary>
        public string DataCenterName { get; set; }

        /// <summary>
        /// 数据库名称 
        /// </summary>
        public string DataBaseName { get; set; }

        /// <summary>
        /// 数据中心名称与数据中心名称一致
        /// </summary>
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Assigning Name also records it as the data centre name.
                base.Name = value;
                _datacentername = value;
                DataCenterName = value;
            }
        }
    }
}
