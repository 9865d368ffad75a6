/*
 * Event arguments carrying the ConvertRowInfo rows that an outbound stock operation is about to
 * release, passed to handlers before that classification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;

namespace IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args
{
    /// <summary>
    /// 出库时，预留关系处理前
    /// </summary>
    public class ReserveLinkBeforeOutStockArgs : EventArgs
    {
        public ReserveLinkBeforeOutStockArgs(IEnumerable<ConvertRowInfo> ReleaseByOutSotck)
        {
            // ToList copies the sequence once into a new list, so handlers can change the list
            // without altering the caller's collection. A null argument throws
            // ArgumentNullException.
            this.ReleaseByOutSotck = ReleaseByOutSotck.ToList<ConvertRowInfo>();
        }

        public List<ConvertRowInfo> ReleaseByOutSotck { get; private set; }
    }
}
