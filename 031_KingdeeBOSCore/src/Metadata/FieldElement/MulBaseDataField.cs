/*
 * Defines a base data field that holds several references per row: each row of the owning entity
 * gets a child collection whose items store the referenced key and the loaded base data object.
 * RegisterDynamicProperty must run first, since it builds the child item type and the collection
 * property that GetFieldValue, ValueEqual and SetFieldValue read and write. SetFieldValue accepts
 * a single object, a single key, or a collection of objects or keys. It resolves them into base
 * data objects, loading by key through the model when needed, and resizes the child collection to
 * match. When TableName is set, the collection maps to a one-to-many child table: BuildTableSQL
 * generates its CREATE statement, GetSelectFields adds the owner key to queries, and Check warns
 * when TableName is empty.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 多选的基础资料字段
    /// </summary>
    [Serializable]
    public class MulBaseDataField : BaseDataField
    {
        /// <summary>
        ///  构造函数
        /// </summary>
        public MulBaseDataField() : this("")
        { }

        /// <summary>
        /// 控件访问权限(按位标志)，默认值与DefaultFunControl一致
        /// </summary>
        private int _funControl = 62543;

        /// <summary>
        ///  带字段键的构造函数
        /// </summary>
        /// <param name="key">字段键</param>
        public MulBaseDataField(string key)
            : base(key)
        {
            // Kept equal to the DefaultValue(24) declared on ElementType below.
            this.ElementType = 24;
        }

        /// <summary>
        ///  元素类型
        /// </summary>
        [SimpleProperty, DefaultValue(24)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 注册服务行为元素DTO中的属性
        /// </summary>
        protected internal override void RegisterDTOProperty(DTOType dt)
        {
            // Without a referenced form there is no item type to describe, so no DTO property is
            // registered; RegisterDynamicProperty has the same guard.
            if (this.LookUpObject == null)
            {
                return;
            }
            DTOType parentDT = dt;
            // The field is exposed as a collection named by the field key, with items of
            // RefDTOType from the base class, rather than as a single reference.
            DTOCollectionProperty dtProperty = new DTOCollectionProperty();
            dtProperty.Name = this.Key;
            dtProperty.Type = RefDTOType;
            parentDT.RegisterProperty(dtProperty);
        }

        /// <summary>
        ///  外控访问权
        /// </summary>
        [SimpleProperty, DefaultValue(62543)]
        public override int FunControl
        {
            get
            {
                return this._funControl;
            }
            set
            {
                // The assigned value is filtered first and then passed through
                // MustIncludeFunControl; that second result is what gets stored, so the getter
                // returns the adjusted value rather than the one assigned.
                this._funControl = this.FilterFunControl(value);
                this._funControl = this.MustIncludeFunControl(this._funControl);
            }
        }

        /// <summary>
        /// 默认外控访问权
        /// </summary>
        protected override int DefaultFunControl
        {
            get
            {
                return 62543;
            }
        }

        /// <summary>
        /// 多选基础字段的一对多存储子表名
        /// 保存时可以通过在表单插件BeginOperationTransaction事件对本元数据对象做手工修改适应个性化存储需求,
        /// 同时读取数据库后的后续处理也需要在表单插件里做手工修改，引出返回结果集
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public override string TableName { get { return this._tableName; } set { this._tableName = value; } }

        /// <summary>
        ///  是否工字段需要其关联的关联表单启用批写功能
        /// </summary>
        [SimpleProperty]
        public bool IsEnableBatchSetValue { get; set; }

        /// <summary>
        /// Decides whether newValue matches the stored selection by comparing keys. newValue may be
        /// a collection, a single DynamicObject or a bare key, and each form is reduced to a list
        /// of keys (Id, or TypeName_Id when Id is absent) before that list is compared with the Id
        /// of each stored object.
        /// </summary>
        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            // Without a bound collection property the old value is treated as null, so any non-empty
            // new value compares as changed.
            oldValue = (this.RefEntityDynamicProperty != null) ? this.RefEntityDynamicProperty.GetValue(activeRow) : null;
            if (Equals(oldValue, newValue))
            {
                return true;
            }
            // Once identical references are ruled out, an empty side means a change: for example,
            // clearing a two-item selection returns false here.
            if (ObjectUtils.IsNullOrEmpty(newValue) || ObjectUtils.IsNullOrEmpty(oldValue))
            {
                return false;
            }
            /*
             * 前台多选结果集属性为LookUpEdit，后台属性为DynamicObjectCollection
             * 因此需要同时判断newValue为集合/单个对象/单个值
             **/
            DynamicObjectCollection oldBDObjCol = oldValue as DynamicObjectCollection;
            // A stored value that is not a collection cannot be compared item by item and counts
            // as changed.
            if (oldBDObjCol == null)
            {
                return false;
            }
            List<object> newPkValues = new List<object>();
            IEnumerable newBDObjCol = newValue as IEnumerable;
            if (newBDObjCol != null)
            {
                foreach (var item in newBDObjCol)
                {
                    // 对象集，以"Id"为键获取值
                    if (item is DynamicObject)
                    {
                        var newBDObj = item as DynamicObject;
                        // An object with neither Id nor a TypeName_Id property adds no key, which
                        // leaves newPkValues shorter than the number of items passed in.
                        if (newBDObj.DynamicObjectType.Properties.ContainsKey("Id"))
                            newPkValues.Add(newBDObj["Id"]);
                        else
                            if (newBDObj.DynamicObjectType.Properties.ContainsKey(newBDObj.DynamicObjectType.Name + "_Id"))
                            newPkValues.Add(newBDObj[newBDObj.DynamicObjectType.Name + "_Id"]);
                    }
                    else
                        newPkValues.Add(item);
                }
            }
            else
            {
                var newBDObj = newValue as DynamicObject;
                if (newBDObj != null) // 单个对象，以"Id"为键获取值
                {
                    if (newBDObj.DynamicObjectType.Properties.ContainsKey("Id"))
                        newPkValues.Add(newBDObj["Id"]);
                    else
                        if (newBDObj.DynamicObjectType.Properties.ContainsKey(newBDObj.DynamicObjectType.Name + "_Id"))
                        newPkValues.Add(newBDObj[newBDObj.DynamicObjectType.Name + "_Id"]);
                }
                else // 其他则认为单个值
                {
                    newPkValues.Add(newValue);
                }
            }
            // 数量不一致
            if (oldBDObjCol.Count != newPkValues.Count)
            {
                return false;
            }
            // 逐个比较
            foreach (var item in oldBDObjCol)
            {
                // Each stored child row holds the referenced object in the field's
                // DynamicProperty, and its Id must be among the new keys. With equal counts, old
                // Ids {1,2} against new keys {2,1} return true, while {1,2} against {1,3} fail at
                // Id 2.
                var oldBDObj = DynamicProperty.GetValueFast(item) as DynamicObject;
                if (oldBDObj == null || !newPkValues.Contains(oldBDObj["Id"]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///  设置基础资料字段的值
        /// </summary>
        /// <param name="model">动态表单上下文模型</param>
        /// <param name="activeRow">当前行</param>
        /// <param name="value">值</param>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // The method resolves value into an array of base data objects and then overwrites the
            // row's child collection in place, so RefEntityDynamicProperty must already be
            // registered. A missing collection is created and attached to the row first.
            DynamicObjectCollection refValue = this.RefEntityDynamicProperty.GetValueFast(activeRow) as DynamicObjectCollection;
            if (refValue == null)
            {
                refValue = new DynamicObjectCollection(this.RefEntityDynamicObjectType, activeRow);
                RefEntityDynamicProperty.SetValue(activeRow, refValue);
            }
            // Stays empty for null or empty input, which clears the collection at the end.
            DynamicObject[] refDataEntities = new DynamicObject[0];
            // 尝试匹配直接给赋的值，值类型并未判断
            if (value is DynamicObject)
            {
                #region 直接赋值
                // A single DynamicObject is used as is, without loading it or checking its type.
                refDataEntities = new DynamicObject[] { value as DynamicObject };
                #endregion
            }
            else if (!ObjectUtils.IsNullOrEmpty(value))
            {
                List<object> pkValues = new List<object>();
                List<DynamicObject> bdObjs = new List<DynamicObject>();
                DynamicObjectCollection valueCollection = value as DynamicObjectCollection;
                // 多个值
                if (!(value is IEnumerable)) // 不是集合则认为单个值
                {
                    // A non-enumerable value is taken as one key to load.
                    pkValues.Add(value);
                }
                else
                {
                    #region 多个值
                    // 值不为集合
                    if (valueCollection == null || !SetFieldValueByDynamicObjectCollection(valueCollection, pkValues, bdObjs)) // 要么匹配到直接换成直接给对象集合，要么取key
                    {
                        // 尝试自动取key
                        foreach (var item in (value as IEnumerable))
                        {
                            // Items of any other enumerable, or of a collection the helper could
                            // not read, are split here. Objects with Id are kept directly, objects
                            // wrapping a non-null object named after their type contribute that
                            // nested object, other objects are dropped, and non-objects are
                            // treated as keys.
                            if (item is DynamicObject)
                            {
                                var dynObj = item as DynamicObject;
                                if (dynObj.DynamicObjectType.Properties.ContainsKey("Id"))
                                    bdObjs.Add(item as DynamicObject);
                                else if (dynObj.DynamicObjectType.Properties.ContainsKey(dynObj.DynamicObjectType.Name) && dynObj[dynObj.DynamicObjectType.Name]!=null)
                                    bdObjs.Add(dynObj[dynObj.DynamicObjectType.Name] as DynamicObject);
                            }
                            else
                            {
                                pkValues.Add(item);
                            }
                        }
                    }
                    #endregion
                }
                // Ready objects take precedence: if any were collected, keys gathered alongside
                // them are ignored and nothing is loaded.
                if (bdObjs.Count > 0)
                {
                    refDataEntities = bdObjs.ToArray();
                }
                else if (pkValues.Count > 0)
                {
                    // With IsEnableBatchSetValue on and the configuration's
                    // ImportEff_IgnoreRowFilter flag off, all keys are loaded in one call;
                    // otherwise each key is loaded separately. Both paths drop keys that find no
                    // object.
                    if (IsEnableBatchSetValue && !KDConfiguration.Current.ImportEff_IgnoreRowFilter)
                    {
                        refDataEntities = LoadReferenceDatasWithCoreFilter(model, activeRow, pkValues.ToArray());
                    }
                    else
                    {
                        refDataEntities = LoadReferenceDataWithCoreFilter(model, activeRow, pkValues.ToArray());
                    }
                }
            }
            // The collection is reused row by row. For example, with 3 existing rows and 2
            // resolved objects, rows 0 and 1 are overwritten in place and the trailing loop
            // removes row 2; with 1 existing row, a second row is appended.
            int valueLength = refDataEntities.Length;
            if (valueLength <= 0)
            {
                refValue.Clear();
                return;
            }
            for (int i = 0; i < valueLength; i++)
            {
                DynamicObject refDataEntity = null;
                if (refValue.Count <= i)
                {
                    refDataEntity = new DynamicObject(this.RefEntityDynamicObjectType);
                    refValue.Add(refDataEntity);
                }
                else
                {
                    refDataEntity = refValue[i];
                }

                object pkValue = null;
                // The key stored in the child row comes from the referenced object's declared
                // primary key property, falling back to Id; if neither exists the stored key is
                // null.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(refDataEntities[i].DynamicObjectType.PrimaryKey))
                {
                    if (refDataEntities[i].DynamicObjectType.Properties.ContainsKey("Id"))
                    {
                        pkValue = refDataEntities[i]["Id"];
                    }
                }
                else
                {
                    pkValue = refDataEntities[i][refDataEntities[i].DynamicObjectType.PrimaryKey];
                }

                // The key goes into RefIDDynamicProperty and the whole object into
                // DynamicProperty, both of which the base call in RegisterDynamicProperty
                // registers on the child type.
                this.RefIDDynamicProperty.SetValue(refDataEntity, pkValue);
                this.DynamicProperty.SetValue(refDataEntity, refDataEntities[i]);
            }

            // Rows beyond the new count are removed from the end, so the indexes of the remaining
            // rows do not shift during removal.
            for (int i = refValue.Count; i > valueLength; i--)
            {
                refValue.RemoveAt(i - 1);
            }
        }

        /// <summary>
        /// 核心：读取数据，会调用查询过滤调用点
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <param name="pkValues"></param>
        /// <returns></returns>
        private DynamicObject[] LoadReferenceDataWithCoreFilter(IDynamicFormModel model, DynamicObject activeRow, object[] pkValues)
        {
            // Loads each key through the model's core-filtered single load, keeping key order and
            // skipping keys for which the load returns null.
            List<DynamicObject> result = new List<DynamicObject>();

            foreach (var pkValue in pkValues)
            {
                DynamicObject bdObject = model.LoadFieldDataWithCoreFilter(this, pkValue, activeRow);
                if (bdObject != null)
                {
                    result.Add(bdObject);
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// 批量加载数据包对象，并按主键值的顺序返回
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <param name="pkValues"></param>
        /// <returns></returns>
        private DynamicObject[] LoadReferenceDatasWithCoreFilter(IDynamicFormModel model, DynamicObject activeRow, object[] pkValues)
        {
            // One batched, filtered load; a null result becomes an empty array, which makes
            // SetFieldValue clear the collection.
            DynamicObject[] bdObjs = model.LoadFieldDatasWithCoreFilter(this, pkValues, activeRow);
            if (bdObjs == null)
                return new DynamicObject[0];
            List<DynamicObject> result = new List<DynamicObject>();
            // Results are reordered to follow pkValues by comparing the string form of each key
            // with each object's Id, so key 5 as int matches Id 5 as long. Keys with no loaded
            // object are skipped, and a key listed twice yields the same object twice.
            foreach (object pkv in pkValues)
            {
                foreach(var bdObj in bdObjs)
                {
                    if (pkv.ToString() == bdObj["Id"].ToString())
                    {
                        result.Add(bdObj);
                        break;
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Child item type and collection property, both assigned by RegisterDynamicProperty;
        /// SetFieldValue dereferences the property without a null check.
        /// </summary>
        public DynamicObjectType RefEntityDynamicObjectType { get; set; }
        public DynamicProperty RefEntityDynamicProperty { get; set; }

        /// <summary>
        /// 注册服务行为元素DynamicObject中的属性
        /// </summary>
        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            if (this.LookUpObject == null)
            {
                return;
            }
            // Builds the child item type, named after the property and aliased to TableName, with
            // a PkId column aliased FPkId and typed like the owning entity's key.
            string name = this.PropertyName;
            DataEntityTypeFlag flags = 0;

            RefEntityDynamicObjectType = new DynamicObjectType(name, null, null, flags, new DataEntityTypeAttribute() { Alias = TableName });
            string identifierKey = "PkId";
            this.RefEntityDynamicObjectType.RegisterSimpleProperty(identifierKey, this.Entity.PkFieldType, null, false, new SimplePropertyAttribute(true) { Alias = "F" + identifierKey });
            // The base class registers its own reference properties on the child type, not on dt,
            // which is why SetFieldValue and ValueEqual read RefIDDynamicProperty and
            // DynamicProperty from child rows.
            base.RegisterDynamicProperty(RefEntityDynamicObjectType);
            // Without a table name the collection is still registered on the row type but marked
            // with DbIgnoreAttribute; the Check warning states that such values cannot be stored.
            if (string.IsNullOrWhiteSpace(this.TableName))
            {
                this.RefEntityDynamicProperty = dt.RegisterCollectionProperty(this.PropertyName, this.RefEntityDynamicObjectType, null, new DbIgnoreAttribute());
            }
            else
            {
                this.RefEntityDynamicProperty = dt.RegisterCollectionProperty(this.PropertyName, this.RefEntityDynamicObjectType, null);
            }
        }

        public override object GetFieldValue(DynamicObject dataEntity)
        {
            // Returns the child collection itself, or null when there is no row or the property
            // was never registered.
            if (dataEntity == null) return null;
            if (this.RefEntityDynamicProperty==null) return null;
            return this.RefEntityDynamicProperty.GetValueFast(dataEntity);
        }

        /// <summary>
        /// 获取动态实体类型对应的表名：优先取DataEntityTypeAttribute的别名，否则取类型名
        /// </summary>
        /// <param name="dt">动态实体类型</param>
        /// <returns>表名</returns>
        public string GetTableName(DynamicObjectType dt)
        {
            // Inherited attributes are included. For example, a type aliased T_X_MB returns
            // T_X_MB, while a missing or empty alias falls back to the type name.
            object[] objArray = dt.GetCustomAttributes(typeof(DataEntityTypeAttribute), true);
            if ((objArray != null) && (objArray.Length > 0))
            {
                string alias = ((DataEntityTypeAttribute)objArray[0]).Alias;
                if (!string.IsNullOrEmpty(alias))
                {
                    return alias;
                }
            }
            return dt.Name;
        }

        #region[一对多存储支持]

        /// <summary>
        /// 获取查询字段
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <param name="entityTable"></param>
        /// <returns></returns>
        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            // Adds at most one column, and only when the query asks for multi-select fields and
            // this field has a column name, an entity table and a child table.
            List<SelectField> fields = new List<SelectField>();

            //不启用多选基础字段的一对多存储,或者没有指定一对多存储表返回空
            if ((!queryInfo.IsIncludeMulBaseDataField) || (string.IsNullOrWhiteSpace(this.FieldName)) || entityTable == null || (string.IsNullOrWhiteSpace(this.TableName)))
            {
                return fields;
            }

            string entityPkFieldName;
            // The column is the owning row's key: the header key for a header entity, else the
            // entry key. For example, TableNameAs t0 and entry key FEntryID give t0.FEntryID,
            // labelled with the upper-cased field key.
            if (this.Entity is HeadEntity)
            {
                entityPkFieldName = entityTable.PkFieldName;
            }
            else
            {
                entityPkFieldName = entityTable.EntryPkFieldName;
            }
           
            // Declared as nvarchar/string whatever the referenced key type is.
            var field = new SelectField
            {
                // 与SelectField保持一致
                EntityTable = entityTable,
                Caption = this.Name,
                FieldName = this.Key.ToUpperInvariant(),
                FullFieldName = string.Format("{0}.{1}", entityTable.TableNameAs, entityPkFieldName),
                FieldType = SqlStorageType.SqlNVarchar,
                PropertyType= typeof(string),
                Key= this.Key,
                Visible = Enu_SelectFieldVisble.All,
                DatabaseType = (int)SqlStorageType.SqlNVarchar,
            };
            fields.Add(field);

            return fields;
        }
        
        /// <summary>
        /// 生成一对多存储子表的建表SQL
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public string BuildTableSQL(Form form)
        {
            // Returns an empty string when there is no child table or no referenced form, since
            // the value column type comes from the referenced form.
            if (string.IsNullOrWhiteSpace(this.TableName))
            {
                return string.Empty;
            }
            if (this.LookUpObject == null)
            {
                return string.Empty;
            }
            // FPKID is the child table's own primary key column; it and the owner key column both
            // use the form's key type.
            string fkFieldName = "FPKID";
            string fkType = form.GetPkFieldDbType();
            string tablePkConstraintName = GetTablePKName(this.TableName);
            StringBuilder sb = new StringBuilder();
            // The CREATE is wrapped in an IF NOT EXISTS check on KSQL_USERTABLES, so running the
            // script against an existing table does nothing.
            sb.AppendFormat("IF NOT EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') ", TableName);
            sb.AppendLine().Append("BEGIN");
            sb.AppendLine().AppendFormat("CREATE TABLE {0} (", this.TableName);
            sb.AppendLine().AppendFormat("    {0} {1} NOT NULL,", fkFieldName, fkType);
            // The owner column is the form key for a header field, or the entry key for an entry
            // field.
            if (this.Entity is HeadEntity)
            {
                sb.AppendLine().AppendFormat("    {0} {1} NOT NULL,", form.PkFieldName, fkType);
            }
            else
            {
                sb.AppendLine().AppendFormat("    {0} {1} NOT NULL,", this.Entity.EntryPkFieldName, fkType);
            }
            // The value column follows the referenced form's key type: INT becomes int, STRING
            // becomes VARCHAR(36), and LONG or any other type becomes BIGINT, each NOT NULL with a
            // zero or empty default.
            switch (LookUpObject.PkFieldType)
            {
                case EnumPkFieldType.INT:
                    sb.AppendLine().AppendFormat("    {0} int DEFAULT(0) NOT NULL,", this.FieldName);
                    break;
                case EnumPkFieldType.STRING:
                        sb.AppendLine().AppendFormat("    {0} VARCHAR({1}) DEFAULT('') NOT NULL,", this.FieldName,
                            36);
                    break;
                case EnumPkFieldType.LONG:
                default:
                    sb.AppendLine().AppendFormat("    {0} BIGINT DEFAULT(0) NOT NULL,", this.FieldName);
                    break;
            }
            // The primary key constraint covers FPKID only, and GetTablePKName supplies its name.
            sb.AppendLine().AppendFormat("CONSTRAINT {0} PRIMARY KEY({1}))", tablePkConstraintName, fkFieldName);
            sb.AppendLine().Append("END");
            return sb.ToString();
        }

        /// <summary>
        /// 获得表规范的主健名
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private static string GetTablePKName(string tableName)
        {
            // T_AB_T_ORDER has _T_ at position 4 and gives T_AB_pk_ORDER; t_order gives pk_order;
            // a name that does not start with t_ (case ignored), such as orders, gives pk_orders.
            if ((tableName.Length > 2) && StringUtils.EqualsIgnoreCase(tableName.Substring(0, 2), "t_"))
            {
                int pos = tableName.IndexOf("_t_", StringComparison.OrdinalIgnoreCase);
                if (pos > 0 && pos < 5)
                {
                    return (tableName.Substring(0, pos) + "_pk_" + tableName.Substring(pos + 3));
                }
                else
                {
                    return ("pk_" + tableName.Substring(2));
                }
            }
            return ("pk_" + tableName);
        }

        #endregion [一对多存储支持]

        #region Selector query
        /// <summary>
        /// 多选基础资料字段不添加选择器附加项
        /// </summary>
        /// <param name="selectedItems"></param>
        public override void AddNoteSelectedItem(List<SelectorItemInfo> selectedItems)
        {
        }
        #endregion Selector query

        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Runs the inherited checks first and adds the table-name warning to the same result.
            PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);

            this.CheckTableName(metadata, propertys, result);

            return result;
        }

        private void CheckTableName(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            var propertyName = "TableName";
            ElementProperty property = null;
            // The warning is produced only when the TableName property appears in the supplied
            // property list.
            if (!TryGetPropertyDefine(propertys, propertyName, out property))
            {
                return;
            }

            string msg = string.Format(ResManager.LoadKDString("未设置{0}，字段[{1}]所选的多个基础资料，将无法存储", "002024030024457", SubSystemType.BOS, new object[0]), property.Name.ToString(), this.Name);
            // When the owning entity has a table, the message suggests a name; for example, entity
            // table T_X_ENTRY suggests T_X_ENTRY_MB.
            if (Entity != null && !string.IsNullOrWhiteSpace(Entity.TableName))
            {
                msg = string.Format(ResManager.LoadKDString("未设置{0}，字段[{1}]所选的多个基础资料，将无法存储；建议填写为{2}_MB", "002024030024456", SubSystemType.BOS, new object[0]),
                    property.Name.ToString(), this.Name, Entity.TableName);
            }
            // An empty TableName is reported with the Warning result type.
            if (string.IsNullOrWhiteSpace(this.TableName))
            {
                checkResult.Add(msg, metadata.Id,
                    metadata.Name.ToString(), this.Key, this.Name.ToString(),
                    propertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        /// <summary>
        /// 通过一个 DynamicObjectCollection 来设置本属性值。
        /// 返回 false，说明 DynamicObjectCollection 的子项并不是符合要求的 PK 项，需要寻求其他方案填值
        /// </summary>
        private bool SetFieldValueByDynamicObjectCollection(DynamicObjectCollection valueCollection, List<object> pkValues, List<DynamicObject> bdObjs)
        {
            // Returns false when the collection's item type lacks a complex property named after
            // the type itself, which leaves SetFieldValue to read the items generically; otherwise
            // it fills one of the two lists and returns true.
            DynamicObjectType dynType = valueCollection.DynamicCollectionItemPropertyType;
            bool forceChange = false;
            if (!dynType.Properties.ContainsKey(dynType.Name))
            {
                return false;
            }
            var dynProp = dynType.Properties[dynType.Name] as IComplexProperty;
            if (dynProp == null || dynProp.ComplexPropertyType == null || dynProp.ComplexPropertyType.Properties == null)
            {
                return false;
            }
            var classProps = dynProp.ComplexPropertyType.Properties;
            // forceChange is set when the nested complex type differs from
            // RefFormDynamicObjectType, either in property count or by lacking any of its property
            // names.
            forceChange = RefFormDynamicObjectType.Properties.Count != classProps.Count;
            if (!forceChange)
            {
                foreach (var item in RefFormDynamicObjectType.Properties)
                {
                    // 0123457 这样的情况，2是新增属性，会拿到一样的集合长度，但数据并不匹配
                    if (!classProps.ContainsKey(item.Name))
                    {
                        forceChange = true;
                        break;
                    }
                }
            }
            foreach (DynamicObject item in valueCollection)
            {
                // 结构不一致时改为取主键值，重新加载数据
                if (forceChange)
                {
                    // With a differing structure the items are not reused; only their keys (Id,
                    // else TypeName_Id) are collected, so SetFieldValue reloads the objects. Items
                    // with neither key are skipped.
                    if (item.DynamicObjectType.Properties.ContainsKey("Id"))
                        pkValues.Add((object)item["Id"]);
                    else if (item.DynamicObjectType.Properties.ContainsKey(item.DynamicObjectType.Name + "_Id"))
                        pkValues.Add((object)item[item.DynamicObjectType.Name + "_Id"]);
                    continue;
                }
                // 有些情况，编码无法取得，但是相关字段却能取得到，如 salescontract 里的 demandorgid 会定向到客户上，所以只能展开取 name 或者 id来进行自由定义
                // 所以后面的赋值方式(原始数据结构已经被修改)是优先匹配内部的 name，如果不行，则匹配 _Id

                if (item.DynamicObjectType.Properties.ContainsKey("Id"))
                {
                    // With a matching structure, an item that carries Id is used itself; otherwise
                    // its non-null nested object named after its type is used, and items with
                    // neither are skipped.
                    bdObjs.Add(item);
                }
                else if (item.DynamicObjectType.Properties.ContainsKey(item.DynamicObjectType.Name) && item[item.DynamicObjectType.Name] != null)
                {
                    bdObjs.Add(item[item.DynamicObjectType.Name] as DynamicObject);
                }

                continue;
            }
            // True even if no item contributed anything; SetFieldValue then has empty lists and
            // clears the collection.
            return true;
        }
    }
}
