/*
 * Carries backflush data from whoever opened the list to its delete operation. OnLoad reads the
 * BackFlushEntryData open parameter. BeforeDoOperation passes it to Delete as the
 * DicBackFlushEntryData option variable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 制造业务冲突记录列表插件
    /// </summary>
    [Description("制造业务冲突记录列表插件")]
    public class MFG_BusinessConflictList : AbstractListPlugIn
    {
        /// <summary>
        /// 倒冲差异相关数据用于删除时回退差异
        /// </summary>
        private Dictionary<string, DynamicObjectCollection> dicEntryDataLst = new Dictionary<string, DynamicObjectCollection>();

        #region VIEW_EVENT

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The "as" cast gives null when the parameter is missing or of another type. That null
            // replaces the empty dictionary from the field initializer, so Delete then receives
            // null.
            dicEntryDataLst = this.View.OpenParameter.GetCustomParameter("BackFlushEntryData") as Dictionary<string, DynamicObjectCollection>;
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                // Only Delete gets the data; all other operations pass nothing.
                case "DELETE":  // 记录删除
                    e.Option.SetVariableValue("DicBackFlushEntryData", this.dicEntryDataLst);  // 删除操作把倒冲差异相关数据带过去
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
