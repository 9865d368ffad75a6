/*
 * Expands one print-template field into a flat list of derived child fields, then reads those
 * children back and registers dynamic fields. The fields it handles are base-data lookups, large
 * text, related flex groups, lot fields and base-data text fields. GetSubFieldByMetaData is the
 * entry point: it picks an Add helper by the runtime type of the field's FieldObject and loads
 * lookup form metadata through a supplied delegate or a metadata service proxy. The Add helpers
 * append into the caller-owned collection. Most of them build names as dotted paths such as
 * "Parent.Child", and where a helper tests needCheckContains, a true value makes it skip items the
 * collection already contains by Field equality. GetSubField, IsBaseDataField and IsSimleField
 * recognise children by those same name patterns, so changing a generated key here needs a
 * matching change there. RegistDynamic separately appends a formatted dynamic field for flex item
 * detail fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using static Kingdee.BOS.NotePrinting.ReportOne.Common.Data.DynamicFieldParamter;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VersionInfor;
using Field = Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field;
using MetaField = Kingdee.BOS.Core.Metadata.FieldElement.Field;

namespace Kingdee.BOS.NotePrinting.Util
{
    /// <summary>
    /// 数据源处理
    /// </summary>
    public static class DataSourceUtil {
        /// <summary>
        /// 添加子属性映射字段(子属性字段为基础资料字段)
        /// </summary>
        /// <param name="notePrintField">基础资料字段</param>
        /// <param name="fieldList">映射字段国技术</param>
        /// <param name="formMetadata">基础资料元数据实体</param>
        public static void AddBaseDataSubField(Field notePrintField, ICollection<Field> fieldList, FormMetadata formMetadata, bool needCheckContains = false) {
            // Differs from AddBaseDataField only by passing isGetSubField as true, which
            // additionally sets IsSubFieldBaseProperty on the base-property children it generates.
            AddBaseDataFieldCore(notePrintField, fieldList, formMetadata, needCheckContains, true);
        }
        /// <summary>
        /// 获取子属性映射字段
        /// </summary>
        public static void AddBaseDataField(Field notePrintField, ICollection<Field> fieldList, FormMetadata formMetadata, bool needCheckContains = false) {
            // Same walk over the lookup form's fields, without the sub-field flag.
            AddBaseDataFieldCore(notePrintField, fieldList, formMetadata, needCheckContains);
        }

        /// <param name="isGetSubField">是否是获取子属性字段</param>
        public static void AddBaseDataFieldCore(Field notePrintField, 
            ICollection<Field> fieldList, 
            FormMetadata formMetadata, 
            bool needCheckContains = false,
            bool isGetSubField = false
            ) {
            // A null list or null metadata ends silently with nothing added; notePrintField itself
            // is not null-checked, so a null argument throws on the next line.
            if (fieldList == null) return;
            if (formMetadata == null) return;
            // The cast result is used only as a gate: only fields whose FieldObject is a
            // BaseDataField are expanded.
            var baseDataField = notePrintField.FieldObject as BaseDataField;
            if (baseDataField == null) return;
            // Evaluated once before the loop; when the edition equals Edition.创新版,
            // organization-related fields of the lookup form are left out of the generated list.
            bool isNoOrg = VersionBase.GetProductEdition() == Edition.创新版;
            foreach (var field in formMetadata.BusinessInfo.GetFieldList()) {
                if (isNoOrg) {
                    //跳过apv中基础资料类型字段中关联组织字段
                    var basedField = field;
                    // A base-property field shows a property of the field named by
                    // ControlFieldKey, so the organization test is applied to that controlling
                    // field rather than to the property itself.
                    if (field is BasePropertyField && field.ControlFieldKey != null) {
                        basedField = formMetadata.BusinessInfo.GetField(field.ControlFieldKey);
                    }
                    if (basedField is OrgField) {
                        continue;
                    }
                    var lookup = basedField as BaseDataField;
                    // Both ways of referencing an organization are dropped: an OrgField, or a
                    // base-data lookup whose FormId matches ORG_Organizations ignoring case.
                    if (lookup != null && lookup.LookUpObject != null && lookup.LookUpObject.FormId.EqualsIgnoreCase("ORG_Organizations")) {
                        continue;
                    }
                }
                //这种字段会导致循环引用，异常
                if (field is ProxyField) {
                    continue;
                }
                // Name joins the parent's Name with the child Key, and the alias joins Alias with
                // the child display Name; for example, parent "P" and child key "FNumber" give
                // "P.FNumber".
                var appendField = Field.ValueOf(string.Format("{0}.{1}", notePrintField.Name, field.Key),
                                                string.Format("{0}.{1}", notePrintField.Alias, field.Name));
                if (field is DecimalField) {
                    appendField.IsDecimal = true;
                }
                // Base-property children get both IsBaseProperty and IsProxyOrBaseProperty.
                if (field is BasePropertyField) {
                    appendField.IsBaseProperty = true;
                    appendField.IsProxyOrBaseProperty = true;
                    if (isGetSubField) appendField.IsSubFieldBaseProperty = true;
                }
                var multiBaseField = field as MulBaseDataField;
                MetaField nameField = null;
                // For multi-select base data and multi-select assistant fields, the number
                // property is resolved in the same lookup form so that an extra number child can
                // be produced; otherwise nameField stays null.
                if (multiBaseField != null && multiBaseField.NumberProperty != null) {
                    nameField = formMetadata.BusinessInfo.GetField(multiBaseField.NumberProperty.Key);
                }
                var multiAssistField = field as MulAssistantField;
                if (multiAssistField != null && multiAssistField.NumberProperty != null) {
                    nameField = formMetadata.BusinessInfo.GetField(multiAssistField.NumberProperty.Key);
                }
                if (nameField != null) {
                    // For example, parent "P", child key "K" and number key "FNumber" give
                    // "P.K_FNumber"; it is added before the plain child, so it comes first in list
                    // order.
                    var nameAppendField = Field.ValueOf(string.Format("{0}.{1}_{2}", notePrintField.Name, field.Key, nameField.Key),
                            string.Format("{0}.{1}_{2}", notePrintField.Alias, field.Name, nameField.Name));
                    if (!needCheckContains || !fieldList.Contains(appendField))
                        fieldList.Add(nameAppendField);
                }
                // With needCheckContains false every child is appended, so calling twice on the
                // same list doubles the entries.
                if (!needCheckContains || !fieldList.Contains(appendField))
                    fieldList.Add(appendField);
            }
        }

        /// <summary>
        /// 添加多行文本字段(多行文本字段为多语言文本字段; 添加标题, 内容字段)
        /// </summary>
        /// <param name="notePrintField">多行文本字段</param>
        /// <param name="fieldList">添加用的字段队列</param>
        /// <param name="needCheckContains">是否需要判断重复添加</param>
        public static void AddLargeTextField(Field notePrintField, ICollection<Field> fieldList, bool needCheckContains = false) {
            // Produces at most two children, both flagged IsLargeTextProperty and pointing back to
            // notePrintField through ParentField, which IsBaseDataField later uses to find their
            // parent.
            if (fieldList == null) return;
            var largeTextField = notePrintField.FieldObject as LargeTextField;
            if (largeTextField == null) return;
            // The title child reuses the bare large-text Key with no parent prefix;
            // GetLargetTextField recognises it by that Name together with a null FieldObject.
            var titleField = Field.ValueOf(largeTextField.Key, largeTextField.Name + ResManager.LoadKDString("_标题", "002024030031610", SubSystemType.NOPM));
            titleField.IsLargeTextProperty = true;
            titleField.ParentField = notePrintField;
            if (!needCheckContains || !fieldList.Contains(titleField))
                fieldList.Add(titleField);
            // The content child key is the Key plus "_Tag"; for example, "FNote" yields the
            // children "FNote" and "FNote_Tag".
            var contentField = Field.ValueOf(largeTextField.Key + "_Tag", largeTextField.Name + ResManager.LoadKDString("_内容", "002024030031611", SubSystemType.NOPM));
            contentField.IsLargeTextProperty = true;
            contentField.ParentField = notePrintField;
            if (!needCheckContains || !fieldList.Contains(contentField))
                fieldList.Add(contentField);
        }

        /// <summary>
        /// 添加多选基础资料字段
        /// </summary>
        public static void AddMultiBaseDataField(Field notePrintField, ICollection<Field> fieldList, FormMetadata formMetadata, bool needCheckContains = false) {
            // Adds only the name and number children of the lookup, not every property of the
            // lookup form, and passes no extra action.
            AddNameNumberField(notePrintField, fieldList, formMetadata, needCheckContains, null);
        }

        /// <summary>
        /// nameExtendAct runs right after the name child is added and receives the resolved name
        /// metadata field; it is not called when NameProperty is null or its key is not found in
        /// formMetadata.
        /// </summary>
        private static void AddNameNumberField(Field notePrintField, ICollection<Field> fieldList, FormMetadata formMetadata, bool needCheckContains, Action<MetaField> nameExtendAct) {
            if (fieldList == null) return;
            if (formMetadata == null) return;
            var baseDataField = notePrintField.FieldObject as BaseDataField;
            if (baseDataField == null) return;
            // Property keys come from the field itself but are resolved against the lookup form's
            // BusinessInfo; a key missing there adds nothing.
            if (baseDataField.NameProperty != null) {
                //名称控制字段
                var nameField = formMetadata.BusinessInfo.GetField(baseDataField.NameProperty.Key);
                if (nameField != null) {
                    var nameAppendField = Field.ValueOf(string.Format("{0}.{1}", notePrintField.Name, nameField.Key),
                                                        string.Format("{0}.{1}", notePrintField.Alias, nameField.Name));
                    if (!needCheckContains || !fieldList.Contains(nameAppendField))
                        fieldList.Add(nameAppendField);
                    if (nameExtendAct != null) nameExtendAct(nameField);
                }
            }
            if (baseDataField.NumberProperty != null) {
                //编码控制字段
                var numberField = formMetadata.BusinessInfo.GetField(baseDataField.NumberProperty.Key);
                if (numberField != null) {
                    // Same dotted pattern as the name child, for example "P.FNumber".
                    var numberAppendField = Field.ValueOf(string.Format("{0}.{1}", notePrintField.Name, numberField.Key),
                                                          string.Format("{0}.{1}", notePrintField.Alias, numberField.Name));
                    if (!needCheckContains || !fieldList.Contains(numberAppendField))
                        fieldList.Add(numberAppendField);
                }
            }
        }

        /// <summary>
        /// 添加关联核算项目ext字段
        /// </summary>
        public static void AddRelatedFlexGroupField(Field notePrintField, ICollection<Field> fieldList, bool needCheckContains = false) {
            // Every child made here goes through AddRelatedFlexGroupFieldExtendList, so each
            // carries IsRelatedFlexGroupFieldExtend.
            if (fieldList == null) return;
            var relatedFlexGroupField = notePrintField.FieldObject as RelatedFlexGroupField;
            if (relatedFlexGroupField == null) return;
            var fieldsList = relatedFlexGroupField.RelateFlexBusinessInfo.GetFieldList();
            // An empty field list in the related flex business info ends the method with nothing
            // added, not even the combined-value children.
            if (fieldsList == null || fieldsList.Count <= 0) return;
            // FOPCODE is excluded only from the per-item children below, and the key match is
            // case-sensitive.
            var filteredFieldList = fieldsList.Where(p => !p.Key.Equals("FOPCODE")).ToList();
            //添加组合值
            var combineField = Field.ValueOf(
                string.Format("{0}", notePrintField.Name),
                string.Format(ResManager.LoadKDString("{0}组合值", "002479030026450", SubSystemType.NOPM), notePrintField.Alias));
            // The first combined-value child is named exactly the parent's Name with no dot and
            // has ParentField set, so GetRelatedFlexGroupField can only pick it up through its
            // ParentField and Name check.
            combineField.ParentField = notePrintField;
            if (!needCheckContains || !fieldList.Contains(combineField))
                AddRelatedFlexGroupFieldExtendList(fieldList, combineField);
            //添加组合值(多语言)
            combineField = Field.ValueOf(
                string.Format("{0}.{0}", notePrintField.Name),
                string.Format(ResManager.LoadKDString("{0}组合值(多语言)", "00215212030032300", SubSystemType.NOPM), notePrintField.Alias));
            // The second combined child repeats the name, for example "FDetailID.FDetailID", and
            // also has ParentField set.
            combineField.ParentField = notePrintField;
            if (!needCheckContains || !fieldList.Contains(combineField))
                AddRelatedFlexGroupFieldExtendList(fieldList, combineField);
            //核算项目获取所有编码，名称
            if (notePrintField.Name == "FDetailID"||relatedFlexGroupField.RelatedBDFlexItemLinkField.Equals("BD_FLEXITEMDETAILV")) {
                AddCodeNameNode(fieldList, notePrintField,relatedFlexGroupField.Key, needCheckContains);
            }
            // Computed once for the two link values; when true, each filtered item also gets a
            // number child from AddCodeNumberNode.
            bool isFlexValue = relatedFlexGroupField.RelatedBDFlexItemLinkField.Equals("BD_FLEXSITEMDETAILV") || relatedFlexGroupField.RelatedBDFlexItemLinkField.Equals("BD_FLEXVALUESDETAIL");

            foreach (var fe in filteredFieldList) {
                var appendField = Field.ValueOf(string.Format("{0}.{1}", notePrintField.Name, fe.Key),
                                                string.Format("{0}.{1}", notePrintField.Alias, fe.Name));
                if (!needCheckContains || !fieldList.Contains(appendField)) {
                    AddRelatedFlexGroupFieldExtendList(fieldList, appendField);
                }
                //多语言文本
                if (fe is ILookUpField) {
                    appendField = Field.ValueOf(string.Format("{0}.{1}{2}", notePrintField.Name, fe.Key, "_MulLang"),
                                                string.Format(ResManager.LoadKDString("{0}.{1}(多语言)", "00215212030032301", SubSystemType.NOPM), notePrintField.Alias, fe.Name));
                    if (!needCheckContains || !fieldList.Contains(appendField)) {
                        AddRelatedFlexGroupFieldExtendList(fieldList, appendField);
                    }
                }
                //核算项目值核算项目值详情则需要获取编码的属性
                if (isFlexValue)
                    AddCodeNumberNode(fieldList, notePrintField, fe, needCheckContains);
            }
        }

        /// <summary>
        /// 添加编码节点
        /// </summary>
        private static void AddCodeNumberNode(ICollection<Field> fieldList, Field parentField, MetaField refField, bool needCheckContains) {
            // Only base-data items with a NumberProperty produce a node, named with three segments
            // "Parent.Item.NumberKey".
            var basedatafield = refField as BaseDataField;
            if (basedatafield == null) return;
            if (basedatafield.NumberProperty == null) return;

            var appendField = Field.ValueOf(string.Format("{0}.{1}.{2}", parentField.Name, refField.Key, basedatafield.NumberProperty.Key),
                    string.Format(ResManager.LoadKDString("{0}.{1}.编码", "002425000007703", SubSystemType.NOPM), parentField.Alias, refField.Name));
            if (!needCheckContains || !fieldList.Contains(appendField))
                AddRelatedFlexGroupFieldExtendList(fieldList, appendField);
        }

        /// <summary>
        /// 添加核算项目编码节点和名称节点
        /// </summary>
        private static void AddCodeNameNode(ICollection<Field> fieldList, Field field, string fieldKey, bool needCheckContains) {
            // Adds five children with the fixed suffixes DetailCode, DetailName,
            // DetailName_MulLang, TypeAndName and TypeAndName_MulLang after fieldKey; for example,
            // "FDetailID" gives "FDetailID.DetailCode". The aliases use the print field's Alias.
            var appendField = Field.ValueOf(string.Format("{0}.DetailCode", fieldKey),
                string.Format(ResManager.LoadKDString("{0}.编码", "002479000003110", SubSystemType.NOPM), field.Alias));
            if (!needCheckContains || !fieldList.Contains(appendField))
                AddRelatedFlexGroupFieldExtendList(fieldList, appendField);
            var appendField1 = Field.ValueOf(string.Format("{0}.DetailName", fieldKey),
                       string.Format(ResManager.LoadKDString("{0}.名称", "002479000003109", SubSystemType.NOPM), field.Alias));
            if (!needCheckContains || !fieldList.Contains(appendField1))
                AddRelatedFlexGroupFieldExtendList(fieldList, appendField1);
            var appendField2 = Field.ValueOf(string.Format("{0}.DetailName_MulLang", fieldKey),
                       string.Format(ResManager.LoadKDString("{0}.名称(多语言)", "00215212030033789", SubSystemType.NOPM), field.Alias));
            if (!needCheckContains || !fieldList.Contains(appendField2))
                AddRelatedFlexGroupFieldExtendList(fieldList, appendField2);
            var appendField3 = Field.ValueOf(string.Format("{0}.TypeAndName", fieldKey),
                        string.Format(ResManager.LoadKDString("{0}.类型名称", "002479000006323", SubSystemType.NOPM), field.Alias));
            if (!needCheckContains || !fieldList.Contains(appendField3))
                AddRelatedFlexGroupFieldExtendList(fieldList, appendField3);
            var appendField4 = Field.ValueOf(string.Format("{0}.TypeAndName_MulLang", fieldKey),
                        string.Format("{0}.类型名称(多语言)", field.Alias));
            if (!needCheckContains || !fieldList.Contains(appendField4))
                AddRelatedFlexGroupFieldExtendList(fieldList, appendField4);
        }

        /// <summary>
        /// 核算项目组合值， 核算项目属性设置
        /// </summary>
        private static void AddRelatedFlexGroupFieldExtendList(ICollection<Field> fieldList, Field field) {
            // The flag is set on the Field object before it is added; this helper does no
            // duplicate check, so callers do it beforehand.
            if (fieldList == null || field == null) return;
            field.IsRelatedFlexGroupFieldExtend = true;
            fieldList.Add(field);
        }

        /// <summary>
        /// 添加批号文本字段
        /// </summary>
        /// <param name="notePrintField">批号字段</param>
        /// <param name="fieldList">添加用的字段队列</param>
        /// <param name="needCheckContains">是否需要判断重复添加</param>
        public static void AddLotTextField(Field notePrintField, ICollection<Field> fieldList, bool needCheckContains = false) {
            if (fieldList == null) return;
            var lotField = notePrintField.FieldObject as LotField;
            // Nothing is added unless TextFieldName is non-blank; the child key is built from the
            // lot field's metadata Key plus ".Text", not from the print Name.
            if (lotField == null || string.IsNullOrWhiteSpace(lotField.TextFieldName)) return;
            var fieldKey = string.Format("{0}.Text", lotField.Key);
            var textField = Field.ValueOf(fieldKey,
                string.Format("{0}.{1}", notePrintField.Alias, ResManager.LoadKDString("文本", "002024030006469", SubSystemType.NOPM)));
            if (!needCheckContains || !fieldList.Contains(textField))
                fieldList.Add(textField);
        }        
        /// <summary>
        /// 添加基础资料文本字段
        /// </summary>
        /// <param name="notePrintField">基础资料文本字段</param>
        /// <param name="fieldList">添加用的字段队列</param>
        /// <param name="needCheckContains">是否需要判断重复添加</param>
        public static void AddBaseDataTextField(Field notePrintField, ICollection<Field> fieldList, bool needCheckContains = false) {
            if (fieldList == null) return;
            var dt = notePrintField.FieldObject as BaseDataTextField;
            if (dt == null || string.IsNullOrWhiteSpace(dt.TextFieldName)) return;
            // Same pattern as the lot text child, with the same localized alias suffix.
            var fieldKey = string.Format("{0}.Text", dt.Key);
            var textField = Field.ValueOf(fieldKey,
                string.Format("{0}.{1}", notePrintField.Alias, ResManager.LoadKDString("文本", "002024030006469", SubSystemType.NOPM)));
            if (!needCheckContains || !fieldList.Contains(textField))
                fieldList.Add(textField);
        }

        /// <summary>
        /// 根据元数据获取子属性字段
        /// </summary>
        public static void GetSubFieldByMetaData(Field notePrintField, ICollection<Field> notePrintFieldList) {
            // A null loader makes GetBaseDataFieldLinkInfo fall back to the metadata service
            // proxy.
            GetSubFieldByMetaData(notePrintField, notePrintFieldList, null);
        }
        
        /// <summary>
        /// 根据元数据获取子属性字段
        /// </summary>
        public static void GetSubFieldByMetaData(Field notePrintField, ICollection<Field> notePrintFieldList, Func<string, FormMetadata> getFormMetaData) {

            // Branch order matters: MulBaseDataField, ItemClassField, LotField and
            // BaseDataTextField are tested before the general case, so each of these subtypes
            // reaches only its own handler.
            var baseDataField = notePrintField.FieldObject as BaseDataField;
            if (baseDataField != null) {//如果不为基础资料字段则不获取子字段
                // Loaded before dispatch and may be null when there is no LookUpObject or FormId.
                // Then the metadata-based helpers add nothing, while the lot and base-data text
                // children are still added.
                var baseDataFormMetadata = GetBaseDataFieldLinkInfo(baseDataField, getFormMetaData);
                if (baseDataField is MulBaseDataField) {//多选基础资料字段连接标准基础资料
                    AddMultiBaseDataField(notePrintField, notePrintFieldList, baseDataFormMetadata);
                } else if (baseDataField is ItemClassField) {//物料分类
                    // Item class gets duplicate-checked name and number children, plus a
                    // "_MulLang" child for the name field, for example "P.FName_MulLang".
                    AddNameNumberField(notePrintField, notePrintFieldList, baseDataFormMetadata, true, x => {
                        var appendField = Field.ValueOf(string.Format("{0}.{1}_MulLang", notePrintField.Name, x.Key),
                                                   string.Format("{0}.{1}(多语言)", notePrintField.Alias, x.Name));
                        if (!notePrintFieldList.Contains(appendField))
                            notePrintFieldList.Add(appendField);
                    });
                } else if (baseDataField is LotField) {//批号
                    // The text child is added before the sub-fields; these calls keep the default
                    // needCheckContains of false.
                    AddLotTextField(notePrintField, notePrintFieldList);
                    AddBaseDataSubField(notePrintField, notePrintFieldList, baseDataFormMetadata);
                } else if (baseDataField is BaseDataTextField) {
                    AddBaseDataTextField(notePrintField, notePrintFieldList);
                    AddBaseDataSubField(notePrintField, notePrintFieldList, baseDataFormMetadata);
                } else {
                    AddBaseDataSubField(notePrintField, notePrintFieldList, baseDataFormMetadata);
                }
            } else if (notePrintField.FieldObject is RelatedFlexGroupField) { //核算项目
                AddRelatedFlexGroupField(notePrintField, notePrintFieldList);
            } else if (notePrintField.FieldObject is LargeTextField) {//大文本
                AddLargeTextField(notePrintField, notePrintFieldList);
            }
        }

        private static FormMetadata GetBaseDataFieldLinkInfo(BaseDataField baseDataField, Func<string, FormMetadata> getFormMetaData) {
            FormMetadata baseDataFormMetadata = null;
            string fieldKey = null;
            if (baseDataField.LookUpObject != null) {
                fieldKey = baseDataField.LookUpObject.FormId;
            }
            if (!string.IsNullOrEmpty(fieldKey)) {
                if (getFormMetaData != null) {
                    // The loader receives the lookup FormId, and its result is returned as is,
                    // including null.
                    baseDataFormMetadata = getFormMetaData(fieldKey);
                } else {
                    //获取标准基础资料元数据
                    var metaProxy = new Kingdee.BOS.ServiceFacade.PelvaRa.Metadata.MetadataServiceV9Proxy();
                    // A new proxy object is created on each call made without a loader.
                    baseDataFormMetadata = metaProxy.GetFormMetadata(fieldKey, true);
                }
            }
            return baseDataFormMetadata;
        }
		
		/// <summary>
		/// 获取notePrintField中选择字段的子字段
		/// </summary>
		internal static ICollection<Field> GetSubField(Field notePrintField, ICollection<Field> fieldList) {
			// A null FieldObject returns null; every other path returns a new list, which may be
			// empty.
			if (notePrintField.FieldObject == null) return null;
			if (notePrintField.FieldObject is LargeTextField) {//大文本
				// Each branch matches children by the name patterns its matching Add helper
				// produces.
				return GetLargetTextField(notePrintField, fieldList);
			} else if (notePrintField.FieldObject is RelatedFlexGroupField) {//关联核算
				return GetRelatedFlexGroupField(notePrintField, fieldList);
			} else {
				return GetBaseDataField(notePrintField, fieldList);
			}
		}
		
		/// <summary>
		/// 获取大文本字段
		/// </summary>
		private static ICollection<Field> GetLargetTextField(Field notePrintField, ICollection<Field> fieldList) {
			var largeTextField = notePrintField.FieldObject as LargeTextField;
			ICollection<Field> result = new List<Field>();
			foreach (var item in fieldList) {
				// The title child is found by its bare key plus a null FieldObject, so the
				// large-text field itself, which has a FieldObject, is excluded. The "_Tag" child
				// matches whatever its FieldObject is, and both comparisons ignore case.
				if (item.FieldObject == null && item.Name.Equals(largeTextField.Key, StringComparison.OrdinalIgnoreCase)) {
					result.Add(item);
				} else if (item.Name.Equals(largeTextField.Key + "_Tag", StringComparison.OrdinalIgnoreCase)) {
					result.Add(item);
				}
			}
			return result;
		}
		
		/// <summary>
		/// 获取核算项目字段
		/// </summary>
		private static ICollection<Field> GetRelatedFlexGroupField(Field notePrintField, ICollection<Field> fieldList) {
			var relatedFlexGroupField = notePrintField.FieldObject as RelatedFlexGroupField;
			ICollection<Field> result = new List<Field>();
			foreach (var item in fieldList) {
				// The second test uses Contains, so any name holding "Name." anywhere matches. The
				// code and name nodes keyed by the metadata Key match only when that Key equals
				// the print Name.
				if (item.ParentField != null && item.Name.Equals(relatedFlexGroupField.Key)) {
					result.Add(item);
				} else if (item.Name.Contains(notePrintField.Name + ".")) {
					result.Add(item);
				}
			}
			return result;
		}

		/// <summary>
		/// 获取基础资料字段
		/// </summary>
		private static ICollection<Field> GetBaseDataField(Field notePrintField, ICollection<Field> fieldList) {
			ICollection<Field> result = new List<Field>();
			foreach (var item in fieldList) {
				// Case-sensitive prefix match: "P.X" and "P.X.Y" are both returned, but the parent
				// "P" is not.
				if (item.Name.StartsWith(notePrintField.Name + ".")) {
					result.Add(item);
				}
			}
			return result;
		}

		/// <summary>
		/// 判断是否为基础字段
		/// </summary>
		internal static bool IsBaseDataField(Field notePrintField, ICollection<Field> fieldList, out Field baseDataField) {
			baseDataField = null;
			if (notePrintField == null) return false;
			// Any dotted name is reported as a base-data child even when no parent is found;
			// baseDataField then stays null, as it also does when fieldList is null.
			if (notePrintField.Name.Contains(".")) {
				//key with parent field. (table.field)
				if (fieldList == null) return true;
				// Only the first segment is used; for example, "P.K_FNumber" looks for the
				// top-level field "P".
				var key = notePrintField.Name.Split('.')[0];
				baseDataField = fieldList.FirstOrDefault(x => x.ParentField == null && x.Name.Equals(key));
				return true;
			}
			//no table.field
			if (fieldList == null) return false;
            // Large-text title and content children have no dot, so their parent is found by
            // ParentField's Name among top-level fields.
            if (notePrintField.IsLargeTextProperty && notePrintField.ParentField != null) {
                //大文本有管理字段 field_Tag 并且匹配上级
                baseDataField = fieldList.FirstOrDefault(x => x.ParentField == null && x.Name.Equals(notePrintField.ParentField.Name));
                if (baseDataField != null) return true;
            }
			// Fallback: the first list item with a ParentField and the same Name supplies that
			// ParentField as the parent.
			foreach (var item in fieldList) {
				if (item.ParentField != null && notePrintField.Name.Equals(item.Name)) {
					baseDataField = item.ParentField;
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// 判断字段是否为简单字段 eg: field_Tag
		/// </summary>
		internal static bool IsSimleField(Field notePrintField) {
			// True for top-level names without a dot; the generated "_Tag" child has ParentField
			// set, so it is not simple.
			return notePrintField.ParentField == null && !notePrintField.Name.Contains(".");
		}
        
        /// <summary>
        /// 注册动态字段
        /// </summary>
        public static void RegistDynamic(BusinessInfo businessInfo, MetaField field, List<Field> fields) {
            // Null arguments end silently; only a RelatedFlexGroupField leads to a registration.
            if (businessInfo == null || field == null || fields == null) return;
            if (field is RelatedFlexGroupField) {
                RegistRelateFlexGroupFieldDynamic(businessInfo, (RelatedFlexGroupField)field, fields);
            }
        }

        /// <summary>
        /// 注册核算项目相关动态字段
        /// </summary>
        private static void RegistRelateFlexGroupFieldDynamic(BusinessInfo businessInfo, RelatedFlexGroupField flexField, List<Field> fields) {
            //暂时处理为核算项目详细的的处理
            if (flexField.RelatedBDFlexItemLinkField.Equals("BD_FLEXITEMDETAILV")) {
                // For example, Key "FDetailID" gives "FDetailIDNotePrintFormat".
                var fieldKey = string.Format("{0}NotePrintFormat", flexField.Key);
                var temp = businessInfo.GetField(fieldKey);
                // If businessInfo already has a field with that key, nothing is added, so repeated
                // calls against the same business info add it once.
                if (temp != null) return;
                // The expression puts the flex field's Key in single quotes; its other arguments
                // are fixed literals.
                var dynamicField = new DynamicField() {
                    DynamicFieldKey = fieldKey,
                    Expression = string.Format("FlexFormat('{0}','Type:Code,Name','/')", flexField.Key)
                };
                var bindingDynamicField = BindingExpDynamicField.CreateDynamicField(fieldKey, flexField.Name, flexField.EntityKey, dynamicField);
                // Appended to the caller's list only; businessInfo is read here but not changed.
                fields.Add(bindingDynamicField);
            }
        }
    }
}
