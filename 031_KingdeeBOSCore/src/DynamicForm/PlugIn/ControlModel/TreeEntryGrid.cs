/*
 * Extends the entry grid with three tree-row operations. Each builds a JSON object keyed by row
 * index and passes it to FormState.PreInvokeControlMethod under a fixed method name. All three are
 * virtual, so a subclass can change the payload or the method name.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 树形表格控件
    /// </summary>
    public class TreeEntryGrid : EntryGrid
    {

        /// <summary>
        /// 更新行类型
        /// </summary>
        /// <param name="rowIndex">行索引</param>
        /// <param name="value">值。类型，按照枚举值确定</param>
        public virtual void UpdateRowType(int rowIndex, int value)
        {
            //增加客户端方法，更新值
            string clientActionName = "updateRowType";
            // The payload holds two entries, row and value.
            JSONObject param = new JSONObject();

            // The row index is not range-checked here.
            param["row"] = rowIndex;
            // Any int passes; its meaning comes from the enumeration named in the parameter doc.
            param["value"] = value;

            // Goes through PreInvokeControlMethod, whereas the other controls in this namespace
            // use InvokeControlMethod.
            FormState.PreInvokeControlMethod(this.ControlAppearance, clientActionName, param);

        }

        /// <summary>
        /// 展开行
        /// </summary>
        /// <param name="rowIndex"></param>
        public virtual void ExpandedRow(int rowIndex)
        {
            string clientActionName = "expandedNode";
            JSONObject param = new JSONObject();

            // Only the row index is sent; expanding carries no other data.
            param["row"] = rowIndex;
            FormState.PreInvokeControlMethod(this.ControlAppearance, clientActionName, param);
        }

        /// <summary>
        /// 关闭行
        /// </summary>
        /// <param name="rowIndex"></param>
        public virtual void CollapsedRow(int rowIndex)
        {
            string clientActionName = "collapsedNode";
            JSONObject param = new JSONObject();

            param["row"] = rowIndex;
            // Same payload shape as ExpandedRow, but it targets collapsedNode.
            FormState.PreInvokeControlMethod(this.ControlAppearance, clientActionName, param);
        }

    }
}
