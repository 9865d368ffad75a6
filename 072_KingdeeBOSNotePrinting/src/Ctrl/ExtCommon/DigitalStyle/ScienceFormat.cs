/*
 * Formats a value as mantissa, 'E' and exponent. It splits the inherited _nodes at _scienceIndex
 * and _pattern at its first 'e' into two NumberFormat instances, built fresh on each call. format
 * turns the absolute value into a mantissa with one digit before the point and an integer
 * exponent. It formats the mantissa with the front nodes, the exponent with the back nodes, and
 * joins the two. The setters supply the separator indexes and grouping flags for both halves and
 * have to agree with the node list.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
  public class ScienceFormat : SimpleFormat
  {
    /// <summary>
    /// _decimalSepIndex and _hasGroupSep configure the mantissa, the fields ending in 2 configure
    /// the exponent, and _decimalSepIndex2 indexes the full node list.
    /// </summary>
    private int _decimalSepIndex;
    private int _decimalSepIndex2;
    private bool _hasGroupSep;
    private bool _hasGroupSep2;
    /// <summary>
    /// Index of the node between the mantissa and exponent nodes; that node belongs to neither
    /// sub-format.
    /// </summary>
    private int _scienceIndex;
    private bool _hasSign;

    public void setHasSign(bool b)
    {
      this._hasSign = b;
    }

    public bool hasSign()
    {
      return this._hasSign;
    }

    public void setScienceIndex(int index)
    {
      this._scienceIndex = index;
    }

    public void setDecIndex(int index)
    {
      this._decimalSepIndex = index;
    }

    public void setDecIndex2(int index)
    {
      this._decimalSepIndex2 = index;
    }

    public void setHasGroupSep(bool b)
    {
      this._hasGroupSep = b;
    }

    public void setHasGroupSep2(bool b)
    {
      this._hasGroupSep2 = b;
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
      Decimal? decimalValue = new Decimal?();
      try
      {
        if (parse || var.isNumber() || var.isDate())
          decimalValue = var.toBigDecimal();
      }
      catch (SyntaxErrorException)
      {
        decimalValue = new Decimal?(new Decimal(-1, -1, -1, true, (byte) 0));
      }
      Decimal? valueToCheck = decimalValue;
      Decimal unreadableSentinel = new Decimal(-1, -1, -1, true, (byte) 0);
      // A null value or the sentinel from a parse error gives a null result.
      if (!valueToCheck.HasValue || (valueToCheck.GetValueOrDefault() == unreadableSentinel ? (valueToCheck.HasValue ? 1 : 0) : 0) != 0)
        return FormatResult.NullResult;
      Decimal? valueToCompare = decimalValue;
      Decimal zero = new Decimal(0);
      int isNegative = valueToCompare.GetValueOrDefault() < zero ? (valueToCompare.HasValue ? 1 : 0) : 0;
      Decimal? absValue = new Decimal?(System.Math.Abs(decimalValue.Value));
      int fractionDigits = 0;
      // fractionDigits counts the digits after '.' in the absolute value's text. A value with none
      // uses the current culture's CurrencyDecimalDigits instead, so the mantissa digits depend on
      // the culture.
      if (absValue.ToString().Contains('.'))
      {
        string[] strArray = absValue.ToString().Split('.');
        fractionDigits = strArray[1].Length;
      }
      else
        fractionDigits = System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits;
      string s = (string) null;
      int length;
      // Scaling by 10^fractionDigits makes an integer whose length gives the exponent. 123.45
      // scales to 12345, whose five-character text gives exponent 5-1-2 = 2 and mantissa 1.2345.
      // 0.05 scales to 5, whose one character gives exponent -2.
      if (fractionDigits > 0)
      {
        Decimal digitsValue = Convert.ToDecimal(System.Math.Pow(10.0, (double) fractionDigits)) * absValue.Value;
        s = Variant.Util.bigDecimalToPlainString(digitsValue);
        length = s.Length - 1 - fractionDigits;
      }
      else if (fractionDigits < 0)
      {
        s = Variant.Util.bigDecimalToPlainString(absValue.Value);
        length = s.Length - 1;
      }
      else
      {
        s = Variant.Util.bigDecimalToPlainString(absValue.Value);
        length = s.Length - 1 - fractionDigits;
      }
      // The mantissa puts '.' after the first character of s.
      string str = s.Substring(0, 1) + '.' + s.Substring(1);
      StringBuilder resultBuilder = new StringBuilder();
      Variant.Variant baseValue = new Variant.Variant((object) Decimal.Parse(str));
      int point;
      // The mantissa is formatted unsigned; with hasSign and a negative value, a '-' is put in
      // front and the position shifts by one.
      if (!this.hasSign() || isNegative == 0)
      {
        point = this.createBaseFormat().formatString(resultBuilder, baseValue, parse, isIgnoreDecimal, isNotShowZero);
      }
      else
      {
        int basePoint = this.createBaseFormat().formatString(resultBuilder, baseValue, parse, isIgnoreDecimal, isNotShowZero);
        resultBuilder.Insert(0, '-');
        point = basePoint != -1 ? basePoint + 1 : basePoint;
      }
      resultBuilder.Append('E');
      StringBuilder exponentBuilder = new StringBuilder();
      // The exponent writes its own '-', since createExpFormat sets hasSign. Its position is
      // offset by the mantissa and the 'E' already written, and it is used only when the mantissa
      // gave none.
      int exponentPoint = this.createExpFormat().formatString(exponentBuilder, new Variant.Variant(length), parse, isIgnoreDecimal, isNotShowZero);
      if (point == -1 && exponentPoint != -1)
        point = exponentPoint + resultBuilder.Length;
      resultBuilder.Append(exponentBuilder);
      string text = resultBuilder.ToString();
      return new FormatResult(text, point);
    }

    /// <summary>
    /// Uses the nodes before _scienceIndex and the pattern text before the first lowercase 'e';
    /// _decimalSepIndex is kept as it is because this node list starts at the same index 0.
    /// </summary>
    private NumberFormat createBaseFormat()
    {
      NumberFormat numberFormat = new NumberFormat();
      numberFormat.setDecimalSepIndex(this._decimalSepIndex);
      numberFormat.setHasGroupSep(this._hasGroupSep);
      System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
      for (int index = 0; index < this._scienceIndex; ++index)
        arrayList.Add(this._nodes[index]);
      numberFormat.setNodes(arrayList);
      int length = this._pattern.IndexOf('e');
      string str = this._pattern.Substring(0, length);
      numberFormat.setPattern(str);
      return numberFormat;
    }

    /// <summary>
    /// Rebases _decimalSepIndex2 onto the sub-list that starts after _scienceIndex: with
    /// _scienceIndex 3 and _decimalSepIndex2 5 the sub-format's index is 1, and -1 stays -1.
    /// </summary>
    private NumberFormat createExpFormat()
    {
      NumberFormat numberFormat = new NumberFormat();
      int num = this._decimalSepIndex2 == -1 ? -1 : this._decimalSepIndex2 - this._scienceIndex - 1;
      numberFormat.setDecimalSepIndex(num);
      numberFormat.setHasSign(true);
      numberFormat.setHasGroupSep(this._hasGroupSep2);
      System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
      for (int index = this._scienceIndex + 1; index < this._nodes.Count; ++index)
        arrayList.Add(this._nodes[index]);
      numberFormat.setNodes(arrayList);
      int exponentMarkIndex = this._pattern.IndexOf('e');
      string str = this._pattern.Substring(exponentMarkIndex + 1, this._pattern.Length - exponentMarkIndex - 1);
      numberFormat.setPattern(str);
      return numberFormat;
    }
  }
}
