using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Contracts.MessageCenter
{
	/// <summary>
	/// 消息提醒规则服务接口
	/// </summary>
	public interface IMessageRuleServcie
	{
		/// <summary>
		/// 是否存在关键字规则
		/// </summary>
		bool IsEnabledRule(Context ctx, string strObjectTypeId);

		/// <summary>
		/// 是否存在当前操作和关键字相关的规则
		/// </summary>
		/// <param name="operationEvent"><see cref="OperationEvent"/></param>
		/// <returns>是否存在规则</returns>
		bool IsEnabledRule(Context ctx, string strObjectTypeId, List<string> operationCodes,
			OperationEvent operationEvent = OperationEvent.AfterOperation);

		/// <summary>
		/// 验证是否存在当前操作和关键字相关的规则
		/// </summary>
		/// <param name="operationEvent">判定执行操作的阶段,默认：操作后的阶段</param>
		bool IsEnabledRule(Context ctx, string strObjectTypeId, string operationCode,
			OperationEvent operationEvent = OperationEvent.AfterOperation);

		/// <summary>
		/// 规则匹配 操作引擎的侦听函数，返回内部值
		/// </summary>
		MessageMatchResult ExecuteRuleMatch(Context ctx, string strObjectTypeId, string pkId, string operationCode, OperationEvent operationEvent = OperationEvent.AfterOperation);

		/// <summary>
		///  场景：用户选择单据，手工保存，或执行工作流节点的提交，等以表单方式产生的当前操作执行相关的消息
		/// </summary>
		List<MessageMatchResult> ExecuteRuleMatch(Context ctx, string strObjectTypeId, string pkId, List<string> operationCodes, OperationEvent operationEvent = OperationEvent.AfterOperation);

		/// <summary>
		/// 规则匹配
		/// </summary>
		List<MessageMatchResult> ExecuteRuleMatch(Context ctx, string strObjectTypeId, string[] pkIds, string operationCode, OperationEvent operationEvent = OperationEvent.AfterOperation);

		/// <summary>
		/// 规则匹配 操作引擎的侦听函数，返回内部值
		/// </summary>
		List<MessageMatchResult> ExecuteRuleMatch(Context ctx, OperationActionData operationActionData, string[] pkIds, OperationEvent operationEvent = OperationEvent.AfterOperation);

		/// <summary>
		/// 清理指定实体的缓存
		/// </summary>
		void ClearCache(Context ctx, string strObjectTypeId);

		/// <summary>
		/// 清理所有缓存
		/// </summary>
		void ClearAllCache(Context ctx);
	}
}
