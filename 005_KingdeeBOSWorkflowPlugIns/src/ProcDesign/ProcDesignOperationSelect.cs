/*
 * Lists the operations available for a business object in an entry grid and returns the chosen
 * operation to the opening window. OnInitialize loads the list for the "inputData" parameter,
 * AfterCreateNewData writes it into the FOperations rows, and the OK button returns the operation
 * at the grid's current row index.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 流程设计器操作选择
    /// </summary>
    public class ProcDesignOperationSelect : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 业务对象的操作列表
        /// </summary>
        private List<FormOperation> _operations;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            string bizObj = System.Convert.ToString(e.Paramter.GetCustomParameter("inputData"));
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(bizObj))
            {
                // With a blank parameter _operations stays null, and AfterCreateNewData then adds
                // no rows.
                return;
            }
            _operations = WorkflowPlugInHelper.GetValidFormOperations(this.Context, bizObj);        // 根据单据类型获取当前可以使用的操作列表
        }

        /// <summary>
        /// 绑定操作数据
        /// </summary>
        public override void AfterCreateNewData(System.EventArgs e)
        {
            base.AfterCreateNewData(e);

            if (ListUtils.IsEmpty(_operations))
            {
                return;
            }
            // Rows are created only for operations with a code and a name, and values are written
            // at the index of the row just created.
            int rowIndex = 0;
            // For example, with three operations where the second has no name, two rows are
            // created, at indexes 0 and 1.
            for (int i = 0; i < _operations.Count; i++)
            {
                var operation = _operations[i];
                if (operation != null
                    && !operation.Operation.IsNullOrEmptyOrWhiteSpace()
                    && !operation.OperationName.IsNullOrEmptyOrWhiteSpace())
                {
                    View.Model.CreateNewEntryRow("FOperations");
                    View.Model.SetItemValueByID("FOperationName", operation.OperationName.ToString(null), rowIndex);
                    View.Model.SetItemValueByID("FOperationCode", operation.Operation, rowIndex);
                    rowIndex++;
                }
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            switch (e.Key.ToUpper())
            {
                case "FBTNOK":
                    // An operation is returned only when the current row index lies inside
                    // _operations; the view closes either way, so without a valid row the parent
                    // gets no value.
                    var selectedRowIndex = View.Model.GetEntryCurrentRowIndex("FOperations");
                    if (this._operations != null && selectedRowIndex >= 0 && selectedRowIndex < this._operations.Count)
                    {
                        View.ReturnToParentWindow(this._operations[selectedRowIndex]);
                    }
                    View.Close();
                    break;
                case "FBTNCANCEL":
                    View.Close();
                    break;
            }
        }
    }
}
