/*
 * Builds a MapStateContext for a state and its instance by calling its constructor; isPre defaults
 * to false, the value MapStateExecutor uses outside its pre-execution path.
 */
namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
    /// <summary>
    /// 上下文创建工具
    /// </summary>
    public static class ContextCreator
    {
        /// <summary>
        /// 创建节点上下文
        /// </summary>
        public static MapStateContext CreateMapStateContext(MapContext context, CompiledMapState mapState, IMapStateInstance stateInstance, bool isPre = false)
        {
            var ctx = new MapStateContext(context, mapState, stateInstance, isPre);
            return ctx;
        }
    }
}
