// Kingdee.BOS.App.Core (part 098; own logic, written from its callers: 073 MetaDataServiceHelper, 098's QueryService,
// 052/058/128's services): the metadata service (063's ServiceFactory maps IMetaDataService to this class). A form's
// metadata is stored as its dcxml text in T_META_OBJECTTYPE.FKERNELXML under the form id (FID), as 062 reads it and as
// 031's AbstractMetadtaServicePlugIn names the table; Load reads it back through DcxmlSerializer. The element types'
// domain model (the server's element-type records) stands in no part, so an element whose type code it does not know
// is bound by its element name, which the serializer writes as the element's class name in Kingdee.BOS.Core.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;

namespace Kingdee.BOS.App.Core
{
    /// <summary>
    /// Only the two Load overloads and the lookup binding behind them do any work; every other
    /// member throws a NotSupportedException from NotInBuild. Load keeps nothing between calls.
    /// Each call queries the database and deserializes a new object graph, so changes a caller
    /// makes to the result, such as LayoutViewId, reach only that caller's copy. The one shared
    /// state is the per-thread set of forms currently being bound, which stops lookup recursion.
    /// </summary>
    public class MetaDataService : IMetaDataService
    {
        /// <summary>
        /// The stored metadata of the form (runtime or design form); null when no form has this id. A runtime form comes with
        /// its data types built (each entity's DynamicObjectType, each field's DynamicProperty), as readers take them at once.
        /// </summary>
        public AbstractBusinessMetadata Load(Context ctx, string id, bool bRuntime = true)
        {
            // FID is bound as a string parameter rather than joined into the SQL text. A missing
            // row and a row with empty text both give a null or empty string here.
            string xml = DBUtils.ExecuteScalar<string>(ctx, "SELECT FKERNELXML FROM T_META_OBJECTTYPE WHERE FID = @FID", null, new SqlParam("@FID", KDDbType.String, id));
            if (string.IsNullOrEmpty(xml))
            {
                // Null covers both an unknown id and a form stored with no text, so callers cannot
                // tell the two apart.
                return null;
            }
            // A new binder is made for each load and carries the runtime flag into
            // deserialization. The cast throws InvalidCastException if the root element does not
            // deserialize to an AbstractBusinessMetadata.
            AbstractBusinessMetadata metadata = (AbstractBusinessMetadata)new DcxmlSerializer(new StoredMetadataBinder { IsRuntime = bRuntime }).DeserializeFromString(xml, null);
            FormMetadata form = metadata as FormMetadata;
            // Only a runtime load of a form that has business info gets lookups bound and types
            // built. Design loads and metadata that is not a FormMetadata are returned exactly as
            // deserialized.
            if (bRuntime && form != null && form.BusinessInfo != null)
            {
                // Lookups are bound before the form's data type is built. This way each base-data
                // field already carries its lookup object and reference type when
                // GetDynamicObjectType runs on the next line.
                this.BindLookUpObjects(ctx, form.BusinessInfo);
                // The return value is discarded; the call is made so the entity and field types
                // exist before the metadata is handed back.
                form.BusinessInfo.GetDynamicObjectType();
            }
            return metadata;
        }

        /// <summary>As Load(ctx, id, bRuntime): the stored metadata of the form, with the layout view id it is asked for, where one is given.</summary>
        public AbstractBusinessMetadata Load(Context ctx, string id, string layoutViewId, bool bRuntime = true)
        {
            // Every argument except the layout view goes to the other overload, so an unknown id
            // still returns null here.
            AbstractBusinessMetadata metadata = this.Load(ctx, id, bRuntime);
            if (metadata != null && !string.IsNullOrEmpty(layoutViewId))
            {
                // The layout view is set only when a non-empty one is given; otherwise the value
                // read from the stored text stays. Because each Load yields a new object, this
                // setting never leaks to other callers.
                metadata.LayoutViewId = layoutViewId;
            }
            return metadata;
        }

        /// <summary>
        /// ThreadStatic gives each thread its own set, and a field initializer would run only for
        /// the first thread, so the set is created lazily in BindLookUpObjects. Loads on different
        /// threads never see each other's in-progress forms.
        /// </summary>
        [ThreadStatic]
        private static HashSet<string> loadingLookUps;

