/*
 * Holds one compiled formula as a flat queue of nodes in postfix order and offers three uses of
 * it. Execute runs every node in turn against an operand stack borrowed from a buffer and returns
 * the single value left on top, turning any exception into an error Variant. GetMethodState scans
 * the node types once and caches a bitmask of the kinds of calls and references the formula
 * contains. GetDecodeList rebuilds infix order from the postfix queue using a stack of node lists,
 * and Decode joins each node's text to produce the formula source again.
 */
using System;
using System.Collections;
using System.Text;
using Kingdee.BOS.Resource;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    public class Expr
    {
        /// <summary>
        /// Bit flags combined by GetMethodState: CONSTANT is the zero value, meaning no method call
        /// or range reference was found, and the other three each occupy their own bit so they can
        /// be OR-ed together.
        /// </summary>
        public static readonly int CONSTANT = 0;
        public static readonly int INNERMETHOD = 1;
        public static readonly int EXTERNMETHOD = 2;
        public static readonly int RANGEREF = 4;

        /// <summary>
        /// Operands come before the operator or method that consumes them, which is why Execute can
        /// run the queue left to right on one stack.
        /// </summary>
        private IExprNode[] _nodeQueue;
        private bool _isSyntaxError;
        /// <summary>
        /// Cached result of GetMethodState; -1 marks it as not yet computed, which is why both
        /// constructors set it and GetCopy carries a computed value over.
        /// </summary>
        private int _methodState;

        public Expr(ArrayList nodes, bool isSyntaxError)
        {
            // Each element of the list is cast to IExprNode, so a list holding anything else
            // throws InvalidCastException here.
            _nodeQueue = new IExprNode[nodes.Count];
            object[] objs = nodes.ToArray();
            for (int i = 0; i < nodes.Count; i++)
            {
                _nodeQueue[i] = (IExprNode)objs[i];
            }
            _methodState = -1;
            _isSyntaxError = isSyntaxError;
        }

        public Expr(IExprNode[] nodes, bool isSyntaxError)
        {
            _nodeQueue = new IExprNode[nodes.Length];
            // The array is copied, so later changes to the caller's array do not reach this
            // expression; the node objects themselves are shared, not cloned.
            Array.Copy(nodes, 0, _nodeQueue, 0, _nodeQueue.Length);
            _methodState = -1;
            _isSyntaxError = isSyntaxError;
        }

        public Expr GetCopy()
        {
            // The array is copied here and again in the constructor; either way both expressions
            // end up referring to the same node objects.
            IExprNode[] nodes = new IExprNode[_nodeQueue.Length];
            Array.Copy(_nodeQueue, 0, nodes, 0, _nodeQueue.Length);
            // Carrying the cached method state over spares the copy a rescan of its nodes.
            return new Expr(nodes, _isSyntaxError) { _methodState = _methodState };
        }

        public int GetMethodState()
        {
            // Computed only on the first call; later calls return the cached mask. Custom type 5
            // sets INNERMETHOD, 4 sets EXTERNMETHOD and 7 sets RANGEREF, while other types add
            // nothing. Example: a queue holding one node of type 4 and one of type 7 gives 2 | 4 =
            // 6. The scan direction does not change the result because the bits are only OR-ed.
            if (_methodState < 0)
            {
                _methodState = CONSTANT;
                for (int i = _nodeQueue.Length - 1; i >= 0; i--)
                {
                    int type = _nodeQueue[i].GetCustomType();
                    if (type == 5)
                    {
                        _methodState |= INNERMETHOD;
                    }
                    else if (type == 4)
                    {
                        _methodState |= EXTERNMETHOD;
                    }
                    else if (type == 7)
                    {
                        _methodState |= RANGEREF;
                    }
                }
            }
            return _methodState;
        }

        public bool IsSyntaxError
        {
            get { return _isSyntaxError; }
        }

        public IExprNode[] GetNodes()
        {
            return _nodeQueue;
        }

        public bool Equals(object obj)
        {
            // Cheap rejections come first (same reference, then hash codes, then lengths), and
            // only then are the nodes compared one by one with their own Equals.
            if (this == obj)
            {
                return true;
            }
            else if (obj is Expr)
            {
                Expr e = (Expr)obj;
                if (GetHashCode() != e.GetHashCode())
                {
                    return false;
                }
                IExprNode[] nodes = e._nodeQueue;
                if (_nodeQueue.Length != nodes.Length)
                {
                    return false;
                }
                // The length is rounded down to a multiple of four, minus one; the first loop
                // compares blocks of four from that index downward and the second covers the
                // leftover tail. Example: 10 nodes give lastIndex 7, so indexes 4 to 7 and 0 to 3
                // are checked in blocks, then 8 and 9 one by one.
                int lastIndex = (_nodeQueue.Length & (~3)) - 1;
                for (int i = lastIndex; i >= 0; i -= 4)
                {
                    if (!_nodeQueue[i - 3].Equals(nodes[i - 3])
                        || !_nodeQueue[i - 2].Equals(nodes[i - 2])
                        || !_nodeQueue[i - 1].Equals(nodes[i - 1])
                        || !_nodeQueue[i].Equals(nodes[i]))
                    {
                        return false;
                    }
                }

                for (int i = lastIndex + 1; i < _nodeQueue.Length; i++)
                {
                    if (!_nodeQueue[i].Equals(nodes[i]))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public Variant Execute(ExprOPStackBuffer stackBuffer, object exprOwner)
        {
            // A null or empty queue yields the null variant without taking a stack from the
            // buffer.
            if (_nodeQueue == null || _nodeQueue.Length == 0)
            {
                return Variant.nullVariant;
            }
            Variant var;
            // The stack comes from the caller's buffer and goes back through Recycle at the end,
            // so the buffer, not this expression, owns it.
            ExprOPStack exprStack = stackBuffer.GetInstance(stackBuffer.getDeps());
            try
            {
                for (int i = 0; i < _nodeQueue.Length; i++)
                {
                    _nodeQueue[i].Action(exprStack, exprOwner);
                }
                // After a well-formed postfix run the value on top of the stack is the formula's
                // value.
                var = exprStack.Pop();
            }
            catch (SyntaxErrorException eoe)
            {
                // Cleared before Recycle so leftover operands from a failed run are not seen by
                // the next user of this stack.
                exprStack.Clear();
                if (eoe.getErrorCode() == ExprErr.BadValue)
                {
                    // For a BadValue error the extra data is replaced with a localized message
                    // followed by the original extra data in parentheses; that extra data is cast
                    // to string here.
                    eoe.setExtData(ResManager.LoadKDString("公式中所用的某个值是错误的数据类型。(", "002410030020861", Kingdee.BOS.Resource.SubSystemType.BOS) + (string)eoe.getExtData() + ")");
                }
                // Errors become an ordinary result value with type code 13, so callers get them
                // through the return value rather than as exceptions.
                var = new Variant(eoe, 13);
            }
            catch (Exception e)
            {
                exprStack.Clear();
                var = new Variant(e, 13);
            }
            stackBuffer.Recycle(exprStack);
            return var;
        }

        public ArrayList GetDecodeList()
        {
            ArrayList arrayList;
            // Each entry on arrayListStack is either a list of nodes already in infix order or a
            // bare left-paren marker. Example for the queue [a, b, PLUS]: a and b each push a
            // one-node list, PLUS pops [b] and puts itself in front to get [+, b], and because its
            // ParameterCount is 2 it also puts the next list down in front, giving [a, +, b].
            // Custom types missing from the switch, such as 8 from ExprArray, add nothing.
            ObjectStack arrayListStack = new ObjectStack();
            ObjectStack exprstack = new ObjectStack();
            // Counts type-9 nodes not yet matched by a later method node; while it is above zero,
            // groups closed by a type-3 node get a COMMA between their lists.
            int arrayfunclevel = 0;
            for (int i = 0; i < _nodeQueue.Length; i++)
            {
                arrayList = null;
                IExprNode node = _nodeQueue[i];
                switch (node.GetCustomType())
                {
                    // Custom types 6 and 7 are operands, and each starts a list of its own.
                    case 6:
                    case 7:
                        arrayList = new ArrayList();
                        arrayList.Add(node);
                        break;
                    case 1:
                    case 4:
                    case 5:
                        // A unary operator such as NEG, or a method node, takes only the list on
                        // top, so [x, NEG] becomes [-, x] and a method's name lands in front of
                        // its argument group.
                        arrayList = (ArrayList)arrayListStack.Pop();
                        arrayList.Insert(0, node);
                        if (node is ExprOperator)
                        {
                            if (((ExprOperator)node).ParameterCount == 2)
                            {
                                arrayList.InsertRange(0, (ArrayList)arrayListStack.Pop());
                            }
                        }
                        else if (arrayfunclevel > 0)
                        {
                            arrayfunclevel--;
                        }
                        break;
                    case 3:
                        // The left paren is pushed bare as a marker so the closing case knows
                        // where to stop unwinding.
                        if (node == ExprOperator.LP)
                        {
                            arrayListStack.Push(node);
                        }
                        else
                        {
                            // Each list popped is pushed onto exprstack in reverse, so popping
                            // exprstack later restores left-to-right order; LP is pushed last and
                            // ends the loop. Example with arrayfunclevel above zero and stack [LP,
                            // L1, L2]: the rebuilt list reads LP, L1, COMMA, L2, then the closing
                            // node.
                            int level = 0;
                            while (arrayListStack.Count != 0)
                            {
                                object o = arrayListStack.Pop();
                                if (o is ArrayList)
                                {
                                    if (level > 0)
                                    {
                                        exprstack.Push(ExprOperator.COMMA);
                                    }
                                    ArrayList list = (ArrayList)o;
                                    for (int t = list.Count - 1; t >= 0; t--)
                                    {
                                        exprstack.Push(list[t]);
                                    }
                                }
                                else
                                {
                                    if (level > 0 && o != ExprOperator.LP)
                                    {
                                        exprstack.Push(ExprOperator.COMMA);
                                    }
                                    exprstack.Push(o);
                                    if (o == ExprOperator.LP) break;
                                }
                                if (arrayfunclevel > 0)
                                {
                                    level++;
                                }
                            }
                            arrayList = new ArrayList();
                            while (exprstack.Count != 0)
                            {
                                arrayList.Add(exprstack.Pop());
                            }
                            arrayList.Add(node);
                        }
                        break;
                    case 2:
                        {
                            // A type-2 node is appended to the list on top when there is one; when
                            // the top is the bare LP marker it starts a new list instead.
                            object o = arrayListStack.Peek();
                            if (o is ArrayList)
                            {
                                arrayList = (ArrayList)arrayListStack.Pop();
                            }
                            else
                            {
                                arrayList = new ArrayList();
                            }
                            arrayList.Add(node);
                            break;
                        }
                    case 9:
                        // No list is pushed for this node; it only raises the level that makes the
                        // closing case insert commas.
                        arrayfunclevel++;
                        break;
                }
                if (arrayList != null)
                {
                    arrayListStack.Push(arrayList);
                }
            }

            arrayList = null;
            if (arrayListStack.Count > 0)
            {
                arrayList = new ArrayList(_nodeQueue.Length);
                for (int i = 0, size = arrayListStack.Count; i < size; i++)
                {
                    object o = arrayListStack[i];
                    if (o is IExprNode)
                    {
                        arrayList.Add(o);
                    }
                    else
                    {
                        ArrayList list = (ArrayList)o;
                        for (int j = 0, jj = list.Count; j < jj; j++)
                        {
                            arrayList.Add(list[j]);
                        }
                    }
                }
            }
            return arrayList;
        }

        public string Decode(object exprDomain, object owner)
        {
            // Stays null when the decode list is null or empty; otherwise it becomes each node's
            // text concatenated in infix order.
            string st = null;

            ArrayList nodes = GetDecodeList();
            if (nodes != null && nodes.Count > 0)
            {
                StringBuilder expressions = new StringBuilder();
                for (int i = 0, ii = nodes.Count; i < ii; i++)
                {
                    expressions.Append(((IExprNode)nodes[i]).Decode(exprDomain, owner));
                }
                st = expressions.ToString();
            }
            return st;
        }
    }
}
