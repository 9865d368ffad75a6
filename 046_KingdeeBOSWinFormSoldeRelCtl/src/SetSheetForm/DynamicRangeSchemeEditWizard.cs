/*
 * Opens a modal wizard scheme form to edit the scheme of a dynamic range and, if the user saves,
 * redraws that range on the template. EditScheme keeps the range model in a field, sends the first
 * scheme ID with the operation and an edit flag to the "CR_WizardScheme" client form, and
 * registers AfterEditRangeModelScheme as the close callback. The callback gets only dialog
 * arguments, so it depends on the stored model, and EditScheme must run before it.
 */
using System.Windows.Forms;
using Kingdee.BOS;
using Kingdee.BOS.Client.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.WinForm.GARTEDORCommon;
using Kingdee.BOS.MeldaRo.Enums;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    /// <summary>
    /// 启用报表向导动态区域设置模式后方案的保存和编辑处理类
    /// </summary>
    public class DynamicRangeSchemeEditWizard
    {
        /// <summary>
        /// Set by EditScheme and read back when the dialog closes.
        /// </summary>
        private DynamicRangeModel _rangeModel = null;

        /// <summary>
        /// 启动方案选择窗口编辑当前动态区域对象的方案
        /// </summary>
        /// <param name="rangeModel"></param>
        public void EditScheme(Context ctx, DynamicRangeModel rangeModel, string operation)
        {
            _rangeModel = rangeModel;

            XPFClientAppProxy proxy = new XPFClientAppProxy(ctx);
            JSONObject obj = new JSONObject();
            obj.Add("CustomOperation", operation);
            // Only the first wizard scheme ID is sent to the form, even though the later refill
            // uses the whole list.
            obj.Add("SchemeID", _rangeModel.WizardSchemeIds[0]);
            obj.Add("IsGUIEditScheme", true);
            ShowFormParameter showParam = new ShowFormParameter("CR_WizardScheme", "");
            showParam.InputData = obj;
            showParam.ShowFormType = ShowFormType.Modal;
            showParam.IsShowModel = true;
            showParam.ResizeMode = FormResizeMode.ParentFormSizeChanged;
            // Showing the form returns at once. The template is refreshed only in the callback,
            // after the dialog closes.
            proxy.ShowClientDynamicForm(showParam, AfterEditRangeModelScheme);
        }

        /// <summary>
        /// 编辑方案后在向导方案刷新展现类中获取最新编辑到的方案定义数据，并刷新展现到单据模板界面上
        /// </summary>
        /// <param name="dialogReturnArgs"></param>
        private void AfterEditRangeModelScheme(KDDialogReturnArgs dialogReturnArgs)
        {
            // 当值为OK时表示是保存方案
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK)
            {
                // Refills from every scheme ID with report type NONE, starting at the range's
                // original row and column. Any result other than OK leaves the template as it is.
                _rangeModel.FillTemplate(_rangeModel.WizardSchemeIds, GARTEDOREnums.enuReportType.NONE,
                    _rangeModel.StartRowIndex, _rangeModel.StartColumnIndex);
            }
        }
    }
}
