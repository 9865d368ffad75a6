/*
 * A client-side proxy for a remote metadata service. Most public methods put their arguments into
 * an object array and call the base class's ExecuteService with an operation name. The base class
 * sends that call to the service named by ServiceName. Many methods branch on
 * EnabledInputKingdeeXML. When it is false, they either call a V9-named operation with arguments
 * flattened to JSON or comma-joined strings, or hand the whole call to a fresh
 * MetadataServiceV9Proxy from GetNewProxy. When it is true, they send the objects unchanged to the
 * non-V9 operation. Replies that arrive as DynamicObject arrays are cast element by element into
 * typed objects before being returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.SystemElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Deploy;
using Kingdee.BOS.Core.Objects.Metadata;

using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.Core;
namespace Kingdee.BOS.ServiceFacade.PelvaRa.Metadata
{
    /// <summary>
    /// The class declares no fields of its own. ExecuteService, JsonProxy, HostURL, the compression
    /// flags, TimeOut and EnabledInputKingdeeXML all come from BaseServiceProxy, so all
    /// per-instance state lives in the base class.
    /// </summary>
    public class MetadataServiceProxy:BaseServiceProxy
    {
        public MetadataServiceProxy()
        {
            // Compression is switched on for every call made through this instance.
            // TimeSpan(0,20,0) reads as hours, minutes, seconds, so the timeout is 20 minutes.
            this.Compressed = true;
            base.TimeOut = new TimeSpan(0,20,0);
        }

        protected override string ServiceName
        {
            // This is the remote service class that every ExecuteService call in this proxy is
            // addressed to.
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.Metadata.MetadataService";
            }
        }

        private MetadataServiceV9Proxy GetNewProxy()
        {
            // A new V9 proxy is built on each call, copying HostURL, Compressed, CompressedApk and
            // Stateless so the delegated call goes to the same host with the same transport
            // settings. TimeOut is not among the copied values, so the V9 proxy keeps whatever
            // timeout its own construction gives it.
            return new MetadataServiceV9Proxy
            {
                HostURL = this.HostURL,
                Compressed = this.Compressed,
                CompressedApk = this.CompressedApk,
                Stateless = this.Stateless
            };
        }
        #region 服务端调用方法

        public string GetFormMetaDataVerion(string formId)
        {
            return base.ExecuteService<string>("GetFormMetaDataVerion", new object[]
            {
                formId
            });
        }

        public List<DomainModel> GetDomainModelListExt(List<int> modelIds)
        {
            // When EnabledInputKingdeeXML is false, the id list is serialized to JSON and sent as
            // one string to the V9 operation. Otherwise the List<int> itself goes to the non-V9
            // operation.
            if (!EnabledInputKingdeeXML)
            {
                var param = KDJsonConverterHelper.Serialize(modelIds, null);
                return base.ExecuteService<List<DomainModel>>("GetDomainModelListExtV9", new object[]
                {
                    param
                });
            }
            return base.ExecuteService<List<DomainModel>>("GetDomainModelListExt", new object[]{
                modelIds
            });
        }
        public List<DomainModel> GetDomainModelList()
        {
            return base.ExecuteService<List<DomainModel>>("GetDomainModelList", new object[]{
            });
        }
        public List<TopClass> GetTopClasses()
        {
            // Each DynamicObject in the reply becomes a TopClass through an explicit cast, and an
            // empty reply gives an empty list. GetSubSystems below uses the same pattern.
            var result = this.ExecuteService<DynamicObject[]>("GetTopClasses", new object[]
            {
            });
            var list = new List<TopClass>();
            foreach (var dy in result)
            {
                list.Add((TopClass)dy);
            }
            return list;
        }
        public bool HeartBeat()
        {
            var result = this.ExecuteService<bool>("HeartBeat", new object[]
            {
            });
            return result;
        }
        public List<SubSystem> GetSubSystems()
        {
            var result = this.ExecuteService<DynamicObject[]>("GetSubSystems", new object[]
            {
            });
            var list = new List<SubSystem>();
            foreach (var dy in result)
            {
                list.Add((SubSystem)dy);
            }
            return list;
        }
        public List<CustomPackage> GetPackages()
        {
            var result = this.ExecuteService<DynamicObject[]>("GetPackages", new object[]
            {
            });
            var list = new List<CustomPackage>();
            foreach (var dy in result)
            {
                // Packages are built field by field rather than by a cast. Id is turned into a
                // string, Name is cast to LocaleValue, and DeployMetadata arrives as a Base64
                // string that SerializatonUtil deserializes into a DeployMetadata object.
                var package = new CustomPackage();
                package.Id = dy["Id"].ToString();
                package.Name = (LocaleValue)dy["Name"];

                package.DeployMetadata = SerializatonUtil.DeserializeFromBase64<DeployMetadata>(dy["DeployMetadata"].ToString());

                list.Add(package);
            }
            return list;
        }
        public List<CustomPackage> GetPackagesByList(List<string> myPackages)
        {
            if (!EnabledInputKingdeeXML)
            {
                // With EnabledInputKingdeeXML false, the whole call, including building the
                // package list, goes to the V9 proxy. Only the path below builds packages here,
                // using the same field mapping as GetPackages.
                return GetNewProxy().GetPackagesByList(myPackages);
            }
            var result = this.ExecuteService<DynamicObject[]>("GetPackagesByList", new object[]{myPackages});
            var list = new List<CustomPackage>();
            foreach (var dy in result)
            {
                var package = new CustomPackage();
                package.Id = dy["Id"].ToString();
                package.Name = (LocaleValue)dy["Name"];

                package.DeployMetadata = SerializatonUtil.DeserializeFromBase64<DeployMetadata>(dy["DeployMetadata"].ToString());

                list.Add(package);
            }
            return list;
        }
        public JSONObject GetUIMetadata(string formId)
        {
            return base.ExecuteService<JSONObject>("GetUIMetadata", new object[]{
                formId
            });
        }
        public JSONObject GetMobUIMetadata4Preview(string formId)
        {
            return base.ExecuteService<JSONObject>("GetMobUIMetadata4Preview", new object[]{
                formId
            });
        }
        public JSONObject GetListUIMetadata(string formId)
        {
            return base.ExecuteService<JSONObject>("GetListUIMetadata", new object[]{
                formId
            });
        }
        public SubSystem GetSubSystemByID(string sSubsystemID)
        {
            // The single returned DynamicObject is cast to SubSystem; nothing else is done with
            // the reply.
            return (SubSystem)base.ExecuteService<DynamicObject>("GetSubSystemByID", new object[]
            {
                sSubsystemID
            });
        }
        /// <summary>
        /// Passing null for both filters with onlyTempalte true gives the template object types.
        /// </summary>
        public ObjectType[] GetObjectTypeTemplate()
        {
            return GetObjectTypes(null, null, true);
        }
        public List<ObjectType> QueryObjectType(string queryVal)
        {
            // The query string is passed through unchanged. Every returned DynamicObject is cast
            // to ObjectType and collected into a list.
            var objs = ExecuteService<DynamicObject[]>("QueryObjectType", new object[] { queryVal });
            var o = objs.Select(p => (ObjectType)p).ToList();
            return o;
        }

        public ObjectType[] GetObjectTypes(List<string> subsystemIDs)
        {
            // This overload passes null model types and false for onlyTempalte, so the subsystem
            // id list is the only filter value it supplies.
            return GetObjectTypes(subsystemIDs, null, false);
        }

        /// <summary>
        /// In the V9 branch, both lists are sent as JSON strings and a null list is serialized as
        /// JSON null. The onlyTempalte flag follows them as a plain bool.
        /// </summary>
        public ObjectType[] GetObjectTypes(List<string> subsystemIDs, List<int> modelTypes, bool onlyTempalte)
        {
            if (!EnabledInputKingdeeXML)
            {
                var subSystemIDJson = KDJsonConverterHelper.Serialize(subsystemIDs, null);
                var modelTypesJson = KDJsonConverterHelper.Serialize(modelTypes, null);
                var arrNew = this.ExecuteService<DynamicObject[]>("GetObjectTypesV9",
                    new object[] { subSystemIDJson, modelTypesJson, onlyTempalte });
                var objectsNew = arrNew.Select(p => (ObjectType)p);
                return objectsNew.ToArray();
            }
            // The non-V9 path sends both lists and the flag as they are, null lists included. Both
            // branches then cast each DynamicObject to ObjectType and return an array.
            var arr = this.ExecuteService<DynamicObject[]>("GetObjectTypes", new object[]{subsystemIDs, modelTypes, onlyTempalte
            });
            var objects = arr.Select(p => (ObjectType)p);
            return objects.ToArray();
        }
        public ObjectType[] GetObjectTypes(string subSystemID, int modelTypeId)
        {
            // Both arguments are wrapped in one-element lists before calling the list overload
            // with onlyTempalte set to false. For example, ("S1", 7) becomes ["S1"] and [7].
            var subSystemIDs = new List<string> { subSystemID };
            return GetObjectTypes(subSystemIDs, new List<int> { modelTypeId }, false);
        }
        public ObjectType[] GetAllExtendObjectTypes()
        {
            var arr = this.ExecuteService<DynamicObject[]>("GetAllExtendObjectTypes", new object[]{
            });
            return arr.Select(o => (ObjectType)o).ToArray();
        }
        public ObjectType[] GetTempInheritObjectTypes()
        {
            var arr = this.ExecuteService<DynamicObject[]>("GetTempInheritObjectTypes", new object[]{
            });
            // A null reply is returned as null rather than as an empty array, so callers need a
            // null check. A non-null reply is cast element by element to ObjectType.
            if (arr != null)
            {
                return arr.Select(o => (ObjectType)o).ToArray();
            }
            return null;
        }
        public HashSet<string> GetDisableInheritObjectTypes()
        {
            // This getter and the three that follow return the service's set or dictionary of
            // strings exactly as received. No conversion happens on this side.
            return base.ExecuteService<HashSet<string>>("GetDisableInheritObjectTypes", new object[]
            {
            });
        }
        public HashSet<string> GetDisableExtendObjectTypes()
        {
            return base.ExecuteService<HashSet<string>>("GetDisableExtendObjectTypes", new object[]
            {
            });
        }
        public Dictionary<string, string> GetInheritShowMessageObjectTypes()
        {
            return base.ExecuteService<Dictionary<string, string>>("GetInheritShowMessageObjectTypes", new object[]
            {
            });
        }
        public Dictionary<string, string> GetExtendShowMessageObjectTypes()
        {
            return base.ExecuteService<Dictionary<string, string>>("GetExtendShowMessageObjectTypes", new object[]
            {
            });
        }


        public FormMetadata GetFormMetadata(string id, bool bRuntime = true)
        {
            // This goes through Load, so the remote operation is "Load". The result is then cast
            // to FormMetadata, and a reply of another metadata type fails that cast.
            return (FormMetadata)this.Load(id, bRuntime);
        }
        public FormMetadata GetFormMetadata(string id, string layoutViewId, bool bRuntime = true)
        {
            // This works the same way as the overload above but goes through the layout-view
            // overload of Load.
            return (FormMetadata)this.Load(id, layoutViewId, bRuntime);
        }
        public AbstractBusinessMetadata LoadBaseObjectMetaData(string baseObjectId, bool bLoadSubObject = false)
        {
            // Optional parameter values are fixed where the method is called. A caller that omits
            // bLoadSubObject therefore still sends an explicit false to the service.
            return base.ExecuteService<AbstractBusinessMetadata>("LoadBaseObjectMetaData", new object[]{
                baseObjectId,
                bLoadSubObject
            });
        }

        public AbstractBusinessMetadata Load(string id, bool bRuntime = true)
        {
            // A call that leaves out bRuntime sends true, because the default is applied where the
            // method is called.
            return base.ExecuteService<AbstractBusinessMetadata>("Load", new object[]{
                id,
                bRuntime
            });
        }

        [Obsolete("XML格式的文本会被拦截,请使用PreLoadForXml")]
        public AbstractBusinessMetadata PreLoad(string id, string xml)
        {
            // The Obsolete attribute's message points callers to PreLoadForXml. This method still
            // sends the raw xml string to the "PreLoad" operation.
            return base.ExecuteService<AbstractBusinessMetadata>("PreLoad", new object[]{
                id,
                xml
            });
        }

        public AbstractBusinessMetadata PreLoadForXml(string id, string compressXml)
        {
            // The compressXml argument is forwarded unchanged; this proxy does no processing of
            // it.
            return base.ExecuteService<AbstractBusinessMetadata>("PreLoadForXml", new object[]{
                id,
                compressXml
            });
        }

        public AbstractBusinessMetadata Load(string id, string layoutViewId, bool bRuntime = true)
        {
            // The remote operation here is "LoadLayoutView", not "Load", even though the method is
            // an overload of Load.
            return base.ExecuteService<AbstractBusinessMetadata>("LoadLayoutView", new object[]
            {
                id,
                layoutViewId,
                bRuntime
            });
        }

        public AbstractBusinessMetadata Merge(string id, string[] extendFormIds)
        {
            if (!EnabledInputKingdeeXML)
            {
                // For the V9 operation, the id array is joined into one comma-separated string, so
                // ["A","B"] becomes "A,B". A null array is sent as "", which is also what
                // String.Join returns for an empty array, so both cases reach the service as the
                // same value.
                string formIdsStr = "";
                if (extendFormIds != null)
                {
                    formIdsStr = String.Join(",",extendFormIds);
                }
                return base.ExecuteService<AbstractBusinessMetadata>("MergeV9", new object[]{
                    id,
                    formIdsStr
                });
            }
            // The non-V9 path sends the string array itself, including a null array.
            return base.ExecuteService<AbstractBusinessMetadata>("Merge", new object[]{
                id,
                extendFormIds
            });
        }

        public void Delete(string id, ISV currentIsv)
        {
            // The reply is requested as object and thrown away; the method returns nothing to its
            // caller.
            base.ExecuteService<object>("Delete", new object[]{
                id,
                currentIsv
            });
        }

        public void Save(AbstractBusinessMetadata metadata)
        {
            if (!EnabledInputKingdeeXML)
            {
                // With EnabledInputKingdeeXML false, the save goes to a fresh V9 proxy together
                // with ClientSession.CurrentContext, which the non-V9 path does not send. The
                // explicit return stops the non-V9 call below from running as well.
                GetNewProxy().Save(ClientSession.CurrentContext, metadata);
                return;
            }
            base.ExecuteService<object>("Save", new object[]{
                metadata
            });
        }

        public void SaveWithEditType(AbstractBusinessMetadata metadata, string editType)
        {
            if (!EnabledInputKingdeeXML)
            {
                // This uses the same delegation as Save, with the edit type passed along after the
                // metadata.
                GetNewProxy().SaveWithEditType(ClientSession.CurrentContext, metadata, editType);
                return;
            }
            base.ExecuteService<object>("SaveWithEditType", new object[]{
                metadata,
                editType
            });
        }

        public IDEOperateResult SaveForIDE(AbstractBusinessMetadata metaData)
        {
            if (!EnabledInputKingdeeXML)
            {
                // The V9 path returns the V9 proxy's result directly and never reaches the static
                // assignment below.
                return GetNewProxy().SaveForIDE(ClientSession.CurrentContext, metaData);
            }
            // AbstractElement._bUpdateIdToKey is static. Copying the metadata's flag into it
            // changes a value shared by every AbstractElement in the process, not just this
            // metadata, and the value stays set after the call returns. It is assigned before
            // ExecuteService so it is already in place when the metadata is handed over.
            AbstractElement._bUpdateIdToKey=metaData._bUpdateIdToKey;

            return base.ExecuteService<IDEOperateResult>("SaveForIDE", new object[]{
                metaData
            });
        }

        public void SaveLookupclass(AbstractBusinessMetadata metadata, string LookupClassID)
        {
            if (!EnabledInputKingdeeXML)
            {
                // This delegates with the current client context and the lookup class id, as the
                // other save methods do.
                GetNewProxy().SaveLookupclass(ClientSession.CurrentContext, metadata, LookupClassID);
                return;
            }
            base.ExecuteService<object>("SaveLookupclass", new object[]{
                metadata,
                LookupClassID
            });
        }

        public void SaveDeployMeta(AbstractDeployMetaInfo deployMetaInfo)
        {
            if (!EnabledInputKingdeeXML)
            {
                // Unlike Save, the deploy info goes to the V9 proxy without any context argument.
                GetNewProxy().SaveDeployMeta(deployMetaInfo);
                return;
            }
            base.ExecuteService<object>("SaveDeployMeta", new object[]{
                deployMetaInfo
            });
        }

        public void SaveMetaDataSeq(Dictionary<string, int> formIdSeqDic, string rootFormId)
        {
            if (!EnabledInputKingdeeXML)
            {
                // Both branches hand over the form-id-to-sequence map and the root form id
                // unchanged and in the same order.
                GetNewProxy().SaveMetaDataSeq(formIdSeqDic, rootFormId);
                return;
            }
            base.ExecuteService<object>("SaveMetaDataSeq", new object[]{
                formIdSeqDic,
                rootFormId
            });
        }

        public FormMetadata CreateFormTemplate(int modelTypeID)
        {
            // This overload passes a null ISV, so whichever branch of the two-argument overload
            // runs receives null.
            return this.CreateFormTemplate(modelTypeID, null);
        }
        public FormMetadata CreateFormTemplate(int modelTypeID, ISV isv)
        {
            if (!EnabledInputKingdeeXML)
            {
                // Here the V9 operation gets the ISV as a JSON string from the base class's
                // JsonProxy. GetDomainModelListExt and GetObjectTypes use KDJsonConverterHelper
                // for the same kind of flattening.
                var isvJson=base.JsonProxy.Serialize(isv);
                return base.ExecuteService<FormMetadata>("CreateFormTemplateWithISVV9", new object[]{
                    modelTypeID,
                    isvJson
                });
            }
            return base.ExecuteService<FormMetadata>("CreateFormTemplateWithISV", new object[]{
                modelTypeID,
                isv
            });
        }

        public List<DynamicObject> GetEnumObjectList()
        {
            return base.ExecuteService<List<DynamicObject>>("GetEnumObjectList", new object[]{
            });
        }

        public List<EnumObjectHIS> GetRecycleEnumObjectList()
        {
            return base.ExecuteService<List<EnumObjectHIS>>("GetRecycleEnumObjectList", new object[]{
            });
        }

        public bool AddEnumObjectToRecycle(string enumTypeId)
        {
            return this.ExecuteService<bool>("AddEnumObjectToRecycle", new object[]{
                enumTypeId
            });
        }

        public bool RecoverEnumObject(string enumTypeId)
        {
            return this.ExecuteService<bool>("RecoverEnumObject", new object[]{
                enumTypeId
            });
        }

        public string CheckEnumObjectNameExists(DynamicObject enumObj)
        {
            if (!EnabledInputKingdeeXML)
            {
                // The enum-name check goes to the V9 proxy when EnabledInputKingdeeXML is false.
                // In both branches the string result is returned unchanged.
                return GetNewProxy().CheckEnumObjectNameExists(enumObj);
            }
            return base.ExecuteService<string>("CheckEnumObjectNameExists", new object[]
            {
                enumObj
            });
        }

        public List<FormValidationType> GetFormValidationTypes()
        {
            return base.ExecuteService<List<FormValidationType>>("GetFormValidationTypes", new object[]{
            });
        }

        public DynamicObject[] GetFormBusinessServiceTypesV9()
        {
            return base.ExecuteService<DynamicObject[]>("GetFormBusinessServiceTypesV9", new object[]{
            });
        }

        public DynamicObject[] GetFormBusinessServiceTypes(List<int> typeList)
        {
            // The type list is sent as is, null included. The V9-named method above sends no
            // arguments at all.
            return base.ExecuteService<DynamicObject[]>("GetFormBusinessServiceTypes", new object[]{typeList
            });
        }

        public List<LookUpObject> GetLookupObjects(LookUpObjectFilter oFilter)
        {
            if (!EnabledInputKingdeeXML)
            {
                // Lookup objects come through the V9 proxy when EnabledInputKingdeeXML is false.
                // Otherwise the filter object is sent unchanged.
                return GetNewProxy().GetLookupObjects(oFilter);
            }
            return base.ExecuteService<List<LookUpObject>>("GetLookupObjects", new object[]{oFilter
            });
        }

        public void UpdateBarItemTmplate(BarDataManager barDataManager, DomainModel domainModel, int elementType)
        {
            if (!EnabledInputKingdeeXML)
            {
                // The bar data manager, domain model and element type go to the V9 proxy in the
                // same order the non-V9 call below uses.
                GetNewProxy().UpdateBarItemTmplate(barDataManager, domainModel, elementType);
                return;
            }
            base.ExecuteService<object>("UpdateBarItemTmplate", new object[]{
                barDataManager,
                domainModel,
                elementType
            });
        }

        public BarDataManager GetMenuTemplates(int elementType)
        {
            return base.ExecuteService<BarDataManager>("GetMenuTemplates", new object[]{
                elementType
            });
        }

        public List<ConsoleSubFunc> GetSubFuncList()
        {
            return base.ExecuteService<List<ConsoleSubFunc>>("GetSubFuncList", new object[]{
            });
        }

        public List<MenuPublishInfo> GetMenuPublishList(string subFuncId)
        {
            return base.ExecuteService<List<MenuPublishInfo>>("GetMenuPublishList", new object[]{
                subFuncId
            });
        }

        public List<ConsoleDetailFunc> GetConsoleDetailFunc(string strSubFuncID)
        {
            return base.ExecuteService<List<ConsoleDetailFunc>>("GetConsoleDetailFunc", new object[]{
                strSubFuncID
            });
        }

        public void PublishFormMenu(List<MenuPublishInfo> toPublishFormList)
        {
            if (!EnabledInputKingdeeXML)
            {
                // Publishing and unpublishing split the same way. With EnabledInputKingdeeXML
                // false the V9 proxy handles the list; otherwise the list is sent as is.
                GetNewProxy().PublishFormMenu(toPublishFormList);
                return;
            }
            base.ExecuteService<object>("PublishFormMenu", new object[]{toPublishFormList
            });
        }

        public void UnPublishFormMenu(List<MenuPublishInfo> toUnPublishFormList)
        {
            if (!EnabledInputKingdeeXML)
            {
                GetNewProxy().UnPublishFormMenu(toUnPublishFormList);
                return;
            }
            base.ExecuteService<object>("UnPublishFormMenu", new object[]{toUnPublishFormList
            });
        }

        public FilterMetaData GetFilterMetaData(string typeId)
        {
            return base.ExecuteService<FilterMetaData>("GetFilterMetaData", new object[]{
                typeId
            });
        }

        public bool CanEdit(string id, ISV currentIsv)
        {
            // The id and ISV are sent unchanged, and the bool reply is returned as received.
            return base.ExecuteService<bool>("CanEdit", new object[]{
                id,
                currentIsv
            });
        }

        public AbstractBusinessMetadata LoadByModelTypeId(string id, int modelTypeId)
        {
            return base.ExecuteService<AbstractBusinessMetadata>("LoadByModelTypeId", new object[]{
                id,
                modelTypeId
            });
        }

        public AbstractBusinessMetadata LoadByModelTypeIdV9(string id, int modelTypeId, bool runtime)
        {
            // This method differs from LoadByModelTypeId only by the extra runtime flag it sends.
            // Neither of the two branches on EnabledInputKingdeeXML.
            return base.ExecuteService<AbstractBusinessMetadata>("LoadByModelTypeIdV9", new object[]{
                id,
                modelTypeId,
                runtime
            });
        }

        public bool IsExistMetaObjectType(string id, int modelTypeId)
        {
            // This two-argument overload calls "IsExistMetaObjectType". The one-argument overload
            // further down calls a differently named operation.
            return base.ExecuteService<bool>("IsExistMetaObjectType", new object[]
            {
                id,
                modelTypeId
            });
        }

        public string GetConvertFlowID(string sourceFormID, string targetFormID)
        {
            return this.ExecuteService<string>("GetConvertFlowID", new object[]{
                sourceFormID,
                targetFormID
            });
        }

        public ConvertRuleElement GetConvertRule(string Id)
        {
            return this.ExecuteService<ConvertRuleElement>("GetConvertRule", new object[]{
                Id
            });
        }

        public List<ConvertRuleElement> GetConvertRules(string sourceFormID, string targetFormID)
        {
            return base.ExecuteService<List<ConvertRuleElement>>("GetConvertRules", new object[]
            {
                sourceFormID,
                targetFormID
            });
        }

        public List<ConvertBillElement> GetConvertBills(FormOperationEnum op, string formID)
        {
            return base.ExecuteService<List<ConvertBillElement>>("GetConvertBills", new object[]{
                op,
                formID
            });
        }

        public AbstractDeployMetaInfo LoadDeployMeta(int modelTypeId, string formId)
        {
            // Arguments are sent with the model type first and the form id second, which is the
            // reverse of the order LoadByModelTypeId uses.
            return base.ExecuteService<AbstractDeployMetaInfo>("LoadDeployMeta", new object[]{
                modelTypeId,
                formId
            });
        }

        public List<string> GetWebServerImageKeyList()
        {
            return base.ExecuteService<List<string>>("GetWebServerImageKeyList", new object[]{
            });
        }

        public bool IsExistSubClass(string id)
        {
            return base.ExecuteService<bool>("IsExistSubClass", new object[]{id});
        }

        public bool IsExistRef(string id)
        {
            return base.ExecuteService<bool>("IsExistRef", new object[]{id});
        }

        public List<string> GetRefMetaObject(string id)
        {
            return base.ExecuteService<List<string>>("GetRefMetaObject", new object[]{id});
        }

        public DynamicObjectCollection ListBaseDataDelException(string formId)
        {
            return base.ExecuteService<DynamicObjectCollection>("ListBaseDataDelException", new object[]{ formId });
        }

        public DynamicObjectCollection ListBaseDataReference(string formId)
        {
            return base.ExecuteService<DynamicObjectCollection>("ListBaseDataReference", new object[] { formId });
        }



        public bool IsPresetEnumType(string enumid)
        {
            return base.ExecuteService<bool>("IsPresetEnumType", new object[] { enumid });
        }

        public bool IsExistMetaObjectType(string id)
        {
            // This calls the operation named "IsIsExistMetaObjectType" with only the id, unlike
            // the two-argument overload above.
            return base.ExecuteService<bool>("IsIsExistMetaObjectType", new object[] { id });
        }
        public List<string> GetExtendObjectTypeId(string specificFormId)
        {
            return base.ExecuteService<List<string>>("GetExtendObjectTypeId", new object[] { specificFormId });
        }
        public List<FieldFuncControlInfo> GetFieldFuncControlInfos(string formId, string controlType)
        {
            return base.ExecuteService<List<FieldFuncControlInfo>>("GetFieldFuncControlInfos", new object[] { formId, controlType });
        }

        public string BuildFilterSQL(FilterObject filterObj, bool returnSQL, bool ignoreBlandValue = false)
        {
            if (!EnabledInputKingdeeXML)
            {
                // Filter SQL building goes through the V9 proxy when EnabledInputKingdeeXML is
                // false. ignoreBlandValue defaults to false and is forwarded in both branches.
                return GetNewProxy().BuildFilterSQL(filterObj, returnSQL, ignoreBlandValue);
            }
            return base.ExecuteService<string>("BuildFilterSQL", new object[] { filterObj, returnSQL, ignoreBlandValue });
        }

        public bool UpdateObjectTypeExtName(string id)
        {
            return this.ExecuteService<bool>("UpdateObjectTypeExtName", new object[] { id });
        }
        public void UpdateMainVersion(string id)
        {
            // The object reply is discarded and nothing is returned.
            this.ExecuteService<object>("UpdateMainVersion", new object[] { id });
        }
        public string GetMetadataLogDetail(MetadataLogParam param)
        {
            if (!EnabledInputKingdeeXML)
            {
                // This method and the three log readers after it share one pattern. With
                // EnabledInputKingdeeXML false, the V9 proxy handles the MetadataLogParam.
                // Otherwise the param is sent as is and the reply is returned typed as a string,
                // DataTable or dictionary.
                return GetNewProxy().GetMetadataLogDetail(param);
            }
                return base.ExecuteService<string>("GetMetadataLogDetail", new object[] { param });
        }

        public DataTable GetMetadataLogData(MetadataLogParam param)
        {
            if (!EnabledInputKingdeeXML)
            {
                return GetNewProxy().GetMetadataLogData(param);
            }
                return base.ExecuteService<DataTable>("GetMetadataLogData", new object[] { param });
        }
        public IDictionary<string, string> GetMetaDataLogBackUpParam(MetadataLogParam param)
        {
            if (!EnabledInputKingdeeXML)
            {
                return GetNewProxy().GetMetaDataLogBackUpParam(param);
            }
                return base.ExecuteService<IDictionary<string, string>>("GetMetaDataLogBackUpParam", new object[] { param });
        }
        public DataTable GetMetadataLogCompareData(MetadataLogParam param)
        {
            if (!EnabledInputKingdeeXML)
            {
                return GetNewProxy().GetMetadataLogCompareData(param);
            }
                return base.ExecuteService<DataTable>("GetMetadataLogCompareData", new object[] { param });
        }
        public void AddMetaDataLog(DynamicObject dynamicObject)
        {
            if (!EnabledInputKingdeeXML)
            {
                // Adding a log entry is delegated in the same way. CopyMetaDataLog and
                // GetMetaDataLogLang below do not branch and call their operations directly.
                GetNewProxy().AddMetaDataLog(dynamicObject);
                return;
            }
            base.ExecuteService<object>("AddMetaDataLog", new object[]{dynamicObject});
        }
        public void CopyMetaDataLog(string pk, long userId)
        {
            base.ExecuteService<object>("CopyMetaDataLog", new object[] { pk, userId });
        }
        public LocaleValue GetMetaDataLogLang(string pk)
        {
            return base.ExecuteService<LocaleValue>("GetMetaDataLogLang", new object[] { pk });
        }

        public ObjectType[] GetObjectTypeWithDataRule(List<string> subsystemIDs, List<int> modelTypes, bool isTempalte,
            List<string> dataRuleFormIdList)
        {
            if (!EnabledInputKingdeeXML)
            {
                // This V9 path serializes all three lists with the base JsonProxy rather than
                // KDJsonConverterHelper. The argument order (subsystems, model types, template
                // flag, data-rule form ids) is the same in both branches.
                var subSystemIDJson = JsonProxy.Serialize(subsystemIDs);
                var modelTypesJson = JsonProxy.Serialize(modelTypes);
                var dataRuleFormIdListJson=JsonProxy.Serialize(dataRuleFormIdList);
                var arrNew = ExecuteService<DynamicObject[]>("GetObjectTypeWithDataRuleV9",
                    new object[] { subSystemIDJson, modelTypesJson, isTempalte,dataRuleFormIdListJson });
                var objectsNew = arrNew.Select(p => (ObjectType)p);
                return objectsNew.ToArray();
            }
            var arr = ExecuteService<DynamicObject[]>("GetObjectTypeWithDataRule",
                new object[] { subsystemIDs, modelTypes, isTempalte,dataRuleFormIdList });
            var objects = arr.Select(p => (ObjectType)p);
            return objects.ToArray();
        }
     

  
        public void UpdateMetaCacheByEnumTypeId(string enumTypeId)
        {
            // The enum type id is sent to the service, and the reply is discarded.
            ExecuteService<object>("UpdateMetaCacheByEnumTypeId", new object[]{enumTypeId});
        }

        public string ExportEnumTypeSQL(string enumTypeId)
        {
            // The service's string reply for the enum type id is returned unchanged.
            return ExecuteService<string>("ExportEnumTypeSQL", new object[] { enumTypeId });
        }
        #endregion 服务端调用方法
    }
}
