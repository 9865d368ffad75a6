namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    /// <summary>
    /// 表单元数据读出后的事件参数；插件可改动读出的元数据（如按版本隐藏控件）
    /// </summary>
    public class AfterMetaReadArgs : AbstractMetaArgs
    {
        public AfterMetaReadArgs(FormMetadata meta, Context ctx)
            : base(false)
        {
            this.MetaData = meta;
            this.Context = ctx;
        }
    }
}
