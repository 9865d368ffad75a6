/*
 * Copies a JSON-style payload of nested dictionaries into a bill's data object through the form
 * model and view, one field at a time. MapComplexProperty walks the payload keys and resolves each
 * key to a metadata element. Sub-head entities recurse into their single row, entry entities go to
 * MapCollectionProperty, and fields go to type-specific setters that write through the model and
 * then fire the view's field update service. MapCollectionProperty reconciles entry rows with the
 * payload and gathers base data numbers per field into _basedataFieldNumbers. SetBaseDataField
 * later resolves those numbers for all rows in one batch, the first time it meets that field. When
 * verification is on, base data values that stay empty after assignment add a line to
 * SbVerifyResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// Abstract base that works through Model, BillBusinessInfo and ServiceContext inherited from
    /// OperationWebServiceBase. Its instance fields (the number cache, the set of finished batch
    /// keys and the verification text) build up across calls on the same instance.
    /// </summary>
    public abstract class MapPropertyService : OperationWebServiceBase
    {
        // 是否删除所有明细行及下级：true:删除 false:不删除
        private bool _isDeleteEntry = true;

        // 需要透传的字段
        private HashSet<string> _needReturnFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// When true, the base data setters check after each assignment whether the field is still
        /// empty and record a message for it.
        /// </summary>
        private bool _isVerifyBaseDataField;

        /// <summary>
        /// Form metadata of base data lookup objects, keyed case-insensitively by lookup form id.
        /// It is static, so every instance shares it, and only SetMulField fills it.
        /// </summary>
        private static Dictionary<string, FormMetadata> _dctBaseDataMeta = new Dictionary<string, FormMetadata>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Default true makes SetPrimaryProperty discard incoming Id values, so the payload's
        /// primary key never overwrites the target's Id.
        /// </summary>
        protected virtual bool IgnorePKValue { get { return true; } }

        /// <summary>
        /// Decides how MapCollectionProperty treats existing rows missing from the payload. When
        /// false, each such row is removed and rows are also pre-created for the source count. When
        /// true, such a row is removed only if IsDeleteEntry is set or its own Id is empty or zero.
        /// </summary>
        protected virtual bool HasPKValue { get { return false; } }

        protected virtual bool IsEnableMapper { get { return true; } }

        /// <summary>
        /// Enables gathering base data numbers across entry rows for one batch lookup per field;
        /// sub-entry entities never take part.
        /// </summary>
        protected virtual bool IsNumberSearch { get { return true; } }

        /// <summary>
        /// Created on the first RelatedFlexGroupField value and reused for later ones.
        /// </summary>
        private MapFlexFieldHelper _mapFlexFieldHelper;

        /// <summary>
        /// Created on the first call to ResolveNeedReturnFields and reused afterwards.
        /// </summary>
        private ResolveParamHelper _resolveParamHelper;

        /// <summary>
        /// Only consulted when HasPKValue is true; with HasPKValue false, unmatched rows are
        /// removed regardless.
        /// </summary>
        public virtual bool IsDeleteEntry
        {
            set { _isDeleteEntry = value; }
            get { return _isDeleteEntry; }
        }

        /// <summary>
        /// Passed to ResolveParamHelper. The default set ignores case, but the setter replaces the
        /// whole set, so the comparer then depends on the caller.
        /// </summary>
        public virtual HashSet<string> NeedReturnFields
        {
            get { return _needReturnFields; }
            set { _needReturnFields = value; }
        }

        /// <summary>
        /// Read twice per assignment: by SetBaseDataField before calling VerifyBaseDataField, and
        /// again inside that method.
        /// </summary>
        public virtual bool IsVerifyBaseDataField
        {
            get
            {
                return _isVerifyBaseDataField;
            }
            set
            {
                _isVerifyBaseDataField = value;
            }
        }

        /// <summary>
        /// Gets one line per unresolved base data value; this class only appends to it and never
        /// resets it.
        /// </summary>
        private StringBuilder _sbVerifyResult = new StringBuilder();

        public virtual StringBuilder SbVerifyResult
        {
            get
            {
                return _sbVerifyResult;
            }
            set
            {
                _sbVerifyResult = value;
            }
        }


        /// <summary>
        /// Collects decimal fields that name a summary link field and asks the model to fill each
        /// one from its linked field. A field whose link does not resolve to a field with a
        /// non-empty FieldName is skipped, and nothing happens when no decimal field has a link.
        /// </summary>
        protected void SummaryDataAndFill()
        {
            var summaryFields = this.Model.BillBusinessInfo.GetFieldList().Where(f => f is DecimalField && !ObjectUtils.IsNullOrEmpty(((DecimalField)f).SummaryLinkField)).Select(f => (DecimalField)f).ToList();
            if (summaryFields.Count > 0)
            {
                Field linkFieldObject;
                foreach (var itemField in summaryFields)
                {
                    linkFieldObject = this.Model.BillBusinessInfo.GetField(itemField.SummaryLinkField);
                    if (linkFieldObject == null || ObjectUtils.IsNullOrEmpty(linkFieldObject.FieldName))
                    {
                        continue;
                    }
                    this.Model.SummaryDataAndFill(itemField, itemField.SummaryLinkField);
                }
            }
        }


        /// <summary>
        /// Per base data field key, a map from target row index to the number text, plus the target
        /// row count taken when that key was first seen. Example: rows 0 and 2 carry numbers "A"
        /// and "B" in a 3-row entry, giving ({0:"A", 2:"B"}, 3).
        /// </summary>
        private Dictionary<string, Tuple<Dictionary<int, string>, int>> _basedataFieldNumbers = new Dictionary<string, Tuple<Dictionary<int, string>, int>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Field keys whose batch lookup has already run, so DoBatchBaseFieldNumbers runs at most
        /// once per field key on this instance.
        /// </summary>
        private HashSet<string> _hasUpdatedBaseKey = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reconciles an entry's rows with the payload rows, then maps each payload row onto its
        /// target row. Rows are matched by Id. Payload rows with an empty or "0" id consume newly
        /// appended rows in order, and kept rows are updated in place. A null sourceRows leaves the
        /// entry untouched.
        /// </summary>
        protected void MapCollectionProperty(Entity enity, IList<Dictionary<string, object>> sourceRows, DynamicObjectCollection targetRows, HashSet<string> NeedUpDateFields = null, string specialReferenceTable = null)
        {
            if (sourceRows == null)
            {
                return;
            }
            if (!this.HasPKValue)
            {
                this.Model.BatchCreateNewEntryRow(enity.Key, sourceRows.Count);
            }
            // Name of the payload key that carries each row's id; GetDicValue reads it exactly
            // first, then ignoring case.
            var entityPkFieldName = enity.EntryPkFieldName;


            // 先删除内存上需要删除的分录行，再插入新的行，避免逐行删除时执行字段事件，性能有非常大的提升
            /////  性能优化

            List<DynamicObject> removeObjects = new List<DynamicObject>();
            List<string> targetIds = new List<string>();
            int newIdRowCount = 0;  //计算有多少个空ID的行
            // First pass splits payload rows into ids of existing rows and a count of new rows;
            // "0" counts as no id.
            foreach (var source in sourceRows)
            {
                string pkId = Convert.ToString(GetDicValue(source, entityPkFieldName));
                if (ObjectUtils.IsNullOrEmpty(pkId) || pkId == "0")
                {
                    newIdRowCount++;
                    continue;
                }
                targetIds.Add(pkId);
            }

            // 如果内存的Id 不在源单传进来的Id 里面，则需要删除该行
            for (int i = 0; i < targetRows.Count; i++)
            {
                // Target rows are compared as strings, so a numeric Id 5 matches the payload text
                // "5".
                string pkId = Convert.ToString(targetRows[i]["Id"]);
                if (!targetIds.Any(x => x == pkId))
                {
                    if (!this.HasPKValue)
                    {
                        removeObjects.Add(targetRows[i]);
                    }
                    else if (this.IsDeleteEntry || ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkId) || pkId == "0")
                    {
                        removeObjects.Add(targetRows[i]);
                    }
                }
            }

            var removed = false;
            // Removal happens after the scan so the loop above never sees the collection shrink
            // underneath it.
            foreach (var obj in removeObjects)
            {
                var index = targetRows.IndexOf(obj);
                if (index >= 0)
                {
                    targetRows.RemoveAt(index);
                    removed = true;
                }
            }
            // New rows are appended after the surviving rows, which is what the start index below
            // relies on.
            if (newIdRowCount > 0)
            {
                // 插入新的未保存的行的时候，如果有需要更新的新行，创建新行
                this.Model.BatchCreateNewEntryRow(enity.Key, newIdRowCount);
            }

            // Seq is rewritten only when rows were removed; pure additions keep the numbering the
            // model gave them.
            if (removed)
            {
                // 删除行后重新设置序列号
                ReSortSeqField(targetRows);
            }

            // Rows without an id were appended after the kept rows, so they start at the count of
            // rows before them. Example: 3 kept rows and 2 rows without id give a start index of 3.
            int newRowsIndex = targetRows.Count - newIdRowCount;
            // Payload rows keyed by their target row index, filled only when the number gathering
            // below runs.
            Dictionary<int, Dictionary<string, object>> batchEntryDIcValues = new Dictionary<int, Dictionary<string, object>>();
            if (this.IsNumberSearch && !(enity is SubEntryEntity))//分录上套子分录有可能存在同编码 暂时去掉
            {
                for (int i = 0, sizi = sourceRows.Count; i < sizi; i++)
                {
                    var entryDicValue = sourceRows[i];
                    if (entryDicValue != null)
                    {
                        string pkId = Convert.ToString(GetDicValue(entryDicValue, entityPkFieldName));
                        DynamicObject rowData;
                        if (ObjectUtils.IsNullOrEmpty(pkId) || pkId == "0") // 没有主键的行
                        {
                            // New target rows are handed out in payload order, so the first
                            // id-less payload row gets the first appended row.
                            rowData = targetRows[newRowsIndex++];
                        }
                        else
                        {
                            rowData = targetRows.FirstOrDefault(x => Convert.ToString(x["Id"]) == pkId);
                        }

                        // The row index found here keys both the number cache and the later
                        // mapping loop.
                        var rowIndex = targetRows.IndexOf(rowData);
                        batchEntryDIcValues[rowIndex] = entryDicValue;

                        foreach (var dic in entryDicValue)
                        {
                            if (dic.Value != null)
                            {
                                var fieldName = dic.Key;
                                var element = GetElement(fieldName);
                                // Multi-select and item class fields are left out because they are
                                // handled by their own setters and not by a single number.
                                if (element != null && !(element is MulBaseDataField) && !(element is MulAssistantField) && !(element is ItemClassField))
                                {
                                    var field = element as BaseDataField;
                                    // Only fields that accept a value by number are gathered; the
                                    // value must be a dictionary, or the cast throws
                                    // InvalidCastException.
                                    if (field != null && field.SupportSetValueByNumber)
                                    {
                                        var dataObject = (Dictionary<string, object>)dic.Value;
                                        using (var enm = dataObject.GetEnumerator())
                                        {
                                            while (enm.MoveNext())
                                            {
                                                // The first key that matches the field's search
                                                // field name ignoring case supplies the number, and
                                                // the break stops the search there.
                                                if (enm.Current.Key.Equals(field.SrcFindFieldName, StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    Dictionary<int, string> numberInfos;
                                                    if (_basedataFieldNumbers.ContainsKey(element.Key))
                                                    {
                                                        numberInfos = _basedataFieldNumbers[element.Key].Item1; //缓存的Dictionary的Value有可能相同 建议使用row作为key
                                                        // Later payload rows add to the same map by row
                                                        // index; Item2 keeps the row count taken when the
                                                        // key was first created.
                                                        numberInfos[rowIndex] = enm.Current.Value.ToString();
                                                    }
                                                    else
                                                    {
                                                        numberInfos = new Dictionary<int, string>();
                                                        numberInfos[rowIndex] = enm.Current.Value.ToString();
                                                        _basedataFieldNumbers[element.Key] = new Tuple<Dictionary<int, string>, int>(numberInfos, targetRows.Count);
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Batch path walks target rows in order and moves row focus to every row, including
            // rows with no payload, but maps only the rows that have one.
            if (batchEntryDIcValues.Count > 0)
            {
                for (int i = 0; i < targetRows.Count; i++)
                {
                    var rowData = targetRows[i];
                    Model.SetEntryCurrentRowIndex(enity.Key, i);
                    if (batchEntryDIcValues.ContainsKey(i))
                    {
                        var entryDicValue = batchEntryDIcValues[i];
                        this.MapComplexProperty(entityPkFieldName, entryDicValue, rowData, i, NeedUpDateFields);
                    }
                }
            }
            else
            {
                // Fallback path follows payload order, finding the target row the same way as the
                // gathering loop.
                for (int i = 0; i < sourceRows.Count; i++)
                {
                    var entryDicValue = sourceRows[i];
                    
                    string pkId = Convert.ToString(GetDicValue(entryDicValue, entityPkFieldName));
                    DynamicObject rowData;
                    if (ObjectUtils.IsNullOrEmpty(pkId) || pkId == "0") // 没有主键的行
                    {
                        rowData = targetRows[newRowsIndex++];
                    }
                    else
                    {
                        rowData = targetRows.FirstOrDefault(x => Convert.ToString(x["Id"]) == pkId);
                    }
                    //只Set行焦点, 不修改
                    Model.SetEntryCurrentRowIndex(enity.Key, targetRows.IndexOf(rowData));

                    this.MapComplexProperty(entityPkFieldName, entryDicValue, rowData, targetRows.IndexOf(rowData), NeedUpDateFields);
                }
            }
        }

        /// <summary>
        /// 重新排序序列号字段
        /// </summary>
        /// <param name="targetRows"></param>
        private void ReSortSeqField(DynamicObjectCollection targetRows)
        {
            // Rewrites Seq as 1-based positions when the row type has a Seq property. Example:
            // rows left with Seq 1, 3, 4 become 1, 2, 3.
            DynamicProperty property;
            targetRows.DynamicCollectionItemPropertyType.Properties.TryGetValue("Seq", out property);
            if (property != null)
            {
                DynamicObject detail;
                for (int i = 0; i < targetRows.Count; i++)
                {
                    detail = targetRows[i];
                    detail["Seq"] = i + 1;
                }
            }
        }

        /// <summary>
        /// 获取元素对象
        /// </summary>
        /// <param name="elementName"></param>
        /// <returns></returns>
        private Element GetElement(string elementName)
        {
            // Tries the key as given first, then again with everything up to and including the
            // first "__" removed. Example: "X__FQty" is retried as "FQty".
            var element = BillBusinessInfo.GetElement(elementName);
            if (element != null)
            {
                return element;
            }
            var index = elementName.IndexOf("__");
            if (index > -1)
            {
                var noTableName = elementName.Substring(index + 2);
                element = BillBusinessInfo.GetElement(noTableName);
            }
            return element;
        }


        /// <summary>
        /// 刷新主业务组织字段, 按照外层的main业务组织设置
        /// 调接口，主组织不再序列化进来，需要手动修改一次
        /// </summary>
        protected void UpdateOrgField(Dictionary<string, object> sourceObj, int rowIndex = 0)
        {
            // Uses the first main organisation field in element order; the payload value under its
            // key is applied to the head with row index 0.
            OrgField orgField = null;
            foreach (var element in BillBusinessInfo.Elements)
            {
                var org = element as OrgField;
                if (org != null && org.IsMainOrgField())
                {
                    orgField = org;
                    break;
                }
            }
                if (orgField != null)
                {
                    var orgValue = GetDicValue(sourceObj, orgField.Key);
                    if (orgValue != null)
                    {
                        this.SetBaseDataField(orgField, null, orgValue, 0);
                    }
                }
        }

        // 将Json的数据复制到DataObject对象
        protected void MapComplexProperty(string pkProperty, Dictionary<string, object> sourceObj, DynamicObject targetObj, int rowIndex, HashSet<string> NeedUpDateFields = null)
        {
            // Maps one payload dictionary onto one data object row; keys with null values are
            // skipped, and so are keys that resolve to no element.
            if (sourceObj == null)
            {
                return;
            }
            if (targetObj == null)
            {
                return;
            }

            // Json的数据复制到DataObject对象
            foreach (var keyValuePair in sourceObj)
            {
                if (keyValuePair.Value != null)
                {
                    var propName = keyValuePair.Key;
                    // The row id key is routed to SetPrimaryProperty, which ignores it unless
                    // IgnorePKValue is false.
                    if (StringUtils.EqualsIgnoreCase(propName, pkProperty))
                    {
                        SetPrimaryProperty(propName, keyValuePair.Value, targetObj);
                    }
                    else
                    {
                        var element = this.GetElement(propName);
                        if (element != null)
                        {
                            // A null or empty NeedUpDateFields means every field is mapped.
                            // Otherwise a field passes if the set holds its key or "formId__key".
                            if (NeedUpDateFields != null && NeedUpDateFields.Count > 0)
                            {
                                var fieldIdInKey = this.BillBusinessInfo.GetForm().Id + "__" + element.Key;
                                if (!NeedUpDateFields.Contains(element.Key) && !NeedUpDateFields.Contains(fieldIdInKey))
                                {
                                    continue;
                                }
                            }
                            // A sub-head entity holds a single row: the first existing row is
                            // reused, or one is created, and the nested payload is mapped onto it
                            // as row 0.
                            if (element is SubHeadEntity)
                            {  
                                // 单据头授权特性字段
                                DynamicObject headSubEntity = null;
                                DynamicObjectCollection collection = targetObj[(element as SubHeadEntity).EntryName]
                                                                            as DynamicObjectCollection;
                                if (collection != null && collection.Count() > 0)
                                {
                                    headSubEntity = collection[0];
                                }
                                else
                                {
                                    headSubEntity = new DynamicObject((element as SubHeadEntity).DynamicObjectType);
                                    collection.Add(headSubEntity);
                                }
                                var dataObject = (Dictionary<string, object>)keyValuePair.Value;
                                if (dataObject != null && dataObject.Count() > 0)
                                {
                                    MapComplexProperty(pkProperty, dataObject, headSubEntity, 0, NeedUpDateFields);
                                }
                            }
                            else if (element is EntryEntity)
                            {
                                // The entry value must be an enumerable of dictionaries. An empty
                                // array maps nothing, so existing rows are left as they are.
                                var collection = (IEnumerable)keyValuePair.Value;

                                var list = new List<Dictionary<string, object>>();

                                foreach (var dataObject in collection)
                                {
                                    var item = (Dictionary<string, object>)dataObject;
                                    list.Add(item);
                                }
                                if (list.Count > 0)
                                {
                                    MapCollectionProperty(
                                    element as EntryEntity,
                                    list,
                                    (DynamicObjectCollection)targetObj[(element as EntryEntity).EntryName],NeedUpDateFields);
                                }
                            }
                            else if (element is Field)
                            {
                                try
                                {
                                    var field = element as Field;
                                    // The specific field types are tested before the general
                                    // BaseDataField branch, so the more specific handler wins
                                    // where the types overlap.
                                    if (field is RelatedFlexGroupField)
                                    {
                                        if (_mapFlexFieldHelper == null)
                                        {
                                            _mapFlexFieldHelper = new MapFlexFieldHelper(this.ServiceContext, this.Model, this.BillBusinessInfo);
                                        }
                                        _mapFlexFieldHelper.SetFlexValue((RelatedFlexGroupField)field, targetObj, keyValuePair.Value, rowIndex);
                                    }
                                    else if ((field is MulBaseDataField) || (field is MulAssistantField))
                                    {
                                        SetMulField(field, targetObj, keyValuePair.Value, rowIndex);
                                    }
                                    else if (field is LotField || field is BaseDataTextField)
                                    {
                                        SetLotAndBaseDataTextField(field, targetObj, keyValuePair.Value, rowIndex);
                                    }
                                    else if (field is BaseDataField)
                                    {
                                        SetBaseDataField(field as BaseDataField, targetObj, keyValuePair.Value, rowIndex);
                                    }
                                    else if (field is LargeTextField)
                                    {
                                        SetLargeTextField(field as LargeTextField, targetObj, keyValuePair, sourceObj, rowIndex);
                                    }
                                    else
                                    {
                                        SetSimpleProperty(field, targetObj, keyValuePair.Value, rowIndex);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    var errorMsg = "MapComplexProperty Field Error ：【" + keyValuePair.Key + "】:" + ObjectUtils.Object2String(ex.Message);
                                    Logger.Error("WebAPI", errorMsg, ex);
                                    throw;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the "Value" entry of the first item in the list and sets it; a null or empty list
        /// sets null.
        /// </summary>
        private void SetMultiLangTextField(Field field, DynamicObject targetObj, object value, int rowIndex)
        {
            var list = (IList)value;
            var fieldValue = ObjectUtils.IsNullOrEmpty(list) || list.Count == 0
                ? null
                : ((Dictionary<string, object>)list[0])["Value"];
            this.Model.SetValue(field, targetObj, fieldValue, rowIndex);
        }

        /// <summary>
        /// Resolves a list of number objects to primary keys in one query and sets them as the
        /// field's whole value. A number that is empty or entirely absent leaves the field
        /// unchanged.
        /// </summary>
        private void SetMulField(Field field, DynamicObject targetObj, object value, int rowIndex)
        {
            var dataObject = (field as BaseDataField);

            FormMetadata baseDataMeta = null;
            // The metadata cache is static and shared by all instances. It is a plain Dictionary
            // accessed under a lock on itself.
            lock (_dctBaseDataMeta)
            {
            // The metadata cache is checked and filled inside the lock, so two threads never add
            // the same form id at once.
            if (_dctBaseDataMeta.ContainsKey(dataObject.LookUpObject.FormId))
            {
                baseDataMeta = _dctBaseDataMeta[dataObject.LookUpObject.FormId];
            }
            else
            {
                baseDataMeta = Kingdee.BOS.ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(this.Model.Context, dataObject.LookUpObject.FormId);
                _dctBaseDataMeta[dataObject.LookUpObject.FormId] = baseDataMeta;
            }
            }

            var mulItems = (IEnumerable)value;
            var numbers = new List<string>();
            foreach (var mulItem in mulItems)
            {
                var itemDic = (Dictionary<string, object>)mulItem;
                // The number key is found ignoring case. If an item lacks it, key is null and the
                // indexer throws.
                var key = itemDic.Keys.FirstOrDefault(o => o.Equals(dataObject.SrcFindFieldName, StringComparison.InvariantCultureIgnoreCase));
                var numValue = itemDic[key].ToString();
                if (numValue.Length == 0)  // 过滤编码为空
                {
                    continue;
                }
                numbers.Add(numValue);
            }

            if (numbers.Count() == 0)
            {
                return;
            }
            // All numbers go through a single lookup; rowIndex is then used for both the value set
            // and the update event.
            var pks = OperationUtil.GetPkByNumbers(this.Model.Context, baseDataMeta.BusinessInfo, numbers, 0);
            this.Model.SetValue(field.Key, pks, rowIndex);
            this.ServiceContext.View.InvokeFieldUpdateService(field.Key, rowIndex);
        }

        // 设置关联信息
        // 此处的关联信息与接收基础资料的关联信息不一样，这里只有自定义录入项关联的属性，两者都存储在关联信息属性中
        // 对于自定义录入项来讲，对应的是：标识自定义录入项 - 关联信息
        private void SetRelatedField(Field field, DynamicObject targetObject, object value, int rowIndex)
        {
            // Each key names a flex sub-field. Empty values are skipped, and base data sub-fields
            // are set by the number found under "FNumber".
            var dic = (Dictionary<string, object>)value;
            foreach (var relateItem in dic)
            {
                var fieldValue = relateItem.Value;
                if (ObjectUtils.IsNullOrEmpty(fieldValue))
                {
                    // 不支持传空值
                    continue;
                }
                // 这里的Key是原始数据包的Key，不带表名
                var dynamicField = ((RelatedFlexGroupField)field).RelateFlexBusinessInfo.GetField(relateItem.Key.Substring(relateItem.Key.IndexOf("__") + 2));
                if (dynamicField is BaseDataField)
                {
                    // 传入的是一个对象，结构是：｛FNumber:xxx, Fname:''｝
                    var objDic = (Dictionary<string, object>)relateItem.Value;
                    var numberValue = GetDicValue(objDic, "FNumber");
                    if (ObjectUtils.IsNullOrEmpty(numberValue))
                    {
                        // 不支持传编码为空
                        continue;
                    }
                    // 弹性域字段的Key需要以“$$”开头
                    this.Model.SetItemValueByNumber("$$" + relateItem.Key, numberValue.ToString(), rowIndex);
                    this.ServiceContext.View.InvokeFieldUpdateService("$$" + relateItem.Key, rowIndex);
                }
                else
                {
                    this.Model.SetValue("$$" + relateItem.Key, fieldValue, rowIndex);
                    this.ServiceContext.View.InvokeFieldUpdateService("$$" + relateItem.Key, rowIndex);
                }
            }
        }

        private void SetStockLockField(DynamicObject targetAuxObj, object value)
        {
        }

        // 资料字段的赋值，支持按Id或编码赋值
        private void SetBaseDataField(BaseDataField field, DynamicObject targetObject, object value, int rowIndex)
        {
            if (value == null)
            {
                return;
            }
            var dicValues = (Dictionary<string, object>)value;
            if (dicValues == null)
            {
                return;
            }
            // Records whether the payload object carries the lookup number key, compared ignoring
            // case.
            bool isContainFnumber = false;
            dicValues.Keys.ToList().ForEach(e =>
                                            {
                                                if (e.Equals(field.SrcFindFieldName, StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    isContainFnumber = true;
                                                }
                                            });
            // Batch path: the first row to reach this field runs the lookup for all gathered rows;
            // later rows only verify. Example: entry rows 0 to 2 have numbers, so row 0 triggers
            // the lookup for all three and rows 1 and 2 skip it.
            if (_basedataFieldNumbers.ContainsKey(field.Key) && isContainFnumber)
            {
                if (!this._hasUpdatedBaseKey.Contains(field.Key))
                {
                    DoBatchBaseFieldNumbers(field, _basedataFieldNumbers[field.Key], rowIndex);
                    this._hasUpdatedBaseKey.Add(field.Key);
                }
                if (IsVerifyBaseDataField == true)
                {
                    VerifyBaseDataField(field, targetObject, dicValues, rowIndex);
                }

            }
            else
            {
                // Direct path: the first key, in dictionary order, that matches the lookup primary
                // key with a non-empty value, or the search field name, sets the value and ends
                // the loop.
                foreach (var dicValue in dicValues)
                {
                    // 获取资料字段属性
                    // 从客户端传入的数据包中获取真实 Id值进行赋值(保证数据的准确性)
                    // 源单编码应该为最新编码 根据Id来找回最新编码
                    if (dicValue.Key.Equals(field.LookUpObject.PkFieldName, StringComparison.InvariantCultureIgnoreCase) && ObjectUtils.Object2String(dicValue.Value).Length > 0)
                    {

                        this.Model.SetItemValueByID(field.Key, dicValue.Value, rowIndex);
                        this.ServiceContext.View.InvokeFieldUpdateService(field.Key, rowIndex);
                        if (IsVerifyBaseDataField == true)
                        {
                            VerifyBaseDataField(field, targetObject, dicValues, rowIndex);
                        }
                        break;
                    }
                    else if (dicValue.Key.Equals(field.SrcFindFieldName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.Model.SetItemValueByNumber(field.Key, dicValue.Value.ToString(), rowIndex);
                        this.ServiceContext.View.InvokeFieldUpdateService(field.Key, rowIndex);
                        if (IsVerifyBaseDataField == true)
                        {
                            VerifyBaseDataField(field, targetObject, dicValues, rowIndex);
                        }
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// 批量设置基础资料的编号等等
        /// </summary>
        /// <param name="field"></param>
        /// <param name="numberInfos"></param>
        /// <param name="rowIndex"></param>
        private void DoBatchBaseFieldNumbers(BaseDataField field, Tuple<Dictionary<int, string>, int> numberInfos, int rowIndex)
        {
            // Hands the cached row-to-number map and row count to the model's batch loader, which
            // groups the results by number.
            var param = new BatchBaseDataQueryInputParam(field, numberInfos.Item1, numberInfos.Item2, rowIndex);
            List<BatchBaseDataQueryParam> batchQueryResult = Model.LoadFieldDataWithCoreFilter(param);
            foreach (var item in batchQueryResult)
            {
                foreach (var factItem in item.NumberRows)
                {

                    // Groups without data, and numbers with no match, leave their rows unchanged.
                    if (item.Data == null)
                    {
                        continue;
                    }
                    if (!item.Data.ContainsKey(factItem.Number))
                    {
                        continue;
                    }
                    // Each result is written to the row it was gathered from, not to rowIndex.
                    Model.SetValue(field.Key, item.Data[factItem.Number], factItem.Row);
                    this.ServiceContext.View.InvokeFieldUpdateService(field.Key, factItem.Row);
                }

            }
        }

        /// <summary>
        /// Copies the payload id into the target's Id only when IgnorePKValue is false; the prop
        /// argument is not read.
        /// </summary>
        private void SetPrimaryProperty(string prop, object value, DynamicObject target)
        {
            if (IgnorePKValue)
            {
                return;
            }
            target["Id"] = value;
        }

        /// <summary>
        /// Bill status fields are never set from the payload; every other simple field is set, then
        /// its update event fires.
        /// </summary>
        private void SetSimpleProperty(Field field, DynamicObject target, object value, int rowIndex)
        {
            if (field is BillStatusField)
            {
                // 单据状态字段不赋值，直接跳过
                return;
            }
            this.Model.SetValue(field, target, value, rowIndex);
            this.ServiceContext.View.InvokeFieldUpdateService(field.Key, rowIndex);
        }

        /// <summary>
        /// Sets the text, then looks for a sibling key named after this one plus "_Tag", such as
        /// "FNote_Tag", and stores its UTF-8 bytes in the field's tag property. A missing or blank
        /// tag stores nothing.
        /// </summary>
        private void SetLargeTextField(LargeTextField field, DynamicObject targetObj, KeyValuePair<string, object> obj, Dictionary<string, object> sourceObj, int rowIndex)
        {
            this.SetSimpleProperty(field, targetObj, obj.Value, rowIndex);

            var tagName = obj.Key + "_Tag";
            object tagValue;
            if (sourceObj.TryGetValue(tagName, out tagValue))
            {
                if (tagValue == null || String.IsNullOrWhiteSpace(tagValue.ToString()))
                {
                    return;
                }
                byte[] obytes = tagValue.ToString().GetUtf8Bytes();
                DynamicObject dynamicObject = Model.GetEntityDataObject(field.Entity, rowIndex);
                field.TagDynamicProperty.SetValue(dynamicObject, obytes);
            }
        }

        /// <summary>
        /// Returns the form's primary key field name, or an empty string when no business info is
        /// given.
        /// </summary>
        public string GetPKProperty(BusinessInfo business)
        {
            if (business != null)
            {
                return business.GetForm().PkFieldName;
            }
            return "";
        }

        /// <summary>
        /// Exact lookup first, then the first key that matches ignoring case. A missing key yields
        /// null, the default value of a KeyValuePair.
        /// </summary>
        private object GetDicValue(Dictionary<string, object> dic, string key)
        {
            object obj;
            if (dic.TryGetValue(key, out obj))
            {
                return obj;
            }
            var keyValue = dic.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, key));
            return keyValue.Value;
        }

        /// <summary>
        /// The helper's inputs are refreshed on every call, so the result reflects the data object
        /// as it stands at the time of the call.
        /// </summary>
        public virtual JSONObject ResolveNeedReturnFields()
        {
            if (this._resolveParamHelper == null)
            {
                this._resolveParamHelper = new ResolveParamHelper();
            }
            this._resolveParamHelper.DynObject = Model.DataObject;
            this._resolveParamHelper.BillBusinessInfo = this.BillBusinessInfo;
            this._resolveParamHelper.NeedReturnFields = this._needReturnFields;
            var returnObj = this._resolveParamHelper.ResolveNeedReturnFields();
            return returnObj;
        }

        /// <summary>
        /// A NormalUnEditable input model is switched to NormalEditable so the value can be set,
        /// and switched back after SetBaseDataField runs. A LockByBotp field takes the raw payload
        /// value instead.
        /// </summary>
        private void SetLotAndBaseDataTextField(Field field, DynamicObject targetObject, object value, int rowIndex)
        {
            // 批号字段和资料文本字段：按编码或Id赋值
            if (value == null)
            {
                return;
            }
            var dataObject = (Dictionary<string, object>)value;
            if (dataObject == null)
            {
                throw new Exception("字段:" + field.Name + "数据格式错误。");
            }

            //获取初始开关状态
            bool isLotOrBaseDynField = field is LotField;
            bool keyLockCtl = false;
            bool editableCtl = false;
            var baseDataField = field as BaseDataField;

            if (isLotOrBaseDynField)
            {
                LotField lotField = field as LotField;
                keyLockCtl = (lotField.InputModel == LotField.Enum_InputModel.LockByBotp);
                editableCtl = (lotField.InputModel == LotField.Enum_InputModel.NormalUnEditable);
                if (editableCtl)
                {
                    lotField.InputModel = LotField.Enum_InputModel.NormalEditable;
                }
            }
            else
            {
                BaseDataTextField baseDataTextField = field as BaseDataTextField;
                keyLockCtl = (baseDataTextField.InputModel == BaseDataTextField.Enum_InputModel.LockByBotp);
                editableCtl = (baseDataTextField.InputModel == BaseDataTextField.Enum_InputModel.NormalUnEditable);
                if (editableCtl)
                {
                    baseDataTextField.InputModel = BaseDataTextField.Enum_InputModel.NormalEditable;
                }
            }

            //根据原则按照编码赋值
            foreach (var keyValuePair in dataObject)
            {
                // Only the search field name key or the lookup primary key triggers an assignment;
                // other keys in the object are ignored.
                if (!keyValuePair.Key.Equals(baseDataField.SrcFindFieldName, StringComparison.InvariantCultureIgnoreCase) 
                    && (baseDataField.LookUpObject == null || !keyValuePair.Key.Equals(baseDataField.LookUpObject.PkFieldName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    continue;
                }
                if (keyLockCtl)//引用接口不做处理
                {
                    this.Model.SetValue(field, targetObject, keyValuePair.Value, rowIndex);//平台内部缓存为name
                }
                else
                {
                    // The whole payload object is passed on, so SetBaseDataField chooses between
                    // id and number itself.
                    SetBaseDataField(baseDataField, targetObject, value, rowIndex);


                    if (editableCtl)
                    {
                        if (isLotOrBaseDynField)
                        {
                            LotField lotField = field as LotField;
                            lotField.InputModel = LotField.Enum_InputModel.NormalUnEditable;
                        }
                        else
                        {
                            BaseDataTextField baseDataTextField = field as BaseDataTextField;
                            baseDataTextField.InputModel = BaseDataTextField.Enum_InputModel.NormalUnEditable;
                        }
                        //如果上述查询未命中则赋值为编码，尽量与接口保持一致
                        var msg = field.DynamicProperty.GetValueFast(targetObject);
                        if (msg == null)
                        {
                            this.Model.SetValue(field, targetObject, keyValuePair.Value, rowIndex);//平台内部缓存为name
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Adds an error line when the payload carried a non-blank value but the field is still
        /// null after assignment. The value quoted is the last non-blank payload entry in
        /// enumeration order.
        /// </summary>
        private void VerifyBaseDataField(BaseDataField field, DynamicObject targetObject, Dictionary<string, object> dicValues, int rowIndex)
        {
            if (!IsVerifyBaseDataField)
            {
                return;
            }
            if (targetObject == null)
            {
                return;
            }
            object fieldValue = null;
            foreach (var dicValue in dicValues)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dicValue.Value))
                {
                    fieldValue = dicValue.Value;
                }
            }
            if (fieldValue == null)
            {
                return;
            }
            object value = field.DynamicProperty.GetValueFast(targetObject);
            if (value != null)
            {
                return;
            }
            string errorMsg = string.Empty;
            // Head fields are reported without a row. Entry rows are reported 1-based, so rowIndex
            // 4 is reported as row 5.
            if (field.Entity is HeadEntity || field.Entity is SubHeadEntity)
            {
                errorMsg = string.Format("{0}中的{1}值为:【{2}】不存在；", field.Entity.Name, field.Name, fieldValue);
            }
            else
            {
                rowIndex = rowIndex + 1;
                errorMsg = string.Format("{0}第{1}行的{2}值为:【{3}】不存在；", field.Entity.Name, rowIndex, field.Name, fieldValue);
            }
            _sbVerifyResult.AppendLine(errorMsg);
        }
    }
}
