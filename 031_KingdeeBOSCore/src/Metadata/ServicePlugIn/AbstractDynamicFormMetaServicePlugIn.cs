using Kingdee.BOS.Core.Metadata.ServicePlugIn.Args;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn
{
    /// <summary>
    /// 动态表单元数据服务插件的基类：元数据读出、设计时保存与删除之后的处理，缺省不做事
    /// </summary>
    public abstract class AbstractDynamicFormMetaServicePlugIn : IDynamicFormMetadataPlugIn
    {
        public virtual void AfterRead(AfterMetaReadArgs e)
        {
        }

        public virtual void AfterSaveDesignTime(AfterMetaSaveArgs e)
        {
        }

        public virtual void AfterDeleteDesignTime(AfterMetaDeleteArgs e)
        {
        }
    }
}
