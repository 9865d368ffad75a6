using System;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 常量定义
    /// </summary>
    public static class SymbolConstants
    {
        /// <summary>
        /// 正则表达式中表示“.”的符号
        /// </summary>
        public const string REGEX_DOT = "\\.";

        /// <summary>
        /// 正则表达式中表示空格的符号
        /// </summary>
        public const string REGEX_BLANK = "\\s+";

        /// <summary>
        /// 正则表达式中表示“???”的符号
        /// </summary>
        public const string REGEX_PARAMS = "\\?\\?\\?";

        /// <summary>
        /// 正则表达式中表示分号";"的符号
        /// </summary>
        public const string REGEX_SEMICOLON = "\\s*;\\s*";

        /// <summary>
        /// 正则表达式中表示逗号","的符号
        /// </summary>
        public const string REGEX_COMMA = "\\s*,\\s*";

        /// <summary>
        /// 正则表达式中表示分隔符的符号
        /// </summary>
        public const string REGEX_SEPARATOR = "\\s*[,;\\s]{1}\\s*";

        /// <summary>
        /// 字符常量“.”
        /// </summary>
        public const Char CHAR_DOT = '.';


        /// <summary>
        /// 文本常量 "/"
        /// </summary>
        public const String SLASH = "/";

        /// <summary>
        /// 文本常量 "\"
        /// </summary>
        public const String BACK_SLASH = "\\";

        /// <summary>
        /// 文本常量 "."
        /// </summary>
        public const String DOT = ".";

        /// <summary>
        /// 文本常量 ","
        /// </summary>
        public const String COMMA = ",";

        /// <summary>
        /// 文本常量 '
        /// </summary>
        public const String SINGLE_QUOTES = "'";

        /// <summary>
        /// 文本常量"
        /// </summary>
        public const String DOUBLE_QUOTES = "\"";

        /// <summary>
        /// 文本常量 %
        /// </summary>
        public const String PERCENT = "%";

        /// <summary>
        /// 文本常量 *
        /// </summary>
        public const String ASTERISK = "*";

        /// <summary>
        /// 文本常量 $
        /// </summary>
        public const String DALLOR = "$";

        /// <summary>
        /// 文本常量 _
        /// </summary>
        public const String HYPHEN = "_";


        /// <summary>
        /// 文本常量 ;
        /// </summary>
        public const String SEMICOLON = ";";

        /// <summary>
        /// 文本常量等号 “=”
        /// </summary>
        public const String EQUALS = "=";

        /// <summary>
        /// 文本常量大于号 ">"
        /// </summary>
        public const String GREATER_THEN = ">";

        /// <summary>
        /// 文本常量小于号 “<”
        /// </summary>
        public const String LESS_THEN = "<";

        /// <summary>
        /// 文本常量不等于 “<>”
        /// </summary>
        public const String NOT_EQUALS = "<>";

        /// <summary>
        /// 文本常量大于等于 “>=”
        /// </summary>
        public const String GREATER_AND_EQUALS = ">=";

        /// <summary>
        /// 文本常量小于等于 “<=”
        /// </summary>
        public const String LESS_AND_EQUALS = "<=";

        /// <summary>
        /// 文本常量判空 "isNull"
        /// </summary>
        public const String IS_NULL = "isNull";

        /// <summary>
        /// 文本常量非判空 "isNotNull"
        /// </summary>
        public const String IS_NOT_NULL = "isNotNull";

        /// <summary>
        /// 文本常量 "@"
        /// </summary>
        public const String INHERITED_PREFIX = "@";

        /// <summary>
        /// "in"
        /// </summary>
        public const String IN = "in";

        /// <summary>
        /// "notIn"
        /// </summary>
        public const String NOTIN = "notIn";

        /// <summary>
        /// "like"
        /// </summary>
        public const String LIKE = "like";
    }
}
