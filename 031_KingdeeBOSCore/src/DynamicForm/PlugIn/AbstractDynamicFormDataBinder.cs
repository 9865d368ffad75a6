/*
 * Gives a base implementation of IDynamicFormDataBinder in which Initialize is the only member
 * with behaviour. Initialize stores the form's model, state and view so subclasses can use them.
 * Every other member is an empty virtual hook for refreshing the view, handling data changes,
 * changing pages and releasing resources. Initialize must run before a subclass reads Model,
 * FormState or View, since until then they are null.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
    /// <summary>
    /// The hooks are virtual rather than abstract, so a subclass overrides only the refresh points
    /// it needs and the rest stay no-ops.
    /// </summary>
    public abstract class AbstractDynamicFormDataBinder : IDynamicFormDataBinder
    {
        protected virtual IDynamicFormModel Model { get; set; }

        protected virtual IDynamicFormState FormState { get; set; }

        /// <summary>
        /// 标记当前是否要更新代理字段
        /// </summary>
        [Obsolete("此属性已废弃，代理字段的数据包需要跟其真实字段的数据包一起发给前端")]
        public bool IsUpdateProxyField { get; set; }

        /// <summary>
        /// 建议使用此属性访问View对象
        /// </summary>
        protected virtual IDynamicFormView View { get; set; }

        /// <summary>
        /// 初始化DynmaicDataBinder的状态。
        /// </summary>
        /// <param name="formState">当前窗体的状态。</param>
        /// <param name="view">当前窗体对象。</param>
        public virtual void Initialize(IDynamicFormState formState, IDynamicFormView view)
        {
            // The model is taken from the view rather than passed in, so the view must already
            // carry its model when Initialize is called, and a null view throws here.
            this.Model = view.Model;
            this.FormState = formState;
            this.View = view;
        }

        /// <summary>
        /// 读取初始数据。
        /// </summary>
        public virtual void BindInitiData()
        {
        }

        /// <summary>
        /// 主要应用与UI刷新不能用Binder处理的地方。例如：批量录入
        /// </summary>
        public virtual void UpdateView()
        {
        }

        /// <summary>
        /// 重绘界面状态。
        /// </summary>
        public virtual void UpdateViewState()
        {
        }

        /// <summary>
        /// Does nothing here; an override receives the model's data-changed event arguments.
        /// </summary>
        public virtual void ModelService_ModelDataChanged(object sender, ModelDataChangedEventArgs e)
        {
        }

        /// <summary>
        /// 更新某行子级List字段更改后的呈现值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="row"></param>
        public virtual void UpdateChildFieldView(Field field, int row)
        {
        }

        /// <summary>
        /// 刷新某个主控件的值
        /// </summary>
        /// <param name="key">控件标识</param>
        public virtual void UpdateView(string key)
        {
        }

        /// <summary>
        /// 刷新某个分录里的某行值
        /// </summary>
        /// <param name="key">当前启用的分录标识标识</param>
        /// <param name="row">行号</param>
        public virtual void UpdateView(string key, int row)
        {
        }

        /// <summary>
        /// 刷新某个分录里的某行值
        /// </summary>
        /// <param name="key">当前启用的分录标识标识</param>
        /// <param name="row">行号</param>
        /// <param name="showMkData"></param>
        public virtual void UpdateView(string key, int row, bool showMkData)
        {
        }

        /// <summary>
        /// 释放相关资源。
        /// </summary>
        public virtual void Release()
        {
        }

        /// <summary>
        /// Empty by default; it receives an entry key and a command key for a page change in that
        /// entry.
        /// </summary>
        public virtual void ChangedPage(string entryKey, string cmdKey)
        {
        }
    }
}
