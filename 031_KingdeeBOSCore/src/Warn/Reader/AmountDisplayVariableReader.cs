/*
 * Turns an amount value from a warning row into the text style set on its amount-display field.
 * TryGetDisplay reads the value by field key, else by property name. It then picks the style from
 * the field's per-language list for the reader's LCID, or else the field's plain style. The style
 * is parsed into UpperStyle, and the value and the style's numeric code go to FormatTranslateUtil.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NumFormatTran;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public class AmountDisplayVariableReader : AbstractVariableReader
    {

        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            val = null;
            if (warnRowData.IsExistsField(wsField.FormField.Key))
            {
                val = warnRowData[wsField.FormField.Key];
            }
            else if (warnRowData.IsExistsField(wsField.FormField.PropertyName))
            {
                val = warnRowData[wsField.FormField.PropertyName];
            }

            if (val != null)
            {
                var field = wsField.FormField;
                if (field == null)
                {
                    val = base.GetFormatDisplayValue(wsField, val);
                }
                else
                {
                    // Fields of any other type go through the inherited GetFormatDisplayValue,
                    // which in AbstractVariableReader returns the value unchanged.
                    var amountField = field as AmountDisplayField;
                    if (amountField != null)
                    {
                        string upperStyle = amountField.UpperStyle;
                        if (!ListUtils.IsEmpty(amountField.MultiLangUpperStyle))
                        {
                            // Only an entry whose LanguageId equals LCID replaces the field-level
                            // style. LCID is 2052 until SetLCID is called, so with no matching
                            // entry the plain UpperStyle stays.
                            var mtposition =
                                amountField.MultiLangUpperStyle.Find(p => p.LanguageId == LCID);
                            if (mtposition != null)
                            {
                                upperStyle = mtposition.UpperStyle;
                            }
                        }

                        var type = default(UpperStyle);
                        // If the style text does not parse as an UpperStyle name or number, val
                        // keeps the raw row value untranslated.
                        if (System.Enum.TryParse(upperStyle, out type))
                        {
                            val = GetFormatValue(val.ToString(), type);
                        }
                    }
                    else
                    {
                        val = base.GetFormatDisplayValue(wsField, val);
                    }
                }
            }
            // True only when some value was found; a column that is present but holds null gives
            // false.
            return val != null;
        }

        public virtual string GetFormatValue(string value, UpperStyle upperStyle)
        {
            return FormatTranslateUtil.Translate(new FormatTranslate()
            {
                Resource = value,
                Type = ((int)upperStyle).ToString()
            });
        }
    }
}
