using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    /// <summary>
    /// Filter and mode settings for picking material against subcontract inbound entries. It covers
    /// a query by organization, supplier, order, material and date range, a single entry, or an
    /// export.
    /// </summary>
    [Serializable]
    public class SubInStkPickMtlOption
    {
        /// <summary>
        /// IsExport starts false, so a new option means an interactive pick unless a caller
        /// switches it to export.
        /// </summary>
        public SubInStkPickMtlOption()
        {
            this.IsExport = false;
        }
        /// <summary>
        /// 委外组织
        /// </summary>
        public long SubOrgId { get; set; }
        /// <summary>
        /// 采购组织
        /// </summary>
        public long PurOrgId { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public List<long> Supplier { get; set; }

        /// <summary>
        /// 委外控制项
        /// </summary>
        public Enu_MOPMCtrlItem SubPMCtrlItem { get; set; }

        /// <summary>
        /// 领料标识
        /// </summary>
        public string PickMtlFlag { get; set; }

        /// <summary>
        /// 多个领料标识（关联第三方系统对方单据专用）
        /// </summary>
        public List<string> MulPickMtlFlag { get; set; }

        /// <summary>
        /// 委外订单号
        /// </summary>
        public List<string> SubBillNo { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public List<long> MaterialId { get; set; }

        /// <summary>
        /// 入库开始时间
        /// </summary>
        public DateTime BeginInstockDate { get; set; }

        /// <summary>
        /// 入库结束时间
        /// </summary>
        public DateTime EndInstockDate { get; set; }

        /// <summary>
        /// 直接传递查询结果集
        /// </summary>
        public IEnumerable<DynamicObject> QueryData { get; set; }

        /// <summary>
        /// 委外入库分录ID
        /// </summary>
        public long SubEntyId
        {
            // Identifies the single inbound entry being picked. The default of 0 means no entry
            // has been set.
            get;
            set;
        }

        /// <summary>
        /// 是否检查 领料必须关闭
        /// </summary>
        public bool IsSubBillClosed
        {
            get;
            set;
        }

        /// <summary>
        /// 当前领料的分录数据
        /// </summary>
        public DynamicObject SubEntryData
        {
            get;
            set;
        }


        /// <summary>
        /// 导出的委外入库分录ID
        /// </summary>
        public List<long> ExportSubEntyIds
        {
            // Used together with IsExport and ExportSubEntryDatas when several entries are
            // exported at once.
            get;
            set;
        }

        /// <summary>
        /// 导出的委外入库分录数据
        /// </summary>
        public List<DynamicObject> ExportSubEntryDatas
        {
            get;
            set;
        }

        /// <summary>
        /// 是否是导出
        /// </summary>
        public bool IsExport
        {
            get;
            set;
        }

        /// <summary>
        /// 是否获取未审核单据
        /// </summary>
        public bool GetUnAuditBill { get; set; } = false;

        /// <summary>
        /// 欠料数量包含损耗,用于表体欠料业务类型序时簿
        /// </summary>
        public bool MustQtyContainsScrap { get; set; }


    }
}
