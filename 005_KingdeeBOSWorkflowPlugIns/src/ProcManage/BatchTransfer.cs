/*
 * Dialog plug-in for a batch hand-over. It shows the sending user passed in by the caller, checks
 * the receiver chosen on OK, and hands that receiver back to the parent window. The sender id is
 * stored once in AfterBindData and read again in ButtonClick to reject a receiver who is the same
 * as the sender.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// 批量移交插件
    /// </summary>
    [HotUpdate, Description("批量移交")]
    public class BatchTransfer : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Sender id read from the caller's "BatchTransfer_UserId" parameter. It stays 0 when the
        /// parameter is absent or not numeric, and a receiver id of 0 is already rejected earlier
        /// as missing.
        /// </summary>
        private long userId;
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.userId = ObjectUtils.Object2Int64(this.View.OpenParameter.GetCustomParameter("BatchTransfer_UserId"), 0L);
            this.Model.SetValue("FUserId", this.userId);
            base.View.UpdateView("FUserId");
        }
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FUserId"))
            {
                e.IsShowUsed = false;
            }
        }
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnOK"))
            {
                DynamicObject dynamicObject = this.Model.GetValue("FReceiverId") as DynamicObject;
                // The receiver id is the first property of the selected data object. No selection
                // gives 0, which the next check reports as a missing receiver.
                long num = (dynamicObject == null) ? 0L : ObjectUtils.Object2Int64(dynamicObject[0], 0L);
                bool noReceiver = num == 0L;
                if (noReceiver)
                {
                    base.View.ShowErrMessage(ResManager.LoadKDString("接收人不能为空！", "00215573030049970", SubSystemType.WORKFLOW, new object[0]), "", MessageBoxType.Notice);
                }
                else
                {
                    bool sameAsSender = this.userId == num;
                    if (sameAsSender)
                    {
                        base.View.ShowErrMessage(ResManager.LoadKDString("移交人和接收人不能相同！", "00215573000010368", SubSystemType.WORKFLOW, new object[0]), "", MessageBoxType.Notice);
                    }
                    else
                    {
                        // The whole receiver object, not just its id, goes back to the parent, and
                        // closing afterwards ends the dialog.
                        base.View.ReturnToParentWindow(dynamicObject);
                        base.View.Close();
                    }
                }
            }
            else
            {
                bool isCancel = StringUtils.EqualsIgnoreCase(e.Key, "FBtnCancel");
                if (isCancel)
                {
                    base.View.Close();
                }
            }
        }
    }
}
