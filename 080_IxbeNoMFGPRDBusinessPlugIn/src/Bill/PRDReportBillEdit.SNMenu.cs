/*
 * Sets up the serial-number controls for a production report's entry row and fills the row's
 * serial unit. Both depend on the material's stock settings and on the bill-type parameters of the
 * row's production order. The same code also opens lot/serial relation records for a selected row
 * and adds up serial sub-row inspection results into the row's quantities. ctrSNMenu and SetSnUnit
 * share the same gating: first the material's two flags, then the order id, whose type is fetched
 * once and cached in MoIdMapTypes, then the bill-type parameter loaded into the shared
 * MoBillTypePara field. CalQty depends on the isCal and isChangeSerialEntrys fields of the partial
 * class.
 */
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Kingdee.BOS.Core.Bill;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.ServiceHelper;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.MFG.EntityHelper;
    using IxbeNo.Core.MFG.Utils;
    using IxbeNo.MFG.BusinessCommon.BillPlugIn;
    using IxbeNo.MFG.ServiceHelper;
    using IxbeNo.MFG.ServiceHelper.PRD;
    using IxbeNo.MFG.ServiceHelper.QM;
using static IxbeNo.Core.MFG.EnumConst.Enums;
    /// <summary>
    /// 生产汇报单编辑插件
    /// </summary>
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 根据序列号管理+产品追溯批控制序列号菜单
        /// </summary>
        /// <param name="row"></param>
        private void ctrSNMenu(int row)
        {
            // Status B or C later stops the new/delete serial buttons from being enabled; in those
            // statuses they keep whatever state they already had.
            string docStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FDocumentStatus");
            bool isSNManage = false;
            bool isSNPRDTracy = false;
            //物料
            DynamicObject mateial = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", row);
            // With no material on the row both flags stay false, which sends edit mode into the
            // fully disabled branch below. Only the first MaterialStock entry is read.
            if (mateial != null)
            {
                DynamicObject matStock = mateial.GetDynamicValue<DynamicObjectCollection>("MaterialStock").First();
                if (matStock != null)
                {
                    // 序列号管理
                    isSNManage = matStock.GetDynamicValue<bool>("IsSNManage");
                    // 产品追溯批
                    isSNPRDTracy = matStock.GetDynamicValue<bool>("IsSNPRDTracy");
                }
            }
            // In view status every serial-editing button is disabled whatever the settings. Only
            // the master-file view stays enabled, and only for serial-managed materials.
            if (this.View.OpenParameter.Status == OperationStatus.VIEW)
            {
                this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = false;
                this.View.GetBarItem("FSerialSubEntity", "tbChoseSN").Enabled = false;
                SetSNNewAndDeleteEnable(false);
                this.View.GetBarItem("FEntity", "tbScanSN").Enabled = false;
                if (isSNManage)
                {
                    SetSNMenuVisible(true);
                    this.View.GetBarItem("FSerialSubEntity", "tbViewSNMainFile").Enabled = true;
                }
                else
                {
                    SetSNMenuVisible(false);
                }
            }
            else
            {
                // Neither serial management nor trace-lot control, so every serial action is shut
                // off. SetSNMenuVisible is not called here, so visibility stays as it was.
                if (!isSNManage && !isSNPRDTracy)
                {
                    this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = false;
                    SetSNMenuEnable(false);
                    SetSNNewAndDeleteEnable(false);
                    this.View.GetBarItem("FEntity", "tbScanSN").Enabled = false;
                    return;
                }
                long moId = MFGBillUtil.GetValue<long>(this.View.Model, "FMoId", row);
                // The order type is fetched from the service only once per order id and cached in
                // MoIdMapTypes, so later rows on the same order reuse it. Indexing the result by
                // moId expects the service to return an entry for that id.
                if (moId > 0 && !MoIdMapTypes.Keys.Contains(moId))
                {
                    Dictionary<long, string> moType = MOServiceHelper.GetMoTypeByMoId(this.Context, new List<long> { moId });
                    this.MoIdMapTypes.Add(moId, moType[moId]);
                }
                // Rows with no linked production order (id 0 or less) get the same full disable as
                // unmanaged materials.
                if (moId <= 0)
                {
                    this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = false;
                    SetSNMenuEnable(false);
                    SetSNNewAndDeleteEnable(false);
                    this.View.GetBarItem("FEntity", "tbScanSN").Enabled = false;
                    return;
                }
                // The bill-type parameter is reloaded on every call and kept in the shared
                // MoBillTypePara field, so it reflects the row last handled by this method or
                // SetSnUnit.
                MoBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", MoIdMapTypes[moId], true);
                // MoConfirmSN is tested first, so when both confirmation flags are set only this
                // branch runs; batch serial generation stays off in it.
                if (MoBillTypePara != null && MoBillTypePara.GetDynamicValue<bool>("MoConfirmSN"))
                {
                    this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = false;
                    if (docStatus != "B" && docStatus != "C")
                    {
                        SetSNNewAndDeleteEnable(true);
                    }
                    if (isSNManage)
                    {
                        // For serial-managed materials FSerialNo gets lock flag false and an
                        // editor taking both choosing and barcode input; otherwise it gets lock
                        // flag true and barcode-only input.
                        this.View.LockField("FSerialNo", false);
                        SetSNMenuEnable(true);
                        SetSNMenuVisible(true);
                        this.View.GetBarItem("FEntity", "tbScanSN").Enabled = true;
                        this.View.GetFieldEditor("FSerialNo", -1).SetTextEditStyle(TextEditStyle.ChoseAnd_Barcode);
                    }
                    else
                    {
                        this.View.LockField("FSerialNo", true);
                        SetSNMenuEnable(false);
                        SetSNMenuVisible(false);
                        this.View.GetBarItem("FEntity", "tbScanSN").Enabled = false;
                        this.View.GetFieldEditor("FSerialNo", -1).SetTextEditStyle(TextEditStyle.Barcode);
                    }
                }
                else if (MoBillTypePara != null && MoBillTypePara.GetDynamicValue<bool>("MoRptConfirmSN"))
                {
                    // Report-time confirmation passes lock flag true for FSerialNo whatever the
                    // material and, unlike the MoConfirmSN branch, turns batch serial generation
                    // on.
                    this.View.LockField("FSerialNo", true);
                    if (docStatus != "B" && docStatus != "C")
                    {
                        SetSNNewAndDeleteEnable(true);
                    }
                    this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = true;
                    if (isSNManage)
                    {
                        SetSNMenuEnable(true);
                        SetSNMenuVisible(true);
                        this.View.GetBarItem("FEntity", "tbScanSN").Enabled = true;
                        this.View.GetFieldEditor("FSerialNo", -1).SetTextEditStyle(TextEditStyle.ChoseAnd_Barcode);
                    }
                    else
                    {
                        SetSNMenuEnable(false);
                        SetSNMenuVisible(false);
                        this.View.GetBarItem("FEntity", "tbScanSN").Enabled = false;
                        // Without serial management the editor style here is NoControl, not
                        // Barcode as in the MoConfirmSN branch.
                        this.View.GetFieldEditor("FSerialNo", -1).SetTextEditStyle(TextEditStyle.NoControl);
                    }
                }
                else
                {
                    // No parameter found or neither confirmation flag set: everything is disabled
                    // as for unmanaged materials.
                    this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = false;
                    SetSNMenuEnable(false);
                    SetSNNewAndDeleteEnable(false);
                    this.View.GetBarItem("FEntity", "tbScanSN").Enabled = false;
                }
            }
        }

        /// <summary>
        /// Enables or disables the choose-serial and view-master-file buttons as a pair.
        /// </summary>
        private void SetSNMenuEnable(bool enable)
        {
            this.View.GetBarItem("FSerialSubEntity", "tbChoseSN").Enabled = enable;
            this.View.GetBarItem("FSerialSubEntity", "tbViewSNMainFile").Enabled = enable;
        }

        /// <summary>
        /// Shows or hides the same two buttons; the FSerialNo editor's own edit button gets the
        /// opposite visibility, so it is shown exactly when those toolbar buttons are hidden.
        /// </summary>
        private void SetSNMenuVisible(bool visible)
        {
            this.View.GetBarItem("FSerialSubEntity", "tbChoseSN").Visible = visible;
            this.View.GetBarItem("FSerialSubEntity", "tbViewSNMainFile").Visible = visible;
            this.View.GetFieldEditor("FSerialNo", -1).SetEditButtonVisible(!visible);
        }

        /// <summary>
        /// Toggles the new, delete and serial toolbar items together and passes the same flag to
        /// LockField for FScanBox.
        /// </summary>
        private void SetSNNewAndDeleteEnable(bool enable)
        {
            this.View.GetBarItem("FSerialSubEntity", "tbNewSN").Enabled = enable;
            this.View.GetBarItem("FSerialSubEntity", "tbDelSN").Enabled = enable;
            this.View.GetBarItem("FSerialSubEntity", "ToolBarSN").Enabled = enable;
            this.View.LockField("FScanBox", enable);
        }

        /// <summary>
        /// Writes the material's stock SN unit into the row, using the same material, order and
        /// bill-type gating as ctrSNMenu. Example: a serial-managed material with SNUnit_Id 7 on an
        /// order whose bill type has MoConfirmSN writes 7 to both FSNUnitID and FUnitID. An order
        /// with neither confirmation flag writes 0 to FSNUnitID and leaves FUnitID as it was.
        /// </summary>
        private void SetSnUnit(int row)
        {
            //是否序列号管理 && 产品追溯批
            bool isSN = false;
            bool isPRD = false;
            long snUnitIdMM = 0;
            DynamicObject mateial = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", row);
            if (mateial != null)
            {
                DynamicObject matStock = mateial.GetDynamicValue<DynamicObjectCollection>("MaterialStock").First();
                if (matStock != null)
                {
                    // 序列号管理
                    isSN = matStock.GetDynamicValue<bool>("IsSNManage");
                    snUnitIdMM = matStock.GetDynamicValue<long>("SNUnit_Id");
                    // 产品追溯批
                    isPRD = matStock.GetDynamicValue<bool>("IsSNPRDTracy");
                }
            }
            // Unmanaged materials and rows with no order both clear the serial unit to 0.
            if (!isSN && !isPRD)
            {
                this.View.Model.SetValue("FSNUnitID", 0, row);
                return;
            }
            long moId = MFGBillUtil.GetValue<long>(this.View.Model, "FMoId", row);
            if(moId > 0 && !MoIdMapTypes.Keys.Contains(moId))
            {
                Dictionary<long, string> moType = MOServiceHelper.GetMoTypeByMoId(this.Context, new List<long> { moId });
                this.MoIdMapTypes.Add(moId, moType[moId]);
            }
            if (moId <= 0)
            {
                this.View.Model.SetValue("FSNUnitID", 0, row);
                return;
            }
            MoBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", MoIdMapTypes[moId], true);
            if (MoBillTypePara != null && MoBillTypePara.GetDynamicValue<bool>("MoConfirmSN"))
            {
                // Both confirmation modes also replace the row's report unit with the SN unit, not
                // only the serial unit field.
                this.View.Model.SetValue("FSNUnitID", snUnitIdMM, row);
                this.View.Model.SetValue("FUnitID", snUnitIdMM, row);
            }
            else if (MoBillTypePara != null && MoBillTypePara.GetDynamicValue<bool>("MoRptConfirmSN"))
            {
                this.View.Model.SetValue("FSNUnitID", snUnitIdMM, row);
                this.View.Model.SetValue("FUnitID", snUnitIdMM, row);
            }
            else
            {
                this.View.Model.SetValue("FSNUnitID", 0, row);
            }
        }

        /// <summary>
        /// 处理历史批号记录
        /// </summary>
        private void ProcessLotSNR(DynamicObject selObj)
        {
            // 获取所有的源单信息
            long billId = selObj.GetDynamicValue<long>("Id");
            int seq = selObj.GetDynamicValue<int>("Seq");
            long fid = MFGBillUtil.GetValue<long>(this.View.Model, "FID", -1);
            // The source key pairs the bill's FID with the selected row's Id and Seq under form id
            // PRD_MORPT and is passed to the lookup together with billId.
            ListSelectedRow srcInfo = new ListSelectedRow(fid.ToString(), billId.ToString(), seq, "PRD_MORPT");
            // 获取批号记录
            Tuple<List<DynamicObject>, List<long>> lotSNRelation = LotSNRelationServiceHelper.GetLotSNRBySrcBillInfos(Context, "PRD_MORPT", billId, srcInfo);
            BillShowParameter shoParam = new BillShowParameter();
            // Item2 holds ids of existing relation records and is checked before Item1, the
            // objects handed to a new record. When both are empty nothing opens.
            if (!ListUtils.IsEmpty(lotSNRelation.Item2))
            {
                int count = lotSNRelation.Item2.Count();
                // Several existing records open a modal lookup list limited to those ids; for ids
                // 101 and 102 the filter becomes " FID IN (101,102) ".
                if (count > 1)
                {
                    ListSelBillShowParameter showParam = new ListSelBillShowParameter();
                    showParam.FormId = "QT_LotSNRelation";
                    showParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                    showParam.ParentPageId = this.View.PageId;
                    showParam.IsLookUp = true;
                    showParam.OpenStyle.ShowType = ShowType.Modal;
                    showParam.ListFilterParameter.Filter = string.Format(" FID IN ({0}) ", string.Join(",", lotSNRelation.Item2));
                    this.View.ShowForm(showParam);
                }
                else if (count == 1)
                {
                    // A single existing record opens straight in view mode in a new main tab under
                    // a fresh sequential page id.
                    shoParam.PKey = lotSNRelation.Item2.FirstOrDefault().ToString();
                    shoParam.Status = OperationStatus.VIEW;
                    shoParam.FormId = "QT_LotSNRelation";
                    shoParam.ParentPageId = this.View.PageId;
                    shoParam.PageId = SequentialGuid.NewGuid().ToString();
                    shoParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
                    shoParam.CustomParams.Add("showbeforesave", "1");
                    this.View.ShowForm(shoParam);
                }
            }
            else if (!ListUtils.IsEmpty(lotSNRelation.Item1))
            {
                // No existing record but relation objects returned: a new relation bill opens in
                // add-new mode carrying them under LotSNR.
                shoParam.CustomComplexParams.Add("LotSNR", lotSNRelation.Item1);
                shoParam.Status = OperationStatus.ADDNEW;
                shoParam.FormId = "QT_LotSNRelation";
                shoParam.ParentPageId = this.View.PageId;
                shoParam.PageId = SequentialGuid.NewGuid().ToString();
                shoParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
                shoParam.CustomParams.Add("showbeforesave", "1");
                this.View.ShowForm(shoParam);
            }
        }

        /// <summary>
        /// Decides whether the auxiliary serial tab is shown. When the main org's stock parameter
        /// ControlSerialNo (default false) is on, the tab is shown at once. Otherwise the serial
        /// toolbar buttons are disabled, and the tab is shown only if the entry grid is empty or
        /// some entry row already has serial sub-rows. If no row has any, the tab's visibility is
        /// left unchanged.
        /// </summary>
        private void SetAuxSNTabVisible()
        {
            long orgId = MFGBillUtil.GetMainOrgId<long>(this.View);
            bool isControlSerialNo = MFGServiceHelper.GetSystemProfile<bool>(this.Context, orgId, "STK_StockParameter", "ControlSerialNo", false);
            if (isControlSerialNo)
            {
                this.View.GetControl("FTab_AuxSN").Visible = true;
                return;
            }
            this.View.GetBarItem("ToolBarSN", "tbNewSN").Enabled = false;
            this.View.GetBarItem("ToolBarSN", "tbDelSN").Enabled = false;
            this.View.GetBarItem("ToolBarSN", "tbChoseSN").Enabled = false;
            this.View.GetBarItem("ToolBarSN", "tbViewSNMainFile").Enabled = false;
            Entity entity = ((IDynamicFormView)this.View).BusinessInfo.Entrys.Where(en => en.Key == "FEntity").First();
            DynamicObjectCollection rows = this.View.Model.GetEntityDataObject(entity);
            if (ListUtils.IsEmpty(rows))
            {
                this.View.GetControl("FTab_AuxSN").Visible = true;
                return;
            }
            foreach (var row in rows)
            {
                // Stops at the first row with serial sub-rows, since one is enough to show the
                // tab.
                DynamicObjectCollection snEntitys = row.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
                if (!ListUtils.IsEmpty(snEntitys))
                {
                    this.View.GetControl("FTab_AuxSN").Visible = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Recounts the serial sub-rows of the current entry row and writes the totals back to that
        /// entry row.
        /// </summary>
        private void CalQty(int row, string flag)
        {
            // A call made while isCal is false only sets it back to true and computes nothing, so
            // exactly one recalculation is skipped.
            if (!isCal)
            {
                isCal = true;
                return;
            }
            Entity snEntity = ((IDynamicFormView)this.View).BusinessInfo.Entrys.Where(en => en.Key.EqualsIgnoreCase("FSerialSubEntity")).FirstOrDefault();
            DynamicObjectCollection snRows = this.View.Model.GetEntityDataObject(snEntity);
            // The sub-entity collection's Parent is the owning entry row; its CheckProduct and
            // IsFirstInspect flags choose which quantities get written.
            DynamicObject parentRow = snRows.Parent as DynamicObject;
            // 生产检验
            bool isCheckProduct = parentRow.GetDynamicValue<bool>("CheckProduct");
            //是否首检
            bool isFirstInspect = parentRow.GetDynamicValue<bool>("IsFirstInspect");

            decimal snqty = 0;
            decimal quaQty = 0;
            decimal failQty = 0;
            decimal scrapQty = 0;
            decimal reworkQty = 0;
            decimal recreafteQty = 0;
            foreach (var snRow in snRows)
            {
                string serNo = snRow.GetDynamicValue<string>("SerialNo");
                // Rows with a blank serial number are ignored; rows with a serial but no
                // inspection result count toward snqty only.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(serNo))
                {
                    snqty++;
                    // 检验结果
                    string inspectResult = snRow.GetDynamicValue<string>("InspectResult");
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(inspectResult))
                    {
                        // The result is checked for blank as text, then read as an int and cast to
                        // the inspection enum; a value matching none of the five members adds to
                        // snqty but to no bucket.
                        Enu_MoRptInspectType moRptInspectTyp = (Enu_MoRptInspectType)snRow.GetDynamicValue<int>("InspectResult");
                        if (moRptInspectTyp == Enu_MoRptInspectType.Qualified)
                        {
                            quaQty++;
                        }
                        else if (moRptInspectTyp == Enu_MoRptInspectType.UnQualified)
                        {
                            failQty++;
                        }
                        else if (moRptInspectTyp == Enu_MoRptInspectType.Scrap)
                        {
                            scrapQty++;
                        }
                        else if(moRptInspectTyp == Enu_MoRptInspectType.ReWork)
                        {
                            reworkQty++;
                        }
                        else if (moRptInspectTyp == Enu_MoRptInspectType.ReMade)
                        {
                            recreafteQty++;
                        }
                    }
                }
            }
            // Example: five serial rows, three Qualified, one Scrap and one without a result, give
            // snqty 5, quaQty 3, scrapQty 1 and reportQty 4.
            decimal reportQty = quaQty + failQty + scrapQty + reworkQty + recreafteQty;
            // 产品检验
            // 首检单
            if (!isCheckProduct && !isFirstInspect)
            {
                // Without product check or first inspection, nothing is written when no row has an
                // inspection result, not even FSNQty.
                if (reportQty <= 0) return;
                // isChangeSerialEntrys is held false for the duration of these writes and set back
                // to true afterwards.
                isChangeSerialEntrys = false;
                // 合格数量
                MFGBillUtil.SetValue(this.View, "FQuaQty", parentRow, quaQty);
                // 不合格数量
                MFGBillUtil.SetValue(this.View, "FFailQty", parentRow, failQty);
                // 报废数量
                MFGBillUtil.SetValue(this.View, "FScrapQty", parentRow, scrapQty);
                // 返工数量
                MFGBillUtil.SetValue(this.View, "FReworkQty", parentRow, reworkQty);
                // 返修数量
                MFGBillUtil.SetValue(this.View, "FReMadeQty", parentRow, recreafteQty);
                // Only a DEL flag (any case) rewrites the finish quantity as the sum of the five
                // buckets; in the example above that is 4, while FSNQty gets 5.
                if (flag.EqualsIgnoreCase("DEL"))
                {
                    // 完工数量
                    MFGBillUtil.SetValue(this.View, "FFinishQty", parentRow, (quaQty + failQty + scrapQty + reworkQty + recreafteQty));
                }
                // 序列号数量
                MFGBillUtil.SetValue(this.View, "FSNQty", parentRow, snqty);
                isChangeSerialEntrys = true;
            }
            else
            {
                // With product check or first inspection, only the finish quantity is set, to the
                // count of non-blank serials (5 in the example). The inspection buckets are left
                // alone, and the same flag guard wraps the write.
                isChangeSerialEntrys = false;
                // 完工数量
                MFGBillUtil.SetValue(this.View, "FFinishQty", parentRow, snqty);
                isChangeSerialEntrys = true;
            }
        }
    }
}
