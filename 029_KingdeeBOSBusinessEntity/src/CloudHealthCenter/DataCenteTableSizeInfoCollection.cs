/*
 * A list of TableSizeInfo rows that also records the host, data center and database they came
 * from. It inherits all the List operations.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 数据库表格大小资料
    /// </summary>
    [Serializable]
    public class DataCenteTableSizeInfoCollection: List<TableSizeInfo>
    {
        public String HostId { get; set; }
        /// <summary>
        /// 数据中心id
        /// </summary>
        public String DataCenterId { get; set; }
        /// <summary>
        /// 数据库名称
        /// </summary>
        public String DataBaseName { get; set; }
    }
}
