/*
 * Clears cached business data by region and area, hands out plain bill numbers from a per-form
 * database sequence, and throws for every other member of the business data service contract. The
 * class holds no fields, so each cache call fetches the cache manager for its region and area
 * afresh. Both GetListBillNO overloads end in the one that reads the sequence, so the number
 * format is decided in one place. Every other member throws the NotSupportedException that
 * NotInBuild builds, naming itself, so a call fails at once instead of returning an empty or
 * default result.
 */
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
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.App.Core
{
    /// <summary>
    /// 业务数据服务 (063's ServiceFactory maps IBusinessDataService to this class): clearing the business data caches (the
    /// cache manager of a region and area), plain bill numbers, and clearing a type's cached rows (no such cache is kept
    /// here: reads by key go to the database each time); the bill-type, code-rule, group and filter members belong to the
    /// platform's designer and rule engine and are not in this build.
    /// </summary>
    public class BusinessDataService : IBusinessDataService
    {
        /// <summary>Removes the keys from the cache of the region and area.</summary>
        public void ClearCache(string region, string area, List<string> keys)
        {
            // A null or empty key list returns here, before any cache manager is fetched, so
            // Remove is never handed null or an empty list.
            if (keys == null || keys.Count == 0)
            {
                return;
            }
            // All keys go to one Remove call rather than one call per key.
            KCacheManagerFactory.Instance.GetCacheManager(region, area).Remove(keys);
        }

        /// <summary>Empties the whole cache of the region and area.</summary>
        public void ClearRegion(string region, string area)
        {
            // Unlike the key overload there is no guard here, so whatever region and area are
            // passed go straight to the factory and the whole region is emptied.
            KCacheManagerFactory.Instance.GetCacheManager(region, area).ClearRegion();
        }

        /// <summary>Nothing to drop: the view and data services keep no rows in a cache (each read goes to the database).</summary>
        public void ClearCache(Context ctx, DynamicObjectType dt, IEnumerable<object> oids)
        {
        }

        /// <summary>
        /// count new bill numbers of the form: the form id and a number of at least six digits from the form's own database
        /// sequence (value without evidence: the code rules that shape real numbers are not in this build, so the rule
        /// and bill type are not read). A number is never handed out twice.
        /// </summary>
        public List<string> GetListBillNO(Context ctx, BusinessInfo info, string formId, int count, string billCodeRuleId = "", string billTypeId = "")
        {
            // The form id is formId unless formId is null, empty or white space and info is given;
            // then the form of info supplies it. For example, formId "" with a form whose Id is
            // "ABC" gives "ABC". A blank formId with null info is used as it stands, since there
            // is nothing else to take the id from.
            string id = string.IsNullOrWhiteSpace(formId) && info != null ? info.GetForm().Id : formId;
            // Numbers are added in the order the sequence yields them, so the list has one entry
            // per value returned.
            List<string> numbers = new List<string>();
            // Each form has its own sequence, keyed "BILLNO_" plus the id ("BILLNO_ABC" for
            // "ABC"), so forms with different ids never draw from the same counter. All count
            // values are asked for in one call rather than one call per number.
            foreach (long n in new SequenceReader(ctx).GetSequence<long>("BILLNO_" + id, count))
            {
                // The "000000" format pads to at least six digits and never truncates: 42 gives
                // "ABC000042", while 1234567 gives "ABC1234567". Numbers past 999999 are therefore
                // one digit longer than earlier ones.
                numbers.Add(id + n.ToString("000000"));
            }
            return numbers;
        }

        /// <summary>
        /// This overload passes null info, so the id can only come from formId. The bill type
        /// object becomes its ToString text, or "" when it is null, to fit the string parameter.
        /// The rule id is passed through unchanged.
        /// </summary>
        public List<string> GetListBillNO(Context ctx, string formId, int listCount, string sRuleID = "", object oBillTypeValue = null)
        {
            return this.GetListBillNO(ctx, null, formId, listCount, sRuleID, oBillTypeValue == null ? "" : oBillTypeValue.ToString());
        }

        // The members below have no caller on the paths that run here; they say so when called.
        public DataTable Issue(Context ctx, JSONObject json) { throw NotInBuild("Issue"); }
        /// <summary>
        /// The bill-type parameter members throw before touching any argument, so even a null
        /// context or form reaches the exception rather than a null reference error.
        /// </summary>
        public DynamicObject LoadBillTypePara(Context ctx, BusinessInfo businessInfo, string billTypeId, bool bRunTime = true) { throw NotInBuild("LoadBillTypePara"); }
        public DynamicObject LoadBillTypePara(Context ctx, string FormId, string billTypeId, bool bRunTime = true) { throw NotInBuild("LoadBillTypePara"); }
        public bool SaveBillTypePara(Context ctx, BusinessInfo businessInfo, string billTypeId, DynamicObject obj) { throw NotInBuild("SaveBillTypePara"); }
        public List<SimpleBillType> GetBillTypeInfos(Context ctx, string formId, string fieldName, string fieldvalue, string paraFormID) { throw NotInBuild("GetBillTypeInfos"); }
        public DataTable CancelIssue(Context ctx, JSONObject json) { throw NotInBuild("CancelIssue"); }
        public void AddAssistData(Context ctx, JSONObject json) { throw NotInBuild("AddAssistData"); }
        public void SetState(Context ctx, string tableName, string fieldName, string fieldValue, string pkFieldName, object[] pkFieldValues) { throw NotInBuild("SetState"); }
        /// <summary>
        /// The code-rule numbering members (GetBillNo, BatchGetBillNo, the repair-pool and
        /// max-serial members) all throw. GetListBillNO above is the only member of this class that
        /// produces bill numbers.
        /// </summary>
        public List<BillNoInfo> GetBillNo(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, Dictionary<string, object> options = null, string specifiedCodeRule = "") { throw NotInBuild("GetBillNo"); }
        public List<BillNoInfo> GetBillNo(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, bool isUpdateMaxNum, string specifiedCodeRule = "") { throw NotInBuild("GetBillNo"); }
        public List<string> BatchGetBillNo(Context ctx, BusinessInfo info, DynamicObject[] dataEntities) { throw NotInBuild("BatchGetBillNo"); }
        public List<BillNoInfo> GetBillNoByField(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, bool isUpdateMaxNum, string specifiedCodeRule, Field specifiedField, List<string> lstOriBillNo) { throw NotInBuild("GetBillNoByField"); }
        public List<BillNoInfo> GetBillNo(Context ctx, string formid, DynamicObject[] dataEntities, Dictionary<string, object> options = null, string specifiedCodeRule = "") { throw NotInBuild("GetBillNo"); }
        public string GetNextBillNoByRepair(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleID, List<string> lstOriBillNo) { throw NotInBuild("GetNextBillNoByRepair"); }
        public string GetNextBillNoByRepair(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleID, List<string> lstOriBillNo, string billNoFieldName, string tableName) { throw NotInBuild("GetNextBillNoByRepair"); }
        public void UpdateRepairePool(Context ctx, string ruleId) { throw NotInBuild("UpdateRepairePool"); }
        public void UpdateMaxSerialNO(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleID) { throw NotInBuild("UpdateMaxSerialNO"); }
        public List<BillCodeMaxNo> GetUpdateMaxNoList(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleID) { throw NotInBuild("GetUpdateMaxNoList"); }
        public BillCodeMaxNo GetBillcodeUpdateMaxNo(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, string ruleId, int codeId, String codeByValue) { throw NotInBuild("GetBillcodeUpdateMaxNo"); }
        public List<string> GetCodeRuleFieldList(Context ctx, BusinessInfo info, string ruleID) { throw NotInBuild("GetCodeRuleFieldList"); }
        public void DeleteBillNoInCache(Context ctx, BusinessInfo info, DynamicObject[] dataEntities) { throw NotInBuild("DeleteBillNoInCache"); }
        /// <summary>
        /// Save and Delete throw before any write, so no entity or id passed to them is stored or
        /// removed.
        /// </summary>
        public DynamicObject[] Save(Context ctx, DynamicObject[] dataEntities, OperateOption option = null) { throw NotInBuild("Save"); }
        public void Delete(Context ctx, object[] objID, DynamicObjectType dynamicObjectType) { throw NotInBuild("Delete"); }
        /// <summary>
        /// Cache changes in this class go only through ClearCache and ClearRegion above; this
        /// notification member throws.
        /// </summary>
        public void NoticeMcToUpdateCache(UpdateCacheObject cacheItem) { throw NotInBuild("NoticeMcToUpdateCache"); }
        public List<SubSystem> GetConsoleSubSystem(Context ctx) { throw NotInBuild("GetConsoleSubSystem"); }
        public long GetFormRecordsCount(Context ctx, string formId) { throw NotInBuild("GetFormRecordsCount"); }
        public string GetFileServerUrl(Context ctx) { throw NotInBuild("GetFileServerUrl"); }
        /// <summary>
        /// Every group-level table member throws, including the Job variants at the end of the
        /// list, so none of them creates or fills a level table.
        /// </summary>
        public string GetFormGroupLevelTableName(Context ctx, string groupTableName) { throw NotInBuild("GetFormGroupLevelTableName"); }
        public string GetFormGroupLevelTableName(Context ctx, string groupTableName, string tempTableName) { throw NotInBuild("GetFormGroupLevelTableName"); }
        public string GetFormGroupLevelTableNameV2(Context ctx, string groupTableName, string tempTableName) { throw NotInBuild("GetFormGroupLevelTableNameV2"); }
        public string GetFormGroupLevelTableById(Context ctx, string groupTableName, string tempTableName, List<long> idList) { throw NotInBuild("GetFormGroupLevelTableById"); }
        public void AddFormGroupLevel(Context ctx, string groupTableName, string groupId) { throw NotInBuild("AddFormGroupLevel"); }
        public void UpdateFormGroupLevel(Context ctx, string groupTableName) { throw NotInBuild("UpdateFormGroupLevel"); }
        public void UpdateFormGroupLevelByGroupId(Context ctx, string groupTableName, string groupId) { throw NotInBuild("UpdateFormGroupLevelByGroupId"); }
        public void DeleteFormGroupLevelByGroupId(Context ctx, string groupTableName, object[] objID) { throw NotInBuild("DeleteFormGroupLevelByGroupId"); }
        public DataRowCollection GetFormGroups(Context ctx) { throw NotInBuild("GetFormGroups"); }
        /// <summary>
        /// The fluid layout members throw instead of returning an empty id or list.
        /// </summary>
        public string GetFluidSettingsId(Context ctx, FluidSettingArgs args) { throw NotInBuild("GetFluidSettingsId"); }
        public List<EnumItem> GetFormAllLayoutView(Context ctx, FluidFormArgs args) { throw NotInBuild("GetFormAllLayoutView"); }
        public string GetMasterId(Context ctx, BusinessInfo bInfo, string entryKey, string entryId) { throw NotInBuild("GetMasterId"); }
        public DynamicObject[] LoadFormGroupList(Context ctx, string groupTableName) { throw NotInBuild("LoadFormGroupList"); }
        public void ClearRepairNoPool(Context ctx, string ruleId) { throw NotInBuild("ClearRepairNoPool"); }
        public string GetAttachmentListFilter(Context ctx, AttachmentKey attachmentKey, BusinessInfo info) { throw NotInBuild("GetAttachmentListFilter"); }
        public bool TryGetStatusByFuncDataAuth(Context ctx, BusinessInfo businessInfo, string parentFormId, string pkId, out OperationStatus status) { throw NotInBuild("TryGetStatusByFuncDataAuth"); }
        /// <summary>
        /// The filter group and symbol members throw, so their bool results never report false for
        /// a failed change; callers see the exception instead.
        /// </summary>
        public DynamicObject[] LoadFilterGroupList(Context ctx, bool containPreset = false) { throw NotInBuild("LoadFilterGroupList"); }
        public DynamicObject[] LoadFilterSymbolList(Context ctx, int groupId) { throw NotInBuild("LoadFilterSymbolList"); }
        public DynamicObject[] LoadPresetFilter(Context ctx) { throw NotInBuild("LoadPresetFilter"); }
        public bool InsertSymbolGroup(Context ctx, int[] insertIds, int groupId) { throw NotInBuild("InsertSymbolGroup"); }
        public bool UpdateSymbolGroup(Context ctx, int[] updateIds, int updateGroupId) { throw NotInBuild("UpdateSymbolGroup"); }
        public bool DeleteSymbolGroup(Context ctx, int groupId) { throw NotInBuild("DeleteSymbolGroup"); }
        public bool UpdateGroupTableScheme(Context ctx, List<GroupFieldUpdate> groupUpdateList) { throw NotInBuild("UpdateGroupTableScheme"); }
        public bool UpdateGroupFieldPathData(Context ctx, List<GroupFieldUpdate> groupUpdateList, EnumUpdateField updateField) { throw NotInBuild("UpdateGroupFieldPathData"); }
        public bool IsHaveChildGroup(Context context, BusinessInfo businessInfo, DynamicObject dataObject) { throw NotInBuild("IsHaveChildGroup"); }
        public bool IsUsedGroupFieldForFlex(Context context, BusinessInfo businessInfo, GroupField groupField, string groupId) { throw NotInBuild("IsUsedGroupFieldForFlex"); }
        public List<long> GetUsedGroupFieldForFlex(Context context, BusinessInfo businessInfo, GroupField groupField, List<long> groupIds) { throw NotInBuild("GetUsedGroupFieldForFlex"); }
        public void AddFormGroupLevelJob(Context ctx, string groupTableName, string groupId) { throw NotInBuild("AddFormGroupLevelJob"); }
        public void UpdateFormGroupLevelByGroupIdJob(Context ctx, string groupTableName, string groupId) { throw NotInBuild("UpdateFormGroupLevelByGroupIdJob"); }
        public void DeleteFormGroupLevelByGroupIdJob(Context ctx, string groupTableName, object[] objId) { throw NotInBuild("DeleteFormGroupLevelByGroupIdJob"); }
        /// <summary>
        /// These remaining lookups also throw rather than return zero, false or an empty set.
        /// </summary>
        public long GetDefaultBookInfo(Context ctx, long orgId) { throw NotInBuild("GetDefaultBookInfo"); }
        public bool IsListQueryCtrlExcept(Context context, string formId) { throw NotInBuild("IsListQueryCtrlExcept"); }
        public HashSet<string> GetSubSysIdByObjectId(Context ctx, string formId) { throw NotInBuild("GetSubSysIdByObjectId"); }
        public int ChangeBaseDataSeqType(Context ctx, string formId) { throw NotInBuild("ChangeBaseDataSeqType"); }
        public bool GetSqlReportKeywordIsUsed(Context ctx, string keyword) { throw NotInBuild("GetSqlReportKeywordIsUsed"); }

        /// <summary>
        /// The exception is returned, not thrown, so each member can be written as throw
        /// NotInBuild(...). That throw statement ends the member, which lets members with a return
        /// type compile without a return value. The message joins the class name and the member
        /// name, for example "BusinessDataService.Save".
        /// </summary>
        private static NotSupportedException NotInBuild(string member)
        {
            return new NotSupportedException("BusinessDataService." + member + " is not in this build.");
        }
    }
}
