/*
 * Prepares a retry after a failure: the stack is rebuilt from Pendings with FailureItem on top,
 * and then the failure fields and Pendings are cleared on the instance.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
    internal class FailureDataHandler : AbstractDataHandler
    {


        public FailureDataHandler(IMapInstance mapInstance, CompiledTransitionMap compiledMap) : base(mapInstance, compiledMap)
        {
        }


        protected override Stack<IMapStateInstance> PrepareStack()
        {
            var stack = new Stack<IMapStateInstance>(MapInstance.Pendings);
            // Pushed last so the failed instance runs again before any pending one.
            stack.Push(MapInstance.FailureItem);
            return stack;
        }

        protected override IMapInstance PrepareMapInstance()
        {
            var instance = base.PrepareMapInstance();

            instance.Pendings.Clear();
            instance.FailureItem = null;
            instance.FailureMessage = null;
            instance.FailureOutInfo = null;

            return instance;
        }
    }
}
