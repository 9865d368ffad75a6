/*
 * Event arguments exposing the link objects that are about to be deleted.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args
{
    public class ReserveLinkDeleteEvenArgs : EventArgs
    {
        public ReserveLinkDeleteEvenArgs(IEnumerable<DynamicObject> deleteLinks)
        {
            // Kept as given rather than copied, so a lazy sequence is evaluated again on each
            // enumeration.
            DeleteLinks = deleteLinks;
        }

        public IEnumerable<DynamicObject> DeleteLinks { get; private set; }
    }
}
