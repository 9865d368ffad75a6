/*
 * Carries one business log entry: where it came from, its title and text, a status and a type from
 * MobileEnums, plus an optional callback service and the data passed to it.
 */
using IxbeNo.Core.MFG.ENG;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 要被记录下来的
    /// </summary>
    public class BusinessLogInfo
    {
        public string SourceDomain { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public MobileEnums.BusinessLogStatus Status { get; set; } 

        /// <summary>
        /// 类型
        /// </summary>
        public MobileEnums.BusinessLogType Type { get; set; }


        //消息回调
        public string CallBackService { get; set; }

        //选择的数据
        public string CallBackData { get; set; }

        
    }
}
