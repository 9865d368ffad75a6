using Kingdee.BOS.Core.Metadata.FormWizard;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 向导表单操作接口
    /// </summary>
    public interface IWizardFormView : IDynamicFormView
    {
        /// <summary>
        /// 获取当前向导步骤元数据
        /// </summary>
        WizardStepAppearance CurrentWizardStep { get; }
        /// <summary>
        /// 获取下一步向导步骤元数据
        /// </summary>
        WizardStepAppearance NextWizardStep { get; }
        /// <summary>
        /// 获取上一步向导步骤元数据
        /// </summary>
        WizardStepAppearance PrevWizardStep { get; }

        /// <summary>
        /// 子页面返回给向导的数据（如列表选中的行）
        /// </summary>
        object ReturnData { get; }

        /// <summary>
        /// 跳转向导页面
        /// </summary>
        /// <param name="wizardStepKey">向导步骤标识，如Step1</param>
        /// <param name="bFireStepChangeEvent">是否触发向导步骤切换事件</param>
        void JumpToWizardStep(string wizardStepKey, bool bFireStepChangeEvent = true);

        /// <summary>
        /// 跳转向导页面；jumpForce 为 true 时不受步骤切换事件的取消与步骤状态限制，直接跳转
        /// </summary>
        /// <param name="wizardStepKey">向导步骤标识，如Step1</param>
        /// <param name="bFireStepChangeEvent">是否触发向导步骤切换事件</param>
        /// <param name="jumpForce">是否强制跳转</param>
        void JumpToWizardStep(string wizardStepKey, bool bFireStepChangeEvent = true, bool jumpForce = false);

        /// <summary>
        /// 设置向导按钮的样式，将上下导航栏中的向导按钮颜色改为样式指定的颜色或背景
        /// </summary>
        /// <param name="buttonKeys"></param>
        /// <param name="stylekey"></param>
        void SetWizardButtonStyle(string[] buttonKeys, string stylekey = "BlueButtonStyle");
    }
}
