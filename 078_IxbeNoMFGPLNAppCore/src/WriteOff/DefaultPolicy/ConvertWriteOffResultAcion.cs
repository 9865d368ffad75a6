/*
 * Gathers the same-supply-org, non-supply-org and surplus write-off results, plus entities that
 * took part in no write-off, and produces two row sets: write-off result rows and relation result
 * rows. It first writes the written-off quantities back to forecast entries in the database. Then,
 * for each result, it calculates the remaining base quantity and copies the data entity into both
 * row types under one shared order number. It adjusts relation fields according to the related
 * form and converts base quantities to business units with UnitConvertDic. Every result yields a
 * result row, but a relation row is kept only when nothing was written off or a base remainder is
 * left.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.TableManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy
{
    /// <summary>
    /// 转换为核销结果临时表
    /// </summary>
    public class ConvertWriteOffResultAcion : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        #region [Inputs]
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }
        [InputProperty]
        public Context Context { get; set; }
        [InputProperty]
        public OperateOption Option { get; set; }
        [InputProperty]
        public WriteOffTableManager TableManager { get; set; }
        [InputProperty]
        public IEnumerable<WriteOffObject> SameSupplyOrgWriteOffResults { get; set; }
        [InputProperty]
        public IEnumerable<WriteOffObject> NonSupplyOrgWriteOffResults { get; set; }
        [InputProperty]
        public IEnumerable<WriteOffObject> SurplusWriteOffResults { get; set; }
        /// <summary>
        /// Each entity is wrapped with WriteOffObject.Parse and appended after the three result
        /// lists, so these rows receive the highest order numbers.
        /// </summary>
        [InputProperty]
        public IEnumerable<DynamicObject> NoWriteOffDataEntities { get; set; }
        [InputProperty]
        public Dictionary<Tuple<long, long, long>, UnitConvert> UnitConvertDic { get; set; }
        #endregion

        #region [Outputs]
        /// <summary>
        /// ConvertWriteOffResult holds one row per collected result; ConvertWriteOffRelationResult
        /// can hold fewer rows, because relation rows are filtered.
        /// </summary>
        [OutputProperty]
        public IEnumerable<DynamicObject> ConvertWriteOffResult { get; set; }
        [OutputProperty]
        public IEnumerable<DynamicObject> ConvertWriteOffRelationResult { get; set; }
        #endregion

        #region [BaseProperty]
        public override string Name
        {
            get
            {
                return "ConvertWriteOffResultAcion";
            }
        }
        #endregion

        #region [Functions]
        public override void Do()
        {
            var writeOffResultMetadata = this.TableManager.NewReslutMetadata;
            var relationResultMetadata = this.TableManager.NewRelationResultMetadata;
            var collectResult = new List<WriteOffObject>();
            if (this.SameSupplyOrgWriteOffResults != null)
                collectResult.AddRange(this.SameSupplyOrgWriteOffResults);
            if (this.NonSupplyOrgWriteOffResults != null)
                collectResult.AddRange(this.NonSupplyOrgWriteOffResults);
            if (this.SurplusWriteOffResults != null)
                collectResult.AddRange(this.SurplusWriteOffResults);

            if (NoWriteOffDataEntities != null
                && NoWriteOffDataEntities.IsCountGreaterThan(0))
            {
                foreach (var noMatchDataObj in this.NoWriteOffDataEntities)
                    collectResult.Add(WriteOffObject.Parse(noMatchDataObj));
            }
            // 修改预测核销数量、预测剩余数量
            this.UpateFoWriteOffQty(this.Context, collectResult);
            // One counter, starting at 1, numbers both rows of each result; when a relation row is
            // dropped, the relation order numbers have gaps.
            var rptOrder = 1;
            var resultObjs = new List<DynamicObject>();
            var relationResultObjs = new List<DynamicObject>();
            foreach (var result in collectResult)
            {
                // Assigned before the rows below are copied from result.DataEntity.
                result.WriteOffResultBaseQty = this.CalcWriteOffResultBaseQty(result);
                var resultObj = this.CreateResultObj(result.DataEntity, writeOffResultMetadata);
                var relationResultObj = this.CreateRelationResultObj(result.DataEntity, relationResultMetadata);
                // The chained assignment gives the result row and the relation row the same
                // RptOrderBy value.
                resultObj["RptOrderBy"] = relationResultObj["RptOrderBy"] = rptOrder++;

                // The result row is converted right away. The relation row is converted only
                // later, after its base fields are adjusted, so its converted quantities reflect
                // those adjustments.
                this.ConvertUnit(resultObj);
                resultObjs.Add(resultObj);

                // For a forecast already pushed to a sales order, the executed and write-off
                // result base quantities are both set to the full base quantity.
                if (result.IsFoPushedSo)
                {
                    relationResultObj["BaseExecQty"] = relationResultObj["BaseQty"];
                    relationResultObj["BaseWriteOffResultQty"] = relationResultObj["BaseQty"];
                }

                if (relationResultObj["RelationFormId_Id"].Equals("PLN_FORECAST"))
                {
                    relationResultObj["ForecastBillNo"] = Convert.ToString(relationResultObj["RelationBillNo"]);
                    relationResultObj["ForecastEntrySeq"] = Convert.ToInt64(relationResultObj["RelationEntrySeq"]);
                    relationResultObj["SaleOrderNo"] = string.Empty;
                    relationResultObj["SaleOrderEntrySeq"] = 0;
                    // Forecast remainder: for example, base 100 with 30 written off gives
                    // BaseFoResultQty 70.
                    relationResultObj["BaseFoResultQty"] = result.BaseQty - result.WriteOffBaseQty;
                }
                else if (relationResultObj["RelationFormId_Id"].Equals("PLN_REQUIREMENTORDER"))
                {
                    // For requirement orders, the executed quantity moves into BaseSoExecQty,
                    // BaseExecQty is cleared, and the bill type becomes the related form id.
                    relationResultObj["SaleOrderNo"] = Convert.ToString(relationResultObj["RelationBillNo"]);
                    relationResultObj["BaseSoExecQty"] = result.BaseExecQty;
                    relationResultObj["BaseExecQty"] = 0;
                    relationResultObj["WriteOffBillType_Id"] = relationResultObj["RelationFormId_Id"];
                }
                else if (relationResultObj["RelationFormId_Id"].Equals("SAL_SaleOrder"))
                {
                    // Sales orders get the same executed-quantity move as requirement orders, but
                    // SaleOrderNo is left as copied.
                    relationResultObj["BaseSoExecQty"] = result.BaseExecQty;
                    relationResultObj["BaseExecQty"] = 0;
                    relationResultObj["WriteOffBillType_Id"] = relationResultObj["RelationFormId_Id"];
                }

                // Nothing was written off, so the relation row is always kept. Its result quantity
                // equals BaseQty, except for forecasts, which are forced to 0.
                if (result.WriteOffBaseQty == 0)
                {
                    relationResultObj["BaseWriteOffResultQty"] = result.BaseQty - result.WriteOffBaseQty;
                    if (relationResultObj["RelationFormId_Id"].Equals("PLN_FORECAST"))
                        relationResultObj["BaseWriteOffResultQty"] = 0;
                    this.ConvertUnit(relationResultObj);
                    relationResultObjs.Add(relationResultObj);
                }
                else if (result.BaseQty - result.WriteOffBaseQty - result.BaseExecQty != 0)
                {
                    // BaseWriteOffQty is cleared and the result quantity ignores the executed
                    // quantity: base 100 with 60 written off gives 40.
                    relationResultObj["BaseWriteOffQty"] = 0;
                    relationResultObj["BaseWriteOffResultQty"] = result.BaseQty - result.WriteOffBaseQty;
                    if (relationResultObj["RelationFormId_Id"].Equals("PLN_FORECAST"))
                        relationResultObj["BaseWriteOffResultQty"] = 0;
                    this.ConvertUnit(relationResultObj);
                    relationResultObjs.Add(relationResultObj);
                }
            }

            this.ConvertWriteOffResult = resultObjs;
            this.ConvertWriteOffRelationResult = relationResultObjs;
        }
        #region UpateFoWriteOffQty
        /// <summary>
        /// Builds one UPDATE per result whose FormId is not SAL_SaleOrder and whose units have a
        /// converter. Each UPDATE sets FBASEORDERQTY to WriteOffBaseQty and FORDERQTY to its
        /// converted value on the T_PLN_FORECASTENTRY row identified by BillId and EntryId. All
        /// statements then run in a single ExecuteBatch. An empty list, or one with no convertible
        /// items, returns without touching the database.
        /// </summary>
        private void UpateFoWriteOffQty(Context ctx, List<WriteOffObject> collectResult)
        {
            if (ListUtils.IsEmpty(collectResult))
            {
                return;
            }
            string updateForecastEntrySql = string.Empty;
            List<string> updateForecastEntrySqlList = new List<string>();
            UnitConvert unitConvert;
            Tuple<long, long, long> unitConvertKey;
            decimal baseQty;
            decimal qty;
            foreach (WriteOffObject item in collectResult)
            {
                if (item.FormId.Equals("SAL_SaleOrder")) // 销售订单核销（直接更新）
                {
                    continue;
                }
                unitConvertKey = new Tuple<long, long, long>(item.MaterialId,
                    item.BaseUnitId,
                    item.UnitId);
                // Results whose (material, base unit, unit) triple has no converter produce no
                // update, so their forecast entries keep their stored quantities.
                if (UnitConvertDic.TryGetValue(unitConvertKey, out unitConvert))
                {

                    baseQty = item.WriteOffBaseQty;
                    qty = unitConvert.ConvertQty(baseQty, "");

                    updateForecastEntrySql = string.Format(" UPDATE T_PLN_FORECASTENTRY SET FORDERQTY = {0}, FBASEORDERQTY = {1} WHERE FID = {2} AND FENTRYID = {3}; ", qty, baseQty, item.BillId, item.EntryId);

                    updateForecastEntrySqlList.Add(updateForecastEntrySql);
                }
            }
            if (!ListUtils.IsEmpty(updateForecastEntrySqlList))
            {
                AppServiceContext.DbUtils.ExecuteBatch(ctx, updateForecastEntrySqlList, updateForecastEntrySqlList.Count);
            }
        }
        #endregion

        /// <summary>
        /// Category A is checked first, so a category-A bill uses BaseQty minus WriteOffBaseQty
        /// whatever its FormId. For a sales order with base 100 and 40 executed, the result is 60,
        /// or 100 when UnshippedOnly is set. Requirement orders subtract the executed quantity, and
        /// any other form returns BaseQty unchanged.
        /// </summary>
        private decimal CalcWriteOffResultBaseQty(WriteOffObject obj)
        {
            decimal baseQty;
            if (obj.BillCategory.Equals("A"))//需求类单据
                baseQty = obj.BaseQty - obj.WriteOffBaseQty;
            else if (obj.FormId.Equals("SAL_SaleOrder"))
            {
                if (obj.UnshippedOnly) // 客户仅需未出数
                    baseQty = obj.BaseQty;
                else
                    baseQty = obj.BaseQty - obj.BaseExecQty;
            }
            else if (obj.FormId.Equals("PLN_REQUIREMENTORDER"))
                baseQty = obj.BaseQty - obj.BaseExecQty;
            else
                baseQty = obj.BaseQty;
            return baseQty;
        }
        #region CreateObj
        /// <summary>
        /// Copies every matching property of the write-off data into a new result-typed object,
        /// then stamps the result form id.
        /// </summary>
        private DynamicObject CreateResultObj(DynamicObject writeOffData, FormMetadata resultMetadata)
        {
            var resultObj = new DynamicObject(resultMetadata.BusinessInfo.GetDynamicObjectType());
            resultObj.CopyPropertyValues(writeOffData);
            resultObj["FFORMID"] = "REQ_WriteOffResult";
            return resultObj;
        }

        /// <summary>
        /// Same copy as CreateResultObj, but with the relation result type and form id.
        /// </summary>
        private DynamicObject CreateRelationResultObj(DynamicObject writeOffData, FormMetadata relationResultMetadata)
        {
            var resultObj = new DynamicObject(relationResultMetadata.BusinessInfo.GetDynamicObjectType());
            resultObj.CopyPropertyValues(writeOffData);
            resultObj["FFORMID"] = "REQ_WriteOffRelationResult";
            return resultObj;
        }
        #endregion

        #region ConvertUnit
        /// <summary>
        /// The key uses the row's own UnitId. The four core quantities are always converted, while
        /// FoResultQty and SoExecQty are converted only when the row's type has those properties.
        /// Without a converter, every quantity keeps its copied value.
        /// </summary>
        private void ConvertUnit(DynamicObject resultObj)
        {
            UnitConvert unitConvert;
            var key = new Tuple<long, long, long>(Convert.ToInt64(resultObj["MaterialId_Id"]),
                                                  Convert.ToInt64(resultObj["BaseUnitID_Id"]),
                                                  Convert.ToInt64(resultObj["UnitId_Id"]));
            if (this.UnitConvertDic.TryGetValue(key, out unitConvert))
            {
                resultObj["Qty"] = unitConvert.ConvertQty(Convert.ToDecimal(resultObj["BaseQty"]), string.Empty);
                resultObj["ExecQty"] = unitConvert.ConvertQty(Convert.ToDecimal(resultObj["BaseExecQty"]), string.Empty);
                resultObj["WriteOffQty"] = unitConvert.ConvertQty(Convert.ToDecimal(resultObj["BaseWriteOffQty"]), string.Empty);
                resultObj["WriteOffResultQty"] = unitConvert.ConvertQty(Convert.ToDecimal(resultObj["BaseWriteOffResultQty"]), string.Empty);
                if (resultObj.Contains("FoResultQty"))
                    resultObj["FoResultQty"] = unitConvert.ConvertQty(Convert.ToDecimal(resultObj["BaseFoResultQty"]), string.Empty);
                if (resultObj.Contains("SoExecQty"))
                    resultObj["SoExecQty"] = unitConvert.ConvertQty(Convert.ToDecimal(resultObj["BaseSoExecQty"]), string.Empty);
            }
        }
        #endregion

        #endregion
    }
}
