/*
 * Rebuilds the demand-source and supply-detail grids of the reserve link query for one row of the
 * top entity. It reads that row's bill identity, loads the bill's reserve links into
 * currentReserveLinkInfo and builds their cache. It then gathers every bill those links point to
 * into one de-duplicated list for a batch lookup, and creates the rows of both grids from the top
 * bill. The field and its cache are reset at the end, so they hold data only while this method
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 预留关系综合查询插件
    /// </summary>
    public partial class ReserveLinkQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 填充跟踪栏相关数据
        /// </summary>
        /// <param name="rowIndex">行号</param>
        protected virtual void FillTraceData(int rowIndex)
        {
            //顶层单据信息
            var topBillInfo = new ReserveQueryBillInfo(MFGBillUtil.GetValue<string>(this.Model, "FBillFormId", rowIndex, "FTopEntity", null),
                MFGBillUtil.GetValue<string>(this.Model, "FBillInterId", rowIndex, "FTopEntity", null),
                MFGBillUtil.GetValue<string>(this.Model, "FBillEntryId", rowIndex, "FTopEntity", null),
                false, MFGBillUtil.GetValue<string>(this.Model, "FDstControlEntity", rowIndex, "FTopEntity", null));

            // When the form ID read from the row equals the literal "FTopEntity", the method stops
            // here, leaving both grids and the cached links untouched.
            if(topBillInfo.BillInfo.FormID == "FTopEntity")
            {
                return;
            }

            //需求来源列表
            EntryEntity fromEntity = this.Model.BillBusinessInfo.GetEntryEntity("FTreeFromEntry");
            // These are the model's own row collections, which later steps clear and refill in
            // place.
            DynamicObjectCollection fromEntityRows = this.Model.GetEntityDataObject(fromEntity);

            //供给明细列表
            EntryEntity toEntity = this.Model.BillBusinessInfo.GetEntryEntity("FTreeToEntry");
            // The supply-detail collection is treated the same way as the demand-source one above.
            DynamicObjectCollection toEntityRows = this.Model.GetEntityDataObject(toEntity);

            //单据预留关系信息
            this.currentReserveLinkInfo = this.GetReserveLinkByBillInfo(topBillInfo.BillInfo);

            //缓存预留关系信息
            this.CreateReserveLinkCache();

            //没有数据时，清空数据
            if(ObjectUtils.IsNullOrEmpty(this.currentReserveLinkInfo)
                || this.currentReserveLinkInfo.Count < 1)
            {
                // No links were found, so a message is shown and both grids are emptied, which
                // keeps rows from an earlier selection from staying on screen.
                View.ShowMessage(ResManager.LoadKDString("没有产生与此单据相关的预留关系！", "015098000002946", SubSystemType.MFG));
                fromEntityRows.Clear();
                toEntityRows.Clear();
                View.UpdateView("FTreeFromEntry");
                View.UpdateView("FTreeToEntry");
                // The method returns before anything is built, so the field keeps the empty or
                // null result it received.
                return;
            }

            // The lists below split the links by role. A non-blank SrcFormID_Id in the four-form
            // set goes to the supply source list with flag false, and any other goes to the supply
            // list with flag true, so each link's source lands in exactly one of them. The supply
            // list flattens EntityList. For example, a link with three entity rows, two of which
            // have a SupplyFormID_Id, adds two entries.
            List<ReserveQueryBillInfo> billList = new List<ReserveQueryBillInfo>();

            //获取需求信息
            List<ReserveQueryBillInfo> demandBillList = this.currentReserveLinkInfo
                .Where(p => !string.IsNullOrWhiteSpace(p.DemandFormID_Id) && p.DemandFormID_Id != "STK_Inventory")
                .Select(p => new ReserveQueryBillInfo(p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID, true, "")).ToList();

            //获取需求源单信息
            List<ReserveQueryBillInfo> parentBillList = this.currentReserveLinkInfo
                .Where(p => !string.IsNullOrWhiteSpace(p.ParentFormID_Id)
                            && (p.ParentFormID_Id == "PLN_PLANORDER"
                            || p.ParentFormID_Id == "PRD_MO"
                            || p.ParentFormID_Id == "SUB_SUBREQORDER"
                            || p.ParentFormID_Id == "PLN_REQUIREMENTORDER"))
                .Select(p => new ReserveQueryBillInfo(p.ParentFormID_Id, p.ParentInterID, p.ParentEntryID, false, "")).ToList();

            //计算预留需求
            List<ReserveQueryBillInfo> demandInfoList = this.currentReserveLinkInfo
                .Where(p => p.EntityList.Select(c => new { p, c }).Where(a => !string.IsNullOrWhiteSpace(a.c.SupplyFormID_Id)).Any())
                .Select(p => p.EntityList.Select(c => new { p, c }).Where(a => !string.IsNullOrWhiteSpace(a.c.SupplyFormID_Id)))
                .SelectMany(p => p).Select(a => new ReserveQueryBillInfo(a.c.SupplyFormID_Id, a.c.SupplyInterID, a.c.SupplyEntryID, false, a.c.SupplyEntityKey)).ToList();

            //获取产生预留的供给源单信息
            List<ReserveQueryBillInfo> supplySourceBillList = this.currentReserveLinkInfo
                .Where(p => !string.IsNullOrWhiteSpace(p.SrcFormID_Id)
                            && (p.SrcFormID_Id == "PLN_PLANORDER"
                            || p.SrcFormID_Id == "PRD_MO"
                            || p.SrcFormID_Id == "SUB_SUBREQORDER"
                            || p.SrcFormID_Id == "PLN_REQUIREMENTORDER"))
                .Select(p => new ReserveQueryBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID, false, "")).ToList();

            //计算预留供给
            List<ReserveQueryBillInfo> supplyInfoList = this.currentReserveLinkInfo
                .Where(p => !string.IsNullOrWhiteSpace(p.SrcFormID_Id) 
                            && p.SrcFormID_Id != "PLN_PLANORDER"
                            && p.SrcFormID_Id != "PRD_MO"
                            && p.SrcFormID_Id != "SUB_SUBREQORDER"
                            && p.SrcFormID_Id != "PLN_REQUIREMENTORDER")
                .Select(p => new ReserveQueryBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID, true,"")).ToList();

            billList.AddRange(demandBillList);
            billList.AddRange(parentBillList);
            billList.AddRange(demandInfoList);
            billList.AddRange(supplySourceBillList);
            billList.AddRange(supplyInfoList);
            // Entries that ReserveQueryBillInfoCompare treats as equal collapse to their first
            // occurrence, in the order demand, parent, supply entry, supply source, supply.
            billList = billList.Distinct(new ReserveQueryBillInfoCompare()).ToList();

            // Above 30000 bills the number lookup is skipped, and the rows are still built without
            // it.
            if(billList.Count <= 30000)
            {
                //获取各单据号、单据编号、源单单据编号、源单单据类型
                this.GetBillInfoByMrpMapInfo(billList);
            }

            //需求来源
            var fromList = this.CreateFromEntryData(topBillInfo, "");
            // The old rows are cleared even when the new list is empty, so a top bill with no
            // demand sources shows an empty grid.
            fromEntityRows.Clear();
            if(!ListUtils.IsEmpty(fromList))
            {
                // Reference fields of the new rows are loaded in one batch before the rows join
                // the collection.
                DBServiceHelper.LoadReferenceObject(View.Context, fromList.ToArray(), fromEntity.DynamicObjectType, false);
                foreach(var item in fromList)
                {
                    fromEntityRows.Add(item);
                }
                // This runs only when rows were added, and only after they are in the collection.
                this.LoadFromCustPropertyByEFM();
            }

            //供给明细
            var toList = this.CreateToEntryData(topBillInfo, "");
            // The supply grid is cleared here as well, even if no new rows follow.
            toEntityRows.Clear();
            if(!ListUtils.IsEmpty(toList))
            {
                // The supply rows get the same batch reference load before they are added.
                DBServiceHelper.LoadReferenceObject(View.Context, toList.ToArray(), toEntity.DynamicObjectType, false);
                foreach(var item in toList)
                {
                    toEntityRows.Add(item);
                }
                // This runs only when supply rows were added, after they are in place.
                this.LoadToCustPropertyByEFM();
            }
            //刷新需求来源
            View.Model.SetEntryCurrentRowIndex("FTreeFromEntry", 0);
            // The first row is made current before the refresh, so the view opens on the top of
            // the rebuilt list.
            View.UpdateView("FTreeFromEntry");

            //刷新供给明细
            View.Model.SetEntryCurrentRowIndex("FTreeToEntry", 0);
            // Once both grids are refreshed, the link field is set to null and the cache is
            // rebuilt from it.
            View.UpdateView("FTreeToEntry");

            //重置预留关系
            this.currentReserveLinkInfo = null;

            //重置预留关系缓存信息
            this.CreateReserveLinkCache();
        }
    }
}
