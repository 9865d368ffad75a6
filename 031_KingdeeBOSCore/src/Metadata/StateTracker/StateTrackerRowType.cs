/*
 * Defines the dynamic row type of a reconciliation table. The type and its alias are named after
 * the table, FId and FAmount are registered up front, and the per-state properties are added later
 * by StateTrackerElement and picked out again by their StatePropertyAttribute tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
  /// <summary>
  /// 钩稽规则表类型定义
  /// </summary>
  [Serializable]
  public class StateTrackerRowType : DynamicObjectType
    {

    /// <summary>
    /// 按钩稽表名建类型（类型名与表别名都取表名），并登记 FId 与 FAmount 两个属性；状态属性由钩稽元素随后登记
    /// </summary>
    public StateTrackerRowType(string tableName)
      : base(tableName, null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute { Alias = tableName })
    {
      _idProperty = RegisterSimpleProperty("FId", typeof(long), 0L, false, new SimplePropertyAttribute(true));
      _amountProperty = RegisterSimpleProperty("FAmount", typeof(decimal), 0m, false, new SimplePropertyAttribute());
    }

    #region Properties

    /// <summary>
    /// FId
    /// </summary>
    [NonSerialized]
    private DynamicProperty _idProperty;

    /// <summary>
    /// FId
    /// </summary>
    public DynamicProperty IdProperty
    {
      get { return _idProperty; }
    }

    /// <summary>
    /// FAmount
    /// </summary>
    [NonSerialized]
    private DynamicProperty _amountProperty;

    /// <summary>
    /// FAmount
    /// </summary>
    public DynamicProperty AmountProperty
    {
      get { return _amountProperty; }
    }

    /// <summary>
    /// 状态字段集合
    /// </summary>
    private ReadOnlyCollection<DynamicProperty> _statesProperties;

    /// <summary>
    /// 状态字段集合
    /// </summary>
    public ReadOnlyCollection<DynamicProperty> StatesProperties
    {
      get
      {
        // Cached on first read, so reading it before every state property is registered freezes a
        // list that lacks the later ones.
        if (_statesProperties == null)
        {
          // The capacity leaves out the two fixed properties, FId and FAmount.
          List<DynamicProperty> properties = new List<DynamicProperty>(Properties.Count - 2);
          properties.AddRange(this.Properties.Where(p => p.IsDefined(typeof(StatePropertyAttribute), false)).ToList());
          _statesProperties = new ReadOnlyCollection<DynamicProperty>(properties);
        }
        return _statesProperties;
      }
    }
    #endregion

    protected override void OnDeserialization(object sender)
    {
      // The two handle fields are [NonSerialized], so they are looked up again by the names the
      // constructor registered.
      base.OnDeserialization(sender);
      _idProperty = this.Properties["FId"];
      _amountProperty = this.Properties["FAmount"];
    }

  }
}
