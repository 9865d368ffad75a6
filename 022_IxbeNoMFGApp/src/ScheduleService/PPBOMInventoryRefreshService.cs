/*
 * Scheduled job that refreshes inventory figures on production and outsourcing material lists
 * (PRD_PPBOM and SUB_PPBOM) whose orders pass an open-status filter. Run first fetches the list
 * ids for each form through GetPPBOMDATA. For each non-empty id set it loads the form metadata,
 * narrows it to the field list from that form's helper, loads the lists with the trimmed type, and
 * passes them in one batch to the matching refresh service. The two forms are processed
 * independently, so an empty result for one skips only that half.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts.SUB;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
namespace IxbeNo.MFG.App.ScheduleService
{
    /// <summary>
    /// 二开1：生产委外用料清单库存刷新执行计划
    /// </summary>
    [Description("生产委外用料清单库存刷新执行计划")]
    public class PPBOMInventoryRefreshService : IScheduleService
    {
        /// <summary>
        /// 运行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schedule"></param>
        public void Run(Context ctx, Schedule schedule)
        {
            #region 获取生产委外用料清单单据Id

            // The ids are fetched in one query with no paging, so every list that passes the
            // filter is loaded and refreshed in a single batch on each run.
            List<long> lstPrdData = GetPPBOMDATA(ctx,"PRD_PPBOM");
            List<long> lstSubData = GetPPBOMDATA(ctx,"SUB_PPBOM");

            #endregion

            #region 刷新生产委外用料清单库存

            #region 生产
            if (!lstPrdData.IsEmpty())
            {
                FormMetadata metadate = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PRD_PPBOM", true);
                List<string> fs = GetPrdPpbomFields();
                // GetSubBusinessInfo limits the object type to the listed fields, so the load
                // stays small. Any field the refresh service reads must appear in
                // GetPrdPpbomFields or it will not be loaded.
                DynamicObjectType dotpe = metadate.BusinessInfo.GetSubBusinessInfo(fs).GetDynamicObjectType();
                // The ids are boxed because LoadData takes an object array, and OfType keeps only
                // the DynamicObject results.
                List<DynamicObject> list = MFGDataManagerUtil.LoadData(ctx, lstPrdData.Select(x => { return (object)x; }).ToArray(), dotpe).OfType<DynamicObject>().ToList();

                //批量刷新库存
                IPPBOGaldeRo srv = AppServiceContext.GetService<IPPBOGaldeRo>();
                srv.RefreshInvetoryDatas(ctx, list);
            }
         
            #endregion
            
            #region 委外
            if (!lstSubData.IsEmpty())
            {
                FormMetadata metadate = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "SUB_PPBOM", true);
                List<string> fs = GetSubPpbomFields();
                DynamicObjectType dotpe = metadate.BusinessInfo.GetSubBusinessInfo(fs).GetDynamicObjectType();
                List<DynamicObject> list = MFGDataManagerUtil.LoadData(ctx, lstSubData.Select(x => { return (object)x; }).ToArray(), dotpe).OfType<DynamicObject>().ToList();

                //批量刷新库存
                ISUBPPBOGaldeRo srv = AppServiceContext.GetService<ISUBPPBOGaldeRo>();
                srv.RefreshInvetoryDatas(ctx,list);
            }

            #endregion

            #endregion
        }

        /// <summary>
        /// 获取未完结订单的用料清单Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private List<long> GetPPBOMDATA(Context ctx, string formId)
        {
            List<long> lstId = new List<long>();
            StringBuilder sb = new StringBuilder();
            // formId is compared ignoring case. Only the two form ids that Run passes have a query
            // here.
            if (formId.EqualsIgnoreCase("PRD_PPBOM"))
            {
                sb.AppendLine(" SELECT T1.FID FROM T_PRD_PPBOM T1 ");
                sb.AppendLine(" INNER JOIN T_PRD_MOENTRY_A T3 ON  T1.FMOENTRYID=T3.FENTRYID ");
                sb.AppendLine(" INNER JOIN T_PRD_MO T4 ON T3.FID=T4.FID ");
                // Keeps lists whose production order has a document status other than Z and cancel
                // status A, and whose order entry status is one of 1 to 5.
                sb.AppendLine(" WHERE T4.FDOCUMENTSTATUS<>'Z' AND T4.FCANCELSTATUS='A' AND T3.FSTATUS IN('1','2','3','4','5') ");
            }
            else if (formId.EqualsIgnoreCase("SUB_PPBOM"))
            {
                sb.AppendLine("  SELECT T1.FID FROM T_SUB_PPBOM T1    ");
                sb.AppendLine(" INNER JOIN T_SUB_REQORDERENTRY T2 ON  T1.FSUBREQENTRYID=T2.FENTRYID    ");
                sb.AppendLine(" INNER JOIN T_SUB_REQORDER T4 ON  T2.FID=T4.FID    ");
                // Same filter for outsourcing requisitions, except that entry status 4 is not
                // included.
                sb.AppendLine(" WHERE T4.FDOCUMENTSTATUS<>'Z' AND T4.FCANCELSTATUS='A' AND T2.FSTATUS IN('1','2','3','5')    ");
            }
            var obj = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sb.ToString());
            // An empty result returns the empty list, which Run treats as nothing to refresh.
            if (obj.IsEmpty())
            {
                return lstId;
            }
            // A row without an FID value yields 0.
            lstId = obj.Select(s => s.GetDynamicValue<long>("FID",0L)).ToList(); 
            return lstId;
        }

        /// <summary>
        /// 生产
        /// </summary>
        /// <returns></returns>
        private List<string> GetPrdPpbomFields()
        {
            // These keys must exist on PRD_PPBOM. They differ from the outsourcing list only in
            // the organization and source-entry fields (FPrdOrgId, FMOEntryID and FMOType here).
            List<string> fields = new List<string>() { "FInventoryDate", "FPrdOrgId", "FMOEntryID", "FMOType", "FMaterialID2", "FSupplyOrg", "FUnitID2", "FBaseUnitID1", "FInventoryQty", "FBaseInventoryQty", "FStockID", "FStockLOCID", "FBomId2", "FMTONO"
                    , "FLot", "FAuxPropID", "FIssueType", "FSrcTransOrgId", "FSrcTransStockId", "FSrcTransStockLocId", "FStockStatusId", "FOwnerTypeId", "FOwnerID" };
            return fields;
        }

        /// <summary>
        /// 委外
        /// </summary>
        /// <returns></returns>
        private List<string> GetSubPpbomFields()
        {
            // Same set as the production list, with FSubOrgId, FSubReqEntryId and FSubReqType in
            // place of the production organization and order-entry fields.
            List<string> fields = new List<string>() { "FInventoryDate", "FSubOrgId", "FSubReqEntryId", "FSubReqType", "FMaterialID2", "FSupplyOrg", "FUnitID2", "FBaseUnitID1", "FInventoryQty", "FBaseInventoryQty", "FStockID", "FStockLOCID", "FBomId2", "FMTONO"
                    , "FLot", "FAuxPropID", "FIssueType", "FSrcTransOrgId", "FSrcTransStockId", "FSrcTransStockLocId", "FStockStatusId", "FOwnerTypeId", "FOwnerID" };
            return fields;
        }
    }
}
