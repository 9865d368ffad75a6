// Stand-in for the Visio interop types the PDF converter uses. Office's COM server is not on this
// machine, so creating the application fails as it does where Visio is not installed: with a
// COMException "class not registered" (REGDB_E_CLASSNOTREG), which the converter reports as a
// configuration fault. The document interfaces describe the calls made on an opened drawing.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Visio
{
	public enum VisFixedFormatTypes
	{
		visFixedFormatPDF = 1,
		visFixedFormatXPS = 2
	}

	public enum VisDocExIntent
	{
		visDocExIntentScreen = 0,
		visDocExIntentPrint = 1
	}

	public enum VisPrintOutRange
	{
		visPrintAll = 0,
		visPrintCurrentPage = 2
	}

	public interface Document
	{
		void ExportAsFixedFormat(VisFixedFormatTypes FixedFormat, string OutputFileName, VisDocExIntent Intent, VisPrintOutRange PrintRange, int FromPage, int ToPage, bool ColorAsBlack, bool IncludeBackground, bool IncludeDocumentProperties, bool IncludeStructureTags, bool UseISO19005_1, object FixedFormatExtClass);

		void Close();
	}

	public interface Documents
	{
		Document Open(string FileName);
	}

	public class ApplicationClass
	{
		public ApplicationClass()
		{
			throw new COMException("Retrieving the COM class factory for Visio.Application failed: class not registered (Microsoft Visio is not installed on this machine).", unchecked((int)0x80040154));
		}

		public bool Visible { get; set; }

		public Documents Documents { get; private set; }

		public void Quit()
		{
		}
	}
}
