/*
 * Describes the client editor for a status field: a read-only kdcombo whose store holds one
 * value/name pair per status item of the bound BillStatusField, in list order. The filter editor
 * is the same control. List cells show names by passing stored values to the field's
 * GetStatusName, so editor, filter and list agree on the name for each value.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 业务状态字段外观
    /// </summary>
    [Serializable]
    public class BillStatusFieldAppearance : ComboFieldAppearance
    {
        public BillStatusFieldAppearance() : this("")
        {
        }

        public BillStatusFieldAppearance(string key) : base(key)
        {
            ElementType = 40;
        }

        [SimpleProperty]
        [DefaultValue(40)]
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

        /// <summary>
        /// 生成过滤条件控件
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateFilterEditorControl()
        {
            // 为了配套，这里调用正常创建编辑控件方法
            return CreateEditorControl();
        }

        public override string GetEditorXType()
        {
            return "kdcombo";
        }

        /// <summary>
        /// 生成编辑控件
        /// </summary>
        public override JSONObject CreateEditorControl()
        {
            // Starts from the base combo settings, then forces the kdcombo type and the lazy
            // rendering, trigger and type-ahead options over them.
            var ctlRet = base.CreateEditorControl();

            ctlRet.Put("xtype", "kdcombo");
            ctlRet.Put("lazyRender", true);
            ctlRet.Put("triggerAction", "all");
            ctlRet.Put("typeAhead", true);
            // Either branch leaves editable false, so users can only pick from the store and
            // cannot type free values.
            if (ctlRet.ContainsKey("editable"))
            {
                ctlRet["editable"] = false;
            }
            else
            {
                ctlRet.Put("editable", false);
            }

            // The as-cast yields null when the bound field is not a BillStatusField. The store is
            // then left empty but is still written to the control.
            BillStatusField field = this.Field as BillStatusField;

            var store = new JSONArray();
            if (field != null && field.StatusItems != null)
            {
                foreach (var item in field.StatusItems)
                {
                    string mappingType = string.Empty; // base on empty value
                    string abbr = "1";
                    // Each item becomes one store entry with an empty mapping type and the
                    // abbreviation "1".
                    store.Add(CreateEnumItem(item.StatusValue, item.StatusName, mappingType, abbr));
                }
            }
            ctlRet.Put("store", store);

            return ctlRet;
        }

        /// <summary>
        /// 格式化列表单元格数据
        /// </summary>
        /// <param name="value"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            // Delegates to GetStatusName, so null, DBNull and unmatched values display as an empty
            // string.
            return (this.Field as BillStatusField).GetStatusName(value);
        }

        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // The lambda captures this and reads Field on each call, so the handler follows
            // changes made to the field's items after it was created.
            return (IDataRow dr, object value) => (this.Field as BillStatusField).GetStatusName(value);
        }
    }
}
