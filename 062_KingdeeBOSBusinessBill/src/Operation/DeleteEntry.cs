/*
 * Deletes rows of the bill entry grid named by OperationObjectKey, using a mobile path or a
 * desktop path depending on the view's type. The mobile path removes the single focused row and
 * repeats the deletion in the source entity of a proxy entry. The desktop path collects selected
 * rows plus rows passed in the operation options, may ask for confirmation, runs delete validation
 * and removes the rows that passed, starting from the highest index. Afterwards it clears the grid
 * filter, moves the focus, empties child sub-entry grids when no rows remain and reports
 * validation errors for the targeted rows.
 */
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class DeleteEntry : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new DeleteEntry();
        }

        /// <summary>
        /// 执行删除分录操作
        /// </summary>
        /// <returns></returns>
        /// <remarks>若要获取当前单据体列表中选中行的行索引，可以使用this.View.GetControl(OperationObjectKey).GetFocusRowIndex()
        /// 若要根据行索引删除分录操作，可以使用this.View.Model.DeleteEntryRow(OperationObjectKey, rowIndex),
        /// 注意：rowIndex是对应当前单据体列表，若是移动平台的单据体视图，需要自行将rowIndex对应到相应的单据体或者动态对象集合中的索引</remarks>
        protected override bool ExecuteOperation()
        {
            if (this.View is IMobileView)
            {
                return this.DoMobileExecuteOperation();
            }

            return this.DoExecuteOperation();
        }

        /// <summary>
        /// 执行移动平台分录行删除
        /// </summary>
        /// <returns></returns>
        private bool DoMobileExecuteOperation()
        {
            // The focus index is handled as one-based here: 0 means nothing is focused, and the
            // index is reduced by one before the model uses it.
            int rowIndex = this.View.GetControl<EntryGrid>(OperationObjectKey).GetFocusRowIndex();
            if (rowIndex == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有选中行，请重试", "002012030031639", SubSystemType.BOS), MessageBoxType.Notice);
                return false;
            }

            rowIndex -= 1;
            this.View.Model.DeleteEntryRow(this.OperationObjectKey, rowIndex);

            // For a proxy entry, the same row index is passed to the source entity in the
            // underlying bill model. Both the bill view and this view are then refreshed so they
            // show the same rows.
            if (this.View.BusinessInfo.GetEntity(OperationObjectKey) is Kingdee.BOS.Mobile.Metadata.EnitiyElement.MobileProxyEntryEntity)
            {
                Kingdee.BOS.Mobile.Metadata.EnitiyElement.MobileProxyEntryEntity entity = this.View.BusinessInfo.GetEntity(this.OperationObjectKey) as Kingdee.BOS.Mobile.Metadata.EnitiyElement.MobileProxyEntryEntity;

                IMobileBillView billView = this.View as IMobileBillView;
                billView.BillModel.DeleteEntryRow(entity.SourceEntityKey, rowIndex);
                ((IDynamicFormView)billView.BillView).UpdateView(entity.SourceEntityKey);
                this.View.UpdateView(this.OperationObjectKey);
            }

            return true;
        }

        /// <summary>
        /// 执行非移动平台分录删除
        /// </summary>
        /// <returns></returns>
        private bool DoExecuteOperation()
        {
            try
            {
                string key = OperationObjectKey;
                var entity = View.BillBusinessInfo.GetEntity(key);

                // 获取选中行和觉察的参数中带过来的行
                var gridControl = View.GetControl<EntryGrid>(OperationObjectKey);
                // Row indexes can come from both the grid selection and the option, and the same
                // row may appear in both; duplicates are removed below.
                List<int> deleteRows = new List<int>();
                int[] selectedRows = gridControl.GetSelectedRows();
                if (selectedRows != null && selectedRows.Length > 0)
                {
                    deleteRows.AddRange(selectedRows);
                }
                int[] operationRows = OperateOptionUtils.GetEntryDeleteRowsOperation(Option);
                if (operationRows != null && operationRows.Length > 0)
                {
                    deleteRows.AddRange(operationRows);
                }

                // 按照倒叙删除
                deleteRows = deleteRows.Distinct().OrderByDescending(o => o).ToList();
                // When nothing is selected or passed in, the method succeeds without prompting or
                // validating.
                if (deleteRows.Count == 0)
                {
                    return true;
                }

                // The row count is read once, before any deletion, and both the bounds check and
                // the focus calculation below use this original count. Rows are deleted from the
                // highest index down, so each lower index still points at the same row. For
                // example, when deleting rows 1 and 3 of 5, row 3 is removed first and row 1 is
                // unchanged.
                int entryCount = this.View.Model.GetEntryRowCount(OperationObjectKey);
                // This is assigned inside deleteAction and read again there after the loop, so the
                // closure shares it.
                IOperationResult operResult = null;
                // The deletion is wrapped in a delegate so it can run either immediately or from
                // the confirmation dialog's callback.
                Action deleteAction = () =>
                {
                    // 删除校验，若有规则则按照规则处理
                    List<int> ValidationErrorRows = new List<int>();
                    // Validation runs only when at least one rule is in use. It checks the whole
                    // bill data object at the delete timing point, and no row index reported in an
                    // error is deleted.
                    if (FormOperation.Validations != null && FormOperation.Validations.Count(a => a.IsUsed) > 0)
                    {
                        operResult = BusinessDataServiceHelper.Validate(View.Context,
                        View.BillBusinessInfo, new[] { View.Model.DataObject }, FormOperation.Operation, ValidateRuleConst.TimingPoint.DeleteValidator);
                        if (!operResult.IsSuccess)
                        {
                            ValidationErrorRows = operResult.ValidationErrors.Select(a => a.RowIndex).ToList();
                        }
                    }

                    bool lastRow = false;
                    // 删除相应的行   
                    foreach (var rowIndex in deleteRows)
                    {
                        if (ValidationErrorRows.Contains(rowIndex))
                        {
                            continue;
                        }
                        // Indexes outside the original row range are skipped without a message.
                        if (entryCount <= rowIndex || rowIndex < 0)
                            continue;
                        // 加入待删除的附件
                        var operation = View.BillBusinessInfo.GetForm().GetOperation("EntityAttachmentMgr");
                        // When the form has an entry attachment operation bound to this same entry
                        // and the bill is in edit status, an attachment key for the row is queued
                        // on the bill model. The row's Id must be read here, before DeleteEntryRow
                        // removes the row.
                        if (operation != null
                            && operation.Operation.Equals("EntityAttachmentMgr", StringComparison.OrdinalIgnoreCase)
                            && operation.Parmeter.OperationObjectKey.Equals(key, StringComparison.OrdinalIgnoreCase)
                            && View.OpenParameter.Status == OperationStatus.EDIT)
                        {
                            AttachmentKey attachmentKey = new AttachmentKey();
                            attachmentKey.BillType = View.BillBusinessInfo.GetForm().Id;
                            attachmentKey.BillInterID = this.BillView.Model.GetPKValue().ToString();
                            attachmentKey.EntryKey = key;
                            attachmentKey.EntryInterID = View.Model.GetEntityDataObject(entity, rowIndex)["Id"].ToString();
                            ((IBillModel)View.Model).AttachmentKeys.Add(attachmentKey);
                        }
                        this.View.Model.DeleteEntryRow(key, rowIndex);
                        // This records that a deleted row was the last row of a grid that had more
                        // than one row, so the focus must move to the new end.
                        if (entryCount > 1 && rowIndex == entryCount - 1)
                        {
                            lastRow = true;
                        }
                    }

                    // 恢复过滤
                    gridControl.SetFilterString("");
                    GoToPage();

                    if (lastRow)
                    {
                        // Example: with 5 rows, deleting rows 4 and 2 gives moveIndex 5 - 2 - 1 =
                        // 2, the last of the three remaining rows.
                        int moveIndex = entryCount - deleteRows.Count - 1;
                        gridControl.SetFocusRowIndex(moveIndex);
                    }
                    // 清理子分录数据
                    if (this.View.Model.GetEntryRowCount(OperationObjectKey) <= 0)
                    {
                        // When the entry is left empty, its child sub-entry grids are emptied as
                        // well.
                        ClearSubEntityData(OperationObjectKey);
                    }
                    // 分录删除校验错误提示
                    if (operResult != null && !operResult.IsSuccess)
                    {
                        // Only errors on rows targeted by this delete are shown.
                        ShowDeleteValidationResult(View, operResult, deleteRows);
                    }

                    // 刷新视图
                    var btmd = this.View.LayoutInfo.GetAppearance(OperationObjectKey) as EntityAppearance;
                    // The whole entry view is redrawn only for a paged grid with a positive page
                    // size.
                    if (btmd != null && btmd.IsSplitPage && btmd.PageRows > 0)
                    {
                        this.View.UpdateView(OperationObjectKey);
                    }
                };
                // If a pre-operation notice is configured, a Yes/No prompt is shown first unless
                // the options say to ignore warnings. On No nothing is deleted, but the method
                // still returns true.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FormOperation.BeforeOpAlterInfo) && !OperateOptionUtils.GetIgnoreWarning(Option))
                {
                    View.ShowMessage((string)FormOperation.BeforeOpAlterInfo, MessageBoxOptions.YesNo, (result) =>
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            deleteAction();
                        }
                    });
                }
                else
                {
                    deleteAction();
                }

                return true;
            }
            catch (Exception ex)
            {
                // 删除过程中，若有异常，则弹出异常
                this.View.ShowMessage(ex.Message);
                // Any exception thrown while the delete runs directly is shown to the user and
                // reported as failure.
                return false;
            }
        }

        /// <summary>
        /// Filters validation errors to the deleted rows. One error becomes a single warning, two
        /// or more become a batch result dialog with one entry per error titled by that error, and
        /// no errors show nothing.
        /// </summary>
        private void ShowDeleteValidationResult(IDynamicFormView view, IOperationResult operesult, List<int> deleteRows)
        {

            // 过滤校验出的结果
            var deleteErrors = operesult.ValidationErrors.Where(a => deleteRows.Contains(a.RowIndex)).ToList();
            if (deleteErrors.Count == 1)
            {
                view.ShowWarnningMessage(deleteErrors[0].Message, deleteErrors[0].Message);
                return;
            }

            OperateResultCollection resultCollection = new OperateResultCollection();
            foreach (var item in deleteErrors)
            {
                OperateResult operateResult = new OperateResult();
                operateResult.Name = item.Title;
                operateResult.SuccessStatus = false;
                operateResult.Message = item.Message;
                resultCollection.Add(operateResult);
            }
            // 有多条满足条件才弹
            if (resultCollection.Count > 1)
            {
                // The single-error case has already returned, so this check only passes with two
                // or more results.
                view.ShowOperateResult(resultCollection, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// 清理子分录数据
        /// </summary>
        /// <param name="key"></param>
        private void ClearSubEntityData(string key)
        {
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntity(key) as EntryEntity;
            if (entryEntity != null && entryEntity.ChildEntitys.Count > 0)
            {
                // One JSON payload with zero rows and no focused row is reused for every child
                // grid.
                JSONObject entryGridData = new JSONObject();
                entryGridData.Put("rowcount", 0);
                entryGridData.Put("DefaultFocusRow", -1);

                EntryGrid gridview;
                foreach (SubEntryEntity subEntity in entryEntity.ChildEntitys)
                {
                    // The loop stops at the first child whose EntityType is 2, so no child after
                    // it is cleared either.
                    if (subEntity.EntityType == 2)
                        break;
                    gridview = this.View.GetControl<EntryGrid>(subEntity.Key);
                    gridview.SetData(entryGridData);
                }
            }
        }
    }
}
