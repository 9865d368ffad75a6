/*
 * Describes a mobile list-view control and turns its saved settings into JSON for the client.
 * CreateControl starts from the base control JSON and adds list keys: paging, checkbox, row style,
 * menus, empty-list hints and slides. CreateDefaultColumns and CreateDataColumns build the same
 * column layout. First comes a hidden FIndex column at index 0, then the system inner columns,
 * then one index step per visible field appearance. GetBindValue takes the base bind value and
 * adds a "columns" array to its data object, built from the current layout controls. Both
 * constructors call Init, which sets the defaults, including split paging on.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.EnitiyElement
{
    /// <summary>
    /// 移动端列表
    /// </summary>
    [Serializable()]
    public class MobileListViewEntityAppearance : MobileEntryEntityBaseAppearance
    {
        /// <summary>
        /// Holds the control list last used by GetBindValue to build data columns; it is replaced
        /// on every bind.
        /// </summary>
        private List<ControlAppearance> fieldsAp = null;

        /// <summary>
        /// Chains to the key constructor with an empty key, which already runs Init, so Init runs
        /// twice here with the same values and leaves the same state.
        /// </summary>
        public MobileListViewEntityAppearance()
            : this("")
        {
            this.Init();
        }

        public MobileListViewEntityAppearance(String key)
            : base(key)
        {
            this.Init();
        }

        #region properties

        /// <summary>
        /// Sent to the client as "isFill" on every CreateControl call; Init sets it to 0.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int IsFill { get; set; }

        /// <summary>
        /// Item模板插件标识
        /// </summary>
        [SimpleProperty]
        public string ListViewItem { get; set; }

        /// <summary>
        /// 列表.打开列表表单标识
        /// </summary>
        [SimpleProperty]
        public string ListFormID { get; set; }

        /// <summary>
        /// 列表.查询过滤字段
        /// </summary>
        [SimpleProperty]
        public string ListFilterKeys { get; set; }

        [CollectionProperty]
        public List<QKFField> MobileListQKFFields { get; set; }

        /// <summary>
        /// 是否启用下拉刷新
        /// </summary>
        [SimpleProperty()]
        public bool IsPullFresh { get; set; }

        /// <summary>
        /// Always written to the control JSON as "IsClearColor", whether true or false.
        /// </summary>
        [SimpleProperty]
        public bool IsClearColor { get; set; }

        /// <summary>
        /// 长按菜单
        /// </summary>
        [ComplexProperty]
        public BarDataManager LongClickMenu { get; set; }

        /// <summary>
        /// 显示分录复选框列
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty]
        public bool IsShowCheckBox { get; set; }

        /// <summary>
        /// Sent as "SingleSelect" together with IsShowCheckBox; both are always written.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool SingleSelect { get; set; }

        /// <summary>
        /// 空列表提示字符
        /// </summary>
        [SimpleProperty]
        public LocaleValue ListEmptyText { get; set; }

        /// <summary>
        /// 空列表提示图片
        /// </summary>
        [SimpleProperty]
        public string ListEmptyImage { get; set; }

        /// <summary>
        /// Only a true value reaches the client, as "isnotshowemptytext"; false leaves the key out.
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty]
        public bool IsNotShowEmptyText { get; set; }

        /// <summary>
        /// Slide控件配置
        /// </summary>
        [CollectionProperty]
        public List<MobListSlide> MobListSlideValue { get; set; }

        /// <summary>
        /// 菜单配置信息
        /// </summary>
        [CollectionProperty]
        public override List<BaseTabMenu> ListMenuValue { get; set; }

        /// <summary>
        /// 是否禁回传
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty()]
        public bool DisabledPostBack { get; set; }

        /// <summary>
        /// 复选框列位置
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int CheckboxPosition { get; set; }

        /// <summary>
        /// 列表的显示样式
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int RowStyle { get; set; }

        /// <summary>
        /// 列表的行缩进
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int RowIndent { get; set; }

        /// <summary>
        /// 分录中的单据体行信息事件是否分开
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty()]
        public bool IsSeparateRowEvent { get; set; }
        #endregion

        /// <summary>
        /// Starts from the base control JSON and adds the list-specific keys, so anything the base
        /// writes under the same names depends on how JSONObject.Put treats an existing key.
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject items = base.CreateControl();

            items.Put("xtype", "kdmobilelistview");
            items.Put("gridtype", "VIEWGRID");         //虚拟化网格
            // Paging keys are only sent when both conditions hold: with IsSplitPage true but
            // PageRows 0, neither "isSplitPage" nor "pageSize" is written.
            if (this.IsSplitPage && this.PageRows > 0)
            {
                items.Put("isSplitPage", this.IsSplitPage);
                items.Put("pageSize", this.PageRows);
            }

            items.Put("IsClearColor", IsClearColor);
            items.Put("isPullFresh", IsPullFresh);
            // The quick filter display is always sent as off here, whatever MobileListQKFFields
            // holds.
            items.Put("isShowQKFilter", false);
            items.Put("IsShowCheckBox", IsShowCheckBox);
            items.Put("SingleSelect", SingleSelect);
            items.Put("isFill", IsFill);
            items.Put("checkboxPosition", CheckboxPosition);
            items.Put("rowStyle", RowStyle);
            items.Put("rowIndent", RowIndent);
            items.Put("listIsEdit", this.ListIsEdit);
            items.Put("isSeparateRowEvent", this.IsSeparateRowEvent);

            // A null or empty menu list writes no "listMenuValue" key at all.
            if (ListMenuValue != null && ListMenuValue.Count > 0)
            {
                items.Put("listMenuValue", BaseMenuManager.ParseToString(ListMenuValue));
            }

            if (this.LongClickMenu != null)
            {
                // The long-click menu is turned into its web control first, then wrapped in
                // CreateControlEventArgs with no sender, and the args' Control is what gets
                // stored.
                var menu = this.LongClickMenu.CreateWebControl();
                CreateControlEventArgs arg = new CreateControlEventArgs(null, menu);
                items.Put("listlongclickmenuMetaData", arg.Control);
            }

            // The empty-list text is only sent when its string form has at least one character, so
            // a LocaleValue that renders as empty is treated like null.
            if (this.ListEmptyText != null && this.ListEmptyText.ToString().Length > 0)
            {
                items.Put("listemptytext", this.ListEmptyText.ToString());
            }

            if (this.ListEmptyImage != null && this.ListEmptyImage.ToString().Length > 0)
            {
                items.Put("listemptyimage", this.ListEmptyImage.ToString());
            }

            // This flag and disabledPostBack below are only written when true, so the client sees
            // a missing key rather than false.
            if (this.IsNotShowEmptyText)
            {
                items.Put("isnotshowemptytext", this.IsNotShowEmptyText);
            }

            //slide
            if (MobListSlideValue != null)
            {
                // The slide list is put as the list object itself, without the string conversion
                // used for menus.
                items.Put("mobListSlideValue", MobListSlideValue);
            }

            if (DisabledPostBack)
            {
                items.Put("disabledPostBack", true);
            }

            return items;
        }

        /// <summary>
        /// Builds columns from the layout's own controls; with no Entity it returns an empty array.
        /// For example, FIndex takes index 0 and the system columns advance the counter. A visible
        /// field then gets the next index, and an invisible field is skipped without using one.
        /// </summary>
        public override JSONArray CreateDefaultColumns()
        {
            JSONArray array = new JSONArray();

            if (Entity != null)
            {
                int columnIndex = 0;
                JSONObject index = CreateHiddenColumn("FIndex");
                index.Put("colIndex", columnIndex);
                array.Add(index);

                columnIndex++;
                // columnIndex is passed by ref, so the first field index follows however many
                // system columns were added.
                this.CreateSysInnerColumns(array, ref columnIndex, "");

                foreach (ControlAppearance appearance in Layoutinfo.Controls)
                {
                    FieldAppearance qffAp = appearance as FieldAppearance;
                    if (qffAp != null)
                    {
                        string ctrlKey = qffAp.Key.ToUpper();

                        // Fields hidden on the bill are skipped before the counter moves, so
                        // visible fields keep consecutive indexes.
                        if (!qffAp.IsBillVisible())
                        {
                            continue;
                        }

                        // One field may yield several JSON columns, yet they all share the one
                        // index and the counter advances by one per field.
                        IEnumerable<JSONObject> cols = qffAp.CreateColumns(columnIndex);
                        array.AddRange(cols);
                        columnIndex++;
                    }
                }
            }

            return array;
        }

        /// <summary>
        /// Relies on the base result carrying a "data" object; the columns are put into that object
        /// and the original json is returned.
        /// </summary>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject json = base.GetBindValue(arg);
            JSONObject data = new JSONObject();
            data = json.GetJSONObject("data");

            //根据实际分录ls
            fieldsAp = this.Layoutinfo.Controls;
            // Columns are rebuilt from the full layout control list on each bind, matching
            // CreateDataColumns' requirement for the complete set.
            data.Put("columns", CreateDataColumns(fieldsAp));
            return json;
        }

        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            return base.GetBindStateCore(view);
        }

        /// <summary>
        /// Default values set by both constructors; split paging starts enabled, so paging keys are
        /// sent as soon as PageRows is positive.
        /// </summary>
        private void Init()
        {
            this.IsSplitPage = true;
            DisabledPostBack = false;
            IsFill = 0;
            CheckboxPosition = 0;
            RowStyle = 0;
            IsSeparateRowEvent = false;
        }

        /// <summary>
        /// 创建行
        /// </summary>
        /// <param name="fieldsAp">必须为全量数据</param>
        public JSONArray CreateDataColumns(List<ControlAppearance> fieldsAp)
        {
            // Same layout as CreateDefaultColumns, but over the caller's control list, which must
            // be complete so that column indexes line up with the row data.
            JSONArray array = new JSONArray();

            if (Entity != null)
            {
                int columnIndex = 0;
                JSONObject index = CreateHiddenColumn("FIndex");
                index.Put("colIndex", columnIndex);
                array.Add(index);

                columnIndex++;
                this.CreateSysInnerColumns(array, ref columnIndex, "");

                foreach (ControlAppearance appearance in fieldsAp)
                {
                    FieldAppearance qffAp = appearance as FieldAppearance;
                    if (qffAp != null)
                    {
                        string ctrlKey = qffAp.Key.ToUpper();

                        if (!qffAp.IsBillVisible())
                        {
                            continue;
                        }

                        IEnumerable<JSONObject> cols = qffAp.CreateColumns(columnIndex);
                        array.AddRange(cols);
                        columnIndex++;
                    }
                }
            }

            return array;
        }
    }
}
