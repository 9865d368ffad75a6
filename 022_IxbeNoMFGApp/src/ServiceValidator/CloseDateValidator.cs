/*
 * Rejects bills dated on or before the cost closing date of their organisation. Validate reads
 * each entity's organisation id and fetches the last closing date for each organisation from the
 * finance service. For each bill it compares the date field named by CheckDateOrmKey with the
 * closing dates of its organisations. It reports the latest closing date that blocks the bill.
 * CheckDateOrmKey and PrdOrgIdOrmKey must both be set, or nothing is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    ///     关账业务校验器
    /// </summary>
    public class CloseDateValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// 校验日期
        /// </summary>
        public string CheckDateOrmKey { get; set; }

        /// <summary>
        ///     Orm主键名
        /// </summary>
        public string PrdOrgIdOrmKey { get; set; }

        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            base.Validate(dataEntities, validateContext, ctx);
            if (dataEntities == null || string.IsNullOrWhiteSpace(CheckDateOrmKey) ||
                string.IsNullOrWhiteSpace(PrdOrgIdOrmKey))
            {
                return;
            }
            // Appending "_Id" makes the reads below fetch the organisation's id value from each
            // entity.
            PrdOrgIdOrmKey += "_Id";
            var checkDate = KDTimeZone.MinSystemDateTime;
            var lstPrdOrgId =
                dataEntities.Select(w => w.DataEntity.GetDynamicObjectItemValue(PrdOrgIdOrmKey, 0L)).ToList();
            // Map from organisation id to its last closing date; an empty map leaves nothing to
            // compare.
            var orgHSCloseDates = AppServiceContext.FINService.GetHSLastClosedDate(ctx, lstPrdOrgId);
            if (ListUtils.IsEmpty(lstPrdOrgId) || ListUtils.IsEmpty(orgHSCloseDates))
            {
                return;
            }
            // Grouping by DataEntityIndex gives each bill at most one error.
            var groupDatas = dataEntities.GroupBy(o => o.DataEntityIndex);
            // 现在关账校验只会传过来进行某一类接口，暂时不用处理校验域
            foreach (var item in groupDatas)
            {
                var FFormId = item.First().DataEntity["FFormId"].ToString();

                // For SFC_OperationTransfer bills, a nonzero inspection, defect process or MRB
                // review entry id skips the closing date check for that bill.
                if (string.Compare(FFormId, "SFC_OperationTransfer", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    var InspectEntryId = Convert.ToInt64(item.First().DataEntity["InspectEntryId"]);
                    var DefectProcessEntryId = Convert.ToInt64(item.First().DataEntity["DefectProcessEntryId"]);
                    var MRBReviewEntryId = Convert.ToInt64(item.First().DataEntity["MRBReviewEntryId"]);
                    if (InspectEntryId != 0 || DefectProcessEntryId != 0 || MRBReviewEntryId != 0)
                    {
                        continue;
                    }
                }
                // The date comes from the first entity of the group and is used for all of the
                // bill's organisation ids.
                checkDate = item.First().DataEntity.GetDynamicObjectItemValue(CheckDateOrmKey, default(DateTime));
                var lstClosePrdOrgId = item.Select(w => w.DataEntity.GetDynamicObjectItemValue(PrdOrgIdOrmKey, 0L))
                    .ToList();
                var errorPrdOrgIds = ValidateCloseDates(orgHSCloseDates, checkDate, lstClosePrdOrgId);
                if (ListUtils.IsEmpty(errorPrdOrgIds))
                {
                    continue;
                }
                // The message shows the latest closing date among the blocking organisations.
                vContext.AddError(item.First().DataEntity, item.Key,
                    String.Format(
                        ResManager.LoadKDString("{0}{1}单据日期小于成本关账日期{2}，{3}{4}不成功！", "015064000003222",
                            SubSystemType.PLN), BillName, item.First().BillNo,
                        errorPrdOrgIds.Max(w => w.Value).ToShortDateString(), BillName, OperationName));

            }
        }

        /// <summary>
        /// Keeps the organisations whose closing date is on or after checkDate and returns their
        /// map entries; e.g. a bill dated on the closing day itself fails because the test is
        /// &lt;=, while one dated the next day passes. Ids with no closing date fall back to the
        /// minimum system date, but they are not in the map, so they never appear in the result.
        /// </summary>
        private IEnumerable<KeyValuePair<long, DateTime>> ValidateCloseDates(Dictionary<long, DateTime> orgHSCloseDates, DateTime checkDate, List<long> lstPrdOrgId)
        {
            var errorLstOwnerId = lstPrdOrgId.Where(w =>
            {
                var result = orgHSCloseDates.ContainsKey(w) ? orgHSCloseDates[w] : KDTimeZone.MinSystemDateTime;
                return checkDate <= result;
            });
            return orgHSCloseDates.Where(w => errorLstOwnerId.Contains(w.Key));
        }
    }
}
