using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 销售内部控制参数
    /// </summary>
    [Serializable]
    public class SalCtrlArgs
    {
        /// <summary>
        /// The three range items are strings defaulting to "0", set separately from the matching
        /// boolean control switches below.
        /// </summary>
        public string para_CustMaterRangeItem = "0";
        public string para_SelCustRangeItem = "0";
        public string para_SelMaterRangeItem = "0";
        /// <summary>
        /// 客户物料范围控制
        /// </summary>
        public bool para_CustMaterRangeCtrl { get; set; }

        /// <summary>
        /// 可选客户范围控制
        /// </summary>
        public bool para_SelCustRangeCtrl { get; set; }

        /// <summary>
        /// 可选物料范围控制
        /// </summary>
        public bool para_SelMaterRangeCtrl { get; set; }

        /// <summary>
        /// 销售人员
        /// </summary>
        public long salerId { get; set; }

        /// <summary>
        /// 销售部门
        /// </summary>
        public long saleDeptId { get; set; }

        /// <summary>
        /// 销售组织
        /// </summary>
        public long saleGroupId { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public long custId { get; set; }

        /// <summary>
        /// 客户  类型
        /// </summary>
        public string custType { get; set; }

        /// <summary>
        /// 销售人员（批量）
        /// </summary>
        public List<long> salerIds { get; set; }

        /// <summary>
        /// 销售部门（批量）
        /// </summary>
        public List<long> saleDeptIds { get; set; }

        /// <summary>
        /// 销售组织（批量）
        /// </summary>
        public List<long> saleGroupIds { get; set; }

        /// <summary>
        /// 销售组织(单)
        /// </summary>
        public long saleOrgId { get; set; }

        /// <summary>
        /// 销售组织-多字符
        /// </summary>
        public string saleOrgIds { get; set; }
    }
}
