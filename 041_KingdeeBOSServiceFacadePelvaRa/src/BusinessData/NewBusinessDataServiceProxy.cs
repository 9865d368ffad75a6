/*
 * Exposes business data operations by forwarding most loads, saves and bill operations to a
 * BusinessDataServiceProxy built fresh on each call, and by sending the rest itself through
 * ExecuteService, with the server operation named by a string. GetOldProxy copies only the host
 * URL, compression and stateless settings, so Format and TimeOut set here never reach the inner
 * proxy. The formId-based Load, Save and enum methods use the inner proxy's V9 entry points, while
 * the obsolete type-based overloads use its older ones. Methods that raise TimeOut leave it raised
 * on this instance for later calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Core.BackData;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects.FilterCondition;
using Kingdee.BOS.Core.Objects.Group;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData
{
    /// <summary>
    /// 业务对象数据调用服务代理，以对象条件方式查询服务调用代理。
    /// </summary>
    /// <exclude />
    [Obsolete("请使用Kingdee.BOS.App.Core.ServiceHelper中相应的方法")]
    public class NewBusinessDataServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// Format applies only to calls this instance makes through ExecuteService. GetOldProxy
        /// does not copy it, so forwarded calls use whatever format the inner proxy has by default.
        /// </summary>
        public NewBusinessDataServiceProxy()
        {
            this.Format = MessageFormats.KDSVCJson;
        }
        /// <summary>
        /// 把自身相关参数传到旧的代理中，如压缩等配置
        /// </summary>
        /// <returns></returns>
        private BusinessDataServiceProxy GetOldProxy()
        {
            // A new inner proxy is built for every forwarded call, so nothing carries over between
            // calls on it. Only these four settings are copied, and anything else set on this
            // instance, such as Format or TimeOut, stays at the inner proxy's own values.
            return new BusinessDataServiceProxy()
            {
                HostURL = this.HostURL,
                Compressed = this.Compressed,
                CompressedApk = this.CompressedApk,
                Stateless = this.Stateless,
            };
        }

        /// <summary>
        /// Names the business data service stub, while both query proxies in this document return
        /// the query service stub.
        /// </summary>
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.BusinessData.BusinessDataService"; }
        }

        #region


        /// <summary>
        /// 获取指定类型的对象查询。
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [Obsolete("请使用Load(object pk, string formId, List<string> fieldKeys = null)")]
        public DynamicObject Load(object pk, DynamicObjectType type)
        {
            // Forwards to the inner proxy's type-based Load rather than LoadV9, so the caller must
            // already hold the DynamicObjectType instead of a form identifier.
            return this.GetOldProxy().Load(pk, type);
        }

        /// <summary>
        /// 获取指定类型的对象查询。
        /// </summary>
        /// <param name="pkArray">内码数组。</param>
        /// <param name="type">类型。</param>
        /// <returns>动态业务对象数据包括单据头数据实体，单据体数据实体，单据体数据实体集合。</returns>
        [Obsolete("请使用Load(object[] pkArray, string formId, Dictionary<string, List<string>> fields = null)")]
        public DynamicObject[] Load(object[] pkArray, DynamicObjectType type)
        {
            return this.GetOldProxy().Load(pkArray, type);
        }

        /// <summary>
        /// 保存对象的数据。
        /// </summary>
        /// <param name="dataObject">保存数据对象。</param>
        /// <returns>处理后的保存对象（返回值对象使用旧平台方法返回，调用该方法后应同步刷新参数对象的属性）。</returns>
        [Obsolete("请使用Save(DynamicObject dataObject,string formId)")]
        public DynamicObject Save(DynamicObject dataObject)
        {
            return this.GetOldProxy().Save(dataObject);
        }

        /// <summary>
        /// 批量保存对象的数据(支持多单据类型，只能用于后端使用)
        /// </summary>
        /// <param name="dataObjects"></param>
        /// <returns></returns>
        [Obsolete("请使用Save(string formId, DynamicObject[] dataObjects)，务必保证参数dataObjects的dataEntityType不为空")]
        public DynamicObject[] BatchSaveData(List<DynamicObject> dataObjects)
        {
            return this.GetOldProxy().BatchSaveData(dataObjects);
        }

        #endregion

        #region 向外接口

        /// <summary>
        /// 获取指定类型的对象查询。
        /// </summary>
        /// <param name="pk">内码。</param>
        /// <param name="formId">表单标识。</param>
        /// <returns>动态业务对象数据包括单据头数据实体，单据体数据实体，单据体数据实体集合。</returns>
        public DynamicObject Load(object pk, string formId, List<string> fieldKeys = null)
        {
            // fieldKeys is passed on unchanged, so its default null reaches LoadV9 as null.
            return this.GetOldProxy().LoadV9(pk, formId, fieldKeys);
        }

        /// <summary>
        /// 获取指定类型的对象查询。
        /// </summary>
        /// <param name="pkArray">内码数组。</param>
        /// <param name="formId">表单标识。</param>
        /// <returns>动态业务对象数据包括单据头数据实体，单据体数据实体，单据体数据实体集合。</returns>
        public DynamicObject[] Load(object[] pkArray, string formId, List<string> fieldKeys = null)
        {
            return this.GetOldProxy().LoadV9(pkArray, formId, fieldKeys);
        }

        /// <summary>
        /// 通过条件来获取对象数据。
        /// </summary>
        /// <param name="formId">表单标识。</param>
        /// <param name="queryBuilderParemeter">条件对象。</param>
        /// <returns>动态业务对象数据包括单据头数据实体，单据体数据实体，单据体数据实体集合。</returns>
        public DynamicObject[] Load(string formId, QueryBuilderParemeter queryBuilderParemeter)
        {
            // The caller's QueryBuilderParemeter keeps BusinessInfo as null after this returns, so
            // a caller reusing the same object must set it again. A null argument throws
            // NullReferenceException here, before any service call.
            queryBuilderParemeter.BusinessInfo = null;//业务对象设置为Null，否则旧平台无法反序列化

            return this.GetOldProxy().LoadV9(formId, queryBuilderParemeter);
        }

        /// <summary>
        /// 通过条件来获取对象数据。
        /// </summary>
        /// <param name="type">对象类型。</param>
        /// <param name="queryBuilderParemeter">条件对象。</param>
        /// <returns>动态业务对象数据包括单据头数据实体，单据体数据实体，单据体数据实体集合。</returns>
        public DynamicObject[] Load(DynamicObjectType type, QueryBuilderParemeter queryBuilderParemeter)
        {
            // Unlike the formId overload above, this overload does not clear BusinessInfo, and it
            // uses the inner proxy's older Load instead of LoadV9.
            return this.GetOldProxy().Load(type, queryBuilderParemeter);
        }

        /// <summary>
        /// 通过条件来获取对象数据。
        /// </summary>
        /// <param name="formId">表单标识。</param>
        /// <param name="selector">选择字段集合。</param>
        /// <param name="ofilter">过滤对象。</param>
        /// <returns>查询后的数据数组。</returns>
        public DynamicObject[] Load(string formId, List<SelectorItemInfo> selector, OQLFilter ofilter)
        {
            return this.GetOldProxy().Load(formId, selector, ofilter);
        }

        /// <summary>
        /// 异步查询
        /// </summary>
        /// <param name="formid">表单ID</param>
        /// <param name="selector">查询字段</param>
        /// <param name="ofilter">过滤条件</param>
        /// <param name="callBack">回调方法</param>
        public void Load(string formid, List<SelectorItemInfo> selector, OQLFilter ofilter, Action<DynamicObject[]> callBack)
        {
            // Returns nothing itself; the loaded array reaches the caller only through callBack,
            // as the inner proxy's four-argument Load delivers it.
            this.GetOldProxy().Load(formid, selector, ofilter, callBack);
        }

        /// <summary>
        /// 根据健获取基础资料枚举数据对象。
        /// </summary>
        /// <param name="pk">标识ID。</param>
        /// <returns>动态业务对象。</returns>
        public DynamicObject LoadEnumObject(string pk)
        {
            // The enum and assistant-data loaders below each map one-to-one to a V9 method of the
            // inner proxy and pass the key unchanged.
            return this.GetOldProxy().LoadEnumObjectV9(pk);
        }

        /// <summary>
        /// 根据主键加载基础资料枚举源数据。
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public DynamicObject LoadEnumObjectHIS(string pk)
        {
            return this.GetOldProxy().LoadEnumObjectHISV9(pk);
        }

        /// <summary>
        /// 根据健获取基础资料枚举数据对象集合。
        /// </summary>
        /// <param name="pks">标识ID。</param>
        /// <returns>动态业务对象。</returns>
        public DynamicObject[] LoadEnumObjects(object[] pks)
        {
            return this.GetOldProxy().LoadEnumObjectsV9(pks);
        }

        /// <summary>
        /// 根据健获取业务对象的基础数据对象源数据。
        /// </summary>
        /// <param name="pk">标识ID。</param>
        /// <returns>动态业务对象。</returns>
        public DynamicObject LoadAssistantData(string pk)
        {
            return this.GetOldProxy().LoadAssistantDataV9(pk);
        }

        /// <summary>
        /// 保存对象的数据(只能用于后端使用)
        /// 此接口会返回操作后的对象
        /// </summary>
        /// <param name="formId">表单标识。</param>
        /// <param name="dataObjects">要保存的新对象。</param>
        /// <returns>返回值对象使用旧平台方法返回，调用该方法后应同步刷新参数对象的属性</returns>
        public DynamicObject Save(string formId, DynamicObject dataObjects)
        {
            // Wraps the single object in a one-element array for BatchSaveV9 and returns element
            // 0. For example, Save(f, a) sends [a] and returns the first object of the reply, and
            // an empty reply array would throw IndexOutOfRangeException here.
            return this.GetOldProxy().BatchSaveV9(formId, new DynamicObject[] { dataObjects })[0];
        }

        /// <summary>
        /// 保存对象的数据(只能用于后端使用)
        /// 此接口会返回操作后的对象
        /// </summary>
        /// <param name="formId">表单标识。</param>
        /// <param name="dataObjects">要保存的新对象集合。</param>
        /// <returns>返回值对象使用旧平台方法返回，调用该方法后应同步刷新参数对象的属性</returns>
        public DynamicObject[] Save(string formId, DynamicObject[] dataObjects)
        {
            return this.GetOldProxy().BatchSaveV9(formId, dataObjects);
        }

        /// <summary>
        /// 新保存API。
        /// </summary>
        /// <param name="formId">表单标识。</param>
        /// <param name="dataObject">保存数据对象。</param>
        /// <returns>操作后的结果集。</returns>
        public IOperationResult SaveData(string formId, DynamicObject dataObject)
        {
            // Returns the IOperationResult from SaveDataV9 instead of a saved DynamicObject as
            // Save does.
            return this.GetOldProxy().SaveDataV9(formId, dataObject);
        }
        #endregion

        #region 为BOSC应用提供的方法

        /// <summary>
        /// 获取当前上下文中具有访问权限的所有组列表，过滤方案
        /// </summary>
        /// <returns></returns>
        public List<FilterConditionDto> LoadFilterGroupList()
        {
            // From here on, each method either calls ExecuteService directly or forwards to the
            // inner proxy. For ExecuteService, the string names the server operation and the type
            // argument is the type the reply is read as. No argument is checked or changed
            // locally.
            return ExecuteService<List<FilterConditionDto>>("LoadFilterGroupListV9");
        }

        /// <summary>
        /// 加载所有查询过滤条件预设数据，不判断分组权限
        /// </summary>
        /// <returns></returns> 
        public List<FilterConditionDto> LoadPresetFilter()
        {
            return ExecuteService<List<FilterConditionDto>>("LoadPresetFilterV9");
        }

        /// <summary>
        /// 检查保存SqlReport关键字
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="id"></param>
        /// <param name="confirmed"></param>
        /// <returns></returns>
        public Tuple<bool, bool> CheckAndDelSqlReportKeyword(string keyword, string id, bool confirmed)
        {
            // This three-argument overload calls the V9 operation with the current TimeOut. The
            // four-argument overload further down calls the non-V9 operation and first raises
            // TimeOut to five minutes.
            return ExecuteService<Tuple<bool, bool>>("CheckAndDelSqlReportKeywordV9", keyword, id, confirmed);
        }

        public void Delete(string formid, object[] objIds)
        {
            // The reply is requested as a DynamicObject but discarded, so the caller learns of a
            // failure only if ExecuteService throws.
            ExecuteService<DynamicObject>("DeleteByFormId", formid, objIds);
        }

        /// <summary>
        /// 获取多语言文本翻译ID
        /// 添加到t_bd_filetext表后返回ID 如果已存在返回已有ID
        /// </summary>
        /// <param name="resText">多语言文本</param>
        /// <param name="appNo">应用编码</param>
        /// <returns>翻译ID</returns>
        public string GetResTextTranID(string resText, string appNo = "")
        {
            // appNo defaults to an empty string and is sent unchanged along with resText.
            return ExecuteService<string>("GetResTextTranID", resText, appNo);
        }
        /// <summary>
        /// 保存多语言T表并返回是否更新缓存
        /// </summary>
        /// <param name="textMulEntity">多语言实体</param>
        /// <param name="appNo">应用编码</param>
        /// <returns></returns>
        public bool IsSuccInserted(Kingdee.BOS.Core.Deploy.TextMulEntity textMulEntity, string appNo = "")
        {
            return ExecuteService<bool>("IsSuccInserted", textMulEntity, appNo);
        }

        /// <summary>
        /// 提交生效状态到缓存，供应用服务器读取
        /// </summary>
        /// <param name="mlMarkData">多语言实体</param>
        /// <returns>true表示成功，false表示失败</returns>
        public bool CommitMulDataMark(Kingdee.BOS.Core.Deploy.MlMarkData mlMarkData)
        {
            return ExecuteService<bool>("CommitMulDataMark", mlMarkData);
        }

        public IOperationResult SetBillStatus(string formid, string strOperNumber, object[] objIds)
        {
            // SetBillStatus, Submit and Audit each forward formid, the operation number and the ID
            // array unchanged to the inner proxy and return its IOperationResult.
            return GetOldProxy().SetBillStatus(formid, strOperNumber, objIds);
        }

        public IOperationResult Submit(string formid, string operNumber, object[] objIds)
        {
            return GetOldProxy().Submit(formid, operNumber, objIds);
        }

        public IOperationResult Audit(string formid, string operNumber, object[] objIds)
        {
            return GetOldProxy().Audit(formid, operNumber, objIds);
        }

        /// <summary>
        /// 检查当前用户是否具有指定业务对象的操作权限。
        /// </summary>
        /// <param name="bizObject">权限校验业务对象。</param>
        /// <param name="strPerItemId">权限点标识。</param>
        /// <returns>权限校验结果。</returns>
        public PermissionAuthResult FuncPermissionAuth(BusinessObject bizObject, string strPerItemId)
        {
            return ExecuteService<PermissionAuthResult>("FuncPermissionAuth", bizObject, strPerItemId);
        }

        /// <summary>
        /// 检查是否注册了重写的服务。
        /// </summary>
        /// <param name="formId">业务对象FormID。</param>
        /// <returns>元组包括：是否有重写，重写服务的名称。</returns>
        public Tuple<bool, string> BizObjectSupportPermissionControl(string formId)
        {
            return ExecuteService<Tuple<bool, string>>("BizObjectSupportPermissionControl", formId);
        }

        /// <summary>
        /// 获取当前对象的有权限的组织列表。
        /// </summary>
        /// <param name="bizObj">参数对象。</param>
        /// <param name="strPerItemId">权限项标识。</param>
        /// <returns>组织ID。</returns>
        public List<long> GetPermissionOrg(BusinessObject bizObj, string strPerItemId)
        {
            return ExecuteService<List<long>>("GetPermissionOrg", bizObj, strPerItemId);
        }

        /// <summary>
        /// 旧平台的logger没有服务，写到KDServsice里，但返回值是void， 写日志失败 会抛异常
        /// </summary>
        /// <param name="logObject"></param>
        public void WriteLog(LogObject logObject)
        {
            // Requests an object reply only to discard it; the call is made for its side effect.
            this.ExecuteService<object>("WriteLog", logObject);
        }

        /// <summary>
        /// 批量写日志
        /// </summary>
        /// <param name="logObjects">日志集合</param>
        public void BatchWriteLog(List<LogObject> logObjects)
        {
            this.ExecuteService<object>("BatchWriteLog", logObjects);
        }

        /// <summary>
        /// 获取DB服务器当前时间的字符串。
        /// </summary>
        /// <param name="ctx">上下文。</param>
        /// <returns>时间字符串。</returns>
        public string GetServerDateTime(Context ctx)
        {
            // The caller's Context is sent as an ordinary argument of the service call.
            return ExecuteService<string>("GetServerDateTime", ctx);
        }

        /// <summary>
        /// 不执行任何操作, 采用旧平台执行器执行特定操作名, 用于调用插件代码
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="objID"></param>
        /// <param name="operationNumber"></param>
        /// <returns></returns>
        public IOperationResult DoNothing(string formId, object[] objID, string operationNumber, OperateOption option = null)
        {
            // option defaults to null and is forwarded unchanged, as are the IDs and the operation
            // number.
            return GetOldProxy().DoNothingV9(formId, objID, operationNumber, option);
        }

        /// <summary>
        /// 加载指定分组表的分组列表
        /// </summary>
        /// <returns></returns>
        public DynamicObject[] LoadFormGroupList(string groupTableName)
        {
            return GetOldProxy().LoadFormGroupList(groupTableName);
        }

        /// <summary>
        /// 更新缓存
        /// </summary>
        /// <returns></returns> 
        public bool UpdateCache(UpdateCacheObject cacheItem)
        {
            return ExecuteService<bool>("UpdateCache", cacheItem);
        }

        /// <summary>
        /// 加载某个分组下的所有条件
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public DynamicObject[] LoadFilterSymbolList(int groupId)
        {
            // Reads of groups and symbols go through the inner proxy, while the InsertSymbolGroup,
            // UpdateSymbolGroup and DeleteSymbolGroup writes below go through ExecuteService
            // directly.
            return GetOldProxy().LoadFilterSymbolList(groupId);
        }

        /// <summary>
        /// 批量插入指定分组下的条件
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="insertIds"></param>
        /// <returns></returns>
        public bool InsertSymbolGroup(int[] insertIds, int groupId)
        {
            // Note the parameter order: the ID array comes first and groupId second, in the same
            // order as they are sent to the server.
            return ExecuteService<bool>("InsertSymbolGroup", insertIds, groupId);
        }

        /// <summary>
        /// 批量更新某个条件的分组信息
        /// </summary>
        /// <param name="updateIds"></param>
        /// <param name="updateGroupId"></param>
        /// <returns></returns>
        public bool UpdateSymbolGroup(int[] updateIds, int updateGroupId)
        {
            return ExecuteService<bool>("UpdateSymbolGroup", updateIds, updateGroupId);
        }

        /// <summary>
        /// 删除某个分组下的条件
        /// </summary>
        public bool DeleteSymbolGroup(int groupId)
        {
            return ExecuteService<bool>("DeleteSymbolGroup", groupId);
        }

        /// <summary>
        /// 更新组信息
        /// </summary>
        /// <param name="groupUpdateList"></param>
        /// <returns></returns>
        public bool UpdateGroupTableScheme(List<GroupFieldUpdate> groupUpdateList)
        {
            return ExecuteService<bool>("UpdateGroupTableScheme", groupUpdateList);
        }

        /// <summary>
        /// 更新组中字段对应的路径有和表名信息
        /// </summary>
        /// <param name="groupUpdateList"></param>
        /// <param name="updateField"></param>
        /// <returns></returns>
        public bool UpdateGroupFieldPathData(List<GroupFieldUpdate> groupUpdateList, EnumUpdateField updateField)
        {
            return ExecuteService<bool>("UpdateGroupFieldPathData", groupUpdateList, updateField);
        }

        /// <summary>
        /// 切换基础资料的模式（都是伪UUID模式转变为自增长模式）
        /// </summary>
        /// <param name="formId">基础资料编码</param>
        /// <returns>返回0用户取消切换，1切换基础资料为自增长主键；2原来就是自增长主键，不用切换</returns>
        public int ChangeBaseDataSeqType(string formId)
        {
            // TimeOut is assigned on this instance and not restored afterwards, so every later
            // ExecuteService call through the same proxy also gets the five-minute limit.
            // Forwarded calls are unaffected, because GetOldProxy does not copy TimeOut.
            TimeOut = new TimeSpan(0, 5, 0); //5分钟 ，系统切换模式需要的时间长
            return ExecuteService<int>("ChangeBaseDataSeqType", formId);
        }

        /// <summary>
        /// 检查Sql关键字是否存在
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="id"></param>
        /// <param name="dynamicObjectType"></param>
        /// <param name="confirmed">是否已经确认过</param>
        /// <returns>(是否存在,是否保存成功)</returns>
        public Tuple<bool, bool> CheckAndDelSqlReportKeyword(string keyword, string id, DynamicObjectType dynamicObjectType, bool confirmed)
        {
            // Sets the same lasting five-minute TimeOut as ChangeBaseDataSeqType. This overload
            // also sends dynamicObjectType, which the three-argument V9 overload does not.
            TimeOut = new TimeSpan(0, 5, 0); //5分钟
            return ExecuteService<Tuple<bool, bool>>("CheckAndDelSqlReportKeyword", keyword, id, dynamicObjectType, confirmed);
        }

        /// <summary>
        /// 通过对象ID集合字符串，删除对象。
        /// </summary>
        /// <param name="dynamicObjectType">动态类型。</param>
        /// <param name="objIds">对象ID数组。</param>
        public void Delete(DynamicObjectType dynamicObjectType, object[] objIds)
        {
            // The server operation is chosen by the first argument's type: this overload sends
            // DeleteByDataType and the formid overload sends DeleteByFormId. Both discard the
            // reply.
            ExecuteService<DynamicObject>("DeleteByDataType", dynamicObjectType, objIds);
        }

        /// <summary>
        /// 获取序号
        /// </summary>
        /// <param name="key"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public int[] GetSequenceInt32(string key, int count)
        {
            return ExecuteService<int[]>("GetSequenceInt32", key, count);
        }

        /// <summary>
        /// 获取所有业务金额转换字段
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        public DynamicObject[] GetAllAmountDisplayConverts()
        {
            return this.GetOldProxy().GetAllAmountDisplayConverts();
        }

        #region 桌面实施工具

        /// <summary>
        /// 加载桌面实施工具的配置
        /// </summary>
        /// <returns>桌面实施工具配置</returns>
        public JSONObject LoadIDEOption()
        {
            // The IDE option methods exchange a JSONObject with the server through ExecuteService
            // and keep no local copy.
            return ExecuteService<JSONObject>("LoadIDEOption");
        }

        /// <summary>
        /// 保存桌面实施工具的配置
        /// </summary>
        /// <param name="para">待保存的配置</param>
        /// <returns>老的实施工具配置是否存在</returns>
        public bool SaveIDEOption(JSONObject para)
        {
            return ExecuteService<bool>("SaveIDEOption", para);
        }

        #endregion 桌面实施工具
        #region 单据编码
        /// <summary>
        /// 加载指定单据类型关联的所有可用单据编码规则
        /// </summary>
        /// <param name="billFormId"></param>
        /// <returns></returns>
        public DynamicObject[] LoadBillCodeRuleList(string billFormId)
        {
            // Goes through the inner proxy's V9 method, whereas the other bill-code methods in
            // this region call ExecuteService directly.
            return GetOldProxy().LoadBillCodeRuleListV9(billFormId);
        }

        /// <summary>
        /// 获取单据编码
        /// </summary>
        /// <param name="formid">单据标识</param>
        /// <param name="dataEntities">动态业务对象数据</param>
        /// <param name="options">扩展参数</param>
        /// <returns>单据编码</returns>
        public List<BillNoInfo> GetBillNo(string formid, DynamicObject[] dataEntities, Dictionary<string, object> options = null)
        {
            // options defaults to null and is sent as is. All of dataEntities goes in one call,
            // and the reply is read as a list of BillNoInfo.
            return this.ExecuteService<List<BillNoInfo>>("GetBillNo", formid, dataEntities, options);
        }

        /// <summary>
        /// 清空编码补号池数据
        /// </summary>
        /// <param name="ruleId"></param>
        public void ClearRepairNoPool(string ruleId)
        {
            // The reply is read as object and discarded.
            ExecuteService<object>("ClearRepairNoPool", ruleId);
        }

        /// <summary>
        /// 根据单据标识获取注册的编码规则控制粒度类别
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public string GetBillCodeRuleCtrlType(string formId)
        {
            return ExecuteService<string>("GetBillCodeRuleCtrlType", formId);
        }

        #endregion
        /// <summary>  
        ///  获取数据期末日期
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, BackDataTaskRet> GetBackDataEndDate(string formId)
        {
            // The reply is read straight into a dictionary keyed by string, with a BackDataTaskRet
            // for each key.
            return ExecuteService<Dictionary<string, BackDataTaskRet>>("GetBackDataEndDate", formId);
        }
        #endregion

    }
}
