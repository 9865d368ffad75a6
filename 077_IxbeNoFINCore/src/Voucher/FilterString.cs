/*
 * Builds SQL filter fragments from period, date, account-level and account-number ranges, each
 * through a static method that only formats its inputs into a string for the caller to append.
 * Every method takes an optional alias that is put directly before each column name, so it must
 * carry its own dot, e.g. "t." gives t.FYear. The period and date fragments start with a space,
 * while the level and number fragments start with and/AND so they can follow an existing
 * condition.
 */
using System;

namespace IxbeNo.FIN.Core.Voucher
{
    public class FilterString
    {
        //  按期间产生过滤条件

        public static string GetFilterStringByPeriod(int iStartYear, int iStartPeriod, int iEndYear, int iEndPeriod,
            string alias = "")
        {
            //	传回过滤语句字符串，作为SQL过滤条件的一部分
            string strResult = "";

            // Folds year and period into one key, e.g. 2023/12 gives 202312 and 2024/1 gives
            // 202401, so the start comes first; this ordering holds only while periods stay below
            // 100.
            if (iStartYear * 100 + iStartPeriod < iEndYear * 100 + iEndPeriod)
            {
                if (iStartYear == iEndYear)
                {
                    // Same year: an inclusive period range, e.g. 2024, 3 to 7 gives " (FYear=2024
                    // And FPeriod>=3 And FPeriod<=7) ".
                    strResult = string.Format(" ({0}FYear={1} And {0}FPeriod>={2} And {0}FPeriod<={3}) ", alias,
                        iStartYear, iStartPeriod, iEndPeriod);
                }
                else
                {
                    // Different years: three ORed parts, the rest of the start year, the first
                    // periods of the end year and every whole year between; e.g. 2022/10 to 2024/2
                    // matches 2022 from period 10, 2024 up to period 2, and all of 2023. The outer
                    // parentheses keep the ORs from mixing with the caller's AND.
                    strResult = " (";
                    strResult += string.Format(" ({0}FYear={1} And {0}FPeriod>={2}) ", alias, iStartYear, iStartPeriod);
                    strResult += string.Format(" Or ({0}FYear={1} And {0}FPeriod<={2}) ", alias, iEndYear, iEndPeriod);
                    strResult += string.Format(" Or ({0}FYear>{1} And {0}FYear<{2}) ", alias, iStartYear, iEndYear);
                    strResult += " )";
                }
            }
            else
            {
                // Equal or reversed ranges reach here, and only the single start period is
                // matched; the end arguments are ignored.
                strResult = string.Format(" ({0}FYear={1} And {0}FPeriod ={2})", alias, iStartYear, iStartPeriod);
            }

            return strResult;
        }

