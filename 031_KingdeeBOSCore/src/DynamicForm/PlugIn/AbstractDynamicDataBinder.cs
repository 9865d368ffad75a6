/*
 * Extends the form data binder with an events proxy property and four empty virtual hooks.
 * Subclasses override the hooks to bind a control's state or data, and to react when the model
 * cancels a value update or changes flex data. No hook does anything by default, so an override
 * loses nothing by skipping the base call.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
    /// <summary>
    /// 数据绑定类基类。
    /// </summary>
    public abstract class AbstractDynamicDataBinder : AbstractDynamicFormDataBinder
    {
        #region 属性
        /// <summary>
        /// 获取或设置单据体处理。
        /// </summary>
        protected DynamicFormModelPlugInProxy EventsProxy { get; set; }
        #endregion

        protected virtual void BindControlsState(ControlAppearance ctl)
        {
        }

        protected virtual void BindControlData(ControlAppearance ctl)
        {
        }

        /// <summary>
        /// Empty by default; an override receives the model's cancelled-update arguments.
        /// </summary>
        protected virtual void modelService_ModelCanelUpdateValue(object sender, ModelCanelUpdateValueEventArgs e)
        {
        }

        /// <summary>
        /// Empty by default; flex data changes come in as ModelDataChangedEventArgs, the same
        /// argument type that the base class's data-changed handler takes.
        /// </summary>
        protected virtual void modelService_ModelFlexDataChanged(object sender, ModelDataChangedEventArgs e)
        {
        }
    }
}
