/*
 * Turns the single-choice combo appearance into a multi-select one. It reuses the combo editor and
 * store, then flags the editor with isMulti. Emptying the AddBlankItem hook removes the blank
 * store entry, and list cells are formatted through the multi-value name lookup of MulComboField.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.List;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 多选下拉选项外观对象
    /// </summary>
    [Serializable]
    public class MulComboFieldAppearance : ComboFieldAppearance
    {
        /// <summary>
        /// 构造
        /// </summary>
        public MulComboFieldAppearance()
            : this("")
        { }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="key"></param>
        public MulComboFieldAppearance(string key)
            : base(key)
        {
            ElementType = 29;
        }

        /// <summary>
        /// 标识类型
        /// </summary>
        [SimpleProperty, DefaultValue(29)]
        public override int ElementType
        {
            get
            {
                // The getter returns 29 whatever was assigned, so the setter affects only the
                // stored base value.
                return 29;
            }
            set
            {
                base.ElementType = value;
            }
        }

        public override JSONObject CreateEditorControl()
        {
            JSONObject ret = base.CreateEditorControl();
            ret.Put("isMulti", true);
            return ret;
        }

        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            // Direct cast: Field must be a MulComboField. Any other field type throws
            // InvalidCastException, and null and DBNull handling is left to GetMulEnumItemName.
            return ((MulComboField)this.Field).GetMulEnumItemName(value);
        }

        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // The delegate reads Field when each cell is formatted, not when the handle is
            // created.
            return (dr, value) =>
            {
                return ((MulComboField)this.Field).GetMulEnumItemName(value);
            };
        }

        protected override void AddBlankItem(bool allowNull, JSONArray items)
        {
            //多选下拉选项不需要新增空选项
        }
    }
}
