/*
 * Runs a cost workbench page in the HTML5 client: it resolves a workbench scheme, fixes the
 * accounting system, organization and policy, lists the scheme's check items as guide steps, and
 * runs an asynchronous verification whose progress it polls. After binding, LoadDefaultData picks
 * a filter from the next-entry scheme, the saved default scheme or the filter dialog, then
 * BindData calls BindHeadData, BindEntryData, SetData and SetControlStyle in turn and finally
 * starts RunCheckByAsynch. OnQueryProgressValue reads the cached engine result and passes it to
 * RenderCheckProject until the task finishes. Steps share the key "checkItemId_SEQ" across
 * busInfoDic, statusDic and billResultDic. The isChecking and haveActivityForm flags block user
 * actions while a check or child dialog is open, and netCtrl holds a network lock that is
 * committed on close or on rebind.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.InitImplementation;
using Kingdee.BOS.Business.PlugIn.InitImplementation;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Model.CommonFilter;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.Core.MFG.Common;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.Workbench {
    /// <summary>
    /// Extends the init-guide workbench plug-in, so each check item becomes a guide step and the
    /// base class draws the step control; every open, click and polling event below works on the
    /// same per-page fields.
    /// </summary>
    [Description("成本工作台Html5端")]
    public class WorkbenchViewEditH5 : KDInitGuideWorkbenchPlugin {

        /// <summary>
        /// Accounting period id from GetAcctgID for the bound system, org, policy, year and period;
        /// while it is zero, BindEntryData returns at once and the result-bill query has nothing to
        /// match.
        /// </summary>
        private long acctgId;
        /// <summary>
        /// Id of the resolved workbench scheme; it selects the check settings and the stored result
        /// bill, and forms half of the network-control target id.
        /// </summary>
        private long workbenchSchemeId;
        /// <summary>
        /// Scheme name, used as the filter dialog caption, in the no-permission message and as the
        /// network-control object name.
        /// </summary>
        private string workbenchSchemeName;
        /// <summary>
        /// Scheme description, shown as the text of the F_fin_Label control.
        /// </summary>
        private string workbenchSchemeDesc;
        /// <summary>
        /// Captured in OnInitializeService; GetSchemeData and OpenFilterByNextEntryScheme need it,
        /// so they only work once the service has been initialized.
        /// </summary>
        private IResourceServiceProvider serviceProvider;
        /// <summary>
        /// Custom filter object last passed to BindHeadData; ShowFilter hands it to the filter
        /// dialog as its default, so it is null before the first bind.
        /// </summary>
        private DynamicObject dy;
        /// <summary>
        /// Accounting organization id taken from the header; it picks the org-specific check
        /// setting and is the org the permission checks look for.
        /// </summary>
        private long orgId;

        /// <summary>
        /// Header context rebuilt by each BindHeadData; every open method and the check run read
        /// ids, names and the period from it, so it must be bound before any step is clicked.
        /// </summary>
        private OutStockAcctgParameters outacctg;
        /// <summary>
        /// Show type for the business forms opened from steps; SendMessageToOpener switches it to
        /// MainNewTabPage when the page was launched through StartAppArgs.
        /// </summary>
        private ShowType showTypeDefault = ShowType.NewTabPage;

        /// <summary>
        /// Guide steps in SEQ order; built by a full BindEntryData and updated in place by the
        /// reload path.
        /// </summary>
        private List<InitGuideWorkbenchStepInfo> initGuideWorkbenchInfo;
        /// <summary>
        /// Step key to check-setting entry row, used to open the business object and to resolve
        /// titles and form ids.
        /// </summary>
        private Dictionary<string, DynamicObject> busInfoDic;
        /// <summary>
        /// Step key to the last known completion status; the step button and the open methods
        /// choose their behaviour from it.
        /// </summary>
        private Dictionary<string, WorkbenchStatus> statusDic;
        /// <summary>
        /// Step key to the result sub-entries; a null value marks a step whose result has no bill
        /// rows, which clickStudyTimeLink treats as a cue for the automation log.
        /// </summary>
        private Dictionary<string, DynamicObjectCollection> billResultDic;

        /// <summary>
        /// 是否有子页面打开
        /// </summary>
        private bool haveActivityForm = false;

        /// <summary>
        /// 是否可以操作
        /// </summary>
        private bool onlyView = false;
        /// <summary>
        /// Message shown when a view-only user clicks a step button; it holds either the permission
        /// message or the network-control failure text.
        /// </summary>
        private string onlyViewMsg;

        /// <summary>
        /// Network-control handle for the current scheme and dimension; committed in BeforeClosed
        /// and before a new lock is taken.
        /// </summary>
        private NetworkCtrlResult netCtrl = null;

        /// <summary>
        /// Whether the check runs in automated mode, read from the open parameters; it is passed to
        /// the engine and gates the automation log.
        /// </summary>
        private bool autoMate;
        /// <summary>
        /// Result entries of the last finished check, kept for ShowAutoMateLog.
        /// </summary>
        private DynamicObjectCollection autoMateResult;

        /// <summary>
        /// Verification task id; it is seeded from the stored result bill's COMPUTEID, replaced by
        /// ExecuteWorkbenchPrepare and used as the cache key suffix when polling.
        /// </summary>
        private string taskId = "";
        /// <summary>
        /// True from RunCheckByAsynch until polling ends; while set, buttons other than
        /// FLOOKRESULT, F7 selection and navigation actions are ignored.
        /// </summary>
        private bool isChecking = false;
        /// <summary>
        /// Guard that makes RenderCheckProject and the final polling branch do nothing once set; it
        /// is reset to false whenever a check starts.
        /// </summary>
        private bool executeState = false;
        /// <summary>
        /// Chosen render mode for the running check: true rebuilds all steps from the result, false
        /// updates steps one by one.
        /// </summary>
        private bool reload;
        /// <summary>
        /// Count of completed steps from the latest render; BindEntryData turns it into a
        /// percentage and polling reports it as the progress value.
        /// </summary>
        private int compCount = 0;

        /// <summary>
        /// Checks the license for view-only use before opening, then refuses the Silverlight client
        /// with a localized message because this page only supports HTML5 and the desktop client.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e) {
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
            if (e.Context.ClientType == ClientType.Silverlight) {
                string cancelMessage = ResManager.LoadKDString("当前功能不支持Silverlight,请使用Html5端或客户端!", "0034861000022198", SubSystemType.FIN);
                e.CancelMessage = cancelMessage;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Keeps the service provider so the filter-scheme helpers can be called later.
        /// </summary>
        public override void OnInitializeService(InitializeServiceEventArgs e) {
            base.OnInitializeService(e);
            this.serviceProvider = e.ServiceProvider;
        }

        /// <summary>
        /// Loads with the user's current organization and default useNext, so a filter from the
        /// next-entry scheme wins if one exists.
        /// </summary>
        public override void AfterBindData(EventArgs e) {
            LoadDefaultData(this.Context.CurrentOrganizationInfo.ID);
        }

        /// <summary>
        /// Keys are compared in upper case, so the configured key casing does not matter; during a
        /// check every button is cancelled except the result-log button.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e) {
            if (this.isChecking && e.Key.ToUpperInvariant() != "FLOOKRESULT") {
                e.Cancel = true;
                return;
            }
            if (e.Key.ToUpperInvariant() == "FMODEFILTER") {
                ShowFilter();
            }
            if (e.Key.ToUpperInvariant() == "FLOOKRESULT") {
                ShowAutoMateLog(true);
            }
        }

        /// <summary>
        /// Changing the organization reloads with useNext false so the page follows the chosen org
        /// instead of reapplying the next-entry filter; clearing the field to zero does nothing.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e) {
            base.DataChanged(e);
            if (e.Field.Key == "FOrgId" && Convert.ToInt64(e.NewValue) != 0) {
                LoadDefaultData(Convert.ToInt64(e.NewValue), false);
            }
        }

        /// <summary>
        /// F7 lookups are blocked while a check is running; the org lookup is limited to accounting
        /// orgs of the default account system.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e) {
            base.BeforeF7Select(e);
            if (isChecking) {
                e.Cancel = true;
                return;
            }
            if (e.FieldKey == "FOrgId") {
                long acctSysID = CommonServiceHelper.GetDefaultAccountSystemID(Context);
                e.ListFilterParameter.Filter = CommonBusinessUtils.GetAcctOrgFilter(Context, this.View, acctSysID, true);
            }
        }

        /// <summary>
        /// The network lock is released only when closing actually proceeds, so a cancelled close
        /// keeps the page's lock.
        /// </summary>
        public override void BeforeClosed(BeforeClosedEventArgs e) {
            base.BeforeClosed(e);
            if (!e.Cancel && null != netCtrl) {
                NetworkCtrlServiceHelper.CommitNetCtrl(this.Context, netCtrl);
            }
        }

        /// <summary>
        /// Resolves the scheme, then finds a usable system, main org and policy for the given org
        /// and binds them, falling back to the filter dialog whenever one of them is missing;
        /// useNext lets a saved next-entry filter short-circuit the default path.
        /// </summary>
        public void LoadDefaultData(long orgId, bool useNext = true) {
            DynamicObject defSchemeValue = GetDefautSchemeId();
            if (defSchemeValue != null) {
                this.workbenchSchemeId = Convert.ToInt64(defSchemeValue["Id"]);
                this.workbenchSchemeName = Convert.ToString(defSchemeValue["Name"]);
                this.workbenchSchemeDesc = Convert.ToString(defSchemeValue["Description"]);
                // When the next-entry scheme supplies a filter it has already been bound and a
                // check started, so the default path is skipped.
                if (useNext && OpenFilterByNextEntryScheme()) {
                    return;
                }

                // The default filter scheme gives a CustomFilter object whose system, org and
                // policy fields are overwritten below before binding.
                FilterParameter filterParameter = this.GetSchemeData();
                DynamicObject customFilter = filterParameter.CustomFilter;
                // Any of the three ids being zero means the defaults cannot be derived, so the
                // user picks them in the filter dialog instead.
                long mainOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(Context, orgId);
                long acctSysID = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
                long acctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, mainOrgId, acctSysID);
                if (mainOrgId == 0 || acctSysID == 0 || acctPolicyId == 0) {
                    ShowFilter();
                    return;
                }
                // Only policies that have finished initialization for the HS subsystem can be
                // used; with none, the user must choose in the filter dialog.
                DynamicObjectCollection policyColl = CommonServiceHelper.GetEndInitedPolicy(Context, acctSysID, mainOrgId, "HS");
                if (policyColl == null || policyColl.Count == 0) {
                    ShowFilter();
                    return;
                }
                // If the default policy is not among the initialized ones, the first initialized
                // policy is used; for example a default of 7 with initialized policies 3 and 5
                // binds policy 3.
                DynamicObject model = policyColl.FirstOrDefault(i => { return Convert.ToInt64(i["FAcctPolicyID"]) == acctPolicyId; });
                if (model == null) {
                    acctPolicyId = Convert.ToInt64(policyColl[0]["FAcctPolicyID"]);
                }

                // Metadata types are loaded so the system, org and policy can be read as full
                // objects, because BindHeadData reads their NAME fields and not just the ids.
                FormMetadata formMetadata_System = (FormMetadata)MetaDataServiceHelper.Load(Context, "Org_AccountSystem");
                DynamicObjectType type_System = formMetadata_System.BusinessInfo.GetDynamicObjectType();
                FormMetadata formMetadata_Org = (FormMetadata)MetaDataServiceHelper.Load(Context, "ORG_Organizations");
                DynamicObjectType type_Org = formMetadata_Org.BusinessInfo.GetDynamicObjectType();
                FormMetadata formMetadata_AcctPolicy = (FormMetadata)MetaDataServiceHelper.Load(Context, "BD_ACCTPOLICY");
                DynamicObjectType type_AcctPolicy = formMetadata_AcctPolicy.BusinessInfo.GetDynamicObjectType();

                DynamicObject dy_System = BusinessDataServiceHelper.LoadSingle(Context, acctSysID, type_System);
                DynamicObject dy_Org = BusinessDataServiceHelper.LoadSingle(Context, mainOrgId, type_Org);
                DynamicObject dy_AcctPolicy = BusinessDataServiceHelper.LoadSingle(Context, acctPolicyId, type_AcctPolicy);

                // Each reference is written both as its _Id value and as its object, matching how
                // BindHeadData reads ACCTGSYSTEMID_Id and the ACCTGSYSTEMID object.
                customFilter["AcctgSystemId_Id"] = acctSysID;
                customFilter["AcctgSystemId"] = dy_System;
                customFilter["ACCTGORGID_Id"] = mainOrgId;
                customFilter["ACCTGORGID"] = dy_Org;
                customFilter["ACCTPOLICYID_Id"] = acctPolicyId;
                customFilter["ACCTPOLICYID"] = dy_AcctPolicy;
                // Binding with checkData true fills the header and steps and then starts a
                // verification run.
                this.BindData(customFilter, true);
                // Tells the launching page which page the workbench is running in, when it was
                // opened through an app home page.
                this.SendMessageToOpener("WorkbenchViewEditH5");
            } else {
                // No scheme matched the configured number, so nothing is bound and an error
                // explains that the scheme or menu parameters are missing.
                this.View.ShowErrMessage(ResManager.LoadKDString("工作台方案未设置或者菜单发布参数未设置，请先设置对应方案和参数！", "0034861000023080", SubSystemType.FIN));
            }

        }

        /// <summary>
        /// Posts a sendMessageToWBOpener client action carrying the opener page id from the launch
        /// arguments, this page's id and the network-control handle; it does nothing when the page
        /// was not opened with StartAppArgs.
        /// </summary>
        private void SendMessageToOpener(string strActionName) {
            Kingdee.BOS.Authentication.StartAppHomePageArgs startAppHomePageArgs = this.View.OpenParameter.GetCustomParameter("StartAppArgs") as Kingdee.BOS.Authentication.StartAppHomePageArgs;
            if (startAppHomePageArgs == null) {
                return;
            }
            JSONObject customArgs = JSONObject.Parse(startAppHomePageArgs.CustomArgs);
            string openerPageId = customArgs.GetString("openerPageId");
            JSONObject putData = new JSONObject();
            putData["callbackActionName"] = strActionName;
            putData["callbackParams"] = this.netCtrl;
            JSONObject message = new JSONObject();
            message["pageid"] = openerPageId;
            message["innnerTargetPageId"] = this.View.PageId;
            message["putdata"] = putData;
            JSONArray actionParams = new JSONArray();
            actionParams.Add(message);
            this.View.AddAction("sendMessageToWBOpener", actionParams);
            // Once launched from an app home page, later business forms open as main new tabs
            // instead of tabs inside this page.
            this.showTypeDefault = ShowType.MainNewTabPage;
        }

        /// <summary>
        /// With checkData true it binds the header, adopts the stored task id, rebuilds and renders
        /// the steps and starts a check; with false it only rebuilds and renders the steps from the
        /// current header.
        /// </summary>
        private void BindData(DynamicObject param, bool checkData) {
            if (checkData) {
                this.BindHeadData(param);
                DynamicObject[] results = this.LoadCheckResultBill();
                if (results != null && results.Length > 0) {
                    // A blank COMPUTEID becomes a single space, so taskId is never reset to empty
                    // once a stored result bill exists; the id is passed back to
                    // ExecuteWorkbenchPrepare.
                    this.taskId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(results[0]["COMPUTEID"]) ? " " : results[0]["COMPUTEID"].ToString();
                }
                this.BindEntryData();
                this.SetData();
                this.SetControlStyle();
                this.RunCheckByAsynch();
                return;
            }
            this.BindEntryData();
            this.SetData();
            this.SetControlStyle();
        }

        /// <summary>
        /// Reads the scheme number and automation flag from either the plain custom parameters or
        /// the JSON CustomArgs of StartAppArgs, then loads the first approved, in-use scheme with
        /// that number from cache, or returns null.
        /// </summary>
        private DynamicObject GetDefautSchemeId() {
            object para = this.View.OpenParameter.GetCustomParameter("StartAppArgs");
            string schemeNumber = string.Empty;
            if (para == null) {
                schemeNumber = this.View.OpenParameter.GetCustomParameter<string>("SCHEMENUMBER", null);
                this.autoMate = this.View.OpenParameter.GetCustomParameter<bool>("AUTOMATE", false);
            } else {
                Kingdee.BOS.Authentication.StartAppHomePageArgs startAppHomePageArgs = para as Kingdee.BOS.Authentication.StartAppHomePageArgs;
                JSONObject jSONObject = JSONObject.Parse(startAppHomePageArgs.CustomArgs);
                schemeNumber = jSONObject.GetString("SCHEMENUMBER");
                // Convert.ToBoolean gives false for a missing value and accepts only true or false
                // text in any casing; other text throws a FormatException.
                this.autoMate = Convert.ToBoolean(jSONObject.GetString("AUTOMATE"));
            }
            QueryBuilderParemeter paremeter = new QueryBuilderParemeter();
            paremeter.FormId = "HS_WorkbenchScheme";
            // Single quotes in the number are doubled so the value stays one SQL string literal
            // inside the filter clause.
            paremeter.FilterClauseWihtKey = string.Format(" FNUMBER = '{0}' ", (schemeNumber ?? string.Empty).Replace("'", "''"));
            paremeter.IsShowApproved = true;
            paremeter.IsShowUsed = true;
            FormMetadata formMetadata = MetaDataServiceHelper.Load(Context, "HS_WorkbenchScheme") as FormMetadata;
            DynamicObject[] declSchemeData = BusinessDataServiceHelper.LoadFromCache(Context, formMetadata.BusinessInfo.GetDynamicObjectType(), paremeter);
            if (declSchemeData != null && declSchemeData.Length > 0) {
                return declSchemeData[0];
            }
            return null;
        }

        /// <summary>
        /// Builds outacctg from the custom filter: names and ids, current year and period with
        /// their dates, the accounting period id and dimension, and the sub-org list; it then
        /// labels the page and decides between edit and view-only mode.
        /// </summary>
        private void BindHeadData(DynamicObject param) {
            this.outacctg = new OutStockAcctgParameters();
            this.dy = param;
            // The reference fields are cast to DynamicObject to read NAME, so the filter must
            // carry the loaded objects, as LoadDefaultData and the filter dialog provide.
            this.outacctg.AcctgSys = new NumberNameId {
                Id = this.dy.GetValue<long>("ACCTGSYSTEMID_Id", 0),
                Name = Convert.ToString((this.dy["ACCTGSYSTEMID"] as DynamicObject)["NAME"])
            };
            this.outacctg.AcctgOrg = new NumberNameId {
                Id = this.dy.GetValue<long>("ACCTGORGID_Id", 0),
                Name = Convert.ToString((this.dy["ACCTGORGID"] as DynamicObject)["NAME"])
            };
            this.outacctg.AcctPolicy = new NumberNameId {
                Id = this.dy.GetValue<long>("ACCTPOLICYID_Id", 0),
                Name = Convert.ToString((this.dy["ACCTPOLICYID"] as DynamicObject)["NAME"])
            };
            // 会计年期信息
            int curYear;
            int curPeriod;
            // Current year and period come from the system, org and policy; every later value in
            // the header derives from these two numbers.
            CommonBusinessUtils.GetSystemCurYearPeriod(base.Context, this.outacctg.AcctgSys.Id, this.outacctg.AcctgOrg.Id, this.outacctg.AcctPolicy.Id, out curYear, out curPeriod);
            this.outacctg.YearPeriodInfo = new YearPeriod {
                Year = curYear,
                Period = curPeriod
            };
            this.outacctg.SubOrgDetail = CommonServiceHelper.GetOrgIdsdByAccountOrgId(base.Context, this.outacctg.AcctgSys.Id, this.outacctg.AcctgOrg.Id);
            // The period's start and end dates come back as nullable values and are unwrapped with
            // Value, so the policy must define dates for the current period.
            var dateTuple = CommonServiceHelper.GetPeriodDateByAcctPolicy(base.Context, this.outacctg.AcctPolicy.Id, curYear, curPeriod);
            this.outacctg.YearPeriodInfo.StartDate = dateTuple.Item1.Value;
            this.outacctg.YearPeriodInfo.EndDate = dateTuple.Item2.Value;
            // The same accounting period id is kept in both the field and the header so the
            // result-bill query and the engine agree on it.
            this.acctgId = this.outacctg.AcctgId = CommonServiceHelper.GetAcctgID(base.Context, this.outacctg.AcctgSys.Id, this.outacctg.AcctgOrg.Id, this.outacctg.AcctPolicy.Id, curYear, curPeriod);

            // 辅助核算维度类型
            this.outacctg.DimensionId = CommonServiceHelper.GetDimensionIDByAcctPolicy(base.Context, this.outacctg.AcctgSys.Id, this.outacctg.AcctgOrg.Id,
                                            this.outacctg.AcctPolicy.Id);

            // The accounting org id from the header becomes the org used by check-setting
            // selection and permission checks.
            this.orgId = outacctg.AcctgOrg.Id;

            // Builds the header text, for example system, org, policy and a period such as
            // "2024年3期" rendered through the localized pattern.
            string yearPeriodStr = string.Format(ResManager.LoadKDString("{0}年{1}期", "003043000009758", SubSystemType.FIN), this.outacctg.YearPeriodInfo.Year, this.outacctg.YearPeriodInfo.Period);
            string fLabelValue = string.Format(ResManager.LoadKDString("核算体系【{0}】,核算组织【{1}】,会计政策【{2}】,当前期间【{3}】", "0034861000023081", SubSystemType.FIN), this.outacctg.AcctgSys.Name, this.outacctg.AcctgOrg.Name, outacctg.AcctPolicy.Name, yearPeriodStr);
            this.View.GetControl("F_fin_Label").Text = this.workbenchSchemeDesc;
            this.View.GetControl("F_fin_Label1").Text = fLabelValue;
            // The org field in the model is set directly to the bound org and its control
            // refreshed so the picker matches the header.
            this.View.Model.DataObject["FOrgId_ID"] = this.outacctg.AcctgOrg.Id;
            this.View.Model.DataObject["FOrgId"] = dy["ACCTGORGID"];
            this.View.UpdateView("FORGID");
            // View-only unless the user holds the listed permission item on this form for the
            // bound accounting org.
            this.onlyView = !BaseFunction.IsAuthorizePermission(this.Context, View.OpenParameter.SubSystemId, "HS_WorkbenchViewH5", "f323992d896745fbaab4a2717c79ce2e", this.outacctg.AcctgOrg.Id);
            if (this.onlyView) {
                this.onlyViewMsg = string.Format(ResManager.LoadKDString("当前用户没有{0}的修改权限！", "0034861000023298", SubSystemType.FIN), this.workbenchSchemeName);
            } else {
                // Only a permitted user tries to take the network lock; if another session holds
                // it the page falls back to view-only with that session's message.
                this.onlyView = !this.StartNetWorkControl();
            }

            // View-only mode appends a view suffix to the caption; edit mode restores the plain
            // caption only when the title differs, which undoes a suffix left by an earlier bind.
            if (this.onlyView) {
                // 只读
                string caption = BillExtension.GetCustomParameter<string>(this.View.OpenParameter, "Caption", string.Empty);
                string formTitle = caption + ResManager.LoadKDString(" -查看", "0034861000023299", SubSystemType.FIN);
                this.View.SetFormTitle(new LocaleValue(formTitle));
            } else {
                string caption = BillExtension.GetCustomParameter<string>(this.View.OpenParameter, "Caption", string.Empty);
                if (View.GetFormTitle().ToString() != caption) {
                    View.SetFormTitle(new LocaleValue(caption));
                }
            }
        }

        /// <summary>
        /// Without checkItems it rebuilds every step from the check setting and overlays result
        /// rows; with checkItems it updates those existing steps in place from result; both finish
        /// by setting the progress bar.
        /// </summary>
        private void BindEntryData(List<InitGuideWorkbenchStepInfo> checkItems = null, Dictionary<string, DynamicObject> result = null) {
            // With no accounting period nothing is rebuilt and the progress bar keeps its value.
            if (this.acctgId == 0)
                return;
            // Completed steps are recounted from zero on every call.
            this.compCount = 0;
            // Full rebuild: all three dictionaries and the step list are replaced, so keys from an
            // earlier org or scheme do not survive.
            if (checkItems == null) {
                this.initGuideWorkbenchInfo = new List<InitGuideWorkbenchStepInfo>();
                this.busInfoDic = new Dictionary<string, DynamicObject>();
                this.statusDic = new Dictionary<string, WorkbenchStatus>();
                this.billResultDic = new Dictionary<string, DynamicObjectCollection>();
                // Without a matching check setting, or with an empty entry list, the method stops
                // with empty collections, and getMenuDataList then returns null.
                DynamicObject checkPrgramConfig = LoadCheckItems();
                if (checkPrgramConfig == null) {
                    return;
                }
                DynamicObjectCollection coll = checkPrgramConfig["Entry"] as DynamicObjectCollection;
                if (coll == null || coll.Count == 0) {
                    return;
                }
                // Steps are shown in SEQ order no matter how the setting stores its rows.
                List<DynamicObject> sortedItem = coll.OrderBy(o => Convert.ToInt32(o["SEQ"])).ToList();
                // A view-only page shows the stored result bill, while an editable page starts
                // blank because the check started next will supply the statuses.
                if (result == null) {
                    if (onlyView) {
                        result = LoadCheckResult();
                    } else {
                        result = new Dictionary<string, DynamicObject>();
                    }

                }
                // Step ids start at 1 and follow SEQ order.
                int index = 1;
                foreach (DynamicObject item in sortedItem) {
                    DynamicObject checkItem = item["BusinessObjectId"] as DynamicObject;
                    var checkItemId = item.GetValue<string>("BusinessObjectId_Id", string.Empty); ;
                    string checkItemName = Convert.ToString(item["BusinessObjectName"]);
                    // The key joins the business object id and SEQ, so one object may appear twice
                    // with different sequences; for example id A1 at SEQ 3 gives "A1_3", which
                    // also matches result rows keyed from CheckItemId_Id and SEQ.
                    string key = string.Format("{0}_{1}", checkItemId, item["SEQ"]);
                    // A row without its own display name falls back to the business object's name.
                    if (string.IsNullOrWhiteSpace(checkItemName)) {
                        checkItemName = Convert.ToString(checkItem["Name"]);
                    }

                    // A later row with the same key replaces the earlier one in this dictionary,
                    // though both still appear as steps.
                    this.busInfoDic[key] = item;
                    InitGuideWorkbenchStepInfo entry = new InitGuideWorkbenchStepInfo();
                    entry.Index = index++;
                    entry.StepName = key;
                    // Default grey detail text; completed steps switch to a lighter grey below.
                    entry.StudyTimeColor = "#979797";
                    entry.StepTitle = checkItemName;
                    entry.StepTitleURL = key;
                    entry.TitleClickEnable = true;
                    // The localized description is converted to plain text for the step.
                    entry.Description = (string)item.GetValue<LocaleValue>("EntryDescription", null);
                    entry.TitleFontSize = 15;
                    // A community link becomes one course link labelled with the localized "more
                    // knowledge" text; without a link no course links are set.
                    string learnUrl = Convert.ToString(item["CommunityLink"]);
                    if (!string.IsNullOrWhiteSpace(learnUrl)) {
                        InitGuideWorkbenchLink workbenchLink = new InitGuideWorkbenchLink();
                        workbenchLink.LinkName = ResManager.LoadKDString("更多知识", "0034861000023300", SubSystemType.FIN); ;
                        workbenchLink.LinkURL = learnUrl;
                        entry.CourseLinks = new List<InitGuideWorkbenchLink>() { workbenchLink };
                    }
                    entry.ButtonWidth = 100;

                    // Defaults for a step with no result row: not started, not checking, not
                    // executed.
                    WorkbenchStatus doStatus = WorkbenchStatus.NotStarted;
                    WorkbenchCheckStatus checkStatus = WorkbenchCheckStatus.NotStart;
                    WorkbenchAutoMateStatus automateStatus = WorkbenchAutoMateStatus.NotExecute;
                    // Stored statuses are integers cast to the workbench enums; the result's
                    // CheckResult text is shown as the step's detail text.
                    if (result.ContainsKey(key)) {
                        doStatus = (WorkbenchStatus)Convert.ToInt32(result[key]["COMPSTATUS"]);
                        checkStatus = (WorkbenchCheckStatus)Convert.ToInt32(result[key]["ISCHECKING"]);
                        automateStatus = (WorkbenchAutoMateStatus)Convert.ToInt32(result[key]["AutoMateStatus"]);
                        var errResult = Convert.ToString(result[key]["CheckResult"]);
                        entry.StudyTime = errResult;
                        entry.ButtonInitText = this.GetEnumDescription(doStatus, checkStatus);
                        this.statusDic[key] = doStatus;
                        // Sub-entry rows make the detail text clickable and are kept for the
                        // result dialog; otherwise the text is clickable only after a failed or
                        // partly successful automation, and the null entry marks that case.
                        DynamicObjectCollection billObjCol = result[key]["SubEntry"] as DynamicObjectCollection;
                        if (billObjCol != null && billObjCol.Count > 0) {
                            entry.StudyTimeClickEnable = true;
                            this.billResultDic[key] = billObjCol;
                        } else {
                            if (automateStatus == WorkbenchAutoMateStatus.Failed || automateStatus == WorkbenchAutoMateStatus.PartSuccess) {
                                entry.StudyTimeClickEnable = true;
                            } else {
                                entry.StudyTimeClickEnable = false;
                            }
                            this.billResultDic[key] = null;
                        }
                        // Button colour follows status: green and finished for both completed
                        // kinds, orange for awaiting confirmation, red for not passed; only the
                        // completed kinds raise compCount.
                        if (doStatus == WorkbenchStatus.Completed || doStatus == WorkbenchStatus.CompletedByManmade) {
                            // 已完成
                            entry.ButtonColor = "#26B175";
                            entry.IsFinishedStep = true;
                            entry.StudyTimeColor = "#C9C9C9";
                            this.compCount++;
                        } else if (doStatus == WorkbenchStatus.Unconfirmed) {
                            // 待确认
                            entry.ButtonColor = "#ED812B";
                        } else if (doStatus == WorkbenchStatus.NotPass) {
                            // 未通过
                            entry.ButtonColor = "#FF0000";
                        }

                        // A step still being checked shows the blue button whatever its completion
                        // status.
                        if (checkStatus == WorkbenchCheckStatus.Running) {
                            // 检测中
                            entry.ButtonColor = "#5899FF";
                        }
                    } else {
                        // Steps without a result row get a grey button and the not-started label,
                        // with an empty detail text.
                        entry.ButtonColor = "#BEBEBE";
                        entry.StudyTime = "";
                        entry.ButtonInitText = this.GetEnumDescription(WorkbenchStatus.NotStarted, checkStatus);
                        entry.IsFinishedStep = false;
                    }

                    this.statusDic[key] = doStatus;
                    this.initGuideWorkbenchInfo.Add(entry);
                }
            } else {
                // Incremental mode: a missing result is treated as empty, and the existing step
                // objects are changed in place so the list order and indexes stay the same.
                if (result == null) {
                    result = new Dictionary<string, DynamicObject>();
                }
                // Each step follows the same status, colour and count rules as the full rebuild,
                // matched by its StepName.
                foreach (InitGuideWorkbenchStepInfo step in checkItems) {
                    WorkbenchStatus doStatus = WorkbenchStatus.NotStarted;
                    WorkbenchCheckStatus checkStatus = WorkbenchCheckStatus.NotStart;
                    WorkbenchAutoMateStatus automateStatus = WorkbenchAutoMateStatus.NotExecute;
                    if (result.ContainsKey(step.StepName)) {
                        doStatus = (WorkbenchStatus)Convert.ToInt32(result[step.StepName]["COMPSTATUS"]);
                        checkStatus = (WorkbenchCheckStatus)Convert.ToInt32(result[step.StepName]["ISCHECKING"]);
                        automateStatus = (WorkbenchAutoMateStatus)Convert.ToInt32(result[step.StepName]["AutoMateStatus"]);
                        var errResult = Convert.ToString(result[step.StepName]["CheckResult"]);
                        step.StudyTime = errResult;
                        step.ButtonInitText = this.GetEnumDescription(doStatus, checkStatus);
                        statusDic[step.StepName] = doStatus;
                        DynamicObjectCollection billObjCol = result[step.StepName]["SubEntry"] as DynamicObjectCollection;
                        if (billObjCol != null && billObjCol.Count > 0) {
                            step.StudyTimeClickEnable = true;
                            this.billResultDic[step.StepName] = billObjCol;
                        } else {
                            if (automateStatus == WorkbenchAutoMateStatus.Failed || automateStatus == WorkbenchAutoMateStatus.PartSuccess) {
                                step.StudyTimeClickEnable = true;
                            } else {
                                step.StudyTimeClickEnable = false;
                            }
                            this.billResultDic[step.StepName] = null;
                        }
                        if (doStatus == WorkbenchStatus.Completed || doStatus == WorkbenchStatus.CompletedByManmade) {
                            // 已完成
                            step.ButtonColor = "#26B175";
                            step.IsFinishedStep = true;
                            step.StudyTimeColor = "#C9C9C9";
                            this.compCount++;
                        } else if (doStatus == WorkbenchStatus.Unconfirmed) {
                            // 待确认
                            step.ButtonColor = "#ED812B";
                        } else if (doStatus == WorkbenchStatus.NotPass) {
                            // 未通过
                            step.ButtonColor = "#FF0000";
                        }
                        if (checkStatus == WorkbenchCheckStatus.Running) {
                            // 检测中
                            step.ButtonColor = "#5899FF";
                        }
                    } else {
                        // A step absent from the new result is reset to the not-started label with
                        // a grey button.
                        step.ButtonColor = "#BEBEBE";
                        step.StudyTime = "";
                        step.ButtonInitText = this.GetEnumDescription(WorkbenchStatus.NotStarted, checkStatus);
                        step.IsFinishedStep = false;
                    }
                    statusDic[step.StepName] = doStatus;
                }
            }

            // Progress is the completed share of all steps as a percentage; for example 3
            // completed out of 8 gives 37.5, which Convert.ToInt32 rounds to 38.
            int progressValue = Convert.ToInt32(Convert.ToDouble(this.compCount) / this.initGuideWorkbenchInfo.Count * 100);
            this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FBar").InvokeControlMethod("SetCurrentValue", progressValue);
        }

        /// <summary>
        /// Maps the completion status to its localized label, giving both completed kinds the same
        /// text; a running check replaces any label with the checking text, and an unlisted status
        /// gives an empty string.
        /// </summary>
        public virtual string GetEnumDescription(WorkbenchStatus compStatus, WorkbenchCheckStatus checkStatus) {
            string statusDesc = string.Empty;
            switch (compStatus) {
                case WorkbenchStatus.NotStarted:
                    statusDesc = ResManager.LoadKDString("未开始", "0032851000023510", SubSystemType.FIN);
                    break;
                case WorkbenchStatus.Unconfirmed:
                    statusDesc = ResManager.LoadKDString("待确认", "0032851000023509", SubSystemType.FIN);
                    break;
                case WorkbenchStatus.NotPass:
                    statusDesc = ResManager.LoadKDString("未通过", "0032851000037818", SubSystemType.FIN);
                    break;
                case WorkbenchStatus.Completed:
                case WorkbenchStatus.CompletedByManmade:
                    statusDesc = ResManager.LoadKDString("已完成", "0032851000023508", SubSystemType.FIN);
                    break;
                default:
                    break;
            }

            if (checkStatus == WorkbenchCheckStatus.Running) {
                statusDesc = ResManager.LoadKDString("检测中..", "0034861000029971", SubSystemType.FIN);
            }

            return statusDesc;
        }

        /// <summary>
        /// Finds the enabled, non-forbidden check setting for the scheme: a setting that lists the
        /// current org is returned at once, otherwise a setting with no org list serves as
        /// fallback; null when the scheme or org id is zero or nothing matches.
        /// </summary>
        private DynamicObject LoadCheckItems() {
            if (this.workbenchSchemeId != 0 && this.orgId != 0) {
                DynamicObject defaultDy = null;
                FormMetadata formMetadata = MetaDataServiceHelper.Load(Context, "HS_WorkbenchSetting") as FormMetadata;
                var paremeter = new QueryBuilderParemeter();
                paremeter.FormId = "HS_WorkbenchSetting";
                paremeter.FilterClauseWihtKey = string.Format(" FWorkbenchId = {0} and FFORBIDSTATUS ='A' and FENABLE = '1' ", this.workbenchSchemeId);
                paremeter.IsShowApproved = true;
                paremeter.IsShowUsed = true;
                DynamicObject[] checkPrgrams = BusinessDataServiceHelper.LoadFromCache(Context, formMetadata.BusinessInfo.GetDynamicObjectType(), paremeter);
                if (checkPrgrams != null && checkPrgrams.Length > 0) {
                    foreach (var item in checkPrgrams) {
                        DynamicObjectCollection orgIds = item["ACCTGORGIDS"] as DynamicObjectCollection;
                        if (orgIds == null || orgIds.Count == 0) {
                            // When several settings have no org list, the last one seen becomes
                            // the fallback.
                            defaultDy = item;
                        } else {
                            if (orgIds.Any(i => { return Convert.ToInt64(i["ACCTGORGIDS_ID"]) == orgId; })) {
                                return item;
                            }
                        }
                    }
                    return defaultDy;
                }

                return null;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Turns the entries of the first stored result bill into a dictionary keyed like the
        /// steps; ToDictionary throws if two rows share a check item and SEQ, and with no bill the
        /// result is empty.
        /// </summary>
        private Dictionary<string, DynamicObject> LoadCheckResult() {
            DynamicObject[] results = LoadCheckResultBill();
            if (results != null && results.Length > 0) {
                DynamicObjectCollection coll = results[0]["Entry"] as DynamicObjectCollection;
                return coll.ToDictionary(i => { return string.Format("{0}_{1}", i["CheckItemId_Id"], i["SEQ"]); }, v => { return v; });
            }
            return new Dictionary<string, DynamicObject>();
        }

        /// <summary>
        /// Reads result bills for the current accounting period and scheme directly rather than
        /// from cache, so the latest stored statuses are seen.
        /// </summary>
        private DynamicObject[] LoadCheckResultBill() {
            FormMetadata formMetadata = MetaDataServiceHelper.Load(Context, "HS_WorkbenchCheckResult") as FormMetadata;
            var paremeter = new QueryBuilderParemeter();
            paremeter.FormId = "HS_WorkbenchCheckResult";
            paremeter.FilterClauseWihtKey = $" FACCTGID = {this.acctgId} and FWorkbenchSchemeID = {this.workbenchSchemeId} ";
            return BusinessDataServiceHelper.Load(Context, formMetadata.BusinessInfo.GetDynamicObjectType(), paremeter);
        }

        /// <summary>
        /// Opens the filter dialog preset with the last bound filter; only a returned
        /// FilterParameter rebinds and starts a check, so cancelling leaves the page unchanged.
        /// </summary>
        private void ShowFilter() {
            DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
            formShowParameter.FormId = "HS_WorkbenchViewFilter";
            formShowParameter.Caption = workbenchSchemeName;
            formShowParameter.CustomComplexParams.Add("default", this.dy);
            this.View.ShowForm(formShowParameter, result => {
                if (result.ReturnData is FilterParameter) {
                    FilterParameter returnParameter = result.ReturnData as FilterParameter;
                    if (returnParameter != null) {
                        this.BindData(returnParameter.CustomFilter, true);
                    }
                }
            });
        }

        /// <summary>
        /// Binds and checks with the filter saved for the next entry into this form, returning true
        /// only when such a filter exists.
        /// </summary>
        private bool OpenFilterByNextEntryScheme() {
            FilterParameter nextFilter = BaseFunction.GetNextEntrySchemeFilter(this.Context, this.serviceProvider, "HS_WorkbenchViewFilter", "HS_WorkbenchViewH5");
            if (nextFilter != null) {
                this.BindData(nextFilter.CustomFilter, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mobile and Silverlight clients take ARGB colours and margins as control properties and a
        /// circular progress style; other clients get inline CSS through setInlineStyleValue. Focus
        /// finally goes to the step control.
        /// </summary>
        private void SetControlStyle() {
            if (this.Context.ClientType == ClientType.Mobile || this.Context.ClientType == ClientType.Silverlight) {
                this.View.GetControl("FFlowLayout").SetCustomPropertyValue("BackColor", "#FFE8ECF6");
                this.View.GetControl("FFlowLayoutContent").SetCustomPropertyValue("BackColor", "#FFFFFFFF");
                this.View.GetControl("FFlowLayoutTop").SetCustomPropertyValue("Margin", "19,19,19,0");
                this.View.GetControl("FFlowLayoutContent").SetCustomPropertyValue("Margin", "19,19,19,0");
                this.View.GetControl("FPanelDescript").SetCustomPropertyValue("BackColor", "#FFFFFFFF");
                this.View.GetControl("FPanelContentTopRight").SetCustomPropertyValue("BackColor", "#FFFFFFFF");
                this.View.GetControl("FFlowLayoutTop").SetCustomPropertyValue("BackColor", "#FFFFFFFF");
                this.View.GetControl("FPnlTopTitle").SetCustomPropertyValue("BackColor", "#FF0086F1");
                this.View.GetControl("FBar").SetCustomPropertyValue("StyleKey", "KDProgressBarCircleTitleStyle");
            } else {
                this.View.GetControl("FFlowLayoutContent").InvokeControlMethod("setInlineStyleValue", "background-color:#FFF");
                this.View.GetControl("FFlowLayoutTop").InvokeControlMethod("setInlineStyleValue", "margin:19px 10px 0px 0px ");
                this.View.GetControl("FFlowLayoutContent").InvokeControlMethod("setInlineStyleValue", "margin:19px 10px 0px 0px ");
                this.View.GetControl("FPanelDescript").InvokeControlMethod("setInlineStyleValue", "background-color:#FFF");
                this.View.GetControl("FPanelContentTopRight").InvokeControlMethod("setInlineStyleValue", "background-color:#FFF");
                this.View.GetControl("FFlowLayoutTop").InvokeControlMethod("setInlineStyleValue", "background-color:#FFF");
                this.View.GetControl("FPnlTopTitle").InvokeControlMethod("setInlineStyleValue", "background-color:#0086F1");
            }
            this.View.GetControl("FInitGuideWorkbench").SetFocus();
        }

        /// <summary>
        /// Sends the JSON built from the step list to the step control's setData method, which
        /// draws or redraws every step.
        /// </summary>
        private void SetData() {
            this.View.GetControl("FInitGuideWorkbench").InvokeControlMethod("setData", this.getMenuDataList());
        }

        /// <summary>
        /// The filter model uses the filter form's business info but this workbench's FormId, so it
        /// lists and loads the filter schemes saved for the workbench; null when no scheme list
        /// exists.
        /// </summary>
        private FilterParameter GetSchemeData() {
            FilterModel filterModel = new FilterModel();
            FormMetadata formMetadata = MetaDataServiceHelper.Load(Context, "HS_WorkbenchViewFilter") as FormMetadata;
            var businessInfo = formMetadata.BusinessInfo;
            filterModel.SetContext(this.Context, businessInfo, this.serviceProvider);
            filterModel.FormId = "HS_WorkbenchViewH5";
            List<FilterScheme> schemeList = filterModel.GetSchemeList();
            if (schemeList == null) {
                return null;
            }
            filterModel.LoadDefaultScheme();
            return filterModel.GetFilterParameter();
        }

        /// <summary>
        /// Builds the step control payload: a root with the localized workbench name, the org id
        /// and one child per step carrying text, colours, flags and course links.
        /// </summary>
        private JSONObject getMenuDataList() {

            JSONObject jsonRomt = new JSONObject();
            JSONArray jsonArray = new JSONArray();

            jsonRomt["name"] = ResManager.LoadKDString("成本工作台", "0034861000023082", SubSystemType.FIN);
            jsonRomt["orgid"] = this.orgId;

            // With no steps the payload is null even though the root was started.
            if (initGuideWorkbenchInfo == null || initGuideWorkbenchInfo.Count == 0) {
                return null;
            }

            foreach (InitGuideWorkbenchStepInfo item in initGuideWorkbenchInfo) {
                JSONObject newJSONObject = new JSONObject();
                JSONArray links = new JSONArray();
                newJSONObject["id"] = item.Index;
                newJSONObject["description"] = item.Description;
                newJSONObject["stepname"] = item.StepName;
                newJSONObject["steptile"] = item.StepTitle;
                newJSONObject["steptitleurl"] = item.StepTitleURL;
                newJSONObject["titleclickenable"] = item.TitleClickEnable;
                newJSONObject["titlefontsize"] = item.TitleFontSize;
                if (item.CourseLinks != null && item.CourseLinks.Count > 0) {
                    foreach (var link in item.CourseLinks) {
                        JSONObject courseLink = new JSONObject();
                        courseLink["name"] = link.LinkName;
                        courseLink["url"] = link.LinkURL;
                        courseLink["formid"] = link.LinkFormID;
                        links.Add(courseLink);
                    }
                }
                newJSONObject["linklist"] = links;
                newJSONObject["studytime"] = item.StudyTime;
                newJSONObject["studytimecolor"] = item.StudyTimeColor;
                newJSONObject["studytimeclickenable"] = item.StudyTimeClickEnable;
                newJSONObject["buttoninittext"] = item.ButtonInitText;
                // The finished-button text repeats the initial text because the status label
                // already reflects completion.
                newJSONObject["buttonfinishtext"] = item.ButtonInitText;
                newJSONObject["buttonwidth"] = item.ButtonWidth;
                newJSONObject["buttoncolor"] = item.ButtonColor;
                newJSONObject["isfinishedstep"] = item.IsFinishedStep;

                jsonArray.Add(newJSONObject);
            }
            jsonRomt["children"] = jsonArray;

            return jsonRomt;


        }

        /// <summary>
        /// Handles clicks from the step control: button clicks act on a step's status, title clicks
        /// open its business object and detail-text clicks open its results; nothing is handled
        /// while a check runs.
        /// </summary>
        public override void NaviOperAction(NaviOperActionArgs e) {
            base.NaviOperAction(e);
            if (this.isChecking) {
                return;
            }
            if (e.ActionKey == "clickStepButton") {
                // View-only users may look at titles and results, but a step button only shows the
                // reason editing is blocked.
                if (this.onlyView) {
                    this.View.ShowMessage(this.onlyViewMsg);
                    return;
                }
                // A dialog already opened from this page swallows further button clicks until its
                // callback clears the flag.
                if (this.haveActivityForm) {
                    return;
                } else {
                    if (statusDic.ContainsKey(e.Key)) {
                        WorkbenchStatus status = statusDic[e.Key];
                        // Business object and display name come from the step's setting row, with
                        // the object's NAME as fallback for an empty name.
                        DynamicObject bus = busInfoDic[e.Key]["BusinessObjectId"] as DynamicObject; ;
                        string busName = Convert.ToString(busInfoDic[e.Key]["BusinessObjectName"]);
                        if (string.IsNullOrWhiteSpace(busName)) {
                            busName = Convert.ToString(bus["NAME"]);
                        }
                        // This local shadows the task-id field and holds the step key, which is
                        // what the engine receives as BusinessObjectId.
                        string taskId = e.Key;
                        switch (status) {
                            // An unconfirmed step asks whether to mark it done: a return of 1 runs
                            // a step update with CompletedByManmade set, a return of 2 re-checks
                            // with a full reload, and any other value does nothing.
                            case WorkbenchStatus.Unconfirmed:
                                string messageInfo = string.Format(ResManager.LoadKDString("是否将任务“{0}”标记为已完成？", "0034861000023074", SubSystemType.FIN), busName);
                                DynamicFormShowParameter formParameter = new DynamicFormShowParameter();
                                formParameter.FormId = "HS_WorkbenchMessage";
                                formParameter.ParentPageId = this.View.PageId;
                                formParameter.OpenStyle.ShowType = ShowType.Floating;
                                formParameter.CustomParams.Add("Msg", messageInfo);
                                formParameter.CustomComplexParams.Add("ReCheck", true);
                                // The flag is raised before the dialog opens and cleared first
                                // thing in its callback, so a second click cannot open another
                                // dialog.
                                this.haveActivityForm = true;
                                this.View.ShowForm(formParameter, result => {
                                    this.haveActivityForm = false;
                                    if (result.ReturnData != null) {
                                        int val = Convert.ToInt32(result.ReturnData);
                                        if (val == 1) {
                                            OperateOption option = OperateOption.Create();
                                            option.SetVariableValue("BusinessObjectId", taskId);
                                            option.SetVariableValue("CompletedByManmade", true);
                                            RunCheckByAsynch(false, option);
                                        } else if (val == 2) {
                                            OperateOption option = OperateOption.Create();
                                            option.SetVariableValue("BusinessObjectId", taskId);
                                            RunCheckByAsynch(true, option);
                                        }
                                    }
                                });
                                break;
                            // Re-checking a completed step warns that later steps will be reset
                            // too, which is why confirmation runs with reload true and redraws
                            // every step.
                            case WorkbenchStatus.CompletedByManmade:
                            case WorkbenchStatus.Completed:
                                string messageInfoReAudit = string.Format(ResManager.LoadKDString("当前任务重新检查后，后续任务也将会重置状态，请确认是否将任务“{0}”重新检查？", "0034861000023077", SubSystemType.FIN), busName);
                                DynamicFormShowParameter formParameterReAudit = new DynamicFormShowParameter();
                                formParameterReAudit.FormId = "HS_WorkbenchMessage";
                                formParameterReAudit.TitleVisible = true;
                                formParameterReAudit.ShowMaxButton = false;

                                formParameterReAudit.ParentPageId = this.View.PageId;
                                formParameterReAudit.OpenStyle.ShowType = ShowType.Floating;
                                formParameterReAudit.CustomParams.Add("Msg", messageInfoReAudit);

                                this.haveActivityForm = true;
                                this.View.ShowForm(formParameterReAudit, result => {
                                    this.haveActivityForm = false;
                                    if (result.ReturnData != null) {
                                        int val = Convert.ToInt32(result.ReturnData);
                                        if (val == 1) {
                                            OperateOption option = OperateOption.Create();
                                            option.SetVariableValue("BusinessObjectId", taskId);
                                            RunCheckByAsynch(true, option);
                                        }
                                    }
                                });
                                break;
                            // A failed step is re-checked with a full reload after the user
                            // confirms with 1.
                            case WorkbenchStatus.NotPass:
                                string messageInforadio = string.Format(ResManager.LoadKDString("请确认是否将任务“{0}”重新检查？", "0034861000023301", SubSystemType.FIN), busName);
                                DynamicFormShowParameter formParameterradio = new DynamicFormShowParameter();
                                formParameterradio.FormId = "HS_WorkbenchMessage";
                                formParameterradio.TitleVisible = true;
                                formParameterradio.ShowMaxButton = false;
                                formParameterradio.ParentPageId = this.View.PageId;
                                formParameterradio.OpenStyle.ShowType = ShowType.Floating;
                                formParameterradio.CustomParams.Add("Msg", messageInforadio);
                                this.haveActivityForm = true;
                                this.View.ShowForm(formParameterradio, result => {
                                    this.haveActivityForm = false;
                                    if (result.ReturnData != null) {
                                        int val = Convert.ToInt32(result.ReturnData);
                                        if (val == 1) {
                                            OperateOption option = OperateOption.Create();
                                            option.SetVariableValue("BusinessObjectId", taskId);
                                            RunCheckByAsynch(true, option);
                                        }
                                    }
                                });
                                break;
                            default:
                                break;
                        }
                    }
                }
            } else if (e.ActionKey == "clickStepTitle") {
                if (busInfoDic.ContainsKey(e.Key)) {
                    this.ShowForm(e.Key, busInfoDic[e.Key]);
                }
            } else if (e.ActionKey == "clickStudyTimeLink") {
                if (this.haveActivityForm) {
                    return;
                } else {
                    string stepname = Convert.ToString(e.Data["stepname"]);
                    if (this.billResultDic.ContainsKey(stepname) && this.billResultDic[stepname] == null && this.autoMate) {
                        this.ShowAutoMateLog(true);
                        return;
                    }
                    this.OpenBillResult(Convert.ToString(e.Data["stepname"]));
                }
            }
        }

        /// <summary>
        /// Opens the step's business object by its configured mode: "1" a list, "2" a dynamic form,
        /// "3" a report, and any other value nothing; when an open permission item is set, the user
        /// must hold it for the current org first.
        /// </summary>
        private void ShowForm(string busKey, DynamicObject currDy) {
            DynamicObject bus = currDy["BusinessObjectId"] as DynamicObject;
            string busName = Convert.ToString(bus["NAME"]);
            string busId = Convert.ToString(bus["Id"]);
            string openMode = Convert.ToString(currDy["OpenMode"]);
            string openPermission = Convert.ToString(currDy["OpenPermission_Id"]);
            int seq = Convert.ToInt32(currDy["SEQ"]);
            string otherParam = Convert.ToString(currDy["Params"]);
            if (!string.IsNullOrWhiteSpace(busId)) {
                if (!string.IsNullOrWhiteSpace(openPermission)) {
                    if (!IsPermissionAuthored(busId, busName, openPermission)) {
                        return;
                    }
                }
                // The status decides whether closing the opened form triggers a re-check of this
                // step.
                WorkbenchStatus status = statusDic[busKey];
                switch (openMode) {
                    case "2":
                        OpenDynamicForm(busId, busKey, status, otherParam);
                        break;
                    case "1":
                        OpenBillList(busId, busKey, status);
                        break;
                    case "3":
                        OpenReportForm(busId, busKey, status);
                        break;
                }
            }
        }

        /// <summary>
        /// 打开动态表单
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="busKey"></param>
        /// <param name="status"></param>
        /// <param name="otherParam"></param>
        protected virtual void OpenDynamicForm(string formId, string busKey, WorkbenchStatus status, string otherParam) {
            // Opens a dynamic form with the header ids both on this page's open parameters and in
            // the child's complex parameters, plus the workbench flag and accounting period id.
            DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
            formShowParameter.FormId = formId;
            formShowParameter.ParentPageId = this.View.PageId;
            formShowParameter.OpenStyle.ShowType = this.showTypeDefault;
            this.View.OpenParameter.SetCustomParameter("acctSystemID", this.outacctg.AcctgSys.Id);
            this.View.OpenParameter.SetCustomParameter("finOrgID", this.outacctg.AcctgOrg.Id);
            this.View.OpenParameter.SetCustomParameter("acctPolicyId", this.outacctg.AcctPolicy.Id);

            formShowParameter.CustomComplexParams.Add("acctSystemID", this.outacctg.AcctgSys.Id);
            formShowParameter.CustomComplexParams.Add("finOrgID", this.outacctg.AcctgOrg.Id);
            formShowParameter.CustomComplexParams.Add("acctPolicyId", this.outacctg.AcctPolicy.Id);
            formShowParameter.CustomComplexParams.Add("isFromWorkBench", true);
            formShowParameter.CustomComplexParams.Add("AcctgId", acctgId);

            // This form receives the step's Params text inside an IN list, so Params must be a
            // comma list of ids; for example "101,102" yields " and A.FID in (101,102) ", along
            // with the HS marker and the dimension id.
            if (formId == "HS_PatrolServiceSeting") {
                formShowParameter.CustomComplexParams.Add("PATCustomParameter", "HS");
                formShowParameter.CustomComplexParams.Add("OtherFilter", string.Format(" and A.FID in ({0}) ", otherParam));
                formShowParameter.CustomComplexParams.Add("OtherParameters", string.Format("DimensionId:{0}", outacctg.DimensionId));

            }

            // For a failed or unconfirmed step, closing the form re-checks just that step without
            // a reload, so only that step is updated.
            if (status == WorkbenchStatus.NotPass || status == WorkbenchStatus.Unconfirmed) {
                this.View.ShowForm(formShowParameter, result => {
                    OperateOption Operater = OperateOption.Create();
                    Operater.SetVariableValue("BusinessObjectId", busKey);
                    RunCheckByAsynch(false, Operater);
                });
            } else {
                this.View.ShowForm(formShowParameter);
            }
        }

        /// <summary>
        /// 打开报表
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="busKey"></param>
        /// <param name="status"></param>
        protected virtual void OpenReportForm(string formId, string busKey, WorkbenchStatus status) {
            // Opens the report with its filter panel and the header ids; closing it re-checks the
            // step under the same status rule as a dynamic form.
            DynamicFormShowParameter formShowParameter = new SysReportShowParameter() { IsShowFilter = true };
            formShowParameter.FormId = formId;
            formShowParameter.OpenStyle.ShowType = this.showTypeDefault;
            formShowParameter.CustomComplexParams.Add("acctSystemID", this.outacctg.AcctgSys.Id);
            formShowParameter.CustomComplexParams.Add("finOrgID", this.outacctg.AcctgOrg.Id);
            formShowParameter.CustomComplexParams.Add("acctPolicyId", this.outacctg.AcctPolicy.Id);
            formShowParameter.CustomComplexParams.Add("isFromWorkBench", true);
            if (status == WorkbenchStatus.NotPass || status == WorkbenchStatus.Unconfirmed) {
                this.View.ShowForm(formShowParameter, result => {
                    OperateOption Operater = OperateOption.Create();
                    Operater.SetVariableValue("BusinessObjectId", busKey);
                    RunCheckByAsynch(false, Operater);
                });
            } else {
                this.View.ShowForm(formShowParameter);
            }
        }

        /// <summary>
        /// 打开列表
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="busKey"></param>
        /// <param name="status"></param>
        protected virtual void OpenBillList(string formId, string busKey, WorkbenchStatus status) {
            // Opens the business object's list without header parameters; closing it re-checks the
            // step under the same status rule.
            ListShowParameter formShowParameter = new ListShowParameter();
            formShowParameter.ParentPageId = this.View.PageId;
            formShowParameter.FormId = formId;
            formShowParameter.OpenStyle.ShowType = this.showTypeDefault;
            if (status == WorkbenchStatus.NotPass || status == WorkbenchStatus.Unconfirmed) {
                this.View.ShowForm(formShowParameter, result => {
                    OperateOption Operater = OperateOption.Create();
                    Operater.SetVariableValue("BusinessObjectId", busKey);
                    RunCheckByAsynch(false, Operater);
                });
            } else {
                this.View.ShowForm(formShowParameter);
            }
        }

        /// <summary>
        /// The argument is a step key, not a form id; the dialog gets the step's result rows, which
        /// may be null, the header context and the business object id taken from the step's setting
        /// row.
        /// </summary>
        private void OpenBillResult(string formId) {
            if (this.billResultDic.ContainsKey(formId)) {
                // The page stays locked for clicks until the result dialog closes.
                this.haveActivityForm = true;
                DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
                formShowParameter.FormId = "HS_WorkbenchBillResult";
                formShowParameter.ParentPageId = this.View.PageId;
                formShowParameter.OpenStyle.ShowType = ShowType.Floating;
                formShowParameter.CustomComplexParams.Add("BILLRESULT", this.billResultDic[formId]);
                formShowParameter.CustomComplexParams.Add("acctSystemID", this.outacctg.AcctgSys.Id);
                formShowParameter.CustomComplexParams.Add("finOrgID", this.outacctg.AcctgOrg.Id);
                formShowParameter.CustomComplexParams.Add("acctPolicyId", this.outacctg.AcctPolicy.Id);
                formShowParameter.CustomComplexParams.Add("year", this.outacctg.YearPeriodInfo.Year);
                formShowParameter.CustomComplexParams.Add("period", this.outacctg.YearPeriodInfo.Period);
                var formId1 = Convert.ToString(this.busInfoDic[formId]["BusinessObjectId_Id"]);
                formShowParameter.CustomComplexParams.Add("FORMID", formId1);
                this.View.ShowForm(formShowParameter, result => {
                    this.haveActivityForm = false;
                    return;
                });
            }
        }

        /// <summary>
        /// Gets the orgs where the user holds the permission item on the given form and allows
        /// opening only when the current accounting org is among them; otherwise it shows a message
        /// naming the form.
        /// </summary>
        private bool IsPermissionAuthored(string strFormId, string formName, string strPerItem) {
            Context ctx = this.Context;
            BusinessObject obj = new BusinessObject() {
                SubSystemId = this.View.OpenParameter.SubSystemId,
                PermissionControl = 1,
                Id = strFormId
            };
            List<long> orgIds = PermissionServiceHelper.GetPermissionOrg(ctx, obj, strPerItem);
            if (!orgIds.Contains(orgId)) {
                FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.GetFormMetaData(base.Context, strFormId);
                string str = string.Format(ResManager.LoadKDString("当前用户没有{0}的权限！", "003043000000952", SubSystemType.FIN), formName);
                this.View.ShowMessage(str);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Zeroes the bar, then starts it with argument 3 in folded style; starting it is what
        /// makes the page raise OnQueryProgressValue.
        /// </summary>
        private void StartProgressBar() {
            this.executeState = false;
            this.View.GetControl("FBar").InvokeControlMethod("SetCurrentValue", 0);
            View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FBar").Start(3);
            View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FBar").SetFoldingStyle(true);
        }

        /// <summary>
        /// Each poll reads the engine's cached result and the task progress: it stops at 100 and
        /// renders the final state once progress is at least 99 and no entry is still running,
        /// otherwise it renders the intermediate result and reports the completed count.
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e) {
            base.OnQueryProgressValue(e);
            try {
                DynamicObject result = FINCacheCoreManager.GetData<DynamicObject>(Context, string.Format("WorkbenchVerifyEngine_{0}", taskId));
                TaskProgressItem item = WorkbenchVerifyServiceHelper.GetTaskProgressValue(Context, taskId); ;
                if (result != null) {
                    DynamicObjectCollection entrys = result["Entry"] as DynamicObjectCollection;
                    // The flag stays true unless some entry is still running; an empty entry list
                    // counts as done.
                    bool hasChecking = true;
                    if (entrys != null && entrys.Count > 0) {
                        foreach (DynamicObject entry in entrys) {
                            WorkbenchCheckStatus checkStatus = (WorkbenchCheckStatus)Convert.ToInt32(entry["ISCHECKING"]);
                            if (checkStatus == WorkbenchCheckStatus.Running) {
                                hasChecking = false;
                                break;
                            }
                        }
                    }
                    // Final pass: the task and cache are dropped before rendering so a later poll
                    // cannot render again, the floating automation log is offered and the page is
                    // unlocked.
                    if (item != null && item.ProgressValue >= 99) {
                        if (hasChecking) {
                            if (!this.executeState) {
                                e.Value = 100;
                                WorkbenchVerifyServiceHelper.DestroyTaskItem(Context, taskId);
                                FINCacheCoreManager.ClearCache(Context, string.Format("WorkbenchVerifyEngine_{0}", taskId));
                                this.RenderCheckProject(result, item.Message);
                                this.autoMateResult = entrys;
                                // After the final render, the bar is set with the completed count.
                                this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FBar").InvokeControlMethod("SetCurrentValue", this.compCount);
                                ShowAutoMateLog(false);
                                this.isChecking = false;
                            }
                            return;
                        }
                    }
                    this.RenderCheckProject(result, item.Message);
                    // Intermediate progress is reported only below 98, so a value that could end
                    // polling is never sent early; for example 5 completed steps report 5.
                    if (compCount < 98) {
                        e.Value = this.compCount;
                    }
                }
            } catch (Exception) {
                // Any failure ends the polling at 100 and drops the cached result so a later poll
                // does not read it again; the form is unlocked as well.
                e.Value = 100;
                FINCacheCoreManager.ClearCache(Context, string.Format("WorkbenchVerifyEngine_{0}", taskId));
                this.isChecking = false;
                this.haveActivityForm = false;
            }

        }

        /// <summary>
        /// Starts a verification unless the page is view-only or already checking; it adds the
        /// header and automation flag to the options, locks the page, resets progress and records
        /// the task id returned by the engine.
        /// </summary>
        private void RunCheckByAsynch(bool reload = false, OperateOption option = null) {
            if (this.onlyView) {
                return;
            }
            if (this.isChecking) {
                return;
            }
            if (option == null) {
                option = OperateOption.Create();
            }
            option.SetVariableValue("AcctgParameters", this.outacctg);
            option.SetVariableValue("AutoMate", this.autoMate);
            // The reload flag is kept for RenderCheckProject, which runs later from the polling
            // callbacks.
            this.reload = reload;
            this.haveActivityForm = true;
            this.isChecking = true;
            this.executeState = false;
            this.compCount = 0;
            // The progress bar starts before the engine is called, so polling begins with the task
            // id returned just below.
            this.StartProgressBar();
            this.taskId = WorkbenchVerifyServiceHelper.ExecuteWorkbenchPrepare(Context, this.workbenchSchemeId, this.acctgId, this.orgId, option, taskId);
        }

        /// <summary>
        /// Applies an engine result: with reload it rebuilds every step from the result and redraws
        /// the control, without reload it builds one entry per result row and passes each to
        /// SetStepStatus; an empty result shows an error.
        /// </summary>
        private void RenderCheckProject(DynamicObject result, string msg) {
            if (this.executeState) {
                return;
            }
            var checkResult = result;
            // Rendering any result unlocks clicks that RunCheckByAsynch had locked.
            this.haveActivityForm = false;
            if (checkResult != null) {
                DynamicObjectCollection coll = checkResult["Entry"] as DynamicObjectCollection;
                if (coll != null && coll.Count > 0) {
                    if (this.reload) {
                        // Result rows are keyed the same way as the steps so BindEntryData can
                        // match them in place.
                        Dictionary<string, DynamicObject> newResult = coll.ToDictionary(i => { return string.Format("{0}_{1}", i["CheckItemId_Id"], i["SEQ"]); }, v => { return v; });
                        this.BindEntryData(this.initGuideWorkbenchInfo, newResult);
                        this.SetData();
                        this.SetControlStyle();
                    } else {
                        // The per-row path recounts completed steps from this result alone.
                        this.compCount = 0;
                        foreach (DynamicObject item in coll) {
                            string checkItemId = Convert.ToString(item["CHECKITEMID_ID"]);
                            // The step name is rebuilt from the row's item id and SEQ so it
                            // matches the key the control knows.
                            var stepname = string.Format("{0}_{1}", checkItemId, item["SEQ"]);
                            InitGuideWorkbenchStepInfo entry = new InitGuideWorkbenchStepInfo();
                            entry.StepName = stepname;
                            WorkbenchStatus doStatus = (WorkbenchStatus)Convert.ToInt32(item["COMPSTATUS"]);
                            WorkbenchCheckStatus checkStatus = (WorkbenchCheckStatus)Convert.ToInt32(item["ISCHECKING"]);
                            WorkbenchAutoMateStatus automateStatus = (WorkbenchAutoMateStatus)Convert.ToInt32(item["autoMateStatus"]);
                            var errResult = Convert.ToString(item["CheckResult"]);
                            entry.StudyTime = errResult;
                            entry.ButtonInitText = this.GetEnumDescription(doStatus, checkStatus);
                            this.statusDic[stepname] = doStatus;
                            entry.StudyTimeColor = "#979797";
                            // Sub-entries and automation status follow the same rules as in
                            // BindEntryData, so the detail-text click behaves the same after a
                            // partial update.
                            DynamicObjectCollection billObjCol = item["SubEntry"] as DynamicObjectCollection;
                            if (billObjCol != null && billObjCol.Count > 0) {
                                entry.StudyTimeClickEnable = true;
                                this.billResultDic[stepname] = billObjCol;
                            } else {
                                if (automateStatus == WorkbenchAutoMateStatus.Failed || automateStatus == WorkbenchAutoMateStatus.PartSuccess) {
                                    entry.StudyTimeClickEnable = true;
                                } else {
                                    entry.StudyTimeClickEnable = false;
                                }
                                this.billResultDic[stepname] = null;
                            }
                            if (doStatus == WorkbenchStatus.Completed || doStatus == WorkbenchStatus.CompletedByManmade) {
                                // 已完成
                                entry.ButtonColor = "#26B175";
                                entry.IsFinishedStep = true;
                                entry.StudyTimeColor = "#C9C9C9";
                                this.compCount++;
                            } else if (doStatus == WorkbenchStatus.Unconfirmed) {
                                // 待确认
                                entry.ButtonColor = "#ED812B";
                            } else if (doStatus == WorkbenchStatus.NotPass) {
                                // 未通过
                                entry.ButtonColor = "#FF0000";
                            }

                            if (checkStatus == WorkbenchCheckStatus.Running) {
                                // 检测中
                                entry.ButtonColor = "#5899FF";
                            }
                            // Each rebuilt entry is handed to the base class's SetStepStatus.
                            this.SetStepStatus(entry);
                        }
                        return;
                    }
                }
            } else {
                // A missing result means no usable workbench setting, so a message asks to check
                // whether it was disabled or unapproved.
                if (result == null) {
                    this.View.ShowErrMessage(ResManager.LoadKDString("无可用的工作台设置,请检查工作台设置是否被反启用或者被反审核！", "0034861000021966", SubSystemType.FIN));
                } else {
                    this.View.ShowErrMessage(msg);
                }
            }
        }

        /// <summary>
        /// Summarizes automated execution: entries whose AutoMateStatus is not 0 are counted and
        /// their start-to-end durations summed, with the total rounded up to whole minutes; for
        /// example 1.2, 0.5 and 0.4 minutes give 3.
        /// </summary>
        private void ShowAutoMateLog(bool showNewTab) {
            // 自动化执行建议展示
            if (this.autoMate && this.autoMateResult != null && this.autoMateResult.Count > 0) {
                int checkCount = 0;
                TimeSpan useTime = new TimeSpan();
                foreach (var autoEntry in this.autoMateResult) {
                    string status = Convert.ToString(autoEntry["AutoMateStatus"]);
                    if (status != Convert.ToString(0)) {
                        checkCount++;
                        DateTime startDate = Convert.ToDateTime(autoEntry["AutoMateStartDate"]);
                        DateTime endDate = Convert.ToDateTime(autoEntry["AutoMateEndDate"]);
                        useTime = useTime + (endDate.Subtract(startDate));
                    }
                }
                if (checkCount > 0) {
                    string autoMateLog = string.Format(ResManager.LoadKDString("本流程共智能执行{0}项事务，耗时{1}分钟，比手工处理大约节省了50%时间。", "0034861000021967", SubSystemType.FIN), checkCount, Math.Ceiling(useTime.TotalMinutes));
                    DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
                    formShowParameter.FormId = "HS_WorkbenchAutomateLog";
                    formShowParameter.ParentPageId = this.View.PageId;
                    // Opened from the result button it is a new tab; after a check it floats and
                    // locks the page until closed.
                    formShowParameter.OpenStyle.ShowType = showNewTab ? ShowType.NewTabPage : ShowType.Floating;
                    formShowParameter.CustomComplexParams.Add("billEntrys", this.autoMateResult);
                    formShowParameter.CustomComplexParams.Add("busInfoDic", this.busInfoDic);
                    formShowParameter.CustomComplexParams.Add("acctSystemID", this.outacctg.AcctgSys.Id);
                    formShowParameter.CustomComplexParams.Add("finOrgID", this.outacctg.AcctgOrg.Id);
                    formShowParameter.CustomComplexParams.Add("acctPolicyId", this.outacctg.AcctPolicy.Id);
                    formShowParameter.CustomComplexParams.Add("year", this.outacctg.YearPeriodInfo.Year);
                    formShowParameter.CustomComplexParams.Add("period", this.outacctg.YearPeriodInfo.Period);
                    formShowParameter.CustomComplexParams.Add("SimpleMsg", autoMateLog);
                    if (!showNewTab) {
                        this.haveActivityForm = true;
                    }
                    this.View.ShowForm(formShowParameter, result2 => {
                        if (!showNewTab) {
                            this.haveActivityForm = false;
                        }
                    });
                }
            }

        }

        /// <summary>
        /// Commits any lock the page already holds, then registers a network-control object for
        /// this scheme and dimension, makes it mutually exclusive with itself so one session holds
        /// it at a time, and begins control; on failure it keeps the returned message and reports
        /// false.
        /// </summary>
        private bool StartNetWorkControl() {
            if (null != this.netCtrl) {
                // 提交完成
                NetworkCtrlServiceHelper.CommitNetCtrl(this.Context, this.netCtrl);
                this.netCtrl = null;
            }

            LocaleValue netBillName = new LocaleValue(this.workbenchSchemeName);
            // The target id joins scheme and dimension, for example scheme 1001 with dimension 5
            // gives "1001_5", so different dimensions of one scheme lock separately.
            string tagetObjID = $"{workbenchSchemeId}_{outacctg.DimensionId}";
            bool syncCtrl = true;
            NetworkCtrlObject netObjConfig = NetworkCtrlServiceHelper.AddNetCtrlObj(this.Context, netBillName, this.GetType().Name, tagetObjID, NetworkCtrlType.OperPresDelay, null, " ", syncCtrl, true);
            netObjConfig.NetCtrlName = netBillName;
            NetworkCtrlServiceHelper.AddMutexNetCtrlObj(this.Context, netObjConfig.Id, netObjConfig.Id);

            NetWorkRunTimeParam objRunTime = new NetWorkRunTimeParam();
            objRunTime.BillName = netBillName;
            // The operation name shows the scheme name with system, org and policy names, so a
            // blocked user can see which workbench instance holds the lock.
            LocaleValue operateName = new LocaleValue($"{netBillName.ToString()}-({outacctg.AcctgSys.Name}+{outacctg.AcctgOrg.Name}+{outacctg.AcctPolicy.Name})");
            objRunTime.OperationName = operateName;
            objRunTime.OperationDesc = operateName.ToString();
            this.netCtrl = NetworkCtrlServiceHelper.BeginNetCtrl(this.Context, netObjConfig, objRunTime);
            if (!this.netCtrl.StartSuccess) {
                // 失败
                this.onlyViewMsg = this.netCtrl.Message;
                return false;
            }
            // A successful lock clears any earlier failure message.
            this.onlyViewMsg = string.Empty;
            return true;
        }
    }
}
