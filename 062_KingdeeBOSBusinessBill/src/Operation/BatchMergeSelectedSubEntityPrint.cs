/*
 * Merge-prints, in a list, only the selected sub-entity rows. It uses the PrintMerge type, and
 * otherwise its checks and row selection are the same as the merge-preview operation. The
 * list-view, non-Report and sub-entity checks in DoAuthPermission must all pass before the base
 * permission check. Each print job with a bill id then gets its selected row ids and a node tree
 * of those rows. SetSelectedEntityIds collects entry ids and then sub-entry ids into one
 * dictionary keyed the way the base expects.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 合并打印指定分录
    /// </summary>
    [Description("合并打印指定分录")]
    public class BatchMergeSelectedSubEntityPrint : AbstractListPrintOperation
    {
        public BatchMergeSelectedSubEntityPrint()
            : base(PrintOperationType.PrintMerge, true, true, true)
        {
        }

        public override IFormOperation GetNewInstance()
        {
            return new BatchMergeSelectedSubEntityPrint();
        }

        protected override bool DoAuthPermission(IOperationResult result)
        {
            if (!(this.View is IListView))
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("‘{0}’操作仅在列表页面使用", "00215177030033809", Kingdee.BOS.Resource.SubSystemType.PROD, new object[0]), this.FormOperation.Name), MessageBoxType.Notice);
                return false;
            }
            PrintType getPrintType = this.GetPrintType;
            // A Report print type is refused here; only other template types reach the permission
            // check.
            if (getPrintType == PrintType.Report)
            {
                this.View.ShowErrMessage(string.Format("当前操作暂不支持标准报表模板打印", new object[0]), "", MessageBoxType.Notice);
                return false;
            }

            // A filter scheme that selects only entry or header entities fails this test, because
            // a sub-entity type is required.
            if (!base.ListView.Model.FilterParameter.SelectedEntities.Any(x => x.EntityType == Enum_EntityType.EntityType_Sub))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("列表选择数据中不存在子单据体，请在过滤方案中勾选对应的子单据体", "00215177030031637", Kingdee.BOS.Resource.SubSystemType.PROD, new object[0]), "", MessageBoxType.Notice);
                return false;
            }
            return base.DoAuthPermission(result);
        }

        protected override void SetSelectEntry(PrintJobItem printJobItem)
        {
            // An empty or whitespace bill id leaves the job unchanged.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(printJobItem.BillId))
            {
                return;
            }
            printJobItem.SelectedEtyIds = this.GetSelectedEtyIds(printJobItem.BillId);
            // GenerateListViewSelectNode reads the ids set on the line above, so the order of
            // these two lines matters.
            printJobItem.RootNode = this.GenerateListViewSelectNode(printJobItem.BillId, printJobItem.SelectedEtyIds);
        }

        protected override void SetSelectedEntityIds(Dictionary<string, List<string>> selectedEntityIds, List<string> billIds)
        {
            base.SetSelectedEntityIds(selectedEntityIds, billIds);
            base.SetSelectedSubEntityIds(selectedEntityIds, billIds);
        }
    }
}
