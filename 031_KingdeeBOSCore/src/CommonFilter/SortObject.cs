/*
 * Holds the sort settings for a common filter in three lists: every sort field the server offers,
 * the subset available for the selected entities, and the ordered rows the user has chosen, each
 * with a direction. Fields are registered with AddField and can be ordered with SetFieldsShowSeq.
 * SetSelectEntity then narrows them into SortFields, and the row methods add, remove, move and
 * re-type the chosen rows. Changes to SortFields or to the chosen rows usually raise one of two
 * change events so a listener can refresh. The rows can be output as an SQL sort list, as JSON for
 * the client, or through the Setting string. Restoring Setting keeps only fields found in
 * SortFields, so SetSelectEntity must run first.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 排序处理类
    /// </summary>
    [Serializable]
    public class SortObject
    {
        /// <summary>
        /// 待排序列表，服务端所有的排序子项
        /// </summary>
        private List<SortField> _allSortFields;

        /// <summary>
        /// 可以排序的列表（按照实体过滤出的列表）
        /// </summary>
        private List<SortField> sortFields;

        /// <summary>
        /// 已选排序列表
        ///  </summary>
        private List<SortRow> sortRows;

        /// <summary>
        /// Both handler fields are NonSerialized, so listeners are not carried through
        /// serialization; after deserialization they are null and no event fires until someone
        /// subscribes again.
        /// </summary>
        [NonSerialized]
        private SortFieldListChangeHandler sortFieldListChangeHandler;

        [NonSerialized]
        private SortFieldListChangeHandler selectSortFieldChangeHandler;

        /// <summary>
        /// 可以排序的列表
        /// 说明 由于目前的单据体实际上分单据体1,2,3,等，因此显示分子项
        /// 目前服务端是在SetSelectEntity这个方法中去设置的（客户端会调用此方法）
        /// </summary>
        public List<SortField> SortFields
        {
            get { return sortFields; }
            // Only replacing the list through this setter raises OnSortFieldListChange; editing
            // the returned list in place does not, which is why SetSelectEntity raises the event
            // itself.
            set 
            { 
                sortFields = value;
                if (sortFieldListChangeHandler != null)
                {
                    sortFieldListChangeHandler(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 所有的SortFields
        /// </summary>
        public List<SortField> AllSortFields
        {
            // The master list can be replaced here without raising any event and without
            // refreshing SortFields.
            get { return _allSortFields; }
            set { _allSortFields = value; }
        }

        /// <summary>
        /// 获取所有可排序字段的信息（含ALL）转换为JSON格式
        /// </summary>
        /// <returns></returns>
        public JSONArray GetAllSortFields()
        {
            JSONArray arrAll = new JSONArray();
            // Serializes every registered field, ignoring the entity filter that SortFields
            // applies.
            foreach (SortField item in _allSortFields)
            {
                arrAll.Add(item.ToJSONObject());
            }
            return arrAll;
        }

        /// <summary>
        /// 已选排序列表，即最终的排序条件
        /// </summary>
        public List<SortRow> SortRows
        {
            get { return sortRows; }
            set 
            { 
                sortRows = value;
                if (selectSortFieldChangeHandler != null)
                {
                    selectSortFieldChangeHandler(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 清空所有(已选+可选)
        /// </summary>
        public void ClearAll()
        {
            // The master list is replaced through its field, while the other two go through their
            // setters, so ClearAll raises each change event once after all three lists are empty.
            _allSortFields = new List<SortField>();
            this.SortFields = new List<SortField>();
            this.SortRows = new List<SortRow>();
        }

        /// <summary>
        /// 获取已选择排序列表，服务端→客户端
        /// </summary>
        /// <returns></returns>
        public JSONArray GetSortRows()
        {
            JSONArray jaPars = new JSONArray();
            JSONObject obj;
            // Rows whose ToJSONObject returns null, meaning rows without a SortField, are skipped,
            // so the array can be shorter than SortRows.
            foreach (SortRow item in this.SortRows)
            {
                obj = item.ToJSONObject();
                if (obj != null)
                {
                    jaPars.Add(obj);
                }
            }
            return jaPars;
        }

        #region Constructor

        /// <summary>
        /// All three lists are created here so later methods never meet a null list; no handler can
        /// be attached yet, so the setters raise nothing.
        /// </summary>
        public SortObject()
        {
            _allSortFields = new List<SortField>();
            SortFields = new List<SortField>();
            
            SortRows = new List<SortRow>();
        }

        #endregion

        #region Method
        /// <summary>
        /// 添加待排序项
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public SortField AddField(LocaleValue caption, string fieldName)
        {
            // Only the master list receives the new field; it becomes selectable once
            // SetSelectEntity copies it into SortFields.
            SortField _sortField = new SortField(caption, fieldName);
            _allSortFields.Add(_sortField);
            return _sortField;
        }

        /// <summary>
        /// 添加可排序项
        /// </summary>
        /// <param name="field">需添加的排序项</param>
        public void AddField(SortField field)
        {
            // No duplicate check is made; adding the same field twice lists it twice.
            _allSortFields.Add(field);
        }

        /// <summary>
        /// 批量添加可排序字段
        /// </summary>
        /// <param name="fields">字段列表</param>
        public void AddField(List<SortField> fields)
        {
            // Appends in the given order without checking for duplicates.
            _allSortFields.AddRange(fields);
        }

        /// <summary>
        /// 根据ShowSeq排序，应用于已经AddField了的SortObject
        /// </summary>
        public void SetFieldsShowSeq()
        {
            // Sorts the master list in place with SortFieldComparer; call it after all AddField
            // calls and before SetSelectEntity so that SortFields inherits the order.
            _allSortFields.Sort(new SortFieldComparer());
        }

        /// <summary>
        /// 设置选择实体
        /// </summary>
        /// <param name="entities"></param>
        public void SetSelectEntity(string entities)
        {
            // The existing list object is cleared in place rather than replaced, so anyone holding
            // the SortFields reference sees the new contents.
            this.SortFields.Clear();
            string splitKey;
            // A null or empty argument means no entity filter, and every registered field becomes
            // sortable.
            if (string.IsNullOrEmpty(entities))
            {
                foreach (SortField field in _allSortFields)
                {
                    this.SortFields.Add(field);
                }
            }
            else
            {
                foreach (SortField field in _allSortFields)
                {
                    // The argument is treated as a comma-delimited list that needs leading and
                    // trailing commas. For entities ",FEntity,FSubEntity,", a field with EntityKey
                    // "fentity" builds ",fentity,", which is found ignoring case, so it is kept;
                    // EntityKey "Entity" builds ",Entity,", which is not found. A single key
                    // passed without commas matches nothing.
                    splitKey = string.Format(",{0},", field.EntityKey);
                    if (entities.IndexOf(splitKey, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        this.SortFields.Add(field);
                    }
                }
            }
            // Raised once after the loop because the list was edited in place and the setter never
            // ran.
            if (sortFieldListChangeHandler != null)
            {
                sortFieldListChangeHandler(this, new EventArgs());
            }

        }

        /// <summary>
        /// 增加排序选择行
        /// </summary>
        /// <param name="sortField"></param>
        /// <param name="sortType"></param>
        public bool AddSortRow(SortField sortField, Enu_SortType sortType)
        {
            //判断是否已经存在，如果存在，则返回false
            SortRow tempRow = this.sortRows.Where(v1 => v1.SortField.FieldName == sortField.FieldName).SingleOrDefault();
            // A field that is already chosen gives false and leaves the rows, the existing
            // direction and the listeners untouched; names are compared case-sensitively.
            if (tempRow != null)
            {
                return false;
            }
            SortRow row = new SortRow(sortField, sortType);
            // The new row goes to the end, making it the last sort key in GetSQLString.
            sortRows.Add(row);
            if (selectSortFieldChangeHandler != null)
            {
                selectSortFieldChangeHandler(this, new EventArgs());
            }
            return true;
        }

        /// <summary>
        /// 增加已选排序字段
        /// </summary>
        public void AddSortRow(List<SortField> sortField)
        {
            // issort records whether anything was appended, so the event fires at most once per
            // call and not at all when every field was already chosen.
            bool issort = false;
            foreach (SortField item in sortField)
            {
                // Each addition is visible to the next check, so a field listed twice in the input
                // is added only once.
                if (!sortRows.Exists(r => r.SortField.FieldName == item.FieldName))
                {
                    // Rows added in bulk always start ascending.
                    SortRow row = new SortRow(item, Enu_SortType.ASC);
                    sortRows.Add(row);
                    issort = true;
                }
            }
            if (this.selectSortFieldChangeHandler != null)
            {
                if (issort)
                {
                    this.selectSortFieldChangeHandler(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 删除所有行
        /// </summary>
        public void DeleteSortRows()
        {
            // The event fires even when the list was already empty.
            sortRows.Clear();
            if (selectSortFieldChangeHandler != null)
            {
                selectSortFieldChangeHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// 删除指定行
        /// </summary>
        /// <param name="rowIndex"></param>
        public void DeleteSortRows(int rowIndex)
        {
            // Indexes that are negative or at or beyond Count are ignored, and no event is raised
            // for them.
            if (rowIndex < sortRows.Count && rowIndex >= 0)
            {
                sortRows.RemoveAt(rowIndex);
                if (selectSortFieldChangeHandler != null)
                {
                    selectSortFieldChangeHandler(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 删除字段排序条件
        /// </summary>
        /// <param name="filedName"></param>
        public void DeleteSortRows(string filedName)
        {
            // Only the first row with a case-sensitive name match is removed. The break right
            // after Remove matters, because continuing a foreach over a List after changing it
            // makes the next step throw InvalidOperationException.
            foreach (SortRow row in sortRows)
            {
                if (row.SortField.FieldName == filedName)
                {
                    sortRows.Remove(row);
                    if (selectSortFieldChangeHandler != null)
                    {
                        selectSortFieldChangeHandler(this, new EventArgs());
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 上移某一行
        /// </summary>
        /// <param name="moveRowIndex"></param>
        public void MoveUpSelectRow(int moveRowIndex)
        {
            // Rows swap with their predecessor. For rows [A,B,C] and index 2 the result is
            // [A,C,B]; index 0 cannot move up, and indexes at or past Count are ignored without an
            // event.
            if (moveRowIndex < 0)
                return;

            int rowCount = sortRows.Count();
            if (rowCount > 1 && moveRowIndex > 0)
            {
                if (rowCount <= moveRowIndex)
                    return;

                SortRow curRow = sortRows[moveRowIndex];
                SortRow upRow = sortRows[moveRowIndex - 1];
                sortRows[moveRowIndex - 1] = curRow;
                sortRows[moveRowIndex] = upRow;
                if (selectSortFieldChangeHandler != null)
                {
                    selectSortFieldChangeHandler(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 下移某一行
        /// </summary>
        /// <param name="moveRowIndex"></param>
        public void MoveDownloadSelectRow(int moveRowIndex)
        {
            if (moveRowIndex < 0)
                return;

            int rowCount = sortRows.Count();
            if (rowCount > 1 && rowCount > moveRowIndex)
            {
                // The last row cannot move down. For rows [A,B,C], index 0 gives [B,A,C], while
                // index 2 returns here because 3 equals 2 + 1.
                if (rowCount == moveRowIndex + 1)
                    return;
                SortRow curRow = sortRows[moveRowIndex];
                SortRow downRow = sortRows[moveRowIndex + 1];
                sortRows[moveRowIndex + 1] = curRow;
                sortRows[moveRowIndex] = downRow;

                if (selectSortFieldChangeHandler != null)
                {
                    selectSortFieldChangeHandler(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 获取SQL语句
        /// </summary>
        /// <returns></returns>
        public string GetSQLString()
        {
            // Builds a comma-separated list of "FieldName SortType" pairs in row order, without
            // the ORDER BY keyword. Two ascending rows FName and FNumber give "FName ASC,FNumber
            // ASC", and no rows give an empty string. Field names are inserted verbatim.
            StringBuilder sqlString = new StringBuilder();
            for (int i = 0; i < this.sortRows.Count(); i++)
            {
                SortRow row = this.sortRows[i];
                if (i > 0)
                {
                    sqlString.Append(",");
                }
                sqlString.Append(row.SortField.FieldName + " " + row.SortType.ToString());
            }
            return sqlString.ToString();
        }



        /// <summary>
        /// 将配置参数转换为JSON
        /// </summary>
        /// <returns></returns>
        private string GetJSONSetting()
        {
            // Each row becomes an object with a 1-based Sequence, the field name, the caption, and
            // SortType both as the enum value and as its name; SetJSONSetting reads back only
            // FieldName and SortType.
            JSONArray ja = new JSONArray();
            for (int i = 0; i < sortRows.Count; i++)
            {
                JSONObject jo = new JSONObject();
                SortRow fitem = sortRows[i];
                jo.Put("Sequence", i + 1);
                jo.Put("FieldName", fitem.SortField.FieldName);
                jo.Put("Caption", fitem.SortField.Caption);
                Enu_SortType sorttype = fitem.SortType;
                jo.Put("SortType", sorttype);
                jo.Put("SortTypename", sorttype.ToString());
                ja.Add(jo);
            }
            return ja.ToJSONString();
        }

        /// <summary>
        /// 设置字段参数（从JOSN格式数据中读取配置参数）。如果字段是当前可排序的字段，则添加至列表中
        /// </summary>
        /// <param name="strSetting"></param>
        private void SetJSONSetting(string strSetting)
        {
            // Existing rows are dropped first, and the change event fires once at the end even
            // when the string is empty.
            this.sortRows.Clear();
            if (!string.IsNullOrEmpty(strSetting))
            {
                JSONArray ja = new JSONArray(strSetting);
                for (int i = 0; i < ja.Count; i++)
                {
                    // Each array element is cast to Dictionary<string, object>, so the stored JSON
                    // must be an array of objects.
                    Dictionary<string, object> itemDict = (Dictionary<string, object>)ja[i];
                    // Fields are resolved against SortFields ignoring case, so entries whose field
                    // is not available for the current entities are dropped without error.
                    SortField sortField = GetSortField(DictionaryUtils.GetString(itemDict, "FieldName"));
                    // 如果字段排序条件在现有的排序字段集合中，则进行设置
                    if (sortField != null)
                    {
                        Enu_SortType sortType = Enu_SortType.ASC;
                        object sortTypeItem;
                        // A missing or null SortType falls back to ASC. Otherwise the value's text
                        // must parse as an integer, or int.Parse throws.
                        if (itemDict.TryGetValue("SortType", out sortTypeItem) && (sortTypeItem != null))
                        {
                            sortType =(Enu_SortType)int.Parse(sortTypeItem.ToString());
                        }
                        SortRow sortRow = new SortRow(sortField, sortType);
                        this.sortRows.Add(sortRow);
                    }
                }
            }
            if (selectSortFieldChangeHandler != null)
            {
                selectSortFieldChangeHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// 根据传入的列名返回对应的排序条件
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public SortField SortField(string fieldName)
        {
            // Searches only the chosen rows, with an exact case-sensitive name match, and gives
            // null for a field that is not chosen; GetSortField searches the available fields
            // instead.
            SortField sortField = this.sortRows.Where(v1 => v1.SortField.FieldName == fieldName).Select(v1 => v1.SortField).FirstOrDefault();
            return sortField;
        }

        /// <summary>
        /// 设置排序条件的排序方式
        /// </summary>
        /// <param name="selectRowIndex">选中的行</param>
        /// <param name="sortType">排序方式</param>
        public void SetSortRowSortType(int selectRowIndex, Enu_SortType sortType)
        {
            // Changes the direction of the row in place; out-of-range indexes are ignored, and
            // this method raises no change event.
            if (selectRowIndex < SortRows.Count && selectRowIndex >= 0)
            {
                SortRow row = SortRows[selectRowIndex];
                if (row != null)
                {
                    row.SortType = sortType;
                }
            
            }
        }

        /// <summary>
        /// 获取排序列（根据FieldName, 忽略大小写）
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public SortField GetSortField(string fieldName)
        {
            // Searches the entity-filtered SortFields, not the master list; gives the first
            // case-insensitive match, or null.
            return SortFields.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.FieldName, fieldName));
        }
        #endregion 

        #region Property

        /// <summary>
        /// 普通筛选依赖类发生变化时 如(实体)
        /// </summary>
        public event SortFieldListChangeHandler OnSortFieldListChange
        {
            add
            {
                // Delegate.Combine and Remove keep the handler in the NonSerialized field;
                // removing a handler that was never added leaves the chain as it was.
                sortFieldListChangeHandler = (SortFieldListChangeHandler)Delegate.Combine(sortFieldListChangeHandler, value);
            }
            remove
            {
                sortFieldListChangeHandler = (SortFieldListChangeHandler)Delegate.Remove(sortFieldListChangeHandler, value);
            }
        }

        /// <summary>
        /// 普通筛选设置发生改变的事件
        /// </summary>
        public event SortFieldListChangeHandler OnSelectSortFieldChange
        {
            add
            {
                selectSortFieldChangeHandler = (SortFieldListChangeHandler)Delegate.Combine(selectSortFieldChangeHandler, value);
            }
            remove
            {
                selectSortFieldChangeHandler = (SortFieldListChangeHandler)Delegate.Remove(selectSortFieldChangeHandler, value);
            }
        }

        /// <summary>
        /// 配置参数信息(设置参数时，需要先清除排序字段列表，再执行加载)
        /// </summary>
        public string Setting
        {
            // The getter serializes the current chosen rows; the setter replaces them through
            // SetJSONSetting.
            get 
            {
                return GetJSONSetting();
            }
            set 
            {
                SetJSONSetting(value);
            }
        }

        #endregion
    }
}
