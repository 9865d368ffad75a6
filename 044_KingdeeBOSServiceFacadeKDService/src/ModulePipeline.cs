/*
 * Runs each module in Modules in list order against one request context, and stops at the first
 * module whose OnProcess returns false.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class ModulePipeline
    {
        public List<BaseModule> Modules { get; set; }

        public void ExcuteRequest(KDServiceContext context)
        {
            for (int m = 0; m < this.Modules.Count; m++)
            {
                if (this.Modules[m].OnProcess(context) == false)
                {
                    return;
                }
            }
        }
    }
}
