/*
 * Previews a continuous note print of the sub-entity rows selected in a list. ExecuteOperation
 * goes ahead only on a list view with a list model and the note-print flag set. It then checks
 * that rows are selected, that the user may print at least one of them, and that the filter scheme
 * includes a sub-entity, before passing the permitted keys to DoAction. The SetSelectEntry
 * override fills each print job item with the entry ids selected for its bill and a selection node
 * built from them.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    ///<summary>
    ///连续分录套打预览
    ///</summary>
    public class BatchSelectedSubEntityPreview : AbstractListPrintOperation
    {
        /// <summary>
        /// Fixes the print mode to Preview and passes true for both further flags of the base
        /// constructor.
        /// </summary>
        public BatchSelectedSubEntityPreview():base(PrintOperationType.Preview, true, true) { }

        public override IFormOperation GetNewInstance()
        {
            return new BatchSelectedSubEntityPreview();
        }

        /// <summary>
        /// Returns null on every path. The view, model and note-print checks fail silently, while
        /// the later checks show an error message first.
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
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
            if (!IsNotePrint)
            {
                return ret;
            }
            if (ListView.SelectedRowsInfo.Count <= 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择要连续套打的记录.", "002012030003460", SubSystemType.BOS));
                return ret;
            }
            //取用户拥有打印权限的记录
            var allowPks = GetSelectedAllowPKs();
            // An empty array means none of the selected rows passed the print-permission filter,
            // so nothing is previewed.
            if (allowPks.Length == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有可以预览的数据,请您确认拥有该数据的打印权限。", "002012030003451", SubSystemType.BOS));
                return ret;
            }
            // At least one of the filter's selected entities must be of type SubEntity; otherwise
            // there are no sub-entity rows to print.
            if (ListView.Model.FilterParameter.SelectedEntities.FirstOrDefault(x => x.EntityType == BOSEnums.Enum_EntityType.SubEntity) == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("列表选择数据中不存在子单据体，请在过滤方案中勾选对应的子单据体", "00215177030031637", SubSystemType.BOS));
                return ret;
            }
            DoAction(allowPks);
            return ret;
        }

        protected override void SetSelectEntry(PrintJobItem printJobItem)
        {
            // Items without a bill id are left unchanged.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(printJobItem.BillId))
            {
                return;
            }
            // The entry ids are set first because the selection node is generated from them.
            printJobItem.SelectedEtyIds = GetSelectedEtyIds(printJobItem.BillId);
            printJobItem.RootNode = GenerateListViewSelectNode(printJobItem.BillId, printJobItem.SelectedEtyIds);
        }
    }
}
