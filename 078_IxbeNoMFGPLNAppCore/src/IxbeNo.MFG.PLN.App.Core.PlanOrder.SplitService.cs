/*
 * Splits one saved plan order into several new plan orders, one per entry row of the split form.
 * SplitAction loads the source order and calls Excute. Excute clones the source once per split
 * row, and SynaSplitEntry gives each clone its share of the header, material (PLBOMENTRY) and
 * co-/by-product (PLCOBYENTRY) quantities. The clones are saved in a new transaction; only on
 * success are reserve links moved to the new orders and the source's release status changed.
 * BuildSplitDataModel builds the split form's starting data: one row that holds the whole firm
 * quantity.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.PlanOrder;
using MFG = IxbeNo.MFG;
using Enu_CalendarOwnerLayerType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType;
using Enu_SysParaLossFormula = IxbeNo.Core.MFG.EnumConst.Enums.Enu_SysParaLossFormula;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.App.Core
{
    using BD = IxbeNo.Core.BD;

    /// <summary>
    /// 计划订单——拆分逻辑
    /// </summary>
    public class SplitService : AbstractPlanOrderAction, ISplitService
    {
        /// <summary>
        /// 表单标识
        /// </summary>
        protected override string FormOperation
        {
            // Operation key that the base action uses for this split operation.
            get { return "SplitBill"; }
        }

        /// <summary>
        /// 操作名
        /// </summary>
        protected override string OperationName
        {
            get
            {
                // Localized display name of the operation, loaded from the MFG resource table by
                // its resource id.
                return ResManager.LoadKDString("拆分", "015094000003148", SubSystemType.MFG);
            }
        }

        /// <summary>
        /// 拆分动态数据列表
        /// </summary>
        public IEnumerable<DynamicObject> SplitEntitys
        {
            get;
            set;
        }

        /// <summary>
        /// 源单动态表单数据包
        /// </summary>
        public FormMetadata PlanOrderMeta
        {
            get;
            set;
        }

        /// <summary>
        /// 源单
        /// </summary>
        public DynamicObject PlanOrderItem
        {
            get;
            set;
        }

        /// <summary>
        /// 执行拆分
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkId"></param>
        /// <param name="splitEntrys"></param>
        public IOperationResult SplitAction(Context ctx, long pkId, DynamicObjectCollection splitEntrys)
        {
            // These four assignments must come before Excute, because Excute reads ActionItems and
            // SplitEntitys and SaveService needs PlanOrderMeta's business info.
            this.PlanOrderMeta = MFG.App.AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER", true) as FormMetadata;
            this.PlanOrderItem = MFG.App.AppServiceContext.ViewService.LoadSingle(ctx, pkId, PlanOrderMeta.BusinessInfo.GetDynamicObjectType());
            this.SplitEntitys = splitEntrys;
            this.ActionItems = new List<DynamicObject>() { this.PlanOrderItem };
            this.Excute(ctx);
            // Excute replaces OperationResult with the result of saving the new orders, so this
            // returns the save outcome.
            return this.OperationResult;
        }

        /// <summary>
        /// 执行拆分业务
        /// </summary>
        /// <param name="ctx"></param>
        protected override void Excute(Context ctx)
        {
            // Only the first action item is split; SplitAction always puts exactly one order in
            // the list.
            var oriItem = (PlanOrderBillView)this.ActionItems.FirstOrDefault();
            var newBills = new List<DynamicObject>();
            var newItems = this.SplitEntitys.ToList();
            
            // oldItem is a working copy that acts as a running remainder: each SynaSplitEntry call
            // subtracts the quantities it handed out from oldItem, so the last split row receives
            // whatever is left.
            var oldItem = (PlanOrderBillView)(DynamicObject)OrmUtils.Clone(oriItem.DataEntity, false, true);
            // Passed to SynaSplitEntry as totalQty, the divisor for the proportional shares. It
            // keeps the original firm quantity, which must be nonzero because decimal division by
            // zero throws.
            decimal remainQty = oriItem.FirmQty;
            int billLinkI = 1;
            var sysDate = MFG.App.AppServiceContext.GetSysDate(ctx);

            // 获取元数据以及客户字段映射关系
            FormMetadata sourceMetada = MFG.App.AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER", true) as FormMetadata;
            // The split form's ExtFieldMaps operation parameter lists extra field pairs, each a
            // plan order field and a split form field, to copy onto every new order.
            FormMetadata splitMetada = MFG.App.AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDERSPLIT", true) as FormMetadata;
            FormOperation FormProp = splitMetada.BusinessInfo.GetForm().GetOperation("ExtFieldMaps");
            var extFields = new List<KeyValuePair<string, string>>();
            if (!ObjectUtils.IsNullOrEmpty(FormProp) && !ObjectUtils.IsNullOrEmpty(FormProp.Parmeter) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(FormProp.Parmeter.ExpressValue))
            {
                // If the parameter is absent or blank, extFields stays empty and no extra fields
                // are copied.
                extFields = MFG.App.AppServiceContext.Utils.GetParas(FormProp.Parmeter.ExpressValue);
            }
            // 获取BOM用量上下限
            Dictionary<long, List<DynamicObject>> bomLotInfoGroups = GetBomLotInfoGroups(ctx, oriItem);

            foreach (var newItem in newItems)
            {
                // IndexOf finds the row's position in the list; the row at the last position takes
                // the remainder instead of a computed share.
                var isLast = newItems.IndexOf(newItem) == (newItems.Count - 1);
                // Each new order starts as a fresh clone of the original, so its quantities still
                // hold the original values when SynaSplitEntry computes proportions from them.
                var dyItem = (DynamicObject)OrmUtils.Clone(oriItem.DataEntity, false, true);
                var cloneItem = (PlanOrderBillView)dyItem;
                cloneItem.CreatorId_Id = ctx.UserId;
                cloneItem.CreateDate = sysDate;
                cloneItem.ModifierId_Id = ctx.UserId;
                cloneItem.ModifyDate = sysDate;
                if (!ListUtils.IsEmpty(cloneItem.FBillHead_LinkList))
                {
                    cloneItem.FBillHead_LinkList.Clear();  // 清空源联副页，否则造的单，联副页不对
                }

                // New orders are numbered from the source bill number plus a 1-based suffix, e.g.
                // "PO001-1", "PO001-2".
                cloneItem.BillNo = oldItem.BillNo + "-" + billLinkI.ToString();
                // Must run before the approval check below, because SynaSplitEntry copies the
                // document status from the source.
                this.SynaSplitEntry(ctx, cloneItem, oldItem, newItem, isLast, remainQty, bomLotInfoGroups);
                billLinkI += 1;

                // An approved copy gets the current user and date as its approver, not the
                // source's approver.
                if (StringUtils.EqualsIgnoreCase(cloneItem.DocumentStatus, "C"))
                {
                    cloneItem.ApproverId_Id = ctx.UserId;
                    cloneItem.ApproveDate = sysDate;
                }
                if (!ListUtils.IsEmpty(extFields)) //表单属性中ExtFieldMaps信息，客户字段复制相关信息
                {
                    // dyItem and cloneItem are the same object, so the copied fields land on the
                    // bill that is saved.
                    SynaExtFieldMap(ctx, dyItem, newItem, extFields, sourceMetada, splitMetada);
                }

                newBills.Add((DynamicObject)cloneItem);
            }

            // 批量加载引用属性
            MFG.App.AppServiceContext.DBService.LoadReferenceObject(ctx, newBills.ToArray(), this.PlanOrderMeta.BusinessInfo.GetDynamicObjectType(), true);

            {
                var saveOption = OperateOption.Create();
                saveOption.SetVariableValue("Source", "Split");  // 标记为拆分产生的保存
                {
                    // RequiresNew gives the save, the reserve-link moves and the status update
                    // their own transaction, apart from any ambient one.
                    using (var innerTran = new KDTransactionScope(TransactionScopeOption.RequiresNew))
                    {
                        OperationResult = MFG.App.AppServiceContext.SaveService.Save(ctx, this.PlanOrderMeta.BusinessInfo, newBills.ToArray(), saveOption, "Save");
                        if (OperationResult.IsSuccess)
                        {
                            // The saved rows carry the ids assigned by the save, and the reserve
                            // links need those ids.
                            SplitReserverLink(ctx, OperationResult.Rows.Select(e => e.DataEntity), (DynamicObject)oriItem);
                            UpdateSourceBillStatus(ctx);
                        }
                        // The scope is completed on both paths; if the save fails, only the failed
                        // result is returned and the source keeps its state.
                        innerTran.Complete();
                    }
                }
            }
        }

        /// <summary>
        /// 获取 BOM用量上下限
        /// </summary>
        private Dictionary<long, List<DynamicObject>> GetBomLotInfoGroups(Context ctx, PlanOrderBillView planOrderView)
        {
            // Maps each BOM entry id to its usage-range rows; an empty map means no range
            // overrides apply.
            var result = new Dictionary<long, List<DynamicObject>>();
            // Ids of zero or less mean "no BOM entry" and are dropped; duplicates are removed so
            // each id is queried once.
            var bomEntryIds = planOrderView.PLBOMENTRYList
                .Where(w => w.BOMEntryID > 0).Select(s => s.BOMEntryID).Distinct().ToArray();

            if (ListUtils.IsEmpty(bomEntryIds))
            {
                return result;
            }

            // 查询BOM用量上下限信息
            const string _bomSql = @" 
SELECT T11.FENTRYID, T11.FBASENUMERATOR, T11.FBASEDENOMINATOR, T11.FSCRAPRATE, T11.FBASEFIXSCRAPQTY, T11.FNUMERATOR, T11.FDENOMINATOR, T11.FFIXSCRAPQTY, T11.FBASESTARTQTY, T11.FBASEENDQTY
FROM T_ENG_BOMCHILDLOTBASEDQTY T11 
INNER JOIN {0} TT ON TT.FID=T11.FENTRYID 
";
            // The ids are passed as a table-valued parameter and joined as table TT, so the SQL
            // text does not grow with the number of ids.
            var sqlBomEntryidList = StringUtils.GetSqlWithCardinality(bomEntryIds.Length, "@EntryIds", 1, true);
            var strSql = string.Format(_bomSql, sqlBomEntryidList);

            var paras = new SqlParam("@EntryIds", KDDbType.udt_inttable, bomEntryIds);
            var bomEntryLocationInfos = MFG.App.AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql, null, null, System.Data.CommandType.Text, new SqlParam[] { paras });

            if (ListUtils.IsEmpty(bomEntryLocationInfos))
            {
                return result;
            }

            // Groups the rows by FENTRYID; one BOM entry can have several quantity ranges.
            result = bomEntryLocationInfos.GroupBy(g => g.GetDynamicValue<long>("FENTRYID", 0)).ToDictionary(d => d.Key, v => v.ToList());

            return result;
        }

        /// <summary>
        /// 执行扩展物料字段映射逻辑，将计划订单上扩展字段，复制到分割后的计划订单上。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="newBill">需要拆分的新计划单</param>
        /// <param name="entryItem">需要分割的计划订单子项行</param>
        /// <param name="kvpFields">需要映射的字段关系 （计划订单：分割元数据）</param>
        /// <param name="plMetaData">计划订单元数据</param>
        /// <param name="splitPlMetaData">计划订单分割元数据</param>
        private void SynaExtFieldMap(Context ctx, DynamicObject newBill, DynamicObject entryItem, List<KeyValuePair<string, string>> kvpFields, FormMetadata plMetaData, FormMetadata splitPlMetaData)
        {
            // With no field pairs there is nothing to copy.
            if (ListUtils.IsEmpty(kvpFields))
            {
                return;
            }
            foreach (KeyValuePair<string, string> item in kvpFields)
            {
                // Key is the field on the plan order; value is the field on the split form's entry
                // row.
                Field plField = plMetaData.BusinessInfo.GetField(item.Key);
                Field splitPlField = splitPlMetaData.BusinessInfo.GetField(item.Value);
                // Pairs where either field cannot be found are skipped without error.
                if (!ObjectUtils.IsNullOrEmpty(plField) && !ObjectUtils.IsNullOrEmpty(splitPlField))
                {
                    if ((plField is BaseDataField) || (plField is RelatedFlexGroupField))
                    {
                        // Base data and flex group fields are copied through their _Id properties,
                        // so the reference is copied as an id and not as a loaded object.
                        newBill[plField.PropertyName + "_Id"] = entryItem[splitPlField.PropertyName + "_Id"];
                    }
                    else
                    {
                        newBill[plField.PropertyName] = entryItem[splitPlField.PropertyName];
                    }
                    if (plField is LotField)
                    {
                        // Lot fields also carry a _Text property, which is copied as well so the
                        // lot number travels with the lot id.
                        newBill[plField.PropertyName + "_Text"] = entryItem[splitPlField.PropertyName + "_Text"];
                    }
                }
            }
        }
        /// <summary>
        /// 更改源单状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        private void UpdateSourceBillStatus(Context ctx)
        {
            // Works on PlanOrderItem, the copy loaded by SplitAction, not on the clones.
            var planOrderView = (PlanOrderBillView)PlanOrderItem;
            // Sets the source order's release status code to "7" after a successful split.
            planOrderView.ReleaseStatus = "7";
            MFG.App.AppServiceContext.SaveService.Save(ctx, new DynamicObject[] { PlanOrderItem });
            List<object> ids = new List<object>();
            ids.Add(PlanOrderItem["Id"]);
            // Deletes the workflow data of the source order, identified by its id.
            MFG.App.MFGDataManagerUtil.DeleteBillWorkFlow(ctx, "PLN_PLANORDER", ids);
        }

        /// <summary>
        /// 执行实际的数据拆分动作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="newItem"></param>
        /// <param name="oldItem"></param>
        /// <param name="splitEntry"></param>
        private void SynaSplitEntry(Context ctx, PlanOrderBillView newItem, PlanOrderBillView oldItem, DynamicObject splitEntry, bool isLast,decimal totalQty, Dictionary<long, List<DynamicObject>> bomLotInfoGroups)
        {
            // splitEntry is one row of the split form; it supplies the quantity, dates and
            // departments for this new order.
            var entryItem = (PlanOrderSplitView.SplitEntry)splitEntry;

            // Conversion from the order unit to the base unit. It is reused for every header
            // quantity below so that each base quantity matches its order-unit value.
            var singleMaterailCoef = new BD.ServiceArgs.GetUnitConvertRateArgs()
            {
                MaterialId = newItem.MaterialId_Id,
                MasterId = newItem.MaterialId == null ? 0 : ((NameNumberMasterIdView)newItem.MaterialId).MsterID,
                SourceUnitId = newItem.UnitID_Id,
                DestUnitId = newItem.BaseUnitId_Id,
            };
            var unitConvertDir = MFG.App.AppServiceContext.BDService.GetUnitConvertRate(ctx, singleMaterailCoef);
            
            // Clears the id copied from the source so the clone is not saved under the source's
            // id.
            newItem.Id = 0;
            // Example: firm quantity 100 split as 30 and 70. The first row gets 30 and oldItem
            // drops to 70; the last row gets oldItem's 70, whatever SplitQty was entered on it.
            newItem.FirmQty = isLast ? oldItem.FirmQty : entryItem.SplitQty;
            newItem.FirmQty = BD.UnitConvert.RoundQty(newItem.FirmQty, newItem.UnitID.Precision, newItem.UnitID.RoundType);
            oldItem.FirmQty = oldItem.FirmQty - newItem.FirmQty;
            newItem.BaseFirmQty = unitConvertDir.ConvertQty(newItem.FirmQty);
            newItem.DocumentStatus = oldItem.DocumentStatus;//保持原状态
            newItem.ReleaseStatus = oldItem.ReleaseStatus;//保持原状态   
            newItem.DataSource = "6";//计划订单来源（ 拆分）
            newItem.FirmFinishDate = entryItem.ChildFirmFinishDate;
            
            newItem.FirmStartDate = entryItem.ChildFirmStartDate;

            newItem.PrdDeptId_Id = entryItem.ChildPrdDptId_Id;
            newItem.PurDeptId_Id = entryItem.ChildRqPrdId_Id;

            // Non-last rows get SplitQty times the original value over totalQty. Example: SugQty
            // 50, split 30 of 100, gives 15, and oldItem keeps 35 for the last row. Rounding
            // remainders always end up on the last row.
            newItem.SugQty = isLast ? oldItem.SugQty : (entryItem.SplitQty * newItem.SugQty / totalQty);
            newItem.SugQty = BD.UnitConvert.RoundQty(newItem.SugQty, newItem.UnitID.Precision, newItem.UnitID.RoundType);
            oldItem.SugQty = oldItem.SugQty - newItem.SugQty;
            newItem.BaseSugQty = unitConvertDir.ConvertQty(newItem.SugQty);

            newItem.DemandQty = isLast ? oldItem.DemandQty : (entryItem.SplitQty * newItem.DemandQty / totalQty);
            newItem.DemandQty = BD.UnitConvert.RoundQty(newItem.DemandQty, newItem.UnitID.Precision, newItem.UnitID.RoundType);
            oldItem.DemandQty = oldItem.DemandQty - newItem.DemandQty;
            newItem.BaseDemandQty = unitConvertDir.ConvertQty(newItem.DemandQty);

            newItem.OrderQty = isLast ? oldItem.OrderQty : (entryItem.SplitQty * newItem.OrderQty / totalQty);
            newItem.OrderQty = BD.UnitConvert.RoundQty(newItem.OrderQty, newItem.UnitID.Precision, newItem.UnitID.RoundType);
            oldItem.OrderQty = oldItem.OrderQty - newItem.OrderQty;
            newItem.BaseOrderQty = unitConvertDir.ConvertQty(newItem.OrderQty);

            // Assumes the clone has at least one sub-head row; the yield rate comes from the
            // working copy.
            var subHeadRow = newItem.PLSubHeadList.FirstOrDefault();
            subHeadRow.Id = 0;
            subHeadRow.YieldRate = oldItem.PLSubHeadList.FirstOrDefault().YieldRate;
            // Example: base firm quantity 30 at yield rate 95 gives 28.5 before rounding to the
            // base unit's precision. SplitReserverLink later uses this value as the supply
            // quantity.
            subHeadRow.BaseYieldQty = newItem.BaseFirmQty * subHeadRow.YieldRate / 100.0M;
            subHeadRow.BaseYieldQty = BD.UnitConvert.RoundQty(subHeadRow.BaseYieldQty, newItem.BaseUnitId.Precision, newItem.BaseUnitId.RoundType);

            // 开始获取下班时间（结束时间）
            ICalendarService calendarService = MFG.App.AppServiceContext.GetMFGService<ICalendarService>();
            DynamicObject getWorkCalendar;
            // A department id of 0 means no production department, so the organization's calendar
            // is used at once.
            if (newItem.PrdDeptId_Id == 0)
            {
                // 生产部门为空时，取组织工作日历
                getWorkCalendar = calendarService.GetWorkCalendarData(ctx, newItem.SupplyOrgId_Id, Enu_CalendarOwnerLayerType.Org);
            }
            else
            {
                // 不为空时，先取部门，若部门没取出来，再取回组织
                getWorkCalendar = calendarService.GetWorkCalendarData(ctx, newItem.PrdDeptId_Id, Enu_CalendarOwnerLayerType.KdDepart);

                if (getWorkCalendar == null)
                {
                    getWorkCalendar = calendarService.GetWorkCalendarData(ctx, newItem.SupplyOrgId_Id, Enu_CalendarOwnerLayerType.Org);
                }
            }
            
            var workCal = (WorkCalDataView)getWorkCalendar;
            // The calendar cache resolves work days for the demand date calculation below.
            var workDateCache = MFG.App.MFGCalendarHelperUtil
                .LoadCalendarCacheObject(ctx, workCal.Id, false);

            // 开始计算子项需求日期
            var sysDate = MFG.App.AppServiceContext.GetSysDate(ctx);
            var commonService = new MFG.App.CommonService();
            // Every material row is recomputed for this clone's quantity; its id is cleared for
            // the same reason as the header's.
            foreach (PlanOrderBillView.PLBOMENTRY bomRow in newItem.PLBOMENTRYList)
            {
                bomRow.Id = 0;

                // 子项需求日期
                DynamicObject curWorkDateItem = null;
                // By default the demand date is the work day found for the new start date, keeping
                // the start's time of day.
                if (workDateCache.TryGetWorkDateEntityRow(newItem.FirmStartDate, out curWorkDateItem, true))
                {
                    bomRow.DemandDate = ((WorkCalCustomBillView.WorkCalData)curWorkDateItem).Day.Value.Date + newItem.FirmStartDate.Value.TimeOfDay;

                    var offSetTimeType = bomRow.OffSetTimeType;
                    if (bomRow.OffSetTime != 0 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(offSetTimeType))
                    {
                        // 存在设置偏置时间；则取子项供货起始日期
                        long offsetDay = (long)Math.Ceiling((double)bomRow.OffSetTime / (double)offSetTimeType.ToEnumValue(1));
                        var nextInterId = curWorkDateItem.GetDynamicValue<long>("InterId", 0) + offsetDay;

                        DynamicObject nextWorkDateItem = null;
                        workDateCache.TryGetDateEntityRowByInterId(nextInterId, out nextWorkDateItem);
                        
                        bomRow.DemandDate = ((WorkCalCustomBillView.WorkCalData)nextWorkDateItem).Day.Value.Date + newItem.FirmStartDate.Value.TimeOfDay;
                        // Only offset dates are clamped, first to no earlier than the system date
                        // and then to no later than the firm finish date, so the finish date wins
                        // if the two conflict.
                        if (bomRow.DemandDate < sysDate)
                        {
                            // 子项需求日期存在早于系统今天的情况，按照今天取值
                            bomRow.DemandDate = sysDate;
                        }
                        if (bomRow.DemandDate > newItem.FirmFinishDate)
                        {
                            bomRow.DemandDate = newItem.FirmFinishDate;
                        }
                    }
                }
                
                // Rows whose dosage type is "1" keep the quantities cloned from the source and
                // skip the whole calculation below.
                if (!bomRow.DosageType.Equals("1"))//固定用量，保持BOM的数据   
                {
                    // Converts in the opposite direction from the header: from the child's base
                    // unit to the child's own unit.
                    var bomCoef = new BD.ServiceArgs.GetUnitConvertRateArgs()
                    {
                        MaterialId = bomRow.MaterialIdChild_Id,
                        MasterId = bomRow.MaterialIdChild == null ? 0 : ((NameNumberMasterIdView)bomRow.MaterialIdChild).MsterID,
                        SourceUnitId = bomRow.BaseUnitId_Id,
                        DestUnitId = bomRow.UnitIDChild_Id,
                    };
                    var unitConvertDirBom = MFG.App.AppServiceContext.BDService.GetUnitConvertRate(ctx, bomCoef);

                    // 从计划订单上的 BOM用量上下限取出；来进行用量计算
                    var entryBomLotInfos = new List<DynamicObject>();
                    if (bomLotInfoGroups.TryGetValue(bomRow.BOMEntryID, out entryBomLotInfos))
                    {
                        // Picks the first range with FBASESTARTQTY <= base firm quantity <
                        // FBASEENDQTY. Example: ranges [0,100) and [100,500) with quantity 100
                        // choose the second. With no match, the cloned numerator, denominator and
                        // scrap values stay.
                        var filterBomLot = entryBomLotInfos.Where(w => w.GetDynamicValue("FBASESTARTQTY", 0M) <= newItem.BaseFirmQty && newItem.BaseFirmQty < w.GetDynamicValue("FBASEENDQTY", 0M)).FirstOrDefault();
                        if (!ObjectUtils.IsNullOrEmpty(filterBomLot))
                        {
                            bomRow.BaseNumerator = filterBomLot.GetDynamicValue<decimal>("FBASENUMERATOR", 0M);
                            bomRow.BASEDENOMINATOR = filterBomLot.GetDynamicValue<decimal>("FBASEDENOMINATOR", 0M);
                            bomRow.ScrapRate = filterBomLot.GetDynamicValue<decimal>("FSCRAPRATE", 0M);
                            bomRow.BaseFixScrapQTY = filterBomLot.GetDynamicValue<decimal>("FBASEFIXSCRAPQTY", 0M);

                            bomRow.Numerator = unitConvertDirBom.ConvertQty(bomRow.BaseNumerator);
                            bomRow.Denominator = unitConvertDirBom.ConvertQty(bomRow.BASEDENOMINATOR);
                            bomRow.FixScrap = unitConvertDirBom.ConvertQty(bomRow.BaseFixScrapQTY);
                        }
                    }
                    
                    // Example: base firm quantity 30, UseRate 100, numerator 2, denominator 1 give
                    // 30 × 100/100 × 2/1 = 60.
                    bomRow.BaseStdQty = (newItem.BaseFirmQty) * bomRow.UseRate / 100 * bomRow.BaseNumerator / bomRow.BASEDENOMINATOR;// 换算率的子项单位基本数量
                    bomRow.BaseStdQty = MathUtil.Round(bomRow.BaseStdQty, (int)bomRow.BaseUnitId.Precision, RoundMode.AwayFromZero);
                    bomRow.STDQty = unitConvertDirBom.ConvertQty(bomRow.BaseStdQty);

                    // Co-product material rows of type "2" carry no demand; all their need and
                    // must quantities are zero.
                    if (bomRow.MaterialType.Equals("2"))//子项物料属性=联副产品，
                    {
                        bomRow.BaseNeedQty = 0;//需求数量值是0 ，右键链查，结果是0
                        bomRow.NeedQty = 0;
                        bomRow.BaseMustQty = 0;
                        bomRow.MustQty = 0;
                    } 
                    else
                    {
                        // The loss formula comes from the engineering parameters of the supply
                        // organization, with 1 as the default when unset.
                        var plLossFormula = (Enu_SysParaLossFormula)commonService.GetSystemProfile<int>(ctx, newItem.SupplyOrgId_Id, "MFG_EngParameter", "LossFormula", 1);

                        // A zero use rate or numerator short-circuits to zero need, so the scrap
                        // formulas do not run on such rows.
                        if (bomRow.UseRate == 0 || bomRow.BaseNumerator == 0)
                        {
                            bomRow.BaseNeedQty = 0;
                        }
                        else if (plLossFormula == Enu_SysParaLossFormula.COMMON)
                        {
                            // Common formula: scrap adds on top. Example: 30 × 2 × (1 + 10/100) /
                            // 1 + fixed scrap 1 = 67.
                            bomRow.BaseNeedQty = (newItem.BaseFirmQty) * bomRow.UseRate / 100 * bomRow.BaseNumerator * (1 + bomRow.ScrapRate / 100) / bomRow.BASEDENOMINATOR + (bomRow.BaseFixScrapQTY);
                        }
                        else
                        {
                            // Other formula: scrap reduces the yield. Example: 30 × 2 / (1 −
                            // 10/100) / 1 + 1 ≈ 67.67, then rounded away from zero to the base
                            // precision.
                            bomRow.BaseNeedQty = (newItem.BaseFirmQty) * bomRow.UseRate / 100 * bomRow.BaseNumerator / (1 - bomRow.ScrapRate / 100) / bomRow.BASEDENOMINATOR + (bomRow.BaseFixScrapQTY);
                        }
                        bomRow.BaseNeedQty = MathUtil.Round(bomRow.BaseNeedQty, (int)bomRow.BaseUnitId.Precision, RoundMode.AwayFromZero);
                        bomRow.NeedQty = unitConvertDirBom.ConvertQty(bomRow.BaseNeedQty);

                        // Example from above: 67 if the row allows excess issue (IsGetScrap),
                        // otherwise the standard quantity 60.
                        bomRow.BaseMustQty = bomRow.IsGetScrap ? bomRow.BaseNeedQty : bomRow.BaseStdQty;// 根据是否允许超领取值
                        bomRow.MustQty = unitConvertDirBom.ConvertQty(bomRow.BaseMustQty);
                    }
                }
            }

            // Co-/by-product rows are always scaled by SplitQty/totalQty, with no last-row
            // remainder, so their totals across the new orders can differ from the source by
            // rounding.
            foreach (PlanOrderBillView.PLCOBYENTRY cobyRow in newItem.PLCOBYENTRYList)
            {
                cobyRow.Id = 0;

                // Example: row quantity 20, split 30 of 100, gives 6 before rounding.
                cobyRow.OrderQty = entryItem.SplitQty * cobyRow.OrderQty / totalQty;//公式=拆分数量* 计划订单子项行.计划数量/计划订单行.计划量
                cobyRow.OrderQty = BD.UnitConvert.RoundQty(cobyRow.OrderQty, cobyRow.UnitID.Precision, cobyRow.UnitID.RoundType);

                cobyRow.BaseOrderQty = entryItem.SplitQty * cobyRow.BaseOrderQty / totalQty;//公式=拆分数量* 计划订单子项行.计划数量/计划订单行.计划量
                cobyRow.BaseOrderQty = BD.UnitConvert.RoundQty(cobyRow.BaseOrderQty, cobyRow.BaseUnitID.Precision, cobyRow.BaseUnitID.RoundType);

                cobyRow.FirmQty = entryItem.SplitQty * cobyRow.FirmQty / totalQty;//公式=拆分数量* 计划订单子项行.计划数量/计划订单行.计划量
                cobyRow.FirmQty = BD.UnitConvert.RoundQty(cobyRow.FirmQty, cobyRow.UnitID.Precision, cobyRow.UnitID.RoundType);

                cobyRow.BaseFirmQty = entryItem.SplitQty * cobyRow.BaseFirmQty / totalQty;//公式=拆分数量* 计划订单子项行.计划数量/计划订单行.计划量
                cobyRow.BaseFirmQty = BD.UnitConvert.RoundQty(cobyRow.BaseFirmQty, cobyRow.BaseUnitID.Precision, cobyRow.BaseUnitID.RoundType);

                cobyRow.DemandQty = entryItem.SplitQty * cobyRow.DemandQty / totalQty;//公式=拆分数量* 计划订单子项行.计划数量/计划订单行.计划量
                cobyRow.DemandQty = BD.UnitConvert.RoundQty(cobyRow.DemandQty, cobyRow.UnitID.Precision, cobyRow.UnitID.RoundType);

                cobyRow.BaseDemandQty = entryItem.SplitQty * cobyRow.BaseDemandQty / totalQty;//公式=拆分数量* 计划订单子项行.计划数量/计划订单行.计划量
                cobyRow.BaseDemandQty = BD.UnitConvert.RoundQty(cobyRow.BaseDemandQty, cobyRow.BaseUnitID.Precision, cobyRow.BaseUnitID.RoundType);

                cobyRow.FirmStartDate = entryItem.ChildFirmStartDate;
                cobyRow.FirmFinishDate = entryItem.ChildFirmFinishDate;
                
                // Uses the header's yield rate; SplitReserverLink later uses this value as the
                // supply quantity for the row's reserve link.
                cobyRow.CopyBaseYieldQty = cobyRow.BaseFirmQty * subHeadRow.YieldRate / 100.0M;
                cobyRow.CopyBaseYieldQty = BD.UnitConvert.RoundQty(cobyRow.CopyBaseYieldQty, cobyRow.BaseUnitID.Precision, cobyRow.BaseUnitID.RoundType);
            }
        }

        /// <summary>
        /// 构建拆分界面
        /// </summary>
        public DynamicObject BuildSplitDataModel(Context ctx, DynamicObject planOrderItem)
        {
            // Builds an unsaved split form model from a plan order; nothing is written to the
            // database.
            FormMetadata meta = MFG.App.AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDERSPLIT", true) as FormMetadata;
            PlanOrderBillView oriItem = (PlanOrderBillView)planOrderItem;

            // 主界面
            DynamicObjectType objType = meta.BusinessInfo.GetDynamicObjectType();
            DynamicObjectType entryType = meta.BusinessInfo.GetEntity("FEntity").DynamicObjectType;

            DynamicObject resultItem = new DynamicObject(objType);
            var dyModel = (PlanOrderSplitView)resultItem;
            dyModel.MaterialId_Id = oriItem.MaterialId_Id;
            dyModel.FUnitID_Id = oriItem.UnitID_Id;
            dyModel.PlanOrderNo = oriItem.BillNo;
            dyModel.FirmFinishDate = oriItem.FirmFinishDate;
            dyModel.FirmStartDate = oriItem.FirmStartDate;
            dyModel.PrdDptId_Id = oriItem.PrdDeptId_Id;
            dyModel.ReleaseType = oriItem.ReleaseType;
            // Remaining and total quantities both start at the full firm quantity, because the
            // single default row below takes all of it.
            dyModel.RemainQty = oriItem.FirmQty;
            dyModel.TotalQty = oriItem.FirmQty;
            dyModel.RqDptId_Id = oriItem.PurDeptId_Id;

            // 界面子项
            DynamicObject entryItem1 = new DynamicObject(entryType);
            var commonRow = (PlanOrderSplitView.SplitEntry)entryItem1;
            // The default row copies the source's dates, departments and full quantity, so
            // confirming it unchanged describes a one-piece split.
            commonRow.Seq = 1;
            commonRow.ChildFirmStartDate = oriItem.FirmStartDate;
            commonRow.ChildFirmFinishDate = oriItem.FirmFinishDate;
            commonRow.ChildPrdDptId_Id = oriItem.PrdDeptId_Id;
            commonRow.ChildRqPrdId_Id = oriItem.PurDeptId_Id;
            commonRow.SplitQty = oriItem.FirmQty;

            // 批量加载基础属性
            MFG.App.AppServiceContext.DBService.LoadReferenceObject(ctx, new DynamicObject[] { entryItem1 }, entryType, false);

            dyModel.SplitEntryList.Add((PlanOrderSplitView.SplitEntry)entryItem1);

            // 批量加载基础属性
            MFG.App.AppServiceContext.DBService.LoadReferenceObject(ctx, new DynamicObject[] { resultItem }, objType, false);

            return (DynamicObject)dyModel;
        }

        /// <summary>
        /// 计划订单拆分后，将所有所有拆分后的单据左联副产品计划订单、产销的子项物料计划订单，均拆分为新的左联主联副的计划订单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="targetItems">拆分后的计划订单</param>
        /// <param name="srcItem">原单，主产品计划订单</param>
        private void SplitReserverLink(Context ctx, IEnumerable<DynamicObject> targetItems, DynamicObject srcItem)
        {
            // Moves reserve links from the source order to the saved split orders in three passes:
            // header product, co-/by-product rows, then material rows. Each pass is one
            // ReserveLinkOnConvert call.
            ReserveConvertArgs reservesArgs = null;
            ReserveLinkService reService = new ReserveLinkService();
            List<ConvertSelectRow> selectRows = null;
            // srcItem is the original clone passed by Excute, not the working copy, so source
            // entry ids and order are the original ones.
            PlanOrderBillView oldSrcItem = (PlanOrderBillView)srcItem;

            // 拆分计划订单表头上的主产品
            reservesArgs = new ReserveConvertArgs();
            selectRows = new List<ConvertSelectRow>();
            foreach (var targetItem in targetItems)
            {
                var att = (PlanOrderBillView)targetItem;
                var item = new ConvertSelectRow();
                // Header links use BuildOriBillInfo with no entry, so EntryID is empty and the
                // link is made at bill level.
                item.SrcBillInfo = BuildOriBillInfo(srcItem,null,1);
                item.SupplyBillInfo = BuildOriBillInfo(targetItem, null,1);
                item.BaseSupplyUnitID = att.BaseUnitId_Id;
                // The supply quantity is the yield quantity that SynaSplitEntry computed for each
                // new order.
                item.BaseSupplyQty = att.PLSubHeadList.FirstOrDefault().BaseYieldQty;
                item.SupplyAuxpropID = att.AuxPropId_Id;
                item.SupplyBomID = att.BomId_Id;
                item.SupplyDate = att.FirmFinishDate;
                item.SupplyMaterialID = att.SupplyMaterialId_Id;
                item.SupplyMtoNO = att.MtoNo;
                item.SupplyOrgID = att.SupplyOrgId_Id;
                item.SupplyProjectNO = att.ProjectNo;
                selectRows.Add(item);
            }
            reservesArgs.SelectRows = selectRows;
            reService.ReserveLinkOnConvert(ctx, reservesArgs, OperateOption.Create());

            // 拆分计划订单分录上的联副产品
            reservesArgs = new ReserveConvertArgs();
            ConvertSelectRow convertSelectRow = null;
            int bomEntryIndex = 0;
            List<ConvertSelectRow> selectCobyRows = new List<ConvertSelectRow>();
            List<ConvertSelectRow> selectSuppRows = new List<ConvertSelectRow>();
           
            foreach (PlanOrderBillView targetItem in targetItems)
            {
                var targetBom = targetItem;
                
                // Orders without co-/by-product rows add nothing to this pass.
                if (ListUtils.IsEmpty(targetBom.PLCOBYENTRYList.ToList()))
                {
                    continue;
                }

                bomEntryIndex = 0;
                foreach (PlanOrderBillView.PLCOBYENTRY cobyEntry in targetBom.PLCOBYENTRYList)
                {
                    convertSelectRow = new ConvertSelectRow();
                    // Source and target rows are paired by position. Targets are clones of the
                    // source, so row i of each new order maps to row i of the source.
                    var orCobyEntry = oldSrcItem.PLCOBYENTRYList[bomEntryIndex];
                    convertSelectRow.SrcBillInfo = new OriBillInfo("PLN_PLANORDER", oldSrcItem.Id.ToString(), orCobyEntry.Id.ToString());
                    convertSelectRow.SupplyBillInfo = new OriBillInfo("PLN_PLANORDER", targetBom.Id.ToString(), cobyEntry.Id.ToString());

                    convertSelectRow.BaseSupplyUnitID = targetBom.BaseUnitId_Id;
                    convertSelectRow.BaseSupplyQty = cobyEntry.CopyBaseYieldQty;
                    convertSelectRow.SupplyAuxpropID = cobyEntry.AuxPropId_Id;
                    convertSelectRow.SupplyDate = cobyEntry.DemandDate;
                    convertSelectRow.SupplyMaterialID = cobyEntry.MaterialId_Id;
                    selectCobyRows.Add(convertSelectRow);
                    bomEntryIndex++;
                }
            }
            // The call is made only when at least one row was collected.
            if (!ListUtils.IsEmpty(selectCobyRows))
            {
                reservesArgs.SelectRows = selectCobyRows;
                reService.ReserveLinkOnConvert(ctx, reservesArgs, OperateOption.Create());
            }

            // 拆分计划订单分录上的子项物料
            reservesArgs = new ReserveConvertArgs();
            
            foreach (PlanOrderBillView targetItem in targetItems)
            {
                var targetBom = targetItem;

                // Orders without material rows are skipped, and the index is reset for each order
                // below.
                if (ListUtils.IsEmpty(targetBom.PLBOMENTRYList.ToList()))
                {
                    continue;
                }

                // 关联上按照顺序关联
                bomEntryIndex = 0;
                foreach (PlanOrderBillView.PLBOMENTRY bomEntry in targetBom.PLBOMENTRYList)
                {
                    convertSelectRow = new ConvertSelectRow();
                    var orBomEntry = oldSrcItem.PLBOMENTRYList[bomEntryIndex];
                    // buildType 2 with an entry fills EntryID, linking row to row rather than bill
                    // to bill.
                    convertSelectRow.SrcBillInfo = BuildOriBillInfo(srcItem, (DynamicObject)orBomEntry, 2);
                    convertSelectRow.SupplyBillInfo = BuildOriBillInfo((DynamicObject)targetItem, (DynamicObject)bomEntry, 2);
                    
                    convertSelectRow.BaseSupplyUnitID = targetBom.BaseUnitId_Id;
                    // The must quantity from SynaSplitEntry becomes the supply quantity for this
                    // row's link.
                    convertSelectRow.BaseSupplyQty = bomEntry.BaseMustQty;
                    convertSelectRow.SupplyAuxpropID = bomEntry.AuxPropIdChild_Id;
                    convertSelectRow.SupplyBomID = bomEntry.BOMId_Id;
                    convertSelectRow.SupplyDate = bomEntry.DemandDate;
                    convertSelectRow.SupplyMaterialID = bomEntry.MaterialIdChild_Id;
                    convertSelectRow.SupplyMtoNO = bomEntry.MTONo;
                    convertSelectRow.SupplyOrgID = bomEntry.IssueOrgId_Id;
                    convertSelectRow.SupplyProjectNO = bomEntry.ProjectNo;
                    convertSelectRow.SupplyStockID = bomEntry.StockId_Id;
                    convertSelectRow.SupplyStockLocID = bomEntry.StockLocId_Id;
                    convertSelectRow.SupplyLot_Text = bomEntry.Lot_Text;
                    convertSelectRow.SupplyLotId = bomEntry.Lot_Id;
                    selectSuppRows.Add(convertSelectRow);
                    bomEntryIndex++;
                }
            }
            if (!ListUtils.IsEmpty(selectSuppRows))
            {
                reservesArgs.SelectRows = selectSuppRows;
                reService.ReserveLinkOnConvert(ctx, reservesArgs, OperateOption.Create());
            }

            // The planning parameter IsEnableReserve is read with organization id 0 and default 0,
            // so releasing runs only when it is set to 1.
            object oValue = MFG.App.AppServiceContext.CommonService.GetSystemProfile<Int32>(ctx, 0, "MFG_PLNParam", "IsEnableReserve", 0);
            var IsEnable = Convert.ToInt32(oValue) == 1;
            if (IsEnable && !ObjectUtils.IsNullOrEmpty(this.PlanOrderItem))
            {
                List<ReleaseRowInfo> selectReleaseRows = new List<ReleaseRowInfo>();

                // Releases the reserve links held by every material row of the source order, keyed
                // by the source id and each row id.
                var entryReferItems = this.PlanOrderItem.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY", null);
                long masterId = this.PlanOrderItem.GetDynamicValue<long>("Id", 0);
                string billNo = masterId.ToString();
                // If the source has no material rows, no release call is made.
                if (!ListUtils.IsEmpty(entryReferItems))
                {
                    foreach (var item in entryReferItems)
                    {
                        string entryId = item.GetDynamicValue<long>("Id", 0).ToString();
                        var itemReleaseRow = new ReleaseRowInfo("PLN_PLANORDER", billNo, entryId);
                        selectReleaseRows.Add(itemReleaseRow);
                    }
                    var releasePara = new ReserveArgs<ReleaseRowInfo>();
                    releasePara.SelectRows = selectReleaseRows;
                    reService.ReleaseReserveLink(ctx, releasePara, OperateOption.Create());
                }
            }
        }
        /// <summary>
        /// Builds the link key for a plan order: form id, bill number and internal id, plus the
        /// material row id only when an entry is given and buildType is 2.
        /// </summary>
        private OriBillInfo BuildOriBillInfo(DynamicObject planOrderItem,  DynamicObject plBomEntryItem=null,int buildType=1)
        {
            var oriBillInfo = new OriBillInfo();
            var oldPlanOrder = (PlanOrderBillView)planOrderItem;
            oriBillInfo.BillNo = oldPlanOrder.BillNo;

            if (plBomEntryItem!=null&&buildType==2)
            {
                var mPLBOMENTRY = (PlanOrderBillView.PLBOMENTRY)plBomEntryItem;
                oriBillInfo.EntryID = mPLBOMENTRY.Id.ToString();
            }
            else
            {
                // Header-level keys use an empty entry id.
                oriBillInfo.EntryID = string.Empty;
            }
            oriBillInfo.FormID = "PLN_PLANORDER";
            oriBillInfo.InterID = oldPlanOrder.Id.ToString();
            return oriBillInfo;
        }
    }
}
