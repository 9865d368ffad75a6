/*
 * Carries the policy name, target form metadata and query object being built for policy data. All
 * three are fixed at construction, though the query object itself can still be changed.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 规则数据构建-构建SQL时事件参数
    /// </summary>
    public class PrepareQueryObjectEventArgs : EventArgs
    {
        public PrepareQueryObjectEventArgs(string name, FormMetadata targetFormMetadata, QueryObject queryObj)
        {
            this.Name = name;
            this.TargetFormMetadata = targetFormMetadata;
            // The query object is stored by reference, so handlers that change it alter the query
            // the caller builds.
            this.QueryObject = queryObj;
        }

        /// <summary>
        /// 规则名字
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 目标元数据
        /// </summary>
        public FormMetadata TargetFormMetadata { get; private set; }

        /// <summary>
        /// 构建的SQL对象
        /// </summary>
        public QueryObject QueryObject { get; private set; }
    }
}
