/*
 * Looks up inventory and accounting data for supply-chain code: the current accounting period of a
 * stock organization's book, the latest current-period start date per stock organization, whether
 * price or discount lists carry a currency, exchange rates between currencies, localized enum
 * items, and hook-log bill numbers for upstream bills. Most methods build SQL text, run it through
 * DBUtils with parameters, and map the rows into a JSON object, key-value pairs or a dictionary.
 * The batch methods create a session temp table inside a SessionScope, fill it, enrich or filter
 * it with further statements, read it and drop it before returning. CheckDate combines the results
 * of GetStkCloseDateByOrgId, GetMaxCloseDateByOrgId and the stock start date to decide whether a
 * bill date is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.App;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;
using System.Data;

namespace IxbeNo.SCM.App.Core
{
    public partial class CommonService : ICommonService
    {
        #region 会计期间 

        /// <summary>
        /// 获取库存组织主财务组织当前会计期间
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">组织内码</param>
        /// <returns>返回组织会计期间</returns>
        /// <remarks>
        /// JSONObject.Value  PeriodId 期间ID
        ///                   Year     年
        ///                   Period   期间
        ///                   StartDate期间开始日期
        ///                   EndDate  期间结束日期
        /// </remarks>
        public JSONObject GetStockOrgMainCurPeriodInfo(Context ctx, long orgId)
        {
            // Null means "no period found"; every early exit below returns this null rather than
            // an empty object.
            JSONObject periodInfoObj = null;
            // Ids of zero or below are rejected without touching the database.
            if (orgId < 1)
            {
                return periodInfoObj;
            }
            StringBuilder strSql = new StringBuilder();

            // The same parameter serves both of the first two queries, since both filter on
            // T3.FSUBORGID.
            SqlParam param = new SqlParam("@OrgId", DbType.Int64, orgId);

            // 查找库存组织对应的核算账簿
            strSql.AppendLine("SELECT T4.FPERIODID AS FPERIODID");
            // Walks from the accounting system through its entries and their detail rows, where
            // the stock organization appears as FSUBORGID, to the account book of the entry's main
            // organization, and reads that book's FPERIODID.
            strSql.AppendFormat("  FROM {0} TS INNER JOIN {1} T2 ON TS.FACCTSYSTEMID = T2.FACCTSYSTEMID\n",
                "T_ORG_ACCOUNTSYSTEM", "T_ORG_ACCTSYSENTRY");
            strSql.AppendFormat(" INNER JOIN {0} T3 ON T2.FENTRYID = T3.FENTRYID\n",
                "T_ORG_ACCTSYSDETAIL");
            strSql.AppendFormat(" INNER JOIN {0} T4 ON TS.FACCTSYSTEMID = T4.FACCTSYSTEMID  AND T2.FMAINORGID = T4.FACCOUNTORGID\n",
                "T_BD_ACCOUNTBOOK");
            // 核算组织与库存组织是一对一的关系，即使核算组织类型为总部和会计核算体系，也只对应一个核算账簿
            strSql.AppendLine(" WHERE T3.FSUBORGID = @OrgId AND TS.FISDEFAULT = '1' AND T2.FACOUNTTYPE = '1' AND T4.FBOOKTYPE = '1' ");
            // The default 0 comes back when no book matches; if several match, only the first
            // value of the result is used.
            long periodId = DBUtils.ExecuteScalar<long>(ctx, strSql.ToString(), 0, param);

            // Zero means no qualifying account book, so there is no period to describe.
            if (periodId == 0)
            {
                return periodInfoObj;
            }

            // 查找核算账簿级的会计期间
            strSql.Clear();
            // Repeats the same joins and adds the system-profile rows of that book (category GL,
            // org 0), returning value/key pairs that the loop below sorts by key.
            strSql.AppendLine("SELECT T5.FVALUE , T5.FKey ");
            strSql.AppendFormat(" FROM {0} TS INNER JOIN {1} T2 ON TS.FACCTSYSTEMID = T2.FACCTSYSTEMID\n ",
                "T_ORG_ACCOUNTSYSTEM", "T_ORG_ACCTSYSENTRY");
            strSql.AppendFormat(" INNER JOIN {0} T3 ON T2.FENTRYID = T3.FENTRYID\n",
                "T_ORG_ACCTSYSDETAIL");
            strSql.AppendFormat(" INNER JOIN {0} T4 ON TS.FACCTSYSTEMID = T4.FACCTSYSTEMID  AND T2.FMAINORGID = T4.FACCOUNTORGID\n",
                "T_BD_ACCOUNTBOOK");
            strSql.AppendFormat(" INNER JOIN {0} T5 ON T5.FACCOUNTBOOKID = T4.FBOOKID\n",
                "T_BAS_SYSTEMPROFILE");
            strSql.AppendLine("           WHERE T3.FSUBORGID = @OrgId AND TS.FISDEFAULT = '1' AND T2.FACOUNTTYPE = '1' AND T4.FBOOKTYPE = '1' AND T5.FCATEGORY = 'GL' AND T5.FORGID = 0 AND T5.FACCOUNTBOOKID = T4.FBOOKID ");
            // Only the current-year and current-period keys are fetched, so the reader loop sees
            // no other rows.
            strSql.AppendLine("           AND T5.FKEY IN ('CurrentYear','CurrentPeriod') ");
            // Both stay 0 when their profile key is missing, which the check after the loop uses
            // as "not found".
            int year = 0;
            int period = 0;
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql.ToString(), param))
            {
                while (dataReader.Read())
                {
                    // Column 1 holds the key and column 0 the value; keys compare
                    // case-insensitively. If rows for more than one book come back, later rows
                    // overwrite earlier ones.
                    if (StringUtils.EqualsIgnoreCase(dataReader[1].ToString(), "CurrentYear"))
                    {
                        year = Convert.ToInt32(dataReader[0]);
                    }
                    else if (StringUtils.EqualsIgnoreCase(dataReader[1].ToString(), "CurrentPeriod"))
                    {
                        period = Convert.ToInt32(dataReader[0]);
                    }
                }
                dataReader.Close();
            }

            // A book without either profile value has no usable current period, so null is
            // returned.
            if (year == 0 || period == 0)
            {
                return periodInfoObj;
            }

            // 查找对应的会计期间的信息

            strSql.Clear();
            // Confirms the period row whose FID is the book's period id and whose year and period
            // match the profile values, and reads its start and end dates.
            strSql.AppendFormat(@"SELECT FPERIODSTARTDATE, FPERIODENDDATE FROM {0} WHERE FID= @PeriodId AND FYear = @Year AND FPeriod = @Period", 
                "T_BD_ACCOUNTPERIOD");
            
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@PeriodId", DbType.Int64, periodId));
            sqlParams.Add(new SqlParam("@Year", DbType.Int32, year));
            sqlParams.Add(new SqlParam("@Period", DbType.Int32, period));

            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql.ToString(), sqlParams))
            {
                // Only the first row is read; with no matching period row the method still returns
                // null.
                if (dataReader.Read())
                {
                    // The object is built only after all three lookups succeed, so callers receive
                    // either null or every key listed in the remarks.
                    periodInfoObj = new JSONObject();
                    periodInfoObj.Put("PeriodId", periodId);
                    periodInfoObj.Put("Year", year);
                    periodInfoObj.Put("Period", period);
                    periodInfoObj.Put("StartDate", Convert.ToDateTime(dataReader[0]));
                    periodInfoObj.Put("EndDate", Convert.ToDateTime(dataReader[1]));
                }
                dataReader.Close();
            }

            return periodInfoObj;
        }

        #endregion

        #region 库存关账日期
        /// <summary>
        /// 获取库存组织最近关账截至日期（返回KeyValuePair类型，KEY为OrgId,VALUE为设置的最大关账截至日期）
        /// 获取到调用组件，获取货主核算组织对应账簿会计期间关账截至日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgIds">库存组织集合</param>
        /// <returns>返回KeyValuePair类型，KEY为OrgId,VALUE为设置的最大关账截至日期</returns>
        /// <remarks>
        /// 如果库存组织 A 与核算组织A″ 对应同一核算账簿,该方法获取的是当前组织的会计期间最近关账截至日期
        /// 如果库存组织 A 与核算组织A' 对应不同核算账簿,该方法获取的是当前组织对应核算账簿的会计期间最近关账截至日期
        /// </remarks>
        public IEnumerable<KeyValuePair<long, DateTime>> GetStockOrgMaxFinCloseDate(Context ctx, IEnumerable<long> orgIds)
        {
            // Null or empty input returns null, not an empty list, so callers must check for null.
            if (orgIds == null || orgIds.Count() < 1)
            {
                return null;
            }
            // The scope holds the session temp table created below for the duration of this block.
            using (new SessionScope())
            {
                // 库存组织与核算账簿的关系如下
                // T_org_AccountSystem 核算体系 + T_Org_AcctSysEntry 核算体系分录 + T_Org_AcctSysDetail 核算组织 + T_BD_AccountBook 核算账簿 
                // 即 库存组织 -> 核算组织 -> 核算账簿 一对多 一对多
                // 获取的对应的核算账簿有多个，正常来说这些核算账簿对应的当前会计期间的关账截至日期应是相同，
                //      为获取准确的当前期间关账截至日期，获取时通过库存组织，核算账簿，会计期间进行取数


                string sqlTemplateT1 = " ( FORGID INT NOT NULL DEFAULT(0), \r\n                FBOOKID INT NOT NULL DEFAULT(0), \r\n                FPERIODID INT NOT NULL DEFAULT(0), \r\n                FYEAR INT NULL, \r\n                FPERIOD INT NULL, \r\n                FSTARTDATE DATETIME NULL)";
               
                // The returned name is the actual table used by every later statement. Year,
                // period and start date are left null by the insert and filled by the updates.
                string tableNameT1 = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_ORGMAXFINCLOSEDATE", sqlTemplateT1);

                List<string> sqlList = new List<string>();

                // Inserts one row per stock organization and account book. The ids arrive as one
                // parameter split by fn_StrSplit, and the cardinality hint is the id count. An
                // organization with two books gets two rows; one with no book gets none and so
                // produces no pair in the result.
                string strSql = string.Format(@"INSERT INTO {0} (FORGID, FBOOKID, FPERIODID) 
                SELECT T3.FSUBORGID, T4.FBOOKID, T4.FPERIODID 
                  FROM {1} TS INNER JOIN {2} T2 ON TS.FACCTSYSTEMID = T2.FACCTSYSTEMID 
                 INNER JOIN {3} T3 ON T2.FENTRYID = T3.FENTRYID  
                 INNER JOIN {4} T4 ON TS.FACCTSYSTEMID = T4.FACCTSYSTEMID  AND T2.FMAINORGID = T4.FACCOUNTORGID  
                 INNER JOIN (SELECT /*+ cardinality(b {5})*/ FID FROM table(fn_StrSplit(@FID, ',', 1)) b) T5 ON T5.FID = T3.FSUBORGID ",
                        tableNameT1, "T_ORG_ACCOUNTSYSTEM", "T_ORG_ACCTSYSENTRY",
                        "T_ORG_ACCTSYSDETAIL", "T_BD_ACCOUNTBOOK", orgIds.Count());

                // The ids are passed as a whole array in a single integer-table parameter instead
                // of one parameter per id.
                SqlParam orgIdsParam = new SqlParam("@FID", KDDbType.udt_inttable, orgIds.ToArray());

                DBUtils.Execute(ctx, strSql, orgIdsParam);

                // The index on FBOOKID serves the per-book lookups in the year and period updates.
                strSql = string.Format(@"CREATE INDEX IDX_TM_STK_ORGMAXFINCDATE_BK ON {0} (FBOOKID) ", tableNameT1);
                DBUtils.CreateSessionTemplateTableIndex(ctx, strSql);


                // Correlated update: when no profile row matches a book, the subquery yields
                // nothing and FYEAR becomes null.
                strSql = string.Format(@"UPDATE {0} SET (FYEAR) = 
                (SELECT TO_INT(T1.FVALUE) FROM {1} T1 
                  WHERE {0}.FBOOKID = T1.FACCOUNTBOOKID AND T1.FCategory = 'GL' AND T1.FORGID = 0 AND T1.FKey = 'CurrentYear')",
                    tableNameT1, "T_BAS_SYSTEMPROFILE");
                sqlList.Add(strSql);

                strSql = string.Format(@"UPDATE {0} SET (FPERIOD) = 
                (SELECT TO_INT(T1.FVALUE) FROM {1} T1 
                  WHERE {0}.FBOOKID = T1.FACCOUNTBOOKID AND T1.FCategory = 'GL' AND T1.FORGID = 0 AND T1.FKey = 'CurrentPeriod')",
                    tableNameT1, "T_BAS_SYSTEMPROFILE");
                sqlList.Add(strSql);

                // Start dates match only when the period row agrees on period id, year and period;
                // a null year or period leaves FSTARTDATE null.
                strSql = string.Format(@"UPDATE {0} SET (FSTARTDATE) = 
                ( SELECT T1.FPERIODSTARTDATE FROM {1} T1 
                   WHERE {0}.FPERIODID = T1.FID AND {0}.FYEAR = T1.FYEAR AND {0}.FPERIOD = T1.FPERIOD)",
                    tableNameT1, "T_BD_ACCOUNTPERIOD");
                sqlList.Add(strSql);

                // The three updates run in the order they were added, which matters because the
                // start-date update reads FYEAR and FPERIOD written by the first two.
                DBUtils.ExecuteBatch(ctx, sqlList, sqlList.Count);

                // MAX ignores nulls, so an organization gets the latest start date among its
                // books, or null if none of them resolved one.
                strSql = string.Format(@"SELECT FORGID, MAX(FSTARTDATE) FROM {0} GROUP BY FORGID ", tableNameT1);
                    
                List<KeyValuePair<long, DateTime>> dataList = new List<KeyValuePair<long, DateTime>>();

                using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql))
                {
                    while (dataReader.Read())
                    {
                        // A null maximum becomes KDTimeZone.MaxSystemDateTime, the value CheckDate
                        // treats as "no date set". Example: books with start date D and null give
                        // D; two null books give MaxSystemDateTime.
                        dataList.Add(new KeyValuePair<long, DateTime>(Convert.ToInt64(dataReader[0]), 
                            dataReader[1] is DBNull ? KDTimeZone.MaxSystemDateTime : Convert.ToDateTime(dataReader[1])));
                    }
                    dataReader.Close();
                }

                DBUtils.DropSessionTemplateTable(ctx, tableNameT1);

                // Each pair holds a stock organization id and the latest current-period start date
                // found across its books.
                return dataList;
            }
        }

        /// <summary>
        /// 获取库存组织最近关账截至日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">库存组织内码</param>
        /// <returns>返回库存组织最近关账截至日期</returns>
        /// <remarks>
        /// 如果库存组织 A 与核算组织A″ 对应同一核算账簿,该方法获取的是当前组织的会计期间最近关账截至日期
        /// 如果库存组织 A 与核算组织A' 对应不同核算账簿,该方法获取的是当前组织对应核算账簿的会计期间最近关账截至日期
        /// </remarks>
        public DateTime GetStockOrgMaxFinCloseDate(Context ctx, long orgId)
        {
            // An invalid id returns DateTime.MaxValue. An organization with no account book also
            // ends here, because the batch call then returns an empty list.
            DateTime maxFinCloseDate = DateTime.MaxValue;
            if (orgId < 1)
            {
                return maxFinCloseDate;
            }
            // Passing a one-element list guarantees the batch call gets non-empty input and so
            // does not return null.
            IEnumerable<KeyValuePair<long, DateTime>> datas = GetStockOrgMaxFinCloseDate(ctx, new List<long> { orgId });
            if (datas.Count() > 0)
            {
                // Grouping by organization gives at most one pair for a single id, so the first
                // pair is the answer.
                maxFinCloseDate = datas.ToArray()[0].Value;
            }
            return maxFinCloseDate;
        }
        #endregion

        /// <summary>
        /// 根据采购价格表（折扣表）内码获取相应单据体中的币别
        /// </summary>
        /// <param name="context">当前上下文环境类</param>
        /// <param name="strType">单据类型（采价表或折扣表）</param>
        /// <param name="iTypeId">价格表（折扣表）内码</param>
        /// <param name="iCurrId">币别Id</param>
        public bool GetCurrFlag(Context context, string strType, long iTypeId, long iCurrId)
        {
            // The result stays true unless the lookup below finds no row.
            bool bRes = true;
            // 采价表或折拍表
            string type = "";
            // 折扣表
            if (StringUtils.EqualsIgnoreCase(strType, "DISCOUNT"))
            {
                type = "T_PUR_DISCOUNTLIST";
            }
            // 采价表
            else
            {
                type = "T_PUR_PRICELIST";
            }
            // "top 1 1" yields 1 when a list header with this id has this currency, and no row
            // otherwise.
            string sql = string.Format(@"select top 1 1 from {0} ", type);
            sql = string.Format(sql + @" where  fid =@Id and fcurrencyid=@currencyId");

            List<SqlParam> paraes = new List<SqlParam>();

            paraes.Add(new SqlParam("@currencyId", DbType.Int64, iCurrId));
            paraes.Add(new SqlParam("@Id", DbType.Int64, iTypeId));
            // 得到信息
            int ires = DBUtils.ExecuteScalar<int>(context, sql, 0, paraes.ToArray());
            if (ires == 0)
            {
                bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// 批量计算时：根据获取未能取到单价或折扣率的价目表内码与币别对应关系
        /// </summary>
        /// <param name="priceTypeCurrencys">价目表（折扣表）内码与币别的对应关系</param>
        public IEnumerable<KeyValuePair<long, long>> GetNotFetchPriDisCurrency(Context context, string strType, IEnumerable<KeyValuePair<long, long>> priceTypeCurrencys)
        {
            // Null or empty input returns null rather than an empty sequence.
            if (priceTypeCurrencys == null || priceTypeCurrencys.Count() < 1)
            {
                return null;
            }
            // 采价表或折拍表
            string type = "";
            // 折扣表
            if (StringUtils.EqualsIgnoreCase(strType, "DISCOUNT"))
            {
                type = "T_PUR_DISCOUNTLIST";
            }
            // 采价表
            else
            {
                type = "T_PUR_PRICELIST";
            }


            using (new SessionScope())
            {
                // A two-column session table holds the id/currency pairs to test.
                string sqlTempTable = " ( FID INT NOT NULL DEFAULT(0), FCURRENCYID INT NOT NULL DEFAULT(0) ) ";

                string strtableName = DBUtils.CreateSessionTemplateTable(context, "TM_PUR_GETNOFETPRIDISCUR", sqlTempTable);

                // The DataTable takes the session table's name and matching column names, and its
                // rows are then bulk-inserted into that table.
                DataTable tmpdt = new DataTable(strtableName);
                tmpdt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FID", DefaultValue = 0, DataType = typeof(long) });
                tmpdt.Columns.Add(new DataColumn { AllowDBNull = false, ColumnName = "FCURRENCYID", DefaultValue = 0, DataType = typeof(long) });

                // Duplicate pairs are inserted as separate rows, so an unmatched duplicate is
                // returned once per occurrence.
                foreach (KeyValuePair<long, long> dataPair in priceTypeCurrencys)
                {
                    DataRow newRow = tmpdt.NewRow();
                    newRow["FID"] = dataPair.Key;
                    newRow["FCURRENCYID"] = dataPair.Value;
                    tmpdt.Rows.Add(newRow);
                }

                DBUtils.BulkInserts(context, tmpdt);

                // Anti-join: keeps the pairs for which the chosen list table has no header with
                // that id and currency. Example: input (10,1) and (10,2) where list 10 uses
                // currency 1 returns only (10,2). The hint uses the inserted row count.
                string sqlStr = string.Format(@"SELECT /*+ cardinality(T1 {0})*/ T1.* FROM {1} T1 WHERE NOT EXISTS (SELECT 1 FROM {2} T2 WHERE T1.FId = T2.fid AND T1.FCurrencyId = T2.fcurrencyid)",
                        tmpdt.Rows.Count, strtableName, type);

                List<KeyValuePair<long, long>> dataList = new List<KeyValuePair<long, long>>();
                using (IDataReader dataReader = DBUtils.ExecuteReader(context, sqlStr))
                {
                    while (dataReader.Read())
                    {
                        // T1.* returns FID then FCURRENCYID, which become the key and value of
                        // each pair.
                        dataList.Add(new KeyValuePair<long, long>(Convert.ToInt64(dataReader[0]), Convert.ToInt64(dataReader[1])));
                    }
                    dataReader.Close();
                }

                DBUtils.DropSessionTemplateTable(context, strtableName);

                return dataList;
            }
        }

        /// <summary>
        /// 获取主核算账簿汇率表
        /// </summary>
        private DynamicObjectCollection GetMainAcctBookForOrgBatchExchange(Context ctx, long accountOrgID, DateTime dt)
        {
            // Returns every rate row of the rate types assigned to the organization through
            // v_org_orgratetype, read from v_cre_newrate; the lookup filters only on the
            // organization id.
            string sqlStr = @"select b.* from v_org_orgratetype a
       inner join v_cre_newrate b on a.FRATETYPEID=b.FRATETYPEID
        where a.forgid= @OrgId
       ";
            SqlParam param = new SqlParam("@OrgId", DbType.Int64, accountOrgID);
            // The query runs as plain text with the single organization parameter, and the rows
            // come back as dynamic objects.
            return DBUtils.ExecuteDynamicObject(ctx, sqlStr, null, null, CommandType.Text, param);
        }

        /// <summary>
        /// 获取两种币别之间的换算汇率
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="accMainOrgId">主题核算账簿Id</param>
        /// <param name="tocyId">被换算币别</param>
        /// <param name="fromcyId">换算前币别</param>
        public decimal GetExchangeRate(Context ctx, long accMainOrgId, long tocyId, long fromcyId)
        {
            // The same currency on both sides needs no lookup, so rate 1 is returned without
            // querying.
            if (tocyId == fromcyId)
            {
                return (decimal)1;
            }

            Dictionary<long, DynamicObjectCollection> cutOffDateRateTable = new Dictionary<long, DynamicObjectCollection>();
            DynamicObjectCollection dataEntities = null;
            // Reads the server's system time, which is passed on to the rate-table fetch.
            DateTime cutCurDate = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            dataEntities = GetMainAcctBookForOrgBatchExchange(ctx, accMainOrgId, cutCurDate);
            cutOffDateRateTable.Add(accMainOrgId, dataEntities);

            // The lookup below either finds a rate for the pair or throws, so this method never
            // returns a default rate.
            return GetRateFromExchangeTable(dataEntities, tocyId, fromcyId);
        }

        /// <summary>
        /// 新增获取汇率方法，接受指定表的转换
        /// </summary>
        private decimal GetRateFromExchangeTable(DynamicObjectCollection exchangeRateTabel, long tocyId, long fromcyId)
        {
            // This repeats the same-currency shortcut for callers that pass a table directly.
            if (tocyId == fromcyId)
            {
                return 1.0M;
            }

            // 先判断是汇率表中有符合被换算币别和需换算币别的记录
            DynamicObject dyBill = exchangeRateTabel.Where((p) => ((Convert.ToInt64(p["fcyforid"]) == fromcyId)
                && (Convert.ToInt64(p["fcytoid"]) == tocyId))).FirstOrDefault();
            // A row from fromcyId to tocyId is used as stored.
            if (dyBill != null)
            {
                return Convert.ToDecimal(dyBill["fexchangerate"]);
            }

            // 汇率表中有符合需换算币别和被换算币别的记录
            dyBill = exchangeRateTabel.Where((p) => ((Convert.ToInt64(p["fcyforid"]) == tocyId)
                && (Convert.ToInt64(p["fcytoid"]) == fromcyId))).FirstOrDefault();
            // Otherwise a row in the reverse direction is inverted: a stored rate of 8 from tocyId
            // to fromcyId gives 1/8 = 0.125.
            if (dyBill != null)
            {
                return 1.0M / Convert.ToDecimal(dyBill["fexchangerate"]);
            }

            // With no row in either direction, a KDException carrying a localized message stops
            // the conversion.
            throw new KDException("", ResManager.LoadKDString("金额换算找不到对应的换算汇率，请检查汇率体系数据",
                "004001030001813", SubSystemType.SCM));
        }

        #region 获取枚举类值
        /// <summary>
        /// 枚举数据库表存储的Id
        /// 通过Id获得该枚举的所有枚举值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="enumID">枚举项的实体内码</param>
        /// <returns>该枚举项的所有枚举值：枚举EnumItem中定义的枚举值，Caption为本地化语言的显示文本，保持传入的实体的Megadata结构类型不变</returns>
        public List<EnumItem> GetEnumItem(Context ctx, string enumID)
        {
            //返回值
            List<EnumItem> listEnumItem = new List<EnumItem>();

            //构造sql语句
            string strSql = string.Format("SELECT A.FENUMID,A.FVALUE,B.FCAPTION,A.FSEQ FROM T_META_FORMENUMITEM A INNER JOIN T_META_FORMENUMITEM_L B ON A.FENUMID=B.FENUMID WHERE B.FLOCALEID={0} AND A.FID=@FID ORDER BY A.FSEQ", ctx.UserLocale.LCID);
            // The query joins each enum item to its caption in the user's locale and orders by
            // FSEQ; items without a caption in that locale are left out by the inner join.
            SqlParam param = new SqlParam("@FID", DbType.String, enumID);
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, param))
            {
                //遍历sql语句的执行结果集，添加进返回列表对象
                while (reader.Read())
                {
                    // Each row becomes a new EnumItem on a fresh DynamicObject, with its caption
                    // tagged with the user's locale id.
                    listEnumItem.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType))
                    {
                        EnumId = reader["FENUMID"].ToString()
                        ,
                        Value = reader["FVALUE"].ToString()
                        ,
                        Caption = new LocaleValue(reader["FCAPTION"].ToString(), ctx.UserLocale.LCID)
                        ,
                        Seq = Convert.ToInt32(reader["FSEQ"])
                    });
                }
                reader.Close();
            }

            return listEnumItem;
        }
        #endregion

        #region 上游单据钩稽单据
        /// <summary>
        /// 获取上游单据对应的钩稽单据单号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formID">上游单据标识</param>
        /// <param name="BillIds">上游单据id集合</param>
        /// <remarks>
        /// ReturnValue:Key 上游单据Id  Val StringBuilder 下标
        /// </remarks>
        public Dictionary<long, StringBuilder> GetBillHookBillNo(Context ctx, string formID, List<long> BillIds)
        {
            // An empty dictionary is returned for an empty id list and for unsupported forms.
            Dictionary<long, StringBuilder> hooksIdHookBillNums = new Dictionary<long, StringBuilder>();
            if (BillIds.Count < 1)
            {
                return hooksIdHookBillNums;
            }

            string drivenTable = "";
            // Only two form ids are recognized, compared case-insensitively through
            // ToUpperInvariant; any other form returns the empty dictionary.
            switch (formID.ToUpperInvariant())
            {
                case "STK_INSTOCK":
                    drivenTable = "T_STK_INSTOCK";
                    break;
                case "PUR_MRB":
                    drivenTable = "T_PUR_MRB";
                    break;
                default:
                    return hooksIdHookBillNums;
            }

            // 将已经钩稽的单据挨着放到字典中
            foreach (long hooksId in BillIds)
            {
                // Every id gets an empty builder before the query so the indexer below always
                // finds its key; a duplicate id in BillIds makes Add throw.
                hooksIdHookBillNums.Add(hooksId, new StringBuilder());
            }

            // Joins the split id list to the bill header, then to hook-log entries with the same
            // bill type that point at the bill, then to the log header, whose FBILLNO is the hook
            // bill number. DISTINCT drops repeated id/number pairs.
            string strSql = string.Format(@" SELECT /*+ cardinality(T1 {0})*/ DISTINCT T1.FID AS FSTOCKBILLID, T4.FBILLNO AS FHOOKBILLNO 
    FROM table(fn_StrSplit(@FID, ',', 1)) T1 
    INNER JOIN {1} T2 ON T2.FID = T1.FID 
    INNER JOIN T_HS_PURHOOKLOGENTRY T3 ON T3.FBillTypeID = T2.FBillTypeID AND T3.FHOOKEDBILLID = T1.FID 
    INNER JOIN T_HS_PURHOOKLOG T4 ON T4.FID = T3.FID ", BillIds.Count, drivenTable);
            SqlParam param = new SqlParam("@FID", DbType.String, BillIds.ToArray());

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, param))
            {
                //遍历sql语句的执行结果集，添加进返回列表对象
                while (reader.Read())
                {
                    long stockBillId = Convert.ToInt64(reader["FStockBillID"]);

                    // Each number is written with a leading comma, so hook logs A and B give
                    // ",A,B"; bills without hooks keep an empty builder.
                    hooksIdHookBillNums[stockBillId].AppendFormat(",{0}", Convert.ToString(reader["FHookBillNo"]));

                }
                reader.Close();
            }

            return hooksIdHookBillNums;
        }
        #endregion

        #region 校验日期
        /// <summary>
        /// 校验单据日期（返回空串为通过，非空串为不通过，串为不通过原因）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgID">库存组织Id</param>
        /// <param name="ownerID">货主Id</param>
        /// <param name="ownerType">货主类型</param>
        /// <param name="billNo">单据编号</param>
        /// <param name="dateTime">单据日期</param>
        /// <returns>string 校验文本提示,如果为空表示校验通过</returns>
        public string CheckDate(Context ctx, long stockOrgID, long ownerID, string ownerType, string billNo, DateTime dateTime)
        {
            // An empty string means the date passed; any text is the reason it failed.
            string rltStr = string.Empty;
            // The bill date is converted between the system and current-user time zones before any
            // comparison.
            DateTime checkTime = ctx.SystemTimeZone.ConvertTime(dateTime, ctx.CurrentUserTimeZone);
            // KDTimeZone.MaxSystemDateTime from this lookup is treated below as "stock
            // organization has no close date".
            DateTime stkCloseDate = Convert.ToDateTime(this.GetStkCloseDateByOrgId(ctx, stockOrgID));
            // Only the exact, case-sensitive owner type "BD_OwnerOrg" adds the owner's accounting
            // close date to the checks.
            if (ownerType == "BD_OwnerOrg")
            {
                // The owner id is looked up with the "HS" argument, and the first returned pair is
                // taken as its close date.
                IEnumerable<KeyValuePair<long, DateTime>> orgAcctMaxFinCloseDatePairs = GetMaxCloseDateByOrgId(ctx, new long[] { ownerID }, "HS");
                //这个变量主要用于记录货主核算组织在所属核算系统的最大关账截至日期，为了后续公共代码的处理，不对其重复赋值
                DateTime orgAcctMaxFinCloseDate = KDTimeZone.MaxSystemDateTime;
                if (orgAcctMaxFinCloseDatePairs != null && orgAcctMaxFinCloseDatePairs.Count() > 0)
                {
                    orgAcctMaxFinCloseDate = orgAcctMaxFinCloseDatePairs.ToArray()[0].Value;
                }

                // With no accounting close date the checks match those for other owner types.
                if (orgAcctMaxFinCloseDate == KDTimeZone.MaxSystemDateTime)
                {
                    // 货主核算组织都没有设置关账日期
                    if (stkCloseDate == KDTimeZone.MaxSystemDateTime)
                    {
                        // With no stock close date, the stock start date is the lower bound: the
                        // bill date must be on or after it, and a null start date means stock is
                        // not started.
                        StartStockService startStock = new StartStockService();
                        object obj = startStock.GetUpdateStockDate(ctx, stockOrgID);
                        if (obj != null)
                        {
                            if (checkTime < Convert.ToDateTime(obj))
                            {
                                rltStr = string.Format(ResManager.LoadKDString("单据日期{0}必须大于等于库存组织的库存启用日期{1}", "004001030000493", SubSystemType.SCM), checkTime.ToShortDateString(), Convert.ToDateTime(obj).ToShortDateString());
                            }
                        }
                        else
                        {
                            rltStr = ResManager.LoadKDString("库存组织未启用", "004001030003907", SubSystemType.SCM);
                        }
                    }
                    else if (checkTime <= stkCloseDate)
                    {
                        // The stock close date is strict: a bill dated exactly on the close date
                        // fails.
                        rltStr = string.Format(ResManager.LoadKDString("单据日期{0}必须大于库存组织的最后关账日期{1}", "004001030000496", SubSystemType.SCM), checkTime.ToShortDateString(), stkCloseDate.ToShortDateString());
                    }
                }
                else
                {
                    // 库存组织未设置关账日期
                    if (stkCloseDate == KDTimeZone.MaxSystemDateTime)
                    {
                        StartStockService startStock = new StartStockService();
                        object obj = startStock.GetUpdateStockDate(ctx, stockOrgID);

                        if (obj != null)
                        {
                            // Both bounds are inclusive here: a bill dated on the start date or on
                            // the accounting close date passes.
                            if (checkTime < Convert.ToDateTime(obj) || checkTime < orgAcctMaxFinCloseDate)
                            {
                                rltStr = string.Format(ResManager.LoadKDString("单据日期{0}必须大于等于库存组织的库存启用日期{1}和货主组织在核算系统最后关账日期{2}", "004001030003910", SubSystemType.SCM), checkTime.ToShortDateString(), Convert.ToDateTime(obj).ToShortDateString(), orgAcctMaxFinCloseDate.ToShortDateString());
                            }
                        }
                        else if (checkTime < Convert.ToDateTime(orgAcctMaxFinCloseDate))
                        {
                            // Without a stock start date, only the accounting close date is
                            // checked, inclusively.
                            rltStr = string.Format(ResManager.LoadKDString("单据日期{0}必须大于等于货主组织在核算系统最后关账日期{1}", "004001030003913", SubSystemType.SCM), checkTime.ToShortDateString(), orgAcctMaxFinCloseDate.ToShortDateString());
                        }
                    }
                    else if (checkTime <= stkCloseDate || checkTime < orgAcctMaxFinCloseDate)
                    {
                        // Mixed bounds: the bill date must be after the stock close date but may
                        // equal the accounting close date. Example: stock close C and accounting
                        // close A with C before A gives a date equal to A passing and a date equal
                        // to C failing.
                        rltStr = string.Format(ResManager.LoadKDString("单据日期{0}必须大于库存组织的最后关账日期{1}和货主组织在核算系统最后关账日期{2}", "004001030003916", SubSystemType.SCM), checkTime.ToShortDateString(), stkCloseDate.ToShortDateString(), orgAcctMaxFinCloseDate.ToShortDateString());
                    }
                }
            }
            else
            {
                // 库存组织未设置关账日期
                if (stkCloseDate == KDTimeZone.MaxSystemDateTime)
                {
                    // Other owner types are checked only against the stock start or close date,
                    // the same way as when the owner has no accounting close date.
                    StartStockService startStock = new StartStockService();
                    object obj = startStock.GetUpdateStockDate(ctx, stockOrgID);
                    if (obj != null)
                    {
                        if (checkTime < Convert.ToDateTime(obj))
                        {
                            rltStr = string.Format(ResManager.LoadKDString("单据日期{0}必须大于等于库存组织的库存启用日期{1}", "004001030000493", SubSystemType.SCM), checkTime.ToShortDateString(), Convert.ToDateTime(obj).ToShortDateString());
                        }
                    }
                    else
                    {
                        rltStr = ResManager.LoadKDString("库存组织未启用", "004001030003907", SubSystemType.SCM);
                    }
                }
                else if (checkTime <= stkCloseDate)
                {
                    rltStr = string.Format(ResManager.LoadKDString("单据日期{0}必须大于库存组织的最后关账日期{1}", "004001030000496", SubSystemType.SCM), checkTime.ToShortDateString(), stkCloseDate.ToShortDateString());
                }
            }
            // Only one message is produced, from whichever branch applied; an empty result means
            // every applicable check passed.
            return rltStr;
        }
        #endregion
    }
}
