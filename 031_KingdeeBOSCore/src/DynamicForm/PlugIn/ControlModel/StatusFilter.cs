using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 状态栏控件
    /// </summary>
    public class StatusFilter : Control
    {

        /// <summary>
        /// 设置字段的来源
        /// 如【{ "EntityId": "PUR_PurchaseOrder", "NumberField": "BillNo","NameField": "billno"}】接收一个数组
        /// </summary>
        /// <param name="statusFields"></param>
        public void SetStatusFields(JSONArray statusFields)
        {
            // Each array item names an entity with its number and name fields, as in the summary
            // example.
            FormState.SetControlProperty(this.ControlAppearance, "setStatusFields", statusFields);
        }

        /// <summary>
        /// 设置值来源字段，和需要显示的字段
        /// </summary>
        /// <param name="statusValues">
        /// {"EntityId":"SEC_User",
        /// "ValueField":"字段标识",
        /// "ShowValue":"{@Name}",
        /// "DialogId":"界面标识"
        /// }     
        /// </param>
        public void SetStatusValues(JSONArray statusValues)
        {
            // This key starts with a capital S, unlike "setStatusFields", and it is sent exactly
            // as written.
            FormState.SetControlProperty(this.ControlAppearance, "SetStatusValues", statusValues);
        }

    }
}
