/*
 * Event arguments carrying a list of BopExpandContext entries, set once in the constructor;
 * handlers can still change the list's contents.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BopExpand.PlugIn.Args
{
    public class BeforeBopCreateResultRowEventArgs : EventArgs
    {
        public BeforeBopCreateResultRowEventArgs(List<BopExpandContext> bomExpandRows)
        {
            BopExpandRows = bomExpandRows;
        }

        public List<BopExpandContext> BopExpandRows { get; private set; }
    }
}
