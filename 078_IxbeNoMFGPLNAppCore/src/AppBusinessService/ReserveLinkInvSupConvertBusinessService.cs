/*
 * Carries reserve links over when a stock conversion bill is audited or un-audited, so
 * reservations that pointed at pre-conversion inventory follow it to the post-conversion
 * inventory. DoActionBatch pairs the bill's type A entries with the type B entries that reference
 * them, and stops early if the reserve parameter is off or nothing pairs. GetReserveConvertArgs
 * then looks up the inventory updates written under the current operation id and builds one
 * conversion row per pair. Where a pair traces back to a sales order through an inspection source,
 * it builds one row per sales order entry, using GetSrcInfoByEntryId. The rows go to the reserve
 * link service together with a direction flag.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService
{
    /// <summary>
    /// 预留关联库存供给库存转换
    /// </summary>
    public class ReserveLinkInvSupConvertBusinessService : AbstractAppBusinessService
    {
        /// <summary>
        /// 操作执行时序
        /// </summary>
        public override int ActionPoint
        {
            // Execution point value 1 is handed to the framework unchanged.
            get { return 1; }
        }

        /// <summary>
        /// 是否支持额外的操作执行时序
        /// </summary>
        public override bool SupportActionPoint
        {
            // Only the point given by ActionPoint is used.
            get { return false; }
        }

        /// <summary>
        /// 标记批量处理方法是否为串行请求
        /// whether the batch process is a serial request
        /// </summary>
        public override bool RequestBatchProcess
        {
            // True makes the framework call DoActionBatch with the whole batch.
            get { return true; }
        }

        /// <summary>
        /// 准备查询字段属性
        /// </summary>
        /// <param name="fieldKeys">获取字段</param>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            // Loads every field that DoActionBatch and GetSrcInfoByEntryId read through the
            // ConvertEntryID, ConvertType, SrcBillType and SrcBillNo properties, plus quantity and
            // material fields that row expansion may need.
            base.PreparePropertys(fieldKeys);
            fieldKeys.Add("FBillNo");
            fieldKeys.Add("FMaterialId");
            fieldKeys.Add("FConvertType");
            fieldKeys.Add("FConvertEntryID");
            fieldKeys.Add("FBaseQty");
            fieldKeys.Add("FStockStatus");
            fieldKeys.Add("FSrcBillType");
            fieldKeys.Add("FSrcBillNo");
        }

        /// <summary>
        /// 批量处理入口,批量返回时,请注意约定的输入参数和返回值的顺序要一致.
        /// </summary>
        /// <param name="e">The this business-service input args.</param>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            bool bIsAudit = false;
            // An empty batch returns before base.DoActionBatch and before the reserve parameter is
            // read.
            DynamicObject[] pageEntitys = e.DataEntities.Select(p => p.DataEntity).ToArray();
            if (ListUtils.IsEmpty(pageEntitys))
            {
                return;
            }
            base.DoActionBatch(e);
            // Reads the MFG_PLNParam profile value IsEnableReserve at organization 0 with a
            // default of 0. Zero, including an unset value, skips all reserve work.
            var isEnableReserveVal = MFGServiceFactory.GetService<ICommonService>(this.Context).GetSystemProfile<int>(this.Context, 0L, "MFG_PLNParam", "IsEnableReserve", 0);
            if (Convert.ToInt32(isEnableReserveVal) == 0)
            {
                return;
            }
            // Under Audit the key is a type A entry id and the list holds its type B entry ids.
            // Under UnAudit the key is a type B entry id and the list holds its single type A
            // entry id.
            Dictionary<long, List<long>> dicConvertMap = new Dictionary<long, List<long>>(); // 转换信息，存放转入的单据体内码--多张转出单据体内码
            // Entry rows from all bills in the batch, indexed by entry Id. Later code reads source
            // fields and row context from here, and if an Id repeats only the first row is kept.
            Dictionary<long, DynamicObject> dicEntryData = pageEntitys.SelectMany(i => i.GetDynamicValue<DynamicObjectCollection>("StockConvertEntry", null)).GroupBy(i => i.GetDynamicValue<long>("Id", 0L)).ToDictionary(s => s.Key, v => v.FirstOrDefault());
            foreach (var info in pageEntitys)
            {
                DynamicObjectCollection dcEntryData = info.GetDynamicValue<DynamicObjectCollection>("StockConvertEntry", null);
                List<DynamicObject> dcAlldjCollection = dcEntryData.Where(p => p.GetDynamicObjectItemValue<string>("ConvertType", null).EqualsIgnoreCase("A")).ToList();
                // Type B rows are grouped by ConvertEntryID, the Id of the type A row they belong
                // to. For example, B rows 21 and 22 with ConvertEntryID 10 give {10: [21, 22]}.
                Dictionary<long, List<DynamicObject>> dcDjCollection = dcEntryData.Where(
                  p => p.GetDynamicObjectItemValue<string>("ConvertType", null).EqualsIgnoreCase("B"))
                  .GroupBy(d => d.GetDynamicObjectItemValue<long>("ConvertEntryID", 0L))
                  .ToDictionary(p => p.Key, v => v.ToList());
                // bIsAudit is assigned on each bill, so the last bill processed decides the
                // direction. Bills under any other operation add nothing to the map.
                if (e.FormOperation.Operation.EqualsIgnoreCase("Audit"))
                {
                    // 在审核的情况下，如果单据体的类型为A的时候，那么就需要转换的数据
                    bIsAudit = true;
                    foreach (DynamicObject dc in dcAlldjCollection)
                    {
                        long Id = dc.GetDynamicValue<long>("Id", 0L);
                        List<long> aConvertEntrys = new List<long>();
                        List<DynamicObject> d = new List<DynamicObject>();
                        // A type A row with no referencing B rows is skipped and never enters the
                        // map.
                        if (dcDjCollection.TryGetValue(Id, out d))
                        {
                            foreach (DynamicObject dc1 in d)
                            {
                                aConvertEntrys.Add(Convert.ToInt64(dc1["Id"]));
                            }
                        }
                        if (aConvertEntrys.IsEmpty<long>())
                        {
                            continue;
                        }
                        dicConvertMap[Id] = aConvertEntrys;
                    }
                    continue;
                }
                else if (e.FormOperation.Operation.EqualsIgnoreCase("UnAudit"))
                {
                    bIsAudit = false;
                    foreach (var d in dcDjCollection)
                    {
                        foreach (var d1 in d.Value)
                        {
                            // Each B row maps to a one-element list holding its A row. With the
                            // example above this gives {21: [10], 22: [10]}.
                            dicConvertMap[d1.GetDynamicValue<long>("Id", 0L)] = new List<long> { d.Key };
                        }
                    }
                    continue;
                }
            }
            // If no bill in the batch produced an A/B pair, the reserve service is not called.
            if (dicConvertMap.IsEmpty())
            {
                return;
            }

            {
                ReserveConvertArgs reserveConvertArgs = this.GetReserveConvertArgs(dicConvertMap, dicEntryData, bIsAudit);
                if (reserveConvertArgs.SelectRows.IsEmpty())  // 没有校验通过的数据，就不调用引用服务
                {
                    return;
                }
                // The direction reaches the reserve service both as a variable in Option and
                // through the Before/After ids on each row.
                this.Option.SetVariableValue("direction", bIsAudit);
                var reserveLinkInventoryConvertService = MFGServiceFactory.GetService<IReserveLinkService>(this.Context);
                // The service receives Context, the rows and Option, and Option also carries the
                // OperationId used to build the rows.
                reserveLinkInventoryConvertService.ReserveLinkInvSupplyConvert(this.Context, reserveConvertArgs, this.Option);
            }
        }

        /// <summary>
        /// 转换预留参数
        /// </summary>
        /// <param name="dicConvertMap">要进行转换的单据体数据map</param>
        /// <param name="dicEntryData">明细数据Map</param>
        /// <param name="direction">转换方向</param>
        /// <returns></returns>
        private ReserveConvertArgs GetReserveConvertArgs(Dictionary<long, List<long>> dicConvertMap, Dictionary<long, DynamicObject> dicEntryData, bool direction)
        {
            // SelectRows is attached before any early return, so callers always get a non-null,
            // possibly empty list.
            ReserveConvertArgs reserveConvertArgs = new ReserveConvertArgs();
            reserveConvertArgs.TargetBusinessInfo = this.BusinessInfo;
            reserveConvertArgs.TargetEntryKey = "FEntity";
            List<ConvertSelectRow> convertSelectRows = new List<ConvertSelectRow>();
            reserveConvertArgs.SelectRows = convertSelectRows;
            if (dicConvertMap.IsEmpty())
            {
                return reserveConvertArgs;
            }

            string operateID = "";
            ReserveDataService serv = new ReserveDataService(this.Context);
            // If OperationId is absent, operateID stays an empty string and is passed on
            // unchanged.
            this.Option.TryGetVariableValue<string>("OperationId", out operateID);
            // These are the inventory updates recorded under this operation. Each carries
            // FSOURENTRYID, FINVENTORYID and the updated base and secondary quantities.
            var retInvData = serv.GetInventoryUpdateInfo(operateID);
            if (ListUtils.IsEmpty(retInvData))
            {
                return reserveConvertArgs;
            }
            // Indexes the updates by convert entry id, keeping the first one per entry, so both
            // sides of a pair can be found by their entry ids.
            Dictionary<long, DynamicObject> dicRetInvData = retInvData.GroupBy(p => p.GetDynamicValue<long>("FSOURENTRYID", 0L)).ToDictionary(d => d.Key, v => v.FirstOrDefault());
            DynamicRowModel reserveLinkModel = new DynamicRowModel("FEntity", this.BusinessInfo);
            // The field mapping tells ExpandSuppyData which FEntity fields hold the supply
            // material, organization, stock, lot and so on.
            UpdateReserveLinkBusinessServiceMeta reserveLinkBusinessServiceMeta = this.CreateReserveLinkBusinessServiceMeta();
            //获取源业务的相关信息
            var dicSrcInfo = GetSrcInfoByEntryId(dicEntryData.Select(i => i.Value).ToList());
            foreach (KeyValuePair<long, List<long>> keyValuePairs in dicConvertMap)
            {
                //获取转出的库存信息
                DynamicObject convertOut = null;
                List<DynamicObject> lstSrcInfo = new List<DynamicObject>();
                // A pair whose key entry has no inventory update is dropped entirely. A value
                // entry with no update is also dropped, at the inner TryGetValue.
                if (dicRetInvData.TryGetValue(keyValuePairs.Key, out convertOut))
                {
                    var out_ModifyFBillNo = convertOut.GetDynamicValue<string>("FINVENTORYID", "");
                    // Source info is read for the key entry, which under Audit is the A row and
                    // under UnAudit is the B row.
                    dicSrcInfo.TryGetValue(keyValuePairs.Key, out lstSrcInfo);
                    foreach (long id in keyValuePairs.Value)
                    {
                        //获取转入的库存信息
                        DynamicObject convertIn = null;
                        if (dicRetInvData.TryGetValue(id, out convertIn))
                        {
                            var int_MofidyFBillNo = convertIn.GetDynamicValue<string>("FINVENTORYID", "");
                            //如果不存在源头，那么就直接进行转换
                            if (ListUtils.IsEmpty(lstSrcInfo))
                            {
                                var selectRow = new ConvertSelectRow()
                                {
                                    SrcBillInfo = new OriBillInfo("STK_Inventory", out_ModifyFBillNo, ""),
                                    SupplyBillInfo = new OriBillInfo("STK_Inventory", int_MofidyFBillNo, ""),
                                    InventoryInfo =
                                    {
                                        FormID = "STK_Inventory",
                                        InterID = int_MofidyFBillNo,
                                        EntryID = "",
                                        BillNo = ""
                                    },
                                    BaseSupplyQty = convertIn.GetDynamicValue<decimal>("FUPDATEBASEQTY", 0m),
                                    SecInvQty = convertIn.GetDynamicValue<decimal>("FUPDATESECQTY", 0m),
                                    BeforeConvEntryId = direction ? keyValuePairs.Key : id,
                                    AfterConvEntryId = direction ? id : keyValuePairs.Key
                                };

                                DynamicObject entryData = null;
                                // Row context comes from the value entry. If it is missing from
                                // the batch, entryData stays null.
                                dicEntryData.TryGetValue(id, out entryData);
                                reserveLinkModel.SetRowContext(entryData, -1);
                                // Fills the supply-side fields of selectRow from the current
                                // FEntity row, using the field mapping built above.
                                ReserveLinkExtend.ExpandSuppyData(selectRow, reserveLinkBusinessServiceMeta, reserveLinkModel, this.BusinessInfo);
                                convertSelectRows.Add(selectRow);
                            }
                            else
                            {
                                // One row is added per sales order entry traced to the key entry.
                                // Each row repeats the same inventory pair and the same
                                // quantities, and differs only in ParentBillInfo.
                                foreach (var srcInfo in lstSrcInfo)
                                {
                                    //转换的行
                                    var selectRow = new ConvertSelectRow()
                                    {
                                        SrcBillInfo = new OriBillInfo("STK_Inventory", out_ModifyFBillNo, ""),
                                        ParentBillInfo = new OriBillInfo("SAL_SaleOrder", srcInfo.GetDynamicValue<string>("fid", null), srcInfo.GetDynamicValue<string>("fentryid", null)),//销售订单
                                        SupplyBillInfo = new OriBillInfo("STK_Inventory", int_MofidyFBillNo, ""),
                                        InventoryInfo =
                                        {
                                            FormID = "STK_Inventory",
                                            InterID = int_MofidyFBillNo,
                                            EntryID = "",
                                            BillNo = ""
                                        },
                                        BaseSupplyQty = convertIn.GetDynamicValue<decimal>("FUPDATEBASEQTY", 0m),
                                        SecInvQty = convertIn.GetDynamicValue<decimal>("FUPDATESECQTY", 0m),
                                        BeforeConvEntryId = direction ? keyValuePairs.Key : id,
                                        AfterConvEntryId = direction ? id : keyValuePairs.Key
                                    };

                                    DynamicObject entryData = null;
                                    dicEntryData.TryGetValue(id, out entryData);
                                    reserveLinkModel.SetRowContext(entryData, -1);
                                    ReserveLinkExtend.ExpandSuppyData(selectRow, reserveLinkBusinessServiceMeta, reserveLinkModel, this.BusinessInfo);
                                    convertSelectRows.Add(selectRow);
                                }
                            }
                        }
                    }
                }
            }
            return reserveConvertArgs;
        }

        /// <summary>
        /// 自定义更新预留数据需要的配置信息
        /// </summary>
        /// <returns></returns>
        private UpdateReserveLinkBusinessServiceMeta CreateReserveLinkBusinessServiceMeta()
        {
            // Empty strings leave yield rate and project number unmapped.
            UpdateReserveLinkBusinessServiceMeta updateReserveLinkBusinessServiceMeta = new UpdateReserveLinkBusinessServiceMeta()
            {
                SupplyMaterialField = "FMaterialId",
                SupplyOrgIdField = "FStockOrgId",
                SupplyStockField = "FStockId",
                SupplyStockLocField = "FStockLocId",
                BaseSupplyUnitField = "FBaseUnitId",
                SupplyBomField = "FBOMId",
                SupplyLotField = "FLot",
                SupplyAuxpropField = "FAuxPropId",
                SupplyDateField = "FDate",
                YieldRateField = "",
                BaseSupplyQtyField = "FBaseQty",
                SupplyMtoNoField = "FMTONo",
                SupplyProjectNoField = "",
            };
            return updateReserveLinkBusinessServiceMeta;
        }

        /// <summary>
        /// 根据库转单的分录内码获取其源头数据,如果没有返回空字典
        /// </summary>
        /// <param name="entryDatas">库转单的分录内码</param>
        /// <returns>返回内码----来源单据的内码</returns>
        public Dictionary<long, List<DynamicObject>> GetSrcInfoByEntryId(List<DynamicObject> entryDatas)
        {
            //以T_QM_STKAPPINSPECT的来源为主
            Dictionary<long, List<DynamicObject>> Result = new Dictionary<long, List<DynamicObject>>();
            // Each early return below hands back an empty dictionary, so callers can look up keys
            // without null checks.
            if (ListUtils.IsEmpty(entryDatas))
            {
                return Result;
            }

            // Keeps entries whose source is an QM_STKAPPInspect bill with a non-blank number,
            // grouped by that number. For example, two entries 21 and 22 from bill Q1 give {Q1:
            // [21, 22]}.
            Dictionary<string, List<long>> stockDic = entryDatas.Where(i =>
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(i.GetDynamicValue<string>("SrcBillType", null)) &&
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(i.GetDynamicValue<string>("SrcBillNo", null))
                && i.GetDynamicValue<string>("SrcBillType", null).EqualsIgnoreCase("QM_STKAPPInspect"))
                .GroupBy(i => i.GetDynamicValue<string>("SrcBillNo", null))
                .ToDictionary(i => i.Key, v => v.Select(i => i.GetDynamicValue<long>("Id", 0L)).ToList());
            if (ListUtils.IsEmpty(stockDic))
            {
                return Result;
            }

            // Passes the bill numbers as one nvarchar table parameter joined on fbillno, and keeps
            // only bills whose FBUSINESSTYPE is '8'.
            string sql = $@"select fbillno from T_QM_STKAPPINSPECT t1 inner join {StringUtils.GetSqlWithCardinality(stockDic.Keys.Count(), "@fid", 3, true)} tm on tm.fid=t1.fbillno where t1.FBUSINESSTYPE='8'";
            DynamicObjectCollection dyqaCollection = DBUtils.ExecuteDynamicObject(this.Context, sql, null, null, CommandType.Text,
                new SqlParam[] { new SqlParam("@fid", KDDbType.udt_nvarchartable, stockDic.Keys.ToArray()) });
            if (ListUtils.IsEmpty(dyqaCollection))
            {
                return Result;
            }
            // Bill numbers not returned by the query are removed. The remaining entry ids are the
            // convert entries to trace.
            List<string> filterBillNo = dyqaCollection.Select(i => i.GetDynamicValue<string>("fbillno", null)).Distinct().ToList();
            stockDic = stockDic.Where(i => filterBillNo.Contains(i.Key)).ToDictionary(k => k.Key, v => v.Value);
            long[] orderEntrys = stockDic.SelectMany(i => i.Value).Distinct().ToArray();

            //根据库转单获取其转换前单据体内码
            IEnumerable<DynamicObject> stockConvertEntry = TraceInstanceUtil.GetInstanceEntryByTgt(this.Context, orderEntrys, "T_STK_StockConvertEntry", "T_SAL_ORDERENTRY");
            if (ListUtils.IsEmpty(stockConvertEntry))
            {
                return Result;
            }

            // Groups the linked sales order entry ids under each convert entry id, and the groups
            // are read as exactly that. The next line flattens them for a single query.
            Dictionary<long, List<long>> stockGetEntryIds = TraceInstanceUtil.GetSIdByTId(orderEntrys, "T_SAL_ORDERENTRY",
                "T_STK_StockConvertEntry", stockConvertEntry);
            orderEntrys = stockGetEntryIds.SelectMany(i => i.Value).Distinct().ToArray();//已经可以看出来是销售订单里面获取取到的
            if (ListUtils.IsEmpty(orderEntrys))
            {
                return Result;
            }


            // Reads each sales order entry's fentryid and its header fid through one integer table
            // parameter.
            string sql1 = $@"select t1.fid,t1.fentryid from T_SAL_ORDERENTRY t1 inner join {StringUtils.GetSqlWithCardinality(orderEntrys.Count(), "@fid", 1, true)} tm on tm.fid=t1.fentryid";
            DynamicObjectCollection result = DBUtils.ExecuteDynamicObject(this.Context, sql1, null, null, CommandType.Text,
                    new SqlParam[] { new SqlParam("@fid", KDDbType.udt_inttable, orderEntrys) });
            if (ListUtils.IsEmpty(result))
            {
                return Result;
            }
            // Indexes the order rows by fentryid. A linked id with no matching row is skipped in
            // the loop below.
            Dictionary<long, DynamicObject> orderInfo = result.GroupBy(i => i.GetDynamicValue<long>("fentryid", 0L)).ToDictionary(i => i.Key, v => v.FirstOrDefault());
            DynamicObject saleOrder;

            foreach (KeyValuePair<long, List<long>> keyInfo in stockGetEntryIds)
            {
                foreach (long value in keyInfo.Value)
                {
                    saleOrder = null;
                    // Appends each found order row under its convert entry. For example, {21:
                    // [501, 502]} with both rows found gives 21 mapped to two rows.
                    if (orderInfo.TryGetValue(value, out saleOrder))
                    {
                        if (Result.ContainsKey(keyInfo.Key))
                        {
                            Result[keyInfo.Key].Add(saleOrder);
                        }
                        else
                        {
                            Result[keyInfo.Key] = new List<DynamicObject> { saleOrder };
                        }
                    }
                }
            }
            // Keys are convert entry ids and values are sales order rows carrying fid and
            // fentryid.
            return Result;
        }
    }
}
