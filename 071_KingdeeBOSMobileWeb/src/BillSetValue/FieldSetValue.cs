/*
 * Copies one field's value from a MobileBillView's BillModel into a BillViewForMobile's model at
 * the given row, picking the write method by field kind. It then runs the target's field-update
 * service when the value changed.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Mobile.Web.OperationHandlers;
using System.Linq;
using System.Web;


namespace Kingdee.BOS.Mobile.Web.BillSetValue
{
    internal class FieldSetValue
    {
        /// <summary>
        /// 设置Value
        /// </summary>
        public static void SetValue(MobileBillView view, Field sourceField, BillViewForMobile billview, int row = -1)
        {
            var oldvalue = view.BillModel.GetValue(sourceField, row);
            var oldbill = billview.Model.GetEntityDataObject(sourceField.Entity, row);
            // The target row is copied before any write, so the ValueEqual check below compares
            // against the state before the write.
            var oldDynamicObject = ObjectUtils.CreateCopy(oldbill) as DynamicObject;

            if (sourceField is MulBaseDataField || sourceField is MulAssistantField)
            {//基础资料
                var coll = oldvalue as DynamicObjectCollection;
                // Each collection item holds the referenced object under PropertyName; the Ids of
                // those objects are written as one array.
                var values = coll.Select(t => ((DynamicObject)t[sourceField.PropertyName])["Id"]).ToArray();
                billview.Model.SetValue(sourceField.Key, values, row);
            }
            else if (sourceField is BaseDataField)
            {
                var dyValue = oldvalue as DynamicObject;
                if (dyValue != null)
                {
                    // A single base-data value is written by its number, and nothing is written
                    // when the value or its number is null.
                    var numberName = (sourceField as BaseDataField).NumberProperty.PropertyName;
                    if (dyValue[numberName] != null)
                        billview.Model.SetItemValueByNumber(sourceField.Key, dyValue[numberName].ToString(), row);
                }
            }
            else
            {
                billview.Model.SetValue(sourceField.Key, oldvalue, row);
            }

            object baseValueObj;
            // When the source value differs from the pre-write snapshot, the target's update logic
            // for this field and row is triggered.
            if (!sourceField.ValueEqual(oldvalue, oldDynamicObject, out baseValueObj))
            {
                billview.InvokeFieldUpdateService(sourceField.Key, row);
            }
        }
    }
}
