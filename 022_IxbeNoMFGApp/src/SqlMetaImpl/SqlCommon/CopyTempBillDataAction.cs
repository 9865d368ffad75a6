/*
 * Builds one dialect SQL block that copies a bill's rows from temporary tables into the tables of
 * the form named by FormId. InitializeStatement loads that form's metadata and declares one
 * variable per temporary entity table, multi-language table and split table. It then walks the
 * temporary and destination object types level by level and builds one insert-select per table
 * group. ToSqlString redoes all of this on every call. It sets each variable to the destination
 * table's largest key, places the optional before and after SQL around the inserts, and finally
 * swaps every variable placeholder for its variable name.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlCommon
{
    /// <summary>
    /// 临时单据数据复制SQL语句自动生成类
    /// </summary>
    public class CopyTempBillDataAction : AbstractSqlStatement
    {

        /// <summary>
        /// Insert-select statements in the order they are written out. InitializeStatement replaces
        /// the list, and each new statement is inserted at the front, so a parent level's inserts
        /// end up ahead of those of its entries.
        /// </summary>
        List<SqlInsertSelectStatement> lstSqlStatement = new List<SqlInsertSelectStatement>();

        /// <summary>
        /// funcBefore and funcAfter receive the shared variable definitions and return SQL that is
        /// written just before and just after the inserts; their text also passes through
        /// placeholder replacement. sqlCreateAction is called once per built insert, before
        /// anything is rendered.
        /// </summary>
        public CopyTempBillDataAction(Context ctx, FormMetadata tempFormMetadata, string formId,
            Func<SqlVarDefStatement, string> funcBefore = null,
            Func<SqlVarDefStatement, string> funcAfter = null,
            Action<TableGroupInfo, AbstractSqlStatement> sqlCreateAction = null)
            : base(ctx)
        {
            TempFormMetadata = tempFormMetadata;
            FormId = formId;
            SqlVarDefStatement = new SqlVarDefStatement(ctx);
            BeforeHandlerFunc = funcBefore;
            AfterHandlerFunc = funcAfter;
            OnSqlStatementCreated = sqlCreateAction;
        }

        Func<SqlVarDefStatement, string> BeforeHandlerFunc
        {
            get;
            set;
        }

        Func<SqlVarDefStatement, string> AfterHandlerFunc
        {
            get;
            set;
        }

        Action<TableGroupInfo, AbstractSqlStatement> OnSqlStatementCreated
        {
            get;
            set;
        }

        /// <summary>
        /// Temporary form whose entities define the declared variables and the source table of
        /// every insert.
        /// </summary>
        protected FormMetadata TempFormMetadata
        {
            get;
            set;
        }

        /// <summary>
        /// Destination form, loaded by InitializeStatement from FormId. GetInitVarItemValueSql
        /// reads it, so it is unset until InitializeStatement has run.
        /// </summary>
        protected FormMetadata FormMetadata
        {
            get;
            set;
        }


        /// <summary>
        /// Holds every declared variable. It is created in the constructor and not cleared between
        /// ToSqlString calls, which is why AddVarItem reuses existing names instead of declaring
        /// them twice.
        /// </summary>
        protected SqlVarDefStatement SqlVarDefStatement
        {
            get;
            set;
        }

        protected string FormId
        {
            get;
            set;
        }

        public override void InitializeStatement()
        {
            //1:获取当前单据元数据信息
            FormMetadata = AppServiceContext.MetadataService.Load(Context, FormId, true) as FormMetadata;

            // Variables are declared before the inserts are built, because
            // BuildInsertSelectStatement looks up each table's variable in the map returned here.
            Dictionary<string, SqlVarItem> dctTableVarMap = InitializeVarStatement();

            // The list is replaced so that a repeated call does not append a second copy of every
            // insert.
            lstSqlStatement = new List<SqlInsertSelectStatement>();
            // Starts at the header level with no parent type; entry levels are reached by
            // recursion.
            GenerateInsertSelectScript(TempFormMetadata.BusinessInfo.GetDynamicObjectType(),
                FormMetadata.BusinessInfo.GetDynamicObjectType(), null, dctTableVarMap);

        }

        public override string ToKSqlString()
        {
            // Only the dialect text from ToSqlString is produced; there is no KSQL form of this
            // block.
            throw new NotSupportedException();
        }

        public override string ToSqlString()
        {
            StringBuilder sbSql = new StringBuilder();
            // Metadata, variables and inserts are rebuilt on every call, so the result follows the
            // current TempFormMetadata and FormId.
            InitializeStatement();
            sbSql.AppendLine("/*dialect*/");
            sbSql.AppendLine(SqlVarDefStatement.ToSqlString());
            sbSql.AppendLine("begin");
            // Variables get their starting values before any hook or insert can read them.
            sbSql.AppendLine(GetInitVarItemValueSql());
            if (BeforeHandlerFunc != null)
            {
                sbSql.AppendLine(BeforeHandlerFunc(SqlVarDefStatement));
            }
            foreach (var sqlStatement in lstSqlStatement)
            {
                sbSql.AppendLine(sqlStatement.ToSqlString());
            }
            if (this.AfterHandlerFunc != null)
            {
                sbSql.AppendLine(AfterHandlerFunc(SqlVarDefStatement));
            }
            sbSql.AppendLine("end;");
            // Placeholders in every part, the hooks' output included, are turned into variable
            // names only at this final step.
            return ReplacePlaceHolderInfo(sbSql);
        }

        /// <summary>
        /// 初始化变量定义
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, SqlVarItem> InitializeVarStatement()
        {
            // Keys are temporary-form table names: a table, its "_L" multi-language table and its
            // split tables. Values are the variables named by the entity key with the same suffix.
            Dictionary<string, SqlVarItem> dctTableVarMap = new Dictionary<string, SqlVarItem>();
            if (SqlVarDefStatement == null)
            {
                SqlVarDefStatement = new SqlVarDefStatement(Context);
            }
            DbType dbType;
            string tableName;
            foreach (var entity in TempFormMetadata.BusinessInfo.Entrys)
            {
                // Entry variables are always Int64. Only the header follows the form's key type,
                // so a string-keyed form gets a string header variable.
                dbType = DbType.Int64;
                if (entity is HeadEntity)
                {
                    dbType = TempFormMetadata.BusinessInfo.GetForm().PkFieldType == EnumPkFieldType.String ? DbType.String : DbType.Int64;
                }
                tableName = LocaleHelper.GetTableName(entity.DynamicObjectType);
                // An entity with an already-seen table name overwrites the map entry, while
                // AddVarItem still keeps one variable per name.
                dctTableVarMap[tableName] = AddVarItem(entity.Key, dbType);
                if (IsExistMultiLangField(entity))
                {
                    dctTableVarMap[string.Format("{0}_L", tableName)] = AddVarItem(string.Format("{0}_L", entity.Key), dbType);
                }
                // Each split table gets its own variable, named by the entity key and the split
                // suffix.
                foreach (var splitTable in entity.SplitTables)
                {
                    tableName = string.Format("{0}_{1}", tableName, splitTable.Suffix);
                    dctTableVarMap[tableName] = AddVarItem(string.Format("{0}_{1}", entity.Key, splitTable.Suffix), dbType);
                }
            }
            return dctTableVarMap;
        }


        /// <summary>
        /// True when the entity has a multi-language text field whose suffix matches, ignoring
        /// case. With the default empty suffix, fields with a blank suffix match.
        /// </summary>
        private bool IsExistMultiLangField(Entity entity, string suffix = "")
        {
            var field = entity.Fields.Where(o => (o is MultiLangTextField) && (StringUtils.EqualsIgnoreCase(o.Suffix, suffix) || (string.IsNullOrWhiteSpace(o.Suffix) && string.IsNullOrWhiteSpace(suffix)))).FirstOrDefault();
            return (field != null);
        }

        /// <summary>
        /// Declares a variable only on the first use of a name and returns whatever the collection
        /// holds, so a later call with an existing name keeps that variable's first DbType.
        /// </summary>
        private SqlVarItem AddVarItem(string name, DbType dbType)
        {
            if (!SqlVarDefStatement.SqlVarItemCollection.Contains(name))
            {
                SqlVarDefStatement.SqlVarItemCollection.Add(new SqlVarItem(Context.DatabaseType) { Name = name, DbType = dbType, });
            }

            return SqlVarDefStatement.SqlVarItemCollection[name];
        }

        /// <summary>
        /// 初始化变量赋值语句
        /// </summary>
        /// <returns></returns>
        private string GetInitVarItemValueSql()
        {
            StringBuilder sbSql = new StringBuilder();
            // Walks the destination form's entities, not the temporary ones, and reads each
            // variable by entity key. This relies on both forms sharing entity keys, because the
            // variables were declared from the temporary form.
            foreach (var etyType in FormMetadata.BusinessInfo.Entrys)
            {
                //添加单据头初始化语句
                sbSql.AppendLine(GetEntityMaxPkIdVarSql(etyType));
                //添加多语言初始化语句
                if (IsExistMultiLangField(etyType))
                {
                    // The "L" suffix gives the entity key plus "_L" and the table name plus "_L",
                    // which matches the variable declared for the multi-language table.
                    sbSql.AppendLine(GetEntityMaxPkIdVarSql(etyType, "L"));
                }
                //添加拆分表初始化语句
                foreach (var splitTable in etyType.SplitTables)
                {
                    sbSql.AppendLine(GetEntityMaxPkIdVarSql(etyType, splitTable.Suffix));
                }
            }
            return sbSql.ToString();
        }

        /// <summary>
        /// 获取实体最大PkId定义SQL
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="suffix">后缀信息（为“”时返回表头，否则返回相关表）</param>
        /// <returns></returns>
        private string GetEntityMaxPkIdVarSql(Entity entity, string suffix = "")
        {
            StringBuilder sbSql = new StringBuilder();
            // A null entity yields an empty string, so the caller appends just a blank line.
            if (entity == null)
            {
                return sbSql.ToString();
            }

            // Variable and table names get the same suffix. With entity key E, table T and suffix
            // "L", the names are E_L and T_L; with no suffix they stay E and T.
            string etyKey = entity.Key + (string.IsNullOrWhiteSpace(suffix) ? "" : string.Format("_{0}", suffix));
            string tableName = LocaleHelper.GetTableName(entity.DynamicObjectType) + (string.IsNullOrWhiteSpace(suffix) ? "" : string.Format("_{0}", suffix));
            SqlVarEvalStatement varStatement = new SqlVarEvalStatement(Context)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.kdSelectEval,
                VarName = SqlVarDefStatement.SqlVarItemCollection[etyKey].VarName
            };
            varStatement.SelectStatement.TopConst = 0;
            varStatement.SelectStatement.Fields = new SqlFieldItemCollection() {
                new SqlFieldItem(){
                    // The variable receives the table's largest key, or the fixed default when the
                    // table has no rows, so the key offsets in the inserts always start from a
                    // defined value.
                    Name = string.Format("isnull(max({0}),{1})",entity.EntryPkFieldName,99999),    // 兼容DB2数据库在插入数据时报违反完整性约束
                    Alias = "FMaxPkId",
                    AllowNull = true,            //DB2数据库允许插入NULL
                }
            };
            varStatement.SelectStatement.LinkTables = new SqlTableItemCollection() {
                new SqlTableItem(){Name = tableName, IsMasterTable = true,}
            };
            sbSql.AppendLine(varStatement.ToSqlString());
            return sbSql.ToString();
        }

        /// <summary>
        /// 生成单据之间的插入语句
        /// </summary>
        private void GenerateInsertSelectScript(DynamicObjectType dtTemp, DynamicObjectType dt, DynamicObjectType parentTempDt,
            Dictionary<string, SqlVarItem> dctTableVarMap)
        {
            // Groups one level's simple properties by the physical table they are stored in,
            // recursing into entry collections along the way, then hands the groups to
            // BuildInsertSelectStatement.
            List<DynamicProperty> lstTempGroupEntryProperty = new List<DynamicProperty>();
            //1:收集数据按表分组
            Dictionary<TableGroupInfo, List<DynamicProperty>> dctTableGroupProperties = new Dictionary<TableGroupInfo, List<DynamicProperty>>();

            string tempTableName = LocaleHelper.GetTableName(dtTemp);
            string destTableName = LocaleHelper.GetTableName(dt);

            DynamicProperty tempProperty = null;
            foreach (DynamicProperty tempEntityProperty in dtTemp.Properties)
            {
                lstTempGroupEntryProperty = null;
                // Reference properties and locale-value properties are skipped, so only plain
                // columns reach the inserts.
                if (tempEntityProperty is IComplexProperty || typeof(LocaleValue).IsAssignableFrom(tempEntityProperty.PropertyType))
                {
                    continue;
                }

                // Properties are matched to the destination type by name; a property missing there
                // is not copied.
                if (!dt.Properties.TryGetValue(tempEntityProperty.Name, out tempProperty))
                {
                    continue;
                }
                //复杂属性（子单据单据体）
                if (tempEntityProperty is ICollectionProperty)
                {
                    // A child level is built during its parent's loop, so its statements reach the
                    // list first and are pushed behind the parent's when the parent inserts at the
                    // front.
                    GenerateInsertSelectScript(
                        (tempEntityProperty as ICollectionProperty).CollectionItemPropertyType as DynamicObjectType,
                        (tempProperty as ICollectionProperty).CollectionItemPropertyType as DynamicObjectType,
                        dtTemp, dctTableVarMap);
                    continue;
                }
                // Only properties that carry SimplePropertyAttribute map to a column. Its
                // TableGroup names the split table, if there is one.
                var attribute = (tempEntityProperty.GetCustomAttributes(typeof(SimplePropertyAttribute), true) as object[]).FirstOrDefault() as SimplePropertyAttribute;
                if (attribute == null)
                {
                    continue;
                }
                string sTempTableName = "";
                string sTableName = "";
                bool isSplitTable = !string.IsNullOrWhiteSpace(attribute.TableGroup);
                // Example: temporary table TMP and destination table DST with TableGroup "A" give
                // TMP_A and DST_A; an empty TableGroup leaves TMP and DST.
                sTempTableName = string.Format("{0}{1}", tempTableName, (isSplitTable ? string.Format("_{0}", attribute.TableGroup) : ""));
                sTableName = string.Format("{0}{1}", destTableName, (isSplitTable ? string.Format("_{0}", attribute.TableGroup) : ""));
                var tableGroup = new TableGroupInfo(sTempTableName, sTableName, isSplitTable);
                if (!dctTableGroupProperties.TryGetValue(tableGroup, out lstTempGroupEntryProperty))
                {
                    lstTempGroupEntryProperty = new List<DynamicProperty>();
                    // A new group starts with its linking keys. Split tables get the row key so
                    // their rows can join back to the main table, and child levels get the parent
                    // key.
                    if (isSplitTable)
                    {
                        lstTempGroupEntryProperty.Add(dt.PrimaryKey);       //添加关联字段
                    }
                    if (parentTempDt != null)
                    {
                        lstTempGroupEntryProperty.Add(parentTempDt.PrimaryKey);     //添加关联字段
                    }
                    dctTableGroupProperties[tableGroup] = lstTempGroupEntryProperty;
                }
                lstTempGroupEntryProperty.Add(tempEntityProperty);
            }

            //2:组装本层语句
            BuildInsertSelectStatement(dtTemp, parentTempDt, dctTableVarMap, dctTableGroupProperties);
        }

        /// <summary>
        /// 组装当前单据插入语句
        /// </summary>
        /// <param name="dtTemp">临时表单据数据实体类型</param>
        /// <param name="parentTempDt">父实体类型</param>
        /// <param name="dctTableVarMap">表变量映射字典</param>
        /// <param name="dctTableGroupProperties">属性分组字典</param>
        private void BuildInsertSelectStatement(DynamicObjectType dtTemp, DynamicObjectType parentTempDt,
            Dictionary<string, SqlVarItem> dctTableVarMap,
            Dictionary<TableGroupInfo, List<DynamicProperty>> dctTableGroupProperties)
        {
            // Turns each table group into one insert-select from the temporary table (alias v1)
            // into the destination table (alias u1). Key columns are shifted by the variables so
            // new rows follow the destination's existing keys.
            string pkName = "";
            string parentKeyName = "";
            string parentEntityName = "";
            //1:获取主键名称，父键名称
            if (parentTempDt != null)
            {
                if (parentTempDt.PrimaryKey != null)
                {
                    parentKeyName = SqlMetaUtil.GetFieldName(parentTempDt.PrimaryKey);
                }
                parentEntityName = LocaleHelper.GetTableName(parentTempDt);
            }
            pkName = SqlMetaUtil.GetFieldName(dtTemp.PrimaryKey);      //子表和主表的主键名称相同

            //生成插入脚本
            foreach (KeyValuePair<TableGroupInfo, List<DynamicProperty>> tableGroup in dctTableGroupProperties)
            {
                string tableName = "";
                tableName = tableGroup.Key.TableName;
                SqlInsertSelectStatement firstInsert = new SqlInsertSelectStatement(Context);
                firstInsert.MasterTable.Name = tableName;
                firstInsert.MasterTable.AliasName = "u1";
                // Clears the defaults so the temporary table is the only source and only the
                // grouped columns are listed.
                firstInsert.LinkTables.Clear();
                firstInsert.Fields.Clear();
                firstInsert.LinkTables.Add(new SqlTableItem() { Name = tableGroup.Key.TempTableName, AliasName = "v1", IsMasterTable = true, });

                SqlVarItem sqlVarItem = null;
                SqlVarItem sqlParentVarItem = null;
                var tempTableName = tableGroup.Key.TempTableName;
                if (tableGroup.Key.IsSplitTable)
                {
                    // A split table is looked up by its base temporary table name, so its rows get
                    // the same shifted key as the main-table row they extend.
                    tempTableName = tableGroup.Key.TempTableNameWithoutSuffix;
                }
                dctTableVarMap.TryGetValue(tempTableName, out sqlVarItem);
                // At the header level parentEntityName is empty, which leaves sqlParentVarItem
                // null.
                dctTableVarMap.TryGetValue(parentEntityName, out sqlParentVarItem);

                foreach (var property in tableGroup.Value)
                {
                    string fieldName = SqlMetaUtil.GetFieldName(property);
                    // Key column example: a destination maximum of 500 and a temporary key of 3
                    // give a new key of 503.
                    if (StringUtils.EqualsIgnoreCase(fieldName, pkName))
                    {
                        if (sqlVarItem == null)
                        {
                            // Throws as soon as a key column has no declared variable, rather than
                            // writing an unshifted key.
                            throw new ArgumentNullException(string.Format(ResManager.LoadKDString("主键变量[{0}]未定义", "015064000002287", SubSystemType.MFG), tempTableName));
                        }
                        firstInsert.Fields.Add(new SqlFieldItem()
                        {
                            Name = fieldName,
                            Value = string.Format("{0}+{1}", sqlVarItem.PlaceHolderName, fieldName),
                            AllowNull = true
                        });
                    }
                    else if (StringUtils.EqualsIgnoreCase(fieldName, parentKeyName))
                    {
                        // The parent key is shifted by the parent table's variable, so a child row
                        // points at the new key given to its parent row.
                        if (sqlParentVarItem == null)
                        {
                            throw new ArgumentNullException(string.Format(ResManager.LoadKDString("外键变量[{0}]未定义", "015064000002288", SubSystemType.MFG), tempTableName));
                        }
                        firstInsert.Fields.Add(new SqlFieldItem()
                        {
                            Name = fieldName,
                            Value = string.Format("{0}+{1}", sqlParentVarItem.PlaceHolderName, fieldName),
                            AllowNull = true
                        });
                    }
                    else
                    {
                        // All other columns are copied unchanged under the same name.
                        firstInsert.Fields.Add(new SqlFieldItem()
                        {
                            Name = fieldName,
                            Value = fieldName,
                            AllowNull = true
                        });
                    }
                }

                //插入值到SQL块中
                this.lstSqlStatement.Insert(0, firstInsert);

                // The callback sees each statement before ToSqlString renders it, so any change it
                // makes is written out.
                if (this.OnSqlStatementCreated != null)
                {
                    OnSqlStatementCreated(tableGroup.Key, firstInsert);
                }
            }
        }
        /// <summary>
        /// Replaces each variable's placeholder with its variable name, ignoring case. The
        /// placeholder text is used as a regular expression pattern.
        /// </summary>
        private string ReplacePlaceHolderInfo(StringBuilder sbSql)
        {
            string sql = sbSql.ToString();
            foreach (SqlVarItem item in this.SqlVarDefStatement.SqlVarItemCollection)
            {
                sql = Regex.Replace(sql, item.PlaceHolderName, item.VarName, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline);
            }
            return sql.ToString();
        }

        /// <summary>
        /// 表组信息
        /// </summary>
        public struct TableGroupInfo
        {
            /// <summary>
            /// Key of the property grouping: the temporary table, the destination table and whether
            /// both are split tables.
            /// </summary>
            public string TempTableName;

            public string TableName;

            public bool IsSplitTable;

            /// <summary>
            /// Temporary table name without its split suffix, used to find the main table's
            /// variable.
            /// </summary>
            public string TempTableNameWithoutSuffix;

            public TableGroupInfo(string tempTableName, string tableName, bool isSplitTableName)
            {
                this.TempTableName = tempTableName;
                this.TableName = tableName;
                this.IsSplitTable = isSplitTableName;
                this.TempTableNameWithoutSuffix = tempTableName;
                if (IsSplitTable)
                {
                    // Drops exactly the last two characters, so TMP_A becomes TMP.
                    this.TempTableNameWithoutSuffix = this.TempTableName.Substring(0, this.TempTableName.Length - 2);
                }


            }

            public override int GetHashCode()
            {
                return string.Join("{0}|{1}|{2}", TempTableName, TableName, IsSplitTable).GetHashCode();
            }

            /// <summary>
            /// Two groups are equal when both table names match, ignoring case, and their split
            /// flags agree.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                var source = (TableGroupInfo)obj;
                return StringUtils.EqualsIgnoreCase(source.TempTableName, this.TempTableName)
                    && StringUtils.EqualsIgnoreCase(source.TableName, this.TableName) && source.IsSplitTable.Equals(this.IsSplitTable);
            }

            public override string ToString()
            {
                // Shows the temporary table name.
                return this.TempTableName;
            }
        }
    }
}
