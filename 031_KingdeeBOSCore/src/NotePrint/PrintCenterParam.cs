using Kingdee.BOS.JSON;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// One print-centre request: the action, the jobs, page numbering and cross-machine data.
    /// </summary>
    [System.Serializable]
    public class PrintCenterParam
    {
        /// <summary>
        /// 打印动作标识
        /// </summary>
        public string PrintActionKey { get; set; }

        /// <summary>
        /// 打印动作类型(print/preview/recentpreview)
        /// </summary>
        public string PrintActionType { get; set; }

        /// <summary>
        /// 打印对象列表
        /// </summary>
        public List<PrintJob> PrintJobs { get; set; }

        /// <summary>
        /// 页码设置
        /// </summary>
        public JSONObject PageNumberSetting { get; set; }

        /// <summary>
        /// 跨机打印所需信息
        /// </summary>
        public PrintCrossParameter PrintCrossParameter { get; set; }
    }
}
