/*
 * Formats a number as a fraction: the absolute value becomes a numerator and a denominator, and
 * each is laid into the pattern nodes on its own side of the node at _fractionIndex. The setters
 * must be called before format, because format reads _sureDenom, both pattern strings and
 * _fractionIndex along with the inherited _nodes list. format picks the denominator. getNumer then
 * writes the numerator right to left into the shared StringBuilder, a '/' follows, and getDenom
 * writes the denominator left to right. The returned position comes from the numerator side, or
 * from the denominator side when the numerator has no type 24 node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
  public class FractionFormat : SimpleFormat
  {
    /// <summary>
    /// When true the denominator is the fixed text of _denomPattern; when false format searches for
    /// the closest denominator below 10 to the power of _denomPattern's length.
    /// </summary>
    private bool _sureDenom;
    private string _denomPattern;
    /// <summary>
    /// Only its length is read: the first length-1 numeric nodes from the right take one numerator
    /// digit each, and the next numeric node takes all remaining digits.
    /// </summary>
    private string _numerPattern;
    /// <summary>
    /// Index in _nodes of the node between numerator and denominator; neither getNumer nor getDenom
    /// writes that node itself.
    /// </summary>
    private int _fractionIndex;
    private bool _hasSign;

    public void setHasSign(bool b)
    {
      this._hasSign = b;
    }

    public bool hasSign()
    {
      return this._hasSign;
    }

    public void setFractionIndex(int fi)
    {
      this._fractionIndex = fi;
    }

    public void setSureDenom(bool b)
    {
      this._sureDenom = b;
    }

    public void setDenomPattern(string denomP)
    {
      this._denomPattern = denomP;
    }

    public void setNumerPattern(string numerP)
    {
      this._numerPattern = numerP;
    }

    public override FormatResult format(
      Variant.Variant var,
      bool parse,
      bool isIgnoreDecimal,
      bool isIgnoreZero,
      bool isNotShowZero = false)
    {
      if (var == null)
        return FormatResult.NullResult;
      Decimal? nullable1 = new Decimal?();
      // Only numbers, dates or parse=true are converted; a SyntaxErrorException becomes the
      // sentinel so that the check below gives a null result.
      try
      {
        if (parse || var.isNumber() || var.isDate())
          nullable1 = var.toBigDecimal();
      }
      catch (SyntaxErrorException)
      {
        nullable1 = new Decimal?(new Decimal(-1, -1, -1, true, (byte) 0));
      }
      Decimal? nullable2 = nullable1;
      Decimal unreadableSentinel = new Decimal(-1, -1, -1, true, (byte) 0);
      if ((nullable2.GetValueOrDefault() == unreadableSentinel ? (nullable2.HasValue ? 1 : 0) : 0) != 0)
        return FormatResult.NullResult;
      Decimal? nullable3 = nullable1;
      Decimal num2 = new Decimal(0);
      // The sign is taken before Abs, because the digits below are built from the absolute value
      // and a '-' is written only when hasSign() is set.
      int isNegative = nullable3.GetValueOrDefault() < num2 ? (nullable3.HasValue ? 1 : 0) : 0;
      // A null value, for example when parse is false and the variant is neither a number nor a
      // date, gives a null result.
      if (!nullable1.HasValue)
        return FormatResult.NullResult;
      Decimal? nullable4 = new Decimal?(System.Math.Abs(nullable1.Value));
      string denom;
      string numer;
      if (this._sureDenom)
      {
        denom = this._denomPattern;
        // Convert.ToInt64 rounds value × denominator to a whole numerator, sending midpoints to
        // the even number; for 0.3 and denominator "8", 2.4 gives 2, shown as 2/8. _denomPattern
        // must parse as a decimal here.
        numer = Convert.ToInt64(nullable4.Value * Convert.ToDecimal(denom)).ToString();
      }
      else
      {
        // Denominators 1 up to one less than 10^length are tried, so a two-character pattern
        // allows 1 to 99; an empty pattern runs no iteration and leaves 0 over 0.
        int denomLimit = (int) System.Math.Pow(10.0, (double) this._denomPattern.Length);
        double absoluteValue = Convert.ToDouble((object) nullable4);
        int bestDenom = 0;
        int bestNumer = 0;
        double smallestRemainder = 1.0;
        double exactRemainder = 0.0;
        // Each denominator scales the value and keeps the truncated whole part as numerator. An
        // exact fit stops the loop; otherwise the smallest leftover fraction wins, and ties keep
        // the smaller denominator. For 0.5, denominator 1 leaves 0.5 and denominator 2 gives
        // exactly 1, so the result is 1/2. For 1.5 it is 3/2, because the whole part stays in the
        // numerator.
        for (int index = 1; index < denomLimit; ++index)
        {
          double scaledValue = (double) index * absoluteValue;
          int wholePart = (int) scaledValue;
          double remainder = scaledValue - (double) wholePart;
          if (remainder == exactRemainder)
          {
            bestDenom = index;
            bestNumer = wholePart;
            break;
          }
          if (remainder < smallestRemainder)
          {
            smallestRemainder = remainder;
            bestDenom = index;
            bestNumer = wholePart;
          }
        }
        denom = bestDenom.ToString();
        numer = bestNumer.ToString();
      }
      StringBuilder stringBuilder = new StringBuilder();
      if (this.hasSign() && isNegative != 0)
        stringBuilder.Append('-');
      int point1 = this.getNumer(stringBuilder, numer);
      stringBuilder.Append('/');
      int point2 = this.getDenom(stringBuilder, denom);
      // A type 24 node in the numerator supplies the position; otherwise the denominator's
      // position, possibly -1, is used.
      if (point1 == -1)
        point1 = point2;
      string text = stringBuilder.ToString();
      return new FormatResult(text, point1);
    }

    /// <summary>
    /// Walks the numerator nodes right to left into a reversed buffer, then reverses it onto
    /// toAppend and returns where the type 24 node's text lands in toAppend, or -1.
    /// </summary>
    private int getNumer(StringBuilder toAppend, string numer)
    {
      StringBuilder stringBuilder = new StringBuilder();
      int point = -1;
      int numerIndex = numer.Length - 1;
      int numerSlotsLeft = this._numerPattern.Length - 1;
      for (int index2 = this._fractionIndex - 1; index2 >= 0; --index2)
      {
        Node node = (Node) this._nodes[index2];
        if (node.isNumber())
        {
          switch (numerIndex < 0)
          {
            case false:
              // When no single-digit slot is left, this node takes every remaining digit, appended
              // in reverse so they read correctly after the final reversal; numerator 123 with a
              // one-character numerator pattern prints 123 in one node.
              if (numerSlotsLeft <= 0)
              {
                for (int index3 = numerIndex; index3 >= 0; --index3)
                  stringBuilder.Append(numer[index3]);
                numerIndex = -1;
                continue;
              }
              char ch = numer[numerIndex];
              // A ',' is copied together with the digit to its left, so a separator never uses up
              // a slot.
              if (ch == ',')
              {
                stringBuilder.Append(ch);
                --numerIndex;
              }
              stringBuilder.Append(numer[numerIndex]);
              --numerIndex;
              --numerSlotsLeft;
              continue;
            case true:
              // With the digits used up, type 0 nodes pad with '0', type 2 nodes with a space, and
              // other numeric nodes with nothing.
              switch (node.getType())
              {
                case 0:
                  stringBuilder.Append('0');
                  continue;
                case 2:
                  stringBuilder.Append(' ');
                  continue;
                default:
                  continue;
              }
            default:
              continue;
          }
        }
        else
        {
          switch (node.getType())
          {
            case 24:
              stringBuilder.Append(node.getText());
              point = stringBuilder.Length - 1;
              continue;
            default:
              // Literal text is reversed here so that it reads forwards once the whole buffer is
              // reversed.
              char[] array = ((IEnumerable<char>) node.getText()).Reverse<char>().ToArray<char>();
              string str = new string(array);
              stringBuilder.Append(str);
              continue;
          }
        }
      }
      if (point != -1)
        point = stringBuilder.Length - 1 - point + toAppend.Length;
      char[] numerChars = ((IEnumerable<char>) stringBuilder.ToString()).Reverse<char>().ToArray<char>();
      toAppend.Append(numerChars);
      return point;
    }

    /// <summary>
    /// Writes the nodes after _fractionIndex onto toAppend and returns the type 24 node's position,
    /// or -1.
    /// </summary>
    private int getDenom(StringBuilder toAppend, string denom)
    {
      StringBuilder stringBuilder = new StringBuilder();
      int point = -1;
      if (this._sureDenom)
      {
        // A fixed denominator is printed as the nodes' own text, so the denom argument is not read
        // in this branch.
        for (int fractionIndex = this._fractionIndex + 1; fractionIndex < this._nodes.Count; ++fractionIndex)
        {
          Node node = (Node) this._nodes[fractionIndex];
          stringBuilder.Append(new StringBuilder(node.getText()));
          if (node.getType() == 24)
            point = stringBuilder.Length - 1;
        }
        toAppend.Append(stringBuilder);
      }
      else
      {
        int denomIndex = 0;
        // Denominator digits fill the pattern from the leftmost node rightwards in string order,
        // so the digits are written as they stand and not reversed.
        for (int index2 = this._fractionIndex + 1; index2 < this._nodes.Count; ++index2)
        {
          Node node = (Node) this._nodes[index2];
          if (node.isNumber())
          {
            // Numeric nodes past the last digit are padded by node type, as in getNumer; digits
            // beyond the last numeric node are not printed.
            if (denomIndex >= denom.Length)
            {
              switch (node.getType())
              {
                case 0:
                  stringBuilder.Append('0');
                  break;
                case 2:
                  stringBuilder.Append(' ');
                  break;
              }
            }
            else
            {
              stringBuilder.Append(denom[denomIndex]);
              ++denomIndex;
            }
          }
          else if (node.getType() == 24)
          {
            stringBuilder.Append(node.getText());
            point = stringBuilder.Length - 1;
          }
          else
            stringBuilder.Append(new StringBuilder(node.getText()));
        }
        if (point != -1)
          point += toAppend.Length;
        toAppend.Append(stringBuilder);
      }
      return point;
    }
  }
}
