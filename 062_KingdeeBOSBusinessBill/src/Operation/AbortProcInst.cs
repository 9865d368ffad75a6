using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 终止流程操作
    /// </summary>
    public class AbortProcInst : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new AbortProcInst();
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult oper = new OperationResult();
            // 没选择任何行，不允许操作
            if (ListUtils.IsEmpty(this.SelectedRows))
            {
                this.View.ShowWarnningMessage(
                    ResManager.LoadKDString("没有选择任何数据，请先选择数据！",
                    "002012030003253",
                     SubSystemType.BOS,
                    new object[] { }), "");
                return oper;
            }

            string[] pkIds = this.SelectedRows.Select(m => m.PrimaryKeyValue).ToArray();
            string fromId = this.View.BillBusinessInfo.GetForm().Id;

            // 获取所有工作流实例
            var procDic = ProcManageServiceHelper.GetUnCompletedProcInstIds(this.View.Context,fromId, pkIds);

            List<string>pkList = procDic.Where(m => ObjectUtils.IsNullOrEmptyOrWhiteSpace(m.Value)).Select(m => m.Key).ToList();
            pkList.AddRange(pkIds.Except(procDic.Keys));

            foreach (string id in pkList)
            {
                oper.OperateResult.Add(new OperateResult()
                {
                    Message = ResManager.LoadKDString("单据没有关联工作流实例，不需要终止。",
                    "00215177030033708",
                     SubSystemType.BOS,
                    new object[] { }),
                    PKValue = id,
                    SuccessStatus = false,
                    MessageType = MessageType.Normal
                });
            }

            var procDataDic = procDic.Where(m => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(m.Value)).ToList();
            if (ListUtils.IsEmpty(procDataDic))
            {
                return oper;
            }

            // 设置值准备进行终止
            this.Option.SetVariableValue("ProcInstIds", procDataDic.Select(m=>m.Value).ToArray());

            IOperationResult result = BusinessDataServiceHelper.AbortProcInst(this.View.Context, this.View.BillBusinessInfo, procDataDic.Select(m=>m.Key).ToArray(), this.FormOperation.Operation, this.Option);

            result.MergeResult(oper);
            return result;
        }
    }
}
