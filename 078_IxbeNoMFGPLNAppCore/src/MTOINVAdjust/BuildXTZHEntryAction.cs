/*
 * Rebuilds the XTEntity rows of each MTO inventory adjustment document that is not in status B or
 * C. Each selected row of the document's Entity collection produces a pair of rows: a type A row
 * copied from the source row, and a type B clone. option.ReleaseOrConvert decides which row of the
 * pair gets an MTO number. The generated rows from all documents are then given primary keys and
 * have their reference objects loaded in one batch.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MTOINVAdjust
{
    public class BuildXTZHEntryAction
    {
        public void BuildEntrys(Context ctx, MTOINVOption option)
        {
            // With no documents the method returns before any metadata lookup.
            if (ListUtils.IsEmpty(option.MtoInvDatas))
                return;
            // This entity's DynamicObjectType is used to create every new row and is passed to the
            // batch calls at the end.
            Entity xtEntity = option.MtoInvFormMetaData.BusinessInfo.GetEntity("FXTEntity");
            List<DynamicObject> results = new List<DynamicObject>();

            foreach (DynamicObject mtoInvData in option.MtoInvDatas)
            {
                string docStatus = mtoInvData.GetDynamicValue<string>("DocumentStatus");
                // Documents in status B or C are skipped, so their XTEntity rows are left as they
                // are and are not added to results.
                if (StringUtils.EqualsIgnoreCase(docStatus, "B") ||
                    StringUtils.EqualsIgnoreCase(docStatus, "C"))
                    continue;
                DynamicObjectCollection items = mtoInvData.GetDynamicValue<DynamicObjectCollection>("Entity");
                DynamicObjectCollection xtEntities = mtoInvData.GetDynamicValue<DynamicObjectCollection>("XTEntity");
                // Clearing first means each call replaces the rows from an earlier call instead of
                // appending to them.
                xtEntities.Clear();

                // seq counts within one document across both rows of each pair: the first selected
                // item gives A=1 and B=2, the second gives A=3 and B=4.
                int seq = 1;
                foreach (DynamicObject item in items)
                {
                    bool selected = item.GetDynamicValue<bool>("IsSelected");
                    if (selected == false)
                        continue;

                    #region 组织待计算行
                    DynamicObject calculateRow = new DynamicObject(xtEntity.DynamicObjectType);
                    calculateRow["Seq"] = seq++;
                    calculateRow["ConvertType"] = "A";
                    calculateRow["XTMaterialId_Id"] = item["MaterialId_Id"];
                    calculateRow["XTStockUnitId_Id"] = item["StockUnitId_Id"];
                    calculateRow["XTAVBQty"] = item["Qty"];
                    calculateRow["XTQty"] = item["AVBQty"];
                    calculateRow["XTStockOrgId_Id"] = item["StockOrgId_Id"];
                    calculateRow["XTOwnerTypeId"] = item["OwnerTypeId"];
                    calculateRow["XTOwnerId_Id"] = item["OwnerId_Id"];
                    calculateRow["XTStockId_Id"] = item["StockId_Id"];
                    calculateRow["XTLot_Id"] = item["Lot_Id"];
                    calculateRow["XTLot_Text"] = item["Lot_Text"];
                    calculateRow["XTStockStatusId_Id"] = item["StockStatusId_Id"];
                    calculateRow["XTBaseUnitId_Id"] = item["BaseUnitId_Id"];
                    calculateRow["XTBaseAVBQty"] = item["BaseQty"];
                    calculateRow["XTBaseQty"] = item["BaseAVBQty"];
                    calculateRow["XTSecUnitId_Id"] = item["SecUnitId_Id"];
                    calculateRow["XTSecQty"] = item["SecQty"];
                    // Links both generated rows back to the source row as "Id|InvId", for example
                    // 105 and "abc" give "105|abc".
                    string structRowId = $"{item.GetDynamicValue<long>("Id")}|{item.GetDynamicValue<string>("InvId")}";
                    calculateRow["XTInvRowId"] = structRowId;
                    #endregion
                    #region 组织调整后行
                    // The clone is made before any MTO number is set, so the assignment below
                    // lands on only one row of the pair.
                    DynamicObject adjustedRow = OrmUtils.Clone(calculateRow, false, true) as DynamicObject;
                    adjustedRow["ConvertType"] = "B";
                    adjustedRow["Seq"] = seq++;
                    // A value of 1 puts the item's MtoNo on the type A row, and 2 puts DemandMTONO
                    // on the type B row. Any other value sets neither.
                    if (option.ReleaseOrConvert == 1)
                    {
                        calculateRow["XTMtoNo"] = item["MtoNo"];
                    }
                    else if (option.ReleaseOrConvert == 2)
                    {
                        adjustedRow["XTMtoNo"] = item["DemandMTONO"];
                    }
                    #endregion

                    xtEntities.Add(calculateRow);
                    xtEntities.Add(adjustedRow);
                }

                // Rows are gathered across all documents so that keys and references are handled
                // in a single call each.
                results.AddRange(xtEntities);
            }
            if (!ListUtils.IsEmpty(results))
            {
                AppServiceContext.DBService.AutoSetPrimaryKey(ctx, results.ToArray(), xtEntity.DynamicObjectType);
                AppServiceContext.DBService.LoadReferenceObject(ctx, results.ToArray(), xtEntity.DynamicObjectType, false);
            }
        }
    }
}
