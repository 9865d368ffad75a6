/*
 * Lets handlers rewrite the filter SQL of a conversion policy. Context and business info are fixed
 * at construction, while FilterPolicySQL and PlugFilterDesc stay settable.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 转换下游政策过滤条件事件参数
    /// </summary>
    public class ParseFilterEventArgs : EventArgs
    {
        /// <summary>
        /// FilterPolicySQL starts with the given text and PlugFilterDesc starts null. Because the
        /// proxy passes one instance to every plug-in, each plug-in sees the text left by the one
        /// before.
        /// </summary>
        public ParseFilterEventArgs(Context context, BusinessInfo sourceBusinessInfo, string filterPolicySQL)
        {
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.FilterPolicySQL = filterPolicySQL;
        }

        /// <summary>
        /// Context
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 来源业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; private set; }

        /// <summary>
        /// 过滤SQL语句
        /// </summary>
        public string FilterPolicySQL { get; set; }

        /// <summary>
        /// 转换政策描述信息
        /// </summary>
        public string PlugFilterDesc { get; set; }
    }
}
