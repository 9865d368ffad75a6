/*
 * Client-side proxy for the metadata service, in two styles. Some calls go straight to the service
 * through ExecuteService with a method-name string. Others are passed to an older
 * MetadataServiceProxy, whose connection settings are copied from this instance before every use.
 * The save methods either hand the metadata object to that older proxy (when
 * EnabledInputKingdeeXML is set) or turn it into a JSON string in SerMetaData and send that to a
 * "V9" service method. SerMetaData needs the metadata's base object and its domain model; these
 * come from two static, process-wide caches: a lazily built domain-model map and a dictionary of
 * loaded metadata that is checked against the server's version string on each hit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Deploy;
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.SystemElement;
using Kingdee.BOS.Core.Objects.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Metadata
{
    /// <summary>
    /// Contains methods available on the MetadataService service.
    /// </summary> 
    public class MetadataServiceV9Proxy : BaseServiceProxy
    {
        /// <summary>
        /// One older proxy per instance, created in the constructor. It is only reached through
        /// GetOldProxy, which re-copies this proxy's connection settings first, so settings changed
        /// after construction still reach it.
        /// </summary>
        private MetadataServiceProxy _oldProxy; //老数据的一些功能暂时不迁移到WCF接口,但先继续让客户端可以使用。
        /// <summary>
        /// Static and shared by every instance. It stays null until DomainModelMap is first read,
        /// then holds the domain models keyed by Id for the rest of the process.
        /// </summary>
        private static Dictionary<int, DomainModel> _domainModelMap = null;//缓存域模型表MetaData,有它完成再序列化反序的比对使用。 
        /// <summary>
        /// Static metadata cache shared by all instances and threads, keyed by the string from
        /// GetCacheKey. Entries are added or replaced in LoadCacheMetadata but never removed here.
        /// </summary>
        private static ConcurrentDictionary<string, object> _cacheDictionary;

        public MetadataServiceV9Proxy()
        {
            // These transport settings apply to calls made through ExecuteService on this
            // instance. The delegated calls use the older proxy, which receives only the settings
            // copied in InitParas.
            this.Format = Kingdee.BOS.ServiceFacade.MessageFormats.Json;
            this.Compressed = true;
            this.TimeOut = new TimeSpan(0, 20, 0); //超时设为20分钟
            _oldProxy = new MetadataServiceProxy();
        }
        static MetadataServiceV9Proxy()
        {
            // Built in the static constructor, so the cache exists before any instance or static
            // member can use it.
            _cacheDictionary = new ConcurrentDictionary<string, object>();
        }

        /// <summary>
        /// Gets the name of the service from the URL. 
        /// </summary>
        /// <value>The name of the service.</value>
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.Metadata.MetadataService";
            }
        }

        /// <summary>
        /// Copies HostURL, Compressed, CompressedApk and Stateless to the older proxy. Format and
        /// TimeOut are not copied, so the older proxy keeps its own values for those.
        /// </summary>
        private void InitParas()
        {
            _oldProxy.HostURL = HostURL;
            _oldProxy.Compressed = Compressed;
            _oldProxy.CompressedApk = CompressedApk;
            _oldProxy.Stateless = Stateless;
        }

        /// <summary>
        /// Every delegating method goes through here, so the settings copy runs before each
        /// delegated call, not just once.
        /// </summary>
        private MetadataServiceProxy GetOldProxy()
        {
            InitParas();
            return _oldProxy;
        }

        /// <summary>
        /// 取元数据的版本号，以便前端决定是否需要重新拉取
        /// </summary>
        /// <param name="formId"> </param>
        /// <returns></returns>
        public string GetFormMetaDataVerion(string formId)
        {
            // Returns the server's version string for the form, so a caller can compare it with a
            // version it already holds.
            return ExecuteService<string>("GetFormMetaDataVerion", formId);
        }

        /// <summary>
        /// Sends the model type id to a separate service method. LoadCacheMetadata uses this
        /// overload to decide whether a cached entry is stale.
        /// </summary>
        public string GetFormMetaDataVerion(string formId, int modelTypeId)
        {
            return ExecuteService<string>("GetFormMetaDataVerionV9", formId, modelTypeId);
        }

        public FormMetadata GetFormMetadata(string id, bool bRuntime = true)
        {
            // Delegated to the older proxy. bRuntime defaults to true, so callers get the runtime
            // form unless they ask otherwise.
            return GetOldProxy().GetFormMetadata(id, bRuntime);
        }

        public FormMetadata GetFormMetadata(string id, string layoutViewId, bool bRuntime = true)
        {
            return GetOldProxy().GetFormMetadata(id, layoutViewId, bRuntime);
        }

        /// <summary>
        /// 调用IDESerivce用,只调用此接口,在IDE中运维的话,就需要做服务器上去了
        /// </summary>
        /// <param name="modelIds"></param>
        /// <returns></returns>
        public List<DomainModel> GetDomainModelListExt(List<int> modelIds)
        {
            return GetOldProxy().GetDomainModelListExt(modelIds);
        }


        /// <summary>
        /// 获取平台支持的域模型元数据
        /// </summary>
        /// <returns></returns>
        public List<DomainModel> GetDomainModelList()
        {
            return GetOldProxy().GetDomainModelList();
        }

        /// <summary>
        /// 取模块信息,主要用来为处理类型选择分组使用
        /// </summary>
        /// <returns></returns>
        public List<TopClass> GetTopClasses()
        {
            return GetOldProxy().GetTopClasses();
        }

        /// <summary>
        /// 做为在线维护时,检测连接是否有效的心跳
        /// </summary>
        /// <returns></returns>
        public bool HeartBeat()
        {
            // Makes a round trip to the service and returns its answer. An unreachable service
            // shows up as whatever ExecuteService does on failure, not as false from this method.
            bool result = ExecuteService<bool>("HeartBeat");
            return result;
        }

        /// <summary>
        /// 得到所有的子系统
        /// </summary>
        /// <returns></returns>
        public List<SubSystem> GetSubSystems()
        {
            return GetOldProxy().GetSubSystems();
        }

        public List<CustomPackage> GetPackages()
        {
            // The service returns raw DynamicObjects; the loop turns each one into a
            // CustomPackage. Each object must carry Id, Name and DeployMetadata; a null Id or
            // DeployMetadata throws on ToString, and a null array throws in the foreach.
            DynamicObject[] dynamicSubSystem = ExecuteService<DynamicObject[]>("GetPackages");
            List<CustomPackage> customPackages = new List<CustomPackage>();
            CustomPackage customPackage;
            foreach (DynamicObject obj in dynamicSubSystem)
            {
                customPackage = new CustomPackage();
                customPackage.Id = obj["Id"].ToString();
                customPackage.Name = (LocaleValue)obj["Name"];
                // DeployMetadata arrives as a Base64 string and is deserialized back into a
                // DeployMetadata object here.
                customPackage.DeployMetadata = SerializatonUtil.DeserializeFromBase64<DeployMetadata>(obj["DeployMetadata"].ToString());
                customPackages.Add(customPackage);
            }
            return customPackages;
        }

        public List<CustomPackage> GetPackagesByList(List<string> myPackages)
        {
            // Same conversion as GetPackages, but the service narrows the result to the package
            // ids passed in.
            DynamicObject[] dynamicSubSystem = ExecuteService<DynamicObject[]>("GetPackagesByList", myPackages);
            List<CustomPackage> customPackages = new List<CustomPackage>();
            CustomPackage customPackage;
            foreach (DynamicObject obj in dynamicSubSystem)
            {
                customPackage = new CustomPackage();
                customPackage.Id = obj["Id"].ToString();
                customPackage.Name = (LocaleValue)obj["Name"];
                customPackage.DeployMetadata = SerializatonUtil.DeserializeFromBase64<DeployMetadata>(obj["DeployMetadata"].ToString());
                customPackages.Add(customPackage);
            }
            return customPackages;
        }

        /// <summary>
        /// 获取UI元数据,供动态表单解析
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public JSONObject GetUIMetadata(string formId)
        {
            return ExecuteService<JSONObject>("GetUIMetadata", formId);
        }

        /// <summary>
        /// 获取UI元数据预览专用
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public JSONObject GetMobUIMetadata4Preview(string formId)
        {
            return ExecuteService<JSONObject>("GetMobUIMetadata4Preview", formId);
        }

        /// <summary>
        /// 获取列表UI元数据
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public JSONObject GetListUIMetadata(string formId)
        {
            return ExecuteService<JSONObject>("GetListUIMetadata", formId);
        }

        /// <summary>
        /// 根据子系统编号获取子系统信息
        /// </summary>
        /// <param name="sSubsystemID"></param>
        /// <returns></returns>
        public SubSystem GetSubSystemByID(string sSubsystemID)
        {
            return GetOldProxy().GetSubSystemByID(sSubsystemID);
        }

        /// <summary>
        /// 取全部为模板的类型信息
        /// </summary>
        /// <returns></returns>
        public ObjectType[] GetObjectTypeTemplate()
        {
            // Passing null for both the subsystem and the model-type lists, with the template flag
            // set, asks for template types without any subsystem or model-type filter.
            return GetObjectTypes(null, null, true);
        }

        public List<ObjectType> QueryObjectType(string queryVal)
        {
            return GetOldProxy().QueryObjectType(queryVal);
        }

        /// <summary>
        /// 根据子系统编号取可用的默认值列表,为一些以默认值方式使用单据者服务
        /// </summary>
        /// <param name="subsystemIDs"></param>
        /// <returns></returns>
        public ObjectType[] GetObjectTypes(List<string> subsystemIDs)
        {
            // Filters by subsystem only. The model-type list is null and templates are not
            // requested.
            return GetObjectTypes(subsystemIDs, null, false);
        }

        /// <summary>
        ///  根据子系统编号和类型获取可用的默认值列表,传空时返回全部
        /// </summary>
        /// <param name="subsystemIDs">子系统id</param>
        /// <param name="modelTypes">模型类型</param>
        /// <returns></returns>
        public ObjectType[] GetObjectTypes(List<string> subsystemIDs, List<int> modelTypes, bool onlyTempalte)
        {
            return GetOldProxy().GetObjectTypes(subsystemIDs, modelTypes, onlyTempalte);
        }

        public ObjectType[] GetObjectTypes(string subSystemID, int modelTypeId)
        {
            // Wraps the single arguments in one-element lists. For example, ("S1", 100) becomes
            // subsystem list ["S1"] and model-type list [100], with the template flag false.
            List<string> subSubSystemIds = new List<string>(new[] { subSystemID });
            return GetObjectTypes(subSubSystemIds, new List<int> { modelTypeId }, false);
        }

        /// <summary>
        /// 获取指定模型类型的元数据对象类型
        /// </summary>
        /// <returns></returns>
        public ObjectType[] GetAllExtendObjectTypes()
        {
            return GetOldProxy().GetAllExtendObjectTypes();
        }

        /// <summary>
        /// 取缓存临时继承类型
        /// </summary>
        /// <returns></returns>
        public ObjectType[] GetTempInheritObjectTypes()
        {
            return GetOldProxy().GetTempInheritObjectTypes();
        }

        /// <summary>
        /// 取缓存被禁用继承类型
        /// </summary>
        /// <returns></returns>
        public HashSet<string> GetDisableInheritObjectTypes()
        {
            return ExecuteService<HashSet<string>>("GetDisableInheritObjectTypes");
        }

        /// <summary>
        /// 获取禁用扩展的类型列表
        /// </summary>
        /// <returns></returns>
        public HashSet<string> GetDisableExtendObjectTypes()
        {
            return ExecuteService<HashSet<string>>("GetDisableExtendObjectTypes");
        }

        /// <summary>
        /// 获取被继承后不能编辑的对象的类型
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetInheritShowMessageObjectTypes()
        {
            return ExecuteService<Dictionary<string, string>>("GetInheritShowMessageObjectTypes");
        }

        public Dictionary<string, string> GetExtendShowMessageObjectTypes()
        {
            return ExecuteService<Dictionary<string, string>>("GetExtendShowMessageObjectTypes");
        }

        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="id"></param>
        /// <param name="currentIsv"></param>
        public void Delete(string id, ISV currentIsv)
        {
            ExecuteService<object>("Delete", id, currentIsv);
        }

        /// <summary>
        /// 保存表单元数据的序时
        /// </summary>
        /// <param name="formIdSeqDic"></param>
        /// <param name="rootFormId"></param>
        public void SaveMetaDataSeq(Dictionary<string, int> formIdSeqDic, string rootFormId)
        {
            ExecuteService<object>("SaveMetaDataSeq", formIdSeqDic, rootFormId);
        }

        /// <summary>
        /// 取基础资料的枚举值
        /// </summary>
        /// <returns></returns>
        public List<DynamicObject> GetEnumObjectList()
        {
            return GetOldProxy().GetEnumObjectList();
        }

        /// <summary>
        /// 列出待恢复的历史枚举
        /// </summary>
        /// <returns></returns>
        public List<Core.Metadata.EnumObjectHIS> GetRecycleEnumObjectList()
        {
            return GetOldProxy().GetRecycleEnumObjectList();
        }

        /// <summary>
        /// 放入回收站
        /// </summary>
        /// <param name="enumTypeId"></param>
        /// <returns></returns>
        public bool AddEnumObjectToRecycle(string enumTypeId)
        {
            return ExecuteService<bool>("AddEnumObjectToRecycle", enumTypeId);
        }

        /// <summary>
        /// 从回收站恢复
        /// </summary>
        /// <param name="enumTypeId"></param>
        /// <returns></returns>
        public bool RecoverEnumObject(string enumTypeId)
        {
            return ExecuteService<bool>("RecoverEnumObject", enumTypeId);
        }

        /// <summary>
        /// 检查枚举值在保存时是存在
        /// </summary>
        /// <param name="enumObj"></param>
        /// <returns></returns>
        public string CheckEnumObjectNameExists(DynamicObject enumObj)
        {
            // The DynamicObject is turned into JSON first and sent to a "WithJson" service method.
            // The overload near the end of the class sends an id and a LocaleValue instead.
            var json = KDDynamicObjectJsonConvertHelper.Serialize(enumObj);
            return ExecuteService<string>("CheckEnumObjectNameExistsV9WithJson", json);
        }

        /// <summary>
        /// 获取视图校验类型列表
        /// </summary>
        /// <returns></returns>
        public List<FormValidationType> GetFormValidationTypes()
        {
            return ExecuteService<List<FormValidationType>>("GetFormValidationTypes");
        }

        /// <summary>
        /// 拉取指定类型
        /// </summary>
        /// <param name="typeList"></param>
        /// <returns></returns>
        public DynamicObject[] GetFormBusinessServiceTypes(List<int> typeList)
        {
            return GetOldProxy().GetFormBusinessServiceTypes(typeList);
        }

        public List<LookUpObject> GetLookupObjects(LookUpObjectFilter oFilter)
        {
            return ExecuteService<List<LookUpObject>>("GetLookupObjects", oFilter);
        }

        /// <summary>
        /// 更新导航BarItem模板
        /// </summary>
        /// <param name="barDataManager"></param>
        /// <param name="elementType"></param>
        public void UpdateBarItemTmplate(BarDataManager barDataManager, DomainModel domainModel, int elementType)
        {
            // Sends the bar data, the domain model and the element type together in a single call.
            ExecuteService<object>("UpdateBarItemTmplate", barDataManager, domainModel, elementType);
        }

        /// <summary>
        /// 获取菜单模板数据(第一层菜单、左侧树形菜单模板)
        /// </summary>
        /// <param name="elementType"></param>
        /// <returns></returns>
        public BarDataManager GetMenuTemplates(int elementType)
        {
            return ExecuteService<BarDataManager>("GetMenuTemplates", elementType);
        }

        /// <summary>
        /// 获取菜单二级功能
        /// </summary>
        /// <returns></returns>
        public List<ConsoleSubFunc> GetSubFuncList()
        {
            return ExecuteService<List<ConsoleSubFunc>>("GetSubFuncList");
        }

        /// <summary>
        /// 取菜单发布列表信息
        /// </summary>
        /// <returns></returns>
        public List<MenuPublishInfo> GetMenuPublishList(string subFuncId)
        {
            return ExecuteService<List<MenuPublishInfo>>("GetMenuPublishList", subFuncId);
        }

        /// <summary>
        /// 根据二级功能Id取三级功能列表,并取出此功能对应的FormId，由此FormId取出类型标记，以便前端展示不同的模板
        /// </summary>
        /// <param name="strSubFuncID"></param>
        /// <returns></returns>
        public List<ConsoleDetailFunc> GetConsoleDetailFunc(string strSubFuncID)
        {
            return ExecuteService<List<ConsoleDetailFunc>>("GetConsoleDetailFunc", strSubFuncID);
        }

        /// <summary>
        /// 修改菜单发布列表，发布表单菜单
        /// </summary>
        /// <param name="toPublishFormList"></param>
        public void PublishFormMenu(List<MenuPublishInfo> toPublishFormList)
        {
            ExecuteService<object>("PublishFormMenu", toPublishFormList);
        }

        /// <summary>
        /// 修改菜单发布列表，取消发布表单菜单
        /// </summary>
        /// <param name="toUnPublishFormList"></param>
        public void UnPublishFormMenu(List<MenuPublishInfo> toUnPublishFormList)
        {
            ExecuteService<object>("UnPublishFormMenu", toUnPublishFormList);
        }

        /// <summary>
        /// 拉取过滤方案
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public FilterMetaData GetFilterMetaData(string typeId)
        {
            return ExecuteService<FilterMetaData>("GetFilterMetaData", typeId);
        }

        /// <summary>
        /// 检查是否允许编辑
        /// </summary>
        /// <param name="id"></param>
        /// <param name="currentIsv"></param>
        /// <returns></returns>
        public bool CanEdit(string id, ISV currentIsv)
        {
            return ExecuteService<bool>("CanEdit", id, currentIsv);
        }

        /// <summary>
        /// 根据对象类型拉取,这个主要是给表单域层和服务实现层使用.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="modelTypeId"></param>
        /// <returns></returns>
        public AbstractBusinessMetadata LoadByModelTypeId(string id, int modelTypeId)
        {
            return GetOldProxy().LoadByModelTypeId(id, modelTypeId);
        }

        /// <summary>
        /// 检查元对象类型在数据库中是否存在，如果不存在，调用的方法性能会很快，在大量新建报表时，可以大大节约服务器内存占用
        /// </summary>
        /// <param name="id"></param>
        /// <param name="modelTypeId"></param>
        /// <returns></returns>
        public Boolean IsExistMetaObjectType(string id, int modelTypeId)
        {
            return ExecuteService<bool>("IsExistMetaObjectType", id, modelTypeId);
        }

        /// <summary>
        /// 获取两个业务对象的流程ID
        /// </summary>
        /// <param name="sourceFormID"></param>
        /// <param name="targetFormID"></param>
        /// <returns></returns>
        public string GetConvertFlowID(string sourceFormID, string targetFormID)
        {
            return ExecuteService<string>("GetConvertFlowID", sourceFormID, targetFormID);
        }

        /// <summary>
        /// 根据变式适配规则,取规则元数据,为解析使用
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public ConvertRuleElement GetConvertRule(string Id)
        {
            return GetOldProxy().GetConvertRule(Id);
        }

        /// <summary>
        /// 根据SourceFormID,TargetFormID,获取相应的所有转化规则
        /// </summary>
        /// <param name="sourceFormID"></param>
        /// <param name="targetFormID"></param>
        /// <returns></returns>
        public List<ConvertRuleElement> GetConvertRules(string sourceFormID, string targetFormID)
        {
            return GetOldProxy().GetConvertRules(sourceFormID, targetFormID);
        }

        /// <summary>
        /// 根据操作获取转化规则(目前只做提交审核,审核,更改)
        /// </summary>
        /// <param name="op"></param>
        /// <param name="formID"></param>
        /// <returns></returns>
        public List<ConvertBillElement> GetConvertBills(FormOperationEnum op, string formID)
        {
            return GetOldProxy().GetConvertBills(op, formID);
        }

        /// <summary>
        /// 加载体系结构下发数据
        /// </summary>
        /// <param name="modelTypeId"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public AbstractDeployMetaInfo LoadDeployMeta(int modelTypeId, string formId)
        {
            return ExecuteService<AbstractDeployMetaInfo>("LoadDeployMeta", modelTypeId, formId);
        }

        /// <summary>
        /// 获取Web Server上的图片
        /// </summary>
        /// <returns></returns>
        public List<string> GetWebServerImageKeyList()
        {
            return ExecuteService<List<string>>("GetWebServerImageKeyList");
        }

        /// <summary>
        /// 检查是否有继承关系
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsExistSubClass(string id)
        {
            return ExecuteService<bool>("IsExistSubClass", id);
        }

        /// <summary>
        /// 设置为只读后检查是否继承关系
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsExistRef(string id)
        {
            return ExecuteService<bool>("IsExistRef", id);
        }

        /// <summary>
        /// 依赖关系
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<string> GetRefMetaObject(string id)
        {
            return ExecuteService<List<string>>("GetRefMetaObject", id);
        }

        /// <summary>
        /// 取基础资料删除异常
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public DynamicObjectCollection ListBaseDataDelException(string formId)
        {
            return GetOldProxy().ListBaseDataDelException(formId);
        }

        /// <summary>
        /// 取基础资料的引用关系
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public DynamicObjectCollection ListBaseDataReference(string formId)
        {
            return GetOldProxy().ListBaseDataReference(formId);
        }

        /// <summary>
        /// 检查是否是预制枚举类型
        /// </summary>
        /// <param name="enumid"></param>
        /// <returns></returns>
        public bool IsPresetEnumType(string enumid)
        {
            return ExecuteService<bool>("IsPresetEnumType", enumid);
        }

        /// <summary>
        /// 检查ID是否已经存在
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsExistMetaObjectType(string id)
        {
            // Sends only the id, to a different service method from the two-argument overload
            // above, which also sends the model type id.
            return ExecuteService<bool>("IsIsExistMetaObjectType", id);
        }

        public List<string> GetExtendObjectTypeId(string specificFormId)
        {
            return ExecuteService<List<string>>("GetExtendObjectTypeId", specificFormId);
        }

        /// <summary>
        /// 取最新的字段控制信息
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public List<FieldFuncControlInfo> GetFieldFuncControlInfos(string formId, string controlType)
        {
            return ExecuteService<List<FieldFuncControlInfo>>("GetFieldFuncControlInfos", formId, controlType);
        }

        /// <summary>
        /// 生成查询SQL
        /// </summary>
        /// <param name="filterObj"></param>
        /// <param name="returnSQL">是否返回脱敏SQL</param>
        /// <param name="ignoreBlandValue">是否忽略空白值（用于报表中：某些过滤项可以无值，无值时不返回整个生成的SQL为空）</param>
        /// <returns></returns>
        public string BuildFilterSQL(FilterObject filterObj, bool returnSQL, bool ignoreBlandValue = false)
        {
            // Optional parameters go to the service positionally, so ignoreBlandValue is always
            // sent, with false when the caller omits it.
            return ExecuteService<string>("BuildFilterSQL", filterObj, returnSQL, ignoreBlandValue);
        }

        /// <summary>
        /// 更新元对象类型的显示名称,目前只做报表使用.
        /// </summary>
        /// <param name="id"></param>
        public bool UpdateObjectTypeExtName(string id)
        {
            return ExecuteService<bool>("UpdateObjectTypeExtName", id);
        }

        /// <summary>
        /// 更新表单的主版,如果有异常会抛异常
        /// </summary>
        /// <param name="id"></param>
        public void UpdateMainVersion(string id)
        {
            ExecuteService<object>("UpdateMainVersion", id);
        }

        /// <summary>
        /// 元数据日志的明细获取
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public string GetMetadataLogDetail(MetadataLogParam param)
        {
            return ExecuteService<string>("GetMetadataLogDetail", param);
        }

        /// <summary>
        /// 获取元数据的变更记录
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public DataTable GetMetadataLogData(MetadataLogParam param)
        {
            return ExecuteService<DataTable>("GetMetadataLogData", param);
        }

        /// <summary>
        /// 取元数据日志还原参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public IDictionary<string, string> GetMetaDataLogBackUpParam(MetadataLogParam param)
        {
            return ExecuteService<IDictionary<string, string>>("GetMetaDataLogBackUpParam", param);
        }

        /// <summary>
        /// 获取元数据的变更记录
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public DataTable GetMetadataLogCompareData(MetadataLogParam param)
        {
            return ExecuteService<DataTable>("GetMetadataLogCompareData", param);
        }

        /// <summary>
        /// 增加页数修改记录
        /// </summary>
        /// <param name="dynamicObject">要记录日志的元数据对象</param>
        public void AddMetaDataLog(DynamicObject dynamicObject)
        {
            // Same JSON-first pattern as CheckEnumObjectNameExists. The overload taking a
            // MetadataLogModel calls a different service method with the object itself.
            var json = KDDynamicObjectJsonConvertHelper.Serialize(dynamicObject);
            ExecuteService<object>("AddMetadataLogV9WithJson", json);
        }

        /// <summary>
        /// 增加备份的元数据日志记录
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="userId"></param>
        public void CopyMetaDataLog(string pk, long userId)
        {
            ExecuteService<object>("CopyMetaDataLog", pk, userId);
        }

        /// <summary>
        /// 取指定的元数据操作日志的语言
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public LocaleValue GetMetaDataLogLang(string pk)
        {
            return ExecuteService<LocaleValue>("GetMetaDataLogLang", pk);
        }

        /// <summary>
        /// 根据基础资料ID更新缓存
        /// </summary>
        /// <param name="enumTypeId"></param>
        public void UpdateMetaCacheByEnumTypeId(string enumTypeId)
        {
            ExecuteService<object>("UpdateMetaCacheByEnumTypeId", enumTypeId);
        }

        /// <summary>
        /// 更加基础资料和表单ID更新缓存
        /// </summary>
        /// <param name="enumTypeId"></param>
        /// <param name="formId"></param>
        public void UpdateMetaCacheByFormIdAndEnumTypeId(string enumTypeId, string formId)
        {
            ExecuteService<object>("UpdateMetaCacheByFormIdAndEnumTypeId", enumTypeId, formId);
        }

        /// <summary>
        /// 取基础资料枚举值及相关配置
        /// </summary>
        /// <param name="enumTypeId"></param>
        /// <returns></returns>
        public string ExportEnumTypeSQL(string enumTypeId)
        {
            return ExecuteService<string>("ExportEnumTypeSQL", enumTypeId);
        }

        /// <summary>
        /// 为IDE提供的保存接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metaData"></param>
        /// <param name="domainModel"></param> 
        public IDEOperateResult SaveForIDE(Context ctx, AbstractBusinessMetadata metaData, DomainModel domainModel)
        {
            // When EnabledInputKingdeeXML is set, the older proxy receives the metadata object and
            // ctx and domainModel are ignored. Otherwise the metadata is serialized by SerMetaData
            // and the string goes to "SaveForIDEV9".
            if (EnabledInputKingdeeXML)
            {
                return GetOldProxy().SaveForIDE(metaData);
            }
            return ExecuteService<IDEOperateResult>("SaveForIDEV9", SerMetaData(ctx, metaData, domainModel));
        }

        /// <summary>
        /// 为IDE提供的保存接口
        /// </summary>
        /// <param name="metaData"></param>
        public IDEOperateResult SaveForIDE(Context ctx, AbstractBusinessMetadata metaData)
        {
            if (EnabledInputKingdeeXML)
            {
                return GetOldProxy().SaveForIDE(metaData);
            }
            // The domain model is looked up from metaData.ModelTypeId. An id missing from
            // DomainModelMap gives null, and CreateDcxmlBinder then throws when it reads
            // MetadataServiceClass.
            return ExecuteService<IDEOperateResult>("SaveForIDEV9", SerMetaData(ctx, metaData, GetDomainModel(metaData.ModelTypeId)));
        }

        /// <summary>
        /// 保存对象
        /// </summary>
        /// <param name="metadata"></param>
        public void SaveWithEditType(Context ctx, AbstractBusinessMetadata metadata, string editType)
        {
            if (EnabledInputKingdeeXML)
            {
                GetOldProxy().SaveWithEditType(metadata, editType);
                return;
            }
            // Same branch as SaveForIDE. editType travels next to the serialized string instead of
            // inside it.
            ExecuteService<object>("SaveWithEditTypeV9", SerMetaData(ctx, metadata, GetDomainModel(metadata.ModelTypeId)), editType);
        }

        /// <summary>
        /// 序列化Metadata统一责任类,客户端Server端统一调用
        /// </summary>
        /// <param name="metaData"></param>
        /// <returns></returns>
        internal string SerMetaData(Context ctx, AbstractBusinessMetadata metaData, DomainModel domainModel)
        {
            // Copies the instance flag into a static field of AbstractElement. Because the field
            // is static, the value applies to all serialization in the process until the next save
            // sets it again, so it must be set before the serializer runs.
            AbstractElement._bUpdateIdToKey = metaData._bUpdateIdToKey;
            DcxmlBinder binder = CreateDcxmlBinder(domainModel);
            DcxmlSerializer serializer = new DcxmlSerializer(binder);
            // The first pass runs with the serializer reset by LCID 2052 and the binder culture
            // set to 2052. The per-language passes further down use other cultures.
            serializer.ResetLoacaleValueBy2052 = true;
            CultureInfo oInfo = new CultureInfo(2052);
            binder.Culture = oInfo;
            JSONObject value = new JSONObject();

            //序列化操作2052
            AbstractBusinessMetadata baseMeta = GetBaseMetadata(metaData);
            // Works on a copy, so the instance held in the static cache is not the one handed to
            // the serializer and later deserialized into.
            baseMeta = ObjectUtils.CreateCopy(baseMeta) as AbstractBusinessMetadata;
            // Serialized with the base copy as the second argument. The resulting string is stored
            // under "__source__", and the receiving service reads the result by these fixed key
            // names.
            string sCurrent2052 = serializer.SerializeToString(metaData, baseMeta);
            value["__source__"] = sCurrent2052;
            // The extended properties travel as a separate JSON string under "__paras__".
            string sProp = metaData.SerExtendProperties().ToJSONString();
            value["__paras__"] = sProp;

            AbstractBusinessMetadata current2052 = null;
            // If the first pass produced an empty string, the base copy itself becomes the
            // reference for the language passes. Otherwise the string is deserialized on top of
            // the base copy to rebuild the current object as seen in 2052.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sCurrent2052))
            {
                current2052 = baseMeta;
            }
            else
            {
                current2052 = serializer.DeserializeFromString(sCurrent2052, baseMeta) as AbstractBusinessMetadata;
            }

            // From here on the serializer writes only locale values, so each language entry holds
            // localized text rather than a full second copy of the metadata.
            serializer.OnlyLocaleVale = true;

            // Falls back to the client session's context. If that is also null, no language
            // entries are written and the JSON holds only "__source__" and "__paras__".
            if (ctx == null) ctx = ClientSession.CurrentContext;
            if (ctx != null)
            {
                // Writes one entry per language id in ctx.UseLanguageIds, keyed by the id as a
                // string. For example, language id 2052 is stored under key "2052".
                foreach (int lid in ctx.UseLanguageIds)
                {
                    //输出每种语言
                    binder.Culture = new CultureInfo(lid);
                    CultureInfo threadCulture = null;
                    //注：新引擎，系统管理员语言环境是ChsNoLocale，客户端会传回与系统LocaleValue匹配的语言标识;存储时，只有与UseLanguageIds匹配，才序列化
                    if (System.Globalization.CultureInfo.CurrentCulture.LCID != lid)
                    {
                        threadCulture = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = new CultureInfo(lid);
                    }
                    // Each language pass uses current2052 as its reference, not the base copy, so
                    // the output depends on what the first pass produced.
                    value[lid.ToString()] = serializer.SerializeToString(metaData, current2052);
                    if (threadCulture != null)
                    {
                        Thread.CurrentThread.CurrentCulture = threadCulture;
                    }
                }
            }
            // Returns the whole JSON object as one string; every V9 save method sends it as its
            // first argument.
            return value.ToString();
        }

        /// <summary>
        /// 每种元数据创建不同的序列化工具
        /// </summary>
        /// <param name="domainModel"></param>
        /// <returns></returns>
        private DcxmlBinder CreateDcxmlBinder(DomainModel domainModel)
        {
            // Picks the binder by case-insensitive substring match on MetadataServiceClass, and
            // the first match wins. The two business-flow names do not contain each other, so a
            // version plug-in class does not match the first test. A null MetadataServiceClass
            // throws here.
            if (domainModel.MetadataServiceClass.IndexOf("BusinessFlowMetaDataServicePlugIn", StringComparison.OrdinalIgnoreCase) > -1)
            {
                BusinessFlowDcxmlBinder binder = new BusinessFlowDcxmlBinder();
                // Registers the business-flow entity type under a fixed name on the binder before
                // it is returned.
                binder.AddDataEntityType("BusinessFlowMetadata", Kingdee.BOS.Orm.OrmUtils.GetDataEntityType(typeof(BusinessFlowMetadata)));
                return binder;
            }
            if (domainModel.MetadataServiceClass.IndexOf("BusinessFlowVersionMetaDataServicePlugIn", StringComparison.OrdinalIgnoreCase) > -1)
            {
                BusinessFlowDcxmlBinder binder = new BusinessFlowDcxmlBinder();
                binder.AddDataEntityType("BusinessFlowVersionMetadata", Kingdee.BOS.Orm.OrmUtils.GetDataEntityType(typeof(BusinessFlowVersionMetadata)));
                return binder;
            }
            if (domainModel.MetadataServiceClass.IndexOf("WriteBackRuleMetaDataServicePlugIn", StringComparison.OrdinalIgnoreCase) > -1)
            {
                WriteBackRuleDcxmlBinder binder = new WriteBackRuleDcxmlBinder();
                return binder;
            }
            // Any other domain model gets the general binder built from the domain model itself.
            return new DomainModleDcxmlBinder(domainModel);
        }

        /// <summary>
        /// 保存对象
        /// </summary>
        /// <param name="metaData"></param>
        public void Save(Context ctx, AbstractBusinessMetadata metaData, DomainModel domainModel)
        {
            // Same dispatch as the other save methods: the older proxy when EnabledInputKingdeeXML
            // is set, otherwise "SaveV9" with the serialized string.
            if (EnabledInputKingdeeXML)
            {
                GetOldProxy().Save(metaData);
                return;
            }
            ExecuteService<object>("SaveV9", SerMetaData(ctx, metaData, domainModel));
        }


        /// <summary>
        /// 保存对象
        /// </summary>
        /// <param name="metaData"></param>
        public void Save(Context ctx, AbstractBusinessMetadata metaData)
        {
            if (EnabledInputKingdeeXML)
            {
                GetOldProxy().Save(metaData);
                return;
            }
            // Like the overload above, but the domain model is looked up from the metadata's
            // ModelTypeId, with the same null case as SaveForIDE.
            ExecuteService<object>("SaveV9", SerMetaData(ctx, metaData, GetDomainModel(metaData.ModelTypeId)));
        }

        /// <summary>
        /// 域模型的元数据
        /// </summary>
        internal static Dictionary<int, DomainModel> DomainModelMap
        {
            // Built on first read with no locking, so concurrent first readers may each fetch the
            // list, and the last assignment wins. It uses a new proxy with constructor defaults,
            // not the calling instance, and is never refreshed afterwards. ToDictionary throws if
            // two domain models share an Id.
            get
            {
                if (_domainModelMap == null)
                {
                    List<DomainModel> domainModelList = new MetadataServiceV9Proxy().GetDomainModelList();
                    _domainModelMap = domainModelList.ToDictionary(x => x.Id, x => x);
                    if (_domainModelMap == null)
                    {
                        _domainModelMap = new Dictionary<int, DomainModel>();
                    }
                }
                return _domainModelMap;
            }
        }

        /// <summary>
        /// 提供一个由ID直接拿到域模型的元数据
        /// </summary>
        /// <param name="domainModelId"></param>
        /// <returns></returns>
        public DomainModel GetDomainModel(int domainModelId)
        {
            // Returns null for an id that is not in the map, rather than throwing; the callers
            // pass that null on into SerMetaData.
            DomainModel result;
            if (DomainModelMap.TryGetValue(domainModelId, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// 增加页数修改记录
        /// </summary>
        /// <param name="metadataLogModel">要记录日志的元数据对象</param>
        public void AddMetaDataLog(MetadataLogModel metadataLogModel)
        {
            ExecuteService<object>("AddMetadataLogV9", metadataLogModel);
        }

        /// <summary>
        /// 根据原始值取实体的元数据
        /// </summary>
        /// <param name="baseObjectId"></param>
        /// <param name="bLoadSubObject"></param>
        /// <returns></returns>
        public AbstractBusinessMetadata LoadBaseObjectMetaData(string baseObjectId, bool bLoadSubObject = false)
        {
            // Delegated to the older proxy. bLoadSubObject defaults to false, so only the base
            // object itself is loaded unless asked.
            return GetOldProxy().LoadBaseObjectMetaData(baseObjectId, bLoadSubObject);
        }

        /// <summary>
        /// 运行时取指元数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AbstractBusinessMetadata Load(string id, bool bRuntime = true)
        {
            // Plain delegation. This does not use the static cache; only LoadCacheMetadata reads
            // and fills that cache.
            return GetOldProxy().Load(id, bRuntime);
        }

        /// <summary>
        /// 取指定表单的视图元数据
        /// </summary>
        public AbstractBusinessMetadata Load(string id, string layoutViewId, bool bRuntime = true)
        {
            // Also used by LoadCacheMetadata when a layout view id is given, so cached view
            // metadata comes from this path.
            return GetOldProxy().Load(id, layoutViewId, bRuntime);
        }

        /// <summary>
        /// 取表单类型
        /// </summary>
        /// <returns></returns>
        public DynamicObject[] GetFormBusinessServiceTypes()
        {
            // Calls the older proxy's V9 variant, unlike the overload taking a type list, which
            // calls the non-V9 method.
            return GetOldProxy().GetFormBusinessServiceTypesV9();
        }

        public string CheckEnumObjectNameExists(string id, LocaleValue name)
        {
            // Sends the id and the name directly. The DynamicObject overload serializes to JSON
            // and uses a different service method.
            return ExecuteService<string>("CheckEnumObjectNameExistsV9", id, name);
        }

        /// <summary>
        /// 根据过滤子系统和类型取对象列表
        /// </summary>
        /// <param name="subsystemIDs"></param>
        /// <param name="modelTypes"></param>
        /// <param name="isTempalte"></param>
        /// <param name="dataRuleFormIdList"></param>
        /// <returns></returns>
        public ObjectType[] GetObjectTypeWithDataRule(List<string> subsystemIDs, List<int> modelTypes, bool isTempalte, List<string> dataRuleFormIdList)
        {
            return GetOldProxy().GetObjectTypeWithDataRule(subsystemIDs, modelTypes, isTempalte, dataRuleFormIdList);
        }

        /// <summary>
        /// 预加载此页元数据,使用此方法的页面,要注意页面检查更新
        /// </summary>
        /// <param name="id"></param>
        /// <param name="compressXml"></param>
        /// <returns></returns>
        public AbstractBusinessMetadata PreLoadForXml(string id, string compressXml)
        {
            // Delegated. The metadata is built from the XML the caller passes in, so per the
            // existing note the caller must check the page for updates.
            return GetOldProxy().PreLoadForXml(id, compressXml);
        }

        [Obsolete("XML格式的文本会被拦截,请使用PreLoadForXml")]
        public AbstractBusinessMetadata PreLoad(string id, string xml)
        {
            return GetOldProxy().PreLoad(id, xml);
        }

        /// <summary>
        /// 合并多个文本
        /// </summary>
        /// <param name="id"></param>
        /// <param name="extendFormIds"></param>
        /// <returns></returns>
        public AbstractBusinessMetadata Merge(string id, string[] extendFormIds)
        {
            // Delegated to the older proxy with the base id and the extension form ids.
            return GetOldProxy().Merge(id, extendFormIds);
        }
        /// <summary>
        /// 保存查找类型
        /// </summary>
        /// <param name="metaData"></param>
        /// <param name="LookupClassID"></param>
        public void SaveLookupclass(Context ctx, AbstractBusinessMetadata metaData, string LookupClassID)
        {
            // Same dispatch as Save. LookupClassID is sent alongside the serialized metadata.
            if (EnabledInputKingdeeXML)
            {
                GetOldProxy().SaveLookupclass(metaData, LookupClassID);
                return;
            }
            ExecuteService<object>("SaveLookupclassV9", SerMetaData(ctx, metaData, GetDomainModel(metaData.ModelTypeId)), LookupClassID);
        }

        /// <summary>
        /// 存储体系结构下发数据
        /// </summary>
        /// <param name="deployMetaInfo"></param>
        public void SaveDeployMeta(AbstractDeployMetaInfo deployMetaInfo)
        {
            // Sends the deploy info object as it is, with no SerMetaData step, unlike the metadata
            // save methods.
            ExecuteService<object>("SaveDeployMeta", deployMetaInfo);
        }

        /// <summary>
        /// 拉取模板表单
        /// </summary>
        /// <param name="modelTypeID"></param>
        /// <returns></returns>
        public FormMetadata CreateFormTemplate(int modelTypeID)
        {
            return GetOldProxy().CreateFormTemplate(modelTypeID);
        }

        public FormMetadata CreateFormTemplate(int modelTypeID, ISV isv)
        {
            return GetOldProxy().CreateFormTemplate(modelTypeID, isv);
        }

        /// <summary>
        /// Cache-or-load for metadata. On a miss it loads by model type when layoutViewId is blank,
        /// otherwise by layout view, and stores the result even if it is null. On a hit it asks the
        /// server for the current version, so every hit still costs one call. ContainsKey and the
        /// later store are separate steps, so two threads can both load the same key; the last
        /// store wins.
        /// </summary>
        private AbstractBusinessMetadata LoadCacheMetadata(string id, string layoutViewId, bool runtime, int modelTypeId = 0)
        {
            string key = GetCacheKey(id, layoutViewId, runtime, modelTypeId);
            if (!_cacheDictionary.ContainsKey(key))
            {
                AbstractBusinessMetadata md;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(layoutViewId))
                {
                    md = GetOldProxy().LoadByModelTypeIdV9(id, modelTypeId, runtime);
                }
                else
                {
                    md = this.Load(id, layoutViewId, runtime);
                }

                _cacheDictionary[key] = md;
                return md;
            }
            else
            {
                AbstractBusinessMetadata md = _cacheDictionary[key] as AbstractBusinessMetadata;
                // The version check passes modelTypeId even on the layout-view path, where
                // GetBaseMetadata leaves it at its default of 0.
                string last = GetFormMetaDataVerion(id, modelTypeId);
                // Reloads only when the cached object is non-null and the server version matches
                // neither Version nor MainVersion, ignoring case. For example, with cached Version
                // "A" and MainVersion "B", a server value "b" keeps the entry and "C" reloads it.
                // A cached null is never reloaded.
                if (md != null && !StringUtils.EqualsIgnoreCase(md.Version, last) && !StringUtils.EqualsIgnoreCase(md.MainVersion, last))
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(layoutViewId))
                    {
                        md = GetOldProxy().LoadByModelTypeIdV9(id, modelTypeId, runtime);
                    }
                    else
                    {
                        md = this.Load(id, layoutViewId, runtime);
                    }

                    _cacheDictionary[key] = md;
                }
                return md;
            }
        }

        /// <summary>
        /// 缓存Key
        /// </summary>
        /// <param name="id"></param>
        /// <param name="layoutViewId"></param>
        /// <param name="bRuntime"></param>
        /// <param name="modelTypeId"></param>
        /// <returns></returns>
        private string GetCacheKey(string id, string layoutViewId, bool bRuntime, int modelTypeId)
        {
            // Joins the four parts with underscores. For example, ("F1", "", false, 100) gives
            // "F1__False_100". A null layoutViewId formats as empty text, so null and "" share a
            // key.
            return string.Format("{0}_{1}_{2}_{3}", id, layoutViewId, bRuntime, modelTypeId);
        }

        /// <summary>
        /// 获取基础资料MD
        /// </summary>
        /// <param name="metaData"></param>
        /// <returns></returns>
        private AbstractBusinessMetadata GetBaseMetadata(AbstractBusinessMetadata metaData)
        {
            // Extension metadata loads its DependencyObjectId with BaseObjectId as the layout view
            // id and model type 0. Other metadata loads BaseObjectId by its own model type with no
            // layout view. Both paths use design-time mode (runtime false) and return null when
            // the needed id is blank.
            if (metaData.DevType == Enu_DevType.Enu_DevType_Extend)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(metaData.DependencyObjectId))
                {
                    return LoadCacheMetadata(metaData.DependencyObjectId, metaData.BaseObjectId, false);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(metaData.BaseObjectId))
                {
                    return LoadCacheMetadata(metaData.BaseObjectId, "", false, metaData.ModelTypeId);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 异步加载基础资料的版本
        /// </summary>
        /// <param name="metaData"></param>
        public void AsynLoadBaseMetadata(AbstractBusinessMetadata metaData)
        {
            // Starts a background task that only warms the static cache through GetBaseMetadata.
            // The result is discarded, every exception is swallowed, and no task is returned, so
            // the caller can neither wait for it nor see a failure. A later SerMetaData for the
            // same metadata can then hit the cache, subject to the version check.
            new TaskFactory().StartNew(() =>
            {
                try
                {
                    var ob = GetBaseMetadata(metaData);
                }
                catch (Exception)
                {

                }
            });
        }
    }
}
