/*
 * Schedules and runs recalculation of ICalculable nodes. Queue puts a changed node, then its
 * dependents breadth-first, into one calculation list. Calc walks that list, wrapping each node's
 * Calc in a call stack and a cycle-check set, and repeats whole passes while the parameter buffer
 * reports pending queries. CalcReferTo evaluates a referenced node inside that frame: it reports
 * ExprErr.Circle when the node is already on the cycle stack, and throws StackOverflowException
 * once DEPS_CALLSTACK_OVERFLOW calls are nested, which Calc recovers from. Parsers and operand
 * stacks are pooled for reuse through the two buffers.
 */
using System;
using System.Collections;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model
{
	public class Dependents
	{
		private readonly Dependents.ParserBuffer _parserBuffer;
		private readonly Dependents.ExprOPStackBuffer _stackBuffer;
		private readonly FunctionManager _funcManager;
		private readonly Dependents.ParameterBuffer _paramBuffer;
		private readonly ArrayList _calcList;
		private readonly ObjectStack _callStack;
		private readonly Dependents.HashStack _cycCheck;
		private bool _bA1Style;
		private static int DEPS_CALLSTACK_OVERFLOW = 1000;
		private IBatchMethodQuery2 _batchListener2;
		/// <summary>
		/// Pool of Parser instances: Recycle clears a parser and keeps it, and GetInstance reuses
		/// the last one kept or builds a new one. Every parser handed out gets this buffer's own
		/// A1-style flag, which starts true and is separate from Dependents.IsA1Style.
		/// </summary>
		public class ParserBuffer : Stack
		{
			private bool _bA1Style = true;
			public void Recycle(Parser psr)
			{
				psr.Clear();
				this.Push(psr);
			}
			public Parser GetInstance()
			{
				Parser parser;
				if (this.Count == 0)
				{
					parser = new Parser(this._bA1Style);
				}
				else
				{
					parser = (Parser)this.Pop();
					parser.IsA1Style = this._bA1Style;
				}
				return parser;
			}
		}
		public class ExprOPStackBuffer : ObjectStack
		{
			private Dependents _deps;
			/// <summary>
			/// A pooled stack keeps the Dependents it was built with; the argument only reaches a
			/// newly built stack, and is remembered for getDeps.
			/// </summary>
			public Dependents.ExprOPStack GetInstance(Dependents deps)
			{
				this._deps = deps;
				Dependents.ExprOPStack result;
				if (this.Count == 0)
				{
					result = new Dependents.ExprOPStack(deps);
				}
				else
				{
					result = (Dependents.ExprOPStack)this.Pop();
				}
				return result;
			}
			public void Recycle(Dependents.ExprOPStack stk)
			{
				stk.Clear();
				this.Push(stk);
			}
			public Dependents getDeps()
			{
				return this._deps;
			}
		}
		public class ExprOPStack
		{
			private static int StackInitSize = 8;
			private Variant[] _array;
			private int _count;
			private Dependents _deps;
			public ExprOPStack(Dependents depends)
			{
				this._array = new Variant[Dependents.ExprOPStack.StackInitSize];
				this._count = 0;
				this._deps = depends;
			}
			public Dependents.ParameterBuffer getParameterBuffer()
			{
				return this._deps._paramBuffer;
			}
			/// <summary>
			/// Grows by half when full, truncated: capacity 8 becomes 12, then 18, then 27.
			/// </summary>
			public void Push(Variant var)
			{
				if (this._count + 1 > this._array.Length)
				{
					Variant[] array = new Variant[(int)((double)this._array.Length * 1.5)];
					Array.Copy(this._array, 0, array, 0, this._count);
					this._array = array;
				}
				this._array[this._count++] = var;
			}
			/// <summary>
			/// Returns null when the stack held nothing.
			/// </summary>
			public Variant Pop()
			{
				int count;
				this._count = (count = this._count) - 1;
				if (count > 0)
				{
					return this._array[this._count];
				}
				return null;
			}
			public void Clear()
			{
				this._count = 0;
			}
		}
		public class ParameterBuffer
		{
			private Hashtable _values = new Hashtable();
			private Hashtable _queries = new Hashtable();
			private Dependents _depends;
			internal ParameterBuffer(Dependents depends)
			{
				this._depends = depends;
			}
			public void clear()
			{
				this._values.Clear();
				this._queries.Clear();
			}
			/// <summary>
			/// Returns false when nothing is pending, which ends Calc's pass loop; otherwise it
			/// resolves the pending queries and returns true so Calc runs another pass. With a
			/// batch listener, all queries go to it in one call. Without one, each entry maps a
			/// listener to a table of string keys and SortedParameterArray results. Each entry
			/// whose QueryOne succeeds is merged into _values, storing a new key's array or calling
			/// InsertAll on the one already there.
			/// </summary>
			public bool Query()
			{
				if (this._queries.Count == 0)
				{
					return false;
				}
				if (this._depends._batchListener2 != null)
				{
					this._depends._batchListener2.BatchMethodQuery(this._queries);
				}
				else
				{
					IDictionaryEnumerator enumerator = this._queries.GetEnumerator();
					while (enumerator.MoveNext())
					{
						DictionaryEntry dictionaryEntry = enumerator.Entry;
						if (this.QueryOne((IBatchMethodQuery2)dictionaryEntry.Key, (Hashtable)dictionaryEntry.Value))
						{
							Hashtable hashtable = (Hashtable)dictionaryEntry.Value;
							System.Collections.IEnumerator enumerator2 = hashtable.GetEnumerator();
							while (enumerator2.MoveNext())
							{
								DictionaryEntry dictionaryEntry2 = (DictionaryEntry)enumerator2.Current;
								string text = (string)dictionaryEntry2.Key;
								SortedParameterArray sortedParameterArray = (SortedParameterArray)dictionaryEntry2.Value;
								SortedParameterArray sortedParameterArray2 = (SortedParameterArray)this._values[text];
								if (sortedParameterArray2 == null)
								{
									this._values[text] = sortedParameterArray;
								}
								else
								{
									sortedParameterArray2.InsertAll(sortedParameterArray);
								}
							}
						}
					}
				}
				this._queries.Clear();
				return true;
			}
			private bool QueryOne(IBatchMethodQuery2 batchListener, Hashtable bag)
			{
				return false;
			}
			private void putParameter(string methodName, Parameter param)
			{
			}
			public object getValue(ExprMethod em, object[] args, IComparable owner)
			{
				return null;
			}
		}
		/// <summary>
		/// Stack that mirrors its items in a hashtable, so Contains is a key lookup, while the
		/// stack keeps entry order for the circular-reference report.
		/// </summary>
		private class HashStack
		{
			private Hashtable _hashSet;
			private ObjectStack _stack;
			public HashStack()
			{
				this._hashSet = new Hashtable();
				this._stack = new ObjectStack();
			}
			public void Push(object obj)
			{
				this._hashSet[obj] = null;
				this._stack.Push(obj);
			}
			public void Pop()
			{
				this._hashSet.Remove(this._stack.Pop());
			}
			public bool Contains(object obj)
			{
				return this._hashSet.ContainsKey(obj);
			}
			public void clear()
			{
				if (this.Count != 0)
				{
					this._hashSet.Clear();
					this._stack.Clear();
				}
			}
			public ObjectStack getStack()
			{
				return this._stack;
			}
			public int Count
			{
				get
				{
					return this._stack.Count;
				}
			}
		}
		public Dependents()
		{
			this._parserBuffer = new Dependents.ParserBuffer();
			this._stackBuffer = new Dependents.ExprOPStackBuffer();
			this._funcManager = new FunctionManager();
			this._paramBuffer = new Dependents.ParameterBuffer(this);
			this._calcList = new ArrayList();
			this._callStack = new ObjectStack();
			this._cycCheck = new Dependents.HashStack();
			this._bA1Style = false;
		}
		public void Clear()
		{
			this._parserBuffer.Clear();
			this._stackBuffer.Clear();
			this._paramBuffer.clear();
			this._calcList.Clear();
			this._callStack.Clear();
			this._cycCheck.clear();
		}
		public Dependents.ParserBuffer GetParserBuffer()
		{
			return this._parserBuffer;
		}
		public Dependents.ExprOPStackBuffer GetStackBuffer()
		{
			return this._stackBuffer;
		}
		public bool IsA1Style
		{
			get
			{
				return this._bA1Style;
			}
			set
			{
				this._bA1Style = value;
			}
		}
		public FunctionManager GetFunctionManager()
		{
			return this._funcManager;
		}
		public void SetBatchListener2(IBatchMethodQuery2 batchListener)
		{
			this._batchListener2 = batchListener;
		}
		public void ClearParameterBuffer()
		{
			this._paramBuffer.clear();
		}
		/// <summary>
		/// Returns how many nodes were appended. A node whose IsQueued is true yields 0, though
		/// UpdateFormula has already run on it when asked. The node itself goes in only if it needs
		/// recalc, but every dependent reached is forced. Example: if A's references hold B and B's
		/// hold C, Queue(A, true, false) appends A (when dirty), then B from A's references, then C
		/// when the scan reaches B, and returns 3.
		/// </summary>
		public int Queue(ICalculable referTo, bool queueRefer, bool updateFormula)
		{
			if (updateFormula)
			{
				referTo.UpdateFormula();
			}
			if (referTo.IsQueued())
			{
				return 0;
			}
			int num = 0;
			num += this.AppendDepToCalcList(referTo, false, updateFormula);
			if (!queueRefer)
			{
				return num;
			}
			object obj = null;
			object blockRefs3D = null;
			// A cell's references come from its two Remove methods. A named node's are cleared
			// after reading, so its set is expanded once. Any other node contributes none.
			if (referTo is KDCell)
			{
				KDCell kDCell = (KDCell)referTo;
				obj = kDCell.RemoveBlockRefs();
				blockRefs3D = kDCell.Remove3DBlockRefs();
			}
			else
			{
				if (referTo is NamedObjectNode)
				{
					NamedObjectNode namedObjectNode = (NamedObjectNode)referTo;
					obj = namedObjectNode.GetRefs();
					namedObjectNode.SetRefs(null);
				}
			}
			if (obj == null && blockRefs3D == null)
			{
				return num;
			}
			// Breadth-first walk: the calculation list doubles as the work queue, and nextQueued marks
			// the next queued node whose references are still to be expanded.
			int nextQueued = this._calcList.Count;
			while (obj != null || blockRefs3D != null)
			{
				num += this.AppendDepListToCalcList(obj, updateFormula);
				num += this.AppendDepListToCalcList(blockRefs3D, updateFormula);
				while (nextQueued < this._calcList.Count)
				{
					referTo = (ICalculable)this._calcList[nextQueued++];
					if (referTo is KDCell)
					{
						KDCell kDCell2 = (KDCell)referTo;
						obj = kDCell2.RemoveBlockRefs();
						blockRefs3D = kDCell2.Remove3DBlockRefs();
					}
					else
					{
						if (referTo is NamedObjectNode)
						{
							NamedObjectNode namedObjectNode2 = (NamedObjectNode)referTo;
							obj = namedObjectNode2.GetRefs();
							namedObjectNode2.SetRefs(null);
							blockRefs3D = null;
						}
						else
						{
							obj = null;
							blockRefs3D = null;
						}
					}
					// Stops scanning as soon as a node yields references, so they are appended
					// before the scan resumes from nextQueued.
					if (obj != null || blockRefs3D != null)
					{
						break;
					}
				}
			}
			return num;
		}
		/// <summary>
		/// A reference list is either a single node or a SortedObjectArray of nodes; each entry is
		/// appended with recalc forced.
		/// </summary>
		private int AppendDepListToCalcList(object depList, bool updateFormula)
		{
			if (depList == null)
			{
				return 0;
			}
			int num = 0;
			if (depList is ICalculable)
			{
				num += this.AppendDepToCalcList((ICalculable)depList, true, updateFormula);
			}
			else
			{
				SortedObjectArray sortedObjectArray = (SortedObjectArray)depList;
				for (int i = 0; i < sortedObjectArray.Size; i++)
				{
					num += this.AppendDepToCalcList((ICalculable)sortedObjectArray.GetAt(i), true, updateFormula);
				}
			}
			return num;
		}
		/// <summary>
		/// Sets the recalc and queued flags as it appends, optionally refreshing the formula first.
		/// </summary>
		private int AppendDepToCalcList(ICalculable node, bool bForceReCalc, bool updateFormula)
		{
			if (bForceReCalc || node.IsNeedRecalc())
			{
				node.SetNeedRecalc(true);
				if (updateFormula)
				{
					node.UpdateFormula();
				}
				this._calcList.Add(node);
				node.SetQueued(true);
				return 1;
			}
			return 0;
		}
		/// <summary>
		/// Nodes not needing recalc are skipped. The pushes are not undone if Calc throws; Calc's
		/// StackOverflowException handler clears both stacks itself.
		/// </summary>
		protected void CalcNode(ICalculable node)
		{
			if (node.IsNeedRecalc())
			{
				this._callStack.Push(node);
				this._cycCheck.Push(node);
				node.Calc();
				this._cycCheck.Pop();
				this._callStack.Pop();
			}
		}
		/// <summary>
		/// The cycle set is reset at the start of each pass. Count is re-read every iteration, so
		/// entries appended mid-pass are still calculated in that pass. The result is the final
		/// list length, including entries re-added during overflow recovery, and the list is then
		/// emptied.
		/// </summary>
		public int Calc()
		{
			if (this._calcList.Count == 0)
			{
				return 0;
			}
			int num;
			ICalculable node;
			do
			{
				this._cycCheck.clear();
				num = 0;
				while (num < this._calcList.Count)
				{
					try
					{
						node = (ICalculable)this._calcList[num];
						this.CalcNode(node);
						num++;
					}
					catch (StackOverflowException)
					{
						this._calcList.AddRange(this._callStack.ToArray());
						this._callStack.Clear();
						this._cycCheck.clear();
					}
				}
			}
			while (this._paramBuffer.Query());
			int count = this._calcList.Count;
			this._calcList.Clear();
			return count;
		}
		/// <summary>
		/// When referTo is already being calculated further up, the error carries the chain of node
		/// strings from the outermost node to the innermost.
		/// </summary>
		public void CalcReferTo(ICalculable referTo)
		{
			if (this._cycCheck.Contains(referTo))
			{
				ArrayList arrayList = new ArrayList();
				ObjectStack stack = this._cycCheck.getStack();
				int i = 0;
				int count = stack.Count;
				while (i < count)
				{
					arrayList.Add(stack[i].ToString());
					i++;
				}
				ExprErr.goError(ExprErr.Circle, arrayList);
			}
			// Once 1000 calls are nested, the chain unwinds back to Calc, which resumes it from
			// the list instead of recursing deeper.
			if (this._callStack.Count >= Dependents.DEPS_CALLSTACK_OVERFLOW)
			{
				throw new StackOverflowException();
			}
			this.CalcNode(referTo);
		}
		/// <summary>
		/// Innermost node currently being calculated, or null outside a calculation.
		/// </summary>
		public object getCurrentCalcNode()
		{
			if (this._callStack.Count != 0)
			{
				return this._callStack[this._callStack.Count - 1];
			}
			return null;
		}
	}
}
