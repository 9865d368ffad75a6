using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.MTOINVAdjust
{
    /// <summary>
    /// Builds the direct-transfer rows (entity "FDBEntity") of each adjustment document that is still editable: one row
    /// per selected stock line, linked to it by DBInvRowId "Id|InvId" (the key BuildZZDBBillAction matches). Written from
    /// MTOINVAdjustService.BuildZZDBEntrys and BuildZZDBBillAction, in the form of BuildXTZHEntryAction; the transfer
    /// bill fields (DBSeq, DBBillId, DBEntryId, DBBillNO...) are filled by BuildZZDBBillAction once the bill exists.
    /// </summary>
    public class BuildZZDBEntryAction
    {
        public void BuildEntrys(Context ctx, MTOINVOption option)
        {
            if (ListUtils.IsEmpty(option.MtoInvDatas))
                return;
            Entity dbEntity = option.MtoInvFormMetaData.BusinessInfo.GetEntity("FDBEntity");
            List<DynamicObject> results = new List<DynamicObject>();

            foreach (DynamicObject mtoInvData in option.MtoInvDatas)
            {
                string docStatus = mtoInvData.GetDynamicValue<string>("DocumentStatus");
                if (StringUtils.EqualsIgnoreCase(docStatus, "B") ||
                    StringUtils.EqualsIgnoreCase(docStatus, "C"))
                    continue;
                DynamicObjectCollection items = mtoInvData.GetDynamicValue<DynamicObjectCollection>("Entity");
                DynamicObjectCollection dbEntities = mtoInvData.GetDynamicValue<DynamicObjectCollection>("DBEntity");
                dbEntities.Clear();

                int seq = 1;
                foreach (DynamicObject item in items)
                {
                    bool selected = item.GetDynamicValue<bool>("IsSelected");
                    if (selected == false)
                        continue;
                    DynamicObject dbRow = new DynamicObject(dbEntity.DynamicObjectType);
                    dbRow["Seq"] = seq++;
                    dbRow["DBInvRowId"] = $"{item.GetDynamicValue<long>("Id")}|{item.GetDynamicValue<string>("InvId")}";
                    dbEntities.Add(dbRow);
                }

                results.AddRange(dbEntities);
            }
            if (!ListUtils.IsEmpty(results))
            {
                // BuildZZDBBillAction keys the transfer entries by these ids (ThirdSrcEntryId).
                AppServiceContext.DBService.AutoSetPrimaryKey(ctx, results.ToArray(), dbEntity.DynamicObjectType);
                AppServiceContext.DBService.LoadReferenceObject(ctx, results.ToArray(), dbEntity.DynamicObjectType, false);
            }
        }
    }
}
