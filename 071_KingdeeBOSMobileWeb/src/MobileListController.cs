/*
 * Adapts the generic list controller to a mobile list page by supplying mobile config, view,
 * open-parameter and plug-in proxy types, and by exposing mobile client entry points that mostly
 * load posted data into the view, run one action and return the view's queued actions. Opening a
 * list goes through CouldnotShowForm, which adds a function-permission check, and
 * GetDynamicFormOpenParameter, which links the mobile bill form to its source bill and trims the
 * source metadata to the fields the mobile list layout uses. CreatePlugIns reads
 * MobileBillFormMetaData set during that step, so the open parameter must be built first.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.Web.List;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Mobile.Metadata.ControlElement;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Validation;
using Kingdee.BOS.Mobile.Web.MobileAnalytics;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.App;


namespace Kingdee.BOS.Mobile.Web
{
    public class MobileListController : ListController
    {
        /// <summary>
        /// Typed access to the base view; the cast throws if the view created by CreateListView
        /// does not implement IMobileListViewService.
        /// </summary>
        protected IMobileListViewService View
        {
            get
            {
                return (IMobileListViewService)base.View;
            }
        }

        protected override AbstractFormConfig CreateFormConfig()
        {
            return new MobileListConfig(this.parameter,this.Context);
        }

        protected override IDynamicFormView CreateListView()
        {
            return new MobileListView();
        }

        protected override DynamicFormOpenParameter CreateDynamicFormOpenParameter(string formID, string layoutID)
        {
            var param = new MobileListOpenParameter(formID, layoutID);
            // Each open parameter starts with a fixed permission item id; CouldnotShowForm reads
            // the PermissionItemId custom parameter and falls back to the default bill permission
            // item only when it is blank.
            param.SetCustomParameter(FormConst.PermissionItemId, "6e44119a58cb4a8e86f6c385e14a17ad");
            return param;
        }

        protected override bool CouldnotShowForm(JSONObject showParam, FormMetadata formMetadata, ref JSONObject cancelConfig)
        {
            // The base decision is kept but only returned when the extra check does not deny; a
            // failed permission check overrides it with true.
            var show = base.CouldnotShowForm(showParam, formMetadata, ref cancelConfig);
            //移动列表权限控制需要补充
            if (formMetadata.BusinessInfo.GetForm().SupportPermissionControl == 1 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(formMetadata.BusinessInfo.GetForm().PermissionObjectId))
            {
                var itemId = Convert.ToString(parameter.GetCustomParameter(FormConst.PermissionItemId));
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(itemId))
                    itemId = BaseSysDataServiceHelper.GetDefBillPermissionItemId(this.Context);
                // Runs only when the form supports permission control and has a non-blank
                // permission object id; otherwise the base result stands unchanged.
                var authResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject() { Id = formMetadata.BusinessInfo.GetForm().Id }, itemId);
                if (!authResult.Passed)
                {
                    // cancelConfig may arrive null, so it is created here to carry the cancel flag
                    // and message back through the ref parameter.
                    if (cancelConfig == null)
                    {
                        cancelConfig = new JSONObject();
                    }
                    cancelConfig.Put(FormConst.Cancel, true);
                    cancelConfig.Put(FormConst.CancelMessage, ResManager.LoadKDString("没有权限访问", "002498000002504",
                        SubSystemType.MOB));
                    return true;
                }
            }
            return show;
        }

        protected override DynamicFormOpenParameter GetDynamicFormOpenParameter(JSONObject paramObject, FormMetadata formMetadata)
        {
            // The cast relies on the base building the parameter through
            // CreateDynamicFormOpenParameter, which returns a MobileListOpenParameter.
            var param = (MobileListOpenParameter)base.GetDynamicFormOpenParameter(paramObject, formMetadata);
            var billForm = formMetadata.BusinessInfo.GetForm() as MobileBillForm;

            // The form must be a MobileBillForm with a non-empty BillFormId; otherwise a
            // KDException is thrown before any source metadata is loaded.
            if (billForm == null)
            {
                throw new KDException("000000", ResManager.LoadKDString("当前PC单据未配置关联的移动单据，请核实", "002498030032344", SubSystemType.MOB));
            }
            if (billForm.BillFormId == null || billForm.BillFormId.Length == 0)
            {
                throw new KDException("000000", ResManager.LoadKDString("移动单据必须指定来源单据，请核实", "002498030022262", SubSystemType.MOB));
            }
            var billFormMetadata = FormMetaDataCache.GetCachedFormMetaData(Context, billForm.BillFormId);
            param.SrcBillFormMetaData = billFormMetadata;
            param.ListFormMetaData = formMetadata;
            // 移动对象的MetaData，总是使用View自设计的布局信息
            param.MobileBillFormMetaData = param.FormMetaData;

            // Field keys are gathered from the control keys of every ControlAppearance, the
            // quick-filter field keys of the first list view appearance, and the comma-separated
            // ListFilterKeys; for example "FBillNo,FDate" adds FBillNo and FDate, and duplicates
            // are kept.
            var viewAppearance = billForm.ListLayoutInfo.Appearances.Where(p => p is MobileListViewAppearance).Select(p => (MobileListViewAppearance)p);
            var listForm = viewAppearance.FirstOrDefault();
            var fieldKeys = billForm.ListLayoutInfo.Appearances.Where(p => p is ControlAppearance).Select(p => ((ControlAppearance)p).ControlKey).ToList();
            fieldKeys.AddRange(listForm.MobileListQKFFields.Select(p => p.Key).ToList());
            if (listForm.ListFilterKeys != null && listForm.ListFilterKeys.Length > 0)
            {
                var filterKeys = new List<string>();
                filterKeys.AddRange(listForm.ListFilterKeys.Split(new char[] { ',' }));
                if (filterKeys.Count > 0)
                {
                    fieldKeys.AddRange(filterKeys);
                }
            }
            //去掉不必要的字段
            var tempBusinessInfo = billFormMetadata.BusinessInfo.GetSubBusinessInfo(fieldKeys);
            // The source bill's business info is cut down to the collected keys and paired with
            // the source bill's full layout infos.
            var formTempMetadata = new FormMetadata(tempBusinessInfo, billFormMetadata.GetLayoutInfos());

            // When the trimmed metadata carries no version, it takes the version of the list form
            // metadata instead.
            formTempMetadata.Version = ObjectUtils.IsNullOrEmptyOrWhiteSpace(formTempMetadata.GetFormVersion()) ? formMetadata.GetFormVersion() : formTempMetadata.GetFormVersion();
            // FormMetaData is replaced only after MobileBillFormMetaData captured its old value;
            // swapping these steps would make MobileBillFormMetaData point at the trimmed source
            // metadata.
            param.FormMetaData = formTempMetadata;
            return param;
        }

        protected override IResourceServiceProvider GetListServiceProvider()
        {
            // Assumes the base provider is a ForgaldeRoProvider and registers the mobile plug-in
            // proxy under the DynamicFormViewPlugInProxy type.
            var proxy = base.GetListServiceProvider() as ForgaldeRoProvider;
            proxy.Add(typeof(DynamicFormViewPlugInProxy), new MobileListViewPlugInProxy());
            return proxy;
        }

        protected override bool HasTable(FormMetadata formMetadata, JSONObject cancelConfig)
        {
            // Returns true for every form metadata.
            var bRet = true;
            return bRet;
        }

        public JSONObject GetEntryData(string key, int start, int limit, string groupRows)
        {
            // Entry data and the view's pending actions travel back together, with actions under
            // the "actions" key.
            var formData = View.GetEntryData(key, start, limit, groupRows);
            formData["actions"] = View.GetActions();
            return formData;
        }

        public JSONArray GetMoreData(string key, int start, int limit)
        {
            // The loaded data reaches the client only through the returned actions.
            View.GetMoreData(key, start, limit);
            return View.GetActions();
        }

        protected override List<AbstractDynamicFormPlugIn> CreatePlugIns()
        {
            // Plug-ins come from the mobile bill form's own metadata, not from the trimmed source
            // metadata that FormMetaData now holds.
            var param = (MobileListOpenParameter)this.parameter;
            //默认使用源单类型移动单据内置的插件
            var bi = param.MobileBillFormMetaData.BusinessInfo;
            return bi.GetForm().CreateListPlugIns();
        }


        /// <summary>
        /// Closes the view without loading postDatas; the view must also implement IMobileListView.
        /// </summary>
        public JSONArray OnMobileBackPressed(JSONArray postDatas)
        {
            ((IMobileListView)View).Close();
            return View.GetActions();
        }

        public JSONArray AppButtonClick(string key, object data, JSONArray postDatas)
        {
            // Posted values are loaded before the click so the view handles it against the
            // client's current state.
            View.LoadPostBackData(postDatas);
            View.AppButtonClick(key, data);
            return View.GetActions();
        }


        [MobileServiceCounter(true, "MOB_L_ButtonClick", new int[] { 0 }, "列表按钮点击", "", "", false, CollectPerfDataMode.CollectTime)]
        public override JSONArray ButtonClick(string buttonKey, string menuKey, JSONArray postDatas)
        {
            // A numeric menuKey is a zero-based row index: "2" becomes row 3, and an FLIST entry
            // with fieldKey "Selected", row 3 and selRows "3" is appended so that row is selected
            // before the base handles the click. Non-numeric or negative keys pass through
            // unchanged.
            if (!string.IsNullOrWhiteSpace(menuKey))
            {
                //存在行Key，设置单据体需要先设置选中行                
                int row = 0;
                if (int.TryParse(menuKey, out row) && row >= 0)
                {
                    row += 1;//行号从1开始
                    JSONObject rowData = new JSONObject();
                    rowData.Add("fieldKey", "Selected");
                    rowData.Add("row", row);
                    rowData.Add("selRows", row.ToString());
                    rowData.Add("isClientNewRow", false);
                    rowData.Add("clientNewRows", "");
                    var data = rowData;
                    JSONObject FLIST = new JSONObject();
                    FLIST.Put("FLIST", data);
                    postDatas.Add(FLIST);
                }
            }
            return base.ButtonClick(buttonKey, menuKey, postDatas);
        }

        public override JSONObject GetFormConfig(JSONObject showParam, FormMetadata formMetadata)
        {
            var formConfig = base.GetFormConfig(showParam, formMetadata);
            var formAppearance = formMetadata.GetLayoutInfo().GetFormAppearance() as MobileBillFormAppearance;
            // Layout type and the bill rectangle, with width and height truncated to int, are
            // added only for a MobileBillFormAppearance.
            if (formAppearance != null)
            { 
                formConfig["layoutType"] = formAppearance.LayoutType;
                var rect = new JSONObject();
                rect.Put("width", (int)formAppearance.Width);
                rect.Put("height", (int)formAppearance.Height);
                formConfig.Put("billRect", rect);
            }
            // OffsetStyle is copied under the same key, while LayerOptions is stored as
            // layerOptions.
            if (showParam.ContainsKey("OffsetStyle"))
            {
                formConfig.Put("OffsetStyle", showParam["OffsetStyle"]);
            }
            if (showParam.ContainsKey("LayerOptions"))
            {
                formConfig.Put("layerOptions", showParam["LayerOptions"]);
            }
            return formConfig;
        }

        public JSONArray AfterFormCancel(JSONArray postDatas)
        {
            View.LoadPostBackData(postDatas);
            // The close happens only when the view also implements IDynamicFormView; the actions
            // are returned either way.
            var formViewService = View as IDynamicFormView;
            if (formViewService != null)
            {
                formViewService.Close();
            }
            return View.GetActions();
        }


        public JSONArray OnMobilePageActive(int activeMode, object data,JSONArray postDatas)
        {
            // Posted data is loaded first so the page-active handling sees the client's current
            // values.
            View.LoadPostBackData(postDatas);
            View.OnMobilePageActive(activeMode, data);
            return View.GetActions();
        }

        /// <summary>
        /// Delegates to the base load; the attribute collects timing for the list data load.
        /// </summary>
        [MobileServiceCounter(true, "MOB_L_LoadData", null, "列表数据加载", "View", "查看", true, CollectPerfDataMode.CollectTime)]
        public JSONArray LoadData()
        {
            return base.LoadData();
        }
    }
}
