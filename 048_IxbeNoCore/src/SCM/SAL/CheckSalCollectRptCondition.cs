using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// Filter for the sales summary report. The date range defaults to open, the status filters
    /// default to "ALL", and the bill status defaults to "C".
    /// </summary>
    [Serializable]
    public class CheckSalCollectRptCondition
    {
        public CheckSalCollectRptCondition()
        {
            SaleOrgList = new System.Collections.Generic.List<long>();
            Currency = 0;
            StartDate = DateTime.MinValue;
            EndDate = DateTime.MaxValue;
            FidList = new List<long>();
            FEntryIdList = new List<long>();
            BusCloseStatus = "ALL";
            FormCloseStatus = "ALL";
            FormStatus = "C";
            // Sales quotations are left out by default.
            PriceFrom = "SALORDERBILL";//默认不包含销售报价单
            IncludedUnfilledOrders = false;


            // Each document status filter defaults to "1".
            Incoice = "1";
            OutStock = "1";
            Receipt = "1";
            ReturnStock = "1";
            Shipment = "1";
            // Starts empty rather than null, so callers can append to it without a null check.
            AdvanceFilterString = string.Empty;
            GroupbyFields = string.Empty;

            IsRecWithMat = true;
        }

        /// <summary>
        /// 销售组织
        /// </summary>
        public List<long> SaleOrgList { get; set; }

        /// <summary>
        /// 结算币别
        /// </summary>
        public long Currency { get; set; }

        /// <summary>
        /// 日期开始
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 日期结束
        /// </summary>
        public DateTime EndDate { get; set; }


        /// <summary>
        /// 单据id list
        /// </summary>
        public List<long> FidList { get; set; }

        /// <summary>
        /// Entry ids, kept separately from FidList.
        /// </summary>
        public List<long> FEntryIdList { get; set; }

        /// <summary>
        /// 单据关闭状态B关闭、MM手工关闭A打开
        /// </summary>
        public string FormCloseStatus { get; set; }

        /// <summary>
        /// 业务关闭状态 A业务关闭B 业务打开
        /// </summary>
        public string BusCloseStatus { get; set; }

        /// <summary>
        /// 单据状态 C已审核
        /// </summary>
        public string FormStatus { get; set; }

        /// <summary>
        /// 单据来源 销售报价单价格类型、销售订单
        /// </summary>
        public string PriceFrom { get; set; }

        /// <summary>
        /// 发货状态
        /// </summary>
        public string Shipment { get; set; }

        /// <summary>
        /// 出库状态
        /// </summary>
        public string OutStock { get; set; }

        /// <summary>
        /// 开票状态
        /// </summary>
        public string Incoice { get; set; }

        /// <summary>
        /// 收款状态
        /// </summary>
        public string Receipt { get; set; }

        /// <summary>
        /// 退库状态
        /// </summary>
        public string ReturnStock { get; set; }

        /// <summary>
        /// 包含未完成订单
        /// </summary>
        public bool IncludedUnfilledOrders { get; set; }

        /// <summary>
        /// 高级过滤字符串
        /// </summary>
        public string AdvanceFilterString { get; set; }

        /// <summary>
        /// 是否含物料
        /// </summary>
        public bool IsRecWithMat { get; set; }

        /// <summary>
        /// 汇总分组字段，id用逗号隔开
        /// </summary>
        public string GroupbyFields { get; set; }
    }
}
