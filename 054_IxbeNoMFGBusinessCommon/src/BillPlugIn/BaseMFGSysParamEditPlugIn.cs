/*
 * Base plug-in for manufacturing system parameter forms. After a Save operation completes, it
 * calls MFGServiceHelper to clear the cached system profile data.
 */
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn
{
    [Description("制造领域系统参数表单插件基类")]
    public class BaseMFGSysParamEditPlugIn : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// 界面操作按钮的后续操作完成事件
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Only "Save" is acted on; any other operation gets the base handling alone.
            switch (e.Operation.Id)
            {
                case "Save":
                    MFGServiceHelper.ClearSystemProfileCacheData(this.Context);
                    break;
            }
        }
    }
}
