/*
 * Connects a combo-box field to its KDComboBox and fills the list from the enumeration held in the
 * field's metadata. After the base wiring, it resolves the key (a proxy key or the field's own
 * key), finds the combo box in that key's container, looks up the ComboField for the same key, and
 * loads its items. Each item's Caption becomes the visible text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.Ctrl;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.AttributeBinding
{
    /// <summary>
    /// 下拉框字段事件绑定类
    /// </summary>
    public class ComboFieldAttributeBinding : BaseAttributeBinding
    {
        public ComboFieldAttributeBinding(GARTEDORDynamicForm form, ComboField field)
            : base(form, field)
        {
        }

        /// <summary>
        /// 初始化事件处理程序
        /// </summary>
        /// <param name="proxyFieldKey">存在代理字段，则传入代理字段的Key</param>
        public override void InitEventHandlder(string proxyFieldKey = "")
        {
            base.InitEventHandlder(proxyFieldKey);

            string key = proxyFieldKey;
            if (key.IsNullOrEmptyOrWhiteSpace())
            {
                if (Field == null)
                {
                    return;
                }
                key = Field.Key;
            }

            KDItemContainer ctrlContainer = GARTEDORDynamicForm.GetRealControl<KDItemContainer>(key);
            KDComboBox comboBox = ctrlContainer.Control as KDComboBox;
            if (comboBox == null)
            {
                return;
            }

            // The field is looked up by the same key as the control, so a proxy key takes its
            // enumeration from the proxy field's metadata.
            ComboField comboField = GARTEDORDynamicForm.BusinessInfo.GetField(key) as ComboField;
            if (comboField == null)
            {
                return;
            }

            //加载下拉数据
            FillComboBoxValue(comboField, comboBox);
        }

        #region 控件事件绑定

        /// <summary>
        /// 加载枚举数据到下拉框
        /// </summary>
        /// <param name="comboField"></param>
        /// <param name="comboBox"></param>
        private void FillComboBoxValue(ComboField comboField, KDComboBox comboBox)
        {
            // Without an enumeration object or its Items collection the list stays empty.
            DynamicObject enumObj = comboField.EnumObject as DynamicObject;
            if (enumObj == null)
            {
                return;
            }

            DynamicObjectCollection enumObjItems = enumObj["Items"] as DynamicObjectCollection;
            if (enumObjItems == null)
            {
                return;
            }

            IDictionary<int, EnumItem> dicComboBoxIndexToEnumItem = new Dictionary<int, EnumItem>();
            // Items are added in ascending Seq order, so Seq values 3, 1, 2 give captions in the
            // order 1, 2, 3; null entries sort with key 0 and are skipped below.
            foreach (EnumItem enumObjItem in enumObjItems.OrderBy(dy => dy == null ? 0 : ((EnumItem)dy).Seq))
            {
                if (enumObjItem == null)
                {
                    continue;
                }

                // Captions are appended to whatever the list already holds; Add returns the new
                // caption's position, which is stored as the key for its EnumItem.
                dicComboBoxIndexToEnumItem.Add(comboBox.Properties.Items.Add(enumObjItem.Caption), enumObjItem);
            }
        }
        #endregion
    }
}
