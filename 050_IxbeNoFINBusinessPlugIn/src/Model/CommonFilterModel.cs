/*
 * Builds the condition, sort, summary and column lists of a common-filter model from the layout of
 * a filter form. InitalFilterModel loads the cached filter metadata and, on first load only, calls
 * InitFieldList, which runs the base setup and then AddFilterFields; that method fills the filter
 * and sort lists and then calls SetSummaryObject and SetShowHideColumn. Flexible accounting group
 * fields are expanded into entries for their sub-fields, once ConvertFlexField has attached the
 * business and layout info of the linked form from the metadata cache. Organization fields are
 * skipped in every list unless the context is multi-organization. Columns are built twice: once so
 * a saved scheme can be loaded, then again keeping that scheme's visibility and widths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Model.CommonFilter;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Business.PlugIn.Model
{
    /// <summary>
    /// Works on the inherited FilterObject, SortObject, SummaryObject and ColumnObject, clearing
    /// and refilling their lists from the filter layout.
    /// </summary>
    public class CommonFilterModel : FilterModel
    {
        /// <summary>
        /// FilterObject.FilterMetaData always comes from the cache for the current context; the
        /// filterMetaData argument is only passed on to InitFieldList as the layout source.
        /// </summary>
        public void InitalFilterModel(FormMetadata filterMetaData)
        {
            this.FilterObject.FilterMetaData = FormMetaDataCache.GetCachedFilterMetaData(this.Context);
            // Fields are built only when the filter object has none yet, so a later call only
            // refreshes the metadata and keeps the existing lists.
            if (this.FilterObject.GetAllFieldNames().Count == 0)
            {
                //首次加载，初始化模型字段
                this.InitFieldList(FormMetaDataCache.GetCachedFormMetaData(this.Context, this.FormId), filterMetaData);
            }
        }
        
        /// <summary>
        /// The base call sets up the lists from the business form's metadata first; AddFilterFields
        /// then rebuilds them from the filter form's own layout, so this order matters.
        /// </summary>
        public override void InitFieldList(FormMetadata formmetadata, FormMetadata filterMetadata)
        {
            base.InitFieldList(formmetadata, filterMetadata);
            // 处理过滤列表字段
            AddFilterFields(filterMetadata);
            
        }

        #region 初始化字段

        /// <summary>
        /// 初始化字段
        /// </summary>
        /// <param name="filterMetadata"></param>
        public virtual void AddFilterFields(FormMetadata filterMetadata)
        {
            // The same layout supplies the filter-grid, sort, summary and show/hide controls read
            // below.
            LayoutInfo layoutInfo = filterMetadata.GetLayoutInfo();

            // The filter-grid control's FieldList drives both the flex conversion pass and the
            // condition list built after it.
            FilterGridAppearance filterGridAppearance = (FilterGridAppearance)layoutInfo.GetAppearance(Kingdee.BOS.Core.CommonFilter.CommonFilterConst.ControlKey_FilterGrid);
            
            // First pass: every flex group field gets its RelateFlexBusinessInfo and
            // RelateFlexLayoutInfo set here, because AddFlexFilterGridField in the second pass
            // reads both and adds nothing when the business info is missing.
            foreach(var item in filterGridAppearance.FieldList)
            {
                if(item.Field is RelatedFlexGroupField)
                {
                    ConvertFlexField(item.Field as RelatedFlexGroupField,item.FieldAppearance as RelatedFlexGroupFieldAppearance);
                }
            }

            Kingdee.BOS.Core.CommonFilter.FilterField filterField;
            // Existing filter fields are cleared and rebuilt only when the grid has fields; with
            // an empty grid the list from the base setup stays.
            if (filterGridAppearance.FieldList != null && filterGridAppearance.FieldList.Count > 0)
            {
                this.FilterObject.FilterGridAppearance = filterGridAppearance;
                if (this.FilterObject.FilterFieldList != null)
                {
                    this.FilterObject.FilterFieldList.Clear();
                }
                foreach (FilterGridField item in filterGridAppearance.FieldList)
                {
                    Field field = item.Field;
                    // Organization fields are meaningless in a single-organization context, so
                    // they get no condition entry.
                    if (field is OrgField && !this.Context.IsMultiOrg)
                    {
                        continue;
                    }
                    // Lookup fields filter on a display column of the looked-up object, hence
                    // FilterLookUpField with Varchar storage; SrcFieldName prefers
                    // SrcDisplayFieldName and falls back to the object's NameFieldName, and stays
                    // unset when LookUpObject is null.
                    if (field is ILookUpField)
                    {
                        filterField = new FilterLookUpField();
                        (filterField as FilterLookUpField).LookUpField = (ILookUpField)field;
                        if (((ILookUpField)field).LookUpObject != null)
                        {
                            (filterField as FilterLookUpField).SrcFieldName =
                                 ((ILookUpField)field).SrcDisplayFieldName ?? ((ILookUpField)field).LookUpObject.NameFieldName;
                        }
                        filterField.FieldType = Kingdee.BOS.SqlStorageType.Varchar;
                        filterField.Caption = field.Name;
                        filterField.FieldName = field.Key;
                        filterField.CompareGroupID = ((Field)field).ConditionType;
                        filterField.EntityKey = field.EntityKey;
                        filterField.ElementTypeID = field.FieldType;
                        filterField.Editor = item.FieldAppearance.CreateFilterEditorControl();
                        // Decimal fields get the editor option isZeroShow set to true.
                        if (item.FieldAppearance is DecimalFieldAppearance)
                        {
                            filterField.Editor.Put("isZeroShow", true);
                        }
                        this.FilterObject.AddField(filterField);
                    }
                    else if (field is RelatedFlexGroupField)
                    {
                        // A flex group field adds no entry of its own; its sub-fields are added as
                        // separate number and name conditions instead.
                        AddFlexFilterGridField(item, field);
                    }
                    else
                    {
                        filterField = new Kingdee.BOS.Core.CommonFilter.FilterField();
                        // Plain fields keep their own storage type, cast from the field's
                        // FieldType.
                        filterField.FieldType = (Kingdee.BOS.SqlStorageType)(field).FieldType;
                        filterField.Caption = field.Name;
                        filterField.FieldName = field.Key;
                        filterField.CompareGroupID = field.ConditionType;
                        filterField.EntityKey = field.EntityKey;
                        filterField.ElementTypeID = field.FieldType;
                        filterField.Editor = item.FieldAppearance.CreateFilterEditorControl();
                        if (item.FieldAppearance is DecimalFieldAppearance)
                        {
                            filterField.Editor.Put("isZeroShow", true);
                        }
                        this.FilterObject.AddField(filterField);
                    }
                }

                // The visible condition list becomes the full list built above.
                this.FilterObject.FilterFieldList = this.FilterObject.AllFilterFieldList;
                //重置FilterObject.GridAppearance为原始的
                this.FilterObject.FilterGridAppearance = filterGridAppearance;
            }

            // The sort control is optional; with no control or no fields the sort list from the
            // base setup stays unchanged.
            SortAppearance sortAppearance = (SortAppearance)layoutInfo.GetAppearance(Kingdee.BOS.Core.CommonFilter.CommonFilterConst.ControlKey_Sort);
            if (sortAppearance != null && sortAppearance.FieldList.Count > 0)
            {
                if (this.SortObject.SortFields != null)
                {
                    this.SortObject.SortFields.Clear();
                }
                foreach (Field field in sortAppearance.FieldList)
                {
                    if (field is OrgField && !this.Context.IsMultiOrg)
                    {
                        continue;
                    }
                    Kingdee.BOS.Core.CommonFilter.SortField sortField = new Kingdee.BOS.Core.CommonFilter.SortField();
                    sortField.Caption = field.Name;
                    sortField.Key = field.Key;
                    sortField.FieldName = field.Key;
                    sortField.EntityKey = field.EntityKey;
                    this.SortObject.AddField(sortField);
                }
                // The visible sort list becomes the full list just built.
                this.SortObject.SortFields = this.SortObject.AllSortFields;
            }

            // Summary and column setup run whether or not any filter or sort fields were found.
            SetSummaryObject(filterMetadata);
            SetShowHideColumn(filterMetadata);
        }

        /// <summary>
        /// 初始化汇总设置对象(字段列表)
        /// </summary>
        /// <param name="filterMetadata"></param>
        protected virtual void SetSummaryObject(FormMetadata filterMetadata)
        {
            // The summary control is optional; with no control or no fields nothing is cleared or
            // added.
            FilterSummaryAppearance summaryAppearance = (FilterSummaryAppearance)filterMetadata.GetLayoutInfo().GetAppearance(Kingdee.BOS.Core.CommonFilter.CommonFilterConst.ControlKey_SummarySet);
            if (summaryAppearance != null && summaryAppearance.FieldList.Count > 0)
            {
                if (this.SummaryObject.SummaryFieldList != null)
                {
                    this.SummaryObject.SummaryFieldList.Clear();
                }
                foreach (Field field in summaryAppearance.FieldList)
                {
                    if (field is OrgField && !this.Context.IsMultiOrg)
                    {
                        continue;
                    }
                    Kingdee.BOS.Core.CommonFilter.SummaryField summaryField = new Kingdee.BOS.Core.CommonFilter.SummaryField();
                    summaryField.Caption = field.Name;
                    summaryField.Key = field.Key;
                    summaryField.FieldName = field.Key;
                    summaryField.EntityKey = field.EntityKey;
                    summaryField.Field = field;
                    // Base data fields carry their SupportGroup flag over, so summaries can group
                    // by the base data's category.
                    if (field is BaseDataField)
                    {
                        // 转换分类汇总字段
                        summaryField.SupportGroup = (field as BaseDataField).SupportGroup;
                    }
                    this.SummaryObject.AddSummaryFieldList(summaryField);
                }
            }
        }

        /// <summary>
        /// 初始化设置显示隐藏列对象(字段列表)
        /// </summary>
        /// <param name="filterMetadata"></param>
        protected virtual void SetShowHideColumn(FormMetadata filterMetadata)
        {
            // Column setup stops early when the show/hide control is missing or empty, leaving
            // ColumnObject as it was.
            FieldShowHideAppearance showHidearance = (FieldShowHideAppearance)filterMetadata.GetLayoutInfo().GetAppearance(Kingdee.BOS.Core.CommonFilter.CommonFilterConst.ControlKey_FieldShowHide);
            if (showHidearance == null || showHidearance.FieldList.Count <= 0)
            {
                return;
            }
            // keyList stays null when no default list is set, which makes every column default to
            // visible.
            string[] keyList = null;
            if(!ObjectUtils.IsNullOrEmptyOrWhiteSpace(showHidearance.DefaultVisibleColumnList))
            {
                // The list is upper-cased and split on commas, so "fA,FB" gives ["FA","FB"] and
                // key matching in SetColumnDefaultVisible ignores case.
                keyList = showHidearance.DefaultVisibleColumnList.ToUpperInvariant().Split(',');
            }
            foreach (Field field in showHidearance.FieldList)
            {
                if (field is OrgField && !this.Context.IsMultiOrg)
                {
                    continue;
                }
                // Each sub-field of a flex group field except FOPCODE becomes its own column,
                // keyed "$$" + parent key + "__" + sub key, so parent FX with sub FY gives
                // "$$FX__FY".
                if (field is IRelatedFlexGroupField)
                {
                    RelatedFlexGroupField flexField = (RelatedFlexGroupField)field;
                    ConvertFlexField(flexField);
                    if (flexField.RelateFlexBusinessInfo != null)
                    {
                        foreach (Field subField in flexField.RelateFlexBusinessInfo.GetFieldList())
                        {
                            if (StringUtils.EqualsIgnoreCase(subField.Key, "FOPCODE"))
                            {
                                continue;
                            }
                            ColumnField columnField = new ColumnField();
                            columnField.IsFlexSubField = true;
                            columnField.FlexParentFieldKey = field.Key;
                            // The caption joins the parent and sub-field names in the user's
                            // locale with a dot.
                            columnField.Caption = new LocaleValue(string.Format("{0}.{1}", field.Name[this.Context.UserLocale.LCID], subField.Name[this.Context.UserLocale.LCID]));
                            columnField.Key = String.Format("$${0}__{1}", field.Key, subField.Key);
                            columnField.FieldName = String.Format("$${0}__{1}", field.Key, subField.Key);
                            columnField.EntityKey = field.EntityKey;
                            columnField.Visible = true;
                            this.SetColumnDefaultVisible(columnField, keyList);
                            // Sub-field columns take their order from the sub-field's
                            // ListTabIndex, not the parent's.
                            columnField.ColIndex = subField.ListTabIndex;
                            this.ColumnObject.AddField(columnField);
                        }
                    }
                }
                else
                {
                    ColumnField columnField = new ColumnField();
                    columnField.Caption = field.Name;
                    columnField.Key = field.Key;
                    columnField.FieldName = field.Key;
                    columnField.EntityKey = field.EntityKey;
                    columnField.Visible = true;
                    this.SetColumnDefaultVisible(columnField, keyList);
                    columnField.ColIndex = field.ListTabIndex;
                    this.ColumnObject.AddField(columnField);
                }
            }
            // This first pass only gives GetSchemeList and LoadDefaultScheme a column list to
            // apply a saved scheme to; the resulting FieldList is kept as defaultColumn before
            // AllFieldList is cleared for the rebuild.
            this.ColumnObject.SetFieldList(this.ColumnObject.AllFieldList);
            this.GetSchemeList();
            this.LoadDefaultScheme();
            // defaultColumn is the only source of saved visibility and widths in the second pass
            // below.
            List<ColumnField> defaultColumn = (List<ColumnField>)ObjectUtils.CreateCopy(this.ColumnObject.FieldList);
            if (this.ColumnObject.AllFieldList != null)
            {
                this.ColumnObject.AllFieldList.Clear();
            }
            #region 显示隐藏列

            // Second pass: the same fields in the same order, now taking saved state from
            // defaultColumn.
            foreach (Field field in showHidearance.FieldList)
            {
                if (field is OrgField && !this.Context.IsMultiOrg)
                {
                    continue;
                }
                #region 判断多核算字段
                // Flex sub-field columns are rebuilt exactly as in the first pass, always visible
                // and with no saved width, and continue skips the plain-field path.
                if (field is IRelatedFlexGroupField)
                {
                    var flexField = (RelatedFlexGroupField)field;
                    ConvertFlexField(flexField);
                    if (flexField.RelateFlexBusinessInfo != null)
                    {
                        foreach (Field subField in flexField.RelateFlexBusinessInfo.GetFieldList())
                        {
                            if (subField.Key == "FOPCODE")
                            {
                                continue;
                            }
                            ColumnField columnField = new ColumnField();
                            columnField.IsFlexSubField = true;
                            columnField.FlexParentFieldKey = field.Key;
                            columnField.Caption = new LocaleValue(string.Format("{0}.{1}", field.Name[this.Context.UserLocale.LCID], subField.Name[this.Context.UserLocale.LCID]));
                            columnField.Key = String.Format("$${0}__{1}", field.Key, subField.Key);
                            columnField.FieldName = String.Format("$${0}__{1}", field.Key, subField.Key);
                            columnField.EntityKey = field.EntityKey;
                            columnField.Visible = true;
                            this.SetColumnDefaultVisible(columnField, keyList);
                            columnField.ColIndex = subField.ListTabIndex;
                            this.ColumnObject.AddField(columnField);
                        }
                    }
                    continue;
                }
                #endregion
                ColumnField columnfield = new ColumnField();
                columnfield.Caption = field.Name;
                columnfield.Key = field.Key;
                columnfield.FieldName = field.Key;
                columnfield.EntityKey = field.EntityKey;
                // Visibility comes from the saved column with the same Key, or true when the
                // scheme has none.
                columnfield.Visible = this.GetColumnVisibleStatus(field, defaultColumn);
                // 优先使用取到的用户自己调整后的宽度
                ColumnField keepcolumnfield = defaultColumn.FirstOrDefault(c => c.FieldName == columnfield.FieldName);
                // Saved widths win over the layout defaults only when a saved column with the same
                // FieldName exists.
                if (keepcolumnfield != null)
                {
                    columnfield.DefaultColWidth = keepcolumnfield.DefaultColWidth;
                    columnfield.ColWidth = keepcolumnfield.ColWidth;
                }
                // DefaultVisible is still set from keyList, independently of the Visible value
                // taken from the scheme.
                this.SetColumnDefaultVisible(columnfield, keyList);
                columnfield.ColIndex = field.ListTabIndex;
                this.ColumnObject.AddField(columnfield);
            }
            // The rebuilt full list replaces the one loaded from the scheme.
            this.ColumnObject.SetFieldList(this.ColumnObject.AllFieldList);
            #endregion
        }

        /// <summary>
        /// For each sub-field except FOPCODE, adds two conditions, one on the looked-up number and
        /// one on the name; when the flex field has no business info nothing is added.
        /// </summary>
        private void AddFlexFilterGridField(FilterGridField filterGridField, Kingdee.BOS.Core.Metadata.FieldElement.Field field)
        {
            RelatedFlexGroupField relatedFlexGroupField = (RelatedFlexGroupField)field;
            RelatedFlexGroupFieldAppearance relatedFlexGroupFieldAppearance = (RelatedFlexGroupFieldAppearance)filterGridField.FieldAppearance;
            // 需要判断是否已经转换过了
            if (relatedFlexGroupField.RelateFlexBusinessInfo != null)
            {
                foreach (Field relatedFlexField in relatedFlexGroupField.RelateFlexBusinessInfo.GetFieldList())
                {
                    if (relatedFlexField.Key == "FOPCODE")
                    {
                        continue;
                    }
                    // The editor appearance is looked up by sub-field key in the linked form's
                    // layout that ConvertFlexField attached to the parent appearance.
                    FieldAppearance relatedFlexFieldAppearance = (FieldAppearance)(relatedFlexGroupFieldAppearance).RelateFlexLayoutInfo.GetAppearance(relatedFlexField.Key);

                    // CreateFlexFilterFieldItem has already added the entry to FilterObject; the
                    // editor is set on that same returned instance afterwards.
                    this.CreateFlexFilterFieldItem(relatedFlexField, field,"Number").Editor = relatedFlexFieldAppearance.CreateFilterEditorControl();
                    this.CreateFlexFilterFieldItem(relatedFlexField, field, "Name").Editor = relatedFlexFieldAppearance.CreateFilterEditorControl();
                }
            }
        }

        /// <summary>
        /// caption "Number" selects the number column; any other value is treated as the name
        /// column. Key and FieldName follow "$$parent__sub__caption", so parent FX, sub FY and
        /// "Name" give "$$FX__FY__Name".
        /// </summary>
        private Kingdee.BOS.Core.CommonFilter.FilterField CreateFlexFilterFieldItem(Field flexSubField, Field field,string caption)
        {

            Kingdee.BOS.Core.CommonFilter.FilterField filterField;
            // Base data and assistant sub-fields become lookup conditions on Varchar text; other
            // sub-fields keep their own storage type.
            if (flexSubField is BaseDataField || flexSubField is AssistantField)
            {
                filterField = new FilterLookUpField();
                (filterField as FilterLookUpField).LookUpField = (ILookUpField)(BaseDataField)flexSubField;
                // With no LookUpObject, SrcFieldName is left unset.
                if (((BaseDataField)flexSubField).LookUpObject != null)
                {
                    if (caption=="Number")
                    {
                        (filterField as FilterLookUpField).SrcFieldName = ((ILookUpField)flexSubField).LookUpObject.NumberFieldName;
                    }
                    else
                    {
                        (filterField as FilterLookUpField).SrcFieldName = ((ILookUpField)flexSubField).LookUpObject.NameFieldName;
                    }
                  
                }
                filterField.FieldType = Kingdee.BOS.SqlStorageType.Varchar;
            }
            else
            {
                filterField = new Kingdee.BOS.Core.CommonFilter.FilterField();
                filterField.FieldType = (Kingdee.BOS.SqlStorageType)flexSubField.FieldType;
            }
            filterField.IsFlexSubField = true;
            filterField.Key = String.Format("$${0}__{1}__{2}", field.Key, flexSubField.Key, caption);
            filterField.FlexParentFieldKey = field.Key;
            // The caption suffix is a localized resource string chosen by the same Number/other
            // test used for SrcFieldName.
            string captiontext = "";
            if (caption == "Number")
            {
                captiontext = ResManager.LoadKDString("编码", "002130030027342", SubSystemType.FIN);
            }
            else
            {
                captiontext= ResManager.LoadKDString("名称", "002130030027343", SubSystemType.FIN);
            }
            // The caption reads parent name, sub-field name and suffix joined by dots, in the
            // user's locale.
            filterField.Caption = new LocaleValue(string.Format("{0}.{1}.{2}", field.Name[this.Context.UserLocale.LCID], flexSubField.Name[this.Context.UserLocale.LCID], captiontext));
            filterField.FieldName = String.Format("$${0}__{1}__{2}", field.Key, flexSubField.Key, caption);
            // The compare group comes from the parent flex field's ConditionType, while
            // ElementTypeID comes from the sub-field.
            filterField.CompareGroupID = field.ConditionType;
            filterField.EntityKey = field.EntityKey;
            filterField.ElementTypeID = flexSubField.FieldType;
            this.FilterObject.AddField(filterField);
            return filterField;
        }

        /// <summary>
        /// 转换多核算字段，获取多核算字段的业务方案、布局信息
        /// </summary>
        /// <param name="field"></param>
        /// <param name="fieldAppearance"></param>
        protected void ConvertFlexField(RelatedFlexGroupField field, RelatedFlexGroupFieldAppearance fieldAppearance = null)
        {
            // Every call redoes the flex type lookup through FlexServiceHelper and, for a
            // non-empty link field, reloads the linked form's metadata from the cache.
            RelatedFlexGroupField relatedFlexGroupField = field;
            //初始化核算项目
            relatedFlexGroupField.BDFlexType = FlexServiceHelper.GetFlexType(this.Context, relatedFlexGroupField.RelatedBDFlexItemLinkField);
            // The display format is overwritten only while it is still Default and a flex type was
            // found, so an explicitly set format is kept.
            if (relatedFlexGroupField.FlexDisplayFormat == Kingdee.BOS.Core.Metadata.FlexType.Format.Default && relatedFlexGroupField.BDFlexType != null)
            {
                relatedFlexGroupField.FlexDisplayFormat = relatedFlexGroupField.BDFlexType.DisplayFormat;
            }
            // With an empty link field the business and layout info are left as they were, which
            // makes callers skip the sub-fields when they are still null.
            if (!ObjectUtils.IsNullOrEmpty(relatedFlexGroupField.RelatedBDFlexItemLinkField))
            {
                FormMetadata flexFormMetaData = FormMetaDataCache.GetCachedFormMetaData(this.Context, relatedFlexGroupField.RelatedBDFlexItemLinkField);
                relatedFlexGroupField.RelateFlexBusinessInfo = flexFormMetaData.BusinessInfo;
                // SetShowHideColumn passes no appearance, so there only the business info is set;
                // the filter-grid pass also needs the layout for sub-field editors.
                if(fieldAppearance != null)
                {
                    fieldAppearance.RelateFlexLayoutInfo = flexFormMetaData.GetLayoutInfo();
                }                
            }
        }
        /// <summary>
        /// 根据列表关键字是否在列表内决定默认隐藏与否
        /// </summary>
        /// <param name="columnfield"></param>
        /// <param name="keyList"></param>
        private void SetColumnDefaultVisible(ColumnField columnfield, string[] keyList)
        {
            // With keyList ["FA"], a column keyed "fa" gets DefaultVisible false; a null keyList
            // or an absent key gives true.
            if (keyList != null && keyList.Contains(columnfield.Key.ToUpperInvariant()))
            {
                columnfield.DefaultVisible = false;
                return;
            }
            columnfield.DefaultVisible = true;
        }
        /// <summary>
        /// Returns the Visible flag of the saved column whose Key equals the field key exactly, or
        /// true when the saved scheme has no such column.
        /// </summary>
        private bool GetColumnVisibleStatus(Kingdee.BOS.Core.Metadata.FieldElement.Field f,List<ColumnField> defaultColumn)
        {
            ColumnField columnField = defaultColumn.Find(delegate (ColumnField field)
            {
                return f.Key == field.Key;
            });

            if (columnField != null)
            {
                return columnField.Visible;
            }
            return true;
        }
        #endregion

    }
}
