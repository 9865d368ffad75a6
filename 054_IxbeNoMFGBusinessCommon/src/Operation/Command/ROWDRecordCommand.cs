/*
 * Opens the write-down record form PLN_ROWriteDownRecord for the entry rows selected in a list. It
 * passes the list's bill form id and the selected entry keys as custom parameters.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.Operation.Command
{
    public class ROWDRecordCommand : AbstractOperationCommand
    {
        public override IOperationCommand GetNewInstance()
        {
            return new ROWDRecordCommand
            {
            };
        }

        public override bool Execute()
        {
            bool isRun = true;

            ROWDRecordQuery(ref isRun);

            return isRun;
        }
        private void ROWDRecordQuery(ref bool isRun)
        {
            // A view that is not a list stops the run without a message.
            if (!(this.View is IListView))
            {
                isRun = false;
                return;

            }
            var listView = this.View as IListView;
            var eIds = listView.SelectedRowsInfo.GetEntryPrimaryKeyValues();
            // An empty selection, or any selected row without an entry key, aborts the run with a
            // message.
            if (ListUtils.IsEmpty(listView.SelectedRowsInfo) ||
               eIds.Any(w => ObjectUtils.IsNullOrEmptyOrWhiteSpace(w))
               )
            {
                View.ShowMessage(ResManager.LoadKDString("请至少选择一条数据进行查询！", "015098000012775", SubSystemType.MFG));
                isRun = false;
                return;
            }

            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "PLN_ROWriteDownRecord";
            //入参
            param.CustomComplexParams.Add("BizFormIdForQueryWDRecord", this.View.BillBusinessInfo.GetForm().Id);//单据实体对应的FormId
            // Only the entry keys are passed; the header keys of the selected rows are not sent.
            param.CustomComplexParams.Add("BizEIdsForQueryWDRecord", eIds);//单据分录内码集合
            View.ShowForm(param);
        }
    }
}
