/*
 * Builds a JSON view of a business bill for mobile workflow approval, starting from an approval
 * assignment id, a process instance id, or a form id and key value. Each GetBillDetailBy... entry
 * point resolves the form id and key value, loads the bill, lets an optional callback alter a
 * copy, and passes it to GetBillDetailByBillData; it then adds caller-specific keys such as
 * KeyValue, approval status or process state. GetBillDetailByBillData loads form metadata and gets
 * the display configuration from GetBillMobileDataConfig, which reads BAS_MobileFormConfig rows
 * through GetMobileFormConfig. It then checks file and field permissions and has BillDetailData
 * render the result. A missing process, bill or mobile configuration is raised as a KDException
 * with a localized message, and separate helpers read the list filter keys and the submit-save
 * flag from the same configuration form.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Model.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.Runtime;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// Static service with no instance state; the only state it touches across calls is the static
    /// NumberFieldRPTakeFormat and LoadBaseDataMetaFunc settings of BillDetailData, which
    /// GetBillDetailByBillData reassigns on every call before it builds a BillDetailData.
    /// </summary>
    internal class XBillDetailService
    {
        /// <summary>
        /// Form id of the mobile configuration form; GetMobileFormConfig,
        /// GetMobileFormSearchFilterConfig and IsSubmitSave all load their rows from it.
        /// </summary>
        private const string SFormConfig = "BAS_MobileFormConfig";
        /// <summary>
        /// Property names read from a loaded configuration row. IsUseMobile gates mobile approval
        /// and FEntryMarkID names the body entity. The entry, multi-entity and ext-op collections
        /// feed the header, body and extra-operation lists built in GetBillMobileDataConfig.
        /// </summary>
        private const string SIsUseMobile = "IsUseMobile";
        private const string SEntryMarkId = "FEntryMarkID";
        private const string SMobileFormConfigEntry = "BAS_MobileFormConfigEntry";
        private const string SMobileMultEntity = "FMobileMultEntity";
        private const string SMobileMultConfigEntity = "FMobileMultConfigEntity";
        private const string SMultEntryKey = "FMultEntryKey";
        private const string SMultEntryFieldKey = "FMultEntryFieldKey";
        private const string SIsHeadField = "IsHeadField";
        private const string SFieldKey = "FFieldKey";
        /// <summary>
        /// Key under which the main body field configs sit in BodyConfigDict; multi-entity entries
        /// share that dictionary, so a multi-entity key equal to this value would replace the main
        /// body map.
        /// </summary>
        private const string SMainBillBodyKey = "FMobileConfigEntity";
        private const string SMobileConfigExtOpKey = "MOBILECONFIGEXTOP";
        /// <summary>
        /// Display-setting columns that are both requested in GetMobileFormConfig and read back
        /// from the loaded row by the width, font and config-item helpers.
        /// </summary>
        private const string FENABLEBILLHEADTITLEWIDTH_KEY = "FENABLEBILLHEADTITLEWIDTH";
        private const string FBILLHEADTITLEWIDTH_KEY = "FBILLHEADTITLEWIDTH";
        private const string FBILLFONTINCREASE_KEY = "FBILLFONTINCREASE";
        /// <summary>
        /// Subsystem tag used for every log entry and KDException raised here.
        /// </summary>
        private const string SUBSYSTEM = "BOS MOBILE";
        private const string FCARDTITLEWIDTHKEY = "FCARDTITLEWIDTH";
        private const string FCARDTEXTALIGNKEY = "FCARDTEXTALIGN";
        private const string FUSESUBMITSAVEKEY = "FUSESUBMITSAVE";

        /// <summary>
        /// Configuration columns are read under their F-prefixed names and written into the JSON
        /// result under the CFG names below, so clients see EnableUpTrack and EnableDownTrack.
        /// </summary>
        private const string FENABLEUPTRACKKEY = "FENABLEUPTRACK";
        private const string FENABLEDOWNTRACKKEY = "FENABLEDOWNTRACK";
        public const string CFGENABLEUPTRACKKEY = "EnableUpTrack";
        public const string CFGENABLEDOWNTRACKKEY = "EnableDownTrack";
        /// <summary>
        /// FForbidStatus is the selector column, and ForbidStatus is the property name
        /// CheckConfigForbidStatusEnable reads from the loaded row.
        /// </summary>
        public const string FFORBIDSTATUSKEY = "FForbidStatus";
        public const string FFORBIDSTATUSORMKEY = "ForbidStatus";

        /// <summary>
        /// JSON key that carries the combined file permission flag computed at the end of
        /// GetBillDetailByBillData.
        /// </summary>
        public const string FILELISTPERMISSIONPASSEDKEY = "FileListPermissionPassed";
        /// <summary>
        /// Function permission item ids checked against the bill key value when file download
        /// permission control is enabled; they are used only as opaque identifiers.
        /// </summary>
        private const string FileDownloadPermItem = "545c2a34761373";
        private const string FileOnlineViewPermItem = "545c2a67761375";

        /// <summary>
        /// Shortest assignment overload: no post-load callback, and the chain ends with
        /// isMobileApproval true.
        /// </summary>
        public static JSONObject GetBillDetailByAssignId(Context ctx, string assignId,
            IDynamicFormView view = null)
        {
            return GetBillDetailByAssignId(ctx, assignId, view, null);
        }

        /// <summary>
        /// Forwards with isMobileApproval true, which makes GetBillMobileDataConfig reject forms
        /// whose IsUseMobile setting is false.
        /// </summary>
        public static JSONObject GetBillDetailByAssignId(Context ctx, string assignId,
            IDynamicFormView view, Action<DynamicObject> afterLoadFormData)
        {
            return GetBillDetailByAssignId(ctx, assignId, view, afterLoadFormData, true);
        }

        /// <summary>
        /// Resolves the bill from the approval assignment, whose ObjectTypeId is the form id and
        /// whose KeyValue is the bill key. The assignment is passed on, so the result also carries
        /// the assignment flags, the assignment result and, when approval items exist, the current
        /// user's status.
        /// </summary>
        public static JSONObject GetBillDetailByAssignId(Context ctx, string assignId,
            IDynamicFormView view, Action<DynamicObject> afterLoadFormData, bool isMobileApproval)
        {
            string sFormId;
            string sKeyValue;
            var assign = AssignmentServiceHelper.GetApprovalAssignByAssignId(ctx, assignId);
            // A missing assignment is reported as a deleted process; the log keeps the assignment
            // id for tracing, while the user sees only the localized message.
            if (assign == null)
            {
                Kingdee.BOS.Log.LoggerWithContext.Info(ctx, SUBSYSTEM,
                    $"XBillDetailService.GetBillDetailByAssignId approvalAssign is null;\r\n assignId: {assignId ?? string.Empty}");
                throw new KDException(SUBSYSTEM,
                    ResManager.LoadKDString("流程已删除，请忽略", "00215573030031887", SubSystemType.WF));
            }

            sFormId = assign.ObjectTypeId;
            sKeyValue = assign.KeyValue;
            // This is the private three-argument loader that returns the bill object, not the
            // public JSON overload of the same name.
            DynamicObject oBillData = GetBillDetail(ctx, sFormId, sKeyValue);
            // The bill can be gone while the assignment remains, which yields the separate
            // bill-deleted message.
            if (oBillData == null)
            {
                Kingdee.BOS.Log.LoggerWithContext.Info(ctx, SUBSYSTEM,
                    $"XBillDetailService.GetBillDetailByAssignId billData is null;\r\n assignId: {assignId ?? string.Empty}, formId: {sFormId ?? string.Empty}, keyValue: {sKeyValue ?? string.Empty}");
                throw new KDException(SUBSYSTEM,
                    ResManager.LoadKDString("单据已删除，请忽略", "00215573030031888", SubSystemType.WF));
            }

            // Runs only after the null check, so the callback never receives a missing bill.
            oBillData = AfterLoadFormData(afterLoadFormData, oBillData);
            JSONObject jsObjDetail = GetBillDetailByBillData(ctx, sFormId, oBillData, assign, view, sKeyValue,
                isMobileApproval);
            // Sets KeyValue after rendering so the caller gets the key the assignment points to.
            jsObjDetail["KeyValue"] = sKeyValue;
            // When ApprovalItems is null, the CurrUserApprovalStatus key is not added at all.
            if (assign.ApprovalItems != null)
            {
                // Matches the item for this assignment whose receiver is the logged-in user. With
                // no match the status is "0"; otherwise the enum status is written as its integer
                // text, so a status with value 2 becomes "2".
                var approvalItem = assign.ApprovalItems.FirstOrDefault(item =>
                    item.ApprovalAssignId == assign.ApprovalAssignId &&
                    item.ReceiverId == ctx.UserId);
                jsObjDetail["CurrUserApprovalStatus"] =
                    approvalItem != null ? Convert.ToInt32(approvalItem.Status).ToString() : "0";
            }

            return jsObjDetail;
        }

        /// <summary>
        /// Returns the loaded object untouched when there is no callback. Otherwise the callback
        /// runs on the result of ObjectUtils.CreateCopy, and that object is the one rendered, so
        /// the callback's changes reach the JSON.
        /// </summary>
        private static DynamicObject AfterLoadFormData(Action<DynamicObject> afterLoadFormData,
            DynamicObject billData)
        {
            if (afterLoadFormData == null)
                return billData;
            var newBillData = (DynamicObject)ObjectUtils.CreateCopy(billData);
            afterLoadFormData.Invoke(newBillData);
            return newBillData;
        }

        /// <summary>
        /// Instance-id overloads mirror the assignment ones: no callback by default, and
        /// isMobileApproval true.
        /// </summary>
        public static JSONObject GetBillDetailByInstId(Context ctx, string instId,
            IDynamicFormView view = null)
        {
            return GetBillDetailByInstId(ctx, instId, view, null);
        }

        public static JSONObject GetBillDetailByInstId(Context ctx, string instId,
            IDynamicFormView view, Action<DynamicObject> afterLoadFormData)
        {
            return GetBillDetailByInstId(ctx, instId, view, afterLoadFormData, true);
        }

        /// <summary>
        /// Resolves the form id and key value from the process instance and renders without an
        /// assignment. Assignment-only keys such as AssignId and AssignResult are therefore absent;
        /// the originator id, KeyValue and process state are added instead.
        /// </summary>
        public static JSONObject GetBillDetailByInstId(Context ctx, string instId,
            IDynamicFormView view, Action<DynamicObject> afterLoadFormData, bool isMobileApproval)
        {
            string sFormId;
            string sKeyValue;
            // Both the ids and the instance status are fetched before the null check; an empty
            // status list leaves ProcInstAssign null.
            ProcManageServiceHelper.GetFormIdAndKeyValue(ctx, instId, out sFormId, out sKeyValue);
            List<ProcInstAssign> ProcInstAssignList =
                ProcManageServiceHelper.GetProcInstStatus(ctx, new string[] { instId });
            ProcInstAssign ProcInstAssign = ProcInstAssignList.FirstOrDefault();
            // A null form id or key value means the instance could not be resolved, and it is
            // reported as a deleted process.
            if (sFormId == null || sKeyValue == null)
            {
                Kingdee.BOS.Log.LoggerWithContext.Info(ctx, SUBSYSTEM,
                    $"XBillDetailService.GetBillDetailByInstId formId or keyValue is null;\r\n instId: {instId ?? string.Empty}, formId: {sFormId ?? string.Empty}, keyValue: {sKeyValue ?? string.Empty}");
                throw new KDException(SUBSYSTEM,
                    ResManager.LoadKDString("流程已删除，请忽略", "00215573030031887", SubSystemType.WF));
            }

            DynamicObject oBillData = GetBillDetail(ctx, sFormId, sKeyValue);
            if (oBillData == null)
            {
                Kingdee.BOS.Log.LoggerWithContext.Info(ctx, SUBSYSTEM,
                    $"XBillDetailService.GetBillDetailByInstId billData is null;\r\n instId: {instId ?? string.Empty}, formId: {sFormId ?? string.Empty}, keyValue: {sKeyValue ?? string.Empty}");
                throw new KDException(SUBSYSTEM,
                    ResManager.LoadKDString("单据已删除，请忽略", "00215573030031888", SubSystemType.WF));
            }

            oBillData = AfterLoadFormData(afterLoadFormData, oBillData);
            JSONObject BillDetailJson =
                GetBillDetailByBillData(ctx, sFormId, oBillData, null, view, sKeyValue, isMobileApproval);
            // A null detail is reported the same way as a missing bill.
            if (BillDetailJson == null)
            {
                Kingdee.BOS.Log.LoggerWithContext.Info(ctx, SUBSYSTEM,
                    $"XBillDetailService.GetBillDetailByInstId billDetail is null;\r\n instId: {instId ?? string.Empty}, formId: {sFormId ?? string.Empty}, keyValue: {sKeyValue ?? string.Empty}");
                throw new KDException(SUBSYSTEM,
                    ResManager.LoadKDString("单据已删除，请忽略", "00215573030031888", SubSystemType.WF));
            }

            // Only the originator id goes into the result; the originator type output is not used.
            MobileServiceHelper.GetProcOriginator(ctx, instId, out long ProcInstOriginatorId,
                out int? ProcInstOriginatorType);
            BillDetailJson["ProcInstOriginatorId"] = ProcInstOriginatorId;
            BillDetailJson["KeyValue"] = sKeyValue;
            // Empty string when no status row came back, otherwise the name of the State value.
            BillDetailJson["ProcInstStatus"] = ProcInstAssign == null ? string.Empty :
                ProcInstAssign.State.ToString();
            return BillDetailJson;
        }

        /// <summary>
        /// Overloads for callers that already know the form id and key value; the defaults match
        /// the other entry points.
        /// </summary>
        public static JSONObject GetBillDetailByFromKeyValue(Context ctx, string formId, string keyValue,
            IDynamicFormView view = null)
        {
            return GetBillDetailByFromKeyValue(ctx, formId, keyValue, view, null);
        }

        public static JSONObject GetBillDetailByFromKeyValue(Context ctx, string formId, string keyValue,
            IDynamicFormView view, Action<DynamicObject> afterLoadFormData)
        {
            return GetBillDetailByFromKeyValue(ctx, formId, keyValue, view, afterLoadFormData, true);
        }

        /// <summary>
        /// Renders a bill directly by form id and key, with no assignment or process instance; only
        /// KeyValue is added to the common detail.
        /// </summary>
        public static JSONObject GetBillDetailByFromKeyValue(Context ctx, string formId, string keyValue,
            IDynamicFormView view, Action<DynamicObject> afterLoadFormData, bool isMobileApproval)
        {
            // Null ids are reported here as a deleted bill, while the instance path reports them
            // as a deleted process.
            if (formId == null || keyValue == null)
            {
                Kingdee.BOS.Log.LoggerWithContext.Info(ctx, SUBSYSTEM,
                    $"XBillDetailService.GetBillDetailByFromKeyValue formId or keyValue is null;\r\n formId: {formId ?? string.Empty}, keyValue: {keyValue ?? string.Empty}");
                throw new KDException(SUBSYSTEM,
                    ResManager.LoadKDString("单据已删除，请忽略", "00215573030031888", SubSystemType.WF));
            }

            DynamicObject oBillData = GetBillDetail(ctx, formId, keyValue);
            if (oBillData == null)
            {
                Kingdee.BOS.Log.LoggerWithContext.Info(ctx, SUBSYSTEM,
                    $"XBillDetailService.GetBillDetailByFromKeyValue billData is null;\r\n formId: {formId ?? string.Empty}, keyValue: {keyValue ?? string.Empty}");
                throw new KDException(SUBSYSTEM,
                    ResManager.LoadKDString("单据已删除，请忽略", "00215573030031888", SubSystemType.WF));
            }

            oBillData = AfterLoadFormData(afterLoadFormData, oBillData);
            JSONObject BillDetailJson =
                GetBillDetailByBillData(ctx, formId, oBillData, null, view, keyValue, isMobileApproval);
            if (BillDetailJson == null)
            {
                Kingdee.BOS.Log.LoggerWithContext.Info(ctx, SUBSYSTEM,
                    $"XBillDetailService.GetBillDetailByFromKeyValue billDetail is null;\r\n formId: {formId ?? string.Empty}, keyValue: {keyValue ?? string.Empty}");
                throw new KDException(SUBSYSTEM,
                    ResManager.LoadKDString("单据已删除，请忽略", "00215573030031888", SubSystemType.WF));
            }

            BillDetailJson["KeyValue"] = keyValue;
            return BillDetailJson;
        }

        /// <summary>
        /// Core renderer shared by all entry points. The mobile config must exist before
        /// permissions are evaluated, and the form model must hold the bill before the file
        /// permission checks and field formatting use it. It throws when no mobile configuration
        /// applies; otherwise it returns the BillDetailData JSON enriched with form, bill,
        /// assignment and display settings.
        /// </summary>
        private static JSONObject GetBillDetailByBillData(Context ctx, string formId,
            DynamicObject billData, ApprovalAssign assign, IDynamicFormView view, string keyValue,
            bool isMobileApproval)
        {
            // This metadata is loaded separately from the load used to read the bill. It feeds the
            // configuration and the main-org and bill-status lookups below.
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(ctx, formId, true);
            BillMobileDataConfig mobileDataConfig =
                GetBillMobileDataConfig(ctx, formId, meta, keyValue, assign, isMobileApproval);
            // A null config comes from null metadata or from no matching configuration row. The
            // message names the form by its display name when metadata is available, or by an
            // empty name otherwise, followed by the form id.
            if (mobileDataConfig == null)
            {
                string name = string.Empty;
                if (meta != null && meta.BusinessInfo != null)
                {
                    Form form = meta.BusinessInfo.GetForm();
                    name = form == null ? string.Empty : form.Name.ToString();
                }

                throw new KDException(SUBSYSTEM,
                    string.Format(
                        ResManager.LoadKDString(
                            "打开失败，{0}[{1}]未在'移动平台单据启用设置'中开启移动审批。请联系系统管理员配置。", "00215573030033443",
                            SubSystemType.WF), name, formId));
            }

            // The field permission check follows the form's own permission-control setting.
            var businessObject = new BusinessObject()
            {
                PermissionControl = mobileDataConfig.Info.GetForm().SupportPermissionControl,
                Id = formId
            };

            // One FieldAuthResult per organization in which the user holds field rights on this
            // form.
            List<FieldAuthResult> allowFieldList =
                PermissionServiceHelper.GetAllowFieldList(ctx, businessObject, FieldInv.Entity);
            // The form model wraps the bill so that the permission checks and GetFieldValueHelper
            // resolve values against it.
            DynamicFormModel formModel = new DynamicFormModel();
            formModel.SetContext(ctx, mobileDataConfig.Info, new ForgaldeRoProvider());
            formModel.DataObject = billData;
            // Both flags start true, so with file permission control switched off no file
            // restriction is applied.
            bool downloadReadable = true;
            bool onlineViewReadable = true;
            var fileDownloadPermEnable =
                Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.EnableFileDownloadPermission(ctx);
            if (fileDownloadPermEnable)
            {
                // Each check takes the first result for the single key value. Only an explicit
                // failed result clears the flag; a null or empty result leaves it true.
                var authResult = formModel.FuncPermissionAuth(
                    new string[] { keyValue },
                    XBillDetailService.FileOnlineViewPermItem, null, false);
                if (authResult != null && authResult.Count > 0)
                {
                    var permitem = authResult.FirstOrDefault();
                    if (permitem != null && !permitem.Passed)
                    {
                        onlineViewReadable = false;
                    }
                }

                authResult = formModel.FuncPermissionAuth(
                    new string[] { keyValue },
                    XBillDetailService.FileDownloadPermItem, null, false);
                if (authResult != null && authResult.Count > 0)
                {
                    var permitem = authResult.FirstOrDefault();
                    if (permitem != null && !permitem.Passed)
                    {
                        downloadReadable = false;
                    }
                }
            }

            // Prefers the field rights of the bill's main business organization. The org id is
            // read from the bill under the org field's property name plus "_Id", so a property
            // named Org gives the key Org_Id.
            List<FieldAuthResult> allowFieldListByMainOrg = null;
            var orgField = meta.BusinessInfo.MainOrgField;
            if (orgField != null)
            {
                var orgPropName = orgField.PropertyName;
                var orgId = (long)billData[orgPropName + "_Id"];
                var allowFieldByMainOrg = allowFieldList.FirstOrDefault(a => a.Org.Id == orgId);
                if (allowFieldByMainOrg != null)
                {
                    allowFieldListByMainOrg = new List<FieldAuthResult>() { allowFieldByMainOrg };
                }
            }

            // Fallback for forms without a main org field, or when no rights entry matched the
            // bill's organization.
            if (allowFieldListByMainOrg == null || allowFieldListByMainOrg.Count < 1)
            {
                allowFieldListByMainOrg = new List<FieldAuthResult>();
                //不使用主业务组织作为权限组织时，把所有组织的权限都放到返回的列表里，做聚合运算
                foreach (var tmp in allowFieldList)
                {
                    allowFieldListByMainOrg.Add(tmp);
                }
            }

            // These are static settings on BillDetailData. They are set before the instance is
            // built and stay in effect until the next call overwrites them.
            BillDetailData.NumberFieldRPTakeFormat = GetNumberFieldRPTakeFormat(ctx);
            BillDetailData.LoadBaseDataMetaFunc = LoadFormMetadata;
            BillDetailData billDetailData = new BillDetailData(formModel, " ", 1, billData, assign, 1, 1,
                allowFieldListByMainOrg, view);
            // The instance also gets its own metadata loader; LoadFormMetadata returns null for a
            // blank form id instead of calling the metadata service.
            billDetailData.LoadFormMetadataFunc = LoadFormMetadata;

            // Per-entry attachment counts are fetched only when files are listed per entry rather
            // than merged into one list.
            if (mobileDataConfig.IsFileMergeDisplay == false)
            {
                mobileDataConfig.EntryAttachmentCountData =
                    Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetBillEntryAttachmentCount(ctx, formId,
                        keyValue);
            }

            // BillDetailData builds the base JSON from the config; the rest of the method appends
            // form, bill, assignment and display keys to it.
            JSONObject jsonObject = billDetailData.ToBillDetailJson(mobileDataConfig);
            jsonObject.Add("FormId", formId);
            jsonObject.Add("FormName", mobileDataConfig.Info.GetForm().Name.ToString());
            // The raw bill object is included alongside the formatted detail.
            jsonObject.Add("BillData", billData);
            if (assign != null)
            {
                jsonObject.Add("AssignId", assign.AssignId);
                jsonObject.Add("IsAllowForward", assign.IsAllowForward);
                jsonObject.Add("IsAllowAddsign", assign.IsAllowAddsign);
                jsonObject.Add("IsAllowPassRound", assign.IsAllowPassRound);
            }

            // BillNo is added only for forms that define a bill number field.
            var billNoField = mobileDataConfig.Info.GetBillNoField();
            if (billNoField != null)
            {
                var billNo = billNoField.DynamicProperty.GetValue<string>(billData);
                jsonObject.Add("BillNo", billNo);
            }

            // Reports "Forwarded" when the assignment has no result yet, the current user
            // forwarded it, and that user is not its consignor. For example, a blank Result with
            // forwarded true and consignor false gives "Forwarded", while a non-blank Result is
            // passed through as it is.
            if (assign != null)
            {
                bool isForwarded =
                    MobileServiceHelper.AssignForwarded(ctx, ctx.UserId, assign.AssignId);
                bool isConsignor =
                    AssignmentServiceHelper.IsConsignorByAssignId(ctx, ctx.UserId, assign.AssignId);
                if (string.IsNullOrWhiteSpace(assign.Result) && isForwarded && !isConsignor)
                {
                    jsonObject.Add("AssignResult", "Forwarded");
                }
                else
                {
                    jsonObject.Add("AssignResult", assign.Result);
                }
            }
            
            // BillStatus holds the display value from GetFieldValueHelper, and BillStatusVal holds
            // the raw stored value as text; both stay empty strings when the form has no bill
            // status field.
            object oBillStatus = string.Empty;
            var dyValue = string.Empty;
            BillStatusField billStatusField = meta.BusinessInfo.GetBillStatusField();
            if (billStatusField != null)
            {
                //处理数据状态
                oBillStatus = GetFieldValueHelper.GetValue(formModel, mobileDataConfig.Info, billStatusField, billData);
                if (billData != null && DynamicObjectUtils.Contains(billData, billStatusField.PropertyName))
                {
                    dyValue = billData[billStatusField.PropertyName].ToString();
                }
            }
            
            jsonObject.Add("BillStatus", oBillStatus);
            jsonObject.Add("BillStatusVal", dyValue);
            // Display settings are set through the indexer; each helper returns an empty string
            // when the config row lacks the key or holds null.
            jsonObject["ExtOpList"] = mobileDataConfig.ExtOpList;
            jsonObject["BillHeadTitleWidth"] = GetBillHeadTitleWidth(mobileDataConfig.MobileFormConfig);
            jsonObject["BillFontIncrease"] = GetBillFontIncrease(mobileDataConfig.MobileFormConfig);
            jsonObject["CardTitltWidth"] =
                GetMobileFormConfigItem(mobileDataConfig.MobileFormConfig, FCARDTITLEWIDTHKEY);
            jsonObject["CardTextAlign"] =
                GetMobileFormConfigItem(mobileDataConfig.MobileFormConfig, FCARDTEXTALIGNKEY);
            jsonObject[CFGENABLEUPTRACKKEY] =
                GetMobileFormConfigItem(mobileDataConfig.MobileFormConfig, FENABLEUPTRACKKEY);
            jsonObject[CFGENABLEDOWNTRACKKEY] =
                GetMobileFormConfigItem(mobileDataConfig.MobileFormConfig, FENABLEDOWNTRACKKEY);
            // With file permission control enabled, the value is the online-view result. With it
            // disabled, both flags are still true, so the value is true.
            jsonObject[FILELISTPERMISSIONPASSEDKEY] = fileDownloadPermEnable ? onlineViewReadable : downloadReadable ? true : onlineViewReadable;
            jsonObject["IsFileMergeDisplay"] = mobileDataConfig.IsFileMergeDisplay;
            return jsonObject;
        }

        /// <summary>
        /// Reads the platform parameter NumberFieldRPTakeFormat with both id arguments 0; a missing
        /// or unconvertible value yields false.
        /// </summary>
        private static bool GetNumberFieldRPTakeFormat(Context ctx)
        {
            bool flag = false;
            object paramter1 =
                SystemParameterServiceHelper.GetParamter(ctx, 0L, 0L, "BOS_PlatformConfig",
                    "NumberFieldRPTakeFormat");
            flag = ObjectUtils.Object2Bool(paramter1, false);
            return flag;
        }

        /// <summary>
        /// Metadata loader handed to BillDetailData. It returns null for a null context, a null or
        /// blank form id, or loaded metadata that is not FormMetadata.
        /// </summary>
        private static FormMetadata LoadFormMetadata(Context ctx, string formId)
        {
            if (ctx == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace((object)formId))
                return null;
            FormMetadata metadata = MetaDataServiceHelper.Load(ctx, formId, true) as FormMetadata;
            return metadata;
        }

        /// <summary>
        /// Returns the head title width only when both the enable flag and the width exist and are
        /// non-null, and the flag text parses as true. For example, enable "True" with width "120"
        /// gives "120", while "False" or an unparsable flag gives an empty string.
        /// </summary>
        private static string GetBillHeadTitleWidth(DynamicObject mobileFormConfig)
        {
            string billHeadTitleWidth = string.Empty;
            if (mobileFormConfig == null ||
                !DynamicObjectUtils.Contains(mobileFormConfig, FENABLEBILLHEADTITLEWIDTH_KEY) ||
                mobileFormConfig[FENABLEBILLHEADTITLEWIDTH_KEY] == null ||
                !DynamicObjectUtils.Contains(mobileFormConfig, FBILLHEADTITLEWIDTH_KEY) ||
                mobileFormConfig[FBILLHEADTITLEWIDTH_KEY] == null)
            {
                return billHeadTitleWidth;
            }

            bool enableWidth;
            bool.TryParse(mobileFormConfig[FENABLEBILLHEADTITLEWIDTH_KEY].ToString(), out enableWidth);
            if (!enableWidth)
            {
                return billHeadTitleWidth;
            }

            billHeadTitleWidth = mobileFormConfig[FBILLHEADTITLEWIDTH_KEY].ToString();
            return billHeadTitleWidth;
        }

        /// <summary>
        /// Returns the font increase setting as text, or an empty string when the key is missing or
        /// its value is null.
        /// </summary>
        private static string GetBillFontIncrease(DynamicObject mobileFormConfig)
        {
            string billFontIncrease = string.Empty;
            if (mobileFormConfig == null ||
                !DynamicObjectUtils.Contains(mobileFormConfig, FBILLFONTINCREASE_KEY) ||
                mobileFormConfig[FBILLFONTINCREASE_KEY] == null)
            {
                return billFontIncrease;
            }

            return mobileFormConfig[FBILLFONTINCREASE_KEY].ToString();
        }

        /// <summary>
        /// Generic reader for one config value as text; defVal, empty by default, covers a null
        /// row, a missing key or a null value.
        /// </summary>
        private static string GetMobileFormConfigItem(DynamicObject mobileFormConfig, string key,
            string defVal = "")
        {
            if (mobileFormConfig == null ||
                !DynamicObjectUtils.Contains(mobileFormConfig, key) ||
                mobileFormConfig[key] == null)
            {
                return defVal;
            }
            return Convert.ToString(mobileFormConfig[key]);
        }

        /// <summary>
        /// Turns the assignment's approval actions into a JSON array of single-entry objects keyed
        /// by action id, with the action name as the value. For example, an action with id "A1"
        /// named "Agree" becomes {"A1":"Agree"}; the order follows ApprovalAction.
        /// </summary>
        public static JSONArray BuildDealList(ApprovalAssign assign)
        {
            JSONArray jsonArray = new JSONArray();
            IEnumerable<JSONObject> jsonObjs =
                assign.ApprovalAction.Select(approval =>
                {
                    var jsonObj = new JSONObject();
                    jsonObj.Add(approval.Id, approval.Name.ToString());
                    return jsonObj;
                });
            jsonArray.AddRange(jsonObjs);
            return jsonArray;
        }

        /// <summary>
        /// Older overloads forward with a null key value and a null assignment, so no
        /// assignment-specific configuration is looked up.
        /// </summary>
        [Obsolete("replace with GetBillMobileDataConfig(Context ctx, string formId, FormMetadata meta, string keyValue, ApprovalAssign assign)")]
        public static BillMobileDataConfig GetBillMobileDataConfig(Context ctx, string formId,
            FormMetadata meta)
        {
            return GetBillMobileDataConfig(ctx, formId, meta, null);
        }

        [Obsolete("replace with GetBillMobileDataConfig(Context ctx, string formId, FormMetadata meta, string keyValue, ApprovalAssign assign)")]
        public static BillMobileDataConfig GetBillMobileDataConfig(Context ctx, string formId,
            FormMetadata meta, string keyValue)
        {
            return GetBillMobileDataConfig(ctx, formId, meta, keyValue, null);
        }

        /// <summary>
        /// Forwards with isMobileApproval true.
        /// </summary>
        public static BillMobileDataConfig GetBillMobileDataConfig(Context ctx, string formId,
            FormMetadata meta, string keyValue, ApprovalAssign assign)
        {
            return GetBillMobileDataConfig(ctx, formId, meta, keyValue, assign, true);
        }

        /// <summary>
        /// Builds the mobile display config for a form: metadata, the matched config row, header
        /// and main body field configs, multi-entity field configs, extra operations, and the
        /// header/body entity mapping. It returns null when metadata or the config row is missing.
        /// It throws when the row is disabled or, for mobile approval, when mobile use is switched
        /// off.
        /// </summary>
        public static BillMobileDataConfig GetBillMobileDataConfig(Context ctx, string formId,
            FormMetadata meta, string keyValue, ApprovalAssign assign, bool isMobileApproval)
        {
            BillMobileDataConfig mobileDataConfig = new BillMobileDataConfig();
            if (meta == null)
            {
                Kingdee.BOS.Log.LoggerWithContext.Debug(ctx, SUBSYSTEM,
                    $"XBillDetailService.GetBillMobileDataConfig meta is null");
                return null;
            }

            mobileDataConfig.Metadata = meta;
            mobileDataConfig.Info = meta.BusinessInfo;

            // Read here so that GetBillDetailByBillData can decide whether to load per-entry
            // attachment counts.
            mobileDataConfig.IsFileMergeDisplay = MobileServiceHelper.IsFileMergeDisplay(ctx);

            // 0 means no assignment-specific config; a positive MobApprovalDetailId from the
            // assignment's activity controls selects one.
            int assignConfigId = 0;
            if (assign != null)
            {
                ElementControlCollection gentryAndOpControlsByAssignId =
                    WorkflowTemplateServiceHelper.GetActivityControlByAssignId(ctx, assign.AssignId);
                if (gentryAndOpControlsByAssignId != null &&
                    gentryAndOpControlsByAssignId.MobApprovalDetailId > 0)
                    assignConfigId = gentryAndOpControlsByAssignId.MobApprovalDetailId;
            }

            DynamicObject mobileFormConfig =
                GetMobileFormConfig(ctx, formId, keyValue, assignConfigId);
            if (mobileFormConfig == null)
            {
                Kingdee.BOS.Log.LoggerWithContext.Debug(ctx, SUBSYSTEM,
                    $"XBillDetailService.GetBillMobileDataConfig MobileFormConfig is null");
                return null;
            }

            // 表单名称
            string fromName = meta.Name == null ? string.Empty : (string)meta.Name;
            // Used only in the error message below, so a null id shows as empty.
            formId = formId ?? string.Empty;

            // A disabled row always fails. IsUseMobile false fails only when isMobileApproval is
            // true, so callers that pass false can use a config with mobile approval switched off.
            if (!CheckConfigForbidStatusEnable(mobileFormConfig) ||
                (isMobileApproval && mobileFormConfig[SIsUseMobile].Equals(false)))
            {
                throw new KDException(SUBSYSTEM,
                    string.Format(ResManager.LoadKDString(
                        "打开失败，{0}[{1}]未启用移动审批。请联系系统管理员，配置业务审批显示设置。", "00215573030031744",
                        SubSystemType.WF), fromName, formId));
            }

            mobileDataConfig.MobileFormConfig = mobileFormConfig;
            // The body entity key; it becomes the header's child entry key and the body config's
            // own key.
            string sEntrymarkId = mobileFormConfig[SEntryMarkId].ToString().Trim();
            //处理表头
            List<string> headerKeys = new List<string>();
            List<string> bodyKeys = new List<string>();
            Dictionary<string, DynamicObject> mainBodyDict = new Dictionary<string, DynamicObject>();
            mobileDataConfig.HeaderConfigDict = new Dictionary<string, DynamicObject>();
            mobileDataConfig.BodyConfigDict =
                new Dictionary<string, Dictionary<string, DynamicObject>>();
            // The main body dictionary is registered before it is filled, so BodyConfigDict holds
            // the main body key even when the config has no body rows.
            mobileDataConfig.BodyConfigDict[SMainBillBodyKey] = mainBodyDict;
            mobileDataConfig.MainBillBodyKey = SMainBillBodyKey;
            mobileDataConfig.ExtOpList = new List<DynamicObject>();

            // Header rows go to HeaderConfigDict and all other rows to the main body dictionary; a
            // missing or non-collection entry property leaves both empty.
            if (mobileFormConfig[SMobileFormConfigEntry] is DynamicObjectCollection
                MobileFormConfigEntryCollection)
            {
                var listEntryCollection = MobileFormConfigEntryCollection.ToList();
                // OrderBy is a stable sort, so rows with equal Seq keep their stored order.
                var tmpDicObjectList = listEntryCollection.OrderBy(objDic => objDic["Seq"]);
                foreach (var tmpDicObject in tmpDicObjectList)
                {
                    // The flag is compared as upper-case text, so a boxed true, whose text is
                    // "True", counts as a header row.
                    if (tmpDicObject[SIsHeadField].ToString().ToUpperInvariant() == "TRUE")
                    {
                        var strHeadFieldKey = tmpDicObject[SFieldKey].ToString();
                        // The first row in Seq order wins for a repeated key, and headerKeys keeps
                        // that first-seen order.
                        if (!mobileDataConfig.HeaderConfigDict.ContainsKey(strHeadFieldKey))
                        {
                            //处理不重复显示相同的键值配置
                            mobileDataConfig.HeaderConfigDict[strHeadFieldKey] = tmpDicObject;
                            headerKeys.Add(strHeadFieldKey);
                        }
                    }
                    else
                    {
                        var strBodyFieldKey = tmpDicObject[SFieldKey].ToString();
                        // Body rows are deduplicated the same way, with the first row in Seq order
                        // winning.
                        if (!mainBodyDict.ContainsKey(strBodyFieldKey))
                        {
                            mainBodyDict[strBodyFieldKey] = tmpDicObject;
                            bodyKeys.Add(strBodyFieldKey);
                        }
                    }
                }
            }

            // Multi-entity rows need an entry key and a collection of field configs; each becomes
            // its own BodyConfigDict entry keyed by that entry key.
            if (DynamicObjectUtils.Contains(mobileFormConfig, SMobileMultEntity))
            {
                if (mobileFormConfig[SMobileMultEntity] is DynamicObjectCollection
                    entityMultiCollection)
                {
                    var tmpEntityLst = entityMultiCollection.ToList();
                    var tmpDicObjectList = tmpEntityLst.OrderBy(objDic => objDic["Seq"]);
                    foreach (var tmpDictObject in tmpDicObjectList)
                    {
                        if (DynamicObjectUtils.Contains(tmpDictObject, SMultEntryKey))
                        {
                            if (tmpDictObject[SMobileMultConfigEntity] is
                                DynamicObjectCollection multConfigEntityCollection)
                            {
                                var multConfigEntityDataList =
                                    multConfigEntityCollection.ToList();
                                var tmpDictObject1List =
                                    multConfigEntityDataList.OrderBy(objDic => objDic["Seq"]);
                                var multEntityKey = tmpDictObject[SMultEntryKey].ToString();
                                var multEntityBodyKeys =
                                    new Dictionary<string, DynamicObject>();
                                // Assigning by key means a later row with the same entry key
                                // replaces an earlier one.
                                mobileDataConfig.BodyConfigDict[multEntityKey] =
                                    multEntityBodyKeys;
                                foreach (var tmpDictObject1 in tmpDictObject1List)
                                {
                                    var multEntityFieldKey =
                                        tmpDictObject1[SMultEntryFieldKey].ToString();
                                    // Dictionary.Add throws ArgumentException when two field rows
                                    // of one entity share a field key, whereas the header and body
                                    // loops skip repeated keys.
                                    multEntityBodyKeys.Add(multEntityFieldKey, tmpDictObject1);
                                }
                            }
                        }
                    }
                }
            }

            // Extra operations without a Seq property are dropped; the rest are kept in Seq order.
            if (DynamicObjectUtils.Contains(mobileFormConfig, SMobileConfigExtOpKey))
            {
                if (mobileFormConfig[SMobileConfigExtOpKey] is DynamicObjectCollection
                    extOpList)
                {
                    var list = extOpList.Where(a =>
                        DynamicObjectUtils.Contains(a, "Seq")).OrderBy(a => a["Seq"]).ToList();
                    foreach (var tmpDictObject in list)
                    {
                        mobileDataConfig.ExtOpList.Add(tmpDictObject);
                    }
                }
            }

            // The header maps to the form's first entity and names the body entity as its child,
            // and the body points back to that first entity as its parent. Both use the
            // deduplicated, Seq-ordered key lists built above.
            MobileEntryConfig headerConfig =
                new MobileEntryConfig(mobileDataConfig.Info.Entrys[0].Key, null, null)
                {
                    FieldKeyList = headerKeys,
                    ChildEntryKey = sEntrymarkId
                };

            MobileEntryConfig bodyConfig = new MobileEntryConfig(sEntrymarkId, null, null)
            {
                ParentEntryKey = mobileDataConfig.Info.Entrys[0].Key,
                FieldKeyList = bodyKeys
            };

            mobileDataConfig.HeaderConfig = headerConfig;
            mobileDataConfig.BodyConfig = bodyConfig;

            return mobileDataConfig;
        }

        /// <summary>检查配置停用状态</summary>
        public static bool CheckConfigForbidStatusEnable(DynamicObject configItem)
        {
            if (configItem == null)
                return false;
            // Returns false for a null row and true when the row has no ForbidStatus property.
            // Otherwise it returns true only when the value equals "A", so "B" gives false.
            return !DynamicObjectUtils.Contains(configItem, FFORBIDSTATUSORMKEY) ||
                   configItem[FFORBIDSTATUSORMKEY].Equals("A");
        }

        /// <summary>
        /// Dispatcher: flag 2 treats id as a process instance id, and any other value, including
        /// the default 1, treats it as an assignment id.
        /// </summary>
        public static JSONObject GetBillDetail(Context ctx, string id, int flag = 1,
            IDynamicFormView view = null)
        {
            return GetBillDetail(ctx, id, flag, view, null);
        }

        public static JSONObject GetBillDetail(Context ctx, string id, int flag,
            IDynamicFormView view, Action<DynamicObject> afterLoadFormData)
        {
            return GetBillDetail(ctx, id, flag, view, afterLoadFormData, true);
        }

        public static JSONObject GetBillDetail(Context ctx, string id, int flag,
            IDynamicFormView view, Action<DynamicObject> afterLoadFormData, bool isMobileApproval)
        {
            JSONObject billDetail = flag == 2
                ? GetBillDetailByInstId(ctx, id, view, afterLoadFormData, isMobileApproval)
                : GetBillDetailByAssignId(ctx, id, view, afterLoadFormData, isMobileApproval);
            return billDetail;
        }

        /// <summary>
        /// Loads the bill by key value. It returns null when the form metadata cannot be loaded,
        /// and otherwise passes on whatever LoadSingle returns.
        /// </summary>
        private static DynamicObject GetBillDetail(Context ctx, string formId, string keyValue)
        {
            FormMetadata meta = MetaDataServiceHelper.Load(ctx, formId, true) as FormMetadata;
            if (meta == null)
                return null;
            DynamicObject dynamicObject = BusinessDataServiceHelper.LoadSingle(ctx, (object)keyValue,
                meta.BusinessInfo.GetDynamicObjectType(), (OperateOption)null);
            return dynamicObject;
        }

        [Obsolete("replace with GetMobileFormConfig(Context ctx, string formId, string keyValue)")]
        public static DynamicObject GetMobileFormConfig(Context ctx, string formId)
        {
            return GetMobileFormConfig(ctx, formId, null);
        }


        /// <summary>
        /// Both shorter overloads end in the full overload with assignConfigId 0, meaning no
        /// assignment-specific configuration.
        /// </summary>
        public static DynamicObject GetMobileFormConfig(Context ctx, string formId, string keyValue)
        {
            return GetMobileFormConfig(ctx, formId, keyValue, 0);
        }

        /// <summary>
        /// Loads every configuration row whose bill type is the form id, with the columns listed
        /// below. BillDetailUtils.GetMobileConfigByBillType then chooses the row for the key value
        /// and assignConfigId. Quotes in the form id are doubled before it goes into the filter.
        /// </summary>
        public static DynamicObject GetMobileFormConfig(Context ctx, string formId, string keyValue,
            int assignConfigId)
        {
            OQLFilter oqlFilter = new OQLFilter();
            oqlFilter.Add(new OQLFilterHeadEntityItem()
            {
                EntityKey = "BillHead", FilterString = "FBILLType='" + EscapeFilterValue(formId) + "'"
            });
            // Column list requested for each config row; it includes the entry, multi-entity,
            // ext-op, forbid-status and display columns that GetBillMobileDataConfig and the JSON
            // helpers read.
            List<SelectorItemInfo> lstItem = new List<SelectorItemInfo>()
            {
                new SelectorItemInfo("FBillType"),
                new SelectorItemInfo("FIsUseMobile"),
                new SelectorItemInfo("FShowDefaultItem"),
                new SelectorItemInfo("FShowCount"),
                new SelectorItemInfo("FQuickSubmit"),
                new SelectorItemInfo("FQuickSubmitCount"),
                new SelectorItemInfo(SEntryMarkId),
                new SelectorItemInfo(SFieldKey),
                new SelectorItemInfo("FIsHeadField"),
                new SelectorItemInfo("FSeq"),
                new SelectorItemInfo("FHeadKeyField"),
                new SelectorItemInfo("FHighlight"),
                new SelectorItemInfo("FFlowWayExpand"),
                new SelectorItemInfo("FMultEntryName"),
                new SelectorItemInfo(SMultEntryKey),
                new SelectorItemInfo(SMultEntryFieldKey),
                new SelectorItemInfo("FEnableMultEntry"),
                new SelectorItemInfo("FListViewTotalSet"),
                new SelectorItemInfo("FListViewColWidthPer"),
                new SelectorItemInfo("FDetailsDisplay"),
                new SelectorItemInfo("FDetailLineNum"),
                new SelectorItemInfo("FMustEntryExpand"),
                new SelectorItemInfo("FAttachmentExpand"),
                new SelectorItemInfo("FFlowWayExpand"),
                new SelectorItemInfo("FMultEntryTotalSet"),
                new SelectorItemInfo("FMultEntryColWidthPer"),
                new SelectorItemInfo("FExtOPName"),
                new SelectorItemInfo("FExtOPObjectTypeID"),
                new SelectorItemInfo("FEnableTempLate"),
                new SelectorItemInfo("FEnablePrint"),
                new SelectorItemInfo("FEnablePrintTempLate"),
                new SelectorItemInfo("FPrintType"),
                new SelectorItemInfo("FBILLTYPEID"),
                new SelectorItemInfo("FTEMPLATECONFIGID"),
                new SelectorItemInfo("FEXTOPVISIBILITY"),
                new SelectorItemInfo("FEXTOPAREA"),
                new SelectorItemInfo(FBILLHEADTITLEWIDTH_KEY),
                new SelectorItemInfo(FENABLEBILLHEADTITLEWIDTH_KEY),
                new SelectorItemInfo(FBILLFONTINCREASE_KEY),
                new SelectorItemInfo("FENTRYSDISPLAYSTYLE"),
                new SelectorItemInfo(FCARDTITLEWIDTHKEY),
                new SelectorItemInfo(FCARDTEXTALIGNKEY),
                new SelectorItemInfo(FENABLEUPTRACKKEY),
                new SelectorItemInfo(FENABLEDOWNTRACKKEY),
                new SelectorItemInfo(FFORBIDSTATUSKEY),
            };
            DynamicObject[] objs = BusinessDataServiceHelper.Load(ctx, SFormConfig, lstItem, oqlFilter);
            DynamicObject dyData = BillDetailUtils.GetMobileConfigByBillType(ctx, formId, keyValue, objs,
                assignConfigId);
            return dyData;
        }

        /// <summary>获取查询列表筛选条件的配置字段</summary>
        /// <remarks>在动态列表设置的用来筛选的栏位键</remarks>
        public static IList<string> GetMobileFormSearchFilterConfig(Context ctx, string formId)
        {
            // Combines three filters: bill type equal to the form id, FFORMID
            // 'BAS_MobileFormConfig', and FEnableFilter '1'. Only the first matching row is used.
            // Returns null when no row matches or that row lacks a BAS_MOBILECONFIGFILTER
            // collection; otherwise returns the FFilterFieldKey values as text, skipping entries
            // without that property.
            OQLFilter oqlFilter = new OQLFilter();
            oqlFilter.Add(new OQLFilterHeadEntityItem()
            {
                EntityKey = "BillHead", FilterString = string.Format("FBILLType='{0}'", EscapeFilterValue(formId))
            });
            oqlFilter.Add(new OQLFilterHeadEntityItem()
            {
                EntityKey = "BillHead", FilterString = "FFORMID='BAS_MobileFormConfig'"
            });
            oqlFilter.Add(new OQLFilterHeadEntityItem()
            {
                EntityKey = "BillHead", FilterString = "FEnableFilter='1'"
            });

            List<SelectorItemInfo> lstItem = new List<SelectorItemInfo>()
            {
                new SelectorItemInfo("FFilterFieldKey")
            };
            DynamicObject[] objs = BusinessDataServiceHelper.Load(ctx, SFormConfig, lstItem, oqlFilter);
            if (objs == null || objs.Length < 1)
                return null;
            var dyData = objs.FirstOrDefault();
            if (dyData == null || !DynamicObjectUtils.Contains(dyData, "BAS_MOBILECONFIGFILTER"))
            {
                return null;
            }

            if (!(dyData["BAS_MOBILECONFIGFILTER"] is DynamicObjectCollection objsFilterKey))
            {
                return null;
            }

            var filterFieldKys = objsFilterKey
                .Where(a => DynamicObjectUtils.Contains(a, "FFilterFieldKey"))
                .Select(a => Convert.ToString(a["FFilterFieldKey"])).ToList();
            return filterFieldKys;
        }

        /// <summary>是否选中保存按钮作为提交按钮</summary>
        public static bool IsSubmitSave(Context ctx, string formId)
        {
            // Returns false when no config row matches; otherwise returns true only when the first
            // row's FUSESUBMITSAVE value equals a boxed true.
            OQLFilter oqlFilter = new OQLFilter();
            oqlFilter.Add(new OQLFilterHeadEntityItem()
            {
                EntityKey = "BillHead",
                FilterString = string.Format("FBILLType='{0}' AND FFormId = 'BAS_MobileFormConfig'",
                    EscapeFilterValue(formId))
            });
            List<SelectorItemInfo> lstItem = new List<SelectorItemInfo>()
            {
                new SelectorItemInfo(FUSESUBMITSAVEKEY)
            };
            DynamicObject[] objs = BusinessDataServiceHelper.Load(ctx, SFormConfig, lstItem, oqlFilter);
            if (objs == null || objs.Length < 1)
                return false;
            var objData = objs[0];
            return objData[FUSESUBMITSAVEKEY].Equals(true);
        }

        /// <summary>
        /// Doubles single quotes so that a form id containing a quote stays one string literal
        /// inside the filter, so a'b becomes a''b; null becomes an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
