// Part 121: IxbeNo.FIN.App.Core.CommonFunction.GetAllMatchCalDimesion, moved down from 126's
// IxbeNo.FIN.ServiceHelper.CommonServiceHelper (its body as it stood there) so that 051's cost reports, which call it
// here, and 126 (which now may call it) share one copy.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.App.Core
{
    public static partial class CommonFunction
    {
        /// <summary>
        /// Every dimension (system, accounting org, policy) of the sub-system the user may reach, with its start/current
        /// period and status read from the sub-system profile. A form and permission items narrow it to the permitted
        /// accounting orgs.
        /// </summary>
        public static List<CalDimension> GetAllMatchCalDimesion(Context ctx, string category, string formId = null, List<string> permissionItemIds = null)
        {
            // Builds the calculation dimensions of a sub-system: one for every accounting-system,
            // main-organisation and accounting-policy row of the organisation accounting-system
            // tables, optionally narrowed to the organisations the user holds a permission on,
            // then filled with start and current periods from the system profile of the given
            // category. ProfileValues groups profile rows under the same "system|org|policy" key
            // that the main loop builds, and ProfileInt reads one number from such a group. The
            // dimension table is read once and the same rows are handed to every CalDimension.
            DynamicObjectCollection dimensionRows = Rows(ctx, "SELECT FDIMENSIONID, FACCTSYSTEMID, FFINORGID, FACCTPOLICYID FROM T_HS_CALDIMENSIONS");
            DynamicObjectCollection rows = Rows(ctx, @"SELECT T1.FACCTSYSTEMID, T1.FMAINORGID, PL.FACCTPOLICYID, PL.FCURRENCYID, TS.FISDEFAULT
  FROM T_ORG_ACCTSYSENTRY T1
  INNER JOIN T_ORG_ACCOUNTSYSTEM TS ON T1.FACCTSYSTEMID = TS.FACCTSYSTEMID
  INNER JOIN T_ORG_ACCTSYSENTRYPOLICY EP ON EP.FENTRYID = T1.FENTRYID
  INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTPOLICYID = EP.FACCTPOLICYID
 ORDER BY T1.FACCTSYSTEMID, T1.FMAINORGID, PL.FACCTPOLICYID");
            HashSet<long> permitted = null;
            // Narrowing happens only when a form id and at least one permission item are both
            // given; otherwise permitted stays null and every organisation is kept. The
            // organisations of all items are unioned, so an org allowed by any one item passes,
            // and a null answer adds none.
            if (!string.IsNullOrWhiteSpace(formId) && permissionItemIds != null && permissionItemIds.Count > 0)
            {
                permitted = new HashSet<long>();
                foreach (string item in permissionItemIds)
                {
                    permitted.UnionWith(PermissionServiceHelper.GetPermissionOrg(ctx, new BusinessObject { Id = formId }, item) ?? new List<long>());
                }
            }
            Dictionary<string, Dictionary<string, string>> profiles = ProfileValues(ctx, category);
            List<CalDimension> result = new List<CalDimension>();
            foreach (DynamicObject row in rows)
            {
                long orgId = Convert.ToInt64(row["FMAINORGID"]);
                if (permitted != null && !permitted.Contains(orgId))
                {
                    continue;
                }
                // One dimension per joined row, so an organisation with two policies yields two
                // dimensions, in the ORDER BY order.
                CalDimension dim = new CalDimension(dimensionRows)
                {
                    AcctSystemId = Convert.ToInt64(row["FACCTSYSTEMID"]),
                    AcctOrgId = orgId,
                    AcctPolicyId = Convert.ToInt64(row["FACCTPOLICYID"]),
                    CurrencyId = Convert.ToInt64(row["FCURRENCYID"]),
                    IsDefSys = Convert.ToString(row["FISDEFAULT"]) == "1"
                };
                Dictionary<string, string> values;
                // The key for system 1, org 100045 and policy 2 is "1|100045|2", built the same
                // way as in ProfileValues; without a matching group the period fields keep the
                // values CalDimension starts with.
                if (profiles.TryGetValue(dim.AcctSystemId + "|" + dim.AcctOrgId + "|" + dim.AcctPolicyId, out values))
                {
                    dim.StartYear = ProfileInt(values, "StartYear");
                    dim.StartPeriod = ProfileInt(values, "StartPeriod");
                    dim.CurYear = ProfileInt(values, "CurrentYear");
                    dim.CurPeriod = ProfileInt(values, "CurrentPeriod");
                    // A missing or unparseable StartYear reads as 0, so the dimension counts as
                    // not started.
                    dim.IsStarted = dim.StartYear > 0;
                    dim.IsEndInit = ProfileInt(values, "IsEndInitial") == 1;
                }
                result.Add(dim);
            }
            return result;
        }

        private static int ProfileInt(Dictionary<string, string> values, string key)
        {
            string value;
            int number;
            // A missing key or a value that does not parse as int gives 0.
            return values.TryGetValue(key, out value) && int.TryParse(value, out number) ? number : 0;
        }

        private static Dictionary<string, Dictionary<string, string>> ProfileValues(Context ctx, string category)
        {
            Dictionary<string, Dictionary<string, string>> result = new Dictionary<string, Dictionary<string, string>>();
            // Within one group a repeated profile key keeps the last row read, and key names match
            // case-insensitively.
            foreach (DynamicObject row in Rows(ctx, "SELECT FACCTSYSTEMID, FORGID, FACCTPOLICYID, FKEY, FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = @Category",
                new SqlParam("@Category", KDDbType.String, category)))
            {
                string key = Convert.ToInt64(row["FACCTSYSTEMID"]) + "|" + Convert.ToInt64(row["FORGID"]) + "|" + Convert.ToInt64(row["FACCTPOLICYID"]);
                Dictionary<string, string> values;
                if (!result.TryGetValue(key, out values))
                {
                    values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    result.Add(key, values);
                }
                values[Convert.ToString(row["FKEY"])] = Convert.ToString(row["FVALUE"]);
            }
            return result;
        }
    }
}
