namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 运算符枚举类
    /// </summary>
    public class OperatorConst
    {
        /// <summary>
        /// 加法运算符
        /// </summary>
        public const char CHARADD = '+';
        /// <summary>
        /// 除法运算符
        /// </summary>
        public const char CHARDIV = '/';
        /// <summary>
        /// 左括号-小括号
        /// </summary>
        public const char CHARMINLEFTBRA = '(';
        /// <summary>
        /// 右括号-小括号
        /// </summary>
        public const char CHARMINRIGHTBRA = ')';
        /// <summary>
        /// 左括号-中括号
        /// </summary>
        public const char CHARMIDLEFTBRA = '[';
        /// <summary>
        /// 右括号-中括号
        /// </summary>
        public const char CHARMIDRIGHTBRA = ']';

        /// <summary>
        /// Minus and multiply complete the four arithmetic operators, together with CHARADD and
        /// CHARDIV.
        /// </summary>
        public const char CHARMINUS = '-';
        public const char CHARMUL = '*';

        public const char ReplaceE = 'E';

        /// <summary>
        /// 小于号
        /// </summary>
        public const char CHARLESSTHAN = '<';

        /// <summary>
        /// 大于号
        /// </summary>
        public const char CHARMORETHAN = '>';

        /// <summary>
        /// 逗号
        /// </summary>
        public const char COMMA = ',';
    }
}
