/*
 * Runs a start/stop form for accounting dimensions, each a combination of accounting system,
 * accounting organization and accounting policy, for either the HS or the CB subsystem. Derived
 * classes choose the subsystem and the permission item ids, and they perform the actual enable and
 * disable calls. OnInitialize calls Init, whose settings fix the form id used for dimension
 * lookup, permission checks and logging; binding then fills FEntity with one row per dimension. A
 * toolbar click clears the FErrEntity message grid and runs Check, then either proceeds to StartHS
 * or StopHS or logs a failure. Check and the start/stop steps share _RowResults, a list of
 * messages keyed by row index: a row that already has a message is skipped when start parameters
 * are gathered, and the list is rendered into FErrEntity and emptied after each run.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.CostRelated
{
    /// <summary>
    /// Derived classes supply Init, EnableHS and DisableHS, and can add per-row checks through
    /// CheckRowDataForSpecial; everything else here is shared by both subsystems.
    /// </summary>
    public abstract class AbstractStartEnableEdit : Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn
    {
        private const string FMAINORGID = "FMainOrgID";
        private const string FISDEFAULT = "FISDefault";
        /// <summary>
        /// Model field keys of the dimension entry rows, exposed to derived classes for reading or
        /// setting row values.
        /// </summary>
        protected const string FACCTGSYSID = "FACCTGSYSID";
        protected const string FFinOrgID = "FFinOrgID";
        protected const string FAcctPolicyId = "FAcctPolicyId";
        protected const string FStartYear = "FStartYear";
        protected const string FStartPeriod = "FStartPeriod";
        protected const string FCurYear = "FCurYear";
        protected const string FCurPeriod = "FCurPeriod";
        /// <summary>
        /// Set once in OnInitialize from EnableSystemKey: HS gives HS_STARTHS, any other value
        /// gives CB_STARTENABLE. It is passed to the dimension lookup in BindEntryData and Check
        /// and is written as the object type of every log entry.
        /// </summary>
        private string _billFormId;
        /// <summary>
        /// Assigned by the derived Init; its enum name, HS or CB, is passed as a string to the
        /// dimension lookup and also decides the form id.
        /// </summary>
        protected AbstractStartEnableEdit.EnableSystem EnableSystemKey;
        /// <summary>
        /// 权限项目ID 启用权限项目id
        /// </summary>
        protected string EnablePermissionId;
        /// <summary>
        /// 权限项目ID 反启用权限项目id
        /// </summary>
        protected string DisablePermissionId;
        /// <summary>
        /// 返回的结果集
        /// </summary>
        private List<KeyValuePair<int, IOperationResult>> _RowResults = new List<KeyValuePair<int, IOperationResult>>();

        /// <summary>
        /// Must assign EnableSystemKey, EnablePermissionId and DisablePermissionId, because
        /// OnInitialize reads EnableSystemKey right after this call and later binding and checks
        /// read the permission ids.
        /// </summary>
        protected abstract void Init();

        /// <summary>
        /// 启用核算系统
        /// </summary>
        /// <param name="rowSelected"></param>
        /// <param name="startObjs"></param>
        protected abstract void EnableHS(System.Collections.Generic.List<int> rowSelected, System.Collections.Generic.List<IxbeNo.FIN.Core.Object.HSStartObject> startObjs);

        /// <summary>
        /// Called by StopHS once per start object, in the order the rows were ticked; a result with
        /// IsSuccess true makes StopHS reset the flag fields of every entry row the object carries.
        /// </summary>
        protected abstract IOperationResult DisableHS(IxbeNo.FIN.Core.Object.HSStartObject startObj);

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Init has to run before the form id is chosen because that choice reads
            // EnableSystemKey.
            this.Init();
            if (this.EnableSystemKey == AbstractStartEnableEdit.EnableSystem.HS)
                this._billFormId = "HS_STARTHS";
            else
                this._billFormId = "CB_STARTENABLE";
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            BaseFunction.SetSimplizationColumns(this.View, "FErrEntity", "FErrEntrySeq");
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Rows are rebuilt from the server on every bind, and the progress style on FPanel2 is
            // switched off afterwards.
            this.BindEntryData();
            this.SetPanelVisible(false);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // Keeps the current year and period equal to the start year and period on the same
            // row. For example, setting FStartPeriod to 3 on row 1 writes 3 into FCurPeriod of row
            // 1. Changes to any other field are ignored.
            string upperInvariant = e.Field.Key.ToUpperInvariant();
            if (!(upperInvariant == "FSTARTYEAR"))
            {
                object obj;
                if (!(upperInvariant == "FSTARTPERIOD"))
                    return;
                else
                    obj = this.View.Model.GetValue("FStartPeriod", e.Row);
                this.View.Model.SetValue("FCurPeriod", obj, e.Row);
            }
            else
            {
                object obj = this.View.Model.GetValue("FStartYear", e.Row);
                this.View.Model.SetValue("FCurYear", obj, e.Row);
            }
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBSTART":
                    // Messages from an earlier run are removed before checking, so the grid shows
                    // only this run's results.
                    this.View.Model.DeleteEntryData("FErrEntity");
                    if (!this.Check(true))
                    {
                        // A failed check is logged as a failed start; the messages Check collected
                        // are shown further down.
                        this.WriteLog(false, true);
                        break;
                    }
                    this.StartHS();
                    break;
                case "TBSTOP":
                    this.View.Model.DeleteEntryData("FErrEntity");
                    if (this.Check(false))
                    {
                        this.StopHS();
                        break;
                    }
                    this.WriteLog(false, false);
                    break;
                case "TBQUIT":
                    this.View.Close();
                    break;
            }
            // Quit closes the view, so nothing is shown. For start and stop, the accumulated
            // messages are rendered and the list emptied. After StopHS the list has already been
            // replaced by an empty one, so this call appends no rows.
            if (e.BarItemKey.ToUpperInvariant() == "TBQUIT")
                return;
            this.ShowMessage((IEnumerable<KeyValuePair<int, IOperationResult>>)this._RowResults);
            this._RowResults.Clear();
        }

        private void SetPanelVisible(bool visible)
        {
            // FPanel2 may be absent from the layout, in which case the style change is skipped.
            if (this.View.LayoutInfo.GetControlAppearance("FPanel2") == null)
                return;
            this.View.StyleManager.SetVisible("FPanel2", "style_Progress", visible);
        }

        /// <summary>
        /// 绑定分录数据
        /// </summary>
        public virtual void BindEntryData()
        {
            List<string> permItemIdList = new List<string>();
            permItemIdList.Add(this.EnablePermissionId);
            permItemIdList.Add(this.DisablePermissionId);
            List<CalDimension> dimesionList = CommonServiceHelper.GetAllMatchCalDimesion(this.Context, this.EnableSystemKey.ToString(), this._billFormId, permItemIdList);
            // With no matching dimension the method returns before clearing anything, so the rows
            // already in both grids stay.
            if (dimesionList.Count == 0)
                return;
            // Running 0-based row index: SEQ is this value plus 1, and SetYearNPeriod uses it to
            // read the row back.
            int GStartFlag = 0;
            this.Model.DeleteEntryData("FErrEntity");
            this.Model.DeleteEntryData("FEntity");
            string flagText = "";
            Entity entity = this.View.Model.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
            // Rows are sorted by system id, then organization id, then policy id. Every row index
            // used later by Check, GetRowSelectedNStartObjs and the messages follows this order.
            List<CalDimension> list = dimesionList.OrderBy<CalDimension, long>((Func<CalDimension, long>)(o => o.AcctSystemId)).ThenBy<CalDimension, long>((Func<CalDimension, long>)(o => o.AcctOrgId)).ThenBy<CalDimension, long>((Func<CalDimension, long>)(o => o.AcctPolicyId)).ToList<CalDimension>();
            this.View.Model.BeginIniti();
            foreach (CalDimension calDimension in list)
            {
                DynamicObject dynamicObject = new DynamicObject(entity.DynamicObjectType);
                // Flag text is the localized yes for a started dimension and no otherwise;
                // FFLAGHIDDEN carries the same state as 1 or 0.
                flagText = calDimension.IsStarted ? ResManager.LoadKDString("是", "003043000000571", SubSystemType.FIN) : ResManager.LoadKDString("否", "003043000000574", SubSystemType.FIN);
                dynamicObject["SEQ"] = (object)(GStartFlag + 1);
                dynamicObject["ACCTGSYSID_ID"] = (object)calDimension.AcctSystemId;
                dynamicObject["FINORGID_ID"] = (object)calDimension.AcctOrgId;
                dynamicObject["ACCTPOLICYID_ID"] = (object)calDimension.AcctPolicyId;
                // Check compares this value as the strings "1" and "0", and HsCallBack and StopHS
                // write it back as those strings.
                dynamicObject["FFLAGHIDDEN"] = (object)System.Convert.ToInt32(calDimension.IsStarted);
                dynamicObject["FFLAG"] = (object)flagText;
                // Only rows of the default system that are not yet started are pre-ticked.
                // IsDefSys true with IsStarted false gives true; a started default row and any
                // non-default row start unticked.
                dynamicObject["CHECKBOX"] = (object)(calDimension.IsDefSys && !calDimension.IsStarted);
                dynamicObject["FISMANDATORY"] = (object)System.Convert.ToInt32(calDimension.IsDefSys);
                dynamicObject["ISENDINIT"] = (object)System.Convert.ToInt32(calDimension.IsEndInit);
                entityDataObject.Add(dynamicObject);
                // Called after the row is added because SetYearNPeriod reads the row back from the
                // model by this index.
                this.SetYearNPeriod(calDimension, GStartFlag);
                ++GStartFlag;
            }
            // Fills the referenced base-data objects for system, organization and policy from the
            // ids just set. Later code reads these objects, such as NAME in
            // GetRowSelectedNStartObjs and the Id of FinOrgID in Check.
            DBServiceHelper.LoadReferenceObject(this.Context, entityDataObject.ToArray<DynamicObject>(), entity.DynamicObjectType, false);
            this.View.Model.EndIniti();
            this.View.UpdateView("FEntity");
        }

        /// <summary>设置会计年度会计期间</summary>
        /// <param name="dime"></param>
        /// <param name="row"></param>
        public virtual void SetYearNPeriod(CalDimension dime, int row)
        {
            int startYear = dime.StartYear;
            int startPeriod = dime.StartPeriod;
            int curYear = dime.CurYear;
            int curPeriod = dime.CurPeriod;
            CommonServiceHelper.GetSystemStartYearPeriod(this.Context, dime.AcctSystemId, dime.AcctOrgId, dime.AcctPolicyId, "HS");
            CommonServiceHelper.GetSystemCurYearPeriod(this.Context, dime.AcctSystemId, dime.AcctOrgId, dime.AcctPolicyId, "HS");
            Entity entity = this.View.Model.BusinessInfo.GetEntity("FEntity");
            // Reads back the row that BindEntryData has just appended at this index.
            DynamicObject entityDataObject = this.View.Model.GetEntityDataObject(entity, row);
            // A start year of 0 means the dimension has no stored start, so the policy's year and
            // period info supplies both start and current values. For example, FYear Y and FPeriod
            // 4 set start and current to Y and 4. If that info is null the zeros stay, and Check
            // later reports the row.
            if (startYear == 0)
            {
                JSONObject yearPeriodInfoByPolicy = CommonServiceHelper.GetYearPeriodInfoByPolicy(this.Context, System.Convert.ToInt64(entityDataObject["ACCTPOLICYID_ID"]), null);
                if (yearPeriodInfoByPolicy != null)
                {
                    startYear = System.Convert.ToInt32(yearPeriodInfoByPolicy["FYear"]);
                    startPeriod = System.Convert.ToInt32(yearPeriodInfoByPolicy["FPeriod"]);
                    curYear = startYear;
                    curPeriod = startPeriod;
                }
            }
            entityDataObject["StartYear"] = (object)startYear;
            entityDataObject["StartPeriod"] = (object)startPeriod;
            entityDataObject["CurYear"] = (object)curYear;
            entityDataObject["CurPeriod"] = (object)curPeriod;
        }

        /// <summary>检查当前会计体系是否符合启用要求</summary>
        /// <param name="isStart"> 是否启用,true启用,false反启用</param>
        /// <returns></returns>
        protected virtual bool Check(bool isStart)
        {
            string operateName = isStart ? ResManager.LoadKDString("启用", "003043000001000", SubSystemType.FIN) : ResManager.LoadKDString("反启用", "003043000001003", SubSystemType.FIN);
            string permItemId = isStart ? this.EnablePermissionId : this.DisablePermissionId;
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FENTITY"));
            // Only ticked rows are checked; the same filter is applied again in
            // GetRowSelectedNStartObjs.
            List<DynamicObject> list = entityDataObject.Where<DynamicObject>((Func<DynamicObject, bool>)(o => o.GetValue<bool>("CHECKBOX"))).ToList<DynamicObject>();
            // With nothing ticked, one message replaces the grid directly and false is returned
            // without adding anything to _RowResults.
            if (list.Count == 0)
            {
                this.ShowErrMessage(ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ResManager.LoadKDString("失败", "003043000000565", SubSystemType.FIN), string.Format(ResManager.LoadKDString("请选择需要{0}的会计政策！", "003192000011313", SubSystemType.FIN), (object)operateName));
                return false;
            }
            // If no organization is permitted for this permission item, the whole check stops with
            // one direct message.
            List<long> permissionOrgIds = this.GetPermissionOrgIds(permItemId);
            if (permissionOrgIds.Count == 0)
            {
                this.ShowErrMessage(ResManager.LoadKDString("权限验证", "003192000011311", SubSystemType.FIN), ResManager.LoadKDString("失败", "003043000000565", SubSystemType.FIN), string.Format(ResManager.LoadKDString("当前用户没有{0}的权限", "003006000001933", SubSystemType.FIN), (object)operateName));
                return false;
            }
            bool isEndInit = false;
            bool isChecked = false;
            string flagHidden = "0";
            int index = 0;
            // Every problem found for a row goes into _RowResults under that row's index, so one
            // row can hold several entries.
            foreach (DynamicObject obj in list)
            {
                index = entityDataObject.IndexOf(obj);
                isChecked = obj.GetValue<bool>("CHECKBOX");
                flagHidden = obj.GetValue<string>("FFlagHidden");
                if (!isChecked)
                {
                    if (this.EnableSystemKey == AbstractStartEnableEdit.EnableSystem.HS && obj.GetValue<string>("FIsMandatory") == "1" && flagHidden != "1")
                    {
                        if (isStart)
                            this.AddErrMessage(index, ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行会计政策是默认会计政策,请先启用默认会计政策下的存货核算系统！", "003043000001039", SubSystemType.FIN), (object)(index + 1)));
                    }
                }
                else
                {
                    // A row whose organization id is not among the permitted ids gets a permission
                    // error and skips the remaining checks for that row.
                    DynamicObject DFinOrg = obj.GetValue<DynamicObject>("FinOrgID");
                    if (!permissionOrgIds.Contains(DFinOrg.GetValue<long>("Id")))
                    {
                        this.AddErrMessage(index, ResManager.LoadKDString("权限验证", "003192000011311", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行核算组织,当前用户没有{1}的权限！", "003192000011314", SubSystemType.FIN), (object)(index + 1), (object)operateName));
                    }
                    else
                    {
                        // Starting a row that is already started, or stopping one that is not, is
                        // an error, but the later checks for that row still run.
                        if (flagHidden == "1" && isStart)
                            this.AddErrMessage(index, ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行已启用！", "003192000010391", SubSystemType.FIN), (object)(index + 1)));
                        else if (flagHidden == "0" && !isStart)
                            this.AddErrMessage(index, ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行未启用！", "003192000010392", SubSystemType.FIN), (object)(index + 1)));
                        List<string> permItemIdList = new List<string>();
                        permItemIdList.Add(this.EnablePermissionId);
                        permItemIdList.Add(this.DisablePermissionId);
                        // The dimensions are fetched again for each ticked row and matched on
                        // system, organization and policy ids to read IsEndInit. If the fetch is
                        // empty or nothing matches, Check returns false at once without adding a
                        // message.
                        List<CalDimension> dimesionList = CommonServiceHelper.GetAllMatchCalDimesion(this.Context, this.EnableSystemKey.ToString(), this._billFormId, permItemIdList);
                        if (dimesionList.Count == 0)
                            return false;
                        CalDimension calDimension = dimesionList.Where<CalDimension>((Func<CalDimension, bool>)(o => o.AcctSystemId == obj.GetValue<long>("ACCTGSYSID_Id") && o.AcctOrgId == obj.GetValue<long>("FinOrgID_Id") && o.AcctPolicyId == obj.GetValue<long>("AcctPolicyId_Id"))).FirstOrDefault<CalDimension>();
                        if (calDimension == null)
                            return false;
                        isEndInit = calDimension.IsEndInit;
                        // Adds at most one calendar-related error for the row, because
                        // CheckYearNPeriod stops at its first failure.
                        this.CheckYearNPeriod(index);
                        // A dimension that has already ended initialization may not be disabled;
                        // starting it is not affected by this rule.
                        if (!isStart && isEndInit)
                            this.AddErrMessage(index, ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行会计政策已经结束初始化，不允许反启用！", "003043000001033", SubSystemType.FIN), (object)(index + 1)));
                        int startYear = obj.GetValue<int>("StartYear");
                        int startPeriod = obj.GetValue<int>("StartPeriod");
                        // A zero here means SetYearNPeriod found no start data either in the
                        // dimension or in the policy's calendar.
                        if (startYear == 0 || startPeriod == 0)
                            this.AddErrMessage(index, ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行启用会计年度或启用会计期间为空，可能是会计政策没有设置会计日历！", "003043000007564", SubSystemType.FIN), (object)(index + 1)));
                        // Runs last for each permitted row, so derived checks see the row after
                        // the built-in ones and add their own entries.
                        this.CheckRowDataForSpecial(index, isStart);
                    }
                }
            }
            // Returns false only when the number of distinct row keys in _RowResults equals the
            // number of ticked rows. For example, three ticked rows with errors on rows 0 and 2
            // give 2 distinct keys against 3 rows, so the result is true. Row 1 then proceeds,
            // while GetRowSelectedNStartObjs skips rows 0 and 2.
            return this._RowResults.Select<KeyValuePair<int, IOperationResult>, int>((Func<KeyValuePair<int, IOperationResult>, int>)(o => o.Key)).Distinct<int>().ToList<int>().Count != list.Count;
        }

        /// <summary>
        /// Empty hook for derived classes, called per ticked row that passed the permission step.
        /// Adding an entry with AddErrMessage for the row keeps it out of the start objects.
        /// </summary>
        protected virtual void CheckRowDataForSpecial(int row, bool isStart)
        {
        }

        /// <summary>增加错误信息</summary>
        /// <param name="rowIndex"></param>
        /// <param name="title"></param>
        /// <param name="errLevel"></param>
        /// <param name="message"></param>
        public void AddErrMessage(int rowIndex, string title, ErrorLevel errLevel, string message)
        {
            // Each call creates its own result holding a single validation error that carries the
            // row index. ShowMessage lists it with status failed unless its level is Warning.
            IOperationResult operationResult = (IOperationResult)new OperationResult();
            operationResult.ValidationErrors = new List<ValidationErrorInfo>();
            operationResult.IsSuccess = false;
            operationResult.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, rowIndex, "3", message, title, errLevel));
            this._RowResults.Add(new KeyValuePair<int, IOperationResult>(rowIndex, operationResult));
        }

        /// <summary>增加正常信息</summary>
        /// <param name="rowIndex"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public void AddMessage(int rowIndex, string title, string message)
        {
            // Success messages go into OperateResult rather than ValidationErrors, so ShowMessage
            // lists them after all errors with status success. The key still counts as a row with
            // a message for Check and GetRowSelectedNStartObjs.
            IOperationResult operationResult = (IOperationResult)new Kingdee.BOS.Core.DynamicForm.OperationResult();
            operationResult.OperateResult.Add(FINCommonFunc.GetOperateResult(title, message, true, MessageType.Normal));
            this._RowResults.Add(new KeyValuePair<int, IOperationResult>(rowIndex, operationResult));
        }

        /// <summary>检查反启用时的核算系统是否已经结束初始化</summary>
        /// <param name="row"></param>
        /// <param name="isStart"></param>
        private void CheckCBInit(int row, bool isStart)
        {
            // Only the disable direction is examined; starting returns at once.
            if (isStart)
                return;
            // System and organization are read from entry row 0, and the policy from the given
            // row.
            long GSysId = BillExtension.GetValue<long>(this.View.Model, "FACCTGSYSID", 0, 0L);
            long finOrgId = BillExtension.GetValue<long>(this.View.Model, "FFinOrgID", 0, 0L);
            long AcctPolicyId = BillExtension.GetValue<long>(this.View.Model, "FAcctPolicyId", row, 0L);
            string tableId = string.Empty;
            if (this.EnableSystemKey == EnableSystem.CB)
                tableId = "CB";
            else
                tableId = "HS";
            // CB or HS selects which subsystem's ended-initialization policies are read for that
            // system and organization.
            DynamicObjectCollection endedInitPolicy = CommonServiceHelper.GetEndInitedPolicy(this.Context, GSysId, finOrgId, tableId);
            if (endedInitPolicy == null || endedInitPolicy.Count == 0)
                return;
            List<DynamicObject> list = endedInitPolicy.Where<DynamicObject>((Func<DynamicObject, bool>)(p => System.Convert.ToInt64(p["FAcctPolicyID"]) == AcctPolicyId)).ToList<DynamicObject>();
            if (list.Count <= 0 || list == null)
                return;
            // The row is reported when its policy id appears among the ended-initialization
            // policies.
            this.AddErrMessage(row, ResManager.LoadKDString("反启用检查", "003217000010446", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行会计政策已经结束初始化，不能反启用！", "003192000011312", SubSystemType.FIN), (object)(row + 1)));
        }
        #region 启用 反启用

        /// <summary>启用会计核算体系</summary>
        private void StartHS()
        {
            List<HSStartObject> startObjs = new List<HSStartObject>();
            // Only ticked rows with no entry in _RowResults become start objects; the returned row
            // list and startObjs line up one to one.
            List<int> rowSelectedNstartObjs = this.GetRowSelectedNStartObjs(startObjs);
            // EnableHS receives the rows in their grid order. After it returns, AfterBarItemClick
            // displays and clears whatever is then in _RowResults.
            this.EnableHS(rowSelectedNstartObjs, startObjs);
        }

        /// <summary>启用回调方法</summary>
        /// <param name="rowSelected"></param>
        /// <param name="results"></param>
        protected void HsCallBack(List<int> rowSelected, IEnumerable<KeyValuePair<int, IOperationResult>> results)
        {
            // New messages are keyed from the largest key already in _RowResults upward, counting
            // from 0 when the list is empty. For example, a largest key of 2 gives keys 2, 3 and 4
            // for three rows.
            int index = 0;
            if (this._RowResults.Count > 0)
                index = this._RowResults.Max<KeyValuePair<int, IOperationResult>>((Func<KeyValuePair<int, IOperationResult>, int>)(t => t.Key));
            // A row counts as failed when any validation error in results carries its row index; a
            // row that has only OperateResult entries counts as successful. Failed rows get flag
            // no and 0, the others yes and 1.
            IEnumerable<int> errorRows = results.Select<KeyValuePair<int, IOperationResult>, IOperationResult>((Func<KeyValuePair<int, IOperationResult>, IOperationResult>)(a => a.Value)).SelectMany<IOperationResult, ValidationErrorInfo>((Func<IOperationResult, IEnumerable<ValidationErrorInfo>>)(a => a.ValidationErrors)).Select<ValidationErrorInfo, int>((Func<ValidationErrorInfo, int>)(a => a.RowIndex));
            foreach (int row in rowSelected)
            {
                if (errorRows.Contains<int>(row))
                {
                    this.View.Model.SetValue("FFlag", (object)ResManager.LoadKDString("否", "003043000000574", SubSystemType.FIN), row);
                    this.View.Model.SetValue("FFlagHidden", (object)"0", row);
                    this.AddErrMessage(index++, ResManager.LoadKDString("启用", "003192000010393", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行会计政策启用失败！", "003192000010394", SubSystemType.FIN), (object)(row + 1)));
                }
                else
                {
                    this.View.Model.SetValue("FFlag", (object)ResManager.LoadKDString("是", "003043000000571", SubSystemType.FIN), row);
                    this.View.Model.SetValue("FFlagHidden", (object)"1", row);
                    this.AddMessage(index++, ResManager.LoadKDString("启用", "003192000010393", SubSystemType.FIN), string.Format(ResManager.LoadKDString("第{0}行会计政策启用成功！", "003192000010395", SubSystemType.FIN), (object)(row + 1)));
                }
            }
            // The caller's results and this method's messages are shown together. The list is then
            // replaced by a new empty one, and the start is logged as successful only when results
            // held no validation error at all.
            results = results.Union<KeyValuePair<int, IOperationResult>>((IEnumerable<KeyValuePair<int, IOperationResult>>)this._RowResults);
            this.ShowMessage(results);
            this._RowResults = new List<KeyValuePair<int, IOperationResult>>();
            this.WriteLog(errorRows.Count<int>() == 0, true);
        }

        /// <summary>反启用会计核算体系</summary>
        private void StopHS()
        {
            List<HSStartObject> startObjs = new List<HSStartObject>();
            // The returned row list is not needed here because each start object carries its row
            // in RowNumber.
            this.GetRowSelectedNStartObjs(startObjs);
            int index = 0;
            if (this._RowResults.Count > 0)
                index = this._RowResults.Max<KeyValuePair<int, IOperationResult>>((Func<KeyValuePair<int, IOperationResult>, int>)(t => t.Key));
            foreach (HSStartObject startObj in startObjs)
            {
                // Disabling runs one object at a time, and each outcome is written as its own stop
                // log entry.
                IOperationResult operationResult = this.DisableHS(startObj);
                if (operationResult.IsSuccess)
                {
                    foreach (HSStartObject.HSStartEntryObject hsStartEntryObject in startObj.Entry)
                    {
                        int rowIndex = hsStartEntryObject.RowNumber;
                        this.View.Model.SetValue("FFlag", (object)ResManager.LoadKDString("否", "003043000000574", SubSystemType.FIN), rowIndex);
                        this.View.Model.SetValue("FFlagHidden", (object)"0", rowIndex);
                        // Successful rows also clear FActivityCost in addition to the started
                        // flag.
                        this.View.Model.SetValue("FActivityCost", (object)false, rowIndex);
                        this.AddMessage(index++, ResManager.LoadKDString("反启用", "003192000010396", SubSystemType.FIN), string.Format(ResManager.LoadKDString("第{0}行会计政策反启用成功！", "003192000010397", SubSystemType.FIN), (object)(rowIndex + 1)));
                    }
                }
                // The service result itself is stored as well, so its own errors or messages
                // appear in the grid alongside the per-row success lines.
                this._RowResults.Add(new KeyValuePair<int, IOperationResult>(index++, operationResult));
                this.WriteLog(operationResult.IsSuccess, false);
            }
            this.ShowMessage((IEnumerable<KeyValuePair<int, IOperationResult>>)this._RowResults);
            this._RowResults = new List<KeyValuePair<int, IOperationResult>>();
        }

        /// <summary> 获取所选行，和启用参数</summary>
        /// <param name="startObjs"></param>
        /// <returns></returns>
        protected List<int> GetRowSelectedNStartObjs(List<HSStartObject> startObjs)
        {
            List<int> intList = new List<int>();
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FENTITY"));
            List<DynamicObject> list = entityDataObject.Where<DynamicObject>((Func<DynamicObject, bool>)(o => o.GetValue<bool>("CHECKBOX"))).ToList<DynamicObject>();
            int selRow = 0;
            foreach (DynamicObject dynamicObject in list)
            {
                selRow = entityDataObject.IndexOf(dynamicObject);
                List<KeyValuePair<int, IOperationResult>> rowResults = this._RowResults;
                // Rows that already have any entry in _RowResults are skipped; after Check these
                // are the rows with at least one error.
                if (rowResults.Where<KeyValuePair<int, IOperationResult>>((Func<KeyValuePair<int, IOperationResult>, bool>)(o => o.Key == selRow)).Count<KeyValuePair<int, IOperationResult>>() <= 0)
                {
                    DynamicObject acctPolicy = dynamicObject.GetValue<DynamicObject>("AcctPolicyId");
                    int startYear = dynamicObject.GetValue<int>("StartYear");
                    int startPeriod = dynamicObject.GetValue<int>("StartPeriod");
                    int curYear = dynamicObject.GetValue<int>("CurYear");
                    int curPeriod = dynamicObject.GetValue<int>("CurPeriod");
                    long acctSystemId = dynamicObject.GetValue<long>("ACCTGSYSID_Id");
                    long finOrgId = dynamicObject.GetValue<long>("FinOrgID_Id");
                    bool activityCost = dynamicObject.GetValue<bool>("ActivityCost");
                    // Each row becomes its own start object with a single entry whose RowNumber is
                    // the 0-based grid index. StopHS uses that index to update the row.
                    HSStartObject.HSStartEntryObject startEntryObject = new HSStartObject.HSStartEntryObject(acctPolicy, startYear, startPeriod, curYear, curPeriod, selRow, activityCost);
                    List<HSStartObject.HSStartEntryObject> entryObjectList = new List<HSStartObject.HSStartEntryObject>();
                    entryObjectList.Add(startEntryObject);
                    HSStartObject hsStartObject = new HSStartObject(acctSystemId, finOrgId, entryObjectList);
                    // The names come from the reference objects loaded in BindEntryData, so the
                    // row must hold loaded system and organization objects.
                    hsStartObject.AcctSysName = ((object)(dynamicObject["ACCTGSYSID"] as DynamicObject)["NAME"]).ToString();
                    hsStartObject.AcctOrgName = ((object)(dynamicObject["FINORGID"] as DynamicObject)["NAME"]).ToString();
                    startObjs.Add(hsStartObject);
                    intList.Add(selRow);
                }
            }
            return intList;
        }

        #endregion

        /// <summary>
        /// 获取权限
        /// </summary>
        /// <param name="perItemId"></param>
        /// <returns></returns>
        protected List<long> GetPermissionOrgIds(string perItemId)
        {
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = this._billFormId;
            businessObject.SubSystemId = this.View.Model.SubSytemId;
            businessObject.PermissionControl = 1;
            // Permitted organization ids come from BaseFunction.GetPermissionOrgIdList for this
            // view and permission item; Check stops when the list is empty.
            return BaseFunction.GetPermissionOrgIdList(this.Context, this.View, perItemId);
        }

        /// <summary>检查当前选中行的年与期</summary>
        /// <param name="index"></param>
        private bool CheckYearNPeriod(int index)
        {
            long acctPolicyId = System.Convert.ToInt64((this.Model.GetValue("FAcctPolicyId", index) as DynamicObject)["Id"]);
            // Reads the calendar ids of the row's policy from BD_ACCTPOLICY, using the policy id
            // taken from the row's loaded reference object.
            QueryBuilderParemeter builderParemeter = new QueryBuilderParemeter()
            {
                SelectItems = SelectorItemInfo.CreateItems("FACCTCALENDARID"),
                FormId = "BD_ACCTPOLICY",
                FilterClauseWihtKey = string.Format("FAcctPolicyID = {0}", (object)acctPolicyId)
            };
            DynamicObjectCollection collection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builderParemeter, (List<SqlParam>)null);
            if (collection.Count == 0)
            {
                this.AddErrMessage(index, ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行未找到会计政策对应的会计日历", "003043000007555", SubSystemType.FIN), (object)(index + 1)));
                return false;
            }
            object startYearValue = this.Model.GetValue("FStartYear", index);
            if (startYearValue == null)
            {
                this.AddErrMessage(index, ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行启用会计年度为必填", "003043000007552", SubSystemType.FIN), (object)(index + 1)));
                return false;
            }
            object startPeriodValue = this.Model.GetValue("FStartPeriod", index);
            if (startPeriodValue == null)
            {
                this.AddErrMessage(index, ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行启用会计期间为必填", "003043000007561", SubSystemType.FIN), (object)(index + 1)));
                return false;
            }
            // Years from every calendar of the policy are merged into one list without duplicates.
            List<string> yearList = new List<string>();
            foreach (DynamicObject dynamicObject in (Collection<DynamicObject>)collection)
            {
                long acctCalendarId = System.Convert.ToInt64(dynamicObject["FACCTCALENDARID"]);
                yearList.AddRange((IEnumerable<string>)CommonServiceHelper.GetAcctYear(this.Context, 0L, acctCalendarId, false).Where<string>((Func<string, bool>)(a => yearList.IndexOf(a) == -1)));
            }
            // The start year is compared as text with the calendar years.
            int year = System.Convert.ToInt32(startYearValue);
            if (!yearList.Contains(year.ToString()))
            {
                this.AddErrMessage(index, ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行启用会计年度不在会计政策的会计日历范围内", "003043000007558", SubSystemType.FIN), (object)(index + 1)));
                return false;
            }
            // Periods come only from the first calendar, for the start year. For example, an
            // accepted year with period 14 missing from that list gives the same out-of-range
            // message as a bad year. Each failure returns at once, so a row gets at most one error
            // here.
            List<string> accountPeriod = CommonServiceHelper.GetAccountPeriod(this.Context, year.ToString(), 0L, System.Convert.ToInt64(collection.First<DynamicObject>()["FACCTCALENDARID"]), false, true, false);
            int period = System.Convert.ToInt32(startPeriodValue);
            if (!accountPeriod.Contains(period.ToString()))
            {
                this.AddErrMessage(index, ResManager.LoadKDString("检查项", "003043000000625", SubSystemType.FIN), ErrorLevel.FatalError, string.Format(ResManager.LoadKDString("第{0}行启用会计年度不在会计政策的会计日历范围内", "003043000007558", SubSystemType.FIN), (object)(index + 1)));
                return false;
            }
            return true;
        }
        /// <summary>
        /// 绑定combox的值
        /// </summary>
        /// <param name="list"></param>
        /// <param name="controlKey"></param>
        private void BindComboxByKey(List<string> list, string controlKey, int row)
        {
            // Each string becomes an item whose id, value and caption are the string itself, with
            // the caption in the user's locale. A null or empty list leaves the combo with no
            // items.
            List<EnumItem> items = new List<EnumItem>();
            if (list != null && list.Count > 0)
            {
                foreach (string str in list)
                {
                    EnumItem enumItem = new EnumItem();
                    enumItem.EnumId = str;
                    enumItem.Value = str;
                    enumItem.Caption = new LocaleValue(str, this.Context.UserLocale.LCID);
                    items.Add(enumItem);
                }
            }
            ComboFieldEditor control = this.View.GetControl<ComboFieldEditor>(controlKey);
            control.SetComboItems(items);
        }

        #region 分录信息
        /// <summary>
        /// 设置错误分录
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="status">状态</param>
        /// <param name="message">信息</param>
        protected void ShowErrMessage(string title, string status, string message)
        {
            // Replaces the whole grid with a single row at index 0, unlike ShowMessage, which
            // appends after the rows already there.
            this.View.Model.DeleteEntryData("FErrEntity");
            this.View.GetControl<SplitContainer>("FSpliteContainer").HideSecondPanel(false);
            int row = 0;
            this.View.Model.BeginIniti();
            this.Model.CreateNewEntryRow("FErrEntity");
            this.Model.SetValue("FErrTitle", (object)title, row);
            this.Model.SetValue("FErrStatus", (object)status, row);
            this.Model.SetValue("FErrMsg", (object)message, row++);
            this.View.Model.EndIniti();
            this.View.UpdateView("FErrEntity");
        }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        /// <param name="operationResult"></param>
        private void ShowMessage(IEnumerable<KeyValuePair<int, IOperationResult>> operationResult)
        {
            // Validation errors from all results are listed first, then every success message.
            IEnumerable<ValidationErrorInfo> first = operationResult.Select<KeyValuePair<int, IOperationResult>, IOperationResult>((Func<KeyValuePair<int, IOperationResult>, IOperationResult>)(a => a.Value)).SelectMany<IOperationResult, ValidationErrorInfo>((Func<IOperationResult, IEnumerable<ValidationErrorInfo>>)(a => a.ValidationErrors));
            IEnumerable<OperateResult> second = operationResult.Select<KeyValuePair<int, IOperationResult>, IOperationResult>((Func<KeyValuePair<int, IOperationResult>, IOperationResult>)(a => a.Value)).SelectMany<IOperationResult, OperateResult>((Func<IOperationResult, IEnumerable<OperateResult>>)(a => a.OperateResult));
            this.View.GetControl<SplitContainer>("FSpliteContainer").HideSecondPanel(false);
            // Writing starts at the current row count so rows already in the grid, such as the one
            // from ShowErrMessage, stay in place.
            int entryRowCount = this.Model.GetEntryRowCount("FErrEntity");
            this.View.Model.BeginIniti();
            foreach (ValidationErrorInfo validationErrorInfo in first)
            {
                this.Model.CreateNewEntryRow("FErrEntity");
                this.Model.SetValue("FErrTitle", (object)validationErrorInfo.Title, entryRowCount);
                // Only a Warning level shows as warning; every other level shows as failed.
                string str = validationErrorInfo.Level == ErrorLevel.Warning ? ResManager.LoadKDString("警告", "003043000000472", SubSystemType.FIN) : ResManager.LoadKDString("失败", "003043000000565", SubSystemType.FIN);
                this.Model.SetValue("FErrStatus", (object)str, entryRowCount);
                this.Model.SetValue("FErrMsg", (object)validationErrorInfo.Message, entryRowCount++);
            }
            foreach (OperateResult operateResult in second)
            {
                this.Model.CreateNewEntryRow("FErrEntity");
                this.Model.SetValue("FErrTitle", (object)operateResult.Name, entryRowCount);
                // Every OperateResult entry shows as successful, whatever its content.
                this.Model.SetValue("FErrStatus", (object)ResManager.LoadKDString("成功", "003043000000562", SubSystemType.FIN), entryRowCount);
                this.Model.SetValue("FErrMsg", (object)operateResult.Message, entryRowCount++);
            }
            this.View.Model.EndIniti();
            this.View.UpdateView("FErrEntity");
        }
        #endregion

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="isStart"></param>
        protected void WriteLog(bool isSuccess, bool isStart)
        {
            LogObject logObject = new LogObject();
            logObject.Environment = OperatingEnvironment.BizOperate;
            // The log records the operation name, the form id as object type and a success or
            // failure suffix; no row or dimension details are written.
            logObject.OperateName = isStart ? ResManager.LoadKDString("启用", "003043000001000", SubSystemType.FIN) : ResManager.LoadKDString("反启用", "003043000001003", SubSystemType.FIN);
            logObject.ObjectTypeId = this._billFormId;
            logObject.SubSystemId = this.View.OpenParameter.SubSystemId;
            if (isSuccess)
                logObject.Description = logObject.OperateName + ResManager.LoadKDString("成功!", "003043000001042", SubSystemType.FIN);
            else
                logObject.Description = logObject.OperateName + ResManager.LoadKDString("失败!", "003043000001045", SubSystemType.FIN);
            LogServiceHelper.WriteLog(this.Context, logObject);
        }
        /// <summary>
        /// HS selects the form HS_STARTHS and CB selects CB_STARTENABLE. The value's name is also
        /// passed as a string to the dimension lookup.
        /// </summary>
        protected enum EnableSystem
        {
            /// <summary>核算</summary>
            HS,
            /// <summary>成本</summary>
            CB,

        }
    }
}
