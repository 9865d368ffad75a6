/*
 * Writes down requirement orders against the cross-organization rows of the bills in a batch
 * operation. Each write-down lowers an order's remaining base quantity and is logged as a
 * write-down record row. DoActionBatch first checks the stock parameter against the operation and
 * reads the bills' entry rows. DataPreparation then fills shared lookup state: linked orders,
 * reserve rows, destination-org material ids and candidate orders. WriteDownBill runs per entry,
 * building ordered candidates and consuming them through WriteDownRecordList, which mutates the
 * shared order objects and collects them with the new records. SaveWriteDownResult then saves the
 * orders and the records, and on a Save operation earlier records for the same bills are reversed
 * and deleted first.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.AppBusinessService.WriteDownHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService
{
  public class ROWriteDownBusinessService : AbstractMfgAppBusinessService
  {
    /// <summary>
    /// Maps a requirement order id to the quantity still allowed through the release path for that
    /// order. WriteDownROReleaseItem caps each release by this amount and lowers or removes the
    /// entry. When a bill entry has no direct-link rows, orders listed here become release items.
    /// DoActionBatch replaces it with the caller's dictionary from the option variable
    /// "ReserveUpdateRoRecord" when one is supplied.
    /// </summary>
    public Dictionary<long, decimal> DicRoUpdate = new Dictionary<long, decimal>();

    private List<string> _ROBillFieldList = new List<string>()
    {
      "FID",
      "FMaterialId",
      "FDemandOrgId",
      "FSupplyOrgId",
      "FReMainQty",
      "FReMainBaseQty",
      "FPriority",
      "FDemandDate",
      "FIsClosed",
      "FUnitId",
      "FBaseUnitId",
      "FAuxPropId"
    };

    public override bool SupportActionPoint
    {
      get
      {
        return false;
      }
    }

    public override bool RequestBatchProcess
    {
      get
      {
        return true;
      }
    }

    public override int ActionPoint
    {
      get
      {
        return 1;
      }
    }

    /// <summary>
    /// Set from the ISROCROSSORGSUPPLY manufacturing option; when true, DataPreparation lets the
    /// helper repair the current bills before anything else is read.
    /// </summary>
    public bool IsRoCrossOrgSupply { get; set; }

    /// <summary>
    /// True when the operation is Save; it makes DataPreparation reverse and delete earlier
    /// write-down records of the same bills.
    /// </summary>
    public bool IsSaveOperation { get; set; }

    public Field SrcOrgField { get; set; }

    public Field DestOrgField { get; set; }

    public Field MtrlField { get; set; }

    public Field AuxPropField { get; set; }

    public Field WriteDownQtyField { get; set; }

    public Field UnitField { get; set; }

    public string FormId { get; set; }

    public FormMetadata CurrentFormMeta { get; set; }

    /// <summary>
    /// Chosen by WriteDownHelperFactory from the form id; it supplies the linked orders, the
    /// reserve rows and the cross-org repair used during data preparation.
    /// </summary>
    public AbstractWtiteDownHelper WriteDownHelper { get; set; }

    public FormMetadata ROFormMeta { get; set; }

    public FormMetadata RecordFormMeta { get; set; }

    public WriteDownRoServiceMeta WriteDownServiceMeta { get; set; }

    /// <summary>
    /// Keyed by "materialMasterId_destOrgId" and holding the material id used in the destination
    /// org, as read from T_BD_MATERIAL by GetMtrlIdByOrg. A row whose key is missing here is
    /// skipped by WriteDownBill and BuildReserveArgs.
    /// </summary>
    public Dictionary<string, long> destOrgMtrlIds { get; set; }

    /// <summary>
    /// Write-down items already linked to each bill entry id, as returned by the helper;
    /// WriteDownBill hands an entry's items to BuildWriteDownItems.
    /// </summary>
    public Dictionary<long, IEnumerable<ROWriteDownItem>> LinkRoRows { get; set; }

    /// <summary>
    /// The linked items whose ReserveProprity is below zero, grouped per entry id;
    /// WriteDownRecordList uses them to decide which candidates take the release path.
    /// </summary>
    private Dictionary<long, List<ROWriteDownItem>> DirectLinkRoRows { get; set; }

    /// <summary>
    /// Reserve rows from the helper keyed by GetReserveArgs.Key. BuildWriteDownItems lowers their
    /// "fbaseqty" values in place, so a later entry with the same key sees only what earlier
    /// entries left.
    /// </summary>
    public Dictionary<string, IEnumerable<DynamicObject>> ReserveROInfos { get; set; }

    /// <summary>
    /// Entry ids that already produced write-down candidates in this batch; WriteDownBill skips any
    /// entry found here.
    /// </summary>
    public HashSet<long> HasWDEIds { get; set; }

    private DSMatchOption DsMatchOption { get; set; }

    /// <summary>
    /// Write-down record objects built in this batch, saved together at the end.
    /// </summary>
    public List<DynamicObject> RecourdRows { get; set; }

    /// <summary>
    /// Candidate requirement orders, loaded once per batch. Their ReMainBaseQty is lowered in place
    /// as entries are written down, so later entries see only what earlier ones left.
    /// </summary>
    public List<DynamicObject> ROBills { get; set; }

    /// <summary>
    /// Orders touched by a write-down. Each record row adds its order, so the same object can
    /// appear several times; every use in SaveWriteDownResult goes through Distinct.
    /// </summary>
    public List<DynamicObject> SavedRoBills { get; set; }

    /// <summary>
    /// Read once per batch, so every record row built in the batch carries the same CreateDate.
    /// </summary>
    public DateTime CurrDateTime { get; set; }

    public override void PreparePropertys(List<string> fieldKeys)
    {
      // The service metadata names the auxiliary, org, material, unit and quantity fields; their
      // keys are added to the list of properties to prepare before the base implementation runs.
      this.WriteDownServiceMeta = this.FormBusinessService as WriteDownRoServiceMeta;
      fieldKeys.Add(this.WriteDownServiceMeta.AuxField);
      fieldKeys.Add(this.WriteDownServiceMeta.SrcOrgField);
      fieldKeys.Add(this.WriteDownServiceMeta.DestOrgField);
      fieldKeys.Add(this.WriteDownServiceMeta.MtrlField);
      fieldKeys.Add(this.WriteDownServiceMeta.UnitField);
      fieldKeys.Add(this.WriteDownServiceMeta.QtyField);
      base.PreparePropertys(fieldKeys);
    }

    public override void DoActionBatch(AppBusinessServiceArgs e)
    {
      if (ListUtils.IsEmpty<ExtendedDataEntity>((IEnumerable<ExtendedDataEntity>) e.DataEntities))
        return;
      if (!this.ValidateExpression(e))
        return;
      // Stops when the stock parameter does not fit this operation or a required field is missing
      // from the form.
      if (!this.InitalActionPara(e))
        return;
      // Works on flat entry-level rows queried from the database, each carrying FID and FENTRYID,
      // rather than on the data entities themselves.
      List<DynamicObject> operationItems = this.GetOperationItems(e.DataEntities);
      if (ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>) operationItems))
        return;
      Dictionary<long, decimal> dictionary;
      // A caller can pass its own release caps through the operation option; without one, the
      // dictionary already held by the instance stays in use.
      if (this.Option.TryGetVariableValue<Dictionary<long, decimal>>("ReserveUpdateRoRecord", out dictionary))
        this.DicRoUpdate = dictionary;
      // Must run before the loop. It fills LinkRoRows, DirectLinkRoRows, destOrgMtrlIds,
      // ReserveROInfos and ROBills. On Save it also reverses older records, so the candidate
      // orders are loaded with those quantities restored.
      this.DataPreparation(operationItems);
      // Read only by the auxiliary property match in BuildWriteDownItems, so it only has to exist
      // before the loop.
      this.DsMatchOption = new DSMatchOption()
      {
        MatchType = Enu_AuxPropIdMatchType.KdAllFlexItem,
        AuxPropertyDefMetadata = AppServiceContext.MetadataService.Load(this.Context, "BD_FLEXAUXPROPERTY", true) as FormMetadata,
        AuxPropertyValueMetadata = AppServiceContext.MetadataService.Load(this.Context, "BD_FLEXSITEMDETAILV", true) as FormMetadata
      };
      this.CurrDateTime = AppServiceContext.GetSysDate(e.Context);
      // Entries run one after another against the same shared orders and reserve rows, so their
      // order decides which entry gets quantity first.
      foreach (DynamicObject dynamicObject in operationItems)
        this.WriteDownBill(e.Context, dynamicObject);
      // The new orders and records are saved only after every entry has been processed.
      this.SaveWriteDownResult();
    }

    private bool InitalActionPara(AppBusinessServiceArgs e)
    {
      // The stock parameter UpdateStockPoint (default "2") must be "1" for a Save operation and
      // "2" for any other operation; otherwise the service does nothing. IsSaveOperation is
      // assigned inside this test, so it is set even when the method returns false.
      if (!new CommonService().GetSystemProfile<string>(e.Context, 0L, "STK_StockParameter", "UpdateStockPoint", "2").Equals((this.IsSaveOperation = e.FormOperation.Operation.Equals("Save")) ? "1" : "2"))
        return false;
      // FormId picks the write-down helper, drives the entry query and is stamped on each record
      // row as BizFormId.
      this.FormId = e.FullBusinessInfo.GetForm().Id;
      this.WriteDownServiceMeta = e.FormBusinessService as WriteDownRoServiceMeta;
      this.ROFormMeta = (FormMetadata) AppServiceContext.MetadataService.Load(e.Context, "PLN_REQUIREMENTORDER", true);
      this.RecordFormMeta = (FormMetadata) AppServiceContext.MetadataService.Load(e.Context, "PLN_WRITEDOWNRECORD", true);
      this.CurrentFormMeta = (FormMetadata) AppServiceContext.MetadataService.Load(e.Context, this.FormId, true);
      // Each field key comes from the service metadata, and a source org, destination org,
      // material, quantity or unit key missing from the form ends setup with false.
      this.SrcOrgField = e.FullBusinessInfo.GetField(this.WriteDownServiceMeta.SrcOrgField);
      if (this.SrcOrgField == null)
        return false;
      this.DestOrgField = e.FullBusinessInfo.GetField(this.WriteDownServiceMeta.DestOrgField);
      if (this.DestOrgField == null)
        return false;
      this.MtrlField = e.FullBusinessInfo.GetField(this.WriteDownServiceMeta.MtrlField);
      if (this.MtrlField == null)
        return false;
      this.AuxPropField = e.FullBusinessInfo.GetField(this.WriteDownServiceMeta.AuxField);
      this.WriteDownQtyField = e.FullBusinessInfo.GetField(this.WriteDownServiceMeta.QtyField);
      if (this.WriteDownQtyField == null)
        return false;
      this.UnitField = e.FullBusinessInfo.GetField(this.WriteDownServiceMeta.UnitField);
      if (this.UnitField == null)
        return false;
      this.WriteDownHelper = new WriteDownHelperFactory(this.FormId).CreateWriteDownHelper();
      DynamicObjectCollection mfgOptionParam = AppServiceContext.CommonService.GetMFGOptionParam(this.Context, 10L, "ISROCROSSORGSUPPLY");
      if (!ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>) mfgOptionParam))
      {
        string dynamicValue = DataEntityExtend.GetDynamicValue<string>(mfgOptionParam.FirstOrDefault<DynamicObject>(), "FPARAMVALUE", (string) null);
        // The parameter value "0" or no value turns the option off. Any other value turns it on. If the
        // parameter is missing, the property keeps its current value.
        this.IsRoCrossOrgSupply = (dynamicValue != null && !dynamicValue.Equals("0") ? 1 : 0) != 0;
      }
      // A fresh set per batch, so entries handled in an earlier call are not skipped.
      this.HasWDEIds = new HashSet<long>();
      return true;
    }

    private List<DynamicObject> GetOperationItems(ExtendedDataEntity[] dataEntitys)
    {
      // Existence check first: when no requirement order has FISCLOSED 'A', FDOCUMENTSTATUS 'C'
      // and a positive remaining base quantity, there is nothing to write down and the bill query
      // is skipped.
      if (AppServiceContext.DBService.ExecuteScalar<long>(this.Context, " SELECT TOP 1 1 FROM T_PLN_REQUIREMENTORDER WHERE FISCLOSED='A' AND FDOCUMENTSTATUS='C' AND FREMAINBASEQTY>0 ", 0L, new SqlParam[0]) == 0L)
        return new List<DynamicObject>();
      // Queries one row per entry of the batch's bills. Missing BOM and MTO fields are replaced by
      // 0 and '' so later code can read FBOMMASTERID and FMTONO from every row. The material
      // master id is exposed as FMMASTERID for the org lookups.
      return AppServiceContext.QueryService.GetDynamicObjectCollection(this.Context, new QueryBuilderParemeter()
      {
        FormId = this.FormId,
        SelectItems = SelectorItemInfo.CreateItems(new string[11]
        {
          string.Format("{0} AS FID", SqlMetaUtil.GetFieldName(this.CurrentFormMeta.BusinessInfo.GetDynamicObjectType().PrimaryKey)),
          string.Format("{0}_{1} AS FENTRYID", this.MtrlField.Entity.Key, this.MtrlField.Entity.EntryPkFieldName),
          this.SrcOrgField.Key,
          this.DestOrgField.Key,
          this.MtrlField.Key,
          this.AuxPropField.Key,
          this.WriteDownQtyField.Key,
          this.UnitField.Key,
          string.Format("{0}.FMasterId AS FMMASTERID", this.MtrlField.Key),
          !ObjectUtils.IsNullOrEmpty((object) this.CurrentFormMeta.BusinessInfo.GetField("FBomId")) ? "FBomId.FMasterId AS FBOMMASTERID" : "0 AS FBOMMASTERID",
          !ObjectUtils.IsNullOrEmpty((object) this.CurrentFormMeta.BusinessInfo.GetField("FMTONO")) ? "FMTONO" : "'' AS FMTONO"
        }),
        ExtJoinTables = {
          new ExtJoinTableDescription()
          {
            // The joined table expression is built from @spFId and the count of distinct bill ids,
            // the same distinct id array that is bound to @spFId below, which restricts the query
            // to the batch's bills.
            TableName = StringUtils.GetSqlWithCardinality(dataEntitys.Select<ExtendedDataEntity, long>((Func<ExtendedDataEntity, long>) (s => DataEntityExtend.GetDynamicValue<long>(s.DataEntity, "Id", 0L))).Distinct<long>().ToArray<long>().Length, "@spFId", 1, true),
            TableNameAs = "sp",
            FieldName = "FID",
            ScourceKey = SqlMetaUtil.GetFieldName(this.CurrentFormMeta.BusinessInfo.GetDynamicObjectType().PrimaryKey)
          }
        },
        SqlParams = {
          new SqlParam("@spFId", KDDbType.udt_inttable, (object) ((IEnumerable<ExtendedDataEntity>) dataEntitys).Select<ExtendedDataEntity, long>((Func<ExtendedDataEntity, long>) (s => DataEntityExtend.GetDynamicValue<long>(s.DataEntity, "Id", 0L))).Distinct<long>().ToArray<long>())
        }
      }, (List<SqlParam>) null).ToList<DynamicObject>();
    }

    private void WriteDownBill(Context ctx, DynamicObject operationItem)
    {
      // Rows whose source and destination orgs are equal are not cross-org and are left alone.
      long billSrcOrgId = DataEntityExtend.GetDynamicValue<long>(operationItem, this.SrcOrgField.Key, 0L);
      long billDestOrgId = DataEntityExtend.GetDynamicValue<long>(operationItem, this.DestOrgField.Key, 0L);
      if (billSrcOrgId == billDestOrgId)
        return;
      long interId = DataEntityExtend.GetDynamicValue<long>(operationItem, "FID", 0L);
      long billMtrlMasterId = DataEntityExtend.GetDynamicValue<long>(operationItem, "FMMASTERID", 0L);
      // Builds the key in the same "master_org" format as GetMtrlIdByOrg; a row whose material is
      // not used in the destination org is skipped.
      string index = string.Format("{0}_{1}", billMtrlMasterId, billDestOrgId);
      long destOrgMtrlId;
      if (!this.destOrgMtrlIds.TryGetValue(index, out destOrgMtrlId))
        return;
      long entryId = DataEntityExtend.GetDynamicValue<long>(operationItem, "FENTRYID", 0L);
      // Keeps an entry from producing candidates twice within one batch.
      if (this.HasWDEIds.Contains(entryId))
        return;
      long billAuxPropId = DataEntityExtend.GetDynamicValue<long>(operationItem, this.AuxPropField.Key, 0L);
      decimal writeDownQty = DataEntityExtend.GetDynamicValue<decimal>(operationItem, this.WriteDownQtyField.Key, 0M);
      // TryGetValue writes null into rows when the entry has no linked items, replacing this empty
      // list; BuildWriteDownItems turns null back into an empty list. The same holds for
      // reserveInfo below.
      IEnumerable<ROWriteDownItem> rows = (IEnumerable<ROWriteDownItem>) new List<ROWriteDownItem>();
      this.LinkRoRows.TryGetValue(entryId, out rows);
      // These args carry the BOM master id, MTO number and material master id that
      // BuildWriteDownItems needs for matching; the args from BuildReserveArgs leave those unset.
      GetReserveArgs getReserveArgs = new GetReserveArgs()
      {
        MtrlId = destOrgMtrlId,
        AuxPropId = billAuxPropId,
        SrcOrgId = billSrcOrgId,
        DestOrgId = billDestOrgId,
        BomId = DataEntityExtend.GetDynamicValue<long>(operationItem, "FBOMMASTERID", 0L),
        MtoNo = DataEntityExtend.GetDynamicValue<string>(operationItem, "FMTONO", (string) null),
        MtrlMasterId = billMtrlMasterId
      };
      IEnumerable<DynamicObject> reserveInfo = (IEnumerable<DynamicObject>) new List<DynamicObject>();
      this.ReserveROInfos.TryGetValue(getReserveArgs.Key, out reserveInfo);
      IEnumerable<ROWriteDownItem> writeDownItems = this.BuildWriteDownItems(getReserveArgs, reserveInfo, rows);
      // Only an entry that found candidates is marked as handled.
      if (!ListUtils.IsEmpty<ROWriteDownItem>(writeDownItems))
        this.HasWDEIds.Add(entryId);
      // writeDownQty is this entry's quantity to cover. Each record row reduces it, and whatever
      // is left when the candidates run out is not carried to other entries.
      this.WriteDownRecordList(writeDownItems, ref writeDownQty, interId, entryId);
    }

    private void SaveWriteDownResult()
    {
      // First pass: one conversion request per distinct saved order, from its base unit to its
      // unit, with the order id as PrimaryKey so the results can be matched back.
      List<GetUnitConvertRateArgs> unitConvertRateArgsList = new List<GetUnitConvertRateArgs>();
      foreach (DynamicObject dynamicObject in SavedRoBills.Distinct<DynamicObject>())
      {
        RequirementOrderBillView requirementOrderBillView = (RequirementOrderBillView) dynamicObject;
        GetUnitConvertRateArgs convertRateArgs = new GetUnitConvertRateArgs();
        convertRateArgs.MaterialId = requirementOrderBillView.MaterialId_Id;
        long num;
        if (requirementOrderBillView.MaterialId != null)
          num = requirementOrderBillView.MaterialId.MsterID;
        else
          num = 0L;
        convertRateArgs.MasterId = num;
        convertRateArgs.SourceUnitId = requirementOrderBillView.BaseUnitId_Id;
        convertRateArgs.DestUnitId = requirementOrderBillView.UnitID_Id;
        convertRateArgs.PrimaryKey = requirementOrderBillView.Id;
        unitConvertRateArgsList.Add(convertRateArgs);
      }
      // A single call fetches every rate, keyed by the PrimaryKey set above.
      Dictionary<long, UnitConvert> convertRateList = AppServiceContext.BDService.GetUnitConvertRateList(this.Context, unitConvertRateArgsList);
      foreach (DynamicObject dynamicObject in SavedRoBills.Distinct<DynamicObject>())
      {
        RequirementOrderBillView requirementOrderBillView = (RequirementOrderBillView) dynamicObject;
        UnitConvert unitConvert;
        // ReMainQty is recalculated from the lowered base quantity; an order without a rate keeps
        // its old ReMainQty.
        if (convertRateList.TryGetValue(requirementOrderBillView.Id, out unitConvert))
          requirementOrderBillView.ReMainQty = unitConvert.ConvertQty(requirementOrderBillView.ReMainBaseQty, "");
      }
      if (!ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>) this.SavedRoBills))
      {
        // The orders go through the full save service of the requirement order form, not the raw
        // data save used for records.
        IOperationResult operationResult = AppServiceContext.SaveService.Save(this.Context, this.ROFormMeta.BusinessInfo, ((IEnumerable<DynamicObject>) this.SavedRoBills.Distinct<DynamicObject>()).ToArray<DynamicObject>(), (OperateOption) null, "");
        // A failed save is logged and the record rows below are not written.
        if (!operationResult.IsSuccess)
        {
          StringBuilder stringBuilder = new StringBuilder();
          foreach (ValidationErrorInfo validationError in operationResult.ValidationErrors)
            stringBuilder.AppendLine(validationError.Message);
          foreach (OperateResult operateResult in (Collection<OperateResult>) operationResult.OperateResult)
          {
            if (!operateResult.SuccessStatus)
              stringBuilder.AppendLine(operateResult.Message);
          }
          LoggerWithContext.Info(this.Context, "PLN_BackSaveROHandle", stringBuilder.ToString());
          return;
        }
      }
      // Records are written only after the orders saved successfully, or when no order needed
      // saving.
      if (ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>) this.RecourdRows))
        return;
      // Primary keys are assigned just before the records are saved.
      AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, this.RecourdRows.ToArray(), this.RecordFormMeta.BusinessInfo.GetDynamicObjectType());
      MFGDataManagerUtil.SaveData(this.Context, (IEnumerable) this.RecourdRows, this.RecordFormMeta.BusinessInfo.GetDynamicObjectType(), true, true);
    }

    /// <summary>
    /// Builds one entry's write-down candidates from every loaded order that matches it. Each
    /// order's remaining base quantity is split into linked, reserved and normal portions, and the
    /// candidates are returned in consumption order.
    /// </summary>
    private IEnumerable<ROWriteDownItem> BuildWriteDownItems(GetReserveArgs args, IEnumerable<DynamicObject> reserveInfo, IEnumerable<ROWriteDownItem> curReserveWriteDownItems)
    {
      List<ROWriteDownItem> writeDownItemList = new List<ROWriteDownItem>();
      if (reserveInfo == null)
        reserveInfo = (IEnumerable<DynamicObject>) new List<DynamicObject>();
      // Ids of orders that have reserve rows under this entry's key; evaluated again on each
      // Contains call.
      IEnumerable<long> reservedRoIds = reserveInfo.Select<DynamicObject, long>((Func<DynamicObject, long>) (e => Convert.ToInt64(e["fid"])));
      if (curReserveWriteDownItems == null)
        curReserveWriteDownItems = (IEnumerable<ROWriteDownItem>) new List<ROWriteDownItem>();
      // Ids of orders already linked to this bill entry.
      IEnumerable<long> curWriteDownRoIds = curReserveWriteDownItems.Select<ROWriteDownItem, long>((Func<ROWriteDownItem, long>) (e => ((RequirementOrderBillView) e.ROItem).Id));
      IMrpDSDataService service = AppServiceContext.GetService<IMrpDSDataService>();
      foreach (DynamicObject roBill in this.ROBills)
      {
        RequirementOrderBillView billView = (RequirementOrderBillView) roBill;
        // An order matches when its material is the destination-org material and its demand and
        // supply orgs equal the entry's destination and source orgs. BOM, MTO number and auxiliary
        // property are then checked through IMrpDSDataService.
        if (billView.MaterialId_Id == args.MtrlId && billView.DemandOrgId_Id == args.DestOrgId && billView.SupplyOrgId_Id == args.SrcOrgId)
        {
          long bomId = ObjectUtils.IsNullOrEmpty((object) billView.BomId) ? 0L : billView.BomId.MsterID;
          if (service.IsBomIdMatch(this.Context, args.MtrlMasterId, args.BomId, bomId, Enu_InvPtyMatchType.KdAllFlexItem))
          {
            if (service.IsMtoNoMatch(this.Context, args.MtrlMasterId, args.MtoNo, billView.MtoNo, Enu_InvPtyMatchType.KdAllFlexItem) && service.IsAuxPropIdMatch(this.Context, args.MtrlMasterId, args.AuxPropId, billView.AuxPropId_Id, this.DsMatchOption))
            {
              // Read live from the shared order object, so quantity taken by earlier entries is
              // already gone.
              decimal reMainBaseQty = billView.ReMainBaseQty;
              // An order without reserve rows becomes a single Normal item for its whole remaining
              // base quantity, carrying the order's own priority.
              if (!reservedRoIds.Contains<long>(((RequirementOrderBillView) roBill).Id))
              {
                ROWriteDownItem roWriteDownItem = new ROWriteDownItem((DynamicObject) roBill);
                roWriteDownItem.WriteDownQty = billView.ReMainBaseQty;
                roWriteDownItem.WriteDownType = Enu_WriteDownType.Normal;
                roWriteDownItem.ReserveProprity = ((RequirementOrderBillView) roBill).Priority;
                writeDownItemList.Add(roWriteDownItem);
              }
              else
              {
                IEnumerable<DynamicObject> roReserveInfos = reserveInfo.Where<DynamicObject>((Func<DynamicObject, bool>) (e => Convert.ToInt64(e["fid"]) == ((RequirementOrderBillView) roBill).Id));
                // A reserved order that is also linked to this entry first yields a
                // DirectProductLinkage item. Its quantity is the smaller of the order's remaining
                // quantity and the linked quantity, it keeps the linked item's priority, and that
                // amount comes off the reserve row whose freserveId equals the linked item's
                // reserve id.
                if (curWriteDownRoIds.Contains<long>(((RequirementOrderBillView) roBill).Id))
                {
                  ROWriteDownItem curItem = curReserveWriteDownItems.FirstOrDefault<ROWriteDownItem>((Func<ROWriteDownItem, bool>) (e => ((RequirementOrderBillView) e.ROItem).Id == ((RequirementOrderBillView) roBill).Id));
                  decimal num = reMainBaseQty > curItem.WriteDownQty ? curItem.WriteDownQty : reMainBaseQty;
                  ROWriteDownItem roWriteDownItem = new ROWriteDownItem((DynamicObject) roBill);
                  roWriteDownItem.WriteDownQty = num;
                  roWriteDownItem.WriteDownType = Enu_WriteDownType.DirectProductLinkage;
                  roWriteDownItem.ReserveProprity = curItem.ReserveProprity;
                  writeDownItemList.Add(roWriteDownItem);
                  reMainBaseQty -= num;
                  DynamicObject dynamicObject = roReserveInfos.Where<DynamicObject>((Func<DynamicObject, bool>) (e => e["freserveId"].ToString().Equals(curItem.ReserveId.ToString()))).FirstOrDefault<DynamicObject>();
                  // With no reserve row for that reserve id, the loop moves on to the next order,
                  // so this order gets no Reserve or leftover Normal item.
                  if (dynamicObject == null)
                    continue;
                  decimal recordBaseQty = Convert.ToDecimal(dynamicObject["fbaseqty"]);
                  dynamicObject["fbaseqty"] = recordBaseQty - num;
                }
                // Each reserve row with quantity left yields a Reserve item for the smaller of
                // that quantity and what remains of the order, with the row's own priority. The
                // row is then set to 0 even if less was taken, so later entries sharing the key
                // cannot use it again.
                foreach (DynamicObject dynamicObject in roReserveInfos)
                {
                  decimal recordBaseQty = Convert.ToDecimal(dynamicObject["fbaseqty"]);
                  if (recordBaseQty > 0M)
                  {
                    decimal takenQty = reMainBaseQty > recordBaseQty ? recordBaseQty : reMainBaseQty;
                    ROWriteDownItem roWriteDownItem = new ROWriteDownItem((DynamicObject) roBill);
                    roWriteDownItem.WriteDownQty = takenQty;
                    roWriteDownItem.ReserveProprity = Convert.ToInt64(dynamicObject["fpriority"]);
                    roWriteDownItem.WriteDownType = Enu_WriteDownType.Reserve;
                    writeDownItemList.Add(roWriteDownItem);
                    dynamicObject["fbaseqty"] = 0M;
                    reMainBaseQty -= roWriteDownItem.WriteDownQty;
                  }
                }
                // Whatever is left after the linked and reserved portions becomes a Normal item.
                // Example: remaining 100 with a linked 30 and a matching reserve row of 50 gives
                // 30 linked (row drops to 20), then 20 reserved, then 50 normal.
                if (reMainBaseQty > 0M)
                {
                  ROWriteDownItem roWriteDownItem = new ROWriteDownItem((DynamicObject) roBill);
                  roWriteDownItem.WriteDownQty = reMainBaseQty;
                  roWriteDownItem.WriteDownType = Enu_WriteDownType.Normal;
                  roWriteDownItem.ReserveProprity = billView.Priority;
                  writeDownItemList.Add(roWriteDownItem);
                }
              }
            }
          }
        }
      }
      // Items are grouped by write-down type and the groups ordered by enum value. Normal items
      // then go by earliest demand date; the other types go by highest reserve priority, then
      // earliest demand date. Items can carry 0 quantity, and both write-down methods skip those.
      List<ROWriteDownItem> roWriteDownItemList = new List<ROWriteDownItem>();
      foreach (IGrouping<Enu_WriteDownType, ROWriteDownItem> roReserveInfos in writeDownItemList.GroupBy<ROWriteDownItem, Enu_WriteDownType>((Func<ROWriteDownItem, Enu_WriteDownType>) (e => e.WriteDownType)).OrderBy<IGrouping<Enu_WriteDownType, ROWriteDownItem>, Enu_WriteDownType>((Func<IGrouping<Enu_WriteDownType, ROWriteDownItem>, Enu_WriteDownType>) (e => e.Key)))
      {
        if (roReserveInfos.Key == Enu_WriteDownType.Normal)
          roWriteDownItemList.AddRange(roReserveInfos.OrderBy<ROWriteDownItem, DateTime?>((Func<ROWriteDownItem, DateTime?>) (e => ((RequirementOrderBillView) e.ROItem).DemandDate)));
        else
          roWriteDownItemList.AddRange(roReserveInfos.OrderByDescending<ROWriteDownItem, long>((Func<ROWriteDownItem, long>) (e => e.ReserveProprity)).ThenBy<ROWriteDownItem, DateTime?>((Func<ROWriteDownItem, DateTime?>) (e => ((RequirementOrderBillView) e.ROItem).DemandDate)));
      }
      return (IEnumerable<ROWriteDownItem>) roWriteDownItemList;
    }

    private void DataPreparation(List<DynamicObject> operationItems)
    {
      // Both result lists are reset per batch.
      this.SavedRoBills = new List<DynamicObject>();
      this.RecourdRows = new List<DynamicObject>();
      // Entry ids come from the queried rows so the helper can fetch orders already linked to
      // those entries.
      IEnumerable<long> entryIds = operationItems.Select<DynamicObject, long>((Func<DynamicObject, long>) (s => DataEntityExtend.GetDynamicValue<long>(s, "FENTRYID", 0L)));
      this.LinkRoRows = this.WriteDownHelper.GetLinkRoBill(this.Context, entryIds);
      this.DirectLinkRoRows = new Dictionary<long, List<ROWriteDownItem>>();
      if (!ListUtils.IsEmpty<KeyValuePair<long, IEnumerable<ROWriteDownItem>>>((IEnumerable<KeyValuePair<long, IEnumerable<ROWriteDownItem>>>) this.LinkRoRows))
      {
        foreach (KeyValuePair<long, IEnumerable<ROWriteDownItem>> linkRoRow in this.LinkRoRows)
        {
          if (!ListUtils.IsEmpty<ROWriteDownItem>(linkRoRow.Value))
          {
            foreach (ROWriteDownItem rowWriteDownItem in linkRoRow.Value)
            {
              // Linked items with a negative ReserveProprity are gathered per entry as direct-link
              // rows; WriteDownRecordList then sends the matching orders down the release path.
              if (rowWriteDownItem.ReserveProprity < 0L)
              {
                if (this.DirectLinkRoRows.Keys.Contains<long>(linkRoRow.Key))
                  this.DirectLinkRoRows[linkRoRow.Key].Add(rowWriteDownItem);
                else
                  this.DirectLinkRoRows.Add(linkRoRow.Key, new List<ROWriteDownItem>()
                  {
                    rowWriteDownItem
                  });
              }
            }
          }
        }
      }
      if (this.IsRoCrossOrgSupply)
        this.WriteDownHelper.RepairCurrentBills(this.Context, this.LinkRoRows, this.SrcOrgField, this.DestOrgField, operationItems);
      // On Save, earlier write-downs of these bills are reversed before the candidate orders are
      // loaded. The orders therefore come back with those quantities restored, and the same
      // entries are not counted twice.
      if (this.IsSaveOperation)
        this.ClearAllExistsWriteDownRow((IEnumerable<DynamicObject>) operationItems);
      // Must be filled before BuildReserveArgs, which only builds args for rows found here.
      this.destOrgMtrlIds = this.GetMtrlIdByOrg(this.Context, (IEnumerable<DynamicObject>) operationItems);
      List<GetReserveArgs> getReserveArgs = this.BuildReserveArgs((IEnumerable<DynamicObject>) operationItems);
      this.ReserveROInfos = this.WriteDownHelper.GetReserveWriteDownInfo(this.Context, getReserveArgs);
      // Loads the candidate orders for every cross-org source/destination pair among the args.
      this.ROBills = this.GetAllWriteDownRoBills((IEnumerable<GetReserveArgs>) getReserveArgs);
    }

    /// <summary>
    /// Consumes one entry's quantity from its ordered candidates: release items first through
    /// WriteDownROReleaseItem, then the rest through WriteDownRecordRow, stopping as soon as the
    /// quantity reaches zero.
    /// </summary>
    private void WriteDownRecordList(IEnumerable<ROWriteDownItem> writeDownItems, ref decimal writeDownQty, long interId, long entryId)
    {
      if (ListUtils.IsEmpty<ROWriteDownItem>(writeDownItems) || writeDownQty <= 0M)
        return;
      List<ROWriteDownItem> releaseItems = new List<ROWriteDownItem>();
      List<ROWriteDownItem> normalItems = new List<ROWriteDownItem>();
      foreach (ROWriteDownItem writeDownItem in writeDownItems)
      {
        long dynamicValue = DataEntityExtend.GetDynamicValue<long>(writeDownItem.ROItem, "Id", 0L);
        // If the entry has direct-link rows, release items are the candidates whose order is among
        // them. Otherwise release items are candidates whose order is listed in DicRoUpdate.
        if (this.DirectLinkRoRows.Keys.Contains<long>(entryId))
        {
          List<ROWriteDownItem> directLinkItems = this.DirectLinkRoRows[entryId];
          if (directLinkItems.Any<ROWriteDownItem>((Func<ROWriteDownItem, bool>) (r => DataEntityExtend.GetDynamicValue<long>(r.ROItem, "Id", 0L) == dynamicValue)))
            releaseItems.Add(writeDownItem);
          else
            normalItems.Add(writeDownItem);
        }
        else if (this.DicRoUpdate.Keys.Contains<long>(dynamicValue))
          releaseItems.Add(writeDownItem);
        else
          normalItems.Add(writeDownItem);
      }
      if (!ListUtils.IsEmpty<ROWriteDownItem>((IEnumerable<ROWriteDownItem>) releaseItems))
      {
        foreach (ROWriteDownItem writeDownItem in releaseItems)
        {
          if (writeDownQty <= 0M)
            break;
          this.WriteDownROReleaseItem(writeDownItem, ref writeDownQty, interId, entryId);
          // A release item with quantity left after its capped release goes to the front of the
          // normal list, so its remainder is taken before other normal items; with several such
          // items, the last one inserted comes first.
          if (writeDownItem.WriteDownQty > 0M)
            normalItems.Insert(0, writeDownItem);
        }
      }
      foreach (ROWriteDownItem writeDownItem in normalItems)
      {
        if (writeDownQty <= 0M)
          break;
        this.WriteDownRecordRow(writeDownItem, ref writeDownQty, interId, entryId);
      }
    }

    /// <summary>
    /// Writes down one release item by the smaller of the entry quantity and the item quantity,
    /// further capped by the order's DicRoUpdate amount. Example: entry 40, item 30 and cap 25 give
    /// a record of 25 and remove the cap, leaving entry 15 and item 5; the item then returns among
    /// normal items, where 5 more are taken.
    /// </summary>
    private void WriteDownROReleaseItem(ROWriteDownItem writeDownItem, ref decimal writeDownQty, long interId, long entryId)
    {
      RequirementOrderBillView roItem = (RequirementOrderBillView) writeDownItem.ROItem;
      if (writeDownItem.WriteDownQty <= 0M)
        return;
      DynamicObject writeDownRecord = new DynamicObject(this.RecordFormMeta.BusinessInfo.GetDynamicObjectType());
      writeDownRecord["BizFormId"] = this.FormId;
      writeDownRecord["BizInterId"] = interId;
      writeDownRecord["BizEntryId"] = entryId;
      writeDownRecord["RoId"] = roItem.Id;
      writeDownRecord["CreatorId_Id"] = this.Context.UserId;
      writeDownRecord["CreateDate"] = this.CurrDateTime;
      decimal releasedQty = writeDownQty <= writeDownItem.WriteDownQty ? writeDownQty : writeDownItem.WriteDownQty;
      decimal roUpdateCap;
      if (this.DicRoUpdate.TryGetValue(roItem.Id, out roUpdateCap))
      {
        if (roUpdateCap < releasedQty)
          releasedQty = roUpdateCap;
        // The cap shrinks by what was released, and at zero or below the order leaves DicRoUpdate,
        // so later entries without direct-link rows treat it as a normal candidate.
        decimal roRemainQty = roUpdateCap - releasedQty;
        if (roRemainQty <= 0M)
          this.DicRoUpdate.Remove(roItem.Id);
        else
          this.DicRoUpdate[roItem.Id] = roRemainQty;
      }
      // The same amount comes off the entry, the item and the shared order, keeping all three in
      // step for later candidates and entries.
      writeDownQty -= releasedQty;
      writeDownItem.WriteDownQty -= releasedQty;
      roItem.ReMainBaseQty -= releasedQty;
      writeDownRecord["WDQty"] = releasedQty;
      // Index is the record's position in RecourdRows at the time it is added: 0, 1, 2 and so on.
      writeDownRecord["Index"] = this.RecourdRows.Count;
      // An order whose remaining base quantity is used up is set to "B", unless it is already "C".
      if (roItem.ReMainBaseQty <= 0M && !StringUtils.EqualsIgnoreCase(roItem.IsClosed, "C"))
        roItem.IsClosed = "B";
      // The record and its order are only collected here; SaveWriteDownResult saves them together.
      this.RecourdRows.Add(writeDownRecord);
      this.SavedRoBills.Add((DynamicObject) roItem);
    }

    /// <summary>
    /// Writes down one normal item by the smaller of the entry quantity and the item quantity, with
    /// no cap, and unlike the release path it leaves the item's own WriteDownQty unchanged.
    /// Example: entry 15 and item 40 give a record of 15 and an entry quantity of 0, which ends the
    /// loop in WriteDownRecordList.
    /// </summary>
    private void WriteDownRecordRow(ROWriteDownItem writeDownItem, ref decimal writeDownQty, long interId, long entryId)
    {
      RequirementOrderBillView roItem = (RequirementOrderBillView) writeDownItem.ROItem;
      if (writeDownItem.WriteDownQty <= 0M)
        return;
      DynamicObject dynamicObject = new DynamicObject(this.RecordFormMeta.BusinessInfo.GetDynamicObjectType());
      dynamicObject["BizFormId"] = this.FormId;
      dynamicObject["BizInterId"] = interId;
      dynamicObject["BizEntryId"] = entryId;
      dynamicObject["RoId"] = roItem.Id;
      dynamicObject["CreatorId_Id"] = this.Context.UserId;
      dynamicObject["CreateDate"] = this.CurrDateTime;
      decimal num = writeDownQty <= writeDownItem.WriteDownQty ? writeDownQty : writeDownItem.WriteDownQty;
      writeDownQty -= num;
      roItem.ReMainBaseQty -= num;
      dynamicObject["WDQty"] = num;
      dynamicObject["Index"] = this.RecourdRows.Count;
      if (roItem.ReMainBaseQty <= 0M && !StringUtils.EqualsIgnoreCase(roItem.IsClosed, "C"))
        roItem.IsClosed = "B";
      this.RecourdRows.Add(dynamicObject);
      this.SavedRoBills.Add((DynamicObject) roItem);
    }

    /// <summary>
    /// Reverses every earlier write-down record of this form for the batch's bills: quantities go
    /// back onto the orders, the orders are saved, and then the records are deleted.
    /// </summary>
    private void ClearAllExistsWriteDownRow(IEnumerable<DynamicObject> operationItems)
    {
      // LoadWriteDownRecorded returns null when there is nothing to reverse; the IsEmpty check
      // guards the rest.
      List<DynamicObject> recordItems = this.LoadWriteDownRecorded(this.Context, this.FormId, operationItems);
      if (ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>) recordItems))
        return;
      List<DynamicObject> backWriteDownList = this.BackWriteDownList(this.Context, recordItems);
      // The restored orders are saved before the records are deleted, and Distinct keeps one copy
      // of each returned object.
      MFGDataManagerUtil.SaveData(this.Context, (IEnumerable) ((IEnumerable<DynamicObject>) backWriteDownList.Distinct<DynamicObject>()).ToArray<DynamicObject>(), this.ROFormMeta.BusinessInfo.GetDynamicObjectType(), true, true);
      MFGDataManagerUtil.DeleteData(this.Context, (IEnumerable) recordItems.Select<DynamicObject, object>((Func<DynamicObject, object>) (o => o.DynamicObjectType.PrimaryKey.GetValue(o))), this.RecordFormMeta.BusinessInfo.GetDynamicObjectType(), (OperateOption) null);
    }

    /// <summary>
    /// Gathers the restored order of each record; a record whose order cannot be loaded adds
    /// nothing.
    /// </summary>
    private List<DynamicObject> BackWriteDownList(Context ctx, IEnumerable<DynamicObject> recordItems)
    {
      List<DynamicObject> dynamicObjectList = new List<DynamicObject>();
      foreach (DynamicObject recordRow in recordItems)
      {
        DynamicObject dynamicObject = this.DeleteWriteDownRow(recordRow);
        if (dynamicObject != null)
          dynamicObjectList.Add(dynamicObject);
      }
      return dynamicObjectList;
    }

    /// <summary>
    /// Adds a record's quantity back to its order and recomputes the unit quantity with the order's
    /// base-to-unit rate. The order becomes "A" when its remaining base quantity is not 0 or it is
    /// marked "C", and "B" only when it stays at exactly 0. Example: remaining 0 plus a record of
    /// 20 gives 20 and "A".
    /// </summary>
    private DynamicObject DeleteWriteDownRow(DynamicObject recordRow)
    {
      long roId = Convert.ToInt64(recordRow["RoId"]);
      decimal recordWdQty = Convert.ToDecimal(recordRow["WdQty"]);
      DynamicObjectType dynamicObjectType = this.ROFormMeta.BusinessInfo.GetDynamicObjectType();
      DynamicObject dynamicObject = AppServiceContext.ViewService.LoadWithCache(this.Context, new object[1]
      {
        (object) roId
      }, dynamicObjectType, false, (OperateOption) null).FirstOrDefault<DynamicObject>();
      if (dynamicObject == null)
        return (DynamicObject) null;
      RequirementOrderBillView requirementOrderBillView = (RequirementOrderBillView) dynamicObject;
      GetUnitConvertRateArgs convertRateArgs = new GetUnitConvertRateArgs();
      convertRateArgs.MaterialId = requirementOrderBillView.MaterialId_Id;
      long materialMasterId;
      if (requirementOrderBillView.MaterialId != null)
        materialMasterId = requirementOrderBillView.MaterialId.MsterID;
      else
        materialMasterId = 0L;
      convertRateArgs.MasterId = materialMasterId;
      convertRateArgs.SourceUnitId = requirementOrderBillView.BaseUnitId_Id;
      convertRateArgs.DestUnitId = requirementOrderBillView.UnitID_Id;
      UnitConvert convertRate = AppServiceContext.BDService.GetUnitConvertRate(this.Context, convertRateArgs);
      requirementOrderBillView.ReMainBaseQty += recordWdQty;
      requirementOrderBillView.ReMainQty = convertRate.ConvertQty(requirementOrderBillView.ReMainBaseQty, "");
      requirementOrderBillView.IsClosed = requirementOrderBillView.ReMainBaseQty != 0M || StringUtils.EqualsIgnoreCase(requirementOrderBillView.IsClosed, "C") ? "A" : "B";
      return dynamicObject;
    }

    /// <summary>
    /// Builds one reserve lookup per row whose destination-org material is known, holding that
    /// material id, both orgs and the auxiliary property; rows are not deduplicated.
    /// </summary>
    private List<GetReserveArgs> BuildReserveArgs(IEnumerable<DynamicObject> operationItems)
    {
      List<GetReserveArgs> getReserveArgsList = new List<GetReserveArgs>();
      foreach (DynamicObject operationItem in operationItems)
      {
        long argSrcOrgId = DataEntityExtend.GetDynamicValue<long>(operationItem, this.SrcOrgField.Key, 0L);
        long argDestOrgId = DataEntityExtend.GetDynamicValue<long>(operationItem, this.DestOrgField.Key, 0L);
        long argMtrlMasterId = DataEntityExtend.GetDynamicValue<long>(operationItem, "FMMASTERID", 0L);
        string index = string.Format("{0}_{1}", argMtrlMasterId, argDestOrgId);
        long argDestMtrlId;
        if (this.destOrgMtrlIds.TryGetValue(index, out argDestMtrlId))
        {
          long argAuxPropId = DataEntityExtend.GetDynamicValue<long>(operationItem, this.AuxPropField.Key, 0L);
          List<GetReserveArgs> getReserveArgsList1 = getReserveArgsList;
          GetReserveArgs getReserveArgs = new GetReserveArgs();
          getReserveArgs.MtrlId = argDestMtrlId;
          getReserveArgs.SrcOrgId = argSrcOrgId;
          getReserveArgs.DestOrgId = argDestOrgId;
          getReserveArgs.AuxPropId = argAuxPropId;
          getReserveArgsList1.Add(getReserveArgs);
        }
      }
      return getReserveArgsList;
    }

    /// <summary>
    /// Loads every requirement order with FISCLOSED 'A', FDOCUMENTSTATUS 'C' and a positive
    /// remaining base quantity whose demand org and supply org match a destination/source pair
    /// among the args.
    /// </summary>
    private List<DynamicObject> GetAllWriteDownRoBills(IEnumerable<GetReserveArgs> getReserveArgs)
    {
      List<DynamicObject> dynamicObjectList = new List<DynamicObject>();
      using (new SessionScope())
      {
        // The session table holds one row per cross-org pair; args with equal orgs are left out.
        string templateTableDl = "(FSRCID INT,FDESTID INT)";
        string tableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_WriteOrgMap", templateTableDl);
        DataTable table = new DataTable(tableName);
        DataColumn pairSrcColumn = new DataColumn("FSRCID", typeof (long));
        table.Columns.Add(pairSrcColumn);
        DataColumn pairDestColumn = new DataColumn("FDESTID", typeof (long));
        table.Columns.Add(pairDestColumn);
        foreach (GetReserveArgs getReserveArg in getReserveArgs)
        {
          if (getReserveArg.SrcOrgId != getReserveArg.DestOrgId)
          {
            DataRow row = table.NewRow();
            row.BeginEdit();
            row["FSRCID"] = getReserveArg.SrcOrgId;
            row["FDESTID"] = getReserveArg.DestOrgId;
            row.EndEdit();
            table.Rows.Add(row);
          }
        }
        // With no pairs the orders are not queried and an empty list is returned.
        if (table.Rows.Count > 0)
        {
          DBUtils.BulkInserts(this.Context, table);
          AppServiceContext.DbUtils.BuildTemplateTableIndexSql(this.Context, tableName, "FSRCID,FDESTID", "IDX_TM_PLN_WriteOrgMap");
          string sqlFormat = string.Format("SELECT T0.fid FROM T_PLN_REQUIREMENTORDER T0\r\n                            INNER JOIN {0} T1 ON T0.FDEMANDORGID = T1.FDESTID AND T0.FSUPPLYORGID = T1.FSRCID \r\n                            WHERE T0.FISCLOSED = 'A' AND T0.FDOCUMENTSTATUS = 'C' AND T0.FREMAINBASEQTY > 0 ", tableName);
          dynamicObjectList = MFGDataManagerUtil.LoadDataEx(this.Context, this.ROFormMeta.BusinessInfo.GetDynamicObjectType(), sqlFormat, false, (OperateOption) null).ToList<DynamicObject>();
        }
        // Dropped after the query, whether or not rows were inserted.
        DBUtils.DropSessionTemplateTable(this.Context, tableName);
      }
      return dynamicObjectList;
    }

    /// <summary>
    /// Finds the ids of earlier write-down records whose FBIZINTERID is one of the batch's bill ids
    /// and whose FBIZFORMID is this form, then loads them as record objects. It returns null rather
    /// than an empty list when there are no bills or no records.
    /// </summary>
    private List<DynamicObject> LoadWriteDownRecorded(Context ctx, string formId, IEnumerable<DynamicObject> operationItems)
    {
      IEnumerable<object> values = operationItems.Select<DynamicObject, object>((Func<DynamicObject, object>) (o => o["FID"]));
      if (ListUtils.IsEmpty<object>(values))
        return (List<DynamicObject>) null;
      string sqlText = string.Format(" SELECT T0.FID FROM T_PLN_WRITEDOWNRECORD T0 INNER JOIN table(fn_StrSplit(@FID, ',', 1)) T1 ON T0.FBIZINTERID = T1.FID WHERE T0.FBIZFORMID = @FORMID ");
      List<SqlParam> sqlParams = new List<SqlParam>()
      {
        new SqlParam("@FID", KDDbType.udt_inttable, (object) values.Distinct<object>().ToArray<object>()),
        new SqlParam("@FORMID", KDDbType.String, (object) formId)
      };
      List<object> objectList = new List<object>();
      using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, sqlText, sqlParams))
      {
        while (dataReader.Read())
          objectList.Add(dataReader[0]);
      }
      if (ListUtils.IsEmpty<object>((IEnumerable<object>) objectList))
        return (List<DynamicObject>) null;
      return ((IEnumerable<DynamicObject>) AppServiceContext.ViewService.Load(ctx, objectList.ToArray(), this.RecordFormMeta.BusinessInfo.GetDynamicObjectType())).ToList<DynamicObject>();
    }

    /// <summary>
    /// Maps each cross-org row's material master id and destination org to the material id used in
    /// that org. The session table reuses the FSRCID/FDESTID shape, with FSRCID holding the
    /// material master id instead of an org. Example: master 5001 used in org 200 as material 7003
    /// gives key "5001_200" with value 7003.
    /// </summary>
    private Dictionary<string, long> GetMtrlIdByOrg(Context ctx, IEnumerable<DynamicObject> operationItems)
    {
      Dictionary<string, long> mtrlIdByOrg = new Dictionary<string, long>();
      using (new SessionScope())
      {
        string templateTableDl = "(FSRCID INT,FDESTID INT)";
        string tableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_PLN_WriteOrgMap", templateTableDl);
        DataTable table = new DataTable(tableName);
        DataColumn mapSrcColumn = new DataColumn("FSRCID", typeof (long));
        table.Columns.Add(mapSrcColumn);
        DataColumn mapDestColumn = new DataColumn("FDESTID", typeof (long));
        table.Columns.Add(mapDestColumn);
        foreach (DynamicObject operationItem in operationItems)
        {
          long mapSrcOrgId = DataEntityExtend.GetDynamicValue<long>(operationItem, this.SrcOrgField.Key, 0L);
          long mapDestOrgId = DataEntityExtend.GetDynamicValue<long>(operationItem, this.DestOrgField.Key, 0L);
          if (mapSrcOrgId != mapDestOrgId)
          {
            long mapMtrlMasterId = DataEntityExtend.GetDynamicValue<long>(operationItem, "FMMASTERID", 0L);
            DataRow row = table.NewRow();
            row.BeginEdit();
            row["FSRCID"] = mapMtrlMasterId;
            row["FDESTID"] = mapDestOrgId;
            row.EndEdit();
            table.Rows.Add(row);
          }
        }
        if (table.Rows.Count > 0)
        {
          DBUtils.BulkInserts(this.Context, table);
          AppServiceContext.DbUtils.BuildTemplateTableIndexSql(this.Context, tableName, "FSRCID,FDESTID", "IDX_TM_PLN_WriteOrgMap");
          string sql = string.Format("SELECT T0.FMASTERID,T0.FUSEORGID,t0.FMATERIALID FROM T_BD_MATERIAL T0 inner join {0} T1 on t0.FMASTERID = t1.FSRCID WHERE t0.FUSEORGID = t1.FDESTID ", tableName);
          using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
          {
            while (dataReader.Read())
            {
              long int64_1 = Convert.ToInt64(dataReader[0]);
              long int64_2 = Convert.ToInt64(dataReader[1]);
              long int64_3 = Convert.ToInt64(dataReader[2]);
              string index = string.Format("{0}_{1}", int64_1, int64_2);
              // When several material rows share a key, the first one read is kept.
              if (!mtrlIdByOrg.TryGetValue(index, out long _))
                mtrlIdByOrg.Add(index, int64_3);
            }
          }
        }
        // Dropped after the read, whether or not any rows were inserted.
        DBUtils.DropSessionTemplateTable(this.Context, tableName);
      }
      return mtrlIdByOrg;
    }
  }
}
