/*
 * Creates an empty temporary file and returns its FileInfo, which backs the page buffer's file
 * storage.
 */
using System.IO;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Util
{
	public class TempFileUtil
    {
		public static FileInfo CreateTempFile()
		{
			string tempName = Path.GetTempFileName();
			FileStream fw = System.IO.File.Create(tempName);
			fw.Close();
			return new FileInfo(tempName);
		}

		public static void DeleteTempFile()
		{
		}
	}
}
