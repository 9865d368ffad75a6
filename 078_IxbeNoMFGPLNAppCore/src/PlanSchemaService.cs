/*
 * Builds the entry rows of the planning scheme form (direct demand, indirect demand, supply,
 * stock) from approved, non-forbidden bill types, assembles a default scheme, and reads and writes
 * per-user default scheme settings with SQL. Each GetXxxSourceBillTypeInfo method runs
 * GetBillTypeInfo once, then calls an Add helper once per source form to append rows into a
 * collection typed from the scheme form's entry entity. LoadDefaultSchemaData calls those readers
 * plus GetMrpStockInfo inside a form model and sets the default selections on top. The scene
 * methods keep a header row in T_PLN_MRPUSEROPTION keyed by organization, user and key, with batch
 * entries in T_PLN_MRPUSEROPTIONENTRY.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG;
using Enu_DirectDemandSourceType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType;
using Enu_IndirectDemandSourceType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_IndirectDemandSourceType;
using Enu_SupplySourceType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_SupplySourceType;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 计划方案相关服务类
    /// </summary>
    public class PlanSchemaService : IPlanSchemaService
    {
        #region 计划方案数据
        /// <summary>
        /// 读取需求类型源单类型信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>Dynamic Object<PLN_DirectDemandEntry></returns>
        public IEnumerable<DynamicObject> GetDSSourceBillTypeInfo(Context ctx)
        {
            // Bill types are read once and reused by every Add call below, so each form costs one
            // dictionary lookup instead of one query.
            Dictionary<string, List<DynamicObject>> dyBillTypeInfo = this.GetBillTypeInfo(ctx);

            // 取计划选项表单，I计划方案实体.OI - entry
            var formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANSCHEME", true) as FormMetadata;
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FDSEntity");
            // The collection is typed from the FDSEntity entry, so rows created from its item type
            // fit the scheme form's direct demand entry.
            DynamicObjectCollection entryDataEntities = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            
            // Rows appear in call order, forecast first and subcontract request last, and a form
            // with no cached bill types adds nothing.
            this.AddDirectDemandBillTypes(ctx, entryDataEntities, Enu_DirectDemandSourceType.FORECAST, "PLN_FORECAST", _cachedBillTypeInfo: dyBillTypeInfo);
            this.AddDirectDemandBillTypes(ctx, entryDataEntities, Enu_DirectDemandSourceType.SALEORDER, "SAL_SaleOrder", _cachedBillTypeInfo: dyBillTypeInfo);
            // The write-off result form has no bill type, so the helper adds exactly one row with
            // bill type id "0" for it whatever the cache holds.
            this.AddDirectDemandBillTypes(ctx, entryDataEntities, Enu_DirectDemandSourceType.AssignBalanceResult, "PLN_WriteOffResult", _cachedBillTypeInfo: dyBillTypeInfo);
            // For the plan order form the helper keeps only bill types whose PlanStrategy
            // parameter is "0".
            this.AddDirectDemandBillTypes(ctx, entryDataEntities, Enu_DirectDemandSourceType.PLANORDER, "PLN_PLANORDER", _cachedBillTypeInfo: dyBillTypeInfo);
            this.AddDirectDemandBillTypes(ctx, entryDataEntities, Enu_DirectDemandSourceType.KdRO, "PLN_REQUIREMENTORDER", _cachedBillTypeInfo: dyBillTypeInfo);  
            this.AddDirectDemandBillTypes(ctx, entryDataEntities, Enu_DirectDemandSourceType.KdMO, "PRD_MO", _cachedBillTypeInfo: dyBillTypeInfo);
            this.AddDirectDemandBillTypes(ctx, entryDataEntities, Enu_DirectDemandSourceType.KdSUBREQ, "SUB_SUBREQORDER", _cachedBillTypeInfo: dyBillTypeInfo);
            // Rows carry only id values at this point; this call fills their reference properties
            // so callers can read the referenced objects.
            AppServiceContext.DBService.LoadReferenceObject(ctx, entryDataEntities.ToArray(), entryEntity.DynamicObjectType, false);
            return entryDataEntities;
        }

        /// <summary>
        /// 读取间接需求类型源单类型信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>Dynamic Object<PLN_DemandEntry></returns>
        public IEnumerable<DynamicObject> GetDemandSourceBillTypeInfo(Context ctx)
        {
            // Same pattern as the direct demand reader, but rows go into the FDemandEntity entry
            // and every row is created already selected.
            Dictionary<string, List<DynamicObject>> dyBillTypeInfo = this.GetBillTypeInfo(ctx);

            // 取计划选项表单，I计划方案实体.OI - entry
            var formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANSCHEME", true) as FormMetadata;
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FDemandEntity");
            DynamicObjectCollection entryDataEntities = new DynamicObjectCollection(entryEntity.DynamicObjectType);

            // 生产库存更新模式
            int stockPointMode = AppServiceContext.GetMFGService<ICommonService>().
                                GetSystemProfile<int>(ctx, ctx.CurrentOrganizationInfo.ID, "STK_StockParameter", "UpdateStockPoint", 1);

            // Subcontract request, production order and plan order bill types are always added,
            // before any conditional forms.
            this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.KdSubReqOrder, "SUB_SUBREQORDER", dyBillTypeInfo);
            this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.KdMO, "PRD_MO", dyBillTypeInfo);
            this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.KdPL, "PLN_PLANORDER", dyBillTypeInfo);

            // The requirement order form is an indirect demand source only in a multi-organization
            // environment.
            if (ctx.IsMultiOrg)//集团环境
            {
                this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.UrgentRequirementPlan, "PLN_REQUIREMENTORDER", dyBillTypeInfo);
            }


            // 新增3.7版产用核算模式时的领退数据
            if (stockPointMode == 2)
            {
                // With stock update mode 2 (the profile default is 1), seven material issue,
                // return, miscellaneous delivery and transfer forms are added; any other mode
                // leaves them out.
                this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.KdReturnMtrlBill, "PRD_ReturnMtrl", dyBillTypeInfo);
                this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.Picking, "PRD_FeedMtrl", dyBillTypeInfo);
                this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.KdStkMisDelivery, "STK_MisDelivery", dyBillTypeInfo);
                this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.KdStkTransferOut, "STK_TRANSFEROUT", dyBillTypeInfo);                
                this.AddIndirectDemandBillTypes(entryDataEntities,Enu_IndirectDemandSourceType.PickMtrlOfPOToSubReqOrder, "SUB_FEEDMTRL", dyBillTypeInfo);
                this.AddIndirectDemandBillTypes(entryDataEntities,Enu_IndirectDemandSourceType.KdSubReturnMtrlBill, "SUB_RETURNMTRL", dyBillTypeInfo);
                this.AddIndirectDemandBillTypes(entryDataEntities,Enu_IndirectDemandSourceType.KdTransferDirect, "STK_TransferDirect", dyBillTypeInfo);
            }
            // The four forms from here on are added in every mode and environment, after the
            // conditional ones.
            this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.kdREMIndepenReqPlan, "REM_IndepenReqPlan", dyBillTypeInfo);
            this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.kdREMMixedFlowPlan, "REM_MixedFlowPlan", dyBillTypeInfo);
            this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.kdREMProdSubDayPlan, "REM_ProdSubDayPlan", dyBillTypeInfo);
            this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.kdSTK_TRANSFERAPPLY, "STK_TRANSFERAPPLY", dyBillTypeInfo);
            this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.MaterialRequisition, "STK_OutStockApply", dyBillTypeInfo);
            this.AddIndirectDemandBillTypes(entryDataEntities, Enu_IndirectDemandSourceType.OperationRework, "SUB_EXCONSUME", dyBillTypeInfo);

            // Fills the reference properties of the indirect demand rows from their ids before
            // they are returned.
            AppServiceContext.DBService.LoadReferenceObject(ctx, entryDataEntities.ToArray(), entryEntity.DynamicObjectType, false);
            return entryDataEntities;
        }

        /// <summary>
        /// 读取供应类型源单信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>Dynamic Object<PLN_SupplyEntry></returns>
        public IEnumerable<DynamicObject> GetSupplySourceBillTypeInfo(Context ctx)
        {
            // Supply rows go into the FSupplyEntity entry; each Add call passes a fixed priority
            // that is copied onto every row it creates.
            Dictionary<string, List<DynamicObject>> dyBillTypeInfo = this.GetBillTypeInfo(ctx);

            // 取计划选项表单，I计划方案实体.OI - entry
            var formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANSCHEME", true) as FormMetadata;
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
            DynamicObjectCollection entryDataEntities = new DynamicObjectCollection(entryEntity.DynamicObjectType);

            // 生产库存更新模式
            int stockPointMode = AppServiceContext.GetMFGService<ICommonService>().
                                GetSystemProfile<int>(ctx, ctx.CurrentOrganizationInfo.ID, "STK_StockParameter", "UpdateStockPoint", 1);

            if (ctx.IsMultiOrg)//集团环境
            {
                // The requirement order supplies with priority 30 only in a multi-organization
                // environment, the same value used for plan orders below.
                this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.UrgentRequirementPlan, "PLN_REQUIREMENTORDER", 30, dyBillTypeInfo);
            }

            // Fixed priorities: purchase requisition 50, purchase order 60, subcontract request
            // 80, production order 90, plan order 30.
            this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.KdPR, "PUR_Requisition", 50, dyBillTypeInfo);
            this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.KdPO, "PUR_PurchaseOrder", 60, dyBillTypeInfo);
            this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.KdSubReqOrder, "SUB_SUBREQORDER", 80, dyBillTypeInfo);
            this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.KdMO, "PRD_MO", 90, dyBillTypeInfo);
            this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.KdPL, "PLN_PLANORDER", 30, dyBillTypeInfo);

            // Only stock update mode 2 adds the miscellaneous (20), transfer in (10) and direct
            // transfer (10) supply forms.
            if (stockPointMode == 2)
            {
                this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.KdStkMisCellaneous, "STK_MISCELLANEOUS", 20, dyBillTypeInfo);
                this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.TransferInOut, "STK_TRANSFERIN", 10, dyBillTypeInfo);
                this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.KdTransferDirect, "STK_TransferDirect", 10, dyBillTypeInfo);
            }
            // The three forms here get priorities 87, 88 and 89 in every mode.
            this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.kdREMIndepenReqPlan, "REM_IndepenReqPlan", 87, dyBillTypeInfo);
            this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.kdREMMixedFlowPlan, "REM_MixedFlowPlan", 88, dyBillTypeInfo);
            this.AddSupplyBillTypes(ctx, entryDataEntities, Enu_SupplySourceType.kdREMProdSubDayPlan, "REM_ProdSubDayPlan", 89, dyBillTypeInfo);

            AppServiceContext.DBService.LoadReferenceObject(ctx, entryDataEntities.ToArray(), entryEntity.DynamicObjectType, false);
            return entryDataEntities;
        }

        /// <summary>
        /// 获取MRP相关仓库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetMrpStockInfo(Context ctx, List<long> orgIds)
        {
            FormMetadata stockMeta = AppServiceContext.MetadataService.Load(ctx, "BD_STOCK", true) as FormMetadata;
            // Loads stocks that allow MRP planning and are used by one of the given organizations;
            // the id list is joined into the IN clause, e.g. [100, 200] gives "FUSEORGID IN
            // (100,200)", and duplicate ids do not change the result.
            IEnumerable<DynamicObject> stockObjs = AppServiceContext.ViewService.Load(ctx, stockMeta.BusinessInfo.GetDynamicObjectType(),
                    new QueryBuilderParemeter()
                    {
                        IsShowUsed=true,
                        IsShowApproved=true,
                        BusinessInfo = stockMeta.BusinessInfo,
                        FormId = "BD_STOCK",
                        FilterClauseWihtKey = string.Format("FALLOWMRPPLAN='1' AND FUSEORGID IN ({0}) ", string.Join(",", orgIds.Select(orgId => orgId).ToList()))
                    });

            FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANSCHEME", true) as FormMetadata;
            EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FStockEntity");
            // One stock entry row is built per loaded stock, each marked as used.
            DynamicObjectCollection entryDataEntities = new DynamicObjectCollection(entryEntity.DynamicObjectType);
            PlanSchemaDataView.StockOption dynEntryData;
            foreach (DynamicObject stockObj in stockObjs)
            {
                // The view wrapper writes its properties into the new DynamicObject, which is what
                // gets added to the collection.
                dynEntryData = new PlanSchemaDataView.StockOption(new DynamicObject(entryDataEntities.DynamicCollectionItemPropertyType));
                dynEntryData.StockId_Id = Convert.ToInt64(stockObj["Id"]);
                dynEntryData.IsUsedStock = true;
                entryDataEntities.Add(dynEntryData.DataEntity);
            }

            // Resolves the stock reference of each row from the id set above.
            AppServiceContext.DBService.LoadReferenceObject(ctx, entryDataEntities.ToArray(), entryEntity.DynamicObjectType, false);
            return entryDataEntities;
        }

        /// <summary>
        /// 加载计划方案
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lPkId">计划方案内码</param>
        /// <returns>计划方案对象</returns>
        public DynamicObject LoadSchemaData(Context ctx, long lPkId)
        {
            FormMetadata schemaMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANSCHEME", true) as FormMetadata;
            // Loads one scheme by primary key through the cached loader; FirstOrDefault yields
            // null when nothing comes back.
            return MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { lPkId }, schemaMetadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
        }

        /// <summary>
        /// 加载默认方案
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstDSOrgItems">计划区域ID集合</param>
        /// <param name="IsForPlanWorkBench">是否作为生产作业计划平衡默认计划方案</param>
        /// <returns></returns>
        public DynamicObject LoadDefaultSchemaData(Context ctx,
            IEnumerable<DynamicObject> lstDSOrgItems, bool IsForPlanWorkBench = true)
        {
            FormMetadata schemaMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANSCHEME", true) as FormMetadata;
            // The scheme object is held through the MrpCalcBillView wrapper and converted back to
            // DynamicObject on return.
            MrpCalcBillView schemaDataObject = new DynamicObject(schemaMetadata.BusinessInfo.GetDynamicObjectType());
            // Every entry is filled inside the model callback, so the changes land on
            // schemaDataObject through the model bound to it.
            AppServiceContext.CreateDynamicFormModel(ctx, schemaMetadata.BusinessInfo, schemaDataObject, model =>
            {
                // New-data initialization runs first so default entry rows exist before they are
                // cleared or read below.
                model.CreateNewData(schemaDataObject);

                #region 需求类型源单类型信息
                // Only forecast and sale order rows end up selected, overriding the selection the
                // Add helper gave, e.g. requirement order rows become unselected here.
                List<string> LstDirectSelectForm = new List<string>()
                {
                    "PLN_FORECAST",
                    "SAL_SaleOrder", };
                // Forms whose unapproved bills are considered when the scheme is for the plan
                // workbench; the same list is checked for supply rows, where only plan order and
                // requirement order can match.
                List<string> LstCsdNoApproveForm = new List<string>()
                {
                    "SAL_SaleOrder"
                    , "PLN_PLANORDER"
                     , "PLN_REQUIREMENTORDER"
                };
                // 取计划选项表单，I计划方案实体.OI - entry
                Entity entryEntity = schemaMetadata.BusinessInfo.GetEntity("FDSEntity");
                DynamicObjectCollection entryDataEntities = model.GetEntityDataObject(entryEntity);
                // Entry rows made by model initialization are dropped so the entry holds only the
                // rows read below.
                entryDataEntities.Clear();
                IEnumerable<DynamicObject> dynBillTypeObjs = GetDSSourceBillTypeInfo(ctx);
                PlanSchemaDataView.DSOption dynEntryData;
                foreach (var item in dynBillTypeObjs)
                {
                    // Each row is viewed through the DSOption wrapper so flags can be set by
                    // property name on the same object that is then added.
                    dynEntryData = (PlanSchemaDataView.DSOption)item;
                    dynEntryData.IsSelect = LstDirectSelectForm.Contains(dynEntryData.FormId_Id);
                    // With IsForPlanWorkBench false every row gets CsdNoApprove false, whatever
                    // its form.
                    dynEntryData.CsdNoApprove = IsForPlanWorkBench ? LstCsdNoApproveForm.Contains(dynEntryData.FormId_Id) : false;
                    entryDataEntities.Add(item);
                }
                #endregion

                #region 间接需求类型源单类型信息
                Entity entryEntityDemand = schemaMetadata.BusinessInfo.GetEntity("FDemandEntity");
                DynamicObjectCollection entryDataEntitiesDemand = model.GetEntityDataObject(entryEntityDemand);
                entryDataEntitiesDemand.Clear();
                IEnumerable<DynamicObject> dynBillTypeObjsDemand = GetDemandSourceBillTypeInfo(ctx);
                PlanSchemaDataView.DemandOption dynEntryDataDemand;
                foreach (var item in dynBillTypeObjsDemand)
                {
                    dynEntryDataDemand = (PlanSchemaDataView.DemandOption)item;
                    // Every indirect demand row is selected, with no form-based choice.
                    dynEntryDataDemand.IsSelect = true;
                    entryDataEntitiesDemand.Add(item);
                }
                #endregion

                #region 供应类型源单类型信息
                Entity entryEntitySupply = schemaMetadata.BusinessInfo.GetEntity("FSupplyEntity");
                DynamicObjectCollection entryDataEntitiesSupply = model.GetEntityDataObject(entryEntitySupply);
                entryDataEntitiesSupply.Clear();
                IEnumerable<DynamicObject> dynBillTypeObjsSupply = GetSupplySourceBillTypeInfo(ctx);
                PlanSchemaDataView.SupplyOption dynEntryDataSupply;
                foreach (var item in dynBillTypeObjsSupply)
                {
                    dynEntryDataSupply = (PlanSchemaDataView.SupplyOption)item;
                    dynEntryDataSupply.IsSelect = true;
                    // Supply rows are all selected; CsdNoApprove follows the same workbench rule
                    // as the direct demand rows.
                    dynEntryDataSupply.CsdNoApprove = IsForPlanWorkBench ? LstCsdNoApproveForm.Contains(dynEntryDataSupply.FormId_Id) : false;
                    entryDataEntitiesSupply.Add(item);
                }
                #endregion

                // With no plan area items the callback stops here, so plan area, stock,
                // calculation range and other factor settings, including IsProductLinePlan, keep
                // their initialized values.
                if (lstDSOrgItems.Count() <= 0)
                    return;

                #region 计划区域信息
                Entity entryEntityPlanArea = schemaMetadata.BusinessInfo.GetEntity("FPlanAreaEntity");
                DynamicObjectCollection entryDataEntitiesPlanArea = model.GetEntityDataObject(entryEntityPlanArea);
                entryDataEntitiesPlanArea.Clear();
                // The passed plan area objects are added as they are into the scheme's plan area
                // entry.
                foreach (var item in lstDSOrgItems)
                {
                    entryDataEntitiesPlanArea.Add(item);
                }
                #endregion

                #region 计划仓库
                List<long> ListOrgId = new List<long>();
                // Both demand and supply organization ids of each plan area are collected, so an
                // organization used in either role contributes its MRP stocks.
                ListOrgId.AddRange(lstDSOrgItems.Select(o => ((PlanSchemaDataView.PlanAreaOption)o).DemandOrgId_Id));
                ListOrgId.AddRange(lstDSOrgItems.Select(o => ((PlanSchemaDataView.PlanAreaOption)o).SupplyOrgId_Id));

                Entity entryEntityStock = schemaMetadata.BusinessInfo.GetEntity("FStockEntity");
                DynamicObjectCollection entryDataEntitiesStock = model.GetEntityDataObject(entryEntityStock);
                entryDataEntitiesStock.Clear();
                // Stock rows come back typed for the FStockEntity entry and are added after the
                // initialized rows are cleared.
                IEnumerable<DynamicObject> mrpStockObjs = GetMrpStockInfo(ctx, ListOrgId);
                foreach (var item in mrpStockObjs)
                {
                    entryDataEntitiesStock.Add(item);
                }
                #endregion

                #region 计算范围
                Entity entryEntityCalcSub = schemaMetadata.BusinessInfo.GetEntity("FCalcSubEntity");
                DynamicObjectCollection entryDataEntitiesCalcSub = model.GetEntityDataObject(entryEntityCalcSub);
                // The calculation range entry is read as its first row created during new-data
                // initialization.
                PlanSchemaDataView.CalcOption calcOption =
                    (PlanSchemaDataView.CalcOption)entryDataEntitiesCalcSub.FirstOrDefault();
                //计算范围的现用现领 追加加工单的选定以及计算日期默认为999
                calcOption.CsdWillDays = 999;
                // Together with the 999-day value above, this turns on considering quantities in
                // that window.
                calcOption.CsdWillQty = true;
                #endregion

                #region 其他因素
                Entity entryEntityOtherSub = schemaMetadata.BusinessInfo.GetEntity("FOtherSubEntity");
                DynamicObjectCollection entryDataEntitiesOtherSub = model.GetEntityDataObject(entryEntityOtherSub);
                PlanSchemaDataView.OtherOption otherOption =
                    (PlanSchemaDataView.OtherOption)entryDataEntitiesOtherSub.FirstOrDefault();
                // The header field IsProductLinePlan mirrors the workbench flag, and force overlay
                // is always switched on.
                schemaDataObject.DataEntity["IsProductLinePlan"] = IsForPlanWorkBench;
                otherOption.ForceOverlay = true;
                #endregion
            });
            // The object returned is the one the model filled.
            return schemaDataObject;
        }

        /// <summary>
        /// 获取方案ID列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="types">需求类型集合</param>
        /// <returns>计划方案ID列表</returns>
        public List<long> GetSchemaIdsInScope(Context ctx, List<Enu_DirectDemandSourceType> types)
        {
            // DISTINCT keeps one id per scheme even when several selected direct demand rows of
            // that scheme match.
            string sql = "select distinct t1.fid from T_PLN_MRPOPTION t1 inner join T_PLN_MRPDSOPTIONENTRY t2 on t1.fid=t2.fid  ";
            sql += " where t2.FISSELECT=1 ";
            foreach (Enu_DirectDemandSourceType item in types)
            {
                // Each type adds one more AND condition on the same entry row's FFORMTYPE, using
                // the enum's integer value; e.g. [SALEORDER] returns schemes with a selected sale
                // order row, and an empty list returns every scheme with any selected row.
                sql += string.Format(" and t2.FFORMTYPE = ({0}) ", (int)item);
            }

            // Each result row holds the scheme id in its first column, converted to long.
            DynamicObjectCollection bosObjects = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, new SqlParam[0]);
            IEnumerable<long> schemaIds = from c in bosObjects
                                            select Convert.ToInt64(c[0]);
            return schemaIds.ToList();
        }

        /// <summary>
        /// 获取计划方案对应默认的源单类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>源单类型对象</returns>
        public Dictionary<string, DynamicObject> GetDefaultBillTypeIds(Context ctx)
        {
            // Works from a fresh bill type dictionary, so clearing lists below affects no other
            // caller.
            Dictionary<string, List<DynamicObject>> billTypeObjects = this.GetBillTypeInfo(ctx);

            // Returns null when no bill types exist or none of the three forms yields a default.
            if (billTypeObjects != null && billTypeObjects.Count() > 0)
            {
                Dictionary<string, DynamicObject> defaults = new Dictionary<string, DynamicObject>();
                // 生产订单
                List<DynamicObject> objs = new List<DynamicObject>();
                // TryGetValue replaces the new list; for a missing form objs becomes null and the
                // checks below skip it.
                billTypeObjects.TryGetValue("PRD_MO", out objs);
                if (objs != null && objs.Count() > 0)
                {
                    // The value added is the first bill type flagged FIsDefault "1" and may be
                    // null when none is flagged.
                    defaults.Add("PRD_MO", objs.Where(o => o["FIsDefault"].ToString() == "1").FirstOrDefault());
                }
                // Clears the list taken from the local dictionary before the next lookup reuses
                // the variable.
                if (objs != null) { objs.Clear(); }
                // 委外需求订单 
                billTypeObjects.TryGetValue("SUB_SUBREQORDER", out objs);
                if (objs != null && objs.Count() > 0)
                {
                    // For subcontract requests a flagged default is used first; otherwise the
                    // fixed bill type id on the else branch is looked up, which may also yield
                    // null.
                    DynamicObject subReqOrderBilltype = objs.Where(o => o["FIsDefault"].ToString() == "1").FirstOrDefault();
                    if (subReqOrderBilltype != null)
                        defaults.Add("SUB_SUBREQORDER", subReqOrderBilltype);
                    else//设置单据类型为需求订单默认类型
                        defaults.Add("SUB_SUBREQORDER", objs.Where(o => o["FBillTypeId"].ToString() == "93904bf745d84ae0ad08da30949754e0").FirstOrDefault());
                }

                // The purchase requisition lookup follows the same default-flag rule as production
                // orders.
                if (objs != null) { objs.Clear(); }

                // 采购申请单
                billTypeObjects.TryGetValue("PUR_Requisition", out objs);
                if (objs != null && objs.Count() > 0)
                {
                    defaults.Add("PUR_Requisition", objs.Where(o => o["FIsDefault"].ToString() == "1").FirstOrDefault());
                }

                // The dictionary is created just above, so this returns it whenever at least one
                // form was added.
                if (defaults != null && defaults.Count() > 0)
                {
                    return defaults;
                }
            }

            return null;
        }
        #endregion

        #region 统一MRP方案场景化
        /// <summary>
        /// 获取默认统一MRP方案
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>统一MRP方案内码</returns>
        public long GetMrpDefaultSchemeIdByScene(Context ctx, string key = "MRP")
        {
            // sql
            List<SqlParam> parameters = new List<SqlParam>();
            // The join to T_PLN_MRPOPTION drops settings whose scheme no longer exists, so such a
            // setting reads as no default.
            string stringSql = @" 
SELECT T0.FSCHEMEID 
FROM T_PLN_MRPUSEROPTION T0
INNER JOIN T_PLN_MRPOPTION TMOP ON TMOP.FID=T0.FSCHEMEID 
WHERE T0.FORGID=@FORGID AND T0.FUSERID=@FUSERID AND T0.FKEY=@FKEY ";

            // Parameters pin the lookup to the current organization, current user and scene key.
            parameters.Add(new SqlParam("@FORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            parameters.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
            parameters.Add(new SqlParam("@FKEY", KDDbType.String, key));

            DynamicObjectCollection data = AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                stringSql, null, null, CommandType.Text, parameters.ToArray());

            if (data != null && data.Count > 0)
            {
                // When several rows match, the last one returned supplies the scheme id.
                return Convert.ToInt64(data.LastOrDefault()["FSCHEMEID"]);
            }

            // 0 means no stored setting with an existing scheme for this organization, user and
            // key.
            return 0;
        }

        /// <summary>
        /// 获取默认统一MRP方案集，无则返回空
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>统一MRP方案集</returns>
        public DynamicObjectCollection GetMrpDefaultSchemeId4Batch(Context ctx, string key = "BatchMRP")
        {
            // sql 
            List<SqlParam> parameters = new List<SqlParam>();
            // Returns the batch entries in sequence order, keeping only entries whose scheme still
            // exists; DISTINCT drops identical entry rows.
            string stringSql = @" 
SELECT DISTINCT E.FSEQNUMBER, E.FSCHEMEID, E.FISMPSPLAN, E.FISMRPPLAN, E.FISONLYSHOWUNCALCSO 
FROM T_PLN_MRPUSEROPTIONENTRY E 
INNER JOIN T_PLN_MRPUSEROPTION T ON T.FID=E.FID 
INNER JOIN T_PLN_MRPOPTION TMOP ON TMOP.FID=E.FSCHEMEID 
where T.FORGID=@FORGID and T.FUSERID=@FUSERID and T.FKEY=@FKEY ORDER BY E.FSEQNUMBER ";

            parameters.Add(new SqlParam("@FORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            parameters.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
            parameters.Add(new SqlParam("@FKEY", KDDbType.String, key));

            // The collection is returned as is, so callers must handle a null or empty result
            // themselves.
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx, stringSql, null, null, CommandType.Text, parameters.ToArray());
        }

        /// <summary>
        /// 获取统一MRP设置ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>单场景设置ID</returns>
        public long GetMrpDefaultIdByScene(Context ctx, string key = "MRP")
        {
            // sql
            List<SqlParam> parameters = new List<SqlParam>();
            // Unlike the scheme lookup, this reads the header id with no join, so it finds a
            // header even when its scheme is gone.
            string stringSql = @" 
SELECT T0.FID 
FROM T_PLN_MRPUSEROPTION T0 
WHERE T0.FORGID=@FORGID AND T0.FUSERID=@FUSERID AND T0.FKEY=@FKEY ";

            parameters.Add(new SqlParam("@FORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            parameters.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
            parameters.Add(new SqlParam("@FKEY", KDDbType.String, key));

            DynamicObjectCollection data = AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                stringSql, null, null, CommandType.Text, parameters.ToArray());

            if (data != null && data.Count > 0)
            {
                // When several headers match, the id of the last one returned is used; 0 below
                // means no header.
                return Convert.ToInt64(data.LastOrDefault()["FID"]);
            }

            return 0;
        }
        /// <summary>
        /// 获取统一MRP批量配置主键集
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="key">场景Key</param>
        /// <returns>统一MRP批量配置单据ID集</returns>
        private List<long> GetMrpDefaultIdsByScene(Context ctx, string key = "MRP")
        {
            // Returns every header id for the organization, user and key, so callers can detect
            // more than one header.
            List<long> ids = new List<long>();

            // sql
            List<SqlParam> parameters = new List<SqlParam>();
            string stringSql = @" 
SELECT T0.FID 
FROM T_PLN_MRPUSEROPTION T0 
WHERE T0.FORGID=@FORGID AND T0.FUSERID=@FUSERID AND T0.FKEY=@FKEY ";

            parameters.Add(new SqlParam("@FORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            parameters.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
            parameters.Add(new SqlParam("@FKEY", KDDbType.String, key));

            DynamicObjectCollection bosObjects = AppServiceContext.DBService.ExecuteDynamicObject(ctx,
                stringSql, null, null, CommandType.Text, parameters.ToArray());
            foreach (var item in bosObjects)
            {
                ids.Add(Convert.ToInt64(item["FID"]));
            }

            return ids;
        }
        /// <summary>
        /// 保存统一MRP主方案到单场景设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="schemaId">统一MRP方案内码</param>
        /// <param name="key">场景Key</param>
        public void SaveMrpDefaultSchemeIdByScene(Context ctx, long schemaId, string key = "MRP")
        {
            string sql = string.Empty;
            List<SqlParam> parameters = new List<SqlParam>();

            // 存在单场景设置就更新，否则新增
            if (this.GetMrpDefaultSchemeIdByScene(ctx, key) != 0)
            {
                // The update branch is taken when GetMrpDefaultSchemeIdByScene finds a setting
                // whose scheme still exists; because of that join, a header pointing at a removed
                // scheme reads as 0 and takes the insert branch.
                sql = "UPDATE T_PLN_MRPUSEROPTION SET FSCHEMEID=@FSCHEMEID  WHERE FORGID=@FORGID and FUSERID=@FUSERID and FKEY=@FKEY";
                parameters.Add(new SqlParam("@FSCHEMEID", KDDbType.Int64, schemaId));
                parameters.Add(new SqlParam("@FORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
                parameters.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
                parameters.Add(new SqlParam("@FKEY", KDDbType.String, key));

                AppServiceContext.DBService.Execute(ctx, sql, parameters);
            }
            else
            {
                DynamicObjectCollection data = AppServiceContext.DBService.ExecuteDynamicObject(
                    ctx, "select max(fid) MAXFID from T_PLN_MRPUSEROPTION ");
                // The new header id is the current maximum FID in the table plus one, e.g. a
                // maximum of 41 gives FID 42.
                long fid = (data != null && data.Count > 0) ? Convert.ToInt64(data.FirstOrDefault()["MAXFID"]) : 0;

                sql = "INSERT INTO T_PLN_MRPUSEROPTION(FID,FORGID,FUSERID,FKEY,FSCHEMEID) VALUES (@FID,@FORGID,@FUSERID,@FKEY,@FSCHEMEID)";
                // fid holds the maximum here, so the increment is applied when the parameter is
                // built.
                parameters.Add(new SqlParam("@FID", KDDbType.Int64, fid + 1));
                parameters.Add(new SqlParam("@FORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
                parameters.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
                parameters.Add(new SqlParam("@FKEY", KDDbType.String, key));
                parameters.Add(new SqlParam("@FSCHEMEID", KDDbType.Int64, schemaId));

                AppServiceContext.DBService.Execute(ctx, sql, parameters);
            }
        }

        /// <summary>
        /// 保存统一MRP批量配置到单场景设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="schemeTupleLst">配置 row , schemeId, entryIsMPS， entryIsMRP, showUncalcBill </param>
        /// <param name="key">场景Key</param>
        public void SaveMrpDefaultSchemeId4Batch(Context ctx, List<Tuple<int, long, string, string, string>> schemeTupleLst, string key = "BatchMRP")
        {
            // 现有数据
            List<long> ids = GetMrpDefaultIdsByScene(ctx, key);
            // newCombination stays true unless exactly one existing header is reused.
            long fid = 0;
            bool newCombination = true;

            if (!ids.IsEmpty())//现有定义
            {
                // With two or more headers all are deleted and a fresh one is inserted; with
                // exactly one its entries are replaced in place.
                if (ids.Count > 1)//数据有问题直接删除，统一走insert
                {
                    DeleteMrpDefaultScheme4Batch(ctx, ids, key);
                }
                else
                {
                    fid = ids.First();
                    // Passing true deletes the header's old entries before the new ones are
                    // inserted.
                    SaveMrpDefaultSchemeEntry4Batch(ctx, fid, schemeTupleLst, true);
                    newCombination = false;
                }
            }

            if (newCombination)
            {
                string sql = string.Empty;
                List<SqlParam> parameters = new List<SqlParam>();

                DynamicObjectCollection data = AppServiceContext.DBService.ExecuteDynamicObject(
                    ctx, "select max(fid) MAXFID from T_PLN_MRPUSEROPTION ");
                // Here the increment is applied at once, with 1 used when the query returns no
                // row.
                fid = (data != null && data.Count > 0) ? Convert.ToInt64(data.FirstOrDefault()["MAXFID"]) + 1 : 1;

                // The batch header stores no FSCHEMEID; the schemes live only in the entry rows
                // saved next.
                sql = "INSERT INTO T_PLN_MRPUSEROPTION(FID,FORGID,FUSERID,FKEY) VALUES (@FID,@FORGID,@FUSERID,@FKEY)";
                parameters.Add(new SqlParam("@FID", KDDbType.Int64, fid));
                parameters.Add(new SqlParam("@FORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
                parameters.Add(new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId));
                parameters.Add(new SqlParam("@FKEY", KDDbType.String, key));

                AppServiceContext.DBService.Execute(ctx, sql, parameters);

                // 保存子项
                SaveMrpDefaultSchemeEntry4Batch(ctx, fid, schemeTupleLst, false);
            }
        }
        #endregion

        #region 方案数量与系统参数
        /// <summary>
        /// 获取设置了计划区域的计划方案数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>计划方案数量</returns>
        public long GetRightSchemeCount(Context ctx)
        {
            // Schemes joined to their plan area rows repeat once per row, so COUNT(DISTINCT)
            // counts each scheme once, e.g. one scheme with three plan areas counts 1.
            string sql = "SELECT COUNT(DISTINCT A.FID) FROM T_PLN_MRPOPTION A INNER JOIN T_PLN_MRPPLANAREAOPTION B ON A.FID = B.FID ";
            return AppServiceContext.DBService.ExecuteScalar<long>(ctx, sql, 0L, new SqlParam[0]);
        }

        /// <summary>
        /// 获取已审核的计划方案数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>计划方案数量</returns>
        public long GetStdRightSchemeCount(Context ctx)
        {
            // Counts scheme headers whose document status is 'C'.
            string sql = "SELECT COUNT(FID) FROM T_PLN_MRPOPTION WHERE FDOCUMENTSTATUS = 'C' ";
            return AppServiceContext.DBService.ExecuteScalar<long>(ctx, sql, 0L, new SqlParam[0]);
        }

        /// <summary>
        /// 启用计划系统参数中的预留
        /// </summary>
        /// <param name="ctx">上下文</param>
        public void PLNSysParamEnableReserve(Context ctx)
        {
            StringBuilder sql = new StringBuilder();
            // The dialect marker lets the statement text per database type below run as written.
            sql.AppendLine("/*dialect*/ ");
            switch (ctx.DatabaseType)
            {
                // On SQL Server the XML is read into a variable, its first IsEnableReserve text
                // node is replaced with "True", and the column is written back.
                case DatabaseType.MS_SQL_Server:
                    sql.AppendLine("DECLARE @xml XML ");
                    sql.AppendLine("SET @xml=(select FPARAMETERS from T_BAS_SysParameter WHERE FID ='c56fe79f-8087-477a-aea8-7d2ce3101520') ");
                    sql.AppendLine("SET @xml.modify('replace value of (/BillHead/IsEnableReserve/text())[1] with \"True\" ') ");
                    sql.AppendLine("UPDATE T_BAS_SysParameter SET FPARAMETERS = @xml WHERE FID ='c56fe79f-8087-477a-aea8-7d2ce3101520' ");
                    break;
                // On the Oracle types the same node is replaced in place with updatexml.
                case DatabaseType.Oracle:
                case DatabaseType.Oracle9:
                case DatabaseType.Oracle10:
                    sql.AppendLine("update T_BAS_SysParameter set FPARAMETERS = updatexml(FPARAMETERS,'/BillHead/IsEnableReserve/text()','True') ");
                    sql.AppendLine("where FID ='c56fe79f-8087-477a-aea8-7d2ce3101520' ");
                    break;
            }
            // For any other database type the text holds only the dialect marker and no update.
            AppServiceContext.DBService.Execute(ctx, sql.ToString());
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 按表单分组读取已审核未禁用的单据类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>表单标识 - 单据类型集合</returns>
        private Dictionary<string, List<DynamicObject>> GetBillTypeInfo(Context ctx)
        {
            // Keys are form ids from FBillFormId; each value lists that form's bill types in query
            // order.
            Dictionary<string, List<DynamicObject>> billTypeInfo = new Dictionary<string, List<DynamicObject>>();
            billTypeInfo.Clear();
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" select t1.FBillTypeId,t2.FName as FBillTypeName ");
            sql.AppendLine("          ,t1.FBillFormId as FFormId,t1.FIsDefault as FIsDefault ");
            sql.AppendLine(" from t_bas_billtype t1 ");
            // The inner join on the user's locale drops bill types with no name in that locale.
            sql.AppendLine(" inner join t_bas_billtype_l t2 on t1.fbilltypeid=t2.fbilltypeid and t2.FLocaleId=@FLocaleId ");
            // Only bill types with document status 'C' and forbid status other than 'B' are read.
            sql.AppendFormat(" where FDOCUMENTSTATUS ='{0}' and FFORBIDSTATUS<>'{1}' ", 'C', 'B');
            SqlParam[] parameters = new SqlParam[] { new SqlParam("@FLocaleId", KDDbType.Int32, ctx.UserLocale.LCID) };
            IEnumerable<DynamicObject> billTypeObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql.ToString(), null, null, CommandType.Text, parameters);
            if (billTypeObjs != null)
            {
                // Grouping by FFormId builds one dictionary entry per form, so a lookup by form id
                // gives all its bill types.
                var groups = billTypeObjs.GroupBy(o => o.GetDynamicObjectItemValue<string>("FFormId", null));
                foreach (var group in groups)
                {
                    billTypeInfo[group.Key] = group.ToList();
                }
            }
            return billTypeInfo;
        }

        /// <summary>
        /// 添加需求类型源单类型分录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryDataEntities">分录集合</param>
        /// <param name="demandSourceType">需求来源类型</param>
        /// <param name="formId">源单表单标识</param>
        /// <param name="_cachedBillTypeInfo">单据类型信息</param>
        private void AddDirectDemandBillTypes(Context ctx, DynamicObjectCollection entryDataEntities, Enu_DirectDemandSourceType demandSourceType, string formId, Dictionary<string, List<DynamicObject>> _cachedBillTypeInfo)
        {
            // A null collection is rejected up front so no row is built for nowhere.
            if (entryDataEntities == null)
            {
                throw new ArgumentNullException("entryDataEntities");
            }
            PlanSchemaDataView.DSOption dsOption = null;
            // 组织间需求核销结果没有单据类型
            if (formId == "PLN_WriteOffResult")
            {
                // The single write-off row carries the form, the enum value as FormType text and
                // bill type id "0".
                dsOption = new PlanSchemaDataView.DSOption(new DynamicObject(entryDataEntities.DynamicCollectionItemPropertyType));
                dsOption.FormId_Id = formId;
                dsOption.FormType = ((int)demandSourceType).ToString();
                dsOption.BillTypeId_Id = "0";
                entryDataEntities.Add(dsOption.DataEntity);
                return;
            }
            List<DynamicObject> billTypes = new List<DynamicObject>();
            // TryGetValue overwrites the new list; a form absent from the cache leaves billTypes
            // null and adds no rows.
            _cachedBillTypeInfo.TryGetValue(formId, out billTypes);
            if (billTypes != null)
            {
                foreach (DynamicObject billType in billTypes)
                {
                    // The bill type id is read before the plan order check because the parameter
                    // load needs it.
                    string billTypeId = Convert.ToString(billType["FBillTypeId"]);
                    // 计划订单只取计划策略为MRP的单据类型
                    if (formId == "PLN_PLANORDER"
                        && Convert.ToString(AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, "PLN_PlanOrderBillTypeParam", billTypeId, true)["PlanStrategy"]) != "0")
                    {
                        continue;
                    }
                    dsOption = new PlanSchemaDataView.DSOption(new DynamicObject(entryDataEntities.DynamicCollectionItemPropertyType));
                    dsOption.FormId_Id = formId;
                    dsOption.FormType = ((int)demandSourceType).ToString();
                    dsOption.BillTypeId_Id = billTypeId;
                    // Rows start unselected; the condition below reads as (sale order AND business
                    // type not "STRAIGHT") OR requirement order, since && binds tighter than ||,
                    // e.g. a sale order type with business type "STRAIGHT" stays unselected.
                    dsOption.IsSelect = false;
                    // 非直运销售订单及需求单默认选中
                    if (formId == "SAL_SaleOrder"
                        && Convert.ToString(AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, "Sal_SaleOrderBillTypeParaSetting", billTypeId, true)["BusinessType"]) != "STRAIGHT"
                        || formId == "PLN_REQUIREMENTORDER")
                    {
                        dsOption.IsSelect = true;
                    }
                    // Each kept bill type adds one row, so a form with three approved bill types
                    // adds three rows.
                    entryDataEntities.Add(dsOption.DataEntity);
                }
            }
        }

        /// <summary>
        /// 添加间接需求类型源单类型分录
        /// </summary>
        /// <param name="entryDataEntities">分录集合</param>
        /// <param name="demandSourceType">间接需求来源类型</param>
        /// <param name="formId">源单表单标识</param>
        /// <param name="_cachedBillTypeInfo">单据类型信息</param>
        private void AddIndirectDemandBillTypes(DynamicObjectCollection entryDataEntities, Enu_IndirectDemandSourceType demandSourceType, string formId, Dictionary<string, List<DynamicObject>> _cachedBillTypeInfo)
        {
            if (entryDataEntities == null)
            {
                throw new ArgumentNullException("entryDataEntities");
            }
            PlanSchemaDataView.DemandOption demandOption = null;
            List<DynamicObject> billTypes = new List<DynamicObject>();
            // No bill type parameters are consulted here, so every cached bill type of the form
            // becomes a row.
            _cachedBillTypeInfo.TryGetValue(formId, out billTypes);
            if (billTypes != null)
            {
                foreach (DynamicObject billType in billTypes)
                {
                    // Rows record the form, bill type id and the indirect demand enum value as
                    // text, and are always selected.
                    demandOption = new PlanSchemaDataView.DemandOption(new DynamicObject(entryDataEntities.DynamicCollectionItemPropertyType));
                    demandOption.FormId_Id = formId;
                    demandOption.FormType = ((int)demandSourceType).ToString();
                    demandOption.BillTypeId_Id = Convert.ToString(billType["FBillTypeId"]);
                    demandOption.IsSelect = true;
                    entryDataEntities.Add(demandOption.DataEntity);
                }
            }
        }

        /// <summary>
        /// 添加供应类型源单类型分录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryDataEntities">分录集合</param>
        /// <param name="supplySourceType">供应来源类型</param>
        /// <param name="formId">源单表单标识</param>
        /// <param name="priority">优先级</param>
        /// <param name="_cachedBillTypeInfo">单据类型信息</param>
        private void AddSupplyBillTypes(Context ctx, DynamicObjectCollection entryDataEntities, Enu_SupplySourceType supplySourceType, string formId, int priority, Dictionary<string, List<DynamicObject>> _cachedBillTypeInfo)
        {
            // Only purchase order bill types are filtered here; all other forms add one row per
            // cached bill type.
            if (entryDataEntities == null)
            {
                throw new ArgumentNullException("entryDataEntities");
            }
            PlanSchemaDataView.SupplyOption supplyOption = null;
            List<DynamicObject> billTypes = new List<DynamicObject>();
            _cachedBillTypeInfo.TryGetValue(formId, out billTypes);
            if (billTypes != null)
            {
                foreach (DynamicObject billType in billTypes)
                {
                    // 费用采购、资产采购订单不作为供应
                    if (formId == "PUR_PurchaseOrder")
                    {
                        string businessType = Convert.ToString(AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, "PUR_OrderParam", Convert.ToString(billType["FBillTypeId"]), true)["BusinessType"]);
                        // The business type comes from each bill type's purchase order parameters,
                        // and bill types with those two codes are skipped.
                        if (new List<string>() { "FYCG", "ZCCG" }.Contains(businessType))
                        {
                            continue;
                        }
                    }
                    // Each row carries the form, bill type, supply enum value as text and the
                    // caller's priority, and is selected.
                    supplyOption = new PlanSchemaDataView.SupplyOption(new DynamicObject(entryDataEntities.DynamicCollectionItemPropertyType));
                    supplyOption.FormId_Id = formId;
                    supplyOption.BillTypeId_Id = Convert.ToString(billType["FBillTypeId"]);
                    supplyOption.FormType = ((int)supplySourceType).ToString();
                    // The priority comes straight from the caller, so every bill type of one form
                    // shares it.
                    supplyOption.Priority = priority;
                    supplyOption.IsSelect = true;
                    entryDataEntities.Add(supplyOption.DataEntity);
                }
            }
        }

        /// <summary>
        /// 保存统一MRP批量配置子项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optionId">单场景设置ID</param>
        /// <param name="schemeTupleLst">配置 row , schemeId, entryIsMPS， entryIsMRP, showUncalcBill </param>
        /// <param name="isDelete">是否先删除现有子项</param>
        private void SaveMrpDefaultSchemeEntry4Batch(Context ctx, long optionId, List<Tuple<int, long, string, string, string>> schemeTupleLst, bool isDelete)
        {
            // With isDelete the header's existing entries are removed first, so the saved entries
            // replace rather than add to them.
            if (isDelete)
            {
                List<SqlParam> parameters = new List<SqlParam>();
                string sql = "DELETE FROM T_PLN_MRPUSEROPTIONENTRY WHERE FID=@FID";
                parameters.Add(new SqlParam("@FID", KDDbType.Int64, optionId));
                AppServiceContext.DBService.Execute(ctx, sql, parameters);
            }

            // One sequence id is taken per tuple, so entryIds[i] pairs with schemeTupleLst[i] in
            // the loop below.
            long[] entryIds = AppServiceContext.DBService.GetSequenceInt64(ctx, "T_PLN_MRPUSEROPTIONENTRY", schemeTupleLst.Count).ToArray();
            DataTable entryTable = new DataTable("T_PLN_MRPUSEROPTIONENTRY");
            entryTable.Columns.Add(new DataColumn("FID", typeof(long)));
            entryTable.Columns.Add(new DataColumn("FENTRYID", typeof(long)));
            entryTable.Columns.Add(new DataColumn("FSEQNUMBER", typeof(long)));
            entryTable.Columns.Add(new DataColumn("FSCHEMEID", typeof(long)));
            entryTable.Columns.Add(new DataColumn("FISMPSPLAN", typeof(string)));
            entryTable.Columns.Add(new DataColumn("FISMRPPLAN", typeof(string)));
            entryTable.Columns.Add(new DataColumn("FISONLYSHOWUNCALCSO", typeof(string)));

            // Tuple items map in order: Item1 sequence number, Item2 scheme id, Item3 MPS flag,
            // Item4 MRP flag, Item5 show-uncalculated flag.
            for (int i = 0; i < schemeTupleLst.Count; i++)
            {
                DataRow row = entryTable.NewRow();
                row["FID"] = optionId;
                row["FENTRYID"] = entryIds[i];
                Tuple<int, long, string, string, string> schemeTuple = schemeTupleLst[i];
                row["FSEQNUMBER"] = schemeTuple.Item1;
                row["FSCHEMEID"] = schemeTuple.Item2;
                row["FISMPSPLAN"] = schemeTuple.Item3;
                row["FISMRPPLAN"] = schemeTuple.Item4;
                row["FISONLYSHOWUNCALCSO"] = schemeTuple.Item5;
                entryTable.Rows.Add(row);
            }

            // An empty tuple list inserts nothing, though with isDelete the old entries are
            // already gone.
            if (entryTable.Rows.Count > 0)
            {
                // The DataTable is named after the entry table and its columns match that table's
                // columns.
                AppServiceContext.DBService.BulkInserts(ctx, "", "", entryTable);
            }
        }

        /// <summary>
        /// 删除统一MRP批量配置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="optionIds">单场景设置ID集</param>
        /// <param name="key">场景Key</param>
        private void DeleteMrpDefaultScheme4Batch(Context ctx, List<long> optionIds, string key = "BatchMRP")
        {
            // An empty id list returns before building an IN () clause.
            if (optionIds.IsEmpty())
            {
                return;
            }
            string ids = string.Join(",", optionIds);
            // Entries are deleted before headers so no entry is left pointing to a removed header.
            string sql = string.Format("DELETE FROM T_PLN_MRPUSEROPTIONENTRY WHERE FID IN({0})", ids);
            AppServiceContext.DBService.Execute(ctx, sql);

            List<SqlParam> parameters = new List<SqlParam>();
            // Headers are removed only where the key also matches; the ids are joined into the
            // text while the key is a parameter.
            sql = string.Format("DELETE FROM T_PLN_MRPUSEROPTION WHERE FKEY=@FKEY AND FID IN({0})", ids);
            parameters.Add(new SqlParam("@FKEY", KDDbType.String, key));
            AppServiceContext.DBService.Execute(ctx, sql, parameters);
        }
        #endregion
    }
}
