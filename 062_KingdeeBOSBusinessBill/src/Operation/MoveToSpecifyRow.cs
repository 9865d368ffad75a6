/*
 * Moves the single selected row of a detail grid to a row number the user confirms in a popup,
 * then brings that row into view. ExecuteOperation rejects grouped grids and reads an optional
 * preset row number from the operation parameter. It then opens the popup seeded with that number,
 * and the popup's callback passes the returned number to MoveToSpecifyRowHandle. That method
 * validates the selection and asks the model to move the row. MoveGoToPage then switches grid
 * pages when needed and focuses the moved row.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 移动到指定行
    /// </summary>
    public class MoveToSpecifyRow : AbstractEntryOperation
    {
        /// <summary>
        /// 享元设计模式，分离视图与数据，减少内存占用。
        /// 每次都会调用，返回的实例必须是独立的多个实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new MoveToSpecifyRow();
        }

        /// <summary>
        /// 操作前处理
        /// </summary>
        /// <returns></returns>
        protected override bool ExecuteOperation()
        {
            try
            {
                EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity(OperationObjectKey);
                // Moving is refused while the entry has any group columns, because grouped rows
                // are not shown in plain index order.
                if (entryEntity.GroupColumnInfo.GroupColumns.Any())
                {
                    View.ShowErrMessage(ResManager.LoadKDString("单据体开启了分组模式，不支持移动！", "002012000005413", SubSystemType.BOS), "");
                    return false;
                }
                int specifyRowNum = 0;
                if (FormOperation.Parmeter != null)
                {
                    var moveToSpecifyRowParameter = FormOperation.Parmeter as MoveToSpecifyRowParameter;
                    if (moveToSpecifyRowParameter == null)
                    {
                        // A parameter of another type is round-tripped through JSON so that
                        // matching property names fill a MoveToSpecifyRowParameter.
                        var data = JsonConvert.SerializeObject(FormOperation.Parmeter);
                        moveToSpecifyRowParameter = JsonConvert.DeserializeObject<MoveToSpecifyRowParameter>(data);
                    }
                    if (moveToSpecifyRowParameter != null)
                    {
                        // Values below 1 are clamped, so 0 or -5 become 1; with no parameter at
                        // all, specifyRowNum stays 0 and the popup receives "0".
                        specifyRowNum = moveToSpecifyRowParameter.SpecifyRowNum < 1 ? 1 : moveToSpecifyRowParameter.SpecifyRowNum;
                    }
                }
                DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter() { FormId = "BOS_MoveToSpecifyRowPopup", Resizable = false };
                dynamicFormShowParameter.CustomParams.Add("Para_SpecifyRowNum", specifyRowNum.ToString());
                bool isSuccess = false;
                //弹出指定行号
                View.ShowForm(dynamicFormShowParameter, delegate (FormResult result)
                {
                    if (result.ReturnData != null)
                    {
                        // The popup returns a 1-based row number; anything Object2Int cannot
                        // convert becomes 0.
                        specifyRowNum = ObjectUtils.Object2Int(result.ReturnData, 0);
                        isSuccess = MoveToSpecifyRowHandle(specifyRowNum);
                    }
                });
                return isSuccess;
            }
            catch (Exception ex)
            {
                // Any exception is shown as a notice and the operation reports failure.
                View.ShowMessage(ex.Message.ToString(), MessageBoxType.Notice);
                return false;
            }
        }

        /// <summary>
        /// 移动到指定行处理
        /// </summary>
        /// <param name="specifyRowNum"></param>
        /// <returns></returns>
        private bool MoveToSpecifyRowHandle(int specifyRowNum)
        {
            //获取表格控件
            EntryGrid entryGrid = View.GetControl<EntryGrid>(OperationObjectKey);
            entryGrid.SetRequestLock(true);
            int[] selectedRows = entryGrid.GetSelectedRows();
            // With nothing selected there is nothing to move, and the operation still counts as
            // successful.
            if (selectedRows == null || selectedRows.Length == 0) { return true; }
            if (selectedRows.Length > 1)
            {
                View.ShowErrMessage(ResManager.LoadKDString("选择行数超过1行，无法移动！", "002012000005263", SubSystemType.BOS), "");
                return false;
            }
            int rowIndex = selectedRows[0];
            // specifyRowNum is 1-based and rowIndex is 0-based, so row 3 means index 2; if the
            // selected row is already there, nothing moves.
            if (rowIndex == specifyRowNum - 1)
            {
                return true;
            }
            //获取单据体模型实现接口
            ((IDynamicFormModelService)View.Model).MoveToSpecifyRow(OperationObjectKey, rowIndex, specifyRowNum - 1);
            //保证可见行在当前页
            MoveGoToPage(specifyRowNum - 1);
            return true;
        }

        /// <summary>
        /// 跳转至移动后所在页
        /// </summary>
        /// <param name="targetRowIndex"></param>
        private void MoveGoToPage(int targetRowIndex)
        {
            IEntryState entryState = View.GetEntryState(OperationObjectKey);
            EntryGrid entryGrid = View.GetControl<EntryGrid>(OperationObjectKey);
            // Without an entry state, neither the page switch nor the focus change happens.
            if (entryState != null)
            {
                // Paging is only worked out when the grid shows a fixed number of rows per page;
                // otherwise only the focus is set.
                if (entryState.PageRows > 0)
                {
                    //分录总行数
                    int totalCount = View.Model.GetEntryRowCount(OperationObjectKey);
                    if (totalCount > 0)
                    {
                        //当前行,根据每页行数转换成当前页
                        int curPage = targetRowIndex / entryState.PageRows;
                        // The page index is 0-based here while EntryGotoPage receives a 1-based
                        // page: with 20 rows per page, index 45 gives curPage 2, so page 3 is
                        // opened.
                        if (entryState.CurrentPageIndex != curPage)
                        {
                            ((IDynamicFormViewService)View).EntryGotoPage(OperationObjectKey, (curPage + 1));
                        }
                    }
                }
                entryGrid.SetFocusRowIndex(targetRowIndex);
            }
        }

    }
}
