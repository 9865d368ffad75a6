using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.REM.ParamOption
{
    /// <summary>
    /// 物料消耗汇总表-最小化插件提取参数实体
    /// </summary>
    [Serializable]
    public class CVAForRemOption
    {
        /// <summary>
        /// Holds the metadata and the two query result sets handed to the summary table plug-in;
        /// all three start null.
        /// </summary>
        public CVAForRemOption()
        {
        }

        /// <summary>
        /// 物料消耗汇总表业务对象元数据
        /// </summary>
        public FormMetadata CVAMetaData { get; set; }

        /// <summary>
        /// 物料消耗汇总表BOS后台查询数据
        /// </summary>
        public IEnumerable<DynamicObject> CVAForRemData { get; set; }

        /// <summary>
        /// 物料消耗汇总表BOP后台查询数据
        /// </summary>
        public IEnumerable<DynamicObject> CVAForRemBopData { get; set; }
    }

    /// <summary>
    /// 物料消耗汇总表配置信息
    /// </summary>
    [Serializable]
    public class CVAForRemFilterOption
    {
        /// <summary>
        /// Dates default to today, so an unset range covers one day only. Scalar filters default to
        /// 0 or an empty string. StockStatusIdS, the id lists and the nullable dates are left at
        /// their defaults (0 or null).
        /// </summary>
        public CVAForRemFilterOption()
        {
            InStockStartDate = DateTime.Today;
            InStockEndDate = DateTime.Today;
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
        }

        /// <summary>
        /// 生产组织
        /// </summary>
        public long PrdOrgId { get; set; }

        /// <summary>
        /// 产线
        /// </summary>
        public List<long> ProductLineIds { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public List<long> StockId { get; set; }

        /// <summary>
        /// 入库开始日期
        /// </summary>
        public DateTime InStockStartDate { get; set; }

        /// <summary>
        /// 入库结束日期
        /// </summary>
        public DateTime InStockEndDate { get; set; }

        /// <summary>
        /// 最近关闭日期
        /// </summary>
        public DateTime AcctLastCloseDate { get; set; }

        /// <summary>
        /// 库存截至日期
        /// </summary>
        public DateTime StockEndDate { get; set; }

        /// <summary>
        /// 关键物料
        /// </summary>
        public List<long> CVAMtrlIds { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public long AuxPropIdS { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public long StockStatusIdS { get; set; }

        /// <summary>
        /// 仓位
        /// </summary>
        public long StockLocIdS { get; set; }

        /// <summary>
        /// BOMID
        /// </summary>
        public long BomIdS { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public long LotIdS { get; set; }

        /// <summary>
        /// 关联业务流水号
        /// </summary>
        public string MtoNOS { get; set; }

        /// <summary>
        /// 货主类型
        /// </summary>
        public string OwnerTypeS { get; set; }

        /// <summary>
        /// 货主对象
        /// </summary>
        public long OwnerIdS { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProduceDateS { get; set; }

        /// <summary>
        /// 有效期至
        /// </summary>
        public DateTime? ExpiryDateS { get; set; }

        /// <summary>
        /// 保管者类型
        /// </summary>
        public string KeeperTypeS { get; set; }

        /// <summary>
        /// 保管者对象
        /// </summary>
        public long KeeperIdS { get; set; }

        /// <summary>
        /// 是否手动新增行
        /// </summary>
        public bool IsManualRowRefresh { get; set; }
    }
    /// <summary>
    /// 物料消耗汇总表转换配置
    /// </summary>
    public class CVAForRemConvertOption
    {
        /// <summary>
        /// Everything starts null and must be assigned before the conversion runs.
        /// </summary>
        public CVAForRemConvertOption()
        {
        }

        /// <summary>
        /// 转换规则
        /// </summary>
        public string ConvertRuleKey { get; set; }

        /// <summary>
        /// 目标单FormId
        /// </summary>
        public string targetFormId { get; set; }

        /// <summary>
        /// 勾选行
        /// </summary>
        public List<ListSelectedRow> BizSelectRows { get; set; }

        /// <summary>
        /// 目标单
        /// </summary>
        public ExtendedDataEntitySet TargetEntity { get; set; }

        /// <summary>
        /// 转换配置参数
        /// </summary>
        public OperateOption Option { get; set; }
    }
}
