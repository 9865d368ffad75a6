/*
 * Serializable holder for a recalculation outcome: a success flag plus a result message.
 */
using System;

namespace Kingdee.BOS.SyveDor.Entity
{
    [Serializable]
    public class EKDSheetRecalulateResult
    {
        public bool Scucess { get; set; }

        public string ResultMessage { get; set; }
    }
}
