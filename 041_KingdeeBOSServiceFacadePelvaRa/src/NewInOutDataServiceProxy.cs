/*
 * Client side of NewInOutDataService: it fetches import-template and export data as DataSets,
 * imports data described by JSON strings, and imports function-permission settings. Every call
 * goes through the inherited ExecuteService in binary format.
 */
using Kingdee.BOS.Core.InputOutput;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
	public class NewInOutDataServiceProxy : BaseServiceProxy
	{
		public NewInOutDataServiceProxy()
		{
			this.Format = MessageFormats.Binary;
		}
		/// <summary>
		/// 获取服务名称
		/// </summary>
		protected override string ServiceName
		{
			get { return "Kingdee.BOS.ServiceFacade.ServicesStub.NewInOutDataService"; }
		}
		/// <summary>
		/// 提取导入的数据
		/// </summary>
		/// <param name="formId"></param>
		/// <returns></returns>
		public DataSet GetImportTemplateData(String formId)
		{
			return base.ExecuteService<DataSet>("GetImportTemplateData", formId);
		}

		/// <summary>
		/// 提取导出的数据
		/// </summary>
		/// <returns></returns>
		public DataSet GetImportOutData(string formId, string jsonDatas)
		{
			return base.ExecuteService<DataSet>("GetImportOutData", formId, jsonDatas);
		}

		/// <summary>
		/// 导入数据
		/// </summary>
		/// <param name="jsonParameter">KD格式的json字符串</param>
		public InputOutputRetParameter ImportData(string jsonParameter)
		{
			// Passes null match fields, so both overloads end in the same NewImportData call.
			return ImportData(jsonParameter, null);
		}

		/// <summary>
		/// 导入数据
		/// </summary>
		/// <param name="jsonParameter">KD格式的json字符串</param>
		/// <param name="jsonMatchFields">导入数据匹配字段，可以为null</param>
		public InputOutputRetParameter ImportData(string jsonParameter, string jsonMatchFields)
		{
			// The service answers with a JSON string. An empty reply yields null; otherwise the
			// string is deserialised into InputOutputRetParameter.
			string ret = base.ExecuteService<string>("NewImportData", jsonParameter, jsonMatchFields);

			if (!StringUtils.IsEmpty(ret))
			{
				InputOutputRetParameter retPara = JSON.KDDynamicObjectJsonConvertHelper.Deserialize<InputOutputRetParameter>(ret);
				return retPara;
			}
			else
				return null;
		}

		/// <summary>
		/// 导入权限的数据
		/// </summary>
		public void ImportFuncPermissionData(string strRoleId, string strObjectTypeId, Dictionary<string, string> dctPermissionStatus)
		{
			// The service's bool reply is discarded, so this method reports nothing back to the
			// caller.
			base.ExecuteService<bool>("ImportFuncPermissionData", strRoleId, strObjectTypeId, dctPermissionStatus);
		}
	}
}
