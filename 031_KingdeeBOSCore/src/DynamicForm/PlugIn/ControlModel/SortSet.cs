/*
 * Sort-setting control wrapper. Each of its three methods stores one value under a set-prefixed
 * property key in FormState, and no state is kept on the object.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class SortSet : Control
    {
        /// <summary>
        /// 设置 字段下拉
        /// </summary>
        /// <param name="SortFields"></param>
        public void SetSortFields(JSONArray SortFields)
        {
            // The field array for the drop-down is stored under setSortFields as passed.
            FormState.SetControlProperty(this.ControlAppearance, "setSortFields", SortFields);
        }

        /// <summary>
        /// 设置 实体下拉
        /// </summary>
        /// <param name="entities"></param>
        public void SetSelectEntities(string entities)
        {
            // Uses the same setSelectEntities key as the field show/hide and entity selection
            // controls.
            FormState.SetControlProperty(this.ControlAppearance, "setSelectEntities", entities);
        }

        /// <summary>
        /// 设置 显示内容
        /// </summary>
        /// <param name="SortRows"></param>
        public void SetSortRows(JSONArray SortRows)
        {
            // The rows to display are stored under setSortRows unchanged.
            FormState.SetControlProperty(this.ControlAppearance, "setSortRows", SortRows);
        }
    }
}
