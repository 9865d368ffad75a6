/*
 * Builds, from a business object's metadata, the table mappings and select columns that a query
 * over that object uses. The metadata constructors pass each entity in Entrys to AddEntity, then
 * add the multi-approval and voucher-info entities. Each step appends EntityTable entries to
 * EntityTables and SelectField entries to SelectFields. BuildDictionary then indexes both lists by
 * key, case-insensitively, for GetEntityTable and GetSelectField. Fields that expand to more than
 * one column are also kept in SelectRefFieldsMap under the field key. The isolation org key is
 * resolved before entities are added, so AddEntity can recognise that field when it reaches it.
 */
using System;
using System.Linq;
using System.Data;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.Concurrent;

using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    public class QueryInfo
    {
        #region 属性

        /// <summary>
        ///实体表集合
        /// </summary>
        public List<EntityTable> EntityTables { get; set; }

        /// <summary>
        ///查询字段集合
        /// </summary>
        public List<SelectField> SelectFields { get; private set; }

        /// <summary>
        /// 查询ref字段映射字典
        /// <para>主要用于解决一个ref字段多条路由选择的问题。
        /// 获取新主键变化时查询改变的所有字段时要考虑一个ref字段的多条路由选择；
        /// 类似组织/FOrgId/FOrgNumber/FOrgName；即：获取FOrgId的主键Id构造的组织字段包括：FOrgNumber、FOrgName
        /// </para>
        /// </summary>
        public Dictionary<string, List<SelectField>> SelectRefFieldsMap { get; private set; }

        /// <summary>
        /// 当前单据的表单ID字段
        /// <para>业务数据隔离策略为双字段类型时，数据库会增加FFormId字段，用于数据表的建模和查询</para>
        /// <para>其他类型的数据隔离策略，该字段为NULL</para>
        /// </summary>
        public SelectField FormIdField { get; private set; }

        /// <summary>
        /// 当前隔离指定的数据隔离字段信息
        /// <para>1、业务数据隔离策略为组织隔离时，IsolationField指向 单据的主业务组织FUseOrgId字段；</para>
        /// <para>2、业务数据隔离策略为核算组织隔离时，IsolationField指向单据的核算组织字段FAccountOrgId；</para>
        /// <para>3、业务数据隔离策略为无数据隔离时，字段不存在</para>
        /// </summary>
        /// <value>The isolation org id.</value>
        public SelectField IsolationOrgField { get; private set; }

        /// <summary>
        ///元数据业务对象信息
        /// </summary>
        public BusinessInfo Businessinfo { get; private set; }

        #region IsIncludeMulBaseDataField
        /// <summary>
        /// Key of the org field accepted by SetIsolateOrgFieldKey; it stays empty unless an org
        /// field is found. AddEntity and AddMultiApprovalEntity compare each field key to it,
        /// ignoring case, and on a match replace IsolationOrgField with the first column built from
        /// the registered table.
        /// </summary>
        private string IsolationOrgFieldKey = string.Empty;

        /// <summary>
        ///超过指定长度的基础资料字段的值是否允许不查询
        /// </summary>
        /// <value><c>true</c> if this instance is valid query datafield; otherwise, <c>false</c>.</value>
        public bool IsIncludeMulBaseDataField { get; set; }
        #endregion

        #endregion

        /// <summary>
        /// Built from the form's pk, form-id, number and name field names. AddEntity and
        /// AddMultiApprovalEntity overwrite its EntryPkFieldName for each non-head entity, so the
        /// last such entity processed decides the value.
        /// </summary>
        private MustSelectedField _mustSelectedField;
        /// <summary>
        /// AddEntity writes to this index as each table is registered, not only through
        /// BuildDictionary. AddEntity reads it during construction to skip repeated entities and to
        /// find parent, split and cvpt tables by key.
        /// </summary>
        private ConcurrentDictionary<string, EntityTable> _dctEntityTables;
        /// <summary>
        /// Filled only by BuildDictionary and AddSelectedField. Columns added through AddCoreField
        /// or SelectFields.AddRange cannot be found with GetSelectField until BuildDictionary runs
        /// again.
        /// </summary>
        private Dictionary<string, SelectField> _dctSelectFields;
        /// <summary>
        /// True only while AddVchInfoEntity's AddEntity call runs. During that call a non-sub
        /// entity's table is created as a VchInfoEntityTable instead of a plain EntityTable.
        /// </summary>
        private bool bIsAddVchInfoEntity;

        public bool IsParallelQeury { get; set; }

        #region 构造

        /// <summary>
        /// 构造查询字段对象
        /// <para>*注意：方法内部会默认将单据表单ID/单据内码/单据编码/单据名称字段加入查询集合；SelectRefFieldsMap也会做出相应调整</para>
        /// </summary>
        /// <param name="businessinfo">业务对象元数据</param>
        public QueryInfo(BusinessInfo businessinfo)
        {
            Businessinfo = businessinfo;
            SelectFields = new List<SelectField>();
            _dctSelectFields = new Dictionary<string, SelectField>(StringComparer.OrdinalIgnoreCase);

            EntityTables = new List<EntityTable>();
            _dctEntityTables = new ConcurrentDictionary<string, EntityTable>(StringComparer.OrdinalIgnoreCase);

            SelectRefFieldsMap = new Dictionary<string, List<SelectField>>();
            IsParallelQeury = false;

            // The form supplies the pk, form-id, number and name field names that seed the
            // must-select set.
            Form bizForm = businessinfo.GetForm();
            _mustSelectedField = new MustSelectedField(bizForm.PkFieldName, bizForm.FormIdFieldName, bizForm.NumberFieldKey, bizForm.NameFieldKey);

            // With ElementType 400 and StrategyType 2 or 3, the form's UseOrgFieldKey is used.
            // With ElementType 100, the business info's main org field is used, if there is one.
            // In any other case no isolation key is set.
            if (Businessinfo.GetForm().ElementType == 400 && (bizForm.StrategyType == 2
                                                              || bizForm.StrategyType == 3))
            {
                SetIsolateOrgFieldKey(Businessinfo.GetForm().UseOrgFieldKey);
            }
            else if (Businessinfo.GetForm().ElementType == 100 && Businessinfo.MainOrgField != null)
            {
                SetIsolateOrgFieldKey(Businessinfo.MainOrgField.Key);
            }

            // Order matters here: AddEntity treats the entry that is reference-equal to Entrys[0]
            // as the head, and registers a sub entry's parent on demand when the parent has not
            // been added yet.
            foreach (Entity entity in businessinfo.Entrys)
            {
                AddEntity(bizForm, entity);
            }

            // These run after the ordinary entities, so their tables get Seq values after all of
            // the ordinary tables.
            AddMultiApprovalEntity(bizForm);
            AddVchInfoEntity(bizForm.VchEntity, bizForm.VchEntityAppearance);

            // Required at the end because _dctSelectFields is still empty at this point.
            BuildDictionary();
        }

        /// <summary>
        /// 是否包含多语言文本类型基础资料字段
        /// </summary>
        /// <param name="businessinfo">单据元数据</param>
        /// <param name="isContainMulBaseDataField">超过指定长度的基础资料字段的值是否允许不查询</param>
        public QueryInfo(BusinessInfo businessinfo, bool isContainMulBaseDataField)
        {
            Businessinfo = businessinfo;
            SelectFields = new List<SelectField>();
            _dctSelectFields = new Dictionary<string, SelectField>(StringComparer.OrdinalIgnoreCase);

            EntityTables = new List<EntityTable>();
            _dctEntityTables = new ConcurrentDictionary<string, EntityTable>(StringComparer.OrdinalIgnoreCase);

            SelectRefFieldsMap = new Dictionary<string, List<SelectField>>();
            IsParallelQeury = false;
            // This is the only step that differs from the other metadata constructor. The flag is
            // set before any field's GetSelectFields receives this instance.
            IsIncludeMulBaseDataField = isContainMulBaseDataField;

            Form bizForm = businessinfo.GetForm();
            _mustSelectedField = new MustSelectedField(bizForm.PkFieldName, bizForm.FormIdFieldName, bizForm.NumberFieldKey, bizForm.NameFieldKey);

            if (Businessinfo.GetForm().ElementType == 400 && (bizForm.StrategyType == 2
                                                              || bizForm.StrategyType == 3))
            {
                SetIsolateOrgFieldKey(Businessinfo.GetForm().UseOrgFieldKey);
            }
            else if (Businessinfo.GetForm().ElementType == 100 && Businessinfo.MainOrgField != null)
            {
                SetIsolateOrgFieldKey(Businessinfo.MainOrgField.Key);
            }

            foreach (Entity entity in businessinfo.Entrys)
            {
                AddEntity(bizForm, entity);
            }

            AddMultiApprovalEntity(bizForm);
            AddVchInfoEntity(bizForm.VchEntity, bizForm.VchEntityAppearance);

            BuildDictionary();
        }

        /// <summary>
        /// 根据原始的QueryInfo内容，构造一个新的QueryInfo
        /// <remarks>用于构造并发查询的Query</remarks>
        /// </summary>
        /// <param name="queryInfo">原始的QueryInfo</param>
        public QueryInfo(QueryInfo queryInfo)
        {
            // Metadata, form-id field and isolation field are shared by reference with the source.
            // IsIncludeMulBaseDataField and IsParallelQeury are not copied and start false.
            Businessinfo = queryInfo.Businessinfo;
            FormIdField = queryInfo.FormIdField;
            IsolationOrgField = queryInfo.IsolationOrgField;

            _mustSelectedField = queryInfo.MustSelectedField.Clone();

            _dctSelectFields = new Dictionary<string, SelectField>(StringComparer.OrdinalIgnoreCase);
            // The new lists hold the same SelectField and EntityTable objects as the source.
            // Adding or removing entries leaves the source untouched, but changing an element also
            // changes it in the source.
            SelectFields = new List<SelectField>(queryInfo.SelectFields);

            _dctEntityTables = new ConcurrentDictionary<string, EntityTable>(StringComparer.OrdinalIgnoreCase);
            EntityTables = new List<EntityTable>(queryInfo.EntityTables);

            // The new dictionary holds the same List<SelectField> values as the source map.
            SelectRefFieldsMap = new Dictionary<string, List<SelectField>>(queryInfo.SelectRefFieldsMap);

            // Both indexes are rebuilt from the copied lists, so GetEntityTable and GetSelectField
            // work on the copy.
            BuildDictionary();
        }

        #endregion 构造

        public void SetIsolateOrgFieldKey(string key)
        {
            // If GetField returns null, or a field that is not an OrgField, the is-test fails and
            // nothing changes.
            Field field = Businessinfo.GetField(key);
            if (field is OrgField)
            {
                // 取引用表 
                EntityTable entityTable = new EntityTable()
                {
                    Key = field.Entity.Key,
                    EntryPkFieldName = field.Entity.EntryPkFieldName,
                    EntryPkFullFieldName = field.Entity.TableAlias + "." + field.Entity.EntryPkFieldName,
                    PkFieldName = Businessinfo.GetForm().PkFieldName,
                    PkFullFieldName = field.Entity.TableAlias + "." + Businessinfo.GetForm().PkFieldName,
                    TableName = field.Entity.TableName,
                    TableNameAs = field.Entity.TableAlias,
                    ElementType = field.Entity.ElementType
                };

                IsolationOrgFieldKey = key;

                // AddEntity later replaces this column with one built from the registered table
                // when it meets the same key.
                var selectFields = field.GetSelectFields(this, entityTable);
                if (selectFields != null && selectFields.Count > 0)
                {
                    IsolationOrgField = selectFields[0];
                }
            }
        }
        /// <summary>
        /// 添加传入的实体表和字段
        /// </summary>
        /// <param name="form"></param>
        /// <param name="entity"></param>
        private void AddEntity(Form form, Entity entity)
        {
            // An entity can already be registered when it is the parent of a sub entry that
            // appears earlier in Entrys.
            if (_dctEntityTables.ContainsKey(entity.Key))
            {
                return;
            }

            string tableName = entity.TableName;
            // An entity with no table name gets no table and no select columns, and is silently
            // skipped.
            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            string tableNameAs = entity.TableAlias;
            string pkFieldName = null;
            string entryPkFieldName = null;
            //将查询的内码字段大小写边做了统一处理，避免产生重复
            pkFieldName = form.PkFieldName == null ? form.PkFieldName : form.PkFieldName.ToUpperInvariant();

            // For example, alias "t0" with form pk "fid" gives "t0.FID".
            string pkFullFieldName = tableNameAs + "." + pkFieldName;
            string entryPkFullFieldName = null;
            //将查询的内码字段大小写边做了统一处理，避免产生重复
            entryPkFieldName = entity.EntryPkFieldName == null ? pkFieldName : entity.EntryPkFieldName.ToUpperInvariant();
            if (entity is HeadEntity)
            {
                entryPkFullFieldName = tableNameAs + "." + entryPkFieldName;
            }
            else // 子实体FID，强制统一处理
            {
                // Each non-head entity also pushes its entry pk name into MustSelectedField.
                this.MustSelectedField.EntryPkFieldName = entryPkFieldName;
                entryPkFullFieldName = tableNameAs + "." + entryPkFieldName;
            }

            EntityTable entityTable;
            if (entity is SubEntryEntity)
            {
                // The parent is registered first if needed. If the parent has no table, for
                // example because it has no table name, the lookup fails and the KDException below
                // is thrown.
                Entity pEntity = Businessinfo.GetEntity(((SubEntryEntity)entity).ParentEntityKey);
                if (!_dctEntityTables.ContainsKey(pEntity.Key))
                {
                    AddEntity(form, pEntity);
                }
                EntityTable parentTable = null;
                _dctEntityTables.TryGetValue(pEntity.Key, out parentTable);
                if (parentTable == null)
                {
                    throw new KDException("AddEntity", string.Format(ResManager.LoadKDString("找不到实体{0}的数据，请确认该实体是否设置了与数据库表的映射关系！", "002024030011821", SubSystemType.BOS), pEntity.Name));
                }

                // The child's pk column is the parent's entry pk name, qualified with the child's
                // own alias, and the table keeps a reference to the parent table.
                SubEntityTable subTable = new SubEntityTable()
                {
                    Key = entity.Key,
                    EntityTable = parentTable,
                    EntryPkFieldName = entryPkFieldName,
                    EntryPkFullFieldName = entryPkFullFieldName,
                    PkFieldName = parentTable.EntryPkFieldName,
                    PkFullFieldName = string.Format("{0}.{1}", tableNameAs, parentTable.EntryPkFieldName),
                    TableName = tableName,
                    TableNameAs = tableNameAs,
                    ElementType = entity.ElementType,
                    EntityType = entity.EntityType
                };

                // From here on, the sub entry's split and cvpt tables use the entry pk as their pk
                // column.
                pkFieldName = entryPkFieldName;
                entityTable = subTable;
            }
            else
            {
                if (bIsAddVchInfoEntity)
                {
                    entityTable = new VchInfoEntityTable();
                }
                else
                {
                    entityTable = new EntityTable();
                }

                entityTable.Key = entity.Key;
                entityTable.EntryPkFieldName = entryPkFieldName;
                entityTable.EntryPkFullFieldName = entryPkFullFieldName;
                entityTable.PkFieldName = pkFieldName;
                entityTable.PkFullFieldName = pkFullFieldName;
                entityTable.TableName = tableName;
                entityTable.TableNameAs = tableNameAs;
                entityTable.ElementType = entity.ElementType;
                entityTable.EntityType = entity.EntityType;
            }
            // 查询元数据的内码类型
            Type typePkField = typeof(string);
            // The pk property type is string only for EnumPkFieldType.STRING; every other pk type
            // maps to long.
            if (form.PkFieldType != EnumPkFieldType.STRING)
            {
                // 本期默认元数据pk字段是long类型
                typePkField = typeof(long);
            }
            // The head is found by reference to the first entry, not by type. Only this entry gets
            // the form-id, pk and master pk core columns, and FormIdField is assigned only here.
            if (Object.ReferenceEquals(entity, Businessinfo.Entrys[0]))
            {
                if (!string.IsNullOrEmpty(form.FormIdFieldName))
                {
                    this.FormIdField = this.AddCoreField(entityTable, form.FormIdFieldName, form.FormIdFieldName.ToUpperInvariant(), form.FormIdFieldName.ToUpperInvariant(), typeof(string));
                }
                if (!string.IsNullOrEmpty(form.PkFieldName))
                {
                    this.AddCoreField(entityTable, form.PkFieldName, form.PkFieldName.ToUpperInvariant(), form.PkFieldName.ToUpperInvariant(), typePkField);
                }
                if (!string.IsNullOrEmpty(form.MasterPKFieldName))
                {
                    this.AddCoreField(entityTable, form.MasterPKFieldName, form.MasterPKFieldName.ToUpperInvariant(), form.MasterPKFieldName.ToUpperInvariant(), typePkField);
                }
            }
            else if (entity.EntityType == 1)
            {
                // The key is "{entityKey}_{entryPk}" and the output name is "{alias}_{entryPk}".
                // For example, entity key "FEntity", alias "t1" and pk "FENTRYID" give the key
                // "FEntity_FENTRYID" and the name "t1_FENTRYID".
                this.AddCoreField(entityTable, string.Format("{0}_{1}", entityTable.Key, entryPkFieldName),
                    entryPkFieldName, string.Format("{0}_{1}", entityTable.TableNameAs, entryPkFieldName), typePkField);
                //隐藏子单据体字段
                if (!string.IsNullOrWhiteSpace(entity.SeqFieldKey))
                {
                    // The sequence column is typed as long but stored as SqlInt.
                    var field = this.AddCoreField(entityTable, string.Format("{0}_{1}", entityTable.Key, entity.SeqFieldKey),
                         entity.SeqFieldKey, string.Format("{0}_{1}", entityTable.TableNameAs, entity.SeqFieldKey), typeof(long));
                    field.FieldType = SqlStorageType.SqlInt;
                }
            }
            else
            {
                // The entry pk column is added as core by AddCoreField and then marked non-core
                // for these entities.
                var field = this.AddCoreField(entityTable, string.Format("{0}_{1}", entityTable.Key, entryPkFieldName),
                entryPkFieldName, string.Format("{0}_{1}", entityTable.TableNameAs, entryPkFieldName), typePkField);
                field.CoreField = false;
            }

            // Seq is the position the table will take in EntityTables, so it must be read just
            // before the Add.
            entityTable.Seq = EntityTables.Count;
            entityTable.CvpRelationTable = entity.CvpRelationTable;
            entityTable.CvpRelationTableL = entity.CvpRelationTableL;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityTable.CvpRelationTableL))
            {
                // The language cvp alias is "{alias}_cvpl", set only when CvpRelationTableL has
                // content.
                entityTable.CvpRelationTableLAs = tableNameAs + "_cvpl";
            }

            EntityTables.Add(entityTable);
            _dctEntityTables[entityTable.Key] = entityTable;

            //拆分表
            if (entity.SplitTables != null)
            {
                // Split tables are registered before the field loop, because fields with a Suffix
                // look them up by "{entityKey}_{suffix}". For example, entity "FEntity", table
                // "T_X", alias "t1" and suffix "A" give the key "FEntity_A", the table "T_X_A" and
                // the alias "t1_A".
                foreach (var splitTable in entity.SplitTables)
                {
                    var splitTableNameAs = string.Format("{0}_{1}", tableNameAs, splitTable.Suffix);
                    var splitTableName = string.Format("{0}_{1}", tableName, splitTable.Suffix);

                    var spilitEntityTable = new SplitEntityTable()
                    {
                        Key = string.Format("{0}_{1}", entity.Key, splitTable.Suffix),
                        EntityTable = entityTable,
                        EntryPkFieldName = entryPkFieldName,
                        EntryPkFullFieldName = splitTableNameAs + "." + entryPkFieldName,
                        PkFieldName = pkFieldName,
                        PkFullFieldName = splitTableNameAs + "." + pkFieldName,
                        TableName = splitTableName,
                        TableNameAs = splitTableNameAs,
                        ElementType = entity.ElementType,
                        EntityType = entity.EntityType
                    };

                    spilitEntityTable.Seq = EntityTables.Count;
                    EntityTables.Add(spilitEntityTable);
                    _dctEntityTables[spilitEntityTable.Key] = spilitEntityTable;
                }
            }

            // The cvp relation table is registered as one more split table under the key
            // "{entityKey}_cvpt", but its TableName is CvpRelationTable itself rather than a
            // derived name.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entity.CvpRelationTable))
            {
                var splitTableNameAs = string.Format("{0}_{1}", tableNameAs, "cvpt");
                var splitTableName = entity.CvpRelationTable;

                var spilitEntityTable = new SplitEntityTable()
                {
                    Key = string.Format("{0}_{1}", entity.Key, "cvpt"),
                    EntityTable = entityTable,
                    EntryPkFieldName = entryPkFieldName,
                    EntryPkFullFieldName = splitTableNameAs + "." + entryPkFieldName,
                    PkFieldName = pkFieldName,
                    PkFullFieldName = splitTableNameAs + "." + pkFieldName,
                    TableName = splitTableName,
                    TableNameAs = splitTableNameAs,
                    ElementType = entity.ElementType,
                    EntityType = entity.EntityType,
                    CvpRelationTable = entity.CvpRelationTable,
                };

                spilitEntityTable.Seq = EntityTables.Count;
                EntityTables.Add(spilitEntityTable);
                _dctEntityTables[spilitEntityTable.Key] = spilitEntityTable;
            }

            // 添加字段选择

            Field billnoField = Businessinfo.GetBillNoField();
            foreach (Field field in entity.Fields)
            {
                EntityTable relEntrylTbl = null;
                // A property field whose controlling field has a Suffix reads from the controlling
                // field's entity. It uses that entity's cvpt table when cvp is in use and the
                // controlling field has a provider id and is not multi-language text; otherwise it
                // uses that entity's split table.
                if (field is BasePropertyField && field.ControlField != null && !string.IsNullOrWhiteSpace(field.ControlField.Suffix))
                {
                    if (!CvpUtils.StopUseCvp && !string.IsNullOrEmpty(field.ControlField.CvpProviderId) && !(field.ControlField is MultiLangTextField))
                    {
                        relEntrylTbl = GetEntityTable(string.Format("{0}_{1}", field.ControlField.EntityKey, "cvpt"));

                    }
                    else
                    {
                        relEntrylTbl = GetEntityTable(string.Format("{0}_{1}", field.ControlField.EntityKey, field.ControlField.Suffix));
                    }
                }
                else if (!CvpUtils.StopUseCvp && !string.IsNullOrEmpty(field.CvpProviderId) && !(field is MultiLangTextField))
                {
                    relEntrylTbl = GetEntityTable(string.Format("{0}_{1}", entity.Key, "cvpt"));
                }
                else if (string.IsNullOrWhiteSpace(field.Suffix))
                {
                    relEntrylTbl = entityTable;
                }
                else
                {
                    relEntrylTbl = GetEntityTable(string.Format("{0}_{1}", entity.Key, field.Suffix));
                }
                // The chosen table can be null when no table is registered under the built key; it
                // is passed on unchanged.
                var selectFields = field.GetSelectFields(this, relEntrylTbl);
                // Each column takes its display order from the field's ListTabIndex. Columns of
                // the bill number field are forced to core.
                foreach (SelectField selectField in selectFields)
                {
                    // 设置字段显示次序
                    selectField.ColIndex = field.ListTabIndex;

                    //根据表单元数据中单据编号字段属性CoreField设置查询选择字段的是否为核心字段的属性CoreField；
                    if (billnoField != null && Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(billnoField.Key, field.Key))
                        selectField.CoreField = true;
                }
                // 放入查询集合
                SelectFields.AddRange(selectFields);

                // A field that yields several columns, such as a reference field with id, number
                // and name columns, is mapped by key. Dictionary.Add throws on a repeated key, and
                // that is turned into a KDException naming the form and the field.
                if (selectFields.Count > 1)
                {
                    //确保不是有重复的选择字段，导致异常
                    try
                    {
                        SelectRefFieldsMap.Add(field.Key, selectFields);
                    }
                    catch (Exception ex)
                    {
                        string message = string.Format(ResManager.LoadKDString("元数据{0}中的字段{1}存在重复，请排查其扩展是否存在重复的字段定义，异常信息：{2}", "002024000008610", SubSystemType.BOS), form.Name + "[" + form.Id + "]",
                            field.Name + "[" + field.Key + "]", ex.Message);
                        throw new KDException("", message);
                    }
                }

                if (StringUtils.EqualsIgnoreCase(field.Key, IsolationOrgFieldKey) && selectFields != null && selectFields.Count > 0)
                {
                    IsolationOrgField = selectFields[0];
                }
            }
        }

        /// <summary>
        /// Registers the form's multi-approval entity as a MultiApprovalEntityTable and adds its
        /// columns, in the same way as AddEntity. The pk is fixed to "FID", and no head columns,
        /// split tables or cvp tables are registered. The method returns without change when the
        /// entity, its appearance or its table name is missing.
        /// </summary>
        private void AddMultiApprovalEntity(Form form)
        {
            Entity multiApprovalEntity = form.MultiApprovalEntity;
            EntityAppearance multiApprovalEntityAppearance = form.MultiApprovalEntityAppearance;
            if (multiApprovalEntity == null || multiApprovalEntityAppearance == null)
            {
                return;
            }

            string tableName = multiApprovalEntity.TableName;
            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            string tableNameAs = multiApprovalEntity.TableAlias;
            string pkFieldName = null;
            string entryPkFieldName = null;
            // The pk name is fixed here and does not come from the form's PkFieldName.
            pkFieldName = "FID";

            string pkFullFieldName = tableNameAs + "." + pkFieldName;
            string entryPkFullFieldName = null;
            entryPkFieldName = multiApprovalEntity.EntryPkFieldName == null ? pkFieldName : multiApprovalEntity.EntryPkFieldName.ToUpperInvariant();

            // This overwrites any entry pk name set earlier by AddEntity.
            this.MustSelectedField.EntryPkFieldName = entryPkFieldName;
            entryPkFullFieldName = tableNameAs + "." + entryPkFieldName;

            MultiApprovalEntityTable entityTable = new MultiApprovalEntityTable();

            entityTable.Key = multiApprovalEntity.Key;
            entityTable.EntryPkFieldName = entryPkFieldName;
            entityTable.EntryPkFullFieldName = entryPkFullFieldName;
            entityTable.PkFieldName = pkFieldName;
            entityTable.PkFullFieldName = pkFullFieldName;
            entityTable.TableName = tableName;
            entityTable.TableNameAs = tableNameAs;
            entityTable.ElementType = multiApprovalEntity.ElementType;
            entityTable.EntityType = multiApprovalEntity.EntityType;

            // 查询元数据的内码类型
            Type typePkField = typeof(string);
            if (form.PkFieldType != EnumPkFieldType.STRING)
            {
                // 本期默认元数据pk字段是long类型
                typePkField = typeof(long);
            }
            // The entry pk column is added as core and then marked non-core, as for ordinary
            // entries.
            var field = this.AddCoreField(entityTable, string.Format("{0}_{1}", entityTable.Key, entryPkFieldName),
            entryPkFieldName, string.Format("{0}_{1}", entityTable.TableNameAs, entryPkFieldName), typePkField);
            field.CoreField = false;

            entityTable.Seq = EntityTables.Count;

            EntityTables.Add(entityTable);
            _dctEntityTables[entityTable.Key] = entityTable;

            Field billnoField = Businessinfo.GetBillNoField();

            foreach (Field approvalField in multiApprovalEntity.Fields)
            {
                EntityTable relEntrylTbl = null;
                if (string.IsNullOrWhiteSpace(approvalField.Suffix))
                {
                    relEntrylTbl = entityTable;
                }
                else
                {
                    // A suffixed field is looked up as "{entityKey}_{suffix}"; the result is null
                    // if no table is registered under that key.
                    relEntrylTbl = GetEntityTable(string.Format("{0}_{1}", multiApprovalEntity.Key, approvalField.Suffix));
                }
                var selectFields = approvalField.GetSelectFields(this, relEntrylTbl);
                foreach (SelectField selectField in selectFields)
                {
                    // 设置字段显示次序
                    selectField.ColIndex = approvalField.ListTabIndex;

                    //根据表单元数据中单据编号字段属性CoreField设置查询选择字段的是否为核心字段的属性CoreField；
                    if (billnoField != null && Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(billnoField.Key, approvalField.Key))
                        selectField.CoreField = true;
                }
                // 放入查询集合
                SelectFields.AddRange(selectFields);

                if (selectFields.Count > 1)
                {
                    //确保不是有重复的选择字段，导致异常
                    try
                    {
                        SelectRefFieldsMap.Add(approvalField.Key, selectFields);
                    }
                    catch (Exception ex)
                    {
                        string message = string.Format(ResManager.LoadKDString("元数据{0}中的字段{1}存在重复，请排查其扩展是否存在重复的字段定义，异常信息：{2}", "002024000008610", SubSystemType.BOS), form.Name + "[" + form.Id + "]",
                            approvalField.Name + "[" + approvalField.Key + "]", ex.Message);
                        throw new KDException("", message);
                    }
                }

                if (StringUtils.EqualsIgnoreCase(approvalField.Key, IsolationOrgFieldKey) && selectFields != null && selectFields.Count > 0)
                {
                    IsolationOrgField = selectFields[0];
                }
            }

            // Entity and appearance are attached after the columns are built. GeneralListHeaders
            // hands this table to ListHeaderMultiApproval.
            entityTable.Entity = multiApprovalEntity;
            entityTable.EntityAppearance = multiApprovalEntityAppearance;
        }

        /// <summary>
        /// 添加凭证信息实体
        /// </summary>
        /// <param name="entity">单据体实体</param>
        /// <param name="entityAppearance">单据体实体样式</param>
        private void AddVchInfoEntity(Kingdee.BOS.Core.Metadata.EntityElement.Entity entity, EntityAppearance entityAppearance)
        {
            if (entity == null || entityAppearance == null)
            {
                return;
            }
            this.bIsAddVchInfoEntity = true;
            this.AddEntity(this.Businessinfo.GetForm(), entity);
            EntityTable entityTable = null;
            if (this._dctEntityTables.TryGetValue(entity.Key, out entityTable))
            {
                // If the entity was already registered under another table type, AddEntity
                // returned early, the cast gives null and nothing is attached.
                VchInfoEntityTable et = entityTable as VchInfoEntityTable;
                if (et != null)
                {
                    et.Entity = entity;
                    et.EntityAppearance = entityAppearance;
                }
            }
            this.bIsAddVchInfoEntity = false;
            return;
        }

        /// <summary>
        /// 添加核心字段
        /// </summary>
        /// <param name="entityTable"></param>
        /// <param name="key"></param>
        /// <param name="sourFieldName"></param>
        /// <param name="targetFieldName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private SelectField AddCoreField(EntityTable entityTable, string key, string sourFieldName, string targetFieldName, Type type)
        {
            // FullFieldName reads the source column through the table alias, while FieldName is
            // the output name. The column defaults to varchar storage, Visible None and core.
            SelectField field = new SelectField()
            {
                EntityTable = entityTable,
                FieldName = targetFieldName,
                FullFieldName = entityTable.TableNameAs + "." + sourFieldName,
                FieldType = SqlStorageType.SqlVarchar,
                PropertyType = type,
                Key = key,
                Visible = Enu_SelectFieldVisble.None,
                CoreField = true,
            };

            // The column goes into the list only; the index picks it up on the next
            // BuildDictionary.
            this.SelectFields.Add(field);

            return field;
        }
        /// <summary>
        /// 重建字典集
        /// </summary>
        public void BuildDictionary()
        {
            // The index is rebuilt from scratch, so entries removed from the lists disappear. For
            // a repeated key the later list entry wins; for example, two columns keyed "FID" leave
            // the second one indexed.
            _dctEntityTables = new ConcurrentDictionary<string, EntityTable>(StringComparer.OrdinalIgnoreCase);
            foreach (var et in EntityTables)
            {
                _dctEntityTables[et.Key] = et;
            }

            _dctSelectFields = new Dictionary<string, SelectField>(StringComparer.OrdinalIgnoreCase);
            foreach (var sf in SelectFields)
            {
                _dctSelectFields[sf.Key] = sf;
            }
        }

        /// <summary>
        /// 查询列表表头
        /// </summary>
        /// <param name="keys">表头关键字集合</param>
        /// <returns></returns>
        public List<ListHeader> GeneralListHeaders(string[] keys)
        {
            var listHeaders = new List<ListHeader>();
            ListHeader listHeader;
            // Headers follow SelectFields order, not the order of keys. Matching ignores case and
            // skips null keys, and repeated keys do not repeat headers. An empty array gives an
            // empty list, and a null array makes LINQ throw ArgumentNullException.
            var selectFields = SelectFields.Where(p => (keys.FirstOrDefault(key => key != null && StringUtils.EqualsIgnoreCase(key, p.Key)) != null));
            foreach (var field in selectFields)
            {
                // Columns without an output name produce no header.
                if (!String.IsNullOrEmpty(field.FieldName))
                {
                    // Voucher-info and multi-approval columns get header subtypes that carry their
                    // table.
                    if (field.EntityTable is VchInfoEntityTable)
                    {
                        listHeader = new ListHeaderVchInfo();
                        ((ListHeaderVchInfo)listHeader).SetEntityTable(field.EntityTable);
                    }
                    else if (field.EntityTable is MultiApprovalEntityTable)
                    {
                        listHeader = new ListHeaderMultiApproval();
                        ((ListHeaderMultiApproval)listHeader).SetEntityTable(field.EntityTable);
                    }
                    else
                    {
                        listHeader = new ListHeader();
                    }
                    listHeader.Caption = field.Caption;
                    listHeader.Key = field.Key.ToUpperInvariant();
                    listHeader.FieldName = field.FieldName;
                    listHeader.Width = field.ColWidth;
                    // The header is visible only when bit value 4 of Visible is set. For example,
                    // 5 gives visible and 3 gives hidden.
                    listHeader.Visible = (((int)field.Visible & 4) == 4);
                    listHeader.Index = field.ColIndex;
                    listHeader.ColType = field.FieldType;
                    listHeaders.Add(listHeader);
                }
            }
            return listHeaders;
        }

        /// <summary>
        /// 根据Key获取实体
        /// </summary>
        /// <param name="key">实体Key</param>
        /// <returns></returns>
        public EntityTable GetEntityTable(string key)
        {
            EntityTable entityTable = null;
            // Split and cvpt tables are found by their derived keys. A missing key gives null, and
            // a null key makes ConcurrentDictionary throw ArgumentNullException.
            _dctEntityTables.TryGetValue(key, out entityTable);
            return entityTable;
        }

        /// <summary>
        /// 根据Key获取选择字段
        /// </summary>
        /// <param name="key">字段Key</param>
        /// <returns></returns>
        public SelectField GetSelectField(string key)
        {
            SelectField selectField = null;
            // Only indexed columns are found, so columns added straight to SelectFields stay
            // hidden until BuildDictionary runs.
            _dctSelectFields.TryGetValue(key, out selectField);
            return selectField;
        }

        /// <summary>
        ///获取必选字段集合
        /// </summary>
        /// <value>The must selected field.</value>
        public MustSelectedField MustSelectedField
        {
            get { return _mustSelectedField; }
        }

        /// <summary>
        /// 添加新的字段 
        /// <para>该功能由自定义注册的QueryPlugIn使用：可以在InitializeQueryInfo调用，也可以createdatareader调用</para>
        /// </summary>
        /// <param name="newField">新的SelectField</param>
        public void AddSelectedField(SelectField newField)
        {
            // The list and the index are both updated, so GetSelectField sees the column at once.
            // A repeated key replaces the index entry, but the list keeps both columns.
            // SelectRefFieldsMap is not updated.
            this.SelectFields.Add(newField);
            _dctSelectFields[newField.Key] = newField;
        }
    }
}
