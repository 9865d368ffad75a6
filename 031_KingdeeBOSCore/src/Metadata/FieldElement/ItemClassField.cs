/*
 * Models a base-data field whose real lookup target is chosen at run time by a companion
 * ItemClassTypeField, the control field named by ControlFieldKey. Its default target is
 * BOS_ItemClass. GetRealLookUpObject and GetFilterRealLookUpObject read the selected class id and
 * ask the control field for the matching LookUpObject. On a form, the id comes from the current
 * row. In a common filter, the row is tried first, then the filter rows. The resolved object
 * drives the lookup list, the query form and primary key, and the org-isolation check. Check warns
 * at design time when the control field cannot be found.
 */
using Kingdee.BOS.Core.BasedataController;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class ItemClassField : BaseDataField
    {
        /// <summary>
        /// Chains to the keyed constructor with an empty key, so both constructors set the same
        /// lookup defaults.
        /// </summary>
        public ItemClassField() : this("")
        {
        }

        public ItemClassField(string key) : base(key)
        {
            // These defaults describe the item-class table itself. They are used until a lookup
            // resolves a concrete LookUpObject from the control field, or until ReplaceSourTable
            // changes the table name.
            LookUpObjectID = "BOS_ItemClass";
            LookUpType = 402;
            LookUpObject = new LookUpObject()
            {
                Id = "BOS_ItemClass",
                FormId = "BOS_ItemClass",
                NumberFieldName = "FNumber",
                NameFieldName = "FName",
                TableName = "T_BAS_ITEM",
                PkFieldName = "fitemid",
                NameFieldIsLocale = 1,
                MasterIdFieldName = "FMasterId",
                OrgFieldName = "FUseOrgId",
                StrategyType= Enu_BaseDataStrategyType.Distribute,
            };

            SrcDisplayFieldName = "FName";
            SrcFindFieldName = "FNumber";
            ElementType = 16;
            FieldType = 56;
        }

        /// <summary>
        /// The DefaultValue of 16 matches the value the constructor assigns.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(16)]
        public override int ElementType
        {
            get { return base.ElementType;  }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// The field's stored value is typed as a long id.
        /// </summary>
        public override Type GetPropertyType()
        {
            return typeof(long);
        }

        /// <summary>
        /// There is no null check on the lookup object, because GetRealLookUpObject throws
        /// KDExceptionValidate instead of returning null.
        /// </summary>
        public override DynamicFormShowParameter GetLookUpListParameter(IDynamicFormModel model, DynamicObject activeRow)
        {
            
            string errorMessage = string.Empty;

            DynamicFormShowParameter listShowParameter = null;
            listShowParameter = new ListShowParameter();
            

            LookUpObject lookUpObject = GetRealLookUpObject(model, activeRow);

            

            // 设置标签页的过滤条件、排序条件
            AddListParameter(model, activeRow, (ListShowParameter)listShowParameter, lookUpObject, "");

            return listShowParameter;
        }

        /// <summary>
        /// This is the filter-panel counterpart of GetLookUpListParameter. It returns null instead
        /// of a list parameter when no filter row for the control field exists in the panel named
        /// by controlkey.
        /// </summary>
        public override DynamicFormShowParameter GetFilterLookUpListParameter(string controlkey, IDynamicFormModel model, DynamicObject activeRow)
        {
            string errorMessage = string.Empty;

            DynamicFormShowParameter listShowParameter = null;
            listShowParameter = new ListShowParameter();


            LookUpObject lookUpObject = GetFilterRealLookUpObject(controlkey, model, activeRow);
            if (lookUpObject == null)
            {
                return null;
            }
            // 设置标签页的过滤条件、排序条件
            AddListParameter(model, activeRow, (ListShowParameter)listShowParameter, lookUpObject,controlkey);

            return listShowParameter;
        }
        /// <summary>
        /// Uses the passed lookup object if one is given, otherwise resolves it from the model.
        /// Isolation is reported as supported only when that object's StrategyType passes the base
        /// strategy check.
        /// </summary>
        protected override bool CheckOrgSeprStrategyType(IDynamicFormModel model, DynamicObject activeRow, LookUpObject lookUpObject = null)
        {
            //多基实体分配验证支持组织隔离
            bool isSupportDataPermTable;
            LookUpObject srcLookUpObject = null;
            if (lookUpObject == null)
            {
                 srcLookUpObject = GetRealLookUpObject(model, activeRow);
            }
            else
                srcLookUpObject = lookUpObject;
            if (srcLookUpObject != null && CheckOrgSeprStrategyType(srcLookUpObject.StrategyType))
                isSupportDataPermTable = true;
            else
                isSupportDataPermTable = false;

            return isSupportDataPermTable;
        }

        /// <summary>
        /// Replaces the base select list so the query returns only the resolved object's primary
        /// key, and retargets FormId to the real form. For example, a class resolving to table T_X
        /// with key FX selects only FX.
        /// </summary>
        public override QueryBuilderParemeter BuildQueryParemeter(IDynamicFormModel model, DynamicObject activeRow)
        {
            QueryBuilderParemeter queryBuilderParemeter = base.BuildQueryParemeter(model, activeRow);
            LookUpObject lookUpObject = this.GetRealLookUpObject(model, activeRow);
            queryBuilderParemeter.FormId = lookUpObject.FormId;
            queryBuilderParemeter.SelectItems = new List<SelectorItemInfo>()
            {
                new SelectorItemInfo(lookUpObject.PkFieldName)
            };
            return queryBuilderParemeter;
        }

        /// <summary>
        /// Resolves the target for a specific filter control. It differs from GetRealLookUpObject
        /// only in the filter-model branch. There, controlkey picks one of the filter, batch-filter
        /// or quick-filter objects, and a missing filter row returns null instead of throwing.
        /// </summary>
        public LookUpObject GetFilterRealLookUpObject(string controlkey, IDynamicFormModel model, DynamicObject activeRow)
        {
            string errorMessage = string.Empty;
            LookUpObject lookUpObject = null;
            ItemClassTypeField controlField = null;
            // On an ordinary form, a missing control field or an empty class value throws, because
            // dispMessage is true.
            if (!(model is ICommonFilterModel))
            {
                controlField = model.BusinessInfo.GetField(this.ControlFieldKey) as ItemClassTypeField;
                lookUpObject = GetLookupObject(model,activeRow, controlField, ref errorMessage, true);
            }
            else
            {
                // Filter models look the control field up on BillBusinessInfo, not BusinessInfo.
                controlField = model.BillBusinessInfo.GetField(this.ControlFieldKey) as ItemClassTypeField;
                var commonFilterModel = model as ICommonFilterModel;
                if (controlField != null)
                {
                    // Tries the current row silently first. A null result falls through to the
                    // filter rows rather than raising an error.
                    lookUpObject = GetLookupObject(model,activeRow, controlField, ref errorMessage, false);
                    if (lookUpObject != null)
                    {
                        return lookUpObject;
                    }
                }
                
                // A list filter has no grid appearance to fall back on, so the control field must
                // already exist on the bill.
                var listFilterModel = model as IListFilterModel;
                if (listFilterModel != null)
                {
                    if (controlField == null)
                    {
                        errorMessage = string.Format(ResManager.LoadKDString("未正确配置关联的多类别基础资料列表字段！", "002022030016630", SubSystemType.BASE));
                        throw new KDExceptionValidate("", ResManager.LoadKDString("关联的多类别基础资料列表字段", "002022030016633", SubSystemType.BASE), errorMessage);
                    }
                }
                else
                {
                    // Otherwise the control field is found through the filter grid in two steps.
                    // For example, the grid field whose key equals this.Key, say F1, has
                    // ControlFieldKey F0, so the grid field keyed F0 is taken as the control
                    // field.
                    var filterGridAppearance = commonFilterModel.FilterObject.FilterGridAppearance;
                    if (filterGridAppearance != null)
                    {
                        var gridField = from p in filterGridAppearance.FieldList
                            where p.Field.Key == this.Key
                            select p;
                        if (gridField != null && gridField.Count() > 0)
                        {
                            var controlGridField = from p in filterGridAppearance.FieldList
                                where p.Field.Key == gridField.First().Field.ControlFieldKey
                                select p;
                            if (controlGridField != null && controlGridField.Count() > 0)
                            {
                                controlField = controlGridField.First().Field as ItemClassTypeField; ;
                            }
                        }

                        // This error is raised only when a grid appearance exists. Without one,
                        // controlField keeps whatever value the bill lookup gave.
                        if (controlField == null)
                        {
                            errorMessage = string.Format(ResManager.LoadKDString("未正确配置关联的多类别基础资料列表字段！", "002022030016630", SubSystemType.BASE));
                            throw new KDExceptionValidate("", ResManager.LoadKDString("关联的多类别基础资料列表字段", "002022030016633", SubSystemType.BASE), errorMessage);
                        }
                    }
                }


                FilterRow filterRow = null;
                // The comparison ignores case. A controlkey matching none of the three constants
                // leaves filterRow null, so the method returns null.
                if (controlkey.Equals(CommonFilterConst.ControlKey_FilterGrid, StringComparison.OrdinalIgnoreCase))
                {
                    filterRow = commonFilterModel.FilterObject.FilterRows.FirstOrDefault((item) => StringUtils.EqualsIgnoreCase(
                       item.FilterField.FieldName, controlField.Key));
                }
                else if (controlkey.Equals(CommonFilterConst.ControlKey_BatchFilterGrid, StringComparison.OrdinalIgnoreCase))
                {
                    if (commonFilterModel.BatchFilterObject != null)
                    {
                        filterRow = commonFilterModel.BatchFilterObject.FilterRows.FirstOrDefault((item) => StringUtils.EqualsIgnoreCase(
                            item.FilterField.FieldName, controlField.Key));
                    }
                }
                else if (controlkey.Equals(CommonFilterConst.ControlKey_QkFilterPanel, StringComparison.OrdinalIgnoreCase))
                {
                    if (commonFilterModel.QuickFilterObject != null)
                    {
                        filterRow = commonFilterModel.QuickFilterObject.FilterRows.FirstOrDefault((item) => StringUtils.EqualsIgnoreCase(
                            item.FilterField.FieldName, controlField.Key));
                    }
                }
                //获取过滤窗体的值
                if (filterRow == null)
                {
                    // Returning null here lets GetFilterLookUpListParameter return null instead of
                    // raising an error.
                    return null;
                }
                // The filter row's Value carries the selected class id, which is trimmed before it
                // is passed to the control field.
                string itemClassId = filterRow.Value;

                if (string.IsNullOrWhiteSpace(itemClassId))
                {
                    errorMessage = string.Format(ResManager.LoadKDString("请先设置{0}字段的值！", "002022030016636", SubSystemType.BASE), ((object)controlField.Name).ToString());
                    throw new KDExceptionValidate("", ResManager.LoadKDString("基础资料类别", "002022030016639", SubSystemType.BASE), errorMessage);
                }
                lookUpObject = controlField.GetLookUpObject(itemClassId.Trim());
            }

            // This last guard also catches a control field that returns null for an id it does not
            // recognise.
            if (lookUpObject == null)
            {
                errorMessage = ResManager.LoadKDString("多类别基础资料实际指向基础资料不明！", "002022030016642", SubSystemType.BASE);
                throw new KDExceptionValidate("", ResManager.LoadKDString("基础资料类别", "002022030016639", SubSystemType.BASE), errorMessage);
            }
            return lookUpObject;
        }

        /// <summary>
        /// Same resolution as GetFilterRealLookUpObject, but without a controlkey. It searches the
        /// main filter rows and then the quick filter, and throws when neither has a row for the
        /// control field.
        /// </summary>
        public LookUpObject GetRealLookUpObject(IDynamicFormModel model,DynamicObject activeRow)
        {
            string errorMessage = string.Empty;
            LookUpObject lookUpObject = null;
            ItemClassTypeField controlField = null;
            if (!(model is ICommonFilterModel))
            {
                controlField = model.BusinessInfo.GetField(this.ControlFieldKey) as ItemClassTypeField;
                lookUpObject = GetLookupObject(model,activeRow, controlField, ref errorMessage, true);
            }
            else
            {
                controlField = model.BillBusinessInfo.GetField(this.ControlFieldKey) as ItemClassTypeField;
                var commonFilterModel = model as ICommonFilterModel;
                if (controlField != null)
                {
                    lookUpObject = GetLookupObject(model, activeRow, controlField, ref errorMessage, false);
                    if (lookUpObject != null)
                    {
                        return lookUpObject;
                    }
                }

                var listFilterModel = model as IListFilterModel;
                if (listFilterModel != null)
                {
                    if (controlField == null)
                    {
                        errorMessage = string.Format(ResManager.LoadKDString("未正确配置关联的多类别基础资料列表字段！", "002022030016630", SubSystemType.BASE));
                        throw new KDExceptionValidate("", ResManager.LoadKDString("关联的多类别基础资料列表字段", "002022030016633", SubSystemType.BASE), errorMessage);
                    }
                }
                else
                {
                    var filterGridAppearance = commonFilterModel.FilterObject.FilterGridAppearance;
                    if (filterGridAppearance != null)
                    {
                        var gridField = from p in filterGridAppearance.FieldList
                                        where p.Field.Key == this.Key
                                        select p;
                        if (gridField != null && gridField.Count() > 0)
                        {
                            var controlGridField = from p in filterGridAppearance.FieldList
                                                   where p.Field.Key == gridField.First().Field.ControlFieldKey
                                                   select p;
                            if (controlGridField != null && controlGridField.Count() > 0)
                            {
                                controlField = controlGridField.First().Field as ItemClassTypeField; ;
                            }
                        }

                        if (controlField == null)
                        {
                            errorMessage = string.Format(ResManager.LoadKDString("未正确配置关联的多类别基础资料列表字段！", "002022030016630", SubSystemType.BASE));
                            throw new KDExceptionValidate("", ResManager.LoadKDString("关联的多类别基础资料列表字段", "002022030016633", SubSystemType.BASE), errorMessage);
                        }
                    }
                }
                // The main FilterObject takes precedence. The quick filter is consulted only when
                // no main row matches, and the batch filter is never searched here.
                var filterRow = commonFilterModel.FilterObject.FilterRows.FirstOrDefault((item) => StringUtils.EqualsIgnoreCase(
               item.FilterField.FieldName, controlField.Key));
                if (filterRow == null && commonFilterModel.QuickFilterObject != null)
                {
                    filterRow = commonFilterModel.QuickFilterObject.FilterRows.FirstOrDefault((item) => StringUtils.EqualsIgnoreCase(
                   item.FilterField.FieldName, controlField.Key));
                }
                //获取过滤窗体的值
                if (filterRow == null)
                {
                    errorMessage = string.Format(ResManager.LoadKDString("请先设置{0}字段的值！", "002022030016636", SubSystemType.BASE), ((object)controlField.Name).ToString());
                    throw new KDExceptionValidate("", ResManager.LoadKDString("基础资料类别", "002022030016639", SubSystemType.BASE), errorMessage);
                }
                string itemClassId = filterRow.Value;

                if (string.IsNullOrWhiteSpace(itemClassId))
                {
                    errorMessage = string.Format(ResManager.LoadKDString("请先设置{0}字段的值！", "002022030016636", SubSystemType.BASE), ((object)controlField.Name).ToString());
                    throw new KDExceptionValidate("", ResManager.LoadKDString("基础资料类别", "002022030016639", SubSystemType.BASE), errorMessage);
                }
                lookUpObject = controlField.GetLookUpObject(itemClassId.Trim());
            }

            if (lookUpObject == null)
            {
                errorMessage = ResManager.LoadKDString("多类别基础资料实际指向基础资料不明！", "002022030016642", SubSystemType.BASE);
                throw new KDExceptionValidate("", ResManager.LoadKDString("基础资料类别", "002022030016639", SubSystemType.BASE), errorMessage);
            }
            return lookUpObject;
        }

        /// <summary>
        /// When dispMessage is true, a missing control field or an empty class value throws
        /// KDExceptionValidate. When it is false, both cases return null so that callers can try
        /// other sources.
        /// </summary>
        private LookUpObject GetLookupObject(IDynamicFormModel model,DynamicObject activeRow, ItemClassTypeField controlField, ref string errorMessage, bool dispMessage)
        {
            LookUpObject lookUpObject = null;
            if (controlField == null)
            {
                if (dispMessage)
                {
                    errorMessage = string.Format(ResManager.LoadKDString("未正确配置关联的多类别基础资料列表字段！", "002022030016630", SubSystemType.BASE));
                    throw new KDExceptionValidate("", ResManager.LoadKDString("关联的多类别基础资料列表字段", "002022030016633", SubSystemType.BASE), errorMessage);
                }
                return lookUpObject;
            }

            BOSDynamicRow row = GetDynamicRow(model, activeRow);
            string itemClassId = string.Empty;
            if (row != null)
            {
                // The cast uses as string, so a non-string value becomes null and is treated the
                // same as an unset class.
                itemClassId = row.GetFieldValue(controlField.Key) as string;
            }
            if (string.IsNullOrWhiteSpace(itemClassId))
            {
                if (dispMessage)
                {
                    errorMessage = string.Format(ResManager.LoadKDString("请先设置{0}字段的值！", "002022030016636", SubSystemType.BASE), ((object)controlField.Name).ToString());
                    // When the control field has no bound entity property, the message asks for
                    // that binding to be set instead of the value.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(controlField.PropertyName))
                    {
                        errorMessage = string.Format(ResManager.LoadKDString("请先设置{0}的绑定实体属性！", "002022000005574", SubSystemType.BASE), controlField.Name);
                    }
                    throw new KDExceptionValidate("", ResManager.LoadKDString("基础资料类别", "002022030016639", SubSystemType.BASE), errorMessage);
                }
                return lookUpObject;
            }

            lookUpObject = controlField.GetLookUpObject(itemClassId.Trim());

            return lookUpObject;
        }

        /// <summary>
        /// Points the table name of this field's own LookUpObject at the control field's ViewName.
        /// If ControlFieldKey is blank, or does not resolve to an ItemClassTypeField in info, the
        /// table name is left unchanged.
        /// </summary>
        public void ReplaceSourTable(BusinessInfo info)
        {
            if (!string.IsNullOrWhiteSpace(this.ControlFieldKey))
            {
                ItemClassTypeField field = info.GetField(this.ControlFieldKey) as ItemClassTypeField;
                if (field != null)
                {
                    this.LookUpObject.TableName = field.ViewName;
                }
            }
        }

        /// <summary>
        /// Base-data access for this field goes through ItemClassController.
        /// </summary>
        protected override IBasedataController BuildController()
        {
            return (IBasedataController) new ItemClassController();
        }

        /// <summary>
        /// The control-field check appends its warning to the base result, so both sets of findings
        /// come back together.
        /// </summary>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty> propertys, ISV isv)
        {
            var result = base.Check(metadata, currentLocaleId, propertys, isv);

            CheckControlField(metadata, propertys, result);

            return result;
        }

        private void CheckControlField(AbstractBusinessMetadata metadata, List<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyKey = "ControlFieldKey";
            // 若属性未配置，直接返回
            Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty property = null;
            // The check runs only when ControlFieldKey appears among the properties being checked.
            if (!TryGetPropertyDefine(propertys, propertyKey, out property))
            {
                return;
            }

            // 若不是表单，不再往下
            FormMetadata formMetadata = metadata as FormMetadata;
            // Only form metadata carries the BusinessInfo needed to find the control field.
            if (formMetadata == null)
            {
                return;
            }

            ItemClassTypeField controlField = formMetadata.BusinessInfo.GetField(this.ControlFieldKey) as ItemClassTypeField;
            // An unset key and a key pointing to a field of another type both fail the cast.
            // Either one gives a warning, not an error.
            if (controlField == null)
            {
                string message = string.Format(ResManager.LoadKDString("必须设置{0}", "002022030022829", SubSystemType.BASE), ((object)property.Name).ToString());
                checkResult.Add(message, metadata.Id, ((object)metadata.Name).ToString(), this.Key, ((object)this.Name).ToString(), propertyKey, ((object)property.Name).ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
            
        }
    }
}
