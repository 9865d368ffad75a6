/*
 * Holds a decimal progress value and a message, starting at zero and null.
 */
using Kingdee.BOS;

namespace IxbeNo.Core.MFG.SFC.APSEntity
{
    public class APSProgressContext
    {
        public APSProgressContext()
        {

        }
        public decimal ProgressValue { get; set; }
        public string ProgressMessage { get; set; }
    }
}
