/*
 * Lets a planning wizard pick production order (PRD_MO) entries as plan objects and copy them into
 * the calling form's FEntity entry. OnPrepareDynamicFormParameter builds the lookup list filter,
 * and GetBillIdByOtherFormCall checks entry ids passed in by another form. Both limit entry ids
 * with the same SQL subquery from GetSubReqentryIdFilterString. That subquery draws on the plan
 * schema's selected demand options of form type "4", its demand organizations and a date window
 * whose start comes from GetStartDate. OnPrepareSubBusinessInfo limits loaded fields to those
 * OnSelCompleted reads when it appends the chosen entries as rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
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

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.SelPlanObj
{
    /// <summary>
    /// 选择生产订单需求
    /// </summary>
    internal class SelMODemandData : AbstractSelPlanObjPolicy
    {
        /// <summary>
        /// PRD_MO metadata, loaded in every constructor; its BusinessInfo supplies the field subset
        /// in OnPrepareSubBusinessInfo.
        /// </summary>
        private FormMetadata _formMetadata;
        private PlanSchemaDataView _psDataView;
        /// <summary>
        /// Set only by the longer constructors; GetStartDate falls back to the view's context when
        /// this is null.
        /// </summary>
        private Context _ctx;
        /// <summary>
        /// 只取计划策略为MPS的物料
        /// </summary>
        private bool _isOnlyMpsMaterial;

        /// <summary>
        /// 只取未计划相关的需求
        /// </summary>
        private bool _isOnlyShowUnCalc;

        /// <summary>
        /// 本次已经关联过的单据
        /// </summary>
        private List<OriBillInfo> _bills = new List<OriBillInfo>();

        /// <summary>
        /// Leaves _ctx null, both flags false and _bills as the empty list from its initializer.
        /// </summary>
        public SelMODemandData(IDynamicFormView view, PlanSchemaDataView psDataView)
            : base(view)
        {
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "PRD_MO", true) as FormMetadata;
            _psDataView = psDataView;
        }
        public SelMODemandData(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, List<OriBillInfo> bills = null)
           : base(view)
        {
            _ctx = ctx;
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "PRD_MO", true) as FormMetadata;
            _psDataView = psDataView;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            // A null list becomes empty, so the Where over _bills in OnPrepareDynamicFormParameter
            // needs no null check.
            _bills = bills ?? new List<OriBillInfo>();
        }

        /// <summary>
        /// Same as the previous constructor, plus _isOnlyShowUnCalc, which adds the reserve-link
        /// exclusion to the subquery.
        /// </summary>
        public SelMODemandData(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, bool isOnlyShowUnCalc, List<OriBillInfo> bills = null)
           : base(view)
        {
            _ctx = ctx;
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "PRD_MO", true) as FormMetadata;
            _psDataView = psDataView;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            _bills = bills ?? new List<OriBillInfo>();
            _isOnlyShowUnCalc = isOnlyShowUnCalc;
        }

        /// <summary>
        /// 拼出过滤条件
        /// </summary>
        /// <returns></returns>
        protected override ListShowParameter OnPrepareDynamicFormParameter()
        {
            // GetSubReqentryIdFilterString filters these options again on the same two conditions.
            List<object> dsOptionList = _psDataView.DSOptionList
                  .Where(c => c.IsSelect == true && c.FormType == "4").Select(c => c as object).ToList();
            
            // If this is empty, the subquery uses FPRDORGID in (-1) instead of an organization
            // list.
            List<long> orgs = _psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();
            string filter = string.Empty;
            ListShowParameter listParam = new ListShowParameter();
           

            filter += String.Format(" {0}_FEntryId in ({1}) ", "FTreeEntity", GetSubReqentryIdFilterString(dsOptionList, orgs, _isOnlyMpsMaterial));
            // Only earlier PRD_MO picks count; other forms' entries are not excluded.
            List<string> hasGeneralEntryIds = _bills.Where(c => c.FormID == "PRD_MO").Select(c => c.EntryID).ToList();
            if (hasGeneralEntryIds.Count > 0)
            {
                // Fewer than 50 ids are inlined as numbers, e.g. "101","102" gives "AND
                // FTreeEntity_FEntryId NOT IN (101,102)". Convert.ToInt64 throws FormatException
                // for a non-numeric id. From 50 ids upward, they go in a table parameter instead.
                if (hasGeneralEntryIds.Count < 50)
                {
                    filter += String.Format(" AND {0}_FEntryId NOT IN ({1}) ",
                    "FTreeEntity",
                    String.Join(",", hasGeneralEntryIds.Select(id => Convert.ToInt64(id))));
                }
                else
                {
                    // The cardinality hint uses the distinct count, matching the distinct ids sent
                    // in @HasEntryIds below.
                    filter += string.Format(" AND NOT EXISTS(SELECT 1 FROM {0} M WHERE {1}_FEntryId = M.FID) ",
                                         StringUtils.GetSqlWithCardinality(hasGeneralEntryIds.Distinct().Count(), "@HasEntryIds", 1, true),
                                         "FTreeEntity");
                    listParam.SqlParams.Add(new SqlParam("@HasEntryIds", KDDbType.udt_inttable, hasGeneralEntryIds.Distinct().ToArray()));
                }
                
            }
            
            listParam.FormId = "PRD_MO";
            listParam.ListFilterParameter.Filter = filter;
            listParam.ListType = 3;
            listParam.IsShowUsed = true;
            listParam.MultiSelect = true;
            listParam.IsLookUp = true;
            return listParam;
        }

        /// <summary>
        /// Returns the passed entries that also satisfy the subquery filter, with bill and entry
        /// ids read back from the database. Null or empty input returns an empty list without
        /// querying. Unlike the list filter, the _bills exclusion is not applied here.
        /// </summary>
        public override List<OriBillInfo> GetBillIdByOtherFormCall(List<OriBillInfo> bills)
        {
            List<OriBillInfo> resultBills = new List<OriBillInfo>();
            if (ListUtils.IsEmpty(bills))
            {
                return resultBills;
            }
            
            string entryKey = string.Format("{0}_{1}", "FTreeEntity", "FEntryId");

            List<object> dsOptionList;
            List<long> orgs;
            dsOptionList = _psDataView.DSOptionList.Where(c => c.IsSelect == true && c.FormType == "4").Select(c => c as object).ToList();
            orgs = _psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();

            string filter = string.Format(" {0} in ({1}) ", entryKey, GetSubReqentryIdFilterString(dsOptionList, orgs, _isOnlyMpsMaterial));
            QueryBuilderParemeter queryPa = new QueryBuilderParemeter
            {
                FormId = "PRD_MO",
                SelectItems = SelectorItemInfo.CreateItems("FID", entryKey),
                FilterClauseWihtKey = filter
            };
            // Joins the entry id to the table split from @spPKValueOne, which limits the result to
            // the passed entry ids.
            ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
            {
                TableName = "table(fn_StrSplit(@spPKValueOne,',',1))",
                TableNameAs = "spOne",
                FieldName = "FId",
                ScourceKey = entryKey
            };
            queryPa.ExtJoinTables.Add(extJoinTable);
            // Each EntryID must convert to Int64; duplicate ids are sent once.
            queryPa.SqlParams.Add(new SqlParam("@spPKValueOne", KDDbType.udt_inttable, bills.Select(d => Convert.ToInt64(d.EntryID)).Distinct().ToArray()));
            DynamicObjectCollection datas = QueryServiceHelper.GetDynamicObjectCollection(_view.Context, queryPa, null);
            foreach (DynamicObject data in datas)
            {
                var item = new OriBillInfo("PRD_MO", data["FID"].ToString(), data["FTreeEntity_FEntryId"].ToString());
                resultBills.Add(item);
            }
            return resultBills;
        }
        protected override BusinessInfo OnPrepareSubBusinessInfo()
        {
            // These are the fields OnSelCompleted later reads from the selected orders and their
            // TreeEntity rows.
            return _formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string> { "FID", "FBillNo", "FFORMID", "FBillType", "FDocumentStatus", "FEntryId", "FSeq", "FPrdOrgId", "FMaterialId", "FPlanStartDate", "FBaseYieldQty", "FBaseUnitId", "FBomId", "FPrdOrgId", "FPriority", "FAuxPropId" });
        }
        /// <summary>
        /// Appends one FEntity row per selected entry. Bills are sorted by BillNo, and entries are
        /// taken in collection order. Nothing changes when View or SelDataEntities is null.
        /// </summary>
        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // 参数检查
            if (dataContext.View == null || dataContext.SelDataEntities == null)
            {
                return;
            }

            EntryEntity targetEntryEntity = dataContext.View.BillBusinessInfo.GetEntryEntity("FEntity");
            Field fieldRelationFormId = dataContext.View.BillBusinessInfo.GetField("FRelationFormId");
            Field fieldRelationInterId = dataContext.View.BillBusinessInfo.GetField("FRelationInterId");
            Field fieldRelationBillNo = dataContext.View.BillBusinessInfo.GetField("FRelationBillNo");
            Field fieldRelationEntryId = dataContext.View.BillBusinessInfo.GetField("FRelationEntryId");
            Field fieldRelationSeqNo = dataContext.View.BillBusinessInfo.GetField("FRelationSeqNo");
            Field fieldMaterialId = dataContext.View.BillBusinessInfo.GetField("FMaterialId");
            Field fieldDemandDate = dataContext.View.BillBusinessInfo.GetField("FDemandDate");
            Field fieldQty = dataContext.View.BillBusinessInfo.GetField("FQty");
            Field fieldUnitId = dataContext.View.BillBusinessInfo.GetField("FUnitID");
            Field fieldBomId = dataContext.View.BillBusinessInfo.GetField("FBomId");
            Field fieldDemandOrgId = dataContext.View.BillBusinessInfo.GetField("FDemandOrgId");
            Field fieldSupplyOrgId = dataContext.View.BillBusinessInfo.GetField("FSupplyOrgId");
            Field fieldPriority = dataContext.View.BillBusinessInfo.GetField("FPriority");
            // 查询已存在计划对象
            DynamicObjectCollection targetData = dataContext.View.Model.GetEntityDataObject(targetEntryEntity);
            // 将选择的计划对象排序
            List<DynamicObject> sortedSelect = dataContext.SelDataEntities.OrderBy(o => o.GetDynamicValue<string>("BillNo")).ToList();
            // Numbering continues after existing rows: with 4 rows already present, the first
            // appended row gets 5.
            int seq = targetData.Count + 1;
            // 逐行追加
            foreach (DynamicObject selBill in sortedSelect)
            {
                DynamicObjectCollection srcSubCollection = selBill.GetDynamicObjectItemValue<DynamicObjectCollection>("TreeEntity");
                foreach (DynamicObject selEntry in srcSubCollection)
                {
                    // Skips entries not picked in the list; a picked row with a blank entry key
                    // accepts every entry of that bill.
                    if (!dataContext.IsValidRow(selBill["Id"].ToString(), selEntry["Id"].ToString()))
                    {
                        continue;
                    }
                    DynamicObject newRow = new DynamicObject(targetEntryEntity.DynamicObjectType);
                    // The sequence is written only if the entity has a sequence property, but seq
                    // still advances for every row.
                    if (targetEntryEntity.SeqDynamicProperty != null)
                    {
                        targetEntryEntity.SeqDynamicProperty.SetValue(newRow, seq);
                    }
                    newRow.SetDynamicObjectItemValue(fieldRelationFormId, selBill["FFormId"]);
                    newRow.SetDynamicObjectItemValue(fieldRelationInterId, selBill["Id"]);
                    newRow.SetDynamicObjectItemValue(fieldRelationBillNo, selBill["BillNo"]);
                    // Demand and supply organization both take the order's production
                    // organization.
                    newRow.SetDynamicObjectItemValue(fieldDemandOrgId, selBill["PrdOrgId_Id"]);
                    newRow.SetDynamicObjectItemValue(fieldSupplyOrgId, selBill["PrdOrgId_Id"]);
                    newRow.SetDynamicObjectItemValue(fieldRelationEntryId, selEntry["Id"]);
                    newRow.SetDynamicObjectItemValue(fieldRelationSeqNo, selEntry["Seq"]);
                    newRow.SetDynamicObjectItemValue(fieldMaterialId, selEntry["MaterialId_Id"]);
                    newRow.SetDynamicObjectItemValue(fieldDemandDate, selEntry["PlanStartDate"]);
                    newRow.SetDynamicObjectItemValue(fieldQty, selEntry["BaseYieldQty"]);
                    newRow.SetDynamicObjectItemValue(fieldUnitId, selEntry["BaseUnitId_Id"]);
                    newRow.SetDynamicObjectItemValue(fieldPriority, selEntry["Priority"]);
                    newRow.SetDynamicObjectItemValue(fieldBomId, selEntry["BomId_Id"]);
                    // Set by property name because no Field object is fetched for the auxiliary
                    // property.
                    newRow["AuxPropID_Id"] = selEntry["AuxPropId_Id"];
                    targetData.Add(newRow);
                    seq++;
                }
            }
            // 因为DynamicObject是手工创建的，无法使DynamicObject的属性与字段关联到一起，需要调用刷新方法
            DBServiceHelper.LoadReferenceObject(dataContext.View.Context, targetData.ToArray(), targetEntryEntity.DynamicObjectType, false);
            // Redraws the entry grid so the appended rows appear.
            dataContext.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 取得用于过滤的子单据体的id
        /// </summary>
        /// <param name="dsOptionList">选定的需求方案</param>
        /// <param name="orgs">选定的计划组织</param>
        /// <param name="isOnlyMpsMaterial">是否只取MPS物料的需求</param>
        /// <returns></returns>
        private string GetSubReqentryIdFilterString(List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial)
        {
            // The window runs from GetStartDate to the wizard's FEndDate, which defaults to that
            // start date when unset.
            DateTime earlierDate = GetStartDate();
            DateTime laterDate = _view.Model.DataObject.GetDynamicObjectItemValue<DateTime>("FEndDate", earlierDate);
            // When true, the subquery keeps only entries whose moec.FISMRPCAL is '0'.
            bool isOnlyCalDemandBill = _view.Model.DataObject.GetDynamicObjectItemValue<bool>("IsOnlyNoCalDemandBill", false);

            var dsOptions = dsOptionList
                .Cast<PlanSchemaDataView.DSOption>()
                .Where(c => c.IsSelect == true && c.FormType == "4")
                .Select(c => new
                {
                    BillTypeIdId = c.BillTypeId_Id,
                    IsCalDependent = c.CsdNoApprove,
                }
            ).ToList();
            
            StringBuilder sb = new StringBuilder();
            // Returns entry ids of orders whose entries meet every condition appended below; the
            // caller wraps it in an IN clause.
            sb.AppendLine("select t1.fentryid from T_PRD_MO mo");
            sb.AppendLine("inner join T_PRD_MOENTRY t1 on mo.fid=t1.fid");
            sb.AppendLine("inner join T_PRD_MOENTRY_A moea on t1.FENTRYID=moea.FENTRYID");
            sb.AppendLine("inner join T_PRD_MOENTRY_C moec on t1.FENTRYID=moec.FENTRYID");
            sb.AppendLine("inner join t_bd_materialPlan t2 on t1.FMATERIALID=t2.fmaterialid");
            // Allows planning strategy '0' or '1', narrowed to '0' alone when isOnlyMpsMaterial is
            // set.
            sb.AppendLine("where t2.FPlanningStrategy IN('0','1') ");
            // Chosen bill types are ORed, e.g. types A and B give "( mo.FBILLTYPE='A' or
            // mo.FBILLTYPE='B' )". No chosen type gives 0=1, so no entry matches.
            if (dsOptions != null && dsOptions.ToList().Count > 0)
            {
                sb.AppendLine("and (");
                bool isFirst = true;
                foreach (var dsOption in dsOptions)
                {
                    sb.AppendLine(isFirst ? " " : " or ");
                    // Single quotes are doubled so the id stays inside the SQL string literal.
                    sb.AppendFormat(" mo.FBILLTYPE='{0}'  ", dsOption.BillTypeIdId.ToString().Replace("'", "''"));
                    isFirst = false;
                }
                sb.AppendLine(")");
            }
            else
            {
                sb.AppendLine("and 0=1 ");
            }
            sb.AppendLine(" AND  mo.FCANCELSTATUS='A' ");
            // Keeps statuses strictly between '1' and '6', compared as strings.
            sb.AppendFormat(" AND moea.fstatus > '{0}' and moea.fstatus<'{1}' \r\n", 1, 6);
            if (orgs.Count > 0)
            {
                sb.AppendFormat(" AND mo.FPRDORGID in ({0}) ", String.Join<long>(",", orgs));
            }
            else
            {
                sb.AppendLine(" AND mo.FPRDORGID in (-1) ");
            }
            if (isOnlyMpsMaterial)
            {
                sb.AppendLine(" AND t2.FPlanningStrategy='0' ");
            }
            sb.AppendLine(" AND ( ");
            // Limits the entry's planned start date to the window from earlierDate to laterDate.
            sb.AppendFormat("   {0}", GetDateFieldFilterString("t1.FPLANSTARTDATE", earlierDate, laterDate));
            sb.AppendLine(" ) ");
            if (_isOnlyShowUnCalc)
            {
                // Drops entries that already appear as a PRD_MO parent entry in T_PLN_RESERVELINK.
                sb.AppendLine(" and  not exists (select 1 from   T_PLN_RESERVELINK re where re.FPARENTFORMID ='PRD_MO' and t1.FENTRYID=re.FINTPARENTENTRYID ) ");
            }
            if (isOnlyCalDemandBill)
            {
                sb.AppendLine(" AND moec.FISMRPCAL='0' ");
            }
            return sb.ToString();
        }


        /// <summary>
        /// Subtracts the first calc option's CsdWillDays from the system date. The unit is months
        /// when DateUnit is "M" (any case), otherwise days; e.g. 2 with "M" gives two months
        /// earlier. Zero or negative values leave the system date unchanged.
        /// </summary>
        private DateTime GetStartDate()
        {
            DateTime earlierDate = MFGServiceHelper.GetSysDate(_ctx ?? _view.Context);
            var calcOption = _psDataView.CalcOptionList.FirstOrDefault();
            var days = calcOption.CsdWillDays;
            if (days > 0)
            {
                if (StringUtils.EqualsIgnoreCase(calcOption.DateUnit, "M"))
                {
                    earlierDate = earlierDate.AddMonths(-Convert.ToInt32(days));
                }
                else
                {
                    earlierDate = earlierDate.AddDays(-Convert.ToInt32(days));
                }

            }
            return earlierDate;
        }
    }
}
