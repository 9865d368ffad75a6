/*
 * Collects the material lots that production order entries currently hold as work in process. It
 * loads pick, feed and return material lines whose header has document status 'C', cancel status
 * 'A' and a date before transOutDate. Each line is copied into a WIP material lot row through its
 * field-link mapping, and return quantities are negated. Rows with the same key are summed, and
 * groups that net to zero or less are dropped. The rest take their units from the PPBOM entry, get
 * a rounded base quantity and a quantity converted into the production unit, and have their
 * reference objects loaded.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List;
using IxbeNo.Core.MFG.Common;
using Kingdee.BOS.App.Data;
using System.Linq;

using Kingdee.BOS.WebApi.Client;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.BD;
using Kingdee.BOS.Log;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.MFG.App
{
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// 获取MO跟IPM相关的物料批号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orderEntryIds"></param>
        /// <param name="transOutDate"></param>
        /// <returns></returns>
        private List<DynamicObject> GetMOWIPMtrlLots(Context ctx, List<long> orderEntryIds, DateTime transOutDate)
        {
            // Holds the mapped rows from all three source bills until they are merged below.
            List<DynamicObject> lstPickeduMtrl = new List<DynamicObject>();

            // Each field-link record maps one source bill entry to the WIP result row. All three
            // are loaded once and reused for every line of their source.
            DynamicObject billLinkPicke = MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", "PRD_Pick2WIPQuery");
            DynamicObject billLinkFeed = MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", "PRD_Feed2WIPLotQuery");
            DynamicObject billLinkReturn = MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", "PRD_Return2WIPLotQuery");
            // 字段映射处理对象
            List<FieldMapHandle> lstPickFieldMapping = MFGBillFieldLinkUtil.GetFieldMappingHandle(ctx, billLinkPicke);
            List<FieldMapHandle> lstFeedFieldMapping = MFGBillFieldLinkUtil.GetFieldMappingHandle(ctx, billLinkFeed);
            List<FieldMapHandle> lstReturnFieldMapping = MFGBillFieldLinkUtil.GetFieldMappingHandle(ctx, billLinkReturn);
            // 查询格式化动态列表
            BusinessInfo resultInfo = (AppServiceContext.MetadataService.Load(ctx, "MFG_WIPMtrlLotQuery") as FormMetadata).BusinessInfo;
            BusinessInfo bizPickInfo = (AppServiceContext.MetadataService.Load(ctx, "PRD_PickMtrl") as FormMetadata).BusinessInfo;
            BusinessInfo bizFeedInfo = (AppServiceContext.MetadataService.Load(ctx, "PRD_FeedMtrl") as FormMetadata).BusinessInfo;
            BusinessInfo bizReturnInfo = (AppServiceContext.MetadataService.Load(ctx, "PRD_ReturnMtrl") as FormMetadata).BusinessInfo;
            // 获取领料单数据
            SqlParam param = new SqlParam("@moids", KDDbType.udt_inttable, orderEntryIds.Distinct().Select(x => (object)x).ToArray());
            // The cutoff is strict: a document dated exactly at transOutDate is left out. The same
            // parameter and date filter serve all three queries, and Distinct keeps repeated order
            // entry ids from being passed twice.
            string whereDate = $"AND T2.FDATE<{{ts '{transOutDate.ToString("yyyy-MM-dd HH:mm:ss")}'}}";

            // Joins the split @moids list on FMOENTRYID, so only pick lines of the requested order
            // entries are returned.
            string strPickSql = $@" SELECT FENTRYID FROM T_PRD_PICKMTRLDATA T0 
INNER JOIN T_PRD_PICKMTRL T2 ON T2.FID=T0.FID AND  T2.FDOCUMENTSTATUS='C' AND T2.FCANCELSTATUS='A' {whereDate}
INNER JOIN table(fn_StrSplit(@moids,',',1)) T1 ON T0.FMOENTRYID = T1.FID ";

            // Only FENTRYID is selected, and it is used as the primary keys for loading the full
            // entry objects.
            DynamicObjectCollection lineCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strPickSql, param);
            DynamicObject[] lstBilldynamicso = AppServiceContext.ViewService.Load(ctx, lineCollection.Select(x => x[0]).ToArray(), bizPickInfo.GetEntity("FEntity").DynamicObjectType);
            foreach (DynamicObject item in lstBilldynamicso)
            {
                // A fresh empty result row is made for each source line, and DoFieldMapping fills
                // it from that line.
                DynamicObject mtrlentry = new DynamicObject(resultInfo.GetEntity("FMtrlEntity").DynamicObjectType);
                MFGBillFieldLinkUtil.DoFieldMapping(lstPickFieldMapping, mtrlentry, item);
                lstPickeduMtrl.Add(mtrlentry);
            }
            // Same pattern as the pick query, applied to feed material lines.
            string strFeedSql = $@" SELECT FENTRYID FROM T_PRD_FEEDMTRLDATA T0 
INNER JOIN T_PRD_FEEDMTRL T2 ON T2.FID=T0.FID AND  T2.FDOCUMENTSTATUS='C' AND T2.FCANCELSTATUS='A'{whereDate}
INNER JOIN table(fn_StrSplit(@moids,',',1)) T1 ON T0.FMOENTRYID = T1.FID ";

            lineCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strFeedSql, param);
            lstBilldynamicso = AppServiceContext.ViewService.Load(ctx, lineCollection.Select(x => x[0]).ToArray(), bizFeedInfo.GetEntity("FEntity").DynamicObjectType);
            foreach (DynamicObject item in lstBilldynamicso)
            {
                DynamicObject mtrlentry = new DynamicObject(resultInfo.GetEntity("FMtrlEntity").DynamicObjectType);
                MFGBillFieldLinkUtil.DoFieldMapping(lstFeedFieldMapping, mtrlentry, item);
                lstPickeduMtrl.Add(mtrlentry);
            }

            // Return lines come from the return entry table but use the same status, date and
            // order entry filters.
            string strReturnSql = $@" SELECT FENTRYID FROM T_PRD_RETURNMTRLENTRY T0 
INNER JOIN T_PRD_RETURNMTRL T2 ON T2.FID=T0.FID AND  T2.FDOCUMENTSTATUS='C' AND T2.FCANCELSTATUS='A' {whereDate}
INNER JOIN table(fn_StrSplit(@moids,',',1)) T1 ON T0.FMOENTRYID = T1.FID ";

            lineCollection = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strReturnSql, param);
            lstBilldynamicso = AppServiceContext.ViewService.Load(ctx, lineCollection.Select(x => x[0]).ToArray(), bizReturnInfo.GetEntity("FEntity").DynamicObjectType);
            foreach (DynamicObject item in lstBilldynamicso)
            {
                DynamicObject mtrlentry = new DynamicObject(resultInfo.GetEntity("FMtrlEntity").DynamicObjectType);
                MFGBillFieldLinkUtil.DoFieldMapping(lstReturnFieldMapping, mtrlentry, item);
                // Returned material leaves WIP, so its quantity is negated and nets against picks
                // and feeds when grouped. For example, picked 10, fed 2 and returned 3 sums to 9.
                mtrlentry["BaseQty"] = -mtrlentry.GetDynamicValue<decimal>("BaseQty");
                lstPickeduMtrl.Add(mtrlentry);
            }


            // 按需求：如物料一致，批次、辅助属性、BOMID 一致就直接合并 
            var mtrlGroups = lstPickeduMtrl.GroupBy((x) => {
                // Rows merge only when PPBOM entry, lot, auxiliary property, BOM, MTO number,
                // owner and keeper all match. The '$' separator keeps adjacent values from running
                // together.
                return string.Format("{0}${1}${2}${3}${4}${5}${6}${7}${8}",
                       x.GetDynamicValue<string>("PPBomEntryId"),
                       x.GetDynamicValue<long>("FLotId_Id"),
                       x.GetDynamicValue<long>("AuxPropID_Id"),
                       x.GetDynamicValue<long>("BOMID_Id"),
                       x.GetDynamicValue<string>("MTONO"),
                       x.GetDynamicValue<long>("OwnerId_Id"),
                       x.GetDynamicValue<string>("OwnerTypeId"),
                       x.GetDynamicValue<long>("KeeperId_Id"),
                       x.GetDynamicValue<string>("KeeperTypeId")); //计入成本信息
            });

            List<DynamicObject> lstCulMtrl = new List<DynamicObject>();
            foreach (var items in mtrlGroups)
            {
                // The first row of each group becomes the merged row. It keeps its own
                // non-quantity fields, and only BaseQty is replaced by the group total.
                DynamicObject beiginMtrl = items.First();
                beiginMtrl["BaseQty"] = items.Sum(x => x.GetDynamicValue<decimal>("BaseQty"));
                // 去除数据为负数的情况
                if (beiginMtrl["BaseQty"].ConvertTo<decimal>(0.0M) <= 0)
                {
                    // A group that nets to zero or below is dropped. For example, picked 5 and
                    // returned 5 gives 0, so nothing is output.
                    continue;
                }
                lstCulMtrl.Add(beiginMtrl);
            }

            // 按单位换算重算实发数量
            if (!ListUtils.IsEmpty(lstCulMtrl))
            {
                // 所有的BOM分录ID
                var ppFormLidIdList = lstCulMtrl.Select(x => x["PPBomEntryId"]).Distinct().ToArray();
                // Only the two unit fields are requested as a sub business info, so the load reads
                // less than the full PPBOM.
                FormMetadata ppBomMetadata = AppServiceContext.MetadataService.Load(ctx, "PRD_PPBOM") as FormMetadata;
                var ppBomBusinessInfo = ppBomMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>() { "FUnitID2", "FBaseUnitID1" });
                // 读取所有分录BOM的基本单位与生产用量单位及数量
                DynamicObject[] ppBomLineObjs = AppServiceContext.ViewService.Load(ctx, ppFormLidIdList, ppBomBusinessInfo.GetEntity("FEntity").DynamicObjectType);
                // Grouping by Id before ToDictionary avoids a duplicate-key exception if the load
                // returns the same entry twice.
                var ppBomLineObjDic = ppBomLineObjs.GroupBy(x => x.GetDynamicValue<long>("Id", 0)).ToDictionary(x => x.Key, x => x);
                var keys = new List<string>();
                // 按物料、基本单位、生产单位收集需要换算的组合
                foreach (var item in lstCulMtrl)
                {
                    IGrouping<long, DynamicObject> group = null;
                    if (!ppBomLineObjDic.TryGetValue(item.GetDynamicValue<long>("PPBomEntryId", 0), out group))
                    {
                        // A row whose PPBOM entry is not found keeps its mapped units and
                        // quantities. The second loop skips it the same way.
                        continue;
                    }
                    DynamicObject ppEntryObj = group.First();
                    // The row's units are overwritten with the PPBOM entry's production and base
                    // units, which the conversion below relies on.
                    item["UnitID_Id"] = ppEntryObj.GetDynamicValue<long>("UnitID_Id", 0);  // 生产中的单位
                    item["BaseUnitID_Id"] = ppEntryObj.GetDynamicValue<long>("BaseUnitID_Id", 0); // 基本单位

                    // 基本单位精度
                    DynamicObject baseUnitObj = ppEntryObj["BaseUnitID"] as DynamicObject;
                    // Missing precision defaults to 0, which rounds the quantity to a whole
                    // number.
                    int basePrecision = baseUnitObj.GetDynamicValue<int>("Precision", 0);
                    // Math.Round on a decimal rounds half to even, so 2.345 at precision 2 becomes
                    // 2.34 and 2.355 becomes 2.36.
                    item["BaseQty"] = Math.Round(item.GetDynamicValue<decimal>("BaseQty", 0.0M), basePrecision);

                    DynamicObject ppMaterialObj = ppEntryObj["MaterialId"] as DynamicObject;

                    // Conversions are requested once per material master, base unit and production
                    // unit combination. A key's position in keys becomes its PrimaryKey in the
                    // request.
                    string key = string.Format("{0}_{1}_{2}", ppMaterialObj.GetDynamicValue<long>("msterID", 0), item["BaseUnitID_Id"], item["UnitID_Id"]);
                    if (!keys.Contains(key))
                    {
                        keys.Add(key);
                    }
                }

                if (!ListUtils.IsEmpty(keys))
                {
                    List<GetUnitConvertRateArgs> convertArgs = new List<GetUnitConvertRateArgs>();
                    foreach (string key in keys)
                    {
                        // Splits the key back into master id, source unit (base) and destination
                        // unit (production).
                        string[] keyParts = key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                        convertArgs.Add(new GetUnitConvertRateArgs()
                        {
                            PrimaryKey = keys.IndexOf(key),
                            MasterId = keyParts[0].ConvertTo<long>(0L),
                            SourceUnitId = keyParts[1].ConvertTo<long>(0L),
                            DestUnitId = keyParts[2].ConvertTo<long>(0L)
                        });
                    }
                    // The returned rates are keyed by the PrimaryKey given in each request, which
                    // is the index into keys.
                    Dictionary<long, UnitConvert> unitConverts = AppServiceContext.BDService.GetUnitConvertRateList(ctx, convertArgs);
                    foreach (var item in lstCulMtrl)
                    {
                        IGrouping<long, DynamicObject> group = null;
                        if (!ppBomLineObjDic.TryGetValue(item.GetDynamicValue<long>("PPBomEntryId", 0), out group))
                        {
                            continue;
                        }
                        DynamicObject ppMaterialObj = group.First()["MaterialId"] as DynamicObject;
                        // The key is rebuilt exactly as in the first loop, so IndexOf finds the
                        // same request index.
                        string key = string.Format("{0}_{1}_{2}", ppMaterialObj.GetDynamicValue<long>("msterID", 0), item["BaseUnitID_Id"], item["UnitID_Id"]);
                        UnitConvert unitConvert = null;
                        // If no rate comes back for a key, Qty stays as the field mapping set it.
                        if (unitConverts.TryGetValue(keys.IndexOf(key), out unitConvert))
                        {
                            // Qty is converted from the already rounded BaseQty.
                            item["Qty"] = unitConvert.ConvertQty(item.GetDynamicValue<decimal>("BaseQty", 0.0M), "");
                        }
                    }
                }
            }
            // 加载关联数据
            AppServiceContext.DBService.LoadReferenceObject(ctx, lstCulMtrl.ToArray(), resultInfo.GetEntity("FMtrlEntity").DynamicObjectType);
            // The returned rows are the same objects created in the mapping loops, not copies.
            return lstCulMtrl;
        }
    }
}
