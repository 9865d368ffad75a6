/*
 * Event arguments carrying one BOM expansion row, set once in the constructor through a private
 * setter.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.ENG.BopExpand.PlugIn.Args
{
    public class AfterBopBomExpandEventArgs : EventArgs
    {
        public AfterBopBomExpandEventArgs(DynamicObject bomExpandRow)
        {
            BomExpandRow = bomExpandRow;
        }

        public DynamicObject BomExpandRow { get; private set; }
    }
}
