/*
 * Represents a defined name whose value comes from a formula expression: each node holds its
 * expression, owning book, optional sheet, a cached Variant and a bit set of state flags. When
 * another expression evaluates the node through Action, it registers that owner as a dependent,
 * calls CalcReferTo on the book's dependency object, then pushes the value, which GetValue
 * computes lazily through Calc when none is cached. SetExpr and UpdateExpr replace the expression
 * and clear the cached value and text, and Queue hands the node to the dependency object for
 * recalculation. GetRefersToRange turns an expression made only of cell blocks into a Range when
 * every block spans the same sheets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.SyveDor.Model;
using static Kingdee.BOS.SyveDor.Model.Dependents;



namespace Kingdee.BOS.SyveDor.Util
{
    /// <summary>
    /// 命名对象
    /// </summary>
    public class NamedObjectNode : IComparable, IExprNode, ICalculable
    {
        /// <summary>
        /// Shared constant names built in the static constructor: hidden, with a cached true or
        /// false value, and no book or sheet.
        /// </summary>
        public readonly static NamedObjectNode True;
        public readonly static NamedObjectNode False;

        /// <summary>
        /// Bit masks for _flags, assigned 1, 2, 4 and 8 in the static constructor so each has its
        /// own bit and masks can be combined, as Calc does when clearing NeedCalc and Queued
        /// together.
        /// </summary>
        private static readonly int Flag_NeedCalc;
        private static readonly int Flag_HasValue;
        private static readonly int Flag_Queued;
        private static readonly int Flag_Hidden;

        /// <summary>
        /// 空表达式
        /// </summary>
        private static readonly Expr.Expr _exprUndefined;
        /// <summary>
        /// Cached decoded text of _expr; GetRefersTo rebuilds it on every call unless the node is
        /// undefined, and SetExpr and UpdateFormula reset it to null.
        /// </summary>
        private string _name;
        private string _refersTo;
        private Expr.Expr _expr;

        private GARTEDORWorkBook _book;
        private KDSheet _sheet;

        /// <summary>
        /// Opaque data stored and returned unchanged through SetRefs and GetRefs; nothing in this
        /// class reads it.
        /// </summary>
        private object _refs;

        //标志
        private int _flags;
        //值
        private Variant _var;

        #region 构造
        static NamedObjectNode()
        {
            // These assignments must come before True and False are built, because the
            // constructor, SetVisible and SetValue pass these masks to SetFlag; a mask still at
            // its default of 0 would set no bit at all.
            Flag_NeedCalc = 0x01;
            Flag_HasValue = 0x02;
            Flag_Queued = 0x04;
            Flag_Hidden = 0x08;

            IExprNode[] nodes = new IExprNode[]{
                    new ExprConst(new Variant(
                            new SyntaxErrorException(ExprErr.BadID), 13))

            };
            // The single shared undefined expression: IsUndefined and GetRefersToBlocks compare
            // against it by reference, so an expression with the same content built elsewhere does
            // not count as undefined.
            _exprUndefined = new Expr.Expr(nodes, true);
            // Their values are set directly, so GetValue returns the cached Variant through the
            // HasValue branch without calling Calc.
            True = new NamedObjectNode("True", new Expr.Expr(new IExprNode[]{ExprConst.TRUE}, false), null, null);
            True.SetVisible(false);
            True.SetValue(new Variant(true));
            False = new NamedObjectNode("False", new Expr.Expr(new IExprNode[]{ExprConst.FALSE}, false), null, null);
            False.SetVisible(false);
            False.SetValue(new Variant(false));
        }

        /// <summary>
        /// 得到未定义表达式
        /// </summary>
        public static Expr.Expr GetUndefinedExpr()
        {
            return _exprUndefined;
        }

        /// <summary>
        /// 创建一个未定义的命名对象
        /// </summary>
        /// <param name="name">对象名称</param>
        /// <param name="book">所属book</param>
        /// <param name="sheet">所属sheet</param>
        /// <returns>未定义的命名对象</returns>
        public static NamedObjectNode CreateUndefinedNamedObject(string name, GARTEDORWorkBook book, KDSheet sheet)
        {
            // Every undefined name shares the one _exprUndefined instance, which is what
            // IsUndefined tests for; the constructor still sets NeedCalc because the expression is
            // not null.
            return new NamedObjectNode(name, _exprUndefined, book, sheet);
        }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="name">对象名称</param>
        /// <param name="expr">返回表达式</param>
        /// <param name="book">所属book</param>
        /// <param name="sheet">所属sheet</param>
        public NamedObjectNode(string name, Expr.Expr expr, GARTEDORWorkBook book, KDSheet sheet)
        {
            _book = book;
            _sheet = sheet;

            _name = name;
            _expr = expr;
            // A null expression leaves NeedCalc clear, so GetValue returns the null variant
            // instead of calling Calc.
            if (expr != null)
            {
                SetFlag(Flag_NeedCalc, true);
            }
            _var = Variant.nullVariant;
        }
        #endregion


        #region 标志
        private bool TouchFlag(int flag)
        {
            // True when any bit of the given mask is set in _flags.
            return (_flags & flag) != 0;
        }

        private void SetFlag(int flag, bool set)
        {
            if (set)
            {
                _flags |= flag;
            }
            else
            {
                _flags &= ~flag;
            }
        }
        #endregion

        #region ToString
        /// <summary>
        /// 关键字
        /// </summary>
        /// <returns>编码字符串</returns>
        public override string ToString()
        {
            // Example: a name Total with a cached value that is also queued prints Total[V,Q]
            // followed by " = " and the refers-to text; without a value the list starts with a
            // comma, as in Total[,NC].
            StringBuilder sb = new StringBuilder(_name + "[");
            if (TouchFlag(Flag_HasValue)) sb.Append("V");
            if (TouchFlag(Flag_NeedCalc)) sb.Append(",NC");
            if (TouchFlag(Flag_Queued)) sb.Append(",Q");
            if (IsUndefined()) sb.Append(",Un");
            sb.Append("]");
            return sb.ToString() + " = " + GetRefersTo();
        }
        #endregion

        #region 比较
        /// <summary>
        /// 判断是否相等
        /// </summary>
        /// <param name="obj">要比较的对象</param>
        /// <returns>相等返回true，否则返回false</returns>
        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            if (obj is NamedObjectNode)
            {
                NamedObjectNode n = (NamedObjectNode)obj;
                // Equality needs the same book and sheet instances, the same name compared
                // case-sensitively, and the same decoded refers-to text.
                return (_book == n._book)
                    && (_sheet == n._sheet)
                    && _name.Equals(n._name)
                    && string.Equals(GetRefersTo(), n.GetRefersTo());
            }
            return false;
        }
        #endregion

        #region 取/设对象名及引用信息
        /// <summary>
        /// 返回命名对象的名称。
        /// </summary>
        /// <returns>返回命名对象的编码形式。</returns>
        public string GetName()
        {
            return _name;
        }

        /// <summary>
        /// 得到全名,带sheet名
        /// </summary>
        /// <returns>全名</returns>
        public string GetFullName()
        {
            // Local names get their sheet's SyntaxName and '!' in front, so name Rate on a sheet
            // whose SyntaxName is Sheet1 gives Sheet1!Rate; book-level names return the bare name.
            return (_sheet != null ? _sheet.SyntaxName + '!' + _name : _name);
        }
        /// <summary>
        /// 返回编码形式的相应的命名对象的SpreadExpr 表达式。
        /// </summary>
        /// <returns>返回表达式的编码形式。</returns>
        public string GetRefersTo()
        {
            // For an undefined node the last stored text is returned, which is null after SetExpr
            // or UpdateFormula; otherwise the text is decoded again with a null domain and this
            // node as owner.
            if (!IsUndefined())
                _refersTo = _expr.Decode(null, this);
            return _refersTo;
        }

        /// <summary>
        /// 返回当前命名对象的引用的单元格表达式node
        /// </summary>
        /// <returns>表达式node</returns>
        public Expr.Expr GetExpr()
        {
            return _expr;

        }

        /// <summary>
        /// 设置命名对象的引用属性。返回旧引用属性
        /// </summary>
        /// <param name="expr">引用的单元格表达式node</param>
        /// <returns>原引用的单元格表达式node</returns>
        public Expr.Expr SetExpr(Expr.Expr expr)
        {
            // Replacing the expression drops the cached value and text and sets NeedCalc, so the
            // next GetValue runs Calc on the new expression; the node is not queued here, so
            // callers such as UpdateExpr call Queue themselves.
            SetFlag(Flag_NeedCalc, true);
            SetFlag(Flag_HasValue, false);
            _var = Variant.nullVariant;
            _refersTo = null;
            Expr.Expr ret = _expr;
            _expr = expr;
            return ret;

        }

        public object GetRefs()
        {
            return _refs;
        }

        public void SetRefs(object refs)
        {
            _refs = refs;
        }

        /// <summary>
        /// 判断是否是局部的
        /// </summary>
        /// <returns>对象是局部的返回true，否则返回false</returns>
        public bool IsLocal()
        {
            // A name counts as local only when it was built with a sheet; book-level names and the
            // True and False constants have none.
            return (_sheet != null);
        }

        /// <summary>
        /// 判断是否表是隐藏的
        /// </summary>
        /// <returns>true为显示</returns>
        public bool IsVisible()
        {
            return !TouchFlag(Flag_Hidden);
        }

        /// <summary>
        /// 设置表的是否显示
        /// </summary>
        /// <param name="bVisible">true为显示,false隐藏</param>
        public void SetVisible(bool bVisible)
        {
            // The flag records hidden, so it is stored as the inverse of the argument.
            SetFlag(Flag_Hidden, !bVisible);
        }
        #endregion

        #region IComparable接口
        /// <summary>
        /// 相比较
        /// </summary>
        /// <param name="obj">用来进行比较的对象</param>
        /// <returns>比较的结果</returns>
        public int CompareTo(object obj)
        {
            // Names order case-insensitively, so rate and Rate compare as 0; any object that is
            // not a node, null included, gives -1 so this node sorts first.
            int ret = -1;
            if (obj is NamedObjectNode)
            {
                ret = String.Compare(this._name, ((NamedObjectNode)obj)._name, true);
            }
            return ret;
        }
        #endregion

        #region IExprNode
        /// <summary>
        /// 返回节点类型(7)
        /// </summary>
        /// <returns>节点类型(7)</returns>
        public int GetCustomType()
        {
            return 7;
        }

        /// <summary>
        /// 将表达式节点入栈
        /// </summary>
        /// <param name="stack">栈</param>
        /// <param name="exprOwner">表达式的拥有者</param>
        public void Action(ExprOPStack stack, object exprOwner)
        {
            //设置包含命名对象依赖
            if (this.IsLocal())
            {
                // The expression owner is registered as a dependent of this name, on the owning
                // sheet for local names or on the book's name collection otherwise; a non-null
                // exprOwner that is not ICalculable makes the cast throw.
                InnerHelper.setDependent(_sheet, (ICalculable)exprOwner, this);
            }
            else if (_book != null)
            {
                InnerHelper.GetNames(_book).SetDependent((ICalculable)exprOwner, this);
            }

            //相关计算引用
            if (_book != null)
            {
                // Nodes without a book, such as True and False, skip both the registration and
                // this step and just push their cached value.
                InnerHelper.getDeps(_book).CalcReferTo(this);
            }

            Variant val = this.GetValue();
            // A circular-reference result is not pushed: the SyntaxErrorException carried in the
            // Variant is rethrown, so evaluation of the owning expression stops.
            if (val.IsCircleError())
            {
                throw (SyntaxErrorException)val.GetValue();
            }
            stack.Push(val);
        }

        /// <summary>
        /// 获取表达式命名对象全称
        /// </summary>
        /// <param name="exprDomain">KDSheet</param>
        /// <param name="owner">sheet</param>
        /// <returns>命名对象全称</returns>
        public string Decode(object exprDomain, object owner)
        {
            // Inside an expression whose domain is the local name's own sheet the short name is
            // written, otherwise the sheet-qualified form; book-level names have a null sheet, so
            // they always decode to the bare name.
            return ((object)_sheet != exprDomain) ? GetFullName() : _name;
        }
        #endregion

        #region 操作
        /// <summary>
        /// 触发一个命名对象的计算。
        /// </summary>
        /// <param name="updateFormula">是否更新公式</param>
        public void Queue(bool updateFormula)
        {
            SetFlag(Flag_NeedCalc, true);
            // Sets NeedCalc before handing the node to the book's dependency queue with the book's
            // IsCalculate setting, so this call needs a book.
            InnerHelper.getDeps(_book).Queue(this, _book.IsCalculate, updateFormula);
        }

        /// <summary>
        /// 获取命名对象所在表对象
        /// </summary>
        /// <returns>sheet</returns>
        public KDSheet GetSheet()
        {
            if (_sheet == null)
            {
                // Book-level names resolve against whichever sheet is active at call time, and
                // UpdateExpr reparses their text on that sheet.
                return _book.GetActiveSheet();
            }
            return _sheet;
        }

        /// <summary>
        /// 获取引用信息
        /// </summary>
        /// <returns>单元格信息</returns>
        public Range GetRefersToRange()
        {
            Range r = null;
            SortedCellBlockNodeArray blocks = GetRefersToBlocks();
            if (blocks != null)
            {
                // The first block fixes the sheet span every other block must match: firstSheet
                // alone for a plain block, or firstSheet through getSheet2 for a 3D block.
                CellBlockNode cb = (CellBlockNode)blocks.GetAt(0);
                bool is3DRange = cb is CellBlock3DNode;

                //是否多sheet
                KDSheet firstSheet = cb.Sheet;
                KDSheet lastSheet = is3DRange ? ((CellBlock3DNode)cb).getSheet2() : firstSheet;

                KDSheet cbSheet = null;
                KDSheet cbLastSheet = null;
                for (int i = 1, size = blocks.Size; i < size; i++)
                {
                    cb = blocks.GetBlockNode(i);

                    // cbSheet is reset each pass, so a block of the other kind (plain among 3D, or
                    // 3D among plain) leaves it null and fails the comparison below.
                    cbSheet = null;
                    //我们的每个blocknode都得是全在一个sheet里或者是否全部在多sheet拉成的大3d区域里
                    if (is3DRange)
                    {
                        if (cb is CellBlock3DNode)
                        {
                            CellBlock3DNode block = (CellBlock3DNode)cb;
                            cbSheet = block.Sheet;
                            cbLastSheet = block.getSheet2();
                        }
                    }
                    else if (!(cb is CellBlock3DNode))
                    {
                        //不是3d一定都在单sheet里
                        cbSheet = cbLastSheet = cb.Sheet;
                    }

                    if (cbSheet != firstSheet || cbLastSheet != lastSheet)
                    {
                        // Any mismatch empties the collection, so no Range is built and null is
                        // returned; for example plain blocks on Sheet1 and then Sheet2 give
                        // firstSheet Sheet1 and cbSheet Sheet2, so the second block breaks the
                        // loop.
                        blocks.Clear();
                        break;
                    }
                }

                if (!blocks.IsEmpty())
                {
                    // The Range gets the book's sheets from firstSheet to lastSheet and all blocks
                    // in their sorted order.
                    r = new Range(_book, _book.GetSheetsArray(firstSheet, lastSheet), blocks.toCellBlockArray());
                }
            }
            return r;
        }

        /// <summary>
        /// 得到引用的SortedCellBlockNodeArray
        /// </summary>
        /// <returns>SortedCellBlockNodeArray</returns>
        private SortedCellBlockNodeArray GetRefersToBlocks()
        {
            SortedCellBlockNodeArray array = new SortedCellBlockNodeArray();
            // Only two expression shapes yield blocks: a single cell-block token, or tokens ending
            // in an ExprArray whose earlier tokens are all cell blocks or commas; any other token
            // in the array form returns null at once, and every other shape leaves the array
            // empty, which also returns null.
            if (_expr != _exprUndefined)
            {
                IExprNode[] toks = _expr.GetNodes();
                int tokenSize = toks.Length;
                if (tokenSize == 1)
                {
                    IExprNode node = toks[0];
                    if (node is CellBlockNode)
                    {
                        array.Insert(node);
                    }
                }
                else if (toks[tokenSize - 1] is ExprArray)
                {
                    //数组表达式,最后一个是数组
                    for (int i = 0; i < tokenSize - 1; i++)
                    {
                        IExprNode node = toks[i];
                        if (node is CellBlockNode)
                        {
                            array.Insert(node);
                        }
                        else if (node != ExprOperator.COMMA)
                        {
                            return null;
                        }
                    }
                }

            }
            if (!array.IsEmpty())
            {
                return array;
            }
            return null;
        }

        /// <summary>
        /// 判断是否和传入的内容相同
        /// </summary>
        /// <param name="blocks">传入的Range</param>
        /// <param name="sheet">sheet</param>
        /// <param name="sheet2">sheet2</param>
        /// <returns>相同返回true，否则返回false</returns>
        public bool IsRefersTo(SortedCellBlockArray blocks, KDSheet sheet, KDSheet sheet2)
        {
            SortedCellBlockNodeArray sortedBlocks = GetRefersToBlocks();
            // Matches only when the counts agree and each block, in sorted order, equals the block
            // at the same index, so the passed blocks must be in that same order.
            if (sortedBlocks != null && sortedBlocks.Size == blocks.Size)
            {
                for (int i = 0, sz = sortedBlocks.Size; i < sz; i++)
                {
                    if (!IsEquals(sortedBlocks.GetBlockNode(i), blocks.GetBlock(i), sheet, sheet2))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断单元格区域是否相同
        /// </summary>
        /// <param name="cb">单元格</param>
        /// <param name="block">和cb对比的</param>
        /// <param name="sheet">sheet</param>
        /// <param name="sheet2">sheet2</param>
        /// <returns>相同返回true，否则返回false</returns>
        private bool IsEquals(CellBlockNode cb, CellBlock block, KDSheet sheet, KDSheet sheet2)
        {
            // A pair matches when the first sheet is the same and the block coordinates are equal;
            // a single-sheet request (sheet equals sheet2) then accepts only a plain block, and a
            // multi-sheet request accepts only a 3D block ending on sheet2.
            if (cb.Sheet == sheet)
            {
                if (block.Equals(cb))
                {
                    if (sheet == sheet2)
                    {
                        return !(cb is CellBlock3DNode);
                    }
                    else if (cb is CellBlock3DNode)
                    {
                        return ((CellBlock3DNode)cb).getSheet2() == sheet2;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 公式里面的引用是可变的,也可能是未定义的，这个要包含
        /// </summary>
        public void UpdateExpr()
        {
            // The text must be read before SetExpr, which clears _refersTo; an undefined node
            // whose text is null or empty is left unchanged.
            string refersto = GetRefersTo();
            if (!string.IsNullOrEmpty(refersto))
            {
                //重新定义下引用
                SetExpr(GetSheet().GetExpr(refersto));
                // Queued without updating formulas once the reparsed expression is in place.
                Queue(false);
            }
        }

        /// <summary>
        /// 判断是否是未定义的
        /// </summary>
        /// <returns>未定义返回true，否则返回false</returns>
        public bool IsUndefined()
        {
            return _expr == _exprUndefined;
        }

        /// <summary>
        /// 判断当前是否需要重新计算
        /// </summary>
        /// <returns>需要返回true，否则返回false</returns>
        public bool IsNeedRecalc()
        {
            return TouchFlag(Flag_NeedCalc);
        }

        /// <summary>
        /// 设置是否需要重新计算
        /// </summary>
        /// <param name="bRecalc">true重新计算</param>
        public void SetNeedRecalc(bool bRecalc)
        {
            SetFlag(Flag_NeedCalc, bRecalc);
        }

        /// <summary>
        /// 是否在计算队列中
        /// </summary>
        /// <returns>true:在被计算队列中。false:不在</returns>
        public bool IsQueued()
        {
            return TouchFlag(Flag_Queued);
        }

        /// <summary>
        /// 设置计算队列中标志
        /// </summary>
        /// <param name="bQueued">true:设定此表达式正在进行计算。false</param>
        public void SetQueued(bool bQueued)
        {
            SetFlag(Flag_Queued, bQueued);
        }

        /// <summary>
        /// 刷新表达式
        /// </summary>
        public void UpdateFormula()
        {
            //置空，下次获取时重新获取
            _refersTo = null;
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns>总是true</returns>
        public bool Calc()
        {
            // Runs the expression on the book's shared stack buffer with this node as owner;
            // NeedCalc and Queued are cleared even when the result is the null variant, so
            // GetValue then returns the null variant without running Calc again.
            _var = _expr.Execute(InnerHelper.getDeps(_book).GetStackBuffer(), this);
            SetFlag(Flag_HasValue, (_var != Variant.nullVariant));
            SetFlag(Flag_NeedCalc | Flag_Queued, false);
            return true;
        }

        /// <summary>
        /// 获取取命名对象的计算的值。
        /// </summary>
        /// <returns>表达式的计算结果</returns>
        public Variant GetValue()
        {
            Variant _v;
            // A cached value wins; otherwise calculation runs on demand only when NeedCalc is set,
            // as it is after construction or SetExpr, and a node with neither flag returns the
            // null variant.
            if (TouchFlag(Flag_HasValue))
            {
                _v = _var;
            }
            else if (TouchFlag(Flag_NeedCalc))
            {
                Calc();
                _v = _var;
            }
            else
            {
                _v = Variant.nullVariant;
            }
            return _v;
        }

        /// <summary>
        /// 设置改命名对象的预算的值
        /// </summary>
        /// <param name="value">结果值</param>
        public void SetValue(Variant value)
        {
            // Storing the null variant clears HasValue, and NeedCalc is left as it is, so a
            // pending calculation still runs on the next GetValue.
            _var = value;
            SetFlag(Flag_HasValue, _var != Variant.nullVariant);
        }
        #endregion
    }
}
