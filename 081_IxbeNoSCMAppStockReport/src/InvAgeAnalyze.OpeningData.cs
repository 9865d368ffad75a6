/*
 * Builds the temporary data the stock-age report reads for opening balances and paging.
 * AllotQtyToBillData copies transfer and conversion bill rows into the stock bill temp table,
 * keeping only rows whose source dimension has a recent enough bill there. CreateQcpTableData and
 * CreateQcpTableDataNew fill _tmpQcpTable with opening quantity and amount from the inventory
 * balance tables for each stock org's accounting period, then call UpdatePriceDigits and index the
 * table, in that order. GetStkOrgAcctPeriod and GetNextAcctPeriod supply the periods, and
 * FillPageDt reads the distinct org (and owner) rows that split the report into pages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.App.Core;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存账龄分析表
    /// </summary>
    public partial class InvAgeAnalyze : SysReportBaseService
    {
        /// <summary>
        /// Runs two INSERT…SELECTs from _tmpConvertStockBillTb into _tmpStockBillTb. Each source
        /// row joins on its out-side dimensions to the latest bill date per dimension group already
        /// in the target. A row survives only when that group's latest date is on or after minDate.
        /// Rows with no matching group get a NULL T2.FBillDate, so the WHERE drops them. The
        /// inserted date is the row's own FBillDate; the group date only filters. Produce and
        /// expiry dates match when both are NULL, but the other columns use plain equality, so a
        /// NULL in any of them never matches.
        /// </summary>
        private void AllotQtyToBillData(DateTime minDate)
        {
            List<SqlObject> listSql = new List<SqlObject>();
            // Pass i=0 inserts only STK_TRANSFEROUT rows, and pass i=1 inserts every other form
            // id, so the two statements never overlap.
            for (int i=0;i<2;i++)
            {
                string sql = string.Format(@"INSERT INTO {0}                       
                            SELECT -1 AS FGUID,
                            T1.FFormId,---单据类型(FormId)
                            T1.FBillDate ,				--单据日期(调拨转换类单据2.0已加入库日期,可以在单据中直接取)
                            T1.FMATERIALID ,		--物料ID
                            T1.FSTOCKORGID ,		--库存组织ID
                            T1.FOWNERTYPEID ,		--货主类型ID
                            T1.FOWNERID ,				--货主ID
                            T1.FKEEPERTYPEID ,	--保管者类别ID
                            T1.FKEEPERID ,			--保管者ID
                            T1.FSTOCKID ,				--仓库ID
                            T1.FSTOCKLOC ,		--仓位
                            T1.FSTOCKSTATUSID ,	--库存状态
                            T1.FAuxPropId ,		--辅助属性
                            T1.FLOTID ,						--批号
                            T1.FPRODUCEDATE ,		--生产日期
                            T1.FEXPIRYDATE ,		--有效期至
                            T1.FBOMID ,					--BOMID
                            T1.FMTONO,                 --计划跟踪号
                            T1.FPROJECTNO,                 --项目编号
                            T1.FBASEUNITID ,		--基本单位ID
                            T1.FBASEQTY ,			--基本单位数量
                            T1.FUNITID ,				--库存单位
                            T1.FQTY ,					--库存单位数量
                            T1.FSECUNITID ,			--辅助单位
                            T1.FSECQTY ,			--辅助单位数量
                            T1.FPrice ,				--基本单位单价
                            T1.FAMOUNT,							--金额
                            T1.FLOCALCURRID ,						--本位币
                            T1.FQTYADDOPTION 					--更新库存方向
                            FROM {1} T1
                            LEFT JOIN (SELECT FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOC,FSTOCKSTATUSID,FAuxPropId,FLOTID,FPRODUCEDATE,FEXPIRYDATE,MAX(FBillDate) AS FBillDate
                                       FROM {0}
                                       GROUP BY FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOC,FSTOCKSTATUSID,FAuxPropId,FLOTID,FPRODUCEDATE,FEXPIRYDATE) T2 
                            ON T1.FMATERIALID=T2.FMATERIALID
                            AND T1.FOutSTOCKORGID=T2.FSTOCKORGID
                            AND T1.FOutOWNERTYPEID=T2.FOWNERTYPEID
                            AND T1.FOutOWNERID=T2.FOWNERID
                            AND T1.FOutKEEPERTYPEID=T2.FKEEPERTYPEID
                            AND T1.FOutKEEPERID=T2.FKEEPERID
                            AND T1.FOutSTOCKID=T2.FSTOCKID
                            AND T1.FOutSTOCKLOC=T2.FSTOCKLOC
                            AND T1.FOutSTOCKSTATUSID=T2.FSTOCKSTATUSID
                            AND T1.FOutAuxPropId=T2.FAuxPropId
                            AND T1.FOutLOTID=T2.FLOTID
                            AND (T1.FOutPRODUCEDATE=T2.FPRODUCEDATE OR (T1.FOutPRODUCEDATE IS NULL AND T2.FPRODUCEDATE IS NULL))
                            AND (T1.FOutEXPIRYDATE=T2.FEXPIRYDATE OR (T1.FOutEXPIRYDATE IS NULL AND T2.FEXPIRYDATE IS NULL))
                            WHERE T2.FBillDate >= @MinDate {2}
                            ORDER BY T2.FBillDate DESC
                            ", _tmpStockBillTb, _tmpConvertStockBillTb, (i == 0) ? " AND T1.FFormId='STK_TRANSFEROUT'" : " AND T1.FFormId<>'STK_TRANSFEROUT'");
                // Each statement gets its own @MinDate parameter with the same value.
                listSql.Add(new SqlObject(sql, new SqlParam("@MinDate", System.Data.DbType.DateTime, minDate)));
            }            
            // Both statements go to the database in one batch, in list order: transfer-out first.
            DBUtils.ExecuteBatch(_ctx, listSql);
        }

        /// <summary>
        /// 生成期初临时表
        /// </summary>
        private void CreateQcpTableData()
        {
            // Maps _priceSource to the FEndInitKey value to read. Sources 3 and 5 use "0", source
            // 4 uses "1" (plan price), and any other source builds no opening table.
            string acctTyp = string.Empty;
            if (_priceSource == 3 || _priceSource == 5)
            {
                acctTyp = "0";
            }
            else if (_priceSource == 4)
            {
                acctTyp = "1";
            }
            else
            {
                return;
            }
            // One row per stock org, accounting system and policy whose period contains queryDate.
            var accPolicyPeriods = GetStkOrgAcctPeriod();
            // Source 5 reads the period after the current one. The base year and period come from
            // the first row only and apply to every policy. For example, a first row of 2023/12
            // makes each policy look for its earliest period after "202312", such as 2024/1. Rows
            // whose policy has no later period keep their current values.
            if (_priceSource == 5 && accPolicyPeriods != null && accPolicyPeriods.Count() > 0)
            {
                #region 各会计政策改取下一会计期间
                var year = Convert.ToInt32(accPolicyPeriods[0]["FYEAR"]);
                var period = Convert.ToInt32(accPolicyPeriods[0]["FPERIOD"]);
                var acctPolicyIds = accPolicyPeriods.Select(m => Convert.ToInt64(m["FACCTPOLICYID"])).Distinct().ToList();
                var nextYearAcctPeriods = GetNextAcctPeriod(acctPolicyIds, year, period);
                foreach (var accPolicyPeriod in accPolicyPeriods.ToList())
                {
                    // Policy ids are matched as trimmed strings because the two collections come
                    // from separate queries.
                    var item = nextYearAcctPeriods.Where(m => m["FACCTPOLICYID"].ToString().Trim() == accPolicyPeriod["FACCTPOLICYID"].ToString().Trim()).FirstOrDefault();
                    if (item != null)
                    {
                        accPolicyPeriod["FYEAR"] = item["FYEAR"].ToString();
                        accPolicyPeriod["FPERIOD"] = item["FPERIOD"].ToString();
                    }
                }
                #endregion
            }
            #region 期初计划价和移动平均分开处理
            string sqlQcp = string.Empty;
            StringBuilder sbQcp = new StringBuilder();

            #region 期初计划价
            List<string> listJoinStr = new List<string>();
            listJoinStr.Add("FAMOUNT");
            listJoinStr.Add("FQTY");
            listJoinStr.Add("FDIMEENTRYID");
            listJoinStr.Add("FID");
            listJoinStr.Add("FEndInitKey");
            bool isUsePlanPriceCalc = acctTyp == "1";
            // Gets the SQL source expression for the balance data over these periods. listJoinStr
            // names the columns the SELECT below reads from alias I.
            string strMaterialTable = FINSplitTableCommon.GetTargetSqlString(Context, "T_HS_INIVBALANCE", accPolicyPeriods, isUsePlanPriceCalc, listJoinStr);
            string strMaterialTableHistory = "";
            // The history balance table is read only when split tables are off; otherwise
            // strMaterialTableHistory stays empty and no UNION is added.
            if (!FINSplitTableCommon.EnableSplitTable(this.Context))
            {
                strMaterialTableHistory = FINSplitTableCommon.GetTargetSqlString(Context, "T_HS_INIVBALANCE_H", accPolicyPeriods, isUsePlanPriceCalc, listJoinStr);
            }
            sqlQcp = string.Format("INSERT INTO {0}", _tmpQcpTable);
            // Both digit columns start at 2; UpdatePriceDigits later overwrites them per stock
            // org.
            sbQcp.AppendFormat(@" SELECT
                                    S.FSTOCKORGID,						--库存组织
                                    S.FMATERIALID,						--物料编码
                                    S.FCARGOOWNERTYPE,				--货主类别
                                    S.FCARGOOWNERID,					--货主
                                    S.FSTOCKID,							--仓库
                                    S.FSTOCKLOCID,						--仓位
                                    S.Fstockstatusid AS FSTOCKSTATE,						--库存状态
                                    S.FAUXPROPID,						--辅助属性
                                    S.FBOMID,							--bomID
                                    S.FLOT AS FLotID,								--批号
                                    I.FAMOUNT,
                                    I.FQTY ,
                                    2 AS FPRICEDIGITS,
                                    2 AS FAMOUNTDIGITS
                                    FROM {0} I
                                    INNER JOIN T_HS_InivStockDimension S ON I.FDIMEENTRYID=S.FENTRYID
                                    INNER JOIN T_HS_OUTACCTG THO ON I.FID=THO.FID
                                    INNER JOIN T_HS_CALDIMENSIONS TCH ON TCH.FDIMENSIONID=THO.FDIMENSIONID
                                    WHERE I.FEndInitKey='{1}' ", strMaterialTable, acctTyp);
            // Adds one bracketed condition per period row, joined by OR; two rows give "(…) OR
            // (…)". A null or empty collection adds no period filter, so every period with the
            // chosen FEndInitKey is read.
            if (accPolicyPeriods != null && accPolicyPeriods.Count() > 0)
            {
                sbQcp.AppendLine(" AND (");
                int i = 1;
                foreach (var accPolicyPeriod in accPolicyPeriods)
                {
                    if (i > 1)
                    {
                        sbQcp.Append(" OR ");
                    }
                    sbQcp.AppendLine(string.Format(@"  (TCH.FACCTSYSTEMID={0} AND TCH.FACCTPOLICYID = {1} AND THO.FYEAR={2} 
AND THO.FPERIOD={3} AND S.FSTOCKORGID = {4}) ", accPolicyPeriod["FACCTSYSTEMID"].ToString(), accPolicyPeriod["FACCTPOLICYID"].ToString(), accPolicyPeriod["FYEAR"].ToString(), accPolicyPeriod["FPERIOD"].ToString(), accPolicyPeriod["FSTOCKORGID"].ToString()));
                    i++;
                }
                sbQcp.AppendLine(" ) ");
            }
            if (!string.IsNullOrWhiteSpace(strMaterialTableHistory))
            {
                // Appends the whole SELECT built so far, period filter included, with every
                // occurrence of the current-table expression replaced by the history one, as a
                // UNION ALL.
                sbQcp.AppendLine(" UNION ALL " + sbQcp.ToString().Replace(strMaterialTable, strMaterialTableHistory));
            }

            sqlQcp += sbQcp.ToString();
            #endregion

            DBUtils.Execute(_ctx, sqlQcp);

            // The digit update needs the inserted rows, and the index is built last, over the
            // final data.
            UpdatePriceDigits();
            //生成索引
            CreateQcTbIndex();
            #endregion
        }

        /// <summary>
        /// 生成期初临时表
        /// </summary>
        private void CreateQcpTableDataNew(string fields)
        {
            // With no stock orgs selected, nothing is built and _tmpQcpTable stays as it is.
            if (_stockOrgIds == null || _stockOrgIds.Count < 1)
            {
                return;
            }
            bool isUsePlanPriceCalc;
            // Same price-source mapping as CreateQcpTableData, expressed as the plan-price flag;
            // other sources return early.
            if (_priceSource == 3 || _priceSource == 5)
            {
                isUsePlanPriceCalc = false;
            }
            else if (_priceSource == 4)
            {
                isUsePlanPriceCalc = true;
            }
            else
            {
                return;
            }
            // Period rows are only handed to RptCommon here; the SQL below finds each org's
            // current period again from queryDate.
            var accPolicyPeriods = GetStkOrgAcctPeriod();//当前账期
            #region 期初计划价和移动平均分开处理

            #region 期初计划价
            // Creates a named temp table that RptCommon fills with balance rows for these orgs and
            // periods. The returned count feeds a cardinality hint, and the table name is tracked
            // in tbNameList.
            string result = RptHelper.CreateTmpTableName(this.Context, this.tbNameList);
            int TableLength = RptCommon.GetTraceHSInivBalDataTable(this.Context, this._stockOrgIds, accPolicyPeriods, this._tmpInvTable, "FMATERIALID", isUsePlanPriceCalc, this._trackPeriods, result);
            // Indexes the period key columns that the later joins use to match rows to TP.
            string builderString = string.Format("CREATE INDEX IX{0} ON {1}(FACCTSYSTEMID,FACCTPOLICYID,FSTOCKORGID,FYEAR,FPERIOD)", result.Replace("TMP", ""), result);
            DBUtils.Execute(this.Context, builderString);
            // grp, partition and join grow in step and set the grouping key. For each key, only
            // balance rows at that key's latest FSTRPERIOD are kept. Org and material are always
            // in the key. Owner type and owner are added only when fields has both owner columns,
            // and stock is added only when fields has FSTOCKID and IsHsStockFields is true.
            List<string> grp = new List<string>();
            List<string> partition = new List<string>();
            List<string> join = new List<string>();
            grp.Add("TD.FSTOCKORGID");
            grp.Add("TD.FMATERIALID");
            partition.Add("TD.FSTOCKORGID");
            partition.Add("TD.FMATERIALID");
            join.Add("TD.FSTOCKORGID = TM.FSTOCKORGID ");
            join.Add("TD.FMATERIALID = TM.FMATERIALID ");
            if (fields.Contains("FOWNERTYPEID") && fields.Contains("FOWNERID"))
            {
                grp.Add("TD.FCARGOOWNERTYPE");
                grp.Add("TD.FCARGOOWNERID");
                partition.Add("TD.FCARGOOWNERTYPE");
                partition.Add("TD.FCARGOOWNERID");
                join.Add("TD.FCARGOOWNERTYPE = TM.FCARGOOWNERTYPE ");
                join.Add("TD.FCARGOOWNERID = TM.FCARGOOWNERID ");
            }
            if (fields.Contains("FSTOCKID") && IsHsStockFields)
            {
                grp.Add("TD.FSTOCKID");
                partition.Add("TD.FSTOCKID");
                join.Add("TD.FSTOCKID = TM.FSTOCKID ");
            }
            // Builds the org filter three ways: equality for one org, an inline list from
            // _stkOrgIdCollect below 50 orgs, and a split-function subquery for 50 or more. Each
            // database branch below rewrites it.
            string winFiled = "";
            if (this._stockOrgIds.Count == 1)
            {
                winFiled = string.Format(" S.FSTOCKORGID = {0} ", this._stockOrgIds[0]);
            }
            else if (this._stockOrgIds.Count < 50)
            {
                winFiled = string.Format(" S.FSTOCKORGID IN ({0}) ", string.Join(",", new string[]
				{
					this._stkOrgIdCollect
				}));
            }
            else
            {
                winFiled = string.Format(" S.FSTOCKORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@OrgId, ',',1)) b) ", this._stockOrgIds.Count);
            }
            // SQL Server does it in one statement. The CTE TD keeps balance rows of each org's
            // default, non-forbidden accounting system and policy, up to and including the period
            // that contains queryDate. The outer query keeps rows whose FSTRPERIOD equals their
            // group's maximum. For example, a material with rows at 202401 and 202403 and a
            // current period of 202404 keeps only the 202403 row.
            if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                string stepSql = "";
                List<SqlParam> lstPragms = new List<SqlParam>();
                if (this._stockOrgIds.Count >= 50)
                {
                    // For 50 or more orgs, the distinct ids go in as an array parameter that the
                    // filter reads as a table.
                    winFiled = string.Format(" TOAD.FSUBORGID IN (SELECT b.FID FROM @FID_udt1 b) ", this._stockOrgIds.Count);
                    lstPragms.Add(new SqlParam("@FID", KDDbType.udt1, this._stockOrgIds.Distinct<long>().ToArray<long>()));
                }
                else
                {
                    // Below 50 orgs, the same filter text is reused against the org column of
                    // T_ORG_ACCTSYSDETAIL.
                    winFiled = winFiled.Replace("S.FSTOCKORGID", "TOAD.FSUBORGID");
                }
                // Placeholder {0} is passed an empty string, so the CTE selects T.* with no hint.
                stepSql = string.Format(@"/*dialect*/ 
