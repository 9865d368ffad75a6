// Stand-in for FarPoint.Excel's open and save options.
using System;

namespace FarPoint.Excel
{
	[Flags]
	public enum ExcelOpenFlags
	{
		NoFlagsSet = 0,
		/// <summary>Keep the values the file holds for formula cells instead of computing them.</summary>
		DoNotRecalculateAfterLoad = 1
	}

	[Flags]
	public enum ExcelSaveFlags
	{
		NoFlagsSet = 0,
		/// <summary>Write an Office Open XML (.xlsx) file instead of an Excel 97-2003 one.</summary>
		UseOOXMLFormat = 1
	}
}
