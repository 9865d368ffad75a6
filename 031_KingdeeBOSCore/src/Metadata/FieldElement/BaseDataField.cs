/*
 * Models a form field whose value is a reference to a record of another form, and turns that
 * reference setup into query columns, runtime properties and display text. NumberProperty,
 * NameProperty and RefProperties map reference keys to properties of RefFormDynamicObjectType, and
 * LookUpObject supplies the source table, primary key, form id and isolation strategy. The
 * select-field builders use these to chain one or two joins per referenced column, and the value
 * getters and handle factories read and format the referenced values. A lazily built controller
 * takes part in select-field building, core-filter building and the lookup hooks. The
 * organisation-isolation helpers read the model and the active row to fill list-show and query
 * parameters. Static yes/no text maps keyed by culture LCID are shared by all instances.
 */
using Kingdee.BOS.Core.Base.BasedataController.Args;
using Kingdee.BOS.Core.BasedataController;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.ReportFilter;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using PropertyChangingEventArgs = Kingdee.BOS.Core.Designer.PropertyChangingEventArgs;
using Kingdee.BOS.Core.BasedataController.Args;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 资料字段
    /// </summary>
    [Serializable]
    public class BaseDataField : Field, ILookUpField
    {
        /// <summary>
        /// 后端业务控制器缓存
        /// </summary>
        [NonSerialized]
        private IBasedataController _controller;

        /// <summary>
        /// 请参见 RefDTOType
        /// </summary>
        private DTOType _refDTOType;

        /// <summary>
        /// 根据中文显示名称获取是否的多语言显示值
        /// </summary>
        /// <param name="yes">是,否</param>
        /// <returns></returns>
        private string GetYesNoTrans(bool yes)
        {
            var trans = "";
            if (yes)
            {
                // Looks up the cached text for the current culture's LCID. On a miss or an empty
                // entry it falls back to ResCacheManager.Yes and stores it under that LCID, so the
                // next call for the same culture is a plain dictionary hit. For example, a culture
                // not preloaded by InitTrans gets its entry written on the first call.
                _yesTrans.TryGetValue(System.Globalization.CultureInfo.CurrentCulture.LCID, out trans);
                if (trans.IsNullOrEmpty())
                {
                    trans = ResCacheManager.Yes;
                    _yesTrans[System.Globalization.CultureInfo.CurrentCulture.LCID] = trans;
                }
                return trans;
            }
            // Same cache-then-fill pattern for the "no" text. It uses the separate _noTrans map,
            // so yes and no entries for one LCID are filled independently.
            _noTrans.TryGetValue(System.Globalization.CultureInfo.CurrentCulture.LCID, out trans);
            if (trans.IsNullOrEmpty())
            {
                trans = ResCacheManager.No;
                _noTrans[System.Globalization.CultureInfo.CurrentCulture.LCID] = trans;
            }
            return trans;
        }

        /// <summary>
        /// 根据字段来源配置获取SelectField
        /// </summary>
        /// <param name="refFieldKey"></param>
        /// <param name="entityTable"></param>
        /// <returns>可为NULL</returns>
        public SelectField GetSelectRefField(string refFieldKey, EntityTable entityTable)
        {
            // Shortest overload. It defaults to reading the name property of a complex reference,
            // so a referenced base data shows its name rather than its number.
            return this.GetSelectRefField(refFieldKey, entityTable, true);
        }

        /// <summary>
        /// 根据字段来源配置获取SelectField
        /// </summary>
        /// <param name="refFieldKey"></param>
        /// <param name="entityTable"></param>
        /// <param name="useNameProperty">是否获取名称属性</param>
        /// <returns>可为NULL</returns>
        public SelectField GetSelectRefField(string refFieldKey, EntityTable entityTable, bool useNameProperty)
        {
            // Passes no BasePropertyField, so no display-type override applies and only
            // useNameProperty picks between the name and number columns.
            return this.GetSelectRefField(refFieldKey, entityTable, useNameProperty, null);
        }

        /// <summary>
        /// 根据字段来源配置获取SelectField
        /// </summary>
        /// <param name="refFieldKey"></param>
        /// <param name="entityTable"></param>
        /// <param name="useNameProperty">是否获取名称属性</param>
        /// <param name="basePropertyField"> 基础资料属性</param>
        /// <returns>可为NULL</returns>
        public SelectField GetSelectRefField(string refFieldKey, EntityTable entityTable, bool useNameProperty, BasePropertyField basePropertyField)
        {
            // Packs the flags into a build option. MergeTableAliases is not set here, so the alias
            // stem comes from whatever default the option type carries.
            var option = new SelectRefFieldBuildOption
            {
                UseNameProperty = useNameProperty,
                BasePropertyField = basePropertyField
            };
            return this.GetSelectRefField(refFieldKey, entityTable, option);
        }

        /// <summary>
        /// 根据字段来源配置获取SelectField
        /// </summary>
        /// <param name="refFieldKey"></param>
        /// <param name="entityTable"></param>
        /// <param name="option">构建控件配置</param>
        /// <returns>可为NULL</returns>
        private SelectField GetSelectRefField(string refFieldKey, EntityTable entityTable, SelectRefFieldBuildOption option)
        {
            // A blank key returns null instead of throwing, unlike the overload that takes a
            // BaseDataFieldRefProperty, which throws on a null argument.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(refFieldKey))
            {
                return null;
            }
            // The descriptor is looked up in RefProperties only. A key that resolves to nothing
            // there returns null before any table work is done.
            var property = this.RefProperties.GetProperty(refFieldKey);
            if (property == null)
            {
                return null;
            }
            // Resolves which dynamic type owns the property: the header type when the descriptor
            // names no entity or names the header, otherwise the item type of the named entry
            // collection.
            var refObjectType = GetRefObjectType(property, this.RefFormDynamicObjectType);
            // GetRefPropertyNameByKey checks NumberProperty and NameProperty before RefProperties.
            // The property name may therefore differ from the key itself.
            var refPropertyName = this.GetRefPropertyNameByKey(refFieldKey);
            DynamicProperty refProperty = null;
            // If the owning type lacks the property, refProperty stays null. Null matches neither
            // type test below, so the method ends with null.
            if (refObjectType.Properties.ContainsKey(refPropertyName))
            {
                refProperty = refObjectType.Properties[refPropertyName];
            }
            // A simple property needs one join, or two for a localized entry column.
            // RefFormDynamicObjectType is passed as the head type so the builder can tell whether
            // the property sits in an entry table.
            if (refProperty is ISimpleProperty)
            {
                return this.BuildSelectRefField(refFieldKey, entityTable, this.RefFormDynamicObjectType, refObjectType, refProperty, option);
            }
            // A complex property is itself a reference to further data. It needs a join to the
            // owning table plus a second join to the table of the data it points to.
            if (refProperty is IComplexProperty)
            {
                return this.BuildComplexSelectRefField(refFieldKey, entityTable, refObjectType, refProperty, option);
            }
            return null;
        }

        /// <summary>
        /// 获取指定dt类型的基础资料属性的链接字段
        /// </summary>
        /// <param name="refProperty"></param>
        /// <param name="entityTable"></param>
        /// <param name="dt"></param>
        /// <returns>可为NULL</returns>
        public SelectField GetSelectRefField(BaseDataFieldRefProperty refProperty, EntityTable entityTable, DynamicObjectType dt)
        {
            var option = new SelectRefFieldBuildOption
            {
                UseNameProperty = true
            };
            return this.GetSelectRefField(refProperty, entityTable, dt, option);
        }

        /// <summary>
        /// Variant for callers that already hold the descriptor and the dynamic type. Unlike the
        /// key-based overloads, it throws on a null descriptor and on a property name missing from
        /// the resolved type.
        /// </summary>
        public SelectField GetSelectRefField(BaseDataFieldRefProperty refProperty, EntityTable entityTable, DynamicObjectType dt, SelectRefFieldBuildOption option)
        {
            if (refProperty == null)
            {
                throw new ArgumentNullException("BaseDataFieldRefProperty");
            }
            // dt rather than RefFormDynamicObjectType is the root here, which lets multi-level
            // paths pass the type reached at the current level.
            var refObjType = GetRefObjectType(refProperty, dt);
            if (!refObjType.Properties.ContainsKey(refProperty.PropertyName))
            {
                throw new KDBusinessException("101", string.Format(ResManager.LoadKDString("基础资料“{0}”中不存在标识为“{1}”的属性。", "002022030034204", SubSystemType.BASEPLATFORM), this.Name, refProperty.PropertyName));
            }
            var prop = refObjType.Properties[refProperty.PropertyName];
            if (prop is ISimpleProperty)
            {
                // dt is passed as the head type, so the entry check inside BuildSelectRefField
                // compares against the caller's type.
                return this.BuildSelectRefField(refProperty.Key, entityTable, dt, refObjType, prop, option);
            }
            if (prop is IComplexProperty)
            {
                return this.BuildComplexSelectRefField(refProperty.Key, entityTable, refObjType, prop, option);
            }
            return null;
        }

        /// <summary>
        /// 构建简单属性类型的SelectField
        /// </summary>
        /// <param name="entityTable"></param>
        /// <param name="refFieldKey"></param>
        /// <param name="refProperty"></param>
        /// <param name="propType"></param>
        /// <returns></returns>
        private SelectLookUpField BuildSelectRefField(string refFieldKey, EntityTable entityTable, DynamicObjectType dtHead, DynamicObjectType dtEntity, DynamicProperty prop, SelectRefFieldBuildOption option)
        {
            // The property counts as multilingual when its type implements ILocaleValue. The
            // interface is matched by full name with case ignored.
            var localeType = prop.PropertyType.GetInterface(typeof(ILocaleValue).FullName, true);
            SelectLookUpField selField = null;
            // A multilingual column stored in an entry, where the head type differs from the
            // owning type, needs two joins: first the entry table, then its localized table on the
            // entry key. Every other case uses a single join.
            if (!dtHead.Equals(dtEntity) && localeType != null)
            {
                selField = new SelectComplexLookUpField
                {
                    ControlField = this
                };
            }
            else
            {
                selField = new SelectLookUpField();
            }          
            // Key and alias are built from the field key and the reference key. For example, Key
            // "FMat" and refFieldKey "FSpec" give the key "FMat.FSpec", and the column alias is
            // requested from the entity table under "FMat_FSpec".
            selField.Key = string.Format("{0}.{1}", this.Key, refFieldKey);
            selField.Caption = this.Name;
            selField.EntityTable = entityTable;
            selField.FieldName = entityTable.GetRefFieldAs(string.Format("{0}_{1}", this.Key, refFieldKey), this.Key);
            selField.LookUpField = this;                 
            // FullFieldName points at this field's own column in the host table, upper-cased. That
            // column holds the referenced id, which is the left side of the join.
            selField.FullFieldName = entityTable.TableNameAs + "." + this.FieldName.ToUpperInvariant();
            selField.Visible = Enu_SelectFieldVisble.All;
            selField.PropertyType = prop.PropertyType;
            selField.DispalyFieldName = LocaleHelper.GetColumnName(prop);

            selField.SrcTable = new Table();
            // refTableName is the table of the type that owns the property: the header table or an
            // entry table.
            var refTableName = LocaleHelper.GetTableName(dtEntity);
            // The alias stem follows the rules in GetTableNameAs_Level1, so repeated references to
            // the same table yield the same sub-table alias.
            var tableAs_level1 = this.GetTableNameAs_Level1(option, refTableName, refFieldKey);//取别名
            // First hop of the two-join case: the entry table, displaying the entry primary key as
            // a string. SrcTable2 then joins the entry's localized "_L" table on that same key and
            // displays the localized column.
            if (selField is SelectComplexLookUpField)
            {
                selField.SrcTable.TableName = refTableName;
                selField.SrcTable.TableNameAs = entityTable.GetSubTableAs(tableAs_level1);
                selField.PropertyType = typeof(string);
                selField.IsLocale = false;
                selField.DispalyFieldName = LocaleHelper.GetColumnName(dtEntity.PrimaryKey);

                var cselField = selField as SelectComplexLookUpField;
                cselField.SrcTable2 = new Table();
                // The localized table name is the base table name plus "_L". The alias takes the
                // same suffix, so for a base alias A the localized alias is "A_L".
                cselField.SrcTable2.TableName = refTableName + "_L";
                cselField.SrcTable2.TableNameAs = entityTable.GetSubTableAs(tableAs_level1) + "_L";
                cselField.SrcTable2.PkFieldName = LocaleHelper.GetColumnName(dtEntity.PrimaryKey);
                cselField.SrcTable2.PkFullFieldName = cselField.SrcTable2.TableNameAs + "." + cselField.SrcTable2.PkFieldName;
                cselField.IsLocale2 = true;
                cselField.DispalyFieldName2 = LocaleHelper.GetColumnName(prop);
            }
            else if (localeType != null)
            {
                // A localized header column joins the "_L" table directly. The value is exposed as
                // a string and IsLocale marks it for language-aware reading.
                selField.SrcTable.TableName = refTableName + "_L";
                selField.SrcTable.TableNameAs = entityTable.GetSubTableAs(tableAs_level1) + "_L";
                selField.PropertyType = typeof(string);
                selField.IsLocale = true;
            }
            else
            {
                // A plain column may be stored in a split sub-table. A table group appends a
                // suffix to both the name and the alias; for example, table "T_A" with group "G"
                // becomes "T_A_G", and its alias gets "_G" too.
                var tableGroup = LocaleHelper.GetTableGroup(prop);//取分表标识
                if (StringUtils.IsEmpty(tableGroup))
                {
                    selField.SrcTable.TableName = refTableName;
                    selField.SrcTable.TableNameAs = entityTable.GetSubTableAs(tableAs_level1);
                }
                else
                {
                    selField.SrcTable.TableName = string.Format("{0}_{1}", refTableName, tableGroup);
                    selField.SrcTable.TableNameAs = string.Format("{0}_{1}", entityTable.GetSubTableAs(tableAs_level1), tableGroup);
                }
                selField.IsLocale = false;
            }
            // In each branch SrcTable joins on the lookup object's primary-key column, and the
            // full name is alias-qualified, for example "alias.PK". LookUpObject must therefore be
            // set before this builder runs.
            selField.SrcTable.PkFieldName = this.LookUpObject.PkFieldName;
            selField.SrcTable.PkFullFieldName = selField.SrcTable.TableNameAs + "." + selField.SrcTable.PkFieldName;
            return selField;
        }

        /// <summary>
        /// 构建复合属性类型的SelectField
        /// </summary>
        /// <param name="entityTable"></param>
        /// <param name="refFieldKey"></param>
        /// <param name="refObjType"></param>
        /// <param name="prop"></param>
        /// <returns></returns>
        private SelectComplexLookUpField BuildComplexSelectRefField(string refFieldKey, EntityTable entityTable, DynamicObjectType dt, DynamicProperty prop, SelectRefFieldBuildOption option)
        {
            // A null option means no display override and the name column, the same defaults as
            // the shortest public overload.
            var basePropertyField = option != null ? option.BasePropertyField : null;
            var useNameProperty = option != null ? option.UseNameProperty : true;
            var selField = new SelectComplexLookUpField
            {
                Key = string.Format("{0}.{1}", this.Key, refFieldKey),
                ControlField = this,
                Caption = this.Name,
                EntityTable = entityTable,
                FieldName = entityTable.GetRefFieldAs(string.Format("{0}_{1}", this.Key, refFieldKey), this.Key),
                LookUpField = this,                
                FullFieldName = entityTable.TableNameAs + "." + this.FieldName.ToUpperInvariant(),
                Visible = Enu_SelectFieldVisble.All
            };


            selField.SrcTable = new Table();
            selField.SrcTable2 = new Table();
            // refObjType is the type the complex property points to, the second-level data whose
            // number or name is finally shown.
            var refObjType = (prop as IComplexProperty).ComplexPropertyType as DynamicObjectType;
            // The first-level display column is the column of the complex property itself, which
            // stores the second-level id used for the second join.
            selField.DispalyFieldName = LocaleHelper.GetColumnName(prop);

            #region 引用基础资料的表
            // Table of the type that owns the complex property: the referenced header or one of
            // its entries.
            var tableName = LocaleHelper.GetTableName(dt);
            var tableAs_level1 = this.GetTableNameAs_Level1(option, tableName, refFieldKey);//取别名
            selField.SrcTable.TableName = tableName;
            // With merged aliases the stem is used as is. Otherwise the table name is appended;
            // for example, stem "FMat.FGroup" and table "T_A" become "FMat.FGroup_T_A", which
            // keeps references through different owning tables apart.
            if (option != null && option.MergeTableAliases)
            {
                selField.SrcTable.TableNameAs = entityTable.GetSubTableAs(tableAs_level1);
            }
            else
            {
                selField.SrcTable.TableNameAs = entityTable.GetSubTableAs(string.Format("{0}_{1}", tableAs_level1, tableName));
            }
            // The split-table suffix is resolved from the property first, then from the matching
            // "_Id" properties of dt, as GetTableGroup describes.
            var tableGroup = this.GetTableGroup(refFieldKey, dt, prop);//取分表标识
            if (!tableGroup.IsNullOrEmptyOrWhiteSpace())
            {
                selField.SrcTable.TableName = selField.SrcTable.TableName + "_" + tableGroup;
                selField.SrcTable.TableNameAs = selField.SrcTable.TableNameAs + "_" + tableGroup;
            }
            // The first join keys on the lookup object's primary key, in the same way as the
            // simple-property builder.
            selField.SrcTable.PkFieldName = this.LookUpObject.PkFieldName;
            selField.SrcTable.PkFullFieldName = selField.SrcTable.TableNameAs + "." + selField.SrcTable.PkFieldName;
            #endregion

            #region 基础资料中的名称表（多语言表）
            // The second join targets the table of the second-level data. Its alias is the stem
            // plus "_" plus refFieldKey, and it is keyed by that type's primary-key column.
            selField.SrcTable2.TableName = LocaleHelper.GetTableName(refObjType);
            selField.SrcTable2.TableNameAs = entityTable.GetSubTableAs(string.Format("{0}_{1}", tableAs_level1, refFieldKey));
            selField.SrcTable2.PkFieldName = LocaleHelper.GetColumnName(refObjType.PrimaryKey);
            DynamicProperty refProp = null;
            // A display override applies only when the caller's BasePropertyField comes from
            // another BaseDataField and names SrcBaseDataDisplayType. If refObjType has no such
            // property, the name or number property is used instead, chosen by useNameProperty.
            if (basePropertyField != null && basePropertyField.SourceField is BaseDataField && !basePropertyField.SrcBaseDataDisplayType.IsNullOrEmptyOrWhiteSpace())
            {
                if (!refObjType.Properties.ContainsKey(basePropertyField.SrcBaseDataDisplayType))
                {
                    refProp = useNameProperty ? LocaleHelper.GetNameProperty(refObjType) : LocaleHelper.GetNumberProperty(refObjType);
                }
                else
                {
                    refProp = refObjType.Properties[basePropertyField.SrcBaseDataDisplayType];
                }
            }
            else
            {
                refProp = useNameProperty ? LocaleHelper.GetNameProperty(refObjType) : LocaleHelper.GetNumberProperty(refObjType);
            }
            // If no display property can be found, for example a type with no name property, the
            // whole select field is dropped and callers receive null.
            if (refProp == null)
            {
                return null;
            }
            // The localized "_L" table is joined only when the name column is wanted and it is
            // multilingual. The value then becomes a string, and IsLocale2 flags the second table
            // as language-aware.
            if (useNameProperty && refProp.PropertyType.GetInterface(typeof(ILocaleValue).FullName, true) != null)
            {
                selField.SrcTable2.TableName = selField.SrcTable2.TableName + "_L";
                selField.SrcTable2.TableNameAs = selField.SrcTable2.TableNameAs + "_L";
                selField.SrcTable2.PkFullFieldName = selField.SrcTable2.TableNameAs + "." + selField.SrcTable2.PkFieldName;
                selField.IsLocale2 = true;
                selField.PropertyType = typeof(string);
            }
            else
            {
                // Otherwise the second join stays on the base table, and the select field takes
                // the display property's own CLR type.
                selField.SrcTable2.PkFullFieldName = selField.SrcTable2.TableNameAs + "." + selField.SrcTable2.PkFieldName;
                selField.PropertyType = refProp.PropertyType;
            }
            selField.DispalyFieldName2 = LocaleHelper.GetColumnName(refProp);

            #endregion
            return selField;
        }

        #region 选择器高级引用属性构建
        /// <summary>
        /// 获取引用的动态属性所属的动态元数据类型
        /// </summary>
        /// <param name="refProperty"></param>
        /// <param name="dt">基础资料元数据对应的动态元数据类型</param>
        /// <returns></returns>
        private static DynamicObjectType GetRefObjectType(BaseDataFieldRefProperty refProperty, DynamicObjectType dt)
        {
            // The descriptor's EntityName must be empty, equal to dt's name ignoring case, or the
            // name of a collection property on dt. In the last case the entry item type is
            // returned.
            DynamicObjectType refObjType = null;
            if (StringUtils.IsEmpty(refProperty.EntityName) || StringUtils.EqualsIgnoreCase(dt.Name, refProperty.EntityName))
            {
                refObjType = dt;
            }
            else
            {
                var prop = dt.Properties[refProperty.EntityName] as ICollectionProperty;
                refObjType = prop.CollectionItemPropertyType as DynamicObjectType;
            }
            return refObjType;
        }

        /// <summary>
        /// 获取控件的主表的表名_级别1
        /// 当表名与主表的表名相同时直接取控件的主表，避免出现表名套表名例如“T_BD_MATERIAL.T_BD_MATERIALAUXPT_01_2.T_BD_MATERIALFINANCE_01_2.T_BD_MATERIALGROUP_01_2”
        /// </summary>
        /// <param name="option"></param>
        /// <param name="tableName"></param>
        /// <param name="refFieldKey"></param>
        private string GetTableNameAs_Level1(SelectRefFieldBuildOption option, string tableName, string refFieldKey)
        {
            //当表名与主表的表名相同时直接取控件的主表，避免出现表名套表名例如“T_BD_MATERIAL.T_BD_MATERIALAUXPT_01_2.T_BD_MATERIALFINANCE_01_2.T_BD_MATERIALGROUP_01_2”
            if (tableName.EqualsIgnoreCase(this.LookUpObject.TableName))
            {
                // A reference back into the lookup object's own table reuses the field key as the
                // alias stem. That stops aliases from nesting table after table along a chain.
                return this.Key;
            }
            //如果允许合并表名别名的话
            //扩展取别名规则，以获取更简洁的sql语句
            if (option != null && option.MergeTableAliases)
            {
                // With merging enabled, references through the same table share one alias. For
                // example, Key "FMat" and table "T_A" give "FMat.T_A" whichever reference key
                // asked for it.
                return string.Format("{0}.{1}", this.Key, tableName);
            }
            // The default stem is per reference key. For example, Key "FMat" and refFieldKey
            // "FGroup" give "FMat.FGroup".
            return string.Format("{0}.{1}", this.Key, refFieldKey);
        }
        #endregion

        /// <summary>
        /// Initializes new instance of BaseDataField.
        /// </summary>
        /// <returns></returns>
        public BaseDataField() : this("")
        {

        }

        /// <summary>
        /// Initializes new instance of BaseDataField.
        /// </summary>
        /// <param name="key">Field Identifier.</param>
        /// <returns></returns>
        public BaseDataField(string key) : base(key)
        {
            // The constructor sets the same defaults that the DefaultValue attributes on the
            // properties declare: condition "67", element type 13, find field "FNumber", display
            // field "FName", group editing 1 and single query 1. It also creates empty reference
            // collections so later lookups never meet null lists.
            this.LookUpType = 400;
            this.RefProperties = new BaseDataFieldRefPropertyCollection();
            this.ElementType = 13;
            this.ConditionType = "0";
            this.DefaultCondition = "67";
            this.SrcFindFieldName = "FNumber";
            this.SrcDisplayFieldName = "FName";
            this.AllowEditGroup = 1;
            this.RefPropertyKeys = new List<RefPropertyElement>();
            this.SingleForQuery = 1;            
            // Ensures the shared yes/no maps hold their preloaded entries before any instance
            // formats a boolean.
            InitTrans();
        }

        /// <summary>
        /// 初始化是\否 多语言信息
        /// </summary>
        private static void InitTrans()
        {
            // The maps are static, so each constructor calls this, but refilling happens only
            // while a map is null or empty. The static initializers create empty maps, so the
            // first construction loads three LCID entries. LCID 1033 gets the literals "Y"/"N" and
            // the other two get the ResCacheManager text.
            if (_yesTrans == null || _yesTrans.Count == 0)
            {
                _yesTrans = new LocaleValue();

                _yesTrans[2052] = ResCacheManager.Yes;
                _yesTrans[1033] = "Y";
                _yesTrans[3076] = ResCacheManager.Yes;
            }
            if (_noTrans == null || _noTrans.Count == 0)
            {
                _noTrans = new LocaleValue();

                _noTrans[2052] = ResCacheManager.No;
                _noTrans[1033] = "N";
                _noTrans[3076] = ResCacheManager.No;
            }
        }

        /// <summary>
        /// 设置缺省控制属性。
        /// 资料默认可输入，并支持名称匹配、编码匹配、快速输入。
        /// </summary>
        [SimpleProperty]
        [DefaultValue("67")]
        public override string DefaultCondition
        {
            // These overrides only attach serialization and default-value attributes. The stored
            // value stays in the base class.
            get { return base.DefaultCondition; }
            set { base.DefaultCondition = value; }
        }

        /// <summary>
        /// 获取类型
        /// </summary>
        [DefaultValue(13)]
        [SimpleProperty]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 控制类型。
        /// 当设置控制类型为不可输入，默认控制类型设置不可见时。
        /// </summary>
        [SimpleProperty]
        public override string ConditionType
        {
            get { return base.ConditionType; }
            set { base.ConditionType = value; }
        }        

        /// <summary>
        /// 根据功能控制注册码过滤功能控制属性
        /// </summary>
        /// <param name="funControl"></param>
        /// <returns></returns>
        protected override int FilterFunControl(int funControl)
        {
            // No extra filtering is applied here; the registered flags go through the base rule
            // unchanged.
            return base.FilterFunControl(funControl);
        }

        /// <summary>
        /// 是否支持分组
        /// </summary>
        [DefaultValue(0)]
        [SimpleProperty]
        public int SupportGroup { get; set; }

        /// <summary>
        /// 默认所有者身份
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int DefaultGroupCatalog { get; set; }

        /// <summary>
        /// 单次查询控件
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1)]
        public int SingleForQuery { get; set; }

        /// <summary>
        /// 分组编辑权限
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1)]
        public int AllowEditGroup { get; set; }
        /// <summary>
        /// 支持主数据多语言 
        /// </summary>
        [SimpleProperty]
        public int MulLanguage
        {
            // Read through isMulLanguage, where any nonzero value counts as enabled.
            get;set;
        }

        [SimpleProperty]
        public string ParentFormId { get; set; }

        [CollectionProperty]
        public List<AdvancedFilter> AdvancedFilters { set; get; }

        /// <summary>
        /// 分组显示类型： 
        /// -1 未设置 
        /// 0 列表 
        /// 1 树形
        /// </summary>
        [SimpleProperty]
        public int GroupDisplayType
        {
            get; set;
        }
        /// <summary>
        /// 分组控制：
        /// -1 未设置 
        /// 0 必须选择子分区 
        /// 1 父分区可选 
        /// 2 允许遍历搜索
        /// </summary>
        [SimpleProperty]
        public int GroupSortType
        {
        set; get;

        }
        /// <summary>
        /// 是否根据组织或使用组织过滤
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool FilterByOrg { get; set; }

        /// <summary>
        /// Is Multi-Language 
        /// </summary>
        /// <returns></returns>
        public bool isMulLanguage()
        {
            // Maps the integer setting to a flag. For example, 0 gives false, and 1 or any other
            // nonzero value gives true.
            return MulLanguage == 0 ? false : true;        
        }
        /// <summary>
        /// 获取当前资料字段的后端业务控制
        /// </summary>
        /// <returns></returns>
        public IBasedataController Controller
        {
            get
            {
                // The controller is created on first access and then reused. The backing field is
                // NonSerialized, so a deserialized field builds a fresh controller the next time
                // it is read.
                if (_controller == null)
                {
                    _controller = BuildController();
                }
                return _controller;
            }
        }

        /// <summary>
        /// 构建业务控制器
        /// </summary>
        /// <returns></returns>
        protected virtual IBasedataController BuildController()
        {
            // Resolution order: no lookup object or a blank ControllerClass gives the default
            // AbstractBasedataController. Otherwise the named type is resolved and instantiated.
            // An unresolved type, or any exception while resolving, creating or casting the
            // instance, also falls back to the default.
            IBasedataController controller = null;
            if (this.LookUpObject == null || string.IsNullOrWhiteSpace(this.LookUpObject.ControllerClass))
            {
                controller = new AbstractBasedataController();
            }
            else
            {
                try
                {
                    var type = TypesContainer.GetOrRegister(this.LookUpObject.ControllerClass);
                    if (type != null)
                    {
                        controller = (IBasedataController)Activator.CreateInstance(type);
                    }
                    else
                    {
                        controller = new AbstractBasedataController();
                    }
                }
                catch
                {
                    controller = new AbstractBasedataController();
                }
            }
            return controller;
        }

        /// <summary>
        /// 属性变更验证
        /// </summary>
        /// <param name="info"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override PropertyCheckResult PropertyChangingCheck(AbstractBusinessMetadata info, PropertyChangingEventArgs e)
        {
            var result = base.PropertyChangingCheck(info, e);
            // Blocks switching on the default owner catalog while grouping support is off. The
            // check runs after the base validation and adds to the same result.
            if (e.PropertyName.Equals("DefaultGroupCatalog") && (bool)e.Value && this.SupportGroup == 0)
            {
                result.AddErrorMsg("请首先勾选“支持分组”属性！");
            }
            return result;
        }

        /// <summary>
        /// 引用资料主键的动态属性
        /// </summary>
        [JsonIgnore]
        public DynamicProperty RefIDDynamicProperty { get; set; }

        /// <summary>
        /// 消除 属性变更 导致的连带属性变更
        /// </summary>
        /// <param name="field"></param>
        public override void RemoveBindingAction(Field field)
        {
            // After the base cleanup, the field key is removed from the take-base-data action's
            // parameter list, so a deleted field no longer receives values from this reference.
            base.RemoveBindingAction(field);
            //同时移除该 “资料字段” 包含的取值关系
            var actions = this.UpdateActions;
            if (actions == null)
            {
                return;
            }
            FormBusinessService rSrv = null;
            // The whole action list is scanned. The inner break stops only the parameter loop, so
            // when several actions list the key, rSrv ends as the last one, and only that action
            // is rewritten.
            foreach (var srv in actions)
            {
                if (srv.ActionId == FormBusinessService.ACTION_TakeBaseData)
                {
                    var lstPrms = srv.GetParameters();
                    for (int i = 0; lstPrms != null && i < lstPrms.Length; i++)
                    {
                        // 获取的内容，即为需要移除的字段
                        if (lstPrms[i] != null && lstPrms[i].Equals(field.Key, StringComparison.OrdinalIgnoreCase))
                        {
                            rSrv = srv;
                            break;
                        }
                    }
                }
            }
            if (rSrv != null)
            {
                // Rebuilds the list without the removed key. For example, parameters A, B, C with
                // field key "b" give "[A,C]", because the comparison ignores case. If every entry
                // is removed, only "[" remains and the parameters become "".
                var prms = "[";
                var lstPrms = rSrv.GetParameters();
                for (int i = 0; lstPrms != null && i < lstPrms.Length; i++)
                {
                    // 获取的内容，即为需要移除的字段
                    if (lstPrms[i] == null || !lstPrms[i].Equals(field.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        prms += lstPrms[i] + ",";
                    }
                }
                if (prms.Length <= 1)
                {
                    prms = "";
                }
                else
                {
                    prms = prms.Substring(0, prms.Length - 1) + "]";
                }
                rSrv.SetParameters(prms);
            }
        }

        /// <summary>
        /// 获取字段的属性类型
        /// </summary>
        /// <returns></returns>
        public override Type GetPropertyType()
        {
            // The field value type follows the referenced form's "Id" property, for example string
            // for text keys. When the referenced type is not yet known, long is assumed.
            if (this.RefFormDynamicObjectType != null)
            {
                var pirmaryKeyProp = this.RefFormDynamicObjectType.Properties["Id"];
                return pirmaryKeyProp.PropertyType;
            }
            else
            {
                return typeof(long);
            }
        }        

        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            // The base class produces the columns, and the controller may edit that same list in
            // place before it is returned.
            var fields = base.GetSelectFields(queryInfo, entityTable);
            //子类为了实现更精细化控制重写Controller的GetSelectField
            Controller.GetSelectFields(new GetSelectFieldsArgs(fields, this, queryInfo, entityTable));
            return fields;
        }

        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            // Without a lookup object nothing is registered, so DynamicProperty and
            // RefIDDynamicProperty stay unset. SetFieldValue and the other readers expect both.
            if (this.LookUpObject == null)
            {
                return;
            }
            // The reference attribute links the "_Id" property to the complex property through the
            // shared PropertyName.
            var refAttr = new ReferenceAttribute(this.PropertyName) { ReferenceObjectProperty = this.PropertyName };
            var attributes = this.GetPropertyAttribute();
            attributes.Add(refAttr);
            if (this.RefFormDynamicObjectType != null)
            {
                var pirmaryKeyProp = this.RefFormDynamicObjectType.Properties["Id"];
                var pirmaryKeyPropType = pirmaryKeyProp.PropertyType;
                object defaultValue = null;
                // String keys default to an empty string; any other key type gets a null default.
                if (pirmaryKeyPropType == typeof(string))
                {
                    defaultValue = string.Empty;
                }
                // The id property takes the field's property name plus "_Id". For example,
                // PropertyName "FMat" gives "FMat_Id", with the primary key's type and the field's
                // own attributes.
                this.RefIDDynamicProperty = dt.RegisterSimpleProperty(this.PropertyName + "_Id", pirmaryKeyPropType, defaultValue, false, attributes.ToArray());
            }
            // The complex property holds the loaded referenced object. Its alias is FieldName, and
            // it is registered whether or not RefFormDynamicObjectType was known.
            this.DynamicProperty = dt.RegisterComplexProperty(this.PropertyName, this.RefFormDynamicObjectType, false,
                new RefrenceObjectAttribute(),
                new DbIgnoreAttribute(),
                new SimplePropertyAttribute() { Alias = FieldName });
        }

        /// <summary>
        /// 设置值。
        /// </summary>
        [JsonIgnore]
        public DTOType RefDTOType
        {
            get { return _refDTOType; }
            set { _refDTOType = value; }
        }

        /// <summary>
        /// 注册属性。
        /// </summary>
        /// <param name="dt">数据元数据类型。</param>
        protected internal override void RegisterDTOProperty(DTOType dt)
        {
            // Like dynamic registration, this is skipped without a lookup object. The DTO property
            // is named by Key and typed by RefDTOType, which should be assigned first.
            if (this.LookUpObject == null)
            {
                return;
            }
            var refDTOType = this.RefDTOType;
            var complexProperty = new DTOComplexProperty
            {
                Name = this.Key,
                Type = refDTOType
            };
            dt.RegisterProperty(complexProperty);
        }
        /// <summary>
        /// 获取指定类型的动态分组对象
        /// </summary>
        /// <returns></returns>
        public virtual FormGroup GetFormGroup()
        {
            // The group carries this field's identity and edit permission. The group table name is
            // filled only when a lookup object exists, so it stays unset otherwise.
            var group = new FormGroup();
            group.Id = this.Id;
            group.GroupFieldKey = this.Key;
            if (this.LookUpObject != null)
            {
                group.GroupTableName = this.LookUpObject.TableName;
            }
            group.Name = this.Name;
            group.AllowEidt = this.AllowEditGroup;
            group.GroupField = this;
            return group;
        }

        /// <summary>
        /// 设置字段的值
        /// </summary>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // A null value clears both the object property and the id property, so they never
            // disagree.
            if (value == null)
            {
                this.DynamicProperty.SetValue(activeRow, null);
                this.RefIDDynamicProperty.SetValue(activeRow, null);
                return;
            }
            object id;
            // A ready-made referenced object is stored as is, and its "Id" entry becomes the id
            // value without touching the model.
            if (value is DynamicObject)
            {
                id = (value as DynamicObject)["Id"];
                this.DynamicProperty.SetValue(activeRow, value);
                this.RefIDDynamicProperty.SetValue(activeRow, id);
                return;
            }

            DynamicObject rvDyn = null;
            // Any other value is treated as a key and loaded through the model with the core
            // filter applied. For example, passing id 1001 stores the loaded object and the raw
            // 1001 as the id. If nothing matches, both properties are cleared.
            rvDyn = model.LoadFieldDataWithCoreFilter(this, value, activeRow);
            if (rvDyn != null)
            {
                this.DynamicProperty.SetValue(activeRow, rvDyn);
                if (activeRow != null)
                {
                    this.RefIDDynamicProperty.SetValue(activeRow, value);
                }
                else
                {
                    this.RefIDDynamicProperty.SetValue(activeRow, null);
                }
            }
            else
            {
                this.DynamicProperty.SetValue(activeRow, null);
                this.RefIDDynamicProperty.SetValue(activeRow, null);
            }
        }
        #region 根据获取的数据转变成对象execute
        /// <summary>
        /// 由于资料的数据集是通过IDataReader，效率最高的方法不是通过反射属性来设置值,二是通过动态程序集加载并编译好的IL语言设置值。
        /// 而这一类的委托最安全的实现参数是由object作为参数和返回值业务效率最高。
        /// </summary>
        /// <returns></returns>
        internal Func<IDataRow, object, string> GetFormatRefListValueHandle(string refPropertyKey)
        {
            // Builds the formatting delegate once per reference key, so formatting each row
            // touches only the value. Only RefProperties is searched here, so number and name keys
            // fall through to the plain ToString delegate.
            var refProperty = this.RefProperties.GetProperty(refPropertyKey);

            if (refProperty != null)
            {
                DynamicProperty rvp = null;
                // The header path checks the property and throws business error 101 when it is
                // missing. The entry path indexes the entry collection and its item type directly.
                if (StringUtils.IsEmpty(refProperty.EntityName) || StringUtils.EqualsIgnoreCase(this.RefFormDynamicObjectType.Name, refProperty.EntityName))
                {
                    if (!this.RefFormDynamicObjectType.Properties.ContainsKey(refProperty.PropertyName))
                    {
                        throw new KDBusinessException("101", string.Format(ResManager.LoadKDString("基础资料“{0}”中不存在标识为“{1}”的属性。", "002022030034204", SubSystemType.BASEPLATFORM), this.Name, refProperty.PropertyName));
                    }
                    rvp = this.RefFormDynamicObjectType.Properties[refProperty.PropertyName];
                }
                else
                {
                    var proEntity = this.RefFormDynamicObjectType.Properties[refProperty.EntityName] as ICollectionProperty;
                    rvp = (DynamicProperty)proEntity.CollectionItemPropertyType.Properties[refProperty.PropertyName];
                }

                // A property with a value map formats through the map's item names, so a stored
                // code shows its caption.
                var attr = LocaleHelper.GetValueMapAttribute(rvp);
                Func<IDataRow, object, string> func = null;
                if (attr != null)
                {
                    if (func == null)
                    {
                        func = (dr, value) =>
                        {
                            return attr.GetItemName(value);
                        };
                    }
                    return func;
                }
                // Booleans arrive from the reader as raw values compared as text with "1". For
                // example, 1 gives the Yes text, 0 gives No, and null gives an empty string.
                if (rvp.PropertyType.ToString() == "System.Boolean")
                {
                    return (dr, value) =>
                    {
                        if (value != null)
                        {
                            return (value.ToString() == "1") ? ResCacheManager.Yes : ResCacheManager.No;
                        }
                        return string.Empty;
                    };
                }

                // Other values: null gives empty, multilingual values use their ToString, and
                // dates keep only the date part in yyyy-MM-dd form.
                return (dr, value) =>
                {
                    if (value == null)
                    {
                        return string.Empty;
                    }
                    if (value is LocaleValue)
                    {
                        return value.ToString();
                    }
                    if (value is DateTime)
                    {
                        return ((DateTime)value).ToString("yyyy-MM-dd");
                    }
                    return value.ToString();
                };
            }
            // An unknown key still yields a delegate, so callers need no null check. It prints
            // ToString or "" for null.
            return (dr, value) =>
            {
                return value != null ? value.ToString() : "";
            };
        }

        /// <summary>
        /// 格式化表单中引用属性的取值。
        /// </summary>
        /// <param name="value">值。</param>
        /// <param name="refPropertyKey">引用属性标识。</param>
        /// <returns></returns>
        public string FormatRefListValue(object value, string refPropertyKey)
        {
            // Immediate form of the same formatting rules. It checks for a null value up front,
            // then resolves the property on every call.
            if (value == null)
            {
                return string.Empty;
            }
            var refProperty = this.RefProperties.GetProperty(refPropertyKey);
            if (refProperty != null)
            {
                DynamicProperty rvp = null;
                if (StringUtils.IsEmpty(refProperty.EntityName) || StringUtils.EqualsIgnoreCase(this.RefFormDynamicObjectType.Name, refProperty.EntityName))
                {
                    if (!this.RefFormDynamicObjectType.Properties.ContainsKey(refProperty.PropertyName))
                    {
                        throw new KDBusinessException("101", string.Format(ResManager.LoadKDString("基础资料“{0}”中不存在标识为“{1}”的属性。", "002022030034204", SubSystemType.BASEPLATFORM), this.Name, refProperty.PropertyName));
                    }
                    rvp = this.RefFormDynamicObjectType.Properties[refProperty.PropertyName];
                }
                else
                {
                    var proEntity = this.RefFormDynamicObjectType.Properties[refProperty.EntityName] as ICollectionProperty;
                    rvp = (DynamicProperty)proEntity.CollectionItemPropertyType.Properties[refProperty.PropertyName];
                }
                var attr = LocaleHelper.GetValueMapAttribute(rvp);
                if (attr != null)
                {
                    return attr.GetItemName(value);
                }
                if (rvp.PropertyType.ToString() == "System.Boolean")
                {
                    // The same textual "1" test as the delegate form decides between the Yes and
                    // No texts.
                    return value.ToString() == "1" ? ResCacheManager.Yes : ResCacheManager.No;
                }
                if (value is LocaleValue)
                {
                    return value.ToString();
                }
                if (value is DateTime)
                {
                    return ((DateTime)value).ToString("yyyy-MM-dd");
                }
                return value.ToString();
            }
            // An unknown key prints the raw value's ToString without formatting.
            return value.ToString();
        }

        /// <summary>
        /// 获取指定引用属性的值。
        /// </summary>
        /// <param name="basedataValue"></param>
        /// <param name="refPropertyKey"></param>
        /// <returns></returns>
        public object GetRefPropertyValue2(DynamicObject basedataValue, string refPropertyKey)
        {
            // Returns the raw referenced value without formatting. GetRefPropertyByKey also
            // accepts the number and name keys.
            if (basedataValue == null)
            {
                return null;
            }

            var refProperty = this.GetRefPropertyByKey(refPropertyKey);
            if (refProperty != null)
            {
                object value = null;
                if (StringUtils.IsEmpty(refProperty.EntityName) || StringUtils.EqualsIgnoreCase(this.RefFormDynamicObjectType.Name, refProperty.EntityName))
                {
                    // A header property is read by name from the object; the object's own type
                    // decides whether that name exists.
                    value = basedataValue[refProperty.PropertyName];
                }
                else
                {
                    // The named entity is an entry directly under the header. Only the first row
                    // is read, an empty collection returns null, and a property missing from the
                    // row type throws error 102.
                    if (basedataValue.DynamicObjectType.Properties.ContainsKey(refProperty.EntityName))
                    {
                        var collRefValue = basedataValue[refProperty.EntityName] as DynamicObjectCollection;
                        if (!ListUtils.IsEmpty(collRefValue))
                        {
                            //只取第一行进行判断。
                            if (!collRefValue.DynamicCollectionItemPropertyType.Properties.ContainsKey(refProperty.PropertyName))
                            {
                                throw new KDBusinessException("102", string.Format(ResManager.LoadKDString("不支持基础资料“{0}”中标识为“{1}“的实体中的属性标识为“{2}”的字段作为引用属性。", "002024000007252", SubSystemType.BASEPLATFORM), this.Name, refProperty.EntityName, refProperty.PropertyName));
                            }
                            value = collRefValue[0][refProperty.PropertyName];
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // Otherwise each header collection is searched for a first row whose type
                        // contains the named sub-entry. The first match is used. If no match is
                        // found, the value stays null.
                        foreach (var prop in basedataValue.DynamicObjectType.Properties)
                        {
                            if (prop is ICollectionProperty)
                            {
                                var refValueEntry = basedataValue[prop.Name] as DynamicObjectCollection;
                                //目标资料实体中存在指定的实体
                                if (!ListUtils.IsEmpty(refValueEntry) && refValueEntry.DynamicCollectionItemPropertyType.Properties.ContainsKey(refProperty.EntityName))
                                {
                                    var collRefValue = refValueEntry[0][refProperty.EntityName] as DynamicObjectCollection;
                                    if (!ListUtils.IsEmpty(collRefValue) && !collRefValue.DynamicCollectionItemPropertyType.Properties.ContainsKey(refProperty.PropertyName))
                                    {
                                        throw new KDBusinessException("102", string.Format(ResManager.LoadKDString("不支持基础资料“{0}”中标识为“{1}“的子单据体中的属性标识为“{2}”的字段作为引用属性。", "002024000008486", SubSystemType.BASEPLATFORM), this.Name, refProperty.EntityName, refProperty.PropertyName));
                                    }
                                    value = ListUtils.IsEmpty(collRefValue) ? null : collRefValue[0][refProperty.PropertyName];
                                    break;
                                }
                            }
                        }
                    }
                }
                return value;
            }
            else
            {
                // A key that is not a configured reference property is taken as a property name of
                // RefFormDynamicObjectType and read directly.
                DynamicProperty prop;
                if (this.RefFormDynamicObjectType.Properties.TryGetValue(refPropertyKey, out prop))
                {
                    return prop.GetValueFast(basedataValue);
                }
            }
            return null;
        }

        /// <summary>
        /// 通过动态植物动态类型获取返回数据实体属性值对象。
        /// </summary>
        /// <param name="dataEntityType"></param>
        /// <param name="refPropertyKey"></param>
        /// <returns></returns>
        internal Func<object, object> GetRefPropertyValue2Handle(IDataEntityType dataEntityType, string refPropertyKey)
        {
            // Delegate factory with the same resolution as GetRefPropertyValue2. Property lookup
            // happens once against dataEntityType, and each call only reads values.
            var refProperty = this.GetRefPropertyByKey(refPropertyKey);
            if (refProperty != null)
            {
                Func<object, object> func = null;
                if (StringUtils.IsEmpty(refProperty.EntityName) || StringUtils.EqualsIgnoreCase(this.RefFormDynamicObjectType.Name, refProperty.EntityName))
                {
                    if (!dataEntityType.Properties.ContainsKey(refProperty.PropertyName))
                    {
                        throw new KDBusinessException("101", string.Format(ResManager.LoadKDString("基础资料“{0}”中不存在标识为“{1}”的属性。", "002022030034204", SubSystemType.BASEPLATFORM), this.Name, refProperty.PropertyName));
                    }
                    var prop = dataEntityType.Properties[refProperty.PropertyName];
                    if (func == null)
                    {
                        // The header delegate returns null for a null object, then reads with
                        // GetValueFast.
                        func = o =>
                        {
                            if (o == null)
                            {
                                return null;
                            }
                            return prop.GetValueFast(o);
                        };
                    }
                    return func;
                }
                else
                {
                    var entryProp = dataEntityType.Properties[refProperty.EntityName] as ICollectionProperty;
                    var prop = entryProp.CollectionItemPropertyType.Properties[refProperty.PropertyName];
                    // The entry delegate reads only the first row of the entry collection and
                    // returns null when the collection is empty.
                    return o =>
                    {
                        DynamicObjectCollection collRefValue = entryProp.GetValueFast(o) as DynamicObjectCollection;//单据类型子实体
                        if (collRefValue.Count > 0)
                        {
                            return prop.GetValueFast(collRefValue[0]);
                        }
                        return null;
                    };
                }
            }
            else
            {
                // A key outside the configured descriptors falls back to a direct property of the
                // referenced type, again null-guarded.
                Func<object, object> func = null;
                DynamicProperty prop;
                if (this.RefFormDynamicObjectType.Properties.TryGetValue(refPropertyKey, out prop))
                {
                    if (func == null)
                    {
                        func = o =>
                        {
                            if (o == null)
                            {
                                return null;
                            }
                            return prop.GetValueFast((DynamicObject)o);
                        };
                    }
                    return func;
                }
            }
            // No match at all still returns a delegate, one that always yields null.
            return o =>
            {
                return null;
            };
        }

        /// <summary>
        /// 获取当前资料中的属性 类型
        /// </summary>
        /// <returns></returns>
        public DynamicProperty GetRefPropertyType(string refPropertyKey)
        {
            // Returns metadata rather than a value. Lookup goes from a header property, to an
            // entry on the header, to a sub-entry inside any header entry, and throws error 101 or
            // 102 when the final property is missing.
            var refProperty = this.GetRefPropertyByKey(refPropertyKey);
            if (refProperty != null)
            {
                DynamicProperty prop;
                if (StringUtils.IsEmpty(refProperty.EntityName) || StringUtils.EqualsIgnoreCase(this.RefFormDynamicObjectType.Name, refProperty.EntityName))
                {
                    if (!this.RefFormDynamicObjectType.Properties.ContainsKey(refProperty.PropertyName))
                    {
                        throw new KDBusinessException("101", string.Format(ResManager.LoadKDString("基础资料“{0}”中不存在标识为“{1}”的属性。", "002022030034204", SubSystemType.BASEPLATFORM), this.Name, refProperty.PropertyName));
                    }
                    prop = this.RefFormDynamicObjectType.Properties[refProperty.PropertyName];
                    return prop;
                }
                if (this.RefFormDynamicObjectType.Properties.ContainsKey(refProperty.EntityName))
                {
                    var proEntity = this.RefFormDynamicObjectType.Properties[refProperty.EntityName] as ICollectionProperty;
                    if (!proEntity.CollectionItemPropertyType.Properties.ContainsKey(refProperty.PropertyName))
                    {
                        throw new KDBusinessException("102", string.Format(ResManager.LoadKDString("不支持基础资料“{0}”中标识为“{1}“的实体中的属性标识为“{2}”的字段作为引用属性。", "002024000007252", SubSystemType.BASEPLATFORM), this.Name, refProperty.EntityName, refProperty.PropertyName));
                    }
                    prop = (DynamicProperty)proEntity.CollectionItemPropertyType.Properties[refProperty.PropertyName];
                    return prop;
                }
                else
                {
                    foreach (var proBill in this.RefFormDynamicObjectType.Properties)
                    {
                        if (proBill is ICollectionProperty)
                        {
                            var proEntry = (ICollectionProperty)proBill;
                            //资料实体中存在指定的实体
                            if (proEntry.CollectionItemPropertyType.Properties.ContainsKey(refProperty.EntityName))
                            {
                                var proRefEntity = proEntry.CollectionItemPropertyType.Properties[refProperty.EntityName] as ICollectionProperty;
                                if (!proRefEntity.CollectionItemPropertyType.Properties.ContainsKey(refProperty.PropertyName))
                                {
                                    throw new KDBusinessException("102", string.Format(ResManager.LoadKDString("不支持基础资料“{0}”中标识为“{1}“的子单据体中的属性标识为“{2}”的字段作为引用属性。", "002024000008486", SubSystemType.BASEPLATFORM), this.Name, refProperty.EntityName, refProperty.PropertyName));
                                }
                                prop = (DynamicProperty)proRefEntity.CollectionItemPropertyType.Properties[refProperty.PropertyName];
                                return prop;
                            }
                        }
                    }
                }
                // An EntityName found neither on the header nor inside any entry gives null.
                return null;
            }
            // Keys without a descriptor resolve as direct property names, guarded against an unset
            // referenced type.
            if (this.RefFormDynamicObjectType != null && this.RefFormDynamicObjectType.Properties.TryGetValue(refPropertyKey, out DynamicProperty refProp))
            {
                return refProp;
            }
            return null;
        }

        /// <summary>
        /// 根据计算需要获取当前资料中的属性值
        /// </summary>
        /// <param name="basedataValue"></param>
        /// <param name="refPropertyKey"></param>
        /// <returns></returns>
        public object GetRefPropertyValue2Calc(DynamicObject basedataValue, string refPropertyKey)
        {
            // Value prepared for calculations. A nested reference becomes its name value,
            // multilingual text becomes a string, mapped codes become item names, and a null
            // string becomes "". Booleans are left as booleans.
            BaseDataFieldRefProperty refProperty = this.GetRefPropertyByKey(refPropertyKey);
            if (basedataValue != null && refProperty != null)
            {
                object value = null;
                DynamicProperty refproperty = null;
                if (StringUtils.IsEmpty(refProperty.EntityName) || StringUtils.EqualsIgnoreCase(this.RefFormDynamicObjectType.Name, refProperty.EntityName))
                {
                    if (!this.RefFormDynamicObjectType.Properties.ContainsKey(refProperty.PropertyName))
                    {
                        throw new KDBusinessException("101", string.Format(ResManager.LoadKDString("基础资料“{0}”中不存在标识为“{1}”的属性。", "002022030034204", SubSystemType.BASEPLATFORM), this.Name, refProperty.PropertyName));
                    }
                    refproperty = this.RefFormDynamicObjectType.Properties[refProperty.PropertyName];
                    value = basedataValue[refProperty.PropertyName];
                }
                else
                {
                    // The entry collection is read by name with no presence check, so EntityName
                    // must name an entry on the referenced header. Only the first row is used, and
                    // an empty entry gives null.
                    var collRefValue = basedataValue[refProperty.EntityName] as DynamicObjectCollection;
                    if (collRefValue.Count > 0)
                    {
                        value = collRefValue[0][refProperty.PropertyName];
                        refproperty = collRefValue.DynamicCollectionItemPropertyType.Properties[refProperty.PropertyName];
                    }
                    else
                        return null;
                }
                // A nested reference object is reduced to its name property value. If that type
                // has no name property, the result is null.
                if (value is DynamicObject)
                {
                    var colDyn = value as DynamicObject;
                    refproperty = LocaleHelper.GetNameProperty(colDyn.DynamicObjectType);
                    if (refproperty == null)
                    {
                        value = null;
                    }
                    else
                    {
                        value = refproperty.GetValueFast(colDyn);
                    }
                }
                if (value is LocaleValue)
                {
                    value = value.ToString();
                }
                else
                {
                    var attr = LocaleHelper.GetValueMapAttribute(refproperty);
                    if (attr != null)
                    {
                        value = attr.GetItemName(value);
                    }
                    // A missing string value is normalised to "" so calculations receive text
                    // instead of null.
                    if (value == null && refproperty.PropertyType.ToString() == "System.String")
                    {
                        value = "";
                    }
                }
                return value;
            }

            return null;
        }

        /// <summary>
        /// 获取指定的引用基础资料属性
        /// </summary>
        /// <param name="basedataValue">基础资料的值</param>
        /// <param name="refPropertyKey">引用的资料属性标识，不区分大小写</param>
        /// <returns></returns>
        public object GetRefPropertyValue(DynamicObject basedataValue, string refPropertyKey)
        {
            // Delegates with an empty display-property name, so nested references show their name
            // property.
            return GetRefPropertyValue(basedataValue, refPropertyKey, string.Empty);
        }

        /// <summary>
        /// 获取指定的引用基础资料属性
        /// </summary>
        /// <param name="basedataValue">基础资料的值,如果为明细，需指定该明细</param>
        /// <param name="refPropertyKey">引用的资料属性标识，不区分大小写</param>
        /// <param name="basePropertyField"> 基础资料属性</param>
        /// <returns></returns>
        internal object GetRefPropertyValue(DynamicObject basedataValue, string refPropertyKey, BasePropertyField basePropertyField)
        {
            // The display override applies only when the BasePropertyField comes from a
            // BaseDataField and names a display type. Otherwise the default name display is used.
            if (basePropertyField != null && basePropertyField.SourceField is BaseDataField && !basePropertyField.SrcBaseDataDisplayType.IsNullOrEmptyOrWhiteSpace())
            {
                return GetRefPropertyValue(basedataValue, refPropertyKey, basePropertyField.SrcBaseDataDisplayType);
            }
            return GetRefPropertyValue(basedataValue, refPropertyKey, string.Empty);
        }

        /// <summary>
        /// 获取指定的引用基础资料属性
        /// </summary>
        /// <param name="basedataValue">基础资料的值,如果为明细，需指定该明细</param>
        /// <param name="refPropertyKey">引用的资料属性标识，不区分大小写</param>
        /// <param name="refDisplayPropertyName"> 引用资料显示名称属性名 </param>
        /// <returns></returns>
        public object GetRefPropertyValue(DynamicObject basedataValue, string refPropertyKey, string refDisplayPropertyName)
        {
            // Main display getter. It resolves the descriptor, reads the header value or the first
            // entry row's value, reduces nested references to a display value, then turns
            // booleans, multilingual text and mapped codes into display text.
            BaseDataFieldRefProperty refProperty = this.GetRefPropertyByKey(refPropertyKey);
            if (basedataValue != null && refProperty != null)
            {
                DynamicProperty refproperty = null;
                object value = null;
                if (StringUtils.IsEmpty(refProperty.EntityName) || StringUtils.EqualsIgnoreCase(this.RefFormDynamicObjectType.Name, refProperty.EntityName))
                {
                    if (!this.RefFormDynamicObjectType.Properties.ContainsKey(refProperty.PropertyName))
                    {
                        throw new KDBusinessException("101", string.Format(ResManager.LoadKDString("基础资料“{0}”中不存在标识为“{1}”的属性。", "002022030034204", SubSystemType.BASEPLATFORM), this.Name, refProperty.PropertyName));
                    }
                    refproperty = this.RefFormDynamicObjectType.Properties[refProperty.PropertyName];
                    value = basedataValue[refProperty.PropertyName];
                }
                else
                {
                    var collRefValue = basedataValue[refProperty.EntityName] as DynamicObjectCollection;
                    if (collRefValue.Count > 0)
                    {
                        value = collRefValue[0][refProperty.PropertyName];
                        refproperty = collRefValue.DynamicCollectionItemPropertyType.Properties[refProperty.PropertyName];
                    }
                    else
                    {
                        return null;
                    }
                }
                if (value is DynamicObject)
                {                    
                    var dyn = value as DynamicObject;
                    // With no display-property name, a nested reference shows its name property.
                    if (refDisplayPropertyName.IsNullOrEmptyOrWhiteSpace())
                    {
                        // 为空则按之前默认值实现
                        refproperty = LocaleHelper.GetNameProperty(dyn.DynamicObjectType);
                    }
                    else
                    {
                        // A requested display property missing from the nested type returns "" at
                        // once, skipping the formatting steps below.
                        if (!dyn.DynamicObjectType.Properties.ContainsKey(refDisplayPropertyName))
                        {
                            return "";  // 目前只处理 bill 与 基础资料关联，不判断基础资料关联基础资料
                        }
                        refproperty = dyn.DynamicObjectType.Properties[refDisplayPropertyName];
                    }

                    if (refproperty == null)
                    {
                        value = null;
                    }
                    else
                    {
                        // GetValue is used here rather than GetValueFast, for the nested object
                        // only.
                        value = refproperty.GetValue(dyn);
                    }
                }

                if (value is LocaleValue)
                {
                    value = value.ToString();
                }
                else if (value is Boolean)
                {
                    // Booleans use the per-culture cache. For example, true under a culture not
                    // preloaded first stores ResCacheManager.Yes for that LCID, then returns it.
                    value = (Boolean)value ? GetYesNoTrans(true) : GetYesNoTrans(false);
                }
                else
                {
                    var attr = LocaleHelper.GetValueMapAttribute(refproperty);
                    if (attr != null)
                    {
                        value = attr.GetItemName(value);
                    }
                    // A null value of a string property becomes "", matching the calculation
                    // getter.
                    if (value == null && refproperty.PropertyType.ToString() == "System.String")
                    {
                        value = "";
                    }
                }
                return value;
            }
            return null;
        }

        /// <summary>
        /// 获取指定的引用基础资料属性对象处理句柄
        /// </summary>
        /// <param name="dataEntityType"></param>
        /// <param name="refPropertyKey"></param>
        /// <returns></returns>
        internal Func<object, object> GetRefPropertyValueHandle(IDataEntityType dataEntityType, string refPropertyKey)
        {
            // Handle form without a display override.
            return GetRefPropertyValueHandle(dataEntityType, refPropertyKey, null);
        }

        /// <summary>
        /// 获取指定的引用基础资料属性
        /// </summary>
        /// <param name="dataEntityType">基础资料的数据类型</param>
        /// <param name="refPropertyKey">引用的资料属性标识，不区分大小写</param>
        /// <param name="basePropertyField">基础资料属性</param>
        /// <returns></returns>
        internal Func<object, object> GetRefPropertyValueHandle(IDataEntityType dataEntityType, string refPropertyKey, BasePropertyField basePropertyField)
        {
            // Unlike GetRefPropertyValue2Handle, an unconfigured key does not fall back to a
            // direct property; it gets a null-returning delegate.
            var refProperty = this.GetRefPropertyByKey(refPropertyKey);
            if (refProperty != null)
            {
                IDataEntityProperty prop = null;
                if (StringUtils.IsEmpty(refProperty.EntityName) || StringUtils.EqualsIgnoreCase(this.RefFormDynamicObjectType.Name, refProperty.EntityName))
                {
                    if (!dataEntityType.Properties.ContainsKey(refProperty.PropertyName))
                    {
                        throw new KDBusinessException("101", string.Format(ResManager.LoadKDString("基础资料“{0}”中不存在标识为“{1}”的属性。", "002022030034204", SubSystemType.BASEPLATFORM), this.Name, refProperty.PropertyName));
                    }
                    prop = dataEntityType.Properties[refProperty.PropertyName];
                    // The value converter is composed once per handle, then applied to each
                    // property value read.
                    Func<object, object> propValueHandle = GetPropertyValueHandle(prop, basePropertyField);
                    return o =>
                    {
                        if (o == null)
                        {
                            return null;
                        }
                        return propValueHandle(prop.GetValueFast(o));
                    };
                }
                else
                {
                    var entryProp = dataEntityType.Properties[refProperty.EntityName] as ICollectionProperty;
                    prop = entryProp.CollectionItemPropertyType.Properties[refProperty.PropertyName];
                    Func<object, object> propValueHandle = GetPropertyValueHandle(prop, basePropertyField);
                    // As in the other handles, entry properties read only the first row and return
                    // null when the collection is empty.
                    return o =>
                    {
                        DynamicObjectCollection collRefValue = entryProp.GetValueFast(o) as DynamicObjectCollection;//单据类型子实体
                        if (collRefValue.Count > 0)
                        {
                            return propValueHandle(prop.GetValueFast(collRefValue[0]));
                        }
                        return null;
                    };
                }
            }
            //用于返回空处理
            return o =>
            {
                return null;
            };
        }

        /// <summary>
        /// 获取属性值视图处理委托
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="basePropertyField"></param>
        /// <returns></returns>
        private Func<object, object> GetPropertyValueHandle(IDataEntityProperty prop, BasePropertyField basePropertyField = null)
        {
            // A complex property is first reduced to a chosen display property of the nested
            // object: the override from BasePropertyField if present, else its name property. A
            // simple property passes through unchanged.
            Func<object, object> complexPropertyValueHandle;
            if (prop is IComplexProperty)
            {
                // 一级资料属性
                if (basePropertyField != null && basePropertyField.SourceField is BaseDataField && !basePropertyField.SrcBaseDataDisplayType.IsNullOrEmptyOrWhiteSpace())
                {
                    var refObjType = (prop as IComplexProperty).ComplexPropertyType as DynamicObjectType;
                    if (!refObjType.Properties.ContainsKey(basePropertyField.SrcBaseDataDisplayType))
                    {
                        // 找不到对应特殊显示类型 时，仍然按原逻辑实现
                        prop = LocaleHelper.GetNameProperty(refObjType);
                    }
                    else
                    {
                        // 指定资料属性 获取引用资料属性取值 表达式 
                        prop = refObjType.Properties[basePropertyField.SrcBaseDataDisplayType];
                    }
                }
                else
                {
                    prop = LocaleHelper.GetNameProperty((prop as IComplexProperty).ComplexPropertyType as DynamicObjectType);
                }
                // A nested type without a usable display property gives a delegate that always
                // returns null.
                if (prop == null)
                {
                    return o =>
                    {
                        return null;
                    };
                }
                complexPropertyValueHandle = o =>
                {
                    if (o == null)
                    {
                        return null;
                    }
                    return prop.GetValueFast(o);
                };
            }
            else
            {
                complexPropertyValueHandle = o =>
                {
                    return o;
                };
            }
            // The value map is checked on the final property, which is the display property for
            // references. When a map is present, values are returned unchanged. Only unmapped
            // properties get the text and boolean conversion.
            ValueMapAttribute attr = LocaleHelper.GetValueMapAttribute((DynamicProperty)prop);
            if (attr == null)
            {
                return o =>
                {
                    object value = complexPropertyValueHandle(o);
                    if (value is LocaleValue)
                    {
                        value = value.ToString();
                    }
                    else if (value is bool)
                    {
                        // Booleans here use ResCacheManager directly rather than the per-culture
                        // yes/no cache.
                        value = (bool)value ? ResCacheManager.Yes : ResCacheManager.No;
                    }
                    return value;
                };
            }
            return o =>
            {
                var value = complexPropertyValueHandle(o);
                return value;
            };
        }

        #endregion

        /// <summary>
        /// 获取或设置基础资料类型，内置或外置
        /// </summary>
        public int LookUpType { get; set; }

        /// <summary>
        /// 源表单
        /// </summary>
        [SimpleProperty]
        public virtual string LookUpObjectID { get; set; }

        /// <summary>
        /// 值查找字段。
        /// 默认“FNumber”。
        /// </summary>
        [DefaultValue("FNumber")]
        [SimpleProperty]
        public virtual string SrcFindFieldName { get; set; }

        /// <summary>
        /// 显示关联的值字段。
        /// 默认“FName”。
        /// </summary>
        [DefaultValue("FName")]
        [SimpleProperty]
        public virtual string SrcDisplayFieldName { get; set; }

        /// <summary>
        /// 源基础资料中用于显示的字段的对应标识
        /// 对应值为基础资料字段 Key；
        /// 为空代表之前逻辑，注意不要用户手动赋值为空，如有需求请使用 "" 空值
        /// </summary>
        [SimpleProperty]
        public string SrcFormDisplayFieldKey { get; set; }

        /// <summary>
        /// Virtual switch that stays true in this class.
        /// </summary>
        public virtual bool SupportSetValueByNumber
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 隔离组织字段标识。
        /// </summary>
        [SimpleProperty]
        public string OrgFieldKey { get; set; }

        /// <summary>
        /// 获取或设置基础资料模式引用属性键序列。
        /// </summary>
        [CollectionProperty]
        public List<RefPropertyElement> RefPropertyKeys { get; set; }

        /// <summary>
        /// 获取或设置基础资料模式名称的引用属性。
        /// </summary>
        public BaseDataFieldRefProperty NameProperty
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置基础资料模式编码的引用属性。
        /// </summary>
        public BaseDataFieldRefProperty NumberProperty
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置基础资料模式的引用属性集合。
        /// </summary>
        public BaseDataFieldRefPropertyCollection RefProperties
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置引用资料的动态元数据类型。
        /// </summary>
        public DynamicObjectType RefFormDynamicObjectType
        {
            get;
            set;
        }

        /// <summary>
        /// 多单据(BOTP)时的过滤器
        /// </summary>
        [SimpleProperty]
        public string Filter { get; set; }

        /// <summary>
        /// 选择基础资料时就进行的对象过滤条件
        /// </summary>
        [SimpleProperty]
        public string FilterUICondition { get; set; }

        /// <summary>
        /// The referenced form's metadata. Select-field builders, list parameters and query
        /// parameters dereference it, and registration skips its work when it is null.
        /// </summary>
        public LookUpObject LookUpObject { get; set; }

        /// <summary>
        /// 返回所有引用属性
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetRefPropertyKeys()
        {
            // Keys come in a fixed order: number, name, then every RefProperties entry. A key
            // present both as number or name and in RefProperties appears twice.
            var keys = new List<string>();
            if (this.NumberProperty != null)
            {
                keys.Add(this.NumberProperty.Key);
            }
            if (this.NameProperty != null)
            {
                keys.Add(this.NameProperty.Key);
            }
            foreach (var prop in this.RefProperties)
            {
                keys.Add(prop.Key);
            }
            return keys;
        }

        /// <summary>
        /// 通过引用名称键返回引用资料实体中属性名称
        /// </summary>
        /// <param name="key">编码\引用键</param>
        /// <returns></returns>
        public string GetRefPropertyNameByKey(string key)
        {
            // Keys match ignoring case, and the number key wins over the name key when both are
            // equal. Other keys go to RefProperties.
            if (this.NumberProperty != null && StringUtils.EqualsIgnoreCase(this.NumberProperty.Key, key))
            {
                return this.NumberProperty.PropertyName;
            }
            else if (this.NameProperty != null && StringUtils.EqualsIgnoreCase(this.NameProperty.Key, key))
            {
                return this.NameProperty.PropertyName;
            }
            return this.RefProperties.GetPropertyName(key);
        }

        /// <summary>
        /// Same precedence as GetRefPropertyNameByKey, but it returns the whole descriptor.
        /// </summary>
        private BaseDataFieldRefProperty GetRefPropertyByKey(string key)
        {
            if (this.NumberProperty != null && StringUtils.EqualsIgnoreCase(this.NumberProperty.Key, key))
            {
                return this.NumberProperty;
            }
            else if (this.NameProperty != null && StringUtils.EqualsIgnoreCase(this.NameProperty.Key, key))
            {
                return this.NameProperty;
            }
            return this.RefProperties.GetProperty(key);
        }

        /// <summary>
        /// 获取字段长度描述
        /// </summary>
        /// <returns></returns>
        public override string GetFieldLengthDescription()
        {
            // A reference field has no column length of its own, so a placeholder is shown.
            return "--";
        }

        /// <summary>
        /// 获取多级引用基础资料属性 Select属性
        /// </summary>
        /// <param name="refProperty">当前资料引用相邻引用属性</param>
        /// <param name="entityTable">资料控件primary表控件</param>
        /// <param name="dt">当前资料路径资料类型</param>
        /// <returns></returns>
        public SelectField BuildNextLevelRefSelectField(BaseDataFieldRefProperty refProperty, EntityTable entityTable, DynamicObjectType dt)
        {
            // Builds one further hop of a multi-level reference path from the type reached so far.
            // Unlike GetSelectRefField, a complex property here always displays the number of the
            // next level.
            if (refProperty == null)
            {
                throw new ArgumentNullException("BaseDataFieldRefProperty");
            }
            DynamicObjectType refObjType;
            if (StringUtils.IsEmpty(refProperty.EntityName) || StringUtils.EqualsIgnoreCase(dt.Name, refProperty.EntityName))
            {
                refObjType = dt;
            }
            else
            {
                var prop = dt.Properties[refProperty.EntityName] as ICollectionProperty;
                refObjType = prop.CollectionItemPropertyType as DynamicObjectType;
            }
            if (!refObjType.Properties.ContainsKey(refProperty.PropertyName))
            {
                throw new KDBusinessException("101", string.Format(ResManager.LoadKDString("基础资料“{0}”中不存在标识为“{1}”的属性。", "002022030034204", SubSystemType.BASEPLATFORM), this.Name, refProperty.PropertyName));
            }
            var prop1 = refObjType.Properties[refProperty.PropertyName];
            if (prop1 is ISimpleProperty)
            {
                // No build option is passed, so the simple builder uses the default
                // Key.refFieldKey alias stem.
                return this.BuildSelectRefField(refProperty.Key, entityTable, dt, refObjType, prop1, null);
            }
            else if (prop1 is IComplexProperty)
            {
                return this.BuildNextLevelComplexSelectRefField(refProperty.Key, entityTable, refObjType, prop1);
            }
            return null;
        }

        private SelectComplexLookUpField BuildNextLevelComplexSelectRefField(string refFieldKey, EntityTable entityTable, DynamicObjectType dt, DynamicProperty prop)
        {
            var selField = new SelectComplexLookUpField
            {
                Key = $"{Key}.{refFieldKey}",
                ControlField = this,
                Caption = Name,
                EntityTable = entityTable,
                FieldName = entityTable.GetRefFieldAs($"{Key}_{refFieldKey}", Key),
                LookUpField = this,
                FullFieldName = entityTable.TableNameAs + "." + FieldName.ToUpperInvariant(),
                Visible = Enu_SelectFieldVisble.All,
                SrcTable = new Table(),
                SrcTable2 = new Table()
            };
            var refObjType = (prop as IComplexProperty).ComplexPropertyType as DynamicObjectType;
            selField.DispalyFieldName = LocaleHelper.GetColumnName(prop);
            #region 引用基础资料的表
            var tableName = LocaleHelper.GetTableName(dt);
            // At this level the alias stem is the field key when the table is the lookup object's
            // own table, and otherwise the bare reference key. No table-group suffix is applied.
            var tableAs_level1 = tableName.EqualsIgnoreCase(LookUpObject.TableName) ? Key : refFieldKey;//取别名
            selField.SrcTable.TableName = tableName;
            selField.SrcTable.TableNameAs = entityTable.GetSubTableAs(tableAs_level1);
            selField.SrcTable.PkFieldName = LookUpObject.PkFieldName;
            selField.SrcTable.PkFullFieldName = $"{selField.SrcTable.TableNameAs}.{selField.SrcTable.PkFieldName}";
            #endregion

            #region 基础资料中的名称表（多语言表）
            selField.SrcTable2.TableName = LocaleHelper.GetTableName(refObjType);
            // For example, stem "FGroup" and refFieldKey "FGroup" make the second alias from
            // "FGroup_FGroup". This join is never switched to a localized table.
            selField.SrcTable2.TableNameAs = entityTable.GetSubTableAs($"{tableAs_level1}_{refFieldKey}");
            selField.SrcTable2.PkFieldName = LocaleHelper.GetColumnName(refObjType.PrimaryKey);
            selField.SrcTable2.PkFullFieldName = $"{selField.SrcTable2.TableNameAs}.{selField.SrcTable2.PkFieldName}";
            // The number property is always shown. A next-level type without one drops the select
            // field and returns null.
            var numberProp = LocaleHelper.GetNumberProperty(refObjType);
            if (numberProp == null)
            {
                return null;
            }
            selField.PropertyType = numberProp.PropertyType;
            selField.DispalyFieldName2 = LocaleHelper.GetColumnName(numberProp);
            #endregion
            return selField;
        }

        /// <summary>
        /// 获取资料类型的表分组标识表名后缀
        /// </summary>
        /// <param name="refFieldKey"></param>
        /// <param name="dt"></param>
        /// <param name="prop"></param>
        /// <returns></returns>
        private string GetTableGroup(string refFieldKey, DynamicObjectType dt, DynamicProperty prop)
        {
            //判断子属性是否需要分表
            var tableGroup = LocaleHelper.GetTableGroup(prop);//取分表标识
            // Split-table lookup order: the property's own group, then dt's "<refFieldKey>_Id"
            // property, then dt's "<property name>_Id" property. For example, refFieldKey "FGroup"
            // first tries "FGroup_Id".
            if (tableGroup.IsNullOrEmptyOrWhiteSpace())
            {
                //优先获取 基础资料字段引用属性对象（refFieldKey）通过Id关联的父属性对象 的 分表标识
                var refIdPropName = refFieldKey + "_Id";
                if (dt.Properties.ContainsKey(refIdPropName))
                {
                    var refIdProp = dt.Properties[refIdPropName];
                    tableGroup = LocaleHelper.GetTableGroup(refIdProp);
                }
                if (tableGroup.IsNullOrEmptyOrWhiteSpace() && !((DynamicMetadata)prop).Name.IsNullOrEmptyOrWhiteSpace())
                {
                    //其次获取 基础资料字段对象 通过Id关联的父属性对象 的 分表标识
                    refIdPropName = ((DynamicMetadata)prop).Name + "_Id";
                    if (dt.Properties.ContainsKey(refIdPropName))
                    {
                        var refIdProp = dt.Properties[refIdPropName];
                        tableGroup = LocaleHelper.GetTableGroup(refIdProp);
                    }
                }
            }
            return tableGroup;
        }

        /// <summary>
        /// 获取基础资料用于列表选择的类元素控件
        /// </summary>
        /// <param name="activeRow"></param>
        /// <returns></returns>
        public virtual DynamicFormShowParameter GetLookUpListParameter(IDynamicFormModel model, DynamicObject activeRow)
        {
            // The message is formatted before the check, and a missing lookup object stops the
            // list with business error 101.
            DynamicFormShowParameter ret = null;
            string message = string.Format(ResManager.LoadKDString("{0}没有正确配置指向的基础资料，无法显示列表！", "002022030016624", SubSystemType.BASEPLATFORM), this.Name.ToString());
            if (this.LookUpObject == null)
            {
                throw new KDBusinessException("101", message);
            }
            ret = new ListShowParameter();
            ((ListShowParameter)ret).SingleForQuery = this.IsSingleForQuery(model);
            // List settings such as isolation organisation, core filter, form id and size are
            // filled by AddListParameter.
            this.AddListParameter(model, activeRow, (ListShowParameter)ret, this.LookUpObject);

            return ret;
        }

        public virtual DynamicFormShowParameter GetFilterLookUpListParameter(string controlkey, IDynamicFormModel model, DynamicObject activeRow)
        {
            // The control key is not forwarded here; the ordinary list parameter is built.
            return this.GetLookUpListParameter(model, activeRow);
        }

        /// <summary>
        /// 判断单次查询，更改为业务时，必须为0
        /// </summary>
        /// <returns></returns>
        public int IsSingleForQuery(IDynamicFormModel model)
        {
            // Multiple selection per query is allowed only for distributed base data outside bill
            // models. For example, a Distribute strategy in a non-bill model with SingleForQuery 1
            // returns 1, while any other strategy returns 0.
            if (this.LookUpObject != null)
            {
                if (this.LookUpObject.StrategyType != Enu_BaseDataStrategyType.Distribute)
                {
                    return 0;
                }
            }

            if(model is IBillModel)
            {
                return 0;
            }
            return this.SingleForQuery;
        }
        #region 引用控件默认值
        /// <summary>
        /// 添加引用基础资料的列表选择的类元素控件
        /// </summary>
        /// <param name="para"></param>
        /// <param name="lookUpObject"></param>
        protected virtual void AddListParameter(IDynamicFormModel model, DynamicObject activeRow, ListShowParameter para, LookUpObject lookUpObject, string controlKey = "")
        {
            // Only isolation strategies trigger the organisation lookup. The lookup object is
            // handed to the strategy check only when a control key is given.
            para.IsLookUp = true;//控件类表发需要检查组织隔离参数
            if (this.CheckOrgSeprStrategyType(model, activeRow, controlKey.IsNullOrEmptyOrWhiteSpace() ? null : lookUpObject))
            {
                // "0" stands for no organisation found. ReadUseOrgId replaces it only when an
                // organisation field on the row supplies an id.
                string orgid = "0";
                this.ReadUseOrgId(model, activeRow, ref orgid);
                if (model is ICommonFilterModel)
                {
                    this.SetFilterUserOrgId(model, para, orgid);
                }
                else if (para.IsIsolationOrg)
                {
                    // Outside filter models, an isolating list uses the row's organisation, or the
                    // current organisation when none was read.
                    para.UseOrgId = (orgid == "0") ? model.Context.CurrentOrganizationInfo.ID : Convert.ToInt64(orgid);
                }
            }
            // The controller builds the core filter, so custom controllers restrict which records
            // the list shows.
            para.ListFilterParameter.Filter = this.Controller.BuildCoreFilter(new BuildCoreFilterArgs(model, this, activeRow, controlKey));
            para.FormId = lookUpObject.FormId;
            para.Height = 600;
            para.Width = 800;
            // The list opens under a fixed permission item id; this string is passed as is.
            para.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
        }

        /// <summary>
        /// 为控件设置过滤条件。
        /// </summary>
        /// <param name="model">模型。</param>
        /// <param name="para">列表控件对象。</param>
        /// <param name="orgId">组织隔离字段值。</param>
        private void SetFilterUserOrgId(IDynamicFormModel model, ListShowParameter para, string orgId)
        {
            // Starts from the organisations chosen on the filter model. If the user picked any,
            // those win and nothing else is derived.
            var cFModel = model as ICommonFilterModel;
            para.UseOrgId = cFModel.IsolationOrgId;
            para.MutilListUseOrgId = cFModel.MutilIsolationOrgIds;
            // 在用户指定组织隔离的情况下,不传递组织隔离字段值，列表过滤按按用户指定的组织隔离字段过滤
            if (para.UseOrgId != 0 || !string.IsNullOrEmpty(para.MutilListUseOrgId))
            {
                return;
            }
            // An organisation read from the row is appended to the comma-separated list, or starts
            // it when the list is empty.
            if (orgId != "0")
            {
                if (para.MutilListUseOrgId != null && para.MutilListUseOrgId.Length > 0)
                {
                    para.MutilListUseOrgId = para.MutilListUseOrgId + "," + orgId;
                }
                else
                {
                    para.MutilListUseOrgId = orgId;
                }
            }
            else if (!this.OrgFieldKey.IsNullOrEmpty())
            {
                Field orgField = null;
                if (!string.IsNullOrWhiteSpace(this.OrgFieldKey))
                {
                    orgField = model.BillBusinessInfo.GetField(this.OrgFieldKey);
                }
                if (orgField != null)
                {
                    if (orgField is MulBaseDataField)
                    {
                        if (model.GetValue(this.OrgFieldKey) is DynamicObjectCollection mulValues && mulValues.Count > 0)
                        {
                            foreach (var dyn in mulValues)
                            {
                                if (para.MutilListUseOrgId == null || para.MutilListUseOrgId.Length == 0)
                                {
                                    para.MutilListUseOrgId = dyn[orgField.PropertyName + "_Id"].ToString();
                                }
                                else
                                {
                                    para.MutilListUseOrgId = para.MutilListUseOrgId + "," + dyn[orgField.PropertyName + "_Id"].ToString();
                                }
                            }
                        }
                    }
                    else if (orgField is BaseDataField)
                    {
                        // A single organisation reference supplies its Id. Without one, the first
                        // isolation organisation is used, and it is reset to 0 in report filters
                        // when the user's organisations do not include it.
                        if (model.GetValue(this.OrgFieldKey) is DynamicObject dynOrg && dynOrg["Id"] != null)
                        {
                            para.UseOrgId = (long)dynOrg["Id"];
                        }
                        else if (cFModel.IsolationOrgList != null && cFModel.IsolationOrgList.Count > 0)
                        {
                            para.UseOrgId = cFModel.IsolationOrgList[0];
                            if (para.UseOrgId != 0 && model is ISysReportFilterModelService)
                            {
                                var users = (model as ISysReportFilterModelService).GetUserOrg().Select(o => o.Id).ToList();
                                if (users.All(o => o != para.UseOrgId))
                                {
                                    para.UseOrgId = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other field type is read as a comma-separated id text. For report
                        // filters it is intersected with the user's organisations, and an empty
                        // intersection clears it to null.
                        para.MutilListUseOrgId = model.GetValue(this.OrgFieldKey) as string;
                        if (!para.MutilListUseOrgId.IsNullOrEmptyOrWhiteSpace() && model is ISysReportFilterModelService)
                        {
                            var ids = para.MutilListUseOrgId.Split(',').ToList();
                            var users = (model as ISysReportFilterModelService).GetUserOrg().Select(o => o.Id.ToString()).ToList();
                            var strIds = ids.Intersect(users).ToList();
                            if (strIds.Count > 0)
                            {
                                para.MutilListUseOrgId = string.Join(",", strIds);
                            }
                            else
                            {
                                para.MutilListUseOrgId = null;
                            }
                        }
                    }
                }
            }
            else if (cFModel.IsolationOrgList != null && cFModel.IsolationOrgList.Count > 0)
            {
                // Without an organisation field, the first isolation organisation is used, with
                // the same user-organisation check for report filters.
                para.UseOrgId = cFModel.IsolationOrgList[0];
                if (para.UseOrgId != 0 && model is ISysReportFilterModelService)
                {
                    var users = (model as ISysReportFilterModelService).GetUserOrg().Select(o => o.Id).ToList();
                    if (users.All(o => o != para.UseOrgId))
                    {
                        para.UseOrgId = 0;
                    }
                }
            }
            // If nothing set an organisation, the list falls back to the current organisation, so
            // a filter list is never left with no isolation.
            if (para.UseOrgId == 0 && para.MutilListUseOrgId.IsNullOrEmpty())
            {
                para.UseOrgId = model.Context.CurrentOrganizationInfo.ID;
            }
        }

        /// <summary>
        /// 读取当前资料所参照的组织隔离的字段的值
        /// 1.有组织隔离字段的话读取组织隔离字段的值
        /// 2.如果组织隔离的字段的值为0， 读取业务数据当前所在组织的值
        /// 3.再如果没有从业务数据获取组织隔离字段值的话，读取当前界面的组织的值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <param name="orgId"></param>
        private void ReadUseOrgId(IDynamicFormModel model, DynamicObject activeRow, ref string orgId)
        {
            //如果model是命令筛选界面就不用卡null值了，后面读实体值不会用到的
            if (model is ICommonFilterModel)
            {
                // Filter models and rows that are not yet available leave orgId at its incoming
                // value, usually "0".
                return;
            }
            if (activeRow == null)
            {
                return;
            }
            string message = "";
            Field orgField = null;
            if (!string.IsNullOrWhiteSpace(this.OrgFieldKey))
            {
                orgField = model.BillBusinessInfo.GetField(this.OrgFieldKey);
            }
            // Only an organisation field that is itself a reference field is read. Other field
            // types leave orgId unchanged.
            if (orgField != null && orgField is BaseDataField)
            {
                var osDynRow = this.GetDynamicRow(model, activeRow);
                object dyOrg = osDynRow.GetFieldValue(orgField.Key);
                object orgIdObj;
                // For a wrapped reference row, the active object's declared primary key is
                // preferred, then its "Id" property, then the wrapper's Id.
                if (dyOrg is BaseFieldDynamicRow)
                {
                    var dyOrgActive = ((BaseFieldDynamicRow)dyOrg).ActiveObject;
                    orgIdObj = (dyOrg as dynamic).Id;
                    if (dyOrgActive != null)
                    {
                        if (!dyOrgActive.DynamicObjectType.PrimaryKey.IsNullOrEmptyOrWhiteSpace())
                        {
                            orgIdObj = dyOrgActive[dyOrgActive.DynamicObjectType.PrimaryKey];
                        }
                        else if (dyOrgActive.DynamicObjectType.Properties.ContainsKey("Id"))
                        {
                            orgIdObj = dyOrgActive["Id"];
                        }
                    }
                }
                else
                {
                    orgIdObj = (dyOrg as dynamic).Id;
                }
                // An empty organisation key on a normal form stops the lookup with a prompt to
                // fill the organisation first. In the WEBCS service type the message also shows
                // the field keys.
                if (!(model is ICommonFilterModel) && orgIdObj.IsEmptyPrimaryKey())
                {
                    message = string.Format(ResManager.LoadKDString("请先录入{0}的内容（{1}）！", "002022030027968", SubSystemType.BASEPLATFORM),
                                       model.Context.ServiceType == WebType.WEBCS ? orgField.Name.ToString() + "(" + orgField.Key + ")" : orgField.Name.ToString(),
                                       model.Context.ServiceType == WebType.WEBCS ? this.Name.ToString() + "(" + this.Key + ")" : this.Name.ToString());
                    throw new KDBusinessException("?????????", message);
                }
                // The resolved id is returned as text, which matches the "0" sentinel callers
                // compare against.
                orgId = orgIdObj.ToString();
                return;
            }
        }

        /// <summary>
        /// 满足按组织隔离的业务场景
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <param name="lookUpObject"></param>
        protected virtual Boolean CheckOrgSeprStrategyType(IDynamicFormModel model, DynamicObject activeRow, LookUpObject lookUpObject = null)
        {
            // The base rule looks only at the field's own lookup object: isolation applies when
            // its strategy is Distribute or Private.
            if (this.LookUpObject != null && CheckOrgSeprStrategyType(this.LookUpObject.StrategyType))
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 获取检索预设查询构造器参数，
        /// 包括多单据查询(如组织隔离)的查询参数设置
        /// 业务实体服务类读取性能优先、利于界面字段控制、多单引用时的默认筛选条件、业务属性过滤
        /// </summary>
        /// <param name="activeRow"></param>
        /// <returns></returns>
        public virtual QueryBuilderParemeter BuildQueryParemeter(IDynamicFormModel model, DynamicObject activeRow)
        {
            // Builds the parameters used to check or query candidate records before full loading.
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();

            //组织隔离相关，如果需要再对主键的直接查询参数进行设置
            string orgid = "0";
            // Organisation isolation is read only for isolating strategies. orgid may still stay
            // "0" when the row has no organisation field.
            if (this.CheckOrgSeprStrategyType(model, activeRow))
            {
                this.ReadUseOrgId(model, activeRow, ref orgid);
            }
            if (orgid != "0")
            {
                // The id text is split on commas, so a list such as "1,2" adds two isolation
                // organisations. Each part must convert to a long.
                var strIDList = orgid.Split(',').ToList();
                for (var i = 0; i < strIDList.Count; i++)
                {
                    parameter.IsolationOrgList.Add(Convert.ToInt64(strIDList[i]));
                }
            }

            // Data permission is always requested, and LookUpObject must be set because its form
            // id and key column are read next.
            parameter.RequiresDataPermission = true;

            //此处主要是要找到基础资料所对应的表单ID，查看看该发布号里面有该表单ID的表单权限进行控制。
            parameter.FormId = this.LookUpObject.FormId;

            //主键提前是为了性能更好，但不考虑权限过滤之前跳过的记录数问题。
            //查询必要选择列只返回主键。
            parameter.SelectItems.Add(new SelectorItemInfo(this.LookUpObject.PkFieldName));
            // Only the primary-key column is selected; callers load the full records afterwards.
            return parameter;
        }

        /// <summary>
        /// 根据隔离方式判断是否是分配隔离字段
        /// </summary>
        /// <param name="strategyType"></param>
        /// <returns></returns>
        public static Boolean CheckOrgSeprStrategyType(Enu_BaseDataStrategyType strategyType)
        {
            // Distributed and private base data both count as isolated by organisation; every
            // other strategy does not.
            if (strategyType == Enu_BaseDataStrategyType.Distribute
                || strategyType == Enu_BaseDataStrategyType.Private)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据字符串隔离方式判断是否是分配隔离字段
        /// </summary>
        /// <param name="strategyTypeStr"></param>
        /// <returns></returns>
        public static Boolean CheckOrgSeprStrategyType(string strategyTypeStr)
        {
            Enu_BaseDataStrategyType strategyType;
            // Text is parsed with Enum.TryParse, which also accepts numeric strings. Unparsable
            // text gives false instead of throwing; for example, "Private" gives true and "abc"
            // gives false.
            if (!Enum.TryParse(strategyTypeStr, out strategyType))
            {
                return false;
            }
            return CheckOrgSeprStrategyType(strategyType);
        }


        /// <summary>
        /// 获取资料之前
        /// </summary>
        /// <param name="e"></param>
        public void BeforeGetLookUpData(BeforeGetLookUpDataArgs e)
        {
            // Forwarded to the controller so custom controllers can change lookup retrieval.
            Controller.BeforeGetLookUpData(e);
        }

        /// <summary>
        /// 单据设置资料值之前,实现方法一定要使用 WebApiParameters . GetNumber 方式取值
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public void BeforeSetItemValueByNumber(BeforeCtrlSetItemValueByNumberArgs e)
        {
            // Forwarded to the controller before a value is set from a number string.
            Controller.BeforeSetItemValueByNumber(e);
        }

        #region 业务检查
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // The base checks run first, then four lookup-specific checks add warnings to the same
            // result, in a fixed order.
            var result = base.Check(metadata, currentLocaleId, propertys, isv);
            CheckLookupObject(metadata, propertys, result);
            CheckSrcFindField(metadata, propertys, result);
            CheckSrcDispField(metadata, propertys, result);
            CheckSrcOrgField(metadata, propertys, result);
            return result;
        }

        protected virtual void CheckLookupObject(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string prgName = "LookUpObjectID";
            ElementProperty prg = null;
            // Each check runs only when TryGetPropertyDefine finds the property among the passed
            // definitions, and it reports a warning rather than an error.
            if (!TryGetPropertyDefine(propertys, prgName, out prg))
            {
                return;
            }
            // A blank lookup object id produces a warning that no data can be chosen at runtime.
            if (String.IsNullOrWhiteSpace(this.LookUpObjectID))
            {
                var failureMemo = string.Format(ResManager.LoadKDString("未设置{0}，运行时无法选择数据", "002022030022807",SubSystemType.BASEPLATFORM), prg.Name.ToString());
                checkResult.Add(failureMemo, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), prgName, prg.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        private void CheckSrcFindField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string prgName = "SrcFindFieldName";
            ElementProperty prg = null;
            if (!TryGetPropertyDefine(propertys, prgName, out prg))
            {
                return;
            }
            // A blank find field warns that typed text cannot be matched to records.
            if (String.IsNullOrWhiteSpace(this.SrcFindFieldName))
            {
                var failureMemo = string.Format(ResManager.LoadKDString("未设置{0}，运行时将无法根据用户录入的文本检索数据", "002022030022808", SubSystemType.BASEPLATFORM), prg.Name.ToString());
                checkResult.Add(failureMemo, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), prgName, prg.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        private void CheckSrcDispField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string prgName = "SrcDisplayFieldName";
            ElementProperty prg = null;
            if (!TryGetPropertyDefine(propertys, prgName, out prg))
            {
                return;
            }
            // A blank display field warns that the chosen record will not display correctly.
            if (String.IsNullOrWhiteSpace(this.SrcDisplayFieldName))
            {
                var failureMemo = string.Format(ResManager.LoadKDString("未设置{0}，选择的基础资料将不能正确显示", "002022030022809", SubSystemType.BASEPLATFORM), prg.Name.ToString());
                checkResult.Add(failureMemo, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), prgName, prg.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        private void CheckSrcOrgField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string prgName = "OrgFieldKey";
            ElementProperty prg = null;
            if (!TryGetPropertyDefine(propertys, prgName, out prg))
            {
                return;
            }
            // A blank organisation field only warns, because some reference fields need no
            // isolation.
            if (String.IsNullOrWhiteSpace(this.OrgFieldKey))
            {
                var failureMemo = string.Format(ResManager.LoadKDString("字段未配置{0},请检查是否需要配置组织隔离字段。", "002022030027415", SubSystemType.BASEPLATFORM), prg.Name.ToString());
                checkResult.Add(failureMemo, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), prgName, prg.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
        #endregion

        /// <summary>
        /// 是/否 多语言
        /// </summary>
        private static LocaleValue _yesTrans = new LocaleValue();
        /// <summary>
        /// Shared by every instance and keyed by LCID. They start empty so that InitTrans preloads
        /// them on the first construction, and GetYesNoTrans later adds entries for other cultures.
        /// </summary>
        private static LocaleValue _noTrans = new LocaleValue();
    }
}