        public static string GetFilterStringByDate(DateTime iStartdate, DateTime iEnddate, bool includeEqual = true,
            string alias = "")
        {
            //类似：生成分录表filter:	大于iStartdate小于iEnddate

            string strResult = "";
            // DateTime.MinValue marks an open bound; includeEqual picks >= and <= instead of > and
            // <.
            if (includeEqual)
            {
                // Only the start is set: its time is dropped, so the bound is midnight of the
                // start day.
                if (iStartdate != DateTime.MinValue && iEnddate == DateTime.MinValue)
                {
                    strResult = string.Format(" {0}FDATE >=TO_DATE('{1}')", alias,
                        iStartdate.Date.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else if (iEnddate != DateTime.MinValue && iStartdate == DateTime.MinValue)
                {
                    // AddDays(1).Date.AddSeconds(-1) gives 23:59:59 of the end date, e.g.
                    // 2024-03-15 10:00 becomes '2024-03-15 23:59:59', so <= takes in the whole end
                    // day.
                    strResult = string.Format(" {0}FDATE <=TO_DATE('{1}')", alias,
                        iEnddate.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else
                {
                    // Runs when both bounds are set and also when both are MinValue, in which case
                    // the range spans '0001-01-01 00:00:00' to '0001-01-01 23:59:59'.
                    strResult = string.Format(" ({0}FDATE >=TO_DATE('{1}') and {0}FDATE <=TO_DATE('{2}'))", alias,
                        iStartdate.Date.ToString("yyyy-MM-dd HH:mm:ss"),
                        iEnddate.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }
            else
            {
                if (iStartdate != DateTime.MinValue && iEnddate == DateTime.MinValue)
                {
                    // Strictly after midnight, so a row stamped exactly at 00:00:00 on the start
                    // day is left out.
                    strResult = string.Format(" {0}FDATE >TO_DATE('{1}')", alias,
                        iStartdate.Date.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else if (iEnddate != DateTime.MinValue && iStartdate == DateTime.MinValue)
                {
                    // Uses the same 23:59:59 bound as the inclusive case, so with < only the final
                    // second of the end day is left out, e.g. < '2024-03-15 23:59:59'.
                    strResult = string.Format(" {0}FDATE <TO_DATE('{1}')", alias,
                        iEnddate.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else
                {
                    strResult = string.Format(" ({0}FDATE >TO_DATE('{1}') and {0}FDATE <TO_DATE('{2}'))", alias,
                        iStartdate.Date.ToString("yyyy-MM-dd HH:mm:ss"),
                        iEnddate.AddDays(1).Date.AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }

            return strResult;
        }


        public static string GetFilterStringByAccountLevel(int iStartLevel, int iEndLevel, string alias = "")
        {
            //传回过滤语句字符串，作为SQL过滤条件的一部分
            string strResult = "";
            // Levels 1 and 3 give " and (FLEVEL>=1 and FLEVEL<=3)"; a reversed pair returns an
            // empty string, so no condition is added.
            if (iEndLevel > iStartLevel)
                strResult = string.Format(" and ({0}FLEVEL>={1} and {0}FLEVEL<={2})", alias, iStartLevel.ToString(),
                    iEndLevel.ToString());
            else if (iStartLevel == iEndLevel)
                strResult = string.Format(" and {0}FLEVEL={1}", alias, iEndLevel.ToString());
            else
                return "";

            return strResult;
        }

        /// <summary>
        /// 根据科目范围生成过滤语句
        /// </summary>
        /// <param name="strStartAccount">起始科目</param>
        /// <param name="strEndAccount">结束科目</param>
        /// <returns>过滤条件字符串</returns>
        public static string GetFilterStringByAccountNumber(string strStartAccount, string strEndAccount,
            string alias = "")
        {
            //	传回过滤语句字符串，作为SQL过滤条件的一部分
            string strResult = "";

            // where t.FNUMBER>='1002'
            if (!string.IsNullOrWhiteSpace(strStartAccount) && string.IsNullOrWhiteSpace(strEndAccount))
            {
                // Single quotes are doubled so the number stays inside its SQL string literal. A
                // null, empty or whitespace end bound leaves the range open at the top.
                strResult = string.Format(" AND {0}FNUMBER >= '{1}'", alias, strStartAccount.Replace("'", "''"));
            }

            //where t.FNUMBER<='1002'
            else if (string.IsNullOrWhiteSpace(strStartAccount) && !string.IsNullOrWhiteSpace(strEndAccount))
            {
                // Besides numbers up to the end bound, this also keeps its dotted children such as
                // '1002.01', which sort after '1002' as strings.
                strResult = string.Format(" AND ({0}FNUMBER <= '{1}' OR {0}FNUMBER like '{1}.%')", alias, strEndAccount.Replace("'", "''"));
            }
            else if (string.IsNullOrWhiteSpace(strStartAccount) && string.IsNullOrWhiteSpace(strEndAccount))
            {
                // With no bounds a single space comes back rather than an empty string, and no
                // condition is added.
                strResult = " ";
            }
            //  where t.FNUMBER>='1002' and (t.FNUMBER<='1002' OR  t.FNUMBER like '1002.%' )
            else if (!string.IsNullOrWhiteSpace(strStartAccount) && !string.IsNullOrWhiteSpace(strEndAccount))
            {
                // Equal bounds match that exact account and any number beginning with it plus a
                // dot.
                if (strStartAccount == strEndAccount)
                {
                    strResult = string.Format(" AND ({0}FNUMBER = '{1}' OR {0}FNUMBER like '{1}.%')", alias,
                        strStartAccount.Replace("'", "''"));
                }
                else
                {
                    // For '1001' to '1002', '1002.05' is kept through the like branch even though
                    // it sorts above '1002'.
                    strResult = string.Format(" AND ( {0}FNUMBER>='{1}' AND ({0}FNUMBER <= '{2}' OR {0}FNUMBER like '{2}.%'))",
                        alias, strStartAccount.Replace("'", "''"), strEndAccount.Replace("'", "''"));
                }
            }

            return strResult;
        }
    }
}
