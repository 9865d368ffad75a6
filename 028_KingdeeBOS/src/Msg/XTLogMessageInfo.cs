/*
 * Extends ErrorLogMessage with the users a message went to, its to-do message ids, flags and an
 * error text. It also keeps a ResendList of XTLogMsgEntity records, one per resend, each holding a
 * time, a status and an error text.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Msg
{
    public class XTLogMessageInfo : ErrorLogMessage
    {
        public List<long> UserIds { get; set; }
        public List<string> UserNames { get; set; }
        public string TodoMsgIds { get; set; }
        public bool IsRealMsg { get; set; }
        public string ErrorMsg { get; set; }
        public string IsDelete { get; set; }
        /// <summary>
        /// 重发记录
        /// </summary>
        public List<XTLogMsgEntity> ResendList { get; set; }
    }  
    /// <summary>
    /// 重发记录实体类
    /// </summary>
    public class XTLogMsgEntity
    {
        /// <summary>
        /// 重发时间
        /// </summary>
        public DateTime Time {get;set;}

        /// <summary>
        /// 重发处理状态
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 重发时异常，成功则为空
        /// </summary>
        public string ErrorInfo { get; set; }
    }
}
