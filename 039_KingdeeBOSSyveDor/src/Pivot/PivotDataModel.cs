/*
 * Holds the full state of one pivot report model. This covers its PivotTable of cells, the head,
 * title, row, column and data ranges, and the base period. It also covers the row and column
 * dimension groups with their lookup dictionaries, the style dictionaries, base data, formula
 * lists and rebuild flags. Most members are plain accessors over fields, and callers fill or
 * replace those objects directly. Each constructor wires a new table back to this model. Clone
 * gives a shallow copy that shares these objects, DeepClone makes a separate copy by binary
 * serialization, and GetRepeatCell finds table cells that share an absolute position.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using System.Data;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Pivot;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// Needed by DeepClone: BinaryFormatter serializes every object reachable from the model and
    /// throws a SerializationException if any of their types is not marked serializable.
    /// </summary>
    [Serializable]
    public class PivotDataModel
    {
        #region  私有字段
        //表数据集
        private PivotTable _pivotTable = new PivotTable();
        //表格标题主题行范围
        private PivotRange _headRange;
        //表格列范围
        private PivotRange _columnRange;
        //表格行范围
        private PivotRange _rowRange;
        //表格数据内容范围
        private PivotRange _dataRange;
        //表格标题范围
        private PivotRange _titleRange;
        //头部期间
        private PeriodInfo _periodInfo = new PeriodInfo();
        //列维度行明细列集合
        private List<DimensionDataGroup> _columnDimensionGroups = new List<DimensionDataGroup>();
        //行维度行明细列集合
        private List<DimensionDataGroup> _rowDimensionGroups = new List<DimensionDataGroup>();
        //所有的行维度字典(另外一种不按层级展开的处理方式)
        private Dictionary<string, FillDimension> _dicFillRowDimension = new Dictionary<string, FillDimension>(StringComparer.OrdinalIgnoreCase);
        //所有的列维度字典(另外一种不按层级展开的处理方式)
        private Dictionary<string, FillDimension> _dicFillColumnDimension = new Dictionary<string, FillDimension>();
        //子级行维度字典(按层级管理)
        private Dictionary<int, List<FillDimension>> _dicRowSubDimension = new Dictionary<int, List<FillDimension>>();
        //子级列维度字典(按层级管理)
        private Dictionary<int, List<FillDimension>> _dicColumnSubDimension = new Dictionary<int, List<FillDimension>>();

        /// <summary>
        /// The outer key is an int and the inner key a string, both with default comparers, so
        /// inner string keys are case-sensitive.
        /// </summary>
        private Dictionary<int, Dictionary<string, DimensionDataInfo>> _dicDimensionInfo = new Dictionary<int, Dictionary<string, DimensionDataInfo>>();

        // 核算组织名称集合(名称:编码)
        private Dictionary<string, Tuple<string, string>> _dicFlexNumAndName = new Dictionary<string, Tuple<string, string>>();

        //单元格样式字典
        private Dictionary<string, PivotCell> _dicPiovtDataCell = new Dictionary<string, PivotCell>();
        //存储常用样式的集合字典
        private Dictionary<string, CellStyleInfo> _dicCellStyle = new Dictionary<string, CellStyleInfo>();

        //要填充维度数据的做列维度
        private List<DimensionDataGroup> _fillDimensionDataGroup = new List<DimensionDataGroup>();

        //基础资料维度的数据，用于提升查询速度
        private Dictionary<string, Dictionary<string, DynamicObject>> _baseDataDynamicObject = new Dictionary<string, Dictionary<string, DynamicObject>>();
        //头部期间包括的列定义集合
        private Dictionary<string, CellStyle> _cellStyles = new Dictionary<string, CellStyle>();

        //记录项目数据的单元格的位置点
        private Dictionary<string, ItemDataPosition> _itemDataPosition = new Dictionary<string, ItemDataPosition>();

        //是否填充自动计算公式
        List<CellFomulaValue> _lstAutoFormula = new List<CellFomulaValue>();

        //记录数据项公式所在单元格的席位
        private List<CellFomulaValue> _lstSJDataFormula = new List<CellFomulaValue>();

        /// <summary>
        /// Created as an empty DataTable with no columns. No member of this class replaces it, and
        /// DTPosition exposes it without a setter.
        /// </summary>
        private DataTable _dtPosition = new DataTable();

        #endregion
        //加载报表的时候缓存自定义的自定义函数
        public  List<CustomFunction> allCustomeFuncs = new List<CustomFunction>();

        #region 构造函数
        /// <summary>
        /// Leaves ModelId as Guid.Empty and ModelName null; the other constructor sets both.
        /// </summary>
        public PivotDataModel()
        {
            //默认创建一个
            this._pivotTable = new PivotTable();
            // Each constructor swaps the table from the field initializer for a new one and sets
            // its PivotDataModel to this model, so the table can reach its owner.
            _pivotTable.PivotDataModel = this;
        }

        public PivotDataModel(Guid modelId, string modelName)
        {
            this.ModelId = modelId;
            this.ModelName = modelName;
            //默认创建一个
            this._pivotTable = new PivotTable();
            _pivotTable.PivotDataModel = this;
        }
        #endregion

        #region  公共属性
        /// <summary>
        /// A new model gets a FirstBuildModel with every flag false, so its IsRebuild reads false
        /// until one flag is set.
        /// </summary>
        private FirstBuildModel _firstBuildModel = new FirstBuildModel();
        /// <summary>
        /// 是否第一次执行
        /// </summary>
        public FirstBuildModel FirstBuildModel
        {
            get { return _firstBuildModel; }
            set { _firstBuildModel = value; }
        }

        /// <summary>
        /// 当前使用的方案ID
        /// </summary>
        public int RptSchemeId { get; set; }

        /// <summary>
        /// 当前样式方案Id
        /// </summary>
        public int RptStyleId { get; set; }

        /// <summary>
        /// 是否已经更新了报表样式
        /// </summary>
        private bool _isUpdateRptStyle;
        public bool IsUpdateRptStyle
        {
            get { return _isUpdateRptStyle; }
            set { _isUpdateRptStyle = value; }
        }

        /// <summary>
        /// 填充方式方式(0-按层级,1-独立展开)
        /// </summary>
        private int _fillWay;

        /// <summary>
        /// 是否按层级展开
        /// </summary>
        public int FillWay
        {
            // Stored as given with no range check, so values other than 0 and 1 are accepted.
            get { return _fillWay; }
            set { _fillWay = value; }
        }

        /// <summary>
        /// 需要填充维度数据的做列维度
        /// </summary>
        public List<DimensionDataGroup> FillDimensionDataGroup
        {
            get { return _fillDimensionDataGroup; }
            set { _fillDimensionDataGroup = value; }
        }

        /// <summary>
        /// A new model's position is all zeros: start point (0, 0) with no rows or columns.
        /// </summary>
        private PivotPosition _pivotPosition = new PivotPosition();
        /// <summary>
        /// 表格的位置属性
        /// </summary>
        public PivotPosition PivotPosition
        {
            get { return _pivotPosition; }
            set { _pivotPosition = value; }
        }

        /// <summary>
        /// 基期
        /// </summary>
        public PeriodInfo PeriodInfo
        {
            get { return _periodInfo; }
            set { _periodInfo = value; }
        }
        private RptSchemeInfo _rptSchemeInfo = new RptSchemeInfo();
        /// <summary>
        /// 报表方案信息
        /// </summary>
        public RptSchemeInfo RptSchemeInfo
        {
            get { return _rptSchemeInfo; }
            set { _rptSchemeInfo = value; }
        }

        /// <summary>
        /// 是否为样本
        /// </summary>
        public bool IsSample { get; set; }

        /// <summary>
        /// 多维表格id
        /// </summary>
        public Guid ModelId { get; set; }
        /// <summary>
        /// 多维表格名称
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 数字与26转的字母对应集合
        /// </summary>
        public Dictionary<int, string> DicNumberToChar { get; set; }

        /// <summary>
        /// 列维度行明细列集合
        /// </summary>
        public List<DimensionDataGroup> ColumnDimensionGroups
        {
            // This setter and the other collection setters store the given object itself. Code
            // still holding the old list or dictionary no longer sees the model's data.
            get { return _columnDimensionGroups; }
            set { _columnDimensionGroups = value; }
        }

        /// <summary>
        /// 行维度行明细列集合
        /// </summary>
        public List<DimensionDataGroup> RowDimensionGroups
        {
            get { return _rowDimensionGroups; }
            set { _rowDimensionGroups = value; }
        }

        /// <summary>
        /// 维度数据信息字典(按层级管理)
        /// </summary>
        public Dictionary<int, Dictionary<string, DimensionDataInfo>> DicDimensionInfo
        {
            get { return _dicDimensionInfo; }
            set { _dicDimensionInfo = value; }
        }

        /// <summary>
        /// 子级行维度字典
        /// </summary>
        public Dictionary<int, List<FillDimension>> DicRowSubDimension
        {
            get { return _dicRowSubDimension; }
            set { _dicRowSubDimension = value; }
        }

        /// <summary>
        /// 子级列维度字典
        /// </summary>
        public Dictionary<int, List<FillDimension>> DicColumnSubDimension
        {
            get { return _dicColumnSubDimension; }
            set { _dicColumnSubDimension = value; }
        }

        /// <summary>
        /// 其他的行维度字典(按要求Name+id用空格隔开，如生产 生产)
        /// </summary>
        public Dictionary<string, FillDimension> DicFillRowDimension
        {
            // The initial dictionary ignores case, so "Sales" and "sales" are one key. A
            // dictionary assigned here keeps whatever comparer it was created with.
            get { return _dicFillRowDimension; }
            set { _dicFillRowDimension = value; }
        }

        /// <summary>
        /// 其他的列维度字典(按要求Name+id用空格隔开，如生产 生产)
        /// </summary>
        public Dictionary<string, FillDimension> DicFillColumnDimension
        {
            // Unlike the row dictionary, this one starts with the default case-sensitive comparer,
            // so "Sales" and "sales" are two separate keys.
            get { return _dicFillColumnDimension; }
            set { _dicFillColumnDimension = value; }
        }

        /// <summary>
        /// 存储常用样式的集合字典
        /// </summary>
        public Dictionary<string, CellStyleInfo> DicCellStyle
        {
            get { return _dicCellStyle; }
            set { _dicCellStyle = value; }
        }
        /// <summary>
        /// 表格数据集
        /// </summary>
        public PivotTable PivotTable
        {
            // Assigning a table here does not set its PivotDataModel to this model, which the
            // constructors do for the table they create.
            get { return _pivotTable; }
            set { _pivotTable = value; }
        }
        /// <summary>
        /// 表格列范围
        /// </summary>
        public PivotRange ColumnRange
        {
            // The five PivotRange fields have no initializer, so this and the other range
            // properties return null until a caller assigns them.
            get { return _columnRange; }
            set { _columnRange = value; }
        }

        /// <summary>
        /// 表格行范围
        /// </summary>
        public PivotRange RowRange
        {
            get { return _rowRange; }
            set { _rowRange = value; }
        }

        /// <summary>
        /// 表格标题主题行范围
        /// </summary>
        public PivotRange HeadRange
        {
            get { return _headRange; }
            set { _headRange = value; }
        }

        /// <summary>
        /// 表格数据内容范围
        /// </summary>
        public PivotRange DataRange
        {
            get { return _dataRange; }
            set { _dataRange = value; }
        }

        /// <summary>
        /// 表格标题范围
        /// </summary>
        public PivotRange TitleRange
        {
            get { return _titleRange; }
            set { _titleRange = value; }
        }
        /// <summary>
        /// 是否更新自动计算公式
        /// </summary>
        public List<CellFomulaValue> LstAutoFormula
        {
            get { return _lstAutoFormula; }
            set { _lstAutoFormula = value; }
        }

        /// <summary>
        /// 核算组织的编码与名称集合
        /// </summary>
        public Dictionary<string, Tuple<string, string>> DicFlexNumAndName
        {
            get { return _dicFlexNumAndName; }
            set { _dicFlexNumAndName = value; }
        }

        /// <summary>
        /// 基础资料维度的数据
        /// </summary>
        public Dictionary<string, Dictionary<string, DynamicObject>> BaseDataDynamicObject
        {
            // Outer and inner keys use the default case-sensitive comparer. Entries are only what
            // callers add, since nothing in this class fills them.
            get { return _baseDataDynamicObject; }
            set { _baseDataDynamicObject = value; }
        }

        #endregion

        #region 克隆
        /// <summary>
        /// 克隆方法
        /// </summary>
        /// <returns>克隆的对象</returns>
        public object Clone()
        {
            //调用Object类的MemberwiseClone方法，返回浅表副本
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Like the other auto-properties, its backing field is part of the object, so Clone copies
        /// it and DeepClone carries it through serialization.
        /// </summary>
        public FillDimType FillDimType { get; set; }
        /// <summary>
        /// 深度克隆
        /// </summary>
        public PivotDataModel DeepClone()
        {
            //BinaryFormatter
            //以二进制格式将对象序列化或反序列化。此类不能被继承。
            var bf = new BinaryFormatter();
            //序列化用的内存流
            var ms = new MemoryStream();

            // 将当前对象序列化到内存流
            bf.Serialize(ms, this);

            // ms.Seek 设置当前流内的位置
            ms.Seek(0, SeekOrigin.Begin);

            //返回从内存流反序列化的对象
            return (PivotDataModel)bf.Deserialize(ms);
        }
        #endregion

        /// <summary>
        /// 主数据节点下项目名称对与的坐标数据
        /// </summary>
        public Dictionary<string, ItemDataPosition> ItemDataPositions
        {
            // Keys use the default case-sensitive comparer, and the setter stores the given
            // dictionary as is.
            get { return _itemDataPosition; }
            set { _itemDataPosition = value; }
        }

        /// <summary>
        /// Groups the table's cells by absolute position and returns only the groups with two or
        /// more cells. For example, cells A and B at (1, 2) and C at (3, 4) give { "1,2": [A, B] }.
        /// An empty table gives an empty dictionary.
        /// </summary>
        public Dictionary<string, List<PivotCell>> GetRepeatCell()
        {
            Dictionary<string, List<PivotCell>> allCells = new Dictionary<string, List<PivotCell>>();
            Dictionary<string, List<PivotCell>> repeatCells = new Dictionary<string, List<PivotCell>>();
            foreach (PivotRow row in this._pivotTable.Rows)
            {
                foreach (PivotCell cell in row.Cells)
                {
                    // The comma keeps apart keys that plain concatenation would merge, such as (1,
                    // 23) and (12, 3).
                    string key = cell.XAbsolutePosition + "," + cell.YAbsolutePosition;
                    if (allCells.ContainsKey(key) && repeatCells.ContainsKey(key))
                    {
                        repeatCells[key].Add(cell);
                    }
                    else if (allCells.ContainsKey(key))
                    {
                        // The second cell at a position moves the existing list, which already
                        // holds the first cell, into repeatCells. Both dictionaries then share
                        // that list, so later additions show up in each.
                        repeatCells[key] = allCells[key];
                        repeatCells[key].Add(cell);
                    }
                    else
                    {
                        // The first cell seen at a position is only recorded here. It reaches the
                        // result once a second cell at the same position appears.
                        allCells.Add(key, new List<PivotCell>() { cell });
                    }
                }
            }
            return repeatCells;
        }

        /// <summary>
        /// Read-only property over the same DataTable instance, so callers add columns and rows to
        /// it in place.
        /// </summary>
        public DataTable DTPosition
        {
            get { return _dtPosition; }
        }
    }
}
