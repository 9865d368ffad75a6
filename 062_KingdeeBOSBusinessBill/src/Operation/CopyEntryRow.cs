/*
 * Copies the selected rows of an entry grid and repeats the whole copy a set number of times. Each
 * copy is either pasted through the model's CopyEntryRow or inserted after the current row through
 * CopyEntryRowFollowCurrent. Settings come from the operation parameter, used as a
 * CopyEntryRowParameter directly or converted to one by a JSON round trip. When the parameter asks
 * for it, a modal dialog lets the user change the count and mode first. CopyEntryRowHandle sorts
 * the selection and uses Initdkv to mark selected rows below the current row. It calls
 * IsCopyLastRow to skip a last selected row that looks like an unfilled new row. GoToPage runs
 * once after all copies.
 */
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 复制行操作
    /// </summary>
    [System.ComponentModel.Description("复制行(剪贴板)工具")]
    public class CopyEntryRow : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new CopyEntryRow();
        }

        /// <summary>
        /// 是否复制关联数据，默认不复制关联数据
        /// </summary>
        protected bool IsCopyLinkEntry
        {
            get
            {
                // With no operation parameter, linked data is not copied; otherwise CommonUtils
                // reads the flag from the parameter.
                if (FormOperation.Parmeter == null) return false;
                return CommonUtils.GetIsCopyLinkEntryParam(FormOperation.Parmeter); ;
            }
        }

        protected override bool ExecuteOperation()
        {
            try
            {
                bool bSuccess = true;
                int copyRowNum = 1;     // 复制的行数
                int copyLocationType = 0;       // 复制的方式  0/粘贴-复制的分录行粘贴到目标行/; 1/插入-复制的分录行插入到目标行下方/
                bool isShowParameterForm = false;       // 是否弹出复制行参数录入窗体
                //读取参数
                if (this.FormOperation.Parmeter != null)
                {
                    // A parameter of another type is serialized to JSON and read back as
                    // CopyEntryRowParameter, so its settings can be taken by property name.
                    var parameter = this.FormOperation.Parmeter as CopyEntryRowParameter;
                    if (parameter == null)
                    {
                        var b = JsonConvert.SerializeObject(this.FormOperation.Parmeter);
                        parameter = JsonConvert.DeserializeObject<CopyEntryRowParameter>(b);
                    }
                    if (parameter != null)
                    {
                        isShowParameterForm = parameter.IsShowCopyParameterForm == "1";
                        // A count below 1 is raised to 1, so without the dialog the copy runs at
                        // least once.
                        copyRowNum = parameter.CopyRowNum < 1 ? 1 : parameter.CopyRowNum;
                        copyLocationType = parameter.CopyLocationType;
                    }
                }

                //按照参数处理
                if (isShowParameterForm)
                {
                    // The dialog gets the current count and mode as strings and must reply with
                    // "count#mode", for example "3#1"; a reply of any other shape copies nothing.
                    DynamicFormShowParameter parameter = new DynamicFormShowParameter() { FormId = "BOS_CopyEntryRowPopup", OpenStyle = { ShowType = ShowType.Modal }, Resizable = false };
                    parameter.CustomParams.Add("Para_CopyRowNum", copyRowNum.ToString());
                    parameter.CustomParams.Add("Para_CopyLTypeValue", copyLocationType.ToString());

                    this.View.ShowForm(parameter, result =>
                    {
                        if (result.ReturnData != null)
                        {
                            object returnObj = result.ReturnData;
                            string[] arrReturn = returnObj.ToString().Split('#');
                            if (arrReturn.Length == 2)
                            {
                                copyRowNum = ObjectUtils.Object2Int(arrReturn[0]);
                                copyLocationType = ObjectUtils.Object2Int(arrReturn[1]);
                                // CopyEntryRowHandle runs copyRowNum times, and each call copies
                                // the rows selected at that moment.
                                for (int i = 0; i < copyRowNum; i++)
                                {
                                    bSuccess = CopyEntryRowHandle(copyLocationType);
                                }
                                GoToPage();
                            }
                        }
                        else
                        {
                            // A dialog closed without return data marks the operation as failed.
                            bSuccess = false;
                        }
                    });
                }
                else
                {
                    // Without the dialog, the count and mode from the parameter are used directly.
                    for (int i = 0; i < copyRowNum; i++)
                    {
                        bSuccess = CopyEntryRowHandle(copyLocationType);
                    }
                    GoToPage();
                }


                return bSuccess;

            }
            catch (Exception ex)
            {
                // Any exception is shown as a message and the operation returns false.
                this.View.ShowMessage(ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Copies each selected row once in the given mode; returns false only when nothing is
        /// selected.
        /// </summary>
        private bool CopyEntryRowHandle(int copyLocationType)
        {
            string key = this.OperationObjectKey;
            int[] selRows = this.View.GetControl<EntryGrid>(this.OperationObjectKey).GetSelectedRows();
            if (selRows.Length == 0)
            {
                return false;
            }
            Dictionary<int, bool> dkv = new Dictionary<int, bool>();
            // Sorting the selection ascending makes lastindex the highest selected row and lets
            // the offsets below grow from top to bottom.
            Array.Sort(selRows);
            // index stays -1 and is passed as the target position to every paste-mode call.
            int index = -1;
            // dkv maps each selected row to true when it lies below the model's current row.
            Initdkv(dkv, selRows, this.View.Model.GetEntryCurrentRowIndex(key));
            int lastindex = selRows[selRows.Length - 1];
            DynamicObject selectLastRowObj = null;

            if (selRows.Length > 1)
            {
                EntryEntity entryEntity = (EntryEntity)this.View.BillBusinessInfo.GetEntity(key);
                // The last selected row is snapshotted only for a multi-row selection; with one
                // row, IsCopyLastRow returns true without reading it.
                selectLastRowObj = (DynamicObject)ObjectUtils.CreateCopy(this.View.Model.GetEntityDataObject(entryEntity, lastindex));
            }

            int iAddRow = 1;
            foreach (int selr in selRows)
            {
                //忽略重复的行
                if (lastindex != selr || IsCopyLastRow(key, selRows, selectLastRowObj))
                {
                    // Rows are skipped when the last row fails IsCopyLastRow or when the index is
                    // negative.
                    if (selr >= 0)
                    {
                        if (copyLocationType == 1)
                        {
                            int iCurrIndex = this.View.Model.GetEntryCurrentRowIndex(key);
                            dkv.TryGetValue(selr, out bool bExitstIndex);
                            if (bExitstIndex)
                            {
                                // A selected row below the current row is passed shifted by
                                // iAddRow, which grows by one per insert-mode copy. With current
                                // row 0 and selected rows 2 and 4, the calls receive 3 and then 6,
                                // if both rows are copied.
                                this.View.Model.CopyEntryRowFollowCurrent(key, iCurrIndex, selr + iAddRow, IsCopyLinkEntry);
                            }
                            else
                            {
                                // Rows at or above the current row are passed with their own
                                // index.
                                this.View.Model.CopyEntryRowFollowCurrent(key, iCurrIndex, selr, IsCopyLinkEntry);
                            }

                            iAddRow++;
                        }
                        else
                        {
                            // Paste mode hands each selected row to CopyEntryRow with the fixed
                            // target index.
                            this.View.Model.CopyEntryRow(key, selr, index, IsCopyLinkEntry);
                        }
                    }
                }
            }

            // The grid's filter string is cleared after the copies.
            var g = this.View.GetControl(this.OperationObjectKey) as EntryGrid;
            g.SetFilterString("");
            return true;
        }

        /// <summary>
        /// Marks rows strictly greater than iCurIndex as true and the rest as false; a repeated row
        /// index just overwrites its entry.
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
        /// Returns true for a single selected row. Otherwise, if the entity names a KeyField that
        /// resolves to a field, the row is skipped when that field's value is null, empty or
        /// whitespace. If KeyField is empty, the row is copied only when its data is dirty.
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
                    // The snapshot taken before any copy is checked, not the live row, so earlier
                    // copies in this pass do not affect the decision.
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
