/*
 * Keeps reservation links in step with a bill after an operation, running once per batch over all
 * selected bills. When the MFG_PLNParam IsEnableReserve profile is on and the configured supply
 * material field resolves, it loads the stored copies of the same bills through a trimmed sub
 * business info. It compares each stored row with its in-memory counterpart on material, BOM, aux
 * property, MTO number, date and supply quantity, and hands the differing rows to the reserve link
 * service's OnBizBillChange. For stock bills it then collects rows without source links, matches
 * them to inventory update records of the current operation, and sends them to the convert calls,
 * routing qualifying STK_TransferDirect rows separately. ReceiveAndCheckInParam must run first
 * because it fills the shared fields every later step reads, and InitSupplyQtrFunc must run before
 * any dimension is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService
{
    /// <summary>
    /// Holds per-batch state in private fields that ReceiveAndCheckInParam sets from the arguments;
    /// every later method reads them rather than taking them as parameters.
    /// </summary>
    public class ReserveLinkChangeBusinessService : AbstractMfgAppBusinessService
    {
        /// <summary>
        /// Reserve-link service metadata: the supply field keys, PreCondition and Filter
        /// expressions, field map and the IsStockBill switch that enables the convert step.
        /// </summary>
        private UpdateReserveLinkBusinessServiceMeta _serviceConfig;
        private AppBusinessServiceArgs _appBusinessServiceArgs;
        /// <summary>
        /// Entity that owns the supply material field; whether it is a head, entry or sub-entry
        /// entity decides how rows are gathered and whether change rows carry an EntryID.
        /// </summary>
        private Entity opEntry;
        /// <summary>
        /// Source-link entity found under the operating entity; a row counts as converted from
        /// another bill when one of its link rows has SBillId greater than 0.
        /// </summary>
        private Entity srcLinkEntity;
        private Field materialField;
        private Field billNoField;
        /// <summary>
        /// Row model on the operating entity, rebound to a different row by each SetRowContext
        /// call, so reads through it only see the row set most recently.
        /// </summary>
        private DynamicRowModel _dynamicRow;
        /// <summary>
        /// Reads supply values through the full BusinessInfo, used for the rows after the
        /// operation.
        /// </summary>
        private MapValueHandle _mapValueHandle;
        /// <summary>
        /// Reads supply values through oldBusinessInfo, used for the stored rows; it also builds
        /// both sides of a row that was removed.
        /// </summary>
        private MapValueHandle _mapOldValueHandle;
        /// <summary>
        /// Sub business info limited to the supply fields plus form-specific extras; the stored
        /// bills are loaded with its object type, so only those fields come back.
        /// </summary>
        private BusinessInfo oldBusinessInfo;
        /// <summary>
        /// Supply quantity calculator chosen per form by InitSupplyQtrFunc; it stays null until
        /// that call.
        /// </summary>
        private Func<MapValueHandle, DynamicObject, DynamicObject, decimal> supplyFunc;
        private string opFormId = string.Empty;
        private string pkFieldName = string.Empty;
        private string entityPkFieldName = string.Empty;
        /// <summary>
        /// Maps a form id to a related form id; only the values are read, and rows whose form id is
        /// among them keep their quantities even when they have source links.
        /// </summary>
        private Dictionary<string, string> RelationDemandBillForm = new Dictionary<string, string>();

        /// <summary>
        /// Asks for batch processing so DoActionBatch receives every selected bill in one call.
        /// </summary>
        public override bool RequestBatchProcess
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Adds to the load list the mapped bill fields, the source bill form id and bill number
        /// fields, the form-specific quantity fields and every field referenced by the PreCondition
        /// and Filter expressions. Without these, the later comparison and filter checks would see
        /// unloaded values. Nothing is added when the service metadata is not a reserve-link
        /// configuration.
        /// </summary>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            base.PreparePropertys(fieldKeys);
            UpdateReserveLinkBusinessServiceMeta meta = this.FormBusinessService as UpdateReserveLinkBusinessServiceMeta;
            if (meta == null)
            {
                return;
            }
            List<string> needLst = this.GetNeedLoadField(meta);
            if (!ListUtils.IsEmpty<string>(needLst))
            {
                fieldKeys.AddRange(needLst);
            }
            // PreCondition is evaluated against the bill head and Filter against each entry row in
            // GetStockBillInfo, so both need their referenced fields loaded.
            string filter1 = this.FormBusinessService.PreCondition;
            string filter2 = meta.Filter;
            needLst = new List<string>();
            base.GetReferenceFields(filter1, ref needLst);
            if (!ListUtils.IsEmpty<string>(needLst))
            {
                fieldKeys.AddRange(needLst);
            }
            needLst = new List<string>();
            base.GetReferenceFields(filter2, ref needLst);
            if (!ListUtils.IsEmpty<string>(needLst))
            {
                fieldKeys.AddRange(needLst);
            }
        }

        /// <summary>
        /// Order of steps: check the system switch, receive the arguments, mark the call source,
        /// honour the skip flag, choose the quantity calculator, then handle changes before
        /// conversions.
        /// </summary>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            base.DoActionBatch(e);
            // Organization 0 and default 0 are passed, so a missing profile value reads as 0,
            // which turns the service off.
            var isEnableReserve = MFGServiceFactory.GetService<ICommonService>(this.Context).GetSystemProfile(this.Context, 0, "MFG_PLNParam", "IsEnableReserve", 0);
            if (Convert.ToInt32(isEnableReserve)== 0)
            {
                return;
            }

            // A false return, from missing arguments or an unresolved supply material field, ends
            // the service before any fields are used.
            if(!this.ReceiveAndCheckInParam(e))
            {
                return;
            }

            // Records this service as the call source in the operation options so the reserve
            // logic it calls can read who invoked it.
            this.Option.SetVariableValue(PLNCommonUtil.ReserveCallSourceKey, "ReserveLinkChangeBusinessService");

            //包含忽略标识的时候，忽略该业务服务
            object isIgnoreReserveChange=false;
            // A caller can set IgnoreReserveLinkChangeService to true in the options to skip the
            // reserve work; the call-source mark above is still set in that case.
            if (this.Option.TryGetVariableValue<object>("IgnoreReserveLinkChangeService", out isIgnoreReserveChange)
                && (bool)isIgnoreReserveChange)
            {
                return;
            }

            // Must precede the change step because CreateDimensionFild calls supplyFunc for every
            // row it builds.
            this.InitSupplyQtrFunc();
            DynamicObject[] dataSet = this.LoadBillData();
            this.CallBillChangeLogic(dataSet);
            this.CallNoSrcStockBillConvert(dataSet);
        }

        /// <summary>
        /// Builds the change rows and forwards them; for PLN_PLANORDER it makes two calls, first
        /// for rows without an EntryID and then for rows with one. Example: three change rows, one
        /// carrying an EntryID, give a call with two rows followed by a call with one.
        /// </summary>
        private void CallBillChangeLogic(DynamicObject[] dataSet)
        {
            var changeRows = this.GetReserveChangeRows();
            if (!ListUtils.IsEmpty(changeRows))
            {
                if (StringUtils.EqualsIgnoreCase(this.opFormId, "PLN_PLANORDER"))
                {
                    // On a PLN_PLANORDER the rows built from PLBOMENTRY always carry an EntryID,
                    // so this set holds at least those.
                    var isPlBomChanged = changeRows.Where(p => !String.IsNullOrWhiteSpace(p.BillInfo.EntryID)).ToList();
                    if (!ListUtils.IsEmpty(isPlBomChanged))
                    {
                        var changeRowsWithoutBom = changeRows.Except(isPlBomChanged).ToList();
                        this.CalBizBillChangeService(dataSet, changeRowsWithoutBom);
                        this.CalBizBillChangeService(dataSet, isPlBomChanged);
                        return;
                    }
                }

                this.CalBizBillChangeService(dataSet, changeRows);
            }
        }

        /// <summary>
        /// Each call gets the whole batch as DataEntity, not only the bills that produced change
        /// rows; an empty row list makes no call.
        /// </summary>
        private void CalBizBillChangeService(DynamicObject[] dataSet,List<ReserveChangeRow> changeRows)
        {
            if (ListUtils.IsEmpty(changeRows))
            {
                return;
            }

            ReserveChangeArgs args = new ReserveChangeArgs();
            args.SelectRows = changeRows;
            args.DataEntity = dataSet.ToList();
            MFGServiceFactory.GetService<IReserveLinkService>(Context)
                .OnBizBillChange(this.Context, args,this.Option);
        }

        /// <summary>
        /// Runs only when the configuration marks the form as a stock bill; rows that cannot be
        /// matched to an inventory update record are dropped before either convert call.
        /// </summary>
        private void CallNoSrcStockBillConvert(DynamicObject[] dataSet)
        {
            if (!this._serviceConfig.IsStockBill)
            {
                return;
            }

            var convertRows = this.GetStockBillInfo(dataSet);
            //调拨单的单据转换需要特殊处理
            if (!ListUtils.IsEmpty(convertRows))
            {
                // Transfer rows that qualify go to ReserveLinkOnTransStockConvert without the
                // field map and are then removed, so no row reaches both convert calls.
                var transConvertRows = this.GetTransferStockConvertRow(convertRows);
                if (!ListUtils.IsEmpty(transConvertRows))
                {
                    //构建参数 调拨单丛表查看请求关系
                    ReserveConvertArgs args = new ReserveConvertArgs();
                    args.SelectRows = transConvertRows;
                    args.TargetBusinessInfo = this.BusinessInfo;
                    args.TargetEntryKey = this.opEntry.Key;
                    MFGServiceFactory.GetService<IReserveLinkService>(this.Context)
                            .ReserveLinkOnTransStockConvert(this.Context, args, this.Option);
                    convertRows = convertRows.Except(transConvertRows).ToList();
                }

                if (!ListUtils.IsEmpty(convertRows))
                {
                    //构建参数
                    ReserveConvertArgs args = new ReserveConvertArgs();
                    // The remaining rows go to ReserveLinkOnConvert together with the configured
                    // field map.
                    args.TargetBusinessInfo = this.BusinessInfo;
                    args.TargetEntryKey = this.opEntry.Key;
                    args.MapFields = this._serviceConfig.FieldList;
                    args.SelectRows = convertRows;
                    MFGServiceFactory.GetService<IReserveLinkService>(this.Context)
                        .ReserveLinkOnConvert(this.Context, args, this.Option);
                }
            }
        }

        #region 获取单据更新行
        /// <summary>
        /// 获取单据变化数据
        /// </summary>
        /// <returns></returns>
        private List<ReserveChangeRow> GetReserveChangeRows()
        {
            // Collects change rows from the main comparison and then appends the PLBOMENTRY rows
            // of plan orders.
            List<ReserveChangeRow> changeRows = new List<ReserveChangeRow>();

            //获取操作后数据
            DynamicObject[] newDataSet = this.LoadBillData();
            // Distinct bill Ids of the batch, used to fetch the stored copy of each bill.
            object[] keys = this._appBusinessServiceArgs.DataEntities.Select(p => p.DataEntity["Id"]).Distinct().ToArray();
            // Loaded with the trimmed object type, so the stored bills hold only the supply fields
            // and the extras.
            DynamicObject[] oldBillSet = AppServiceContext.ViewService.Load(this.Context, keys, this.oldBusinessInfo.GetDynamicObjectType());
            // Without any stored bill there is nothing to compare, so the plan order BOM pass is
            // skipped too.
            if (ListUtils.IsEmpty(oldBillSet))
            {
                return changeRows;
            }

            // Keys are the Id strings; the Ids come from a distinct list, so ToDictionary meets no
            // duplicate key.
            Dictionary<string, DynamicObject> oldDataMap = oldBillSet.ToDictionary(p => p["Id"].ToString());

            // Batches of more than 10 bills are split in two halves. Example: 11 bills give mid 5,
            // so the first task takes indexes 0 to 4 and the second takes 5 to 10.
            if (newDataSet.Length > 10)
            {
                //数据量大的用多线程处理
                var mid = newDataSet.Length / 2;
                var newDataSet1 = newDataSet.TakeWhile((o, index) => index < mid).ToList();
                var newDataSet2 = newDataSet.Where((o, index) => index >= mid).ToList();

                // Each task fills its own list, and the lists are merged only after both tasks
                // finish, so the result lists the first half before the second.
                List<ReserveChangeRow> serchangeRows1 = new List<ReserveChangeRow>();
                List<ReserveChangeRow> serchangeRows2 = new List<ReserveChangeRow>();

                var action1 = new Action(() =>
                {
                    foreach(var newbillData in newDataSet1)
                    {
                        serchangeRows1.AddRange(this.GetChangeRows(newbillData, oldDataMap));    
                    }
                });

                var action2 = new Action(() =>
                {
                    foreach (var newbillData in newDataSet2)
                    {
                        serchangeRows2.AddRange(this.GetChangeRows(newbillData, oldDataMap));
                    }
                });

                var task1 = new System.Threading.Tasks.Task(action1);
                var task2 = new System.Threading.Tasks.Task(action2);
                task1.Start();
                task2.Start();
                try
                {
                    // If either task throws, the error is logged and neither half's rows are
                    // added; the plan order BOM rows below are still appended.
                    System.Threading.Tasks.Task.WaitAll(task1, task2);
                    changeRows.AddRange(serchangeRows1);
                    changeRows.AddRange(serchangeRows2);
                }
                catch (AggregateException ex)
                {
                    Kingdee.BOS.Log.LoggerWithContext.Error(this.Context, "PLN", "IxbeNo.MFG.PLN.App.Core.AppBusinessService.ReserveLinkChangeBusinessService,Call Method (GetReserveChangeRows)", ex);
                }
            }
            else
            {
                // Ten bills or fewer are compared one after another on the calling thread.
                foreach (var newbillData in newDataSet)
                {
                    changeRows.AddRange(this.GetChangeRows(newbillData, oldDataMap));
                }
            }

            //处理计划单特殊裁剪情景
            changeRows.AddRange(this.GetPlBomReserveChangeRows(newDataSet, oldDataMap));

            return changeRows;
        }

        /// <summary>
        /// Compares PLBOMENTRY rows by Id between the stored and in-memory plan order; only
        /// PLN_PLANORDER forms take part. Stored rows missing from the new data become removal
        /// rows, matched rows become change rows when their dimensions differ, and rows that exist
        /// only in the new data produce nothing here.
        /// </summary>
        private List<ReserveChangeRow> GetPlBomReserveChangeRows(DynamicObject[] newDataSet, Dictionary<string, DynamicObject> oldDataMap)
        {
            var changeRows = new List<ReserveChangeRow>();
            if (!StringUtils.EqualsIgnoreCase(this.opFormId, "PLN_PLANORDER"))
            {
                return changeRows;
            }
            //只有计划单才有单据体选材
            foreach (var newbillData in newDataSet)
            {
                //获取操作前数据
                DynamicObject oldHeadData = null;
                oldDataMap.TryGetValue(newbillData["Id"].ToString(), out oldHeadData);
                OriBillInfo billInfo = new OriBillInfo();
                billInfo.FormID = this.opFormId;
                billInfo.InterID = newbillData["Id"].ToString();
                if (this.billNoField != null)
                {
                    billInfo.BillNo = newbillData[billNoField.PropertyName].ToString();
                }

                // A bill without a stored copy has nothing to compare against, so it yields no
                // rows.
                if (oldHeadData == null)
                {
                    //没有对比数据，直接认为是新增
                    continue;
                }

                //判断是否需要触发维度信息修改（1.字段值改变，2.子单据体被删除），产生变化行
                var newBom = newbillData.GetDynamicObjectItemValue<DynamicObjectCollection>("PLBOMENTRY");
                var oldBom = oldHeadData.GetDynamicObjectItemValue<DynamicObjectCollection>("PLBOMENTRY");
                if (ListUtils.IsEmpty(oldBom))
                {
                    continue;
                }
                // New BOM rows keyed by their Id as long, so each stored row finds its successor
                // by Id.
                var newbomRowMap = newBom.ToDictionary(p => Convert.ToInt64(p["Id"]));

                foreach (var oldbill in oldBom)
                {
                    var newbill = (DynamicObject)null;
                    newbomRowMap.TryGetValue(Convert.ToInt64(oldbill["Id"]), out newbill);
                    if (newbill == null)
                    {
                        //产生变化行
                        var row = CreatePlReserveChangeRow(oldHeadData, oldbill, oldHeadData, oldbill, billInfo);
                        // A removed row whose quantity was already zero has nothing to release and
                        // is skipped.
                        if (row.NewBillFieldInfo.BaseQty == 0)
                        {
                            continue;
                        }
                        // MaterialId -1 on the new side marks the row as removed for the reserve
                        // service.
                        row.NewBillFieldInfo.MaterialId = -1;
                        changeRows.Add(row);
                    }
                    else
                    {
                        var row = CreatePlReserveChangeRow(newbillData, newbill, oldHeadData, oldbill, billInfo);
                        // A row is kept only when the != comparison reports the old and new
                        // dimensions as different.
                        if (row.OldBillFieldInfo != row.NewBillFieldInfo)
                        {
                            changeRows.Add(row);
                        }
                    }
                }
            }

            return changeRows;
        }

        /// <summary>
        /// Entrykey takes the operating entity's key while EntryID is the PLBOMENTRY row Id, and
        /// the dimensions come from fixed BOM property names instead of the configured map.
        /// </summary>
        private ReserveChangeRow CreatePlReserveChangeRow(DynamicObject newHeadRow, DynamicObject newEntryRow, DynamicObject oldHeadRow, DynamicObject oldEntryRow, OriBillInfo billInfo)
        {
            ReserveChangeRow row = new ReserveChangeRow();

            row.BillInfo.FormID = this.opFormId;
            row.BillInfo.InterID = billInfo.InterID;
            row.BillInfo.Entrykey = this.opEntry.Key;
            row.BillInfo.BillNo = billInfo.BillNo;
            row.BillInfo.EntryID = newEntryRow["Id"].ToString();
            

            row.NewBillFieldInfo = this.CreatePlBomDimensionFild(newHeadRow, newEntryRow);
            row.OldBillFieldInfo = this.CreatePlBomDimensionFild(oldHeadRow, oldEntryRow);

            return row;
        }
        /// <summary>
        /// 获取某一行的单据变化数据
        /// </summary>
        /// <param name="newbillData"></param>
        /// <param name="oldDataMap"></param>
        /// <returns></returns>
        private List<ReserveChangeRow> GetChangeRows(DynamicObject newbillData, Dictionary<string, DynamicObject> oldDataMap)
        {
            List<ReserveChangeRow> changeRows = new List<ReserveChangeRow>();

            //获取操作前数据
            DynamicObject oldBillData = null;
            oldDataMap.TryGetValue(newbillData["Id"].ToString(), out oldBillData);
            OriBillInfo billInfo = new OriBillInfo();
            billInfo.FormID = this.opFormId;
            billInfo.InterID = newbillData["Id"].ToString();
            if (this.billNoField != null)
            {
                billInfo.BillNo = newbillData[billNoField.PropertyName].ToString();
            }

            if (oldBillData == null)
            {
                //没有对比数据，直接认为是新增
                return changeRows;
            }
            if (this.opEntry is HeadEntity)
            {
                // For a head entity the bill itself serves as both head and entry row on each
                // side.
                var row = this.CreateReserveChangeRow(this._mapValueHandle, newbillData, newbillData, oldBillData, oldBillData, billInfo);
                if (row.OldBillFieldInfo != row.NewBillFieldInfo)
                {
                    changeRows.Add(row);
                }
            }
            else
            {
                //获取操作后单据体行
                var newEntry = newbillData.GetDynamicObjectItemValue<DynamicObjectCollection>(((Entity)this.opEntry).DynamicProperty.Name);

                //获取操作前单据体行
                var oldEntry = oldBillData.GetDynamicObjectItemValue<DynamicObjectCollection>(((Entity)this.opEntry).DynamicProperty.Name);

                // New entry rows keyed by Id so each stored row can find its successor; new rows
                // without a stored row are not visited.
                var newEntryMap = newEntry.ToDictionary(p => Convert.ToInt64(p["Id"]));

                this.CreateReserverChangeRows(newbillData, changeRows, oldBillData, billInfo, oldEntry, newEntryMap);
            }

            return changeRows;
        }

        /// <summary>
        /// Walks the stored entry rows: a row gone from the new data becomes a removal row with
        /// MaterialId -1 unless its quantity is zero, and a surviving row is kept only when its
        /// dimensions differ.
        /// </summary>
        private void CreateReserverChangeRows(DynamicObject newbillData, List<ReserveChangeRow> changeRows, DynamicObject oldBillData, OriBillInfo billInfo, IEnumerable<DynamicObject> oldEntry, Dictionary<long, DynamicObject> newEntryMap)
        {
            foreach (var oldbill in oldEntry)
            {
                var newbill = (DynamicObject)null;
                newEntryMap.TryGetValue(Convert.ToInt64(oldbill["Id"]), out newbill);
                if (newbill == null)
                {
                    //产生变化行
                    var row = CreateReserveChangeRow(this._mapOldValueHandle, oldBillData, oldbill, oldBillData, oldbill, billInfo);
                    if (row.NewBillFieldInfo.BaseQty == 0)
                    {
                        continue;
                    }
                    row.NewBillFieldInfo.MaterialId = -1;
                    changeRows.Add(row);
                }
                else
                {
                    //判断是否需要触发维度信息修改（1.字段值改变，2.子单据体被删除），产生变化行
                    var row = this.CreateReserveChangeRow(this._mapValueHandle, newbillData, newbill, oldBillData, oldbill, billInfo);

                    if (row.OldBillFieldInfo != row.NewBillFieldInfo)
                    {
                        //产生变化行
                        changeRows.Add(row);
                    }
                }
            }
        }

        /// <summary>
        /// Builds both sides of a change row, the new side through the given handle and the old
        /// side always through the old handle. When the new row has a source link with SBillId
        /// above 0 and its form is not one of the related demand forms (PRD_PPBOM, SUB_PPBOM,
        /// PLN_PLANORDER), both quantities are set to 0. Dimension changes are still compared, but
        /// a removed linked row then carries zero quantity and is skipped by the caller.
        /// </summary>
        private ReserveChangeRow CreateReserveChangeRow(MapValueHandle newhandle,DynamicObject newHeadRow, DynamicObject newEntryRow, DynamicObject oldHeadRow, DynamicObject oldEntryRow, OriBillInfo billInfo)
        {
            ReserveChangeRow row = new ReserveChangeRow();

            row.BillInfo.FormID = this.opFormId;
            row.BillInfo.InterID = billInfo.InterID;
            row.BillInfo.Entrykey = this.opEntry.Key;
            row.BillInfo.BillNo = billInfo.BillNo;
            if (this.opEntry is EntryEntity)
            {
                row.BillInfo.EntryID = newEntryRow["Id"].ToString();
            }

            row.NewBillFieldInfo = this.CreateDimensionFild(newhandle, newHeadRow, newEntryRow);
            row.OldBillFieldInfo = this.CreateDimensionFild(_mapOldValueHandle, oldHeadRow, oldEntryRow);

            // The links are read from the new-side row; for a head entity that row is the whole
            // bill.
            DynamicObjectCollection srcLinks = null;
            if (srcLinkEntity != null)
            {
                srcLinks = newEntryRow.GetDynamicObjectItemValue<DynamicObjectCollection>(srcLinkEntity.DynamicProperty.Name);
            }
            //2022.8.20调用存在单据转换关系的，不触发维度数量变化的；
            if (!ListUtils.IsEmpty(srcLinks))
            {
                var hasLinks = srcLinks.Where(p => p.GetDynamicObjectItemValue<long>("SBillId", 0) > 0).ToList();
                if (!ListUtils.IsEmpty(hasLinks) && !RelationDemandBillForm.Values.Contains(row.BillInfo.FormID))
                {
                    //维度数量设置成0
                    row.NewBillFieldInfo.BaseQty = 0;
                    row.OldBillFieldInfo.BaseQty=0;
                }
            }

            return row;
        }

        /// <summary>
        /// Same result as the handle-based overload, but it reads through the shared row model. The
        /// new side must be read before SetRowContext rebinds the model to the old row, since both
        /// handles are the same object.
        /// </summary>
        private ReserveChangeRow CreateReserveChangeRow(int newRowIndex, DynamicObject newEntryRow, int oldRowIndex, DynamicObject oldEntryRow, OriBillInfo billInfo)
        {
            ReserveChangeRow row = new ReserveChangeRow();

            this._dynamicRow.SetRowContext(newEntryRow, newRowIndex);
            var newHandle = (IBOSDynamicRow)(this._dynamicRow);
            row.BillInfo.FormID = this.opFormId;
            row.BillInfo.InterID = billInfo.InterID;
            row.BillInfo.Entrykey = this.opEntry.Key;
            row.BillInfo.BillNo = billInfo.BillNo;
            if (this.opEntry is EntryEntity)
            {
                row.BillInfo.EntryID = newEntryRow["Id"].ToString();
            }
            row.NewBillFieldInfo = this.CreateDimensionFild(newHandle);

            this._dynamicRow.SetRowContext(oldEntryRow, oldRowIndex);
            var oldhandle = (IBOSDynamicRow)(this._dynamicRow);
            row.OldBillFieldInfo = this.CreateDimensionFild(oldhandle);

            DynamicObjectCollection srcLinks = null;
            if (srcLinkEntity != null)
            {
                srcLinks = newEntryRow.GetDynamicObjectItemValue<DynamicObjectCollection>(srcLinkEntity.DynamicProperty.Name);
            }
            //2022.8.20调用存在单据转换关系的，不触发维度数量变化的；
            if (!ListUtils.IsEmpty(srcLinks))
            {
                var hasLinks = srcLinks.Where(p => p.GetDynamicObjectItemValue<long>("SBillId", 0) > 0).ToList();
                if (!ListUtils.IsEmpty(hasLinks) && !RelationDemandBillForm.Values.Contains(row.BillInfo.FormID))
                {
                    //维度数量设置成0
                    row.NewBillFieldInfo.BaseQty=0;
                    row.OldBillFieldInfo.BaseQty=0;
                }
            }

            return row;
        }

        /// <summary>
        /// 对象创建DimensionField
        /// </summary>
        /// <param name="dynamicRow"></param>
        /// <returns></returns>
        private DimensionField CreateDimensionFild(IBOSDynamicRow dynamicRow)
        {
            DimensionField filed = new DimensionField();
            filed.MaterialId = dynamicRow.GetMapFieldValue<long>(this._serviceConfig.SupplyMaterialField, 0);
            filed.BomId = dynamicRow.GetMapFieldValue<long>(this._serviceConfig.SupplyBomField, 0);
            filed.AuxProId = dynamicRow.GetMapFieldValue<long>(this._serviceConfig.SupplyAuxpropField, 0);
            filed.MtoNo = dynamicRow.GetMapFieldValue<string>(this._serviceConfig.SupplyMtoNoField, "");
            filed.BizDate = dynamicRow.GetMapFieldValue<DateTime>(this._serviceConfig.SupplyDateField, default(DateTime));
            filed.BaseQty = dynamicRow.GetMapFieldValue<decimal>(this._serviceConfig.BaseSupplyQtyField, 0);
            return filed;
        }

        /// <summary>
        /// 对象创建DimensionField
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="headRow"></param>
        /// <param name="entryRow"></param>
        /// <returns></returns>
        private DimensionField CreateDimensionFild(MapValueHandle handle, DynamicObject headRow, DynamicObject entryRow)
        {
            DimensionField filed = new DimensionField();
            filed.MaterialId = handle.GetSupplyMaterialFieldValue(headRow, entryRow);
            filed.BomId = handle.GetSupplyBomFieldValue(headRow, entryRow);
            filed.AuxProId = handle.GetSupplyAuxpropFieldValue(headRow, entryRow);
            filed.MtoNo = handle.GetSupplyMtoNoFieldValue(headRow, entryRow);
            filed.BizDate = handle.GetSupplyDateFieldValue(headRow, entryRow);
            filed.BaseQty = this.supplyFunc(handle, headRow, entryRow);
            return filed;
        }

        /// <summary>
        /// 对象创建DimensionField
        /// </summary>
        /// <param name="headRow"></param>
        /// <param name="entryRow"></param>
        /// <returns></returns>
        private DimensionField CreatePlBomDimensionFild(DynamicObject headRow, DynamicObject entryRow)
        {
            DimensionField filed = new DimensionField();
            filed.MaterialId = entryRow.GetDynamicValue<long>("MaterialIdChild_Id", 0);
            filed.BomId = entryRow.GetDynamicValue<long>("BOMId_Id", 0);
            filed.AuxProId = entryRow.GetDynamicValue<long>("AuxPropIdChild_Id", 0);
            filed.MtoNo = entryRow.GetDynamicValue<string>("MTONo", null);
            filed.BizDate = entryRow.GetDynamicValue<DateTime>("DemandDate", default(DateTime));
            string materialType = entryRow.GetDynamicObjectItemValue<string>("MaterialType", null);
            filed.BaseQty = materialType.Equals("2") ? entryRow.GetDynamicObjectItemValue<decimal>("BaseStdQty", 0) : entryRow.GetDynamicValue<decimal>("BaseMustQty".ToString(), 0);
            return filed;
        }

        /// <summary>
        /// Starts from the plain supply quantity and replaces it for PRD_MO, SUB_SUBREQORDER,
        /// PUR_Requisition or PUR_PurchaseOrder. The comparisons are against distinct ids, so at
        /// most one replacement applies.
        /// </summary>
        private void InitSupplyQtrFunc()
        {
            var formId = this.opFormId;
            this.supplyFunc = this.GetDeaultSupplyQty;
            if (StringUtils.EqualsIgnoreCase(formId, "PRD_MO"))
            {
                this.supplyFunc = this.GetMoSupplyQty;
            }
            if (StringUtils.EqualsIgnoreCase(formId, "SUB_SUBREQORDER"))
            {
                this.supplyFunc = this.GetSubRoSupplyQty;
            }
            if (StringUtils.EqualsIgnoreCase(formId, "PUR_Requisition"))
            {
                this.supplyFunc = this.GetPurReqSupplyQty;
            }
            if (StringUtils.EqualsIgnoreCase(formId, "PUR_PurchaseOrder"))
            {
                this.supplyFunc = this.GetPOSupplyQty;
            }
        }

        private decimal GetDeaultSupplyQty(MapValueHandle handle, DynamicObject headRow, DynamicObject entryRow)
        {
            return handle.GetBaseSupplyQtyFieldValue(headRow, entryRow);
        }

        /// <summary>
        /// Subtracts the stock-in quantities and adds back BaseReStkQty, reading fields that
        /// GetOtherNeedFields loads for PRD_MO. Example: supply 100, StockInQuaQty 60,
        /// StockInFailQty 5, BaseStockInScrapQty 5, BaseReStkQty 10, BaseStockInReMadeQty 0 gives
        /// 100 - 60 - 5 - 5 + 10 - 0 = 40.
        /// </summary>
        private decimal GetMoSupplyQty(MapValueHandle handle, DynamicObject headRow, DynamicObject entryRow)
        {
            decimal qty = handle.GetBaseSupplyQtyFieldValue(headRow, entryRow) - entryRow.GetDynamicValue<decimal>("StockInQuaQty", 0)
                - entryRow.GetDynamicValue<decimal>("StockInFailQty", 0) - entryRow.GetDynamicValue<decimal>("BaseStockInScrapQty", 0)
                +entryRow.GetDynamicValue<decimal>("BaseReStkQty", 0) - entryRow.GetDynamicValue<decimal>("BaseStockInReMadeQty", 0);
            // Negative results are clamped to 0 so a row never reports a negative supply quantity.
            if (qty < 0)
            {
                qty = 0;
            }
            return qty;
        }

        /// <summary>
        /// Subtracts BasePurSelQty from the supply quantity. Example: supply 100 with 120 selected
        /// gives -20, which is clamped to 0.
        /// </summary>
        private decimal GetSubRoSupplyQty(MapValueHandle handle, DynamicObject headRow, DynamicObject entryRow)
        {
            decimal qty = handle.GetBaseSupplyQtyFieldValue(headRow, entryRow) -
  entryRow.GetDynamicValue<decimal>("BasePurSelQty", 0);
            if (qty < 0)
            {
                qty = 0;
            }
            return qty;
        }

        /// <summary>
        /// Subtracts ORDERSTOCKJNBASEQTY from the supply quantity, clamped at 0. Example: 50 - 20 =
        /// 30.
        /// </summary>
        private decimal GetPurReqSupplyQty(MapValueHandle handle, DynamicObject headRow, DynamicObject entryRow)
        {
            decimal qty = handle.GetBaseSupplyQtyFieldValue(headRow, entryRow) 
  - entryRow.GetDynamicValue<decimal>("ORDERSTOCKJNBASEQTY", 0);
            if (qty < 0)
            {
                qty = 0;
            }
            return qty;
        }

        /// <summary>
        /// Subtracts the stocked-in and check-cut quantities from the supply quantity, clamped at
        /// 0. Example: 100 - 70 - 10 = 20.
        /// </summary>
        private decimal GetPOSupplyQty(MapValueHandle handle, DynamicObject headRow, DynamicObject entryRow)
        {
            decimal qty = handle.GetBaseSupplyQtyFieldValue(headRow, entryRow)
  - entryRow.GetDynamicValue<decimal>("STOCKBASESTOCKINQTY", 0)  - entryRow.GetDynamicValue<decimal>("BASECHECKCUTPAYQTY", 0);
            if (qty < 0)
            {
                qty = 0;
            }
            return qty;
        }
        #endregion 获取单据更新行

        #region 获取无库存参考单据行

        /// <summary>
        /// 将单据行转换成库存行
        /// </summary>
        /// <param name="convertRows"></param>
        /// <returns></returns>
        private List<ConvertSelectRow> ConvertRowToInv(List<ConvertSelectRow> convertRows)
        {
            var result = new List<ConvertSelectRow>();

            var reserveService = new ReserveDataService(Context);

            IGrouping<string, DynamicObject> billRows = null;
            var operationId = "";
            this.Option.TryGetVariableValue<string>("OperationId", out operationId);
            if (string.IsNullOrWhiteSpace(operationId))
            {
                return result;
            }
            var reserveUpdateInfo = reserveService.GetInventoryUpdateInfo(operationId);
            if (ListUtils.IsEmpty(reserveUpdateInfo))
            {
                return result;
            }

            // Update records are grouped by FSOURENTRYID so each row finds its records by a single
            // lookup.
            var reserveGroup = reserveUpdateInfo.GroupBy(p => p["FSOURENTRYID"].ToString()).ToDictionary(p=>p.Key);
            foreach (var convertRow in convertRows)
            {
                var foundRow = (DynamicObject)null;
                billRows = null;
                // A head-level row is looked up by the bill InterID and an entry row by its
                // EntryID, matching how FSOURENTRYID is filled for each level.
                if (opEntry is HeadEntity)
                {
                    reserveGroup.TryGetValue(convertRow.SupplyBillInfo .InterID, out billRows);
                    if (ListUtils.IsEmpty(billRows))
                    {
                        continue;
                    }
                    // Takes the first record whose FSOURENTITYKEY equals the operating entity key
                    // and whose FUPDATEBASEQTY is positive; a row with no such record is dropped.
                    foundRow = billRows.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p["FSOURENTITYKEY"].ToString(), this.opEntry.Key)
                && p.GetDynamicObjectItemValue<decimal>("FUPDATEBASEQTY", 0) > 0);
                }
                else
                {
                    reserveGroup.TryGetValue(convertRow.SupplyBillInfo.EntryID, out billRows);
                    if (ListUtils.IsEmpty(billRows))
                    {
                        continue;
                    }

                    foundRow = billRows.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p["FSOURENTITYKEY"].ToString(), this.opEntry.Key)
&& p.GetDynamicObjectItemValue<decimal>("FUPDATEBASEQTY", 0) > 0);
                }

                if (foundRow != null)
                {
                    convertRow.InventoryInfo.FormID = "STK_Inventory";
                    convertRow.InventoryInfo.InterID = foundRow["FINVENTORYID"].ToString();
                    // Only the inventory id is set; the entry id and bill number are left empty.
                    convertRow.InventoryInfo.EntryID = "";
                    convertRow.InventoryInfo.BillNo = "";
                    result.Add(convertRow);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取调拨单转换需要特殊处理的数据（指定调拨，且是使用MRP订货策略）
        /// </summary>
        /// <param name="lstConvertRows"></param>
        /// <returns></returns>
        private List<ConvertSelectRow> GetTransferStockConvertRow(List<ConvertSelectRow> lstConvertRows)
        {
            List<ConvertSelectRow> transferRows = new List<ConvertSelectRow>();
            if (!StringUtils.EqualsIgnoreCase(this.opFormId, "STK_TransferDirect")
                || ListUtils.IsEmpty(lstConvertRows))
            {
                return transferRows;
            }

            var isPointChanged = AppServiceContext.SCGaldeRo.IsUpdateStockPointApprove(this.Context,
                ObjectUtils.IsNullOrEmpty(this.Context.CurrentOrganizationInfo) ? 0 : this.Context.CurrentOrganizationInfo.ID,
                2);

            if (!isPointChanged)
            {
                return transferRows;
            }

            var entryIds = lstConvertRows.Select(p => Convert.ToInt64(p.SrcBillInfo.EntryID)).ToList();

            var reserveService = new ReserveDataService(this.Context);
            var canNoSrc = reserveService.GetIsCanMrpPlanTransferStockEntyId(entryIds);

            if (ListUtils.IsEmpty(canNoSrc))
            {
                return transferRows;
            }

            foreach (var convertRow in lstConvertRows)
            {
                if (canNoSrc.Contains(convertRow.SrcBillInfo.EntryID))
                {
                    transferRows.Add(convertRow);
                }
            }

            return transferRows;
        }

        /// <summary>
        /// Turns the bill rows into convert rows. A bill must pass PreCondition on FBillHead, and
        /// each row, taken only when it has no source link, must pass Filter on the operating
        /// entity. An empty expression lets everything through. The rows are then narrowed by
        /// ConvertRowToInv.
        /// </summary>
        private List<ConvertSelectRow> GetStockBillInfo(DynamicObject[] billDataSet)
        {
            string cond = this._serviceConfig.PreCondition;
            string filter = this._serviceConfig.Filter;

            List<ConvertSelectRow> rows = new List<ConvertSelectRow>();
            //实例化公式服务
            DynamicRowModel dynamicRowModel = new DynamicRowModel(this.opEntry.Key, this.BusinessInfo);
            foreach (var billData in billDataSet)
            {
                if (string.IsNullOrWhiteSpace(cond) || this.ValidateFilterExpression(billData, cond, "FBillHead"))
                {
                    //获取单据编号字段
                    Field billNoField = this.billNoField;

                    var entryData = this.GetOperationData(billData, true);
                    foreach (var entryRow in entryData)
                    {
                        if (string.IsNullOrWhiteSpace(filter) || this.ValidateFilterExpression(entryRow, filter, this.opEntry.Key))
                        {
                            var row = new ConvertSelectRow();

                            row.SrcBillInfo.FormID = this.opFormId;
                            row.SrcBillInfo.InterID = billData["Id"].ToString();
                            row.SrcBillInfo.Entrykey = this.opEntry.Key;
                            if (billNoField != null)
                            {
                                row.SrcBillInfo.BillNo = billNoField.DynamicProperty.GetValue<string>(billData);
                            }
                            if (this.opEntry is EntryEntity)
                            {
                                row.SrcBillInfo.EntryID = entryRow.GetDynamicObjectItemValue<string>("Id", "");
                            }

                            //取系统字段
                            dynamicRowModel.SetRowContext(entryRow, -1);
                            // Fills the supply side of the convert row from the configured fields
                            // through the row model bound above.
                            row.ExpandSuppyData(this._serviceConfig, dynamicRowModel, this.BusinessInfo);
                            // InventoryInfo is cleared here and filled only by ConvertRowToInv for
                            // rows that match an update record.
                            row.InventoryInfo.FormID = "";
                            row.InventoryInfo.InterID = "";
                            row.InventoryInfo.EntryID = "";
                            rows.Add(row);
                        }
                    }
                }
            }

            rows = this.ConvertRowToInv(rows);
            return rows;
        }

        #endregion 获取无库存参考单据行

        #region 公共方法
        /// <summary>
        /// 获取单据体行（支持复杂单据体）
        /// </summary>
        /// <param name="billData"></param>
        /// <param name="isOnlyHasNoSrc">是否只取没有单据转换关系的</param>
        /// <returns></returns>
        private List<DynamicObject> GetOperationData(DynamicObject billData, bool isOnlyHasNoSrc = false)
        {
            var rows = new List<DynamicObject>();

            var entrys = new List<DynamicObject>();

            DynamicObjectCollection srcLinks = null;
            if (this.opEntry is SubEntryEntity)
            {
                //获取上层单据体行
                var parentEntry = (this.opEntry as SubEntryEntity).ParentEntity;
                var parentRows = billData[parentEntry.DynamicProperty.Name] as DynamicObjectCollection;
                foreach (var prow in parentRows)
                {
                    var items = prow[this.opEntry.DynamicProperty.Name] as DynamicObjectCollection;
                    if (!ListUtils.IsEmpty(items))
                    {
                        entrys.AddRange(items.ToList());
                    }
                }
            }
            else if (this.opEntry is EntryEntity)
            {
                entrys = (billData[this.opEntry.DynamicProperty.Name] as DynamicObjectCollection).ToList();
            }
            else
            {
                entrys.Add(billData);
            }

            if (isOnlyHasNoSrc)
            {
                //取没有单据转换关系的
                foreach (var row in entrys)
                {
                    srcLinks = null;
                    if (this.srcLinkEntity != null)
                    {
                        //是否有单据转换记录
                        srcLinks = row.GetDynamicObjectItemValue<DynamicObjectCollection>(this.srcLinkEntity.DynamicProperty.Name);
                    }
                    if (ListUtils.IsEmpty(srcLinks))
                    {
                        rows.Add(row);
                    }
                    else
                    {
                        var hasLinks = srcLinks.Where(p => p.GetDynamicObjectItemValue<long>("SBillId", 0) > 0).ToList();
                        if (ListUtils.IsEmpty(hasLinks))
                        {
                            rows.Add(row);
                        }
                    }
                }
            }
            else
            {
                rows = entrys.ToList();
            }

            return rows;
        }

        /// <summary>
        /// 加载单据数据
        /// </summary>
        /// <returns></returns>
        private DynamicObject[] LoadBillData()
        {
            return this._appBusinessServiceArgs.DataEntities.Select(p => p.DataEntity).ToArray();
        }

        /// <summary>
        /// Collapses the field map before reading FieldList, then adds every mapped bill field key,
        /// the source bill form id and number fields, and the form-specific extras.
        /// </summary>
        private List<string> GetNeedLoadField(UpdateReserveLinkBusinessServiceMeta metaData)
        {
            metaData.CollapseFieldMap();
            List<string> fields = new List<string>();

            var mapFld = metaData.FieldList.Where(p => !string.IsNullOrWhiteSpace(p.BillFieldKey)).Select(p => p.BillFieldKey).ToList();
            if (!ListUtils.IsEmpty(mapFld))
            {
                fields.AddRange(mapFld);
            }
            if (!string.IsNullOrWhiteSpace(metaData.SrcBillFormIdField))
            {
                fields.Add(metaData.SrcBillFormIdField);
            }
            if (!string.IsNullOrWhiteSpace(metaData.SrcBillNoField))
            {
                fields.Add(metaData.SrcBillNoField);
            }

            //把业务特殊处理需要的字段加上
            fields.AddRange(GetOtherNeedFields());

            return fields;
        }

        /// <summary>
        /// Returns extra field keys a form's quantity rule or plan order BOM comparison needs,
        /// keyed by the form id of FullBusinessInfo. The result goes both into the load list and
        /// into the trimmed business info for stored bills. An unknown or missing form id gives an
        /// empty list.
        /// </summary>
        private List<string> GetOtherNeedFields()
        {
            List<string> otherNeedFld = new List<string>();
            var formId = String.Empty;
            if (this.FullBusinessInfo != null)
            {
                formId = this.FullBusinessInfo.GetForm().Id;
            }

            if (string.IsNullOrWhiteSpace(formId))
            {
                return otherNeedFld;
            }
            //生产订单特殊处理、
            //同去欠数据改成影响量会导致，生产订单的欠数量还是之前的欠数量，导致后续形成备料还会再次形成备料。
            //所以生产订单的计算要包含欠数量按为入库数量的影响（同企标一致）
            //25986 [建议]备料单，生产订单入库金额和入库状态 和其他单据，包括WIP求差异值，该值应影响需求分析数量；
            //但是生产订单表头页签中有 欠数量，差异汇总这两个字段，这两个计算逻辑增加差异量；

            //SUB_SUBREQORDER  委外订单欠料数量是不包含领料量的0
            //PUR_Requisition 请购单包含红字转换采购订单的数量  所以不能用STOCKORDERQTY
            if (StringUtils.EqualsIgnoreCase(formId, "PRD_MO"))
            {
                otherNeedFld.Add("FStockInQuaQty");
                otherNeedFld.Add("FStockInFailQty");
                otherNeedFld.Add("FBaseStockInScrapQty");
                otherNeedFld.Add("FBaseReStkQty");
                otherNeedFld.Add("FBaseStockInReMadeQty");
            }

            if (StringUtils.EqualsIgnoreCase(formId, "SUB_SUBREQORDER"))
            {
                otherNeedFld.Add("FBasePurSelQty");
            }

            if (StringUtils.EqualsIgnoreCase(formId, "PUR_Requisition"))
            {
                otherNeedFld.Add("FORDERSTOCKJNBASEQTY");
            }

            if (StringUtils.EqualsIgnoreCase(formId, "PUR_PurchaseOrder"))
            {
                otherNeedFld.Add("FSTOCKBASESTOCKINQTY");
                otherNeedFld.Add("FBASECHECKCUTPAYQTY");
            }
            
            if (StringUtils.EqualsIgnoreCase(formId, "PLN_PLANORDER"))
            {
                otherNeedFld.Add("FBaseMustQty1");//计划单浮点防止相同维度不要触发两个
                otherNeedFld.Add("FMaterialIdChild");//材料明细
                otherNeedFld.Add("FBOMIdChild");//材料明细
                otherNeedFld.Add("FMTONoChild");//材料明细
                otherNeedFld.Add("FAuxPropIdChild");//材料明细
                otherNeedFld.Add("FDemandDateChild");//材料明细
                otherNeedFld.Add("FBaseStdQty");//材料明细
                otherNeedFld.Add("FMaterialTypeChild");//材料明细
            }

            return otherNeedFld;
        }

        /// <summary>
        /// Stores the arguments and derives the shared state. It returns false when the data entity
        /// or business info is missing, or when the supply material field key does not resolve to a
        /// field.
        /// </summary>
        private bool ReceiveAndCheckInParam(AppBusinessServiceArgs e)
        {
            if (e.DataEntity == null || e.BusinessInfo == null)
            {
                return false;
            }
            //处理关联表单关系
            this.RelationDemandBillForm["PRD_MO"] = "PRD_PPBOM";
            this.RelationDemandBillForm["SUB_SUBREQORDER"] = "SUB_PPBOM";
            this.RelationDemandBillForm["PLN_PLANORDER"] = "PLN_PLANORDER";
            this._appBusinessServiceArgs = e;
            this._serviceConfig = e.FormBusinessService as UpdateReserveLinkBusinessServiceMeta;
            this._serviceConfig.CollapseFieldMap();
            materialField = this.BusinessInfo.GetField(this._serviceConfig.SupplyMaterialField);
            var form = this.BusinessInfo.GetForm();
            this.opFormId = form.Id;

            //获取单据主键和单据编号字段
            this.pkFieldName = form.PkFieldName;

            //获取单据编号字段
            this.billNoField = this.BusinessInfo.GetBillNoField();

            if (this.materialField == null)
            {
                return false;
            }
            // The entity of the supply material field becomes the operating entity, which fixes
            // the level at which rows are compared and converted.
            this.opEntry = materialField.Entity;
            this.srcLinkEntity = this.GetSrcLinkEntity(this.opEntry);
            // Combines the entity key and its entry primary key name with an underscore, for
            // example key FEntity with FEntryID gives FEntity_FEntryID.
            this.entityPkFieldName = String.Format("{0}_{1}", this.opEntry.Key, this.opEntry.EntryPkFieldName);
            _dynamicRow = new DynamicRowModel(this.opEntry.Key, this.BusinessInfo);
            this._mapValueHandle = new MapValueHandle(this._serviceConfig, this.BusinessInfo);

            List<string> fieldKeys = new List<string>();
            fieldKeys.Add(this._serviceConfig.SupplyDateField);
            fieldKeys.Add(this._serviceConfig.SupplyMtoNoField);
            fieldKeys.Add(this._serviceConfig.SupplyAuxpropField);
            fieldKeys.Add(this._serviceConfig.SupplyMaterialField);
            fieldKeys.Add(this._serviceConfig.SupplyBomField);
            fieldKeys.Add(this._serviceConfig.BaseSupplyQtyField);
            fieldKeys.AddRange(GetOtherNeedFields());
            // The stored bills are loaded with this subset's type, so a field left out here would
            // read as its default on the old side and look like a change.
            this.oldBusinessInfo = this.BusinessInfo.GetSubBusinessInfo(fieldKeys);
            var objType = this.oldBusinessInfo.GetDynamicObjectType();
            // The old handle is built on the subset so that its field lookups match the trimmed
            // stored objects.
            this._mapOldValueHandle = new MapValueHandle(this._serviceConfig, this.oldBusinessInfo);
            return true;
        }

        /// <summary>
        /// Finds the first map entry whose FieldKey equals the given key exactly and resolves its
        /// BillFieldKey on the bill; it returns null when there is no such entry or the bill has no
        /// such field.
        /// </summary>
        private Field GetBillField(string fieldKey)
        {
            Field field = null;
            string fid = String.Empty;

            var mapField = this._serviceConfig.FieldList.Where(p => p.FieldKey == fieldKey).FirstOrDefault();
            if (mapField != null)
            {
                fid = mapField.BillFieldKey;
                field = this.BusinessInfo.GetField(fid);
            }
            return field;
        }
        #endregion 公共方法
    }
}
