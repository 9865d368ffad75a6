/*
 * Looks up purchase prices for a batch of price arguments, with GetNewVMIPurchasePriceList as the
 * public entry point. It loads candidate price-list entries from the database in batches of 100
 * arguments, turning each row into a PurPriceTempSqlResult with prices scaled by the entry's
 * coefficient. Each argument is matched to candidates by material, unit, quantity band, date
 * window, organization and supplier. When CheckIsUsingAuxProConfig says so, candidates are also
 * narrowed by comparing price-affecting auxiliary property values. A sorter from GetPurPriceSorter
 * receives the remaining candidates, and arguments with no candidates get a result holding only
 * Row.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.Args.Sorter;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    public partial class PriceService : IPriceService
    {
        
        /// <summary>
        /// 获取简单条件匹配的结果
        /// </summary>
        /// <param name="tempSqlResults"></param>
        /// <param name="priceArgItem"></param>
        /// <returns></returns>
        private List<PurPriceTempSqlResult> GetSimpleMatchTempResults(List<PurPriceTempSqlResult> tempSqlResults, PurPriceArgs priceArgItem)
        {

            // Keeps a candidate only if every rule holds: same currency, master material and unit;
            // quantity above FromQty; Date within [EffectiveDate, ExpiryDate); org equal to the
            // purchase or issue org; require org and supplier equal, or 0 on the price row as a
            // wildcard; tax flag and all six Def fields equal; and Qty at most ToQty.
            return tempSqlResults.Where(p =>
            {
                // The quantity band is open at the bottom and closed at the top. With FromQty 0
                // and ToQty 100, Qty 100 matches, Qty 0 does not (0 < 0 is false), and Qty 150
                // fails unless ToQty is 0.
                if (p.CurrencyId == priceArgItem.CurrencyId && p.MaterialMasterId == priceArgItem.MaterialMasterId && p.UnitId == priceArgItem.UnitId
                   && p.FromQty < priceArgItem.Qty && p.EffectiveDate <= priceArgItem.Date && p.ExpiryDate > priceArgItem.Date)
                {
                    // A price row serves the argument's purchase org either through its own org or
                    // through the org it was issued to.
                    if (p.PurchaseOrgId == priceArgItem.PurchaseOrgId || p.IssueOrgId == priceArgItem.PurchaseOrgId)
                    {
                        if (p.RequireOrgId == priceArgItem.RequireOrgId || p.RequireOrgId == 0)
                        {
                            if (p.SupplierMasterId == priceArgItem.SupplierMasterId || p.SupplierMasterId == 0)
                            {
                                if (p.IsPriceExcludeTax == priceArgItem.IsPriceExcludeTax
                              && p.DefBaseDataOId == priceArgItem.DefBaseDataOId
                              && p.DefBaseDataTId == priceArgItem.DefBaseDataTId
                              && p.DefAssistantOId == priceArgItem.DefAssistantOId
                              && p.DefAssistantTId == priceArgItem.DefAssistantTId
                              && p.DefTextO == priceArgItem.DefTextO
                              && p.DefTextT == priceArgItem.DefTextT)
                                {
                                    // ToQty 0 marks an open-ended band; otherwise Qty must not
                                    // exceed ToQty.
                                    return p.ToQty >= priceArgItem.Qty || p.ToQty == 0;
                                }
                            }
                        }
                    }
                }
                return false;

            }).ToList();
        }
        /// <summary>
        /// 获取价目表存储的辅助属性实体
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tempSqlResults"></param>
        /// <returns></returns>
        private Dictionary<long, DynamicObject> LoadPriceListAuxProObject(Context ctx, List<PurPriceTempSqlResult> tempSqlResults)
        {
            IMetaDataService mds = ServiceFactory.GetService<IMetaDataService>(ctx);
            IViewService viewService = ServiceFactory.GetService<IViewService>(ctx);

            // The auxiliary property entities are read through the BD_FLEXSITEMDETAILV form
            // metadata, whose dynamic object type lets LoadFromCache return objects whose fields
            // are later read by column name in GetMatchVMIPriceItemsWithAuxPro.
            FormMetadata flexMeta = (FormMetadata)mds.Load(ctx, "BD_FLEXSITEMDETAILV", true);

            // The default single-zero id array is replaced before any load, so nothing is loaded
            // and an empty dictionary is returned when no row has a positive AuxPropId.
            object[] oids = new object[] { 0 };
            DynamicObject[] flexItems = null;

            Dictionary<long, DynamicObject> result = new Dictionary<long, DynamicObject>();
            // Only positive ids are collected and duplicates are dropped, so each auxiliary object
            // is requested once even when many price rows share it.
            var auxPropIds = tempSqlResults.Where(p => p.AuxPropId > 0).Select(p => (p.AuxPropId)).Distinct().ToList();
            if (auxPropIds != null && auxPropIds.Count() > 0)
            {
                oids = new object[auxPropIds.Count];
                for (int i = 0; i < oids.Length; i++)
                {
                    oids[i] = auxPropIds[i];
                }
                flexItems = viewService.LoadFromCache(ctx, oids, flexMeta.BusinessInfo.GetDynamicObjectType());
                if (flexItems != null && flexItems.Count() > 0)
                {
                    foreach (var item in flexItems)
                    {
                        // The keys are the loaded objects' own ids, which are then looked up by
                        // PurPriceTempSqlResult.AuxPropId; the ContainsKey check keeps the first
                        // object if an id comes back twice.
                        long flexItemId = Convert.ToInt64(item["id"]);
                        if (!result.ContainsKey(flexItemId))
                        {
                            result.Add(flexItemId, item);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds, per material id, the auxiliary properties flagged as affecting price, together
        /// with each property's value type; a null or empty id list yields an empty package.
        /// </summary>
        private MaterialAffectPriceAuxProArgPackage LoadMaterialAffectPriceAuxProArgs(Context ctx, List<long> matIds)
        {
            MaterialAffectPriceAuxProArgPackage result = new MaterialAffectPriceAuxProArgPackage();
            if (matIds == null || matIds.Count <= 0)
            {
                return result;
            }
            // Duplicates are removed so that the id parameter and the row count in the SQL hint
            // describe distinct materials.
            matIds = matIds.Distinct().ToList();
            int rowCounts = matIds.Count();
            if (rowCounts <= 0)
            {
                return result;
            }

            // The materials are passed as one integer-table parameter and expanded by fn_StrSplit.
            // The distinct count goes into the cardinality hint, so 3 distinct ids give
            // cardinality(b 3). Only material-property links with FISAFFECTPRICE '1' are returned.
            string strSql = string.Format(@"SELECT  DISTINCT TM.FMATERIALID,TM.FAUXPROPERTYID,TP.FVALUETYPE from t_bd_materialauxpty TM
                                    INNER JOIN T_BD_FLEXAUXPROPERTY TP ON TM.FAUXPROPERTYID=TP.fid 
                                    inner join  (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID, ',',1)) b) tb on TM.FMATERIALID=tb.fid 
                                    where TM.FISAFFECTPRICE='1'", rowCounts);

            SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, matIds.ToArray());
            IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, param);
            using (dataReader)
            {
                while (dataReader.Read())
                {
                    long materialId = Convert.ToInt64(dataReader["FMATERIALID"]);
                    long auxPropertyId = Convert.ToInt64(dataReader["FAUXPROPERTYID"]);
                    // FVALUETYPE later decides which column is read from auxiliary objects: value
                    // type 2 reads F{id}, and any other value type reads F{id}_Id.
                    int auxPropertyValueType = Convert.ToInt32(dataReader["FVALUETYPE"]);

                    result.AddArg(materialId, auxPropertyId, auxPropertyValueType);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取价格表结果集
        /// </summary>
        /// <param name="results"></param>
        /// <param name="matchResults"></param>
        /// <param name="priceArgItem"></param>
        /// <param name="sorter"></param>
        private void AddPriceResult(List<PurPriceResult> results, List<PurPriceTempSqlResult> matchResults, PurPriceArgs priceArgItem, AbstractPurPriceSorter sorter)
        {
            // The sorter picks at most one winning candidate. That result, or an empty one, is
            // copied to every row in MergeRows, so all merged argument rows get the same price.
            PurPriceTempSqlResult sqlResult = sorter.GetPriceResultItemByRule(matchResults, priceArgItem);
            if (sqlResult != null)
            {
                foreach (var row in priceArgItem.MergeRows)
                {
                    results.Add(ConvertPriceResult(row,sqlResult));
                }
            }
            else
            {
                foreach (var row in priceArgItem.MergeRows)
                {
                    results.Add(GetEmptyDefaultPriceResult(row));
                }
            }
        }

        /// <summary>
        /// 转换单条匹配的采购价
        /// </summary>
        /// <param name="row"></param>
        /// <param name="sqlResult"></param>
        /// <returns></returns>
        private PurPriceResult ConvertPriceResult(int row, PurPriceTempSqlResult sqlResult)
        {

            var result = new PurPriceResult();
            result.Row = row;
            result.PriceListId = sqlResult.PriceListId;
            result.PriceRatio = sqlResult.PriceRatio;
            result.Price = sqlResult.Price;
            result.TaxPrice = sqlResult.TaxPrice;
            result.UpperPrice = sqlResult.UpperPrice;
            result.LowerPrice = sqlResult.LowerPrice;
            result.TaxRate = sqlResult.TaxRate;
            result.IsIncludedTax = sqlResult.IsIncludedTax;
            result.ToQty = sqlResult.ToQty;
            result.FromQty = sqlResult.FromQty;
            result.AuxPropId = sqlResult.AuxPropId;
            result.DefaultPriceO = sqlResult.DefaultPriceO;
            result.DefaultPriceT = sqlResult.DefaultPriceT;
            result.PriLstEntryId = sqlResult.PriLstEntryId;
            result.IsPriceExcludeTax = sqlResult.IsPriceExcludeTax;

            // The leading price follows the list's tax mode: a tax-inclusive list exposes TaxPrice
            // through FTaxPriceKey, and any other list exposes Price through FPriceKey.
            if (result.IsIncludedTax)
            {
                result.CoreFieldKey = "FTaxPriceKey";
                result.DefaultPrice = result.TaxPrice;
            }
            else
            {
                result.CoreFieldKey = "FPriceKey";
                result.DefaultPrice = result.Price;
            }

            return result;
        }

        /// <summary>
        /// 获得空默认价格结果集
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private PurPriceResult GetEmptyDefaultPriceResult(int row)
        {

            // A result with only Row set stands for "no price found" for that row; all price
            // fields keep their defaults.
            return new PurPriceResult() { Row = row };
        }

        /// <summary>
        /// 根据业务类型获得价格表
        /// </summary>
        /// <param name="businessType"></param>
        /// <returns></returns>
        private string GetPriceTypeByBusinessType(string businessType)
        {
            // Null, and any code other than WW, VMICG or VMI, falls back to "2". WW gives "3", and
            // both VMI codes give "4". The value is compared with T_PUR_PRICELIST.FPRICETYPE in
            // the batch query.
            string result = "2";//默认采购价格表
            if (businessType == null)
            {
                return result;
            }
            switch (businessType)
            {
                case "WW":
                    result = "3";
                    break;
                case "VMICG":
                case "VMI":
                    result = "4";
                    break;
            }
            return result;
        }

        /// <summary>
        ///  取匹配的VMI价格表列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="priceArgsPackage"></param>
        /// <returns></returns>
        public List<PurPriceResult> GetNewVMIPurchasePriceList(Context ctx, PurPriceArgsPackage priceArgsPackage)
        {
            // With no arguments there is nothing to price, so an empty list is returned rather
            // than one result per row.
            if (priceArgsPackage == null || priceArgsPackage.PriceArgs == null || priceArgsPackage.PriceArgs.Count == 0)
            {
                return new List<PurPriceResult>();
            }
            var tempSqlResults = LoadMatchedVMIPricelistInfo(ctx, priceArgsPackage);
            // When no price-list row qualifies, every argument still gets an empty result carrying
            // its Row, so callers can line results up with arguments.
            if (tempSqlResults == null || tempSqlResults.Count() == 0)
            {
                var list = new List<PurPriceResult>();
                foreach (var priceArgItem in priceArgsPackage.PriceArgs)
                {
                    list.Add(GetEmptyDefaultPriceResult(priceArgItem.Row));
                }
                return list;
            }
            // CheckIsUsingAuxProConfig picks the path. Without it, candidates are matched on the
            // simple rules only; with it, they are also filtered by price-affecting auxiliary
            // property values.
            if (!this.CheckIsUsingAuxProConfig(ctx, priceArgsPackage, tempSqlResults))
            {
                return this.GetMatchVMIPriceItemsWithNoAuxPro(ctx, priceArgsPackage, tempSqlResults);
            }
            else
            {
                return this.GetMatchVMIPriceItemsWithAuxPro(ctx, priceArgsPackage, tempSqlResults);
            }
        }

        /// <summary>
        /// 读取已匹配的VMi的价格表明细信息
        /// </summary>
        /// <param name="priceArgsPackage"></param>
        /// <returns></returns>
        private List<PurPriceTempSqlResult> LoadMatchedVMIPricelistInfo(Context ctx, PurPriceArgsPackage priceArgsPackage)
        {
            var result = new List<PurPriceTempSqlResult>();
            string priceType = GetPriceTypeByBusinessType(priceArgsPackage.BusinessType);

            // Arguments are sent in batches of 100. stepCount counts the full batches, and the
            // final call covers the remainder. For 250 arguments, stepCount is 2, the batches
            // cover 0–99 and 100–199, and the last call covers 200–249. For 200 arguments, the
            // last call gets an empty range.
            int every = 100;//每100个ID来分批次
            int argCount = priceArgsPackage.PriceArgs.Count;
            int stepCount = argCount / every;

            // One DataTable is reused by every batch. Its column order must match the row[0],
            // row[1] and row[2] assignments and the where expressions added in
            // LoadMatchedVMIPricelistInfoByStep.
            DataTable dt = new DataTable();
            dt.Columns.Add("FMMASTERID");
            dt.Columns.Add("FUnitId");
            // The price-type column exists only when business type is not ignored, and the batch
            // method adds its where expression under the same condition.
            if (!priceArgsPackage.IsIgnoreBusinessType)
            {
                dt.Columns.Add("FPRICETYPE");
            }

            for (int i = 0; i < stepCount; i++)
            {
                result.AddRange(LoadMatchedVMIPricelistInfoByStep(ctx, priceArgsPackage, dt, i * every, (i + 1) * every, priceType));
            }
            result.AddRange(LoadMatchedVMIPricelistInfoByStep(ctx, priceArgsPackage, dt, stepCount * every, argCount, priceType));
            return result;
        }

        /// <summary>
        /// 分批次读取已匹配的VMi的价格表明细信息
        /// </summary>
        /// <param name="priceArgsPackage"></param>
        /// <returns></returns>
        private List<PurPriceTempSqlResult> LoadMatchedVMIPricelistInfoByStep(Context ctx, PurPriceArgsPackage priceArgsPackage, DataTable dt, int startIndex, int endIndex, string priceType)
        {
            var result = new List<PurPriceTempSqlResult>();

            // Rows from the previous batch are cleared because the table is shared across calls.
            dt.Rows.Clear();
            for (int i = startIndex; i < endIndex; i++)
            {
                PurPriceArgs priceArgItem = priceArgsPackage.PriceArgs[i];

                DataRow row = dt.NewRow();
                row[0] = priceArgItem.MaterialMasterId;
                row[1] = priceArgItem.UnitId;
                if (!priceArgsPackage.IsIgnoreBusinessType)
                {
                    row[2] = priceType;
                }
                dt.Rows.Add(row);
            }
            // An empty range skips the query, such as the trailing call when the argument count is
            // an exact multiple of 100.
            if (dt.Rows.Count == 0)
            {
                return result;
            }
            // The table rows are joined to T_PUR_PRICELISTENTRY (alias TR) on master material and
            // unit, plus the header's FPRICETYPE when used. The header is inner-joined and the
            // issue table left-joined, so lists without an issue row still appear.
            BatchSqlParam bp = new BatchSqlParam("T_PUR_PRICELISTENTRY", dt, "");
            bp.TableAliases = "TR";
            bp.AddJoinExpression(" INNER JOIN T_PUR_PRICELIST T ON T.FID=TR.FID ");
            bp.AddJoinExpression(" LEFT JOIN T_PUR_PRICELIST_ISSUE TC ON TC.FID=T.FID ");
            bp.AddWhereExpression("FMMASTERID", KDDbType.Int64, "FMMASTERID", "TR");
            bp.AddWhereExpression("FUnitId", KDDbType.Int64, "FUnitId", "TR");
            if (!priceArgsPackage.IsIgnoreBusinessType)
            {
                bp.AddWhereExpression("FPRICETYPE", KDDbType.String, "FPRICETYPE", "T");
            }
            // The reader below reads by ordinal, so adding or moving a column here means
            // renumbering every reader index after it.
            string columns = @" T.FID,TR.FPriceCoefficient,TR.FPrice,TR.FTaxPrice,
                                       TR.FUpPrice,TR.FDownPrice,TR.FTaxRate,T.FISINCLUDEDTAX,
                                       TR.FToQty,TR.FAuxPropId,
                                       TR.FMMASTERID,TR.FUnitId,T.FCURRENCYID,
                                       T.FCREATEORGID,TC.FISSUEORGID,T.FSupplierMasterId,TR.FPROCESSORGID,
                                       TR.FMaterialId,TR.FEFFECTIVEDATE,TR.FEXPIRYDATE,TR.FFromQty,T.FNUMBER,TR.FSEQ,T.FIsPriceExcludeTax";
            // Only header and entry rows with these fixed status values are considered.
            string filter = " T.FDOCUMENTSTATUS='C' AND T.FFORBIDSTATUS='A' AND TR.FDISABLESTATUS='B' AND TR.FROWAUDITSTATUS='A'  ";
            // A positive HeadPriceListId narrows the search to that single price list; the value
            // is a long formatted into the SQL text.
            if (priceArgsPackage.HeadPriceListId > 0)
            {
                filter += string.Format(" AND T.FID ={0} ", priceArgsPackage.HeadPriceListId);
            }

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, bp, columns, filter))
            {
                while (reader.Read())
                {
                    var item = new PurPriceTempSqlResult();
                    item.PriceListId = Convert.ToInt64(reader[0]);
                    // A coefficient of 0 is treated as 1 so the divisions below cannot fail. Price
                    // and TaxPrice become per-coefficient values: FPrice 50 with coefficient 10
                    // gives Price 5. Upper and lower limits are kept as stored.
                    item.PriceRatio = Convert.ToDecimal(reader[1]) == 0 ? 1 : Convert.ToDecimal(reader[1]);
                    item.Price = Convert.ToDecimal(reader[2]) / item.PriceRatio;
                    item.TaxPrice = Convert.ToDecimal(reader[3]) / item.PriceRatio;
                    item.UpperPrice = Convert.ToDecimal(reader[4]);
                    item.LowerPrice = Convert.ToDecimal(reader[5]);
                    item.TaxRate = Convert.ToDecimal(reader[6]);
                    item.IsIncludedTax = Convert.ToChar(reader[7]) == '1';
                    item.ToQty = Convert.ToDecimal(reader[8]);
                    item.AuxPropId = Convert.ToInt64(reader[9]);
                    item.MaterialMasterId = Convert.ToInt64(reader[10]);
                    item.UnitId = Convert.ToInt64(reader[11]);
                    item.CurrencyId = Convert.ToInt64(reader[12]);
                    item.PurchaseOrgId = Convert.ToInt64(reader[13]);
                    // The issue table is left-joined, so FISSUEORGID is DBNull for lists without
                    // an issue row and becomes 0.
                    item.IssueOrgId = reader[14] == DBNull.Value ? 0 : Convert.ToInt64(reader[14]);
                    item.SupplierMasterId = Convert.ToInt64(reader[15]);
                    // RequireOrgId is filled from the entry's FPROCESSORGID column.
                    item.RequireOrgId = Convert.ToInt64(reader[16]);
                    item.MaterialId = Convert.ToInt64(reader[17]);
                    item.EffectiveDate = Convert.ToDateTime(reader[18]);
                    item.ExpiryDate = Convert.ToDateTime(reader[19]);
                    item.FromQty = Convert.ToDecimal(reader[20]);
                    item.BillNO = Convert.ToString(reader[21]);
                    item.BillRowNO = Convert.ToInt64(reader[22]);
                    item.IsPriceExcludeTax = Convert.ToChar(reader[23]) == '1';
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取匹配的价格表项列表(辅助属性配置与搜索已经完成)
        /// </summary>
        /// <param name="priceArgsPackage"></param>
        /// <param name="tempSqlResults"></param>
        /// <returns></returns>
        private List<PurPriceResult> GetMatchVMIPriceItemsWithNoAuxPro(Context ctx, PurPriceArgsPackage priceArgsPackage, List<PurPriceTempSqlResult> tempSqlResults)
        {
            var result = new List<PurPriceResult>();
            // One sorter is obtained per call and shared by all arguments.
            var priceSorter = this.GetPurPriceSorter(ctx);
            foreach (var priceArgItem in priceArgsPackage.PriceArgs)
            {
                // Each argument is matched against the full candidate list, and AddVMIPriceResult
                // receives the match list even when it is empty.
                List<PurPriceTempSqlResult> matchResults = GetVMISimpleMatchTempResults(tempSqlResults, priceArgItem);
                AddVMIPriceResult(result, matchResults, priceArgItem, priceSorter);
            }
            return result;
        }

        /// <summary>
        ///  此时，辅助属性相关核心已经满足，
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="priceArgsPackage"></param>
        /// <param name="tempSqlResults"></param>
        /// <returns></returns>
        private List<PurPriceResult> GetMatchVMIPriceItemsWithAuxPro(Context ctx, PurPriceArgsPackage priceArgsPackage, List<PurPriceTempSqlResult> tempSqlResults)
        {
            var result = new List<PurPriceResult>();

            // Both lookups are loaded once for all candidates before the per-argument loop:
            // auxiliary objects by price-row AuxPropId, and price-affecting properties by
            // price-row MaterialId.
            Dictionary<long, DynamicObject> priceListAuxProDict = this.LoadPriceListAuxProObject(ctx, tempSqlResults);
            MaterialAffectPriceAuxProArgPackage matAffectPriceAuxProPackage = this.LoadMaterialAffectPriceAuxProArgs(ctx, tempSqlResults.Select(p => p.MaterialId).ToList());

            var priceSorter = this.GetPurPriceSorter(ctx);
            foreach (var priceArgItem in priceArgsPackage.PriceArgs)
            {
                List<PurPriceTempSqlResult> matchResults = GetVMISimpleMatchTempResults(tempSqlResults, priceArgItem);
                // Arguments with no simple match get an empty result directly, without going
                // through the sorter.
                if (matchResults == null || matchResults.Count() == 0)
                {
                    result.Add(GetEmptyDefaultPriceResult(priceArgItem.Row));
                    continue;
                }

                DynamicObject materialAffectPriceAuxProp = priceArgItem.AuxProp;
                long materialAffectPriceAuxPropId = priceArgItem.AuxPropId;
                List<PurPriceTempSqlResult> auxProMatchResults = new List<PurPriceTempSqlResult>();
                foreach (var item in matchResults)
                {
                    long itemAuxPropId = item.AuxPropId;
                    long matId = item.MaterialId;

                    //两者都为空 ，核心辅助属性一致
                    if (materialAffectPriceAuxPropId == 0 && itemAuxPropId == 0)
                    {
                        auxProMatchResults.Add(item);
                        continue;
                    }

                    //取核心辅助属性
                    List<MaterialAffectPriceAuxProArg> material_args = matAffectPriceAuxProPackage.GetArgs(matId);
                    //没有核心辅助属性，比对物料ID即可
                    if (material_args == null || material_args.Count() == 0)
                    {
                        // Properties are looked up by the price row's MaterialId. When that
                        // material has no price-affecting properties, the row is accepted whatever
                        // its auxiliary values are.
                        auxProMatchResults.Add(item);
                        continue;
                    }

                    DynamicObject tempAuxProp = null;
                    // A row AuxPropId of 0, or one not returned by the cache load, leaves
                    // tempAuxProp null.
                    if (priceListAuxProDict.ContainsKey(item.AuxPropId))
                    {
                        tempAuxProp = priceListAuxProDict[itemAuxPropId];
                    }

                    //两者都为空核心辅助属性一致
                    if (materialAffectPriceAuxProp == null && tempAuxProp == null)
                    {
                        auxProMatchResults.Add(item);
                        continue;
                    }

                    // Every price-affecting property must agree. For property id 1001, value type
                    // 2 reads column F1001 and any other type reads F1001_Id. If only one side has
                    // an object, that side's column must be blank. If both do, the trimmed strings
                    // must be equal. The first mismatch stops the loop.
                    bool isMatch = true;//核心辅助属性是否相同
                    foreach (var arg in material_args)
                    {
                        string column = string.Empty;
                        if (arg.AuxPropertyValueType == 2)
                        {
                            column = string.Format("F{0}", arg.AuxPropertyId);
                        }
                        else
                        {
                            column = string.Format("F{0}_Id", arg.AuxPropertyId);
                        }

                        if (materialAffectPriceAuxProp != null && tempAuxProp == null)
                        {
                            if (string.IsNullOrWhiteSpace(Convert.ToString(materialAffectPriceAuxProp[column])))
                            {
                                continue;
                            }
                            else
                            {
                                isMatch = false;
                                break;
                            }
                        }
                        else if (materialAffectPriceAuxProp == null && tempAuxProp != null)
                        {
                            if (string.IsNullOrWhiteSpace(Convert.ToString(tempAuxProp[column])))
                            {
                                continue;
                            }
                            else
                            {
                                isMatch = false;
                                break;
                            }
                        }
                        else if (materialAffectPriceAuxProp != null && tempAuxProp != null && Convert.ToString(materialAffectPriceAuxProp[column]).Trim() != Convert.ToString(tempAuxProp[column]).Trim())
                        {
                            isMatch = false;
                            break;
                        }
                    }
                    if (isMatch)
                    {
                        auxProMatchResults.Add(item);
                    }
                }
                // Only rows that passed the auxiliary check reach the sorter, and an empty list
                // here still goes to AddVMIPriceResult.
                AddVMIPriceResult(result, auxProMatchResults, priceArgItem, priceSorter);
            }

            return result;
        }

        /// <summary>
        /// Applies the same material, unit, quantity band, date window, org and supplier rules as
        /// GetSimpleMatchTempResults, but does not compare currency, require org, tax flag or the
        /// Def fields.
        /// </summary>
        private List<PurPriceTempSqlResult> GetVMISimpleMatchTempResults(List<PurPriceTempSqlResult> tempSqlResults, PurPriceArgs priceArgItem)
        {
            return tempSqlResults.Where(p =>
            {
                if (p.MaterialMasterId == priceArgItem.MaterialMasterId && p.UnitId == priceArgItem.UnitId
                   && p.FromQty < priceArgItem.Qty && p.EffectiveDate <= priceArgItem.Date && p.ExpiryDate > priceArgItem.Date)
                {
                    // In the VMI reader, PurchaseOrgId holds the list's creating org and
                    // IssueOrgId an issued-to org (0 when none), so either one satisfies the
                    // argument's purchase org.
                    if (p.PurchaseOrgId == priceArgItem.PurchaseOrgId || p.IssueOrgId == priceArgItem.PurchaseOrgId)
                    {
                        // A SupplierMasterId of 0 on the price list acts as a wildcard for any
                        // supplier.
                        if (p.SupplierMasterId == priceArgItem.SupplierMasterId || p.SupplierMasterId == 0)
                        {
                            // ToQty 0 means the band has no upper limit.
                            return p.ToQty >= priceArgItem.Qty || p.ToQty == 0;
                        }
                    }
                }
                return false;
            }).ToList();
        }
    }
}
