/*
 * Renders a bill-type field as a non-editable kdcombo dropdown. Its store comes from the owning
 * BillTypeField: the editor uses BuildEnumList and the filter editor uses BuildFilterEnumList.
 * Each enum item becomes a four-slot store entry of value, caption, empty group and a flag that is
 * "0" for invalid items. The bound value is the selected record's Id. List cells map an Id, or in
 * the handler also a name, back to the record's Name in BillTypeInfo. Both editor builders cast
 * Field to BillTypeField, so the appearance must sit on that field type.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 单据类型字段外观
    /// </summary>
	[Serializable]
	public class BillTypeFieldAppearance : ComboFieldAppearance
	{
        #region BillTypeFieldAppearance
        /// <summary>
        /// BillTypeFieldAppearance
        /// </summary>
        public BillTypeFieldAppearance()
            : this("")
        {
        }

        /// <summary>
        /// BillTypeFieldAppearance
        /// </summary>
        public BillTypeFieldAppearance(string key)
            : base(key)
        {
            // Matches the DefaultValue declared on ElementType below.
            this.ElementType = 44;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 字段类型
        /// </summary>
        [System.ComponentModel.DefaultValue(44)]
        [SimpleProperty]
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
        #endregion

        #region 方法

        /// <summary>
        /// 创建过滤控件用的元素编辑控件
        /// </summary>
        /// <returns>过滤控件用的元素编辑控件</returns>
        public override JSONObject CreateFilterEditorControl()
        {
            // Shares the common combo setup with CreateEditorControl. Only the store differs, and
            // it follows the filter-specific validity rules.
            JSONObject baseJson = this.CreateCommonEditorControl();

            BillTypeField billTypeField = this.Field as BillTypeField;
            List<EnumItem> items = billTypeField.BuildFilterEnumList();
            JSONArray store = BuildComboStore(items);

            baseJson.Put("store", store);

            return baseJson;
        }

        /// <summary>
        /// 获取控件类型
        /// </summary>
        /// <returns></returns>
        public override string GetEditorXType()
        {
            return "kdcombo";
        }

        /// <summary>
        /// 创建元素编辑控件
        /// </summary>
        /// <returns>元素编辑控件</returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject result = this.CreateCommonEditorControl();
            BillTypeField billTypeField = this.Field as BillTypeField;
            // Uses the stricter BillTypeIsNormal rule, so in the editor only normal types carry
            // the flag "1".
            List<EnumItem> items = billTypeField.BuildEnumList();

            JSONArray store = BuildComboStore(items);

            result.Put("store", store);

            return result;
        }

        /// <summary>
        /// 打开动态表单时，绑定字段的数据
        /// </summary>
        /// <param name="arg">绑定数据参数</param>
        /// <returns>绑定字段的数据，需区分默认值和常规值</returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject json = new JSONObject();
            // The field value is the whole bill-type record, and only its Id is sent. An empty
            // string stands for no selection.
            DynamicObject value = (DynamicObject)this.Field.GetFieldValue(arg.RowData);
            if (value != null)
            {
                json[FS_VALUE] = value["Id"];
            }
            else
            {
                json[FS_VALUE] = "";
            }
            return json;
        }

        /// <summary>
        /// 格式化单据列表的静态元素显示值
        /// </summary>
        /// <param name="value">数据rowset的Value</param>
        /// <param name="view">视图对象</param>
        /// <param name="dr">当前行数据</param>
        /// <returns></returns>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            // A null or DBNull cell, an empty BillTypeInfo, or an Id with no matching record all
            // format as an empty string.
            if (value == null || value is DBNull)
                return string.Empty;

            BillTypeField bt = this.Field as BillTypeField;
            if (bt.BillTypeInfo.Count == 0)//在单据上
                return string.Empty;

            // Matches with string Equals on the Id, so value must be a string equal to the Id; a
            // value of another type never matches.
            var billType = bt.BillTypeInfo.FirstOrDefault(item => ((string)item["Id"]).Equals(value)); //TBLOB 带来的性能隐患
            if (billType == null)//在单据上
                return string.Empty;

            LocaleValue name = (LocaleValue)billType["Name"];
            return name.ToString();
        }

        /// <summary>
        /// 在listview表格上格式化值显示一个回调方法,通过该方式可以取消大量格式化动态属性查找操作.
        /// </summary>
        /// <param name="lh"></param>
        /// <param name="view"></param>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(Kingdee.BOS.Core.List.ListHeader lh, Kingdee.BOS.Core.List.ListRow listRow, IDynamicFormView view)
        {
            // Whether BillTypeInfo is empty is checked once, when the handler is built, not per
            // cell. If the list is empty at that moment, every cell formats as empty.
            BillTypeField bt = (BillTypeField)Field;
            if (bt.BillTypeInfo.Count == 0)//在列表上
            {
                return (dr, value) =>
                {
                    return string.Empty;
                };
            }
            else
            {
                return (dr, value) =>
                {
                    if (value == null)
                        return "";

                    // Looks up by Id first and, if nothing matched, by the Name's string form, so
                    // a cell holding either the Id or the display name resolves to the Name.
                    // Example: a value that is not an Id but equals a record's name text returns
                    // that name.
                    var billType = bt.BillTypeInfo.FirstOrDefault(item => ((string)item["Id"]).Equals(value)); //TBLOB 带来的性能隐患
                    if (billType == null)//在单据上
                    {
                        billType = bt.BillTypeInfo.FirstOrDefault(item => item["Name"].ToString().Equals(value));
                        if (billType == null)//在单据上
                            return string.Empty;
                    }

                    LocaleValue name = (LocaleValue)billType["Name"];
                    return name.ToString();
                };
            }
        }
        #endregion

        #region private function
        /// <summary>
        /// 根据 items 构建 store
        /// </summary>
        /// <param name="items">下拉列表项</param>
        /// <returns>构建的Control store</returns>
        private JSONArray BuildComboStore(List<EnumItem> items)
        {
            // Invalid items get "0" and valid ones get "1" in the last slot, which
            // BuildComboStoreItem calls isVisible. The group id is always empty.
            JSONArray storeArray = new JSONArray();
            foreach (EnumItem item in items)
            {
                //是否非法
                string isInvalid = item.Invalid ? "0" : "1";
                string groupId = string.Empty;
                storeArray.Add(this.BuildComboStoreItem(item.Value, (string)item.Caption, groupId, isInvalid));
            }
            return storeArray;
        }

        /// <summary>
        /// 构建一个Store 项       
        /// </summary>
        /// <param name="value">静态列举的实际值</param>
        /// <param name="displayValue">静态列举的显示值</param>
        /// <param name="groupId">组ID</param>
        /// <param name="isVisible">界面控件是否可见</param>
        /// <returns>Control store 数组</returns>
        private JSONArray BuildComboStoreItem(object value, string displayValue, string groupId, string isVisible)
        {
            // The entries are positional: value, display text, group id, visibility flag. Changing
            // the order changes what each slot means.
            JSONArray arr = new JSONArray();

            arr.Add(value);
            arr.Add(displayValue);
            arr.Add(groupId);
            arr.Add(isVisible);

            return arr;
        }

        /// <summary>
        /// 构建公共的组合下标编辑控件
        /// </summary>
        private JSONObject CreateCommonEditorControl()
        {
            // Starts from the base combo control and sets xtype, lazy rendering, trigger action
            // and type-ahead. editable is forced to false whether or not the base set it, so users
            // pick from the list rather than type.
            JSONObject jsonObj = base.CreateEditorControl();

            jsonObj.Put("xtype", "kdcombo");
            jsonObj.Put("lazyRender", true);
            jsonObj.Put("triggerAction", "all");
            jsonObj.Put("typeAhead", true);

            // 不能编辑
            if (jsonObj.ContainsKey("editable"))
            {
                jsonObj["editable"] = false;
            }
            else
            {
                jsonObj.Put("editable", false);
            }

            return jsonObj;
        }
        #endregion
    }
}
