using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.CommonFilter.PlugIn.Args
{
    /// <summary>
    /// 主、辅业务组织 
    /// </summary>
    public class OrgListEventArgs : System.EventArgs
    {   

        /// <summary>
        /// 合并业务组织ID
        /// </summary>
        public List<long> OrgIds
        {
            // The list is stored as given, not copied, so changes made by a handler reach the
            // caller's list; null is kept as null.
            get; set;
        }

        /// <summary>
        /// 合并业务组织初始化参数。
        /// </summary>
        /// <param name="orgIds">合并业务组织ID列表。</param>
        public OrgListEventArgs(List<long> orgIds)
        {
            OrgIds = orgIds;
        }
    }
}
