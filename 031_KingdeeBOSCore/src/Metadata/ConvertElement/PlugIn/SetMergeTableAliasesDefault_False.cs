/*
 * After its form binds data, sets the static
 * QueryBuilderParemeterEventArgs.MergeTableAliases_Default to false, a value held on the type and
 * not per form, and never calls the base AfterBindData dispatch.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args;
using System;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn
{
    [HotUpdate]
    [Description("表单插件——设置表别名默认值不合并")]
    public class SetMergeTableAliasesDefault_False : AbstractDynamicFormPlugIn
    {       
        public override void AfterBindData(EventArgs e)
        {
            QueryBuilderParemeterEventArgs.MergeTableAliases_Default = false;
        }
    }
}
