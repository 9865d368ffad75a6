/*
 * Configures how one reconciliation state appears in a state view. It records which view field
 * holds the state and which fields write back, close an entry or close the whole record, along
 * with the close threshold and the push high limit. Each object-valued setter keeps a matching key
 * string in step, and the key strings are the properties marked for serialization.
 * FieldOrConstItem holds either a field or a constant, and the threshold setters store whichever
 * one is present as the key string.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
  /// <summary>
  /// 状态字段配置
  /// </summary>
  [Serializable]
  [DataEntityType]
  public class ViewStateElement : Element
  {
    /// <summary>
    /// 创建状态项配置
    /// </summary>
    public ViewStateElement()
      : base()
    {
      // A fresh lowercase GUID gives each new item its own Key. The defaults only set the key
      // strings, so CloseLowerLimitField and PushHighLimitField stay null until they are assigned.
      this.Key = Guid.NewGuid().ToString().ToLowerInvariant();
      this.CloseLowerLimitFieldKeyOrConst = "100";
      this.PushHighLimitFieldKeyOrConst = "0";
      this.ViewStateType = 1;
    }

    /// <summary>
    /// 钩稽组名称
    /// </summary>
    public string LinkGroup
    {
      get;
      set;
    }

    /// <summary>
    /// 状态关联的Key
    /// </summary>
    [SimpleProperty]
    public string StateKey
    {
      get;
      set;
    }

    /// <summary>
    /// 状态名称
    /// </summary>
    public string StateName
    {
      get;
      set;
    }

    /// <summary>
    /// 状态标识对应状态视图中的字段Key
    /// </summary>
    [SimpleProperty]
    public string ViewFieldKey
    {
      get;
      set;
    }

    /// <summary>
    /// 回写字段Key，可为空
    /// </summary>
    [SimpleProperty]
    public string WriteBackFieldKey
    {
      get;
      set;
    }

    /// <summary>
    /// 分录闭合字段Key，可为空
    /// </summary>
    [SimpleProperty]
    public string EntryCloseFieldKey
    {
      get;
      set;
    }

    private Field _entryCloseField;

    public Field EntryCloseField
    {
      get
      {
        return _entryCloseField;
      }
      set
      {
        _entryCloseField = value;
        // Clearing the field leaves an empty-string key, not null.
        this.EntryCloseFieldKey = value != null ? value.Key : String.Empty;
      }
    }

    /// <summary>
    /// 闭合字段Key，可为空
    /// </summary>
    [SimpleProperty]
    public string CloseFieldKey
    {
      get;
      set;
    }

    private Field _closeField;

    /// <summary>
    /// 闭合字段，可为空
    /// </summary>
    public Field CloseField
    {
      get
      {
        return _closeField;
      }
      set
      {
        _closeField = value;
        //同步更新字段
        this.CloseFieldKey = value != null ? value.Key : String.Empty;
      }
    }

    /// <summary>
    /// 闭合阈值字段Key或常量
    /// </summary>
    [SimpleProperty]
    public string CloseLowerLimitFieldKeyOrConst
    {
      get;
      set;
    }

    private FieldOrConstItem _closeLowerLimitField;

    /// <summary>
    /// 闭合阈值字段
    /// </summary>
    public FieldOrConstItem CloseLowerLimitField
    {
      get
      {
        return _closeLowerLimitField;
      }
      set
      {
        if (value != null)
        {
          _closeLowerLimitField = value;
          // A set Field wins over ConstValue; with neither set, the key string becomes null.
          this.CloseLowerLimitFieldKeyOrConst = value.Field != null ? value.Field.Key : value.ConstValue;
        }
        else
        {
          // Assigning null restores the default constant 100, so after any assignment the getter
          // returns an item, never null.
          _closeLowerLimitField = new FieldOrConstItem();
          _closeLowerLimitField.ConstValue = "100";
          this.CloseLowerLimitFieldKeyOrConst = "100";
        }
      }
    }

    /// <summary>
    /// 上高限字段
    /// </summary>
    [SimpleProperty]
    public string PushHighLimitFieldKeyOrConst
    {
      get;
      set;
    }

    private FieldOrConstItem _pushHighLimitField;

    /// <summary>
    /// 上高限字段
    /// </summary>
    public FieldOrConstItem PushHighLimitField
    {
      get
      {
        return _pushHighLimitField;
      }
      set
      {
        if (value != null)
        {
          _pushHighLimitField = value;
          this.PushHighLimitFieldKeyOrConst = value.Field != null ? value.Field.Key : value.ConstValue;
        }
        else
        {
          // Same pattern as the close threshold, with the default constant 0.
          _pushHighLimitField = new FieldOrConstItem();
          _pushHighLimitField.ConstValue = "0";
          this.PushHighLimitFieldKeyOrConst = "0";
        }
      }
    }

    /// <summary>
    /// 状态字段类型
    /// </summary>
    [DefaultValue(1)]
    [SimpleProperty]
    public int ViewStateType
    {
      get;
      set;
    }

  }

  /// <summary>
  /// 字段或常量项
  /// </summary>
  [Serializable]
  public class FieldOrConstItem
  {

    /// <summary>
    /// 字段
    /// </summary>
    public Field Field
    {
      get;
      set;
    }

    /// <summary>
    /// 常量
    /// </summary>
    public string ConstValue
    {
      get;
      set;
    }

    /// <summary>
    /// 用于属性绑定
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // Binding shows the field's text when one is set, and otherwise the constant, which may be
      // null.
      if (Field != null)
      {
        return this.Field.ToString();
      }
      else
      {
        return ConstValue;
      }
    }

  }
}
