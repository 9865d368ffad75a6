/*
 * Retrieve builds a new CompiledTransitionMap on each call; nothing is cached.
 */
namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
    internal static class MapCompileHelper
    {
        public static CompiledTransitionMap Retrieve(ITransitionMap map)
        {
            return new CompiledTransitionMap(map);
        }
    }
}
