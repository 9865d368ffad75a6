/*
 * Locks the configured fields on each active row when the row's material points to a manufacturing
 * policy whose plan mode is not "0", and unlocks them otherwise. DoActionBatch parses the
 * parameters and fills the policy table when it is empty, then SetFieldLocal walks the rows. The
 * table maps policy id to plan mode and is kept in an instance field across batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.BizService;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.BusinessCommon.BusinessService
{
	/// <summary>
	/// 根据物料制造政策的计划模式锁定字段（计划模式不为0时锁定）
	/// 参数说明（分号隔开）
	/// 第0组参数：物料[物料字段标识]
	/// 第1组参数：需要锁定的字段标识集合[逗号隔开]
	/// </summary>
	public class MtoNoFieldLock : AbstractMfgDynForgaldeRo
	{
		private Dictionary<long, string> DicManuFacturePolicy;
		/// <summary>
		/// 物料
		/// </summary>
		private BaseDataField MaterialField { get; set; }

		/// <summary>
		/// 需要锁定的字段标识集合
		/// </summary>
		private List<string> lstlockFieldKey { get; set; }

		public override IFormBusinessSercice GetNewInstance()
		{
			return new MtoNoFieldLock();
		}

		public override void DoActionBatch(FormBusinessService service, IEnumerable<DynamicObject> activeRows)
		{
			base.DoActionBatch(service, activeRows);
			if (service == null)
			{
				return;
			}
			if (activeRows == null || activeRows.Count() <= 0)
			{
				return;
			}
			CheckServiceParams(service.GetParameters());
			if (DicManuFacturePolicy.IsEmpty())
			{
				// Loaded only while the cached table is empty, so later batches reuse it without
				// another query.
				DicManuFacturePolicy = GetManuFacturePolicy();
			}
			SetFieldLocal(activeRows);
		}

		/// <summary>
		/// 验证参数有效性
		/// </summary>
		/// <param name="paramenters"></param>
		/// <returns></returns>
		private bool CheckServiceParams(string[] paramenters)
		{
			if (paramenters == null || paramenters.Length <= 0)
			{
				return false;
			}
			lstlockFieldKey = new List<string>();
			string[] lstParams = paramenters[0].Split(';');
			// Example: parameters "FMaterialId;FKeyA,FKeyB" set MaterialField from FMaterialId and
			// the lock keys to FKeyA and FKeyB. A key that is not a base data field leaves
			// MaterialField null.
			MaterialField = base.View.BillBusinessInfo.GetField(lstParams[0].Trim()) as BaseDataField;    // 物料
			lstlockFieldKey.AddRange(lstParams[1].Split(','));    // 需要锁定的字段
			if (MaterialField == null || lstlockFieldKey.Count <= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 获取制造政策的计划模式
		/// </summary>
		private Dictionary<long, string> GetManuFacturePolicy()
		{
			List<SelectorItemInfo> billInfos = new List<SelectorItemInfo>();
			billInfos.Add(new SelectorItemInfo("FPlanMode"));    // 取制造政策的计划模式
			// The filter "1=1" reads every manufacturing policy record, and PlanMode is kept as a
			// string.
			List<DynamicObject> datas = MFGServiceHelper.GetBaseBillInfo(this.View.Context, "PLN_MANUFACTUREPOLICY", billInfos, "1=1", "");
			Dictionary<long, string> dics = new Dictionary<long, string>();
			foreach (var data in datas)
			{
				// A repeated Id overwrites the earlier entry instead of throwing.
				dics[Convert.ToInt64(data["Id"])] = data["PlanMode"] as string;
			}
			return dics;
		}

		/// <summary>
		/// 设置本地
		/// </summary>
		/// <param name="activeRows">当前行数据</param>
		private void SetFieldLocal(IEnumerable<DynamicObject> activeRows)
		{
			// An empty policy table skips the whole batch, leaving each row's lock state as it
			// was.
			if (lstlockFieldKey.Count <= 0 || MaterialField == null || DicManuFacturePolicy.IsEmpty())
			{
				return;
			}
			foreach (var eachRow in activeRows)
			{
				var isLock = false;
				DynamicObject materialObj = eachRow.GetDynamicObjectItemValue<DynamicObject>(MaterialField.PropertyName, null); // 物料
				if (materialObj != null)
				{
					// Only the first MaterialPlan entry of the material supplies the policy id.
					DynamicObject materialPlan = materialObj.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialPlan", null).First();
					var MfgPolicyId = materialPlan.GetDynamicObjectItemValue("MfgPolicyId_Id", 0L);
					// A policy id that is not in the cached table, for instance one added after
					// the cache was filled, leaves the row unlocked.
					string planMode;
					// Example: policy id 12 with plan mode "1" locks the row, while plan mode "0",
					// an id of 0 or a missing material leave isLock false.
					if (MfgPolicyId > 0 && DicManuFacturePolicy.TryGetValue(MfgPolicyId, out planMode) && planMode != "0")
					{
						isLock = true;
					}
				}
				// 序号需要减1
				var iRow = eachRow.GetDynamicObjectItemValue("Seq", 0) - 1;
				foreach (var eachFieldKey in lstlockFieldKey)
				{
					// Every lock key is set on every row, so rows that fail the test are actively
					// unlocked.
					MFGBillUtil.LockField(this.View, eachFieldKey, isLock, iRow);
				}
			}
		}
	}
}
