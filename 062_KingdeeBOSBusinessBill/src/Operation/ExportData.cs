/*
 * Exports the records selected in a list, or rows that a plug-in supplies to a dynamic form, as
 * Excel files and then opens a download form for them. For a list, the selected primary keys are
 * loaded as full objects, reduced to the ones the user may export, split into batches, and each
 * batch is turned into a DataSet. Each non-empty DataSet becomes one workbook. Very large results
 * first need the user's confirmation. InitVariable must run before any file is written, because it
 * sets the shared base file path and URL that the writers extend with an extension or a part
 * suffix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.FileServer;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// Long-running export operation; the framework creates a fresh instance for each run through
	/// GetNewInstance.
	/// </summary>
	[LongRunOperation]
	public class ExportData : AbstractExport
	{
		public override IFormOperation GetNewInstance()
		{
			return new ExportData();
		}

		/// <summary>
		/// Builds one DataSet per batch of selected objects, or null when nothing is exportable.
		/// When CheckDataSet on a batch's result returns more than 1, that result is discarded. The
		/// batch is split again by that count, and each sub-batch is exported through the
		/// import-template format instead. Results with no tables are skipped, so the returned list
		/// may be empty.
		/// </summary>
		internal List<DataSet> ExportDataForExcel()
		{
			DynamicObject[] exportData = this.GetExportData();
			if (exportData == null || exportData.Length == 0)
			{
				return null;
			}
			List<DynamicObject[]> bachDyArray = this.GetBachDyArray(exportData);
			List<DataSet> list = new List<DataSet>();
			foreach (DynamicObject[] array in bachDyArray)
			{
				DataSet exportData2 = InOutDataServiceHelper.GetExportData(base.View.Context, base.View.BillBusinessInfo, array, true);
				int num = CheckDataSet(exportData2);
				if (num > 1)
				{
					List<DynamicObject[]> bachDyArray2 = this.GetBachDyArray(array, num);
					foreach (DynamicObject[] batchObjects in bachDyArray2)
					{
						DataSet exportDataByImportTemplate = InOutDataServiceHelper.GetExportDataByImportTemplate(base.View.Context, base.View.BillBusinessInfo, batchObjects, true);
						if (exportDataByImportTemplate.Tables.Count != 0)
						{
							list.Add(exportDataByImportTemplate);
						}
					}
					continue;
				}
				if (exportData2.Tables.Count != 0)
				{
					list.Add(exportData2);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns null on every path; the work shows up as files, messages and forms on the view.
		/// A flow-controlled operation stops before anything is initialised.
		/// </summary>
		protected override IOperationResult ExecuteOperation()
		{
			IOperationResult result = null;
			if (this.CheckIsFlowControlled())
			{
				return result;
			}
			base.ExecuteOperation();
			// Must come after the base operation and before any export, since it fixes the file
			// paths and resets the progress value to 0.
			this.InitVariable();
			if (base.View is IListView)
			{
				// Nothing is exported while the list has not loaded its data.
				if (!CommonUtils.IsDataLoaded(this.View))
				{
					return result;
				}
				// With a progress bar on the layout, the export runs on a worker thread behind a
				// progress form. A list model is marked busy until that form closes.
				if (this.View.LayoutInfo.GetAppearance("FProgressBar") != null)
				{
					DynamicFormShowParameter progressFormParameter = null;
					if (this.View.Model is IListModelService)
					{
						IListModelService modelTmp = this.View.Model as IListModelService;
						modelTmp.IsBusy = true;
						progressFormParameter = this.View.ShowProcessFormDefault(delegate(FormResult r1)
						{
							modelTmp.IsBusy = false;
						}, ResManager.LoadKDString("正在引出文件", "002012030023639", SubSystemType.BOS, new object[0]));
					}
					else
					{
						progressFormParameter = this.View.ShowProcessForm(delegate(FormResult r1)
						{
						}, ResManager.LoadKDString("正在引出文件", "002012030023639", SubSystemType.BOS, new object[0]));
					}
					ProgressBar control = this.View.GetControl<ProgressBar>("FProgressBar");
					if (control != null)
					{
						// The worker sets the session progress value to 100 when it succeeds and
						// also when it fails.
						control.Start(1);
						MainWorker.QuequeTask(this.View.Context, delegate()
						{
							try
							{
								this.DoExportData();
								this.View.Session["ProcessRateValue"] = 100;
								this.View.SendDynamicFormAction(this.View);
							}
							catch (Exception ex)
							{
								this.View.Session["ProcessRateValue"] = 100;
								// Out-of-memory errors, whether thrown directly or wrapped as the
								// inner exception, get an advice message. Other errors show their
								// stack trace. The progress form is then closed explicitly.
								if (ex is OutOfMemoryException || ex.InnerException is OutOfMemoryException)
								{
									this.View.ShowMessage(ResManager.LoadKDString("内存不足，请改变过滤条件，分批引出数据。", "002012030026390", SubSystemType.BOS, new object[0]), MessageBoxType.Error);
								}
								else
								{
									this.View.ShowErrMessage(ex.StackTrace, ResManager.LoadKDString("执行引出操作", "002012030003373", SubSystemType.BOS, new object[0]), MessageBoxType.Error);
								}
								IDynamicFormView view = this.View.GetView(progressFormParameter.PageId);
								if (view != null)
								{
									view.Close();
									this.View.SendDynamicFormAction(view);
								}
							}
						}, delegate(AsynResult ar)
						{
							// The completion callback only logs a failure that carries an
							// exception.
							if (!ar.Success && ar.Exception != null)
							{
								Logger.Error("ExprotData", "执行引出操作出错。", ar.Exception);
							}
						});
					}
					else
					{
						// Without the control the export runs synchronously, with progress already
						// set to 100.
						this.View.Session["ProcessRateValue"] = 100;
						this.DoExportData();
					}
				}
				else
				{
					this.DoExportData();
				}
			}
			else if (this.View != null)
			{
				this.ExportDataFromDynamicForm();
			}
			return result;
		}

		protected override bool DoAuthPermission(IOperationResult result)
		{
			return base.DoAuthPermission(result);
		}

		/// <summary>
		/// Exports nothing when ExportDataForExcel yields no DataSet. If any table's rows times
		/// columns exceeds EXCELMAXSIZE, file creation is deferred to a Yes/No prompt and runs only
		/// on Yes. For example, 20 columns by 300,000 rows gives 6,000,000 cells, which triggers
		/// the prompt.
		/// </summary>
		private void DoExportData()
		{
			List<DataSet> dataSets = this.ExportDataForExcel();
			if (dataSets == null || dataSets.Count == 0)
			{
				return;
			}
			long num = this.DataSetMaxSize(dataSets);
			if (num > EXCELMAXSIZE)
			{
				IDynamicFormView view = this.View;
				string text = ResManager.LoadKDString("继续操作可能大量占用服务器资源，导致其他用户操作变慢，甚至系统崩溃。也可能因为生成文件太大，不能成功创建文件，导致引出失败。", "002012030028755", SubSystemType.BOS, new object[0]);
				MessageBoxOptions icon = MessageBoxOptions.YesNo;
				Action<MessageBoxResult> callBack = delegate(MessageBoxResult result)
				{
					if (result == MessageBoxResult.Yes)
					{
						this.CreateExcel(dataSets, true);
					}
				};
				view.ShowMessage(text, icon, callBack, ResManager.LoadKDString("当前引出数据量较大，会消耗服务器大量资源，也可能生成文件失败。请确认是否继续？", "002012030028754", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
				return;
			}
			this.CreateExcel(dataSets, true);
		}

		/// <summary>
		/// Writes a single DataSet to the base path plus ".xlsx" or ".xls" and offers it for
		/// download. Several DataSets become numbered part files offered together. Each DataSet
		/// first goes to plug-ins through FireBeforeExportDataNew. A single null DataSet returns
		/// early, skipping the final LogMessage call.
		/// </summary>
		private void CreateExcel(List<DataSet> dataSets, bool isautofillcolor = true)
		{
			if (dataSets.Count == 1)
			{
				DataSet dataSet = dataSets[0];
				if (dataSet == null)
				{
					return;
				}
				BOSEnums.ExcelFileType excelFileType = this.GeExcelFileType();
				BeforeExportDataNewArgs beforeExportDataNewArgs = new BeforeExportDataNewArgs(dataSet, BOSEnums.ExportOperateType.ExportData);
				beforeExportDataNewArgs.ExportFileType = excelFileType;
				this.FireBeforeExportDataNew(beforeExportDataNewArgs);
				using (ExcelOperation excelOperation = new ExcelOperation(this.View))
				{
					excelOperation.BeginExport();
					excelOperation.ExportFileWithoutPlugIn(dataSet, isautofillcolor, null);
					if (this.ExportFileType == SaveFileType.XLSX)
					{
						// Appends the extension to the shared fields, so the physical path and the
						// download URL stay paired.
						this._FilePath += ".xlsx";
						this._OutServicePath += ".xlsx";
					}
					else
					{
						this._FilePath += ".xls";
						this._OutServicePath += ".xls";
					}
					excelOperation.EndExport(this._FilePath, this.ExportFileType);
					this.DownLoadFile(this._OutServicePath);
				}
			}
			else if (dataSets.Count > 1)
			{
				// Collects server-side URLs for the download form, while the physical path is used
				// for writing. A null part is skipped, but the index still advances, so the
				// numbering can have gaps.
				List<string> list = new List<string>();
				for (int i = 0; i < dataSets.Count; i++)
				{
					DataSet partDataSet = dataSets[i];
					string text = string.Empty;
					string partFilePath = string.Empty;
					if (partDataSet != null)
					{
						BOSEnums.ExcelFileType excelFileType2 = this.GeExcelFileType();
						BeforeExportDataNewArgs beforeExportDataNewArgs2 = new BeforeExportDataNewArgs(partDataSet, BOSEnums.ExportOperateType.ExportData);
						beforeExportDataNewArgs2.ExportFileType = excelFileType2;
						this.FireBeforeExportDataNew(beforeExportDataNewArgs2);
						using (ExcelOperation excelOperation2 = new ExcelOperation(this.View))
						{
							excelOperation2.BeginExport();
							excelOperation2.ExportFileWithoutPlugIn(partDataSet, isautofillcolor, null);
							if (this.ExportFileType == SaveFileType.XLSX)
							{
								// For example, index 0 gives "<base>_part1.xlsx".
								text = string.Format("{0}_part{1}.xlsx", this._FilePath, i + 1);
								partFilePath = string.Format("{0}_part{1}.xlsx", this._OutServicePath, i + 1);
							}
							else
							{
								text = string.Format("{0}_part{1}.xls", this._FilePath, i + 1);
								partFilePath = string.Format("{0}_part{1}.xls", this._OutServicePath, i + 1);
							}
							list.Add(partFilePath);
							excelOperation2.EndExport(text, this.ExportFileType);
						}
					}
				}
				this.DownLoadFiles(list);
			}
			this.LogMessage(0, "", false, true);
		}

		/// <summary>
		/// Returns the largest cell count, columns times rows, of any single table across all
		/// DataSets, not their sum. Null DataSets and tables, and tables with no columns or no
		/// rows, are ignored, so an empty input gives 0.
		/// </summary>
		private long DataSetMaxSize(List<DataSet> lstds)
		{
			this.LogMessage(0, "", true, false);
			long num = 0L;
			if (lstds != null && lstds.Count<DataSet>() > 0)
			{
				foreach (DataSet dataSet in lstds)
				{
					if (dataSet != null)
					{
						if (dataSet.Tables.Count != 0)
						{
							foreach (object obj in dataSet.Tables)
							{
								DataTable dataTable = (DataTable)obj;
								if (dataTable != null)
								{
									if (dataTable.Columns.Count != 0)
									{
										if (dataTable.Rows.Count != 0)
										{
											this.LogMessage(dataTable.Rows.Count, dataTable.TableName, false, false);
											long cellCount = dataTable.Columns.Count * dataTable.Rows.Count;
											num = ((cellCount > num) ? cellCount : num);
										}
									}
								}
							}
						}
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Export for a plain dynamic form: a model plug-in must supply DataSource and Headers in
		/// BeforeExportData. An empty source shows a notice. Empty headers write nothing and show
		/// no message.
		/// </summary>
		private void ExportDataFromDynamicForm()
		{
			DynamicFormModelPlugInProxy service = base.View.GetService<DynamicFormModelPlugInProxy>();
			if (service != null)
			{
				BeforeExportDataArgs beforeExportDataArgs = new BeforeExportDataArgs();
				service.FireBeforeExportData(beforeExportDataArgs);
				if (beforeExportDataArgs.DataSource == null || beforeExportDataArgs.DataSource.Count == 0)
				{
					base.View.ShowErrMessage(ResManager.LoadKDString("请提供需要引出的数据！", "002012030003385", SubSystemType.BOS, new object[0]), "", MessageBoxType.Notice);
					return;
				}
				List<ExcelField> headers = beforeExportDataArgs.Headers;
				List<DynamicObject> dataSource = beforeExportDataArgs.DataSource;
				using (ExcelOperation excelOperation = new ExcelOperation(base.View))
				{
					if (headers != null && headers.Count > 0)
					{
						excelOperation.BeginExport();
						excelOperation.FillColumnName(headers, 0);
						DataTable dataTable = new DataTable();
						DataRow dataRow = null;
						// The table's columns are the union of property names over all rows, in
						// first-seen order. Earlier rows are not revisited, so they stay empty in
						// columns added later.
						foreach (DynamicObject dynamicObject in dataSource)
						{
							foreach (DynamicProperty dynamicProperty in dynamicObject.DynamicObjectType.Properties)
							{
								if (!dataTable.Columns.Contains(dynamicProperty.Name))
								{
									dataTable.Columns.Add(dynamicProperty.Name);
								}
							}
							dataRow = dataTable.NewRow();
							foreach (DataColumn dataColumn in dataTable.Columns.Cast<DataColumn>())
							{
								// A column the row has no property for is left empty.
								if (!dynamicObject.DynamicObjectType.Properties.ContainsKey(dataColumn.ColumnName))
								{
									continue;
								}
								Field field = base.View.Model.BusinessInfo.GetField(dataColumn.ColumnName);
								// Combo values are written as their display names, and bill status
								// uses its own status-name lookup. A blank value, or a name lookup
								// that comes back blank, keeps the raw value.
								if (field != null && field is ComboField)
								{
									ComboField comboField = field as ComboField;
									string text = Convert.ToString(dynamicObject[dataColumn.ColumnName]);
									string enumItemName = text;
									if (!string.IsNullOrWhiteSpace(text))
									{
										if (field is BillStatusField)
										{
											enumItemName = ((BillStatusField)field).GetStatusName(text);
										}
										else
										{
											enumItemName = comboField.GetEnumItemName(text);
										}
										if (string.IsNullOrWhiteSpace(enumItemName))
										{
											enumItemName = text;
										}
									}
									dataRow[dataColumn] = enumItemName;
								}
								else
								{
									dataRow[dataColumn] = dynamicObject[dataColumn.ColumnName];
								}
							}
							dataTable.Rows.Add(dataRow);
						}
						excelOperation.ExportToFile(headers, dataTable, null);
						if (this.ExportFileType == SaveFileType.XLSX)
						{
							this._FilePath += ".xlsx";
							this._OutServicePath += ".xlsx";
						}
						else
						{
							this._FilePath += ".xls";
							this._OutServicePath += ".xls";
						}
						excelOperation.EndExport(this._FilePath, this.ExportFileType);
						this.DownLoadFile(this._OutServicePath);
					}
				}
			}
		}

		/// <summary>
		/// Returns the loaded objects the user may export, or null when nothing is selected or
		/// allowed. Keys are taken from the first column of the list's primary-key data as distinct
		/// strings. Loaded objects are de-duplicated again by the primary-key property.
		/// </summary>
		private DynamicObject[] GetExportData()
		{
			DynamicObjectCollection dataRange = base.ListView.Model.GetPKData();
			if (dataRange == null)
			{
				return null;
			}
			object[] keys = (from p in dataRange.Cast<DynamicObject>()
			select p[0].ToString()).Distinct<string>().ToArray<string>();
			DynamicObject[] array = BusinessDataServiceHelper.Load(this.View.Context, keys, this.View.BillBusinessInfo.GetDynamicObjectType());
			if (array != null && array.Length > 0)
			{
				string name = this.View.BillBusinessInfo.GetDynamicObjectType().PrimaryKey.Name;
				array = array.Distinct(new ComparerClass(name)).ToArray<DynamicObject>();
				// When export permission is not verified, or the operation has no permission item,
				// every loaded object is returned unfiltered.
				if (!this.VerifyExportPermission())
				{
					return array.ToArray<DynamicObject>();
				}
				string permissionItemId = base.FormOperation.PermissionItemId;
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(permissionItemId))
				{
					return array.ToArray<DynamicObject>();
				}
				// Objects are kept only if their primary-key string matches an Id whose check
				// passed. With no passing Id at all, a no-permission notice names the form.
				List<PermissionAuthResult> list = this.View.Model.FuncPermissionAuth(array, permissionItemId, base.FormOperation.OperationName, true);
				IEnumerable<string> enumerable = (from p in list
				where p.Passed
				select p).Select((PermissionAuthResult p) => p.Id);
				string[] allowIds = enumerable.ToArray<string>();
				if (allowIds == null || allowIds.Count<string>() == 0)
				{
					this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“引出”权限！", "002012030006064", SubSystemType.BOS, new object[0]), this.View.BillBusinessInfo.GetForm().Name), MessageBoxType.Notice);
					return null;
				}
				DynamicObjectCollection dynamicObjectCollection = new DynamicObjectCollection(array[0].DynamicObjectType, null);
				foreach (DynamicObject dynamicObject in array)
				{
					if (allowIds.Contains(dynamicObject[name].ToString()))
					{
						dynamicObjectCollection.Add(dynamicObject);
					}
				}
				if (dynamicObjectCollection == null || dynamicObjectCollection.Count == 0)
				{
					this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
					return null;
				}
				return dynamicObjectCollection.ToArray<DynamicObject>();
			}
			else
			{
				// An empty load result shows a notice and returns the empty array, which
				// ExportDataForExcel treats as nothing to export.
				if (array.Length == 0)
				{
					this.View.ShowMessage(ResManager.LoadKDString("没有可以引出的数据。", "002012030006067", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
				}
				return array;
			}
		}

		/// <summary>
		/// Maps the temp-file folder to a physical directory and makes sure it exists. It then
		/// builds the base name from the form name and a timestamp down to hundredths of a second,
		/// for example "Name_" followed by 16 digits. The name is cleaned of "/", "\" and "+", then
		/// passed through GetValidFileName. The physical path uses the plain name and the download
		/// path uses its URL-encoded form.
		/// </summary>
		private void InitVariable()
		{
			this.View.Session["ProcessRateValue"] = 0;
			string serverPath = "~" + PathUtils.GetServerPath(KeyConst.TEMPFILEPATH);
			// Depends on a current HTTP context to resolve the server path.
			this._directioy = HttpContext.Current.Server.MapPath(serverPath);
			this.InitDirectioy();
			string text = string.Format("{0}_{1}", this.View.BillBusinessInfo.GetForm().Name, DateTime.Now.ToString("yyyyMMddHHmmssff"));
			text = this.RemoveIllegalChar(text);
			text = PathUtils.GetValidFileName(text);
			this._FilePath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, text);
			this._OutServicePath = PathUtils.GetServerPath(KeyConst.TEMPFILEPATH, PathUtils.UrlEncode(text));
		}

		private void InitDirectioy()
		{
			string directioy = this._directioy;
			if (!Directory.Exists(directioy))
			{
				Directory.CreateDirectory(directioy);
			}
		}

		/// <summary>
		/// Only removes "/", "\" and "+"; other characters are left to PathUtils.GetValidFileName.
		/// </summary>
		private string RemoveIllegalChar(string fileName)
		{
			string[] array = new string[]
			{
				"/",
				"\\",
				"+"
			};
			foreach (string oldValue in array)
			{
				fileName = fileName.Replace(oldValue, "");
			}
			return fileName;
		}

		/// <summary>
		/// Opens the download form non-modally with a single URL in the simple "url" parameter.
		/// </summary>
		protected void DownLoadFile(string url)
		{
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.FormId = "BOS_FileDownLoad";
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.NonModal;
			dynamicFormShowParameter.CustomParams.Add("IsExportData", "true");
			dynamicFormShowParameter.CustomParams.Add("url", url);
			this.View.ShowForm(dynamicFormShowParameter);
		}

		/// <summary>
		/// Passes the list of part-file URLs as a complex parameter, "urls", rather than as a
		/// string.
		/// </summary>
		protected void DownLoadFiles(List<string> urls)
		{
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.FormId = "BOS_FileDownLoad";
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.NonModal;
			dynamicFormShowParameter.CustomParams.Add("IsExportData", "true");
			dynamicFormShowParameter.CustomComplexParams.Add("urls", urls);
			this.View.ShowForm(dynamicFormShowParameter);
		}

		/// <summary>
		/// Physical path that the Excel writer saves to. It has no extension until CreateExcel or
		/// ExportDataFromDynamicForm appends one.
		/// </summary>
		private string _FilePath = "";

		/// <summary>
		/// URL-encoded server path handed to the download form, kept in step with _FilePath.
		/// </summary>
		private string _OutServicePath = "";

		/// <summary>
		/// Physical temp directory that InitDirectioy creates when missing.
		/// </summary>
		private string _directioy = "";

		/// <summary>
		/// Cell-count threshold checked against DataSetMaxSize; results above it need user
		/// confirmation.
		/// </summary>
		private const long EXCELMAXSIZE = 5000000L;
	}
}
