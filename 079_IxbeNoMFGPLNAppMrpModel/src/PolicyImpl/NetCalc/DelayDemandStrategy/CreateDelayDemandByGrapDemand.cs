/*
 * Turns independent demand bills grabbed on the current demand rows into new delayed-demand rows,
 * then saves them. For each row in MrpDemandContextRows, it drops bills the dimension context has
 * already grabbed or already holds as demand rows, and loads demand data for the rest. Each loaded
 * row is preprocessed (priority, quantities, dates, calendar, release and reserve types, BOM
 * status) and wrapped in a new MrpDemandContext for the delay-demand list. Keys are assigned and
 * all new rows are saved in one batch at the end. MrpDemandDimContext.GrapIndDemandInfo is shared
 * across iterations, so a bill grabbed for one row is never grabbed again by a later row.
 * SafeStockPriority must be loaded before processing starts.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.MFGErrorIdConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MrpCalcBillView = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using Enu_ScrapRateType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ScrapRateType;
using Enu_MrpDemandExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl;
using Enu_MrpLogClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogClass;
using Enu_MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;
using Enu_ReserveType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveType;
using Enu_OrgFuncs = Kingdee.BOS.Core.Enums.BOSEnums.Enu_OrgFuncs;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy
{
    /// <summary>
    /// 按抓取需求方式生成延期需求执行逻辑
    /// </summary>
    public class CreateDelayDemandByGrapDemand : AbstractDelayDemandStrategy
    {
        /// <summary>
        /// 安全库存优先级:默认为H,最高
        /// </summary>
        private string SafeStockPriority { get; set; }

        /// <summary>
        /// Entry point of this sub logic unit. The system parameter is read first because
        /// PreprocessDataObject compares it against "L" for every grabbed safe-stock demand.
        /// </summary>
        protected override void OnExecuteSubLogicUnit()
        {
            // Organization 0 is passed, so the value comes from the system-wide PLN parameter;
            // when the parameter is absent it falls back to "H".
            this.SafeStockPriority = AppServiceContext.CommonService.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "SafeStockPriority", "H");
            this.ProcessGrapDelayDemand();
        }
        /// <summary>
        /// 处理抓取需求的单据
        /// </summary>
        private void ProcessGrapDelayDemand()
        {
            // Collects accepted rows from every demand row so that primary keys are assigned and
            // rows are saved in a single pass after the loop.
            List<DynamicObject> allNewDemands = new List<DynamicObject>();
            // 按BOM计算顺序依次处理
            foreach (MrpDemandContext row in this.MrpDemandContextRows)
            {
                // 如果原单集合为空就跳过当前行，继续处理后续行
                if (ListUtils.IsEmpty<OriBillInfo>(row.GrapIndDemandInfo))
                    continue;

                // Keyed by GetPkKey, so a bill listed twice on the same row collapses to one
                // entry; the last occurrence wins.
                Dictionary<string, OriBillInfo> existDemandInfo = new Dictionary<string, OriBillInfo>();
                foreach (OriBillInfo info in row.GrapIndDemandInfo)
                    existDemandInfo[info.GetPkKey()] = info;

                // 需要移出no need child demand
                HashSet<string> noNeedChildKey = new HashSet<string>();
                // Seeds the exclusion set with every bill the dimension context has already
                // grabbed, including bills added by earlier iterations of this loop.
                foreach (OriBillInfo info in this.MrpDemandDimContext.GrapIndDemandInfo)
                    noNeedChildKey.Add(info.GetPkKey());

                // Builds a bill key from the relation form, inter id and entry id of each existing
                // demand row, so bills already present as demand rows are not loaded again. These
                // three fields must be non-null here because ToString is called on them.
                foreach (MrpDemandContext demandEntry in this.MrpDemandDimContext.MrpDemandContextRows)
                {
                    OriBillInfo info = new OriBillInfo(demandEntry.DemandDataEntity["RelationFormId_Id"].ToString(), demandEntry.DemandDataEntity["RelationInterId"].ToString(), demandEntry.DemandDataEntity["RelationEntryId"].ToString());
                    string demandKey = info.GetPkKey();
                    // 存在需求，成为移出列表
                    if (existDemandInfo.Keys.Contains(demandKey))
                    {
                        // In precise-selection mode, the Id of the existing demand row that
                        // matches a grabbed bill is recorded as used.
                        if (this.MrpGlobalDataContext.IsPreciseSelBill)
                        {
                            // 精选计算单据的情况下，已经使用了的需求也移出
                            this.MrpGlobalDataContext.UsedDemandEntryIds.Add(demandEntry.DemandDataEntity["Id"].ToString());
                        }
                        // The key joins the exclusion set so the removal pass below drops it from
                        // existDemandInfo.
                        noNeedChildKey.Add(demandKey);
                    }
                }

                // 移出上层，无需再重复抓取
                foreach (var key in noNeedChildKey)
                {
                    // Only keys present in this row's bills are removed; exclusion keys from other
                    // rows are ignored.
                    if (existDemandInfo.Keys.Contains(key))
                    {
                        existDemandInfo.Remove(key);
                    }
                }

                // 根据单据过滤出关联和未关联的需求单据交集
                List<OriBillInfo> diffBillInfos = existDemandInfo.Values.ToList();
                // 如果交集为空就跳过当前行，继续处理后续行
                if (ListUtils.IsEmpty<OriBillInfo>(diffBillInfos))
                    continue;

                #region 抓取符合条件的需求信息
                // The bills are registered as grabbed before their data is loaded. If the load
                // returns nothing, later rows still skip these bills.
                this.MrpDemandDimContext.GrapIndDemandInfo.AddRange(diffBillInfos);
                // May return fewer rows than bills, or none; an empty result moves on to the next
                // demand row.
                List<DynamicObject> demandData = this.GetDemandBillInfo(diffBillInfos);
                if (ListUtils.IsEmpty<DynamicObject>(demandData))
                {
                    continue;
                }

                // Holds only the rows that survive preprocessing; cancelled rows are dropped here
                // and never saved.
                List<DynamicObject> needDemands = new List<DynamicObject>(); // 当前层级新生成的延期需求

                foreach (var demand in demandData)
                {
                    // The cast is only a type change; demandRow is the same object that was
                    // loaded.
                    DynamicObject demandRow = (DynamicObject)demand;

                    // BCancel对应需要弹框终止计算
                    bool bCancel = false;
                    // Sets bCancel when the base demand quantity is zero or negative, or when the
                    // entered BOM is invalid and the parameter says to skip rather than abort.
                    this.PreprocessDataObject(demandRow, ref bCancel);

                    // ComputeId is stamped even on rows that will be cancelled; only accepted rows
                    // are kept afterwards.
                    demandRow["ComputeId"] = this.MrpGlobalDataContext.ComputeId;

                    if (!bCancel)
                    {
                        // 加载创建MrpContext，准备数据
                        needDemands.Add(demandRow);
                    }
                }

                // Referenced objects are loaded once for the whole accepted batch of this row,
                // before contexts are built from them.
                if (!ListUtils.IsEmpty(needDemands))
                {
                    // Loaded in one call for all accepted rows of this level, not row by row.
                    AppServiceContext.DBService.LoadReferenceObject(this.Context, needDemands.ToArray(), this.EntryEntity.DynamicObjectType, true);

                    // One new MrpDemandContext is created for each accepted demand row.
                    List<MrpDemandContext> lstNewDemand = new List<MrpDemandContext>();
                    foreach (var demandRow in needDemands)
                    {
                        // Each new context inherits the low-level code (LLC) of the demand row
                        // that grabbed it.
                        lstNewDemand.Add(this.InitializeMrpNetCalcContext(demandRow, row));
                        // Marks the whole data entity as changed before it is saved later.
                        demandRow.GetDataEntityType().SetDirty(demandRow, true);
                    }

                    // 用于抓延期需求 BDM-390087
                    if (!ListUtils.IsEmpty(lstNewDemand))
                        this.MrpDemandDimContext.MrpDelayDemandDataManage.LstDelayNewMrpDemand.AddRange(lstNewDemand);

                    // Accepted rows are only saved after every demand row has been processed.
                    allNewDemands.AddRange(needDemands);
                }

                #endregion
            }

            // Nothing is written when no row was accepted anywhere.
            if (!ListUtils.IsEmpty(allNewDemands))
            {
                #region 切分数据，保存返回ID更新到字段中
                // Keys must be assigned before the Ids are read for UsedDemandEntryIds below and
                // before the rows are saved.
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, allNewDemands.ToArray(), this.EntryEntity.DynamicObjectType);
                if (this.MrpGlobalDataContext.IsPreciseSelBill)
                {
                    // In precise-selection mode, the newly created demand rows also count as used,
                    // alongside the existing rows recorded in the loop.
                    this.MrpGlobalDataContext.UsedDemandEntryIds.AddRange(allNewDemands.Select(c => ((MrpCalcBillView.DemandData)(DynamicObject)c).Id));
                }

                // Saves the rows in split batches using the demand entry type.
                MrpModelUtil.SplitSaveData(this.Context, allNewDemands, this.EntryEntity.DynamicObjectType);
                #endregion
            }
        }
        /// <summary>
        /// 初始化MrpNetCalcContext
        /// </summary>
        /// <param name="demandDataRow"></param>
        /// <param name="mrpDemandContextRow"></param>
        /// <returns></returns>
        protected virtual MrpDemandContext InitializeMrpNetCalcContext(DynamicObject demandDataRow, MrpDemandContext mrpDemandContextRow)
        {
            // The row is viewed as DemandData only to read MaterialId_Id and DemandOrgId_Id.
            MrpCalcBillView.DemandData demandDataView = (MrpCalcBillView.DemandData)demandDataRow;
            DynamicObject materialData = null;
            // The material row comes from the global data cache; it may be null if the material is
            // not cached, and the context is still built.
            materialData = this.MrpGlobalDataContext.MaterialDataObject(demandDataView.MaterialId_Id);
            // The new context shares the LLC of the grabbing row and starts with an empty
            // substitution map.
            MrpDemandContext mrpNetCalcContext = new MrpDemandContext(mrpDemandContextRow.LLC)
            {
                DemandDataEntity = demandDataRow,
                MaterialDataEntity = materialData,
                SubstitutionDataObjects = new Dictionary<string, Dictionary<string, DynamicObject>>()
            };
            // The scrap-rate formula is read per demand organization from the engineering
            // parameter LossFormula, defaulting to Bill.
            mrpNetCalcContext.ScrapRateType = this.MrpGlobalDataContext.GetSystemProfile<Enu_ScrapRateType>("MFG_EngParameter", demandDataView.DemandOrgId_Id, "LossFormula", Enu_ScrapRateType.Bill);
            return mrpNetCalcContext;
        }

        /// <summary>
        /// 抓取需求的相关需求数据
        /// </summary>
        /// <param name="lstBillInfo">抓取需求信息</param>
        /// <returns>相关需求数据</returns>
        private List<DynamicObject> GetDemandBillInfo(List<OriBillInfo> lstBillInfo)
        {
            // Works in two phases. In precise-selection mode, existing demand entries matching the
            // bills are loaded first. Bills not covered by that load are then queried through the
            // reserve link query service.
            List<DynamicObject> lstDemandData = new List<DynamicObject>();
            // An empty or null input returns an empty list without any query.
            if (ListUtils.IsEmpty<OriBillInfo>(lstBillInfo))
            {
                return lstDemandData;
            }

            // Holds keys of bills already satisfied by the precise-selection load, so the query
            // phase skips them.
            HashSet<string> lstExistsKey = new HashSet<string>();

            #region 精选计算单据的情况
            // Only in precise-selection mode are existing demand entry Ids looked up and loaded
            // directly.
            if (this.MrpGlobalDataContext.IsPreciseSelBill)
            {
                // 如果是精选计算单据的情况，根据是否有子表ID ==》 需要加载ID + 子表ID
                List<object> demandEntryIds = MrpDSDataUtil.GetDemandEntryIdsByDemandInfo(this.Context, lstBillInfo, this.EntryEntity, this.ExtendServiceProvider);
                if (!ListUtils.IsEmpty<object>(demandEntryIds))
                {
                    // Loads the full demand entry objects by Id and keeps only the results that
                    // are DynamicObject.
                    IEnumerable<DynamicObject> demandDynamicObjects = MFGDataManagerUtil.LoadData(this.Context, (System.Collections.IEnumerable)demandEntryIds, this.EntryEntity.DynamicObjectType).OfType<DynamicObject>();
                    foreach (DynamicObject demandEntryDataEntity in demandDynamicObjects)
                    {
                        lstDemandData.Add(demandEntryDataEntity);
                        // 保存已存在的key
                        OriBillInfo oriBill = new OriBillInfo(demandEntryDataEntity["RelationFormId_Id"].ToString(), demandEntryDataEntity["RelationInterId"].ToString(), demandEntryDataEntity["RelationEntryId"].ToString());
                        string pkKey = oriBill.GetPkKey();
                        lstExistsKey.Add(pkKey);
                    }
                }
            }
            #endregion


            // 没有子表ID的情况，精选子表ID ==》 需要加载ID + 子表ID
            List<OriBillInfo> diffBillInfo = lstBillInfo.ToList();
            // Works on a copy, so the caller's list is untouched. Example: with 3 bills, of which
            // 2 were found by the precise load, only 1 bill goes to the query phase.
            diffBillInfo.RemoveAll(c =>
            {
                string key = c.GetPkKey();
                return lstExistsKey.Contains(key);
            });
            // Returns early when the precise load covered every bill.
            if (ListUtils.IsEmpty<OriBillInfo>(diffBillInfo))
                return lstDemandData;

            // 根据精细度分类获取需求数据精细度
            IReserveLinkQueryService service = this.ExtendServiceProvider.GetService<IReserveLinkQueryService>();
            // The service may return several query parameters for one bill list. Each receives the
            // material temp tables, ComputeId and scheme SQL variables.
            List<Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter> qbps = service.GetBillQueryParemeter(this.Context, diffBillInfo, true, this.MrpGlobalDataContext.T_MRP_MATERIALDATA, this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C,
                                              this.MrpGlobalDataContext.ComputeId, this.MrpGlobalDataContext.MrpSchemeSqlVarItems);
            // Each parameter runs as a separate SQL query, and their results are appended in
            // order.
            foreach (var qbp in qbps)
            {
                var query = AppServiceContext.QueryService.GetQueryObject(base.Context, qbp);
                // Result rows are built directly as the demand entry type, with any extra types
                // supplied by OnPrepareDataEntityTypeMap.
                DynamicObjectCollection dynamicObjectCollection = AppServiceContext.DBService.ExecuteDynamicObject(base.Context, ((Kingdee.BOS.Core.SqlBuilder.QueryUtilExtend.ToSqlQueryString(query))), EntryEntity.DynamicObjectType, OnPrepareDataEntityTypeMap(), CommandType.Text, qbp.SqlParams.ToArray());
                if (!ListUtils.IsEmpty(dynamicObjectCollection))
                {
                    lstDemandData.AddRange(dynamicObjectCollection.ToList());
                }
            }
            return lstDemandData;
        }

        /// <summary>
        /// 处理需求单时, 更新需求行中的字段
        /// </summary>
        /// <param name="dataEntity">需求单数据</param>
        protected virtual void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // A row that is already cancelled is left untouched.
            if (bCancel)
                return;

            var demandDataRow = (MrpCalcBillView.DemandData)(DynamicObject)dataEntity;
            // A demand with zero or negative base quantity is cancelled and never saved.
            if (demandDataRow.BaseDemandQty <= 0)
            {
                bCancel = true;
                return;
            }
            // The material row is looked up from the global cache by the demand's material Id.
            MrpCalcBillView.MaterialData materialRowView = (MrpCalcBillView.MaterialData)(DynamicObject)this.MrpGlobalDataContext.MaterialDataObject(demandDataRow.MaterialId_Id);
            // Without a cached material the method returns with bCancel still false. The row is
            // kept with none of the adjustments below.
            if (materialRowView == null)
            {
                return;
            }

            // The customization hook runs before the built-in adjustments, which may overwrite
            // fields it sets, such as priority or dates.
            this.ExtendServiceProvider.GetService<IMRPCustomizePolicy>().UpdateDemandInfo(demandDataRow, this.ExtendServiceProvider);

            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(demandDataRow.RelationFormId_Id, "BD_SAFESTOCKBILL")
                || Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(demandDataRow.RelationFormId_Id, "STK_Inventory"))
            {
                // Safe-stock and inventory demands get priority 100. With SafeStockPriority set to
                // "L", safe-stock demands instead get -1, while inventory demands keep 100.
                demandDataRow.Priority = 100;
                if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.SafeStockPriority, "L")
                    && Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(demandDataRow.RelationFormId_Id, "BD_SAFESTOCKBILL"))
                {
                    // 安全库存优先级降级为最低
                    demandDataRow.Priority = -1;
                }
            }

            // 针对库存取数取到的需求相关处理
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(demandDataRow.RelationFormId_Id, "STK_Inventory"))
            {
                // Inventory demands take the material Id from the material row.
                demandDataRow.MaterialId_Id = materialRowView.MaterialId;
                // Sets all four quantities to the absolute base demand quantity. Example: a
                // BaseDemandQty of 5 sets demand, gross, order and base quantities to 5.
                demandDataRow.BaseDemandQty = demandDataRow.BaseGrossQty = demandDataRow.BaseOrderQty = demandDataRow.BaseQty = Math.Abs(demandDataRow.BaseDemandQty);
            }
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(demandDataRow.RelationFormId_Id, "BD_SAFESTOCKBILL"))
            {
                // Safe-stock demands are owned by their demand organization, with owner type
                // BD_OwnerOrg.
                demandDataRow.OwnerTypeId = "BD_OwnerOrg";
                demandDataRow.OwnerId_Id = demandDataRow.DemandOrgId_Id;
            }

            // Both dates copy the original demand date. UpdateDemandRowViewDate may then move
            // DemandDate and PlanFinishDate, but SortDate keeps the original value.
            demandDataRow.PlanFinishDate = demandDataRow.DemandDate;
            demandDataRow.SortDate = demandDataRow.DemandDate;

            // 如果需求日期<物料的开工日期，更新相关日期
            this.UpdateDemandRowViewDate(demandDataRow, materialRowView);
            // 更新需求来源，为后续CreateDemandDataNo做准备
            this.UpdateDemandDataSource(demandDataRow);
            // 处理需求单上工作日历, 保障完工日期计算
            this.ProcessDemandWorkCalendar(dataEntity, materialRowView);
            // 处理需求单下达类型, 保障完工日期计算
            this.ProcessDemandReleaseType(dataEntity, materialRowView);
            //处理需求单预留类型,保障物控负负（计划 vs 采购）
            this.ProcessDemandReserveType(dataEntity, materialRowView);
            // 调用策略处理库存截止计划的逻辑
            MrpDynamicPolicyFactory.UpdateDemandFinishDate(this.Context, this.MrpGlobalDataContext, dataEntity, ((DynamicObjectView)materialRowView).DataEntity);
            // 将开工时间规整同完工时间
            demandDataRow.PlanStartDate = new DateTime?();
            // 处理委外类型需求的特殊情况
            this.UpdateDemandRowViewOnSpecialCondition(demandDataRow, materialRowView);
            // 更新需求录入生产组织
            if (!MrpNetCalcUtil.HasDemandExtendAttribute(demandDataRow, Enu_MrpDemandExtendControl.NonInOrg))
                MrpDSDataUtil.UpdateDemandInstockOrgId(this.ExtendServiceProvider, demandDataRow);
            // 更新需求审核状态(禁用版本不参与计算)
            this.CheckBomStatus(demandDataRow, ref bCancel);
            // 更新需求录入生产组织
            MrpDSDataUtil.UpdateDemandBomId(this.ExtendServiceProvider, demandDataRow, ((DynamicObjectView)materialRowView).DataEntity);

            // A source form is filled from DicDemandTypeMap only when the demand type is set, the
            // source form is empty and a source inter id exists. Without a map entry it stays
            // empty.
            if (!String.IsNullOrWhiteSpace(demandDataRow.DemandType) && String.IsNullOrWhiteSpace(demandDataRow.SrcFormId_Id) && !String.IsNullOrWhiteSpace(demandDataRow.SrcInterId))
            {
                string formId = string.Empty;
                if (this.MrpGlobalDataContext.DicDemandTypeMap.TryGetValue(demandDataRow.DemandType, out formId))
                    demandDataRow.SrcFormId_Id = formId;
            }

            // Runs last, so any relation, parent or source field still null after the earlier
            // steps is stored as an empty string.
            UpdateDemandNullValue(demandDataRow);
        }

        /// <summary>
        /// Moves a demand's date to the material start date when the demand falls before it.
        /// Safe-stock and inventory demands are always moved. Example: a demand dated before a
        /// material start date of the 10th gets DemandDate and PlanFinishDate both set to the 10th.
        /// </summary>
        private void UpdateDemandRowViewDate(MrpCalcBillView.DemandData demandDataRow, MrpCalcBillView.MaterialData materialDataRow)
        {
            if (demandDataRow.DemandDate < materialDataRow.StartDate ||
                StringUtils.EqualsIgnoreCase(demandDataRow.RelationFormId_Id, "BD_SAFESTOCKBILL") ||
                StringUtils.EqualsIgnoreCase(demandDataRow.RelationFormId_Id, "STK_Inventory"))
            {
                // Both the demand date and the finish date are set to the material start date;
                // SortDate is not changed here.
                demandDataRow.DemandDate = demandDataRow.PlanFinishDate = materialDataRow.StartDate;

                // 加载航标到Extends字段中，供后续操作（目前不做业务标识，后续逻辑中使用）
                MrpNetCalcUtil.AddDemandExtendAttribute(demandDataRow, Enu_MrpDemandExtendControl.InDate);

                // Safe-stock and inventory demands get reserve type KdWeaked as its numeric
                // string. ProcessDemandReserveType then leaves it, because it only fills an empty
                // value.
                if (StringUtils.EqualsIgnoreCase(demandDataRow.RelationFormId_Id, "BD_SAFESTOCKBILL") || StringUtils.EqualsIgnoreCase(demandDataRow.RelationFormId_Id, "STK_Inventory"))
                    demandDataRow.ReserveType = Enu_ReserveType.KdWeaked.ToString("D");
            }
        }
        /// <summary>
        /// Replaces null or empty relation entry, parent and source fields with empty strings;
        /// fields with values are left as they are.
        /// </summary>
        private void UpdateDemandNullValue(MrpCalcBillView.DemandData demandDataRow)
        {
            if (string.IsNullOrEmpty(demandDataRow.RelationEntryId))
            {
                demandDataRow.RelationEntryId = string.Empty;
            }
            if (string.IsNullOrEmpty(demandDataRow.ParentFormId_Id))
            {
                demandDataRow.ParentFormId_Id = string.Empty;
            }
            if (string.IsNullOrEmpty(demandDataRow.ParentBillNo))
            {
                demandDataRow.ParentBillNo = string.Empty;
            }
            if (string.IsNullOrEmpty(demandDataRow.ParentInterId))
            {
                demandDataRow.ParentInterId = string.Empty;
            }
            if (string.IsNullOrEmpty(demandDataRow.ParentEntryId))
            {
                demandDataRow.ParentEntryId = string.Empty;
            }
            if (string.IsNullOrEmpty(demandDataRow.SrcFormId_Id))
            {
                demandDataRow.SrcFormId_Id = string.Empty;
            }
            if (string.IsNullOrEmpty(demandDataRow.SrcBillNo))
            {
                demandDataRow.SrcBillNo = string.Empty;
            }
            if (string.IsNullOrEmpty(demandDataRow.SrcInterId))
            {
                demandDataRow.SrcInterId = string.Empty;
            }
            if (string.IsNullOrEmpty(demandDataRow.SrcEntryId))
            {
                demandDataRow.SrcEntryId = string.Empty;
            }
        }
        /// <summary>
        /// 根据需求单类型编码需求单号前缀
        /// </summary>
        /// <param name="demandDataRow"></param>
        private void UpdateDemandDataSource(MrpCalcBillView.DemandData demandDataRow)
        {
            // 不同的需求单关联单据不一样, 设置前缀与后续处理
            switch (demandDataRow.RelationFormId_Id)
            {
                // Forecast and sales order demands get source A. The match is case-sensitive,
                // unlike the case-insensitive form checks elsewhere in this class.
                case "PLN_FORECAST":
                case "SAL_SaleOrder":
                    demandDataRow.DataSource = "A";
                    break;
                // Safe-stock demands get source C.
                case "BD_SAFESTOCKBILL":
                    demandDataRow.DataSource = "C";
                    break;
                // Inventory demands get source D.
                case "STK_Inventory":
                    demandDataRow.DataSource = "D";
                    break;
                // Any other relation form, including an unmatched casing of the forms above, gets
                // source B.
                default:
                    demandDataRow.DataSource = "B";
                    break;
            }
        }

        /// <summary>
        /// 同步需求对象上的作业日历字段
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <param name="materialRowView"></param>
        protected virtual void ProcessDemandWorkCalendar(DynamicObject dataEntity, MrpCalcBillView.MaterialData materialRowView)
        {
            // Chooses the work calendar in order: the material's workshop calendar (lookup type
            // 2), then the demand organization's calendar (type 1), then the material's own
            // calendar. A value of 0 means not found, so the next source is tried.
            MrpCalcBillView.DemandData demandDataRow = (MrpCalcBillView.DemandData)(DynamicObject)dataEntity;
            // 需求确认了工作中心 优先使用工作中心上的工作日历
            if (materialRowView.WorkShopId > 0)
            {
                // A workshop without a calendar returns 0 and falls through to the organization
                // lookup.
                demandDataRow.WorkCalId_Id = MrpDSDataUtil.FindWorkCalId(this.MrpGlobalDataContext, materialRowView.WorkShopId, 2);
            }
            // 生产订单上可设置日历
            if (demandDataRow.WorkCalId_Id == 0)
            {
                demandDataRow.WorkCalId_Id = MrpDSDataUtil.FindWorkCalId(this.MrpGlobalDataContext, demandDataRow.DemandOrgId_Id, 1);
            }
            if (demandDataRow.WorkCalId_Id == 0)
            {
                // Last fallback; this may still be 0 if the material has no calendar.
                demandDataRow.WorkCalId_Id = materialRowView.WorkCalId;
            }
        }
        /// <summary>
        /// 取物料上的下达类型字段
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <param name="materialRowView"></param>
        protected virtual void ProcessDemandReleaseType(DynamicObject dataEntity, MrpCalcBillView.MaterialData materialRowView)
        {
            // Delegates to the shared utility, which receives the raw material data entity rather
            // than the view.
            MrpDSDataUtil.ProcessDemandReleaseType(this.ExtendServiceProvider, dataEntity, ((DynamicObjectView)materialRowView).DataEntity);
        }
        protected virtual void ProcessDemandReserveType(DynamicObject dataEntity, MrpCalcBillView.MaterialData materialRow)
        {
            MrpCalcBillView.DemandData demandDataRow = (MrpCalcBillView.DemandData)(DynamicObject)dataEntity;
            // The material's reserve type is used only when the demand has none.
            if(string.IsNullOrWhiteSpace(demandDataRow.ReserveType))
                demandDataRow.ReserveType = materialRow.ReserveType;
        }

        /// <summary>
        /// 处理委外类型需求的特殊情况
        /// </summary>
        /// <param name="demandDataRow"></param>
        /// <param name="materialDataRow"></param>
        protected virtual void UpdateDemandRowViewOnSpecialCondition(MrpCalcBillView.DemandData demandDataRow, MrpCalcBillView.MaterialData materialDataRow)
        {
            // With a supply manager on the material, NonInOrg is flagged when the supply
            // organization is missing, or has neither the factory nor the purchase function; the
            // && is evaluated before the ||. PreprocessDataObject checks this flag before updating
            // the in-stock organization.
            if (materialDataRow.SupplyManagerId_Id > 0)
            {
                // 供应组织不具备工厂或采购职能时, 不更新需求录入生产组织
                if (demandDataRow.SupplyOrgId_Id <= 0
                    || !this.MrpGlobalDataContext.HasOrgFunc(this.Context, demandDataRow.SupplyOrgId_Id, Enu_OrgFuncs.Factory)
                    && !this.MrpGlobalDataContext.HasOrgFunc(this.Context, demandDataRow.SupplyOrgId_Id, Enu_OrgFuncs.Purchase))
                {
                    // This flag makes PreprocessDataObject skip UpdateDemandInstockOrgId.
                    MrpNetCalcUtil.AddDemandExtendAttribute(demandDataRow, Enu_MrpDemandExtendControl.NonInOrg);
                }
            }
            // Any positive supply organization marks the demand HasSupplyOrg, whether or not the
            // material has a supply manager.
            if (demandDataRow.SupplyOrgId_Id > 0)
            {
                MrpNetCalcUtil.AddDemandExtendAttribute(demandDataRow, Enu_MrpDemandExtendControl.HasSupplyOrg);
            }
        }

        /// <summary>
        /// 处理单据状态, 检查禁用版本不参与计算
        /// </summary>
        /// <param name="demandRow"></param>
        /// <param name="bCancel"></param>
        /// <exception cref="K3ExceptionBase"></exception>
        protected virtual void CheckBomStatus(MrpCalcBillView.DemandData demandRow, ref bool bCancel)
        {
            // A demand without an entered BOM skips the check.
            if (demandRow.BomId_Id <= 0)
                return;

            // 从缓存加载bom对象
            var bomDataObject = AppServiceContext.ViewService.LoadFromCache(this.Context, new object[] { demandRow.BomId_Id },
                this.MrpMetadataContext.BomMetadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
            // A BOM missing from the cache is not checked, and the demand continues.
            if (bomDataObject != null)
            {
                // 参与计算状态且已审核的BOM版本
                if (!StringUtils.EqualsIgnoreCase(bomDataObject.GetDynamicValue<string>("DocumentStatus"), "C") || 
                    !StringUtils.EqualsIgnoreCase(bomDataObject.GetDynamicValue<string>("ForbidStatus"), "A"))
                {
                    // The system-wide parameter CalAbortWhenDSBomInvalid, default false, chooses
                    // between aborting the whole calculation and skipping the demand.
                    bool abortWhenDSBomStatus = AppServiceContext.CommonService.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "CalAbortWhenDSBomInvalid", false);
                    // The message names the relation bill number and entry sequence of the demand.
                    string message = string.Format(ResManager.LoadKDString("需求单据{0}第{1}行录入BOM版本未审核或已禁用，不参与本次MRP计算", "0151515153522000029605", SubSystemType.PLN), demandRow.RelationBillNo, demandRow.RelationEntrySeq);
                    if (abortWhenDSBomStatus)
                    {
                        // Raises an abort through the service container, which ends the MRP
                        // calculation with this message.
                        MrpServiceContainerUtil.ThrowAbortedMessageException(this.ExtendServiceProvider, PLNErrorId.MrpUnknownError, message);
                    }
                    else
                    {
                        //提示录入BOM版本被禁用， 不参与运算
                        this.ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(message, Enu_MrpLogClass.Hint, Enu_MrpLogDetailClass.InvalidBOM, false);
                        // Writes an invalid-BOM hint to the MRP log and excludes the demand from
                        // this run.
                        bCancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the FDemandEntity entity from BusinessInfo on first use, then reuses the cached
        /// value.
        /// </summary>
        protected virtual Entity EntryEntity
        {
            get
            {
                if (this._demandEntry == null)
                {
                    // Resolved only while the cache is null; the result is stored for later calls.
                    this._demandEntry = BusinessInfo.GetEntity("FDemandEntity");
                }
                return this._demandEntry;
            }
        }

        /// <summary>
        /// 在DynamicObject构造之前提供用于构造的类型ID, 不是配置平台时加载配置外的子表数据时使用
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<string, Type> OnPrepareDataEntityTypeMap()
        {
            // Returns an empty map by default; subclasses can supply extra types used when query
            // results are built.
            return new Dictionary<string, Type>();
        }

        /// <summary>
        /// Returns the MRP calculation business info, or null while MrpMetadataContext is null.
        /// </summary>
        protected Kingdee.BOS.Core.Metadata.BusinessInfo BusinessInfo
        {
            get
            {
                if (this.MrpMetadataContext != null)
                {
                    // The business info is read from the dynamic meta container on the global data
                    // context.
                    return this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo;
                }
                return null;
            }
        }
        /// <summary>
        /// Cache behind EntryEntity; null until first accessed.
        /// </summary>
        private Entity _demandEntry;
    }
}
