// IxbeNo.FIN.HS.ServiceHelper: the HS helper members that 053 calls whose work is known and stands in this tree: the
// platform's schedules (073), the accounting ranges, the form names of the metadata, the currency digits, the auxiliary properties' values (120).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.HS.Common.Core;

namespace IxbeNo.FIN.HS.ServiceHelper
{
    public static partial class TimelyAccountingServiceHelper
    {
        /// <summary>The platform's schedule (the timely-cost recalculation job) of the id; null when there is none.</summary>
        public static Schedule GetSchedule(Context ctx, string scheduleId)
        {
            if (string.IsNullOrWhiteSpace(scheduleId))
            {
                return null;
            }
            return ScheduleBusinessServiceHelper.GetSchedule(ctx, scheduleId);
        }

        /// <summary>Saves the recalculation job: updates the schedule of that id when it stands, else inserts it.</summary>
        public static void SaveScheduleService(Context ctx, Schedule schedule)
        {
            Schedule saved = GetSchedule(ctx, schedule.ScheduleId);
            if (saved != null && !string.IsNullOrEmpty(saved.ScheduleId))
            {
                ScheduleBusinessServiceHelper.UpdateSchedule(ctx, schedule);
            }
            else
            {
                ScheduleBusinessServiceHelper.InsertSchedule(ctx, schedule);
            }
        }
    }

    public static partial class TimelyAccountingServiceHelper
    {
        /// <summary>Cancels the timely-cost recalculation jobs: each schedule of the ids that stands is deleted; gives how many were.</summary>
        public static int CancelService(Context ctx, List<string> scheduleIds)
        {
            int count = 0;
            foreach (string scheduleId in (scheduleIds ?? new List<string>()).Distinct())
            {
                if (GetSchedule(ctx, scheduleId) != null)
                {
                    ScheduleBusinessServiceHelper.DeleteSchedule(ctx, scheduleId);
                    count++;
                }
            }
            return count;
        }
    }

    public static partial class OutStockAcctgServiceHelper
    {
        /// <summary>
        /// Cancels the sent accounting services of the ids that have not run yet (their T_BAS_SCHEDULEINFO row still limited, as
        /// 053's wizards read it): the schedule and its info rows are deleted; gives how many were cancelled (0: none could be).
        /// </summary>
        public static int CancelService(Context ctx, List<string> scheduleIds)
        {
            int count = 0;
            foreach (string scheduleId in (scheduleIds ?? new List<string>()).Distinct())
            {
                SqlParam[] paras = new SqlParam[]
                {
                    new SqlParam("@ScheduleId", KDDbType.String, scheduleId),
                    new SqlParam("@Status", KDDbType.String, ((int)EnumStatus.limited).ToString())
                };
                DynamicObjectCollection waiting = DBUtils.ExecuteDynamicObject(ctx, "SELECT FID FROM T_BAS_SCHEDULEINFO WHERE FSCHEDULEID = @ScheduleId AND FSTATUS = @Status", null, null, CommandType.Text, paras);
                if (waiting == null || waiting.Count == 0)
                {
                    continue;
                }
                ScheduleBusinessServiceHelper.DeleteSchedule(ctx, scheduleId);
                DBUtils.Execute(ctx, "DELETE FROM T_BAS_SCHEDULEINFO WHERE FSCHEDULEID = @ScheduleId AND FSTATUS = @Status", new List<SqlParam>(paras));
                count++;
            }
            return count;
        }
    }

    /// <summary>The accounting ranges of a costing dimension (HS_ACCTGRANGE, T_HS_ACCTGRANGE: enabled 'A', audited 'C', as 053 reads them).</summary>
    internal static class AcctgRanges
    {
        internal static DynamicObjectCollection Of(Context ctx, long acctSysId, long acctOrgId, long acctPolicyId)
        {
            return DBUtils.ExecuteDynamicObject(ctx, "SELECT FACCTGRANGEID, FDIVIDEDBASIS FROM T_HS_ACCTGRANGE WHERE FACCTGSYSTEMID = @SysId AND FACCTGORGID = @OrgId"
                + " AND FACCTPOLICYID = @PolicyId AND FFORBIDSTATUS = 'A' AND FDOCUMENTSTATUS = 'C' ORDER BY FACCTGRANGEID", null, null, CommandType.Text,
                new SqlParam("@SysId", KDDbType.Int64, acctSysId), new SqlParam("@OrgId", KDDbType.Int64, acctOrgId), new SqlParam("@PolicyId", KDDbType.Int64, acctPolicyId));
        }
    }

    public static partial class HSPublicServiceHelper
    {
        /// <summary>The dividing basis (FDIVIDEDBASIS) of the dimension's first enabled, audited accounting range; -1 when it has none.</summary>
        public static int GetDividBasic(Context ctx, long acctSysId, long acctOrgId, long acctPolicyId)
        {
            DynamicObjectCollection rows = AcctgRanges.Of(ctx, acctSysId, acctOrgId, acctPolicyId);
            return rows == null || rows.Count == 0 ? -1 : Convert.ToInt32(rows[0]["FDIVIDEDBASIS"]);
        }
    }

