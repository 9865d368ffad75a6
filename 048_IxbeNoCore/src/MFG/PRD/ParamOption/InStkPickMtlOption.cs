using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 查询在制品物料过滤器配置参数
    /// </summary>
    [Serializable]
    public class InStkPickMtlOption
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public InStkPickMtlOption()
        {
            // A new option is not for export, so the export id and data lists are ignored until
            // IsExport is set.
            this.IsExport = false;//默认非导出供采购用
        }
        /// <summary>
        /// 生产组织内码
        /// </summary>
        public long PrdOrgId { get; set; }
        /// <summary>
        /// 生产车间
        /// </summary>
        public List<long> WorkShopId { get; set; }
        
        /// <summary>
        /// 超领标志
        /// </summary>
        public string PickMtlFlag { get; set; }
        /// <summary>
        /// 超领标志（多选）
        /// </summary>
        public List<string> MulPickMtlFlag { get; set; }
        /// <summary>
        /// 生产订单编号
        /// </summary>
        public List<string> MoBillNo { get; set; }
        /// <summary>
        /// 物料内码
        /// </summary>
        public List<long> MaterialId { get; set; }

        /// <summary>
        /// 开始入库日期
        /// </summary>
        public DateTime BeginInstockDate { get; set; }
        /// <summary>
        /// 结束入库日期
        /// </summary>
        public DateTime EndInstockDate { get; set; }
        /// <summary>
        /// 查询对象
        /// </summary>
        public IEnumerable<DynamicObject> QueryData { get; set; }
        /// <summary>
        /// 生产订单分录内码
        /// </summary>
        public long MoEntyId { get; set; }
        /// <summary>
        /// 超领管控
        /// </summary>
        public IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOPMCtrlItem MOPMCtrlItem { get; set; }
        /// <summary>
        /// 生产订单是否关闭
        /// </summary>
        public bool IsMoBillClosed { get; set; }
        /// <summary>
        /// 单据分录对象
        /// </summary>
        public DynamicObject MoEntryData { get; set; }
        /// <summary>
        /// 导出的报告对象生产订单分录Id集合
        /// </summary>
        public List<long> ExportMoEntryIds { get; set; }
        /// <summary>
        /// 导出报告对象生产订单分录对象集合
        /// </summary>
        public List<DynamicObject> ExportMoEntryDatas { get; set; }
        /// <summary>
        /// 是否导出
        /// </summary>
        public bool IsExport { get; set; }
        /// <summary>
        /// 是否获取未审核的超领标志（不过滤状态） 
        /// </summary>
        public bool GetUnAuditBill { get; set; }
        /// <summary>
        /// 应领数量是否包含报废数量
        /// </summary>
        public bool MustQtyContainsScrap { get; set; }
    }
}
