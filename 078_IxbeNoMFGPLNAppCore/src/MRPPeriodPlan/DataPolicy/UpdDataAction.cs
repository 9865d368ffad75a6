/*
 * Post-processes the working data of the MRP period plan report held in a BuildDataOption. First
 * it splits supply rows: stock rows linked to demands get rows carrying the demand's plan tracking
 * number, and supplies whose date differs from the demand date get rows dated at the demand date.
 * Result rows whose quantities are all zero are dropped, and exception keys are read from
 * T_MRP_EXCEPTIONDATA. Material ids are switched to the single organisation's records, and
 * material reference values, unit rounding and business-unit conversion are then applied. Every
 * step reads and writes the shared lists and maps on BuildDataOption, and each split step rebuilds
 * the supply maps itself whenever it adds rows; most steps return early on an option flag or on
 * empty input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using MfgApp = IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.DataPolicy
{
    /// <summary>
    /// mrp结果报表-数据重算动作
    /// </summary>
    public class UpdDataAction : AstractGetDataAction
    {
        #region UpdateMtoNoSupplyDatas
        /// <summary>
        /// 更新相关的库存供应的计划跟踪号
        /// 库存供应无计划跟踪号时，按需求单的计划跟踪号拆分出新的供应行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mppOption"></param>
        /// <param name="bdOption"></param>
        public virtual void UpdateMtoNoSupplyDatas(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
        {
            // 不存在需处理的映射，则跳过处理
            if (!bdOption.MtoINVEmptyMapAny)
            {
                // Without any stock supply that lacks a plan tracking number there is nothing to
                // split, so the links and supply rows stay untouched.
                return;
            }
            // Split rows are collected here and appended only after the loop, so SupplyDatas and
            // its maps are not changed while the links are being read.
            List<DynamicObject> newSuppDatas = new List<DynamicObject>();
            // Each reserve link joins one demand row to one supply key; a link whose demand key or
            // supply key is absent from the maps is left as it is.
            foreach (DynamicObject drlObj in bdOption.ReservelinkDatas)
            {
                // 获取包装需求单关联关系键
                string dKey = string.Format("{0}|{1}|{2}",
                    drlObj.GetDynamicValue<string>("FDEMANDFORMID"),
                    drlObj.GetDynamicValue<string>("FDEMANDINTERID"),
                    drlObj.GetDynamicValue<string>("FDEMANDENTRYID").StringNullTrim());
                // 获取相关的需求信息
                if (!bdOption.DemandKeyDataMap.TryGetValue(dKey, out DynamicObject demObj))
                {
                    continue;
                }
                // 只处理库存供应
                string sFormId = drlObj.GetDynamicValue<string>("FSUPPLYFORMID");
                // Only links to STK_Inventory (case ignored) take part; links to any other supply
                // form are skipped.
                if (!sFormId.EqualsIgnoreCase("STK_Inventory"))
                {
                    continue;
                }
                // 供需单据标识
                string sInterId = drlObj.GetDynamicValue<string>("FSUPPLYINTERID");
                // The demand key, the supply key and the keys in UpdateSupplyDataMaps must all be
                // built this same way, or lookups miss.
                string sEntryId = drlObj.GetDynamicValue<string>("FSUPPLYENTRYID").StringNullTrim();
                // Example: form STK_Inventory, inter id 1001, entry id 5 and entity key K give
                // sKey "STK_Inventory|1001|5" and supKey "STK_Inventory|1001|5|K".
                string sKey = string.Format("{0}|{1}|{2}", sFormId, sInterId, sEntryId);
                string supKey = $"{sKey}|{drlObj.GetDynamicValue<string>("FSUPPLYENTITYKEY").StringNullTrim()}";
                // 获取相关的供应信息
                if (!bdOption.SupplyKeyDataMap.TryGetValue(supKey, out List<DynamicObject> supDatas))
                {
                    continue;
                }
                // A demand without a plan tracking number has nothing to pass on, so its link and
                // the supply stay unchanged.
                string demMtoNo = demObj.GetDynamicValue<string>("FMTONO");
                if (demMtoNo.IsNullOrEmptyOrWhiteSpace())
                {
                    continue;
                }
                // 更新供需单据的计划维度
                drlObj.SetDynamicObjectItemValue("FMTONO", demMtoNo);
                // 补入无供应对应的行
                DynamicObject supObj = supDatas.First();
                // Only the first row under the supply key is checked and reduced; the link already
                // took the demand's number above, even when this row turns out to carry its own
                // number.
                string supMtoNo = supObj.GetDynamicValue<string>("FMTONO");
                // Once the stock row has its own plan tracking number no split is made; only stock
                // with an empty number is divided among the demand numbers.
                if (!supMtoNo.IsNullOrEmptyOrWhiteSpace() || demMtoNo.EqualsIgnoreCase(supMtoNo))
                {
                    continue;
                }
                // 供需关系设置为需求的计划跟踪号
                drlObj.SetDynamicObjectItemValue("FMTONO", demMtoNo);
                // 数量按需求数量分配(行还是原始记录)
                decimal curvBaseQty = drlObj.GetDynamicValue<decimal>("FBASEQTY", 0);
                // 预置一个拆分的供应行
                DynamicObject newSuppData = OrmUtils.Clone(supObj, false, true) as DynamicObject;
                // The clone takes the link quantity as its total and zero as its supply quantity.
                // Example: a stock row with total 100 and a link of 30 give a new row of 30 under
                // the demand's number and leave the stock row at 70.
                newSuppData.SetDynamicObjectItemValue("FBASETOTALQTY", curvBaseQty);
                newSuppData.SetDynamicObjectItemValue("FBASESUPPLYQTY", 0m);
                // 新供应行的计划跟踪号取需求的计划跟踪号
                newSuppData.SetDynamicObjectItemValue("FMTONO", demMtoNo);
                newSuppDatas.Add(newSuppData);
                // 扣减原始供应的数量
                decimal supTotalQty = supObj.GetDynamicValue<decimal>("FBASETOTALQTY", 0);
                // The same first row is reduced for every qualifying link and keeps its empty
                // number, so links of 30 and 50 on a row of 100 give rows of 30 and 50 and leave
                // 20.
                supTotalQty -= curvBaseQty;
                supObj.SetDynamicObjectItemValue("FBASETOTALQTY", supTotalQty);
            }
            // When no link was split, the supply rows and maps are already consistent and are kept
            // as they are.
            if (ListUtils.IsEmpty(newSuppDatas))
            {
                return;
            }
            // Split rows go after the existing rows, so in the rebuilt maps an original row comes
            // before any split row under the same key; unlike UpdateRuleASupplyDatas, rows reduced
            // to zero are not removed here.
            bdOption.SupplyDatas.AddRange(newSuppDatas);
            // 重建供应Key资源映射
            this.UpdateSupplyDataMaps(ctx, mppOption, bdOption);
        }
        #endregion

        #region UpdateRuleASupplyDatas
        /// <summary>
        /// 更新规则A的供应数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mppOption"></param>
        /// <param name="bdOption"></param>
        public virtual void UpdateRuleASupplyDatas(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
        {
            // 若供应日期规则为B，则直接跳过处理
            if (mppOption.SupplyDateRule.EqualsIgnoreCase("B"))
            {
                // Rule B keeps each supply on its own date; with any other rule, linked quantities
                // are moved onto the demand date.
                return;
            }
            // Same collect-then-append pattern as UpdateMtoNoSupplyDatas, but here links are split
            // by date, not by plan tracking number, and any supply form takes part.
            List<DynamicObject> newSuppDatas = new List<DynamicObject>();
            foreach (DynamicObject drlObj in bdOption.ReservelinkDatas)
            {
                // 获取包装需求单关联关系键
                string dKey = string.Format("{0}|{1}|{2}",
                    drlObj.GetDynamicValue<string>("FDEMANDFORMID"),
                    drlObj.GetDynamicValue<string>("FDEMANDINTERID"),
                    drlObj.GetDynamicValue<string>("FDEMANDENTRYID").StringNullTrim());
                // 获取相关的需求信息
                if (!bdOption.DemandKeyDataMap.TryGetValue(dKey, out DynamicObject demObj))
                {
                    continue;
                }
                // 供需单据标识
                string sFormId = drlObj.GetDynamicValue<string>("FSUPPLYFORMID");
                string sInterId = drlObj.GetDynamicValue<string>("FSUPPLYINTERID");
                string sEntryId = drlObj.GetDynamicValue<string>("FSUPPLYENTRYID").StringNullTrim();
                string sKey = string.Format("{0}|{1}|{2}", sFormId, sInterId, sEntryId);
                string supKey = $"{sKey}|{drlObj.GetDynamicValue<string>("FSUPPLYENTITYKEY").StringNullTrim()}";
                // 获取相关的供应信息
                if (!bdOption.SupplyKeyDataMap.TryGetValue(supKey, out List<DynamicObject> supDatas))
                {
                    continue;
                }
                // 取出供应信息
                DynamicObject supObj = supDatas.First();
                // Dates are compared by calendar day only, so a demand at 08:00 and a supply at
                // 17:00 on the same day count as equal and are not split.
                DateTime dDate = demObj.GetDynamicValue<DateTime>("FDEMANDDATE");
                DateTime sDate = supObj.GetDynamicValue<DateTime>("FSUPPLYDATE");
                // 需求日期与供应日期一致，则跳过处理
                if (dDate.Date == sDate.Date)
                {
                    continue;
                }
                // 数量按需求数量分配(行还是原始记录)
                decimal curvBaseQty = drlObj.GetDynamicValue<decimal>("FBASEQTY", 0);
                // 预置一个拆分的供应行
                DynamicObject newSuppData = OrmUtils.Clone(supObj, false, true) as DynamicObject;
                // Example: a supply row of 100 dated D1 with a link of 40 to a demand dated D2
                // gives a new row of 40 dated D2 with supply quantity 0, and the source row keeps
                // 60 on D1.
                newSuppData.SetDynamicObjectItemValue("FBASETOTALQTY", curvBaseQty);
                newSuppData.SetDynamicObjectItemValue("FBASESUPPLYQTY", 0m);
                // 供应日期改为需求日期
                newSuppData.SetDynamicObjectItemValue("FSUPPLYDATE", dDate);
                newSuppDatas.Add(newSuppData);
                // 更新原始供应的数量
                decimal supTotalQty = supObj.GetDynamicValue<decimal>("FBASETOTALQTY", 0);
                // Every qualifying link deducts from the same first row, so a row whose links
                // cover its whole total falls to zero and is dropped by the clean-up below.
                supTotalQty -= curvBaseQty;
                supObj.SetDynamicObjectItemValue("FBASETOTALQTY", supTotalQty);
            }

            if (ListUtils.IsEmpty(newSuppDatas))
            {
                return;
            }
            bdOption.SupplyDatas.AddRange(newSuppDatas);

            // 移除数量都为0的供应行
            for (int i = bdOption.SupplyDatas.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so RemoveAt does not shift rows still to be checked.
                // Example: a source row whose 40 moved entirely to a split row has total 0 and
                // supply quantity 0 and is removed, while a row with a nonzero supply quantity
                // stays.
                DynamicObject supData = bdOption.SupplyDatas[i];
                decimal totalQty = supData.GetDynamicValue<decimal>("FBASETOTALQTY", 0);
                decimal supplyQty = supData.GetDynamicValue<decimal>("FBASESUPPLYQTY", 0);
                if (totalQty == 0 && supplyQty == 0)
                {
                    bdOption.SupplyDatas.RemoveAt(i);
                }
            }

            // 重建供应Key资源映射
            this.UpdateSupplyDataMaps(ctx, mppOption, bdOption);
        }
        #endregion

        #region UpdateSupplyDataMaps
        /// <summary>
        /// 重建供应Key资源映射
        /// </summary>
        /// <param name="bdOption"></param>
        public virtual void UpdateSupplyDataMaps(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
        {
            // Both maps are cleared and filled again from SupplyDatas, so they match the current
            // rows after rows are added, reduced or removed, and calling this twice gives the same
            // maps.
            bdOption.SupplyKeyDataMap.Clear();
            bdOption.SupplyPlnKeyDataMap.Clear();
            // Rows sharing a key are kept in one list in SupplyDatas order, so the earliest row is
            // the one First() returns in the split methods.
            foreach (DynamicObject supObj in bdOption.SupplyDatas)
            {
                // 构建供应Key资源映射 - 供应单据标识+单据分录标识+实体唯一标识
                string sInterId = supObj.GetDynamicValue<string>("FSUPPLYFORMID");
                string supInterId = supObj.GetDynamicValue<string>("FSUPPLYINTERID");
                string sEntryId = supObj.GetDynamicValue<string>("FSUPPLYENTRYID").StringNullTrim();
                string curKey = $"{sInterId}|{supInterId}|{sEntryId}|{supObj.GetDynamicValue<string>("FSUPPLYENTITYKEY").StringNullTrim()}";
                if (bdOption.SupplyKeyDataMap.Keys.Contains(curKey))
                {
                    bdOption.SupplyKeyDataMap[curKey].Add(supObj);
                }
                else
                {
                    bdOption.SupplyKeyDataMap.Add(curKey, new List<DynamicObject>() { supObj });
                }
                // 构建供应计划资源映射 - 物料id|bomId|辅助属性|计划跟踪号
                string sPlnKey = $"{supObj.GetDynamicValue<long>("FMASTERID", 0)}|{supObj.GetDynamicValue<long>("FMBOMID", 0)}|{supObj.GetDynamicValue<string>("FAUXPROPNAME").StringNullTrim()}|{supObj.GetDynamicValue<string>("FMTONO").StringNullTrim()}";
                // Missing master or BOM ids read as 0 here, and the plan key groups rows by
                // material, BOM, auxiliary property name and plan tracking number, so a split row
                // given a demand's number lands in another plan group than its source row.
                if (bdOption.SupplyPlnKeyDataMap.Keys.Contains(sPlnKey))
                {
                    bdOption.SupplyPlnKeyDataMap[sPlnKey].Add(supObj);
                }
                else
                {
                    bdOption.SupplyPlnKeyDataMap.Add(sPlnKey, new List<DynamicObject>() { supObj });
                }
            }
        }
        #endregion

        #region RemoveNoDSMtrlDatas
        /// <summary>
        /// 进一步移除无需求物料的数据行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mppOption"></param>
        /// <param name="bdOption"></param>
        public virtual void RemoveNoDSMtrlDatas(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
        {
            // 若显示无需求的物料，则跳过处理
            if (mppOption.ShowNoDSMtrl)
            {
                // ShowNoDSMtrl keeps every row, including rows where all quantities are zero.
                return;
            }
            // Backward loop so that RemoveAt(i) does not skip the row that moves into position i.
            for (int i = bdOption.ResultDatas.Count - 1; i >= 0; i--)
            {
                DynamicObject rltData = bdOption.ResultDatas[i];
                decimal invQty = rltData.GetDynamicValue<decimal>("InvQty");
                decimal ssQty = rltData.GetDynamicValue<decimal>("SSQty");
                decimal demQty = rltData.GetDynamicValue<decimal>("SumDemandQty");
                decimal supQty = rltData.GetDynamicValue<decimal>("SumSupplyQty");
                decimal SuppPlanOrderQty = rltData.GetDynamicValue<decimal>("S_PLN_PLANORDER_Qty");
                decimal SuppRequireOrderQty = rltData.GetDynamicValue<decimal>("S_PLN_REQUIREMENTORDER_Qty");
                // 期初库存、安全库存、需求数量、供应数量、计划订单、需求单都为0，则移除该计算行
                bool isRemove = invQty == 0 && ssQty == 0 && demQty == 0 && supQty == 0 && SuppPlanOrderQty == 0
                                && SuppRequireOrderQty == 0;
                // A row with any nonzero value among the six quantities stays; for example a row
                // with only a safety stock of 10 is kept.
                if (isRemove)
                {
                    bdOption.ResultDatas.RemoveAt(i);
                }
            }
        }
        #endregion

        #region GetExpMsgKeys
        /// <summary>
        /// 获取异常提示的供需关系标识，返回供应关系标识的HashSet：产生或需求单据标识|单据内码|分录内码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mppOption"></param>
        /// <param name="bdOption"></param>
        public virtual void GetExpMsgKeys(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
        {
            // 没有勾选显示异常信息，或没有物料id，则直接跳过处理
            if (!mppOption.LoadExpMsg || ListUtils.IsEmpty(bdOption.MaterialIds))
            {
                // With exception messages off or no material ids, HsExpMsgKeys is left as it was.
                return;
            }
            // 构建SQL查询 - 异常数据
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine($@"
SELECT T1.FRELATIONFORMID AS FSUPPLYFORMID, T1.FRELATIONINTERID AS FSUPPLYINTERID, T1.FRELATIONENTRYID AS FSUPPLYENTRYID 
FROM T_MRP_EXCEPTIONDATA T1 
");
            // 物料id太多时，关联临时表
            if (!ListUtils.IsEmpty(bdOption.MaterialIds) && bdOption.MaterialIds.Count > 50)
            {
                // With more than 50 materials the ids are passed as one table parameter and
                // joined, which keeps the statement text small; 50 or fewer are filtered in the
                // WHERE clause below.
                var sqlTuple = StringUtils.GetSqlWithCardinalityAndParam(bdOption.MaterialIds.Select(s => (object)s).ToArray(), "@MaterilIds", 1, true);
                sbSql.AppendFormat(" INNER JOIN {0} TT ON TT.FID=T1.FMATERIALID ", sqlTuple.Item1);
                sqlParams.Add(sqlTuple.Item2);
            }
            // Only exceptions of the current computation run, identified by ComputeIdNo.Key, are
            // read.
            sbSql.AppendLine(" WHERE T1.FCOMPUTEID=@ComputeId ");
            sqlParams.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mppOption.ComputeIdNo.Key));
            if (!ListUtils.IsEmpty(bdOption.MaterialIds))
            {
                // Exactly one material uses a parameterised equality, 2 to 50 ids are written
                // inline as a numeric IN list, and above 50 the join already filters, so no
                // condition is added.
                if (bdOption.MaterialIds.Count == 1)
                {
                    sbSql.Append(" AND T1.FMATERIALID=@MaterialId ");
                    sqlParams.Add(new SqlParam("@MaterialId", KDDbType.Int64, bdOption.MaterialIds.First()));
                }
                else if (bdOption.MaterialIds.Count <= 50)
                {
                    sbSql.AppendFormat(" AND T1.FMATERIALID IN({0}) ", string.Join<long>(",", bdOption.MaterialIds));
                }
            }
            var offExps = MfgApp.AppServiceContext.DBService.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
            if (ListUtils.IsEmpty(offExps))
            {
                return;
            }
            // The relation form, inter id and entry id are aliased as supply columns, so each key
            // has the form form|interId|entryId, without the entity key part used in the supply
            // map.
            foreach (DynamicObject offObj in offExps)
            {
                string sFormId = offObj.GetDynamicValue<string>("FSUPPLYFORMID");
                string sInterId = offObj.GetDynamicValue<string>("FSUPPLYINTERID");
                // The entry id is trimmed the same way as the supply keys, so
                // HsExpMsgKeys can be matched against form|interId|entryId.
                string sEntryId = offObj.GetDynamicValue<string>("FSUPPLYENTRYID").StringNullTrim();
                string sKey = $"{sFormId}|{sInterId}|{sEntryId}";
                bdOption.HsExpMsgKeys.Add(sKey);
            }
        }
        #endregion

        #region ConvertQueryOrgMtrlIds

        /// <summary>
        /// 将物料id转换为当前使用组织的物料id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mppOption"></param>
        /// <param name="bdOption"></param>
        public virtual void ConvertQueryOrgMtrlIds(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
        {
            // 只执行传入的组织只有1个，且数据体存在
            if (ListUtils.IsEmpty(mppOption.OrgIds) || mppOption.OrgIds.Count != 1 || ListUtils.IsEmpty(bdOption.ResultDatas))
            {
                // The conversion needs exactly one target organisation; with none or several, the
                // result rows keep their material ids.
                return;
            }
            long useOrgId = mppOption.OrgIds.First();
            // 存量物料id
            long[] mtrlIds = bdOption
                .ResultDatas
                .Where(w => w.GetDynamicValue<long>("MaterialId_Id") > 0)
                .Select(s => s.GetDynamicValue<long>("MaterialId_Id"))
                .Distinct().ToArray();
            // 没有获取到物料，则直接跳过处理
            if (ListUtils.IsEmpty(mtrlIds))
            {
                return;
            }
            // 按使用组织查询物料id
            string joinCard = StringUtils.GetSqlWithCardinality(mtrlIds.Length, "@MaterialIds", 1, true);
            // T_BD_MATERIAL rows are matched on FMASTERID against the collected ids and limited to
            // the use organisation, giving for each master id that organisation's material record.
            string sql = $" SELECT TM.FMASTERID, TM.FMATERIALID FROM T_BD_MATERIAL TM INNER JOIN {joinCard} TT ON TT.FID=TM.FMASTERID AND TM.FUSEORGID=@UseOrgId ";
            var sqlParams = new List<SqlParam>();
            // The ids go in as a udt_inttable parameter that fills the cardinality placeholder
            // built above.
            sqlParams.Add(new SqlParam("@MaterialIds", KDDbType.udt_inttable, mtrlIds));
            sqlParams.Add(new SqlParam("@UseOrgId", KDDbType.Int64, useOrgId));
            var mtrlObjs = MfgApp.AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sqlParams.ToArray());
            if (ListUtils.IsEmpty(mtrlObjs))
            {
                return;
            }
            // If several records share a master id, only the first one returned is kept.
            var mtrlIdMaps = mtrlObjs.GroupBy(g => g.GetDynamicValue<long>("FMASTERID"))
                .ToDictionary(d => d.Key, v => v.Select(s => s.GetDynamicValue<long>("FMATERIALID")).First());
            // 遍历替换给ResultDatas.MaterialId_Id
            long fMasterId = 0;
            foreach (var resObj in bdOption.ResultDatas)
            {
                long mtrlId = resObj.GetDynamicValue<long>("MaterialId_Id");
                // Rows without a match, or already holding the mapped value, are left alone.
                // Example: a row with id 200 whose master 200 maps to record 350 becomes 350,
                // while a row at 200 mapped to 200 is skipped.
                if (mtrlId == 0 || !mtrlIdMaps.TryGetValue(mtrlId, out fMasterId) || mtrlId == fMasterId)
                {
                    continue;
                }
                // 按当前使用组织的物料id回填
                resObj.SetDynamicObjectItemValue("MaterialId_Id", fMasterId);
            }
        }

        #endregion

        #region LoadReferencePrepertys

        /// <summary>
        /// 加载引入属性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mppOption"></param>
        /// <param name="bdOption"></param>
        public virtual void LoadReferencePrepertys(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
        {
            // The report metadata gives the FEntity row type, which LoadReferenceObject needs to
            // fill reference properties such as MaterialId on the result rows.
            FormMetadata rptMdata = MfgApp.AppServiceContext.MetadataService.Load(ctx, "PLN_MRPPeriodPlan") as FormMetadata;
            Entity rptEntity = rptMdata.BusinessInfo.GetEntity("FEntity");
            MfgApp.AppServiceContext.DBService.LoadReferenceObject(ctx, bdOption.ResultDatas.ToArray(), rptEntity.DynamicObjectType, false);
            foreach (DynamicObject rltData in bdOption.ResultDatas)
            {
                DynamicObject mtrlObj = rltData.GetDynamicValue<DynamicObject>("MaterialId");
                // 物料没数据，则直接跳过
                if (ObjectUtils.IsNullOrEmpty(mtrlObj))
                {
                    continue;
                }
                // Only the first entry of the material's stock and plan collections is read; a
                // material lacking one of them leaves the matching result fields as they were.
                DynamicObject mtrlStockInfo = mtrlObj.GetDynamicValue<DynamicObjectCollection>("MaterialStock").FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(mtrlStockInfo))
                {
                    // 经济批量、再订货点
                    rltData.SetDynamicObjectItemValue("MEconReOrderQty", mtrlStockInfo.GetDynamicValue<decimal>("EconReOrderQty"));
                    rltData.SetDynamicObjectItemValue("MReOrderGood", mtrlStockInfo.GetDynamicValue<decimal>("ReOrderGood"));
                }
                // 计划策略 - 最小订货量,增量规则,固定批量
                DynamicObject mtrlPlanInfo = mtrlObj.GetDynamicValue<DynamicObjectCollection>("MaterialPlan").FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(mtrlPlanInfo))
                {
                    rltData.SetDynamicObjectItemValue("MMinPOQty", mtrlPlanInfo.GetDynamicValue<decimal>("MinPOQty"));
                    rltData.SetDynamicObjectItemValue("MIncreaseQty", mtrlPlanInfo.GetDynamicValue<decimal>("IncreaseQty"));
                    rltData.SetDynamicObjectItemValue("MEOQ", mtrlPlanInfo.GetDynamicValue<decimal>("EOQ"));
                }
            }
        }

        #endregion

        #region RoundCalQtys

        /// <summary>
        /// 按计量单位进行四舍五入
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mppOption"></param>
        /// <param name="bdOption"></param>
        public virtual void RoundCalQtys(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
        {
            if (ListUtils.IsEmpty(bdOption.ResultDatas))
            {
                return;
            }
            // Quantity fields are taken from the FEntity metadata, so every QtyField on the report
            // entity is considered without listing field names here.
            FormMetadata rptMdata = MfgApp.AppServiceContext.MetadataService.Load(ctx, "PLN_MRPPeriodPlan") as FormMetadata;
            Entity rptEntity = rptMdata.BusinessInfo.GetEntity("FEntity");
            // 取数量类型字段
            List<QtyField> qtyFields = rptEntity.Fields.Where(w => w is QtyField).Select(s => (QtyField)s).ToList();
            if (ListUtils.IsEmpty(qtyFields))
            {
                return;
            }
            foreach (DynamicObject rltData in bdOption.ResultDatas)
            {
                // Precision and round type come from the row's loaded base unit object; rows
                // without one are not rounded.
                DynamicObject curUnitObj = rltData.GetDynamicValue<DynamicObject>("BaseUnitID");
                if (ObjectUtils.IsNullOrEmpty(curUnitObj))
                {
                    continue;
                }
                // 精度和舍入方式
                int precision = curUnitObj.GetDynamicValue<int>("Precision");
                int roundType = curUnitObj.GetDynamicValue<int>("RoundType");
                foreach (var qtyField in qtyFields)
                {
                    // 只处理基本单位控制的数量字段
                    if (StringUtils.EqualsIgnoreCase(qtyField.ControlFieldKey, "FBaseUnitID"))
                    {
                        // Only quantity fields controlled by FBaseUnitID are rounded, and zero
                        // values are skipped because rounding leaves them unchanged.
                        decimal curQty = rltData.GetDynamicValue<decimal>(qtyField.PropertyName);
                        if (curQty == 0)
                        {
                            continue;
                        }
                        decimal roundQty = MfgApp.MFGQtyConvertUtil.QtyRound(curQty, precision, roundType);
                        rltData.SetDynamicObjectItemValue(qtyField.PropertyName, roundQty);
                    }
                }
            }
        }

        #endregion

        #region UnitConvertQtys
        /// <summary>
        /// 转换为业务单位数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mppOption"></param>
        /// <param name="bdOption"></param>
        public virtual void UnitConvertQtys(Context ctx, MRPPeriodPlanOption mppOption, BuildDataOption bdOption)
        {
            // 不显示业务单位数量
            if (!mppOption.DisBusUnitQty)
            {
                // With DisBusUnitQty off, all quantities stay in the base unit.
                return;
            }
            bool isNeedLoadRef = false;
            // mtrlGroupIdMaps keeps the first material object seen for each GroupId, so rows of
            // that group without a material can still be converted in the second pass.
            Dictionary<string, DynamicObject> mtrlGroupIdMaps = new Dictionary<string, DynamicObject>();
            // ucKeyMaps maps each distinct conversion key to its request index, and ucParas holds
            // one request per distinct key, numbered from 1.
            Dictionary<string, long> ucKeyMaps = new Dictionary<string, long>();
            List<GetUnitConvertRateArgs> ucParas = new List<GetUnitConvertRateArgs>();
            long ucIndex = 1;
            foreach (DynamicObject rltData in bdOption.ResultDatas)
            {
                DynamicObject mtrlObj = rltData.GetDynamicValue<DynamicObject>("MaterialId");
                if (ObjectUtils.IsNullOrEmpty(mtrlObj))
                {
                    continue;
                }
                // 分组id，记录第一个materialId
                string groupId = rltData.GetDynamicValue<string>("GroupId");
                if (!mtrlGroupIdMaps.Keys.Contains(groupId))
                {
                    mtrlGroupIdMaps.Add(groupId, mtrlObj);
                }
                // Example: three rows whose materials give keys A, B and A produce two requests
                // with indices 1 and 2, and ucIndex ends at 3.
                BuildUCParas(mtrlObj, ucParas, ucKeyMaps, ref ucIndex);
            }
            // 没有需要换算的物料，则直接跳过
            if (ListUtils.IsEmpty(ucParas))
            {
                return;
            }
            isNeedLoadRef = true;
            // The returned map is keyed by each request's PrimaryKey, which is how the second pass
            // finds a rate through ucKeyMaps.
            var ucmaps = MfgApp.AppServiceContext.BDService.GetUnitConvertRateList(ctx, ucParas);
            FormMetadata rptMdata = MfgApp.AppServiceContext.MetadataService.Load(ctx, "PLN_MRPPeriodPlan") as FormMetadata;
            Entity rptEntity = rptMdata.BusinessInfo.GetEntity("FEntity");
            List<Field> rFields = rptEntity.Fields;
            foreach (DynamicObject rltData in bdOption.ResultDatas)
            {
                string groupId = rltData.GetDynamicValue<string>("GroupId");
                // A row with no material falls back to the first material of its GroupId; a row
                // whose group has none is skipped.
                DynamicObject mtrlObj = rltData.GetDynamicValue<DynamicObject>("MaterialId");
                // 在分组的对象中取物料数据出来供处理使用
                if (ObjectUtils.IsNullOrEmpty(mtrlObj) && !mtrlGroupIdMaps.TryGetValue(groupId, out mtrlObj))
                {
                    continue;
                }
                // 依次获取物料对应的转换比率，并往结果数据上进行设置
                string ucKey = GetUcKey(mtrlObj);
                UnitConvert ucObj;
                // ucIndex is reused here as the lookup's out value, since its counting role ended
                // with the first pass; an empty key means no conversion, so such rows keep
                // base-unit quantities.
                if (!ucKey.IsNullOrEmptyOrWhiteSpace() && ucKeyMaps.TryGetValue(ucKey, out ucIndex) && ucmaps.TryGetValue(ucIndex, out ucObj))
                {
                    // 回填业务单位
                    string[] cks = ucKey.Split('|');
                    // The row's unit id is set to the third key part, the destination unit, passed
                    // as the text taken from the key.
                    rltData.SetDynamicObjectItemValue("BaseUnitID_Id", cks[2]);
                    // 依次处理业务单位字段的数量项，计算+设置
                    foreach (var rfield in rFields)
                    {
                        // Same filter as RoundCalQtys: only quantity fields controlled by
                        // FBaseUnitID are converted, and zeros stay zero.
                        if(!(rfield is QtyField) || !StringUtils.EqualsIgnoreCase(rfield.ControlFieldKey, "FBaseUnitID"))
                        {
                            continue;
                        }
                        decimal curBQty = rltData.GetDynamicValue<decimal>(rfield.PropertyName);
                        if(curBQty == 0)
                        {
                            continue;
                        }
                        // ConvertQty applies the rate fetched for this material's base unit and
                        // destination unit.
                        decimal ucQty = ucObj.ConvertQty(curBQty, "");
                        rltData.SetDynamicObjectItemValue(rfield.PropertyName, ucQty);
                    }
                }
            }
            // 预加载计量单位的引用
            if(isNeedLoadRef)
            {
                // After the unit ids change, the references are loaded again so each row's
                // BaseUnitID object is filled for its new id.
                MfgApp.AppServiceContext.DBService.LoadReferenceObject(ctx, bdOption.ResultDatas.ToArray(), rptEntity.DynamicObjectType, false);
            }
        }

        /// <summary>
        /// 构建计量单位换算查询参数
        /// </summary>
        /// <param name="ucParas"></param>
        /// <param name="ucKeyMaps"></param>
        /// <param name="ucIndex"></param>
        private void BuildUCParas(DynamicObject mtrlObj, List<GetUnitConvertRateArgs> ucParas, Dictionary<string, long> ucKeyMaps, ref long ucIndex)
        {
            string ucKey = GetUcKey(mtrlObj);
            // Empty keys need no conversion, and a repeated key reuses its first request, so each
            // distinct material and unit pair is requested once.
            if (ucKey.IsNullOrEmptyOrWhiteSpace() || ucKeyMaps.Keys.Contains(ucKey))
            {
                return;
            }
            ucKeyMaps[ucKey] = ucIndex;
            // 构建计量单位换算
            string[] ks = ucKey.Split(new string[] { "|"}, StringSplitOptions.RemoveEmptyEntries);
            var ucArg = new GetUnitConvertRateArgs()
            {
                PrimaryKey = ucIndex,
                MasterId = ks[0].ConvertTo<long>(0),
                SourceUnitId = ks[1].ConvertTo<long>(0),
                DestUnitId = ks[2].ConvertTo<long>(0)
            };
            ucParas.Add(ucArg);
            // ucIndex advances only when a request is added, which keeps the PrimaryKey values
            // unique and consecutive.
            ucIndex++;
        }

        /// <summary>
        /// 获取当前物料获取转换比率的KEy值
        /// </summary>
        /// <param name="mtrlObj"></param>
        /// <returns></returns>
        private string GetUcKey(DynamicObject mtrlObj)
        {
            string curUCKey = string.Empty;
            DynamicObject mtrlBase = mtrlObj.GetDynamicValue<DynamicObjectCollection>("MaterialBase").FirstOrDefault();
            DynamicObject mtrlProduceObj = mtrlObj.GetDynamicValue<DynamicObjectCollection>("MaterialProduce").FirstOrDefault();
            DynamicObject mtrlSubconObj = mtrlObj.GetDynamicValue<DynamicObjectCollection>("MaterialSubcon").FirstOrDefault();
            // A material missing its base, produce or subcontract entry gets an empty key and is
            // not converted.
            if (ObjectUtils.IsNullOrEmpty(mtrlBase) || ObjectUtils.IsNullOrEmpty(mtrlProduceObj) || ObjectUtils.IsNullOrEmpty(mtrlSubconObj))
            {
                return curUCKey;
            }
            string erpClsId = mtrlBase.GetDynamicValue<string>("ErpClsID");
            long baseUnitId = mtrlBase.GetDynamicValue<long>("BaseUnitId_Id");
            long originUnitId = baseUnitId;
            long mtrlMId = mtrlObj.GetDynamicValue<long>("MsterId");
            // ErpClsID picks the destination unit: "1" the BOM unit, "2" the produce unit, "3" the
            // subcontract unit; any other value keeps the base unit and so yields no key.
            if (erpClsId == "1")
            {
                originUnitId = mtrlProduceObj.GetDynamicValue<long>("BOMUnitId_Id");
            }
            else if (erpClsId == "2")
            {
                originUnitId = mtrlProduceObj.GetDynamicValue<long>("ProduceUnitId_Id");
            }
            else if (erpClsId == "3")
            {
                originUnitId = mtrlSubconObj.GetDynamicValue<long>("SubconUnitId_Id");
            }
            // 没有换算的，直接跳过
            if (originUnitId == baseUnitId)
            {
                // No key is built when the chosen unit equals the base unit, since there is
                // nothing to convert.
                return curUCKey;
            }
            // Example: master id 500, base unit 10 and, for ErpClsID "2", produce unit 12 give
            // "500|10|12", a request to convert from unit 10 to unit 12.
            curUCKey = $"{mtrlMId}|{baseUnitId}|{originUnitId}";
            return curUCKey;
        }
        #endregion
    }
}
