/*
 * Prepares a run that starts from chosen entry instances. The constructor resolves the keys
 * against the instance's Entries at once. The found instances are pushed onto a new stack and
 * removed from Entries, and Pendings is cleared. With an empty key list the stack is empty, which
 * MapSchedular's jump and discard entry points reject.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.Kernel.Runtime
{
    internal class DiscardDataHandler : AbstractDataHandler
    {
        private List<string> _entryStateInstanceKeys;
        private List<IMapStateInstance> _entryStateInstances;

        public DiscardDataHandler(IMapInstance mapInstance, CompiledTransitionMap compiledMap 
            , List<string> entryStateInstanceKeys) : base(mapInstance, compiledMap)
        {
            _entryStateInstanceKeys = entryStateInstanceKeys;
            // Resolved in the constructor, so an unknown key throws WorkflowKernelException before
            // MapData is built or any state changes.
            _entryStateInstances = GetEntryStateInstance(MapInstance, _entryStateInstanceKeys);
        }

        protected override Stack<IMapStateInstance> PrepareStack()
        {
            var stack = base.PrepareStack();
            foreach (var es in _entryStateInstances)
            {
                // Pushed in key order, so the instance for the last key ends on top.
                stack.Push(es);
            }
            return stack;
        }

        protected override IMapInstance PrepareMapInstance()
        {
            var instance = MapInstance;

            foreach (var es in _entryStateInstances)
            {
                // Changes the caller's instance in place rather than a copy, since instance is the
                // same reference as MapInstance.
                instance.Entries.Remove(es);
            }

            instance.Pendings.Clear();

            return instance;
        }


        private static List<IMapStateInstance> GetEntryStateInstance(IMapInstance mapInstance
            , List<string> stateInstanceKeys)
        {
            var mapStateInstances = new List<IMapStateInstance>();
            foreach (var statInstanceKey in stateInstanceKeys)
            {
                var inst = mapInstance.Entries.FirstOrDefault(msi => msi.StateInstanceId == statInstanceKey);
                if (inst == null)
                {
                    throw new WorkflowKernelException(ResManager.LoadKDString("StateInstanceKey对应的实例在Entries中不存在, InstanceKey = ", "002530030017203", SubSystemType.WF, new object[0]) + statInstanceKey);
                }
                mapStateInstances.Add(inst);
            }
            return mapStateInstances;
        }




    }
}
