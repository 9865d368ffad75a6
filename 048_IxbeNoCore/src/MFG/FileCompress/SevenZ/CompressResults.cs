namespace IxbeNo.Core.MFG.FileCompress.SevenZ
{
    /// <summary>
    /// Outcome of SevenZipOperate.Compress7zZip (failures throw).
    /// </summary>
    public enum CompressResults
    {
        Success = 0
    }

    /// <summary>
    /// Outcome of SevenZipOperate.UnCompress7zZip.
    /// </summary>
    public enum UnCompressResults
    {
        Success = 0,
        SourceObjectNotExist = 1,
        UnKnown = 2
    }
}
