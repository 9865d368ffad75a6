/*
 * Static helpers that report code uses on temporary tables. They resolve auxiliary-property
 * display data for an id column, convert quantities between units in place, check whether the
 * database supports windowed sums with ORDER BY, and write voucher numbers and voucher-generated
 * flags back onto temp-table rows. Each method builds SQL from table and column names the caller
 * passes in and runs it through the shared database utilities; the class keeps no state between
 * calls. UpdateVoucherGroupNo first picks one account book, then queues up to two MERGE statements
 * and runs them together as one batch.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Contracts;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 公共功能方法，主要是取辅助属性等
    /// </summary>
    public class HSRptCommonfunction
    {
        #region 取辅助属性
        /// <summary>
        /// 获取辅助属性显示列名或类型
        /// 呼出辅助属性取数SQL中的部分字段
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="fieldName">现存表字段名</param>
        /// <param name="auxFieldName">临时表辅助属性字段名，为空字符串（或仅含空格）则取fieldName</param>
        /// <returns></returns>
        public static string GetTempAuxTableName(Context ctx, string tempTable, string fieldName, string auxFieldName = "")
        {
            var auxPropCacheService = AppServiceContext.GetService<IAuxPropCacheService>();
            Tuple<bool, string> auxPropCacheTable = auxPropCacheService.GetAuxPropCacheTable(ctx);
            // When the cache service reports true in Item1 and the target column is FASSIPROPID,
            // the cached table name in Item2 is returned at once and no query against tempTable
            // runs.
            if (auxPropCacheTable.Item1)
            {//项目辅助属性额外处理
                // The column tested is auxFieldName when it has text, otherwise fieldName; the
                // comparison ignores case, so an empty auxFieldName with fieldName "fassipropid"
                // takes the cached path.
                if ((string.IsNullOrWhiteSpace(auxFieldName) && fieldName.EqualsIgnoreCase("FASSIPROPID")) || auxFieldName.EqualsIgnoreCase("FASSIPROPID"))
                {
                    return auxPropCacheTable.Item2;
                }
            }
            var bdFlexService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(ctx);
            // Only distinct positive ids are read; zero and negative values are filtered out by
            // the "> 0" condition. Table and column names are formatted straight into the SQL, so
            // they must be plain identifiers.
            string strSql = string.Format("select distinct {1} from {0} where {1} > 0 ", tempTable, fieldName);
            IList<long> idList = DBUtils.ExecuteDynamicObject(ctx, strSql)
                .Select(p => Convert.ToInt64(p[fieldName]))
                .ToList();
            Dictionary<long, DynamicObject> dicExdataset = new Dictionary<long, DynamicObject>();

            // The id list and the column name go to CreateAuxPropData, whose string result is
            // returned; auxFieldName is used when not empty, otherwise fieldName.
            return bdFlexService.CreateAuxPropData(ctx, dicExdataset, idList, StringUtils.IsEmpty(auxFieldName) ? fieldName : auxFieldName, 1);
        }
        #endregion

        /// <summary>
        /// 批量数量单位换算
        /// ATTENTED：排除0值
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="strTableName">临时表名</param>
        /// <param name="FSourUnitID">源计量单位ID列名，通常为FInventoryUnitID</param>
        /// <param name="FDestUnitID">目标计量单位ID列名</param>
        /// <param name="FSourUnit">源计量单位列名，通常为FQty</param>
        /// <param name="FDestUnit">目标计量单位列名，通常为FQtyAssistant</param>
        /// <param name="Price">目标单价列名，实际为FPrice</param>
        public static void UnitConvert(Context ctx, string strTableName, string FSourUnitID, string FDestUnitID, string FSourUnit, string FDestUnit, string Price, string Fmaterialid)
        {
            try
            {
                // Alias for the temp table inside the subquery; the join text returned by the unit
                // service is built against this same alias, so the two must match.
                string detailTable = "tempDetail";
                var unitService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IUnitConvertService>(ctx);
                // sqlInfo supplies the join clause plus the expressions for the rate numerator,
                // rate denominator and rounding precision used below.
                var sqlInfo = unitService.GetUnitConvertSqlItem(detailTable, FSourUnitID, FDestUnitID, Fmaterialid);
                string aliasUpd = " upd";
                StringBuilder strSB = new StringBuilder();
                strSB.AppendFormat(" MERGE INTO {0} AS {1} ", strTableName, aliasUpd);
                strSB.Append(" USING ");
                strSB.Append("  (");
                strSB.Append(" SELECT ");
                strSB.AppendFormat(" {0}.FIDENTITYID  as FEntryId ", detailTable);
                // Rate is numerator divided by denominator for each row; max collapses any
                // duplicate join rows per FIDENTITYID into one value. Example: numerator 12 and
                // denominator 1 give rate 12, so a source quantity of 3 becomes ROUND(36,
                // precision).
                strSB.AppendFormat("  ,max({0})/max({1}) AS FRate,max({2}) as FPrecision ", sqlInfo.RateNum, sqlInfo.RateNom, sqlInfo.Precision);
                // The source table joins to itself on FIDENTITYID, so that column must exist and
                // identify each row.
                strSB.AppendFormat("  FROM {0} {1} ", strTableName, detailTable);//此处可减少连接IO
                strSB.Append(sqlInfo.JoinString);

                strSB.AppendFormat("  group by {0}.FIDENTITYID) subjoin", detailTable);
                // Rows whose destination unit id is 0 or null are not matched and keep their
                // current destination quantity and price; this is the zero exclusion noted in the
                // summary.
                strSB.AppendFormat("  ON subjoin.FEntryId={0}.FIDENTITYID and {0}.{1}<>0 and {0}.{1} is not null ", aliasUpd, FDestUnitID);
                strSB.Append(" WHEN MATCHED THEN ");
                strSB.AppendFormat(" UPDATE SET {0}.{2} =ROUND({0}.{1}*subjoin.FRate,subjoin.FPrecision) ", aliasUpd, FSourUnit, FDestUnit);
                if (!String.IsNullOrWhiteSpace(Price))
                {
                    // Price is FAmount divided by the converted quantity, rounded to 10 places; a
                    // zero converted quantity yields price 0 instead of dividing by zero. Example:
                    // FAmount 120 over quantity 36 gives 3.3333333333. The table must have an
                    // FAmount column.
                    strSB.AppendFormat(" ,{0}.{2}=case when ROUND({0}.{1}*subjoin.FRate,subjoin.FPrecision)=0 then 0 else ROUND({0}.FAmount/ROUND({0}.{1}*subjoin.FRate,subjoin.FPrecision),10) end", aliasUpd, FSourUnit, Price);
                }
                DBUtils.Execute(ctx, strSB.ToString());
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the caller is not told and the table may
                // be left unchanged.
                Logger.Error("UnitConvert", "UnitConvert", ex);
            }
        }

        /// <summary>
        /// Every non-SQL Server database returns true. For SQL Server the major version before the
        /// first dot decides: "11.0.2100.60" gives 11 and true, "10.50.1600.1" gives 10 and false.
        /// An empty version, no dot or a non-numeric prefix gives false.
        /// </summary>
        public static bool IsUseSumOverOrderBy(Context ctx)
        {
            if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
            {//非sqlserver的场景
                return true;
            }
            string version = CommonFunction.GetMSSQLProductVersion(ctx);
            if (string.IsNullOrWhiteSpace(version))
            {
                return false;
            }
            int pos = version.IndexOf(".");
            if (pos < 0)
            {
                return false;
            }
            int iLeft = 0;
            if (!int.TryParse(version.Substring(0, pos), out iLeft))
            {
                return false;
            }
            if (iLeft >= 11)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 更新分录表凭证号
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="acctgSystemId">核算体系ID</param>
        /// <param name="acctgOrgId">核算组织ID</param>
        /// <param name="acctPolicyId">核算方案ID</param>
        /// <param name="startYearPeriod">起始年度（年度*100+期间）</param>
        /// <param name="endYearPeriod">结束年度（年度*100+期间）</param>
        /// <param name="tableName">临时表名</param>
        /// <param name="billFormIdField">临时表中单据标识列名，通常为FSourceBillFormId</param>
        /// <param name="billIdField">临时表中单据内码列名，通常为FSourceBillId</param>
        /// <param name="voucherBillNoField">临时表中凭证单据编号列名，通常为FVoucherBillNo</param>
        /// <param name="tempDataCount">临时表数据量，-1表示获取不到或者不知道</param>
        /// <param name="isVoucherFlagField">临时表中是否已经生成过凭证标识，为空则略过更新</param>
        public static void UpdateVoucherGroupNo(Context ctx, long acctgSystemId, long acctgOrgId, long acctPolicyId, int startYearPeriod, int endYearPeriod,
            string tableName, string billFormIdField, string billIdField, string voucherBillNoField, int tempDataCount = -1, string isVoucherFlagField = "")
        {
            #region 先获取账簿信息
            // With no account book for this system, organization and policy, nothing is updated.
            DynamicObjectCollection bookCollection = CommonFunction.GetAcctBookData(ctx, acctgSystemId, acctgOrgId, acctPolicyId);
            if (ListUtils.IsEmpty(bookCollection))
            {
                return;
            }
            long optBookId = 0;
            bool isOrgSingle = bookCollection.Count == 1;
            bool isSinglePeriod = startYearPeriod == endYearPeriod;
            if (isOrgSingle)
            {
                optBookId = Convert.ToInt64(bookCollection[0]["FBOOKID"]);
            }
            else //优先按照主账簿取数（定报表时主账簿唯一）；没有找到，则直接取ID最小的账簿
            {
                // FBOOKTYPE is compared as the string "1" to find the main book; without one, the
                // smallest FBOOKID is used.
                DynamicObject mainBookRow = bookCollection.FirstOrDefault(i => Convert.ToString(i["FBOOKTYPE"]) == "1");
                if (mainBookRow == null)
                {
                    optBookId = bookCollection.Min(i => Convert.ToInt64(i["FBOOKID"]));
                }
                else
                {
                    optBookId = Convert.ToInt64(mainBookRow["FBOOKID"]);
                }
            }
            if (optBookId == 0) //不太可能
            {
                return;
            }
            #endregion
            #region SQL参数
            string cardinality = String.Empty;
            if (tempDataCount > -1)
            {
                cardinality = string.Format("/*+ cardinality(T0 {0}) */", tempDataCount);
            }
            List<SqlObject> strSqlList = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            #endregion
            #region 单据的凭证号
            if (!String.IsNullOrWhiteSpace(voucherBillNoField)) //有填充凭证编号字段则更新
            {
                List<SqlParam> para = new List<SqlParam>();
                para.Add(new SqlParam("@FMAINBOOKID", KDDbType.Int64, optBookId));
                strSql.AppendFormat(" merge {1} into {0} T0 using ( ", tableName, cardinality);
                // The voucher number is the group name (a single space when no localized name
                // exists), an underscore and the largest group number, e.g. name "PZ" and number
                // 15 give "PZ_15".
                strSql.AppendFormat("  select s0.FSourceBillID,s0.FSourceBillKey,isnull(max(S2.FNAME), N' ') || '_' ||  to_char(max(S1.FVOUCHERGROUPNO)) as FVOUCHERGROUPNO ", "t_bas_voucher");
                strSql.AppendFormat("  from {0} s0 ", "t_bas_voucher");
                strSql.AppendFormat("  inner join {0} s1 on s0.FGLVOUCHERID = s1.FVOUCHERID ", "T_GL_VOUCHER");
                // The group name is taken in the current user's locale.
                strSql.AppendFormat("  left  join {0} S2 on S1.FVOUCHERGROUPID = S2.FVCHGROUPID and S2.FLOCALEID = {1} ", "T_BD_VOUCHERGROUP_L", ctx.UserLocale.LCID);
                // Only vouchers in the chosen book with FINVALID '0' count.
                strSql.AppendFormat("  where s0.FACCOUNTBOOKID = @FMAINBOOKID and s0.FINVALID='0' ");
                if (isSinglePeriod)
                {
                    strSql.AppendFormat(" and s0.FYEAR=@FYEAR AND s0.FPERIOD = @FPERIOD ");
                    // A single period is split from the packed value: 202403 gives year 2024 and
                    // period 3.
                    para.Add(new SqlParam("@FYEAR", KDDbType.Int32, startYearPeriod / 100));
                    para.Add(new SqlParam("@FPERIOD", KDDbType.Int32, startYearPeriod % 100));
                }
                else
                {
                    // A range compares the packed value, so 202311 to 202402 covers 2023 periods
                    // 11–12 and 2024 periods 1–2.
                    strSql.AppendFormat(" and (s0.FYEAR * 100 + s0.FPERIOD) >= @FSTARTYEARPERIOD AND(s0.FYEAR * 100 + s0.FPERIOD) <= @FENDYEARPERIOD ");
                    para.Add(new SqlParam("@FSTARTYEARPERIOD", KDDbType.Int32, startYearPeriod));
                    para.Add(new SqlParam("@FENDYEARPERIOD", KDDbType.Int32, endYearPeriod));
                }
                // Grouping by source bill id and key gives each temp row at most one source row to
                // match.
                strSql.AppendFormat(" group by s0.FSOURCEBILLID,s0.FSOURCEBILLKEY) T1 ");
                // The temp table is joined through the caller's bill id and bill form columns.
                strSql.AppendFormat(" on (T0.{0}=T1.FSOURCEBILLID and T0.{1}=T1.FSOURCEBILLKEY) ", billIdField, billFormIdField);
                strSql.AppendFormat(" when matched then update set T0.{0} = T1.FVOUCHERGROUPNO ", voucherBillNoField);
                strSqlList.Add(new SqlObject(strSql.ToString(), para));
            }
            #endregion
            #region 是否生成凭证标识字段
            if (!string.IsNullOrEmpty(isVoucherFlagField))
            {
                var sysCurrPeriod = CommonFunction.GetSystemCurrYearPeriod(ctx, acctgSystemId, acctgOrgId, acctPolicyId, "HS");    //注意：查询条件本身限制了启用期间前的凭证不会被选出；故不存在启用期间前没生成的理论可能性
                // The flag is written only when the system's current period falls inside the
                // range; e.g. current 2024/3 (202403) lies within 202401–202412.
                if (sysCurrPeriod.Item1 * 100 + sysCurrPeriod.Item2 >= startYearPeriod && sysCurrPeriod.Item1 * 100 + sysCurrPeriod.Item2 <= endYearPeriod)    //当前的启用期间，可能要查历史数据是否生成凭证
                {
                    List<SqlParam> para = new List<SqlParam>();
                    para.Add(new SqlParam("@FYEAR", KDDbType.Int64, sysCurrPeriod.Item1));                //优先按照年度期间
                    para.Add(new SqlParam("@FPERIOD", KDDbType.Int64, sysCurrPeriod.Item2));
                    // Clearing is needed because the same builder already holds the voucher-number
                    // statement, which was copied into the list by ToString.
                    strSql.Clear();
                    strSql.AppendFormat(" merge {1} into {0} t0 using ( ", tableName, cardinality);
                    strSql.AppendFormat(" select distinct FSOURCEBILLID,FSOURCEBILLKEY from {0} ", "t_bas_voucher");
                    strSql.AppendFormat(" where FYEAR=@FYEAR AND FPERIOD=@FPERIOD and FINVALID='0' ");
                    // With one book only that book is searched; with several, vouchers from every
                    // book are counted, not just the chosen optBookId.
                    if (isOrgSingle)
                    {
                        strSql.AppendFormat(" and FACCOUNTBOOKID = @FACCOUNTBOOKID ");
                        para.Add(new SqlParam("@FACCOUNTBOOKID", KDDbType.Int64, optBookId));
                    }
                    else
                    {
                        long[] bookIdArr = bookCollection.Select(i => Convert.ToInt64(i["FBOOKID"])).ToArray();
                        // Builds the IN list for the book id collection bound to @FID.
                        var bookIdSql = StringUtils.GetSqlWithCardinality(bookIdArr.Length, "@FID", 1, true);
                        strSql.AppendFormat(" and FACCOUNTBOOKID in {0}  ", bookIdSql);
                        para.Add(new SqlParam("@FID", KDDbType.Int64Collection, bookIdArr));
                    }
                    // This join uses the fixed columns FBILLID and FBILLFROMID rather than
                    // billIdField and billFormIdField, so the temp table must have them.
                    strSql.AppendFormat(" ) t1 on (t0.FBILLID=t1.FSOURCEBILLID and t0.FBILLFROMID=t1.FSOURCEBILLKEY) ");
                    // Matched rows get flag 1; unmatched rows keep their existing value.
                    strSql.AppendFormat(" when matched then update set t0.{0}=1 ", isVoucherFlagField);
                    strSqlList.Add(new SqlObject(strSql.ToString(), para));
                }
            }
            #endregion
            // The queued statements, from zero to two, run together in one batch.
            FINDBUtils.ExecuteBatchWithTime(ctx, strSqlList);
        }
    }
}
