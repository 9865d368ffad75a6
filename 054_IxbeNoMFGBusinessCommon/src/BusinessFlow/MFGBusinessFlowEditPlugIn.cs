/*
 * Reads a flow parameter and an only-PPBOM flag from the parent view's Session, under the keys
 * BusinessFlowUtils.ShowBusinessFlow writes, and shows tracking in a split container. Its first
 * panel holds the main flow and its second a PPBOM flow. OnInitialize takes both values out of
 * Session, AfterBindData sets the title and embeds a BOS_TrackResultForm in one panel while hiding
 * the other, and CustomEvents handles requests to show a detail flow or to close. Each Session
 * entry passed between forms is removed by its reader, so it is read only once.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SUB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.BusinessFlow
{
    /// <summary>
    /// 业务流程分页
    /// </summary>
    public class MFGBusinessFlowEditPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 主流程视图的PgeID
        /// </summary>
        string MasterView_PageId = "";

        const string CONST_MASTERCONTRAINER = "FMasterPanel";    //视图中主视图所在容器的Key
        const string CONST_DETAILCONTRAINER = "FDetailPanel";    //视图中明细视图所在容器的Key

        /// <summary>
        /// Name of the custom parameter whose value is the parent Session key that holds the
        /// only-PPBOM flag; it must match the key BusinessFlowUtils.ShowBusinessFlow adds.
        /// </summary>
        const string CONST_ONLYSHOWPPBOMFLOW = "_OnlyShowPPBomFlowKey";

        const string CONST_SPLIT = "FSpliteContainer";    //分页控件的Key

        /// <summary>
        /// 业务流程跟踪参数
        /// </summary>
        public ViewBusinessFlowParameter _viewParameter;

        /// <summary>
        /// 单据标识
        /// </summary>
        string CurrentFormKey = "";

        /// <summary>
        /// 只显示计划跟踪BOM的标识
        /// </summary>
        bool _onlyShowPPBOMFlow = false;

        #region 事件
        /// <summary>
        /// 事件--平台调用的插件初始化，准备阶段：加载明细参数
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // Without a parent view the parameter stays null, CurrentFormKey stays empty and
            // AfterBindData returns early.
            if (View.ParentFormView == null)
            {
                return;
            }

            IDynamicFormView parentView = View.ParentFormView as IDynamicFormView;
            // The parameter is taken and then removed, so this entry is consumed by this one page.
            if (parentView.Session.ContainsKey("ViewBusinessFlowParameter"))
            {
                _viewParameter = parentView.Session["ViewBusinessFlowParameter"] as ViewBusinessFlowParameter;
                parentView.Session.Remove("ViewBusinessFlowParameter");
            }

            var key = CONST_ONLYSHOWPPBOMFLOW;
            // The custom parameter value is itself a Session key; only the value "1" under it
            // turns on only-PPBOM mode, and the entry is removed once checked.
            var result = e.Paramter.GetCustomParameter(key);
            if (result!=null)
            { 
                var sessionKey = result.ToString();
                if (View.ParentFormView.Session.ContainsKey(sessionKey))
                {
                    var sessionValue = View.ParentFormView.Session[sessionKey].ToString();
                    if (sessionValue == "1")
                    {
                        _onlyShowPPBOMFlow = true;
                    }
                    parentView.Session.Remove(sessionKey);
                }
            }
            // CurrentFormKey is set only when a parameter with bill info arrived, so a non-empty
            // key in AfterBindData means _viewParameter is not null.
            if (_viewParameter == null || _viewParameter.BillInfo == null)
            {
                return;
            }
            CurrentFormKey = _viewParameter.BillInfo.FormId;

        }

        /// <summary>
        /// 事件：插件刷新值后的事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            if (CurrentFormKey == null || CurrentFormKey.Length <= 0)
            {
                return;
            }
            // Loads the bill's metadata to build a title from the localized form name.
            var meta = MetaDataServiceHelper.Load(this.View.Context, CurrentFormKey, true);
            if (meta != null)
            {
                var form = ((FormMetadata)meta).BusinessInfo;
                int currerntUserLCID = this.View.Context.UserLocale.LCID;

                LocaleValue titleValue = new LocaleValue();
                #region 页头固定显示“业务流程图”
                // Languages that have no form name get no title entry.
                this.View.Context.UseLanguageIds.ToList().ForEach(o =>
                {
                    if (form.GetForm().Name[o] == null)
                    {
                        return;
                    }

                    titleValue[o] = string.Format(ResManager.LoadKDString("业务流程图_{0}", "015065000002546", SubSystemType.MFG), form.GetForm().Name[o]);
                });
                #endregion
                this.View.SetFormTitle(titleValue);
            }

            // Normal mode shows the main flow in the first panel and hides the second; only-PPBOM
            // mode fills the second panel and hides the first.
            if (!_onlyShowPPBOMFlow)
            {
                this.ShowMasterBusinessFlow(_viewParameter);
                this.HideDetailPanel(true);
            }
            else
            {
                this.ShowDetailBusinessFlow(_viewParameter);
                this.HideMasterPanel(true);
            }
        }

        /// <summary>
        /// 事件--界面自定义事件
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            string customParam = e.EventName;
            switch (customParam)
            {
                case "ShowDetailFlow":
                    // Expects a serialized table with FormKey and SessionName; the link ids are
                    // not in the event arguments but in this view's Session under SessionName.
                    Hashtable eventArgs = KDObjectConverter.DeserializeObject<Hashtable>(e.EventArgs);
                    if (eventArgs == null)
                    {
                        break;
                    }
                    string formKey = eventArgs["FormKey"] != null ? eventArgs["FormKey"].ToString() : "";
                    List<long> linkIds = new List<long>();
                    if (eventArgs["SessionName"] != null)
                    {
                        string sessionName = eventArgs["SessionName"].ToString();
                        if (this.View.Session.ContainsKey(sessionName) && this.View.Session[sessionName] != null)
                        {
                            // The list is removed after reading so it is used once; if the key is
                            // absent, the empty list is passed on and the detail panel is hidden.
                            linkIds = this.View.Session[sessionName] as List<long>;
                            this.View.Session.Remove(sessionName);
                        }
                    }
                    this.ShowDetailBusinessFlow(formKey, linkIds);
                    break;
                case "Close":
                    // Closes when the argument names PRD_MO or SUB_SUBREQORDER, and in only-PPBOM
                    // mode closes for any argument.
                    if (StringUtils.EqualsIgnoreCase(e.EventArgs, "PRD_MO") || StringUtils.EqualsIgnoreCase(e.EventArgs, "SUB_SUBREQORDER"))
                    {
                        this.View.Close();
                    }
                    if (_onlyShowPPBOMFlow)
                    {
                        this.View.Close();
                        break;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 隐藏明细列表
        /// </summary>
        /// <param name="hide"></param>
        void HideDetailPanel(bool hide)
        {
            // Toggles the second panel of the FSpliteContainer split control; the detail loader
            // passes false before filling it.
            SplitContainer spliteContainer = this.View.GetControl(CONST_SPLIT) as SplitContainer;
            spliteContainer.HideSecondPanel(hide);
        }

        /// <summary>
        /// 隐藏上半部分
        /// </summary>
        /// <param name="hide"></param>
        void HideMasterPanel(bool hide)
        {
            SplitContainer spliteContainer = this.View.GetControl(CONST_SPLIT) as SplitContainer;
            spliteContainer.HideFirstPanel(hide);
        }

        /// <summary>
        /// 加载主流程跟踪
        /// </summary>
        /// <param name="viewParameter"></param>
        void ShowMasterBusinessFlow(ViewBusinessFlowParameter viewParameter)
        {
            // With an empty FlowIds nothing is embedded and the panel stays blank.
            if (viewParameter.FlowIds.Count == 0)
            {
                return;
            }

            // The parameter goes into this view's Session under the same key used to pass it into
            // this page, before the tracking form opens as a child of this page.
            this.View.Session["ViewBusinessFlowParameter"] = viewParameter;

            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "BOS_TrackResultForm";
            param.ParentPageId = View.PageId;
            // Each call gets a new sequential GUID page id, and the detail loader writes the same
            // field.
            this.MasterView_PageId = SequentialGuid.NewGuid().ToString();
            param.PageId = this.MasterView_PageId;
            param.OpenStyle.ShowType = ShowType.InContainer;
            param.OpenStyle.TagetKey = CONST_MASTERCONTRAINER;

            this.View.ShowForm(param);

        }

        /// <summary>
        /// 加载明细流程跟踪
        /// </summary>
        /// <param name="viewParameter"></param>
        void ShowDetailBusinessFlow(ViewBusinessFlowParameter viewParameter)
        {
            if (viewParameter.FlowIds.Count == 0)
            {
                return;
            }

            this.View.Session["ViewBusinessFlowParameter"] = viewParameter;

            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "BOS_TrackResultForm";
            param.ParentPageId = View.PageId;
            this.MasterView_PageId = SequentialGuid.NewGuid().ToString();
            param.PageId = this.MasterView_PageId;
            param.OpenStyle.ShowType = ShowType.InContainer;
            // Differs from the main loader only in its target container, FDetailPanel.
            param.OpenStyle.TagetKey = CONST_DETAILCONTRAINER;

            this.View.ShowForm(param);
        }

        /// <summary>
        /// 加载明细流程跟踪
        /// </summary>
        /// <param name="formKey"></param>
        /// <param name="linkIds"></param>
        void ShowDetailBusinessFlow(string formKey, List<long> linkIds)
        {
            // Only link ids from PRD_MO or SUB_SUBREQORDER entries are handled; other form keys
            // are ignored and the panels are left as they are.
            if (!StringUtils.EqualsIgnoreCase(formKey, "PRD_MO") && !StringUtils.EqualsIgnoreCase(formKey, "SUB_SUBREQORDER"))
            {
                return;
            }
            if (linkIds == null || linkIds.Count() <= 0)
            {
                //如果linkids为null表示一直寻找的有但是按照单据关联关系没找到，隐藏面板
                this.HideDetailPanel(true);
                return;
            }
            //如果找到则展示BOM业务流程
            if (StringUtils.EqualsIgnoreCase(formKey, "PRD_MO"))
            {
                // Order entry ids are replaced by the PPBOM entry ids linked to them, and the form
                // key switches to the matching PPBOM form, for example PRD_MO to PRD_PPBOM.
                linkIds = IxbeNo.MFG.ServiceHelper.PRD.PPBOGaldeRoHelper.GetPPBOMEntryIdesByMOEntryID(this.View.Context, linkIds, true);
                formKey = "PRD_PPBOM";
            }
            else if (StringUtils.EqualsIgnoreCase(formKey, "SUB_SUBREQORDER"))
            {
                linkIds = IxbeNo.MFG.ServiceHelper.SUB.SUBPPBOGaldeRoHelper.GetPPBOMEntryIdesBySUBEntryID(this.View.Context, linkIds, true);
                formKey = "SUB_PPBOM";
            }
            if (linkIds == null || linkIds.Count <= 0)
            {
                //如果linkids为null表示一直寻找的有但是按照单据关联关系没找到，隐藏面板
                this.HideDetailPanel(true);
                return;
            }
            // A failed operation hides the panel. On success the panel is shown first and then
            // filled through the parameter overload, which still skips embedding when FlowIds is
            // empty.
            var businessFlow = new PPBomBusinessFlow(View.Context, formKey, linkIds);
            if (!businessFlow.ExecuteOperation())
            {
                this.HideDetailPanel(true);
                return;
            }

            this.HideDetailPanel(false);
            ShowDetailBusinessFlow(businessFlow.viewParameter);
        }
        #endregion
    }
}
