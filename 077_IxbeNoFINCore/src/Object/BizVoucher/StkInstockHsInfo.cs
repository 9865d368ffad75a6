using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;

namespace IxbeNo.FIN.Core.Object.BizVoucher
{
    /// <summary>
    /// 采购入库，委外入库，委外加工入库核算值对象
    /// </summary>
    public class StkInstockHsInfo
    {
        /// <summary>
        /// 采购入库，委外入库，委外加工入库分录ID
        /// </summary>
        public long Fentryid { get; set; }
        /// <summary>
        /// 供应商
        /// </summary>
        public long SupplerId { get; set; }
        /// <summary>
        /// 对方科目ID
        /// </summary>
        public long ExpenseId { get; set; }
        /// <summary>
        /// 材料成本-单据原币
        /// </summary>
        public decimal MaterialCost { get; set; }
        /// <summary>
        /// 加工费-单据原币
        /// </summary>
        public decimal ProcessingCost { get; set; }
        /// <summary>
        /// 其它费-单据原币
        /// </summary>
        public decimal OtherCost { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public long Currency { get; set; }
        /// <summary>
        /// 本位币币别
        /// </summary>
        public long LocalCurrency { get; set; }
        /// <summary>
        /// 材料成本-本位币-交易额
        /// </summary>
        public decimal LocalMaterialCost { get; set; }
        /// <summary>
        /// 加工费-本位币-交易额
        /// </summary>
        public decimal LocalProcessingCost { get; set; }
        /// <summary>
        /// 其它费-本位币-交易额
        /// </summary>
        public decimal LocalOtherCost { get; set; }
        /// <summary>
        /// 材料成本-本位币-金额
        /// </summary>
        public decimal LocalAllMaterialCost { get; set; }
        /// <summary>
        /// 加工费-本位币-金额
        /// </summary>
        public decimal LocalAllProcessingCost { get; set; }
    }
}
