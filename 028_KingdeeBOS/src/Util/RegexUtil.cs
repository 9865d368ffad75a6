/*
 * Regex helpers for text: removing control characters, simple format checks, and pulling field
 * names out of an SQL filter. GetSqlWhereFieldList first blanks out quoted literals, then matches
 * identifier-shaped tokens and drops parameters, function names and the words in SqlWords.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 正则表达式工具
    /// </summary>
    public static class RegexUtil
    {
        /// <summary>
        /// 去掉控制字符（保留换行、回车与制表符；null原样返回）
        /// </summary>
        public static string RemoveControlChars(string input)
        {
            // Removes codes 0-8, 11, 12, 14-31 and 127; tab 9, line feed 10 and carriage return 13
            // remain.
            return input == null ? null : Regex.Replace(input, @"[\x00-\x08\x0B\x0C\x0E-\x1F\x7F]", string.Empty);
        }

        /// <summary>
        /// input中是否有与pattern匹配的部分（input为null时为否）
        /// </summary>
        public static bool IsMatch(string pattern, string input)
        {
            // pattern is not anchored, so @"\d" matches "a1b"; a null pattern makes Regex.IsMatch
            // throw ArgumentNullException.
            return input != null && Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 整个文本是否为数字（只含0-9，至少一位；null为否）
        /// </summary>
        public static bool IsNumber(string input)
        {
            // Only ASCII digits: "-1", "1.5" and "" are false.
            return input != null && Regex.IsMatch(input, "^[0-9]+$");
        }

        /// <summary>
        /// 是否电子邮件地址（名称@域名.后缀，无空白；null为否）
        /// </summary>
        public static bool IsEmail(string input)
        {
            return input != null && Regex.IsMatch(input, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        private static readonly HashSet<string> SqlWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "AND", "OR", "NOT", "IN", "IS", "NULL", "LIKE", "ESCAPE", "BETWEEN", "EXISTS", "SELECT", "FROM", "WHERE",
            "CASE", "WHEN", "THEN", "ELSE", "END", "AS", "ON", "JOIN", "INNER", "LEFT", "RIGHT", "OUTER", "DISTINCT",
            "TOP", "ALL", "ANY", "SOME", "UNION", "GROUP", "ORDER", "BY", "HAVING", "ASC", "DESC", "TRUE", "FALSE",
            "VARCHAR", "NVARCHAR", "CHAR", "NCHAR", "INT", "BIGINT", "SMALLINT", "DECIMAL", "NUMERIC", "DATETIME", "DATE", "FLOAT"
        };

        /// <summary>
        /// SQL条件文本中出现的字段名（去掉'...'文本、@参数、数字、关键字和函数名后的标识符，不重复，按出现顺序）
        /// </summary>
        public static List<string> GetSqlWhereFieldList(string filter)
        {
            List<string> result = new List<string>();
            if (string.IsNullOrWhiteSpace(filter))
            {
                return result;
            }
            // Removes literals, including N'...' and doubled quotes, so "Name = 'O''Brien'" keeps
            // no name from the text; a space stands in so the tokens on either side don't merge.
            string text = Regex.Replace(filter, "N?'(?:[^']|'')*'", " ");
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // The lookbehind drops tokens after @, #, $, a dot or a word character, and the
            // lookahead drops names followed by "("; "t.FQty > 0 AND ISNULL(FNote,'') = @p" yields
            // "t.FQty" and "FNote".
            foreach (Match m in Regex.Matches(text, @"(?<![@\w.#$])[A-Za-z_][\w.]*(?!\w)(?!\s*\()"))
            {
                // A trailing dot is trimmed, so "t." is kept as "t".
                string name = m.Value.TrimEnd('.');
                if (name.Length > 0 && !SqlWords.Contains(name) && seen.Add(name))
                {
                    result.Add(name);
                }
            }
            return result;
        }
    }
}
