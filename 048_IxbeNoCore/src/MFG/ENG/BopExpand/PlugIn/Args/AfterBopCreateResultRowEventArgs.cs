/*
 * Event arguments carrying the created BOP result rows; BopExpandServicePlugIn reads the
 * collection's Parent to reach the owning object.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.ENG.BopExpand.PlugIn.Args
{
    public class AfterBopCreateResultRowEventArgs : EventArgs
    {
        public AfterBopCreateResultRowEventArgs(DynamicObjectCollection bopExpandRows)
        {
            BopExpandRows = bopExpandRows;
        }

        public DynamicObjectCollection BopExpandRows { get; private set; }
    }
}
