/*
 * Forwards conversion-rule queries and operations to a ConvertServiceProxy held inside this
 * object. SaveRules is the exception: it serialises the rules itself and calls this proxy's own
 * ConvertService endpoint. Every forwarded call goes through GetOldProxy, which first copies this
 * proxy's connection settings onto the inner proxy. The inner proxy is created once in the
 * constructor and reused by every call on the same instance.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Metadata
{
	/// <summary>
	/// 模型的代理者
	/// </summary>
	public class NewConvertServiceProxy : BaseServiceProxy
    {
		/// <summary>
		/// 封装外部对接类
		/// </summary>
		private ConvertServiceProxy _oldProxy = null;
		
	
		/// <summary>
		/// 构造方法
		/// </summary>
		public NewConvertServiceProxy()
        {
            // Compression and binary format govern the calls this object makes itself, namely
            // SaveRules. Format is not among the settings copied to the inner proxy.
            this.Compressed = true;
			this.Format = MessageFormats.Binary;
			_oldProxy = new ConvertServiceProxy();
        }

		#region 成员函数
		/// <summary>
		/// 获取服务名称
		/// </summary>
		protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.Metadata.ConvertService"; }
        }

		/// <summary>
		/// 初始化参数
		/// </summary>
		private void InitParas()
		{
			// The copy runs on every call rather than once, so a HostURL or compression setting
			// changed after construction still reaches the inner proxy. Format and TimeOut are not
			// copied.
			_oldProxy.HostURL = this.HostURL;
			_oldProxy.Compressed = this.Compressed;
			_oldProxy.CompressedApk = this.CompressedApk;
			_oldProxy.Stateless = this.Stateless;
		}

		/// <summary>
		/// 获取老的类
		/// </summary>
		/// <returns></returns>
		private ConvertServiceProxy GetOldProxy()
		{
			// Settings must be copied before the inner proxy is returned; otherwise forwarded
			// calls would use whatever the inner proxy held from an earlier call or from its own
			// defaults.
			InitParas();

			return _oldProxy;
		}
		#endregion
		/// <summary>
		/// This method and all the others below, except SaveRules, pass their arguments unchanged
		/// to the inner proxy and return its result as is.
		/// </summary>
		public bool IsExistConvertRuleID(string convertRuleId)
		{
			return this.GetOldProxy().IsExistConvertRuleID(convertRuleId);

		}

		public List<ConvertBillElement> GetConvertBills(FormOperationEnum op, string formID, bool isOnlyDefault = true)
		{
		    return this.GetOldProxy().GetConvertBills(op, formID, isOnlyDefault);
			
		}

		public List<ConvertRulePath> GetAllPaths()
		{
			return this.GetOldProxy().GetAllPaths();

		}

		public ConvertRuleMetaData GetConvertRule(string Id)
		{
			return this.GetOldProxy().GetConvertRule(Id);

		}
		public ConvertRuleMetaData GetConvertRuleByRunTime(string Id, bool runTime)
		{
			return this.GetOldProxy().GetConvertRuleByRunTime(Id, runTime);
		}

		public List<ConvertRuleMetaData> GetRulesByFormId(string sourceFormId, string targetFormId)
		{
			return this.GetOldProxy().GetRulesByFormId(sourceFormId, targetFormId);
			
		}

		public DynamicObjectCollection GetRules()
		{
			return this.GetOldProxy().GetRules();

		}
		/// <summary>
		/// Builds one JSON object holding three keys. __rules__ has each rule serialised with the
		/// domain model for its ModelTypeId, in list order. __oldIds__ and __isv__ hold JSON
		/// strings of the ids and the ISV. The whole object goes as a single string to SaveRulesV9,
		/// and the reply is discarded.
		/// </summary>
		public void SaveRules(Context ctx, List<ConvertRuleMetaData> rules, string[] oldIds, ISV isv)
		{
			JSONObject jSONObject = new JSONObject();
			JSONArray jSONArray = new JSONArray();
			MetadataServiceV9Proxy metadataServiceV9Proxy = new MetadataServiceV9Proxy();
			foreach (ConvertRuleMetaData current in rules)
			{

				// A null rules list throws here, before anything is sent.
				jSONArray.Add(metadataServiceV9Proxy.SerMetaData(ctx, current, metadataServiceV9Proxy.GetDomainModel(current.ModelTypeId)));
			}
			jSONObject["__rules__"] = jSONArray;
			jSONObject["__oldIds__"] = JsonUtil.Serialize(oldIds, true);
			jSONObject["__isv__"] = JsonUtil.Serialize(isv, true);
			base.ExecuteService<object>("SaveRulesV9", new object[]
			{
				jSONObject.ToString ()
			});
		}

		public void DeleteRules(string sourceFormId, string targetFormId)
		{
			this.GetOldProxy().DeleteRules(sourceFormId, targetFormId);

		}

		public bool IsConvertRuleExist(string id)
		{
			return this.GetOldProxy().IsConvertRuleExist(id);
		}

		/// <summary>
		/// option defaults to null and is passed through as given.
		/// </summary>
		public ConvertOperationResult Push(PushArgs serviceArgs, Orm.OperateOption option = null)
		{
			return this.GetOldProxy().Push(serviceArgs, option);

		}

		public DynamicObjectCollection GetRuleDatas(String sourceFormId, String targetFormId)
		{
			return this.GetOldProxy().GetRuleDatas(sourceFormId, targetFormId);

		}

		public void DeleteRule(String ruleId)
		{
			this.GetOldProxy().DeleteRule(ruleId);

		}

		public void UpdateConvertRuleVersion(String convertId, int modelTypeId)
		{
			this.GetOldProxy().UpdateConvertRuleVersion(convertId, modelTypeId);
		}
	}
}
