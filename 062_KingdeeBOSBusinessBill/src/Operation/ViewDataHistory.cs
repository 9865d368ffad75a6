/*
 * Opens the data-log tree report for one record so its current data can be compared with earlier
 * versions. ExecuteOperation gets the record's key and bill number from a single selected list row
 * or from the open bill. It then uses GetTableName to check that the form has a row in the
 * data-monitor map, and shows the report floating. Each exit returns the same empty result, so the
 * return value does not show whether the report opened. Views that are neither list nor bill pass
 * empty strings for the key and bill number.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 查看当前单据数据与历史版本的对比
    /// </summary>
    public class ViewDataHistory : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new ViewDataHistory();
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult iOperationResult = new OperationResult();

            string dataId = string.Empty;
            string billNo = string.Empty;
            if (this.View is Kingdee.BOS.Core.List.IListView)
            {
                // Exactly one selected row is required; none or several stop here with a warning.
                if (this.SelectedRows == null || this.SelectedRows.Count != 1)
                {
                    this.View.ShowWarnningMessage(string.Empty, ResManager.LoadKDString("请选择一条数据查看数据日志", "00215177030031926", SubSystemType.BOS));
                    return iOperationResult;
				}
				dataId = this.SelectedRows[0].PrimaryKeyValue;
				billNo = this.SelectedRows[0].BillNo;

			}
			else if(this.View is IBillView)
            {
				// The bill must have an "Id" property with a non-blank value before its key can be
				// read.
				if (!((IDynamicFormModel)BillView.Model).DataObject.DynamicObjectType.Properties.ContainsKey("Id") ||
					ObjectUtils.IsNullOrEmptyOrWhiteSpace(((IDynamicFormModel)BillView.Model).DataObject["Id"]))
				{
					this.View.ShowWarnningMessage(string.Empty, ResManager.LoadKDString("无法获取当前单据主键数据", "00215177030033447", SubSystemType.BOS));
					return iOperationResult;
				}

				dataId = ((IDynamicFormModel)BillView.Model).DataObject["Id"].ToString();
				// 单据编号
				var fd = ((IDynamicFormView)BillView).BillBusinessInfo.GetBillNoField();
				// The bill number stays empty when the form has no bill-number field or its value
				// is null.
				if (fd != null && ((IDynamicFormModel)BillView.Model).GetValue(fd.Key) != null)
				{
					billNo = ((IDynamicFormModel)BillView.Model).GetValue(fd.Key).ToString();
				}
			}

			var parameter = new TreeReportShowParameter { IsShowFilter = false, FormId = "BOS_DataMonitorTreeRpt", OpenStyle = { ShowType = ShowType.Floating } };
			var formId = this.View.BillBusinessInfo.GetForm().Id;
			parameter.CustomParams.Add("BOS_DataLogFormId", formId);
			parameter.CustomParams.Add("BOS_DataLogDataId", dataId);
			parameter.CustomParams.Add("BOS_DataLogBillNo", billNo);
			parameter.CustomParams.Add("DataLogBillViewMode", "true");

			// Only the null check matters here: a null return means the form is not set up for
			// data-log monitoring, and the report is not shown.
			var tableNames = GetTableName(formId);
			if (null == tableNames)
			{
				this.View.ShowMessage(ResManager.LoadKDString("当前对象没有启用业务数据日志监控，无法查看历史数据变更", "00215177030031928", SubSystemType.BOS), MessageBoxType.Notice);
				return iOperationResult;
			}

			this.View.ShowForm(parameter);
			return iOperationResult;
		}

		/// <summary>
		/// Looks up the form's whole-data and diff table names in T_APM_DATAMONITORMAP with a
		/// parameterised query on the form id. Only the first row is read when several match, and
		/// no rows gives null.
		/// </summary>
		private string[] GetTableName(string formId)
		{
			string sql = "SELECT FWHOLETABLENAME,FDIFFTABLENAME FROM T_APM_DATAMONITORMAP WHERE FFORMID =@FFOMRID";
			SqlParam param = new SqlParam("@FFOMRID", KDDbType.AnsiString, formId);
			var res = DBServiceHelper.ExecuteDynamicObject(this.View.Context, sql, null, null, System.Data.CommandType.Text, param);
			if (null != res && res.Count > 0)
			{
				var wholeTbName = res[0]["FWHOLETABLENAME"].ToString();
				var diffTableName = res[0]["FDIFFTABLENAME"].ToString();
				return new string[] { wholeTbName, diffTableName };
			}

			return null;
		}
	}

}
