using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 云概览字段信息
    /// </summary>
    public class CloudHealthMOPData
    {
        /// <summary>
        /// Code and Msg describe the response; Data holds the service records.
        /// </summary>
        public String Code { get; set; }
        public String Msg { get; set; }
        public List<Data> Data { get; set; }
    }

    /// <summary>
    /// One cloud service subscription with its service period, product, customer and MOPId.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// 服务开始日期
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 服务结束日期
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 产品号
        /// </summary>
        public String ProductNo { get; set; }
        /// <summary>
        /// 订阅ID
        /// </summary>
        public int ServId { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public String CustomName { get; set; }
        /// <summary>
        /// MOPID
        /// </summary>
        public String MOPId { get; set; }
    }
}
