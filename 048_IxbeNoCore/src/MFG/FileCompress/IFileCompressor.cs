using System.Collections.Generic;

namespace IxbeNo.Core.MFG.FileCompress
{
    /// <summary>
    /// A file packer (WinRAR, 7-Zip or GZip): packs files of a folder into one archive and unpacks it.
    /// </summary>
    public interface IFileCompressor
    {
        void CompressFile(string sourceDirectory, List<string> lstSourceFileName, string destDirectory, string destFileName);

        void DeCompressFile(string sourceDirectory, string sourceFileName, string destDirectory);
    }
}
