/*
 * Base plug-in for the initialization guide workbench. SetStepStatus packs one step's display
 * state into a JSONObject and passes it to the FInitGuideWorkbench control through
 * InvokeControlMethod, without reloading the other steps.
 */
using Kingdee.BOS.BusinessEntity.InitImplementation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Business.PlugIn.InitImplementation
{
    /// <summary>
    /// 初始化引导工作台（步骤列表控件 FInitGuideWorkbench）表单插件的基类。
    /// 派生类重写动态表单插件的事件，用 setData 推送全部步骤，用 SetStepStatus 只刷新一个步骤的显示。
    /// </summary>
    public class KDInitGuideWorkbenchPlugin : AbstractDynamicFormPlugIn
    {
        /// <summary>步骤列表控件的标识</summary>
        protected const string WorkbenchControlKey = "FInitGuideWorkbench";

        /// <summary>
        /// 把一个步骤的状态（提示、按钮文字与颜色、是否完成）推送到步骤列表控件，按步骤名找到那一步。
        /// </summary>
        protected void SetStepStatus(InitGuideWorkbenchStepInfo step)
        {
            // A null step, or a plug-in not yet bound to a view, silently sends nothing.
            if (step == null || this.View == null)
            {
                return;
            }
            JSONObject status = new JSONObject();
            // Keys are sent exactly as written, in lowercase. stepname carries the identity of the
            // step to refresh, so it must match the name the step was pushed with.
            status["stepname"] = step.StepName;
            status["studytime"] = step.StudyTime;
            status["studytimecolor"] = step.StudyTimeColor;
            status["studytimeclickenable"] = step.StudyTimeClickEnable;
            status["buttoninittext"] = step.ButtonInitText;
            status["buttonfinishtext"] = step.ButtonInitText;
            status["buttoncolor"] = step.ButtonColor;
            status["isfinishedstep"] = step.IsFinishedStep;
            this.View.GetControl(WorkbenchControlKey).InvokeControlMethod("setStepStatus", status);
        }
    }
}
