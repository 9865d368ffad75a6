/*
 * Drives a wizard that builds a master production schedule compute run from a chosen planning
 * scheme. When the scheme field changes, a rule registered at initialization derives the plan
 * window and checks which sale-order and forecast bill types and demand orgs the scheme allows. It
 * then enables the matching entry menus and prunes rows that no longer fit. The select menus open
 * a filtered lookup list and copy the picked entries into the SelBillData entry rows. The
 * calculate button turns those rows into a compute bill, runs it through the service helper and
 * records the outcome in FComputeStatus, which the finish and log buttons then read together with
 * the shared computeID field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MPSWizardForm
{
	/// <summary>
	/// 构建运算方案-选单向导界面插件
	/// </summary>
	public class MPSComputeWizardPlugIn : AbstractWizardFormPlugIn
	{
		/// <summary>
		/// Set by BuildComputeBill to a fresh GUID string on each run and used as both the compute
		/// bill's Id and ComputeID; ShowMPSLog opens the compute bill with it as the primary key,
		/// so it is null until a run has built a bill in this wizard instance.
		/// </summary>
		private string computeID;

		 /// <summary>
		 /// Runs the base handler first and then the license check, so the check sees the same
		 /// context the base open step used.
		 /// </summary>
		 public override void PreOpenForm(PreOpenFormEventArgs e) {
            base.PreOpenForm(e);

            // Called with the pre-open context, before any data is bound or any scheme rule fires.
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Registers a rule on the header that fires after FSchemaId changes; it recomputes the
            // plan window, enables or disables the two select menus and drops entry rows the new
            // scheme no longer allows, so the grid always matches the current scheme.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterPropertyChanged, (cb) =>
            {
                // With no scheme chosen there is nothing to filter against, so every entry row is
                // removed and both select menus are disabled before leaving the rule.
                DynamicObject scheme = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<DynamicObject>(this.Model.GetValue("FSchemaId"), null);
                if (scheme == null)
                {
                    this.Model.DeleteEntryData("FEntity");
                    LockMenu("tbSelSOBill", false);
                    LockMenu("tbSelFOBill", false);
                    return;
                }
                //计划起始日期
                string fPHTimeUnit = scheme.GetDynamicValue<string>("FPHTimeUnit", null);
                DateTime today = TimeServiceHelper.GetSystemDateTime(base.Context);
                int fDelay = scheme.GetDynamicValue<int>("Delay", 0);
                int fPlanHorizon = scheme.GetDynamicValue<int>("FPlanHorizon", 0);
                DateTime beginDate = today;
                DateTime endDate = today;
                // The window is anchored on the server's system time: Delay moves the begin date
                // back and FPlanHorizon moves the end date forward in the unit FPHTimeUnit names.
                // With unit W, Delay 2 and horizon 4, the begin date is 14 days before and the end
                // date 28 days after the system date.
                switch (fPHTimeUnit)
                {
                    case "D":
                        beginDate = beginDate.AddDays(-fDelay);
                        endDate = endDate.AddDays(fPlanHorizon);
                        break;
                    case "W":
                        beginDate = beginDate.AddDays(-fDelay * 7);
                        endDate = endDate.AddDays(fPlanHorizon * 7);
                        break;
                    case "M":
                        beginDate = beginDate.AddMonths(-fDelay);
                        endDate = endDate.AddMonths(fPlanHorizon);
                        break;
                    case "Y":
                        beginDate = beginDate.AddYears(-fDelay);
                        endDate = endDate.AddYears(fPlanHorizon);
                        break;
                    // Any other unit, including a null one, leaves both dates equal to the system
                    // date.
                    default:
                        break;
                }
                // These header dates later bound the delivery-date and forecast-date filters in
                // SelectSO and SelectFO and are copied into the compute bill as StartDate and
                // EndDate.
                this.Model.SetValue("FBeginDate", beginDate);
                this.Model.SetValue("FEndDate", endDate);
                DynamicObjectCollection demandData = scheme.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEDEMAND", null);
                // Keeps only the scheme's demand settings whose form is the sale order and whose
                // IsSelect flag is on, taking their bill type ids; a null or empty demand
                // collection gives an empty list.
                List<string> soTypeSettings = ListUtils.IsEmpty(demandData) ? new List<string>() : demandData.Where(x => x.GetDynamicValue<string>("FormId_Id", null) == "SAL_SaleOrder" && x.GetDynamicValue<bool>("IsSelect", false)).Select(x => x.GetDynamicValue<string>("BillTypeId_Id", null)).ToList();
                // LockMenu enables the sale-order select menu exactly when the scheme allows at
                // least one sale-order bill type.
                LockMenu("tbSelSOBill", !ListUtils.IsEmpty(soTypeSettings));
                List<string> foTypeSettings = ListUtils.IsEmpty(demandData) ? new List<string>() : demandData.Where(x => x.GetDynamicValue<string>("FormId_Id", null) == "PLN_FORECAST" && x.GetDynamicValue<bool>("IsSelect", false)).Select(x => x.GetDynamicValue<string>("BillTypeId_Id", null)).ToList();
                LockMenu("tbSelFOBill", !ListUtils.IsEmpty(foTypeSettings));
                // Union of the allowed sale-order and forecast bill types, used below to test each
                // existing entry row regardless of which form it came from.
                List<string> validTypes = new List<string>();
                validTypes.AddRange(soTypeSettings);
                validTypes.AddRange(foTypeSettings);
                DynamicObjectCollection orgsSetting = scheme.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEORGS", null);
                // Demand org ids from the scheme's org settings; a row is kept only if its demand
                // org appears here.
                List<long> validSupplyOrgIds = orgsSetting.Select(x => x.GetDynamicValue<long>("DemandOrgId_Id", 0)).ToList();
                int numberOfEntryRow = this.Model.GetEntryRowCount("FEntity");
                // Walks the rows from last to first so that deleting row i does not shift the rows
                // still to be visited.
                for (int i = numberOfEntryRow - 1; i >= 0; i--)
                {
                    // A row with no bill type converts to an empty string, which is kept only if
                    // the allowed list itself holds an empty string.
                    string item = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<string>(this.Model.GetValue("FBillTypeId", i), "");
                    if (!validTypes.Contains(item))
                    {
                        this.Model.DeleteEntryRow("FEntity", i);
                        continue;
                    }
                    // The org check runs only on rows that passed the bill-type check above.
                    long itemOrg = this.Model.GetValue("FDemandOrgId", i) is DynamicObject ? ((DynamicObject)this.Model.GetValue("FDemandOrgId", i)).GetDynamicValue<long>("Id", 0) : 0;
                    // A row whose demand org field is not a loaded object is treated as org 0 and
                    // is removed unless the scheme lists an org with id 0.
                    if (!validSupplyOrgIds.Contains(itemOrg))
                    {
                        this.Model.DeleteEntryRow("FEntity", i);
                    }
                }
            }, new string[]
            {
                "FSchemaId"
            });
        }

        /// <summary>
        /// 控制框菜单是否可用
        /// </summary>
        /// <param name="barKey"></param>
        /// <param name="isLock"></param>
        private void LockMenu(string barKey, bool isLock)
        {
            // Sets Enabled to isLock directly, so passing true enables the entry menu item and
            // false disables it.
            var barItem = this.View.GetBarItem<BarItemControl>("FEntity", barKey);
            barItem.Enabled = isLock;
        }

        /// <summary>
        /// 绑定数据完成
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
        }

        /// <summary>
        /// FormLoad完成后，绑定界面数据
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            // Before binding, fetches a new bill number for the PLN_MRPCALCBILL form from a blank
            // object of that form's type and writes it to FBillNo; the two custom parameters are
            // passed to the number service as given.
            Dictionary<string, object> customParams = new Dictionary<string, object>();
            customParams["CodeTime"] = 0;
            customParams["UpdateMaxNum"] = 1;
            FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.GetFormMetaData(base.Context, "PLN_MRPCALCBILL");
            DynamicObject model = new DynamicObject(formMetadata.BusinessInfo.GetDynamicObjectType());
            // GetBillNo returns one BillNoInfo per object passed in; only one object is passed, so
            // First takes its number.
            BillNoInfo info = BusinessDataServiceHelper.GetBillNo(base.Context, "PLN_MRPCALCBILL", new DynamicObject[] { model }, customParams, "a31d096c902a4fc3b8c19784b40f7f52").First();
            string billNo = info.BillNo;
            this.Model.SetValue("FBillNo", billNo);
            // Pre-selects the scheme of the latest compute bill for the current org, or 0 when
            // there is none; FSchemaId is the field the scheme rule from OnInitialize is keyed on.
            long schemeId = GetLastSchemeId();
            this.Model.SetValue("FSchemaId", schemeId);
        }

        /// <summary>
        /// 值更新事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FSCHEMAID":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// BarItemClick事件(非分录菜单)
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
        }

        /// <summary>
        /// BarItemClick事件(分录菜单)
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // Keys are compared upper-cased, so the bar item keys match regardless of their casing
            // in the form metadata.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBSELSOBILL":
                case "TBSELFOBILL":
                    {
                        // View-only users are stopped before the lookup opens; clearing rows under
                        // TBDELENTITY has no such check.
                        if (MFGBillUtil.IsViewOnlyUser((IDynamicFormView)this.View, e)) return;
                        SelectComputeData(e.BarItemKey);
                        break;
                    }
                case "TBDELENTITY":
                    {
                        // Removes every entry row at once; the select handlers later exclude
                        // already chosen entries by reading SelBillData, so cleared entries become
                        // selectable again.
                        this.Model.DeleteEntryData("FEntity");
                        break;
                    }
            }
        }

        /// <summary>
        /// ButtonClick事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.ButtonClickEventArgs e)
        {
            // Routes the wizard buttons: calculate (after the view-only check), open the compute
            // bill log, and finish, which opens the approval form only after a successful run.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNDIRECALC":
                    {
                        // A view-only user returns here before RunByMode, so no compute bill is
                        // built or run.
                        if (MFGBillUtil.IsViewOnlyUser((IDynamicFormView)this.View, e)) return;
                        RunByMode();
                        break;
                    }
                case "FQUERYMRPLOG":
                    {
                        ShowMPSLog();
                        break;
                    }
                case "FFINISH1":
                    {
                        ShowMateApproveCt();
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 操作执行前的附加操作
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
        }

        /// <summary>
        /// 页面检查事件，校验预处理（16）。
        /// </summary>
        /// <param name="e"></param>
        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            base.WizardStepChanging(e);
        }

        /// <summary>
        /// 页面检查完成后事件，校验（17），如果校验通过且满足跳转条件时进行页面跳转
        /// </summary>
        /// <param name="e"></param>
        public override void WizardStepChanged(WizardStepChangedEventArgs e)
        {
            base.WizardStepChanged(e);
        }

        #region 向导表单事件

        /// <summary>
        /// 新增新行时赋值动作执行之后，向导表单事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
        }

        /// <summary>
        /// 在执行F7选单事件前触发，向导表单事件
        /// </summary>
        /// <param name="e"></param>
        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            // For the material field only, turns off org isolation on the F7 permission check;
            // other fields keep the default.
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FMATERIALID":
                    {
                        //隔离物料，取消可用组织限制
                        e.IsIsolationOrg = false;
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 在执行F7选单事件之前触发执行，向导表单事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // For the material lookup, clears the IsShowApproved and IsShowUsed flags;
            // BeforeSetItemValueByNumber applies the same two settings, so typing a number and
            // picking from the list behave alike.
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FMATERIALID":
                    {
                        e.IsShowApproved = false;
                        e.IsShowUsed = false;
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 按编码赋值时触发的事件，向导表单事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // Same material settings as BeforeF7Select, applied when a value is entered by number
            // instead of through the lookup.
            switch (e.BaseDataField.Key.ToUpperInvariant())
            {
                case "FMATERIALID":
                    {
                        e.IsShowApproved = false;
                        e.IsShowUsed = false;
                        break;
                    }
                default:
                    break;
            }
        }

        #endregion
        #region 自定义函数

        /// <summary>
        /// 表体菜单 选单
        /// </summary>
        /// <param name="barItemKey"></param>
        private bool SelectComputeData(string barItemKey)
        {
            // Returns false only when no scheme is chosen; any key, including one not matched
            // below, otherwise returns true even though the lookup result arrives later in a
            // callback.
            bool result = true;
            DynamicObject scheme = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<DynamicObject>(this.Model.GetValue("FSchemaId"), null);
            if (scheme == null)
            {
                // Without a scheme there are no allowed bill types or orgs to build a filter from,
                // so no list is opened.
                return false;
            }
            switch (barItemKey.ToUpperInvariant())
            {
                //销售订单
                case "TBSELSOBILL":
                    SelectSO(scheme);
                    break;
                //预测单
                case "TBSELFOBILL":
                    SelectFO(scheme);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// 选择销售订单
        /// </summary>
        /// <param name="scheme"></param>
        private void SelectSO(DynamicObject scheme)
        {
            // Builds one SQL filter string in sb from the scheme's orgs and bill types, joins,
            // status and date limits, and an exclusion of entries already in the grid. It then
            // opens the sale-order list as a lookup and, in the callback, appends the picked
            // entries as new rows.
            StringBuilder sb = new StringBuilder();
            DynamicObjectCollection demandData = scheme.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEDEMAND", null);
            DynamicObjectCollection orgsSetting = scheme.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEORGS", null);
            // An empty org setting starts the filter with 1=0 so the list returns nothing; the
            // clause then gains AND before the bill-type condition.
            if (ListUtils.IsEmpty(orgsSetting))
            {
                sb.Append("1=0");
            }
            // Same sale-order bill-type selection as the scheme rule in OnInitialize, computed
            // again from the scheme passed in.
            List<string> availableBillTypes = ListUtils.IsEmpty(demandData) ? new List<string>() : demandData.Where(x => x.GetDynamicValue<string>("FormId_Id", null) == "SAL_SaleOrder" && x.GetDynamicValue<bool>("IsSelect", false)).Select(x => x.GetDynamicValue<string>("BillTypeId_Id", null)).ToList();
            if (ListUtils.IsEmpty(availableBillTypes))
            {
                // No allowed sale-order bill type replaces the whole filter with 1=0, discarding
                // any earlier text, so the list stays empty.
                sb = new StringBuilder("1=0");
            }
            else
            {
                // Each bill type id has its single quotes doubled and the ids are joined inside
                // IN. With types X and O'Y the clause is FBillTypeId IN('X','O''Y'); the AND
                // prefix is used only when sb already holds 1=0.
                sb.AppendFormat(sb.Length > 0 ? " AND FBillTypeId IN('{0}')" : " FBillTypeId IN('{0}')", string.Join("','", availableBillTypes.Select(t => (t ?? "").Replace("'", "''"))));
            }
            ListSelBillShowParameter showParam = new ListSelBillShowParameter();
            showParam.FormId = "SAL_SaleOrder"; //销售订单
            showParam.PageId = Guid.NewGuid().ToString();
            showParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            // Joins the material planning table on the entry material, then the material and
            // production tables on the planning row's material id; the conditions appended below
            // read columns through the aliases TPLAN, TM and TPRD.
            showParam.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_BD_MATERIALPLAN",
                TableNameAs = "TPLAN",
                FieldName = "FMATERIALID",
                ScourceKey = "FMaterialId"
            });
            showParam.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_BD_MATERIAL",
                TableNameAs = "TM",
                FieldName = "FMATERIALID",
                ScourceKey = "TPLAN.FMATERIALID"
            });
            showParam.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_BD_MATERIALPRODUCE",
                TableNameAs = "TPRD",
                FieldName = "FMATERIALID",
                ScourceKey = "TPLAN.FMATERIALID"
            });
            // Fixed codes on the joined material tables; rows whose material has no matching
            // planning, material or production row drop out because these joins carry no LEFT
            // option.
            sb.Append(@" And TPLAN.FPLANNINGSTRATEGY = '0' AND TPLAN.FORDERPOLICY<>'3' AND TPRD.FISMAINPRD='1' AND TM.FDOCUMENTSTATUS='C' AND TM.FFORBIDSTATUS='A'");
            //条件
            bool onlyShowUnCalc = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<bool>(this.Model.GetValue("FIsOnlyShowUnCalcSO"), false);
            // When the only-uncalculated option is on, left-joins the grouped reserve links for
            // sale orders on the entry id and keeps entries with no link, so entries that already
            // have a reserve link are hidden.
            if (onlyShowUnCalc)
            {
                showParam.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    TableName = "SELECT FDEMANDFORMID,FINTDEMANDID,FINTDEMANDENTRYID FROM T_PLN_RESERVELINK WHERE FDEMANDFORMID = 'SAL_SaleOrder' GROUP BY FDEMANDFORMID,FINTDEMANDID,FINTDEMANDENTRYID",
                    TableNameAs = "treserve",
                    FieldName = "FINTDEMANDENTRYID",
                    ScourceKey = "FSaleOrderEntry_FEntryId",
                    JoinOption = QueryBuilderParemeter.JoinOption.LEFT
                });
                sb.Append("AND treserve.FINTDEMANDID IS NULL");
            }
            #region 排除已经选择的数据
            // SelBillData is read from the model's data object, so rows added or removed in the
            // grid are reflected in the exclusion list.
            DynamicObjectCollection selectBillData = ((DynamicObject)this.Model.DataObject).GetDynamicValue<DynamicObjectCollection>("SelBillData", null);
            {
                // Collects the distinct positive entry ids of rows that came from sale orders;
                // rows from forecasts or with id 0 are ignored.
                long[] exsitIds = selectBillData.Where(x => StringUtils.EqualsIgnoreCase(x.GetDynamicValue<string>("RelationFormId_Id", null), "SAL_SaleOrder")).Select(x => x.GetDynamicValue<long>("RelationEntryId", 0)).Where(x => x > 0).Distinct().ToArray();
                if (!ListUtils.IsEmpty(exsitIds))
                {
                    // Up to 100 ids go inline, e.g. ids 11, 12 and 13 give
                    // FSaleOrderEntry_FEntryId not in(11,12,13); 101 or more use the
                    // table-parameter join below.
                    if (exsitIds.Length <= 100) //使用in条件
                    {
                        sb.AppendFormat(" AND FSaleOrderEntry_FEntryId not in({0})", string.Join(",", exsitIds));
                    }
                    else //使用超大物料集合过滤
                    {
                        // Left-joins the id table passed as @sp_hasIds on the entry id and keeps
                        // rows with no match, which excludes the listed ids without a long literal
                        // IN list.
                        showParam.ExtJoinTables.Add(new ExtJoinTableDescription()
                        {
                            TableName = StringUtils.GetSqlWithCardinality(exsitIds.Length, "@sp_hasIds", 1, true),
                            TableNameAs = "tselect",
                            FieldName = "FID",
                            ScourceKey = "FSaleOrderEntry_FEntryId",
                            JoinOption = QueryBuilderParemeter.JoinOption.LEFT
                        });
                        sb.AppendFormat(" AND tselect.FID IS NULL ");
                        // The parameter name must equal the one given to GetSqlWithCardinality
                        // above, or the join table has no data to read.
                        showParam.SqlParams.Add(new Kingdee.BOS.SqlParam("@sp_hasIds", KDDbType.udt_inttable, exsitIds));
                    }
                }
            }
            #endregion
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // Limits the list to entries whose document, cancel, close and MRP status columns hold
            // the fixed codes given.
            sb.Append(" AND FDocumentStatus='C' And FCancelStatus='A' And FCloseStatus='A' And FMRPTerminateStatus='A' and FMRPCloseStatus='A' and FCloseStatus='A' and FMRPFreezeStatus='A' and FMRPFreezeStatus='A' ");
            // Delivery date must fall inside the header window, both ends inclusive, with the
            // bounds bound as @startDate and @endDate just below.
            sb.Append(" AND (FDeliveryDate >= @startDate And FDeliveryDate <= @endDate) ");
            DateTime beginDate = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<DateTime>(this.Model.GetValue("FBeginDate"), default(DateTime));
            DateTime endDate = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<DateTime>(this.Model.GetValue("FEndDate"), default(DateTime));
            showParam.SqlParams.Add(new Kingdee.BOS.SqlParam("@startDate", KDDbType.DateTime, beginDate));
            showParam.SqlParams.Add(new Kingdee.BOS.SqlParam("@endDate", KDDbType.DateTime, endDate));
            string sbStr = sb.ToString();
            // The parameter is new here, so its filter is normally empty and the built string is
            // used as is; an AND prefix is added only when a filter already exists.
            showParam.ListFilterParameter.Filter = ObjectUtils.IsNullOrEmptyOrWhiteSpace(showParam.ListFilterParameter.Filter) ? sbStr : " AND " + sbStr;
            showParam.IsLookUp = true;
            // Restricts the lookup to the scheme's demand orgs, passed as a comma-separated id
            // list; this line reads orgsSetting directly.
            showParam.MutilListUseOrgId = string.Join(",", orgsSetting.Select(x => x.GetDynamicValue<long>("DemandOrgId_Id", 0)).ToList());
            // The callback runs after the lookup closes; a closed view, a missing result or no
            // picked rows leaves the grid unchanged.
            this.View.ShowForm(showParam, fr =>
            {
                if (this.View != null && fr != null)
                {
                    ListSelectedRowCollection rows = fr.ReturnData as ListSelectedRowCollection;
                    if (ListUtils.IsEmpty(rows))
                    {
                        return;
                    }
                    // Picked rows are reduced to distinct entry primary keys; a key that does not
                    // convert becomes 0.
                    long[] sIds = rows.Select(x => IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<long>(x.EntryPrimaryKeyValue, 0)).Distinct().ToArray();
                    QueryBuilderParemeter paramSO = new QueryBuilderParemeter();
                    paramSO.FormId = "SAL_SaleOrder";
                    paramSO.SelectItems = SelectorItemInfo.CreateItems("FID", "FSaleOrderEntry_FEntryId", "FSaleOrderEntry_FSeq", "FBillNo", "FMaterialId", "FUnitID", "FDeliveryDate", "FQty", "FPriority", "FReserveType", "FBOMID", "FSupplyOrgId", "FSaleOrgId", "FAuxPropId", "FBillTypeId");
                    // Joins the @sid id table on the entry id so that only the picked entries are
                    // queried; this join has no LEFT option.
                    paramSO.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {

                        FieldName = "FID",
                        ScourceKey = "FSaleOrderEntry_FEntryId",
                        TableName = StringUtils.GetSqlWithCardinality(sIds.Length, "@sid", 1, true),
                        TableNameAs = "ss"
                    });
                    List<SqlParam> paramss = new List<SqlParam>();
                    paramss.Add(new SqlParam("@sid", KDDbType.udt_inttable, sIds));
                    DynamicObjectCollection resultSO = QueryServiceHelper.GetDynamicObjectCollection(base.Context, paramSO, paramss);
                    if (!ListUtils.IsEmpty(resultSO))
                    {
                        // New rows are created after the existing ones, and entryNumber starts at
                        // the old row count. With 2 rows present and 3 results, values go to rows
                        // 2, 3 and 4.
                        int entryNumber = this.Model.GetEntryRowCount("FEntity");
                        this.Model.BatchCreateNewEntryRow("FEntity", resultSO.Count);
                        foreach (var dyWork in resultSO)
                        {
                            // Each new row records its source form, bill, entry and sequence;
                            // SelectSO later reads RelationFormId_Id and RelationEntryId from
                            // these rows to exclude the entry from the list.
                            this.Model.SetValue("FRelationFormId", "SAL_SaleOrder", entryNumber);
                            this.Model.SetValue("FRelationBillNo", dyWork.GetDynamicValue<string>("FBillNo", null), entryNumber);
                            this.Model.SetValue("FRelationSeqNo", dyWork.GetDynamicValue<long>("FSaleOrderEntry_FSeq", 0), entryNumber);
                            this.Model.SetValue("FMaterialId", dyWork.GetDynamicValue<long>("FMaterialId", 0), entryNumber);
                            this.Model.SetValue("FDemandDate", dyWork.GetDynamicValue<DateTime>("FDeliveryDate", default(DateTime)), entryNumber);
                            this.Model.SetValue("FQty", dyWork.GetDynamicValue<decimal>("FQty", new decimal(0)), entryNumber);
                            this.Model.SetValue("FPriority", dyWork.GetDynamicValue<long>("FPriority", 0), entryNumber);
                            this.Model.SetValue("FUnitID", dyWork.GetDynamicValue<long>("FUnitID", 0), entryNumber);
                            this.Model.SetValue("FBOMID", dyWork.GetDynamicValue<long>("FBOMID", 0), entryNumber);
                            this.Model.SetValue("FRelationInterId", dyWork.GetDynamicValue<long>("FID", 0), entryNumber);
                            this.Model.SetValue("FRelationEntryId", dyWork.GetDynamicValue<long>("FSaleOrderEntry_FEntryId", 0), entryNumber);
                            this.Model.SetValue("FReserveType", dyWork.GetDynamicValue<string>("FReserveType", null), entryNumber);
                            this.Model.SetValue("FDemandOrgId", dyWork.GetDynamicValue<long>("FSaleOrgId", 0), entryNumber);
                            this.Model.SetValue("FSupplyOrgId", dyWork.GetDynamicValue<long>("FSupplyOrgId", 0), entryNumber);
                            this.Model.SetValue("FAUXPROPID", dyWork.GetDynamicValue<long>("FAuxPropId", 0), entryNumber);
                            this.Model.SetValue("FBillTypeId", dyWork.GetDynamicValue<string>("FBillTypeId", null), entryNumber);
                            entryNumber++;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 选择预测单
        /// </summary>
        /// <param name="scheme"></param>
        private void SelectFO(DynamicObject scheme)
        {
            // Builds the forecast lookup the same way as SelectSO, but the filter starts with
            // FEndDate > @today, so every added clause is prefixed with And. The selected date
            // window is tested on both the forecast's start and end dates.
            StringBuilder sb = new StringBuilder("FEndDate > @today");
            DynamicObjectCollection demandData = scheme.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEDEMAND", null);
            DynamicObjectCollection orgsSetting = scheme.GetDynamicValue<DynamicObjectCollection>("MPSSCHEMEORGS", null);
            DateTime now = TimeServiceHelper.GetSystemDateTime(base.Context);
            // Date part of the server time, bound later as @today; forecasts ending on or before
            // today are left out.
            DateTime today = now.Date;
            if (ListUtils.IsEmpty(orgsSetting))
            {
                // An empty org setting replaces the @today condition with 1=0, so the list is
                // empty.
                sb = new StringBuilder("1=0");
            }
            List<string> availableBillTypes = ListUtils.IsEmpty(demandData) ? new List<string>() : demandData.Where(x => x.GetDynamicValue<string>("FormId_Id", null) == "PLN_FORECAST" && x.GetDynamicValue<bool>("IsSelect", false)).Select(x => x.GetDynamicValue<string>("BillTypeId_Id", null)).ToList();
            if (ListUtils.IsEmpty(availableBillTypes))
            {
                // No allowed forecast bill type replaces everything, the @today condition
                // included, with 1=0; the @today parameter is still added later, although the
                // filter no longer names it.
                sb = new StringBuilder("1=0");
            }
            else
            {
                // Same quote doubling and IN list as the sale-order case, always prefixed with And
                // because sb is never empty here.
                sb.AppendFormat(" And FBillTypeId IN('{0}')", string.Join("','", availableBillTypes.Select(t => (t ?? "").Replace("'", "''"))));
            }
            ListSelBillShowParameter showParam = new ListSelBillShowParameter();
            showParam.FormId = "PLN_FORECAST"; //预测单
            showParam.PageId = Guid.NewGuid().ToString();
            showParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            showParam.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_BD_MATERIALPLAN",
                TableNameAs = "TPLAN",
                FieldName = "FMATERIALID",
                ScourceKey = "FMaterialId"
            });
            showParam.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_BD_MATERIAL",
                TableNameAs = "TM",
                FieldName = "FMATERIALID",
                ScourceKey = "TPLAN.FMATERIALID"
            });
            showParam.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_BD_MATERIALPRODUCE",
                TableNameAs = "TPRD",
                FieldName = "FMATERIALID",
                ScourceKey = "TPLAN.FMATERIALID"
            });
            sb.Append(@" And TPLAN.FPLANNINGSTRATEGY = '0' AND TPLAN.FORDERPOLICY<>'3' AND TPRD.FISMAINPRD='1' AND TM.FDOCUMENTSTATUS='C' AND TM.FFORBIDSTATUS='A'");
            //条件
            bool onlyShowUnCalc = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<bool>(this.Model.GetValue("FIsOnlyShowUnCalcSO"), false);
            // The option read is FIsOnlyShowUnCalcSO, the same field SelectSO reads; here it
            // filters on reserve links whose demand form is the forecast.
            if (onlyShowUnCalc)
            {
                showParam.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    TableName = "SELECT FDEMANDFORMID,FINTDEMANDID,FINTDEMANDENTRYID FROM T_PLN_RESERVELINK WHERE FDEMANDFORMID = 'PLN_FORECAST' GROUP BY FDEMANDFORMID,FINTDEMANDID,FINTDEMANDENTRYID",
                    TableNameAs = "treserve",
                    FieldName = "FINTDEMANDENTRYID",
                    ScourceKey = "FEntity_FEntryId",
                    JoinOption = QueryBuilderParemeter.JoinOption.LEFT
                });
                sb.Append("AND treserve.FINTDEMANDID IS NULL");
            }
            #region 排除已经选择的数据
            DynamicObjectCollection selectBillData = ((DynamicObject)this.Model.DataObject).GetDynamicValue<DynamicObjectCollection>("SelBillData", null);
            {
                // Same exclusion as for sale orders, but it only considers grid rows whose source
                // form is the forecast and matches them on FEntity_FEntryId.
                long[] exsitIds = selectBillData.Where(x => StringUtils.EqualsIgnoreCase(x.GetDynamicValue<string>("RelationFormId_Id", null), "PLN_FORECAST")).Select(x => x.GetDynamicValue<long>("RelationEntryId", 0)).Where(x => x > 0).Distinct().ToArray();
                if (!ListUtils.IsEmpty(exsitIds))
                {
                    if (exsitIds.Length <= 100) //使用in条件
                    {
                        sb.AppendFormat(" AND FEntity_FEntryId not in({0})", string.Join(",", exsitIds));
                    }
                    else //使用超大物料集合过滤
                    {
                        showParam.ExtJoinTables.Add(new ExtJoinTableDescription()
                        {
                            TableName = StringUtils.GetSqlWithCardinality(exsitIds.Length, "@sp_hasIds", 1, true),
                            TableNameAs = "tselect",
                            FieldName = "FID",
                            ScourceKey = "FEntity_FEntryId",
                            JoinOption = QueryBuilderParemeter.JoinOption.LEFT
                        });
                        sb.AppendFormat(" AND tselect.FID IS NULL ");
                        showParam.SqlParams.Add(new Kingdee.BOS.SqlParam("@sp_hasIds", KDDbType.udt_inttable, exsitIds));
                    }
                }
            }
            #endregion
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // Forecasts must also pass the document, cancel and close status codes given; no MRP
            // status columns are checked here.
            sb.Append(" AND FDocumentStatus='C' And FCancelStatus='A' And FCloseStatus='A' ");
            //预测单筛选条件
            sb.Append(" AND ((FStartDate >= @startDate And FStartDate <= @endDate) or (FEndDate >=@startDate1 And FEndDate<=@endDate1)) ");
            string sbStr = sb.ToString();
            showParam.ListFilterParameter.Filter = ObjectUtils.IsNullOrEmptyOrWhiteSpace(showParam.ListFilterParameter.Filter) ? sbStr : " AND " + sbStr;
            showParam.MutilListUseOrgId = string.Join(",", orgsSetting.Select(x => x.GetDynamicValue<long>("DemandOrgId_Id", 0)).ToList());
            showParam.IsLookUp = true;
            //起始和结束时间
            showParam.SqlParams.Add(new Kingdee.BOS.SqlParam("@today", KDDbType.DateTime, today));
            DateTime beginDate = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<DateTime>(this.Model.GetValue("FBeginDate"), default(DateTime));
            DateTime endDate = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<DateTime>(this.Model.GetValue("FEndDate"), default(DateTime));
            showParam.SqlParams.Add(new Kingdee.BOS.SqlParam("@startDate", KDDbType.DateTime, beginDate));
            showParam.SqlParams.Add(new Kingdee.BOS.SqlParam("@endDate", KDDbType.DateTime, endDate));
            // The same begin and end values are bound twice under different names because the
            // filter compares the window with the start date and, separately, with the end date; a
            // forecast matches when either date lies inside it.
            showParam.SqlParams.Add(new Kingdee.BOS.SqlParam("@startDate1", KDDbType.DateTime, beginDate));
            showParam.SqlParams.Add(new Kingdee.BOS.SqlParam("@endDate1", KDDbType.DateTime, endDate));
            this.View.ShowForm(showParam, fr =>
            {
                if (this.View != null && fr != null)
                {
                    ListSelectedRowCollection rows = fr.ReturnData as ListSelectedRowCollection;
                    if (ListUtils.IsEmpty(rows))
                    {
                        return;
                    }
                    // Distinct forecast entry keys from the picked rows, queried through the @sid
                    // id-table join as in SelectSO.
                    long[] sIds = rows.Select(x => IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<long>(x.EntryPrimaryKeyValue, 0)).Distinct().ToArray();
                    QueryBuilderParemeter paramFO = new QueryBuilderParemeter();
                    paramFO.FormId = "PLN_FORECAST";
                    paramFO.SelectItems = SelectorItemInfo.CreateItems("FID", "FEntity_FEntryId", "FEntity_FSeq", "FBillNo", "FMaterialId", "FUnitID", "FStartDate", "FQty", "FPriority", "FReserveType", "FBOMID", "FSupplyOrgId", "FForeOrgId", "FAuxPropId", "FBillTypeId");
                    paramFO.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {

                        FieldName = "FID",
                        ScourceKey = "FEntity_FEntryId",
                        TableName = StringUtils.GetSqlWithCardinality(sIds.Length, "@sid", 1, true),
                        TableNameAs = "ss"
                    });
                    List<SqlParam> paramss = new List<SqlParam>();
                    paramss.Add(new SqlParam("@sid", KDDbType.udt_inttable, sIds));
                    DynamicObjectCollection resultFO = QueryServiceHelper.GetDynamicObjectCollection(base.Context, paramFO, paramss);
                    if (!ListUtils.IsEmpty(resultFO))
                    {
                        // New rows are appended after the existing ones in the same way as in
                        // SelectSO.
                        int entryNumber = this.Model.GetEntryRowCount("FEntity");
                        this.Model.BatchCreateNewEntryRow("FEntity", resultFO.Count);
                        foreach (var dyWork in resultFO)
                        {
                            this.Model.SetValue("FRelationFormId", "PLN_FORECAST", entryNumber);
                            this.Model.SetValue("FRelationBillNo", dyWork.GetDynamicValue<string>("FBillNo", null), entryNumber);
                            this.Model.SetValue("FRelationSeqNo", dyWork.GetDynamicValue<long>("FEntity_FSeq", 0), entryNumber);
                            this.Model.SetValue("FMaterialId", dyWork.GetDynamicValue<long>("FMaterialId", 0), entryNumber);
                            // A forecast row's demand date is taken from its FStartDate, where a
                            // sale-order row uses FDeliveryDate.
                            this.Model.SetValue("FDemandDate", dyWork.GetDynamicValue<DateTime>("FStartDate", default(DateTime)), entryNumber);
                            this.Model.SetValue("FQty", dyWork.GetDynamicValue<decimal>("FQty", new decimal(0)), entryNumber);
                            this.Model.SetValue("FPriority", dyWork.GetDynamicValue<long>("FPriority", 0), entryNumber);
                            this.Model.SetValue("FUnitID", dyWork.GetDynamicValue<long>("FUnitID", 0), entryNumber);
                            this.Model.SetValue("FBOMID", dyWork.GetDynamicValue<long>("FBOMID", 0), entryNumber);
                            this.Model.SetValue("FRelationInterId", dyWork.GetDynamicValue<long>("FID", 0), entryNumber);
                            this.Model.SetValue("FRelationEntryId", dyWork.GetDynamicValue<long>("FEntity_FEntryId", 0), entryNumber);
                            this.Model.SetValue("FReserveType", dyWork.GetDynamicValue<string>("FReserveType", null), entryNumber);
                            // The demand org comes from the forecast org field FForeOrgId, where a
                            // sale-order row uses FSaleOrgId.
                            this.Model.SetValue("FDemandOrgId", dyWork.GetDynamicValue<long>("FForeOrgId", 0), entryNumber);
                            this.Model.SetValue("FSupplyOrgId", dyWork.GetDynamicValue<long>("FSupplyOrgId", 0), entryNumber);
                            this.Model.SetValue("FAUXPROPID", dyWork.GetDynamicValue<long>("FAuxPropId", 0), entryNumber);
                            this.Model.SetValue("FBillTypeId", dyWork.GetDynamicValue<string>("FBillTypeId", null), entryNumber);
                            entryNumber++;
                        }
                    }
                }
            });
        }

        #endregion
        #region 运算、排程逻辑

        /// <summary>
        /// 根据“运算方式”不同，走不同的计算逻辑
        /// </summary>
        public void RunByMode()
        {
            // Refuses to run with an empty selection list, showing a notice and building no
            // compute bill.
            DynamicObjectCollection selectBillData = ((DynamicObject)this.Model.DataObject).GetDynamicValue<DynamicObjectCollection>("SelBillData", null);
            if (ListUtils.IsEmpty(selectBillData))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("选单列表不能为空.", "0151515153521030050480", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            // Style 1 runs at once; style 2 calls BuildSchedule; any other value, null included,
            // does nothing after the selection check.
            string computeStyle = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<string>(this.Model.GetValue("FComputeStyle"), null);
            //如果运算方式为“立即运算”，调用“运行”
            if (computeStyle == "1")
            {
                RunImmediate();
            }
            else if (computeStyle == "2") //如果运算方式为“创建排程”，调用“创建排程”，实际不用
            {
                BuildSchedule();
            }
        }

        /// <summary>
        /// 立即运算
        /// </summary>
        private void RunImmediate()
        {
            // Builds the compute bill from the current grid, which also renews computeID, then
            // hands it to the compute service in an MPSComputeOption.
            DynamicObject computeBill = BuildComputeBill();
            MPSComputeOption option = new MPSComputeOption();
            option.ComputeBillObject = computeBill;
            var result = MPSComputeServiceHelper.RunCompute(base.Context, option);
            if (result.IsSuccess)
            {
                this.View.ShowMessage(ResManager.LoadKDString("运算成功!点击完成按钮可跳转至主计划核准进行操作。", "0151515153521030050482", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                // Status 3 marks success; ShowMateApproveCt opens the approval form only when it
                // finds this value.
                this.Model.SetValue("FComputeStatus", "3");
            }
            else
            {
                this.View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
                // Any failure shows the service's operation result in a batch tips form and sets
                // status 4, which keeps the finish button from opening the approval form.
                this.Model.SetValue("FComputeStatus", "4");
            }
        }

        /// <summary>
        /// 查看备料核准ct
        /// </summary>
        private void ShowMateApproveCt()
        {
            // Without status 3, meaning no successful run in this wizard, the finish button does
            // nothing.
            string computeStatus = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<string>(this.Model.GetValue("FComputeStatus"), "");
            if (computeStatus != "3")
            {
                return;
            }
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            showParam.PageId = Guid.NewGuid().ToString();
            showParam.FormId = "PLN_MaterApproveCt";
            // The approval form opens in the parent view's container when a parent view exists;
            // otherwise no parent page id is set.
            if (!ObjectUtils.IsNullOrEmpty(this.View.ParentFormView))
            {
                showParam.ParentPageId = this.View.ParentFormView.PageId;
            }
            showParam.OpenStyle.ShowType = ShowType.InContainer;
            DynamicObjectCollection selectBillData = ((DynamicObject)this.Model.DataObject).GetDynamicValue<DynamicObjectCollection>("SelBillData", null);
            List<string> salOrderNo = new List<string>();
            List<string> foOrderNo = new List<string>();
            List<long> demandOrgIds = new List<long>();
            if (!ListUtils.IsEmpty(selectBillData))
            {
                // One demand org id per selected row, in grid order with duplicates kept; the bill
                // number lists are split by source form.
                demandOrgIds = selectBillData.Select(x => x.GetDynamicValue<long>("DemandOrgId_Id", 0)).ToList();
                List<DynamicObject> soEntries = selectBillData.Where(x => StringUtils.EqualsIgnoreCase(x.GetDynamicValue<string>("RelationFormId_Id", null), "SAL_SaleOrder")).ToList();
                if (!ListUtils.IsEmpty(soEntries))
                {
                    salOrderNo = soEntries.Select(x => x.GetDynamicValue<string>("RelationBillNo", null)).ToList();
                }
                List<DynamicObject> foEntries = selectBillData.Where(x => StringUtils.EqualsIgnoreCase(x.GetDynamicValue<string>("RelationFormId_Id", null), "PLN_FORECAST")).ToList();
                if (!ListUtils.IsEmpty(foEntries))
                {
                    foOrderNo = foEntries.Select(x => x.GetDynamicValue<string>("RelationBillNo", null)).ToList();
                }
            }
            showParam.Caption = "主计划核准";
            // The flag and the three lists are passed as custom parameters to the approval form,
            // which receives the selection of this run.
            showParam.CustomComplexParams.Add("IsFromMPSCompute", true);
            showParam.CustomComplexParams.Add("salOrderNo", salOrderNo);
            showParam.CustomComplexParams.Add("foOrderNo", foOrderNo);
            showParam.CustomComplexParams.Add("demandOrgIds", demandOrgIds);
            this.View.ShowForm(showParam);
            // The wizard closes right after the approval form is shown, so its state, computeID
            // included, is not reused.
            this.View.Close();
        }

        /// <summary>
        /// 创建排程ct
        /// </summary>
        private void BuildSchedule()
        {
        }

        /// <summary>
        /// 构造运算方案ComputeBill，在服务端保存
        /// </summary>
        /// <returns></returns>
        private DynamicObject BuildComputeBill()
        {
            // Creates an in-memory object of the PLN_MPSCOMPUTEBILL type; this method fills its
            // header and ComputeData rows but does not save it.
            DynamicObject computeBill = null;
            FormMetadata metadata = MetaDataServiceHelper.Load(base.Context, "PLN_MPSCOMPUTEBILL", true) as FormMetadata;
            computeBill = new DynamicObject(metadata.BusinessInfo.GetDynamicObjectType());
            // A new GUID on every call, so each run gets a fresh ComputeID that ShowMPSLog later
            // uses to open the matching bill.
            computeID = Guid.NewGuid().ToString();
            string billNo = IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<string>(this.Model.GetValue("FBillNo"), null);
            IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(computeBill, "BillNo", billNo);
            IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(computeBill, "FFormId", "PLN_MPSCOMPUTEBILL");
            IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(computeBill, "PlanSchemaId_Id", this.Model.DataObject.GetDynamicValue<long>("FSchemaId_Id", 0));
            IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(computeBill, "StartDate", this.Model.GetValue("FBeginDate"));
            IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(computeBill, "EndDate", this.Model.GetValue("FEndDate"));
            IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(computeBill, "ComputeDate", TimeServiceHelper.GetSystemDateTime(base.Context));
            IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(computeBill, "ComputeID", computeID);
            // The primary key is set equal to ComputeID, which is why ShowMPSLog can open the bill
            // by computeID alone.
            IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(computeBill, "Id", computeID); //主键，设为和运算方案id相同
            IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(computeBill, "CreatorId_Id", base.Context.UserId);
            // The header's compute model id is copied, with 1 used when the value is missing.
            IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(computeBill, "MPSComputeModel_Id", this.Model.DataObject.GetDynamicValue<long>("MPSComputeModel_Id", 1));
            DynamicObjectCollection computeCol = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(computeBill, "ComputeData", null);
            DynamicObjectCollection selectBillData = ((DynamicObject)this.Model.DataObject).GetDynamicValue<DynamicObjectCollection>("SelBillData", null);
            // One ComputeData row per grid row, each of the collection's item type and each
            // stamped with the same computeID as the header.
            foreach (var item in selectBillData)
            {
                DynamicObject it = new DynamicObject(computeCol.DynamicCollectionItemPropertyType);
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "RelationFormId_Id", item.GetDynamicValue<string>("RelationFormId_Id", null));
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "RelationBillNo", item.GetDynamicValue<string>("RelationBillNo", null));
                // The relation ids are read as strings here, while the grid rows are filled with
                // long values in SelectSO and SelectFO.
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "RelationInterId", item.GetDynamicValue<string>("RelationInterId", null));
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "RelationEntryId", item.GetDynamicValue<string>("RelationEntryId", null));
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "RelationEntrySeq", item.GetDynamicValue<long>("RelationSeqNo", 0));
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "RelationMaterialId_Id", item.GetDynamicValue<long>("MaterialId_Id", 0));
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "BomId_Id", item.GetDynamicValue<long>("BomId_Id", 0));
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "DemandOrgId_Id", item.GetDynamicValue<long>("DemandOrgId_Id", 0));
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "ComputeId", computeID);
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "AuxPtyId_Id", item.GetDynamicValue<long>("AuxPropID_Id", 0));
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(it, "Priority", item.GetDynamicValue<long>("Priority", 0));
                computeCol.Add(it);
            }
            return computeBill;
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        private void ShowMPSLog()
        {
            // Opens the PLN_MPSCOMPUTEBILL bill in view status, keyed by the last computeID,
            // inside the parent's container when a parent view exists.
            BillShowParameter showParam = new BillShowParameter();
            showParam.FormId = "PLN_MPSCOMPUTEBILL";
            showParam.PageId = Guid.NewGuid().ToString();
            // Before any run in this wizard computeID is null, so the key passed holds no id.
            showParam.PKey = computeID;
            if (!ObjectUtils.IsNullOrEmpty(this.View.ParentFormView))
            {
                showParam.ParentPageId = this.View.ParentFormView.PageId;
            }
            //"详情"
            showParam.Status = OperationStatus.VIEW;
            showParam.OpenStyle.ShowType = ShowType.InContainer;
            this.View.ShowForm(showParam);
        }

        /// <summary>
        /// 获取当前用户有权限的运算方案最后一次运算的方案id
        /// </summary>
        /// <returns></returns>
        private long GetLastSchemeId()
        {
            //通过方案id，运算单中方案所属业务单元和当前用户的主业务组织连接，过滤掉没有权限的；
            QueryBuilderParemeter param = new QueryBuilderParemeter();
            // Queries compute bills for their scheme id, keeping only the newest by FComputeDate
            // through Limit 1 and the descending order.
            param.FormId = "PLN_MPSCOMPUTEBILL";
            param.SelectItems = SelectorItemInfo.CreateItems("FPlanSchemaId");
            param.Limit = 1;
            // Keeps bills whose scheme's use org equals the current organization, bound as
            // @currentOrgId below.
            param.FilterClauseWihtKey = "TSCHE.FUSEORGID=@currentOrgId";
            param.OrderByClauseWihtKey = "FComputeDate desc";
            // Joins the scheme table as TSCHE on the bill's scheme id so the filter above can read
            // its use org.
            param.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_PLN_MPSSCHEME",
                TableNameAs = "TSCHE",
                FieldName = "FID",
                ScourceKey = "FPlanSchemaId"
            });
            List<SqlParam> paramss = new List<SqlParam>();
            // The current organization id from the context is bound as a 64-bit parameter to match
            // the filter's @currentOrgId.
            paramss.Add(new SqlParam("@currentOrgId", KDDbType.Int64, base.Context.CurrentOrganizationInfo.ID));
            QueryServiceHelper.GetQueryObject(base.Context, param);
            DynamicObjectCollection org = QueryServiceHelper.GetDynamicObjectCollection(base.Context, param, paramss);
            if (!ListUtils.IsEmpty(org))
            {
                // Returns the newest matching scheme id, or 0 when the current org has no compute
                // bill; BeforeBindData writes the result into FSchemaId either way.
                return org.First().GetDynamicValue<long>("FPlanSchemaId", 0);
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }
}
