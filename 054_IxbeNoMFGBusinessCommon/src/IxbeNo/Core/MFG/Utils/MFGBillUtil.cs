/*
 * Extension helpers for Kingdee BOS form views and models used by manufacturing bills. They lock
 * and enable fields, read and write field values, find duplicate entry rows and open child,
 * filter, bill and reservation-query forms. They also fill the field lists of filter forms. Input
 * for a child form travels through the opener's Session under the key "FormInputParam": ShowForm,
 * ShowFilterForm and ShowMrpReserveLink set it before opening and clear it in the close callback,
 * and the child reads it with GetParentFormSession through its ParentFormView. The class keeps no
 * state of its own, since all state lives in the view, its model and its session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FormWizard;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.Core.MFG.Utils
{
    /// <summary>
    /// 单据通用函数集合
    /// </summary>
    public static class MFGBillUtil
    {
        #region 窗体锁定

        /// <summary>
        /// 锁定/解锁 指定字段
        /// </summary>
        [Obsolete("尽量不要再使用本方法，请使用StyleManager.SetEnabled来替代")]
        public static void LockField(this IDynamicFormView view, string fieldKey, bool bEnalbed, int iRow = -1)
        {
            // A null view makes the call do nothing instead of throwing.
            if (view == null)
                return;

            // A row index of zero or more targets that row's cell editor. The default of -1 goes
            // to the whole control, which is how header fields are addressed.
            if (iRow >= 0)
            {
                view.GetFieldEditor(fieldKey, iRow).Enabled = bEnalbed;
            }
            else
            {
                view.GetControl<FieldEditor>(fieldKey).Enabled = bEnalbed;
            }
        }

        /// <summary>
        /// 设置列控件的启用控制
        /// </summary>
        /// <param name="view">当前页面</param>
        /// <param name="fieldKey">列key，格式：HeadSelSubscribeInfo|填精确价，Entity|F_PAEZ_Field1。BOS那边传的格式：FEntity.F_PAEZ_ExpQty，需要自行转下格式</param>
        /// <param name="row">行数据</param>
        /// <param name="bValue"></param>
        /// <param name="policyKey"></param>
        public static void SetEnabled(this IDynamicFormView view, string fieldKey, DynamicObject row, bool bValue, string policyKey = "")
        {
            // The key is looked up in the layout, so it must use the layout's own format, such as
            // "Entity|F_PAEZ_Field1", not the dotted form that some callers receive. The
            // appearance and the row then go to the style manager, so the enabled state applies to
            // that row only.
            var appearance = view.LayoutInfo.GetFieldAppearance(fieldKey);
            view.StyleManager.SetEnabled(appearance, row, policyKey, bValue);
        }

        /// <summary>
        /// 锁定指定行的字段（不包括noFieldKeys中的字段）
        /// </summary>
        /// <param name="view">界面view</param>
        /// <param name="rowIndex">需要锁定的行，从0开始</param>
        /// <param name="entityKey">实体Key</param>
        /// <param name="noFieldKeys">以下字段</param>
        public static void LockEntityRow(this IDynamicFormView view, int rowIndex, string entityKey, List<string> noFieldKeys)
        {
            Entity entity = view.BillBusinessInfo.GetEntryEntity(entityKey);
            // Every field of the entry except those in noFieldKeys is locked on the given row
            // through LockField. noFieldKeys must not be null; pass an empty list to lock the
            // whole row.
            List<Field> fields = entity.Fields.Where(o => !noFieldKeys.Contains(o.Key)).ToList();

            foreach (Field field in fields)
            {
                view.LockField(field.Key, false, rowIndex);
            }
        }

        /// <summary>
        /// 锁定指定行的头部字段
        /// </summary>
        /// <param name="view">界面view</param>
        /// <param name="rowIndex">需要锁定的行，从0开始</param>
        /// <param name="HeadFieldKeys">以下字段</param>
        public static void LockHeadEntity(this IDynamicFormView view, int rowIndex, List<string> HeadFieldKeys)
        {
            // Every key is locked with the same rowIndex. A negative rowIndex makes LockField lock
            // the whole control rather than a single row.
            foreach (string fieldKey in HeadFieldKeys)
            {
                view.LockField(fieldKey, false, rowIndex);
            }
        }

        #endregion

        #region 项目管理特性
        /// <summary>
        /// 适用于项目管理特性类型，包括辅助属性和备注
        /// </summary>
        /// <param name="view"></param>
        /// <param name="fieldKey"></param>
        /// <param name="value"></param>
        /// <param name="iRow"></param>
        public static void SetAuxPropValue(this IDynamicFormView view, string fieldKey, object value, int iRow = -1, bool bUpdateView = true)
        {
            DynamicObject auxData;

            // The field must be a RelatedFlexGroupField, because its RefID property is reached
            // through a cast further down.
            Field relatedAuxField = view.Model.BillBusinessInfo.GetField(fieldKey);
            Entity entity = view.BusinessInfo.GetEntity(relatedAuxField.EntityKey); //字段是属于头部还是单据体

            DynamicObjectCollection rowdata = view.Model.GetEntityDataObject(entity); // 行对象
            // A negative iRow writes to row 0 of the field's entity collection.
            int rowIndex = iRow >= 0 ? iRow : 0;

            // The form metadata is loaded so that value can be read as a primary key of that
            // form's data type.
            var formMetadata = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(view.Context, "BD_FLEXSITEMDETAILV");
            try
            {
                // Any failure in the load is caught and becomes null. A null result leaves the row
                // unchanged and the view is not refreshed.
                auxData = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadSingle(view.Context, value, formMetadata.BusinessInfo.GetDynamicObjectType());
            }
            catch (Exception)
            {
                auxData = null;//没有设置数据包，异常处理
            }
            if (auxData != null)
            {
                // The loaded object and its id are written together, through the field's property
                // and its RefID property, so the row's object and stored id stay in step.
                relatedAuxField.DynamicProperty.SetValue(rowdata[rowIndex], auxData);
                ((RelatedFlexGroupField)relatedAuxField).RefIDDynamicProperty.SetValue(rowdata[rowIndex], value);

                if (bUpdateView)
                {
                    // A bUpdateView of false lets callers batch several writes and refresh once
                    // themselves.
                    if (iRow >= 0) view.UpdateView(fieldKey, iRow); else view.UpdateView(fieldKey);
                }
            }
        }

        /// <summary>
        /// 项目管理特性控件显示明细
        /// </summary>
        /// <param name="view"></param>
        /// <param name="auxPropField"></param>
        /// <param name="policyKey">字段权限ID</param>
        /// <param name="listFlexId">过滤被控制的特性</param>
        public static void AuxPtySetEnable(this IDynamicFormView view, DynamicObject row, RelatedFlexGroupField auxPropField, string policyKey,
                                            List<string> listFlexId)
        {
            // The appearance is cast to RelatedFlexGroupFieldAppearance to reach the layout of the
            // flex sub-fields inside the field.
            var auxPropFieldAppearance = view.LayoutInfo.GetFieldAppearance(auxPropField.Key) as RelatedFlexGroupFieldAppearance;

            string flexId;
            string key;
            foreach (var item in auxPropFieldAppearance.RelateFlexLayoutInfo.GetFieldAppearances())
            {
                // TrimStart removes every leading 'F', so an appearance key of "F100001" gives
                // "100001", which is the form compared against listFlexId.
                flexId = item.Key.TrimStart(new char[] { 'F' });
                //辅助资料的控件的Key的格式：$$FAUXPROPID__F本关联数据包Id = 关联数据包Id.ToUpperInvariant()
                //$$辅助属性__Flex103432085  $$批号属性__Flex538
                key = String.Format(@"$${0}__{1}", auxPropField.Key.ToUpperInvariant(), item.Field.Key.ToUpperInvariant());
                // Every sub-field gets a call, so each one not listed is disabled, and a null list
                // disables them all. The row argument scopes the change to that row.
                if (listFlexId != null && listFlexId.Contains(flexId))
                {
                    view.StyleManager.SetEnabled(key, row, policyKey, true);
                }
                else
                {
                    view.StyleManager.SetEnabled(key, row, policyKey, false);
                }
            }
        }

        /// <summary>
        /// 项目管理特性控件显示明细
        /// </summary>
        /// <param name="view"></param>
        /// <param name="auxPropField"></param>
        /// <param name="policyKey">字段权限ID</param>
        /// <param name="listFlexId">过滤被控制的特性</param>
        public static void AuxPtySetVisable(this IDynamicFormView view, RelatedFlexGroupField auxPropField, string policyKey,
                                            List<string> listFlexId)
        {
            var auxPropFieldAppearance = view.LayoutInfo.GetFieldAppearance(auxPropField.Key) as RelatedFlexGroupFieldAppearance;

            string flexId;
            string key;
            foreach (var item in auxPropFieldAppearance.RelateFlexLayoutInfo.GetFieldAppearances())
            {
                // The id is derived as in AuxPtySetEnable. Here visibility is set with no row, so
                // it applies to the sub-field column as a whole.
                flexId = item.Key.TrimStart(new char[] { 'F' });
                //辅助资料的控件的Key的格式：$$FAUXPROPID__F本关联数据包Id = 关联数据包Id.ToUpperInvariant()
                //$$辅助属性__Flex103432085  $$批号属性__Flex538
                key = String.Format(@"$${0}__{1}", auxPropField.Key.ToUpperInvariant(), item.Field.Key.ToUpperInvariant());
                // As with enabling, any sub-field missing from listFlexId, or every sub-field when
                // the list is null, is hidden.
                if (listFlexId != null && listFlexId.Contains(flexId))
                {
                    view.StyleManager.SetVisible(key, policyKey, true);
                }
                else
                {
                    view.StyleManager.SetVisible(key, policyKey, false);
                }
            }
        }

        #endregion 项目管理特性

        /// <summary>
        /// 获取指定行指定字段的值
        /// </summary>
        public static T GetValue<T>(this IDynamicFormModel model, string fieldKey, int iRow = -1, T defValue = default(T), string entityKey = null)
        {
            try
            {
                // A key equal to the form's primary-key field name returns the header object's Id
                // converted to T, without touching field metadata.
                if (StringUtils.EqualsIgnoreCase(fieldKey, model.BusinessInfo.GetForm().PkFieldName))
                    return (T)Convert.ChangeType(model.DataObject["Id"], typeof(T));

                EntryEntity entity = null;
                // The entry sequence and the entry primary key are special-cased only when
                // entityKey is given. Otherwise those keys fall through to the ordinary field
                // lookup.
                if (!string.IsNullOrWhiteSpace(entityKey))
                {
                    entity = model.BusinessInfo.GetEntity(entityKey) as EntryEntity;
                    //单据体的序号和单据体内码
                    if (entity != null && StringUtils.EqualsIgnoreCase(fieldKey, entity.SeqFieldKey))
                    {
                        DynamicObjectCollection data = model.DataObject[entity.EntryName] as DynamicObjectCollection;
                        // iRow must be a valid index into the entry collection. A negative or
                        // out-of-range index throws and ends in the catch, which returns defValue.
                        return entity.SeqDynamicProperty.GetValue<T>(data[iRow]);
                    }

                    if (entity != null && StringUtils.EqualsIgnoreCase(fieldKey, entity.EntryPkFieldName))
                    {
                        DynamicObjectCollection data = model.DataObject[entity.EntryName] as DynamicObjectCollection;
                        return (T)Convert.ChangeType(data[iRow]["Id"], typeof(T));
                    }
                }

                // 获取该字段
                Field field = model.BusinessInfo.GetField(fieldKey);

                // With the default iRow of -1, the model reads the header value. A null value
                // returns defValue before any conversion is tried.
                var value = model.GetValue(fieldKey, iRow);
                if (value == null) return defValue;

                //如果是基础资料，我们只取它的ID，不要它的Name
                if (typeof(T).IsSubclassOf(typeof(ValueType)) || typeof(T).IsAssignableFrom(typeof(string)))
                {
                    if (field is BaseDataField)
                    {
                        return (T)Convert.ChangeType(((DynamicObject)value)["Id"], typeof(T));
                    }
                    //其他类型的可以直接转
                    return (T)Convert.ChangeType(value, typeof(T));
                }
                // Other reference types are cast directly. A mismatching cast is caught below.
                return (T)value;
            }
            catch
            {
                // Every exception, including a bad row index or a failed conversion, returns
                // defValue, so callers cannot tell a failure from a stored value equal to the
                // default.
                return defValue;
            }
        }

        /// <summary>
        /// Without a main org field this returns default(T), for example 0 for long. GetEffectData
        /// then keeps an org id of 0.
        /// </summary>
        public static T GetMainOrgId<T>(this IDynamicFormView view)
        {
            if (view.BusinessInfo.MainOrgField != null)
            {
                return view.Model.GetValue<T>(view.BusinessInfo.MainOrgField.Key);
            }

            return default(T);
        }

        /// <summary>
        /// 获取指定行指定字段的值
        /// </summary>
        public static T GetValue<T>(this IDynamicFormView view, string fieldKey, DynamicObject row)
        {
            // The field comes from BillBusinessInfo. The row passed in must be an object of that
            // field's entity for the property read to apply.
            Field field = view.BillBusinessInfo.GetField(fieldKey);

            DynamicProperty property = field.DynamicProperty;
            //如果是基础资料，我们只取它的ID，不要它的Name
            if (typeof(T).IsSubclassOf(typeof(ValueType)))
            {
                if (field is BaseDataField)
                {
                    property = (field as BaseDataField).RefIDDynamicProperty;
                }

                //关联数据包运用
                if (field is RelatedFlexGroupField)
                {
                    property = (field as RelatedFlexGroupField).RefIDDynamicProperty;
                }
            }
            return property.GetValue<T>(row);
        }

        /// <summary>
        /// 获取参数设置 个人参数
        /// </summary>
        public static T GetUserParam<T>(this IDynamicFormView view, string paramKey, T defValue = default(T))
        {
            // A form without parameter data returns defValue at once. Otherwise the value is
            // looked up by paramKey, with defValue as the fallback.
            if (view.Model.ParameterData == null) return defValue;

            return DataEntityExtend.GetDynamicObjectItemValue(view.Model.ParameterData,paramKey, defValue);
        }

        /// <summary>
        /// 设置指定字段的值
        /// </summary>
        public static void SetValue(this IDynamicFormView view, string fieldKey, DynamicObject row, object value)
        {
            // The field is resolved by key and then written through the model on the row object
            // itself, so callers holding a row object do not need its index.
            Field field = view.BillBusinessInfo.GetField(fieldKey);
            view.Model.SetValue(field, row, value);
        }
        #region 公共方法



        /// <summary> 判断两时间段是否交叉重叠
        /// 例如：若两时间段均为短时间，则有一段交集，在此处就是例如
        /// 时间段1：2006-12-17 12:00:00--2006-12-18 13:00:00
        /// 时间段2：2006-12-17 10:10:00--2006-12-17 15:00:00
        /// 返回值:true 
        /// </summary>
        /// <param name="dtFirstIntervalStart">时间段1起始时间</param>
        /// <param name="dtFirstIntervalEnd">时间段1结束时间</param>
        /// <param name="dtSecondIntervalStart">时间段2起始时间</param>
        /// <param name="dtSecondIntervalEnd">时间段2结束时间</param>
        public static bool IsOverlapPeriod(
            DateTime dtFirstIntervalStart,
            DateTime dtFirstIntervalEnd,
            DateTime dtSecondIntervalStart,
            DateTime dtSecondIntervalEnd)
        {
            // Two ranges overlap when any endpoint of one lies within the other. Checking all four
            // endpoints also covers one range enclosing the other. Bounds are inclusive, so
            // 08:00–10:00 and 10:00–12:00 count as overlapping. With 08:00–10:00 and 09:00–11:00,
            // the first end of 10:00 falls inside the second range, so the result is true.
            return IsBetween(dtFirstIntervalStart, dtSecondIntervalStart, dtSecondIntervalEnd) ||
            IsBetween(dtFirstIntervalEnd, dtSecondIntervalStart, dtSecondIntervalEnd) ||
            IsBetween(dtSecondIntervalStart, dtFirstIntervalStart, dtFirstIntervalEnd) ||
            IsBetween(dtSecondIntervalEnd, dtFirstIntervalStart, dtFirstIntervalEnd);

        }

        /// <summary>
        /// dtDate在 dtStart和dtEnd之间
        /// </summary>
        public static bool IsBetween(this DateTime dtDate, DateTime dtStart, DateTime dtEnd)
        {
            // A start later than the end is read as a range that wraps past midnight. For example,
            // 22:00 to 02:00 becomes 22:00 to 02:00 on the next day. dtDate is shifted too when
            // it is before the start, so it can match up to the shifted end.
            if (dtStart > dtEnd)
            {
                dtEnd = dtEnd.AddDays(1);
                if (dtDate < dtStart)
                {
                    dtDate = dtDate.AddDays(1);
                }
            }

            // Worked trace for a start of 22:00 and an end of 02:00 on the same date, where the
            // end moves to 02:00 the next day. A dtDate of 01:00 is before the start, so it moves
            // to 01:00 the next day and returns true. A dtDate of 23:00 is not moved and returns
            // true. A dtDate of 12:00 moves to 12:00 the next day, which is past the end, and
            // returns false.
            return dtDate >= dtStart && dtDate <= dtEnd;
        }

        #endregion

        /// <summary>
        /// 行信息防重复设置
        /// </summary>
        /// <param name="view"></param>
        /// <param name="entityKey"></param>
        /// <param name="primaryKeys"></param>
        /// <param name="bAlertMsg"></param>
        /// <returns></returns>
        public static bool CheckDuplicateEntityRows(
            this IDynamicFormView view,
            string entityKey,
            string[] primaryKeys,
            bool bAlertMsg,
            Func<DynamicObject, bool> filterPredicate)
        {
            bool flag = false;
            // If either the entity or its layout appearance is missing, the method returns false
            // and shows no message.
            Entity entity = view.BusinessInfo.GetEntity(entityKey);
            EntityAppearance appearance = view.LayoutInfo.GetAppearance(entityKey) as EntityAppearance;
            if (entity == null || appearance == null)
                return false;

            DynamicObjectCollection rowdata = view.Model.DataObject[entity.EntryName] as DynamicObjectCollection;

            // Rows are grouped by a composite key built from the values of the primaryKeys fields.
            // A new key builder is created for each row.
            var groups = rowdata.AsEnumerable().GroupBy(x => new DynamicObjectGroupKey(primaryKeys, view.Model.BusinessInfo).GetKey(x));
            // A group counts as duplicate when it holds more than one row and at least one of its
            // rows passes filterPredicate. A null predicate accepts every group. For example, if
            // rows 1 and 3 share a key and only row 3 passes, both rows are still reported.
            var dupgroups = groups.Where(i => i.Count() > 1 && i.Any(row => filterPredicate == null || filterPredicate(row)));
            // dupgroups is a lazy query. It is counted here and enumerated again in the loop
            // below, and the grouping is rebuilt each time.
            flag = dupgroups.Count() > 0;
            if (flag)
            {
                if (bAlertMsg)
                {
                    // The message title joins the captions of the key fields, for example "物料,批号",
                    // taken from the layout appearances.
                    string strkeys = string.Join(",", primaryKeys.Select((p) => { return view.LayoutInfo.GetAppearance(p).Caption; }));
                    string msg = string.Format(ResManager.LoadKDString("实体【{0}】数据行字段【{1}】值出现重复", 
                        "015065000001369", SubSystemType.MFG), 
                        appearance.Caption,strkeys);
                    //存在重复行
                    StringBuilder describe = new StringBuilder();
                    // 分录防重时，才有对应的分录行号进行提示
                    if (!string.IsNullOrWhiteSpace(entity.SeqFieldKey))
                    {
                        foreach (var dupgroup in dupgroups)
                        {
                            // One line is written per duplicate group, listing the sequence
                            // numbers of its rows. Rows with seq 2 and 5 give "数据行【2,5】彼此重复！".
                            describe.AppendFormat(ResManager.LoadKDString("数据行【{0}】彼此重复！", "015065000001372", SubSystemType.MFG), string.Join(",", dupgroup.Select(p => Convert.ToString(p[entity.SeqDynamicProperty]))));
                            describe.AppendLine();
                        }
                    }
                    // Without a sequence field, describe stays empty and only the title message is
                    // shown.
                    view.ShowErrMessage(describe.ToString(), msg, MessageBoxType.Notice);
                }
            }

            return flag;
        }

        #region 单据传参

        /// <summary>
        /// BOS业务窗体范围替代方法(SessionID为：formId) 
        /// </summary>
        public static void ShowForm(this IDynamicFormView view, string formId, object inputParam, Action<FormResult> action, Kingdee.BOS.Core.DynamicForm.ShowType showType = Kingdee.BOS.Core.DynamicForm.ShowType.Default)
        {
            if (view == null) return;
            // The child form reads this entry through GetParentFormSession on its ParentFormView.
            // A view has a single slot, so opening a second child before the first closes
            // overwrites the first one's input.
            view.Session["FormInputParam"] = inputParam;
            var dynamicShowParameter = new DynamicFormShowParameter();
            dynamicShowParameter.FormId = formId;
            dynamicShowParameter.ParentPageId = view.PageId;
            dynamicShowParameter.OpenStyle.ShowType = showType;
            view.ShowForm(dynamicShowParameter, result =>
            {
                // action runs before the entry is cleared, so the callback can still read the
                // input. action must not be null.
                action(result);
                view.Session["FormInputParam"] = null;
            });
        }

        /// <summary>
        /// BOS业务窗体范围替代方法(SessionID为：formId) 
        /// </summary>
        public static void ShowForm(this IDynamicFormView view, string formId, object inputParam, Action<FormResult> action, DynamicFormShowParameter extParams)
        {
            if (view == null) return;
            view.Session["FormInputParam"] = inputParam;
            var dynamicShowParameter = new DynamicFormShowParameter();
            // A non-null extParams replaces the new object. FormId and ParentPageId are then
            // written onto the caller's own object, and its OpenStyle is kept as given.
            if (extParams != null)
            { dynamicShowParameter = extParams;}
            dynamicShowParameter.FormId = formId;
            dynamicShowParameter.ParentPageId = view.PageId;
            view.ShowForm(dynamicShowParameter, result =>
            {
                action(result);
                view.Session["FormInputParam"] = null;
            });
        }

        /// <summary>
        /// BOS过滤窗体范围替代方法(SessionID为：formId) 
        /// </summary>
        public static void ShowFilterForm(this IDynamicFormView view, string hostFormId, object inputParam, Action<FormResult> action, string filterFormId = "", Kingdee.BOS.Core.DynamicForm.ShowType showType = Kingdee.BOS.Core.DynamicForm.ShowType.Default)
        {
            // Passing null customParams makes the full overload skip the custom parameter copy.
            ShowFilterForm(view, hostFormId, inputParam, action, null, filterFormId, showType);
        }

        /// <summary>
        /// BOS过滤窗体范围替代方法(SessionID为：formId) 
        /// </summary>
        public static void ShowFilterForm(this IDynamicFormView view, string hostFormId, object inputParam, Action<FormResult> action, JSONObject customParams, string filterFormId = "", Kingdee.BOS.Core.DynamicForm.ShowType showType = Kingdee.BOS.Core.DynamicForm.ShowType.Default)
        {
            if (view == null) return;
            // An empty or whitespace filterFormId falls back to the filter object declared on the
            // bill's form.
            if (string.IsNullOrWhiteSpace(filterFormId)) filterFormId = view.BillBusinessInfo.GetForm().FilterObject;
            view.Session["FormInputParam"] = inputParam;
            // 显示查询面板
            var showParameter = new FilterShowParameter();
            showParameter.FormId = filterFormId;
            showParameter.BillFormId = hostFormId;
            showParameter.ParentPageId = view.PageId;
            showParameter.OpenStyle.ShowType = showType;
            // The filter form's id also serves as its cache id.
            showParameter.OpenStyle.CacheId = showParameter.FormId;
            if (customParams != null)
            {
                //兼容老版的ShowFilterForm
                foreach (var o in customParams)
                {
                    // Each key and value of customParams is copied into the filter parameter's
                    // CustomComplexParams.
                    showParameter.CustomComplexParams.Add(o.Key, o.Value);
                }
            }
            // result为窗体的返回结果
            view.ShowForm(showParameter, result =>
            {
                action(result);
                view.Session["FormInputParam"] = null;
            });
        }

        /// <summary>
        /// 获取页面传进来的参数 返回值是Session对象，需要进一步强制转换，如果是没有类型的转换就调用这个方法
        /// </summary>
        public static T GetParentFormSession<T>(this IDynamicFormView view, string sessionKey = "FormInputParam") where T : new()
        {
            try
            {
                // The value is read only when a parent exists and its session holds the key.
                // Otherwise the method falls to the end and returns default(T), which is null for
                // class types.
                if (
                    (view.ParentFormView != null) &&
                    (view.ParentFormView.Session.Count > 0) &&
                    (view.ParentFormView.Session.Keys.Contains(sessionKey))
                    )
                {
                    if (typeof(T).IsSubclassOf(typeof(ValueType)))
                    {
                        // Value types are converted rather than unboxed, so a stored int of 5 read
                        // as long gives 5.
                        return (T)Convert.ChangeType(view.ParentFormView.Session[sessionKey], typeof(T));
                    }

                    return (T)view.ParentFormView.Session[sessionKey];
                }
            }
            catch
            {
                // On any exception, class types get a new T() while value types get default(T).
                // For classes, a missing key therefore gives null but a failed cast gives a fresh
                // instance.
                return default(T) != null ? default(T) : new T();
            }
            return default(T);
        }

        /// <summary>
        /// 获取当前表单打开时，传递的参数信息(单据类型的参数，布尔型传递到打开界面时，对应是字符串)
        /// </summary>
        public static T GetParam<T>(this IDynamicFormView view, string paramKey, T defValue = default(T))
        {
            object o = view.OpenParameter.GetCustomParameter(paramKey);
            if (o == null) return defValue;
            if (typeof(T).IsSubclassOf(typeof(ValueType)))
            {
                // Value types are converted with Convert.ChangeType, so a boolean passed as the
                // string "True" reads back as true. Reference types are cast directly.
                return (T)Convert.ChangeType(o, typeof(T));
            };
            return (T)o;
        }

        /// <summary>
        /// 界面操作结果统一展示
        /// </summary>
        public static void ShowOperateResult(this IDynamicFormView view, IOperationResult result, FormOperation operation = null)
        {
            // 操作结果为空，不作出信息提示
            if (result == null) return;
            bool bError = false;
            // 统一格式化校验、操作的消息提示内容
            if (operation != null)
            {
                // With an operation, the result's validation info is formatted by
                // MFGCommonUtil.GetFormatValidationInfo before the checks below read
                // OperateResult.
                MFGCommonUtil.GetFormatValidationInfo(result, operation, ref bError);
            }
            else
            {
                // No operation to name the rows by (057 ReserveBill forms call it so): the errors are only merged.
                result.MergeValidateErrors();
            }

            // 操作信息内容太长，转正式BOS的窗体显示(正式BOS的BOS_BatchTips较为合适)
            if (result.OperateResult.Count > 1)
            {
                // More than one result entry is shown as a list in the BOS_BatchTips form, and the
                // single-message path below is skipped.
                view.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
                return;
            }

            // From here there is at most one entry. Success shows that entry's message, or nothing
            // when there are no entries.
            if (result.IsSuccess)
            {
                if (result.OperateResult.Count > 0)
                { view.ShowMessage(result.OperateResult[0].Message, MessageBoxType.Notice); }
            }
            else
            {
                // Failure prefers the single operation entry and then the first validation error.
                // If both are empty, no message appears.
                if (result.OperateResult.Count > 0)
                { view.ShowErrMessage(result.OperateResult[0].Message, "", MessageBoxType.Notice); }
                else if (result.ValidationErrors.Count > 0)
                { view.ShowErrMessage(result.ValidationErrors[0].Message, "", MessageBoxType.Notice); }
            }
        }


        /// <summary>
        /// Reads a value that a child form left in this view's session, under "returnData" by
        /// default, and by default removes the entry once it is read.
        /// </summary>
        public static T GetFormSession<T>(this IDynamicFormView view, string sessionKey = "returnData", bool bRemoveAfterRead = true)
        {
            var result = default(T);
            object sessionValue = null;
            try
            {
                if (view != null)
                {
                    var doesIt = view.Session.TryGetValue(sessionKey, out sessionValue);
                    if (doesIt)
                    {
                        // The entry is removed before any conversion, so a value that then fails
                        // to convert is lost.
                        if (bRemoveAfterRead)
                        { view.Session.Remove(sessionKey); }
                    }

                    // Value types are converted only when the key was found. A missing key falls
                    // through with a null value and returns default(T).
                    if (typeof(T).IsSubclassOf(typeof(ValueType)))
                    {
                        if (doesIt)
                        { return (T)Convert.ChangeType(sessionValue, typeof(T)); }
                    }

                    // Reference types are cast directly. A failed cast is swallowed by the empty
                    // catch, and the method returns default(T).
                    if (sessionValue != null)
                    { return (T)sessionValue; }
                }
            }
            catch
            {
            }
            return result;
        }

        #endregion



        /// <summary>
        /// 换算时间（工时）
        /// </summary>
        public static void FreshTime(this IDynamicFormView view, int oldUnit, int newUnit, string[] FieldKeys, int row = -1)
        {
            double value;
            foreach (var key in FieldKeys)
            {
                // A row of -1 reads the header field. A failed read gives 0 through GetValue's
                // defValue.
                value = view.Model.GetValue<double>(key, row);
                // The value is scaled by newUnit divided by oldUnit in double arithmetic. For
                // example, 2 with oldUnit 60 and newUnit 3600 becomes 2 * 3600 / 60 = 120. An
                // oldUnit of 0 is treated as 1.
                value = value * newUnit / (oldUnit == 0 ? 1 : oldUnit);

                view.Model.SetValue(key, value, row);
            }
        }

        /// <summary>
        /// 过滤下拉框值（批量某些列）
        /// </summary>
        /// <param name="entityKey">实体key</param>
        /// <param name="fieldKey">字段key格式:F_ID</param>
        /// <param name="iStartRow">表格行开始行</param>
        /// <param name="iEndRow">表格结束行</param>
        /// <param name="dropDownItems">下拉框过滤项</param>
        public static void FilterDropDownItems(this IDynamicFormView view, string entityKey, string fieldKey,
            int iStartRow = -1, int iEndRow = -1, params object[] dropDownItems)
        {
            if (view == null) return;
            // A key that is not a combo field makes the call do nothing.
            ComboField comboField = view.BillBusinessInfo.GetField(fieldKey) as ComboField;
            if (comboField == null) return;
            //获取控件编辑行数
            int iRowCounts = view.Model.GetEntryRowCount(entityKey);
            if (iStartRow < 0) iStartRow = 0;
            // The range is clamped: a negative or too-large end becomes the last row. With 5 rows
            // and an iEndRow of 10, iEndRow becomes 4. An empty entity gives an end of -1, so the
            // loop below does not run.
            if ((iEndRow < 0) || (iEndRow >= iRowCounts)) iEndRow = iRowCounts - 1;
            //根据过滤条件筛选要显示的值 
            //获取所有下拉列表的值
            List<EnumItem> dropdownItems = new List<EnumItem>();
            IEnumerable<DynamicObject> items = comboField.EnumObject["Items"] as DynamicObjectCollection;
            if (items != null)
            {
                // The Where runs a side effect that fills dropdownItems, and ToList forces it to
                // run. Items whose Caption or Value equals any entry in dropDownItems are left
                // out. Passing "1" removes the item whose value is "1".
                items = items.Where(item =>
                {
                    var no = dropDownItems.Contains(item["Caption"])|| dropDownItems.Contains(item["Value"]);
                    if (!no)
                    {
                        dropdownItems.Add((EnumItem)item);
                    }
                    return !no;
                }).ToList();
            }

            //判断每行的下拉框值是否与优先级匹配
            for (int i = iStartRow; i <= iEndRow; i++)
            {
                //获取列对应编辑器
                ComboFieldEditor nCurrentEditor = view.GetFieldEditor(fieldKey, i) as ComboFieldEditor;
                // Every row in the range gets the same filtered list, which replaces that row's
                // own choices.
                nCurrentEditor.SetComboItems(dropdownItems);
            }
        }

        #region 工作流审批优化相关


        /// <summary>
        /// 初始化单据过滤字段列表
        /// </summary>
        /// <param name="isBindFilter">是否要清空过滤列表</param>
        /// <param name="isBindSort">是否要清空排序列表</param>
        public static void InitFilterFieldList(this IDynamicFormView filterView, FormMetadata formmetadata, List<Field> fields, bool isBindFilter = true, bool isBindSort = true, bool isBindHide = true)
        {
            // Layout and field checks use the target form's metadata, not the filter view's.
            LayoutInfo layoutInfo = formmetadata.GetLayoutInfo();

            //获取过滤条件对象
            ICommonFilterModelService model = filterView.Model as ICommonFilterModelService;

            foreach (Field field in fields)
            {
                string fieldKey = field.Key;
                // Fields absent from the form's business info, or without a layout appearance, are
                // skipped.
                if (formmetadata.BusinessInfo.GetField(fieldKey) == null)
                {
                    continue;
                }
                FieldAppearance appearance = layoutInfo.GetFieldAppearance(fieldKey);
                if (appearance == null)
                {
                    continue;
                }
                if (appearance.IsFilterVisible())
                {
                    if (isBindFilter)
                    {

                        FilterField filterfield = null;
                        if (field is BaseDataField)
                        {
                            // Base data fields become lookup filter fields that compare on the
                            // name column as varchar. A key of FMaterialId gets the field name
                            // "FMaterialId.FName".
                            filterfield = new FilterLookUpField();
                            ((FilterLookUpField)filterfield).LookUpField = (ILookUpField)field;
                            ((FilterLookUpField)filterfield).SrcFieldName = ((BaseDataField)field).SrcDisplayFieldName;
                            filterfield.FieldType = SqlStorageType.Sqlvarchar;
                            filterfield.FieldName = field.Key + ".FName";
                        }
                        else
                        {
                            filterfield = new FilterField();
                            // The field's numeric FieldType is mapped to the SqlStorageType with
                            // the same value.
                            filterfield.FieldType = (SqlStorageType)Enum.ToObject(typeof(SqlStorageType), field.FieldType);
                            filterfield.FieldName = field.Key;
                        }

                        filterfield.Caption = field.Name;
                        filterfield.Key = field.Key;
                        filterfield.EntityKey = field.EntityKey;
                        filterfield.CompareGroupID = appearance.Field.ConditionType;
                        filterfield.Editor = appearance.CreateFilterEditorControl();

                        // Filter fields are skipped when one with the same FieldName already
                        // exists. Sort and column fields have no such check here.
                        if (!model.FilterObject.AllFilterFieldList.Exists(t => t.FieldName == filterfield.FieldName))
                        {
                            model.FilterObject.AddField(filterfield);
                        }

                    }
                }
                if (appearance.IsSortVisible())
                {
                    if (isBindSort)
                    {
                        SortField sortfield = new SortField();

                        sortfield.Caption = field.Name;
                        sortfield.FieldName = field.Key;
                        sortfield.Key = field.Key;
                        sortfield.EntityKey = appearance.EntityKey;
                        model.SortObject.AddField(sortfield);
                    }
                }
                if (appearance.IsListVisible())
                {
                    if (isBindHide)
                    {
                        ColumnField showfield = new ColumnField();

                        showfield.Caption = field.Name;
                        showfield.Key = field.Key;
                        showfield.FieldName = field.FieldName;
                        showfield.EntityKey = appearance.EntityKey;
                        // Visible and DefaultVisible both come from the appearance's default
                        // visibility.
                        showfield.Visible = appearance.IsDefaultVisible();
                        showfield.DefaultVisible = appearance.IsDefaultVisible();
                        showfield.ColIndex = appearance.Field.ListTabIndex;

                        model.ColumnObject.AddField(showfield);
                    }
                }
            }

            // Each bound list has its selected entity reset after fields are added. The
            // entity-list overload depends on this, because it sets its own selection afterwards.
            if (isBindFilter)
            {
                model.FilterObject.SetSelectEntity(null);
            }
            if (isBindSort)
            {
                model.SortObject.SetSelectEntity(null);
            }
            if (isBindHide)
            {
                model.ColumnObject.SetSelectEntity(null);
            }
        }

        /// <summary>
        /// 初始化单据过滤字段列表
        /// </summary>
        /// <param name="isBindFilter">是否要清空过滤列表</param>
        /// <param name="isBindSort">是否要清空排序列表</param>
        public static void InitFilterFieldList(this IDynamicFormView filterView, FormMetadata formmetadata, List<string> entities = null, bool isBindFilter = true, bool isBindSort = true, bool isBindHide = true)
        {
            string selectEntitys = "";
            string entityKey;

            //获取过滤条件对象
            ICommonFilterModelService model = filterView.Model as ICommonFilterModelService;
            if (entities != null && entities.Count > 0)
            {
                Entity entity;
                for (int i = 0; i < entities.Count; i++)
                {
                    entityKey = entities[i];

                    entity = formmetadata.BusinessInfo.GetEntity(entityKey);
                    if (entity != null)
                    {
                        // The inner call resets the selected entity to null. The selection is set
                        // after the loop, so it is what remains at the end.
                        filterView.InitFilterFieldList(formmetadata, entity.Fields, isBindFilter, isBindSort, isBindHide);
                    }

                    // Keys are appended even when GetEntity finds no entity for them.
                    selectEntitys = selectEntitys + "," + entityKey;
                }

                if (selectEntitys.Length > 0)
                {
                    // The list is wrapped in commas, so entities FEntity and FSubEntity give
                    // ",FEntity,FSubEntity,".
                    selectEntitys = selectEntitys + ",";
                    if (isBindFilter)
                    {
                        model.FilterObject.SetSelectEntity(selectEntitys);
                    }
                    if (isBindSort)
                    {
                        model.SortObject.SetSelectEntity(selectEntitys);
                    }
                    if (isBindHide)
                    {
                        model.ColumnObject.SetSelectEntity(selectEntitys);
                    }
                }
                return;
            }

            // Without an entity list, every entry of the form is bound, and the selected entity
            // stays as the inner calls left it.
            foreach (Entity entity in formmetadata.BusinessInfo.Entrys)
            {
                filterView.InitFilterFieldList(formmetadata, entity.Fields, isBindFilter, isBindSort, isBindHide);
            }
        }

        #endregion 工作流审批优化相关

        #region 向导

        /// <summary>
        /// 隐藏指定的向导步骤，其余步骤按顺序显示在步骤栏中
        /// </summary>
        public static void SetWizardStepInvisible(this IDynamicFormView view, params string[] stepKeys)
        {
            // An empty key list leaves the step bar unchanged.
            if (stepKeys.Length <= 0) return;
            // Steps are taken from the layout in WizardIndex order, so the remaining items keep
            // their wizard sequence.
            var orderedSteps = view.LayoutInfo.Appearances.Where(o => o is WizardStepAppearance).OfType<WizardStepAppearance>().OrderBy(o => o.WizardIndex);
            JSONArray items = new JSONArray();
            JSONObject objItem;
            foreach (var step in orderedSteps)
            {
                if (!stepKeys.Contains(step.Key))
                {
                    //触发BOS的树型设置，最起码ID与TEXT要进行设置
                    objItem = new JSONObject();
                    objItem.Put("id", step.Key.ToString());
                    objItem.Put("text", step.Caption.ToString());
                    items.Add(objItem);
                }
            }
            // When every step is listed, nothing is sent and the step bar keeps its previous
            // items.
            if (items.Count > 0)
            {
                // Only the items of the FWizardCaption navigation bar are replaced. Each item
                // carries the step's key as "id" and its caption as "text".
                view.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.NaviBar>("FWizardCaption").SetData(items);
            }
        }

        #endregion

        /// <summary>
        ///执行日期默认设置
        /// </summary>
        /// <param name="view"></param>
        /// <param name="fieldKey">执行日期字段key</param>
        /// <param name="row">指定单据体执行日期的行</param>
        /// <param name="orgId">组织内码</param>
        public static void SetEffectDate(this IDynamicFormView view, string fieldKey, int row, long orgId = 0)
        {
            //执行日期默认设置
            var dateTime = MFGBillUtil.GetEffectData(view, orgId);
            // The date from GetEffectData is written to the given row of fieldKey.
            view.Model.SetValue(fieldKey, dateTime, row);
        }

        /// <summary>
        /// 执行日期默认设置
        /// </summary>
        /// <param name="view"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public static DateTime GetEffectData(IDynamicFormView view, long orgId = 0)
        {
            if (orgId == 0)
            {
                // An org id of 0 is replaced with the form's main org, which is itself 0 when the
                // form has no main org field.
                orgId = view.GetMainOrgId<long>();
            }
            // The setting is read per org from the MFG_EngParameter profile, with 0 as the
            // default.
            int effectDateType = MFGServiceHelper.GetSystemProfile(view.Context, orgId,
                                                            "MFG_EngParameter",
                                                            "EffectDateType", 0);

            DateTime result;
            if (effectDateType == 0) //当天
            {
                // Type 0 gives today's date at midnight.
                result = DateTime.Now.Date;
            }
            else
            {
                // Any other type uses the stored date. If none is stored, the fallback is
                // DateTime.Now including the time of day.
                result = MFGServiceHelper.GetSystemProfile(view.Context, orgId,
                                                            "MFG_EngParameter",
                                                            "EffectDate", DateTime.Now);
            }

            return result;
        }

        ///<summary>
        ///从当前页面打开查看页面
        ///</summary>
        ///<param name="view">当前界面</param>
        ///<param name="formId">表单Id</param>
        ///<param name="billId">当前页面选中的单据内码</param>
        ///<param name="status">操作状态</param>
        public static void ShowBillForm(IDynamicFormView view, string formId, long billId, OperationStatus status)
        {
            BillShowParameter par = new BillShowParameter();
            par.FormId = formId;
            par.Status = status;
            // The bill's internal id is passed as a string primary key.
            par.PKey = billId.ToString();
            view.ShowForm(par);
        }
        ///<summary>
        ///根据权限判断显示单据界面
        ///</summary>
        ///<param name="view">当前界面</param>
        ///<param name="formId">表单Id</param>
        ///<param name="billId">当前页面选中的单据内码</param>
        public static void ShowBillFormByPermission(IDynamicFormView view, string formId, long billId)
        {
            //查看是否有修改权限
            PermissionAuthResult lst_modify = null;
            //查看是否有查看权限
            PermissionAuthResult lst_view = null;
            // Both checks always run. If the first passes, the bill opens in EDIT. Otherwise, if
            // the second passes, it opens in VIEW. If neither passes, a message names the form.
            var bo = new Kingdee.BOS.Core.Permission.BusinessObject { Id = formId };
            //查找是否有修改权限
            lst_modify = PermissionServiceHelper.FuncPermissionAuth(view.Context, bo,
                "f323992d896745fbaab4a2717c79ce2e");
            //查找是否有查看权限
            lst_view = PermissionServiceHelper.FuncPermissionAuth(view.Context, bo,
                "6e44119a58cb4a8e86f6c385e14a17ad");
            //判断是否有修改权限
            if (!lst_modify.Passed)
            {
                //判断是否有查看权限
                if (!lst_view.Passed)
                {
                    // The form's metadata is loaded only on this path, to put the form's name into
                    // the message.
                    string name = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(view.Context, formId).BusinessInfo.GetForm().Name.ToString();
                    view.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“查看”权限！", "0151515153565000013040", SubSystemType.MFG), name));
                    return;
                }
                //打开查看界面
                ShowBillForm(view, formId, billId, OperationStatus.VIEW);
                return;
            }
            //打开修改界面
            ShowBillForm(view, formId, billId, OperationStatus.EDIT);
        }

        /// <summary>
        /// 更新editview
        /// </summary>        
        /// <param name="view">表单view</param> 
        /// <param name="entityKey">表格key</param> 
        /// <param name="entityOrm">表格序列化名称</param> 
        /// <param name="isUpdateSeq">是否需要更新序号</param>
        public static void UpdateViewAndSeq(this IDynamicFormView view,
            string entityKey, string entityOrm, bool isUpdateSeq = true)
        {
            // Sequence numbers are rewritten 1, 2, 3 … in the current row order. After row 2 of 4
            // is deleted, the rows 1, 3, 4 become 1, 2, 3.
            if (isUpdateSeq)
            {
                // entityOrm must name an existing entry collection on the data object, because the
                // loop below enumerates it.
                DynamicObjectCollection rowdata = view.Model.DataObject.GetDynamicValue(entityOrm, (DynamicObjectCollection)null); // 行对象

                int rownum = 1;
                foreach (DynamicObject obj in rowdata)
                {
                    obj.SetDynamicObjectItemValue("Seq", rownum++);
                }
            }

            // The refresh always runs, so the grid shows the renumbered Seq values.
            view.UpdateView(entityKey);
        }

        /// <summary>
        /// 跳转到单据界面
        /// </summary>
        /// <param name="view">界面view</param>
        /// <param name="selRow">选中行</param>
        /// <param name="entityIdEntry">单据体标识</param>
        /// <param name="billIdEntry">需要显示单据的编码字段标识</param>
        /// <param name="formId">不传单据类型,直接显示该表单</param>       
        /// <param name="billTypeEntry">需要显示单据类型的标识</param>     
        public static void ShowBillFormByNumber(this IDynamicFormView view, int selRow, string entityIdEntry, string billIdEntry, string formId, string billTypeEntry = "")
        {
            // A selRow of -1 means no row is selected. An empty entry also returns quietly, but a
            // non-empty one still needs selRow to be in range.
            if (selRow == -1) return;
            DynamicObjectCollection rowdata = view.Model.DataObject.GetDynamicValue(entityIdEntry, (DynamicObjectCollection)null); // 行对象
            if (rowdata.IsEmpty()) return; // 判空

            //获取单据编码
            string billNo = rowdata[selRow].GetDynamicObjectItemValue<string>(billIdEntry, null);
            // The value read must convert to a non-zero long. "0" or a non-numeric value shows an
            // error and stops.
            if (IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<long>(billNo, 0) == 0)
            {
                view.ShowErrMessage("查询的单据内码为0，请核查工单是否真实存在！");
                return;
            }
            //获取单据类型并解析单据类型的form
            if (billTypeEntry != "")
            {
                var billType = rowdata[selRow].GetDynamicObjectItemValue<string>(billTypeEntry, null);
                // A non-empty billTypeEntry replaces formId with that row's value.
                formId = billType;
            }
            if (formId == "")
            {
                view.ShowErrMessage("formId不能为空！");
                return;
            }
            string message = string.Empty;
            // The helper checks permissions and returns null with a reason when the bill cannot be
            // opened. That reason is shown at the end.
            BillShowParameter parameter = MFGCommonUtil.CreateBillShowParameterByPermission(view.Context, formId, billNo, out message);
            if (parameter != null)
            {
                // The bill always opens read-only.
                parameter.Status = OperationStatus.VIEW;
                view.ShowForm(parameter);
                return;
            }
            view.ShowErrMessage(message);
        }

        /// <summary>
        /// 跳转到单据界面
        /// </summary>
        /// <param name="view">界面view</param>
        /// <param name="selRow">选中行</param>
        /// <param name="entityIdField">单据体标识</param>
        /// <param name="billIdField">需要显示单据的编码字段标识</param>
        /// <param name="formId">对方单据动态FormId</param>       
        /// <param name="billTypeField">需要显示单据类型的标识</param>     
        public static void ShowBillListByNumber(this IListView listview, int selRow, string entityIdField, string billIdField, string formId, Tuple<string, string> listParam, string billTypeField = "")
        {
            if (selRow == -1) return;
            ListSelectedRowCollection listRows = listview.CurrentPageRowsInfo;
            // The selected row is turned into an index within the current page. With StartRow 20
            // and a selRow of 23, the index is 23 - 20 - 1 = 2.
            ListSelectedRow row = listRows[selRow - listview.Model.StartRow - 1];         
            if (row == null) return;
            string pkValue = string.Empty;
            // The key comes from the row field named in listParam.Item2 when it is given. If the
            // row lacks that field, the method returns. Without Item2, the entry primary key is
            // used.
            if (!string.IsNullOrEmpty(listParam.Item2))
            {
                if (!row.FieldValues.TryGetValue(listParam.Item2, out pkValue))
                    return;
            }
            else pkValue = row.EntryPrimaryKeyValue;
            // Convert.ToInt64 requires pkValue to be numeric text.
            long primaryKey= Convert.ToInt64(pkValue);

            #region 查搜索提示
            List<string> selectItems = new List<string>();
            selectItems.Add(billIdField);
            if (billTypeField != "")
            {
                selectItems.Add(billTypeField);
            }
            // Queries the form given by listParam.Item1 for the bill field and, optionally, the
            // type field. The filter compares entityIdField with the @pkEntryVal parameter bound
            // just below.
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
            {
                FormId = listParam.Item1,
                SelectItems = SelectorItemInfo.CreateItems(selectItems.ToArray()),
                FilterClauseWihtKey=string.Format(entityIdField+"=@pkEntryVal")
            };
            List<SqlParam> sqlPara = new List<SqlParam>();
            sqlPara.Add(new SqlParam("@pkEntryVal", KDDbType.Int64, primaryKey));
            // 单据头对象
            DynamicObjectCollection billDataObjs = QueryServiceHelper.GetDynamicObjectCollection(listview.Context,
                queryParam, sqlPara);
            // Only the first matching row is used. No match returns without a message.
            if (billDataObjs.Count == 0) return; // 判空
            DynamicObject billData = billDataObjs.First();
            #endregion

            //获取单据编码
            var billNo = billData.GetDynamicObjectItemValue<string>(billIdField, null);
            if (IxbeNo.Core.MFG.EntityHelper.OtherExtend.ConvertTo<long>(billNo, 0) == 0)
            {
                listview.ShowErrMessage("查询的订单内码为0，请核查工单是否真实存在！");
                return;
            }
            //获取单据类型并解析单据类型的form
            if (billTypeField != "")
            {
                var billType = billData.GetDynamicObjectItemValue<string>(billTypeField, null);
                // An empty type value stops with an error instead of falling back to formId.
                if (String.IsNullOrWhiteSpace(billType))
                {
                    listview.ShowErrMessage("查询的订单类型为空！");
                    return;
                }
                formId = billType;
            }
            string message = string.Empty;
            // The bill field's value, after the non-zero check above, is what identifies the bill
            // for the permission-aware show parameter.
            BillShowParameter parameter = MFGCommonUtil.CreateBillShowParameterByPermission(listview.Context, formId, billNo, out message);
            if (parameter != null)
            {
                parameter.Status = OperationStatus.VIEW;
                listview.ShowForm(parameter);
                return;
            }
            listview.ShowErrMessage(message);
        }
        public static void ShowMrpReserveLinkByComNumber(this IDynamicFormView view, 
        IEnumerable<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo> lstBillInfo,string computerNumber, OperateOption option = null)
        {
            //预留关联查询数据包
            List<ReserveQueryBillInfo> lstqryInfo = new List<ReserveQueryBillInfo>();
            HashSet<string> hashBillInfo = new HashSet<string>();
            foreach (var item in lstBillInfo)
            {
                // Entries are first de-duplicated by form, header id and entry id, for example
                // "PLN_PLANORDER|1001|2002".
                var key = string.Format("{0}|{1}|{2}", item.FormID, item.InterID, item.EntryID);
                if (!hashBillInfo.Contains(key))
                {
                    hashBillInfo.Add(key);
                    var qryInfo = new ReserveQueryBillInfo();
                    qryInfo.BillInfo.FormID = item.FormID;
                    qryInfo.BillInfo.InterID = item.InterID;
                    qryInfo.BillInfo.EntryID = item.EntryID;
                    qryInfo.BillInfo.Entrykey = item.Entrykey;
                    // Plan orders that carry an entry id, and PRD_PPBOM and SUB_PPBOM entries, are
                    // marked as demand and have their entry key forced to "FEntity".
                    if ((StringUtils.EqualsIgnoreCase(qryInfo.BillInfo.FormID, "PLN_PLANORDER") &&
                    !string.IsNullOrWhiteSpace(qryInfo.BillInfo.EntryID)) || 
                    StringUtils.EqualsIgnoreCase(qryInfo.BillInfo.FormID, "PRD_PPBOM") || 
                    StringUtils.EqualsIgnoreCase(qryInfo.BillInfo.FormID, "SUB_PPBOM"))
                    {
                        qryInfo.BillInfo.Entrykey = "FEntity";
                        qryInfo.IsDemand = true;
                    }
                    // The control entity copies the entry key after that override.
                    qryInfo.DstControlEntity = qryInfo.BillInfo.Entrykey;
                    lstqryInfo.Add(qryInfo);
                }
            }
            if (!lstqryInfo.IsEmpty())
            {
                // A second pass removes items that ReserveQueryBillInfoCompare treats as equal.
                lstqryInfo = lstqryInfo.Distinct(new ReserveQueryBillInfoCompare()).ToList();
            }
            view.ShowMrpReserveLinkByComNumber(lstqryInfo, computerNumber,option);
        }

        /// <summary>
        /// 根据运算编码,打开MRP预留关联查询单据
        /// </summary>
        /// <param name="view"></param>
        /// <param name="lstBillInfo"></param>
        /// <param name="computerNumber"></param>
        public static void ShowMrpReserveLinkByComNumber(this IDynamicFormView view, List<ReserveQueryBillInfo> lstBillInfo, string computerNumber, OperateOption option = null)
        {
            // The compute id is resolved from its number, and the number itself also travels in
            // the option under "MRPCOMPUTERBILLNO".
            string computerId =MrpComputeServiceHelper.GetMrpComputeIdByBillNo(view.Context, computerNumber);
            option = option ?? OperateOption.Create();
            option.SetVariableValue("MRPCOMPUTERBILLNO", computerNumber);
            view.ShowMrpReserveLink(lstBillInfo,computerId,option);
        }

        /// <summary>
        /// 根据运算ID,打开MRP预留关联查询单据
        /// </summary>
        /// <param name="view"></param>
        /// <param name="lstBillInfo"></param>
        /// <param name="computerId"></param>
        /// <param name="option"></param>
        public static void ShowMrpReserveLink(this IDynamicFormView view, List<ReserveQueryBillInfo> lstBillInfo, string computerId,OperateOption option)
        {
            var context = view.Context;
            PermissionAuthResult result = null;
            {
                //预留关联查询权限 权限性质同预留综合查询，仅作单据策略控制，取消独立的权限配置
                var bo = new Kingdee.BOS.Core.Permission.BusinessObject { Id = "PLN_RESERVELINKQUERY" };

                //查找是否有查看权限
                result = PermissionServiceHelper.FuncPermissionAuth(context, bo, "6e44119a58cb4a8e86f6c385e14a17ad");
                // The permission check comes before the empty-list check, so a user without
                // permission is warned even when nothing was selected.
                if (!result.Passed)
                {
                    view.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有预留综合查询的查看权限！", "015098000012604", SubSystemType.MFG));
                    return;
                }
            }

            if (lstBillInfo.IsEmpty())
            {
                view.ShowMessage(ResManager.LoadKDString("请选择需要查询的数据！","015098000012603",SubSystemType.MFG));
                return;
            }

            option = option ?? OperateOption.Create();
            // The compute id travels in the option under "MRPCOMPUTERID", next to any values the
            // caller already set.
            option.SetVariableValue("MRPCOMPUTERID", computerId);
            ReserveQueryOption queryOption = new ReserveQueryOption();
            queryOption.IsShowLeftTree = false;
            queryOption.IsShowMenu = false;
            queryOption.Option = option;
            queryOption.BillInfos = lstBillInfo;
            DynamicFormShowParameter showPamater = new DynamicFormShowParameter();
            showPamater.ParentPageId= view.PageId;
            showPamater.FormId= "PLN_MRPRESERVELINKQUERY";
            if (queryOption != null)
            {
                // The query form reads queryOption from this view's session, which follows the
                // same FormInputParam handoff as ShowForm.
                view.Session["FormInputParam"] = queryOption;
            }
            view.ShowForm(showPamater, (results) =>
            {
                // The entry is removed when the query form closes.
                if (option != null)
                { view.Session.Remove("FormInputParam"); }
            });
        }

        /// <summary>
        /// 比较对象属性得到不相同的属性
        /// </summary>
        /// <param name="one"></param>
        /// <param name="two"></param>
        /// <param name="type"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        public static List<string> GetDiffValuePropName(DynamicObject one, DynamicObject two, DynamicObjectType type, Func<DynamicProperty, bool> func)
        {
            List<string> result = new List<string>();

            // A null on either side returns an empty list.
            if (one == null || two == null)
            {
                return result;
            }
            object v1 = default(object), v2 = default(object);
            foreach (var dp in type.Properties)
            {
                // func selects the properties to skip: a property is compared only when func
                // returns false.
                if (!func(dp))
                {
                    one.TryGetValue(dp.Name, out v1);
                    two.TryGetValue(dp.Name, out v2);
                    // Properties that are null on both sides are never reported.
                    if (v1 != null || v2 != null)
                    {
                        // The comparison is chosen by the runtime type of the first non-null
                        // value. A DynamicObject on one side is compared with the other side's
                        // value on that basis.
                        var valueType = v1 != null ? v1.GetType() : v2.GetType();
                        if (valueType == typeof(DynamicObject))
                        {
                            // Referenced objects are compared by their Id text, ignoring case.
                            var oneId = (v1 as DynamicObject).GetDynamicValue<string>("Id", "");
                            var twoId = (v2 as DynamicObject).GetDynamicValue<string>("Id", "");
                            if (!StringUtils.EqualsIgnoreCase(oneId, twoId))
                            {
                                result.Add(dp.Name);
                            }
                            else if (v1 == null && v2 != null || v1 != null && v2 == null)
                            {
                                result.Add(dp.Name);
                            }
                        }
                        else if (valueType == typeof(int))
                        {
                            // Numbers compare after conversion with 0 as the default. So 5 against
                            // null is reported, while 0 against null is not.
                            if (OtherExtend.ConvertTo<int>(v1, 0) != OtherExtend.ConvertTo<int>(v2, 0))
                            {
                                result.Add(dp.Name);
                            }
                        }
                        else if (valueType == typeof(long))
                        {
                            if (OtherExtend.ConvertTo<long>(v1, 0) != OtherExtend.ConvertTo<long>(v2, 0))
                            {
                                result.Add(dp.Name);
                            }
                        }
                        else if (valueType == typeof(decimal))
                        {
                            if (OtherExtend.ConvertTo<decimal>(v1, 0) != OtherExtend.ConvertTo<decimal>(v2, 0))
                            {
                                result.Add(dp.Name);
                            }
                        }
                        else if (valueType == typeof(DateTime))
                        {
                            // Dates compare after conversion with DateTime.MinValue as the default
                            // for a missing value.
                            if (OtherExtend.ConvertTo<DateTime>(v1, DateTime.MinValue) != OtherExtend.ConvertTo<DateTime>(v2, DateTime.MinValue))
                            {
                                result.Add(dp.Name);
                            }
                        }
                        else
                        {
                            // Everything else compares as text, ignoring case. "abc" and "ABC"
                            // match, and null matches an empty string.
                            if (!StringUtils.EqualsIgnoreCase(OtherExtend.ConvertTo<string>(v1, ""), OtherExtend.ConvertTo<string>(v2, "")))
                            {
                                result.Add(dp.Name);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 判断当前用户是否为只读用户，是则提示并取消对应事件
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool IsViewOnlyUser(this IDynamicFormView view, EventArgs e = null)
        {
            // A read-only user sees an error that includes their user name.
            if (MFGLicenseVerifier.IsViewOnlyUser(view.Context))
            {
                view.ShowErrMessage(string.Format(MFGLicenseVerifier.IsViewOnlyUserTipMsg, view.Context.UserName));
                if (e != null)
                {
                    // Only bar-item-click, before-operation and button-click arguments are
                    // cancelled. Any other EventArgs still shows the message and returns true
                    // without cancelling.
                    if (e is BarItemClickEventArgs)
                    {
                        ((BarItemClickEventArgs)e).Cancel = true;
                    }
                    else if (e is BeforeDoOperationEventArgs)
                    {
                        ((BeforeDoOperationEventArgs)e).Cancel = true;
                    }
                    else if (e is ButtonClickEventArgs)
                    {
                        ((ButtonClickEventArgs)e).Cancel = true;
                    }
                }
                return true;
            }
            return false;
        }
    }

}
