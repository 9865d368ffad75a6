/*
 * Carries the data for the event raised after a book builds vouchers: context, chosen book and
 * generated voucher ids. Each is set once in the constructor behind a private setter.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.FIN.Core.PlugIn.Arg
{
    /// <summary>
    /// 账簿生成凭证后事件参数
    /// </summary>
    [Serializable]
    public class BuildVchSecondDevArgs : EventArgs
    {

        /// <summary>
        /// 上下文
        /// 应用程序的当前上下文，保存了应用程序相关的信息，如当前组织、当前用户以及客户端地址等。
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 选择生成凭证的账簿
        /// </summary>
        public VchSelectBookInfor BookInfo { get; private set; }

        /// <summary>
        /// 生成的凭证集合
        /// </summary>
        public HashSet<long> GlVchIds { get; private set; }

        /// <summary>
        /// Stores the arguments as given without null checks; the set is kept by reference, so a
        /// handler's changes to it are visible to the caller.
        /// </summary>
        public BuildVchSecondDevArgs(Context context, VchSelectBookInfor bookInfo, HashSet<long> glVchIds)
        {
            Context = context;
            BookInfo = bookInfo;
            GlVchIds = glVchIds;
        }
    }
}
