/*
 * Holds the outcome of a GZip compress or decompress call: sizes, paths, file list and errors.
 * GzipCompressor reads only HasErr and ErrorMessages.
 */
namespace IxbeNo.Core.MFG.FileCompress.GZip
{
    public class GZipResult
    {
        public GZipFileInfo[] Files;
        public int FileCount = 0;
        public long TempFileSize = 0;
        public long ZipFileSize = 0;
        public int CompressionPercent = 0;
        public string TempFile = null;
        public string ZipFile = null;
        public bool TempFileDeleted = false;
        public bool HasErr = false;
        public string ErrorMessages;
    }
}
