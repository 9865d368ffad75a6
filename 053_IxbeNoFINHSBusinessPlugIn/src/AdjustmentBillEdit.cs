/*
 * Form plug-in for a cost adjustment bill, with a header of accounting system, accounting
 * organisation and accounting policy over a material entry whose rows each carry an expense
 * sub-entry. Most header edits feed private lookups: the three header ids gate range, filter and
 * source-bill queries, and the cached range id and dividing basis shape defaults and F7 filters
 * for each row. Rows can be filled by hand, imported from one chosen source bill, or built from
 * the rows returned by a stock balance form. Before saving, each row's adjustment amount is
 * checked against zero and, when the expense tab is shown, against the sum of its expense amounts.
 * The FInOutIndex written from bill type parameters must be set before the business type combo is
 * rebuilt, because the rebuild reads it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.BusinessEntity.HS;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Bill.PlugIn.Args;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 调差单表单插件
    /// </summary>
    public class AdjustmentBillEdit : Kingdee.BOS.Core.Bill.PlugIn.AbstractBillPlugIn
    {
        #region 变量&常量&只读属性

        /// <summary>
        /// 业务类型枚举列表ID
        /// </summary>
        private const string AdjustmentBillEnumID = "0f608a1c-c366-47e0-9ff6-b44c6ee33208";
        /// <summary>
        /// 调整单的明细分录
        /// </summary>
        private const string strExpenseEntryID = "HS_AdjustExpenseEntry";
        /// <summary>
        /// 调整单的物料分录
        /// </summary>
        private const string strCostEntryID = "HS_AdjustmentBillEntry";

        /// <summary>
        /// Model key of the material entry, used for row counts, row deletion, insertion and view
        /// refresh; the same rows are read from the data object through strCostEntryID.
        /// </summary>
        private const string FEntity = "FEntity";

        /// <summary>
        /// Key of the expense sub-entry. AfterCreateNewEntryRow compares it case-insensitively with
        /// the new row's entity key, and the expense filter and amount logic use it to reach the
        /// rows under the current material row.
        /// </summary>
        private const string FAdjustExpenseEntry = "FExpense";

        /// <summary>
        /// Field key of a material row's adjustment amount. DataChanged matches its upper-cased
        /// form to copy the amount into the expense sub-entry, and the pre-save query selects it.
        /// </summary>
        private const string FAdjustmentAmount = "FAdjustmentAMOUNT";

        private const string FExpenseAmount = "FExpenseAmount";

        private const string FMaterialID = "FMaterialID";

        private const string FLOT = "FLOT";

        private const string FStockID = "FStockID";

        /// <summary>
        /// Button keys for the three link buttons. ButtonClick matches them against the upper-cased
        /// clicked key, so they must stay upper-case to be found.
        /// </summary>
        private const string hookLogLink = "FHOOKLOGLINK";

        private const string stockBillLink = "FSTOCKBILLLINK";

        private const string payableBillLink = "FPAYABLEBILLLINK";

        /// <summary>
        ///是否隐藏页签费用项目
        /// </summary>
        private bool isHideTab = false;

        /// <summary>
        /// Range id from the most recent GetAcctrangeInfo lookup that ran. It is shared by
        /// SetAcctgRangeID and AfterCreateNewEntryRow, so a new row in single-organisation mode
        /// inherits whatever the last lookup found, or 0.
        /// </summary>
        private long acctRangeID = 0;

        /// <summary>
        /// 默认物料费用项目缓存
        /// </summary>
        private long defMaterExpenseID = 0;

        /// <summary>
        /// 打开单据的来源标识
        /// </summary>
        private string FROMKEY = string.Empty;
        #endregion

        #region 属性

        /// <summary>
        /// 默认物料费用项目
        /// </summary>
        protected long DefMaterExpenseID
        {
            // Lazy cache: 0 means "not loaded yet", so if the service itself returns 0 the query
            // is repeated on every read.
            get
            {
                if (defMaterExpenseID == 0)
                {
                    defMaterExpenseID = CommonServiceHelper.GetDefaultMaterialExpenseID(this.Context);
                }
                return defMaterExpenseID;
            }
        }

        /// <summary>
        /// 调整前原始数据
        /// </summary>
        private DynamicObjectCollection OriginalCollection;
        /// <summary>
        /// 初始化事件
        /// 查看状态下读取界面传入的来源标识(FromKey)
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Only a form opened for viewing keeps the caller's FromKey. In any other status
            // FROMKEY stays empty, and the ExceptionRPT branches in AfterBindData and BeforeSave
            // are skipped.
            if (this.View.OpenParameter.GetCustomParameter("FromKey") != null && this.View.OpenParameter.Status == OperationStatus.VIEW)
            {
                FROMKEY = this.View.OpenParameter.GetCustomParameter("FromKey").ToString();
            }
        }

        /// <summary>
        /// 在创建新单据数据包后发生，用来处理在创建新单据数据包后需要做的操作。
        /// 1、创建新的数据包后，设置默认调整理由。
        /// 2、设置业务类型以及成本调整单据业务类型来源
        /// 3、设置单据默认核算信息
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
			// Defaults are applied only when the bill is neither copied nor created through the
			// plain new path. Copies keep the values they were copied with.
			if(this.View.OpenParameter.CreateFrom != Kingdee.BOS.Core.Metadata.CreateFrom.Copy && this.View.OpenParameter.CreateFrom != Kingdee.BOS.Core.Metadata.CreateFrom.CreateNew)
            {
                SetDefaultValue();
            }
        }

        /// <summary>
        /// 该事件在数据包绑定到模型到时候触发
        /// 1、刷新字段的锁定状态
        /// 2、隐藏或显示调整明细表中的页签
        /// 3、非多组织的情况下，设置库存组织
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Runs each time a data packet is bound, so the tab visibility and row organisations
            // below are recomputed for every load, not only for new bills.
            base.AfterBindData(e);
            //处理FACCTGSYSTEMID、FAcctOrgID字段的锁定
            FinUtil.FINStdLockField(this.View, "FACCTGSYSTEMID", "FAcctOrgID");
            // Sets isHideTab from the current policy; BeforeSave later picks its validation path
            // from that flag.
            HideTab();

            //非多组织情况下设置库存组织
            if (this.View.OpenParameter.Status == OperationStatus.EDIT || this.View.OpenParameter.Status == OperationStatus.VIEW)
            {
                // With a single organisation the organisation fields are not chosen by hand, so
                // every existing material row is forced to the current organisation on edit or
                // view.
                if (!this.Context.IsMultiOrg)
                {
                    int rowCount = this.View.Model.GetEntryRowCount(FEntity);
                    for (int i = 0; i < rowCount; i++)
                    {
                        this.View.Model.SetValue("FSTOCKORGID", this.Context.CurrentOrganizationInfo.ID, i);
                    }
                }
                // The business type combo is bound to the bill type, so it is locked once an
                // existing bill is edited or viewed.
                this.View.GetControl("FBusinessType").Enabled = false;
            }          
            //异常成本走账中详情查看
            if (!string.IsNullOrWhiteSpace(FROMKEY))
            {
                // Opened from the exception report, the bill allows only amount and expense edits.
                // The header keys and the row dimension columns are locked, while other fields
                // keep their usual state.
                if (FROMKEY== "ExceptionRPT")
                {
                    this.View.GetControl("FBusinessType").Enabled = false;
                    //核算体系
                    this.View.GetControl("FACCTGSYSTEMID").Enabled = false;
                    //核算组织
                    this.View.GetControl("FAcctOrgID").Enabled = false;
                    //会计政策
                    this.View.GetControl("FACCTPOLICYID").Enabled = false;
                    
                    //固定列
                    this.View.StyleManager.SetEnabled(FMaterialID, FMaterialID, false);
                    // SetEnabled takes the same key twice here, locking that one column for all
                    // rows of the material entry.
                    this.View.StyleManager.SetEnabled("FAuxPropId", "FAuxPropId", false);
                    this.View.StyleManager.SetEnabled("FSTOCKSTATUSID", "FSTOCKSTATUSID", false);
                    this.View.StyleManager.SetEnabled("FOwnerID", "FOwnerID", false);
                    this.View.StyleManager.SetEnabled(FStockID, FStockID, false);
                    this.View.StyleManager.SetEnabled("FStockOrgID", "FStockOrgID", false);
                    this.View.StyleManager.SetEnabled("FSTOCKLOCID", "FSTOCKLOCID", false);
                    this.View.StyleManager.SetEnabled("FSeqId", "FSeqId", false);
                    this.View.StyleManager.SetEnabled("FPROJECTNO", "FPROJECTNO", false);
                    this.View.StyleManager.SetEnabled("FOriginalCurrencyId", "FOriginalCurrencyId", false);
                    this.View.StyleManager.SetEnabled("FSRCBILLTYPEID", "FSRCBILLTYPEID",false);
                    this.View.StyleManager.SetEnabled("FSRCBILLNO", "FSRCBILLNO",false);
                }
            }
        }

        /// <summary>
        /// 明细分录行点击工具栏触发的事件
        /// 1、点击“插入调整行”或“添加调整行”，则判断是否已经选择了核算体系，没有则提示不能新增行
        /// 2、点击“库存余额查询”，打开库存余额界面
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // Toolbar keys are upper-cased so the case labels below match whatever case the
            // toolbar uses.
            string operationKey = e.BarItemKey.ToUpperInvariant();
            switch (operationKey)
            {
                // Both add and insert share one check: without an accounting system, new rows
                // would have no range or filters to rely on.
                case "TBADDCOSTROW":        // 添加调整行(只能选一行)
                case "TBINSERTCOSTROW":     // 插入调整行(只能选一行)
                    {
                        // The check applies only in single-organisation mode; in
                        // multi-organisation mode the add or insert goes ahead and the F7 filters
                        // demand the header keys later.
                        if (!this.Context.IsMultiOrg && AcctSysID == 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FI));
                            e.Cancel = true;
                            return;
                        }
                    }
                    break;
                    // 库存余额查询
                case "TBSTOCKBALQUERY":
                    this.ShowStockDimeInfoForm();
                    break;
            }
        }

        /// <summary>
        /// 新增分录行后触发的事件
        /// 1、费用项目分录：设置默认费用项目
        /// 2、物料分录：非多组织时设置默认库存组织、货主和核算范围
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            // The expense branch uses the row count, which includes the new row. A count of 1
            // therefore means this is the first expense row under the current material row.
            int rowCount = 0;
            base.AfterCreateNewEntryRow(e);
            if(e.Entity.Key.ToUpperInvariant().Equals(FAdjustExpenseEntry.ToUpperInvariant()))
            {
                rowCount = this.View.Model.GetEntryRowCount(FAdjustExpenseEntry);
                // Only the first expense row gets the default material expense. Later rows start
                // blank with a zero amount, so the default is not repeated and BeforeSave's sum is
                // not inflated.
                if(rowCount > 1)
                {
                    this.View.Model.SetValue("FExpenseID", 0, e.Row);
                    this.View.Model.SetValue(FExpenseAmount, 0, e.Row);
                }
                else
                {
                    // Through DefMaterExpenseID the default expense is loaded from the service
                    // once and reused for later first rows.
                    this.View.Model.SetValue("FExpenseID", DefMaterExpenseID, e.Row);
                }
            }
            else
            {
                // 非多组织的情况下，给新增物料分录明细数据设置默认值
                if (!this.Context.IsMultiOrg)
                {
                    // Without an accounting organisation the new row is left untouched, so no
                    // organisation or range defaults appear before the header is set.
                    DynamicObject acctOrgObj = this.View.Model.GetValue("FAcctOrgID") as DynamicObject;
                    if (acctOrgObj == null)
                    {
                        return;
                    }

                    // In single-organisation mode, stock organisation and owner both default to
                    // the current organisation, and the range takes the cached acctRangeID.
                    this.View.Model.SetValue("FSTOCKORGID", this.Context.CurrentOrganizationInfo.ID, e.Row);
                    this.View.Model.SetValue("FOwnerID", this.Context.CurrentOrganizationInfo.ID, e.Row);
                    this.View.Model.SetValue("FAcctgRangeID", acctRangeID, e.Row);
                }
            }
        }


        /// <summary>
        /// 字段值改变时触发事件
        /// 1、修改调整物料金额时，把金额设置到调整费用项目的金额中
        /// 2、当核算体系改变时，清空核算组织；当核算组织改变时设置单据日期
        /// 3、当会计政策改变时设置币别并清空物料分录
        /// 4、库存组织、仓库、货主改变时设置核算范围
        /// 5、单据类型改变时重新绑定业务类型
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Field keys are upper-cased so that each case label below matches regardless of
            // metadata casing.
            string fieldKeyUpper = e.Field.Key.ToUpperInvariant();
            DynamicObjectCollection entryColl;
            switch (fieldKeyUpper)
            {
                case "FACCTORGID":
                    // The date default runs only for new bills with a non-empty organisation.
                    // Clearing the organisation, or editing an existing bill, leaves the date
                    // alone.
                    if (this.View.OpenParameter.Status == OperationStatus.ADDNEW && AcctOrgID != 0)
                    {
                        SetBusinessDate();
                    }
                    break;
                case "FACCTGSYSTEMID":
                    // In multi-organisation mode an organisation chosen under the old system may
                    // not belong to the new one. Clearing it also makes AcctOrgID return 0, which
                    // blocks range lookups until a new organisation is chosen.
                    if (this.Context.IsMultiOrg)
                    {
                        // 如果切换核算体系，需要清空核算组织
                        this.Model.SetValue("FAcctOrgID", null);
                    }
                    break;
                case "FACCTPOLICYID":
                    //设置币别
                    if (this.View.OpenParameter.Status == OperationStatus.ADDNEW || this.View.OpenParameter.Status == OperationStatus.VIEW)
                    {
                        // The currency becomes the policy's currency. The "1=1" condition then
                        // looks up ranges for the new system, organisation and policy with no
                        // dimension limit: acctRangeID is set only if exactly one range exists,
                        // and the dividing basis is refreshed from the first match.
                        SetDefaultCurrency();
                        GetAcctrangeInfo("1=1");
                    }
                    // The expense tab depends on the policy, so its visibility and isHideTab are
                    // recomputed on each policy change.
                    HideTab();
                    // Every policy change, in any status, empties the material entry, so no row
                    // keeps dimensions or a range picked under the previous policy.
                    this.View.Model.DeleteEntryData(FEntity);
                    break;
                case "FSTOCKORGID":
                case "FSTOCKID":
                case "FOWNERID":
                    {
                        // A change to any of the three dimensions rebuilds the row's range
                        // condition from its current values, with DivideBasic choosing which of
                        // them count.
                        SetAcctgRangeID(DivideBasic, e.Row);
                        break;
                    }
                case "FADJUSTMENTAMOUNT":
                    {
                        // The material rows are read from the data object, so SetExpenseAmount can
                        // reach the expense sub-entry of the changed row by index.
                        entryColl = this.View.Model.DataObject[strCostEntryID] as DynamicObjectCollection;
                        SetExpenseAmount(e.Row, entryColl);
                    }
                    break;
                case "FBILLTYPEID":
                    // The bill type parameter must be written to FInOutIndex first, because
                    // ReBindBusinessType reads it to pick the business types.
                    SetInOutIndexByBillTypeId();
                    this.ReBindBusinessType();
                    break;
                case "FMATERIALID":
                    {
                        // When a material is picked on a row that has no stock organisation yet,
                        // that organisation is taken from the material's use organisation. A
                        // cleared material (new value 0) is skipped.
                        object stockOrgObj = this.View.Model.GetValue("FStockOrgID", e.Row);
                        if (stockOrgObj == null && Convert.ToInt64(e.NewValue) != 0)
                        {
                            DynamicObject materialObj = this.View.Model.GetValue("FMATERIALID", e.Row) as DynamicObject;
                            this.View.Model.SetValue("FStockOrgID", materialObj["UseOrgId"], e.Row);
                        }
                    }
                    break;
                default:
                    return;
            }
           
        }

        /// <summary>
        /// 选择基础资料前触发，设置过滤条件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Used records are hidden in both F7 and code entry; the filters built below are then
            // added on top.
            e.IsShowUsed = false;
            base.BeforeF7Select(e);
            string fieldKeyUpper = e.FieldKey.ToUpperInvariant();
            string businessType = this.View.Model.GetValue("FBusinessType").ToString();
            // Business type "9" forces single selection in the F7 list. Every other type keeps the
            // form's own setting.
            if (businessType == "9")
            {
                e.DynamicFormShowParameter.MultiSelect = false;
            }
            // The lot-number field opens its own batch list in single-select mode, and the result
            // is written back by SetLotNumber instead of through the normal filter.
            if (fieldKeyUpper == "FLOTNUMBER")
            {
                ShowBaseDataF8List(this.View, "BD_BatchMainFile", false, "FBizType = 1");
                return;
            }
            int row = e.Row;
            // An empty filter is GetFilter's signal that a prerequisite header value is missing
            // and a message was shown, so the selection is cancelled.
            string filter = GetFilter(fieldKeyUpper, e.ListFilterParameter.Filter, row);
            if (string.IsNullOrEmpty(filter))
            {
                e.Cancel = true;
            }
            else if (fieldKeyUpper.Equals("FSRCBILLNO"))
            {
                // The source bill number field opens the list of the form that the row's source
                // bill type names. The row index is passed so the import can fill that row and
                // insert more rows after it.
                DynamicObject billTypeObj = this.View.Model.GetValue("FSRCBILLTYPEID", row) as DynamicObject;
                OpenDynamicForm(billTypeObj["BillFormID_Id"].ToString(), filter, e.Row);
            }
            else if (fieldKeyUpper == "FDEPARTMENTID")
            {
                // The department filter is applied by a shared helper, which receives the event
                // arguments and the header system and organisation.
                CommonBusinessUtils.UseMutiOrg(this.Context, AcctSysID, AcctOrgID, e, fieldKeyUpper);
            }
            else
            {
                // For all other fields the computed filter replaces the list filter. GetFilter has
                // already appended any incoming filter where that applies.
                e.ListFilterParameter.Filter = filter;
            }
            // The policy field gets a second check after filtering; when it fails, the F7 is
            // cancelled even though a filter was built.
            if (!CheckBaseData(fieldKeyUpper))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 录入编码带出基础资料前触发，设置过滤条件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            e.IsShowUsed = false;
            base.BeforeSetItemValueByNumber(e);
            int row = e.Row;
            // Typed codes go through the same GetFilter as F7, so a code cannot bring in a record
            // the F7 list would not offer.
            string filter = GetFilter(e.BaseDataFieldKey, e.Filter, row);
            if (string.IsNullOrEmpty(filter))
            {
                // "1=2" matches no record, so a code typed before its prerequisites are set
                // resolves to nothing instead of to any match.
                e.Filter = "1=2";
                return;
            }
            e.Filter = filter;
        }

        /// <summary>
        /// 保存前触发，校验调整金额不能为0，以及调整金额与费用项目金额一致
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            // Both validation paths below work on this same collection of material rows taken from
            // the data object.
            DynamicObjectCollection entryColl = this.View.Model.DataObject[strCostEntryID] as DynamicObjectCollection;

            // With the expense tab shown, each row must have a non-zero amount equal to the sum of
            // its expense amounts. With the tab hidden, only the non-zero rule applies.
            if (!isHideTab)
            {
                int entryCounts = this.View.Model.GetEntryRowCount(FEntity);
                decimal adjustAmount = new decimal(0);

                // The loop goes on after a failure, so every failing row shows its own message
                // before the save is cancelled. For example, amount 100 with expense rows of 60
                // and 30 gives 90, which is not 100, and the save is cancelled.
                foreach (DynamicObject entryObj in entryColl)
                {
                    adjustAmount = Convert.ToDecimal(entryObj["AdjustmentAmount"]);
                    if(adjustAmount == new decimal(0))
                    {
                        this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("物料分录体第{0}行调整金额为必填！", "003043000000391", SubSystemType.FI), Convert.ToString(entryObj["Seq"])));
                        e.Cancel = true;
                    }
                    decimal totalExpenseAmount = new decimal(0);
                    // Each material row holds its expense rows in a nested collection, summed here
                    // into totalExpenseAmount.
                    DynamicObjectCollection expenseEntryColl = entryObj[strExpenseEntryID] as DynamicObjectCollection;
                    foreach (DynamicObject expenseEntryObj in expenseEntryColl)
                    {
                        totalExpenseAmount += Convert.ToDecimal(expenseEntryObj["ExpenseAmount"]);
                    }

                    //费用项目金额要与调整金额一致
                    if (!adjustAmount.Equals(totalExpenseAmount))
                    {
                        // Decimal Equals compares values exactly, so even a difference of 0.01
                        // between the amount and the expense total blocks the save.
                        e.Cancel = true;
                        this.View.ShowMessage(string.Format(ResManager.LoadKDString("物料分录体第{0}行成本调整金额与费用项目金额不相等，无法保存！", "003043000000388", SubSystemType.FI), Convert.ToString(entryObj["Seq"])));
                    }
                }
            }
            else
            {
                // The hidden-tab path gathers all zero rows into one message. For example, rows
                // with Seq 1 and 3 at zero produce a single message listing "1,3".
                var nullItems = entryColl.Where(o => Convert.ToDecimal(o["AdjustmentAmount"]) == new decimal(0)).ToList();
                if(nullItems.Count>0)
                {
                    List<int> rowNum = nullItems.Select(o=>Convert.ToInt32(o["Seq"])).ToList();
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("物料分录体第{0}行调整金额为必填！", "003043000000391", SubSystemType.FI), string.Join(",",rowNum)));
                    e.Cancel = true;

                }
            }
            //获取调整之前的单据体信息，用于记录日志的比较
            if (!string.IsNullOrWhiteSpace(FROMKEY))
            {
                //异常成本走账
                if (FROMKEY == "ExceptionRPT")
                {
                    // Only the first material row's entry id is used. Its stored amounts and
                    // expense rows are read back from the database, before this save writes over
                    // them.
                    long iD = Convert.ToInt64(entryColl[0]["Id"]);
                    // The entry id goes in as a typed parameter (@FEntryID), not into the filter
                    // text.
                    QueryBuilderParemeter para = new QueryBuilderParemeter
                    {
                        FormId = "HS_AdjustmentBill",
                        FilterClauseWihtKey = string.Format("FEntity_FEntryID=@FEntryID "),
                        SelectItems = SelectorItemInfo.CreateItems("FEntity_FEntryID as FEntryID", "FEntity_FSEQ as FSEQ", FAdjustmentAmount, "FExpenseID", "FExpenseName", FExpenseAmount)
                    };
                    List<SqlParam> parameters = new List<SqlParam>();
                    parameters.Add(new SqlParam("@FEntryID", DbType.Int64, iD));
                    // The pre-save values are kept in OriginalCollection and stay there after the
                    // handler returns.
                    OriginalCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, para, parameters);
                }
            }
        }

        /// <summary>
        /// 点击联查按钮时打开对应的单据
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Every link button acts on the material row that is current when the button is
            // clicked.
            int currentRow = this.View.Model.GetEntryCurrentRowIndex(FEntity);
            long iD = 0;
            string fromFormId = string.Empty;
            string strKeyUpper = e.Key.ToUpperInvariant();
            // Each link case sets an id and a target form id. The bill opens only when both are
            // present, so a case that finds nothing falls through without opening anything.
            switch (strKeyUpper){
                case hookLogLink:
                {
                    iD = Convert.ToInt64(this.View.Model.GetValue("FHookLogID", currentRow));
                    fromFormId = "HS_HookSearch";
                    break;

                }
                case stockBillLink:
                { 
                     // The source bill's form is taken from its bill type's BillFormID. With no
                     // bill type, fromFormId stays empty and nothing opens.
                     iD = Convert.ToInt64(this.View.Model.GetValue("FSRCBILLID", currentRow));
                     var bill = this.View.Model.GetValue("FSRCBILLTYPEID", currentRow);
                     if(bill==null)
                     {
                         break;
                     }
                     fromFormId = ((DynamicObject)bill)["BillFormID_Id"].ToString();
                    break;
                }
                case payableBillLink:
                {
                    // The payable link stores only an invoice bill number; GetPayAbleBillID turns
                    // it into an id, and 0 (number not found) means nothing is opened.
                    var invoiceBillNo = this.View.Model.GetValue("FInvoiceBillNo", currentRow);
                    if (invoiceBillNo !=null && !string.IsNullOrWhiteSpace(invoiceBillNo.ToString()))
                    {
                        iD = GetPayAbleBillID(invoiceBillNo.ToString());
                    }
                    fromFormId = "AP_Payable";
                    break;
                }
            }
            // For example, a hook log link on a row with FHookLogID 0 skips the open even though
            // fromFormId is "HS_HookSearch".
            if (iD > 0 && !string.IsNullOrEmpty(fromFormId))
            {
                IxbeNo.FIN.Business.PlugIn.BaseFunction.ShowBill(this.View, fromFormId, iD);
            }
        }


       #endregion


        #region 私有方法

        private int divideBasic = -1;

        /// <summary>
        /// 根据单据类型参数设置出入库标识
        /// </summary>
        private void SetInOutIndexByBillTypeId()
        {
            // Without a bill type, billTypeId stays empty and FInOutIndex keeps its previous
            // value.
            DynamicObject billType = this.Model.GetValue("FBillTypeID") as DynamicObject;
            string billTypeId = string.Empty;
            if (billType != null)
            {
                billTypeId = billType["Id"].ToString();
            }

            if (!string.IsNullOrEmpty(billTypeId))
            {
                // 获取单据类型参数
                DynamicObject billTypePara = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "HS_ADJUSTBILLTYPEPARA", billTypeId, true);
                if (billTypePara != null)
                {
                    // The bill type parameter's FLstInOut decides the direction flag.
                    // ReBindBusinessType, the sign used for stock balance amounts, and the
                    // business types offered all read this flag.
                    this.View.Model.SetValue("FInOutIndex", billTypePara["FLstInOut"]);
                }
            }
        }

        /// <summary>
        /// 设置物料/在单头选择的时候需要，选择的批号只表示当前行的批号
        /// </summary>
        private void SetLotNumber(FormResult result)
        {
            // Only the first returned row is used, and its number is written to the material row
            // that is current when the list closes.
            ListSelectedRowCollection returnRows = result.ReturnData as ListSelectedRowCollection;
            string lotNo = string.Empty;
            if (returnRows != null && returnRows.Count > 0)
            {
                DynamicObject returnObj = null;
                int curRow = 0;
                this.View.Model.TryGetEntryCurrentRow(FEntity, out returnObj, out curRow);
                lotNo = returnRows[0].Number;
                this.View.Model.SetValue("FLotNumber", lotNo, curRow);
            }
        }

        /// <summary>
        /// 显示其它基础资料F7列表
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="formId">F7列表基础资料标识</param>
        /// <param name="multiSelect">多选标识</param>
        /// <param name="filter">过滤条件</param>
        private void ShowBaseDataF8List(IDynamicFormView view, string formId, bool multiSelect, string filter = "")
        {
            string fieldKey = string.Empty;
            ListShowParameter listParameter = new ListShowParameter();

            // The list opens in lookup mode on a new page id. That id also serves as its cache id,
            // so each opening gets its own cache entry.
            listParameter.FormId = formId;
            listParameter.ParentPageId = view.PageId;
            listParameter.MultiSelect = multiSelect;
            listParameter.IsShowApproved = true;
            listParameter.PageId = Guid.NewGuid().ToString();
            listParameter.ListFilterParameter.Filter = filter;
            listParameter.OpenStyle.CacheId = listParameter.PageId;
            listParameter.IsLookUp = true;

            // The list runs asynchronously; the lot number is written from this callback when the
            // list closes.
            view.ShowForm(listParameter, (result) =>
            {
                SetLotNumber(result);
            });
        }

        /// <summary>
        /// 根据不同的核算维度来设置可用核算范围
        /// </summary>
        private void SetAcctgRangeID(int divide,int row)
        {
            // Each of the three dimensions is read as an id, with 0 when the field is empty, so
            // the checks below can test for "not chosen".
            DynamicObject stockOrgObj = this.Model.GetValue("FStockOrgID",row) as DynamicObject;
            DynamicObject stockObj = this.Model.GetValue("FStockID",row) as DynamicObject;
            DynamicObject ownerObj = this.Model.GetValue("FOwnerID",row) as DynamicObject;
            long stockOrgID = stockOrgObj == null ? 0 : Convert.ToInt64(stockOrgObj["Id"]);
            long stockID = stockObj == null ? 0 : Convert.ToInt64(stockObj["Id"]);
            long ownerID = ownerObj == null ? 0 : Convert.ToInt64(ownerObj["Id"]);
            // "1=1" is the default: a basis outside the handled cases puts no dimension limit on
            // the range search.
            string condition = "1=1";
            // The divide value from the range's FDIVIDEDBASIS picks which of stock organisation,
            // stock and owner identify the range. A value outside 0–4 leaves the condition as "1=1".
            switch (divide)
            {
                //1：按库存组织（默认）
                case 0:
                    // The early returns differ. Basis 0 clears the range when the stock
                    // organisation is empty. Bases 1, 3 and 4 clear it only when all of their
                    // dimensions are empty, so with one filled the other is searched as 0.
                    if (stockOrgID == 0)
                    {
                        this.Model.SetValue("FAcctgRangeID", 0,row);
                        return;
                    }
                    condition = string.Format("FSTOCKORGID = {0}", stockOrgID.ToString());
                    break;
                //2：按库存组织+仓库
                case 1:
                    // For example, basis 1 with stock organisation 100 and no stock builds
                    // "FSTOCKORGID = 100 and FSTOCKID = 0" and does not return early.
                    if (stockOrgID == 0 && stockID == 0)
                    {
                        this.Model.SetValue("FAcctgRangeID", 0,row);
                        return;
                    }
                    condition = string.Format("FSTOCKORGID = {0} and FSTOCKID = {1}", stockOrgID.ToString(), stockID.ToString());
                    break;
                //3：按货主
                case 2:
                    if (ownerID == 0)
                    {
                        this.Model.SetValue("FAcctgRangeID", 0,row);
                        return;
                    }
                    condition = string.Format("FOwner = {0}", ownerID.ToString());
                    break;
                //4：按库存组织+货主
                case 3:
                    // Basis 3 pairs stock organisation with owner. An empty owner alone still
                    // reaches the query, as "FOwner = 0".
                    if (stockOrgID == 0 && ownerID == 0)
                    {
                        this.Model.SetValue("FAcctgRangeID", 0,row);
                        return;
                    }
                    condition = string.Format("FSTOCKORGID = {0} and FOwner = {1}", stockOrgID.ToString(), ownerID.ToString());
                    break;
                //5：按库存组织+仓库+货主
                case 4:
                    if (stockOrgID == 0 && ownerID == 0 && stockID == 0)
                    {
                        this.Model.SetValue("FAcctgRangeID", 0,row);
                        return;
                    }
                    condition = string.Format("FOwner = {0} and FSTOCKORGID = {1} and FSTOCKID = {2}", ownerID.ToString(), stockOrgID.ToString(), stockID.ToString());
                    break;
            }

            // The range field gets acctRangeID, which GetAcctrangeInfo leaves unchanged if no
            // accounting key is set. Only a single match sets a new id; no match or several
            // matches set it to 0.
            GetAcctrangeInfo(condition);
            // The range is written to the row that raised the change, so other rows keep their own
            // ranges.
            this.Model.SetValue("FAcctgRangeID", acctRangeID,row);
        }

        /// <summary>
        /// 获取核算范围信息
        /// </summary>
        /// <param name="condition">条件</param>
        private void GetAcctrangeInfo(string condition)
        {
            // With any of the three header keys missing, no query runs. Both acctRangeID and
            // divideBasic then keep their previous values.
            if (this.AcctSysID == 0 || this.AcctOrgID == 0 || this.AcctPolicyID == 0)
            {
                return;
            }

            // 获取对应的核算角度和核算范围
            QueryBuilderParemeter paraAcct = new QueryBuilderParemeter();
            // The range query returns the dividing basis and range id of every range that is
            // unforbidden (FForbidStatus 'A') and approved (FDocumentStatus 'C') under the current
            // system, organisation and policy, narrowed by the caller's condition.
            paraAcct.FormId = "HS_ACCTGRANGE";
            paraAcct.SelectItems = SelectorItemInfo.CreateItems("FDIVIDEDBASIS", "FACCTGRANGEID");
            // The caller's condition is placed in the filter text as written, followed by the
            // fixed status and key clauses.
            paraAcct.FilterClauseWihtKey = string.Format(@"{0} and FForbidStatus = 'A' and FDocumentStatus = 'C' 
                    and FACCTGSYSTEMID = {1} and FACCTGORGID = {2} AND FACCTPOLICYID={3}",
                                                            condition,
                                                            AcctSysID,
                                                            AcctOrgID,AcctPolicyID);
            DynamicObjectCollection acctRangeColl = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paraAcct);
            // The id is reset before the result is read, so a query with no match leaves 0 rather
            // than the old range.
            acctRangeID = 0;
            if (acctRangeColl != null && acctRangeColl.Count > 0)
            {
                // Any match also refreshes the cached dividing basis from the first row.
                // DivideBasic then returns that value without querying again.
                divideBasic = Convert.ToInt32(acctRangeColl[0]["FDIVIDEDBASIS"]);
                acctRangeID = 0;
                // A range is chosen only when exactly one matches. For example, two ranges both
                // matching "FSTOCKORGID = 100" leave the id at 0.
                if (acctRangeColl.Count == 1)
                {
                    acctRangeID = Convert.ToInt64(acctRangeColl[0]["FACCTGRANGEID"]);
                }
            }
        }

        /// <summary>
        /// Dividing basis "2", "3" and "4" include the owner dimension, so the owner column is
        /// shown and editable for them and hidden and locked for the rest. A null basis leaves the
        /// column as it is.
        /// </summary>
        private void SetOwnerVisible(string divide)
        {
            if (divide == null)
            {
                return;
            }

            // These strings are the same basis values that SetAcctgRangeID switches on as
            // integers: 2 owner, 3 organisation plus owner, 4 organisation, stock and owner.
            if (divide == "2" ||
                divide == "3" ||
                divide == "4")
            {
                // 显示货主
                (this.View.GetFieldEditor("FOwnerID", -1) as Control).Visible = true;
                (this.View.GetFieldEditor("FOwnerID", -1) as Control).Enabled = true;
            }
            else
            {
                (this.View.GetFieldEditor("FOwnerID", -1) as Control).Visible = false;
                (this.View.GetFieldEditor("FOwnerID", -1) as Control).Enabled = false;
            }
        }

        /// <summary>
        /// The stock and stock-name columns are shown only for bases "1" and "4", the two whose
        /// range conditions include FSTOCKID.
        /// </summary>
        private void SetStockInvVisible(string divide)
        {
            if (divide == null)
            {
                return;
            }

            if (divide == "1" ||
                divide == "4")
            {
                // 显示仓库
                (this.View.GetFieldEditor(FStockID, -1) as Control).Visible = true;
                (this.View.GetFieldEditor(FStockID, -1) as Control).Enabled = true;
                (this.View.GetFieldEditor("FStockName", -1) as Control).Visible = true;
            }
            else
            {
                (this.View.GetFieldEditor(FStockID, -1) as Control).Visible = false;
                (this.View.GetFieldEditor(FStockID, -1) as Control).Enabled = false;
                (this.View.GetFieldEditor("FStockName", -1) as Control).Visible = false;
            }
        }

        /// <summary>
        /// The stock organisation columns are shown for every basis that includes FSTOCKORGID in
        /// its range condition: "0", "1", "3" and "4". Only "2", owner alone, hides them.
        /// </summary>
        private void SetStockOrgVisible(string divide)
        {
            if (divide == null)
            {
                return;
            }

            if (divide == "0" ||
                divide == "1" ||
                divide == "3" ||
                divide == "4")
            {
                // 显示库存组织
                (this.View.GetFieldEditor("FStockOrgID", -1) as Control).Visible = true;
                (this.View.GetFieldEditor("FStockOrgID", -1) as Control).Enabled = true;
                (this.View.GetFieldEditor("FStockOrgName", -1) as Control).Visible = true;
            }
            else
            {
                (this.View.GetFieldEditor("FStockOrgID", -1) as Control).Visible = false;
                (this.View.GetFieldEditor("FStockOrgID", -1) as Control).Enabled = false;
                (this.View.GetFieldEditor("FStockOrgName", -1) as Control).Visible = false;
            }
        }

        /// <summary>
        /// 获取基础资料的过滤条件
        /// </summary>
        private string GetFilter(string key, string strArgs, int iRow)
        {
            // 校验 - 非多组织并且已经选择核算体系
            string fieldKeyUpper = key.ToUpperInvariant();
            // First gate: organisation, range and the three dimension fields. In
            // single-organisation mode they return " 1 = 1 " at once, before any of the
            // specialised filters below. In multi-organisation mode they need a system first.
            if (fieldKeyUpper == "FACCTORGID" ||
                fieldKeyUpper == "FACCTGRANGEID" ||
                fieldKeyUpper == "FSTOCKORGID" ||
                fieldKeyUpper == "FSTOCKID" ||
                fieldKeyUpper == "FOWNERID")
            {
                // " 1 = 1 " is non-empty, so callers treat it as a valid filter that limits
                // nothing.
                if (!this.Context.IsMultiOrg)
                {
                    return " 1 = 1 ";
                }

                if (this.AcctSysID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FI));
                    return string.Empty;
                }
            }
            // Second gate: the same dimension fields plus department need an organisation in
            // multi-organisation mode. FACCTORGID is not in this list, since it is what is being
            // chosen.
            if (fieldKeyUpper == "FACCTGRANGEID" ||
                fieldKeyUpper == "FSTOCKORGID" ||
                fieldKeyUpper == "FSTOCKID" ||
                fieldKeyUpper == "FOWNERID"||
                fieldKeyUpper == "FDEPARTMENTID")

            {
                // In single-organisation mode this returns at once for department too, so
                // department never gets a filter from here.
                if (!this.Context.IsMultiOrg)
                {
                    return " 1 = 1 ";
                }

                if (this.AcctOrgID == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.FI));
                    return string.Empty;
                }
            }

            // The row's owner, stock and stock organisation ids default to 0 when empty. The
            // material, dimension and lot filters take them as inputs.
            long inStockOrgID = 0;
            long inStockID = 0;
            long inOwnerID = 0;
            DynamicObject inObj = null;
            // The dimensions are read from the given row, so each row's list is narrowed by its
            // own other dimensions and by the header keys.
            inObj = this.View.Model.GetValue("FOwnerID", iRow) as DynamicObject;
            if (inObj != null)
            {
                inOwnerID = Convert.ToInt64(inObj["Id"]);
            }
            inObj = this.View.Model.GetValue("FStockId", iRow) as DynamicObject;
            if (inObj != null)
            {
                inStockID = Convert.ToInt64(inObj["Id"]);
            }
            inObj = this.View.Model.GetValue("FSTOCKORGID", iRow) as DynamicObject;
            if (inObj != null)
            {
                inStockOrgID = Convert.ToInt64(inObj["Id"]);
            }

            // The empty-string return means "prerequisite missing" to both callers. Every other
            // path returns some filter text, with " 1=1" as the default.
            switch (key.ToUpperInvariant())
            {
                case "FACCTGSYSTEMID":
                    // 核算体系
                    return "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ";
                case "FACCTORGID":
                    // 核算组织
                    return CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View, this.AcctSysID, true);
                case "FACCTGRANGEID":
                    // 核算范围
                        return CommonBusinessUtils.GetAcctRangeFilter(AcctSysID, AcctOrgID, AcctPolicyID);
                // The material filter takes the dividing basis and the row's dimensions, so the
                // materials offered depend on what the row already holds.
                case "FMATERIALID":
                    // 物料标识
                        return CommonBusinessUtils.GetMaterialFilterForAdjust(this.Context, AcctSysID, AcctOrgID, AcctPolicyID, DivideBasic, inStockID, inOwnerID, inStockOrgID);
                case "FSTOCKORGID":
                    // 库存组织
                    return CommonBusinessUtils.GetInStockOrgFilterForAdjust(AcctSysID, AcctOrgID, AcctPolicyID, DivideBasic, inStockID, inOwnerID);
                case "FSTOCKID":
                    {
                        // 仓库(仓管员)
                        string inStockOrgFilter = string.Empty;
                        inStockOrgFilter = CommonBusinessUtils.GetStockFilterForAdjust(AcctSysID, AcctOrgID, AcctPolicyID, DivideBasic, inStockOrgID, inOwnerID);
                        return inStockOrgFilter;
                    }
                case "FOWNERID":
                    return CommonBusinessUtils.GetOwnerFilterForAdjust(AcctSysID, AcctOrgID, AcctPolicyID, DivideBasic, inStockOrgID, inStockID);
                // The policy check needs an organisation only in single-organisation mode. In
                // multi-organisation mode the filter is built even with AcctOrgID 0.
                case "FACCTPOLICYID":
                    // 会计政策
                    if (this.AcctOrgID == 0 && !this.Context.IsMultiOrg)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.FI));
                        return string.Empty;
                    }
                    return CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context, AcctSysID, AcctOrgID, true);
                // Source bill types require a policy first; GetSrcBillTypeFilter then narrows them
                // by business type.
                case "FSRCBILLTYPEID":
                    // 来源单据类型，其它方式为单据过滤类型
                    if (this.AcctPolicyID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策！", "003043000000394", SubSystemType.FI));
                        return string.Empty;
                    }
                    return GetSrcBillTypeFilter(strArgs);
                // GetSrcBillNOFilter does its own checks and returns "" when the row's source bill
                // type or the header keys are missing.
                case "FSRCBILLNO":
                    // 来源单据
                    return GetSrcBillNOFilter(strArgs, iRow);
                // The expense filter is built from the expense ids already selected on the row,
                // which the helper collects through the expense sub-entry key.
                case "FEXPENSEID":
                    // 费用项目
                    return CommonBusinessUtils.GetExpenseItemFilter(CommonBusinessUtils.GetSelectedExpItemId(this.View, iRow, FAdjustExpenseEntry, "EXPENSEID"));
                // Lot filtering matches on the material's master id rather than its row id,
                // together with the row's stock organisation as the use organisation.
                case FLOT:
                    // 批号
                    if (this.View.Model.GetValue(FMaterialID, iRow) == null)
                    {
                        // With no material on the row, " 1=0" lists no lots but is not empty, so
                        // the F7 opens with no rows instead of being cancelled.
                        return " 1=0";
                    }
                    // For example, a material with MSTERID 500 on a row with stock organisation
                    // 100 gives " FBizType = '1' and FMATERIALID = 500 and FUSEORGID = 100 ".
                    int masterID = Convert.ToInt32((this.View.Model.GetValue(FMaterialID, iRow) as DynamicObject)["MSTERID"]);
                    return string.Format(" FBizType = '1' and FMATERIALID = {0} and FUSEORGID = {1} ", masterID, inStockOrgID);
                default:
                    return " 1=1";

            }
        }

        /// <summary>
        /// 核算项目基础资料过滤，在解除锁定在基础资料过滤符合条件的数据
        /// </summary>
        /// <param name="fieldKeyUpper"></param>
        /// <returns></returns>
        private bool CheckBaseData(string fieldKeyUpper)
        {
            // Only the policy field has an extra check; every other key passes.
            bool flag = true;
            switch (fieldKeyUpper)
            {
                // The helper receives the current system and organisation, and its boolean result
                // decides whether BeforeF7Select cancels the policy F7.
                case "FACCTPOLICYID":
                    flag = CommonBusinessUtils.CheckHaveAcctPolicy(this.Context, AcctSysID, AcctOrgID.ToString(), this.View, true);
                    break;
                default:
                    flag = true;
                    break;
            }
            return flag;
        }

        private void SetDefaultCurrency()
        {
            // The currency is set only when both organisation and system are present; otherwise
            // FCurrencyID keeps its value.
            if (this.AcctOrgID != 0 && this.AcctSysID != 0)
            {
                // 存货核算单据默认为本位币
                long baseCurrencyId = CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context, this.AcctPolicyID);
                // The currency comes from the policy, so the same policy always yields the same
                // currency.
                this.Model.SetValue("FCurrencyID", baseCurrencyId);
            }
        }

        /// <summary>
        /// 设置会计体系时默认时间为会计政策所在账簿的当前会计期初日期
        /// </summary>
        private void SetBusinessDate()
        {
            // An existing bill date is never overwritten; only an empty one gets a default.
            if (this.Model.DataObject["BillDate"] == null)
            {
                DateTime defDate = DateTime.MinValue;
                // With a policy, the default is the date returned for the current year and period.
                // Without one, the server time is used.
                if (AcctPolicyID > 0)
                {
                    int curYear = 0;
                    int curPeriod = 0;
                    CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, out curYear, out curPeriod);

                    var periodDate = CommonServiceHelper.GetDateByPeriod(this.View.Context, AcctPolicyID, curYear, curPeriod);
                    // Converting through the short date string keeps only the date part.
                    defDate = Convert.ToDateTime(periodDate.ToShortDateString());
                }
                else
                {
                    defDate = Convert.ToDateTime(CommonServiceHelper.GetSystemTime(this.View.Context).ToShortDateString());
                }
                this.Model.SetValue("FDate", defDate);
            }
        }

        /// <summary>
        /// 获取核算组织
        /// </summary>
        private long AcctOrgID
        {
            get
            {
                // Each read goes to the model, so the value always follows the field. A cleared
                // field reads as 0, which the lookup methods treat as "not chosen".
                DynamicObject orgObj = this.Model.GetValue("FAcctOrgID") as DynamicObject;
                if (orgObj != null)
                {
                    return Convert.ToInt64(orgObj["Id"]);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 获取会计体系下设置的核算维度
        /// </summary>
        private int DivideBasic
        {
            get
            {
                // -1 means "not loaded". The lookup runs only when all three header keys are set,
                // and after the first load the cached value is kept until GetAcctrangeInfo finds
                // ranges again.
                if (divideBasic == -1 && this.AcctSysID != 0 && this.AcctOrgID != 0 && this.AcctPolicyID != 0)
                {
                    QueryBuilderParemeter sqlParam = new QueryBuilderParemeter();
                    sqlParam.FormId = "HS_ACCTGRANGE";
                    sqlParam.SelectItems= SelectorItemInfo.CreateItems("FDIVIDEDBASIS");
                            sqlParam.FilterClauseWihtKey = string.Format(
                                @" FForbidStatus = 'A' and FDocumentStatus = 'C' 
                             and FACCTGSYSTEMID = {0} and FACCTGORGID = {1} AND FACCTPOLICYID={2}",
                                                                                this.AcctSysID,
                                                                                this.AcctOrgID,
                                                                                AcctPolicyID);
                    DynamicObjectCollection divideBasics = QueryServiceHelper.GetDynamicObjectCollection(this.Context, sqlParam);
                    // Only the first range's basis is used. With no range found, the value stays
                    // -1, which the range switch treats as no limit ("1=1").
                    if (divideBasics != null && divideBasics.Count > 0)
                    {
                        divideBasic = Convert.ToInt32(divideBasics[0]["FDIVIDEDBASIS"]);
                    }
                }
                // -1 can still be returned here and is passed on as-is to the range and filter
                // helpers.
                return divideBasic;
            }
        }

        /// <summary>
        /// 获取核算体系
        /// </summary>
        private long AcctSysID
        {
            get
            {
                // Read fresh from the model on each call; 0 stands for no system chosen.
                DynamicObject sysObj = this.Model.GetValue("FACCTGSYSTEMID") as DynamicObject;
                if (sysObj != null)
                {
                    return Convert.ToInt64(sysObj["Id"]);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 获取会计政策
        /// </summary>
        protected virtual long AcctPolicyID
        {
            get
            {
                // Virtual, so a derived plug-in can supply the policy from elsewhere; every lookup
                // in this class reads it through this property.
                DynamicObject policyObj = this.View.Model.GetValue("FACCTPOLICYID") as DynamicObject;
                if (policyObj != null)
                {
                    return Convert.ToInt64(policyObj["Id"]);
                }
                else
                {
                    return 0;
                }
            }
        }

        #region 获取业务类型

        /// <summary>
        /// 根据出入库标识重新绑定业务类型下拉项
        /// </summary>
        private void ReBindBusinessType()
        {
            // 1、调出（领料，调拨出库，委外领料）、2、调入（退料，调拨入库，委外退料退料、余料入库）、3、调出（销售出库、销售退货、调拨出库、调拨退货）、
            // 4、调入（其它出库、其它退货、调拨入库）、6、平行结转（生产用料、委外领料、生产退料、委加工退料）
            int[] adjustType ;
            //业务类型枚举对象
            Dictionary<string, string> enums = CommonServiceHelper.GetEnumDic(this.Context, AdjustmentBillEnumID);
            //枚举项集合，配置到下拉项 
            List<EnumItem> items = new List<EnumItem>();
            // The direction flag is read from row 0 and converted with ToString. "0" means
            // outbound and anything else counts as inbound.
            string inOutIndex = ((this.View.Model.GetValue("FInOutIndex", 0)).ToString());
            // Outbound offers business types 0, 2, 3, 4 and 6. Every other flag offers only 1.
            bool isOut = (!string.IsNullOrEmpty(inOutIndex) && inOutIndex == "0");
            if (isOut)
            {
                adjustType = new int[] {0,2,3,4,6 };
            }
            else
            {
                adjustType = new int[] { 1};
            }
            // Source bill fields are enabled only when the chosen set does not contain the ByHand
            // value.
            bool hasEnable = !adjustType.Contains((int)AdjustFromType.ByHand);
            // The enum dictionary is keyed by caption with the numeric code as value. Only entries
            // whose code is in adjustType are kept.
            var q = from i in enums
                    where adjustType.Contains(Convert.ToInt32(i.Value))
                    select new KeyValuePair<string, string>(i.Key, i.Value);

            foreach (KeyValuePair<string, string> item in q)
            {
                // The dictionary key becomes the caption in the user's locale, and the numeric
                // value is both the enum id and the stored value.
                string typeText = item.Key;
                var enumItm = new EnumItem
                {
                    Caption = new LocaleValue(typeText, this.Context.UserLocale.LCID),
                    EnumId = item.Value,
                    Value = item.Value
                };
                items.Add(enumItm);
            }
            //手工调差时，不启用来源单据信息
            this.View.GetControl("FSRCBILLTYPEID").Enabled = hasEnable;
            // Both source bill fields follow hasEnable, so they are locked whenever the ByHand
            // type is in the offered set.
            this.View.GetControl("FSRCBILLNO").Enabled = hasEnable;
            // 绑定到控件
            ((ComboFieldEditor)this.View.GetControl("FBusinessType")).SetComboItems(items);
            // After the rebind, the combo is reset to "2" for outbound and "1" for inbound, so a
            // type from the previous list cannot stay selected.
            this.Model.SetValue("FBusinessType", isOut?"2":"1");
        }

        #endregion

        /// <summary>
        /// 打开调差引入单据列表
        /// </summary>
        /// <param name="strSrcBusinessObject">引入单据标识</param>
        /// <param name="filter">过滤条件</param>
        /// <param name="row">当前行</param>
        private void OpenDynamicForm(string strSrcBusinessObject, string filter,int row)
        {
            // 填单据体的取数不走F7的单据范围，所以界面上的设置是不起作用的
            UnDisplayDetailToF8(this.Context, strSrcBusinessObject);

            // The list opens in single-select lookup mode, showing approved and used bills.
            // AfterShowSrcBill uses only the first selected row.
            ListShowParameter listPara = new ListShowParameter();
            listPara.FormId = strSrcBusinessObject;
            listPara.MultiSelect = false;
            listPara.IsShowApproved = true;
            listPara.IsShowUsed = true;
            listPara.IsLookUp = true;

            // 将单据列表置于F7列表页之上
            listPara.PageId = Guid.NewGuid().ToString();
            listPara.ParentPageId = this.View.PageId;

            // UseOrgId 0 plus the multi-organisation list opens the list across every organisation
            // under the accounting organisation, not just the current one.
            listPara.UseOrgId = 0;
            List<Int64> mainOrgList = new List<long>();
            mainOrgList.Add(AcctOrgID);
            // The accounting organisation is expanded through GetOrgListByAccountOrgID into a
            // comma-joined id list.
            listPara.MutilListUseOrgId = GetOrgListByAccountOrgID(this.Context, AcctSysID, mainOrgList);
            listPara.ListType = 2;
            listPara.ListFilterParameter.Filter = filter.ToString();

            // The import runs in the callback after the list closes; row is the material row that
            // started the F7.
            this.View.ShowForm(listPara, (result) =>
            {
                AfterShowSrcBill(result, strSrcBusinessObject, row);
            });
        }

        /// <summary>
        /// 把选择来源单据的内容填充到单据上
        /// </summary>
        /// <param name="result"></param>
        /// <param name="formId"></param>
        /// <param name="row"></param>
        private void AfterShowSrcBill(FormResult result, string formId,int row)
        {
            // 如显示分享列表可以会出现result.ReturnData = null的情况存在返回出现null对像异常
            if (result.ReturnData != null)
            {
                // Only a non-empty selection imports anything. Cancelling the list leaves the row
                // as it was.
                ListSelectedRowCollection selectedRows = result.ReturnData as ListSelectedRowCollection;
                if (selectedRows != null && selectedRows.Count > 0)
                {
                    //选中单据
                    var selectBillId = selectedRows[0].BillNo;
                    // The service builds adjustment rows from the chosen bill under the current
                    // system, organisation and policy, keyed by the selected row's bill number.
                    HS_AdjustmentBill curBillObj = HS.ServiceHelper.AdjustmentBillServiceHelper.ImportSrcBillData(this.Context,this.AcctSysID,this.AcctOrgID,this.AcctPolicyID, formId, selectBillId);
                    // The null check returns before BeginIniti, so the model is never left in
                    // initialising mode.
                    if (curBillObj.HS_AdjustmentBillEntryList == null)
                    {
                        return;
                    }
                    //当调整方式选择了关联单据时，启用来源单据，需要追加来源单据分录ID字段
                    var isRelBill = ("4d20243e32b14834aae8a96525354bcd" == Convert.ToString((this.View.Model.GetValue("FBillTypeID") as DynamicObject)["Id"]));
                    // Only this one fixed bill type id keeps the source entry id on each imported
                    // row. All other bill types store 0.
                    this.View.Model.BeginIniti();// 先不刷新界面
                    // The first entry fills the row that opened the F7; each later entry inserts a
                    // row just below the previous one. For example, row 2 with three entries fills
                    // rows 2, 3 and 4.
                    bool firstFlag = false;
                    foreach (HS_AdjustmentBill.HS_AdjustmentBillEntry entry in curBillObj.HS_AdjustmentBillEntryList)
                    {
                        //引入多行时，后续行都在上一行之后插入新行
                        if (firstFlag)
                        {
                           // The assignment moves row forward before the insert, so the SetValue
                           // calls below go to the newly inserted row.
                           this.View.Model.InsertEntryRow(FEntity,row = row + 1 );
                        }
                        //填单时客户端传入的参数行
                        this.View.Model.SetValue("FStockOrgID",entry.StockOrgID_Id,row);
                        this.View.Model.SetValue("FSRCBILLNO", selectBillId, row);
                        this.View.Model.SetValue(FMaterialID, entry.MaterialID_Id, row);
                        this.View.Model.SetValue(FLOT, entry.LOT_Id, row);
                        this.View.Model.SetValue("FAuxPropId", entry.AuxPropId_Id, row);
                        this.View.Model.SetValue("FBOMId", entry.BOMId_Id, row);
                        this.View.Model.SetValue("FSTOCKSTATUSID",entry.FSTOCKSTATUSID_Id, row);
                        this.View.Model.SetValue("FOwnerID",entry.OwnerID_Id, row);
                        this.View.Model.SetValue(FStockID, entry.StockID_Id, row);
                        this.View.Model.SetValue("FSTOCKLOCID", entry.STOCKLOCID_Id, row);
                        this.View.Model.SetValue("FMtoNo", entry.MtoNo, row);
                        this.View.Model.SetValue("FSeqId", entry.SeqId, row);
                        // Imported rows start with quantity 0 and the cross-period flag set to 1,
                        // whatever the source bill holds.
                        this.View.Model.SetValue("FQty", 0, row);
                        this.View.Model.SetValue("FOwnerID", entry.OwnerID_Id, row);
                        this.View.Model.SetValue("FOwnerTypeId", entry.OwnerTypeId, row);
                        this.View.Model.SetValue("FOriginalCurrencyId", entry.OriginalCurrencyId_Id, row);
                        this.View.Model.SetValue("FSRCBILLTYPEID",entry.SrcBillTypeID_Id, row);
                        this.View.Model.SetValue("FCrossPeriodAdjust", 1, row);
                        this.View.Model.SetValue("FSRCSEQ", entry.SrcSeq, row);
                        this.View.Model.SetValue("FSRCBILLID", entry.SrcBillID, row);
                        this.View.Model.SetValue("FSRCENTRYID", isRelBill?(entry.SrcEntryID):0, row);
                        
                        firstFlag = true;
                    }
                }
                // EndIniti and UpdateView run for any non-null result, so the entry is refreshed
                // after the batch of SetValue calls made while refresh was off.
                this.View.Model.EndIniti();// 启用刷新
                this.View.UpdateView(FEntity);
            }
        }

        /// <summary>
        /// 取消单据体关闭F7控件得明细
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameterObjId"></param>
        /// <returns></returns>
        private bool UnDisplayDetailToF8(Context ctx, string parameterObjId)
        {
            //找到表单对象对应的BusinessInfo对象
            FormMetadata param = MetaDataServiceHelper.Load(ctx, "BOS_BillUserParameter", true) as FormMetadata;
            // The user parameter for the source form is loaded for the current user; when none
            // exists yet, a new object is created from the parameter metadata.
            DynamicObject paramterObj = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Load(ctx, param.BusinessInfo, ctx.UserId,
                                                                                        parameterObjId, "UserParameter");
            if (paramterObj == null)
            {
                paramterObj = param.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject;
            }
            // Only the show-detail-in-F7 flag is changed, and the object is saved back for this
            // user. The setting persists after the list is closed.
            paramterObj[UserParaKeyConst.FDspDetailToF8] = false;
            return UserParamterServiceHelper.Save(ctx, param.BusinessInfo, paramterObj, parameterObjId, ctx.UserId, "UserParameter");
        }

        /// <summary>
        /// 设置已选择的引入来源单据类型的来源单据过滤范围
        /// </summary>
        private string GetSrcBillTypeFilter(string strArgs)
        {
            // Business type codes map to fixed lists of source form ids. Code 0 and any other
            // unlisted code show a message and return the incoming filter unchanged.
            string costType = ((this.Model.GetValue("FBusinessType")).ToString());

            string billTypeFilter = "";
            // 1、调出（领料，调拨出库，委外领料、杂项发货）、2、调入（退料，调拨入库，委外退料退料、余料入库）、
            // 3、调出（销售出库、销售退货、调拨出库、调拨退货）、
            // 4、调入（其它出库、调拨入库、杂项发货退货）、
            // 6、平行结转（生产用料、委外领料、生产退料、委加工退料）
            switch (costType)
            {
                // For example, code "3" gives " FBILLFORMID IN('SAL_OUTSTOCK','SAL_RETURNSTOCK')".
                case "1":
                    billTypeFilter = string.Format(" FBILLFORMID IN('{0}','{1}','{2}','{3}','{4}','{5}','{6}')",
                                              "STK_InStock",
                                              "PUR_PropertyConvert",
                                              "STK_MISCELLANEOUS",
                                              "STK_StockCountGain",
                                              "STK_TRANSFERIN", "STK_TRANSFEROUT","SAL_RETURNSTOCK");
                    break;
                case "2":
                    billTypeFilter = string.Format(" FBILLFORMID IN('{0}','{1}','{2}','{3}','{4}')",
                                            "PRD_FeedMtrl",
                                            "PRD_PickMtrl",
                                            "PRD_ReturnMtrl",
                                            "SP_PickMtrl",
                                            "SP_ReturnMtrl");
                    break;
                case "3":
                    billTypeFilter = string.Format(" FBILLFORMID IN('{0}','{1}')",
                                            "SAL_OUTSTOCK",
                                            "SAL_RETURNSTOCK");
                    break;
                case "4":
                    billTypeFilter = string.Format(" FBILLFORMID IN('{0}','{1}')",
                                            "STK_MisDelivery", "STK_TRANSFERIN");
                    break;
                case "6":
                    billTypeFilter = string.Format(" FBILLFORMID IN('{0}','{1}','{2}')",
                                            "SUB_FEEDMTRL",// 受托加工领料单
                                            "SUB_PickMtrl",// 委外领料单
                                            "SUB_RETURNMTRL");// 委外退料
                    break;
                default:
                    this.View.ShowMessage(ResManager.LoadKDString("当前业务类型不支持录入来源库存单据信息！", "0034861000021658", SubSystemType.FI));
                    return strArgs;
            }

            // 考虑外部传过来的过滤条件的存在，追加过滤
            if (!string.IsNullOrWhiteSpace(strArgs))
            {
                // billTypeFilter starts with a space, so joining gives "<args> AND FBILLFORMID
                // IN(...)".
                return strArgs + " AND" + billTypeFilter;
            }
            else
            {
                return billTypeFilter;
            }
        }


        #region 取消跨期调整，涉及到来源单据过滤

        /// <summary>
        /// 设置已选择的引入来源单据类型的来源单据过滤范围
        /// </summary>
        private string GetSrcBillNOFilter(string strArgs, int iCurrentRow)
        {
            // The row's source bill type decides both the bill type id used in the filter and
            // which form's field names the filter uses.
            DynamicObject billTypeData = this.View.Model.GetValue("FSRCBILLTYPEID", iCurrentRow) as DynamicObject;

            if (billTypeData == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择来源单据类别", "003043000000397", SubSystemType.FI));
                return "";
            }

            string billTypeId = billTypeData["Id"].ToString();
            string billFormId = billTypeData["BillFormID_Id"].ToString();
            // 会计期间
            int iCurYear = 0;
            int iCurPeriod = 0;
            string periodFilter = "";
            string _StartDate = "";
            string _EndDate = "";
            string _FilterStartDateTime = "";
            string otherfilter = string.Empty;

            // All three header keys are needed to find the system's start period and current
            // period.
            if (this.AcctSysID == 0 || this.AcctOrgID == 0 || this.AcctPolicyID == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系，核算组织，会计政策！", "003043000000400", SubSystemType.FI));
                return "";
            }

            // 追溯原与启用日期的查询
            int startYear = 0;
            int startPeriod = 0;
            // The lower bound of the date window is the start date of the system's start period.
            CommonBusinessUtils.GetSystemStartYearPeriod(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, out startYear, out startPeriod);
            JSONObject startPeriodInfo = CommonServiceHelper.GetPeriodDate(this.Context, this.AcctPolicyID, startYear, startPeriod);

            if (startPeriodInfo == null)
                return "";

            // The start date is formatted as yyyy-MM-dd and later wrapped as an ODBC timestamp
            // literal.
            DateTime startPeriodTime = Convert.ToDateTime(startPeriodInfo["startDate"]);
            _FilterStartDateTime = startPeriodTime.ToString("yyyy-MM-dd");

            //取消跨期调整，要判断是同一期间时单号才能选择
            CommonBusinessUtils.GetSystemCurYearPeriod(this.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, out iCurYear, out iCurPeriod);
            // The upper bound is the start date of the current year and period, so only bills
            // dated before the current period began qualify.
            JSONObject nextPeriod = CommonServiceHelper.GetPeriodDate(this.Context, this.AcctPolicyID, iCurYear, iCurPeriod);
            // When the current period yields no dates, the upper bound falls back to the lower
            // bound. The window then has the same start and end, and excludes every date.
            if (nextPeriod == null)
            {
                _StartDate = _FilterStartDateTime;
            }
            else
            {
                DateTime nextStratPeriod = Convert.ToDateTime(nextPeriod["startDate"]);
                _StartDate = nextStratPeriod.ToString("yyyy-MM-dd");
            }
            // {ts'...'} is the ODBC timestamp escape, which the query layer passes on as a date
            // literal.
            _EndDate = "{ts'" + _StartDate + "'}";
            StringBuilder sFilterStr = new StringBuilder();
            // The window is added only when a current year and period were found. For example, a
            // lower bound L and a current-period start C give " and (FDATE >={ts'L'} AND
            // FDATE<{ts'C'})".
            if (iCurYear > 0 && iCurPeriod > 0 && !string.IsNullOrWhiteSpace(_FilterStartDateTime))
            {
                _FilterStartDateTime = "{ts'" + _FilterStartDateTime + "'}";
                periodFilter = string.Format(" and (FDATE >={0} AND FDATE<{1})", _FilterStartDateTime, _EndDate);
            }
            //组织列表包括子组织和下级组织
            List<long> domainOrgID = CommonServiceHelper.GetOrgIdsdByAccountOrgId(this.View.Context, this.AcctSysID, this.AcctOrgID);
            // The organisation ids under the accounting organisation become a comma list for the
            // IN clauses below.
            string str_orgids = string.Join(",", domainOrgID);
            // 按来源单据类型设置来源单据编码的过滤条件
            switch (billFormId)
            {
                case "SUB_FEEDMTRL":// 受托加工领料单 
                case "SUB_PickMtrl":// 委外领料单 
                case "SUB_RETURNMTRL":// 委外退料
                    // Form groups differ in their field names: FBillType against FBillTypeID,
                    // FOwnerId against FOwnerOUTId, FOwnerINId or FSettleOrgId. Each case uses the
                    // names of its own form.
                    sFilterStr.AppendFormat(" FBillType = '{0}' AND FOwnerTypeId = N'BD_OwnerOrg' AND  FDocumentStatus = 'C' AND FCancelStatus = 'A' ", billTypeId);
                    sFilterStr.AppendFormat(" AND FOwnerId in ({0}) {1}",str_orgids,periodFilter);
                    break;
                case "SAL_OUTSTOCK":
                    // Most cases also require approved (FDocumentStatus 'C') and, where the form
                    // has one, uncancelled (FCancelStatus 'A') bills.
                    sFilterStr.AppendFormat(" FBillTypeID = '{0}' AND FOwnerId in ({1}) and FOwnerTypeID= N'BD_OwnerOrg'", billTypeId,str_orgids);
                    sFilterStr.AppendFormat(" AND FDocumentStatus = 'C' AND FCancelStatus = 'A' {0}", periodFilter);
                    break;
                case "SAL_RETURNSTOCK":
                    sFilterStr.AppendFormat(" FBillTypeID = '{0}' AND FOwnerTypeId = N'BD_OwnerOrg' AND FOwnerId in ({1})", billTypeId, str_orgids);
                    sFilterStr.AppendFormat(" AND FDocumentStatus = 'C' AND FCancelStatus = 'A' {0}", periodFilter);
                    break;
                case "STK_TRANSFEROUT": // 调拨出库按出库条件组织过滤
                    sFilterStr.AppendFormat(" FBillTypeID = '{0}' AND FOwnerTypeID= N'BD_OwnerOrg' and FDocumentStatus = 'C' AND FCancelStatus = 'A'", billTypeId);
                    sFilterStr.AppendFormat(" and FOwnerOUTId in ({0}) {1}", str_orgids, periodFilter);
                    break;
                // Transfer-in is limited to the return direction, and is filtered on its inbound
                // owner organisation.
                case "STK_TRANSFERIN": // 调拨入库按入库条件组织过滤, 过滤要使用红蓝单据（调拨出库转的负）
                    sFilterStr.AppendFormat(" FBillTypeID = '{0}' AND FOwnerTypeINID= N'BD_OwnerOrg' and FDocumentStatus = 'C' AND FCancelStatus = 'A'", billTypeId);
                    sFilterStr.AppendFormat(" and FOwnerINId in ({0}) {1} and FTRANSFERDIRECT='RETURN'", str_orgids, periodFilter);
                    break;
                case "STK_MisDelivery":
                    sFilterStr.AppendFormat(" FBillTypeID = '{0}' AND FOwnerTypeId = N'BD_OwnerOrg' and FDocumentStatus = 'C' AND FOwnerId in ({1}) ", billTypeId, str_orgids);
                    sFilterStr.AppendFormat("{0}", periodFilter);
                    break;
                case "PRD_ReturnMtrl":  //---生产退料
                case "PRD_FeedMtrl":    //---生产领料
                case "PRD_PickMtrl":    //---生产用料表
                case "SP_PickMtrl":     //---委外加工领料
                case "SP_InStock":      //---委外加工产品入库
                case "SP_OUTSTOCK":     //---委外加工产品出库
                case "SP_ReturnMtrl":   //---委外退料
                case "REM_INSTOCK":     // 直接调拨入库单
                case "REM_OUTSTOCK":    // 直接调拨出库单
                case "REM_PickMtrl":    // 直接调拨领料
                case "REM_ReturnMtrl":  // 直接调拨退料
                    // These production, subcontract and direct-transfer forms share one filter
                    // shape based on FBillType and FOwnerId.
                    sFilterStr.AppendFormat(" FBillType='{0}' and FOwnerTypeId = N'BD_OwnerOrg' AND FOwnerId in ({1})", billTypeId, str_orgids);
                    sFilterStr.AppendFormat(" AND FDocumentStatus = 'C' AND FCancelStatus = 'A' {0}", periodFilter);
                    break;
                case "STK_InStock": // 其他入库单
                    sFilterStr.AppendFormat(" FBillTypeID ='{0}' and FOwnerTypeId = N'BD_OwnerOrg' AND FSettleOrgId in ({1})", billTypeId, str_orgids);
                    sFilterStr.AppendFormat(" AND FDocumentStatus = 'C' AND FCancelStatus = 'A' {0}", periodFilter);
                    break;
                case "STK_StockCountGain": // 盘盈入库
                    sFilterStr.AppendFormat(" FBillTypeID ='{0}' and FOwnerTypeId = N'BD_OwnerOrg' AND FOwnerId in ({1})", billTypeId, str_orgids);// 按归属入库组织
                    sFilterStr.AppendFormat(" AND FDocumentStatus = 'C' AND FCancelStatus = 'A' {0}", periodFilter);
                    break;
                case "PUR_PropertyConvert":
                    sFilterStr.AppendFormat(" FBillTypeID ='{0}' and FOwnerTypeId = N'BD_OwnerOrg' AND FSettleOrgId in ({1})", billTypeId, str_orgids);
                    sFilterStr.AppendFormat(" AND FDocumentStatus = 'C' {0}", periodFilter);
                    sFilterStr.AppendFormat(" AND FBUSINESSDIRECT = 'NORMAL' ");
                    break;
                case "STK_MISCELLANEOUS":
                    sFilterStr.AppendFormat(" FBillTypeID ='{0}' and FOwnerTypeId = N'BD_OwnerOrg' AND FOwnerId in ({1})", billTypeId, str_orgids);
                    sFilterStr.AppendFormat(" AND FDocumentStatus = 'C' AND FCancelStatus = 'A' {0}", periodFilter);
                    //杂项出库类型包括退料，领料、一般杂项
                    sFilterStr.AppendFormat(" AND FSTOCKDIRECT = 'GENERAL' ");
                    break;
            } //switch
            // A form id with no case leaves sFilterStr empty, so the result is the incoming filter
            // plus " AND " with nothing after it.
            if (!string.IsNullOrWhiteSpace(strArgs))
            {
                return strArgs + " AND " + sFilterStr.ToString();
            }
            else
            {
                return sFilterStr.ToString();
            }
        }


        #endregion

        /// <summary>
        /// 控制是否可以显示费用项目录入页签
        /// </summary>
        private void HideTab()
        {
            // Whether the policy calculates by expense item decides the tab. BeforeSave reads
            // isHideTab to choose between the full and the zero-only check.
            if (CommonServiceHelper.GetIsCalByExpenItem(this.Context, this.AcctPolicyID))
            {
                // 显示
                this.View.GetControl("FTab_P3").Visible = true;
                isHideTab = false;
                // Mobile clients also get an action that expands or collapses the tab panel,
                // matching the visibility set above.
                if (this.Context.ClientType == ClientType.Mobile)
                {
                    // 支持手机端
                    this.View.AddAction("expandBizPanel", new JSONArray { "FTab_P3", true });
                }
            }
            else
            {
                this.View.GetControl("FTab_P3").Visible = false;
                isHideTab = true;
                if (this.Context.ClientType == ClientType.Mobile)
                {
                    // 支持手机端
                    this.View.AddAction("expandBizPanel", new JSONArray { "FTab_P3", false });
                }
            }
        }

        /// <summary>
        /// 设置调整费用项目中的金额
        /// </summary>
        /// <param name="iRowIndex"></param>
        /// <param name="adjustColl"></param>
        private void SetExpenseAmount(int iRowIndex, DynamicObjectCollection adjustColl)
        {
            // Setting the current material row first points the expense sub-entry, written at row
            // 0 below, at this row's expense rows.
            this.View.Model.SetEntryCurrentRowIndex(FEntity, iRowIndex);
            decimal adjustAmount = Convert.ToDecimal(this.View.Model.GetValue(FAdjustmentAmount, iRowIndex));
            DynamicObjectCollection expenseColl = adjustColl[iRowIndex][strExpenseEntryID] as DynamicObjectCollection;
            // Only expense rows with an expense id above 0 are counted; blank rows are ignored.
            var count = expenseColl == null ? 0 : (expenseColl.Where(o => IxbeNo.FIN.Core.BillExtension.GetValue<Int64>(o,"ExpenseID_Id") > 0)).Count();
            // The amount is copied only when exactly one expense is chosen. With two or more, the
            // split is left for the user to enter.
            if(count == 1)
            {
                this.View.Model.SetValue(FExpenseAmount, adjustAmount,0);
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        protected void SetDefaultValue()
        {
            // 默认调整理由-手工调差
            LocaleValue handAdjust = new LocaleValue(ResManager.LoadKDString("手工调差", "003217000010799", SubSystemType.FI), this.Context.UserLocale.LCID);
            // The adjustment reason defaults to the localised text for manual adjustment.
            this.View.Model.SetValue("FAdjustmentReason", handAdjust);

            // The direction flag is set before the rebind, because the rebind reads FInOutIndex.
            SetInOutIndexByBillTypeId();
            ReBindBusinessType();

            // 设置默认的核算体系，核算组织，会计政策
            long accountSystemID = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            // The default organisation is the main organisation of the current one.
            long mainOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.View.Context.CurrentOrganizationInfo.ID);

            // The default organisation is checked against the accounting organisation filter for
            // the default system. An empty result means it is not a valid accounting organisation,
            // and the header keys stay empty.
            QueryBuilderParemeter paraOrg = new QueryBuilderParemeter();
            paraOrg.FormId = "ORG_Organizations";
            paraOrg.SelectItems = SelectorItemInfo.CreateItems("FORGID");
            paraOrg.FilterClauseWihtKey = CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View, accountSystemID, true) + string.Format(" and FOrgID = {0}", mainOrgID);
            DynamicObjectCollection defAcctsys = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paraOrg);

            // 如果当前组织是可用的核算组织，设置默认核算体系，核算组织
            if (accountSystemID != 0 && mainOrgID != 0 && defAcctsys != null && defAcctsys.Count > 0)
            {
                // All three header keys are set only when a default policy also exists; otherwise
                // none is set.
                long acctPolicyID = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, mainOrgID, accountSystemID);
                if (acctPolicyID != 0)
                {
                    // DataChanged clears FAcctOrgID when the system changes in multi-organisation
                    // mode, so the system is written before the organisation.
                    this.View.Model.SetValue("FACCTGSYSTEMID", accountSystemID);
                    this.View.Model.SetValue("FAcctOrgID", mainOrgID);
                    this.View.Model.SetValue("FCreateOrgId", mainOrgID);
                    // The policy is written last, after system and organisation, because its
                    // change handler looks up ranges and empties the material entry.
                    this.View.Model.SetValue("FACCTPOLICYID", acctPolicyID);
                    SetDefaultCurrency();
                }
            }

            // 设置单据日期
            SetBusinessDate();

            // 设置调整方式(手工调差)
            this.View.Model.SetValue("FFROMTYPE", Convert.ToString((long)AdjustFromType.ByHand));
        }


        #region 获取pay的FID

        /// <summary>
        /// The bill number goes in as a typed parameter. The first match's FID is returned, and 0
        /// when no payable has that number.
        /// </summary>
        private long GetPayAbleBillID(string billNo)
        {
            QueryBuilderParemeter paraAcct = new QueryBuilderParemeter();
            paraAcct.FormId ="AP_Payable";
            paraAcct.SelectItems = SelectorItemInfo.CreateItems("FID");
            paraAcct.FilterClauseWihtKey = string.Format("FBILLNO=@FBILLNO ");
            var paramters = new List<SqlParam>();
            paramters.Add(new SqlParam("@FBILLNO", KDDbType.AnsiString, billNo));
            DynamicObjectCollection collection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paraAcct, paramters);
            if (collection.IsEmpty())
            {
                return 0;
            }
            return Convert.ToInt64(collection[0]["FID"]);
        }
        #endregion

        #region 查询库存余额
        /// <summary>
        /// 展示库存余额界面
        /// </summary>
        private void ShowStockDimeInfoForm()
        {
            // The stock balance form needs all three header keys as query parameters, so it is not
            // opened without them.
            if (this.AcctSysID == 0 || this.AcctOrgID == 0 || this.AcctPolicyID == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系，核算组织，会计政策！", "003043000000400", SubSystemType.FI));
                return;
            }

            string fBusinessType = Convert.ToString(this.View.Model.GetValue("FBusinessType"));
            long fCurrencyid = IxbeNo.FIN.Core.BillExtension.GetBaseDataID(this.View.Model, "FCurrencyID");
            // The business type passed to the balance form is flipped: "0" becomes "1" and every
            // other value becomes "0".
            string resultfBusinessType = fBusinessType == "0" ? "1" : "0";
            
            // The balance form opens as a floating window over this page and returns the chosen
            // balance rows.
            DynamicFormShowParameter dynamicForm = new DynamicFormShowParameter();
            dynamicForm.FormId = "HS_InivStockDimeInfo";
            dynamicForm.ParentPageId = this.View.PageId;
            dynamicForm.OpenStyle.ShowType= ShowType.Floating;

            dynamicForm.CustomComplexParams.Add("FACCTGSYSTEMID", AcctSysID);
            dynamicForm.CustomComplexParams.Add("FACCTGORGID", AcctOrgID);
            dynamicForm.CustomComplexParams.Add("FACCTPOLICYID", AcctPolicyID);
            dynamicForm.CustomComplexParams.Add("FCURRENCYID", fCurrencyid);

            // The current row's dimensions pre-filter the balance form. Each one is passed only
            // when set, so an empty dimension puts no limit on the query.
            int iRow = this.View.Model.GetEntryCurrentRowIndex(FEntity);
            // With no current row (-1), only the header keys, currency and business type are
            // passed.
            if (iRow>=0 )
            {
                long materielId = IxbeNo.FIN.Core.BillExtension.GetBaseDataID(this.View.Model, FMaterialID, iRow);
                if (materielId != 0)
                {
                    dynamicForm.CustomComplexParams.Add("FMATERIALID", materielId);
                }
                long lotId = IxbeNo.FIN.Core.BillExtension.GetBaseDataID(this.View.Model, FLOT, iRow);
                if (lotId != 0)
                {
                    dynamicForm.CustomComplexParams.Add("FLOTID", lotId);
                }
                long stockId = IxbeNo.FIN.Core.BillExtension.GetBaseDataID(this.View.Model, FStockID, iRow);
                if (stockId != 0)
                {
                    dynamicForm.CustomComplexParams.Add("FSTOCKID", stockId);
                }
                long bomId = IxbeNo.FIN.Core.BillExtension.GetBaseDataID(this.View.Model, "FBOMID", iRow);
                if (bomId != 0)
                {
                    dynamicForm.CustomComplexParams.Add("FBOMID", bomId);
                }
                string mtoNo = Convert.ToString(this.View.Model.GetValue("FMTONO", iRow));
                if (!string.IsNullOrWhiteSpace(mtoNo))
                {
                    dynamicForm.CustomComplexParams.Add("FMTONO", mtoNo);
                }
            }
            dynamicForm.CustomComplexParams.Add("FBUSINESSTYPE", resultfBusinessType);
            // The callback runs when the balance form closes. A null result leaves the entry
            // untouched.
            this.View.ShowForm(dynamicForm, (formResult) =>
            {
                if(formResult.ReturnData != null)
                {
                    // 根据返回的库存余额数据填充分录
                    SetEntryRowByStockDimeInfo(formResult.ReturnData as List<DynamicObject>);
                }
            });
        }

        /// <summary>
        /// 根据查询界面返回的结果 集set到分录上
        /// </summary>
        /// <param name="dys"></param>
        private void SetEntryRowByStockDimeInfo(List<DynamicObject> dys)
        {
            // An empty or null result changes nothing, so no rows are deleted.
            if (ListUtils.IsEmpty(dys))
            {
                return;
            }

            // No current row counts as row 0, which means every existing row is replaced.
            int row = this.View.Model.GetEntryCurrentRowIndex(FEntity);
            int rowCount = this.View.Model.GetEntryRowCount(FEntity);
            if (row == -1)
            {
                row = 0;
            }

            // The current row and all rows below it are deleted bottom-up, so the indexes still to
            // delete stay valid. For example, with 5 rows and current row 2, rows 4, 3 and 2 go
            // and rows 0 and 1 remain.
            if (row <= rowCount - 1)
            {
                for (int i = rowCount - 1; i >= row; i--)
                {
                    this.View.Model.DeleteEntryRow(FEntity, i);
                }
            }
            // The direction flag is read once before the loop, since every row uses the same sign.
            string fInOutIndex = Convert.ToString(this.View.Model.GetValue("FInOutIndex"));
            // The new rows are appended after the remaining ones, so they start exactly at index
            // row. In the example above, three results land in rows 2, 3 and 4.
            this.View.Model.BatchCreateNewEntryRow(FEntity, dys.Count);
            Entity entryEntity = this.View.Model.BusinessInfo.GetEntity(FEntity);
            var entryRows = this.View.Model.GetEntityDataObject(entryEntity);
            // Fields are written directly on the row data objects while refresh is off; reference
            // objects are loaded afterwards in one batch.
            this.View.Model.BeginIniti();
            foreach (DynamicObject dy in dys)
            {
                //单行数据初始化     
                entryRows[row]["MATERIALID_ID"] = dy["MATERIALID_ID"];
                // The balance row's cargo owner becomes the row owner, and the row's range comes
                // straight from the balance row rather than from SetAcctgRangeID.
                entryRows[row]["OWNERID_ID"] = dy["CARGOOWNERID_ID"];
                entryRows[row]["STOCKORGID_ID"] =dy["STOCKORGID_ID"];
                entryRows[row]["STOCKID_ID"] = dy["STOCKID_ID"];
                entryRows[row]["LOT_ID"] = dy["LOTID_ID"];
                entryRows[row]["BOMID_ID"] =dy["BOMID_ID"];
                entryRows[row]["MTONO"] = dy["MTONO"];
                entryRows[row]["FSTOCKSTATUSID_ID"] = dy["STOCKSTATUSID_ID"];
                entryRows[row]["AUXPROPID_ID"] =dy["AUXPROPID_ID"];
                entryRows[row]["STOCKLOCID_ID"] = dy["STOCKLOCID_ID"];
                entryRows[row]["ACCTGRANGEID_ID"] = dy["ACCTGRANGEID_ID"];
                // The balance amount is taken as-is for flag "0" and negated for flag "1". For
                // example, 50 becomes -50 on an inbound bill.
                decimal amount =Convert.ToDecimal(dy["ADJAMOUNT"]);
                if (fInOutIndex == "1")
                {
                    amount = -1*amount;
                }
                entryRows[row]["ADJUSTMENTAMOUNT"] = amount;
                // The extension hook runs for each row after the standard fields and before the
                // expense amount is set, so a derived plug-in can fill its own columns.
                SetEntryRowByStockDimeInfoForCustDev(entryRows, dy, row);
                DynamicObjectCollection expenseEntry = entryRows[row][strExpenseEntryID] as DynamicObjectCollection;
                // The expense amount is copied only when the row has exactly one expense row,
                // matching the single-expense rule in SetExpenseAmount.
                if (expenseEntry != null && expenseEntry.Count == 1)
                {
                    expenseEntry[0]["ExpenseAmount"] = amount;
                }

                row ++;
            }
            // Only the _ID values were written above; loading reference objects fills in the
            // related base-data objects for every row before the view shows them.
            DBServiceHelper.LoadReferenceObject(this.Context, entryRows.ToArray(), entryEntity.DynamicObjectType, false);
            // EndIniti followed by UpdateView shows all the new rows in one refresh.
            this.View.Model.EndIniti();
            this.View.UpdateView(FEntity);
        }

        /// <summary>
        /// 获取组织对应的公司
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemID"></param>
        /// <param name="finOrgIDList"></param>
        /// <returns></returns>
        private string GetOrgListByAccountOrgID(Context ctx, long acctSystemID, List<long> finOrgIDList)
        {
            string str_orgId = "";
            // A null or empty list returns "", which leaves the list's multi-organisation filter
            // empty.
            if (finOrgIDList == null || finOrgIDList.Count == 0)
            {
                return str_orgId;
            }
            
            // Each accounting organisation expands to its own organisation ids, appended in order
            // without removing duplicates.
            List<long> domianOrg = new List<long>();
            foreach (long org in finOrgIDList)
            {
                List<long> domianOrgIDs= CommonServiceHelper.GetOrgIdsdByAccountOrgId(ctx, acctSystemID, org);
                domianOrg.AddRange(domianOrgIDs);
            }
            // For example, an organisation that expands to 10 and 11 gives "10,11".
            str_orgId = string.Join(",", domianOrg);
            return str_orgId;
        }

        #endregion
        /// <summary>
        /// 单据体字段赋值- 维护客制化字段从库存余额表取到值时, 给对应的单据体行进行赋值
        /// </summary>
        /// <param name="bindEntityRows"></param>
        /// <param name="rowObj"></param>
        /// <param name="row"></param>
        protected virtual void SetEntryRowByStockDimeInfoForCustDev(DynamicObjectCollection bindEntityRows,DynamicObject rowObj, int row) { }
        #endregion
    }

}
