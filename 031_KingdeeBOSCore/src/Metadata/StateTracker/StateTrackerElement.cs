/*
 * Holds a state-reconciliation definition, made up of its states, the links between them and the
 * group formulas, and derives from it the dynamic types for reconciliation rows. The row type is
 * built from TableName and gets one complex property per state, typed by a shared DbIdentifierType
 * and tagged with StatePropertyAttribute, and a snapshot type is built alongside it from the
 * derived snapshot table name. The three types are cached together and built lazily on first read.
 * It also answers two queries over the states: the end state among a given set, and the link
 * between two states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Collections.ObjectModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using SheetSnapshotType = Kingdee.BOS.Core.BusinessFlow.SheetSnapshotType;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
  /// <summary>
  /// 状态钩稽基础资料
  /// </summary>
  [Serializable]
  [DataEntityType]
  public class StateTrackerElement : Element
  {
    #region SimpleProperties

    /// <summary>
    /// SubSystemID
    /// </summary>
    private string _subSystemID;

    /// <summary>
    /// SubSystemID
    /// </summary>
    [SimpleProperty]
    public string SubSystemID
    {
      get { return _subSystemID; }
      set { _subSystemID = value; }
    }


    #endregion

    #region CollectionProperties

    /// <summary>
    /// 状态集合
    /// </summary>
    private BusinessStateElementCollection _states;

    /// <summary>
    /// 状态集合
    /// </summary>
    [CollectionProperty]
    public BusinessStateElementCollection States
    {
      get
      {
        if (_states == null)
        {
          _states = new BusinessStateElementCollection(this);

        }
        return _states;
      }
    }

    /// <summary>
    /// 单据连接集合
    /// </summary>
    private StateLinkElementCollection _links;

    /// <summary>
    /// 单据连接集合
    /// </summary>
    [CollectionProperty]
    public LazyKeyedCollection<string, StateLinkElement> Links
    {
      get
      {
        if (_links == null)
        {
          // Passing this tracker lets each link's Parent resolve back here, which EndInit and
          // GroupFormula depend on.
          _links = new StateLinkElementCollection(this);

        }
        return _links;
      }

    }

    private System.Collections.ObjectModel.Collection<GroupFormula> _groupFormulas = new System.Collections.ObjectModel.Collection<GroupFormula>();

    [CollectionProperty]
    public System.Collections.ObjectModel.Collection<GroupFormula> GroupFormulas
    {
      get { return _groupFormulas; }
      set { _groupFormulas = value; }
    }
    #endregion

    #region 动态类型生成
    /// <summary>
    /// 数据库表名
    /// </summary>
    [SimpleProperty]
    public string TableName { get; set; }

    /// <summary>
    /// 快照表名称
    /// </summary>
    public string SnapshotTableName
    {
      get
      {
        if (string.IsNullOrEmpty(TableName)) {
          return string.Empty;
        } else {
          // For example, TableName T_ABC gives T_ABCSNAP; a null or empty TableName gives an empty
          // string.
          return TableName + "SNAP";
        }
      }
    }

    /// <summary>
    /// 创建状态钩稽规则实例
    /// </summary>
    /// <returns></returns>
    public DynamicObject CreateStateTrackerRow()
    {
      // Reading the type property builds the types on first use, so this throws
      // ArgumentNullException when TableName is null or empty.
      return StateTrackerDynamicObjectType.CreateInstance();
    }

    /// <summary>
    /// 创建状态钩稽规则标识类型
    /// </summary>
    /// <returns></returns>
    protected virtual DbIdentifierType CreateDbIdentifierType()
    {
      return new DbIdentifierType();
    }

    /// <summary>
    /// 创建状态钩稽规则类型
    /// </summary>
    protected virtual StateTrackerRowType CreateStateTrackerRowType()
    {
      return new StateTrackerRowType(TableName);
    }

    /// <summary>
    /// 创建整单钩稽快照类型
    /// </summary>
    protected virtual SheetSnapshotType CreateSheetSnapshotType()
    {
      return new SheetSnapshotType(SnapshotTableName);
    }

    /// <summary>
    /// 重建状态钩稽动态对象类型
    /// </summary>
    protected virtual StateTrackerRowType BuildDynamicObjectType()
    {
      if (string.IsNullOrEmpty(TableName)) {
        throw new ArgumentNullException("TableName");
      }

      StateTrackerRowType dt = CreateStateTrackerRowType();

      // The identifier type must exist before the loop, since every state property uses it as its
      // item type; all states share this one instance.
      _identifierDtCache = CreateDbIdentifierType();

      _sheetSnapshotDtCache = CreateSheetSnapshotType();

      //先遍历注册状态动态属性
      foreach (BusinessStateElement state in States)
      {
        // The returned property is stored on the state, and the StatePropertyAttribute tag is what
        // StateTrackerRowType.StatesProperties filters on.
        state.StateProperty = dt.RegisterComplexProperty(state.Key, _identifierDtCache, true, new StatePropertyAttribute());
      }

      return dt;
    }

    /// <summary>
    /// 重建动态对象类型
    /// </summary>
    public void ReBuildDynamicObjectType()
    {
      // Replaces all three cached types. Nothing in this class calls it again when TableName or
      // States change, so callers must do that after editing them.
      _dtCache = BuildDynamicObjectType();
    }

    private StateTrackerRowType _dtCache;

    private DbIdentifierType _identifierDtCache;

    private SheetSnapshotType _sheetSnapshotDtCache;
    #endregion

    /// <summary>
    /// 状态钩稽动态类型
    /// </summary>
    public StateTrackerRowType StateTrackerDynamicObjectType
    {
      get
      {
        // Each of the three type getters rebuilds every cache, not just its own.
        if(_dtCache == null) {
          ReBuildDynamicObjectType();
        }
        return _dtCache;
      }
    }

    /// <summary>
    /// 状态标识类型
    /// </summary>
    public DbIdentifierType DbIdentifierType
    {
      get
      {
        if (_identifierDtCache == null)
        {
          ReBuildDynamicObjectType();
        }
        return _identifierDtCache;
      }
    }

    /// <summary>
    /// 整单钩稽快照类型
    /// </summary>
    public SheetSnapshotType SheetSnapshotType
    {
      get
      {
        if (_sheetSnapshotDtCache == null)
        {
          ReBuildDynamicObjectType();
      }
        return _sheetSnapshotDtCache;
      }
    }

    #region 业务扩展

    /// <summary>
    /// 根据传入状态获取截止状态：返回排在最后的状态
    /// </summary>
    /// <param name="states"></param>
    /// <returns></returns>
    public BusinessStateElement FindEndState(IEnumerable<string> states) {

      if (states == null) {
        throw new ArgumentOutOfRangeException(ResManager.LoadKDString("必须包含钩稽的状态集合，请检查上游程序。", "002022030011863", Resource.SubSystemType.BOS));
      }
      var list = new List<string>(states);
      if (list.Count == 0) {
        throw new ArgumentOutOfRangeException(ResManager.LoadKDString("必须包含钩稽的状态集合，请检查上游程序。", "002022030011863", Resource.SubSystemType.BOS)); 
      }
      // Seeds the result so that a one-key input returns that key without entering the loop.
      string endStateKey = list[0];
      // Each pass keeps list[0] and drops later keys that are not in list[0]'s GetAllNextStates.
      // One survivor means list[0] is the end and two survivors mean the second one is; otherwise
      // list[0] is dropped and the next key is tried. For example, with next states A→{B,C} and
      // B→{C}, input [A,B,C] keeps all three, drops A, then [B,C] keeps C and returns C; input
      // [C,A], where C's next states lack A, drops A and returns C.
      while (list.Count > 1) {
        var state = States[list[0]];
        var nextStates = state.GetAllNextStates();
        for (int i = list.Count-1; i > 0; i--) {
          var current = list[i];
          if(!nextStates.ContainsKey(current)){
            list.RemoveAt(i);
          }
        }
        if (list.Count == 1) {
          endStateKey = list[0];
          break;
        } else {
          if (list.Count == 2) {
            endStateKey = list[1];
            break;
          }
          list.RemoveAt(0);
        }
      }

      return States[endStateKey];
    }

    /// <summary>
    /// 根据起止状态获取钩稽关系链
    /// </summary>
    /// <param name="sourceStateKey"></param>
    /// <param name="targetStateKey"></param>
    /// <returns></returns>
    public StateLinkElement GetLinkByState(string sourceStateKey, string targetStateKey) {
      // Compares the links' resolved state keys, so links whose states were never resolved only
      // match null arguments; the first match wins and null means no link was found.
      var link = this.Links.Where(p => p.SourceStateKey == sourceStateKey && p.TargetStateKey == targetStateKey).FirstOrDefault();
      return link;
    }

    /// <summary>
    /// 根据起止状态获取钩稽关系链
    /// </summary>
    /// <param name="sourceState"></param>
    /// <param name="targetState"></param>
    /// <returns></returns>
    public StateLinkElement GetLinkByState(Metadata.StateTracker.BusinessStateElement sourceState, Metadata.StateTracker.BusinessStateElement targetState) {
      // Compares the state references themselves, so the arguments must be the same instances the
      // links resolved in EndInit.
      var link = this.Links.Where(p => p.SourceState == sourceState && p.TargetState == targetState).FirstOrDefault();
      return link;
    }
    #endregion
  }
}
