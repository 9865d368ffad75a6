/*
 * Opens a multi-select lookup list of planned orders (PLN_PLANORDER) and turns each chosen order
 * into a new row of the host view's FEntity entry. OnPrepareDynamicFormParameter builds the list
 * filter: GetPlIdFilterString writes a SQL subquery of allowed order FIDs from the plan schema
 * options, organizations, dates and calculation flags, and GetStartDate gives the lower date
 * bound. Orders already listed in _bills are then excluded. OnPrepareSubBusinessInfo limits the
 * lookup to a fixed set of planned-order fields. OnSelCompleted copies the selected orders into
 * entry rows, loads their referenced data and refreshes the grid.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 向导弹窗，BOS类型窗口表单对象
    /// </summary>
    internal class SelPLDemandData : AbstractSelPlanObjPolicy
    {
        /// <summary>
        /// Planned-order metadata, loaded in every constructor; OnPrepareSubBusinessInfo cuts it
        /// down to the lookup's columns.
        /// </summary>
        private FormMetadata _formMetadata;
        private PlanSchemaDataView _psDataView;
        /// <summary>
        /// Read only by GetStartDate.
        /// </summary>
        private global::Kingdee.BOS.Context _ctx;

        /// <summary>
        /// Bills to exclude from the lookup; only entries whose FormID is PLN_PLANORDER are used.
        /// Constructors turn a null argument into an empty list, so the Where in
        /// OnPrepareDynamicFormParameter never sees null.
        /// </summary>
        List<OriBillInfo> _bills = new List<OriBillInfo>();
        /// <summary>
        /// When true, the subquery keeps only materials with planning strategy '0' instead of both
        /// '0' and '1'.
        /// </summary>
        bool _isOnlyMpsMaterial;
        /// <summary>
        /// Set only by the third constructor. When true, orders that appear as a demand in
        /// T_PLN_RESERVELINK are left out.
        /// </summary>
        private bool _isOnlyShowUnCalc;
        /// <summary>
        /// This constructor leaves _ctx null, _bills empty and both flags false, so no bills are
        /// excluded and neither flag restriction applies.
        /// </summary>
        public SelPLDemandData(global::Kingdee.BOS.Core.DynamicForm.IDynamicFormView view, PlanSchemaDataView psDataView)
            : base(view)
        {
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "PLN_PLANORDER", true) as FormMetadata;
            _psDataView = psDataView;
        }
        public SelPLDemandData(global::Kingdee.BOS.Context ctx, global::Kingdee.BOS.Core.DynamicForm.IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, List<OriBillInfo> bills = null)
            : base(view)
        {
            _ctx = ctx;
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "PLN_PLANORDER", true) as FormMetadata;
            _psDataView = psDataView;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            this._bills = bills ?? new List<OriBillInfo>();
        }
        public SelPLDemandData(global::Kingdee.BOS.Context ctx, global::Kingdee.BOS.Core.DynamicForm.IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, bool isOnlyShowUnCalc, List<OriBillInfo> bills = null)
            : base(view)
        {
            _ctx = ctx;
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "PLN_PLANORDER", true) as FormMetadata;
            _psDataView = psDataView;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            this._bills = bills ?? new List<OriBillInfo>();
            this._isOnlyShowUnCalc = isOnlyShowUnCalc;
        }
        /// <summary>
        /// 准备弹窗动态表单的参数，并设置过滤条件
        /// </summary>
        /// <returns>返回动态窗口表单的动态参数，为空表示不弹出动态表单</returns>
        protected override global::Kingdee.BOS.Core.List.ListShowParameter OnPrepareDynamicFormParameter()
        {
            // 获取需要筛选的计划组织(需求组织)
            var dsOptionList = _psDataView.DSOptionList.Where(c => c.IsSelect && (c.FormType == (5).ToString())).Select(c => (object)c).ToList();
            // Organizations come from every plan area option, selected or not, and are matched
            // against the order's supply organization in the subquery.
            var orgs = _psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();

            // 过滤条件
            string filterString = string.Empty;
            ListShowParameter showParam = new ListShowParameter();

            // 过滤计划订单是否被计算、计划方案参数、需求日期等因素

            // 过滤符合条件的计划订单FID
            filterString += string.Format(" FID in ({0}) ", GetPlIdFilterString(dsOptionList, orgs, _isOnlyMpsMaterial, showParam));

            // 过滤上游结果重计算时，未释放的需求单据
            var filterScder = this._bills.Where(c => c.FormID == "PLN_PLANORDER").Select(c => c.InterID).ToList();
            // Example: excluded bills with ids 10, 10 and 12 give the int-table parameter [10,
            // 12], which fn_StrSplit expands for the NOT IN. The clause is added only when at
            // least one id exists.
            if (filterScder.Count > 0)
            {
                filterString += $"AND FID NOT IN (SELECT M.FID FROM TABLE(fn_StrSplit(@HasEntryIds,',',1)) M) ";
                showParam.SqlParams.Add(new SqlParam("@HasEntryIds", KDDbType.udt_inttable, filterScder.Distinct().ToArray()));
            }

            showParam.FormId = "PLN_PLANORDER";
            showParam.ListFilterParameter.Filter = filterString;
            showParam.ListType = 3;    //列表窗口形态
            showParam.IsShowApproved = true;   //显示审核通过的单据数据
            showParam.IsShowUsed = true;      //显示使用过的单据数据
            showParam.MultiSelect = true;     //支持多选
            showParam.IsLookUp = true;        //以查找方式打开

            return showParam;
        }
        /// <summary>
        /// 准备对话框业务对象信息（若返回空则继续使用主窗口业务对象信息）
        /// </summary>
        /// <returns></returns>
        protected override BusinessInfo OnPrepareSubBusinessInfo()
        {
            // The lookup loads only these field keys, so any new field read from the selected rows
            // must also be listed here.
            List<string> fieldKeys = new List<string> { "FID", "FBillNo", "FFORMID", "FDocumentStatus", "FMaterialId", "FSupplyMaterialId", "FFirmStartDate", "FFirmQty", "FUnitId", "FBomId", "FDemandOrgId", "FSupplyOrgId", "FAuxPropId" };
            return _formMetadata.BusinessInfo.GetSubBusinessInfo(fieldKeys);
        }
        /// <summary>
        /// 选择完成处理
        /// </summary>
        /// <param name="dataContext">选择后的数据上下文</param>
        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // A null view or selection changes nothing. An empty selection still reaches the
            // reference load and refresh, but adds no rows.
            if (dataContext.View == null || dataContext.SelDataEntities == null)
            {
                return;
            }
            var entryEntity = dataContext.View.BillBusinessInfo.GetEntryEntity("FEntity");
            var fFormIdField = dataContext.View.BillBusinessInfo.GetField("FRelationFormId");
            var fInterIdField = dataContext.View.BillBusinessInfo.GetField("FRelationInterId");
            var fBillNoField = dataContext.View.BillBusinessInfo.GetField("FRelationBillNo");
            var fMaterialIdField = dataContext.View.BillBusinessInfo.GetField("FMaterialId");
            var fDemandDateField = dataContext.View.BillBusinessInfo.GetField("FDemandDate");
            var fQtyField = dataContext.View.BillBusinessInfo.GetField("FQty");
            var fUnitIDField = dataContext.View.BillBusinessInfo.GetField("FUnitID");
            var fBomIdField = dataContext.View.BillBusinessInfo.GetField("FBomId");
            var fDemandOrgIdField = dataContext.View.BillBusinessInfo.GetField("FDemandOrgId");
            var fSupplyOrgIdField = dataContext.View.BillBusinessInfo.GetField("FSupplyOrgId");

            var selList = dataContext.SelDataEntities;
            // This is the model's own entry collection, so rows appended to it become part of the
            // bill data.
            var entities = dataContext.View.Model.GetEntityDataObject(entryEntity);

            // Rows are added in bill-number order. The cast requires every selected entity to be a
            // PlanOrderBillView, otherwise it throws InvalidCastException.
            var sourceList = selList.OrderBy(o => ((PlanOrderBillView)o).BillNo).ToList();
            // 赋值其他属性
            int index = entities.Count + 1;
            // Sequence numbers continue after the existing rows: with 3 rows already present, the
            // new rows get 4, 5 and so on.
            foreach (var data in sourceList)
            {
                var item = (PlanOrderBillView)data;
                DynamicObject entityRow = new DynamicObject(entryEntity.DynamicObjectType);
                // The sequence is set only when the entry defines a sequence property.
                if (entryEntity.SeqDynamicProperty != null)
                    entryEntity.SeqDynamicProperty.SetValue(entityRow, index);
                // 赋值计划表单标识(与计划对象基础属性交换字段相同)
                entityRow.SetDynamicObjectItemValue(fFormIdField, item.FFormId);
                // 赋值计划对象ID
                entityRow.SetDynamicObjectItemValue(fInterIdField, item.Id);
                // 赋值单据编码
                entityRow.SetDynamicObjectItemValue(fBillNoField, item.BillNo);
                // 赋值计划物料
                entityRow.SetDynamicObjectItemValue(fMaterialIdField, item.SupplyMaterialId_Id);
                // 赋值计划开工日期
                entityRow.SetDynamicObjectItemValue(fDemandDateField, item.FirmStartDate);
                // 赋值计划数量
                entityRow.SetDynamicObjectItemValue(fQtyField, item.FirmQty);
                // 赋值计划单位
                entityRow.SetDynamicObjectItemValue(fUnitIDField, item.UnitID_Id);
                // 赋值BOMID
                entityRow.SetDynamicObjectItemValue(fBomIdField, item.BomId_Id);
                // 赋值需求组织(取供应组织)
                entityRow.SetDynamicObjectItemValue(fDemandOrgIdField, item.SupplyOrgId_Id);
                // 赋值供应组织
                entityRow.SetDynamicObjectItemValue(fSupplyOrgIdField, item.SupplyOrgId_Id);
                // 赋值AUXPROPID
                entityRow["AuxPropID_Id"] = item.AuxPropId_Id;
                // New rows hold only IDs. The reference objects for all entry rows are loaded
                // once, after the loop.
                entities.Add(entityRow);
                index++;
            }

            // 加载分录字段引用数据
            DBServiceHelper.LoadReferenceObject(dataContext.View.Context, entities.ToArray(), entryEntity.DynamicObjectType, false);

            // 刷新分录
            dataContext.View.UpdateView("FEntity");
        }

        /// <summary>
        /// Returns the text of a SELECT of t1.fid, used inside the caller's FID IN (...). It adds
        /// each SQL parameter it refers to onto param.SqlParams.
        /// </summary>
        private string GetPlIdFilterString(List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial, ListShowParameter param)
        {
            DateTime startDate = GetStartDate();
            // startDate is passed as the fallback value when the form gives no FEndDate.
            DateTime endDate = _view.Model.DataObject.GetDynamicObjectItemValue("FEndDate", startDate);
            bool isOnlyNoCalDemandBill = _view.Model.DataObject.GetDynamicObjectItemValue("IsOnlyNoCalDemandBill", false);  // 仅未计算的需求单据

            // Repeats the selection and form-type test on the cast options. The cast throws if the
            // list holds anything other than DSOption.
            var optionList = dsOptionList.Cast<PlanSchemaDataView.DSOption>().Where(c => c.IsSelect && c.FormType == 5.ToString()).Select(c => new
            {
                c.BillTypeId_Id,
                c.CsdNoApprove
            }).ToList();
            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendLine("select t1.fid from t_pln_planorder t1");
            sbSql.AppendLine("inner join t_pln_planorder_B t3 on t3.fid=t1.fid");
            sbSql.AppendLine("inner join t_bd_materialPlan t2 on t1.fmaterialid=t2.fmaterialid");
            sbSql.AppendLine("where t2.FPlanningStrategy IN('0','1') ");

            // Each selected bill type gets its own parameter name. Example: with two options, the
            // first with CsdNoApprove true, this gives "( (FBILLTYPEID=@BillTypeId0 and status in
            // ('0','1','2')) or (FBILLTYPEID=@BillTypeId1 and status in ('1','2')) )".
            if (!ListUtils.IsEmpty(optionList))
            {
                sbSql.AppendLine("and (");
                var isFirst = true;
                int typeIndex = 0;
                foreach (var item in optionList)
                {
                    sbSql.AppendLine(isFirst ? " " : " or ");
                    string paramName = "@BillTypeId" + typeIndex;
                    if (item.CsdNoApprove)
                    {
                        sbSql.AppendFormat(" (t1.FBILLTYPEID={0} and t1.FRELEASESTATUS in ('0','1','2')) ", paramName);
                    }
                    else
                    {
                        sbSql.AppendFormat(" (t1.FBILLTYPEID={0} and  t1.FRELEASESTATUS in ('1','2')) ", paramName);
                    }
                    param.SqlParams.Add(new SqlParam(paramName, KDDbType.String, item.BillTypeId_Id));
                    typeIndex++;
                    isFirst = false;
                }
                sbSql.AppendLine(")");
            }
            else
            {
                // With no selected option, a single release-status equality is used instead of the
                // bill-type OR group.
                sbSql.AppendLine("and t1.FRELEASESTATUS = '' ");
            }
            sbSql.AppendLine(" AND t1.FDOCUMENTSTATUS<>'Z' ");
            sbSql.AppendLine(" AND t1.FRELEASETYPE<>'3' ");  // 过滤外部计划单释放
            // 组织
            if (orgs.Count > 0)
            {
                // AppendFormat has no arguments and adds no newline; the next fragment starts with
                // a space, so the SQL stays separated.
                sbSql.AppendFormat(" AND EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@Orgs,',',1)) Q WHERE Q.FID=t1.FSUPPLYORGID) ");
                param.SqlParams.Add(new SqlParam("@Orgs", KDDbType.udt_inttable, orgs.Distinct().ToArray()));
            }
            else
            {
                // An empty organization list gives the literal condition in (-1) instead of a
                // table parameter.
                sbSql.AppendLine(" AND t1.FSUPPLYORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                sbSql.AppendLine(" AND t2.FPlanningStrategy='0' ");
            }
            // 日期
            sbSql.AppendLine(" AND ( ");
            // The date condition from GetDateFieldFilterString is wrapped in parentheses, so
            // whatever it returns acts as a single AND term.
            sbSql.AppendFormat("   {0}", GetDateFieldFilterString("t1.FFirmStartDate", startDate, endDate));
            sbSql.AppendLine(" ) ");
            if (_isOnlyShowUnCalc)
            {
                // This test and the IsOnlyNoCalDemandBill test below are independent, and both can
                // apply.
                sbSql.AppendLine(" and not exists (select 1 from T_PLN_RESERVELINK re where re.FDEMANDFORMID ='PLN_PLANORDER' and t1.fid=re.FINTDEMANDID ) ");
            }

            if (isOnlyNoCalDemandBill) //仅未计算的需求单据
            {
                sbSql.AppendLine(" AND t3.FISMRPCAL='0' ");//取计算需求单据字段未计算
            }
            return sbSql.ToString();
        }

        private DateTime GetStartDate()
        {
            // Uses _ctx when a constructor set it; the two-argument constructor leaves it null,
            // so the view context is used instead.
            DateTime nowDate = MFGServiceHelper.GetSysDate(_ctx ?? _view.Context);
            // Only the first calc option is read. The list must not be empty, because calcOption
            // is used without a null check.
            var calcOption = _psDataView.CalcOptionList.FirstOrDefault();
            long days = calcOption.CsdWillDays;
            // Example: CsdWillDays 3 with DateUnit "m" (compared case-insensitively) gives today
            // minus 3 months; any other unit gives today minus 3 days. A value of 0 or less keeps
            // the system date. Convert.ToInt32 throws OverflowException above int range.
            if (days > 0)
            {
                if (StringUtils.EqualsIgnoreCase(calcOption.DateUnit, "M"))
                    nowDate = nowDate.AddMonths(-Convert.ToInt32(days));
                else
                    nowDate = nowDate.AddDays(-Convert.ToInt32(days));
            }
            return nowDate;
        }
    }
}
