/*
 * Lets a kernel plug-in evaluate custom condition rows against one state's execution context.
 */
using System.Collections.Generic;
using Kingdee.BOS.Condition;

namespace Kingdee.BOS.Workflow.Kernel.Condition
{
  /// <summary>
  /// 条件检查的内核插件接口
  /// </summary>
  public interface IConditionExecutorPlugIn
  {
    void Execute(MapStateContext flowSateContext,List<CustomizeConditionRow> customizeConditionList);
  }
}
