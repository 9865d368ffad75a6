/*
 * Bundles what a scheduler run starts from: the compiled map, the map instance and the stack of
 * state instances to execute, all set once in the constructor and read-only afterwards.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
  /// <summary>
  /// 调度器的起始数据：编译后的流程图、流程图实例及执行栈
  /// </summary>
  internal class MapData
  {
    public MapData(CompiledTransitionMap compiledMap, IMapInstance mapInstance, Stack<IMapStateInstance> stack)
    {
      CompiledMap = compiledMap;
      MapInstance = mapInstance;
      Stack = stack;
    }

    public CompiledTransitionMap CompiledMap { get; private set; }

    public IMapInstance MapInstance { get; private set; }

    public Stack<IMapStateInstance> Stack { get; private set; }
  }
}
