// Stand-in for the PowerPoint interop types the PDF converter uses. Office's COM server is not on
// this machine, so creating the application fails as it does where PowerPoint is not installed: with
// a COMException "class not registered" (REGDB_E_CLASSNOTREG), which the converter reports as a
// configuration fault. The presentation interfaces describe the calls made on an opened file.
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
	public enum PpSaveAsFileType
	{
		ppSaveAsPresentation = 1,
		ppSaveAsPDF = 32,
		ppSaveAsXPS = 33
	}

	public interface Presentation
	{
		void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts);
	}

	public interface Presentations
	{
		Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow);
	}

	public class ApplicationClass
	{
		public ApplicationClass()
		{
			throw new COMException("Retrieving the COM class factory for PowerPoint.Application failed: class not registered (Microsoft PowerPoint is not installed on this machine).", unchecked((int)0x80040154));
		}

		public Presentations Presentations { get; private set; }

		public void Quit()
		{
		}
	}
}
