using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.StateTracker
{
  /// <summary>
  /// 钩稽状态元信息特性
  /// </summary>
  [Serializable, AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  [JsonWithInstClassName]
  public sealed class StatePropertyAttribute : System.Attribute
    {
    }
  }
