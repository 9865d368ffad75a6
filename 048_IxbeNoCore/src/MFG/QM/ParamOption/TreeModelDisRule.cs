using System;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 设置动态结构模型的规则
    /// </summary>
    [Serializable]
    public struct TreeModelDisRule
    {
        //主物料
        public long MaterialMId { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LOT_TEXT { get; set; }
        //序列号的主信息
        public long SerialMId { get; set; }
    }

    /// <summary>
    /// A value type: copies are independent. A default instance has zero ids and null table names.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 存储单据表头字段和明细字段对应关系
    /// </summary>
    public struct STTableMapRule
    { 
        //源头表主键
        public long SId { get; set; }

        //源头明细表名（为空则不需要映射）
        public string STableName { get; set; }

        //目标表主键
        public long TId { get; set; }

        //目标明细表名（为空则不需要映射）
        public string TTableName { get; set; }
    }
}
