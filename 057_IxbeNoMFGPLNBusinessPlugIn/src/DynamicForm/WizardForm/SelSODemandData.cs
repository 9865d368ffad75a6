/*
 * Lets the planning wizard pick sales order lines as demand and copy them into rows of the current
 * form's FEntity grid. OnPrepareDynamicFormParameter opens the SAL_SaleOrder list, filtered by an
 * entry-id subquery from GetSoEntryIdFilterString. That subquery combines the plan-schema options
 * held in _psDataView (bill types, approval rule, orgs, start date) with the constructor flags,
 * and leaves out entry ids listed in _bills. After the user picks orders, OnSelCompleted appends
 * one row per accepted entry, then loads references and refreshes the grid. Both constructors must
 * be given a psDataView, because the filter methods read it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.SCM;
using IxbeNo.MFG.PLN.Business.PlugIn.Bill.SelPlanObj;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 销售订单需求
    /// </summary>
    public class SelSODemandData : AbstractSelPlanObjPolicy
    {
         /// <summary>
         /// Sales order metadata loaded in the constructor; OnPrepareSubBusinessInfo cuts its field
         /// subset from this.
         /// </summary>
         protected FormMetadata _formMetadata;
        /// <summary>
        /// Source of the demand-source options, plan-area orgs and calculation options that drive
        /// the list filter and the start date.
        /// </summary>
        private PlanSchemaDataView _psDataView;
        private Context _ctx;
        /// <summary>
        /// When true, GetSoEntryIdFilterString keeps only planning strategy '0'; the view-only
        /// constructor leaves it false.
        /// </summary>
        private bool _isOnlyMpsMaterial = false;
        /// <summary>
        /// When true, the filter drops sales order entries that already have a SAL_SaleOrder link
        /// in T_PLN_RESERVELINK.
        /// </summary>
        private bool _isOnlyShowUnCalcSo = false;
        /// <summary>
        /// Bills already calculated; their SAL_SaleOrder entry ids are excluded from the list.
        /// Never null, because the second constructor swaps a null argument for an empty list.
        /// </summary>
        private List<OriBillInfo> _bills = new List<OriBillInfo>();

        /// <summary>
        /// 构造销售订单需求选择
        /// </summary>
        /// <param name="view"></param>
        /// <param name="psDataView"></param>
        public SelSODemandData(IDynamicFormView view, PlanSchemaDataView psDataView)
            : base(view)
        {
            // Takes the context from the view and leaves both flags false and _bills empty.
            _ctx = view.Context;
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "SAL_SaleOrder") as FormMetadata;
            _psDataView = psDataView;
        }

        /// <summary>
        /// 构造销售订单需求选择
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="view"></param>
        /// <param name="psDataView"></param>
        /// <param name="isOnlyMpsMaterial">是否仅包含MPS物料</param>
        /// <param name="isOnlyShowUnCalcSo">是否仅显示未运算单据</param>
        /// <param name="bills">已经运算的单据</param>
        public SelSODemandData(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, bool isOnlyShowUnCalcSo, List<OriBillInfo> bills = null)
            : base(view)
        {
            // The metadata below is still loaded with view.Context, while _ctx is what
            // GetStartDate and the write-off query use.
            _ctx = ctx;
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "SAL_SaleOrder") as FormMetadata;
            _psDataView = psDataView;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            _bills = bills ?? new List<OriBillInfo>();
            _isOnlyShowUnCalcSo = isOnlyShowUnCalcSo;
        }
        /// <summary>
        /// 获取选择后返回的显示参数表单
        /// </summary>
        /// <returns></returns>
        protected override ListShowParameter OnPrepareDynamicFormParameter()
        {
            // Selected options of the sales-order source type, boxed to object to fit the
            // List<object> parameter of GetSoEntryIdFilterString.
            var selectOption = _psDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO).ToString()).Select(c => (object)c).ToList();
            // True when any selected option is of the write-off type; the entry ids then come from
            // write-off results instead of bill-type rules.
            var showSaleReceive = _psDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdWriteOff).ToString()).Select(c => c).Count() > 0 ? true : false;

            // One org id per plan-area option, with duplicates kept; these become the sale-org IN
            // list.
            var demandOrgs = _psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();
            var supplyOrgs = _psDataView.PlanAreaOptionList.Select(c => c.SupplyOrgId_Id).ToList();

            var filterString = string.Empty;
            var listShowParam = new ListShowParameter();

            // The list filter is an IN over a subquery, giving " FSaleOrderEntry_FEntryId in
            // (select t2.fentryid from t_sal_order t1 ...) ".
            filterString += string.Format(" {0}_FEntryId in ({1}) ",
                                "FSaleOrderEntry",
                                GetSoEntryIdFilterString(selectOption, demandOrgs, supplyOrgs, _isOnlyMpsMaterial, showSaleReceive));

            //加入排除条件
            var entryIds = _bills.Where(c => c.FormID == "SAL_SaleOrder").Select(c => c.EntryID).ToList();
            if (entryIds.Count > 0)
            {
                // Fewer than 50 ids are written inline; an id that does not parse as a long
                // becomes 0, so "101" and "abc" give NOT IN (101,0).
                if (entryIds.Count < 50)
                {
                    filterString += string.Format(" AND {0}_FEntryId NOT IN ({1}) ", "FSaleOrderEntry",
                        string.Join(",", entryIds.Select(id => { long entryId; return long.TryParse(id, out entryId) ? entryId : 0L; })));
                }
                else
                {
                    // With 50 or more ids, a NOT EXISTS against the @HasEntryIds table parameter
                    // is used instead, with a cardinality hint from the distinct id count.
                    filterString += string.Format(
                        " AND NOT EXISTS(SELECT 1 FROM {0} M WHERE {1}_FEntryId = M.FID) ",
                        StringUtils.GetSqlWithCardinality(entryIds.Distinct().Count(), "@HasEntryIds", 1, true), "FSaleOrderEntry");
                    // The parameter goes into the same ListShowParameter whose filter names
                    // @HasEntryIds, so both must stay together.
                    listShowParam.SqlParams.Add(
                        new SqlParam(
                        "@HasEntryIds", KDDbType.udt_inttable,
                        entryIds.Distinct().ToArray())
                        );
                }
            }

            listShowParam.FormId = "SAL_SaleOrder";
            // All conditions built above are applied as the list's filter.
            listShowParam.ListFilterParameter.Filter = filterString;
            listShowParam.ListType = 3;
            listShowParam.IsShowApproved = true;
            listShowParam.MultiSelect = true;
            listShowParam.IsLookUp = true;
            listShowParam.IsShowUsed = true;

            return listShowParam;
        }
        protected override BusinessInfo OnPrepareSubBusinessInfo()
        {
            // Includes the header and entry fields that OnSelCompleted copies: bill number,
            // material, delivery date, quantity, unit, priority, reserve type, BOM, both orgs and
            // aux property.
            var fieldKeys = new List<string>() { "FID", "FBillNo", "FOBJECTTYPEID", "FDocumentStatus", "FEntryID", "FSeq",
                    "FMaterialId", "FDeliveryDate", "FQty", "FUnitId",  "FStockQty", "FStockUnitID",  "FPriority", "FReserveType",
                    "FBomId", "FSaleOrgId", "FSupplyOrgId","FAuxPropId"};
            return _formMetadata.BusinessInfo.GetSubBusinessInfo(fieldKeys);
        }

        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // Nothing is added when there is no target view or no selection.
            if (dataContext.View == null || dataContext.SelDataEntities == null)
            {
                return;
            }
            var entryEntity = dataContext.View.BillBusinessInfo.GetEntryEntity("FEntity");
            //需求单据
            var relationFormIdField = dataContext.View.BillBusinessInfo.GetField("FRelationFormId");
            var relationInterIdField = dataContext.View.BillBusinessInfo.GetField("FRelationInterId");
            var relationBillNoField = dataContext.View.BillBusinessInfo.GetField("FRelationBillNo");
            var relationEntryIdField = dataContext.View.BillBusinessInfo.GetField("FRelationEntryId");
            var relationSeqNoField = dataContext.View.BillBusinessInfo.GetField("FRelationSeqNo");
            var materialIdField = dataContext.View.BillBusinessInfo.GetField("FMaterialId");
            var demandDateField = dataContext.View.BillBusinessInfo.GetField("FDemandDate");
            var qtyField = dataContext.View.BillBusinessInfo.GetField("FQty");
            var unitIdField = dataContext.View.BillBusinessInfo.GetField("FUnitID");
            var priorityField = dataContext.View.BillBusinessInfo.GetField("FPriority");
            var reserveTypeField = dataContext.View.BillBusinessInfo.GetField("FReserveType");
            var bomIdField = dataContext.View.BillBusinessInfo.GetField("FBomId");
            var demandOrgId = dataContext.View.BillBusinessInfo.GetField("FDemandOrgId");
            var supplyOrgId = dataContext.View.BillBusinessInfo.GetField("FSupplyOrgId");

            // Existing grid rows are kept; new rows are appended to this same collection.
            var entityObjectCollection = dataContext.View.Model.GetEntityDataObject(entryEntity);

            // Each selected entity is cast to SaleOrder to sort by bill number, so new rows come
            // out grouped in bill-number order; an entity of another type would throw
            // InvalidCastException.
            var datas = dataContext.SelDataEntities.OrderBy(o => ((SaleOrder)o).BillNo).ToList();
            // 假设所有的实体都是销售订单
            int seq = entityObjectCollection.Count + 1;
            // Sequence numbers continue after the existing rows: with 3 rows already present, the
            // first new row gets 4.
            foreach (var entity in datas)
            {
                var entryCol = DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(entity, "SaleOrderEntry");
                foreach (var entry in entryCol)
                {
                    // Entries rejected by the context's IsValidRow check are skipped and do not
                    // use up a sequence number.
                    if (!dataContext.IsValidRow(entity["Id"].ToString(), entry["Id"].ToString()))
                    {
                        continue;
                    }
                    var dynamicObject = new DynamicObject(entryEntity.DynamicObjectType);
                    // The sequence is written only when the grid entity defines a sequence
                    // property.
                    if (entryEntity.SeqDynamicProperty != null)
                    {
                        entryEntity.SeqDynamicProperty.SetValue(dynamicObject, seq);
                    }
                    // The relation fields keep a link back to the source order: form id, order id,
                    // bill number, entry id and entry sequence.
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, relationFormIdField, entity["FFormId"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, relationInterIdField, entity["Id"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, relationBillNoField, entity["BillNo"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, relationEntryIdField, entry["Id"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, relationSeqNoField, entry["Seq"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, materialIdField, entry["MaterialId_Id"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, demandDateField, entry["DeliveryDate"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, qtyField, entry["Qty"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, unitIdField, entry["UnitId_Id"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, priorityField, entry["Priority"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, reserveTypeField, entry["ReserveType"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, bomIdField, entry["BomId_Id"]);

                    // The demand org comes from the order header's sale org, while the supply org
                    // comes from each entry.
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, demandOrgId, entity["SaleOrgId_Id"]);
                    DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, supplyOrgId, entry["SupplyOrgId_Id"]);
                    // The aux property is set by property name rather than through a looked-up
                    // field.
                    dynamicObject["AuxPropID_Id"] = entry["AuxPropId_Id"];

                    // The row is built fully before being added, and seq rises only for rows
                    // actually added.
                    entityObjectCollection.Add(dynamicObject);
                    seq++;
                }
            }
            // Fills in referenced objects such as material and unit for every row in the grid, old
            // and new, so the display can show them.
            DBServiceHelper.LoadReferenceObject(dataContext.View.Context, entityObjectCollection.ToArray(), entryEntity.DynamicObjectType, false);
            // Without this refresh the added rows would not show in the FEntity grid.
            dataContext.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 获取选择的结束日期
        /// </summary>
        /// <returns></returns>
        protected override DateTime GetEndDate()
        {
            // Used when the wizard data object has no FEndDate value.
            var defaultValue = DateTime.MinValue;
            return DataEntityExtend.GetDynamicObjectItemValue(this._view.Model.DataObject, "FEndDate", defaultValue);
        }

        /// <summary>
        /// 生成物料过滤条件
        /// </summary>
        /// <param name="dsOptionList">销售订单/销售退货单</param>
        /// <param name="orgs">销售组织</param>
        /// <param name="supplyOrgs">物料属性中的供应组织</param>
        /// <param name="isOnlyMpsMaterial">是否仅包含MPS物料</param>
        /// <param name="isFromWriteOff">从核销查询</param>
        public virtual string GetSoEntryIdFilterString(List<object> dsOptionList, List<long> orgs, List<long> supplyOrgs,
                                                        bool isOnlyMpsMaterial, bool isFromWriteOff = false)
        {
            // Builds raw SQL that returns sales order entry ids; the caller embeds it in an IN
            // (...) list filter.
            var filterString = new StringBuilder();
            var startDate = GetStartDate();
            var endDate = GetEndDate();
            var isOnlyNoCalDemandBill = DataEntityExtend.GetDynamicObjectItemValue<bool>(this._view.Model.DataObject, "IsOnlyNoCalDemandBill", false);

            // Joins header, entry, two entry extension tables (delivery date and MRP flag in t4,
            // row type in t5) and the material plan data.
            filterString.AppendLine("select t2.fentryid from t_sal_order t1");
            filterString.AppendLine("inner join t_sal_orderentry t2 on t1.fid=t2.fid");
            filterString.AppendLine("inner join T_SAL_ORDERENTRY_D t4 on t2.FENTRYID=t4.FENTRYID");
            filterString.AppendLine("inner join T_SAL_ORDERENTRY_E t5 on t5.FENTRYID=t2.FENTRYID");
            filterString.AppendLine("inner join t_bd_materialPlan t3 on t2.fmaterialid=t3.fmaterialid");
            // Only materials whose planning strategy is '0' or '1' pass; isOnlyMpsMaterial narrows
            // this to '0' below.
            filterString.AppendLine("where t3.FPlanningStrategy IN('0','1') ");
            // In the write-off case the bill-type and document-status rules are not applied; only
            // entry ids found in the write-off results are kept.
            if (isFromWriteOff)
            {
                // The service result is cast straight to a list of rows, each of which must have
                // an SoEntryId value.
                List<DynamicObject> allWriteOffs = (List<DynamicObject>)WriteOffServiceHelper.GetWriteOffResult(_ctx).FuncResult;
                List<long> allSoEntryIds = allWriteOffs.Select(c => Convert.ToInt64(c["SoEntryId"])).ToList();
                if (allSoEntryIds != null && allSoEntryIds.Count > 0)
                {
                    filterString.AppendFormat(" AND t2.fentryid in ({0}) ", string.Join(",", allSoEntryIds));
                }
                else
                {
                    // An empty result still emits an IN list, using the single value 0, so the SQL
                    // stays well formed.
                    filterString.AppendLine(" AND t2.fentryid in (0) ");
                }
            }
            else
            {
                // Recomputes the selected sales-order options from dsOptionList and keeps each
                // one's bill type and CsdNoApprove flag.
                var selTypeIds = dsOptionList.Where(c => ((PlanSchemaDataView.DSOption)c).IsSelect && ((PlanSchemaDataView.DSOption)c).FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO).ToString()).Select(c => new { BillTypeId_Id = ((PlanSchemaDataView.DSOption)c).BillTypeId_Id, CsdNoApprove = ((PlanSchemaDataView.DSOption)c).CsdNoApprove }); ;
                //计算已经审核单据、计算未审核单据
                if (selTypeIds != null && selTypeIds.ToList().Count > 0)
                {
                    // Each selected bill type becomes one OR branch inside the parentheses.
                    filterString.AppendLine(" and (");
                    bool isFirst = true;
                    foreach (var selTypeId in selTypeIds)
                    {
                        filterString.AppendLine(isFirst ? " " : " or ");
                        // With CsdNoApprove set, any status except 'Z' passes; otherwise only 'C'.
                        // Types A (set) and B (not set) give "( (FBILLTYPEID='A' and
                        // FDOCUMENTSTATUS<>'Z') or (FBILLTYPEID='B' and FDOCUMENTSTATUS='C') )".
                        if (selTypeId.CsdNoApprove)
                        {
                            // Single quotes in the bill type id are doubled so the SQL literal
                            // stays closed.
                            filterString.AppendFormat(" (t1.FBILLTYPEID='{0}' and t1.FDOCUMENTSTATUS<>'Z') ", selTypeId.BillTypeId_Id.ToString().Replace("'", "''"));
                        }
                        else
                        {
                            filterString.AppendFormat(" (t1.FBILLTYPEID='{0}' and t1.FDOCUMENTSTATUS='C') ", selTypeId.BillTypeId_Id.ToString().Replace("'", "''"));
                        }
                        isFirst = false;
                    }
                    filterString.AppendLine(")");
                }
                else
                {
                    // With no sales-order option selected, only orders whose document status is an
                    // empty string pass.
                    filterString.AppendLine(" and t1.FDOCUMENTSTATUS = '' ");
                }

            }
            // Header close and cancel statuses, and the entry's MRP close, freeze and terminate
            // statuses, must all be 'A'; entries whose row type is 'Parent' are excluded.
            filterString.AppendLine(" AND t1.FCLOSESTATUS='A' AND t1.FCANCELSTATUS = 'A' ");
            filterString.AppendLine(" AND t2.FMRPCLOSESTATUS='A' AND t2.FMRPFREEZESTATUS='A' AND t2.FMRPTERMINATESTATUS='A' AND t5.FRowType <> 'Parent' ");
            filterString.AppendLine(GetOrgFilterString(orgs, supplyOrgs));
            if (isOnlyMpsMaterial)
            {
                filterString.AppendLine(" AND t3.FPlanningStrategy='0' ");
            }
            filterString.AppendLine(" AND ( ");
            // The inherited GetDateFieldFilterString builds the delivery-date condition from
            // GetStartDate and GetEndDate; it is wrapped in parentheses so that it joins the rest
            // as one AND term.
            filterString.AppendFormat("   {0}", GetDateFieldFilterString("t4.FDeliveryDate", startDate, endDate));
            filterString.AppendLine(" ) ");
            if (_isOnlyShowUnCalcSo)
            {
                // Leaves out entries that are already linked in T_PLN_RESERVELINK as SAL_SaleOrder
                // demand.
                filterString.AppendLine(" and not exists (select 1 from T_PLN_RESERVELINK re where re.FDEMANDFORMID ='SAL_SaleOrder' and t2.FENTRYID=re.FINTDEMANDENTRYID ) ");
            }
            if (isOnlyNoCalDemandBill)
            {
                // The IsOnlyNoCalDemandBill value read at the start keeps only entries whose
                // FISMRPCAL is '0'.
                filterString.AppendLine(" AND t4.FISMRPCAL='0' ");
            }

            return filterString.ToString();
        }

        public virtual string GetOrgFilterString(List<long> orgs, List<long> supplyOrgs)
        {

            var filterString = new StringBuilder();
            // Filters on the sale org only; an empty org list becomes IN (-1), which keeps the SQL
            // well formed.
            if (orgs.Count > 0)
            {
                filterString.AppendFormat(" AND t1.FSALEORGID in ({0}) ", string.Join(",", orgs));
            }
            else
            {
                filterString.AppendLine(" AND t1.FSALEORGID in (-1) ");
            }
            return filterString.ToString();
        }

        /// <summary>
        /// 获取开始日期
        /// </summary>
        /// <returns></returns>
        private DateTime GetStartDate()
        {
            // Starts from the system date returned by the service for _ctx.
            var nowDate = MFGServiceHelper.GetSysDate(_ctx);
            // Reads the first calculation option without a null check, so CalcOptionList must have
            // at least one entry.
            var calcOption = this._psDataView.CalcOptionList.FirstOrDefault();
            var days = calcOption.CsdWillDays;
            // Zero or a negative count keeps the system date as the start.
            if (days > 0)
            {
                // A DateUnit of "M" in either case steps back whole months, and any other unit
                // steps back days: a count of 2 with "m" goes back two months, and a count of 10
                // with "D" goes back ten days.
                if (StringUtils.EqualsIgnoreCase(calcOption.DateUnit, "M"))
                {
                    nowDate = nowDate.AddMonths(-Convert.ToInt32(days));
                }
                else
                {
                    nowDate = nowDate.AddDays(-Convert.ToInt32(days));
                }
            }
            return nowDate;
        }

    }
}
