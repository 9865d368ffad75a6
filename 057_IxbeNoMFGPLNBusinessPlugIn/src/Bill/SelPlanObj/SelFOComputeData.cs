/*
 * Turns the forecast bills a user selected into new rows of the "FComputeEntity" entry grid on the
 * view's model. Bills are taken in bill-number order and each bill's entries in sequence order, so
 * the added rows follow that order. Only entries the context accepts as valid become rows. After
 * the rows are added, their referenced objects are loaded as one batch and the grid is redrawn.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.SelPlanObj
{
  internal class SelFOComputeData : SelFODemandData
  {
    public SelFOComputeData(
      IDynamicFormView view,
      PlanSchemaDataView psDataView)
      : base(view, psDataView)
    {
    }

    protected override void OnSelCompleted(SelPlanObjContext dataContext)
    {
      // With no view or no selection, the method returns without changing the grid.
      if (dataContext.View == null || dataContext.SelDataEntities == null)
        return;
      EntryEntity entryEntity = dataContext.View.BillBusinessInfo.GetEntryEntity("FComputeEntity");
      // New rows are added to the grid's existing collection; rows already there are kept.
      DynamicObjectCollection objectCollection = dataContext.View.Model.GetEntityDataObject((Entity) entryEntity);
      IOrderedEnumerable<DynamicObject> source = dataContext.SelDataEntities.OrderBy<DynamicObject, string>((Func<DynamicObject, string>) (o => ((PlnForecastBillView) o).BillNo));
      foreach (DynamicObject dataEntity in source)
      {
        PlnForecastBillView planBill = (PlnForecastBillView) dataEntity;
        IOrderedEnumerable<PlnForecastBillView.PLN_FORECASTENTRY> forecastentryListall = planBill.PLN_FORECASTENTRYList.OrderBy<PlnForecastBillView.PLN_FORECASTENTRY, int>((Func<PlnForecastBillView.PLN_FORECASTENTRY, int>) (o => o.Seq));
        foreach (PlnForecastBillView.PLN_FORECASTENTRY forecastentry in forecastentryListall)
        {
          // The check is keyed by the bill id and the entry id, both passed as strings.
          if (dataContext.IsValidRow(planBill.Id.ToString(), forecastentry.Id.ToString()))
          {
            MrpCalcBillView.ComputeData computeData = (MrpCalcBillView.ComputeData) new DynamicObject(entryEntity.DynamicObjectType);
            computeData.RelationBillNo = planBill.BillNo;
            computeData.RelationFormId_Id = planBill.FFormId;
            computeData.RelationInterId = planBill.Id.ToString();
            computeData.RelationEntryId = forecastentry.Id.ToString();
            computeData.RelationEntrySeq = (long) forecastentry.Seq;
            computeData.RelationMaterialId_Id = forecastentry.MaterialID_Id;
            computeData.WorkCalId_Id = 0L;
            computeData.BomId_Id = forecastentry.BomID_Id;
            objectCollection.Add((DynamicObject) computeData);
          }
        }
      }
      // This runs over the whole collection, including rows that were there before, so the objects
      // behind the id fields are loaded before the grid is redrawn.
      DBServiceHelper.LoadReferenceObject(dataContext.View.Context, objectCollection.ToArray<DynamicObject>(), entryEntity.DynamicObjectType, false);
      dataContext.View.UpdateView("FComputeEntity");
    }
  }
}
