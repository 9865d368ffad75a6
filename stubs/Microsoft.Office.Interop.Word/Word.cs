// Stand-in for the Word interop types the PDF converter uses. Office's COM server is not on this
// machine, so creating the application fails as it does where Word is not installed: with a
// COMException "class not registered" (REGDB_E_CLASSNOTREG), which the converter reports as a
// configuration fault. The document interfaces describe the calls made on an opened document.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
	public enum WdExportFormat
	{
		wdExportFormatPDF = 17,
		wdExportFormatXPS = 18
	}

	public enum WdExportOptimizeFor
	{
		wdExportOptimizeForPrint = 0,
		wdExportOptimizeForOnScreen = 1
	}

	public enum WdExportRange
	{
		wdExportAllDocument = 0,
		wdExportSelection = 1,
		wdExportCurrentPage = 2,
		wdExportFromTo = 3
	}

	public enum WdExportItem
	{
		wdExportDocumentContent = 0,
		wdExportDocumentWithMarkup = 7
	}

	public enum WdExportCreateBookmarks
	{
		wdExportCreateNoBookmarks = 0,
		wdExportCreateHeadingBookmarks = 1,
		wdExportCreateWordBookmarks = 2
	}

	public enum WdSaveOptions
	{
		wdPromptToSaveChanges = -2,
		wdSaveChanges = -1,
		wdDoNotSaveChanges = 0
	}

	public interface Document
	{
		void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr);

		void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
	}

	public interface Documents
	{
		Document OpenNoRepairDialog(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform);
	}

	public class ApplicationClass
	{
		public ApplicationClass()
		{
			throw new COMException("Retrieving the COM class factory for Word.Application failed: class not registered (Microsoft Word is not installed on this machine).", unchecked((int)0x80040154));
		}

		public Documents Documents { get; private set; }

		public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
		{
		}
	}
}
