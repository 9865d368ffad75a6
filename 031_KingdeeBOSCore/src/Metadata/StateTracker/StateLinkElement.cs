/*
 * Models the reconciliation metadata that joins two business states. GroupFormula holds a
 * condition formula keyed by source state and group name, and StateLinkElement is one link from a
 * source state to a target state within a group, optionally reversed. While a link is being loaded
 * it only stores state keys, and in EndInit it turns them into BusinessStateElement references by
 * looking them up in the owning tracker's States, which it reaches through the collection it
 * belongs to. After that the key properties read back from the resolved states, and the link's
 * formula is found in the tracker's GroupFormulas by matching key and group.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Kingdee.BOS.Collections.ObjectModel;
using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Core.Metadata.StateTracker
{
  /// <summary>
  /// 钩稽组
  /// </summary>
  [Serializable]
  [DataEntityType]
  public class GroupFormula : Element
  {
    /// <summary>
    /// 钩稽组对应的起始状态
    /// </summary>
    [SimpleProperty]
    public string SourceStateKey { get; set; }

    /// <summary>
    /// 钩稽组名称
    /// </summary>
    [SimpleProperty]
    public string LinkGroup { get; set; }

    /// <summary>
    /// 钩稽组条件公式
    /// </summary>
    [SimpleProperty]
    [DefaultValue("")]
    public string Formula { get; set; }
  }

  /// <summary>
  /// 状态连接元素
  /// </summary>
  [Serializable]
  [DataEntityType]
  public class StateLinkElement : Element, ISupportInitialize {

    #region Fields...

    /// <summary>
    /// 钩稽组名称
    /// </summary>
    private string _linkGroup;

    /// <summary>
    /// 是否反向钩稽
    /// </summary>
    private bool _isReverse;

    /// <summary>
    /// 起始状态
    /// </summary>
    private string _sourceStateKey;

    /// <summary>
    /// 目标状态
    /// </summary>
    private string _targetStateKey;

    /// <summary>
    /// 起始状态
    /// </summary>
    private Metadata.StateTracker.BusinessStateElement _sourceState;

    /// <summary>
    /// 目标状态
    /// </summary>
    private Metadata.StateTracker.BusinessStateElement _targetState;

    #endregion;

    /// <summary>
    /// 钩稽组名称
    /// </summary>
    [SimpleProperty]
    [DefaultValue(null)]
    public string LinkGroup {
      get { return _linkGroup; }
      set
      {
        //将空串转成null。否则在序列化的时候会多一项LinkGroup=""
        if (value == string.Empty) {
          value = null;
        }
        _linkGroup = value;
      }
    }

    /// <summary>
    /// 是否反向钩稽
    /// </summary>
    [SimpleProperty]
    [DefaultValue(false)]
    public bool IsReverse {
      get { return _isReverse; }
      set { _isReverse = value; }
    }

    /// <summary>
    /// 起始状态
    /// </summary>
    [SimpleProperty]
    [DefaultValue(null)]
    public string SourceStateKey {
      // The key is read from the resolved state, not from the stored key, so it stays null until
      // EndInit or the SourceState setter supplies a state, and it is null when the stored key had
      // no match in the tracker.
      get
      {
        if (_sourceState != null)
          return _sourceState.Key;

        return null;
      }
      set
      {
        // Only the raw key is kept here; it takes effect when EndInit resolves it.
        _sourceStateKey = value;
          }
          }

    /// <summary>
    /// 目标状态
    /// </summary>
    [SimpleProperty]
    [DefaultValue(null)]
    public string TargetStateKey {
      // Same rule as SourceStateKey: null until a target state has been resolved.
      get
      {
        if (_targetState != null)
          return _targetState.Key;

        return null;
      }
      set {
        _targetStateKey = value;
      }
    }

    /// <summary>
    /// 起始状态
    /// </summary>
    public Metadata.StateTracker.BusinessStateElement SourceState {
      get { return _sourceState; }
      set
      {
        ValidateStateElement(value);

        _sourceState = value;
          }
      }

      /// <summary>
      /// 校验状态元素
      /// </summary>
      /// <param name="value"></param>
      private void ValidateStateElement(Metadata.StateTracker.BusinessStateElement value)
    {
    }

    /// <summary>
    /// 目标状态
    /// </summary>
    public Metadata.StateTracker.BusinessStateElement TargetState {
      get { return _targetState; }
      set
      {
        _targetState = value;
      }
    }

    /// <summary>
    /// 钩稽组条件公式
    /// </summary>
    public GroupFormula GroupFormula {
      get
      {
        // Matches on the resolved source key and the group name; when several formulas match, the
        // first is used, and a null group matches only a formula whose LinkGroup is also null, not
        // an empty one.
        var gf = Parent.GroupFormulas.FirstOrDefault(t => t.SourceStateKey == this.SourceStateKey && t.LinkGroup == this.LinkGroup);
        if (gf == null) {
          return null;
        }
        return gf;
      }
    }

    #region ISupportInitialize Members

    void ISupportInitialize.BeginInit() {
    }

    void ISupportInitialize.EndInit()
    {
      // Both lookups go through the tracker reached via Parent; with no parent, or with a key
      // missing from States, the state stays null.
      _sourceState = GetStateByKey(this._sourceStateKey);
      _targetState = GetStateByKey(this._targetStateKey);
    }

        #endregion

        /// <summary>
        /// 通过状态Key获取对象
        /// </summary>
        /// <param name="stateKey"></param>
        /// <returns></returns>
        private BusinessStateElement GetStateByKey(string stateKey)
    {
            if (string.IsNullOrEmpty(stateKey)) {
        return null;
      }

      var tracker = this.Parent;
      BusinessStateElement state;
      if (tracker != null && tracker.States.TryGetValue(stateKey, out state)) {
        return state;
      }

      return null;
    }

    /// <summary>
    /// 创建状态连接元素
    /// </summary>
    public StateLinkElement()
      : base() {
    }

    /// <summary>
    /// 父类
    /// </summary>
    public StateTrackerElement Parent
    {
      get
      {
        // The parent is whatever object the containing collection registered for this item;
        // anything other than a StateTrackerElement gives null.
        object parent = CollectionWithParent<StateLinkElement>.GetItemParent(this);
        return parent as StateTrackerElement;
      }
    }

  }
}
