using System;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 追溯分析过滤的条件
    /// </summary>
    [Serializable]
    public class CustomFilter
    {
        /// <summary>
        /// FieldName为Filter的条件
        /// </summary>
        public string Filter { get; set; }
        /// <summary>
        /// 单据中的某一字段
        /// </summary>
        public string FieldName { get; set; }
    }
}
