/*
 * Creates new reserve link records for converted rows that matched no existing link. Do passes the
 * unmatched rows to CreateReserveLink, which keeps rows whose source bill is a demand form
 * reservable in conversion and groups them by demand bill entry. It loads demand header data for
 * those entries. For each entry with a demand header it builds one link head through
 * SetLinkHeadInfo and fills its supply entries through CreateLinkByDemandQty. The finished heads
 * are appended to ReservelinkData, so that list must be non-null before Do runs.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.PLNStruct;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
    /// <summary>
    /// 没有找到已有关联记录时，判断是否直接创建一条新的关联记录
    /// </summary>
    public class ConvertCreateLinkAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 事件处理
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 数据处理
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 关联表单元数据
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 处理数据层对象
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 当前执行关联转换后的没有匹配到记录的行
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public IEnumerable<ConvertSelectRow> LinkDataHasNone { get; set; }

        /// <summary>
        /// 新增的关联记录
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        [Kingdee.BOS.Core.BusinessPolicyModel.OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// 流程点名称
        /// </summary>
        public override string Name
        {
            // Fixed step name that identifies this unit in the reserve logic flow.
            get { return "CreateReserveLinkAction"; }
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        public override void Do()
        {
            if (ListUtils.IsEmpty(LinkDataHasNone))
            {
                return;
            }
            CreateReserveLink(LinkDataHasNone);
        }

        /// <summary>
        /// 创建新的关联行数据
        /// </summary>
        /// <param name="convertRows">关联行数据</param>
        private void CreateReserveLink(IEnumerable<ConvertSelectRow> convertRows)
        {
            if (ListUtils.IsEmpty(convertRows))
            {
                return;
            }

            DynamicObjectType linkObjType = LinkMetaData.BusinessInfo.GetDynamicObjectType();

            // Form IDs of demand bills that may be reserved during conversion; an empty list means
            // no row qualifies, so nothing is created.
            List<string> canReserveInConvertFormIds = DataService.GetCanReserveDemandBillInConvert();
            if (ListUtils.IsEmpty(canReserveInConvertFormIds))
            {
                return;
            }
            // 需求单据需要来源于可预留单据
            List<ConvertSelectRow> withDematowhatArray = convertRows
                                                        .Where(p => canReserveInConvertFormIds.Contains(p.SrcBillInfo.FormID))
                                                        .ToList();
            if (ListUtils.IsEmpty(withDematowhatArray))
            {
                return;
            }
            //关联创建还是新增原则控制
            string strReserveHeadType = IxbeNo.MFG.App.AppServiceContext.Utils.GetMfgCommonParamByMeta<string>(this.Context, "MFG_COMMONPARAMSET", "RESERVEPARAMSET", "SoOrFoPushReserveType", "1");
            if(strReserveHeadType.IsNullOrEmptyOrWhiteSpace())
            {
                strReserveHeadType = "1";
            }

            // 根据源单关联枚举【查询配置】获取关联查询参数串
            List<OriBillInfo> queryOriBillInfos = withDematowhatArray.Select(p => p.SrcBillInfo).Distinct(new OriBillCompare()).ToList();
            List<QueryBuilderParemeter> queryDemandBillParemeter = this.DataService.GetDemandBillQueryParemeter(queryOriBillInfos);

            // Only sales order and forecast demand bills are queried. The link type comes from the
            // first of all convert rows, cast to ReserveLinkSupplyRow, and is passed as its
            // numeric enum value in text form.
            List<ReserveLinkView> withAllStockArray = DataService.GetDemandBillInfo(queryDemandBillParemeter
                , new List<string>() { "SAL_SALEORDER", "PLN_FORECAST" }
                , ((int)((ReserveLinkSupplyRow)convertRows.FirstOrDefault()).LinkType).ToString(), strReserveHeadType);
            // Grouping by an anonymous type compares the form, inter ID and entry ID by value, so
            // each demand entry yields one group.
            var srcDate = withDematowhatArray.GroupBy(p => new { DemandFormID = p.SrcBillInfo.FormID, DemandInterID = p.SrcBillInfo.InterID, DemandEntryID = p.SrcBillInfo.EntryID });
            // Demand header views are keyed the same way as the row groups, so each group can look
            // up its demand header below.
            Dictionary<BillInfoStruct, IGrouping<BillInfoStruct, ReserveLinkView>> dicDemand
                = withAllStockArray.GroupBy(p => new BillInfoStruct()
                {
                    SrcFormID_Id = p.DemandFormID_Id,
                    SrcInterID = p.DemandInterID,
                    SrcEntryId = p.DemandEntryID
                }).ToDictionary(k => k.Key);

            // Declared once outside the loop and reused as the out target of every lookup.
            IGrouping<BillInfoStruct, ReserveLinkView> demandRows = null;
            foreach (var item in srcDate)
            {
                if (!canReserveInConvertFormIds.Contains(item.Key.DemandFormID))
                {
                    continue;
                }
                //建标预留行
                var varDerivableRows = item.Where(p => !canReserveInConvertFormIds.Contains(p.SupplyBillInfo.FormID) && p.NoDirectReserve == false).ToList();
                if (ListUtils.IsEmpty(varDerivableRows))
                {
                    // A group without such rows is skipped; later groups are still handled.
                    continue;
                }

                // Stays null when the demand entry came back without header data; such a group is
                // then skipped.
                ReserveLinkView linkHeadInfo = null;

                //inter、entryId相等的值给选中行关联数据
                if (dicDemand.TryGetValue(new BillInfoStruct() { SrcFormID_Id = item.Key.DemandFormID, SrcInterID = item.Key.DemandInterID, SrcEntryId = item.Key.DemandEntryID }, out demandRows))
                {
                    linkHeadInfo = demandRows.FirstOrDefault();
                }

                if (linkHeadInfo == null)
                {
                    continue;
                }
                // A demand whose reserve type is "2" gets no new link; later groups are still
                // handled.
                if (linkHeadInfo.ReserveType == "2")
                {
                    continue;
                }
                // The head is a new entity of the link form's type, wrapped in a view so typed
                // properties can be set.
                DynamicObject newLinkHead = new DynamicObject(linkObjType);
                ReserveLinkView newHead = new ReserveLinkView(newLinkHead);
                newHead.FFormId = "PLN_RESERVELINK";
                newHead.DemandFormID_Id = item.Key.DemandFormID;
                newHead.DemandInterID = item.Key.DemandInterID;
                newHead.DemandEntryID = item.Key.DemandEntryID;
                // The reserve build type is the numeric LinkType of the first derivable row in
                // this group.
                string reserveType = ((int)((ReserveLinkSupplyRow)varDerivableRows.FirstOrDefault()).LinkType).ToString();

                // The build type goes into the third parameter and the common parameter value into
                // the fourth.
                SetLinkHeadInfo(newHead, linkHeadInfo, reserveType, strReserveHeadType);

                List<ConvertSelectRow> supplyRows = varDerivableRows;
                CreateLinkByDemandQty(supplyRows, newHead);
                // Only the head's data entity is collected; its supply entries were added to it in
                // the previous step.
                ReservelinkData.Add(newHead.DataEntity);
            }
        }

        /// <summary>
        /// 根据需求单信息设置新关联记录的表头
        /// </summary>
        /// <param name="linkHeadView">新关联记录</param>
        /// <param name="headinfo">需求单信息</param>
        /// <param name="reserveBuildType">预留建立类型</param>
        /// <param name="reserveType">预留类型</param>
        private void SetLinkHeadInfo(ReserveLinkView linkHeadView, ReserveLinkView headinfo, string reserveBuildType, string reserveType = "1")
        {
            // The demand fields are copied first because the source fields at the end read them
            // back from the new head.
            linkHeadView.DemandBillNO = headinfo.DemandBillNO;
            linkHeadView.DemandDate = headinfo.DemandDate;
            linkHeadView.DemandOrgID_Id = headinfo.DemandOrgID_Id;
            linkHeadView.Material_Id = headinfo.Material_Id;           
            // The demand's reserve type is kept only when the build type is "1" and the demand
            // form is a sales order or forecast, compared without case; otherwise it is "3".
            // Example: build type "1" with a SAL_SaleOrder demand of type "1" gives "1", while
            // build type "2" gives "3".
            linkHeadView.ReserveType = reserveBuildType == "1" && (StringUtils.EqualsIgnoreCase(headinfo.DemandFormID_Id, "SAL_SaleOrder") || StringUtils.EqualsIgnoreCase(headinfo.DemandFormID_Id, "PLN_FORECAST")) ? headinfo.ReserveType : 3.ToString();
            linkHeadView.Priority = headinfo.Priority;
            // The new head has no BOM entry and a 1/1 base conversion, so its base quantities
            // equal the demand's.
            linkHeadView.BomEntryId = 0;
            linkHeadView.BaseNumerator = 1;
            linkHeadView.BaseDenominator = 1;
            linkHeadView.BaseDemandUnitId_Id = headinfo.BaseDemandUnitId_Id;
            linkHeadView.BaseDemandQty = headinfo.BaseDemandQty;
            // The source of the link points back to the demand bill itself.
            linkHeadView.SrcFormID_Id = linkHeadView.DemandFormID_Id;
            linkHeadView.SrcInterID = linkHeadView.DemandInterID;
            linkHeadView.SrcEntryID = linkHeadView.DemandEntryID;
            linkHeadView.SrcBillNo = linkHeadView.DemandBillNO;
        }
      
        /// <summary>
        /// 按分录进行建标预留
        /// </summary>
        /// <param name="supplyRows"></param>
        /// <param name="newLink"></param>
        private void CreateLinkByDemandQty(List<ConvertSelectRow> supplyRows, ReserveLinkView newLink)
        {
            // Remaining demand starts at the head's full base demand quantity and falls as supply
            // rows are added.
            decimal needQty = newLink.BaseDemandQty;
            // Entry rows are created with the item type of the head's entry collection, so they
            // can be added to it.
            DynamicObjectType dyEntryType = newLink.EntityList.DynamicObjects.DynamicCollectionItemPropertyType;
            foreach (ConvertSelectRow row in supplyRows)
            {
                DynamicObject dyRow = new DynamicObject(dyEntryType);
                // The row's supply data is copied into the entry first; the quantity cap and the
                // priority are applied after that.
                row.ToReserveLinkSupplyRow(dyRow, true);
                // When this row covers what is left, the entry takes only the remaining quantity
                // and the remaining demand drops to zero. Example: demand 100 with supplies 60, 50
                // and 30 gives entries of 60 and 40, and the row of 30 is never used.
                if (needQty <= row.BaseSupplyQty)
                {
                    dyRow["BaseSupplyQty"] = needQty;
                    dyRow["SupplyPriority"] = this.DataService.GetSupplyPriority(row.SupplyBillInfo.FormID);
                    needQty = 0;
                }
                else
                {
                    // A row that cannot cover the remainder keeps the supply quantity set by
                    // ToReserveLinkSupplyRow and reduces the remainder by it.
                    dyRow["SupplyPriority"] = this.DataService.GetSupplyPriority(row.SupplyBillInfo.FormID);
                    needQty -= row.BaseSupplyQty;
                }
                newLink.EntityList.Add((ReserveLinkView.Entity)dyRow);
                // Stops once the demand is met. If the supplies run out first, the head keeps
                // every row at full quantity and part of the demand stays uncovered. With a zero
                // demand, the first row is added with quantity 0.
                if (needQty <= 0)
                {
                    break;
                }
            }
        }
    }
}
