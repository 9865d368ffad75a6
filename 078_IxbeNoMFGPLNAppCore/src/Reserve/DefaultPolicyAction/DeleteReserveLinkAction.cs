/*
 * Deletes reserve link records as one step of a reserve policy flow, taking its inputs from
 * properties the policy engine fills before calling Do. Do first calls MegerLink, which moves
 * links with no entries into DeleteLinks, merges links that share a business key, and prunes
 * deleted links from ReservelinkData through RemoveDeleteLink. It then raises the before-delete
 * event and removes the links through DataService. While doing so it records sales order entries
 * and reserve bill statuses for the caller. Finally it deletes convert logs for the supply bills
 * tied to the removed or edited PRD_MO and SUB_SUBREQORDER links.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessPolicyModel = Kingdee.BOS.Core.BusinessPolicyModel;
using PLN_ReserveModel = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
    /// <summary>
    /// Properties marked OutputProperty as well as InputProperty are changed in place and handed
    /// back to the flow, so the lists they hold must be non-null when Do runs.
    /// </summary>
    public class DeleteReserveLinkAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [BusinessPolicyModel.InputProperty]
        public ReserveLinkPlugInProxy EventProxy
        {
            get;
            set;
        }

        [BusinessPolicyModel.InputProperty]
        public Context Context
        {
            get;
            set;
        }
        [BusinessPolicyModel.InputProperty]
        public OperateOption Option
        {
            get;
            set;
        }
        [BusinessPolicyModel.InputProperty]
        public BusinessInfo ReserveLinkBusinessInfo
        {
            get;
            set;
        }
        [BusinessPolicyModel.InputProperty]
        public DynamicFormModelProxy LinkModelProxy
        {
            get;
            set;
        }
        [BusinessPolicyModel.InputProperty]
        public FormMetadata LinkMetaData
        {
            get;
            set;
        }
        /// <summary>
        /// Used for the link delete, the convert log lookup and the convert log delete in Do.
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public ReserveDataService DataService
        {
            get;
            set;
        }
        /// <summary>
        /// 数据库中预留关系数据
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb
        {
            get;
            set;
        }
        /// <summary>
        /// 预留关系需要更新的表头状态
        /// </summary>
        [BusinessPolicyModel.InputProperty, BusinessPolicyModel.OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus
        {
            get;
            set;
        }
        /// <summary>
        /// 删除预留关系数据
        /// </summary>
        [BusinessPolicyModel.InputProperty]
        public List<DynamicObject> DeleteLinks
        {
            get;
            set;
        }
        /// <summary>
        /// 预留关系数据
        /// </summary>
        [BusinessPolicyModel.InputProperty, BusinessPolicyModel.OutputProperty]
        public List<DynamicObject> ReservelinkData
        {
            get;
            set;
        }
        /// <summary>
        /// 需要更新预留数量的销售订单分录
        /// </summary>
        [BusinessPolicyModel.InputProperty, BusinessPolicyModel.OutputProperty]
        public List<long> LstSalOrderEntryId
        {
            get;
            set;
        }
        /// <summary>
        /// Fixed identifier returned for this unit.
        /// </summary>
        public override string Name
        {
            get
            {
                return "DeleteReserveLinkAction";
            }
        }

        public override void Do()
        {
            // Both lists must be empty to skip the work. If only DeleteLinks is empty, MegerLink
            // can still move emptied or merged-away links from ReservelinkData into it.
            if (ListUtils.IsEmpty(DeleteLinks) && ListUtils.IsEmpty(ReservelinkData))
            {
                return;
            }
            // Merging runs before the event and the id collection, so plugins and the delete both
            // see the final DeleteLinks set.
            MegerLink();
            ReserveLinkDeleteEvenArgs reserveLinkDeleteEvenArgs = new ReserveLinkDeleteEvenArgs(DeleteLinks);
            // Plugins get the same DeleteLinks list before any record is removed from the
            // database.
            EventProxy.FireBeforeDeleteLinks(reserveLinkDeleteEvenArgs);
            List<object> ids = new List<object>();
            foreach (var obj in DeleteLinks)
            {
                // Every link's Id is collected, whatever its demand form, and becomes the delete
                // list.
                ids.Add(obj["Id"]);
                var sourceFormId = obj.GetDynamicValue<string>("DemandFormID_Id", "");
                if (StringUtils.EqualsIgnoreCase("SAL_SaleOrder", sourceFormId))
                {
                    // A sales order demand adds its entry id to LstSalOrderEntryId, which the flow
                    // reads back as an output.
                    LstSalOrderEntryId.Add(Convert.ToInt64(obj.GetDynamicValue<long>("DemandEntryID", 0)));
                }
                if (StringUtils.EqualsIgnoreCase("PLN_RESERVE", sourceFormId))
                {
                    // A reserve bill demand adds a status entry for its bill and entry with
                    // ReserveStatus C, returned through ReserveBillEntryStatus.
                    ReserveBillEntryStatus.Add(new ReserveBillStatusInfo()
                    {
                        FormID = "PLN_RESERVE",
                        InterID = obj.GetDynamicValue<string>("DemandInterID", ""),
                        EntryID = obj.GetDynamicValue<string>("DemandEntryID", ""),
                        BillNo=obj.GetDynamicValue<string>("DemandBillNO", ""),
                        ReserveStatus = PLN_ReserveModel.Enu_ReserveStatus.C
                    });
                }
            }
            // The ids are published on ReserveOperationResult before the delete call.
            ReserveOperationResult.DeleteLinkId = ids;
            // Deletes the links by id, using LinkMetaData to describe the link form.
            DataService.DeleteReserveLink(ids, LinkMetaData);
            //删除转化日志
            List<OriBillInfo> lstOriBillInfo = new List<OriBillInfo>();
            //删除需求的转化信息
            foreach (ReserveLinkView entity in DeleteLinks)
            {
                // Only links whose parent is PRD_MO or SUB_SUBREQORDER contribute supply bills to
                // the convert log cleanup.
                if (StringUtils.EqualsIgnoreCase(entity.ParentFormID_Id, "PRD_MO") ||
                   (StringUtils.EqualsIgnoreCase(entity.ParentFormID_Id, "SUB_SUBREQORDER")))
                {
                    // Starts from the link's live entity rows. When the entity list counts as
                    // empty, the rows already marked deleted in the collection are appended as
                    // well.
                    var entityData = entity.EntityList.DynamicObjects.ToList();
                    if (ListUtils.IsEmpty(entity.EntityList))
                    {
                        entityData.AddRange(entity.EntityList.DynamicObjects.DeleteRows);
                    }
                    foreach (ReserveLinkView.Entity item in entityData)
                    {
                        //增加供应的关联关系 保证完整性
                        if (!StringUtils.IsEmpty(item.StockFormId_Id) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.StockInterId) && !StringUtils.EqualsIgnoreCase(item.StockInterId, "0"))
                        {
                            // Reached only when the row names a stock form and a stock InterId
                            // that is neither blank nor "0". Form, entry and inter id together
                            // identify the supply bill.
                            OriBillInfo oriBillInfo = new OriBillInfo();
                            oriBillInfo.FormID = item.StockFormId_Id;
                            oriBillInfo.EntryID = item.StockEntryId;
                            oriBillInfo.InterID = item.StockInterId;
                            lstOriBillInfo.Add(oriBillInfo);
                        }
                    }

                }
            }
            // Links that stay contribute only the rows removed from their entity collection. That
            // way, supply bills unlinked during editing also have their convert logs looked up.
            foreach (ReserveLinkView entity in ReservelinkData)
            {
                if (StringUtils.EqualsIgnoreCase(entity.ParentFormID_Id, "PRD_MO") ||
                   (StringUtils.EqualsIgnoreCase(entity.ParentFormID_Id, "SUB_SUBREQORDER")))
                {
                    List<DynamicObject> deleteEntityData = new List<DynamicObject>();
                    // DeleteRows are read only when the entity list is not empty.
                    if (!ListUtils.IsEmpty(entity.EntityList))
                    {
                        deleteEntityData.AddRange(entity.EntityList.DynamicObjects.DeleteRows);
                    }
                    foreach (ReserveLinkView.Entity item in deleteEntityData)
                    {
                        //增加供应的关联关系 保证完整性
                        if (!StringUtils.IsEmpty(item.StockFormId_Id) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.StockInterId) && !StringUtils.EqualsIgnoreCase(item.StockInterId, "0"))
                        {
                            OriBillInfo oriBillInfo = new OriBillInfo();
                            oriBillInfo.FormID = item.StockFormId_Id;
                            oriBillInfo.EntryID = item.StockEntryId;
                            oriBillInfo.InterID = item.StockInterId;
                            lstOriBillInfo.Add(oriBillInfo);
                        }
                    }

                }
            }
            // The bill list may hold the same supply bill more than once; it is passed on without
            // de-duplication.
            var logData = DataService.GetLinkConvertLog(lstOriBillInfo);
            if (!ListUtils.IsEmpty(logData))
            {
                // Only the IDs of the found log records are passed to the delete.
                DataService.DeleteConvertLog(logData.Select(x => x.ID).ToList());
            }
        }
        /// <summary>
        /// 合并关联关系
        /// 1、根据业务主键重复的关联关系，先并入到当前的预留关系中
        /// 2、对预留关系根据业务主键进行按明细合并
        /// 
        /// DeleteLinks,ReservelinkData：一个是要删除的，另外一个是当前的预留状态（相当prereservelink和reservelink，后续的有需要res可以直接从ReservelinkData找，就不用从数据库中读取）
        /// </summary>
        public void MegerLink()
        {
            //如果发现明细中已经没有子项（当前版本无挖单，所以需求同步、前台修改、BOS转换都会存在子项被删除）
            var deleteLinks = ReservelinkData.Where(p => (p["Entity"] as DynamicObjectCollection).Count <= 0).ToList();
            // Every link in ReservelinkData whose Entity collection has no rows goes into
            // DeleteLinks. The first RemoveDeleteLink call then takes those links out of
            // ReservelinkData.
            DeleteLinks.AddRange(deleteLinks);
            //预留关系自查
            RemoveDeleteLink();

            // allLinks collects the current links for grouping. Links with Id 0 are tracked by
            // object in noNewLinks, and saved links by id in currentLinkIds, so database rows can
            // be matched either way.
            List<DynamicObject> allLinks = new List<DynamicObject>();//当前预留关系All
            List<DynamicObject> noNewLinks = new List<DynamicObject>();
            HashSet<long> currentLinkIds = new HashSet<long>();
            foreach (DynamicObject link in ReservelinkData)
            {
                allLinks.Add(link);
                long linkId = link.GetDynamicValue<long>("Id", 0);
               
                if (linkId == 0)
                {
                    noNewLinks.Add(link);
                }
                else
                {
                    currentLinkIds.Add(linkId);
                }
            }
            //预留关系包含数据库的预留关系
            if (!ListUtils.IsEmpty(ReserveLinkDataInDb))
            {

                // Works on a copy so the removals below leave ReserveLinkDataInDb unchanged.
                List<ReserveLinkView> currentReserveLinkDataInDb = new List<ReserveLinkView>();
                currentReserveLinkDataInDb.AddRange(ReserveLinkDataInDb);
                HashSet<long> deleteLinkIds = new HashSet<long>();
                List<DynamicObject> noNewDeleteLinks = new List<DynamicObject>();
                // Splits DeleteLinks the same way: unsaved links are matched by object, saved ones
                // by id.
                foreach (DynamicObject link in DeleteLinks)
                {
                    long linkId = link.GetDynamicValue<long>("Id", 0);
                    if (linkId == 0)
                    {
                        noNewDeleteLinks.Add(link);
                    }
                    else
                    {
                        deleteLinkIds.Add(linkId);
                    }
                }
                // Walks backwards so RemoveAt does not shift entries not yet visited. A database
                // link is dropped when it has no entries, is already in the current data, or is
                // being deleted. Example: if a current link has Id 12, the database copy with Id
                // 12 is dropped and the edited version is kept.
                for (int i = currentReserveLinkDataInDb.Count - 1; i >= 0; i--)
                {
                    var reserveLink = currentReserveLinkDataInDb[i];//db当前预留关系
                    //数据库预留关系明细为空，一定是需被删除
                    if (ListUtils.IsEmpty(reserveLink.EntityList)
                        ||//数据库中的预留关系在本次预留中已经存在，且已被修改，所以不需要再次合并了
                        (reserveLink.Id > 0 && currentLinkIds.Contains(reserveLink.Id))
                        || (reserveLink.Id == 0 && noNewLinks.Contains((DynamicObject)reserveLink))//新增的预留关联与数据库中的关联重复，不需要再合并
                        ||//如果数据库预留关系也等被删除，不再处理
                            (reserveLink.Id > 0 && deleteLinkIds.Contains(reserveLink.Id)) || (reserveLink.Id == 0 && noNewDeleteLinks.Contains((DynamicObject)reserveLink))
                        )
                    {
                        currentReserveLinkDataInDb.RemoveAt(i);
                    }
                };
                if (!ListUtils.IsEmpty(currentReserveLinkDataInDb))//如果数据库预留关系与当前预留关系重复
                {
                    // The remaining database links join the grouping through their DataEntity, so
                    // duplicates stored earlier can merge with current links.
                    allLinks.AddRange(currentReserveLinkDataInDb.Select(p => p.DataEntity).ToList());//合并
                }
            }
            // Drops repeated entries so a link reached through both sources is not counted twice
            // in its group.
            allLinks = allLinks.Distinct().ToList();//去除重复对象
            // The business key is the source, parent and demand form, inter and entry ids,
            // trimmed, plus BomEntryId. Example: SrcInterID "100 " and "100" fall into the same
            // group.
            var linkGroup = allLinks.GroupBy(p => new
            {
                SrcFormId = p.GetDynamicObjectItemValue<string>("SrcFormID_Id", "").Trim(),
                SrcInterId = p.GetDynamicObjectItemValue<string>("SrcInterID", "").Trim(),
                SrcEntryId = p.GetDynamicObjectItemValue<string>("SrcEntryID", "").Trim(),
                ParentFormId = p.GetDynamicObjectItemValue<string>("ParentFormID_Id", "").Trim(),
                ParentInterId = p.GetDynamicObjectItemValue<string>("ParentInterID", "").Trim(),
                ParentEntryId = p.GetDynamicObjectItemValue<string>("ParentEntryID", "").Trim(),
                DemandFormId = p.GetDynamicObjectItemValue<string>("DemandFormID_Id", "").Trim(),
                DemandInterId = p.GetDynamicObjectItemValue<string>("DemandInterID", "").Trim(),
                DemandEntryId = p.GetDynamicObjectItemValue<string>("DemandEntryID", "").Trim(),
                BomEntryId = p.GetDynamicObjectItemValue<long>("BomEntryId", 0),
            });
            foreach (var group in linkGroup)//同一业务有多条预留
            {
                var links = group.ToList();
                // A group of one has nothing to merge.
                if (links.Count > 1)
                {
                    //合并预留关系，直接将合并后的预留关系数据返回，是否是新增预留关系通过Status进行设置
                    List<DynamicObject> willDelLinks = new List<DynamicObject>();
                    // MegerReserveLink returns the combined link and reports the links it
                    // absorbed. Those absorbed links are queued in DeleteLinks, and the combined
                    // link is added to ReservelinkData only if it is not already there.
                    var newLink = ReserveLinkExtend.MegerReserveLink(links, out willDelLinks);
                    DeleteLinks.AddRange(willDelLinks);
                    if (!ReservelinkData.Contains(newLink))
                    {
                        ReservelinkData.Add(newLink);
                    }
                }
            }
            //预留关系自查
            RemoveDeleteLink();

        }

        /// <summary>
        /// 从预留关系集合中删除已经被删除的预留关系
        /// </summary>
        private void RemoveDeleteLink()
        {
            // With no current links there is nothing to prune.
            if (ListUtils.IsEmpty(ReservelinkData))
            {
                return;
            }
            // Saved deleted links are matched by id, and unsaved ones (Id 0) by List.Contains
            // against the DeleteLinks objects.
            HashSet<long> deleteLinkIds = new HashSet<long>();
            List<DynamicObject> noNewDeleteLinks = new List<DynamicObject>();
            foreach (var link in DeleteLinks)
            {
                long linkId = link.GetDynamicValue<long>("Id", 0);
                if (linkId == 0)
                {
                    noNewDeleteLinks.Add(link);
                }
                else
                {
                    deleteLinkIds.Add(linkId);
                }
            }
            // Removes from the end so indices still to be visited stay valid.
            for (int i = ReservelinkData.Count - 1; i >= 0; i--)
            {
                var reserveLink = ReservelinkData[i];
                long linkId = reserveLink.GetDynamicValue<long>("Id", 0);
                // && binds tighter than ||, so this reads as (Id > 0 and the id is deleted) or (Id
                // 0 and the object is deleted). Example: a link with Id 7 is removed when
                // DeleteLinks holds a link with Id 7.
                if (linkId > 0 && deleteLinkIds.Contains(linkId) || (linkId == 0 && noNewDeleteLinks.Contains(reserveLink)))
                {
                    ReservelinkData.RemoveAt(i);
                }
            }
        }
    }

}
