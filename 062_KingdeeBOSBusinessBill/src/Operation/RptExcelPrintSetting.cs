/*
 * Opens the NoteTemplateSetup form as a child of the current page. After that form returns, the
 * user is told that Excel printing is now set if the form reports it saved. When the current
 * form's element type is 900, the custom parameter IsForReportExcelPrint=1 is also passed to the
 * setup form.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;

using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 报表excel格式化设置
    /// </summary>
    [Description("报表excel格式化设置")]
    [Kingdee.BOS.Util.HotUpdate]
    public class RptExcelPrintSetting: AbstractDynamicFormOperation
    {
        /// <summary>
        /// 实例化操作
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new RptExcelPrintSetting();
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            // The returned result stays null, and the outcome reaches the user only through the
            // callback's message.
            IOperationResult result = null;
            JSONObject sourceData = new JSONObject();
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.ParentPageId = this.View.PageId;
            if (this.View.BusinessInfo.GetForm().ElementType == 900)
            {
                showParameter.CustomParams.Add("IsForReportExcelPrint", "1");
            }
            showParameter.FormId = "NoteTemplateSetup";
            this.View.ShowForm(showParameter, delegate (FormResult ret)
            {
                Dictionary<string, object> formResult = ret.ReturnData as Dictionary<string, object>;
                if(formResult != null)
                {
                    object saved;
                    // A notice appears only when ReturnData is a dictionary whose Saved value
                    // converts to true. A missing key leaves saved null, and nothing is shown.
                    formResult.TryGetValue("Saved", out saved);
                    if(saved != null &&  ObjectUtils.Object2Bool(saved,false))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("打印类型已设置为Excel打印。如需使用套打，请到【选项】-【套打】-【套打设置】中重新设置套打模板并保存。", "00215177000005425", Kingdee.BOS.Resource.SubSystemType.PROD, new object[0]), MessageBoxType.Notice);
                    }
                }
            });
            return result;
        }
    }
}
