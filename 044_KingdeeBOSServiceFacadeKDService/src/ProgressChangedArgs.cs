/*
 * Event arguments carrying a ProgressInfo array, stored by reference and replaceable through the
 * Progress setter.
 */
using Kingdee.BOS.ServiceFacade.BrariRia;
using System;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class ProgressChangedArgs : EventArgs
    {
        public ProgressChangedArgs(ProgressInfo[] progress)
        {
            this.Progress = progress;
        }

        public ProgressInfo[] Progress { get; set; }
    }
}
