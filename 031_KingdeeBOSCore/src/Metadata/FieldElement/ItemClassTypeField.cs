/*
 * Defines a combo field whose choices are the base-data forms that linked ItemClassField fields
 * may point to, together with per-form settings. The form list is kept in two shapes, the
 * comma-separated ItemClassList and RefBaseDataList, and GetItemClassList brings the two into
 * agreement. BuildEnumItems turns LookUpObjectList into the combo's enum items, using captions
 * from RefBaseDataList where they are set. BuildViewSQL turns the same list into SQL that merges
 * each form's table into one view, plus an _L view for multilingual names. Setting this field's
 * value clears every dependent ItemClassField, and Check reports a missing view name or an empty
 * form list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;

using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// Combo field whose enum items are not fixed: BuildEnumItems rebuilds them from
    /// LookUpObjectList, with each item's value being a FormId.
    /// </summary>
    [Serializable]
    public class ItemClassTypeField : ComboField
    {
        /// <summary>
        /// Delegates with an empty key so that both constructors run the same initialisation.
        /// </summary>
        public ItemClassTypeField() : this("") { }
        public ItemClassTypeField(string key)
            : base(key)
        {
            // Sets the values that the DefaultValue attributes declare, 15 for ElementType and
            // true for IgnoreBuildView, so a new field already holds its declared defaults.
            this.Editlen = 36;
            this.ElementType = 15;
            this.IgnoreBuildView = true;

            // Both lists start empty rather than null, because GetItemClassList, GetRefBaseData
            // and BuildEnumItems read Count from these lists or enumerate them without null
            // checks.
            LookUpObjectList = new List<LookUpObject>();
            RefBaseDataList = new List<ItemClassTypeRefBaseData>();
        }

        #region 属性
        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(15)]
        [SimpleProperty]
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
        /// 视图名
        /// </summary>
        [SimpleProperty]
        public string ViewName
        {
            get;
            set;
        }

        /// <summary>
        /// 过滤来源基础资料SQL语句时忽略建立视图
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public bool IgnoreBuildView { get; set; }
        #endregion

        /// <summary>
        /// After the base class stores the new value, finds every ItemClassField on the bill whose
        /// ControlFieldKey equals this Key, ignoring case, and which has a PropertyName, and sets
        /// each one to null. A dependent field in the same entity is cleared only on activeRow. A
        /// dependent field in any other entity is cleared on every row of that entity.
        /// </summary>
        internal override void SetFieldValue(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            base.SetFieldValue(model, activeRow, value);

            // 清空其他基础资料/类别字段
            var fields = model.BillBusinessInfo.GetFieldList()
                    .Where(p => p is Kingdee.BOS.Core.Metadata.FieldElement.ItemClassField // 必须是类别字段
                    && p.ControlFieldKey.EqualsIgnoreCase(this.Key) // 必须关联到当前类别字段
                    && !string.IsNullOrWhiteSpace(p.PropertyName)) // 必须指定属性名
                    .Select(p => p as Kingdee.BOS.Core.Metadata.FieldElement.ItemClassField);
            foreach (var item in fields)
            {
                if (item.EntityKey.EqualsIgnoreCase(this.EntityKey))
                {
                    // 只设置当前单据体类中的当前行
                    model.SetValue(item, activeRow, null);
                }
                else
                {
                    // A row in another entity has no link to activeRow, so the whole collection
                    // returned for item.Entity is walked and each of its rows is cleared.
                    var dynamicObjectCollection = model.GetEntityDataObject(item.Entity); // 注意: item.Entity, 得到的是单据包含集合实体

                    // 得到的为null，报错
                    foreach (var row in dynamicObjectCollection)
                    {
                        model.SetValue(item, row, null);
                    }
                }
            }
        }

        /// <summary>
        /// 类别列表
        /// </summary>
        /// <remarks>
        /// 多个类别以半角英文逗号","分隔
        /// </remarks>
        [SimpleProperty]
        public string ItemClassList { get; set; }

        /// <summary>
        /// 引用基础资料列表
        /// </summary>
        [CollectionProperty]
        public List<ItemClassTypeRefBaseData> RefBaseDataList { get; set; }

        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public List<string> GetItemClassList()
        {
            // When RefBaseDataList has entries, it wins: ItemClassList is rebuilt from the
            // FormIds. Only when the list is empty is ItemClassList split to create new entries.
            // Either way, the result is RefBaseDataList's FormIds in order, so calling this method
            // can change both properties. CheckRefBaseDataList calls it during metadata checking.
            List<string> lstFormId = new List<string>();
            if (RefBaseDataList.Count > 0)
            {
                // 基础资料数不为0，重置类别列表数据
                string[] array = RefBaseDataList.Select(p => p.FormId).ToArray();
                // Overwrites whatever ItemClassList held before, so the two shapes stay in step
                // once RefBaseDataList has entries. Duplicate FormIds are kept.
                this.ItemClassList = string.Join(",", array);
            }
            else if (!string.IsNullOrWhiteSpace(ItemClassList))
            {
                // 引用基础资料列表为空，若类别列表不为空，根据类别列表填充
                string[] itemClassIds = StringUtils.SplitRegex(ItemClassList, ",");
                // Each piece returned by the split becomes one entry with an empty Filter.
                // Example: ItemClassList "A,B" with no entries adds the entries A and B, returns
                // [A, B], and a later call rebuilds ItemClassList as "A,B".
                for (int i = 0; i < itemClassIds.Length; i++)
                {
                    this.RefBaseDataList.Add(new ItemClassTypeRefBaseData()
                    {
                        FormId = itemClassIds[i],
                        Filter = string.Empty
                    });
                }
            }

            // When both sources are empty, this yields an empty list, and CheckRefBaseDataList
            // raises its warning on that Count.
            foreach (var item in RefBaseDataList)
            {
                lstFormId.Add(item.FormId);
            }

            return lstFormId;
        }

        /// <summary>
        /// 获取指定基础资料的相关设置
        /// </summary>
        /// <param name="basedataFormId">基础资料内码</param>
        /// <returns></returns>
        public ItemClassTypeRefBaseData GetRefBaseData(string basedataFormId)
        {
            // Matches FormId case-insensitively. Returns the first matching entry, or null when no
            // entry has that FormId.
            return RefBaseDataList.FirstOrDefault(item => item.FormId.EqualsIgnoreCase(basedataFormId));
        }

        /// <summary>
        /// 查询项数据[动态属性]
        /// </summary>
        public List<Kingdee.BOS.Core.Metadata.LookUpObject> LookUpObjectList { get; set; }

        /// <summary>
        /// 引用基础资料对象[动态属性]
        /// </summary>
        public Dictionary<string, Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField> DicBaseData { get; set; }

        #region 建视图,建枚举值
        /// <summary>
        /// 收集相关信息建立一个枚举对象
        /// </summary>
        public void BuildEnumItems(int localeId)
        {
            // Builds a fresh enum object on each call and then replaces EnumObject, so items from
            // an earlier build do not carry over. It creates one item per lookup object, in
            // LookUpObjectList order.
            EnumObject enumObject = (EnumObject)new DynamicObject(Kingdee.BOS.Core.Metadata.EnumObject.EnumObjectType);
            EnumItem item;
            foreach (var mp in LookUpObjectList)
            {
                item = enumObject.Items.AddNew();
                item.Value = mp.FormId;

                // A caption set on the matching RefBaseDataList entry takes precedence. If the
                // entry is missing, its caption is null, or its caption text is blank, the lookup
                // object's own caption is used instead.
                var refbase = GetRefBaseData(mp.FormId);
                if (refbase != null && refbase.Caption != null && !string.IsNullOrWhiteSpace(refbase.Caption.ToString()))
                {
                    item.Caption = refbase.Caption;
                }
                else
                {
                    item.Caption = mp.Caption;
                }
            }

            // Stores the underlying DynamicObject, not the EnumObject wrapper.
            this.EnumObject = enumObject.DataEntity;
        }

        /// <summary>
        /// 生成视图建立SQL脚本
        /// </summary>
        /// <param name="dctRefBusiness">参考用BusinessInfo Key=FormId</param>
        /// <returns></returns>
        public List<string> BuildViewSQL(Dictionary<string, BusinessInfo> dctRefBusiness = null)
        {
            // No SQL is generated at all, not even the drop statements, when ViewName is blank or
            // LookUpObjectList is null or empty.
            List<string> lstSQLs = new List<string>();
            if (string.IsNullOrWhiteSpace(ViewName) || LookUpObjectList == null || LookUpObjectList.Count == 0)
            {
                return lstSQLs;
            }
            // Two builders run side by side: sbSql holds the main view with one row per base-data
            // record, and sbSqlLocale holds the _L view with per-locale names.
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbSqlLocale = new StringBuilder();

            // The statements are returned in this order: drop the main view, drop the _L view,
            // create the main view, create the _L view. The _L create is left out when no lookup
            // object has a multilingual name field. Each drop is guarded by an existence
            // check, so it can run whether or not the view already exists. Names and FormIds are
            // pasted in as raw text.
            sbSql.AppendLine().AppendFormat("IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') ", this.ViewName);
            sbSql.AppendLine().AppendFormat("DROP VIEW {0}; ", this.ViewName);
            lstSQLs.Add(sbSql.ToString());
            // Clearing the builder after its drop text has been captured lets the same builder be
            // reused for the CREATE statement.
            sbSql.Clear();

            sbSqlLocale.AppendLine().AppendFormat("IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}_L') ", this.ViewName);
            sbSqlLocale.AppendLine().AppendFormat("DROP VIEW {0}_L; ", this.ViewName);
            lstSQLs.Add(sbSqlLocale.ToString());
            sbSqlLocale.Clear();

            sbSql.AppendLine().AppendFormat("CREATE VIEW {0} AS (", this.ViewName);
            sbSqlLocale.AppendLine().AppendFormat("CREATE VIEW {0}_L AS (", this.ViewName);

            // These separators are empty for the first SELECT and become "UNION " afterwards, so
            // UNION appears only between SELECTs. They are tracked separately because a lookup
            // object adds a branch to the _L view only when its name field is multilingual.
            string unionAllStr = string.Empty;
            string unionLocaleStr = string.Empty;
            #region 构建视图
            // 通过UNION把各基础资料的主键ID/名称字段关联到同一个视图
            foreach (var lookMP in LookUpObjectList)
            {
                // refInfo stays null when no dictionary is passed or the dictionary has no entry
                // for this FormId. Every column below then falls back to its default literal or to
                // the lookup object's own column names.
                BusinessInfo refInfo = null;
                if (dctRefBusiness != null)
                {
                    dctRefBusiness.TryGetValue(lookMP.FormId, out refInfo);
                }

                // 主表SQL
                sbSql.AppendLine(unionAllStr).AppendFormat("SELECT {0} AS FITEMID, '{1}' AS FFormID, {2} AS FNUMBER, ",
                    lookMP.PkFieldName, lookMP.FormId, lookMP.NumberFieldName);

                // FMASTERID uses the form's MasterPKFieldName when one is set, and otherwise
                // repeats the primary key column. Either way, every branch of the UNION keeps the
                // same column list.
                if (refInfo != null && !string.IsNullOrWhiteSpace(refInfo.GetForm().MasterPKFieldName))
                {
                    sbSql.AppendFormat("{0} AS FMASTERID,", refInfo.GetForm().MasterPKFieldName);
                }
                else
                {
                    sbSql.AppendFormat("{0} AS FMASTERID,", lookMP.PkFieldName);
                }

                // 创建组织
                sbSql.Append(BuildFieldSQLForView(refInfo, refInfo != null ? refInfo.GetForm().CreateOrgFieldKey : null, "FCreateOrgId", "0")).Append(",");
                // 使用组织
                sbSql.Append(BuildFieldSQLForView(refInfo, refInfo != null ? refInfo.GetForm().UseOrgFieldKey : null, "FUseOrgId", "0")).Append(",");
                // 文档状态
                sbSql.Append(BuildFieldSQLForView(refInfo, refInfo != null ? refInfo.GetForm().DocumentStatusFieldKey : null, "FDocumentStatus", "'C'")).Append(",");
                // 禁用状态
                sbSql.Append(BuildFieldSQLForView(refInfo, "FForbidStatus", "'A'")).Append(",");
                // 创建、修改人
                sbSql.Append(BuildFieldSQLForView(refInfo, "FCREATORID", "0")).Append(",");
                // Each column comes out as either the form's physical field name or the default
                // literal, always under the same alias, so the UNION branches line up column for
                // column. Example: with no refInfo, this line yields "0 AS FMODIFIERID".
                sbSql.Append(BuildFieldSQLForView(refInfo, "FMODIFIERID", "0")).Append(",");
                // 建立创建修改日期
                sbSql.Append(BuildFieldSQLForView(refInfo, "FCREATEDATE", "TO_DATE('1993-08-08')")).Append(",");
                // This is the last column, so no comma follows it before FROM.
                sbSql.Append(BuildFieldSQLForView(refInfo, "FMODIFYDATE", "TO_DATE('1993-08-08')"));

                sbSql.AppendLine().AppendFormat("FROM {0} ", lookMP.TableName);
                // Adds a filter only when the form names a FormId column, keeping only rows whose
                // value there equals this lookup's FormId. Without that column, every row of the
                // table is included.
                if (refInfo != null && !string.IsNullOrWhiteSpace(refInfo.GetForm().FormIdFieldName))
                {
                    // 已指定FormId字段
                    sbSql.AppendLine().AppendFormat("WHERE {0} = '{1}' ", refInfo.GetForm().FormIdFieldName, lookMP.FormId);
                }

                // 语言SQL
                if (lookMP.NameFieldIsLocale == 1) // 名称字段是多语言字段时
                {
                    // The _L branch reads the lookup table with an _L suffix and exposes FPKID,
                    // the item id, FLOCALEID and the name. FDESCRIPTION is always a single space.
                    sbSqlLocale.AppendLine(unionLocaleStr).AppendFormat("SELECT FPKID, {0} AS FITEMID, FLOCALEID, {1} AS FNAME, ' ' AS FDESCRIPTION ",
                       lookMP.PkFieldName, lookMP.NameFieldName);
                    sbSqlLocale.AppendLine().AppendFormat("FROM {0}_L ", lookMP.TableName);
                    unionLocaleStr = "UNION ";
                }

                unionAllStr = "UNION ";
            }

            // Closes both CREATE statements, matching the "AS (" each one opened with, even if the
            // _L statement is dropped below.
            sbSql.Append("); ");
            sbSqlLocale.Append("); ");

            lstSQLs.Add(sbSql.ToString());
            // unionLocaleStr stays empty unless at least one lookup object had a multilingual
            // name. In that case the _L CREATE would have an empty body, so it is left out of the
            // result.
            if (!string.IsNullOrEmpty(unionLocaleStr))
            {
                lstSQLs.Add(sbSqlLocale.ToString());
            }
            #endregion

            return lstSQLs;
        }

        /// <summary>
        /// Overload for columns whose metadata key and output alias are the same name.
        /// </summary>
        private string BuildFieldSQLForView(BusinessInfo refBusinessInfo, string targFieldName, string defaultValue)
        {
            return BuildFieldSQLForView(refBusinessInfo, targFieldName, targFieldName, defaultValue);
        }

        /// <summary>
        /// Produces "&lt;source&gt; AS &lt;alias&gt;". The source is the physical FieldName when
        /// refBusinessInfo has a field under srcFieldKey with a non-blank FieldName, and the
        /// defaultValue text otherwise. Example: a form whose use-org field has FieldName FUSEORGID
        /// gives "FUSEORGID AS FUseOrgId"; with no such field, the result is "0 AS FUseOrgId".
        /// </summary>
        private string BuildFieldSQLForView(BusinessInfo refBusinessInfo, string srcFieldKey, string targFieldName, string defaultValue)
        {
            string sql = string.Empty;
            if (refBusinessInfo == null)
            {
                sql = string.Format("{0} AS {1}", defaultValue, targFieldName);
            }
            else
            {
                Field field = refBusinessInfo.GetField(srcFieldKey);
                if (field != null && !string.IsNullOrWhiteSpace(field.FieldName))
                {
                    sql = string.Format("{0} AS {1}", field.FieldName, targFieldName);
                }
                else
                {
                    sql = string.Format("{0} AS {1}", defaultValue, targFieldName);
                }
            }
            return sql;
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 获取指定内码的查询项
        /// </summary>
        /// <param name="formId">内码</param>
        /// <returns></returns>
        public LookUpObject GetLookUpObject(string formId)
        {
            // Returns null for a blank formId or for a null or empty list. Otherwise returns the
            // first lookup object whose FormId matches, ignoring case, or null if none matches.
            LookUpObject lookUpObject = null;
            if (string.IsNullOrWhiteSpace(formId) || LookUpObjectList == null || LookUpObjectList.Count == 0)
            {
                return lookUpObject;
            }

            lookUpObject = LookUpObjectList.FirstOrDefault(item => item.FormId.EqualsIgnoreCase(formId));

            return lookUpObject;
        }
        #endregion

        #region 元数据检查
        /// <summary>
        /// 元数据检测
        /// </summary>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Runs the base checks first and adds this field's results to the same result object.
            // The form-list check calls GetItemClassList, so checking can rewrite ItemClassList or
            // add entries to RefBaseDataList.
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
            CheckViewName(metadata, propertys, checkResult);
            CheckRefBaseDataList(metadata, propertys, checkResult);
            return checkResult;
        }

        /// <summary>
        /// 检查视图名设置
        /// </summary>
        private void CheckViewName(AbstractBusinessMetadata metadata,
            List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            // The check is skipped when the supplied property definitions do not include ViewName.
            // The definition is needed for the property's display name in the message.
            string propertyName = "ViewName";
            ElementProperty propertyDefine = null;
            if (!TryGetPropertyDefine(propertys, propertyName, out propertyDefine))
            {
                return;
            }

            // Suggested name shown in the message. Example: key F_Type gives V_Item_F_Type.
            string tipViewName = string.Format("V_Item_{0}", Key);
            if (string.IsNullOrWhiteSpace(ViewName))
            {
                // 必须设置{0}，用于合并各类别基础资料数据；建议格式{1}，请确保命名不冲突
                string errorInfo = string.Format(ResManager.LoadKDString("必须设置{0}，用于合并各类别基础资料数据；建议格式{1}，请确保命名不冲突", "002024030022830", SubSystemType.BASE), (propertyDefine.Name).ToString(), tipViewName);

                // A missing view name is reported as an Error, since BuildViewSQL returns no
                // statements without one.
                checkResult.Add(errorInfo, metadata.Id, (metadata.Name).ToString(),
                        this.Key, (this.Name).ToString(), propertyName, (propertyDefine.Name).ToString(),
                        PropertyCheckResultRow.CheckResultType.Error);
            }
        }

        /// <summary>
        /// 检查引用基础资料
        /// </summary>
        private void CheckRefBaseDataList(AbstractBusinessMetadata metadata,
            List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyName = "RefBaseDataList";
            ElementProperty propertyDefine = null;
            if (!TryGetPropertyDefine(propertys, propertyName, out propertyDefine))
            {
                return;
            }

            // An empty form list is reported only as a Warning, unlike the Error for a missing
            // view name.
            if (this.GetItemClassList().Count == 0)
            {
                // 必须设置{0}
                string errorInfo = string.Format(ResManager.LoadKDString("必须设置{0}", "002022030022829", SubSystemType.BASE), (propertyDefine.Name).ToString());
                checkResult.Add(errorInfo, metadata.Id, (metadata.Name).ToString(),
                        this.Key, (this.Name).ToString(), propertyName, (propertyDefine.Name).ToString(),
                        PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
        #endregion
    }

    /// <summary>
    /// 类别字段引用基础资料对象
    /// </summary>
    [Serializable]
    public class ItemClassTypeRefBaseData
    {
        /// <summary>
        /// 设计影响FormId
        /// </summary>
        [SimplePropertyAttribute(true)]
        public string FormId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [SimpleProperty]
        public LocaleValue Caption { get; set; }

        /// <summary>
        /// 查询过滤文本
        /// </summary>
        [SimpleProperty]
        public string Filter { get; set; }

        /// <summary>
        /// 引用的查询项对象 (动态属性) .转换时填充
        /// </summary>
        public LookUpObject LookUpObj { get; set; }

        /// <summary>
        /// 排除的属性Key列表
        /// </summary>
        public string RefPropertyKeys { get; set; }

        /// <summary>
        /// 指定排除属性
        /// </summary>
        [CollectionProperty]
        public List<RefPropertyElement> RefPropertyElements { get; set; }

        /// <summary>
        /// Caption starts as an empty LocaleValue, so BuildEnumItems can read its text without
        /// meeting null. Filter, RefPropertyElements and the other members start null.
        /// </summary>
        public ItemClassTypeRefBaseData()
        {
            this.Caption = new LocaleValue();
        }

        /// <summary>
        /// 构建排除的属性Key列表
        /// </summary>
        public void BuildRefPropertyKeys()
        {
            // Appends a comma after every Key, including the last, so keys A and B give "A,B,". A
            // null or empty list gives an empty string, so RefPropertyKeys is never null after
            // this call.
            string keys = string.Empty;
            if (RefPropertyElements != null && RefPropertyElements.Count > 0)
            {
                StringBuilder sbKeys = new StringBuilder();
                foreach (var item in this.RefPropertyElements)
                {
                    sbKeys.Append(item.Key).Append(",");
                }

                keys = sbKeys.ToString();
            }

            this.RefPropertyKeys = keys;
        }
    }
}
