/*
 * Holds the production order edit plug-in's checks for splitting rows, for data changes and field
 * locks on the tree entry, and for deleting rows. For a split, PickMtrlControlSplitRowCheck reads
 * a production parameter and, when it matters, queries PRD_PPBOM for picked quantities. It then
 * allows the split, asks the user first, or blocks it; on confirmation OpenMoBillSplitForm passes
 * stock-ready quantities through the view session and opens the split form. BeforeDeleteRow,
 * IsCanDeleteEntrys and ValidateIsPpBomPush guard deletion against co-product rules, linked child
 * orders and pushed PPBOM entries. The SetFieldLock overloads enable FMTONO and FPriority per row
 * from the material's plan strategy.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
  public partial class MOBillEdit : BaseControlEdit
  {
    /// <summary>
    /// 任务单行拆分，执行前判断是否已经领料（领补料），如果已经领料则要弹窗提示选择是否继续拆分
    /// </summary>
    private bool PickMtrlControlSplitRowCheck(
      MoBillView.TreeEntity treeEntity,
      DynamicObject moBillEntity,
      long moEntryId,
      long lgPrdOrgId,
      int rowIndex)
    {
      // A true result lets the caller split at once; false means either the confirm dialog will
      // open the split form itself or the split is forbidden.
      bool splitAllowed = true;
      // "1", also the default when the parameter is unset, skips the picked-material check; "2"
      // asks and "3" forbids. Any other value with picked material falls through both branches and
      // returns true.
      string systemProfile = MFGServiceHelper.GetSystemProfile<string>(this.Context, lgPrdOrgId, "MFG_ProducutonParameter", "SplitRowPickMtrlControl", "1");
      if (systemProfile == "1")
        return splitAllowed;
      string billNo = MFGBillUtil.GetValue<string>(this.Model, "FBillNo", -1, (string) null, (string) null);
      string dynamicValue = moBillEntity.GetDynamicValue<string>("Seq");
      // The database is queried only after the parameter shows the check is needed.
      bool pickbom = this.HavePPBomEntryPickMtrlQty(moEntryId);
      if (!pickbom)
        return splitAllowed;
      if (systemProfile == "2")
      {
        string message = string.Format(ResManager.LoadKDString("生产订单{0}第{1}行已经进行过领料，请选择是否继续拆分？", "015078000029024", SubSystemType.MFG, new object[0]), (object) billNo, (object) dynamicValue);
      
        // The dialog does not block, so the split form is opened from the OK callback, and false
        // is returned so the caller does not open it a second time.
        this.View.ShowWarnningMessage("", message, MessageBoxOptions.OKCancel, (Action<MessageBoxResult>) (e =>
        {
          if (e != MessageBoxResult.OK)
            return;
          this.OpenMoBillSplitForm(treeEntity, moBillEntity, rowIndex);
        }));
        splitAllowed = false;
      }
      else if (systemProfile == "3")
      {
        string message = string.Format(ResManager.LoadKDString("生产订单{0}第{1}行已经进行过领料,禁止拆分！", "015078000029025", SubSystemType.MFG, new object[0]), (object) billNo, (object) dynamicValue);
        this.View.ShowErrMessage(message, "");
        splitAllowed = false;
      }
      return splitAllowed;
    }

    private bool HavePPBomEntryPickMtrlQty(long moEntryId)
    {
      bool hasPickedQty = false;
      QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
      queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FID"));
      // A PPBOM row counts as picked when FACTUALPICKQTY > 0 and FMATERIALTYPE is not '2'; one
      // such row for the MO entry is enough to return true.
      queryBuilderParemeter.FilterClauseWihtKey = string.Format(" FMOENTRYID = {0} AND FACTUALPICKQTY>0 AND FMATERIALTYPE<>'2' ", (object) moEntryId);
      queryBuilderParemeter.FormId = "PRD_PPBOM";
      DynamicObjectCollection collection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilderParemeter, (List<Kingdee.BOS.SqlParam>) null);
      // A null result is treated the same as no picked rows.
      if (collection != null && ((IEnumerable<DynamicObject>) collection).Count<DynamicObject>() > 0)
        hasPickedQty = true;
      return hasPickedQty;
    }

    private void OpenMoBillSplitForm(
      MoBillView.TreeEntity treeEntity,
      DynamicObject MoBillEntity,
      int rowIndex)
    {
      // The split form gets the stock-ready quantities from the session, so they must be set
      // before ShowForm.
      this.View.Session["StockReadyQty"] = (object) treeEntity.StockReady;
      this.View.Session["BaseStockReadyQty"] = (object) treeEntity.BaseStockReady;
      MFGBillUtil.ShowForm(this.View, "PRD_MOBILL_SPLITROW", (object) MoBillEntity, (Action<FormResult>) (result =>
      {
        // Only a DynamicObject return value refreshes the view; closing without one leaves the
        // bill as it is. After Refresh, focus goes back to rowIndex.
        if (!(result.ReturnData is DynamicObject))
          return;
        this.View.Refresh();
        this.View.SetEntityFocusRow("FTreeEntity", rowIndex);
      }), default(ShowType));
    }

    public override void DataChanged(DataChangedEventArgs e)
    {
      base.DataChanged(e);
      // When the shared flag isCancelDataChangedEvent is set, nothing below runs, including both
      // the main product and the aux property handling.
      if (this.isCancelDataChangedEvent)
        return;
      if (e.Field.EntityKey.EqualsIgnoreCase("FTreeEntity") && this.IsMasterProduct(e.Row))
        this.MasterProductFieldDataChanged(e);
      // The aux property branch runs only for FAuxPropId changes on rows that are not main
      // products.
      if (!e.Field.Key.EqualsIgnoreCase("FAuxPropId") || this.IsMasterProduct(e.Row))
        return;
      // Clearing a value that was already empty does nothing.
      if (e.NewValue == null && e.OldValue == null)
        return;
      DynamicObject oldValue = e.OldValue as DynamicObject;
      if (!(this.Model.GetValue("FMaterialId", e.Row) is DynamicObject dynamicObject))
        return;
      DynamicObjectCollection source = dynamicObject["MaterialAuxPty"] as DynamicObjectCollection;
      // AuxpropDataChanged runs only if the material has at least one MaterialAuxPty entry with
      // IsEnable1 true.
      if ((source.FirstOrDefault<DynamicObject>((Func<DynamicObject, bool>) (x => x.GetDynamicValue<bool>("IsEnable1", false))) as DynamicObject) == null)
        return;
      this.AuxpropDataChanged(oldValue, e.Row);
    }

    private void ResetOwnerTypeInfo(DynamicObject dataEntity, dynamic row)
    {
      // The row is dynamic, so these members are resolved at run time; the owner becomes the row's
      // production org, with owner type BD_OwnerOrg.
      row.FOwnerTypeId = "BD_OwnerOrg";
      row.FOwnerId = row.FPrdOrgId;
    }

    private void SetFieldLock()
    {
      Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = this.View.BusinessInfo.GetEntity("FTreeEntity");
      // For every row, clearvalue is false, so only enabled states change and existing MTO numbers
      // stay.
      foreach (DynamicObject dynamicObject in (Collection<DynamicObject>) this.View.Model.GetEntityDataObject(entity))
        this.SetFieldLock(new MoBillView(dynamicObject), false);
    }

    /// <summary>
    /// The single-row overload passes clearvalue true, so FMTONO may be blanked as well.
    /// </summary>
    private void SetFieldLock(MoBillView row) => this.SetFieldLock(new MoBillView((DynamicObject) (DynamicObjectView) row), true);

    private void SetIsEnableSchedule(DynamicObject dataEntity, object row)
    {
      this.GetBillType();
      // Standard MO type bills skip this; other types copy the material's schedule flag into the
      // row.
      if (this.moBillType == Enums.Enu_MoBillType.StdMoType)
        return;
      int index = ((Collection<DynamicObject>) this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FTreeEntity"))).IndexOf(dataEntity);
      DynamicObject material = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", index, (DynamicObject) null, (string) null);
      string str = MFGBillUtil.GetValue<string>(this.View.Model, "FProductType", index, (string) null, (string) null);
      if (ObjectUtils.IsNullOrEmpty((object) material) || !str.Equals("1"))
        return;
      // The flag comes from the first MaterialProduce entry's ISENABLESCHEDULE, with false as the
      // default.
      bool itemValue = material.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialProduce", (DynamicObjectCollection) null).FirstOrDefault<DynamicObject>().GetDynamicObjectItemValue<bool>("ISENABLESCHEDULE", false);
      this.View.Model.SetValue("FISENABLESCHEDULE", (object) itemValue, index);
    }

    private void SetFieldLock(MoBillView row, bool clearvalue)
    {
      string lineProductType = MFGBillUtil.GetValue<string>((IDynamicFormView) this.View, "FProductType", (DynamicObject) (DynamicObjectView) row);
      // Only rows whose product type is "1" are touched; other rows keep their current lock state.
      if (!lineProductType.Equals(1.ToString()))
        return;
      bool mtoNoEnabled = false;
      bool enabled = false;
      // Stays 1 unless the row has a source bill number, in which case it becomes 0 and keeps
      // FMTONO from being cleared.
      int withoutSrcBill = 1;
      long lockMaterialId = MFGBillUtil.GetValue<long>((IDynamicFormView) this.View, "FMaterialId", (DynamicObject) (DynamicObjectView) row);
      string lineReqType = MFGBillUtil.GetValue<string>((IDynamicFormView) this.View, "FReqType", (DynamicObject) (DynamicObjectView) row);
      DynamicObject materialPlanStratgy = PlanForecastServiceHelper.GetMaterialPlanStratgy(this.Context, lockMaterialId);
      if (materialPlanStratgy != null)
      {
        // An empty FPLANMODE is read as "0"; any other mode enables FMTONO, e.g. "1" sets
        // mtoNoEnabled true.
        string objA = ObjectUtils.IsNullOrEmpty((object) materialPlanStratgy["FPLANMODE"]) ? 0.ToString() : materialPlanStratgy["FPLANMODE"].ToString();
        if (!objA.Equals(0.ToString(), StringComparison.Ordinal))
          mtoNoEnabled = true;
        // FPriority is enabled only for request type "2" when reserve is on; the source bill is
        // checked only outside that case. With no plan strategy, both fields stay disabled.
        if (lineReqType.Equals(2.ToString()) && this.IsEnableReserve())
          enabled = true;
        else if (!string.IsNullOrEmpty(MFGBillUtil.GetValue<string>((IDynamicFormView) this.View, "FSrcBillNo", (DynamicObject) (DynamicObjectView) row)))
          withoutSrcBill = 0;
      }
      MFGBillUtil.SetEnabled(this.View, "FMTONO", (DynamicObject) (DynamicObjectView) row, mtoNoEnabled, "");
      MFGBillUtil.SetEnabled(this.View, "FPriority", (DynamicObject) (DynamicObjectView) row, enabled, "");
      if (!clearvalue)
        return;
      // A disabled FMTONO is blanked.
      if (!mtoNoEnabled)
        MFGBillUtil.SetValue(this.View, "FMTONO", (DynamicObject) (DynamicObjectView) row, (object) "");
      // FMTONO is also blanked when FPriority is disabled and the row has no source bill. Example:
      // plan mode "1", request type "1", no source bill gives mtoNoEnabled true, enabled false and
      // withoutSrcBill 1, so the value is still cleared.
      if (enabled || withoutSrcBill == 0)
        return;
      MFGBillUtil.SetValue(this.View, "FMTONO", (DynamicObject) (DynamicObjectView) row, (object) "");
    }

    private bool IsEnableReserve()
    {
      long mainOrgId = MFGBillUtil.GetMainOrgId<long>((IDynamicFormView) this.View);
      // The reserve switch is read from MFG_PLNParam for the bill's main org and defaults to
      // false.
      int num = MFGServiceHelper.GetSystemProfile<bool>(this.Context, mainOrgId, "MFG_PLNParam", "IsEnableReserve", false) ? 1 : 0;
      return num != 0;
    }

    private bool IsCanDeleteEntrys()
    {
      bool canDelete = true;
      List<long> longList = new List<long>();
      int[] selectedRows = this.View.GetControl<EntryGrid>("FTreeEntity").GetSelectedRows();
      DynamicObjectCollection source = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
      if (!((IList<int>) selectedRows).IsEmpty<int>() && ((Collection<DynamicObject>) source).Count > 0)
      {
        foreach (int index in selectedRows)
          longList.Add(((Collection<DynamicObject>) source)[index].GetDynamicValue<long>("ID"));
        // Rows come back per MO entry; the grouping below relies on rows for the same FENTRYID
        // coming one after another.
        DynamicObjectCollection objectCollection = MOServiceHelper.GetMoEntryRelatedBillNo(this.Context, longList);
        if (((IEnumerable<DynamicObject>) objectCollection).Any<DynamicObject>())
        {
          long num = 0;
          StringBuilder entrySeqs = new StringBuilder();
          StringBuilder childBillNos = new StringBuilder();
          foreach (DynamicObject dynamicObject in (Collection<DynamicObject>) objectCollection)
          {
            // A new FENTRYID starts a "|"-separated group; repeats add bill numbers with ",".
            // Example: entry 10 with bills A and B and entry 20 with C gives bill text "A,B|C" and
            // their two seqs joined by "|".
            if (num != dynamicObject.GetDynamicValue<long>("FENTRYID"))
            {
              if (num != 0L)
              {
                entrySeqs.Append("|");
                childBillNos.Append("|");
              }
              entrySeqs.Append(dynamicObject.GetDynamicValue<string>("FSEQ"));
              childBillNos.Append(dynamicObject.GetDynamicValue<string>("FBILLNO"));
              num = dynamicObject.GetDynamicValue<long>("FENTRYID");
            }
            else
            {
              childBillNos.Append(",");
              childBillNos.Append(dynamicObject.GetDynamicValue<string>("FBILLNO"));
            }
          }
          // One linked child order blocks deleting every selected row.
          if (!entrySeqs.IsNullOrEmptyOrWhiteSpace())
          {
            this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("行号为{0}的分录关联了下级生产/委外订单{1}，不允许删除!", "015078000018900", SubSystemType.MFG, new object[0]), (object) entrySeqs.ToString(), (object) childBillNos.ToString()), IxbeNo.Core.MFG.EnumConst.Consts.ERROR_TITLE, MessageBoxType.Notice);
            canDelete = false;
          }
        }
      }
      return canDelete;
    }

    private bool ValidateIsPpBomPush()
    {
      bool pushCheckPassed = true;
      Dictionary<long, int> dictionary = new Dictionary<long, int>();
      int[] selectedRows = this.View.GetControl<EntryGrid>("FTreeEntity").GetSelectedRows();
      DynamicObjectCollection source = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
      if (!((IList<int>) selectedRows).IsEmpty<int>() && ((Collection<DynamicObject>) source).Count > 0)
      {
        foreach (int index in selectedRows)
        {
          long dynamicValue = ((Collection<DynamicObject>) source)[index].GetDynamicValue<long>("ID");
          // Rows with ID 0 are left out of the check.
          if (dynamicValue != 0L)
          {
            int int32 = ((Collection<DynamicObject>) source)[index].GetDynamicValue<int>("SEQ", 0);
            // Maps each MO entry ID to its SEQ so PPBOM results can be reported as row numbers.
            dictionary.Add(dynamicValue, int32);
          }
        }
        if (((IEnumerable<KeyValuePair<long, int>>) dictionary).IsEmpty<KeyValuePair<long, int>>())
          return pushCheckPassed;
        IDictionary<long, long> ppBomInfo = PPBOGaldeRoHelper.GetPpBomInfo(this.Context, dictionary.Keys.ToList<long>());
        if (((IEnumerable<KeyValuePair<long, long>>) ppBomInfo).IsEmpty<KeyValuePair<long, long>>())
          return pushCheckPassed;
        // Each returned ID is looked up in ppBomInfo to get an MO entry ID, and that entry ID in
        // dictionary to get the row's SEQ.
        List<long> entryId = PPBOGaldeRoHelper.ValidatePpBomIsPush(this.Context, (FormMetadata) MetaDataServiceHelper.Load(this.Context, "PRD_PPBOM", true), "FEntity", ppBomInfo.Keys.ToList<long>());
        StringBuilder stringBuilder = new StringBuilder();
        foreach (long key in entryId)
        {
          int num = dictionary[ppBomInfo[key]];
          stringBuilder.Append(num);
          stringBuilder.Append(",");
        }
        if (!stringBuilder.IsNullOrEmptyOrWhiteSpace())
        {
          // The trailing comma is trimmed, so seqs 2 and 5 show as "2,5".
          this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("行号为{0}的分录对应的用料清单关联了下游单据，不允许删除", "015078000013025", SubSystemType.MFG, new object[0]), (object) stringBuilder.ToString().TrimEnd(',')), "", MessageBoxType.Notice);
          pushCheckPassed = false;
        }
      }
      return pushCheckPassed;
    }

    /// <summary>
    /// 删除分录前处理（数据）
    /// </summary>
    public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
    {
      base.BeforeDeleteRow(e);
      // Only tree entry rows are checked, and the key is compared without regard to case.
      if (!(e.EntityKey.ToUpper() == "FTreeEntity".ToUpper()))
        return;
      // An unreadable product type defaults to 1, so the row is handled as a main product;
      // deleting it also deletes the products in its FGroup.
      if (MFGBillUtil.GetValue<int>((IDynamicFormModel) this.View.Model, "FProductType", e.Row, 1, "FTreeEntity") == 1)
      {
        int num = MFGBillUtil.GetValue<int>((IDynamicFormModel) this.View.Model, "FGroup", e.Row, 1, "FTreeEntity");
        this.DeleteLFProduct(num, false);
      }
      else
      {
        // Rows that are not main products are blocked unless bForceDeleteLFProduct is set or
        // FIsNewLc is nonzero.
        if (!this.bForceDeleteLFProduct && MFGBillUtil.GetValue<int>((IDynamicFormModel) this.View.Model, "FIsNewLc", e.Row, 0, "FTreeEntity") == 0)
        {
          this.View.ShowErrMessage(ResManager.LoadKDString("联、副产品，不允许行删除!", "015078000002358", SubSystemType.MFG, new object[0]), IxbeNo.Core.MFG.EnumConst.Consts.ERROR_TITLE, MessageBoxType.Notice);
          e.Cancel = true;
        }
        // Applies only to FIsNewLc 1 rows: deleting is allowed when the document status is "A" or
        // "D" or the row FStatus is 1 or 2, and otherwise an error is shown and the delete is
        // cancelled.
        if (MFGBillUtil.GetValue<int>((IDynamicFormModel) this.View.Model, "FIsNewLc", e.Row, 0, "FTreeEntity") != 1 || !(MFGBillUtil.GetValue<string>((IDynamicFormModel) this.View.Model, "FDocumentStatus", -1, (string) null, (string) null) != "A") || !(MFGBillUtil.GetValue<string>((IDynamicFormModel) this.View.Model, "FDocumentStatus", -1, (string) null, (string) null) != "D") || (MFGBillUtil.GetValue<int>((IDynamicFormModel) this.View.Model, "FStatus", e.Row, 0, "FTreeEntity") == 1 || MFGBillUtil.GetValue<int>((IDynamicFormModel) this.View.Model, "FStatus", e.Row, 0, "FTreeEntity") == 2))
          return;
        this.View.ShowErrMessage(ResManager.LoadKDString("手工新增联、副产品不能删除！单据状态为创建、重新审核，分录业务状态为计划、计划确认时，手工新增联副产品分录允许删除", "015078000025180", SubSystemType.MFG, new object[0]), "");
        e.Cancel = true;
      }
    }
  }
}
