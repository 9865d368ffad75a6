/*
 * Declares the dynamic type for a whole-sheet reconciliation snapshot, with handles for the row's
 * unique CId property and for the XML snapshot of the reconciliation rule.
 */
using System;

using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
  /// <summary>
  /// 整单钩稽快照表类型定义
  /// </summary>
  [Serializable]
  public class SheetSnapshotType : DynamicObjectType
  {
    private DynamicProperty _cIdProperty;
    private DynamicProperty _xmlBodyProperty;

    /// <summary>
    /// 行唯一属性
    /// </summary>
    public DynamicProperty CIdProperty
    {
      get { return _cIdProperty; }
    }

    /// <summary>
    /// 钩稽规则xml快照
    /// </summary>
    public DynamicProperty XmlBodyProperty
    {
      get { return _xmlBodyProperty; }
    }

  }
}
