/*
 * Sorts the conversion logs recorded for the given rows into the lists that later reduction steps
 * read. `Do` first resets five output lists. It then loads the logs for `ConvertRowInfos` and
 * gathers the source and target bill keys from them. From those keys it loads every related
 * reservation link into `ReserveLinkDataInDb` and into a cache built over the same list.
 * `ReductionDataClassify` then routes each log by its convert type and finally deletes all the
 * logs it was given.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using Enu_ReserveLinkConverType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveLinkConverType;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    public class ReductionDataClassifyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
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
        public IEnumerable<OriBillInfo> ConvertRowInfos { get; set; }

        /// <summary>
        /// This is both input and output. It is replaced by the freshly loaded links only when logs
        /// exist; otherwise the incoming value is passed on unchanged.
        /// </summary>
        [OutputProperty, InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        [OutputProperty]
        public List<ReserveLinkConvertLogView> SrcDemandConvert { get; set; }

        [OutputProperty]
        public List<ReserveLinkConvertLogView> SrcDemandToSupplyConvert { get; set; }

        [OutputProperty]
        public List<ReserveLinkConvertLogView> RelativeDemandConvert { get; set; }

        [OutputProperty]
        public List<ReserveLinkConvertLogView> SupplyConvert { get; set; }

        [OutputProperty]
        public List<ReserveLinkConvertLogView> IndependentMoConvert { get; set; }

        [OutputProperty, InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        public override string Name => "ReductionDataClassifyAction";

        public override void Do()
        {
            // With no rows, this returns before the output lists are created, so they keep
            // whatever value they already had.
            if (ListUtils.IsEmpty(this.ConvertRowInfos))
            {
                return;
            }

            // The lists are created before the log lookup, so a run that has rows but no logs
            // still hands empty, non-null lists to later steps.
            SrcDemandConvert = new List<ReserveLinkConvertLogView>();
            RelativeDemandConvert = new List<ReserveLinkConvertLogView>();
            SupplyConvert = new List<ReserveLinkConvertLogView>();
            IndependentMoConvert = new List<ReserveLinkConvertLogView>();
            SrcDemandToSupplyConvert = new List<ReserveLinkConvertLogView>();
            IEnumerable<ReserveLinkConvertLogView> dbConvertLinkLog = DataService.GetLinkConvertLog(this.ConvertRowInfos, 0);
            if (ListUtils.IsEmpty(dbConvertLinkLog))
            {
                return;
            }

            // Source-side and target-side keys go into one lookup, so links touching either end of
            // a conversion are loaded together.
            List<OriBillInfo> allBill = new List<OriBillInfo>();
            //裂变链接
            List<OriBillInfo> advanceBill = dbConvertLinkLog.Select(p => new OriBillInfo(p.SrcFormId, p.SrcInterId, p.srcEntryId)).Distinct().ToList();

            //转换链接
            List<OriBillInfo> convertbills = dbConvertLinkLog.Select(p => new OriBillInfo(p.TargetFormId, p.TargetInterId, p.TargetEntryId)).Distinct().ToList();

            allBill.AddRange(advanceBill.ToList());
            allBill.AddRange(convertbills.ToList());
            ReserveLinkDataInDb = DataService.GetAllRelationLinkView(allBill, this.LinkMetaData.BusinessInfo, false);
            // The cache wraps the same list that classification scans below, so both see identical
            // link data.
            ReserveLinkViewDicCache = new ReserveLinkCacheManage(ReserveLinkDataInDb);
            // This must run after the load, because the `KdOriginalConvert` branch searches
            // `ReserveLinkDataInDb`.
            ReductionDataClassify(dbConvertLinkLog);
        }

        private void ReductionDataClassify(IEnumerable<ReserveLinkConvertLogView> linkConvetlogs)
        {
            // This form list is consulted only in the `KdOriginalConvert` branch.
            List<string> demandFormids = DataService.GetCanReserveDemandBillInConvert();
            foreach (ReserveLinkConvertLogView log in linkConvetlogs)
            {
                // A planned-order log is skipped here, but its ID is still collected and deleted
                // at the end.
                if (StringUtils.EqualsIgnoreCase(log.SrcFormId, "PLN_PLANORDER"))
                {
                    //计划订单不需要提前
                    continue;
                }

                // `ConvertType` is converted to an int and cast to the enum. Any value without a
                // case falls into `default` and is dropped from every list.
                Enu_ReserveLinkConverType converType = (Enu_ReserveLinkConverType)System.Convert.ToInt32(log.ConvertType);
                switch (converType)
                {
                    case Enu_ReserveLinkConverType.KdSupply:
                        //事件参数-供应替换
                        SupplyConvert.Add(log);
                        break;
                    case Enu_ReserveLinkConverType.KdRelativeDemand:
                        //事件参数-关联需求替换
                        RelativeDemandConvert.Add(log);
                        break;
                    case Enu_ReserveLinkConverType.KdIndependDemand:
                        //事件参数-源需求和源需求转供应替换
                        SrcDemandConvert.Add(log);
                        break;
                    case Enu_ReserveLinkConverType.KdOriginalConvert:
                        //事件参数-生产订单替换独立需求
                        if (StringUtils.EqualsIgnoreCase(log.SrcFormId, "PRD_MO"))
                        {
                            // This finds link headers whose demand form is `PLN_RESERVE` and that
                            // have an entry whose stock key equals the log's target key. For
                            // example, a log with target (X, 5, 9) matches an entry with stock
                            // form X, inter 5 and entry 9.
                            IEnumerable<ReserveLinkView> resulte =
                                 ReserveLinkDataInDb.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                                .Where(a => StringUtils.EqualsIgnoreCase(a.p.DemandFormID_Id, "PLN_RESERVE")
                                    && a.c.StockFormId_Id == log.TargetFormId
                                    && a.c.StockInterId == log.TargetInterId
                                    && a.c.StockEntryId == log.TargetEntryId).Select(a => a.p);

                            List<ReserveLinkView> independentReserveLinks = resulte.ToList();
                            if (!ListUtils.IsEmpty(independentReserveLinks))
                            {
                                IndependentMoConvert.Add(log);
                            }
                        }

                        // This check runs whether or not the `PRD_MO` test passed, so one log can
                        // be added both to `IndependentMoConvert` and to
                        // `SrcDemandToSupplyConvert`.
                        if (demandFormids.Contains(log.SrcFormId) && !demandFormids.Contains(log.TargetFormId))
                        {
                            //源需求转供应优先
                            SrcDemandToSupplyConvert.Add(log);
                        }

                        break;
                    default:
                        //还原生成提前
                        break;
                }
            }

            // The IDs come from the whole input, so skipped logs and `default` logs are deleted
            // too, not only the classified ones.
            List<string> dealConvertLogIds = linkConvetlogs.Select(p => p.ID).ToList();
            DataService.DeleteConvertLog(dealConvertLogIds);
        }
    }
}
