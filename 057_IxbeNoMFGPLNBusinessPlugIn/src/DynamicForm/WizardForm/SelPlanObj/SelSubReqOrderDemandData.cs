/*
 * Provides the planning wizard's policy for picking subcontract requisition entries as demand
 * sources. OnPrepareDynamicFormParameter opens a multi-select lookup list of SUB_SUBREQORDER whose
 * entry ids come from the subquery built by GetSubReqentryIdFilterString, minus entries already
 * held in the bills list. GetBillIdByOtherFormCall applies the same eligibility subquery to entry
 * ids handed in by another form and returns the ones that pass. OnSelCompleted copies each valid
 * selected entry into the host view's FEntity grid. The subquery's date window starts at
 * GetStartDate's result and ends at the view's FEndDate, so the plan schema view and the host
 * model must be filled before any of these run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;


namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.SelPlanObj
{

    /// <summary>
    /// 选择计划对象-选择委外申请需求
    /// </summary>
    internal class SelSubReqOrderDemandData : AbstractSelPlanObjPolicy
    {
        /// <summary>
        /// 元数据信息
        /// </summary>
        private FormMetadata _formMetadata;
        /// <summary>
        /// _psDataView
        /// </summary>
        private PlanSchemaDataView _psDataView;

        /// <summary>
        /// _ctx
        /// </summary>
        private Context _ctx;
        
        /// <summary>
        /// 仅MPS物料
        /// </summary>
        private bool _isOnlyMpsMaterial = false;

        /// <summary>
        /// 过滤委外需求单行-没有参与计算的数据
        /// </summary>
        private bool _isOnlyShowUnCalc = false;


        /// <summary>
        /// bills
        /// </summary>
        private List<OriBillInfo> _bills = new List<OriBillInfo>();

        /// <summary>
        /// 选择对象数据定义
        /// </summary>
        /// <param name="view"></param>
        /// <param name="psDataView"></param>
        public SelSubReqOrderDemandData(IDynamicFormView view, PlanSchemaDataView psDataView) : base(view)
        {
            // This constructor leaves _ctx null, so GetStartDate falls back to the view context;
            // _bills keeps its empty list and both filter flags stay false.
            this._formMetadata = MetaDataServiceHelper.Load(view.Context, "SUB_SUBREQORDER") as FormMetadata;
            this._psDataView = psDataView;
        }

        /// <summary>
        /// 选择对象数据定义
        /// </summary>
        /// <param name="view"></param>
        /// <param name="psDataView"></param>
        public SelSubReqOrderDemandData(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, List<OriBillInfo> bills = null) : base(view)
        {
            // Passing null for bills replaces the default empty list with null;
            // OnPrepareDynamicFormParameter guards for that with a null-coalescing fallback.
            this._ctx = ctx;
            this._formMetadata = MetaDataServiceHelper.Load(view.Context, "SUB_SUBREQORDER") as FormMetadata;
            this._psDataView = psDataView;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            _bills = bills;
        }


        /// <summary>
        /// 选择对象数据定义
        /// </summary>
        /// <param name="view"></param>
        /// <param name="psDataView"></param>
        public SelSubReqOrderDemandData(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, bool isOnlyShowUnCalc, List<OriBillInfo> bills = null) : base(view)
        {
            // Same as the previous overload, plus the flag that makes the subquery skip entries
            // that already have reservation link rows.
            this._ctx = ctx;
            this._formMetadata = MetaDataServiceHelper.Load(view.Context, "SUB_SUBREQORDER") as FormMetadata;
            this._psDataView = psDataView;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            _bills = bills;
            this._isOnlyShowUnCalc = isOnlyShowUnCalc;
        }

        /// <summary>
        /// 准备对象关联页面参数
        /// </summary>
        /// <returns></returns>
        protected override ListShowParameter OnPrepareDynamicFormParameter()
        {
            // Keeps only the selected demand-source options whose form type is the subcontract
            // requisition enum value; they are boxed to object because the subquery builder takes
            // a List<object> and casts them back.
            var dsOptionList = _psDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSUBREQ).ToString()).Select(c => (object)c).ToList();
            // Every plan area's demand org id is collected; an empty list makes the subquery
            // filter on org id -1 instead.
            var orgs = _psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();
            string filterString = string.Empty;
            var listArgs = new ListShowParameter();
            // The whole eligibility query is inlined as a SQL subquery, so the list shows only
            // entries whose FEntryId it returns.
            filterString += $" {"FTreeEntity"}_FEntryId in ({GetSubReqentryIdFilterString(dsOptionList, orgs, _isOnlyMpsMaterial)}) ";
            // Entries already chosen earlier for this form are excluded so they cannot be picked
            // twice; a null _bills counts as no prior choices.
            var entryIds = (_bills ?? new List<OriBillInfo>()).Where(c => c.FormID == "SUB_SUBREQORDER").Select(c => c.EntryID).ToList();
            if (entryIds.Count > 0)
            {
                // Below 50 ids the exclusion is a literal NOT IN list, e.g. 10 ids give "NOT IN
                // (1,2,...)"; at 50 or more the ids go in a table-valued parameter to keep the SQL
                // text short.
                if (entryIds.Count < 50)
                {
                    filterString += $" AND {"FTreeEntity"}_FEntryId NOT IN ({string.Join(",", entryIds)}) ";
                }
                else
                {
                    // The cardinality helper produces a table expression over @HasEntryIds; the
                    // ids are de-duplicated here and in the parameter so the row estimate matches
                    // the values bound.
                    filterString += $" AND NOT EXISTS(SELECT 1 FROM {StringUtils.GetSqlWithCardinality(entryIds.Distinct().Count(), "@HasEntryIds", 1, true)} M WHERE {"FTreeEntity"}_FEntryId = M.FID) ";
                    listArgs.SqlParams.Add(new SqlParam("@HasEntryIds", KDDbType.udt_inttable, entryIds.Distinct().ToArray()));
                }

            }
            listArgs.FormId = "SUB_SUBREQORDER";
            listArgs.ListFilterParameter.Filter = filterString;
            // ListType 3, lookup mode and multi-select are passed to the list form as they are;
            // IsShowUsed is turned on as well.
            listArgs.ListType = 3;
            listArgs.IsShowUsed = true;
            listArgs.MultiSelect = true;
            listArgs.IsLookUp = true;
            return listArgs;
        }
        /// <summary>
        /// 生产来源参数
        /// </summary>
        /// <param name="bills"></param>
        /// <returns></returns>
        public override List<OriBillInfo> GetBillIdByOtherFormCall(List<OriBillInfo> bills)
        {
            List<OriBillInfo> retBills = new List<OriBillInfo>();
            // Null or empty input returns an empty list without building or running a query.
            if (ListUtils.IsEmpty(bills))
            {
                return retBills;
            }
            var entry = $"{"FTreeEntity"}_{"FEntryId"}";
            // Same source-option and org filtering as the lookup list, so an entry passes here
            // only if it could also have been picked in the list.
            var dsOptionList = _psDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSUBREQ).ToString()).Select(c => (object)c).ToList();
            var orgs = _psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();
            var filterClauseWihtKey = $" {entry} in ({GetSubReqentryIdFilterString(dsOptionList, orgs, _isOnlyMpsMaterial)})  ";
            QueryBuilderParemeter queryBuilder = new QueryBuilderParemeter
            {
                FormId = "SUB_SUBREQORDER",
                SelectItems = SelectorItemInfo.CreateItems("FID", entry)
            };
            queryBuilder.FilterClauseWihtKey = filterClauseWihtKey;
            // The extra join matches each entry id against the id set bound to @spPKValueOne, so
            // the result is the overlap of the incoming entries and the eligible ones.
            ExtJoinTableDescription extJoinTable1 = new ExtJoinTableDescription
            {
                TableName = "table(fn_StrSplit(@spPKValueOne,',',1))",
                TableNameAs = "spOne",
                FieldName = "FId",
                ScourceKey = entry
            };
            queryBuilder.ExtJoinTables.Add(extJoinTable1);
            // Convert.ToInt64 throws on an EntryID that is not numeric; duplicates are removed
            // before binding.
            queryBuilder.SqlParams.Add(new SqlParam("@spPKValueOne", KDDbType.udt_inttable, bills.Select(d => Convert.ToInt64(d.EntryID)).Distinct().ToArray()));
            var result = QueryServiceHelper.GetDynamicObjectCollection(_view.Context, queryBuilder, null);
            OriBillInfo oriBill;
            foreach (var dataEntity in result)
            {
                // Each result row becomes one OriBillInfo carrying the header FID and the entry
                // id, both as strings.
                oriBill = new OriBillInfo("SUB_SUBREQORDER", dataEntity["FID"].ToString(), dataEntity["FTreeEntity_FEntryId"].ToString());
                retBills.Add(oriBill);
            }
            return retBills;
        }


        /// <summary>
        /// 准备子业务对象对应的单据头业务对象
        /// </summary>
        /// <returns></returns>
        protected override BusinessInfo OnPrepareSubBusinessInfo()
        {
            // Only these fields are loaded for the selected requisitions; OnSelCompleted reads
            // their values (BillNo, FFormId, SubOrgId_Id, TreeEntity rows and so on), so a field
            // used there must also be listed here.
            return this._formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>
            {
                "FID",
                "FBillNo",
                "FFORMID",
                "FBillType",
                "FDocumentStatus",
                "FEntryId",
                "FSeq",
                "FSubOrgId",
                "FMaterialId",
                "FPlanStartDate",
                "FBaseYieldQty",
                "FBaseUnitId",
                "FBomId",
                "FSubOrgId",
                "FPriority",
                "FAuxPropID"
            });
        }
        /// <summary>
        /// 选择完成处理
        /// </summary>
        /// <param name="dataContext"></param>
        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // Nothing is added when there is no host view or no selection.
            if (dataContext.View == null
                || dataContext.SelDataEntities == null)
            {
                return;
            }

            // FEntity and the fields fetched below belong to the host wizard's bill, not the
            // requisition; each selected entry is mapped onto one new row of FEntity.
            var entry = dataContext.View.BillBusinessInfo.GetEntryEntity("FEntity");
            var FRelationFormId = dataContext.View.BillBusinessInfo.GetField("FRelationFormId");
            var FRelationInterId = dataContext.View.BillBusinessInfo.GetField("FRelationInterId");
            var FRelationBillNo = dataContext.View.BillBusinessInfo.GetField("FRelationBillNo");
            var FRelationEntryId = dataContext.View.BillBusinessInfo.GetField("FRelationEntryId");
            var FRelationSeqNo = dataContext.View.BillBusinessInfo.GetField("FRelationSeqNo");
            var FMaterialId = dataContext.View.BillBusinessInfo.GetField("FMaterialId");

            var FDemandDate = dataContext.View.BillBusinessInfo.GetField("FDemandDate");
            var FQty = dataContext.View.BillBusinessInfo.GetField("FQty");
            var FUnitID = dataContext.View.BillBusinessInfo.GetField("FUnitID");
            var FBomId = dataContext.View.BillBusinessInfo.GetField("FBomId");

            var FDemandOrgId = dataContext.View.BillBusinessInfo.GetField("FDemandOrgId");
            var FSupplyOrgId = dataContext.View.BillBusinessInfo.GetField("FSupplyOrgId");
            var FPriority = dataContext.View.BillBusinessInfo.GetField("FPriority");

            var entityData = dataContext.View.Model.GetEntityDataObject(entry);

            // Headers are sorted by bill number so rows from the same bill stay together in
            // bill-number order.
            var addEntityData = dataContext.SelDataEntities.OrderBy(o => o.GetDynamicValue<string>("BillNo")).ToList();
            //行号
            int seq = entityData.Count + 1;
            foreach (var data in addEntityData)
            {
                var entityObjs = data.GetDynamicObjectItemValue<DynamicObjectCollection>("TreeEntity", null);

                foreach (var row in entityObjs)
                {
                    // Only entries that the selection context accepts for this header id and entry
                    // id are copied; other rows of the same bill are skipped.
                    if (dataContext.IsValidRow(data["Id"].ToString(), row["Id"].ToString()))
                    {
                        var newRow = new DynamicObject(entry.DynamicObjectType);
                        //自增行号
                        if (entry.SeqDynamicProperty != null)
                        {
                            entry.SeqDynamicProperty.SetValue(newRow, seq);
                        }
                        //计算需求单单据类型
                        newRow.SetDynamicObjectItemValue(FRelationFormId, data["FFormId"]);
                        //计算需求单内码
                        newRow.SetDynamicObjectItemValue(FRelationInterId, data["Id"]);
                        //计算需求单编号
                        newRow.SetDynamicObjectItemValue(FRelationBillNo, data["BillNo"]);
                        //计算组织
                        newRow.SetDynamicObjectItemValue(FDemandOrgId, data["SubOrgId_Id"]);
                        // Demand org and supply org both take the requisition's header org.
                        newRow.SetDynamicObjectItemValue(FSupplyOrgId, data["SubOrgId_Id"]);

                        //计算需求单行内码
                        newRow.SetDynamicObjectItemValue(FRelationEntryId, row["Id"]);
                        //计算需求单行号
                        newRow.SetDynamicObjectItemValue(FRelationSeqNo, row["Seq"]);
                        //物料内码
                        newRow.SetDynamicObjectItemValue(FMaterialId, row["MaterialId_Id"]);
                        //需求日期
                        newRow.SetDynamicObjectItemValue(FDemandDate, row["PlanStartDate"]);
                        //需求数量
                        newRow.SetDynamicObjectItemValue(FQty, row["BaseYieldQty"]);
                        //单位
                        newRow.SetDynamicObjectItemValue(FUnitID, row["BaseUnitId_Id"]);
                        //优先级
                        newRow.SetDynamicObjectItemValue(FPriority, row["Priority"]);
                        //BOMID
                        newRow.SetDynamicObjectItemValue(FBomId, row["BomId_Id"]);
                        //辅助属性
                        newRow["AuxPropID_Id"] = row["AuxPropID_Id"];

                        entityData.Add(newRow);
                        seq++;
                    }
                }
            }
            // New rows hold only ids, so referenced objects such as material and unit are loaded
            // for all grid rows before the grid is refreshed.
            DBServiceHelper.LoadReferenceObject(dataContext.View.Context, entityData.ToArray(), entry.DynamicObjectType, false);

            // Refreshes the FEntity grid so the appended rows appear.
            dataContext.View.UpdateView("FEntity");

        }

        /// <summary>
        /// 获取委外需求单id
        /// </summary>
        /// <param name="dsOptionList"></param>
        /// <param name="orgs"></param>
        /// <returns></returns>
        private string GetSubReqentryIdFilterString(List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial)
        {
            // The window's start is the system date moved back by the plan's lead period; the end
            // falls back to that same start when FEndDate has no value.
            var startDate = GetStartDate();
            var endDate = this._view.Model.DataObject.GetDynamicObjectItemValue<DateTime>("FEndDate", startDate);
            // This flag is read from the host model's data object, separately from
            // _isOnlyShowUnCalc set by the constructor.
            var IsOnlyNoCalDemandBill = this._view.Model.DataObject.GetDynamicObjectItemValue<bool>("IsOnlyNoCalDemandBill", false);
            // The filter is applied again here, so options passed in that were not selected or not
            // of the requisition type are dropped.
            var cSDOptions = dsOptionList.Where(c => ((PlanSchemaDataView.DSOption)c).IsSelect && ((PlanSchemaDataView.DSOption)c).FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSUBREQ).ToString()).Select(c => new { BillTypeId_Id = ((PlanSchemaDataView.DSOption)c).BillTypeId_Id, CsdNoApprove = ((PlanSchemaDataView.DSOption)c).CsdNoApprove }).ToList();
            StringBuilder sb = new StringBuilder();
            // The SQL returns entry ids only, because callers wrap it in an "in (...)" clause; its
            // joins require each entry to have a row in the _A table and a material plan row.
            sb.AppendLine("select t1.fentryid from T_SUB_REQORDER reqOrder");
            sb.AppendLine("inner join T_SUB_REQORDERENTRY t1 on reqOrder.fid=t1.fid");
            sb.AppendLine("inner join T_SUB_REQORDERENTRY_A t3 on t3.FENTRYID=t1.FENTRYID");
            sb.AppendLine("inner join t_bd_materialPlan t2 on t1.FMATERIALID=t2.fmaterialid");
            // Only planning strategies '0' and '1' pass; the only-MPS flag narrows this to '0'
            // further down.
            sb.AppendLine("where t2.FPlanningStrategy IN('0','1') ");

            // Each selected bill type adds an OR term inside one bracket, e.g. two types give "(
            // FBILLTYPE='a' or FBILLTYPE='b' )"; quotes are doubled so an id can't end the
            // literal.
            if (cSDOptions != null && cSDOptions.ToList().Count > 0)
            {
                sb.AppendLine("and (");
                var isFirst = true;
                foreach (var item in cSDOptions)
                {
                    sb.AppendLine(isFirst ? " " : " or ");
                    sb.AppendFormat(" reqOrder.FBILLTYPE='{0}' ", item.BillTypeId_Id.ToString().Replace("'", "''"));
                    isFirst = false;
                }
                sb.AppendLine(")");
            }
            else
            {
                // With no qualifying bill type the condition can never be true, so the subquery
                // returns no rows and the list comes up empty.
                sb.AppendLine("and 0=1 ");
            }
            sb.AppendLine(" AND  reqOrder.FCANCELSTATUS='A' ");
            // Both bounds are exclusive, so only line statuses strictly between 1 and 6 pass.
            sb.AppendFormat(" AND t1.fstatus > '{0}' and t1.fstatus<'{1}' \r\n", 1, 6);
            if (orgs.Count > 0)
            {
                // Org ids are numeric and joined straight into the SQL text.
                sb.AppendFormat(" AND reqOrder.FSUBORGID in ({0}) ", string.Join(",", orgs));
            }
            else
            {
                sb.AppendLine(" AND reqOrder.FSUBORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                sb.AppendLine(" AND t2.FPlanningStrategy='0' ");
            }
            sb.AppendLine(" AND ( ");
            // The date clause comes from GetDateFieldFilterString applied to the plan start date
            // with the computed start and end; the parentheses around it keep any OR it contains
            // from mixing with the ANDs around it.
            sb.AppendFormat("   {0}", GetDateFieldFilterString("t1.FPLANSTARTDATE", startDate, endDate));
            sb.AppendLine(" ) ");
            if (_isOnlyShowUnCalc)
            {
                // An entry that already has any row in T_PLN_RESERVELINK under the requisition
                // form id is treated as already calculated and left out.
                sb.AppendLine(" and  not exists (select 1 from   T_PLN_RESERVELINK re where re.FPARENTFORMID ='SUB_SUBREQORDER' and t1.FENTRYID=re.FINTPARENTENTRYID ) ");
            }
            if (IsOnlyNoCalDemandBill)
            {
                // Restricts to entries whose MRP-calculated marker in the _A table is '0'.
                sb.AppendLine(" AND t3.FISMRPCAL='0' ");
            }

            return sb.ToString();
        }
        /// <summary>
        /// 取开始时间
        /// </summary>
        /// <returns></returns>
        private DateTime GetStartDate()
        {
            // The stored context is used when it is set; otherwise the view's context supplies the
            // system date.
            var startDate = MFGServiceHelper.GetSysDate(this._ctx ?? this._view.Context);
            // Only the first calculation option counts.
            var calcOption = _psDataView.CalcOptionList.FirstOrDefault();
            var days = calcOption.CsdWillDays;
            // Zero or negative days leave the start at the system date; for example 3 with unit
            // "M" moves it back three months and 3 with any other unit moves it back three days.
            if (days > 0)
            {
                //表示按月计算

                if (StringUtils.EqualsIgnoreCase(calcOption.DateUnit, "M"))
                {
                    // The unit is compared without regard to case, so "m" also counts as months.
                    startDate = startDate.AddMonths(-Convert.ToInt32(days));
                }
                else
                {
                    startDate = startDate.AddDays(-Convert.ToInt32(days));
                }
            }

            return startDate;
        }

    }

}
