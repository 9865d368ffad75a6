// Stand-in for the Excel interop types the PDF converter uses. Office's COM server is not on this
// machine, so creating the application fails as it does where Excel is not installed: with a
// COMException "class not registered" (REGDB_E_CLASSNOTREG), which the converter reports as a
// configuration fault. The workbook interfaces describe the calls made on an opened workbook.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlFixedFormatType
	{
		xlTypePDF = 0,
		xlTypeXPS = 1
	}

	public enum XlFixedFormatQuality
	{
		xlQualityStandard = 0,
		xlQualityMinimum = 1
	}

	public interface Workbook
	{
		void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality, object IncludeDocProperties, object IgnorePrintAreas, object From, object To, object OpenAfterPublish, object FixedFormatExtClassPtr);

		void Close(object SaveChanges, object Filename, object RouteWorkbook);
	}

	public interface Workbooks
	{
		Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);
	}

	public class ApplicationClass
	{
		public ApplicationClass()
		{
			throw new COMException("Retrieving the COM class factory for Excel.Application failed: class not registered (Microsoft Excel is not installed on this machine).", unchecked((int)0x80040154));
		}

		public Workbooks Workbooks { get; private set; }

		public void Quit()
		{
		}
	}
}
