using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 计算制造用量参数配置类
    /// </summary>
    [Serializable]
    public class CVAOption
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CVAOption()
        {
            // Amortising backflushed material is off unless it is turned on.
            this.IsAmorBackFlushMtrl = false;
        }
        /// <summary>
        /// 摊销倒冲材料
        /// </summary>
        public bool IsAmorBackFlushMtrl { get; set; }
        /// <summary>
        /// 制造用量元数据
        /// </summary>
        public FormMetadata CVAMetaData { get; set; }
        /// <summary>
        /// 制造用量单元数据集合
        /// </summary>
        public IEnumerable<DynamicObject> CVAData { get; set; }
    }
    /// <summary>
    /// 计算制造用量过滤器参数配置类
    /// </summary>
    [Serializable]
    public class CVAFilterOption
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CVAFilterOption()
        {
            // The start and end dates both default to today, so an unchanged filter covers a
            // single day.
            this.InStockStartDate = DateTime.Today;
            this.InStockEndDate = DateTime.Today;
            // Scalar filters start at zero and string filters at an empty string. StockStatusIdS,
            // ProduceDateS and ExpiryDateS are not set here, so they keep their type defaults.
            this.AuxPropIdS = 0;
            this.StockLocIdS = 0;
            this.BomIdS = 0;
            this.LotIdS = 0;
            this.MtoNOS = string.Empty;
            this.OwnerTypeS = string.Empty;
            this.OwnerIdS = 0;
            this.KeeperTypeS = string.Empty;
            this.KeeperIdS = 0;
            // Manual row refresh is off by default.
            this.IsManualRowRefresh = false;
        }
        /// <summary>
        /// 生产组织内码
        /// </summary>
        public long PrdOrgId { get; set; }
        /// <summary>
        /// 库存组织内码
        /// </summary>
        public long StockOrgId { get; set; }
        /// <summary>
        /// 生产车间内码
        /// </summary>
        public List<long> WorkShopId { get; set; }
        /// <summary>
        /// 仓库内码
        /// </summary>
        public List<long> StockId { get; set; }
        /// <summary>
        /// 需求开始日期（入库日期开始日期）
        /// </summary>
        public DateTime InStockStartDate { get; set; }
        /// <summary>
        /// 需求结束日期（入库日期结束日期）
        /// </summary>
        public DateTime InStockEndDate { get; set; }
        /// <summary>
        /// 累加财务结账日期
        /// </summary>
        public DateTime AcctLastCloseDate { get; set; }

        /// <summary>
        /// 供应单结束日期(累加)
        /// </summary>
        public DateTime StockEndDate { get; set; }
        /// <summary>
        /// 制造用量材料行内码
        /// </summary>
        public List<long> CVAMtrlIds { get; set; }
        /// <summary>
        /// 批量反损材料所需要的生产订单行状态内码
        /// </summary>
        public List<string> MoEntryStatus { get; set; }
        /// <summary>
        /// 辅助属性过滤条件
        /// </summary>
        public long AuxPropIdS { get; set; }
        /// <summary>
        /// 库存状态过滤条件
        /// </summary>
        public long StockStatusIdS { get; set; }
        /// <summary>
        /// 仓位过滤条件
        /// </summary>
        public long StockLocIdS { get; set; }
        /// <summary>
        /// BOMId过滤条件
        /// </summary>
        public long BomIdS { get; set; }
        /// <summary>
        /// 批号过滤条件
        /// </summary>
        public long LotIdS { get; set; }
        /// <summary>
        /// 计划跟踪号过滤条件
        /// </summary>
        public string MtoNOS { get; set; }
        /// <summary>
        /// 货主类型过滤条件
        /// </summary>
        public string OwnerTypeS { get; set; }
        /// <summary>
        /// 货主过滤条件
        /// </summary>
        public long OwnerIdS { get; set; }
        /// <summary>
        /// 生产日期过滤条件
        /// </summary>
        public DateTime? ProduceDateS { get; set; }
        /// <summary>
        /// 到期日期过滤条件
        /// </summary>
        public DateTime? ExpiryDateS { get; set; }
        /// <summary>
        /// 保管者类型过滤条件
        /// </summary>
        public string KeeperTypeS { get; set; }
        /// <summary>
        /// 保管者过滤条件
        /// </summary>
        public long KeeperIdS { get; set; }
        /// <summary>
        /// 手工刷新行
        /// </summary>
        public bool IsManualRowRefresh { get; set; }

    }

    /// <summary>
    /// 制造用量转换参数配置类
    /// </summary>
    public class CVAConvertOption
    {
        /// <summary>
        /// 转换规则Key
        /// </summary>
        public string ConvertRuleKey { get; set; }
        /// <summary>
        /// 目标表单ID
        /// </summary>
        public string targetFormId { get; set; }
        /// <summary>
        /// 目标组织
        /// </summary>
        public long targetOrgId { get; set; }
        /// <summary>
        /// 源单数据集合
        /// </summary>
        public DynamicObjectCollection SourceEntity { get; set; }
        /// <summary>
        /// 选中行的集合
        /// </summary>
        public List<Kingdee.BOS.Core.List.ListSelectedRow> BizSelectRows { get; set; }

        /// <summary>
        /// 转换生成的目标帐套数据集合
        /// </summary>
        public Kingdee.BOS.Core.ExtendedDataEntitySet TargetEntity { get; set; }

        /// <summary>
        /// 关系记录子记录集合
        /// </summary>
        public List<DynamicObject> relaEntitys { get; set; }
        /// <summary>
        /// 制造用量和生产订单分录id关系字典集合
        /// </summary>
        public Dictionary<long, long> cvaToMoEntryIds { get; set; }
        /// <summary>
        /// 操作选项
        /// </summary>
        public OperateOption Option { get; set; }
    }
}
