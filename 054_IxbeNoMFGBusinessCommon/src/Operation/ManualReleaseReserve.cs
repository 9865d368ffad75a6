/*
 * Manually releases reservation links for the selected head or entry rows of a bill, either from
 * an open bill or from a list. ExecuteOperation checks the reservation system setting, the
 * function permission, a saved primary key and a configured material-field parameter, then runs
 * the operation's validators and removes rows that failed. After the user confirms,
 * ReleaseReserveLink looks up relation links, builds a success or failure message per row,
 * releases the links and writes back a reserve-type field for rows tied to a link of type "0".
 * Messages from every stage collect in the shared resultCollection field, which is shown to the
 * user and written to the system operation log.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
 /// <summary>
 /// Instances hold state between calls (resultCollection and the cached PassIds), and
 /// GetNewInstance returns a fresh object whose resultCollection starts empty.
 /// </summary>
 public class ManualReleaseReserve : Kingdee.BOS.Core.Bill.AbstractBillOperation
 {
  public override Kingdee.BOS.Core.DynamicForm.IFormOperation GetNewInstance()
  {
   return new IxbeNo.MFG.BusinessCommon.Operation.ManualReleaseReserve();
  }

  /// <summary>
  /// Returns false as soon as any check fails, and true only once the confirmation dialog has been
  /// shown. The release itself runs later in the dialog callback, so the return value says nothing
  /// about whether any link was actually released.
  /// </summary>
  protected override bool ExecuteOperation()
  {
   // Reads the integer IsEnableReserve setting from MFG_PLNParam with organization 0 and a default
   // of 0. A value of 0 means reservation is disabled, and the operation stops with an error
   // message.
   object systemProfile = MFGServiceHelper.GetSystemProfile<int>(this.View.Context, 0L, "MFG_PLNParam", "IsEnableReserve", 0);
   bool result;
   if (Convert.ToInt32(systemProfile) == 0)
   {
    this.View.ShowErrMessage(ResManager.LoadKDString("请先启用预留服务!", "015065000013622", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
    result = false;
   }
   else
   {
    Context context = this.View.Context;
    BusinessObject businessObject = new BusinessObject();
    businessObject.Id = this.View.OpenParameter.FormId;
    // Checks the function permission for the form of the current view against a fixed permission
    // item id.
    PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(context, businessObject, "c69b26423c8a4ceeb256d3bffe6e0344");
    if (!permissionAuthResult.Passed)
    {
     this.View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的“预留释放”权限！", "015065000013584", SubSystemType.MFG, new object[0]), this.View.OpenParameter.FormMetaData.Name), MessageBoxType.Notice);
     result = false;
    }
    else
    {
     // In a bill view an unsaved bill has an empty string key or a numeric key of zero or less. In
     // that case the operation stops without showing any message; for example, a new bill with key
     // 0 returns false here.
     bool isBillView = this.View is IBillView;
     if (isBillView)
     {
      object primaryKeyValue = OrmUtils.GetPrimaryKeyValue(this.View.Model.DataObject, true);
      if (primaryKeyValue.GetType() == typeof(string))
      {
       if (string.IsNullOrWhiteSpace(primaryKeyValue.ToString()))
       {
        result = false;
        return result;
       }
      }
      else
      {
       if (Convert.ToInt64(primaryKeyValue) <= 0L)
       {
        result = false;
        return result;
       }
      }
     }
     // InParamFieldList maps the operation's matching parameters to bill fields. At least one
     // entry is required before the material field can be looked up.
     OperationParmListParameter operationParmListParameter = (OperationParmListParameter)this.FormOperation.Parmeter;
     if (operationParmListParameter == null || operationParmListParameter.InParamFieldList == null || operationParmListParameter.InParamFieldList.Count < 1)
     {
      this.View.ShowWarnningMessage(ResManager.LoadKDString("手工释放预留操作未配置任何匹配字段，不能进行手工预留的释放！", "015065000003362", SubSystemType.MFG, new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
      result = false;
     }
     else
     {
      // Groups the parameters by their upper-cased FieldKey, so the lookup below ignores the case
      // in which the key was configured. The indexer requires an entry keyed FMATERIALFIELD;
      // without one it throws KeyNotFoundException.
      Dictionary<string, IGrouping<string, ParmValue>> parmValues = (from g in operationParmListParameter.InParamFieldList
                                                                     group g by g.FieldKey.ToUpperInvariant() into d
                                                                     select d).ToDictionary((IGrouping<string, ParmValue> d) => d.Key, (IGrouping<string, ParmValue> d) => d);
      // The BillFieldKey of the first FMATERIALFIELD parameter names the material field on this
      // bill. That field's Entity decides whether the release works on the bill head or on one
      // entry entity.
      string text = parmValues["FMATERIALFIELD"].FirstOrDefault<ParmValue>().BillFieldKey.ToString();
      Field materail = this.View.BillBusinessInfo.GetField(text);
      if (materail == null)
      {
       this.View.ShowErrMessage(ResManager.LoadKDString("物料字段为空，请确认!", "015065000003363", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
       result = false;
       return result;
      }
      // Null means there was nothing to validate: the list has no current selected row, or the
      // view is neither a list nor a bill.
      IOperationResult operationResult = this.ExecuteValidation();
      if (operationResult == null)
      {
       result = false;
      }
      else
      {
       // ReserveValidation may already have added failure messages to resultCollection, and they
       // are only shown here when validation blocks the whole operation.
       if (!this.ReserveValidation(materail.Entity, operationResult))
       {
        if (!ListUtils.IsEmpty<OperateResult>(this.resultCollection))
        {
         this.View.ShowOperateResult(this.resultCollection, "BOS_BatchTips");
        }
        result = false;
       }
       else
       {
        // Builds one release row per selected head or entry row. Any row whose key matches a row
        // that failed validation is then removed, using a case-insensitive key comparison.
        // Example: with three entries selected and one failing a validator, two rows remain.
        List<ReleaseRowInfo> lstReleaseRow = this.GetReleaseRows(materail.Entity);
        List<OriBillInfo> lstFailRow = this.GetFailBillInfo(materail.Entity, operationResult);
        lstReleaseRow.RemoveAll((ReleaseRowInfo p) => lstFailRow.Any((OriBillInfo c) => StringUtils.EqualsIgnoreCase(c.GetPkKey(), p.GetPkKey())));
        if (ListUtils.IsEmpty<ReleaseRowInfo>(lstReleaseRow))
        {
         if (!ListUtils.IsEmpty<OperateResult>(this.resultCollection))
         {
          this.View.ShowOperateResult(this.resultCollection, "BOS_BatchTips");
         }
         result = false;
        }
        else
        {
         // The dialog reports its result through a callback. Only Yes triggers ReleaseReserveLink;
         // No ends the operation without adding any result message.
         this.View.ShowMessage("请确认是否释放预留？", MessageBoxOptions.YesNo, delegate (MessageBoxResult messageBoxResult)
         {
          if (messageBoxResult == MessageBoxResult.Yes)
          {
           this.ReleaseReserveLink(materail.Entity, lstReleaseRow);
          }
         }, "请确认是否释放预留？", MessageBoxType.Notice);
         result = true;
        }
       }
      }
     }
    }
   }
   return result;
  }

  /// <summary>
  /// Fetches every relation link that touches the given rows. For each link it collects the keys of
  /// the source, parent and demand bills and of each supply entry, and a row counts as linked when
  /// its key equals any collected key. Keys of a link with at least one entry of LinkType "0" also
  /// go into hsLinkKeys. Only those rows get the reserve-type write-back after the release.
  /// </summary>
  public void ReleaseReserveLink(Entity opEntry, List<ReleaseRowInfo> lstReleaseRow)
  {
   if (!(ListUtils.IsEmpty<ReleaseRowInfo>(lstReleaseRow)))
   {
    List<OriBillInfo> lstLinkKey = new List<OriBillInfo>();
    // The identity projection plus Cast passes the release rows to the service as OriBillInfo
    // values.
    DynamicObject[] allRelationLink = ReserveLinkServiceHelper.GetAllRelationLink(base.View.Context, (from o in lstReleaseRow
                                                                                                      select o).Cast<OriBillInfo>().ToList<OriBillInfo>());
    HashSet<string> hsLinkKeys = new HashSet<string>();
    foreach (DynamicObject dynamicObject in allRelationLink)
    {
     List<OriBillInfo> values = new List<OriBillInfo>
     {
      new OriBillInfo(dynamicObject.GetDynamicObjectItemValue("SrcFormID_Id", ""), dynamicObject.GetDynamicObjectItemValue("SrcInterID", ""), dynamicObject.GetDynamicObjectItemValue("SrcEntryID", "")),
      new OriBillInfo(dynamicObject.GetDynamicObjectItemValue("ParentFormID_Id", ""), dynamicObject.GetDynamicObjectItemValue("ParentInterID", ""), dynamicObject.GetDynamicObjectItemValue("ParentEntryID", "")),
      new OriBillInfo(dynamicObject.GetDynamicObjectItemValue("DemandFormID_Id", ""), dynamicObject.GetDynamicObjectItemValue("DemandInterID", ""), dynamicObject.GetDynamicObjectItemValue("DemandEntryID", ""))
     };
     // The link's "Entity" collection holds its supply rows. Each supply row adds one more key for
     // the link.
     DynamicObjectCollection dynamicObjectCollection = dynamicObject["Entity"] as DynamicObjectCollection;
     bool hasLinkTypeZero = false;
     foreach (DynamicObject linkEntry in dynamicObjectCollection)
     {
      values.Add(new OriBillInfo(linkEntry.GetDynamicObjectItemValue("SupplyFormID_Id", ""), linkEntry.GetDynamicObjectItemValue("SupplyInterID", ""), linkEntry.GetDynamicObjectItemValue("SupplyEntryID", "")));
      // LinkType is read as a string and compared with "0", so each link entry is expected to
      // carry a LinkType value.
      string value = linkEntry.GetDynamicValue<string>("LinkType", null);
      if (value.Equals("0"))
      {
       hasLinkTypeZero = true;
      }
     }
     // Keys from every link go into lstLinkKey whatever their link type. This list decides whether
     // a row is reported as linked.
     lstLinkKey.AddRange(values);
     if (hasLinkTypeZero)
     {
      values.ForEach(delegate (OriBillInfo i)
      {
       hsLinkKeys.Add(i.GetPkKey());
      });
     }
    }
    // Gets display labels (bill number plus entry sequence) keyed by the row's PK key. A row
    // without a label gets an empty string in its message.
    Dictionary<string, string> billNOAndSeqNo = this.GetBillNOAndSeqNo(opEntry, lstReleaseRow);
    List<ReleaseRowInfo> list = new List<ReleaseRowInfo>();
    foreach (ReleaseRowInfo releaseRowInfo in lstReleaseRow)
    {
     string strKey = releaseRowInfo.GetPkKey();
     bool noReserveLink = ListUtils.IsEmpty<OriBillInfo>(from p in lstLinkKey
                                                 where StringUtils.EqualsIgnoreCase(p.GetPkKey(), strKey)
                                                 select p);
     string text = string.Empty;
     if (billNOAndSeqNo.Keys.Contains(strKey))
     {
      text = billNOAndSeqNo[strKey];
     }
     // A row that matches no key of any link gets a failure message. Every other row gets a
     // success message, which is added before the release call below runs.
     if (noReserveLink)
     {
      OperateResult item = new OperateResult
      {
       Message = string.Format(ResManager.LoadKDString("{0}不存在预留关系", "015065000003364", SubSystemType.MFG, new object[0]), text),
       SuccessStatus = false
      };
      this.resultCollection.Add(item);
     }
     else
     {
      OperateResult successResult = new OperateResult
      {
       Message = string.Format(ResManager.LoadKDString("{0}手工释放预留成功", "015065000003365", SubSystemType.MFG, new object[0]), text)
      };
      this.resultCollection.Add(successResult);
      // Among linked rows, only those whose key belongs to a link with a LinkType "0" entry are
      // queued for the reserve-type write-back.
      if (hsLinkKeys.Contains(strKey))
      {
       list.Add(releaseRowInfo);
      }
     }
    }
    // All remaining rows go to the release call, including rows already reported as having no
    // reservation link.
    ReserveArgs<ReleaseRowInfo> reserveArgs = new ReserveArgs<ReleaseRowInfo>();
    reserveArgs.SelectRows = lstReleaseRow;
    ReserveLinkServiceHelper.ReleaseReserveLinkAndCleanLinkLog(base.View.Context, reserveArgs, OperateOption.Create());
    // Runs after the release so that the reserve type is written back for rows whose links were
    // just released.
    this.WriteBackReserveTypeField(base.View.Context, list);
    this.View.ShowOperateResult(this.resultCollection, "BOS_BatchTips");
    // Logs the accumulated results under the bill form's subsystem id, the form id and this
    // operation's name.
    MFGCommonUtil.WriteSystemOperateLog(this.View.Context, this.View.BillBusinessInfo.GetForm().SubsysId, this.View.BillBusinessInfo.GetForm().Id, this.FormOperation.OperationName, this.resultCollection);
   }
  }

  /// <summary>
  /// Writes the reserve type back through the material field for the given rows. For PRD_MO and
  /// SUB_SUBREQORDER the target becomes the matching PPBOM form. Its FMaterialID2 field is used as
  /// the material field, and the rows are replaced by the PPBOM entries linked to the released
  /// entries. Nothing is written when there are no rows, no parameters, or when the chosen form
  /// lacks either the material field or FReserveType.
  /// </summary>
  private void WriteBackReserveTypeField(Context ctx, List<ReleaseRowInfo> updReleaseRows)
  {
   if (!(ListUtils.IsEmpty<ReleaseRowInfo>(updReleaseRows)))
   {
    OperationParmListParameter operationParmListParameter = (OperationParmListParameter)this.FormOperation.Parmeter;
    if (operationParmListParameter != null && operationParmListParameter.InParamFieldList != null && operationParmListParameter.InParamFieldList.Count >= 1)
    {
     Dictionary<string, IGrouping<string, ParmValue>> parmValues = (from g in operationParmListParameter.InParamFieldList
                                                                    group g by g.FieldKey.ToUpperInvariant() into d
                                                                    select d).ToDictionary((IGrouping<string, ParmValue> d) => d.Key, (IGrouping<string, ParmValue> d) => d);
     // Reads the same FMATERIALFIELD mapping as ExecuteOperation, which has already confirmed that
     // it exists for this operation.
     string text = parmValues["FMATERIALFIELD"].FirstOrDefault<ParmValue>().BillFieldKey.ToString();
     string fieldkeyFReserveType = "FReserveType";
     string id = this.View.BillBusinessInfo.GetForm().Id;
     BusinessInfo billBusinessInfo = this.View.BillBusinessInfo;
     if (StringUtils.EqualsIgnoreCase(id, "PRD_MO"))
     {
      // Loads the production PPBOM metadata, so the write-back targets that form's fields and not
      // the order's.
      billBusinessInfo = (MetaDataServiceHelper.Load(this.View.Context, "PRD_PPBOM", true) as FormMetadata).BusinessInfo;
      text = "FMaterialID2";
      // Replaces the order rows with PPBOM entry rows whose FMoEntryId1 matches the released order
      // entry ids.
      updReleaseRows = this.GetPPBomReleaseRows(ctx, updReleaseRows, "PRD_PPBOM", "FMoEntryId1");
     }
     else
     {
      if (StringUtils.EqualsIgnoreCase(id, "SUB_SUBREQORDER"))
      {
       billBusinessInfo = (MetaDataServiceHelper.Load(this.View.Context, "SUB_PPBOM", true) as FormMetadata).BusinessInfo;
       text = "FMaterialID2";
       // Same replacement for subcontract requisitions, matching SUB_PPBOM entries on
       // FSubReqEntryId1.
       updReleaseRows = this.GetPPBomReleaseRows(ctx, updReleaseRows, "SUB_PPBOM", "FSubReqEntryId1");
      }
     }
     // Silently skips the write-back when the target form has no such material field or no
     // FReserveType field.
     if (!(ObjectUtils.IsNullOrEmpty(billBusinessInfo.GetField(text)) || ObjectUtils.IsNullOrEmpty(billBusinessInfo.GetField(fieldkeyFReserveType))))
     {
      ReserveViewServiceHelper.WriteBackReserveTypeByMtrl(this.View.Context, billBusinessInfo, text, fieldkeyFReserveType, updReleaseRows);
     }
    }
   }
  }

  /// <summary>
  /// Finds the PPBOM entries that reference the given entry ids and returns them as new release
  /// rows carrying the PPBOM form id, FID, entry id and bill number. EntryIDs that do not parse as
  /// long are dropped, so head-level rows with an empty EntryID never match. If none parse, the
  /// result is empty and no query runs.
  /// </summary>
  private List<ReleaseRowInfo> GetPPBomReleaseRows(Context ctx, List<ReleaseRowInfo> updReleaseRows, string ppbomFormId, string filterFieldKey)
  {
   List<ReleaseRowInfo> list = new List<ReleaseRowInfo>();
   List<ReleaseRowInfo> result;
   if (ListUtils.IsEmpty<ReleaseRowInfo>(updReleaseRows))
   {
    result = list;
   }
   else
   {
    List<long> entryIds = new List<long>();
    foreach (ReleaseRowInfo releaseRowInfo in updReleaseRows)
    {
     long entryId;
     if (long.TryParse(releaseRowInfo.EntryID, out entryId))
     {
      entryIds.Add(entryId);
     }
    }
    if (entryIds.Count == 0)
    {
     result = list;
     return result;
    }
    // A single input row yields an equality filter; otherwise a de-duplicated IN list is used.
    // Example: entry ids "101", "102", "101" with key FMoEntryId1 give "FMoEntryId1 IN(101,102)".
    string filterClauseWihtKey = (updReleaseRows.Count == 1) ? string.Format("{0}={1}", filterFieldKey, entryIds.First<long>()) : string.Format("{0} IN({1})", filterFieldKey, string.Join(",", entryIds.Distinct<long>()));
    QueryBuilderParemeter qPara = new QueryBuilderParemeter
    {
     FormId = ppbomFormId,
     SelectItems = SelectorItemInfo.CreateItems(new string[]
     {
      "FID",
      "FBillNo",
      "FEntity_FEntryId"
     }),
     FilterClauseWihtKey = filterClauseWihtKey
    };
    // One released entry can map to several PPBOM entries, and each returned PPBOM entry becomes
    // its own release row.
    DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(ctx, qPara, null);
    foreach (DynamicObject dynObj in dynamicObjectCollection)
    {
     ReleaseRowInfo item = new ReleaseRowInfo(ppbomFormId, dynObj.GetDynamicValue<string>("FID", null), dynObj.GetDynamicValue<string>("FEntity_FEntryId", null))
     {
      BillNo = dynObj.GetDynamicValue<string>("FBillNo", null)
     };
     list.Add(item);
    }
    result = list;
   }
   return result;
  }

  /// <summary>
  /// Builds a label for each release row, keyed by GetPkKey: the formatted bill number, plus the
  /// entry sequence when the operation entity is an entry entity and the entry is found. Bills are
  /// loaded from cache by distinct InterID. Rows whose bill is missing, whose bill number is blank,
  /// or which have no bill-number field get no entry.
  /// </summary>
  private Dictionary<string, string> GetBillNOAndSeqNo(Entity opEntry, List<ReleaseRowInfo> lstReleaseRow)
  {
   Dictionary<string, string> dictionary = new Dictionary<string, string>();
   List<object> listInterIDS = (from p in lstReleaseRow
                                select p.InterID).ToList<object>();
   Field billNoField = this.View.BillBusinessInfo.GetBillNoField();
   Dictionary<string, string> result;
   if (billNoField == null)
   {
    result = dictionary;
   }
   else
   {
    DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(base.View.Context, (from o in listInterIDS
                                                                                        select o).Distinct<object>().ToArray<object>(), this.View.BillBusinessInfo.GetDynamicObjectType());
    if (ListUtils.IsEmpty<DynamicObject>(array))
    {
     result = dictionary;
    }
    else
    {
     // Groups loaded bills by their Id as a string, so a row's InterID string must equal that text
     // to be found.
     Dictionary<string, List<DynamicObject>> billsById = (from g in array
                                                            group g by g["Id"].ToString() into k
                                                            select k).ToDictionary((IGrouping<string, DynamicObject> k) => k.Key, (IGrouping<string, DynamicObject> v) => v.ToList<DynamicObject>());
     foreach (ReleaseRowInfo releaseRowInfo in lstReleaseRow)
     {
      string value = string.Empty;
      if (billsById.TryGetValue(releaseRowInfo.InterID, out var list) && !ListUtils.IsEmpty<DynamicObject>(list))
      {
       DynamicObject dynamicObject = list.FirstOrDefault<DynamicObject>();
       string billNo = string.Empty;
       billNo = dynamicObject[billNoField.PropertyName].ToString();
       if (!string.IsNullOrWhiteSpace(billNo))
       {
        value = string.Format(ResManager.LoadKDString("单据编号:{0}", "015065000003366", SubSystemType.MFG, new object[0]), billNo);
        if (opEntry is EntryEntity)
        {
         DynamicObjectCollection dynamicObjectCollection = dynamicObject[opEntry.DynamicProperty.Name] as DynamicObjectCollection;
         // Indexes the bill's entry rows by entry Id string, so that each release row's EntryID
         // can be looked up directly.
         Dictionary<string, IGrouping<string, DynamicObject>> entriesById = (from g in dynamicObjectCollection
                                                                             group g by g["Id"].ToString() into d
                                                                             select d).ToDictionary((IGrouping<string, DynamicObject> d) => d.Key, (IGrouping<string, DynamicObject> d) => d);
         IGrouping<string, DynamicObject> source;
         if (entriesById.TryGetValue(releaseRowInfo.EntryID, out source))
         {
          DynamicObject entryRow = source.FirstOrDefault<DynamicObject>();
          if (entryRow == null)
          {
           // A matched but null entry row skips this release row entirely, so it gets no label
           // even though the bill number is known.
           continue;
          }
          // The sequence comes from the entity's sequence property and is appended as an entry
          // suffix; for example, sequence 3 adds the entry text formatted with 3.
          object entrySeq = opEntry.SeqDynamicProperty.GetValue(entryRow);
          if (entrySeq != null)
          {
           int num = Convert.ToInt32(entrySeq);
           value += string.Format(ResManager.LoadKDString(",第{0}分录", "015065000003367", SubSystemType.MFG, new object[0]), num);
          }
         }
        }
        dictionary[releaseRowInfo.GetPkKey()] = value;
       }
      }
     }
     result = dictionary;
    }
   }
   return result;
  }

  /// <summary>
  /// Converts the current selection into release rows. In a list each ListSelectedRow gives form
  /// id, bill key, entry key and bill number. In a bill, a head entity yields one row with an empty
  /// EntryID, and an entry entity yields one row per selected grid row, all sharing the bill's key
  /// and bill number.
  /// </summary>
  private List<ReleaseRowInfo> GetReleaseRows(Entity opEntity)
  {
   List<ReleaseRowInfo> list = new List<ReleaseRowInfo>();
   if (this.View is IListView)
   {
    foreach (ListSelectedRow row in this.SelectedRows)
    {
     ReleaseRowInfo item = new ReleaseRowInfo(row.FormID, row.PrimaryKeyValue, row.EntryPrimaryKeyValue)
     {
      BillNo = row.BillNo
     };
     list.Add(item);
    }
   }
   else
   {
    string id = this.View.BillBusinessInfo.GetForm().Id;
    IBillModel billModel = this.View.Model as IBillModel;
    string text = billModel.GetPKValue().ToString();
    Field billNoField = this.View.BusinessInfo.GetBillNoField();
    string billNoValue = string.Empty;
    if (billNoField != null)
    {
     // The bill number is taken from the model by field key. A blank value is normalized to an
     // empty string below.
     billNoValue = Convert.ToString(billModel.GetValue(billNoField.Key));
    }
    if (string.IsNullOrWhiteSpace(billNoValue))
    {
     billNoValue = string.Empty;
    }
    if (opEntity is HeadEntity)
    {
     ReleaseRowInfo headRow = new ReleaseRowInfo(id, text, string.Empty)
     {
      BillNo = billNoValue
     };
     list.Add(headRow);
    }
    else
    {
     // Selected grid indices are used directly as positions in the entity's data collection.
     // Negative indices are skipped.
     int[] selectedRows = this.View.GetControl<EntryGrid>(opEntity.Key).GetSelectedRows();
     DynamicObjectCollection dynamicObjectCollection = this.View.Model.GetEntityDataObject(opEntity);
     foreach (int num in selectedRows)
     {
      if (!(num < 0))
      {
       DynamicObject dynamicObject = dynamicObjectCollection[num];
       ReleaseRowInfo entryReleaseRow = new ReleaseRowInfo(id, text, OrmUtils.GetPrimaryKeyValue(dynamicObject, true).ToString())
       {
        BillNo = billNoValue
       };
       list.Add(entryReleaseRow);
      }
     }
    }
   }
   return list;
  }

  /// <summary>
  /// Lists the rows that failed validation, in the same form and key layout that GetReleaseRows
  /// produces, so ExecuteOperation can remove them by key. A successful result yields an empty
  /// list. Head errors map to bill-level keys with an empty EntryID, and entry errors map through
  /// their RowIndex to the entry row's primary key.
  /// </summary>
  private List<OriBillInfo> GetFailBillInfo(Entity opEntry, IOperationResult opResult)
  {
   List<OriBillInfo> list = new List<OriBillInfo>();
   bool isSuccess = opResult.IsSuccess;
   List<OriBillInfo> result;
   if (isSuccess)
   {
    result = list;
   }
   else
   {
    string id = this.View.BillBusinessInfo.GetForm().Id;
    if (opEntry is HeadEntity)
    {
     foreach (ValidationErrorInfo validationErrorInfo in opResult.ValidationErrors)
     {
      OriBillInfo item = new OriBillInfo(id, validationErrorInfo.BillPKID, string.Empty);
      list.Add(item);
     }
    }
    else
    {
     if (this.View is IListView)
     {
      // In a list only keys are known, so the failing bills are loaded from cache by their
      // distinct bill keys. Each error's RowIndex is then resolved within the loaded bill's entry
      // collection.
      object[] data = (from p in opResult.ValidationErrors
                       select p.BillPKID).Distinct<string>().ToArray<string>();
      DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(this.View.Context, data, this.View.BillBusinessInfo.GetDynamicObjectType());
      Dictionary<string, IGrouping<string, DynamicObject>> dictionary = (from g in array
                                                                         group g by OrmUtils.GetPrimaryKeyValue(g, true).ToString() into g
                                                                         select g).ToDictionary((IGrouping<string, DynamicObject> g) => g.Key, (IGrouping<string, DynamicObject> g) => g);
      foreach (ValidationErrorInfo listError in opResult.ValidationErrors)
      {
       IGrouping<string, DynamicObject> source;
       if (dictionary.TryGetValue(listError.BillPKID, out source))
       {
        DynamicObject dynamicObject = source.ToList<DynamicObject>().FirstOrDefault<DynamicObject>();
        DynamicObjectCollection dynamicObjectCollection = dynamicObject[opEntry.EntryName] as DynamicObjectCollection;
        if (dynamicObjectCollection != null)
        {
         DynamicObject failEntryRow = dynamicObjectCollection[listError.RowIndex];
         if (failEntryRow != null)
         {
          OriBillInfo failEntryInfo = new OriBillInfo(id, listError.BillPKID, OrmUtils.GetPrimaryKeyValue(failEntryRow, true).ToString());
          list.Add(failEntryInfo);
         }
        }
       }
      }
     }
     else
     {
      // In a bill view the error's RowIndex points into the entry rows of the current model.
      DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(opEntry);
      foreach (ValidationErrorInfo billError in opResult.ValidationErrors)
      {
       DynamicObject billFailEntryRow = entityDataObject[billError.RowIndex];
       OriBillInfo billFailInfo = new OriBillInfo(id, billError.BillPKID, OrmUtils.GetPrimaryKeyValue(billFailEntryRow, true).ToString());
       list.Add(billFailInfo);
      }
     }
    }
    result = list;
   }
   return result;
  }

  /// <summary>
  /// In a list, only the selection checks in ListValidation can block the operation. Validation
  /// errors on selected entries are shown but still return true, and the failing rows are removed
  /// later through GetFailBillInfo. In a bill, BillValidation decides.
  /// </summary>
  private bool ReserveValidation(Entity opEntity, IOperationResult opResult)
  {
   bool flag = false;
   if (this.View is IListView)
   {
    flag = this.ListValidation(opEntity);
    if (flag)
    {
     List<ValidationErrorInfo> matchChooseErrInfo = this.GetListMatchChooseErrInfo(opResult, opEntity);
     this.ShowValidationMessage(matchChooseErrInfo);
    }
   }
   else
   {
    flag = this.BillValidation(opEntity, opResult);
   }
   return flag;
  }

  /// <summary>
  /// For a head entity, every validation error is relevant. For an entry entity, only errors whose
  /// entry row primary key is among the list's selected EntryPrimaryKeyValue values are kept. Each
  /// error is resolved by loading its bill and indexing its entry collection with RowIndex.
  /// </summary>
  private List<ValidationErrorInfo> GetListMatchChooseErrInfo(IOperationResult result, Entity opEntry)
  {
   List<ValidationErrorInfo> matchedErrors;
   if (opEntry is HeadEntity)
   {
    matchedErrors = result.ValidationErrors;
   }
   else
   {
    List<ValidationErrorInfo> selectedErrors = new List<ValidationErrorInfo>();
    object[] data = (from p in result.ValidationErrors
                     select p.BillPKID).Distinct<string>().ToArray<string>();
    DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(this.View.Context, data, this.View.BillBusinessInfo.GetDynamicObjectType());
    Dictionary<string, IGrouping<string, DynamicObject>> dictionary = (from g in array
                                                                       group g by OrmUtils.GetPrimaryKeyValue(g, true).ToString() into g
                                                                       select g).ToDictionary((IGrouping<string, DynamicObject> g) => g.Key, (IGrouping<string, DynamicObject> g) => g);
    Dictionary<string, IGrouping<string, ListSelectedRow>> selectedByEntryId = (from g in this.SelectedRows
                                                                          group g by g.EntryPrimaryKeyValue into g
                                                                          select g).ToDictionary((IGrouping<string, ListSelectedRow> g) => g.Key, (IGrouping<string, ListSelectedRow> g) => g);
    foreach (ValidationErrorInfo validationErrorInfo in result.ValidationErrors)
    {
     IGrouping<string, DynamicObject> source;
     if (dictionary.TryGetValue(validationErrorInfo.BillPKID, out source))
     {
      DynamicObject dynamicObject = source.ToList<DynamicObject>().FirstOrDefault<DynamicObject>();
      DynamicObjectCollection dynamicObjectCollection = dynamicObject[opEntry.EntryName] as DynamicObjectCollection;
      if (dynamicObjectCollection != null)
      {
       DynamicObject errorEntryRow = dynamicObjectCollection[validationErrorInfo.RowIndex];
       if (errorEntryRow != null)
       {
        string text = OrmUtils.GetPrimaryKeyValue(errorEntryRow, true).ToString();
        IGrouping<string, ListSelectedRow> selectedGroup;
        if (selectedByEntryId.TryGetValue(text, out selectedGroup))
        {
         selectedErrors.Add(validationErrorInfo);
        }
       }
      }
     }
    }
    matchedErrors = selectedErrors;
   }
   return matchedErrors;
  }

  /// <summary>
  /// Runs the validators of this operation for the selected bills (list) or the current bill (bill
  /// view) at the timing point given by the cast constant. The list's primary keys are stored in
  /// PassIds the first time and reused on later calls while PassIds stays non-null.
  /// </summary>
  private IOperationResult ExecuteValidation()
  {
   IOperationResult result;
   if (this.View is IListView)
   {
    if ((base.View as IListView).CurrentSelectedRowInfo != null)
    {
     IListView listView = this.View as IListView;
     ListSelectedRowCollection canDealWithRows = listView.CanDealWithRows;
     if (PassIds == null)
     {
      PassIds = canDealWithRows.GetPrimaryKeyValues();
     }
     result = BusinessDataServiceHelper.Validate(listView.Context, listView.BillBusinessInfo, (object[])PassIds, this.FormOperation.Operation, (Enum_TimingPoint)4, null);
    }
    else
    {
     result = null;
    }
   }
   else
   {
    if (this.View is IBillView)
    {
     IBillView billView = this.View as IBillView;
     object pKValue = billView.Model.GetPKValue();
     result = BusinessDataServiceHelper.Validate(billView.Context, billView.BillBusinessInfo, new object[]
     {
      pKValue
     }, this.FormOperation.Operation, (Enum_TimingPoint)4, null);
    }
    else
    {
     result = null;
    }
   }
   return result;
  }

  /// <summary>
  /// Requires at least one selected row. When the operation works on an entry entity, the first
  /// selected row's EntryEntityKey must match that entity's key, ignoring case; otherwise the user
  /// is told to include that entry in the list filter. Only the first selected row is checked.
  /// </summary>
  private bool ListValidation(Entity opEntity)
  {
   bool result;
   if (this.SelectedRows.Count <= 0)
   {
    this.View.ShowMessage(ResManager.LoadKDString("请选择需进行预留释放的数据行!", "015065000003368", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
    result = false;
   }
   else
   {
    if (opEntity is EntryEntity && !StringUtils.EqualsIgnoreCase(opEntity.Key, this.SelectedRows.FirstOrDefault<ListSelectedRow>().EntryEntityKey))
    {
     this.View.ShowMessage(string.Format(ResManager.LoadKDString("预留释放是针对{0}表体的数据行，请在过滤界面中勾上{0}表体", "015065000003369", SubSystemType.MFG, new object[0]), opEntity.Name), MessageBoxType.Notice);
     result = false;
    }
    else
    {
     result = true;
    }
   }
   return result;
  }

  /// <summary>
  /// Passes when validation succeeded. A failing head blocks the operation after showing the
  /// errors. For entries, only errors on selected grid rows are kept. The operation is blocked when
  /// their count equals the number of selected rows, and otherwise it continues after showing them.
  /// Example: three selected rows with one error each on two of them return true; errors on all
  /// three return false.
  /// </summary>
  private bool BillValidation(Entity opEntity, IOperationResult opResult)
  {
   bool isSuccess = opResult.IsSuccess;
   bool result;
   if (isSuccess)
   {
    result = true;
   }
   else
   {
    if (opEntity is HeadEntity)
    {
     if (!opResult.IsSuccess)
     {
      this.ShowOperateValidationResult(opResult);
      result = false;
      return result;
     }
    }
    else
    {
     List<ValidationErrorInfo> list = new List<ValidationErrorInfo>();
     int[] selectedRows = this.View.GetControl<EntryGrid>(opEntity.Key).GetSelectedRows();
     foreach (ValidationErrorInfo validationErrorInfo in opResult.ValidationErrors)
     {
      if (selectedRows.Contains(validationErrorInfo.RowIndex))
      {
       list.Add(validationErrorInfo);
      }
     }
     if (list.Count == selectedRows.Length)
     {
      this.ShowValidationMessage(list);
      result = false;
      return result;
     }
     this.ShowValidationMessage(list);
    }
    result = true;
   }
   return result;
  }

  /// <summary>
  /// Does nothing when the result is null or has no validation errors.
  /// </summary>
  public void ShowOperateValidationResult(IOperationResult result)
  {
   if (!(result == null))
   {
    if (result.ValidationErrors.Count != 0)
    {
     this.ShowValidationMessage(result.ValidationErrors);
    }
   }
  }

  /// <summary>
  /// Adds one failed OperateResult per error to resultCollection, prefixing the bill number when
  /// one is found for the error's bill key. It then shows a notice.
  /// </summary>
  public void ShowValidationMessage(List<ValidationErrorInfo> errInfo)
  {
   if (!(ListUtils.IsEmpty<ValidationErrorInfo>(errInfo)))
   {
    StringBuilder stringBuilder = new StringBuilder();
    List<object> lstPkId = (from p in errInfo
                            select p.BillPKID).ToList<object>();
    Dictionary<string, string> billNoDic = this.GetBillNoDic(lstPkId);
    foreach (ValidationErrorInfo validationErrorInfo in errInfo)
    {
     string text = string.Empty;
     // TryGetValue leaves text null for an unknown key, and the blank check below handles that the
     // same as an empty bill number.
     billNoDic.TryGetValue(validationErrorInfo.BillPKID, out text);
     if (!string.IsNullOrWhiteSpace(text))
     {
      OperateResult item = new OperateResult
      {
       Message = string.Format(ResManager.LoadKDString("单据编号:{0},", "015065000003370", SubSystemType.MFG, new object[0]), text) + validationErrorInfo.Message,
       SuccessStatus = false
      };
      this.resultCollection.Add(item);
     }
     else
     {
      OperateResult plainResult = new OperateResult
      {
       Message = validationErrorInfo.Message,
       SuccessStatus = false
      };
      this.resultCollection.Add(plainResult);
     }
    }
    this.View.ShowMessage(stringBuilder.ToString(), MessageBoxType.Notice);
   }
  }

  /// <summary>
  /// Maps each bill's Id, as a string, to its bill number, loading the distinct keys from cache.
  /// The result is empty when no keys are given or the form has no bill-number field.
  /// </summary>
  private Dictionary<string, string> GetBillNoDic(List<object> lstPkId)
  {
   Dictionary<string, string> dictionary = new Dictionary<string, string>();
   Dictionary<string, string> result;
   if (ListUtils.IsEmpty<object>(lstPkId))
   {
    result = dictionary;
   }
   else
   {
    Field billNoField = this.View.BillBusinessInfo.GetBillNoField();
    if (billNoField == null)
    {
     result = dictionary;
    }
    else
    {
     DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(base.View.Context, (from o in lstPkId
                                                                                        select o).Distinct<object>().ToArray<object>(), this.View.BillBusinessInfo.GetDynamicObjectType());
     foreach (DynamicObject dynamicObject in array)
     {
      // Later copies of the same bill overwrite earlier ones, so each key keeps a single bill
      // number.
      dictionary[dynamicObject["Id"].ToString()] = dynamicObject[billNoField.PropertyName].ToString();
     }
     result = dictionary;
    }
   }
   return result;
  }

  /// <summary>
  /// Collects the messages from the validation and release steps across all methods.
  /// ShowOperateResult and the system operation log both read it.
  /// </summary>
  private OperateResultCollection resultCollection = new OperateResultCollection();
 }
}
