/*
 * Drives a multi-step wizard that adjusts foreign-currency balances at period end for receivables
 * or payables. Loading fills the FOrgEntry grid with organisations that may run the action and
 * have no adjustment bill inside their latest closed period. Leaving step one validates the
 * inputs, takes a mutex per checked organisation and loads the adjustment rows, with per-currency
 * total rows added. Leaving step two checks exchange rates, generates the bills and starts a
 * progress bar. The progress poll jumps to the last step once every organisation's schedule row
 * reaches 100. The mutex records are committed on going back, after generation and before closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;


namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// 期末调汇向导
    /// </summary>
    [Description("期末调汇向导")]
    public class AllocateExchangeWizardEdit : AbstractWizardFormPlugIn
    {
        #region Const
        /// <summary>
        /// Step keys compared with e.OldWizardStep.Key in WizardStepChanging; FWizard2 (the
        /// progress step) has no branch there and falls to the default return.
        /// </summary>
        private const string ONEWIZAID = "FWizard0";
        private const string TWOWIZAID = "FWizard1";
        private const string THREEWIZAID = "FWizard2";
        /// <summary>
        /// Key of the final step; OnQueryProgressValue jumps here, and going back from it returns
        /// to step one.
        /// </summary>
        private const string TFourWIZAID = "FWizard3";
        private const string FFINISH = "FFINISH";
        private const string BTN_CANCELKEY = "FCancel";
        private const string BTN_PREVIOUSKEY = "FPrevious";
        private const string BTN_NEXTKEY = "FNext";
        private const string BTN_FINISHKEY = "FFinish";
        /// <summary>
        /// Compared with the upper-cased button key in ButtonClick, so the button key must
        /// upper-case to exactly this text.
        /// </summary>
        private const string FVIEWALLOCATEEXBILL = "FVIEWALLOCATEEXBILL";
        private const string TBEXPORT = "TBEXPORT";
        #endregion

        #region 成员变量
        /// <summary>
        /// 单据头表名
        /// </summary>
        protected string FAllocateExSchedule = "FAllocateExSchedule";
        private List<long> AllocateExOrgList = new List<long>();
        /// <summary>
        /// 单据体表名
        /// </summary>
        protected string FAllocateDataEntry = "FAllocateDataEntry";

        private string fromId = "";
        /// <summary>
        /// 组织名称
        /// </summary>
        private Dictionary<long, string> orgId_Name_Dic = new Dictionary<long, string>();

        // 进度计算数
        private Int32 progress = 0;

        /// <summary>
        /// Shared parameter object, filled by GetData, read by CheckIsSetRateType (EndDate) and
        /// then extended with the data rows before GenAllocateExBill sends it to the service.
        /// </summary>
        private IxbeNo.FIN.Core.Parameters.ArApAllocateExParameters para = new IxbeNo.FIN.Core.Parameters.ArApAllocateExParameters();
        /// <summary>
        /// 是否需要删除业务主键的互斥记录
        /// </summary>
        private bool isDelHXRecordOfNetControl = false;

        /// <summary>
        /// Filled in BeforeEntityExport with the detail entity's field definitions, from which the
        /// export headers are built.
        /// </summary>
        private List<Field> _fields;

        /// <summary>
        /// Organisations the user may act on, loaded in BeforeBindData; SetOrgEntryData reads
        /// FORGID, FName and FNumber from it.
        /// </summary>
        private DynamicObjectCollection orgCollections;
        /// <summary>
        /// 结帐记录
        /// </summary>
        public Dictionary<long, string> orgEndDate_Dic = new Dictionary<long, string>();
        /// <summary>
        /// 期末调汇数据
        /// </summary>
        private DynamicObjectCollection allocateExDataList;
        /// <summary>
        /// 进度条的销售组织
        /// </summary>
        private List<long> settleOrgListSchdule = new List<long>();

        /// <summary>
        /// Name of the first operate result returned by bill generation, passed to the list form as
        /// FIDS when the user views the generated bills.
        /// </summary>
        private string ResAdEndExchange_Id;
        /// <summary>
        /// Mutex results from the latest NetworkControl call; each call replaces the list, and
        /// CommitNetworkControl commits whatever it holds in one batch.
        /// </summary>
        private List<NetworkCtrlResult> networkCtrlResults;
        #endregion

        /// <summary>
        /// 当前系统
        /// </summary>
        protected string SysType
        {
            // Maps the subsystem id text to the system code placed in para.SysType: "5" gives "3",
            // while "6" and every other value give "1".
            get
            {
                switch (this.View.OpenParameter.SubSystemId.ToString())
                {
                    case "5":
                        return "3";
                    case "6":
                        return "1";
                    default:
                        return "1";
                }
            }
        }

        /// <summary>
        /// Rebuilds the FOrgEntry grid as a dynamic list with its filter row shown, by preparing
        /// the control method on the form state and then invoking it on the grid with the same JSON
        /// options.
        /// </summary>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            LayoutInfo layoutInfo = this.View.OpenParameter.FormMetaData.GetLayoutInfo();
            var entityLayout = layoutInfo.GetEntityAppearance("FOrgEntry");
            var jo = entityLayout.CreateControl();
            jo.Put("showFilterRow", true);
            var formState = View.GetService<IDynamicFormState>();
            var entryGrid = View.GetControl<EntryGrid>("FOrgEntry");
            formState.PreInvokeControlMethod(entityLayout, "CreateDyanmicList", jo);
            entryGrid.InvokeControlMethod("CreateDyanmicList", jo, "");
        }


        /// <summary>
        /// 加载组织信息
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {

            // 获取单据类型
            fromId = View.Model.BusinessInfo.GetForm().Id;

            // 加载具有操作权限的组织
            orgCollections = this.GetOrgsWhichAllowToDoAction(fromId);

            // 组织ID与名称
            if (orgCollections != null && orgCollections.Count() > 0)
            {
                // FORGID values must be unique in the collection, because Dictionary.Add rejects a
                // repeated key.
                foreach (var org in orgCollections)
                {
                    orgId_Name_Dic.Add(Convert.ToInt64(org["FORGID"]), Convert.ToString(org["FName"]));
                }

                // Grid filling runs only when at least one permitted organisation was loaded;
                // otherwise the grid keeps its initial content.
                SetOrgEntryData();
            }
        }

        /// <summary>
        /// Lists organisations in order of their latest closed period end, skipping any that
        /// already have an adjustment bill dated inside that period. Example: A closed to the end
        /// of one month with no bill, B closed to a later month end with a bill inside its period;
        /// only A is written, at row 0.
        /// </summary>
        public void SetOrgEntryData()
        {
            if (orgCollections != null && orgCollections.Count() > 0)
            {
                // GetOrgLastestCloseAccountDate must return rows with FORGID, FSTARTDATE and
                // FENDDATE. The ordering puts the earliest period end first.
                var settOrgCollection = GetOrgLastestCloseAccountDate(orgId_Name_Dic.Keys.ToList(), fromId).OrderBy(p => p["FENDDATE"]).ToArray();
                //期末调汇过的组织结算日和结束日期.
                var adjustOrgList = ArApAllocateExcServiceHelper.GetEndAdExChangeBillList(View.Context, fromId);
                // 记录组织结算日重复时填充第一个组织
                List<long> ListAddedOrgId = new List<long>();
                // 记录组织显示顺序
                Int32 i = 0;
                // Only closing records whose organisation is also in the permitted list are
                // considered; the rest are dropped by the lookup below.
                foreach (var settleOrg in settOrgCollection)
                {
                    var org = orgCollections.FirstOrDefault(doc => doc["FORGID"].ToString() == settleOrg["FORGID"].ToString());
                    if (org != null)
                    {
                        //如果已经调过汇
                        var adjustOrg = adjustOrgList.Where(p => p["fsettleorgId"].ToString().Equals(settleOrg["FORGID"].ToString()) && Convert.ToDateTime(p["fdate"].ToString()) >= Convert.ToDateTime(settleOrg["FSTARTDATE"].ToString()) && Convert.ToDateTime(p["fdate"].ToString()) <= Convert.ToDateTime(settleOrg["FENDDATE"].ToString())).FirstOrDefault();
                        // An earlier bill counts only when its fdate lies between the period start
                        // and end, both inclusive; bills outside the period do not hide the
                        // organisation.
                        if (adjustOrg == null)
                        {
                            // Row 0 is written without creating a row, so the grid is expected to
                            // already hold one row. Each later organisation appends a row first,
                            // keeping i equal to the row index.
                            if (i > 0)
                            {
                                View.Model.CreateNewEntryRow("FOrgEntry");
                            }

                            // Dates are stored as short date strings; checkIsPass later parses
                            // them back and compares the end-date text between checked rows.
                            View.Model.SetValue("FBeginDate", Convert.ToDateTime(settleOrg["FSTARTDATE"].ToString()).ToShortDateString(), i);
                            View.Model.SetValue("FEndDate", Convert.ToDateTime(settleOrg["FENDDATE"].ToString()).ToShortDateString(), i);
                            View.Model.SetValue("FSettleOrgNo", Convert.ToString(org["FNumber"]), i);
                            View.Model.SetValue("FSettleOrgName", Convert.ToString(org["FName"]), i);
                            View.Model.SetValue("FSettleOrgID", Convert.ToString(org["FORGID"]), i);
                            ListAddedOrgId.Add(Convert.ToInt64(org["FORGID"]));
                            i++;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates and loads data when leaving a step. Setting e.Cancel keeps the user on the
        /// current step, and JumpWizardStepKey redirects it.
        /// </summary>
        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            // The initial entry into the first step has no previous step, so there is nothing to
            // validate.
            if (e.OldWizardStep == null) return;

            switch (e.OldWizardStep.Key)
            {
                case ONEWIZAID:
                    #region 第一步

                    // Moving backwards from step one needs no checks.
                    if (e.UpDownEnum != NextOrPrevious.Next) return;

                    if (!this.checkIsPass())
                    {
                        e.Cancel = true;
                        return;
                    }
                    // From here on the mutex records must be committed when the form closes, since
                    // checkIsPass has just requested them.
                    this.isDelHXRecordOfNetControl = true;
                    // checkIsPass has confirmed at least one checked row with a shared end date,
                    // which GetData relies on when it takes the first checked row's dates.
                    this.GetData();


                    #endregion
                    break;
                case TWOWIZAID:
                    #region 第二步

                    //如果是上一步则提交网控
                    if (e.UpDownEnum != NextOrPrevious.Next)
                    {
                        // Going back releases the organisation locks, because returning to step
                        // one requests them again.
                        CommitNetworkControl();
                        return;
                    }

                    // 非空
                    if (allocateExDataList == null || allocateExDataList.Count == 0)
                    {
                        // Cancelling keeps the user on the data step with an empty grid until a
                        // new selection is made.
                        e.Cancel = true;
                        View.ShowMessage(ResManager.LoadKDString("没有可进行期末调汇的数据，请返回上一步重新选择！", "0032904000023606", SubSystemType.FI));
                        return;
                    }
                    // 组织期间内按照汇率表，获取不到期间汇率的单据需要给予提示
                    if (!CheckAllocateExData())
                    {
                        // 不允许进入下一步
                        e.Cancel = true;
                        return;
                    }
                    // 产生期末调汇单
                    if (GenAllocateExBill())
                    {
                        // The mutex records are committed once the bills are generated. A failed
                        // generation cancels the step and keeps them.
                        CommitNetworkControl();
                        // 立即开始进度计算的同时，设置按钮为不可用
                        View.GetControl<Button>(BTN_CANCELKEY).Enabled = false;
                        // All navigation buttons stay disabled until the progress poll reaches 100
                        // and re-enables Finish.
                        View.GetControl<Button>(BTN_FINISHKEY).Enabled = false;
                        View.GetControl<Button>(BTN_NEXTKEY).Enabled = false;
                        View.GetControl<Button>(BTN_PREVIOUSKEY).Enabled = false;
                        // 开启进度
                        View.GetControl<ProgressBar>("FProgressBar").Start(2);
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                    #endregion
                    break;
                // Moving forward from the last step is ignored; only Previous is handled.
                case TFourWIZAID:
                    #region 第四步

                    // 无法跳过进度画面
                    if (e.UpDownEnum != NextOrPrevious.Previous) return;

                    // Previous from the final step restarts at organisation selection instead of
                    // the progress step.
                    e.JumpWizardStepKey = ONEWIZAID;

                    // Locks are committed here because a new run requests them again in
                    // checkIsPass.
                    CommitNetworkControl();

                    #endregion
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Returns false, after showing a message, on the first failed rule: generation date,
        /// dimension type and rate type are required; at least one organisation must be checked;
        /// all checked rows must share an end date; and every checked organisation's mutex must be
        /// obtained.
        /// </summary>
        public bool checkIsPass()
        {
            // FOrgEntry rows carry FCheck, FSettleOrgID, FBeginDate and FEndDate as written by
            // SetOrgEntryData.
            DynamicObjectCollection entity = this.Model.DataObject["FOrgEntry"] as DynamicObjectCollection;

            string FExchangeDate = Convert.ToString(this.View.Model.GetValue("FExchangeDate"));
            if (string.IsNullOrWhiteSpace(FExchangeDate))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("期末调汇单将生成到日期必填！", "0032904030041219", Kingdee.BOS.Resource.SubSystemType.FI));
                return false;
            }

            string fExDimentionType = Convert.ToString(this.View.Model.GetValue("FExDimensionType"));
            if (string.IsNullOrWhiteSpace(fExDimentionType))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("调汇维度为必填！", "0032904030041220", Kingdee.BOS.Resource.SubSystemType.FI));
                return false;
            }
            DynamicObject exchangeRateType = this.View.Model.GetValue("FExChangeRateType") as DynamicObject;
            if (exchangeRateType == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("调汇汇率为必填！", "0032904030041221", Kingdee.BOS.Resource.SubSystemType.FI));
                return false;
            }

            string lacknumber = "";
            // Closing dates are re-read here so that a row whose dates differ from the current
            // closing period can be corrected before use.
            DynamicObjectCollection endDateSet = this.GetOrgLastestCloseAccountDate(this.orgId_Name_Dic.Keys.ToList(), View.Model.BusinessInfo.GetForm().Id);
            // 记录应该继续计算的组织
            List<long> currentOrgList = new List<long>();

            foreach (var org in entity)
            {
                if (Convert.ToBoolean(org["FCheck"]))
                {
                    var org2 = endDateSet.FirstOrDefault(doc => doc["FORGID"].ToString() == org["FSettleOrgID"].ToString());
                    // The row is overwritten only when both the start and the end differ from the
                    // current closing period, and the grid is refreshed right away.
                    if (org2 != null && (Convert.ToDateTime(org2["FSTARTDATE"].ToString()) != Convert.ToDateTime(org["FBeginDate"].ToString()) && Convert.ToDateTime(org2["FENDDATE"].ToString()) != Convert.ToDateTime(org["FEndDate"].ToString())))
                    {
                        org["FBeginDate"] = Convert.ToDateTime(org2["FSTARTDATE"].ToString()).ToShortDateString();
                        org["FEndDate"] = Convert.ToDateTime(org2["FENDDATE"].ToString()).ToShortDateString();
                        this.View.UpdateView("FOrgEntry");
                    }
                    // lacknumber holds the previous checked row's end-date text. Example: a first
                    // row ending at one month end followed by a second row with a different end
                    // date stops the check with the mismatch message.
                    if (!string.IsNullOrWhiteSpace(lacknumber) && !lacknumber.Equals(org["FEndDate"].ToString()))
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("所勾选组织的已结帐期间不相同，请重新勾选！", "0032904030041141", Kingdee.BOS.Resource.SubSystemType.FI));
                        return false;
                    }

                    // The end date is read after any correction above, so the comparison uses the
                    // refreshed value.
                    lacknumber = org["FEndDate"].ToString();
                    currentOrgList.Add(Convert.ToInt64(org["FSettleOrgID"]));
                }
            }

            // Reached with an empty list only when no row is checked.
            if (currentOrgList.Count == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择一个结算组织！", "003176000001828", SubSystemType.FIN));
                return false;
            }

            // The mutex is requested only after all field checks pass; the result maps each
            // organisation id to true when its lock was not obtained.
            var result = NetworkControl(currentOrgList);

            // The check stops at the first organisation flagged as locked.
            foreach (long orgid in result.Keys)
            {
                if (result[orgid])
                {
                    // Only the first organisation found locked is reported. Locks already obtained
                    // for the others are committed here.
                    this.CommitNetworkControl();
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("所勾选组织【{0}】有其他用户正在进行期末调汇,请稍后再试！", "0032904000025914", Kingdee.BOS.Resource.SubSystemType.FI), orgId_Name_Dic[orgid]));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 对组织增加期末调汇互斥
        /// </summary>
        /// <param name="orgs"></param>
        /// <returns></returns>
        private Dictionary<long, bool> NetworkControl(List<long> orgs)
        {
            // Each key is an organisation id and each value is true when the mutex could not be
            // started for it.
            Dictionary<long, bool> resultInfo = new Dictionary<long, bool>();

            // One operation definition, built from the form id, is used as both the operation and
            // the single entry of the mutex list for every organisation.
            var formOperation = new FormOperation()
            {
                Id = NetControlOperationIdConst.GL_Allocate,
                Name = ResManager.LoadKDString("期末调汇", "003198000002764", SubSystemType.FI),
                Operation = this.View.BillBusinessInfo.GetForm().Id,
                OperationName = new LocaleValue(ResManager.LoadKDString("期末调汇", "003198000002764", SubSystemType.FI), View.Context.UserLocale.LCID)
            };

            // Form metadata is loaded once and reused for each organisation's request.
            var formMeta = MetaDataServiceHelper.Load(this.Context, this.View.BillBusinessInfo.GetForm().Id, true) as FormMetadata;

            // 互斥操作
            List<FormOperation> lstOpPass = new List<FormOperation>();
            lstOpPass.Add(formOperation);

            // Replaced on each call, so results from an earlier check are no longer held here.
            networkCtrlResults = new List<NetworkCtrlResult>();
            foreach (long orgId in orgs)
            {

                // The organisation id text serves as the mutex key, so two runs for the same
                // organisation conflict.
                var netCtrlResult = NetControlServiceHelper.GetMutexOperationNetCtlResult(this.View.Context,
                    formMeta, formOperation, lstOpPass, orgId.ToString());
                // 记录网控结果
                networkCtrlResults.Add(netCtrlResult);
                // 只允许添加一次
                if (!resultInfo.Keys.Contains(orgId))
                {
                    // A duplicate id still sends a request and records its result for commit, but
                    // only the first outcome is kept in the returned map.
                    resultInfo.Add(orgId, !netCtrlResult.StartSuccess);
                }
            }

            return resultInfo;
        }

        private void CommitNetworkControl()
        {
            // Nothing to commit when no lock was ever requested in this form.
            if (networkCtrlResults == null)
            {
                return;
            }
            NetControlServiceHelper.BatchCommitNetCtrl(this.Context, this.networkCtrlResults);
        }


        /// <summary>
        /// Closing commits the mutex records only after step one has passed; before that, none were
        /// requested through this path.
        /// </summary>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // 如果指定，则单据关闭前统一删除，减少网络请求次数
            if (isDelHXRecordOfNetControl)
            {
                this.CommitNetworkControl();
            }
        }

        /// <summary>
        /// 获取指定组织下最近的期间结束日期
        /// </summary>
        /// <param name="settleOrgs"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        protected virtual DynamicObjectCollection GetOrgLastestCloseAccountDate(List<long> settleOrgs, string formId)
        {
            // Base version returns null; callers enumerate the result, so an override must return
            // rows with FORGID, FSTARTDATE and FENDDATE.
            return null;
        }

        /// <summary>
        /// 获取指定表单下用户具有操作权限的组织
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public virtual DynamicObjectCollection GetOrgsWhichAllowToDoAction(string formId)
        {
            // Base version returns null, which BeforeBindData treats as no organisations; an
            // override supplies rows with FORGID, FName and FNumber.
            return null;
        }



        /// <summary>
        /// 汇率设置检查
        /// </summary>
        /// <returns></returns>
        public List<DynamicObject> CheckIsSetRateType(List<DynamicObject> objRateList)
        {
            // Collects the data rows for which no usable exchange rate exists; an empty result
            // means every row is covered.
            List<DynamicObject> list = new List<DynamicObject>();
            //汇率表
            DynamicObjectCollection orgRateList = this.GetOrgRateList();
            bool flag;
            // For each row the rate table is scanned until a rate with the same exchange type and
            // currency pair is valid on para.EndDate.
            foreach (var item in objRateList)
            {
                // flag is reset per row and per rate, so only the rate that breaks the inner loop
                // can leave it true.
                flag = false;
                foreach (DynamicObject dynamicObject in orgRateList)
                {
                    // Matches a rate stored in the row's own direction, from FCURRENCYID to
                    // FLOCALCURRENCYID.
                    if (Convert.ToString(dynamicObject["FEXCHANGETYPE"]).Equals(Convert.ToString(item["FEXCHANGETYPE"])) && Convert.ToString(dynamicObject["FCURRENCYID"]).Equals(Convert.ToString(item["FCURRENCYID"])) && Convert.ToString(dynamicObject["FLOCALCURRENCYID"]).Equals(Convert.ToString(item["FLOCALCURRENCYID"])))
                    {
                        flag = true;
                    }
                    // Matches a rate stored the other way round. Example: a row from currency 7 to
                    // local 1 is covered by a rate from 1 to 7 of the same type.
                    if (Convert.ToString(dynamicObject["FEXCHANGETYPE"]).Equals(Convert.ToString(item["FEXCHANGETYPE"])) && Convert.ToString(dynamicObject["FLOCALCURRENCYID"]).Equals(Convert.ToString(item["FCURRENCYID"])) && Convert.ToString(dynamicObject["FCURRENCYID"]).Equals(Convert.ToString(item["FLOCALCURRENCYID"])))
                    {
                        flag = true;
                    }
                    // The match counts only when FBegdate <= para.EndDate <= FEndDate; a matching
                    // pair outside that range is discarded and the scan continues.
                    if (flag && Convert.ToDateTime(dynamicObject["FBegdate"]) <= this.para.EndDate && Convert.ToDateTime(dynamicObject["FEndDate"]) >= this.para.EndDate)
                    {
                        break;
                    }
                    flag = false;
                }
                // A row is reported when no rate passed both tests, including when the rate table
                // is empty.
                if (!flag)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Base version returns null; CheckIsSetRateType enumerates it, so an override must return
        /// rows with FEXCHANGETYPE, FCURRENCYID, FLOCALCURRENCYID, FBegdate and FEndDate.
        /// </summary>
        public virtual DynamicObjectCollection GetOrgRateList()
        {
            return null;
        }

        #region 第二步处理方法
        /// <summary>
        /// Copies the wizard choices into para, asks the service for the adjustment rows, then
        /// fills the detail grid and appends the total rows.
        /// </summary>
        private void GetData()
        {
            DynamicObjectCollection entity = this.Model.DataObject["FOrgEntry"] as DynamicObjectCollection;

            // SettOrgIds keeps any duplicates from the grid, while the progress list below holds
            // each id only once.
            para.SettOrgIds = entity.Where(p => Convert.ToBoolean(p["FCheck"])).Select(p => Convert.ToInt64(p["FSettleOrgID"])).ToList();
            // The progress list is rebuilt on each run, so its count matches the organisations of
            // the current run.
            settleOrgListSchdule.Clear();
            foreach (var SettleID in para.SettOrgIds)
            {
                if (!settleOrgListSchdule.Contains(SettleID))
                {
                    settleOrgListSchdule.Add(SettleID);
                }
            }
            // Both dates come from the first checked row; checkIsPass has already required every
            // checked row to share the same end date.
            para.BeginDate = entity.Where(p => Convert.ToBoolean(p["FCheck"])).Select(p => Convert.ToDateTime(p["FBeginDate"])).First();
            para.EndDate = entity.Where(p => Convert.ToBoolean(p["FCheck"])).Select(p => Convert.ToDateTime(p["FEndDate"])).First();
            para.GenDate = Convert.ToDateTime(this.View.Model.GetValue("FExchangeDate"));
            DynamicObject dynamicObject = this.View.Model.GetValue("FExChangeRateType") as DynamicObject;
            // The rate type field is required by checkIsPass, so the object is present here and
            // its Id is used.
            para.ExchangeRateType = Convert.ToInt64(dynamicObject["Id"]);
            para.ExDimensionType = this.View.Model.GetValue("FExDimensionType").ToString();
            para.SysType = SysType;
            para.ECType = this.View.Model.GetValue("FECType").ToString();
            // The result is kept for the later rate check and bill generation in the next step.
            this.allocateExDataList = ArApAllocateExcServiceHelper.GetData(this.View.Context, para);
            // Must run before SetSumField: it rounds the amounts inside the data rows, and the
            // totals then add up the rounded values.
            SetEntityDate(allocateExDataList);
            SetSumField(allocateExDataList);
        }

        /// <summary>
        /// Rebuilds the detail grid with one row per data row, numbered from 1; an empty or null
        /// result just clears the grid.
        /// </summary>
        private void SetEntityDate(DynamicObjectCollection datas)
        {

            if (datas == null || datas.Count == 0)
            {
                this.View.Model.DeleteEntryData(FAllocateDataEntry);

                return;
            }

            // 先清空
            var table1 = this.Model.DataObject[FAllocateDataEntry] as DynamicObjectCollection;
            // Old rows are removed before appending, so indexes 0 to n-1 line up with the data
            // rows.
            if (table1.Count > 0)
            {
                this.View.Model.DeleteEntryData(FAllocateDataEntry);
            }

            int index = 0;
            int SeqNo = 1;
            foreach (var data in datas)
            {
                // Every detail row is appended after clearing.
                this.View.Model.CreateNewEntryRow(FAllocateDataEntry);

                this.View.Model.SetValue("FSEQNO", SeqNo, index);
                this.View.Model.SetValue("FCONTACTUNITTYPE", data["FCONTACTUNITTYPE"], index);
                this.View.Model.SetValue("FCONTACTUNIT", data["FCONTACTUNIT"], index);
                this.View.Model.SetValue("FSETTLEORGID_E", data["FSETTLEORGID"], index);
                this.View.Model.SetValue("FACCOUNTSYSTEMID", data["FACCOUNTSYSTEM"], index);
                this.View.Model.SetValue("FBILLSELECT", data["FBILLSELECT"], index);
                this.View.Model.SetValue("FBILLTYPEID", data["FBILLTYPEID"], index);
                this.View.Model.SetValue("FEXCHANGETYPE", data["FEXCHANGETYPE"], index);
                this.View.Model.SetValue("FEXCHANGERATE_E", data["FEXCHANGERATE"], index);
                this.View.Model.SetValue("FCURRENCYID", data["FCURRENCYID"], index);
                this.View.Model.SetValue("FLOCALCURRENCYID", data["FLOCALCURRENCYID"], index);
                this.View.Model.SetValue("FCURRENCYNAME", data["FCURRENCYNAME"], index);
                this.View.Model.SetValue("FLOCALCURRENCYNAME", data["FLOCALCURRENCYNAME"], index);
                // Foreign amounts use FAMOUNTDIGITSFOR and local amounts use FAMOUNTDIGITSLOCAL.
                // The rounded value is written back into the data row, so generation and totals
                // see the same figures.
                data["FAMOUNTFOR"] = this.GetValueWithScale(data["FAMOUNTFOR"], Convert.ToInt16(data["FAMOUNTDIGITSFOR"]));
                this.View.Model.SetValue("FAMOUNTFOR", data["FAMOUNTFOR"], index);
                data["FAMOUNTBEFORE"] = this.GetValueWithScale(data["FAMOUNTBEFORE"], Convert.ToInt16(data["FAMOUNTDIGITSLOCAL"]));
                this.View.Model.SetValue("FAMOUNTBEFORE", data["FAMOUNTBEFORE"], index);
                data["FAMOUNTAFTER"] = this.GetValueWithScale(data["FAMOUNTAFTER"], Convert.ToInt16(data["FAMOUNTDIGITSLOCAL"]));
                this.View.Model.SetValue("FAMOUNTAFTER", data["FAMOUNTAFTER"], index);
                data["FADJEXCAMOUNT"] = this.GetValueWithScale(data["FADJEXCAMOUNT"], Convert.ToInt16(data["FAMOUNTDIGITSLOCAL"]));
                this.View.Model.SetValue("FADJEXCAMOUNT", data["FADJEXCAMOUNT"], index);

                this.View.Model.SetValue("FSALEORGID", data["FSALEORGID"], index);
                this.View.Model.SetValue("FSALEDEPTID", data["FSALEDEPTID"], index);
                this.View.Model.SetValue("FSALEERID", data["FSALEERID"], index);
                this.View.Model.SetValue("FPAYORGID", data["FPAYORGID"], index);
                // A value of "0" becomes false; any other value is shown as true.
                this.View.Model.SetValue("FISONLYPREREC", data["FISONLYPREREC"].Equals("0") ? false : true, index);

                index++;
                SeqNo++;
            }
            // Refreshes the grid once after all rows are set, not after every row.
            this.View.UpdateView(FAllocateDataEntry);
        }
        /// <summary>
        /// 添加合计行
        /// </summary>
        /// <param name="datas"></param>
        private void SetSumField(DynamicObjectCollection datas)
        {
            //判断是不是第一次合计，如果是，则要追加
            int index = 0;
            // 先清空
            if (datas == null || datas.Count == 0)
            {
                this.View.Model.DeleteEntryData(FAllocateDataEntry);
                return;
            }
            else
            {
                // Totals start after the detail rows. Example: 5 detail rows and 2 currency groups
                // put the total rows at indexes 5 and 6.
                index = datas.Count;
            }

            var sumLabel = ResManager.LoadKDString("合计", "0032904000026112", SubSystemType.FI);
            //需要处理的币别
            Dictionary<string, List<DynamicObject>> oldRateTable = datas.GroupBy(p => string.Format("{0}&{1}&{2}", p["FSETTLEORGID"], p["FCURRENCYID"], p["FLOCALCURRENCYID"])).ToDictionary(x => x.Key, y => y.ToList());
            // Rows are grouped by organisation, currency and local currency joined with '&'. The
            // key is split again to fill the total row, so the ids themselves must not contain
            // '&'.
            decimal forAmt, afterAmt, beforeAmt, adjustAmt;

            foreach (var key in oldRateTable.Keys)
            {
                forAmt = new decimal(0);
                beforeAmt = new decimal(0);
                afterAmt = new decimal(0);
                adjustAmt = new decimal(0);

                // The four amount columns are added up per group, using the values already rounded
                // by SetEntityDate.
                foreach (var data in oldRateTable[key])
                {
                    forAmt += Convert.ToDecimal(data["FAMOUNTFOR"]);
                    beforeAmt += Convert.ToDecimal(data["FAMOUNTBEFORE"]);
                    afterAmt += Convert.ToDecimal(data["FAMOUNTAFTER"]);
                    adjustAmt += Convert.ToDecimal(data["FADJEXCAMOUNT"]);
                }
                this.View.Model.CreateNewEntryRow(FAllocateDataEntry);
                // The sequence column holds the localised total label instead of a number, marking
                // these rows as totals.
                this.View.Model.SetValue("FSEQNO", sumLabel, index);
                this.View.Model.SetValue("FSETTLEORGID_E", key.Split('&')[0], index);
                this.View.Model.SetValue("FCURRENCYID", key.Split('&')[1], index);
                this.View.Model.SetValue("FCURRENCYNAME", oldRateTable[key].First()["FCURRENCYNAME"], index);
                this.View.Model.SetValue("FLOCALCURRENCYID", key.Split('&')[2], index);
                this.View.Model.SetValue("FLOCALCURRENCYNAME", oldRateTable[key].First()["FLOCALCURRENCYNAME"], index);
                this.View.Model.SetValue("FAMOUNTFOR", forAmt, index);
                this.View.Model.SetValue("FAMOUNTBEFORE", beforeAmt, index);
                this.View.Model.SetValue("FAMOUNTAFTER", afterAmt, index);
                this.View.Model.SetValue("FADJEXCAMOUNT", adjustAmt, index);

                // The whole detail grid becomes read-only once totals are added, and each total
                // row is coloured.
                var control = this.View.GetControl<EntryGrid>(FAllocateDataEntry);

                control.Enabled = false;
                control.SetRowBackcolor("#FF0000", index);
                index++;
            }
            this.View.UpdateView(FAllocateDataEntry);

        }

        #endregion

        #region 第三步方法

        //进度计算
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            // Progress is all or nothing: the value stays 0 until every organisation's schedule
            // row reads 100, then it becomes 100.
            e.Caption = ResManager.LoadKDString("正在进行期末调汇计算", "0032904000026113", SubSystemType.FI);
            int id = 0;
            int number = 0;
            // A missing schedule entity leaves the value unset.
            var dd = this.Model.DataObject[FAllocateExSchedule] as DynamicObjectCollection;
            if (dd == null)
            {
                return;
            }
            foreach (var dict in dd)
            {
                // Counts schedule rows already marked complete; SetScheduleValue marks every row
                // 100 as soon as generation succeeds.
                if (Convert.ToInt64(dict["FSchedule"]) == 100)
                {
                    number++;
                }
            }
            // Example: three organisations with three rows at 100 give 3 >= 3 and complete. An
            // empty organisation list also completes on the first poll.
            if (number >= settleOrgListSchdule.Count)
            {
                id = 100;
            }

            e.Value = id;

            if (id >= 100)
            {
                // Completion moves to the final step and re-enables only Finish; the other buttons
                // stay disabled.
                this.View.JumpToWizardStep(TFourWIZAID, true);
                this.View.GetControl<Button>(BTN_FINISHKEY).Enabled = true;
            }
        }

        /// <summary>
        /// 查看期末调汇单
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // The key is upper-cased before comparison, so the button can be named in any case.
            switch (e.Key.ToUpperInvariant())
            {
                case FVIEWALLOCATEEXBILL:
                    this.ShowAllocateExBill();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 显示期末调汇单
        /// </summary>
        private void ShowAllocateExBill()
        {
            ListShowParameter pt = new ListShowParameter();
            // A system code of "3" opens the receivable list, and every other code opens the
            // payable list.
            pt.FormId = this.SysType == "3" ? "AR_AdFinalExchangeRate" : "AP_AdFinalExchangeRate";
            pt.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // Passes the id captured after generation so the list can show the generated bills.
            pt.CustomComplexParams.Add("FIDS", this.ResAdEndExchange_Id);
            this.View.ShowForm(pt);
        }
        #endregion

        #region 第二步生成动态进度的方法
        /// <summary>
        /// 检查获取不到期间汇率的数据
        /// </summary>
        private bool CheckAllocateExData()
        {
            OperateResultCollection opResults = new OperateResultCollection();
            // Every data row is checked against the rate table for para.EndDate.
            List<DynamicObject> listCheckIsSetRateType = this.CheckIsSetRateType(allocateExDataList.Select(p => p).ToList());
            if (listCheckIsSetRateType.Count > 0)
            {
                foreach (var checkIsSetRateType in listCheckIsSetRateType)
                {
                    string orgName = string.Empty;
                    // An organisation missing from the name map is shown with an empty name
                    // instead of failing.
                    if (orgId_Name_Dic.ContainsKey(Convert.ToInt64(checkIsSetRateType["FSETTLEORGID"])))
                    {
                        orgName = orgId_Name_Dic[Convert.ToInt64(checkIsSetRateType["FSETTLEORGID"])];
                    }

                    OperateResult operResult = new OperateResult()
                    {
                        Message = string.Format(ResManager.LoadKDString("组织[{0}]在汇率体系中原币为[{1}],目标币为[{2}]没有设置调汇汇率或该汇率类型未审核，请在汇率体系中先设置调汇汇率!", "0032904000026683", SubSystemType.FI), orgName, Convert.ToString(checkIsSetRateType["fcurrencyname"]), Convert.ToString(checkIsSetRateType["flocalcurrencyname"])),
                        Name = ResManager.LoadKDString("提示", "003192000014662", SubSystemType.FI),
                        MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Error,
                        SuccessStatus = false
                    };
                    opResults.Add(operResult);
                }

                // All missing-rate messages are shown together in one batch dialog, and the step
                // is blocked.
                this.View.ShowOperateResult(opResults, "BOS_BatchTips");
                return false;

            }

            return true;

        }

        /// <summary>
        /// 生成期末调汇单
        /// </summary>
        private bool GenAllocateExBill()
        {
            try
            {
                // With no data rows nothing is generated and the method still returns true;
                // WizardStepChanging has already rejected an empty list.
                if (allocateExDataList != null && allocateExDataList.Count > 0)
                {
                    IOperationResult response = new OperationResult();
                    para.AllocateExDataList = allocateExDataList;
                    // para already holds the run's choices from GetData; the data rows are
                    // attached just before the call.
                    response = ArApAllocateExcServiceHelper.GenAllocateExBill(this.View.Context, para);
                    //加入错误信息
                    if (!response.IsSuccess || response.ValidationErrors.Count > 0)
                    {
                        // Validation errors and failed operate results are gathered into one list.
                        // When both are empty, a generic failure message is shown instead.
                        OperateResultCollection errResults = new OperateResultCollection();
                        foreach (var err in response.ValidationErrors)
                        {
                            errResults.Add(new OperateResult()
                            {
                                Message = err.Message,
                                Name = ResManager.LoadKDString("提示", "003192000014662", SubSystemType.FI),
                                MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Error,
                                SuccessStatus = false
                            });
                        }
                        if (response.OperateResult != null)
                        {
                            foreach (var opRes in response.OperateResult.Where(p => !p.SuccessStatus))
                            {
                                errResults.Add(opRes);
                            }
                        }
                        if (errResults.Count > 0)
                        {
                            this.View.ShowOperateResult(errResults, "BOS_BatchTips");
                        }
                        else
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("期末调汇单产生失败", "0032904000026115", SubSystemType.FI));
                        }
                        return false;
                    }

                    // Schedule rows are set to complete right away, so the first progress poll
                    // finishes the wizard.
                    this.SetScheduleValue();
                    // The first operate result's Name is kept as the id for viewing the bills;
                    // success is assumed to return at least one result.
                    this.ResAdEndExchange_Id = response.OperateResult.Select(p => p.Name).First();
                }
            }
            catch (CommunicationException)
            {
                // A service communication failure is reported to the user and cancels the step
                // without logging.
                this.View.ShowErrMessage(ResManager.LoadKDString("期末调汇单产生失败", "0032904000026115", SubSystemType.FI));
                return false;
            }
            catch (Exception ex)
            {
                // Any other error is logged under "ARAP" and rethrown to the caller.
                Logger.Error("ARAP", ex.Message, ex);
                throw ex;
            }


            return true;
        }
        /// <summary>
        /// 添加进度条组织
        /// </summary>
        private void SetScheduleValue()
        {
            // Rebuilds the schedule with one row per distinct organisation in the run.
            var table1 = this.Model.DataObject[FAllocateExSchedule] as DynamicObjectCollection;
            if (table1.Count > 0)
            {
                this.View.Model.DeleteEntryData(FAllocateExSchedule);
            }
            int index = 0;
            foreach (var org in this.settleOrgListSchdule)
            {
                // A schedule row is created for every organisation after clearing.
                this.View.Model.CreateNewEntryRow(FAllocateExSchedule);
                this.View.Model.SetValue("FSettOrgId", org, index);
                // Each organisation is marked 100 at once; OnQueryProgressValue compares the count
                // of such rows with the organisation count.
                this.View.Model.SetValue("FSchedule", 100, index);

                index++;
            }
            this.View.UpdateView(FAllocateExSchedule);
        }



        /// <summary>
        /// 应收调汇->在导出的sheet页下,我们要按照新格式展示该数据,将FAllocateDataEntry分录字段作为表头
        /// </summary>
        /// <param name="e"></param>

        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            // 1.根据选中的分录ID取到定义中的字段集合Caption
            var entryDetailSchem = View.BusinessInfo.GetEntity(FAllocateDataEntry);
            // Read for the entity's layout; the headers below are built from the entity's field
            // definitions.
            var layout = View.LayoutInfo.GetEntityAppearance(FAllocateDataEntry).Layoutinfo;
            var layoutControls = layout.Controls;

            _fields = entryDetailSchem.Fields;

            // 2.取出分录数据源
            DynamicObjectCollection dataCollection = (DynamicObjectCollection)this.Model.DataObject[FAllocateDataEntry];
            // Exports the detail grid's rows as shown, including the appended total rows.
            e.DataSource[FAllocateDataEntry] = dataCollection.ToList();


            #region 附加字段一起导出
            // 3.循环分录字段，生成需要导出的excel模版字段
            List<ExcelField> dynamicFields = new List<ExcelField>();

            // One Excel column per field of the detail entity, with the field's property name as
            // the column key and its property type as the column type.
            foreach (var dynamicProperty in _fields)
            {
                var myCaption = Convert.ToString(dynamicProperty.Name[this.Context.UserLocale.LCID]);

                // These headers replace the default export headers for the detail sheet.
                dynamicFields.Add(new ExcelField
                {
                    Caption = (string)dynamicProperty.Name,
                    FieldName = dynamicProperty.PropertyName,
                    ColumnType = dynamicProperty.DynamicProperty.PropertyType
                });


            }
            #endregion
            //4.将当前的头部字段(FAllocateDataEntry)传给sheet页下的FAllocateDataEntry列表接口,并覆盖原有的表头
            e.Headers[FAllocateDataEntry] = dynamicFields;
            // 5.设置文件名
            e.CustomFileName = string.Format("{0}_{1}", TimeServiceHelper.GetSystemDateTime(this.Context).ToString("yyyyMMddHHmmss"), ResManager.LoadKDString("期末调汇导出数据", "0032904000026116", SubSystemType.FI));
        }

        #endregion

        #region 通用方法
        /// <summary>
        /// 根据小数位数获取字段的值
        /// </summary>
        /// <param name="oldValue">原始值</param>
        /// <param name="sacle">小数位数</param>
        /// <returns></returns>
        protected object GetValueWithScale(object oldValue, short sacle)
        {
            // Empty, null or whitespace input becomes the text "0", so the grid and the totals get
            // a zero instead of a blank.
            string result = "0";
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(oldValue))
            {
                return result;
            }
            // The rounded value comes back from FINCommonFunc as text; callers store it in the
            // data row and the grid, and Convert.ToDecimal in SetSumField reads it back.
            result = FINCommonFunc.GetAmountValueWithScale(oldValue, sacle);

            return result;
        }
        #endregion
    }
}
