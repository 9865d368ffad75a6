/*
 * Plain data holder that pairs a date and a line index with decimal running sums, each property
 * starting at zero or the default DateTime.
 */
using System;

namespace IxbeNo.FIN.Business.PlugIn
{
    internal class planAdjustDetail
    {
        public DateTime date { get; set; } = new DateTime();
        public int lastLineIndex { get; set; } = 0;
        public decimal sumPayrate { get; set; } = 0;
        public decimal sumAmountFor { get; set; } = 0;
        public decimal sumAmount { get; set; } = 0;
        public decimal sumQty { get; set; } = 0;
        public decimal sumUnVerificateAmount { get; set; } = 0;
    }
}
