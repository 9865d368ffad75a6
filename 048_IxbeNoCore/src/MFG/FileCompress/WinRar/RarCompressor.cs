/*
 * Implements IFileCompressor by locating WinRAR through the registry on every call and delegating
 * the work to RarCompressHelper.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace IxbeNo.Core.MFG.FileCompress.WinRar
{
   
    public class RarCompressor : IFileCompressor
    {
        
        public void CompressFile(string sourceDirectory, List<string> lstSourceFileName, string destDirectory, string destFileName)
        {
            string winRarUrl = LoadRegeditData(@"WinRAR\Shell\Open\Command");

            RarCompressHelper.CompressFile(winRarUrl, sourceDirectory, lstSourceFileName, destDirectory, destFileName);

        }

        
        public void DeCompressFile(string sourceDirectory, string sourceFileName, string destDirectory)
        {
            string winRarUrl = LoadRegeditData(@"WinRAR\Shell\Open\Command");

            RarCompressHelper.DeCompressFile(winRarUrl, sourceDirectory, sourceFileName, destDirectory);
        }

        /// <summary>
        /// Reads the default value of HKEY_CLASSES_ROOT\WinRAR\Shell\Open\Command and drops its
        /// first character and last six. A value shaped like "C:\x\WinRAR.exe" "%1" therefore
        /// yields C:\x\WinRAR.exe. A missing key returns null, which is passed on as the
        /// executable.
        /// </summary>
        private  string LoadRegeditData( string regeditPath)
        {
            string curPath = null;
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(regeditPath ?? "");
      
           
            if (key != null)
            {
                curPath = key.GetValue("").ToString();
                curPath = curPath.Substring(1, curPath.Length - 7);
                key.Close();
                return curPath;
            }
            return null;
        }
    }
}
