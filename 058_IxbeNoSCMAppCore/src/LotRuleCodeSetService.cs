/*
 * Serves lot-number coding rules with direct SQL. One query finds existing rule entries that clash
 * with given materials or material types, and one update stamps a rule ID onto batch-managed
 * material stock records. Both run through DBUtils on the caller's context, and an empty list or a
 * zero ID simply drops its filter.
 */
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 批号编码规则接口实现类
    /// </summary>
    public class LotRuleCodeSetService : ILotRuleCodeSetService
    {
        /// <summary>
        /// 检查编码规则表与物料分类类型是否冲突
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="matTypeList">当前编码规则冲突物料类型内码</param>
        /// <param name="matIdList">当前编码规则冲突物料内码</param>
        /// <param name="creatOrgID">创建组织内码，保存情况特定</param>
        /// <param name="fidList">不用检查的编码规则内码，保存情况特定</param>
        /// <returns>检查结果集</returns>
        public DynamicObjectCollection CheckRuleCodeSet(Kingdee.BOS.Context ctx, List<long> matTypeList, List<long> matIdList, int creatOrgID, List<long> fidList)
        {
            StringBuilder sbSql = new StringBuilder();
            List<SqlParam> pars = new List<SqlParam>();
            DynamicObjectCollection dycResult = null;

            sbSql.AppendLine("SELECT T1.FID,T1.FCREATEORGID,T2.FMATERIALID,T2.FMATERIALTYPEID,T1.FFORBIDSTATUS ");
            sbSql.AppendLine("FROM T_STK_MATERIALLOTCODESET T1 LEFT OUTER JOIN T_STK_MATERIALLOTCODESETETY T2");
            sbSql.AppendLine("ON T1.FID=T2.FID ");

            // Each non-empty ID list is deduplicated and passed as an integer table parameter
            // split by fn_StrSplit, with its distinct count as the cardinality hint. The inner
            // joins keep only entries that match every supplied list. With all lists empty and
            // creatOrgID zero, every rule entry is returned.
            if (matIdList.Count > 0)
            {
                sbSql.AppendFormat(@" INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FMatID, ',', 1)) b) T3 ON T2.FMATERIALID = T3.FID ", matIdList.Distinct().Count());
                pars.Add(new SqlParam("@FMatID", KDDbType.udt_inttable, matIdList.Distinct().ToArray()));
            }

            if (matTypeList.Count > 0)
            {
                sbSql.AppendFormat(@" INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FTypeID, ',', 1)) b) T4 ON T2.FMATERIALTYPEID = T4.FID ", matTypeList.Distinct().Count());
                pars.Add(new SqlParam("@FTypeID", KDDbType.udt_inttable, matTypeList.Distinct().ToArray()));
            }

            sbSql.AppendLine(" WHERE T1.FID IS NOT NULL  ");

            // A zero organization skips this filter, so rules from all creating organizations are
            // checked.
            if (creatOrgID != 0)
            {
                sbSql.AppendLine(" AND T1.FCREATEORGID=@ORGID ");
                pars.Add(new SqlParam("@ORGID", KDDbType.Int64, creatOrgID));
            }

            // Rules listed in fidList are left out of the result even when they match.
            if (fidList.Count > 0)
            {
                sbSql.AppendFormat(" AND T1.FID NOT IN (SELECT /*+ cardinality(T5 {0})*/ FID FROM table(fn_StrSplit(@FID, ',', 1)) T5) ", fidList.Distinct().Count());
                pars.Add(new SqlParam("@FID", KDDbType.udt_inttable, fidList.Distinct().ToArray()));
            }

            // Each row holds the rule ID, creating organization, entry material and type, and
            // forbid status. An empty collection means no entry matched.
            dycResult = DBUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, pars.ToArray());
            return dycResult;
        }

        /// <summary>
        /// 根据物料列表和组织ID，更新批号规则ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="codeRuleID">批号编码规则ID</param>
        /// <param name="filter">筛选条件</param>
        /// <returns>影响行数</returns>
        public int UpdateLotCodeRule(Kingdee.BOS.Context ctx, long codeRuleID, string filter = "")
        {
            int rowAffect = 0;

            // The filter is inserted as the last EXISTS condition and may refer to the aliases M,
            // B, C, CL, G and GL. A blank filter becomes 1=1, so every batch-managed material
            // stock row gets the rule. The language tables join on the current user's LCID.
            string sqlUpdate = string.Format(@"UPDATE t_BD_MaterialStock AS T SET FBATCHRULEID=@RuleID
                                WHERE T.FIsBatchManage='1' AND EXISTS
                                (
                                    SELECT 1 
                                    FROM T_BD_MATERIAL AS  M
                                    INNER JOIN T_BD_MATERIALBASE AS  B ON B.FMATERIALID=M.FMATERIALID
                                    INNER JOIN T_BD_MATERIALCATEGORY AS  C ON B.FCATEGORYID=C.FCATEGORYID
                                    LEFT JOIN T_BD_MATERIALCATEGORY_L AS CL ON C.FCATEGORYID=CL.FCATEGORYID AND CL.FLOCALEID={1}
                                    LEFT JOIN T_BD_MATERIALGROUP AS  G ON M.FMaterialGroup=G.FID
                                    LEFT JOIN T_BD_MATERIALGROUP_L AS GL ON GL.FID=G.FID AND GL.FLOCALEID={1}
                                    WHERE M.FMATERIALID=T.FMATERIALID
                                    AND {0}
                                )", string.IsNullOrWhiteSpace(filter) ? "1=1" : filter, ctx.UserLocale.LCID);

            // Returns the count of updated rows; rows whose FIsBatchManage is not '1' are never
            // touched.
            rowAffect = DBUtils.Execute(ctx, sqlUpdate, new SqlParam("@RuleID", System.Data.DbType.Int64, codeRuleID));

            return rowAffect;
        }
    }
}
