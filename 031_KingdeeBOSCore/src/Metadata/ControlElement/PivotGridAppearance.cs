/*
 * Describes a pivot grid control and writes its client JSON. CreateControl sets an upper-cased id
 * and the client type. Only when SettingInfo is present does SetPivotFieldJSONObject copy in the
 * settings: the row, column and data field lists, the full field list, and the total and
 * drill-down switches. Row, column and data fields share one JSON shape built by
 * CreateCrossFieldsView, while the full field list uses the grid column shape built by
 * CreateColumn.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Report.PivotReport;
using Kingdee.BOS.Core.Report;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 交叉表控件外观
    /// </summary>
    [Serializable]
    public class PivotGridAppearance : ControlAppearance
    {
        public PivotGridAppearance() : this("") { }

        /// <summary>
        /// 交叉表控件外观构造方法
        /// </summary>
        /// <param name="key">外观元素Id</param>
        public PivotGridAppearance(string key) : base(key) 
        {
            ElementType = 1019;
            // Matches the DefaultValue attribute of 500 for the auto-width count limit.
            MaxCountForAutoWidth = 500;
        }

        /// <summary>
        /// 交叉表配置信息
        /// </summary>
        [ComplexProperty]
        public PivotReportSettingInfo SettingInfo { get; set; }

        [SimpleProperty]
        [DefaultValue(1019)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 自动调整列宽列是最大个数限制，超过该个数后将不会自动调整，改为手动调整
        /// </summary>
        [SimpleProperty]
        [DefaultValue(500)]
        public int MaxCountForAutoWidth { get; set; }

        /// <summary>
        /// 生成绑定客户端的控件json
        /// </summary>
        /// <returns>动态绑定客户端的控件</returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();

            //控件id
            control.Put("id", Key.ToUpperInvariant());
            // 控件类型为客户端[kdpivodgrid]
            control.Put("xtype", "kdpivodgrid");

            // Without settings, the control carries only the base entries, the id and the type;
            // none of the field arrays are written.
            if (SettingInfo != null)
            {
                //配置了交叉表，则添加交叉表相关属性
                this.SetPivotFieldJSONObject(control, SettingInfo);
            }
            
            return control;
        }

        /// <summary>
        /// 设置交叉表控件展示html所需具体属性
        /// </summary>
        /// <param name="control">控件</param>
        /// <param name="settingInfo">交叉表配置信息（由页面设定，反序列化）</param>
        public void SetPivotFieldJSONObject(JSONObject control, PivotReportSettingInfo settingInfo)
        {
            //行标题字段集合
            control["RowFields"] = this.CreateCrossFieldsView(settingInfo.RowTitleFields);
            //列标题字段集合
            control["ColumnFields"] = this.CreateCrossFieldsView(settingInfo.ColTitleFields);
            //数据项字段集合
            control["AggregateFields"] = this.CreateCrossFieldsView(settingInfo.AggregateFields);
            //全部菜单类字段集合
            control["AllFields"] = this.CreateEntryView(settingInfo.SelectedFields);
            //是否支持显示/隐藏总计
            control["IsShowGrandTotal"] = settingInfo.IsShowGrandTotal;
            //是否显示行小计
            control["ShowRowGrandTotals"] = settingInfo.ShowRowGrandTotals;
            //是否显示列小计
            control["ShowColumnGrandTotals"] = settingInfo.ShowColumnGrandTotals;
            //是否显示下钻操作
            control["AllowExpand"] = settingInfo.AllowExpand;
            //自动调整列宽的最大行数
            control["MaxCountForAutoWidth"] = this.MaxCountForAutoWidth;
        }

        /// <summary>
        /// Maps each setting field, in list order, to an object holding its sequence, key, binding
        /// name, caption, summary type, display format, and drag and total switches. The list must
        /// not be null, because foreach over null throws; an empty list yields an empty array.
        /// </summary>
        private JSONArray CreateCrossFieldsView(List<SettingField> fields)
        {
            JSONArray pkCrossFields = new JSONArray();
            foreach (SettingField pkField in fields)
            {
                JSONObject column = new JSONObject();
                column.Put("Seq",pkField.Seq);
                column.Put("FieldKey", pkField.FieldKey);
                column.Put("BindingFieldName", pkField.BindingFieldName);
                column.Put("Caption", pkField.Caption);
                column.Put("SumType", pkField.SumType);
                column.Put("format", pkField.DisplayFormatString);
                column.Put("IsAllowDrag",pkField.IsAllowDrag);
                column.Put("IsShowTotal", pkField.IsShowTotal);
                pkCrossFields.Add(column);
            }
            return pkCrossFields;
        }

        /// <summary>
        /// 全部列表展示
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <returns></returns>
        private JSONArray CreateEntryView(List<SettingField> selectedFields)
        {
            // Uses the same traversal as the cross fields, but each entry takes the column shape
            // from CreateColumn. Here too the list must not be null.
            JSONArray cols = new JSONArray();
            foreach (SettingField pkField in selectedFields)
            {
                    cols.Add(this.CreateColumn(pkField));
            }
            return cols;
        }

        /// <summary>
        /// 全部列表转换（全部列表拖拽转换至行标题）
        /// </summary>
        /// <param name="pkField"></param>
        /// <returns></returns>
        private JSONObject CreateColumn(SettingField pkField)
        {
            JSONObject col = new JSONObject();
            // The binding field name becomes the column's data index and Seq its column index. For
            // example, a field with Seq 3 and binding name "FQty" yields dataIndex "FQty" and
            // colIndex 3.
            col.Put("dataIndex", pkField.BindingFieldName);
            col.Put("header", pkField.Caption);
            col.Put("colIndex", pkField.Seq);
            // 全部列表展示时默认宽度50，且展示该列属性
            col.Put("width", 50);
            col.Put(FS_VISIBLE, true);
            return col;
        }
    }
}
