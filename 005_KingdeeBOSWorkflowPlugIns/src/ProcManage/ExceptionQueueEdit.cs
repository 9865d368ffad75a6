/*
 * Buttons on an exception-queue management form. FStart and FStop start or stop queue processing
 * through the workflow service helper for the current context. Each then shows a localized
 * confirmation. Other button keys fall through with no action.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    public class ExceptionQueueEdit : AbstractDynamicFormPlugIn
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FStart"))
            {
                // The success message appears only if Start returns without throwing.
                ExceptionQueueServiceHelper.Start(Context);
                View.ShowMessage(ResManager.LoadKDString("异常处理启动成功", "002406030027015", SubSystemType.BOS));
                return;
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FStop"))
            {
                ExceptionQueueServiceHelper.Stop(Context);
                View.ShowMessage(ResManager.LoadKDString("异常处理停止成功", "002406030027016", SubSystemType.BOS));
                return;
            }
        }
    }
}
