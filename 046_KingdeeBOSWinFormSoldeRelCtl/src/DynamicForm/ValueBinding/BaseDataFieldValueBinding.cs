/*
 * Binds base-data lookup fields, which are shown in a KDBizPromptBox and stored on the form's data
 * object as the referenced record plus its id. UpdateValue accepts a BaseDataFieldValue and
 * chooses a path by its value type: a ready record, a primary key or a number. The key and number
 * paths first reuse the stored record when it already matches, and otherwise query the business
 * data service with a filter and take the first row. Every path ends in SetValueByDyamicObject,
 * the only place that writes the control and the data object.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using DevExpress.XtraEditors;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding
{
    /// <summary>
    /// 基础资料数据绑定类
    /// </summary>
    public class BaseDataFieldValueBinding : BaseValueBinding
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dynamicForm"></param>
        public BaseDataFieldValueBinding(GARTEDORDynamicForm dynamicForm)
            : base(dynamicForm)
        {
        }

        public override void UpdateValue(Field field, BaseEdit editControl, object value)
        {
            // Anything other than a BaseDataField paired with a BaseDataFieldValue is ignored,
            // leaving control and data unchanged.
            if (field == null || !(field is BaseDataField) || value == null || !(value is BaseDataFieldValue))
            {
                return;
            }
            BaseDataFieldValue baseValue = value as BaseDataFieldValue;
            BaseDataField baseField = field as BaseDataField;

            switch (baseValue.ValueType)
            {
                case BaseDataFieldValueType.DynamicObject:
                    SetValueByDyamicObject(baseField, baseValue.Value as DynamicObject);
                    break;
                case BaseDataFieldValueType.PkId:
                    SetValueById(baseField, baseValue.Value);
                    break;
                case BaseDataFieldValueType.Number:
                    SetValueByNumber(baseField, baseValue.Value);
                    break;
                // A value type outside the three handled kinds changes nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// 动态类设置值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dynamicObject"></param>
        private void SetValueByDyamicObject(BaseDataField field, DynamicObject dynamicObject)
        {
            string text = string.Empty;
            string number = string.Empty;
            long id = 0;
            // The control is looked up by field key rather than taken from the editControl
            // argument, and is cast to KDBizPromptBox.
            KDBizPromptBox box = (KDBizPromptBox)this.GARTEDORDynamicForm.GetRealControl<Kingdee.BOS.WinForm.Ctrl.KDItemContainer>(field.Key).Control;
            // With a null record, text and number stay empty and id stays 0, which clears the box
            // and stores null and 0.
            if (dynamicObject != null)
            {
                object tmpText = dynamicObject["Name"];
                text = tmpText == null ? string.Empty : tmpText.ToString();
                object tmpNumber = dynamicObject["Number"];
                number = tmpNumber == null ? string.Empty : tmpNumber.ToString();
                object tmpId = dynamicObject["Id"];
                // Convert.ToInt64 accepts numeric ids and numeric strings; other id types throw
                // here.
                id = tmpId == null ? 0 : System.Convert.ToInt64(tmpId);
            }
            // The box keeps the number as its edit value but shows the name as its text.
            box.EditValue = number;
            box.Text = text;
            this.GARTEDORDynamicForm.DataObject[field.PropertyName] = dynamicObject;
            // Stores the id under the property name with "_Id" appended, beside the record itself.
            this.GARTEDORDynamicForm.DataObject[field.PropertyName + "_Id"] = id;
        }

        /// <summary>
        /// 根据查询过滤条件设置值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="filter"></param>
        private void SetValueByFilter(BaseDataField field, string filter)
        {
            // Restricts the lookup to the referenced form and table and appends the caller's
            // filter; the two show flags are passed as false.
            QueryBuilderParemeter paremeter = new QueryBuilderParemeter();
            paremeter.FormId = field.LookUpObject.FormId;
            paremeter.TableName = field.LookUpObject.TableName;
            paremeter.IsShowApproved = false;
            paremeter.IsShowUsed = false;
            paremeter.FilterClauseWihtKey = filter;
            BusinessDataServiceProxy proxy = new BusinessDataServiceProxy();
            DynamicObject[] objs = proxy.Load(field.RefFormDynamicObjectType, paremeter);
            DynamicObject dynaObj = null;
            // Only the first row is used; no rows, or a null array, clears the field.
            if (objs != null && objs.Count() != 0)
            {
                dynaObj = objs[0];
            }
            SetValueByDyamicObject(field, dynaObj);
        }

        /// <summary>
        /// 根据编码设置值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="number"></param>
        private void SetValueByNumber(BaseDataField field, object number)
        {
            // Null or blank numbers clear the field without a query.
            if (number == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(number))
            {
                SetValueByDyamicObject(field, null);
                return;
            }
            DynamicObject dynaObj = this.GARTEDORDynamicForm.DataObject[field.PropertyName] as DynamicObject;
            // If the stored record already carries this number (compared as strings,
            // case-sensitive), it is reapplied without a service call.
            if (dynaObj != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynaObj["Number"]) && dynaObj["Number"].ToString() == number.ToString())
            {
                SetValueByDyamicObject(field, dynaObj);
                return;
            }
            // Lets the form supply an extra filter for this field through args.Filter before the
            // query is built.
            BeforeSetItemValueByNumberEventArgs args = new BeforeSetItemValueByNumberEventArgs() { Field = field };
            GARTEDORDynamicForm.BeforeSetItemValueByNumber(args);
            // Single quotes are doubled, so number A'1 becomes FNumber='A''1'.
            string filter = string.Format("FNumber='{0}'", number.ToString().Replace("'", "''"));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(args.Filter))
            {
                // Example: with args.Filter X=1 this gives " (FNumber='A''1') AND (X=1) ".
                filter = string.Format(" ({0}) AND ({1}) ", filter, args.Filter);
            }
            SetValueByFilter(field, filter);
        }

        /// <summary>
        /// 根据ID设置值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="id"></param>
        private void SetValueById(BaseDataField field, object id)
        {
            // Null or blank ids clear the field without a query.
            if (id == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(id))
            {
                SetValueByDyamicObject(field, null);
                return;
            }
            DynamicObject dynaObj = this.GARTEDORDynamicForm.DataObject[field.PropertyName] as DynamicObject;
            // Reuses the stored record when its Id matches as a string, avoiding a service call.
            if (dynaObj != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynaObj["Id"]) && dynaObj["Id"].ToString() == id.ToString())
            {
                SetValueByDyamicObject(field, dynaObj);
                return;
            }
            // Filters on the lookup object's primary key column; id 42 with key column FID gives
            // FID='42'.
            string filter = string.Format("{0}='{1}'", field.LookUpObject.PkFieldName, id.ToString().Replace("'", "''"));
            SetValueByFilter(field, filter);
        }

        /// <summary>
        /// Restores the box from the stored record, putting its number into both edit value and
        /// text, so after a cancel the text shows the number rather than the name.
        /// </summary>
        public override void RecoverControlValue(Field field, BaseEdit editControl)
        {
            var val = GetValue(field) as DynamicObject;
            var edit = (BaseEdit)this.GARTEDORDynamicForm.GetRealControl<Kingdee.BOS.WinForm.Ctrl.KDItemContainer>(field.Key).Control;
            string value = val == null ? string.Empty : val["Number"] == null ? string.Empty : val["Number"].ToString();
            edit.EditValue = value; ;
            edit.Text = value;
        }
    }
}
