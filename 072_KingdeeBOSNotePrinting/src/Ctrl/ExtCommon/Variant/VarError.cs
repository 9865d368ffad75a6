/*
 * Rejects every operator on this type, arithmetic and logical alike, by calling ExprErr.goError
 * with ExprErr.BadValue and a message loaded through ResManager.LoadKDString. None of the eight
 * overrides reads either operand or writes to result. Combining this value with anything yields
 * the same error.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarError : VarBase
    {
        /// <summary>
        /// Add gets no text-joining fallback here, unlike the string and decimal operators, so even
        /// joining with a string operand is refused.
        /// </summary>
        public override void @add(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持VT_ERROR数据类型的运算", "002024030006289", SubSystemType.BOS, new object[0]));
        }

        public override void @and(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持VT_ERROR数据类型的运算", "002024030006289", SubSystemType.BOS, new object[0]));
        }

        /// <summary>
        /// Divide and mod refuse before any zero test, so a zero right operand still produces
        /// BadValue rather than Div0.
        /// </summary>
        public override void divide(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持VT_ERROR数据类型的运算", "002024030006289", SubSystemType.BOS, new object[0]));
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持VT_ERROR数据类型的运算", "002024030006289", SubSystemType.BOS, new object[0]));
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持VT_ERROR数据类型的运算", "002024030006289", SubSystemType.BOS, new object[0]));
        }

        public override void @or(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持VT_ERROR数据类型的运算", "002024030006289", SubSystemType.BOS, new object[0]));
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持VT_ERROR数据类型的运算", "002024030006289", SubSystemType.BOS, new object[0]));
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持VT_ERROR数据类型的运算", "002024030006289", SubSystemType.BOS, new object[0]));
        }
    }
}
