/*
 * Creates co-product and by-product rows under selected master-product rows of a bill's tree
 * entry, using the effective co-product records of each master row's BOM. DoActionBatch groups the
 * selected rows by parent bill. For each bill, CreateLCProduct wraps the bill in a form model
 * proxy, and CreateLCProductByBomId gives each master row a new group number, inserts the copy
 * rows directly below it, computes their quantities and receipt limits, and copies master fields
 * onto them. A calendar-based plan-date calculation then runs through DoCustomBusinessService and
 * GetExecuteService. Finally, the plan start and finish dates are pushed from each master row to
 * the rest of its group. Rows of one group are linked only by an equal FGroup value, which every
 * sync and quantity step relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.App.AppBizService
{
    /// <summary>
    /// 生成领料产品服务操作
    /// </summary>
    public class CreateLCProductAppService : AbstractAppBusinessService
    {
        /// <summary>
        /// Custom parameters of the current request, set at the start of DoActionBatch. The keys
        /// read are "direction" (date calculation direction) and "SubSys"; a SubSys value of
        /// exactly "SUB" switches the date calculation and the synced field set to the subcontract
        /// variant.
        /// </summary>
        private Dictionary<string, object> dctCusPara { get; set; }

        /// <summary>
        /// 是否批量请求
        /// </summary>
        public override bool RequestBatchProcess
        {
            // Always true, so the service is marked as batch-capable; all of its work is in
            // DoActionBatch.
            get { return true; }
        }

        /// <summary>
        /// 执行请求
        /// </summary>
        /// <param name="e">请求参数</param>
        public override void DoAction(AppBusinessServiceArgs e)
        {
            // Adds nothing to the base behaviour.
            base.DoAction(e);
        }

        /// <summary>
        /// 负责后台批量服务请求
        /// </summary>
        /// <param name="e">请求参数</param>
        /// <returns>批量请求结果</returns>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            // Must be stored before any row is processed, because SyncMasterProductFields and the
            // date calculation below both read it.
            dctCusPara = e.CustParams;
            // Distinct parent bill objects of the selected entry rows, so a bill is processed once
            // even when several of its rows are selected. The query is lazy and is evaluated again
            // by each ToList below.
            var lBomMaster = e.DataEntities.Select(p => p.DataEntity.Parent).Distinct().Cast<DynamicObject>();            
            lBomMaster.ToList().ForEach(dataEntity =>
            {
                var lBomDataEntrys = dataEntity.GetDynamicObjectItemValue<DynamicObjectCollection>("TreeEntity", (DynamicObjectCollection)null);
                // Only the selected rows that belong to this bill are passed on; other rows of the
                // bill are left as master rows untouched.
                var selDataEntrys = e.DataEntities.Select(p => p.DataEntity).Where(p => dataEntity.Equals(p.Parent));
                CreateLCProduct(selDataEntrys, dataEntity, e.BusinessInfo);
            });
            {
                // The date calculation is on by default; an IsCalculateDate option variable, when
                // present, overrides it.
                bool isCalDate = true;
                if (Option.TryGetVariableValue<bool>("IsCalculateDate", out var isCalDateValue)) isCalDate = isCalDateValue;
                // Derives FPlanFinishDate from FPlanStartDate, forward unless "direction" converts
                // to false. With SubSys "SUB", the calendar owner is the subcontract org at org
                // layer and that org is also the main org; otherwise the workshop is used as a
                // resource-group calendar owner and the production org is the main org.
                var tmppar = new IxbeNo.Core.MFG.BizService.ServiceExpr.DateCalcByCalendarExpr
                {
                    DstDateFieldKey = "FPlanFinishDate",
                    SrcDateFieldKey = "FPlanStartDate",
                    IsForwardCalc = dctCusPara != null && dctCusPara.ContainsKey("direction") ? Convert.ToBoolean(dctCusPara["direction"]) : true,
                    CalRefIdFieldKey = dctCusPara != null && dctCusPara.ContainsKey("SubSys") && Convert.ToString(dctCusPara["SubSys"]) == "SUB" ? "FSubOrgId" : "FWorkShopID",
                    CalRefIdFieldType = dctCusPara != null && dctCusPara.ContainsKey("SubSys") && Convert.ToString(dctCusPara["SubSys"]) == "SUB" ? IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.Org : IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.RsourceGroup,
                    MainOrgFieldKey = dctCusPara != null && dctCusPara.ContainsKey("SubSys") && Convert.ToString(dctCusPara["SubSys"]) == "SUB" ? "FSubOrgId" : "FPrdOrgId",
                    MaterialFieldKey = "FMaterialId",
                    SrcEntryIdFieldKey = "FSaleOrderEntryId",
                    BaseQtyFieldKey = "FBaseUnitQty"
                };

                // The service object is built even when isCalDate is false; only its execution is
                // conditional.
                var dealDateCalc = IxbeNo.Core.MFG.MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(this.Context, tmppar);
                if (isCalDate)
                    DoCustomBusinessService(e, new List<FormBusinessService> { dealDateCalc });
            }
            // Second pass over the same bills. The copy rows received the master's plan dates
            // before the date calculation ran, so the dates are pushed again here. This pass also
            // runs when the calculation was skipped.
            lBomMaster.ToList().ForEach(dataEntity =>
            {
                var selDataEntrys = e.DataEntities.Select(p => p.DataEntity).Where(p => dataEntity.Equals(p.Parent));

                // A fresh model proxy per bill, set up the same way as in CreateLCProduct.
                DynamicFormModelProxy modelProxy = new DynamicFormModelProxy();
                // 模型容器服务提供者
                ForgaldeRoProvider modelServiceProvider = new ForgaldeRoProvider();
                modelServiceProvider.Add(typeof(IDefaultValueCalculator), new Kingdee.BOS.App.Core.DefaultValueService.DefaultValueCalculator());
                modelProxy.SetContext(this.Context, e.BusinessInfo, modelServiceProvider);
                modelProxy.BeginIniti();
                modelProxy.DataObject = dataEntity;
                modelProxy.ClearNoDataRow();
                // Only the two plan-date fields are re-synced here; the fuller field set is
                // handled by SyncMasterProductFields.
                var lstKeys = new List<string> { "FPlanStartDate", "FPlanFinishDate" };

                foreach (var selDataEntry in selDataEntrys)
                {
                    var bomMasterEntity = modelProxy.BusinessInfo.GetEntryEntity("FTreeEntity");
                    // The row index is looked up per selected row because earlier insertions have
                    // shifted positions.
                    int iRow = modelProxy.GetRowIndex(bomMasterEntity, selDataEntry);
                    // Copies the two dates from the master row to every other row of the same
                    // FGroup.
                    SyncMasterProductFieldsExe(lstKeys, modelProxy, iRow);
                }
            });
        }

        /// <summary>
        /// 触发套件定义业务服务
        /// </summary>
        /// <param name="e">动态表单业务请求参数</param>
        protected void DoCustomBusinessService(AppBusinessServiceArgs e, List<FormBusinessService> services)
        {
            // The extended data set is built from the parents of all selected rows and handed to
            // every service through its args.
            ExtendedDataEntitySet extendedDataEntities = new ExtendedDataEntitySet();
            extendedDataEntities.Parse(e.DataEntities.Select(p => p.DataEntity.Parent).Cast<DynamicObject>(), e.BusinessInfo);
            // With no services there is nothing to run.
            if (ListUtils.IsEmpty(services))
            {
                return;
            }
            var functionLib = AppServiceContext.GetFunctionLib(this.Context);
            foreach (var service in services)
            {
                // 忽略目标单据类型
                var executeService = GetExecuteService(new List<FormBusinessServiceType>(), service);
                // A service that cannot be resolved is skipped, and the services after it still
                // run.
                if (executeService == null)
                {
                    // A null result comes from GetExecuteService when no class name is available
                    // or the type cannot be resolved.
                    continue;
                }
                // 获取业务服务关联的实体业务对象
                Entity loopEntity = executeService.GetLoopEntity(e.BusinessInfo, service);
                // 当前实体数据
                ExtendedDataEntity[] dataEntities = e.DataEntities;
                // Returning here ends the whole method, not only this service. Since the row array
                // never changes inside the loop, no service runs when there are no rows.
                if (dataEntities == null || dataEntities.Length == 0)
                {
                    return;
                }
                // One args object per service; only its DataEntity is swapped for each row.
                var args = new Kingdee.BOS.Core.Bill.PushBusinessServiceArgs(this.Context, e.BusinessInfo, extendedDataEntities, loopEntity, service, functionLib);
                for (int j = 0; j < dataEntities.Length; j++)
                {
                    args.DataEntity = dataEntities[j];
                    // Each row is processed only if the service's condition expression accepts it.
                    if (executeService.ValidateExpression(args))
                    {
                        executeService.DoAction(args);
                    }
                }
            }
        }

        /// <summary>
        /// 取得转换服务
        /// </summary>
        /// <param name="allServiceType">服务类型</param>
        /// <param name="service">业务服务</param>
        /// <returns>转换服务</returns>
        private Kingdee.BOS.Core.Bill.IPushFormBusinessService GetExecuteService(List<FormBusinessServiceType> allServiceType, FormBusinessService service)
        {
            // When no push class is configured, the class name is looked up by action id in the
            // supplied types. DoCustomBusinessService passes an empty list, so in that path a
            // service without PushClassName resolves to null.
            if (string.IsNullOrEmpty(service.PushClassName))
            {
                var t = allServiceType.Find(p => p.Id.Equals(service.ActionId));
                if (t != null)
                {
                    // Writing the name back changes the passed service object, so later calls with
                    // the same service skip this lookup.
                    service.PushClassName = t.PushClassName;
                }
            }
            if (!string.IsNullOrWhiteSpace(service.PushClassName))
            {
                // Resolves the type from its name; an unknown name yields null and the service is
                // skipped by the caller.
                var type = TypesContainer.GetOrRegister(service.PushClassName);
                if (type == (Type)null)
                {
                    return null;
                }
                // The cast throws if the resolved type does not derive from
                // AbstractPushBusinessService.
                var ser = (Kingdee.BOS.Core.Bill.AbstractPushBusinessService)Activator.CreateInstance(type);
                // SetContext is non-public, so it is found by reflection; if it is not found, the
                // instance is returned without a context.
                var methods = typeof(Kingdee.BOS.Core.Bill.AbstractPushBusinessService).GetMethod("SetContext", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (methods != null)
                {
                    // The service gets its own result object, which is then merged into this
                    // service's OperationResult.
                    IOperationResult operationResult = new Kingdee.BOS.Core.DynamicForm.Operation.ConvertOperationResult();
                    methods.Invoke(ser, new object[] { this.Context, operationResult });
                    base.OperationResult.MergeResult(operationResult);
                }
                return ser;
            }
            return null;
        }

        /// <summary>
        /// 生成领料产品（by BOM ）
        /// </summary>
        private void CreateLCProduct(IEnumerable<DynamicObject> selDataEntrys, DynamicObject moData, Kingdee.BOS.Core.Metadata.BusinessInfo billBusinessInfo)
        {
            // 创建表单模型
            DynamicFormModelProxy modelProxy = new DynamicFormModelProxy();
            // 初始化
            var modelServiceProvider = new ForgaldeRoProvider();
            // Registers a default value calculator in the provider that the model proxy is
            // configured with below.
            modelServiceProvider.Add(typeof(IDefaultValueCalculator), new Kingdee.BOS.App.Core.DefaultValueService.DefaultValueCalculator());

            modelProxy.SetContext(this.Context, billBusinessInfo, modelServiceProvider);
            // BeginIniti and EndIniti bracket all row edits made on this bill.
            modelProxy.BeginIniti();
            modelProxy.DataObject = moData;

            // Called before any row lookups, so row indexes are taken after rows without data are
            // cleared.
            modelProxy.ClearNoDataRow();

            // Each selected row is handled in turn; CreateLCProductByBomId re-reads its row index,
            // so rows inserted for earlier selections are accounted for.
            selDataEntrys.ToList().ForEach(selDataEntry =>
            {
                CreateLCProductByBomId(modelProxy, selDataEntry);
            });
            // Closes the initialisation opened by BeginIniti after all selected rows of this bill
            // are done.
            modelProxy.EndIniti();
        }

        /// <summary>
        /// 根据BomID生成领料产品
        /// </summary>
        private void CreateLCProductByBomId(DynamicFormModelProxy modelProxy, DynamicObject masterProduct)
        {
            // Steps for one master row: assign a new group, stop if there is no BOM, fetch
            // effective co-product records, insert one row per typed record below the master, then
            // compute quantities and sync master fields.
            var bomMasterEntity = modelProxy.BusinessInfo.GetEntryEntity("FTreeEntity");
            int iRow = modelProxy.GetRowIndex(bomMasterEntity, masterProduct);
            // Max Group over all rows plus one. For example, groups 0, 3 and 1 give 4. The group
            // is set even when the row has no BOM.
            var iGroup = GetNewProductGroupNo(modelProxy.GetEntityDataObject(bomMasterEntity));
            modelProxy.SetValue("FGroup", iGroup, iRow);
            var bomID = GetValue<long>(modelProxy, "FBomId", iRow);
            // A row without a BOM id keeps its new group number but gets no copy rows.
            if (bomID <= 0) { return; }

            // 获取物料所有展点和不展点的bom id
            var bomQuery = AppServiceContext.ENGService.BomQueryService.GetBomCobyDataContainNote(Context, new List<long> { bomID });
            // Keeps only records whose effect and expiry dates enclose the current time, so
            // expired or future records produce no rows.
            bomQuery = bomQuery.Where(o => o.GetDynamicObjectItemValue<DateTime>("EffectDate") <= System.DateTime.Now && o.GetDynamicObjectItemValue<DateTime>("ExpireDate") >= System.DateTime.Now).ToList();
            int iCopyRow = iRow;
            if (bomQuery != null && bomQuery.Count() > 0)
            {
                foreach (var lBomCopyData in bomQuery)
                {
                    // Re-read on every record because each insertion adds a row.
                    int iRowNum = modelProxy.GetEntryRowCount(bomMasterEntity.Key);
                    var iProductType = lBomCopyData.GetDynamicObjectItemValue<object>("Type");
                    // Records with no Type or Type 0 are skipped without advancing iCopyRow, so no
                    // gap is left.
                    if (iProductType == null || Convert.ToInt32(iProductType) == 0) continue;
                    iCopyRow = iCopyRow + 1; // 在主产品下方的第几行

                    // With rows [A, B] and A at 0, the first record gets iCopyRow 1 against a
                    // count of 2, so it is inserted at 1 and B moves to 2. If A were the last row,
                    // the count equals iCopyRow and a new row is appended instead.
                    if (iCopyRow == iRowNum)
                    {
                        modelProxy.CreateNewEntryRow(bomMasterEntity.Key);
                    }
                    else
                    {
                        modelProxy.InsertEntryRow(bomMasterEntity.Key, iCopyRow);
                    }
                    modelProxy.SetValue("FGroup", iGroup, iCopyRow);
                    // Example: a record of Type 1 becomes FProductType 2, and Type 2 becomes 3.
                    modelProxy.SetValue("FProductType", Convert.ToInt32(iProductType) + 1, iCopyRow); // by bom 的来源类型从1开始 主要是因为领料产品中的产品类型含有联副产品1

                    //设置单据体其他字段的值
                    foreach (var fileKey in bomMasterEntity.Fields)
                    {
                        //批量赋值
                        if (NeedCopyBomLCField(fileKey.Key, (Enu_ProductType)Convert.ToInt32(iProductType)))
                        {
                            // Only the keys whitelisted in NeedCopyBomLCField are copied. Mode 1
                            // reads the record's properties under the bill's property names,
                            // without the _Id suffix.
                            SetEntityFieldValue(modelProxy, fileKey.Key, iCopyRow, lBomCopyData, 1);
                        }
                    }

                    // Each copy row gets a new ROWID and points to the master row's ROWID through
                    // FPARENTROWID.
                    modelProxy.SetValue("FROWID", SequentialGuid.NewGuid().ToString(), iCopyRow);
                    modelProxy.SetValue("FPARENTROWID", masterProduct.GetDynamicObjectItemValue<string>("ROWID", ""), iCopyRow);
                }

                // Runs after all rows are placed; it finds the copy rows by group number rather
                // than by position.
                CalCopyProductQty(modelProxy, iRow, bomQuery);
                SyncMasterProductFields(modelProxy, iRow);
            }
        }

        /// <summary>
        /// 对拷贝出来的子件数量信息进行计算
        /// </summary>
        private void CalCopyProductQty(DynamicFormModelProxy modelProxy, int rowIndex, List<DynamicObject> lBomCopyData)
        {
            // For every row in the master's group other than the master itself, these steps scale
            // the base quantity, convert it to the entry unit, and set receipt limits and
            // inspection flags from the material.
            var baseQty = GetValue<decimal>(modelProxy, "FBaseUnitQty", rowIndex);
            var yieldRate = GetValue<decimal>(modelProxy, "FYieldRate", rowIndex);
            var groupNo = GetValue<int>(modelProxy, "FGroup", rowIndex);
            var rowCount = modelProxy.GetEntryRowCount("FTreeEntity");
            for (int i = 0; i < rowCount; i++)
            {
                // The group number is the only link between a copy row and its master.
                if (GetValue<decimal>(modelProxy, "FGroup", i) == groupNo && i != rowIndex)
                {
                    decimal bomCopyBaseQty = 1.0m, bomCopyKeyProductBaseQty = 1.0m;
                    long copyEntryID = GetValue<long>(modelProxy, "FCopyEntryId", i);
                    // The record is matched through FCopyEntryId, which was copied from the
                    // record's CopyEntryId in CreateLCProductByBomId.
                    var lBomCopyDR = lBomCopyData.FirstOrDefault(o => copyEntryID == o.GetDynamicObjectItemValue<long>("CopyEntryId"));

                    bomCopyBaseQty = lBomCopyDR.GetDynamicObjectItemValue<decimal>("BaseUnitQty");
                    bomCopyKeyProductBaseQty = lBomCopyDR.GetDynamicObjectItemValue<decimal>("KeyProductBaseQty");
                    // Example: master base quantity 100, record BaseUnitQty 12 and
                    // KeyProductBaseQty 50 give 100 × 12 / 50 = 24. With KeyProductBaseQty 0, the
                    // result is 100 × 12 = 1200.
                    var baseUnitQty = baseQty * (bomCopyBaseQty / 1);
                    if (bomCopyKeyProductBaseQty != 0)
                    {
                        baseUnitQty = baseQty * (bomCopyBaseQty / bomCopyKeyProductBaseQty);
                    }
                    modelProxy.SetValue("FBaseUnitQty", baseUnitQty, i);
                    // The yield rate is a percentage copied from the master; at 95, FBaseYieldQty
                    // is 24 × 95 / 100 = 22.8.
                    modelProxy.SetValue("FYieldRate", yieldRate, i);
                    modelProxy.SetValue("FBaseYieldQty", baseUnitQty * yieldRate / 100, i);

                    var material = GetValue<DynamicObject>(modelProxy, "FMaterialId", i);
                    var baseUnitID = GetValue<long>(modelProxy, "FBaseUnitId", i);
                    var unitID = GetValue<long>(modelProxy, "FUnitId", i);
                    var materialID = GetValue<long>(modelProxy, "FMaterialId", i);
                    // Zero when the row has no material object.
                    var masterID = material == null ? 0 : material.GetDynamicObjectItemValue<long>("msterID");

                    var tmpUnitConvert = AppServiceContext.BDService.GetUnitConvertRate(this.Context,
                        new IxbeNo.Core.BD.ServiceArgs.GetUnitConvertRateArgs
                        {
                            MaterialId = materialID,
                            MasterId = masterID,
                            SourceUnitId = baseUnitID,
                            DestUnitId = unitID
                        });
                    // Converts from base unit to entry unit. Example: numerator 1 and denominator
                    // 12 give a rate of 1/12, so 24 base units become 2.
                    decimal tmpConvertNumerator = tmpUnitConvert.ConvertNumerator / tmpUnitConvert.ConvertDenominator;
                    // 带出不到换算率为-1
                    decimal unitQty = baseUnitQty;
                    if (tmpConvertNumerator != -1)
                    {
                        unitQty = tmpConvertNumerator * baseUnitQty;
                    }

                    modelProxy.SetValue("FQty", unitQty, i);
                    modelProxy.SetValue("FYieldQty", unitQty * yieldRate / 100, i);

                    // Reads receipt tolerance and inspection settings of this row's material from
                    // the material form.
                    var tmpSQLParem = new Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter()
                    {
                        FormId = "BD_MATERIAL",
                        SelectItems = SelectorItemInfo.CreateItems("FFinishReceiptOverRate, FFinishReceiptShortRate,FIsFirstInspect,FCheckProduct,FFirstQCControlType"),
                        FilterClauseWihtKey = string.Format("FMATERIALID = {0} ", materialID)
                    };
                    var dynamicObjectCollection = AppServiceContext.QueryService.GetDynamicObjectCollection(Context, tmpSQLParem, null);
                    var tmpMaterialRelease = dynamicObjectCollection.FirstOrDefault();
                    var finishReceiptOverRate = tmpMaterialRelease.GetDynamicObjectItemValue<decimal>("FFinishReceiptOverRate");
                    var finishReceiptShortRate = tmpMaterialRelease.GetDynamicObjectItemValue<decimal>("FFinishReceiptShortRate");

                    // Example: 24 with an over rate of 5 gives 25.2, and a short rate of 10 gives
                    // 21.6.
                    var limitQty = baseUnitQty * ((finishReceiptOverRate / 100) + 1);
                    var limitShortQty = baseUnitQty * (1 - finishReceiptShortRate / 100);
                    var tmpLimitQty = limitQty;
                    var tmpLimitShortQty = limitShortQty;
                    // The limits are scaled by the same unit rate as the quantity; without a rate
                    // they stay in base units.
                    if (tmpConvertNumerator != -1)
                    {
                        tmpLimitQty = tmpConvertNumerator * limitQty;
                        tmpLimitShortQty = tmpConvertNumerator * limitShortQty;
                    }
                    // Because both values are scaled by the same rate, this equals the material's
                    // over rate (5 in the example) apart from decimal rounding; a zero quantity
                    // gives 0 instead of a division.
                    var tmpLimitRatio = unitQty == 0 ? 0 : (tmpLimitQty - unitQty) * 100 / unitQty;

                    // 领料产品的入库上限
                    modelProxy.SetValue("FBaseStockInLimitH", limitQty, i);
                    modelProxy.SetValue("FBaseStockInLimitL", limitShortQty, i);
                    modelProxy.SetValue("FStockInLimitH", tmpLimitQty, i);
                    modelProxy.SetValue("FStockInLimitL", tmpLimitShortQty, i);
                    modelProxy.SetValue("FStockInUlRatio", tmpLimitRatio, i);


                    // The inspection flags are copied from the material record, not from the
                    // master row.
                    modelProxy.SetValue("FCheckProduct", tmpMaterialRelease.GetDynamicObjectItemValue<bool>("FCheckProduct"), i);
                    modelProxy.SetValue("FIsFirstInspect", tmpMaterialRelease.GetDynamicObjectItemValue<bool>("FIsFirstInspect"), i);
                    //首检控制方式
                    modelProxy.SetValue("FFirstQCControlType", tmpMaterialRelease.GetDynamicObjectItemValue<string>("FFirstQCControlType", null), i);
                }
            }
        }

        /// <summary>
        /// 同步主产品字段
        /// </summary>
        private void SyncMasterProductFields(DynamicFormModelProxy modelProxy, int rowIndex)
        {
            //需要同步的字段
            var lstKeys = new List<string>
                {
                    "FPlanStartDate",
                    "FPlanFinishDate",
                    "FStatus",
                    "FMTONO"
                };

            //工程号
            lstKeys.Add("FProjectNo");
            // Order, source bill, sales order and owner fields are synced in addition to the
            // dates, status and MTO number above.
            lstKeys.Add("FRequestOrgId");
            lstKeys.Add("FStockInOrgId");
            lstKeys.Add("FPriority");
            lstKeys.Add("FReqSrc");
            lstKeys.Add("FSrcBillType");
            lstKeys.Add("FSrcBillNo");
            lstKeys.Add("FSrcBillId");
            lstKeys.Add("FSrcBillEntryId");
            lstKeys.Add("FSrcBillEntrySeq");
            lstKeys.Add("FSaleOrderNo");
            lstKeys.Add("FSaleOrderId");
            lstKeys.Add("FSaleOrderEntryId");
            lstKeys.Add("FSaleOrderEntrySeq");
            lstKeys.Add("FInStockOwnerTypeId");
            lstKeys.Add("FInStockOwnerId");
            lstKeys.Add("FPurorgId");

            //SUB 同步供应商，否则同步车间和是否挂起
            if (dctCusPara != null && dctCusPara.ContainsKey("SubSys") && Convert.ToString(dctCusPara["SubSys"]) == "SUB")
            {
                // In the SUB case, the supplier is synced and the workshop and suspend flag are
                // not.
                lstKeys.Add("FPurorgId");
                lstKeys.Add("FSupplierId");
            }
            else
            {
                // In every other case, including when no parameters are given, the workshop and
                // suspend flag are synced instead.
                lstKeys.Add("FWorkShopID");
                lstKeys.Add("FIsSuspend");
            }

            // Plan dates, status and the other keys are copied from the master row to its group.
            SyncMasterProductFieldsExe(lstKeys, modelProxy, rowIndex);
        }

        /// <summary>
        /// 同步主产品字段逐个执行
        /// </summary>
        /// <param name="fieldKeys"></param>
        /// <param name="modelProxy"></param>
        /// <param name="rowIndex"></param>
        private void SyncMasterProductFieldsExe(List<string> fieldKeys, DynamicFormModelProxy modelProxy, int rowIndex)
        {
            // Copies each key from the master row's data object to every other row with the same
            // FGroup. The source is the row object itself, so mode 0 of GetEntityFieldValue reads
            // base data under PropertyName_Id.
            var groupNo = GetValue<int>(modelProxy, "FGroup", rowIndex);
            var rowCount = modelProxy.GetEntryRowCount("FTreeEntity");
            var bomMasterEntity = modelProxy.BusinessInfo.GetEntryEntity("FTreeEntity");
            // Read once; the master row object is the source for every target row.
            var dataEntity = modelProxy.GetEntityDataObject(bomMasterEntity, rowIndex);
            for (int i = 0; i < rowCount; i++)
            {
                if (GetValue<int>(modelProxy, "FGroup", i) == groupNo && i != rowIndex)
                {
                    fieldKeys.ForEach(fieldKey =>
                    {
                        // Fields ignored by the default rule, and base data values that are empty
                        // on the master, leave the target's value unchanged.
                        SetEntityFieldValue(modelProxy, fieldKey, i, dataEntity,0);
                    });
                }
            }
        }

        /// <summary>
        /// 获取新的分组号
        /// </summary>
        /// <returns></returns>
        private int GetNewProductGroupNo(DynamicObjectCollection moDataEntrys)
        {
            int iNum = 0;
            // Max over all rows; a row without a Group value counts as 0.
            iNum = moDataEntrys.Max(o => o.GetDynamicObjectItemValue<int>("Group", 0));
            iNum = iNum + 1;
            return iNum;
        }

        /// <summary>
        ///  是否需要批量赋值
        /// </summary>
        /// <param name="fieldKey">字段标识</param>
        /// <param name="eProductType">来源类型</param>
        /// <returns>是否需要赋值</returns>
        private bool NeedCopyBomLCField(string fieldKey, Enu_ProductType eProductType)
        {
            // Despite the variable's starting value, the result is true only for the listed keys
            // (case-insensitive) and false for every other key. Example: FMaterialId gives true
            // and FQty gives false.
            bool needCopyBomLCField = true;
            if (!fieldKey.Equals("FMaterialId", StringComparison.OrdinalIgnoreCase)
                && !fieldKey.Equals("FBomId", StringComparison.OrdinalIgnoreCase)
                && !fieldKey.Equals("FCostRate", StringComparison.OrdinalIgnoreCase)
                && !fieldKey.Equals("FOperId", StringComparison.OrdinalIgnoreCase)
                && !fieldKey.Equals("FProcessId", StringComparison.OrdinalIgnoreCase)
                && !fieldKey.Equals("FCopyEntryId", StringComparison.OrdinalIgnoreCase)
                && !fieldKey.Equals("FUnitId", StringComparison.OrdinalIgnoreCase)
                && !fieldKey.Equals("FBaseUnitId", StringComparison.OrdinalIgnoreCase)
                && !fieldKey.Equals("FAuxPropId", StringComparison.OrdinalIgnoreCase)
                && !fieldKey.EqualsIgnoreCase("FISBACKFLUSH")
                && !fieldKey.EqualsIgnoreCase("FOutPutOptQueue")
                && !fieldKey.EqualsIgnoreCase("FNOTECOBY")
                )
            {
                needCopyBomLCField = false;
            }

            return needCopyBomLCField;
        }

        /// <summary>
        /// 根据字段Key设置动态表单属性值
        /// </summary>
        /// <param name="modelProxy">模型</param>
        /// <param name="fieldKey">属性名</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="dataEntity">数据包</param>
        /// <param name="targetFromBomCopy">触发类型 ： 0 bom 感应物料   1 bom拷贝</param>
        private void SetEntityFieldValue(DynamicFormModelProxy modelProxy, string fieldKey, int rowIndex, DynamicObject dataEntity, int targetFromBomCopy = 0)
        {
            // Uses the default ignore rule: keys with no field on the form and base-property
            // fields are never written.
            SetEntityFieldValue(
                modelProxy,
                fieldKey,
                rowIndex,
                dataEntity,
                (string param) =>
                {
                    Kingdee.BOS.Core.Metadata.FieldElement.Field field = modelProxy.BusinessInfo.GetField(param);
                    // Base-property fields are skipped, so they are never written here.
                    if (field is BasePropertyField)
                    {
                        return true;
                    }
                    // An unknown key is ignored rather than passed on.
                    return field == null;
                }, targetFromBomCopy);
        }


        /// <summary>
        /// 根据字段Key设置动态表单属性值, 使用忽略规则过滤字段
        /// </summary>
        /// <param name="modelProxy">模型</param>
        /// <param name="fieldKey">属性名</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="dataEntity">数据包</param>
        /// <param name="fieldIgnore">忽略字段规则</param>
        /// <param name="targetFromBomCopy">触发类型 ： 0 bom 感应物料 1 bom拷贝</param>
        private void SetEntityFieldValue(DynamicFormModelProxy modelProxy, string fieldKey, int rowIndex, DynamicObject dataEntity, Func<string, bool> fieldIgnore, int targetFromBomCopy = 0)
        {
            // Ignored keys are neither read nor written.
            if (fieldIgnore(fieldKey))
            {
                return;
            }
            var fieldValue = GetEntityFieldValue<object>(fieldKey, dataEntity, modelProxy.BusinessInfo, targetFromBomCopy);
            var field = modelProxy.BusinessInfo.GetField(fieldKey);
            if (field != null)
            {
                // An empty base data value (null, blank or "0") is not written, so an existing
                // reference is kept. A value such as 5 is written.
                if (field is BaseDataField && IsEmptyValue(fieldValue)) { return; }

                modelProxy.SetValue(fieldKey, fieldValue, rowIndex);
                // After the MTO number is set, the plan mode may clear it again.
                if (fieldKey.EqualsIgnoreCase("FMTONO")) SynMtoToLCByLCPlanMode(modelProxy, fieldKey, rowIndex);
            }
        }

        /// <summary>
        /// 根据领料计划模式同步项目到领料产品
        /// </summary>
        /// <param name="modelProxy"></param>
        /// <param name="fieldKey"></param>
        /// <param name="rowindex"></param>
        private void SynMtoToLCByLCPlanMode(DynamicFormModelProxy modelProxy, string fieldKey, int rowindex)
        {
            // The MTO number of this row is cleared unless the material's plan strategy has a plan
            // mode other than "0".
            var tmpID = GetValue<long>(modelProxy, "FMaterialId", rowindex); //  物料id
            var tmpMaterialMRPStr = AppServiceContext.GetMFGService<IPlanForecastService>().GetMaterialPlanStratgy(this.Context, tmpID);
            if (tmpMaterialMRPStr != null)
            {
                // A missing plan mode counts as "0".
                string tmpMRPPlanMode = tmpMaterialMRPStr["FPLANMODE"] == null ? "0" : tmpMaterialMRPStr["FPLANMODE"].ToString();
                if (tmpMRPPlanMode == "0")
                {
                    modelProxy.SetValue(fieldKey, "", rowindex);
                }
            }
            else
            {
                // With no plan strategy for the material, the MTO number is always cleared.
                modelProxy.SetValue(fieldKey, "", rowindex);
            }
        }

        /// <summary>
        /// 根据字段Key取值
        /// </summary>
        /// <typeparam name="T">取值类型</typeparam>
        /// <param name="fieldKey">字段Key</param>
        /// <param name="dataEntity">数据源</param>
        /// <param name="billBusinessInfo">单据业务对象</param>
        /// <param name="targetFromBomCopy">触发类型 ： 0 bom 感应物料   1 bom拷贝</param>
        /// <returns>字段值</returns>
        private T GetEntityFieldValue<T>(string fieldKey, DynamicObject dataEntity, BusinessInfo billBusinessInfo, int targetFromBomCopy = 0)
        {
            // Maps a form field key to the property name read from the source object; a key with
            // no field or no dynamic property yields default(T).
            Kingdee.BOS.Core.Metadata.FieldElement.Field field = billBusinessInfo.GetField(fieldKey);
            if (field != null && field.DynamicProperty != null)
            {
                var propertyName = field.PropertyName;

                switch (fieldKey)
                {
                    // In copy mode, the product type is read from the record's Type property.
                    case "FProductType":
                        if (targetFromBomCopy == 1)
                        {
                            propertyName = "Type";
                        }
                        break;
                    case "FBomId":
                        // When the source has ISBACKFLUSH set, the BOM id comes from BOMIdCoby_Id
                        // instead of the field's own property.
                        var isBackFlush = dataEntity.GetDynamicObjectItemValue<bool>("ISBACKFLUSH", false);
                        if (isBackFlush) { propertyName = "BOMIdCoby_Id"; };
                        break;
                }

                //bom取值情况
                if (targetFromBomCopy == 0 && field is BaseDataField)
                {
                    // In sync mode, base data is read as its id. For example, a property named
                    // MaterialId is read as MaterialId_Id.
                    propertyName = string.Format("{0}_Id", propertyName);
                }
                return dataEntity.GetDynamicObjectItemValue<T>(propertyName);
            }
            return default(T);
        }

        /// <summary>
        /// 是否为空值
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>空则返回true，否则返回false</returns>
        private bool IsEmptyValue(object value)
        {
            // Example: a long id of 0 prints as "0" and counts as empty, as do null and blank
            // text.
            return value == null || string.IsNullOrWhiteSpace(value.ToString()) || value.ToString() == "0";
        }

        /// <summary>
        /// 从动态表单指定位置取值
        /// </summary>
        /// <typeparam name="T">值类型，键值取值会进行类型转换</typeparam>
        /// <param name="dynamicFormModel">动态表单模型</param>
        /// <param name="fieldKey">字段键值</param>
        /// <param name="iRow">行索引</param>
        /// <param name="defValue">默认值</param>
        /// <param name="entityKey">实体键值，指定时字段键值为该实体的序号或主键字段则直接取对应行的序号或主键值</param>
        /// <returns>键值</returns>
        private T GetValue<T>(IDynamicFormModel dynamicFormModel, string fieldKey, int iRow = -1, T defValue = default(T), string entityKey = null)
        {
            // Any failure, such as a bad cast or a bad row index, returns defValue instead of
            // throwing.
            try
            {
                // The form's primary key is read from the bill's Id, regardless of iRow.
                if (fieldKey.Equals(dynamicFormModel.BusinessInfo.GetForm().PkFieldName, StringComparison.OrdinalIgnoreCase))
                {
                    return (T)Convert.ChangeType(dynamicFormModel.DataObject["Id"], typeof(T));
                }
                EntryEntity entryEntity = null;
                // Sequence and entry primary-key fields are resolved only when entityKey names an
                // entry entity; otherwise they fall through to the normal lookup.
                if (!string.IsNullOrWhiteSpace(entityKey))
                {
                    entryEntity = dynamicFormModel.BusinessInfo.GetEntity(entityKey) as EntryEntity;

                    if (entryEntity != null && fieldKey.Equals(entryEntity.SeqFieldKey, StringComparison.OrdinalIgnoreCase))
                    {
                        DynamicObjectCollection dynamicObjectCollection = (DynamicObjectCollection)dynamicFormModel.DataObject[entryEntity.EntryName];
                        // Returns the row's sequence value read directly from the entry collection
                        // at iRow.
                        return entryEntity.SeqDynamicProperty.GetValue<T>(dynamicObjectCollection[iRow]);
                    }
                    else if (entryEntity != null && fieldKey.Equals(entryEntity.EntryPkFieldName, StringComparison.OrdinalIgnoreCase))
                    {
                        DynamicObjectCollection dynamicObjectCollection = (DynamicObjectCollection)dynamicFormModel.DataObject[entryEntity.EntryName];
                        return (T)Convert.ChangeType(dynamicObjectCollection[iRow]["Id"], typeof(T));
                    }
                }
                // The field is looked up only to tell base data fields apart from other fields.
                Field field = dynamicFormModel.BusinessInfo.GetField(fieldKey);
                object result = dynamicFormModel.GetValue(fieldKey, iRow);
                // A null value returns defValue.
                if (result == null)
                {
                    return defValue;
                }
                // For value types, a base data value is reduced to its Id. For example,
                // GetValue<long> on FMaterialId gives the material id, while
                // GetValue<DynamicObject> returns the object itself.
                if (typeof(T).IsSubclassOf(typeof(ValueType)))
                {
                    if (field is BaseDataField)
                    {
                        return (T)Convert.ChangeType(((DynamicObject)result)["Id"], typeof(T));
                    }
                    return (T)Convert.ChangeType(result, typeof(T));
                }
                // Reference types are returned by a plain cast of the stored value.
                return (T)((object)result);
            }
            catch
            {
                return defValue;
            }
        }
    }
}
