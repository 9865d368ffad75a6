/*
 * Describes an editable mobile entry grid (xtype kdmobileentry, EDITGRID) whose rows come from a
 * separate source entry on the bill. CreateControl writes the static configuration and clears the
 * cached column list. GetBindValue then counts the source rows, creating default rows when there
 * are none, and works out a page window. It rebuilds the columns when the cache is empty or the
 * window starts at 0, then serializes each row in the window through GetRowBindValue. Columns are
 * the proxy field appearances of this entry whose source field belongs to the source entry, and a
 * proxy field with no source throws. Binding needs an IMobileBillView and a set
 * SourceEntryEntityAppearance.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Mobile.Metadata.EnitiyElement
{
    [Serializable()]
    public class MobileProxyEntryEntityAppearance : MobileEntryEntityBaseAppearance
    {
        #region const
        /// <summary>
        /// 最大10条
        /// </summary>
        private const int C_DefaultMaxPageRows = 10;

        /// <summary>
        /// 最小1条
        /// </summary>
        private const int C_DefaultMinPageRows = 1;
        #endregion

        #region memeber
        /// <summary>
        /// Cached column appearances shared by GetBindValue and row serialization. CreateControl
        /// resets it to null, the first page refills it, and later pages reuse it so rows match the
        /// columns already sent.
        /// </summary>
        private List<ControlAppearance> fieldsAp = null;
        #endregion

        #region construct
        /// <summary>
        /// Chains to the key constructor, which already calls Init, so Init runs twice with
        /// identical values.
        /// </summary>
        public MobileProxyEntryEntityAppearance()
            : this("")
        {
            this.Init();
        }

        public MobileProxyEntryEntityAppearance(String key)
            : base(key)
        {
            this.Init();
        }
        #endregion

        #region properties
        /// <summary>
        /// 长按菜单
        /// </summary>
        [ComplexProperty]
        public BarDataManager LongClickMenu { get; set; }

        /// <summary>
        /// 对应移动实体的源实体外观
        /// </summary>
        public EntryEntityAppearance SourceEntryEntityAppearance { get; set; }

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
        /// Only written to the client when true; false leaves the key out.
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
        /// 列表是否禁回发
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty()]
        public bool DisabledPostBack { get; set; }

        /// <summary>
        /// 网格是否撑满
        /// 0：不撑满  1：行高撑满  2：宽度撑满  3：行高+宽度撑满
        /// </summary>
        [DefaultValue(0)]
        [SimpleProperty]
        public int IsFill { get; set; }

        /// <summary>
        /// 菜单配置信息
        /// </summary>
        [CollectionProperty]
        public override List<BaseTabMenu> ListMenuValue { get; set; }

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
        /// 分录编辑详情的字段名
        /// </summary>
        [SimpleProperty]
        public string EditDetail { get; set; }

        /// <summary>
        /// 分录编辑类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1)]
        public int EntryEditType { get; set; }

        /// <summary>
        /// 分录中的单据体行信息事件是否分开
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty()]
        public bool IsSeparateRowEvent { get; set; }

        /// <summary>
        /// 是否显示复选框
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsShowCheckBox { get; set; }
        #endregion

        #region override
        /// <summary>
        /// Pull-to-refresh is always sent as off for this grid, and no paging keys are written
        /// here; paging is handled per bind in GetBindValue.
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject items = base.CreateControl();

            items.Put("xtype", "kdmobileentry");         //虚拟化网格
            items.Put("gridtype", "EDITGRID");
            items.Put("isPullFresh", false);

            items.Put("isFill", IsFill);
            items.Put("checkboxPosition", CheckboxPosition);
            items.Put("rowStyle", RowStyle);
            items.Put("rowIndent", RowIndent);
            items.Put("entryEditType", this.EntryEditType);
            items.Put("listIsEdit", this.ListIsEdit);
            items.Put("IsShowCheckBox", IsShowCheckBox);
            items.Put("isSeparateRowEvent", this.IsSeparateRowEvent);

            if (ListMenuValue != null && ListMenuValue.Count > 0)
            {
                items.Put("listMenuValue", BaseMenuManager.ParseToString(ListMenuValue));
            }

            if (this.LongClickMenu != null)
            {
                var menu = this.LongClickMenu.CreateWebControl();
                CreateControlEventArgs arg = new CreateControlEventArgs(null, menu);
                items.Put("listlongclickmenuMetaData", arg.Control);
            }

            if (this.ListEmptyText != null && this.ListEmptyText.ToString().Length > 0)
            {
                items.Put("listemptytext", this.ListEmptyText.ToString());
            }

            if (this.ListEmptyImage != null && this.ListEmptyImage.ToString().Length > 0)
            {
                items.Put("listemptyimage", this.ListEmptyImage.ToString());
            }

            if (this.IsNotShowEmptyText)
            {
                items.Put("isnotshowemptytext", this.IsNotShowEmptyText);
            }

            // Clearing the cache forces the next GetBindValue to rebuild and send the columns,
            // even for a page that does not start at row 0.
            this.fieldsAp = null;

            //slide
            if (MobListSlideValue != null)
            {
                items.Put("mobListSlideValue", MobListSlideValue);
            }

            if (DisabledPostBack)
            {
                items.Put("disabledPostBack", true);
            }

            // The detail field name is only sent when it has some non-whitespace text.
            if (!string.IsNullOrWhiteSpace(EditDetail))
            {
                items.Put("editDetail", EditDetail);
            }

            return items;
        }

        /// <summary>
        /// 获取列显示的控件
        /// <br/>
        /// 某些控件的无法在分录中显示
        /// </summary>
        protected List<ControlAppearance> GetColumControls()
        {
            // Keeps every layout control except proxy field appearances whose EntryEditFlag is 2;
            // all other control types pass through unchanged.
            var columnAps = new List<ControlAppearance>();

            foreach (var subCtlAp in this.Layoutinfo.Controls)
            {
                var proxyFldAp = subCtlAp as MobileProxyFieldAppearance;
                if (proxyFldAp != null && proxyFldAp.EntryEditFlag == 2)
                {
                    continue;
                }

                columnAps.Add(subCtlAp);
            }

            return columnAps;
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            int start = 0;
            int rows = 0;

            // Counting may create default rows in the source entry as a side effect, so the model
            // can change during binding.
            var totalCount = GetListEntryRowCount(arg);

            JSONObject json = new JSONObject();

            IEntryState state = arg.View.GetEntryState(this.Key);
            // A page size of 0 is raised to 1 and written back to the view's entry state, so it
            // persists for later binds.
            if (state.PageRows == 0)
            {
                state.PageRows = C_DefaultMinPageRows;
            }

            //如果开启分页且分页大小>0，按分页取值
            //如果总数大于最大分页数10，强制按制定页码取值
            if ((this.IsSplitPage && state.PageRows > 0) || totalCount > C_DefaultMaxPageRows)
            {
                // Example: page index 2 with 10 rows per page gives start 20 and rows 10. With 25
                // rows in total, endNumber is Math.Min(30, 25) = 25, so rows 20 to 24 are sent.
                // With IsSplitPage false and only 8 rows, start and rows stay 0 and all 8 rows are
                // sent.
                start = state.CurrentPageIndex * state.PageRows;
                rows = state.PageRows;
            }

            //是否按分页取值
            bool takeByPageSize = start != 0 || rows != 0;
            string seqKeyField = this.Entity.SeqFieldKey;

            JSONObject data = new JSONObject();
            JSONArray rowData = new JSONArray();
            //0表示从0开始遍历
            int beginNumber = takeByPageSize ? start : 0;
            //不分页加载时默认加载所有数据
            int endNumber = takeByPageSize ? Math.Min(beginNumber + rows, totalCount) : totalCount;
            //如果条目不分页且条目数量超过10，设置为最小分页数1
            if (totalCount > C_DefaultMaxPageRows && state.PageRows == 0)
            {
                state.PageRows = C_DefaultMinPageRows;
            }
            // rowcount is the whole source count rather than the window size, and pageindex is
            // reported 1-based while the state keeps it 0-based.
            data.Put("rowcount", totalCount);
            data.Put("rows", rowData);
            data.Put("pagerows", state.PageRows);
            //当前页码从1开始
            data.Put("pageindex", state.CurrentPageIndex + 1);
            data.Put("isSplitPage", takeByPageSize);

            // The sequence field is re-sorted before any row is read, so rows are serialized in
            // the resulting order.
            ReSortSeqField(arg.View);

            //根据实际分录ls
            if (this.fieldsAp == null || (start <= 0))
            {
                // Columns are only included in the response when rebuilt; a later page with a
                // filled cache returns data without "columns".
                this.fieldsAp = GetListLayoutInfoControls(arg);
                data.Put("columns", CreateDataColumns(fieldsAp));
            }

            var dynamicObjCollection = GetEntityDataObject(arg);

            if (dynamicObjCollection != null && dynamicObjCollection.Count > 0)
            {
                // Indexes directly into the source collection; endNumber is capped by totalCount,
                // which was read from the same source entry.
                for (int row = beginNumber; row < endNumber; row++)
                {
                    // The row number passed on is the absolute index within the source entry, not
                    // the position within the page.
                    ControlBindValueArgs argTemp = new ControlBindValueArgs(arg.View, row, dynamicObjCollection[row]);
                    rowData.Add(GetRowBindValue(argTemp, seqKeyField, fieldsAp));
                }
            }

            json.Put("data", data);
            return json;
        }
        #endregion

        #region Private
        /// <summary>
        /// 创建行
        /// </summary>
        /// <param name="fieldsAp">必须为全量数据</param>
        public JSONArray CreateDataColumns(List<ControlAppearance> fieldsAp)
        {
            // Same column layout as the list view: hidden FIndex at 0, then system columns via ref
            // index, then one index per bill-visible field. The list passed in must be complete so
            // indexes match the row data.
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
        #endregion

        #region Helpers

        /// <summary>
        /// 获取源单据体 Entry 的分录行数
        /// <br/>
        /// 当源分录为空数据时，创建默认分录行
        /// </summary>
        /// <param name="arg"></param>
        private int GetListEntryRowCount(ControlBindValueArgs arg)
        {
            // Casting assumes the view is a mobile bill view; the source entry key comes from
            // SourceEntryEntityAppearance, which must be set.
            var view = (IMobileBillView)arg.View;
            var entryCount = view.BillModel.GetEntryRowCount(this.SourceEntryEntityAppearance.Key);

            //源分录为空时创建默认分录行
            if (entryCount == 0)
            {
                // Default rows are only created when the source entity exists in the bill's
                // business info; otherwise the count stays 0.
                var entity = view.BillBusinessInfo.GetEntity(this.SourceEntryEntityAppearance.Key);
                if (entity != null)
                {
                    ((AbstractDynamicFormModel)view.BillModel).CreateDefEntryRows(entity);
                }
            }

            // Re-read after any default row creation, so an empty entry that gained default rows
            // reports their number.
            entryCount = view.BillModel.GetEntryRowCount(this.SourceEntryEntityAppearance.Key);
            return entryCount;
        }

        /// <summary>
        /// 获取分录的数据对象
        /// </summary>
        /// <param name="arg"></param>
        private DynamicObjectCollection GetEntityDataObject(ControlBindValueArgs arg)
        {
            var view = (IMobileBillView)arg.View;

            //源实体外观为空时返回空
            if (this.SourceEntryEntityAppearance != null)
            {
                var sourceEntryEntity = view.BillBusinessInfo.GetEntity(this.SourceEntryEntityAppearance.Key);
                return view.BillModel.GetEntityDataObject(sourceEntryEntity);
            }

            return null;
        }

        /// <summary>
        /// 获取分录关联的外观控件
        /// </summary>
        /// <param name="arg"></param>
        private List<ControlAppearance> GetListLayoutInfoControls(ControlBindValueArgs arg)
        {
            var view = (IMobileBillView)arg.View;

            // Scans every appearance in the view's layout, not just this control's children,
            // keeping only mobile proxy field appearances.
            var fieldsAppears = view.LayoutInfo.Appearances.Where(p => p is MobileProxyFieldAppearance)
                .Select(p => (MobileProxyFieldAppearance)p);


            // Captions of proxy fields on this entry (key compared case-insensitively) that have
            // no source field are collected. Any such field aborts binding with a
            // KDBusinessException that lists them joined by commas.
            List<string> errorFieldsAppearances = fieldsAppears
                .Where(p => p.SourceFieldAppearance == null && p.EntityKey.EqualsIgnoreCase(this.Key)).Select(p => p.Caption.ToString()).ToList();

            if (errorFieldsAppearances.Count > 0)
            {
                string message = string.Format(ResManager.LoadKDString("移动分录（{0}）的字段（{1}）的数据来源为空，请检查元数据。", "00215419030034020", SubSystemType.MOB),
                    this.Caption,
                    string.Join(",", errorFieldsAppearances));
                throw new KDBusinessException("MobileBOS", message);
            }

            // Keeps the proxy fields on this entry whose source field lives in the source entry; a
            // field whose source points at another entity is dropped without an error.
            var fieldsAp = fieldsAppears.Where(p => p.EntityKey.EqualsIgnoreCase(this.Key) && p.SourceFieldAppearance != null && p.SourceFieldAppearance.Field.EntityKey.EqualsIgnoreCase(this.SourceEntryEntityAppearance.Key))
                    .Select(p => (ControlAppearance)p);

            return fieldsAp.ToList();
        }
        #endregion

        #region Init

        /// <summary>
        /// Defaults: split paging on, edit type 1, checkbox and separate row events off.
        /// </summary>
        private void Init()
        {
            this.IsSplitPage = true;
            DisabledPostBack = false;
            IsFill = 0;
            this.EntryEditType = 1;
            this.IsSeparateRowEvent = false;
            this.IsShowCheckBox = false;
        }
        #endregion
    }
}
