/*
 * Turns a decimal field appearance into a currency one: the editor definition is marked with
 * numeric type "C", and the per-row number format combines the session region's separators and
 * patterns with the currency held in the field's control field. CreateEditorControl runs when the
 * editor is built. SetNumberFormatInfo runs per row and writes its JSON into the state object
 * under FS_NUMFMTINFO. A row with no currency value falls back to the decimal base formatting.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using System.Data;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class AmountFieldAppearance : DecimalFieldAppearance
    {
        public AmountFieldAppearance()
            : this("")
        {
        }

        public AmountFieldAppearance(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_AMOUNTFIELD;
        }

        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_AMOUNTFIELD), SimpleProperty]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        public override JSONObject CreateEditorControl()
        {
            JSONObject result = base.CreateEditorControl();
            // The precision index is set, to 1, only when the base editor declared a precision
            // source.
            if (result.ContainsKey("precisionField"))
            {
                result.Put("precisionIndex", 1);
            }
            // Field must be an AmountField here; the region flag is written as an explicit true or
            // false in both branches, so the key is always present.
            if ((this.Field as AmountField).IsUseRegion)
            {
                result["isuseregion"] = true;
            }
            else
            {
                result["isuseregion"] = false;
            }
            result["numtype"] = "C";
            return result;
        }

        protected override void SetNumberFormatInfo(IDynamicFormView view, JSONObject state, int rowIndex)
        {
            // With no region on the context, nothing is written to state, neither here nor through
            // the base method.
            if (view.Context.Region != null)
            {
                JSONObject jsonobject = new JSONObject();
                jsonobject.Put("NumType", "C");
                System.Globalization.NumberFormatInfo numberFormat = view.Context.Region.NumberFormat;
                jsonobject.Put("NDSeparator", numberFormat.NumberDecimalSeparator);
                jsonobject.Put("NGSeparator", numberFormat.NumberGroupSeparator);
                jsonobject.Put("NNPattern", numberFormat.NumberNegativePattern);
                jsonobject.Put("CNPattern", numberFormat.CurrencyNegativePattern);
                jsonobject.Put("CPPattern", numberFormat.CurrencyPositivePattern);
                jsonobject.Put("NSign", numberFormat.NegativeSign);
                string symbol = "";



                Field CurrencyControlField = null;
                if (this.Field.ControlField != null)
                {
                    CurrencyControlField = this.Field.ControlField;
                }
                if (CurrencyControlField != null)
                {
                    object currencyValue = view.Model.GetValue(CurrencyControlField.Key, rowIndex);

                    // A row without a currency uses the base class's decimal formatting, and the
                    // JSON built so far is discarded.
                    if (currencyValue == null)
                    {
                        base.SetNumberFormatInfo(view, state, rowIndex);
                        return;
                    }

                    var dynamicObject = currencyValue as DynamicObject;
                    bool isShowCSymbol;
                    // The symbol is used only if the currency object says to show it and carries a
                    // Sysmbol value; otherwise CSymbol stays empty and the region's own currency
                    // patterns remain.
                    if (dynamicObject != null && dynamicObject.DynamicObjectType.Properties.ContainsKey("IsShowCSymbol") && dynamicObject["IsShowCSymbol"] != null && Boolean.TryParse(dynamicObject["IsShowCSymbol"].ToString(), out isShowCSymbol))
                    {
                        if (isShowCSymbol && dynamicObject.DynamicObjectType.Properties.ContainsKey("Sysmbol") && dynamicObject["Sysmbol"] != null)
                        {
                            symbol = dynamicObject["Sysmbol"].ToString();

                            int formatOrder = 0;
                            if (dynamicObject.DynamicObjectType.Properties.ContainsKey("FormatOrder") && dynamicObject["FormatOrder"] != null && int.TryParse(dynamicObject["FormatOrder"].ToString(), out formatOrder))
                            {
                                // Under .NET pattern numbering, FormatOrder 1 gives "$-n" and "$n"
                                // (symbol before the number) and 2 gives "-n$" and "n$" (symbol
                                // after); any other value keeps the region patterns.
                                if (formatOrder == 1)
                                {
                                    jsonobject["CNPattern"] = 2;
                                    jsonobject["CPPattern"] = 0;
                                }
                                else if (formatOrder == 2)
                                {
                                    jsonobject["CNPattern"] = 5;
                                    jsonobject["CPPattern"] = 1;
                                }
                            }
                        }
                    }
                }
                jsonobject.Put("CSymbol", symbol);

                state.Put(FS_NUMFMTINFO, jsonobject.ToJSONString());
            }
        }
    }
}
