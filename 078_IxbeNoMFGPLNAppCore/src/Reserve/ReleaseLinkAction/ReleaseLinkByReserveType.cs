/*
 * Loads existing reserve-link rows for a release and turns them into either demand-side or
 * supply-side release lists, depending on the reserve type being released. A pre-reservation reads
 * the cached link views with no filter, using only source and reserve-bill fields, and maps each
 * row to a source-demand key. Other types add supply fields, filter the views by reserve type and
 * flatten each link's supply entries into rows. The links are then reloaded through the data
 * service by the source demands of those rows. The input properties must be set before Do runs,
 * and the outputs are read after it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Collections.Generic;
using System.Linq;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    /// <summary>
    /// 根据预留类型构造调入数据
    /// </summary>
    public class ReleaseLinkByReserveType : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        #region In
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        [InputProperty]
        public ReserveDataService DataService { get; set; }

        [InputProperty]
        public PLN_ReserveModel.Enu_ReserveType ReleaseReserveType { get; set; }
        #endregion
        #region Out
        [OutputProperty]
        public List<OriBillInfo> ReleaseBySrcDemand { get; set; }

        [OutputProperty]
        public List<SupplyRowInfo> ReleaseBySupply { get; set; }

        [OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        [InputProperty, OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        [OutputProperty, InputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        #endregion
        public override string Name => "ReleaseLinkByReserveType";

        public override void Do()
        {
            BusinessInfo businessInfo;
            // Field keys used to cut the link metadata down to a sub business info, so the view
            // loads only these columns. The supply branch extends the same list.
            var returnFiledKeys = new List<string>();
            // Both outputs start empty, so the list for the branch not taken is an empty list
            // rather than null.
            ReleaseBySrcDemand = new List<OriBillInfo>();
            ReleaseBySupply = new List<SupplyRowInfo>();
            returnFiledKeys.Add("FSRCFORMID");
            returnFiledKeys.Add("FSRCINTERID");
            returnFiledKeys.Add("FSRCENTRYID");
            returnFiledKeys.Add("FSRCBILLNO");
            returnFiledKeys.Add("FRESERVEBILLINTERID");
            returnFiledKeys.Add("FRESERVEBILLIENTRYID");
            returnFiledKeys.Add("FRESERVEBILLNO");
            if (ReleaseReserveType == PLN_ReserveModel.Enu_ReserveType.PreReserve)
            {
                businessInfo = LinkMetaData.BusinessInfo.GetSubBusinessInfo(returnFiledKeys);
                ReserveLinkDataInDb = AppServiceContext.ViewService.LoadFromCache(Context, businessInfo.GetDynamicObjectType(), new QueryBuilderParemeter() { BusinessInfo = businessInfo }).Cast<ReserveLinkView>().ToList();

                ReleaseBySrcDemand = (from p in ReserveLinkDataInDb
                                      select new OriBillInfo(
                                          p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID
                                          )).ToList();
                // Returning here leaves ReleaseBySupply empty and skips the data-service reload
                // used by other reserve types.
                return;
            }
            // Supply columns and base quantity are needed only to build SupplyRowInfo rows below.
            returnFiledKeys.Add("FSUPPLYFORMID");
            returnFiledKeys.Add("FSUPPLYINTERID");
            returnFiledKeys.Add("FSUPPLYENTRYID");
            returnFiledKeys.Add("FSUPPLYBILLNO");
            returnFiledKeys.Add("FBASESUPPLYQTY");
            businessInfo = LinkMetaData.BusinessInfo.GetSubBusinessInfo(returnFiledKeys);

            var linkInfo = AppServiceContext.ViewService.LoadFromCache(Context, businessInfo.GetDynamicObjectType(),
                new QueryBuilderParemeter()
                {
                    BusinessInfo = businessInfo,
                    FilterClauseWihtKey = string.Format(" {0} ='{1}' ", "FRESERVETYPE", (int)ReleaseReserveType)
                }).Cast<ReserveLinkView>().ToList();


                // Flattens link to supply entry: a link with three supply entries yields three
                // rows, each repeating that link's source demand and demand keys. A link with no
                // entries yields no rows.
                ReleaseBySupply = (from p in linkInfo
                                    from c in p.EntityList
                                    select new SupplyRowInfo
                                    {
                                        SrcDemandInfo = new OriBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID),
                                        DemandInfo = new OriBillInfo(p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID),
                                        SupplyInfo = new OriBillInfo(c.SupplyFormID_Id, c.SupplyInterID, c.SupplyEntryID),
                                        BaseQty = c.BaseSupplyQty
                                    }).ToList();

            // This list can hold the same source demand more than once when one link has several
            // supply entries.
            var returnList = ReleaseBySupply.Select(p => p.SrcDemandInfo).ToList();
            // In this branch ReserveLinkDataInDb comes from the data service, keyed by source
            // demand and loaded with the wider field set, not from the filtered cache query above.
            ReserveLinkDataInDb = DataService.GetReserveLinkByType(returnList, businessInfo, PLN_ReserveModel.Enu_ReserveQueryType.ReservedLinkViewData).Cast<ReserveLinkView>().ToList();

        }
    }
}
