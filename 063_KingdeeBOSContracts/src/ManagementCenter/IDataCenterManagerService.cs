/*
 * Declares the WCF contract for finding data centers and building a Context for them. It reaches
 * them by id, number, GDCID or info object, and covers the management, multi-language and query
 * databases. It also reports version and product details. Lookups return AbstarctDataCenterInfo,
 * DataCenter lists, a DataTable or Context objects. Six members at the end carry no
 * OperationContract and so stay outside the WCF contract.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity.ManageCenter;
using Kingdee.BOS.Core.DataCenter;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
namespace Kingdee.BOS.Contracts.ManagementCenter
{
	[RpcServiceError, ServiceContract]
	public interface IDataCenterManagerService
	{
		[OperationContract, FaultContract(typeof(ServiceFault))]
		AbstarctDataCenterInfo GetBusinessDataCenterInfo(string dataCenterId);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		List<AbstarctDataCenterInfo> GetBusinessDataCenterInfoByIds(List<string> lstDataCenterId);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		Context GetMultiLanguageDataCenterContext();

		[OperationContract, FaultContract(typeof(ServiceFault))]
		Context GetManagementDataCenterContext();

		/// <summary>
		/// This overload shares its C# name with the one above, so Name gives it a separate WCF
		/// operation name, since operations within one contract must have unique names.
		/// </summary>
		[OperationContract(Name = "GetManagementDataCenterContextWithReadyed"), FaultContract(typeof(ServiceFault))]
		Context GetManagementDataCenterContext(bool isReadyed = true);

		/// <summary>
		/// dataCenterId defaults to null, a compile-time default seen only by C# callers; the
		/// contract itself does not state which data center a null selects.
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		Context GetDataCenterContext(Context.DataBaseCategory dataBaseCategory, string dataCenterId = null);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		string GetDbidByGDCID(string gdcid);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		Context GetDataCenterContextByID(string dataCenterID);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		Context GetBusinessDataCenterContext(AbstarctDataCenterInfo dcInfo);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		Context GetDataCenterContextByNum(string number);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		Context GetQueryDbContextByDataCenterContext(Context ctx);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		string GetDataCenterProductVersion(Context ctx);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		string GetDataCenterVersion(Context ctx);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		string GetDataCenterVersionDesc(Context ctx);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		string GetProductVersion();

		[OperationContract, FaultContract(typeof(ServiceFault))]
		string GetProductVersionDesc();

		[OperationContract, FaultContract(typeof(ServiceFault))]
		DataCenterProductInfo GetDataCenterProductInfo(Context ctx);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		AbstarctDataCenterInfo GetMultiLanguageDataCenterInfo();

		[OperationContract, FaultContract(typeof(ServiceFault))]
		DataTable GetMultiLanguageDataCenter();

		[OperationContract, FaultContract(typeof(ServiceFault))]
		AbstarctDataCenterInfo GetManagementDataCenterInfo();

		/// <summary>
		/// filterDataCenterIds defaults to null, and each entry of the result is a string map
		/// rather than a typed DataCenter.
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		List<Dictionary<string, string>> GetDataCenterList(List<string> filterDataCenterIds = null);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		List<DataCenter> GetDataCentersFromMCByParam(DCListParam param = null);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		List<AbstarctDataCenterInfo> GetBusinessDataCenterInfoList(DCListParam param = null);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		AbstarctDataCenterInfo GetQueryDbInfoForBusinessDataCenter(string queryDbId);

		/// <summary>
		/// None of the six members from here to the end has OperationContract, so they are not WCF
		/// operations and are callable only through an in-process implementation.
		/// </summary>
		List<DataCenter> GetDefaultDataCenterList(string host = "");

		List<DataCenter> GetMobileDataCenterList(string host = "");

		List<DataCenter> GetDataCenterListForLogin(Context.DataBaseCategory curDBCategory, ClientInfo clientInfo);

		bool IsDeployAsPublicCloud();

		DataCenterAvailabilityResult VaildateDataCenterAvailability(Context ctx, DataCenterAvailability availability);

		void RefreshedDataCenterById(Context mgCtx, string dataCenterId);
	}
}
