/*
 * Event arguments exposing the link objects that are about to be saved.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args
{
    public class ReserveLinkSaveEvenArgs : EventArgs
    {
        public ReserveLinkSaveEvenArgs(IEnumerable<DynamicObject> needSaveLinks)
        {
            // Kept as given rather than copied, so a lazy sequence is evaluated again on each
            // enumeration.
            NeedSaveLinks = needSaveLinks;
        }

        public IEnumerable<DynamicObject> NeedSaveLinks { get; private set; }
    }
}
