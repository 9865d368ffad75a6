namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    /// <summary>
    /// Kind of source note a grabber costs from; the number is the save type Grab's constructor takes
    /// (1 receivable-based grabbers, 2 invoice-based ones, as GrabByRedIV/GrabByIVFromOutBill pass it).
    /// </summary>
    public enum EnumCostNoteType
    {
        InvoicingInvoice = 2
    }

    /// <summary>
    /// GetCostResult.MsgType codes as ARService reports them: 0 none yet, 3 no upstream costing bill found
    /// (Grab turns a 0 left on a line into 3 the same way).
    /// </summary>
    public enum EnumMsg
    {
        Msg = 0,
        Msg3 = 3
    }
}

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    /// <summary>
    /// GetCostResult.MsgType levels GrabByIVFromRedFin lowers: Warn is the "no upstream costing bill" code (3) that
    /// ARService reports as a problem, Info the code (0) it reports nothing for.
    /// </summary>
    public static class MsgType
    {
        public const int Warn = 3;
        public const int Info = 0;
    }
}
