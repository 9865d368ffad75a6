/*
 * Client side of the remote NetworkCtrlService: each method sends its arguments under an operation
 * name through the inherited ExecuteService, in binary format, and returns the reply. It covers
 * creating, updating, reading and deleting network-control objects and their mutex objects. It
 * also covers the runtime cycle: BeginNetCtrl or BatchBeginNetCtrl returns NetworkCtrlResult
 * values, which are later handed back to CommitNetCtrl or BatchCommitNetCtrl. The class has no
 * fields of its own, so it is up to the caller to pair each begin with a commit.
 */
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.NetworkCtrl
{
	/// <summary>
	/// 模型的代理者
	/// </summary>
	public class NewNetworkCtrlServiceProxy : BaseServiceProxy
	{
		/// <summary>
		/// 获取服务名称
		/// </summary>
		protected override string ServiceName
		{
			get { return "Kingdee.BOS.ServiceFacade.ServicesStub.NetworkCtrl.NetworkCtrlService"; }
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		public NewNetworkCtrlServiceProxy()
		{
			this.Format = MessageFormats.Binary;
		}

		#region 成员函数
		public void UpdateNetCtrl(NetworkCtrlObject netCtrlObj)
		{
			// The reply is typed as NetworkCtrlObject but dropped, so the caller gets nothing
			// back.
			base.ExecuteService<NetworkCtrlObject>("UpdateNetCtrl", netCtrlObj);
		}

		public NetworkCtrlObject CreateNetCtrl(NetworkCtrlObject netCtrlObj)
		{
			return base.ExecuteService<NetworkCtrlObject>("CreateNetCtrl", netCtrlObj);
		}

		public void DelNetCtrl(List<string> ids)
		{
			// The list of ids goes in a single call; the reply is discarded.
			base.ExecuteService<List<NetworkCtrlObject>>("DelNetCtrl", ids);
		}

        [System.Obsolete("该方法即将废弃，请使用新方法GetSafeNetCtrlList")]
        public List<NetworkCtrlObject> GetNetCtrlList(string filter)
		{
			return base.ExecuteService<List<NetworkCtrlObject>>("GetNetCtrlList", filter);
		}

		/// <summary>
		/// 安全获取NetworkCtrlObject列表
		/// </summary>
		/// <param name="sqlId">SQL主键</param>
		/// <param name="sqlParams">SQL参数</param>
		/// <returns>NetworkCtrlObject列表</returns>
		public List<NetworkCtrlObject> GetSafeNetCtrlList(string sqlId, List<SqlParam> sqlParams)
		{
			// The client method name maps to the service operation GetSafeNetCtrlListV9. The query
			// is picked by sqlId, and its values travel separately in sqlParams rather than as a
			// filter string.
			return base.ExecuteService<List<NetworkCtrlObject>>("GetSafeNetCtrlListV9", sqlId, sqlParams);
		}

		/// <summary>
		/// 传入类型参数(normal/safe)，直接获取List
		/// </summary>
		/// <param name="type">类型</param>
		/// <returns>NetworkCtrlObject列表</returns>
		public List<NetworkCtrlObject> GetNetCtrlList4IDE(string type)
		{
			// The type argument is sent as given; the service reply is returned unchanged.
			return base.ExecuteService<List<NetworkCtrlObject>>("GetNetCtrlList4IDE", type);
		}

		public List<NetworkCtrlObject> GetNetCtrlListByIds(List<string> ids)
		{
			return base.ExecuteService<List<NetworkCtrlObject>>("GetNetCtrlListByIds", ids);
		}

		public NetworkCtrlObject GetNetCtrl(string id)
		{
			return base.ExecuteService<NetworkCtrlObject>("GetNetCtrl", id);
		}

		/// <summary>
		/// objectOperationID defaults to a single space, and that is what is sent when the caller
		/// leaves it out.
		/// </summary>
		public NetworkCtrlObject GetNetCtrlByObjectID(string metaObjectID, NetworkCtrlType netCtrlType, string objectOperationID = " ")
		{
			return base.ExecuteService<NetworkCtrlObject>("GetNetCtrlByObjectID", metaObjectID, netCtrlType, objectOperationID);
		}

		public void DelNetCtrlMutex(string id)
		{
			// The reply is typed as a mutex object but discarded.
			base.ExecuteService<NetworkCtrlMutexObject>("DelNetCtrlMutex", id);
		}

		public void UpdateNetCtrlMutex(NetworkCtrlMutexObject netCtrlMutexObj)
		{
			base.ExecuteService<NetworkCtrlMutexObject>("UpdateNetCtrlMutex", netCtrlMutexObj);
		}

		public NetworkCtrlMutexObject CreateNetCtrlMutex(NetworkCtrlMutexObject netCtrlMutexObj)
		{
			return base.ExecuteService<NetworkCtrlMutexObject>("CreateNetCtrlMutex", netCtrlMutexObj);
		}

		/// <summary>
		/// 批量增加控制优化，一次性创建网控控制策略
		/// </summary>
		/// <param name="netCtrlMutexObjList">网控控制策略列表</param>
		/// <returns></returns>
		public List<NetworkCtrlMutexObject> BatchCreateNetCtrlMutex(List<NetworkCtrlMutexObject> netCtrlMutexObjList)
		{
			// The whole list is sent in one call, and the service returns a list of created
			// objects.
			return base.ExecuteService<List<NetworkCtrlMutexObject>>("BatchCreateNetCtrlMutex", netCtrlMutexObjList);
		}

		public NetworkCtrlMutexObject GetNetCtrlMutex(List<string> ids)
		{
			// Takes a list of ids but returns a single mutex object, as typed by the service
			// reply.
			return base.ExecuteService<NetworkCtrlMutexObject>("GetNetCtrlMutex", ids);
		}

        [System.Obsolete("该方法即将废弃，请使用新方法GetSafeNetCtrlMutexList")]
        public List<NetworkCtrlMutexObject> GetNetCtrlMutexList(string filter)
		{
			return base.ExecuteService<List<NetworkCtrlMutexObject>>("GetNetCtrlMutexList", filter);
		}

		/// <summary>
		/// 安全获取NetworkCtrlMutexObject列表
		/// </summary>
		/// <param name="sqlId">SQL主键</param>
		/// <param name="sqlParams">SQL参数</param>
		/// <returns>NetworkCtrlMutexObject列表</returns>
		public List<NetworkCtrlMutexObject> GetSafeNetCtrlMutexList(string sqlId, List<SqlParam> sqlParams)
		{
			// The client method name maps to the service operation GetSafeNetCtrlMutexListV9, with
			// a query id and separate parameters.
			return base.ExecuteService<List<NetworkCtrlMutexObject>>("GetSafeNetCtrlMutexListV9", sqlId, sqlParams);
		}

		public List<NetworkCtrlMutexObject> GetNetCtrlMutexListByIds(List<string> ids)
		{
			return base.ExecuteService<List<NetworkCtrlMutexObject>>("GetNetCtrlMutexListByIds", ids);
		}

		/// <summary>
		/// 开始网控,计数器加1,增加是否有权限预估runtimeID
		/// </summary>
		/// <param name="networkCtrlObj">网控控制方案</param>
		/// <param name="para">网控计数器参数</param>
		/// <returns></returns>
		public NetworkCtrlResult BeginNetCtrl(NetworkCtrlObject networkCtrlObj, NetWorkRunTimeParam para)
		{
			// The returned NetworkCtrlResult is the value CommitNetCtrl takes later to end this
			// control.
			return base.ExecuteService<NetworkCtrlResult>("BeginNetCtrl", networkCtrlObj, para);
		}

		/// <summary>
		/// 批量增加网控计数器，增加是否有权限预估runtimeID
		/// </summary>
		/// <param name="networkCtrlObj">网控控制方案</param>
		/// <param name="lsPara">网控计数器参数列表</param>
		/// <returns>网控控制结果列表</returns>
		public List<NetworkCtrlResult> BatchBeginNetCtrl(NetworkCtrlObject networkCtrlObj, List<NetWorkRunTimeParam> lsPara)
		{
			// The same networkCtrlObj applies to every entry in lsPara, all in one call.
			return base.ExecuteService<List<NetworkCtrlResult>>("BatchBeginNetCtrl", networkCtrlObj, lsPara);
		}

		/// <summary>
		/// 完成网控(减少计数并删除锁记录)
		/// </summary>
		/// <param name="neworkCtrlResult"></param>
		/// <returns></returns>
		public bool CommitNetCtrl(NetworkCtrlResult neworkCtrlResult)
		{
			return base.ExecuteService<bool>("CommitNetCtrl", neworkCtrlResult);
		}

		/// <summary>
		/// 批量完成网控(减少计数并删除锁记录）
		/// </summary>
		/// <param name="neworkCtrlResults"></param>
		/// <returns></returns>
		public bool BatchCommitNetCtrl(List<NetworkCtrlResult> neworkCtrlResults)
		{
			// The whole list of results is committed in one call, and the service's single bool is
			// returned.
			return base.ExecuteService<bool>("BatchCommitNetCtrl", neworkCtrlResults);
		}

		/// <summary>
		/// 释放当前用户的网络控制
		/// </summary>
		public void CommitNetCtrlByUser()
		{
			// No arguments are sent, so the call carries no user id of its own.
			base.ExecuteService<NetworkCtrlObject>("CommitNetCtrlByUser");
		}

		/// <summary>
		/// 根据formId，提交单据的网控 
		/// </summary>
		/// <param name="formId">单据Id</param>
		/// <returns></returns>
		public bool CommitDesignerNetCtrl(string formId)
		{
			return base.ExecuteService<bool>("CommitDesignerNetCtrl", formId);
		}
		#endregion
	}
}
