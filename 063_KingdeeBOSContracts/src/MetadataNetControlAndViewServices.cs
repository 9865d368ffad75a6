/*
 * Declares the service contracts through which clients reach server-side form metadata, metadata
 * checks, multi-language word banks, task locks, network control, OCR-to-bill conversion and
 * online preview; only signatures are declared, with no implementations. Nearly every member takes
 * a Kingdee.BOS Context as its first argument and passes it with each call. IMetaDataService,
 * INetControl and IOcrToBillService carry the WCF ServiceContract attribute and RpcServiceError;
 * the other interfaces do not. Many members come in pairs whose types line up, so one call returns
 * something another call takes, such as a task id, a result object or a publish list.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Contract for loading, saving and versioning form metadata and its catalogs: enums, menus,
    /// lookups, conversion rules, object types and metadata logs. Members marked OperationContract
    /// are WCF operations that declare ServiceFault as their fault type. WCF does not expose
    /// members without that attribute as operations of this contract.
    /// </summary>
    [RpcServiceError]
    [global::System.ServiceModel.ServiceContractAttribute]
    public interface IMetaDataService
    {

        /// <summary>
        /// The version travels as a string here and in UpdateFormTypeVersion, which also takes an
        /// int modelTypeId, so a version is stored per form and model type.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        string GetFormMetaDataVerion(Context ctx, string formID);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void UpdateFormTypeVersion(Context ctx, string formId, int modelTypeId, string version);

        /// <summary>
        /// Unlike its neighbours, this takes no Context; the caller supplies areaCacheKey instead.
        /// modelTypeId is optional and becomes 0 at the call site when left out.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        string GetFormTypeVersionFromMCAppCache(string areaCacheKey, string formId, int modelTypeId = 0);

        /// <summary>
        /// GetLayoutViewVison and IsExistLayoutView key on a layout view id, the same kind of id
        /// that the four-argument Load overload takes as layoutViewId.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        string GetLayoutViewVison(Context ctx, string layoutViewID);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        bool IsExistLayoutView(Context ctx, string layoutViewID);

        /// <summary>
        /// Both overloads return the concrete FormMetadata, not the AbstractBusinessMetadata that
        /// Load returns; the second also takes an ISV.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::Kingdee.BOS.Core.Metadata.FormMetadata CreateFormTemplate(Context ctx, int modelTypeID);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::Kingdee.BOS.Core.Metadata.FormMetadata CreateFormTemplate(Context ctx, int modelTypeID, ISV isv);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.ElementMetadata.DomainModel> GetDomainModelList(Context ctx);

        /// <summary>
        /// The parameterless overload takes only the Context, while this one narrows the request
        /// with a list of int model ids.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.ElementMetadata.DomainModel> GetDomainModelList(Context ctx, global::System.Collections.Generic.List<int> modelIds);

        /// <summary>
        /// Delete, CanEdit and DeleteWarnObject all take an ISV named currentIsv next to the form
        /// id.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void Delete(Context ctx, string formID, ISV currentIsv);

        /// <summary>
        /// Same filter type and return type as GetLookupObjectsRuntime; the two differ only by
        /// name, so the caller chooses between them by which name it calls.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.LookUpObject> GetLookupObjects(Context context, Kingdee.BOS.Core.Metadata.LookUpObjectFilter oFilter);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.LookUpObject> GetLookupObjectsRuntime(Context context, Kingdee.BOS.Core.Metadata.LookUpObjectFilter oFilter);

        /// <summary>
        /// The BarDataManager returned here is the same type that UpdateBarItemTmplate takes,
        /// together with the same elementTypeID.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        Kingdee.BOS.Core.Metadata.BarElement.BarDataManager GetMenuTemplates(Context ctx, int elementTypeID);

        /// <summary>
        /// Enum objects come back as generic DynamicObject rows; CheckEnumObjectNameExists takes
        /// one such row.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject> GetEnumObjectList(Context ctx);

        /// <summary>
        /// Recycle-bin entries are EnumObjectHIS, a different type from the DynamicObject rows of
        /// GetEnumObjectList, so the two lists are not interchangeable.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.EnumObjectHIS> GetRecycleEnumObjectList(Context ctx);

        /// <summary>
        /// Takes the enum type id as a string and reports the outcome as bool, the same shape as
        /// RecoverEnumObject; global::System.String is the same type as string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        bool AddEnumObjectToRecycle(Context ctx, global::System.String enumTypeId);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        bool RecoverEnumObject(Context ctx, string enumTypeId);

        /// <summary>
        /// The result is a string, not a bool, so callers must read it as text rather than test it
        /// as a flag.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        string CheckEnumObjectNameExists(Context ctx, Kingdee.BOS.Orm.DataEntity.DynamicObject enumObj);

        /// <summary>
        /// Publish and unpublish take lists of MenuPublishInfo, the element type GetMenuPublishList
        /// returns for a sub-function id, so a fetched list can be passed back unchanged.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void PublishFormMenu(Context ctx, global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.SystemElement.MenuPublishInfo> publishFormList);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void UnPublishFormMenu(Context ctx, global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.SystemElement.MenuPublishInfo> unPublishFormList);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.SystemElement.MenuPublishInfo> GetMenuPublishList(Context ctx, string subFuncID);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.SystemElement.ConsoleDetailFunc> GetConsoleDetailFunc(Context ctx, string strSubFuncID);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        bool GetFormPublishStatus(Context ctx, string formID);

        /// <summary>
        /// visible is an Enum_ConsoleVisible value, not a bool; the bool return value is a separate
        /// result.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        bool SetPublishedDetailFuncVisible(Context ctx, string formID, Kingdee.BOS.Core.Enums.BOSEnums.Enum_ConsoleVisible visible);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.SystemElement.ConsoleSubFunc> GetSubFuncList(Context ctx);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        bool IsExistSubClass(Context ctx, string id);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        bool IsExistRef(Context ctx, string id);

        /// <summary>
        /// This member and the next three have no OperationContract, so WCF does not publish them
        /// as operations of this contract.
        /// </summary>
        global::System.Collections.Generic.List<string> GetRefMetaObject(Context ctx, string id);

        Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection ListBaseDataDelException(Context ctx, string formId);

        Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection ListBaseDataReference(Context ctx, string formId);

        bool IsPresetEnumType(Context ctx, string enumid);

        /// <summary>
        /// Two overloads; the second also takes an int modelTypeId.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        bool IsExistMetaObjectType(Context ctx, string id);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        bool IsExistMetaObjectType(Context ctx, string id, int modelTypeId);

        /// <summary>
        /// Two overloads; the second passes an OperateOption through. Both return void, whereas
        /// SaveForIDE has the same parameters and returns an IDEOperateResult.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void Save(Context ctx, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata metadata);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void Save(Context ctx, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata metadata, Kingdee.BOS.Orm.OperateOption option);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        Kingdee.BOS.Core.Designer.IDEOperateResult SaveForIDE(Context ctx, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata metadata);

        /// <summary>
        /// SaveForIDE overload that also takes an OperateOption, matching the second Save overload.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]

        Kingdee.BOS.Core.Designer.IDEOperateResult SaveForIDE(Context ctx, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata metadata, Kingdee.BOS.Orm.OperateOption option);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void SaveLookupclass(Context ctx, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata metadata, string LookupclassID);

        /// <summary>
        /// Because formIdSeqDic is a Dictionary, each form id can carry only one sequence number
        /// per call; rootFormId is passed alongside the map.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void SaveMetaDataSeq(Context ctx, Dictionary<string, int> formIdSeqDic, string rootFormId);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void UpdateFormMetadataTable(Context ctx, Kingdee.BOS.Core.Metadata.FormMetadata metadata);

        /// <summary>
        /// bRuntime defaults to true in both overloads. Overload resolution follows the argument
        /// types: Load(ctx, "A", "B") binds here with layoutViewId "B", while Load(ctx, "A", false)
        /// binds to the three-parameter form.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata Load(Context ctx, string id, bool bRuntime = true);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata Load(Context ctx, string id, string layoutViewId, bool bRuntime = true);

        /// <summary>
        /// Takes the metadata as an xml string together with its id; DeserializeFromString below
        /// also takes xml, plus a modelTypeID and a base metadata object.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata PreLoad(Context ctx, string id, string xml);

        /// <summary>
        /// Takes a string array of extend form ids in addition to the base id.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata Merge(Context ctx, string id, string[] extendFormIds);

        /// <summary>
        /// Like Load, but adds an explicit int modelTypeId; bRuntime still defaults to true.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata LoadByModelTypeId(Context ctx, string id, int modelTypeId, bool bRuntime = true);

        /// <summary>
        /// bLoadSubObject defaults to false, so callers that leave it out pass false.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata LoadBaseObjectMetaData(Context ctx, string baseObjectId, bool bLoadSubObject = false);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Collections.Generic.List<Kingdee.BOS.Core.Metadata.ElementMetadata.FormValidationType> GetFormValidationTypes(Context ctx);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void UpdateBarItemTmplate(Context ctx, global::Kingdee.BOS.Core.Metadata.BarElement.BarDataManager barDataManager, Kingdee.BOS.Core.Metadata.ElementMetadata.DomainModel domainModel, int elementTypeID);

        /// <summary>
        /// GetConvertFlowID and GetConvertRules key on the same source and target form pair; the
        /// first returns one id string, the second a list of ConvertRuleElement.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        string GetConvertFlowID(Context ctx, string sourceFormID, string targetFormID);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        List<Kingdee.BOS.Core.Metadata.ConvertElement.ConvertRuleElement> GetConvertRules(Context ctx, string sourceFormID, string targetFormID);

        /// <summary>
        /// Keys on a FormOperationEnum and a single form id rather than on a source and target
        /// pair.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        List<Kingdee.BOS.Core.Metadata.ConvertElement.ConvertBillElement> GetConvertBills(Context ctx, Kingdee.BOS.Core.DynamicForm.FormOperationEnum op, string formID);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        global::System.Boolean CanEdit(Context ctx, string id, ISV currentIsv);

        /// <summary>
        /// Takes no Context and no arguments at all.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        List<string> GetWebServerImageKeyList();

        /// <summary>
        /// GetLogObjectTypeId, GetFilterSchemaObjectTypeId and GetReallyFormId all map one form id
        /// string to another string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        string GetLogObjectTypeId(Context ctx, string formId);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        string GetFilterSchemaObjectTypeId(Context ctx, string formId);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        string GetReallyFormId(Context ctx, string formId);

        /// <summary>
        /// Takes one form id; UpdateAllObjectTypeCache has no id and takes only the Context.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void UpdateObjectTypeCache(Context ctx, string formId);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void UpdateAllObjectTypeCache(Context ctx);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        List<string> GetExtendObjectTypeId(Context ctx, string specificFormId);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        void ClearDomainModelCacheData(Context ctx);

        /// <summary>
        /// No OperationContract; returns a FormInfo type from the ProductModel namespace rather
        /// than a Core metadata type.
        /// </summary>
        Kingdee.BOS.ProductModel.KDElement.FormInfo GetFormInfoByFormId(Context ctx, string formId);

        /// <summary>
        /// Takes no separate Context; the whole request travels in integrateParam, and the result
        /// is a string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        string CopyAndSaveIntegratedBill(Kingdee.BOS.Core.Objects.CreateIntegratedParam integrateParam);

        /// <summary>
        /// No OperationContract; along with the xml it takes a model type id and a base metadata
        /// object.
        /// </summary>
        Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata DeserializeFromString(Context ctx,  int modelTypeID, string xml, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata baseMetadata);

        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        List<Kingdee.BOS.Core.FieldFuncControlInfo> GetFieldFuncControlInfos(Context ctx, string formId, string controlType);

        /// <summary>
        /// now is nullable, so null is a legal argument; returnSQL and ignoreBlandValue are both
        /// Boolean and positional, so swapping them at a call site still compiles.
        /// </summary>
        string BuildFilterSQL(Context ctx, Kingdee.BOS.Core.CommonFilter.FilterObject filterObj, DateTime? now, Boolean returnSQL, Boolean ignoreBlandValue);

        /// <summary>
        /// From here to the end of the interface no member has OperationContract. isTempalte is a
        /// bool that follows the subsystem and model type lists.
        /// </summary>
        Kingdee.BOS.Orm.DataEntity.DynamicObject[] GetObjectTypes(Context ctx, List<string> subsystemIDs, List<int> modelTypes, bool isTempalte);

        Kingdee.BOS.Orm.DataEntity.DynamicObject[] GetTempInheritObjectTypes(Context ctx);

        /// <summary>
        /// GetDisableInheritObjectTypes and GetDisableExtendObjectTypes return sets of strings,
        /// while the two ShowMessage methods below return string-to-string dictionaries.
        /// </summary>
        HashSet<string> GetDisableInheritObjectTypes(Context ctx);

        HashSet<string> GetDisableExtendObjectTypes(Context ctx);

        Dictionary<string, string> GetInheritShowMessageObjectTypes(Context ctx);

        Dictionary<string, string> GetExtendShowMessageObjectTypes(Context ctx);

        Kingdee.BOS.Orm.DataEntity.DynamicObject[] QueryObjectType(Context ctx, string queryVal);

        bool UpdateObjectTypeExtName(Context ctx, string id);

        void UpdateMainVersion(Context ctx, string id);

        /// <summary>
        /// objectId is a string and objectType an int; GetMetadataLogDetail keys on an int pkId
        /// instead.
        /// </summary>
        Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection GetMetadataLog(Context ctx, string objectId, int objectType);

        string GetMetadataLogDetail(Context ctx, int pkId, int objectType);

        void AddMetaDataLog(Context ctx, Kingdee.BOS.Orm.DataEntity.DynamicObject dynamicObject);

        /// <summary>
        /// Here and in GetMetaDataLogLang the key pk is a string, whereas GetMetadataLogDetail
        /// takes an int pkId; userId is a long.
        /// </summary>
        void CopyMetaDataLog(Context ctx, string pk, long userId);

        LocaleValue GetMetaDataLogLang(Context ctx, string pk);

        /// <summary>
        /// Takes the same four leading parameters as GetObjectTypes and adds a list of data rule
        /// form ids.
        /// </summary>
        Kingdee.BOS.Orm.DataEntity.DynamicObject[] GetObjectTypeWithDataRule(Context ctx, List<string> subsystemIDs, List<int> modelTypes, bool isTempalte, List<string> dataRuleFormIdList);

        void DeleteWarnObject(Context ctx, string formID, ISV currentIsv);

        /// <summary>
        /// Returns MetaChangeModel entries for one form id, shaped by a MetaChangeParameter.
        /// </summary>
        List<Kingdee.BOS.Core.Objects.Metadata.MetaChangeModel> GetMetaChangeList(Context ctx, string formId, Kingdee.BOS.Core.Objects.Metadata.MetaChangeParameter para);

        void UpdateMetaCacheByEnumTypeId(Context ctx, string enumTypeId);

        List<Kingdee.BOS.Core.Objects.Metadata.ObjectTypeNode> GetObjectTypeNodes(Context ctx, string formId);

        /// <summary>
        /// Returns the export as one string for a single enum type id.
        /// </summary>
        string ExportEnumTypeSQL(Context ctx, string enumTypeId);

        bool IsExistsViewPermissionItem(Context ctx, string fid);
    }

    /// <summary>
    /// Contract for task-style metadata checks, with no WCF attributes. BeginCheck takes the
    /// settings; StopCheck, GetTaskProgress, GetCheckResultDetail and AutoRepair each take a taskId
    /// string, so that id addresses one check across later calls.
    /// </summary>
    public interface IMetadataCheckService
    {
        Kingdee.BOS.Core.BosCheck.Dto.ResponseDto BeginCheck(Context ctx, Kingdee.BOS.Core.BosCheck.MetadataCheckSettings checkSettings);
        Kingdee.BOS.Core.BosCheck.Dto.ResponseDto StopCheck(Context ctx, string taskId);
        /// <summary>
        /// checkResultTypes is optional and defaults to null.
        /// </summary>
        Kingdee.BOS.Core.BosCheck.Dto.BosCheckResultResponseDto GetTaskProgress(Context ctx, string taskId, string[] checkResultTypes = null);
        Kingdee.BOS.Core.BosCheck.Dto.BosCheckResultDetailResponseDto GetCheckResultDetail(Context ctx, string taskId, string taskEntryId = "", string[] checkResultTypes = null);
        /// <summary>
        /// taskDetailIds is optional and defaults to null.
        /// </summary>
        Kingdee.BOS.Core.BosCheck.Dto.AutoRepairResponseDto AutoRepair(Context ctx, string taskId, string[] taskDetailIds = null);
    }

    /// <summary>
    /// Contract for multi-language translation tooling over common, domain and WISE word banks,
    /// with no WCF attributes.
    /// </summary>
    public interface IMultiLangToolService
    {
        /// <summary>
        /// Locale ids here and in GetLocaleValueItems are ints, while the word bank and temp table
        /// methods below take them as strings.
        /// </summary>
        Kingdee.BOS.Core.Metadata.FormMultiLangMetaData GetFormMultiLangMetaData(Context ctx, string formID, int sourceLocaleID, int destLocaleID);
        List<Kingdee.BOS.Core.Metadata.LocaleValueItem> GetLocaleValueItems(Context ctx, string formID, int sourceLocaleID, int destLocaleID);
        /// <summary>
        /// Only the domain bank commit also takes top and sub system ids; all commit, delete and
        /// update methods take DynamicObject lists and return bool.
        /// </summary>
        bool CommitToDomainWordBank(Context ctx, List<Kingdee.BOS.Orm.DataEntity.DynamicObject> words, string topSystemId, string subSystemId);
        bool CommitToCommonWordBank(Context ctx, List<Kingdee.BOS.Orm.DataEntity.DynamicObject> words);
        bool DeleteCommonWords(Context ctx, List<Kingdee.BOS.Orm.DataEntity.DynamicObject> words);
        bool DeleteDomainWords(Context ctx, List<Kingdee.BOS.Orm.DataEntity.DynamicObject> words);
        bool UpdateCommonWordBank(Context ctx, List<Kingdee.BOS.Orm.DataEntity.DynamicObject> words);
        bool UpdateDomainWordBank(Context ctx, List<Kingdee.BOS.Orm.DataEntity.DynamicObject> words);
        /// <summary>
        /// The version is a string, as in IMetaDataService.
        /// </summary>
        bool UpdateMedadataVersion(Context ctx, string objectId, string version);

        int GetTableID(Context ctx, string tableName);
        /// <summary>
        /// A field is resolved by its name together with its table name.
        /// </summary>
        int GetFieldID(Context ctx, string fieldName, string tableName);

        /// <summary>
        /// From here, source and destination locale ids are strings, and results come back as
        /// ADO.NET DataTables.
        /// </summary>
        System.Data.DataTable GetCommonBankWord(Context ctx, string SourceLocaleID, string DestLocaleID);
        System.Data.DataTable GetDomainBankWord(Context ctx, string SourceLocaleID, string DestLocaleID, string TopClassID);
        System.Data.DataTable GetWISEBankWord(Context ctx, string SourceLocaleID, string DestLocaleID);
        /// <summary>
        /// CreateTempTable, the two Insert methods and the two Get methods that take TmpTableName
        /// share that table name parameter.
        /// </summary>
        void CreateTempTable(Context ctx, string TmpTableName);
        void InsertCodeStringTempData(Context ctx, string TmpTableName, string SourceLocaleID, string DestLocaleID);
        void InsertInitDataTempData(Context ctx, string TmpTableName, string SourceLocaleID, string DestLocaleID);
        /// <summary>
        /// The three Tran methods return an int count and take a SubSysId; only the domain variant
        /// also takes a top class id.
        /// </summary>
        int TranCodeStringFromCommonWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId);
        int TranCodeStringFromDomainWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId, string topClsId);
        int TranInitDataFromCommonWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId);
        System.Data.DataTable GetCodeStringSubSystemData(Context ctx);
        System.Data.DataTable GetInitDataSubSystemData(Context ctx);
        System.Data.DataTable GetSearchData(Context ctx, string searchText, string SourceLocaleID, string DestLocaleID);
        System.Data.DataTable GetObject(Context ctx, string objectId);
        System.Data.DataTable GetDomainWordBankData(Context ctx, Kingdee.BOS.Core.CommonFilter.FilterParameter filterParam, string SourceLocaleID, string DestLocaleID);
        System.Data.DataTable GetCommonWordBankData(Context ctx, Kingdee.BOS.Core.CommonFilter.FilterParameter filterParam, string SourceLocaleID, string DestLocaleID);
        System.Data.DataTable GetCodeStringData(Context ctx, string TmpTableName, Kingdee.BOS.Core.CommonFilter.FilterParameter filterParam, string SelectedNodeID);
        System.Data.DataTable GetInitDataBankData(Context ctx, string TmpTableName, Kingdee.BOS.Core.CommonFilter.FilterParameter filterParam, string SelectedNodeID);
        /// <summary>
        /// dynamicObjWriter is optional and defaults to null; when supplied it receives a
        /// DynamicObject and a DataRow from table.
        /// </summary>
        int TranslateByWordBank(Context ctx, System.Data.DataTable table, string SourceLocaleID, string DestLocaleID, string SubSysId, string formId, Action<Kingdee.BOS.Orm.DataEntity.DynamicObject, System.Data.DataRow> dynamicObjWriter = null);
    }

    /// <summary>
    /// WCF contract for task execution and locks. Unlike IMetaDataService, its fault contract names
    /// the type with its full namespace, Kingdee.BOS.Rpc.ServiceFault.
    /// </summary>
    [global::System.ServiceModel.ServiceContractAttribute]
    [RpcServiceError]
    public interface INetControl
    {
        /// <summary>
        /// The Int64 parameters are ordinary long values; the long returned here has the same type
        /// as the taskID that CommitTask takes.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute()]
        [global::System.ServiceModel.FaultContractAttribute(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        long TaskExec(Kingdee.BOS.Context ctx, global::System.Int64 subsysId, global::System.String funcId, global::System.String station, global::System.Int64 lockType, global::System.Int64 year, global::System.Int64 period, global::System.String rowID, global::System.String bizType);

        /// <summary>
        /// Takes a LockInfo and returns a long, like TaskExec.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute()]
        [global::System.ServiceModel.FaultContractAttribute(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        long AcquireLock(Kingdee.BOS.Context ctx, LockInfo intenseLock);

        [global::System.ServiceModel.OperationContractAttribute()]
        [global::System.ServiceModel.FaultContractAttribute(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        global::System.Boolean CommitTask(Kingdee.BOS.Context ctx, global::System.Int64 taskID);

        /// <summary>
        /// Returns one long per entry, and BatchCommitTask takes a List&lt;long&gt;, so the
        /// returned list can be passed on as is. Params is the LockInfo list.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute()]
        [global::System.ServiceModel.FaultContractAttribute(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        List<long> BatchTaskExec(Kingdee.BOS.Context ctx, global::System.Int64 lockType, System.Collections.Generic.List<LockInfo> Params);

        [global::System.ServiceModel.OperationContractAttribute()]
        [global::System.ServiceModel.FaultContractAttribute(typeof(Kingdee.BOS.Rpc.ServiceFault))]
        bool BatchCommitTask(Kingdee.BOS.Context ctx, List<long> taskIDs);
    }

    /// <summary>
    /// Contract for network control records and their mutex records, with no WCF attributes.
    /// </summary>
    public interface INetworkCtrlService
    {
        /// <summary>
        /// Returns a NetworkCtrlResult, the type CommitNetCtrl takes, so a result from here can be
        /// handed to the commit.
        /// </summary>
        Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult BeginNetCtrl(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject networkCtrlObj, Kingdee.BOS.Core.NetworkCtrl.NetWorkRunTimeParam para);

        /// <summary>
        /// isSingleFail defaults to false; the batch returns a list of the same result type that
        /// BatchCommitNetCtrl takes.
        /// </summary>
        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult> BatchBeginNetCtrl(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject networkCtrlObj, List<Kingdee.BOS.Core.NetworkCtrl.NetWorkRunTimeParam> billParamList, bool isSingleFail = false);

        /// <summary>
        /// Both flags, isSingleFail and isIgnoreMutexRecord, default to false.
        /// </summary>
        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult> BatchCreateNetCtrlRecord(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject networkCtrlObj, List<Kingdee.BOS.Core.NetworkCtrl.NetWorkRunTimeParam> billParamList, bool isSingleFail = false, bool isIgnoreMutexRecord = false);

        bool CommitNetCtrl(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult neworkCtrlResult);

        bool BatchCommitNetCtrl(Context ctx, List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult> neworkCtrlResults);

        /// <summary>
        /// CommitNetCtrlByUser and CommitNetCtrByUserID take nothing besides the Context, so
        /// whatever they select has to come from it.
        /// </summary>
        void CommitNetCtrlByUser(Context ctx);

        void CommitNetCtrlByToken(Context ctx, string token);

        void CommitNetCtrByUserID(Context ctx);

        /// <summary>
        /// Both FID batch methods take a list of id strings and return nothing.
        /// </summary>
        void BatchForceCommitNetCtrlByFID(Context ctx, List<string> fids);

        void BatchCommitNetCtrlByFID(Context ctx, List<string> fids);

        bool CommitDesignerNetCtrl(Context ctx, string formId);

        /// <summary>
        /// AddNetCtrlObj and CreateNetCtrl have identical parameter and return types.
        /// </summary>
        Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject AddNetCtrlObj(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject obj);

        Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject AddMutexNetCtrlObj(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject obj);

        void UpdateNetCtrl(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject netCtrlObj);

        Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject CreateNetCtrl(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject netCtrlObj);

        void DelNetCtrl(Context ctx, List<string> ids);

        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject> GetNetCtrlList(Context ctx, string filter);

        /// <summary>
        /// Overload that adds a list of ISqlParam values to the filter string.
        /// </summary>
        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject> GetNetCtrlList(Context ctx, string filter, List<ISqlParam> sqlParams);

        /// <summary>
        /// Takes a sqlId and parameters in place of free filter text; GetSafeNetCtrlMutexList has
        /// the same shape for mutex records.
        /// </summary>
        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject> GetSafeNetCtrlList(Context ctx, string sqlId, List<ISqlParam> sqlParams);

        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject> GetNetCtrlList4IDE(Context ctx, string type);

        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject> GetNetCtrlListByIds(Context ctx, List<string> ids);

        Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject GetNetCtrl(Context ctx, string id);

        /// <summary>
        /// Checks one runtime parameter and returns one result; CheckNetCtrl takes a list and
        /// returns a list.
        /// </summary>
        Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult CheckUpdateNetCtrl(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject netCtrlObj, Kingdee.BOS.Core.NetworkCtrl.NetWorkRunTimeParam para);

        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult> CheckNetCtrl(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject netCtrlObj, List<Kingdee.BOS.Core.NetworkCtrl.NetWorkRunTimeParam> paras);

        /// <summary>
        /// The mutex members mirror the control-object members: update, delete by ids, create,
        /// batch create, filter list, safe list, list by ids and single get.
        /// </summary>
        void UpdateNetCtrlMutex(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject netCtrlMutexObj);

        void DelNetCtrlMutex(Context ctx, List<string> ids);

        Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject CreateNetCtrlMutex(Context ctx, Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject netCtrlMutexObj);

        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject> BatchCreateNetCtrlMutex(Context ctx, List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject> netCtrlMutexObjList);

        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject> GetNetCtrlMutexList(Context ctx, string filter);

        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject> GetSafeNetCtrlMutexList(Context ctx, string sqlId, List<ISqlParam> sqlParams);

        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject> GetNetCtrlMutexListByIds(Context ctx, List<string> ids);

        Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlMutexObject GetNetCtrlMutex(Context ctx, string id);
    }

    /// <summary>
    /// Marked with ServiceContract and RpcServiceError, but its members carry no OperationContract.
    /// </summary>
    [global::System.ServiceModel.ServiceContractAttribute]
    [RpcServiceError]
    public interface IOcrToBillService
    {
        /// <summary>
        /// opResult is optional and defaults to null; the method returns an IOperationResult.
        /// </summary>
        IOperationResult AddedTaxOcrToBill(Context ctx, long templateId, List<string> lstOcrResultId, IOperationResult opResult = null);

        /// <summary>
        /// Each OCR result is a pair of a string and a long.
        /// </summary>
        IOperationResult OcrResultToBill(Context ctx, List<Tuple<string,long>> lstOcrResult, IOperationResult opResult = null);
    }

    /// <summary>
    /// Its members carry OperationContract and FaultContract, but the interface itself has no
    /// ServiceContract attribute.
    /// </summary>
    public interface IOnLineViewService
    {
        /// <summary>
        /// Returns an OnLineView object for one file id string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        Kingdee.BOS.Core.Objects.OnLineView.OnLineView GetSwfInfo(Context ctx, string fileid);
        [global::System.ServiceModel.OperationContractAttribute(), global::System.ServiceModel.FaultContractAttribute(typeof(ServiceFault))]
        bool FormAllowOnlinePreview(Context ctx, string formId);
    }
}
