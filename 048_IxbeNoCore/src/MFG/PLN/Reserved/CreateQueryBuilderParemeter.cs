/*
 * Builds a QueryBuilderParemeter that reads identifying columns and mapped fields from one source
 * form. GetQueryBuilderParemeter first adds default select items for the primary key, form id,
 * bill number, and entry and sub-entry keys and sequences. While doing so it appends equality
 * conditions to a filter string from BillId, EntryId and DetailId. It then adds one item per
 * mapped field and attaches the filter only when IsFilter is true. DicFieldAlias records every
 * selected key with its alias, which skips mapped fields already selected and lets callers find
 * column names. SourceEntryKey, SourceSubEntryKey, BillId, EntryId, DetailId and IsFilter must be
 * set before that call.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    public class CreateQueryBuilderParemeter
    {
        /// <summary>
        /// Fixed property names under which the default columns are returned, so readers find the
        /// key, form id, bill number and entry ids under the same names whatever the source form
        /// calls its fields.
        /// </summary>
        public const string BillIdFormIdKey = "FFromId";
        public const string BillIdBillNoKey = "FBillNo";
        public const string BillIdKey = "FId";
        public const string EntryIdKey = "FEntryId";

        public const string EntrySeqKey = "FEntrySeq";
        public const string SubEntryIdKey = "FSubEntryID";
        public const string SubEntrySeqKey = "FSubEntrySeq";

        private BusinessInfo _SourceBusinessInfo;
        private IEnumerable<ParmValue> _MapFields;
        /// <summary>
        /// Maps each selected key to its alias. It lives for the whole instance, so entries from an
        /// earlier call stay in place.
        /// </summary>
        private Dictionary<string, string> _dicFieldAlias = new Dictionary<string, string>();
        /// <summary>
        /// Starts as an always-true condition so every appended condition can begin with AND.
        /// Conditions are appended and the string is never reset, so a second
        /// GetQueryBuilderParemeter call on the same instance repeats them.
        /// </summary>
        private string _filter = "  1=1 ";

        public CreateQueryBuilderParemeter(BusinessInfo sourceBusinessInfo,IEnumerable<ParmValue> mapFields)
        {
            _SourceBusinessInfo = sourceBusinessInfo;
            _MapFields = mapFields;
        }

        public BusinessInfo SourceBusinessInfo
        {
            get
            {
                return _SourceBusinessInfo;
            }
        }

        public Dictionary<string,string> DicFieldAlias
        {
            get
            {
                return _dicFieldAlias;
            }
        }

        public string SourceEntryKey { get; set; }

        public string SourceSubEntryKey { get; set; }

        public string BillId { get; set; }

        public long EntryId { get; set; }

        public long DetailId { get; set; }

        public bool IsFilter { get; set; }

        public QueryBuilderParemeter GetQueryBuilderParemeter()
        {
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter();

            queryParam.FormId = SourceBusinessInfo.GetForm().Id;

            DefaultSelectItems(queryParam);

            // Mapped fields are added after the defaults, so a mapped key already selected by
            // DefaultSelectItems is skipped by AddSelectItem's alias check.
            foreach (var fp in _MapFields)
            {
                AddSelectItem(queryParam, fp.BillFieldKey, fp.FieldKey);
            }

            // Without IsFilter, the conditions built above are left unused and the query is not
            // limited by BillId, EntryId or DetailId.
            if (IsFilter)
            {
                queryParam.FilterClauseWihtKey = _filter;
            }

            return queryParam;
        }

        private void DefaultSelectItems(QueryBuilderParemeter qbParemeter)
        {
            Form form = SourceBusinessInfo.GetForm();

            string pkName = form.PkFieldName;

            qbParemeter.SelectItems.Add(CreateSelectItem(pkName, BillIdKey));
            
            // With a string key, quotes are doubled: BillId "A'B" appends " AND <pk> = 'A''B'".
            // With a numeric key, BillId "100045" appends " AND <pk> = 100045".
            if (!string.IsNullOrWhiteSpace(BillId))
            {
                if (form.PkFieldType == EnumPkFieldType.STRING)
                {
                    _filter = _filter + string.Format(" AND {0} = '{1}'", pkName, BillId.Replace("'", "''"));
                }
                else
                {
                    long billIdValue;
                    // If BillId is not a valid long, TryParse leaves billIdValue at 0 and the
                    // condition compares the key with 0.
                    long.TryParse(BillId, out billIdValue);
                    _filter = _filter + string.Format(" AND {0} = {1}", pkName, billIdValue);
                }
            }
            

            // The form id column is added only when the form defines a form id field. The bill
            // number column below follows the same rule for the bill number field's key.
            if (!string.IsNullOrWhiteSpace(form.FormIdFieldName))
            {
                string formIdKey = form.FormIdFieldName;

                qbParemeter.SelectItems.Add(CreateSelectItem(formIdKey, BillIdFormIdKey));
            }

            if (!string.IsNullOrWhiteSpace(SourceBusinessInfo.GetBillNoField().Key))
            {
                string billNoKey = SourceBusinessInfo.GetBillNoField().Key;

                qbParemeter.SelectItems.Add(CreateSelectItem(billNoKey, BillIdBillNoKey));
            }

            // The entry key goes through AddPKField, which may also add the EntryId condition. The
            // sequence column key joins entity key and sequence key, e.g. "FEntity" and "FSeq"
            // give "FEntity_FSeq".
            if (!string.IsNullOrWhiteSpace(SourceEntryKey))
            {
                Entity srcEntryEntity = SourceBusinessInfo.GetEntryEntity(SourceEntryKey);

                AddPKField(qbParemeter, srcEntryEntity, EntryIdKey);

                if (!string.IsNullOrWhiteSpace(srcEntryEntity.SeqFieldKey))
                {
                    string seqKey = srcEntryEntity.Key + "_" + srcEntryEntity.SeqFieldKey;
                    qbParemeter.SelectItems.Add(CreateSelectItem(seqKey, EntrySeqKey));
                    // This stores the reverse mapping, alias to key, next to the key-to-alias
                    // entry CreateSelectItem already made, so the sequence column can also be
                    // looked up by its alias.
                    DicFieldAlias[EntrySeqKey] = seqKey;
                }
            }

            // The sub-entry works the same way as the entry above. Because its entity is a
            // SubEntryEntity, AddPKField filters it by DetailId.
            if (!string.IsNullOrWhiteSpace(SourceSubEntryKey))
            {
                Entity srcSubEntryEntity = SourceBusinessInfo.GetEntryEntity(SourceSubEntryKey);

                AddPKField(qbParemeter, srcSubEntryEntity, SubEntryIdKey);

                if (!string.IsNullOrWhiteSpace(srcSubEntryEntity.SeqFieldKey))
                {
                    string seqKey = srcSubEntryEntity.Key + "_" + srcSubEntryEntity.SeqFieldKey;
                    qbParemeter.SelectItems.Add(CreateSelectItem(seqKey, SubEntrySeqKey));
                    DicFieldAlias[SubEntrySeqKey] = seqKey;
                }
            }
        }

        private SelectorItemInfo CreateSelectItem(string key,string aliasName)
        {
            SelectorItemInfo item = new SelectorItemInfo(key);
            item.PropertyName = aliasName;

            // Overwrites any earlier alias for the same key, so the last select item added for a
            // key decides its alias.
            DicFieldAlias[key] = aliasName;

            return item;
        }

        private void AddPKField(QueryBuilderParemeter qbParemeter, Entity entryEntity, string aliasName)
        {
            // The key is "<entity key>_<entry pk name>". A SubEntryEntity is filtered by DetailId
            // and any other entry by EntryId, and an id of zero or less adds no condition. For
            // example, EntryId 12 appends " AND <key> = 12".
            string fieldKey = entryEntity.Key + "_" + entryEntity.EntryPkFieldName; 

            qbParemeter.SelectItems.Add(CreateSelectItem(fieldKey, aliasName));

            if (entryEntity is SubEntryEntity)
            {
                if (DetailId > 0)
                {
                    _filter = _filter + string.Format(" AND {0} = {1}", fieldKey, DetailId);
                }
            }
            else
            {
                if (EntryId > 0)
                {
                    _filter = _filter + string.Format(" AND {0} = {1}", fieldKey, EntryId);
                }
            }
        }

        private void AddSelectItem(QueryBuilderParemeter qbParemeter,string key, string aliasName)
        {
            if (DicFieldAlias.ContainsKey(key))
            {
                return;
            }

            // For a dotted key, the second part, joined with the third when there are exactly
            // three parts, becomes refId. The first part is used as a format string with refId as
            // its only argument, so refId appears in the selector key only where the first part
            // contains {0}. For example, "FMaterialId.FNumber" selects "FMaterialId". Dotted keys
            // skip the element lookup below.
            if (key.Split('.').Length > 1)
            {
                string refId = key.Split('.')[1];
                if (key.Split('.').Length == 3)
                {
                    refId = string.Format("{0}.{1}", refId, key.Split('.')[2]);
                }
                SelectorRefItemInfo refItem = new SelectorRefItemInfo(string.Format(key.Split('.')[0], refId));

                DicFieldAlias[key] = aliasName;
                refItem.PropertyName = aliasName;
                qbParemeter.SelectItems.Add(refItem);

                return;
            }

            // A key that the source form does not define is ignored, and nothing is selected for
            // it.
            Element element = SourceBusinessInfo.GetElement(key);
            
            if (Equals(element, null))
            {
                return;
            }

            if (element is Field)
            {
                qbParemeter.SelectItems.Add(CreateSelectItem(key, aliasName));
            }

            // This check is independent of the Field check above. An element that matches both
            // gets the key and its "_Text" column under the same alias, and only the later key
            // keeps that alias in DicFieldAlias.
            if (element is LotField)
            {
                string lotKey = key + "_Text";
                qbParemeter.SelectItems.Add(CreateSelectItem(lotKey, aliasName));
            }
        }
    }
}
