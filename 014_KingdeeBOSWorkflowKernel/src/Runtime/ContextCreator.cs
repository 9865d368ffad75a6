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
        public static MapStateContext CreateMapStateContext(MapContext context, CompiledMapState mapState, IMapStateInstance stateInstance)
        {
            // This path always builds a normal context (isPre is false), never a pre-execution
            // one.
            var ctx = new MapStateContext(context, mapState, stateInstance, false);
            return ctx;
        }
    }
}
