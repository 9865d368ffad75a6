/*
 * Prepares resumption of one idled entry. The constructor finds the entry with the given
 * StateInstanceId, which becomes the only item on the stack. That entry is removed from Entries
 * and Pendings is cleared. When run, MapStateExecutor resumes the instance from its
 * LastActionEventId.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
    internal class IdleDataHandler : AbstractDataHandler
    {
        private string StateInstanceKey;
        private IMapStateInstance EntryStateInstance;

        public IdleDataHandler(IMapInstance mapInstance, CompiledTransitionMap compiledMap, string stateInstanceKey) : base(mapInstance, compiledMap)
        {
            StateInstanceKey = stateInstanceKey;
            // Looked up here so an unknown key throws WorkflowKernelException before MapData is
            // built or the instance is changed.
            EntryStateInstance = GetEntryStateInstance(MapInstance, StateInstanceKey);
        }

        protected override Stack<IMapStateInstance> PrepareStack()
        {
            var stack = base.PrepareStack();
            stack.Push(EntryStateInstance);
            return stack;
        }

        protected override IMapInstance PrepareMapInstance()
        {
            var instance = MapInstance;

            instance.Entries.Remove(EntryStateInstance);
            instance.Pendings.Clear();

            return instance;
        }


        private static IMapStateInstance GetEntryStateInstance(IMapInstance mapInstance
            , string stateInstanceKey)
        {
            // First match by StateInstanceId; with duplicate ids only the first is used.
            var instance = mapInstance.Entries.FirstOrDefault(msi => msi.StateInstanceId == stateInstanceKey);
            if (instance == null)
            {
                throw new WorkflowKernelException(ResManager.LoadKDString("StateInstanceKey对应的实例在Entries中不存在, InstanceKey = ", "002530030017203", SubSystemType.WF, new object[0]) + stateInstanceKey);
            }
            return instance;
        }
    }
}
