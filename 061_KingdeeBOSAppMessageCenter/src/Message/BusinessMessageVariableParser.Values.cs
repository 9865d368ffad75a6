/*
 * Reads the values of business field variables for a message. GetBusinessMessageVariableValues
 * adds one string per variable key: an empty string when the variable has no field, a hand-off for
 * entry and sub-entry fields, and otherwise the header value. GetBusinessValue and
 * GetBusinessEntryValue choose which data package to read, and each falls back to the parser's
 * shared BillDynamicObject. Both end in GetFormatValue, which returns the formatter's value when
 * it gives one and the raw field value otherwise.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 业务字段变量取值: the value readers that GetMessageVariableValueCollection (single values) and
    /// BusinessTableMessageVariableParser (table head and table rows) call.
    /// </summary>
    public partial class BusinessMessageVariableParser
    {
        /// <summary>
        /// 业务字段变量值: 表头字段取单据上的(格式化)值，单据体/子单据体字段按分录取值
        /// </summary>
        protected void GetBusinessMessageVariableValues(MessageVariableValueCollection msgVariableValues, MessageItemDynamicObjectData messageItemData, BusinessFieldMessageVariable businessFieldMessageVariable)
        {
            Field field = businessFieldMessageVariable.Field;
            // A variable without a field still adds its key, mapped to an empty string, instead of
            // being left out.
            if (field == null)
            {
                msgVariableValues.Add(businessFieldMessageVariable.Key, string.Empty);
                return;
            }

            // Entry and sub-entry fields hold one value per row, so they are passed on and this
            // method adds nothing itself.
            if (field.Entity is EntryEntity || field.Entity is SubEntryEntity)
            {
                GetEntryEntityBusinessMessageVariableValues(msgVariableValues, messageItemData, businessFieldMessageVariable);
                return;
            }

            object value = GetBusinessValue(messageItemData, businessFieldMessageVariable);
            // A null value, including a property that is missing from the data package, becomes an
            // empty string.
            msgVariableValues.Add(businessFieldMessageVariable.Key, value == null ? string.Empty : value.ToString());
        }

        /// <summary>
        /// 表头字段的(格式化)值
        /// </summary>
        protected object GetBusinessValue(MessageItemDynamicObjectData messageItemData, BusinessFieldMessageVariable fieldVariable)
        {
            if (fieldVariable == null || fieldVariable.Field == null)
            {
                return null;
            }

            // Uses the message item's own data when it is a DynamicObject. A null item, a null
            // Data or Data of another type falls back to the bill.
            DynamicObject dataObject = (messageItemData == null ? null : messageItemData.Data as DynamicObject) ?? this.BillDynamicObject;
            return GetFormatValue(fieldVariable.Field, dataObject);
        }

        /// <summary>
        /// 表格行中字段的(格式化)值: 行所在实体的字段取行上的值，上级实体(或表头)的字段取上级数据包的值
        /// </summary>
        protected object GetBusinessEntryValue(BusinessFieldMessageVariable fieldVariable, DynamicObject row, DynamicObject entityParentDyObject)
        {
            if (fieldVariable == null || fieldVariable.Field == null)
            {
                return null;
            }

            Field field = fieldVariable.Field;
            DynamicObject dataObject = row;
            // Lookup order is the row if it has the property, then the parent package if it has
            // it, else the bill. For example, a header field read while on an entry row is not
            // found on the row, so it comes from the parent or the bill.
            if (dataObject == null || !DynamicObjectUtils.Contains(dataObject, field.PropertyName))
            {
                dataObject = entityParentDyObject != null && DynamicObjectUtils.Contains(entityParentDyObject, field.PropertyName) ? entityParentDyObject : this.BillDynamicObject;
            }

            return GetFormatValue(field, dataObject);
        }

        private object GetFormatValue(Field field, DynamicObject dataObject)
        {
            // Missing data, or a package without the field's property, gives null without calling
            // GetFieldValue.
            if (dataObject == null || !DynamicObjectUtils.Contains(dataObject, field.PropertyName))
            {
                return null;
            }

            object fieldValue = field.GetFieldValue(dataObject);
            object formatValue;
            // The formatter may decline, and then the raw field value is returned unchanged.
            if (this.FiledValueFormatter.TryGetFormatValue(field, fieldValue, dataObject, out formatValue))
            {
                return formatValue;
            }
            return fieldValue;
        }
    }
}
