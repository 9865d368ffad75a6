/*
 * Provides the shared demand-side behaviour for MRP data policies that load demand rows from one
 * target form. BeforeExecuteDataPolicy resets the per-run supply-org map and decides whether the
 * policy returns early. OnPrepareQueryObject restricts the query to the scheme's selected demand
 * options and to the plan areas' demand orgs. BeforeProcessDataEntities collects unusable BOM ids,
 * and PreprocessDataObject then adjusts or cancels each row. CheckBomStatus can only reject BOM
 * ids that are already in unvalidBomIDS. After execution the rows are logged and saved in batches,
 * which clears RelativeDataEntities.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Enu_MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;
using Enu_MrpLogClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogClass;
using Enu_ModelRunMode = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode;
using Enu_MrpDemandExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl;
using Enu_ReserveType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveType;
using Enu_OrgFuncs = Kingdee.BOS.Core.Enums.BOSEnums.Enu_OrgFuncs;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>需求策略--({ProgressMessage})--{Name}</summary>
    [System.Diagnostics.DebuggerDisplay("需求策略--({ProgressMessage})--{Name}")]
    public abstract class AbstractDemandDataPolicy : AbstractMrpDSDataPolicy
    {
        /// <summary>
        /// 需求分录对应的供应组织
        /// </summary>
        public Dictionary<long, long> SupplyOrgDictionary { get; set; }
        /// <summary>
        /// 不允许计算的BOM版本
        /// </summary>
        public List<long> unvalidBomIDS = new List<long>();

        /// <summary>
        /// 需求订单数据实体
        /// </summary>
        protected override Kingdee.BOS.Core.Metadata.EntityElement.Entity EntryEntity
        {
            get
            {
                // Returns null until BusinessInfo is set. InnerSaveObject checks for this and
                // saves nothing in that case.
                if (this.BusinessInfo != null)
                {
                    return this.BusinessInfo.GetEntryEntity("FDemandEntity");
                }
                return null;
            }
        }

        /// <summary>
        /// 需求组织字段
        /// </summary>
        protected abstract Field DemandOrgField
        {
            get;
        }

        /// <summary>
        /// 日志中单据类型的描述
        /// </summary>
        protected abstract string LogKeyString
        {
            get;
        }

        /// <summary>
        /// 日志明细分类
        /// </summary>
        protected abstract Enu_MrpLogDetailClass DetialClass
        {
            get;
        }

        /// <summary>是否启用计划展望期</summary>
        protected override bool CsdDelayBill
        {
            get
            {
                // The planning horizon counts as enabled only for a positive value, so a
                // CsdWillDays of 0 gives false.
                return this.DelayMonths > 0L;
            }
        }

        /// <summary>计划允许展望期</summary>
        protected override long DelayMonths
        {
            get
            {
                // Reads only the first calculation option. First throws if CalcOptionList is
                // empty.
                return this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First<CalcOption>().CsdWillDays;
            }
        }

        /// <summary>日期单位</summary>
        protected override string DateUnit
        {
            get
            {
                return this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First<CalcOption>().DateUnit;
            }
        }

        /// <summary>执行数据包后</summary>
        protected override void AfterExecuteDataPolicy()
        {
            // When demand priority is not considered, the loaded priorities are reset before the
            // rows are logged and saved.
            if (!this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First<CalcOption>().CsdDemandPriority)
            {
                MrpDSDataUtil.ResetDemandPriority(this.Context, this.RelativeDataEntities);
            }
            // The order matters here. The log reports RelativeDataEntities.Count, and
            // InnerSaveObject clears that collection once it has saved.
            this.WriteDemandInfoLog();
            this.RecordLogInfo();
            this.InnerSaveObject();
        }

        /// <summary>
        /// 记录需求分组信息
        /// 用于后续添加日志信息
        /// </summary>
        private void RecordLogInfo()
        {
            // Holds one entry that maps this policy's detail class to its log label.
            var detailClassLogKey = new Dictionary<Enu_MrpLogDetailClass, string>();
            detailClassLogKey.Add(this.DetialClass, this.LogKeyString);
            // AddOrUpdate replaces any entry already stored for the same TargetFormId, so the
            // policy that runs last for a form decides its log key.
            this.MrpGlobalDataContext.DemandFormIdDetailClassLogKeys.AddOrUpdate(
                this.TargetFormId, detailClassLogKey, (key, value) => { return detailClassLogKey; });
        }

        /// <summary>
        /// 执行数据包前
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            // A fresh empty map is created on every run. UpdateDemandRowSupplyOrg does nothing
            // while the map stays empty.
            this.SupplyOrgDictionary = new Dictionary<long, long>();
            // If the base class returns true, that result is passed on at once. Each later check
            // can only add another reason to return true.
            var beforeExecuteDataPolicy = base.BeforeExecuteDataPolicy();
            if (beforeExecuteDataPolicy)
            {
                return beforeExecuteDataPolicy;
            }
            // Returns true when the calculation option has CsdWillQty off and the other option has
            // ForceOverlay on.
            beforeExecuteDataPolicy = !this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First<CalcOption>().CsdWillQty
                && this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First<OtherOption>().ForceOverlay;
            if (beforeExecuteDataPolicy)
            {
                return beforeExecuteDataPolicy;
            }
            // 若启用方案计算过滤需求订单
            if (this.UseSchemeFilter && this.TargetFormMetadata != null)
            {
                string formId = this.TargetFormMetadata.BusinessInfo.GetForm().Id;
                // Gathers the scheme's demand options whose FormId_Id equals the target form id,
                // ignoring case.
                List<DemandOption> list = Enumerable.ToList<DemandOption>(Enumerable.Where<DemandOption>(this.MrpGlobalDataContext.SchemaDataView.DemandOptionList, ((DemandOption w) => StringUtils.EqualsIgnoreCase(w.FormId_Id, formId))));
                // If no option names this form, the result stays false. For example, two options
                // for the form with IsSelect both false give true, and one selected option gives
                // false.
                if (!ListUtils.IsEmpty<DemandOption>(list))
                {
                    beforeExecuteDataPolicy = !Enumerable.Any<DemandOption>(list, ((DemandOption w) => w.IsSelect));
                }
            }
            return beforeExecuteDataPolicy;
        }

        /// <summary>按照物料属性和工艺路线计算数据包之前</summary>
        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            base.BeforeProcessDataEntities(processObjects);
            // Rows with BOM id 0 are left out, so only rows with a BOM are checked.
            List<long> bomIds = new List<long>();
            foreach (DynamicObject dyn in processObjects)
            {
                if (Convert.ToInt64(dyn["BomId_Id"]) != 0)
                {
                    bomIds.Add(Convert.ToInt64(dyn["BomId_Id"]));
                }
            }
            // Without any BOM ids the query is skipped and unvalidBomIDS keeps its current
            // contents.
            if (ListUtils.IsEmpty(bomIds))
            {
                return;
            }
            
            // Joins T_ENG_BOM to a table parameter built from the distinct ids. It selects BOMs
            // whose document status is not 'C' or whose forbid status is not 'A', which are the
            // cases CheckBomStatus reports as unaudited or disabled.
            string strSql = string.Format(@" SELECT A.FID AS FID FROM T_ENG_BOM A INNER JOIN {0} B ON A.FID = B.FID WHERE A.FDOCUMENTSTATUS !='C' OR A.FFORBIDSTATUS !='A' ", StringUtils.GetSqlWithCardinality(bomIds.Distinct().Count(), "@FBOMID", 1, true));
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The parameter carries the same distinct ids whose count was passed to
            // GetSqlWithCardinality.
            sqlParams.Add(new SqlParam("@FBOMID", KDDbType.udt_inttable, bomIds.Distinct().ToArray()));// 等长SQL处理
            DynamicObjectCollection dycol = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, strSql, sqlParams?.ToArray());
            foreach (var dynamic in dycol)
            {
                // The list lives on the instance and is never reset here, so ids collected in
                // earlier calls stay and duplicates are skipped.
                if (!this.unvalidBomIDS.Contains(Convert.ToInt64(dynamic["FID"])))
                {
                    this.unvalidBomIDS.Add(Convert.ToInt64(dynamic["FID"]));
                }
            }
        }

        /// <summary>需求处理前置</summary>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // A cancel set by an earlier step is respected, and nothing further is done.
            if (bCancel)
            {
                return;
            }
            var demandRow = (DemandData)dataEntity;
            // A base demand quantity of zero or less removes the row, so a row with BaseDemandQty
            // 0 never reaches the adjustments below.
            if (demandRow.BaseDemandQty <= 0)
            {
                bCancel = true;
                return;
            }
            // 如果是模拟MRP，直接返回
            if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KdRunSim)
            {
                // In simulation run mode the row is kept exactly as loaded. This skips every
                // adjustment below, including the BOM check.
                return;
            }
            // A row whose material is missing from DSMaterialItems is kept but left unadjusted.
            if (!this.MrpGlobalDataContext.DSMaterialItems.ContainsKey(demandRow.MaterialId_Id))
            {
                return;
            }
            // The customization hook runs before the standard adjustments, so later steps may
            // overwrite the values it sets.
            this.ExtendServiceProvider.GetService<IMRPCustomizePolicy>().UpdateDemandInfo(demandRow, this.ExtendServiceProvider);
            var materialRowView = (MrpMaterialDataForDSView)this.MrpGlobalDataContext.DSMaterialItems[demandRow.MaterialId_Id];
            this.UpdateDemandRowSupplyOrg(dataEntity);
            // The finish date and sort date both start from DemandDate. Later steps may move the
            // finish date, but SortDate keeps this value.
            demandRow.PlanFinishDate = demandRow.DemandDate;
            demandRow.SortDate = demandRow.DemandDate;
            // For safety-stock and inventory forms, this step overwrites DemandDate and
            // PlanFinishDate after SortDate has already been taken from the old date.
            this.UpdateStkDemandRow(demandRow, materialRowView);
            this.UpdateDemandRowViewDate(demandRow, materialRowView);
            this.UpdateDemandRowViewCsdScrap(demandRow, materialRowView);
            this.UpdateDemandDataSource(demandRow);
            //获取，并设置需求工作日历
            this.ProcessDemandWorkCalendar(dataEntity, materialRowView);
            //处理动态释放时间
            this.ProcessDemandReleaseType(dataEntity, materialRowView);
            this.ProcessDemandReserveType(dataEntity, materialRowView);

            // The finish date is recalculated only after the calendar, release type and reserve
            // type have been set on the row.
            MrpDynamicPolicyFactory.UpdateDemandFinishDate(
                        this.Context, this.MrpGlobalDataContext, dataEntity, materialRowView);

            // 清除非预测或者客户计划的需求启动时间字段
            demandRow.PlanStartDate = null;
            // This call may add the SupplierTransparencySearch flag. The check just below reads
            // that flag, so this call must come first.
            this.UpdateDemandRowViewOnSpecialCondition(demandRow, materialRowView);

            // 出库库存组织的取值逻辑；可用库存是按照供应库存组织分组运算，因此，需求所在的出库库存组织需要明确
            // 如果指定了安全库存仓库，那么出库库存组织 = 安全库存仓库所在组织
            // 如果指定了供应组织，且不允许跨组织需求补货，那么出库库存组织 = 供应组织
            // 如果以上条件不满足，那么出库库存组织 = 需求组织
            if (!MrpNetCalcUtil.HasDemandExtendAttribute(demandRow, Enu_MrpDemandExtendControl.SupplierTransparencySearch))
            {
                // Only rows without the SupplierTransparencySearch flag get their out-stock org
                // recalculated. Flagged rows keep their current value.
                MrpDSDataUtil.UpdateDemandInstockOrgId(this.ExtendServiceProvider, demandRow);
            }
            // 校验bom状态，如果不可用，则此行不参于本次mrp计算
            CheckBomStatus(demandRow, ref bCancel);

            // The BOM id and source form are resolved only for rows that are still included after
            // the BOM check.
            if (!bCancel)
            {
                MrpDSDataUtil.UpdateDemandBomId(this.ExtendServiceProvider, demandRow, materialRowView);
                // The source form id is filled from DicDemandTypeMap only when the row has a
                // demand type and a source inter id but no source form id. A demand type missing
                // from the map leaves it empty.
                if (!string.IsNullOrWhiteSpace(demandRow.DemandType) && string.IsNullOrWhiteSpace(demandRow.SrcFormId_Id))
                {
                    if (string.IsNullOrWhiteSpace(demandRow.SrcInterId) == false)
                    {
                        string formId = string.Empty;
                        if (MrpGlobalDataContext.DicDemandTypeMap.TryGetValue(demandRow.DemandType, out formId))
                        {
                            demandRow.SrcFormId_Id = formId;
                        }
                    }
                }
            }            
        }

        /// <summary>校验bom状态</summary>
        protected virtual void CheckBomStatus(DemandData demandRow, ref bool bCancel)
        {
            // Rows without a BOM are never cancelled by this check.
            if (demandRow.BomId_Id <= 0)
            {
                return;
            }
            if (this.unvalidBomIDS.Contains(demandRow.BomId_Id))
            {
                // The bill label falls back to the relation form id when the bill number is blank.
                // The entry label uses the entry sequence, then the entry id, then the inter id.
                // For example, bill SO001 with sequence 3 gives "SO001/3".
                string relationBillNo = ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandRow.RelationBillNo) ? demandRow.RelationFormId_Id : demandRow.RelationBillNo;
                string relationEntrySeq = demandRow.RelationEntrySeq == 0 ? (ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandRow.RelationEntryId) ? demandRow.RelationInterId : demandRow.RelationEntryId) : Convert.ToString(demandRow.RelationEntrySeq);
                string relationSeq = string.Format("{0}/{1}", relationBillNo, relationEntrySeq);
                string strLog = string.Format(
                    ResManager.LoadKDString("需求单据{0}录入BOM版本未审核或已禁用，不参与本次MRP计算",
                    "0151515153522000029625", Kingdee.BOS.Resource.SubSystemType.MFG), relationSeq);
                // Writes a warning and cancels the row. It also sets ExistsDSBomInvalid so the run
                // as a whole records that some demand was dropped because of its BOM.
                this.ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(strLog, Enu_MrpLogClass.Warning, Enu_MrpLogDetailClass.BomInvalid, false);
                bCancel = true;
                this.MrpGlobalDataContext.ExistsDSBomInvalid = true;
            }
        }

        /// <summary>
        /// 将需求中收发组织信息更新到需求表
        /// </summary>
        private void UpdateDemandRowSupplyOrg(DynamicObject processObject)
        {
            // Returns early when the map is empty. This class only ever creates the map empty.
            if (ListUtils.IsEmpty(this.SupplyOrgDictionary))
            {
                return;
            }
            var relationEntryId = Convert.ToInt64(processObject["RelationEntryId"]);
            long supplyOrgId;
            // The map is keyed by relation entry id. A stored value of 0 is treated as no mapping,
            // and the row keeps its current supply org.
            if (this.SupplyOrgDictionary.TryGetValue(relationEntryId, out supplyOrgId)
                && supplyOrgId != 0)
            {
                processObject["SupplyOrgId_Id"] = supplyOrgId;
                // The loaded org object is cleared so that it cannot disagree with the newly set
                // id.
                processObject["SupplyOrgId"] = null;
            }
        }

        /// <summary>更新需求行显示的日期</summary>
        private void UpdateDemandRowViewDate(DemandData demandDataRow, MrpMaterialDataForDSView materialDataRow)
        {
            // Delegates the date adjustment to the dynamic policy factory, which uses the global
            // context and the material row.
            MrpDynamicPolicyFactory.UpdateDelayDemandToStarDate(this.MrpGlobalDataContext,
                demandDataRow, materialDataRow);
        }

        /// <summary>更新安全库存/库存调整单需求行</summary>
        private void UpdateStkDemandRow(DemandData demandDataRow, MrpMaterialDataForDSView materialDataRow)
        {
            // Only safety-stock bills and inventory forms are treated as stock demand, and the
            // form ids are compared ignoring case.
            if (StringUtils.EqualsIgnoreCase(this.TargetFormId, "BD_SAFESTOCKBILL")
                || StringUtils.EqualsIgnoreCase(this.TargetFormId, "STK_Inventory"))
            {
                // Stock demand is dated at the material's StartDate and flagged as Order. Its
                // reserve type is set to the numeric text of NotRequiredReserve, so
                // ProcessDemandReserveType later leaves it alone.
                demandDataRow.DemandDate = demandDataRow.PlanFinishDate = materialDataRow.StartDate;
                MrpNetCalcUtil.AddDemandExtendAttribute(demandDataRow, Enu_MrpDemandExtendControl.Order);
                demandDataRow.ReserveType = Enu_ReserveType.NotRequiredReserve.ToString("D");
            }
        }

        /// <summary>是否计算损耗-更新行上的损耗</summary>
        private void UpdateDemandRowViewCsdScrap(DemandData demandDataRow, MrpMaterialDataForDSView materialDataRow)
        {
            // 如果属性【计算损耗】=False 
            if (!materialDataRow.CsdScrap)
            {
                //计算损耗取“不计算损耗”的计算方式
                demandDataRow.BaseFixScrapQty = demandDataRow.ScrapRate = 0;
            }
        }

        /// <summary>更新需求订单数据来源单据</summary>
        private void UpdateDemandDataSource(DemandData demandDataRow)
        {
            // 来源于预测，销售订单：A；
            // 安全库存：C；库存调整单：D；其它：B
            switch (demandDataRow.RelationFormId_Id)
            {
                // Matches RelationFormId_Id exactly and case-sensitively, unlike the
                // case-insensitive form checks elsewhere. Any unlisted form falls to the default
                // 'B'.
                case "PLN_FORECAST":
                case "SAL_SaleOrder":
                    demandDataRow.DataSource = 'A'.ToString();
                    break;
                case "BD_SAFESTOCKBILL":
                    demandDataRow.DataSource = 'C'.ToString();
                    break;
                case "STK_Inventory":
                    demandDataRow.DataSource = 'D'.ToString();
                    break;
                default:
                    demandDataRow.DataSource = 'B'.ToString();
                    break;
            }
        }

        /// <summary>
        /// 更新需求物料中满足特殊条件的需求行
        /// 更新需求行显示的供应类型，供应组织
        /// </summary>
        protected virtual void UpdateDemandRowViewOnSpecialCondition(DemandData demandDataRow, MrpMaterialDataForDSView materialDataRow)
        {
            // A material with a supply manager gets the SupplierTransparencySearch flag when the
            // row has no supply org, or when its supply org has neither purchase function.
            if (materialDataRow.SupplyManagerId > 0)
            {
                if (demandDataRow.SupplyOrgId_Id <= 0
                    || (!this.MrpGlobalDataContext.HasOrgFunc(this.Context, demandDataRow.SupplyOrgId_Id, Enu_OrgFuncs.MFG_Purchase)
                        && !this.MrpGlobalDataContext.HasOrgFunc(this.Context, demandDataRow.SupplyOrgId_Id, Enu_OrgFuncs.MFG_PURCHASEORG)))
                {
                    // 对于设置了供应商循环寻源参数的物料，需求不能指定供应组织
                    MrpNetCalcUtil.AddDemandExtendAttribute(demandDataRow, Enu_MrpDemandExtendControl.SupplierTransparencySearch);
                }
            }
            // This check is independent of the one above. A row with a supply org that lacks both
            // purchase functions therefore carries both flags.
            if (demandDataRow.SupplyOrgId_Id > 0)
            {
                // 对于指定了供应组织的需求行，做个标识，用于后续的转换逻辑
                MrpNetCalcUtil.AddDemandExtendAttribute(demandDataRow, Enu_MrpDemandExtendControl.SupplyOrg);
            }
        }

        /// <summary>处理需求订单的范围字段</summary>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The base query is prepared first, and this method only appends to its SQLWhere and
            // SQLFrom.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            StringBuilder billFilterSql = new StringBuilder();
            if (this.UseSchemeFilter && this.TargetFormMetadata != null)// 若启用方案计算过滤需求订单
            {
                // The table of the form's first entity supplies the alias used for the form-id
                // column.
                EntityTable demandTable = queryInfo.GetEntityTable(this.TargetFormMetadata.BusinessInfo.Entrys[0].Key);
                // Inner-joins only the demand options that are selected for this scheme's id, so
                // bills without a selected option drop out of the query.
                billFilterSql.AppendFormat(
                    " inner join t_pln_mrpdemandoption mdo on mdo.fid=ho.fid and mdo.fid={0} and mdo.fisselect='1' ",
                    this.MrpGlobalDataContext.SchemaDataView.Id);
                // The form-id condition is added only when the form defines a FormIdFieldName.
                if (!string.IsNullOrWhiteSpace(this.TargetFormMetadata.BusinessInfo.GetForm().FormIdFieldName))
                {
                    billFilterSql.AppendFormat(
                        " and mdo.fformid={0}.{1} ",
                        demandTable.TableNameAs,
                        this.TargetFormMetadata.BusinessInfo.GetForm().FormIdFieldName);
                }
                // 判断是否为模拟PLN参与运算，如果为模拟PLN参与运算单据类型为空
                if (this.BillTypeField != null)
                {
                    // The bill-type condition is added only when the policy has a bill type field.
                    EntityTable queryRunInfoTable = this.GetQueryTableInfo(queryInfo, this.BillTypeField);
                    billFilterSql.AppendFormat(
                        " and mdo.fbilltypeid={0}.{1} ",
                        queryRunInfoTable.TableNameAs,
                        this.BillTypeField.FieldName);
                }
            }
            EntityTable entityTable = this.GetQueryTableInfo(queryInfo, this.DemandOrgField);
            // Holds " and " only when SQLWhere already has text, so that the appended condition
            // joins the existing filter.
            string orderbyStr = string.IsNullOrWhiteSpace(queryObj.SQLWhere) ? "" : " and ";

            // Takes the distinct demand org ids from the plan areas. For example, orgs 100001 and
            // 100002 give "in (100001,100002)".
            var orgIds = this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.DemandOrgId_Id).Distinct();
            if (!ListUtils.IsEmpty(orgIds))
            {
                queryObj.SQLWhere += string.Format("{0} {1}.{2} in ({3}) ", orderbyStr, entityTable.TableNameAs, this.DemandOrgField.FieldName, string.Join(",", orgIds));
            }
            else
            {
                // With no plan-area orgs, the filter becomes org id = -1 rather than leaving the
                // demand org unrestricted.
                queryObj.SQLWhere += string.Format("{0} {1}.{2} = -1 ", orderbyStr, entityTable.TableNameAs, this.DemandOrgField.FieldName);
            }
            // The option join is appended to SQLFrom after the org filter has been built.
            queryObj.SQLFrom += billFilterSql.ToString();
        }

        /// <summary>
        /// 获取并设置需求工作日历
        /// </summary>
        protected virtual void ProcessDemandWorkCalendar(DynamicObject dataEntity, MrpMaterialDataForDSView materialRowView)
        {
            var demandRow = (DemandData)dataEntity;
            // A workshop calendar (type 2) is tried first, but only when the material has a
            // workshop and its ErpClsId is not 1. A row that skips this branch keeps any calendar
            // it already had.
            if (materialRowView.WorkShopId > 0 && Convert.ToInt32(materialRowView.ErpClsId) != 1)
            {
                demandRow.WorkCalId_Id = MrpDSDataUtil.FindWorkCalId(this.MrpGlobalDataContext, materialRowView.WorkShopId, 2);
            }
            if (demandRow.WorkCalId_Id == 0)
            {
                // Falls back to the demand org's calendar (type 1). If that is also 0, the
                // material's own calendar is used.
                demandRow.WorkCalId_Id = MrpDSDataUtil.FindWorkCalId(this.MrpGlobalDataContext, demandRow.DemandOrgId_Id, 1);
            }
            if (demandRow.WorkCalId_Id == 0)
            {
                demandRow.WorkCalId_Id = materialRowView.WorkCalId;
            }
        }

        /// <summary>更新动态释放类型</summary>
        protected virtual void ProcessDemandReleaseType(DynamicObject dataEntity, MrpMaterialDataForDSView materialRowView)
        {
            // Passes the material's underlying DataEntity, not the view, to the shared
            // release-type logic.
            MrpDSDataUtil.ProcessDemandReleaseType(this.ExtendServiceProvider, dataEntity, materialRowView.DataEntity);
        }

        /// <summary>更新需求预留类型</summary>
        protected virtual void ProcessDemandReserveType(DynamicObject dataEntity, MrpMaterialDataForDSView materialRowView)
        {
            var demandRow = (DemandData)dataEntity;
            // A reserve type already on the row, such as the one set for stock forms, is kept.
            // Only a blank value is filled from the material.
            if (string.IsNullOrWhiteSpace(demandRow.ReserveType))
            {
                demandRow.ReserveType = materialRowView.ReserveType;
            }
        }

        /// <summary>写需求日志信息</summary>
        protected virtual void WriteDemandInfoLog()
        {
            // Subclasses with a blank LogKeyString write no summary log.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.LogKeyString))
            {
                return;
            }
            // The count is taken before InnerSaveObject clears the rows.
            string strLog = string.Format(ResManager.LoadKDString("参与本次计算的{0}共{1}张.",
                "015095000003058", Kingdee.BOS.Resource.SubSystemType.MFG), this.LogKeyString, this.RelativeDataEntities.Count);
            Enu_MrpLogClass mrpClass = Enu_MrpLogClass.Information;
            // The four Existing* detail classes are logged as Error, whatever the count. Every
            // other class is logged as Information.
            if (this.DetialClass == Enu_MrpLogDetailClass.ExistingPlanOrder
                || this.DetialClass == Enu_MrpLogDetailClass.ExistingPurRequest
                || this.DetialClass == Enu_MrpLogDetailClass.ExistingMftOrder
                || this.DetialClass == Enu_MrpLogDetailClass.ExistingPurOrder)
            {
                mrpClass = Enu_MrpLogClass.Error;
            }
            // The last argument is true only when at least one row took part.
            this.ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(
                strLog, mrpClass, this.DetialClass, this.RelativeDataEntities.Count > 0);
        }

        /// <summary>保存数据集</summary>
        protected virtual void InnerSaveObject()
        {
            // Nothing is saved without an entry type or without rows, and in that case
            // RelativeDataEntities is not cleared either.
            if (this.EntryEntity == null || this.EntryEntity.DynamicObjectType == null
                || ListUtils.IsEmpty(this.RelativeDataEntities))
            {
                return;
            }
            var processList = this.RelativeDataEntities.ToList<DynamicObject>();
            while (processList.Count > 0)
            {
                // Saves in batches of at most 5000 rows. For example, 12000 rows are saved as
                // batches of 5000, 5000 and 2000.
                var toProcessList = processList.Take(5000).ToList();
                // Primary keys are assigned first so that the new Id can be copied into RowId and
                // SrcRowId before the batch is saved.
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, toProcessList.ToArray(), this.EntryEntity.DynamicObjectType);
                foreach (DynamicObject processRow in toProcessList)
                {
                    processRow["RowId"] = processRow["SrcRowId"] = processRow["Id"];
                }
                MFGDataManagerUtil.SaveData(this.Context, toProcessList, this.EntryEntity.DynamicObjectType, false, true);
                // Removes exactly the saved batch from the front of the list, so the loop ends
                // once every row has been saved.
                processList.RemoveRange(0, toProcessList.Count);
            }
            // Clearing after the save leaves the policy holding no rows. Any later count, such as
            // the one in WriteDemandInfoLog, would then be zero.
            this.RelativeDataEntities.Clear();
        }
        /// <summary>
        /// 仿真MRP处理需求优先级
        /// </summary>
        /// <param name="processObjects"></param>
        /// <param name="demandFormId"></param>
        protected void SimMrpFillPriority(IEnumerable<DynamicObject> processObjects, string demandFormId)
        {
            // Runs only in simulation MRP with demand priority considered. In every other case the
            // rows keep their priorities.
            if (!MrpGlobalDataContext.IsSimMrp
                || !MrpGlobalDataContext.SchemaDataView.CalcOptionList.First<CalcOption>().CsdDemandPriority)
            {
                return;
            }
            DynamicObject simBillData;
            // The simulation bill is read from the option variable. A missing or empty bill leaves
            // the rows unchanged.
            if (MrpGlobalDataContext.Option.TryGetVariableValue<DynamicObject>(
                "SIMMRP_SIMBILLDATAKEY", out simBillData)
                && !ObjectUtils.IsNullOrEmpty(simBillData))
            {
                DynamicObjectCollection simDemands = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(simBillData, "SimuMrpBillEntry", null);
                Dictionary<long, int> entityIdPriorityDic = new Dictionary<long, int>();
                foreach (DynamicObject simDemand in simDemands)
                {
                    string simDemandFormId = DataEntityExtend.GetDynamicValue<string>(simDemand, "FDemandFormId_Id", null);
                    // Only simulation entries whose demand form equals demandFormId are used,
                    // ignoring case.
                    if (!StringUtils.EqualsIgnoreCase(simDemandFormId, demandFormId))
                    {
                        continue;
                    }
                    // 没有优先级的需求不需要处理
                    int Priority = DataEntityExtend.GetDynamicValue<int>(simDemand, "Priority", 0);
                    // Entries with a priority of zero or less are ignored.
                    if (Priority <= 0)
                    {
                        continue;
                    }
                    long SimuMrpDemandId = DataEntityExtend.GetDynamicValue<long>(simDemand, "DemandEntryId", 0);
                    // If several entries share a DemandEntryId, the first one found sets the
                    // priority.
                    if (entityIdPriorityDic.Keys.Contains(SimuMrpDemandId))
                    {
                        continue;
                    }
                    // 仿真需求优先级
                    entityIdPriorityDic.Add(SimuMrpDemandId, Priority);
                }
                // If no usable priority was found, no row is touched.
                if (ListUtils.IsEmpty(entityIdPriorityDic))
                {
                    return;
                }
                foreach (DynamicObject demandRow in processObjects)
                {
                    // RelationEntryId is read as text and parsed. A blank value, "0" or a
                    // non-numeric value is skipped.
                    string demandEntryID = DataEntityExtend.GetDynamicValue<string>(demandRow, "RelationEntryId", null);
                    long iDemandEntryID = 0;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandEntryID) || demandEntryID == "0"
                        || !long.TryParse(demandEntryID, out iDemandEntryID))
                    {
                        // 源单分录存在空值情况，无需处理
                        continue;
                    }
                    int iPriority = 0;
                    // Rows whose entry id has no simulation priority keep their existing Priority.
                    if (entityIdPriorityDic.TryGetValue(iDemandEntryID, out iPriority))
                    {
                        DataEntityExtend.SetDynamicObjectItemValue(demandRow, "Priority", iPriority);
                    }
                }
            }
        }
    }
}
