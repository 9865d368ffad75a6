/*
 * Builds and applies field-to-field mappings between manufacturing business objects. Mapping
 * definitions (field link records plus three MRP configuration forms) are loaded into two per-area
 * cached dictionaries: one keyed by form id and number, one by form id and internal id. A shared
 * lock guards the first load, and ClearDataMapObjectCache empties both dictionaries to force a
 * reload. A link record, or a convert rule rebuilt as one in memory, is compiled by
 * GetFieldMappingHandle into FieldMapHandle delegates that copy a field, assign a constant or
 * evaluate a row expression, and DoFieldMapping runs them on a pair of data objects.
 * UpdatePPBomByReqOrder and UpdatePPBomByMo use this to push changed order values onto matching
 * PPBOM bills and save them; in link rows the Src side is written and the Dst side is read.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.Base;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.Common.BusinessEntity.SUB;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 对象字段关系帮助类
    /// </summary>
    public static class MFGBillFieldLinkUtil
    {
        /// <summary>
        /// Taken by both lookups around their first load and by ClearDataMapObjectCache, so a clear
        /// cannot interleave with a refresh started from a lookup; RefreshDataMapObject itself
        /// takes no lock.
        /// </summary>
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Fixed suffix of the cache entry holding the dictionary keyed by form id and number; the
        /// context's area cache key is put in front, so each area keeps its own dictionary.
        /// </summary>
        private static readonly string CST_DataMapObject_CacheKey = "03ED62E5-FAD1-422B-91C1-022295852EB7";
        /// <summary>
        /// Suffix of the companion dictionary keyed by form id and internal id;
        /// RefreshDataMapObject and ClearDataMapObjectCache always write both entries together.
        /// </summary>
        private static readonly string CST_DataMapObjectById_CacheKey = "A39AD01E-E07A-4B47-BFFF-15A736E58770";

        /// <summary>
        /// 加载对象关系对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">对象标识</param>
        /// <param name="billNo">单据编码</param>
        public static DynamicObject LoadDataMapObject(Context ctx, string formId, string billNo)
        {
            // 获取缓存
            string cacheKey = string.Format("{0}_{1}", ctx.GetAreaCacheKey(), CST_DataMapObject_CacheKey);
            // Fast path without the lock: once the dictionary has entries, lookups only read it.
            var cacheData = AppServiceContext.MFGCacheManager.GetData<ConcurrentDictionary<string, DynamicObject>>(ctx, cacheKey);

            // A missing or empty dictionary counts as not loaded, including the empty one stored
            // by ClearDataMapObjectCache, so the next lookup rebuilds it.
            if (ListUtils.IsEmpty(cacheData))
            {
                // Double-checked load: only one caller rebuilds, the others wait and then find the
                // filled entry.
                lock (lockHelper)
                {
                    // Re-read inside the lock because another thread may have finished the refresh
                    // while this one was waiting.
                    cacheData = AppServiceContext.MFGCacheManager.GetData<ConcurrentDictionary<string, DynamicObject>>(ctx, cacheKey);

                    if (ListUtils.IsEmpty(cacheData))
                    {
                        // Fills both dictionaries, not just this one, so a later
                        // LoadDataMapObjectById needs no load of its own.
                        RefreshDataMapObject(ctx);
                    }
                }

                // Read again after the lock to pick up the dictionary stored by the refresh; if no
                // records were found it is still empty and the lookup below yields null.
                cacheData = AppServiceContext.MFGCacheManager.GetData<ConcurrentDictionary<string, DynamicObject>>(ctx, cacheKey);
            }

            // 判断值是否已经缓存
            string identify = string.Format("{0}_{1}", formId, billNo);
            DynamicObject result = null;
            // The key is formId and billNo joined by an underscore, as RefreshDataMapObject built
            // it; for example formId "MRP_LOGICUNIT" and number "LU01" look up
            // "MRP_LOGICUNIT_LU01". A missing key leaves result null.
            cacheData.TryGetValue(identify, out result);

            return result;
        }

        /// <summary>
        /// 加载对象关系对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">对象标识</param>
        /// <param name="billId">单据标识</param>
        public static DynamicObject LoadDataMapObjectById(Context ctx, string formId, string billId)
        {
            // 获取缓存
            string cacheKey = string.Format("{0}_{1}", ctx.GetAreaCacheKey(), CST_DataMapObjectById_CacheKey);
            // Same double-checked pattern as LoadDataMapObject, but against the dictionary keyed
            // by internal id.
            var cacheData = AppServiceContext.MFGCacheManager.GetData<ConcurrentDictionary<string, DynamicObject>>(ctx, cacheKey);

            if (ListUtils.IsEmpty(cacheData))
            {
                lock (lockHelper)
                {
                    cacheData = AppServiceContext.MFGCacheManager.GetData<ConcurrentDictionary<string, DynamicObject>>(ctx, cacheKey);

                    if (ListUtils.IsEmpty(cacheData))
                    {
                        // A refresh rebuilds both dictionaries, so it does not matter which lookup
                        // triggered it.
                        RefreshDataMapObject(ctx);
                    }
                }

                cacheData = AppServiceContext.MFGCacheManager.GetData<ConcurrentDictionary<string, DynamicObject>>(ctx, cacheKey);
            }

            // 判断值是否已经缓存
            string identify = string.Format("{0}_{1}", formId, billId);
            DynamicObject result = null;
            // billId is matched as text, so it must print the same way the record's Id did when
            // the key was formatted, for example "MRP_DATAPOLICY_" followed by that id.
            cacheData.TryGetValue(identify, out result);

            return result;
        }

        /// <summary>
        /// 刷新缓存的对象转换
        /// </summary>
        public static void RefreshDataMapObject(Context ctx)
        {
            // Both dictionaries are built locally and stored only at the end, so readers keep
            // seeing the previous contents until both SetData calls run.
            ConcurrentDictionary<string, DynamicObject> dataMapObject = new ConcurrentDictionary<string, DynamicObject>();
            ConcurrentDictionary<string, DynamicObject> dataMapObjectById = new ConcurrentDictionary<string, DynamicObject>();

            // First source: the field link definitions themselves, keyed by bill number.
            FormMetadata fm = AppServiceContext.MetadataService.Load(ctx, "MFG_BILLFIELDLINK", true) as FormMetadata;
            // The query selects only the primary key column from the table of the form's first
            // entity; LoadDataWithCache returns data objects of the form's dynamic object type,
            // which are read below through view wrappers.
            var items = MFGDataManagerUtil.LoadDataWithCache(ctx, fm.BusinessInfo.GetDynamicObjectType(),
                string.Format("select {0} from {1} ", fm.BusinessInfo.GetForm().PkFieldName, fm.BusinessInfo.Entrys[0].TableName), true, null);

            if (items != null)
            {
                foreach (var item in items)
                {
                    // The view is used only to read BillNo and Id; the dictionaries store the raw
                    // data object, not the view.
                    BillLinkView lkItem = item;

                    string key = string.Format("{0}_{1}", "MFG_BILLFIELDLINK", lkItem.BillNo);
                    // Indexer assignment means a later record with the same key replaces an
                    // earlier one instead of throwing.
                    dataMapObject[key] = item;

                    string key1 = string.Format("{0}_{1}", "MFG_BILLFIELDLINK", lkItem.Id);
                    dataMapObjectById[key1] = item;
                }
            }

            // The three MRP forms follow the same pattern but are keyed by Number; the form id
            // prefix keeps their keys apart from each other and from the link records.
            fm = AppServiceContext.MetadataService.Load(ctx, "MRP_BUSINESSMODEL", true) as FormMetadata;
            items = MFGDataManagerUtil.LoadDataWithCache(ctx, fm.BusinessInfo.GetDynamicObjectType(),
                string.Format("select {0} from {1} ", fm.BusinessInfo.GetForm().PkFieldName, fm.BusinessInfo.Entrys[0].TableName), true, null);

            if (items != null)
            {
                foreach (var item in items)
                {
                    MrpModelView mmItem = item;

                    string key = string.Format("{0}_{1}", "MRP_BUSINESSMODEL", mmItem.Number);
                    dataMapObject[key] = item;

                    string key1 = string.Format("{0}_{1}", "MRP_BUSINESSMODEL", mmItem.Id);
                    dataMapObjectById[key1] = item;
                }
            }

            fm = AppServiceContext.MetadataService.Load(ctx, "MRP_LOGICUNIT", true) as FormMetadata;
            items = MFGDataManagerUtil.LoadDataWithCache(ctx, fm.BusinessInfo.GetDynamicObjectType(),
                string.Format("select {0} from {1} ", fm.BusinessInfo.GetForm().PkFieldName, fm.BusinessInfo.Entrys[0].TableName), true, null);

            if (items != null)
            {
                foreach (var item in items)
                {
                    // Number and Id are read through MrpLogicView; a number also used in another
                    // form does not clash because this key starts with MRP_LOGICUNIT.
                    MrpLogicView mmItem = item;

                    string key = string.Format("{0}_{1}", "MRP_LOGICUNIT", mmItem.Number);
                    dataMapObject[key] = item;

                    string key1 = string.Format("{0}_{1}", "MRP_LOGICUNIT", mmItem.Id);
                    dataMapObjectById[key1] = item;
                }
            }

            fm = AppServiceContext.MetadataService.Load(ctx, "MRP_DATAPOLICY", true) as FormMetadata;
            items = MFGDataManagerUtil.LoadDataWithCache(ctx, fm.BusinessInfo.GetDynamicObjectType(),
                string.Format("select {0} from {1} ", fm.BusinessInfo.GetForm().PkFieldName, fm.BusinessInfo.Entrys[0].TableName), true, null);

            if (items != null)
            {
                foreach (var item in items)
                {
                    MrpPolicyView mmItem = item;

                    string key = string.Format("{0}_{1}", "MRP_DATAPOLICY", mmItem.Number);
                    dataMapObject[key] = item;

                    string key1 = string.Format("{0}_{1}", "MRP_DATAPOLICY", mmItem.Id);
                    dataMapObjectById[key1] = item;
                }
            }
            
            // Keys are built the same way as in the lookups, so the stored entries are the ones
            // they read.
            string cacheKey = string.Format("{0}_{1}", ctx.GetAreaCacheKey(), CST_DataMapObject_CacheKey);
            string cacheKeyById = string.Format("{0}_{1}", ctx.GetAreaCacheKey(), CST_DataMapObjectById_CacheKey);
            AppServiceContext.MFGCacheManager.SetData(ctx, cacheKey, dataMapObject);
            AppServiceContext.MFGCacheManager.SetData(ctx, cacheKeyById, dataMapObjectById);
        }

        /// <summary>
        /// 清理缓存
        /// </summary>
        /// <param name="ctx"></param>
        public static void ClearDataMapObjectCache(Context ctx)
        {
            // Same lock as the first-load path, so this clear cannot interleave with a refresh
            // that a lookup started.
            lock (lockHelper)
            {
                // Stores empty dictionaries instead of removing the entries; lookups treat an
                // empty dictionary as not loaded, so the next lookup calls RefreshDataMapObject.
                var dataMapObject = new ConcurrentDictionary<string, DynamicObject>();
                var dataMapObjectById = new ConcurrentDictionary<string, DynamicObject>();
                string cacheKey = string.Format("{0}_{1}", ctx.GetAreaCacheKey(), CST_DataMapObject_CacheKey);
                string cacheKeyById = string.Format("{0}_{1}", ctx.GetAreaCacheKey(), CST_DataMapObjectById_CacheKey);
                AppServiceContext.MFGCacheManager.SetData(ctx, cacheKey, dataMapObject);
                AppServiceContext.MFGCacheManager.SetData(ctx, cacheKeyById, dataMapObjectById);
            }
        }

        #region 代码对象转对象

        /// <summary>
        /// 获取代码定义的对象的数据对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rule"></param>
        /// <returns></returns>
        public static List<FieldMapHandle> GetConvertRuleFieldMapHandle(Context ctx, ConvertRuleElement rule)
        {
            // Turns a convert rule into the shape of a stored link record, in memory only, so
            // GetFieldMappingHandle can compile handles from it like any other link.
            var service = AppServiceContext.GetService<IMetaDataService>();
            // 单据字段转换的关联FORM表单
            FormMetadata fmMap = service.Load(ctx, "MFG_BILLFIELDLINK", true) as FormMetadata;
            // 目标表单实体元数据
            FormMetadata tgForm = service.Load(ctx, rule.TargetFormId, true) as FormMetadata;
            // 源实体表单元数据
            FormMetadata srForm = service.Load(ctx, rule.SourceFormId, true) as FormMetadata;
            // 单据转换规则的数据对象
            var carrierView = new BillLinkView(new DynamicObject(fmMap.BusinessInfo.GetDynamicObjectType()));
            // 填充单据编码值
            carrierView.BillNo = rule.Id;
            // The rule's target form goes into SrcFormId_Id and its source form into DstFormId_Id,
            // because link rows name the written side Src and the read side Dst; the handles
            // therefore write into the rule's target object and read from its source object.
            carrierView.SrcFormId_Id = rule.TargetFormId;
            carrierView.DstFormId_Id = rule.SourceFormId;

            // 查找转换策略
            var policy = rule.Policies.FirstOrDefault(x => x is DefaultConvertPolicyElement) as DefaultConvertPolicyElement;
            // 查找规则源实体节点
            Entity sourceEn = string.IsNullOrWhiteSpace(policy.SourceEntryKey) ? srForm.BusinessInfo.GetEntity(0) : srForm.BusinessInfo.GetEntity(policy.SourceEntryKey);
            // 查找规则目标实体节点
            Entity targetEn = string.IsNullOrWhiteSpace(policy.TargetEntryKey) ? tgForm.BusinessInfo.GetEntity(0) : tgForm.BusinessInfo.GetEntity(policy.TargetEntryKey);
            // 获取转换规则的转换字段集合, 必须是取值是由源单指定的才是需要转换的，默认值不需要转换
            List<FieldMapElement> lstFieldMaps = policy.FieldMaps.Where(x => !string.IsNullOrWhiteSpace(x.SourceFieldKey) || !string.IsNullOrWhiteSpace(x.Formula)).ToList();
            // Filled only at the end, from the compiled carrier rows.
            List<FieldMapHandle> type = new List<FieldMapHandle>();
            // Only maps whose value comes from a source field or a formula reach this loop; maps
            // whose target field is not in the target form are skipped.
            foreach (var fieldMap in lstFieldMaps)
            {
                var targetField = tgForm.BusinessInfo.GetField(fieldMap.TargetFieldKey);
                if (targetField == null)
                {
                    continue;
                }

                //转换模式为字段
                if (fieldMap.ValueConvertMode == ValueConvertMode.FIELD)
                {
                    // A source key that is not a field may name an entity or the sequence column
                    // of the source entry; both cases get synthetic keys that
                    // GetFieldDynamicProperty recognises later.
                    var sourceField = srForm.BusinessInfo.GetField(fieldMap.SourceFieldKey);
                    if (sourceField == null)
                    {
                        // Entity key case: the read side becomes "{entityKey}_{EntryPkFieldName}",
                        // which GetFieldDynamicProperty resolves to that entity's primary key, so
                        // the target field receives the source row id.
                        var sourceEntity = srForm.BusinessInfo.GetEntity(fieldMap.SourceFieldKey);
                        if (sourceEntity != null)
                        {
                            var carrierLinkRow = carrierView.LinkEntityList.AddNew();
                            carrierLinkRow.DstFieldKey = string.Format("{0}_{1}", sourceEntity.Key, sourceEntity.EntryPkFieldName);
                            carrierLinkRow.DstEntityKey = sourceEntity.Key;
                            carrierLinkRow.SrcFieldKey = fieldMap.TargetFieldKey;
                            carrierLinkRow.SrcEntityKey = targetField.Entity.Key;
                        }
                        else if (fieldMap.SourceFieldKey == string.Format("{0}%^%{1}",policy.SourceEntryKey, sourceEn.SeqFieldKey))
                        {
                            // Rule keys for the sequence column arrive as entry key, "%^%",
                            // sequence key; the row stores them joined by "_", e.g.
                            // "FEntity%^%FSeq" becomes "FEntity_FSeq", which
                            // GetFieldDynamicProperty maps to SeqDynamicProperty.
                            var carrierLinkRow = carrierView.LinkEntityList.AddNew();
                            carrierLinkRow.DstFieldKey = string.Format("{0}_{1}", policy.SourceEntryKey, sourceEn.SeqFieldKey);
                            carrierLinkRow.DstEntityKey = policy.SourceEntryKey;
                            carrierLinkRow.SrcFieldKey = fieldMap.TargetFieldKey;
                            carrierLinkRow.SrcEntityKey = targetField.Entity.Key;

                        }

                        // Source keys matching neither case add no row.
                        continue;
                    }

                    // 源单指定的转换
                    var carrierRow = carrierView.LinkEntityList.AddNew();
                    // Plain field copy; MapType is left unset, which GetFieldMapHandle reads as 0
                    // because int.TryParse yields 0 when parsing fails.
                    carrierRow.DstFieldKey = fieldMap.SourceFieldKey;
                    carrierRow.DstEntityKey = policy.SourceEntryKey;
                    carrierRow.SrcFieldKey = fieldMap.TargetFieldKey;
                    carrierRow.SrcEntityKey = targetField.Entity.Key;
                }
                else if (fieldMap.ValueConvertMode == ValueConvertMode.EXPRESSION ) //表达式转换
                {
                    // Expression map: the formula text is stored in DstFieldKey and evaluated
                    // later against rows of the source entity sourceEn.
                    var carrierRow = carrierView.LinkEntityList.AddNew();
                    carrierRow.DstFieldKey = fieldMap.Formula;
                    carrierRow.DstEntityKey = sourceEn.Key;
                    carrierRow.SrcFieldKey = fieldMap.TargetFieldKey;
                    carrierRow.SrcEntityKey = targetField.Entity.Key;
                    // MapType "2" selects the expression branch in GetFieldMapHandle.
                    carrierRow.MapType = "2";
                }
            }

            // Compiles the carrier's data object; rows whose keys do not resolve are dropped
            // there.
            type.AddRange(GetFieldMappingHandle(ctx, carrierView.DataEntity));
            return type;
        }

        #endregion

        #region 对象转对象
        /// <summary>
        /// 字段定义转带有转换功能的数据对象转换（已作废）
        /// </summary>
        [Obsolete("此方法已作废,请使用另一重载方法DoFieldMapping( List<FieldMapHandle> handles, DynamicObject sourceDataEntity, DynamicObject targetDataEntity)来替代")]
        public static void DoFieldMapping(Context ctx, DynamicObject billLinkDataEntity, DynamicObject sourceDataEntity, DynamicObject targetDataEntity)
        {
            // Evaluates each link row eagerly through MappingValue on every call, instead of
            // building reusable handles.
            BillLinkView carrierView = (BillLinkView)billLinkDataEntity;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(carrierView.SrcFormId_Id) 
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(carrierView.DstFormId_Id))
            {
                // Without both form ids there is no metadata to resolve keys, so nothing is
                // mapped.
                return;
            }

            // Loaded by form id without a version check; srForm resolves the written Src keys and
            // targetForm the read Dst keys.
            FormMetadata srForm = AppMetadataContext.LoadWithNoVerCheck(ctx, carrierView.SrcFormId_Id);
            FormMetadata targetForm = AppMetadataContext.LoadWithNoVerCheck(ctx, carrierView.DstFormId_Id);
            foreach (BillLinkView.LinkEntity linkRow in carrierView.LinkEntityList)
            {
                MappingValue(ctx, linkRow, sourceDataEntity, targetDataEntity, srForm.BusinessInfo, targetForm.BusinessInfo);
            }
        }

        /// <summary>
        /// 循环出来进行数据值的赋值
        /// </summary>
        /// <param name="handles"></param>
        /// <param name="sourceDataEntity"></param>
        /// <param name="targetDataEntity"></param>
        public static void DoFieldMapping(List<FieldMapHandle> handles, DynamicObject sourceDataEntity, DynamicObject targetDataEntity)
        {
            // Handles run in list order, so when two handles write the same property the later one
            // wins; sourceDataEntity is written and targetDataEntity is read.
            foreach (var item in handles)
            {
                item.MapValue(sourceDataEntity, targetDataEntity);
            }
        }

        /// <summary>
        /// 获取的字段映射转换对象的数据对应
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billLinkDataEntity">转换对象的数据</param>
        /// <returns></returns>
        public static List<FieldMapHandle> GetFieldMappingHandle(Context ctx, DynamicObject billLinkDataEntity)
        {
            // The same cast serves stored link records and in-memory carriers from
            // GetConvertRuleFieldMapHandle.
            BillLinkView carrierView = (BillLinkView)billLinkDataEntity;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(carrierView.SrcFormId_Id)
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(carrierView.DstFormId_Id))
            {
                // Returns an empty list, not null, so callers can filter and loop without checks.
                return new List<FieldMapHandle>();
            }

            FormMetadata srForm = AppMetadataContext.LoadWithNoVerCheck(ctx, carrierView.SrcFormId_Id);
            FormMetadata targetForm = AppMetadataContext.LoadWithNoVerCheck(ctx, carrierView.DstFormId_Id);
            List<FieldMapHandle> lstHandle = new List<FieldMapHandle>();
            // 解决重新生成下级计划单路线异常
            Dictionary<string, DynamicRowModel> rowModelCache = new Dictionary<string, DynamicRowModel>();
            // Each row compiles on its own; a row that fails or does not resolve yields null and
            // is skipped, while the rest still compile.
            foreach (BillLinkView.LinkEntity linkRow in carrierView.LinkEntityList)
            {
                // rowModelCache is passed so that expression rows on the same entity reuse one
                // DynamicRowModel.
                var fieldMap = GetFieldMapHandle(ctx, rowModelCache, linkRow, srForm.BusinessInfo, targetForm.BusinessInfo);
                if (fieldMap != null)
                {
                    lstHandle.Add(fieldMap);
                }
            }
            return lstHandle;
        }

        /// <summary>
        /// 获取单据字段数据值转换对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="linkRow"></param>
        /// <param name="sourceBusinessInfo"></param>
        /// <param name="targetBusinessInfo"></param>
        /// <returns></returns>
        private static FieldMapHandle GetFieldMapHandle(Context ctx, Dictionary<string, DynamicRowModel> rowModelCache, BillLinkView.LinkEntity linkRow, BusinessInfo sourceBusinessInfo, BusinessInfo targetBusinessInfo)
        {
            // All key resolution happens here, once; the returned delegate only reads and writes
            // properties, so one handle can be applied to many object pairs.
            Field sourceField = sourceBusinessInfo.GetField(linkRow.SrcFieldKey);
            // targetField may be null for synthetic keys such as an entry primary key; the copy
            // branch then reads straight from the passed object.
            Field targetField = targetBusinessInfo.GetField(linkRow.DstFieldKey);
            // Rows whose written field is unknown or has no property produce no handle.
            if (sourceField == null || sourceField.DynamicProperty == null)
            {
                return null;
            }
            // Only building is protected; exceptions thrown later, when MapValue runs, are not
            // caught here.
            try
            {
                int mapType = 0;
                DynamicProperty dpTarget = null;
                Func<DynamicObject, object> getValueHandle = null;
                Action<DynamicObject, DynamicObject> mapValue = null;
                Action<DynamicObject, DynamicObject> mapValueOfExpression = null;
                DynamicProperty dpSource = GetFieldDynamicProperty(linkRow.SrcFieldKey, sourceBusinessInfo, linkRow.SrcEntityKey);
                // Non-null only when the written field is a lot field; its text property is then
                // filled alongside the value.
                DynamicProperty dpLotTextSource = GetLotFieldDynamicProperty(linkRow.SrcFieldKey, sourceBusinessInfo, linkRow.SrcEntityKey);
                if (dpSource == null)
                {
                    return null;
                }

                // A blank or non-numeric MapType leaves mapType 0, the field copy branch; an
                // unknown number such as 3 matches no case and leaves mapValue null.
                int.TryParse(linkRow.MapType, out mapType);
               switch (mapType)
                {
                    case 0:
                        // 查询目标的属性访问对象
                        dpTarget = GetFieldDynamicProperty(linkRow.DstFieldKey, targetBusinessInfo, linkRow.DstEntityKey);
                        // Lot text on the read side, preferred when filling the written lot text.
                        DynamicProperty dpLotTexTarget = GetLotFieldDynamicProperty(linkRow.DstFieldKey, targetBusinessInfo, linkRow.DstEntityKey);

                        // If the read key does not resolve, mapValue stays null and no handle is
                        // returned.
                        if (dpTarget != null)
                        {
                            getValueHandle = (fieldDataObject) =>
                            {
                                return dpTarget.GetValue(fieldDataObject);
                            };
                            
                            if (targetField != null)
                            {
                                // Computed once per field; it decides whether values are read from
                                // the passed object, its first sub-head row, or its parent header.
                                var fieldDataObjectHandle = GetFieldDataObjectHandle(targetField);
                                mapValue = (sourceDataEntity, targetDataEntity) =>
                                {
                                    // Reads through the data object handle, so a header field can
                                    // be read even when an entry row is passed.
                                    var value = getValueHandle(fieldDataObjectHandle(targetDataEntity));
                                    // A property named Memo receives the value as text; a null
                                    // value stays null through the null-conditional.
                                    dpSource.SetValue(sourceDataEntity,
                                        dpSource.Name == "Memo" ? value?.ToString() : value);
                                    // Lot text is taken from the read side's lot text, else from
                                    // the Number of a referenced data object, else an empty
                                    // string.
                                    if (dpLotTextSource!=null)
                                    {
                                        Func<DynamicObject, object> getLogValueHandle = (fieldDataObject) =>
                                        {
                                            if (dpLotTexTarget!= null)
                                            {
                                                return dpLotTexTarget.GetValue(fieldDataObject);
                                            }

                                            if ( value is DynamicObject)
                                            {
                                                DynamicObject dynamicObjectValue = value as DynamicObject;
                                                return dynamicObjectValue["Number"];
                                            }

                                            return string.Empty;
                                        };
                                        // The lot text is read from the same resolved object as
                                        // the main value.
                                        var getLogValue = getLogValueHandle(fieldDataObjectHandle(targetDataEntity));
                                        dpLotTextSource.SetValue(sourceDataEntity,getLogValue);
                                    }
                                };
                            }
                            else
                            {
                                // Without field metadata for the read key there is no header or
                                // sub-head redirection, and the value is read from the passed
                                // object as it is.
                                mapValue = (sourceDataEntity, targetDataEntity) =>
                                {
                                    var value = getValueHandle(targetDataEntity);
                                    dpSource.SetValue(sourceDataEntity, value);
                                    if (dpLotTextSource!=null)
                                    {
                                        Func<DynamicObject, object> getLogValueHandle = (fieldDataObject) =>
                                        {
                                            if (dpLotTexTarget!= null)
                                            {
                                                return dpLotTexTarget.GetValue(fieldDataObject);
                                            }

                                            if ( value is DynamicObject)
                                            {
                                                DynamicObject dynamicObjectValue = value as DynamicObject;
                                                return dynamicObjectValue["Number"];
                                            }

                                            return string.Empty;
                                        };
                                        var getLogValue =getLogValueHandle(targetDataEntity);
                                        dpLotTextSource.SetValue(sourceDataEntity,getLogValue);
                                    }
                                };
                            }
                        }
                        break;
                    case 1:
                        // 字段的 直接赋值
                        if (dpSource != null)
                        {
                            // Constant assignment: DstFieldKey holds the literal text, converted
                            // once at build time to the written property type, e.g. "1" becomes 1
                            // for an integer property. A failed conversion throws, and the catch
                            // below drops the row.
                            var value = Convert.ChangeType(linkRow.DstFieldKey, dpSource.PropertyType);
                            mapValue = (sourceDataEntity, targetDataEntity) =>
                            {
                                dpSource.SetValue(sourceDataEntity, value);
                            };
                        }
                        break;
                    case 2:
                        // 字段的 表达式赋值
                        DynamicRowModel rowModel = null;
                        // One row model per read entity key, shared across rows through
                        // rowModelCache.
                        if (!rowModelCache.TryGetValue(linkRow.DstEntityKey, out rowModel))
                        {
                            rowModel = new DynamicRowModel(linkRow.DstEntityKey, targetBusinessInfo);
                            rowModelCache.Add(linkRow.DstEntityKey, rowModel);
                        }
                        // DstFieldKey holds the formula text here; it is parsed as a row
                        // expression over the read entity.
                        var exp = new BOSExpression(linkRow.DstFieldKey, ExpressionKind.ROWEXPRESSION, null, false);
                        // para is built once and captured; every call sets its ActiveRow to the
                        // passed object before evaluating.
                        var para = new VerifyExpressionParameter(rowModel, exp, null);
                        para.Context = ctx;

                        getValueHandle = (fieldDataObject) =>
                        {
                            para.ActiveRow = fieldDataObject;
                            return CalcExprParser.GetExpressionValue(para);
                        };

                        // The expression result is written as is, without the Memo or lot text
                        // handling of the copy branch.
                        mapValueOfExpression = (sourceDataEntity, targetDataEntity) =>
                        {
                            var value = getValueHandle(targetDataEntity);
                            dpSource.SetValue(sourceDataEntity, value);
                        };

                        mapValue = mapValueOfExpression;
                        break;
                }

                    // 数值无法转换的返回空，引用类型可以转换成空
                if (dpSource.PropertyType.IsAssignableFrom(typeof(ValueType)) && mapValue == null)
                {
                    return null;
                }

                // Only a built delegate yields a handle; SrcEntity and DstEntity are kept so
                // callers can split handles by header and entry.
                if (mapValue != null)
                {
                    return new FieldMapHandle()
                    {
                        MapValue = mapValue,
                        SrcEntity = linkRow.SrcEntityKey,
                        DstEntity = linkRow.DstEntityKey,
                        SrcFileKey = linkRow.SrcFieldKey,
                        DstFileKey = linkRow.DstFieldKey
                    };
                }
            }
            catch
            {
                return null;
            }

            // Reached when no branch produced a delegate.
            return null;
        }

        /// <summary>
        /// 获取字段上的数据对象处理句柄
        /// 用来解决目标对象的值，由表体字段计算到表头对象上
        /// 解决字段与实体存储不匹配的问题
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private static Func<DynamicObject, DynamicObject> GetFieldDataObjectHandle(Field field)
        {
            // Default: fields are read from the passed object itself.
            Func<DynamicObject, DynamicObject> getFieldValue = (dataEntity) =>
            {
                return dataEntity;
            };

            // Sub-head fields live in a one-row collection on the bill; the handle returns its
            // first row, or null when the collection is empty.
            if (field.Entity is SubHeadEntity)
            {
                // The property is resolved once, outside the delegate.
                var subDP = field.Entity.DynamicProperty;
                getFieldValue = (dataEntity) =>
                {
                    return subDP.GetValue<DynamicObjectCollection>(dataEntity).FirstOrDefault();
                };
            }
            else if (field.Entity is HeadEntity)
            {
                // 以下的用于单据体行字段按表头赋值的逻辑
                string name = field.Entity.EntryName;
                // Header field with an entry row passed: when the parent's type name equals the
                // header entry name, the parent is returned; otherwise the object itself is
                // returned, which may already be the header.
                getFieldValue = (dataEntity) =>
                {
                    if (dataEntity.Parent != null && name == ((DynamicObject)dataEntity.Parent).DynamicObjectType.Name)
                    {
                        return dataEntity.Parent as DynamicObject;
                    }
                    else
                    {
                        return dataEntity;
                    }
                };
            }

            return getFieldValue;
        }
        #endregion

        #region 获取实体的数据工具方法

        /// <summary>
        /// 工艺路线由生产订单/生产任务单更新到下级计划单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstReqOrder"></param>
        public static void UpdatePPBomByReqOrder(Context ctx, List<DynamicObject> lstReqOrder)
        {
            // Same as passing isEnforce false: only rows with relevant changes lead to a save.
            UpdatePPBomByReqOrder(ctx,lstReqOrder,false);
        }

        
        /// <summary>
        /// 工艺路线由生产订单/生产任务单更新到下级计划单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstReqOrder"></param>
        public static void UpdatePPBomByReqOrder(Context ctx, List<DynamicObject> lstReqOrder, bool isEnforce)
        {
            // An empty or null order list does nothing.
            if (ListUtils.IsEmpty(lstReqOrder))
            {
                return;
            }
            // Takes the SUB_PPBOM sync link record from the cache; without it, or without link
            // rows, nothing is done.
            var dataMapObj = LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", MFGDataMapIdConst.T_MFG_BILLLINK.BillId_SUB_PPBOM_SYN);

            if (dataMapObj == null || ListUtils.IsEmpty(dataMapObj["LinkEntity"] as DynamicObjectCollection))
            {
                return;
            }

            // Flattens the TreeEntity rows of all passed orders; each row keeps Parent pointing to
            // its order, and the header mappings below use it.
            var allReqOrderEntity = lstReqOrder.SelectMany(dymcoll => dymcoll.GetDynamicObjectItemValue("TreeEntity", (DynamicObjectCollection)null), (dymcoll, dym) => dym);

            // Header ids feed an IN list for the PPBOM query, e.g. ids 101 and 102 give
            // "IN(101,102)".
            var lstReqOrderID = lstReqOrder.Select(w => w.GetDynamicObjectItemValue("Id", 0L)).ToList();

            var subReqOrderMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "SUB_SUBREQORDER", true);
            var ppBomMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "SUB_PPBOM", true);

            // Loads every SUB_PPBOM bill whose FSUBREQID is one of the passed orders.
            var ppBoms = MFGDataManagerUtil.LoadData(ctx, ppBomMeta.BusinessInfo.GetDynamicObjectType(),
                   string.Format("select FID from T_SUB_PPBOM WHERE FSUBREQID IN({0})", string.Join(",", lstReqOrderID)), false)
               .OfType<DynamicObject>();

            // Handles are compiled once for all rows. SrcEntity names the PPBOM side that is
            // written (FBillHead or FEntity), and DstEntity the order side that is read (FBillHead
            // or FTreeEntity); four subsets cover the combinations.
            var allItemFieldMapHandle = GetFieldMappingHandle(ctx, dataMapObj);
            // For example, a handle with SrcEntity FBillHead and DstEntity FTreeEntity copies an
            // order row value onto the PPBOM header.
            var headerFieldMapHandle = allItemFieldMapHandle.Where(x => x.SrcEntity == "FBillHead").ToList();
            var headerFieldMapHandleBill = headerFieldMapHandle.Where(x => x.DstEntity == "FBillHead").ToList();
            var headerFieldMapHandleEntry = headerFieldMapHandle.Where(x => x.DstEntity == "FTreeEntity").ToList();

            var entryFieldMapHandle = allItemFieldMapHandle;
            var entryFieldMapHandleBill = entryFieldMapHandle.Where(x => x.SrcEntity == "FEntity").ToList();
            var entryFieldMapHandleBill2 = entryFieldMapHandleBill.Where(x => x.DstEntity == "FBillHead").ToList();
            var entryFieldMapHandleEntry2 = entryFieldMapHandleBill.Where(x => x.DstEntity == "FTreeEntity").ToList();

            // Set once any row qualifies; otherwise saving and cache clearing are skipped.
            var updateFlag = false;

            foreach (var reqOrderEntity in allReqOrderEntity)
            {
                //需求改变才进行同步，状态由暂存到创建也会更改接口
                if (NeedUpdate(subReqOrderMeta.BusinessInfo, dataMapObj["LinkEntity"] as DynamicObjectCollection, reqOrderEntity)
                    || isEnforce
                    )
                {
                    // Set even when no PPBOM matches the row below.
                    updateFlag = true;

                    // A PPBOM belongs to an order row when its SubReqEntryId equals the row's Id;
                    // the first such bill is used.
                    var ppBom = ppBoms.FirstOrDefault(w => w.GetDynamicObjectItemValue("SubReqEntryId", 0L) ==
                                                           reqOrderEntity.GetDynamicObjectItemValue("Id", 0L));

                    if (ppBom != null)
                    {
                        // Handles reading FBillHead take the order header, the row's parent;
                        // handles reading FTreeEntity take the row itself.
                        DoFieldMapping(headerFieldMapHandleBill, ppBom, (DynamicObject)(reqOrderEntity.Parent));
                        DoFieldMapping(headerFieldMapHandleEntry, ppBom, reqOrderEntity);

                        // Every entry row of the matched PPBOM receives the same order-side
                        // values.
                        var lstEntryView =
                            new SubPPBomBillView(ppBom).PPBomEntryList
                                .ToArray();

                        if (!ListUtils.IsEmpty(lstEntryView))
                        {
                            foreach (var ppBomEntry in lstEntryView)
                            {
                                DoFieldMapping(entryFieldMapHandleBill2, ppBomEntry.DataEntity,
                                    (DynamicObject)(reqOrderEntity.Parent));
                                DoFieldMapping(entryFieldMapHandleEntry2, ppBomEntry.DataEntity, reqOrderEntity);
                            }
                        }
                    }
                }
            }

            if (updateFlag)
            {
                // Saves all loaded PPBOMs, including any not matched above, once at least one row
                // qualified.
                AppServiceContext.GetService<ISaveService>().Save(ctx, ppBoms.ToArray());

                var pkField = ppBomMeta.BusinessInfo.GetDynamicObjectType().PrimaryKey;

                // Clears the data cache entries of the saved bills by primary key, so later cached
                // loads read the saved values.
                MFGDataManagerUtil.ClearCache(ctx, ppBomMeta.BusinessInfo.GetDynamicObjectType(), ppBoms.ToArray()
                    .Select(p => pkField.GetValue(p)));
            }
        }

        /// <summary>
        /// 工艺路线由生产订单更新到下级计划单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstMo"></param>
        public static void UpdatePPBomByMo(Context ctx, List<DynamicObject> lstMo)
        {
            // Same as passing isEnforce false.
            UpdatePPBomByMo(ctx,lstMo,false);
        }
        
        /// <summary>
        /// 工艺路线由生产订单更新到下级计划单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstMo"></param>
        public static void UpdatePPBomByMo(Context ctx, List<DynamicObject> lstMo,bool isEnforce)
        {
            if (ListUtils.IsEmpty(lstMo))
            {
                return;
            }
            // Same flow as UpdatePPBomByReqOrder for PRD_MO and PRD_PPBOM: bills are found by
            // FMOID and matched to order rows by MOEntryID.
            var dataMapObj = LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", MFGDataMapIdConst.T_MFG_BILLLINK.BillId_PRD_PPBOM_SYN);

            if (dataMapObj == null || ListUtils.IsEmpty(dataMapObj["LinkEntity"] as DynamicObjectCollection))
            {
                return;
            }

            var allMoEntity = lstMo.SelectMany(dymcoll => dymcoll.GetDynamicObjectItemValue("TreeEntity", (DynamicObjectCollection)null), (dymcoll, dym) => dym);

            var lstMoID = lstMo.Select(w => w.GetDynamicObjectItemValue("Id", 0L)).ToList();

            var moMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PRD_MO", true);
            var ppBomMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PRD_PPBOM", true);

            var ppBoms = MFGDataManagerUtil.LoadData(ctx, ppBomMeta.BusinessInfo.GetDynamicObjectType(),
                   string.Format("select FID from T_PRD_PPBOM WHERE FMOID IN({0})", string.Join(",", lstMoID)), false)
               .OfType<DynamicObject>();

            var allItemFieldMapHandle = GetFieldMappingHandle(ctx, dataMapObj);
            var headerFieldMapHandle = allItemFieldMapHandle.Where(x => x.SrcEntity == "FBillHead").ToList();
            var headerFieldMapHandleBill = headerFieldMapHandle.Where(x => x.DstEntity == "FBillHead").ToList();
            var headerFieldMapHandleEntry = headerFieldMapHandle.Where(x => x.DstEntity == "FTreeEntity").ToList();

            var entryFieldMapHandle = allItemFieldMapHandle;
            var entryFieldMapHandleBill = entryFieldMapHandle.Where(x => x.SrcEntity == "FEntity").ToList();
            var entryFieldMapHandleBill2 = entryFieldMapHandleBill.Where(x => x.DstEntity == "FBillHead").ToList();
            var entryFieldMapHandleEntry2 = entryFieldMapHandleBill.Where(x => x.DstEntity == "FTreeEntity").ToList();

            var updateFlag = false;
            foreach (var moEntity in allMoEntity)
            {
                //需求改变才进行同步，状态由暂存到创建也会更改接口
                if (NeedUpdate(moMeta.BusinessInfo, dataMapObj["LinkEntity"] as DynamicObjectCollection, moEntity)
                    || isEnforce
                    )
                {

                    updateFlag = true;
                    // A PPBOM belongs to a production order row when its MOEntryID equals the
                    // row's Id.
                    var ppBom = ppBoms.FirstOrDefault(w => w.GetDynamicObjectItemValue("MOEntryID", 0L) ==
                                                           moEntity.GetDynamicObjectItemValue("Id", 0L));
                    if (ppBom != null)
                    {
                        DoFieldMapping(headerFieldMapHandleBill, ppBom, (DynamicObject)(moEntity.Parent));
                        DoFieldMapping(headerFieldMapHandleEntry, ppBom, moEntity);

                        // PPBomBillView exposes the bill's entry rows; mappings write into their
                        // data entities.
                        var lstEntryView = new PPBomBillView(ppBom).PPBomEntryList.ToArray();
                        if (!ListUtils.IsEmpty(lstEntryView))
                        {
                            foreach (var ppBomEntry in lstEntryView)
                            {
                                DoFieldMapping(entryFieldMapHandleBill2, ppBomEntry.DataEntity, (DynamicObject)(moEntity.Parent));
                                DoFieldMapping(entryFieldMapHandleEntry2, ppBomEntry.DataEntity, moEntity);
                            }
                        }
                    }
                }
            }

            if (updateFlag)
            {
                // Same save-all and cache clearing as in UpdatePPBomByReqOrder.
                AppServiceContext.GetService<ISaveService>().Save(ctx, ppBoms.ToArray());

                var pkField = ppBomMeta.BusinessInfo.GetDynamicObjectType().PrimaryKey;

                MFGDataManagerUtil.ClearCache(ctx, ppBomMeta.BusinessInfo.GetDynamicObjectType(), ppBoms.ToArray()
                    .Select(p => pkField.GetValue(p)));

            }
        }

        /// <summary>
        /// 判断是否需要更改
        /// </summary>
        /// <param name="businessInfo">信息</param>
        /// <param name="linkRow">关系</param>
        /// <param name="entityData">实体</param>
        public static bool NeedUpdate(BusinessInfo businessInfo, DynamicObjectCollection linkRow, DynamicObject entityData)
        {
            // No link rows means no field can matter, so no update.
            if (ListUtils.IsEmpty(linkRow))
            {
                return false;
            }

            // The row's parent is the order header; its status and dirty fields count as well.
            var order = entityData.Parent as DynamicObject;

            // An order whose DocumentStatus is "Z" (any case) always needs an update, whatever its
            // dirty fields.
            if (StringUtils.EqualsIgnoreCase("Z", order["DocumentStatus"].ToString()))
            {
                return true;
            }

            // Dirty names are collected from the row, the header, and the localized text rows of
            // both.
            var lstDirtyField = entityData.GetDataEntityType().GetDirtyProperties(entityData).Select(c => c.Name).ToList();

            lstDirtyField.AddRange(order.GetDataEntityType().GetDirtyProperties(entityData.Parent).Select(c => c.Name).ToList());

            lstDirtyField.AddRange(GetMultiLanguageDirtyField(entityData));
            lstDirtyField.AddRange(GetMultiLanguageDirtyField(order));
            
            if (ListUtils.IsEmpty(lstDirtyField))
            {
                return false;
            }

            // Each link row's DstFieldKey is resolved on the order form. The row needs an update
            // when that field's property name, or for a lot field its text property name, is among
            // the dirty names. For example, a link on a field whose property is RoutingId returns
            // true when the row's dirty list contains RoutingId.
            return linkRow
                .Select(w => businessInfo.GetField(Convert.ToString(w["DstFieldKey"]))).Where(w => w != null && w.PropertyName != null).Any(
                    w => lstDirtyField.Contains(w.PropertyName) ||
                         (w is LotField && lstDirtyField.Contains((((LotField)w).TextPropertyName))));
        }

        /// <summary>
        /// 获取被修改的多语言文本字段
        /// </summary>
        /// <param name="entityData"></param>
        /// <returns></returns>
        private static List<string> GetMultiLanguageDirtyField(DynamicObject entityData)
        {
            // Looks for a property named exactly MultiLanguageText; objects without it yield an
            // empty list.
            var property = entityData.DynamicObjectType.Properties;
            bool focusMultiLanguage = false;
            foreach (var column in property)
            {
                if (column.Name == "MultiLanguageText")
                {
                    focusMultiLanguage = true;
                    break;
                }
            }

            if (focusMultiLanguage)
            {
                var multiLanguages = entityData["MultiLanguageText"] as DynamicObjectCollection;
                var lstDirtyField = new List<string>();
                // Dirty names of every localized row are added, so a change in any language
                // counts.
                foreach (var multiLanguage in multiLanguages)
                {
                    lstDirtyField.AddRange(multiLanguage.GetDataEntityType().GetDirtyProperties(multiLanguage).Select(x => x.Name).ToList());
                }
                return lstDirtyField;
            }
            else
            {
                return new List<string>();
            }
        }
        #endregion

        /// <summary>
        /// 已作废
        /// </summary>
        private static void MappingValue(Context ctx, BillLinkView.LinkEntity linkRow, DynamicObject sourceDataEntity, DynamicObject targetDataEntity, BusinessInfo sourceBusinessInfo, BusinessInfo targetBusinessInfo)
        {
            // Eager counterpart of GetFieldMapHandle used by the obsolete DoFieldMapping: it
            // resolves keys and copies one value in a single call, and any exception leaves the
            // written object unchanged for this row.
            Field sourceField = sourceBusinessInfo.GetField(linkRow.SrcFieldKey);
            if (sourceField == null || sourceField.DynamicProperty == null)
            {
                return;
            }

            object value = null;
            int mapType = 0;
            DynamicProperty dpTarget = null;

            try
            {
                DynamicProperty dpSource = GetFieldDynamicProperty(linkRow.SrcFieldKey, sourceBusinessInfo, linkRow.SrcEntityKey);
                if (dpSource == null)
                {
                    return;
                }

                // Same MapType reading as GetFieldMapHandle: blank or non-numeric text means 0.
                int.TryParse(linkRow.MapType, out mapType);
                DynamicObject fieldDataObject;
                switch (mapType)
                {
                    case 0:
                        // 字段的转换
                        dpTarget = GetFieldDynamicProperty(linkRow.DstFieldKey, targetBusinessInfo, linkRow.DstEntityKey);
                        // Redirects to the header or sub-head row like GetFieldDataObjectHandle,
                        // but decides on every call.
                        fieldDataObject = GetFieldDataObject(linkRow.DstFieldKey, targetBusinessInfo, targetDataEntity);
                        if (dpTarget != null)
                        {
                            value = dpTarget.GetValue(fieldDataObject);
                        }
                        break;
                    case 1:
                        // 字段的 直接赋值
                        if (dpSource != null)
                        {
                            value = Convert.ChangeType(linkRow.DstFieldKey, dpSource.PropertyType);
                        }
                        break;
                    case 2:
                        // 字段的 表达式赋值
                        value = CalcExprParser.GetExpressionValue(targetDataEntity, targetBusinessInfo, linkRow.DstEntityKey, ctx, linkRow.DstFieldKey);
                        break;
                }

                // 数值无法转换的返回空，引用类型可以转换成空
                if (dpSource != null)
                {
                    if (dpSource.PropertyType.IsAssignableFrom(typeof(ValueType)) && value == null)
                    {
                        return;
                    }
                    dpSource.SetValue(sourceDataEntity, value);
                }
            }
            catch
            {
                // 先忽略异常
            }
        }

        /// <summary>
        /// 获取字段上的数据对象
        /// 用来解决目标对象的值，由表体字段计算到表头对象上
        /// 解决字段与实体存储不匹配的问题
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="businessInfo"></param>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        private static DynamicObject GetFieldDataObject(string fieldKey, BusinessInfo businessInfo, DynamicObject dataEntity)
        {
            // Returns dataEntity unless the field's entity calls for its first sub-head row or its
            // header parent; an unknown key also returns dataEntity.
            DynamicObject retValue = dataEntity;
            Field field = businessInfo.GetField(fieldKey);
            if (field != null)
            {
                if (field.Entity is SubHeadEntity)
                {
                    retValue = field.Entity.DynamicProperty.GetValue<DynamicObjectCollection>(dataEntity).FirstOrDefault();
                }
                else if (field.Entity is HeadEntity)
                {
                    // 以下的用于单据体行字段按表头赋值的逻辑
                    if (dataEntity.Parent != null && field.Entity.EntryName == ((DynamicObject)dataEntity.Parent).DynamicObjectType.Name)
                    {
                        retValue = dataEntity.Parent as DynamicObject;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// 获取字段使用的数据对象访问属性
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="businessInfo"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        public static DynamicProperty GetFieldDynamicProperty(string fieldKey, BusinessInfo businessInfo, string entityKey)
        {
            DynamicProperty retPerperty = null;
            // Gives the property a value is read from or written to. Base data and related flex
            // group fields use their reference id property instead of their own, so mappings move
            // ids rather than loaded objects.
            Field field = businessInfo.GetField(fieldKey);
            if (field != null)
            {
                retPerperty = field.DynamicProperty;
                if (field is BaseDataField)
                {
                    retPerperty = (field as BaseDataField).RefIDDynamicProperty;
                }

                if (field is RelatedFlexGroupField)
                {
                    retPerperty = (field as RelatedFlexGroupField).RefIDDynamicProperty;
                }
            }
            else
            {
                // Keys that are not fields fall back to four synthetic forms, compared
                // case-insensitively: the form's master primary key name, its form id field name,
                // "{entityKey}_{EntryPkFieldName}" and "{entityKey}_{SeqFieldKey}"; only the last
                // two depend on entityKey.
                Entity entity = businessInfo.GetEntity(entityKey);

                if (StringUtils.EqualsIgnoreCase(fieldKey, businessInfo.GetForm().MasterPKFieldName))
                {
                    retPerperty = businessInfo.GetForm().MasterIdDynamicProperty;
                }
                else if (StringUtils.EqualsIgnoreCase(fieldKey, businessInfo.GetForm().FormIdFieldName))
                {
                    retPerperty = businessInfo.GetForm().FormIdDynamicProperty;
                }
                else if ((entity != null) && StringUtils.EqualsIgnoreCase($"{entity.Key}_{entity.EntryPkFieldName}", fieldKey))
                {
                    retPerperty = entity.DynamicObjectType.PrimaryKey;
                }
                else if ((entity != null) && StringUtils.EqualsIgnoreCase($"{entity.Key}_{entity.SeqFieldKey}", fieldKey))
                {
                    retPerperty = entity.SeqDynamicProperty;
                }
            }
            // Null when nothing matches; callers treat that as a row that cannot be mapped.
            return retPerperty;
        }

        /// <summary>
        /// 获取批号字段的文本数据对象访问属性
        /// </summary>
        /// <param name="fieldKey">字段</param>
        /// <param name="businessInfo">业务元数据</param>
        /// <param name="entityKey">实体标识</param>
        /// <returns></returns>
        public static DynamicProperty GetLotFieldDynamicProperty(string fieldKey, BusinessInfo businessInfo, string entityKey)
        {
            DynamicProperty retPerperty = null;
            // Null for any key that is not a lot field.
            Field field = businessInfo.GetField(fieldKey);
            if (field != null && field is LotField)
            {
                retPerperty = (field as LotField).TextDynamicProperty;
            }
            return retPerperty;
        }




        /// <summary>
        /// Returns the canonical key of the written field from the form metadata, or an empty
        /// string when SrcFieldKey is not a field.
        /// </summary>
        private static string GetSourceFieldKey(BillLinkView.LinkEntity linkRow, BusinessInfo sourceBusinessInfo)
        {
            Field sourceField = sourceBusinessInfo.GetField(linkRow.SrcFieldKey);
            if (sourceField != null)
            {
                return sourceField.Key;
            }
            return string.Empty;
        }

        private static string GetTargetFieldKey(BillLinkView.LinkEntity linkRow, BusinessInfo targetBusinessInfo)
        {
            // Only rows whose MapType is exactly "0" pass; a blank MapType, which
            // GetFieldMapHandle treats as 0, returns empty here.
            if (linkRow.MapType != 0.ToString())
            {
                return string.Empty;
            }
            Field targetField = targetBusinessInfo.GetField(linkRow.DstFieldKey);
            if (targetField != null)
            {
                return targetField.Key;
            }
            return string.Empty;
        }
    }
}
