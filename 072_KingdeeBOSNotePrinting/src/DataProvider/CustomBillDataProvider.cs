/*
 * Supplies note-print data from an in-memory collection of bill objects handed to the constructor,
 * instead of loading bills by query. InitializeProvider records the bill id. GetData then finds
 * the matching object in that collection and builds rows typed by a query object made from the
 * data source's select items. It fills those rows with field values and key columns taken from the
 * head, sub-head or nested entry rows, then passes them through the print plug-in event and
 * formatting. While rows are built, each source entry row is cached by entity and key. The
 * field-value overrides later use that cache to read values from the source row.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using Kingdee.BOS.NotePrinting.ReportOne;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// Instances keep state between calls: BillId and TemplateId from InitializeProvider, and
    /// entityPKDataObj. entityPKDataObj grows with each GetData call and is never cleared here, so
    /// a provider reused for several data sources can resolve rows cached by earlier ones.
    /// </summary>
    public class CustomBillDataProvider : QureyDataProvider
    {
        /// <summary>
        /// Bill objects to print from. GetData picks the first one whose Id, as a string, equals
        /// BillId, and skips any whose type has no Id property.
        /// </summary>
        public DynamicObjectCollection customData;

        string TemplateId;
        /// <summary>
        /// 保存所有的实体PK主键对应的动态对象,方便快速查找
        /// key 为实体名，value值中,key为PK，value则为对应的单据的动态对象
        /// </summary>
        Dictionary<string, Dictionary<string, DynamicObject>> entityPKDataObj = new Dictionary<string, Dictionary<string, DynamicObject>>();

        /// <summary>
        /// Set by InitializeProvider, so InitializeProvider must run before GetData. GetData
        /// matches it against each bill's Id as a string and passes it to the plug-in as the single
        /// bill id.
        /// </summary>
        string BillId;

        public CustomBillDataProvider(IDynamicFormView view, FormMetadata metadata, PrintJob job, PrintActionType printActionType, DynamicFormViewPlugInProxy eventProxy, DynamicObjectCollection userObjCollection)
            : base(view, metadata, job, printActionType, eventProxy)
        {
            // Stored by reference, not copied, so changes the caller makes to the collection
            // before GetData are seen.
            customData = userObjCollection;
        }

        public override void InitializeProvider(string strId, string templateId, string sortSqlString = null)
        {
            base.InitializeProvider(strId, templateId, sortSqlString);
            // Kept because GetData finds the bill in customData by this id rather than loading it.
            BillId = strId;
            TemplateId = templateId;
        }

        internal override AbstractPrintDataProvider.DataProviderResult GetData(R1PrintDataSource dataSource)
        {
            IList formatedDatas;
            // Adapts the public overload to the internal result type; both parts of the result are
            // null when the public overload returns early.
            var dyObj = this.GetData(dataSource, out formatedDatas);
            return new AbstractPrintDataProvider.DataProviderResult()
            {
                AfterFormatData = dyObj,
                AfterFormatDataArrayList = formatedDatas
            };
        }

        public override DynamicObjectCollection GetData(R1PrintDataSource dataSource, out IList formatedDatas)
        {
            formatedDatas = null;
            if (dataSource == null) return null;

            // Economize-page and merged printing are not served from the custom collection; in
            // these modes there is no data.
            if (this.IsEconomizePage || this.IsMergedPrint)
                return null;

            var selectItems = this.GetSelectedItems(dataSource);
            var notePrintType = GetNotePrintDynamicObjectType(selectItems);
            // Maps each name a print-row property may have to the bill field that supplies it;
            // selects whose key is not a field of the form are dropped.
            Dictionary<string, Field> selectItemKey2Field = new Dictionary<string, Field>();
            foreach (var c in selectItems)
            {
                var field = this.BusinessInfo.GetField(c.Key);
                if (field == null) continue;
                if (c is SelectorBDItemInfo)  //基础资料选择项同时存入Id和Ref属性
                {
                    selectItemKey2Field[field.FieldName + "_Id"] = field;  //Supplier_ID =102
                    selectItemKey2Field[field.FieldName + "_Ref"] = field;  //Supplier_Ref =MetaObject 对象
                }
                else
                {
                    selectItemKey2Field[field.FieldName] = field;
                }
            }

            DynamicObject curBillObj = null;

            // Linear search in which the first match wins, so with duplicate Ids in customData
            // only the first object is printed.
            foreach (DynamicObject obj in this.customData)
            {
                if (!obj.DynamicObjectType.Properties.ContainsKey("Id"))
                    continue;
                if (ObjectUtils.Object2String(obj["Id"]) == BillId)
                {
                    curBillObj = obj;
                    break;
                }
            }

            if (curBillObj == null)
                return null;
            //生成打印的数据
            DynamicObjectCollection notePrintDyObjs = GenerateNotePrintData(notePrintType, curBillObj, dataSource, selectItemKey2Field);
            #region 自定义实体
            if (notePrintDyObjs == null)
                return null;
            // The plug-in event may replace both the row type and the rows; a null in either stops
            // printing for this data source.
            notePrintDyObjs = RebuildEntityData(notePrintDyObjs, dataSource);
            PreparePrintDataEventArgs e = this.PluginPreparePrintData(dataSource, new List<string> { BillId },
                notePrintDyObjs.DynamicCollectionItemPropertyType, notePrintDyObjs);
            if (e.DynamicObjectType == null || e.DataObjects == null)
                return null;
            DynamicObjectCollection dynamicObjectCollection = new DynamicObjectCollection(e.DynamicObjectType);

            // The as cast turns any item that is not a DynamicObject into null before it is added.
            foreach (object dataObject in e.DataObjects)
                dynamicObjectCollection.Add(dataObject as DynamicObject);
            #endregion
            #region 打印日期格式
            DynamicObjectCollection dataEntitys = this.RebuildEntityData(dynamicObjectCollection, dataSource);
            this.BeforeFormat(dataEntitys);
            // formatedDatas is filled only on this path; every earlier return leaves it null.
            formatedDatas = this.FormatCellValue(dataSource, dynamicObjectCollection);
            #endregion
            return dynamicObjectCollection;
        }

        /// <summary>
        /// 打印明细选择项转换成实体类型定义，前提是dataSource中的SelectItems是呆了实体定义的，如果没有定义设计打印格式时加上
        /// </summary>
        /// <param name="selectItems"></param>
        /// <returns></returns>
        private DynamicObjectType GetNotePrintDynamicObjectType(List<SelectorItemInfo> selectItems)
        {
            // Only the row type is used. Because it is built from the form id and the given
            // selects, print rows have properties only for keys this query defines, and
            // GenerateNotePrintData skips any select key missing from it.
            QueryBuilderParemeter builderParemeter = new QueryBuilderParemeter();
            builderParemeter.FormId = this.BusinessInfo.GetForm().Id;
            builderParemeter.SelectItems.AddRange(selectItems);
            QueryObject queryObj = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetQueryObject(this.Context, builderParemeter);
            return queryObj.DynamicObjectType;
        }
        /// <summary>
        /// 按目标实体，从单据对象billObj中
        /// 找到对应的实体数据集合，如果找不到对应的实体数据，则返回null
        /// </summary>
        /// <param name="billObj"></param>
        /// <param name="targetEntity"></param>
        /// <param name="targetParentPK"></param>
        /// <param name="targetParentPKObj"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetEntityDynamicObject(DynamicObject billObj, Entity targetEntity, string targetParentPK, out object targetParentPKObj)
        {
            targetParentPKObj = null;
            if (billObj == null)
                return null;

            // The head case ignores targetParentPK: the bill itself becomes a one-row collection.
            if(targetEntity is HeadEntity)//打印数据源是单据头实体时
            {
                DynamicObjectCollection collection = new DynamicObjectCollection(billObj.DynamicObjectType);
                collection.Add(billObj);
                return collection;
            }
            else if(targetEntity is SubHeadEntity)//打印数据源是单据体档案实体时,为单据体的第一个实体
            {
                // A missing or empty sub-head collection gives null, which makes
                // GenerateNotePrintData and then GetData return null.
                if(billObj.DynamicObjectType.Properties.ContainsKey(targetEntity.EntryName))
                {
                    DynamicObjectCollection entryCollection = billObj[targetEntity.EntryName] as DynamicObjectCollection;
                    if(entryCollection!=null && entryCollection.Count > 0)
                        return entryCollection;
                }
                return null;
            }
            else//打印数据源是多级明细档案实体时
            {
                // Without a head entity there is no default parent key, so nothing is returned.
                Entity topParentEntity = this.BusinessInfo.Entrys.FirstOrDefault(x => x is HeadEntity);
                if(topParentEntity == null)
                    return null;
                // A sub-entry names its parent through ParentEntityKey; the parent of a
                // first-level entry is the head, so the head entity's key is used.
                string parentEntityPropertyName = (targetEntity as SubEntryEntity) == null ? topParentEntity.Key : (targetEntity as SubEntryEntity).ParentEntityKey;
                DynamicObject parentEntryObj = null;
                // Fast path through rows cached by GenerateNotePrintData. When the parent row with
                // this key was printed earlier as a data source, its child collection is returned
                // without walking the bill.
                if (this.entityPKDataObj.ContainsKey(parentEntityPropertyName) && this.entityPKDataObj[parentEntityPropertyName].ContainsKey(targetParentPK))
                    parentEntryObj = this.entityPKDataObj[parentEntityPropertyName][targetParentPK];
                if (parentEntryObj != null)
                {
                    targetParentPKObj = parentEntryObj["Id"];
                    return parentEntryObj[targetEntity.EntryName] as DynamicObjectCollection;
                }

                // Slow path that collects the chain of ancestors. For an entity C under B under
                // first-level entry A, the loop pushes B then A, so popping visits A before B,
                // from the bill downward. For a first-level entry the stack stays empty.
                EntryEntity currEntity = targetEntity as EntryEntity;
                Stack<EntryEntity> entitys = new Stack<EntryEntity>();
                while (currEntity as SubEntryEntity != null)
                {
                    currEntity = (currEntity as SubEntryEntity).ParentEntity;
                    entitys.Push(currEntity);
                }
                List<DynamicObjectCollection> parentObjs = new List<DynamicObjectCollection>();
                // Level zero is the bill alone, so the parent row of a first-level entry is the
                // bill, and targetParentPK must equal the bill's Id.
                parentObjs.Add(new DynamicObjectCollection(billObj.DynamicObjectType) { billObj });//把自己作为列表中第一个对象

                DynamicObjectCollection paretnEntryObjs = null;
                while (entitys.Count > 0)
                {
                    EntryEntity parentEntryType = entitys.Pop();
                    List<DynamicObjectCollection> childObjs = new List<DynamicObjectCollection>();
                    foreach (DynamicObjectCollection collection in parentObjs)
                    {
                        paretnEntryObjs = collection;
                        // A level whose row type lacks the next entry name is skipped, and empty
                        // child collections are dropped. A level that ends up empty makes the
                        // search find nothing.
                        if (!paretnEntryObjs.DynamicCollectionItemPropertyType.Properties.ContainsKey(parentEntryType.EntryName)) continue;
                        foreach (DynamicObject parentEnrtyObj in paretnEntryObjs)
                        {
                            paretnEntryObjs = parentEnrtyObj[parentEntryType.EntryName] as DynamicObjectCollection;
                            if (paretnEntryObjs == null || paretnEntryObjs.Count == 0) continue;
                            childObjs.Add(paretnEntryObjs);
                        }
                    }
                    // After the loop, parentObjs holds every collection of the direct parent
                    // entity across all branches; in the C example, these are the B collections of
                    // all A rows.
                    parentObjs = childObjs;
                }
                //找到的最后一层
                foreach (DynamicObjectCollection collection in parentObjs)
                {
                    paretnEntryObjs = collection;
                    if (!paretnEntryObjs.DynamicCollectionItemPropertyType.Properties.ContainsKey(targetEntity.EntryName)) continue;
                    foreach (DynamicObject obj in paretnEntryObjs)
                    {
                        // Keys are compared as strings, and the first matching row wins.
                        if (ObjectUtils.Object2String(obj["Id"]) == targetParentPK)
                        {
                            // The raw Id object is handed back, not its string, so
                            // GenerateNotePrintData writes the parent key column with the original
                            // value.
                            targetParentPKObj = obj["Id"];
                            return obj[targetEntity.EntryName] as DynamicObjectCollection;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 按要求重建单据数据
        /// //目的是将明细行选择的字段的所有明细实体，都转到到分录中，并将主表的PK,及分录PK,新创建的对象自己PK存到分表中，这样才可以实现主子关联，这样套用打印模性也方便
        /// </summary>
        /// <param name="notePrintType"></param>
        /// <param name="currBillObj"></param>
        /// <param name="dataSource"></param>
        /// <param name="selectItemKey2Field"></param>
        /// <returns></returns>
        private DynamicObjectCollection GenerateNotePrintData(DynamicObjectType notePrintType, DynamicObject currBillObj, R1PrintDataSource dataSource, Dictionary<string, Field> selectItemKey2Field)
        {
            //明细打印为数据源
            Entity currEntity = null;
            // The data source id names the entity to print; an id that is not in the business info
            // gives null.
            if (this.BusinessInfo.ContainsKey(dataSource.DataSourceId))
            {
                currEntity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
            }
            if (currEntity == null)
                return null;
            //主实体PK
            string parentEntityPK = string.Empty;
            // The associated parameter carries the parent row's key. Without it the key stays
            // empty, which still serves head and sub-head sources because they ignore it.
            R1PrintDataParameter para = dataSource.GetAssociateParameter();
            if (para != null && para.Value != null)
                parentEntityPK = para.Value.ToString();

            object parentEntityPKObj = null;

            DynamicObjectCollection currEntityDyObjs = GetEntityDynamicObject(currBillObj, currEntity, parentEntityPK, out parentEntityPKObj);
            if (currEntityDyObjs == null)
                return null;

            // Three key columns let the print template join rows back to their parents: the head
            // key, the parent entry key (sub-entries only) and the row's own key.
            string headEntityPKFieldName = this.FormMetadata.BusinessInfo.GetForm().PkFieldName;
            string currEntityPKFieldName = currEntity.EntryPkFieldName;
            string parentEntityPkFieldName = string.Empty;
            SubEntryEntity subCurrEntityType = currEntity as SubEntryEntity;
            if (subCurrEntityType != null && subCurrEntityType.ParentEntity != null)
                parentEntityPkFieldName = (subCurrEntityType.ParentEntity as Entity).EntryPkFieldName;
            DynamicObjectCollection notePrintDyObjs = new DynamicObjectCollection(notePrintType);
            // One print row per source row, in source order.
            foreach (DynamicObject currObj in currEntityDyObjs)
            {
                DynamicObject notePrintObj = new DynamicObject(notePrintType);
                foreach (string selectKey in selectItemKey2Field.Keys)
                {
                    if (!notePrintObj.DynamicObjectType.Properties.ContainsKey(selectKey))
                        continue;
                    if (!currObj.DynamicObjectType.Properties.ContainsKey(selectItemKey2Field[selectKey].PropertyName))
                    {
                        continue;
                    }
                    // The kind of target property decides what a referenced object becomes. A
                    // simple property gets only the referenced object's Id. Any other property
                    // gets the object loaded through CacheManagner.LoadData for the lookup's form
                    // id, and stays unset when the field has no lookup form.
                    var tPType = notePrintObj.DynamicObjectType.Properties[selectKey].GetType();
                    var value = currObj[selectItemKey2Field[selectKey].PropertyName];
                    if (value is DynamicObject)
                    {
                        var id = (value as DynamicObject)["Id"];
                        if (tPType.FullName == "Kingdee.BOS.Orm.Metadata.DataEntity.DynamicSimpleProperty")
                        {
                            notePrintObj[selectKey] = id;
                        }
                        else
                        {
                            var _field = selectItemKey2Field[selectKey] as ILookUpField;
                            if (_field == null || _field.LookUpObject == null || ObjectUtils.IsNullOrEmpty(_field.LookUpObject.FormId))
                            {
                                continue;
                            }
                            var baseOjb = CacheManagner.LoadData(id, _field.LookUpObject.FormId);
                            notePrintObj[selectKey] = baseOjb;
                        }
                    }
                    else if (value != null)
                    {
                        notePrintObj[selectKey] = value;
                    }
                    else
                    {
                        // A null field value falls back to a source property named exactly by the
                        // select key, if there is one; otherwise the print property keeps its
                        // default.
                        if (currObj.DynamicObjectType.Properties.ContainsKey(selectKey))
                            notePrintObj[selectKey] = currObj[selectKey];
                    }
                }

                if (notePrintObj.DynamicObjectType.Properties.ContainsKey(headEntityPKFieldName))
                {
                    // Every row gets the bill's Id, even when the source row is an entry row.
                    notePrintObj[headEntityPKFieldName] = currBillObj["Id"];
                }
                // For head, sub-head and first-level entries parentEntityPkFieldName stays empty,
                // so this column is written only for sub-entries.
                if (!ObjectUtils.IsNullOrEmpty(parentEntityPkFieldName) && notePrintObj.DynamicObjectType.Properties.ContainsKey(parentEntityPkFieldName))
                {
                    notePrintObj[parentEntityPkFieldName] = parentEntityPKObj;
                }
                if (notePrintObj.DynamicObjectType.Properties.ContainsKey(currEntityPKFieldName))
                {
                    notePrintObj[currEntityPKFieldName] = currObj["Id"];
                }
                // Rows are cached by entity name and key string for GetEntityDynamicObject and the
                // field-value overrides. Rows with an empty key are not cached, and an existing
                // entry is kept, so the first row cached for a key wins.
                string currentPKStr = ObjectUtils.Object2String(currObj["Id"]);
                if (!ObjectUtils.IsNullOrEmpty(currentPKStr))
                {
                    if (!this.entityPKDataObj.ContainsKey(currEntity.EntryName))
                        this.entityPKDataObj[currEntity.EntryName] = new Dictionary<string, DynamicObject>();
                    if (!this.entityPKDataObj[currEntity.EntryName].ContainsKey(currentPKStr))
                        this.entityPKDataObj[currEntity.EntryName][currentPKStr] = currObj;
                }
                notePrintDyObjs.Add(notePrintObj);
            }
            return notePrintDyObjs;
        }
        #region 重写几个取值的方法
        /// <summary>
        /// Maps a print row back to its source row: the field's entity names the key column to read
        /// from the print row, and that key is looked up in entityPKDataObj. The result is null
        /// when the field has no entity, the column is absent or empty, or no row with that key was
        /// cached.
        /// </summary>
        private DynamicObject GetEntityDynamicObjectByNotePrintObj(Field field, DynamicObject notePrintObj)
        {
            if (field == null || field.Entity == null)
                return null;
            Entity entity = field.Entity;
            if (!notePrintObj.DynamicObjectType.Properties.ContainsKey(entity.EntryPkFieldName))
                return null;
            string pkValue = ObjectUtils.Object2String(notePrintObj[entity.EntryPkFieldName]);
            if (ObjectUtils.IsNullOrEmpty(pkValue)
                || !this.entityPKDataObj.ContainsKey(entity.EntryName)
                || !this.entityPKDataObj[entity.EntryName].ContainsKey(pkValue))
                return null;
            return this.entityPKDataObj[entity.EntryName][pkValue];
        }

        /// <summary>
        /// Each override ignores billId, resolves the source row, and then calls the base overload
        /// that reads from that row, which may be null.
        /// </summary>
        internal override object GetMultiBaseDataFieldValue(Field field, object billId, DynamicObject notePrintObj, string selectFieldKey)
        {
            var dyObj = GetEntityDynamicObjectByNotePrintObj(field, notePrintObj);
            return GetMulBaseDataField(field, dyObj, selectFieldKey);
        }
        internal override object GetMultiAssFieldValue(Field field, object billId, DynamicObject notePrintObj, string selectFieldKey)
        {
            var dyObj = GetEntityDynamicObjectByNotePrintObj(field, notePrintObj);
            return GetMultiAssFieldValue(field, dyObj, selectFieldKey);
        }
        internal override object GetItemClassFieldValue(Field field, object billId, DynamicObject notePrintObj, string selectFieldKey)
        {
            var dyObj = GetEntityDynamicObjectByNotePrintObj(field, notePrintObj);
            return GetItemClassFieldValue(field, dyObj, selectFieldKey);
        }
        /// <summary>
        /// meta is not used; the value is read from the cached source row.
        /// </summary>
        internal override object GetMultiLangFieldValue(Field field, DynamicObject notePrintObj, FormMetadata meta)
        {
            var dyObj = GetEntityDynamicObjectByNotePrintObj(field, notePrintObj);
            return GetMultiLangFieldValue(field, dyObj);
        }
        internal override string GetLargeTextFieldValue(Field field, DynamicObject notePrintObj)
        {
            LargeTextField largeTextField = field as LargeTextField;
            var dyObj = GetEntityDynamicObjectByNotePrintObj(field, notePrintObj);
            if (dyObj == null || largeTextField==null)
                return null;
            var tagPropertyName = largeTextField.TagPropertyName;
            // Presence is checked and the value is read by TagPropertyName; a
            // missing property gives an empty string.
            if(dyObj.DynamicObjectType.Properties.ContainsKey(tagPropertyName)==false)
                return string.Empty;
            try
            {                
                // Large text is stored as bytes under TagPropertyName and decoded as UTF-8. A
                // value that is not a byte array becomes null, Encoding.GetString then throws
                // ArgumentNullException, and the catch turns that, like any other failure, into an
                // empty string.
                return System.Text.Encoding.UTF8.GetString(dyObj[tagPropertyName] as byte[]);
            }
            catch(Exception)
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
