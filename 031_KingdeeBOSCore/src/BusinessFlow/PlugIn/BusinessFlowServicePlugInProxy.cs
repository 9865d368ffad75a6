/*
 * Fans each business-flow service event out to a list of plug-ins. Callers register plug-ins, then
 * call the Fire method for each stage. The proxy then calls the matching interface method on every
 * plug-in in registration order, passing the same event-args object. Because that object is
 * shared, changes one plug-in makes to it are seen by the plug-ins after it and by the caller. An
 * exception from one plug-in ends the loop and reaches the caller, so later plug-ins are not
 * called. The list is never null, since both constructors create it.
 */
using Kingdee.BOS.Core.BusinessFlow.PlugIn.Args;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn
{
    public class BusinessFlowServicePlugInProxy
    {
        /// <summary>
        /// Starts with an empty list of plug-ins.
        /// </summary>
        public BusinessFlowServicePlugInProxy()
        {
            this._plugIns = new List<IBusinessFlowServicePlugIn>();
        }

        public BusinessFlowServicePlugInProxy(List<IBusinessFlowServicePlugIn> plugins)
        {
            // Copies the given references into a new list, so later changes to the caller's list
            // do not affect this proxy. Null or empty input leaves the proxy empty.
            this._plugIns = new List<IBusinessFlowServicePlugIn>();
            if (plugins != null && plugins.Count > 0)
            {
                this._plugIns.AddRange(plugins);
            }
        }

        public void ClearPlugIns()
        {
            this._plugIns.Clear();
        }

        /// <summary>
        /// Appends after any existing plug-ins and does not filter duplicates, so a plug-in
        /// registered twice runs twice. A null list makes AddRange throw ArgumentNullException.
        /// </summary>
        public void RegisterPlugIns(List<AbstractBusinessFlowServicePlugIn> list)
        {
            this._plugIns.AddRange(list);
        }

        public void RegisterPlugIn(AbstractBusinessFlowServicePlugIn plugIn)
        {
            this._plugIns.Add(plugIn);
        }

        /// <summary>
        /// Read by every Fire method. Registering or clearing plug-ins from inside a plug-in while
        /// a Fire loop runs changes the list under its enumerator, which throws
        /// InvalidOperationException.
        /// </summary>
        private List<IBusinessFlowServicePlugIn> _plugIns;


        /// <summary>
        /// Every Fire method follows this pattern: one loop over all plug-ins, with no filtering
        /// and no catching.
        /// </summary>
        public void FireBeforeTrackBusinessFlow(BeforeTrackBusinessFlowEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.BeforeTrackBusinessFlow(e);
            }
        }

        public void FireBeforeCreateArticulationRow(BeforeCreateArticulationRowEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.BeforeCreateArticulationRow(e);
            }
        }

        public void FireBeforeWriteBack(BeforeWriteBackEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.BeforeWriteBack(e);
            }
        }

        public void FireAfterCustomReadFields(AfterCustomReadFieldsEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.AfterCustomReadFields(e);
            }
        }

        public void FireRuleFirstRunning(RuleFirstRunningEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.RuleFirstRunning(e);
            }
        }

        public void FireAfterCommitAmount(AfterCommitAmountEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.AfterCommitAmount(e);
            }
        }

        public void FireBeforeCheckHighLimit(BeforeCheckHighLimitEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.BeforeCheckHighLimit(e);
            }
        }

        public void FireAfterCheckHighLimit(AfterCheckHighLimitEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.AfterCheckHighLimit(e);
            }
        }

        public void FireBeforeCloseRow(BeforeCloseRowEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.BeforeCloseRow(e);
            }
        }

        public void FireAfterCloseRow(AfterCloseRowEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.AfterCloseRow(e);
            }
        }
        public void FireAfterSaveWriteBackData(AfterSaveWriteBackDataEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.AfterSaveWriteBackData(e);
            }
        }
        public void FireBeforeSaveWriteBackData(BeforeSaveWriteBackDataEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.BeforeSaveWriteBackData(e);
            }
        }
        public void FireFinishWriteBack(FinishWriteBackEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.FinishWriteBack(e);
            }
        }

        public void FireCancelWriteBackValuePrecision(WriteBackValuePrecisionEventArgs e)
        {
            foreach (IBusinessFlowServicePlugIn plugin in this._plugIns)
            {
                plugin.CancelWriteBackValuePrecision(e);
            }
        }
    }
}
