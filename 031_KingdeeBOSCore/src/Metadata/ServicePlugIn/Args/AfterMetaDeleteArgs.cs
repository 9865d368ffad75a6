namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    /// <summary>
    /// AfterMetaDelete方法事件参数，用于传入AfterMetaDelete方法的参数信息
    /// </summary>
    public class AfterMetaDeleteArgs : AbstractMetaArgs
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="meta">meta</param>
        /// <param name="ctx">>Context</param>
        public AfterMetaDeleteArgs(FormMetadata meta, Context ctx)
            : base(true)
        {
            // After a delete the metadata is passed read-only (base(true)).
            this.MetaData = meta;
            this.Context = ctx;
        }
    }
}
