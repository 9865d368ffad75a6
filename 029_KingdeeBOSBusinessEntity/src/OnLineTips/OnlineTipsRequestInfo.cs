using System;
using Kingdee.BOS.BusinessEntity.HelpAssistant;

namespace Kingdee.BOS.BusinessEntity.OnLineTips
{
    /// <summary>
    /// 请求信息
    /// </summary>
    [Serializable]
    public class OnLineTipsRequestInfo:HelpAssistantRequestInfo
    {
      
        /// <summary>
        /// 当前时间
        /// </summary>
        public String CurDate { get; set; }

    }
}
