/*
 * Carries the outcome of a form operation: the ExtendedDataEntity rows it worked on with their
 * list indexes, a primary-key-to-index map, validation errors, per-item OperateResult entries,
 * display flags and free-form results. Assigning ValidationErrors does not remove rows at once; it
 * adds the primary keys of matching rows to _shouldRemovePk, a set the row constructors also hand
 * to the OperateResultCollection. The next read of Rows drops those rows and clears the set.
 * Deserialize rebuilds fields from a parsed JSON dictionary, and ShowOperateValidationResult turns
 * a ValidationException into messages on a form view.
 */
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Kingdee.BOS.Core.DynamicForm
{
    [Serializable]
    public class OperationResult : AbstractInteractionResult, IOperationResult
    {
        #region 序列化反序列化逻辑
        /// <summary>
        /// A null dictionary is ignored and keys with null values are skipped; typed values are
        /// read with the serializer's read converters, and keys outside the OperateResult,
        /// IsSuccess, IsShowMessage, Rows and SuccessDataEnity chain are passed to
        /// JsonConverterHelper.SetPropertyValue.
        /// </summary>
        private void Deserialize(Dictionary<string, object> jobj, JsonSerializer serializer)
        {
            if (jobj == null)
            {
                return;
            }
            JsonConverter[] readConverters = JsonConverterHelper.GetReadConverters(serializer);
            foreach (string text in jobj.Keys)
            {
                object obj = jobj[text];
                if (obj != null)
                {
                    if (text == "MapSuccessDataEnityIndex")
                    {
                        JObject jobject = obj as JObject;
                        // A value of another JSON type leaves the field as it was; the same holds
                        // for the other array and object branches below.
                        if (jobject != null)
                        {
                            this._mapSuccessDataEnityIndex = JsonConvert.DeserializeObject<Dictionary<object, int>>(jobject.ToString(), readConverters);
                        }
                    }
                    if (text == "ValidationErrors")
                    {
                        JArray jarray = obj as JArray;
                        if (jarray != null)
                        {
                            this._validationErrors = JsonConvert.DeserializeObject<List<ValidationErrorInfo>>(jarray.ToString(), readConverters);
                        }
                    }
                    if (text == "OperateResult")
                    {
                        JArray operateResultArray = obj as JArray;
                        if (operateResultArray != null)
                        {
                            this._operateResult = JsonConvert.DeserializeObject<OperateResultCollection>(operateResultArray.ToString(), readConverters);
                        }
                    }
                    else if (text == "IsSuccess")
                    {
                        this.IsSuccess = Convert.ToBoolean(obj);
                    }
                    else if (text == "IsShowMessage")
                    {
                        this.IsShowMessage = Convert.ToBoolean(obj);
                    }
                    else if (text == "Rows")
                    {
                        JArray rowsArray = obj as JArray;
                        if (rowsArray != null)
                        {
                            // The whole row collection is replaced, and every array element must
                            // be a JSON object, since the foreach cast throws on anything else.
                            this._rows = new Collection<ExtendedDataEntity>();
                            foreach (JObject rowObject in rowsArray)
                            {
                                // Missing fields fall back to a null entity, indexes 0 and an
                                // empty bill number, so a partial row still yields an
                                // ExtendedDataEntity.
                                DynamicObject dynamicObject = null;
                                int num = 0;
                                int rowIndex = 0;
                                int subRowIndex = 0;
                                string billNo = "";
                                if (rowObject.ContainsKey("DataEntity"))
                                {
                                    dynamicObject = JsonConvert.DeserializeObject<DynamicObject>(Convert.ToString(rowObject["DataEntity"]), readConverters);
                                }
                                if (rowObject.ContainsKey("DataEntityIndex"))
                                {
                                    num = Convert.ToInt32(rowObject["DataEntityIndex"]);
                                }
                                if (rowObject.ContainsKey("RowIndex"))
                                {
                                    rowIndex = Convert.ToInt32(rowObject["RowIndex"]);
                                }
                                if (rowObject.ContainsKey("SubRowIndex"))
                                {
                                    subRowIndex = Convert.ToInt32(rowObject["SubRowIndex"]);
                                }
                                if (rowObject.ContainsKey("BillNo"))
                                {
                                    billNo = Convert.ToString(rowObject["BillNo"]);
                                }
                                ExtendedDataEntity extendedDataEntity = new ExtendedDataEntity(dynamicObject, num, rowIndex, subRowIndex, billNo);
                                this._rows.Add(extendedDataEntity);
                            }
                        }
                    }
                    else if (text == "SuccessDataEnity")
                    {
                        JArray jarray4 = obj as JArray;
                        if (jarray4 != null)
                        {
                            this.SuccessDataEnity = JsonConvert.DeserializeObject<DynamicObject[]>(jarray4.ToString(), readConverters);
                        }
                    }
                    else
                    {
                        JsonConverterHelper.SetPropertyValue(this, text, obj, readConverters);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The chained call runs CreateOperationVariable with no rows, then the map, operate
        /// collection and error list are replaced; the new OperateResultCollection here is built
        /// without the _shouldRemovePk set.
        /// </summary>
        public OperationResult() : this(null)
        {
            this._mapSuccessDataEnityIndex = new Dictionary<object, int>();
            this._operateResult = new OperateResultCollection();
            this._validationErrors = new List<ValidationErrorInfo>();
        }

        public OperationResult(IEnumerable<DynamicObject> rows)
        {
            this.CreateOperationVariable(rows, 0);
        }

        /// <summary>
        /// Shared setup for all constructors: success and message flags start true, then rows are
        /// numbered and indexed by primary key.
        /// </summary>
        private void CreateOperationVariable(IEnumerable<DynamicObject> rows, int entityListStartIndex)
        {
            this.IsSuccess = true;
            this.IsShowMessage = true;
            // Assigned through the setter while _rows is still null, so the setter's marking loop
            // is skipped before _shouldRemovePk exists.
            this.ValidationErrors = new List<ValidationErrorInfo>();
            this._mapSuccessDataEnityIndex = new Dictionary<object, int>();
            this.CustomMessageFormParameter = new DynamicFormShowParameter();
            this._rows = new Collection<ExtendedDataEntity>();
            if (rows != null && rows.Count<DynamicObject>() > 0)
            {
                // Indexes run on from the start index: with start 5 and three rows, the rows get
                // DataEntityIndex 5, 6 and 7, and their keys map to those numbers.
                int num = entityListStartIndex;
                foreach (DynamicObject dynamicObject in rows)
                {
                    this._rows.Add(new ExtendedDataEntity(dynamicObject, num, 0));
                    object primaryKeyValue = OrmUtils.GetPrimaryKeyValue(dynamicObject, true);
                    // A row with a null key still gets an index but no map entry; when two rows
                    // share a key, the later index overwrites the earlier one.
                    if (primaryKeyValue != null)
                    {
                        this._mapSuccessDataEnityIndex[OrmUtils.GetPrimaryKeyValue(dynamicObject, true)] = num;
                    }
                    num++;
                }
            }
            // The same set instance goes to the OperateResultCollection, so marks made through
            // either end up in the pending removal set.
            this._shouldRemovePk = new HashSet<object>();
            this._operateResult = new OperateResultCollection(this._shouldRemovePk);
        }

        public OperationResult(IEnumerable<DynamicObject> rows, int entityListStartIndex)
        {
            this.CreateOperationVariable(rows, entityListStartIndex);
        }

        public int EntityListStartIndex { get; private set; }

        public Dictionary<object, int> MapSuccessDataEnityIndex
        {
            get
            {
                return this._mapSuccessDataEnityIndex;
            }
        }

        public bool IsSuccess { get; set; }

        /// <summary>
        /// Exactly one error is shown as a single message, with its text passed as both of the
        /// first two arguments; several errors become failed OperateResult entries shown as a batch
        /// list.
        /// </summary>
        public static void ShowOperateValidationResult(IDynamicFormView view, ValidationException err)
        {
            if (err.Errors.Count<ValidationErrorInfo>() == 1)
            {
                view.ShowErrMessage(err.Errors[0].Message, err.Errors[0].Message, MessageBoxType.Notice);
                return;
            }
            OperateResultCollection operateResultCollection = new OperateResultCollection();
            foreach (ValidationErrorInfo validationErrorInfo in err.Errors)
            {
                OperateResult operateResult = new OperateResult();
                operateResult.Name = validationErrorInfo.Title;
                operateResult.SuccessStatus = false;
                operateResult.Message = validationErrorInfo.Message;
                operateResultCollection.Add(operateResult);
            }
            // Reached only with zero or at least two errors, and with zero errors nothing is
            // shown.
            if (operateResultCollection.Count > 1)
            {
                view.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
            }
        }

        public bool IsShowMessage { get; set; }

        public List<ValidationErrorInfo> ValidationErrors
        {
            get
            {
                return this._validationErrors;
            }
            set
            {
                // For each error, the first row whose DataEntityIndex equals the error's index has
                // its key marked: with rows indexed 0 to 2, an error at index 1 marks row 1, while
                // one at index 7 marks nothing. Rows leave only when Rows is next read.
                if (value != null && this._rows != null && this._rows.Count > 0)
                {
                    foreach (ValidationErrorInfo validationErrorInfo in value)
                    {
                        IEnumerable<ExtendedDataEntity> enumerable = from e in this._rows
                                                                     where e.DataEntityIndex == validationErrorInfo.DataEntityIndex
                                                                     select e;
                        if (enumerable.Count<ExtendedDataEntity>() > 0)
                        {
                            this._shouldRemovePk.Add(OrmUtils.GetPrimaryKeyValue(enumerable.First<ExtendedDataEntity>().DataEntity, false));
                        }
                    }
                }
                this._validationErrors = value;
            }
        }

        public OperateResultCollection OperateResult
        {
            get
            {
                return this._operateResult;
            }
            set
            {
                this._operateResult = value;
            }
        }

        public virtual IEnumerable<ExtendedDataEntity> Rows
        {
            get
            {
                // The scan runs only while marks are pending, and it locks on this result while
                // removing.
                if (this._shouldRemovePk != null && this._shouldRemovePk.Count > 0)
                {
                    lock (this)
                    {
                        // Walking backwards keeps RemoveAt from shifting rows that have not been
                        // checked yet; every row whose key is marked is removed, including several
                        // rows sharing one key.
                        for (int i = this._rows.Count - 1; i >= 0; i--)
                        {
                            object primaryKeyValue = OrmUtils.GetPrimaryKeyValue(this._rows[i].DataEntity, true);
                            if (this._shouldRemovePk.Contains(primaryKeyValue))
                            {
                                this._rows.RemoveAt(i);
                            }
                        }
                        // Clearing the set keeps later reads from scanning again until new errors
                        // mark more rows.
                        this._shouldRemovePk.Clear();
                    }
                }
                // The live collection is returned, not a copy, and entries in
                // MapSuccessDataEnityIndex stay after their rows are dropped.
                return this._rows;
            }
        }

        public bool HasAnyMessage()
        {
            // True when there is any operate result entry or any validation error.
            return (this._operateResult != null && this._operateResult.Count > 0) || this._validationErrors.Count > 0;
        }

        /// <summary>
        /// Both filters build a new list and return an empty one when ValidationErrors is null; an
        /// error whose level is neither Warning nor FatalError appears in neither list.
        /// </summary>
        public List<ValidationErrorInfo> GetWarningResults()
        {
            if (this.ValidationErrors == null)
            {
                return new List<ValidationErrorInfo>();
            }
            return new List<ValidationErrorInfo>(from p in this.ValidationErrors
                                                 where p.Level == ErrorLevel.Warning
                                                 select p);
        }

        public List<ValidationErrorInfo> GetFatalErrorResults()
        {
            if (this.ValidationErrors == null)
            {
                return new List<ValidationErrorInfo>();
            }
            return new List<ValidationErrorInfo>(from p in this.ValidationErrors
                                                 where p.Level == ErrorLevel.FatalError
                                                 select p);
        }

        public string CustomMessageFormId { get; set; }

        public DynamicFormShowParameter CustomMessageFormParameter { get; internal set; }

        public K3DisplayerModel CustomMessageModel { get; set; }

        public object FuncResult { get; set; }

        public IEnumerable<DynamicObject> SuccessDataEnity { get; set; }

        private Dictionary<object, int> _mapSuccessDataEnityIndex;

        private List<ValidationErrorInfo> _validationErrors;

        private OperateResultCollection _operateResult;

        /// <summary>
        /// Keys of rows to drop on the next read of Rows, filled by the ValidationErrors setter and
        /// shared with the OperateResultCollection.
        /// </summary>
        private HashSet<object> _shouldRemovePk;

        private Collection<ExtendedDataEntity> _rows;
    }
}
