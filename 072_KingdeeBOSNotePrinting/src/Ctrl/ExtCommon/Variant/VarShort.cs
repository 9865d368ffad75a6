/*
 * Implements the binary operators for a Variant whose left operand holds a boxed short,
 * dispatching on the right operand's type code the same way VarInteger does. add, and, mod,
 * multiply, or, subtract and xor each unbox left to short, widen it to int, and return without
 * touching result when the right code is 512 or more. They then route small kinds through Util's
 * int or long helpers and compute BigInteger and Decimal kinds directly, storing them with
 * setObject under code 9 or 10. A nested Variant restarts dispatch through left. There is no code
 * 0 branch anywhere, so code 0 reaches the BadValue error path.
 */
using Kingdee.BOS.Resource;
using System;
using System.Numerics;

#nullable disable
namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
  public class VarShort : VarBase
  {
    /// <summary>
    /// Adds right to the short in left after widening it to int; 300 plus the char 'B' passes 300
    /// and 66 to Util.add.
    /// </summary>
    public override void add(Variant left, Variant right, Variant result)
    {
      // The boxed value must be exactly a short, or the unbox throws InvalidCastException; after
      // widening, Util.add works on int, not short.
      int augend = (int) (short) left.getValue();
      // Codes of 512 and above leave result as it was.
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
        case 7:
          Util.add(augend, (int) (char) right.getValue(), result);
          break;
        case 8:
          int addendBit = Util.booleanToInt((bool) right.getValue());
          Util.add(augend, addendBit, result);
          break;
        case 9:
          // The short enters BigInteger through its decimal text, and the sum is stored under code
          // 9.
          BigInteger bigInteger = BigInteger.Add((BigInteger) right.getValue(), BigInteger.Parse(augend.ToString()));
          result.setObject((object) bigInteger, (short) 9);
          break;
        case 10:
          // -3 plus 0.25m gives -2.75m under code 10.
          Decimal decimalSum = Decimal.Add((Decimal) right.getValue(), Decimal.Parse(augend.ToString()));
          result.setObject((object) decimalSum, (short) 10);
          break;
        case 11:
          // The text must parse as a Decimal under the current culture, so a numeric string yields
          // a Decimal result, not text.
          Decimal textSum = Decimal.Add(Decimal.Parse((string) right.getValue()), Decimal.Parse(augend.ToString()));
          result.setObject((object) textSum, (short) 10);
          break;
        case 12:
          // The date's millisecond count from GetTotolMillSeconds is added as a long.
          Util.add((long) augend, GetTotolMillSeconds((DateTime) right.getValue()), result);
          break;
        case 13:
          Util.add((long) augend, right.longValue(), result);
          break;
        case 15:
          // An inner Variant is unwrapped, and the operation restarts on left with its real type.
          left.add((Variant) right.getValue(), result);
          break;
        default:
          // Unmatched codes, including code 0, report BadValue through ExprErr.goError with a
          // localized message.
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
      }
    }

    /// <summary>
    /// Bitwise AND with the widened short; -1 keeps its sign when widened, so -1 &amp; 'A' passes
    /// -1 and 65 to Util.and.
    /// </summary>
    public override void and(Variant left, Variant right, Variant result)
    {
      int num = (int) (short) left.getValue();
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
          // right must be boxed as a BigInteger for this cast to succeed.
          BigInteger bigInteger1 = BigInteger.Parse(num.ToString()) & (BigInteger) right.getValue();
          result.setObject((object) bigInteger1, (short) 9);
          break;
        case 10:
          // The Decimal is truncated toward zero before the AND, so 7 & 3.9m uses 3 and gives 3.
          BigInteger bigInteger2 = BigInteger.Parse(num.ToString()) & (BigInteger) (Decimal) right.getValue();
          result.setObject((object) bigInteger2, (short) 9);
          break;
        case 11:
          // Code 11 parses the text that both Variants produce, not num, so both must render as
          // integer literals.
          BigInteger bigInteger3 = BigInteger.Parse(left.toString()) & BigInteger.Parse(right.toString());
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
    /// Computes left mod right for the widened short; code 10 is done in doubles through
    /// right.doubleValue().
    /// </summary>
    public override void mod(Variant left, Variant right, Variant result)
    {
      int num = (int) (short) left.getValue();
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
          // The BigInteger remainder keeps the dividend's sign and throws DivideByZeroException
          // for a zero divisor.
          BigInteger bigInteger = BigInteger.Parse(num.ToString()) % (BigInteger) right.getValue();
          result.setObject((object) bigInteger, (short) 9);
          break;
        case 10:
          Util.mod((double) num, right.doubleValue(), result);
          break;
        case 11:
          // isNumeric converts the text into result1. On success, mod recurses with result1 so its
          // new type code picks the branch; on failure, BadValue is reported.
          Variant result1 = new Variant();
          if (right.isNumeric(result1))
          {
            this.mod(left, result1, result);
            break;
          }
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
        case 12:
          // The date's millisecond count is the long divisor.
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
    /// Multiplies the widened short by right; through code 11, 4 times "0.5" gives 2.0m under code
    /// 10.
    /// </summary>
    public override void multiply(
      Variant left,
      Variant right,
      Variant result)
    {
      int num = (int) (short) left.getValue();
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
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
          // A Decimal product beyond Decimal's range throws OverflowException.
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
    /// Bitwise OR with the widened short; code 11 parses the string as a BigInteger, so 8 | "3"
    /// gives 11.
    /// </summary>
    public override void or(Variant left, Variant right, Variant result)
    {
      int num = (int) (short) left.getValue();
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
          // Code 9 needs right to be boxed as a BigInteger.
          BigInteger bigInteger1 = BigInteger.Parse(num.ToString()) | (BigInteger) right.getValue();
          result.setObject((object) bigInteger1, (short) 9);
          break;
        case 10:
          // The Decimal's fraction is dropped; 1.5 counts as 1.
          BigInteger bigInteger2 = BigInteger.Parse(num.ToString()) | (BigInteger) (Decimal) right.getValue();
          result.setObject((object) bigInteger2, (short) 9);
          break;
        case 11:
          BigInteger bigInteger3 = BigInteger.Parse(num.ToString()) | BigInteger.Parse((string) right.getValue());
          result.setObject((object) bigInteger3, (short) 9);
          break;
        case 12:
          // The date's millisecond count is ORed as a long.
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
    /// Subtracts right from the widened short; 10 minus 2.5m gives 7.5m under code 10.
    /// </summary>
    public override void subtract(
      Variant left,
      Variant right,
      Variant result)
    {
      int leftShort = (int) (short) left.getValue();
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
        case 7:
          Util.subtract(leftShort, (int) (char) right.getValue(), result);
          break;
        case 8:
          int subtrahendBit = Util.booleanToInt((bool) right.getValue());
          Util.subtract(leftShort, subtrahendBit, result);
          break;
        case 9:
          // The short enters BigInteger through its text, and the difference is stored under code
          // 9.
          BigInteger bigInteger = BigInteger.Subtract(BigInteger.Parse(leftShort.ToString()), (BigInteger) right.getValue());
          result.setObject((object) bigInteger, (short) 9);
          break;
        case 10:
          Decimal decimalDifference = Decimal.Subtract(Convert.ToDecimal(leftShort), (Decimal) right.getValue());
          result.setObject((object) decimalDifference, (short) 10);
          break;
        case 11:
          // The string parses under the current culture, and the difference stays a Decimal.
          Decimal textDifference = Decimal.Subtract(Convert.ToDecimal(leftShort), Decimal.Parse((string) right.getValue()));
          result.setObject((object) textDifference, (short) 10);
          break;
        case 12:
          // A date contributes the millisecond count from GetTotolMillSeconds, and the difference
          // is long-based.
          Util.subtract((long) leftShort, GetTotolMillSeconds((DateTime) right.getValue()), result);
          break;
        case 13:
          Util.subtract((long) leftShort, right.longValue(), result);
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
    /// Bitwise XOR with the widened short; through code 7, 'A' contributes 65.
    /// </summary>
    public override void xor(Variant left, Variant right, Variant result)
    {
      int num = (int) (short) left.getValue();
      if (right.getVt() >= (short) 512)
        return;
      switch ((int) right.getVt())
      {
        case 7:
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
          // A fractional Decimal loses its fraction.
          BigInteger bigInteger2 = BigInteger.Parse(num.ToString()) ^ (BigInteger) (Decimal) right.getValue();
          result.setObject((object) bigInteger2, (short) 9);
          break;
        case 11:
          // The string must be an integer literal for BigInteger.Parse, so 6 ^ "3" gives 5.
          BigInteger bigInteger3 = BigInteger.Parse(num.ToString()) ^ BigInteger.Parse((string) right.getValue());
          result.setObject((object) bigInteger3, (short) 9);
          break;
        case 12:
          // The date's millisecond count is XORed as a long.
          Util.xor((long) num, GetTotolMillSeconds((DateTime) right.getValue()), result);
          break;
        case 13:
          Util.xor((long) num, right.longValue(), result);
          break;
        case 15:
          // An inner Variant is unwrapped, and xor restarts on left with its real type.
          left.xor((Variant) right.getValue(), result);
          break;
        default:
          ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.NOTEPRINT));
          break;
      }
    }
  }
}
