/*
 * Turns the selected demand and supply rows into reserve link records, reusing an existing link
 * when one already covers the same demand. Do reads all existing links for the selected source
 * demands once, then groups the selections by source demand, demand and BOM entry. For each group
 * it either appends the group's supply rows to the one matching existing link, or builds a new
 * link from the first row's demand plus all supply rows. Each result goes into ReservelinkData,
 * which must already hold a list before Do runs.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
public class CreateReserveLinkAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
{
public override string Name
{
get
{
return "CreateReserveLinkAction";
}
}
[InputProperty]
public ReserveLinkPlugInProxy EventProxy { get; set; }
[InputProperty]
public Context Context { get; set; }
[InputProperty]
public OperateOption Option { get; set; }
[InputProperty]
public BusinessInfo ReserveLinkBusinessInfo
{
get;
set;
}
[InputProperty]
public DynamicFormModelProxy LinkModelProxy
{
get;
set;
}
[InputProperty]
public FormMetadata LinkMetaData
{
get;
set;
}
[InputProperty]
public ReserveDataService DataService
{
get;
set;
}
/// <summary>
/// 选择的需求和供应
/// </summary>
[InputProperty]
public IEnumerable<ReserveLinkSelectRow> SelectRows
{
get;
set;
}
/// <summary>
/// Link数据
/// </summary>
[InputProperty]
[OutputProperty]
public List<DynamicObject> ReservelinkData { get; set; }
public override void Do()
{
// With nothing selected, ReservelinkData is left untouched.
if (ListUtils.IsEmpty(this.SelectRows)) return;
//原始需求单
IEnumerable<OriBillInfo> srcDemandIds = this.SelectRows.Select(p => p.DemandRow.SrcDemandInfo);
// One lookup for every source demand, filtered in memory per group below, avoids a query per
// group.
var oldReserveData = DataService.CastDynamicObjectToReserveLinkView(
DataService.GetReserveLinkByType(srcDemandIds, this.LinkMetaData.BusinessInfo));
DynamicObjectType dynamicObjectType = LinkMetaData.BusinessInfo.GetDynamicObjectType();

//相同的放一起
var groups = this.SelectRows.GroupBy(p => new
{
SrcFormID = p.DemandRow.SrcDemandInfo.FormID,
SrcInterID = p.DemandRow.SrcDemandInfo.InterID,
SrcEntryID = p.DemandRow.SrcDemandInfo.EntryID,
DemandFormID = p.DemandRow.DemandInfo.FormID,
DemandInterID = p.DemandRow.DemandInfo.InterID,
DemandEntryID = p.DemandRow.DemandInfo.EntryID,
bomEntryId=p.DemandRow.BomEntryId
});
// For example, three selected rows sharing source, demand and BOM entry form one group and yield
// one link holding all their supply rows.
foreach (var subGroup in groups)
{
var olds = oldReserveData.Where(p => p.DemandFormID_Id == subGroup.Key.DemandFormID
&& p.DemandInterID == subGroup.Key.DemandInterID
&& p.DemandEntryID == subGroup.Key.DemandEntryID
&& p.SrcFormID_Id == subGroup.Key.SrcFormID
&& p.SrcInterID == subGroup.Key.SrcInterID
&& p.SrcEntryID == subGroup.Key.SrcEntryID
&& p.BomEntryId == subGroup.Key.bomEntryId
);
// Count() reruns the Where filter on each call.
if (olds.Count() > 0)
{
if (olds.Count() > 1)
{
// A demand key must match at most one existing link, otherwise the target would be ambiguous.
throw new KDException("CreateReserveLinkAction", ResManager.LoadKDString("存在两条以上独立需求一样的预留关系!", "015094000003156", SubSystemType.MFG));
}
ReserveLinkView oldEntity = olds.FirstOrDefault();
//更新当前单据的分录集合
foreach (var item in subGroup.SelectMany(p=>p.SupplyRows, (p, c) => c))
{
// New entries take the existing collection's item type so they fit its schema.
var entity = new DynamicObject(oldEntity.EntityList.DynamicObjects.DynamicCollectionItemPropertyType);
item.ToReserveLinkSupplyRow(entity, true);
oldEntity.EntityList.Add(entity);
}
ReservelinkData.Add(oldEntity.DataEntity);
}
else
{
// Demand fields come only from the first row; the other rows add only their supply rows.
ReserveLinkSelectRow rowData = subGroup.FirstOrDefault();
DynamicObject dynamicObject = new DynamicObject(dynamicObjectType);
rowData.DemandRow.ToReserveLinkDemandRow(dynamicObject);
// Supply rows are written into the new link's "Entity" child collection.
DynamicObjectCollection entityObj = dynamicObject["Entity"] as DynamicObjectCollection;
foreach (var item in subGroup.SelectMany(p => p.SupplyRows, (p,c)=>c))
{
DynamicObject entityData = new DynamicObject(entityObj.DynamicCollectionItemPropertyType);
item.ToReserveLinkSupplyRow(entityData, true);
entityObj.Add(entityData);
}
ReservelinkData.Add(dynamicObject);
}
}
}

}
}
