/*
 * Fans each write-off plug-in event out to a list of registered plug-ins. Registration only
 * appends to one internal list. Each Fire method passes the same args object to every plug-in in
 * registration order, so a change one plug-in makes to the args is seen by later plug-ins and by
 * the caller.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn.Args;

namespace IxbeNo.Core.MFG.PLN.WriteOff.PlugIn
{
    public class WriteOffPlugInProxy
    {
        private List<IWriteOffServicePlugIn> plugIns;

        protected List<IWriteOffServicePlugIn> PlugIns { get { return this.plugIns; } }

        public WriteOffPlugInProxy()
        {
            this.plugIns = new List<IWriteOffServicePlugIn>();
        }

        public void RegisterPlugIns(List<IWriteOffServicePlugIn> list)
        {
            // AddRange keeps duplicates, so a plug-in registered twice is called twice per event.
            this.plugIns.AddRange(list);
        }

        public void RegisterPlugIn(IWriteOffServicePlugIn plugIn)
        {
            this.PlugIns.Add(plugIn);
        }

        public void FireOnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e)
        {
            // The loop variable is typed as the plug-in interface, so every registered
            // implementation is called whether or not it derives from the abstract base class.
            foreach (IWriteOffServicePlugIn plugin in PlugIns)
            {
                plugin.OnPrepareMemDataPolicy(e);
            }
        }

        public void FireOnPrepareQueryObject(PrepareQueryObjectEventArgs e)
        {
            foreach (IWriteOffServicePlugIn plugin in PlugIns)
            {
                plugin.OnPrepareQueryObject(e);
            }
        }

        public void FireBeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e)
        {
            foreach (IWriteOffServicePlugIn plugin in PlugIns)
            {
                // The loop does not stop when a plug-in sets Cancel; every plug-in still runs, and
                // the caller must read e.Cancel afterwards.
                plugin.BeforeExecuteDataPolicy(e);
            }
        }

        public void FireAfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e)
        {
            foreach (IWriteOffServicePlugIn plugin in PlugIns)
            {
                plugin.AfterExecuteDataPolicy(e);
            }
        }
    }
}
