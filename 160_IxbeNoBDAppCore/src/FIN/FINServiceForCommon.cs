// IxbeNo.BD.App.Core (part 160, new): the finance services for the other applications behind 105's IFINServiceForCommon,
// as 058 and 081 call them. No service table names an implementing class for it and the finance application (121) lies
// below the finance helpers that already do this work (126 CommonServiceHelper), so it stands here, beside the other
// IxbeNo.BD.Contracts services, and hands on to those helpers (105's ServiceFactory maps the contract to this class).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.JSON;
using IxbeNo.BD.Contracts.FIN;
using IxbeNo.Core.FIN;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.BD.App.Core.FIN
{
    public class FINServiceForCommon : IFINServiceForCommon
    {
        public decimal GetExchangeBusRate(Context ctx, long fromCurrencyId, long toCurrencyId, long rateTypeId, DateTime date)
        {
            return CommonServiceHelper.GetExchangeBusRate(ctx, fromCurrencyId, toCurrencyId, rateTypeId, date);
        }

        /// <summary>The rate valid on the period's first day, with the rate type's decimals.</summary>
        public KeyValuePair<decimal, int> GetExchangeBusRateAndDecimal(Context ctx, long fromCurrencyId, long toCurrencyId, long rateTypeId, DateTime beginDate, DateTime endDate)
        {
            return CommonServiceHelper.GetExchangeBusRateAndDecimal(ctx, fromCurrencyId, toCurrencyId, rateTypeId, beginDate, endDate);
        }

        public JSONObject GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long bizOrgId)
        {
            return CommonServiceHelper.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, bizOrgId);
        }

        /// <summary>
        /// The AR/AP contact balance report's data: that report's engine (its bill sources, matching and balance rules) stands
        /// in no part of the tree, so this answers with an error saying so.
        /// </summary>
        public string GetARAPTableNameAfterBuildData(Context ctx, CheckARAPReportCondition condition, string arapType)
        {
            throw new NotSupportedException("The AR/AP balance report engine that builds this data stands in no part of this program.");
        }

        /// <summary>
        /// A new table (its name returned; the caller drops it) with a row per business organisation of the comma-separated
        /// ids that is accounted in the accounting system (the default one when 0): FSETTLEORGID (the organisation),
        /// FLOCALCURRENCYID and FRATETYPEID (its book's currency and rate type, 126's GetDefCurrencyAndExchangeTypeByBizOrgID).
        /// </summary>
        public string GetDefaultRateTypeAndCurrDataBySubOrgIds(Context ctx, string subOrgIds, long acctSystemId = 0L)
        {
            string tableName = "TM_FINCUR_" + Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant();
            DBUtils.Execute(ctx, string.Format("CREATE TABLE {0} (FSETTLEORGID BIGINT NOT NULL DEFAULT 0, FLOCALCURRENCYID BIGINT NOT NULL DEFAULT 0, FRATETYPEID BIGINT NOT NULL DEFAULT 0)", tableName));
            IEnumerable<long> orgIds = (subOrgIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => { long id; return long.TryParse(s.Trim().Trim('\''), out id) ? id : 0L; })
                .Where(id => id > 0).Distinct();
            foreach (long orgId in orgIds)
            {
                JSONObject data = CommonServiceHelper.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, orgId, acctSystemId);
                if (data == null)
                {
                    continue;
                }
                DBUtils.Execute(ctx, string.Format("INSERT INTO {0} (FSETTLEORGID, FLOCALCURRENCYID, FRATETYPEID) VALUES (@OrgId, @CurrencyId, @RateTypeId)", tableName),
                    new List<SqlParam>
                    {
                        new SqlParam("@OrgId", KDDbType.Int64, orgId),
                        new SqlParam("@CurrencyId", KDDbType.Int64, Convert.ToInt64(data["FCyForID"])),
                        new SqlParam("@RateTypeId", KDDbType.Int64, Convert.ToInt64(data["FRateType"]))
                    });
            }
            return tableName;
        }
    }
}
