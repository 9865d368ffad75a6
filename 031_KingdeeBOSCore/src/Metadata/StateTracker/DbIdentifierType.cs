/*
 * Describes the dynamic type that identifies one business record under a tracked state: the table
 * it lives in, its row Id and CId, and its audit and invalid flags held as integers.
 * StateTrackerElement uses it as the item type of the complex property it registers for each
 * state, so every state column of a tracker row holds one of these identifier objects. The
 * property handles live in non-serialized fields, so the constructor fills them once and
 * OnDeserialization fills them again by name.
 */
using System;

using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
  /// <summary>
  /// 基础信息标识定义
  /// </summary>
  [Serializable]
  public class DbIdentifierType : DynamicObjectType
  {

    #region IDynamicObjectType Properties

    /// <summary>
    /// 表ID
    /// </summary>
    [NonSerialized]
    private DynamicProperty _tableIdProperty;

    /// <summary>
    /// 表ID
    /// </summary>
    public DynamicProperty TableIdProperty
    {
      get { return _tableIdProperty; }
    }

    /// <summary>
    /// 行ID
    /// </summary>
    [NonSerialized]
    private DynamicProperty _idProperty;

    /// <summary>
    /// 行ID
    /// </summary>
    public DynamicProperty IdProperty
    {
      get { return _idProperty; }
    }

    /// <summary>
    /// 行CID
    /// </summary>
    [NonSerialized]
    private DynamicProperty _cidProperty;

    /// <summary>
    /// 行CID
    /// </summary>
    public DynamicProperty CIdProperty
    {
      get { return _cidProperty; }
    }

    /// <summary>
    /// 是否已审核
    /// </summary>
    [NonSerialized]
    private DynamicProperty _isAuditProperty;

    /// <summary>
    /// 是否已审核
    /// </summary>
    public DynamicProperty IsAuditProperty
    {
      get { return _isAuditProperty; }
    }

    /// <summary>
    /// 是否已作废
    /// </summary>
    [NonSerialized]
    private DynamicProperty _isInvalidProperty;

    /// <summary>
    /// 是否已作废
    /// </summary>
    public DynamicProperty IsInvalidProperty
    {
      get { return _isInvalidProperty; }
    }

    #endregion

    public DbIdentifierType()
      : base("DbIdentifier")
    {
      // The names registered here are the keys OnDeserialization looks up, so renaming one means
      // renaming both.
      _tableIdProperty = RegisterSimpleProperty("TableId", typeof(Int32));
      _idProperty = RegisterSimpleProperty("Id", typeof(Int64));
      _cidProperty = RegisterSimpleProperty("CId", typeof(String));
      _isAuditProperty = RegisterSimpleProperty("IsAudit", typeof(Int32));
      _isInvalidProperty = RegisterSimpleProperty("IsInvalid", typeof(Int32));
    }

    protected override void OnDeserialization(object sender)
    {
      // The handle fields are [NonSerialized] and come back null, so they are read again from
      // Properties after the base type has restored its property list.
      base.OnDeserialization(sender);
      _tableIdProperty = this.Properties["TableId"];
      _idProperty = this.Properties["Id"];
      _cidProperty = this.Properties["CId"];
      _isAuditProperty = this.Properties["IsAudit"];
      _isInvalidProperty = this.Properties["IsInvalid"];
    }

  }
}
