/*
 * Handles field edits and entry events on the edit view of a report bill whose rows sit in
 * FEntity. DataChanged dispatches on the changed field's key: it rescales time fields when
 * FTimeUnitId changes, resets serial data when FSerialNo or FInspectResult change, and refreshes
 * serial unit and menu state when FMaterialId or FMoId change. It also adjusts serial entries when
 * FSNQty changes, and forwards base quantity edits on key-part rows to SyncMasterProductQty.
 * OnInitialize registers a rule so that FFinishQty edits run CalculateWorkTime, and OnLoad caches
 * the organisation's serial/batch validation switch. Block pasting into the serial number column
 * is cancelled when the current row has no resolvable production order type, or when that type's
 * parameters require order-specified serials.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.PRD.Common.Core;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// Reads the convert rules between the two forms and uses only the default one; with no
        /// default rule the result is an empty list. Entries whose target type equals
        /// targetBillTypeId are used first, and entries targeting "(All)" only when none match
        /// exactly. For example, maps {A→T1, B→(All)} asked for T1 give [A], and asked for T2 give
        /// [B].
        /// </summary>
        private List<string> GetSourceBillTypeIdByBillTypeMap(string sourceFormId, string targetFormId, string targetBillTypeId)
        {
            List<string> result = new List<string>();
            List<ConvertRuleElement> convertRules = ConvertServiceHelper.GetConvertRules(base.Context, sourceFormId, targetFormId);
            ConvertRuleElement convertRuleElement = convertRules.FirstOrDefault((ConvertRuleElement t) => t.IsDefault);
            if (convertRuleElement == null)
            {
                return result;
            }
            // The bill type map policy is found by its fully qualified policy type name, not by
            // element type.
            ConvertPolicyElement convertPolicyElement = convertRuleElement.Policies.FirstOrDefault((ConvertPolicyElement w) => w.ConvertPolicyTypeName == "Kingdee.BOS.App.Core.Convertible.BillTypeMapPolicy,Kingdee.BOS.App.Core");
            Collection<BillTypeMapElement> billTypeMaps = (convertPolicyElement as BillTypeMapPolicyElement).BillTypeMaps;
            if (!ListUtils.IsEmpty<BillTypeMapElement>(billTypeMaps))
            {
                List<BillTypeMapElement> list = (from f in billTypeMaps
                                                 where f.TargetBillTypeId == targetBillTypeId
                                                 select f).ToList<BillTypeMapElement>();
                if (!ListUtils.IsEmpty<BillTypeMapElement>(list))
                {
                    result = (from s in list
                              select s.SourceBillTypeId).ToList<string>();
                }
                else
                {
                    // Fallback for when no map names the requested target type: maps declared for
                    // all target types.
                    list = (from f in billTypeMaps
                            where f.TargetBillTypeId == "(All)"
                            select f).ToList<BillTypeMapElement>();
                    if (!ListUtils.IsEmpty<BillTypeMapElement>(list))
                    {
                        result = (from s in list
                                  select s.SourceBillTypeId).ToList<string>();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Goes through every FEntity row, redraws FBomId and FSrcEntryId, and sets FProductType
        /// and FMaterialId to not enabled for that row under the "locked" style key.
        /// </summary>
        private void UpdateBomFieldAfterDoSave()
        {
            int entryRowCount = base.View.Model.GetEntryRowCount("FEntity");
            for (int i = 0; i < entryRowCount; i++)
            {
                base.View.UpdateView("FBomId", i);
                base.View.UpdateView("FSrcEntryId", i);
                DynamicObject entityDataObject = base.View.Model.GetEntityDataObject(base.View.BillBusinessInfo.GetEntryEntity("FEntity"), i);
                base.View.StyleManager.SetEnabled("FProductType", entityDataObject, "locked", false);
                base.View.StyleManager.SetEnabled("FMaterialId", entityDataObject, "locked", false);
            }
        }

        /// <summary>
        /// Push uses the first entity key reported by the base class.
        /// </summary>
        protected override string PushEnityKey
        {
            get
            {
                return base.GetFirstEntityKey();
            }
        }

        private DynamicObject MoBillTypePara { get; set; }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Registers FEntity DataChanged so that an FFinishQty edit calls CalculateWorkTime
            // with the changed row's data object.
            base.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.DataChanged, new Action<DynamicObject, object>(this.CalculateWorkTime), new string[]
            {
                "FFinishQty"
            });
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Row index -1 reads FPrdOrgId as a header field; 0 is returned when it has no value.
            long prdOrgId = MFGBillUtil.GetValue<long>(base.View.Model, "FPrdOrgId", -1, 0L, null);
            // The per-organisation production parameter IsSnBatchValidate is cached for the bill;
            // false is used when it is not set.
            this.IsPrdMoRptSnBatchValidate = MFGServiceHelper.GetSystemProfile<bool>(base.Context, prdOrgId, "MFG_ProducutonParameter", "IsSnBatchValidate", false);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Each branch below handles one key or key group and returns; keys that match no
            // branch do nothing.
            string key;
            if ((key = e.Field.Key) != null)
            {
                if (!(key == "FTimeUnitId"))
                {
                    if (!(key == "FInspectResult"))
                    {
                        if (!(key == "FSerialNo"))
                        {
                            if (key == "FMaterialId" || key == "FMoId")
                            {
                                // Only a material change recomputes hours for the row; both
                                // material and order changes refresh the serial unit and the
                                // serial menu.
                                if (key == "FMaterialId")
                                {
                                    Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
                                    DynamicObject entityDataObject = base.View.Model.GetEntityDataObject(entity, e.Row);
                                    this.UpdateHour(entityDataObject, e.Row);
                                }
                                this.SetSnUnit(e.Row);
                                this.ctrSNMenu(e.Row);
                                return;
                            }
                            // This group holds the six base quantity fields; any other key that is
                            // not FSNQty ends here.
                            if (!(key == "FBaseQuaQty") && !(key == "FBaseFailQty") && !(key == "FBaseReworkQty") && !(key == "FBaseScrapQty") && !(key == "FBaseReMadeQty") && !(key == "FBaseFinishQty"))
                            {
                                if (!(key == "FSNQty"))
                                {
                                    return;
                                }
                                // Serial entries are checked when the row is a first-inspection
                                // row or a checked product.
                                bool isFirstInspect = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsFirstInspect", e.Row, false, null);
                                bool isCheckProduct = MFGBillUtil.GetValue<bool>(this.View.Model, "FCheckProduct", e.Row, false, null);
                                bool needCheck = false;
                                if (isFirstInspect || isCheckProduct)
                                {
                                    needCheck = true;
                                }
                                long snUnitId = MFGBillUtil.GetValue<long>(this.View.Model, "FSNUnitID", e.Row, 0L, null);
                                // Without a serial unit on the row, an FSNQty change has no
                                // effect.
                                if (snUnitId > 0L)
                                {
                                    long baseUnitId = MFGBillUtil.GetValue<long>(this.View.Model, "FBaseUnitId", e.Row, 0L, null);
                                    long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", e.Row, 0L, null);
                                    // The master id is read from the material object under the
                                    // property name "msterId", with 0 as the default.
                                    long masterId = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", e.Row, null, null).GetDynamicValue("msterId", 0L);
                                    GetUnitConvertRateArgs args = new GetUnitConvertRateArgs
                                    {
                                        MaterialId = materialId,
                                        MasterId = masterId,
                                        SourceUnitId = snUnitId,
                                        DestUnitId = baseUnitId
                                    };
                                    UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, args);
                                    // One serial unit is converted to base units to get the
                                    // quantity per serial; e.g. if one serial unit equals 5 base
                                    // units, qty is 5. This is passed with the new and old serial
                                    // counts so the serial entries can be resized.
                                    decimal qty = unitConvertRate.ConvertQty(1m, "");
                                    this.ControlSeialEntrys(Convert.ToInt32(e.NewValue), Convert.ToInt32(e.OldValue), qty, needCheck);
                                    this.ctrSNMenu(e.Row);
                                }
                                return;
                            }
                            else
                            {
                                // The user parameter IsChangeCBProductQty defaults to true; when
                                // it is false, base quantity edits are not synced.
                                bool userParam = MFGBillUtil.GetUserParam<bool>(base.View, "IsChangeCBProductQty", true);
                                if (e.Field.EntityKey.EqualsIgnoreCase("FEntity"))
                                {
                                    if (this.IsMasterProduct(e.Row) && userParam)
                                    {
                                        // On a key-part row, an FBaseFinishQty edit is skipped
                                        // unless the row is a checked product or a
                                        // first-inspection row; the other five quantity fields
                                        // always sync.
                                        if (e.Field.Key.EqualsIgnoreCase("FBaseFinishQty") && !MFGBillUtil.GetValue<bool>(this.View.Model, "FCheckProduct", e.Row, false, null) && !MFGBillUtil.GetValue<bool>(this.View.Model, "FIsFirstinspect", e.Row, false, null))
                                        {
                                            return;
                                        }
                                        this.MasterProductFieldDataChanged(e);
                                        return;
                                    }
                                }
                                return;
                            }
                        }
                        else
                        {
                            // Editing the serial number clears its id first, then the old serial
                            // number is handed to PrepairSNinfo and quantities are recalculated in
                            // "DEL" mode.
                            base.View.Model.SetValue("FSerialId", 0, e.Row);
                            this.PrepairSNinfo(Convert.ToString(e.OldValue));
                            this.CalQty(e.Row, "DEL");
                        }
                    }
                    else
                    {
                        // A change of inspection result resets FQCQty to 1 before quantities are
                        // recalculated in "ELSE" mode.
                        base.View.Model.SetValue("FQCQty", 1, e.Row);
                        this.CalQty(e.Row, "ELSE");
                    }
                    return;
                }
                // A time unit change rescales the four time fields by newRate/oldRate, where both
                // are parsed from the old and new field values. For example, old 2 and new 4 turn
                // a time of 3 into 6. Nothing changes if either value is null, or if either parses
                // to zero or fails to parse, which leaves it at 0.
                decimal oldRate = 0m;
                decimal newRate = 0m;
                if (e.NewValue != null && e.OldValue != null)
                {
                    decimal.TryParse(e.OldValue.ToString(), out oldRate);
                    decimal.TryParse(e.NewValue.ToString(), out newRate);
                    if (!(oldRate == 0m) && !(newRate == 0m))
                    {
                        List<string> list = new List<string>
                        {
                            "FHrPrepareTime",
                            "FHrWorkTime",
                            "FMacPrepareTime",
                            "FMacWorkTime"
                        };
                        foreach (string fieldKey in list)
                        {
                            decimal input = MFGBillUtil.GetValue<decimal>(this.View.Model, fieldKey, e.Row, 0m, null);
                            input = input * newRate / oldRate;
                            this.View.Model.SetValue(fieldKey, input, e.Row);
                        }
                    }
                }
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            string fieldKey;
            if ((fieldKey = e.FieldKey.ToUpper()) != null)
            {
                // The key is upper-cased, so the match is case-insensitive; the button opens the
                // production order that the row's MoId refers to.
                if (fieldKey == "FMOBILLNO")
                {
                    MFGBillUtil.ShowBillFormByNumber(base.View, e.Row, "PRD_MORPTENTRY", "MoId", "PRD_MO", "");
                    return;
                }
            }
        }

        public override void FireEntityBlockPasting(EntityBlockPastingEventArgs e)
        {
            // Only block pastes that start at the serial number column are checked; all others
            // pass through unchanged.
            if (e.StartKey.ToUpperInvariant().Equals("FSERIALNO"))
            {
                int rowIndex;
                DynamicObject row;
                // Cancelled when there is no current FEntity row to read the order from.
                if (!this.Model.TryGetEntryCurrentRow("FEntity", out row, out rowIndex))
                {
                    e.Cancel = true;
                    return;
                }
                long moId = row.GetDynamicObjectItemValue("MoId", 0L);
                row.GetDynamicObjectItemValue("MoEntryId", 0L);
                List<long> list = new List<long>();
                list.Add(moId);
                // The order type is looked up for the single MoId; a row with no order, or an
                // unknown one, yields no entry in the dictionary.
                Dictionary<long, string> moTypeByMoId = MFGServiceHelperForBD.GetMoTypeByMoId(base.Context, list);
                string moBillTypeId;
                if (!moTypeByMoId.TryGetValue(moId, out moBillTypeId))
                {
                    base.View.ShowErrMessage(ResManager.LoadKDString("生产汇报单分录未指定对应的生产订单，请先指定再块粘贴录入序列号!", "015078000028468", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    e.Cancel = true;
                    return;
                }
                DynamicObject moBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "MoBillTypeParaSetting", moBillTypeId, true);
                // If the order type's parameters have MoConfirmSN set, serials must come from the
                // order, so the paste is refused.
                if (!ObjectUtils.IsNullOrEmpty(moBillTypePara) && Convert.ToBoolean(moBillTypePara["MoConfirmSN"]))
                {
                    base.View.ShowErrMessage(ResManager.LoadKDString("生产订单单据类型勾选生产订单指定序列号，生产汇报单不允许块粘贴录入序列号!", "015078000028469", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// True when at least one FEntity row has CheckProduct set; an empty entry gives false.
        /// </summary>
        private bool IsContainCheckProcuct()
        {
            bool result = false;
            EntryEntity entryEntity = base.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection source = this.Model.GetEntityDataObject(entryEntity);
            List<bool> list = (from s in source
                               select s.GetDynamicValue("CheckProduct", false)).ToList<bool>();
            if (list.Contains(true))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Negative row indexes are rejected. Otherwise the row counts only when FProductType
        /// equals KeyPart, and a missing value reads as 0 before the cast.
        /// </summary>
        private bool IsMasterProduct(int rowIndex)
        {
            if (rowIndex < 0)
            {
                return false;
            }
            bool result = true;
            Enu_ProductType productType = Enu_ProductType.KeyPart;
            productType = (Enu_ProductType)MFGBillUtil.GetValue<int>(this.View.Model, "FProductType", rowIndex, 0, null);
            if (productType != Enu_ProductType.KeyPart)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Repeats the six-key filter used by DataChanged, so it only syncs when called with one of
        /// those quantity fields.
        /// </summary>
        private void MasterProductFieldDataChanged(DataChangedEventArgs e)
        {
            string key;
            if ((key = e.Field.Key) == null)
            {
                return;
            }
            if (!(key == "FBaseQuaQty") && !(key == "FBaseFailQty") && !(key == "FBaseReworkQty") && !(key == "FBaseScrapQty") && !(key == "FBaseReMadeQty") && !(key == "FBaseFinishQty"))
            {
                return;
            }
            this.SyncMasterProductQty(e);
        }

        /// <summary>
        /// Forwards the field key, row and new value to the four-argument overload. The old value
        /// is always passed as 0, and a null NewValue converts to 0.
        /// </summary>
        private void SyncMasterProductQty(DataChangedEventArgs e)
        {
            string key = e.Field.Key;
            int row = e.Row;
            decimal oldValue = 0m;
            decimal newValue = 0m;
            newValue = Convert.ToDecimal(e.NewValue);
            this.SyncMasterProductQty(key, row, newValue, oldValue);
        }
    }
}
