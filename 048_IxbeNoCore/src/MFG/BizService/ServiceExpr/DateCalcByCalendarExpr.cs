using Kingdee.BOS.JSON;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.BizService.ServiceExpr
{
    /// <summary>
    /// 根据工作日历计算日期业务服务表达式
    /// </summary>
    [System.Serializable()]
    public class DateCalcByCalendarExpr
    {
        #region 参数
        /// <summary>
        /// 计算后的日期目标日期字段Key
        /// </summary>
        public string DstDateFieldKey { get; set; }

        /// <summary>
        /// 计算所依据日期字段Key
        /// </summary>
        public string SrcDateFieldKey { get; set; }

        /// <summary>
        /// 是否正向计算
        /// </summary>
        public bool IsForwardCalc { get; set; }

        /// <summary>
        /// 日历归属字段(一般是供需组织、工作中心、车间)FiledKey
        /// </summary>
        public string CalRefIdFieldKey { get; set; }

        /// <summary>
        /// 日历归属字段(一般是供需组织、工作中心、车间)类型
        /// </summary>
        public Enums.Enu_CalendarOwnerLayerType CalRefIdFieldType { get; set; }

        /// <summary>
        /// 计算所需物料ID字段key
        /// </summary>
        public string MaterialFieldKey { get; set; }

        /// <summary>
        /// 计算所需采购/库存组织ID字段key
        /// </summary>
        public string MainOrgFieldKey { get; set; }

        /// <summary>
        /// 计算的依据行id字段key-- 用来取QC检验日历得到对应的单据行数据
        /// </summary>
        public string SrcEntryIdFieldKey { get; set; }

        /// <summary>
        /// 计算所需数量字段key
        /// </summary>
        public string BaseQtyFieldKey { get; set; }

        /// <summary>
        /// 是否需要在倒推日期早于当前日期时取当前日期(取该日期的原因：本业务服务主要使用场景是在PUR/STK使用、计划未下达的状态下使用，正式下达后不使用本服务重新计算)
        /// </summary>
        public bool IsUseCurrentDateWhenEarly { get; set; }

        /// <summary>
        /// 忽略QC日历提前期
        /// </summary>
        public bool IgnoreQCLead { get; set; }

        #endregion

        #region 重写类方法
        /// <summary>
        /// 序列化为json字符串
        /// 用于oplog日志
        /// </summary>
        public override string ToString()
        {
            // Serialized as JSON for operation logs, so every public property ends up in the log
            // text.
            return KDObjectConverter.SerializeObject(this);
        }
        #endregion
    }
}
