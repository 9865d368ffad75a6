using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    [Serializable]
    public class SubCVAOption
    {
        public SubCVAOption()
        {
        }
    }

    [Serializable]
    public class SubCVAFilterOption
    {
        /// <summary>
        /// Defaults to true in the constructor; a public field, not a property, unlike the rest of
        /// the class.
        /// </summary>
        public bool isSubItemWithRo;

        public SubCVAFilterOption()
        {
            // Start and end both default to today, so an unchanged filter covers a single day.
            InStockStartDate = System.DateTime.Today;
            InStockEndDate = System.DateTime.Today;
            // Zero and empty strings here stand for "no restriction" on the matching dimension.
            AuxPropIdS = 0;
            StockLocIdS = 0;
            BomIdS = 0;
            LotIdS = 0;
            MtoNOS = string.Empty;
            OwnerTypeS = string.Empty;
            OwnerIdS = 0;
            KeeperTypeS = string.Empty;
            KeeperIdS = 0;
            IsManualRowRefresh = false;
            // A fresh options object per filter, so variables set on one filter do not leak into
            // another.
            ExtendedOption = Kingdee.BOS.Orm.OperateOption.Create();
            TaskId = string.Empty;
            IsAsyncTask = false;
            // Lists such as SupplierIds, StockId and SubEntryStatus are not initialised and stay
            // null until set.
            isSubItemWithRo = true;
        }

        /// <summary>
        /// 委外订单的委外组织内码
        /// </summary>
        public long SubOrgId { get; set; }
        /// <summary>
        /// 采购商（供应商ID）
        /// </summary>
        public List<long> SupplierIds { get; set; }
        /// <summary>
        /// 委外车间/仓库
        /// </summary>
        public List<long> StockId { get; set; }        
        /// <summary>
        /// 入库开始时间
        /// </summary>
        public DateTime InStockStartDate { get; set; }
        /// <summary>
        /// 入库截止时间
        /// </summary>
        public DateTime InStockEndDate { get; set; }
        /// <summary>
        /// 外购核准的财务上次关闭日期
        /// </summary>
        public DateTime AcctLastCloseDate { get; set; }
        /// <summary>
        /// 库存截止日期
        /// </summary>
        public DateTime StockEndDate { get; set; }
        /// <summary>
        /// 钢厂代供的物料
        /// </summary>
        public List<long> CVAMtrlIds { get; set; }        
        /// <summary>
        /// 委外单行状态默认已下达（【C：已下达】）
        /// </summary>
        public List<string> SubEntryStatus { get; set; }
        /// <summary>
        /// 辅助属性
        /// </summary>
        public long AuxPropIdS { get; set; }
        /// <summary>
        /// 库存状态
        /// </summary>
        public long StockStatusIdS { get; set; }
        /// <summary>
        /// 库位
        /// </summary>
        public long StockLocIdS { get; set; }
        /// <summary>
        /// BOM
        /// </summary>
        public long BomIdS { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public long LotIdS { get; set; }
        /// <summary>
        /// 计划跟踪号
        /// </summary>
        public string MtoNOS { get; set; }
        /// <summary>
        /// 货主类型
        /// </summary>
        public string OwnerTypeS { get; set; }
        /// <summary>
        /// 货主
        /// </summary>
        public long OwnerIdS { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProduceDateS { get; set; }
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? ExpiryDateS { get; set; }
        /// <summary>
        /// 保管者类型
        /// </summary>
        public string KeeperTypeS { get; set; }
        /// <summary>
        /// 保管者ID
        /// </summary>
        public long KeeperIdS { get; set; }
        /// <summary>
        /// 判断是否为手工行刷新
        /// </summary>
        public bool IsManualRowRefresh { get; set; }

        public Kingdee.BOS.Orm.OperateOption ExtendedOption { get; set; }

        /// <summary>
        /// 异步任务Id
        /// </summary>
        public string TaskId { get; set; }
        /// <summary>
        /// 是否异步执行
        /// </summary>
        public bool IsAsyncTask { get; set; }
    }
}
