/*
 * Supplies requirement orders as the source for a plan object wizard. It builds a SQL subquery
 * over T_PLN_REQUIREMENTORDER joined to material planning data, filtered by selected bill types
 * and document status, open status, supply org, planning strategy, a firm finish date window and
 * optional not-yet-calculated flags. OnPrepareDynamicFormParameter turns that subquery into an FID
 * filter for a multi-select lookup list and leaves out bills already collected.
 * GetBillIdByOtherFormCall applies the same subquery to a given id set, and OnSelCompleted turns
 * the chosen orders into new FEntity rows on the wizard view. The plan schema view in _psDataView
 * supplies the bill type options, plan areas and calculation options, while the wizard's data
 * object supplies the end date and the no-calc flag.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.SelPlanObj
{
    /// <summary>需求向供应拉动政策-需求单收集表单单据选择源单</summary>
    [Description("需求向供应拉动政策-需求单收集表单单据选择源单")]
    public class SelRODemandData : AbstractSelPlanObjPolicy
    {
        /// <summary>
        /// Requirement order form metadata, loaded in every constructor; OnPrepareSubBusinessInfo
        /// takes its field subset from it.
        /// </summary>
        private FormMetadata _formMetadata;

        /// <summary>
        /// 影响计划对象收集器相关数据（如单据类型ID、隐藏毕计算单据）
        /// </summary>
        private PlanSchemaDataView _psDataView;

		/// <summary>
		/// Set only by the two longer constructors; while it stays null, GetStartDate uses the
		/// view's context.
		/// </summary>
		private Context _ctx = null;

		/// <summary>
		/// When true, GetRoIdFilterString keeps only planning strategy '0' instead of '0' or '1'.
		/// </summary>
		private bool _isOnlyMpsMaterial = false;
		/// <summary>
		/// Only the six-argument constructor sets this; when true, orders already referenced as
		/// demand in T_PLN_RESERVELINK are left out.
		/// </summary>
		private bool _isOnlyShowUnCalc = false;
		/// <summary>
		/// Bills already collected; the requirement orders among them are excluded from the list.
		/// The longer constructors may replace this empty default with null, which
		/// OnPrepareDynamicFormParameter treats as empty.
		/// </summary>
		private List<OriBillInfo> _bills = new List<OriBillInfo>();

		/// <summary>构造函数</summary>
		/// <param name="view">引用</param>
		/// <param name="psDataView">计划体系基本信息界面</param>
		public SelRODemandData(IDynamicFormView view, PlanSchemaDataView psDataView)
            : base(view)
        {
            this._formMetadata = MetaDataServiceHelper.Load(view.Context, "PLN_REQUIREMENTORDER") as FormMetadata;
            this._psDataView = psDataView;
        }
        /// <summary>
        /// Like the two-argument form, but also keeps a context for the system date lookup, the
        /// MPS-only flag and the collected bills; the uncalculated-only flag stays false.
        /// </summary>
        public SelRODemandData(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView,bool isOnlyMpsMaterial, List<OriBillInfo> bills = null)
            : base(view)
        {
			this._ctx = ctx;
			this._formMetadata = MetaDataServiceHelper.Load(view.Context, "PLN_REQUIREMENTORDER") as FormMetadata;
            this._psDataView = psDataView;
			this._isOnlyMpsMaterial = isOnlyMpsMaterial;
			this._bills = bills;
        }

		/// <summary>
		/// Also sets the uncalculated-only flag, which adds the reserve link exclusion to the
		/// filter.
		/// </summary>
		public SelRODemandData(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial,
		   bool isOnlyShowUnCalc, List<OriBillInfo> bills = null)
			: base(view)
		{
			this._ctx = ctx;
			this._formMetadata = MetaDataServiceHelper.Load(view.Context, "PLN_REQUIREMENTORDER") as FormMetadata;
			this._psDataView = psDataView;
			this._isOnlyMpsMaterial = isOnlyMpsMaterial;
			this._bills = bills;
			this._isOnlyShowUnCalc = isOnlyShowUnCalc;
		}

        /// <summary>获取工业计划单据</summary>
        public override List<OriBillInfo> GetBillIdByOtherFormCall(List<OriBillInfo> bills)
        {
            List<OriBillInfo> list = new List<OriBillInfo>();

            // Null or empty input returns an empty list without querying.
            if (ListUtils.IsEmpty(bills))
            {
                return list;
            }

            // Only selected data source options of form type "6" go on; they are boxed to object
            // because GetRoIdFilterString takes a List<object> and casts each back to DSOption.
            List<Object> dsOptionList = (from c in this._psDataView.DSOptionList where c.IsSelect && c.FormType == "6" select c).Select(c => (Object)c).ToList<Object>();
            // Demand org ids of every plan area; GetOrgFilterString matches these against the
            // order's FSUPPLYORGID column.
            List<long> orgs = (from c in this._psDataView.PlanAreaOptionList select c.DemandOrgId_Id).ToList();
            List<long> supplyOrgs = (from c in this._psDataView.PlanAreaOptionList select c.SupplyOrgId_Id).ToList();

            // The policy subquery is wrapped as FID in (...), so the query keeps only orders the
            // policy rules admit.
            string filterString = string.Format(" FID in ({0}) ", GetRoIdFilterString(dsOptionList, orgs, supplyOrgs, this._isOnlyMpsMaterial));

            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();

            queryBuilderParemeter.FormId = "PLN_REQUIREMENTORDER";

            queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems("FID");

            queryBuilderParemeter.FilterClauseWihtKey = filterString;

            // Joins FID to a split of @spPKValueOne, so only orders whose id was passed in come
            // back; the result is the intersection of the given ids and the ids the subquery
            // admits.
            ExtJoinTableDescription extJoinTable2 = new ExtJoinTableDescription
            {
                TableName = "table(fn_StrSplit(@spPKValueOne,',',1))",
                TableNameAs = "spOne",
                FieldName = "FId",
                ScourceKey = "FID"
            };

            queryBuilderParemeter.ExtJoinTables.Add(extJoinTable2);
            // InterIDs are converted to Int64 and deduplicated, so a repeated bill yields one row;
            // a non-numeric InterID makes Convert.ToInt64 throw.
            queryBuilderParemeter.SqlParams.Add(new SqlParam("@spPKValueOne", KDDbType.udt_inttable, bills.Select(d => Convert.ToInt64(d.InterID)).Distinct().ToArray()));

            var dys = QueryServiceHelper.GetDynamicObjectCollection(_view.Context, queryBuilderParemeter);

            foreach (DynamicObject item in dys)
            {
                // Each hit becomes an OriBillInfo for PLN_REQUIREMENTORDER keyed by its FID string
                // with an empty third argument; passed bills that fail the filter are dropped.
                var trace = new OriBillInfo("PLN_REQUIREMENTORDER", item["FID"].ToString(), "");
                list.Add(trace);
            }

            return list;
        }

        /// <summary>构造选单界面参数</summary>
        protected override ListShowParameter OnPrepareDynamicFormParameter()
        {

            List<Object> dsOptionList = (from c in this._psDataView.DSOptionList where c.IsSelect && c.FormType == "6" select c).Select(c => (Object)c).ToList<Object>();
            List<long> orgs = (from c in this._psDataView.PlanAreaOptionList select c.DemandOrgId_Id).ToList();
			List<long> supplyOrgs = (from c in this._psDataView.PlanAreaOptionList select c.SupplyOrgId_Id).ToList();
			string str = string.Empty;

			ListShowParameter lp = new ListShowParameter();
			// The same policy subquery as GetBillIdByOtherFormCall limits the list, so the user
			// sees only orders those rules admit.
			str += string.Format(" FID in ({0}) ", GetRoIdFilterString(dsOptionList, orgs, supplyOrgs, this._isOnlyMpsMaterial));

			// Only collected bills of the requirement order form count toward the exclusion.
			List<string> ids = (_bills ?? new List<OriBillInfo>()).Where(c => c.FormID == IxbeNo.Core.MFG.MFGFormIdConst.SubSys_PLN.RequirementOrderBill).Select(c => c.InterID).ToList();
			if (ids.Count > 0)
			{
				// Under 50 ids they are inlined as numbers, and an id that fails long.TryParse
				// becomes 0; for example ids "101", "x", "103" give AND FID NOT IN (101,0,103).
				if (ids.Count < 50)
				{
					str += string.Format(" AND FID NOT IN ({0}) ", string.Join(",", ids.Select(x => { long id; return long.TryParse(x, out id) ? id : 0L; })));
				}
				else
				{
					// From 50 ids on, the distinct ids go in as a table-valued parameter read
					// through GetSqlWithCardinality, so the SQL text stays short; the parameter is
					// added to the list parameters so it travels with the filter.
					str += string.Format(" AND FID NOT IN (SELECT M.FID FROM {0} M" +
						  ") ", StringUtils.GetSqlWithCardinality(ids.Distinct().Count(), "@HasEntryIds ", 1));
					lp.SqlParams.Add(new SqlParam("@HasEntryIds", KDDbType.udt_inttable, ids.Distinct().ToArray()));
				}
			}

			lp.FormId = IxbeNo.Core.MFG.MFGFormIdConst.SubSys_PLN.RequirementOrderBill;
			lp.ListFilterParameter.Filter = str;
			lp.ListType = (int)BaseDataShowType.BillList;
            lp.IsShowApproved = true;
            lp.IsShowUsed = true;
            lp.MultiSelect = true;
            lp.IsLookUp = true;

            return lp;
        }

        /// <summary>构造多选界面子业务对象模型</summary>
        /// <returns>多选界面子业务对象模型</returns>
        protected override BusinessInfo OnPrepareSubBusinessInfo()
        {
            // The selection list loads only these fields, and OnSelCompleted maps the selected
            // entities built from them.
            return this._formMetadata.BusinessInfo.GetSubBusinessInfo(
                         new List<string>()
                        {
                            "FID",
                            "FBillNo",
                            "FFORMID",
                            "FDocumentStatus",
                            "FSupplyOrgId",
                            "FSupplyOrganId",
                            "FSupplyMaterialId",
                            "FDemandDate",
                            "FFirmFinishDate",
                            "FFirmQty",
                            "FUnitId",
                            "FBomId",
                            "FDemandOrgId",
                            "FPriority",
                            "FAuxPropId"
                        });
        }

        /// <summary>选单结果</summary>
        /// <param name="dataContext">多选结果上下文</param>
        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // With no view or no selection, nothing is added.
            if (dataContext.View == null || dataContext.SelDataEntities == null)
            {
                return;
            }

            EntryEntity entryEntity = dataContext.View.BillBusinessInfo.GetEntryEntity("FEntity");

            Field fieldRelationFormId = dataContext.View.BillBusinessInfo.GetField("FRelationFormId");  // 源单类型标识
            Field fieldRelationItemId = dataContext.View.BillBusinessInfo.GetField("FRelationInterId");  // 源单内码
            Field fieldRelationBillNo = dataContext.View.BillBusinessInfo.GetField("FRelationBillNo");   // 源单编码
            Field fieldMaterial = dataContext.View.BillBusinessInfo.GetField("FMaterialId");             // 物料（用户收集计划对象的产品）
            Field fieldDemandDate = dataContext.View.BillBusinessInfo.GetField("FDemandDate");           // 需求日期
            Field fieldQty = dataContext.View.BillBusinessInfo.GetField("FQty");                         // 需求数量
            Field fieldUnit = dataContext.View.BillBusinessInfo.GetField("FUnitID");                     // 单位
            Field fieldBom = dataContext.View.BillBusinessInfo.GetField("FBomId");                       // 产品BOM
            Field fieldDemandOrg = dataContext.View.BillBusinessInfo.GetField("FDemandOrgId");           // 需求组织
            Field fieldSupplyOrg = dataContext.View.BillBusinessInfo.GetField("FSupplyOrgId");           // 供应组织
            Field fieldPriority = dataContext.View.BillBusinessInfo.GetField("FPriority");               // 优先级

            //---------------单据体数据--------------
            DynamicObjectCollection dyFeneDynamicObjectCollection = dataContext.View.Model.GetEntityDataObject(entryEntity);

            // Selected orders are sorted by bill number as strings, so "RO010" comes before "RO2".
            List<DynamicObject> dataObjs = dataContext.SelDataEntities.OrderBy(o => ((RequirementOrderBillView)o).BillNo).ToList();

            // Numbering continues after existing rows: with 4 rows already in FEntity, the first
            // new row gets 5.
            int seq = dyFeneDynamicObjectCollection.Count + 1;
            foreach (DynamicObject dataObj in dataObjs)
            {
                RequirementOrderBillView roView = (RequirementOrderBillView)dataObj;

                var row = new DynamicObject(entryEntity.DynamicObjectType);

                // Seq is written only when the entry defines a sequence property.
                if (entryEntity.SeqDynamicProperty != null)
                {
                    entryEntity.SeqDynamicProperty.SetValue(row, seq);//--序号
                }

                row.SetDynamicObjectItemValue(fieldRelationFormId, roView.FFormId);
                row.SetDynamicObjectItemValue(fieldRelationItemId, roView.Id);
                row.SetDynamicObjectItemValue(fieldRelationBillNo, roView.BillNo);
                // Material comes from the order's supply material, demand date from its firm
                // finish date and quantity from its firm quantity.
                row.SetDynamicObjectItemValue(fieldMaterial, roView.SupplyMaterialId_Id);
                row.SetDynamicObjectItemValue(fieldDemandDate, roView.FirmFinishDate);
                row.SetDynamicObjectItemValue(fieldQty, roView.FirmQty);
                row.SetDynamicObjectItemValue(fieldUnit, roView.UnitID_Id);
                row.SetDynamicObjectItemValue(fieldBom, roView.BomId_Id);
                // The demand org column takes the order's SupplyOrgId_Id.
                row.SetDynamicObjectItemValue(fieldDemandOrg, roView.SupplyOrgId_Id);
                // Reads SupplyOrganId_Id by property name with default 0; a zero result falls back
                // to SupplyOrgId_Id.
                var supplyOrgId = dataObj.GetDynamicValue("SupplyOrganId_Id", 0L);
                if (supplyOrgId == 0)
                {
                    supplyOrgId = roView.SupplyOrgId_Id;
                }

                row.SetDynamicObjectItemValue(fieldSupplyOrg, supplyOrgId); //计划需求单没有SupplyOrgId，取物料组织FSupplyOrganId
                row.SetDynamicObjectItemValue(fieldPriority, roView.Priority);

				// The auxiliary property is set by its property name rather than through a Field.
				row["AuxPropID_Id"] = roView.AuxPropId_Id;//辅助属性

                dyFeneDynamicObjectCollection.Add(row);

                seq++;
            }
            // Loads referenced base data for the whole entry collection, existing rows included,
            // so the id-only values set above gain their referenced objects before the grid is
            // refreshed.
            DBServiceHelper.LoadReferenceObject(dataContext.View.Context, dyFeneDynamicObjectCollection.ToArray(), entryEntity.DynamicObjectType, false);

            dataContext.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 获取需求单过滤字符
        /// </summary>
        /// <param name="dsOptionList">选择的单据类型</param>
        /// <param name="orgs">需求组织</param>
        /// <param name="supplyOrgs">供应组织</param>
        /// <param name="isOnlyMpsMaterial">只计算MPS物料</param>
        /// <returns>需求单过滤字符</returns>
        public virtual string GetRoIdFilterString(List<object> dsOptionList, List<long> orgs, List<long> supplyOrgs, bool isOnlyMpsMaterial)
        {
            // The window runs from GetStartDate to the wizard's FEndDate; when FEndDate has no
            // value the start date is used for both ends.
            DateTime dtStartDate = this.GetStartDate();
            DateTime dtEndDate = _view.Model.DataObject.GetDynamicObjectItemValue("FEndDate", dtStartDate);

            // The wizard's IsOnlyNoCalDemandBill flag (default false) adds FISMRPCAL='0' below.
            bool isOnlyNoCalcBill = _view.Model.DataObject.GetDynamicObjectItemValue("IsOnlyNoCalDemandBill", false);

            // Filters the options again, keeping each option's bill type id and its CsdNoApprove
            // flag.
            var billTypeId = (from c in dsOptionList where ((IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.DSOption)c).IsSelect && ((IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.DSOption)c).FormType == "6" select new { BillTypeId_Id = ((IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.DSOption)c).BillTypeId_Id, CsdNoApprove = ((IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.DSOption)c).CsdNoApprove }).ToList();//单据类型分组

            StringBuilder sbWhere = new StringBuilder();
            // Returns order ids; the inner join keeps only orders whose supply material has a row
            // in t_bd_materialPlan.
            sbWhere.AppendLine("select t1.fid from T_PLN_REQUIREMENTORDER t1");
            //根据物料特征，过滤自制、自制和委外可用 计划策略为1，0
            sbWhere.AppendLine("inner join t_bd_materialPlan t2 on t1.FSupplyMaterialId=t2.fmaterialid");
            sbWhere.AppendLine("where t2.FPlanningStrategy IN('0','1') ");

            if (billTypeId != null && billTypeId.ToList().Count > 0)
            {
                sbWhere.AppendLine("and (");
                Boolean isFirst = true;
                foreach (var item in billTypeId)
                {
                    // Each option adds one parenthesised term joined by "or", so two options give
                    // and ( (A) or (B) ).
                    sbWhere.AppendLine(isFirst ? " " : " or ");

                    // With CsdNoApprove, an order of that bill type counts unless its status is
                    // 'Z'; otherwise only status 'C' counts. Single quotes in the id are doubled
                    // before embedding.
                    if (item.CsdNoApprove)
                    {
                        sbWhere.AppendFormat(" (t1.FBILLTYPEID='{0}' AND t1.FDOCUMENTSTATUS<>'Z') ", Convert.ToString(item.BillTypeId_Id).Replace("'", "''"));
                    }
                    else
                    {
                        sbWhere.AppendFormat(" (t1.FBILLTYPEID='{0}' and t1.FDOCUMENTSTATUS='C') ", Convert.ToString(item.BillTypeId_Id).Replace("'", "''"));
                    }
                    isFirst = false;
                }
                sbWhere.AppendLine(")");
            }
            else
            {
                // With no selected option the condition is always false, so the subquery returns
                // no ids.
                sbWhere.AppendLine("and 0=1 ");
            }
            //除未关闭⑤
            sbWhere.AppendLine(" AND  FISCLOSED='A' ");

            // Adds the supply org range clause built from the plan areas' demand orgs.
            sbWhere.AppendLine(this.GetOrgFilterString(orgs, supplyOrgs));

            //只计算MPS标示
            if (isOnlyMpsMaterial)
            {
                // Narrows the strategy condition above to '0' only.
                sbWhere.AppendLine(" AND t2.FPlanningStrategy='0' ");
            }

            sbWhere.AppendLine(" AND ( ");
            // The date condition on the firm finish date is wrapped in its own parentheses, so it
            // joins the rest with AND as one term.
            sbWhere.AppendFormat("   {0}", this.GetDateFieldFilterString("t1.FFirmFinishDate", dtStartDate, dtEndDate));

            sbWhere.AppendLine(" ) ");

			//只计算未计算单据标示
			if (this._isOnlyShowUnCalc)
			{
				// Drops any order that already appears as a demand in a reserve link.
				sbWhere.AppendLine(" and not exists (select 1 from T_PLN_RESERVELINK re where re.FDEMANDFORMID ='PLN_REQUIREMENTORDER' and t1.fid=re.FINTDEMANDID ) ");
			}
			
			if (isOnlyNoCalcBill)
            {
                sbWhere.AppendLine(" AND t1.FISMRPCAL='0' ");
            }

            return sbWhere.ToString();
        }

        /// <summary>获取计划组织范围的过滤</summary>
        public virtual string GetOrgFilterString(List<long> orgs, List<long> supplyOrgs)
        {
            StringBuilder sbWhere = new StringBuilder();
            // Orders are kept only when FSUPPLYORGID is in orgs; an empty list yields in (-1),
            // which matches only an org id of -1.
            if (orgs.Count > 0)
            {
                sbWhere.AppendFormat(" AND t1.FSUPPLYORGID in ({0}) ", string.Join(",", orgs));
            }
            else
            {
                sbWhere.AppendLine(" AND t1.FSUPPLYORGID in (-1) ");
            }
            return sbWhere.ToString();
        }

        /// <summary>取策略计划单计划开始日期
        /// 策略计划单计划开始日期=策略计划单计划结束日期-将来时段
        /// (将来时段取自计划体系SCP_CalcOption.FWillDays)
        /// </summary>
        private DateTime GetStartDate()
        {
            // This uses _ctx, which only the longer constructors set; with the two-argument
            // constructor the view's context is used instead.
            DateTime now = MFGServiceHelper.GetSysDate(this._ctx ?? this._view.Context);

            // Uses the first calculation option of the plan schema.
            IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.CalcOption calcOption = this._psDataView.CalcOptionList.FirstOrDefault();

            // CsdWillDays periods are subtracted from the system date, in months when DateUnit is
            // "M" (in any case) and in days otherwise; zero or negative leaves the date unchanged.
            // For example, 3 with unit "D" moves the start back three days, and AddMonths clamps
            // the day, so day 31 minus one month into a 30-day month lands on day 30.
            Int64 dayOffset = calcOption.CsdWillDays;
            if (dayOffset > 0)
            {
                if (calcOption.DateUnit.EqualsIgnoreCase("M"))
                {
                    now = now.AddMonths(-Convert.ToInt32(dayOffset));
                }
                else
                {
                    now = now.AddDays(-Convert.ToInt32(dayOffset));
                }
            }

            return now;
        }

    }
}
