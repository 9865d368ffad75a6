/*
 * Counts the negative-balance warnings for the stock workbench from the newest completed warn
 * calculation. GetWarnDataCount stores the warn arguments in a field, gets the permission service,
 * and narrows the stock organisations to those the user may view that have finished inventory
 * initialisation and that were picked in the filter. It then builds an organisation filter, either
 * an inline ID list or a split-function parameter, and passes it to GetStockNegativeWarnData. That
 * method finds the newest completed warn header and builds a SQL WHERE clause from the
 * quick-filter JSON. It counts the distinct material or dimension groups that are negative inside
 * the date range or were already negative just before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using IxbeNo.SCM.Core.Business.Args;
using Kingdee.BOS.JSON;

namespace IxbeNo.SCM.App.Core.Warn
{
    /// <summary>
    /// 库存负结余预警数据服务
    /// </summary>
    public class StockNegativeWarnDataService
    {
        /// <summary>
        /// Form ID used as the permission object when asking which organisations the user may view.
        /// </summary>
        private static readonly string PerFormID = "STK_StockNegativeRpt";
        private Context _ctx;  
        /// <summary>
        /// Set only by GetWarnDataCount. GetAllowOrgIds and GetStockNegativeWarnData read it, so
        /// they rely on that call having run first.
        /// </summary>
        private WarnSchemeArgs _warnArg;
        /// <summary>
        /// Assigned in GetWarnDataCount just before GetAllowOrgIds uses it.
        /// </summary>
        private IPermissionService _permitService;

        /// <summary>
        /// Only stores the context. The warn arguments and permission service stay null until
        /// GetWarnDataCount runs.
        /// </summary>
        public StockNegativeWarnDataService(Context ctx)
        {
            _ctx = ctx;
        }

        /// <summary>
        /// 获取警告数据条数
        /// </summary>
        /// <param name="warnArg"></param>
        /// <param name="dateTime">返回生成预警报告的时间(中间要空格)</param>
        /// <returns></returns>
        public long GetWarnDataCount(WarnSchemeArgs warnArg, out string dateTime)
        {
            dateTime = "";
            _warnArg = warnArg;
            // -1 is returned for bad arguments and when no organisation remains. Otherwise the
            // value comes from GetStockNegativeWarnData, which may also return -1 or -2.
            long count = -1;
            if (_warnArg == null || _warnArg.QFilterData == null)
            {
                Logger.Info("STK", ResManager.LoadKDString("库存工作台负结余预警获取库存数据异常:参数快捷过滤对象为空", "004001000039069", SubSystemType.INVENTORY));
                return count;
            }
            // Must be fetched before GetAllowOrgIds, which calls it.
            _permitService = Kingdee.BOS.App.ServiceHelper.GetService<IPermissionService>();
            //核查用户在库存负结余预警表单(系统表单ID：STK_StockNegativeRpt)具有【查看】权限的库存管理组织
            List<long> orgList = GetAllowOrgIds();
            // An empty list also covers the case where the user picked no organisation and did not
            // choose all organisations.
            if (orgList == null || orgList.Count < 1)
            {
                Logger.Info("STK", ResManager.LoadKDString("库存工作台负结余预警获取库存数据异常:没有选择有效的组织或所选组织都没有负结余预警查看权", "004001000039070", SubSystemType.INVENTORY));
                return count;
            }
            List<SqlParam> sqlParas;
            // sqlParas is filled only when the list is long enough to need the table-valued
            // parameter. It is passed on to every later query.
            string orgFilterSql = GetOrgFilter(orgList, out sqlParas);
            count = GetStockNegativeWarnData(orgFilterSql, orgList, sqlParas, out dateTime);
            return count;
        }

        /// <summary>
        /// 获取负结余数据
        /// </summary>
        public string GetNegativeData(out string dateTime, int ececuteStatus = 0)
        {
            dateTime = "";
            string negativeWarnId = "";
            // With status 2 only headers whose FEXECUTESTATUS is '2' are considered. With any
            // other value the newest header of any status is taken.
            string sqlMainNegative = string.Format("SELECT TOP 1 FID,FMODIFYDATE FROM T_STK_NEGATIVEWARN {0} ORDER BY FMODIFYDATE DESC", ececuteStatus == 2 ? " WHERE FEXECUTESTATUS='2'" : "");
            using (IDataReader reader = DBUtils.ExecuteReader(_ctx, sqlMainNegative))
            {
                // TOP 1 means the loop runs at most once. An empty table leaves both the ID and
                // dateTime as empty strings.
                while (reader.Read())
                {
                    negativeWarnId = Convert.ToString(reader["FID"]);
                    if (!string.IsNullOrWhiteSpace(Convert.ToString(reader["FMODIFYDATE"])))
                    {
                        // Formatted as two-digit month, dot, day, a space, then 24-hour time. A
                        // null or blank FMODIFYDATE leaves dateTime empty.
                        dateTime = Convert.ToDateTime(reader["FMODIFYDATE"]).ToString("MM.dd HH:mm");
                    }
                }
            }
            return negativeWarnId;
        }

        /// <summary>
        /// 获取该方案是否还在执行计算
        /// </summary>
        public bool GetSchemeIsRuning(List<SqlParam> sqlParas)
        {
            // Counts scheduler rows of one fixed schedule type whose status is anything other than
            // '1'.
            string sqlScheme = "SELECT COUNT(1) FROM T_BAS_SCHEDULEINFO WHERE FSCHEDULETYPEID='5abb3aa9c2840a' AND FSTATUS<>'1'";
            var count = DBUtils.ExecuteScalar<long>(_ctx, sqlScheme, 0, sqlParas.ToArray());
            return count > 0;
        }

        /// <summary>
        /// 获取库存负结余预警数据
        /// </summary>
        /// <param name="orgFilterSql">须满足组织Sql过滤条件</param>
        /// <param name="orgList">允许查看的库存组织</param>
        /// <param name="sqlParas">自定义参数</param>
        /// <param name="dateTime">返回生成预警报告的时间(中间要空格)</param>
        /// <returns></returns>
        private long GetStockNegativeWarnData(string orgFilterSql, List<long> orgList, List<SqlParam> sqlParas, out string dateTime)
        {
            dateTime = "";
            // Only a header with execute status 2 counts. An empty ID means no finished
            // calculation exists yet.
            string negativeWarnId = GetNegativeData(out dateTime, 2);
            if (string.IsNullOrWhiteSpace(negativeWarnId))
            {
                bool exitsRuning = GetSchemeIsRuning(sqlParas);
                // -1 when a matching schedule is still active and -2 when none is. Callers can
                // tell "still calculating" from "never calculated" this way.
                return exitsRuning ? -1 : -2;
            }
            JSONObject queryData = _warnArg.QFilterData;
            //拼接成Where条件
            StringBuilder where = new StringBuilder();
            where.AppendFormat(" FID='{0}' ", negativeWarnId);
            where.AppendFormat(" AND {0} ", orgFilterSql);
            // The flag is applied only when the key is present and explicitly false. Then only
            // materials whose forbid status is 'A' are kept.
            if (_warnArg.QFilterData.ContainsKey("FShowForbidMaterial") && _warnArg.QFilterData["FShowForbidMaterial"] != null && !Convert.ToBoolean(_warnArg.QFilterData["FShowForbidMaterial"]))
            {
                where.Append(" AND TM.FFORBIDSTATUS='A' ");
            }
            string filterOrderBy = "";
            if (_warnArg.QFilterData.ContainsKey("FDateOrderType") && _warnArg.QFilterData["FDateOrderType"] != null)
            {
                int orderType;
                // If the value does not parse, TryParse leaves orderType at 0, so the filter
                // becomes FORDERBY=0 rather than being dropped.
                int.TryParse(Convert.ToString(_warnArg.QFilterData["FDateOrderType"]), out orderType);
                filterOrderBy = orderType.ToString();
                where.AppendFormat(" AND FORDERBY={0}  ", filterOrderBy);//根据描述排序取最新数据
            }
            if (!string.IsNullOrWhiteSpace(_warnArg.FilterString))
            {
                // Rewrites auxiliary property and stock location paths into the flattened column
                // names used by the warn entry table (see FilterStringConvert).
                string searchObj = FilterStringConvert(_warnArg.FilterString);
                // Binds FMaterialGroup to the NE alias used in both SELECTs that join the material
                // table.
                searchObj = searchObj.Replace("FMaterialGroup", "NE.FMaterialGroup");
                where.AppendFormat(" AND ( {0} )", searchObj);
            }
            // Both clauses start from the same shared filter. They differ only in the date and
            // FCOUNT conditions added below.
            string sqlWhereForZero = where.ToString();
            string sqlWhereForNegative = where.ToString();
            //控制取数据的日期范围  默认当天
            string dateRangeSql;
            DateTime tmpEndTime;
            // Without FDateRange neither clause gets a date bound. The opening-balance part then
            // looks at the whole history.
            if (_warnArg.QFilterData.ContainsKey("FDateRange") && _warnArg.QFilterData["FDateRange"] != null)
            {
                dateRangeSql = queryData["FDateRange"].ToString();//指定日期的范围
                var orgStartTime = GetOrgStartDate(_ctx, dateRangeSql, orgList, out tmpEndTime);//取指定日期范围内的开始时间
                // The opening-balance search is limited to rows strictly before the start day. The
                // range search runs from the start day to today, both ends inclusive. For "this
                // month", if today is the 17th, the range covers the 1st to the 17th.
                sqlWhereForZero = string.Format(" {0} AND FDATE<{1} ", sqlWhereForZero, GetDateFormat(orgStartTime.ToString("yyyy-MM-dd")));
                sqlWhereForNegative = string.Format(" {0} AND ( FDATE>={1} AND FDATE<={2}) ", sqlWhereForNegative, GetDateFormat(orgStartTime.ToString("yyyy-MM-dd")), GetDateFormat(tmpEndTime.ToString("yyyy-MM-dd")));
            }
            // Only the range part is restricted here. The opening-balance part applies FCOUNT<0 to
            // the row it picks, so it contributes only when the latest earlier row was negative.
            sqlWhereForNegative += " AND FCOUNT<0 ";
            //根据预警字段平台计算组合字段做分组用
            string searchField = "";
            // FMATERIAL groups by material alone. Any other warn field groups by the full set of
            // stock dimensions, so one material in two warehouses counts twice.
            if (_warnArg.WarnField.Equals("FMATERIAL"))
            {
                searchField = " NE.FMATERIALID ";
            }
            else
            {
                searchField = " NE.FMATERIALID,FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FSTOCKORGID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FOWNERID,FOWNERTYPEID,FKEEPERID,FKEEPERTYPEID ";
            }
            // Part one takes the negative rows inside the range. Part two takes, per group, the
            // row with the largest FIDENTITYID before the range, re-filtered by header ID, order
            // type and FCOUNT<0. The union is grouped, and the outer COUNT returns how many groups
            // exist rather than how many rows.
            string sql = string.Format(@"SELECT COUNT(T.FCOUNT) AS FCOUNT
                                         FROM (
                                         SELECT COUNT(NE.FMATERIALID) AS FCOUNT 
                                                   FROM (
                                                 --①、取满足日期范围内的负结余数据
                                                 SELECT NE.FMATERIALID,FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FSTOCKORGID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FOWNERID,FOWNERTYPEID,FKEEPERID,FKEEPERTYPEID
                                                   FROM T_STK_NEGATIVEWARNENTRY NE
                                              LEFT JOIN T_BD_MATERIAL TM
                                                     ON NE.FMATERIALID=TM.FMATERIALID 
                                                  WHERE {0}

                                              UNION ALL
                                                 --②、取起始日期以前的最近一条为负结余的作为期初数据 结存大于0就不要期初了
                                                 SELECT FMATERIALID,FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FSTOCKORGID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FOWNERID,FOWNERTYPEID,FKEEPERID,FKEEPERTYPEID
                                                   FROM T_STK_NEGATIVEWARNENTRY 
                                                  WHERE FIDENTITYID IN(
                                                                           --先找到起始日期以前的最大 FIDENTITYID的期初数据
                                                                          SELECT MAX(FIDENTITYID) AS FIDENTITYID
                                                                            FROM T_STK_NEGATIVEWARNENTRY NE
                                                                       LEFT JOIN T_BD_MATERIAL TM
                                                                              ON NE.FMATERIALID=TM.FMATERIALID 
                                                                           WHERE {1}
                                                                        GROUP BY {2}
                                                                       )
                                                    --每个执行计划都可能有重复的FIDENTITYID和FORDERBY
                                                   AND FID='{3}' {4} AND FCOUNT<0
                                              ) NE
                                            GROUP BY {2}
                                        ) T
                                      ", sqlWhereForNegative, sqlWhereForZero, searchField, negativeWarnId, string.IsNullOrEmpty(filterOrderBy) ? "" : " AND FORDERBY=" + filterOrderBy);
            return DBUtils.ExecuteScalar<long>(_ctx, sql, 0, sqlParas.ToArray());
        }

        private string GetDateFormat(string dateFormat)
        {
            // Oracle needs to_date for the yyyy-mm-dd text. Other databases compare against a
            // quoted literal.
            if (_ctx.DatabaseType == DatabaseType.Oracle)
            {
                return string.Format("to_date('{0}','yyyy-mm-dd')", dateFormat);
            }
            return string.Format("'{0}'", dateFormat);
        }

        /// <summary>
        /// 转换辅助属性与仓位的过滤字段
        /// 需要特殊处理替换掉.FNumber,.FName，其他情况部分特殊维度字段需要包含.FNumber,.FName
        /// </summary>
        /// <param name="filterString"></param>
        private string FilterStringConvert(string filterString)
        {
            // The dots in the patterns are unescaped and match any character. The lazy middle
            // segment stops at the next F-prefixed part. For example, in FAUXPROPID.F_X.FNumber it
            // captures the whole path.
            Regex regex = new Regex("(FAUXPROPID.\\S+?.F\\S+)", RegexOptions.IgnoreCase);//用于查找字符串中的匹配项。
            Regex stockLocRegex = new Regex("(FSTOCKLOCID.\\S+?.F\\S+)", RegexOptions.IgnoreCase);
            MatchCollection matches = regex.Matches(filterString);//在输入字符串中搜索正则表达式的所有匹配项
            if (matches.Count > 0)
            {
                foreach (Match m in matches)
                {
                    // Matches are collected from the string before any rewriting. A repeated match
                    // finds nothing left to replace on later passes.
                    var fKey = m.Groups[0].ToString();//FAUXPROPID.F_PAEZ_BaseProperty4.FNumber
                    var fKeyReplace = m.Groups[0].ToString().Replace(".", "__");//FAUXPROPID__F_PAEZ_BaseProperty4__FNumber
                    // FAUXPROPID.F_X.FNumber becomes FAUXPROPID__F_X__FNumber, then
                    // FAUXPROPID__F_X__Number. FDataValue suffixes become __Name. These Replace
                    // calls act on the whole string, not just the matched text.
                    filterString = filterString.Replace(fKey, fKeyReplace)
                        .Replace("__FNumber", "__Number")
                        .Replace("__FDataValue", "__Name");
                }
            }
            MatchCollection stockLocMatches = stockLocRegex.Matches(filterString);//在输入字符串中搜索正则表达式的所有匹配项
            if (stockLocMatches.Count > 0)
            {
                foreach (Match m2 in stockLocMatches)
                {
                    var fKey2 = m2.Groups[0].ToString();
                    var fKeyReplace2 = m2.Groups[0].ToString().Replace(".", "__");
                    filterString = filterString.Replace(fKey2, fKeyReplace2)
                        .Replace("__FNumber", "__Number")
                        .Replace("__FName", "__Name");
                }
            }
            // Runs after both loops, so FAUXPROPID__F_X__Number ends up as
            // FAUXPROPIDB__F_X__Number. A bare FSTOCKLOCID also becomes FSTOCKLOCIDB.
            filterString = filterString.Replace("FAUXPROPID", "FAUXPROPIDB")
                .Replace("FSTOCKLOCID", "FSTOCKLOCIDB");
            // Any remaining dotted number or name suffix on other fields is removed. For example,
            // FMATERIALID.FNumber becomes FMATERIALID.
            filterString = filterString.Replace(".FNumber", "").Replace(".FName", "");
            return filterString;
        }



        /// <summary>
        /// 获取日期范围的起始日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dateRange">日期范围 1本日,2本周,3本月,4会计期间</param>
        /// <param name="stockOrgIds">库存组织：会计期间时必填</param>
        /// <param name="endTime">返回当前系统日期(精确到日)</param>
        /// <returns></returns>
        public DateTime GetOrgStartDate(Context ctx, string dateRange, List<long> stockOrgIds, out DateTime endTime)
        {
            endTime = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // Cutting the time back to midnight lets the end date and the computed start dates be
            // compared as whole days.
            endTime = Convert.ToDateTime(endTime.ToString("yyyy-MM-dd"));//减少重复查询的条件需要精确到日
            DateTime startTime = DateTime.MinValue;
            DateTime tmpTime;
            switch (dateRange)
            {
                case "1":
                    startTime = endTime;
                    break;
                case "2":
                    // The "d" format yields the numeric DayOfWeek, with Sunday as 0, so weeks
                    // start on Sunday. On a Wednesday (3), three days are subtracted.
                    tmpTime = endTime.AddDays(-Convert.ToInt32(endTime.DayOfWeek.ToString("d")));
                    startTime = Convert.ToDateTime(tmpTime.ToString("yyyy-MM-dd"));
                    break;
                case "3":
                    // On the 17th this subtracts 16 days, giving the 1st of the month.
                    tmpTime = endTime.AddDays(1 - endTime.Day);
                    startTime = Convert.ToDateTime(tmpTime.ToString("yyyy-MM-dd"));
                    break;
                case "4":
                    // The start comes from StockWarnService for the given organisations, which is
                    // why the list is required for this range.
                    startTime = new StockWarnService().GetStockOrgAcctLastCloseDate(ctx, stockOrgIds);
                    break;
            }
            // Any other range code returns DateTime.MinValue, and the caller then formats that as
            // its start day.
            return startTime;
        }

        private List<long> GetAllowOrgIds()
        {
            //根据权限获取有权限的组织
            BusinessObject permInfo = new BusinessObject
            {
                Id = PerFormID,
                PermissionControl = 1,
                SubSystemId = "STK"
            };
            // Gives every organisation the user holds permission for on this form, whether granted
            // directly or by authorisation.
            var allowOrgList = _permitService.GetPermissionOrg(_ctx, permInfo, "6e44119a58cb4a8e86f6c385e14a17ad");//此处获取的是所有直接权限和授权权限的总和
            // Keeps only organisations whose inventory initialisation is marked finished. An empty
            // result ends the method early.
            allowOrgList = GetBatchStockDateOrgIdlist(allowOrgList);
            if (allowOrgList.Count < 1)
            {
                return allowOrgList;
            }
            //用户选择界面上传入的库存组织(可能是多选)
            string selOrgIds = "";
            if (_warnArg.QFilterData["FStockOrgId"] != null)
            {
                selOrgIds = _warnArg.QFilterData["FStockOrgId"].ToString();                
            }
            // A missing flag converts to false, so the method then intersects with the selected
            // IDs.
            bool isAllOrg = Convert.ToBoolean(_warnArg.QFilterData["FIsAllOrg"]);//前端界面是否是选择取全部组织：包含有权限的所有组织，包含未结账(有默认起始日的)
            if (!isAllOrg)
            {
                //取交集
                List<long> selOrgIdList = new List<long>();
                if (!string.IsNullOrWhiteSpace(selOrgIds))
                {
                    // The comma-separated selection is parsed into numbers. The intersection keeps
                    // the order of the permitted list. A non-numeric entry makes Convert.ToInt64
                    // throw.
                    long[] selOrgs = selOrgIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => Convert.ToInt64(p)).ToArray();
                    foreach (long orgId in allowOrgList)
                    {
                        if (selOrgs.Any(p => p == orgId))
                        {
                            selOrgIdList.Add(orgId);
                        }
                    }
                }
                // With no selection this returns an empty list, which the caller treats as having
                // no valid organisation.
                return selOrgIdList;
            }
            return allowOrgList;      
        }

        /// <summary>
        /// 获取批量会计期间下有存货期初的组织
        /// </summary>
        /// <param name="orgIdList"></param>
        /// <returns></returns>
        public List<long> GetBatchStockDateOrgIdlist(List<long> orgIdList)
        {
            if (orgIdList == null || orgIdList.Count() < 1)
            {
                // Returns the same null or empty list it was given.
                return orgIdList;
            }
            List<long> filterOrgIdlist = new List<long>();
            //只显示选定组织下有存货期初的
            string sql = string.Format("SELECT FORGID FROM {0} WHERE FCATEGORY='STK' AND FACCOUNTBOOKID = 0 AND FVALUE = '1' AND  FORGID in ({1}) AND  FKEY='IsInvEndInitial'", "T_BAS_SYSTEMPROFILE", string.Join(",", orgIdList));
            // Reads STK system-profile rows with account book 0 where IsInvEndInitial equals '1'
            // for the given organisations.
            using (IDataReader objReader = DBUtils.ExecuteReader(_ctx, sql))
            {
                while (objReader.Read())
                {
                    long orgId = Convert.ToInt64(objReader["FORGID"]);
                    // Keeps only IDs from the input and skips duplicates, so each organisation
                    // appears once.
                    if (orgIdList.Contains(orgId) && !filterOrgIdlist.Contains(orgId))
                    {
                        filterOrgIdlist.Add(orgId);
                    }
                }
            }
            return filterOrgIdlist;
        }

        /// <summary>
        /// 拼接SQL的组织过滤条件
        /// </summary>
        /// <param name="orgList">用户允许的组织</param>
        /// <param name="sqlParas">pms可参数化SQL参数数据</param>
        /// <returns></returns>
        private string GetOrgFilter(List<long> orgList, out List<SqlParam> sqlParas)
        {
            sqlParas = new List<SqlParam>();
            StringBuilder strSql = new StringBuilder();
            // Under 50 organisations the IDs are written inline, for example FSTOCKORGID IN
            // (100,101).
            if (orgList.Count < 50)
            {
                strSql.AppendFormat(" FSTOCKORGID IN ({0}) ", string.Join(",", orgList));
            }
            else
            {
                // From 50 organisations up, the IDs go through the @FSelOrgID table parameter and
                // a split function. The cardinality hint is given the list count, duplicates
                // included.
                strSql.AppendLine()
                        .AppendFormat(
                            " FSTOCKORGID IN (SELECT /*+ cardinality(TOGS {0})*/ TOGS.FID FROM table(fn_StrSplit(@FSelOrgID, ',', 1)) TOGS ) ",
                            orgList.Count);
                // Duplicates are removed only from the parameter value, not from the hint count.
                sqlParas.Add(new SqlParam("@FSelOrgID", KDDbType.udt_inttable, orgList.Distinct().ToArray()));
            }
            return strSql.ToString();
        }

    }
}
