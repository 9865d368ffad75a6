/*
 * Builds the SQL that copies a list query's rows into a temporary table, plus the aggregate query
 * that reads from such a table. BuildSqlForTree and BuildSqlForBaseDataTree turn the selected
 * group nodes into a group condition and pass it to BuildSqlNotAddTempTable. That method rebuilds
 * FROM and SELECT, then assembles WHERE from the inherited filter strings, the
 * organization-isolation and form-id conditions and the group condition. It returns a SELECT ...
 * INTO statement followed by two index statements. While building SELECT, AddSelectField registers
 * one property per output column on a fresh DynamicObjectType. The two invalid*SqlParams lists
 * keep the name of the table-valued parameter added by the previous build, so the next build can
 * remove it from SqlParams.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.Objects.SqlBuilder
{
    /// <summary>
    /// 按临时表查询生成SQL
    /// </summary>
    public class ListSqlBuilderForTempTable : Kingdee.BOS.Core.SqlBuilder.ListSqlBuilder
    {
        /// <summary>
        /// Set from the builder parameter. When true, image and file columns use
        /// GetSelectFieldNameEx with the link option, and image columns are registered as plain
        /// string properties.
        /// </summary>
        private bool _isFileFieldListDispLink;

        public ListSqlBuilderForTempTable(Context context, QueryInfo queryInfo, SqlBuilderParameter sqlbuilderparameter, string tableName)
            : base(context, queryInfo, sqlbuilderparameter, tableName)
        {
            this._isFileFieldListDispLink = sqlbuilderparameter.IsFileFieldListDispLink;
            // The parameter's limit is applied only while BuildBDSqlFromLimit is still zero after
            // the base constructor, so a nonzero value set earlier is kept.
            if (BuildBDSqlFromLimit == 0)
            {
                this.BuildBDSqlFromLimit = sqlbuilderparameter.BDSqlListFromLimit;
            }
        }

        #region 成员变量

        /// <summary>
        /// 忽略的授权组织参数列表
        /// </summary>
        private List<string> invalidOrgSqlParams = new List<string>();

        /// <summary>
        /// 忽略的已分配授权组织参数列表
        /// </summary>
        private List<string> invalidIssOrgSqlParams = new List<string>();

        #endregion

        #region 分类字段

        /// <summary>
        /// Emits one aggregate column per summary field, each aliased by the field key. For
        /// example, Qty with SUM and Price with AVERAGE give " SELECT SUM(Qty) AS
        /// Qty,ROUND(AVG(Price),10) AS Price FROM tbl". A field whose summary type matches none of
        /// the cases adds nothing.
        /// </summary>
        public override string BuildSqlForSummary(string tableName, List<Field> summaryFields)
        {
            // With no summary fields the caller gets an empty string instead of a statement.
            if (summaryFields.Count == 0)
            {
                return string.Empty;
            }
            //生成Sql:Select Sum(Field1) Field1,... From ... Where ...
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" SELECT ");
            int summaryType;
            foreach (Field summaryField in summaryFields)
            {
                summaryType = GetSummaryType(summaryField);
                switch (summaryType)
                {
                    case SummaryType.COUNT_VALUE:
                        sbSql.AppendFormat("Count(*) AS {0}", summaryField.Key);
                        sbSql.Append(",");
                        break;
                    case SummaryType.SUM_VALUE:
                        sbSql.AppendFormat("SUM({0}) AS {0}", summaryField.Key);
                        sbSql.Append(",");
                        break;
                    case SummaryType.MAX_VALUE:
                        sbSql.AppendFormat("MAX({0}) AS {0}", summaryField.Key);
                        sbSql.Append(",");
                        break;
                    case SummaryType.MIN_VALUE:
                        sbSql.AppendFormat("MIN({0}) AS {0}", summaryField.Key);
                        sbSql.Append(",");
                        break;
                    case SummaryType.AVERAGE_VALUE:
                        sbSql.AppendFormat("ROUND(AVG({0}),10) AS {0}", summaryField.Key);
                        sbSql.Append(",");
                        break;
                }
            }
            // Drops the comma left after the last aggregate column.
            sbSql.Remove(sbSql.Length - 1, 1);
            sbSql.Append(" FROM ");
            sbSql.Append(tableName);

            // The WHERE is added only when both the original entry summary filter text and
            // SummaryFieldList are non-empty. Otherwise the whole table is aggregated.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OriginalEntrySummaryFilter) && SummaryFieldList != null && SummaryFieldList.Count > 0)
            {
                sbSql.Append(" WHERE ");
                sbSql.Append(OriginalEntrySummaryFilter);
            }
            // The finished text goes through OptimizeSelectSQL together with the query's parallel
            // flag.
            return Kingdee.BOS.Util.DbQueryUtils.OptimizeSelectSQL(this.Context, sbSql.ToString(), QueryInfo.IsParallelQeury);
        }

        #endregion

        /// <summary>
        /// Marks select fields as used only when their key appears in SelectFieldKeys. Flex lookups
        /// are never marked. A lookup is marked only when its real field is a BasePropertyField
        /// with SummaryType above zero. Every other matching field is marked.
        /// </summary>
        protected override void AddSelectFieldsToUsedFields()
        {
            // Keys are matched without regard to case, so "FName" in SelectFieldKeys matches a
            // select field keyed "FNAME".
            var selectFieldKeys = SelectFieldKeys.Distinct().ToDictionary(p => p, p => p, StringComparer.InvariantCultureIgnoreCase);
            foreach (SelectField field in QueryInfo.SelectFields)
            {
                if (!selectFieldKeys.ContainsKey(field.Key))
                {
                    continue;
                }
                if (field is SelectFlexLookUpField)
                {
                    continue;
                }
                if (field is SelectLookUpField)
                {
                    // The lookup is resolved to its business field through RealKey, because the
                    // summary setting lives on that field and not on the select field.
                    Field realField = QueryInfo.Businessinfo.GetField(field.RealKey);
                    var basePropertyField = realField as BasePropertyField;
                    if (basePropertyField == null)
                    {
                        continue;
                    }
                    if (basePropertyField.SummaryType > 0)
                    {
                        UsedFieldKeys.Add(field.Key);
                    }
                    continue;
                }
                UsedFieldKeys.Add(field.Key);
            }
        }

        /// <summary>
        /// Rebuilds the column list and the row type from scratch on each call. The type always
        /// starts with fidentityid (long), which stands for the ROW_NUMBER column that
        /// BuildSqlNotAddTempTable appends. sbSelect collects aliased expressions and sbFields
        /// collects bare column names. selected removes repeated column names, and listRegisted
        /// removes repeated reference registrations.
        /// </summary>
        protected override void BuildSQLSelect()
        {
            StringBuilder sbSelect = new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            DynamicObjectType = new DynamicObjectType("tempObject");
            DynamicObjectType.RegisterSimpleProperty("fidentityid", typeof(long));
            // FieldKeyMap is only reset here, to an empty case-insensitive map.
            FieldKeyMap = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            HashSet<string> selected = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            List<string> listRegisted = new List<string>();
            foreach (string p in SelectFieldKeys.Distinct())
            {
                //选择字段
                SelectField selectField = QueryInfo.GetSelectField(p);
                Field fieldExt = QueryInfo.Businessinfo.GetField(p);
                // A key without a select field is skipped even when a business field with that key
                // exists.
                if (selectField == null)
                {
                    continue;
                }
                AddSelectField(sbSelect, sbFields, selected, listRegisted, selectField, fieldExt);
                // A combined field is added first, followed by each of its component keys. A key
                // that has entries in SelectRefFieldsMap adds those mapped select fields instead
                // of itself. Components are passed without a business field, so RegisterProperty
                // adds no encryption attributes for them.
                if (selectField is SelectCombinedField)
                {
                    foreach (string key in ((SelectCombinedField)selectField).FieldKeyList)
                    {
                        List<SelectField> innerSelectFields;
                        if (QueryInfo.SelectRefFieldsMap.ContainsKey(key))
                        {
                            innerSelectFields = QueryInfo.SelectRefFieldsMap[key];
                            foreach (SelectField innerSelectField in innerSelectFields)
                            {
                                AddSelectField(sbSelect, sbFields, selected, listRegisted, innerSelectField, null);
                            }
                        }
                        else
                        {
                            selectField = QueryInfo.GetSelectField(key);
                            AddSelectField(sbSelect, sbFields, selected, listRegisted, selectField, null);
                        }
                    }
                }
            }
            // Strips the trailing comma from both lists. When no column was added, SQLSelect and
            // SQLFields stay empty.
            if (sbSelect.Length > 0)
            {
                sbSelect.Remove(sbSelect.Length - 1, 1);
                sbFields.Remove(sbFields.Length - 1, 1);
            }
            SQLSelect = sbSelect.ToString();
            SQLFields = sbFields.ToString();
        }

        /// <summary>
        /// Appends one column, or a lookup's extra id column, to both builders and registers the
        /// matching property on DynamicObjectType. The field kind decides the expression and the
        /// property kind.
        /// </summary>
        private void AddSelectField(StringBuilder sbSelect, StringBuilder sbFields, HashSet<string> selected, List<string> listRegisted, SelectField selectField, Field fieldExt)
        {
            // Every field passed in is recorded through AddFieldToSelected before the duplicate
            // check, including fields that are then skipped.
            this.AddFieldToSelected(selectField);
            // A column already selected, directly or through a combined field, is not added again.
            if (!(selectField is SelectLookUpField) && !selected.Add(selectField.FieldName))
            {
                return;
            }
            // SELECT A.FDATA CalcFDAta,
            if (selectField is SelectLookUpField)
            {
                SelectLookUpField selectLookUpField = (SelectLookUpField)selectField;

                BaseDataField field = null;
                BasePropertyField basePropertyField = null;
                if(fieldExt != null)
                {
                    basePropertyField = fieldExt as BasePropertyField;
                }
                // A complex lookup takes its base data field from ControlField. A plain lookup
                // casts LookUpField, so that field must be a BaseDataField.
                if (selectField is SelectComplexLookUpField)
                {
                    SelectComplexLookUpField selectComplexLookUpField = (SelectComplexLookUpField)selectField;
                    field = selectComplexLookUpField.ControlField;
                }
                else
                {
                    field = (BaseDataField)selectLookUpField.LookUpField;
                }

                // The id column is added once per base data field key. For example, key
                // FMaterialId yields "<FullFieldName> As FMaterialId_Id" plus a reference property
                // FMaterialId_Ref bound to that column.
                if (!listRegisted.Contains(field.Key))
                {
                    // 添加附加列
                    string selectFullName = selectLookUpField.FullFieldName;
                    string selectName = field.Key + "_Id";
                    sbSelect.Append(selectFullName + " As " + selectName).Append(",");
                    sbFields.Append(selectName).Append(",");
                    // The full column name goes into selected, so a later non-lookup field whose
                    // FieldName equals it is not selected again.
                    selected.Add(selectFullName);
                    string refPropertyName = field.Key + "_Ref";
                    this.RegisterRefProperty(field, selectName, refPropertyName);
                    listRegisted.Add(field.Key);
                }
                // Lookups whose property field is summarized also select their own display column
                // and register it. Only sbSelect gets this column; sbFields is not extended.
                if (basePropertyField != null && basePropertyField.SummaryType > 0)
                {
                    // 添加附加列
                    // B.FCODE TGROUP01_Str
                    sbSelect.Append(selectField.GetSelectFieldName()).Append(",");

                    // register calc property
                    this.RegisterProperty(selectField, fieldExt as Field);
                }
            }
            else if (selectField is SelectFlexLookUpField)
            {
                SelectFlexLookUpField selectFlexLookUpField = (SelectFlexLookUpField)selectField;
                BaseDataField field = (BaseDataField)selectFlexLookUpField.LookUpField2;
                // Flex lookups combine the lookup key and RealKey. For example, FAuxPropId with
                // RealKey F1 gives "FAuxPropId_F1_Id", which EntityTable.GetRefFieldAs turns into
                // the column alias. Duplicates are then detected by that alias rather than by
                // field key.
                string fieldName = string.Format("{0}_{1}_Id", field.Key, selectFlexLookUpField.RealKey);
                string selectName = selectFlexLookUpField.EntityTable.GetRefFieldAs(fieldName, field.Key);
                if (listRegisted == null || (listRegisted != null && !listRegisted.Contains(selectName)))
                {
                    if (listRegisted == null)
                    {
                        listRegisted.Add(field.Key);
                    }
                    // 添加附加列
                    string selectFullName = string.Format("{0}.{1}", selectFlexLookUpField.SrcTable.TableNameAs, field.Key);
                    sbSelect.Append(selectFullName + " As " + selectName).Append(",");
                    sbFields.Append(selectName).Append(",");
                    selected.Add(selectFullName);
                    // The reference property is named RealKey_Key_Ref, so two flex fields on the
                    // same lookup get different properties.
                    string refPropertyName = string.Format("{0}_{1}_Ref", selectFlexLookUpField.RealKey, field.Key);
                    this.RegisterRefProperty(field, selectName, refPropertyName);
                    listRegisted.Add(selectName);
                }
            }
            else if (selectField is SelectImageField)
            {
                SelectImageField selectImageField = (SelectImageField)(selectField);
                // The link flag decides whether the column is selected as a link expression. The
                // property kind is then chosen by RegisterImageFieldProperty.
                sbSelect.Append(selectImageField.GetSelectFieldNameEx(this._isFileFieldListDispLink)).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");
                this.RegisterImageFieldProperty(selectField, fieldExt);
            }
            else if (selectField is SelectFileUpdateField)
            {
                SelectFileUpdateField selectFileField = (SelectFileUpdateField)(selectField);
                // Uses the same link-dependent expression as image columns, but always registers
                // an ordinary property.
                sbSelect.Append(selectFileField.GetSelectFieldNameEx(this._isFileFieldListDispLink)).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");
                this.RegisterProperty(selectField, fieldExt);
            }
            else if (selectField is SelectAttachmentField)
            {
                // Attachment columns are selected by their plain name and bound to the referenced
                // attachment form through RegisterAttaRefProperty.
                sbSelect.Append(selectField.GetSelectFieldName()).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");
                this.RegisterAttaRefProperty(selectField, fieldExt as AttachmentField);
            }
            else
            {
                // Every other kind is selected by name and registered as a simple property.
                // Encryption attributes apply only when a business field was supplied.
                sbSelect.Append(selectField.GetSelectFieldName()).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");
                this.RegisterProperty(selectField, fieldExt as Field);
            }
        }

        /// <summary>
        /// 附件引用属性绑定
        /// </summary>
        /// <param name="selectField"></param>
        /// <param name="field"></param>
        private void RegisterAttaRefProperty(SelectField selectField, AttachmentField field)
        {
            // Without an attachment field no property is registered, although AddSelectField has
            // already put the column in the SELECT.
            if (field == null)
            {
                return;
            }
            // 生成附件
            string refPropertyName = field.PropertyName + "_File";
            // The reference and its complex property share the name PropertyName_File, which ties
            // the id column to the loaded attachment object.
            ReferenceAttribute refAttr = new ReferenceAttribute(refPropertyName) { ReferenceObjectProperty = refPropertyName };
            List<Attribute> attributeList = new List<Attribute>();
            attributeList.Add(refAttr);
            // The key type is read from the referenced form's Id property. Only a string key gets
            // an empty-string default; any other key type defaults to null.
            Type refKeyType = field.RefFormDynamicObjectType.Properties["Id"].PropertyType;
            object defaultValue = null;
            if (refKeyType == typeof(string))
            {
                defaultValue = string.Empty;
            }
            // The simple property takes the select field's PropertyType, not the referenced key
            // type read above.
            this.DynamicObjectType.RegisterSimpleProperty(selectField.FieldName, selectField.PropertyType, defaultValue, false, attributeList.ToArray());
            // The complex property is excluded from database reads (DbIgnore) and aliased to the
            // id column, so it is filled through the reference and not read as a column.
            this.DynamicObjectType.RegisterComplexProperty(refPropertyName, field.RefFormDynamicObjectType, false,
                new DbIgnoreAttribute(), new SimplePropertyAttribute { Alias = selectField.FieldName });
        }

        /// <summary>
        /// The link flag decides the property kind: with links on, the value is a string; otherwise
        /// it goes through RegisterProperty like other columns.
        /// </summary>
        private void RegisterImageFieldProperty(SelectField selectField, Field fieldExt)
        {
            // 图片类字段如果使用显示链接将作为文本文本字段处理，否则将作为附件字段处理
            // 这样做的主要原因是由于快捷查询中将图片类字段作为查询条件时不支持查询，如果作为文本文本字段处理可以不支持。
            if (this._isFileFieldListDispLink)
            {
                DynamicProperty dp;
                // The string property is registered only if that name is not on the type yet.
                if (!this.DynamicObjectType.Properties.TryGetValue(selectField.FieldName, out dp))
                {
                    this.DynamicObjectType.RegisterSimpleProperty(selectField.FieldName, typeof(string));
                }
            }
            else
            {
                this.RegisterProperty(selectField, fieldExt);
            }
        }

        #region Help Methods

        /// <summary>
        ///  注册基础资料
        /// </summary>
        /// <param name="field"></param>
        /// <param name="fieldName"></param>
        /// <param name="refPropertyName"></param>
        private void RegisterRefProperty(BaseDataField field, string fieldName, string refPropertyName)
        {
            // Registers the id column as a simple property of the referenced form's Id type. Its
            // ReferenceAttribute points to a complex property holding the referenced object. That
            // complex property is excluded from database reads and aliased to the id column, so it
            // is resolved from the id.
            ReferenceAttribute refAttr = new ReferenceAttribute(refPropertyName){ReferenceObjectProperty = refPropertyName};
            List<Attribute> attributeList = new List<Attribute>();
            attributeList.Add(refAttr);
            Type refKeyType = field.RefFormDynamicObjectType.Properties["Id"].PropertyType;
            DynamicObjectType.RegisterSimpleProperty(fieldName, refKeyType, null, false, attributeList.ToArray());
            this.DynamicObjectType.RegisterComplexProperty(refPropertyName, field.RefFormDynamicObjectType, false,
                new DbIgnoreAttribute(), new SimplePropertyAttribute { Alias = fieldName });
        }

        /// <summary>
        /// Registers one simple property per column name. An encryption or CVP attribute is added
        /// only when the business field is encrypted or has a CvpProviderId. Value types also get
        /// ValueTypeConverter. If the name is already registered, the first registration is kept
        /// and these attributes are dropped.
        /// </summary>
        private void RegisterProperty(SelectField selectField, Field field)
        {
            List<Attribute> attributeList = new List<Attribute>();
            if (field != null)
            {
                if (field.GetFieldEncrty() || !string.IsNullOrEmpty(field.CvpProviderId))
                {
                    SimplePropertyAttribute simplePropertyAttribute = new SimplePropertyAttribute();
                    simplePropertyAttribute.TableGroup = field.Suffix;
                    simplePropertyAttribute.Encrypt = field.GetFieldEncrty();
                    simplePropertyAttribute.FieldEncryptionType = field.GetFieldEncryptionType();
                    simplePropertyAttribute.SecretKey = field.SecretKey;//密钥
                    simplePropertyAttribute.CvpProviderId = field.CvpProviderId;
                    attributeList.Add(simplePropertyAttribute);
                }
            }

            // Applies to value types such as decimal, int or DateTime; string columns get no
            // converter.
            if (typeof(ValueType).IsAssignableFrom(selectField.PropertyType))
            {
                attributeList.Add(new PropertyConverterAttribute(typeof(Kingdee.BOS.Core.Metadata.FieldConverter.ValueTypeConverter)));
            }
            DynamicProperty pro = null;
            // Because existing names are not overwritten, the first field to claim a column name
            // fixes its type and attributes.
            if (!DynamicObjectType.Properties.TryGetValue(selectField.FieldName, out pro))
            {
                this.DynamicObjectType.RegisterSimpleProperty(selectField.FieldName, selectField.PropertyType, null, false, attributeList.ToArray());
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// a'b becomes a''b. A null value is returned unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        #endregion

        #region 按组织基础资料分组

        /// <summary>
        /// 按传入的分组ID集合，以及树形过滤条件，生成涉及到SQL参数的SQL
        /// </summary>
        /// <param name="SelectedGroupIds">select field Key -> 分组ID 集合</param>
        /// <param name="tvFilter"></param>
        /// <returns></returns>
        public override List<string> BuildSqlForTree(Dictionary<string, object> SelectedGroupIds, FilterParameter tvFilter, ref string tableName)
        {
            // The group condition is built into strGroupSql and handed to BuildSqlNotAddTempTable,
            // which appends it after the other WHERE conditions.
            List<string> resultList = new List<string>();
            StringBuilder strGroupSql = new StringBuilder();
            string selectField = "";
            object selectedGrpIds = 0;
            List<string> idList = new List<string>();
            #region 获取分组ID
            // Only the last pair survives the loop, since each pair overwrites selectField and
            // selectedGrpIds. A null dictionary leaves selectedGrpIds at 0.
            if (SelectedGroupIds != null)
                foreach (KeyValuePair<string, Object> pair in SelectedGroupIds)
                {
                    selectField = pair.Key;
                    selectedGrpIds = pair.Value;
                }
            // The value is read as a comma list. For example, "0,12,15" becomes ["12","15"].
            // Remove drops only the first "0", and a null dictionary ends with an empty list.
            idList = selectedGrpIds.ToString().Split(',').ToList();
            idList.Remove("0");
            #endregion
            #region 添加组别表到SelectTables
            // The grouped field's entity table is added to SelectTables when missing, so the join
            // setup below includes it.
            SelectField sf = this.QueryInfo.GetSelectField(selectField);
            if (sf != null)
            {
                if (this.SelectTables.All(
                    e => e.Key != sf.EntityTable.Key))
                {
                    this.SelectTables.Add(sf.EntityTable);
                }
            }
            #endregion
            #region 生成分组，分级分组SQL
            // The tree filter text is first resolved through GetRealExpress, and the result
            // decides which branch applies.
            string expRes = GetRealExpress(tvFilter.FilterString);
                // When the selected ids may be used, the resolved expression still wins if it is
                // non-empty. Only an empty expression falls back to the id list.
                if (CanUseSelectedGroupIds(tvFilter))
                {
                    if (string.IsNullOrEmpty(expRes))
                    {
                        if (idList.Count > 0)
                        {
                            // A single id gives an equality on the field's full name, for example
                            // "T.FGROUPID = '12'".
                            if (idList.Count == 1)
                                strGroupSql.AppendLine(sf.FullFieldName + " = '" + EscapeSqlLiteral(idList[0]) + "'");
                            else
                            {
                                // Several ids are ORed. For ids 12 and 15 the result is "
                                // (T.FGROUPID = '12' or T.FGROUPID = '15' )". The Substring cuts
                                // the final "or " before the closing parenthesis.
                                string newIDsql = " (";
                                foreach (var id in idList)
                                {
                                    newIDsql += sf.FullFieldName + " = '" + EscapeSqlLiteral(id) + "' or ";
                                }
                                newIDsql = newIDsql.Substring(0, newIDsql.Length - 3) + " )";
                                strGroupSql.Append(newIDsql);
                            }
                        }
                    }
                    else
                    {
                        strGroupSql.Append(expRes);
                    }
                }
                else if (CanUseParamFilterString(tvFilter))
                {
                    strGroupSql.AppendLine(expRes);
                }
                else if (idList.Count > 0)
                {
                    if (idList.Count == 1)
                        strGroupSql.AppendLine(sf.FullFieldName + " = '" + EscapeSqlLiteral(idList[0]) + "'");
                    else
                    {
                        string newIDsql = " (";
                        foreach (var id in idList)
                        {
                            newIDsql += sf.FullFieldName + " = '" + EscapeSqlLiteral(id) + "' or ";
                        }
                        newIDsql = newIDsql.Substring(0, newIDsql.Length - 3) + " )";
                        strGroupSql.Append(newIDsql);
                    }
                }
            #endregion
            // Join tables and SQL parameters are set up after the group table has been added to
            // SelectTables and before the statements are built.
            InitJoinTables();
            InitSqlParams();
            // 生成SQL
            string stringgrpsql = strGroupSql.ToString();
            resultList = this.BuildSqlNotAddTempTable(stringgrpsql);
            // The caller receives the temporary table name through the ref parameter.
            tableName = _tableName;
            return resultList;
        }

        /// <summary>
        /// 按传入的分组节点集合，以及树形过滤条件，生成涉及到SQL参数的SQL
        /// </summary>
        /// <param name="groupNodeInfo">分组节点集合</param>
        /// <param name="tvFilter"></param>
        /// <returns></returns>
        public override List<string> BuildSqlForBaseDataTree(List<GroupNodeInfo> groupNodeInfo, FilterParameter tvFilter, string groupTableName, string groupFieldAliasName, string groupTblPKFieldName, ref string tableName, bool displayChildData = false)
        {
            // The ids of all passed nodes are joined with commas; for example, nodes 3 and 7 give
            // "3,7".
            List<string> resultList = new List<string>();
            string groupFilterString = string.Join(",", groupNodeInfo.Select(p => p.Id));

            //id的分组条件
            string groupFilterSql = string.Empty;
            // When the tree filter carries selected ids and has no filter text, each entry becomes
            // "VALUE = key". The value is upper-cased, and the key is quoted unless both key and
            // value are integers; for example, key 5 with value fgroup gives "FGROUP = '5'". The
            // entries are joined with OR. When the filter text is set, that text is used instead.
            if (tvFilter != null && tvFilter.SelectedGroupIds != null && tvFilter.SelectedGroupIds.Count > 0)
            {
                if (string.IsNullOrEmpty(tvFilter.FilterString) && !ListUtils.IsEmpty(tvFilter.SelectedGroupIds))
                {
                    List<string> listID = new List<string>();
                    foreach (var item in tvFilter.SelectedGroupIds)
                    {
                        string groupId = item.Key.ToString();
                        if (StringUtils.IsInt(item.Value.ToString()) && StringUtils.IsInt(groupId))
                        {
                            listID.Add(string.Concat(item.Value.ToString().ToUpperInvariant(), " = ", groupId));
                           
                        }
                        else
                        {
                            listID.Add(string.Concat(item.Value.ToString().ToUpperInvariant(), " = '", EscapeSqlLiteral(groupId), "'"));
                        }
                    }
                    groupFilterSql = string.Join(" OR ", listID);
                }
                else
                {
                    groupFilterSql = tvFilter.FilterString;
                }
            }
            else
            {
                // Without selected ids in the tree filter, the group nodes themselves drive the
                // condition. A "0" id is dropped the same way as in BuildSqlForTree.
                List<string> groupIdList = new List<string>();
                if (!string.IsNullOrEmpty(groupFilterString))
                {
                    groupIdList = groupFilterString.Split(',').ToList();
                    groupIdList.Remove("0");
                }
                //Find the selectField which need Group
                SelectField sf = this.QueryInfo.SelectFields.FirstOrDefault(f => StringUtils.EqualsIgnoreCase(f.FullFieldName, groupFieldAliasName));
                if (sf != null)
                {
                    if (this.SelectTables.All(
                        e => e.Key != sf.EntityTable.Key))
                    {
                        this.SelectTables.Add(sf.EntityTable);
                    }
                }
                if (groupIdList.Count > 0)
                {
                    // Without child data, only records in the listed groups match. Whether the
                    // first id is an integer decides the quoting of the whole list.
                    if (!displayChildData)
                    {
                        // group filter, join groupTable.
                        if (groupIdList.Count == 1)
                        {
                            bool isInt = StringUtils.IsInt(groupIdList[0]);
                            // With pk FID, a single id 7 gives "TGRP01.FID=7". Ids 3 and 7 give
                            // "TGRP01.FID IN(3,7)", or "IN('a','b')" for non-integer ids.
                            groupFilterSql = isInt ? string.Format("TGRP01.{0}={1}", groupTblPKFieldName, groupIdList[0]) : string.Format("TGRP01.{0}='{1}'", groupTblPKFieldName, EscapeSqlLiteral(groupIdList[0]));
                        }
                        else
                        {
                            bool isInt = StringUtils.IsInt(groupIdList[0]);
                            groupFilterSql = isInt ? string.Format("TGRP01.{0} IN({1})", groupTblPKFieldName, string.Join(",", groupIdList)) :
                                                     string.Format("TGRP01.{0} IN('{1}')", groupTblPKFieldName, string.Join("','", groupIdList.Select(p => EscapeSqlLiteral(p))));
                        }
                        // The id test is wrapped in an EXISTS against the group table, joined on
                        // the record's group column. For example: EXISTS(SELECT 1 FROM grp TGRP01
                        // WHERE T.FGROUP = TGRP01.FID AND TGRP01.FID IN(3,7)).
                        groupFilterSql = string.Format("EXISTS(SELECT 1 FROM {0} TGRP01 WHERE {1} = TGRP01.{2} AND {3})", groupTableName, groupFieldAliasName, groupTblPKFieldName, groupFilterSql);
                    }
                    else
                    {
                        //select child data
                        string groupFilterSqlForChild = "EXISTS(SELECT 1 FROM {0} TGRP01 WHERE (TGRP01.{3} IN({1}) OR ({2})) AND TGRP01.{3}={4} )";
                        List<string> groupClauseForChild = new List<string>();
                        List<string> groupFilterStringForChild = new List<string>();
                        string fullParentId = "";
                        // Each node's path is its trimmed FullParentId plus "." plus its Id; for
                        // example, FullParentId ".1" and Id 3 give ".1.3". The clause then matches
                        // group rows whose FFULLPARENTID equals ".1.3" or starts with ".1.3.",
                        // which are the descendants of node 3.
                        foreach (GroupNodeInfo node in groupNodeInfo)
                        {
                            fullParentId = string.IsNullOrWhiteSpace(node.FullParentId) ? "" : node.FullParentId.Trim();
                            fullParentId = fullParentId + "." + node.Id.ToString();

                            groupClauseForChild.Add(string.Format("TGRP01.FFULLPARENTID LIKE  '{0}.%' OR TGRP01.FFULLPARENTID='{0}'", fullParentId));
                            groupFilterStringForChild.Add(node.Id.ToString());
                        }
                        // A record qualifies when its group column equals the pk of a group row
                        // that is a selected node or a descendant of one. Node ids are inserted
                        // into IN(...) without quotes.
                        groupFilterSql = string.Format(groupFilterSqlForChild, groupTableName, string.Join(",", groupFilterStringForChild), string.Join(" OR ", groupClauseForChild), groupTblPKFieldName, groupFieldAliasName);
                    }
                }
            }
            // The group condition is passed on, and an empty one adds nothing to the WHERE.
            resultList = this.BuildSqlNotAddTempTable(groupFilterSql);
            tableName = _tableName;
            return resultList;
        }
        #endregion

        /// <summary>
        /// GenerateTable
        /// </summary>
        /// <param name="strGroupSql"></param>
        /// <returns></returns>
        private List<string> BuildSqlNotAddTempTable(string strGroupSql)
        {
            // FROM is built before SELECT, and both are rebuilt on every call, so
            // DynamicObjectType and SQLSelect always match this statement.
            BuildSQLFROM();
            BuildSQLSelect();
            string orderSql;
            // The explicit ORDER BY is used when set; otherwise rows are ordered by the primary
            // key. This order numbers the fidentityid column.
            if (!String.IsNullOrEmpty(OrderByClauseString))
            {
                orderSql = OrderByClauseString;
            }
            else
            {
                orderSql = pkFullname;
            }
            StringBuilder buildSql = new StringBuilder();
            StringBuilder sqlWhere = new StringBuilder();

            sqlWhere.Append(" FROM ").AppendLine(SQLFrom);
            // clause starts as WHERE and becomes AND after the first appended condition. Every
            // later condition is prefixed with the current value.
            string clause = " WHERE ";
            if (!string.IsNullOrEmpty(this.WhereConditionString))
            {
                sqlWhere.Append(clause);
                sqlWhere.AppendLine(WhereConditionString);
                clause = " AND ";
            }
            bool isProCheck = false;
            // isProCheck marks forms whose data can be issued to other organizations.
            if (QueryInfo.Businessinfo.GetForm().IsCanIssue == 1)
                isProCheck = true;
            // AOS列表不设置对授权组织过滤，可能导致未经授权的数据也可以被查看到，比如知识类业务对象，数据不属于任何业务组织
            if (!isProCheck || (isProCheck && (!Context.IsMultiOrg || (isProCheck && QueryInfo.IsolationOrgField == null))))
            {
                // The filter clause, dynamic permission, data rule and the disabled or frozen base
                // data conditions are added here. This happens only when the form cannot be
                // issued, the context is not multi-org, or there is no isolation org field. In the
                // remaining case FilterClauseString is merged into the isolation filter below, and
                // the other three are not added.
                if (!string.IsNullOrEmpty(this.FilterClauseString))
                {
                    sqlWhere.Append(clause);
                    sqlWhere.Append("(");
                    sqlWhere.Append(this.FilterClauseString);
                    sqlWhere.AppendLine(")");
                    clause = " AND ";
                }
                if (!string.IsNullOrEmpty(this.DynamicFilterPermissionString))
                {
                    sqlWhere.Append(clause);
                    sqlWhere.Append("(");
                    sqlWhere.Append(DynamicFilterPermissionString);
                    sqlWhere.AppendLine(")");
                    clause = " AND ";
                }
                if (!string.IsNullOrEmpty(this.DataRuleFilterString))
                {
                    sqlWhere.Append(clause);
                    sqlWhere.Append("(");
                    sqlWhere.Append(DataRuleFilterString);
                    sqlWhere.AppendLine(")");
                    clause = " AND ";
                }
                //生成排除已停用/不允许使用/冻结状态的基础资料数据范围的SQL
                var existsExtWhereStr = this.BuildExtExistsSQLWHERE();
                // BuildExtExistsSQLWHERE supplies the condition that excludes disabled,
                // not-allowed or frozen base data; it is added only when non-empty.
                if (!string.IsNullOrEmpty(existsExtWhereStr))
                {
                    sqlWhere.Append(clause);
                    sqlWhere.Append("(");
                    sqlWhere.Append(existsExtWhereStr);
                    sqlWhere.AppendLine(")");
                    clause = " AND ";
                }
            }
            // 生成授权过滤字符串
            if (QueryInfo.IsolationOrgField != null)
            {
                // 属性组织隔离权限过滤语句
                string isolationOrgParamSql = "";
                string isolationOrgFilterString = "";
                // A single isolation org id gives a numeric equality, for example "T.FORGID =
                // 100". Standard edition skips both org branches.
                if (!this.Context.IsStandardEdition() && IsolationOrgId != 0)
                {
                    long tmpOrgID = IsolationOrgId;
                    isolationOrgParamSql = tmpOrgID.ToString();
                    isolationOrgFilterString = QueryInfo.IsolationOrgField.FullFieldName + " = " + isolationOrgParamSql;
                }
                else if (!this.Context.IsStandardEdition() && this.IsolationOrgList != null && this.IsolationOrgList.Count > 0)
                {
                    // The org list is joined with commas and reused later for the issue-table
                    // filter.
                    isolationOrgParamSql = string.Join(",", IsolationOrgList);
                    // 如果是跨组织查看子分录，不应用授权过滤
                    if (StringUtils.EqualsIgnoreCase(this.QueryInfo.Businessinfo.GetForm().Id, "BOS_ASSISTANTDATA_DETAIL"))
                    {
                        // For the BOS_ASSISTANTDATA_DETAIL form, IsIsolationOrg is turned off, so
                        // the isolation filter is cleared further down.
                        this.IsIsolationOrg = false;
                    }
                    // 授权过滤应用至固定OID
                    else if (IsolationOrgList.Count < 100)
                    {
                        // Under 100 orgs the ids are inlined, and org 0 is always allowed; for
                        // example, orgs 1 and 2 give " T.FORGID IN (1,2, 0) ".
                        isolationOrgFilterString = string.Format(" {0} IN ({1}, 0) ", QueryInfo.IsolationOrgField.FullFieldName, isolationOrgParamSql);
                    }
                    else
                    {
                        // From 100 orgs on, a table-valued parameter is used. The parameter added
                        // by the previous build is removed from SqlParams first, so repeated
                        // builds leave only one.
                        foreach (string p in invalidOrgSqlParams)
                        {
                            SqlParam matchedParam = SqlParams.FirstOrDefault(e => StringUtils.EqualsIgnoreCase(e.Name, p));
                            if (matchedParam != null)
                            {
                                SqlParams.Remove(matchedParam);
                            }
                        }
                        // A random suffix keeps this parameter name distinct from the other SQL
                        // parameters.
                        string tmpStrParamName = string.Format("@KDFID_{0}", StringUtils.GetRandomString());
                        //授权组织范围过滤条件取自根据岗位，角色，商户上下文计算过滤所得授权组织；缓存表示列只有OID，数据类型为bigint
                        string isolationOrgFilter = StringUtils.GetSqlWithCardinality(IsolationOrgList.Distinct().Count(), tmpStrParamName, 1, false);
                        isolationOrgFilterString = string.Format(" EXISTS(" + isolationOrgFilter + " WHERE FID = {0}) ", QueryInfo.IsolationOrgField.FullFieldName);
                        SqlParams.Add(new SqlParam(tmpStrParamName, KDDbType.udt_inttable, IsolationOrgList.ToArray()));
                        invalidOrgSqlParams.Clear();
                        invalidOrgSqlParams.Add(tmpStrParamName);
                    }
                }

                // Base data means form element type 400 with a strategy type that
                // CheckOrgSeprStrategyType accepts.
                var isBaseData = QueryInfo.Businessinfo.GetForm().ElementType == 400 && BaseDataField.CheckOrgSeprStrategyType((Enu_BaseDataStrategyType)QueryInfo.Businessinfo.GetForm().StrategyType);
                // 如果基础资料类型查询都没有查出来授权组织的数据，那么就返回一个空集
                if (isolationOrgFilterString.Length == 0)
                {
                    if (isBaseData)
                    {
                        // For such base data, an empty org filter becomes "1=0", so no rows are
                        // returned instead of all rows.
                        isolationOrgFilterString = "1=0";
                    }
                }
                // Standard edition, or IsIsolationOrg turned off, removes the org filter entirely,
                // including "1=0".
                if (this.Context.IsStandardEdition() || (!this.IsIsolationOrg))
                {
                    isolationOrgFilterString = "";
                }

                // AOS列表不设置对私有组织过滤，可能导致未经授权的数据也可以被查看到，比如知识类业务对象，数据不属于任何业务组织
                if (QueryInfo.Businessinfo.GetForm().IsCanIssue == 1)
                {
                    // For issuable forms, a record passes if it meets the filter clause and the
                    // org filter, or the filter clause and appears in the issue table for those
                    // orgs. Without an org filter or org list, only the filter clause is kept.
                    if (!string.IsNullOrWhiteSpace(isolationOrgFilterString) && !string.IsNullOrWhiteSpace(isolationOrgParamSql))
                    {
                        // 授权组织过滤，将状态控制和权限控制因素进行合理表达，避免授权组织分配性能对列表查询性能影响
                        string isolationOrgFilterString1 = CombineFilter(FilterClauseString, isolationOrgFilterString, "AND");
                        string defaultCondition = ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterClauseString) ? "" : string.Format("{0} AND ", FilterClauseString);
                        string isolationOrgFilterString2 = "";
                        // The same 100-org threshold picks inline ids or a table-valued parameter
                        // for the issue-table subquery.
                        if (IsolationOrgList.Count < 100)
                        {
                            // The issue table name is the first entity's table name plus "_Issue",
                            // and it is matched on the form's pk against FIssueOrgid.
                            isolationOrgFilterString2 = string.Format(" ({4}{0} IN (SELECT {1} FROM {2} WHERE FIssueOrgid in ({3}))) ", pkFullname, QueryInfo.Businessinfo.GetForm().PkFieldName, QueryInfo.Businessinfo.GetEntity(0).TableName + "_Issue", isolationOrgParamSql, defaultCondition);

                            // generate filter
                            isolationOrgFilterString = CombineFilter(isolationOrgFilterString1, isolationOrgFilterString2, "OR");
                        }
                        else
                        {
                            // As above, the previous issue-org parameter is removed before the new
                            // one is added and recorded.
                            foreach (string p in invalidIssOrgSqlParams)
                            {
                                SqlParam matchedFilterParam = SqlParams.FirstOrDefault(e => StringUtils.EqualsIgnoreCase(e.Name, p));
                                if (matchedFilterParam != null)
                                {
                                    SqlParams.Remove(matchedFilterParam);
                                }
                            }
                            string tmpStrParamName1 = string.Format("@KDFID_{0}", StringUtils.GetRandomString());
                            string isolationOrgFilter = StringUtils.GetSqlWithCardinality(IsolationOrgList.Distinct().Count(), tmpStrParamName1, 1, false);

                            // generate filter
                            isolationOrgFilterString2 = string.Format(" ({3}{0} IN (SELECT {1} FROM {2} WHERE FIssueOrgid in (" + isolationOrgFilter + "))) ", pkFullname, QueryInfo.Businessinfo.GetForm().PkFieldName, QueryInfo.Businessinfo.GetEntity(0).TableName + "_Issue", defaultCondition);
                            isolationOrgFilterString = CombineFilter(isolationOrgFilterString1, isolationOrgFilterString2, "OR");
                            SqlParams.Add(new SqlParam(tmpStrParamName1, KDDbType.udt_inttable, IsolationOrgList.ToArray()));
                            invalidIssOrgSqlParams.Clear();
                            invalidIssOrgSqlParams.Add(tmpStrParamName1);
                        }
                    }
                    else
                    {
                        isolationOrgFilterString = FilterClauseString;
                    }
                }

                if (!string.IsNullOrWhiteSpace(isolationOrgFilterString))
                {
                    // The clause word and the filter are split by a line break, and the filter is
                    // appended without parentheses.
                    sqlWhere.AppendLine(clause).Append(isolationOrgFilterString);
                    clause = " AND ";
                }
            }

            // 业务对象ID过滤
            if (QueryInfo.FormIdField != null)
            {
                // 如果业务对象标识了不使用业务对象标识进行筛选，不生产业务对象标识的条件，如：会计科目的非明细科目需要显示
                Form form = QueryInfo.Businessinfo.GetForm();
                // Unless the form opts out, rows are limited to those whose form-id column equals
                // this form's Id, as a quoted literal.
                if (form.IsNotUseFormIdForFilter != 1)
                {
                    sqlWhere.AppendLine(clause).Append(QueryInfo.FormIdField.FullFieldName).Append(" = ").Append("'").Append(form.Id).Append("'");
                    clause = " AND ";
                }
            }

            // 构造Exists SQL, BEGIN
            if (!this.Context.IsStandardEdition() && this.IsSingleForQuery)
            {
                // With no isolation org or more than one, the WHERE moves into an EXISTS subquery
                // over master pks. A row is kept when its pk equals its master pk and that master
                // pk appears among the filtered rows. With exactly one org, the WHERE is used
                // directly.
                if (ListUtils.IsEmpty(this.IsolationOrgList) || this.IsolationOrgList.Count > 1)
                {
                    Form form = QueryInfo.Businessinfo.GetForm();
                    Entity entity = QueryInfo.Businessinfo.GetEntity(0);
                    string entityTableOrgAlias = entity.TableAlias;
                    // The subquery alias is the entity alias plus "sfq", so it differs from the
                    // outer entity alias.
                    string packageTableAlias = entityTableOrgAlias + "sfq";
                    buildSql.AppendLine("").Append(" FROM ");
                    buildSql.AppendLine(this.SQLFrom);
                    StringBuilder bd = new StringBuilder();
                    bd.Append(" SELECT ");
                    bd.AppendFormat(" {0}.{1} ", entityTableOrgAlias, form.MasterPKFieldName);
                    bd.AppendLine("").Append(sqlWhere.ToString());
                    // The row's pk must equal its master pk, and the subquery must contain a row
                    // with the same master pk.
                    string existsWhereSql = string.Format("{0}.{1}={0}.{2} AND EXISTS(SELECT 1 FROM ({3}) {4} WHERE {5})",
                                                           entityTableOrgAlias, form.PkFieldName, form.MasterPKFieldName,
                                                           bd.ToString(), packageTableAlias, string.Format("{0}.{1}={2}.{1}",
                                                  entityTableOrgAlias, form.MasterPKFieldName, packageTableAlias));
                    buildSql.Append(" WHERE ");
                    buildSql.AppendLine(existsWhereSql);
                }
                else
                {
                    buildSql.AppendLine("").Append(sqlWhere.ToString());
                }
            }
            else
            {
                buildSql.AppendLine("").Append(sqlWhere.ToString());
            }

            // 构造Exists SQL, END
            this.SQLFromAndWhere = sqlWhere.ToString();
            // The group condition is appended last, in parentheses, after whatever clause word the
            // WHERE has reached.
            if (!StringUtils.IsEmpty(strGroupSql))
            {
                buildSql.AppendLine(string.Format(" {0} ({1})", clause, strGroupSql));
            }
            string sql1 = buildSql.ToString();
            // The ROW_NUMBER column is named fidentityid, matching the property registered first
            // in BuildSQLSelect.
            this.SelectFullSQL = string.Format(" {0},ROW_NUMBER() OVER(ORDER BY {1} ) fidentityid ", SQLSelect, orderSql);
            // SELECT ... INTO creates and fills _tableName in one statement.
            string sql11 = string.Format("select {0} {1} {2} {3} ", SelectFullSQL, " INTO ", _tableName, sql1);
            // The same query without INTO, kept in SelectWhereFullSQL.
            SelectWhereFullSQL = string.Format("select {0},ROW_NUMBER() OVER(ORDER BY {1} ) fidentityid {2} ", SQLSelect, orderSql, sql1);

            var myList = new List<string>();
            myList.Add(sql11);
            string guid = _tableName;
            // The index name is the first 13 characters of the table name with hyphens removed, so
            // the table name must be at least 13 characters long.
            string index = guid.Substring(0, 13).ToString().Replace("-", "").ToString();
            // The list holds the fill statement, then the clustered index, then the pk index. They
            // must run in that order because the indexes need the filled table.
            myList.Add(string.Format(Clusteredindex, index, guid));
            myList.Add(string.Format(pkindex, index, guid, _pkname));
            return myList;
        }
    }
}
