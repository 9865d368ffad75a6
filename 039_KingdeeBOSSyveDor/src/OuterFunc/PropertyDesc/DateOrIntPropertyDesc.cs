/*
 * Stores either a date or an integer in a string property. EditValue opens the CR_Calendar form
 * modally in "Date" mode and writes the returned value straight into the field. ValueToString
 * normalizes the stored value to a "yyyy-MM-dd" date if it can be read as a valid date, otherwise
 * to an integer string, and otherwise to an empty string. Validate accepts any value, so this
 * formatting is the only shaping the value gets.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class DateOrIntPropertyDesc : StringPropertyDesc, ICustomPropertyDesc
    {
        /// <summary>
        /// 展示编辑按钮
        /// </summary>
        public override bool ShowEditButton
        {
            get
            {
                return true;
            }
        }
        public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "CR_Calendar";
            param.OpenStyle.ShowType = ShowType.Modal;
            param.CustomParams.Add("ValueType", "Date");
            view.ShowForm(param, (p) =>
            {
                if (p.ReturnData != null)
                {
                    view.Model.SetValue(this.FieldKey, p.ReturnData);
                    // The model value is set first and the view is refreshed afterwards, so the
                    // control shows the new value.
                    view.UpdateView(this.FieldKey);
                }
            });
        }

        /// <summary>
        /// Returns success with no message for every input, including an empty one.
        /// </summary>
        public override Tuple<bool, string> Validate(FunctionElementAdpter adpter)
        {
            return new Tuple<bool, string>(true, string.Empty) ;
        }

        public override string ValueToString
        {
            get
            {
                if(Value.IsNullOrEmptyOrWhiteSpace())
                {
                    return "";
                }

                // The fallback date is kept whenever Value cannot be parsed as a date. Such a
                // value is tried as an integer only if IsValidDate rejects this fallback.
                var date = Convert.ToDateTime("1900-01-01");
                try
                {
                    date = Convert.ToDateTime(Value.ToString());
                }
                catch(Exception)
                {

                }

                if(DateTimeFormatUtils.IsValidDate(date))
                {
                    return date.ToString("yyyy-MM-dd");
                }

                var result = "";
                try
                {
                    // Convert.ToInt32 throws on text that is not a whole number or is out of the
                    // Int32 range; the exception is swallowed and the result stays "".
                    result = Convert.ToInt32(Value).ToString();
                }
                catch (Exception)
                {

                }

                return result;
            }
        }
    }
}
