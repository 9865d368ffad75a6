/*
 * Implements the binary operators for a left operand holding a char. Each method reads the right
 * operand through charValue(), combines the two UTF-16 code units with int arithmetic, and casts
 * the result back to char for setChar. The cast keeps only the low 16 bits, so results wrap; for
 * example, 'a' (97) minus 'b' (98) gives (char)65535 instead of -1. divide and mod send a zero
 * right value to ExprErr.Div0, and a right type code of 512 or more returns without writing
 * result.
 */
namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarCharacter : VarBase
    {
        public override void add(Variant left, Variant right, Variant result)
        {
            char c1 = (char)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            char c2 = right.charValue();
            result.setChar((char)(c1 + c2));
        }

        public override void and(Variant left, Variant right, Variant result)
        {
            char c1 = (char)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            char c2 = right.charValue();
            result.setChar((char)(c1 & c2));
        }

        public override void divide(Variant left, Variant right, Variant result)
        {
            char c1 = (char)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            char c2 = right.charValue();
            if (c2 == '\0')
            {
                ExprErr.goError(ExprErr.Div0, null);
                return;
            }
            // Integer division truncates, so 'd' (100) divided by '!' (33) stores the char whose
            // code is 3.
            result.setChar((char)(c1 / c2));
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            char c1 = (char)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            char c2 = right.charValue();
            if (c2 == '\0')
            {
                ExprErr.goError(ExprErr.Div0, null);
                return;
            }
            // The remainder of the codes is stored as a char, so 'd' (100) % '!' (33) gives the
            // char with code 1.
            result.setChar((char)(c1 % c2));
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            char c1 = (char)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            char c2 = right.charValue();
            // 'd' (100) times 'e' (101) gives 10100, which still fits, while any product above
            // 65535 keeps only its low 16 bits.
            result.setChar((char)(c1 * c2));
        }

        public override void or(Variant left, Variant right, Variant result)
        {
            char c1 = (char)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            char c2 = right.charValue();
            result.setChar((char)(c1 | c2));
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            char c1 = (char)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            char c2 = right.charValue();
            result.setChar((char)(c1 - c2));
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            char c1 = (char)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            char c2 = right.charValue();
            // For example, 'A' (65) ^ 'a' (97) gives 32, the space character.
            result.setChar((char)(c1 ^ c2));
        }
    }
}
