/*
 * Wraps another SimpleFormat and applies it only when the value passes an optional number
 * condition, then may translate the resulting text. format, Execute and FormatStyle share one
 * gate: if the inner format checks the digit condition, the value must convert to a decimal (or,
 * when parse is set and that conversion throws, to a calendar) and satisfy _nc. Values that fail
 * get NullResult, or false from FormatStyle. A GeneralFormat inner format always receives false
 * for the decimal, zero and not-show-zero flags.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
    public class DigitDecorateFormat : SimpleFormat
    {
        private DigitDecorateCondition _nc;
        private LanguageCondition _lc;

        private SimpleFormat _format;
        public DigitDecorateFormat(SimpleFormat format)
        {
            _format = format;
        }
        /// <summary>
        /// condition &lt;0;=0;&gt;0
        /// </summary>
        /// <param name="nc"></param>
        public void setNumberCondition(DigitDecorateCondition nc)
        {
            _nc = nc;
        }
        /// <summary>
        /// set custom language display
        /// </summary>
        /// <param name="lc"></param>
        public void setLanguageCondition(LanguageCondition lc)
        {
            _lc = lc;
        }
        public SimpleFormat getActualFormat()
        {
            return _format;
        }
        /// <summary>
        /// Null or unconvertible values fail. A convertible value passes outright when no condition
        /// is set; otherwise _nc judges its decimal value.
        /// </summary>
        private bool inCondition(Variant.Variant obj, bool parse)
        {
            if (null == obj)
                return false;

            try
            {
                decimal? value = null;
                // Without parse, only values that are already numbers or dates are converted; any
                // other value leaves value null and fails.
                if (parse || obj.isNumber() || obj.isDate())
                    value = obj.toBigDecimal();

                if (value == null)
                    return false;
                if (_nc == null)
                    return true;
                return _nc.inCondition(value.Value);
            }
            catch (SyntaxErrorException)
            {
                // When the decimal conversion throws SyntaxErrorException, a second try converts
                // through a calendar (only when parse is true) and tests that calendar's decimal
                // form. A further SyntaxErrorException fails the value.
                try
                {
                    Calendar calendar = null;
                    if (parse)
                        calendar = obj.toCalendar();

                    if (calendar == null)
                        return false;
                    if (_nc == null)
                        return true;

                    Variant.Variant value = new Variant.Variant(calendar);
                    return _nc.inCondition(value.toBigDecimal().Value);
                }
                catch (SyntaxErrorException)
                {
                    return false;
                }

            }

        }
        public override FormatResult format(Variant.Variant obj, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isNotShowZero = false)
        {
            FormatResult result = FormatResult.NullResult;
            // A null inner format, or a value that fails the gate of a digit-conditioned inner
            // format, yields NullResult.
            if (_format != null && (!_format.isDigitCondition() || inCondition(obj, parse)))
            {
                if (!(_format is GeneralFormat))
                {
                    result = _format.format(obj, parse, isIgnoreDecimal, isIgnoreZero, isNotShowZero);
                }
                else
                {
                    //常规下处理要按默认来处理
                    result = _format.format(obj, parse, false, false, false);
                }
                // The inner result's text is run through translate2 and written back into the same
                // result object.
                if (_lc != null)
                    result.setText(this._lc.translate2(result.getText()));
            }
            return result;
        }

        /// <summary>
        /// Same gate and flag handling as format, but the option is passed on so the inner format
        /// can use its region and culture.
        /// </summary>
        internal override FormatResult Execute(Variant.Variant obj, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isNotShowZero, Option option)
        {
            FormatResult result = FormatResult.NullResult;
            if (_format != null && (!_format.isDigitCondition() || inCondition(obj, parse)))
            {
                if (!(_format is GeneralFormat))
                {
                    result = _format.Execute(obj, parse, isIgnoreDecimal, isIgnoreZero, isNotShowZero, option);
                }
                else
                {
                    //常规下处理要按默认来处理
                    result = _format.Execute(obj, parse, false, false, false, option);
                }
                if (_lc != null)
                    result.setText(this._lc.translate2(result.getText()));
            }
            return result;
        }

        public override bool FormatStyle(Variant.Variant var, StyleAttributes retSa, bool parse)
        {
            if (_format != null && (!_format.isDigitCondition() || inCondition(var, parse)))
            {
                _format.FormatStyle(var, retSa, parse);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the format string as language condition, then number condition, then the inner
        /// format's text; _format must be non-null here.
        /// </summary>
        public override string ToStringFormat()
        {
            StringBuilder sb = new StringBuilder();
            if (_lc != null)
                sb.Append(_lc.toString());
            if (_nc != null)
                sb.Append(_nc.toString());
            sb.Append(this.getActualFormat().toString());

            return sb.ToString();
        }
    }
}
