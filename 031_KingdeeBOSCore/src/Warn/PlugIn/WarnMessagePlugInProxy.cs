/*
 * Dispatches warning message hooks to a list of plug-ins in list order, and lets the process and
 * show calls stop once a plug-in marks the event as handled.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Warn.PlugIn.Args;
using Kingdee.BOS.WorkflowMember;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.PlugIn
{
    public class WarnMessagePlugInProxy
    {
        private List<AbstractWarnMessagePlugIn> _plugIns;
        /// <summary>
        /// The list is kept by reference, so plug-ins added to it later are also called; a null
        /// list makes every Fire method throw.
        /// </summary>
        public WarnMessagePlugInProxy(List<AbstractWarnMessagePlugIn> plugIns)
        {
            _plugIns = plugIns;
        }

        public void FireBeforeProcessWarnMessage(BeforeProcessWarnMessageEventArgs e)
        {
            foreach (var abstractWarnMessagePlugIn in _plugIns)
                abstractWarnMessagePlugIn.BeforeProcessWarnMessage(e);
        }


        public void FireProcessWarnMessage(ProcessWarnMessageEventArgs e)
        {
            foreach (var warnMessagePlugIn in _plugIns)
            {
                // The flag is checked before each plug-in, so the first one that sets
                // IsProcessByPlugin stops the rest; with plug-ins A, B and C where A sets it, B
                // and C are skipped.
                if (!e.IsProcessByPlugin)
                    warnMessagePlugIn.ProcessWarnMessage(e);
            }
        }

        public void FireShowMergeMessage(ShowMergeMessageEventArgs e)
        {
            foreach (var abstractWarnMessagePlugIn in _plugIns)
            {
                if (!e.IsShowByPlugIn)
                {
                    abstractWarnMessagePlugIn.ShowMergeMessage(e);
                }
            }
        }
        public void FireShowWarnMessage(ShowWarnMessageEventArgs e)
        {
            foreach (var abstractWarnMessagePlugIn in _plugIns)
            {
                if (!e.IsShowByPlugIn)
                {
                    abstractWarnMessagePlugIn.ShowWarnMessage(e);
                }
            }
        }
    }


    public class WarnModelPlugInProxy : DynamicFormModelPlugInProxy
    {

    }


}
