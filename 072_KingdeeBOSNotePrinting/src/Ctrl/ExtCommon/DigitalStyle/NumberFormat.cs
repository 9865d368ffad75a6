/*
 * Formats a decimal into a digit pattern held as the inherited _nodes list and _pattern string.
 * format converts the value, and GetStringNumber rounds it to the pattern's decimals (after ×100
 * when _isPercent is set) and may insert ',' groups. FormatString then writes the integer part
 * with getPointLeft, writes the fraction with getPointRight when a separator node index is set,
 * and may trim trailing fraction zeros. format afterwards removes a '-' from zero results and sets
 * the red flag. ScienceFormat builds its sub-formats through the obsolete setters and runs them
 * through formatString.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
  public class NumberFormat : SimpleFormat
  {
    /// <summary>
    /// Index in _nodes of the node between integer and fraction nodes; -1 means there is none, and
    /// the field holds 0 until it is set.
    /// </summary>
    private int _decimalSepIndex;
    private bool _hasGroupSep;
    /// <summary>
    /// When true the value is multiplied by 100 before rounding.
    /// </summary>
    private bool _isPercent;
    /// <summary>
    /// The leading '-' of the value text is written only when this is set.
    /// </summary>
    private bool _hasSign;

    [Obsolete("该方法已废弃")]
    public void setPercent(bool b)
    {
      this._isPercent = b;
    }

    public bool isPercent()
    {
      return this._isPercent;
    }

    [Obsolete("该方法已废弃")]
    public void setHasGroupSep(bool b)
    {
      this._hasGroupSep = b;
    }

    public bool hasGroupSep()
    {
      return this._hasGroupSep;
    }

    [Obsolete("该方法已废弃")]
    public void setHasSign(bool b)
    {
      this._hasSign = b;
    }

    public bool hasSign()
    {
      return this._hasSign;
    }

    [Obsolete("该方法已废弃")]
    public void setDecimalSepIndex(int index)
    {
      this._decimalSepIndex = index;
    }

    public int getDecimalSepIndex()
    {
      return this._decimalSepIndex;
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
      string strNumber = string.Empty;
      Decimal? bigDecimal = new Decimal?();
      try
      {
        // A variant whose getVt() is 0 is not converted, and any exception leaves the value null,
        // which gives a null result.
        if ((parse || var.isNumber() || var.isDate()) && var.getVt() != 0)
          bigDecimal = var.toBigDecimal();
      }
      catch
      {
      }
      if (!bigDecimal.HasValue)
        return FormatResult.NullResult;
      Decimal? nullable;
      // With isIgnoreZero an exact zero gives empty text and position -1 instead of a null result.
      if (isIgnoreZero)
      {
        nullable = bigDecimal;
        Decimal num = new Decimal(0);
        if ((nullable.GetValueOrDefault() == num ? (nullable.HasValue ? 1 : 0) : 0) != 0)
          return new FormatResult(strNumber, -1);
      }
      StringBuilder toAppend = new StringBuilder();
      int point = this.FormatString(toAppend, bigDecimal.Value, isIgnoreDecimal, isNotShowZero);
      // -2 is FormatString's signal that no number text could be built.
      if (point == -2)
        return FormatResult.NullResult;
      nullable = bigDecimal;
      Decimal num1 = new Decimal(0);
      string formattedText;
      // A zero whose raw value text starts with '-', or a value that rounds to zero for the
      // pattern, loses its '-' so that no "-0" or "-0.00" is printed. In the second case the '-'
      // is kept when _cc's GetColor() returns Color.Red.
      if ((nullable.GetValueOrDefault() == num1 ? (nullable.HasValue ? 1 : 0) : 0) != 0 && var.getValue().ToString().IndexOf('-') == 0)
      {
        if (toAppend.ToString().Contains('-'))
          toAppend.Remove(toAppend.ToString().IndexOf('-'), 1);
      }
      else
      {
        nullable = new Decimal?(this.GetDecimalResult(bigDecimal.Value, isIgnoreDecimal));
        Decimal? nullable1 = nullable;
        Decimal num2 = new Decimal(0);
        if ((nullable1.GetValueOrDefault() == num2 ? (nullable1.HasValue ? 1 : 0) : 0) != 0 && (this._cc == null || this._cc.GetColor() != Color.Red))
        {
          if (toAppend.ToString().Contains('-'))
            toAppend.Remove(toAppend.ToString().IndexOf('-'), 1);
        }
      }
      formattedText = toAppend.ToString();
      FormatResult formatResult = new FormatResult(formattedText, point);
      Decimal? nullable5 = bigDecimal;
      Decimal num3 = new Decimal(0);
      // A negative value gets SetRed on its result only when _cc's GetColor() returns Color.Red.
      if ((nullable5.GetValueOrDefault() < num3 ? (nullable5.HasValue ? 1 : 0) : 0) != 0 && this._cc != null && this._cc.GetColor() == Color.Red)
        formatResult.SetRed = true;
      return formatResult;
    }

    [Obsolete("该方法已废弃")]
    public int formatString(
      StringBuilder toAppend,
      Variant.Variant var,
      bool parse,
      bool isIgnoreDecimal,
      bool isNotShowZero = false)
    {
      string strNumber = this.toStringNumber(var, parse, isIgnoreDecimal);
      if (strNumber == null)
        return -2;
      return this.FormatString(toAppend, strNumber, isIgnoreDecimal, isNotShowZero);
    }

    /// <summary>
    /// Expects strNumber to be already rounded and grouped. Writes the optional sign, the integer
    /// part and, when _decimalSepIndex is not -1, the fraction part, then returns the left position
    /// or, if that is -1, the right one.
    /// </summary>
    private int FormatString(
      StringBuilder toAppend,
      string strNumber,
      bool isIgnoreDecimal,
      bool isNotShowZero)
    {
      char str = strNumber[0];
      if (str == '-')
      {
        strNumber = strNumber.Substring(1);
        if (this.hasSign())
          toAppend.Append(str);
      }
      int leftPoint = this.getPointLeft(toAppend, strNumber, isIgnoreDecimal);
      int rightPoint = -1;
      string endString = string.Empty;
      if (this._decimalSepIndex != -1)
        rightPoint = this.getPointRight(toAppend, strNumber, isIgnoreDecimal, out endString);
      // Cuts trailing fraction zeros but keeps the suffix endString, and applies only when the
      // text holds exactly one '.'. With an empty endString, "12.500" keeps 4 characters to give
      // "12.5", and "12.000" keeps only "12", dropping the '.' too.
      if (isNotShowZero)
      {
        string[] strArray = toAppend.ToString().Split('.');
        int lastNonZero = -1;
        if (strArray.Length == 2)
        {
          string fractionText = strArray[1];
          if (!string.IsNullOrEmpty(fractionText) && fractionText.EndsWith(endString))
            fractionText = fractionText.Substring(0, fractionText.Length - endString.Length);
          for (int index = fractionText.Length - 1; index >= 0; --index)
          {
            if (fractionText[index] != '0')
            {
              lastNonZero = index;
              break;
            }
          }
          int count;
          if (lastNonZero != -1)
          {
            count = strArray[0].Length + 1 + lastNonZero + 1;
          }
          else
          {
            count = strArray[0].Length;
          }
          toAppend.Remove(count, toAppend.Length - count - endString.Length);
        }
      }
      if (leftPoint == -1)
        leftPoint = rightPoint;
      return leftPoint;
    }

    private int FormatString(
      StringBuilder toAppend,
      Decimal val,
      bool isIgnoreDecimal,
      bool isNotShowZero)
    {
      string strNumber = this.GetStringNumber(val, isIgnoreDecimal);
      if (strNumber == null)
        return -2;
      return this.FormatString(toAppend, strNumber, isIgnoreDecimal, isNotShowZero);
    }

    private void appendDecimal(StringBuilder toAppend, string strNum)
    {
      if (string.IsNullOrWhiteSpace(strNum))
        return;
      int num = strNum.IndexOf('.');
      if (num <= 0)
        return;
      string str = strNum.Substring(num + 1, strNum.Length - num - 1);
      toAppend.Append('.').Append(str);
    }

    private string replaceDecimal(Variant.Variant var, string strNum)
    {
      if (var != null && var.getValue() != null && !string.IsNullOrWhiteSpace(strNum))
      {
        string str = var.getValue().ToString();
        int num = str.IndexOf('.');
        if (num > 0)
        {
          string val = str.Substring(num + 1, str.Length - num - 1);
          int length = strNum.IndexOf('.');
          StringBuilder stringBuilder = new StringBuilder();
          if (length > 0)
          {
            stringBuilder.Append(strNum.Substring(0, length)).Append('.').Append(val);
          }
          else
          {
            stringBuilder.Append(strNum).Append('.').Append(val);
          }
          return stringBuilder.ToString();
        }
      }
      return strNum;
    }

    /// <summary>
    /// Builds the integer part right to left into a reversed buffer, with the same slot and ','
    /// rules as FractionFormat's numerator, then reverses the buffer onto toAppend.
    /// </summary>
    private int getPointLeft(StringBuilder toAppend, string strNum, bool isIgnoreDecimal)
    {
      StringBuilder stringBuilder = new StringBuilder();
      int point = -1;
      int lastIntegerNode = this._decimalSepIndex == -1 ? this._nodes.Count - 1 : this._decimalSepIndex - 1;
      int val = strNum.IndexOf('.');
      int digitIndex = val == -1 ? strNum.Length - 1 : val - 1;
      int patternDot = this._pattern.IndexOf('.');
      // Slots are counted in _pattern characters before its first '.', not in nodes. For "5" with
      // pattern "000" the result is "005"; for "12345" with pattern "0" the single node prints all
      // the digits.
      int digitSlotsLeft = patternDot == -1 ? this._pattern.Length - 1 : patternDot - 1;
      bool fullFractionWritten = false;
      for (int nodeIndex = lastIntegerNode; nodeIndex >= 0; --nodeIndex)
      {
        Node node = (Node) this._nodes[nodeIndex];
        if (node.isNumber())
        {
          // With isIgnoreDecimal and no separator node, the rightmost numeric node first gets the
          // whole fraction including '.', reversed, so the unrounded decimals follow the integer
          // digits.
          if (isIgnoreDecimal && !fullFractionWritten && this._decimalSepIndex == -1 && val != -1)
          {
            for (int charIndex = strNum.Length - 1; charIndex >= val; --charIndex)
              stringBuilder.Append(strNum[charIndex]);
            fullFractionWritten = true;
          }
          if (digitIndex >= 0)
          {
            if (digitSlotsLeft <= 0)
            {
              for (int charIndex = digitIndex; charIndex >= 0; --charIndex)
                stringBuilder.Append(strNum[charIndex]);
              digitIndex = -1;
              continue;
            }
            char ch = strNum[digitIndex];
            // A ',' from HandleThousandSep goes out with the digit to its left and uses no slot of
            // its own.
            if (ch == ',')
            {
              stringBuilder.Append(ch);
              --digitIndex;
            }
            stringBuilder.Append(strNum[digitIndex]);
            --digitIndex;
            --digitSlotsLeft;
            continue;
          }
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
        }
        else
        {
          switch (node.getType())
          {
            case 24:
              stringBuilder.Append(node.getText());
              point = stringBuilder.Length - 1;
              continue;
            // Type 28 nodes are left out of the integer part.
            case 28:
              continue;
            default:
              char[] array = ((IEnumerable<char>) node.getText()).Reverse<char>().ToArray<char>();
              string str = new string(array);
              stringBuilder.Append(str);
              continue;
          }
        }
      }
      if (point != -1)
        point = stringBuilder.Length - 1 - point + toAppend.Length;
      char[] leftChars = ((IEnumerable<char>) stringBuilder.ToString()).Reverse<char>().ToArray<char>();
      toAppend.Append(leftChars);
      return point;
    }

    /// <summary>
    /// Writes the fraction nodes left to right straight onto toAppend, adding '.' once through
    /// addRadixPoint. Returns the absolute index of a type 24 node's last character, or -1;
    /// endString receives the text of the nodes after the last numeric node.
    /// </summary>
    private int getPointRight(
      StringBuilder toAppend,
      string strNum,
      bool isIgnoreDecimal,
      out string endString)
    {
      bool hasRadixPoint = false;
      int point = -1;
      int firstFractionNode = this._decimalSepIndex == -1 ? this._nodes.Count : this._decimalSepIndex + 1;
      endString = string.Empty;
      int valuePointIndex = strNum.IndexOf('.');
      int index = valuePointIndex == -1 ? strNum.Length : valuePointIndex + 1;
      bool fractionAppended = false;
      for (int nodeIndex = firstFractionNode; nodeIndex < this._nodes.Count; ++nodeIndex)
      {
        Node node = (Node) this._nodes[nodeIndex];
        if (node.isNumber())
        {
          // isIgnoreDecimal prints the whole fraction of strNum at the first numeric node and
          // nothing at later ones; '.' is added only if toAppend has none yet.
          if (isIgnoreDecimal)
          {
            if (!fractionAppended)
            {
              if (valuePointIndex != -1)
              {
                if (toAppend.ToString().IndexOf('.') < 0)
                {
                  toAppend.Append('.');
                  hasRadixPoint = true;
                }
                toAppend.Append(strNum.Substring(valuePointIndex + 1));
              }
              fractionAppended = true;
            }
          }
          else if (index < strNum.Length)
          {
            this.addRadixPoint(toAppend, ref hasRadixPoint);
            toAppend.Append(strNum[index]);
            ++index;
          }
          else
          {
            // Past the last digit, type 0 pads with '0' after making sure '.' is present, and type
            // 2 pads with a space without adding '.'.
            switch (node.getType())
            {
              case 0:
                this.addRadixPoint(toAppend, ref hasRadixPoint);
                toAppend.Append('0');
                continue;
              case 2:
                toAppend.Append(' ');
                continue;
              default:
                continue;
            }
          }
        }
        else if (node.getType() == 24)
        {
          // Literal nodes force the '.' in first unless isIgnoreDecimal is set.
          if (!isIgnoreDecimal)
            this.addRadixPoint(toAppend, ref hasRadixPoint);
          toAppend.Append(node.getText());
          point = toAppend.Length - 1;
        }
        else
        {
          if (!isIgnoreDecimal)
            this.addRadixPoint(toAppend, ref hasRadixPoint);
          toAppend.Append(node.getText());
        }
      }
      StringBuilder stringBuilder = new StringBuilder();
      // Collects text from the last node backwards until a numeric node is reached, so
      // FormatString can keep this suffix when it trims zeros.
      for (int backNodeIndex = this._nodes.Count - 1; backNodeIndex >= firstFractionNode; --backNodeIndex)
      {
        Node node = (Node) this._nodes[backNodeIndex];
        if (node.isNumber())
          break;
        stringBuilder.Insert(0, node.getText());
      }
      endString = stringBuilder.ToString();
      return point;
    }

    private Decimal? Var2Decimal(Variant.Variant var, bool parse, bool isIgnoreDecimal)
    {
      // Null when the variant is not convertible, its getVt() is 0, or it raises
      // SyntaxErrorException; otherwise the rounded value from GetDecimalResult.
      if (!parse && !var.isNumber() && !var.isDate() || var.getVt() == 0)
        return new Decimal?();
      Decimal bigDecimal;
      try
      {
        bigDecimal = var.toBigDecimal().Value;
      }
      catch (SyntaxErrorException)
      {
        return new Decimal?();
      }
      return new Decimal?(this.GetDecimalResult(bigDecimal, isIgnoreDecimal));
    }

    /// <summary>
    /// Midpoints round away from zero: 2.345 with pattern "0.00" gives 2.35 and with "0" gives 2.
    /// With _isPercent set, 0.1234 and "0.0" give 12.3.
    /// </summary>
    private Decimal GetDecimalResult(Decimal val, bool isIgnoreDecimal)
    {
      Decimal d = val;
      if (this._isPercent)
        d = Decimal.Multiply(val, 100M);
      if (isIgnoreDecimal)
        return d;
      // Mapping '0' and '?' to '#' keeps the length and the '.' position, which are the only
      // things read here.
      string pattern = this.toRealPattern(this._pattern);
      int patternPointIndex = pattern.IndexOf('.');
      if (patternPointIndex == -1)
      {
        d = Decimal.Round(d, 0, MidpointRounding.AwayFromZero);
      }
      else
      {
        // Every character after the first '.' counts, literal ones included, and the count is
        // capped at the length of the value's text.
        int decimalCount = pattern.Length - patternPointIndex - 1;
        int valueTextLength = d.ToString().Length;
        if (decimalCount > valueTextLength)
        {
          decimalCount = valueTextLength;
        }
        d = Decimal.Round(d, decimalCount, MidpointRounding.AwayFromZero);
      }
      return d;
    }

    private string toStringNumber(Variant.Variant var, bool parse, bool isIgnoreDecimal)
    {
      Decimal? decimalValue = this.Var2Decimal(var, parse, isIgnoreDecimal);
      if (!decimalValue.HasValue)
        return (string) null;
      return this.HandleThousandSep(decimalValue.Value);
    }

    /// <summary>
    /// Groups the digits left of '.' by three. "-1234567.5" becomes "-1,234,567.5" by inserting at
    /// index 4 and then 1 of the unsigned text; three or fewer integer digits stay unchanged.
    /// </summary>
    private string HandleThousandSep(Decimal val)
    {
      string input = val.ToString();
      if (!this.hasGroupSep())
        return input;
      bool negative = input.IndexOf('-') == 0;
      if (negative)
        input = input.Substring(1);
      int pointIndex = input.IndexOf('.');
      if (pointIndex < 0)
        pointIndex = input.Length;
      if (pointIndex > 3)
      {
        StringBuilder stringBuilder = new StringBuilder(input);
        int index = pointIndex - 3;
        for (int startIndex = index; startIndex > 0; startIndex -= 3)
          stringBuilder.Insert(startIndex, ',');
        input = stringBuilder.ToString();
      }
      if (negative)
        input = '-' + input;
      return input;
    }

    private string GetStringNumber(Decimal val, bool isIgnoreDecimal)
    {
      Decimal decimalResult = this.GetDecimalResult(val, isIgnoreDecimal);
      return this.HandleThousandSep(decimalResult);
    }

    private string toRealPattern(string pattern)
    {
      string str = pattern.Replace('0', '#');
      return str.Replace('?', '#');
    }

    /// <summary>
    /// The ref flag lets repeated calls within one getPointRight run add only one '.'.
    /// </summary>
    private void addRadixPoint(StringBuilder toAppend, ref bool hasRadixPoint)
    {
      if (hasRadixPoint)
        return;
      hasRadixPoint = true;
      toAppend.Append('.');
    }
  }
}
