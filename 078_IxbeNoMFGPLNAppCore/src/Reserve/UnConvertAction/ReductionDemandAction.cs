/*
 * Applies relative-demand replacement logs to reservation links. Each log is joined to the links
 * whose source key equals the log's source-demand key and whose parent key equals the log's target
 * key. Each matched link's parent is then repointed to the log's source bill. When no log matches
 * on the parent key, `UnConvertOtherDemand` retries on the demand key and repoints the demand
 * fields instead. Every changed entity is collected in `ReservelinkData`.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    /// <summary>
    /// 相关需求替换
    /// </summary>
    public class ReductionDemandAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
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
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        [InputProperty]
        public IEnumerable<ReserveLinkConvertLogView> RelativeDemandConvert { get; set; }

        [OutputProperty, InputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// This must be non-null whenever `RelativeDemandConvert` has items, because entities are
        /// added to it directly.
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        public override string Name => "ReductionDemandAction";
        public override void Do()
        {
            if (ListUtils.IsEmpty(RelativeDemandConvert))
            {
                return;
            }

            // This is an inner join on six fields. A log with no matching link yields nothing, and
            // a log matching two links yields two pairs.
            var linkWithLog = RelativeDemandConvert.Join(ReserveLinkDataInDb, p => new 
            {
                 SrcFormId = p.SrcDemandFormId, SrcInterId = p.SrcDemandInterId, SrcEntryId = p.SrcDemandEntryId,
                 StockFormId = p.TargetFormId, StockInterId = p.TargetInterId, StockEntryId = p.TargetEntryId     
            },
            c => new
            {
                SrcFormId = c.SrcFormID_Id, SrcInterId = c.SrcInterID, SrcEntryId = c.SrcEntryID,
                StockFormId = c.ParentFormID_Id, StockInterId = c.ParentInterID, StockEntryId = c.ParentEntryID
            }, (p, c) => new { log = p, link = c}).ToList();
            // The join is evaluated once; this loop and the empty check below read the same
            // results.
            foreach (var x in linkWithLog)
            {
                var link = x.link;
                var log = x.log;
                link.ParentFormID_Id = log.SrcFormId;
                link.ParentInterID = log.SrcInterId;
                link.ParentEntryID = log.srcEntryId;
                link.ParentBillNO = log.SrcBillNo;
                // This skips an entity already in the list, so a link matched by several logs is
                // collected once, even though its fields are overwritten each time.
                if (!ReservelinkData.Contains(((DynamicObjectView)link).DataEntity))
                {
                    ReservelinkData.Add(((DynamicObjectView)link).DataEntity);
                }
            }
            // The fallback runs only when no log matched at all. For example, with three logs of
            // which one matches, the other two are not retried against the demand key.
            if (ListUtils.IsEmpty(linkWithLog))
            {
                UnConvertOtherDemand();
            }
        }

        private void UnConvertOtherDemand()
        {
            // This uses the same log keys as `Do`, but compares the target key with the link's
            // demand key instead of its parent key.
            var linkWithLog = RelativeDemandConvert.Join(ReserveLinkDataInDb, p => new 
            {
                 SrcFormId = p.SrcDemandFormId, SrcInterId = p.SrcDemandInterId, SrcEntryId = p.SrcDemandEntryId,
                 StockFormId = p.TargetFormId, StockInterId = p.TargetInterId, StockEntryId = p.TargetEntryId     
            },
            c => new
            {
                SrcFormId = c.SrcFormID_Id, SrcInterId = c.SrcInterID, SrcEntryId = c.SrcEntryID,
                StockFormId = c.DemandFormID_Id, StockInterId = c.DemandInterID, StockEntryId = c.DemandEntryID
            }, (p, c) => new { log = p, link = c});
            foreach (var x in linkWithLog)
            {
                var link = x.link;
                var log = x.log;
                // The demand fields are overwritten, not the parent fields, so the link's parent
                // stays as it was.
                link.DemandFormID_Id = log.SrcFormId;
                link.DemandInterID = log.SrcInterId;
                link.DemandEntryID = log.srcEntryId;
                link.DemandBillNO = log.SrcBillNo;
                if (!ReservelinkData.Contains(((DynamicObjectView)link).DataEntity))
                {
                    ReservelinkData.Add(((DynamicObjectView)link).DataEntity);
                }
            }
        }
    }
}
