using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// BeforeWriteBack事件参数
    /// </summary>
    public class BeforeWriteBackEventArgs
    {
        /// <summary>
        /// 源单元数据
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; set; }

        /// <summary>
        /// 回写规则
        /// </summary>
        public WriteBackRuleElement Rule { get; set; }

        /// <summary>
        /// 是否取消回写
        /// </summary>
        public Boolean Cancel { get; set; }

        /// <summary>
        /// 是否取消下推下游控制
        /// </summary>
        public Boolean IsCancelNetworkCtrl { get; set; }

        /// <summary>
        /// 是否取消先反再分摊
        /// </summary>
        public Boolean IsCancelReDistribute { get; set; }

        /// <summary>
        /// 是否读取关联关系数据，可设置为false,减少无谓的读取，提高性能
        /// </summary>
        public Boolean IsLoadSrcLinkData { get; set; }
    }
}
