/*
 * Sends note-print report and cross-print export jobs to a service under the Background stub
 * namespace. Every method is void: ExecuteService is typed as object and its result is thrown
 * away. Some operation names differ from the method names. For example, GenerateNotePrintReport
 * calls "GenerateBackgroundReportCore". GenerateCrossPrintExport clears a field on its argument
 * before sending it.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Print
{
	public class NotePrintReportServiceProxy : BaseServiceProxy
	{
		protected override string ServiceName
		{
			get
			{
				return "Kingdee.BOS.Background.ServicesStub.Print.NotePrintReportService";
			}
		}

		public void GenerateNotePrintReport(Context ctx, List<PrintCenterParam> printCenterParams)
		{
			// Sends the operation "GenerateBackgroundReportCore", not a name matching this method.
			base.ExecuteService<object>("GenerateBackgroundReportCore", new object[]
			{
				ctx,
				printCenterParams
			});
		}

		[Obsolete("已废弃，建议使用GenerateNotePrintReport")]
		public void GenerateNotePrintReportByParam(Context ctx, List<PrintCenterParam> printCenterParams, ListOpenParameter openParameter, FilterParameter treeViewFilterParameter)
		{
			base.ExecuteService<object>("GenerateBackgroundReportCoreByParam", new object[]
			{
				ctx,
				printCenterParams,
				openParameter,
				treeViewFilterParameter
			});
		}

		/// <summary>
		/// All task ids travel as one array argument after ctx.
		/// </summary>
		public void DeleteCorssTaskPrintDataFile(Context ctx, string[] taskIds)
		{
			base.ExecuteService<object>("DeleteCorssTaskPrintDataFile", new object[]
			{
				ctx,
				taskIds
			});
		}

		public void GenerateCrossPrintExport(Context ctx, PrintExportInfo pExInfo)
		{
			// A null pExInfo is sent as null. Otherwise its view field is set to null on the
			// caller's own object, and the change is still visible after the call returns.
			if (pExInfo != null)
			{
				pExInfo.view = null;
			}
			base.ExecuteService<object>("GenerateCrossPrintExport", new object[]
			{
				ctx,
				pExInfo
			});
		}

		[Obsolete("已废弃，建议使用GenerateCrossPrintExport")]
		public void GenerateCrossPrintExportByParam(Context ctx, PrintExportInfo pExInfo, ListOpenParameter openParameter, FilterParameter treeViewFilterParameter)
		{
			// Sends pExInfo exactly as given, along with the list open parameter and the tree view
			// filter.
			base.ExecuteService<object>("GenerateCrossPrintExportByParam", new object[]
			{
				ctx,
				pExInfo,
				openParameter,
				treeViewFilterParameter
			});
		}
	}
}
