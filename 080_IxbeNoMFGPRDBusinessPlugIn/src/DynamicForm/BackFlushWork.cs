/*
 * Runs a backflush picking workbench. It queries production source documents into the FEntity
 * grid: production reports, in-stock bills, return bills, operation reports and operation
 * transfers. Each loaded source entry is registered as a network-control conflict record, so the
 * same rows are not loaded twice, and selected rows are turned into pick or return material bills.
 * Header criteria become a SearchParam in GetFilter. FillEntryDatas then filters the rows, drops
 * entries that already hold conflict records and enriches the rest from the material list. A
 * backflush either creates return material bills at once, or runs Run on a worker thread while
 * OnQueryProgressValue polls progress by task id. Conflict records are released when the source
 * bill type or org changes, on refresh and when the form is disposed.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.ComponentModel;
using IxbeNo.Core.MFG.PRD;
namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 倒冲领料工作台
    /// </summary>
    [Description("倒冲领料工作台")]
    public class BackFlushWork : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Name of the field read from the production order bill type parameter object to get each
        /// row's backflush mode in FillEntryDatas.
        /// </summary>
        protected const string KEY_BackFlushMode = "BackFlushMode";
        /// <summary>
        /// 任务ID
        /// </summary>
        private string CST_TASKID = SequentialGuid.NewGuid().ToString();

        #region 用来源单据类型属性
        /// <summary>
        /// Maps a source form id to the option value stored in FSourceBill. It is the reverse of
        /// GetSourceBillFormId, so the two must change together. LoadByBizBill falls back to "1"
        /// for a form id missing here.
        /// </summary>
        private readonly Dictionary<string, string> sourceBillEnumNumber_dict = new Dictionary<string, string>() {
            {"PRD_MORPT","0"},
            {"PRD_INSTOCK","1"},
            {"PRD_RetStock","2"},
            {"SFC_OperationReport","3"},
            {"SFC_OperationTransfer","4"},
        };
        #endregion
        /// <summary>
        /// 倒冲计算线程进程
        /// </summary>
        private IOperationResult _computeResult;
        /// <summary>
        /// Parameters built from the selected rows by BackFlushItems. They are kept in a field so
        /// that Run, which executes later on a worker thread, reads the same instance.
        /// </summary>
        private IxbeNo.Core.MFG.PRD.BackFlush.BackFlushParam _backFlushParam;
        /// <summary>
        /// 与当前查询结果冲突的网控记录
        /// </summary>
        private List<DynamicObject> recordSelectCount { get; set; }
        #region 重写事件
        /// <summary>
        /// 单据行的按钮单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Upper-cases the key so the match does not depend on how the field key is cased.
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FMONO":
                    // Opens the production order whose number is in the clicked row's FMONO cell.
                    ShowMoBill(e, "FMONO");
                    break;
            }
        }
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            IDynamicFormView billView = this.View.ParentFormView;
            // Yesterday's date with the time dropped: the value is turned into a short date string
            // and parsed back, so the default start date begins at midnight.
            DateTime dt = Convert.ToDateTime(DateTime.Now.AddDays(-1).ToShortDateString());
            // Opened on its own, with no parent form, the workbench only sets the default start
            // date.
            if (billView == null)
            {
                this.Model.SetValue("FBillDate", dt);
                return;
            }
            string formid = billView.BillBusinessInfo.GetForm().Id;
            // Rows are preloaded from the caller's ids only when the parent is one of the five
            // supported source forms. Any other parent gets the default date instead.
            if (formid.Equals("PRD_MORPT")
                || formid.Equals("PRD_INSTOCK")
                || formid.Equals("SFC_OperationReport")
                || formid.Equals("PRD_RetStock")
                || formid.Equals("SFC_OperationTransfer"))
            {
                // "ids" is a custom parameter supplied by the opening form. LoadByBizBill returns
                // without loading anything when it is null.
                object ids = this.View.OpenParameter.GetCustomParameter("ids");
                this.LoadByBizBill(ids, formid);
            }
            else
            {
                this.Model.SetValue("FBillDate", dt);
            }
        }
        /// <summary>
        /// 数据变化
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FSourceBill":
                    {   // 修改来源单据时，清除网控信息
                        // The model already holds the new value at this point. The old value is
                        // needed to map the loaded rows to the form id under which their conflict
                        // records were saved.
                        string oldSourceBill = Convert.ToString(e.OldValue);
                        ClearNetBusinessCoflict(oldSourceBill);
                        // The chosen bill numbers belonged to the previous source bill type, so
                        // they are cleared.
                        View.Model.SetValue("FBillNumber", string.Empty);
                        break;
                    }
                // Changing the org clears every search field and all rows. Row conflict records
                // are released first.
                case "FOrgId":
                    {
                        this.ClearNetBusinessCoflictByUserId();
                        this.InitalSearchParam();
                        this.Model.DeleteEntryData("FEntity");
                        break;
                    }
                default: break;
            }
        }
        /// <summary>
        /// 窗口关闭时，清除网控信息
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Releases the conflict records of the rows still shown, so they can be loaded again
            // by anyone once this form closes.
            this.ClearNetBusinessCoflictByUserId();
        }
        /// <summary>
        /// F7加载前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Read once for every case below, because the bill number pickers cannot open without
            // an org.
            DynamicObject orgInfo = MFGBillUtil.GetValue<DynamicObject>(
                this.View.Model,
                "FOrgId");
            string sourceBill = MFGBillUtil.GetValue<string>(
                this.View.Model,
                "FSourceBill");
            switch (e.FieldKey)
            {
                case "FMOBillId":
                    {   // 单据号
                        if (orgInfo == null)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！", "015078000002330", SubSystemType.MFG));
                            e.Cancel = true;
                            return;
                        }
                        // The picker's selection is written to FMOBillId by ShowBizBill's
                        // callback, not by the standard F7 flow.
                        this.ShowBizBill(Convert.ToInt64(orgInfo["Id"]));
                        break;
                    }
                case "FBillNumber":
                    {   // 编号
                        if (orgInfo == null)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！", "015078000002330", SubSystemType.MFG));
                            e.Cancel = true;
                            return;
                        }
                        // sourceBill is the FSourceBill option value; ShowMoBill maps it to the
                        // list form to open.
                        this.ShowMoBill(Convert.ToInt64(orgInfo["Id"]), sourceBill);
                        break;
                    }
                case "FOrgId":
                    {
                        var ormCtx = this.Context;
                        var permissionObject = new BusinessObject() { Id = "PRD_BackFlush" };
                        permissionObject.SubSystemId = this.View.Model.SubSytemId;
                        // Ids of the orgs in which the user holds the given permission item on the
                        // backflush business object. Only these orgs are offered in the picker.
                        List<long> orgIds = PermissionServiceHelper.GetPermissionOrg(ormCtx, permissionObject, "6e44119a58cb4a8e86f6c385e14a17ad");
                        long[] orgFilterIDs = orgIds.ToArray();
                        string orgIdStrList = string.Join<long>(",", orgFilterIDs);
                        // Appends with AND so a filter already set earlier is kept instead of
                        // replaced.
                        if (!string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                        {
                            e.ListFilterParameter.Filter += " AND ";
                        }
                        // Example: permitted orgs 100001 and 100002 give the condition "FORGID IN
                        // (100001,100002)".
                        e.ListFilterParameter.Filter += string.Format("FORGID IN ({0})", orgIdStrList);
                        break;
                    }

                default: break;
            }
        }
        /// <summary>
        /// 通过编码设置基础资料值之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            switch (e.BaseDataFieldKey)
            {
                case "FOrgId":
                    {
                        // Same org restriction as in BeforeF7Select, applied when the org is typed
                        // by number instead of picked.
                        var ormCtx = this.Context;
                        var permissionObject = new BusinessObject() { Id = "PRD_BackFlush" };
                        permissionObject.SubSystemId = this.View.Model.SubSytemId;
                        List<long> orgIds = PermissionServiceHelper.GetPermissionOrg(ormCtx, permissionObject, "6e44119a58cb4a8e86f6c385e14a17ad");
                        long[] orgFilterIDs = orgIds.ToArray();
                        string orgIdStrList = string.Join<long>(",", orgFilterIDs);
                        if (!string.IsNullOrWhiteSpace(e.Filter))
                        {
                            e.Filter += " AND ";
                        }
                        e.Filter += string.Format("FORGID IN ({0})", orgIdStrList);
                        break;
                    }

                default: break;
            }
        }
        /// <summary>
        /// 单据操作之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Stops any operation whose permission item the user lacks, before the switch below
            // can run it.
            if (!this.ValidatePermission(e))
            {
                e.Cancel = true;
                return;
            }
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "BFCLOSE":
                    {   // 手工关闭
                        // Close and unclose build the same BackFlushClose helper, mapping its
                        // column names to this form's entry fields. Only the flag passed to
                        // DoBackFlushOperation differs.
                        var closer = new IxbeNo.MFG.BusinessCommon.BackFlushClose()
                        {
                            BFRecordFormId = "PRD_BFCloseRecord",
                            Model = this.Model,
                            View = this.View,
                            Context = this.Context,
                            EntryName = "Entity",//倒冲领料工作台分录字段key
                            EntityKey = "FEntity",//倒冲领料工作台分录key
                            IsSelected = "IsSelected",//选中列key
                            ORM_CloseID = "CLOSEID",//关闭ID
                            ORM_CloseStatus = "CloseStatus",//关闭状态
                            ORM_FlushLabel = "FlushLabel",//倒冲状态列key
                            ORM_FlushQty = "FlushQty",//已倒冲数量
                            ORM_NeedQty = "NeedQty",//需倒冲数量
                            ORM_PPBOMEntryId = "PPBOMEntryId",//用料清单分录Id
                            ORM_SRCBillEntryId = "SourceEntryId",//来源单据分录Id
                            ORM_SRCBillId = "SourceBillId",//来源单据Id
                            ORM_SRCBillNO = "BillNo",//来源单据编号
                        };
                        // true closes the selected rows.
                        closer.DoBackFlushOperation(true);
                        break;
                    }
                case "UNBFCLOSE":
                    {   // 取消关闭
                        var closer = new IxbeNo.MFG.BusinessCommon.BackFlushClose()
                        {
                            BFRecordFormId = "PRD_BFCloseRecord",
                            Model = this.Model,
                            View = this.View,
                            Context = this.Context,
                            EntryName = "Entity",//倒冲领料工作台分录字段key
                            EntityKey = "FEntity",//倒冲领料工作台分录key
                            IsSelected = "IsSelected",//选中列key
                            ORM_CloseID = "CLOSEID",//关闭ID
                            ORM_CloseStatus = "CloseStatus",//关闭状态
                            ORM_FlushLabel = "FlushLabel",//倒冲状态列key
                            ORM_FlushQty = "FlushQty",//已倒冲数量
                            ORM_NeedQty = "NeedQty",//需倒冲数量
                            ORM_PPBOMEntryId = "PPBOMEntryId",//用料清单分录Id
                            ORM_SRCBillEntryId = "SourceEntryId",//来源单据分录Id
                            ORM_SRCBillId = "SourceBillId",//来源单据Id
                            ORM_SRCBillNO = "BillNo",//来源单据编号
                        };
                        // false reopens the selected rows.
                        closer.DoBackFlushOperation(false);
                        break;
                    }

                default:
                    break;
            }
        }
        /// <summary>
        /// 验证权限
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool ValidatePermission(BeforeDoOperationEventArgs e)
        {
            bool result = true;
            string operation = e.Operation.FormOperation.Operation.ToString().ToUpper();
            // The user parameter setting operation is always allowed.
            if (operation == "USERPARAMETERSETTING")
            {
                return result;
            }
            // Operations with no permission item bound need no check.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Operation.FormOperation.PermissionItemId))
            {
                return result;
            }
            // Checks the operation's permission item against this form's id.
            result = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, this.View.BillBusinessInfo.GetForm().Id, e.Operation.FormOperation.PermissionItemId);
            if (!result)
            {
                List<string> permisssionItemId = new List<string>();
                permisssionItemId.Add(e.Operation.FormOperation.PermissionItemId);
                // Looks up the permission item record so the message can show its name.
                List<DynamicObject> permissionItem = MFGServiceHelper.GetPerMissionItem(base.Context, permisssionItemId);
                // If the record is not found, the message falls back to the operation name in the
                // user's locale.
                if (!ListUtils.IsEmpty(permissionItem))
                {
                    string permissionName = permissionItem.FirstOrDefault()
                        .GetDynamicValue<string>("FNAME");
                    this.View.ShowMessage(string.Format("没有倒冲工作台的{0}权限！", permissionName));
                }
                else
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("没有倒冲工作台的{0}权限！", "015078000018915", SubSystemType.MFG),
                        e.Operation.FormOperation.OperationName[this.Context.UserLocale.LCID]));
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 工具栏按钮单击
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Normalised to upper case so toolbar keys such as "tbRefresh" match the cases below.
            var itemKey = e.BarItemKey.ToUpperInvariant();
            switch (itemKey)
            {
                case "TBBACKFLUSH":
                    {   // 开始倒冲
                        // BackFlushCheck shows its own message and returns null when nothing can
                        // be backflushed.
                        List<DynamicObject> flushItems = this.BackFlushCheck();
                        if (flushItems == null)
                        {
                            return;
                        };
                        this.BackFlushItems(flushItems);
                        break;
                    }
                case "TBREFRESH":
                    {   // 刷新
                        Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObjectCollection paramCol = this.View.Model.GetEntityDataObject(entity);
                        if (!ListUtils.IsEmpty(paramCol))
                        {// 刷新前清除当前分录的网控信息
                            string sourceBill = MFGBillUtil.GetValue<string>(
                                   this.View.Model,
                                   "FSourceBill");
                            // Conflict records are keyed by source entry id and source form id.
                            // Both are taken from the current rows before those rows are dropped.
                            List<long> sourceEntryIds = paramCol.Select(x => x.GetDynamicValue<long>("SourceEntryId", 0)).Distinct().ToList();
                            string sourceBillEntity = GetSourceBillFormId(sourceBill);
                            MFGServiceHelper.DeleteBusinessConflictData(this.View.Context, sourceEntryIds, sourceBillEntity, "PRD_BackFlush");
                        }
                        // Rows are removed before FillFlushItems queries again, and that query
                        // registers fresh conflict records for the new result.
                        paramCol.Clear();
                        this.FillFlushItems();
                        break;
                    }
                case "TBEXIST":
                    {   // 退出
                        this.View.Close();
                        break;
                    }
                case "TBCLEARCONFLICT":
                    {   // 清除网控冲突
                        // The service reports whether any record was cleared, and the message
                        // tells the user which outcome occurred.
                        var clearConflict = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.ClearConflict(this.Context);
                        if (clearConflict)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("异常清除成功", "015078000025216", SubSystemType.MFG));
                        }
                        else
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("无异常需要清除，请确认！", "015078000025217", SubSystemType.MFG));
                        }
                        break;
                    }
                case "TBCLEARCONFLICTLIST":
                    {   // 查看冲突
                        // 全部呈现冲突数据
                        Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection entryDatas = this.Model.DataObject["Entity"] as Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection;
                        // The conflict list receives the current rows keyed by source form id
                        // under "BackFlushEntryData". The dictionary stays empty when no rows are
                        // loaded.
                        Dictionary<string, Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection> BackFlushEntryData = new Dictionary<string, Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection>();
                        if (!ListUtils.IsEmpty(entryDatas))
                        {
                            string sourceBill = MFGBillUtil.GetValue<string>(
                                   this.View.Model,
                                   "FSourceBill");
                            string sourceBillEntity = GetSourceBillFormId(sourceBill);
                            BackFlushEntryData.Add(sourceBillEntity, entryDatas);
                        }
                        long orgId = this.View.Model.DataObject.GetDynamicValue<long>("OrgId_Id");
                        ListShowParameter showBillParam = new ListShowParameter();
                        showBillParam.FormId = "MFG_BusinessConflict";
                        showBillParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                        showBillParam.IsLookUp = true;
                        showBillParam.MultiSelect = true;
                        showBillParam.CustomComplexParams.Add("BackFlushEntryData", BackFlushEntryData);
                        // Limits the list to conflict records created by this workbench under the
                        // header org.
                        showBillParam.ListFilterParameter.Filter = $@"FBizFormId ='PRD_BackFlush' AND FCONTROLORGID={orgId} ";
                        this.View.ShowForm(showBillParam);
                        break;
                    }
                case "TBINVREFRESH":
                    {// 刷新现存量
                        this.RefreshInvQty();
                        break;
                    }
                default: break;
            }
        }
        /// <summary>
        /// 页面加载后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // 进度条不可见
            this.View.GetControl<Panel>("FPanelProgress").Visible = false;
            // Stretches the progress bar to the width of the form's first layout appearance.
            var width = View.LayoutInfo.Appearances[0].Width;
            this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FProgressBar").ControlAppearance.Width = width;
            // 设置基本信息组织：有记录时取第一条记录的生产组织，否则在有权限时取当前登录组织
            SetOrgId();
        }

        /// <summary>
        /// Polled repeatedly while a backflush runs. A visible progress panel is the sign that a
        /// run is in progress, so nothing is done while it is hidden.
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);
            Panel progressPanel = this.View.GetControl<Panel>("FPanelProgress");
            if (!progressPanel.Visible)
            {
                return;
            }
            // Progress is looked up by CST_TASKID, which BackFlushItems renews for each run.
            IOperationResult result = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.GetProgressRate(this.Context, CST_TASKID);
            var progressContext = result.FuncResult as MrpProgressContext;
            // Run sets _computeResult only when it reaches its end, so a non-null value means the
            // work is finished. The value is then forced to 100 even if the service still reports
            // less.
            if (this._computeResult != null)
            {
                if (progressContext == null)
                {
                    progressContext = _computeResult.FuncResult as MrpProgressContext;
                }
                if (progressContext != null)
                {//直接修改返回结果完成倒冲
                    progressContext.ProgressValue = 100;
                    progressContext.ProgressMessage = ResManager.LoadKDString("倒冲完成！", "015078000013659", SubSystemType.MFG);
                }
            }

            if (progressContext != null)
            {
                // Example: a progress value of 99.7 is shown as 99. Only 100 or more ends the run
                // below.
                e.Value = (int)Math.Floor(progressContext.ProgressValue);
                e.Caption = progressContext.ProgressMessage;
            }
            // On completion, the buttons disabled by BackFlushItems are re-enabled, the panel is
            // hidden and the result is cleared. The hidden panel makes later polls return early.
            if (e.Value >= 100)
            {
                this.View.GetMainBarItem("tbRefresh").Enabled = true;
                this.View.GetMainBarItem("tbBackFlush").Enabled = true;
                progressPanel.Visible = false;
                this._computeResult = null;
            }
            if (string.IsNullOrWhiteSpace(e.Caption))
            {
                e.Caption = "     ";
            }
        }

        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            // The export takes the entry rows held in the model, so it reflects the rows as
            // currently shown, including values set after loading.
            var entryDatas = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            e.DataSource["FEntity"] = entryDatas.ToList();
        }
        #endregion

        #region 重写方法

        /// <summary>
        /// 显示生产订单
        /// </summary>
        private void ShowMoBill(EntryButtonCellClickEventArgs e, string fieldKey)
        {
            // The bill number is sent as a SQL parameter. A null cell is sent as an empty string
            // and then matches no order.
            var billNo = this.Model.GetValue(fieldKey, e.Row) as string;
            var paramter = new QueryBuilderParemeter();
            paramter.FormId = "PRD_MO";
            paramter.SelectItems.Add(new SelectorItemInfo("FID"));
            paramter.FilterClauseWihtKey = " FBillNo = @BillNo ";
            var billNoParams = new List<Kingdee.BOS.SqlParam>()
            {
                new Kingdee.BOS.SqlParam("@BillNo", Kingdee.BOS.KDDbType.String, billNo ?? string.Empty),
            };
            DynamicObjectCollection cols = QueryServiceHelper.GetDynamicObjectCollection(
                this.Context,
                paramter,
                billNoParams
                );
            // Opens the first matching order read-only; nothing happens when no order has that
            // number.
            if (cols != null && cols.Count > 0)
            {
                // FID is the only selected column, so column 0 holds the order id.
                long biJson = Convert.ToInt64(cols[0][0]);
                BillShowParameter showParamter = new Kingdee.BOS.Core.Bill.BillShowParameter();
                showParamter.FormId = "PRD_MO";
                showParamter.Status = OperationStatus.VIEW;
                showParamter.PKey = biJson.ToString();
                this.View.ShowForm(showParamter);
            }
        }
        /// <summary>
        /// 显示来源业务单
        /// </summary>
        /// <param name="orgId"></param>
        private void ShowBizBill(long orgId)
        {
            ListSelBillShowParameter showParam = new ListSelBillShowParameter();
            // With org id 0, no picker is shown at all.
            if (orgId != 0)
            {
                showParam.UseOrgId = orgId;
                showParam.FormId = "PRD_MO";
                showParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                showParam.IsShowApproved = false;
                showParam.IsShowFilter = false;
                showParam.MultiSelect = true;
                showParam.IsLookUp = true;
                // Only orders whose status is one of these four codes are listed.
                showParam.ListFilterParameter.Filter = " FSTATUS IN ('3','4','5','6') ";
                showParam.ParentPageId = this.View.PageId;
                this.View.ShowForm(showParam, result => {
                    object retObj = result.ReturnData;
                    if (retObj is ListSelectedRowCollection retCol)
                    {
                        if (retCol.Count > 0)
                        {
                            object biNos = null;
                            // Example: selecting rows of MO001, MO001 and MO002 yields
                            // "MO001;MO002". GetFilter later passes this as MoNo.
                            biNos = string.Join(";", retCol.Select(w => w.BillNo).Distinct());
                            this.View.Model.SetValue("FMOBillId", biNos);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 显示单据编号
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="billtype"></param>
        private void ShowMoBill(long orgId, string billtype)
        {
            ListSelBillShowParameter showParam = new ListSelBillShowParameter();
            // The org is set as the list's use org except for bill types "1" and "2", which filter
            // on FPRDORGID further down instead.
            if (!billtype.Equals("1")
                && !billtype.Equals("2"))
            {
                showParam.UseOrgId = orgId;
            }
            // Any value other than "0" starts as the in-stock list, and the checks below override
            // it for "2", "3" and "4". Example: "3" opens SFC_OperationReport.
            showParam.FormId = billtype.Equals("0") ? "PRD_MORPT" : "PRD_INSTOCK";
            showParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            if (billtype.Equals("2"))
            {
                showParam.FormId = "PRD_RetStock";
            }
            // 工序汇报单
            if (billtype.Equals("3"))
            {
                showParam.FormId = "SFC_OperationReport";
            }
            // 工序转移单
            if (billtype.Equals("4"))
            {
                showParam.FormId = "SFC_OperationTransfer";
            }
            // 业务类型
            string businessType = MFGBillUtil.GetValue<string>(
                this.View.Model,
                "FBusinessType");
            showParam.IsShowApproved = true;
            showParam.IsShowFilter = false;
            showParam.MultiSelect = true;
            showParam.ParentPageId = this.View.PageId;
            showParam.IsLookUp = true;
            // Base filter on document status and cancel status codes, shared by every bill type
            // except "4".
            showParam.ListFilterParameter.Filter = " FDocumentStatus = 'C' AND FCancelStatus = 'A' ";
            if (billtype.Equals("1")
                || billtype.Equals("2"))
            {
                showParam.ListFilterParameter.Filter += $" AND FPRDORGID={orgId} ";
            }
            if (billtype == "4")//工序转移单
            {
                // For bill type "4" the whole filter is replaced: the cancel status and org
                // conditions are dropped. The header business type and three transfer type codes
                // are used instead.
                showParam.ListFilterParameter.Filter = $" FDocumentStatus = 'C' AND FBUSINESSTYPE='{businessType}' AND FTRANSFERTYPE IN('G','H','I')";
            }
            this.View.ShowForm(showParam, result =>
            {
                object retObj = result.ReturnData;
                if (retObj is ListSelectedRowCollection retCol)
                {
                    if (retCol.Count > 0)
                    {
                        object biNos = null;
                        // Distinct bill numbers of the chosen rows are joined with ";" into
                        // FBillNumber, which GetFilter passes as BillNo.
                        biNos = string.Join(";", retCol.Select(w => w.BillNo).Distinct());
                        this.View.Model.SetValue("FBillNumber", biNos);
                    }
                }
            });
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 初始化查询项
        /// </summary>
        private void InitalSearchParam()
        {
            // Clears the search criteria after an org change. Dates, source bill type and flush
            // status are kept.
            this.View.Model.SetValue("FWorkShop", null);
            this.View.Model.SetValue("FMOBillId", string.Empty);
            this.View.Model.SetValue("FMaterialNumber", string.Empty);
            this.View.Model.SetValue("FBillNumber", string.Empty);
            this.View.Model.SetValue("FChildNumber", string.Empty);
        }

        /// <summary>
        /// 简单条件构建
        /// </summary>
        private void LoadByBizBill(object ids, string formId)
        {
            // Nothing is loaded when the caller passed no ids.
            if (ids == null)
            {
                return;
            }
            string billTypeNumber = "1";
            if (sourceBillEnumNumber_dict.ContainsKey(formId))
            {
                billTypeNumber = sourceBillEnumNumber_dict[formId];
            }
            // 单据日期
            this.View.Model.SetValue("FBillDate", KDTimeZone.MinSystemDateTime);
            this.View.Model.SetValue("FEndDate", DateTime.Now);
            // Flush status "2" is the same value that RefreshControl forces when it re-queries.
            this.View.Model.SetValue("FFlushStatus", "2");
            this.View.Model.SetValue("FSourceBill", billTypeNumber);
            var param = new SearchParam();
            param.StartTime = KDTimeZone.MinSystemDateTime;
            param.EndTime = DateTime.Now;
            param.BillType = billTypeNumber;
            param.Option = OperateOption.Create();
            // The ids travel through the operate option, so the service can narrow the query to
            // those bills.
            param.Option.SetVariableValue("ids", ids);
            var fillItems = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.GetDynamicObjectItems(this.Context, param);
            if (!ListUtils.IsEmpty(fillItems))
            {
                List<string> billNos = fillItems.Select(x => x.GetDynamicValue<string>("BillNo")).Distinct().ToList();
                string formatBill = string.Join(";", billNos);
                // The header start date becomes the earliest FDate among the loaded rows, so a
                // later refresh through GetFilter still covers them.
                DateTime createTime = fillItems.OrderBy(x => x.GetDynamicValue<DateTime>("FDate")).First().GetDynamicValue<DateTime>("FDate");
                this.View.Model.SetValue("FBillDate", createTime);
                this.View.Model.SetValue("FBillNumber", formatBill);
            }
            // Runs even on an empty result; FillEntryDatas then shows the no-data message.
            this.FillEntryDatas(fillItems);
        }
        /// <summary>
        /// 构建查询条件
        /// </summary>
        /// <returns></returns>
        private SearchParam GetFilter()
        {
            var searchParam = new SearchParam();
            // Reads raw header values. Missing reference fields come back as 0 or null and are
            // normalised below.
            var orgId = this.View.Model.DataObject.GetDynamicValue<long>("OrgId_Id");
            var departmentId = this.View.Model.DataObject.GetDynamicValue<long>("WorkShop_Id");
            var formId = this.View.Model.DataObject.GetDynamicValue<string>("SourceBill");
            var status = this.View.Model.DataObject.GetDynamicValue<string>("FlushStatus");
            var moBillId = this.View.Model.DataObject.GetDynamicValue<string>("MOBillId");
            var materielId = this.View.Model.DataObject.GetDynamicValue<DynamicObject>("MaterialNumber");
            string materielNo = string.Empty;
            if (!ObjectUtils.IsNullOrEmpty(materielId))
            {
                materielNo = materielId.GetDynamicValue<string>("Number");
            }
            var billNo = this.View.Model.DataObject.GetDynamicValue<string>("BillNumber");
            var startDate = this.View.Model.DataObject.GetDynamicValue<object>("BillDate");
            var endDate = this.View.Model.DataObject.GetDynamicValue<object>("EndDate");

            searchParam.OrgId = orgId == 0 ? 0 : orgId;
            searchParam.DepartmentId = departmentId == 0 ? 0 : departmentId;
            searchParam.BillType = formId == null ? string.Empty : formId;
            searchParam.FlushStatus = status == null ? string.Empty : status;
            searchParam.BillNo = billNo == null ? string.Empty : billNo;
            searchParam.MoNo = moBillId == null ? string.Empty : moBillId;
            searchParam.ParentNo = materielNo == null ? string.Empty : materielNo;
            // SplitMaterialNumber joins the numbers of several chosen child materials with ";".
            searchParam.ChildNo = this.SplitMaterialNumber("FChildNumber");//物料
            // Without a start date, the range starts at SQL Server's minimum datetime.
            searchParam.StartTime = startDate == null ? Convert.ToDateTime(SqlDateTime.MinValue.ToString()) : ((DateTime)startDate);
            // The end date is moved to 23:59:59 of its own day so bills dated that day are
            // included. Without an end date, the range ends now.
            searchParam.EndTime = endDate == null ? DateTime.Now : ((DateTime)endDate).Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            searchParam.IsShowClosed = this.View.Model.DataObject.GetDynamicValue<bool>("IsShowClosed");//IsShowClosed显示已关闭
            return searchParam;
        }

        /// <summary>
        /// 将物料编号拆分用于参数(支持多选)
        /// </summary>
        /// <returns></returns>
        private string SplitMaterialNumber(string fieldKey)
        {
            // Reads the multi-select base data field and collects each chosen material's number.
            List<string> ChildMtrlNumber = new List<string>() { };
            DynamicObjectCollection Childs = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection>(
                View.Model, fieldKey);
            // An empty selection means no child material condition.
            if (ListUtils.IsEmpty(Childs))
            {
                return string.Empty;
            }
            foreach (var items in Childs)
            {
                if (ObjectUtils.IsNullOrEmpty(items))
                {
                    return null;
                }
                DynamicObject key = items.GetDynamicObjectItemValue<DynamicObject>("ChildNumber");
                if (!ObjectUtils.IsNullOrEmpty(key))
                {
                    ChildMtrlNumber.Add(key["Number"].ToString());
                }
            }
            // Example: materials numbered A01 and B02 yield "A01;B02".
            return string.Join(";", ChildMtrlNumber);
        }

        /// <summary>
        /// 填充倒冲单据体
        /// </summary>
        private void FillFlushItems()
        {
            // The query is scoped by org, so an empty org stops it here.
            object orgInfo = this.View.Model.GetValue("FOrgId");
            if (orgInfo == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入表头组织的内容！", "015078000002386", SubSystemType.MFG));
                return;
            }
            SearchParam searchParam = this.GetFilter();
            // Rejects a range whose start is not before its end. Thanks to the end-of-day
            // extension in GetFilter, a single-day range still passes.
            if (searchParam.StartTime >= searchParam.EndTime)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("单据的结束日期必须大于等于开始日期！", "015078000002387", SubSystemType.MFG));
                return;
            }
            List<Kingdee.BOS.Orm.DataEntity.DynamicObject> fillItems;
            int sourceBill = MFGBillUtil.GetValue<int>(
                this.View.Model,
                "FSourceBill");
            var businessType = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(
                this.View.Model,
                "FBusinessType");

            // Return bills ("2") and operation transfers of business type "B" ("4") use the return
            // material query. BackFlushItems and RefreshControl test the same condition.
            if (sourceBill == 2 || (sourceBill == 4 && businessType == "B"))
            {//来源单据为生产退库单 或工序转移单且是委外类型
                fillItems = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.GetReturnMtrlDynamicObjectItems(this.Context, searchParam);
            }
            else
            {
                fillItems = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.GetDynamicObjectItems(this.Context, searchParam);
            }
            if (ListUtils.IsEmpty(fillItems))
            {
                // Repaints the grid, which TBREFRESH has already emptied, before reporting that
                // nothing was found.
                this.View.UpdateView("FEntity");
                this.View.ShowErrMessage(ResManager.LoadKDString("没有查找到对应的数据！", "015078000002388", SubSystemType.MFG));
                return;
            }

            this.FillEntryDatas(fillItems);
        }

        /// <summary>
        /// 填充单据体数据
        /// </summary>
        /// <param name="fillItems"></param>
        private void FillEntryDatas(List<DynamicObject> fillItems)
        {
            #region 设置【显示】未领料、【显示】部分未领料、【显示】已领料零
            // The three checkboxes are applied one after another, so a row must pass every checked
            // filter. Example: NeedQty 10, FlushQty 4 and NoPickedQty 0 leave 6 to flush. The
            // first filter drops that row, while the second and third keep it.
            bool isShowNoPicked = MFGBillUtil.GetValue<bool>(
                           this.View.Model,
                           "FIsShowNoPicked");
            // Keeps rows already fully flushed, or rows with a positive NoPickedQty.
            if (isShowNoPicked)
                fillItems = fillItems.Where(w => w.GetDynamicValue<decimal>("NeedQty") - w.GetDynamicValue<decimal>("FlushQty") <= 0 || w.GetDynamicValue<decimal>("NoPickedQty") > 0).ToList();
            bool isNoPick = MFGBillUtil.GetValue<bool>(
                           this.View.Model,
                           "FIsShowNoPick");
            // Keeps rows whose remaining quantity exceeds NoPickedQty.
            if (isNoPick)
                fillItems = fillItems.Where(w => w.GetDynamicValue<decimal>("NeedQty") - w.GetDynamicValue<decimal>("FlushQty") > w.GetDynamicValue<decimal>("NoPickedQty")).ToList();
            bool isShowNoPickedZero = MFGBillUtil.GetValue<bool>(
                           this.View.Model,
                           "FIsShowNoPickedZero");
            // Keeps only rows with something left to flush.
            if (isShowNoPickedZero)
                fillItems = fillItems.Where(w => w.GetDynamicValue<decimal>("NeedQty") - w.GetDynamicValue<decimal>("FlushQty") > 0).ToList();
            #endregion

            // Filtering can empty a non-empty query result, so the emptiness check is repeated
            // here.
            if (ListUtils.IsEmpty(fillItems))
            {
                this.View.UpdateView("FEntity");
                this.View.ShowErrMessage(ResManager.LoadKDString("没有查找到对应的数据！", "015078000002388", SubSystemType.MFG));
                return;
            }
            #region 网控不及时，单据体数据重复判断
            // With the user parameter IsBusinessConflict off (false by default), rows that already
            // hold a conflict record are removed and the rest are registered. This also rebuilds
            // recordSelectCount, which is used further down.
            bool isConfilct = MFGBillUtil.GetUserParam<bool>(
                        this.View,
                        "IsBusinessConflict",
                        false);
            if (!isConfilct)
            {
                // Removes conflicting rows from fillItems in place, so the list may be empty
                // afterwards.
                this.DisposeMFGBusinessConflict(this.View.Context, fillItems);
            }
            #endregion
            #region 单据类型判断
            Dictionary<long, string> moTypeDict = new Dictionary<long, string>();// key为生产订单Id，Value为生产订单类型Id
            if (!ListUtils.IsEmpty(fillItems))
            {
                // Each distinct order id is mapped to its order type id; the loop below loads that
                // type's parameters.
                var moIds = fillItems.Select(s => s.GetDynamicObjectItemValue<long>("MoId", 0)).Distinct().ToList();
                moTypeDict = MOServiceHelper.GetMoTypeByMoId(this.Context, moIds);
            }
            #endregion

            Dictionary<long, DynamicObject> flushQtyDyns = new Dictionary<long, DynamicObject>();
            // Material list entries for all rows are read in one query rather than one per row.
            List<long> ppbomEntryIds = fillItems.Select(s => s.GetDynamicValue<long>("PPBOMEntryId", 0)).Distinct().ToList();
            if (!ListUtils.IsEmpty(ppbomEntryIds))
            {
                // Builds the table expression that joins the id array, passed as a table-valued
                // parameter.
                string tableName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(ppbomEntryIds.Count, "@PPBOMEntryIds", 1, true);
                var paramCols = new Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter();
                paramCols.FormId = "PRD_PPBOM";
                paramCols.SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems(
                   "FEntity_FEntryId",//用料Id
                   "FChildSupplyOrgId",//子项供应上组织
                   "FBomId2",//bomId
                   "FMTONO",          //物料跟踪号
                   "FLot",            //批号
                   "FOwnerTypeId",    //货主类型
                   "FOwnerID",        //货主
                   "FSupplyOrg",       //供货方
                   "FStockLOCID",     //仓位
                   "FOperID",         //工序
                   "FProcessID",     //加工厂
                   "FOverControlMode" //超发控制方式     
                   );
                // Joins the passed ids onto FEntity_FEntryId, so only the requested material list
                // entries come back.
                paramCols.ExtJoinTables.Add(
                new Kingdee.BOS.Core.SqlBuilder.ExtJoinTableDescription()
                {
                    FieldName = "FID",
                    ScourceKey = "FEntity_FEntryId",
                    TableName = tableName,
                    TableNameAs = "ts"
                }
                );
                var paramSqls = new List<Kingdee.BOS.SqlParam>()
                {
                    new  Kingdee.BOS.SqlParam("@PPBOMEntryIds",Kingdee.BOS.KDDbType.udt_inttable,ppbomEntryIds.Distinct().ToArray()),
                };
                var ppbomEntryDys = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(
                        this.Context,
                        paramCols,
                        paramSqls
                    );
                // Keeps the first row per entry id, so duplicate rows cannot make ToDictionary
                // throw.
                flushQtyDyns = ppbomEntryDys
                    .GroupBy(g => g.GetDynamicValue<long>("FEntity_FEntryId", 0))
                    .ToDictionary(d => d.Key, y => y.FirstOrDefault());
            }

            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityObjs = this.View.Model.GetEntityDataObject(entity);
            // The grid collection is emptied and refilled with the query objects themselves.
            // Values set on fillData below therefore appear in the grid.
            entityObjs.Clear();
            int Index = 1;

            foreach (DynamicObject fillData in fillItems)
            {
                Decimal needQty = fillData.GetDynamicValue("NeedQty", (decimal)0);
                Decimal flushQty = fillData.GetDynamicValue("FlushQty", (decimal)0);
                Decimal needFlushQty = needQty - flushQty;

                // SEQ counts from 1 in fill order. Because the collection was just cleared, SEQ -
                // 1 equals the row index used for FLot below.
                fillData.SetDynamicObjectItemValue("SEQ", Index);

                entityObjs.Add(fillData);
                Index++;
                #region 倒冲方式
                long moId = fillData.GetDynamicValue<long>("MoId", 0);
                long ppbomEntryId = fillData.GetDynamicValue<long>("PPBOMEntryId", 0);
                string moType;
                // Rows whose order type was not returned keep the backflush type that came with
                // the query.
                if (moTypeDict.TryGetValue(moId, out moType))
                {
                    var paramTypeObj = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadBillTypePara(
                        this.Context,
                        "MoBillTypeParaSetting",
                        moType,
                        true);
                    // A missing or non-positive mode in the order type parameters falls back to
                    // mode 1.
                    int backflushMode = (paramTypeObj.GetDynamicObjectItemValue<int>(KEY_BackFlushMode, 0) <= 0) ? 1 : paramTypeObj.GetDynamicObjectItemValue<int>(KEY_BackFlushMode, 0);
                    fillData.SetDynamicObjectItemValue("BackFlusType", backflushMode);
                }
                #endregion
                fillData.SetDynamicObjectItemValue("NeedFlushQty", needFlushQty);
                // Example: NeedQty 40 and FlushQty 10 give a rate of 25. A NeedQty of 0 or less
                // gives 0, avoiding a division by zero.
                fillData.SetDynamicObjectItemValue("BackFlushRate", needQty > 0 ? (flushQty / needQty * 100) : 0);
                DynamicObject flushQtyDyn;
                // Rows with no matching material list entry keep the query's values for these
                // fields.
                if (flushQtyDyns.TryGetValue(ppbomEntryId, out flushQtyDyn))
                {
                    fillData.SetDynamicObjectItemValue("ChildSupplyOrgId_ID", flushQtyDyn.GetDynamicValue<long>("FChildSupplyOrgId", 0));
                    fillData.SetDynamicObjectItemValue("BOMID_ID", flushQtyDyn.GetDynamicValue<long>("FBomId2", 0));//BOMID
                    fillData.SetDynamicObjectItemValue("MTONO", flushQtyDyn.GetDynamicValue<string>("FMTONO", null));
                    // Unlike the other fields, the lot is written through the model, addressed by
                    // row index.
                    this.Model.SetValue("FLot", flushQtyDyn.GetDynamicValue<long>("FLot", 0), fillData.GetDynamicValue<int>("SEQ", 0) - 1);
                    fillData.SetDynamicObjectItemValue("OwnerTypeId", flushQtyDyn.GetDynamicValue<string>("FOwnerTypeId", null));
                    fillData.SetDynamicObjectItemValue("OwnerID_ID", flushQtyDyn.GetDynamicValue<long>("FOwnerID", 0));
                    fillData.SetDynamicObjectItemValue("SupplyOrg_ID", flushQtyDyn.GetDynamicValue<long>("FSupplyOrg", 0));
                    fillData.SetDynamicObjectItemValue("StockLOCID_ID", flushQtyDyn.GetDynamicValue<long>("FStockLOCID", 0));
                    fillData.SetDynamicObjectItemValue("OperID", flushQtyDyn.GetDynamicValue<int>("FOperID", 0));//工序
                    fillData.SetDynamicObjectItemValue("ProcessID_ID", flushQtyDyn.GetDynamicValue<long>("FProcessID", 0));//加工厂
                    fillData.SetDynamicObjectItemValue("OverControlMode", flushQtyDyn.GetDynamicValue<string>("FOverControlMode", null));
                }
            }
            // Loads the referenced base data objects for the rows, so the ids set above resolve to
            // full objects.
            DBServiceHelper.LoadReferenceObject(this.View.Context, entityObjs.ToArray(), entity.DynamicObjectType, false);

            this.View.UpdateView("FEntity");

            // recordSelectCount holds conflict records matching the loaded rows. If there are any,
            // the user is told who holds which bills, and the method stops.
            if (!ListUtils.IsEmpty(this.recordSelectCount))
            {
                var ORGNo = this.View.Model.DataObject.GetDynamicValue<DynamicObject>("OrgId").GetDynamicValue<string>("Number");
                var ORGName = this.View.Model.DataObject.GetDynamicValue<DynamicObject>("OrgId").GetDynamicValue<LocaleValue>("Name").ConvertTo<string>(null);
                // Loads the full conflict records to read their creator and bill number.
                List<string> businessIds = this.recordSelectCount.Select(x => x.GetDynamicValue<string>("FID")).Distinct().ToList();
                var FormMetadata = (Kingdee.BOS.Core.Metadata.FormMetadata)MetaDataServiceHelper.Load(this.View.Context, $"MFG_BusinessConflict", true);
                var showIncompleteData = BusinessDataServiceHelper.Load(base.Context, businessIds.Distinct().ToArray(), FormMetadata.BusinessInfo.GetDynamicObjectType()).ToList();

                string sourceBillType = this.View.Model.DataObject.GetDynamicValue<string>("SourceBill");
                string sourceBillName = this.GetSourceBillName(sourceBillType);
                List<string> creatorName = new List<string>();
                List<string> confilctBillNo = new List<string>();
                // Collects distinct creator names and conflicting bill numbers in order of
                // appearance; they are joined with "|" in the message.
                foreach (var item in showIncompleteData)
                {
                    var CreatorName = item.GetDynamicValue<DynamicObject>("CreatorId").GetDynamicValue<string>("Name").ToString();
                    var conflictBillNo = item.GetDynamicValue<string>("ConfilctBillNo");
                    if (!creatorName.Contains(CreatorName))
                    {
                        creatorName.Add(CreatorName);
                    }
                    if (!confilctBillNo.Contains(conflictBillNo))
                    {
                        confilctBillNo.Add(conflictBillNo);
                    }
                }
                string message = string.Format(ResManager.LoadKDString("倒冲组织【{0}_{1}】来源单据【{2}】存在以下编号为【{3}】被用户【{4}】操作,点击菜单【查看冲突】！", "015078000025218", SubSystemType.MFG),
                    ORGNo, ORGName, sourceBillName, string.Join("|", confilctBillNo),
                    string.Join("|", creatorName));
                View.UpdateView("FEntity");
                this.View.ShowWarnningMessage(message, string.Empty, MessageBoxOptions.Default, null, MessageBoxType.NormalMessage);
                return;
            }
            // Reached when DisposeMFGBusinessConflict removed every row. Its removal matches on
            // entry id alone, while recordSelectCount also requires the form id, so no warning
            // naming the holders was shown above.
            if (ListUtils.IsEmpty(fillItems))
            {
                this.View.UpdateView("FEntity");
                this.View.ShowErrMessage(ResManager.LoadKDString("当前其他用户正在操作，请点击菜单【查看冲突】进行查看！", "015078000025219", SubSystemType.MFG));
                return;
            }
        }
        /// <summary>
        /// 清除网控业务冲突
        /// </summary>
        private void ClearNetBusinessCoflictByUserId()
        {
            // Reads the current rows to release their conflict records, using the source bill type
            // now held in the model.
            Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection entryDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            if (ListUtils.IsEmpty(entryDatas))
            {
                return;
            }
            // Distinct ids, because one record exists per source entry.
            List<long> sourceEntryIds = entryDatas.Select(x => x.GetDynamicValue<long>("SourceEntryId", 0)).Distinct().ToList();
            if (ListUtils.IsEmpty(sourceEntryIds))
            {
                return;
            }
            // 根据来源单据类型获取表单标识，清除网控冲突数据

            string sourceBill = MFGBillUtil.GetValue<string>(
                this.View.Model,
                "FSourceBill");
            // An unknown source bill type maps to an empty form id.
            string sourceBillEntity = GetSourceBillFormId(sourceBill);

            MFGServiceHelper.DeleteBusinessConflictData(this.View.Context, sourceEntryIds, sourceBillEntity, "PRD_BackFlush");
        }
        /// <summary>
        /// Removes from fillItems every row whose source entry already has a conflict record for
        /// this workbench, and registers the remaining rows. recordSelectCount collects the records
        /// that match a row on both entry id and form id.
        /// </summary>
        private void DisposeMFGBusinessConflict(Kingdee.BOS.Context ctx, List<DynamicObject> fillItems)
        {
            if (!ListUtils.IsEmpty(fillItems))
            {
                string sourceBill = View.Model.DataObject.GetDynamicValue<string>("SourceBill");
                string srcBillType = GetSourceBillFormId(sourceBill);
                string OperateType = "PRD_BackFlush";
                // Reset on every check, so the warning in FillEntryDatas reflects only this query.
                this.recordSelectCount = new List<DynamicObject>();
                List<long> OrgsList = new List<long>();
                OrgsList.Add(this.View.Model.DataObject.GetDynamicValue<long>("OrgId_Id"));
                // Existing records of this workbench for the source form under the header org.
                DynamicObjectCollection mfgBusinessConflict = MFGServiceHelper.GetMFGBusinessConflict(this.View.Context, OperateType, srcBillType, OrgsList);//获取当前批量记录的冲突数据 

                // With no existing records, every row is registered and none is removed.
                if (ListUtils.IsEmpty(mfgBusinessConflict))
                {
                    this.SaveNetBusinessConflict(this.View.Context, fillItems, srcBillType);
                    return;
                }
                // Key format "entryId$formId": entry 1001 of PRD_MORPT gives "1001$PRD_MORPT", the
                // same format built from each conflict record below.
                Dictionary<string, IGrouping<string, DynamicObject>> fillItemDic = fillItems.GroupBy(x => $@"{x.GetDynamicValue<long>("SourceEntryId", 0)}${srcBillType}").ToDictionary(x => x.Key, x => x);
                foreach (DynamicObject nowEntity in mfgBusinessConflict)
                {  // 检测冲突数据中是否存在与传入记录一致的分录
                    string conflictFormId = nowEntity.GetDynamicValue<string>("FCONFILCTFORMID");
                    long conflictEntryId = nowEntity.GetDynamicValue<long>("FCONFILCTENTRYID");
                    IGrouping<string, DynamicObject> sameGroupGroup = null;
                    if (fillItemDic.TryGetValue($"{conflictEntryId}${conflictFormId}", out sameGroupGroup))
                    {
                        this.recordSelectCount.Add(nowEntity);
                    }
                }
                // Removal uses the entry id alone. GroupBy before ToDictionary avoids
                // duplicate-key errors when several records share an entry id.
                var repeatItemDic = mfgBusinessConflict.GroupBy(x => x.GetDynamicValue<long>("FCONFILCTENTRYID", 0)).ToDictionary(x => x.Key, x => x);
                // 拟创建的业务内容，需要将已经出现冲突的内容进行移除
                List<DynamicObject> saveItems = new List<DynamicObject>();
                // Walks backwards so RemoveAt does not shift indexes not yet visited.
                for (int i = fillItems.Count - 1; i >= 0; i--)
                {
                    long entryId = fillItems[i].GetDynamicValue<long>("SourceEntryId", 0);
                    if (repeatItemDic.ContainsKey(entryId))
                    {
                        fillItems.RemoveAt(i);
                    }
                    else
                    {
                        saveItems.Add(fillItems[i]);
                    }
                }
                // Only rows that survived are registered.
                if (!ListUtils.IsEmpty(saveItems))
                {
                    this.SaveNetBusinessConflict(this.View.Context, saveItems, srcBillType);
                }
            }
        }

        /// <summary>
        /// Builds one MFG_BusinessConflict object per distinct source entry id and inserts them all
        /// in one call. Example: three rows sharing entry 1001 plus one row with 1002 create two
        /// records.
        /// </summary>
        private void SaveNetBusinessConflict(Kingdee.BOS.Context ctx, List<DynamicObject> addMFGConfilctInfo, string srcBillType)
        {
            var FormMetadata = (Kingdee.BOS.Core.Metadata.FormMetadata)MetaDataServiceHelper.Load(ctx, $"MFG_BusinessConflict", true);
            List<DynamicObject> insertData = new List<DynamicObject>();
            // The start time comes from the server's system date, not the client clock.
            DateTime sysTime = IxbeNo.MFG.ServiceHelper.MFGServiceHelper.GetSysDate(this.Context);
            HashSet<long> sourceEntryIds = new HashSet<long>();
            foreach (DynamicObject nowBussiessConflict in addMFGConfilctInfo)
            {
                long currSourceEntryId = nowBussiessConflict.GetDynamicValue<long>("SourceEntryId");
                // The control org is the row's production org, which the conflict list in
                // TBCLEARCONFLICTLIST filters on.
                long operateAOrgId = nowBussiessConflict.GetDynamicValue<long>("PrdOrgId_Id");
                if (!sourceEntryIds.Contains(currSourceEntryId))
                {
                    DynamicObject bussiessConflict = new DynamicObject(FormMetadata.BusinessInfo.GetDynamicObjectType());
                    // Only the conflicting source side carries ids; the workbench side ids are set
                    // to 0.
                    bussiessConflict.SetDynamicObjectItemValue("BizFormId", "PRD_BackFlush");
                    bussiessConflict.SetDynamicObjectItemValue("BizInterId", 0);
                    bussiessConflict.SetDynamicObjectItemValue("BizEntryId", 0);
                    bussiessConflict.SetDynamicObjectItemValue("ConfilctFormId", srcBillType);
                    bussiessConflict.SetDynamicObjectItemValue("ConfilctId", nowBussiessConflict.GetDynamicValue<long>("SourceBillId"));
                    bussiessConflict.SetDynamicObjectItemValue("ConfilctEntryId", currSourceEntryId);
                    bussiessConflict.SetDynamicObjectItemValue("ConfilctBillNo", nowBussiessConflict.GetDynamicValue<string>("BillNo"));
                    bussiessConflict.SetDynamicObjectItemValue("ConfilctSeq", nowBussiessConflict.GetDynamicValue<long>("BillSeq"));
                    bussiessConflict.SetDynamicObjectItemValue("CreatorId_Id", this.View.Context.UserId);
                    bussiessConflict.SetDynamicObjectItemValue("ControlOrgId_Id", operateAOrgId);
                    bussiessConflict.SetDynamicObjectItemValue("StartTime", sysTime);
                    sourceEntryIds.Add(currSourceEntryId);
                    insertData.Add(bussiessConflict);
                }
            }
            if (!ListUtils.IsEmpty(insertData))
            {
                MFGServiceHelper.InsertBusinessConflictData(this.View.Context, insertData);
            }
        }
        /// <summary>
        /// 清除网控业务冲突
        /// </summary>
        private void ClearNetBusinessCoflict(string sourceBillFormId)
        {
            // Unlike ClearNetBusinessCoflictByUserId, the source bill type comes from the
            // argument, because DataChanged passes the value from before the change.
            Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection entryDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            if (ListUtils.IsEmpty(entryDatas))
            {
                return;
            }
            List<long> sourceEntryIds = entryDatas.Select(x => x.GetDynamicValue<long>("SourceEntryId", 0)).Distinct().ToList();
            if (ListUtils.IsEmpty(sourceEntryIds))
            {
                return;
            }
            string sourceBillEntity = GetSourceBillFormId(sourceBillFormId);
            MFGServiceHelper.DeleteBusinessConflictData(this.View.Context, sourceEntryIds, sourceBillEntity, "PRD_BackFlush");
        }
        /// <summary>
        /// Maps an FSourceBill option value to its source form id. Any other value, including null,
        /// gives an empty string.
        /// </summary>
        private string GetSourceBillFormId(string EmunType)
        {
            string sourceBillForm = string.Empty;
            switch (EmunType)
            {
                case "0"://生产汇报单
                    sourceBillForm = "PRD_MORPT";
                    break;
                case "1"://生产入库单
                    sourceBillForm = "PRD_INSTOCK";
                    break;
                case "2"://生产退库单
                    sourceBillForm = "PRD_RetStock";
                    break;
                case "3"://工序汇报单
                    sourceBillForm = "SFC_OperationReport";
                    break;
                case "4"://工序转移单
                    sourceBillForm = "SFC_OperationTransfer";
                    break;
            }
            return sourceBillForm;
        }
        /// <summary>
        /// Returns the localized display name of a source bill type for messages. Unknown values
        /// give an empty string.
        /// </summary>
        private string GetSourceBillName(string EmunType)
        {
            string sourceBillForm = string.Empty;
            switch (EmunType)
            {
                case "0"://生产汇报单
                    sourceBillForm = ResManager.LoadKDString("生产汇报单", "015078000002392", SubSystemType.MFG);//生产汇报单
                    break;
                case "1"://生产入库单
                    sourceBillForm = ResManager.LoadKDString("生产入库单", "015078000002393", SubSystemType.MFG);//生产入库单
                    break;
                case "2"://生产退库单
                    sourceBillForm = ResManager.LoadKDString("生产退库单", "015078030041539", SubSystemType.MFG);//生产退库单
                    break;
                case "3":
                    sourceBillForm = ResManager.LoadKDString("工序汇报单", "015078030041540", SubSystemType.MFG);//工序汇报单
                    break;
                case "4":
                    sourceBillForm = ResManager.LoadKDString("工序转移单", "015078000021408", SubSystemType.MFG);  // "工序转移单";
                    break;
                default:
                    break;
            }
            return sourceBillForm;
        }
        /// <summary>
        /// 倒冲领料
        /// </summary>
        private void BackFlushItems(List<DynamicObject> flushItems)
        {
            // Stored in a field so the worker thread in Run reads it.
            this._backFlushParam = this.BuilderParam(flushItems);
            // Nothing runs when no items were built.
            if (this._backFlushParam.FlushItems.Count > 0)
            {
                int sourceBill = MFGBillUtil.GetValue<int>(
                    this.View.Model,
                    "FSourceBill");
                var businessType = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(
                    this.View.Model,
                    "FBusinessType");
                // These rows become return material bills and are processed synchronously, without
                // the progress bar.
                if (sourceBill == 2 || (sourceBill == 4 && businessType == "B"))
                {//来源单据为生产退库单 或 工序转移单且是委外类型，生成生产退料单
                    string returnMtrlFormId = "PRD_ReturnMtrl";//生产退料单
                    string formName = ResManager.LoadKDString("生产退料单", "015078000012342", SubSystemType.MFG);//生产退料单
                    // The return operation runs before the add-permission check below. That check
                    // therefore only decides whether the generated bills are fetched and shown.
                    IOperationResult opResult = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.BackFlushReturnMtrl(this.Context, this._backFlushParam);
                    long prodOrgId = System.Convert.ToInt64(MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FOrgId")["Id"]);
                    // Permission is checked on the header org, against the return material form's
                    // permission item.
                    List<long> orgs = PermissionServiceHelper.GetPermissionOrg(this.Context, new BusinessObject() { Id = returnMtrlFormId }, "fce8b1aca2144beeb3c6655eaf78bc34");
                    bool hasPermission = orgs.Contains(prodOrgId);
                    if (!hasPermission)
                    {
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("当前用户没有当前委外组织下{0}的新增权限！", "015085000002777", SubSystemType.MFG), formName));
                        return;
                    }
                    List<DynamicObject> saveMtrlObjs = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.GetBackFlushReturnData(this.Context, this._backFlushParam);
                    // ShowResult opens a single bill directly or a list for several; its callback
                    // refreshes the grid.
                    if (saveMtrlObjs.Count > 0)
                        this.ShowResult(saveMtrlObjs, returnMtrlFormId);//生产退料单
                    // Service messages, plus entries for rows that are Done or Closed, are shown
                    // in a modal tips form. The grid is refreshed when that form closes.
                    if (opResult.CustomMessageModel.Messages.Count() > 0)
                    {
                        this.AddOperationResult(opResult);
                        var showParam = new DynamicFormShowParameter();
                        showParam.FormId = "PRD_BackFlushTips";
                        showParam.ParentPageId = this.View.PageId;
                        showParam.OpenStyle.ShowType = ShowType.Modal;
                        showParam.CustomComplexParams.Add("CustomMessage", opResult.CustomMessageModel.Messages);
                        this.View.ShowForm(showParam, (action) =>
                        {
                            RefreshControl(action);
                        });
                    }
                }
                else
                {
                    // Clears the previous result and takes a new task id, so OnQueryProgressValue
                    // neither sees the old completion nor polls the old task.
                    this._computeResult = null;
                    this.CST_TASKID = SequentialGuid.NewGuid().ToString();
                    // The buttons stay disabled until OnQueryProgressValue reports 100 or the task
                    // fails.
                    this.View.GetMainBarItem("tbRefresh").Enabled = false;
                    this.View.GetMainBarItem("tbBackFlush").Enabled = false;
                    this.View.GetControl<Panel>("FPanelProgress").Visible = true;
                    this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FProgressBar").Start(1);
                    try
                    {
                        // Run executes on a worker thread. The callback handles only failure,
                        // because success is detected by the progress poll through _computeResult.
                        MainWorker.QuequeTask(this.View.Context, () => Run(),
                               asyResult =>
                               {
                                   if (!asyResult.Success)
                                   {
                                       this.View.GetMainBarItem("tbRefresh").Enabled = true;
                                       this.View.GetMainBarItem("tbBackFlush").Enabled = true;
                                       this.View.GetControl<Panel>("FPanelProgress").Visible = false;
                                   }
                               });
                    }
                    catch (AggregateException ex)
                    {
                        // Rethrows the first inner exception as a business exception with a
                        // formatted message.
                        throw new KDBusinessException(SequentialGuid.NewGuid().ToString(), IxbeNo.Core.MFG.Utils.MFGCommonUtil.FormatException(ex.InnerExceptions.FirstOrDefault()));
                    }
                }
            }
        }

        private void Run()
        {
            // Sets the worker thread's language to the user's locale, so localized messages match
            // the interface.
            CultureInfoUtils.SetCurrentLanguage(this.Context, this.Context.UserLocale.LCID);
            // The computation reports its progress under CST_TASKID.
            IOperationResult result = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.BackFlushMtrl(this.Context, this._backFlushParam, this.CST_TASKID);

            // Pick material bills generated by the computation for the same task.
            List<DynamicObject> saveData = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.GetBackFlushData(this.Context, this._backFlushParam, this.CST_TASKID);
            string pickDataType = MFGBillUtil.GetValue<string>(
               this.View.Model,
               "FInterActiveFlush");
            // In interactive mode ("1"), failed pick lines are reported as messages first, and
            // PickMtrlData then removes them.
            if (pickDataType == "1")
            {
                PickDataReturn(saveData, result);
            }
            PickMtrlData(saveData);

            if (saveData.Count > 0)
            {
                // Keeps only bills whose stock org allows the user to add pick material bills.
                saveData = PermissionAuth(saveData);
                if (saveData.Count <= 0)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("当前用户没有对应领料单的新增权限！", "015078000002389", SubSystemType.MFG));
                    return;
                }
                this.ShowResult(saveData, "PRD_PickMtrl");//生产领料单
            }
            // Setting this tells OnQueryProgressValue to finish the progress at 100.
            this._computeResult = result;
            this.View.GetControl<Panel>("FPanelProgress").Visible = false;
            if (result.CustomMessageModel.Messages.Count() > 0)
            {
                this.AddOperationResult(result);
                var showParam = new DynamicFormShowParameter();
                showParam.FormId = "PRD_BackFlushTips";
                showParam.ParentPageId = this.View.PageId;
                showParam.OpenStyle.ShowType = ShowType.Modal;
                showParam.CustomComplexParams.Add("CustomMessage", result.CustomMessageModel.Messages);
                this.View.ShowForm(showParam, (action) =>
                {
                    RefreshControl(action);
                });
            }
        }

        /// <summary>
        /// Keeps bills whose StockOrgId_Id is among the orgs where the user holds the given
        /// permission item on the pick material form. Input order is preserved.
        /// </summary>
        private List<DynamicObject> PermissionAuth(List<DynamicObject> flushData)
        {
            List<DynamicObject> result = new List<DynamicObject>();

            HashSet<long> orgIdsH = new HashSet<long>(
                PermissionServiceHelper.GetPermissionOrg(
                    base.Context,
                    new BusinessObject() { Id = "PRD_PickMtrl" },
                    "fce8b1aca2144beeb3c6655eaf78bc34"));
            foreach (var data in flushData)
            {
                var orgId = Convert.ToInt64(data["StockOrgId_Id"]);
                bool isContains = orgIdsH.Contains(orgId);
                if (isContains)
                {
                    result.Add(data);
                }
            }

            return result;
        }

        /// <summary>
        /// 倒冲校验
        /// </summary>
        /// <returns></returns>
        private List<DynamicObject> BackFlushCheck()
        {
            // 倒冲工作台的单据体
            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            // 获取选中倒冲数据
            IEnumerable<DynamicObject> entitys = this.View.Model.GetEntityDataObject(entity)
                .Where(e => Convert.ToBoolean(e["IsSelected"]));

            if (entitys.Count() <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有选择合适的数据进行倒冲！", "015078000002390", SubSystemType.MFG));
                return null;
            }
            // Only rows in the Doing state are backflushed. Other selected rows are ignored
            // without a message as long as at least one Doing row is selected.
            var noOperate = entitys.Where(e =>
            Convert.ToInt32(e["FlushLabel"]).Equals((int)IxbeNo.Core.MFG.PRD.BackFlush.FlushLabel.FlushLabelEnum.Doing));
            if (noOperate.Count() <= 0)
            {
                // With no Doing row selected, the message depends on the selected states. More
                // than one distinct state gets a combined message, and a single state gets its own
                // message. A single state other than Done, Closed or RowClosed gets no message.
                var flushStatus = entitys.GroupBy(x => Convert.ToInt32(x["FlushLabel"]));
                if (flushStatus.Count() > 1)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("当前所选分录都已倒冲完成或已被手工关闭！", "015078000018916", SubSystemType.MFG));
                }
                else if (flushStatus.First().Key == (int)IxbeNo.Core.MFG.PRD.BackFlush.FlushLabel.FlushLabelEnum.Done)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("当前所选分录都已倒冲完成！", "015078000018917", SubSystemType.MFG));
                }
                else if (flushStatus.First().Key == (int)IxbeNo.Core.MFG.PRD.BackFlush.FlushLabel.FlushLabelEnum.Closed)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("当前所选分录都已被手工关闭！", "015078000018918", SubSystemType.MFG));
                }
                else if (flushStatus.First().Key == (int)IxbeNo.Core.MFG.PRD.BackFlush.FlushLabel.FlushLabelEnum.RowClosed)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("当前所选分录都已倒冲超量！", "015078000035604", SubSystemType.MFG));
                }
                return null;
            }
            return noOperate.ToList();
        }
        #region 添加报告
        /// <summary>
        /// Appends a message for each selected row that is Done or Closed. Each message uses the
        /// "~|~" separated layout the tips form reads: form name, bill number, sequence, material
        /// number, name, specification, status text and detail.
        /// </summary>
        private void AddOperationResult(IOperationResult operationResult)
        {
            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityRows = this.View.Model.GetEntityDataObject(entity);
            foreach (DynamicObject entityRow in entityRows)
            {
                if (Convert.ToBoolean(entityRow["IsSelected"]))
                {
                    int flushLabel = Convert.ToInt32(entityRow["FlushLabel"]);
                    // The form name shows the production report when the backflush time is Report,
                    // and the in-stock bill for any other time.
                    if (flushLabel.Equals((int)IxbeNo.Core.MFG.PRD.BackFlush.FlushLabel.FlushLabelEnum.Done))
                    {
                        // 已完成的分录
                        string formName = Convert.ToInt32(entityRow["BackFlushTime"]) == (int)IxbeNo.Core.MFG.PRD.BackFlush.BackFlushTime.Report
                            ? ResManager.LoadKDString("生产汇报单", "015078000002392", SubSystemType.MFG)
                            : ResManager.LoadKDString("生产入库单", "015078000002393", SubSystemType.MFG);
                        string billNo = entityRow["BillNo"].ToString();
                        string billSeq = entityRow["BillSeq"].ToString();
                        string name = string.Empty;
                        string number = string.Empty;
                        string specification = string.Empty;
                        DynamicObject materiel = entityRow.GetDynamicValue<DynamicObject>("ChildMtrl");
                        if (!ObjectUtils.IsNullOrEmpty(materiel))
                        {
                            LocaleValue nameValue = materiel.GetDynamicValue<LocaleValue>("Name");
                            if (!ObjectUtils.IsNullOrEmpty(nameValue))
                            {
                                // Name and specification are localized values; the user's locale
                                // picks the text.
                                name = Convert.ToString(nameValue[this.Context.UserLocale.LCID]);
                            }
                            number = materiel.GetDynamicValue<string>("Number");
                            LocaleValue specificationValue = materiel.GetDynamicValue<LocaleValue>("Specification");
                            if (!ObjectUtils.IsNullOrEmpty(specificationValue))
                            {
                                specification = Convert.ToString(specificationValue[this.Context.UserLocale.LCID]);
                            }
                        }
                        string info = ResManager.LoadKDString("已倒冲完成！", "015078000002394", SubSystemType.MFG);// "已倒冲完成！";
                        operationResult.CustomMessageModel.AddMessage(string.Format("{0}~|~{1}~|~{2}~|~{3}~|~{4}~|~{5}~|~{6}~|~{7}", formName, billNo, billSeq, number, name, specification, info, string.Empty));
                    }
                }

                if (Convert.ToBoolean(entityRow["IsSelected"]))
                {
                    // A row has only one state, so it can receive at most one of the two messages.
                    if (Convert.ToInt32(entityRow["FlushLabel"]).Equals((int)IxbeNo.Core.MFG.PRD.BackFlush.FlushLabel.FlushLabelEnum.Closed))
                    {   // 已关闭的分录
                        string formName = Convert.ToInt32(entityRow["BackFlushTime"]) == (int)IxbeNo.Core.MFG.PRD.BackFlush.BackFlushTime.Report
                            ? ResManager.LoadKDString("生产汇报单", "015078000002392", SubSystemType.MFG)
                            : ResManager.LoadKDString("生产入库单", "015078000002393", SubSystemType.MFG);
                        string billNo = entityRow["BillNo"].ToString();
                        string billSeq = entityRow["BillSeq"].ToString();
                        string name = string.Empty;
                        string number = string.Empty;
                        string specification = string.Empty;
                        DynamicObject materiel = entityRow.GetDynamicValue<DynamicObject>("ChildMtrl");
                        if (!ObjectUtils.IsNullOrEmpty(materiel))
                        {
                            LocaleValue nameValue = materiel.GetDynamicValue<LocaleValue>("Name");
                            if (!ObjectUtils.IsNullOrEmpty(nameValue))
                            {
                                name = Convert.ToString(nameValue[this.Context.UserLocale.LCID]);
                            }
                            number = materiel.GetDynamicValue<string>("Number");
                            LocaleValue specificationValue = materiel.GetDynamicValue<LocaleValue>("Specification");
                            if (!ObjectUtils.IsNullOrEmpty(specificationValue))
                            {
                                specification = Convert.ToString(specificationValue[this.Context.UserLocale.LCID]);
                            }
                        }
                        string info = ResManager.LoadKDString("倒冲失败，已关闭！", "015078000019395", SubSystemType.MFG);
                        operationResult.CustomMessageModel.AddMessage(string.Format("{0}~|~{1}~|~{2}~|~{3}~|~{4}~|~{5}~|~{6}~|~{7}", formName, billNo, billSeq, number, name, specification, info, string.Empty));
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="result"></param>
        private void RefreshControl(FormResult result)
        {
            // Re-queries after a backflush or after a result form closes, then copies flush
            // quantity and state into the matching grid rows without replacing them.
            if (ObjectUtils.IsNullOrEmpty(this.View.Model))
            {
                return;
            }
            SearchParam searchParam = this.GetFilter();
            if (ObjectUtils.IsNullOrEmpty(this.View.Model))
            {
                return;
            }
            // Re-enables the buttons here too, in case the run ends through a result form rather
            // than the progress poll.
            this.View.GetMainBarItem("tbRefresh").Enabled = true;
            this.View.GetMainBarItem("tbBackFlush").Enabled = true;
            // Forces flush status "2" for the re-query, whatever the header says.
            searchParam.FlushStatus = "2";
            List<DynamicObject> fillItems;
            int sourceBill = MFGBillUtil.GetValue<int>(
                this.View.Model,
                "FSourceBill");
            var businessType = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(
                this.View.Model,
                "FBusinessType");
            if (sourceBill == 2 || (sourceBill == 4 && businessType == "B"))
            {//来源单据为生产退库单 或工序转移单且是委外类型
                fillItems = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.GetReturnMtrlDynamicObjectItems(this.Context, searchParam);
            }
            else
            {
                fillItems = IxbeNo.MFG.ServiceHelper.PRD.BackFlushServiceHelper.GetDynamicObjectItems(this.Context, searchParam);
            }
            // Groups query rows by source entry and material list entry. GroupKey is a struct, so
            // the dictionary compares keys by the values of both ids.
            Dictionary<GroupKey, IGrouping<GroupKey, DynamicObject>> searchFlushItems = fillItems.GroupBy(w => new GroupKey() {
                SourceEntryId = w.GetDynamicValue<long>("SourceEntryId", 0),
                PPBOMEntryId = w.GetDynamicValue<long>("PPBOMEntryId", 0),
            }).ToDictionary(d => d.Key);
            // 倒冲工作台的单据体
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            // The direct field writes below happen between BeginIniti and EndIniti.
            View.Model.BeginIniti();
            DynamicObjectCollection entityRows = this.View.Model.GetEntityDataObject(entity);
            foreach (var item in entityRows)
            {
                GroupKey currKey = new GroupKey()
                {
                    SourceEntryId = item.GetDynamicValue<long>("SourceEntryId", 0),
                    PPBOMEntryId = item.GetDynamicValue<long>("PPBOMEntryId", 0),
                };
                IGrouping<GroupKey, DynamicObject> searchFlushItem;
                if (searchFlushItems.TryGetValue(currKey, out searchFlushItem))
                {
                    DynamicObject searchFlushItemInfo;
                    // Main material rows have CobyBomEntryID 0, and several grid rows can share
                    // one key. The first unused query row with equal NeedQty is taken and marked
                    // UsedTimes 1, so the next grid row picks a different one. Substitute rows
                    // instead match on CobyBomEntryID.
                    if (item["CobyBomEntryID"].ToString() == "0")
                    {
                        //是主料
                        searchFlushItemInfo = searchFlushItem.FirstOrDefault(p => p.GetDynamicValue<int>("UsedTimes", 0) == 0 
                        && p.GetDynamicValue<decimal>("NeedQty", 0) == item.GetDynamicValue<decimal>("NeedQty", 0));
                        if (searchFlushItemInfo != null)
                        {
                            searchFlushItemInfo["UsedTimes"] = 1;
                        }
                    }
                    else {
                        //是替代料
                        searchFlushItemInfo = searchFlushItem.FirstOrDefault(p =>(p["CobyBomEntryID"].ToString()== item["CobyBomEntryID"].ToString()));
                    }
                    // When nothing matches, the row keeps its flush quantity and only the derived
                    // values are recomputed.
                    if (searchFlushItemInfo != null)
                    {
                        item["FlushQty"] = searchFlushItemInfo["FlushQty"];
                        item["FlushLabel"]  = searchFlushItemInfo["FlushLabel"];
                    }
                    // Example: NeedQty 12 and FlushQty 3 give NeedFlushQty 9 and BackFlushRate 25.
                    item["NeedFlushQty"] = Convert.ToDecimal(item["NeedQty"]) - Convert.ToDecimal(item["FlushQty"]);
                    decimal needQty = Convert.ToDecimal(item["NeedQty"]);
                    if (needQty > 0)
                    {
                        item["BackFlushRate"] = Convert.ToDecimal(item["FlushQty"]) / needQty * 100;
                    }
                    else
                    {
                        item["BackFlushRate"] = 0;
                    }
                }
            }

            View.Model.EndIniti();
            View.UpdateView("FEntity");
        }
        /// <summary>
        /// 构建倒冲参数
        /// </summary>
        /// <param name="Items"></param>
        /// <returns></returns>
        private IxbeNo.Core.MFG.PRD.BackFlush.BackFlushParam BuilderParam(List<DynamicObject> Items)
        {
            var param = new IxbeNo.Core.MFG.PRD.BackFlush.BackFlushParam();
            // 获取生产订单的类型
            var entitys = Items.Select(s => s.GetDynamicObjectItemValue<long>("MoId", 0)).Distinct().ToList();
            // Order type per order id. Every row's MoId must be present here, because the indexer
            // used below throws KeyNotFoundException otherwise.
            Dictionary<long, string> moTypeDict = MOServiceHelper.GetMoTypeByMoId(this.Context, entitys);
            param.FlushItems = new List<FlushItem>();
            List<long> ppBomEntryIds = new List<long>();
            List<long> masterIds = new List<long>();
            List<long> unitIds = new List<long>();
            List<long> baseUnitIds = new List<long>();
            // The first pass gathers one conversion request per distinct material list entry. The
            // four lists stay index-aligned for GetUnitConvertRate.
            foreach (var entity in Items)
            {
                long ppBomEntryId = entity.GetDynamicValue<long>("PPBOMEntryId", 0);
                if (ppBomEntryIds.Contains(ppBomEntryId))
                {
                    continue;
                }
                long unitId = entity.GetDynamicValue<long>("ChildUnitID_Id", 0);
                var materiel = entity.GetDynamicValue<DynamicObject>("ChildMtrl", null);
                // ChildMtrl is cast to MaterialView to read its master id; the first base data
                // entry supplies the base unit.
                var childMtrl = (IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView)materiel;
                ppBomEntryIds.Add(ppBomEntryId);
                masterIds.Add(childMtrl.MsterID);
                unitIds.Add(unitId);
                baseUnitIds.Add(childMtrl.MaterialBaseList.First().BaseUnitId_Id);
            }
            // Rates from each row's unit to the material's base unit, keyed by material list entry
            // id.
            Dictionary<long, UnitConvert> ppBomEntryRate = this.GetUnitConvertRate(ppBomEntryIds, masterIds, unitIds, baseUnitIds);
            // The second pass creates one item per row, including rows that repeat a material list
            // entry.
            foreach (var entity in Items)
            {
                string pickMtrlOrg = string.Empty;
                int backflushTime = entity.GetDynamicObjectItemValue<int>("BackFlushTime", 0);
                long ppBomEntryId = entity.GetDynamicObjectItemValue<long>("PPBOMEntryId", 0);
                // The remaining quantity in the row's unit. It is converted to the base unit when
                // a rate was found, and passed unchanged otherwise.
                decimal flushQty = entity.GetDynamicValue<decimal>("NeedFlushQty", 0);
                UnitConvert ppBomEntryRateItem;
                if (ppBomEntryRate.TryGetValue(ppBomEntryId, out ppBomEntryRateItem))
                {
                    flushQty = ppBomEntryRateItem.ConvertQty(flushQty, "");
                }
                FlushItem item = new FlushItem(

                    entity.GetDynamicObjectItemValue<long>("SourceBillId", 0),
                    entity.GetDynamicObjectItemValue<string>("SourceEntryId", null),
                    entity.GetDynamicObjectItemValue<long>("PPBOMEntryId", 0),
                    pickMtrlOrg,
                    moTypeDict[entity.GetDynamicObjectItemValue<long>("MoId", 0)],
                    flushQty,
                    true
                    );
                // The backflush time selects the source form id. Report, in-stock and operation
                // report items carry CobyBomEntryID; return, operation report and transfer items
                // use entry key FEntity. Unknown values leave both unset.
                switch (backflushTime)
                {
                    case (int)IxbeNo.Core.MFG.PRD.BackFlush.BackFlushTime.Report://生产汇报单
                        item.FormID = "PRD_MORPT";
                        item.FieldValues.Add("CobyBomEntryID", entity["CobyBomEntryID"].ToString());
                        break;
                    case (int)IxbeNo.Core.MFG.PRD.BackFlush.BackFlushTime.Realtime://生产入库单
                        item.FormID = "PRD_INSTOCK";
                        item.FieldValues.Add("CobyBomEntryID", entity["CobyBomEntryID"].ToString());
                        break;
                    case (int)IxbeNo.Core.MFG.PRD.BackFlush.BackFlushTime.SubReturnMtrl://生产退库单
                        item.FormID = "PRD_RetStock";
                        item.EntryEntityKey = "FEntity";
                        break;
                    case (int)IxbeNo.Core.MFG.PRD.BackFlush.BackFlushTime.OperationReport://"工序汇报单";
                        item.FormID = "SFC_OperationReport";
                        item.EntryEntityKey = "FEntity";
                        item.FieldValues.Add("CobyBomEntryID", entity["CobyBomEntryID"].ToString());
                        break;
                    case (int)IxbeNo.Core.MFG.PRD.BackFlush.BackFlushTime.OperationTransfer://工序转移单
                        item.FormID = "SFC_OperationTransfer";
                        item.EntryEntityKey = "FEntity";
                        break;
                    default:
                        break;
                }
                param.FlushItems.Add(item);
            }
            // The tail difference auto-adjust setting is a form parameter, passed on through the
            // operate option.
            bool tailDifAutoAdjust = View.Model.ParameterData.GetDynamicValue<bool>("TailDifAutoAdjust", false);
            param.OperateOption.SetVariableValue("TailDifAutoAdjust", tailDifAutoAdjust);
            return param;
        }
        /// <summary>
        /// 显示倒冲结果
        /// </summary>
        /// <param name="objs"></param>
        private void ShowResult(List<DynamicObject> objs, string targetFormId)
        {
            BillShowParameter showParameter = new BillShowParameter();
            showParameter.ParentPageId = this.View.PageId;
            // A single bill opens as a new bill, read from the session under "ConverOneResult".
            // Several bills go to the convert result list through "ConvertResults". An empty list
            // shows nothing.
            if (objs.Count == 1)
            {
                showParameter.Status = OperationStatus.ADDNEW;
                showParameter.CustomParams.Add("_ConvertSessionKey", "ConverOneResult");
                this.View.Session["ConverOneResult"] = objs[0];
                showParameter.FormId = targetFormId;
            }
            else if (objs.Count > 1)
            {
                showParameter.FormId = "BOS_ConvertResultForm";
                showParameter.CustomParams.Add("_ConvertResultFormId", targetFormId);
                this.View.Session["ConvertResults"] = objs.ToArray();
            }
            else
                return;
            // The open style depends on the user token: the value "bosidetest" uses the default
            // style, and any other token opens a new main tab.
            if (this.View.Context.UserToken.ToLowerInvariant().Equals("bosidetest"))
            {
                showParameter.OpenStyle.ShowType = ShowType.Default;
            }
            else
            {
                // 打开新窗口
                showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            }
            // When the shown form closes, the grid's flush quantities are refreshed.
            this.View.ShowForm((showParameter), (formResult) =>
            {
                RefreshControl(formResult);
            });
        }
        /// <summary>
        /// 设置领料信息
        /// </summary>
        private void PickMtrlData(List<DynamicObject> pickData)
        {
            string pickDataType = MFGBillUtil.GetValue<string>(
               this.View.Model,
               "FInterActiveFlush");
            if (pickDataType == "1")
            {
                foreach (DynamicObject data in pickData)
                {
                    DynamicObjectCollection entitys = data["Entity"] as DynamicObjectCollection;
                    var removeEntitys = entitys.Where(e => Convert.ToInt32(e["PickingStatus"]) != (int)IxbeNo.Core.MFG.PRD.BackFlush.PickMtrlSrc.PickingStatus.Success).ToList();
                    foreach (DynamicObject remove in removeEntitys)
                    {
                        entitys.Remove(remove);
                    }
                    foreach (DynamicObject entity in entitys)
                    {
                        entity["Seq"] = (entitys.IndexOf(entity) + 1);
                    }
                }
            }
            // In every mode, bills left with no lines are removed, so ShowResult never opens an
            // empty bill.
            pickData.RemoveAll(e => (e["Entity"] as DynamicObjectCollection).Count <= 0);
        }

        /// <summary>
        /// Reports each failed pick line in the same "~|~" layout that AddOperationResult uses.
        /// </summary>
        private void PickDataReturn(List<DynamicObject> pickData, IOperationResult result)
        {
            foreach (DynamicObject data in pickData)
            {
                DynamicObjectCollection entitys = data["Entity"] as DynamicObjectCollection;
                foreach (DynamicObject e in entitys)
                {
                    int statusValue = Convert.ToInt32(e["PickingStatus"]);
                    if (statusValue != (int)IxbeNo.Core.MFG.PRD.BackFlush.PickMtrlSrc.PickingStatus.Success)
                    {
                        string str = ";";
                        // A material id of 0 means the material is missing on the target line.
                        // This message starts with ";", so its status part is empty.
                        if (e.GetDynamicObjectItemValue<long>("MaterialId_Id", 0) <= 0)
                        {
                            str = ResManager.LoadKDString(";物料未审核或未分配或被删除，目标单物料不存在！", "015078000014436", SubSystemType.MFG);
                        }
                        else
                        {
                            str = GetPickingError(statusValue);
                        }
                        // Splits "status;detail". Both message sources contain a ";", so index 1
                        // always exists.
                        var strArr = str.Split(new string[] { ";" }, StringSplitOptions.None);
                        string statusStr = strArr[0];
                        str = strArr[1];
                        // The source business bill type name, bill number and entry sequence
                        // identify the failed line.
                        string bizBillTypeName = ((e["SRCBIZBILLTYPE"] as DynamicObject)["Name"]).ToString();
                        string bizBillNo = e["SRCBIZBILLNO"].ToString();
                        string bizEntrySeq = e["SRCBIZENTRYSEQ"].ToString();
                        string materialName = string.Empty;
                        string materialNumber = string.Empty;
                        string materialSpecification = string.Empty;
                        DynamicObject materiel = e.GetDynamicValue<DynamicObject>("MaterialId");
                        if (!ObjectUtils.IsNullOrEmpty(materiel))
                        {
                            materialName = materiel.GetDynamicValue<LocaleValue>("Name").ToString();
                            materialNumber = materiel.GetDynamicValue<string>("Number");
                            materialSpecification = materiel.GetDynamicValue<LocaleValue>("Specification").ToString();
                        }
                        result.CustomMessageModel.AddMessage(string.Format("{0}~|~{1}~|~{2}~|~{3}~|~{4}~|~{5}~|~{6}~|~{7}", bizBillTypeName, bizBillNo, bizEntrySeq, materialNumber, materialName, materialSpecification, statusStr, str));
                    }
                }
            }
        }
        /// <summary>
        /// Returns "label;detail" text. Zero, negative, temporary and any unknown stock status
        /// share the failed text; success has an empty detail; insufficient stock gets the
        /// unfinished label.
        /// </summary>
        private string GetPickingError(int status)
        {
            string result = string.Empty;
            switch (status)
            {
                case (int)IxbeNo.Core.MFG.PRD.BackFlush.PickMtrlSrc.PickingStatus.OnhandZero:
                case (int)IxbeNo.Core.MFG.PRD.BackFlush.PickMtrlSrc.PickingStatus.OnhandNegative:
                case (int)IxbeNo.Core.MFG.PRD.BackFlush.PickMtrlSrc.PickingStatus.OnhandTMP:
                    result = IxbeNo.Core.MFG.PRD.BackFlush.CONST_PRD_BackFlush.Const_Label.BackStatus_Failed + ResManager.LoadKDString(";没有库存，未倒冲！", "015078000002395", SubSystemType.MFG);
                    break;
                case (int)IxbeNo.Core.MFG.PRD.BackFlush.PickMtrlSrc.PickingStatus.Success:
                    result = IxbeNo.Core.MFG.PRD.BackFlush.CONST_PRD_BackFlush.Const_Label.BackStatus_Sucess + ";";
                    break;
                case (int)IxbeNo.Core.MFG.PRD.BackFlush.PickMtrlSrc.PickingStatus.UnderOnhand:
                    result = IxbeNo.Core.MFG.PRD.BackFlush.CONST_PRD_BackFlush.Const_Label.BackStatus_UnFinished + ResManager.LoadKDString(";库存不足！", "015078000002396", SubSystemType.MFG);
                    break;
                default:
                    result = IxbeNo.Core.MFG.PRD.BackFlush.CONST_PRD_BackFlush.Const_Label.BackStatus_Failed + ResManager.LoadKDString(";没有库存，未倒冲！", "015078000002395", SubSystemType.MFG);
                    break;
            }
            return result;
        }
        /// <summary>
        /// 设置维护组织
        /// </summary>
        private void SetOrgId()
        {
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityRows = this.View.Model.GetEntityDataObject(entity);
            // When rows are already loaded, for example by LoadByBizBill, the first row's
            // production org becomes the header org.
            if (entityRows != null 
                && entityRows.Count > 0)
            {
                // 记录列表中有生产组织时，默认取列表上第一条记录的生产组织：PrdOrgId_Id
                this.View.Model.SetValue("FOrgId", IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(entityRows.First(), "PrdOrgId_Id", 0));
            }
            else
            {
                // 组织控制
                var permissionObject = new BusinessObject() { Id = "PRD_BackFlush" };
                permissionObject.SubSystemId = this.View.Model.SubSytemId;
                // Otherwise the login org is used only if the user holds the permission item
                // there; if not, the org stays empty.
                List<long> orgIds = PermissionServiceHelper.GetPermissionOrg(this.Context, permissionObject, "6e44119a58cb4a8e86f6c385e14a17ad");
                if (orgIds.Contains(Context.CurrentOrganizationInfo.ID))
                {
                    this.View.Model.SetValue("FOrgId", this.Context.CurrentOrganizationInfo.ID);
                }
            }
            this.View.UpdateView("FOrgId");
        }
        /// <summary>
        /// 获取指定用料清单分录换算比例
        /// </summary>
        /// <param name="lstppBomEntryIds"></param>
        /// <param name="lstMasterIds"></param>
        /// <param name="lstBaseUnitIds"></param>
        /// <returns></returns>
        private Dictionary<long, UnitConvert> GetUnitConvertRate(List<long> lstppBomEntryIds,
            List<long> lstMasterIds, List<long> lstUnitIds, List<long> lstbaseUnitIds)
        {
            // One request per entry. The four lists must have the same length and be
            // index-aligned.
            List<GetUnitConvertRateArgs> lstArgs = new List<GetUnitConvertRateArgs>();
            for (int i = 0; i < lstppBomEntryIds.Count; i++)
            {
                GetUnitConvertRateArgs arg = new GetUnitConvertRateArgs()
                {
                    PrimaryKey = lstppBomEntryIds[i],
                    MasterId = lstMasterIds[i],
                    DestUnitId = lstbaseUnitIds[i],
                    SourceUnitId = lstUnitIds[i]
                };
                lstArgs.Add(arg);
            }

            // The result is keyed by PrimaryKey, which is the material list entry id.
            Dictionary<long, UnitConvert> ppBomEntryRate = UnitConvertServiceHelper.GetUnitConvertRateList(
               this.Context,
               lstArgs);
            return ppBomEntryRate;
        }
        /// <summary>
        /// 刷新单据体的现存量
        /// </summary>
        private void RefreshInvQty()
        {
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityRows = this.View.Model.GetEntityDataObject(entryEntity);
            if (ListUtils.IsEmpty(entityRows))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("倒冲表体没有的数据！", "015078000021409", SubSystemType.MFG));
                return;
            }
            // Rows of the same material list entry share one stock value, so ids are made
            // distinct.
            List<long> ppBomEntryIds = entityRows.Select(s => s.GetDynamicValue<long>("PPBOMEntryId", 0)).Distinct().ToList();
            if (ListUtils.IsEmpty(ppBomEntryIds))
            {
                return;
            }
            // 获取用料清单分录对应的库存量
            List<DynamicObject> ppbomObjs = IxbeNo.MFG.ServiceHelper.PRD.PPBOGaldeRoHelper.RefreshInvetoryDatasForBackFlush(this.View.Context, ppBomEntryIds);
            if (ListUtils.IsEmpty(ppbomObjs))
            {
                return;
            }
            // Flattens the entry rows of every returned material list into one sequence.
            var backFlushEntryObjs = ppbomObjs.SelectMany(data => data.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null), (data, row) => row);
            if (ListUtils.IsEmpty(backFlushEntryObjs))
            {
                return;
            }
            // Grouped by entry ID; the first row of each group supplies InventoryQty.
            Dictionary<long, IGrouping<long, DynamicObject>> groupDatas = backFlushEntryObjs
                .GroupBy(g => g.GetDynamicValue<long>("ID", 0))
                .ToDictionary(d => d.Key, y => y);
            for (int i = 0; i < entityRows.Count; i++)
            {
                var entityRowItem = entityRows[i];
                int row = entityRows.IndexOf(entityRowItem);
                long ppBomEntryId = entityRowItem.GetDynamicValue<long>("PPBOMEntryId", 0);
                IGrouping<long, DynamicObject> groupData;
                if (groupDatas.TryGetValue(ppBomEntryId, out groupData))
                {
                    decimal inventoryQty = groupData.FirstOrDefault().GetDynamicValue<decimal>("InventoryQty", 0);
                    // Written through the model by row index. Rows with no returned entry keep
                    // their old stock value.
                    this.View.Model.SetValue("FInventoryQty", inventoryQty, row);
                }
            }
        }
        #endregion

        /// <summary>
        /// Composite key for the lookup in RefreshControl. As a struct it has value equality, so
        /// two keys with the same pair of ids find the same group.
        /// </summary>
        private struct GroupKey
        {
            public long SourceEntryId { get; set; }
            public long PPBOMEntryId { get; set; }
        }
    }
}
