/*
 * Looks up the ids of approved, not forbidden BOMs for a material master id in a use organization
 * and keeps them in the MFG cache under a key that starts with CacheKeyPrefix.
 * GetApprovedBomIdByOrgId reads the cache first and queries the database only on a miss.
 * ResetBomCache removes entries by key prefix, either all of them or those of the given materials.
 * Both return paths hand out a new list, so a caller that changes its result never alters the
 * cached one.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// Approved BOM versions of a material in a use organization, kept in the MFG cache; the BOM
    /// cache commands of the common service clear it.
    /// </summary>
    public static partial class MFGBomHelperUtil
    {
        /// <summary>
        /// Each key is this text followed by the master id and the organization id, separated by
        /// '|'. The prefix removals in ResetBomCache rely on this layout.
        /// </summary>
        private const string CacheKeyPrefix = "MFG_APPROVEDBOM|";

        /// <summary>Approved, not forbidden BOMs of the material (master id) in the organization, newest first.</summary>
        public static List<long> GetApprovedBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, long auxpropid)
        {
            // Example: master id 100 in organization 5 gives the key MFG_APPROVEDBOM|100|5.
            string key = string.Format("{0}{1}|{2}", CacheKeyPrefix, lMaterialMasterId, lOrgId);
            List<long> bomIds = AppServiceContext.MFGCacheManager.GetData<List<long>>(ctx, key);
            if (bomIds != null)
            {
                // The cached list is copied so the caller cannot reorder or extend the shared
                // instance.
                return new List<long>(bomIds);
            }
            bomIds = new List<long>();
            // The query filters on the material's master id, so it returns BOMs of every material
            // row that shares that master id, with the highest FID first.
            string sql = @"SELECT B.FID FROM T_ENG_BOM B
INNER JOIN T_BD_MATERIAL M ON B.FMATERIALID = M.FMATERIALID
WHERE M.FMASTERID = @FMasterId AND B.FUSEORGID = @FOrgId AND B.FDOCUMENTSTATUS = 'C' AND B.FFORBIDSTATUS = 'A'
ORDER BY B.FID DESC";
            using (var reader = DBUtils.ExecuteReader(ctx, sql, new List<SqlParam>
            {
                new SqlParam("@FMasterId", KDDbType.Int64, lMaterialMasterId),
                new SqlParam("@FOrgId", KDDbType.Int64, lOrgId)
            }))
            {
                while (reader.Read())
                {
                    bomIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            // An empty result is cached too, so a material without an approved BOM is not queried
            // again until the cache is reset.
            AppServiceContext.MFGCacheManager.SetData(ctx, key, bomIds);
            return new List<long>(bomIds);
        }

        /// <summary>
        /// Reduces the auxiliary property object to its Id, using 0 for null, and delegates to the
        /// overload that takes a long.
        /// </summary>
        public static List<long> GetApprovedBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, DynamicObject auxpropData)
        {
            long auxpropid = auxpropData == null ? 0L : Convert.ToInt64(auxpropData["Id"]);
            return GetApprovedBomIdByOrgId(ctx, lMaterialMasterId, lOrgId, auxpropid);
        }

        /// <summary>Drops the cached BOM versions (all when no material ids are given).</summary>
        public static void RefreshDefBomCache(Context ctx, List<long> lstMaterialMasterIds = null, long orgId = -1L)
        {
            ResetBomCache(ctx, lstMaterialMasterIds, orgId);
        }

        public static void ResetBomCache(Context ctx, List<long> lstMaterialMasterIds, long orgId)
        {
            // When no material ids are given, the cached lists of every material and organization
            // are removed.
            if (lstMaterialMasterIds == null || lstMaterialMasterIds.Count == 0)
            {
                AppServiceContext.MFGCacheManager.RemoveByPrefix(ctx, CacheKeyPrefix);
                return;
            }
            foreach (long masterId in lstMaterialMasterIds)
            {
                // A negative orgId removes the material's entries in every organization. The
                // trailing '|' in that prefix keeps master id 10 from also matching master id 100.
                // Otherwise the prefix ends with the organization id.
                AppServiceContext.MFGCacheManager.RemoveByPrefix(ctx, orgId < 0
                    ? string.Format("{0}{1}|", CacheKeyPrefix, masterId)
                    : string.Format("{0}{1}|{2}", CacheKeyPrefix, masterId, orgId));
            }
        }
    }
}
