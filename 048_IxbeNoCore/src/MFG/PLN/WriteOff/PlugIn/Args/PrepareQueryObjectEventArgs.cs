/*
 * Hands one policy's form metadata and its query object to plug-ins before the query is used; all
 * three values are fixed when the args are built.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;

namespace IxbeNo.Core.MFG.PLN.WriteOff.PlugIn.Args
{
    public class PrepareQueryObjectEventArgs : EventArgs
    {
        public PrepareQueryObjectEventArgs(string name, FormMetadata dstFormMetadata, QueryObject queryObj)
        {
            this.Name = name;
            this.DstFormMetadata = dstFormMetadata;
            this.QueryObject = queryObj;
        }

        /// <summary>
        /// 区分不同策略的插件的参数
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 对应策略执行对象的动态对象
        /// </summary>
        public FormMetadata DstFormMetadata { get; private set; }

        /// <summary>
        /// The reference is set only in the constructor, so handlers can work with this QueryObject
        /// but cannot swap in another one.
        /// </summary>
        public QueryObject QueryObject { get; private set; }
    }
}
