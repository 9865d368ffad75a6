/*
 * Computes free inventory quantities by taking the base and secondary stock on each inventory
 * record and subtracting what reserve links already hold against it. It can optionally add back
 * the quantity changed by the current transaction. Both quantity methods run the same steps:
 * deduplicate the ids, load the inventory rows, load the reserve links joined to those ids, then
 * group the link entries by supply id. The SubSecQty overloads consume a running secondary
 * quantity against one row at a time, mutating both the row and the caller's counter. The logging
 * methods persist view wrappers by saving their underlying data entities.
 */
using Kingdee.BOS;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    public partial class ReserveDataService : AppServerObject
    {
        #region 获取可用量

        /// <summary>
        /// 获取可用量
        /// </summary>
        public Dictionary<string, decimal> GetFreeInventoryInfo(IEnumerable<object> invIds,
            string tranId, bool isContainCurrOper)
        {
            // Keyed by inventory id string; holds only base quantities, so the secondary figures
            // computed below are dropped here.
            Dictionary<string, decimal> invDic = new Dictionary<string, decimal>();

            if (ListUtils.IsEmpty(invIds))
            {
                return invDic;
            }

            Dictionary<string, InvStockQty> dic = null;
            // The flag picks whether quantities changed by the transaction identified by tranId
            // are added back into the free amount.
            if (isContainCurrOper)
            {
                dic = this.GetFreeInventoryInfoWithSecQty(invIds, tranId);
            }
            else
            {
                dic = this.GetFreeInventoryInfoWithSecQtyNotCurr(invIds, tranId);
            }

            foreach (var getv in dic)
            {
                invDic[getv.Key] = getv.Value.BaseStockQty;
            }

            return invDic;
        }


        public Dictionary<string, InvStockQty> GetFreeInventoryInfoWithSecQty(IEnumerable<object> invIds,
            string tranId)
        {
            List<ReserveLinkView> queryReserveLink = new List<ReserveLinkView>();
            Dictionary<string, InvStockQty> invDic = new Dictionary<string, InvStockQty>();

            if (ListUtils.IsEmpty(invIds))
            {
                return invDic;
            }

            // Ids are normalized to strings and deduplicated, so each inventory record is loaded
            // and reported once even if repeated in the input.
            string[] f_invIdSet = invIds.Select(p => p.ToString()).Distinct().ToArray();

            FormMetadata meta = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "STK_Inventory", true);
            List<string> selectorKeys = new List<string> { "FBaseQty", "FSecQty" };
            // Limits the loaded inventory object to the base and secondary quantity fields so the
            // view load reads only those columns.
            BusinessInfo invBusinessInfo = meta.BusinessInfo.GetSubBusinessInfo(selectorKeys);

            DynamicObject[] invInfos = AppServiceContext.ViewService.Load(this.Context, f_invIdSet, invBusinessInfo.GetDynamicObjectType());

            FormMetadata meta1 = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "PLN_RESERVELINK", true);
            List<string> selectorKeys1 = new List<string> { "FSUPPLYINTERID", "FBASESUPPLYQTY", "FSecQty" };

            BusinessInfo linkBusinessInfo = meta1.BusinessInfo.GetSubBusinessInfo(selectorKeys1);
            QueryBuilderParemeter paramter = new QueryBuilderParemeter();
            paramter.BusinessInfo = linkBusinessInfo;
            paramter.SelectItems.Add(new SelectorItemInfo("FID"));
            paramter.SelectItems.Add(new SelectorItemInfo("FSUPPLYINTERID"));
            // Builds the join table text from the id count and the parameter name; the ids
            // themselves are bound below as a table-valued parameter.
            string tableName = StringUtils.GetSqlWithCardinality(f_invIdSet.Length, "@spFId");

            // Inner-joins reserve links on FSUPPLYINTERID against the id table, so only links
            // whose supply is one of the requested inventory records come back.
            ExtJoinTableDescription join = new ExtJoinTableDescription
            {
                TableName = tableName,
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = "FSUPPLYINTERID"
            };
            paramter.ExtJoinTables.Add(join);

            paramter.SqlParams.Add(new SqlParam("@spFId", KDDbType.udt_varchartable, f_invIdSet));

            DynamicObject[] linkArray = AppServiceContext.ViewService.Load(this.Context, linkBusinessInfo.GetDynamicObjectType(), paramter);

            if (!ListUtils.IsEmpty(linkArray))
            {
                foreach (var dataItem in linkArray)
                {
                    queryReserveLink.Add(new ReserveLinkView(dataItem));
                }
            }
            // Flattens every link's entries and groups them by supply id, giving one group of
            // reserving entries per inventory id for the summing below.
            var invIdReseveMap = queryReserveLink.SelectMany(p => p.EntityList)
                .GroupBy(g => g.SupplyInterID).ToDictionary(d => d.Key);

            //获取当前操作数据
            DynamicObjectCollection currOperLinkLink = ReserveLinkExtend.GetUpdateInvQty(this.Context, invIds, tranId);

            Dictionary<string, DynamicObject> invIdDic = invInfos.ToDictionary(p => p["Id"].ToString());
            foreach (var invId in f_invIdSet)
            {
                DynamicObject invInfo = null;
                // An id with no inventory record gets a default InvStockQty and skips the reserve
                // subtraction, but the current-operation add-back below still applies to it.
                if (!invIdDic.TryGetValue(invId, out invInfo))
                {
                    invDic[invId] = new InvStockQty();
                }
                else
                {
                    // Starts from on-hand stock, then subtracts all reserved quantity. Example:
                    // base 100 with link entries of 30 and 20 leaves 50 free.
                    invDic[invId] = new InvStockQty(invInfo.GetDynamicValue<decimal>("FBaseQty", 0), invInfo.GetDynamicValue<decimal>("SecQty", 0));
                    decimal reservedQty = 0;
                    decimal secReservedQty = 0;

                    IGrouping<string, ReserveLinkView.Entity> linkExistStatusDatas;
                    if (invIdReseveMap.TryGetValue(invId, out linkExistStatusDatas))
                    {
                        reservedQty = linkExistStatusDatas.Sum(s => s.BaseSupplyQty);
                        secReservedQty = linkExistStatusDatas.Sum(s => s.SecQty);
                    }

                    invDic[invId].BaseStockQty -= reservedQty;
                    invDic[invId].SecStockQty -= secReservedQty;
                }

                // Only the first matching update row for an id is used. Continuing the example, an
                // fupdatebaseQty of 10 raises the free base quantity from 50 to 60.
                var currOperlink = currOperLinkLink.FirstOrDefault(p => p["finventoryid"].ToString().Equals(invId));
                if (currOperlink != null)
                {
                    invDic[invId].BaseStockQty +=
                        Convert.ToDecimal(currOperlink["fupdatebaseQty"]);
                    invDic[invId].SecStockQty +=
                        Convert.ToDecimal(currOperlink["fupdatesecqty"]);
                }
            }
            return invDic;
        }
        /// <summary>
        /// Same calculation as GetFreeInventoryInfoWithSecQty without the current-operation
        /// add-back, so the result reflects all existing reservations.
        /// </summary>
        public Dictionary<string, InvStockQty> GetFreeInventoryInfoWithSecQtyNotCurr(IEnumerable<object> invIds,
            string tranId)
        {
            List<ReserveLinkView> queryReserveLink = new List<ReserveLinkView>();
            Dictionary<string, InvStockQty> invDic = new Dictionary<string, InvStockQty>();

            if (ListUtils.IsEmpty(invIds))
            {
                return invDic;
            }

            string[] f_invIdSet = invIds.Select(p => p.ToString()).Distinct().ToArray();

            FormMetadata meta = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "STK_Inventory", true);
            List<string> selectorKeys = new List<string> { "FBaseQty", "FSecQty" };
            BusinessInfo invBusinessInfo = meta.BusinessInfo.GetSubBusinessInfo(selectorKeys);

            DynamicObject[] invInfos = AppServiceContext.ViewService.Load(this.Context, f_invIdSet, invBusinessInfo.GetDynamicObjectType());

            FormMetadata meta1 = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "PLN_RESERVELINK", true);
            List<string> selectorKeys1 = new List<string> { "FSUPPLYINTERID", "FBASESUPPLYQTY", "FSecQty" };

            BusinessInfo linkBusinessInfo = meta1.BusinessInfo.GetSubBusinessInfo(selectorKeys1);
            QueryBuilderParemeter paramter = new QueryBuilderParemeter();
            paramter.BusinessInfo = linkBusinessInfo;
            paramter.SelectItems.Add(new SelectorItemInfo("FID"));
            paramter.SelectItems.Add(new SelectorItemInfo("FSUPPLYINTERID"));
            string tableName = StringUtils.GetSqlWithCardinality(f_invIdSet.Length, "@spFId");

            ExtJoinTableDescription join = new ExtJoinTableDescription
            {
                TableName = tableName,
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = "FSUPPLYINTERID"
            };
            paramter.ExtJoinTables.Add(join);

            paramter.SqlParams.Add(new SqlParam("@spFId", KDDbType.udt_varchartable, f_invIdSet));

            DynamicObject[] linkArray = AppServiceContext.ViewService.Load(this.Context, linkBusinessInfo.GetDynamicObjectType(), paramter);

            if (!ListUtils.IsEmpty(linkArray))
            {
                foreach (var dataItem in linkArray)
                {
                    queryReserveLink.Add(new ReserveLinkView(dataItem));
                }
            }
            var invIdReseveMap = queryReserveLink.SelectMany(p => p.EntityList)
                .GroupBy(g => g.SupplyInterID).ToDictionary(d => d.Key);

            Dictionary<string, DynamicObject> invIdDic = invInfos.ToDictionary(p => p["Id"].ToString());
            foreach (var invId in f_invIdSet)
            {
                DynamicObject invInfo = null;
                if (!invIdDic.TryGetValue(invId, out invInfo))
                {
                    invDic[invId] = new InvStockQty();
                    // Unlike the other variant, a missing inventory record ends that id's
                    // processing with the default quantities.
                    continue;
                }
                invDic[invId] = new InvStockQty(invInfo.GetDynamicValue<decimal>("FBaseQty", 0), invInfo.GetDynamicValue<decimal>("SecQty", 0));
                decimal reservedQty = 0;
                decimal secReservedQty = 0;

                IGrouping<string, ReserveLinkView.Entity> linkExistStatusDatas;
                if (invIdReseveMap.TryGetValue(invId, out linkExistStatusDatas))
                {
                    reservedQty = linkExistStatusDatas.Sum(s => s.BaseSupplyQty);
                    secReservedQty = linkExistStatusDatas.Sum(s => s.SecQty);
                }

                // Nothing prevents a negative result when reservations exceed stock; 10 on hand
                // with 15 reserved yields -5.
                invDic[invId].BaseStockQty -= reservedQty;
                invDic[invId].SecStockQty -= secReservedQty;
            }
            return invDic;
        }
        /// <summary>
        /// Consumes secInvQty against the entry's secondary quantity. A non-positive secInvQty
        /// leaves both untouched, and a negative entry quantity is first treated as zero.
        /// </summary>
        public void SubSecQty(ReserveLinkView.Entity entryRow,ref decimal secInvQty,bool isSubAll)
        {
            if (secInvQty <= 0)
                return;
            if (entryRow.SecQty < 0)
                entryRow.SecQty = 0;
            // When isSubAll is set, the whole entry is cleared regardless of secInvQty. Example:
            // secInvQty 5 with entry 8 gives -3, which the final clamp turns into 0, while the
            // entry becomes 0.
            if (isSubAll)
            {
                secInvQty -= entryRow.SecQty;
                entryRow.SecQty = 0;
                


            }
            else if (entryRow.SecQty >= secInvQty)
            {
                entryRow.SecQty -= secInvQty;

                secInvQty = 0;
            }
            else
            {
                // The entry is used up. Entry 3 and secInvQty 5 leave secInvQty at 2 for the next
                // row and the entry at 0.
                secInvQty -= entryRow.SecQty;
                entryRow.SecQty = 0;
            }
            // Keeps the running counter non-negative after the isSubAll branch, so callers never
            // carry a deficit to later rows.
            if (secInvQty < 0)
                secInvQty = 0;
        }
        /// <summary>
        /// Same consumption rules as the entry overload, applied to an outbound release row's
        /// SecInvQty.
        /// </summary>
        public void SubSecQty(OutStockReleaseRow outStockRow, ref decimal secInvQty, bool isSubAll)
        {
            if (secInvQty <= 0)
                return;
            if (outStockRow.SecInvQty < 0)
                outStockRow.SecInvQty = 0;
            // Clears the release row completely. Any shortfall in secInvQty is absorbed by the
            // clamp below rather than left on the row.
            if (isSubAll)
            {
                secInvQty -= outStockRow.SecInvQty;
                outStockRow.SecInvQty = 0;



            }
            else if (outStockRow.SecInvQty >= secInvQty)
            {
                outStockRow.SecInvQty -= secInvQty;

                secInvQty = 0;
            }
            else
            {
                secInvQty -= outStockRow.SecInvQty;
                outStockRow.SecInvQty = 0;
            }
            if (secInvQty < 0)
                secInvQty = 0;
        }
        #endregion 
        #region 日志管理

        /// <summary>
        /// An empty input saves nothing. Otherwise the wrapped data entities are saved together in
        /// one call using the warning view's object type.
        /// </summary>
        public void SaveReserveWarningRow(IEnumerable<ReserveWarningViewWithDb> linkWarningRows)
        {
            if (ListUtils.IsEmpty(linkWarningRows))
            {
                return;
            }

            var dynamicObjects = linkWarningRows.Select(p => p.DataEntity).ToList();
            MFGDataManagerUtil.SaveData(this.Context, dynamicObjects,
                ReserveWarningViewWithDb.DynamicObjectType, true, true);
        }


        /// <summary>
        /// Persists conversion log views the same way as the warning rows: unwrap each DataEntity
        /// and save them in a single call when any are present.
        /// </summary>
        public void WriteLinkConvertLog(IEnumerable<ReserveLinkConvertLogView> linkConvertLogs)
        {
            if (ListUtils.IsEmpty(linkConvertLogs))
            {
                return;
            }

            var dynamicObjects = linkConvertLogs.Select(p => p.DataEntity).ToList();
            MFGDataManagerUtil.SaveData(this.Context, dynamicObjects,
                ReserveLinkConvertLogView.DynamicObjectType, true, true);
        }


        /// <summary>
        /// 根据原始单据信息获取转换日志
        /// </summary>
        /// <param name="billInfo">原始单据信息</param>
        /// <param name="queryType">查询类型</param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetLinkConvertLogByBillInfo(IEnumerable<OriBillInfo> billInfo,int queryType=0)
        {
            // Forwards to the overload that takes a second argument, passing null for it and
            // handing queryType through unchanged (0 when omitted).
            return GetLinkConvertLogByBillInfo(billInfo, null, queryType);
        }




        #endregion
    }
}
