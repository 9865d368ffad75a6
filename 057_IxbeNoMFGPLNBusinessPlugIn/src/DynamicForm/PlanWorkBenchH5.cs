/*
 * Main form of the planning workbench, which manages a help-center bulb button. After binding, the
 * button is styled and shown only when a lazily cached service lookup says help content exists for
 * this form; otherwise it is hidden. Clicking it sends a RaiseHelpAssistant action to the main
 * edit page view. If a red dot was showing, the bulb is switched to its plain image. The help info
 * is then saved through the help service. The cached flag and the help info are filled together,
 * so they stay consistent.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.BusinessEntity.HelpAssistant;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.CloudPlat;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using Kingdee.BOS.Core;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    [Description("计划工作台-表单插件")]
    public class PlanWorkBenchH5 : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 帮助中心入口显示信息
        /// </summary>
        private NewHelpShowInfo _newhelpinfo;

        /// <summary>
        /// 是否存在帮助中心入口显示数据标识
        /// </summary>
        private bool? _IsExistHelpAssistInfo;

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.InitControl();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (e.Key.Equals("FButton_Bulb", StringComparison.OrdinalIgnoreCase))
            {
                //打开帮助中心提示框
                this.ClickBulb();
            }
        }

       
        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitControl()
        {
            // The inline style is applied even when the button ends up hidden.
            this.View.GetControl("FButton_Bulb").InvokeControlMethod("setInlineStyleValue", "margin-left:16px;width:32px;height:32px;cursor:pointer;");
            // --初始化帮助中心按钮--//
            if (
                this.IsExistHelpAssistInfo &&
                this._newhelpinfo != null
            )
            {
                // A red-dot flag selects the highlighted bulb image; otherwise the plain bulb is
                // used.
                if (this._newhelpinfo.IsShowRed)
                {
                    this.View.GetControl("FButton_Bulb").InvokeControlMethod("setImageUrl", "images/silverlight/default/toolbar/tbtn_BulbLightHight.png");
                }
                else
                {
                    this.View.GetControl("FButton_Bulb").InvokeControlMethod("setImageUrl", "images/silverlight/default/toolbar/tbtn_Bulb.png");
                }
            }
            else
            {
                // Hidden when the lookup found nothing, failed, or was skipped because of locale,
                // context or form id.
                this.View.GetControl("FButton_Bulb").Visible = false;
            }
            // The tooltip is set even when the button is hidden.
            this.View.GetControl("FButton_Bulb").SetToolTip("查看帮助");
        }

        /// <summary>
        /// 是否存在帮助中心入口显示数据
        /// </summary>
        private bool IsExistHelpAssistInfo
        {
            get
            {
                // Computed once per plug-in instance. The flag is first set to false, so any
                // failed check leaves false cached and the service is not called again.
                if (this._IsExistHelpAssistInfo == null)
                {
                    this._IsExistHelpAssistInfo = false;
                    if (this.Context != null)
                    {
                        // Other locales get false without calling the help service.
                        if (this.Context.UserLocale.LCID == 2052 || this.Context.UserLocale.LCID == 3076) // 中文简体或中文繁体
                        {
                            // The main edit page view is only a guard here; without it the flag
                            // stays false.
                            IDynamicFormView formView = ViewUtils.GetMainEditPageView(this.View) as IDynamicFormView;
                            if (formView != null)
                            {
                                HelpAssistFormInfo info = new HelpAssistFormInfo();
                                info.objectId = ViewUtils.GetFormId(this.View);
                                info.HelpType = HelpType.BusinessDoc;
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.objectId))
                                {
                                    // Only a non-null, successful result changes the flag; that
                                    // same result also supplies _newhelpinfo.
                                    var result = HelpAssistantServiceHelper.IsExistHelpAssistInfo(this.Context, info);
                                    if (result != null && result.Successful)
                                    {
                                        this._IsExistHelpAssistInfo = result.Result.IsExist;
                                        this._newhelpinfo = result.Result;
                                    }
                                }

                            }
                        }
                    }
                }
                return this._IsExistHelpAssistInfo.Value;
            }
        }

        /// <summary>
        /// 打开帮助中心提示框
        /// </summary>
        private void ClickBulb()
        {
            // Reads the backing field rather than the property, so clicks do nothing unless the
            // flag was already computed as true.
            if (this._IsExistHelpAssistInfo.HasValue && this._IsExistHelpAssistInfo.Value)
            {
                IDynamicFormView formView = ViewUtils.GetMainEditPageView(this.View) as IDynamicFormView;
                if (formView != null)
                {
                    JSONObject args = new JSONObject();
                    args["showred"] = this._newhelpinfo != null && this._newhelpinfo.IsShowRed;// 是否显示红点；
                    args["showmaintabhelp"] = true;// 是否显示当前tab的帮助按钮；
                    args["clickmodel"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(ViewUtils.GetFormId(this.View)) ? "sysmenuclick" : "formidclick"; // 帮助中心提示框的点击业务模块；formidclick：非菜单页面，sysmenuclick：菜单点击
                    args["modelvalue"] = ViewUtils.GetFormId(this.View); // 帮助中心提示框的业务FormId，设置为formidclick 需要赋值，sysmenuclick为菜单点击，随便赋值

                    formView.AddAction("RaiseHelpAssistant", args); // 前端进行出发动作
                    this.View.SendDynamicFormAction(formView);// 发送更新动作

                    // _newhelpinfo is set here, because the flag becomes true only in the step
                    // that also assigns it.
                    if (this._newhelpinfo.IsShowRed) // 是否有红点提示
                    {
                        this.View.GetControl("FButton_Bulb").InvokeControlMethod("setImageUrl", "images/silverlight/default/toolbar/tbtn_Bulb.png");// 灯泡变暗，不显示红点
                    }
                    // Runs on every valid click, whether or not a red dot was showing. The call
                    // passes the form id and the help info.
                    HelpAssistantServiceHelper.SaveUserParameterActiveVersion(this.Context, new HelpAssistFormInfo() { objectId = ViewUtils.GetFormId(this.View) }, this._newhelpinfo);
                }
            }
        }
    }
}
