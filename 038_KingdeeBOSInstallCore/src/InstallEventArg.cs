/*
 * Event data for install steps. The context is fixed at construction, while handlers can set
 * Cancelled and attach result messages. Messages starts as null.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS;

namespace Kingdee.BOS.Install.Core
{
    public class InstallEventArg : EventArgs
    {
        public InstallEventArg(Context ctx)
        {
            this.Context = ctx;
        }

        /// <summary>
        /// 取消操作
        /// </summary>
        public bool Cancelled { get; set; }

        public Context Context { get; private set; }

        /// <summary>
        /// 存储操作结果
        /// </summary>
        public List<MessageItem> Messages { get; set; }
    }
}
