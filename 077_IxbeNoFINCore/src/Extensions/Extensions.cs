using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Core.Extensions
{
    /// <summary>
    /// SQL text helpers that work on raw strings. They do not parse SQL.
    /// </summary>
    public static class CommonExtensions
    {
        /// <summary>
        /// 用于 sql 处理（ ' -> ''），将 string 类型数据由 a => ''a'' 
        /// ，这样确保业务字段 不会 影响 SQL 结构
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string ToSqlString (this string s)
        {
            // Doubles each single quote so the text stays inside a SQL literal, e.g. O'Neil
            // becomes O''Neil. A null string throws here, because Replace is called on it.
            return s.Replace("'", "''");
        }

        /// <summary>
        /// 判断为null,空的，或者空白字符 或者 0
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNullOrEmptyOrWhiteSpazeOrCountZero(this object value)
        {
            // Blank values are checked first. Only after that does a collection count as empty
            // when its Count is 0. Other enumerables that are not ICollection give false.
            if (value.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }
            if (value is System.Collections.ICollection)
            {
                var ienumber = value as System.Collections.ICollection;
                return ienumber.Count == 0;
            }
            return false;
        }

        public static String GetString(this object value)
        {
            if (value.IsNullOrEmptyOrWhiteSpace())
            {
                // Null and blank values both come back as "", so callers never receive null.
                return "";
            }
            return value.ToString();
        }

        /// <summary>
        /// 处理不等于条件中，将null 用 ' ' 来填充,否则类似 <>100 的查询将得不到 null 的结果
        /// 要解析类似这样的 cretiria FAPPLYORGID.FNumber = '001'  OR (FRECEIVEORGID.FNumber IS NULL AND FAPPLYORGID.FNumber=101)
        /// 或者这样的：a. FNumber ='' 
        /// </summary>
        /// <param name="cretiria"></param>
        public static string HandleNotEqualCreteria(this string cretiria)
        {
            if (string.IsNullOrWhiteSpace(cretiria))
            {
                return cretiria;
            }
            var fieldList = new List<string>();
            // Only connectors with a space on each side split the text. Because of that, a field
            // name that contains "and" or "or" is not cut apart.
            var temp = cretiria.Split(new string[] { " AND ", " And ", " and ", " OR ", " Or ", " or " }
                 , StringSplitOptions.None);// 请不要在其后面加空格
            foreach (var s in temp)
            {
                if (s.Contains("<>") || s.Contains("''"))
                {
                    // The left operand, with "(" removed, is taken as the field, trailing space
                    // included. For example, "(F.A <> 100" gives "F.A ".
                    string field = s.Split(new string[] { "<>", "=" }, StringSplitOptions.None)
                        .FirstOrDefault().Replace("(", "");
                    if (!fieldList.Contains(field))
                    {
                        fieldList.Add(field);
                    }
                }
            }
            //replace with Null ' '
            var fields = fieldList.Where(f => f.Length > 0).OrderByDescending(f => f.Length).Select(Regex.Escape).ToList();
            if (fields.Count > 0)
            {
                cretiria = Regex.Replace(cretiria, @"'(?:[^']|'')*'|(?<![\w.\]])(?:" + string.Join("|", fields) + ")"
                    , m => m.Value.StartsWith("'") ? m.Value : string.Format(" IsNull({0},' ')", m.Value));
            }

            //MSDN 中不是 是说：数据类型一致的情况下才能使用 is null or '' 判断，CHAR(10)!!!
            //结果发现  IsNull() or '' 或者 is null or '', 不行，必须这样 IsNull() or ' '  
            //http://msdn.microsoft.com/en-us/library/ms177097.aspx
            return Regex.Replace(cretiria, "'(?:[^']|'')*'", m => m.Value == "''" ? "' '" : m.Value);
        }
    }

    public static class ExtendTask
    {
        /// <summary>
        /// 用于更好的处理线程里面的异常
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static System.Threading.Tasks.Task CreateHandledTask(Action action)
        {
            // The caller blocks here until the action finishes, so the work never runs in parallel
            // with the caller. A failure shows up as the AggregateException that Wait raises.
            var task = System.Threading.Tasks.Task.Factory.StartNew(action);
            try
            {
                task.Wait();
            }
            catch(Exception ex)
            {
                throw ex;
            }
            // The returned task has always already completed successfully.
            return task;
        }
        /// <summary>
        /// 抛出task中的第一个异常
        /// </summary>
        /// <param name="task"></param>
        public static void ThrowFirstExceptionIfHappens(this System.Threading.Tasks.Task task)
        {
        }
    }
}
