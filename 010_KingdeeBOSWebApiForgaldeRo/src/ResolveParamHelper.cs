/*
 * Builds a JSON object from one bill's DynamicObject that holds only the requested fields, using
 * the BusinessInfo metadata to find the entity each field belongs to. Each plain key or dotted
 * "entity.subentity.field" path ends in ResolveField, which first builds a skeleton for the owning
 * entity (head primary key, sub-head object, or entry arrays whose rows carry only their primary
 * key) and then writes the value into every row. Entry and sub-entry rows are cached as a row
 * collection plus a JSON array in the same order, so values are filled by index. Sub-entries
 * nested deeper wait on a stack of deferred calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;


namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// 解析动态对象中需要返回字段.
    /// </summary>
    public class ResolveParamHelper
    {
        /// <summary>
        /// 动态对象.
        /// </summary>
        public DynamicObject DynObject { get; set; }

        /// <summary>
        /// 需要返回的字段.
        /// </summary>
        public HashSet<string> NeedReturnFields { get; set; }

        /// <summary>
        /// 业务模型.
        /// </summary>
        public BusinessInfo BillBusinessInfo { get; set; }

        /// <summary>
        ///记录实体与动态对象中关联.Tuple为对象的集合和JSON数组.
        /// </summary>
        private Dictionary<string, Tuple<DynamicObjectCollection, JSONArray>> _dicEntityDataObject = new Dictionary<string, Tuple<DynamicObjectCollection, JSONArray>>();

        /// <summary>
        /// 需要执行的方法集合 用栈来实现 栈类型 栈类型 (执行的方法及参数类型,参数,参数)
        /// </summary>
        private Stack<Tuple<Action<JSONObject, SubEntryEntity>, JSONObject, SubEntryEntity>> _stackAction = new Stack<Tuple<Action<JSONObject, SubEntryEntity>, JSONObject, SubEntryEntity>>();

        /// <summary>
        /// 解析动态对象中需要返回字段,并按照指定框架返回数据.
        /// </summary>
        /// <returns>JSONObject（动态对象的框架）.</returns>
        public JSONObject ResolveNeedReturnFields()
        {
            // The same object is returned on every path: empty when the input check fails, or
            // carrying an "Exception" entry on error.
            JSONObject root = new JSONObject();

            try
            {
                // If NeedReturnFields is null or empty, or DynObject or BillBusinessInfo is null,
                // the result is an empty object rather than an error.
                if (!CheckParam())
                {
                    return root;
                }

                // Clears what an earlier call cached and writes the head primary key, so every
                // result past the check carries that key.
                InitData(root);

                foreach (var key in this.NeedReturnFields)
                {
                    Element element = this.BillBusinessInfo.GetElement(key);
                    if (element == null)
                    {
                        // A key the metadata does not know is read as a dotted path only when a
                        // dot appears after the first character; any other unknown key is skipped
                        // without a trace.
                        if (key.IndexOf(".") > 0)
                        {
                            ResolveCombileKey(key, root);
                        }
                    }
                    else if (element is Field)
                    {
                        // Elements that are not fields, such as a bare entity key, add nothing to
                        // the result.
                        Field field = element as Field;
                        ResolveField(root, field);
                    }
                }

                return root;
            }
            catch (Exception ex)
            {
                // The exception is reported inside the result instead of being thrown, next to
                // whatever was built before the failure.
                root.Put("Exception", ex.Message);
                return root;
            }
        }

        /// <summary>
        /// 检查参数.
        /// </summary>
        /// <returns>是否通过.</returns>
        private bool CheckParam()
        {
            bool pass = true;
            if (this.NeedReturnFields == null || this.NeedReturnFields.Count() == 0)
            {
                pass = false;
            }
            else if (this.DynObject == null)
            {
                pass = false;
            }
            else if (this.BillBusinessInfo == null)
            {
                pass = false;
            }

            return pass;
        }

        /// <summary>
        /// 变量初始化.
        /// </summary>
        /// <param name="root">操作入参根节点.</param>
        private void InitData(JSONObject root)
        {
            // Both caches must start empty: the entity cache uses Add, and stale entries would
            // make fields reuse rows from an earlier bill.
            this._dicEntityDataObject.Clear();
            this._stackAction.Clear();
            // The first entity in the metadata is taken to be the bill head.
            var headEntity = this.BillBusinessInfo.Entrys[0];

            this.AddHeadEntity(root, headEntity as HeadEntity);
        }

        /// <summary>
        /// 解析带连接符的字段.
        /// </summary>
        /// <param name="key">带连接符的字段.</param>
        /// <param name="rootJson">操作入参根节点</param>
        private void ResolveCombileKey(string key, JSONObject rootJson)
        {
            // Empty segments from doubled or trailing dots are dropped; "FEntity.FSubEntity.FQty"
            // gives three segments.
            var keys = key.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            // Only the last segment names the field, and it is looked up without the path, so the
            // earlier segments only pre-build entity skeletons.
            string fieldKey = keys.Last();

            foreach (var item in keys)
            {
                // Compared case-insensitively, so an earlier segment equal to the last one is also
                // resolved as the field.
                if (item.EqualsIgnoreCase(fieldKey))
                {
                    Field fieldElement = this.BillBusinessInfo.GetField(fieldKey);

                    if (fieldElement != null)
                    {
                        this.ResolveField(rootJson, fieldElement);
                    }
                }
                else
                {
                    Entity entity = this.BillBusinessInfo.GetEntity(item);
                    if (entity != null)
                    {
                        this.ResolveEntity(rootJson, entity);
                    }
                    else
                    {
                        // The first segment that is neither the field nor a known entity ends the
                        // walk, so the field of that path is not resolved.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 解析实体.
        /// </summary>
        /// <param name="result">操作入参根节点.</param>
        /// <param name="entity">实体.</param>
        private void ResolveEntity(JSONObject result, Entity entity)
        {
            if (entity is HeadEntity)
            {
                HeadEntity headEntity = entity as HeadEntity;
                // The head test is separate from the chain below, so a head entity only gets its
                // primary key written.
                this.AddHeadEntity(result, headEntity);
            }

            if (entity is SubHeadEntity)
            {
                SubHeadEntity subHeadEntity = entity as SubHeadEntity;
                this.AddSubHeadEntity(result, subHeadEntity);
            }
            else if (entity is SubEntryEntity)
            {
                // The sub-entry test comes before the plain entry test so a sub-entry takes the
                // nested path rather than the entry branch.
                SubEntryEntity subEntryEntity = entity as SubEntryEntity;

                this.AddSubEntryEntity(result, subEntryEntity);
            }
            else if (entity is EntryEntity)
            {
                //分录实体
                EntryEntity entryEntity = entity as EntryEntity;

                this.AddEntryEntity(result, entryEntity);
            }
        }

        /// <summary>
        /// 解析字段.
        /// </summary>
        /// <param name="parentJson">操作入参根节点.</param>
        /// <param name="field">字段.</param>
        private void ResolveField(JSONObject parentJson, Field field)
        {
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = field.Entity;
            //判断实体类型

            if (entity is HeadEntity)
            {
                // Head values come straight from the bill object; an existing key is kept, so a
                // field requested twice is written once.
                object fValue = field.GetFieldValue(this.DynObject);
                if (!IsExist(parentJson, field.Key))
                {
                    HandleFieldValue(field, fValue, parentJson);
                }
            }
            else if (entity is SubHeadEntity)
            {
                object subHeadJson;
                // The sub-head node is created on demand when a field is requested before its
                // entity.
                if (!parentJson.TryGetValue(entity.Key, out subHeadJson))
                {
                    AddSubHeadEntity(parentJson, entity as SubHeadEntity);
                    subHeadJson = parentJson[entity.Key];
                }

                var subHeadObjColl = this.DynObject[entity.EntryName] as DynamicObjectCollection;
                if (subHeadObjColl == null)
                {
                    return;
                }

                var subHeadJsonObj = subHeadJson as JSONObject;
                // A sub-head is read as a single row: only the first row's value is used.
                var fValue = field.GetFieldValue(subHeadObjColl[0]);
                if (!IsExist(subHeadJsonObj, field.Key))
                {
                    HandleFieldValue(field, fValue, subHeadJsonObj);
                }
            }
            else if (entity is SubEntryEntity || entity is EntryEntity)
            {
                // The entity's rows are built and cached on first use; later fields of the same
                // entity reuse them.
                if (!this._dicEntityDataObject.Keys.Contains(entity.Key))
                {
                    this.ResolveEntity(parentJson, entity);
                }

                var objColl = this._dicEntityDataObject[entity.Key].Item1;

                var jsonArr = this._dicEntityDataObject[entity.Key].Item2;

                // Item1 and Item2 share length and order, so index i addresses a data row and its
                // JSON row together; for a sub-entry these are the flattened rows of all parent
                // rows.
                int count = objColl.Count();

                for (int i = 0; i < count; i++)
                {
                    var jsonObj = jsonArr[i] as JSONObject;
                    if (!IsExist(jsonObj, field.Key))
                    {
                        var fValue = field.GetFieldValue(objColl[i]);
                        HandleFieldValue(field, fValue, jsonObj);
                    }
                }
            }
        }

        /// <summary>
        /// 添加字段到json.
        /// </summary>
        /// <param name="field">字段.</param>
        /// <param name="fValue">字段值.</param>
        /// <param name="parentJson">操作入参根节点.</param>
        private void HandleFieldValue(Field field, object fValue, JSONObject parentJson)
        {
            if (fValue == null)
            {
                // A null value still appears in the output, as an explicit null under the field
                // key.
                parentJson.Put(field.Key, fValue);
                return;
            }

            if (fValue is DynamicObject)
            {
                DynamicObject dObject = fValue as DynamicObject;
                this.HandleComplexFiledValue(field, dObject, parentJson);
            }
            else if (fValue is DynamicObjectCollection)
            {
                // Collection-valued fields add no key at all.
                return;
            }
            else
            {
                // Every other value is stored as its string form, not as a typed JSON value.
                parentJson.Put(field.Key, fValue.ToString());
            }
        }

        /// <summary>
        /// 处理复杂类型字段（附件，基础资料，单据体列） 添加json.
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="dObject">动态对象值</param>
        /// <param name="parentJson">操作入参根节点</param>
        private void HandleComplexFiledValue(Field field, DynamicObject dObject, JSONObject parentJson)
        {
            JSONObject subJson = new JSONObject();

            // Only base-data fields produce output, as a nested object holding one property named
            // by SrcFindFieldName; other object-valued fields leave no key.
            if (field is BaseDataField)
            {
                var baseField = field as BaseDataField;
                //获取基础资料字段值.
                var val = baseField.GetRefPropertyValue2(dObject, baseField.SrcFindFieldName);
                subJson.Put(baseField.SrcFindFieldName, val);
                parentJson.Put(field.Key, subJson);
            }
        }

        /// <summary>
        /// 添加EntryEntity框架json.
        /// </summary>
        /// <param name="parentJson">父节点json.</param>
        /// <param name="entry">EntryEntity.</param>
        private void AddEntryEntity(JSONObject parentJson, EntryEntity entry)
        {
            // Skips when the node exists, the entity is cached, or the bill object has no property
            // for the entry.
            if (this.IsNContinue(parentJson, entry))
            {
                return;
            }

            var entryObjColl = this.DynObject[entry.EntryName] as DynamicObjectCollection;
            string pkName = entry.EntryPkFieldName;

            JSONArray entryArr = new JSONArray();

            foreach (var item in entryObjColl)
            {
                JSONObject entryJson = new JSONObject();
                // Each row starts with only the row's Id under the entry's primary key name;
                // ResolveField adds field values later, matched by index.
                entryJson.Put(pkName, item["Id"]);
                entryArr.Add(entryJson);
            }

            parentJson.Put(entry.Key, entryArr);

            // Registering here is what lets ResolveField find the rows; IsNContinue above keeps
            // Add from meeting a duplicate key.
            this._dicEntityDataObject.Add(entry.Key, Tuple.Create(entryObjColl, entryArr));
        }

        /// <summary>
        /// 添加SubEntryEntity框架json.
        /// </summary>
        /// <param name="rootJson">根节点json.</param>
        /// <param name="subEntry">SubEntryEntity.</param>
        private void AddSubEntryEntity(JSONObject rootJson, SubEntryEntity subEntry)
        {
            //判断字典里是否已添加过该实体
            if (this._dicEntityDataObject.Keys.Contains(subEntry.Key))
            {
                // Already built, possibly by a deferred call, so repeated requests are no-ops.
                return;
            }

            EntryEntity parentEntity = subEntry.ParentEntity;
            if (parentEntity is SubEntryEntity)
            {
                if (this._dicEntityDataObject.Keys.Contains(parentEntity.Key))
                {
                    // The parent's cached arrays are flattened across all its rows, so the child
                    // attaches under every parent row at any depth.
                    this.SetSubEntryEntityValue(parentEntity, this._dicEntityDataObject[parentEntity.Key].Item1, this._dicEntityDataObject[parentEntity.Key].Item2, subEntry);
                }
                else
                {
                    //当前不存在的是存在不止一层的子分录，需要暂存等待上级分录解析后再执行
                    this._stackAction.Push(Tuple.Create(new Action<JSONObject, SubEntryEntity>(this.AddSubEntryEntity), rootJson, subEntry));
                    // The pending call for this sub-entry was pushed just before; the parent is
                    // resolved first, recursing upward until an ancestor sits directly under a
                    // plain entry.
                    this.AddSubEntryEntity(rootJson, parentEntity as SubEntryEntity);
                }
            }
            else if (parentEntity != null)
            {
                object parentEntryJson;

                if (rootJson.TryGetValue(parentEntity.Key, out parentEntryJson))
                {
                    var entryJArr = parentEntryJson as JSONArray;

                    //列表的话只,只取第一个分录解析
                    var entryJSONObj = entryJArr.Count > 0 ? entryJArr[0] as JSONObject : null;

                    //提前判断,是否存在
                    object subEntryJson;
                    // Only the first parent row is checked; the sub-entry is built when the parent
                    // has no rows or that row lacks the sub-entry key.
                    if (entryJSONObj == null || !entryJSONObj.TryGetValue(subEntry.Key, out subEntryJson))
                    {
                        var entryObjColl = this.DynObject[parentEntity.EntryName] as DynamicObjectCollection;
                        this.SetSubEntryEntityValue(parentEntity, entryObjColl, entryJArr, subEntry);

                        // Stack enumeration runs the last pushed call first. For sub3 under sub2
                        // under sub1 under an entry: sub3 and sub2 are pushed, sub1 is filled
                        // here, then sub2 runs and finds sub1 cached, then sub3 finds sub2 cached.
                        // Calls left on the stack return at once later, since their entity is
                        // cached.
                        if (this._stackAction.Count() > 0)
                        {
                            foreach (var item in this._stackAction)
                            {
                                item.Item1(item.Item2, item.Item3);
                            }
                        }
                    }
                }
                else
                {
                    //上级分录尚未添加,先添加上级分录再解析子分录
                    this.AddEntryEntity(rootJson, parentEntity);

                    object rootJsonObj;
                    // Recursion happens only if AddEntryEntity actually added the array; when the
                    // bill has no such entry property, nothing is added and the recursion stops.
                    if (rootJson.TryGetValue(parentEntity.Key, out rootJsonObj))
                    {
                        this.AddSubEntryEntity(rootJson, subEntry);
                    }
                }
            }
        }

        /// <summary>
        /// 设置SubEntryEntity的值.
        /// </summary>
        /// <param name="parentEntry">父级分录</param>
        /// <param name="parentObjectColl">父级分录的对象集合</param>
        /// <param name="parentJson">父节点json.</param>
        /// <param name="subEntry">SubEntryEntity.</param>
        private void SetSubEntryEntityValue(EntryEntity parentEntry, DynamicObjectCollection parentObjectColl, JSONArray parentJson, SubEntryEntity subEntry)
        {
            DynamicProperty dynamicProperty;

            //判断动态对象类型中是否存在该属性名
            parentEntry.DynamicObjectType.Properties.TryGetValue(subEntry.EntryName, out dynamicProperty);
            // When the parent row type has no property for the sub-entry, nothing is cached for
            // it.
            if (dynamicProperty == null)
            {
                return;
            }

            int count = parentObjectColl.Count();

            // Flat collection over the children of all parent rows, kept in step with jsonArr.
            DynamicObjectCollection objColl = new DynamicObjectCollection(subEntry.DynamicObjectType, null);

            JSONArray jsonArr = new JSONArray();

            for (int i = 0; i < count; i++)
            {
                var entryObjColl = parentObjectColl[i][subEntry.EntryName] as DynamicObjectCollection;
                string pkName = subEntry.EntryPkFieldName;

                JSONArray subEntryArr = new JSONArray();

                foreach (var item in entryObjColl)
                {
                    JSONObject entryJson = new JSONObject();
                    if (!this.IsExist(entryJson, pkName))
                    {
                        entryJson.Put(pkName, item["Id"]);
                        subEntryArr.Add(entryJson);
                        // The same JSON object goes into the per-row array and the flat array, so
                        // values filled later through the flat array show up in the nested output.
                        // Two parent rows with 3 and 1 children give flat arrays of 4 and nested
                        // arrays of 3 and 1.
                        jsonArr.Add(entryJson);
                        objColl.Add(item);
                    }
                }

                // parentJson must be index-aligned with parentObjectColl, one JSON row per data
                // row.
                var entryJSONObj = parentJson[i] as JSONObject;
                if (!this.IsExist(entryJSONObj, subEntry.Key))
                {
                    entryJSONObj.Put(subEntry.Key, subEntryArr);
                }
            }

            this._dicEntityDataObject.Add(subEntry.Key, Tuple.Create(objColl, jsonArr));
        }

        /// <summary>
        /// 添加SubHeadEntity框架json.
        /// </summary>
        /// <param name="parentJson">父节点json.</param>
        /// <param name="subHead">SubHeadEntity.</param>
        private void AddSubHeadEntity(JSONObject parentJson, SubHeadEntity subHead)
        {
            if (this.IsNContinue(parentJson, subHead))
            {
                return;
            }

            // Sub-head data is read as a collection whose first row supplies the Id, so at least
            // one row is expected.
            var entryObjColl = this.DynObject[subHead.EntryName] as DynamicObjectCollection;

            string pkName = subHead.EntryPkFieldName;

            JSONObject subHeadJson = new JSONObject();

            subHeadJson.Put(pkName, entryObjColl[0]["Id"]);

            parentJson.Put(subHead.Key, subHeadJson);
        }

        /// <summary>
        /// 添加Head框架json.
        /// </summary>
        /// <param name="parentJson">父节点json.</param>
        /// <param name="headEntity">HeadEntity.</param>
        private void AddHeadEntity(JSONObject parentJson, HeadEntity headEntity)
        {
            object headJson;
            // The presence of the head primary key marks the head as already written.
            if (parentJson.TryGetValue(headEntity.EntryPkFieldName, out headJson))
            {
                return;
            }

            string pkName = headEntity.EntryPkFieldName;

            // The head primary key takes the bill object's own Id.
            parentJson.Put(pkName, this.DynObject["Id"]);
        }

        /// <summary>
        /// 判断父json是否不需要继续添加实体框架.
        /// </summary>
        /// <param name="parentJson">父节点json.</param>
        /// <param name="entity">Entity.</param>
        private bool IsNContinue(JSONObject parentJson, Entity entity)
        {
            bool result = false;

            object entityJson;
            // A node already in the parent JSON or an entity already cached means the skeleton
            // exists and must not be built again.
            if (parentJson.TryGetValue(entity.Key, out entityJson) || this._dicEntityDataObject.Keys.Contains(entity.Key))
            {
                result = true;
            }
            else
            {
                DynamicProperty dynamicProperty;
                //判断动态对象类型中是否存在该属性名
                this.DynObject.DynamicObjectType.Properties.TryGetValue(entity.EntryName, out dynamicProperty);

                // Checks the bill object's own type, so an entity that is not a direct property of
                // the bill is treated as not to be built.
                result = dynamicProperty == null;
            }

            return result;
        }

        /// <summary>
        /// 判断json中是否存在某key.
        /// </summary>
        /// <param name="json">当前层的json对象</param>
        /// <param name="key">键值</param>
        /// <returns>是否存在</returns>
        private bool IsExist(JSONObject json, string key)
        {
            object jsonVal;
            // The stored value is ignored; a key holding an explicit null still counts as present.
            return json.TryGetValue(key, out jsonVal);
        }
    }
}
