/*
 * Searches one chosen field of a tree entry grid on the parent form and moves that grid's focus to
 * the next or previous row whose displayed text contains the search string. The field is picked in
 * a modal selector opened from the field-name box, which stores the field key and name in this
 * form's model. The find buttons then read that key and the search text, scan rows starting just
 * after or just before the focused row, and focus the first hit. For each row,
 * IsMatchedSearchContent turns the stored value into display text according to the field's type,
 * using helpers for combo captions, auxiliary-property values and base-data property values. It
 * then tests that text with string.Contains, which is ordinal and case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using static Kingdee.BOS.Core.Metadata.FlexType;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    /// <summary>
    /// 明细分录查找行
    /// </summary>
    [Description("制造领域明细分录查找行插件")]
    public class MFGEntitySearchRowPlugIn : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Both find buttons share one path. Find tells the direction only from whether the key
            // equals FBTNFINDNEXT.
            switch (e.Key)
            {
                case "FBTNFINDNEXT":
                case "FBTNFINDPREV":
                    Find(e.Key);
                    break;
                case "FBTNCLOSE":
                    // Closes this search form only; the parent form and its focused row stay as
                    // they are.
                    this.View.Close();
                    break;
            }
        }

        /// <summary>
        /// 单据体字段查找开始前插件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                // The lookup button on the field-name box opens the custom field selector below
                // rather than an ordinary list.
                case "FSearchFieldName":
                    SelectFormField();
                    break;
            }
        }

        /// <summary>
        /// 弹出选择单据体字段界面
        /// </summary>
        private void SelectFormField()
        {
            // The operation object key is read from this form's own parameters and passed through
            // unchanged to the selector.
            string opKey = MFGBillUtil.GetParam<string>(View, "OperationObjectKey");
            DynamicFormShowParameter form = new DynamicFormShowParameter();
            form.FormId = "MFG_FormEleSelectorForSearchRow";
            form.ParentPageId = View.PageId;
            form.OpenStyle.ShowType = ShowType.Modal;
            // The selector lists fields of the parent form, because the search runs over the
            // parent's entries and not over this form.
            form.CustomParams["FormId"] = View.ParentFormView.BusinessInfo.GetForm().Id;
            form.CustomParams["SelMode"] = "1";  // 自定义参数，1 表示查找行插件选择的单据体
            form.CustomParams.Add("OperationObjectKey", opKey);
            // Only a Field return value is taken. Cancelling, or any other return, leaves the
            // previous selection in place. The key stored here is what Find later reads; the name
            // is only shown to the user.
            View.ShowForm(form, (result) =>
            {
                if (result.ReturnData is Field)
                {
                    Field field = result.ReturnData as Field;
                    Model.SetValue("FSearchFieldKey", field.Key);
                    Model.SetValue("FSearchFieldName", field.Name.ToString());

                }
            });
        }

        /// <summary>
        /// 查找
        /// </summary>
        /// <param name="eventKey"></param>
        private void Find(string eventKey)
        {
            string searchContent = MFGBillUtil.GetValue<string>(View.Model, "FSearchContent");
            string searchFieldKey = MFGBillUtil.GetValue<string>(View.Model, "FSearchFieldKey");
            // The field is checked before the text, so with neither filled in the user sees only
            // the field message. Both checks reject whitespace, so later matching always has a
            // non-blank search string.
            if (String.IsNullOrWhiteSpace(searchFieldKey))
            {
                View.ShowMessage(ResManager.LoadKDString("请先选择需要查找的字段", "015065000020334", SubSystemType.MFG));
                return;
            }

            if (String.IsNullOrWhiteSpace(searchContent))
            {
                View.ShowMessage(ResManager.LoadKDString("请输入查找内容", "015072000012079", SubSystemType.MFG));
                return;
            }

            // BOM树
            BomTreeEntitySearchRow(searchFieldKey, searchContent, eventKey == "FBTNFINDNEXT");
        }

        /// <summary>
        /// BOM树查找
        /// </summary>
        /// <param name="searchFieldKey"></param>
        /// <param name="searchContent"></param>
        /// <param name="isSearchNext"></param>
        private void BomTreeEntitySearchRow(string searchFieldKey, string searchContent, bool isSearchNext)
        {
            // The key comes from the selector, so it is resolved against the parent form's
            // metadata, not this form's.
            Field searchField = View.ParentFormView.BusinessInfo.GetField(searchFieldKey);
            // 明细总行数
            int entityRowCount = View.ParentFormView.Model.GetEntryRowCount(searchField.EntityKey);
            // The grid control is fetched by the field's entity key, so the searched entity must
            // be shown as a TreeEntryGrid on the parent view.
            TreeEntryGrid entity = View.ParentFormView.GetControl<TreeEntryGrid>(searchField.EntityKey);
            int focusRowIndex = entity.GetFocusRowIndex();
            // Stays 0 only until one of the scans below runs; a scan that finds nothing returns
            // -1.
            int searchRowIndex = 0;
            // 查找下一条
            if (isSearchNext)
            {
                // The search never wraps around. For example, with 5 rows and focus on row 4,
                // "next" reports the last row without scanning; with focus on row 2 it scans rows
                // 3 and 4.
                if (focusRowIndex == entityRowCount - 1)
                {
                    View.ShowMessage(ResManager.LoadKDString("当前行已是末行", "015072000012052", SubSystemType.MFG));
                    return;
                }

                searchRowIndex = FindNextRowIndex(searchField, searchContent, focusRowIndex + 1, entityRowCount);
            }
            else // 查找上一条
            {
                // With focus on row 0, "previous" stops with the first-row message. From row 3 it
                // scans rows 2, 1, 0.
                if (focusRowIndex == 0)
                {
                    View.ShowMessage(ResManager.LoadKDString("当前行已是首行", "015072000012053", SubSystemType.MFG));
                    return;
                }

                searchRowIndex = FindPrevRowIndex(searchField, searchContent, focusRowIndex - 1);
            }

            // 如果搜索未果
            if (searchRowIndex == -1)
            {
                View.ShowMessage(ResManager.LoadKDString("未找到匹配结果", "015072000012054", SubSystemType.MFG));
                return;
            }

            // Focus is set on the parent's grid, so the change belongs to the parent view. The
            // queued action is sent to that view so the client shows the new focus.
            entity.SetFocusRowIndex(searchRowIndex);
            View.SendAynDynamicFormAction(View.ParentFormView);
        }

        /// <summary>
        /// 查找向上一条匹配行
        /// </summary>
        /// <param name="searchField"></param>
        /// <param name="searchContent"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        private int FindPrevRowIndex(Field searchField, string searchContent, int start)
        {
            int findIndex = -1; // 找到的行索引
            // Scans downward in index down to row 0 inclusive and stops at the first hit, which is
            // the nearest matching row above the focus.
            for (int i = start; i >= 0; i--)
            {
                if (IsMatchedSearchContent(searchField, searchContent, i))
                {
                    findIndex = i;
                    break;
                }
            }

            return findIndex;
        }

        /// <summary>
        /// 查找向下一条匹配行
        /// </summary>
        /// <param name="searchField"></param>
        /// <param name="searchContent"></param>
        /// <param name="start"></param>
        /// <param name="entityRowCount"></param>
        /// <returns></returns>
        private int FindNextRowIndex(Field searchField, string searchContent, int start, int entityRowCount)
        {
            int findIndex = -1; // 找到的行索引
            // Scans up to entityRowCount - 1 inclusive and stops at the first hit, the nearest
            // matching row below the focus.
            for (int i = start; i < entityRowCount; i++)
            {
                if (IsMatchedSearchContent(searchField, searchContent, i))
                {
                    findIndex = i;
                    break;
                }
            }

            return findIndex;
        }

        /// <summary>
        /// 判断匹配该行是否匹配查找内容
        /// </summary>
        /// <param name="searchField"></param>
        /// <param name="searchContent"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool IsMatchedSearchContent(Field searchField, string searchContent, int row)
        {
            // The branches below are tried in order, so a field that passes more than one type
            // test takes the first one. Every branch compares with Contains against the non-blank
            // search text, so an empty display text never matches.
            bool isMatchSearchContent = false;
            string diplayName = string.Empty;
            // 字段为基础资料属性，显示值还要从源属性上取
            if (searchField is BasePropertyField)
            {
                // A base-data property field holds no value of its own. The base-data object is
                // read from its controlling field on the same row, and a row with no object there
                // cannot match.
                DynamicObject rowObj = View.ParentFormView.Model.GetValue(searchField.ControlField, row) as DynamicObject;
                if (rowObj == null)
                {
                    return false;
                }
                // 源属性处理取值
                BasePropertyField bsdSrcField = searchField as BasePropertyField;
                // 取属性字段显示值 bizObject  此infoField 所在实体的数据包对象
                diplayName = GetBaseDataFieldValue(View.ParentFormView, searchField.ControlField, rowObj, bsdSrcField.SrcDisplayFieldName);
                // 若属性实际取值类型为枚举
                if (bsdSrcField.SourceField is ComboField)
                {
                    // When the property's source is a combo, the raw stored value is replaced by
                    // the item caption, so users search by the text they see.
                    ComboField comboField = bsdSrcField.SourceField as ComboField;
                    diplayName = GetComboFieldEnumItem(comboField, diplayName);
                }

                isMatchSearchContent = diplayName.Contains(searchContent);
            }
            else if (searchField is AssistantField)//辅助资料类型需要特殊处理
            {
                // For assistant data, only the FDataValue of the referenced object is compared. An
                // empty cell never matches.
                object value = View.ParentFormView.Model.GetValue(searchField, row);
                if (value == null)
                {
                    return false;
                }
                diplayName = Convert.ToString((value as DynamicObject)["FDataValue"]);
                isMatchSearchContent = diplayName.Contains(searchContent);
            }
            else if (searchField is BaseDataField)
            {
                // A base-data cell matches on either its number or its name. If the object type
                // has no Number property, diplayName stays empty, so only the name can match.
                object value = View.ParentFormView.Model.GetValue(searchField, row);
                if (value == null)
                {
                    return false;
                }

                DynamicObject bsdObj = value as DynamicObject;
                // 同时匹配基础资料编码，如果为字符串类型编码，比如科目表，就会查错（输入3001查到40713001的情况，字符串类型是按区间查找的）
                if (bsdObj.DynamicObjectType.Properties.Contains("Number"))
                {
                    diplayName = Convert.ToString(bsdObj["Number"]);
                }

                // 再查名称
                string bsdName = Convert.ToString(bsdObj["Name"]);
                isMatchSearchContent = diplayName.Contains(searchContent) || (bsdName.Contains(searchContent));
            }
            else if (searchField is ComboField)
            {
                // 判断所选字段是否为下拉框
                ComboField comboField = searchField as ComboField;
                // The stored combo value is turned into its caption. A value with no matching item
                // gives an empty string and so never matches.
                string comboValue = Convert.ToString(View.ParentFormView.Model.GetValue(searchField, row));
                diplayName = GetComboFieldEnumItem(comboField, comboValue);
                isMatchSearchContent = diplayName.Contains(searchContent);
            }
            else if (searchField is RelatedFlexGroupField && (searchField as RelatedFlexGroupField).BDFlexType.FormId == "BD_FLEXSITEMDETAILV")
            {
                // Auxiliary-property values are joined with '.' before matching, so the text can
                // span values. For example, values "Red" and "L" give "Red.L", which "d.L"
                // matches.
                object value = View.ParentFormView.Model.GetValue(searchField, row);
                if (value == null)
                {
                    return false;
                }

                diplayName = GetAuxPropShowName(value as DynamicObject);
                isMatchSearchContent = diplayName.Contains(searchContent);
            }
            else
            {
                // 字段直接作为显示值参与匹配
                diplayName = Convert.ToString(View.ParentFormView.Model.GetValue(searchField, row));
                // Any other field is compared as Convert.ToString of its raw value; a null value
                // becomes an empty string and never matches.
                isMatchSearchContent = diplayName.Contains(searchContent);
            }

            return isMatchSearchContent;
        }

        /// <summary>
        /// 获取辅助属性显示名称
        /// </summary>
        /// <param name="auxPropObj"></param>
        /// <returns></returns>
        private string GetAuxPropShowName(DynamicObject auxPropObj)
        {
            // Builds the display text of an auxiliary-property object by checking every auxiliary
            // property definition, selected by forbid and document status, against that object.
            List<string> auxPropValueList = new List<string>();
            // 一次性取出对象型辅助属性，再遍历
            QueryBuilderParemeter qureyParam = new QueryBuilderParemeter();
            qureyParam.FormId = "BD_FLEXAUXPROPERTY";
            qureyParam.SelectItems = SelectorItemInfo.CreateItems("FFlexNumber", "FValueType");
            qureyParam.FilterClauseWihtKey = string.Format("FFORBIDSTATUS='A' AND FDOCUMENTSTATUS='C'");
            // The definitions are queried on every call, which means once for each row the search
            // reaches in this branch.
            DynamicObjectCollection auxPropList = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qureyParam, null);

            string fieldKey, fieldValueType;

            foreach (DynamicObject obj in auxPropList)
            {
                // The flex number minus its first character is used as the property key on the
                // auxiliary-property object; for example, "FF100001" gives "F100001".
                fieldKey = Convert.ToString(obj["FFlexNumber"]).Substring(1);
                fieldValueType = Convert.ToString(obj["FValueType"]);
                string auxVlaue = string.Empty;
                // Value type "0" reads Name and "1" reads FDataValue from a referenced object, and
                // "2" uses the stored value as text. Any other type adds nothing.
                switch (fieldValueType)
                {
                    case "0":
                        if (auxPropObj[fieldKey] != null)
                        {
                            auxVlaue = Convert.ToString((auxPropObj[fieldKey] as DynamicObject)["Name"]);
                        }

                        break;
                    case "1":
                        auxVlaue = auxPropObj[fieldKey] == null ? "" : Convert.ToString((auxPropObj[fieldKey] as DynamicObject)["FDataValue"]);
                        break;
                    case "2":
                        auxVlaue = Convert.ToString(auxPropObj[fieldKey]);
                        break;
                }

                // Blank values are skipped, so the joined text has no empty segments between dots.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(auxVlaue))
                {
                    auxPropValueList.Add(auxVlaue);
                }
            }

            // Segments follow the order in which the query returned the definitions.
            return String.Join(".", auxPropValueList); // 辅助属性多个值拼接上.
        }

        /// <summary>
        /// 获取菜单枚举值类型字段的枚举
        /// </summary>
        /// <param name="comboField"></param>
        /// <param name="comboValue"></param>
        /// <returns></returns>
        private string GetComboFieldEnumItem(ComboField comboField, string comboValue)
        {
            // This maps a stored enum value to its caption. A blank value is returned unchanged. A
            // value not found among the items gives an empty string.
            string diplayName = string.Empty;
            // Items are matched by exact string equality between each item's Value and the stored
            // value.
            EnumObject enumObject = (EnumObject)comboField.EnumObject;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(comboValue))
            {
                // 若实际值域内可以找到
                EnumItem enumItem = enumObject.Items.Where(p => p.Value.Equals(comboValue)).FirstOrDefault();
                diplayName = enumItem == null ? string.Empty : enumItem.Caption.ToString();
            }
            else
            {
                diplayName = comboValue;
            }

            return diplayName;
        }

        /// <summary>
        /// 实现基础资料字段值的获取，用于查找行插件按具体属性查找的情况
        /// </summary>
        /// <param name="view">表单视图对象</param>
        /// <param name="bsdField">属性字段所属基础资料字段</param>
        /// <param name="baseDataObj">属性字段所属基础资料对象</param>
        /// <param name="propertyKey">属性字段标识</param>
        /// <returns>返回属性显示值</returns>
        private static string GetBaseDataFieldValue(IDynamicFormView view, Field bsdField, DynamicObject baseDataObj, string propertyKey)
        {
            // 获取基础资料字段属性的逻辑
            object retValue = null;
            //上级基础资料
            BaseDataField baseDataField = bsdField as BaseDataField;

            // The metadata of the form that bsdField looks up is read from the cache, and
            // propertyKey is resolved there. bsdField is used as a BaseDataField here.
            FormMetadata formMetadata = FormMetaDataCache.GetCachedFormMetaData(view.Context, baseDataField.LookUpObject.FormId);
            Field field = formMetadata.BusinessInfo.GetField(propertyKey);
            // An unknown property, or no base-data object, yields an empty string.
            if (field == null || baseDataObj == null)
            {
                return "";
            }

            // Localized values collect in this list and plain values in retValue. At the end, any
            // localized value replaces whatever plain value was found.
            List<LocaleValue> value = new List<LocaleValue>();
            // A property of the header entity is read straight from the base-data object; one the
            // loaded object lacks leaves the result empty.
            if (field.Entity is HeadEntity)
            {
                if (baseDataObj.DynamicObjectType.Properties.Contains(field.PropertyName))
                {
                    if (field is BaseDataField)
                    {
                        // 基础资料处理
                        BaseDataField filedBase = field as BaseDataField;
                        // A nested base-data value shows its name property first, then its number
                        // property, then a property literally named Number.
                        DynamicObject filedValue = filedBase.GetFieldValue(baseDataObj) as DynamicObject;
                        object fieldApp = null;
                        if (filedValue != null)
                        {
                            //属性对应关系戴控制
                            if (filedBase.NameProperty != null && filedValue.DynamicObjectType.Properties.Contains(filedBase.NameProperty.PropertyName))
                            {
                                fieldApp = filedValue[filedBase.NameProperty.PropertyName];
                            }
                            else if (filedBase.NumberProperty != null && filedValue.DynamicObjectType.Properties.Contains(filedBase.NumberProperty.PropertyName))
                            {
                                fieldApp = filedValue[filedBase.NumberProperty.PropertyName];
                            }
                            // 默认值不能省略
                            if (fieldApp == null && filedValue.DynamicObjectType.Properties.Contains("Number"))
                            {
                                fieldApp = filedValue["Number"];
                            }
                        }
                        // 基础资料获取方式不同，若有值再排除LocalValue
                        if (fieldApp != null)
                        {
                            if (fieldApp is LocaleValue)
                            {
                                value.Add(fieldApp as LocaleValue);
                            }
                            else
                            {
                                retValue = fieldApp;
                            }
                        }
                    }
                    else
                    {
                        // A plain header property is taken as is, apart from localized values,
                        // which go to the list.
                        object _value = baseDataObj[field.PropertyName];
                        if (_value is LocaleValue)
                        {
                            value.Add(_value as LocaleValue);
                        }
                        else
                        {
                            retValue = _value;
                        }
                    }
                }
            }
            else
            {
                // A property of an entry is gathered from every row of that entry, and the values
                // are joined with commas.
                string entityKey = formMetadata.BusinessInfo.GetEntity(field.EntityKey).EntryName;
                if (baseDataObj.DynamicObjectType.Properties.Contains(entityKey))
                {
                    string multiValue = string.Empty;
                    DynamicObjectCollection dynamicObjectCollection = baseDataObj[entityKey] as DynamicObjectCollection;
                    foreach (DynamicObject rowObj in dynamicObjectCollection)
                    {
                        if (rowObj.DynamicObjectType.Properties.Contains(field.PropertyName))
                        {
                            if (field is BaseDataField)
                            {
                                // 基础资料处理
                                BaseDataField filedBase = field as BaseDataField;
                                DynamicObject filedValue = filedBase.GetFieldValue(rowObj) as DynamicObject;
                                object fieldApp = null;
                                if (filedValue != null && filedBase.NameProperty != null && filedValue.DynamicObjectType.Properties.Contains(filedBase.NameProperty.PropertyName))
                                {
                                    fieldApp = filedValue[filedBase.NameProperty.PropertyName];
                                }
                                else if (filedValue != null && filedBase.NumberProperty != null && filedValue.DynamicObjectType.Properties.Contains(filedBase.NumberProperty.PropertyName))
                                {
                                    fieldApp = filedValue[filedBase.NumberProperty.PropertyName];
                                }
                                // 默认值不能省略
                                if (fieldApp == null && filedValue != null && filedValue.DynamicObjectType.Properties.Contains("Number"))
                                {
                                    fieldApp = filedValue["Number"];
                                }
                                // 基础资料获取方式不同，若有值再排除LocalValue
                                if (fieldApp != null)
                                {
                                    if (fieldApp is LocaleValue)
                                    {
                                        value.Add(fieldApp as LocaleValue);
                                    }
                                    else
                                    {
                                        multiValue += (fieldApp.ToString() + ",");
                                    }
                                }
                            }
                            else if (field is RelatedFlexGroupField)
                            {
                                RelatedFlexGroupField filedBase = field as RelatedFlexGroupField;
                                // A flex group value in an entry row contributes the platform's
                                // summary-view display name.
                                multiValue += (filedBase.GetDisplayName(view, rowObj[field.PropertyName] as DynamicObject, baseDataField, baseDataObj, EnumDisplayNameSpecies.SummaryView) + ",");
                            }
                            else
                            {
                                // Rows whose value is blank after ToString are skipped.
                                if (rowObj[field.PropertyName] is LocaleValue)
                                {
                                    value.Add(rowObj[field.PropertyName] as LocaleValue);
                                }
                                else if (!string.IsNullOrWhiteSpace(rowObj[field.PropertyName].ToString()))
                                {
                                    multiValue += (rowObj[field.PropertyName].ToString() + ",");
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(multiValue))
                    {
                        // For example, rows "A" and "B" build "A,B,", which is trimmed to "A,B".
                        retValue = multiValue.TrimEnd(',');
                    }
                }
            }

            // If any localized value was found, retValue is overwritten, so plain values joined
            // from other entry rows are dropped.
            if (!ListUtils.IsEmpty(value))
            {
                retValue = value;
            }
            {
                if (retValue is IEnumerable<LocaleValue>)
                {
                    IEnumerable<LocaleValue> localeValues = retValue as IEnumerable<LocaleValue>;
                    // Each localized value is rendered in the current user's locale and joined
                    // with commas.
                    retValue = string.Join(",", localeValues.Select(o => o[view.Context.UserLocale.LCID]));
                }

                if (retValue == null)
                {
                    retValue = "";
                }
                // A property that produced nothing comes back as an empty string, never null.
                return Convert.ToString(retValue);
            }
        }
    }
}
