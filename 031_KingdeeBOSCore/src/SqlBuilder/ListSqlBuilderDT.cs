/*
 * Builds the SQL text that defines a database view over a list query, with the view name taken
 * from a hash of the SQL. BuildSQLSelect walks the selected field keys and emits the column list
 * (SQLSelect) and the matching column names (SQLFields). At the same time, AddSelectField and the
 * Register* helpers declare each column on a fresh DynamicObjectType, so result rows can be read
 * as dynamic objects. BuildSqlNotAddTempTable joins that select with the FROM clause, the where,
 * permission, isolation and form-id conditions, and a ROW_NUMBER column. BuildSqlForList,
 * BuildSqlForTree and BuildSqlForBaseDataTree each call it, optionally append a group filter, then
 * prefix "Create View <name> as" and record the name in CacheTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldConverter;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Objects.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.SqlBuilder
{

    /// <summary>
    /// List查询SQL生成器，以视图方式生成查询语句
    /// </summary>
    public class ListSqlBuilderDT : ListSqlBuilder
    {
        #region 参数
        /// <summary>
        /// Set from the builder parameter in the constructor; when true, image and file columns are
        /// selected through GetSelectFieldNameEx in link form, and image columns are registered as
        /// strings.
        /// </summary>
        private bool _isFileFieldListDispLink;
        #endregion

        #region 构造函数
        /// <summary>
        /// 生成SQL构造函数
        /// </summary>
        /// <param name="queryInfo">查询信息</param>
        /// <param name="context">上下文</param>
        /// <param name="sqlbuilderparameter">sql语句生成器参数</param>
        public ListSqlBuilderDT(Context context, QueryInfo queryInfo, SqlBuilderParameter sqlbuilderparameter, string tableName)
            : base(context, queryInfo, sqlbuilderparameter, tableName)
        {
            // Inherited flag, set here to 1, which the base class's own comment marks as the
            // view-creating mode.
            this.SQLType = 1; //创建视图
            _isFileFieldListDispLink = sqlbuilderparameter.IsFileFieldListDispLink;
        }
        #endregion

        #region 相关方法
        /// <summary>
        /// 添加Select字段到已用字段列表中
        /// </summary>
        protected override void AddSelectFieldsToUsedFields()
        {
            // Only keys that also appear in SelectFieldKeys are added, compared without case, so a
            // select field the query holds but no key requests is not marked as used.
            this.UsedFieldKeys.AddRange(this.QueryInfo.SelectFields
                .Where(p => this.SelectFieldKeys.FirstOrDefault(o => o.EqualsIgnoreCase(p.Key)) != null && !(p is SelectLookUpField)) //检查Select字段(但不包含SelectLookUpField(基础资料字段，它可能被SelectComplexLookUpField(基础资料(控制)字段)记录)
                .Select(p => p.Key));
        }
    
        /// <summary>
        /// 构建SELECT部分语句到SQLSelect中，构建SELECT的临时变量
        /// 仅支持的Select列(其他的类型直接添加)：
        ///  1.selectAbbreviationsFieldsRefMap.Key增加字段名Name_Ref，并在DynamicObjectType中记录
        /// </summary>
        protected override void BuildSQLSelect()
        {
            // sbSelect collects "expression As alias" or plain expressions, while sbFields
            // collects only the bare column names in the same order; both are comma-terminated per
            // entry and trimmed at the end.
            StringBuilder sbSelect = new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            // The object type is rebuilt on every call, so properties registered by an earlier
            // build never leak into this one.
            DynamicObjectType = new DynamicObjectType("tempObject");
			// Registered first so the ROW_NUMBER column aliased fidentityid in
			// BuildSqlNotAddTempTable has a matching long property.
			DynamicObjectType.RegisterSimpleProperty("fidentityid", typeof(long));
            // FieldKeyMap is reset to empty here; nothing in this class fills it.
            FieldKeyMap = new Dictionary<string, string>();
            // Column names are compared case-insensitively, so "FName" and "FNAME" count as one
            // column.
            HashSet<string> selected = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Tracks base data fields that already have their "_Id" column and "_Ref" property, so
            // a second select field pointing at the same base data field adds nothing.
            HashSet<BaseDataField> registed = new HashSet<BaseDataField>();
            // Distinct is case-sensitive; case variants are handled later by the selected and
            // registered checks.
            foreach (string selectFieldKey in SelectFieldKeys.Distinct())
            {
                // A key with no select field is skipped entirely; the business field may be null,
                // and it is only used when the select field is an attachment.
                SelectField selectField = this.QueryInfo.GetSelectField(selectFieldKey);
                Field field = this.QueryInfo.Businessinfo.GetField(selectFieldKey);
                if (selectField != null)
                {
                    // The entity field is passed only for top-level keys; fields pulled in through
                    // a combined field below get null, so an attachment reached that way registers
                    // no "_File" reference.
                    this.AddSelectField(sbSelect, sbFields, selected, registed, selectField, field);
                    //添加引用的字段，如在复合类型中
                    if (selectField is SelectCombinedField)
                    {
                        // A combined field shows several underlying fields, so each of them must
                        // also be selected for its value to be available in the row.
                        foreach (string _fieldKey in ((SelectCombinedField)selectField).FieldKeyList)
                        {
                            // When the key maps to reference select fields, every one of them is
                            // added; otherwise the plain select field for the key is looked up and
                            // added.
                            if (this.QueryInfo.SelectRefFieldsMap.ContainsKey(_fieldKey))
                            {
                                List<SelectField> existFields = QueryInfo.SelectRefFieldsMap[_fieldKey];
                                foreach (SelectField _selectField in existFields)
                                {
                                    this.AddSelectField(sbSelect, sbFields, selected, registed, _selectField, null);
                                }
                            }
                            else
                            {
                                SelectField _selectField = this.QueryInfo.GetSelectField(_fieldKey);
                                this.AddSelectField(sbSelect, sbFields, selected, registed, _selectField, null);
                            }
                        }
                    }
                }
            }
            // Each entry ends with a comma, so the last character of both builders is removed;
            // with no entries both stay empty and SQLSelect and SQLFields become empty strings.
            if (sbSelect.Length > 0)
            {
                sbSelect.Remove(sbSelect.Length - 1, 1);
                sbFields.Remove(sbFields.Length - 1, 1);
            }
            SQLSelect = sbSelect.ToString();
            SQLFields = sbFields.ToString();
        }

        /// <summary>
        /// 添加一个字段到字段集sb中
        /// </summary>
        /// <param name="sb">字段语句sb，如"f.a,f.b"</param>
        /// <param name="sbFields">字段名称集sbFields，如"a,b"</param>
        /// <param name="selected">已选择的集合，selected.Key可能为Select中的AbbreviationField(selectAbbreviationsFieldsRefMap)</param>
        /// <param name="registed">已注册的数据集</param>
        /// <param name="selectField">一个SelectField，如SelectNormalField、SelectComplexLookUpField...</param>
        /// <param name="fieldExt">Select字段映射的实体的字段类型</param>
        private void AddSelectField(StringBuilder sbSelect, StringBuilder sbFields, HashSet<string> selected,
            HashSet<BaseDataField> registed,
            SelectField selectField,
            Field fieldExt)
        {
            // This runs before the duplicate check, so AddFieldToSelected sees every select field
            // passed in, including repeats.
            AddFieldToSelected(selectField);
            // A column already selected, directly or through a combined field, is not added again.
            if (!(selectField is SelectLookUpField) && !selected.Add(selectField.FieldName))
            {
                return;
            }
            //对于基础资料字段，需要使用Name(联查辅助字段)
            if (selectField is SelectLookUpField)
            {
                // Lookup columns skip the selected-name check above and are deduplicated per base
                // data field through registed instead.
                SelectLookUpField selectLookUpField = (SelectLookUpField)selectField;
                BaseDataField lookUpField = null;
                if (selectField is SelectComplexLookUpField)
                {
                    // For the complex lookup the control field is the one whose key names the
                    // column and reference property; otherwise the lookup field itself is used.
                    lookUpField = ((SelectComplexLookUpField)selectField).ControlField;
                }
                else
                {
                    lookUpField = (BaseDataField)selectLookUpField.LookUpField;
                }
                //避免将SelectComplexLookUpField、SelectLookUpField重复处理
                if (!registed.Contains(lookUpField))
                {
                    // Example: a base data field keyed "FSupplier" becomes "<full field name> As
                    // FSupplier_Id" in the select, "FSupplier_Id" in the field list and gets a
                    // "FSupplier_Ref" reference property.
                    string name = selectLookUpField.FullFieldName;
                    string key = lookUpField.Key + "_Id";
                    sbSelect.Append(name + " As " + key).Append(",");
                    sbFields.Append(key).Append(",");
                    // The full field name is also recorded as selected, so a later non-lookup
                    // select field whose FieldName equals it is not emitted again.
                    selected.Add(name);
                    RegisterRefProperty(lookUpField, key);
                    registed.Add(lookUpField);
                }
            }
            //对于SelectImageField，使用文件ID(FAPPATACHMENTID)
            else if (selectField is SelectImageField)
            {
                SelectImageField imageSelectField = selectField as SelectImageField;
                // The select expression depends on the link flag, while the field list keeps the
                // plain FieldName, so the view column and the registered property share that name.
                sbSelect.Append(imageSelectField.GetSelectFieldNameEx(_isFileFieldListDispLink)).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");
                RegisterImageFieldProperty(selectField);
            }
            //对于SelectFileUpdateField，使用文件ID(FAPPATACHMENTID)
			else if (selectField is SelectFileUpdateField)
			{
				SelectFileUpdateField fileUpdateSelectField = selectField as SelectFileUpdateField;
				// Same pattern as the image field, but the property is registered with the field's
				// own type regardless of the link flag.
				sbSelect.Append(fileUpdateSelectField.GetSelectFieldNameEx(_isFileFieldListDispLink)).Append(",");
				sbFields.Append(selectField.FieldName).Append(",");
				RegisterProperty(selectField.FieldName, selectField.PropertyType);
			}
            //附件字段
            else if (selectField is SelectAttachmentField)
            {
                // Attachment columns use the normal select expression; the extra work is in the
                // property registration below.
                sbSelect.Append(selectField.GetSelectFieldName()).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");

                // Passes the entity field as an AttachmentField; if it is not one, or was null, no
                // property is registered for this column.
                RegisterAttaRefProperty(selectField, fieldExt as AttachmentField);
            }
            else
            {
                sbSelect.Append(selectField.GetSelectFieldName()).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");
                RegisterProperty(selectField.FieldName, selectField.PropertyType);
            }
        }

        /// <summary>
        /// Registers the attachment column as a simple property plus a "&lt;PropertyName&gt;_File"
        /// complex property typed as the referenced form, linked by a ReferenceAttribute so the ORM
        /// can fill the referenced object from the column value.
        /// </summary>
        private void RegisterAttaRefProperty(SelectField selectField, AttachmentField field)
        {
            if (field == null)
            {
                return;
            }
            
            // 附件字段取出的值设置到此对象

            var propName = field.PropertyName + "_File";
            // The reference attribute names the complex property that holds the object loaded from
            // this column's value.
            var refAtt = new ReferenceAttribute(propName)
            {
                ReferenceObjectProperty = propName
            };

            List<System.Attribute> atts = new List<Attribute>();
            atts.Add(refAtt);

            // Looks up the Id property type of the referenced form's object type; it only decides
            // the default value here.
            Type idType = field.RefFormDynamicObjectType.Properties["Id"].PropertyType;
            object defaultVal = null;

            // A string Id gives the column an empty-string default; any other Id type leaves the
            // default null.
            if (idType == typeof(string))
            {
                defaultVal = string.Empty;
            }
            
            // The simple property uses the select field's own type, not the referenced Id type.
            DynamicObjectType.RegisterSimpleProperty(selectField.FieldName, selectField.PropertyType, defaultVal, false, atts.ToArray());            
            // DbIgnoreAttribute keeps the complex property out of the column mapping, and the
            // SimplePropertyAttribute alias ties it back to the column that holds the key.
            DynamicObjectType.RegisterComplexProperty(propName, field.RefFormDynamicObjectType, false,
                new DbIgnoreAttribute(),
                new SimplePropertyAttribute()
                {
                    Alias = selectField.FieldName
                });
        }

        /// <summary>
        /// In link mode the column is registered as a string, and only if no property of that name
        /// exists yet; otherwise it goes through RegisterProperty with the field's own type.
        /// </summary>
        private void RegisterImageFieldProperty(SelectField selectField)
        {
            if (_isFileFieldListDispLink)
            {
                DynamicProperty dyPro;
                if (!DynamicObjectType.Properties.TryGetValue(selectField.FieldName, out dyPro))
                {
                    DynamicObjectType.RegisterSimpleProperty(selectField.FieldName,
                    typeof(string),
                    null, 
                    false);
                }
            }
            else
            {
                RegisterProperty(selectField.FieldName, selectField.PropertyType);
            }
        }

        /// <summary>
        /// 为字段添加引用属性，如LookUpField添加Name_Ref，使用ORM引用属性
        /// </summary>
        /// <param name="field">如基础资料字段</param>
        /// <param name="fieldName">FIELD字段名</param>
        private void RegisterRefProperty(BaseDataField field, string fieldName)
        {
            // Example: key "FSupplier" gives the reference property "FSupplier_Ref", which is
            // paired with the "FSupplier_Id" column named by fieldName.
            string propName = field.Key + "_" + "Ref";
            // The attribute on the simple column property points at the complex property that will
            // carry the loaded base data object.
            ReferenceAttribute refAtt = new ReferenceAttribute(propName)
            {
                ReferenceObjectProperty = propName
            };
            // The attribute list is turned into an array because RegisterSimpleProperty takes the
            // attributes as a trailing array.
            List<Attribute> atts = new List<Attribute>();
            atts.Add(refAtt);
            //这里add的类型一定要和实际的类型一致，否则报invalid type initializer异常
            Type idType = field.RefFormDynamicObjectType.Properties["Id"].PropertyType;
            // Unlike RegisterProperty, this does not check for an existing property first;
            // AddSelectField avoids repeats through the registed set.
            DynamicObjectType.RegisterSimpleProperty(fieldName, idType, null, false, atts.ToArray());

            // Same link as for attachments: the complex property is ignored for database mapping
            // and aliased to the id column.
            DynamicObjectType.RegisterComplexProperty(propName, field.RefFormDynamicObjectType, false,
                new DbIgnoreAttribute(),
                new SimplePropertyAttribute()
                {
                    Alias = fieldName
                });
        }
        /// <summary>
        /// 注册普通字段属性
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        private string RegisterProperty(string propertyName, Type propertyType)
        {
            // Attributes added here apply only when the property is newly registered below.
            List<System.Attribute> atts = new List<Attribute>();
            // Reference types such as string get no converter and keep the ORM's default handling.
            if (typeof(ValueType).IsAssignableFrom(propertyType))
            {
                //此值类型转换可处理NULL值，取空而非跳过，如decimal默认为0
                atts.Add(new PropertyConverterAttribute(typeof(ValueTypeConverter)));
            }
            //针对检查重名的情形
            DynamicProperty dyProp = null;
            // An existing property of the same name is kept as it is, so the first registration of
            // a name decides its type, and the name is returned either way.
            if (!DynamicObjectType.Properties.TryGetValue(propertyName, out dyProp))
            {
                DynamicObjectType.RegisterSimpleProperty(propertyName, propertyType, null, false, atts.ToArray());
            }
            return propertyName;
        }
        #endregion

        #region 树形列表
        /// <summary>
        /// Builds one "Create View" statement for a base data list grouped by a tree, and returns
        /// the generated view name through tableName.
        /// </summary>
        public override List<string> BuildSqlForBaseDataTree(
            List<GroupNodeInfo> groupNodeInfo,
            FilterParameter tvFilter,
            string groupTableName,
            string groupFieldAliasName,
            string groupTblPKFieldName,
            ref string tableName,
            bool displayChildData = false)
        {
            // Joins all node ids with commas, and is split again below when the tree filter has no
            // selected group ids.
            string groudIds = string.Join(",", groupNodeInfo.Select(p => p.Id));
            List<string> result = new List<string>();
            string filterStr = string.Empty;
            // When the tree filter carries selected group ids, they or its FilterString decide the
            // group condition; the groupNodeInfo ids are then not used.
            if (tvFilter != null && tvFilter.SelectedGroupIds != null && tvFilter.SelectedGroupIds.Count > 0)
            {
                if (string.IsNullOrEmpty(tvFilter.FilterString) && !ListUtils.IsEmpty(tvFilter.SelectedGroupIds))
                {   // SelectedGroupIds 构建的临时表
                    List<string> keyValuelst = new List<string>();
                    foreach (var item in tvFilter.SelectedGroupIds)
                    {
                        // Each pair becomes the Value upper-cased, "=", then the Key; the Key is
                        // written bare when the Value passes StringUtils.IsInt, otherwise quoted
                        // with quotes doubled.
                        if (StringUtils.IsInt(item.Value.ToString()))
                        {
                            keyValuelst.Add(item.Value.ToString().ToUpperInvariant() + " = " + item.Key);
                        }
                        else
                        {
                            keyValuelst.Add(item.Value.ToString().ToUpperInvariant() + " = '" + EscapeSqlValue(item.Key) + "'");
                        }
                    }
                    // Pairs are ORed, e.g. two pairs give "A = 1 OR B = 'x'".
                    filterStr = string.Join(" OR ", keyValuelst);
                }
                else
                {
                    filterStr = tvFilter.FilterString;
                }

            }
            else
            {
                // Without a tree selection the node list decides the filter; List.Remove drops
                // only the first "0" id.
                List<string> ids = new List<string>();
                if (!string.IsNullOrEmpty(groudIds))
                {
                    ids = groudIds.Split(',').ToList();
                    ids.Remove("0");
                }

                // With no usable ids, filterStr stays empty and no group condition is added.
                if (ids.Count > 0)
                {
                    // Without child data, rows match only when their group column equals one of
                    // the listed group table keys.
                    if (!displayChildData)
                    {
                        if (ids.Count == 1)
                        {
                            // This tests the single remaining id, which is also correct when "0"
                            // had been removed from a two-id list.
                            bool groupIdIsInt = StringUtils.IsInt(ids[0]);
                            filterStr = groupIdIsInt
                                            ? string.Format("TGRP01.{0}={1}", groupTblPKFieldName, ids[0])
                                            : string.Format("TGRP01.{0}='{1}'", groupTblPKFieldName, EscapeSqlValue(ids[0]));
                        }
                        else
                        {
                            // Quoting for all ids follows whether the first id is an integer: ids
                            // "3","7" give "TGRP01.<pk> IN(3,7)", ids "a","b" give "TGRP01.<pk>
                            // IN('a','b')".
                            bool groupIdIsInt = StringUtils.IsInt(ids[0]);
                            filterStr = groupIdIsInt
                                            ? string.Format("TGRP01.{0} IN({1})", groupTblPKFieldName, string.Join(",", ids))
                                            : string.Format("TGRP01.{0} IN('{1}')", groupTblPKFieldName, string.Join("','", ids.Select(id => EscapeSqlValue(id))));
                        }
                        // Wraps the key test in an EXISTS against the group table, joined on the
                        // row's group alias column equal to the group table key.
                        filterStr = string.Format("EXISTS(SELECT 1 FROM {0} TGRP01 WHERE {1} = TGRP01.{2} AND {3})",
                            groupTableName, groupFieldAliasName, groupTblPKFieldName, filterStr);
                    }
                    else
                    {
                        // With child data, a row matches when its group is one of the listed nodes
                        // or any group whose FFULLPARENTID path lies under one of them.
                        string filterFormat = "EXISTS(SELECT 1 FROM {0} TGRP01 WHERE (TGRP01.{3} IN({1}) OR ({2})) AND TGRP01.{3}={4} )";
                        List<string> filterIds = new List<string>();
                        List<string> filterIds_1 = new List<string>();
                        string filterId = "";
                        foreach (GroupNodeInfo item in groupNodeInfo)
                        {
                            // A node's path is its parent path + "." + Id; a root has no parent
                            // path. For example, Id 5 under ".1" becomes ".1.5", so children with
                            // ".1.5" or ".1.5.x" match the LIKE.
                            filterId = string.IsNullOrWhiteSpace(item.FullParentId) ? "" : item.FullParentId.Trim();
                            filterId = filterId + "." + item.Id.ToString();
                            filterIds.Add(string.Format("TGRP01.FFULLPARENTID LIKE  '{0}.%' OR TGRP01.FFULLPARENTID='{0}'", EscapeSqlValue(filterId)));
                            // Builds the IN list from every node in groupNodeInfo, including any
                            // "0" node removed above, quoting ids that are not integers.
                            filterIds_1.Add(StringUtils.IsInt(item.Id.ToString()) ? item.Id.ToString() : "'" + EscapeSqlValue(item.Id.ToString()) + "'");
                        }
                        filterStr = string.Format(filterFormat, groupTableName, string.Join(",", filterIds_1), string.Join(" OR ", filterIds), groupTblPKFieldName, groupFieldAliasName);
                    }
                }
            }

            string strSQLKey = string.Empty;
            // Builds the full SELECT; strSQLKey comes back as " WHERE " when no condition was
            // written yet, otherwise " AND ".
            StringBuilder sbSQLExecuteDetail = BuildSqlNotAddTempTable(out strSQLKey);

            if (!StringUtils.IsEmpty(filterStr))
            {
                // The group filter is wrapped in parentheses so an OR inside it cannot bind to the
                // earlier conditions.
                sbSQLExecuteDetail.AppendLine(string.Format(" {0} ({1})", strSQLKey, filterStr));
            }

            // The hash is taken before the "Create View" prefix is inserted, so it covers only the
            // SELECT text and the values folded in by GetTempViewMD5.
            string tmpMD5 = GetTempViewMD5(sbSQLExecuteDetail.ToString());
            tableName = GetTempViewName(tmpMD5);
            if (!CacheTable.ContainsKey(tmpMD5))
            {
                CacheTable[tmpMD5] = tableName;
            }
            // The SELECT text starts with a space, so inserting at index 1 yields " Create View
            // V<hash> as SELECT ...".
            sbSQLExecuteDetail.Insert(1, "Create View " + tableName + " as ");
            result.Add(sbSQLExecuteDetail.ToString());
            return result;
        }

        /// <summary>
        /// Builds the whole SELECT for the list and returns it; it also sets SQLFromAndWhere to the
        /// FROM and WHERE text, and reports through strSQLKey which keyword a caller must use to
        /// add more conditions.
        /// </summary>
        private StringBuilder BuildSqlNotAddTempTable(out string strSQLKey)
        {
            // The FROM clause is built first and the select list second; the view SQL below reads
            // both SQLFrom and SQLSelect.
            BuildSQLFROM();
            BuildSQLSelect();
            // The bare column names from BuildSQLSelect become the key fields of the bill-to-list
            // sync object.
            this.synDataFromBillToList.KeyFields = this.SQLFields;
            
            //添加条件检查
            string sortStr;
            //排序语句
            if (!String.IsNullOrEmpty(this.OrderByClauseString))
            {
                // Without an explicit order the row numbering falls back to the full primary key
                // name, so fidentityid is still defined.
                sortStr =OrderByClauseString;

            }
            else
            {
                //否则指定默认排序
                sortStr = this.pkFullname;
            }

            //sql语句(包含SQLExecuteDetail+SQLExecuteSum)
            StringBuilder sbSQLExecute = new StringBuilder();
            //sql语句(包含SQLExecuteDetail+SQLExecuteSum)的表和条件
            StringBuilder sbSQLExecuteDetail = new StringBuilder();

            //sql语句(包含SQLExecuteDetail+SQLExecuteSum)的FROM部分
            sbSQLExecuteDetail.Append(" FROM ");
            // The detail part holds only FROM and WHERE; the SELECT is built separately and the
            // detail is either appended to it or nested under an EXISTS.
            sbSQLExecuteDetail.AppendLine(this.SQLFrom);

            //sql语句(包含SQLExecuteDetail+SQLExecuteSum)的Where部分
            strSQLKey = " WHERE ";
            // strSQLKey starts as " WHERE " and switches to " AND " after the first condition
            // written, so every later block can just prepend it.
            if (!string.IsNullOrEmpty(this.WhereConditionString))
            {
                sbSQLExecuteDetail.Append(strSQLKey);
                sbSQLExecuteDetail.AppendLine(this.WhereConditionString);
                strSQLKey = " AND ";
            }

            // A form with IsCanIssue equal to 1 is an issuable form; its permission filter is
            // added in the isolation block together with the issued-data test when the context is
            // multi-org.
            bool notOrgRightBill = this.QueryInfo.Businessinfo.GetForm().IsCanIssue == 1;
            // The three permission filters are added unless the form is issuable and the context
            // is multi-org.
            if (!notOrgRightBill || (notOrgRightBill && !Context.IsMultiOrg))
            {
                //添加权限检查
                if (!string.IsNullOrEmpty(this.FilterClauseString))
                {
                    sbSQLExecuteDetail.Append(strSQLKey);
                    sbSQLExecuteDetail.Append("(");
                    sbSQLExecuteDetail.Append(this.FilterClauseString);
                    sbSQLExecuteDetail.AppendLine(")");
                    strSQLKey = " AND ";
                }
                if (!string.IsNullOrEmpty(this.DynamicFilterPermissionString))
                {
                    sbSQLExecuteDetail.Append(strSQLKey);
                    sbSQLExecuteDetail.Append("(");
                    sbSQLExecuteDetail.Append(this.DynamicFilterPermissionString);
                    sbSQLExecuteDetail.AppendLine(")");
                    strSQLKey = " AND ";
                }
                //加数据规则过滤条件
                if (!string.IsNullOrEmpty(this.DataRuleFilterString))
                {
                    sbSQLExecuteDetail.Append(strSQLKey);
                    sbSQLExecuteDetail.Append("(");
                    sbSQLExecuteDetail.Append(this.DataRuleFilterString);
                    sbSQLExecuteDetail.AppendLine(")");
                    strSQLKey = " AND ";
                }
            }

            //标准版没有组织隔离功能
            if (!Context.IsStandardEdition() && this.QueryInfo.IsolationOrgField != null)
            {
                //已选的组织
                string orgSel = "";
                string filterIsolation = "";
                // A single isolation org gives "<org field> = <id>"; otherwise a non-empty org
                // list gives "<org field> IN (<ids>, 0)", which also admits rows whose org is 0.
                if (IsolationOrgId != 0)
                {
                    orgSel = IsolationOrgId.ToString();
                    filterIsolation = QueryInfo.IsolationOrgField.FullFieldName + " = " + orgSel;
                }
                else if (IsolationOrgList != null && IsolationOrgList.Count > 0)
                {
                    orgSel = string.Join(",", IsolationOrgList);
                    // For this one form id the isolation switch is turned off; the member is
                    // changed, so the flag stays off for later use of this builder.
                    if (this.QueryInfo.Businessinfo.GetForm().Id.EqualsIgnoreCase("BOS_ASSISTANTDATA_DETAIL"))
                    {
                        //套餐界面不考虑组织隔离
                        IsIsolationOrg = false;
                    }
                    else
                    {
                        filterIsolation = string.Format(" {0} IN ({1}, 0) ", QueryInfo.IsolationOrgField.FullFieldName, orgSel);
                    }

                }
                // True only for base data forms whose strategy type CheckOrgSeprStrategyType
                // accepts.
                bool strategyIsOrgSepr = this.QueryInfo.Businessinfo.GetForm().ElementType == Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BASE &&
                                            BaseDataField.CheckOrgSeprStrategyType((Enu_BaseDataStrategyType)this.QueryInfo.Businessinfo.GetForm().StrategyType);
                if (filterIsolation.Length == 0)
                {
                    // Such base data with no org to filter on gets "1=0", so the view returns no
                    // rows instead of all of them.
                    if (strategyIsOrgSepr)
                    {
                        //基础资料没有已选组织也没有上下文组织
                        filterIsolation = "1=0";
                    }
                }
                //非标准版可能带组织数据，但是客户登录的是标准版，这里要排除隔离的配置
                if (!IsIsolationOrg)
                {
                    // Clearing here overrides both the org filter and the "1=0" fallback.
                    filterIsolation = "";
                }
                //已发放的数据也允许显示
                if (this.QueryInfo.Businessinfo.GetForm().IsCanIssue == 1)
                {

                    // Both an isolation filter and an org list are needed to build the issued-data
                    // alternative.
                    if (!String.IsNullOrWhiteSpace(filterIsolation) && !String.IsNullOrWhiteSpace(orgSel))
                    {

                        // The result is "(permission AND isolation) OR (permission AND pk IN
                        // issued rows)", with the issue table named as the first entity's table
                        // plus "_Issue" and filtered by FIssueOrgid in the selected orgs.
                        string filter = CombineFilter(FilterClauseString, filterIsolation, "AND");
                        string filterIssue = ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterClauseString) ? "" : string.Format("{0} AND ", FilterClauseString);
                        string filterIssue2 = string.Format(" ({4}{0} IN (SELECT {1} FROM {2} WHERE FIssueOrgid in ({3}))) ",
                            pkFullname, QueryInfo.Businessinfo.GetForm().PkFieldName, QueryInfo.Businessinfo.GetEntity(0).TableName + "_Issue",
                            orgSel, filterIssue);
                        filterIsolation = CombineFilter(filter, filterIssue2, "OR");
                    }
                    else
                    {
                        // Without isolation or selected orgs, only the permission filter remains,
                        // which may itself be empty.
                        filterIsolation = FilterClauseString;
                    }
                }

                if (!String.IsNullOrWhiteSpace(filterIsolation))
                {
                    // AppendLine puts a line break between the keyword and the opening
                    // parenthesis.
                    sbSQLExecuteDetail.AppendLine(strSQLKey).Append("(").Append(filterIsolation).Append(")");
                    //后面添加表单ID条件时保持一致使用"AND "
                    strSQLKey = " AND ";
                }
            }

            //表单ID过滤
            Form form;
            // The form-id test is added only when the query has a form id field and the form does
            // not set IsNotUseFormIdForFilter to 1.
            if (QueryInfo.FormIdField != null)
            {
                form = QueryInfo.Businessinfo.GetForm();
                if (form.IsNotUseFormIdForFilter != 1)
                {
                    sbSQLExecuteDetail.AppendLine(strSQLKey).Append(QueryInfo.FormIdField.FullFieldName).Append(" = ").Append("'").Append(form.Id).Append("'");
                    strSQLKey = " AND ";
                }
            }
            //第一部分#1，查询SELECT的部分(包括ROW_NUMBER())
            sbSQLExecute.Append(" SELECT ");
            sbSQLExecute.Append(this.SQLSelect);
            // The row number follows the sort chosen above and is aliased fidentityid to match the
            // property registered first in BuildSQLSelect.
            sbSQLExecute.AppendFormat(",ROW_NUMBER() OVER(ORDER BY {0} ) fidentityid", sortStr);

            //第一部分#2，需要添加FROM和Where语句(因为执行列表可能直接查询，而不是先创建临时表TempTable)
            if (!Context.IsStandardEdition() &&
                IsSingleForQuery)
            {
                //当非标准版(标准版不存在组织隔离，不需要考虑分单据体查询)
                //且IsSingleForQuery=true(分单据体查询)
                //且列表当前使用组织上下文以外的组织数据列表时
                if (ListUtils.IsEmpty(IsolationOrgList) || IsolationOrgList.Count > 1)
                {
                    form = QueryInfo.Businessinfo.GetForm();
                    //bizTableAlias为第1个实体的别名
                    Entity entity = QueryInfo.Businessinfo.GetEntity(0);
                    string bizTableAlias = entity.TableAlias;
                    // The nested subquery is aliased as the first entity's alias plus "sfq", e.g.
                    // alias "t0" gives "t0sfq".
                    string pagingTable = bizTableAlias + "sfq";

                    //FROM bill
                    sbSQLExecute.AppendLine("").Append(" FROM ");
                    sbSQLExecute.AppendLine(this.SQLFrom);

                    //WHERE子语句，where使用exists指定从bill中查询
                    StringBuilder op = new StringBuilder();
                    // The nested query selects only the master key, using the full FROM and WHERE
                    // detail built above.
                    op.Append(" SELECT ");
                    op.AppendFormat(" {0}.{1} ", bizTableAlias, form.MasterPKFieldName);
                    op.AppendLine("").Append(sbSQLExecuteDetail.ToString());
                    // Produces "t0.<pk>=t0.<masterpk> AND EXISTS(SELECT 1 FROM (<nested>) t0sfq
                    // WHERE t0.<masterpk>=t0sfq.<masterpk>)".
                    string sqlWhere = string.Format("{0}.{1}={0}.{2} AND EXISTS(SELECT 1 FROM ({3}) {4} WHERE {5})",
                                    bizTableAlias, form.PkFieldName, form.MasterPKFieldName,
                                    op.ToString(), pagingTable, string.Format("{0}.{1}={2}.{1}", bizTableAlias, form.MasterPKFieldName, pagingTable)
                                    );
                    sbSQLExecute.Append(" WHERE ");
                    sbSQLExecute.AppendLine(sqlWhere);
                }
                else
                {
                    //等同与下面的逻辑
                    sbSQLExecute.AppendLine("").Append(sbSQLExecuteDetail.ToString());
                }
            }
            else
            {
                // In every other case the detail follows the SELECT directly, giving SELECT ...
                // FROM ... WHERE ....
                sbSQLExecute.AppendLine("").Append(sbSQLExecuteDetail.ToString());
            }

            // SQLFromAndWhere stores only the detail, without the select list or the row number.
            SQLFromAndWhere = sbSQLExecuteDetail.ToString(); ;
            return sbSQLExecute;
        }

        /// <summary>
        /// 生成生成普通的list语句
        /// </summary>
        /// <returns></returns>
        public override List<string> BuildSqlForList(ref string tableName)
        {
            // Builds the view for a plain list with no group filter and stores the view name both
            // in the _tableName member and in the ref parameter.
            List<string> result = new List<string>();
            string strSQLKey = string.Empty;
            StringBuilder sbSQLExecuteDetail = BuildSqlNotAddTempTable(out strSQLKey);

            // Hashed before the "Create View" prefix is added, the same way as in the tree
            // builders.
            string tmpMD5 = GetTempViewMD5(sbSQLExecuteDetail.ToString());
            _tableName = GetTempViewName(tmpMD5);
            if (!CacheTable.ContainsKey(tmpMD5))
            {
                CacheTable[tmpMD5] = this._tableName;
            }
            // The prefix goes in after the leading space of " SELECT ".
            sbSQLExecuteDetail.Insert(1, "Create View " + _tableName + " as ");
            result.Add(sbSQLExecuteDetail.ToString());
            tableName = this._tableName;

            return result;
        }
        
        /// <summary>
        /// Builds the view for a list filtered by one selected tree group; with no group field
        /// given it returns an empty list and leaves tableName unchanged.
        /// </summary>
        public override List<string> BuildSqlForTree(Dictionary<string, object> SelectedGroupIds, FilterParameter tvFilter,ref string tableName)
        {
            
            List<string> result = new List<string>();
            StringBuilder filterStrBuilder = new StringBuilder();

            //如果SelectedGroupIds为空，且存在GroupId时，SelectedGroupIds为在GroupId中的赋值信息。
            string treeGroupField = "";
            // Starts at 0, which splits to "0" and is removed below, leaving no ids.
            object selectedGroupId = 0;

            //树形查询模式(限制查询条件仅加载选择的分组下的数据，且优化查询效率)
            List<string> ids = new List<string>();
            if (SelectedGroupIds != null)
            {
                //在“条件基本信息”中，SelectedGroupIds是当前基类SelectedGroupIds转换而来
                //在“列表模块”使用ParevtId来传递选中节点Id，每次只能传递一个PrevtId
                //故SelectedGroupIds变量只能存在一个KeyValuePair
                foreach (var item in SelectedGroupIds)
                {
                    // The loop keeps only the last pair, so with several entries the last one
                    // wins.
                    treeGroupField = item.Key.ToUpperInvariant();       //所选的树形分组字段        
                    selectedGroupId = item.Value;           //所选的树形分组主键
                }
            }
            if (String.IsNullOrEmpty(treeGroupField))
            {
                //没有指定SelectedGroupIds情况下不处理
                return result;
            }

            // The selected value may hold several ids separated by commas; only the first "0" is
            // removed.
            ids = selectedGroupId.ToString().Split(',').ToList();
            ids.Remove("0");

            SelectField sf = this.QueryInfo.GetSelectField(treeGroupField);
            // The group field's table is added to SelectTables before BuildSqlNotAddTempTable runs
            // BuildSQLFROM.
            if (sf != null && SelectTables.All(e => e.Key != sf.EntityTable.Key))
            {//树形分组字段可能被添加了引用属性或联查辅助属性而未将其表添加到查询中
                SelectTables.Add(sf.EntityTable);
            }
            // The tree filter's selected group ids take precedence, then its FilterString, then
            // the ids taken from SelectedGroupIds.
            if (CanUseSelectedGroupIds(tvFilter))
            {
                if (string.IsNullOrEmpty(tvFilter.FilterString))
                {
                    //列表界面点击分组树节点进行的分组过滤未明确定义过滤条件字符串，则用主键生成过滤条件 
                    if (ids.Count > 0)
                    {
                        if (ids.Count == 1)
                        {
                            // The single-id case uses the one remaining id.
                            filterStrBuilder.AppendLine(sf.FullFieldName + " = '" + EscapeSqlValue(ids[0]) + "'");
                        }
                        else
                        {
                            // Each id is quoted with its quotes doubled, e.g. ids "a","b" build "
                            // (F = 'a' or F = 'b' or "; cutting three characters removes the last
                            // "or " and " )" closes it.
                            string arlname = " (";
                            foreach (string item in ids)
                            {
                                arlname += sf.FullFieldName + " = '" + EscapeSqlValue(item) + "' or ";
                            }
                            arlname = arlname.Substring(0, arlname.Length - 3) + " )";
                            filterStrBuilder.Append(arlname);
                        }
                    }
                }
                else
                {
                    //在基础资料列表界面点击某个分组树节点进行过滤时filterString是有值的。
                    filterStrBuilder.Append(tvFilter.FilterString);
                }
            }
            else if (CanUseParamFilterString(tvFilter))
            {
                //树形查询模式时使用树形查询的分组条件
                //而机构权限(带条件的分组)以机构编码作为分组条件这里通过参数的FilterString来获取其过滤条件
                filterStrBuilder.AppendLine(tvFilter.FilterString);
            }
            else
            {
                // Same id filter as the first branch, always quoting ids as strings, unlike the
                // base data tree builder.
                if (ids.Count > 0)
                {
                    if (ids.Count == 1)
                    {
                        filterStrBuilder.AppendLine(sf.FullFieldName + " = '" + EscapeSqlValue(ids[0]) + "'");
                    }
                    else
                    {
                        string arlname = " (";
                        foreach (string item in ids)
                        {
                            arlname += sf.FullFieldName + " = '" + EscapeSqlValue(item) + "' or ";
                        }
                        arlname = arlname.Substring(0, arlname.Length - 3) + " )";
                        filterStrBuilder.Append(arlname);
                    }
                }
            }
            string strSQLKey = string.Empty;
            // The full SELECT is built only after the filter text, so the table added above is
            // already in SelectTables.
            StringBuilder sbSQLExecuteDetail = BuildSqlNotAddTempTable(out strSQLKey);
            string filterStr = filterStrBuilder.ToString();
            if (!StringUtils.IsEmpty(filterStr))
            {
                // strSQLKey picks WHERE or AND depending on whether the SELECT already has
                // conditions.
                sbSQLExecuteDetail.AppendLine(string.Format(" {0} ({1})", strSQLKey, filterStr));
            }

            // Each call hashes and registers its own view name in the same way as the other
            // builders.
            string tmpMD5 = GetTempViewMD5(sbSQLExecuteDetail.ToString());
            tableName = GetTempViewName(tmpMD5);
            if (!CacheTable.ContainsKey(tmpMD5))
            {
                CacheTable[tmpMD5] = tableName;
            }
            sbSQLExecuteDetail.Insert(1, "Create View " + tableName + " as ");
            result.Add(sbSQLExecuteDetail.ToString());
            return result;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles every single quote, e.g. "a'b" becomes "a''b", so a value placed between
            // quotes stays one literal; null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取缓存中得到临时视图名字
        /// </summary>
        /// <param name="builder"></param>
        /// <returns></returns>
        private string GetTempViewMD5(string builder)
        {
            // Hashes the database id, user name, current tick count and SQL text together, so two
            // calls with the same SQL at different ticks yield different names.
            return String.Format("{0}{1}{2}{3}", this.Context.DBId, this.Context.UserName, DateTime.Now.Ticks, builder).ToMD5String();
        }

        /// <summary>
        /// 获取临时视图名称
        /// </summary>
        /// <param name="md5Key"></param>
        /// <returns></returns>
        private string GetTempViewName(string md5Key)
        {
            // Prefixing "V" gives the view name a leading letter, since the hash text may begin
            // with a digit.
            return 'V' + md5Key;
        }
    }
    #endregion    
}
