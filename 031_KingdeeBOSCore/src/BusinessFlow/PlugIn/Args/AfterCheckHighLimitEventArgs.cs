using System;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// 参数
    /// </summary>
    public class AfterCheckHighLimitEventArgs : WriteBackLogicEventArgs
    {
        /// <summary>
        /// 是否超过最大值
        /// </summary>
        public Boolean IsExcessHighLimit { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
