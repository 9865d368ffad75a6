using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 生成追溯模型时需要的参数属性
    /// </summary>
    public class TraceModePara
    {
        //当前表头
        public KeyValuePair<string, string> FormBill { get; set; }
        //生成的追溯表头
        public KeyValuePair<string, string> TargetBill { get; set; }
        //原始表头
        public KeyValuePair<string, string> SourceBill { get; set; }
        //明细为FStockEntity
        public string StockEntryIdKey { get; set; }
        //当前表单和目标表单的关联字段
        public string LinkField { get; set; }
        //不同表单的物料、批次、序列号对应的名称不一样,key为物料、批次、序列号，value为对应的名称
        public Dictionary<string, string> MrtlLotSerialCoName { get; set; }
    }
}
