// Assembly IxbeNo.SCM.App.Utils (part 113, written for 058): setting a base-data field of a bill by id
// (058 PurchaseNewService.4 SetSupContactAndAddress), the same way 048's PurCustomPriceCom sets one:
// the referenced object is loaded and set with its id; an empty id clears both.
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.SCM.App.Utils
{
    public static class FieldUtils
    {
        public static void SetBaseDataFieldValue(Context ctx, BaseDataField field, DynamicObject data, object value)
        {
            if (field == null || data == null)
                return;
            if (ObjectUtils.IsEmptyPrimaryKey(value))
            {
                field.DynamicProperty.SetValue(data, null);
                field.RefIDDynamicProperty.SetValue(data, 0);
                return;
            }
            OperateOption option = OperateOption.Create();
            OperateOptionUtils.SetThrowExceptionWhenNotFind(option, false);
            DynamicObject baseData = BusinessDataServiceHelper.LoadSingle(ctx, value, field.RefFormDynamicObjectType, option);
            field.DynamicProperty.SetValue(data, baseData);
            field.RefIDDynamicProperty.SetValue(data, value);
        }
    }
}
