/*
 * Filter for listing message logs by type, to-do ids, success flag and a time range from BeginTime
 * to EndTime.
 */
using System;

namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 日志列表过滤条件
    /// </summary>
    public class XTLogMsgParam
    {
        public XTMsgType msgType { get; set; }
      
        public string TodoMsgIds { get; set; }
   
        public string IsSuccess { get; set; }

        public DateTime BeginTime { get; set; }

        public DateTime EndTime { get; set; }
       
    }
}
