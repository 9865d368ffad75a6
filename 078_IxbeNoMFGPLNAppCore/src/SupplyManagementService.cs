/*
 * Maintains which supply record each material's plan row points to, and answers two questions
 * about that link. SetMaterialSupply writes one supply id onto the plan rows of many materials at
 * once. GetMaterialBySupply reads back the materials linked to one supply id.
 * GetNotExistSupplyMaterial finds which of a demand organization's materials are not yet held by
 * every given supply organization. Each method passes its id list as a table parameter split by
 * fn_StrSplit, and returns early on empty or non-positive input without a query.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;


namespace IxbeNo.MFG.PLN.App.Core
{
	public class SupplyManagementService : ISupplyManagementService
    {
        /// <summary>
        /// 设为产需方
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mtrlIds"></param>
        /// <param name="supplyManageId"></param>
        public void SetMaterialSupply(Context ctx, List<long> mtrlIds, long supplyManageId)
        {
            // An empty id list returns here, before any cache or database work is done.
            if (ListUtils.IsEmpty(mtrlIds))
            {
                return;
            }
            // The supply id is a long and is formatted straight into the text, while the material
            // ids go in through @FID. EXISTS matches each T_BD_MATERIALPLAN row whose FMATERIALID
            // is in that list, so a material that has no plan row is skipped, not inserted.
            string sql = string.Format("UPDATE T_BD_MATERIALPLAN SET FSUPPLYSOURCEID = {0} WHERE exists "+ "(select top 1 1 from table(fn_StrSplit(@FID, ',', 1)) t where\t t.FID=T_BD_MATERIALPLAN.FMATERIALID)", supplyManageId);
            var metadata = AppServiceContext.MetadataService.Load(ctx, "BD_MATERIAL", true) as FormMetadata;
            // Cached BD_MATERIAL objects for the same ids are cleared before the UPDATE runs,
            // because the plan table is then written directly with SQL and not through that object
            // type.
            MFGDataManagerUtil.ClearCache(ctx, metadata.BusinessInfo.GetDynamicObjectType(), mtrlIds.Cast<object>());
            // Duplicate ids are removed before binding. Every matched plan row gets the same
            // FSUPPLYSOURCEID, overwriting whatever value it held before.
            AppServiceContext.DBService.Execute(ctx, sql, new List<SqlParam>
            {
                new SqlParam("@FID",KDDbType.udt_inttable, mtrlIds.Distinct().ToArray())
            });
        }

        /// <summary>
        /// 获取不存在供应方物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialIds"></param>
        /// <param name="demandOrgId"></param>
        /// <param name="supplyOrgIds"></param>
        /// <returns></returns>
        public List<long> GetNotExistSupplyMaterial(Context ctx, List<long> materialIds, long demandOrgId, List<long> supplyOrgIds)
        {
            var result = new List<long>();
            // When either list is empty nothing is queried, and the result is an empty list rather
            // than all materials.
            if (ListUtils.IsEmpty(materialIds) || ListUtils.IsEmpty(supplyOrgIds))
            {
                return result;
            }
            var sb = new StringBuilder();
            // First pass: keep only the given ids whose row belongs to demandOrgId, and map each
            // one to its FMASTERID. Ids owned by other organizations drop out here and are never
            // returned.
            sb.AppendLine("select FMATERIALID,FMASTERID from T_BD_MATERIAL A INNER JOIN table(fn_StrSplit(@FID, ',', 1)) T ON A.FMATERIALID=T.FID where  FUSEORGID=@useOrgId");
            var sps = new List<SqlParam>();
            sps.Add(new SqlParam("@FID", KDDbType.udt_inttable, materialIds.Distinct().ToArray()));
            sps.Add(new SqlParam("@useOrgId", DbType.Int64, demandOrgId));
            //供方物料内码 主物料内码
            var mtrIDDic = new Dictionary<long, long>();
            using (var rs = AppServiceContext.DBService.ExecuteReader(ctx, sb.ToString(), sps))
            {
                while (rs.Read())
                {
                    mtrIDDic[Convert.ToInt64(rs[0])] = Convert.ToInt64(rs[1]);
                }
            }
            sb.Clear();
            // Second pass: list each organization holding a copy of those masters whose
            // FDOCUMENTSTATUS is 'C' and FFORBIDSTATUS is 'A'. Copies in any other state do not
            // count as existing.
            sb.AppendLine("select FMASTERID,FUSEORGID from T_BD_MATERIAL A INNER JOIN table(fn_StrSplit(@FID, ',', 1)) T ON A.FMASTERID=T.FID WHERE A.FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ");
            sps.Clear();
            sps.Add(new SqlParam("@FID", KDDbType.udt_inttable, mtrIDDic.Values.Distinct().ToArray()));
            using (var rs = AppServiceContext.DBService.ExecuteReader(ctx, sb.ToString(), sps))
            {
                // Groups the second pass's rows by master id into the list of organizations using
                // that master.
                var materialUserOrgDic = new Dictionary<long, List<long>>();
                while (rs.Read())
                {
                    var mtrID = Convert.ToInt64(rs[0]);
                    var orgId = Convert.ToInt64(rs[1]);
                    var orgIdList = new List<long>();
                    if (materialUserOrgDic.TryGetValue(mtrID, out orgIdList))
                    {
                        orgIdList.Add(orgId);
                    }
                    else
                    {
                        orgIdList = new List<long>();
                        orgIdList.Add(orgId);
                        materialUserOrgDic[mtrID] = orgIdList;
                    }
                }
                // A material is returned when its master has no qualifying copies at all, or when
                // at least one requested supply org is missing from its list. Example:
                // supplyOrgIds {101, 102} against organizations {101, 103} leave {102}, so the
                // material is added; organizations {101, 102} leave nothing, so it is not.
                foreach (var item in mtrIDDic)//遍历使用组织物料
                {
                    //供方物料内码 ，主物料内码
                    var orgList = new List<long>();
                    //该物料已有供应方
                    if (materialUserOrgDic.TryGetValue(item.Value, out orgList))
                    {
                        //组织差集
                        var empts = supplyOrgIds.Except(orgList).ToList();
                        if (!ListUtils.IsEmpty(empts))
                        {
                            result.Add(item.Key);
                        }
                    }
                    else
                    {
                        result.Add(item.Key);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 获取供方存在物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyManageId"></param>
        /// <returns></returns>
        public List<long> GetMaterialBySupply(Context ctx, long supplyManageId)
        {
            var result = new List<long>();
            // An id of zero or below returns an empty list without running a query.
            if (supplyManageId <= 0)
            {
                return result;
            }
            var sql = "";
            // A material appears once for each plan row that matches, in the order the database
            // returns the rows.
            sql = "select FMATERIALID from t_bd_materialplan where FSupplySourceId = @supplyManageId";
            var para = new SqlParam("@supplyManageId", KDDbType.Int64, supplyManageId);
            using (var rs = AppServiceContext.DBService.ExecuteReader(ctx, sql, new List<SqlParam> { para }))
            {
                while (rs.Read())
                {
                    result.Add(Convert.ToInt64(rs[0]));
                }
            }

            return result;
        }
	}
}
