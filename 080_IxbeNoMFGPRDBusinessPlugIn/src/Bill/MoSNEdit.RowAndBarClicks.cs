/*
 * Keeps the serial-number subentry of each production order row in step with the order and reacts
 * to row clicks and toolbar buttons. ControlSeialEntrys grows or shrinks one order row's serial
 * subentry to a target count. Serial numbers it removes go through PrepairsnInfo into the mserila
 * map and the delentryIds list. EntityRowClick refreshes menus when an order row is clicked. When
 * a serial row is clicked after a selection or generation flag was set, it saves generated
 * serials, checks for duplicates across all order rows, blanks the duplicates and sets FSNQty1.
 * The two bar handlers start lot/serial relation maintenance and box-number scanning.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产订单序列号表体维护插件
    /// </summary>
    public partial class MoSNEdit : BaseControlEdit
    {
        /// <summary>
        /// 控制序列号表体堵塞行
        /// </summary>
        private void ControlSeialEntrys(int newQty, int oldQty, decimal baseSnQty, int entryIndex)
        {
            // Resolves the order-row and serial-subentry metadata by key, then loads the data
            // object of order row entryIndex, whose SerialSubEntity collection is edited in place.
            Entity entity = this.View.BusinessInfo.Entrys.Where((Entity en) => en.Key.EqualsIgnoreCase("FTreeEntity")).FirstOrDefault<Entity>();
            DynamicObject entityDataObject = this.View.Model.GetEntityDataObject(entity, entryIndex);
            Entity entitytSerail = this.View.BusinessInfo.Entrys.Where((Entity en) => en.Key.EqualsIgnoreCase("FSerialSubEntity")).FirstOrDefault<Entity>();
            DynamicObjectCollection dySerial = entityDataObject.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
            // snQty is the current number of serial rows; the branches below compare it with the
            // target newQty.
            int snQty = dySerial.Count<DynamicObject>();
            // A target of zero or less with existing rows clears the whole subentry. Serial
            // numbers removed here are not recorded through PrepairsnInfo, unlike the shrink
            // branch further down.
            if (newQty <= 0 && dySerial != null && snQty > 0)
            {
                dySerial.Clear();
                this.View.UpdateView("FSerialSubEntity");
                return;
            }
            if (dySerial == null || snQty < newQty)
            {
                // New rows continue numbering after the highest existing Seq; e.g. rows with Seq
                // 1..3 and newQty 5 add two rows with Seq 4 and 5.
                int seq = 0;
                if (dySerial == null)
                {
                    dySerial = new DynamicObjectCollection(entitytSerail.DynamicObjectType, null);
                }
                foreach (DynamicObject item in dySerial)
                {
                    int tmpSeq = Convert.ToInt32(item["Seq"]);
                    if (tmpSeq > seq)
                    {
                        seq = tmpSeq;
                    }
                }
                int entryRowCount = newQty - snQty;
                for (int i = 0; i < entryRowCount; i++)
                {
                    // Each added row stands for exactly one unbound serial: SNQty 1, the base
                    // quantity from baseSnQty, no serial number or id, and zero selected report
                    // and stock-in quantities.
                    DynamicObject dynamicObject = new DynamicObject(entitytSerail.DynamicObjectType);
                    dynamicObject["Seq"] = ++seq;
                    dynamicObject["SerialNo"] = "";
                    dynamicObject["SerialId_Id"] = 0;
                    dynamicObject["SerialId"] = null;
                    dynamicObject["SNQty"] = 1;
                    dynamicObject["SNRptSelQty"] = 0;
                    dynamicObject["SNStockInSelQty"] = 0;
                    dynamicObject["BaseSNQty"] = baseSnQty;
                    dynamicObject["BaseSNRptSelQty"] = 0;
                    dynamicObject["BaseSNStockInSelQty"] = 0;
                    dySerial.Add(dynamicObject);
                }
                this.View.UpdateView("FSerialSubEntity");
                return;
            }
            // The shrink branch removes rows from the end; e.g. snQty 5 and newQty 2 run index 5,
            // 4, 3, dropping positions 4, 3 and 2 and keeping the first two rows.
            if (newQty < snQty && snQty > 0)
            {
                newQty = (newQty < 0) ? 0 : newQty;
                if (snQty > newQty)
                {
                    for (int index = snQty; index > newQty; index--)
                    {
                        string text = dySerial[index - 1].GetDynamicValue<string>("SerialNo", null);
                        // The serial number is recorded before its row is removed; PrepairsnInfo
                        // ignores blank numbers.
                        this.PrepairsnInfo(text);
                        dySerial.RemoveAt(index - 1);
                    }
                }
                this.View.UpdateView("FSerialSubEntity");
            }
        }
        /// <summary>
        /// Records a serial number taken off the subentry. The number is listed under the material
        /// master ID of the order row that currently owns the serial subentry collection, and that
        /// row's Id is added to delentryIds once. The owner is found through the collection's
        /// Parent, not through the entryIndex given to ControlSeialEntrys.
        /// </summary>
        private void PrepairsnInfo(string snNo)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(snNo))
            {
                return;
            }
            Entity entity = this.View.BusinessInfo.Entrys.Where((Entity en) => en.Key.EqualsIgnoreCase("FSerialSubEntity")).FirstOrDefault<Entity>();
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
            DynamicObject dynamicObject = (DynamicObject)entityDataObject.Parent;
            dynamicObject.GetDynamicValue<long>("MaterialId_Id", 0L);
            // The key is MsterID of the material object, so rows whose materials share a master
            // share one list.
            long dynamicValue = dynamicObject.GetDynamicValue<DynamicObject>("MaterialId", null).GetDynamicValue<long>("MsterID", 0L);
            long orderEntryId = dynamicObject.GetDynamicValue<long>("Id", 0L);
            // Numbers are appended without a duplicate check, so the same serial can appear twice
            // under one key.
            if (this.mserila.Keys.Contains(dynamicValue))
            {
                this.mserila[dynamicValue].Add(snNo);
            }
            else
            {
                this.mserila.Add(dynamicValue, new List<string>
                {
                    snNo
                });
            }
            if (!this.delentryIds.Contains(orderEntryId))
            {
                this.delentryIds.Add(orderEntryId);
            }
        }
        /// <summary>
        /// Row click for either the order rows (FTreeEntity) or the serial subentry
        /// (FSerialSubEntity); the parent and material lookup below runs for every click.
        /// </summary>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            if (e.Key.EqualsIgnoreCase("FTreeEntity"))
            {
                // Clicking an order row refreshes the serial menu for that row and clears sResults
                // and tResults.
                this.CtrSNMenu(e.Row);
                this.sResults.Clear();
                this.tResults.Clear();
            }
            if (e.Key.EqualsIgnoreCase("FSerialSubEntity"))
            {
                string dynamicValue = this.View.Model.DataObject.GetDynamicValue<string>("BillNo", null);
                // On the first serial-row click of an order with a blank BillNo, FSNQty1 on serial
                // row 0 is set to 1; clearing IsFirstIn stops this from happening again.
                if (this.IsFirstIn && ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicValue))
                {
                    this.IsFirstIn = false;
                    this.View.Model.SetValue("FSNQty1", 1, 0);
                }
            }
            Entity entity = this.View.BusinessInfo.Entrys.Where((Entity en) => en.Key.EqualsIgnoreCase("FSerialSubEntity")).FirstOrDefault<Entity>();
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
            // The serial collection's Parent is the order row now bound to the subentry; its
            // material and stock-in org are used below.
            DynamicObject obj = entityDataObject.Parent as DynamicObject;
            DynamicObject materialObj = obj.GetDynamicValue<DynamicObject>("MaterialId", null);
            if (e.Key.EqualsIgnoreCase("FSerialSubEntity"))
            {
                // Work happens only after a serial selection returned (IsSelSNBack) or serials
                // were generated (IsGeneralSN). If both are set, the selection branch runs and
                // IsGeneralSN stays set.
                if (this.IsSelSNBack || this.IsGeneralSN)
                {
                    if (this.IsSelSNBack)
                    {
                        // The order row index is its Seq minus 1; the quantity carried from
                        // selection is written to FSNQty, then the carry and the flag are reset.
                        int row = obj.GetDynamicValue<int>("Seq", 0) - 1;
                        this.View.Model.SetValue("FSNQty", this.snQty, row);
                        this.snQty = 0;
                        this.IsSelSNBack = false;
                    }
                    else if (this.IsGeneralSN)
                    {
                        this.IsGeneralSN = false;
                        long tmpMSterId = materialObj.GetDynamicValue<long>("MsterID", 0L);
                        obj.GetDynamicValue<long>("MaterialId_Id", 0L);
                        // The org list holds the production org first, plus the stock-in org when
                        // it is set and different; e.g. prd 100 with stock-in 200 gives [100,
                        // 200], and with stock-in 100 gives [100].
                        List<long> list = new List<long>();
                        long prdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0L, null);
                        list.Add(prdOrgId);
                        long stockInOrgId = obj.GetDynamicValue<long>("StockInOrgId_Id", 0L);
                        if (stockInOrgId > 0L && !list.Contains(stockInOrgId))
                        {
                            list.Add(stockInOrgId);
                        }
                        List<string> mSerilaNos = new List<string>();
                        // The non-blank serial numbers of the current order row, in Seq order, are
                        // saved with the material master ID and the org list.
                        mSerilaNos = (from o in entityDataObject.OrderBy((DynamicObject o) => o.GetDynamicValue<int>("Seq", 0))
                                      where !ObjectUtils.IsNullOrEmptyOrWhiteSpace(o.GetDynamicValue<string>("SerialNo", null))
                                      select o.GetDynamicValue<string>("SerialNo", null)).ToList<string>();
                        SCGaldeRoHelperForBD.SaveSerialMain(base.Context, tmpMSterId, list, mSerilaNos);
                    }
                    // entry holds the current order row's non-blank serial rows in Seq order.
                    // curEntry below gathers such rows from every order row, including the current
                    // one.
                    List<DynamicObject> entry = (from o in entityDataObject.OrderBy((DynamicObject o) => o.GetDynamicValue<int>("Seq", 0))
                                                 where !ObjectUtils.IsNullOrEmptyOrWhiteSpace(o.GetDynamicValue<string>("SerialNo", null))
                                                 select o).ToList<DynamicObject>();
                    List<DynamicObject> curEntry = new List<DynamicObject>();
                    Entity entityTree = this.View.BusinessInfo.Entrys.Where((Entity en) => en.Key.EqualsIgnoreCase("FTreeEntity")).FirstOrDefault<Entity>();
                    DynamicObjectCollection entryCollect = this.View.Model.GetEntityDataObject(entityTree);
                    foreach (DynamicObject tmpRow in entryCollect)
                    {
                        DynamicObjectCollection tmpEntry = tmpRow.GetDynamicObjectItemValue<DynamicObjectCollection>("SerialSubEntity", null);
                        List<DynamicObject> listSeria = (from o in tmpEntry
                                                         where !ObjectUtils.IsNullOrEmptyOrWhiteSpace(o.GetDynamicValue<string>("SerialNo", null))
                                                         select o).ToList<DynamicObject>();
                        curEntry.AddRange(listSeria);
                    }
                    StringBuilder message = new StringBuilder();
                    List<int> delRow = new List<int>();
                    // Rows are grouped by trimmed serial number, so each row of entry also lies in
                    // its own group. CheckSN gets the row, this dictionary and the number, and
                    // returns the row numbers it reports as duplicates.
                    Dictionary<string, IGrouping<string, DynamicObject>> dictSeri = (from o in curEntry
                                                                                     select o).GroupBy((DynamicObject o) => o.GetDynamicValue<string>("SerialNo", null).Trim()).ToDictionary((IGrouping<string, DynamicObject> s) => s.Key);
                    foreach (DynamicObject dynamicObject in entry)
                    {
                        string snNo = dynamicObject.GetDynamicObjectItemValue<string>("SerialNo", null);
                        List<int> duplicateSNRows = this.CheckSN(dynamicObject, dictSeri, snNo);
                        if (!ListUtils.IsEmpty<int>(duplicateSNRows))
                        {
                            // A non-empty result adds one message line naming the serial and the
                            // distinct rows, and marks the row's Seq for clearing.
                            message.AppendLine(string.Format(ResManager.LoadKDString("序列号{0}与第{1}行分录序列号重复，请重新选择！", "015078000039548", SubSystemType.MFG, new object[0]), snNo, string.Join<int>(",", duplicateSNRows.Distinct<int>())));
                            delRow.Add(dynamicObject.GetDynamicValue<int>("Seq", 0));
                        }
                    }
                    // All duplicate messages are shown together in one notice after the loop.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(message))
                    {
                        string currentMsg = message.ToString();
                        this.View.ShowErrMessage(currentMsg, "", MessageBoxType.Notice);
                    }
                    foreach (int index in delRow)
                    {
                        // Flagged rows have their serial number blanked, using the Seq minus 1 row
                        // index.
                        this.View.Model.SetValue("FSerialNo", "", index - 1);
                    }
                    int entryCount = this.View.Model.GetEntryRowCount("FSerialSubEntity");
                    // Every serial row that still has a number then gets FSNQty1 set to 1; rows
                    // blanked just above are skipped.
                    for (int i = 0; i < entryCount; i++)
                    {
                        string tmpSeriNo = MFGBillUtil.GetValue<string>(this.View.Model, "FSerialNo", i, null, null);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmpSeriNo))
                        {
                            this.View.Model.SetValue("FSNQty1", 1, i);
                        }
                    }
                    this.View.UpdateView("FSerialSubEntity");
                }
            }
        }
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // Lot/serial relation maintenance works on the first selected order row.
            if (e.BarItemKey.EqualsIgnoreCase("tbLotSNR"))
            {
                bool bIsHaveSN = false;
                Entity entity = this.View.BusinessInfo.GetEntryEntity("FTreeEntity");
                DynamicObject entityData = this.View.GetSelectedRowDatas(entity.Key).FirstOrDefault<DynamicObject>();
                DynamicObjectCollection items = entityData.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
                // A serial counts as present only when a subentry row is bound to a serial record
                // (SerialId_Id > 0); typed text alone does not count.
                if (!ListUtils.IsEmpty<DynamicObject>(items) && items.Where((DynamicObject o) => o.GetDynamicValue<long>("SerialId_Id", 0L) > 0L).Count<DynamicObject>() > 0)
                {
                    bIsHaveSN = true;
                }
                long tempSNUnitID = entityData.GetDynamicValue<long>("SNUnitID_Id", 0L);
                long tempLotID = entityData.GetDynamicValue<long>("Lot_Id", 0L);
                // Refuses when there is no bound serial and no lot; e.g. Lot_Id 0 with all serial
                // rows unbound shows the notice and returns. Otherwise ProcessLotSNR handles the
                // row.
                if (!bIsHaveSN && tempLotID <= 0L)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("生产订单未维护序列号并且当前分录批号为空，不能生成批号序列号关系维护！", "015078030041528", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                    return;
                }
                this.ProcessLotSNR(entityData);
            }
        }

        /// <summary>
        /// 工具栏按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterToolBarItemClick(AfterBarItemClickEventArgs e)
        {
            // The box-scan button key is matched case-insensitively by upper-casing it.
            base.AfterToolBarItemClick(e);
            // 判断箱号按钮事件
            if (e.BarItemKey.ToUpper().Equals("TBSCANBOX"))
            {
                // 箱号字段标识
                string scanBoxFieldKey = "FScanBox";

                //获取箱号
                object objScanBox = this.View.Model.GetValue(scanBoxFieldKey);

                // Only a non-blank box number is passed on, as the raw field value, to
                // ProcessScanSerials.
                if (objScanBox != null && !string.IsNullOrWhiteSpace(objScanBox.ToString()))
                {
                    ProcessScanSerials(objScanBox);
                }
            }
        }
    }
}
