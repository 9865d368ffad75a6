/*
 * Keeps an ordered, duplicate-free list of bill id and form id pairs with a cursor, so callers can
 * step first, previous, next and last through a batch. A list holds the entries in order, and a
 * string set of ids mirrors it for duplicate checks, so Add, AppendCurrentIndex, Remove and Reset
 * change both together. The current index and the current entry move as a pair, and index -1 with
 * the default entry means nothing is selected. Navigation on an empty list returns an entry with
 * empty strings and changes nothing.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
namespace Kingdee.BOS.Core.Bill
{
	/// <summary>
	/// 单据删除、保存功能，包括单据编码返写、PEB审核、高级审核需要
	/// </summary>
	public sealed class IDList
	{
		/// <summary>
		/// 批量id
		/// </summary>
		private List<IDBill> _idList;

		/// <summary>
		/// 当前索引
		/// </summary>
		private int _currentIndex = -1;

		/// <summary>
		/// 当前单据id
		/// </summary>
		private IDBill _currentId = default(IDBill);

		/// <summary>
		/// 用于判断是否有重复的ID
		/// </summary>
		private HashSet<string> billIdSet;
		/// <summary>
		/// 集合数目
		/// </summary>
		public int Count
		{
			get
			{
				return this._idList.Count;
			}
		}

		/// <summary>
		/// 当前索引
		/// </summary>
		public int CurrentIndex
		{
			get { return _currentIndex; }
		}

		/// <summary>
		/// 当前单据Id
		/// </summary>
		public IDBill CurrentId
		{
			get { return this._currentId; }
		}

		/// <summary>
		///  是否是第一个元素
		/// </summary>
		public bool IsFirst
		{
			get
			{
				return _currentIndex == 0;
			}
		}

		/// <summary>
		/// 判断当前是否为最后一个元素
		/// </summary>
		public bool IsLast
		{
			get
			{
				// An empty list reports true, and so does the null check, although the
				// constructors and Reset never leave the list null.
				if (_idList == null || _idList.Count == 0)
					return true;
				// Example: with three entries and index 2, 3 == 2 + 1 gives true; with index -1 on
				// a non-empty list it gives false.
				return _idList.Count == _currentIndex + 1;
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public IDList()
		{
			_idList = new List<IDBill>();
			billIdSet=new HashSet<string>();
		}

		/// <summary>
		/// 带默认id生成IDList
		/// </summary>
		/// <param name="idList"></param>
		/// <param name="id"></param>
		public IDList(List<IDBill> idList, string id)
		{
			_idList=new List<IDBill>();
			billIdSet=new HashSet<string>();
			// Copies the given entries and keeps only the first entry for each id; a null list
			// throws NullReferenceException when the loop starts.
			foreach (IDBill item in idList)
			{
				if (!billIdSet.Contains(item.id))
				{
					_idList.Add(item);
					billIdSet.Add(item.id);
				}
				// Selects the entry whose id matches the requested one; if none matches, the index
				// stays -1 and the current entry stays default.
				if (item.id == id)
				{
					this._currentId = item;
					this._currentIndex =_idList.IndexOf(item);
				}
			}
		}

		/// <summary>
		/// 添加
		/// </summary>
		public void Add(string id, string formid)
		{
			IDBill idn =new IDBill(){id=id,formid=formid};
			//如果集合中不存在该单据Id则加入对应集合
			if (!billIdSet.Contains(idn.id))
			{
				_idList.Add(idn);
				billIdSet.Add(idn.id);
				this._currentId = idn;
				// A new id goes to the end and becomes current: with two entries, adding a third
				// sets the index to 2.
				this._currentIndex = this._idList.Count - 1;
				return;
			}
			this._currentId = idn;
			// An existing id only moves the cursor; IndexOf goes through IDBill.Equals, so it
			// finds the stored entry only when both id and formid match.
			this._currentIndex =_idList.IndexOf(idn);
		}
		/// <summary>
		/// 当前位置添加
		/// </summary>
		public void AppendCurrentIndex(string id, string formid)
		{
			IDBill idn =new IDBill(){id=id,formid=formid};
			//如果集合中不存在该单据Id则插入集合的当前索引位置
			if (!billIdSet.Contains(idn.id))
			{
				// The pre-increment inserts just after the current entry and moves the cursor onto
				// it: [A,B,C] at index 1 plus D gives [A,B,D,C] at index 2, and from -1 the entry
				// goes to the front.
				_idList.Insert(++_currentIndex, idn);
				billIdSet.Add(idn.id);
				this._currentId = idn;
			}
			else
 			{
				this._currentId = idn;
				this._currentIndex =_idList.IndexOf(idn);
			}
		}

		/// <summary>
		/// 删除
		/// </summary>
		public void Remove()
		{
			if (this._currentIndex < 0)
			{
				return;
			}
			// The id leaves the set as well, so the same id can be added again later.
			billIdSet.Remove(this._currentId.id);
			this._idList.RemoveAt(this._currentIndex);

			int count = this._idList.Count;
			if (count == 0)
			{
				this._currentIndex = -1;
				this._currentId = default(IDBill);
				return;
			}
			// Removing the last entry steps back to the new last one: [A,B,C] at index 2 becomes
			// [A,B] at index 1 with B current.
			if (this._currentIndex >= count)
			{
				this._currentIndex = count - 1;
				this._currentId = this._idList[this._currentIndex];
				return;
			}
			// Otherwise the same index now holds the following entry: [A,B,C] at index 0 becomes
			// [B,C] with B current.
			this._currentId = this._idList[this._currentIndex];
		}

		/// <summary>
		/// 获取前一个ID
		/// </summary>
		/// <returns></returns>
		public IDBill GetPreviousId()
		{
			IDBill bk = GetBlankIDBill();
			if(_idList.Count==0) {
				return bk;
			} else if (this._currentIndex > 0)
			{
				this._currentId = this._idList[--_currentIndex];
				return this._currentId;
			}
			// At index 0 or -1 the cursor stays put and a blank entry comes back, whereas
			// GetNextId at the end returns the current entry again.
			return bk;
		}

		/// <summary>
		/// 获取下一个ID
		/// </summary>
		/// <returns></returns>
		public IDBill GetNextId()
		{
			if (_idList.Count==0) {
				return GetBlankIDBill();
			}
			// From -1 this moves to index 0; at the last entry the cursor stays and the current
			// entry is returned again.
			if (this._currentIndex < this._idList.Count - 1)
			{
				this._currentId = this._idList[this._currentIndex = this._currentIndex + 1];
			}
			return this._currentId;
		}

		/// <summary>
		/// 获取第一个ID   
		/// </summary>
		/// <returns></returns>
		public IDBill GetFirstId()
		{
			if (_idList.Count==0) {
				return GetBlankIDBill();
			}
			if (this._currentIndex > 0)
			{
				this._currentIndex = 0;
				this._currentId = this._idList[this._currentIndex];
			}

			return this._currentId;
		}

		/// <summary>
		/// 获取最后一个ID
		/// </summary>
		/// <returns></returns>
		public IDBill GetLastId()
		{
			if (_idList.Count==0) {
				return GetBlankIDBill();
			}
			if (this._currentIndex < this._idList.Count - 1)
			{
				this._currentIndex = _idList.Count - 1;
				this._currentId = this._idList[this._currentIndex];
			}
			return this._currentId;
		}

		/// <summary>
		/// 获取空的IDBill
		/// </summary>
		/// <returns></returns>
		private IDBill GetBlankIDBill()
        {
			// Empty strings, unlike the null fields of default(IDBill) used when nothing is
			// selected.
			return new IDBill(){id="",formid=""};
        }

		/// <summary>
		/// 重置
		/// </summary>
		public void Reset()
		{
			// Replaces both collections and clears the cursor, which gives the same state as the
			// parameterless constructor.
			_idList = new List<IDBill>();
			billIdSet=new HashSet<string>();
			_currentIndex = -1;
			_currentId = default(IDBill);
		}
	}

	/// <summary>
	/// 单据ID结构
	/// </summary>
	public struct IDBill
	{
		/// <summary>
		/// id
		/// </summary>
		public string id;

		/// <summary>
		/// formid
		/// </summary>
		public string formid;

		/// <summary>
		/// 自定义相等比较
		/// </summary>
		public override bool Equals(object obj)
		{
			// A null argument is never equal; an argument of any other type makes the unboxing
			// cast below throw InvalidCastException.
			if (obj == null)
				return false;
			IDBill idbil=(IDBill)obj;
			// String == compares by value and ordinally; List.IndexOf reaches this method through
			// the default equality comparer.
			if (id == idbil.id && formid == idbil.formid)
				return true;
			return false;
		}
	}
}