WITH TD AS (SELECT {0} T.* FROM {1} T  
INNER JOIN (SELECT TBK.FACCTSYSTEMID,TBK.FACCTPOLICYID,AP.FYEAR,AP.FPERIOD,TBK.FSTOCKORGID 
 FROM T_BD_ACCOUNTCALENDAR AC INNER JOIN T_BD_ACCOUNTPERIOD AP ON AC.FID=AP.FID INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTCALENDARID = AC.FID
 INNER JOIN (SELECT TOAE.FACCTSYSTEMID,TOAE.FDEFACCTPOLICY AS FACCTPOLICYID,TOAD.FSUBORGID AS FSTOCKORGID
			   FROM T_ORG_ACCTSYSENTRY TOAE INNER JOIN T_ORG_ACCOUNTSYSTEM TOA ON TOAE.FACCTSYSTEMID=TOA.FACCTSYSTEMID 
			   LEFT JOIN T_ORG_ACCTSYSDETAIL TOAD ON TOAE.FENTRYID=TOAD.FENTRYID 
			  WHERE {2} AND TOA.FISDEFAULT = '1' AND TOA.FFORBIDORID = 0
 )  TBK ON TBK.FACCTPOLICYID=PL.FACCTPOLICYID  WHERE AP.FPERIODSTARTDATE<= {3} AND AP.FPERIODENDDATE>= {3}) TP 
 ON T.FACCTSYSTEMID= TP.FACCTSYSTEMID AND T.FACCTPOLICYID = TP.FACCTPOLICYID AND T.FSTOCKORGID = TP.FSTOCKORGID
 AND (T.FYEAR < TP.FYEAR OR (T.FYEAR = TP.FYEAR AND T.FPERIOD <= TP.FPERIOD)))
