/*
 * Lets a planning wizard pick demand rows from simulated MRP bills and copy them into the wizard's
 * entry grid. OnPrepareDynamicFormParameter builds a multi-select list lookup. Its filter keeps
 * only entry IDs returned by the SQL from GetSimBillEntryIdFilterString, which checks planning
 * strategy, demand type, demand org and a demand-date window from GetStartDate to the form's
 * FEndDate. It also drops entries already named in the externally supplied bills. OnSelCompleted
 * turns each chosen, valid entry into a new FEntity row, and GetBillIdByOtherFormCall runs the
 * same SQL directly to keep only given bills whose entry IDs pass it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.SelPlanObj
{
    public class SelSimBillDemandData : AbstractSelPlanObjPolicy
    {
        /// <summary>
        /// 原始需求单据信息列表
        /// </summary>
        private List<OriBillInfo> _bills = new List<OriBillInfo>();

        /// <summary>
        /// 当前操作的视图
        /// </summary>
        public SelSimBillDemandData(IDynamicFormView view, PlanSchemaDataView psDataView) : base(view)
        {
            // This constructor leaves _isOnlyMpsMaterial and _isOnlyShowUnCalc false and keeps
            // _bills as the empty list from its initializer, so no entries are excluded.
            _ctx = view.Context;
            // Metadata of the simulated MRP bill is loaded on every construction;
            // OnPrepareSubBusinessInfo reads its BusinessInfo, and the "as" cast gives null if the
            // loaded metadata is not a FormMetadata.
            _formMetadata = MetaDataServiceHelper.Load(view.Context, IxbeNo.Core.MFG.MFGFormIdConst.SubSys_PLN.PLN_SIMUMRPBILL) as FormMetadata;
            _psDataView = psDataView;
        }

        /// <summary>
        /// 当前操作的视图
        /// </summary>
        public SelSimBillDemandData(Context ctx,IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial,List<OriBillInfo> bills = null) : base(view)
        {
            _ctx = ctx;
            _formMetadata = MetaDataServiceHelper.Load(view.Context, IxbeNo.Core.MFG.MFGFormIdConst.SubSys_PLN.PLN_SIMUMRPBILL) as FormMetadata;
            _psDataView = psDataView;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            // Passing null overwrites the initializer list with null;
            // OnPrepareDynamicFormParameter substitutes an empty list, so null means nothing is
            // excluded.
            _bills = bills;
        }

        /// <summary>
        /// 当前操作的视图
        /// </summary>
        public SelSimBillDemandData(Context ctx,IDynamicFormView view, PlanSchemaDataView psDataView,bool isOnlyMpsMaterial,bool isOnlyShowUnCalc,List<OriBillInfo> bills = null) : base(view)
        {
            _ctx = ctx;
            _formMetadata = MetaDataServiceHelper.Load(view.Context, IxbeNo.Core.MFG.MFGFormIdConst.SubSys_PLN.PLN_SIMUMRPBILL) as FormMetadata;
            _psDataView = psDataView;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            _bills = bills;
            _isOnlyShowUnCalc = isOnlyShowUnCalc;
        }

        #region Implements
        /// <summary>
        /// 准备动态表单参数
        /// </summary>
        /// <returns></returns>
        protected override ListShowParameter OnPrepareDynamicFormParameter()
        {
            var demandOrgList = _psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();
            var supplyOrgList = _psDataView.PlanAreaOptionList.Select(c => c.SupplyOrgId_Id).ToList();

            string filterString = string.Empty;
            ListShowParameter showPara = new ListShowParameter();
            // The whole SELECT from GetSimBillEntryIdFilterString is embedded as a subquery, so
            // the lookup shows only entries that match the org, strategy, demand type and date
            // rules.
            filterString += $" FSimuMrpBillEntry_FEntryId in ({GetSimBillEntryIdFilterString(demandOrgList, supplyOrgList,_isOnlyMpsMaterial)}) ";
            
            // Only supplied bills whose FormID is the simulated MRP bill are excluded here; their
            // EntryID values are strings and must still be turned into numbers for SQL.
            List<string> uncalcEntry = (_bills ?? new List<OriBillInfo>()).Where(c => c.FormID == IxbeNo.Core.MFG.MFGFormIdConst.SubSys_PLN.PLN_SIMUMRPBILL).Select(c => c.EntryID).ToList();
            //外部指定的上面源头需求单据里面，就可能存在被本次求解为需求来源的情况
            if (uncalcEntry.Count > 0)
            {
                //优化后SQL参数化传入
                if (uncalcEntry.Count < 50)
                {
                    // Under 50 IDs they are inlined as literals, and any ID that fails to parse
                    // becomes 0, e.g. ["101","abc"] gives "NOT IN (101,0)".
                    filterString += $" AND FSimuMrpBillEntry_FEntryId NOT IN ({string.Join(",", uncalcEntry.Select(x => { long id; return long.TryParse(x, out id) ? id : 0L; }))}) ";
                }
                else
                {
                    // At 50 or more, the IDs go in as a table parameter matched on M.FID, with the
                    // distinct count as the cardinality hint, e.g. 120 IDs with 100 distinct gives
                    // a hint of 100.
                    filterString += $" AND NOT EXISTS(SELECT 1 FROM {uncalcEntry.Distinct().Count().GetSqlWithCardinality("@HasEntryIds", 1)} M WHERE FSimuMrpBillEntry_FEntryId = M.FID) ";
                    // The parameter name must match the "@HasEntryIds" used in the filter text
                    // above, or the NOT EXISTS clause has no source.
                    showPara.SqlParams.Add(new SqlParam("@HasEntryIds", KDDbType.udt_inttable,uncalcEntry.Distinct().ToArray()));
                }
            }


            showPara.FormId = IxbeNo.Core.MFG.MFGFormIdConst.SubSys_PLN.RequirementOrderBill;
            showPara.ListFilterParameter.Filter = filterString;
            // The lookup settings below let the user pick several rows, including approved and
            // already used bills.
            showPara.ListType = 3;
            showPara.IsShowApproved = true;
            showPara.IsShowUsed = true;
            showPara.MultiSelect = true;
            showPara.IsLookUp = true;
            return showPara;
        }


        /// <summary>
        /// 动态表单的字段列表
        /// </summary>
        /// <returns></returns>
        protected override BusinessInfo OnPrepareSubBusinessInfo()
        {
            // Only these fields are loaded for the lookup; OnSelCompleted reads values such as
            // Seq, MaterialID_Id, DemandQty and AuxPropId_Id from them, so removing a field here
            // leaves it at its default there.
            return this._formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>
            {
                "FID",
                "FBillNo",
                "FFormId",
                "FDocumentStatus",
                "FEntryID",
                "FSeq",
                "FMaterialID",
                "FDemandDate",
                "FDemandQty",
                "FUnitID",
                "FPriority",
                "FReserveType",
                "FBomID",
                "FDemandOrgId",
                "FAuxPropId"
            });
        }

        /// <summary>
        /// 选择完动态表单字段数据执行的动作
        /// </summary>
        /// <param name="dataContext"></param>
        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // With no view or no selection, the method returns without adding rows or refreshing
            // the grid.
            if (dataContext.View == null || dataContext.SelDataEntities == null)
            {
                return;
            }

            EntryEntity billEntryEntity = dataContext.View.BillBusinessInfo.GetEntryEntity("FEntity");
            Field relationFormIdField = dataContext.View.BillBusinessInfo.GetField("FRelationFormId");
            Field relationInterIdField = dataContext.View.BillBusinessInfo.GetField("FRelationInterId");
            Field relationBillNoField = dataContext.View.BillBusinessInfo.GetField("FRelationBillNo");
            Field relationEntryIdField = dataContext.View.BillBusinessInfo.GetField("FRelationEntryId");
            Field relationSeqNoField = dataContext.View.BillBusinessInfo.GetField("FRelationSeqNo");
            Field materialIdField = dataContext.View.BillBusinessInfo.GetField("FMaterialId");
            Field demandDateField = dataContext.View.BillBusinessInfo.GetField("FDemandDate");
            Field qtyField = dataContext.View.BillBusinessInfo.GetField("FQty");
            Field unitIdField = dataContext.View.BillBusinessInfo.GetField("FUnitID");
            Field priorityField = dataContext.View.BillBusinessInfo.GetField("FPriority");
            Field reserveTypeField = dataContext.View.BillBusinessInfo.GetField("FReserveType");
            Field bomIdField = dataContext.View.BillBusinessInfo.GetField("FBomId");
            Field demandOrgIdField = dataContext.View.BillBusinessInfo.GetField("FDemandOrgId");

            // New rows are appended to the existing entity collection, so rows already in FEntity
            // are kept.
            DynamicObjectCollection dyObjs = dataContext.View.Model.GetEntityDataObject(billEntryEntity);
            // Numbering continues after the existing rows, e.g. with 3 rows present the first
            // added row gets 4.
            int seq = dyObjs.Count + 1;
            //根据物料明细的勾选数据，循环生成表单数据
            foreach (DynamicObject selItemInfo in dataContext.SelDataEntities)
            {
                // The header Id serves both as the relation inter ID and as the key for
                // IsValidRow.
                string formId = selItemInfo["Id"].ToString();

                DynamicObjectCollection selRowInfoCollection = selItemInfo["SimuMrpBillEntry"] as DynamicObjectCollection;
                foreach (DynamicObject selRowInfo in selRowInfoCollection)
                {
                    string entryId = selRowInfo["Id"].ToString();
                    // Rows rejected by IsValidRow are skipped before seq advances, so the
                    // numbering stays contiguous.
                    if (!dataContext.IsValidRow(formId, entryId))
                    {
                        continue;
                    }

                    DynamicObject dy = new DynamicObject(billEntryEntity.DynamicObjectType);
                    // 序号
                    billEntryEntity.SeqDynamicProperty?.SetValue(dy, seq);
                    // Header values come from selItemInfo and line values from selRowInfo; each
                    // GetDynamicValue default (null, 0, default DateTime) is written when the
                    // property is missing.
                    dy.SetDynamicObjectItemValue(relationFormIdField, selItemInfo.GetDynamicValue("FFormId", null as string));
                    dy.SetDynamicObjectItemValue(relationInterIdField, formId);
                    dy.SetDynamicObjectItemValue(relationBillNoField, selItemInfo.GetDynamicValue("BillNo", null as string));
                    dy.SetDynamicObjectItemValue(relationEntryIdField, entryId);
                    dy.SetDynamicObjectItemValue(relationSeqNoField, selRowInfo.GetDynamicValue("Seq", 0));
                    dy.SetDynamicObjectItemValue(materialIdField, selRowInfo.GetDynamicValue("MaterialID_Id", 0L));
                    dy.SetDynamicObjectItemValue(demandDateField, selRowInfo.GetDynamicValue("DemandDate", default(DateTime)));
                    dy.SetDynamicObjectItemValue(qtyField, selRowInfo.GetDynamicValue("DemandQty", 0.0M));
                    dy.SetDynamicObjectItemValue(unitIdField, selRowInfo.GetDynamicValue("UnitID_Id", 0L));
                    dy.SetDynamicObjectItemValue(priorityField, selRowInfo.GetDynamicValue("Priority", 0));
                    dy.SetDynamicObjectItemValue(reserveTypeField, selRowInfo.GetDynamicValue("ReserveType", null as string));
                    dy.SetDynamicObjectItemValue(bomIdField, selRowInfo.GetDynamicValue("BomID_Id", 0L));
                    dy.SetDynamicObjectItemValue(demandOrgIdField, selRowInfo.GetDynamicValue("DemandOrgId_Id", 0L));
                    // The auxiliary property is written straight by property name instead of
                    // through a Field, and the source and target keys differ in case.
                    dy["AuxPropID_Id"] = selRowInfo.GetDynamicValue("AuxPropId_Id", 0L);
                    dyObjs.Add(dy);
                    seq++;
                }
            }

            // Reference objects such as material and unit are loaded for every row, old and new,
            // before UpdateView, so the grid can show their details and not just IDs.
            DBServiceHelper.LoadReferenceObject(dataContext.View.Context, dyObjs.ToArray(), billEntryEntity.DynamicObjectType, false);

            dataContext.View.UpdateView("FEntity");
        }

        #endregion

        #region Methods


        /// <summary>
        /// 获取现有单据转需求界面的过滤条件
        /// </summary>
        /// <returns></returns>
        public virtual string GetSimBillEntryIdFilterString(List<long> orgs, List<long> supplyOrgs, bool isOnlyMpsMaterial)
        {
            // The window runs from the look-back start date to the form's FEndDate; if FEndDate
            // has no value, the start date is used for both ends.
            DateTime startDate = GetStartDate();
            DateTime endDate = this._view.Model.DataObject.GetDynamicObjectItemValue("FEndDate", startDate);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select t1.fentryId from T_PLN_SIMUMRPBILLENTRY t1");
            sb.AppendLine("inner join t_bd_materialPlan t2 on t1.FMATERIALID=t2.fmaterialid");
            // Strategies '0' and '1' are accepted; when isOnlyMpsMaterial is true the extra
            // condition below narrows this to '0'.
            sb.AppendLine("where t2.FPlanningStrategy IN(\'0\',\'1\') ");
            sb.AppendLine(" AND  t1.FDEMANDTYPE=\'A\' ");
            // Only the demand-org list shapes this condition; see GetOrgFilterString.
            sb.AppendLine(GetOrgFilterString(orgs, supplyOrgs));
            if (isOnlyMpsMaterial)
            {
                sb.AppendLine(" AND t2.FPlanningStrategy='0' ");   
            }
            sb.AppendLine(" AND ( ");
            // The date condition from GetDateFieldFilterString is wrapped in parentheses so that
            // any OR inside it cannot escape the preceding AND clauses.
            sb.AppendFormat("   {0}", GetDateFieldFilterString("t1.FDEMANDDATE", startDate, endDate));
            sb.AppendLine(" ) ");

            // The result is a single-column SELECT of entry IDs, usable both as an IN subquery and
            // as a standalone query in GetBillIdByOtherFormCall.
            return sb.ToString();
        }

        /// <summary>
        /// 获取组织过滤条件
        /// </summary>
        /// <param name="orgs"></param>
        /// <returns></returns>
        public virtual string GetOrgFilterString(List<long> orgs, List<long> supplyOrgs)
        {
            StringBuilder deParaString = new StringBuilder();
            // An empty org list produces "in (-1)" instead of an empty IN list, which would not be
            // valid SQL.
            if (orgs.Count > 0)
            {
                deParaString.AppendFormat(" AND t1.FDEMANDORGID in ({0}) ", string.Join(",", orgs));
            }
            else
            {
                deParaString.AppendLine(" AND t1.FDEMANDORGID in (-1) ");
            }
            return deParaString.ToString();
        }

        /// <summary>
        /// 在外部指定源头单据ID，不走原子向导的情况，根据外部源头单据ID过滤可选单据
        /// </summary>
        /// <param name="bills"></param>
        /// <returns></returns>
        public override List<OriBillInfo> GetBillIdByOtherFormCall(List<OriBillInfo> bills)
        {
            // A null or empty input is returned as it is, without running any query.
            if (ListUtils.IsEmpty(bills))
            {
                return bills;
            }
            var demandOrgList = this._psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();
            var supplyOrgList = this._psDataView.PlanAreaOptionList.Select(c => c.SupplyOrgId_Id).ToList();
            var filterString = this.GetSimBillEntryIdFilterString(demandOrgList, supplyOrgList,this._isOnlyMpsMaterial);

            // The same SQL that filters the lookup is run directly here, so both paths accept the
            // same entries.
            DynamicObjectCollection orders = DBServiceHelper.ExecuteDynamicObject(this._ctx,filterString);
            List<OriBillInfo> result = new List<OriBillInfo>();
            if (ListUtils.IsEmpty(orders))
            {
                return result;
            }
            // The first column is compared as a string against each bill's EntryID, and the result
            // keeps the input order of bills.
            var ids = orders.Select(p => p[0].ToString()).ToList();
            foreach (var item in bills)
            {
                if (ids.Contains(item.EntryID))
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取开始时间
        /// </summary>
        /// <returns></returns>
        private DateTime GetStartDate()
        {
            // The system date is the base; a positive look-back moves the start date earlier.
            DateTime startDate = MFGServiceHelper.GetSysDate(_ctx);

            // Only the first calculation option supplies the look-back count and its unit.
            var calcOption = this._psDataView.CalcOptionList.FirstOrDefault();
            long csdWillCounts = calcOption.CsdWillDays;
            // A zero or negative count leaves the start date at the system date.
            if (csdWillCounts > 0)
            {
                // Unit "M", in any case, counts months and any other unit counts days; e.g. 10
                // days from 20 May gives 10 May, and AddMonths clamps to month end, so 1 month
                // back from 31 Mar gives the last day of February.
                if (StringUtils.EqualsIgnoreCase(calcOption.DateUnit, "M"))
                {
                    startDate = startDate.AddMonths(-Convert.ToInt32(csdWillCounts));
                }
                else
                {
                    startDate = startDate.AddDays(-Convert.ToInt32(csdWillCounts));
                }
            }

            return startDate;
        }
        #endregion

        #region Property

        /// <summary>
        /// Metadata of the simulated MRP bill, loaded in each constructor.
        /// </summary>
        private Kingdee.BOS.Core.Metadata.FormMetadata _formMetadata;

        /// <summary>
        /// Plan scheme data supplying the plan area orgs and the calculation options.
        /// </summary>
        private PlanSchemaDataView _psDataView;

        private Context _ctx;

        /// <summary>
        /// When true, only materials with planning strategy '0' are offered.
        /// </summary>
        private bool _isOnlyMpsMaterial;

        private bool _isOnlyShowUnCalc;

        #endregion
    }
}
