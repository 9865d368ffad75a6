/*
 * Holds the currency-format settings and the core runtime pieces of data-grid printing: the grid
 * row base class, the cell value kinds, the set of computed expressions and the execution
 * contexts. GridExecuteContext is built from a PWDataGrid. It derives the group levels from the
 * rows before the first detail row, then sizes a StatSet, a ComputedSet and a
 * GroupPageNumberManager from that level count. The ComputedSet collects each compute cell's
 * expression and feeds data to it through computing. It gives each output widget a locked clone
 * through mark and writes the settled value back through fill for a given level. Rows reach this
 * shared state through the GridExecuteContext stored in their widget context under
 * PKey_GridContext, and ResetState rewinds it for another pass.
 */
using System;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    /// <summary>
    /// Currency-formatting options kept as plain stored values; each member only reads or writes
    /// its backing field, nothing here validates or combines them, so whoever formats the output
    /// decides how the flags interact.
    /// </summary>
    public class CurrencyFormat
    {
        private bool _isLowerNumber;
        private bool _isStartSymbol;
        private bool _isEndSymbol;
        private string _currencyCodeDs;
        private string _currencyCodeField;
        /// <summary>
        /// The datasource name, field name and fixed code are stored independently; this class does
        /// not choose between a fixed code and one read from a datasource field.
        /// </summary>
        private string _currencyCode;
        private ReportOne.Common.Utils.Language _language;
        private bool _isIgnoreDecimal;
        private string _decimalFormat;
        private bool _isCurrencySplit;
        /// <summary>
        /// Starts at 0 like every unset int field here, and the setter accepts any value without a
        /// range check.
        /// </summary>
        private int _currencySplitCount;
        private bool _isGroupSep;

        public void setLowerNumber(bool isLowerNumber)
        {
            _isLowerNumber = isLowerNumber;
        }

        public bool isLowerNumber()
        {
            return _isLowerNumber;
        }

        public void setLanguage(ReportOne.Common.Utils.Language language)
        {
            _language = language;
        }

        public ReportOne.Common.Utils.Language getLanguage()
        {
            return _language;
        }

        public bool IsStartSymbol
        {
            get { return _isStartSymbol; }
            set { _isStartSymbol = value; }
        }

        public bool IsEndSymbol
        {
            get { return _isEndSymbol; }
            set { _isEndSymbol = value; }
        }

        public void setCurrencyCodeDatasource(string ds)
        {
            _currencyCodeDs = ds;
        }

        public string getCurrencyCodeDatasource()
        {
            return _currencyCodeDs;
        }

        public void setCurrencyCodeField(string field)
        {
            _currencyCodeField = field;
        }

        public string getCurrencyCodeField()
        {
            return _currencyCodeField;
        }

        public void setCurrencyCode(string code)
        {
            _currencyCode = code;
        }

        public string getCurrencyCode()
        {
            return _currencyCode;
        }

        public bool IsIgnoreDecimal
        {
            get { return _isIgnoreDecimal; }
            set { _isIgnoreDecimal = value; }
        }

        /// <summary>
        /// The only auto-property here with an explicit initializer; false is also the implicit
        /// default of the other bool options, so all flags start off.
        /// </summary>
        public bool IsIgnoreDZ
        {
            get;
            set;
        } = false;

        public string DecimalFormat
        {
            get { return _decimalFormat; }
            set { _decimalFormat = value; }
        }

        public bool IsCurrencySplit
        {
            get { return _isCurrencySplit; }
            set { _isCurrencySplit = value; }
        }

        public int CurrencySplitCount
        {
            get { return _currencySplitCount; }
            set { _currencySplitCount = value; }
        }

        public bool IsGroupSep
        {
            get { return _isGroupSep; }
            set { _isGroupSep = value; }
        }
    }
}

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid
{
    /// <summary>
    /// Base for the template rows of a data grid. getRowType is abstract, and ROW_GROUP and
    /// ROW_DETAIL are the two values declared for it here.
    /// </summary>
    public abstract class AbstractPWDataGridRow : AbstractPrintWidget, IAdjustHeightSupport
    {
        /// <summary>
        /// Key under which the widget context's extension map holds the GridExecuteContext;
        /// getRowNumber, getGroupNumber and getGroupNumberRowNum cast whatever is stored there, so
        /// the grid must put its context under this key before any of them runs.
        /// </summary>
        public const string PKey_GridContext = "gridContext";

        public const int ROW_GROUP = 1;
        public const int ROW_DETAIL = 2;

        /// <summary>
        /// Cells keyed by their int index. Appending at Count keeps the keys contiguous from 0 to
        /// Count-1, and getCell relies on that by checking only the range before the lookup.
        /// </summary>
        private System.Collections.Hashtable _cells;
        private int _height;
        private int _groupLevel;
        /// <summary>
        /// -1 marks a row that is not yet tied to a design row index.
        /// </summary>
        private int _fromDesignIdx = -1;
        private bool _isBackwardForward;
        /// <summary>
        /// A row counts as blank until a caller clears the flag.
        /// </summary>
        private bool _isBlankRow = true;

        private bool _isAdjustHeight;
        private int _maxHeightToAdjust;

        private bool _isRemainContent;
        private bool _isOutputOnce;

        bool isPictureNotAdjustHeight = false;

        public abstract int getRowType();

        public System.Collections.Hashtable RowCells
        {
            get { return _cells; }
        }

        public bool IsBlankRow
        {
            get { return _isBlankRow; }
            set { _isBlankRow = value; }
        }

        /// <summary>
        /// Marks a hidden row that PWCustomDataGrid must not reset when it drops an illogical group
        /// end. Nothing in this program sets it, so such rows are reset as in PWDataGrid.
        /// </summary>
        public bool IsActivated { get; set; }

        public AbstractPWDataGridRow() : this(0)
        {
        }

        /// <summary>
        /// Pre-creates size empty cells, so a row built with size 3 holds cells under keys 0, 1 and
        /// 2; the public constructor passes 0 and starts with no cells.
        /// </summary>
        internal AbstractPWDataGridRow(int size)
        {
            _cells = new System.Collections.Hashtable(size);
            for (int i = 0; i < size; i++)
            {
                addCell();
            }
        }

        internal PWDataGridCell addCell()
        {
            PWDataGridCell cell = new PWDataGridCell();
            return addCell(_cells.Count, cell);
        }

        internal PWDataGridCell insertCell(int cellIndex)
        {
            PWDataGridCell cell = new PWDataGridCell();
            return addCell(cellIndex, cell);
        }

        internal void addCell(PWDataGridCell cell)
        {
            addCell(_cells.Count, cell);
        }

        /// <summary>
        /// Returns null instead of throwing when the index is outside 0..Count; with 2 cells, index
        /// 2 appends a third, while index 3 or -1 is refused.
        /// </summary>
        private PWDataGridCell addCell(int cellIndex, PWDataGridCell cell)
        {
            if (cellIndex < 0 || cellIndex > _cells.Count)
            {
                return null;
            }

            _cells.Add(cellIndex, cell);
            return cell;
        }

        /// <summary>
        /// Indices outside 0..Count-1 yield null, so callers must check for null before using the
        /// cell.
        /// </summary>
        public virtual PWDataGridCell getCell(int cellIndex)
        {
            if (cellIndex < 0 || cellIndex >= _cells.Count)
            {
                return null;
            }
            return (PWDataGridCell)_cells[cellIndex];
        }

        public virtual int getCellCount()
        {
            return _cells.Count;
        }

        public virtual void setHeight(int h)
        {
            _height = h;
        }

        public virtual int getHeight()
        {
            return _height;
        }

        public virtual void setGroupLevel(int level)
        {
            _groupLevel = level;
        }

        public virtual int getGroupLevel()
        {
            return _groupLevel;
        }

        /// <summary>
        /// Adds the row layout settings (height, group level, adjust-height, backward-forward and
        /// the picture flag) to what base.Copy produces; the max adjust height, the remain and
        /// output-once flags and the design index are not set by this override.
        /// </summary>
        public override IPrintWidget Copy()
        {
            AbstractPWDataGridRow a = (AbstractPWDataGridRow)base.Copy();
            a.setHeight(getHeight());
            a.setGroupLevel(getGroupLevel());
            a.setAdjustHeight(isAdjustHeight());
            a.setBackwardForward(isBackwardForward());
            a.SetPictureNotAdjustHeight(GetPicturNotAdjustHeight());
            return a;
        }

        /// <summary>
        /// Same steps as Copy, but the base builds an instance of targetType; the cast requires
        /// targetType to derive from this class.
        /// </summary>
        internal override IPrintWidget Copy(Type targetType)
        {
            AbstractPWDataGridRow a = (AbstractPWDataGridRow)base.Copy(targetType);
            a.setHeight(getHeight());
            a.setGroupLevel(getGroupLevel());
            a.setAdjustHeight(isAdjustHeight());
            a.setBackwardForward(isBackwardForward());
            a.SetPictureNotAdjustHeight(GetPicturNotAdjustHeight());
            return a;
        }

        /// <summary>
        /// Rows are not executed on their own: Execute always throws, with a localized message
        /// saying the method is not supported.
        /// </summary>
        public override IPrintWidget Execute(IWidgetExecuteHelper helper)
        {
            throw new Exception(ResManager.LoadKDString("不支持的方法", "002024030007198", SubSystemType.BOS));
        }

        /// <summary>
        /// Adds no row-specific work to the execution step.
        /// </summary>
        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
        }

        public virtual void setFromDesignIdx(int designIdx)
        {
            _fromDesignIdx = designIdx;
        }

        public virtual int getFromDesignIdx()
        {
            return _fromDesignIdx;
        }

        /// <summary>
        /// Also pushes the flag into the widget's execute context, so GetContext must return a
        /// context when this is called.
        /// </summary>
        public virtual void setRemainContent(bool isRemain)
        {
            _isRemainContent = isRemain;
            GetContext().SetRemain(isRemain);
        }

        public virtual bool isRemainContent()
        {
            return _isRemainContent;
        }

        public virtual void setAdjustHeight(bool isAdjustHeight)
        {
            _isAdjustHeight = isAdjustHeight;
        }

        public virtual bool isAdjustHeight()
        {
            return _isAdjustHeight;
        }

        public virtual void setMaxHeightToAdjust(int maxHeight)
        {
            _maxHeightToAdjust = maxHeight;
        }

        public virtual int getMaxHeightToAdjust()
        {
            return _maxHeightToAdjust;
        }

        public virtual void setBackwardForward(bool flag)
        {
            _isBackwardForward = flag;
        }

        public virtual bool isBackwardForward()
        {
            return _isBackwardForward;
        }

        public virtual void setOutputOnce(bool isOnce)
        {
            _isOutputOnce = isOnce;
        }

        public virtual bool isOutputOnce()
        {
            return _isOutputOnce;
        }

        /// <summary>
        /// All three counters come from the grid's StatSet through the context stored under
        /// PKey_GridContext; getRowNumber takes an explicit level, while the two group variants use
        /// this row's own group level.
        /// </summary>
        public virtual int getRowNumber(int level)
        {
            Context.GridExecuteContext ctx = (Context.GridExecuteContext)GetContext().getExt(PKey_GridContext);
            return ctx.getStatSet().getRowNumber(level);
        }

        public virtual int getGroupNumber()
        {
            Context.GridExecuteContext ctx = (Context.GridExecuteContext)GetContext().getExt(PKey_GridContext);
            return ctx.getStatSet().getGroupNumber(getGroupLevel());
        }

        public virtual int getGroupNumberRowNum()
        {
            Context.GridExecuteContext ctx = (Context.GridExecuteContext)GetContext().getExt(PKey_GridContext);
            return ctx.getStatSet().GetGroupNumberRowNum(getGroupLevel());
        }

        public virtual bool IsFixedOutputRow
        {
            get;
            set;
        }

        public virtual int FixedOutputRowCount
        {
            get;
            set;
        }

        public void SetPictureNotAdjustHeight( bool result)
        {
            this.isPictureNotAdjustHeight = result;
        }

        public bool GetPicturNotAdjustHeight()
        {
            return isPictureNotAdjustHeight;
        }

        internal bool IsPaginationByMergeBlock
        {
            get; set;
        } = false;
    }
}

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue
{
    /// <summary>
    /// Cell value of type 4 that wraps a grid-compute expression; ComputedSet registers that
    /// expression by cell ID whenever a cell reports type 4.
    /// </summary>
    public class CellValueCompute : ACellValue
    {
        private Common.GridCompute.AbstractExpr _expr;

        public CellValueCompute(Common.GridCompute.AbstractExpr expr) : base(4)
        {
            _expr = expr;
        }

        public Common.GridCompute.AbstractExpr getExpr()
        {
            return _expr;
        }

        public bool isExistGroupStat(int targetLevel)
        {
            return isExistGroupStat(getExpr(), targetLevel);
        }

        private static bool isExistGroupStat(Common.GridCompute.AbstractExpr expr, int targetLevel)
        {
            return false;
        }
    }

    /// <summary>
    /// Cell value of type 2 that names a data field.
    /// </summary>
    public class CellValueField : ACellValue
    {
        private string _field;

        public CellValueField() : base(2)
        {
        }

        public CellValueField(string field) : this()
        {
            setField(field);
        }

        public void setField(string f)
        {
            _field = f;
        }

        public string getField()
        {
            return _field;
        }
    }

    /// <summary>
    /// Statistic cell value of type 3. The stat type word packs an operation flag (0x10 to 0x100)
    /// and range flags (0x01 to 0x04) as separate bits, so they are combined with OR.
    /// </summary>
    public class CellValueStat : ACellValue
    {
        public const int TYPE_SUM = 0x10;
        public const int TYPE_AVG = 0x20;
        public const int TYPE_MAX = 0x40;
        public const int TYPE_MIN = 0x80;
        public const int TYPE_COUNT = 0x100;

        public const int RANGE_GROUP = 0x01;
        public const int RANGE_AREA = 0x02;
        public const int RANGE_ADD = 0x04;

        /// <summary>
        /// Defaults to 0x10 | 0x01 = 0x11, a sum over the group range.
        /// </summary>
        private int _statType = TYPE_SUM | RANGE_GROUP;
        private string _field;

        public string StatFilter
        {
            get;
            set;
        }

        public bool IsStatOnceField
        {
            get;
            set;
        } = false;

        public CellValueStat() : base(3)
        {
        }

        public CellValueStat(string statField) : this()
        {
            setStatField(statField);
        }

        public void setStatType(int statType)
        {
            _statType = statType;
        }

        public int getStatType()
        {
            return _statType;
        }

        /// <summary>
        /// True only when every bit of cont is set: with type 0x11, isContain(0x10) is true, but
        /// isContain(0x12) computes 0x11 &amp; 0x12 = 0x10, which differs from 0x12, so it is
        /// false.
        /// </summary>
        public bool isContain(int cont)
        {
            return (getStatType() & cont) == cont;
        }

        public void setStatField(string field)
        {
            _field = field;
        }

        public string getStatField()
        {
            return _field;
        }

        /// <summary>
        /// Two stats are equal when the type, the field and the filter all match; the strings are
        /// compared by value, and any object that is not a CellValueStat is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CellValueStat)
            {
                CellValueStat otherStat = (CellValueStat)obj;
                return getStatType() == otherStat.getStatType()
                        && getStatField() == otherStat.getStatField()
                        && StatFilter == otherStat.StatFilter;
            }
            return false;
        }

        /// <summary>
        /// Folds the type and the field hash with multiplier 21 from seed 7; type 0x11 gives 21*7 +
        /// 17 = 164 before the field step. The filter hash is XOR-ed in only when the filter has
        /// non-whitespace text. Equal stats share the same filter, so they take the same branch and
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 7;
            hash = 21 * hash + getStatType();
            hash = 21 * hash + getStatField().GetHashCode();
            if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(StatFilter))
            {
                hash = hash ^ StatFilter.GetHashCode();
            }
            return hash;
        }
    }

    /// <summary>
    /// Cell value of type 1 holding literal text.
    /// </summary>
    public class CellValueText : ACellValue
    {
        private string _value;

        public CellValueText() : base(1)
        {
        }

        public CellValueText(string value) : this()
        {
            setValue(value);
        }

        public void setValue(string value)
        {
            _value = value;
        }

        public string getValue()
        {
            return _value;
        }
    }
}

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Compute
{
    /// <summary>
    /// Maps keys to grid-compute expressions in two roles. String keys hold the template expression
    /// of each compute cell, registered by cell ID at construction. Every other key is an output
    /// text widget, which mark maps to a runtime clone until fill settles its value.
    /// </summary>
    public class ComputedSet
    {
        /// <summary>
        /// Datasource field checked by computing; when its value reads "true" in any letter case,
        /// no expression is fed for that call.
        /// </summary>
        private const String FIELD_NonStat = "r1-print.non-statistic";

        private System.Collections.Hashtable _exprs = new System.Collections.Hashtable();

        public ComputedSet(PWDataGrid grid, int levels)
        {
            initStatsRuntimeValue(grid, levels);
        }

        /// <summary>
        /// Clears the statistics of every template from level 0 and drops all pending widget
        /// clones. The removals are collected first and applied after the loop, because a Hashtable
        /// cannot be changed while its keys are being enumerated.
        /// </summary>
        public void reset()
        {
            System.Collections.ArrayList toRemove = new System.Collections.ArrayList();
            foreach (object key in _exprs.Keys)
            {
                if (key is String)
                {
                    Common.GridCompute.AbstractExpr clone = (Common.GridCompute.AbstractExpr)_exprs[key];
                    clone.clearStat(0);
                }
                else
                {
                    toRemove.Add(key);
                }
            }
            foreach (object key in toRemove)
            {
                _exprs.Remove(key);
            }
        }

        /// <summary>
        /// Walks every cell of every row and registers each cell whose value reports type 4 (a
        /// CellValueCompute). Cells with no value are skipped, and Hashtable.Add throws if two
        /// compute cells share an ID.
        /// </summary>
        private void initStatsRuntimeValue(PWDataGrid grid, int levelCount)
        {
            int max = grid.getRowsCount();
            for (int i = 0; i < max; i++)
            {
                AbstractPWDataGridRow row = grid.getRow(i);
                int cellMax = row.getCellCount();
                for (int j = 0; j < cellMax; j++)
                {
                    PWDataGridCell cell = row.getCell(j);
                    CellValue.ACellValue cellValue = cell.getCellValue();
                    if (cellValue == null)
                    {
                        continue;
                    }
                    else
                    {
                        switch (cellValue.getCellType())
                        {
                            case 4:
                                {
                                    _exprs.Add(cell.ID, ((CellValue.CellValueCompute)cellValue).getExpr());
                                    break;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Feeds the current data of ds to every registered expression, templates and pending
        /// clones alike. Any failure is rethrown as a localized grid-computation error, with the
        /// original exception as the inner cause.
        /// </summary>
        public void computing(IWidgetExecuteHelper helper, string ds)
        {
            object nonStat = helper.DataHelper.GetFieldValue(ds, FIELD_NonStat);
            if (nonStat != null && string.Compare("true", nonStat.ToString(), true) == 0)
            {
                return;
            }

            foreach (Common.GridCompute.AbstractExpr expr in _exprs.Values)
            {
                try
                {
                    expr.computing(helper, ds);
                }
                catch (Exception e)
                {
                    throw new Exception(ResManager.LoadKDString("表格运算过程发生异常。", "002024030007201", SubSystemType.BOS), e);
                }
            }
        }

        /// <summary>
        /// Finds the template by the widget's ID, so the widget must carry the same ID as its
        /// compute cell. The clone is keyed by the widget object itself, and the page's unsure
        /// count rises by one until fill settles the value.
        /// </summary>
        public void mark(AbstractPrintWidgetText outputWidget)
        {
            Common.GridCompute.AbstractExpr added = (Common.GridCompute.AbstractExpr)_exprs[outputWidget.ID];
            //使用计算公式的副本作为锁定值，报表输出组件可能会在运行过程中修改计算公式的属性，需要使用副本来锁定值。
            Common.GridCompute.AbstractExpr clone = added.runtimeClone();
            _exprs.Add(outputWidget, clone);
            outputWidget.GetOwnerOutputPage().UnsureIncrease();
        }

        /// <summary>
        /// Templates clear their statistics from the given level, and each pending clone confirms
        /// its return value at that level. A clone that is no longer unsure has its value written
        /// to the widget and formatted, and its page's unsure count drops by one. It is removed
        /// after the loop; clones that are still unsure stay for a later fill.
        /// </summary>
        public void fill(int level)
        {
            System.Collections.ArrayList filled = new System.Collections.ArrayList();
            foreach (object box in _exprs.Keys)
            {
                Common.GridCompute.AbstractExpr clone = (Common.GridCompute.AbstractExpr)_exprs[box];
                if (box is String)
                {
                    clone.clearStat(level);
                }
                else
                {
                    try
                    {
                        clone.confirmReturnValue(level);
                    }
                    catch (Exception e)
                    {
                        throw new Exception(ResManager.LoadKDString("表格运算过程发生异常。", "002024030007201", SubSystemType.BOS), e);
                    }

                    if (!clone.isReturnValueUnsure())
                    {
                        AbstractPrintWidgetText text = (AbstractPrintWidgetText)box;
                        text.setOutputValue(clone.getReturnValue());
                        text.formatOutput();
                        text.GetOwnerOutputPage().UnsureReduce();
                        filled.Add(box);
                    }
                }
            }
            foreach (object box in filled)
            {
                _exprs.Remove(box);
            }
        }
    }
}

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context
{
    /// <summary>
    /// Per-cell execution state. It holds references to the grid's StatSet, ComputedSet,
    /// backward/forward cache and group page numbering, plus row facts such as level, row type and
    /// blank row that a cell reads while it renders.
    /// </summary>
    public class CellExecuteContext : ExecuteContext, IBlankRowContext
    {
        /// <summary>
        /// Values for setRowType; the row type field starts at ROW_NORMAL, and backward and forward
        /// sit at -1 and 1 on either side of it.
        /// </summary>
        public const int ROW_NORMAL = 0;
        public const int ROW_BACKWARD = -1;
        public const int ROW_FORWARD = 1;
        // The names PWDataGridCell compares with: a row printed before the detail rows (the
        // header side, set -1) and a detail (data) row, which keeps the default 0.
        public const int ROW_TYPE_HEADER = ROW_BACKWARD;
        public const int ROW_TYPE_DATA = ROW_NORMAL;

        private Stat.StatSet _stats;
        private Compute.ComputedSet _computeds;

        /// <summary>
        /// Only the reference handed to setBackwardForwardCache is stored; entries are shared with
        /// whoever supplied the map.
        /// </summary>
        private System.Collections.Hashtable _backwardForwardStats;

        private int _level;
        private int _rowType = ROW_NORMAL;
        private bool _isBlankRow;

        private GroupPageNumberManager _groupPageNumberManager;
        private int _levelOfGroupEnd;
        private bool _isOutputedWhenAdjustHeight = false;

        bool isWholeRowFormFeedWhilePagination = false;

        public void setStatSet(Stat.StatSet statSet)
        {
            _stats = statSet;
        }

        public Stat.StatSet getStatSet()
        {
            return _stats;
        }

        public void setComputedSet(Compute.ComputedSet computeds)
        {
            _computeds = computeds;
        }

        public Compute.ComputedSet getComputedSet()
        {
            return _computeds;
        }

        public void setLevel(int level)
        {
            _level = level;
        }

        public int getLevel()
        {
            return _level;
        }

        public void setBlankRow(bool isBlankRow)
        {
            _isBlankRow = isBlankRow;
        }

        public bool isBlankRow()
        {
            return _isBlankRow;
        }

        public void setBackwardForwardCache(System.Collections.Hashtable map)
        {
            _backwardForwardStats = map;
        }

        public System.Collections.Hashtable getBackwardForwardCache()
        {
            return _backwardForwardStats;
        }

        public void setRowType(int type)
        {
            _rowType = type;
        }

        public int getRowType()
        {
            return _rowType;
        }

        public void setGroupPageNumberManager(GroupPageNumberManager gpnm)
        {
            _groupPageNumberManager = gpnm;
        }

        public GroupPageNumberManager getGroupPageNumberManager()
        {
            return _groupPageNumberManager;
        }

        public void setOutputedWhenAdjustHeight(bool b)
        {
            _isOutputedWhenAdjustHeight = b;
        }

        public bool isOutputedWhenAdjustHeight()
        {
            return _isOutputedWhenAdjustHeight;
        }

        public int getLevelOfGroupEnd()
        {
            return _levelOfGroupEnd;
        }

        public void setLevelOfGroupEnd(int l)
        {
            _levelOfGroupEnd = l;
        }

        public bool GetWholeRowFormFeedWhilePagination()
        {
            return this.isWholeRowFormFeedWhilePagination;
        }

        public void SetWholeRowFormFeedWhilePagination(bool result)
        {
            this.isWholeRowFormFeedWhilePagination = result;
        }

        internal bool NeedRollBackWhileOutputtingRowNumber { get; set; } = false;

        internal bool IncreaseGroupRowNumber { get; set; } = false;
    }

    /// <summary>
    /// State for one run of a grid: group runtime values, statistics, computed expressions, group
    /// page numbers, and the flags that steer pagination, ending, dying and restarting.
    /// </summary>
    public class GridExecuteContext : ExecuteContext, IPaginationContext, IDatasourceContext
    {
        private bool _isEnd;

        private GroupRuntimeValue _groupRuntimeValue;
        private int _levelOfGroupEnd;

        private Stat.StatSet _stats;
        private Compute.ComputedSet _computeds;

        /// <summary>
        /// Created empty with the context; ResetState leaves its entries in place.
        /// </summary>
        private System.Collections.Hashtable _backwardForwardStats = new System.Collections.Hashtable();

        private bool _isNotEnoughOutputTailGroupRow;
        private bool _isDead;
        private GroupPageNumberManager _groupPageNumberManager;

        /// <summary>
        /// Set by christmas() and cleared only by ResetState.
        /// </summary>
        private bool _christmas;

        /// <summary>
        /// -1 means no row has been recorded yet; setRowCursorMemo compares against it to detect a
        /// repeated pagination request.
        /// </summary>
        private int _rowCursorMemo = -1;

        private PWDataGrid _grid;

        private bool _requestRelive;
        private bool _requestSecondBirth;

        private bool detailEnd = false;

        public bool IsPaginationByNormalRow
        {
            get;
            set;
        }

        /// <summary>
        /// The order matters. The group levels must be built first, because the stat set, the
        /// computed set and the page-number manager are all sized from getLevels(); the manager
        /// gets one slot more than the level count.
        /// </summary>
        public GridExecuteContext(PWDataGrid dataGrid)
        {
            _grid = dataGrid;

            initState();

            initGroupRuntimeValue(dataGrid);
            int levelCount = getGroupRuntimeValue().getLevels();
            _stats = new Stat.StatSet(dataGrid, levelCount);
            _computeds = new Compute.ComputedSet(dataGrid, levelCount);

            _groupPageNumberManager = new GroupPageNumberManager(levelCount + 1);
        }

        /// <summary>
        /// _levelOfGroupEnd starts at int.MinValue, below any real level, so no group counts as
        /// ended.
        /// </summary>
        private void initState()
        {
            _isEnd = false;
            _levelOfGroupEnd = int.MinValue;
            _isNotEnoughOutputTailGroupRow = false;
        }

        /// <summary>
        /// With toCheck true, a second request on the same row throws instead of letting pagination
        /// loop forever. If the memo is 7, setRowCursorMemo(7, true) throws, while (8, true) and
        /// (7, false) just store the new index.
        /// </summary>
        public void setRowCursorMemo(int rowIndex, bool toCheck)
        {
            if (toCheck && _rowCursorMemo != -1)
            {
                if (_rowCursorMemo == rowIndex)
                {
                    System.Text.StringBuilder buf = new System.Text.StringBuilder();
                    buf.Append(ResManager.LoadKDString("不可能总是这一行要求分页，会死循环的！", "002024030007213", SubSystemType.BOS));
                    buf.Append(ResManager.LoadKDString("这可能是模板设计不合理造成的，也可能是R1-Print引擎的错。", "002024030007216", SubSystemType.BOS));
                    buf.Append(ResManager.LoadKDString(" 行：", "002024030007219", SubSystemType.BOS));
                    buf.Append(rowIndex);
                    throw new Exception(buf.ToString());
                }
            }

            _rowCursorMemo = rowIndex;
        }

        public int getRowCursorMemo()
        {
            return _rowCursorMemo;
        }

        public void setNotEnoughOutputTailGroupRow(bool flag)
        {
            _isNotEnoughOutputTailGroupRow = flag;
        }

        public bool isNotEnoughOutputTailGroupRow()
        {
            return _isNotEnoughOutputTailGroupRow;
        }

        public void setOutputEnd(bool isEnd)
        {
            _isEnd = isEnd;
        }

        public bool isOutputEnd()
        {
            return _isEnd;
        }

        /// <summary>
        /// Level 0 is reserved for the whole grid and uses a null field. Each row before the first
        /// PWDetailRow is cast to PWGroupRow, so only group rows may come before it, and a repeated
        /// group field reuses its level. For example, rows grouped by A, A and B, followed by a
        /// detail row, give the fields [null, A, B] and three slots.
        /// </summary>
        private void initGroupRuntimeValue(PWDataGrid grid)
        {
            System.Collections.ArrayList groupFields = new System.Collections.ArrayList();
            groupFields.Add(null);

            int i = 0, max = grid.getRowsCount();
            for (; i < max; i++)
            {
                AbstractPWDataGridRow row = grid.getRow(i);
                if (row is PWDetailRow)
                {
                    break;
                }

                string f4Group = ((PWGroupRow)row).getGroupDesc().getGroupField();
                if (!groupFields.Contains(f4Group))
                {
                    groupFields.Add(f4Group);
                }
            }

            int groupFieldsCount = groupFields.Count;
            _groupRuntimeValue = new GroupRuntimeValue(groupFieldsCount);
            // Slot 0 is skipped here and set explicitly after the loop.
            i = 1;
            for (; i < groupFieldsCount; i++)
            {
                _groupRuntimeValue.setGroupField(i, (string)groupFields[i]);
            }
            //字段 null 代表整个表格，也是最大的一组。
            _groupRuntimeValue.setGroupField(0, null);
        }

        public GroupRuntimeValue getGroupRuntimeValue()
        {
            return _groupRuntimeValue;
        }

        public int getLevelOfGroupEnd()
        {
            return _levelOfGroupEnd;
        }

        public void setLevelOfGroupEnd(int l)
        {
            _levelOfGroupEnd = l;
        }

        public Stat.StatSet getStatSet()
        {
            return _stats;
        }

        public Compute.ComputedSet getComputedSet()
        {
            return _computeds;
        }

        public System.Collections.Hashtable getBackwardForwardCache()
        {
            return _backwardForwardStats;
        }

        public GroupPageNumberManager getGroupPageNumberManager()
        {
            return _groupPageNumberManager;
        }

        public void christmas()
        {
            _christmas = true;
        }

        public bool isChristmas()
        {
            return _christmas;
        }

        /// <summary>
        /// Sets the flag that IsRequestSecondBirth reports; only ResetState clears it.
        /// </summary>
        public void requestSecondBirth()
        {
            _requestSecondBirth = true;
        }

        /// <summary>
        /// Sets the flag that IsRequestRelive reports; Relive leaves it set, and only ResetState
        /// clears it.
        /// </summary>
        public void requestRelive()
        {
            _requestRelive = true;
        }

        internal bool DetailEnd
        {
            get
            {
                return this.detailEnd;
            }

            set
            {
                this.detailEnd = value;
            }
        }

        /// <summary>
        /// Reads the grid's datasource name at each call.
        /// </summary>
        public string SecondSpringDatasource()
        {
            return _grid.getDatasource();
        }

        public bool IsRequestSecondBirth()
        {
            return _requestSecondBirth;
        }

        /// <summary>
        /// Returns the context to its start-of-run state for another pass: initial end and group
        /// flags, cleared group values, statistics and computed sets, cleared request flags, and
        /// every row's output-once flag set back to false. The dead flag, DetailEnd, the cursor
        /// memo and the backward/forward cache are kept.
        /// </summary>
        public void ResetState()
        {
            initState();

            _groupRuntimeValue.clearValues();
            _stats.reset();
            _computeds.reset();

            _christmas = false;
            _requestRelive = false;
            _requestSecondBirth = false;

            int max = _grid.getRowsCount();
            for (int i = 0; i < max; i++)
            {
                _grid.getRow(i).setOutputOnce(false);
            }
        }

        /// <summary>
        /// Clears only the dead and detail-end flags.
        /// </summary>
        public void Relive()
        {
            _isDead = false;
            this.detailEnd = false;
        }

        public void Dead()
        {
            _isDead = true;
        }

        public bool IsDead
        {
            get { return _isDead; }
        }

        public bool IsRequestRelive
        {
            get { return _requestRelive; }
        }

        /// <summary>
        /// Stored in the base extension map; a missing or non-bool value reads as false.
        /// </summary>
        internal bool GetFirstBlankRowOutput()
        {
            object val = base.getExt(PropKey_FirstBlankRowOutput);
            if (val is bool)
                return (bool)val;
            return false;
        }

        internal void SetFirstBlankRowOutput(bool val)
        {
            base.putExt(PropKey_FirstBlankRowOutput, val);
        }

        static readonly string PropKey_FirstBlankRowOutput = "FirstBlankRowOutput";
    }

    /// <summary>
    /// Keeps, for each group level, the page index where the current group started, plus a random
    /// key that changes every time a group starts again at that level.
    /// </summary>
    public class GroupPageNumberManager
    {
        private int[] _pageNumbersOfGroupStart;
        private string[] _dynamicGroupKey;

        private int _currentLevel;
        private string _currentWaitingKey;
        private Random random;

        public GroupPageNumberManager(int levels)
        {
            _pageNumbersOfGroupStart = new int[levels];
            _dynamicGroupKey = new string[levels];
            random = new Random();
        }

        /// <summary>
        /// level must lie within 0..levels-1. A fresh random key means a waiting key made for an
        /// earlier group at this level differs from one made after the restart, unless the random
        /// value happens to repeat.
        /// </summary>
        public void registGroupStart(int level, int pageIndex)
        {
            _pageNumbersOfGroupStart[level] = pageIndex;
            _dynamicGroupKey[level] = random.Next().ToString();
        }

        /// <summary>
        /// Page number within the group, counted from 1: a group registered on page 3 reads 5 - 3 +
        /// 1 = 3 on page 5. Before any registration the start is 0, so page 5 reads 6.
        /// </summary>
        public int getGroupPageNumber(int level, int pageIndex)
        {
            return pageIndex - _pageNumbersOfGroupStart[level] + 1;
        }

        public void setCurrentLevel(int level)
        {
            _currentLevel = level;
        }

        public int getCurrentLevel()
        {
            return _currentLevel;
        }

        public void setCurrentWaitingKey(string key)
        {
            _currentWaitingKey = key;
        }

        public string getCurrentWaitingKey()
        {
            return _currentWaitingKey;
        }

        /// <summary>
        /// Joins the level's current random key, the level and the grid's ID into one string shaped
        /// like key_level:2@gridID, so keys differ across grids, levels and group starts.
        /// </summary>
        public string createWaitingKey(PWDataGrid grid, int level)
        {
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
            buf.Append(_dynamicGroupKey[level]);
            buf.Append("_level:");
            buf.Append(level);
            buf.Append("@");
            buf.Append(grid.ID);
            return buf.ToString();
        }
    }
}
