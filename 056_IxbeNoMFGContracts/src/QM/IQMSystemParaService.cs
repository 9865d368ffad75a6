using System;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.QM
{
	/// <summary>
	/// 质量管理系统参数获取服务类
	/// </summary>  
	public interface IQMSystemParaService
	{
		/// <summary>
		/// 获取组织职能
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="orgIds">组织Id</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DynamicObjectCollection GetOrgFuns(Context ctx, System.Collections.Generic.List<long> orgIds);

		/// <summary>
		/// 获取过滤方案列表
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="formId">表单Id</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		System.Collections.Generic.Dictionary<string, Tuple<string, string>> GetFilterSchemeList(Context ctx, string formId);


	}

}