INSERT INTO {4}({5},FAMOUNT,FQTY,FPRICEDIGITS,FAMOUNTDIGITS)
SELECT {6},TD.FAMOUNT,TD.FQTY,2 AS FPRICEDIGITS,2 AS FAMOUNTDIGITS FROM TD 
 INNER JOIN (SELECT MAX(TD.FSTRPERIOD) FSTRPERIOD,{6} 
               FROM TD GROUP BY {7}) TM
ON TD.FSTRPERIOD = TM.FSTRPERIOD AND {8} ", "", result, winFiled, Kingdee.BOS.Util.DateTimeFormatUtils.ToKSQlFormat(this.queryDate), this._tmpQcpTable, string.Join(",", grp).Replace("TD.", ""), string.Join(",", grp), string.Join(",", partition), string.Join(" AND ", join));
                DBUtils.Execute(this.Context, stepSql, lstPragms);
            }
            else
            {
                // Other databases run three steps: copy the in-range rows into a second temp
                // table, index it, then insert the latest-period rows per group.
                string stepSql = "";
                List<SqlParam> lstPragms = new List<SqlParam>();
                if (this._stockOrgIds.Count >= 50)
                {
                    winFiled = string.Format(" TOAD.FSUBORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@OrgId, ',',1)) b) ", this._stockOrgIds.Count);
                    // The distinct org ids are bound to @OrgId, which the split-function subquery
                    // reads.
                    lstPragms.Add(new SqlParam("@OrgId", KDDbType.udt1, this._stockOrgIds.Distinct<long>().ToArray<long>()));
                }
                else
                {
                    winFiled = winFiled.Replace("S.FSTOCKORGID", "TOAD.FSUBORGID");
                }
                string temPorRyTable = RptHelper.CreateTmpTableName(this.Context, this.tbNameList);

                // The INSERT below names these twelve columns and fills them with T.*, so the
                // result table's column order has to follow this list.
                stepSql = string.Format(@"CREATE TABLE {0} (FSTRPERIOD VARCHAR(10),
FSTOCKORGID INT NOT NULL DEFAULT(0),
FMATERIALID INT,
FCARGOOWNERTYPE VARCHAR(36),
FCARGOOWNERID INT,
FSTOCKID INT,
FAMOUNT DECIMAL(23,10),
FQTY  DECIMAL(23,10),
FACCTSYSTEMID INT NOT NULL DEFAULT(0),
FACCTPOLICYID INT NOT NULL DEFAULT(0),
FYEAR INT NOT NULL DEFAULT(0),
FPERIOD INT NOT NULL DEFAULT(0)
)", temPorRyTable);
                DBUtils.Execute(this.Context, stepSql);

                stepSql = string.Format(@"INSERT INTO {4} (FSTRPERIOD,FSTOCKORGID,FMATERIALID,FCARGOOWNERTYPE,FCARGOOWNERID,FSTOCKID,FAMOUNT,FQTY,FACCTSYSTEMID,FACCTPOLICYID,FYEAR,FPERIOD)
SELECT /*+ cardinality(T {0})*/ T.* FROM {1} T INNER JOIN (SELECT TBK.FACCTSYSTEMID,TBK.FACCTPOLICYID,AP.FYEAR,AP.FPERIOD,TBK.FSTOCKORGID 
        FROM T_BD_ACCOUNTCALENDAR AC INNER JOIN T_BD_ACCOUNTPERIOD AP ON AC.FID=AP.FID INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTCALENDARID = AC.FID
       INNER JOIN (SELECT TOAE.FACCTSYSTEMID,TOAE.FDEFACCTPOLICY AS FACCTPOLICYID,TOAD.FSUBORGID AS FSTOCKORGID
			   FROM T_ORG_ACCTSYSENTRY TOAE INNER JOIN T_ORG_ACCOUNTSYSTEM TOA ON TOAE.FACCTSYSTEMID=TOA.FACCTSYSTEMID 
			   LEFT JOIN T_ORG_ACCTSYSDETAIL TOAD ON TOAE.FENTRYID=TOAD.FENTRYID 
			  WHERE {2} AND TOA.FISDEFAULT = '1' AND TOA.FFORBIDORID = 0
              )  TBK ON TBK.FACCTPOLICYID=PL.FACCTPOLICYID  WHERE AP.FPERIODSTARTDATE <= {3} AND AP.FPERIODENDDATE >= {3}) TP 
         ON T.FACCTSYSTEMID= TP.FACCTSYSTEMID AND T.FACCTPOLICYID = TP.FACCTPOLICYID AND T.FSTOCKORGID = TP.FSTOCKORGID
        AND (T.FYEAR < TP.FYEAR OR (T.FYEAR = TP.FYEAR AND T.FPERIOD <= TP.FPERIOD))", TableLength, result, winFiled, Kingdee.BOS.Util.DateTimeFormatUtils.ToKSQlFormat(this.queryDate), temPorRyTable);
                // TableLength now holds the number of rows copied and feeds the cardinality hint
                // of the final insert.
                TableLength = DBUtils.Execute(this.Context, stepSql, lstPragms);

                // The index covers material, period, org and owner, the columns used by the MAX
                // grouping and the join back.
                stepSql = string.Format(@"CREATE INDEX IX{0} ON {1}(FMATERIALID,FSTRPERIOD,FSTOCKORGID,FCARGOOWNERTYPE,FCARGOOWNERID)", temPorRyTable.Replace("TMP", ""), temPorRyTable);
                DBUtils.Execute(this.Context, stepSql);

                // The subquery is aliased TD1 so its grouping columns stay apart from the outer
                // TD. Its key lists are rewritten from "TD." to "TD1.".
                stepSql = string.Format(@"INSERT INTO {0}({3},FAMOUNT,FQTY,FPRICEDIGITS,FAMOUNTDIGITS)
SELECT /*+ cardinality(TD {1})*/ {4},TD.FAMOUNT,TD.FQTY,2 AS FPRICEDIGITS,2 AS FAMOUNTDIGITS 
FROM {2} TD INNER JOIN (SELECT MAX(TD1.FSTRPERIOD) FSTRPERIOD,{5} 
                   FROM {2} TD1 GROUP BY {6}) TM
ON TD.FSTRPERIOD = TM.FSTRPERIOD AND {7}", new object[]
				{
					this._tmpQcpTable,
					TableLength,
					temPorRyTable,
					string.Join(",", grp).Replace("TD.", ""),
					string.Join(",", grp),
					string.Join(",", grp).Replace("TD.", "TD1."),
					string.Join(",", partition).Replace("TD.", "TD1."),
					string.Join(" AND ", join)
				});
                DBUtils.Execute(this.Context, stepSql);

            }
            #endregion

            // As in CreateQcpTableData, digits are set after the insert and the index is built
            // last.
            UpdatePriceDigits();

            //生成索引
            CreateQcTbIndex();
            #endregion
        }

        /// <summary>
        /// 重设数量与金额小数位数
        /// </summary>
        private string UpdatePriceDigits()
        {
            // The service returns the name of a temp table holding each settlement org's local
            // currency. Its name is used in the FROM below and dropped at the end.
            string rateTypeCurrSql = IxbeNo.BD.Contracts.ServiceFactory.GetService<IxbeNo.BD.Contracts.FIN.IFINServiceForCommon>(this.Context).GetDefaultRateTypeAndCurrDataBySubOrgIds(this.Context, this._stkOrgIdCollect, 0L);
            // Takes price and amount digits from each org's local currency where the org matches
            // FSTOCKORGID. Unmatched rows keep their default of 2.
            string sql = string.Format(@"MERGE INTO {0} IT 
USING (SELECT T1.FSETTLEORGID,T2.FPRICEDIGITS,T2.FAMOUNTDIGITS 
         FROM {1} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID ) IT2 
ON (IT.FSTOCKORGID = IT2.FSETTLEORGID)
WHEN MATCHED THEN 
UPDATE SET IT.FPRICEDIGITS = IT2.FPRICEDIGITS,IT.FAMOUNTDIGITS=IT2.FAMOUNTDIGITS", _tmpQcpTable, rateTypeCurrSql);
            DBUtils.Execute(this.Context, sql);
            List<string> tableName = new List<string>();
            tableName.Add(rateTypeCurrSql);
            RptHelper.DropTmpTable(this.Context, tableName);
            // Returns the MERGE text; the callers shown ignore it.
            return sql;
        }

        /// <summary>
        /// 获取库存组织的当前会计期间
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection GetStkOrgAcctPeriod()
        {
            // Joins calendar periods to each org's default, non-forbidden accounting system and
            // its default policy. It keeps the period whose start and end bracket queryDate,
            // giving one row per org and policy. Orgs with no such system or no period covering
            // the date yield no row.
            DynamicObjectCollection dyCollection = null;
            string sql = string.Format(
@"SELECT TBK.FACCTSYSTEMID,TBK.FMAINORGID, TBK.FACCTPOLICYID,
AP.FYEAR,AP.FPERIOD,TBK.FSTOCKORGID, AC.FID AS FCALENDARID 
 FROM T_BD_ACCOUNTCALENDAR AC 
 INNER JOIN T_BD_ACCOUNTPERIOD AP ON AC.FID=AP.FID 
 INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTCALENDARID = AC.FID
 INNER JOIN 
 ( 
     SELECT TOAE.FACCTSYSTEMID,TOAE.FMAINORGID,TOAE.FDEFACCTPOLICY AS FACCTPOLICYID,TOAD.FSUBORGID AS FSTOCKORGID
     FROM T_ORG_ACCTSYSENTRY TOAE 
     INNER JOIN T_ORG_ACCOUNTSYSTEM TOA ON TOAE.FACCTSYSTEMID=TOA.FACCTSYSTEMID 
     LEFT JOIN T_ORG_ACCTSYSDETAIL TOAD ON TOAE.FENTRYID=TOAD.FENTRYID 
     WHERE TOA.FISDEFAULT = '1' AND TOAD.FSUBORGID in ( {0} ) AND TOA.FFORBIDORID = 0
 )  TBK ON TBK.FACCTPOLICYID=PL.FACCTPOLICYID
 AND AP.FPERIODSTARTDATE<={1} AND AP.FPERIODENDDATE>={1} ", _stkOrgIdCollect, Kingdee.BOS.Util.DateTimeFormatUtils.ToKSQlFormat(this.queryDate));
            dyCollection = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(Context, sql);
            return dyCollection;
        }

        /// <summary>
        /// 获取下一期
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection GetNextAcctPeriod(List<long> acctPolicyIds,int year,int period)
        {
            // Builds a six-character year-period key with the month zero-padded, for example 2024
            // and 3 giving "202403". The padding keeps the string comparison in date order.
            var yearPeriod = year.ToString() + (period > 9 ? period.ToString() : ("0" + period.ToString()));
            // For each policy, the periods with a key greater than the given one are numbered in
            // key order. ROWINDEX=1 keeps the earliest, so a policy with no later period returns
            // no row.
            string sql = @"SELECT TB.* FROM (SELECT b.FACCTPOLICYID AS FACCTPOLICYID,a.FYEAR,a.FPERIOD,ROW_NUMBER() OVER(PARTITION BY b.FACCTPOLICYID ORDER BY b.FACCTPOLICYID,CONVERT(VARCHAR(10),a.FYEAR)||(CASE WHEN a.FPERIOD>9 THEN CONVERT(VARCHAR(10),a.FPERIOD) ELSE '0'||CONVERT(VARCHAR(10),a.FPERIOD) END)) ROWINDEX  
                                  FROM T_BD_ACCOUNTPERIOD a JOIN T_FA_ACCTPOLICY b ON b.FACCTCALENDARID=a.FID
                                  WHERE b.FACCTPOLICYID IN ({0}) AND CONVERT(VARCHAR(10),a.FYEAR)||(CASE WHEN a.FPERIOD>9 THEN CONVERT(VARCHAR(10),a.FPERIOD) ELSE '0'||CONVERT(VARCHAR(10),a.FPERIOD) END)>'{1}') TB 
                                  WHERE TB.ROWINDEX=1";
            // The policy ids and key are formatted straight into the SQL text.
            sql = string.Format(sql,string.Join<long>(",", acctPolicyIds), yearPeriod);
            return Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(Context, sql);
        }

        /// <summary>
        /// 获取分页所依据的库存组织（及货主）数据
        /// </summary>
        /// <param name="strFlexSql"></param>
        /// <returns></returns>
        private DataTable FillPageDt(string strFlexSql)
        {
            string sqlGetNetCtrl = string.Empty;
            // When paging by owner, each distinct org and owner pair is a page. Rows sort by org,
            // then by owner type (suppliers at 100 after other types at 0, customers at 200 last),
            // then by owner number. Otherwise each distinct org is a page, and the constant
            // FORDERBY keeps the same column shape.
            if (isSplitPageByOwner)
            {
                // strFlexSql sits between the table alias and WHERE, so it has to be join text or
                // empty. _filterStr has to be a valid condition, because WHERE is always emitted.
                sqlGetNetCtrl = string.Format(@" 
                                        SELECT 
                                        DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,FOWNERID,FOwnerNumber,FOwnerName
                                        ,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS FORDERBY
                                        FROM {0} TV {1}
                                        WHERE {2}
                                        ORDER BY FSTOCKORGID,FORDERBY,FOwnerNumber ", _tmpInvTable, strFlexSql, _filterStr);
            }
            else
            {
                sqlGetNetCtrl = string.Format(@" 
                                        SELECT 
                                        DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName
                                        ,0 AS FORDERBY
                                        FROM {0} TV {1}
                                        WHERE {2}
                                        ORDER BY FSTOCKORGID,FORDERBY ", _tmpInvTable, strFlexSql, _filterStr);
            }


            // Only the first table of the result set is used.
            DataTable dtMainData = DBUtils.ExecuteDataSet(this.Context, sqlGetNetCtrl).Tables[0];//获取数据
            // Clears the busy flag once the page data has been read.
            _isBusy = false;
            return dtMainData;
        }
    }
}
