/*
 * Models one spreadsheet cell whose content sits in a single object field. That field can be a
 * plain Variant, or an ExprData that pairs formula text with a parsed expression and a stored
 * result. All state bits for the cell live in one int. SetFormula sorts its input into one of four
 * cases: clearing the cell, a quoted text constant, a formula, or single-character raw text. When
 * calculation is enabled and the book is not loading, SetFormula then queues the cell on the
 * sheet's Dependents and calls its Calc. GetValue parses raw text lazily and runs Calc for a
 * formula that still needs it. Calc parses the formula through a pooled Parser when needed, then
 * executes it with the dependents' stack buffer. The Item and DItem properties split CellName and
 * cache the pieces.
 */
using System;
using Kingdee.BOS.SyveDor.Util;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 电子表格组件对应的报表单元格模型.
    /// 与FarPoint存在数据转换关系
    /// </summary>
    public class KDCell : IIntMarkEntry, ICalculable, IComparable
    {
        /// <summary>
        /// 获取KDSheet单元格名称(A1格式)
        /// </summary>
        /// <param name="sheet">电子表格</param>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <param name="bAbs">是否绝对单元格</param>
        /// <param name="bEntire">是否整个电子表格</param>
        /// <returns>单元格名称(A1格式)</returns>
        public static string GetCellName(KDSheet sheet, int row, int col, bool bAbs, bool bEntire)
        {
            // Both branches build the A1 name with the same absolute flag for row and column;
            // bEntire only adds the sheet's SyntaxName and a '!' in front of whatever
            // GetCellA1Name returns.
            return bEntire ? sheet.SyntaxName + "!" + KDSheet.GetCellA1Name(row, col, bAbs, bAbs) : KDSheet.GetCellA1Name(row, col, bAbs, bAbs);
        }

        /// <summary>
        /// Each mask below holds a distinct bit of _flags, so several can be set, cleared or tested
        /// together, as in Flag_HasValue | Flag_Formated.
        /// </summary>
        private static int Flag_HasValue = 0x0001;
        private static readonly int Flag_Formated = 0X0002;
        private static readonly int Flag_NeedCalc = 0X0004;
        private static readonly int Flag_Queued = 0X0008;
        private static readonly int Flag_Deleted = 0X0010;
        private static readonly int Flag_Locked = 0X0020;
        private static readonly int Flag_Merge = 0X0040;

        /// <summary>
        /// Starts at 0, so a new cell has no bit set: no stored value, no pending calculation, not
        /// queued, not deleted.
        /// </summary>
        private int _flags;
        private String _cellName;
        private String _cellNote;
        private String _itemNumber = String.Empty;
        private String _dItemParameters = String.Empty;
        private KDRow _row;
        private KDColumn _col;
        /// <summary>
        /// Content of the cell. It is null on a new cell, the nullVariant instance after
        /// SetFormula(""), a Variant for plain or raw values, or an ExprData for formulas and
        /// quoted text. Any other object is wrapped by getValue on each read.
        /// </summary>
        private Object _var;
        private String _text;
        private String _style;
        /// <summary>
        /// Cache for ItemFormulaSplits; only a non-empty array counts as cached.
        /// </summary>
        private string[] _itemFormulaSplits;
        private String _itemDataTypeNumber;
        private String _calcError;

        /// <summary>
        /// 获取新KDCell对象.
        /// </summary>
        /// <param name="row">KDRow对象</param>
        /// <param name="col">KDColumn对象</param>
        /// <returns>KDCell对象</returns>
        public static KDCell GetNewCell(KDRow row, KDColumn col)
        {
            // The constructor is private, so this factory is the only way to create a cell from
            // outside the class.
            return new KDCell(row, col);
        }

        private KDCell(KDRow row, KDColumn col)
        {
            this._row = row;
            this._col = col;

            this._flags = 0; // flags implicitly reset empty, no value, no formula, etc.
        }

        /// <summary>
        /// 单元格是否已删除
        /// </summary>
        public bool Deleted
        {
            set
            {
                // Once set, getValue returns a BadCellRef error naming the cell, and Calc skips
                // the cell and clears its pending bits.
                SetFlag(Flag_Deleted, value);
            }
        }

        /// <summary>
        /// 是否今冻结单元格
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return TouchFlag(Flag_Locked);
            }
            set
            {
                SetFlag(Flag_Locked, value);
            }
        }

        /// <summary>
        /// 设置单元格是否合并
        /// </summary>
        /// <param name="merged">合并(true),正常(false)</param>
        public void SetMerged(bool merged)
        {
            SetFlag(Flag_Merge, merged);
        }

        /// <summary>
        /// 该单元格是否空,没有数据或格式发生改变(字体或背景等)
        /// </summary>
        /// <returns>true(是),false(否)</returns>
        public bool IsEmpty()
        {
            return false;
        }

        /// <summary>
        /// 设置或获取该单元格所在列的主键
        /// </summary>
        public int IntMark
        {
            get
            {
                return _col.IntMark;
            }
            set
            {
                // Setting the key does not renumber the current column object; it swaps _col for
                // the sheet's column with that key, fetched with KDSheet.CREATE.
                _col = _row.GetSheet().GetColumn(value, KDSheet.CREATE);
            }
        }

        /// <summary>
        /// 设置该单元格所在列的主键
        /// </summary>
        /// <param name="col">列主键</param>
        public void SetIntMark(int col)
        {
        }

        /// <summary>
        /// 获取该单元格所在的行.
        /// </summary>
        /// <returns></returns>
        public int Row
        {
            get
            {
                // Row and Col are read through the row and column objects on each call, so a
                // change to their IntMark shows up here at once.
                return _row.IntMark;
            }
        }

        /// <summary>
        /// 获取该单元格所在的列.
        /// </summary>
        /// <returns></returns>
        public int Col
        {
            get
            {
                return _col.IntMark;
            }
        }

        /// <summary>
        /// 获取该单元格的名称(A1格式,高阶样式).
        /// </summary>
        /// <param name="bAbs">是否绝对单元格</param>
        /// <param name="bEntire">是否整个电子表格</param>
        /// <returns></returns>
        public string GetName(bool bAbs, bool bEntire)
        {
            // Uses the live Row and Col, so the name follows any renumbering of the row or column.
            return GetCellName(GetSheet(), Row, Col, bAbs, bEntire);
        }

        /// <summary>
        /// 获取KDSheet对象.
        /// </summary>
        /// <returns></returns>
        public KDSheet GetSheet()
        {
            return _row.GetSheet();
        }

        /// <summary>
        /// 单元格是否需要计算.
        /// </summary>
        /// <returns></returns>
        public bool IsNeedRecalc()
        {
            return TouchFlag(Flag_NeedCalc);
        }

        /// <summary>
        /// 设置单元格是否需要计算.
        /// </summary>
        /// <param name="bRecalc"></param>
        public void SetNeedRecalc(bool bRecalc)
        {
            SetFlag(Flag_NeedCalc, bRecalc);
        }

        /// <summary>
        /// 单元格是否已加入队列参与计算.
        /// </summary>
        /// <returns></returns>
        public bool IsQueued()
        {
            return TouchFlag(Flag_Queued);
        }

        /// <summary>
        /// 设置单元格是否已加入队列参与计算
        /// </summary>
        /// <param name="bQueued"></param>
        public void SetQueued(bool bQueued)
        {
            SetFlag(Flag_Queued, bQueued);
        }

        private bool IsEmptyAttribute
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 是否正在从文件中加载电子表格.
        /// </summary>
        /// <returns></returns>
        private bool Loading
        {
            get
            {
                return GetSheet().Book.Loading;
            }
        }

        /// <summary>
        /// 高阶样式
        /// </summary>
        internal string Style
        {
            set { _style = value; }
            get { return _style; }
        }

        private bool TouchFlag(int flag)
        {
            // True if any bit of the mask is set; with the combined mask HasValue|Formated, a
            // single set bit is enough.
            return (_flags & flag) != 0;
        }

        private void SetFlag(int flag, bool set)
        {
            // Sets or clears every bit of the mask in one step; e.g. with _flags 0x0005, clearing
            // mask 0x0004 leaves 0x0001.
            if (set)
                _flags |= flag;
            else
                _flags &= ~flag;
        }

        /// <summary>
        /// 设置KDColumn对象.
        /// </summary>
        /// <param name="col"></param>
        public void SetColObject(KDColumn col)
        {
            _col = col;
        }

        /// <summary>
        /// 获取文本.
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            TouchFlag(Flag_Formated);
            // _text is null on a new cell and becomes the empty string once SetFormula or Calc
            // clears it.
            return _text;
        }

        /// <summary>
        /// 设置单元格公式. (成功:true,失败:false)
        /// </summary>
        /// <param name="formula">公式</param>
        /// <returns></returns>
        public bool SetFormula(String formula)
        {
            KDSheet sheet = GetSheet();
            // A disposed sheet refuses the change and returns false without touching the cell.
            if (sheet.IsDisposed())
                return false;
            // Marks whether the content actually changed; only then is recalculation triggered and
            // true returned.
            bool bValid = false;
            if (formula == "")
            {
                // Clearing a cell that already holds nullVariant does nothing, so a second
                // SetFormula("") returns false.
                if (_var != Variant.nullVariant)
                {
                    bValid = true;
                    _var = Variant.nullVariant;
                    SetTextEmpty();
                    SetFlag(Flag_HasValue | Flag_Formated, true);
                }
            }
            else if (!GetFormula().Equals(formula))
            {
                bValid = true;
                SetFlag(Flag_HasValue | Flag_Formated, false);
                SetTextEmpty();
                // Receives the int.TryParse result only; the parsed number itself is not used.
                int v = 0;
                if (formula.Length > 1)
                {
                    // A leading apostrophe with no '!' marks a text constant. For 'abc the
                    // ExprData keeps the full 'abc as its formula and abc as its value, and
                    // HasValue is set so reads skip calculation.
                    if (formula[0] == '\'' && !formula.Contains("!"))
                    {//是一个文本常量
                        Variant value = new Variant(formula.Substring(1), 10);
                        _var = new ExprData(formula, null, value);
                        SetFlag(Flag_HasValue, true);
                        SetFlag(Flag_NeedCalc, false);
                    }
                    else
                    {
                        // Every other input of two or more characters, including plain text or
                        // digits, becomes an ExprData with no parsed expression yet. If the cell
                        // held a plain Variant, that value is copied in and HasValue set, so reads
                        // return the old value until Calc runs. Over a previous formula the value
                        // is null and reads give nullVariant.
                        SetFlag(Flag_NeedCalc, false);
                        Variant value = null;
                        if (_var is Variant)
                        {
                            value = new Variant(((Variant)_var).GetValue());
                            SetFlag(Flag_HasValue, true);
                        }
                        _var = new ExprData(formula, null, value);
                    }
                }
                else if (formula.Length == 1 && int.TryParse(formula, out v))
                {//是数值类型
                    SetFlag(Flag_NeedCalc, false);
                    Variant value = null;
                    if (_var is Variant)
                    {
                        value = new Variant(((Variant)_var).GetValue());
                        SetFlag(Flag_HasValue, true);
                    }
                    _var = new ExprData(formula, null, value);
                }
                else
                {
                    // Stored as a variant of type 16384, which getValue parses through
                    // Format.ParseData on first read and caches.
                    _var = new Variant(formula, 16384);
                    SetFlag(Flag_HasValue, true);
                    SetFlag(Flag_NeedCalc, false);
                }
            }
            // Queueing happens only when content changed, calculation is enabled on the sheet and
            // the book is not loading; otherwise the new content waits unqueued.
            if (bValid && sheet.IsEnableCalculation() && !sheet.Book.Loading)
            {//加入计算队列
                Dependents deps = sheet.GetDeps();
                // The cell is queued with the book's IsCalculate setting, and deps.Calc is called
                // immediately afterwards, before SetFormula returns.
                deps.Queue(this, sheet.Book.IsCalculate, false);
                deps.Calc();
            }
            //返回是否有效
            return bValid;
        }

        private void SetTextEmpty()
        {
            _text = "";
        }

        /// <summary>
        /// 获取公式(若有)
        /// </summary>
        /// <returns></returns>
        public string GetFormula()
        {
            // Only ExprData content has a formula, and its text is produced by ExprData.GetFormula
            // for this sheet and cell; every other content gives "", which SetFormula relies on
            // when comparing.
            if (_var is ExprData)
                return ((ExprData)_var).GetFormula(GetSheet(), this);
            return "";
        }

        /// <summary>
        /// 获取单元格数据变体
        /// </summary>
        /// <returns></returns>
        public Object Var
        {
            get
            {
                return _var;
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public Variant getValue()
        {
            return getValue(true);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="parseDate">Whether we should try to parse date strings</param>
        /// <returns></returns>
        private Variant getValue(bool parseDate)
        {
            Variant retval;

            // A deleted cell always reads as an error value carrying BadCellRef and the cell's
            // sheet-qualified relative name.
            if (TouchFlag(Flag_Deleted))
            {
                retval = new Variant(new SyntaxErrorException(ExprErr.BadCellRef, GetName(false, true)), 13);
            }
            else if (_var is ExprData)
            {
                ExprData dataCell = (ExprData)_var;
                // For a formula, a stored value is returned first. Otherwise NeedCalc triggers
                // Calc before reading. With neither bit set, the result is nullVariant.
                if (TouchFlag(Flag_HasValue))
                {
                    retval = dataCell.Value;
                }
                else if (TouchFlag(Flag_NeedCalc))
                {
                    Calc();
                    retval = dataCell.Value;
                }
                else
                {
                    retval = Variant.nullVariant;
                }
            }
            else if (_var is Variant)
            {
                retval = (Variant)_var;
                int type = retval.GetVt();
                // Raw text is parsed once, and the parsed variant replaces _var, so later reads
                // skip parsing.
                if (type == 16384)
                {
                    retval = ParseValue((String)retval.GetValue(), "", parseDate);
                    _var = retval;
                }
                else if (type == 16896)
                {
                    // The string is parsed into an ExprData, then GetValue reruns the whole lookup
                    // on the new content, always with date parsing on.
                    ParseFormula((String)retval.GetValue());
                    retval = GetValue();
                }
            }
            else
            {
                // Wraps the object in a new Variant on every read; a new cell's null content takes
                // this path.
                retval = new Variant(_var);
            }

            return retval;
        }

        /// <summary>
        /// 获取data数据.
        /// </summary>
        /// <returns></returns>
        public Variant GetValue()
        {
            return getValue();
        }

        private static Variant ParseValue(String value, String fmt, bool parseDate)
        {
            return Format.ParseData(value, parseDate);
        }

        /// <summary>
        /// 是否空内容
        /// </summary>
        public bool IsEmptyContent
        {
            get
            {
                // True only for the nullVariant instance set by SetFormula(""); a new cell, whose
                // _var is null, does not count as empty here.
                return (_var == Variant.nullVariant);
            }
        }

        /// <summary>
        /// 比较2个对象是否相等.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(Object obj)
        {
            // Cells are ordered by sheet, then row, then column. E.g. on one sheet, row 2 column 5
            // sorts before row 3 column 0. Any non-KDCell, including null, compares as -1.
            if (this == obj)
                return 0;
            int comp = -1; // we're definitely not the same
            if (obj is KDCell)
            {
                KDCell _obj = (KDCell)obj;
                // first compare sheets
                comp = GetSheet().CompareTo(_obj.GetSheet());
                if (comp == 0)
                { // same sheet, so we compare rows
                    comp = (Row < _obj.Row ? -1 : (Row == _obj.Row ? 0 : 1));
                    if (comp == 0)
                    { // same row
                        comp = (Col < _obj.Col ? -1 : (Col == _obj.Col ? 0 : 1));
                    }
                }
            }
            return comp;
        }

        private Dependents Deps
        {
            get
            {
                return getSheet().GetDeps();
            }
        }

        /// <summary>
        /// 组件单元格内容.
        /// </summary>
        public string CellName
        {
            get { return _cellName; }
            set { _cellName = value; }
        }

        /// <summary>
        /// Item/DItem分割后的数组.
        /// </summary>
        private string[] ItemFormulaSplits
        {
            get
            {
                // An empty array is not treated as cached, so CellName is examined again on the
                // next read.
                if (_itemFormulaSplits != null && _itemFormulaSplits.Length > 0)
                {//有值就返回
                    return _itemFormulaSplits;
                }

                if (CellName == null)
                {
                    return new string[] { };
                }
                //获取分割后的数组.
                if (CellName.StartsWith("Item("))
                {//Item取数函数
                    // Item(...) has every "Item(" and ")" removed and the rest split on commas;
                    // e.g. Item(A,B,C) gives [A, B, C].
                    return _itemFormulaSplits = CellName.Replace("Item(", string.Empty).Replace(")", string.Empty).Split(',');
                }
                else if (CellName.StartsWith("DItem("))
                {//DItem取数函数
                    // For DItem(...), only the text before the first '$' is split, since the JSON
                    // parameters read by DItemParameters follow it. E.g. DItem(A,B,C,D)$... gives
                    // [A, B, C, D].
                    var splits = CellName.Split(new char[] { '$' });
                    return _itemFormulaSplits = splits[0].Replace("DItem(", string.Empty).Replace(")", string.Empty).Split(',');
                }
                return _itemFormulaSplits = new string[] { };
            }
        }

        /// <summary>
        /// 取数字典中的Item名称.
        /// </summary>
        public string ItemNumber
        {
            get
            {
                // Whitespace-only values count as unset, so the first split element is looked up
                // and cached.
                if (!string.IsNullOrWhiteSpace(_itemNumber))
                {//已赋值返回
                    return _itemNumber;
                }

                if (ItemFormulaSplits.Length > 0)
                {//分割后的第一位Item名称
                    return _itemNumber = ItemFormulaSplits[0];
                }
                //默认返回
                return string.Empty;
            }
        }

        /// <summary>
        /// 取数公式类型.
        /// </summary>
        public string ItemDataTypeNumber
        {
            get
            {
                // A cached value is returned as is, and so is the field (null if never set) when
                // there are no splits. For DItem the fourth element is taken, so fewer than four
                // pieces throws IndexOutOfRangeException. For Item the last element is taken, e.g.
                // Item(A,B,C) gives C.
                if (!string.IsNullOrWhiteSpace(_itemDataTypeNumber) || ItemFormulaSplits.Length == 0)
                {//取数字典中的公式类型名称有值以后不再解析,或者没有分割后的数据
                    return _itemDataTypeNumber;
                }

                bool isDItemFunction = CellName.StartsWith("DItem(");
                return _itemDataTypeNumber = isDItemFunction ? ItemFormulaSplits[3] : ItemFormulaSplits[ItemFormulaSplits.Length - 1];
            }
        }

        /// <summary>
        ///  DItem公式后面的一堆参数以Json序列化的串.
        /// </summary>
        public string DItemParameters
        {
            get
            {
                // Parses the text after the first '$' as JSON and caches its DimensionKey entry as
                // a string. With no '$', the empty default is returned and the split is retried on
                // every call.
                if (!string.IsNullOrWhiteSpace(_dItemParameters) || CellName == null)
                {
                    return _dItemParameters;
                }

                var splits = CellName.Split(new char[] { '$' });
                if (splits.Length > 1)
                {
                    var jsonObjec = StringUtils.ToJSONObject(splits[1]);
                    return _dItemParameters = Convert.ToString(jsonObjec["DimensionKey"]);
                }
                return _dItemParameters;
            }
        }

        /// <summary>
        /// 执行计算并返回发生变化的 bool 值
        /// </summary>
        /// <returns></returns>
        public bool Calc()
        {
            // Non-formula or deleted cells only lose their NeedCalc and Queued bits, and the call
            // returns false to say nothing was computed.
            if (!(_var is ExprData) || TouchFlag(Flag_Deleted))
            {
                SetFlag(Flag_NeedCalc | Flag_Queued, false);
                return false;
            }

            // The old result is marked invalid before executing, so a throw during Execute leaves
            // the cell without HasValue.
            SetFlag(Flag_HasValue | Flag_Formated, false);
            SetTextEmpty();

            ExprData exprData = (ExprData)_var;
            Expr.Expr e = exprData.Expr;
            // An ExprData created by SetFormula has no expression yet; ParseFormula fills it in
            // place, so e refers to the new expression.
            if (e == null)
            {
                ParseFormula(exprData.GetFormula(getSheet(), this));
                e = exprData.Expr;
            }

            // Runs with the dependents' shared stack buffer and this cell as the evaluation
            // context.
            Variant value = e.Execute(Deps.GetStackBuffer(), this);

            // NeedCalc stays set only for an error result, which keeps the cell marked for another
            // calculation.
            SetFlag(Flag_NeedCalc, value.IsError());

            // Array results are not stored; the cell receives badValueVariant instead.
            if (value.IsArray())
            {
                value = Variant.badValueVariant;
            }
            exprData.Value = value;

            // HasValue is set for any result other than the nullVariant instance, so later reads
            // return the stored value without recalculating.
            SetFlag(Flag_HasValue, (value != Variant.nullVariant));
            SetFlag(Flag_Queued, false);

            return true;
        }

        /// <summary>
        /// 获取该单元格所在的电子表格
        /// </summary>
        /// <returns></returns>
        public KDSheet getSheet()
        {
            return _row.GetSheet();
        }

        private void ParseFormula(String formula)
        {
            KDSheet sheet = getSheet();
            Dependents deps = sheet.GetDeps();
            bool isEnableCalculation = sheet.IsEnableCalculation();

            // A Parser is borrowed from the dependents' pool and handed back in finally, so a
            // parse exception still returns it.
            Expr.Parser ps = deps.GetParserBuffer().GetInstance();
            try
            {
                ps.IsA1Style = (deps.IsA1Style);
                ps.Parse(this, formula);

                Expr.Expr e = ps.GetExpr();
                Variant value;
                // With calculation enabled, the parsed formula gets no value yet and is marked for
                // calculation. With calculation disabled, the cell gets a ready value and its
                // NeedCalc and Queued bits are cleared.
                if (isEnableCalculation)
                {
                    value = Variant.nullVariant;
                    SetFlag(Flag_NeedCalc, true);
                }
                else
                {
                    value = new Variant(new decimal(0));//解析公式函数如果是0,从3.2版本此处值为null.其所在sheet关闭计算后,旗帜还在.计算TSC中引入的函数时,由于依赖丢失,导致关启计算后sheet启用计算旗帜没有得到修改.此处修改为0,解决Null引起的free form问题
                    SetFlag(Flag_HasValue, true);
                    SetFlag(Flag_Queued | Flag_NeedCalc, false);
                }

                // An existing ExprData is updated in place because Calc holds a reference to it
                // and reads its Expr right after this call. A text variant coming from getValue
                // gets a new ExprData instead.
                if (_var is ExprData)
                {
                    ((ExprData)_var).SetContent(formula, e, value);
                }
                else
                {
                    _var = new ExprData(formula, e, value);
                }
            }
            finally
            {
                deps.GetParserBuffer().Recycle(ps);
            }
        }

        /// <summary>
        /// 更新公式及表达式
        /// </summary>
        public void UpdateFormula()
        {
            if (_var is ExprData)
            {
                ExprData exprData = (ExprData)_var;
                // Only a parsed expression without a syntax error has its stored formula text
                // reset with SetFormula(null).
                if (exprData.Expr != null && !exprData.Expr.IsSyntaxError)
                {
                    exprData.SetFormula(null);
                }
            }
        }

        /// <summary>
        /// 更新表达式
        /// </summary>
        public void UpdateExpr()
        {
            if (_var is ExprData)
            {
                ExprData exprData = (ExprData)_var;
                // The expression is rebuilt by the sheet from the current formula text, and the
                // cell is queued but not calculated here.
                exprData.Expr = (getSheet().GetExpr(exprData.GetFormula(getSheet(), this)));
                Queue();
            }
        }

        private void Queue()
        {
            Queue(Deps);
        }

        internal void Queue(Dependents deps)
        {
            // NeedCalc is set before queueing, so a cell without a stored value is calculated if
            // it is read before the queue runs.
            SetFlag(Flag_NeedCalc, true);
            deps.Queue(this, getSheet().Book.IsCalculate, false);
        }

        /// <summary>
        /// 叠加移动区块
        /// </summary>
        /// <returns></returns>
        public SortedObjectArray RemoveBlockRefs()
        {
            // Looks up block references by this cell's current row and column keys.
            return (getSheet().BlockDeps.RemoveBlockRefs(Row, Col));
        }

        /// <summary>
        /// 删除内存对象TSCManyCounpanyDependencyBook记录的数据.
        /// </summary>
        /// <returns></returns>
        public SortedObjectArray Remove3DBlockRefs()
        {
            // Same as RemoveBlockRefs, but against the book-level 3D block dependencies.
            return (getSheet().Book.Get3DBlockDeps().RemoveBlockRefs(Row, Col));
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(Variant value)
        {
            // A formula cell keeps its formula and only its stored result is replaced; a plain
            // cell's content is replaced outright. NeedCalc is cleared, so the given value is
            // returned until the next recalculation.
            if (_var is ExprData)
            {
                ExprData exprData = (ExprData)_var;
                exprData.Value = value;
            }
            else
            {
                _var = value;
            }
            SetFlag(Flag_HasValue, value != Variant.nullVariant);
            SetFlag(Flag_NeedCalc | Flag_Formated, false);

            // Dependents are queued only when the book's IsCalculate is true, and unlike
            // SetFormula no deps.Calc call follows.
            if (getSheet().Book.IsCalculate)
            {
                Deps.Queue(this, getSheet().Book.IsCalculate, false);
            }
        }

        /// <summary>
        /// 设置单元格注释
        /// </summary>
        /// <param name="note"></param>
        public void SetNote(string note)
        {
            this._cellNote = note;
        }

        /// <summary>
        /// 单元格注释
        /// </summary>
        /// <returns></returns>
        public string GetNote()
        {
            return this._cellNote;
        }

        public void SetCalcError(String calcError)
        {
            this._calcError = calcError;
        }

        public String GetCalcError()
        {
            return _calcError;
        }
    }
}
