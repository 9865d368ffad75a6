/*
 * Holds the service plug-ins attached to a bill's metadata and relays the four organization-change
 * events to them. InitProxy builds the list from the bill BusinessInfo and gives every plug-in the
 * same context, org-change metadata and operation result. It has to run first, because each Fire
 * method walks that list. Each Fire call passes one shared args object to the plug-ins in list
 * order.
 */
using Kingdee.BOS.Core.Base.Organization.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
    /// <summary>
    /// 变更组织服务插件代理类
    /// </summary>
    public class ChangeOrgServicePlugInProxy
    {
        List<AbstractChangeOrgServicePlugIn> _plugIns;

        public ChangeOrgServicePlugInProxy()
        {
        }

        public void InitProxy(BusinessInfo billBusinessInfo, BusinessInfo orgChangebusinessInfo, Context ctx, IOperationResult operationResult)
        {
            // Plug-ins are looked up from the bill's metadata. The separate orgChangebusinessInfo
            // is only handed to them as data.
            this._plugIns = PlugInUtil<AbstractChangeOrgServicePlugIn>.CreatePlugIns(billBusinessInfo);
            foreach (AbstractChangeOrgServicePlugIn plugIn in this._plugIns)
            {
                plugIn.Context = ctx;
                plugIn.OrgChangeBusinessInfo = orgChangebusinessInfo;
                plugIn.OperationResult = operationResult;
            }
        }

        /// <summary>
        /// 引发变更后事件
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterServiceOrgChanged(AfterServiceOrgChangedArgs e)
        {
            // Nothing here checks Cancel between plug-ins. Every plug-in runs, and reading the
            // flag afterwards is left to the code that fired the event.
            foreach (AbstractChangeOrgServicePlugIn plugIn in this._plugIns)
            {
                plugIn.AfterServiceOrgChanged(e);
            }
        }

        /// <summary>
        /// 引发变更前事件
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeServiceOrgChanged(BeforeServiceOrgChangedArgs e)
        {
            foreach (AbstractChangeOrgServicePlugIn plugIn in this._plugIns)
            {
                plugIn.BeforeServiceOrgChanged(e);
            }
        }

        /// <summary>
        /// 变更组织前事件
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeSingleOrgChanged(BeforeSingleOrgChangedArgs e)
        {
            // As with the service-level events, a Cancel set here by one plug-in does not stop the
            // following plug-ins from running.
            foreach (AbstractChangeOrgServicePlugIn plugIn in this._plugIns)
            {
                plugIn.BeforeSingleOrgChanged(e);
            }
        }

        /// <summary>
        /// 变更后事件
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterSingleOrgChanged(AfterSingleOrgChangedArgs e)
        {
            foreach (AbstractChangeOrgServicePlugIn plugIn in this._plugIns)
            {
                plugIn.AfterSingleOrgChanged(e);
            }
        }
    }

}
