/*
 * Serves the mobile workflow approval screens. It picks which bill-detail form to open for a task
 * or process instance, builds the tab menu of approval actions, prepares and invokes image-viewing
 * requests behind a permission check, and turns bill entry data and attachment lists into the JSON
 * table and list rows the mobile views render. Form selection runs from the GetBillDetailFormId
 * variants through GetCustConfigFormId into GetMobileConfigByBillType, which picks a main,
 * activity-level or bill-type split configuration and copies shared flags from the main one onto
 * the chosen child. Menu building funnels into the nine-argument BuildTabMenuItemList, which uses
 * IsTodoAssign to choose between an approval menu and a cancel-plus-extras menu. CreateDocHead
 * fills attachmentDict keyed by 1-based row number and DownloadAttachmentByRow reads it back, so
 * CreateDocHead must run first.
 */
using Kingdee.BOS.Business.Bill.Operation.ShareCenter;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.ShareCenter.Enum;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Model.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Utils;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;


namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// Every member is static and the only field is a constant, so no state is kept between calls.
    /// </summary>
    class BillDetailUtils
    {
        /// <summary>
        /// Permission item id passed to FuncPermissionAuth in GetASCGetImagePagePermission when
        /// checking whether the current user may view images of a bill.
        /// </summary>
        private const string ASCGETIMAGEPAGEPERMITEMID = "57de53418e60e7";
        /// <summary>
        /// 构建菜单按钮
        /// </summary>
        /// <param name="dealList">处理意见表</param>
        /// <param name="listFormId">列表标识</param>
        /// <param name="assignResult">任务处理结果</param>
        /// <param name="showCount">显示按钮数量</param>
        /// <returns>返回菜单按钮</returns>
        public static List<BaseTabMenu> BuildTabMenuData(
            JSONArray dealList,
            string listFormId,
            string assignResult,
            int showCount = 0,
            string status = "0")
        {
            // The overflow button gets the localized task-handling caption instead of the default
            // more caption that GetMoreMenu would otherwise supply.
            LocaleValue moreBtnCaption = new LocaleValue(ResManager.LoadKDString("任务处理", "002406000004790", SubSystemType.WF));
            List<BaseTabMenu> tabMenuList = BuildTabMenuItems(dealList, listFormId, assignResult, showCount, status, moreBtnCaption);

            return tabMenuList;
        }

        /// <summary>
        /// Searches the top level first, then exactly one level of sub_button lists; deeper nesting
        /// is not searched. Keys compare case-insensitively and null is returned when nothing
        /// matches. tabMenuList itself must not be null.
        /// </summary>
        public static BaseTabMenu GetTabMenuItemByKey(List<BaseTabMenu> tabMenuList, string key)
        {
            var tabMenu = tabMenuList.FirstOrDefault(t => t.Key.EqualsIgnoreCase(key));
            if (tabMenu == null)
            {
                // Reached only when no top-level item matched; the first matching child in menu
                // order wins.
                foreach (var item in tabMenuList)
                {
                    if (item.sub_button == null || item.sub_button.Count == 0)
                    {
                        continue;
                    }
                    var itemArgs = item.sub_button.FirstOrDefault(t => t.Key.EqualsIgnoreCase(key));
                    if (itemArgs != null)
                    {
                        return itemArgs;
                    }
                }
            }
            return tabMenu;
        }
        /// <summary>
        /// 获取单据详情页form标识（支持个性化配置）
        /// </summary>
        /// <param name="context"></param>
        /// <param name="assignId">任务Id</param>
        /// <param name="fid">实际传递任务Id 或 单据PkValue</param>
        /// <returns></returns>
        public static string GetBillDetailFormId(Context context, string assignId, out string fid)
        {
            // The version flag decides both the built-in fallback form id and whether the
            // assignment KeyValue takes part in the custom configuration lookup.
            bool isNewMobWf = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewMobWfVersion(context);
            // A null assignment means assignId is not a known approval task; it is then treated as
            // a process-instance id further down.
            ApprovalAssign assign = AssignmentServiceHelper.GetApprovalAssignByAssignId(context, assignId);
            if (assign != null)
            {
                var objTypeId = assign.ObjectTypeId;

                //处理详情单据pk是流程实例id的兼容     
                var keyValue = isNewMobWf ? assign.KeyValue : String.Empty;
                var approvalBillDetailId = 0;
                // An activity-level MobApprovalDetailId above zero lets GetMobileConfigByBillType
                // prefer that specific config record.
                var templateCfg = WorkflowTemplateServiceHelper.GetActivityControlByAssignId(context, assign.AssignId);
                if (templateCfg != null && templateCfg.MobApprovalDetailId > 0)
                {
                    approvalBillDetailId = templateCfg.MobApprovalDetailId;
                }
                var billdetailform = GetCustConfigFormId(context, objTypeId, keyValue, approvalBillDetailId);
                // With no custom detail form, the built-in form receives the task id; a custom
                // form receives the bill primary key instead.
                if (string.IsNullOrWhiteSpace(billdetailform))
                {
                    fid = assignId;
                    billdetailform = isNewMobWf ? "MOB_XWFBillDetail" : "MOB_WFBillDetail";
                }
                else
                {
                    fid = assign.KeyValue;
                }
                return billdetailform;
            }

            // Fallback when no assignment exists: the id is resolved as a process instance to its
            // bill form id and primary key.
            fid = assignId;
            string formId, pkValue;
            ProcManageServiceHelper.GetFormIdAndKeyValue(context, fid, out formId, out pkValue);
            // No activity config id is passed here, so only the main or a bill-type split config
            // can apply.
            var customForm = GetCustConfigFormId(context, formId, pkValue);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customForm))
            {
                // A custom form is handed the bill primary key, while the built-in form below
                // keeps the original id in fid.
                fid = pkValue;
                return customForm;
            }
            return isNewMobWf ? "MOB_XWFBillDetail" : "MOB_WFBillDetail";
        }

        /// <summary>
        /// 获取新版单据详情页form标识（支持个性化配置）
        /// </summary>
        /// <param name="context"></param>
        /// <param name="assignId">任务Id</param>
        /// <param name="fid">实际传递任务Id 或 单据PkValue</param>
        /// <returns></returns>
        public static string GetNewBillDetailFormId(Context context, string assignId, out string fid)
        {
            // Same flow as GetBillDetailFormId fixed to the new mobile version: the assignment
            // KeyValue is always passed on and the fallback is always MOB_XWFBillDetail. Without
            // an assignment it skips the process-instance lookup and returns the built-in form
            // with the original id.
            ApprovalAssign assign = AssignmentServiceHelper.GetApprovalAssignByAssignId(context, assignId);
            if (assign != null)
            {
                var objTypeId = assign.ObjectTypeId;
                var approvalBillDetailId = 0;
                var templateCfg = WorkflowTemplateServiceHelper.GetActivityControlByAssignId(context, assign.AssignId);
                if (templateCfg != null && templateCfg.MobApprovalDetailId > 0)
                {
                    approvalBillDetailId = templateCfg.MobApprovalDetailId;
                }
                var billdetailform = GetCustConfigFormId(context, objTypeId, assign.KeyValue, approvalBillDetailId);
                if (string.IsNullOrWhiteSpace(billdetailform))
                {
                    fid = assignId;
                    billdetailform = "MOB_XWFBillDetail";
                }
                else
                {
                    fid = assign.KeyValue;
                }
                return billdetailform;
            }
            fid = assignId;
            return "MOB_XWFBillDetail";
        }

        /// <summary>
        /// 获取单据详情页form标识（支持个性化配置）
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instId">流程实例Id</param>
        /// <param name="fid">单据PkValue</param>
        /// <returns></returns>
        public static string GetBillDetailFormIdByInstId(Context context, string instId, out string fid)
        {
            bool isNewMobWf = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewMobWfVersion(context);
            string formId;
            // GetFormIdAndKeyValue sets fid to the bill primary key; it stays that key when a
            // custom form is found and is reset to the instance id when the built-in form is used.
            ProcManageServiceHelper.GetFormIdAndKeyValue(context, instId, out formId, out fid);
            // When formId is empty, fid keeps whatever GetFormIdAndKeyValue wrote rather than
            // being reset to the instance id.
            if (!string.IsNullOrWhiteSpace(formId))
            {
                var billdetailform = GetCustConfigFormId(context, formId, fid);
                if (string.IsNullOrWhiteSpace(billdetailform))
                {
                    fid = instId;
                    billdetailform = isNewMobWf ? "MOB_XWFBillDetail" : "MOB_WFBillDetail";
                }
                return billdetailform;
            }

            //特殊情况，formid为空无法支持个性化配置
            return isNewMobWf ? "MOB_XWFBillDetail" : "MOB_WFBillDetail";
        }

        /// <summary>
        /// 获取新版单据详情页form标识（支持个性化配置）
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instId">流程实例Id</param>
        /// <param name="fid">单据PkValue</param>
        /// <returns></returns>
        public static string GetNewBillDetailFormIdByInstId(Context context, string instId, out string fid)
        {
            string formId;
            // Mirror of GetBillDetailFormIdByInstId without the version check, always falling back
            // to MOB_XWFBillDetail.
            ProcManageServiceHelper.GetFormIdAndKeyValue(context, instId, out formId, out fid);
            if (!string.IsNullOrWhiteSpace(formId))
            {
                var billdetailform = GetCustConfigFormId(context, formId, fid);
                if (string.IsNullOrWhiteSpace(billdetailform))
                {
                    fid = instId;
                    billdetailform = "MOB_XWFBillDetail";
                }
                return billdetailform;
            }

            //特殊情况，formid为空无法支持个性化配置
            return "MOB_XWFBillDetail";
        }

        /// <summary>
        /// 获取单据详情页form标识（获取是否个性化配置，有配置则返回配置中的单据详情页formid，无配置则返回 string.Empty）
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formId"></param>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        private static string GetCustConfigFormId(Context context, string formId, object pkValue = null, int mobApprovalDetailId = 0)
        {
            // Loads the mobile form configuration records for formId, lets
            // GetMobileConfigByBillType choose one, and returns the Id of that record's
            // FBillDetailForm reference. The selected columns cover the detail form, the
            // split-enable flag and the split entry fields that the chooser reads.
            var selColumn = new List<SelectorItemInfo>
            {
                new SelectorItemInfo("FBillDetailForm"),
                new SelectorItemInfo("FEnableTempLate"),
                new SelectorItemInfo("FBILLTYPEID"),
                new SelectorItemInfo("FTEMPLATECONFIGID")
            };

            // Single quotes in formId are doubled before being placed in the filter text, so a'b
            // becomes a''b inside the quoted literal.
            var obj = BusinessDataServiceHelper.Load(context, "BAS_MobileFormConfig", selColumn, OQLFilter.CreateHeadEntityFilter($"FBillType='{formId?.Replace("'", "''")}'"));
            var objMap = GetMobileConfigByBillType(context, formId, pkValue, obj, mobApprovalDetailId);
            // An empty string is the no-custom-configuration signal that every caller tests with
            // IsNullOrWhiteSpace before falling back to a built-in form.
            if (objMap == null || !objMap.Contains("FBillDetailForm") || !(objMap["FBillDetailForm"] is DynamicObject))
            {
                return string.Empty;
            }
            var detailForm = (DynamicObject)objMap["FBillDetailForm"];
            if (detailForm.Contains("Id"))
            {
                return Convert.ToString(detailForm["Id"]);
            }
            return string.Empty;
        }

        //判断流程在移动端显示单据详情页如果配置了个性化移动界面需要展示的配置        
        public static DynamicObject GetMobileConfigByBillType(Context context, string formId, object keyValue, DynamicObject[] configs)
        {
            // Overload without an activity config id; passing 0 skips the activity-specific step.
            return GetMobileConfigByBillType(context, formId, keyValue, configs, 0);
        }

        /// <summary>
        /// Chooses, in order: an enabled activity-level config whose Id matches
        /// mobApprovalDetailId, then an enabled bill-type split config when the main config enables
        /// splitting and the bill's type matches an entry, otherwise the main config. Null or empty
        /// configs give null. The chosen child is modified in place with the main config's shared
        /// flags.
        /// </summary>
        public static DynamicObject GetMobileConfigByBillType(Context context, string formId, object keyValue, DynamicObject[] configs, int mobApprovalDetailId)
        {
            if (configs == null || configs.Length < 1)
            {
                return null;
            }

            // The main config is the first record whose FFormId equals BAS_MobileFormConfig.
            var objMap = configs.FirstOrDefault(a => a.Contains("FFormId") && Convert.ToString(a["FFormId"]).Equals("BAS_MobileFormConfig"));
            //在流程中配置审批流信息，没有选择移动端详情界面的用单据的详情
            if (objMap == null)
            {
                // If none qualifies, the FBillDetailForm object of the first record becomes the
                // main config; a null first record or a non-object value gives null.
                if (configs[0] == null || !configs[0].Contains("FBillDetailForm") || !(configs[0]["FBillDetailForm"] is DynamicObject))
                {
                    return null;
                }
                else
                {
                    objMap = (DynamicObject)configs[0]["FBillDetailForm"];
                }
            }
            if (objMap == null)
            {
                return null;

            }
            //主配置停用则不使用分类配置
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyValue) || !XBillDetailService.CheckConfigForbidStatusEnable(objMap))
            {
                // Without a bill key, or when CheckConfigForbidStatusEnable rejects the main
                // config, child configs are never considered and the main config is returned
                // unchanged.
                return objMap;
            }
            // Ids are compared as strings, so mobApprovalDetailId 12 matches a record whose Id
            // converts to "12". A matching but disabled record falls back to the main config; an
            // unmatched id continues to the split-config check.
            if (mobApprovalDetailId > 0)
            {
                var mapConfig = configs.FirstOrDefault(a => a.Contains("Id") && Convert.ToString(a["Id"]).Equals(Convert.ToString(mobApprovalDetailId)));
                if (mapConfig != null)
                {
                    if (!XBillDetailService.CheckConfigForbidStatusEnable(mapConfig))
                    {
                        return objMap;
                    }
                    SetConfigByMainConfig(objMap, mapConfig);
                    return mapConfig;
                }
            }
            // Equals(true) holds only when the stored value is a boxed boolean true; splitting
            // also needs the MOBILECONFIGBILLMAP entry collection to be present.
            var isEnableSplitConfig = objMap.Contains("FEnableTempLate") && objMap["FEnableTempLate"].Equals(true);
            if (!isEnableSplitConfig || !objMap.Contains("MOBILECONFIGBILLMAP"))
            {
                return objMap;
            }
            //分类配置
            DynamicObjectCollection billMapConfigs = objMap["MOBILECONFIGBILLMAP"] as DynamicObjectCollection;
            if (null == billMapConfigs || billMapConfigs.Count<=0)
            {
                return objMap;
            }
            //获取单据类型
            var billTypeId = GetFormBillTypeId(context, formId, keyValue);
            //判断单据类型是否匹配分类配置分录中的单据类型
            var mapObj = billMapConfigs.FirstOrDefault(a => a.Contains("BILLTYPEID_Id")
                && Convert.ToString(a["BILLTYPEID_Id"]).Equals(billTypeId));
            //未匹配到则采用主配置
            if (mapObj == null)
            {
                // An unmatched bill type, including a bill whose type could not be read, falls
                // back to the main config.
                return objMap;
            }
            // The entry's TEMPLATECONFIGID_Id points to another record in configs; it is compared
            // with Equals on the raw values, so both type and value must agree, unlike the string
            // comparison used for the activity config.
            var detailFormId = mapObj["TEMPLATECONFIGID_Id"];
            var relationObj = configs.FirstOrDefault(a => a.Contains("Id")
                && a["Id"].Equals(detailFormId));
            if (relationObj == null)
            {
                return objMap;
            }
            //分类配置停用则采用主配置
            if (relationObj == null || !XBillDetailService.CheckConfigForbidStatusEnable(relationObj))
            {
                return objMap;
            }
            // Shared flags from the main config are written onto the chosen child before it is
            // returned.
            SetConfigByMainConfig(objMap, relationObj);
            return relationObj;
        }

        /// <summary>
        /// Copies mobile use, default approval, default item display, quick submit, button counts
        /// and upstream and downstream tracking flags from the main config, so a child config
        /// always inherits these settings whatever its own values are.
        /// </summary>
        public static void SetConfigByMainConfig(DynamicObject mainConfig, DynamicObject mapConfig)
        {
            SetConfigByMainConfig("IsUseMobile", mainConfig, mapConfig);
            SetConfigByMainConfig("FIsUseDefaultApproval", mainConfig, mapConfig);
            SetConfigByMainConfig("ShowDefaultItem", mainConfig, mapConfig);
            SetConfigByMainConfig("QuickSubmit", mainConfig, mapConfig);
            SetConfigByMainConfig("ShowCount", mainConfig, mapConfig);
            SetConfigByMainConfig("QuickSubmitCount", mainConfig, mapConfig);
            //查看流程跟踪
            SetConfigByMainConfig("FENABLEUPTRACK", mainConfig, mapConfig);
            SetConfigByMainConfig("FENABLEDOWNTRACK", mainConfig, mapConfig);
        }
        /// <summary>
        /// Copies one property from mainConfig to mapConfig when mainConfig contains the key;
        /// mapConfig is assigned through its indexer.
        /// </summary>
        internal static void SetConfigByMainConfig(string key, DynamicObject mainConfig, DynamicObject mapConfig)
        {
            if (mainConfig.Contains(key) && mainConfig.Contains(key))
            {
                mapConfig[key] = mainConfig[key];
            }
        }

        /// <summary>
        /// Reads the bill-type reference Id of the bill identified by keyValue; returns an empty
        /// string when there is no key, no metadata, no bill-type field or no loaded bill-type
        /// value.
        /// </summary>
        private static string GetFormBillTypeId(Context context, string formId, object keyValue)
        {
            string billTypeId = string.Empty;

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyValue))
            {
                return billTypeId;
            }

            //加载元数据
            FormMetadata meta = MetaDataServiceHelper.Load(context, formId, true) as FormMetadata;
            if (meta == null)
            {
                return billTypeId;
            }
            BillTypeField billTypeField = meta.BusinessInfo.GetBillTypeField();
            ////如果有单据类型字段才处理
            if (billTypeField == null || billTypeField.DynamicProperty == null)
            {
                return billTypeId;
            }

            // Loads the whole bill by primary key only to read its bill-type reference.
            DynamicObject detailObject = BusinessDataServiceHelper.LoadSingle(context, keyValue, meta.BusinessInfo.GetDynamicObjectType());

            var billTypeObj = billTypeField.DynamicProperty.GetValue<DynamicObject>(detailObject);
            if (billTypeObj == null || !billTypeObj.Contains("Id"))
            {
                return billTypeId;
            }
            //获取F7单据ID
            billTypeId = Convert.ToString(billTypeObj["Id"]);

            return billTypeId;
        }

        /// <summary>
        /// 获取查看影像ASCImageGetImagePageInArgs参数
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, JSONObject> GetImageArgDict(IDynamicFormView view, string formId, string assignId, DynamicObject billData)
        {
            // Builds one argument set per form operation with OperationId 150 that a visible
            // activity toolbar item triggers, keyed by operation Id; each value holds the toolbar
            // caption as Name and the arguments as ASCImageArgs.
            Dictionary<string, JSONObject> imageArgDict = new Dictionary<string, JSONObject>();
            long processId;
            int actDefId;
            string actId;
            // Process, activity and activity definition ids from the task select the activity
            // control configuration whose toolbar items are examined.
            AssignmentServiceHelper.GetActCfgByAssignId(view.Context, assignId, out processId, out actId, out actDefId);

            var actControl = WorkflowTemplateServiceHelper.GetActivityControl(processId, actId, actDefId.ToString(),view.Context);
            var meta = (FormMetadata)MetaDataServiceHelper.Load(view.Context, formId, true);
            BarDataManager barManager = meta.GetLayoutInfo().GetFormAppearance().Menu;
            // Only operations whose OperationId is 150 are candidates for matching.
            List<FormOperation> formOps = meta.BusinessInfo.GetForm().FormOperations.Where(op => op.OperationId == 150).ToList();
            if (actControl != null && !ListUtils.IsEmpty(actControl.BarItemElementCollection))
            {
                ASCGetImagePageHelper helper = new ASCGetImagePageHelper();
                actControl.BarItemElementCollection.ForEach(item =>
                {
                    if (item == null || !item.IsVisable)
                    {
                        return;
                    }
                    // Activity toolbar items are matched to the form's menu by key; invisible
                    // items and items absent from the form layout are skipped.
                    BarItem barItem = barManager.GetBarItem(item.Key);
                    if (barItem == null)
                    {
                        return;
                    }
                    FormOperation operObj = null;
                    foreach (var action in barItem.ClickActions)
                    {
                        // An operation matches a click action when the action's Parameters text
                        // equals the operation id wrapped as a JSON string array, so id abc
                        // matches ["abc"].
                        operObj = formOps.Where(o => string.Format("[\"{0}\"]", o.Id).Equals(action.Parameters)).FirstOrDefault();
                        // The first toolbar item that maps to an operation wins; later items
                        // mapping to the same operation are ignored.
                        if (operObj != null && !imageArgDict.ContainsKey(operObj.Id))
                        {
                            Dictionary<string, DynamicObject> billDataDict = new Dictionary<string, DynamicObject>();
                            // billData must carry an Id; the helper receives a one-entry
                            // dictionary keyed by that Id.
                            billDataDict.Add(billData["Id"].ToString(), billData);
                            ASCImageGetImagePageEventArgs imgArgs = helper.GetImageArgs(view, operObj, formId, billDataDict);
                            if (imgArgs != null)
                            {
                                // Every input is marked with client type JO before the arguments
                                // are stored; results that come back null add nothing.
                                imgArgs.InList.ForEach(arg => arg.ClientType = ASCImageClientType.JO);
                                JSONObject jsonObj = new JSONObject();
                                jsonObj.Put("Name", barItem.Caption);
                                jsonObj.Put("ASCImageArgs", imgArgs);
                                imageArgDict.Add(operObj.Id, jsonObj);
                            }
                        }
                    }
                });
            }
            return imageArgDict;
        }

        /// <summary>
        /// 获取查看影像快捷按钮配置的ASCImageGetImagePageInArgs参数
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="formId">formid标识符</param>
        /// <param name="pkValue">单据内码</param>
        /// <returns></returns>
        public static Dictionary<string, JSONObject> GetImageArgDict(Kingdee.BOS.Context context,string formId, string pkValue)
        {
            // Builds a single argument set straight from formId and pkValue without consulting any
            // toolbar configuration; both the dictionary key and the displayed name are pkValue.
            Dictionary<string, JSONObject> imageArgDict = new Dictionary<string, JSONObject>();       
            ASCImageGetImagePageInArgs eIn = new ASCImageGetImagePageInArgs();
            eIn.InContext.ObjectTypeId = formId;
            eIn.InContext.ObjectKeyValue = pkValue;
            eIn.ClientType = ASCImageClientType.JO;
            ASCImageGetImagePageEventArgs imgArgs = new ASCImageGetImagePageEventArgs();
            imgArgs.InList.Add(eIn);

            //移动端不允许重扫
            eIn.CanReScan = false;
            JSONObject jsonObj = new JSONObject();
            jsonObj.Put("Name", pkValue);//按钮显示为单据内码
            jsonObj.Put("ASCImageArgs", imgArgs);
            // Dictionary keys cannot be null, so pkValue must be set.
            imageArgDict.Add(pkValue, jsonObj);
            return imageArgDict;
        }

        /// <summary>
        /// 调用影像接口
        /// </summary>
        /// <param name="e"></param>
        public static void InvokeASCImage(IDynamicFormView view, ASCImageGetImagePageEventArgs e)
        {
            // Null arguments and an empty input list both show the same no-image-number notice and
            // skip the service call.
            if (e == null)
            {
                view.ShowErrMessage(ResManager.LoadKDString("没有解析出影像号！请确认查看影像操作参数配置正确。", "002012030032119", SubSystemType.WF), "", MessageBoxType.Notice);
                return;
            }
            if (e.InList.Count <= 0)
            {
                view.ShowErrMessage(ResManager.LoadKDString("没有解析出影像号！请确认查看影像操作参数配置正确。", "002012030032119", SubSystemType.WF), "", MessageBoxType.Notice);
                return;
            }
            try
            {
                // The service fills the Out properties on the same arguments object. Success needs
                // the overall flag, a non-empty OutList, a successful first entry and a non-empty
                // SuccessMsg, which is opened as the URL of a 1024 by 768 browser form.
                ShareCenterServiceHelper.InvokeGetImagePage(view.Context, e);
                if (e.OutIsSuccess && !ListUtils.IsEmpty(e.OutList) && e.OutList[0].IsSuccess && !string.IsNullOrEmpty(e.OutList[0].SuccessMsg))
                {
                    string url = e.OutList[0].SuccessMsg;
                    string caption = ResManager.LoadKDString("查看影像", "002012030032025", SubSystemType.WF);
                    ViewUtils.ShowKDWebBrowseForm(view, url, caption, 1024, 768);
                }
                else
                {
                    // An empty failure message is replaced by a localized empty-return text,
                    // written back onto e, before it is shown.
                    if (string.IsNullOrEmpty(e.OutFailMsg))
                    {
                        e.OutFailMsg = ResManager.LoadKDString("查看影像接口调用失败，返回值为空！", "002012030032026", SubSystemType.WF);
                    }
                    view.ShowErrMessage(e.OutFailMsg);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the call are shown to the user and not rethrown.
                view.ShowErrMessage(ex.Message);//查看影像拒绝时，前后端展示一致
            }
        }

        /// <summary>
        /// 查看影像权限判断
        /// </summary>
        /// <param name="context"></param>
        /// <param name="dataObject">单据数据包</param>
        /// <returns>0表示无权限，1表示有权限</returns>
        public static bool CheckAscGetImagePagePermission(Context ctx,string formId, DynamicObject dataObject,string keyValue, out string message)
        {
            message = string.Empty;
            if ((ctx == null) || (dataObject == null)||ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId)||ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyValue))
            {
                // The message lists every failing input, so a null ctx and a blank keyValue give
                // "Context is null keyValue IsNullOrEmptyOrWhiteSpace ".
                message = $"{(ctx == null ? "Context is null " : string.Empty)}{(dataObject == null ? "dataObject is null " : string.Empty)}" +
                    $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) ? "formId IsNullOrEmptyOrWhiteSpace " : string.Empty)}" +
                    $"{(ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyValue) ? "keyValue IsNullOrEmptyOrWhiteSpace " : string.Empty)}";
                return false;
            }
            var permissions = GetASCGetImagePagePermission(ctx,formId,dataObject,keyValue);
            if (permissions == null || permissions.Count == 0)
            {
                message = "permissions is null or 0";
                return false;
            }
            // Any passing result grants access. message ends as the message of the first passing
            // result, or of the last result when none pass.
            var passed = false;
            foreach (var permission in permissions)
            {
                passed = permission.Passed;
                message = permission.Message;
                if (passed)
                {
                    break;
                }
            }
            return passed;
        }

        /// <summary>
        /// 查看影像权限判断
        /// </summary>
        /// <param name="context"></param>
        /// <param name="dataObject">单据数据包</param>
        /// <returns>权限校验结果，无结果时返回null</returns>
        public static List<PermissionAuthResult> GetASCGetImagePagePermission(Context ctx,string formId, DynamicObject dataObject, string keyValue)
        {
            // Builds a standalone form model over the form's business info and the given data
            // object so the function-permission check runs against that bill for the current user.
            var meta = (FormMetadata)MetaDataServiceHelper.Load(ctx, formId, true);
            if (meta == null || meta.BusinessInfo == null)
            {
                return null;
            }
            DynamicFormModel dynamicFormModel = new DynamicFormModel();
            dynamicFormModel.SetContext(ctx, meta.BusinessInfo, new ForgaldeRoProvider());
            dynamicFormModel.DataObject = dataObject;
            //当前操作用户是否有当前指定KeyValue的权限项权限
            var viewPermission = dynamicFormModel.FuncPermissionAuth(new string[] { keyValue }, ASCGETIMAGEPAGEPERMITEMID, null);
            // Null and empty results are both turned into null, which
            // CheckAscGetImagePagePermission reports as no permission.
            if (viewPermission == null || viewPermission.Count <= 0)
            {
                return null;
            }
            return viewPermission;
        }

        public static bool IsTodoAssign(string listFormId, string assignResult, string status = "0")
        {
            return string.IsNullOrWhiteSpace(assignResult) && listFormId.EqualsIgnoreCase("MOB_WFTodoList") && status == "0";
        }

        /// <summary>
        /// 构建菜单按钮
        /// </summary>
        /// <param name="dealList">处理意见表</param>
        /// <param name="listFormId">列表标识</param>
        /// <param name="assignResult">任务处理结果</param>
        /// <param name="showCount">显示按钮数量</param>
        /// <returns>返回菜单按钮</returns>
        public static List<BaseTabMenu> BuildTabMenuItems(
            JSONArray dealList,
            string listFormId,
            string assignResult,
            int showCount = 0,
            string status = "0",
            LocaleValue moreBtnCaption = null,
            List<BaseTabMenu> appendFirstLevelMenu = null
           )
        {
            return BuildTabMenuItemList(dealList, listFormId, assignResult, showCount, status, moreBtnCaption, appendFirstLevelMenu, null);
        }

        public static List<BaseTabMenu> BuildTabMenuItemList(
        JSONArray dealList,
        string listFormId,
        string assignResult,
        int showCount = 0,
        string status = "0",
        LocaleValue moreBtnCaption = null,
        List<BaseTabMenu> appendFirstLevelMenu = null,
        List<BaseTabMenu> appendMoreMenus = null
       )
        {
            // Callers of this overload always get appendCancelBtn set to true.
            return BuildTabMenuItemList(dealList, listFormId, assignResult, showCount, status, moreBtnCaption, appendFirstLevelMenu, appendMoreMenus, true);
        }

        public static List<BaseTabMenu> BuildTabMenuItemList(
            JSONArray dealList,
            string listFormId,
            string assignResult,
            int showCount,
            string status,
            LocaleValue moreBtnCaption,
            List<BaseTabMenu> appendFirstLevelMenu,
            List<BaseTabMenu> appendMoreMenus,
            bool appendCancelBtn)
        {
            List<BaseTabMenu> tabMenuList = new List<BaseTabMenu>();
            //待办列表菜单按钮
            if (IsTodoAssign(listFormId, assignResult, status))
            {
                if (dealList != null)
                {
                    BaseTabMenu moreButton = GetMoreMenu(moreBtnCaption, "FApproval", "FApproval");

                    //根据设置，决定需要显示的审批意见按钮数量
                    foreach (JSONObject jo in dealList)
                    {
                        // Each key of each JSON object becomes one click button whose Id and Key
                        // are the key and whose caption is the key's value.
                        foreach (string item in jo.Keys)
                        {
                            BaseTabMenu tabMenu = new BaseTabMenu();
                            tabMenu.Id = item;
                            tabMenu.Key = item;
                            tabMenu.Caption = new LocaleValue(jo[item].ToString());
                            tabMenu.Type = "click";
                            // With showCount 2 and options A, B and C, A and B become first-level
                            // buttons and C goes under the overflow button; the default showCount
                            // 0 puts every option under it.
                            if (tabMenuList.Count < showCount)
                            {
                                tabMenuList.Add(tabMenu);
                            }
                            else
                            {
                                moreButton.sub_button.Add(tabMenu);
                            }
                        }
                    }
                    // First-level extras are appended after the options, so they are not limited
                    // by showCount.
                    AppendFirstLevelMenu(appendFirstLevelMenu, tabMenuList);

                    // Overflow extras follow the leftover options, except an FTodoList item, which
                    // is moved to the front.
                    AppendSubMenuToParentMenu(moreButton, appendMoreMenus);

                    // Forward and add-sign are always the last two overflow entries, after any
                    // extras.
                    BaseTabMenu forwardWork = new BaseTabMenu();
                    forwardWork.Id = "FForward";
                    forwardWork.Key = "FForward";
                    forwardWork.Caption = new LocaleValue(ResManager.LoadKDString("转发", "002406030026628", SubSystemType.WF));
                    forwardWork.Type = "click";

                    moreButton.sub_button.Add(forwardWork);

                    BaseTabMenu addSignMenu = new BaseTabMenu();
                    addSignMenu.Id = "FAddSign";
                    addSignMenu.Key = "FAddSign";
                    addSignMenu.Caption = new LocaleValue(ResManager.LoadKDString("加签", "002406000003941", SubSystemType.WF));
                    addSignMenu.Type = "click";
                    moreButton.sub_button.Add(addSignMenu);

                    tabMenuList.Add(moreButton);
                }
            }
            else
            {
                if (appendCancelBtn)
                {
                    BaseTabMenu tabMenu = new BaseTabMenu();
                    tabMenu.Id = "FCancel";
                    tabMenu.Key = "FCancel";
                    tabMenu.Caption = new LocaleValue(ResManager.LoadKDString("撤销", "002406030027012", SubSystemType.WF));
                    tabMenu.Type = "click";
                    tabMenuList.Add(tabMenu);
                }
                // For other lists, first-level extras follow the cancel button, and an FMore
                // overflow button is added only when overflow extras exist.
                BuildTabMenuItemList(moreBtnCaption, appendFirstLevelMenu, appendMoreMenus, tabMenuList);
            }
            return tabMenuList;
        }

        internal static void BuildTabMenuItemList(LocaleValue moreBtnCaption, List<BaseTabMenu> appendFirstLevelMenu, List<BaseTabMenu> appendMoreMenus, List<BaseTabMenu> tabMenuList)
        {
            AppendFirstLevelMenu(appendFirstLevelMenu, tabMenuList);
            BuildMoreMenus(tabMenuList, appendMoreMenus, moreBtnCaption);
        }

        public static void BuildMoreMenus(List<BaseTabMenu> tabMenuList, List<BaseTabMenu> appendMoreMenus, LocaleValue moreBtnCaption = null)
        {
            // Nothing is added without extras, so no empty FMore button appears.
            if (appendMoreMenus == null || appendMoreMenus.Count <= 0)
            {
                return;
            }
            BaseTabMenu moreButton = GetMoreMenu(moreBtnCaption, "FMore", "FMore");

            AppendSubMenuToParentMenu(moreButton, appendMoreMenus);

            if (moreButton != null && moreButton.sub_button != null && moreButton.sub_button.Count > 0)
            {
                tabMenuList.Add(moreButton);
            }
        }

        /// <summary>
        /// 将二级菜单放置到“更多”按钮下的子菜单 ，若为“待办”把“待办”插入子菜单第一项。
        /// </summary>
        /// <param name="tabMenu">二级菜单</param>
        /// <param name="subMenus">待追加的子菜单</param>
        private static void AppendSubMenuToParentMenu(BaseTabMenu tabMenu, List<BaseTabMenu> subMenus)
        {
            // Each FTodoList item is inserted at index 0, so with several of them the last one
            // processed ends up first; other items keep their order at the end.
            if (tabMenu == null || subMenus == null || subMenus.Count < 1) return;

            tabMenu.sub_button = tabMenu.sub_button == null ? new List<BaseTabMenu>() : tabMenu.sub_button;

            foreach (var menu in subMenus)
            {
                if (menu.Key.EqualsIgnoreCase("FTodoList"))
                {
                    tabMenu.sub_button.Insert(0, menu);
                }
                else
                {
                    tabMenu.sub_button.Add(menu);
                }
            }
        }

        private static BaseTabMenu GetMoreMenu(LocaleValue moreBtnCaption, string id, string key)
        {
            // A null caption falls back to the localized more text; the button is of type view
            // with an empty sub_button list ready for appends.
            moreBtnCaption = moreBtnCaption ?? new LocaleValue(ResManager.LoadKDString("更多", "002406030037435", SubSystemType.WF));

            BaseTabMenu moreButton = new BaseTabMenu()
            {
                Id = id,
                Key = key,
                Caption = moreBtnCaption,
                Type = "view",
                sub_button = new List<BaseTabMenu>()
            };

            return moreButton;
        }

        /// <summary>
        /// Null entries are skipped and the rest are appended in order to the end of tabMenuList.
        /// </summary>
        private static void AppendFirstLevelMenu(List<BaseTabMenu> appendFirstLevelMenu, List<BaseTabMenu> tabMenuList)
        {
            //附加，添加到菜单的列表中
            if (appendFirstLevelMenu != null && appendFirstLevelMenu.Count > 0)
            {
                foreach (var menu in appendFirstLevelMenu)
                {
                    if (menu == null)
                    {
                        continue;
                    }
                    tabMenuList.Add(menu);
                }
            }
        }



        public static JSONObject CreateBillEntityTable(JSONArray billBody, string widthKey, Dictionary<string, JSONObject> summaryDict)
        {
            // Overload without entry attachments or a file-list provider.
            return CreateBillEntityTable(billBody, widthKey, summaryDict, null, null);
        }

        /// <summary>
        /// Overload without a file-list provider; cells with a FileList still get flagged but
        /// receive an empty fileList.
        /// </summary>
        public static JSONObject CreateBillEntityTable(JSONArray billBody, string widthKey, Dictionary<string, JSONObject> summaryDict, ConcurrentDictionary<string, JSONArray> entityAttachmentDict)
        {
            return CreateBillEntityTable(billBody, widthKey, summaryDict, entityAttachmentDict, null);
        }

            /// <summary>
            /// Converts billBody, a list of rows that are each a list of column objects with Value,
            /// optional _MkValue, Name, Key, Config, EntryId and FileList, into a table JSON with
            /// cols holding headers, rows, an optional fileCellIdx and optional summarys.
            /// </summary>
            public static JSONObject CreateBillEntityTable(JSONArray billBody, string widthKey, Dictionary<string, JSONObject> summaryDict, ConcurrentDictionary<string, JSONArray> entityAttachmentDict,MobileWFProvider wfProvider)
            {
            //汇总行
            JSONArray summaryRows = new JSONArray();
            bool hasSummary = summaryDict != null && summaryDict.Count > 0;

            JSONObject billContent = new JSONObject();
            if (billBody == null || billBody.Count < 0)
            {
                return billContent;
            }

            //表头
            JSONArray heads = new JSONArray();
            //内容
            JSONArray tableCols = new JSONArray();
            //行
            JSONArray tableRow = new JSONArray();
            // Holds the source column index of the last cell found with attachments; the index
            // counts columns that were skipped too.
            int? fileCellIdx = null;

            for (int i = 0; i < billBody.Count; i++)
            {
                JSONArray line = billBody[i] as JSONArray;
                if (line == null)
                {
                    // Entries of billBody that are not arrays are skipped entirely.
                    continue;
                }
                JSONArray tableRowCols = new JSONArray();
                for (int j = 0; j < line.Count; j++)
                {
                    JSONObject col = new JSONObject();
                    JSONObject colObj = line[j] as JSONObject;
                    if (colObj == null)
                    {
                        continue;
                    }
                    // Columns default to width 25. A Config value under widthKey overrides it, a
                    // non-numeric value leaves 0 from TryParse, and any width of 0 or below drops
                    // the column from the row and from the headers.
                    int width = 25;
                    DynamicObject config;
                    colObj.TryGetValue("Config", null, out config);
                    if (config != null && !string.IsNullOrWhiteSpace(widthKey) && config.Contains(widthKey))
                    {
                        int.TryParse(config[widthKey].ToString(), out width);
                    }
                    if (width <= 0)
                    {
                        continue;
                    }
                    string value;
                    colObj.TryGetValue("Value", string.Empty, out value);

                    string mkValue;

                    // A masked value in _MkValue replaces Value when it is found and differs.
                    if (colObj.TryGetValue("_MkValue", string.Empty, out mkValue) && mkValue != value)
                    {
                        value = mkValue;
                    }

                    string name;
                    colObj.TryGetValue("Name", string.Empty, out name);
                    string key;
                    colObj.TryGetValue("Key", string.Empty, out key);

                    // Columns without a Name produce neither a cell nor a header.
                    if (!string.IsNullOrWhiteSpace(name))
                    {
                        JSONObject attachJson = new JSONObject();
                        object entryIdObj;
                        // Attachment details are gathered only for cells carrying an EntryId,
                        // which is copied into the cell as entryId.
                        if (colObj.TryGetValue("EntryId", out entryIdObj))
                        {
                            bool hasAttachment = false;
                            attachJson["entryId"] = entryIdObj;
                            // 将附件加入json。
                            String entryId = Convert.ToString(entryIdObj);
                            JSONArray attachments;
                            // Entry attachments are looked up by the EntryId converted to a
                            // string.
                            if (entityAttachmentDict != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryId) && entityAttachmentDict.TryGetValue(entryId,out attachments))
                            {
                                hasAttachment = true;
                                attachJson["attachments"] = attachments;
                            }
                            object fileListObj;
                            if (colObj.TryGetValue("FileList", out fileListObj))
                            {
                                // FileList must be a List<JSONObject>; other types are ignored.
                                // Without a wfProvider the cell is still flagged as having
                                // attachments but gets an empty fileList.
                                var sourceFileList = fileListObj as List<JSONObject>;
                                if (sourceFileList != null && sourceFileList.Count > 0)
                                {
                                    hasAttachment = true;
                                    Dictionary<string, JSONObject> imageArgDict = new Dictionary<string, JSONObject>();
                                    Dictionary<string, JSONObject> trackArgDict = new Dictionary<string, JSONObject>();
                                    List<JSONObject> fileList = new List<JSONObject>();

                                    if (wfProvider != null)
                                    {
                                            // The image and tracking argument dictionaries are
                                            // local and discarded after the provider fills them.
                                            fileList = wfProvider.GetEntryLineFileList(imageArgDict, trackArgDict, sourceFileList);
                                    }
                                    attachJson["fileList"] = fileList; 
                                }
                            }

                            //如果有附件，则显示附件标志
                            if (hasAttachment)
                            {
                                // The value is wrapped in file markup, so 12 becomes <i
                                // class='file'>12</i>, and the column name is stored as the cell
                                // title.
                                fileCellIdx = j;
                                value = string.Format("<i class='file'>{0}</i>", value);
                                attachJson["title"] = name;
                            }
                        }

                        // Each cell maps the column Name to its value, matching the header's
                        // colKey.
                        attachJson.Put(name, value);
                        //插入数据列
                        tableRowCols.Add(attachJson);

                        //根据配置设置了表格列宽
                        if (i == 0)
                        {
                            // Headers are built only while processing billBody[0], so later rows
                            // are assumed to share its column layout.
                            col.Put("colKey", name);
                            col.Put("colCaption", name);
                            col.Put("colAlign", "left");
                            col.Put("colWidth", width);
                            col.Put("colFieldType", "text");
                            col.Put("colThousands", false);
                            col.Put("fieldKey", key);
                            heads.Add(col);

                            if (hasSummary)
                            {
                                // summaryDict is keyed by the column Key. Summary type is 1 when
                                // the entry has a TypeStr and 0 otherwise; a column with no entry
                                // still gets a summary cell with type 0 and an empty value.
                                int summaryType = 0;
                                string summaryValue = string.Empty;
                                JSONObject billSummary;
                                summaryDict.TryGetValue(key, out billSummary);
                                if (billSummary != null)
                                {
                                    string typeStr;
                                    billSummary.TryGetValue("TypeStr", string.Empty, out typeStr);
                                    summaryType = string.IsNullOrWhiteSpace(typeStr) ? 0 : 1;
                                    billSummary.TryGetValue("Value", "0", out summaryValue);
                                }
                                JSONObject summarycolObj = new JSONObject();
                                summarycolObj.Put("colKey", key);
                                summarycolObj.Put("summaryType", summaryType);
                                summarycolObj.Put("summaryValue", summaryValue);
                                summaryRows.Add(summarycolObj);
                            }
                        }

                    }
                }
                //插入数据列
                if (tableRowCols.Count > 0)
                {
                    // Rows that produced no cells are left out.
                    tableRow.Add(tableRowCols);
                }
            }
            //插入列信息
            tableCols.Add(heads);

            // cols is an array holding a single array of headers.
            billContent.Put("cols", tableCols);
            //插入行信息
            billContent.Put("rows", tableRow);
            if (fileCellIdx.HasValue)
            {
                billContent.Put("fileCellIdx", fileCellIdx.Value);
            }
            if (summaryRows.Count > 0)
            {
                billContent.Put("summarys", summaryRows);
            }

            return billContent;
        }

        /// <summary>
        /// 获取文件的扩展名
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetExtName(string name)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(name))
            {
                return string.Empty;
            }
            // Returns the text from the last dot on, dot included, so report.final.pdf gives .pdf;
            // a name without a dot gives an empty string.
            int idx = name.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);
            string extName = idx < 0 ? string.Empty : name.Substring(idx);
            return extName;
        }

        /// <summary>
        /// 根据行获取附件文件包
        /// </summary>
        /// <param name="view"></param>
        /// <param name="attachmentDict"></param>
        /// <param name="rowObjs"></param>
        /// <param name="rowNumber">取值范围【1，n】</param>
        public static void DownloadAttachmentByRow(IMobileView view, Dictionary<string, JSONObject> attachmentDict, DynamicObjectCollection rowObjs, int rowNumber)
        {
            // Missing view parts or no rows end the call silently.
            if (view == null || view.Model == null || view.BillBusinessInfo == null || rowObjs == null || rowObjs.Count <= 0)
            {
                return;
            }
            // Every row's FId is collected so the wrapper receives the whole attachment list
            // together with the chosen file.
            var fileIds = new List<string>();
            foreach (var thisRow in rowObjs)
            {
                string attFileId = thisRow["FId"].ToString();
                fileIds.Add(attFileId);
            }
            JSONObject jsonObj;
            // rowNumber is 1-based and must match a key written by CreateDocHead; an unknown row
            // does nothing.
            if (!attachmentDict.TryGetValue(rowNumber.ToString(), out jsonObj))
            {
                return;
            }
            string attName;
            if (!jsonObj.TryGetValue("AttName", string.Empty, out attName) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(attName))
            {
                return;
            }
            var extName = GetExtName(attName);
            // Files without an extension are refused with a notice instead of being downloaded.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(extName))
            {
                string opString = ResManager.LoadKDString("无法打开没有后缀名的文件", "002406030032973", SubSystemType.WF);
                view.ShowMessage(opString, Core.DynamicForm.MessageBoxType.Notice);
                return;
            }
            // Row 1 maps to rowObjs[0]; a rowNumber above rowObjs.Count throws an index exception.
            string originalpkId = ((rowObjs[rowNumber - 1])["FId"]).ToString();

            AttachmentWrapper attachmentWrapper = new AttachmentWrapper(view);
            attachmentWrapper.GetAttachment(fileIds,originalpkId);
        }

        public static int CreateDocHead(IMobileView view, string id, string listFormId, Dictionary<string, JSONObject> attachmentDict)
        {
            // Fills the FDocEntity list with one row per named attachment and records each in
            // attachmentDict by 1-based row number. Returns the number of attachment entries the
            // service returned, unnamed ones included, or 0 for a blank id or no data.
            int headCount = 0;
            JSONObject fileInfo;
            //附件对象
            List<MobileFormatCondition> fileFormats = new List<MobileFormatCondition>();

            if (string.IsNullOrWhiteSpace(id))
            {
                return headCount;
            }
            //集成表情形需要从实例详情界面获取附件数据
            if (listFormId.EqualsIgnoreCase("MOB_WFRunningList") || listFormId.EqualsIgnoreCase("MOB_WFCompletedList"))
            {
                // Running and completed lists pass a process-instance id; other lists pass a task
                // id.
                fileInfo = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetAttachmentListByInstId(view.Context, id);
            }
            else
            {
                fileInfo = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetAttachmentList(view.Context, id);
            }
            JSONArray files = fileInfo["Data"] as JSONArray;
            if (files == null)
            {
                return headCount;
            }
            for (int i = 0; i < files.Count; i++)
            {
                JSONObject jsonObj = (JSONObject)files[i];
                // The row count read before adding is the index of the new row, so with 3 existing
                // rows the file goes to index 3 under key "4".
                int rowcount = view.Model.GetEntryRowCount("FDocEntity");
                string name = jsonObj["AttName"] == null ? string.Empty : jsonObj["AttName"].ToString();
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(name))
                {
                    continue;
                }
                view.Model.CreateNewEntryRow("FDocEntity");
                view.Model.SetValue("FId", jsonObj["AttID"], rowcount);
                view.Model.SetValue("FDTitle", name, rowcount);
                view.Model.SetValue("FDValue", jsonObj["AttSize"] + "KB", rowcount);

                var extName = GetExtName(name);
                var rowNumber = rowcount + 1;
                // Existing keys are overwritten, so the dictionary always reflects the latest row
                // at each position.
                attachmentDict[rowNumber.ToString()] = jsonObj;

                // Non-image files get the attachment icon and images get the picture icon in the
                // FImg column.
                if (!AttachmentWrapper.IsImage(extName))
                {
                    MobileFormatCondition fileRowImgformat = new MobileFormatCondition
                    {
                        Key = "FImg",
                        ImageKey = "WFAttachFlag.png",
                        Row = rowNumber
                    };
                    fileFormats.Add(fileRowImgformat);
                }
                else
                {
                    MobileFormatCondition picRowImgformat = new MobileFormatCondition
                    {
                        Key = "FImg",
                        ImageKey = "WFAttachPicFlag.png",
                        Row = rowNumber
                    };
                    fileFormats.Add(picRowImgformat);
                }
            }
            // All row icon formats are applied in one call, then the list is refreshed.
            view.GetControl<MobileListViewControl>("FDocEntity").setFormat(fileFormats);
            view.UpdateView("FDocEntity");
            // The count is taken from the service data, not from the rows actually added.
            headCount = files.Count;

            return headCount;
        }
    }
}