        /// <summary>
        /// A base-data field names its form (LookUpObjectID) in the stored text: at a runtime load it gets that form as its
        /// lookup object (head table, primary key, master id field) and the form's data type as its reference type, as the
        /// SQL builder and the ORM read them. A form already being bound higher up (a form that looks itself up) is left.
        /// </summary>
        private void BindLookUpObjects(Context ctx, BusinessInfo info)
        {
            // The first binding on a thread creates the set with case-insensitive comparison, so
            // "abc" and "ABC" count as the same form.
            if (loadingLookUps == null)
            {
                loadingLookUps = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }
            // The set holds only the forms on the current chain of nested loads. Take form A with
            // a field looking up B, and B with a field looking up A. Binding A adds A; loading B
            // then adds B, skips its field pointing to A, and removes B. Finally A is removed. A
            // null form id is stored as the empty string.
            loadingLookUps.Add(info.GetForm().Id ?? string.Empty);
            // The finally block removes the id even when a nested load throws. Without it, a stale
            // id would stay on the thread and a later load on that reused thread would wrongly
            // skip that form's lookups.
            try
            {
                foreach (BaseDataField field in info.GetFieldList().OfType<BaseDataField>())
                {
                    // A field is skipped if it is already bound, names no form, or names a form on
                    // the current chain, which covers a form that looks itself up. Such a field
                    // keeps a null LookUpObject.
                    if (field.LookUpObject != null || string.IsNullOrWhiteSpace(field.LookUpObjectID) || loadingLookUps.Contains(field.LookUpObjectID))
                    {
                        continue;
                    }
                    // The referenced form is loaded as a runtime form (the default), so its own
                    // lookups are bound first, recursively. Because ids are removed when their
                    // binding ends, a form reached by two different paths is loaded once for each
                    // path.
                    FormMetadata refForm = this.Load(ctx, field.LookUpObjectID) as FormMetadata;
                    // A missing referenced form, or one that is not a FormMetadata, leaves the
                    // field unbound rather than failing the whole load.
                    if (refForm == null)
                    {
                        continue;
                    }
                    // The head form gives the form id, primary key and master id field names. The
                    // table name comes from the first entity, at index 0.
                    Form refHead = refForm.BusinessInfo.GetForm();
                    field.LookUpObject = new LookUpObject
                    {
                        FormId = refHead.Id,
                        TableName = refForm.BusinessInfo.GetEntity(0).TableName,
                        PkFieldName = refHead.PkFieldName,
                        MasterIdFieldName = refHead.MasterPKFieldName
                    };
                    // The referenced form's type was already built by its own runtime Load, so
                    // this call hands back that form's data type for the field.
                    field.RefFormDynamicObjectType = refForm.BusinessInfo.GetDynamicObjectType();
                }
            }
            finally
            {
                loadingLookUps.Remove(info.GetForm().Id ?? string.Empty);
            }
        }

        /// <summary>Binds by type code through the domain model, else by element name among Kingdee.BOS.Core's classes.</summary>
        private sealed class StoredMetadataBinder : DomainModleDcxmlBinder
        {
            /// <summary>
            /// Built once, the first time the binder type is used. It holds public, concrete,
            /// non-generic-definition classes from BusinessInfo's assembly. A simple name that
            /// appears more than once, across namespaces, is dropped entirely, so such an element
            /// name is never bound by name. Keys use the default, case-sensitive string comparison.
            /// </summary>
            private static readonly Dictionary<string, Type> coreTypes = typeof(BusinessInfo).Assembly.GetTypes()
                .Where(t => t.IsPublic && t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition)
                .GroupBy(t => t.Name).Where(g => g.Count() == 1).ToDictionary(g => g.Key, g => g.First());

            /// <summary>
            /// Each binder hands the base binder a newly constructed DomainModel of its own.
            /// </summary>
            public StoredMetadataBinder() : base(new DomainModel())
            {
            }

