/*
 * Rejects every operator on this type, arithmetic and logical alike, by calling ExprErr.goError
 * with ExprErr.BadValue and a message loaded through ResManager.LoadKDString. None of the eight
 * overrides reads either operand or writes to result. Whatever right holds, the outcome is the
 * same error.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarObject : VarBase
    {
        /// <summary>
        /// Add is refused like the rest, with no attempt to read left as a number or as text.
        /// </summary>
        public override void @add(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002024030006394", SubSystemType.BOS, new object[0]));
        }

        public override void @and(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002024030006394", SubSystemType.BOS, new object[0]));
        }

        /// <summary>
        /// Divide refuses before any zero test, so a zero divisor gives BadValue and not Div0.
        /// </summary>
        public override void divide(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002024030006394", SubSystemType.BOS, new object[0]));
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002024030006394", SubSystemType.BOS, new object[0]));
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002024030006394", SubSystemType.BOS, new object[0]));
        }

        public override void @or(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002024030006394", SubSystemType.BOS, new object[0]));
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002024030006394", SubSystemType.BOS, new object[0]));
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002024030006394", SubSystemType.BOS, new object[0]));
        }
    }
}
