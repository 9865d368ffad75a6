/*
 * Carries the filters and options for one expected-stock query. These are id lists for
 * organisations, materials, warehouses, lots, stock statuses and BOMs, the prepared outgoing and
 * incoming SQL lists, display flags, and fields used only in MRP runs. The constructor creates
 * most lists empty rather than null and gives each instance its own QueryId. Clone makes a shallow
 * copy that starts with its own empty material filter.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.Core.ExpectQty
{
    /// <summary>
    /// 预计出入库存查询参数
    /// </summary>
    public class ExpectQtyQueryParameter : ICloneable
    {
        /// <summary>
        /// CustSelectMasterIds, EntityType and ExpectQtySystemParameter are not set here and stay
        /// null; DicMatReqDateForCheck is set to null explicitly, so a caller must create it before
        /// adding dates.
        /// </summary>
        public ExpectQtyQueryParameter()
        {
            StockOrgIdFilterList = new List<long>();
            MasterIdFilterList = new List<long>();
            StockIdFilterList = new List<long>();
            LotIdFilterList = new List<long>();
            StockStatusIdFilterList = new List<long>();
            BomIdFilterList = new List<long>();
            ExpectOutQtyQuerySqlList = new List<string>();
            ExpectInQtyQuerySqlList = new List<string>();
            LotTextFilterList = new List<string>();

            LockDemandEntryIdForCheck = new List<string>();
            CurrentCheckBillFormId = "";
            DicMatReqDateForCheck = null; ;
            CurrentQueryReqDate = "";
            // A Guid with its hyphens removed is 32 hex characters, so each new parameter object
            // gets a distinct id.
            QueryId = Guid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// 动态对象类型
        /// </summary>
        public DynamicObjectType EntityType { get; set; }

        /// <summary>
        /// 库存组织过滤列表
        /// </summary>
        public List<long> StockOrgIdFilterList { get; set; }

        /// <summary>
        /// 物料过滤列表
        /// </summary>
        public List<long> MasterIdFilterList { get; set; }

        /// <summary>
        /// 仓库过滤列表
        /// </summary>
        public List<long> StockIdFilterList { get; set; }

        /// <summary>
        /// 批号ID过滤列表
        /// </summary>
        public List<long> LotIdFilterList { get; set; }

        /// <summary>
        /// 库存状态过滤列表
        /// </summary>
        public List<long> StockStatusIdFilterList { get; set; }

        /// <summary>
        /// 预计出库
        /// </summary>
        public List<string> ExpectOutQtyQuerySqlList { get; set; }

        /// <summary>
        /// 预计入库
        /// </summary>
        public List<string> ExpectInQtyQuerySqlList { get; set; }

        /// <summary>
        /// 批号过滤列表
        /// </summary>
        public List<string> LotTextFilterList { get; set; }

        /// <summary>
        /// 替代料过滤
        /// </summary>
        public List<long> BomIdFilterList { get; set; }
        /// <summary>
        /// 预计出入库存参数
        /// </summary>
        public ExpectQtySystemParameter ExpectQtySystemParameter { get; set; }

        /// <summary>
        /// 查询ID，用于事件中区分唯一的查询
        /// </summary>
        public string QueryId { get; set; }

        /// <summary>
        /// 是否锁定预计
        /// </summary>
        public bool IsConsiderLockQty { get; set; }
        /// <summary>
        /// 是否显示预计零库存
        /// </summary>
        public bool IsShowZeroStockQty { get; set; }

        /// <summary>
        /// 是否显示所有物料
        /// </summary>
        public bool IsShowAllMaterial { get; set; }

        /// <summary>
        /// The constructor does not create this list, so it stays null until a caller assigns one.
        /// </summary>
        public List<long> CustSelectMasterIds { get; set; }

        /// <summary>
        /// MRP运算专用字段，记录已经锁定过的单据类型和分录ID,以格式BillFormId+"|"+BillEntryId
        /// </summary>
        public List<string> LockDemandEntryIdForCheck { get; set; }

        /// <summary>
        /// MRP运算专用字段，记录当前预计的物料需求时间  子单据FTRANSACTIONTYPE + 当前入库单据的需求日期
        /// 
        /// </summary>
        public string CurrentCheckBillFormId { get; set; }

        /// <summary>
        /// 记录每个物料最早的需求日期，MRP运算专用字段,只考虑纯正需求         
        /// </summary>
        public Dictionary<long, string> DicMatReqDateForCheck { get; set; }

        /// <summary>
        /// 标识是不是MRP
        /// </summary>
        public string CurrentQueryReqDate { get; set; }
        /// <summary>
        /// 是否显示（辅单位数量)
        /// </summary>
        public bool ShowSecUnitFields { get; set; }

        #region 克隆
        /// <summary>
        /// 克隆新对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies references, so the clone shares every other list, the
            // dictionary and the QueryId with the original; adding to StockIdFilterList on one
            // shows up on both.
            ExpectQtyQueryParameter newObject = this.MemberwiseClone() as ExpectQtyQueryParameter;
            // Only the material filter is replaced, with an empty list, so the clone starts with
            // no materials and the original's list is left untouched.
            newObject.MasterIdFilterList = new List<long>();
            return newObject;
        }
        #endregion
    }
}
