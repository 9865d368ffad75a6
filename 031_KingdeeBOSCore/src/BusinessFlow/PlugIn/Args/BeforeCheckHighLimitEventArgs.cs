/*
 * Event arguments that a handler can change before the high-limit control check runs during
 * write-back. The constructor sets the defaults a handler starts from.
 */
using System;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// 参数
    /// </summary>
    public class BeforeCheckHighLimitEventArgs : WriteBackLogicEventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BeforeCheckHighLimitEventArgs()
        {
            // Defaults are not cancelled, not forced, checked only on the last write-back, and an
            // empty custom excess formula.
            this.Cancel = false;
            this.MustCheck = false;
            this.OnlyCheckAtLastTime = true;
            this.ExcessCheckFormula = "";
        }

        /// <summary>
        /// 是否取消本次强控
        /// </summary>
        public Boolean Cancel { get; set; }

        /// <summary>
        /// 是否必须检查
        /// </summary>
        public Boolean MustCheck { get; set; }

        /// <summary>
        /// 是否最后一次回写时才做强控校验
        /// </summary>
        public Boolean OnlyCheckAtLastTime { get; set; }

        /// <summary>
        /// 自定义超额检查公式
        /// </summary>
        public string ExcessCheckFormula { get;set; }
    }
}
