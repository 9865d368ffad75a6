/*
 * Turns one reserve bill, held in SourceData, into reservation link rows for the reservation
 * engine. ToLink checks that SourceData is set, then GetLinks wraps it in a ReserveBillView. For
 * each entry that is not already reserved and has a positive base reserve quantity, GetLinks
 * builds one link row. In that row the bill entry itself is both the source demand and the demand,
 * and one supply row is built from the entry's supply fields. GetLinkSupplyRow builds only the
 * supply rows, reading the raw entry collection directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Enu_ReserveStatus = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus;
using Enu_ReserveType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveType;
using Enu_ReserveBuildType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 预留单转换关系类
    /// </summary>
    public class ReserveBillConvert : AbsReserveConver
    {

        private DynamicObject _SourceData;


        public ReserveBillConvert(Context ctx)
            : base(ctx)
        {
            // Defaults the demand reservation type to NoTrackReserve; callers set IsCreateLessLink
            // to true to get LessCloth instead.
            this.IsCreateLessLink = false;
        }

        public bool IsCreateLessLink { get; set; }

        #region 重写方法

        /// <summary>
        /// 转换为关系数据 方法
        /// 根据不同单据的需求重写该虚方法
        /// </summary>
        public override List<ReserveLinkSelectRow> ToLink()
        {
            List<ReserveLinkSelectRow> links = null;

            // SourceData must be assigned before ToLink, since every later step reads the bill
            // from it.
            if (this.SourceData == null)
            {
                throw new ArgumentNullException("SourceData", "SourceData Can't not null!");
            }

            links = GetLinks();

            return links;
        }

        #endregion

        #region Private & Protected

        protected List<ReserveLinkSelectRow> GetLinks()
        {
            List<ReserveLinkSelectRow> links = new List<ReserveLinkSelectRow>();

            var billView = new ReserveBillView(this.SourceData);
            foreach (var entryRowView in billView.EntityList)
            {
                // Entries already fully reserved, or with a base reserve quantity of zero or less,
                // give no link, so a bill whose entries all fail this check returns an empty list.
                if (entryRowView.ReserveStatus == Enu_ReserveStatus.AlreadyReserve.ValueToString() || entryRowView.BaseReserveQty <= 0)
                {
                    continue;
                }
                ReserveLinkSelectRow tmplink = new ReserveLinkSelectRow();
                tmplink = CreateReserveLinkSelectRow(billView, entryRowView);
                links.Add(tmplink);
            }
            return links;
        }

        /// <summary>
        /// 创建一个需求行
        /// </summary>
        /// <param name="billView"></param>
        /// <param name="billEntryView"></param>
        /// <returns></returns>
        private ReserveLinkSelectRow CreateReserveLinkSelectRow(ReserveBillView billView, ReserveBillView.Entity billEntryView)
        {
            var link = new ReserveLinkSelectRow();

            // The reserve bill entry stands as its own source demand and demand, both keyed by
            // "PLN_RESERVE" with the bill header ID and entry ID as strings.
            link.DemandRow.SrcDemandInfo.FormID = "PLN_RESERVE";
            link.DemandRow.SrcDemandInfo.InterID = billView.Id.ToString();
            link.DemandRow.SrcDemandInfo.EntryID = billEntryView.Id.ToString();
            link.DemandRow.SrcDemandInfo.BillNo = billView.BillNo;

            link.DemandRow.DemandInfo.FormID = "PLN_RESERVE";
            link.DemandRow.DemandInfo.InterID = billView.Id.ToString();
            link.DemandRow.DemandInfo.EntryID = billEntryView.Id.ToString();
            link.DemandRow.DemandInfo.BillNo = billView.BillNo;

            // A 1/1 ratio with no BOM entry makes the demand quantity equal the supply quantity
            // unit for unit.
            link.DemandRow.BomEntryId = 0;
            link.DemandRow.BaseNumerator = 1;
            link.DemandRow.BaseDenominator = 1;
            link.DemandRow.DemandMaterialID = billView.MaterialId_Id;
            link.DemandRow.DemandOrgID = billView.DemandOrgID_Id;
            link.DemandRow.DemandDate = billView.DemandDate;
            link.DemandRow.ReserveType = this.IsCreateLessLink ? Enu_ReserveType.LessCloth.ValueToString() : Enu_ReserveType.NoTrackReserve.ValueToString();
            // Every demand built here gets the fixed priority 99.
            link.DemandRow.Priority = 99;
            var sply = CreateReserveLinkSupplyRow(billView, billEntryView);
            link.DemandRow.BaseUnitId = sply.BaseSupplyUnitID;
            link.SupplyRows.Add(sply);
            // With exactly one supply row the demand quantity equals that entry's base reserve
            // quantity; for example, an entry reserving 5 base units yields a demand of 5.
            link.DemandRow.BaseDemandQty = link.SupplyRows.Sum(p => p.BaseSupplyQty);
            return link;
        }

        /// <summary>
        /// 创建一个供应行
        /// </summary>
        /// <param name="billView"></param>
        /// <param name="entryRowView"></param>
        /// <returns></returns>
        private ReserveLinkSupplyRow CreateReserveLinkSupplyRow(ReserveBillView billView, ReserveBillView.Entity entryRowView)
        {
            // A new data service is created on each call, only to look up the supply priority
            // below.
            ReserveDataService dataService = new ReserveDataService(this._ctx);
            var supplyRow = new ReserveLinkSupplyRow();
            supplyRow.ReserveBillInfo.FormID = "PLN_RESERVE";
            supplyRow.ReserveBillInfo.InterID = billView.Id.ToString();
            supplyRow.ReserveBillInfo.EntryID = entryRowView.Id.ToString();
            supplyRow.ReserveBillInfo.BillNo = billView.BillNo;
            //表头的存货档案，供应单据的BOSID,InterID,EntryID等信息
            if (!string.IsNullOrWhiteSpace(entryRowView.StockFormId) && entryRowView.SupplyFormID_Id.EqualsIgnoreCase("STK_Inventory"))
            {
                supplyRow.SupplyBillInfo.FormID = entryRowView.StockFormId;
                supplyRow.SupplyBillInfo.InterID = entryRowView.StockInterId;
                supplyRow.SupplyBillInfo.EntryID = entryRowView.StockEntryId;
                supplyRow.SupplyBillInfo.BillNo = "";
                supplyRow.SupplyBillInfo.Entrykey = entryRowView.SupplyEntityKey;
                supplyRow.InventoryInfo.FormID = entryRowView.SupplyFormID_Id;
                supplyRow.InventoryInfo.InterID = entryRowView.SupplyInterID;
                supplyRow.InventoryInfo.EntryID = entryRowView.SupplyEntryID;
                supplyRow.InventoryInfo.BillNo = entryRowView.SupplyBillNO;
            }
            else 
            {
                // For any other supply, the entry's supply fields fill the supply bill directly
                // and the inventory reference stays blank.
                supplyRow.SupplyBillInfo.FormID = entryRowView.SupplyFormID_Id;
                supplyRow.SupplyBillInfo.InterID = entryRowView.SupplyInterID;
                supplyRow.SupplyBillInfo.EntryID = entryRowView.SupplyEntryID;
                supplyRow.SupplyBillInfo.BillNo = entryRowView.SupplyBillNO;
                supplyRow.SupplyBillInfo.Entrykey = entryRowView.SupplyEntityKey;
                supplyRow.InventoryInfo.FormID = "";
                supplyRow.InventoryInfo.InterID = "";
                supplyRow.InventoryInfo.EntryID = "";
                supplyRow.InventoryInfo.BillNo = "";
            }
            supplyRow.SupplyMaterialID = entryRowView.SupplyMaterialID_Id;
            supplyRow.SupplyDate = entryRowView.SupplyDate;
            supplyRow.SupplyOrgID = entryRowView.SupplyOrgID_Id;//供应组织
            supplyRow.BaseSupplyUnitID = entryRowView.BaseSupplyUnitID_Id;
            // The supply quantity is the entry's base reserve quantity, which GetLinks has already
            // required to be positive.
            supplyRow.BaseSupplyQty = entryRowView.BaseReserveQty;
            supplyRow.SupplyBomID = entryRowView.SupplyBomID_Id;
            supplyRow.SupplyStockID = entryRowView.SupplyStockID_Id;
            supplyRow.SupplyStockLocID = entryRowView.SupplyStockLocID_Id;
            supplyRow.SupplyLotId = entryRowView.SupplyLot_Id;
            supplyRow.SupplyLot_Text = entryRowView.SupplyLot_Text;
            supplyRow.SupplyMtoNO = entryRowView.SupplyMtoNO;
            supplyRow.SupplyProjectNO = "";
            supplyRow.SupplyAuxpropID = entryRowView.SupplyAuxpropID_Id;

            // Priority is looked up by whichever form ID was chosen above, so for an inventory
            // supply it is the stock form's priority, not the inventory's.
            supplyRow.SupplyPriority = dataService.GetSupplyPriority(supplyRow.SupplyBillInfo.FormID);


            supplyRow.LinkType = Enu_ReserveBuildType.Normal;

            return supplyRow;
        }

        /// <summary>
        /// 获取与需求行关联的供应信息行
        /// </summary>
        /// <returns></returns>
        protected IEnumerable<ReserveLinkSupplyRow> GetLinkSupplyRow(DynamicObject reserveBill)
        {
            // Expects the bill's "Entity" collection. Its filter mirrors GetLinks but reads the
            // raw "ReserveStatus" and "ReserveQty" fields, with the defaults "1" and 0 for missing
            // values.
            var billView = new ReserveBillView(reserveBill);
            var tmp = new List<ReserveLinkSupplyRow>();
            var Entitys = reserveBill["Entity"] as DynamicObjectCollection;
            var rows = Entitys.Where(p =>
                                      p.GetDynamicObjectItemValue<string>("ReserveStatus", "1") != Enu_ReserveStatus.AlreadyReserve.ValueToString() &&
                                                 p.GetDynamicObjectItemValue<decimal>("ReserveQty", 0) > 0);

            foreach (var billEntryRow in rows)
            {
                var row = CreateReserveLinkSupplyRow(billView, new ReserveBillView.Entity(billEntryRow));

                tmp.Add(row);
            }
            return tmp;
        }

        #endregion

        #region Details
        /// <summary>
        /// Plain accessor over _SourceData with no validation; the null check happens only in
        /// ToLink.
        /// </summary>
        public DynamicObject SourceData
        {
            get
            {
                return this._SourceData;
            }
            set
            {
                this._SourceData = value;
            }
        }
        #endregion
    }
}
