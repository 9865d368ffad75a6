/*
 * List plug-in that blocks creating or copying field mapping records from the toolbar. It cancels
 * the click and shows a notice saying the standard model must be used.
 */
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    /// <summary>
    /// 制造字段映射模型列表插件
    /// </summary>
    [Description("制造字段映射模型列表插件")]
    public class BillFieldLinkList : AbstractListPlugIn
    {

        #region 表格页面事件处理
        /// <summary>
        /// 按钮事件处理，控制不能新建、复制，需使用标准模型
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            switch (e.BarItemKey)
            {
                // All three new-record button keys share one cancel path and one message.
                case "tbNew_MFG":
                case "tbNew":
                case "tbSNew":
                    e.Cancel = true;
                    // The notice text is loaded by resource id through ResManager, so a localized
                    // string is shown.
                    this.View.ShowErrMessage(ResManager.LoadKDString("不支持新增，请使用标准模型!", "015065030040519", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    break;
                // Copy is blocked in the same way but with its own message.
                case "tbCopy":
                    e.Cancel = true;
                    this.View.ShowErrMessage(ResManager.LoadKDString("不支持复制，请使用标准模型!", "015065030040520", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    break;
                // Any other toolbar button runs normally after the base handling.
                default:
                    break;
            }
        }
        #endregion
    }
}
