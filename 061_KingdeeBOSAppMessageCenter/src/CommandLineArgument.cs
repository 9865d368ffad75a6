/*
 * Holds raw command-line tokens and parses them during construction into a case-insensitive
 * key/value dictionary that callers query by name. The constructor stores the tokens, creates the
 * dictionary and then calls the virtual ParseArguments. A derived override therefore runs before
 * the derived constructor body. Lookups of unknown names return an empty string, and
 * GetAllArgumentString rebuilds a text form of what was parsed.
 */
using System.Collections.Generic;
using System;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 命令行参数基类
    /// </summary>
    public class CommandLineArgument
    {
        /// <summary>
        /// 原始参数
        /// </summary>
        protected readonly string[] _arguments;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="arguments"></param>
        public CommandLineArgument(string[] arguments)
        {
            _arguments = arguments;
            // Because of this comparer, "-User:a" and "-user:b" fall into one entry.
            ParsedArguments = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            ParseArguments();
            return;
        }
        /// <summary>
        /// 参数集合，Key不区分大小写
        /// </summary>
        protected IDictionary<string, string> ParsedArguments
        {
            get;
            private set;
        }

        /// <summary>
        /// 解析参数，参数格式为"-key:value"，同名参数的value会以空格拼接
        /// </summary>
        protected virtual void ParseArguments()
        {
            if (_arguments == null)
            {
                return;
            }

            foreach (string text in _arguments)
            {
                var tempArg = text.Trim();

                //如果是以“-”符号开始的
                if (tempArg.StartsWith("-"))
                {
                    tempArg = tempArg.Substring(1);

                    if (!string.IsNullOrEmpty(tempArg))
                    {
                        int firstIndex = tempArg.IndexOf(':');

                        // Only tokens that start with "-" count. The split is at the first colon,
                        // so "-path:c:\x" gives key path and value "c:\x". A colon in first place,
                        // as in "-:v", does not split, and ":v" becomes a bare key.
                        if (firstIndex > 0)
                        {
                            //带键值对形式的参数
                            string key = tempArg.Substring(0, firstIndex);
                            string subparam = tempArg.Substring(firstIndex + 1);
                            
                            if (!ParsedArguments.ContainsKey(key))
                            {
                                ParsedArguments.Add(key, subparam);
                            }
                            else
                            {
                                // Repeated keys are joined with a space, so "-to:a" then "-to:b"
                                // gives "a b". Trim drops the leading space when the first value
                                // was empty.
                                ParsedArguments[key] = (ParsedArguments[key] + " " + subparam).Trim();
                            }
                        }
                        else
                        {
                            // A bare flag such as "-debug" is stored with an empty value and never
                            // overwrites an existing entry.
                            if (!ParsedArguments.ContainsKey(tempArg))
                            {
                                ParsedArguments.Add(tempArg, string.Empty);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 参数数量
        /// </summary>
        public int ArgumentCount
        {
            get { return ParsedArguments.Count; }
        }

        /// <summary>
        /// 是否存在参数
        /// </summary>
        /// <param name="argument">参数名</param>
        /// <returns>bool</returns>
        public bool HasArgument(string argument)
        {
            return ParsedArguments.ContainsKey(argument);
        }

        /// <summary>
        /// 返回指定参数的值，如果参数名称不存在则返回空字符串
        /// </summary>
        /// <param name="argument">参数名</param>
        /// <returns>参数值</returns>
        public string GetArgumentValue(string argument)
        {
            if (!HasArgument(argument))
            {
                return string.Empty;
            }

            return ParsedArguments[argument];
        }

        /// <summary>
        /// 获取全部参数组成的字符串
        /// </summary>
        public string GetAllArgumentString()
        {
            List<string> allArgumentList = new List<string>();
            foreach (var item in ParsedArguments)
            {
                // Each entry becomes "-key:value" and the entries are joined with commas, e.g.
                // "-to:a b,-debug:", in dictionary enumeration order.
                allArgumentList.Add($"-{item.Key}:{item.Value}");
            }

            return string.Join(",", allArgumentList);
        }
    }
}
