/*
 * Runs an inventory detail ledger list form: it works out an accounting system, accounting
 * organization, accounting policy, year and period, writes them into header fields and fills the
 * entry grid with rows fetched from StorageAcctListServiceHelper. When the form opens,
 * AfterCreateNewData takes those values from the parent form's open parameters, falls back to
 * defaults, then writes the header and loads the rows. The Filter button opens a modal filter
 * form, and its result replaces the header values, the SQL condition string kept in filter, and
 * the column list. lstColumnsKey is shared state: it decides both which row properties
 * BindEntryRows copies and which grid columns ShowColumns shows. Toolbar buttons and a row
 * double-click open the source bill or an expense-maintenance form, using the hidden form id and
 * source id fields stored on each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using System.Text;
using System.Data;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 储存土存货明细账动态表单插件
    /// </summary>
    public class StorageAcctListEdit : AbstractDynamicFormPlugIn
    {

        /// <summary>
        /// 核算体系
        /// </summary>
        private const string FAcctgSystemID = "FACCTGSYSTEMID";

        /// <summary>
        /// 核算组织
        /// </summary>
        private const string FACCTGORGID = "FACCTGORGID";

        /// <summary>
        /// 核算方案
        /// </summary>
        private const string FACCTPOLICYID = "FACCTPOLICYID";

        /// <summary>
        /// 金额
        /// </summary>
        private const string FAmount = "FAmount";

        /// <summary>
        /// 单据来源分录单据体
        /// </summary>
        private const string FEntity = "FEntity";

        /// <summary>
        /// 单据来源分录单据体ID
        /// </summary>
        private const string FSrcBillID = "FSrcBillID";

        /// <summary>
        /// 来源单据体ID
        /// </summary>
        private const string FSrcBillEntryID = "FSrcBillEntryID";

        /// <summary>
        /// 单据类型
        /// </summary>
        private const string FBILLTYPEID = "FSRCBILLTYPEID";

        /// <summary>
        /// 单据标识
        /// </summary>
        private const string FBILLFORMID = "FBillFormID";

        /// <summary>
        /// 业务类型
        /// </summary>
        private const string FBusinessType = "FBusinessType";

        /// <summary>
        /// 单据编码
        /// </summary>
        private const string FBILLNO = "FBILLNO";

        /// <summary>
        /// 赠品：
        /// </summary>
        private const string FGIVEAWAY = "FGiveAway";

        /// <summary>
        /// 物料ID
        /// </summary>
        private const string FMATERIALID = "FMATERIALID";

        /// <summary>
        /// 物料名称
        /// </summary>
        private const string FMATERIALNAME = "FMATERIALNAME";

        /// <summary>
        /// 规格型号
        /// </summary>
        private const string FMODEL = "FMODEL";

        /// <summary>
        /// 批号
        /// </summary>
        private const string FLOTNO = "FLOTNO";

        /// <summary>
        /// 辅助属性：
        /// </summary>
        private const string FASSIPROPERTYID = "FASSIPROPERTYID";

        /// <summary>
        /// 单位ID
        /// </summary>
        private const string FUNITID = "FUNITID";

        /// <summary>
        /// 数量
        /// </summary>
        private const string FBASEQTY = "FBASEQTY";

        /// <summary>
        /// 单价
        /// </summary>
        private const string FPrice = "FPrice";

        /// <summary>
        /// 核算维度ID
        /// </summary>
        private const string FACCTGRANGEID = "FACCTGRANGEID";

        /// <summary>
        /// 核算维度名称
        /// </summary>
        private const string FACCTGRANGEName = "FACCTGRANGEName";

        /// <summary>
        /// 货主ID：
        /// </summary>
        private const string FOwnerID = "FOwnerID";

        /// <summary>
        /// 货主名称：
        /// </summary>
        private const string FOWNERNAME = "FOWNERNAME";

        /// <summary>
        /// 库存组织：
        /// </summary>
        private const string FStockOrgID = "FStockOrgID";

        /// <summary>
        /// 库存组织名称
        /// </summary>
        private const string FSTOCKORGNAME = "FSTOCKORGNAME";

        /// <summary>
        /// 仓库：
        /// </summary>
        private const string FStockID = "FStockID";

        /// <summary>
        /// 仓库名称
        /// </summary>
        private const string FSTOCKNAME = "FSTOCKNAME";

        /// <summary>
        /// 仓位:
        /// </summary>
        private const string FSTOCKPLACEID = "FSTOCKPLACEID";

        /// <summary>
        /// 仓位名称
        /// </summary>
        private const string FSTOCKPLACENAME = "FSTOCKPLACENAME";

        /// <summary>
        /// 供应商：
        /// </summary>
        private const string FSUPPLIERID = "FSUPPLIERID";

        /// <summary>
        /// BOM版本
        /// </summary>
        private const string FBOMID = "FBOMID";

        /// <summary>
        /// SN码
        /// </summary>
        private const string FSerialNo = "FSerialNo";

        /// <summary>
        /// 需求跟踪号
        /// </summary>
        private const string FREQTRACENO = "FREQTRACENO";

        /// <summary>
        /// 计价方式
        /// </summary>
        private const string FVALUATIONMETHOD = "FVALUATIONMETHOD";

        /// <summary>
        /// 储存土存货明细账单据体FHS_STORAGEACCTLIST
        /// </summary>
        private const string HS_STORAGEACCTLISTEntry = "HS_STORAGEACCTLISTEntry";

        /// <summary>
        /// 是否细化
        /// </summary>
        private const string FISCALDETAIL = "FISCALDETAIL";

        /// <summary>
        /// 核算组织
        /// </summary>
        private long acctOrgId = 0;

        /// <summary>
        /// 核算体系 
        /// </summary> 
        private long acctSystemId = 0;

        /// <summary>
        /// 核算政策
        /// </summary>
        private long acctPolicyId = 0;

        /// <summary>
        /// 年
        /// </summary>
        private int curYear = 0;

        /// <summary>
        /// 期
        /// </summary>
        private int curPeriod = 0;

        /// <summary>
        /// 列表显示的列的key
        /// </summary>
        private List<string> lstColumnsKey = null;

        /// <summary>
        /// 货币FCURRENCYID
        /// </summary>
        private string FCURRENCYID = "FCURRENCYID";

        /// <summary>
        /// 期间
        /// </summary>
        private string FPERIOD = "FPeriod";

        /// <summary>
        /// 本位币金额
        /// </summary>
        private string FAMOUNT_LC = "FAMOUNT_LC";

        /// <summary>
        /// 日期
        /// </summary>
        private string FDATE = "FDate";

        /// <summary>
        /// 是否第一次加载
        /// </summary>
        private bool bFirstShow = true;

        /// <summary>
        /// 选中初始化结束
        /// </summary>
        private bool endInit = false;

        /// <summary>
        /// 过滤字段
        /// </summary>
        private string filter = "";

        /// <summary>
        /// 资源文件提供器
        /// </summary>
        private IResourceServiceProvider _serviceProvider = null;

        /// <summary>
        /// Set from the accounting policy by SetListHeadData and shown in FISCALDETAIL; when false,
        /// double-clicking a row does nothing. It stays true until the header has been set.
        /// </summary>
        private bool bCalDetail = true;
        /// <summary>
        /// 创建数据后执行的事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            // With no parent view, all five values stay 0. The fallbacks below then fill in the
            // system, organization and policy, but year and period stay 0, so BindEntry returns
            // before loading any rows.
            IDynamicFormView dynamicFormView = View.ParentFormView;
            if (dynamicFormView != null)
            {
                object objSubSystemID = dynamicFormView.OpenParameter.GetCustomParameter("acctSystemID");
                if (objSubSystemID != null)
                {
                    // TryParse leaves the target at 0 when the text is not a number, which sends
                    // that value to the default lookup below.
                    Int64.TryParse(objSubSystemID.ToString(), out acctSystemId);
                }

                object objOrgID = dynamicFormView.OpenParameter.GetCustomParameter("finOrgID");
                if (objOrgID != null)
                {
                    Int64.TryParse(objOrgID.ToString(), out acctOrgId);
                }

                object objAcctPolicyID = dynamicFormView.OpenParameter.GetCustomParameter("acctPolicyId");
                if (objAcctPolicyID != null)
                {
                    Int64.TryParse(objAcctPolicyID.ToString(), out acctPolicyId);
                }

                object objYearPeriod = dynamicFormView.OpenParameter.GetCustomParameter("curYear");
                if (objYearPeriod != null)
                {
                    Int32.TryParse(objYearPeriod.ToString(), out curYear);
                }
                object objPeriod = dynamicFormView.OpenParameter.GetCustomParameter("curPeriod");
                if (objPeriod != null)
                {
                    Int32.TryParse(objPeriod.ToString(), out curPeriod);
                }
            }

            if (acctOrgId == 0)
            {
                // Falls back to the main organization that the user's current organization belongs
                // to.
                acctOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, Convert.ToInt64(View.Context.CurrentOrganizationInfo.ID));
            }
            if (acctSystemId == 0)
            {
                acctSystemId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            }
            if (acctPolicyId == 0)
            {
                // The default policy depends on both the organization and the system, so this
                // lookup has to follow the two fallbacks above.
                acctPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, acctOrgId, acctSystemId);
            }
            // If any of the three IDs is still 0, the header is left empty, no rows load and grid
            // double-click is not switched on. Otherwise SetListHeadData must run before
            // BindEntry, because BindEntry reads the IDs back from those header fields.
            if (acctSystemId == 0 || acctOrgId == 0 || acctPolicyId == 0)
            {
                return;
            }

            // 设置存货明细账基础数据（核算体系、核算组织、核算方案、年、期）
            this.SetListHeadData();
            // 绑定单据体行
            this.BindEntry(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, curYear, curPeriod);
            // 刷新界面
            View.UpdateView();
            // Switches on double-click events for the entry grid so that EntityRowDoubleClick
            // fires.
            Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid fentity = View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>(FEntity);
            fentity.SetFireDoubleClickEvent(true);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // bFirstShow only becomes false when Filtrate runs. After that, later bindings keep
            // the columns chosen in the filter form instead of going back to the default set.
            if (this.bFirstShow)
            {
                this.InitShowColumns();
                this.ShowColumns();
            }
        }

        /// <summary>
        /// 工具栏按钮点击
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Upper-casing the key means the case used for the toolbar item key in the form
            // metadata has no effect.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBVIEW":      //查看单据
                    this.ShowBill();
                    break;
                case "TBEXPENSE":   //费用维护
                    // Works on whichever entry row is current in the grid.
                    this.MaintainExpense(this.View.Model.GetEntryCurrentRowIndex(FEntity));
                    break;
                case "TBFILTER":    //过滤
                    this.Filtrate(true);
                    break;
                case "TBREFRESH":   //刷新
                    this.Refresh();
                    break;
            }
        }

        /// <summary>
        /// 分录行双击响应
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);

            // The double-click path is gated on detail costing, but the toolbar expense button
            // calls MaintainExpense either way.
            if (this.bCalDetail)
            {
                this.MaintainExpense(e.Row);
            }
        }

        /// <summary>
        /// F7过滤条件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string fieldKey = e.FieldKey.ToUpperInvariant();
            // This local variable hides the class-level filter field, so the stored list filter is
            // not changed here.
            string filter = "";
            filter = GetBeforeF7Filter(fieldKey);
            // An empty filter cancels the lookup. This happens only for the organization field
            // when no accounting system is chosen. Other fields get a single space, which is not
            // empty, so their lookup still opens.
            if (filter.Equals(""))
            {
                e.Cancel = true;
                return;
            }
            e.ListFilterParameter.Filter = filter;
        }

        /// <summary>
        /// 界面插件初始化服务
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitializeService(InitializeServiceEventArgs e)
        {
            base.OnInitializeService(e);
            // Keeps the service provider handed over at initialization in _serviceProvider.
            _serviceProvider = e.ServiceProvider;
        }

        #region 浏览单据

        private void ShowBill()
        {
            // Does nothing when the grid has no rows, or when the current row has no source form
            // id.
            if (View.Model.GetEntryRowCount(FEntity) > 0)
            {
                int row = View.Model.GetEntryCurrentRowIndex(FEntity);
                if (View.Model.GetValue(FBILLFORMID, row) == null)
                {
                    return;
                }
                var fbillFromID = View.Model.GetValue(FBILLFORMID, row).ToString();
                // A row without a source bill id passes an empty string instead of null.
                var fsrcbillID = View.Model.GetValue(FSrcBillID, row) == null ? "" : View.Model.GetValue(FSrcBillID, row).ToString();

                // The calculation dimension takes its IDs from the header fields through the
                // properties, not from the cached long fields.
                CalDimension calDimension = new CalDimension();
                calDimension.AcctSystemId = this.AcctSysID;
                calDimension.AcctOrgId = this.AcctOrgID;
                calDimension.AcctPolicyId = this.AcctPolicyID;

                BaseFunction.ShowBill(this.Context, View, fbillFromID, fsrcbillID, calDimension);
            }
        }
        #endregion

        #region 刷新
        /// <summary>
        /// 刷新
        /// </summary>
        private void Refresh()
        {
            // Reloads with the last filter string that SetDataByFilter built. Before any filtering
            // this is the empty string, while the first load passes null.
            this.BindEntry(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, this.curYear, this.curPeriod, this.filter);
        }

        #endregion

        #region 列表界面数据处理
        /// <summary>
        /// 设置列表头数据
        /// </summary>
        private void SetListHeadData()
        {
            // 核算体系
            View.Model.SetValue(FAcctgSystemID, this.acctSystemId);
            // 核算组织
            View.Model.SetValue(FACCTGORGID, this.acctOrgId);
            // 核算方案
            View.Model.SetValue(FACCTPOLICYID, this.acctPolicyId);
            // 年期
            SetYearNPeriod();
            // Must be set before the FISCALDETAIL value below, which mirrors it as the text "1" or
            // "0".
            bCalDetail = CommonServiceHelper.IsDetailCostByAcctPolicy(this.Context, this.acctPolicyId);

            // 币别
            long currencyID = CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context, this.AcctPolicyID);
            // The currency comes from the policy that was just written to the header. CurrencyID
            // later reads this field back for MaintainExpense.
            View.Model.SetValue(FCURRENCYID, currencyID);

            if (bCalDetail)
            {
                View.Model.SetValue(FISCALDETAIL, "1");
            }
            else
            {
                View.Model.SetValue(FISCALDETAIL, "0");
            }
        }

        /// <summary>
        /// 设置年期
        /// </summary>
        private void SetYearNPeriod()
        {
            // Fills the localized year-period text from curYear and curPeriod, which go into
            // placeholders {0} and {1}.
            View.Model.SetValue(FPERIOD, string.Format(ResManager.LoadKDString("{0}年第{1}期", "003043000000688", SubSystemType.FIN), this.curYear, this.curPeriod));
        }
        #endregion

        #region 过滤
        /// <summary>
        /// 点击过滤
        /// </summary>
        /// <param name="fromClick"></param>
        private void Filtrate(bool fromClick = false)
        {
            // This is cleared even if the user cancels the filter form. From then on,
            // AfterBindData no longer resets the column list.
            this.bFirstShow = false;

            var showFilter = new FilterShowParameter();
            showFilter.FormId = "HS_STORAGEACCTLISTFILTER";
            showFilter.ParentPageId = View.PageId;
            // The page id is this list's page id plus "Filter", and it is also used as the cache
            // id. Each list page therefore reuses its own cached filter form.
            showFilter.PageId = View.PageId + "Filter";
            showFilter.CustomParams.Add("acctSysId", this.AcctSysID.ToString());
            showFilter.CustomParams.Add("acctOrgId", this.AcctOrgID.ToString());
            showFilter.CustomParams.Add("acctPolicyId", this.AcctPolicyID.ToString());


            showFilter.OpenStyle.ShowType = ShowType.Modal;
            showFilter.OpenStyle.CacheId = showFilter.PageId;
            // Runs when the modal form closes. Only a FilterParameter result is applied, so
            // cancelling or returning anything else leaves the list as it is.
            View.ShowForm(showFilter, (Action<FormResult>)(result =>
            {
                object obj = result.ReturnData;
                if (obj is FilterParameter)
                {
                    FilterParameter filterData = obj as FilterParameter;
                    SetDataByFilter(filterData);
                }
            }));
        }

        /// <summary>
        /// 过滤后的处理-已经传入来了工具栏获取的过滤字段
        /// </summary>
        /// <param name="param"></param>
        private void SetDataByFilter(FilterParameter param)
        {
            if (param == null)
            {
                return;
            }

            //这个地方先设置想显示的列
            SetShowColumnList(param.ColumnInfo); 

            //这个地方再做相应的动作
            DynamicObject objFilterValue = param.CustomFilter;
            // Convert.ToInt64 and Convert.ToInt32 turn a null value into 0, and a zero year or
            // period later makes BindEntry skip loading.
            this.acctSystemId = Convert.ToInt64(objFilterValue["ACCTGSYSTEMID_Id"]);
            this.acctOrgId = Convert.ToInt64(objFilterValue["ACCTGORGID_Id"]);
            this.acctPolicyId = Convert.ToInt64(objFilterValue["FACCTPOLICYID_Id"]);
            curYear = Convert.ToInt32(objFilterValue["Year"]);
            curPeriod = Convert.ToInt32(objFilterValue["Period"]);


            // Writes the header in the same batch value-setting mode that BindEntryRows uses, then
            // refreshes the whole view.
            Model.BeginIniti();
            this.SetListHeadData();
            Model.EndIniti();
            View.UpdateView();

            // The condition string is kept in the filter field so Refresh can reuse it.
            // GetFilterFormSql also rewrites the system, organization, year and period fields from
            // the same filter object.
            filter = GetFilterFormSql(param);
            this.BindEntry(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, curYear, curPeriod, filter);
            // Runs after the rows are bound, so column visibility matches the new lstColumnsKey.
            this.ShowColumns(); 
        }

        /// <summary>
        /// Replaces the column list with the keys of the columns picked in the filter form, in
        /// their order. The same list instance is reused when it already exists.
        /// </summary>
        private void SetShowColumnList(List<ColumnField> lst)
        {
            if (this.lstColumnsKey == null)
            {
                this.lstColumnsKey = new List<string>();
            }
            else
            {
                this.lstColumnsKey.Clear();
            }

            foreach (var item in lst)
            {
                this.lstColumnsKey.Add(item.Key);
            }
        }


        /// <summary>
        /// Sets the default twelve columns used before any filter is applied. The same keys are
        /// also the property names BindEntryRows reads from each returned row.
        /// </summary>
        private void InitShowColumns()
        {
            if (this.lstColumnsKey == null)
            {
                this.lstColumnsKey = new List<string>();
            }
            else
            {
                this.lstColumnsKey.Clear();
            }

            this.lstColumnsKey.Add(FBILLNO);
            this.lstColumnsKey.Add(FMATERIALID);
            this.lstColumnsKey.Add(FMATERIALNAME);
            this.lstColumnsKey.Add(FMODEL);
            this.lstColumnsKey.Add(FOwnerID);
            this.lstColumnsKey.Add(FStockID);
            this.lstColumnsKey.Add(FLOTNO);
            this.lstColumnsKey.Add(FUNITID);
            this.lstColumnsKey.Add(FBASEQTY);
            this.lstColumnsKey.Add(FPrice);
            this.lstColumnsKey.Add(FAmount);
            this.lstColumnsKey.Add(FGIVEAWAY);
        }


        /// <summary>
        /// 显示过滤字段对应的字段
        /// </summary>
        private void ShowColumns()
        {
            // Works in two passes over the entity at index 1 of the form's business info: first
            // every field is hidden, then only the fields in lstColumnsKey are shown. Row index -1
            // reaches the column-level editor rather than a single row.
            string strColKey = "";
            foreach (var field in View.Model.BusinessInfo.Entrys[1].Fields)
            {
                strColKey = field.Key;
                View.GetFieldEditor(strColKey, -1).Visible = false;
            }

            foreach (var col in lstColumnsKey)
            {
                strColKey = col;
                View.GetFieldEditor(strColKey, -1).Visible = true;
            }
        }
        #endregion

        #region 报表加载数据
        /// <summary>
        /// 绑定单据体数据
        /// </summary>
        /// <param name="acctSystemId">核算体系内码</param>
        /// <param name="acctOrgId">核算组织内码</param>
        /// <param name="acctPolicyId">核算政策内码</param>
        /// <param name="year">年</param>
        /// <param name="period">期</param>
        /// <param name="filter">过滤条件</param>
        private void BindEntry(long acctSystemId, long acctOrgId, long acctPolicyId,
            int year, int period, string filter = null)
        {
            // The header values are read as reference objects, whose Number values are passed to
            // the end-of-initialization check.
            DynamicObject acctSys = Model.GetValue(FAcctgSystemID) as DynamicObject;
            DynamicObject acctOrg = Model.GetValue(FACCTGORGID) as DynamicObject;
            DynamicObject acctPy = Model.GetValue(FACCTPOLICYID) as DynamicObject;

            // Returns without any message when the system or organization header is empty.
            if (acctSys == null || acctOrg == null)
            {
                return;
            }

            var numAcctSys = acctSys["Number"].ToString();
            var numAcctOrg = acctOrg["Number"].ToString();
            var numAcctPy = acctPy["Number"].ToString();
            string msg = "";
            // Checks that initialization has ended for this system, organization and policy. If it
            // has not, the message is shown and the grid keeps its current rows.
            endInit = CommonBusinessUtils.CheckIsEndInitial(this.Context, this.acctSystemId, this.acctOrgId, acctPolicyId,
                numAcctSys, numAcctOrg, numAcctPy, out msg);

            if (!endInit)
            {
                View.ShowMessage(msg);
                return;
            }

            // Returns after the initialization check, but without clearing the grid, when any of
            // these values is 0.
            if (acctSystemId == 0 || acctOrgId == 0 || year == 0 || period == 0)
            {
                return;
            }

            // Clears the old rows only once the reload is known to go ahead.
            this.View.Model.DeleteEntryData(FEntity);

            // The system and organization come from the parameters, while the policy, year and
            // period come from the class fields.
            JSONObject json = new JSONObject();
            json.Add("acctSysId", acctSystemId);
            json.Add("acctOrgId", acctOrgId);
            json.Add("acctPolicyId", this.acctPolicyId);
            json.Add("curYear", curYear);
            json.Add("curPeriod", curPeriod);
            json.Add("filter", filter);

            var rows = StorageAcctListServiceHelper.GetStorageAcctListEntry(this.Context, json);//获取储存土存货明细表

            // Sorting by bill number and then entry id keeps each bill's entries together in entry
            // order.
            var rowsSorted = rows.OrderBy(p => p[FBILLNO]).ThenBy(p => p["FEntryID"]).ToArray(); ;
            BindEntryRows(rowsSorted);

            // Redraws only the entry grid, not the whole form.
            this.View.UpdateView(FEntity);
        }

        /// <summary>
        /// Creates all rows in one call first, then fills them inside BeginIniti/EndIniti as one
        /// batch.
        /// </summary>
        private void BindEntryRows(DynamicObject[] objs)
        {
            View.Model.BatchCreateNewEntryRow(FEntity, objs.Length);
            View.Model.BeginIniti();            //开启批量设值模式

            // If rows are bound before AfterBindData has built the list, the default column set is
            // used.
            if (this.lstColumnsKey == null)
            {
                InitShowColumns();
            }

            for (int i = 0; i < objs.Length; i++)
            {
                // The form id and the source bill and entry ids are written for every row,
                // whatever columns are shown. ShowBill and MaintainExpense read them back.
                View.Model.SetValue(FBILLFORMID, objs[i][FBILLFORMID], i);
                View.Model.SetValue(FSrcBillID, Convert.ToInt64(objs[i]["FID"]), i);
                View.Model.SetValue(FSrcBillEntryID, Convert.ToInt64(objs[i]["FEntryID"]), i);


                foreach (var item in lstColumnsKey)
                {
                    // Copies into each model field the value of the row property with the same
                    // key, so a column key also has to name a property of the returned row.
                    View.Model.SetValue(item, objs[i][item], i);
                }
            }
            View.Model.EndIniti();              //结束批量设值模式
        }
        #endregion

        #region 下拉框数据

        /// <summary>
        /// 为下拉框设置值
        /// </summary>
        /// <param name="list"></param>
        /// <param name="controlKey"></param>
        private void BindComboxByKey(List<string> list, String controlKey)
        {
            // Each string becomes an item whose id, value and caption are all that string, with
            // the caption in the user's locale. A null or empty list gives the combo box no items.
            List<EnumItem> comboxItems = new List<EnumItem>();
            if (list != null && list.Count > 0)
            {
                EnumItem item;
                foreach (var str in list)
                {
                    item = new EnumItem();
                    item.EnumId = str;
                    item.Value = str;
                    item.Caption = new LocaleValue(str, Context.UserLocale.LCID);
                    comboxItems.Add(item);
                }
            }

            ComboFieldEditor comboColumn = View.GetControl<ComboFieldEditor>(controlKey);
            comboColumn.SetComboItems(comboxItems);
        }

        #endregion

        /// <summary>
        /// F7添加过滤条件
        /// </summary>
        /// <param name="strToUpper"></param>
        /// <returns></returns>
        private string GetBeforeF7Filter(string strToUpper)
        {
            // The caller has already upper-cased the key, and the constants compared here are
            // upper-case too.
            switch (strToUpper.ToString())
            {
                case FAcctgSystemID:
                    return "t0.FDOCUMENTSTATUS = 'C' AND t0.FFORBIDSTATUS = 'A' ";
                case FACCTGORGID:
                    return this.GetAcctOrgFilter();
                default:
                    return " ";
            }
        }

        /// <summary>
        /// 获取核算组织过滤
        /// </summary>
        /// <returns></returns>
        private string GetAcctOrgFilter()
        {
            // Returns an empty string and shows a message when no accounting system is chosen or
            // its Id is 0. BeforeF7Select then cancels the lookup.
            DynamicObject acctSystem;

            StringBuilder stb = new StringBuilder();
            acctSystem = Model.GetValue(FAcctgSystemID) as DynamicObject;
            if (acctSystem != null)
            {
                long acctSystemID = 0;
                Int64.TryParse(acctSystem["Id"].ToString(), out acctSystemID);
                if (acctSystemID == 0)
                {
                    View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN));

                }
                else
                {
                    stb.Append(CommonBusinessUtils.GetAcctOrgFilter(this.Context, View, acctSystemID, true, null));
                }
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN));
            }
            return stb.ToString();
        }

        /// <summary>
        /// 组装过滤器
        /// </summary>
        /// <returns></returns>
        private string GetFilterFormSql(FilterParameter filterdata)
        {
            // Each condition starts with " and " so the service can add the result after its own
            // WHERE clause. Table aliases such as instock, stock, mat and cost must match that
            // query.
            StringBuilder filterBuilder = new StringBuilder();
            if ((filterdata != null) && (filterdata.CustomFilter != null))
            {
                DynamicObject objFilterValue = filterdata.CustomFilter;
                
                //必录项
                acctSystemId = Convert.ToInt64(objFilterValue["ACCTGSYSTEMID_Id"]);
                acctOrgId = Convert.ToInt64(objFilterValue["ACCTGORGID_Id"]);

                //年
                curYear = Convert.ToInt32(objFilterValue["Year"]);

                //期
                curPeriod = Convert.ToInt32(objFilterValue["Period"]);

                //核算范围
                if (objFilterValue["ACCTGRANGEID_Id"] != null && Convert.ToInt64(objFilterValue["ACCTGRANGEID_Id"]) != 0)
                {
                    filterBuilder.AppendFormat(@" and acctRange.FACCTGRANGEID={0} ", objFilterValue["ACCTGRANGEID_Id"]);
                }

                //库存组织
                if (objFilterValue["STOCKORGID_Id"] != null && Convert.ToInt64(objFilterValue["STOCKORGID_Id"]) != 0)
                {
                    filterBuilder.AppendFormat(@" and InStock.FSTOCKORGID={0} ", objFilterValue["STOCKORGID_Id"]);

                }

                //仓库
                if (objFilterValue["STOCKID_Id"] != null && Convert.ToInt64(objFilterValue["STOCKID_Id"]) != 0)
                {
                    // The warehouse range compares warehouse numbers as strings. Single quotes are
                    // doubled for the SQL literal, so the number A'1 becomes 'A''1'.
                    var formNumber2 = ((DynamicObject)objFilterValue["STOCKID"])["Number"];
                    filterBuilder.AppendFormat(@" and stock.FNUMBER>='{0}' ", formNumber2.ToString().Replace("'", "''"));
                }
                if (objFilterValue["ENDSTOCKID_Id"] != null && Convert.ToInt64(objFilterValue["ENDSTOCKID_Id"]) != 0)
                {
                    var formNumber2 = ((DynamicObject)objFilterValue["ENDSTOCKID"])["Number"];
                    filterBuilder.AppendFormat(@" and stock.FNUMBER<='{0}' ", formNumber2.ToString().Replace("'", "''"));
                }


                //货主
                if (objFilterValue["FOWNERID_Id"] != null && Convert.ToInt64(objFilterValue["FOWNERID_Id"]) != 0)
                {
                    // The owner id is turned into a number before formatting, so only digits go
                    // into the SQL.
                    filterBuilder.AppendFormat(@" and instockEntry.FOwnerID={0} ", Convert.ToInt64(objFilterValue["FOWNERID_Id"]));
                }

                //单据编号开始
                if (objFilterValue["BILLNO"] != null && !string.IsNullOrEmpty(objFilterValue["BILLNO"].ToString()))
                {
                    // Start and end bill numbers each add their own bound on their own, so either
                    // end of the range can be left open.
                    filterBuilder.AppendFormat(@" and instock.FBILLNO>='{0}' ", objFilterValue["BILLNO"].ToString().Replace("'", "''"));
                }

                //单据编号截止
                if (objFilterValue["ENDBILLNO"] != null && !string.IsNullOrEmpty(objFilterValue["ENDBILLNO"].ToString()))
                {
                    filterBuilder.AppendFormat(@" and instock.FBILLNO<='{0}' ", objFilterValue["ENDBILLNO"].ToString().Replace("'", "''"));
                }


                //物料编码
                if (objFilterValue["MATERIALID_Id"] != null && Convert.ToInt64(objFilterValue["MATERIALID_Id"]) != 0)
                {
                    // The material range compares material numbers, handled the same way as the
                    // warehouse range.
                    var formNumber2 = ((DynamicObject)objFilterValue["MATERIALID"])["Number"];
                    filterBuilder.AppendFormat(@" and mat.FNUMBER>='{0}' ", formNumber2.ToString().Replace("'", "''"));
                }
                if (objFilterValue["ENDMATERIALID_Id"] != null && Convert.ToInt64(objFilterValue["ENDMATERIALID_Id"]) != 0)
                {
                    var formNumber2 = ((DynamicObject)objFilterValue["ENDMATERIALID"])["Number"];
                    filterBuilder.AppendFormat(@" and mat.FNUMBER<='{0}' ", formNumber2.ToString().Replace("'", "''"));
                }

                // Zero counts as a bound because the test is >= 0. Only a null or negative value
                // leaves this condition out.
                if (objFilterValue["Amount"] != null && Convert.ToDecimal(objFilterValue["Amount"]) >= 0)
                {
                    filterBuilder.AppendFormat(@" and cost.FAMOUNT_LC>={0} ", objFilterValue["Amount"]);
                }

                if (objFilterValue["EndAmount"] != null && Convert.ToDecimal(objFilterValue["EndAmount"]) >= 0)
                {
                    filterBuilder.AppendFormat(@" and cost.FAMOUNT_LC<={0} ", objFilterValue["EndAmount"]);
                }

                if (filterdata != null && !string.IsNullOrWhiteSpace(filterdata.FilterString))
                {
                    // The filter form's free-form condition is wrapped in parentheses, so "a or b"
                    // becomes " and (a or b) " and cannot override the conditions before it.
                    filterBuilder.AppendFormat(@" and ({0}) ", filterdata.FilterString);
                }
            }

            return filterBuilder.ToString();
        }
        #region 费用维护
        /// <summary>
        /// 费用维护
        /// </summary>
        /// <param name="row">分录行</param>
        private void MaintainExpense(int row)
        {
            int count = View.Model.GetEntryRowCount(FEntity);
            // Both values are read without a row index. The method stops when the grid is empty or
            // no source form id is available.
            if (View.Model.GetEntryRowCount(FEntity) == 0 ||
                View.Model.GetValue(FBILLFORMID) == null) { return; }
            DynamicFormShowParameter formParameter = new DynamicFormShowParameter();
            formParameter.FormId = "HS_EXPENSEITEM";
            int rowindex = row;

            //储存土存货明细表的单据体ID需要传数字到费用维护的滤控制成本调整单不出现!
            long entryid = Convert.ToInt64(Model.GetValue(FSrcBillEntryID, rowindex));
            formParameter.CustomParams.Add("acctSysId", AcctSysID.ToString());
            formParameter.CustomParams.Add("acctOrgId", AcctOrgID.ToString());
            formParameter.CustomParams.Add("acctPolicyId", acctPolicyId.ToString());
            formParameter.CustomParams.Add("billFormID", View.Model.GetValue(FBILLFORMID).ToString());
            formParameter.CustomParams.Add("entryID", entryid.ToString());
            // The currency id is put on this list view's own open parameter, not into
            // formParameter.CustomParams.
            View.OpenParameter.SetCustomParameter("CurrencyID", CurrencyID);//CurrencyID币别ID
            // Opens modally, with this list page as its parent.
            formParameter.ParentPageId = View.PageId;
            formParameter.OpenStyle.ShowType = ShowType.Modal;

            View.ShowForm(formParameter);
        }
        #endregion
        /// <summary>
        /// 获取核算组织内码
        /// </summary>
        private long AcctOrgID
        {
            // Reads the Id of the organization reference in the header, or returns 0 when the
            // field is empty. BindEntry, Refresh and ShowBill use this instead of the cached
            // acctOrgId.
            get
            {
                DynamicObject acctOrg = Model.GetValue(FACCTGORGID) as DynamicObject;
                if (acctOrg != null)
                {
                    return Convert.ToInt64(acctOrg["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// 获取核算体系内码
        /// </summary>
        private long AcctSysID
        {
            // Same pattern as AcctOrgID, for the accounting system header field.
            get
            {
                DynamicObject acctSys = Model.GetValue(FAcctgSystemID) as DynamicObject;
                if (acctSys != null)
                {
                    return Convert.ToInt64(acctSys["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// 核算政策
        /// </summary>
        protected virtual long AcctPolicyID
        {
            // Same pattern for the policy. The property is protected virtual, so a derived plugin
            // can change which policy the loads and bill views use.
            get
            {
                DynamicObject acctPolicy = View.Model.GetValue(FACCTPOLICYID) as DynamicObject;
                if (acctPolicy != null)
                {
                    return Convert.ToInt64(acctPolicy["Id"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        private string BillTypeID
        {
            // Returns the bill type reference's Id as a string, or "" when the field is empty.
            get
            {
                DynamicObject billType = Model.GetValue(FBILLTYPEID) as DynamicObject;
                if (billType != null) { return Convert.ToString(billType["Id"]); }
                return "";
            }
        }

        /// <summary>
        /// 公司本位币币别ID
        /// </summary>
        private long CurrencyID
        {
            // Reads the currency set in SetListHeadData, or returns 0 when the field is empty.
            get
            {
                DynamicObject currency = Model.GetValue(this.FCURRENCYID) as DynamicObject;
                if (currency != null) { return Convert.ToInt64(currency["Id"]); }
                return 0;
            }
        }
    }



}
