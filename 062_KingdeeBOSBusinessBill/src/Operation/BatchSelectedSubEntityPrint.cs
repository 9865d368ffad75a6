/*
 * Sends a continuous note print of the sub-entity rows selected in a list straight to print rather
 * than to preview. ExecuteOperation stops on any of several failed checks: a non-list view or
 * model, no note-print flag, an empty selection, no rows the user may print, or no sub-entity in
 * the filter's selected entities. Only after all of these pass are the permitted keys handed to
 * DoAction. SetSelectEntry then gives each print job item its bill's selected entry ids and the
 * selection node derived from them.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 连续分录套打
    /// </summary>
    public class BatchSelectedSubEntityPrint : AbstractListPrintOperation
    {
        /// <summary>
        /// Same flags as the preview operation, but with the Print operation type.
        /// </summary>
        public BatchSelectedSubEntityPrint():base(PrintOperationType.Print,true,true) { }

        public override IFormOperation GetNewInstance()
        {
            return new BatchSelectedSubEntityPrint();
        }

        protected override IOperationResult ExecuteOperation()
        {
            // Null is returned whether the action ran or a check stopped it.
            IOperationResult ret = null;
            var requestData = new JSONObject();
            if (!(this.View is IListView))
            {
                return ret;
            }
            if (!(this.View.Model is IListModel))
            {
                return ret;
            }
            //必须是套打标识
            if (!IsNotePrint)
            {
                return ret;
            }
            //选择预览的数据
            if (ListView.SelectedRowsInfo.Count <= 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择要连续套打的记录.", "002012030003460", SubSystemType.BOS));
                return ret;
            }
            //取用户拥有打印权限的记录
            var allowPks = GetSelectedAllowPKs();
            // The permission filter can drop every selected row, for example when three rows are
            // selected and the user may print none of them.
            if (allowPks.Length == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有可以预览的数据,请您确认拥有该数据的打印权限。", "002012030003451", SubSystemType.BOS));
                return ret;
            }
            // Uses FirstOrDefault only as an existence test for a SubEntity among the selected
            // entities.
            if (ListView.Model.FilterParameter.SelectedEntities.FirstOrDefault(x=>x.EntityType==BOSEnums.Enum_EntityType.SubEntity) == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("列表选择数据中不存在子单据体，请在过滤方案中勾选对应的子单据体", "00215177030031637", SubSystemType.BOS));
                return ret;
            }
            DoAction(allowPks);
            return ret;
        }

        protected override void SetSelectEntry(PrintJobItem printJobItem)
        {
            // A blank or whitespace bill id leaves the item without entry ids or a root node.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(printJobItem.BillId))
            {
                return;
            }
            // The order matters: GenerateListViewSelectNode reads the entry ids just assigned.
            printJobItem.SelectedEtyIds = GetSelectedEtyIds(printJobItem.BillId);
            printJobItem.RootNode = GenerateListViewSelectNode(printJobItem.BillId, printJobItem.SelectedEtyIds);
        }
    }
}
