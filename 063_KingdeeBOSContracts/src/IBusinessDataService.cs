using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.BillCodeRule;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Rpc;
using System;
using System.Data;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.Metadata.SystemElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.Objects.Group;


namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 业务数据服务接口
	/// </summary>
	public interface IBusinessDataService
	{
        /// <summary>
        /// 发放
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="json"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataTable Issue(Context ctx, JSONObject json);

        /// <summary>
        /// 获取单据类型设置的参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="businessInfo"></param>
        /// <param name="billTypeId"></param>
        /// <param name="bRunTime"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject LoadBillTypePara(Context ctx, BusinessInfo businessInfo, string billTypeId, bool bRunTime = true);

        /// <summary>
        /// Overload of LoadBillTypePara that takes a form id string in place of BusinessInfo
        /// metadata. WCF operation names default to the method name, so this overload and the one
        /// above share the name LoadBillTypePara within the same contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject LoadBillTypePara(Context ctx, string FormId, string billTypeId, bool bRunTime = true);

		/// <summary>
		/// 保存单据类型参数
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="businessInfo">业务表单元数据</param>
		/// <param name="billTypeId">单据类型Id</param>
		/// <param name="obj">参数值数据</param>
		[OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SaveBillTypePara(Context ctx, BusinessInfo businessInfo, string billTypeId, DynamicObject obj);

        /// <summary>
        /// Returns the bill types of formId that are filtered on fieldName equal to fieldvalue.
        /// paraFormID names the form that holds the bill type parameters.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<SimpleBillType> GetBillTypeInfos(Context ctx, string formId, string fieldName, string fieldvalue, string paraFormID);

        /// <summary>
        /// 取消发放
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="json">发放取消数据包</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataTable CancelIssue(Context ctx, JSONObject json);

        /// <summary>
        /// 添加辅助资料
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="json">辅助资料数据包</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void AddAssistData(Context ctx, JSONObject json);

        /// <summary>
        /// 设置单据状态字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName">要设置的单据状态对应的表名称</param>
        /// <param name="fieldName">单据状态字段名称</param>
        /// <param name="fieldValue">单据状态字段值</param>
        /// <param name="pkFieldName">单据Id字段名称</param>
        /// <param name="pkFieldValues">单据Id值列表</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetState(Context ctx, string tableName, string fieldName, string fieldValue, string pkFieldName, object[] pkFieldValues);

        /// <summary>
        /// 获取编码
        /// </summary>
        List<string> GetListBillNO(Context ctx, string formId, int listCount, string sRuleID = "", object oBillTypeValue = null);
        /// <summary>
        /// Overload that takes business metadata and returns count numbers. The rule id and bill
        /// type id are strings here, and both default to empty.
        /// </summary>
        List<string> GetListBillNO(Context ctx, BusinessInfo info, string formId, int count, string billCodeRuleId = "", string billTypeId = "");

        /// <summary>
        /// Returns one BillNoInfo per data entity. options may be null, and an empty
        /// specifiedCodeRule leaves the choice of rule to the implementation.
        /// </summary>
        List<BillNoInfo> GetBillNo(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, Dictionary<string, object> options = null, string specifiedCodeRule = "");

        /// <summary>
        /// isUpdateMaxNum decides whether taking numbers also moves the stored maximum serial
        /// number of the rule forward.
        /// </summary>
        List<BillNoInfo> GetBillNo(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, bool isUpdateMaxNum, string specifiedCodeRule = "");

        /// <summary>
        /// Batch form of number generation that returns only the number strings, with no BillNoInfo
        /// detail.
        /// </summary>
        List<string> BatchGetBillNo(Context ctx, BusinessInfo info, DynamicObject[] dataEntities);

        /// <summary>
        /// Generates numbers for specifiedField instead of the bill number field. lstOriBillNo
        /// carries the numbers the entities held before.
        /// </summary>
        List<BillNoInfo> GetBillNoByField(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, bool isUpdateMaxNum, string specifiedCodeRule, Field specifiedField, List<string> lstOriBillNo);

        /// <summary>
        /// Overload keyed by form id string rather than BusinessInfo metadata, with the same
        /// optional options and rule arguments.
        /// </summary>
        List<BillNoInfo> GetBillNo(Context ctx, string formid, DynamicObject[] dataEntities, Dictionary<string, object> options = null, string specifiedCodeRule = "");

        /// <summary>
        /// Takes the next number when the rule runs in repair-pool mode. lstOriBillNo lists the
        /// numbers already held.
        /// </summary>
        string GetNextBillNoByRepair(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleID, List<string> lstOriBillNo);
        /// <summary>
        /// Same as above, but the bill number field name and table name are passed in explicitly.
        /// </summary>
        string GetNextBillNoByRepair(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleID, List<string> lstOriBillNo, string billNoFieldName, string tableName);

        /// <summary>
        /// 先进先出更新流水号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ruleId">编码ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateRepairePool(Context ctx, string ruleId);

        /// <summary>
        /// 直接更新最大流水号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">业务元数据</param>
        /// <param name="dataEntities">单据数据</param>
        /// <param name="ruleID">编码规则ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateMaxSerialNO(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleID);

        /// <summary>
        /// 需要直接更新最大流水号的
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">业务元数据</param>
        /// <param name="dataEntities">单据数据</param>
        /// <param name="ruleID">编码规则ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<BillCodeMaxNo> GetUpdateMaxNoList(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleID);

        /// <summary>
        /// Builds the max-number record for a single rule segment, given by codeId, and its
        /// grouping value codeByValue.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        BillCodeMaxNo GetBillcodeUpdateMaxNo(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleId, int codeId, String codeByValue);

        /// <summary>
        /// 获得编码规则所有字段集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">业务元数据</param>
        /// <param name="ruleID">编码规则ID</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetCodeRuleFieldList(Context ctx, BusinessInfo info, string ruleID);

        /// <summary>
        /// 从Session中清除编码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="dataEntities"></param>
        [Obsolete]
        void DeleteBillNoInCache(Context ctx, BusinessInfo info, DynamicObject[] dataEntities);

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntities">待保存的数据</param>
        /// <param name="option">操作参数设置</param>
        /// <returns>成功保存的数据行</returns>
        DynamicObject[] Save(Context ctx, DynamicObject[] dataEntities, OperateOption option = null);

        /// <summary>
        /// Deletes the rows whose primary keys are in objID, using dynamicObjectType to pick the
        /// entity.
        /// </summary>
        void Delete(Context ctx, object[] objID, DynamicObjectType dynamicObjectType);

        /// <summary>
        /// 更新参数缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dt">要被更新的构件类型</param>
        /// <param name="oids">要更新的构件iid</param>
        void ClearCache(Context ctx, DynamicObjectType dt, IEnumerable<object> oids);

        /// <summary>
        /// Provide middleware to notice the service to clean or update cache
        /// </summary>
        void NoticeMcToUpdateCache(UpdateCacheObject cacheItem);
        /// <summary>
        /// 获取控制台的系统
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns> 
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<SubSystem> GetConsoleSubSystem(Context ctx);

        /// <summary>
        /// 获取表单的记录行数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">表单Id</param>
        /// <returns>所有的记录行</returns> 
        long GetFormRecordsCount(Context ctx, string formId);

        /// <summary>
        /// 获取文件服务器地址
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>文件服务器地址</returns>
        string GetFileServerUrl(Context ctx);

        /// <summary>
        /// 根据分组普通表名返回层级表名
        /// </summary>
        string GetFormGroupLevelTableName(Context ctx, string groupTableName);

        /// <summary>
        /// 根据分组普通表名、临时表名返回层级表名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="groupTableName">分组普通表名</param>
        /// <param name="tempTableName">临时表名(isnull(tempTableName,'') = '')</param>
        string GetFormGroupLevelTableName(Context ctx, string groupTableName, string tempTableName);
        /// <summary>
        /// Second variant of the group level table lookup with the same signature. The two
        /// overloads above stay in place for existing callers.
        /// </summary>
        string GetFormGroupLevelTableNameV2(Context ctx, string groupTableName, string tempTableName);

        /// <summary>
        /// 根据Id返回层级临时表名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="groupTableName">分组表名</param>
        /// <param name="tempTableName">临时表名</param>
        /// <param name="idList">节点ID</param>
        string GetFormGroupLevelTableById(Context ctx, string groupTableName, string tempTableName, List<long> idList);

        /// <summary>
        /// 分组层级表插入数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="groupTableName">分组普通表名</param>
        /// <param name="groupId">分组Id</param>
        void AddFormGroupLevel(Context ctx, string groupTableName, string groupId);

        /// <summary>
        /// 分组层级表更新数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="groupTableName">分组普通表名</param>
        void UpdateFormGroupLevel(Context ctx, string groupTableName);

        /// <summary>
        /// 分组层级表更新数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="groupTableName">分组普通表名</param>
        /// <param name="groupId">分组Id</param>
        void UpdateFormGroupLevelByGroupId(Context ctx, string groupTableName, string groupId);

        /// <summary>
        /// 分组层级表删除数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="groupTableName">分组普通表名</param>
        /// <param name="objID"></param>
        void DeleteFormGroupLevelByGroupId(Context ctx, string groupTableName, object[] objID);

        /// <summary>
        /// Returns the form group rows as raw DataRowCollection entries.
        /// </summary>
        DataRowCollection GetFormGroups(Context ctx);
        #region 大视图

        /// <summary>
        /// 获取大视图配置Id
        /// </summary>
        string GetFluidSettingsId(Context ctx, FluidSettingArgs args);

        /// <summary>
        /// 获取大视图可用视图
        /// </summary>
        List<EnumItem> GetFormAllLayoutView(Context ctx, FluidFormArgs args);

        /// <summary>
        /// Resolves the master id from an entry row given entryKey and entryId.
        /// </summary>
        string GetMasterId(Context ctx, BusinessInfo bInfo, string entryKey, string entryId);

        /// <summary>
        /// 获取表单分组数据
        /// </summary>
        DynamicObject[] LoadFormGroupList(Context ctx, string groupTableName);
        #endregion

        /// <summary>
        /// 流水号池生成模式下清理流水号池
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ruleId">编码ID</param>
        void ClearRepairNoPool(Context ctx, string ruleId);

        /// <summary>
        /// 获取附件查询过滤器
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="attachmentKey"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        string GetAttachmentListFilter(Context ctx, AttachmentKey attachmentKey, BusinessInfo info);

        /// <summary>
        /// 按功能数据权限获取状态
        /// </summary>
        /// <param name="ctx">服务端上下文</param>
        /// <param name="businessInfo">业务元数据</param>
        /// <param name="parentFormId">父单据formid</param>
        /// <param name="pkId">父单据主表pkid</param>
        /// <param name="status">输出状态</param>
        bool TryGetStatusByFuncDataAuth(Context ctx, BusinessInfo businessInfo, string parentFormId, string pkId, out OperationStatus status);

        /// <summary>
        /// Loads the filter symbol groups. Preset groups are left out unless containPreset is true.
        /// </summary>
        DynamicObject[] LoadFilterGroupList(Context ctx, bool containPreset = false);

        /// <summary>
        /// Loads the filter symbols that belong to groupId.
        /// </summary>
        DynamicObject[] LoadFilterSymbolList(Context ctx, int groupId);

        /// <summary>
        /// Loads the preset filter definitions.
        /// </summary>
        DynamicObject[] LoadPresetFilter(Context ctx);

        /// 插入节点改变符号节点
        bool InsertSymbolGroup(Context ctx, int[] insertIds, int groupId);

        /// 更新符号节点
        bool UpdateSymbolGroup(Context ctx, int[] updateIds, int updateGroupId);

        /// 删除符号节点
        bool DeleteSymbolGroup(Context ctx, int groupId);

        /// <summary>
        /// 组合运算：修改相应的表分组名称
        /// </summary>
        bool UpdateGroupTableScheme(Context ctx, List<GroupFieldUpdate> groupUpdateList);

        /// <summary>
        /// 组合运算：更新分组节点表中的字段路径
        /// </summary>
        bool UpdateGroupFieldPathData(Context ctx, List<GroupFieldUpdate> groupUpdateList, EnumUpdateField updateField);

        /// <summary>
        /// 自定义组合字段内容被引用设置查询
        /// </summary>
        bool IsHaveChildGroup(Context context, BusinessInfo businessInfo, DynamicObject dataObject);
        /// <summary>
        /// Reports whether groupId of groupField is used in a flex field. The method below is the
        /// batch form and returns the ids that are in use.
        /// </summary>
        bool IsUsedGroupFieldForFlex(Context context, BusinessInfo businessInfo, GroupField groupField, string groupId);
        /// <summary>
        /// Batch form of IsUsedGroupFieldForFlex that returns the subset of groupIds currently in
        /// use.
        /// </summary>
        List<long> GetUsedGroupFieldForFlex(Context context, BusinessInfo businessInfo, GroupField groupField, List<long> groupIds);
        #region 分组更新任务
        /// <summary>
        /// 任务插入数据
        /// </summary>
        void AddFormGroupLevelJob(Context ctx, string groupTableName, string groupId);

        /// <summary>
        /// 分组层级表更新数据
        /// </summary>
        void UpdateFormGroupLevelByGroupIdJob(Context ctx, string groupTableName, string groupId);

        /// <summary>
        /// 分组层级表删除数据
        /// </summary>
        void DeleteFormGroupLevelByGroupIdJob(Context ctx, string groupTableName, object[] objId);
        #endregion

        /// <summary>
        /// 获取账簿启用模式下的默认账簿信息
        /// </summary>
        long GetDefaultBookInfo(Context ctx, long orgId);
        /// <summary>
        /// Reports whether formId is exempt from list query control.
        /// </summary>
        bool IsListQueryCtrlExcept(Context context, string formId);
        /// <summary>
        /// Returns the subsystem ids linked to formId as a set, so duplicates collapse.
        /// </summary>
        HashSet<string> GetSubSysIdByObjectId(Context ctx, string formId);
        /// <summary>
        /// Changes the base data sequence type of formId and returns an int result from the
        /// implementation.
        /// </summary>
        int ChangeBaseDataSeqType(Context ctx, string formId);

        /// <summary>
        /// Reports whether keyword is already used by a SQL report.
        /// </summary>
        bool GetSqlReportKeywordIsUsed(Context ctx, string keyword);
    }
}
