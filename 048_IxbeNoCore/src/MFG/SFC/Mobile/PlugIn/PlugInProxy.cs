/*
 * Fans each data-policy event out to a list of registered IServicePlugIn instances. Plug-ins are
 * added one at a time or in bulk and kept in registration order. Each Fire method loops over them
 * and passes the same argument object, so a later plug-in sees changes made by earlier ones. No
 * loop stops early, not even FireBeforeExecuteDataPolicy when Cancel has been set.
 */
using System.Collections.Generic;
using IxbeNo.Core.MFG.SFC.Mobile.PlugIn;
using IxbeNo.Core.MFG.SFC.Mobile.PlugIn.Args;

namespace IxbeNo.Core.MFG.SFC.Mobile.PlugIn
{
    public class PlugInProxy
    {
        List<IServicePlugIn> plugIns;

        protected List<IServicePlugIn> PlugIns
        {
            get { return this.plugIns; }
        }

        public PlugInProxy()
        {
            this.plugIns = new List<IServicePlugIn>();
        }

        public void RegisterPlugIns(List<IServicePlugIn> list)
        {
            // AddRange throws on a null list. Duplicates are kept, so such a plug-in receives each
            // event twice.
            this.plugIns.AddRange(list);
        }

        public void RegisterPlugIn(IServicePlugIn plugIn)
        {
            this.PlugIns.Add(plugIn);
        }

        public void FireOnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e)
        {
            foreach (IServicePlugIn plugIn in this.PlugIns)
            {
                plugIn.OnPrepareMemDataPolicy(e);
            }
        }

        public void FireOnPrepareQueryObject(PrepareQueryObjectEventArgs e)
        {
            foreach (IServicePlugIn plugIn in this.PlugIns)
            {
                plugIn.OnPrepareQueryObject(e);
            }
        }

        public void FireBeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e)
        {
            foreach (IServicePlugIn plugIn in this.PlugIns)
            {
                plugIn.BeforeExecuteDataPolicy(e);
            }
        }

        public void FireAfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e)
        {
            foreach (IServicePlugIn plugIn in this.PlugIns)
            {
                plugIn.AfterExecuteDataPolicy(e);
            }
        }
    }
}
