/*
 * Event arguments passed after metadata is saved. The metadata is read-only here, and each
 * instance carries its own new OperateOption.
 */
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    /// <summary>
    /// AfterMetaSave方法事件参数，用于传入AfterMetaSave方法的参数信息
    /// </summary>
    public class AfterMetaSaveArgs : AbstractMetaArgs
    {
        /// <summary>
        /// 单据操作选项
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="meta">meta</param>
        /// <param name="ctx">>Context</param>
        public AfterMetaSaveArgs(FormMetadata meta, Context ctx)
            : base(true)
        {
            // A fresh option is created for each instance, so option values set in one save event
            // do not carry over to another.
            this.Option = OperateOption.Create();
            this.MetaData = meta;
            this.Context = ctx;
        }
    }
}
