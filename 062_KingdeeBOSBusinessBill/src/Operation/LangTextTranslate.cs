/*
 * Opens the multi-language text translation form for the selected rows, whether the operation runs
 * in batch or for a single id. Both paths go through ShowLangTextTranslateForm and return null.
 * The operation's LangTextTranslateParameter is stored in the view session under its type name
 * while the dialog is open and cleared when the dialog closes.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 多语文本翻译
    /// </summary>
    public class LangTextTranslate : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 获取新的操作实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new LangTextTranslate();
        }

        /// <summary>
        /// 批量执行
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            ShowLangTextTranslateForm(null);

            return null;
        }

        /// <summary>
        /// 单个执行
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            // The Id argument is not read inside ShowLangTextTranslateForm, so the rows come from
            // SelectedRows in both paths.
            ShowLangTextTranslateForm(Id);

            return null;
        }

        /// <summary>
        /// 统一显示打开多语文本翻译界面
        /// </summary>
        /// <param name="Id">当前选择的行主键Id</param>
        private void ShowLangTextTranslateForm(object Id)
        {
            // An empty selection shows a warning and opens nothing.
            if (this.SelectedRows.IsEmpty())
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BASE));
                return;
            }
            LangTextTranslateParameter parameter = this.FormOperation.Parmeter as LangTextTranslateParameter;
            var destForm = this.View.BillBusinessInfo.GetForm();

            var showParam = new DynamicFormShowParameter
            {
                FormId = "BAS_LangTextTranslate",
                Caption = string.Format(ResManager.LoadKDString("多语言文本翻译-{0}", "002012030024501", SubSystemType.BASE), destForm.Name),
                Width = 640,
                Height = 400
            };
            // The target form id is the parameter's ObjectId when a parameter is present and its
            // ObjectId is non-blank; otherwise it is the bill's own form id.
            showParam.CustomParams.Add("LangTextTranslateFormId", (parameter != null && !string.IsNullOrWhiteSpace(parameter.ObjectId)) ? parameter.ObjectId : destForm.Id);
            // The selected primary keys go as one comma-joined string, such as "10,11".
            showParam.CustomParams.Add("PrimaryKeyValue", string.Join(",", this.SelectedRows.GetPrimaryKeyValues()));
            this.View.Session[typeof(LangTextTranslateParameter).Name] = parameter;
            this.View.ShowForm(showParam, (FormResult r) =>
            {
                // Clearing the session entry on close keeps a later run from picking up this run's
                // parameter. A null parameter is stored and cleared the same way.
                this.View.Session[typeof(LangTextTranslateParameter).Name] = null;
            });
        }
    }
}
