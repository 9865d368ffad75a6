/*
 * Invoice cancellation request: the shared disk operation fields plus a sjd detail object.
 */
using System;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    public class EICancelIV : GTDiskOperation
    {
        public EICancelIVDetail sjd { get; set; }
    }
}
