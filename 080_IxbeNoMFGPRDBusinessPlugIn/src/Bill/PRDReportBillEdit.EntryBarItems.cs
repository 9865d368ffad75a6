/*
 * Handles the production report's grid toolbar, push conversion, field edits and box scanning, and
 * sizes the serial sub-entry to a quantity. Serial-number edits work in two modes. With
 * IsPrdMoRptSnBatchValidate off, each edit is validated at once. With it on, BeforeUpdateValue
 * only queues the affected sub-entry row in needValidateEntry and sets isSerialNoChanged.
 * DataUpdateEnd then checks the queued rows in one pass and resets both. ControlSeialEntrys adds
 * or removes serial rows at the end so that the row count matches a new quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产汇报单编辑界面
    /// </summary>
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 行上工具栏按钮单击事件
        /// </summary>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                // Acts only on the first selected row of FEntity. The row needs a positive
                // SNUnitID_Id or a positive Lot_Id before ProcessLotSNR is called.
                case "tbLotSNR":
                    {
                        //批号序列号关系维护
                        EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FEntity");
                        // 获取选中行数据包
                        DynamicObject dataEntity = this.View.GetSelectedRowDatas(entity.Key).FirstOrDefault();

                        var specifySnforPRD = dataEntity.GetDynamicValue<long>("SNUnitID_Id");
                        var lotid = dataEntity.GetDynamicValue<long>("Lot_Id");
                        // The action is refused only when both ids are zero or less. A row with no
                        // lot but SNUnitID_Id 5 still proceeds.
                        if (specifySnforPRD <= 0 && lotid <= 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("生产订单参数未启用生产汇报单指定序列号选项并且当前分录批号为空，不能生成批号序列号关系维护！", "015078000018912", SubSystemType.PRD));
                            return;
                        }

                        ProcessLotSNR(dataEntity);
                        break;
                    }
                case "tbBatchFill":
                    {
                        //批量回填
                        var focusField = this.View.GetControl<EntryGrid>("FEntity").GetFocusField().ToString();
                        // Batch fill runs only when the focused column is FMoBillNo. Setting
                        // e.Cancel marks the click as handled, while a click in any other column
                        // leaves the event uncancelled.
                        if (StringUtils.EqualsIgnoreCase(focusField, "FMoBillNo"))
                        {
                            var rowIndex = this.View.GetControl<EntryGrid>("FEntity").GetFocusRowIndex();
                            SetBatchFillValue(rowIndex);
                            e.Cancel = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 操作转换前可进行相应的改造，例如调整转换规则、传递特殊字段等
        /// </summary>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);

            // On a push, targets whose FormID equals QT_LotSNRelation, ignoring case, are removed
            // from the offered list. Other operations and empty lists are written back unchanged.
            List<ConvertBillElement> convertOps = e.Bills as List<ConvertBillElement>;
            FormOperationEnum operation = e.ConvertOperation;
            if (operation == FormOperationEnum.Push && !ListUtils.IsEmpty(convertOps))
            {
                convertOps = convertOps.Where(w => !StringUtils.EqualsIgnoreCase(w.FormID, "QT_LotSNRelation")).ToList();
            }
            e.Bills = convertOps;
        }

        /// <summary>
        /// 字段值更新前操作
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Upper-casing the key makes the case labels match regardless of the key's original
            // casing.
            switch (e.Key.ToUpper())
            {
                case "FPRODUCTTYPE":
                    //如果是新增行,产品类型只能为联副产品
                    if (View.Model.GetValue<bool>("FISNEW", e.Row) && (e.Value == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(e.Value)) || Convert.ToString(e.Value) == "1"))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("手工录入行产品类型只能为联副产品。", "015078000014429", SubSystemType.PRD));
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "FSERIALNO":
                    {
                        // Convert.ToString turns a null value into an empty string. The trimmed
                        // text is written back into e.Value, so the stored serial has no
                        // surrounding spaces.
                        string serialno = Convert.ToString(e.Value).Trim();
                        e.Value = serialno;
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(serialno))
                        {
                            // In batch mode nothing is validated yet: the sub-entry row at e.Row
                            // is queued for DataUpdateEnd. Otherwise ValidateSerialNo runs now,
                            // and a true result cancels the update. A blank serial skips both
                            // paths.
                            if (IsPrdMoRptSnBatchValidate)
                            {
                                Entity snEntity = this.View.BusinessInfo.Entrys.Where(en => en.Key.EqualsIgnoreCase("FSerialSubEntity")).FirstOrDefault();
                                DynamicObject snEntrydata = this.View.Model.GetEntityDataObject(snEntity, e.Row);
                                needValidateEntry.Add(snEntrydata);
                                isSerialNoChanged = true;
                                break;
                            }
                            else
                            {
                                // 对界面序列号进行校验
                                e.Cancel = ValidateSerialNo(serialno);
                            }
                        }
                    }
                    break;
            }
        }

        public override void AfterToolBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterToolBarItemClick(e);
            // The comparison is case-insensitive through ToUpper. Only a non-blank FScanBox value
            // is passed on to ProcessScanSerials.
            if (e.BarItemKey.ToUpper().Equals("TBSCANBOX"))
            {
                var barcode = "FScanBox";
                object box = this.View.Model.GetValue(barcode);
                if (box != null && !string.IsNullOrWhiteSpace(box.ToString()))
                {
                    this.ProcessScanSerials(box);
                }
            }
        }

        /// <summary>
        /// 在插件中所有操作()执行完毕后触发
        /// </summary>
        public override void DataUpdateEnd()
        {
            base.DataUpdateEnd();
            // Runs only after a serial edit was queued while batch validation is on, so ordinary
            // data updates skip this work.
            if (isSerialNoChanged && IsPrdMoRptSnBatchValidate)
            {
                DynamicObject currentRow = null;
                int rowIndex = 0;
                DynamicObjectCollection serialSubEntitys = null;
                if (this.View.Model.TryGetEntryCurrentRow("FEntity", out currentRow, out rowIndex))
                {
                    // Collects the non-blank serials of every report row whose material matches
                    // the current row's, including the current row. For example, rows 1 and 3 with
                    // material 100 holding A, B and C give snList [A, B, C].
                    long materiald = currentRow.GetDynamicValue<long>("MaterialId_Id");
                    Entity materialEntitys = this.View.BusinessInfo.Entrys.Where(en => en.Key.EqualsIgnoreCase("FEntity")).FirstOrDefault();

                    DynamicObjectCollection reportEntrys = this.View.Model.GetEntityDataObject(materialEntitys);

                    List<string> snList = new List<string>();
                    foreach (DynamicObject entry in reportEntrys)
                    {
                        long id = entry.GetDynamicValue<long>("MaterialId_Id");
                        if (id == materiald)
                        {
                            serialSubEntitys = entry.GetDynamicObjectItemValue<DynamicObjectCollection>("SerialSubEntity");
                            List<string> serialNoList = serialSubEntitys.Where(obj => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj.GetDynamicValue<string>("SerialNo"))).Select(o => o.GetDynamicValue<string>("SerialNo")).ToList();
                            snList.AddRange(serialNoList);
                        }
                    }
                    // The queued rows are checked against the collected serials, then cleared so
                    // they are not checked again on the next update.
                    if (!ListUtils.IsEmpty(needValidateEntry))
                    {
                        isCanSetSerialNo(needValidateEntry, snList);
                        needValidateEntry.Clear();
                    }
                }
                // The flag is reset even when no current row was found, so a later update does not
                // repeat this pass.
                isSerialNoChanged = false;
            }
        }



        /// <summary>
        /// 保存操作，提交校验前添加额外处理，如数据项增删等
        /// </summary>
        public override void BeforeSave(Kingdee.BOS.Core.Bill.PlugIn.Args.BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
        }

        /// <summary>
        /// 控制序列号子单据体的行数，移除或者添加
        /// </summary>
        /// <param name="newQty">新数量</param>
        /// <param name="oldQty">旧数量</param>
        /// <param name="baseSnQty">单个序列号的基本单位数量</param>
        /// <param name="isNeedInspect">是否需要检验</param>
        private void ControlSeialEntrys(int newQty, int oldQty, decimal baseSnQty, bool isNeedInspect)
        {
            // Nothing is resized unless isChangeSerialEntrys is set. It is also skipped while
            // serials are being filled back from selection, generation or scanning, so that those
            // rows are not overwritten.
            if (!isChangeSerialEntrys || isSelSNBack || isGeneralSN || IsScanSNBack)
            {
                return;
            }
            Entity entity = View.BusinessInfo.Entrys.Where(en => en.Key.EqualsIgnoreCase("FSerialSubEntity")).FirstOrDefault();

            DynamicObjectCollection serialSubEntitys = View.Model.GetEntityDataObject(entity);
            int serialSubLen = serialSubEntitys.Count();
            // Three cases. A quantity of zero or less clears all rows; fewer rows than newQty
            // appends blank rows; more rows than newQty trims from the end.
            if (newQty <= 0 && serialSubEntitys != null && serialSubLen > 0)
            {
                serialSubEntitys.Clear();
                View.UpdateView("FSerialSubEntity");
            }
            else if (serialSubEntitys == null || serialSubLen < newQty)
            {

                // New rows continue numbering from the highest existing Seq. For example, with Seq
                // 1, 2, 5 and newQty 5, two rows are added as Seq 6 and 7.
                int lastSeq = 0;
                if (serialSubEntitys == null)
                {
                    serialSubEntitys = new DynamicObjectCollection(entity.DynamicObjectType);
                }
                else
                {
                    foreach (DynamicObject dobj in serialSubEntitys)
                    {
                        int seq = Convert.ToInt32(dobj["Seq"]);
                        if (seq > lastSeq)
                            lastSeq = seq;
                    }
                }

                int addLen = newQty - serialSubLen;
                for (int i = 0; i < addLen; i++)
                {
                    DynamicObject rowObj = new DynamicObject(entity.DynamicObjectType);
                    rowObj["Seq"] = ++lastSeq;
                    rowObj["SerialNo"] = "";
                    rowObj["SerialId_Id"] = 0;
                    rowObj["SerialId"] = null;
                    rowObj["QCMaterialId_Id"] = 0;
                    rowObj["QCMaterialId"] = null;
                    rowObj["QcAuxPropId_Id"] = 0;
                    rowObj["QcAuxPropId"] = null;

                    //质检不合格数量
                    rowObj["QCStockInSelQty"] = 0;
                    rowObj["BaseQCStockInSelQty"] = 0;
                    //当是否免检时，单据体上序列号子单据体上的检验结果默认为合格
                    if (!isNeedInspect)
                    {
                        rowObj["InspectResult"] = '1';
                        rowObj["QCQty"] = 1;
                        rowObj["BaseQCQty"] = baseSnQty;
                    }
                    else
                    {
                        rowObj["InspectResult"] = '0';
                        rowObj["QCQty"] = 0;
                        rowObj["BaseQCQty"] = 0;
                    }

                    serialSubEntitys.Add(rowObj);
                }
                View.UpdateView("FSerialSubEntity");
            }
            //补齐的时候不用删
            else if (newQty < serialSubLen && serialSubLen > 0)
            {
                newQty = newQty < 0 ? 0 : newQty;
                //删除整个行
                if (serialSubLen > newQty)
                {
                    // Rows are removed from the last one backwards so the remaining indexes stay
                    // valid. Each removed serial is handed to PrepairSNinfo first. For example, 5
                    // rows with newQty 3 removes index 4 and then index 3.
                    for (int i = serialSubLen; i > newQty; i--)
                    {
                        string snValue = serialSubEntitys[i - 1].GetDynamicValue<string>("SerialNo");
                        PrepairSNinfo(snValue);
                        serialSubEntitys.RemoveAt(i - 1);
                    }
                }
                // Refreshes the sub-entry grid so the removed rows disappear from the view.
                View.UpdateView("FSerialSubEntity");
            }
        }
    }
}
