// MFGBomHelperUtil members the MRP model (078/079) calls: the default standard BOM and the replace-group numbering of BOM rows.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.App
{
    public static partial class MFGBomHelperUtil
    {
        /// <summary>The newest approved, not forbidden standard BOM (category 1) of the material (master id) in the organisation; 0 when none.</summary>
        public static long GetDefaultStandBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, long auxpropid)
        {
            string sql = @"SELECT B.FID FROM T_ENG_BOM B
INNER JOIN T_BD_MATERIAL M ON B.FMATERIALID = M.FMATERIALID
WHERE M.FMASTERID = @FMasterId AND B.FUSEORGID = @FOrgId AND B.FDOCUMENTSTATUS = 'C' AND B.FFORBIDSTATUS = 'A' AND B.FBOMCATEGORY = '1'
ORDER BY B.FID DESC";
            return DBUtils.ExecuteScalar<long>(ctx, sql, 0L,
                new SqlParam("@FMasterId", KDDbType.Int64, lMaterialMasterId),
                new SqlParam("@FOrgId", KDDbType.Int64, lOrgId));
        }

        /// <summary>The default BOM of the material (master id) in the organisation: its newest approved one; 0 when none.</summary>
        public static long GetDefaultBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId)
        {
            return GetApprovedBomIdByOrgId(ctx, lMaterialMasterId, lOrgId, 0L).FirstOrDefault();
        }

        /// <summary>
        /// Numbers the replace groups (多能抉择组) of BOM child rows 1..n in row order (Seq when the rows have it): rows that share
        /// a replace group keep sharing one number, a row without one (0) gets a group of its own.
        /// </summary>
        public static void SetReplaceGroupValue(Context ctx, IEnumerable<DynamicObject> bomEntries)
        {
            if (bomEntries == null)
            {
                return;
            }
            List<DynamicObject> rows = bomEntries.Where(r => r != null && r.DynamicObjectType.Properties.ContainsKey("ReplaceGroup")).ToList();
            if (rows.Count > 0 && rows[0].DynamicObjectType.Properties.ContainsKey("Seq"))
            {
                rows = rows.OrderBy(r => Convert.ToInt64(r["Seq"])).ToList();
            }
            Dictionary<long, long> numbers = new Dictionary<long, long>();
            long next = 1;
            foreach (DynamicObject row in rows)
            {
                long group = Convert.ToInt64(row["ReplaceGroup"]);
                long number;
                if (group <= 0)
                {
                    number = next++;
                }
                else if (!numbers.TryGetValue(group, out number))
                {
                    number = numbers[group] = next++;
                }
                row["ReplaceGroup"] = number;
            }
        }
    }
}
