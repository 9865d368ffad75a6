/*
 * Provides helper steps for the supply and demand state report service. GetBillTypeInfo loads,
 * once per call, the bill types whose document status is 'C' and whose forbid status is not 'B',
 * grouped by form id. AddSupplyBillTypes and AddDemandBillTypes read that dictionary and append
 * one selected entry row per bill type of a given form. RepairDataByShowNoDemandMtrl prunes
 * material groups whose totals are zero. UnitConvertQtys first collects every needed conversion
 * through BuildUCParas and GetUcKey, fetches all rates in one call, then rewrites summary and
 * detail quantities from the base unit into the target unit. GetWorkShopDays returns the working
 * days of organization calendars within a date range.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.PLN.DynamicReport;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class SupplyDemandStateRptService : ISupplyDemandStateRptService
    {
        #region 提交相关

        /// <summary>
        /// 添加供应单据
        /// </summary>
        /// <param name="entryDataEntities"></param>
        private void AddSupplyBillTypes(Context ctx, DynamicObjectCollection entryDataEntities, Enu_SupplySourceType supplySourceType, string formId, int priority,Dictionary<string, List<DynamicObject>> _cachedBillTypeInfo)
        {
            // Appends one row to entryDataEntities for each cached bill type of formId, marked
            // selected, with FormType holding the numeric value of supplySourceType as a string;
            // _cachedBillTypeInfo must already be filled, for example by GetBillTypeInfo.
            if (entryDataEntities == null) { throw new ArgumentNullException(nameof(entryDataEntities)); }
            //添加需求和供应源头单据(此处只添加源头单据单据)
            List<DynamicObject> typeInfos = new List<DynamicObject>();
            // TryGetValue sets typeInfos to null when formId has no cached bill types, discarding
            // the empty list above, so the null check below is what turns an unknown form into no
            // rows added.
            _cachedBillTypeInfo.TryGetValue(formId, out typeInfos);
            if (typeInfos != null)
            {
                foreach (var billType in typeInfos)
                {
                    // For purchase orders the PUR_OrderParam parameter of each bill type is
                    // loaded, and bill types whose BusinessType is one of the three listed codes
                    // get no row.
                    if (formId == "PUR_PurchaseOrder")
                    {
                        var obj = AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, "PUR_OrderParam", Convert.ToString(billType["FBillTypeId"]), true);
                        var businessType = obj.GetDynamicValue<string>("BusinessType", null);
                        if ((new List<string> { "FYCG", "ZCCG", "ZYCG" }).Contains(businessType)) {continue; }
                    }
                    // New rows are built from the collection's own item type so they carry the
                    // entry's property layout.
                    var newdynamic = new DynamicObject(entryDataEntities.DynamicCollectionItemPropertyType);
                    newdynamic.SetDynamicObjectItemValue("FormId_Id", formId);
                    newdynamic.SetDynamicObjectItemValue("BillTypeId_Id", Convert.ToString(billType["FBillTypeId"]));
                    newdynamic.SetDynamicObjectItemValue("FormType", ((int)supplySourceType).ToString());
                    newdynamic.SetDynamicObjectItemValue("IsSelect", true);
                    newdynamic.SetDynamicObjectItemValue("FormId_Id", formId);
                    // Only the KdPL supply source sets CsdNoApprove; rows for other sources leave
                    // it at its default.
                    if(supplySourceType == Enu_SupplySourceType.KdPL)
                    {
                        newdynamic.SetDynamicObjectItemValue("CsdNoApprove", true);
                    }
                    entryDataEntities.Add(newdynamic);
                }
            }
        }

        /// <summary>
        /// 添加需求单据
        /// </summary>
        /// <param name="entryDataEntities"></param>
        private void AddDemandBillTypes(Context ctx, DynamicObjectCollection entryDataEntities, int demandSourceType, string formId,Dictionary<string, List<DynamicObject>> _cachedBillTypeInfo)
        {
            // Builds rows the same way as AddSupplyBillTypes, but takes the demand source type as
            // a raw int, skips no bill types and sets CsdNoApprove only for the FPLANORDER and
            // FSaleCSDOrderBOT demand sources.
            if (entryDataEntities == null) { throw new ArgumentNullException(nameof(entryDataEntities)); }
            //添加需求和供应源头单据(此处只添加源头单据单据)
            List<DynamicObject> typeInfos = new List<DynamicObject>();
            // A form with no cached bill types leaves typeInfos null, so nothing is added.
            _cachedBillTypeInfo.TryGetValue(formId, out typeInfos);
            if(typeInfos != null)
            {
                foreach (var billType in typeInfos)
                {
                     
                    var newdynamic = new DynamicObject(entryDataEntities.DynamicCollectionItemPropertyType);
                    newdynamic.SetDynamicObjectItemValue("FormId_Id", formId);
                    newdynamic.SetDynamicObjectItemValue("BillTypeId_Id", Convert.ToString(billType["FBillTypeId"]));
                    newdynamic.SetDynamicObjectItemValue("FormType", demandSourceType.ToString());
                    newdynamic.SetDynamicObjectItemValue("IsSelect", true);
                    newdynamic.SetDynamicObjectItemValue("FormId_Id", formId);
                    if(demandSourceType == (int)Enu_DemandSourceType.FPLANORDER || demandSourceType == (int)Enu_DemandSourceType.FSaleCSDOrderBOT)
                    {
                        newdynamic.SetDynamicObjectItemValue("CsdNoApprove", true);
                    }
                    entryDataEntities.Add(newdynamic);
                }
            }
        }

        /// <summary>
        /// 获取单据类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>List<DynamicObject>  FFormId,List<DynamicObject></returns>
        private Dictionary<string, List<DynamicObject>> GetBillTypeInfo(Context ctx)
        {
            // A new dictionary is built on each call, keyed by form id; forms without matching
            // bill types are simply absent from it.
            Dictionary<string, List<DynamicObject>> cachedBillTypeInfo = new Dictionary<string, List<DynamicObject>>();

            var sql = new StringBuilder();
            sql.AppendLine(" select t1.FBillTypeId,t2.FName as FBillTypeName ");
            sql.AppendLine("          ,t1.FBillFormId as FFormId,t1.FIsDefault as FIsDefault ");
            sql.AppendLine(" from t_bas_billtype t1 ");
            // The inner join keeps only bill types that have a name row in the current user's
            // locale, passed as @FLocaleId below.
            sql.AppendLine(" inner join t_bas_billtype_l t2 on t1.fbilltypeid=t2.fbilltypeid and t2.FLocaleId=@FLocaleId ");
            // AppendFormat adds no line break, so the following "--" text lands on the same SQL
            // line after this filter and only comments out itself.
            sql.AppendFormat(" where FDOCUMENTSTATUS ='{0}' and FFORBIDSTATUS<>'{1}' ", 'C', 'B');
            sql.AppendLine(" --where t0.fid in(@FId) ");
            sql.AppendLine(" --where t0.fid in('PUR_Requisition','PRD_MO') ");

            SqlParam[] sqlParam = new SqlParam[] { new SqlParam("@FLocaleId", KDDbType.Int32, ctx.UserLocale.LCID) };

            var resultSet = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql.ToString(), null, null, CommandType.Text, sqlParam);
            if (resultSet != null)
            {
                // Grouping by FFormId lets each Add method find all bill types of a form with one
                // dictionary lookup.
                var bFormGroups = resultSet.GroupBy(o => o.GetDynamicValue<String>("FFormId", null));
                foreach (var item in bFormGroups)
                {
                    cachedBillTypeInfo[item.Key] = item.ToList();
                }
            }
            return cachedBillTypeInfo;
        }
        private void RepairDataByShowNoDemandMtrl(Context ctx, DynamicReport.ResultContext resultContext, DemandSupplyStateQueryParam queryParam)
        {
            // Pruning runs only when materials without demand are to be hidden; an empty summary
            // is left as it is.
            if (queryParam.ShowNoDemandMtrl|| ListUtils.IsEmpty(resultContext.SummaryCol)) { return; }

            List<DynamicObject> newSummaryCol = new List<DynamicObject>();
            // Summary rows of one material share a RowId, and DetailCol is keyed by the same
            // value.
            var sumMtrlGroup = resultContext.SummaryCol.GroupBy(g => g.GetDynamicValue<string>("RowId", null)).ToList();
            foreach (var iGroup in sumMtrlGroup)
            {
                // The row with Type "D" is the total row whose values decide whether the whole
                // group is kept.
                var totalRow = iGroup.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("Type", null), "D")).FirstOrDefault();
                // 总计行：汇总=建议订单量、获需求的产品用量=建议订单量
                if (!ObjectUtils.IsNullOrEmpty(totalRow))
                {
                    var sumQtyStr = totalRow.GetDynamicValue<string>("SumQty", null);//汇总
                    var safetyStockStr = totalRow.GetDynamicValue<string>("SafetyStock", null);//获需求的产品用量
                    decimal sumQty = 0;
                    decimal safetyStock = 0;
                        //解析获需求的产品用量、建议订单量
                    if (decimal.TryParse(sumQtyStr, out sumQty) && decimal.TryParse(safetyStockStr, out safetyStock))
                    {
                        //不等于0则为需要保留的物料
                        if (sumQty != 0 || safetyStock != 0)
                        {
                            foreach (var item in iGroup)
                            {
                                newSummaryCol.Add(item);
                            }
                            continue;
                        }
                        //物料需求为零的行 删除掉其明细以及分录过程行
                        else
                        {
                            if (resultContext.DetailCol.Keys.Contains(iGroup.Key))
                            {
                                resultContext.DetailCol.Remove(iGroup.Key);
                                continue;
                            }
                        }
                    }
                }
            }
            // Only the groups copied above survive, in the order in which each RowId first
            // appeared.
            resultContext.SummaryCol = newSummaryCol;
        }

        #endregion

        #region 展示相关
        private bool GetDisSummaryMtrlInfo(Context ctx)
        {
            // Stays false when the user parameter object for this report and option form is empty.
            bool b = false;

            var tryGetUserParam2 = AppServiceContext.ParagaldeRo.TryGetUserParam(ctx, "PLN_SupplyDemandStateRpt", "PLN_MtrlSupplyDemandOption");
            if (!ObjectUtils.IsNullOrEmpty(tryGetUserParam2))
            {
                b = tryGetUserParam2.GetDynamicObjectItemValue<bool>("DisSummaryMtrlInfo", false);
            }

            return b;
        }
        #region 换算单位
        /// <summary>
        /// 查询结果转换单位
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="resultContext"></param>
        /// <param name="queryParam"></param>
        private void UnitConvertQtys(Context ctx, DynamicReport.ResultContext resultContext, DemandSupplyStateQueryParam queryParam)
        {
            // ucKeyMaps maps each distinct conversion key to the primary key sent with its rate
            // request, and uCDic returns the rates under those same primary keys.
            Dictionary<string, long> ucKeyMaps = new Dictionary<string, long>();
            List<GetUnitConvertRateArgs> ucParas = new List<GetUnitConvertRateArgs>();
            // Primary keys start at 1 and are advanced inside BuildUCParas through ref, so summary
            // and detail materials share one sequence without collisions.
            long primaryKey = 1;
            //物料转换单位
            foreach (DynamicObject sumObj in resultContext.SummaryCol)
            {
                DynamicObject mtrlObj = sumObj.GetDynamicValue<DynamicObject>("MaterialId", null);
                if (ObjectUtils.IsNullOrEmpty(mtrlObj)) { continue; }
                BuildUCParas(mtrlObj, ucParas, ucKeyMaps, ref primaryKey);
            }
            //过程行转换单位
            foreach (DynamicObject detailObj in resultContext.AllDetailCol)
            {
                DynamicObject mtrlObj = detailObj.GetDynamicValue<DynamicObject>("DMaterialId", null);
                if (ObjectUtils.IsNullOrEmpty(mtrlObj)) { continue; }
                BuildUCParas(mtrlObj, ucParas, ucKeyMaps, ref primaryKey);
            }
            // When no material needs a unit other than its base unit, no rates are requested and
            // all quantities stay unchanged.
            if (ListUtils.IsEmpty(ucParas)) { return; }
            // All rates are fetched in a single service call rather than one per row.
            var uCDic = AppServiceContext.BDService.GetUnitConvertRateList(ctx, ucParas);
            DynamicObject befMtlObj = null;
            //物料转换明细
            foreach (DynamicObject sumObj in resultContext.SummaryCol)
            {
                DynamicObject mtrlObj = sumObj.GetDynamicValue<DynamicObject>("MaterialId", null);
                // A summary row without MaterialId takes the material of the nearest earlier row
                // that has one, so the follow-on rows of a material group are converted with it.
                if (ObjectUtils.IsNullOrEmpty(mtrlObj)) { mtrlObj = befMtlObj; }
                befMtlObj = mtrlObj;
                if (ObjectUtils.IsNullOrEmpty(mtrlObj)) { continue; }
                string ucKey = this.GetUcKey(mtrlObj);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ucKey)) { continue; }
                long pk;
                //匹配到转换作用信息和转换参数
                if (ucKeyMaps.TryGetValue(ucKey, out pk) && uCDic.TryGetValue(pk, out UnitConvert ucVal))
                {
                    //替换单位
                    sumObj.SetDynamicObjectItemValue("BaseUnitId_Id", ucKey.Split('|')[2]);
                    // The base unit field was just set to the third key segment, the target unit;
                    // the quantities converted are the fixed stock and total columns plus one
                    // column per time bucket in queryParam.TimeZoneField.
                    var qtyKs = new List<string> { "Inventory", "SafetyStock", "BaseMaxStockQty", "SumQty" };
                    qtyKs.AddRange(queryParam.TimeZoneField.Select(s => s.PropertyKey));
                    foreach (var k in qtyKs)
                    {
                        var ksVal = sumObj.GetDynamicValue<string>(k, null);
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ksVal)) { continue; }
                        // A cell may hold several quantities joined by '/', and each part is
                        // converted on its own.
                        var splitKsVals = ksVal.Split('/');
                        if (ListUtils.IsEmpty(splitKsVals)){ continue; }
                        decimal valOld = 0;
                        var valNews = new List<decimal>();
                        foreach (var ksv in splitKsVals)
                        {
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ksv)) { continue; }
                            //解析合法可被分割的数值
                            if (decimal.TryParse(ksv, out valOld))
                            {
                                // Zero stays zero without calling the converter.
                                var valNew = valOld != 0 ? ucVal.ConvertQty(valOld) : 0;
                                valNews.Add(valNew);
                            }
                        }
                        // Blank or unparsable parts are dropped. Example: "10/0/x" becomes the
                        // converted 10 and 0 joined by '/', while "0/0" is left as written because
                        // no part is non-zero.
                        if (!ListUtils.IsEmpty(valNews) && valNews.Any(v => v != 0))
                        {
                            sumObj.SetDynamicObjectItemValue(k, string.Join("/", valNews));
                        }
                    }
                }
            }
            // 获取普通字段集合类型特征列表
            var newFormMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_SupplyDemandStateDetail") as FormMetadata;
            // The detail form's field metadata tells which detail properties are quantities tied
            // to the base unit.
            var fields = newFormMetadata.BusinessInfo.GetFieldList();
            //过程行明细
            foreach (DynamicObject detailObj in resultContext.AllDetailCol)
            {
                // Unlike the summary pass, detail rows without DMaterialId are skipped instead of
                // inheriting an earlier material.
                DynamicObject mtrlObj = detailObj.GetDynamicValue<DynamicObject>("DMaterialId", null);
                if (ObjectUtils.IsNullOrEmpty(mtrlObj)) { continue; }
                string ucKey = this.GetUcKey(mtrlObj);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ucKey)) { continue; }
                long pk;
                //匹配到转换作用信息和转换参数
                if (ucKeyMaps.TryGetValue(ucKey, out pk) && uCDic.TryGetValue(pk, out UnitConvert ucVal))
                {
                    //替换单位
                    detailObj.SetDynamicObjectItemValue("DBaseUnitId_Id", ucKey.Split('|')[2]);
                    // Each QtyField controlled by FDBaseUnitId is converted, zero included, and
                    // written back to the same property; other fields keep their values.
                    foreach (var item in fields)
                    {
                        //数量字段但不是特殊数量字段（如执行差异数）
                        if (item is QtyField && StringUtils.EqualsIgnoreCase(item.ControlFieldKey, "FDBaseUnitId"))
                        {
                            decimal valOld = detailObj.GetDynamicValue<decimal>(item.PropertyName, 0);
                            var valNew = ucVal.ConvertQty(valOld);
                            detailObj.SetDynamicObjectItemValue(item.PropertyName, valNew);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers one rate request per distinct key; empty or repeated keys return without
        /// consuming an index. Example: key "100|10|12" with ucIndex 3 maps to 3, requests unit 10
        /// to unit 12 for master 100 and leaves ucIndex at 4.
        /// </summary>
        private void BuildUCParas(DynamicObject mtrlObj, List<GetUnitConvertRateArgs> ucParas, Dictionary<string, long> ucKeyMaps, ref long ucIndex)
        {
            string ucKey = this.GetUcKey(mtrlObj);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ucKey) || ucKeyMaps.Keys.Contains(ucKey)) { return; }
            ucKeyMaps[ucKey] = ucIndex;
            //MasterId|SourceUnitId|
            string[] kParas = ucKey.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            var ucPara = new GetUnitConvertRateArgs
            {
                PrimaryKey = ucIndex,
                MasterId = OtherExtend.ConvertTo(kParas[0], 0L),
                SourceUnitId = OtherExtend.ConvertTo(kParas[1], 0L),
                DestUnitId = OtherExtend.ConvertTo(kParas[2], 0L)
            };
            ucParas.Add(ucPara);
            ucIndex++;
        }

        /// <summary>
        /// 获指定物料取换算单位配置信息键值 MsterId|BaseUnitId|DesUnitId
        /// </summary>
        /// <param name="mtrlObj"></param>
        /// <returns></returns>
        private string GetUcKey(DynamicObject mtrlObj)
        {
            // An empty key means no conversion; it is returned when any of the three material
            // sub-entries is missing or the target unit equals the base unit.
            string defKey = string.Empty;
            //物料信息
            DynamicObject mtrlBaseObj = mtrlObj.GetDynamicValue<DynamicObjectCollection>("MaterialBase", null).FirstOrDefault();
            DynamicObject mtrlProObj = mtrlObj.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault();
            DynamicObject mtrlSubObj = mtrlObj.GetDynamicValue<DynamicObjectCollection>("MaterialSubcon", null).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(mtrlBaseObj)
                || ObjectUtils.IsNullOrEmpty(mtrlProObj)
                || ObjectUtils.IsNullOrEmpty(mtrlSubObj))
            {
                return defKey;
            }
            //物料来源
            string ErpClsID = mtrlBaseObj.GetDynamicValue<string>("ErpClsID", null);
            //Master(物料)基本计量单元
            long baseUnitId = mtrlBaseObj.GetDynamicValue<long>("BaseUnitId_Id", 0);
            //目标计量单位
            long desUnitId = baseUnitId;
            long matserId = mtrlObj.GetDynamicValue<long>("MsterId", 0);
            // ErpClsID "1" takes the BOM unit, "2" the produce unit and "3" the subcontract unit;
            // any other value keeps the base unit and so yields an empty key.
            if (ErpClsID == "1")
            {
                desUnitId = mtrlProObj.GetDynamicValue<long>("BOMUnitId_Id", 0);
            }
            else if (ErpClsID == "2")
            {
                desUnitId = mtrlProObj.GetDynamicValue<long>("ProduceUnitId_Id", 0);
            }
            else if (ErpClsID == "3")
            {
                desUnitId = mtrlSubObj.GetDynamicValue<long>("SubconUnitId_Id", 0);
            }
            if (desUnitId == baseUnitId) { return defKey; }
            // Example: MsterId 100, base unit 10, ErpClsID "2" with produce unit 12 gives
            // "100|10|12".
            defKey = string.Format("{0}|{1}|{2}", matserId, baseUnitId, desUnitId);
            return defKey;
        }
        #endregion

        #region 获取指定日期集合的工作日
        /// <summary>
        /// 获取指定日期集合的工作日
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetWorkShopDays(Context ctx, List<long> orgIds, DateTime beginDate, DateTime endDate)
        {
            // Returns the distinct days marked as working time in organization work calendars of
            // the given orgs whose forbid status is 'A' and document status 'C', sorted ascending.
            string sqlWhere = string.Empty;
            string beginFormat = string.Empty;
            string endFormat = string.Empty;
            // SQL Server compares FDAY with the formatted strings directly, while other databases
            // convert them with TO_DATE, so each branch's format strings must match its own
            // pattern.
            if (ctx.DatabaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
            {
                sqlWhere = " WD.FDAY>=@BEGINDATE AND WD.FDAY< @ENDDATE";
                // The begin format forces midnight, so the whole begin day is included whatever
                // its time part.
                beginFormat = "yyyy-MM-dd 00:00:00.000";
                endFormat = "yyyy-MM-dd HH:mm:ss.fff";
            }
            else
            {
                sqlWhere = " WD.FDAY>=TO_DATE(@BEGINDATE,'yyyy-MM-dd HH24:mi:ss') AND WD.FDAY< TO_DATE(@ENDDATE,'yyyy-MM-dd HH24:mi:ss')";
                beginFormat = "yyyy-MM-dd 00:00:00";
                endFormat = "yyyy-MM-dd HH:mm:ss";
            }

            string sql = string.Format(@"
SELECT DISTINCT WD.FDAY FROM T_ENG_WORKCALFULLDATA WD 
INNER JOIN T_ENG_WORKCAL W ON WD.FID=W.FID AND W.FFORBIDSTATUS='A' AND W.FDOCUMENTSTATUS='C' 
AND W.FCALUSERTYPE='ORG_Organizations' AND WD.FISWORKTIME='1' 
INNER JOIN TABLE(fn_StrSplit(@FORGID, ',',1)) T1 ON W.FCALUSERID=T1.FID 
WHERE {0} 
ORDER BY WD.FDAY ", sqlWhere);
            List<SqlParam> sqlParam = new List<SqlParam>();
            // Org ids are deduplicated and passed as an int table that the query joins through
            // fn_StrSplit; DISTINCT in the query collapses a day found in several orgs' calendars.
            sqlParam.Add(new SqlParam("@FORGID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            sqlParam.Add(new SqlParam("@BEGINDATE", KDDbType.String, beginDate.ToString(beginFormat)));
            // The end is moved to midnight of the following day and is exclusive, so working
            // days on endDate itself fall inside the upper bound.
            sqlParam.Add(new SqlParam("@ENDDATE", KDDbType.String, endDate.Date.AddDays(1).ToString(endFormat)));

            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql.ToString(), sqlParam.ToArray());
        }
        #endregion
        #endregion
    }
}
