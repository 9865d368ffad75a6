/*
 * Turns a list of format conditions into a JSON array and sets it as the "format" custom property
 * of an expandable list control. Each condition becomes one JSON object holding its row, an
 * optional column and list index, and its field state.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.PlugIn.ControlModel
{
    public class MobileExpandableListView : Control
    {
        /// <summary>
        /// A null list leaves the property untouched. An empty list still sets an empty array.
        /// </summary>
        public void setFormat(List<Metadata.MobileFormatCondition> ListCondition)
        {
            if (ListCondition != null)
            {
                SetCustomPropertyValue("format", GetFormatArray(ListCondition));
            }
        }

        /// <summary>
        /// Builds one JSON object per condition, in list order, so the array's positions match the
        /// input list.
        /// </summary>
        private JSON.JSONArray GetFormatArray(List<Metadata.MobileFormatCondition> ListCondition)
        {
            JSON.JSONArray jsonArray = new JSON.JSONArray();
            foreach (var condition in ListCondition)
            {
                JSON.JSONObject snapshot = new JSON.JSONObject();
                snapshot.Put("row", condition.Row);
                // The col entry is written only when the condition is not row-wide and has a key.
                // A condition applied to the whole row therefore carries only its row, and the
                // styling covers that row.
                if (!condition.ApplayRow && !Util.ObjectUtils.IsNullOrEmpty(condition.Key))
                {
                    snapshot.Put("col", condition.Key);
                }
                // The expandableListViewIndex entry is written only when the index is non-empty,
                // so it is omitted for lists with no nested index.
                if (!Util.ObjectUtils.IsNullOrEmpty(condition.ExpandableListViewIndex))
                {
                    snapshot.Put("expandableListViewIndex", condition.ExpandableListViewIndex);
                }
                // The value entry always holds the state that the condition itself computes for
                // the field.
                snapshot.Put("value", condition.GetListViewFieldState());
                jsonArray.Add(snapshot);
            }
            return jsonArray;
        }
    }
}
