using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Organizations;
using Kingdee.BOS.BusinessEntity.Organizations.ApplyAllocateMaterials;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 组织间关系实体
	///完成:
	///1. 获取、添加、删除组织间关系
	///</summary>
	[RpcServiceError]
    [ServiceContract]
	public interface IOrganizationService
	{
		/// <summary>
		/// 判断当前记录是否已经设置源组织对应的默认业务往来类型。在新建/审核(反审核下推下游单据)/反审核(下游单据反审核上游单据已存在)
		/// 业务往来信息时，调用当前方法进行重复性校验，如果涉及重复，则提示用户，并记录该组织设置
		/// </summary>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		bool IsRepeatDefaultBrType(Context ctx, int pk, int srcOrgId, List<int> listTypeId);

		/// <summary>
		/// Returns, as a DataTable, the organizations that orgId can allocate data of form formId
		/// to. Callers read the result by column, so changing the query shape changes every
		/// consumer.
		/// </summary>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		DataTable GetAllocateOrg(Context ctx, string formId, long orgId);

        /// <summary>
        /// 获取当前组织的所有可以用于基础资料分配的组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId">当前用户组织</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContractAttribute(typeof(ServiceFault))]
        DataTable GetAllocateOrgList(Context ctx, string formId, long orgId, bool needBasicDataAddPermission, List<long> lstOrgnizationIds);

		/// <summary>
		/// 判断当前组织是否有下级
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgId">当前用户组织</param>
		/// <returns></returns>
        [OperationContract]
        [FaultContractAttribute(typeof(ServiceFault))]
        bool HasSubOrg(Context ctx, long orgId);

		/// <summary>
		/// 获取当前组织的下级组织ID
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgId">当前用户组织</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		List<long> GetSubOrgIds(Context ctx, long orgId);

		/// <summary>
		/// 过滤有下级组织的组织Ids
		/// </summary>
		/// <param name="ctx"></param>
        /// <param name="orgId">当前用户组织</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
        List<long> FilterOrgsHasSubOrg(Context ctx, long[] orgId);

		/// <summary>
		/// 获取单据显示策略中创建组织对当前单据控制的组织Id列表
		/// 如策略为指定组织控制则以指定的组织为准，如为集团则以集团下所有组织为准
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		List<long> GetBDPolicyCreateOrg(Context ctx, string formId);

		/// <summary>
		/// 判断当前业务是否允许被另一个组织使用
		/// 判断原则为：
		/// 1、如果当前业务没有设置创建组织则任一组织均可使用
		/// 2、如果当前业务设置了创建组织，则需要查询当前业务允许被使用的组织ID列表，当地datauseorgid在其中时允许使用
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="createOrgId"></param>
		/// <param name="userOrgId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		bool IsBaseDataControlForbidden(Context ctx, string formId, long createOrgId, long userOrgId);

		/// <summary>
		/// 判断另一个组织是否在当前组织的隶属范围内
		/// 如果是相同的组织或另一个组织为当前组织的上级则返回为True
		/// 否则返回为False
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgId"></param>
		/// <param name="affiliationId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		List<long> GetOrgsInAffiliation(Context ctx, long orgId, long affiliationId);

		/// <summary>
		/// Returns the field keys that stay locked when data created by createOrgId is used by
		/// useOrgId under the control policy of form formId.
		/// </summary>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
        List<string> GetBDCtrlLockFieldList(Context ctx, string formId, long createOrgId, long useOrgId);

		/// <summary>
		/// Batch form of GetBDCtrlLockFieldList. The input maps each create organization id to its
		/// use organization ids. The result is keyed the same way, first by create organization and
		/// then by use organization, each holding a list of locked field keys.
		/// </summary>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		Dictionary<long, Dictionary<long, List<string>>> GetBDCtrlLockFieldLists(Context ctx, string formId, Dictionary<long, List<long>> orgDic);

		/// <summary>
		/// 根据BizOrgID获取财务组织的本位币ID
		/// </summary>
		/// <param name="bizOrgID"></param>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		long GetDefCurrencyIDByBizOrgID(Context ctx, long bizOrgID);

		/// <summary>
		/// 获取组织的会计功能活组织功能信息
		/// </summary>
		[FaultContractAttribute(typeof(ServiceFault))]
		[OperationContract]
		List<OrgFuncs> GetOrgFuncsInfo(Context ctx);

		/// <summary>
		/// 根据业务组织获取对应财务组织的本位币及业务汇率类型，返回格式为：
		/// {"FCurrID": XX, "FExchangeTypeID": YY}
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="bizOrgID"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		JSONObject GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long bizOrgID);

		/// <summary>
		/// 根据业务组织获取对应财务组织的启用年月
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="bizOrgID"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		JSONObject GetFinStartInfoByBizOrgID(Context ctx, long bizOrgID);

        //
        // 摘要:
        //     获取指定组织的关系组织
        //
        // 参数:
        //   ctx:
        //     上下文
        //
        //   sourceOrgId:
        //     指定组织的ID数组
        //
        //   bizRelationshipTypeId:
        //     业务往来信息ID
        //
        //   isDefault:
        //     是否只查找默认项
        //
        // 返回结果:
        //     组织数组
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        object[] GetOrgByBizRelationship(Context ctx, string sourceOrgId, string bizRelationshipTypeId, bool isDefault);

		/// <summary>
		/// 获取指定组织的关系组织
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="sourceOrgId">指定组织的ID数组</param>
		/// <param name="bizRelationshipTypeId">业务往来信息ID</param>
		/// <param name="isOnlyDefault">是否只查找默认项</param>
		/// <returns>组织数组</returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
        object[] GetOrgByBizRelationship(Context ctx, long sourceOrgId, long bizRelationshipTypeId, bool isPositive = true, bool isOnlyDefault = false);

		/// <summary>
		/// 获取指定组织的信息。
		/// </summary>
		[FaultContractAttribute(typeof(ServiceFault))]
		[OperationContract]
		Organization ReadOrgInfoByOrgId(Context ctx, long orgId);

		/// <summary>
		/// 获取是否存在已创建数据
		/// </summary>
		/// <param name="info"></param>
		/// <param name="pkIdStrings"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		bool IsCreateBaseData(Context ctx, BusinessInfo info, string pkIdStrings);

		/// <summary>
		/// 获取是否下发过不可跨组织使用的数据
		/// </summary>
		/// <param name="info"></param>
		/// <param name="pkIdStrings"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		bool IsIssueData(Context ctx, BusinessInfo info, string pkIdStrings, List<long> orgIds);

		/// <summary>
		/// 是否批量辅助资料保存数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="pkIds"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		bool IsMulAssistData(Context ctx, string pkIds);

		/// <summary>
		/// 获取来源和目标业务单据信息，是否批量保存辅助数据中使用
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="pkIds"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		DataTable GetAssistDataType(Context ctx, string pkIds);

		/// <summary>
		/// 判断是否存在跨组织使用/分配的数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId">单据编号</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		int GetBaseDataType(Context ctx, string formId);

		/// <summary>
		/// 获取已使用过的资料
		/// </summary>
		[FaultContractAttribute(typeof(ServiceFault))]
		[OperationContract]
		bool IsAllocatedRecord(Context ctx, BusinessInfo info, string pkIds);

		/// <summary>
		///  获取该业务功能组织下的所有组织
		/// </summary>
		/// <param name="ctx">Context</param>
		/// <param name="funcId">组织功能</param>
		/// <returns>组织ID</returns>
		[FaultContractAttribute(typeof(ServiceFault))]
		[OperationContract]
		long[] GetOrgIdsByFuncId(Context ctx, string funcId);

		/// <summary>
		/// 获取已使用过的资料
		/// </summary>
		object[] GetAllocatedRecord(Context ctx, BusinessInfo info, object[] pkIds);

		/// <summary>
		/// 清除IOrganizationService中维护的全局组织角色信息
		/// </summary>
		/// <param name="ctx"></param>
		void ClearUserOrgRole(Context ctx);

		/// <summary>
		/// 返回创建组织的过滤字符串,外部调用要分装IN
		/// </summary>
		/// <param name="business">业务数据体</param>
		/// <param name="ctx">用户对象信息</param>
		/// <param name="orgField">组织字段</param>
		/// <param name="strPermissionItemId">权限项标识</param>
		/// <returns>外部调用要分装成IN(FilterString)</returns>
		string GetCreateOrgFilter(BusinessInfo business, Context ctx, OrgField orgField, string strPermissionItemId = "fce8b1aca2144beeb3c6655eaf78bc34");

		/// <summary>
		/// 返回组织的过滤字符串,外部调用要分装IN，组织过滤和创建组织过滤×运算
		/// ×运算:策略控制范围的组织不能与组织权限范围下组织求交集
		/// </summary>
		/// <param name="business">业务数据体</param>
		/// <param name="ctx">用户对象信息</param>
		/// <param name="orgField">组织字段</param>
		/// <param name="strPermissionItemId">权限项标识</param>
		/// <returns>外部调用要分装成IN(FilterString)</returns>
		string GetOrgFilter(Context ctx, OrgField orgField, BusinessInfo business, long lngRefOrgId, string strPermissionItemId = "fce8b1aca2144beeb3c6655eaf78bc34");

		/// <summary>
		/// Returns the create organizations of form fromId that the permission item allows. The
		/// default item id matches the one used by GetCreateOrgFilter, GetOrgFilter and GetOrgs, so
		/// all four apply the same permission unless a caller passes another.
		/// </summary>
		DynamicObject[] GetCreateOrg(Context ctx, string fromId, string strPermissionItemId = "fce8b1aca2144beeb3c6655eaf78bc34");

		/// <summary>
		///  获取单据的数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgField"></param>
		/// <param name="business"></param>
		/// <param name="strPermissionItemId"></param>
		/// <returns></returns>
		DynamicObject[] GetOrgs(Context ctx, OrgField orgField, BusinessInfo business, long lngRefOrgId, string strPermissionItemId = "fce8b1aca2144beeb3c6655eaf78bc34");


		/// <summary>
		/// 是否已经使用过指定资产
		/// </summary>
		/// <returns></returns>
		bool IsExistAssets(Context ctx, long orgId);

		/// <summary>
		/// 获取跨组织目标信息By IDs
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="sourceInfos"></param>
		/// <returns></returns>
		DynamicObjectCollection GetAllocatedDestInfo(Context ctx, List<AllocateSourceInfo> sourceInfos, bool isMasterId = true);

		/// <summary>
		/// 设置上下文里当前组织及组织权限下有权查看的组织Id，目前位基础资料数据包取数时使用
		/// </summary>
		void SetContextMultiOrgProperty(Context ctx);

		/// <summary>
		/// 清除ORG模块中的多组织权限及策略缓存
		/// </summary>
		void ClearOrgFilterCache(Context ctx);

		/// <summary>
		/// 获取单个组织及下级组织的名称
		/// </summary>
		/// <returns>key:orgId;value:OrgInfo list[0]:orgInfo  list[1]:subOrgInfos</returns>
		Dictionary<long, List<DynamicObject>> ObtainOrgsAndSubOrgsName(Context ctx, long[] orgId);

		/// <summary>
		/// 执行自动分配方案
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="solutionDObj"></param>
		void ExcuteAutoAllocateSolution(Context ctx, DynamicObject solutionDObj);

		/// <summary>
		/// 立即执行自动分配
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planDObj">自动分配方案</param>
		void ExcuteAutoAllocatePlan(Context ctx, DynamicObject planDObj);

		/// <summary>
		/// 开启定时服务
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planPKID">自动分配方案pkid</param>
		void StartAutoAllocatePlan(Context ctx, long planPKID);

		/// <summary>
		/// 停止定时服务
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planPKID">自动分配方案pkid</param>
		void StopAutoAllocatePlan(Context ctx, long planPKID);

		/// <summary>
		/// 复制组织时自动重新分配
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="OrgEntry"></param>
		/// <param name="isAutoSubmit"></param>
		void AllocateAfterCopyOrg(Context ctx, DynamicObject OrgEntry, bool isAutoSubmit);

		/// <summary>
		/// 获取基础资料的基础资料使用策略
		/// </summary>
		/// <param name="formId"></param>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		BaseDataControlPolicy GetBaseDataControlPolicy(Context ctx, long createOrgId, string formId);

		/// <summary>
		/// 根据编码获取指定创建组织下的数据集合
		///根据主键获取指定创建组织下的数据集合
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="businessInfo"></param>
		/// <param name="masterIds"></param>
		/// <returns></returns>
		DynamicObject[] GetDataInCreateOrg(Context ctx, BusinessInfo businessInfo, int[] masterIds);

		/// <summary>
		/// Same as the int overload, but for masterIds held as strings. Because the two overloads
		/// differ only by array type, a null argument is ambiguous and must be cast.
		/// </summary>
		DynamicObject[] GetDataInCreateOrg(Context ctx, BusinessInfo businessInfo, string[] masterIds);

		/// <summary>
		/// 获取基础资料全局使用禁止的字段
		/// 策略导入新增用途
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <param name="createOrgId"></param>
		/// <param name="useOrgId"></param>
		/// <returns></returns>
		HashSet<string> GetBDCtrlUnLockFieldList(Context ctx, string formId, long createOrgId, long useOrgId);

		/// <summary>
		/// 根据已创建数据的id判断传入数据是否已创建，此方法作用是已存在的数据再创建锁定
		///1：  和已使用数据不一样，虽然也是判断已使用，但是此方法面向的需求范围不一致，此处是已创建相关的
		///2：  业务单据库最常用的合并共有和反审核共有   锁定策略是引入的表结构，（AUT_Allocate），不受单据联查策略的影响
		///3：  IsAllocatedRecord这个已使用数据判断是遵循单据联查策略，牵扯到性能问题
		///4：  针对已创建数据再创建锁定需求验证密码框架本身没问题。仅需联动修改插件判断逻辑
		///5：  新建状态也加控制
		/// </summary>
		/// <param name="pkIds"></param>
		/// <returns></returns>
		object[] HasBeenCreateOrgRecord(Context ctx, BusinessInfo info, object[] pkIds);
		/// <summary>
		/// 获取用户的角色组织列表
		/// </summary>
		/// <param name="ctx">用户会话信息</param>
		/// <param name="userId">当前用户ID</param>
		/// <returns></returns>
		List<OrganizationInfo> GetOrganizations(Context ctx, long userId);

		/// <summary>
		/// 获取用户默认的角色组织
		/// </summary>
		/// <param name="ctx">用户会话信息</param>
		/// <param name="userId">用户ID</param>
		/// <returns></returns>
		OrganizationInfo GetDefaultOrganizations(Context ctx, long userId);

		/// <summary>
		/// 根据组织编码获取该组织编码的组织ID
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgNumber"></param>
		/// <returns></returns>
		long GetOrgIdByNumber(Context ctx, string orgNumber);
		/// <summary>
		/// 根据组织id获取该组织的组织编码
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgId"></param>
		/// <returns></returns>
		string GetOrgNumberById(Context ctx, long orgId);

		/// <summary>
		/// 根据组织id获取该组织的名称
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgId"></param>
		/// <returns></returns>
		LocaleValue GetOrgNameById(Context ctx, long orgId);
		/// <summary>
		/// 自动分配方案执行时，更新对应当前业务组织的分配状态
		/// </summary>
		/// <param name="sourceObj"></param>
		/// <param name="name"></param>
		/// <param name="opType"></param>
		/// <param name="formId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		string SyncAllocateStatus(Context ctx, DynamicObject sourceObj, string name, string opType, string formId);

		/// <summary>
		/// Syncs allocation info from one source object to its allocated copies. The returned
		/// string carries the result back to the caller instead of a fault.
		/// </summary>
		[FaultContractAttribute(typeof(ServiceFault))]
		[OperationContract]
		string SyncAllocateInfo(Context ctx, DynamicObject sourceObj, string name, string formId);

		/// <summary>
		/// Batch form of SyncAllocateInfo, taking source ids rather than loaded objects.
		/// </summary>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		string SyncAllocateInfos(Context ctx, object[] ids, string name, string formId);

		/// <summary>
		/// Like SyncAllocateInfos, but limited to the target ids in destIds.
		/// </summary>
		[FaultContractAttribute(typeof(ServiceFault))]
		[OperationContract]
		string SyncAllocateInfosPart(Context ctx, object[] ids, string formId, HashSet<string> destIds);

		/// <summary>
		/// Batch form of SyncAllocateStatus. opType selects the status change that is applied to
		/// each id.
		/// </summary>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		string SyncAllocateStatuses(Context ctx, object[] ids, string name, string opType, string formId);

		/// <summary>
		/// Reports whether any of the ids has allocated data still waiting to be synced. isSave
		/// tells the check whether it runs as part of a save.
		/// </summary>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		bool HasNeedSyncAllocateData(Context ctx, string[] ids, string formId, bool isSave);

		/// <summary>
		/// Returns the ids among the input whose allocated data needs syncing. An empty set means
		/// nothing is pending.
		/// </summary>
		[FaultContractAttribute(typeof(ServiceFault))]
		[OperationContract]
		HashSet<string> GetSyncAllocateData(Context ctx, string[] ids, string formId);

		/// <summary>
		/// Returns the target ids allocated from the given source ids. The result can be passed as
		/// destIds to SyncAllocateInfosPart.
		/// </summary>
		[FaultContractAttribute(typeof(ServiceFault))]
		[OperationContract]
		HashSet<string> GetSyncAllocateDestIds(Context ctx, string[] ids, string formId);
		/// <summary>
		/// 单个消息单据数据进行重新分配或者关闭操作.返回值为操作失败回滚日志ID
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="logId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		bool SyncSingleFailData(Context ctx, long logId);

		/// <summary>
		/// 获取组织时区
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		KDTimeZone GetOrgTimeZone(Context ctx, long orgId);
		/// <summary>
		/// 主界面是否有未读的分配/回滚日志
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		string IsExistUnreadLog(Context ctx);

		/// <summary>
		/// Returns the source organizations that may allocate form formId to destOrgId. Being a
		/// HashSet, the result holds no duplicate organization ids.
		/// </summary>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		HashSet<long> GetFilterSourceOrgIds(Context ctx, string formId, long destOrgId);

		/// <summary>
		/// 根据目标组织查询已分配过的来源单据（过滤无权限的组织ids）
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <param name="destOrgId"></param>
		/// <returns></returns>
		HashSet<string> GetFilterHasAllocatedSourceIds(Context ctx, string formId, long destOrgId);

		/// <summary>
		/// 获取基础资料全部使用的创建组织和允许使用的组织
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <returns></returns>
		Dictionary<long, HashSet<long>> GetBaseDataControlPolicyOrgs(Context ctx, string formId);

		/// <summary>
		/// 禁用组织返回
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContractAttribute(typeof(ServiceFault))]
		List<long> GetForbidOrgIds(Context ctx);

		/// <summary>
		/// 正常物料可用量设置建议量计算接口
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dicMaterialNumbers"></param>
		/// <returns></returns>
		NeedAllocateInfos NeedAllocateMaterial(Context ctx, Dictionary<string, string> dicMaterialNumbers, long mainOrgId);

		/// <summary>
		/// 前端log日志处理完成后，主动调这个接口保存log日志到数据库
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="baseId"></param>
		/// <param name="seq"></param>
		/// <param name="langSeq"></param>
		/// <param name="runWay"></param>
		void InsertAllocateLog(Context ctx, string baseId, int seq, int langSeq, string runWay);
		/// <summary>
		/// 来源动态表，已资料分配的资料
		/// 返回 ：来源ID，过滤掉已经分配的主组织
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="info"></param>
		/// <param name="pkIds"></param>
		/// <returns></returns>
		object[] GetAllocatedRecordFSourceId(Context ctx, BusinessInfo info, object[] pkIds);
		/// <summary>
		/// 目标动态表，已资料分配的资料
		/// 返回 ：基础资料内部标识，过滤掉已经分配的主组织
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="info"></param>
		/// <param name="pkIds"></param>
		/// <returns></returns>
		object[] GetAllocatedRecordFDesteId(Context ctx, BusinessInfo info, object[] pkIds);
		/// <summary>
		/// 获取基础资料控制策略的自定义插件
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		List<BaseDataPolicyPlugIn> GetBaseDataControlCustomPlugIns(Context ctx);

        /// <summary>
        /// 获取用户已分配的组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<OrganizationInfo> GetUsedOrganizations(Context ctx, long userId);
	}
}
