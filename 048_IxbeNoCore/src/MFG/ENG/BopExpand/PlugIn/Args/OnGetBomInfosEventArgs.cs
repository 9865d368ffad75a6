/*
 * Event arguments type that carries no fields or properties.
 */
using System;

namespace IxbeNo.Core.MFG.ENG.BopExpand.PlugIn.Args
{
    public class OnGetBomInfosEventArgs : EventArgs
    {
        public OnGetBomInfosEventArgs()
        {
        }
    }
}
