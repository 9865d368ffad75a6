/*
 * Copies the selected list rows in one step and saves the copies as drafts. It works only from a
 * list view and stops with a message when no row is selected. It copies the rows whose ids passed
 * the permission check and drafts them through the business data service. On success it shows its
 * own message and refreshes the list, unless a parameter forbids refreshing.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class BatchCopy : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new BatchCopy();
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult opResult = null;

            // Views that are not lists get a message, and the operation returns a null result.
            if (!(View is Kingdee.BOS.Core.List.IListView)) {
                View.ShowMessage(ResManager.LoadKDString("单据维护不支持批量复制!", "002012030003250", SubSystemType.BOS));
                return opResult;
            }
            if (ListView.CurrentSelectedRowInfo == null)
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                return opResult;
            }

            // PassIds holds the ids that passed permission checks. When it is null or empty,
            // nothing is copied and null is returned.
            if (PassIds != null && PassIds.Length > 0)
            {
                var listModel = ListView.Model;
                List<DynamicObject> copyResult = listModel.BatchCopy(PassIds.ToList(), false);

                opResult = BusinessDataServiceHelper.Draft(listModel.Context, listModel.BillBusinessInfo, copyResult.ToArray());
                if (opResult.IsSuccess)
                {
                    View.ShowMessage(ResManager.LoadKDString("批量复制成功!", "002012030003247", SubSystemType.BOS));

                    if (!ParameterUtils.GetForbidOpRefleshData(ListView))
                    {
                        ListView.Refresh();
                    }
                    // The success message has already been shown, so the framework's own result
                    // message is turned off.
                    opResult.IsShowMessage = false;
                }
            }

            return opResult;
        }
    }

}
