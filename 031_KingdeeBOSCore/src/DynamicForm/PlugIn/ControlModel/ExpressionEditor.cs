using Kingdee.BOS.Core.Metadata;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 表达式编辑器
    /// </summary>
    public class ExpressionEditor : Control
    {

        /// <summary>
        /// 加载表达式内容
        /// </summary>
        /// <param name="xml"></param>
        public void SetData(string xml)
        {
            // Each setter sends one named property to the editor through the form state. The names
            // are matched on the receiving side, so they must not change.
            this.FormState.SetControlProperty(this.ControlAppearance, "setData", xml);
        } // method end

        /// <summary>
        /// 设置节点数据
        /// </summary>
        /// <param name="items"></param>
        public void SetNodeStore(List<ExpPreItemNode> items)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "setNodeStore", items);
        } // method end

        /// <summary>
        /// 设置项数据
        /// </summary>
        /// <param name="items"></param>
        public void SetItemStore(List<ExpPreItemNode> items)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "setItemStore", items);
        } // method end

        /// <summary>
        /// 设置运算类型数据
        /// </summary>
        /// <param name="items"></param>
        public void SetOperatorStore(List<ExpPreItemNode> items)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "setOperatorStore", items);
        } // method end

        /// <summary>
        /// 设置函数数据
        /// </summary>
        /// <param name="items"></param>
        public void SetFunctionStore(List<ExpPreItemNode> items)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "setFunctionStore", items);
        } // method end

         /// <summary>
        /// 设置配置数据
        /// </summary>
        /// <param name="store"></param>
        public void SetStore(ExpConfigData store)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "setStore", store);
        } // method end
    }
}
