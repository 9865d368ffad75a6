using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 收集数据
    /// </summary>
    [Serializable]
    public class CollectedData
    {
        /// <summary>
        /// 收集的json数据
        /// </summary>
        public string JSONData { get; set; }
        /// <summary>
        /// 收集时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 数据对应项标识
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// HostId
        /// </summary>
        public string HostId { get; set; }
        /// <summary>
        /// 数据类型0 app1 db2 datacenter 
        /// 由数据库实体ColletedDataEntity.DataType字段控制，暂不引用
        /// </summary>
        public int DataType { get; set; }
        /// <summary>
        /// 数据中心id 关联多个数据中心有值
        /// </summary>
        public string DataCenterId { get; set; }
    }
}
