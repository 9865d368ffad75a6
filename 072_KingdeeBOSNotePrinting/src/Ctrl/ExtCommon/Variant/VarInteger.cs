/*
 * Implements the binary operators for a Variant whose left operand holds a boxed int, choosing
 * each result by the right operand's type code. add, and, mod, multiply, or, subtract and xor each
 * unbox left to int, return without touching result when the right code is 512 or more, and then
 * switch on the code. Char, bool, date and long operands go through Util's int or long helpers.
 * BigInteger, Decimal and numeric text are computed directly and stored back with setObject under
 * code 9 or 10. A nested Variant restarts the dispatch through left, and any other code raises
 * ExprErr.BadValue.
 */
using Kingdee.BOS.Resource;
using System;
using System.Numerics;

#nullable disable
namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
  public class VarInteger : VarBase
  {
    /// <summary>
    /// Scratch holder for the BigInteger sum in add's code 9 branch; only add writes it, and each
    /// such call overwrites it.
    /// </summary>
    private BigInteger bi;
    /// <summary>
    /// Scratch holder for the Decimal sum in add's code 10 and 11 branches; it is overwritten on
    /// each such call.
    /// </summary>
    private Decimal d;

    /// <summary>
    /// Adds right to the int in left; for example, 5 plus the char 'A' goes through code 7 and
    /// passes 5 and 65 to Util.add.
    /// </summary>
    public override void add(Variant left, Variant right, Variant result)
    {
      // The cast needs left's value to be a boxed int; any other boxed type throws
      // InvalidCastException before the type code is read.
      int augend = (int) left.getValue();
      // Codes of 512 and above leave result unchanged, so the caller keeps whatever result held
      // before.
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
        // Code 0 copies left into result, so the sum is just the left value.
        case 0:
          result.setVariant(left);
          break;
        case 7:
          // The char is unboxed and widened to its code unit value before the int addition.
          Util.add(augend, (int) (char) right.getValue(), result);
          break;
        case 8:
          // The bool becomes an int through Util.booleanToInt, and the pair is added as ints.
          int addendBit = Util.booleanToInt((bool) right.getValue());
          Util.add(augend, addendBit, result);
          break;
        case 9:
          // The int enters BigInteger by formatting and re-parsing its text; the sum is stored
          // under code 9.
          this.bi = BigInteger.Add((BigInteger) right.getValue(), BigInteger.Parse(augend.ToString()));
          result.setObject((object) this.bi, (short) 9);
          break;
        case 10:
          // 5 plus 2.5m gives 7.5m, stored under code 10.
          this.d = Decimal.Add((Decimal) right.getValue(), Decimal.Parse(augend.ToString()));
          result.setObject((object) this.d, (short) 10);
          break;
        case 11:
          // The string must parse as a Decimal under the current culture, or Decimal.Parse throws;
          // the result is stored as a Decimal, not as text, so "2.5" plus 5 yields 7.5m.
          this.d = Decimal.Add(Decimal.Parse((string) right.getValue()), Decimal.Parse(augend.ToString()));
          result.setObject((object) this.d, (short) 10);
          break;
        case 12:
          // The date becomes a millisecond count through GetTotolMillSeconds and is added as a
          // long.
          Util.add((long) augend, GetTotolMillSeconds((DateTime) right.getValue()), result);
          break;
        case 13:
          // The int is widened to long so that right.longValue() keeps its full range.
          Util.add((long) augend, right.longValue(), result);
          break;
        case 15:
          // Code 15 wraps another Variant; left.add is called with the inner value, so dispatch
          // restarts on its real type.
          left.add((Variant) right.getValue(), result);
          break;
        default:
          // Unmatched codes report BadValue through ExprErr.goError with a localized message; only
          // add, subtract and multiply handle code 0.
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
      }
    }

    /// <summary>
    /// Bitwise AND with the int in left; through code 9, 12 &amp; 10 gives 8, stored under code 9.
    /// </summary>
    public override void and(Variant left, Variant right, Variant result)
    {
      int num = (int) left.getValue();
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
        case 7:
          Util.and(num, (int) (char) right.getValue(), result);
          break;
        case 8:
          int andBit = Util.booleanToInt((bool) right.getValue());
          Util.and(num, andBit, result);
          break;
        case 9:
          // This branch reads right's BigInteger by formatting its value and parsing it again,
          // rather than casting it.
          BigInteger bigInteger1 = BigInteger.Parse(num.ToString()) & BigInteger.Parse(right.getValue().ToString());
          result.setObject((object) bigInteger1, (short) 9);
          break;
        case 10:
          // The explicit Decimal-to-BigInteger cast drops the fraction, so 2.5 becomes 2.
          BigInteger bigInteger2 = BigInteger.Parse(num.ToString()) & (BigInteger) (Decimal) right.getValue();
          result.setObject((object) bigInteger2, (short) 9);
          break;
        case 11:
          // The string must be an integer literal, because BigInteger.Parse rejects a decimal
          // point.
          BigInteger bigInteger3 = BigInteger.Parse(num.ToString()) & BigInteger.Parse((string) right.getValue());
          result.setObject((object) bigInteger3, (short) 9);
          break;
        case 12:
          // The date's millisecond count is ANDed as a long.
          Util.and((long) num, GetTotolMillSeconds((DateTime) right.getValue()), result);
          break;
        case 13:
          Util.and((long) num, right.longValue(), result);
          break;
        case 15:
          left.and((Variant) right.getValue(), result);
          break;
        default:
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
      }
    }

    public override void divide(Variant left, Variant right, Variant result)
    {
    }

    /// <summary>
    /// Computes left mod right: integral codes use Util.mod's int or long overloads, and code 10 is
    /// done in doubles.
    /// </summary>
    public override void mod(Variant left, Variant right, Variant result)
    {
      int num = (int) left.getValue();
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
        case 7:
          Util.mod(num, (int) (char) right.getValue(), result);
          break;
        case 8:
          int right1 = Util.booleanToInt((bool) right.getValue());
          Util.mod(num, right1, result);
          break;
        case 9:
          // The BigInteger remainder keeps the dividend's sign, so -7 % 3 gives -1; a zero divisor
          // throws DivideByZeroException.
          BigInteger bigInteger = BigInteger.Parse(num.ToString()) % BigInteger.Parse(right.getValue().ToString());
          result.setObject((object) bigInteger, (short) 9);
          break;
        case 10:
          // The Decimal is read through right.doubleValue(), so very large or very precise values
          // can lose digits.
          Util.mod((double) num, right.doubleValue(), result);
          break;
        case 11:
          // right.isNumeric converts the text into result1. On success, mod runs again on result1,
          // so its new type code chooses the branch.
          Variant result1 = new Variant();
          if (right.isNumeric(result1))
          {
            this.mod(left, result1, result);
            break;
          }
          // Text that isNumeric rejects is reported as BadValue.
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
        case 12:
          Util.mod((long) num, GetTotolMillSeconds((DateTime) right.getValue()), result);
          break;
        case 13:
          Util.mod((long) num, right.longValue(), result);
          break;
        case 15:
          left.mod((Variant) right.getValue(), result);
          break;
        default:
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
      }
    }

    /// <summary>
    /// Multiplies the int in left by right; through code 10, 3 times 1.5m gives 4.5m.
    /// </summary>
    public override void multiply(
      Variant left,
      Variant right,
      Variant result)
    {
      int num = (int) left.getValue();
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
        case 0:
          result.setVariant(left);
          break;
        case 7:
          Util.multiply(num, (int) (char) right.getValue(), result);
          break;
        case 8:
          int factorBit = Util.booleanToInt((bool) right.getValue());
          Util.multiply(num, factorBit, result);
          break;
        case 9:
          BigInteger bigInteger = BigInteger.Multiply(BigInteger.Parse(num.ToString()), (BigInteger) right.getValue());
          result.setObject((object) bigInteger, (short) 9);
          break;
        case 10:
          // Convert.ToDecimal keeps the int exact; a product beyond Decimal's range throws
          // OverflowException.
          Decimal decimalProduct = Decimal.Multiply(Convert.ToDecimal(num), (Decimal) right.getValue());
          result.setObject((object) decimalProduct, (short) 10);
          break;
        case 11:
          Decimal textProduct = Decimal.Multiply(Convert.ToDecimal(num), Decimal.Parse((string) right.getValue()));
          result.setObject((object) textProduct, (short) 10);
          break;
        case 12:
          // A date contributes its millisecond count, and the product is computed as a long.
          Util.multiply((long) num, GetTotolMillSeconds((DateTime) right.getValue()), result);
          break;
        case 13:
          Util.multiply((long) num, right.longValue(), result);
          break;
        case 15:
          left.multiply((Variant) right.getValue(), result);
          break;
        default:
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
      }
    }

    /// <summary>
    /// Bitwise OR with the int in left; through code 9, 5 | 2 gives 7.
    /// </summary>
    public override void or(Variant left, Variant right, Variant result)
    {
      int num = (int) left.getValue();
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
        case 7:
          Util.or(num, (int) (char) right.getValue(), result);
          break;
        case 8:
          int orBit = Util.booleanToInt((bool) right.getValue());
          Util.or(num, orBit, result);
          break;
        case 9:
          // Code 9 casts right's value directly, so it must be boxed as a BigInteger.
          BigInteger bigInteger1 = BigInteger.Parse(num.ToString()) | (BigInteger) right.getValue();
          result.setObject((object) bigInteger1, (short) 9);
          break;
        case 10:
          // Unlike the other branches, this one parses left.toString() instead of num, so the text
          // that left produces must be an integer literal. The Decimal's fraction is dropped.
          BigInteger bigInteger2 = BigInteger.Parse(left.toString()) | (BigInteger) (Decimal) right.getValue();
          result.setObject((object) bigInteger2, (short) 9);
          break;
        case 11:
          // The text is parsed as a BigInteger, so 5 | "10" gives 15 under code 9.
          BigInteger bigInteger3 = BigInteger.Parse(num.ToString()) | BigInteger.Parse((string) right.getValue());
          result.setObject((object) bigInteger3, (short) 9);
          break;
        case 12:
          Util.or((long) num, GetTotolMillSeconds((DateTime) right.getValue()), result);
          break;
        case 13:
          Util.or((long) num, right.longValue(), result);
          break;
        case 15:
          left.or((Variant) right.getValue(), result);
          break;
        default:
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
      }
    }

    /// <summary>
    /// Subtracts right from the int in left; code 0 leaves result equal to left.
    /// </summary>
    public override void subtract(
      Variant left,
      Variant right,
      Variant result)
    {
      int leftInt = (int) left.getValue();
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
        case 0:
          result.setVariant(left);
          break;
        case 7:
          Util.subtract(leftInt, (int) (char) right.getValue(), result);
          break;
        case 8:
          int subtrahendBit = Util.booleanToInt((bool) right.getValue());
          Util.subtract(leftInt, subtrahendBit, result);
          break;
        case 9:
          BigInteger bigInteger = BigInteger.Subtract(BigInteger.Parse(leftInt.ToString()), (BigInteger) right.getValue());
          result.setObject((object) bigInteger, (short) 9);
          break;
        case 10:
          // 7 minus 2.5m gives 4.5m under code 10.
          Decimal decimalDifference = Decimal.Subtract(Convert.ToDecimal(leftInt), (Decimal) right.getValue());
          result.setObject((object) decimalDifference, (short) 10);
          break;
        case 11:
          // The string parses under the current culture, and a fractional difference stays a
          // Decimal.
          Decimal textDifference = Decimal.Subtract(Convert.ToDecimal(leftInt), Decimal.Parse((string) right.getValue()));
          result.setObject((object) textDifference, (short) 10);
          break;
        case 12:
          // Date and long branches are computed as long, so millisecond counts keep full
          // precision.
          Util.subtract((long) leftInt, GetTotolMillSeconds((DateTime) right.getValue()), result);
          break;
        case 13:
          Util.subtract((long) leftInt, right.longValue(), result);
          break;
        case 15:
          left.subtract((Variant) right.getValue(), result);
          break;
        default:
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
      }
    }

    /// <summary>
    /// Bitwise XOR with the int in left; through code 11, 6 ^ "3" gives 5 as a BigInteger under
    /// code 9.
    /// </summary>
    public override void xor(Variant left, Variant right, Variant result)
    {
      int num = (int) left.getValue();
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
        case 7:
          // The char's code unit takes part in the XOR, so 'A' contributes 65.
          Util.xor(num, (int) (char) right.getValue(), result);
          break;
        case 8:
          int xorBit = Util.booleanToInt((bool) right.getValue());
          Util.xor(num, xorBit, result);
          break;
        case 9:
          BigInteger bigInteger1 = BigInteger.Parse(num.ToString()) ^ (BigInteger) right.getValue();
          result.setObject((object) bigInteger1, (short) 9);
          break;
        case 10:
          // The Decimal's fraction is dropped, so 6 ^ 3.0 gives 5.
          BigInteger bigInteger2 = BigInteger.Parse(num.ToString()) ^ (BigInteger) (Decimal) right.getValue();
          result.setObject((object) bigInteger2, (short) 9);
          break;
        case 11:
          BigInteger bigInteger3 = BigInteger.Parse(num.ToString()) ^ BigInteger.Parse((string) right.getValue());
          result.setObject((object) bigInteger3, (short) 9);
          break;
        case 12:
          // A date contributes its millisecond count, XORed as a long.
          Util.xor((long) num, GetTotolMillSeconds((DateTime) right.getValue()), result);
          break;
        case 13:
          Util.xor((long) num, right.longValue(), result);
          break;
        case 15:
          left.xor((Variant) right.getValue(), result);
          break;
        default:
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
      }
    }
  }
}
