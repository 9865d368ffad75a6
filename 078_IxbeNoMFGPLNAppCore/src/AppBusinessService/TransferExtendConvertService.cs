/*
 * After a direct transfer is processed, moves the reservation links that were supplied by the
 * outgoing inventory so they point at the inventory the transfer added stock to. DoActionBatch
 * collects the transfer entry rows by Id. ReserveChange reads the inventory change records written
 * under the current OperationId and pairs each entry's negative and positive record into a
 * ConvertSelectRow. It then loads the reservation links of the outgoing inventories. Rows whose
 * source bill matches a link's demand go to the reserve link service as a transfer conversion; the
 * others have their links reassigned quantity by quantity in ConvertSupplyBill, then merged and
 * saved by ReserveLinkSave. srcLinkEntity is set in DoActionBatch and read later through
 * GetSrcEntryData, so that order must hold.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService
{
    /// <summary>
    /// 转储单-审核后事件服务
    /// </summary>
    public class TransferExtendConvertService : AbstractMfgAppBusinessService
    {
        /// <summary>
        /// 源单关联关系表体元数据
        /// </summary>
        private Entity srcLinkEntity;

        /// <summary>
        /// 批量请求处理（Api调用以数组方式提交Form数据以提高性能）
        /// </summary>
        public override bool RequestBatchProcess { get { return true; } }
        
        /// <summary>
        /// 支持来源类型
        /// </summary>
        private List<string> lstSrcBillFormId = new List<string>() { "SAL_SaleOrder", "PRD_PPBOM", "SUB_PPBOM" };
        
        /// <summary>
        /// 重写基类方法，增加需要加载的属性
        /// </summary>
        /// <param name="fieldKeys"></param>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            // Adds the keys the entry rows must carry when this service runs, among them the
            // source bill type and the destination stock and location.
            base.PreparePropertys(fieldKeys);
            fieldKeys.Add("FBillNo");
            fieldKeys.Add("FMaterialId");
            fieldKeys.Add("FTransReserveLink");
            fieldKeys.Add("FBaseQty");
            fieldKeys.Add("FSrcBillNo");
            fieldKeys.Add("FSrcBillTypeId");
            fieldKeys.Add("FDestStockId");
            fieldKeys.Add("FDestStockLocId");
        }

        /// <summary>
        /// 业务处理主体（一次性处理多个数据）
        /// </summary>
        /// <param name="e">传入参数</param>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            base.DoActionBatch(e);
            // Only the direct transfer form is handled; for any other form the method returns
            // right after the base call.
            if (!StringUtils.EqualsIgnoreCase(this.BusinessInfo.GetForm().Id, "STK_TransferDirect")) return;
            // 获取源单关联关系表体元数据
            Entity FBillEntry = this.BusinessInfo.GetEntity("FBillEntry");
            // Kept on the instance for GetSrcEntryData; if it is null, no source bill is found and
            // every row takes the non-matching path.
            srcLinkEntity = GetSrcLinkEntity(FBillEntry);

            var dataEntities = e.DataEntities.Select(p => p.DataEntity).ToArray();
            if (ListUtils.IsEmpty(dataEntities))
            {
                return;
            }
            // Entry rows from all bills in the batch share this map keyed by entry Id; a repeated
            // Id would replace the earlier row.
            var dicConvertMap = new Dictionary<long, DynamicObject>();
            foreach (var dataEntity in dataEntities)
            {
                var entryRows = dataEntity["TransferDirectEntry"] as DynamicObjectCollection;
                foreach (var entryRow in entryRows)
                {
                    var fId = Convert.ToInt64(entryRow["Id"]);
                    dicConvertMap[fId] = entryRow;
                }
            }
            ReserveChange(dicConvertMap);
        }
        /// <summary>
        /// 转储库存更新处理
        /// </summary>
        /// <param name="dicConvertMap"></param>
        private void ReserveChange(Dictionary<long, DynamicObject> dicConvertMap)
        {
            if (ListUtils.IsEmpty(dicConvertMap))
            {
                return;
            }
            var tranId = "";
            // The operation id ties this run to the records the stock update wrote; if the
            // variable is missing, the query falls back to an empty string.
            Option.TryGetVariableValue<string>("OperationId", out tranId);
            var updateInfo = GetInventoryUpdateInfo(tranId);
            if (ListUtils.IsEmpty(updateInfo))
            {
                return;
            }
            List<ConvertSelectRow> rows = new List<ConvertSelectRow>();
            // Groups the change records by the transfer entry they came from (FSOURENTRYID,
            // aliased from FBILLENTRYID), so each entry finds its own outgoing and incoming
            // records.
            var updateInfoGroup = updateInfo.GroupBy(p => Convert.ToInt64(p["FSOURENTRYID"])).ToDictionary(d => d.Key);
            foreach (var info in dicConvertMap)
            {
                IGrouping<long, DynamicObject> rmInfos = null; //退库的
                DynamicObject revInfo = null; //领料的批次 相当于上游的收料单
                if (!updateInfoGroup.TryGetValue(info.Key, out rmInfos))
                {
                    continue;
                }
                // The negative record is the stock taken from the source inventory; its inventory
                // id is the supply the existing links are looked up by, while the positive record
                // is the stock added at the destination.
                revInfo = rmInfos.FirstOrDefault(p => p.GetDynamicValue<decimal>("FUPDATEBASEQTY", 0) < 0);
                var upInfo = rmInfos.FirstOrDefault(p => p.GetDynamicValue<decimal>("FUPDATEBASEQTY", 0) > 0); //相当于上游生产入库
                // Entries without a positive record get no row and are left alone. Example: entry
                // 1001 with −5 at inventory A and +5 at inventory B yields a row with
                // SupplyBillInfo A, InventoryInfo B and BaseSupplyQty 5.
                if (upInfo != null)
                {
                    // A null from GetSrcBillInfo becomes a blank OriBillInfo, whose empty FormID
                    // later sends the row down the non-matching path.
                    var srcBill = GetSrcBillInfo(info.Value);
                    var row = new ConvertSelectRow()
                    {
                        SrcBillInfo = srcBill ?? new OriBillInfo("", "", ""),
                        SupplyBillInfo = new OriBillInfo("STK_Inventory", revInfo["FINVENTORYID"].ToString(), ""),
                        InventoryInfo =
                        {
                            FormID = "STK_Inventory",
                            InterID = upInfo["FINVENTORYID"].ToString(),
                            EntryID = "",
                            BillNo = "",
                        },
                        BaseSupplyQty = Convert.ToDecimal(upInfo["FUPDATEBASEQTY"]),
                        SecInvQty = Convert.ToDecimal(upInfo["FUPDATESECQTY"]),
                        TempBillInfo = GetTempBillInfo(info.Value),
                    };
                    rows.Add(row);
                }
            }
            // No entry had an incoming record, so there is nothing to move.
            if (ListUtils.IsEmpty(rows))
            {
                return;
            }
            // Links are fetched for all outgoing inventories in one call; if none exist, nothing
            // is reserved against the moved stock and the method ends.
            var lstLinks = AppServiceContext.GetService<IReserveLinkQueryService>().GetReserveLinkByType(this.Context, rows.Select(p => p.SupplyBillInfo).ToList());
            if (ListUtils.IsEmpty(lstLinks))
            {
                return;
            }
            var dataSource = (from p in lstLinks select new ReserveLinkView(p)).ToList();
            string keyFormat = "{0}||{1}||{2}";
            // The cache's supply groups use the same "form||inter||entry" key format; the lookup
            // below passes an empty entry id because inventory supply has none.
            ReserveLinkCacheManage cm = new ReserveLinkCacheManage(dataSource);
            // Order for non-matching links before quantities are handed out: higher priority
            // first, then earlier demand date, then higher source form priority.
            string reserveSortKey = "Priority DESC,DemandDate ASC,SrcFomIdPriority DESC";
            List<DynamicObject> lstSaveData = new List<DynamicObject>();
            var diffLinks = new List<ReserveLinkView>();
            var diffSupplyLinks = new List<ReserveLinkView>();
            var diffRows = new List<ConvertSelectRow>();
            var fitRows = new List<ConvertSelectRow>();
            foreach (var row in rows)
            {
                var key = string.Format(keyFormat, row.SupplyBillInfo.FormID, row.SupplyBillInfo.InterID, "");
                List<ReserveLinkView> linkViews = new List<ReserveLinkView>();
                if (cm.ReserveLinkSupplyGroupsInConvert.TryGetValue(key, out linkViews))
                {
                    // The supply's links are grouped by demand form, bill and entry so the row's
                    // source bill can be matched straight against a demand key.
                    var lst = linkViews.GroupBy(p => string.Format(keyFormat, p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID)).ToDictionary(d => d.Key);
                    List<ReserveLinkView> fitLinks = new List<ReserveLinkView>();
                    List<ReserveLinkView> diffRowLinks = new List<ReserveLinkView>();
                    diffRowLinks = linkViews.ToList();
                    // With a matching demand the row becomes a fit row, its matching links go to
                    // diffLinks and the supply's remaining links to diffSupplyLinks; without a
                    // match all of the supply's links go to diffSupplyLinks.
                    if (!string.IsNullOrWhiteSpace(row.SrcBillInfo.FormID))
                    {
                        var sKey = string.Format(keyFormat, row.SrcBillInfo.FormID, row.SrcBillInfo.InterID, row.SrcBillInfo.EntryID);
                        IGrouping<string, ReserveLinkView> v = null;
                        if (lst.TryGetValue(sKey, out v))
                        {
                            fitLinks = v.ToList();
                            fitRows.Add(row);
                            diffRowLinks = linkViews.Except(fitLinks).ToList();
                        }
                    }
                    if (!ListUtils.IsEmpty(fitLinks))
                    {
                        diffLinks.AddRange(fitLinks);
                    }
                    if (!ListUtils.IsEmpty(diffRowLinks))
                    {
                        diffSupplyLinks.AddRange(diffRowLinks);
                    }
                }
            }

            // Rows that found no matching demand; their quantity is handed out in
            // ConvertSupplyBill.
            diffRows = rows.Except(fitRows).ToList();

            if (!ListUtils.IsEmpty(diffLinks) && !ListUtils.IsEmpty(fitRows))
            {
                // Fit rows are re-pointed to the transfer entry itself (form, bill id and entry id
                // from GetTempBillInfo), so the service sees the transfer entry as the supply
                // instead of the outgoing inventory.
                fitRows.ForEach(i => { i.SupplyBillInfo = i.TempBillInfo; });
                //更新库存需求关系表
                var dataSouce = new ReserveConvertArgs();
                dataSouce.SelectRows = fitRows;
                dataSouce.TargetBusinessInfo = this.FullBusinessInfo;
                dataSouce.TargetEntryKey = this.BusinessInfo.GetEntity("FBillEntry").Key;
                // The reserve link service performs the conversion for fit rows, using this form's
                // full metadata and entry key; its result is not read here.
                AppServiceContext.GetService<IReserveLinkService>().ReserveLinkOnTransStockConvert(this.Context, dataSouce, this.Option);
            }

            if (!ListUtils.IsEmpty(diffSupplyLinks) && !ListUtils.IsEmpty(diffRows))
            {
                // Sorting first makes ConvertSupplyBill give the moved quantity to higher-ranked
                // links before lower ones.
                diffSupplyLinks.Sort(reserveSortKey);
                ConvertSupplyBill(lstSaveData, diffSupplyLinks, diffRows);
                if (!ListUtils.IsEmpty(lstSaveData))
                {
                    //保存需求关系
                    ReserveLinkSave(lstSaveData.ToArray());
                }
            }
        }
        /// <summary>
        /// 保存需求关系
        /// </summary>
        /// <param name="reserveLinks"></param>
        public DynamicObject[] ReserveLinkSave(DynamicObject[] reserveLinks)
        {
            // Merging happens before key assignment and saving, so rows folded together are
            // removed and never saved on their own.
            foreach (var reserveLink in reserveLinks) //在ReserveLink保存前对List进行处理，将同一单据体内存在重复订单信息的行进行合并
            {
                MegerReserveLinkEntry(reserveLink);
            }
            var grpRLinks = from p in reserveLinks group p by p.DynamicObjectType;
            foreach (var grpRLink in grpRLinks)
            {
                var srcLinks = grpRLink.ToArray();
                // Key assignment and saving each take one data type, so the links are grouped by
                // DynamicObjectType first.
                AppServiceContext.DbUtils.AutoSetPrimaryKey(Context, srcLinks, grpRLink.Key);
                MFGDataManagerUtil.SaveData(this.Context, srcLinks, grpRLink.Key, true, true);
            }
            // Returns the same array it received, now holding the merged entries.
            return reserveLinks;
        }
        

        /// <summary>
        /// Reads the inventory change records of one transaction, leaving out charged-off ones;
        /// bill columns are aliased as FSOUR* for ReserveChange, and tranId is sent as a parameter
        /// rather than built into the SQL text.
        /// </summary>
        private DynamicObjectCollection GetInventoryUpdateInfo(string tranId)
        {
            var sb = new StringBuilder();
            sb.AppendLine("select A.FINVENTORYID,A.FBILLFORMID AS FSOURFORMID,A.FBILLENTITYKEY AS FSOURENTITYKEY,");
            sb.AppendLine(" A.FBILLID AS FSOURBILLID,A.FBILLENTRYID AS FSOURENTRYID,A.FUPSTOCKFLAGKEY,A.FUPDATEBASEQTY,A.FUPDATESECQTY,A.FSTOCKORGID");
            sb.AppendLine(",A.FMATERIALID,A.FSTOCKID,A.FSTOCKLOCID");
            sb.AppendLine(" FROM T_STK_INVMINUSCHECK A ");
            sb.Append(" WHERE  FTRANID=@FTRANID AND A.FISCHARGEOFF <> '1'  ");
            var dt =AppServiceContext.DbUtils.ExecuteDynamicObject(Context,sb.ToString(), new SqlParam("@FTRANID", KDDbType.String, tranId ?? ""));
            return dt;
        }
        /// <summary>
        /// 获取转储单行的来源数据
        /// </summary>
        /// <param name="entryRow"></param>
        private OriBillInfo GetSrcBillInfo(DynamicObject entryRow)
        {
            // Only the three source types in lstSrcBillFormId give a source bill; other types, or
            // entries with no link row whose SBillId is above zero, return null. When several link
            // rows qualify, the first wins.
            var srcBillFormId = entryRow.GetDynamicValue<string>("SrcBillTypeId", "");
            if (!lstSrcBillFormId.Contains(srcBillFormId))
            {
                return null;
            }
            var srcEntryData = GetSrcEntryData(entryRow);
            if (ListUtils.IsEmpty(srcEntryData))
            {
                return null;
            }
            var firstRow = srcEntryData.FirstOrDefault();
            var srcBillId = firstRow.GetDynamicValue("SBillId", "");
            var srcEntryId = firstRow.GetDynamicValue("SId", "");
            return new OriBillInfo(srcBillFormId, srcBillId, srcEntryId);
        }
        private OriBillInfo GetTempBillInfo(DynamicObject entryRow)
        {
            // Returns an empty OriBillInfo when the row or its parent bill head is missing;
            // otherwise the head's form id and Id plus the entry Id, describing the transfer entry
            // as a bill.
            OriBillInfo info = new OriBillInfo();
            if (ObjectUtils.IsNullOrEmpty(entryRow))
                return info;
            var billHead = entryRow.Parent as DynamicObject;
            if (ObjectUtils.IsNullOrEmpty(billHead))
                return info;
            info.FormID = billHead.GetDynamicValue<string>("FFormId");
            info.InterID = billHead.GetDynamicValue<string>("Id");
            info.EntryID = entryRow.GetDynamicValue<string>("Id");
            return info;
        }

        /// <summary>
        /// Returns an empty list, never null, when srcLinkEntity is unset or the entry has no link
        /// rows.
        /// </summary>
        private List<DynamicObject> GetSrcEntryData(DynamicObject entryRow)
        {
            var srcEntryRows = new List<DynamicObject>();
            DynamicObjectCollection srcLinkOjbs = null;
            if (this.srcLinkEntity != null)
            {
                // 获取源单关联关系中SBillId不为空的关联关系数据
                srcLinkOjbs = entryRow.GetDynamicObjectItemValue<DynamicObjectCollection>(this.srcLinkEntity.DynamicProperty.Name);
            }
            if (!ListUtils.IsEmpty(srcLinkOjbs))
            {
                srcEntryRows = srcLinkOjbs.Where(p => p.GetDynamicObjectItemValue<long>("SBillId", 0) > 0).ToList();
            }
            return srcEntryRows;
        }
        #region 公用方法

        /// <summary>
        /// Gives each non-matching row's moved quantity to the link entries that reserve its
        /// outgoing inventory, in linkViews order, and adds each touched link to lstSaveData.
        /// Entries are matched on the supply fields first and, only if none match, on the stock
        /// fields.
        /// </summary>
        private void ConvertSupplyBill(List<DynamicObject> lstSaveData, List<ReserveLinkView> linkViews, List<ConvertSelectRow> convertRows)
        {
            if (ListUtils.IsEmpty(convertRows) || ListUtils.IsEmpty(linkViews))
                return;
            var convertQty = 0M;
            foreach (var convertRow in convertRows)
            {
                convertQty = convertRow.BaseSupplyQty;
                // A row whose quantity is zero or negative moves nothing.
                if (convertQty <= 0)
                {
                    continue;
                }
                var convertEntrys = linkViews.SelectMany(i => i.EntityList.Where(c => c.SupplyFormID_Id == convertRow.SupplyBillInfo.FormID &&
                c.SupplyInterID == convertRow.SupplyBillInfo.InterID && c.SupplyEntryID == convertRow.SupplyBillInfo.EntryID).Select(s => new { link = i, linkEntryRow = s })).ToList();
                if (ListUtils.IsEmpty(convertEntrys))
                {
                    convertEntrys = linkViews.SelectMany(i => i.EntityList.Where(c => c.StockFormId_Id == convertRow.SupplyBillInfo.FormID &&
                    c.StockInterId == convertRow.SupplyBillInfo.InterID && c.StockEntryId == convertRow.SupplyBillInfo.EntryID).Select(s => new { link = i, linkEntryRow = s })).ToList();
                }
                if (ListUtils.IsEmpty(convertEntrys))
                {
                    continue;
                }
                var allEntrys = convertEntrys.ToList();
                foreach (var temNewEntry in allEntrys)
                {
                    var link = temNewEntry.link;
                    var newEntry = temNewEntry.linkEntryRow;
                    var rowBaseSupplyQty = newEntry.BaseSupplyQty;
                    // An entry whose quantity fits within what is left moves whole; only its
                    // SupplyInterID changes to the destination inventory.
                    if (convertQty >= rowBaseSupplyQty)
                    {
                        newEntry.SupplyInterID = convertRow.InventoryInfo.InterID;
                        newEntry.BaseSupplyQty = rowBaseSupplyQty;
                    }
                    else
                    {
                        //拆分数量   需要拆分单据体
                        #region 新分录
                        var row = ((IDataEntityBase)newEntry.DataEntity).Clone(false, true) as DynamicObject;
                        var rowNewEntry = new ReserveLinkView.Entity(row);
                        rowNewEntry.SupplyInterID = convertRow.InventoryInfo.InterID;
                        rowNewEntry.BaseSupplyQty = convertQty;
                        var rowSecQty = ((DynamicObject)newEntry.DataEntity).GetDynamicObjectItemValue<decimal>("SecQty", 0);
                        var newSecQty = rowSecQty * convertQty / rowBaseSupplyQty;
                        row["SecQty"] = newSecQty;
                        ((DynamicObject)newEntry.DataEntity)["SecQty"] = rowSecQty - newSecQty;
                        newEntry.BaseSupplyQty = rowBaseSupplyQty - convertQty;
                        link.EntityList.Add(rowNewEntry);
                        #endregion

                    }
                    // The whole entry quantity is subtracted even after a split, so a split always
                    // drives convertQty to zero or below and ends the loop; in the example, 6 − 10
                    // = −4.
                    convertQty = convertQty - rowBaseSupplyQty;
                    //行数据为新增
                    if (!lstSaveData.Contains(link.DataEntity))
                        lstSaveData.Add(link.DataEntity);
                    if (convertQty <= 0)
                        break;
                }

                // Quantity that found no entry stays on the row; a fully placed row is set to
                // zero.
                convertRow.BaseSupplyQty = convertQty <= 0 ? 0 : convertQty;
            }
        }

        /// <summary>
        /// 合并需求关系
        /// </summary>
        /// <param name="reserveLink"></param>
        public void MegerReserveLinkEntry(DynamicObject reserveLink)
        {
            // Folds rows of one reservation link that share supply, reserve bill, stock and dates
            // into one row with the summed quantities; a link with fewer than two rows is left as
            // it is.
            var reserveLinkEntry = reserveLink["Entity"] as DynamicObjectCollection;
            if (reserveLinkEntry.Count < 2)//当需求关系单据体行数小于2时不进行处理
            {
                return;
            }

            //获取领料的订单部分
            List<DynamicObject> diffCheck = reserveLinkEntry.Where(p => p.GetDynamicValue<string>("LinkType").Equals("4")).ToList();


            // The ten grouping fields are compared as trimmed strings plus the two dates; the
            // LinkType 4 rows collected just above are kept out of this pass and merged by a
            // looser rule afterwards.
            var grpEntries = from p in reserveLinkEntry group p by new { SupplyFormID_Id = p.GetDynamicValue<string>("SupplyFormID_Id", "").Trim(), SupplyInterID = p.GetDynamicValue<string>("SupplyInterID", "").Trim(), SupplyEntryID = p.GetDynamicValue<string>("SupplyEntryID", "").Trim(), ReserveBillInterID = p.GetDynamicValue<string>("ReserveBillInterID", "").Trim(), ReserveBillEntryID = p.GetDynamicValue<string>("ReserveBillEntryID", "").Trim(), StockFormId_Id = p.GetDynamicValue<string>("StockFormId_Id", "").Trim(), StockInterId = p.GetDynamicValue<string>("StockInterId", "").Trim(), StockEntryId = p.GetDynamicValue<string>("StockEntryId", "").Trim(), ReserveDate = p.GetDynamicValue<DateTime>("ReserveDate"), ReleaseDate = p.GetDynamicValue<DateTime>("ReleaseDate") } into g select g;


            foreach (IGrouping<dynamic, DynamicObject> grpGroup in grpEntries)
            {
                // A group holding any LinkType 4 row is skipped here. Otherwise the first row gets
                // the totals and the others are removed; rows of 5, 3 and 2 become one row of 10.
                if (grpGroup.Count() > 1)
                {
                    //当排除部分数据后 所有数据的汇总量将会变化 从而影响库存可用量的计算
                    bool checkFlag = false;
                    foreach (var check in grpGroup)
                    {
                        if (diffCheck.Contains(check))
                        {
                            checkFlag = true;
                            break;
                        }
                    }
                    if (!checkFlag)
                    {
                        decimal sumSupplyQty = 0M;
                        // sumSupplyQty is still zero inside the lambda, so this is the plain sum
                        // of BaseSupplyQty.
                        sumSupplyQty = grpGroup.Sum(p => p.GetDynamicObjectItemValue<decimal>("BaseSupplyQty", 0) + sumSupplyQty);
                        decimal sumSecQty = grpGroup.Sum(p => p.GetDynamicObjectItemValue<decimal>("SecQty", 0));
                        bool tempFlag = true;
                        foreach (DynamicObject entry in grpGroup)
                        {
                            if (tempFlag)
                            {
                                entry["BaseSupplyQty"] = sumSupplyQty;
                                entry["SecQty"] = sumSecQty;
                            }
                            else
                            {
                                // Removing from the live collection inside the loop works because
                                // GroupBy built its groups when the outer loop started.
                                reserveLinkEntry.Remove(entry);
                            }
                            tempFlag = false;
                        }
                    }
                }
            }

            //对领料部分做合并
            if (!ListUtils.IsEmpty(diffCheck))
            {

                // LinkType 4 rows are grouped only by supply form, supply bill and the two dates,
                // so rows that differ in supply entry, reserve bill or stock fields are still
                // combined.
                var grpEntriesConvert = from p in diffCheck group p by new { SupplyFormID_Id = p.GetDynamicValue<string>("SupplyFormID_Id", "").Trim(), SupplyInterID = p.GetDynamicValue<string>("SupplyInterID", "").Trim(), ReserveDate = p.GetDynamicValue<DateTime>("ReserveDate"), ReleaseDate = p.GetDynamicValue<DateTime>("ReleaseDate") } into g select g;
                foreach (var gConvert in grpEntriesConvert)
                {
                    var baseSupplyQty = 0M;
                    var secQty = 0M;
                    // As in the first pass, the first row keeps the summed base and secondary
                    // quantities and the rest leave the collection; a single-row group is
                    // untouched.
                    if (gConvert.Count() > 1)
                    {
                        baseSupplyQty = gConvert.Sum(p => p.GetDynamicObjectItemValue<decimal>("BaseSupplyQty", 0)) + baseSupplyQty;
                        secQty = gConvert.Sum(p => p.GetDynamicObjectItemValue<decimal>("SecQty", 0)) + secQty;
                        bool tempFlag = true;
                        foreach (var entry in gConvert)
                        {
                            if (tempFlag)
                            {
                                entry["BaseSupplyQty"] = baseSupplyQty;
                                entry["SecQty"] = secQty;
                            }
                            else
                            {
                                reserveLinkEntry.Remove(entry);
                            }
                            tempFlag = false;
                        }

                    }
                }
            }

        }


        #endregion
    }
}
