/*
 * Passes the form's events and interaction buttons to a MobInteractionProvider that is created in
 * OnInitialize with this view. The provider gets the Cancel, Continue, Confirm and operation
 * methods as callbacks, so it calls back into the overridable methods here. Subclasses change
 * behaviour by overriding those methods rather than the event handlers. After initialization,
 * AfterCreateNewData loads the HTML template, AfterBindData sets up the interaction view, and F7
 * selection and client requests are forwarded to the provider.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn;
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Objects.Mobile;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mobile.Web.Interaction
{
    [Description("移动特殊交互服务插件")]
    public class MobInteractionDetailBasePlugIn: AbstractMobilePlugin
    {
        /// <summary>
        /// Stays null until OnInitialize runs, and every handler below dereferences it without a
        /// check, so none of them may run before initialization.
        /// </summary>
        public MobInteractionProvider InteractionProvider { get; set; }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The callbacks are bound to the virtual methods, so the provider invokes whatever a
            // subclass overrides rather than the base bodies.
            InteractionProvider = new MobInteractionProvider(this.View)
            {
                CancelAction = Cancel,
                ContinueAction = Continue,
                ConfirmAction = Confirm,
                DoOperationsAction = DoOperations,
                DoEntryOperationsAction = DoEntryOperations,
                DoDetailOperationsAction = DoDetailOperations
            };
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            // The template is loaded only after the base new-data handling has completed.
            this.LoadHtmlTemplate();
        }

        public override void AfterBindData(EventArgs e)
        {
            // The provider call here takes the place of any work in base.AfterBindData, which is
            // not called.
            this.SetMobileInteractionView();
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            var filter = InteractionProvider.GetF7SelectFilter(e.FieldKey, e.Row);
            // A blank filter from the provider leaves the list filter untouched.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter) == false)
            {
                // The provider's condition is joined to the existing filter with AND, so it
                // narrows the list rather than replacing it.
                e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, filter, "AND");
            }
        }

        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            // The request key and value are passed on unchanged; the provider decides how to
            // handle each key.
            InteractionProvider.DoMobileClientRequest(e.Key, e.Value);
        }

        /// <summary>
        /// 子类通过重写该方法初始化手机html模板
        /// </summary>
        protected virtual void LoadHtmlTemplate()
        {
            InteractionProvider.LoadHtmlTemplate();
        }

        /// <summary>
        /// 设置手机交互视图基本属性
        /// </summary>
        protected virtual void SetMobileInteractionView()
        {
            InteractionProvider.SetMobileInteractionView();
        }

        /// <summary>
        /// 设置特殊交互服务，完成视图初始化，配置字段和分录列表
        /// </summary>
        /// <returns></returns>
        protected virtual MobileInteractionView BuildInteractionView()
        {
            // This hook is not handed to the provider as a callback, so only subclasses or the
            // provider itself reach it.
            return InteractionProvider.BuildInteractionView();
        }

        /// <summary>
        /// 处理操作响应
        /// </summary>
        /// <param name="opKey"></param>
        protected virtual void DoOperations(string opKey)
        {
            InteractionProvider.DoOperations(opKey);
        }

        /// <summary>
        /// 处理分录操作响应
        /// </summary>
        /// <param name="opKey">操作Key</param>
        /// <param name="id">分录ID</param>
        /// <param name="row">行索引</param>
        protected virtual void DoEntryOperations(string opKey, string id, int row)
        {

        }
        /// <summary>
        /// 处理子单据体列表的操作
        /// </summary>
        /// <param name="opKey">操作Key</param>
        /// <param name="id">分录Id</param>
        /// <param name="row">行索引</param>
        protected virtual void DoDetailOperations(string opKey, string id, int row)
        {
        }

        /// <summary>
        /// 监听确定按钮类型为Continue，根据三方交互结果进行交互处理
        /// </summary>
        protected virtual void Continue()
        {
            // Called by the provider through ContinueAction when the confirm button is of the
            // Continue type.
            InteractionProvider.Continue();
        }

        /// <summary>
        /// 监听确认按钮类型为Cancel，根据三方交互结果进行交互处理
        /// </summary>
        protected virtual void Cancel()
        {
            InteractionProvider.Cancel();
        }

        /// <summary>
        /// 监听确定按钮类型为Confirm，根据三方交互结果进行交互处理
        /// 注：兼容业务API
        /// </summary>
        protected virtual void Confirm()
        {
            // Called through ConfirmAction; the base version only hands the call back to the
            // provider.
            InteractionProvider.Confirm();
        }
    }
}
