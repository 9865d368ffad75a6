/*
 * NotePrintOption bundles the static resources, track info, runtime configuration and print cache
 * manager used while printing a note. All of them are plain fields set by callers, and the
 * configuration is visible only inside the assembly.
 */
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Framework.PrintImpl;

namespace Kingdee.BOS.NotePrinting.Framework.Object
{
    /// <summary>
    /// 套打控件打印参数
    /// </summary>
    /// <remarks>
    /// 如需要根据单据类型控制打印操作，建议加在此处
    /// </remarks>
    public class NotePrintOption
    {
        /// <summary>
        /// 静态资源对象
        /// </summary>
        public StaticResource StaticResource;

        /// <summary>
        /// 控件轨迹
        /// </summary>
        public RuntimeTrackInfo TrackInfo;

        internal RuntimeConfig ConfigInstance;

        public PrintCacheManager PrintCacheManager;
    }
}
