/*
 * Defines two public string constants used as prefixes for expense-item keys, one per category
 * described in the comment below.
 */
namespace IxbeNo.FIN.Core
{
    public class CommonConst
    {
        /// <summary>
        /// 增加费用项目的时候，因为要存余额表，而余额表中要记录的是科目的字段，它们的ID一样，需要加以区分，所以加上这个前缀，区分的方成是，收入类的加FXXX_,其它的类型的加FYYY_
        /// </summary>
        public const string prefixExpensItem = "FXXX_";

        public const string prefixExpensItemY = "FYYY_";
    }
}
