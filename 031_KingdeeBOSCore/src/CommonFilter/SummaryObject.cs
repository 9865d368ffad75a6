/*
 * Keeps the state of a group-and-summarize setting: the list of fields that may be summarized and
 * the ordered list of fields chosen for grouping, each with display scales. Changes to the
 * available list raise OnSummaryFieldListChange and changes to the chosen list raise
 * OnSelectSummaryFieldChange, so a listener can refresh itself. Assigning Setting restores a saved
 * choice from JSON by looking each name up in the available list, so that list has to be filled
 * first. GetSQLString and the JSON getters read the state back out, and SummaryField is the item
 * type held in both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
	/// (分组汇总)汇总对象
	/// </summary>
	[Serializable()]
	public class SummaryObject
	{
        private List<SummaryField> summaryFieldList; // 供选择的所有汇总字段列表
        /// <summary>
        /// Setting adds the very instances found in summaryFieldList to this list, so a scale value
        /// changed through one list is seen through the other.
        /// </summary>
        private List<SummaryField> summaryRows; // 已选择进行分组汇总的记录
        // 值变更事件
        [field: NonSerializedAttribute()]
        public event SummaryFieldListChangeHandler OnSummaryFieldListChange = null;
        /// <summary>
        /// Both events are NonSerialized, so a deserialized instance starts with no subscribers and
        /// the raise calls are skipped.
        /// </summary>
        [field: NonSerializedAttribute()]
        public event SummaryFieldListChangeHandler OnSelectSummaryFieldChange = null;

        public List<SummaryField> SummaryFieldList
        {
            get { return summaryFieldList; }
            set
            {
                summaryFieldList = value;
                if (OnSummaryFieldListChange != null)
                    OnSummaryFieldListChange(this, new EventArgs());
            }
        }
        public List<SummaryField> SummaryRows
        {
            get { return summaryRows; }
            set
            {
                summaryRows = value;
                if (OnSelectSummaryFieldChange != null)
                    OnSelectSummaryFieldChange(this, new EventArgs());
            }
        }
        public SummaryObject()
        {
            summaryFieldList = new List<SummaryField>();
            summaryRows = new List<SummaryField>();
        }
        public void AddSummaryFieldList(LocaleValue caption, string fieldName)
        {
            summaryFieldList.Add(new SummaryField(caption, fieldName));
            if (OnSummaryFieldListChange != null)
                OnSummaryFieldListChange(this, new EventArgs());
        }

        public void AddSummaryFieldList(SummaryField field)
        {
            summaryFieldList.Add(field);
            if (OnSummaryFieldListChange != null)
                OnSummaryFieldListChange(this, new EventArgs());
        }

        /// <summary>
        /// Each Add overload raises OnSummaryFieldListChange once, so adding a whole list gives a
        /// single notification.
        /// </summary>
        public void AddSummaryFieldList(List<SummaryField> field)
        {
            this.summaryFieldList.AddRange(field);
            if (OnSummaryFieldListChange != null)
                OnSummaryFieldListChange(this, new EventArgs());
        }

        /// <summary>
        /// A linear search that matches names through StringUtils.EqualsIgnoreCase. It returns the
        /// first match, or null when none is found, and SetJSONSetting relies on that null to drop
        /// unknown names.
        /// </summary>
        public SummaryField GetField(string fieldName)
        {
            foreach (var field in summaryFieldList)
            {
                if (StringUtils.EqualsIgnoreCase(field.FieldName, fieldName))
                    return field;
            }
            return null;
        }
		/// <summary>
        /// 获取所有的可汇总的字段
		/// </summary>
        /// <returns></returns>
		public JSONArray GetAllSummaryFields()
		{
			JSONArray jArr = new JSONArray();
			foreach(var field in summaryFieldList)
			{
				jArr.Add(field.ToJSONObject());
			}
			return jArr;
		}

        /// <summary>
        /// 获取当前已选择值
        /// </summary>
        /// <returns></returns>
        public JSONArray GetSummaryFields()
		{
			// Serializes the chosen rows in their current order, the order that the add and move
			// methods set.
			JSONArray jArr = new JSONArray();
			foreach (var field in SummaryRows)
			{
				jArr.Add(field.ToJSONObject());
			}
			return jArr;
		}

		/// <summary>
		/// 添加选中字段
		/// </summary>
		/// <param name="summaryField"></param>
        public void AddSelectRow(SummaryField summaryField)
        {
            summaryRows.Add(summaryField);
            if (OnSelectSummaryFieldChange != null)
                OnSelectSummaryFieldChange(this, new EventArgs());
        }
        /// <summary>
        /// AddRange raises one event for the whole batch rather than one per field.
        /// </summary>
        public void AddSelectRow(List<SummaryField> summaryField)
        {
            summaryRows.AddRange(summaryField);
            if (OnSelectSummaryFieldChange != null)
                OnSelectSummaryFieldChange(this, new EventArgs());
        }
		/// <summary>
		/// 删除选中字段
		/// </summary>
		/// <param name="summaryField"></param>
        public void DeleteSelectRow(SummaryField summaryField)
        {
            // List.Remove matches by Equals, which SummaryField does not override, so only this
            // exact instance is removed, and only its first occurrence; the event fires even when
            // nothing was removed.
            summaryRows.Remove(summaryField);
            if (OnSelectSummaryFieldChange != null)
                OnSelectSummaryFieldChange(this, new EventArgs());
        }
        /// <summary>
        /// 清除所有已选择记录
        /// </summary>
        public void DeleteSummaryRows()
        {
            // Clears the current list in place, so any other holder of the same list sees it
            // emptied.
            SummaryRows.Clear();
            if (OnSelectSummaryFieldChange != null)
                OnSelectSummaryFieldChange(this, new EventArgs());
        }
        /// <summary>
        /// 清除所有数据
        /// </summary>
        public void ClearAll()
        {
            // Going through the setters replaces both lists instead of clearing them and raises
            // each change event once.
            SummaryFieldList = new List<SummaryField>();
            SummaryRows = new List<SummaryField>();
        }

        public void MoveUpSelectRow(int moveRowIndex)
        {
            // Swaps the row with the one above it. Index 0, a negative index, an index past the
            // end, or a list of fewer than two rows leaves the list unchanged and raises no event.
            // Example: rows A,B,C with index 2 become A,C,B.
            if (moveRowIndex < 0)
            {
                return;
            }
            int count = summaryRows.Count();
            if (count > 1 && moveRowIndex > 0)
            {
                if (count <= moveRowIndex)
                {
                    return;
                }
                SummaryField oldsummaryField = summaryRows[moveRowIndex];
                SummaryField newsummaryField = summaryRows[moveRowIndex - 1];
                summaryRows[moveRowIndex - 1] = oldsummaryField;
                summaryRows[moveRowIndex] = newsummaryField;
                if (OnSelectSummaryFieldChange != null)
                    OnSelectSummaryFieldChange(this, new EventArgs());

            }
        }
        /// <summary>
        /// 下移一行
        /// </summary>
        /// <param name="moveRowIndex"></param>
        public void MoveDownloadSelectRow(int moveRowIndex)
        {
            // Swaps the row with the one below it. The last index, a negative or out-of-range
            // index, or a list of fewer than two rows changes nothing and raises no event.
            // Example: rows A,B,C with index 0 become B,A,C.
            if (moveRowIndex < 0)
            {
                return;
            }
            int count = summaryRows.Count();
            if (count > 1 && count > moveRowIndex)
            {
                if (count == moveRowIndex + 1)
                {
                    return;
                }
                SummaryField oldsummaryField = summaryRows[moveRowIndex];
                SummaryField newsummaryField = summaryRows[moveRowIndex + 1];
                summaryRows[moveRowIndex + 1] = oldsummaryField;
                summaryRows[moveRowIndex] = newsummaryField;
                if (OnSelectSummaryFieldChange != null)
                    OnSelectSummaryFieldChange(this, new EventArgs());

            }
        }

        public string GetSQLString()
        {
            // Joins the chosen FieldName values with commas and then drops the trailing comma:
            // rows A and B give "A,B", and no rows give an empty string.
            string names = "";
            foreach (var sum in SummaryRows)
            {
                names += sum.FieldName + ",";
            }
            if (names.Length > 0)
            {
                names = names.Substring(0, names.Length - 1);
            }
            return names;

        }

        private void SetJSONSetting(string strSetting)
        {
            // This clear raises no event; each row found below raises one event through
            // AddSelectRow.
            summaryRows.Clear();
            if (!string.IsNullOrEmpty(strSetting))
            {
                var jArr = new JSONArray(strSetting);
                for (int i = 0; i < jArr.Count; i++)
                {
                    var jSummaryRow = (Dictionary<string, object>)jArr[i];
                    var findField = this.GetField(DictionaryUtils.GetString(jSummaryRow, "FieldName"));
                    object tempMinScale, tempMaxScale;

                    // Scale values are written onto the field found in the available list, so that
                    // shared instance changes. A missing or null scale keeps the field's previous
                    // value.
                    if (findField != null && jSummaryRow.TryGetValue("MinScale", out tempMinScale) && tempMinScale != null)
                    {
                        int min = Convert.ToInt32(tempMinScale);
                        findField.MinScale = min;
                    }
                    if (findField != null && jSummaryRow.TryGetValue("MaxScale", out tempMaxScale) && tempMaxScale != null)
                    {
                        int max = Convert.ToInt32(tempMaxScale);
                        findField.MaxScale = max;
                    }
                    // Names with no match in the available list are dropped without notice.
                    if (findField != null)
                        AddSelectRow(findField);
                }
            }
        }

        /// <summary>
        /// Write-only: assigning a JSON array string replaces the chosen rows, and null or empty
        /// text leaves them empty.
        /// </summary>
        public string Setting
        {
            set
            {
                SetJSONSetting(value);
            }
        }
	}

	/// <summary>
	/// 汇总字段
	/// </summary>
    [Serializable()]
    public class SummaryField
	{
		/// <summary>
		/// 字段标题
		/// </summary>
		public LocaleValue Caption { get; set; }
        public string Key { get; set; }
		/// <summary>
		/// 字段名
		/// </summary>
		public string FieldName { get; set; }
        public string DisplayFieldName { get; set; }
        /// <summary>
        /// 实体的标识
        /// </summary>
        public string EntityKey { get; set; }
        /// <summary>
        /// 实体的名称
        /// </summary>
        public LocaleValue EntityName { get; set; }
        /// <summary>
        /// 最小精确位数
        /// </summary>
        public int MinScale { get; set; }
        /// <summary>
        /// 最大精确位数
        /// </summary>
        public int MaxScale { get; set; }

        /// <summary>
        /// 显示显示精度
        /// </summary>
        public bool ShowScale { get; set; }
        public SummaryField()
        {
        }
		/// <summary>
		/// SupportGroup starts at 0 here; the parameterless constructor leaves it at the int
		/// default, which is also 0.
		/// </summary>
		public SummaryField(LocaleValue caption, string fieldName)
		{
			this.Caption = caption;
			this.FieldName = fieldName;
			this.SupportGroup = 0;
		}
        public SummaryField(LocaleValue caption, string fieldName,String displayFieldname)
        {
            this.Caption = caption;
            this.FieldName = fieldName;
            this.DisplayFieldName = displayFieldname;
            this.SupportGroup = 0;
        }
        /// <summary>
        /// 分组方式
        /// </summary>
        public int SupportGroup { get; set; }

        public JSONObject ToJSONObject()
        {
            JSONObject jObj = new JSONObject();
            // With an entity name, the caption reads as entity name, a hyphen, then field caption,
            // for example "Order-Amount".
            if (EntityName != null)
            {
                // A null Caption throws here.
                jObj.Put("Caption", EntityName.ToString() + "-" + Caption.ToString());
            }
            else
            {
                jObj.Put("Caption", Caption.ToString());
            }
            jObj.Put("MinScale", this.MinScale);
            jObj.Put("MaxScale", this.MaxScale);
            jObj.Put("FieldName", this.FieldName);
            // The entity key is upper-cased with the invariant culture; a null key stays null.
            jObj.Put("EntityKey", this.EntityKey == null ? null : this.EntityKey.ToUpperInvariant());
            // SupportGroup is written as a string, for example "0", while the scales are written
            // as numbers.
            jObj.Put("SupportGroup", this.SupportGroup.ToString());
            return jObj;

        }
        public string toString()
        {
            return (string)Caption;
        }
        public Field Field { get; set; }

	}
}
