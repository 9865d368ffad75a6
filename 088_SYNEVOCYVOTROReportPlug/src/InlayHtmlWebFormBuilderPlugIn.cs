/*
 * A form-builder plug-in. When the web form creates its controls, it gives the control keyed
 * FRichTextPanel the client type "kdwebbrowser", so the bill plug-in can load a page into it.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace SYNEVO.CYVOTRO.ReportPlug
{
    [HotUpdate]
    [Description("嵌入网页，表单构建插件")]
    public class InlayHtmlWebFormBuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            //调用父类的方法
            base.CreateControl(e);
            if (e.ControlAppearance.Key.EqualsIgnoreCase("FRichTextPanel"))
            {
                e.Control["xtype"] = "kdwebbrowser";
            }
        }
    } 
}
