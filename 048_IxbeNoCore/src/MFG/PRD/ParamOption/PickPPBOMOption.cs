using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 计算联副产配料表类
    /// </summary>
    public class PickPPBOMOption
    {
        /// <summary>
        /// 转出订单Id
        /// </summary>
        public long transOutMoId { get; set; }
        /// <summary>
        /// 转出订单明细对象内码
        /// </summary>
        public long transOutMoEntryId { get; set; }
        /// <summary>
        /// 转入订单Id
        /// </summary>
        public long transInMoId { get; set; }
        /// <summary>
        /// 转入订单明细对象内码
        /// </summary>
        public long transInMoEntryId { get; set; }
        /// <summary>
        /// 转出工序生产投料单集合
        /// </summary>
        public List<DynamicObject> transOutPPBOM { get; set; }
        /// <summary>
        /// 转入工序生产投料单集合
        /// </summary>
        public List<DynamicObject> transInPPBOM { get; set; }
        /// <summary>
        /// 转出额外工序对象集合
        /// </summary>
        public List<DynamicObject> transOutAddNoPPBOM { get; set; }
        /// <summary>
        /// 转出对象     键-生产投料单内码
        /// </summary>
        public Dictionary<long, DynamicObject> transOutFeelPPBOM { get; set; }
        /// <summary>
        /// 转出投料对象 键-生产投料单内码
        /// </summary>
        public Dictionary<long, DynamicObject> transOutPickPPBOM { get; set; }
    }
}
