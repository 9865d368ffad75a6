/*
 * Carries the outcome of one warning run: a message with its code and parameters, the execution
 * status and type, a success flag, and the elapsed time. Both constructors start the time at zero,
 * and the parameterless one also assumes a successful status.
 */
using Kingdee.BOS.Core.Warn.Enums;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 执行结果
    /// </summary>
    public class WarnRunResult
    {
        /// <summary>
        /// Created on first read, so MessageParameters never returns null; assigning null only
        /// makes the next read create a new empty dictionary.
        /// </summary>
        private Dictionary<string, string> _msgparameters;
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Message
        {
            get;
            set;
        }
        /// <summary>
        /// 消息ID的标识
        /// </summary>
        public string MessageCode
        {
            get;
            set;
        }
        /// <summary>
        /// 消息内容
        /// </summary>
        public Dictionary<string, string> MessageParameters
        {
            get
            {
                if (this._msgparameters == null)
                {
                    this._msgparameters = new Dictionary<string, string>();
                }
                return this._msgparameters;
            }
            set
            {
                this._msgparameters = value;
            }
        }
        /// <summary>
        /// 执行状态
        /// </summary>
        public WarnEnums.ExecuteStatus ExecuteStatus
        {
            get;
            set;
        }
        /// <summary>
        /// 生成类型
        /// </summary>
        public WarnEnums.ExecuteType ExecuteType
        {
            get;
            set;
        }
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessful
        {
            // IsSuccessful is set separately from ExecuteStatus. Neither constructor sets it, so
            // it starts false even when the status is Success.
            get;
            set;
        }
        /// <summary>
        /// 执行时间
        /// </summary>
        public TimeSpan TimeSpan
        {
            get;
            set;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="executeStatus"></param>
        public WarnRunResult(WarnEnums.ExecuteStatus executeStatus)
        {
            this.ExecuteStatus = executeStatus;
            // Starts at zero ticks, so a run whose time is never measured reports no elapsed time.
            this.TimeSpan = new TimeSpan(0);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public WarnRunResult()
        {
            this.ExecuteStatus = WarnEnums.ExecuteStatus.Success;
            this.TimeSpan = new TimeSpan(0);
        }
    }

}
