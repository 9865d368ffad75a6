/*
 * Service methods for the material supply/demand state report. The main query wraps its core call
 * so that any exception becomes a failed operation result recorded on the task progress item. Two
 * methods build the entry rows of the report filter form that list the supply and demand source
 * bills; which bills appear depends on multi-organization mode and on the stock update point
 * setting. Other methods expand material groups into all their descendant groups, and evaluate
 * configured expressions over detail rows to write totals into summary rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.ENG.ProductModel.Expression;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.DynamicReport;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class SupplyDemandStateRptService : ISupplyDemandStateRptService
    {
        /// <summary>
        /// 物料供需状态查询,主控参数：查询参数
        /// </summary>
        public IOperationResult GetMtrlSupplyDemandState(Context ctx, DemandSupplyStateQueryParam queryParam, DynamicObjectType summaryType, DynamicObjectType detailType, string taskId)
        {
            IOperationResult operationResult;
            // If no progress item exists for taskId, a fresh local item is used, so the core call
            // and the catch block always have an item to write to.
            TaskProgressItem taskProgressItem = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);
            if (ObjectUtils.IsNullOrEmpty(taskProgressItem))
            {
                taskProgressItem = new TaskProgressItem();
            }
            try
            {
                operationResult = this.GetMtrlSupplyDemandStateCore(ctx, queryParam, summaryType, detailType, taskProgressItem);
            }
            catch (Exception e)
            {
                // Any exception becomes a single failed entry whose message is the exception
                // message followed by its stack trace. The entry is stored on the progress item
                // and the exception is not rethrown, so callers learn of the failure only through
                // SuccessStatus.
                operationResult = new OperationResult();
                operationResult.OperateResult.Add(new OperateResult());
                operationResult.OperateResult[0].Name = "MFG_PLN_WLGXZTCX";
                operationResult.OperateResult[0].SuccessStatus = false;
                operationResult.OperateResult[0].Message = e.Message + e.StackTrace;
                taskProgressItem.Result = operationResult;
            }
            return operationResult;
        }

        /// <summary>
        /// 获取供应来源单据类型信息
        /// </summary>
        public IEnumerable<DynamicObject> GetSupplySourceBillTypeInfo(Context ctx)
        {
            //取得单据类型数据
            Dictionary<string, List<DynamicObject>> dic = GetBillTypeInfo(ctx);
            //取得供应来源单据明细实体
            FormMetadata meta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_SupplyDemandStateFilter");
            // The rows are created with the entry's own DynamicObjectType, so they fit the filter
            // form's supply entity.
            EntryEntity ent = meta.BusinessInfo.GetEntryEntity("FSupplyEntity");
            DynamicObjectCollection datas = new DynamicObjectCollection(ent.DynamicObjectType);
            // The stock update point is read for the current organization and defaults to 1; only
            // a value of 2 adds the stock transfer and miscellaneous bills further down.
            int stockPoint = AppServiceContext.GetMFGService<ICommonService>().GetSystemProfile<int>(ctx, ctx.CurrentOrganizationInfo.ID, "STK_StockParameter", "UpdateStockPoint", 1);//库存实时更新时点
            // Requirement orders are offered as a supply source only when the context is
            // multi-organization.
            if (ctx.IsMultiOrg)
            {
                this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.RequestSupply, "PLN_REQUIREMENTORDER", 30, dic);
            }

            this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.KdPR, "PUR_Requisition", 50, dic);
            this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.KdPO, "PUR_PurchaseOrder", 60, dic);
            this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.KdSubReqOrder, "SUB_SUBREQORDER", 80, dic);
            this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.KdMO, "PRD_MO", 90, dic);
            this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.KdPL, "PLN_PLANORDER", 30, dic);

            //增加其他入库单和库存调拨单据
            if (stockPoint == 2)
            {
                this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.KdStkMisCellaneous, "STK_MISCELLANEOUS", 20, dic);
                this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.KdStkTransferIn, "STK_TRANSFERIN", 10, dic);
                this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.KdTransferDirect, "STK_TransferDirect", 10, dic);
            }

            this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.kdREMIndepenReqPlan, "REM_IndepenReqPlan", 87, dic);
            this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.kdREMMixedFlowPlan, "REM_MixedFlowPlan", 88, dic);
            this.AddSupplyBillTypes(ctx, datas, Enu_SupplySourceType.kdREMProdSubDayPlan, "REM_ProdSubDayPlan", 89, dic);

            // Reference fields of every built row are loaded in one call. This has to run after
            // all the Add calls so that rows added last are included too.
            AppServiceContext.DBService.LoadReferenceObjectNoCache(ctx, datas.ToArray(), ent.DynamicObjectType, false);

            return datas;
        }

        /// <summary>
        /// 获取需求来源单据类型信息
        /// </summary>
        public IEnumerable<DynamicObject> GetDemandSourceBillTypeInfo(Context ctx)
        {
            //取得单据类型数据
            Dictionary<string, List<DynamicObject>> dic = GetBillTypeInfo(ctx);
            //取得需求来源单据明细实体
            FormMetadata meta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_SupplyDemandStateFilter");
            // The demand side follows the same steps against FDemandEntity and casts each demand
            // source type to int before passing it.
            EntryEntity ent = meta.BusinessInfo.GetEntryEntity("FDemandEntity");
            DynamicObjectCollection datas = new DynamicObjectCollection(ent.DynamicObjectType);
            int stockPoint = AppServiceContext.GetMFGService<ICommonService>().GetSystemProfile<int>(ctx, ctx.CurrentOrganizationInfo.ID, "STK_StockParameter", "UpdateStockPoint", 1);//库存实时更新时点
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.SuborderMO, "SUB_SUBREQORDER", dic);
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.EqualtoMO, "PRD_MO", dic);
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.SchemeMO, "PLN_PLANORDER", dic);
            if (ctx.IsMultiOrg)
            {
                this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.RequestSupply, "PLN_REQUIREMENTORDER", dic);
            }

            // When the stock update point is 2, seven pick, return, miscellaneous and transfer
            // bills are added.
            if (stockPoint == 2)
            {
                this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.ProductReturn, "PRD_ReturnMtrl", dic);
                this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.ProductPick, "PRD_FeedMtrl", dic);
                this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.MisDelivery, "STK_MisDelivery", dic);
                this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.TransferOut, "STK_TRANSFEROUT", dic);
                this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.SubItemPicking, "SUB_FEEDMTRL", dic);
                this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.SubItemReturn, "SUB_RETURNMTRL", dic);
                this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.TransferDirect, "STK_TransferDirect", dic);
            }

            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.IndepenReqPlan, "REM_IndepenReqPlan", dic);
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.MixedFlowPlan, "REM_MixedFlowPlan", dic);
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.ProdSubDayPlan, "REM_ProdSubDayPlan", dic);
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.ForecastOrder, "PLN_FORECAST", dic);
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.SaleOrder, "SAL_SaleOrder", dic);
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.WriteOff, "PLN_WriteOffResult", dic);
            //增加调拨需求单、委外直发需求单、领料申请单、委外领料申请单
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.TransferApply, "STK_TRANSFERAPPLY", dic);
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.OutStockApply, "STK_OutStockApply", dic);
            this.AddDemandBillTypes(ctx, datas, (int)Enu_DemandSourceType.ConsumeApply, "SUB_EXCONSUME", dic);


            // As on the supply side, references load once, after every row has been added.
            AppServiceContext.DBService.LoadReferenceObjectNoCache(ctx, datas.ToArray(), ent.DynamicObjectType, false);

            return datas;
        }

        /// <summary>
        /// 物料母件联动子组--传入物料组主键集合，查询该物料组及所有子组
        /// </summary>
        public List<long> GetMtrlSubGroupIds(Context ctx, List<long> mtrlGroupIds)
        {
            List<long> subGroupIds = new List<long>();
            //没有选择物料组
            if (ListUtils.IsEmpty(mtrlGroupIds))
            {
                // With no groups selected, the method returns an empty list and runs no query.
                return subGroupIds;
            }

            // The first SELECT returns the group itself and the second returns every group whose
            // full parent path contains ".id" as a whole segment, either followed by "." or at the
            // end of the path, so 12 does not match .123.
            string szSQl = @" 
SELECT FID FROM T_BD_MATERIALGROUP WHERE FID={0}
UNION ALL 
SELECT FID FROM T_BD_MATERIALGROUP WHERE FFULLPARENTID LIKE '%.{0}.%' OR FFULLPARENTID LIKE '%.{0}'  
";
            // One query runs per selected group, and each reader is disposed before the next query
            // runs.
            foreach (var id in mtrlGroupIds)
            {
                string zSQl = string.Format(szSQl, id);
                using (IDataReader dataReader = AppServiceContext.DBService.ExecuteReader(ctx, zSQl))
                {
                    while (dataReader.Read())
                    {
                        var subgroupId = Convert.ToInt64(dataReader["FID"]);
                        subGroupIds.Add(subgroupId);
                    }
                }
            }

            // Distinct removes ids returned more than once. For example, if group 5 and its child
            // 7 are both selected, 7 comes back once as itself and once under 5's path, but is
            // kept only once.
            return subGroupIds.Distinct().ToList();
        }

        /// <summary>
        /// 对数据联动扩展计算汇总值
        /// </summary>
        public IOperationResult ProcessDToSExtFieldMaps(Context ctx, DynamicObject MtrlDSData, Dictionary<string, List<DynamicObject>> detailDataMaps, OperateOption option)
        {
            // Every return path returns this same result object and nothing is added to it; the
            // method's effect is the values it writes into the SSummary rows of MtrlDSData.
            IOperationResult operateResult = new OperationResult();
            if (ObjectUtils.IsNullOrEmpty(MtrlDSData) || ListUtils.IsEmpty(detailDataMaps))
            {
                return operateResult;
            }

            FormMetadata summaryForm = AppServiceContext.MetadataService.Load(ctx, "PLN_SuppluDemandStateSummary") as FormMetadata;
            Form form = summaryForm.BusinessInfo.GetForm();
            // The expressions come from the parameter of the summary form's DToSExtFieldMaps
            // operation; when the operation, its parameter or its expression text is missing,
            // nothing is computed.
            FormOperation paraEntity = form.GetOperation("DToSExtFieldMaps");
            if (ObjectUtils.IsNullOrEmpty(paraEntity)
                || ObjectUtils.IsNullOrEmpty(paraEntity.Parmeter)
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(paraEntity.Parmeter.ExpressValue))
            {
                return operateResult;
            }

            // In each parsed pair, Key is the expression to evaluate on detail rows and Value is
            // the key of the summary field that receives the total.
            List<KeyValuePair<string, string>> paras = AppServiceContext.Utils.GetParas(paraEntity.Parmeter.ExpressValue);
            if (ListUtils.IsEmpty(paras))
            {
                return operateResult;
            }

            DynamicObjectCollection sourceDatas = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(MtrlDSData, "SSummary");
            if (ListUtils.IsEmpty(sourceDatas))
            {
                return operateResult;
            }

            FormMetadata detailForm = AppServiceContext.MetadataService.Load(ctx, "PLN_SupplyDemandStateDetail") as FormMetadata;
            List<DynamicObject> details = null;
            DToSExprSvc svc = new DToSExprSvc();

            //处理公式
            foreach (KeyValuePair<string, string> pair in paras)
            {
                // A pair that names an unknown summary field is skipped.
                Field field = summaryForm.BusinessInfo.GetField(pair.Value);
                //字段不存在不处理
                if (ObjectUtils.IsNullOrEmpty(field))
                {
                    continue;
                }

                if (field as DecimalField == null)
                {
                    // A non-decimal target throws and ends the whole method, but values already
                    // written for earlier pairs stay in place.
                    throw new KDBusinessException("DToSExpr", string.Format("Only numerical fields are supported.{0} is invalid", field.Key));
                }

                // A new expression object is built for each pair, while one DToSExprSvc instance
                // evaluates all of them.
                AbstractModelExpression expression = new IxbeNo.Core.MFG.ENG.ProductModel.Expression.Express();
                expression.Expression = pair.Key;

                foreach (var data in sourceDatas)
                {
                    //当前行没有对应的明细数据不做处理
                    string rowId = DataEntityExtend.GetDynamicValue<string>(data, "SRowId");
                    // A summary row is matched to its detail rows through its SRowId value; a row
                    // with no entry in detailDataMaps is left as it is.
                    if (!detailDataMaps.TryGetValue(rowId, out details))
                    {
                        continue;
                    }

                    decimal sumItemValue = 0;
                    foreach (var item in details)
                    {
                        object value = svc.Execute(expression, detailForm.BusinessInfo, item);
                        decimal decimalValue = 0;

                        //汇总本身值
                        if (decimal.TryParse(Convert.ToString(value), out decimalValue) && decimalValue != 0)
                        {
                            sumItemValue += decimalValue;
                        }
                    }

                    //值不为0汇总行设置值
                    if (sumItemValue != 0)
                    {
                        // The total is written as a string with up to ten decimals and no trailing
                        // zeros, so 3.50 becomes "3.5".
                        DataEntityExtend.SetDynamicObjectItemValue(data, field.PropertyName, sumItemValue.ToString("0.##########"));
                    }
                }
            }

            return operateResult;
        }
    }
}
