/*
 * Renders a time field as a timefield editor control and decides its input mask and display
 * format. CreateEditorControl builds the static control, with HH:mm:ss as the fallback format.
 * GetBindStateCore recomputes mask and format when a form loads, preferring the region's long-time
 * pattern when the owning TimeField has IsUseRegion set. Bound values are sent as DateTime. List
 * cells are always formatted as HH:mm:ss, and the list handler delegates to the same formatter.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 时间字段外观
    /// </summary>
    [Serializable]
    public class TimeFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public TimeFieldAppearance()
            : this("")
        {
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="key">标识</param>
        public TimeFieldAppearance(string key)
            : base(key)
        {
            // Edit button and dropdown default to shown, matching their DefaultValue attributes.
            this.ElementType = 43;
            this.ShowEditButton = true;
            this.IsShowDropDown = true;
        }

        /// <summary>
        /// 字段类型
        /// </summary>
        [System.ComponentModel.DefaultValue(43)]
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

        /// <summary>
        /// 空值提示（国际化属性）
        /// </summary>
        [SimpleProperty]
        public LocaleValue EmptyText { get; set; }

        /// <summary>
        /// 显示编辑按钮
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [SimpleProperty]
        public override bool ShowEditButton { get; set; }

        /// <summary>
        /// 是否显示下拉列表
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsShowDropDown { get; set; }

        #region 方法

        /// <summary>
        /// 创建元素编辑控件
        /// </summary>
        /// <returns>元素编辑控件</returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject baseJson = base.CreateEditorControl();


            baseJson.Put("xtype", "timefield");

            // The empty-text hint is sent only when EmptyText has non-blank content.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.EmptyText))
            {
                baseJson.Put(KeyConst.EMPTYTIP, this.EmptyText.ToString());
            }

            // A blank DisplayFormatString falls back to HH:mm:ss, and the same string goes to both
            // format and displayFormatString.
            string displayFormat = string.IsNullOrWhiteSpace(this.DisplayFormatString) ? "HH:mm:ss" : this.DisplayFormatString;
            baseJson.Put("format", displayFormat);
            baseJson.Put("displayFormatString", displayFormat);
            baseJson.Put("mask", this.Mask);
            baseJson.Put("isShowDropDown", this.IsShowDropDown);

            return baseJson;
        }
        /// <summary>
        /// 创建字段编辑器的控件类型
        /// </summary>
        public override string GetEditorXType()
        {
            return "timefield";
        }
        /// <summary>
        /// 加载动态表单时，获取字段当前的绑定状态
        /// </summary>
        /// <param name="view">抽象动态表单视图</param>
        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            JSONObject baseJson = base.GetBindStateCore(view);

            // Field must be a TimeField for this cast. With a region and IsUseRegion true, only
            // the mask is replaced by the region's long-time pattern; the format keys stay as the
            // base set them.
            if (view.Context.Region != null && (this.Field as TimeField).IsUseRegion == true)
            {
                baseJson["mask"] = view.Context.Region.DateTimeFormat.LongTimePattern;
            }
            else
            {
                // Otherwise the mask comes from Mask, then from the region pattern, and failing
                // both it stays as the base set it.
                if (!string.IsNullOrEmpty(this.Mask))
                {
                    baseJson["mask"] = this.Mask;
                }
                else if (view.Context.Region != null)
                {
                    baseJson["mask"] = view.Context.Region.DateTimeFormat.LongTimePattern;
                }

                // Format precedence is DisplayFormatString, then the mask just chosen, then
                // HH:mm:ss. Example: Mask "HH:mm" and no DisplayFormatString gives both mask and
                // format "HH:mm".
                if (!string.IsNullOrEmpty(this.DisplayFormatString))
                {
                    baseJson["format"] = this.DisplayFormatString;
                    baseJson["displayFormatString"] = this.DisplayFormatString;
                }
                else if (!string.IsNullOrEmpty(baseJson["mask"].ToString()))
                {
                    baseJson["format"] = baseJson["mask"];
                    baseJson["displayFormatString"] = baseJson["mask"];
                }
                else
                {
                    baseJson["format"] = "HH:mm:ss";
                    baseJson["displayFormatString"] = "HH:mm:ss";
                }
            }
            return baseJson;
        }

        /// <summary>
        /// 打开动态表单时，绑定字段的数据
        /// </summary>
        /// <param name="arg">绑定数据参数</param>
        /// <returns>绑定字段的数据，需区分默认值和常规值</returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            // Starts from the base JSON and overwrites the value slot. A stored time is sent as a
            // DateTime through Convert.ToDateTime, and null becomes an empty string.
            JSONObject json = base.GetBindValue(arg);
            Object value = this.Field.GetFieldValue(arg.RowData);
            if (value != null)
            {
                DateTime time = Convert.ToDateTime(value);

                json[FS_VALUE] = time;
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
        ///<param name="view">视图对象</param>
        /// <param name="dr">当前行数据</param>
        /// <returns></returns>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            // Null, empty or whitespace values format as an empty string. Anything else is unboxed
            // as DateTime, so the cell value must be a boxed DateTime.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                return "";
            }

            DateTime time = (DateTime)value;

            // Always HH:mm:ss, whatever the Mask, DisplayFormatString or region. Example: 14:05:09
            // on any date gives "14:05:09".
            string formatStr = "HH:mm:ss";
            string resultString = time.ToString(formatStr);
            return resultString;
        }

        /// <summary>
        /// 在listview表格上格式化值显示一个回调方法,通过该方式可以取消大量格式化动态属性查找操作.
        /// </summary>
        /// <param name="lh"></param>
        /// <param name="view"></param>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(Core.List.ListHeader lh, Core.List.ListRow listRow, IDynamicFormView view)
        {
            // Each cell is formatted by FormatListCellValue, so list output uses the same fixed
            // format. view and the row are passed on but do not affect the format.
            return (dr, value) =>
            {
                return FormatListCellValue(value, view, dr);
            };
        }
        #endregion
    }
}
