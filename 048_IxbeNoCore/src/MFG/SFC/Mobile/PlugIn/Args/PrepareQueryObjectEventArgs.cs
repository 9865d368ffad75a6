/*
 * Event data for OnPrepareQueryObject, carrying the policy name, the target metadata and the
 * QueryObject about to be run. All three are set once by the constructor.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;

namespace IxbeNo.Core.MFG.SFC.Mobile.PlugIn.Args
{
    /// <summary>
    /// 数据策略预备取数之前事件参数
    /// </summary>
    public class PrepareQueryObjectEventArgs : EventArgs
    {
        public PrepareQueryObjectEventArgs(string name, FormMetadata dstFormMetadata, QueryObject queryObj)
        {
            // Named name here, while PrepareMemDataPolicyArgs takes policyKey; both end up in
            // Name.
            this.Name = name;
            this.DstFormMetadata = dstFormMetadata;
            this.QueryObject = queryObj;
        }

        /// <summary>
        /// 数据包
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 用于保存数据的目标对象元数据
        /// </summary>
        public FormMetadata DstFormMetadata { get; private set; }

        /// <summary>
        /// 查询对象
        /// </summary>
        public QueryObject QueryObject { get; private set; }
    }
}