            /// <summary>
            /// The base binder is tried first, so a type code it resolves always wins over a class
            /// with a matching element name.
            /// </summary>
            public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
            {
                Type type;
                if (base.TryBindToType(elementName, attributes, out result))
                {
                    return true;
                }
                // The null check is needed because Dictionary.TryGetValue throws on a null key.
                if (elementName != null && coreTypes.TryGetValue(elementName, out type))
                {
                    result = OrmUtils.GetDataEntityType(type);
                    return true;
                }
                // When neither route binds, false is returned and result holds whatever the base
                // call left in it.
                return false;
            }
        }

        // The members below have no caller on the paths that run here; they say so when called.
        public string GetFormMetaDataVerion(Context ctx, string formID) { throw NotInBuild("GetFormMetaDataVerion"); }
        /// <summary>
        /// Version and layout-view lookups throw, so no version text or existence answer is ever
        /// returned.
        /// </summary>
        public void UpdateFormTypeVersion(Context ctx, string formId, int modelTypeId, string version) { throw NotInBuild("UpdateFormTypeVersion"); }
        public string GetFormTypeVersionFromMCAppCache(string areaCacheKey, string formId, int modelTypeId = 0) { throw NotInBuild("GetFormTypeVersionFromMCAppCache"); }
        public string GetLayoutViewVison(Context ctx, string layoutViewID) { throw NotInBuild("GetLayoutViewVison"); }
        public bool IsExistLayoutView(Context ctx, string layoutViewID) { throw NotInBuild("IsExistLayoutView"); }
        /// <summary>
        /// Template creation, domain model listing and Delete throw without touching the database.
        /// </summary>
        public Kingdee.BOS.Core.Metadata.FormMetadata CreateFormTemplate(Context ctx, int modelTypeID) { throw NotInBuild("CreateFormTemplate"); }
        public Kingdee.BOS.Core.Metadata.FormMetadata CreateFormTemplate(Context ctx, int modelTypeID, ISV isv) { throw NotInBuild("CreateFormTemplate"); }
        public List<DomainModel> GetDomainModelList(Context ctx) { throw NotInBuild("GetDomainModelList"); }
        public List<DomainModel> GetDomainModelList(Context ctx, List<int> modelIds) { throw NotInBuild("GetDomainModelList"); }
        public void Delete(Context ctx, string formID, ISV currentIsv) { throw NotInBuild("Delete"); }
        public List<Kingdee.BOS.Core.Metadata.LookUpObject> GetLookupObjects(Context context, Kingdee.BOS.Core.Metadata.LookUpObjectFilter oFilter) { throw NotInBuild("GetLookupObjects"); }
        public List<Kingdee.BOS.Core.Metadata.LookUpObject> GetLookupObjectsRuntime(Context context, Kingdee.BOS.Core.Metadata.LookUpObjectFilter oFilter) { throw NotInBuild("GetLookupObjectsRuntime"); }
        public Kingdee.BOS.Core.Metadata.BarElement.BarDataManager GetMenuTemplates(Context ctx, int elementTypeID) { throw NotInBuild("GetMenuTemplates"); }
        /// <summary>
        /// The enum object and recycle-bin members throw rather than return empty lists or false.
        /// </summary>
        public List<Kingdee.BOS.Orm.DataEntity.DynamicObject> GetEnumObjectList(Context ctx) { throw NotInBuild("GetEnumObjectList"); }
        public List<Kingdee.BOS.Core.Metadata.EnumObjectHIS> GetRecycleEnumObjectList(Context ctx) { throw NotInBuild("GetRecycleEnumObjectList"); }
        public bool AddEnumObjectToRecycle(Context ctx, System.String enumTypeId) { throw NotInBuild("AddEnumObjectToRecycle"); }
        public bool RecoverEnumObject(Context ctx, string enumTypeId) { throw NotInBuild("RecoverEnumObject"); }
        public string CheckEnumObjectNameExists(Context ctx, Kingdee.BOS.Orm.DataEntity.DynamicObject enumObj) { throw NotInBuild("CheckEnumObjectNameExists"); }
        /// <summary>
        /// Menu publishing members throw, so nothing is published or unpublished.
        /// </summary>
        public void PublishFormMenu(Context ctx, List<Kingdee.BOS.Core.Metadata.SystemElement.MenuPublishInfo> publishFormList) { throw NotInBuild("PublishFormMenu"); }
        public void UnPublishFormMenu(Context ctx, List<Kingdee.BOS.Core.Metadata.SystemElement.MenuPublishInfo> unPublishFormList) { throw NotInBuild("UnPublishFormMenu"); }
        public List<Kingdee.BOS.Core.Metadata.SystemElement.MenuPublishInfo> GetMenuPublishList(Context ctx, string subFuncID) { throw NotInBuild("GetMenuPublishList"); }
        public List<Kingdee.BOS.Core.Metadata.SystemElement.ConsoleDetailFunc> GetConsoleDetailFunc(Context ctx, string strSubFuncID) { throw NotInBuild("GetConsoleDetailFunc"); }
        public bool GetFormPublishStatus(Context ctx, string formID) { throw NotInBuild("GetFormPublishStatus"); }
        public bool SetPublishedDetailFuncVisible(Context ctx, string formID, Kingdee.BOS.Core.Enums.BOSEnums.Enum_ConsoleVisible visible) { throw NotInBuild("SetPublishedDetailFuncVisible"); }
        public List<Kingdee.BOS.Core.Metadata.SystemElement.ConsoleSubFunc> GetSubFuncList(Context ctx) { throw NotInBuild("GetSubFuncList"); }
        public bool IsExistSubClass(Context ctx, string id) { throw NotInBuild("IsExistSubClass"); }
        public bool IsExistRef(Context ctx, string id) { throw NotInBuild("IsExistRef"); }
        public List<string> GetRefMetaObject(Context ctx, string id) { throw NotInBuild("GetRefMetaObject"); }
        public Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection ListBaseDataDelException(Context ctx, string formId) { throw NotInBuild("ListBaseDataDelException"); }
        public Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection ListBaseDataReference(Context ctx, string formId) { throw NotInBuild("ListBaseDataReference"); }
        public bool IsPresetEnumType(Context ctx, string enumid) { throw NotInBuild("IsPresetEnumType"); }
        public bool IsExistMetaObjectType(Context ctx, string id) { throw NotInBuild("IsExistMetaObjectType"); }
        public bool IsExistMetaObjectType(Context ctx, string id, int modelTypeId) { throw NotInBuild("IsExistMetaObjectType"); }
        /// <summary>
        /// Save, SaveForIDE and the other write members throw, so this class only ever reads
        /// T_META_OBJECTTYPE through Load.
        /// </summary>
        public void Save(Context ctx, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata metadata) { throw NotInBuild("Save"); }
        public void Save(Context ctx, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata metadata, Kingdee.BOS.Orm.OperateOption option) { throw NotInBuild("Save"); }
        public Kingdee.BOS.Core.Designer.IDEOperateResult SaveForIDE(Context ctx, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata metadata) { throw NotInBuild("SaveForIDE"); }
        public Kingdee.BOS.Core.Designer.IDEOperateResult SaveForIDE(Context ctx, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata metadata, Kingdee.BOS.Orm.OperateOption option) { throw NotInBuild("SaveForIDE"); }
        public void SaveLookupclass(Context ctx, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata metadata, string LookupclassID) { throw NotInBuild("SaveLookupclass"); }
        public void SaveMetaDataSeq(Context ctx, Dictionary<string, int> formIdSeqDic, string rootFormId) { throw NotInBuild("SaveMetaDataSeq"); }
        public void UpdateFormMetadataTable(Context ctx, Kingdee.BOS.Core.Metadata.FormMetadata metadata) { throw NotInBuild("UpdateFormMetadataTable"); }
        /// <summary>
        /// PreLoad, Merge and the other load variants throw. Only the two Load overloads above
        /// deserialize stored text.
        /// </summary>
        public Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata PreLoad(Context ctx, string id, string xml) { throw NotInBuild("PreLoad"); }
        public Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata Merge(Context ctx, string id, string[] extendFormIds) { throw NotInBuild("Merge"); }
        public Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata LoadByModelTypeId(Context ctx, string id, int modelTypeId, bool bRuntime = true) { throw NotInBuild("LoadByModelTypeId"); }
        public Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata LoadBaseObjectMetaData(Context ctx, string baseObjectId, bool bLoadSubObject = false) { throw NotInBuild("LoadBaseObjectMetaData"); }
        public List<Kingdee.BOS.Core.Metadata.ElementMetadata.FormValidationType> GetFormValidationTypes(Context ctx) { throw NotInBuild("GetFormValidationTypes"); }
        public void UpdateBarItemTmplate(Context ctx, Kingdee.BOS.Core.Metadata.BarElement.BarDataManager barDataManager, DomainModel domainModel, int elementTypeID) { throw NotInBuild("UpdateBarItemTmplate"); }
        /// <summary>
        /// Convert-flow and convert-rule lookups throw.
        /// </summary>
        public string GetConvertFlowID(Context ctx, string sourceFormID, string targetFormID) { throw NotInBuild("GetConvertFlowID"); }
        public List<Kingdee.BOS.Core.Metadata.ConvertElement.ConvertRuleElement> GetConvertRules(Context ctx, string sourceFormID, string targetFormID) { throw NotInBuild("GetConvertRules"); }
        public List<Kingdee.BOS.Core.Metadata.ConvertElement.ConvertBillElement> GetConvertBills(Context ctx, Kingdee.BOS.Core.DynamicForm.FormOperationEnum op, string formID) { throw NotInBuild("GetConvertBills"); }
        public System.Boolean CanEdit(Context ctx, string id, ISV currentIsv) { throw NotInBuild("CanEdit"); }
        public List<string> GetWebServerImageKeyList() { throw NotInBuild("GetWebServerImageKeyList"); }
        public string GetLogObjectTypeId(Context ctx, string formId) { throw NotInBuild("GetLogObjectTypeId"); }
        public string GetFilterSchemaObjectTypeId(Context ctx, string formId) { throw NotInBuild("GetFilterSchemaObjectTypeId"); }
        public string GetReallyFormId(Context ctx, string formId) { throw NotInBuild("GetReallyFormId"); }
        /// <summary>
        /// Cache update members throw. Load reads the database every time, so there is no metadata
        /// cache here to refresh.
        /// </summary>
        public void UpdateObjectTypeCache(Context ctx, string formId) { throw NotInBuild("UpdateObjectTypeCache"); }
        public void UpdateAllObjectTypeCache(Context ctx) { throw NotInBuild("UpdateAllObjectTypeCache"); }
        public List<string> GetExtendObjectTypeId(Context ctx, string specificFormId) { throw NotInBuild("GetExtendObjectTypeId"); }
        public void ClearDomainModelCacheData(Context ctx) { throw NotInBuild("ClearDomainModelCacheData"); }
        public Kingdee.BOS.ProductModel.KDElement.FormInfo GetFormInfoByFormId(Context ctx, string formId) { throw NotInBuild("GetFormInfoByFormId"); }
        public string CopyAndSaveIntegratedBill(Kingdee.BOS.Core.Objects.CreateIntegratedParam integrateParam) { throw NotInBuild("CopyAndSaveIntegratedBill"); }
        public Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata DeserializeFromString(Context ctx,  int modelTypeID, string xml, Kingdee.BOS.Core.Metadata.AbstractBusinessMetadata baseMetadata) { throw NotInBuild("DeserializeFromString"); }
        public List<Kingdee.BOS.Core.FieldFuncControlInfo> GetFieldFuncControlInfos(Context ctx, string formId, string controlType) { throw NotInBuild("GetFieldFuncControlInfos"); }
        /// <summary>
        /// BuildFilterSQL throws instead of returning SQL text.
        /// </summary>
        public string BuildFilterSQL(Context ctx, Kingdee.BOS.Core.CommonFilter.FilterObject filterObj, DateTime? now, Boolean returnSQL, Boolean ignoreBlandValue) { throw NotInBuild("BuildFilterSQL"); }
        /// <summary>
        /// The object type query and inherit/extend listing members throw rather than return empty
        /// arrays, sets or dictionaries.
        /// </summary>
        public Kingdee.BOS.Orm.DataEntity.DynamicObject[] GetObjectTypes(Context ctx, List<string> subsystemIDs, List<int> modelTypes, bool isTempalte) { throw NotInBuild("GetObjectTypes"); }
        public Kingdee.BOS.Orm.DataEntity.DynamicObject[] GetTempInheritObjectTypes(Context ctx) { throw NotInBuild("GetTempInheritObjectTypes"); }
        public HashSet<string> GetDisableInheritObjectTypes(Context ctx) { throw NotInBuild("GetDisableInheritObjectTypes"); }
        public HashSet<string> GetDisableExtendObjectTypes(Context ctx) { throw NotInBuild("GetDisableExtendObjectTypes"); }
        public Dictionary<string, string> GetInheritShowMessageObjectTypes(Context ctx) { throw NotInBuild("GetInheritShowMessageObjectTypes"); }
        public Dictionary<string, string> GetExtendShowMessageObjectTypes(Context ctx) { throw NotInBuild("GetExtendShowMessageObjectTypes"); }
        public Kingdee.BOS.Orm.DataEntity.DynamicObject[] QueryObjectType(Context ctx, string queryVal) { throw NotInBuild("QueryObjectType"); }
        public bool UpdateObjectTypeExtName(Context ctx, string id) { throw NotInBuild("UpdateObjectTypeExtName"); }
        public void UpdateMainVersion(Context ctx, string id) { throw NotInBuild("UpdateMainVersion"); }
        /// <summary>
        /// The metadata log members throw, so no log row is read, added or copied.
        /// </summary>
        public Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection GetMetadataLog(Context ctx, string objectId, int objectType) { throw NotInBuild("GetMetadataLog"); }
        public string GetMetadataLogDetail(Context ctx, int pkId, int objectType) { throw NotInBuild("GetMetadataLogDetail"); }
        public void AddMetaDataLog(Context ctx, Kingdee.BOS.Orm.DataEntity.DynamicObject dynamicObject) { throw NotInBuild("AddMetaDataLog"); }
        public void CopyMetaDataLog(Context ctx, string pk, long userId) { throw NotInBuild("CopyMetaDataLog"); }
        public LocaleValue GetMetaDataLogLang(Context ctx, string pk) { throw NotInBuild("GetMetaDataLogLang"); }
        public Kingdee.BOS.Orm.DataEntity.DynamicObject[] GetObjectTypeWithDataRule(Context ctx, List<string> subsystemIDs, List<int> modelTypes, bool isTempalte, List<string> dataRuleFormIdList) { throw NotInBuild("GetObjectTypeWithDataRule"); }
        public void DeleteWarnObject(Context ctx, string formID, ISV currentIsv) { throw NotInBuild("DeleteWarnObject"); }
        /// <summary>
        /// The remaining members, down to IsExistsViewPermissionItem, throw as well.
        /// </summary>
        public List<Kingdee.BOS.Core.Objects.Metadata.MetaChangeModel> GetMetaChangeList(Context ctx, string formId, Kingdee.BOS.Core.Objects.Metadata.MetaChangeParameter para) { throw NotInBuild("GetMetaChangeList"); }
        public void UpdateMetaCacheByEnumTypeId(Context ctx, string enumTypeId) { throw NotInBuild("UpdateMetaCacheByEnumTypeId"); }
        public List<Kingdee.BOS.Core.Objects.Metadata.ObjectTypeNode> GetObjectTypeNodes(Context ctx, string formId) { throw NotInBuild("GetObjectTypeNodes"); }
        public string ExportEnumTypeSQL(Context ctx, string enumTypeId) { throw NotInBuild("ExportEnumTypeSQL"); }
        public bool IsExistsViewPermissionItem(Context ctx, string fid) { throw NotInBuild("IsExistsViewPermissionItem"); }

        /// <summary>
        /// Returned rather than thrown, so each member can end in throw NotInBuild(...) whatever
        /// its return type. The message joins "MetaDataService." and the member name, for example
        /// "MetaDataService.Save".
        /// </summary>
        private static NotSupportedException NotInBuild(string member)
        {
            return new NotSupportedException("MetaDataService." + member + " is not in this build.");
        }
    }
}
