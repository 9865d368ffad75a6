using System;

namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 推式参数
    /// </summary>
    [Serializable]
    public class PushOperationParam
    {
        /// <summary>
        /// 源单标识(用于W上游源单标识)    
        /// </summary>
        public string SourceBill { get; set; }

        /// <summary>
        /// 目标单标识(用于W下游目标单标识)
        /// </summary>
        public string TargetBill { get; set; }
       
        /// <summary>
        /// 关联关系(用于W上游业务与下游业务类型的映射关系)
        /// </summary>
        public string ConvertRule { get; set; }

        /// <summary>
        /// 下游单据对应的轻单Id
        /// </summary>
        public long TargetLightFormId { get; set; }
    }
}
