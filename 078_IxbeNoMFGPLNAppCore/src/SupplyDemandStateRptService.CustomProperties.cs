/*
 * Copies extra field values from source business documents onto the supply/demand detail rows of a
 * report result. LoadCustProperty reads a field mapping from an operation parameter on the detail
 * form, groups the detail rows by the source form they came from, and handles each source form in
 * turn. For numeric-key forms, GetBillExtFieldMaps keeps only mapped fields that exist on the
 * source form and picks one entry to key by. GetBillInfos then queries header rows by bill id and
 * entry rows by entry id, and those rows are matched back to each detail row and written into its
 * target fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;

using IxbeNo.MFG.App;

using IxbeNo.MFG.Contracts.PLN;

using IxbeNo.Core.MFG.EntityHelper;

using IxbeNo.MFG.PLN.App.Core.DynamicReport;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 供需状态查询功能的业务逻辑
    /// </summary>
    public partial class SupplyDemandStateRptService : ISupplyDemandStateRptService
    {
        /// <summary>
        /// 加载自定义单据体数据
        /// </summary>
        private void LoadCustProperty(Context ctx, ResultContext resultContext, Tuple<string, string, string, string> optInfo)
        {
            // Nothing to fill when the result holds no detail rows, and no metadata is loaded in
            // that case.
            if (ListUtils.IsEmpty(resultContext.AllDetailCol))
            {
                return;
            }
            // 目标字段
            var srcForm = AppServiceContext.MetadataService.Load(ctx, "PLN_SupplyDemandStateDetail", true) as FormMetadata;
            var srcBillInfo = srcForm.BusinessInfo.GetForm();

            // 业务操作， 操作参数
            var operation = srcBillInfo.GetOperation(optInfo.Item1);
            // The field mapping comes only from the named operation's parameter expression; a
            // missing operation, a missing parameter or a blank expression means no custom fields
            // are filled.
            if (ObjectUtils.IsNullOrEmpty(operation) || ObjectUtils.IsNullOrEmpty(operation.Parmeter) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(operation.Parmeter.ExpressValue))
            {
                return;
            }
            // 操作参数 : SrcForm.Field1|DesetForm.Field1, SrcForm.Field2|DesetForm.Field2, SrcForm.Field3|DesetForm.Field3
            // 自定义字段映射
            var custFieldMaps = AppServiceContext.Utils.GetParas(operation.Parmeter.ExpressValue);
            if (ListUtils.IsEmpty(custFieldMaps))
            {
                // 无需加载
                return;
            }

            // 模型描述
            Dictionary<string, IGrouping<string, DynamicObject>> formMap = resultContext.AllDetailCol.GroupBy(g => g.GetDynamicValue<string>( optInfo.Item2, null) ?? string.Empty).ToDictionary(d => d.Key);

            // Each mapping key has the form "SourceForm|SourceField" and its value is the
            // detail-form target field, so splitting on '|' groups mappings per source form.
            // Detail rows were grouped above by their source form id, with null becoming an empty
            // string, so each mapping group finds its rows by the same key.
            List<IGrouping<string, KeyValuePair<string, string>>> groups = custFieldMaps.GroupBy(g => g.Key.Split('|')[0]).ToList();
            
            foreach (var fg in groups)
            {
                // A source form that has mappings but no detail rows in this result is skipped.
                if (!formMap.TryGetValue(fg.Key, out var formDetails))
                {
                    continue;
                }
                var formMeta = AppServiceContext.MetadataService.Load(ctx, fg.Key, true) as FormMetadata;
                // Forms with string primary keys go through FillStrBillInfos, given the detail
                // form's FInterId and FEntryId fields, instead of the numeric id queries below.
                if (formMeta.BusinessInfo.GetForm().PkFieldType == EnumPkFieldType.String)
                {
                    var entryIdSrcField = srcForm.BusinessInfo.GetField("FEntryId");
                    var interIdSrcField = srcForm.BusinessInfo.GetField("FInterId");

                    FillStrBillInfos(ctx, srcForm, interIdSrcField, entryIdSrcField, fg, formDetails);
                    continue;
                }
                string entityKey = string.Empty;
                // entityKey stays empty when every mapped field sits on the header; every row is
                // then matched by bill id.
                List<KeyValuePair<string, string>> custBillFieldKeys = GetBillExtFieldMaps(ctx, formMeta, fg, ref entityKey);

                if (ListUtils.IsEmpty(custBillFieldKeys))
                {
                    continue;
                }

                // The form's primary key is appended last on purpose, because GetBillInfos takes
                // the last key as the header key to select and join on.
                var billPkFields = custBillFieldKeys.Select(s => s.Key).ToList();

                var formPkKey = formMeta.BusinessInfo.GetForm().PkFieldName;
                billPkFields.Add(formPkKey);

                var detailEntrys = formDetails.ToList();

                // Item3 and Item4 name the detail fields that hold the source bill id and entry
                // id. They are passed through so that GetBillInfos reads the same ids that the
                // loop below uses.
                var srcBillProp = new Tuple<string, string, string, string>(fg.Key, entityKey, optInfo.Item3, optInfo.Item4);
                var billDetails = GetBillInfos(ctx, srcBillProp, billPkFields, detailEntrys);
                // Item1 is keyed by bill id and Item2 by entry id; with both empty there is
                // nothing to copy.
                if (ListUtils.IsEmpty(billDetails.Item1) && ListUtils.IsEmpty(billDetails.Item2))
                {
                    continue;
                }
                DynamicObject billObj = null;
                foreach (var dtl in detailEntrys)
                {
                    // Ids are read as strings, and an empty or unparsable value stays 0: "1001"
                    // gives 1001, while "" gives 0.
                    var interID = dtl.GetDynamicValue<string>(optInfo.Item3, null);
                    long interid = 0;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(interID))
                    {
                        long.TryParse(interID, out interid);
                    }
                    var entryID = dtl.GetDynamicValue<string>(optInfo.Item4, null);
                    long entryid = 0;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryID))
                    {
                        long.TryParse(entryID, out entryid);
                    }
                    // This mirrors how GetBillInfos split the ids: a row with a positive entry id
                    // and a known entry key was queried by entry id, and any other row by bill id.
                    // With entry id 0 and bill id 1001, the header dictionary is searched for
                    // 1001. TryGetValue sets billObj to null on a miss, so no value leaks from the
                    // previous row.
                    if (entryid > 0 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityKey))
                    {
                        billDetails.Item2.TryGetValue(entryid, out billObj);
                    }
                    else
                    {
                        billDetails.Item1.TryGetValue(interid, out  billObj);                        
                    }
                    if (ObjectUtils.IsNullOrEmpty(billObj))
                    {
                        continue;
                    }
                    foreach (var cfld in custBillFieldKeys)
                    {
                        var targetField = srcForm.BusinessInfo.GetField(cfld.Value);
                        var fldKey = cfld.Key;
                        // A source key written as "expression AS alias" comes back from the query
                        // under the alias, so the part after " AS " is the property to read; for
                        // example, "FX AS FY" reads FY.
                        if (fldKey.Contains(" AS "))
                        {
                            var splits = fldKey.Replace(" AS ", "$").Split('$');
                            fldKey = splits[1].Trim();
                        }
                        // Mappings whose target field is not on the detail form, or whose value
                        // the query did not return, are skipped without error.
                        if (ObjectUtils.IsNullOrEmpty(targetField) || !billObj.DynamicObjectType.Properties.ContainsKey(fldKey))
                        {
                            continue;
                        }
                        // Base-data and related flex-group targets are written through their "_Id"
                        // property rather than the object property itself.
                        if (targetField is BaseDataField || targetField is RelatedFlexGroupField)
                        {
                            // 基础资料字段，设置_Id
                            dtl[targetField.PropertyName + "_Id"] = billObj[fldKey];
                            // Lot targets also take a text value, which GetBillInfos selects as
                            // the source key plus "_Text".
                            if (targetField is LotField)
                            {
                                dtl[targetField.PropertyName + "_Text"] = billObj[cfld.Key + "_Text"];
                            }
                        }
                        else
                        {
                            // Any other field takes the source value as is.
                            dtl[targetField.PropertyName] = billObj[fldKey];
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 判定自定义映射字段中，哪些是存储在单据体中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billMetaData"></param>
        /// <param name="kvpFieldGroup"></param>
        /// <param name="entityKey">这些字段中的几个分录字段，每一单据只能有一个分录Id，这里指定是哪个单据体</param>
        /// <returns></returns>
        private List<KeyValuePair<string, string>> GetBillExtFieldMaps(Context ctx, FormMetadata billMetaData, IGrouping<string, KeyValuePair<string, string>> kvpFieldGroup, ref string entityKey)
        {
            // Filters one source form's mappings down to those whose source field exists on that
            // form. Each full key, with any " AS " alias, is kept paired with its target field,
            // and entityKey reports which entry's primary key the entry-level query should use.
            List<KeyValuePair<string, string>> detailKeyMaps = new List<KeyValuePair<string, string>>();
            // Only the first entry-level field found sets entityKey; fields from other entries are
            // still kept, but they are then read through that one entry.
            bool haveEnity = false;
            foreach (var fld in kvpFieldGroup)
            {
                string billFieldKey;
                var keys = fld.Key.Split('|');
                // Keys without a '|' carry no source field and are ignored.
                if (keys.Length >= 2)
                {
                    billFieldKey = keys[1];
                    var tstKey = billFieldKey;

                    // The metadata is looked up by the field expression part only, while tstKey
                    // keeps the full expression for the query.
                    if (billFieldKey.Contains(" AS "))
                    {
                        // Metadata is looked up by the expression before " AS ", while tstKey
                        // keeps the alias for the query.
                        var splits = billFieldKey.Replace(" AS ", "$").Split('$');
                        billFieldKey = splits[0].Trim();
                    }
                    // The key is first compared, ignoring case, with each entry's
                    // "{entryKey}_{seqFieldKey}" before falling back to field metadata.
                    var entry = billMetaData.BusinessInfo.Entrys.Where(w => StringUtils.EqualsIgnoreCase(string.Format("{0}_{1}", w.Key, w.SeqFieldKey), billFieldKey)).FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(entry))
                    {
                        detailKeyMaps.Add(new KeyValuePair<string, string>(tstKey, fld.Value));
                        if (!haveEnity)
                        {
                            haveEnity = true;
                            // The entry key is built as "{entryKey}_{entryPkFieldName}".
                            entityKey = string.Format("{0}_{1}", entry.Key, entry.EntryPkFieldName);
                        }
                    }
                    else
                    {
                        // 不考虑自定义字段为多列数据情况。
                        var fldMate = billMetaData.BusinessInfo.GetField(billFieldKey);
                        // Fields that are unknown or have a blank FieldName are dropped.
                        if (!ObjectUtils.IsNullOrEmpty(fldMate) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fldMate.FieldName))
                        {
                            detailKeyMaps.Add(new KeyValuePair<string, string>(tstKey, fld.Value));
                            // Header fields ("FBillHead") never set entityKey, so a mapping with
                            // only header fields leaves it empty.
                            if (!haveEnity && !StringUtils.EqualsIgnoreCase(fldMate.EntityKey, "FBillHead"))
                            {
                                haveEnity = true;
                                entityKey = string.Format("{0}_{1}", fldMate.EntityKey, fldMate.Entity.EntryPkFieldName);
                            }
                        }
                    }
                }
            }
            return detailKeyMaps;
        }
        /// <summary>
        /// 查询自定义字段对应的值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billProps"></param>
        /// <param name="billFieldKeys"></param>
        /// <param name="subAllDetails"></param>
        private Tuple<Dictionary<long, DynamicObject>, Dictionary<long, DynamicObject>>  GetBillInfos(Context ctx, Tuple<string, string, string, string> billProps, List<string> billFieldKeys, List<DynamicObject> subAllDetails)
        {
            // billProps holds, in order, the source form id, the entry key from
            // GetBillExtFieldMaps, and the detail fields holding the bill id and the entry id.
            List<long> interIds = new List<long>();
            List<long> entryIds = new List<long>();

            foreach (var item in subAllDetails)
            {
                // Each detail row is queried by exactly one id. That is its entry id when both the
                // entry key and a positive parsed entry id exist, and otherwise its bill id. An
                // entry id of "0" or "abc" falls back to the bill id, and a row with neither id
                // parsable is not queried.
                var strEntryID = ObjectUtils.IsNullOrEmptyOrWhiteSpace(billProps.Item4) ? string.Empty : item.GetDynamicValue<string>(billProps.Item4, null);
                long entryID = 0;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billProps.Item2) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(strEntryID) && long.TryParse(strEntryID, out entryID) && entryID > 0)
                {
                    entryIds.Add(entryID);
                    continue;
                }
                var interID = item.GetDynamicValue<string>(billProps.Item3, null);
                long id = 0;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(interID) && long.TryParse(interID, out id))
                {
                    interIds.Add(id);
                }
            }
            // 明细关联的单据体业务数据
            var entryBills = new Dictionary<long, DynamicObject>();

            // 单据头业务数据
            var billDetailBills = new Dictionary<long, DynamicObject>();

            var formMeta = AppServiceContext.MetadataService.Load(ctx, billProps.Item1, true) as FormMetadata;

            // The lot "_Text" keys go into a copy, so billFieldKeys itself stays unchanged for the
            // header query and its last-item key.
            List<string> billFldKeys = new List<string>();
            billFldKeys.AddRange(billFieldKeys);
            foreach (var facfld in billFieldKeys)
            {
                var targetField = formMeta.BusinessInfo.GetField(facfld);
                if (!ObjectUtils.IsNullOrEmpty(targetField) && targetField is LotField)
                {
                    billFldKeys.Add(facfld + "_Text");
                }
            }
            var queryBuilderParam = new QueryBuilderParemeter();
            queryBuilderParam.FormId = billProps.Item1;
            queryBuilderParam.SelectItems = SelectorItemInfo.CreateItems(billFldKeys.ToArray());
            // Entry query: the entry ids are passed as one integer table parameter, joined on the
            // entry key. The entry key is added to the select list so that each result row can be
            // keyed by it.
            if (!ListUtils.IsEmpty(entryIds))
            {
                // Duplicates are removed first, so ids 11, 11, 12 send two values.
                long[] entryIdsAry = entryIds.Distinct().ToArray();
                queryBuilderParam.SelectItems.Add(new SelectorItemInfo(billProps.Item2));
                ExtJoinTableDescription exJoinTab = new ExtJoinTableDescription
                {
                    TableName = StringUtils.GetSqlWithCardinality(entryIdsAry.Length, "@EntryIds", 1, true),
                    TableNameAs = "SPT1",
                    FieldName = "FID",
                    ScourceKey = billProps.Item2
                };
                queryBuilderParam.ExtJoinTables.Add(exJoinTab);
                var entyParam = new List<SqlParam>();
                entyParam.Add(new SqlParam("@EntryIds", KDDbType.udt_inttable, entryIdsAry));
                var entryQuery = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryBuilderParam, entyParam);
                // Grouping by the entry key and taking the first row keeps ToDictionary from
                // failing when a key returns more than one row.
                entryBills = entryQuery.GroupBy(g => g.GetDynamicValue<long>(billProps.Item2, 0)).ToDictionary(d => d.Key, v => v.First());
            }
            // Header query: only header-level fields are selected, plus the primary key that
            // LoadCustProperty appended as the last key.
            if (!ListUtils.IsEmpty(interIds))
            {
                List<string> billSelIds = new List<string>();
                var pkKey = billFieldKeys.Last();
                foreach (var facfld in billFieldKeys)
                {
                    var targetField = formMeta.BusinessInfo.GetField(facfld);
                    if (!ObjectUtils.IsNullOrEmpty(targetField) && StringUtils.EqualsIgnoreCase(targetField.EntityKey, "FBillHead"))
                    {
                        billSelIds.Add(facfld);
                    }
                }
                // The check avoids selecting the primary key twice when it already appears as a
                // header field.
                if (!billSelIds.Contains(pkKey))
                {
                    billSelIds.Add(pkKey);
                }
                // A fresh parameter object is built so that no select item or join from the entry
                // query carries over.
                queryBuilderParam = new QueryBuilderParemeter();
                queryBuilderParam.FormId = billProps.Item1;
                queryBuilderParam.SelectItems = SelectorItemInfo.CreateItems(billSelIds.ToArray());

                long[] dstIds = interIds.Distinct().ToArray();
                ExtJoinTableDescription exJoinTab = new ExtJoinTableDescription
                {
                    TableName = StringUtils.GetSqlWithCardinality(dstIds.Length, "@FIds", 1, true),
                    TableNameAs = "SPT0",
                    FieldName = "FID",
                    ScourceKey = pkKey
                };
                queryBuilderParam.ExtJoinTables.Add(exJoinTab);
                var parameter = new List<SqlParam>();
                parameter.Add(new SqlParam("@FIds", KDDbType.udt_inttable, dstIds));
                var interQuery = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryBuilderParam, parameter);
                // Rows with a missing key group under 0, and only the first row per key is kept.
                billDetailBills = interQuery.GroupBy(g => g.GetDynamicValue<long>(pkKey, 0)).ToDictionary(d => d.Key, v => v.First());
            }
            
            // Header rows come first and entry rows second; either dictionary stays empty when no
            // row asked for that kind of id.
            return new Tuple<Dictionary<long, DynamicObject>, Dictionary<long, DynamicObject>>(billDetailBills, entryBills);
        }
    }
}
