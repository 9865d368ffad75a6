using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.SqlBuilder;
using System;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.List;

namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 结果信息
    /// </summary>
    [Serializable]
    public class PurCheckPriceSourceResult
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo;

        /// <summary>
        /// 采购收料通知单分录行号
        /// </summary>
        public int Row;

        /// <summary>
        /// 物料
        /// </summary>
        public string MaterialNumber;

        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName;

        /// <summary>
        /// 价格控制类型
        /// </summary>
        public string PriceCtrlType;

        /// <summary>
        /// 数据实体 （需要可用实体类型）
        /// </summary>
        public object DataEntity;
        /// <summary>
        /// Positions used to find the row again in the checked data; they are separate from Row.
        /// </summary>
        public int DataEntityIndex;
        public int RowIndex;
    }

    /// <summary>
    /// Values for the price-source control type; compare against these constants rather than
    /// literals.
    /// </summary>
    public class PurCheckPriceSource
    {

        /// <summary>
        /// 忽略检测类型
        /// </summary>
        public const string NotCheckPriceSourceType = "NONE";
        /// <summary>
        /// 强制检测类型
        /// </summary>
        public const string ForbitCheckPriceSourceType = "FORTHFROMPRICRLIST";

        /// <summary>
        /// 警告检测类型
        /// </summary>
        public const string WarnCheckPriceSourceType = "WARNINGS";
    }
    /// <summary>
    /// Serializable argument for a price-source check; PriceCheckSourceType takes one of the
    /// PurCheckPriceSource constants.
    /// </summary>
    [Serializable]
    public class PurCheckPriceSourceParam
    {
        public long OrgId;
        public string PriceCheckSourceType;
        public string Filter;
    }
}
