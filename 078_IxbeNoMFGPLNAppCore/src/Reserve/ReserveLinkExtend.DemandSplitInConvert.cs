/*
 * Splits reservation links on demand when a source bill row is converted into a supply bill. It
 * walks the link entries stored under the source row's key and moves as much of the converted
 * quantity onto the new supply bill as each entry can take, writing a demand-split row and a
 * conversion log for each one. Entries that are fully covered are re-pointed in place. Entries
 * that are only partly covered are cut in two, and the piece that moves becomes a clone added to
 * the same link. The shared ReserveLinkDataInDb index is updated so that later calls find moved
 * entries under their new supply keys.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    public static partial class ReserveLinkExtend
    {
        #region 需求拆分
        /// <summary>
        ///  需求拆分
        /// </summary>
        /// <param name="convertRow"></param>
        /// <param name="dicSupLink"></param>
        /// <param name="ReserveLinkDataInDb"></param>
        public static Dictionary<string, object> SplictRelationDemandInConvert(ConvertSelectRow convertRow, Dictionary<string, List<ReserveLinkView>> dicSupLink, Dictionary<string, List<Dictionary<string, object>>> ReserveLinkDataInDb)
        {
            // The three result lists are put into the dictionary before they are filled, so even
            // the early return hands back all three keys.
            var ReturntResult = new Dictionary<string, object>();
            List<DemandSplictRow> DemandSplictRow = new List<DemandSplictRow>();
            List<DynamicObject> ReserveLinkData = new List<DynamicObject>();
            List<ReserveLinkConvertLogView> ConvertLog = new List<ReserveLinkConvertLogView>();
            ReturntResult["DemandSplictRow"] = DemandSplictRow;
            ReturntResult["ConvertLog"] = ConvertLog;
            ReturntResult["ReserveLinkData"] = ReserveLinkData;

            // The part of the converted base quantity that no link entry has taken yet. It goes
            // down as entries are consumed.
            decimal RemainSupplyQty = convertRow.BaseSupplyQty;
            var targetKey = $"{convertRow.SrcBillInfo.FormID}#{convertRow.SrcBillInfo.InterID}#{convertRow.SrcBillInfo.EntryID}";
            // This uses the dictionary indexer, so the caller must have added a key for every
            // converted source row, even if its list is empty. A missing key throws
            // KeyNotFoundException.
            var targetRow = ReserveLinkDataInDb[targetKey];//target关系数据
            // If the source row has no link entries, the whole quantity goes into one split row.
            // That row is built from the first link of the bill-level key, and only when that key
            // exists.
            if (targetRow.IsEmpty())
            {
                var key = $"{convertRow.SrcBillInfo.FormID}#{convertRow.SrcBillInfo.InterID}";
                if (dicSupLink.ContainsKey(key))
                {
                    var linkList = dicSupLink[key];
                    var link = linkList.FirstOrDefault();
                    DemandSplictRow d = CreateDemandSplictRow(link, convertRow);
                    d.NewDemandQty = RemainSupplyQty;
                    DemandSplictRow.Add(d);
                    RemainSupplyQty = 0;
                }
                return ReturntResult;
            }
            var srcRow = new List<Dictionary<string, object>>();
            var targetRow2 = new List<Dictionary<string, object>>();

            foreach (var item in targetRow)
            {
                decimal NeedQty = 0;
                ReserveLinkView reserveLink = (ReserveLinkView)item["link"];//获取link数据对象
                ReserveLinkView.Entity reserveLinkEntry = (ReserveLinkView.Entity)item["linkEntry"];//获取linkEntry数据对象
                var cLog = CreateConvertLogRow(reserveLink, reserveLinkEntry, convertRow);
                var dr = CreateDemandSplictRow(reserveLink, convertRow);
                // This is the quantity the entry currently reserves, and it is compared with what
                // is left to convert.
                NeedQty = reserveLinkEntry.BaseSupplyQty; //链路需求原始数据

                // For example, with 10 left and entries of 6 and 8: the first entry is taken
                // whole, leaving 4. The second is then split, so 4 moves to the new bill and 4
                // stays behind.
                if (RemainSupplyQty >= NeedQty)
                {
                    //将此关系行全部转入
                    #region 转单前-转单后
                    var src = reserveLinkEntry;
                    // For an inventory target, the supply fields point at the inventory record and
                    // the stock fields keep the converted supply bill.
                    if (convertRow.InventoryInfo.FormID.Equals("STK_Inventory"))
                    {
                        src.SupplyFormID_Id = convertRow.InventoryInfo.FormID;
                        src.SupplyInterID = convertRow.InventoryInfo.InterID;
                        src.SupplyEntryID = convertRow.InventoryInfo.EntryID;
                        src.SupplyBillNO = convertRow.InventoryInfo.BillNo;

                        src.StockFormId_Id = convertRow.SupplyBillInfo.FormID;
                        src.StockInterId = convertRow.SupplyBillInfo.InterID;
                        src.StockEntryId = convertRow.SupplyBillInfo.EntryID;
                    }
                    else
                    {
                        src.SupplyFormID_Id = convertRow.SupplyBillInfo.FormID;
                        src.SupplyInterID = convertRow.SupplyBillInfo.InterID;
                        src.SupplyEntryID = convertRow.SupplyBillInfo.EntryID;
                        src.SupplyBillNO = convertRow.SupplyBillInfo.BillNo;
                    }

                    // The supply date is only overwritten when the converted row has a real date
                    // later than DateTime.MinValue.
                    if (convertRow.SupplyDate != null && convertRow.SupplyDate > DateTime.MinValue)
                        src.SupplyDate = convertRow.SupplyDate;

                    dr.NewDemandQty = src.BaseSupplyQty;
                    cLog.ConvertQty = src.BaseSupplyQty;
                    // The whole entry moves, so its full quantity comes off the remainder.
                    RemainSupplyQty -= src.BaseSupplyQty;

                    // After re-pointing, the entry's supply key usually differs from the source
                    // key. It is then queued both for removal from the source list and for adding
                    // under its new key. The removal waits until the loop ends because targetRow
                    // is being enumerated.
                    var targetKeyTemp = $"{src.SupplyFormID_Id}#{src.SupplyInterID}#{src.SupplyEntryID}";
                    if (!targetKeyTemp.Equals(targetKey))//目标超链接不包含这行关系的源单关系
                    {
                        srcRow.Add(item);
                        targetRow2.Add(item);//需要新增的源单关系
                    }
                    #endregion
                }
                else
                {
                    #region 转单前-转单前，转单后-转单后

                    //将此关系行一部分转入
                    var src = CloneEntryView(reserveLinkEntry);
                    if (convertRow.InventoryInfo.FormID.Equals("STK_Inventory"))
                    {
                        src.SupplyFormID_Id = convertRow.InventoryInfo.FormID;
                        src.SupplyInterID = convertRow.InventoryInfo.InterID;
                        src.SupplyEntryID = convertRow.InventoryInfo.EntryID;
                        src.SupplyBillNO = convertRow.InventoryInfo.BillNo;

                        src.StockFormId_Id = convertRow.SupplyBillInfo.FormID;
                        src.StockInterId = convertRow.SupplyBillInfo.InterID;
                        src.StockEntryId = convertRow.SupplyBillInfo.EntryID;
                    }
                    else
                    {
                        src.SupplyFormID_Id = convertRow.SupplyBillInfo.FormID;
                        src.SupplyInterID = convertRow.SupplyBillInfo.InterID;
                        src.SupplyEntryID = convertRow.SupplyBillInfo.EntryID;
                        src.SupplyBillNO = convertRow.SupplyBillInfo.BillNo;
                    }

                    // The original entry keeps the part that is not converted, for example 8 - 4 =
                    // 4. It stays under the source key, so it is not queued for removal.
                    reserveLinkEntry.BaseSupplyQty = NeedQty - RemainSupplyQty;
                    src.BaseSupplyQty = RemainSupplyQty;

                    if (convertRow.SupplyDate != null && convertRow.SupplyDate > DateTime.MinValue)
                        src.SupplyDate = convertRow.SupplyDate;

                    // The clone joins the same link's entry list, so saving that link's data
                    // entity saves both halves.
                    reserveLink.EntityList.Add(src);

                    dr.NewDemandQty = RemainSupplyQty;
                    cLog.ConvertQty = RemainSupplyQty;
                    RemainSupplyQty = 0;

                    var targetKeyTemp = $"{src.SupplyFormID_Id}#{src.SupplyInterID}#{src.SupplyEntryID}";
                    // Only the clone is queued for adding. The original entry remains in
                    // targetRow.
                    if (!targetKeyTemp.Equals(targetKey))//目标超链接不包含这行关系的源单关系
                    {
                        var newItem = new Dictionary<string, object>();
                        newItem.Add("link", reserveLink);
                        newItem.Add("linkEntry", src);
                        targetRow2.Add(newItem);//需要新增的源单关系
                    }
                    #endregion
                }
                // Several entries can belong to one link, so the link's data entity is added only
                // once.
                if (!ReserveLinkData.Contains(reserveLink.DataEntity))//一个关系可能拆分多行，避免重复保存这个关系
                    ReserveLinkData.Add(reserveLink.DataEntity);

                DemandSplictRow.Add(dr);//生成需求拆分数据
                ConvertLog.Add((ReserveLinkConvertLogView)cLog.DataEntity);//生成转换数据

                // Once the remainder is used up, later entries stay untouched under the source
                // key.
                if (RemainSupplyQty <= 0)
                    break;
            }

            // Quantity left over after every entry has been used is turned into an extra split row
            // only for plan-order sources. For other sources it is simply dropped.
            if (RemainSupplyQty > 0 && convertRow.SrcBillInfo.FormID.Equals("PLN_PLANORDER"))
            {
                var key = $"{convertRow.SrcBillInfo.FormID}#{convertRow.SrcBillInfo.InterID}";
                if (dicSupLink.ContainsKey(key))
                {
                    var linkList = dicSupLink[key];
                    var link = linkList.FirstOrDefault();
                    var d = CreateDemandSplictRow(link, convertRow);
                    d.NewDemandQty = RemainSupplyQty;
                    DemandSplictRow.Add(d);
                    RemainSupplyQty = 0;
                }
            }

            //从源list中删除已转的关系
            srcRow.ForEach(item => { targetRow.Remove(item); });

            //追加新生成的关系
            foreach (var item in targetRow2)
            {
                // Each moved or cloned entry is indexed under its new supply key. If that key
                // already has a list, the entry is appended to it; otherwise a new list is
                // created.
                ReserveLinkView.Entity entryRow = (ReserveLinkView.Entity)item["linkEntry"];
                var TempSourceKey = $"{entryRow.SupplyFormID_Id}#{entryRow.SupplyInterID}#{entryRow.SupplyEntryID}";
                List<Dictionary<string, object>> tagetRow;
                if (ReserveLinkDataInDb.TryGetValue(TempSourceKey, out tagetRow))
                {
                    tagetRow.Add(item);
                }
                else
                {
                    tagetRow = new List<Dictionary<string, object>>();
                    tagetRow.Add(item);
                    ReserveLinkDataInDb[TempSourceKey] = tagetRow;
                }
            }
            // The updated ReserveLinkDataInDb is a side effect and is not part of the returned
            // dictionary.
            return ReturntResult;
        }
        #endregion
    }
}
