/*
 * Dispatches customized condition rows to condition-checking plugins, creating one plugin from the
 * type named by each distinct ConditionClass and handing it that class's rows with the state
 * context.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Condition;

namespace Kingdee.BOS.Workflow.Kernel.Condition
{
  /// <summary>
  /// 自定义条件的执行代理：按条件行的条件类加载条件检查插件，由插件计算各行的条件结果
  /// </summary>
  internal class ConditionExecutorProxy : IConditionExecutorPlugIn
  {
    public void Execute(MapStateContext flowSateContext, List<CustomizeConditionRow> customizeConditionList)
    {
      // 同一条件类的行交给同一个插件实例，按行出现的顺序
      foreach (var group in customizeConditionList
        .Where(row => !string.IsNullOrWhiteSpace(row.ConditionClass))
        .GroupBy(row => row.ConditionClass))
      {
        // A fresh plugin instance is created for each class on every call.
        var plugIn = TypesContainer.CreateInstance<IConditionExecutorPlugIn>(group.Key);
        plugIn.Execute(flowSateContext, group.ToList());
      }
    }
  }
}
