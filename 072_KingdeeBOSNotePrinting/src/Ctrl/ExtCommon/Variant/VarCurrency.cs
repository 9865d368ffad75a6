/*
 * Rejects every operator on this type, arithmetic and logical alike, by calling ExprErr.goError
 * with ExprErr.BadValue and a message loaded through ResManager.LoadKDString. None of the eight
 * overrides reads left or right or writes to result. The outcome is therefore the same whatever
 * the other operand holds.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarCurrency : VarBase
    {
        /// <summary>
        /// Add is refused like the rest. The number-or-text fallback that the decimal and string
        /// operators give for add is not offered for this type.
        /// </summary>
        public override void @add(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持Currency数据类型的运算", "002024030006286", SubSystemType.BOS, new object[0]));
        }

        public override void @and(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持Currency数据类型的运算", "002024030006286", SubSystemType.BOS, new object[0]));
        }

        public override void divide(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持Currency数据类型的运算", "002024030006286", SubSystemType.BOS, new object[0]));
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持Currency数据类型的运算", "002024030006286", SubSystemType.BOS, new object[0]));
        }

        /// <summary>
        /// Multiply and divide do not check the right operand for zero or for its type before
        /// refusing, so a Div0 error never comes from this type.
        /// </summary>
        public override void multiply(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持Currency数据类型的运算", "002024030006286", SubSystemType.BOS, new object[0]));
        }

        public override void @or(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持Currency数据类型的运算", "002024030006286", SubSystemType.BOS, new object[0]));
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持Currency数据类型的运算", "002024030006286", SubSystemType.BOS, new object[0]));
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持Currency数据类型的运算", "002024030006286", SubSystemType.BOS, new object[0]));
        }
    }
}
