/*
 * Copies every selected row of an entry grid to positions after the model's current row. It then
 * clears the grid filter, runs GoToPage and moves grid focus to the current row. Initdkv records
 * which selected rows lie below the current row, so their indexes can be shifted as copies are
 * added. IsCopyLastRow decides whether the highest selected row is left out when it looks like an
 * unfilled new row. There is no parameter dialog and no repeat count.
 */
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 复制行操作
    /// </summary>
    [System.ComponentModel.Description("复制选中按钮工具")]
    public class CopyEntryRowFollowCurrent : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new CopyEntryRowFollowCurrent();
        }

        /// <summary>
        /// 是否复制关联数据，默认不复制关联数据
        /// </summary>
        protected bool IsCopyLinkEntry
        {
            get
            {
                // With no operation parameter, linked data is not copied; otherwise CommonUtils
                // reads the flag.
                if (FormOperation.Parmeter == null) return false;

                return CommonUtils.GetIsCopyLinkEntryParam(FormOperation.Parmeter);
            }
        }

        protected override bool ExecuteOperation()
        {
            try
            {
                Dictionary<int, bool> dkv = new Dictionary<int, bool>();
                string key = this.OperationObjectKey;
                int[] selRows = this.View.GetControl<EntryGrid>(this.OperationObjectKey).GetSelectedRows();
                // The selection is sorted in place so its last element is the highest selected
                // row.
                Array.Sort(selRows);
                Initdkv(dkv, selRows, this.View.Model.GetEntryCurrentRowIndex(key));
                // This read needs at least one selected row; with an empty selection the exception
                // lands in the catch block and is shown as a message.
                int index = selRows[selRows.Length - 1];
                DynamicObject selectLastRowObj = null;

                if (selRows.Length > 1)
                {
                    EntryEntity entryEntity = (EntryEntity)this.View.BillBusinessInfo.GetEntity(key);
                    // The snapshot of the last row is taken before any copy, so IsCopyLastRow
                    // judges the row as it was selected.
                    selectLastRowObj = (DynamicObject)ObjectUtils.CreateCopy(this.View.Model.GetEntityDataObject(entryEntity, index));
                }

                int iAddRow = 1;
                foreach (int selr in selRows)
                {
                    //忽略重复的行
                    if (index != selr || IsCopyLastRow(key, selRows, selectLastRowObj))
                    {
                        if (selr >= 0)
                        {
                            // The current row index is read again before every copy.
                            int iCurrIndex = this.View.Model.GetEntryCurrentRowIndex(key);
                            dkv.TryGetValue(selr, out bool bExitstIndex);
                            if (bExitstIndex)
                            {
                                // Rows below the current row are shifted by iAddRow. With current
                                // row 1 and selected rows 3 and 5, the calls get 4 and then 7, if
                                // both rows are copied.
                                this.View.Model.CopyEntryRowFollowCurrent(key, iCurrIndex, selr + iAddRow, IsCopyLinkEntry);
                            }
                            else
                            {
                                this.View.Model.CopyEntryRowFollowCurrent(key, iCurrIndex, selr, IsCopyLinkEntry);
                            }

                            iAddRow++;
                        }
                    }
                }
                var g = this.View.GetControl(this.OperationObjectKey) as EntryGrid;
                g.SetFilterString("");
                GoToPage();
                // 当前选中行定位
                Int32 iCurrentFocusRowIndex = this.View.Model.GetEntryCurrentRowIndex(key);
                g.SetFocusRowIndex(iCurrentFocusRowIndex);
                return true;
            }
            catch (Exception ex)
            {
                this.View.ShowMessage(ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Maps each selected row to true when it is strictly greater than iCurIndex, and to false
        /// otherwise.
        /// </summary>
        private void Initdkv(Dictionary<int, bool> dkv, int[] selRows, int iCurIndex)
        {
            foreach (int selr in selRows)
            {
                if (selr > iCurIndex)
                {
                    dkv[selr] = true;
                }
                else
                {
                    dkv[selr] = false;
                }
            }
        }

        /// <summary>
        /// Returns true for one selected row. With several, an empty KeyField value on the snapshot
        /// skips the row. When the entity has no KeyField, a row is copied only if it is dirty.
        /// </summary>
        private bool IsCopyLastRow(string key, int[] selRows, DynamicObject selectLastRowObj)
        {
            bool bNeedCopyLastRow = true;
            if (selRows.Length > 1)
            {
                EntryEntity entryEntity = (EntryEntity)this.View.BillBusinessInfo.GetEntity(key);
                // 如果分录实体有Base类型字段，则以第一个Base类型的字段值为空判断最后一行是否新增行
                if (!StringUtils.IsEmpty(entryEntity.KeyField))
                {
                    Field keyfield = this.View.BillBusinessInfo.GetField(entryEntity.KeyField);
                    if (keyfield != null && ObjectUtils.IsNullOrEmptyOrWhiteSpace(selectLastRowObj[keyfield.PropertyName]))
                    {
                        bNeedCopyLastRow = false;
                    }
                }
                else
                {
                    bNeedCopyLastRow = selectLastRowObj.DataEntityState.DataEntityDirty;
                }
            }
            return bNeedCopyLastRow;
        }
    }
}
