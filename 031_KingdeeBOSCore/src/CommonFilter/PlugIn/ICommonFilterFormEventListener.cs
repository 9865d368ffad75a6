/*
 * Two proxies relay common-filter events from the form framework to the plug-ins that implement
 * the matching filter interface. Each plug-in is called in PlugIns order with the same event-args
 * object, so a change one plug-in makes to the args is seen by the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.CommonFilter.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;

namespace Kingdee.BOS.Core.CommonFilter.PlugIn
{
    public class CommonFilterModelPlugInProxy : DynamicFormModelPlugInProxy
    {
        /// <summary>
        /// The interface check runs on every call; plug-ins that do not implement
        /// ICommonFilterModelPlugIn are skipped.
        /// </summary>
        public void FireOnParseSetting(OnParseSettingEventArgs e)
        {
            foreach (var plugIn in this.PlugIns)
            {
                if (plugIn is ICommonFilterModelPlugIn)
                {
                    (plugIn as ICommonFilterModelPlugIn).OnParseSetting(e);
                }

            }
        }
    }

    public class CommonFilterViewPlugInProxy : DynamicFormViewPlugInProxy
    {
        private IEnumerable<ICommonFilterViewPlugIn> _commonFilterViewPlugIns;

        public IEnumerable<ICommonFilterViewPlugIn> CommonFilterViewPlugIns
        {
            get
            {
                // The filtered array is built on the first read and then reused, so it reflects
                // PlugIns as it stood at that moment.
                if (this._commonFilterViewPlugIns == null)
                {
                    this._commonFilterViewPlugIns = (from p in this.PlugIns
                                                    where p is ICommonFilterViewPlugIn
                                                    select (ICommonFilterViewPlugIn)p).ToArray();
                }
                return this._commonFilterViewPlugIns;
            }
        }

        /// <summary>
        /// Each Fire method reads CommonFilterViewPlugIns, so whichever one runs first fills the
        /// cache.
        /// </summary>
        public void FireBeforeBindFilterMetadata(EventArgs e)
        {
            foreach (var plug in CommonFilterViewPlugIns)
            {
                plug.FireBeforeBindFilterMetadata(e);
            }
        }

        public void FireBeforeSelectTreeNodeScheme(TreeNodeArgs e)
        {
            foreach (var plug in CommonFilterViewPlugIns)
            {
                plug.FireBeforeSelectTreeNodeScheme(e);
            }
        }

        public void FireSetFilterMulSelOrgListIds(OrgListEventArgs e)
        {
            foreach (var plug in CommonFilterViewPlugIns)
            {
                plug.SetFilterMulSelOrgListIds(e);
            }
        }

    }
}
