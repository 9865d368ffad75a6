/*
 * Provides the shared form data model: one root DynamicObject (DataObject), read through
 * BusinessInfo metadata, and every field write, entry row create, copy, move and delete, summary
 * fill and Excel import acting on it. A key-based write resolves a Field and a row object, passes
 * the plug-in BeforeUpdateValue check, registers the row and field with the call manager, stores
 * the value, then raises the plug-in DataChanged and the ModelDataChanged, ModelDataSummary and
 * AfterFieldDataChanged events. Shared state includes the init counter, which silences most events
 * while positive, the per-entry focus row and focus column dictionaries, and the row dirty
 * tracker. Sub-entry data is always reached through the parent entry's focus row, so row creation
 * and copying set that focus before writing. SetContext must run before use, because it creates
 * the plug-in proxy and the focus dictionaries; subclasses supply the data loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using Kingdee.BOS.Collections;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// Implements the model interfaces and IDisposable; subclasses must implement the abstract
    /// loaders for reference data, base data by number or field, and file infos, while this class
    /// owns the write pipeline, row management and event raising.
    /// </summary>
    public abstract class AbstractDynamicFormModel : IDynamicFormModel, IDynamicFormModelService, IDisposable
    {
        /// <summary>
        /// Per-row dirty tracker built around this model; ReSortSeqField and
        /// GetCopyEntryRowNewIndex read it, row creation resets a new row's state, and Dispose sets
        /// it to null.
        /// </summary>
        private DirtyManager _dirtyManager;
        /// <summary>
        /// Holds the row and field pairs whose write is in progress; SetValue pushes one before
        /// writing, and UpdateField pops it in a finally block so the stack stays balanced even
        /// when the write throws.
        /// </summary>
        private SetValueCallManager<SetValueCallInfo> _callManager;
        protected IResourceServiceProvider serviceProvider;
        /// <summary>
        /// Nesting counter for BeginIniti/EndIniti; while it is above zero IsIniting is true,
        /// plug-in BeforeUpdateValue checks are skipped and most listener events are suppressed.
        /// </summary>
        protected int _initCounter;
        /// <summary>
        /// Counter for BeginFileUpload/EndFileUpload; IsFileUploading reports true while it is
        /// above zero.
        /// </summary>
        private int _fileUploadingCount;
        private bool _bDataChanged;
        /// <summary>
        /// Focus row per entry key, compared without case; a key that was never set reads as row 0
        /// through GetEntryCurrentRowIndex, and an entry emptied by DeleteEntryRow stores -1.
        /// </summary>
        protected Dictionary<string, int> _entryCurrentRowIndex;
        /// <summary>
        /// Focus column per entry key, compared without case; both this and the focus row
        /// dictionary are rebuilt by SetContext and by CreateNewData.
        /// </summary>
        protected Dictionary<string, string> _entryCurrentFieldKey;
        /// <summary>
        /// Null except between InitCopyControlParameter and ResetCopyControlParameter inside
        /// CopyEntryRow; subclasses reach it through CopiedFields.
        /// </summary>
        private List<Tuple<Field, int, string>> _copiedFields;
        /// <summary>
        /// Same lifetime as _copiedFields; each tuple holds a field, two row objects, a row index,
        /// a string and batch-loaded flex data, the same pieces that DelayCopyField and
        /// CopyFieldValue take.
        /// </summary>
        private List<Tuple<Field, DynamicObject, DynamicObject, int, string, List<Tuple<RelatedFlexGroupField, BaseDataField, List<BatchBaseDataQueryParam>>>>> _waitForCopyFields;
        /// <summary>
        /// When false, DataObject_PropertyChanged does not forward to OnPropertyChanged; only
        /// NotRaisePropertyChangedDo changes it, and it restores the previous value afterwards.
        /// </summary>
        private bool _raisePropertyChanged = true;
        /// <summary>
        /// Creates only the dirty tracker and call manager; context, metadata, plug-in proxy and
        /// focus dictionaries come from SetContext, which must run before any method that reads the
        /// focus row or column.
        /// </summary>
        public AbstractDynamicFormModel()
        {
            this._dirtyManager = new DirtyManager(this);
            this._callManager = new SetValueCallManager<SetValueCallInfo>();
        }

        /// <summary>
        /// Abstract loaders that subclasses implement; the copy code calls the single-key
        /// LoadFieldDataWithCoreFilter for flex sub-fields and multi-select assistant items, and
        /// the BatchBaseDataQueryInputParam overload from BatchGetFlexBaseData.
        /// </summary>
        public abstract void SetItemValueByIDFromClient(string key, object id, int row);

        public abstract void SetItemValueByNumber(string key, string number, int row);

        public abstract void SetItemValueByField(string key, string fieldKey, string fieldValue, int row);

        public abstract void SetItemValueByNumbers(string key, string[] numbers, int startRow);
        public abstract List<BatchBaseDataQueryParam> LoadFieldDataWithCoreFilter(BaseDataField baseDataField, string[] numbers, int startRow);
        public abstract List<BatchBaseDataQueryParam> LoadFieldDataWithCoreFilter(BatchBaseDataQueryInputParam queryParam);

        public abstract void SetCombinedValue(string combinedKey, string valueKey, object value, int row);

        /// <summary>
        /// Takes the row being filled as activeRow; LoadRefDataWithCoreFilter drops any null result
        /// this returns and keeps the caller's key order.
        /// </summary>
        public abstract DynamicObject LoadFieldDataWithCoreFilter(BaseDataField field, Object pkValue, DynamicObject activeRow);

        public abstract DynamicObject LoadReferenceData(DynamicObjectType dt, object pkValue);

        public abstract DynamicObject[] LoadReferenceDataBatch(DynamicObjectType dt, object[] pkValues);

        /// <summary>
        /// 按查询参数加载引用基础数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="queryParemeter"></param>
        /// <returns></returns>
        public abstract DynamicObject[] LoadReferenceDataBatch(DynamicObjectType dt, QueryBuilderParemeter queryParemeter);

        public abstract int GetFileStorgaeType();

        public abstract DynamicObject[] LoadFileInfos(string[] fileIds);

        /// <summary>
        /// True while at least one BeginIniti call has no matching EndIniti; PostBack ignores every
        /// call in this state, and the Fire helpers skip their listeners.
        /// </summary>
        protected bool IsIniting
        {
            get { return (this._initCounter > 0); }
        }

        public bool IsFileUploading
        {
            get
            {
                return this._fileUploadingCount > 0;
            }
        }

        /// <summary>
        /// BusinessInfo and BillBusinessInfo are both set to the same object here; with a provider
        /// the plug-in proxy is resolved as a service, without one a new proxy is created, and both
        /// focus dictionaries are replaced with empty ones.
        /// </summary>
        public virtual void SetContext(Context ctx, BusinessInfo businessInfo, IResourceServiceProvider provider)
        {
            this.Context = ctx;
            this.BusinessInfo = businessInfo;
            this.BillBusinessInfo = businessInfo;
            this.serviceProvider = provider;
            if (provider != null)
            {
                this.EventsProxy = this.GetService<DynamicFormModelPlugInProxy>();
            }
            else
            {
                this.EventsProxy = new DynamicFormModelPlugInProxy();
            }
            this._entryCurrentRowIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            this._entryCurrentFieldKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Replaces both metadata references; key lookups in SetValue and GetValue use
        /// BusinessInfo, while copy, combined-field and summary lookups use BillBusinessInfo, so
        /// both stay the same object after this call.
        /// </summary>
        public virtual void SetBillBusinessInfo(BusinessInfo businessInfo)
        {
            this.BillBusinessInfo = businessInfo;
            this.BusinessInfo = businessInfo;
        }

        public Context Context { get; protected set; }

        /// <summary>
        /// 用户类型
        /// </summary>
        public List<UserType> UserTypes { get; protected set; }

        public DynamicFormOpenParameter OpenParameter { get; set; }

        public BusinessInfo BusinessInfo { get; protected set; }

        public BusinessInfo BillBusinessInfo { get; protected set; }

        /// <summary>
        /// Form Id of BillBusinessInfo, or an empty string when no bill metadata is set.
        /// </summary>
        public virtual string BaseDataParentFormId
        {
            get
            {
                if (this.BillBusinessInfo != null)
                {
                    return this.BillBusinessInfo.GetForm().Id;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// 存放即时修改的子系统Id
        /// </summary>
        public string SubSytemId { get; set; }

        /// <summary>
        /// Plug-in event dispatcher; every use checks it for null because a subclass may override
        /// it.
        /// </summary>
        protected virtual DynamicFormModelPlugInProxy EventsProxy { get; private set; }

        /// <summary>
        /// Set to true by writes to fields with a non-blank FieldName, by row creation and by
        /// deletion; CreateNewData ends by setting it to false, and CreateDefEntryRows puts back
        /// the value it found.
        /// </summary>
        public bool DataChanged
        {
            get { return this._bDataChanged; }
            set { this._bDataChanged = value; }
        }
        public DynamicObject ParameterData { get; set; }

        #region 注册系统方法
        /// <summary>
        /// 内部方法，用于注册系统方法
        /// </summary>
        public virtual FunctionManage FunctionLib { get; protected set; }
        #endregion

        #region 复制过程中需要设值的字段
        /// <summary>
        /// Read-only view of the copied-field list; null outside a CopyEntryRow copy, including
        /// during CopyEntryRowFollowCurrent, which never creates the lists.
        /// </summary>
        protected List<Tuple<Field, int, string>> CopiedFields
        {
            get { return _copiedFields; }
        }

        protected List<Tuple<Field, DynamicObject, DynamicObject, int, string, List<Tuple<RelatedFlexGroupField, BaseDataField, List<BatchBaseDataQueryParam>>>>> WaitForCopyFields
        {
            get { return _waitForCopyFields; }
        }

        /// <summary>
        /// Must precede CopyEntryRowData in CopyEntryRow so the two lists exist while the fields
        /// are copied; ResetCopyControlParameter sets them back to null after a successful copy.
        /// </summary>
        protected void InitCopyControlParameter()
        {
            _copiedFields = new List<Tuple<Field, int, string>>();
            _waitForCopyFields = new List<Tuple<Field, DynamicObject, DynamicObject, int, string, List<Tuple<RelatedFlexGroupField, BaseDataField, List<BatchBaseDataQueryParam>>>>>();
        }

        protected void ResetCopyControlParameter()
        {
            _copiedFields = null;
            _waitForCopyFields = null;
        }
        #endregion

        #region 模型初始化
        /// <summary>
        /// 开始初始化
        /// </summary>
        public void BeginIniti()
        {
            this._initCounter++;
        }
        /// <summary>
        /// 结束初始化
        /// </summary>
        public void EndIniti()
        {
            this._initCounter--;
        }

        /// <summary>
        /// 记录开始附件批量上传
        /// 可多次调用
        /// </summary>
        public void BeginFileUpload()
        {
            this._fileUploadingCount++;
        }

        /// <summary>
        /// 记录结束附件批量上传
        /// 与BeginFileUpload配对使用
        /// </summary>
        public void EndFileUpload()
        {
            this._fileUploadingCount--;
        }
        #endregion

        /// <summary>
        /// 设置字段的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetValue(string key, object value, int row)
        {
            string fieldKey = key.Trim();
            Field field = BusinessInfo.GetField(fieldKey);
            // For "$$FGroup__FItem" the first "__" is at index 8, so Substring(2, 6) yields the
            // group field "FGroup"; the full key goes on to SetFlexValue so it can split off the
            // sub-field part.
            if (field == null && this.IsFlexField(fieldKey))
            {
                // 核算字段
                field = BusinessInfo.GetField(key.Substring(2, key.IndexOf("__") - 2));
                this.SetFlexValue(field, fieldKey, value, row);
                return;
            }
            if (field == null)
            {
                return;
            }

            // A proxy field stores nothing itself, so the write is redirected to its ControlField.
            if (field is ProxyField)
            {
                field = field.ControlField;
            }

            // A whole flex value object is split into one SetFlexValue call per sub-field, each
            // with a built "$$group__item" key so each raises its own before/after events; only
            // the Id is then copied into the row's existing reference object, and the generic
            // SetValue path with its ModelDataChanged is not used for the group field.
            if (field is RelatedFlexGroupField && value is DynamicObject)
            {
                DynamicObject row_dy = (DynamicObject)value;
                RelatedFlexGroupField tempFieldKey = (RelatedFlexGroupField)field;
                List<Field> flexFieldList = tempFieldKey.RelateFlexBusinessInfo.GetFieldList();
                foreach (Field item in flexFieldList)
                {
                    string fieldKey2 = string.Format("$${0}__{1}", tempFieldKey.Key, item.Key);
                    this.SetFlexValue(tempFieldKey, fieldKey2, row_dy[item.DynamicProperty], row);
                }
                DynamicObject row_obj = this.GetFieldDataObject(field, row);
                DynamicObject row_ref = row_obj[tempFieldKey.PropertyName] as DynamicObject;
                // The Id is copied only when the row already holds a reference object whose type
                // has an "Id" property; otherwise only the sub-field writes take effect.
                if (row_ref != null && row_ref.GetDataEntityType().Properties.ContainsKey("Id"))
                {
                    row_ref["Id"] = row_dy["Id"];
                }
                return;
            }

            this.SetValue(field, value, row);
        }

        /// <summary>
        /// Raises a cancellable BeforeUpdateValue with the group key and the sub-field key, lets
        /// UpdateFlexFieldValue do the write, and then raises ModelFlexDataChanged with the
        /// original key in the extra dictionary under "key".
        /// </summary>
        public virtual void SetFlexValue(Field field, string key, object value, int row)
        {
            DynamicObject obj = this.GetFieldDataObject(field, row);
            if (obj == null)
            {
                return;
            }

            if (!IsIniting && this.EventsProxy != null)
            {
                // Splitting "$$FGroup__FItem" on "__" gives ["$$FGroup", "FItem"], so the plug-in
                // sees "FItem" as the sub-field key; the value is not read back from the args, so
                // a plug-in here can cancel but not replace it.
                string fieldKey = key.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
                var eventArgs = new BeforeUpdateValueEventArgs(field.Key, fieldKey, value, row);
                this.EventsProxy.FireBeforeUpdateValue(eventArgs);
                if (eventArgs.Cancel)
                {
                    this.FireModelCanelUpdateValue(key, row);
                    return;
                }
            }

            // The old value passed to ModelFlexDataChanged is the whole group value read before
            // the write, not the single sub-field's value.
            object v = field.DynamicProperty.GetValueFast(obj);
            this.UpdateFlexFieldValue(field, key, obj, value, row);

            var extend = new Dictionary<string, string>();
            extend.Add("key", key);
            this.FireModelFlexDataChanged(field, v, value, row, extend, obj, obj.Parent);
        }

        /// <summary>
        /// Hook that does nothing here, so in this class SetFlexValue only raises events; a
        /// subclass must override it for the flex value to be stored.
        /// </summary>
        protected virtual void UpdateFlexFieldValue(Field field, string key, DynamicObject obj, object value, int row)
        {
        }

        /// <summary>
        /// Resolves the row object for the given index; a sub-header with no data gets its single
        /// row created first and the lookup is retried, while a missing row in any other entity
        /// ends the call without a write or an event.
        /// </summary>
        public virtual void SetValue(Field field, object value, int row)
        {
            DynamicObject fieldRowObj = this.GetFieldDataObject(field, row);
            if (fieldRowObj == null)
            {
                if (field.Entity is SubHeadEntity)
                {
                    this.CreateNewEntryRow(field.Entity);
                    fieldRowObj = this.GetFieldDataObject(field, row);
                }
                if (fieldRowObj == null)
                {
                    return;
                }
            }
            this.SetValue(field, fieldRowObj, value, row);
        }

        /// <summary>
        /// A negative rowIndex is worked out from the row's position in its parent collection; an
        /// unchanged value, by the field's own ValueEqual, ends the call before any event.
        /// </summary>
        public virtual void SetValue(Field field, DynamicObject activeRow, object value, int rowIndex)
        {
            if (rowIndex < 0)
            {
                rowIndex = this.GetRowIndex(field.Entity, activeRow);
            }

            object oldValue;
            if (field.ValueEqual(value, activeRow, out oldValue))
            {
                return;
            }

            // Skipped while initing; otherwise plug-ins may cancel, which raises
            // ModelCanelUpdateValue, or may replace the value that is then written.
            if (!this.IsIniting && this.EventsProxy != null)
            {
                var beforEubUpdateValueArgs = new BeforeUpdateValueEventArgs(field.Key, value, rowIndex);
                this.EventsProxy.FireBeforeUpdateValue(beforEubUpdateValueArgs);
                if (beforEubUpdateValueArgs.Cancel)
                {
                    this.FireModelCanelUpdateValue(field.Key, rowIndex);
                    return;
                }
                value = beforEubUpdateValueArgs.Value;
            }

            // If the call manager refuses this row and field pair, the write is dropped with no
            // event.
            var info = new SetValueCallInfo(activeRow, field);
            if (!this._callManager.Push(info))
            {
                return;
            }
            UpdateField(field, activeRow, value, rowIndex, oldValue);
        }

        /// <summary>
        /// Performs the write and decides whether change events go out; the events carry the
        /// incoming value, not the stored one, and their order is ModelDataChanged, then the
        /// summary check, then AfterFieldDataChanged.
        /// </summary>
        private void UpdateField(Field field, DynamicObject activeRow, object value, int rowIndex, object oldValue)
        {
            try
            {
                object v = this.UpdateFieldValue(field, activeRow, value, rowIndex);

                bool fired = true;

                // A decimal whose stored result equals the old value by Equals, for example old 5m
                // and stored 5.00m, counts as no change.
                if (field is DecimalField && Equals(v, oldValue))
                {
                    fired = false;
                }

                // Null before and after also counts as no change, so no listener or summary event
                // is raised.
                if (oldValue == null && v == null)
                {
                    fired = false;
                }

                if (fired)
                {
                    this.FireModelDataChanged(field, oldValue, value, rowIndex, null, activeRow, activeRow.Parent);

                    FireModeDataSummary(field);

                    if (this.AfterFieldDataChanged != null && !IsIniting)
                    {
                        this.AfterFieldDataChanged(this, new ModelDataChangedEventArgs(field, oldValue, value, rowIndex));
                    }
                }
            }
            finally
            {
                this._callManager.Pop();
            }
        }

        /// <summary>
        /// Raises change events twice, first for the combined field with the incoming value and
        /// then for the referenced sub-field with its real old and new values; it pops the call
        /// manager without pushing, so its caller must have pushed a matching entry.
        /// </summary>
        private void UpdateCombinedField(Field field, DynamicObject activeRow, object value, int rowIndex, object oldValue)
        {
            try
            {
                object realOldValue;
                object realNewValue = this.UpdateCombinedFieldValue(field, activeRow, value, rowIndex, out realOldValue);

                this.FireModelDataChanged(field, oldValue, value, rowIndex, null, activeRow, activeRow.Parent);
                FireModeDataSummary(field);
                if (this.AfterFieldDataChanged != null && !IsIniting)
                {
                    this.AfterFieldDataChanged(this, new ModelDataChangedEventArgs(field, oldValue, value, rowIndex));
                }

                // The value is a JSONObject whose "key" entry names the referenced field in
                // BillBusinessInfo.
                JSONObject o2 = value as JSONObject;
                string refFieldKey = ObjectUtils.Object2String(o2.Get("key"));
                Field refField = this.BillBusinessInfo.GetField(refFieldKey);
                this.FireModelDataChanged(refField, realOldValue, realNewValue, rowIndex, null, activeRow, activeRow.Parent);
                this.FireModeDataSummary(refField);
                if (this.AfterFieldDataChanged != null && !IsIniting)
                {
                    this.AfterFieldDataChanged(this, new ModelDataChangedEventArgs(refField, realOldValue, realNewValue, rowIndex));
                }

            }
            finally
            {
                this._callManager.Pop();
            }
        }

        /// <summary>
        /// Writes the whole JSON value through the combined field's SetFieldValue and returns the
        /// referenced sub-field's new value, with its previous value in subOldValue; the plug-in
        /// DataChanged event it raises describes the sub-field, not the combined field.
        /// </summary>
        private object UpdateCombinedFieldValue(Field field, DynamicObject obj, object value, int row, out object subOldValue)
        {
            subOldValue = null;

            if (field == null)
            {
                return null;
            }

            object v = field.DynamicProperty.GetValueFast(obj);
            JSONObject o = value as JSONObject;
            string refFieldKey = ObjectUtils.Object2String(o.Get("key"));
            Field subField = this.BillBusinessInfo.GetField(refFieldKey);
            subOldValue = subField.DynamicProperty.GetValueFast(obj);
            field.SetFieldValue(this, obj, value);

            object newCbx = field.DynamicProperty.GetValueFast(obj);
            object valueU = subField.DynamicProperty.GetValueFast(obj);


            // When the combined field was null before and after, no plug-in event is raised, and
            // null is returned as the sub-field value.
            if (v == null && newCbx == null)
            {
                return newCbx;
            }

            if (!this.IsIniting && this.EventsProxy != null)
            {
                this.DataChanged = true;
                // 如果引用属性，通过序列化处理，取到的是ID
                object changedSubValue = valueU;
                this.OnDataChanged(new DataChangedEventArgs(subField, this.GetAppropriateValue(subOldValue), this.GetAppropriateValue(changedSubValue), row));
            }
            return valueU;
        }

        /// <summary>
        /// Both null is equal and one null is not; otherwise equality falls back to comparing the
        /// Ids of DynamicObjects as strings, so an object with Id 100001 equals the number 100001,
        /// and 1 equals "1". SetValue does not use this helper; it uses Field.ValueEqual.
        /// </summary>
        protected bool ValueEqual(object oldValue, object newValue)
        {
            if (newValue == null && oldValue == null)
            {
                return true;
            }
            if (newValue != null && oldValue != null)
            {
                if (Equals(oldValue, newValue))
                {
                    return true;
                }

                object o1 = oldValue,
                       o2 = newValue;

                if (oldValue is DynamicObject)
                {
                    o1 = ((DynamicObject)oldValue)["Id"];
                }
                if (newValue is DynamicObject)
                {
                    o2 = ((DynamicObject)newValue)["Id"];
                }

                return o1.ToString().Equals(o2.ToString());
            }
            return false;
        }

        /// <summary>
        /// Both arguments are required; the row index is passed as -1 so SetValue works it out from
        /// the row's position.
        /// </summary>
        public void SetValue(Field field, DynamicObject activeRow, object value)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }

            if (activeRow == null)
            {
                throw new ArgumentNullException("activeRow");
            }
            SetValue(field, activeRow, value, -1);
        }

        /// <summary>
        /// Header rows have no DynamicObject parent, and entities without a DynamicProperty have no
        /// collection, so both give 0; otherwise the result is the row's position in its parent's
        /// collection, for example 2 for the third row, or -1 when the row is not in it.
        /// </summary>
        public int GetRowIndex(Entity entity, DynamicObject activeRow)
        {
            DynamicObject parentRow = activeRow.Parent as DynamicObject;

            if (parentRow == null || entity.DynamicProperty == null)
            {
                return 0;
            }
            DynamicObjectCollection entityData = entity.DynamicProperty.GetValueFast(parentRow) as DynamicObjectCollection;
            return entityData.IndexOf(activeRow);
        }

        /// <summary>
        /// Stores the value and reports it to plug-ins, returning the value read back after the
        /// write; it raises no listener events, so PostBack, which calls it directly, bypasses
        /// ModelDataChanged and summaries.
        /// </summary>
        private object UpdateFieldValue(Field field, DynamicObject obj, object value, int row)
        {
            if (field == null)
            {
                return null;
            }

            object v = null;
            object newV = null;

            // Mul or Lot Field 单独处理
            if (field is LotField || field is BaseDataTextField || field is MulAssistantField || field is MulBaseDataField)
            {
                v = field.GetFieldValue(obj);
                field.SetFieldValue(this, obj, value);
                newV = field.GetFieldValue(obj);
            }
            else
            {
                v = field.DynamicProperty.GetValueFast(obj);
                field.SetFieldValue(this, obj, value);
                newV = field.DynamicProperty.GetValueFast(obj);
            }


            // Null before and after means nothing changed: DataChanged is not set and plug-ins get
            // no event.
            if (v == null && newV == null)
            {
                return newV;
            }

            if (!this.IsIniting && this.EventsProxy != null)
            {
                // Only fields with a non-blank FieldName mark the model as changed; the plug-in
                // DataChanged event below is raised either way.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.FieldName))
                {
                    this.DataChanged = true;
                }
                // 如果引用属性，通过序列化处理，取到的是ID
                object changedValue = value;
                // Decimals report the value read back after the write, all other fields report the
                // incoming value; GetAppropriateValue then turns any DynamicObject into its Id, so
                // plug-ins see Ids rather than objects.
                if (field is DecimalField)
                {
                    changedValue = newV;
                }
                this.OnDataChanged(new DataChangedEventArgs(field, this.GetAppropriateValue(v), this.GetAppropriateValue(changedValue), row));
            }
            return newV;
        }

        /// <summary>
        /// Reduces a DynamicObject to its "Id" entry; null and all other values pass through
        /// unchanged.
        /// </summary>
        protected object GetAppropriateValue(object value)
        {
            if (value == null)
            {
                return value;
            }
            if (value is DynamicObject)
            {
                return ((DynamicObject)value)["Id"];
            }
            return value;
        }

        /// <summary>
        /// Suppressed while initing; this overload carries no row object or parent, while the one
        /// below adds both and marks the event as DataChanged.
        /// </summary>
        protected void FireModelDataChanged(Element el, object oldValue, object value, int row, Dictionary<string, string> para)
        {
            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(el, oldValue, value, row, para));
            }
        }

        /// <summary>
        /// Tells listeners that a plug-in refused an update; suppressed while initing.
        /// </summary>
        protected void FireModelCanelUpdateValue(string key, int row)
        {
            if (this.ModelCanelUpdateValue != null && !IsIniting)
            {
                this.ModelCanelUpdateValue(this, new ModelCanelUpdateValueEventArgs(key, row));
            }
        }
        protected void FireModelDataChanged(Element el, object oldValue, object value, int row, Dictionary<string, string> para, DynamicObject obj, object parentObj)
        {
            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(el, oldValue, value, row, para, obj, parentObj, RaiseEventType.DataChanged));
            }
        }

        protected void FireModelFlexDataChanged(Element el, object oldValue, object value, int row, Dictionary<string, string> para)
        {
            if (this.ModelFlexDataChanged != null && !IsIniting)
            {
                this.ModelFlexDataChanged(this, new ModelDataChangedEventArgs(el, oldValue, value, row, para));
            }
        }

        protected void FireModelFlexDataChanged(Element el, object oldValue, object value, int row, Dictionary<string, string> para, DynamicObject obj, object parentObj)
        {
            if (this.ModelFlexDataChanged != null && !IsIniting)
            {
                this.ModelFlexDataChanged(this, new ModelDataChangedEventArgs(el, oldValue, value, row, para, obj, parentObj, RaiseEventType.DataChanged));
            }
        }

        /// <summary>
        /// Walks an entity's fields and, for an entry, the fields of each child entity, recursing
        /// through any child that is itself an entry, so every summarised decimal gets a summary
        /// event.
        /// </summary>
        private void FireModeEntityDataSummary(Entity entity)
        {
            foreach (var item in entity.Fields)
            {
                FireModeDataSummary(item);
            }

            if (entity is EntryEntity)
            {
                foreach (var child in ((EntryEntity)entity).ChildEntitys)
                {
                    FireModeEntityDataSummary(child);
                }
            }
        }

        /// <summary>
        /// Raises nothing on the mobile service type or when the open parameter IsImport equals
        /// "TRUE" without regard to case; SummaryDataAndFill covers those cases by recomputing
        /// sub-entry totals across every parent row.
        /// </summary>
        protected void FireModeDataSummary(Field field)
        {
            bool isImport = OpenParameter != null && StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(OpenParameter.GetCustomParameter("IsImport")), "TRUE");
            if (this.Context.ServiceType == Kingdee.BOS.WebType.MOBILE || isImport)
            {
                return;
            }

            // Only decimal fields with a non-blank SummaryLinkField, read by reflection, raise
            // ModelDataSummary, and the event carries that target field key.
            if (field is DecimalField && PropertyUtil.GetPropertyValue(field, "SummaryLinkField") != null)
            {
                string fieldKey = PropertyUtil.GetPropertyValue(field, "SummaryLinkField").ToString();
                if (!String.IsNullOrWhiteSpace(fieldKey) && this.ModelDataSummary != null && !IsIniting)
                {
                    this.ModelDataSummary(this, new ModelDataSummaryEventArgs(field, fieldKey));
                }
            }
        }
        /// <summary>
        /// 设置字段的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetValue(string key, object value)
        {
            // Row 0 is the header row for header fields and the first row for entry fields.
            this.SetValue(key, value, 0);
        }
        public void SetValue(Field field, object value)
        {
            this.SetValue(field, value, 0);
        }

        /// <summary>
        /// 取字段的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual object GetValue(string key)
        {
            return this.GetValue(key, 0);
        }

        public virtual object GetValue(Field field)
        {
            return this.GetValue(field, 0);
        }

        /// <summary>
        /// A null or empty key, or a key that matches no field, gives null; the key is trimmed
        /// before lookup, and flex keys are not resolved here.
        /// </summary>
        public virtual object GetValue(string key, int row)
        {

            if (StringUtils.IsEmpty(key))
            {
                return null;
            }
            Field field = BusinessInfo.GetField(key.Trim());

            return this.GetValue(field, row);
        }
        public virtual object GetValue(Field field, int row)
        {
            if (field == null)
            {
                return null;
            }

            DynamicObject obj = this.GetFieldDataObject(field, row);

            return field.GetFieldValue(obj);
        }
        /// <summary>
        /// Null for a missing field or a field without a DynamicProperty, since such a field has no
        /// storage; otherwise the row of the field's entity at the given index.
        /// </summary>
        private DynamicObject GetFieldDataObject(Field field, int row)
        {
            if (field == null)
            {
                return null;
            }

            if (field.DynamicProperty == null)
            {
                return null;
            }
            return this.GetEntityDataObject(field.Entity, row);
        }

        /// <summary>
        /// Header entities, which have no DynamicProperty, always give DataObject whatever the row;
        /// sub-headers always use row 0; for entries an empty collection or an index outside
        /// 0..Count-1 gives null, so with 3 rows both 3 and -1 give null.
        /// </summary>
        public DynamicObject GetEntityDataObject(Entity entity, int row)
        {
            if (entity == null)
            {
                return null;
            }

            DynamicObject tarObj = null;
            if (entity.DynamicProperty == null)
            {
                tarObj = DataObject;
            }
            else
            {
                DynamicObjectCollection collection = this.GetEntityDataObject(entity);

                //子单据体行数对父单据体的行数没有要求，需要特殊处理
                if (entity is SubHeadEntity)
                {
                    row = 0;
                }

                if (collection == null || collection.Count == 0)
                {
                    return null;
                }
                if (collection.Count > row && row >= 0)
                {
                    tarObj = collection[row];
                }
            }
            return tarObj;
        }

        /// <summary>
        /// 取单据体的行数
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual int GetEntryRowCount(string key)
        {
            Entity entity = BusinessInfo.GetEntity(key);
            DynamicObjectCollection dynamicObjectCollection = this.GetEntityDataObject(entity);
            if (dynamicObjectCollection == null)
            {
                return 0;
            }
            return dynamicObjectCollection.Count;
        }

        /// <summary>
        /// 获取子字段当前对应的行索引,若不想通过表单模型来设定子字段的值，可通过该方法来获取子字段的rowindex
        /// </summary>
        /// <param name="parentField">父字段，根据此字段获取对应的行索引</param>
        /// <param name="childField">子字段</param>
        /// <param name="parentFieldRowIndex">父字段的行索引</param>
        /// <returns>无对应关系返回-1，否则返回对应字段的行索引</returns>
        public int GetChildFieldRowIndex(Field parentField, Field childField, int parentFieldRowIndex)
        {
            Entity parentEntity = parentField.Entity;
            Entity childEntity = childField.Entity;

            bool isParentEntityHead = false;
            int rowIndex = parentFieldRowIndex;
            if (parentEntity is HeadEntity || parentEntity is SubHeadEntity)
            {
                isParentEntityHead = true;
            }
            if (isParentEntityHead)
            {
                if (childEntity is HeadEntity || childEntity is SubHeadEntity)
                {
                    rowIndex = 0;
                }
                else
                {
                    rowIndex = -1;
                }
            }
            else
            {
                if (childEntity is HeadEntity || childEntity is SubHeadEntity)
                {
                    rowIndex = 0;
                }
                else if (!StringUtils.EqualsIgnoreCase(childEntity.Key, parentEntity.Key))
                {
                    rowIndex = -1;
                }
            }
            return rowIndex;
        }

        /// <summary>
        /// 获取单据体的当前焦点行号
        /// </summary>
        /// <param name="key"></param>
        public virtual int GetEntryCurrentRowIndex(string key)
        {
            int i = 0;
            _entryCurrentRowIndex.TryGetValue(key, out i);
            return i;
        }

        public DynamicObject GetEntryCurrentRow(string entryKey)
        {
            DynamicObject row;
            int rowIndex;
            return this.TryGetEntryCurrentRow(entryKey, out row, out rowIndex) ? row : null;
        }

        /// <summary>
        /// An entity with no collection, such as the header, yields DataObject at index 0; an entry
        /// yields the focus row only while the stored index is in range, so a stored 5 with 3 rows
        /// fails. Unknown keys and out-of-range indexes both return null, -1 and false.
        /// </summary>
        public bool TryGetEntryCurrentRow(string entryKey, out DynamicObject row, out int rowIndex)
        {
            rowIndex = this.GetEntryCurrentRowIndex(entryKey);
            Entity entity = this.BusinessInfo.GetEntity(entryKey);
            if (entity != null)
            {
                DynamicObjectCollection collection = this.GetEntityDataObject(entity);
                if (collection == null)
                {
                    row = this.DataObject;
                    rowIndex = 0;
                    return true;
                }

                if (rowIndex >= 0 && rowIndex < collection.Count)
                {
                    row = collection[rowIndex];
                    return true;
                }
            }
            row = null;
            rowIndex = -1;
            return false;
        }

        /// <summary>
        /// 设置单据体的当前焦点列
        /// </summary>
        /// <param name="key"></param>
        public virtual void SetEntryCurrentFieldKey(string entryKey, string fieldKey)
        {
            _entryCurrentFieldKey[entryKey] = fieldKey;
        }

        /// <summary>
        /// 获取单据体的当前焦点列
        /// </summary>
        /// <param name="key"></param>
        public virtual string GetEntryCurrentFieldKey(string entryKey)
        {
            string strValue = "";
            _entryCurrentFieldKey.TryGetValue(entryKey, out strValue);
            return strValue;
        }

        /// <summary>
        /// 设置单据体的当前焦点行号
        /// </summary>
        /// <param name="key"></param>
        public virtual void SetEntryCurrentRowIndex(string key, int rowIndex)
        {
            _entryCurrentRowIndex[key] = rowIndex;
        }
        /// <summary>
        /// 创建新行
        /// </summary>
        /// <param name="key"></param>
        public void CreateNewEntryRow(string key)
        {
            Entity entity = BusinessInfo.GetEntity(key);
            CreateNewEntryRow(entity, -1);
        }

        /// <summary>
        /// Adds the row to the given parent row's own sub collection instead of the one found
        /// through the parent entry's focus row.
        /// </summary>
        public void CreateNewEntryRow(DynamicObject parentRow, SubEntryEntity entity, int row)
        {
            this.InnerCreateNewEntryRow(parentRow, entity, row, null, 1);
        }

        /// <summary>
        /// 批量新增
        /// </summary>
        /// <param name="key"></param>
        /// <param name="rowCount"></param>
        public void BatchCreateNewEntryRow(string key, int rowCount)
        {
            Entity entity = BusinessInfo.GetEntity(key);
            this.InnerCreateNewEntryRow(null, entity, -1, null, rowCount);
        }

        /// <summary>
        /// 批量新增
        /// </summary>
        /// <param name="key"></param>
        /// <param name="rowCount"></param>
        /// <param name="rowDataEntity"></param>
        public void BatchCreateNewEntryRow(string key, DynamicObject rowDataEntity, int rowCount)
        {
            Entity entity = BusinessInfo.GetEntity(key);
            DynamicObject newObj = OrmUtils.Clone(rowDataEntity, false, true) as DynamicObject;
            this.InnerCreateNewEntryRow(null, entity, -1, newObj, rowCount, false);
        }

        /// <summary>
        /// 在指定实体上添加一行
        /// </summary>
        /// <param name="entity">指定实体</param>
        public void CreateNewEntryRow(Entity entity)
        {
            this.CreateNewEntryRow(entity, -1);
        }


        /// <summary>
        /// Renumbers Seq as index + 1 from the given index to the end, so after deleting index 1 of
        /// four rows the rows now at 1 and 2 get Seq 2 and 3. Rows that were clean before are
        /// cleared again, so renumbering alone does not mark them dirty.
        /// </summary>
        private void ReSortSeqField(DynamicObjectCollection collection, int row)
        {
            for (int i = row; i < collection.Count; i++)
            {
                DynamicObject entryRow = collection[i];
                bool isDitry = this._dirtyManager.IsDitry(entryRow);
                entryRow["Seq"] = i + 1;
                if (!isDitry)
                {
                    this._dirtyManager.ClearDirty(entryRow);
                }
            }
        }

        /// <summary>
        /// 创建新行
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="row"></param>
        /// <param name="rowDataEntity"></param>
        public virtual void CreateNewEntryRow(Entity entity, int row, DynamicObject rowDataEntity)
        {
            this.InnerCreateNewEntryRow(null, entity, row, rowDataEntity, 1);
        }


        /// <summary>
        /// Shared row-creation path: plug-in BeforeCreateNewEntry check, insert or append, Seq
        /// numbering, focus change, defaults, dirty reset, plug-in AfterCreateNewEntryRow, then any
        /// extra cloned rows and a final renumber.
        /// </summary>
        private void InnerCreateNewEntryRow(DynamicObject parentRow, Entity entity, int row, DynamicObject rowDataEntity, int rowCount, bool bApplyDefaultValue = true)
        {
            // 显示调用创建单据体行命令，数据是肯定改变的
            BeforeCreateNewEntryEventArgs beforeCreateNewEntryEventArgs = new BeforeCreateNewEntryEventArgs(entity, rowCount);
            // Fired even while initing, because the Before event is not gated on IsIniting;
            // plug-ins can cancel the whole batch or change RowCount, and it is raised once per
            // batch.
            if (this.EventsProxy != null)
            {
                this.EventsProxy.FireBeforeCreateNewEntryRow(beforeCreateNewEntryEventArgs);
            }

            if (beforeCreateNewEntryEventArgs.Cancel)
            {
                return;
            }
            rowCount = beforeCreateNewEntryEventArgs.RowCount;

            DynamicObjectCollection collection = null;
            // With an explicit parent row the sub collection comes from that row; otherwise
            // GetEntityDataObject resolves sub entries through the parent entry's focus row.
            if (parentRow != null && entity is SubEntryEntity)
            {
                //需要特殊处理
                collection = (DynamicObjectCollection)entity.DynamicProperty.GetValueFast(parentRow);
            }
            else
            {
                collection = this.GetEntityDataObject(entity);
            }

            if (collection == null && entity is SubEntryEntity)
            {
                throw new KDException("InnerCreateNewEntryRow", ResManager.LoadKDString("子单据体所属的父单据体没有数据，无法添加行!", "002022030011554", Kingdee.BOS.Resource.SubSystemType.FORM));
            }

            if (collection == null)
            {
                throw new KDException("InnerCreateNewEntryRow", string.Format(ResManager.LoadKDString("单据体{0}对应的数据集合异常，无法添加行，请检查元数据是否配置正常!", "002022000004775", Kingdee.BOS.Resource.SubSystemType.FORM), entity.Key));
            }

            // The operation name given to the default calculator is "Copy" when a row object is
            // supplied and "New" when a blank one is built here.
            string inOperation = "New";
            if (rowDataEntity == null)
            {
                rowDataEntity = new DynamicObject(collection.DynamicCollectionItemPropertyType);
            }
            else
            {
                inOperation = "Copy";
                // A supplied row must be of the collection's item type or a type assignable to it.
                if (!collection.DynamicCollectionItemPropertyType.IsAssignableFrom(rowDataEntity.DynamicObjectType))
                {
                    throw new KDBusinessException("??????", String.Format(ResManager.LoadKDString("指定的插入元素{0}不正确，期望是{1}", "002022030011557", Kingdee.BOS.Resource.SubSystemType.FORM), rowDataEntity.DynamicObjectType.Name, collection.DynamicCollectionItemPropertyType.Name));
                }
            }

            ///实体中存在Seq需要重新排序
            bool reOrder = false;
            // Rows are numbered only when the item type has a "Seq" property.
            DynamicProperty dynamicProperty;
            collection.DynamicCollectionItemPropertyType.Properties.TryGetValue("Seq", out dynamicProperty);
            // Inserting is allowed at any index up to Count, and Count itself acts like an append
            // that still renumbers later rows; a larger index throws. With 3 rows, inserting at 1
            // gives the new row Seq 2, and the final renumber moves the old rows 1 and 2 to Seq 3
            // and 4.
            if (row != -1)
            {
                if (row > collection.Count)
                {
                    throw new KDException("??????", string.Format(ResManager.LoadKDString("单据体{0}插入的元素位置{1}超过了集合的最大值{2}", "002022000015491", Kingdee.BOS.Resource.SubSystemType.FORM, new object[0]), entity.Key, row, collection.Count));
                }
                collection.Insert(row, rowDataEntity);
                if (dynamicProperty != null)
                {
                    dynamicProperty.SetValue(rowDataEntity, row + 1);
                }
                reOrder = true;
            }
            else
            {
                // Appending to 3 rows puts the new row at index 3 with Seq 4.
                collection.Add(rowDataEntity);
                row = collection.Count - 1;
                if (dynamicProperty != null)
                {
                    dynamicProperty.SetValue(rowDataEntity, collection.Count);
                }
            }
            // The new row becomes the entry's focus row before defaults run, so
            // ApplyDefaultValue's child CreateDefEntryRows and any sub-entry lookups resolve under
            // this row.
            this.SetEntryCurrentRowIndex(entity.Key, row);
            // RowAdded goes out before defaults are applied; RowAddedPacked follows once defaults
            // and plug-in handlers have run.
            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, row, null, rowDataEntity, collection.Parent, RaiseEventType.RowAdded));
            }
            if (bApplyDefaultValue)
            {
                this.ApplyDefaultValue(entity, row, rowDataEntity, inOperation);
            }
            // DataChanged is set, then the row's dirty state is reset after its defaults have been
            // written.
            this.DataChanged = true;
            if (this._dirtyManager != null)
            {
                this._dirtyManager.ClearDirty(entity.Key, row);
            }
            CreateNewEntryEventArgs eventArgs = new CreateNewEntryEventArgs(entity, row);
            if (this.EventsProxy != null)
            {
                EventsProxy.FireAfterCreateNewEntryRow(eventArgs);
            }
            // A plug-in may change Row in the after-create args; that value is used for the
            // RowAddedPacked event and the final renumber.
            row = eventArgs.Row;
            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, row, null, rowDataEntity, collection.Parent, RaiseEventType.RowAddedPacked));
            }

            // Extra rows are clones of the first row as it stands after defaults, so defaults are
            // copied rather than computed again. When inserting, they follow one another, so 3
            // rows inserted at 2 occupy 2, 3 and 4; otherwise they are appended. Each raises
            // RowAdded, AfterCreateNewEntryRow and RowAddedPacked.
            if (rowCount > 1)
            {
                int tempRow = row;
                for (int i = 1; i < rowCount; i++)
                {
                    var copyRowDyObj = OrmUtils.Clone(rowDataEntity, false, true) as DynamicObject;

                    if (reOrder)
                    {
                        tempRow = tempRow + 1;
                        collection.Insert(tempRow, copyRowDyObj);
                        if (dynamicProperty != null)
                        {
                            dynamicProperty.SetValue(copyRowDyObj, tempRow + 1);
                        }
                    }
                    else
                    {
                        collection.Add(copyRowDyObj);
                        tempRow = collection.Count - 1;
                        if (dynamicProperty != null)
                        {
                            dynamicProperty.SetValue(copyRowDyObj, collection.Count);
                        }
                    }

                    if (this.ModelDataChanged != null && !IsIniting)
                    {
                        this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, tempRow, null, copyRowDyObj, collection.Parent, RaiseEventType.RowAdded));
                    }

                    CreateNewEntryEventArgs createEntryArgs = new CreateNewEntryEventArgs(entity, tempRow);
                    if (this.EventsProxy != null)
                    {
                        EventsProxy.FireAfterCreateNewEntryRow(createEntryArgs);
                    }

                    row = createEntryArgs.Row;
                    if (this.ModelDataChanged != null && !IsIniting)
                    {
                        this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, row, null, copyRowDyObj, collection.Parent, RaiseEventType.RowAddedPacked));
                    }
                }
            }
            // Rows up to the last created one were numbered as they were placed, so renumbering
            // starts there and shifts the later rows.
            if (reOrder && dynamicProperty != null)
            {
                this.ReSortSeqField(collection, row);
            }
        }

        /// <summary>
        /// Runs the default value calculator service when one is registered, then gives each child
        /// sub entry of an entry its default rows, which land under this row because it is the
        /// focus row.
        /// </summary>
        private void ApplyDefaultValue(Entity entity, int row, DynamicObject rowDataEntity, string inOperation)
        {
            //内置默认值计算
            IDefaultValueCalculator calculator = this.GetService<IDefaultValueCalculator>();
            if (calculator != null)
            {
                calculator.Initialize(this);
                calculator.ApplyDefaultValue(entity, rowDataEntity, row, inOperation);
            }

            if (entity is EntryEntity)
            {
                foreach (Entity child in ((EntryEntity)entity).ChildEntitys)
                {
                    this.CreateDefEntryRows(child);
                }
            }
        }

        /// <summary>
        /// 创建新行
        /// </summary>
        /// <param name="entity"></param>
        public void CreateNewEntryRow(Entity entity, int row)
        {
            this.CreateNewEntryRow(entity, row, null);
        }

        /// <summary>
        /// 基础单据用创建行
        /// </summary>
        /// <param name="entity"></param>
        public void CreateDefEntryRows(Entity entity)
        {
            if (entity.EntityType == EntityType.Link)
            {
                return;
            }
            if (!(entity is HeadEntity))
            {
                bool isDataChanged = this._bDataChanged;

                int rows = 1;
                int currRowCount = GetEntryRowCount(entity.Key);
                int rowIndex = this.GetEntryCurrentRowIndex(entity.Key);

                if (entity.EntityType == EntityType.BaseData)
                {
                    rows = entity.DefaultRows;
                }
                for (int i = currRowCount; i < rows; i++)
                {
                    this.CreateNewEntryRow(entity);
                }
                this.SetEntryCurrentRowIndex(entity.Key, rowIndex);
                this._bDataChanged = isDataChanged;
            }
        }
        /// <summary>
        /// 取数据集合
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetEntityDataObject(Entity entity)
        {
            return GetEntityDataObject(entity, DataObject);
        }

        protected DynamicObjectCollection GetEntityDataObject(Entity entity, DynamicObject dataobj)
        {
            return this.GetEntityDataObjectRec(entity, dataobj, 0);
        }

        /// <summary>
        /// Sub entries are found by first resolving the parent entry's collection and then taking
        /// the row at the parent's focus index; header entities, which have no DynamicProperty,
        /// give null.
        /// </summary>
        private DynamicObjectCollection GetEntityDataObjectRec(Entity entity, DynamicObject dataobj, int depth)
        {
            if (entity == null)
            {
                return null;
            }
            if (entity is SubEntryEntity)
            {
                SubEntryEntity subEntity = (SubEntryEntity)entity;
                if (subEntity.ParentEntity == null)
                {
                    // A sub entry without a parent entity has no path to its data, so it throws
                    // instead of guessing.
                    throw new KDException("", string.Format(ResManager.LoadKDString("{0}的父单据体未设置!", "002022030011560", Kingdee.BOS.Resource.SubSystemType.FORM), subEntity.Name.ToString()));
                }
                // The climb through parent entries is bounded by RecursionLimitUtils with a limit
                // of 50.
                DynamicObjectCollection dataCollection = (DynamicObjectCollection)RecursionLimitUtils.Run<DynamicObjectCollection>(ref depth, 50, () => this.GetEntityDataObjectRec(subEntity.ParentEntity, dataobj, depth), null, null);
                if (dataCollection == null)
                {
                    // When the parent has no data, or its focus index is out of range, a new
                    // collection under a new parent object is returned; it is not attached to
                    // DataObject, so rows added to it do not reach the form data.
                    return new DynamicObjectCollection(subEntity.DynamicObjectType, new DynamicObject(subEntity.ParentEntity.DynamicObjectType));
                }

                int index = this.GetEntryCurrentRowIndex(subEntity.ParentEntityKey);

                if (index >= 0 && index < dataCollection.Count)
                {
                    DynamicObject parentEntryRow = dataCollection[index];
                    return subEntity.DynamicProperty.GetValueFast(parentEntryRow) as DynamicObjectCollection;
                }
                return new DynamicObjectCollection(subEntity.DynamicObjectType, new DynamicObject(subEntity.ParentEntity.DynamicObjectType));
            }

            if (entity.DynamicProperty == null)
            {
                return null;
            }

            return entity.DynamicProperty.GetValueFast(dataobj) as DynamicObjectCollection;
        }

        /// <summary>
        /// 上移一行
        /// </summary>
        /// <param name="key">单据体标识</param>
        /// <param name="row">要操作的行</param>
        public virtual void MoveUpEntryRow(string key, int row)
        {
            EntryEntity entity = (EntryEntity)BusinessInfo.GetEntity(key);
            if (row <= 0)
            {
                return;
            }
            DynamicObjectCollection currentRows = this.GetEntityDataObject(entity);
            DynamicObject currentMoveObj = currentRows[row];
            currentRows.RemoveAt(row);
            currentRows.Insert(row - 1, currentMoveObj);

            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, row));
            }
        }

        /// <summary>
        /// 下移一行
        /// </summary>
        /// <param name="key">单据体标识</param>
        /// <param name="row">要操作的行</param>
        public virtual void MoveDownEntryRow(string key, int row)
        {
            EntryEntity entity = (EntryEntity)BusinessInfo.GetEntity(key);
            DynamicObjectCollection currentRows = this.GetEntityDataObject(entity);
            if (row >= (currentRows.Count - 1))
            {
                return;
            }
            DynamicObject currentMoveObj = currentRows[row];
            currentRows.RemoveAt(row);
            currentRows.Insert(row + 1, currentMoveObj);

            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, row));
            }
        }

        /// <summary>
        /// 行移动到指定下标
        /// </summary>
        public virtual void MoveToSpecifyRow(String key, int moveRowIndex, int targetRowIndex)
        {
            if (moveRowIndex < 0 || targetRowIndex < 0 || moveRowIndex == targetRowIndex)
            {
                return;
            }

            EntryEntity entity = (EntryEntity)BusinessInfo.GetEntity(key);
            DynamicObjectCollection currentRows = this.GetEntityDataObject(entity);
            int maxRowIndex = currentRows.Count - 1;
            if (moveRowIndex > maxRowIndex || targetRowIndex > maxRowIndex)
            {
                return;
            }

            DynamicObject currentMoveObj = currentRows[moveRowIndex];

            DynamicProperty seqProperty;
            if (entity.SeqDynamicProperty != null
                && currentRows.DynamicCollectionItemPropertyType.Properties.TryGetValue("Seq", out seqProperty))
            {
                //先要判断之前的单据体是否已经有了顺序，有顺序的设置当前行为目标行+1，不然就会导致顺序不正确
                if (moveRowIndex < targetRowIndex)
                {
                    for (int i = moveRowIndex; i <= targetRowIndex; ++i)
                    {
                        if (i == moveRowIndex)
                        {
                            currentMoveObj["Seq"] = targetRowIndex + 1;
                        }
                        else
                        {
                            int indexValue = (int)currentRows[i]["Seq"];
                            currentRows[i]["Seq"] = indexValue - 1;
                        }
                    }
                }
                else
                {
                    for (int i = moveRowIndex; i >= targetRowIndex; --i)
                    {
                        if (i == moveRowIndex)
                        {
                            currentMoveObj["Seq"] = targetRowIndex + 1;
                        }
                        else
                        {
                            int indexValue = (int)currentRows[i]["Seq"];
                            currentRows[i]["Seq"] = indexValue + 1;
                        }
                    }
                }
            }

            currentRows.RemoveAt(moveRowIndex);
            currentRows.Insert(targetRowIndex, currentMoveObj);

            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, moveRowIndex));
            }
        }
        /// <summary>
        /// Backing field for DataObject; the setter keeps exactly one PropertyChanged subscription
        /// on whichever object is current.
        /// </summary>
        private DynamicObject _dataObject;

        /// <summary>
        /// 操作的对象
        /// </summary>
        public DynamicObject DataObject
        {
            get { return _dataObject; }
            // Switching objects moves the PropertyChanged handler to the new object; the entity
            // cache tuple is reset on every assignment, even when the same object is assigned
            // again.
            set
            {
                if (this._dataObject != value)
                {
                    if (this._dataObject != null)
                    {
                        this._dataObject.PropertyChanged -= new PropertyChangedEventHandler(DataObject_PropertyChanged);
                    }
                    this._dataObject = value;
                    if (this._dataObject != null)
                    {
                        this._dataObject.PropertyChanged += new PropertyChangedEventHandler(DataObject_PropertyChanged);
                    }
                }
                _lastEntityDataObject = new Tuple<Entity, DynamicObjectCollection>(null, null);
            }
        }
        /// <summary>
        /// Entity and collection cache, reset to an empty pair whenever DataObject is assigned and
        /// in CreateNewData; this class only resets it.
        /// </summary>
        protected Tuple<Entity, DynamicObjectCollection> _lastEntityDataObject = new Tuple<Entity, DynamicObjectCollection>(null, null);

        /// <summary>
        /// These members pass straight through to the dirty tracker; ForceClearNoDataRow passes
        /// true where ClearNoDataRow passes false.
        /// </summary>
        public void ClearDirty()
        {
            this._dirtyManager.ClearDirty();
        }

        public void ClearDirty(string entityKey, int row)
        {
            this._dirtyManager.ClearDirty(entityKey, row);
        }

        public bool GetDirty()
        {
            return this._dirtyManager.GetDirty();
        }

        public void ClearNoDataRow()
        {
            this._dirtyManager.ClearNoDataRow(false);
        }

        public void ForceClearNoDataRow()
        {
            this._dirtyManager.ClearNoDataRow(true);
        }

        /// <summary>
        /// Hook for data object property changes; does nothing here and is called only while
        /// _raisePropertyChanged is true.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
        }

        private void DataObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this._raisePropertyChanged)
            {
                this.OnPropertyChanged(e);
            }
        }

        public bool RaisePropertyChanged
        {
            get { return this._raisePropertyChanged; }
        }

        /// <summary>
        /// 在delegate里面发生属性更改不会触发PropertyChanged事件，退出后会恢复原来的状态
        /// </summary>
        public void NotRaisePropertyChangedDo(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            bool raisePropertyChanged = this._raisePropertyChanged;
            try
            {
                this._raisePropertyChanged = false;
                action();
            }
            finally
            {
                this._raisePropertyChanged = raisePropertyChanged;
            }
        }

        public virtual void CreateNewData()
        {
            this.CreateNewData(null);
        }

        public virtual void InitMainFieldOrg()
        {

        }

        /// <summary>
        /// Builds a fresh data object; the plug-in CreateNewData handler runs first and, if it
        /// supplies BizDataObject, that object is used as it is, with no defaults, default rows or
        /// ItemClass row added.
        /// </summary>
        public virtual void CreateNewData(DynamicObject newObject)
        {
            BizDataEventArgs bizDataEventArgs = new BizDataEventArgs();
            // The entity cache and both focus dictionaries are reset first, so no focus row from
            // earlier data carries over.
            this._lastEntityDataObject = new Tuple<Entity, DynamicObjectCollection>(null, null);
            this._entryCurrentRowIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            this._entryCurrentFieldKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            bizDataEventArgs.IsExecuteRule = true;

            if (this.EventsProxy != null)
            {
                this.EventsProxy.FireCreateNewData(bizDataEventArgs);
            }

            if (bizDataEventArgs.BizDataObject != null)
            {
                this.DataObject = bizDataEventArgs.BizDataObject;
            }
            else
            {
                DynamicObjectType bizType;
                if (newObject != null)
                {
                    bizType = this.BusinessInfo.GetDynamicObjectType();
                    this.DataObject = newObject;
                }
                else
                {
                    bizType = this.BusinessInfo.GetDynamicObjectType();
                    this.DataObject = new DynamicObject(bizType);
                }

                // Header entities get their defaults from the calculator service with an empty
                // operation name, and every other top-level entity gets its default rows.
                this.InitMainFieldOrg();
                // 不可能是子单据体，所以用GetIsNotSubEntity
                List<Entity> childentrys = this.BusinessInfo.GetIsNotSubEntity();
                foreach (Entity item in childentrys)
                {
                    if (item is HeadEntity)
                    {
                        IDefaultValueCalculator calculator = this.GetService<IDefaultValueCalculator>();
                        if (calculator != null)
                        {
                            calculator.Initialize(this);
                            DynamicObject head_obj = this.GetEntityDataObject(item, 0);
                            calculator.ApplyDefaultValue(item, head_obj, 0, "");
                        }
                    }
                    else
                    {
                        this.CreateDefEntryRows(item);
                    }
                }

                // Forms of the FUNC model type get one ItemClass row whose FormID is this form's
                // Id.
                if (this.BusinessInfo.GetForm().ModeTypeSubId == ModelSystemType.FUNC)
                {
                    DynamicObjectCollection itmeClasses = this.DataObject["ItemClass"] as DynamicObjectCollection;
                    DynamicObject itemClass = itmeClasses.DynamicCollectionItemPropertyType.CreateInstance() as DynamicObject;
                    itemClass["FormID"] = this.BusinessInfo.GetForm().Id;
                    itmeClasses.Add(itemClass);
                }
            }
            // Both after-events need the plug-in proxy and are not gated on IsIniting;
            // RowAddedPacked is raised for the first entity only when plug-ins left IsExecuteRule
            // true.
            if (this.EventsProxy != null)
            {
                this.EventsProxy.FireAfterCreateNewData(new EventArgs());
                if (this.ModelDataChanged != null && bizDataEventArgs.IsExecuteRule)
                {
                    this.ModelDataChanged(this, new ModelDataChangedEventArgs(this.BusinessInfo.Entrys[0], null, null, 0, null, this.DataObject, null, RaiseEventType.RowAddedPacked));
                }
            }
            // A newly created object starts unchanged, even though default rows set DataChanged
            // along the way.
            this.DataChanged = false;
        }

        public virtual void UpdateBillNo(bool isCopy = false)
        {
        }

        /// <summary>
        /// Relies on the provider passed to SetContext; a service that is not registered comes back
        /// as null for reference types, which is why callers test the calculator for null.
        /// </summary>
        public T GetService<T>()
        {
            return (T)this.serviceProvider.GetService(typeof(T));
        }

        /// <summary>
        /// The new row is created silently just below the focus row, so the plug-in
        /// BeforeCreateNewEntry check and defaults still run but no RowAdded goes out yet; the
        /// listed source row is then copied into it. If the copy throws, the new row is deleted
        /// silently and the exception is rethrown, and RowAdded and RowAddedPacked are raised only
        /// after a successful copy.
        /// </summary>
        public virtual void CopyEntryRowFollowCurrent(string key, int curFocusRowIndex, int row, bool isCopyLinkEntry = false)
        {
            DynamicObject oldObj = null;
            DynamicObject newObj = null;

            EntryEntity entity = (EntryEntity)BusinessInfo.GetEntity(key);
            DynamicObjectCollection rows = this.GetEntityDataObject(entity);
            int newRow = curFocusRowIndex + 1;
            this.BeginIniti();
            this.CreateNewEntryRow(entity, newRow);
            this.EndIniti();
            oldObj = rows[row];
            newObj = rows[newRow];
            try
            {
                this.CopyEntryRowData(entity, oldObj, newObj, isCopyLinkEntry, newRow);
            }
            catch
            {
                // 处理异常
                this.BeginIniti();
                this.DeleteEntryRow(entity.Key, newRow);
                this.EndIniti();
                throw;
            }

            FireModeEntityDataSummary(entity);

            if (this.EventsProxy != null)
            {
                EventsProxy.FireAfterCopyRow(new AfterCopyRowEventArgs(key, row, newRow));
            }
            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, newRow, null, newObj, rows.Parent, RaiseEventType.RowAdded));
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, newRow, null, newObj, rows.Parent, RaiseEventType.RowAddedPacked));
            }
        }

        /// <summary>
        /// A newRow of -1 or past the end is replaced by the first trailing empty row after the
        /// source; the row is created silently, filled between the copy list setup and reset, and
        /// summaries and copy events follow.
        /// </summary>
        public virtual void CopyEntryRow(string key, int row, int newRow, bool isCopyLinkEntry = false)
        {
            DynamicObject oldObj = null;
            DynamicObject newObj = null;

            EntryEntity entity = (EntryEntity)BusinessInfo.GetEntity(key);
            DynamicObjectCollection rows = this.GetEntityDataObject(entity);
            if (newRow == -1 || newRow > rows.Count)
            {
                newRow = this.GetCopyEntryRowNewIndex(row, entity, rows);
            }

            this.BeginIniti();
            this.CreateNewEntryRow(entity, newRow);
            this.EndIniti();
            // If a plug-in cancelled the creation, no row exists at newRow, so the method ends
            // without copying or raising events.
            if (newRow >= rows.Count)
            {
                return;
            }
            oldObj = rows[row];
            newObj = rows[newRow];
            try
            {
                this.InitCopyControlParameter();
                this.CopyEntryRowData(entity, oldObj, newObj, isCopyLinkEntry, newRow);
                this.ResetCopyControlParameter();
            }
            catch
            {
                // 处理异常
                this.BeginIniti();
                this.DeleteEntryRow(entity.Key, newRow);
                this.EndIniti();
                throw;
            }
            FireModeEntityDataSummary(entity);

            if (this.EventsProxy != null)
            {
                var eventArgs = new AfterCopyRowEventArgs(key, row, newRow);
                this.EventsProxy.FireAfterCopyRow(eventArgs);
            }
            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, newRow, null, newObj, rows.Parent, RaiseEventType.RowAdded));
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, newRow, null, newObj, rows.Parent, RaiseEventType.RowAddedPacked));
            }
        }

        /// <summary>
        /// 取复制新行的索引
        /// </summary>
        /// <param name="row"></param>
        /// <param name="entity"></param>
        /// <param name="collection"></param>
        /// <returns></returns>
        private int GetCopyEntryRowNewIndex(int row, EntryEntity entity, DynamicObjectCollection collection)
        {
            int index = collection.Count;
            for (int i = collection.Count - 1; i > row; i--)
            {
                DynamicObject r = collection[i];
                if (this._dirtyManager.IsDitry(r))
                {
                    break;
                }
                index = i;
            }

            if (index < collection.Count)
            {
                return index;
            }
            // 没有已填写的行，查看是否从key字段为空行
            if (!StringUtils.IsEmpty(entity.KeyField))
            {
                Field field = this.BillBusinessInfo.GetField(entity.KeyField);
                if (field != null)
                {
                    for (int i = collection.Count - 1; i > row; i--)
                    {
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(collection[i][field.PropertyName]))
                        {
                            break;
                        }
                        index = i;
                    }
                }
            }
            return index;
        }

        protected virtual void CopyEntryRowData(Entity entity, DynamicObject oldObj, DynamicObject newObj, bool isCopyLinkEntry = false, int rowIndex = 0)
        {
            this.CopyEntryRowData(entity, oldObj, newObj, isCopyLinkEntry, rowIndex, null);
        }

        /// <summary>
        /// Copies field by field through the model's setters, so lookups, core filters and defaults
        /// apply as for user input; batch-loaded flex data, when given, avoids one load per
        /// sub-field.
        /// </summary>
        protected virtual void CopyEntryRowData(Entity entity, DynamicObject oldObj, DynamicObject newObj, bool isCopyLinkEntry, int rowIndex, List

<Tuple<RelatedFlexGroupField, BaseDataField, List<BatchBaseDataQueryParam>>> batchGetFlexBaseData)
        {
            string pkFieldName = entity.EntryPkFieldName;

            List<Field> fields = new List<Field>();
            List<Field> itemClasses = new List<Field>();
            foreach (Field field in entity.Fields)
            {
                if (field is ItemClassField)
                {
                    itemClasses.Add(field);
                }
                else
                {

                    fields.Add(field);
                }
            }

            // Ordinary fields are copied in tab order, and item class fields are held back and
            // copied after all others.
            fields.Sort((x, y) => x.Tabindex.CompareTo(y.Tabindex));

            // 处理组织
            IEnumerable<Field> orgfields = fields.Where(c => c is BaseDataField && (c is OrgField || ((BaseDataField)c).LookUpObjectID == "ORG_Organizations")).ToList();
            foreach (Field field in orgfields)
            {
                if (!FieldCanCopy(pkFieldName, field))
                    continue;
                // 是否有需要延后处理的复制
                if (DelayCopyField(field, oldObj, newObj, rowIndex, batchGetFlexBaseData))
                    continue;

                this.CopyFieldValue(field, oldObj, newObj, rowIndex, batchGetFlexBaseData);
                this.TriggerWaitForCopy(field, rowIndex, CopyFieldValue);
            }

            // When link entries are being copied, the first link child entry is copied before the
            // ordinary fields; the later child loop then receives false, so that link child is not
            // copied twice and source bill fields in the other children are skipped.
            bool isCopyLinkEntry01 = false;
            EntryEntity entryEntity = entity as EntryEntity;
            if (isCopyLinkEntry && entryEntity != null && entryEntity.ChildEntitys != null)
            {
                if (entryEntity.ChildEntitys.Count > 0)
                {
                    var subEntity = entryEntity.ChildEntitys.FirstOrDefault(t => t.EntityType == EntityType.Link);
                    if (subEntity != null)
                    {
                        this.CopySubEntryEntityRowData(subEntity, oldObj, newObj, true);
                        isCopyLinkEntry01 = true;
                    }
                }
            }
            // Source bill number and type fields are copied in this loop only when link entries
            // are being copied.
            foreach (Field field in fields)
            {
                // 处理过的组织
                if (orgfields.Any(c => c.Key == field.Key))
                    continue;

                if (!FieldCanCopy(pkFieldName, field, isCopyLinkEntry))
                    continue;

                // 是否有需要延后处理的复制
                if (DelayCopyField(field, oldObj, newObj, rowIndex, batchGetFlexBaseData))
                    continue;

                this.CopyFieldValue(field, oldObj, newObj, rowIndex, batchGetFlexBaseData);
                this.TriggerWaitForCopy(field, rowIndex, CopyFieldValue);
            }

            foreach (Field field in itemClasses)
            {
                if (!FieldCanCopy(pkFieldName, field, false))
                    continue;

                // 是否有需要延后处理的复制
                if (DelayCopyField(field, oldObj, newObj, rowIndex, batchGetFlexBaseData))
                    continue;

                this.CopyFieldValue(field, oldObj, newObj, rowIndex, batchGetFlexBaseData);
                this.TriggerWaitForCopy(field, rowIndex, CopyFieldValue);
            }
            // Child entries flagged ForbidCopy are skipped; each of the others is rebuilt from the
            // old row's children.
            if (entryEntity != null && entryEntity.ChildEntitys != null)
            {
                if (entryEntity.ChildEntitys.Count > 0)
                {
                    foreach (SubEntryEntity child in entryEntity.ChildEntitys)
                    {
                        if (!child.ForbidCopy)
                        {
                            this.CopySubEntryEntityRowData(child, oldObj, newObj, isCopyLinkEntry && !isCopyLinkEntry01);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rejects fields with no DynamicProperty, a blank FieldName, the entry's primary key
        /// column (compared without case), and fields whose IsCopyControl is false; source bill
        /// fields follow isCopyLinkEntity, and bill status fields are rejected unless they are
        /// red/blue fields.
        /// </summary>
        private bool FieldCanCopy(string pkFieldName, Field field, bool isCopyLinkEntity = false)
        {
            if (field.DynamicProperty == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(field.FieldName))
            {
                return false;
            }
            if (StringUtils.EqualsIgnoreCase(field.FieldName, pkFieldName))
            {
                return false;
            }
            if (!field.IsCopyControl())
            {
                return false;
            }

            //系统字段例外
            if (field is SourceBillNoField || field is SourceBillTypeField)
            {
                return isCopyLinkEntity;
            }
            if (field is BillStatusField && !(field is RedBlueField))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Called after each field is copied with CopyFieldValue as the action, so an override can
        /// copy more fields at that point; it does nothing here.
        /// </summary>
        protected virtual void TriggerWaitForCopy(Field field, int rowIndex, Action<Field, DynamicObject, DynamicObject, int, List<Tuple<RelatedFlexGroupField, BaseDataField, List<BatchBaseDataQueryParam>>>> copyAction)
        {
        }

        /// <summary>
        /// Returning true skips the immediate copy of the field; here every field is copied at
        /// once.
        /// </summary>
        protected virtual bool DelayCopyField(Field field, DynamicObject oldObj, DynamicObject newObj, int rowIndex, List<Tuple<RelatedFlexGroupField, BaseDataField, List<BatchBaseDataQueryParam>>> batchGetFlexBaseData)
        {
            return false;
        }

        /// <summary>
        /// For each flex group field and each base-data sub-field, collects the FNumber of every
        /// row's value, keyed by row position with an empty string when there is none, then loads
        /// them in one call; only non-empty results are kept, as group, sub-field and results.
        /// </summary>
        protected List<Tuple<RelatedFlexGroupField, BaseDataField, List<BatchBaseDataQueryParam>>> BatchGetFlexBaseData(Entity entity, DynamicObjectCollection entryObjList)
        {
            var result = new List<Tuple<RelatedFlexGroupField, BaseDataField, List<BatchBaseDataQueryParam>>>();
            foreach (RelatedFlexGroupField flexField in entity.Fields.Where(a => a is RelatedFlexGroupField).Select(b => (RelatedFlexGroupField)b))
            {
                var flexList = entryObjList.Select(a => flexField.DynamicProperty.GetValueFast(a) as DynamicObject).ToList();
                foreach (BaseDataField item in flexField.RelateFlexBusinessInfo.GetFieldList().Where(a => a is BaseDataField).Select(b => (BaseDataField)b))
                {
                    var dict = new Dictionary<int, string>();
                    for (int i = 0; i < flexList.Count(); i++)
                    {
                        string number = string.Empty;
                        var value = item.DynamicProperty.GetValueFast(flexList[i]);
                        if (value is DynamicObject && DynamicObjectUtils.Contains((DynamicObject)value, "FNumber"))
                        {
                            number = ((DynamicObject)value)["FNumber"].ToString();
                        }
                        dict.Add(i, number);
                    }
                    var loadedByNumber = LoadFieldDataWithCoreFilter(new BatchBaseDataQueryInputParam(item, dict, dict.Count, 0));
                    if (loadedByNumber != null && loadedByNumber.Count > 0)
                    {
                        result.Add(new Tuple<RelatedFlexGroupField, BaseDataField, List<BatchBaseDataQueryParam>>(flexField, item, loadedByNumber));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Variant without batch flex data, so flex sub-fields are loaded one at a time.
        /// </summary>
        private void CopyFieldValue(Field field, DynamicObject oldObj, DynamicObject newObj, int rowIndex)
        {
            CopyFieldValue(field, oldObj, newObj, rowIndex, null);
        }

        /// <summary>
        /// Reads the old row's raw value and copies it by field type; most branches go through
        /// SetValue, so lookups, plug-in checks and events apply as if the value had been typed.
        /// </summary>
        private void CopyFieldValue(Field field, DynamicObject oldObj, DynamicObject newObj, int rowIndex, List<Tuple<RelatedFlexGroupField, BaseDataField, List<BatchBaseDataQueryParam>>> batchGetFlexBaseData)
        {
            object fieldValue = field.DynamicProperty.GetValueFast(oldObj);
            object newFieldValue = null;
            // A flex group value is deep copied, and it is dropped when the entity has no
            // organisation field named by RelatedBaseDataFlexGroupField or when the new row's
            // organisation value is null.
            if (field is RelatedFlexGroupField)
            {
                newFieldValue = ObjectUtils.CreateCopy(fieldValue);
                // 查看是否有核算组织，没有核算组织置为null
                RelatedFlexGroupField flexField = (RelatedFlexGroupField)field;
                DynamicObject activeRow = this.GetFieldDataObject(field, rowIndex);
                if (newFieldValue != null)
                {
                    Field orgField = field.Entity.Fields.FirstOrDefault(k => k.Key == flexField.RelatedBaseDataFlexGroupField);
                    if (orgField == null)
                    {
                        newFieldValue = null;
                    }
                    else
                    {
                        object orgValue = orgField.DynamicProperty.GetValueFast(activeRow);
                        if (orgValue == null)
                        {
                            newFieldValue = null;
                        }
                    }
                }

                // Each base-data sub-field is reloaded: from batch data by FNumber, looked up only
                // in the first result's Data dictionary, or otherwise one at a time by Id with the
                // new row as context. A value that cannot be found is set to null.
                if (newFieldValue is DynamicObject)
                {
                    List<Field> flexFields = flexField.RelateFlexBusinessInfo.GetFieldList()
                        .Where(a => a is BaseDataField)
                        .ToList();

                    flexFields.ForEach(f =>
                    {
                        // 取核算项目下的值
                        object tmpFlexValue = f.DynamicProperty.GetValueFast((DynamicObject)newFieldValue);
                        DynamicObject tmpFlex = null;
                        if (batchGetFlexBaseData != null)
                        {
                            var temp = batchGetFlexBaseData.FirstOrDefault(a => a.Item1 == flexField && a.Item2 == (BaseDataField)f);
                            if (temp != null && temp.Item3 != null && temp.Item3.Count > 0)
                            {
                                if (temp.Item3[0].Data != null)
                                {
                                    temp.Item3[0].Data.TryGetValue(DynamicObjectUtils.Contains((DynamicObject)tmpFlexValue, "FNumber") ? ((DynamicObject)tmpFlexValue)["FNumber"].ToString() : "", out tmpFlex);
                                }
                            }
                        }
                        else
                        {
                            // 加载基础资料核算项目的值
                            tmpFlex = this.LoadFieldDataWithCoreFilter((BaseDataField)f, tmpFlexValue is DynamicObject && DynamicObjectUtils.Contains((DynamicObject)tmpFlexValue, "Id") ? ((DynamicObject)tmpFlexValue)["Id"] : tmpFlexValue, activeRow);
                        }
                        f.DynamicProperty.SetValue((DynamicObject)newFieldValue, tmpFlex);
                    });
                }

                // The group's "<PropertyName>_Id" property is copied as it stands; the adjusted
                // value then goes through the type checks below like any other field.
                if (newFieldValue != null)
                {
                    string subkey = (field as RelatedFlexGroupField).PropertyName + "_Id";
                    newObj[subkey] = oldObj[subkey];
                }
            }
            else
            {
                newFieldValue = fieldValue;
            }
            // Multi-select base data is rewritten from the old row's Ids through SetValue inside
            // an init pair, so no plug-in or listener event fires; an empty or missing collection
            // writes nothing.
            if (field is MulBaseDataField)
            {
                var collection = field.DynamicProperty.GetValue(oldObj) as DynamicObjectCollection;
                if (collection != null && collection.Count > 0)
                {
                    var items = collection
                        .Select(baseDynObj => ((BaseDataField)field).RefIDDynamicProperty.GetValue(baseDynObj))
                        .ToArray();
                    this.BeginIniti();
                    this.SetValue(field, items, rowIndex);
                    this.EndIniti();
                }
                return;
            }
            // Multi-select assistant items are reloaded with the core filter against the new row,
            // keeping their order and dropping Ids that no longer load, and are added straight to
            // the new row's collection, with no SetValue call, events or DataChanged.
            if (field is MulAssistantField baseField)
            {
                var collection = field.DynamicProperty.GetValue(oldObj) as DynamicObjectCollection;
                if (collection != null && collection.Count > 0)
                {
                    var items = collection
                        .Select(baseDynObj => baseField.RefIDDynamicProperty.GetValue(baseDynObj))
                        .ToArray();

                    var coreFilteredObjs = this.LoadRefDataWithCoreFilter(baseField, newObj, items);

                    var dyColl = (DynamicObjectCollection)baseField.RefEntityDynamicProperty.GetValue(newObj);
                    int inumber = coreFilteredObjs.Length;

                    for (int j = 0; j < inumber; j++)
                    {
                        var dy = new DynamicObject(baseField.RefEntityDynamicObjectType);
                        baseField.RefIDDynamicProperty.SetValue(dy, coreFilteredObjs[j]["Id"]);
                        baseField.DynamicProperty.SetValue(dy, coreFilteredObjs[j]);
                        dyColl.Add(dy);
                    }
                }
                return;
            }
            // Writes the lot value, then copies its text property directly and raises
            // RowAddedPacked for the field; this event is not gated on IsIniting.
            if (field is LotField)
            {
                this.SetValue(field.Key, newFieldValue, rowIndex);

                object t = ((LotField)field).TextDynamicProperty.GetValueFast(oldObj);
                ((LotField)field).TextDynamicProperty.SetValue(newObj, t);
                // 复制母子批号文本属性至变更属性
                if (this.ModelDataChanged != null)
                {
                    ModelDataChanged(this, new ModelDataChangedEventArgs(field, null, null, rowIndex, null, newObj, newObj.Parent, RaiseEventType.RowAddedPacked));
                }
                return;
            }
            if (field is BaseDataTextField)
            {
                this.SetValue(field.Key, newFieldValue, rowIndex);

                object t = ((BaseDataTextField)field).TextDynamicProperty.GetValueFast(oldObj);
                ((BaseDataTextField)field).TextDynamicProperty.SetValue(newObj, t);
                if (this.ModelDataChanged != null)
                {
                    ModelDataChanged(this, new ModelDataChangedEventArgs(field, null, null, rowIndex, null, newObj, newObj.Parent, RaiseEventType.RowAddedPacked));
                }
                return;
            }
            // Organisation fields are copied raw, both the object and its Id, with no core filter
            // and no events; other base data is written by Id through SetValue, and a null value
            // clears the field.
            if (field is BaseDataField)
            {
                if (field is OrgField || ((BaseDataField)field).LookUpObjectID == "ORG_Organizations")
                {
                    field.DynamicProperty.SetValue(newObj, newFieldValue);
                    object valueId = ((BaseDataField)field).RefIDDynamicProperty.GetValueFast(oldObj);
                    ((BaseDataField)field).RefIDDynamicProperty.SetValue(newObj, valueId);
                    return;
                }

                // The old bill type is kept only when its Id is found in the field's BillTypeInfo
                // and BillTypeIsNormal accepts it; an unknown Id leaves billTypeValue null, so the
                // field's default bill type is used.
                if (field is BillTypeField)
                {
                    var billTypeValue = newFieldValue as DynamicObject;

                    var billTypeField = field as BillTypeField;
                    var defaultBillTypeId = billTypeValue?["Id"] as string;
                    if (!string.IsNullOrWhiteSpace(defaultBillTypeId))
                    {
                        billTypeValue = billTypeField.BillTypeInfo.FirstOrDefault(p => p["Id"].ToString().Equals(defaultBillTypeId.Trim()));

                        // 是否非正常单据类型
                        if (!billTypeField.BillTypeIsNormal(billTypeValue))
                        {
                            billTypeValue = null;
                        }
                    }

                    if (billTypeValue == null)
                    {
                        newFieldValue = ((BillTypeField)field).GetDefaultBillTypeInfo();
                    }
                }

                if (newFieldValue == null)
                {
                    this.SetValue(field.Key, null, rowIndex);
                    return;
                }

                this.SetValue(field.Key, ((DynamicObject)newFieldValue)["Id"], rowIndex);
                return;
            }
            // An enum value whose item is marked Invalid is copied as null; the value then falls
            // through to the final SetValue.
            if (field is ComboField)
            {
                ComboField cbx = field as ComboField;
                if (fieldValue != null)
                {
                    EnumObject eObj = (EnumObject)cbx.EnumObject;
                    if (eObj != null)
                    {
                        EnumItem item = eObj.Items.FirstOrDefault(f => f.Value == fieldValue.ToString());
                        if (item != null)
                        {
                            if (item.Invalid)
                            {
                                newFieldValue = null;
                            }
                        }
                    }
                }
            }
            // Large text also copies the "<Key>_Tag" property when both rows have it.
            if (field is LargeTextField)
            {
                this.SetValue(field.Key, newFieldValue, rowIndex);
                string codeFieldKey = field.Key + "_Tag";
                if (DynamicObjectUtils.Contains(oldObj, codeFieldKey) && DynamicObjectUtils.Contains(newObj, codeFieldKey))
                {
                    newObj[codeFieldKey] = oldObj[codeFieldKey];
                }
                return;
            }
            else if (field is AttachmentField)
            {
                // The old row's file info entries are added to the new row's collection before the
                // field value is set; with no file infos only the value is set.
                var attachmentField = (AttachmentField)field;
                var oldFileInfos = attachmentField.FileInfosRefProperty.GetValueFast(oldObj) as DynamicObjectCollection;
                if (oldFileInfos == null || oldFileInfos.Count <= 0)
                {
                    this.SetValue(field.Key, newFieldValue, rowIndex);
                    return;
                }
                // 当前附件字段附件集合
                var newFileInfos = attachmentField.FileInfosRefProperty.GetValueFast(newObj) as DynamicObjectCollection;
                if (newFileInfos != null)
                {
                    foreach (var fileinfo in oldFileInfos)
                    {
                        newFileInfos.Add(fileinfo);
                    }
                }

                this.SetValue(field.Key, newFieldValue, rowIndex);
                return;
            }
            else if (field is MultiLangTextField && newFieldValue is OrmLocaleValue)
            {
                if (newFieldValue == null)
                {
                    this.SetValue(field.Key, newFieldValue, rowIndex);
                    return;
                }
                // Language entries outside Context.UseLanguageIds are set to null in the copy, so
                // if a value has two languages and the context uses only one, the other is
                // cleared.
                var lcValue = (OrmLocaleValue)ObjectUtils.CreateCopy(newFieldValue);
                foreach (var item in lcValue)
                {
                    if (!this.Context.UseLanguageIds.Contains(item.Key))
                    {
                        lcValue[item.Key] = null;
                    }
                }
                this.SetValue(field.Key, lcValue, rowIndex);
                return;
            }

            this.SetValue(field.Key, newFieldValue, rowIndex);

        }
        /// <summary>
        /// Loads each key on its own, then rebuilds the list in key order by comparing Ids as
        /// strings; keys that load nothing are dropped, so keys [7, 3, 9] with 3 missing give
        /// [obj7, obj9].
        /// </summary>
        private DynamicObject[] LoadRefDataWithCoreFilter(BaseDataField field, DynamicObject activeRow, object[] pkValues)
        {
            if (pkValues == null || pkValues.Length <= 0)
            {
                return new DynamicObject[] { };
            }
            var values = new List<DynamicObject>();

            foreach (var pkValue in pkValues)
            {
                var dynamic = this.LoadFieldDataWithCoreFilter(field, pkValue, activeRow);
                if (dynamic != null)
                {
                    values.Add(dynamic);
                }
            }
            var newValue = new List<DynamicObject>();
            // 保证顺序和存在性

            foreach (var pkValue in pkValues)
            {
                foreach (var dynamicObject in values)
                {
                    if ((ObjectUtils.GetString(pkValue) == ObjectUtils.GetString(dynamicObject["Id"])))
                    {
                        newValue.Add(dynamicObject);
                        break;
                    }
                }
            }

            return newValue.ToArray();
        }

        /// <summary>
        /// Rebuilds a child entry of the new row from the old row's children; link entries are
        /// copied only when asked.
        /// </summary>
        private void CopySubEntryEntityRowData(SubEntryEntity subEntity, DynamicObject parentOldObj, DynamicObject parentNewObj, bool isCopyLinkEntry = false)
        {
            if (subEntity.EntityType == EntityType.Link && !isCopyLinkEntry)
            {
                return;
            }
            DynamicObjectCollection rows = (DynamicObjectCollection)subEntity.DynamicProperty.GetValueFast(parentOldObj);
            DynamicObjectCollection newrows = (DynamicObjectCollection)subEntity.DynamicProperty.GetValueFast(parentNewObj);
            // Clears rows that default creation already put under the new parent row, so the copy
            // starts empty.
            newrows.Clear();

            if (rows != null && rows.Count > 0)
            {
                var batchGetFlexBaseDataResult = BatchGetFlexBaseData(subEntity, rows);

                for (int i = 0; i < rows.Count; i++)
                {
                    DynamicObject oldObj = rows[i];
                    DynamicObject newObj = new DynamicObject(subEntity.DynamicObjectType);
                    newrows.Add(newObj);
                    // Focus is moved to each child row as it is filled, so nested child entries
                    // and focus-based lookups resolve under that row.
                    this.SetEntryCurrentRowIndex(subEntity.Key, i);
                    //处理Seq字段
                    DynamicProperty seqProperty;
                    if (!StringUtils.IsEmpty(subEntity.SeqFieldKey))
                    {
                        oldObj.DynamicObjectType.Properties.TryGetValue("Seq", out seqProperty);
                        if (seqProperty != null)
                        {
                            newObj["Seq"] = oldObj["Seq"];
                        }
                    }
                    // Writes made by SetValue inside this call reach newrows only because the
                    // parent entry's focus row is the new parent row, which CreateNewEntryRow set;
                    // the default calculator then runs with the "Copy" operation.
                    this.CopyEntryRowData(subEntity, oldObj, newObj, isCopyLinkEntry, i, batchGetFlexBaseDataResult);

                    IDefaultValueCalculator calculator = this.GetService<IDefaultValueCalculator>();
                    if (calculator != null)
                    {
                        calculator.Initialize(this);
                        calculator.ApplyDefaultValue(subEntity, newObj, i, "Copy");
                    }
                }
            }

            //子单据体按照默认规则加载
            this.CreateDefEntryRows(subEntity);
        }

        /// <summary>
        /// Copies the raw value at the given row into every later row through SetValue, so each
        /// write raises its own events; the entity-level ModelDataChanged goes out before any value
        /// is written.
        /// </summary>
        public virtual void CopyEntryColumn(string key, int row, string field)
        {
            EntryEntity entity = (EntryEntity)BusinessInfo.GetEntity(key);
            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, row));
            }
            Field fieldObj = BusinessInfo.GetField(field);
            DynamicObjectCollection collection = this.GetEntityDataObject(entity);
            var value = fieldObj.DynamicProperty.GetValueFast(collection[row]);
            for (int i = row + 1; i < collection.Count; i++)
            {
                this.SetValue(fieldObj, value, i);
            }
        }

        /// <summary>
        /// Plug-ins may cancel; otherwise every row is removed and the EntryDeleted event carries
        /// row -1. Unlike DeleteEntryRow, the focus index is left as it was.
        /// </summary>
        public virtual void DeleteEntryData(string key)
        {
            BeforeDeleteEntryEventArgs args = new BeforeDeleteEntryEventArgs(key);
            if (this.EventsProxy != null)
            {
                this.EventsProxy.FireBeforeDeleteEntry(args);
            }

            if (!args.Cancel)
            {
                EntryEntity entity = (EntryEntity)BusinessInfo.GetEntity(key);
                DynamicObjectCollection rows = this.GetEntityDataObject(entity);
                rows.Clear();
                this.DataChanged = true;

                if (this.EventsProxy != null)
                {
                    this.EventsProxy.FireAfterDeleteEntry(new AfterDeleteEntryEventArgs(key));
                }
                if (this.ModelDataChanged != null && !IsIniting)
                {
                    this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, -1, null, null, rows.Parent, RaiseEventType.EntryDeleted));
                }

                foreach (var item in entity.Fields)
                {
                    FireModeDataSummary(item);
                }
            }
        }

        /// <summary>
        /// Each row is inserted one index further down, so row 2 with number 3 gives new rows at 2,
        /// 3 and 4, each with its own events and defaults.
        /// </summary>
        public void BatchInsertEntryRow(string key, int row, int number)
        {
            for (int i = 0; i < number; i++)
            {
                this.InsertEntryRow(key, row + i);
            }
        }

        public void InsertEntryRow(string key, int row)
        {
            Entity entity = BusinessInfo.GetEntity(key);
            this.CreateNewEntryRow(entity, row);
        }

        /// <summary>
        /// 删除单据体行
        /// </summary>
        /// <param name="key"></param>
        /// <param name="row"></param>
        public virtual void DeleteEntryRow(string key, int row)
        {
            bool execute = true;
            EntryEntity entity = (EntryEntity)BusinessInfo.GetEntity(key);
            DynamicObjectCollection collection = this.GetEntityDataObject(entity);
            if (collection == null || collection.Count == 0)
            {
                return;
            }
            if (this.EventsProxy != null)
            {
                BeforeDeleteRowEventArgs args = new BeforeDeleteRowEventArgs(key, row);
                this.EventsProxy.FireBeforeDeleteRow(args);
                execute = !args.Cancel;
            }

            if (execute && collection != null && collection.Count > 0)
            {
                if (row >= collection.Count)
                {
                    return;
                }
                // With a Seq property, the rows after the removed one are renumbered so Seq stays
                // as index + 1.
                DynamicProperty seqProperty;
                collection[row].DynamicObjectType.Properties.TryGetValue("Seq", out seqProperty);
                DynamicObject rowDataEntity = collection[row];
                if (seqProperty != null)
                {
                    //需要修改其他行的顺序
                    collection.RemoveAt(row);
                    this.ReSortSeqField(collection, row);
                }
                else
                {
                    collection.RemoveAt(row);
                }

                this.DataChanged = true;

                // 删除单据体行
                this.FireModelDeleteRow(row, entity, collection, rowDataEntity);

                // Focus is reset to -1 only when the entry becomes empty; otherwise the stored
                // index is kept as it was.
                if (collection.Count == 0)
                {
                    this.SetEntryCurrentRowIndex(entity.Key, -1);
                }
                if (EventsProxy != null)
                {
                    EventsProxy.FireAfterDeleteRow(new AfterDeleteRowEventArgs(key, row, rowDataEntity));
                }

                foreach (var item in entity.Fields)
                {
                    FireModeDataSummary(item);
                }
            }

        }

        internal void FireModelDeleteRow(int row, EntryEntity entity, DynamicObjectCollection collection, DynamicObject rowDataEntity)
        {
            if (this.ModelDataChanged != null && !IsIniting)
            {
                this.ModelDataChanged(this, new ModelDataChangedEventArgs(entity, null, null, row, null, rowDataEntity, collection.Parent, RaiseEventType.RowDeleted));
            }
        }

        /// <summary>
        /// Replaces every row of the entry with the first sheet of the workbook: one new row per
        /// data row, with each field read from the column named by its key. Every field of the
        /// entry needs such a column, or DataRow's indexer throws; DBNull cells keep the row's
        /// default.
        /// </summary>
        public void ImportEntry(string key, string uploadFile)
        {
            DataTable dt = this.InitExcelFile(uploadFile);

            EntryEntity entity = (EntryEntity)BusinessInfo.GetEntity(key);
            DynamicObjectCollection rows = this.GetEntityDataObject(entity);
            rows.Clear();

            List<Field> fieldList = entity.Fields.OrderBy(p=>p.Tabindex).ToList();
            // With HDR=YES the first sheet line (the field keys) is the header; table row 0 is the
            // template's second header line (the field names), so data starts at row 1.
            for (int i = 1; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                this.CreateNewEntryRow(entity);
                foreach (var field in fieldList)
                {
                    var val = row[field.Key];
                    if (!(val is System.DBNull))
                    {
                        // Because the entry was cleared and rows are appended in order, table row
                        // i lands in entry row i - 1.
                        this.SetValue(field, val, i - 1);
                    }
                }
            }

        }

        /// <summary>
        /// Totals a decimal into a target field. For sub-entry sources, import and mobile recompute
        /// every parent row, because FireModeDataSummary is silent there, while other contexts
        /// update only the parent's focus row. For entry sources, all rows are summed into row 0 of
        /// the target.
        /// </summary>
        public void SummaryDataAndFill(Field SummaryField, string TargetFieldName)
        {
            if (SummaryField.Entity is SubEntryEntity)
            {
                if (OpenParameter != null && StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(OpenParameter.GetCustomParameter("IsImport")), "TRUE"))
                {
                    this.SummaryDataForSubEntry(SummaryField, TargetFieldName);
                }
                else if (this.Context.ServiceType == Kingdee.BOS.WebType.MOBILE)
                {
                    this.SummaryDataForSubEntry(SummaryField, TargetFieldName);
                }
                else
                {
                    Field field = this.BillBusinessInfo.GetField(TargetFieldName);
                    if (field != null && field.Entity is EntryEntity)
                    {
                        SubEntryEntity subEntity = SummaryField.Entity as SubEntryEntity;
                        int row = this.GetEntryCurrentRowIndex(subEntity.ParentEntity.Key);
                        DynamicObject obj = this.GetEntityDataObject(subEntity.ParentEntity, row);
                        if (obj == null)
                        {
                            return;
                        }
                        DynamicObjectCollection value = subEntity.DynamicProperty.GetValue(obj) as DynamicObjectCollection;
                        SetSumValue(value, SummaryField, TargetFieldName, row);
                    }
                }
            }
            else if (SummaryField.Entity is EntryEntity)
            {
                DynamicObjectCollection value = this.DataObject[SummaryField.Entity.EntryName] as DynamicObjectCollection;
                this.SetSumValue(value, SummaryField, TargetFieldName, 0);
            }
        }

        /// <summary>
        /// Walks the rows of the target field's entry and writes each row's child total into the
        /// same row; a target outside an entry does nothing.
        /// </summary>
        private void SummaryDataForSubEntry(Field summaryField, string targetFieldName)
        {
            Field field = this.BillBusinessInfo.GetField(targetFieldName);
            if (field == null || !(field.Entity is EntryEntity))
            {
                return;
            }
            SubEntryEntity subEntity = summaryField.Entity as SubEntryEntity;
            DynamicObjectCollection entityData = this.GetEntityDataObject(field.Entity);
            for (int i = 0; i < entityData.Count; i++)
            {
                DynamicObjectCollection value = subEntity.DynamicProperty.GetValue(entityData[i]) as DynamicObjectCollection;
                SetSumValue(value, summaryField, targetFieldName, i);
            }
        }

        /// <summary>
        /// Sums only when the items have the source property; null values count as 0 through
        /// Convert.ToDecimal, so 1.5, null and 2 give 3.5. An overflow past the decimal range is
        /// rethrown as KDException naming both fields, and the result is written through SetValue,
        /// with its events.
        /// </summary>
        private void SetSumValue(DynamicObjectCollection entityObject, Field SummaryField, string TargetFieldName, int row)
        {
            if (entityObject.DynamicCollectionItemPropertyType.Properties.ContainsKey(SummaryField.PropertyName))
            {
                decimal sumValue = 0;
                try
                {
                    sumValue = entityObject.Sum(p => Convert.ToDecimal(p[SummaryField.PropertyName]));
                }
                catch (OverflowException exc)
                {
                    throw new KDException("", String.Format(ResManager.LoadKDString("字段[{0}]汇总至[{1}]已超出最大精度", "002022030031774", Kingdee.BOS.Resource.SubSystemType.FORM), SummaryField.Key, TargetFieldName), exc);
                }

                this.SetValue(TargetFieldName, sumValue, row);
            }
        }

        /// <summary>
        /// Here no organisation is granted; subclasses supply the list.
        /// </summary>
        public virtual List<long> GetPermissionOrg(string perItem)
        {
            List<long> orgs = new List<long>();
            return orgs;
        }

        /// <summary>
        /// Scale of a decimal field; unknown keys and other field types give 0.
        /// </summary>
        public virtual int GetDecimal(string key)
        {
            int i = 0;
            if (this.BusinessInfo.GetField(key) is DecimalField dField)
            {
                i = dField.FieldScale;
            }
            return i;
        }

        #region 导入文件
        // 导入文件
        private DataTable InitExcelFile(string filePath)
        {
            string sheetName = this.ExcelSheetName(filePath)[0];
            DataTable dt = ExcelDataSource(filePath, sheetName);

            return dt;
        }

        /// <summary>
        /// The adapter is built from the connection string rather than the opened connection, and
        /// only the first table filled is returned.
        /// </summary>
        private DataTable ExcelDataSource(string filepath, string sheetname)
        {
            string connstr = this.GetExcelConnStr(filepath);
            using (OleDbConnection myConnection = new OleDbConnection(connstr))
            {
                myConnection.Open();
                OleDbDataAdapter myCommand = new OleDbDataAdapter("select * from [" + sheetname + "]", connstr);
                using (DataSet myDataSet = new DataSet())
                {
                    myCommand.Fill(myDataSet);
                    return myDataSet.Tables[0];
                }
            }
        }
        /// <summary>
        /// Lists every object of type TABLE, taking column 2 of the schema rows, which is
        /// TABLE_NAME.
        /// </summary>
        private List<string> ExcelSheetName(string filepath)
        {
            List<string> list = new List<string>();
            string connstr = this.GetExcelConnStr(filepath);
            using (OleDbConnection myConnection = new OleDbConnection(connstr))
            {
                myConnection.Open();
                DataTable dt = myConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                foreach (DataRow row in dt.Rows)
                {
                    list.Add(row[2].ToString());
                }
                return list;
            }
        }

        /// <summary>
        /// Uses the ACE OLE DB 12.0 provider in Excel 12.0 mode with HDR=YES, so the first sheet
        /// line becomes the column names; a null path becomes an empty data source.
        /// </summary>
        private string GetExcelConnStr(string filePath)
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder.Provider = "Microsoft.ACE.OleDb.12.0";
            builder.DataSource = filePath ?? string.Empty;
            builder["Extended Properties"] = "Excel 12.0;HDR=YES";
            return builder.ConnectionString;
        }
        #endregion


        /// <summary>
        /// 根据基础数据ID设定当前行的基础资料字段
        /// </summary>
        /// <param name="key">字段标识</param>
        /// <param name="id">基础数据ID</param>
        public void SetItemValueByID(string key, object id, int row)
        {
            this.SetValue(key, id, row);
        }

        public virtual void SetItemValueByIDFromClientIsText(string key, object id, int row)
        {
        }

        public virtual void AddRecentSearchDataLog(DynamicObject dynamicObj, BaseDataField baseDataField)
        {
        }

        /// <summary>
        /// Falls back to flex sub-field keys; a proxy is resolved through its ControlFieldKey, and
        /// anything that is not base data, including an unknown control key, gives null.
        /// </summary>
        public virtual BaseDataField GetBaseDataFieldByKey(string key)
        {
            Field field = this.BusinessInfo.GetField(key);
            if (field == null)
            {
                field = this.GetFlexFieldByKey(key);
                if (field == null)
                    return null;
            }

            if (field is ProxyField)
            {
                field = this.BusinessInfo.GetField(field.ControlFieldKey);
            }

            if (!(field is BaseDataField))
            {
                return null;
            }
            return field as BaseDataField;
        }

        /// <summary>
        /// Only the "$$" prefix marks a flex key; the "__" separator is not checked here.
        /// </summary>
        public virtual bool IsFlexField(string key)
        {
            return key.StartsWith("$$");
        }

        /// <summary>
        /// For "$$FGroup__FItem", "__" is at index 8, so the group key is "FGroup" and the
        /// remaining 5 characters, "FItem", are looked up in that group's flex metadata; the group
        /// field must be a RelatedFlexGroupField.
        /// </summary>
        protected Field GetFlexFieldByKey(string key)
        {
            Field field = null;
            if (this.IsFlexField(key))
            {
                // 核算字段
                int dot = key.IndexOf("__");
                field = BusinessInfo.GetField(key.Substring(2, dot - 2));
                string flexFieldKey = key.Substring(dot + 2, key.Length - dot - 2);
                field = ((RelatedFlexGroupField)field).RelateFlexBusinessInfo.GetField(flexFieldKey);

            }
            return field;
        }

        /// <summary>
        /// Here no data is loaded and null is returned.
        /// </summary>
        public virtual DynamicObject[] LoadFieldDatasWithCoreFilter(BaseDataField field, object[] pkValues, DynamicObject activeRow)
        {
            return null;
        }

        #region ModelDataChanged Event
        /// <summary>
        /// Listeners receive a RaiseEventType telling row adds, deletes and value changes apart;
        /// most firings skip while initing, except CreateNewData's RowAddedPacked and the lot and
        /// base-data text copy events.
        /// </summary>
        public event ModelDataChangedHandle ModelDataChanged;

        public event ModelDataChangedHandle ModelFlexDataChanged;

        public event EventHandler<ModelCanelUpdateValueEventArgs> ModelCanelUpdateValue;

        public event ModelDataChangedHandle AfterFieldDataChanged;
        public event ModelDataSummaryHandle ModelDataSummary;

        #endregion

        #region 回发服务端，允许修改字段的值

        /// <summary>
        /// 回发服务端，允许修改字段的值
        /// 首先触发单据数据更改前所有的回调，最后更改且更改成功，则触发所有更改之后的回发
        /// </summary>
        public virtual void PostBack(string key, object value, int row)
        {
            if (this.IsIniting)
            {
                return;
            }
            Field field = BusinessInfo.GetField(key);
            if (field == null)
            {
                var nonFieldUpdateArgs = new BeforeUpdateValueEventArgs(key, value, row);
                if (this.EventsProxy != null)
                {
                    this.EventsProxy.FireBeforeUpdateValue(nonFieldUpdateArgs);
                }
                if (nonFieldUpdateArgs.Cancel)
                {
                    this.FireModelCanelUpdateValue(key, row);
                }
                return;
            }
            if (field is ProxyField)
            {
                Field controlField = this.BusinessInfo.GetField(field.ControlFieldKey);
                if (controlField != null)
                {
                    if (controlField.Entity is HeadEntity)
                    {
                        this.SetValue(controlField, value, row);
                    }
                    else
                    {
                        int rowIndex = this.GetEntryCurrentRowIndex(controlField.Entity.Key);
                        this.SetValue(controlField, value, rowIndex);
                    }
                    return;
                }
            }

            DynamicObject rowObj = this.GetFieldDataObject(field, row);
            if (rowObj == null)
            {
                if (field.Entity is SubHeadEntity)
                {
                    this.CreateNewEntryRow(field.Entity);
                    rowObj = this.GetFieldDataObject(field, row);
                }
                if (rowObj == null)
                {
                    return;
                }
            }

            var eventArgs = new BeforeUpdateValueEventArgs(field.Key, value, row);
            if (EventsProxy != null)
            {
                EventsProxy.FireBeforeUpdateValue(eventArgs);
            }

            // A cancel here returns without ModelCanelUpdateValue, and a value replaced in the
            // args is not used.
            if (eventArgs.Cancel)
            {
                return;
            }

            this.UpdateFieldValue(field, rowObj, value, row);
        }
        #endregion

        /// <summary>
        /// Tree nodes come only from plug-ins; without a proxy an empty list is returned.
        /// </summary>
        public List<TreeNode> GetTreeViewData(string key, string parentNodeId)
        {
            var args = new TreeNodeArgs(key);
            args.NodeId = parentNodeId;
            if (this.EventsProxy != null)
            {
                return this.EventsProxy.FireGetTreeViewData(args);
            }
            return new List<TreeNode>();
        }

        /// <summary>
        /// 获取前端分录中允许创建/复制的字段
        /// </summary>
        /// <param name="ids">业务对象Id列表</param>
        /// <param name="fieldInv">表单分录列表</param>
        /// <returns>字典(KEY：分录标识，LIST：分录下统一组织下可以修改的字段合集)</returns>
        public virtual Dictionary<string, List<FieldAuthResult>> GetAllowFieldList(string[] ids, FieldInv fieldInv)
        {
            return new Dictionary<string, List<FieldAuthResult>>();
        }

        /// <summary>
        /// （批量）获取功能功能权限
        /// </summary>
        /// <param name="ids">业务对象ID列表</param>
        /// <param name="strPermissionItemId">功能权限点Id</param>
        /// <param name="strFuncName">功功能权限点名称</param>
        /// <returns>传入的ID集合中具有功能权限的ID集合</returns>
        public virtual List<Core.Permission.PermissionAuthResult> FuncPermissionAuth(string[] ids, string strPermissionItemId, string strFuncName = null, bool bUseFilterScope = true)
        {
            var results = ids.Select(p => new Core.Permission.PermissionAuthResult()
            {
                Id = p,
                Passed = true,
                Message = ""
            });
            return results.ToList();
        }

        /// <summary>
        /// 获取当前授权拦截的业务对象ID集合
        /// </summary>
        /// <param name="datas">授权拦截的业务对象ID集合</param>
        /// <param name="strPermissionItemId">授权拦截功能ID</param>
        /// <param name="strFuncName"></param>
        /// <param name="bUseFilterScope"></param>
        /// <returns>授权拦截业务对象ID集合</returns>
        public virtual List<Kingdee.BOS.Core.Permission.PermissionAuthResult> FuncPermissionAuth(
            IEnumerable<DynamicObject> datas, string strPermissionItemId, string strFuncName = null, bool bUseFilterScope = true)
        {
            // Each object's "Id" is turned into a string to form the result Id.
            var results = datas.Select(p =>
            {
                return new Core.Permission.PermissionAuthResult()
                {
                    Id = p["Id"].ToString(),
                    Passed = true,
                    Message = ""
                };
            });
            return results.ToList();
        }

        /// <summary>
        /// 取组织字段标识
        /// </summary>
        /// <returns></returns>
        public string GetOrgFieldKey()
        {
            return Permission.Utils.GetOrgFieldKey(this.BillBusinessInfo);
        }

        /// <summary>
        /// 判断是否使用组织过滤
        /// </summary>
        /// <param name="businessInfo">BusinessInfo业务模型定义实列</param>
        /// <param name="strPermissionItemId">根据单据标识检查权限点是否过滤组织</param>
        /// <param name="strOrgKey">如果使用组织字段过滤，则此处为组织字段标识</param>
        /// <returns>组织过滤：true；逻辑字段过滤：false</returns>
        public virtual bool IsUseOrgFilter(out string strOrgKey, BusinessInfo businessInfo = null, string strPermissionItemId = null)
        {            
            BusinessInfo bInfo = businessInfo;
            if (bInfo == null)
            {
                bInfo = this.BillBusinessInfo;
            }
            return Permission.Utils.IsUseOrgFilter(out strOrgKey, bInfo, strPermissionItemId);
        }

        public virtual void WriteLog(Kingdee.BOS.Core.Log.LogObject logObject)
        {
                   
        }

        public virtual void BatchWriteLog(List<LogObject> logObjects)
        {
            
        }

        #region IDisposable
        /// <summary>
        /// Safe to call more than once: the first call detaches the PropertyChanged handler and
        /// drops the dirty tracker, and later calls do nothing because _disposed is set.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _dirtyManager = null;
                    if (this._dataObject != null)
                    {
                        this._dataObject.PropertyChanged -= new PropertyChangedEventHandler(DataObject_PropertyChanged);
                    }
                }
                _disposed = true;
            }
        }
        protected bool _disposed;
        #endregion

        /// <summary>
        /// Forwards to plug-ins; callers already skip this while initing.
        /// </summary>
        protected void OnDataChanged(DataChangedEventArgs arg)
        {
            if (this.EventsProxy != null)
            {
                this.EventsProxy.FireDataChanged(arg);
            }
        }

        /// <summary>
        /// Hook that does nothing here.
        /// </summary>
        public virtual void InitDataMonitor()
        {
        }
    }
}
