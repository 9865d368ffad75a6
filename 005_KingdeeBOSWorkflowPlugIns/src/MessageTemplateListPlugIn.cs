/*
 * Shows readable scene names in the message-template list and blocks certain operations on a fixed
 * set of records. Cell formatting swaps the stored FSCENE code for its MsgScene description when
 * one exists. Before any of six listed operations runs, each selected row's primary key is checked
 * against hard-coded IDs. The first match shows a warning and cancels the operation for the whole
 * selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Msg;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 工作流消息模板列表插件
    /// </summary>
    [Description("工作流消息模板列表插件"), HotUpdate]
    public class MessageTemplateListPlugIn : AbstractListPlugIn
    {
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            base.FormatCellValue(args);
            // Upper-casing the header name makes the column match ignore case.
            if (args.Header.FieldName.ToUpper().Equals("FSCENE"))
            {
                string scene = ObjectUtils.Object2String(args.Value);
                // The map is fetched on every formatted FSCENE cell. Keys are compared with the
                // stored value as a string, so an empty or unknown code keeps its raw text.
                Dictionary<string, string> dic = EnumHelper.GetEnumAllValueDescs<MsgScene>();
                if (dic.ContainsKey(scene))
                {
                    // Only the displayed text changes; args.Value itself is left as stored.
                    args.FormateValue = dic[scene];
                }
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // 禁止操作预置数据
            if (e.Operation.FormOperation.Operation == "UnAudit" ||
                e.Operation.FormOperation.Operation == "Audit" ||
                e.Operation.FormOperation.Operation == "Delete" ||
                e.Operation.FormOperation.Operation == "Submit" ||
                e.Operation.FormOperation.Operation == "CancelAssign" ||
                e.Operation.FormOperation.Operation == "Forbid")
            {
                string oprName = e.Operation.FormOperation.OperationName.ToString();
                List<Int64> preItems = new List<Int64>() { 99990, 99991, 99992, 99993, 99994, 99995 };
                foreach (var item in this.ListView.SelectedRowsInfo)
                {
                    // A key that cannot be converted becomes 0, which is not in the list, so that
                    // row never blocks the operation.
                    var id = ObjectUtils.Object2Int64(item.PrimaryKeyValue, 0);
                    if (preItems.Contains(id))
                    {
                        string msg = string.Format(ResManager.LoadKDString("存在系统预置数据，不能{0}。", "00215573030044659", SubSystemType.WF), oprName);
                        this.View.ShowWarnningMessage(msg, "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                        // Cancelling and then breaking shows a single warning and skips the
                        // remaining rows.
                        e.Cancel = true;
                        break;
                    }
                }
            }
        }
    }
}
