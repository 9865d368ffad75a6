/*
 * Works out available-to-ship stock for sales documents. It loads on-hand inventory rows for a set
 * of material master ids in one SQL query, with strongly reserved quantity already subtracted. It
 * then narrows those rows in memory to the ones that match each request line. GetSalAwaitBaseQty
 * reads its settings from the first parameter row, builds a document-status filter and hands the
 * distinct stock-org and material ids to the counting method for the chosen source document type.
 * When the matching system profile is on, it finally writes the aggregated temp table to the log.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.App.Core.Util;
using IxbeNo.SCM.Common.BusinessEntity.STK;
using Newtonsoft.Json;
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Data;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    public partial class CheckSalAvailableOutQtyService : AbstractAppBusinessService
    {
        /// <summary>
        /// Keeps the inventory rows that match one request line. Material and (unless the arg's org
        /// is 0) stock org must always match. Every other criterion is applied only when the arg
        /// carries a non-zero id, non-blank text or a set date, so an unset field widens the result
        /// instead of restricting it. The filters stack as deferred LINQ queries that run once in
        /// ToList.
        /// </summary>
        private static IEnumerable<STK_Inventory> GetInvDataByCondition(List<STK_Inventory> invStocks, GetInvStockDetailArg item, List<long> allowSaleStauts)
        {
            var filterInvData = from p in invStocks
                                where (item.StockOrgId == 0 || p.StockOrgId == item.StockOrgId) && p.MaterialId == item.MaterialMasterId
                                select p;
            // Keeper filtering needs both a type and a non-zero id; a type with id 0 applies no
            // keeper filter at all.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.KeeperTypeId) && item.KeeperId != 0)
            {
                filterInvData = from p in filterInvData where p.KeeperTypeId == item.KeeperTypeId && p.KeeperId == item.KeeperId select p;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.OwnerTypeId))
            {
                filterInvData = from p in filterInvData where p.OwnerTypeId == item.OwnerTypeId select p;
            }
            if (item.OwnerId != 0)
            {
                filterInvData = from p in filterInvData where p.OwnerId == item.OwnerId select p;
            }
            if (item.BomId != 0)
            {
                filterInvData = from p in filterInvData where p.BOMID == item.BomId select p;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.LotText))
            {
                filterInvData = from p in filterInvData where p.LotText == item.LotText select p;
            }

            // DateTime.MinValue counts as unset; otherwise the produce date must be exactly equal,
            // time part included.
            if (!ObjectUtils.IsNullOrEmpty(item.ProductDate) && item.ProductDate != DateTime.MinValue)
            {
                filterInvData = from p in filterInvData where p.ProduceDate == item.ProductDate select p;
            }
            if (!ObjectUtils.IsNullOrEmpty(item.ExpiryDate) && item.ExpiryDate != DateTime.MinValue)
            {
                filterInvData = from p in filterInvData where p.ExpiryDate == item.ExpiryDate select p;
            }
            if (item.StockId != 0)
            {
                filterInvData = from p in filterInvData where p.StockId == item.StockId select p;
            }
            if (item.StockLocId != 0)
            {
                filterInvData = from p in filterInvData where p.StockLocId == item.StockLocId select p;
            }
            // An explicit status wins. With status 0, only rows whose status is in allowSaleStauts
            // survive. For example, if allowed is [10, 20], a row with status 30 is dropped, and
            // an empty list drops every row.
            if (item.StockStatusId != 0)
            {
                filterInvData = from p in filterInvData where p.StockStatusId == item.StockStatusId select p;
            }
            else
            {
                filterInvData = from p in filterInvData where allowSaleStauts.Contains(p.StockStatusId) select p;
            }
			
			if (item.AuxPropId != 0)
            {
                filterInvData = from p in filterInvData where p.AuxPropId == item.AuxPropId select p;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.MtoNo))
            {
                filterInvData = from p in filterInvData where p.MTONo == item.MtoNo select p;
            }
            // Materialised here so callers get a fixed list rather than a query that is
            // re-evaluated against invStocks.
            return filterInvData.ToList();
        }

        /// <summary>
        /// Loads inventory rows for the given material master ids in a single query. A null or
        /// empty list returns an empty list without touching the database.
        /// </summary>
        private static List<STK_Inventory> GetInventoryByBulkTable(Context ctx, List<long> lstMaterialId)
        {
            IxbeNo.SCM.Contracts.ServiceFactory.GetSaleService(ctx);
            var invData = new List<STK_Inventory>();
            if (lstMaterialId == null || lstMaterialId.Count < 1)
                return invData;
            
            // 是否启用计划限制预留 - 影响是否需要合并预留
            bool useLimitLink = (new CommonService()).IsUsePLNReserve(ctx);
            // When material base data is shared, rows join the material on master id only;
            // otherwise the material's use org must also equal the inventory stock org, so each
            // inventory row meets the org-specific material record.
            bool isShareMaterial = CommonService.IsBaseDataShare(ctx, "BD_MATERIAL");
            var sqlStr = new StringBuilder();
            sqlStr.AppendLine("SELECT t.FMaterialId,t.FStockOrgId,t.FKeeperTypeId,t.FKeeperId,t.FOwnerTypeId,t.FOwnerId,t.FStockId,t.FStockLocId,");
            // The returned FBASEQTY is already net of locked quantity: stock 100 with 30 strongly
            // reserved yields FBASEQTY 70 and FBASELOCKQTY 30. A row with no reservation gets a
            // lock of 0 through ISNULL.
            sqlStr.AppendLine("t.FAuxPropId,t.FStockStatusId,t.FLot,tlot.FNumber as FLotText,t.FBomId,t.FMtoNo,t.FProjectNo,(T.FBASEQTY-ISNULL(TKE.FBASELOCKQTY,0)) AS FBASEQTY,ISNULL(TKE.FBASELOCKQTY,0) as FBASELOCKQTY,");
            // Produce and expiry dates come from the lot master when the material's stock setting
            // fisexppartoflot is '1', and from the inventory row otherwise.
            sqlStr.AppendLine("case when tms.fisexppartoflot = '1' then tlot.FProduceDate else t.FProduceDate end as FProduceDate,");
            sqlStr.AppendLine("case when tms.fisexppartoflot = '1' then tlot.FExpiryDate else t.FExpiryDate end as FExpiryDate");
            sqlStr.AppendLine(" from t_stk_inventory t  ");
            // All material ids travel as one table-valued parameter split by fn_StrSplit. The
            // subquery is prefixed with a string built from alias B and the id count.
            sqlStr.AppendFormat(" inner join (SELECT {0} FID FROM TABLE(fn_StrSplit(@FMaterialId, ',',1))B) t2 on t2.FId=t.FMaterialId", SCMCommonUtil.GetCardinalityString(ctx, "B", lstMaterialId.Count));            
            sqlStr.AppendFormat(" INNER JOIN T_BD_MATERIAL tm ON t.FMATERIALID = tm.FMASTERID {0} \n", isShareMaterial ? "" : " AND t.FSTOCKORGID = tm.FUSEORGID ");
            sqlStr.AppendLine(" inner join t_bd_materialstock tms on tm.FMaterialId=tms.FMaterialId");
            sqlStr.AppendLine(" left join t_bd_lotmaster tlot on t.FLot = tlot.FLotId");
            // Sums positive reserved quantity per inventory row (FSUPPLYINTERID = t.FID) for
            // reservation type '3' only. When planning reserve is not in use, the sum is further
            // restricted to link type '4'.
            sqlStr.AppendFormat(@"LEFT JOIN 
                        (
                            SELECT 
                            TKE.FSUPPLYINTERID,
                            SUM(TKE.FBASEQTY) FBASELOCKQTY
                            FROM  T_PLN_RESERVELINKENTRY TKE 
                            INNER JOIN T_PLN_RESERVELINK TK ON TKE.FID=TK.FID
                            WHERE  TKE.FSUPPLYFORMID = 'STK_Inventory' 
                            AND TK.FRESERVETYPE='3'  --只需要扣除强预留的部分
                            AND TKE.FBASEQTY >0 {0} 
                            GROUP BY TKE.FSUPPLYINTERID
                        ) TKE ON TKE.FSUPPLYINTERID=t.FID", (!useLimitLink) ? " AND TKE.FLINKTYPE = '4' " : "");
            // The material ids are bound as an int-table parameter, matching the @FMaterialId used
            // by fn_StrSplit above.
            var sqlPatams = new List<SqlParam> { 
                new SqlParam("@FMaterialId", KDDbType.udt_inttable, lstMaterialId.ToArray())
            };

            // Maps each record to an STK_Inventory by column name. BaseQty receives the net
            // quantity and LockQty the reserved part.
            invData =DBUtils.ExecuteEnumerable(ctx, sqlStr.ToString(), CommandType.Text, sqlPatams.ToArray()).Select(p => new STK_Inventory
            {
                AuxPropId = DBReaderUtils.GetValue<long>(p, "FAuxPropId")
                , StockId = DBReaderUtils.GetValue<long>(p, "FStockId")
                , StockLocId = DBReaderUtils.GetValue<long>(p, "FStockLocId")
                , StockOrgId = DBReaderUtils.GetValue<long>(p, "FStockOrgId")
                , MaterialId = DBReaderUtils.GetValue<long>(p, "FMaterialId")
                , KeeperId = DBReaderUtils.GetValue<long>(p, "FKeeperId")
                , OwnerId = DBReaderUtils.GetValue<long>(p, "FOwnerId")
                , StockStatusId = DBReaderUtils.GetValue<long>(p, "FStockStatusId")
                , Lot = DBReaderUtils.GetValue<long>(p, "FLot")
                , LotText = DBReaderUtils.GetValue<string>(p, "FLotText")
                , BOMID= DBReaderUtils.GetValue<long>(p, "FBomId")
                , MTONo= DBReaderUtils.GetValue<string>(p, "FMtoNo")
                , ProjectNo =DBReaderUtils.GetValue<string>(p, "FProjectNo")
                , ProduceDate=DBReaderUtils.GetValue<DateTime>(p, "FProduceDate")
                ,ExpiryDate= DBReaderUtils.GetValue<DateTime>(p, "FExpiryDate")
                ,KeeperTypeId= DBReaderUtils.GetValue<string>(p, "FKeeperTypeId")
                , OwnerTypeId= DBReaderUtils.GetValue<string>(p, "FOwnerTypeId")
                , BaseQty= DBReaderUtils.GetValue<decimal>(p, "FBaseQty")
                , LockQty= DBReaderUtils.GetValue<decimal>(p, "FBASELOCKQTY")
            }).ToList();
            return invData;
        }

        /// <summary>
        /// 获取单据行物料ID列表
        /// </summary> 
        /// <returns></returns>
        private static List<long> GetMaterialIdList(GetInvStockArgs getInvArgs)
        {
            var lstMaterialId = new List<long>();
            var detailArgList = getInvArgs.StockDetailArg;
            lstMaterialId = detailArgList.Select(i => i.MaterialMasterId).Distinct().ToList();
            return lstMaterialId;
        }

        /// <summary>
        /// 计算待处理量
        /// </summary>
        /// <param name="dictionarySeqAndParam"></param>
        /// <param name="rowParamDict"></param>
        /// <param name="tempTableName"></param>
        private void GetSalAwaitBaseQty(Dictionary<int, GetInvStockDetailArg> dictionarySeqAndParam, Dictionary<int, DynamicObject> rowParamDict, string tempTableName)
        {
			CommonService commonService = new CommonService();

            DynamicObject firstRowParamObj = rowParamDict.Values.First();
            long fOrgId = Convert.ToInt64(firstRowParamObj["FORGID"]);
			string fBillStatus = Convert.ToString(firstRowParamObj["FDELIQTYBILLSTATUS"]);
			string fDelyQtyFrom = Convert.ToString(firstRowParamObj["FDELIQTYFROM"]);
			string billFormId = Convert.ToString(firstRowParamObj["FBILLFORMID"]);

			//初始化字段值
			string stockFieldKey = Convert.ToString(firstRowParamObj["FStockIdField"]).Trim();
			string stockLocFieldKey = Convert.ToString(firstRowParamObj["FStockLocIdField"]).Trim();

			// For a sales-order source, the row-supplied field keys are replaced by the fields
			// named in the sales system parameters. Each one is resolved to its database field
			// name through the SAL_SaleOrder metadata. A missing parameter or an unmatched key
			// leaves that field key empty.
			if (StringUtils.EqualsIgnoreCase(fDelyQtyFrom, "SAL_ORDER"))
			{
				var obj = commonService.GetSystemProfile(base.Context, 0, "SAL_SystemParameter", "StockIdField", null);
				var stockLocIdFieldParam = commonService.GetSystemProfile(base.Context, 0, "SAL_SystemParameter", "StockLocIdField", null);
				string fieldStockNameKey = obj == null ? string.Empty : Convert.ToString(obj);
				string fieldStockLocNameKey = stockLocIdFieldParam == null ? string.Empty : Convert.ToString(stockLocIdFieldParam);
				IMetaDataService metadataService = ServiceFactory.GetMetaDataService(base.Context);
				var form = (FormMetadata)metadataService.Load(this.uContex, "SAL_SaleOrder", true);
				var fieldSrcStockId = ObjectUtils.IsNullOrEmpty(fieldStockNameKey) ? null : (Field)(from p in form.BusinessInfo.Elements where StringUtils.EqualsIgnoreCase(p.Key, fieldStockNameKey) select p).FirstOrDefault();
				var fieldSrcStockLocId = ObjectUtils.IsNullOrEmpty(stockLocIdFieldParam) ? null : (Field)(from p in form.BusinessInfo.Elements where StringUtils.EqualsIgnoreCase(p.Key, fieldStockLocNameKey) select p).FirstOrDefault();
				stockFieldKey = fieldSrcStockId == null ? string.Empty : fieldSrcStockId.FieldName;
				stockLocFieldKey = fieldSrcStockLocId == null ? string.Empty : fieldSrcStockLocId.FieldName;
			}

			// A bill status other than the three below leaves the status filter as an empty
			// string.
			var awaitQtyWhere = string.Empty;
            switch (fBillStatus.ToUpperInvariant())
            {
                case "SAVE": //保存
                    {
                        awaitQtyWhere = "(FDOCUMENTSTATUS <>'Z')";
                    }
                    break;
                // For example, SUBMIT admits documents whose status is B or C, while AUDIT admits
                // C alone.
                case "SUBMIT": //提交
                    {
                        awaitQtyWhere = "(FDOCUMENTSTATUS ='B' OR FDOCUMENTSTATUS ='C')";
                    }
                    break;
                case "AUDIT": // 审核
                    {
                        awaitQtyWhere = "FDOCUMENTSTATUS='C'";
                    }
                    break;
            }
            
			// Ids are de-duplicated so each org and material reaches the counting queries once.
			var stockOrgIdList = dictionarySeqAndParam.Values.Select(p => p.StockOrgId).Distinct().ToArray();
			var materialIdList = dictionarySeqAndParam.Values.Select(p => p.MaterialMasterId).Distinct().ToArray();//去重后的物料
            switch (fDelyQtyFrom.ToUpperInvariant())
            {
			    case "SAL_ORDER":
                    {
                        CountAwaitQtyBySaleOrder(stockFieldKey, stockLocFieldKey,
                                        stockOrgIdList, materialIdList,
                                        tempTableName, awaitQtyWhere,
                                        fDelyQtyFrom, true);
                    }
                    break;
                case "SAL_DELIVERYNOTICE": //发货通知单
                    {
                        CountAwaitQtyByDelivery(stockOrgIdList, materialIdList,
                                                        tempTableName, awaitQtyWhere,
                                                        fDelyQtyFrom, true);
                    }
                    break;
                
                case "SAL_OUTSTOCK": //销售出库单
                    {
                        // 判断是否立即扣减可发量
                        long[] fStockOrgId = stockOrgIdList;
                        List<long> holdsStock = new List<long>();
                        for (int i = 0; i < fStockOrgId.Length; i++)
                        {
                            long stockorgid = fStockOrgId[i];
                            var res_holds_stock = commonService.GetSystemProfile(base.Context, stockorgid, "STK_StockParameter", "UpdateStockPoint", false);
                            var so_holds_stock = Convert.ToString(res_holds_stock);
                            if (so_holds_stock == "2")
                            {
                                holdsStock.Add(stockorgid);
                            }
                        }
                        if (holdsStock.Count > 0)
                        {
                            CountAwaitQtyBySaleOutStock(holdsStock.ToArray(), materialIdList,
                                                tempTableName, awaitQtyWhere,
                                                fDelyQtyFrom, true);
                        }                        
                    }
                    break;
            }

			// Runs whatever the source type, including one that matched no case above.
			this.LogMatchedData();
        }

		/// <summary>
		/// 记录temp表中聚合查询的可出量结果
		/// </summary>
		private void LogMatchedData()
		{
			CommonService commonService = new CommonService();
			object profileResult = commonService.GetSystemProfile(base.Context, 0, "SAL_SystemParameter", "FGodMode", false); //是否开启上帝模式
			bool fGodMode = profileResult != null && Convert.ToBoolean(profileResult);
			if (fGodMode)
			{
				DynamicObjectCollection dataResult = DBUtils.ExecuteDynamicObject(base.Context, string.Format("select * from {0}", tmpTableForMatchData));
				var strLogResult = JsonConvert.SerializeObject(dataResult);
				Logger.Info("CheckAvbQty", strLogResult);
			}
		}
	}
}
