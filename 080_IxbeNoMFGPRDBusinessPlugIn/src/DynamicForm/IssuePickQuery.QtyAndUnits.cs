/*
 * These private helpers turn bill-of-materials entries and stock rows into material issue rows,
 * with the database queries, unit conversions and rounding that need. SetValue adds one issue row
 * per call and copies material and unit fields from the BOM entry and lot, warehouse, owner and
 * status fields from the stock row. It then converts the base issue quantity into the entry's unit
 * through a dictionary keyed by BOM entry id, the same key and base-to-unit direction that
 * GetBaseUnitConvertRateList builds. GetPPBOMEntry and GetNoticeEntryIds query bills for a list of
 * ids passed as one parameter, and DelSurPlusQty spreads any quantity still owed across stock rows
 * in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.PRD.Common.Core;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
	/// 生产发料
	/// </summary>
    public partial class IssuePickQuery : AbstractDynamicFormPlugIn
    {

        #region Private Method
        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="ppbomEntry">配比单分录</param>
        /// <param name="inveryEntry">库存数据</param>
        /// <param name="issueQty">本次发料数</param>
        /// <param name="targetBillType">目标单据类型</param>
        private void SetValue(DynamicObject ppbomEntry, DynamicObject inveryEntry, decimal issueQty, string targetBillType, Dictionary<long, UnitConvert> dicUnitConvertRate)
        {
            // The entity metadata is needed to fetch the data object of the row that is about to
            // be created.
            Entity issueEntity = this.View.BusinessInfo.GetEntity("FIssueMtlEntity");
            // The current-row index is read straight after the row is created and is used to fetch
            // that row's data object, so every value below goes onto the row the model reports as
            // current.
            this.Model.CreateNewEntryRow("FIssueMtlEntity");
            var rowIndex = this.View.Model.GetEntryCurrentRowIndex("FIssueMtlEntity");
            var issueEntityData = this.View.Model.GetEntityDataObject(issueEntity, rowIndex);
            // This id fills PPBOMEntryId and is also the key for the unit conversion lookup at the
            // end of the method.
            var ppbomEntry_ID = ppbomEntry.GetDynamicValue<long>("PPBomEntryId", 0);
            issueEntityData.SetDynamicObjectItemValue("MoBillNo", ppbomEntry.GetDynamicValue<string>("MOBILLNO", null));
            issueEntityData.SetDynamicObjectItemValue("MoEntrySeq", ppbomEntry.GetDynamicValue<string>("MOBILLSEQ", null));
            issueEntityData.SetDynamicObjectItemValue("PPBOMEntryId", ppbomEntry_ID);
            issueEntityData.SetDynamicObjectItemValue("IssueMaterialId_Id", ppbomEntry.GetDynamicValue<long>("MATERIALID_Id", 0));
            issueEntityData.SetDynamicObjectItemValue("IssueMaterialId", ppbomEntry.GetDynamicValue<DynamicObject>("MATERIALID", null));
            issueEntityData.SetDynamicObjectItemValue("UnitID_Id", ppbomEntry.GetDynamicValue<long>("UnitID_Id", 0));
            issueEntityData.SetDynamicObjectItemValue("BaseUnitID_Id", ppbomEntry.GetDynamicValue<long>("BaseUnitID_Id", 0));
            // From here on, auxiliary property, BOM, lot, MTO, dates, warehouse, location, owner,
            // keeper and stock status come from the stock row, while material and units come from
            // the BOM entry.
            issueEntityData.SetDynamicObjectItemValue("IssueAuxPropId_ID", inveryEntry.GetDynamicValue<long>("AUXPROPID_ID", 0));
            issueEntityData.SetDynamicObjectItemValue("IssueBomId_Id", inveryEntry.GetDynamicValue<long>("BOMID_Id", 0));
            issueEntityData.SetDynamicObjectItemValue("IssueLot_Id", inveryEntry.GetDynamicValue<long>("Lot_Id", 0));
            issueEntityData.SetDynamicObjectItemValue("IssueLot", inveryEntry.GetDynamicValue<DynamicObject>("Lot", null));
            // The MTO number is trimmed; a stock row with no MTO number gives an empty one.
            issueEntityData.SetDynamicObjectItemValue("IssueMtono", (inveryEntry.GetDynamicValue<string>("MtoNo", null) ?? string.Empty).Trim());
            // A missing date comes back as default(DateTime), which equals DateTime.MinValue, so
            // the checks below leave the issue date fields untouched instead of writing that
            // minimum date.
            var produceDate = inveryEntry.GetDynamicValue<DateTime>("ProduceDate", default(DateTime));
            var expiryDate = inveryEntry.GetDynamicValue<DateTime>("ExpiryDate", default(DateTime));
            if (produceDate != DateTime.MinValue)
            {
                issueEntityData.SetDynamicObjectItemValue("IssueProduceDate", produceDate);
            }
            if (expiryDate != DateTime.MinValue)
            {
                issueEntityData.SetDynamicObjectItemValue("IssueExpiryDate", expiryDate);
            }
            issueEntityData.SetDynamicObjectItemValue("IssueStockId_Id", inveryEntry.GetDynamicValue<long>("InvStockId_Id", 0));
            issueEntityData.SetDynamicObjectItemValue("IssueStockLocId_ID", inveryEntry.GetDynamicValue<long>("StockLocId_ID", 0));
            issueEntityData.SetDynamicObjectItemValue("IssueOwnerTypeId", inveryEntry.GetDynamicValue<string>("OwnerTypeId", null));
            issueEntityData.SetDynamicObjectItemValue("IssueOwnerId_Id", inveryEntry.GetDynamicValue<long>("OwnerId_Id", 0));
            issueEntityData.SetDynamicObjectItemValue("IssueKeeperTypeId", inveryEntry.GetDynamicValue<string>("KeeperTypeId", null));
            issueEntityData.SetDynamicObjectItemValue("IssueKeeperId_Id", inveryEntry.GetDynamicValue<long>("KeeperId_Id", 0));
            issueEntityData.SetDynamicObjectItemValue("OverControlMode", ppbomEntry.GetDynamicValue<string>("OverControlMode", null));
            issueEntityData.SetDynamicObjectItemValue("ISMinIssueQty", ppbomEntry.GetDynamicValue<bool>("ISMinIssueQty", false));
            issueEntityData.SetDynamicObjectItemValue("PlanEntryID", ppbomEntry.GetDynamicValue<string>("PlanEntryID", null));
            // Only the exact string "PRD_PickMtrl" gives "1"; any other target bill type, null
            // included, gives "2".
            issueEntityData.SetDynamicObjectItemValue("TargetFormType", targetBillType == "PRD_PickMtrl" ? "1" : "2");
            issueEntityData.SetDynamicObjectItemValue("GroupRowId", ppbomEntry.GetDynamicValue<string>("GroupRowId", null));
            // SrcEntryId takes the entry's "Id" field, which is read separately from the
            // "PPBomEntryId" value used above.
            issueEntityData.SetDynamicObjectItemValue("SrcEntryId", ppbomEntry.GetDynamicValue<long>("Id", 0));
            issueEntityData.SetDynamicObjectItemValue("SupplyOrgId_Id", inveryEntry.GetDynamicValue<long>("StockOrgId_Id", 0));
            issueEntityData.SetDynamicObjectItemValue("IssueStockStatusId_Id", inveryEntry.GetDynamicValue<long>("StockStatusId_Id", 0));
            // The applied and the actual base quantity both start as the same issue quantity.
            issueEntityData.SetDynamicObjectItemValue("BaseAppQty", issueQty);
            issueEntityData.SetDynamicObjectItemValue("BaseActualQty", issueQty);
            // When the dictionary has no rate for this entry, AppQty and ActualQty stay unset and
            // only the base-unit quantities are filled.
            if (dicUnitConvertRate.TryGetValue(ppbomEntry_ID, out UnitConvert ppbomUnitConvert))
            {
                issueEntityData.SetDynamicObjectItemValue("AppQty", ppbomUnitConvert.ConvertQty(issueQty));
                issueEntityData.SetDynamicObjectItemValue("ActualQty", ppbomUnitConvert.ConvertQty(issueQty));
            }

        }

        /// <summary>
        /// 根据最小批量舍入数量
        /// </summary>
        /// <param name="qty"></param>
        /// <param name="minBatchQty"></param>
        /// <returns></returns>
        private decimal RoundQtyByMinBatchQty(decimal qty, decimal minBatchQty)
        {
            // A minimum batch of zero or less turns rounding off, and the quantity is returned
            // unchanged.
            if (minBatchQty <= 0)
            {
                return qty;
            }
            decimal ret = qty;
            // Rounds up to the next whole batch. For example, qty 23 with batch 5 gives remain 3
            // and result 23 - 3 + 5 = 25, while qty 20 gives remain 0 and stays 20. For a negative
            // qty the decimal remainder is zero or negative, so the value is returned unchanged.
            decimal remain = qty % minBatchQty;
            if (remain > 0)
            {
                ret = qty - remain + minBatchQty;
            }
            return ret;
        }
        /// <summary>
        /// 获取配比单数据
        /// </summary>
        /// <param name="ppbomEntryIds">分录ID</param>
        /// <returns></returns>
        private Dictionary<long, IGrouping<long, DynamicObject>> GetPPBOMEntry(List<long> ppbomEntryIds)
        {
            // An empty id list gives null rather than an empty dictionary, so callers must check
            // for null.
            if (ListUtils.IsEmpty(ppbomEntryIds))
            {
                return null;
            }
            List<string> selectItems = new List<string>();
            // Every quantity is read in base units, and the entry id is aliased to FENTRYID so the
            // rows can be grouped by it below.
            selectItems.Add("FBASEMUSTQTY as FBASEMUSTQTY");
            selectItems.Add("FBASESTDQTY as FBASESTDQTY");
            selectItems.Add("FSCRAPRATE as FSCRAPRATE");
            selectItems.Add("FBASEFIXSCRAPQTY as FBASEFIXSCRAPQTY");
            selectItems.Add("FBASESELPICKEDQTY as FBASESELPICKEDQTY");
            selectItems.Add("FBASEGOODRETURNQTY as FBASEGOODRETURNQTY");
            selectItems.Add("FBASEINCDEFECTRETURNQTY as FBASEINCDEFECTRETURNQTY");
            selectItems.Add("FEntity_FEntryId as FENTRYID");
            QueryBuilderParemeter para = new QueryBuilderParemeter()
            {
                FormId = "PRD_PPBOM",
                SelectItems = SelectorItemInfo.CreateItems(selectItems.ToArray())
            };
            // The ids travel as one table-valued parameter whose split rows are joined on FId to
            // the entry key, so only the listed BOM entries are returned.
            ExtJoinTableDescription extTable = new ExtJoinTableDescription()
            {
                TableName = "table(fn_StrSplit(@PKValue,',',1))",
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = "FEntity_FEntryId"
            };
            // Duplicates are removed before the ids are bound to the parameter.
            var param = new SqlParam("@PKValue", KDDbType.udt_inttable, ppbomEntryIds.Distinct().ToArray());
            para.ExtJoinTables.Add(extTable);
            DynamicObjectCollection dyCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, para, new List<SqlParam>() { param });
            if (dyCollection.Count > 0)
            {
                // Grouping by entry id makes the dictionary keys unique. An entry id that cannot
                // be converted groups under 0.
                return dyCollection.GroupBy(x => x["FENTRYID"].ConvertTo<long>(0)).ToDictionary(x => x.Key);
            }
            // An empty result also gives null.
            return null;
        }

        /// <summary>
        /// 根据生产领料单内码获取源单分录内码集合
        /// </summary>
        /// <param name="pickMtrlIds"></param>
        /// <returns></returns>
        private List<long> GetNoticeEntryIds(List<long> pickMtrlIds)
        {
            if (ListUtils.IsEmpty(pickMtrlIds))
            {
                return null;
            }
            List<string> selectItems = new List<string>();
            // Only the source business entry id of each picking row is read.
            selectItems.Add("FSRCBIZENTRYID as FSRCBIZENTRYID");
            QueryBuilderParemeter para = new QueryBuilderParemeter()
            {
                FormId = "PRD_PickMtrl",
                SelectItems = SelectorItemInfo.CreateItems(selectItems.ToArray())
            };
            // The join is on the bill header FID, so every entry row of each listed picking bill
            // comes back, not just one row per bill.
            ExtJoinTableDescription extTable = new ExtJoinTableDescription()
            {
                TableName = "table(fn_StrSplit(@PKValue,',',1))",
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = "FID"
            };
            var param = new SqlParam("@PKValue", KDDbType.udt_inttable, pickMtrlIds.Distinct().ToArray());
            para.ExtJoinTables.Add(extTable);
            DynamicObjectCollection dyCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, para, new List<SqlParam>() { param });
            if (dyCollection.Count > 0)
            {
                // The list is not de-duplicated: entries that share a source give repeated ids,
                // and a missing source id shows up as 0.
                return dyCollection.Select(s => s.GetDynamicValue<long>("FSRCBIZENTRYID", 0)).ToList();
            }
            return null;
        }

        /// <summary>
        /// 获取单位转换率
        /// </summary>
        /// <param name="lstMaterilIds"></param>
        /// <param name="lstMasterIds"></param>
        /// <param name="lstUnitIds"></param>
        /// <param name="lstbaseUnitIds"></param>
        /// <returns></returns>
        private Dictionary<long, UnitConvert> GetUnitConvertRate(
            List<long> lstMaterilIds,
            List<long> lstMasterIds,
            List<long> lstUnitIds,
            List<long> lstbaseUnitIds)
        {
            List<GetUnitConvertRateArgs> convertRateArgs = new List<GetUnitConvertRateArgs>();
            // The four lists are parallel, and position i in each describes one conversion. Any
            // list shorter than lstMaterilIds throws an ArgumentOutOfRangeException.
            for (int index = 0; index < lstMaterilIds.Count; index++)
            {
                GetUnitConvertRateArgs arg = new GetUnitConvertRateArgs();
                arg.PrimaryKey = lstMaterilIds[index];
                arg.MasterId = lstMasterIds[index];
                // This converts from the given unit to the base unit, the opposite direction to
                // GetBaseUnitConvertRateList.
                arg.DestUnitId = lstbaseUnitIds[index];
                arg.SourceUnitId = lstUnitIds[index];
                convertRateArgs.Add(arg);
            }

            // The service's dictionary is returned as it is, without a null or empty check.
            Dictionary<long, UnitConvert> dicRate = UnitConvertServiceHelper.GetUnitConvertRateList(this.Context, convertRateArgs);
            return dicRate;

        }

        /// <summary>
        /// 重新计算
        /// </summary>
        /// <param name="sumEntryData"></param>
        /// <param name="invEntryDatas"></param>
        private void DelSurPlusQty(DynamicObject sumEntryData, List<DynamicObject> invEntryDatas)
        {
            // Sum of the base quantity already assigned across all candidate stock rows.
            var returningQty = invEntryDatas.Sum(s => s.GetDynamicValue<decimal>("BaseIssueQty", 0));
            // The quantity still owed is the planned base issue quantity minus what has already
            // been issued.
            var needIssueQty = sumEntryData.GetDynamicValue<decimal>("BasePlanIssueQty", 0) - sumEntryData.GetDynamicValue<decimal>("BaseActIssueQty", 0);
            // Nothing changes unless the owed quantity is more than what the stock rows already
            // cover.
            if (needIssueQty - returningQty > 0)
            {
                decimal sur = needIssueQty - returningQty;
                // Only rows with spare availability take part, and they are filled in list order.
                // For example, if sur is 6, row A (available 5, issued 2) has spare 3, so it is
                // raised to 5 and sur falls to 3. Row B (available 10, issued 2) then takes those
                // 3, reaching 5, and the loop stops.
                var posInvData = invEntryDatas.Where(w => w.GetDynamicValue<decimal>("BaseAVBQty", 0) - w.GetDynamicValue<decimal>("BaseIssueQty", 0) > 0).ToList();
                foreach (var invItem in posInvData)
                {
                    var avbQty = invItem.GetDynamicValue<decimal>("BaseAVBQty", 0) - invItem.GetDynamicValue<decimal>("BaseIssueQty", 0);
                    // The rate is fetched from the service once for each row visited.
                    var invUnitConvert = GetUnitConvertRate(invItem);
                    // The comparison is strict, so when the surplus exactly equals a row's spare
                    // quantity the else branch fills it and the loop ends.
                    if (sur > avbQty)
                    {
                        invItem.SetDynamicObjectItemValue("BaseIssueQty", invItem.GetDynamicValue<decimal>("BaseAVBQty", 0));
                        // The display quantity is recomputed from the base quantity so the two
                        // fields stay consistent.
                        decimal issueQty = invUnitConvert.ConvertQty(invItem.GetDynamicValue<decimal>("BaseIssueQty", 0));
                        invItem.SetDynamicObjectItemValue("IssueQty", issueQty);
                        // If sur is still above zero after the last row, the rest stays
                        // unassigned.
                        sur -= avbQty;
                    }
                    else
                    {
                        invItem.SetDynamicObjectItemValue("BaseIssueQty", invItem.GetDynamicValue<decimal>("BaseIssueQty", 0) + sur);
                        decimal issueQty = invUnitConvert.ConvertQty(invItem.GetDynamicValue<decimal>("BaseIssueQty", 0));
                        invItem.SetDynamicObjectItemValue("IssueQty", issueQty);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 获取单位换算数据
        /// </summary>
        /// <param name="invData"></param>
        /// <returns></returns>
        private UnitConvert GetUnitConvertRate(DynamicObject invData)
        {
            // This converts from the row's base inventory unit to its stock unit. The master id is
            // read from the nested material object.
            GetUnitConvertRateArgs args = new GetUnitConvertRateArgs()
            {
                PrimaryKey = invData.GetDynamicValue<long>("MaterialID_Id", 0),
                MasterId = invData.GetDynamicValue<DynamicObject>("MaterialID", null).GetDynamicValue<long>("MsterId", 0),
                SourceUnitId = invData.GetDynamicValue<long>("BasInvUnitID_Id", 0),
                DestUnitId = invData.GetDynamicValue<long>("StockUnitId_Id", 0)
            };

            UnitConvert rate = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, args);

            return rate;
        }


        /// <summary>
        /// 四舍五入---按单据添加的小数位数四舍五入
        /// </summary>
        /// <param name="sourceQty">原始值</param>
        /// <param name="precision">精度</param>
        /// <param name="roundType">保留方式</param>
        /// <returns>四舍五入的值</returns>
        private decimal RoundQty(decimal sourceQty, long precision, string roundType = "")
        {
            // Midpoint rounding is the default, used when roundType is empty, not numeric, or a
            // code other than the two mapped below.
            var method = RoundMode.MidpointRounding;
            if (!string.IsNullOrWhiteSpace(roundType))
            {
                var result = 0;
                if (int.TryParse(roundType, out result))
                {
                    switch (result)
                    {
                        case (int)RoundMode.AwayFromZero:
                            method = RoundMode.AwayFromZero;
                            break;
                        case (int)RoundMode.ToNegativeInfinity:
                            method = RoundMode.ToNegativeInfinity;
                            break;
                        default:
                            method = RoundMode.MidpointRounding;
                            break;
                    }
                }
            }

            // The long precision is narrowed to int for the rounding call.
            return MathUtil.Round(sourceQty, (int)precision, method);
        }

        /// <summary>
        /// 计算换算率
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ppbomEntryDatas"></param>
        /// <returns></returns>
        private Dictionary<long, UnitConvert> GetBaseUnitConvertRateList(Context ctx, List<DynamicObject> ppbomEntryDatas)
        {
            // With no entries the result is an empty dictionary, not null.
            Dictionary<long, UnitConvert> rate = new Dictionary<long, UnitConvert>();
            List<GetUnitConvertRateArgs> args = new List<GetUnitConvertRateArgs>();
            foreach (DynamicObject ppbomEntryItem in ppbomEntryDatas)
            {
                // The keys gathered so far are rebuilt on each pass, so only the first row for a
                // given entry id adds an argument and later rows with that id are skipped.
                List<long> pks = args.Select(s => s.PrimaryKey).ToList();
                long currentEntryId = ppbomEntryItem.GetDynamicValue<long>("PPBomEntryId", 0);
                if (!pks.Contains(currentEntryId))
                {
                    long materialId = ppbomEntryItem.GetDynamicValue<long>("MATERIALID_Id", 0);
                    long masterId = ppbomEntryItem.GetDynamicValue<DynamicObject>("MATERIALID", null).GetDynamicValue<long>("MsterId", 0);
                    long baseUnitId = ppbomEntryItem.GetDynamicValue<long>("BaseUnitID_Id", 0);
                    long unitId = ppbomEntryItem.GetDynamicValue<long>("UnitID_Id", 0);
                    // The conversion goes from base unit to entry unit, which matches SetValue
                    // turning a base issue quantity into AppQty.
                    args.Add(new GetUnitConvertRateArgs() { PrimaryKey = currentEntryId, MaterialId = materialId, MasterId = masterId, SourceUnitId = baseUnitId, DestUnitId = unitId });
                }
            }
            // The service is called only when there is at least one argument.
            if (args.Count > 0)
            {
                rate = UnitConvertServiceHelper.GetUnitConvertRateList(ctx, args);
            }
            return rate;
        }
        #endregion
    }

}
