/*
 * Describes the mobile list view element and turns it into client JSON. The constructor seeds
 * defaults: element type 1061, paging on, and empty lists for query fields, quick-filter fields
 * and bottom tab menus. Designers then set the metadata properties. CreateControl writes fixed
 * keys, layout keys that are always present, and optional keys that appear only when their
 * property has content. The long-press menu is rendered through BarDataManager into a JSON object,
 * and the bottom tab menu through BaseMenuManager into a string.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 移动端列表 Appointment Of FList
    /// </summary>
    [Serializable]
    public class MobileListViewAppearance : MobileMenuBaseAppearance
    {
        #region 构造函数
        public MobileListViewAppearance() : this("")
        {

        }

        public MobileListViewAppearance(String key)
            : base(key)
        {
            this.ElementType = 1061;
            // Paging starts on, but PageRows starts at 0, so a fresh element emits no paging keys
            // until PageRows is made positive.
            this.IsSplitPage = true;
            // Starts as an empty string rather than null.
            this.ListViewItem = "";
            this.IsFill = 0;
            // The lists are stored through the setters, so the getters below return these stored
            // lists rather than throwaway ones.
            MobileListQueryFields = new System.Collections.Generic.List<MSrcField>();
            MobileListQKFFields = new System.Collections.Generic.List<QKFField>();
            this.TabMenuValue = new System.Collections.Generic.List<BaseTabMenu>();
            this.IsSeparateRowEvent = false;
        }
        #endregion

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(1061)]
        [SimpleProperty]
        public override int ElementType { get { return base.ElementType; } set { base.ElementType = value; } }

        /// <summary>
        /// 是否分页
        /// </summary>
        [SimpleProperty]
        public bool IsSplitPage { get; set; }

        /// <summary>
        /// 长按菜单（选项）
        /// </summary>
        [ComplexProperty]
        public BarDataManager LongClickMenu { get; set; }

        /// <summary>
        /// 分页记录数
        /// </summary>
        [SimpleProperty]
        public int PageRows { get; set; }

        /// <summary>
        /// 列表项元素
        /// </summary>
        [SimpleProperty]
        public string ListViewItem { get; set; }

        /// <summary>
        /// 列表形态
        /// </summary>
        [SimpleProperty]
        public String ListFormID { get; set; }
        /// <summary>
        /// Like ListFormID and ListViewItem, this value is kept in metadata but is never read by
        /// this class's CreateControl.
        /// </summary>
        [SimpleProperty]
        public string ListFilterKeys { get; set; }

        /// <summary>
        /// When this field is null, the getter returns a new empty list without storing it, so
        /// items added to that returned list are lost. Assign a list through the setter to keep
        /// them.
        /// </summary>
        private System.Collections.Generic.List<QKFField> _mobileListQKFFields;

        [CollectionProperty]
        public System.Collections.Generic.List<QKFField> MobileListQKFFields
        {
            get
            {
                if (this._mobileListQKFFields == null)
                {
                    return new System.Collections.Generic.List<QKFField>();
                }
                return this._mobileListQKFFields;
            }
            set
            {
                this._mobileListQKFFields = value;
            }
        }

        /// <summary>
        /// Same null rule as the quick-filter list: a null field yields a fresh, unstored empty
        /// list on every read.
        /// </summary>
        private System.Collections.Generic.List<MSrcField> _mobileListQueryFields;



        /// <summary>
        /// 快速查询
        /// </summary>
        [CollectionProperty]
        public System.Collections.Generic.List<MSrcField> MobileListQueryFields
        {
            get
            {
                if (this._mobileListQueryFields == null)
                {
                    return new System.Collections.Generic.List<MSrcField>();
                }
                return this._mobileListQueryFields;
            }
            set
            {
                this._mobileListQueryFields = value;
            }
        }

        /// <summary>
        /// 底部功能菜单
        /// </summary>
        [CollectionProperty]
        public override System.Collections.Generic.List<BaseTabMenu> TabMenuValue { get; set; }

        /// <summary>
        /// 是否启用扫码过滤
        /// </summary>
        [SimpleProperty]
        public int IsFilterScan { get; set; }

        #region 列表无数据设置

        /// <summary>
        /// ListEmptyText, ListEmptyImage and IsNotShowEmptyText feed three optional JSON keys. Each
        /// key is written only when its value has content or is true.
        /// </summary>
        [SimpleProperty]
        public LocaleValue ListEmptyText { get; set; }

        [SimpleProperty]
        public string ListEmptyImage { get; set; }

        [SimpleProperty]
        [DefaultValue(false)]
        public Boolean IsNotShowEmptyText { get; set; }

        #endregion

        /// <summary>
        /// 是否撑满
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int IsFill { get; set; }
        /// <summary>
        /// CheckboxPosition, RowStyle and RowIndent are plain ints written to the JSON as they are
        /// on every CreateControl call, including the default 0.
        /// </summary>
        [DefaultValue(0)]
        [SimpleProperty]
        public int CheckboxPosition { get; set; }
        [SimpleProperty]
        [DefaultValue(0)]
        public int RowStyle { get; set; }
        [DefaultValue(0)]
        [SimpleProperty]
        public int RowIndent { get; set; }
        /// <summary>
        /// 是否使用行事件
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsSeparateRowEvent { get; set; }

        /// <summary>
        /// 控制器创建
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject jsonObject = base.CreateControl();
            jsonObject.Put("xtype", "kdmobilelistview");
            jsonObject.Put("gridtype", "VIEWGRID");
            jsonObject.Put("isFlist", true);
            // isFill and the layout keys below are written on every call, so the client always
            // gets a value, even 0.
            jsonObject.Put("isFill", this.IsFill);
            // The int casts drop any fractional part toward zero; for example, a width of 120.7 is
            // sent as 120.
            jsonObject.Put("xwidth", (int)this.Width);
            jsonObject.Put("xheight", (int)this.Height);
            jsonObject.Put("isShowMore", true);
            jsonObject.Put("checkboxPosition", this.CheckboxPosition);
            jsonObject.Put("rowStyle", this.RowStyle);
            jsonObject.Put("rowIndent", this.RowIndent);
            jsonObject.Put("isSeparateRowEvent", this.IsSeparateRowEvent);
            // Both conditions are needed. IsSplitPage true with PageRows 0 sends neither key, and
            // IsSplitPage false with PageRows 20 also sends neither. Only true with 20 sends
            // isSplitPage true and pageSize 20.
            if (IsSplitPage && this.PageRows > 0)
            {
                jsonObject.Put("isSplitPage", this.IsSplitPage);
                jsonObject.Put("pageSize", this.PageRows);
            }
            // These flags depend only on whether the lists have entries; the field lists
            // themselves are not written into this JSON.
            if (MobileListQKFFields != null && MobileListQKFFields.Count > 0)
            {
                jsonObject.Put("isShowQKFilter", true);
            }
            if (this.MobileListQueryFields != null && this.MobileListQueryFields.Count > 0)
            {
                jsonObject.Put("isShowAdvancedFilter", true);
            }
            // IsFilterScan is an int, so when it is positive its actual value goes out, not just
            // true.
            if (this.IsFilterScan > 0)
            {
                jsonObject.Put("isFilterScan", this.IsFilterScan);
            }
            if (this.LongClickMenu != null)
            {
                // BarDataManager builds the menu JSON, which is wrapped in CreateControlEventArgs
                // with a null first argument. Whatever that args object exposes as Control is what
                // gets stored.
                JSONObject menuObject = this.LongClickMenu.CreateWebControl();
                Kingdee.BOS.Core.DynamicForm.PlugIn.Args.CreateControlEventArgs args = new Kingdee.BOS.Core.DynamicForm.PlugIn.Args.CreateControlEventArgs(null, menuObject);
                jsonObject.Put("listlongclickmenuMetaData", args.Control);
            }
            // ParseToString runs on every call. Its result is skipped when it is the empty string
            // or the literal {}, so in those cases no bottomMenuValue key appears.
            string tabValue = BaseMenuManager.ParseToString(this.TabMenuValue);
            if (tabValue.Length > 0 && tabValue != "{}")
            {
                jsonObject.Put("bottomMenuValue", tabValue);
            }
            // ListEmptyText is a LocaleValue, and its string form must be non-empty for
            // listemptytext to be written.
            if (this.ListEmptyText != null && this.ListEmptyText.ToString().Length > 0)
            {
                jsonObject.Put("listemptytext", this.ListEmptyText.ToString());
            }
            if (this.ListEmptyImage != null && this.ListEmptyImage.ToString().Length > 0)
            {
                jsonObject.Put("listemptyimage", this.ListEmptyImage.ToString());
            }
            // The key goes out only when the flag is true; false leaves it absent rather than
            // sending false.
            if (this.IsNotShowEmptyText)
            {
                jsonObject.Put("isnotshowemptytext", this.IsNotShowEmptyText);
            }
            if (this.IsNotShowEmptyText)
            {
                jsonObject.Put("isnotshowemptytext", this.IsNotShowEmptyText);
            }
            return jsonObject;
        }
    }
}
