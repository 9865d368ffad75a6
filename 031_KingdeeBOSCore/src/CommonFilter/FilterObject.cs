/*
 * Holds a filter panel's state: every filterable field, the subset offered for the selected
 * entities, the rows the user picked, and the compare-type metadata those rows refer to. Fields
 * enter through AddField, which resolves their compare types from FilterMetaData, so
 * FilterMetaData must be set first; SetSelectEntity then derives FilterFieldList from
 * AllFilterFieldList. The Setting property turns FilterRows into JSON and back, and field names
 * are looked up again through GetFilterField when reading. GetFilterSQLString re-resolves each
 * row's compare type before handing the whole object to FilterSqlBuilder. BatchFilterObject reuses
 * a parent's fields and loads rows wrapped in brackets, either flat or grouped per source row.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Bill;
using Operator = Kingdee.BOS.JSON.JSONObject;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 过滤面板存储结果对象。需要支持序列化到字符串
    /// 可以与WCF列表界面方案序列化到一起
    /// </summary>
    [Serializable]
    public class FilterObject
    {
        /// <summary>
        /// 比较类型分组缓存
        /// </summary>
        private Dictionary<string, List<CompareType>> _compareGroups = new Dictionary<string, List<CompareType>>();
        /// <summary>
        /// Rows picked by the user; the FilterRows setter swaps the whole list, while Add/Remove
        /// methods change it in place.
        /// </summary>
        private List<FilterRow> _filterRows = new List<FilterRow>();

        private List<FilterRow> _advancedFilterRows = new List<FilterRow>();

        /// <summary>
        /// The selectable subset of _allFilterFieldList, rebuilt by SetSelectEntity; protected so
        /// BatchFilterObject can point it at a parent's list.
        /// </summary>
        protected List<FilterField> _filterFieldList = new List<FilterField>();
        protected List<FilterField> _allFilterFieldList = new List<FilterField>();

        private string _advancedSetting = null;

        protected string selectedEntities;

        /// <summary>
        /// 表达式构建行为，默认为原有行为，如需处理特殊业务场景请扩展行为并配置
        /// </summary>
        public FilterExpressionBuildType ExpressionBuildType { get; set; }

        /// <summary>
        /// 清空
        /// </summary>
        public void ClearAll()
        {
            // Raises no change event and leaves the compare-group cache and AdvancedFilterRows
            // untouched.
            _filterRows.Clear();
            _filterFieldList.Clear();
            _allFilterFieldList.Clear();
        }

        /// <summary>
        /// 界面显示的字段。
        /// </summary>
        public FilterGridAppearance FilterGridAppearance { get; set; }

        /// <summary>
        /// 可用的过滤列表
        /// </summary>
        [NonSerialized]
        private FilterFieldListChangeHandler _onFilterFieldListChange;
        public List<FilterField> FilterFieldList
        {
            get
            {
                return _filterFieldList;
            }
            set
            {
                // Compare types are filled in on every field of the new list before listeners run,
                // so handlers see ready fields. A null list throws, and so does any field with a
                // CompareGroupID while FilterMetaData is unset.
                _filterFieldList = value;
                SetFilterFieldCompareType(value); //设置可用的ComparType
                if (_onFilterFieldListChange != null)
                {
                    _onFilterFieldListChange(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 所有字段
        /// </summary>
        public List<FilterField> AllFilterFieldList
        {
            // Read-only reference to the list that AddField fills; callers may still mutate it.
            get
            {
                return _allFilterFieldList;
            }
        }

        /// <summary>
        /// 已经选择的过滤列表
        /// </summary>
        [NonSerialized]
        private FilterFieldRowsChangeHandler _onFilterFieldRowsChange;
        public List<FilterRow> FilterRows
        {
            get
            {
                return _filterRows;
            }
            set
            {
                // Assigning a list raises the rows-change event; editing the returned list
                // directly does not.
                _filterRows = value;
                if (_onFilterFieldRowsChange != null)
                {
                    _onFilterFieldRowsChange(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 实际的高级过滤方案
        /// </summary>
        public List<FilterRow> AdvancedFilterRows
        {
            get { return _advancedFilterRows; }
            set { _advancedFilterRows = value; }
        }

        /// <summary>
        /// 相关的原数据。主要是比较类型及其对应的SQL语句模版
        /// </summary>
        public FilterMetaData FilterMetaData
        {
            get;
            set;
        }

        /// <summary>
        /// 当前过滤面板的存储。存储为Json数据。为了当前的前端能显示为字面字面过滤字符串
        /// </summary>
        public string Setting
        {
            // Computed on each access: reading serializes the current FilterRows, and writing
            // replaces them.
            get
            {
                return GetJsonSetting();
            }
            set
            {
                SetJsonSetting(value);
            }
        }
        /// <summary>
        /// 是否开启单引号查询
        /// </summary>
        [Obsolete("改用SpecialChars")]
        public bool SpecialCharQueryEnabled { get; set; }
        /// <summary>
        /// 是否开启特殊符号处理，如：',",@
        /// </summary>
        public string SpecialChars { get; set; }
        /// <summary>
        /// 是否开启空格分隔符
        /// </summary>
        public bool BlankSplitQueryEnabled { get; set; }
        /// <summary>
        /// 忽略Oracle数据库响应类型转换
        /// </summary>
        public bool IgnoreOracleNLSCOMP { get; set; }

        public BusinessInfo BusinessInfo { get; set; }

        public string ExceptionMsg { get; set; }

        public FilterObject()
        {
        }

        public event FilterFieldListChangeHandler OnFilterFieldListChange  
        { 
            add
            {
                // The event forwards to a [NonSerialized] delegate field, so subscribers are not
                // carried along when the object is serialized.
                _onFilterFieldListChange += value;
            }
            remove
            {
                _onFilterFieldListChange -= value;
            }
        }

        public event FilterFieldRowsChangeHandler OnFilterFieldRowsChange
        {
            add
            {
                _onFilterFieldRowsChange += value;
            }
            remove
            {
                _onFilterFieldRowsChange -= value;
            }
        }


        public void AddField(FilterField field)
        {
            // The field only joins AllFilterFieldList; it appears in FilterFieldList after the
            // next SetSelectEntity call.
            this.SetFilterFieldCompareType(field);
            this._allFilterFieldList.Add(field);
        }

        /// <summary>
        ///  设置字段的显示顺序
        /// </summary>
        public void SetFieldsShowSeq() {
            _allFilterFieldList.Sort(new FilterFieldComparer());
        }

        /// <summary>
        /// 设置指定的实体字段为可供过滤的字段。若未设置。则返回所有的字段。
        /// </summary>
        /// <param name="entities">逗号分隔的实体标识字符串</param>
        public void SetSelectEntity(string entities)
        {
            // Null or empty entities selects every field. Otherwise an entity key matches only as
            // ",Key," inside the string, so the caller must wrap the list in commas:
            // ",FHead,FEntity," matches the key FEntity, but "FHead,FEntity" does not.
            this.selectedEntities = entities;
            //按_allFilterFieldList的顺序来
            this._filterFieldList.Clear();
            if (string.IsNullOrEmpty(entities))
            {
                foreach (var item in this._allFilterFieldList)
                {
                    _filterFieldList.Add(item);
                }
            }
            else
            {                 
                foreach (var item in this._allFilterFieldList)
                {
                    var prefix = string.Format(",{0},", item.EntityKey);
                    // The match ignores case and keeps the order of _allFilterFieldList.
                    if (entities.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        _filterFieldList.Add(item);
                    }
                }
            }
            // Raised once after the rebuild, even if the selection did not change.
            if (_onFilterFieldListChange != null)
            {
                _onFilterFieldListChange(this, new EventArgs());
            }
        }

        /// <summary>
        ///  取得所有的过滤字段列表（可选字段）
        /// </summary>
        public virtual JSONArray GetAllFilterFieldList()
        {
            JSONArray allFilterFieldList = new JSONArray();
            var dic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Skips blank names and keeps only the first field for each name, ignoring case;
            // "BillNo" followed by "billno" yields a single entry.
            foreach (var field in _allFilterFieldList)
            {
                if (string.IsNullOrEmpty(field.FieldName))
                {
                    continue;
                }
                if (dic.ContainsKey(field.FieldName))
                {
                    continue;
                }
                allFilterFieldList.Add(field.GetJSONObject());
                dic[field.FieldName] = field.FieldName;
            }
            return allFilterFieldList;
        }

        /// <summary>
        ///获取对应单据头或分录的字段
        /// </summary>
        public JSONArray GetFilterFieldListByEntityKey(string strEntityKey)
        {
            JSONArray allFilterFieldList = new JSONArray();
            // Unlike GetAllFilterFieldList, this does not drop duplicate names; blank names are
            // still skipped.
            foreach (var field in _allFilterFieldList)
            {
                if (string.IsNullOrEmpty(field.FieldName))
                {
                    continue;
                }
                if (StringUtils.EqualsIgnoreCase(field.EntityKey, strEntityKey))
                {
                    allFilterFieldList.Add(field.GetJSONObject());
                }
            }
            return allFilterFieldList;
        }


        /// <summary>
        /// 返回所有选择的过滤列表
        /// </summary>
        public virtual JSONArray GetFilterRows()
        {
            JSONArray filterRow = new JSONArray();
            // BatchFilterObject overrides this to use the batch JSON form of each row.
            foreach (FilterRow row in this.FilterRows)
            {
                filterRow.Add(row.ToJSONObject());
            }
            return filterRow;
        }

        /// <summary>
        /// 清空过滤行
        /// </summary>
        public void ClearFilterRow()
        {
            // Goes through the setter, so unlike ClearAll it notifies row listeners.
            this.FilterRows = new List<FilterRow>();
        }

        /// <summary>
        /// 移除过滤行
        /// </summary>
        /// <param name="rowIndex">从0开始的行号</param>
        public void RemoveFilterRow(int rowIndex)
        {
            if (this.FilterRows == null || this.FilterRows.Count == 0)
            {
                return;
            }
            // An out-of-range index is ignored without raising the event.
            if (rowIndex >= 0 && rowIndex < this.FilterRows.Count)
            {
                this.FilterRows.RemoveAt(rowIndex);
                if (_onFilterFieldRowsChange != null)
                {
                    _onFilterFieldRowsChange(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 增加过滤行
        /// </summary>
        /// <param name="filterRow">行对象</param>
        public void AddFilterRow(FilterRow filterRow)
        {
            if (this.FilterRows == null)
            {
                this.FilterRows = new List<FilterRow>();
            }
            // A row already in the list by List.Contains is neither added again nor announced.
            if (!FilterRows.Contains(filterRow))
            {
                this.FilterRows.Add(filterRow);
                if (_onFilterFieldRowsChange != null)
                {
                    _onFilterFieldRowsChange(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 增加过滤行
        /// </summary>
        /// <param name="rowIndex">从0开始的行号</param>
        /// <param name="filterRow">行对象</param>
        public void AddFilterRow(int rowIndex, FilterRow filterRow)
        {
            if (this.FilterRows == null)
            {
                this.FilterRows = new List<FilterRow>();
                this.FilterRows.Add(filterRow);
            }
            else
            {
                // Negative indexes insert at the front, and indexes at or past Count append. With
                // 3 rows, index 5 appends at position 3 and index -1 inserts at 0. This overload
                // does no duplicate check.
                if (rowIndex < 0)
                {
                    this.FilterRows.Insert(0, filterRow);
                }
                else
                {
                    if (this.FilterRows.Count <= rowIndex)
                    {
                        this.FilterRows.Add(filterRow);
                    }
                    else
                    {
                        this.FilterRows.Insert(rowIndex, filterRow);
                    }
                }
            }
            if (_onFilterFieldRowsChange != null)
            {
                _onFilterFieldRowsChange(this, new EventArgs());
            }
        }


        #region 生成最终过滤SQL
        /// <summary>
        /// 获取SQL筛选条件串。
        /// </summary>
        public virtual string GetFilterSQLString(Context ctx, DateTime? now = null)
        {
            bool hasDateTimeFilter = false;
            foreach (FilterRow row in this.FilterRows)
            {
                // Rows without a field, or whose field has ElementTypeID 0, are skipped for both
                // the date check and compare-type resolution.
                if (row == null || row.FilterField == null || row.FilterField.ElementTypeID == 0)
                {
                    continue;
                }

                // 绝对日期值：SQL中直接使用绝对日期值
                // 变量：SQL中转换为绝对日期值，动态计算当前绝对日期值
                if (row.FilterField.FieldType == SqlStorageType.SqlDatetime)
                {
                    hasDateTimeFilter = true;
                }
                // Replaces the row's compare type with the FilterMetaData entry of the same Id,
                // falling back to the field's DefaultCompareID. The result can still be null if
                // neither is found, and a row whose CompareType is already null throws here.
                row.CompareType = this.GetFilterFieldCompareType(row.CompareType.Id);
                if (row.CompareType == null)
                {
                    row.CompareType = this.GetFilterFieldCompareType(row.FilterField.DefaultCompareID);
                }
            }

            // A reference time is required only when some counted row is a date-time field;
            // without one, now may stay null.
            if (hasDateTimeFilter && !now.HasValue)
            {
                throw new KDBusinessException("###", ResManager.LoadKDString("当过滤方案中包含日期/时间类型字段时，now参数不能为空",
                    "002024030011893", SubSystemType.BOS));
            }

            return BuildFilterSQL(ctx, now);
        }

        /// <summary>
        /// 构建筛选条件串
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="now"></param>
        /// <returns></returns>
        protected virtual string BuildFilterSQL(Context ctx, DateTime? now = null)
        {
            // Copies this object's query options onto the builder, which then reads the rows from
            // this object.
            FilterSqlBuilder filterSqlBuilder = new FilterSqlBuilder(ctx, now, this.IgnoreOracleNLSCOMP);
            filterSqlBuilder.BlankSplitQueryEnabled = this.BlankSplitQueryEnabled;
            filterSqlBuilder.SpecialChars = this.SpecialChars;
            filterSqlBuilder.ExpressionBuildType = this.ExpressionBuildType;
            string filterSql = filterSqlBuilder.BuildFilterSQL(this, true, false);
            return filterSql;
        }

        #endregion
        /// <summary>
        /// 根据字段名，获取相关字段。用于取得字段的一些属性
        /// </summary>
        /// <param name="fieldName">支持子编码，如果：Flex.Name</param>
        public FilterField GetFilterField(string fieldName)
        {
            // Searches all fields, not only the selected ones, ignoring case and returning the
            // first match or null. This lets Setting restore rows for fields outside the current
            // entity selection.
            foreach (var item in this._allFilterFieldList)
            {
                if (StringUtils.EqualsIgnoreCase(item.FieldName, fieldName))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 返回所有的中文名
        /// </summary>
        /// <returns></returns>
        public List<String> GetAllFieldNames()
        {
            List<String> result = new List<string>();
            // Captions come from the selectable list _filterFieldList, not _allFilterFieldList.
            foreach (FilterField item in _filterFieldList)
            {
                result.Add((String)item.Caption);
            }
            return result;
        }

        /// <summary>
        /// 返回选择的筛选字段
        /// </summary>
        /// <returns></returns>
        public List<String> GetSelectFieldNames()
        {
            List<String> result = new List<string>();
            foreach (var item in this.FilterRows)
            {
                // Every row must have a FilterField, or this throws.
                result.Add((String)item.FilterField.FieldName);
            }
            return result;
        }

        /// <summary>
        /// 获取过滤字段可以使用的比较类型
        /// </summary>
        /// <param name="compareTypeID"></param>
        private CompareType GetFilterFieldCompareType(string compareTypeID)
        {
            // Matches Id with ==, so case matters here, unlike the case-insensitive lookups in
            // SetJsonSetting; returns null when no entry matches.
            var result =
                from p in this.FilterMetaData.CompareTypes
                where p.Id == compareTypeID
                select p;
            return result.FirstOrDefault();
        }


        /// <summary>
        /// 为过滤字段设置可用的比较类型，init时，加载分组类型
        /// </summary>
        /// <param name="field"></param>
        private void SetFilterFieldCompareType(FilterField field)
        {
            // A field without a group id keeps whatever compare types it already has.
            if (string.IsNullOrEmpty(field.CompareGroupID))
            {
                return;
            }
            string[] compareGroupIds = field.CompareGroupID.Split(',');//一个字段可能会有多个类型分组
            List<CompareType> filterFieldCompareReturn;
            // The cache key is the whole CompareGroupID string, so "1,3" and "3,1" are computed
            // and cached separately.
            if (!_compareGroups.TryGetValue(field.CompareGroupID, out filterFieldCompareReturn))
            {
                // Keeps each metadata compare type whose GroupID text equals any listed id,
                // ordered by Seq as an integer; a non-numeric Seq makes Convert.ToInt32 throw.
                var result =
                from p in this.FilterMetaData.CompareTypes
                where
                    (from o in compareGroupIds where o.Equals(p.GroupID.ToString()) select o).FirstOrDefault() != null //过滤取出可用的比较类型
                orderby Convert.ToInt32(p.Seq)  //按顺序输出
                select p;
                filterFieldCompareReturn = result.ToList<CompareType>();
                this._compareGroups.Add(field.CompareGroupID, filterFieldCompareReturn);
            }
            // Later fields with the same CompareGroupID string take the cached result without
            // querying FilterMetaData again.
            field.CompareType = filterFieldCompareReturn;
        } 

        private void SetFilterFieldCompareType(List<FilterField> fieldLst)
        {
            foreach (var field in fieldLst)
            {
                SetFilterFieldCompareType(field);
            }
        }


        #region 存储格式序列化

        /// <summary>
        /// 将选择的过滤条件转化为Json字符串，用于记录方案
        /// [
        ///    {
        ///        "FieldName" : "BillNo",
        ///        "Compare" : "1",
        ///        "Value" : "a",
        ///        "Left" : "(",
        ///        "Right" : "",
        ///        "Logic" : "AND" //与SelectJoinBTW对应，为其它为OR
        ///    },
        ///    {
        ///        "FieldName" : "BillNo1",
        ///        "Compare" : "5",
        ///        "Value" : "5",
        ///        "Left" : "",
        ///        "Right" : ")",
        ///        "Logic" : "OR" //与SelectJoinBTW对应，为其它为OR
        ///    }
        ///]
        /// </summary>
        /// <returns></returns>
        private string GetJsonSetting()
        {
            // Rows without a field or with a blank field name are left out; kept rows must have a
            // CompareType for the "Compare" id. Logic is written as the enum name under both
            // "Logic" and "LogicName".
            JSONArray filterData = new JSONArray();
            for (int index = 0; index < FilterRows.Count; index++)
            {
                FilterRow rowItem = FilterRows[index];
                Operator objItem = new Operator();
                if (null != rowItem.FilterField && !string.IsNullOrEmpty(rowItem.FilterField.FieldName))
                {
                    objItem.Put("Left", rowItem.LeftBracket);
                    objItem.Put("FieldName", rowItem.FilterField.FieldName);
                    objItem.Put("Compare", rowItem.CompareType.Id);
                    objItem.Put("Value", rowItem.Value);
                    objItem.Put("Right", rowItem.RightBracket);
                    objItem.Put("Logic", rowItem.Logic.ToString());
                    objItem.Put("LogicName", rowItem.Logic.ToString());
                    filterData.Add(objItem);
                }
            }
            string filterDataResult = filterData.ToJSONString();
            return filterDataResult;
        }


        protected virtual void SetJsonSetting(string jsonString)
        {
            // Existing rows are cleared even when the input is empty; in that case no event fires.
            FilterRows.Clear();
            if (string.IsNullOrEmpty(jsonString))
            {
                return;
            }
            JSONArray jsonArray = new JSONArray(jsonString);
            for (int i = 0; i < jsonArray.Count; i++)
            {
                // Each entry is read with the dictionary indexer, so "FieldName", "Left",
                // "Compare", "Value", "Right" and "Logic" must all be present, or
                // KeyNotFoundException is thrown.
                var obj = (Dictionary<string, object>)jsonArray[i];
                object fieldName = obj["FieldName"];
                if (fieldName == null)
                {
                    continue;
                }
                // Entries naming a field that is not in AllFilterFieldList are dropped silently.
                FilterField filterField = GetFilterField(fieldName.ToString());
                if (filterField == null)
                {
                    continue;
                }
                var row = new FilterRow();
                row.FilterField = filterField;
                row.LeftBracket = ObjectUtils.Object2String(obj["Left"]);
                object CompareTypeId = obj["Compare"];
                if (CompareTypeId != null)
                {
                    // The compare type falls back from the saved id, to the field's
                    // DefaultCompareID, to the first type of the field, with ids matched ignoring
                    // case. It stays null only if the field has no compare types at all.
                    row.CompareType = filterField.CompareType.FirstOrDefault(o => { return StringUtils.EqualsIgnoreCase(o.Id, CompareTypeId.ToString()); });
                }
                if (row.CompareType == null) //Compare类型失效，使用默认的Compare类型
                {
                    row.CompareType = filterField.CompareType.FirstOrDefault(o => { return StringUtils.EqualsIgnoreCase(o.Id, filterField.DefaultCompareID); });
                }
                if (row.CompareType == null) //打开后，系列列表中无Compare中的类型
                {
                    row.CompareType = filterField.CompareType.FirstOrDefault();
                }
                row.Value = ObjectUtils.Object2String(obj["Value"]);
                row.RightBracket = ObjectUtils.Object2String(obj["Right"]);
                SetFiledLogic(obj["Logic"], row);
                this.FilterRows.Add(row);
            }
            // Rows are added in place, so one event is raised after the whole list is loaded.
            if (_onFilterFieldRowsChange != null)
            {
                _onFilterFieldRowsChange(this, new EventArgs());
            }
        }
        /// <summary>
        /// 设置映射器
        /// </summary>
        /// <param name="value"></param>
        /// <param name="field"></param>
        private void SetFiledLogic(object value, FilterRow field)
        {
            // Null means AND. Text that is not an integer must be exactly "AND" or "OR"; anything
            // else, such as "or", gives AND.
            if (value == null)
            {
                field.Logic = LogicOperate.AND;
                return;
            }
            if (!StringUtils.IsInt(value.ToString()))
            {
                if (value.Equals(LogicOperate.AND.ToString()))
                {
                    field.Logic = LogicOperate.AND;
                    return;
                }
                if (value.Equals((LogicOperate.OR.ToString())))
                {
                    field.Logic = LogicOperate.OR;
                    return;
                }
                field.Logic = LogicOperate.AND;
                return;
            }

            // Integer text maps 0 to AND and 1 to OR, and any other number to AND. For example,
            // "1" gives OR and "7" gives AND.
            int tempLogic = Int32.Parse(value.ToString());
            switch (tempLogic)
            {
                case 0:
                    field.Logic = LogicOperate.AND;
                    break;
                case 1:
                    field.Logic = LogicOperate.OR;
                    break;
                default: 
                    field.Logic = LogicOperate.AND;
                    break;
            }
        }
        #endregion


    }


    /// <summary>
    /// A filter whose rows are each wrapped in brackets. With MakeUpType "Row", rows stay grouped
    /// per source row in FilterRowsByRow and are also flattened into FilterRows; with "Column"
    /// there is only the flat list.
    /// </summary>
    [Serializable]
    public  class BatchFilterObject : FilterObject
    {
        public BatchFilterObject()
            : base()
        {
        }

        /// <summary>
        /// Shares the parent's field lists and FilterMetaData by reference; rows, query options and
        /// the compare-group cache are not taken over.
        /// </summary>
        public BatchFilterObject(FilterObject parentFilterObject)
        {
            this._allFilterFieldList = parentFilterObject.AllFilterFieldList; 
            this._filterFieldList = parentFilterObject.FilterFieldList;
            this.FilterMetaData = parentFilterObject.FilterMetaData;
        }

        /// <summary>
        /// Keyed by the index in the saved "Source" array; only assigned when a "Row" scheme is
        /// loaded, and Row-mode output needs it set.
        /// </summary>
        public Dictionary<int, List<FilterRow>> FilterRowsByRow { get; set; }
       
        public String MakeUpType { get; set; }

        public override JSONArray GetFilterRows()
        {
            JSONArray filterRow = new JSONArray();
            foreach (FilterRow row in this.FilterRows)
            {
                filterRow.Add(row.ToJSONObjectForBatchFilter());
            }
            return filterRow;
        }

        /// <summary>
        /// Writes {"MakeUpType":"Row","Source":[[row,...],...]} or
        /// {"MakeUpType":"Column","Source":[row,...]}, the shape that SetJsonSetting reads back.
        /// Any MakeUpType other than "Row" (ignoring case), including null, produces the Column
        /// form.
        /// </summary>
        public object GetBatchFilterRows()
        {
            JSONObject jobj = new JSONObject();
            //根据界面多行补齐生成补齐后的方案
            if (StringUtils.EqualsIgnoreCase(MakeUpType, "Row"))
            {
                jobj.Add("MakeUpType", "Row");
                JSONArray jAry = new JSONArray();
                foreach (var rows in FilterRowsByRow)
                {
                    JSONArray jInnerAry = new JSONArray();
                    foreach (FilterRow rowItem in rows.Value)
                    {
                        jInnerAry.Add(rowItem.ToJSONObjectForBatchFilter());
                    }
                    jAry.Add(jInnerAry);
                }
                jobj.Add("Source", jAry);
            }
            else
            {
                jobj.Add("MakeUpType", "Column");
                jobj.Add("Source", GetFilterRows());
            }
            return jobj;
        }


        protected override void SetJsonSetting(string jsonString)
        {
            // The base call only clears FilterRows; the batch rows are loaded below from the
            // scheme object.
            base.SetJsonSetting(null);

            // Column is the default whenever the input is empty or carries no "Source".
            MakeUpType = "Column";
            //增加补齐方式，存储方案时，
            if (!string.IsNullOrEmpty(jsonString))
            {
                // The batch scheme is an object with "Source" and, if present, "MakeUpType";
                // without "Source" no rows are loaded and the mode stays "Column".
                JSONObject paramObj = JSONObject.Parse(jsonString); 
                object data = paramObj["Source"];
                if (data != null)
                {
                    // A missing "MakeUpType" key counts as Column; only "Row", ignoring case,
                    // selects grouped loading.
                    object makeUpObj = paramObj.ContainsKey("MakeUpType") ? paramObj["MakeUpType"] : "Column";
                    if (makeUpObj != null && StringUtils.EqualsIgnoreCase(makeUpObj.ToString(), "Row"))
                    {
                        MakeUpType = "Row";
                        FilterRowsByRow = new Dictionary<int, List<FilterRow>>();
                        JSONArray jAry = new JSONArray(data.ToString ());
                        for (int i = 0; i < jAry.Count; i++)
                        {
                            List<FilterRow> frs = new List<FilterRow>();
                            // Entries that are not arrays get no key at all. For example, Source
                            // [[a,b],"x",[c]] gives keys 0 and 2, so the keys can have gaps.
                            object[] o = jAry[i] as object[];
                            if (o != null)
                            {
                                for (int j = 0; j < o.Length; j++)
                                {
                                    FilterRow fr = ExplainFilterRow(o[j]);
                                    if (fr != null)
                                    {
                                        frs.Add(fr);
                                        // Each grouped row is also appended to the flat
                                        // FilterRows, so SQL building sees every row.
                                        FilterRows.Add(fr);
                                    }
                                }
                                FilterRowsByRow[i] = frs;
                            }
                        }
                    }
                    else
                    {
                        MakeUpType = "Column";
                        JSONArray jAry = new JSONArray(data.ToString());
                        for (int k = 0; k < jAry.Count; k++)
                        {
                            // Rows whose field is unknown are skipped.
                            FilterRow fr = ExplainFilterRow(jAry[k]);
                            if (fr != null)
                            {
                                FilterRows.Add(fr);
                            }
                        }
                    }
                }
            }
        }

        private FilterRow ExplainFilterRow(object rowObj)
        {
            // Every row gets "(" and ")" brackets. Logic is AND only for exactly "AND" and OR for
            // anything else, unlike SetFiledLogic, which defaults to AND. CompareType is not
            // assigned here, and "FieldName", "Value" and "Logic" must be present.
            var obj = (Dictionary<string, object>)rowObj;
            FilterField filterField = GetFilterField(obj["FieldName"].ToString());
            if (filterField != null)
            {
                FilterRow row = new FilterRow
                {
                    FilterField = filterField,
                    LeftBracket = "(",
                    Value = ObjectUtils.Object2String(obj["Value"]),
                    RightBracket = ")",
                    Logic = obj["Logic"].ToString() == "AND" ? LogicOperate.AND : LogicOperate.OR
                };
                return row;
            }
            return null;
        }

        public override string GetFilterSQLString(Context ctx, DateTime? now = null)
        {
            bool hasDateTimeFilter = false;
            // Stops at the first date-time row. Unlike the base class, it does not re-resolve
            // compare types.
            foreach (FilterRow row in this.FilterRows)
            {
                if (row == null || row.FilterField == null || row.FilterField.ElementTypeID == 0)
                {
                    continue;
                }

                // 绝对日期值：SQL中直接使用绝对日期值
                // 变量：SQL中转换为绝对日期值，动态计算当前绝对日期值
                if (row.FilterField.FieldType == SqlStorageType.SqlDatetime)
                {
                    hasDateTimeFilter = true;
                    break;
                }
            }

            if (hasDateTimeFilter && !now.HasValue)
            {
                throw new KDBusinessException("###", ResManager.LoadKDString("当过滤方案中包含日期/时间类型字段时，now参数不能为空",
                    "002024030011893", SubSystemType.BOS));
            }

            // The builder gets only the context and time; IgnoreOracleNLSCOMP,
            // BlankSplitQueryEnabled, SpecialChars and ExpressionBuildType are not passed on.
            FilterSqlBuilder filterSqlBuilder = new FilterSqlBuilder(ctx, now);
            string filterSql = filterSqlBuilder.BuildBatchFilterSQL(this, true, false);
            return filterSql;

        }
   }

}
