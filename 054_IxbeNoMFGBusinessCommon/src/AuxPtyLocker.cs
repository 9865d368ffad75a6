/*
 * Enables or disables an auxiliary-property flex field on one row, along with each of its
 * sub-fields, based on the base data value the field is related to. SetEnabled reads that base
 * data from the row and enables the whole field only when a value is set. It then asks the base
 * data field's controller which flex property ids are allowed and enables exactly those
 * sub-fields. Every change is made under the caller's lockerKey.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;


namespace IxbeNo.MFG.BusinessCommon
{
    /* 关键字段的开放控制，主要不使用 StyleManager.Lock(Dynamic System.EventHanlder) 的方式锁定 */
    /// <summary>
    /// 辅助属性锁定
    /// </summary>
    public class AuxPtyLocker
    {
        /// <summary>
        /// 基于当前行的辅助属性的开放锁定
        /// </summary>
        /// <param name="view"></param>
        /// <param name="flexPtyField">辅助属性字段</param>
        /// <param name="row">基于的行</param>
        public static void SetEnabled(IDynamicFormView view, RelatedFlexGroupField flexPtyField, DynamicObject row, string lockerKey)
        {
            var key = flexPtyField.Key;
            var bdField = view.BusinessInfo.GetField(flexPtyField.RelatedBaseDataFlexGroupField) as BaseDataField;
            var bdVal = bdField.DynamicProperty.GetValue(row) as DynamicObject;

            var flexPtyAppearance = view.LayoutInfo.GetFieldAppearance(key) as RelatedFlexGroupFieldAppearance;
            List<string> enbalFlexPtyIds = new List<string>();
            if (bdVal == null)
            {
                view.StyleManager.SetEnabled(flexPtyField, row, lockerKey, false);
            }
            else
            {
                view.StyleManager.SetEnabled(flexPtyField, row, lockerKey, true);
            }
            if (bdVal != null)
            {
                // With no base data the id list stays empty, so every sub-field below is disabled.
                enbalFlexPtyIds = bdField.Controller.GetFlexEnableList(bdVal);
            }
            foreach (FieldAppearance child in flexPtyAppearance.RelateFlexLayoutInfo.GetFieldAppearances())
            {
                // TrimStart removes every leading F, so F100001 gives id 100001. With flex key
                // FAuxPropId and child field key F100001, the sub-field key becomes
                // $$FAUXPROPID__F100001.
                var ptyId = child.Key.TrimStart('F');
                var fKey = string.Format("$${0}__{1}", key.ToUpperInvariant(), child.Field.Key.ToUpperInvariant());
                if (ListUtils.IsEmpty(enbalFlexPtyIds) || !enbalFlexPtyIds.Contains(ptyId))
                {
                    view.StyleManager.SetEnabled(fKey, row, lockerKey, false);
                }
                else
                {
                    view.StyleManager.SetEnabled(fKey, row, lockerKey, true);
                }
            }
        }

    }
}
