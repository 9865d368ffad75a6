/*
 * Describes how a bill entry grid is configured, checked and sent to the web client. Design-time
 * checking runs through Check, which adds two things to the base result: a walk up the docked
 * container chain, and a test for float menu items that duplicate the main menu. At run time
 * CreateControl emits the static grid definition. GetBindValue then emits row data for the current
 * window along with currency and number format tables, and GetBindStateCore emits per-column and
 * per-cell state. Paging is driven by the view's entry state, whose PageRows and CurrentPageIndex
 * decide which row range the data and state methods walk.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 分录的属性
    /// </summary>
    [Serializable]
    public class EntryEntityAppearance : EntityAppearance, IMenuSurport
    {
        /// <summary>
        /// 默认的最大页行数
        /// </summary>
        private const int C_DefaultMaxPageRows = 10000;

        /// <summary>
        /// 判断是否走表体分页的最小行数
        /// </summary>
        private const int C_DefaultMinPageRows = 500;

        /// <summary>
        /// 默认的最大页行数
        /// </summary>
        protected virtual int DefaultMaxPageRows
        {
            get
            {
                // A non-positive MaxPageRows falls back to 10000, so MaxPageRows 0 or -5 yields
                // 10000 while 300 yields 300. Above this count GetBindValue pages rows even when
                // IsSplitPage is off.
                if (this.MaxPageRows <= 0)
                {
                    return C_DefaultMaxPageRows;
                }

                return this.MaxPageRows;
            }
        }

        /// <summary>
        /// 加载行数超出最大行数时，每一页数据条数的大小
        /// </summary>
        protected virtual int PageRowsWhenExceedMaxPageRows
        {
            get
            {
                // Subclasses can override this to pick another page size for forced paging. Here
                // it equals the row limit itself, so 12000 rows with no MaxPageRows are shown in
                // pages of 10000.
                return this.DefaultMaxPageRows;
            }
        }

        /// <summary>
        /// 构造器
        /// </summary>
        public EntryEntityAppearance()
            : this("")
        {

        }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="key"></param>
        public EntryEntityAppearance(string key)
            : base(key)
        {
            // These assignments keep the runtime defaults equal to the DefaultValue attributes
            // declared on the same properties.
            this.ElementType = 35;
            this.AllowLayoutSetting = 1;
            this.FireCellFocuedEvent = 0;
            this.AllowBlockPaste = 0;
            this.AllowSplitPageCol = 0;
        }

        /// <summary>
        /// 检查分录实体的属性
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="currentLocaleId"></param>
        /// <param name="propertys"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // 基类的检查
            var result = base.Check(metadata, currentLocaleId, propertys, isv);
            // The base check may return nothing, and a fresh result lets the rows below still be
            // added.
            if (result == null)
            {
                result = new PropertyCheckResult();
            }
            //调用表头的容器的检查函数，判断纵向滚动条设置
            PropertyCheckResultRow checkRow = this.CheckEntityContainerPanel(metadata, this.Container, 1);
            // A non-null row means some container up the chain breaks the docking rule. It is
            // tagged against the Vscroll property before being added.
            if (checkRow != null)
            {
                this.SetCheckResultSource(metadata, "Vscroll", ResManager.LoadKDString("纵向滚动条", "002024030028602", SubSystemType.WEB), ref checkRow);
                result.Add(checkRow);
            }

            // 分录的浮动菜单不能和菜单栏重复
            if (this.Menu != null && this.Menu.BarItems != null && this.FloatMenu != null && this.FloatMenu.BarItems != null)
            {
                // Each float menu item is looked up by key in the main menu. A hit is an error,
                // except for the item keyed ToolBar, compared case-insensitively, which may appear
                // in both.
                foreach (var item in this.FloatMenu.BarItems)
                {
                    if (this.Menu.GetBarItem(item.Key) != null && !StringUtils.EqualsIgnoreCase(item.Key, "ToolBar"))
                    {
                        string message = string.Format(
                            ResManager.LoadKDString("单据体“{0}”的浮动菜单项“{1}”，与其菜单集合中的菜单项重复。", "002024030028302", SubSystemType.WEB),
                            this.Key,
                            item.Key);
                        var row = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, message);
                        this.SetCheckResultSource(metadata, "FloatMenu", ResManager.LoadKDString("浮动菜单", "002024030028303", SubSystemType.WEB), ref row);
                        result.Add(row);
                    }
                }
            }
            // Errors accumulate, so one error row is reported per clashing float menu item.
            return result;
        }

        /// <summary>
        ///  设置核查结果中的对象添加属性
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propName"></param>
        /// <param name="propCaption"></param>
        /// <param name="resultrow"></param>
        protected override void SetCheckResultSource(AbstractBusinessMetadata metadata, string propName, string propCaption, ref PropertyCheckResultRow resultrow)
        {
            base.SetCheckResultSource(metadata, propName, propCaption, ref resultrow);
            //重写分录的元素名称是分录（表体）标识
            string cap = this.Caption.ToString();
            // The caption wins when it has visible text. A blank or whitespace caption falls back
            // to the key so the error row still names the entry.
            resultrow.ElementName = string.IsNullOrWhiteSpace(cap) ? this.Key : cap;
        }

        /// <summary>
        /// 节点类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(35)]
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
        /// 允许设置排序
        /// </summary>
        [DefaultValue(1)]
        [SimpleProperty]
        public int AllowLayoutSetting { get; set; }

        /// <summary>
        /// 响应CellFocued事件
        /// </summary>
        [SimpleProperty]
        public int FireCellFocuedEvent { get; set; }

        /// <summary>
        /// 超出最大行数时，是否允许块粘贴
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int AllowBlockPaste { get; set; }

        /// <summary>
        /// 是否允许表体分列分页(加载多个列)
        /// </summary>
        [DefaultValue(0)]
        [SimpleProperty]
        public int AllowSplitPageCol { get; set; }

        /// <summary>
        /// 分列分页条关联的字段key
        /// </summary>
        public string ColPagerKey { get; set; }

        /// <summary>
        /// 表体的列分页一页显示的列数
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int PageCols { get; set; }

        /// <summary>
        /// 菜单
        /// </summary>
        [ComplexProperty]
        public BarDataManager Menu { get; set; }

        /// <summary>
        /// 上下文菜单
        /// </summary>
        [ComplexProperty]
        public BarDataManager ContextMenu { get; set; }

        /// <summary>
        /// 使用表体右键菜单
        /// </summary>
        [SimpleProperty]
        public int ShowFloatMenu { get; set; }

        /// <summary>
        /// 右键菜单
        /// </summary>
        [ComplexProperty]
        public BarDataManager FloatMenu { get; set; }

        /// <summary>
        /// 表体大小与表格大小保持一致
        /// 1格式化列宽使表格大小刚好容纳全部列。
        /// 2列的总宽度超过表格尺寸，则出现横向滚动条，如果列的总宽度小于表格的尺寸，则每列的宽度按比例调整。
        /// 只对表头和表身展示的列生效，不包括表尾，也不包括被隐藏的列，以及列的最小宽度。
        /// </summary>
        [SimpleProperty]
        public int ColForceFit { get; set; }

        /// <summary>
        /// 分页条的样式
        /// </summary>
        [SimpleProperty]
        public string PagerStyle { get; set; }

        #region 方法

        /// <summary>
        /// 创建分录控件的前端数据元素
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();

            EntryEntity entryEntity = this.Entity as EntryEntity;
            if (entryEntity != null && entryEntity.ShowFilterRow == 1)
            {
                // The filter row flag is emitted only when on; when off the key is simply absent.
                control.Put("showFilterRow", true);
            }
            control.Put("AllowBlockPaste", this.AllowBlockPaste);
            control.Put("AllowLayoutSetting", this.AllowLayoutSetting);
            control.Put("FireCellFocuedEvent", this.FireCellFocuedEvent);
            // Only the first top-level bar item is rendered as the toolbar. It is attached only if
            // its web control contains an items list and it is not marked invisible, so an empty
            // or hidden toolbar leaves tbar out.
            JSONObject tbar = this.Menu != null && this.Menu.TopLevelBarItems.Count > 0 ? this.Menu.TopLevelBarItems[0].CreateWebControl() : default;
            if (tbar != null && tbar.ContainsKey("items") && this.Menu.TopLevelBarItems[0].Visible != 0)
            {
                control["tbar"] = tbar;
            }

            // The context menu follows the same rule as the toolbar and takes only the first
            // top-level bar item.
            JSONObject ctxtbar = this.ContextMenu != null && this.ContextMenu.TopLevelBarItems.Count > 0 ? this.ContextMenu.TopLevelBarItems[0].CreateWebControl() : default;
            if (ctxtbar != null && ctxtbar.ContainsKey("items") && this.ContextMenu.TopLevelBarItems[0].Visible != 0)
            {
                control["ctxtbar"] = ctxtbar;
            }

            //表体分页
            if (this.IsSplitPage && this.PageRows > 0)
            {
                // Paging settings are sent only when IsSplitPage is on and PageRows is positive.
                // The pager style is added only when it has text.
                control["isSplitPage"] = true;
                control["pageSize"] = this.PageRows;
                if (!string.IsNullOrWhiteSpace(PagerStyle))
                {
                    control.Put("pagerstyle", PagerStyle);
                }
            }

            // KeyField comes from the entry entity. Blank values are omitted, so the client
            // receives the key only when one is configured.
            var keyInputField = ((EntryEntity)this.Entity).KeyField;
            if (!string.IsNullOrWhiteSpace(keyInputField))
            {
                control.Put("keyInputField", keyInputField);
            }

            //分页条的多列分页  
            if (Convert.ToBoolean(this.AllowSplitPageCol))
            {
                // AllowSplitPageCol is stored as an int, and any nonzero value turns on column
                // paging. That sends the pager field key and the columns per page.
                control.Put("colpagerkey", this.ColPagerKey);
                control.Put("pagecols", this.PageCols);
                control.Put("enableColPager", true);
            }

            //右键菜单
            if (this.ShowFloatMenu == 1)
            {
                // The float menu is sent only when ShowFloatMenu is 1. Its bar follows the same
                // items-and-visibility test as the toolbar.
                control.Put("showfloatmenu", this.ShowFloatMenu);
                JSONObject flmenu = this.FloatMenu != null && this.FloatMenu.TopLevelBarItems.Count > 0 ? this.FloatMenu.TopLevelBarItems[0].CreateWebControl() : default;

                if (flmenu != null && flmenu.ContainsKey("items") && this.FloatMenu.TopLevelBarItems[0].Visible != 0)
                {
                    control["floatmenu"] = flmenu;
                }
            }

            // 表体大小与表格大小保持一致
            if (this.ColForceFit == 1)
            {
                // Only the value 1 is forwarded; any other value leaves colforcefit out of the
                // control.
                control.Put("colforcefit", this.ColForceFit);
            }
            return control;
        }

        /// <summary>
        /// 创建默认的列定义，一般供子类覆写
        /// </summary>
        /// <returns>默认的列定义</returns>
        public virtual JSONArray CreateDefaultColumns()
        {
            // The base version yields an empty array.
            return new JSONArray();
        }

        /// <summary>
        /// 为单据体控件获取绑定的值
        /// </summary>
        /// <param name="arg">相关控件绑定取值参数</param>
        /// <returns>获取的绑定值。格式为：包含所有行数据的JSON对象</returns>
        /// <remarks>
        /// 默认输出的Key顺序为：
        /// 0. 数据包中不包含分录的Key
        /// 1. 行号，即RowIndex属性
        /// 2. 序列号，如果有序列号则第二个值为序列号。
        /// 3. 系统默认列（ShowMarkedCol属性为true时）：标识、设置列宽、序号、别名（ShowAlias属性为true时，别名为第三列）；
        /// 4. 配置列（Controls属性配置的列），优先显示标识、设置列宽、序号、别名。
        /// 5. 不管是默认列，还是配置列，WinForm单据体可配置列在非数据权限控制下才显示，默认列仍然显示；
        /// 6. 对于Web单据体，可配置列始终显示，默认列在相关开关打开后显示。
        /// </remarks>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            // 单据体和普通分录使用了这个函数，其中的变量startIndex、maxRows仅用于单据体
            // 对于单据体，startIndex指此次加载数据包中的第一个条目，maxRows则是获取数据的最大值
            int startIndex = 0;
            int maxRows = 0;
            // This first count only decides whether default rows are created. It is replaced by
            // the snapshot length after sorting.
            int rowCount = arg.View.Model.GetEntryRowCount(this.Key);
            //如果绑定值行数为0则给默认行数
            if (rowCount == 0)
            {
                //绑定值行数若为0，则产生1行数据
                ((AbstractDynamicFormModel)arg.View.Model).CreateDefEntryRows(this.Entity);
            }
            //重新排序，解决序号问题
            this.ReSortSeqField(arg.View);
            // Model内部是一个访问器，这里赋值一次后可提高后续访问Model中的数据速度
            DynamicObject[] rows = arg.View.Model.GetEntityDataObject(this.Entity).ToArray();
            // rowCount is re-read from the snapshot because default rows may have been added
            // above. All later indexing uses this array.
            rowCount = rows.Length;
            JSONObject data = new JSONObject();
            // The entry state from the view holds the page size and current page index, which are
            // also read by GetBindStateCore and the flex helpers.
            IEntryState es = arg.View.GetEntryState(this.Key);
            if (this.IsSplitPage && es.PageRows > 0 ||
                rowCount > this.DefaultMaxPageRows)
            {
                // Paging applies when the designer enabled it with a positive page size, or when
                // the rows exceed DefaultMaxPageRows; in the forced case a zero page size is
                // replaced first. Example: page index 2 with page size 100 gives startIndex 200
                // and maxRows 100.
                if (es.PageRows == 0)
                {
                    es.PageRows = this.PageRowsWhenExceedMaxPageRows;
                }
                startIndex = es.CurrentPageIndex * es.PageRows;
                maxRows = es.PageRows;
            }
            // startIndex and maxRows both stay 0 only when no paging applies, so either being
            // nonzero marks a paged load.
            bool pageRow = startIndex != 0 || maxRows != 0;
            var seq = this.Entity.SeqFieldKey;
            JSONObject rowData = new JSONObject();
            JSONArray rowArray = new JSONArray();
            int rowtmpstart = pageRow ? startIndex : 0;
            // The end is clamped to the row count: with 250 rows, startIndex 200 and maxRows 100,
            // rows 200 to 249 are sent, 50 in total. Without paging the full range from 0 to
            // rowCount is used.
            int rowtmpEnd = pageRow ? Math.Min(rowtmpstart + maxRows, rowCount) : rowCount;
            if (rowCount > this.DefaultMaxPageRows && es.PageRows == 0)
            {
                es.PageRows = this.PageRowsWhenExceedMaxPageRows;
            }
            // rowcount is the full entry size, not the page size. pageindex is sent one-based, so
            // internal page index 2 appears as 3.
            rowData.Put("rowcount", rowCount);
            rowData.Put("rows", rowArray);
            rowData.Put("pagerows", es.PageRows);
            rowData.Put("pageindex", es.CurrentPageIndex + 1);
            rowData.Put("isSplitPage", pageRow);
            var fields = this.Layoutinfo.Controls;

            #region 加载所有行数据
            for (int row = rowtmpstart; row < rowtmpEnd; row++)
            {
                // Each row keeps its absolute index in the entry, so the first row on page index 2
                // of size 100 is sent with index 200.
                ControlBindValueArgs cbArgs = new ControlBindValueArgs(arg.View, row, rows[row]);
                rowArray.Add(this.GetRowBindValue(cbArgs, seq, fields));
            }
            #endregion

            data.Put("data", rowData);
            //获取币别格式化相关，后面单据体衍生数据需要
            rowData.Put("currencyfmtinfo", GetCurrencyFmtInfo(arg, rowtmpstart, rowtmpEnd));
            rowData.Put("numfmtinfo", GetNumberFmtInfo(arg));
            return data;
        }

        internal JSONObject GetNumberFmtInfo(ControlBindValueArgs arg)
        {
            // Without a region on the context the object is returned empty, with no separators or
            // negative pattern.
            JSONObject numfmt = new JSONObject();
            if (arg.View.Context.Region != null)
            {
                var numFormatInfo = arg.View.Context.Region.NumberFormat;
                numfmt.Put("NDSeparator", numFormatInfo.NumberDecimalSeparator);
                numfmt.Put("NGSeparator", numFormatInfo.NumberGroupSeparator);
                numfmt.Put("NNPattern", numFormatInfo.NumberNegativePattern);
                numfmt.Put("NSign", numFormatInfo.NegativeSign);
            }
            return numfmt;
        }

        /// <summary>
        /// 获取前端币别格式化数据
        /// 1）分录金额控件和分录标准财务控件记录币别标识列{ Currency: 0xdsfasdf    }， 
        /// 2）   单据体中的数量和价格可以配置具体关联的币别字段， 通过配置币别字段判断出关联的币别，然后将对应的币别的，字段列名：币别标识0xXXXXXXX传到前端
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        internal JSONObject GetCurrencyFmtInfo(ControlBindValueArgs arg, int startIndex, int endIndex)
        {
            var ctls = this.Layoutinfo.Controls;
            Dictionary<string, Field> bdFields = new Dictionary<string, Field>();
            JSONObject currencyFmt = new JSONObject();
            // NumType C marks the object as a currency format. The separators and the positive and
            // negative currency patterns are copied from the context region when present.
            currencyFmt.Put("NumType", "C");
            if (arg.View.Context.Region != null)
            {
                var numFormatInfo = arg.View.Context.Region.NumberFormat;
                currencyFmt.Put("NDSeparator", numFormatInfo.NumberDecimalSeparator);
                currencyFmt.Put("NGSeparator", numFormatInfo.NumberGroupSeparator);
                currencyFmt.Put("CNPattern", numFormatInfo.CurrencyNegativePattern);
                currencyFmt.Put("CPPattern", numFormatInfo.CurrencyPositivePattern);
                currencyFmt.Put("NSign", numFormatInfo.NegativeSign);
            }

            var tmpFieldMap = new JSONObject();
            var tmpArry = new JSONObject();
            // Only visible amount and price columns whose controlling field is a base-data field
            // take part; every other column adds nothing.
            foreach (var fldAp in ctls)
            {
                if (fldAp is AmountFieldAppearance || fldAp is PriceFieldAppearance)
                {
                    if (fldAp.IsBillVisible())
                    {
                        var fld = (fldAp as FieldAppearance).Field.ControlField as BaseDataField;
                        if (fld != null)
                        {
                            // A currency field in this same entry varies by row, so it is
                            // collected once by key and resolved per row further down. Keying the
                            // dictionary by field key means several amount columns sharing one
                            // currency field are scanned once.
                            if (StringUtils.EqualsIgnoreCase(fld.EntityKey, this.Key))
                            {
                                bdFields[fld.Key] = fld;
                            }
                            else
                            {
                                //标准财务和金额这里的币别控件只可能是表头的
                                int rowIdx = arg.View.Model.GetEntryCurrentRowIndex(fld.EntityKey);
                                // A currency field on another entity is read at that entity's
                                // current row, giving one currency for the whole column. The
                                // column key in upper case is then mapped to the currency number
                                // in FieldMap.
                                if (arg.View.Model.GetValue(fld, rowIdx) is DynamicObject currencySym)
                                {
                                    var currencyNumber = GetCurrencyNumber(fld, currencySym);
                                    if (currencyNumber != null)
                                    {
                                        if (!tmpArry.ContainsKey(currencyNumber))
                                        {
                                            // ValueMap holds one format per currency number, and a
                                            // number already seen keeps its first format.
                                            tmpArry.Put(currencyNumber, FieldFormatterUtil.GetCurrencyFmt(currencySym));
                                        }
                                        //目前价格金额存关联币别的fid,而不是币别的fid
                                        tmpFieldMap.Put(fldAp.Key.ToUpperInvariant(), currencyNumber);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            foreach (BaseDataField fldbData in bdFields.Values)
            {
                // Per-row currencies are read only for rows startIndex through endIndex minus one,
                // so currencies outside the window are not sent. These add ValueMap entries but no
                // FieldMap entries.
                for (int row = startIndex; row < endIndex; row++)
                {
                    if (arg.View.Model.GetValue(fldbData, row) is DynamicObject currencySym)
                    {
                        string currencyNumber = GetCurrencyNumber(fldbData, currencySym);
                        //兼容一下当前的框架，代码复杂的话，还是判断让前端去判断吧
                        if (currencyNumber != null && !tmpArry.ContainsKey(currencyNumber))
                        {
                            tmpArry.Put(currencyNumber, FieldFormatterUtil.GetCurrencyFmt(currencySym));
                        }
                    }
                }
            }
            // FieldMap links column keys to currency numbers and ValueMap links numbers to
            // formats, so a column's format is found by two lookups.
            currencyFmt.Put("FieldMap", tmpFieldMap);
            currencyFmt.Put("ValueMap", tmpArry);
            return currencyFmt;
        }

        private static string GetCurrencyNumber(BaseDataField fld, DynamicObject currencySym)
        {
            string property = "";
            // The identifier follows how the field looks up its source: when SrcFindFieldName
            // names the number property the number is read, otherwise the name. A null value gives
            // null, which both callers skip.
            if (StringUtils.EqualsIgnoreCase(fld.SrcFindFieldName, fld.NumberProperty.Key))
            {
                property = fld.NumberProperty.PropertyName;
            }
            else
            {
                property = fld.NameProperty.PropertyName;
            }

            var val = currencySym[property];
            if (val != null)
            {
                return val.ToString();
            }
            return null;
        }

        /// <summary>
        /// 为单据体控件中的某一行获取绑定的值
        /// </summary>
        /// <param name="arg">相关控件绑定取值参数</param>
        /// <returns>获取的绑定值。格式为：包含分录控件中一行数据的值的JSON数组</returns>
        public virtual JSONArray GetRowBindValue(ControlBindValueArgs arg)
        {
            // The sequence key and layout controls are read on each call, whereas GetBindValue
            // reads them once and passes them for every row.
            var seq = this.Entity.SeqFieldKey;
            var fieldsAp = this.Layoutinfo.Controls;
            return this.GetRowBindValue(arg, seq, fieldsAp);
        }

        protected JSONArray GetRowBindValue(ControlBindValueArgs arg, String seqFieldKey, List<ControlAppearance> fieldsAp)
        {
            JSONArray array = new JSONArray();
            // Slot 0 is the row's absolute index. Slot 1 is the Seq value when the entity defines
            // a sequence field and the row exists.
            array.Add(arg.RowIndex);
            DynamicObject row = arg.RowData;
            if (row != null && !StringUtils.IsEmpty(seqFieldKey))
            {
                // The value is read from the property named Seq, not from the configured key, and
                // is cast directly to int.
                array.Add((int)row["Seq"]);
            }

            this.InsertSysColValue(arg, array);

            // Field columns start after whatever InsertSysColValue appended. With a sequence field
            // and no system columns, the first field lands at slot 2.
            int index = array.Count;

            //根据币别关系，找到有联动的字段，则需要将当前行的这些字段也要传到前端
            HashSet<string> decimalControlFields = this.GetDecimalControlFields();   //数字类型绑定币别字段，金额外币
            foreach (var ctl in fieldsAp)
            {
                FieldAppearance fa = ctl as FieldAppearance;
                if (fa != null)
                {
                    // Hidden columns are still sent when they appear in the decimal control set,
                    // so currency-linked values reach the client even when not shown.
                    if (fa.IsBillVisible() || decimalControlFields.Contains(fa.Key))
                    {
                        JSONObject colValue = fa.GetBindValue(arg);
                        // ColIndex records the field's slot in the row array. It is reassigned on
                        // every row built, so it holds the position from the latest row.
                        fa.ColIndex = index;
                        array.Add(colValue["value"]);
                        index++;
                    }
                }

            }

            return array;
        }

        /// <summary>
        /// 返回前端控件状态数据，进行自定义控件的状态设置
        /// </summary>
        /// <param name="view">动态窗体视图对象</param>
        /// <param name="fldAp">表体字段外观定义对象</param>
        /// <param name="fieldstate">指定字段的状态控制对象</param>
        public virtual void SetFieldExtenalState(IDynamicFormView view, FieldAppearance fldAp, JSONObject fieldstate)
        { }

        /// <summary>
        /// 获取单据体控件的状态绑定值
        /// </summary>
        /// <param name="view">动态窗体视图对象</param>
        /// <returns>包含动态窗体视图的单据体控件的状态绑定值的JSON对象</returns>
        /// <remarks>默认只处理配置列的禁用、可见和颜色及格式化（精度、数字分隔符）信息</remarks>
        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            JSONObject state = base.GetBindStateCore(view);

            int startIndex = 0;
            int rows = 0;
            IEntryState es = view.GetEntryState(this.Key);
            // Only designer-enabled paging narrows the state window here; the row-count threshold
            // used in GetBindValue is not checked, so without IsSplitPage the cell state covers
            // every row.
            if (this.IsSplitPage && es.PageRows > 0)
            {
                startIndex = es.CurrentPageIndex * es.PageRows;
                rows = es.PageRows;
            }
            bool pageRow = startIndex != 0 || rows != 0;

            DynamicObjectCollection rowDatas = view.Model.GetEntityDataObject(this.Entity);
            int rowCount = rowDatas.Count;
            int rowtmpstart = pageRow ? startIndex : 0;
            // The window is clamped the same way as in GetBindValue: page index 1 of size 200 over
            // 350 rows covers rows 200 to 349.
            int rowtmpEnd = pageRow ? Math.Min(rowtmpstart + rows, rowCount) : rowCount;

            var ctls = this.Layoutinfo.Controls;

            var sm = view.StyleManager;
            JSONArray fieldstates = new JSONArray();
            JSONArray fieldCellstates = new JSONArray();

            foreach (var ctl in ctls)
            {
                //1 处理配置列
                FieldAppearance fldAp = ctl as FieldAppearance;
                // Non-field controls in the layout carry no column state and are skipped.
                if (fldAp is null)
                {
                    continue;
                }
                if (ctl.IsBillVisible())
                {
                    // Column-level state is added only for bill-visible fields and only when
                    // non-empty. The key is upper-cased, and subclasses can extend the state
                    // through SetFieldExtenalState before it is stored.
                    var bindState = fldAp.GetBindState(view);
                    if (bindState.Count > 0)
                    {
                        bindState.Put("key", fldAp.Key.ToUpperInvariant());
                        this.SetFieldExtenalState(view, fldAp, bindState);
                        fieldstates.Add(bindState);
                    }
                }
                //对控件的单元格状态信息
                if (fldAp.IsVisible(view.OpenParameter.Status))
                {
                    // Cell state is gathered for fields visible in the form's current status,
                    // which is a separate test from the bill-visible check above.
                    JSONArray edArray = new JSONArray();
                    JSONArray precData = new JSONArray();

                    for (int row = rowtmpstart; row < rowtmpEnd; row++)
                    {
                        DynamicObject rowData = rowDatas[row];

                        var cellState = fldAp.GetCellBindState(view, rowData, row);
                        if (cellState.Count > 0)
                        {
                            object rv = null;
                            // Disabled and precision values are each collected as [row, value]
                            // pairs, one list per field, so a field with no such cells emits
                            // nothing.
                            if (cellState.TryGetValue(FS_DISABLED, out rv))
                            {
                                var edJson = new JSONArray();
                                edJson.Add(row);
                                edJson.Add(rv);
                                edArray.Add(edJson);//通用属性Disable
                            }

                            if (cellState.TryGetValue(FS_PRECISION, out rv))
                            {
                                var precJson = new JSONArray();
                                precJson.Add(row);
                                precJson.Add(rv);
                                precData.Add(precJson);
                            }

                            if (cellState.TryGetValue("MkVal", out rv))
                            {
                                //返回给前端 金额控件脱敏状态
                                bool isMk = fldAp.GetIsNeedMk(rv);
                                if (isMk)
                                {
                                    JSONObject mkJO = new JSONObject();
                                    mkJO.Put("IsMk", true);
                                    if (fldAp.Field.CvpMkScheme.MkForm == "1")
                                    {
                                        mkJO.Put("MkModel", 2);//2,* 无分节  自定义格式（默认）  1,前2后2  2,*无分节  3,首1尾1自定义分节  4,首尾两个星换行显示
                                    }
                                    mkJO.Put("key", fldAp.Key.ToUpperInvariant());
                                    mkJO.Put("MkVal", rv);
                                    mkJO.Put("row", row);
                                    fieldstates.Add(mkJO);
                                }
                            }
                        }
                    }

                    if (edArray.Count > 0)
                    {
                        // Each field adds at most one disabled entry and one precision entry to
                        // fieldCellstates, each holding its list of pairs.
                        JSONObject fieldState = new JSONObject();
                        fieldState.Put("key", fldAp.Key.ToUpperInvariant());
                        fieldState.Put("property", FS_DISABLED);
                        fieldState.Put("values", edArray);
                        fieldCellstates.Add(fieldState);
                    }

                    if (precData.Count > 0)
                    {
                        JSONObject precState = new JSONObject();

                        precState.Put("key", fldAp.Key.ToUpperInvariant());
                        precState.Put("property", FS_PRECISION);
                        precState.Put("values", precData);
                        fieldCellstates.Add(precState);
                    }
                }

                //2 处理弹性组单据体分录行判断，相关计算处理复杂，单独处理
                if (fldAp is RelatedFlexGroupFieldAppearance &&
                    (fldAp.Field as RelatedFlexGroupField).FlexDisplayFormat == FlexType.Format.FIXEDCOLUMN)
                {
                    // Fixed-column flex groups get their child-column state from GetBindFlexCore
                    // over the same row window.
                    GetBindFlexCore(view, rowDatas, rowtmpstart, rowtmpEnd, fldAp, fieldstates, this);
                }
            }

            state.Put("fieldCellstates", fieldCellstates);
            state.Put("fieldstates", fieldstates);
            return state;
        }

        private static void GetBindFlexCore(IDynamicFormView view, DynamicObjectCollection rows, int startIndex, int endIndex,
            FieldAppearance fldAp, JSONArray fieldstates, EntryEntityAppearance entryApp = null)
        {
            var fa = fldAp as RelatedFlexGroupFieldAppearance;
            if (fldAp.IsVisible(view.OpenParameter.Status))
            {
                //先计算整体属性
                bool rowentered = !view.StyleManager.GetEnabled(fldAp);
                foreach (var chdFldAp in fa.RelateFlexLayoutInfo.GetFieldAppearances())
                {
                    //再计算每一个子字段的属性
                    string fieldKey = String.Format("$${0}__{1}",
                            fa.Key.ToUpperInvariant(), chdFldAp.Key.ToUpperInvariant());
                    // Child keys take the form $$PARENT__CHILD in upper case, so parent key ab
                    // with child key cd yields $$AB__CD.
                    bool visible = view.StyleManager.GetFlexVisible(fieldKey);

                    JSONObject chdFaJson = new JSONObject();
                    chdFaJson.Put("key", fieldKey);
                    chdFaJson.Put(FS_VISIBLE, visible);
                    chdFaJson.Put(FS_DISABLED, rowentered);
                    // For non-text children in a bill view, the auto-list and first-row flags are
                    // read from bill parameters and added only when set.
                    if (!(chdFldAp.Field is TextField) && view is IBillView)
                    {
                        var billView = view as IBillView;
                        var forbidenAutoF7List = ParameterUtils.GetForbidAutoList(billView);
                        var navigateToFirstRow = ParameterUtils.GetNavigateToFirstRow(billView);

                        if (forbidenAutoF7List)
                        {
                            chdFaJson.Put("AllowAutoList", !forbidenAutoF7List);
                        }

                        if (navigateToFirstRow)
                        {
                            chdFaJson.Put("IsLocatedFirstRow", navigateToFirstRow);
                        }
                    }
                    fieldstates.Add(chdFaJson);

                    // A second entry for the same child key carries the row-level disabled list,
                    // and it is built only when the window contains rows.
                    if (startIndex < endIndex)
                    {
                        //单据体行可用性
                        JSONObject chdFaRowState = new JSONObject();
                        chdFaRowState.Put("key", fieldKey);
                        chdFaRowState.Put(FS_VISIBLE, visible);
                        JSONArray disArray = GetFlexDisabledRowArray(view, rows,
                            startIndex, endIndex,
                            fldAp,
                            fieldKey, entryApp
                            );
                        // The disabled rows are wrapped in an object that maps the key true to the
                        // list of row indexes.
                        chdFaRowState.Put(FS_DISABLED, new JSONObject { { "true", disArray } });
                        fieldstates.Add(chdFaRowState);
                    }
                }
            }
            else
            {
                //把所有几个字段全部设置为不可见
                foreach (var chdFldAp in fa.RelateFlexLayoutInfo.GetFieldAppearances())
                {
                    // When the parent is not visible, each child is sent as invisible with row set
                    // to -1 and with no disabled state.
                    string fieldKey = String.Format("$${0}__{1}", fa.Key.ToUpperInvariant(), chdFldAp.Key.ToUpperInvariant());
                    bool visible = view.StyleManager.GetFlexVisible(fieldKey);

                    JSONObject chdFaJson = new JSONObject();
                    chdFaJson.Put("key", fieldKey);
                    chdFaJson.Put(FS_VISIBLE, false);
                    chdFaJson.Put("row", -1);
                    fieldstates.Add(chdFaJson);
                }
            }
        }

        private static JSONArray GetFlexDisabledRowArray(IDynamicFormView view, DynamicObjectCollection rows,
                   int startIndex, int endIndex, FieldAppearance fldAp, String key, EntryEntityAppearance entryApp = null)
        {
            JSONArray disArray = null;
            // For large paged entries (end index above 500 with designer paging on), the loop
            // follows the page recorded in the entry state of the field's entity, bounded by
            // endIndex and kept non-negative. Example: page index 1, page size 200 and endIndex
            // 600 test rows 200 to 399.
            if (endIndex > C_DefaultMinPageRows && entryApp != null && entryApp.IsSplitPage && entryApp.PageRows > 0)
            {
                IEntryState es = view.GetEntryState(fldAp.EntityKey);
                if (es != null)
                {
                    disArray = new JSONArray();
                    for (int row = es.CurrentPageIndex * es.PageRows; row < (es.CurrentPageIndex + 1) * es.PageRows && row < endIndex && row > -1; row++)
                    {
                        DynamicObject rowData = rows[row];
                        bool cellDisabled = !view.StyleManager.GetFlexEnabled(key, rowData);
                        if (cellDisabled)
                        {
                            disArray.Add(row);
                        }
                    }
                }
            }
            if (disArray == null)
            {
                // When the paged branch did not run, or found no entry state, every row from
                // startIndex to endIndex minus one is tested.
                disArray = new JSONArray();
                for (int row = startIndex; row < endIndex; row++)
                {
                    DynamicObject rowData = rows[row];
                    // A row is listed when the style manager reports the child key as not enabled
                    // for that row's data.
                    bool cellDisabled = !view.StyleManager.GetFlexEnabled(key, rowData);
                    if (cellDisabled)
                    {
                        disArray.Add(row);
                    }
                }
            }
            return disArray;
        }

        private bool NeedUpdateCSymbolAndScale(DecimalFieldAppearance decimalField)
        {
            Entity srcEntity = decimalField.Field.Entity;
            if (srcEntity == null)
            {
                return false;
            }
            if (decimalField.Field.ControlField == null)
            {
                return false;
            }
            Entity currentEntity = decimalField.Field.ControlField.Entity;
            return !srcEntity.Equals(currentEntity) || (IsHeadEntity(srcEntity) && IsHeadEntity(currentEntity));
        }

        private static bool IsHeadEntity(Entity fieldEntity)
        {
            return fieldEntity is SubHeadEntity || fieldEntity is HeadEntity;
        }

        #region 容器校验

        /// <summary>
        /// 对实体检查其容器面板是否可以设置为自适应
        /// </summary>
        /// <param name="metadata">业务对象元数据对象</param>
        /// <param name="containerKey">控件所在容器的标识</param>
        /// <returns>容器面板检查结果</returns>
        private PropertyCheckResultRow CheckEntityContainerPanel(AbstractBusinessMetadata metadata, string containerKey, int depth = 1)
        {
            //如果当前单据体没有设置停靠，那么不校验
            if (this.Dock==(int)System.Windows.Forms.DockStyle.None)
            {
                // An undocked entry is not checked at all, whatever its containers' scrollbars
                // are.
                return null;
            }

            // The container is looked up by key, case-insensitively, among control appearances in
            // the first layout only. An unknown key ends the walk with no error.
            List<Appearance> appList = ((FormMetadata)metadata).LayoutInfos[0].Appearances.Where(t => t is ControlAppearance && StringUtils.EqualsIgnoreCase(t.Key, containerKey)).ToList();


            if (appList == null || appList.Count <= 0)
            {
                return null;
            }
            var ctlAp = appList[0] as ControlAppearance;

            // A docked entry inside a docked container forbids a vertical scrollbar on that
            // container. Vertical or Both yields an error for the nearest such container, and the
            // walk stops there.
            if (this.Dock!=(int)System.Windows.Forms.DockStyle.None && ctlAp.Dock!=(int)System.Windows.Forms.DockStyle.None)
            {
                if (ctlAp.Vscroll == (int)System.Windows.Forms.ScrollBars.Vertical || ctlAp.Vscroll == (int)System.Windows.Forms.ScrollBars.Both)
                {
                    var message = string.Format(ResManager.LoadKDString("由于{0}表体的容器控件{1}设置了停靠，所以其纵向滚动条只允许设置为禁用！", "002024030028603", SubSystemType.WEB),
                                                  this.Key, containerKey);
                    var result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, message);
                    
                    return result;
                }
            }

            // A container with no parent ends the walk without error.
            if (string.IsNullOrWhiteSpace(ctlAp.Container))
            {
                return null;
            }

            // Each step climbs one container level. The depth counter is passed by reference and
            // checked against a limit of 100 before the call recurses to the parent container.
            RecursionLimitUtils.Run(ref depth, 100, $"{nameof(EntryEntityAppearance)}.{nameof(CheckEntityContainerPanel)}");
            return this.CheckEntityContainerPanel(metadata, ctlAp.Container, depth);
        }
        #endregion

        #endregion
    }
}
