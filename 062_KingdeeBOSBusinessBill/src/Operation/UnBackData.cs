/*
 * Starts an unarchive task for the bills chosen in a list view, or for the bill open in a bill
 * view. Both paths gather primary keys as strings and pass them, with the form id, to
 * BackDataServiceHelper.CreateUnBackDataTask. A non-empty message from that call becomes a failed
 * operation result.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 操作插件-反归档
    /// </summary>
    public class UnBackData : AbstractDynamicFormOperation
    {

        /// <summary>
        /// 享元设计模式，分离视图与数据，减少内存占用。
        /// 每次都会调用，返回的实例必须是独立的多个实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new UnBackData();
        }

        /// <summary>
        /// 操作前处理。
        /// 通过传入的数据ID，验证单据单据是多个还是单个。再进行处理
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = new OperationResult();

            // The result starts out successful, so the early returns after a warning also report
            // success.
            result.IsSuccess = true;
            List<string> billIdList = new List<string>();
            //操作视图为列表
            if (View is Kingdee.BOS.Core.List.IListView)
            {
                if (SelectedRows == null || SelectedRows.Count == 0)
                {
                    View.ShowWarnningMessage("", ResManager.LoadKDString("请至少选择一条数据", "00231853000008744", SubSystemType.BOS, new object[] { }));//"请至少选择一条数据"
                    return result;
                }
                // One key is collected per selected row, so the list is non-empty whenever this
                // branch gets past the check above.
                billIdList = SelectedRows.Select(a => a.PrimaryKeyValue).ToList();
            }
            //操作视图为单据
            else if (View is Kingdee.BOS.Core.Bill.IBillView)
            {
                // The data object must both declare an Id property and hold a non-blank value
                // there before it is read.
                if (!BillView.Model.DataObject.DynamicObjectType.Properties.ContainsKey("Id") || ObjectUtils.IsNullOrEmptyOrWhiteSpace(BillView.Model.DataObject["Id"]))
                {
                    View.ShowWarnningMessage("", ResManager.LoadKDString("无法获取当前单据主键数据", "00215177030033447", SubSystemType.BOS, new object[] { }));//"无法获取主键数据"
                    return result;
                }
                // ID.ToString()
                billIdList.Add(BillView.Model.DataObject["Id"].ToString());
            }

            // 如果没有数据，则需要提示
            if (billIdList.Count == 0)
            {
                // Reached only when the view is neither a list nor a bill, since both branches
                // above either return or add at least one id.
                View.ShowWarnningMessage("", ResManager.LoadKDString("当前表单不支持反归档", "00231853000008745", SubSystemType.BOS, new object[] { }));
                return result;
            }

            // The returned text is an error message; a blank value means the task was created.
            var errorMsg = BackDataServiceHelper.CreateUnBackDataTask(View.Context, View.BillBusinessInfo.GetForm().Id, billIdList);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(errorMsg))
            {
                result.IsSuccess = false;
                var operateResultNew = new OperateResult() { SuccessStatus = false, Message = errorMsg };
                result.OperateResult.Add(operateResultNew);
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("反归档任务创建成功", "00231853000008746", SubSystemType.BOS, new object[] { }));
            }
            return result;
        }

    }
}
