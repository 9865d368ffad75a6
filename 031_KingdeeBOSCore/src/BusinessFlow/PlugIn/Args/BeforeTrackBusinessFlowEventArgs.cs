using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// BeforeTrackBusinessFlow事件参数
    /// </summary>
    public class BeforeTrackBusinessFlowEventArgs
    {
        /// <summary>
        /// 取消跟踪
        /// </summary>
        public Boolean Cancel { get; set; }
    }
}