    public static partial class InitCalculateServiceHelper
    {
        /// <summary>Whether the accounting system + organisation + policy has an enabled, audited accounting range.</summary>
        public static bool HasAcctRangeBydim(Context ctx, long acctSysId, long acctOrgId, long acctPolicyId)
        {
            DynamicObjectCollection rows = AcctgRanges.Of(ctx, acctSysId, acctOrgId, acctPolicyId);
            return rows != null && rows.Count > 0;
        }
    }

    public static partial class InStockEstimateServiceHelper
    {
        /// <summary>
        /// The forms' ids (FBILLFORMID) and names (FName, in the user's language) from the metadata; formIds is the callers'
        /// list of quoted form ids "'A','B'", each passed on as a parameter.
        /// </summary>
        public static DynamicObjectCollection GetBillFormAndNameFromMeta(Context ctx, string formIds)
        {
            List<string> ids = (formIds ?? string.Empty).Split(',').Select(i => i.Trim().Trim('\'')).Where(i => i.Length > 0).Distinct().ToList();
            List<SqlParam> paras = new List<SqlParam> { new SqlParam("@LCID", KDDbType.Int32, ctx.UserLocale.LCID) };
            if (ids.Count == 0)
            {
                ids.Add(string.Empty);
            }
            List<string> names = new List<string>();
            for (int i = 0; i < ids.Count; i++)
            {
                names.Add("@F" + i);
                paras.Add(new SqlParam("@F" + i, KDDbType.String, ids[i]));
            }
            string sql = "SELECT FID AS FBILLFORMID, FNAME AS FName FROM T_META_OBJECTTYPE_L WHERE FLOCALEID = @LCID AND FID IN (" + string.Join(",", names) + ")";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paras.ToArray());
        }
    }

    public static partial class PublicServiceHelper
    {
        /// <summary>The currency's price digits (returned) and amount digits (amountDecimal) from BD_Currency (T_BD_CURRENCY); 0 and 0 when not found.</summary>
        public static int GetCurrencyDecimal(Context ctx, long currencyId, out int amountDecimal)
        {
            amountDecimal = 0;
            DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, "SELECT FPRICEDIGITS, FAMOUNTDIGITS FROM T_BD_CURRENCY WHERE FCURRENCYID = @CurrencyId",
                null, null, CommandType.Text, new SqlParam("@CurrencyId", KDDbType.Int64, currencyId));
            if (rows == null || rows.Count == 0)
            {
                return 0;
            }
            amountDecimal = Convert.ToInt32(rows[0]["FAMOUNTDIGITS"]);
            return Convert.ToInt32(rows[0]["FPRICEDIGITS"]);
        }
    }

    /// <summary>FIN's common services for the platform's events.</summary>
    public static class FINServiceHelperForCommon
    {
        /// <summary>The costing side of upgrading from one organisation to several (the accounting ranges' division): runs on the costing application server; refuses.</summary>
        public static void UpdateAcctgRangeDivideForStartMutiOrg(Context ctx)
        {
            throw AppServer.Missing("FINServiceForCommon.UpdateAcctgRangeDivideForStartMutiOrg");
        }
    }

    public static partial class PruchaseExpenseServiceHelper
    {
        /// <summary>Cancels the contract-completion cost allocations of the result rows: runs on the costing application server; refuses. Called by 053 ExpenseAllocation/ContractCompResultList.cs:70.</summary>
        public static IOperationResult UnAllocationContractCompCostAmount(Context ctx, List<long> ids)
        {
            throw AppServer.Missing("PruchaseExpenseService.UnAllocationContractCompCostAmount");
        }
    }

}

namespace IxbeNo.FIN.ServiceHelper
{
    using IxbeNo.BD.ServiceHelper;

    public static partial class AuxPropCacheServiceHelper
    {
        /// <summary>
        /// The values of the auxiliary properties (flex items, T_BD_FLEXSITEMDETAILV through 120) by their id; each row is read by
        /// the callers' field names (its columns). Ids without a row are left out.
        /// </summary>
        public static Dictionary<long, DynamicObject> GetAuxPropDetailValue(Context ctx, List<long> auxPropIds, List<string> fieldNames)
        {
            Dictionary<long, DynamicObject> result = new Dictionary<long, DynamicObject>();
            if (auxPropIds == null || auxPropIds.Count == 0)
            {
                return result;
            }
            foreach (DynamicObject row in BDFlexServiceHelper.GetFlexsItemDetail(ctx, auxPropIds.Distinct().ToList()))
            {
                result[Convert.ToInt64(row["FID"])] = row;
            }
            return result;
        }
    }
}
