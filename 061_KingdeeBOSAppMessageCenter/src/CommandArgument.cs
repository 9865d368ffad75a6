/*
 * Parses command-line tokens in the older layout, where a flag token names a key and the next
 * plain token is its value. The flag prefix is Arg_Split when set, otherwise "-". Surrounding
 * quotes are stripped before matching, and the pairs go into the base class's case-insensitive
 * dictionary.
 */
using System;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 命令行参数，兼容之前的格式
    /// </summary>
    public class CommandArgument : CommandLineArgument
    {


        /// <summary>
        /// 历史参数分割符
        /// </summary>
        public string Arg_Split
        {
            get;
            set;
        }

        /// <summary>
        /// 构造 
        /// </summary>
        /// <param name="arguments">参数集合</param>
        public CommandArgument(string[] arguments) : base(arguments)
        {

        }

        /// <summary>
        /// 格式化参数
        /// </summary>
        protected override void ParseArguments()
        {
            if (_arguments == null)
            {
                return;
            }

            string key = string.Empty;
            string value = string.Empty;
            string parameterFlag = "-";

            if (!string.IsNullOrEmpty(Arg_Split))
            {
                parameterFlag = Arg_Split;
            }

            // Tokens pair by position: "-user" "admin" "-pwd" "x" gives user=admin and pwd=x. Two
            // plain tokens in a row keep only the last one as the value.
            foreach (string text in _arguments)
            {
                if (text != null)
                {
                    var tempArg = text.Trim();

                    if (tempArg.StartsWith("\""))
                    {
                        tempArg = tempArg.TrimStart(new char[] { '"' });
                    }

                    if (tempArg.EndsWith("\""))
                    {
                        tempArg = tempArg.TrimEnd(new char[] { '"' });
                    }

                    //如果是以“-”符号开始的
                    if (tempArg.StartsWith(parameterFlag))
                    {
                        //把上一个参数装载到字典
                        if (!string.IsNullOrEmpty(key))
                        {
                            ParsedArguments[key] = value;
                            key = string.Empty;
                            value = string.Empty;
                        }

                        //替换掉开始的-符号
                        key = tempArg.Substring(1);
                    }
                    else
                    {
                        value = tempArg;
                    }
                }
            }

            // The last key is still pending after the loop, so it is stored here; without this
            // step the final pair would be lost.
            if (!string.IsNullOrEmpty(key))
            {
                ParsedArguments[key] = value;
            }
        }
    }
}
