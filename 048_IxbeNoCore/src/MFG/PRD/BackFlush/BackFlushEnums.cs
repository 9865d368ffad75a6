namespace IxbeNo.Core.MFG.PRD.BackFlush
{
    /// <summary>
    /// The bill whose save flushes the components back (倒冲时点), as 080's backflush workbench maps it to a source form:
    /// Report = PRD_MORPT, Realtime = PRD_INSTOCK, SubReturnMtrl = PRD_RetStock, OperationReport = SFC_OperationReport,
    /// OperationTransfer = SFC_OperationTransfer. Values without evidence; from 2 because the MO bill type setting
    /// (080 MoBillTypeParaSettingEdit) replaces a stored value under 2 by 3.
    /// </summary>
    public enum BackFlushTime
    {
        Report = 2,
        Realtime = 3,
        SubReturnMtrl = 4,
        OperationReport = 5,
        OperationTransfer = 6
    }

    /// <summary>The backflush row's flush label (FFlushLabel).</summary>
    public static class FlushLabel
    {
        /// <summary>
        /// Doing '0' (quantity left to flush), Done '1' and Closed '3' (closed by hand) as 054 BackFlushClose writes them;
        /// RowClosed (flushed over the need) takes the free 2: value without evidence.
        /// </summary>
        public enum FlushLabelEnum
        {
            Doing = 0,
            Done = 1,
            RowClosed = 2,
            Closed = 3
        }
    }

    /// <summary>The pick source of a backflush row.</summary>
    public static class PickMtrlSrc
    {
        /// <summary>The row's picking status (FPickingStatus). Values without evidence.</summary>
        public enum PickingStatus
        {
            Success = 1,
            UnderOnhand = 2,
            OnhandZero = 3,
            OnhandNegative = 4,
            OnhandTMP = 5
        }
    }
}
