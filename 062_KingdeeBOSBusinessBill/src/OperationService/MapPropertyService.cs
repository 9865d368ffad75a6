/*
 * Copies a request object graph onto the bill model that derived operation services work on.
 * MapComplexProperty walks a request type's properties and sends each one to a handler. Simple
 * values are set directly, and entry collections are matched to existing rows by entry key.
 * Base-data values are resolved from numbers, and flex-group sub-values are set under prefixed
 * keys. An optional set of field keys limits what is written, and two overridable flags decide
 * whether request keys are kept and whether entry rows are pre-created.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public abstract partial class MapPropertyService : OperationWebServiceBase
    {
        /// <summary>
        /// By default a primary-key value in the request is skipped, so the target keeps its own
        /// Id.
        /// </summary>
        protected virtual bool IgnorePKValue => true;
        /// <summary>
        /// When false, MapCollectionProperty first creates one entry row per source row before
        /// matching rows by key.
        /// </summary>
        protected virtual bool HasPKValue => false;

        /// <summary>
        /// Syncs an entry with the source rows by entry key. Existing rows whose Id no source row
        /// names are deleted, and keyless source rows (empty or "0") get new rows appended at the
        /// end. Each source row is then mapped onto its row. For example, with HasPKValue true,
        /// existing Ids 10, 11, 12 and source keys "11", "", "0": rows 10 and 12 go, two rows are
        /// added, newIndex is 3 - 2 = 1, and the source rows map to rows 0, 1 and 2.
        /// </summary>
        protected void MapCollectionProperty(DynamicObject parentObject, DTOCollectionProperty prop, IList sourceRows, HashSet<string> NeedUpDateFields = null)
        {
            // A null list leaves the entry as it is, while an empty list reaches the loops below
            // and deletes every existing row.
            if (sourceRows == null)
            {
                return;
            }
            Element element = this.GetElement(prop);
            Entity entityElement = element as Entity;
            if (!this.HasPKValue)
            {
                base.Model.BatchCreateNewEntryRow(entityElement.Key, sourceRows.Count);
            }
            DTOProperty pk = prop.ItemType.Properties.FirstOrDefault(x => x.Name.EqualsIgnoreCase(entityElement.EntryPkFieldName));
            DynamicObjectCollection collection = (DynamicObjectCollection)entityElement.DynamicProperty.GetValueFast(parentObject);
            List<DynamicObject> delItem = new List<DynamicObject>();
            List<string> pklist = new List<string>();
            int newCount = 0;
            foreach (object item in sourceRows)
            {
                string pk_id = Convert.ToString(pk.GetValue(item));
                if (ObjectUtils.IsNullOrEmpty(pk_id) || pk_id == "0")
                    newCount++;
                else
                    pklist.Add(pk_id);
            }
            for (int j = 0; j < collection.Count; j++)
            {
                string pkId = Convert.ToString(collection[j]["Id"]);
                if (!pklist.Any(x => x == pkId))
                    delItem.Add(collection[j]);
            }
            foreach (var item in delItem)
            {
                base.Model.DeleteEntryRow(entityElement.Key, collection.IndexOf(item));
                // Rows are deleted one at a time and the collection is re-read after each, so
                // IndexOf looks the row up in the current collection.
                collection = (DynamicObjectCollection)entityElement.DynamicProperty.GetValueFast(parentObject);
            }
            if (newCount > 0)
            {
                base.Model.BatchCreateNewEntryRow(entityElement.Key, newCount);
                collection = (DynamicObjectCollection)entityElement.DynamicProperty.GetValueFast(parentObject);
            }
            // The new rows are the last newCount rows, so newIndex starts at the first of them and
            // moves on once per keyless source row.
            int newIndex = collection.Count - newCount;
            for (int i = 0; i < sourceRows.Count; i++)
            {
                var itemRow = sourceRows[i];
                DynamicObject item;
                string pk_id = Convert.ToString(pk.GetValue(sourceRows[i]));
                if (ObjectUtils.IsNullOrEmpty(pk_id) || pk_id == "0")
                    item = collection[newIndex++];//批量新增这里需要先进行新增
                else
                    item = collection.FirstOrDefault(x => Convert.ToString(x["Id"]) == pk_id);
                this.MapComplexProperty(prop.ItemType, itemRow, item, collection.IndexOf(item), NeedUpDateFields);
            }
        }
        /// <summary>
        /// Looks an element up by the property name, and if that fails, by the part after the first
        /// "__", so a property named "A__B" can match an element keyed "B".
        /// </summary>
        Element GetElement(DTOProperty prop)
        {
            Element element = base.BillBusinessInfo.GetElement(prop.Name);
            if (element != null)
            {
                return element;
            }
            int index = prop.Name.IndexOf("__");
            if (index > -1)
            {
                string name = prop.Name.Substring(index + 2);
                element = base.BillBusinessInfo.GetElement(name);
            }
            return element;
        }


        /// <summary>
        /// Static, so form metadata for a lookup form id is loaded once and shared by all service
        /// instances, and read and written under a lock on itself. Keys compare case-insensitively.
        /// </summary>
        private static Dictionary<string, FormMetadata> _dctBaseDataMeta = new Dictionary<string, FormMetadata>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Fills a multi-select base-data field. It reads the lookup form's metadata once per form
        /// id through the shared cache and collects the non-empty values of the item property named
        /// by SrcFindFieldName. It then turns those numbers into primary keys with
        /// OperationUtil.GetPkByNumbers and sets the key array at rowIndex.
        /// </summary>
        private void SetMulField(object sourceObj, int rowIndex, DTOProperty prop, Element el, Field field)
        {
            BaseDataField basefield = field as BaseDataField;
            FormMetadata frmmeta = null;
            lock (_dctBaseDataMeta)
            {
            if (_dctBaseDataMeta.ContainsKey(basefield.LookUpObject.FormId))
            {
                frmmeta = _dctBaseDataMeta[basefield.LookUpObject.FormId];
            }
            else
            {
                frmmeta = FormMetaDataCache.GetCachedFormMetaData(Model.Context, basefield.LookUpObject.FormId);
                _dctBaseDataMeta[basefield.LookUpObject.FormId] = frmmeta;
            }
            }

            IList array = (IList)prop.GetValue(sourceObj);
            // A null list leaves the field unchanged; null items and empty values are skipped
            // below.
            if (array == null)
                return;
            List<string> numArray = new List<string>();
            DTOProperty valProp = ((DTOCollectionProperty)prop)
                .ItemType.Properties.ToArray().SingleOrDefault(p =>
                    p.Name.Equals(((BaseDataField)el).SrcFindFieldName, StringComparison.InvariantCultureIgnoreCase));
            for (int i = 0; i < array.Count; i++)
            {
                object item = array[i];
                if (item != null)
                {
                    string val = (valProp.GetValue(item) as object).Object2String();
                    if (val.Length == 0)
                        continue;
                    numArray.Add(val);
                }
            }
            object[] pklist = OperationUtil.GetPkByNumbers(this.Model.Context, frmmeta.BusinessInfo, numArray, 0);
            base.Model.SetValue(field.Key, pklist, rowIndex);
        }

        /// <summary>
        /// Sets the sub-values of a related flex group. Only properties with "__" after the first
        /// character are used, and the part after "__" names the flex field. Base-data flex fields
        /// are set by number and others by value, under "$$" plus the full property name, and null
        /// or empty values are skipped.
        /// </summary>
        private void SetRelatedFlexGroupField(object sourceObj, int rowIndex, DTOProperty prop, Field field)
        {
            object objField = prop.GetValue(sourceObj);
            if (objField != null)
            {
                foreach (var item in ((DTOComplexProperty)prop).Type.Properties)
                {
                    int index = item.Name.IndexOf("__");
                    if (index > 0)
                    {
                        object objValue = item.GetValue(objField);
                        if (!ObjectUtils.IsNullOrEmpty(objValue))
                        {
                            var objFlexGroupField = ((RelatedFlexGroupField)field).RelateFlexBusinessInfo.GetField(item.Name.Substring(item.Name.IndexOf("__") + 2));
                            if (objFlexGroupField is BaseDataField)
                                base.Model.SetItemValueByNumber("$$" + item.Name, objValue.ToString(), rowIndex);
                            else
                                base.Model.SetValue("$$" + item.Name, objValue, rowIndex);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets a base-data field from the number in the sub-property named by SrcFindFieldName. It
        /// then runs the view's field update service for that field and row and records the pair in
        /// _hasBaseControlField. Creator and modifier fields are never set here, and a null object,
        /// missing sub-property or null value changes nothing.
        /// </summary>
        private void SetBaseDataField(object sourceObj, int rowIndex, DTOProperty prop, Field field)
        {
            if (!(field is ModifyerField) && !(field is CreaterField))
            {
                object objField = prop.GetValue(sourceObj);
                if (objField != null)
                {
                    DTOProperty tmpValDto = ((DTOComplexProperty)prop).Type.Properties.ToArray().SingleOrDefault(p => p.Name.Equals(((BaseDataField)field).SrcFindFieldName, StringComparison.InvariantCultureIgnoreCase));
                    if (tmpValDto != null)
                    {

                        object objValue = tmpValDto.GetValue(objField);
                        if (objValue != null)
                        {
                            base.Model.SetItemValueByNumber(field.Key, tmpValDto.GetValue(objField).ToString(), rowIndex);
                            //有可能同一个控件子弹不同行
                            base.ServiceContext.View.InvokeFieldUpdateService(field.Key, rowIndex);
                            // The entry is the key followed by the row number, so key "K" at row 3
                            // is stored as "K3".
                            if (!_hasBaseControlField.Contains(field.Key + rowIndex))
                            {
                                _hasBaseControlField.Add(field.Key + rowIndex);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Writes one simple value into the target. A null source or a null or empty value writes
        /// nothing, so an empty request value never clears a field here. Primary keys go to
        /// target["Id"] only when IgnorePKValue is false, and bill-status fields are never set.
        /// </summary>
        private void MapSimpleProperty(DTOSimpleProperty prop, object source, DynamicObject target, int rowIndex)
        {
            if (source == null)
            {
                return;
            }
            try
            {
                object sourceValue = prop.GetValue(source);
                if (ObjectUtils.IsNullOrEmpty(sourceValue))
                {
                    return;
                }
                if (prop is DTOPKProperty)
                {
                    if (IgnorePKValue)
                    {
                        return;
                    }
                    target["Id"] = prop.GetValue(source);
                    return;
                }
                Field field = base.BillBusinessInfo.GetField(prop.Name);
                if (!(field is BillStatusField))
                {
                    base.Model.SetValue(field, target, prop.GetValue(source), rowIndex);
                }
            }
            catch (Exception ex)
            {
                // A failure is logged with the property name, then rethrown to the caller.
                Logger.Error("webservice:", string.Format(ResManager.LoadKDString("字段名标示为【{0}】,赋值出错", "002012030028192", SubSystemType.BOS), prop.Name), ex);
                throw ex;
            }
        }

        /// <summary>
        /// Copies a request object onto a data object, property by property: simple values through
        /// MapSimpleProperty, entry rows through MapCollectionProperty (a multi-select base-data
        /// list through SetMulField), base data by number and flex groups by their sub-fields.
        /// With NeedUpDateFields given, only the keys it names (plain or "formId__key") are mapped.
        /// </summary>
        protected void MapComplexProperty(DTOType type, object source, DynamicObject target, int rowIndex, HashSet<string> NeedUpDateFields = null)
        {
            if (source == null || target == null)
            {
                return;
            }
            foreach (DTOProperty prop in type.Properties)
            {
                if (prop is DTOSimpleProperty)
                {
                    // Primary-key properties pass even when a filter set is given;
                    // MapSimpleProperty still skips them while IgnorePKValue is true.
                    if (prop is DTOPKProperty || this.IsNeedUpdate(prop.Name, NeedUpDateFields))
                    {
                        this.MapSimpleProperty((DTOSimpleProperty)prop, source, target, rowIndex);
                    }
                    continue;
                }
                Element element = this.GetElement(prop);
                // Non-simple properties without a matching element are skipped, and the filter is
                // checked against the element key rather than the property name.
                if (element == null || !this.IsNeedUpdate(element.Key, NeedUpDateFields))
                {
                    continue;
                }
                if (element is MulBaseDataField)
                {
                    this.SetMulField(source, rowIndex, prop, element, (Field)element);
                }
                else if (prop is DTOCollectionProperty && element is Entity)
                {
                    this.MapCollectionProperty(target, (DTOCollectionProperty)prop, prop.GetValue(source) as IList, NeedUpDateFields);
                }
                else if (element is RelatedFlexGroupField)
                {
                    this.SetRelatedFlexGroupField(source, rowIndex, prop, (Field)element);
                }
                else if (element is BaseDataField)
                {
                    this.SetBaseDataField(source, rowIndex, prop, (Field)element);
                }
            }
        }

        /// <summary>
        /// A null or empty set means every key is updated. Otherwise, with form id "F", key "K"
        /// passes if the set holds "K" or "F__K".
        /// </summary>
        private bool IsNeedUpdate(string key, HashSet<string> NeedUpDateFields)
        {
            if (NeedUpDateFields == null || NeedUpDateFields.Count == 0)
            {
                return true;
            }
            return NeedUpDateFields.Contains(key) || NeedUpDateFields.Contains(base.BillBusinessInfo.GetForm().Id + "__" + key);
        }

        /// <summary>
        /// Case-insensitive per-instance set of field key plus row number, filled by
        /// SetBaseDataField for each base-data value it sets.
        /// </summary>
        HashSet<string> _hasBaseControlField = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
    }
}
