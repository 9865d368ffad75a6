/*
 * Base class for wizard form plug-ins. It narrows View to IWizardFormView and adds two empty
 * virtual step-change handlers, which WizardFormViewPlugInProxy calls on each plug-in of this
 * type. Subclasses override only the handlers they need.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm
{
    /// <summary>
    /// 向导式页面窗体插件抽象类，继承该类的插件可以对向导式页面进行扩展，并支持与指定类型的向导式页面进行绑定
    /// </summary>    
    public abstract class AbstractWizardFormPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 向导式页面视图接口
        /// 我们仅只提供向导式页面界面视图接口，该接口提供对向导式页面界面内容进行操作的方法
        /// </summary>
        public IWizardFormView View
        {
            get
            {
                // A direct cast rather than as, so if the host view is not an IWizardFormView,
                // reading View throws InvalidCastException instead of returning null.
                return (IWizardFormView)base.View;
            }
        }

        /// <summary>
        /// 向导式页面的步骤改变中事件
        /// 插件处理这个事件之后，并不改变当前步骤
        /// </summary>
        /// <param name="e">向导式页面步骤改变中事件参数</param>
        public virtual void WizardStepChanging(WizardStepChangingEventArgs e)
        {
        }

        /// <summary>
        /// 向导式页面步骤改变后事件
        /// </summary>
        /// <param name="e">向导式页面步骤改变后事件参数</param>
        public virtual void WizardStepChanged(WizardStepChangedEventArgs e)
        {
        }
    }
}
