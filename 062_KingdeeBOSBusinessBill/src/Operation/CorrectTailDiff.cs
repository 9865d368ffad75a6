/*
 * Runs a tail-difference correction on the bill open in a bill view. Views that are not bill views
 * get a warning. The bill must already have a primary key; if it does, its data object is sent to
 * ConvertServiceHelper.CorrectTailDiff with the Submit type. Failure messages are collected and
 * shown; success shows a confirmation whose OK button refreshes the view. Every path returns null.
 */
namespace Kingdee.BOS.Business.Bill.Operation
{
    using System.Text;
    using Kingdee.BOS.Core.Bill;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Metadata.ConvertElement;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.ServiceHelper;

    public class CorrectTailDiff : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new CorrectTailDiff();
        }

        protected override IOperationResult ExecuteOperation()
        {
            if (!(this.View is IBillView))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString(
                    "只能在单据维护页面进行尾差矫正操作。",
                    "00215177030032321", SubSystemType.BOS), "");
                return null;
            }
            // A null primary key means the bill has not been saved, which falls through to the
            // save-first message at the end.
            if ((this.View as IBillView).Model.GetPKValue() != null)
            {
                IOperationResult operationResult = ConvertServiceHelper.CorrectTailDiff(
                    this.View.Context,
                    TailDiffType.Submit, 
                    new DynamicObject[]
                        {
                            this.View.Model.DataObject
                        },
                    this.View.BusinessInfo);
                if (!operationResult.IsSuccess)
                {
                    // One line per operate-result message, joined into a single message box.
                    var instance = new StringBuilder();
                    foreach (var info in operationResult.OperateResult)
                    {
                        instance.AppendLine(info.Message);
                    }
                    this.View.ShowMessage(instance.ToString());
                }
                else
                {
                    this.View.ShowMessage(
                        ResManager.LoadKDString("尾差矫正成功，点击确定更新页面。",
                        "00215177030032320", SubSystemType.BOS), 
                        MessageBoxOptions.OK,delegate
                            {
                                // The view is reloaded only after the user confirms, so corrected
                                // values are not shown until then.
                                this.View.UpdateView();
                            },
                        "");
                }
                return null;
            }
            this.View.ShowMessage(ResManager.LoadKDString(
                "请先保存后执行此项操作。",
                "002012030003418", SubSystemType.BOS));
            return null;
        }
    }
}
