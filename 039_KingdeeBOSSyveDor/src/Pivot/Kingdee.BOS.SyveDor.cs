/*
 * Holds the in-memory model of a pivot-style report workbook and the parameter objects passed
 * around it. PivotTable keeps column and row collections plus a string-keyed cell dictionary. It
 * keeps each column's DataModel in step with its own model by handling column collection change
 * events. DataProperty builds a composite string key from org, period, item and dimension IDs.
 * SpreadProperty, SheetProperty, SheetOption and SpreadOption describe workbook, sheet and tab
 * settings whose defaults come from field initializers. The business-namespace classes are mostly
 * property bags, many marked Serializable, with a few computed properties that supply fallbacks.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    using Kingdee.BOS.MeldaRo.Enums;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// Exposes its cells to data binding through IListSource, and supports a shallow copy through
    /// ICloneable plus a separate binary round trip of the model.
    /// </summary>
    public class PivotTable : IListSource, ICloneable
    {
        /// <summary>
        /// Column collection whose change events are wired in the constructor, so adding, removing
        /// or replacing a column here updates that column's DataModel.
        /// </summary>
        private PivotColumnCollection _columns;
        /// <summary>
        /// Cells keyed by string. Nothing in this class adds to the dictionary. It is only read by
        /// GetFirstDataCellValue, GetList and ContainsListCollection.
        /// </summary>
        private Dictionary<string, PivotCell> _cells;
        /// <summary>
        /// Model handed to columns, to new columns and to new rows. It is null until the
        /// PivotDataModel setter is called, so columns added before that get a null DataModel.
        /// </summary>
        private PivotDataModel _pivotDataModel;
        private PivotRowCollection _rows;

        public PivotTable()
        {
          
            this._columns = new PivotColumnCollection();
            this._rows = new PivotRowCollection();
            this._cells = new Dictionary<string, PivotCell>();
            // The handler is attached once, here, and covers only Columns. Rows has no change
            // handler, so rows never have their model set or cleared by this class.
            this._columns.CollectionChanged += new NotifyCollectionChangedEventHandler(this.Columns_CollectionChangedHandle);
        }

        /// <summary>
        /// Points each column's DataModel at this table's model while the column is in the
        /// collection and clears it on removal. The model is read when the event fires, so later
        /// changes to PivotDataModel do not reach columns already added. Only Add, Remove and
        /// Replace are handled. Reset and Move fall through and change nothing.
        /// </summary>
        protected void Columns_CollectionChangedHandle(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object addedItem in e.NewItems)
                    {
                        PivotColumn column = addedItem as PivotColumn;
                        // Every item in the event's NewItems gets the model current at this
                        // moment, so a batch add binds all added columns to the same model.
                        column.DataModel = this._pivotDataModel;
                    }
                    return;

                case NotifyCollectionChangedAction.Remove:
                    foreach (object removedItem in e.OldItems)
                    {
                        PivotColumn column2 = removedItem as PivotColumn;
                        // Clearing DataModel on removal stops a removed column from reading this
                        // table's model.
                        column2.DataModel = null;
                    }
                    return;

                case NotifyCollectionChangedAction.Replace:
                    {
                        // Only the first old and first new item are read. Any further items in the
                        // replace event are left unchanged.
                        PivotColumn column3 = e.OldItems[0] as PivotColumn;
                        PivotColumn column4 = e.NewItems[0] as PivotColumn;
                        column3.DataModel = null;
                        column4.DataModel = this._pivotDataModel;
                        return;
                    }
            }
        }

        /// <summary>
        /// Only the upper bound is checked. With three columns, GetPivotColumn(3) returns null
        /// instead of reaching the indexer.
        /// </summary>
        public PivotColumn GetPivotColumn(int xPosition)
        {
            if (xPosition < this.Columns.Count)
            {
                return this.Columns[xPosition];
            }
            return null;
        }

        /// <summary>
        /// Uses the same upper-bound rule as GetPivotColumn, applied to Rows. With two rows,
        /// GetPivotRow(2) returns null.
        /// </summary>
        public PivotRow GetPivotRow(int yPosition)
        {
            if (yPosition < this._rows.Count)
            {
                return this._rows[yPosition];
            }
            return null;
        }

        public PivotData GetCellValue(int xPosition, int yPosition)
        {
            if ((xPosition <= this._columns.Count) && (yPosition <= this._rows.Count))
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns the value of whichever cell the dictionary enumerates first, or null when there
        /// are no cells. Dictionary enumeration order is not part of its contract, so with several
        /// cells the caller should not depend on which one comes back.
        /// </summary>
        public PivotCell GetFirstDataCellValue()
        {
            foreach (KeyValuePair<string, PivotCell> pair in this._cells)
            {
                return pair.Value;
            }
            return null;
        }

        /// <summary>
        /// Creates a column bound to the current model but does not add it to Columns. Adding it
        /// later fires the Add handler, which sets DataModel again to the model current at that
        /// time.
        /// </summary>
        public PivotColumn NewColumn()
        {
            PivotColumn column = new PivotColumn(this._pivotDataModel);
           
            return column;
        }

        /// <summary>
        /// Creates a row bound to the current model without adding it to Rows. Because Rows has no
        /// change handler, the row keeps this model even if PivotDataModel is reassigned later.
        /// </summary>
        public PivotRow NewRow()
        {
            PivotRow row = new PivotRow(this._pivotDataModel);
           
            return row;
        }

        /// <summary>
        /// MemberwiseClone copies field references only. The clone therefore shares the same column
        /// collection, row collection, cell dictionary and model with this table. Changes through
        /// either object show in both, and the shared column collection still raises events into
        /// this original table's handler.
        /// </summary>
        public object Clone()
        {
            return base.MemberwiseClone();
        }

        /// <summary>
        /// Round-trips this table's data model through BinaryFormatter, so every object reachable
        /// from that model must be serializable, or Serialize throws.
        /// </summary>
        public PivotDataModel DeepClone()
        {
            MemoryStream serializationStream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(serializationStream, this._pivotDataModel);
            // Serialize leaves the stream position at the end, so it is rewound to 0 before
            // Deserialize reads the same bytes back.
            serializationStream.Seek(0L, SeekOrigin.Begin);
            // The result is a separate object graph. This table's own model reference is not
            // replaced, and columns and rows still point at the old model.
            return (PivotDataModel) formatter.Deserialize(serializationStream);
        }

        /// <summary>
        /// Builds a new List of key/value pairs each call. Later changes to the cell dictionary do
        /// not appear in a list already handed to a binding target.
        /// </summary>
        public IList GetList()
        {
            return this._cells.ToList<KeyValuePair<string, PivotCell>>();
        }

        public PivotColumnCollection Columns
        {
           
            get
            {
                return this._columns;
            }
        }

        /// <summary>
        /// True only when at least one cell exists, so it changes as the cell dictionary fills or
        /// empties.
        /// </summary>
        public bool ContainsListCollection
        {
           
            get
            {
                return (this._cells.Count > 0);
            }
        }

        /// <summary>
        /// The setter only stores the reference. Existing columns and rows keep their old model.
        /// Only columns added afterwards and objects from NewColumn or NewRow pick up the new
        /// value.
        /// </summary>
        public PivotDataModel PivotDataModel
        {
           
            get
            {
                return this._pivotDataModel;
            }
            set
            {
                this._pivotDataModel = value;
            }
        }

        public PivotRowCollection Rows
        {
           
            get
            {
                return this._rows;
            }
        }
    }
}

namespace Kingdee.BOS.SyveDor.Pivot
{
    using System.ComponentModel;

    /// <summary>
    /// Carries text-cell settings for pivot cells. It adds only the three properties below and a
    /// fixed format string to the base cell type.
    /// </summary>
    public class PivotTextCellType : PivotBaseCellType
    {
        public PivotTextCellType()
        {
        }

        /// <summary>
        /// DefaultValue only tells designers and serializers what the default is. The auto property
        /// itself starts at 0, not 0xff (255), until something assigns it.
        /// </summary>
        [DefaultValue(0xff)]
        public int MaxLength { get; set; }

        /// <summary>
        /// False here matches the bool's own initial value, so this attribute and the real start
        /// value agree.
        /// </summary>
        [DefaultValue(false)]
        public bool Multiline { get; set; }

        /// <summary>
        /// The NUL character also matches the char's initial value, meaning no masking character is
        /// set.
        /// </summary>
        [DefaultValue('\0')]
        public char PasswordChar { get; set; }

        /// <summary>
        /// Returns "@" on every call, whatever MaxLength, Multiline or PasswordChar hold.
        /// </summary>
        public string GetTextFormatter()
        {
            return "@";
        }
    }
}

namespace Kingdee.BOS.SyveDor.Pivot
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Serializable descriptor of a dimension type. String fields start as empty strings and the
    /// dimension list as an empty list, so a fresh instance has no null members.
    /// </summary>
    [Serializable]
    public class Property
    {
        private string _baseDataTypeId = "";
        private bool _isBugetCalendar;
        private bool _isBugetPeriod;
        /// <summary>
        /// Created eagerly so callers can add to LstDimensionData without a null check, unless the
        /// setter later assigns null.
        /// </summary>
        private List<DimensionData> _lstDimensionData = new List<DimensionData>();
        private string _dimensionTypeName = "";
        private long _dimensionTypeID;
        private string _dimensionTypeNum = "";

     

        public long DimensionTypeID
        {
         
            get
            {
                return this._dimensionTypeID;
            }
            set
            {
                this._dimensionTypeID = value;
            }
        }

        public string DimensionTypeNum
        {
          
            get
            {
                return this._dimensionTypeNum;
            }
            set
            {
                this._dimensionTypeNum = value;
            }
        }

        public string DimensionTypeName
        {
    
            get
            {
                return this._dimensionTypeName;
            }
            set
            {
                this._dimensionTypeName = value;
            }
        }

        public string BaseDataTypeId
        {
    
            get
            {
                return this._baseDataTypeId;
            }
            set
            {
                this._baseDataTypeId = value;
            }
        }

        /// <summary>
        /// Auto property with no backing field of its own, false until set.
        /// </summary>
        public bool IsSubTotal { 
            get; 
            set; 
        }

        public bool IsBugetCalendar
        {
        
            get
            {
                return this._isBugetCalendar;
            }
            set
            {
                this._isBugetCalendar = value;
            }
        }

        public bool IsBugetPeriod
        {

            get
            {
                return this._isBugetPeriod;
            }
            set
            {
                this._isBugetPeriod = value;
            }
        }

        /// <summary>
        /// The setter swaps the list reference. Code holding the previous list no longer sees
        /// changes made through this property.
        /// </summary>
        public List<DimensionData> LstDimensionData
        {
         
            get
            {
                return this._lstDimensionData;
            }
            set
            {
                this._lstDimensionData = value;
            }
        }
    }
}

namespace Kingdee.BOS.SyveDor.Pivot
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Describes one data point by org, year, period, currency, item and dimensions. Only OrgId,
    /// Period, ItemDataType.Key and the filtered dimension IDs feed Key. Year, CurrencyId, GroupId
    /// and PeriodType do not.
    /// </summary>
    public class DataProperty
    {
        private int _businessTypeId;
        private int _itemDataTypeId;
        private int _currencyId;
        private string formula = "";
        /// <summary>
        /// Starts as a new ItemData so Key can read ItemDataType.Key right away, as long as the
        /// setter is never given null.
        /// </summary>
        private ItemData _itemData = new ItemData();
        private List<DimensionData> _lstDimensionData = new List<DimensionData>();
        private int _period;
        private int _orgId;
        private int _year;
        /// <summary>
        /// GroupId starts empty, while the PeriodType auto property starts null.
        /// </summary>
        private string _groupId = string.Empty;

        
        public int Year
        {
            get
            {
                return this._year;
            }
            set
            {
                this._year = value;
            }
        }

        public int Period
        {
            get
            {
                return this._period;
            }
            set
            {
                this._period = value;
            }
        }

        public int OrgId
        {
            get
            {
                return this._orgId;
            }
            set
            {
                this._orgId = value;
            }
        }

        public int CurrencyId
        {

            get
            {
                return this._currencyId;
            }
            set
            {
                this._currencyId = value;
            }
        }

        public string PeriodType { 
            get; 
            set; 
        }

        public string GroupId
        {
            get
            {
                return this._groupId;
            }
            set
            {
                this._groupId = value;
            }
        }

        public List<DimensionData> LstDimensionData
        {
      
            get
            {
                return this._lstDimensionData;
            }
            set
            {
                this._lstDimensionData = value;
            }
        }

        public ItemData ItemDataType
        {
        
            get
            {
                return this._itemData;
            }
            set
            {
                this._itemData = value;
            }
        }

        /// <summary>
        /// Chooses among four formats based on two tests: whether any dimension IDs survive the
        /// filter, and whether OrgId is positive. Org, when present, always leads. The dimension
        /// string, when present, always trails.
        /// </summary>
        public string Key
        {
          
            get
            {
                string dimensionsString = this.GetDimensionsString();
                // An empty list, or a list whose only entries are filtered out, yields an empty
                // string. The key then has no trailing dimension segment.
                if (string.IsNullOrWhiteSpace(dimensionsString))
                {
                    // An OrgId of zero or less drops the org segment entirely.
                    if (this.OrgId > 0)
                    {
                        // With OrgId 5, Period 3 and item key "X", this gives "5_3_X".
                        return string.Format("{0}_{1}_{2}", this.OrgId, this.Period, this.ItemDataType.Key);
                    }
                    return string.Format("{0}_{1}", this.Period, this.ItemDataType.Key);
                }
                if (this.OrgId > 0)
                {
                    // With OrgId 5, Period 3, item key "X" and dimension string "20|10", this
                    // gives "5_3_X_20|10".
                    return string.Format("{0}_{1}_{2}_{3}", new object[] { this.OrgId, this.Period, this.ItemDataType.Key, dimensionsString });
                }
                // With OrgId 0 and the same other values, this gives "3_X_20|10".
                return string.Format("{0}_{1}_{2}", this.Period, this.ItemDataType.Key, dimensionsString);
            }
        }

        /// <summary>
        /// Joins dimension IDs with "|" in ascending TypeID order, skipping entries whose TypeID is
        /// 0x6b. For entries {TypeID 2, ID 10} and {TypeID 1, ID 20}, the result is "20|10". An
        /// empty list returns "".
        /// </summary>
        private string GetDimensionsString()
        {
            if (this.LstDimensionData.Count == 0)
            {
                return "";
            }
            StringBuilder builder = new StringBuilder();
            // LINQ OrderBy is stable, so dimensions sharing a TypeID keep their list order. The
            // "select p into p" continuation passes each item through unchanged.
            foreach (DimensionData data in from p in this.LstDimensionData
                                           where p.TypeID != 0x6bL
                                           select p into p
                                           orderby p.TypeID
                                           select p)
            {
                // The separator is written only before the second and later IDs, so the string
                // never starts or ends with "|".
                if (builder.Length > 0)
                {
                    builder.Append("|");
                }
                // Only ID is written. TypeID affects ordering and filtering but never appears in
                // the key.
                builder.AppendFormat("{0}", data.ID);
            }
            return builder.ToString();
        }
    }
}
namespace Kingdee.BOS.SyveDor.Pivot
{
    using Kingdee.BOS.MeldaRo.Enums;
    using Kingdee.BOS.Orm.DataEntity;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds the settings of one report scheme. The dictionaries, dimension groups, item
    /// collections and period info are created eagerly. The groups and item collections have
    /// getters only, so callers can fill them but not replace them.
    /// </summary>
    public class RptSchemeInfo
    {
        private ItemDataCollection _itemPreActualDataTypes = new ItemDataCollection();
        private ItemDataCollection _itemActualDataTypes = new ItemDataCollection();
        private ItemDataCollection _itemDataTypes = new ItemDataCollection();

        /// <summary>
        /// This public field and the DicHsNotFillDimBG property reach the same dictionary.
        /// Assigning through either replaces what the other returns.
        /// </summary>
        public Dictionary<int, HashSet<string>> _dicHsNotFillDimBG = new Dictionary<int, HashSet<string>>();

        /// <summary>
        /// Backs the DicHsNotFillDimSJ property and is also public, so both names reach the same
        /// dictionary.
        /// </summary>
        public Dictionary<int, HashSet<string>> _dicHsNotFillDimJS = new Dictionary<int, HashSet<string>>();
        private DimensionItemGroup _colDimensionGroup = new DimensionItemGroup();
        /// <summary>
        /// Backs BusinessTypes and is also public. As with the fields above, both access paths
        /// share one instance.
        /// </summary>
        public Dictionary<int, string> _dicBusinessType = new Dictionary<int, string>();
        private DimensionItemGroup _rowDimensionGroup = new DimensionItemGroup();
        private PeriodInfo _periodInfo = new PeriodInfo();

        public Dictionary<int, HashSet<string>> DicHsNotFillDimBG
        {
            get
            {
                return this._dicHsNotFillDimBG;
            }
            set
            {
                this._dicHsNotFillDimBG = value;
            }
        }

        public Dictionary<int, HashSet<string>> DicHsNotFillDimSJ
        {
            get
            {
                return this._dicHsNotFillDimJS;
            }
            set
            {
                this._dicHsNotFillDimJS = value;
            }
        }

        public Dictionary<int, string> BusinessTypes
        {
            get
            {
                return this._dicBusinessType;
            }
            set
            {
                this._dicBusinessType = value;
            }
        }

        public int ColumnDimensionCount
        {
            get; 
            set; 
        }

        /// <summary>
        /// Get-only and created with the object, so code adds items to this group rather than
        /// assigning a new one.
        /// </summary>
        public DimensionItemGroup ColumnDimensionGroup
        {
            get
            {
                return this._colDimensionGroup;
            }
        }

        public ReportCycleType ActualCycleType
        {
            get; 
            set; 
        }

        public ItemDataCollection ItemActualDataTypes
        {
            get
            {
                return this._itemActualDataTypes;
            }
        }

        public ItemDataCollection ItemDataTypes
        {
            get
            {
                return this._itemDataTypes;
            }
        }

        public ItemDataCollection ItemPreActualDataTypes
        {
            get
            {
                return this._itemPreActualDataTypes;
            }
        }

        public string MinReportCycle
        {
            get; 
            set; 
        }

        public string Number
        {
            get; 
            set; 
        }

        public int PeriodPosition
        {
            get; 
            set; 
        }

        /// <summary>
        /// Null until assigned. Unlike the collections above, it is not created eagerly.
        /// </summary>
        public ReportCycleType[] ReportCycleTypes
        {
            get; 
            set; 
        }

        public int RptSchemeId
        {
            get; 
            set; 
        }

        public int RptStyleId
        {
            get; 
            set; 
        }

        /// <summary>
        /// Null until assigned. Nothing here keeps it in step with RptStyleId.
        /// </summary>
        public DynamicObject RptStyle
        {
            get; 
            set; 
        }

        public int RowDimensionCount
        {
            get; 
            set; 
        }

        public DimensionItemGroup RowDimensionGroup
        {
            get
            {
                return this._rowDimensionGroup;
            }
        }

        public bool IsMultiOrg
        {

            get; 
            set; 
        }

        public bool ShowNameFirst
        {
            get; 
            set; 
        }

        public bool ShowNameSplit { 
            get; 
            set; 
        }

        public TotalType RowTotalType{
            get; 
            set; 
        }

        public TotalType ColTotalType{
            get; 
            set; 
        }

        public SeqType SeqType
        {
            get; 
            set; 
        }
    }
}

namespace Kingdee.BOS.SyveDor.Pivot
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Maps string keys to cell styles. The default string comparer is ordinal and case-sensitive,
    /// so keys differing only in case are distinct entries.
    /// </summary>
    [Serializable]
    public class RptStyleInfo
    {
        private Dictionary<string, CellStyleInfo> _dicPivotStyle = new Dictionary<string, CellStyleInfo>();

        public Dictionary<string, CellStyleInfo> PivotStyles
        {
            get
            {
                return this._dicPivotStyle;
            }
            set
            {
                this._dicPivotStyle = value;
            }
        }
    }
}

namespace Kingdee.BOS.SyveDor.Pivot
{
    using System;

    /// <summary>
    /// Every flag is an auto property starting false, so a new instance permits none of these
    /// actions until each one is set true.
    /// </summary>
    [Serializable]
    public class ProtectionOption
    {
        public bool AllowDeleteColumns { 
            get; 
            set; 
        }

        public bool AllowDeleteRows
        {
            get; 
            set; 
        }

        public bool AllowDragInsertColumns
        {
            get; 
            set; 
        }

        public bool AllowDragInsertRows
        {
            get; 
            set; 
        }

        public bool AllowEditObjects
        {
            get; 
            set; 
        }

        public bool AllowFilter
        {
            get; 
            set; 
        }

        public bool AllowInsertColumns
        {
          
            get; 
            set; 
        }

        public bool AllowInsertRows
        {
            get; 
            set; 
        }

        public bool AllowResizeColumns
        {
            get; 
            set; 
        }

        public bool AllowResizeRows
        {
            get; 
            set; 
        }

        public bool AllowSelectLockedCells
        {
            get; 
            set; 
        }

        public bool AllowSelectUnlockedCells
        {
            get; 
            set; 
        }

        public bool AllowSort
        {
            get; 
            set; 
           
        }
    }
}

namespace Kingdee.BOS.SyveDor.Pivot
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Header visibility starts true through field initializers. isProtected and AllowCellOverflow
    /// start false, and gridline and sheetTabColor start null. ProtectionOption begins as a fresh
    /// instance with every flag false.
    /// </summary>
    [Serializable]
    public class SheetOption
    {
        private ProtectionOption _protectionOption = new ProtectionOption();
        private bool _rowHeaderVisible = true;
        private bool _colHeaderVisible = true;
        /// <summary>
        /// Unlike ProtectionOption, this auto property is not initialized, so it is null on a new
        /// SheetOption.
        /// </summary>
        public gridline gridline { get; set; }
        public bool AllowCellOverflow
        {
         
            get; 
            set; 
        }

        /// <summary>
        /// The attribute matches the field initializer here. rowHeaderVisible also starts true, but
        /// through its field alone, without an attribute.
        /// </summary>
        [DefaultValue(true)]
        public bool colHeaderVisible
        {
           
            get
            {
                return this._colHeaderVisible;
            }
            set
            {
                this._colHeaderVisible = value;
            }
        }

        public bool isProtected
        {

            get; 
            set; 
        }

        public ProtectionOption ProtectionOption
        {
            get
            {
                return this._protectionOption;
            }
            set
            {
                this._protectionOption = value;
            }
        }

        public bool rowHeaderVisible
        {
            get
            {
                return this._rowHeaderVisible;
            }
            set
            {
                this._rowHeaderVisible = value;
            }
        }

        public string sheetTabColor { 
            get; 
            set; 
           
        }
    }
}
namespace Kingdee.BOS.SyveDor.Pivot
{
    using System;

    /// <summary>
    /// Both gridline directions start visible through field initializers, while color stays null
    /// until set.
    /// </summary>
    public class gridline
    {
        private bool _showHorizontalGridline = true;
        private bool _showVerticalGridline = true;

        public string color { 
            get; 
            set; 
        }

        public bool showVerticalGridline
        {

            get
            {
                return this._showVerticalGridline;
            }
            set
            {
                this._showVerticalGridline = value;
            }
        }

        public bool showHorizontalGridline
        {
         
            get
            {
                return this._showHorizontalGridline;
            }
            set
            {
                this._showHorizontalGridline = value;
            }
        }
        
    }
}

namespace Kingdee.BOS.SyveDor.Pivot
{
    using System;

    /// <summary>
    /// DefaultStyle and SheetOption are created eagerly, SheetId and SheetName start null, and
    /// SheetTag starts empty. Locked and Protect are independent flags. This code does not link
    /// them to DefaultStyle.Locked or SheetOption.isProtected.
    /// </summary>
    [Serializable]
    public class SheetProperty
    {
        private SheetStyle _defaultStyle = new SheetStyle();
        private SheetOption _sheetOption = new SheetOption();
        private string _sheetId;
        private string _sheetName;
        private string _sheetTag = string.Empty;

        

        public bool Locked
        {
            get; 
            set; 
        }

        public SheetStyle DefaultStyle
        {
           
            get
            {
                return this._defaultStyle;
            }
            set
            {
                this._defaultStyle = value;
            }
        }

        public string SheetId
        {
            get
            {
                return this._sheetId;
            }
            set
            {
                this._sheetId = value;
            }
        }

        public string SheetName
        {
          
            get
            {
                return this._sheetName;
            }
            set
            {
                this._sheetName = value;
            }
        }

        public SheetOption SheetOption
        {
         
            get
            {
                return this._sheetOption;
            }
            set
            {
                this._sheetOption = value;
            }
        }

        public string SheetTag
        {
            get
            {
                return this._sheetTag;
            }
            set
            {
                this._sheetTag = value;
            }
        }

        public bool Protect
        {
            get; 
            set; 
        }
    }
}

namespace Kingdee.BOS.SyveDor.Pivot
{
    using System;

    [Serializable]
    public class SheetStyle
    {
        public bool Locked { 
            get; 
            set; 
        }
    }
}

namespace Kingdee.BOS.SyveDor.Pivot
{
    using Kingdee.BOS.MeldaRo.Enums;
    using Kingdee.BOS.Resource;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds workbook-level settings. It adds two computed properties: a status text derived from
    /// DocumentStatus, and a title that composes itself on first read.
    /// </summary>
    [Serializable]
    public class SpreadProperty
    {
        private SpreadOption _spreadOption = new SpreadOption();
        private string _titleInfo = string.Empty;
        private List<SheetProperty> _sheetPropertys = new List<SheetProperty>();
        /// <summary>
        /// Per-button disabled flags keyed by string. IsAllButtonDisabled is a separate flag and is
        /// not derived from this map.
        /// </summary>
        private Dictionary<string, bool> _dctButtonDisabled = new Dictionary<string, bool>();
        /// <summary>
        /// LCID starts at 0x804 unless something assigns it.
        /// </summary>
        private int _localID = 0x804;

        public int LCID
        {
            get
            {
                return this._localID;
            }
            set
            {
                this._localID = value;
            }
        }

        public bool IsAllButtonDisabled
        {
            get; 
            set; 
        }

        public Dictionary<string, bool> ButtonDisabled
        {
        
            get
            {
                return this._dctButtonDisabled;
            }
            set
            {
                this._dctButtonDisabled = value;
            }
        }

        public string DocumentStatus { 
            get; 
            set; 
        }

        /// <summary>
        /// Turns the status codes "A", "B", "C" and "D" into four localized strings. Each is loaded
        /// through ResManager.LoadKDString with its shown text and resource id. A null status, or
        /// any other code, returns an empty string.
        /// </summary>
        public string DocumentStatusStr
        {
            get
            {
                string str = "";
                if (DocumentStatus != null)
                {
                    // The comparisons are ordinal and case-sensitive, so a lower-case "a" falls
                    // through every branch and returns "".
                    if (!(DocumentStatus == "A"))
                    {
                        if (!(DocumentStatus == "B"))
                        {
                            if (!(DocumentStatus == "C"))
                            {
                                if (!(DocumentStatus == "D"))
                                {
                                    // Reached for any non-null code other than A to D.
                                    return str;
                                }
                                else
                                {
                                    return ResManager.LoadKDString("重新审核", "00215203030035439",
                                        SubSystemType.SM, new object[0]);
                                }

                            }

                            return ResManager.LoadKDString("已审核", "00215203030031693", SubSystemType.SM, new object[0]);

                        }

                        return ResManager.LoadKDString("审核中", "00215203030031692", SubSystemType.SM, new object[0]);

                    }

                    return ResManager.LoadKDString("在制", "00215203030031691", SubSystemType.SM, new object[0]);

                }

                return str;
            }
        }

        /// <summary>
        /// True only for "A" or "D". A null status, "B", "C" or any other value is not editable.
        /// </summary>
        public bool IsCanEdit
        {

            get
            {
                return ((this.DocumentStatus == "A") || (this.DocumentStatus == "D"));
            }
        }

        public bool IsSample { 
            get; 
            set; 
        }

        public List<SheetProperty> SheetPropertys
        {
       
            get
            {
                return this._sheetPropertys;
            }
            set
            {
                this._sheetPropertys = value;
            }
        }

        public SpreadOption SpreadOption
        {

            get
            {
                return this._spreadOption;
            }
            set
            {
                this._spreadOption = value;
            }
        }

        public GARTEDOREnums.enuReportType ReportType
        {
            get; 
            set; 
        }

        /// <summary>
        /// The getter fills in a title on first read when the stored one is null, empty or
        /// whitespace. The setter stores any value as given.
        /// </summary>
        public string TitleInfo
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this._titleInfo))
                {
                    // With ReportName "Sales" and ReportNumber "R01", the result is "Sales[R01]".
                    // A null ReportName gives "[R01]". The result is cached, so later changes to
                    // the name or number do not show until TitleInfo is set blank again.
                    this._titleInfo = string.Format("{0}[{1}]", this.ReportName, this.ReportNumber);
                }
                return this._titleInfo;
            }
            set
            {
                this._titleInfo = value;
            }
        }

        public string ReportId { 
            get; 
            set; 
        }

        public string ReportName
        {
            get; 
            set; 
        }

        public string ReportNumber
        {
           
            get; 
            set; 
        }
    }
}
namespace Kingdee.BOS.SyveDor.Pivot
{
    using System;

    [Serializable]
    public class SpreadOption
    {
        private bool _allowContextMenu = true;
        private bool _allowSheetReorder = true;
        private bool _newTabVisible = true;
        private bool _tabEditable = true;
        private bool _tabStripVisible = true;

        public bool AllowContextMenu
        {
            get
            {
                return this._allowContextMenu;
            }
            set
            {
                this._allowContextMenu = value;
            }
        }

        public bool AllowSheetReorder
        {

            get
            {
                return this._allowSheetReorder;
            }
            set
            {
                this._allowSheetReorder = value;
            }
        }

        public bool NewTabVisible
        {
          

            get
            {
                return this._newTabVisible;
            }
            set
            {
                this._newTabVisible = value;
            }
        }

        public bool TabEditable
        {
          

            get
            {
                return this._tabEditable;
            }
            set
            {
                this._tabEditable = value;
            }
        }

        public bool TabStripVisible
        {
        
            get
            {
                return this._tabStripVisible;
            }
            set
            {
                this._tabStripVisible = value;
            }
        }
    }
}
namespace Kingdee.BOS.SyveDor.Model
{
    using Kingdee.BOS.MeldaRo.Enums;
    using Kingdee.BOS.SyveDor.BusinessClass;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Serializable holder of extra workbook data. Every reference-type property is null until
    /// assigned, and CalculationMode starts at the enum's zero value.
    /// </summary>
    [Serializable]
    public class WorkBookExtProperty
    {
        public Kingdee.BOS.SyveDor.BusinessClass.FormulaDefaultParams FormulaDefaultParams { get; set; }
        public bool HasSetNewAdjustEntryByRecalItem { get; set; }
        public AdjustEntryCollection NewAdjustEntryInRpt { get; set; }

        public ManualAdjustOriginalItemCollection ManualAdjustOriginalItemCollection { get; set; }

        public ManualAdjustEntryCollection ManualAdjustEntryCollection { 
            get; 
            set; 
        }

        public GARTEDOREnums.CalculationMode CalculationMode { get; set; }

        public string RptOptions { 
            get; 
            set; 
        }

        public RptVerificationCollection RptVerificationCollection { get; set; }

        public Dictionary<int, string> RptPrintInfo { 
            get; 
            set; 
        }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using System;

    /// <summary>
    /// One manual adjustment amount, identified by year, period, report item number and item data
    /// type number.
    /// </summary>
    [Serializable]
    public class ManualAdjustEntry
    {
        public decimal FAmount { get; set; }
        public int Period { get; set; }
        public string RptItemDataTypeNumber { get; set; }
        public string RptItemNumber
        {
            get;
            set;
        }
        public int Year
        {
            get;
            set;
        }
    }
}

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Wraps a private list and exposes it read-only apart from the two Add methods. Entries keep
    /// insertion order and duplicates are allowed.
    /// </summary>
    [Serializable]
    public class ManualAdjustEntryCollection : IEnumerable<ManualAdjustEntry>, IEnumerable
    {
        private List<ManualAdjustEntry> _manualAdjustEntries = new List<ManualAdjustEntry>();

        /// <summary>
        /// No null or duplicate check, so a null entry is stored and later returned by enumeration
        /// and the indexer.
        /// </summary>
        public void Add(ManualAdjustEntry item)
        {
            this._manualAdjustEntries.Add(item);
        }

        /// <summary>
        /// AddRange copies the elements, so later changes to the passed list do not affect this
        /// collection. A null list throws ArgumentNullException.
        /// </summary>
        public void Add(List<ManualAdjustEntry> items)
        {
            this._manualAdjustEntries.AddRange(items);
        }

        /// <summary>
        /// Explicit non-generic implementation that forwards to the generic iterator, so both kinds
        /// of foreach see the same sequence.
        /// </summary>
        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// The iterator walks the underlying List. Calling Add while a foreach over this collection
        /// is in progress makes the next step throw InvalidOperationException.
        /// </summary>
        public IEnumerator<ManualAdjustEntry> GetEnumerator()
        {
            foreach (ManualAdjustEntry iteratorVariable0 in this._manualAdjustEntries)
            {
                yield return iteratorVariable0;
            }
        }

        public int Count
        {
            get
            {
                return this._manualAdjustEntries.Count;
            }
        }

        /// <summary>
        /// Read-only access by position. An index below 0 or at or past Count throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public ManualAdjustEntry this[int i]
        {
            get
            {
                return this._manualAdjustEntries[i];
            }
        }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using Kingdee.BOS.Core.Metadata;
    using System;

    /// <summary>
    /// IsCreateByEntry uses an explicit backing field but behaves like the auto properties.
    /// ExecuteTime is DateTime.MinValue until set.
    /// </summary>
    [Serializable]
    public class AutoCreateReportParameter
    {
        private bool _isCreateByEntry;

        public long SchemeId { 
            get; 
            set; 
        }

        public long SchemeEntryId { 
            get; set; 
        }

        public DateTime ExecuteTime
        {

            get; 
            set; 
        }

        public bool IsCreateByEntry
        {
           
            get
            {
                return this._isCreateByEntry;
            }
            set
            {
                this._isCreateByEntry = value;
            }
        }
    }
}

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using Kingdee.BOS.MeldaRo.Enums;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// SheetsInfo is null until assigned, so callers must create the list before adding sheet
    /// entries.
    /// </summary>
    [Serializable]
    public class CRFillSampleInfo
    {
        public string FCRSingleSampleID { 
            get; 
            set; 
        }

        public List<CRFillSheetInfo> SheetsInfo { 
            get; 
            set; 
        }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using Kingdee.BOS.MeldaRo.Enums;
    using System;

    /// <summary>
    /// Pairs a sheet id with a sheet style value. No check ties the id to an existing sheet.
    /// </summary>
    [Serializable]
    public class CRFillSheetInfo
    {
        public string SheetID { 
            get; 
            set; 
        }

        public GARTEDOREnums.enumSheetStyle SheetStyle { 
            get; 
            set;
        }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.MeldaRo.Enums;
    using System;
   

    /// <summary>
    /// Carries a JSON custom parameter, a context object and a report type. All three are plain
    /// get/set values with no defaults beyond null and the enum's zero value.
    /// </summary>
    [Serializable]
    public class CRFillWizardLoadInfo
    {

        public JSONObject CustomParam { get; set; }

        public GARTEDORContext GARTEDORContext { get; set; }

        public GARTEDOREnums.enuReportType ReportType { get; set; }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using Kingdee.BOS.MeldaRo.Enums;
    using System;
    using System.Collections;

    

    /// <summary>
    /// ReturnValue is typed as object, so callers must cast it. Nothing here links its runtime type
    /// to FillReturnType.
    /// </summary>
    [Serializable]
    public class CRFillWizardReturnInfo
    {

        public GARTEDOREnums.enumFillReutrnType FillReturnType { 
            get;
            set;
        }

        public object ReturnValue { 
            get; 
            set; 
        }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using System;

    /// <summary>
    /// Plain values for one flex item. Nothing here checks that the From, To and More numbers agree
    /// with HasRangeSplitter.
    /// </summary>
    [Serializable]
    public class FlexItemParam
    {
        public int IntSeq { 
            get; 
            set; 
        }

        public string FlexItemNumber { 
            get; 
            set; 
        }

        public string FlexItemName
        {
    
            get; 
            set; 
        }

        public bool HasRangeSplitter {
            get; 
            set; 
        }

        public string FlexItemNumberFrom { get; set; }

        public string FlexItemNumberTo { get; set; }

        public string FlexItemNumberMore { get; set; }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Every member starts at its type default, including a null AcctDems list and a null
    /// GroupInfo.
    /// </summary>
    [Serializable]
    public class DetailGroup
    {
        public List<string> AcctDems { get; set; }

        public string BeginNo {
            get; 
            set; 
        }

        public bool BeginNoUnInput { 
            get; 
            set; 
        }

        public string DetailType {
            get; 
            set; 
        }

        public string DetailTypeShow { 
            get; 
            set; 
        }

        public string EndNo {
            get; 
            set; 
        }

        public bool EndNoUnInput { 
            get; 
            set;
        }

        public string FlexDetailName {
            get; 
            set; 
        }

        public string FlexName {
            get; 
            set; 
        }

        public string FlexNumber { 
            get; 
            set; 
        }

        public BaseDataTypeGroupInfo GroupInfo {
            get; 
            set; 
        }

        public string Id { 
            get; 
            set; 
        }

        public string ValueType { 
            get; 
            set; 
        }

        public int ValueDataType {
            get; 
            set; 
        }
    }
}

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Describes how base data is grouped. The only computed member is GroupLevelTable, and it
    /// ignores the HasGroupLevelTable flag.
    /// </summary>
    public class BaseDataTypeGroupInfo
    {
        public bool HasGroupField {
            get; 
            set; 
        }

        public bool HasGroupLevelTable
        {
            get; 
            set; 
        }

        public string GroupTable {
            get; 
            set; 
        }

        public string GroupFieldName { 
            get; 
            set; 
        }

        /// <summary>
        /// Appends "LEVEL" to GroupTable, so "T_GROUP" gives "T_GROUPLEVEL". A null or blank
        /// GroupTable gives an empty string.
        /// </summary>
        public string GroupLevelTable
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.GroupTable))
                {
                    return string.Format("{0}LEVEL", this.GroupTable);
                }
                return string.Empty;
            }
        }

        public int MaxGroupLevel
        {
            get; 
            set; 
        }

        public BaseDataTypeLookupInfo LookupInfo
        {

            get; 
            set; 
        }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Lookup metadata for a base data type. The primary key and master field names fall back to
    /// other values when blank.
    /// </summary>
    public class BaseDataTypeLookupInfo
    {
        private string masterFieldName;
        private string pkFieldName;

        public int FPKFIELDTYPE {
            get; 
            set; }

        public string FormId {
            
            get; 
            set; 
        }

        /// <summary>
        /// Falls back to the raw pkFieldName field, not the PKFieldName property. With both unset,
        /// this returns null while PKFieldName returns "FID". With pkFieldName "FPK" and no master
        /// name, this returns "FPK".
        /// </summary>
        public string MasterFieldName
        {
         
            get
            {
                if (!string.IsNullOrWhiteSpace(this.masterFieldName))
                {
                    return this.masterFieldName;
                }
                return this.pkFieldName;
            }
            set
            {
                this.masterFieldName = value;
            }
        }

        public string NameFieldName
        {
            get; 
            set; 
        }

        public bool NameIsLocale
        {
            get; 
            set; 
        }

        public string NumberFieldName
        {
            
            get; 
            set; 
        }

        public string OrgFieldName {
            get; 
            set; 
        }

        /// <summary>
        /// A null or blank stored name reads back as "FID". Any other stored value is returned as
        /// is.
        /// </summary>
        public string PKFieldName
        {

            get
            {
                if (string.IsNullOrWhiteSpace(this.pkFieldName))
                {
                    return "FID";
                }
                return this.pkFieldName;
            }
            set
            {
                this.pkFieldName = value;
            }
        }

        public string TableName {
            get; 
            set; 
        }

        public string FlexNumber 
        {
            get; 
            set; }

        public int StrategeType {
            get; 
            set; 
        }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using System;

    /// <summary>
    /// Serializable inputs for analysing one item's data. All members default to 0 or null until
    /// set.
    /// </summary>
    [Serializable]
    public class ItemDataAnalyseParam
    {
        public string CurrentItemNumber
        {
            get; 
            set; 
        }

        public int CycleType {
            get; 
            set; 
        }

        public int DataSource
        {
            get; 
            set; 
        }

        public long CurrencyId
        {
            get; 
            set; 
        }

        public long CurrUnitId {
            get; 
            set; 
        }

        public string ItemDataTypeNumber
        {
            get; 
            set; 
        }

        public int Period
        {
            get; 
            set; 
        }

        public long ScopeId
        {
            get; 
            set; 
        }

        public long ScopeTypeId
        {
            get; 
            set;
        }

        public int Year {
            get; 
            set; 
        }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Serializable inputs for evaluating a list of functions. LstFuncInfo is null until assigned.
    /// </summary>
    [Serializable]
    public class GARTEDORFuncCalculateParam
    {
        public string AcctBookNumber {
            get; 
            set; 
        }

        public long CurrencyId { 
            get; 
            set; 
        }

        public long CurrencyUnitId {

            get; 
            set; 
        }

        public int CurrentPeriod
        {

            get; 
            set; 
        }

        public int CurrentYear
        {
      
            get; 
            set; 
        }

        public IList<GARTEDORFuncInfo> LstFuncInfo
        {
       
            get; 
            set; 
        }

        public long OrgId
        {
      
            get; 
            set; 
        }

        public int ReportCycle
        {
      
            get; 
            set; 
        }

        public long ScopeID
        {
     
            get; 
            set; 
        }

        public long ScopeTypeID
        {
           
            get; 
            set; 
        }
    }
}
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    using System;

    /// <summary>
    /// One function entry. FuncStr and Tag start null and FuncValue starts at 0 until a caller
    /// stores a value.
    /// </summary>
    [Serializable]
    public class GARTEDORFuncInfo
    {
        public string FuncStr { get; set; }

        public decimal FuncValue
        {
            get;
            set;
        }

        
        public string Tag
        {
            get; 
            set; 
        }
    }
}
