/*
 * Forwards BeforeLoadBatchSourceData to each held plug-in in list order with one shared args
 * object, so later plug-ins see the changes earlier ones made.
 */
using System.Collections.Generic;
using IxbeNo.FIN.Core.PlugIn.Arg;

namespace IxbeNo.FIN.Core.PlugIn
{
    public class BuildVoucherPlugInProxy
    {
        private List<AbstractBuildVoucherPlugIn> PlugIns;

        public BuildVoucherPlugInProxy(List<AbstractBuildVoucherPlugIn> plugIns)
        {
            this.PlugIns = plugIns;
        }

        public void FireBeforeLoadBatchSourceData(BuildVoucherArgs e)
        {
            foreach (AbstractBuildVoucherPlugIn item in this.PlugIns)
            {
                item.BeforeLoadBatchSourceData(e);
            }
        }
    }
}
