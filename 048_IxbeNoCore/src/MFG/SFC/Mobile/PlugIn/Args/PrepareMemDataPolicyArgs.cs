/*
 * Event data for OnPrepareMemDataPolicy, raised before a data policy assembles its data. The
 * policy key and target metadata are fixed at construction. Plug-ins may set FilterString and add
 * to QueryFieldKeys.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.SFC.Mobile.PlugIn.Args
{
    /// <summary>
    /// 数据策略发布组装数据之前事件参数
    /// </summary>
    public class PrepareMemDataPolicyArgs : EventArgs
    {
        public PrepareMemDataPolicyArgs(string policyKey, FormMetadata dstFormMetadata)
        {
            this.Name = policyKey;
            this.DstFormMetadata = dstFormMetadata;
            // Created empty here so plug-ins can Add keys without a null check; the list reference
            // itself cannot be replaced.
            this.QueryFieldKeys = new List<string>();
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
        /// 取数过滤条件
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 取数字段集合
        /// </summary>
        public IList<string> QueryFieldKeys { get; private set; }
    }
}
