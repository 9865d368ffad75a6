/*
 * Opens a modal, non-resizable dialog that asks for a row count, then inserts that many new rows
 * below the focused row of the entry grid named by OperationObjectKey. ExecuteOperation shows the
 * form and hands the returned count to a callback. The callback calls InsertEntry once per row
 * with offsets 1, 2, 3 and so on, and stops at the first call that returns false. InsertEntry
 * reads the focused row again on each call. On a sub-entry it refuses to add a row while the
 * parent entry has no current row.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 批量插入操作
    /// </summary>
    [System.ComponentModel.Description("批量插入分录行工具")]
    public class BatchInsertEntry : AbstractEntryOperation
    {
        /// <summary>
        /// Each run gets a fresh instance of the operation.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new BatchInsertEntry();
        }
        protected override bool ExecuteOperation()
        {
            bool bSuccess = true;
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "BOS_BatchInsertEntry";
            parameter.OpenStyle.ShowType = ShowType.Modal;
            parameter.Resizable = false;

            this.View.ShowForm(parameter, result =>
            {
                // ReturnData is cast straight to int, so the dialog must return a boxed integer; a
                // null reply or a count of zero or less inserts nothing.
                if (result.ReturnData != null)
                {
                    object returnObj = result.ReturnData;
                    int iCount = (int)returnObj;
                    if (iCount > 0)
                    {
                        // The index runs from 1 to iCount, so if focus stays on row 2 and the
                        // count is 3, rows are created at positions 3, 4 and 5.
                        for (int iIndex = 1; iIndex < iCount + 1; iIndex++)
                        {
                            bSuccess = this.InsertEntry(iIndex);
                            if (!bSuccess)
                            {
                                break;
                            }
                        }
                    }
                }
            });
            return bSuccess;
        }

        /// <summary>
        /// 插入一个新行
        /// </summary>
        /// <returns></returns>
        private bool InsertEntry(int newRowIndex)
        {
            try
            {
                int iCurrentFouccsRowIndex = 0;
                iCurrentFouccsRowIndex = this.View.GetControl<EntryGrid>(OperationObjectKey).GetFocusRowIndex();

                Entity entity = this.View.BusinessInfo.GetEntity(OperationObjectKey);
                if (entity is SubEntryEntity)
                {
                    // A value of -1 means the parent entry has no current row, so the error is
                    // shown and false ends the batch loop.
                    int entryRowIndex = this.View.Model.GetEntryCurrentRowIndex(((SubEntryEntity)entity).ParentEntityKey);
                    if (entryRowIndex == -1)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("子单据体所属的父单据体没有数据，无法添加行!", "002012030003361", SubSystemType.BASE));
                        return false;
                    }
                }
                // The new row goes newRowIndex places after the focused row, which keeps the batch
                // in order below it.
                this.View.Model.CreateNewEntryRow(entity, iCurrentFouccsRowIndex + newRowIndex);

                EntryGrid entryGrid = this.View.GetControl<EntryGrid>(OperationObjectKey);
                // The filter string is cleared, and the default focus returns to the row the user
                // started from.
                entryGrid.SetFilterString("");
                entryGrid.SetDefaultFocusRowIndex(iCurrentFouccsRowIndex);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is shown as a message and turned into false, which stops the loop
                // in ExecuteOperation.
                this.View.ShowMessage(ex.Message);
                return false;
            }

        }

    }

}
