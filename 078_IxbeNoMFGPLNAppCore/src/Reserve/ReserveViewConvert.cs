/*
 * Turns reserve view data into reserve link rows: every "TopEntity" row of every SourceData object
 * that has a usable chosen supply becomes one ReserveLinkSelectRow. Each such row holds the demand
 * fields and one ReserveLinkSupplyRow per chosen "BottomSubEntity" row. SourceData must be set
 * before ToLink is called. ToLink also creates the data service that the supply conversion uses
 * for priorities, so GetLinks depends on ToLink having run first. Bill numbers are trimmed at
 * their last '/' on the way through.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    #region 预留视图数据转换成预留表
    public class ReserveViewConvert : AbsReserveConver
    {
        private IEnumerable<DynamicObject> _SourceData;
        /// <summary>
        /// Each element is expected to hold a DynamicObjectCollection under "TopEntity". Null here
        /// makes ToLink throw.
        /// </summary>
        public IEnumerable<DynamicObject> SourceData
        {
            get { return _SourceData; }
            set { _SourceData = value; }
        }
        // 数据服务
        private ReserveDataService dataService;
        public ReserveViewConvert(Context ctx) : base(ctx)
        {
        }
        /// <summary>
        /// 转换主逻辑
        /// </summary>
        /// <returns>预留关系对象集合</returns>
        public override List<ReserveLinkSelectRow> ToLink()
        {
            // 初始化依赖服务
            dataService = new ReserveDataService(_ctx);
            // 初始化返回对象
            List<ReserveLinkSelectRow> reserveLinkSelectRows = null;
            // The data service is already created when this check fails, but no rows are produced.
            if (SourceData == null)
            {
                throw new ArgumentNullException(nameof(SourceData), "SourceData Can't not null!");
            }
            // 从 "TopEntity"  取数，并取出 "BottomSubEntity"
            reserveLinkSelectRows = GetLinks();
            return reserveLinkSelectRows;
        }

        /// <summary>
        /// 获取预留表
        /// </summary>
        /// <returns></returns>
        protected List<ReserveLinkSelectRow> GetLinks()
        {
            List<ReserveLinkSelectRow> list = new List<ReserveLinkSelectRow>();

            // Flattens the "TopEntity" rows of all source objects into one list. Source order is
            // kept, and so is row order within each source.
            List<DynamicObject> topEntityList = SourceData.SelectMany(p => p["TopEntity"] as DynamicObjectCollection, (p, c) => c).ToList();

            foreach (var topEntityRow in topEntityList)
            {
                TopEntity topView = new TopEntity(topEntityRow);
                // 过滤掉没有选择行
                // 当满足一行时候，就说明这个明细需要添加到 ReserveLinkSelectRow


                if (topView.BottomSubEntityList.Any(p => p.choose && p.BaseActSupplyQty > 0))
                {
                    var linkSelectRow = GetLinkSelectRow(topView);

                    list.Add(linkSelectRow);
                }
            }
            return list;
        }

        /// <summary>
        /// 将一笔需求行转换成预留连结行的转换方法
        /// </summary>
        /// <param name="demandView">需求数据</param>
        /// <returns>新建的预留连结行</returns>
        private ReserveLinkSelectRow GetLinkSelectRow(TopEntity demandView)
        {
            // 需求对应返回的链接对象
            // 在新的逻辑中，将需求转换成 预留链接对象 ReserveLinkSelectRow
            // 这个预留连接对象包含一个需求 对应 多个供给 
            ReserveLinkSelectRow linkSelectRow = new ReserveLinkSelectRow();
            // 需求对象
            linkSelectRow.DemandRow.DemandInfo.FormID = demandView.DemandFormID_Id;
            linkSelectRow.DemandRow.DemandInfo.InterID = demandView.DemandInterID;
            linkSelectRow.DemandRow.DemandInfo.EntryID = demandView.DemandEntryID;
            // Only the demand bill number goes through GetBillNo. The parent and source bill
            // numbers below are copied as they are.
            linkSelectRow.DemandRow.DemandInfo.BillNo = GetBillNo(demandView.DemandBillNO);
            // 父需求
            linkSelectRow.DemandRow.ParentDemandInfo.FormID = demandView.ParentFormId_Id;
            linkSelectRow.DemandRow.ParentDemandInfo.InterID = demandView.ParentInterId;
            linkSelectRow.DemandRow.ParentDemandInfo.EntryID = demandView.ParentEntryId;
            linkSelectRow.DemandRow.ParentDemandInfo.BillNo = demandView.ParentBillNo;
            // 源需求
            linkSelectRow.DemandRow.SrcDemandInfo.FormID = demandView.SrcDemandFormId_Id;
            linkSelectRow.DemandRow.SrcDemandInfo.InterID = demandView.SrcDemandInterId;
            linkSelectRow.DemandRow.SrcDemandInfo.EntryID = demandView.SrcDemandEntryId;
            linkSelectRow.DemandRow.SrcDemandInfo.BillNo = demandView.SrcDemandBillNo;
            // Every converted demand gets these same constants, whatever the view row holds.
            linkSelectRow.DemandRow.ReserveType = "3";
            linkSelectRow.DemandRow.Priority = 99;
            linkSelectRow.DemandRow.DemandOrgID = demandView.DemandOrgID_Id;
            linkSelectRow.DemandRow.DemandDate = demandView.DemandDate;
            linkSelectRow.DemandRow.DemandMaterialID = demandView.MaterialID_Id;
            linkSelectRow.DemandRow.BaseUnitId = demandView.BaseUnitID_Id;
            linkSelectRow.DemandRow.BaseDemandQty = demandView.BaseQty;
            linkSelectRow.DemandRow.BomEntryId = demandView.BomEntryId;
            // A numerator or denominator of zero or less becomes 1, so the stored ratio never has
            // a non-positive term. For example, 0 and 4 become 1 and 4.
            linkSelectRow.DemandRow.BaseNumerator = (demandView.BaseNumerator <= 0 ? 1m : demandView.BaseNumerator);
            linkSelectRow.DemandRow.BaseDenominator = (demandView.BaseDenominator <= 0 ? 1m : demandView.BaseDenominator);
            linkSelectRow.DemandRow.BaseFixScrapQty = demandView.BaseFixScrapQty;
            linkSelectRow.DemandRow.ScrapRate = demandView.ScrapRate;
            linkSelectRow.DemandRow.DosageType = demandView.DosageType;
            linkSelectRow.DemandRow.SupRate = demandView.SupplyRate;
            // 需求的供给数据
            var supplyViewRow = demandView.BottomSubEntityList.Where(p => p.choose).ToList();
            // 将需求的供给数据转换成 预留供给连接对象ReserveLinkSupplyRow
            var supplyList = GetLinkSupplyRow(supplyViewRow);
            // 将 供给的预留连接对象 添加到需求上
            linkSelectRow.SupplyRows.AddRange(supplyList);
            return linkSelectRow;
        }

        /// <summary>
        /// 将需求对应的一组供给转换成满足规范的（标准化）预留预留链接行对象
        /// </summary>
        /// <param name="supplyView">待转换的供给行</param>
        /// <returns>预留供给连接行集合</returns>
        private List<ReserveLinkSupplyRow> GetLinkSupplyRow(IEnumerable<BottomSubEntity> supplyView)
        {
            List<ReserveLinkSupplyRow> list = new List<ReserveLinkSupplyRow>();

            // Produces one link row per input row, in input order. Empty input gives an empty
            // list.
            foreach(var p in supplyView)
            {
                ReserveLinkSupplyRow reserveLinkSupplyRow = new ReserveLinkSupplyRow();
                reserveLinkSupplyRow.SupplyBillInfo.FormID = p.SupplyFormID_Id;
                reserveLinkSupplyRow.SupplyBillInfo.InterID = p.SupplyInterID;
                reserveLinkSupplyRow.SupplyBillInfo.EntryID = p.SupplyEntryId;
                // The supply bill number is trimmed at its last '/', the same way as the demand
                // bill number.
                reserveLinkSupplyRow.SupplyBillInfo.BillNo = GetBillNo(p.SupplyBillNO);
                reserveLinkSupplyRow.SupplyMaterialID = p.SupplyMaterialID_Id;
                reserveLinkSupplyRow.SupplyOrgID = p.SupplyOrgID_Id;
                reserveLinkSupplyRow.SupplyDate = p.SupplyDate;
                reserveLinkSupplyRow.SupplyStockID = p.SupplyStockID_Id;
                reserveLinkSupplyRow.SupplyStockLocID = p.SupplyStockLocID_Id;
                reserveLinkSupplyRow.SupplyBomID = p.SupplyBomID_Id;
                reserveLinkSupplyRow.SupplyLotId = p.SupplyLot_Id;
                reserveLinkSupplyRow.SupplyLot_Text = p.SupplyLot_Text;
                reserveLinkSupplyRow.SupplyMtoNO = p.SupplyMtoNO;
                // The project number is always stored as an empty string rather than taken from
                // the view row.
                reserveLinkSupplyRow.SupplyProjectNO = "";
                reserveLinkSupplyRow.SupplyAuxpropID = p.SupplyAuxproID_Id;
                reserveLinkSupplyRow.BaseSupplyUnitID = p.BaseSupplyUnitID_Id;
                reserveLinkSupplyRow.BaseSupplyQty = p.BaseActSupplyQty;
                // 获取供给的优先级
                reserveLinkSupplyRow.SupplyPriority = dataService.GetSupplyPriority(reserveLinkSupplyRow.SupplyBillInfo.FormID);
                // 预留连结类型
                reserveLinkSupplyRow.LinkType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType.KdByManual;
                // 将一个预留链接行 对象数据供给连接行的集合中
                list.Add(reserveLinkSupplyRow);
            }
            return list;
        }

        /// <summary>
        /// 获取单号
        /// </summary>
        /// <param name="billInfo">格式化后的单号LBR000009/13406</param>
        /// <returns></returns>
        private string GetBillNo(string billInfo)
        {
            // Null, empty or whitespace input returns an empty string.
            string billNo = string.Empty;
            if (string.IsNullOrWhiteSpace(billInfo))
            {
                return billNo;
            }
            billNo = billInfo;
            var index = billInfo.LastIndexOf('/');
            // Cuts at the last '/', so "LBR000009/13406" gives "LBR000009". The test index > 0
            // leaves text without a '/' unchanged, and also text whose only '/' is at position 0,
            // such as "/13406".
            if (index > 0)
            {
                billNo = billInfo.Substring(0, index);
            }
            return billNo;
        }
    }
    #endregion
}
