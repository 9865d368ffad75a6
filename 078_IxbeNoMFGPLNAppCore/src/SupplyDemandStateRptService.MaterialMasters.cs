/*
 * Resolves which materials take part in an MRP-based supply and demand query and returns a map
 * from material id to master id. Two overloads select the starting materials, one by a begin/end
 * number range and one by an explicit list of numbers. Each limits them to materials with document
 * status 'C' and forbid status 'A', used in the given orgs and ERP classes, optionally narrowed by
 * planner or buyer joins. When expansion is requested, the starting materials go through
 * BuildSourceRow and a forward BOM expansion. Every resulting component is then mapped, through
 * its master id, to the material records used in the requested orgs, and those are added to the
 * result.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 供需状态查询服务类
    /// </summary>
    public partial class SupplyDemandStateRptService : ISupplyDemandStateRptService
    {
        /// <summary>
        /// 获取参与MRP运算物料信息(Key:物料内码，Value:物料主表内码)
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="beginMaterialNumber">物料编码范围（起）</param>
        /// <param name="endMaterialNumber">物料编码范围（止）</param>
        /// <param name="isExpandMaterial">是否展开BOM</param>
        /// <returns>物料信息</returns>
        public Dictionary<long, long> GetMtrlMasts(Context ctx, List<long> orgIds, string beginMaterialNumber, string endMaterialNumber
            , List<string> erpClsID, bool isExpandMaterial, long planerId, long buyerId)
        {
            // Every early exit returns this empty dictionary, so callers get an empty map rather
            // than null.
            Dictionary<long, long> rtn = new Dictionary<long, long>();
            if (ListUtils.IsEmpty(orgIds) || ListUtils.IsEmpty(erpClsID))
            {
                return rtn;
            }

            // With neither bound set, nothing would fill the WHERE placeholder in the query below,
            // so the method stops here.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(beginMaterialNumber) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(endMaterialNumber))
            {
                return rtn;
            }

            string strMaterialWhere = string.Empty;
            string strPlanerWhere = string.Empty;
            string strBuyerWhere = string.Empty;
            List<SqlParam> sqlParams = new List<SqlParam>();

            //计划员 存在
            if (planerId > 0)
            {
                // The planner filter is an inner join rather than a WHERE term, so materials
                // without a plan row for this planner drop out; the fragment fills placeholder
                // {0}.
                strPlanerWhere = " INNER JOIN T_BD_MATERIALPLAN MP ON M.FMATERIALID=MP.FMATERIALID AND MP.FPLANERID=@FPLANERID ";
                sqlParams.Add(new SqlParam("@FPLANERID", KDDbType.Int64, planerId));
            }

            //采购员 存在
            if (buyerId > 0)
            {
                // The buyer filter works the same way through the purchase table and fills
                // placeholder {1}.
                strBuyerWhere = " INNER JOIN T_BD_MATERIALPURCHASE MPU ON M.FMATERIALID=MPU.FMATERIALID AND MPU.FPURCHASERID=@FBUYERID ";
                sqlParams.Add(new SqlParam("@FBUYERID", KDDbType.Int64, buyerId));
            }
            
            // Org ids and ERP class ids are deduplicated and sent as arrays, which fn_StrSplit
            // turns into join tables in SQL.
            sqlParams.Add(new SqlParam("@FORGID", KDDbType.Int64_3, orgIds.Distinct().ToArray()));
            sqlParams.Add(new SqlParam("@FERPCLSID", KDDbType.String_2, erpClsID.Distinct().ToArray()));

            //物料编码范围（起） 存在
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(beginMaterialNumber) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(endMaterialNumber))
            {
                // The bounds compare FNUMBER as text, so with "1" to "2" a number such as "10"
                // falls inside the range.
                strMaterialWhere = " M.FNUMBER >=@BEGINNUMBER AND M.FNUMBER <=@ENDNUMBER ";
                sqlParams.Add(new SqlParam("@BEGINNUMBER", KDDbType.String, beginMaterialNumber));
                sqlParams.Add(new SqlParam("@ENDNUMBER", KDDbType.String, endMaterialNumber));
            }
            //仅输入起始物料编码范围
            else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(beginMaterialNumber) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(endMaterialNumber))
            {
                // With only a start bound, every number at or after it matches.
                strMaterialWhere = " M.FNUMBER >=@BEGINNUMBER ";
                sqlParams.Add(new SqlParam("@BEGINNUMBER", KDDbType.String, beginMaterialNumber));
            }
            //仅输入结束物料编码范围
            else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(beginMaterialNumber) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(endMaterialNumber))
            {
                // With only an end bound, every number at or before it matches.
                strMaterialWhere = " M.FNUMBER <=@ENDNUMBER ";
                sqlParams.Add(new SqlParam("@ENDNUMBER", KDDbType.String, endMaterialNumber));
            }

            // Placeholders {0} and {1} insert the optional joins before the org and class joins,
            // and {2} is the number condition after WHERE.
            string sSql = string.Format(
                   @" SELECT DISTINCT M.FMATERIALID,M.FUSEORGID, M.FMasterId FROM T_BD_MATERIAL M INNER JOIN T_BD_MATERIALBASE MB
               ON M.FMATERIALID=MB.FMATERIALID AND M.FDOCUMENTSTATUS='C' AND M.FFORBIDSTATUS='A'
               {0} {1}
               INNER JOIN TABLE(fn_StrSplit(@FORGID, ',',1)) TT1 ON M.FUSEORGID=TT1.FID
               INNER JOIN TABLE(fn_StrSplit(@FERPCLSID, ',',2)) TT2 ON MB.FERPCLSID=TT2.FID 
               WHERE {2} ", strPlanerWhere, strBuyerWhere, strMaterialWhere);

            //物料组织内码&组织内码
            List<Tuple<long, long, long>> mtrlOrg = new List<Tuple<long, long, long>>();
            // Each row gives material id, use org and master id; they are stored as (material,
            // master, org) tuples, the order BuildSourceRow receives.
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, sSql, sqlParams))
            {
                while (reader.Read())
                {
                    #region 数据赋值
                    long mtrlID = Convert.ToInt64(reader[0]);
                    long FMasterID = Convert.ToInt64(reader[2]);

                    Tuple<long, long, long> t = new Tuple<long, long, long>(mtrlID, FMasterID,Convert.ToInt64(reader[1]));
                    mtrlOrg.Add(t);

                    // Only the first master id for a material id is kept; Dictionary.Add would
                    // throw on a repeated key.
                    if (!rtn.Keys.Contains(mtrlID))
                    {
                        rtn.Add(mtrlID, FMasterID);
                    }
                    #endregion
                }
            }

            if (isExpandMaterial)
            {
                #region 展开BOM

                #region 组织源数据行
                // BuildSourceRow turns the tuples into rows for the expansion service. If none are
                // built, the starting materials already in rtn are returned without expansion.
                List<DynamicObject> lstRow = BuildSourceRow(ctx, mtrlOrg);

                if (ListUtils.IsEmpty(lstRow))
                {
                    return rtn;
                }
                #endregion

                #region BOM展开参数设置& 执行展开
                // The option comes from BuildExpandOptionForMaterial and drives a forward
                // expansion from each source row down to its components.
                MemBomExpandOption option = BuildExpandOptionForMaterial();
                BomExpandView bomExpView = (BomExpandView)AppServiceContext.GetService<IBomExpandMegaldeRo>().ExpandBomSimpleForward(ctx, lstRow, option);
                #endregion

                // The distinct material ids in the expansion result feed the next query.
                long[] mtrlIDs = bomExpView.BomExpandResultList
                        .Select(s => s.MaterialId_Id).Distinct().ToArray();

                #region 获取下阶物料
                // The join on FMASTERID maps each component to every material record sharing its
                // master in the requested orgs. The status, ERP class, planner and buyer filters
                // are not applied here.
                sSql = @"SELECT DISTINCT M2.FMATERIALID, M2.FMasterId FROM T_BD_MATERIAL M1 
                                INNER JOIN T_BD_MATERIAL M2 ON M1.FMASTERID=M2.FMASTERID
                                INNER JOIN TABLE(fn_StrSplit(@FMATERIALID, ',',1)) TT1 ON M1.FMATERIALID=TT1.FID
                                INNER JOIN TABLE(fn_StrSplit(@FORGID, ',',1)) TT2 ON M2.FUSEORGID=TT2.FID ";

                // A fresh parameter list is built, because the first query's parameters do not
                // belong to this statement.
                sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@FMATERIALID", KDDbType.Int64_3, mtrlIDs));
                sqlParams.Add(new SqlParam("@FORGID", KDDbType.Int64_3, orgIds.Distinct().ToArray()));

                using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, sSql, sqlParams))
                {
                    while (reader.Read())
                    {
                        #region 数据赋值
                        long mtrlID = Convert.ToInt64(reader[0]);
                        long FMasterID = Convert.ToInt64(reader[1]);

                        // Components that were already found as starting materials keep their
                        // existing entry.
                        if (!rtn.Keys.Contains(mtrlID))
                        {
                            rtn.Add(mtrlID, FMasterID);
                        }
                        #endregion
                    }
                }
                #endregion

                #endregion
            }


            return rtn;
        }

        /// <summary>
        /// This overload takes explicit material numbers instead of a range, and it can also run
        /// with no numbers when only a planner or buyer filter is given.
        /// </summary>
        public Dictionary<long, long> GetMtrlMasts(Context ctx, List<long> orgIds, List<string> materialNumbers
            , List<string> erpClsID, bool isExpandMaterial, long planerId, long buyerId)
        {
            Dictionary<long, long> rtn = new Dictionary<long, long>();
            // It returns empty when orgs or classes are missing, or when no numbers, planner or
            // buyer are given, so at least one narrowing filter always applies.
            if (ListUtils.IsEmpty(orgIds) || ListUtils.IsEmpty(erpClsID)
                || (ListUtils.IsEmpty(materialNumbers) && planerId <= 0 && buyerId <= 0))
            {
                return rtn;
            }

            string strMaterialWhere = string.Empty;
            string strPlanerWhere = string.Empty;
            string strBuyerWhere = string.Empty;
            List<SqlParam> sqlParams = new List<SqlParam>();

            // 物料编码范围 存在
            if (!ListUtils.IsEmpty(materialNumbers))
            {
                // Up to 100 numbers are inlined into an IN list. Larger lists go through the
                // fn_StrSplit parameter instead.
                if (materialNumbers.Count <= 100)
                {
                    // Single quotes are doubled, so O'Ring becomes 'O''Ring'. string.Join writes a
                    // null entry as empty text.
                    strMaterialWhere = string.Format(" AND M.FNUMBER IN ('{0}') ", string.Join("','", materialNumbers.Select(num => num == null ? null : num.Replace("'", "''"))));
                }
                else
                {
                    // This join fills placeholder {0}, ahead of the planner and buyer joins.
                    strMaterialWhere = " INNER JOIN TABLE(fn_StrSplit(@MaterialNumber, ',',3)) TTM ON TTM.FID=M.FNUMBER ";
                    sqlParams.Add(new SqlParam("@MaterialNumber", KDDbType.String_3, materialNumbers.Distinct().ToArray()));
                }
            }
            // 计划员 存在
            if (planerId > 0)
            {
                strPlanerWhere = " INNER JOIN T_BD_MATERIALPLAN MP ON M.FMATERIALID=MP.FMATERIALID AND MP.FPLANERID=@FPLANERID ";
                sqlParams.Add(new SqlParam("@FPLANERID", KDDbType.Int64, planerId));
            }
            // 采购员 存在
            if (buyerId > 0)
            {
                strBuyerWhere = " INNER JOIN T_BD_MATERIALPURCHASE MPU ON M.FMATERIALID=MPU.FMATERIALID AND MPU.FPURCHASERID=@FBUYERID ";
                sqlParams.Add(new SqlParam("@FBUYERID", KDDbType.Int64, buyerId));
            }

            sqlParams.Add(new SqlParam("@FORGID", KDDbType.Int64_3, orgIds.Distinct().ToArray()));
            sqlParams.Add(new SqlParam("@FERPCLSID", KDDbType.String_2, erpClsID.Distinct().ToArray()));

            // With no WHERE clause, the inlined " AND M.FNUMBER IN" fragment extends the ON
            // condition of the material base join, and it filters rows just as a WHERE term would.
            string sSql = string.Format(
                   @" 
SELECT DISTINCT M.FMATERIALID, M.FUSEORGID, M.FMASTERID, M.FNUMBER 
FROM T_BD_MATERIAL M 
INNER JOIN T_BD_MATERIALBASE MB ON M.FMATERIALID=MB.FMATERIALID AND M.FDOCUMENTSTATUS='C' AND M.FFORBIDSTATUS='A' 
{0} 
{1} 
{2} 
INNER JOIN TABLE(fn_StrSplit(@FORGID, ',',1)) TT1 ON M.FUSEORGID=TT1.FID 
INNER JOIN TABLE(fn_StrSplit(@FERPCLSID, ',',2)) TT2 ON MB.FERPCLSID=TT2.FID ", strMaterialWhere, strPlanerWhere, strBuyerWhere);

            // The rows are kept as DynamicObjects because FNUMBER is needed later for sorting.
            List<DynamicObject> lstSourceObj = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sSql, null, null, CommandType.Text, sqlParams.ToArray()).ToList();
            List<Tuple<long, long, long>> mtrlOrg = new List<Tuple<long, long, long>>();
            lstSourceObj.ForEach(item =>
            {
                // The tuples keep the (material, master, org) order that BuildSourceRow receives.
                mtrlOrg.Add(new Tuple<long, long, long>(Convert.ToInt64(item["FMATERIALID"]), Convert.ToInt64(item["FMasterId"]), Convert.ToInt64(item["FUSEORGID"])));
            });
            #region 展开BOM
            if (isExpandMaterial)
            {
                #region 组织源数据行
                // In this overload, rtn is filled only after expansion, so an empty source row
                // list makes the method return an empty result even when starting materials were
                // found.
                List<DynamicObject> lstRow = BuildSourceRow(ctx, mtrlOrg);
                if (ListUtils.IsEmpty(lstRow))
                {
                    return rtn;
                }
                #endregion

                #region BOM展开参数设置 & 执行展开
                MemBomExpandOption option = BuildExpandOptionForMaterial();
                // The expansion call and its option are the same as in the range overload.
                BomExpandView bomExpView = (BomExpandView)AppServiceContext.GetService<IBomExpandMegaldeRo>().ExpandBomSimpleForward(ctx, lstRow, option);
                #endregion

                long[] mtrlIDs = bomExpView.BomExpandResultList
                        .Select(s => s.MaterialId_Id).Distinct().ToArray();
                #region 获取下阶物料

                //同物料-不同组织 的数据需要查出来
                sSql = @"SELECT DISTINCT M2.FMATERIALID, M2.FUSEORGID, M2.FMASTERID, M2.FNUMBER FROM T_BD_MATERIAL M1 
                                INNER JOIN T_BD_MATERIAL M2 ON M1.FMASTERID=M2.FMASTERID
                                INNER JOIN TABLE(fn_StrSplit(@FMATERIALID, ',',1)) TT1 ON M1.FMATERIALID=TT1.FID
                                INNER JOIN TABLE(fn_StrSplit(@FORGID, ',',1)) TT2 ON M2.FUSEORGID=TT2.FID ";

                sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@FMATERIALID", KDDbType.Int64_3, mtrlIDs));
                sqlParams.Add(new SqlParam("@FORGID", KDDbType.Int64_3, orgIds.Distinct().ToArray()));
                List<DynamicObject> lstRelated = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sSql, null, null, CommandType.Text, sqlParams.ToArray()).ToList();
                lstSourceObj.AddRange(lstRelated);
                #endregion
            }
            #endregion
            // Both sets of rows are ordered by material number before insertion. A material id
            // returned by both queries is added only once.
            lstSourceObj = lstSourceObj.OrderBy(o => o.GetDynamicValue<string>("FNUMBER", null)).ToList();
            foreach (DynamicObject obj in lstSourceObj)
            {
                #region 数据赋值
                long mtrlID = Convert.ToInt64(obj["FMATERIALID"]);
                long FMasterID = Convert.ToInt64(obj["FMASTERID"]);
                if (!rtn.Keys.Contains(mtrlID))
                {
                    rtn.Add(mtrlID, FMasterID);
                }
                #endregion
            }

            // Each key is a material id and each value the master id read with it.
            return rtn;
        }
    }
}
