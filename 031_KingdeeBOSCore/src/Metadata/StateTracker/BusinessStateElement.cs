/*
 * Defines a business state node of a state tracker, with its canvas position and caption, and a
 * collection keyed by state key that holds such nodes. A node finds its tracker through Parent,
 * and all navigation reads Parent.Links. Direct successors and predecessors are the links whose
 * source or target is this node, compared by reference. GetAllNextStates and GetAllPreviousStates
 * walk those links depth-first into a dictionary keyed by state key, which keeps each state once
 * and stops cycles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Collections.ObjectModel;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
    /// <summary>
    /// 业务状态元素定义，如此处的“审核中、审核通过、审核驳回”定义
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Key = {Key}")]
    [DataEntityType]
    public class BusinessStateElement : Element
    {
        #region Construct

        public BusinessStateElement() : base()
        {
        }

        /// <summary>
        /// 初始化状态构造函数
        /// </summary>
        /// <param name="key"></param>
        public BusinessStateElement(string key)
            : base(key)
        {
        }

        #endregion

        private float _x;
        /// <summary>
        /// 该状态的在设计期“状态跟踪器”画布中的坐标位置x值
        /// </summary>
        [SimpleProperty]
        public float X
        {
            get { return _x; }
            set { _x = value; }
        }
        private float _y;
        /// <summary>
        /// 该状态的在设计期“状态跟踪器”画布中的坐标位置y值
        /// </summary>
        [SimpleProperty]
        public float Y
        {
            get { return _y; }
            set { _y = value; }
        }


        /// <summary>
        /// 业务状态元素标题
        /// </summary>
        [SimpleProperty]
        public LocaleValue Caption
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the parent business state tracker element.
        /// 状态跟踪器节点
        /// </summary>
        public StateTrackerElement Parent
        {
            get
            {
                // The "as" cast yields null when the owner is not a StateTrackerElement; the
                // navigation methods below need a non-null Parent, since they read Parent.Links
                // directly.
                object parentObject = CollectionWithParent<BusinessStateElement>.GetItemParent(this);

                StateTrackerElement parent = parentObject as StateTrackerElement;
                return parent;
            }
        }

        /// <summary>
        /// 获取所有当前状态可以到达的下级状态节点
        /// </summary>
        /// <returns></returns>
        public IEnumerable<BusinessStateElement> GetNextStates()
        {
            // Links without a target are ignored. Two links to the same target return that target
            // twice.
            return Parent.Links.Where(p => (p.SourceState == this) && (p.TargetState != null)).Select(p => p.TargetState);
        }

        /// <summary>
        /// 获取所有当前状态，可以到达的指定组的下级状态节点
        /// </summary>
        /// <param name="linkGroup"></param>
        /// <returns></returns>
        public IEnumerable<BusinessStateElement> GetNextStates(string linkGroup)
        {
            // An empty group name becomes null, so "" selects links whose LinkGroup is null; other
            // names use ordinal string equality.
            if (linkGroup == string.Empty)
                linkGroup = null;
            return Parent.Links.Where(p => (p.SourceState == this) && (p.TargetState != null) &&
                (p.LinkGroup == linkGroup)).Select(p => p.TargetState);
        }

        /// <summary>
        /// 获取所有当前状态的直接上级状态，如此处│审核中->审核通过，状态过程的“审核中”就是“审核通过”的上级状态
        /// </summary>
        /// <returns></returns>
        public IEnumerable<BusinessStateElement> GetPreviousStates()
        {
            return Parent.Links.Where(p => (p.TargetState == this) && (p.SourceState != null)).Select(p => p.SourceState);
        }

        /// <summary>
        /// 获取所有当前状态的上级状态，如此处│审核中->审核通过，状态过程的“审核中”就是“审核通过”的上级状态
        /// </summary>
        public Dictionary<string, BusinessStateElement> GetAllPreviousStates()
        {
            Dictionary<string, BusinessStateElement> stateDict = new Dictionary<string, BusinessStateElement>();
            var curStateKey = Key;
            // The callback excludes the current state's key, so a cycle back to this state neither
            // adds it nor loops. For A→B→C→A, calling this on C adds B, then A, and stops at C:
            // the result is {B, A}.
            AddPreviousStatesToList(stateDict, o => !o.Key.Equals(curStateKey));
            return stateDict;
        }

        /// <summary>
        /// Depth-first; a state is stored and descended into only when the callback accepts it and
        /// its key is not yet in the dictionary.
        /// </summary>
        private void AddPreviousStatesToList(Dictionary<string, BusinessStateElement> dict, Func<BusinessStateElement, bool> findContinueCallback)
        {
            var previousStates = GetPreviousStates();
            foreach (var s in previousStates)
            {
                if (findContinueCallback(s) && !dict.ContainsKey(s.Key))
                {
                    // A state already collected is skipped, so a state reached by two paths is
                    // stored and walked once.
                    dict[s.Key] = s;
                    s.AddPreviousStatesToList(dict, findContinueCallback);
                }
            }
        }

        /// <summary>
        /// 获取当前状态下的所有下级状态，比如获取当前状态为“审核中”的所有下级状态
        /// </summary>
        public Dictionary<string, BusinessStateElement> GetAllNextStates()
        {
            Dictionary<string, BusinessStateElement> stateDict = new Dictionary<string, BusinessStateElement>();
            var curStateKey = Key;
            // Mirrors GetAllPreviousStates. With links A→B, B→C and B→A, calling this on A yields
            // {B, C}; A itself is excluded.
            AddNextStatesToList(stateDict, o => !o.Key.Equals(curStateKey));
            return stateDict;
        }

        private void AddNextStatesToList(Dictionary<string, BusinessStateElement> dict, Func<BusinessStateElement, bool> findContinueCallback)
        {
            var nextStates = GetNextStates();
            foreach (var s in nextStates)
            {
                if (findContinueCallback(s) && !dict.ContainsKey(s.Key))
                {
                    dict[s.Key] = s;
                    s.AddNextStatesToList(dict, findContinueCallback);
                }
            }
        }



        

        /// <summary>
        /// 得到所有跳转线
        /// </summary>
        /// <remarks>
        /// <para>
        /// 所有起点为本状态的跳转线。
        /// </para>
        /// </remarks>
        /// <returns>所有跳转线的列表。</returns>
        public IEnumerable<StateLinkElement> GetNextLinks()
        {
            // Same filter as GetNextStates, returning the links instead of their targets.
            return Parent.Links.Where(p => (p.SourceState == this) && (p.TargetState != null));
        }

        /// <summary>
        /// 程序使用的状态属性名称，由元数据加载程序自动生成，用于绑定ＵＩ控件等
        /// </summary>
        public DynamicProperty StateProperty { get; internal set; }
    }

    /// <summary>
    /// Keyed by each state's Key; the internal constructor passes the owning tracker to the base
    /// collection as its parent.
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BusinessStateElementCollection : LazyKeyedCollection<string, BusinessStateElement>
    {
        #region Construct

		internal BusinessStateElementCollection(StateTrackerElement parent)
			: base((IEqualityComparer<string>)null, new List<BusinessStateElement>(), parent)
		{
		}

        #endregion

        protected override string GetKeyForItem(BusinessStateElement item)
        {
            return item.Key;
        }
    }
}
