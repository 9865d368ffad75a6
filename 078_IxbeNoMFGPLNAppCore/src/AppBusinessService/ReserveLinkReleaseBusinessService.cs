/*
 * Releases reservation links for the rows of a bill when a bill operation runs in batch.
 * DoActionBatch stops unless the MFG_PLNParam switch IsEnableReserve is on, and
 * ReceiveAndCheckInParam must succeed first because it fills the shared fields opFormId, opEntry,
 * srcLinkEntity, billNoField and the service config that every later method reads.
 * CallReleaseService then branches on ReleaseType. For "0" it unlinks or cleans the conversion
 * logs and releases against the bill rows, or against their inventory identity for stock bills.
 * For "1" it only takes rows with no source link, maps them to inventory records, drops qualifying
 * direct transfer rows and releases by outbound stock. ReleaseDelRowReserve then releases rows
 * deleted by a Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DependencyRules;
using IxbeNo.MFG.App.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using Kingdee.BOS.Core.Metadata.BusinessService;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService
{
    /// <summary>
    /// 释放预留关系服务
    /// </summary>
    public class ReserveLinkReleaseBusinessService: AbstractMfgAppBusinessService
    {
        /// <summary>
        /// Form id of the operated bill, set in ReceiveAndCheckInParam. It becomes the FormID of
        /// each release row, is compared with "PLN_PLANORDER" and "STK_TransferDirect", and is
        /// stored in Option as the source form when stock bills are released.
        /// </summary>
        private string opFormId = string.Empty;
        /// <summary>
        /// 执行时机
        /// </summary>
        public override int ActionPoint => 1; 

        /// <summary>
        /// 是否支持执行时机
        /// </summary>
        public override bool SupportActionPoint => false; 

        /// <summary>
        /// 是否进行批量处理
        /// </summary>
        public override bool RequestBatchProcess => true;

        /// <summary>
        /// Service configuration taken from e.FormBusinessService. It supplies the field keys, the
        /// precondition and filter expressions, and the switches that choose the release path.
        /// </summary>
        ReleaseReserveLinkBusinessServiceMeta _serviceConfig;
    
        /// <summary>
        /// Kept so LoadBillData can read the batch's DataEntities later.
        /// </summary>
        AppBusinessServiceArgs _appBusinessServiceArgs;
       
        /// <summary>
        /// Entity that owns the configured material field. Whether it is a head, entry or subentry
        /// decides how GetOperationData collects rows, which key the filter is checked against, and
        /// which table GetDeleteEntryIds reads.
        /// </summary>
        Entity opEntry;        
        /// <summary>
        /// Link entity obtained from opEntry. GetOperationData reads its collection to tell whether
        /// a row has a source bill.
        /// </summary>
        Entity srcLinkEntity;
        /// <summary>
        /// Bill number field of the form; it may be null, and the code checks for that before
        /// reading it.
        /// </summary>
        Field billNoField;

        /// <summary>
        /// 预处理数据
        /// </summary>
        /// <param name="fieldKeys"></param>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            // Adds every field the later steps read, so the loaded data holds them. If the service
            // metadata is not a release config, only the base fields are requested.
            base.PreparePropertys(fieldKeys);
            var serviceConfigData = this.FormBusinessService as ReleaseReserveLinkBusinessServiceMeta;
            if (serviceConfigData == null)
            {
                return;
            }
            //添加需要加载的字段数据
            var needLoad = GetNeedLoadField(serviceConfigData);
            if (!ListUtils.IsEmpty(needLoad))
            {
                fieldKeys.AddRange(needLoad);
            }
            //获取执行条件相关引用的字段
            string preCondition = serviceConfigData.PreCondition;
            string filter = serviceConfigData.Filter;
            List<string> refFields = new List<string>();
            // GetReferenceFields collects the field keys used in the precondition expression. The
            // list is recreated before the filter is parsed, so the filter's keys are added
            // separately rather than re-adding the precondition's keys with them.
            GetReferenceFields(preCondition, ref refFields);
            if (!ListUtils.IsEmpty(refFields))
            {
                fieldKeys.AddRange(refFields);
            }
            refFields = new List<string>();
            GetReferenceFields(filter, ref refFields);
            if (!ListUtils.IsEmpty(refFields))
            {
                fieldKeys.AddRange(refFields);
            }
        }

        /// <summary>
        /// Collects the configured field keys in a fixed order: material, base quantity, source
        /// form, source number, customer, department, employees. Blank settings are skipped so no
        /// empty key is requested, and duplicates are not removed.
        /// </summary>
        private List<string> GetNeedLoadField(ReleaseReserveLinkBusinessServiceMeta metaData)
        {
            List<string> lstFields = new List<string>();
            if (!string.IsNullOrWhiteSpace(metaData.MaterialField))
            {
                lstFields.Add(metaData.MaterialField);
            }
            if (!string.IsNullOrWhiteSpace(metaData.BaseQtyField))
            {
                lstFields.Add(metaData.BaseQtyField);
            }
            if (!string.IsNullOrWhiteSpace(metaData.SrcBillFormIdField))
            {
                lstFields.Add(metaData.SrcBillFormIdField);
            }
            if (!string.IsNullOrWhiteSpace(metaData.SrcBillNoField))
            {
                lstFields.Add(metaData.SrcBillNoField);
            }
            if (!string.IsNullOrWhiteSpace(metaData.CustomerField))
            {
                lstFields.Add(metaData.CustomerField);
            }
            if (!string.IsNullOrWhiteSpace(metaData.DepartmentField))
            {
                lstFields.Add(metaData.DepartmentField);
            }
            if (!string.IsNullOrWhiteSpace(metaData.EmployeesField))
            {
                lstFields.Add(metaData.EmployeesField);
            }
            return lstFields;
        }       

        /// <summary>
        /// 批量执行动作处理入口
        /// </summary>
        /// <param name="e"></param>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            base.DoActionBatch(e);
            // 判断预测预留参数总开关是否开启，未开启则返回
            var reservePara = IxbeNo.MFG.Contracts.MFGServiceFactory.GetService<IxbeNo.MFG.Contracts.ICommonService>(Context).GetSystemProfile<int>(Context, 0L, "MFG_PLNParam", "IsEnableReserve", 0);
            if (Convert.ToInt32(reservePara) == 0)
            {
                return;
            }

            // Must come first: it assigns the fields that CallReleaseService and every helper
            // depend on.
            if (!this.ReceiveAndCheckInParam(e))
            {
                return;
            }
            // Records the caller name in Option so downstream reservation services can tell which
            // service invoked them.
            this.Option.SetVariableValue(PLNCommonUtil.ReserveCallSourceKey, "ReserveLinkReleaseBusinessService");
            this.CallReleaseService();
        }

        /// <summary>
        /// Returns false when the args lack a data entity or business info, or when the configured
        /// material field is not on the form. opFormId and billNoField are assigned before the
        /// material check, so they are set even when false is returned.
        /// </summary>
        private bool ReceiveAndCheckInParam(AppBusinessServiceArgs e)
        {
            if (e.DataEntity == null || e.BusinessInfo == null)
            {
                return false;
            }
            this._appBusinessServiceArgs = e;
            this._serviceConfig = e.FormBusinessService as ReleaseReserveLinkBusinessServiceMeta;

            var sampleMtlField = this.BusinessInfo.GetField(this._serviceConfig.MaterialField);
            var form = this.BusinessInfo.GetForm();
            opFormId = form.Id;
            billNoField = this.BusinessInfo.GetBillNoField();

            if (sampleMtlField == null)
            {
                return false;
            }
            // The material field's entity defines the row granularity of the release, such as one
            // release row per entry row when the field sits on an entry.
            opEntry = sampleMtlField.Entity;
            srcLinkEntity = GetSrcLinkEntity(opEntry);
            return true;
        }
        private void CallReleaseService()
        {
            ReserveLinkService reserveService = new ReserveLinkService();
            // One DynamicObject per data entity in the batch.
            var billDataSet = LoadBillData();
            // Release by bill identity. The rows of the operated bill itself are released.
            if (_serviceConfig.ReleaseType.Equals("0"))// 身份类型如果是单据
            {
                List<ReleaseRowInfo> lstRows = GetReleaseRows(billDataSet);
                // Each ReleaseRowInfo is cast to OriBillInfo for the unlink and clean calls.
                List<OriBillInfo> lstSelectRows = lstRows.Select(p => (OriBillInfo)p).ToList();
                ReserveArgs<OriBillInfo> reserveArgs = new ReserveArgs<OriBillInfo> { SelectRows = lstSelectRows };
                if (_serviceConfig.IsUnConvertToSource)// 释放预留关系时同时反向删除下游单据
                {
                    reserveService.ReserveLinkOnUnConvert(Context, reserveArgs, this.Option);
                }
                else
                {
                    // Conversion logs are cleaned only when no selected row belongs to
                    // PRD_ReturnMtrl. Every row carries opFormId, so in practice this skips the
                    // clean when the operated form is the return bill.
                    if (!reserveArgs.SelectRows.Any(p => StringUtils.EqualsIgnoreCase(p.FormID, "PRD_ReturnMtrl")))// 排除退料单，退料单清理转换关系会清理掉对应的生产订单的生产订单BOM
                    {
                        reserveService.CleanLinkConvertLogByTargetBill(Context, reserveArgs);
                    }
                }

                var releaseArgs = new ReserveReleaseArgs();
                releaseArgs.IsReleaseStrongInv = _serviceConfig.IsReleaseStrongReserve;
                if (!_serviceConfig.IsStockBill)// 选择的释放类型是物料需求单
                {
                    releaseArgs.SelectRows = lstRows;
                }
                else // 选择的释放类型是库存单
                {
                    this.Option.SetVariableValue(PLNCommonUtil.ReserveCallStockBillFormKey, this.opFormId); // 当前释放库存单所来源的单据
                    // 库存单类型的需要转换一下
                    releaseArgs.SelectRows = ConvertBillToInv(lstRows);
                }
                // For plan orders, the flag IsKeepManualReserve is passed through Option to the
                // release call.
                if (StringUtils.EqualsIgnoreCase(this.opFormId, "PLN_PLANORDER"))
                {
                    Option.SetVariableValue("IsKeepManualReserve", true);
                }
                reserveService.ReleaseReserveLink(Context, releaseArgs, Option);
            }
            else if (_serviceConfig.ReleaseType.Equals("1"))// 身份类型为转换（也就是生成下游单据，做完后需要取消上下游生成关系）
            {
                // Passing true keeps only rows without a source bill link, so rows created by
                // conversion from an upstream bill are left alone.
                List<ReleaseRowInfo> lstRows = GetReleaseRows(billDataSet, true);
                if (ListUtils.IsEmpty(lstRows))
                {
                    return;
                }
                List<ConvertRowInfo> lstConvertRows = new List<ConvertRowInfo>();
                // Source and target both describe the same row. The ConvertRowInfo overload of
                // ConvertBillToInv keys its lookup by TargetBillInfo.
                var convertRows = lstRows.Select(p => new ConvertRowInfo()
                {
                    SrcBillInfo = new OriBillInfo(p.FormID, p.InterID, p.EntryID, p.Entrykey) { BillNo = p.BillNo },
                    TargetBillInfo = new OriBillInfo(p.FormID, p.InterID, p.EntryID, p.Entrykey) { BillNo = p.BillNo },
                    CustId = p.CustomerId,
                    DeptId = p.DepartmentId,
                    EmpId = p.EmployeesId,
                    BaseQty = p.BaseQty
                }).ToList();
                lstConvertRows = ConvertBillToInv(convertRows); // 转换下信息
                // 内部调拨单特殊处理，转移比例变动后，生成的物料需求单需要可凑预留关系，请参考ReserveLinkReleaseBusinessService.GetOperationData方法，内部调拨单暂时没有采用转换的方式生成需求
                // 库存单据不需要进入处理
                var lstTransStkRow = GetTransferStockConvertRow(lstConvertRows);
                if (!ListUtils.IsEmpty(lstTransStkRow))
                {
                    // Removes the transfer rows found above from the rows to release.
                    lstConvertRows = lstConvertRows.Except(lstTransStkRow).ToList();
                }
                var releaseArgs = new ReserveArgs<ConvertRowInfo>();
                releaseArgs.SelectRows = lstConvertRows;
                // Returning here, or at the empty check above, also skips ReleaseDelRowReserve for
                // this release type.
                if (ListUtils.IsEmpty(releaseArgs.SelectRows)) return; // 说明当前没有对应的单据
                // 同时操作下释放时机服务的设置
                IxbeNo.MFG.Contracts.MFGServiceFactory.GetService<IReserveLinkService>(this.Context).ReleaseReserveLinkByOutStock(this.Context, releaseArgs, this.Option); // 根据下游单据释放预留
            }
            // Reached for release type "0", for any other ReleaseType value, and for type "1" only
            // when rows remained to release.
            ReleaseDelRowReserve(billDataSet);
        }

        /// <summary>
        /// Releases reservations of rows deleted in a Save, always using the bill identity. It runs
        /// the same unlink or clean step as type "0", but without the PRD_ReturnMtrl exclusion and
        /// without any inventory conversion.
        /// </summary>
        private void ReleaseDelRowReserve(DynamicObject[] billDataSet)
        {
            if (ListUtils.IsEmpty(billDataSet))
            {
                return;
            }
            List<ReleaseRowInfo> lstRows = GetReleaseRowsbyDelRows(billDataSet);
            if (ListUtils.IsEmpty(lstRows))
            {
                return;
            }
            ReserveLinkService reserveService = new ReserveLinkService();
            List<OriBillInfo> lstSelectRows = lstRows.Select(p => (OriBillInfo)p).ToList();
            ReserveArgs<OriBillInfo> reserveArgs = new ReserveArgs<OriBillInfo> { SelectRows = lstSelectRows };
            if (_serviceConfig.IsUnConvertToSource)// 释放预留关系时同时反向删除下游单据
            {
                reserveService.ReserveLinkOnUnConvert(Context, reserveArgs, this.Option);
            }
            else
            {
                reserveService.CleanLinkConvertLogByTargetBill(Context, reserveArgs);
            }
            var releaseArgs = new ReserveReleaseArgs();
            releaseArgs.IsReleaseStrongInv = _serviceConfig.IsReleaseStrongReserve;
            releaseArgs.SelectRows = lstRows;
            reserveService.ReleaseReserveLink(Context, releaseArgs, Option);
        }
        /// <summary>
        /// Selects the convert rows whose source entry id appears in the transfer-to-stock entry
        /// list returned by ReserveDataService. It returns an empty list when the form is not a
        /// direct transfer, when there are no rows, when the organization check fails, or when the
        /// service finds no such entries.
        /// </summary>
        private List<ConvertRowInfo> GetTransferStockConvertRow(List<ConvertRowInfo> lstConvertRows)
        {
            List<ConvertRowInfo> lstTransStkRow = new List<ConvertRowInfo>();
            if (!StringUtils.EqualsIgnoreCase(opFormId, "STK_TransferDirect") || ListUtils.IsEmpty(lstConvertRows))
            {
                return lstTransStkRow;
            }
            // Uses organization id 0 when the context has no current organization. The constant 2
            // is passed through as given.
            if (!AppServiceContext.SCGaldeRo.IsUpdateStockPointApprove(Context, ObjectUtils.IsNullOrEmpty(Context.CurrentOrganizationInfo) ? 0 : Context.CurrentOrganizationInfo.ID, 2))
            {
                return lstTransStkRow;
            }

            List<long> lstEntryIds = lstConvertRows.Select(p => Convert.ToInt64(p.SrcBillInfo.EntryID)).ToList();
            var reserveSrv = new ReserveDataService(Context);
            var isTransferStock = reserveSrv.GetIsCanMrpPlanTransferStockEntyId(lstEntryIds); // 调拨转库存的申请单分录
            if (ListUtils.IsEmpty(isTransferStock))
            {
                return lstTransStkRow;
            }

            foreach (var row in lstConvertRows)
            {
                if (isTransferStock.Contains(row.SrcBillInfo.EntryID))
                {
                    lstTransStkRow.Add(row);
                }
            }
            return lstTransStkRow;
        }
        #region 根据转换释放预留的逻辑
        /// <summary>
        /// Maps bill rows to inventory identity using the update records stored under the Option
        /// variable OperationId. Records are grouped by FSOURENTRYID. A row is looked up by InterID
        /// when opEntry is the head, otherwise by EntryID, and takes the first record whose
        /// FSOURENTITYKEY equals opEntry.Key and whose FUPDATEBASEQTY is below zero. Example: row
        /// EntryID "1001" matches a record with quantity -5 and FINVENTORYID "X"; the row then
        /// becomes FormID STK_Inventory, InterID "X", with empty EntryID and BillNo.
        /// </summary>
        private List<ReleaseRowInfo> ConvertBillToInv(IEnumerable<ReleaseRowInfo> billRows)
        {
            List<ReleaseRowInfo> lstRows = new List<ReleaseRowInfo>();
            var reserveSrv = new ReserveDataService(Context);
            // 库存单按照如下逻辑进行处理
            DynamicObject invObj = null;
            IGrouping<string, DynamicObject> lstInv = null;
            string operationId = "";
            Option.TryGetVariableValue("OperationId", out operationId);
            if (string.IsNullOrWhiteSpace(operationId))
            {
                return lstRows;
            }
            // 这时为还未转换记录预留关系而转换或保存，根据id参数获取之前创建的预留记录，根据该记录来更新实物id和单据信息（它有更新库存单信息，以前携带的都是来源单据信息，只有走到这个地方的时候，它才更新为库存单，这样释放预留关系的时候，才可以删除当前生成的预留关系）
            var updInfos = reserveSrv.GetInventoryUpdateInfo(operationId);
            if (ListUtils.IsEmpty(updInfos))
            {
                return lstRows;
            }
            // Grouping first makes each dictionary key unique, so ToDictionary cannot fail on
            // repeated source entry ids.
            var savUpdInfos = updInfos.GroupBy(p => p["FSOURENTRYID"].ToString()).ToDictionary(d => d.Key, d => d);
            foreach (var row in billRows)// 转换为库存单的身份
            {   
                invObj = null;
                lstInv = null;

                if (opEntry is HeadEntity)
                {
                    savUpdInfos.TryGetValue(row.InterID, out lstInv);
                    if (ListUtils.IsEmpty(lstInv))
                    {
                        continue;
                    }
                    // A record whose FUPDATEBASEQTY is missing reads as 0 and is excluded, because
                    // only negative quantities qualify.
                    invObj = lstInv.Where(p => StringUtils.EqualsIgnoreCase(p["FSOURENTITYKEY"].ToString(), opEntry.Key) && p.GetDynamicObjectItemValue("FUPDATEBASEQTY", 0M) < 0).FirstOrDefault();
                }
                else
                {
                    savUpdInfos.TryGetValue(row.EntryID, out lstInv);
                    if (ListUtils.IsEmpty(lstInv))
                    {
                        continue;
                    }
                    invObj = lstInv.Where(p => StringUtils.EqualsIgnoreCase(p["FSOURENTITYKEY"].ToString(), opEntry.Key) && p.GetDynamicObjectItemValue("FUPDATEBASEQTY", 0M) < 0).FirstOrDefault();
                }                
                // Row objects are changed in place and then added. Rows without a qualifying
                // record are left out of the result.
                if (invObj != null)
                {
                    row.FormID = "STK_Inventory";
                    row.InterID = invObj["FINVENTORYID"].ToString();
                    row.EntryID = "";
                    row.BillNo = "";
                    lstRows.Add(row);
                }
            }
            return lstRows;
        }
        /// <summary>
        /// Same lookup as the ReleaseRowInfo overload, keyed by TargetBillInfo. Here only
        /// InventoryInfo is rewritten and the target bill stays intact.
        /// </summary>
        private List<ConvertRowInfo> ConvertBillToInv(IEnumerable<ConvertRowInfo> billRows)
        {
            List<ConvertRowInfo> lstRows = new List<ConvertRowInfo>();
            var reserveSrv = new ReserveDataService(Context);
            // 库存单按照如下逻辑进行处理
            DynamicObject invObj = null;
            IGrouping<string, DynamicObject> lstInv = null;
            string operationId = "";
            Option.TryGetVariableValue("OperationId", out operationId);
            if (string.IsNullOrWhiteSpace(operationId))
            {
                return lstRows;
            }
            // 这时为还未转换记录预留关系而转换或保存，根据id参数获取之前创建的预留记录，根据该记录来更新实物id和单据信息（它有更新库存单信息，以前携带的都是来源单据信息，只有走到这个地方的时候，它才更新为库存单，这样释放预留关系的时候，才可以删除当前生成的预留关系）
            var updInfos = reserveSrv.GetInventoryUpdateInfo(operationId);
            if (ListUtils.IsEmpty(updInfos))
            {
                return lstRows;
            }
            var savUpdInfos = updInfos.GroupBy(p => p["FSOURENTRYID"].ToString()).ToDictionary(d => d.Key, d => d);
            foreach (var row in billRows)// 转换为库存单的身份
            {
                invObj = null;
                lstInv = null;
                if (opEntry is HeadEntity)
                {
                    savUpdInfos.TryGetValue(row.TargetBillInfo.InterID, out lstInv);
                    if (ListUtils.IsEmpty(lstInv))
                    {
                        continue;
                    }
                    invObj = lstInv.Where(p => StringUtils.EqualsIgnoreCase(p["FSOURENTITYKEY"].ToString(), opEntry.Key) && p.GetDynamicObjectItemValue("FUPDATEBASEQTY", 0M) < 0).FirstOrDefault();
                }
                else
                {
                    savUpdInfos.TryGetValue(row.TargetBillInfo.EntryID, out lstInv);
                    if (ListUtils.IsEmpty(lstInv))
                    {
                        continue;
                    }
                    invObj = lstInv.Where(p => StringUtils.EqualsIgnoreCase(p["FSOURENTITYKEY"].ToString(), opEntry.Key) && p.GetDynamicObjectItemValue("FUPDATEBASEQTY", 0M) < 0).FirstOrDefault();

                }
                if (invObj != null)
                {
                    row.InventoryInfo.FormID = "STK_Inventory";
                    row.InventoryInfo.InterID = invObj["FINVENTORYID"].ToString();
                    row.InventoryInfo.EntryID = "";
                    row.InventoryInfo.BillNo = "";
                    // Also takes the supply organization from the record's FSTOCKORGID.
                    row.SupplyOrgId = Convert.ToInt64(invObj["FSTOCKORGID"]);// 更新一下货主对应的内容
                    lstRows.Add(row);
                }
            }
            return lstRows;
        }
        #endregion


        /// <summary>
        /// Builds release rows for all bills. The precondition is checked once per bill against
        /// "FBillHead" and the filter once per collected row against opEntry. A blank expression
        /// passes everything. Customer, department and employee ids fall back to 0 when the field
        /// value is null.
        /// </summary>
        private List<ReleaseRowInfo> GetReleaseRows(DynamicObject[] billDataSet, bool isOnlyHasNoSrc = false)
        {
            // 获取执行条件
            string preCondition = this._serviceConfig.PreCondition;
            string filter = this._serviceConfig.Filter;
            
            Field customerField = null;
            Field departmentField = null;
            Field employeesField = null;

            List<ReleaseRowInfo> lstRows = new List<ReleaseRowInfo>();

            if (!string.IsNullOrWhiteSpace(_serviceConfig.CustomerField))
            {
                customerField = BusinessInfo.GetField(_serviceConfig.CustomerField);
            }
            if (!string.IsNullOrWhiteSpace(_serviceConfig.DepartmentField))
            {
                departmentField = BusinessInfo.GetField(_serviceConfig.DepartmentField);
            }
            if (!string.IsNullOrWhiteSpace(_serviceConfig.EmployeesField))
            {
                employeesField = BusinessInfo.GetField(_serviceConfig.EmployeesField);
            }
            foreach (var billData in billDataSet)
            {
                // 校验使用FBillHead，因为预留需求无法用到单据体的明细字段
                if (string.IsNullOrWhiteSpace(preCondition) || base.ValidateFilterExpression(billData, preCondition, "FBillHead"))
                {
                    var billNoRow = billNoField;
                    var lstData = GetOperationData(billData, isOnlyHasNoSrc);
                    foreach (var tmpData in lstData)
                    {
                        if (string.IsNullOrWhiteSpace(filter) || base.ValidateFilterExpression(tmpData, filter, opEntry.Key))
                        {
                            // Wraps the row so GetFieldSimpleValue can read field values by key
                            // from it.
                            var tmpRow = new BOSDynamicRow(tmpData, opEntry.Key, base.BusinessInfo);
                            ReleaseRowInfo release = new ReleaseRowInfo();
                            release.FormID = opFormId;
                            release.InterID = billData["Id"].ToString();
                            release.Entrykey = opEntry.Key;
                            if (billNoField != null)
                            {
                                // billNoRow holds the same field, so the value read through its
                                // DynamicProperty below is the one BillNo keeps.
                                release.BillNo = billData[billNoField.PropertyName].ToString();
                            }
                            if (billNoRow != null)
                            {
                                release.BillNo = billNoRow.DynamicProperty.GetValue<string>(billData);
                            }
                            // EntryID is set only for entry-type entities. Head rows keep the
                            // default EntryID.
                            if (opEntry is EntryEntity)
                            {
                                release.EntryID = DataEntityExtend.GetDynamicObjectItemValue<string>(tmpData, "Id", "");
                            }
                            if (customerField != null)
                            {
                                var tmpFvalue = tmpRow.GetFieldSimpleValue(customerField.Key);
                                release.CustomerId = tmpFvalue == null ? 0 : Convert.ToInt64(tmpFvalue);
                            }
                            if (departmentField != null)
                            {
                                var tmpFvalue = tmpRow.GetFieldSimpleValue(departmentField.Key);
                                release.DepartmentId = tmpFvalue == null ? 0 : Convert.ToInt64(tmpFvalue);
                            }
                            if (employeesField != null)
                            {
                                var tmpFvalue = tmpRow.GetFieldSimpleValue(employeesField.Key);
                                release.EmployeesId = tmpFvalue == null ? 0 : Convert.ToInt64(tmpFvalue);
                            }
                            // The base quantity field is looked up again for each row, and its
                            // value is converted to decimal.
                            var baseQtyFieldInfo = base.BusinessInfo.GetField(this._serviceConfig.BaseQtyField);
                            release.BaseQty = Convert.ToDecimal(tmpRow.GetFieldSimpleValue(baseQtyFieldInfo.Key));
                            lstRows.Add(release);
                        }
                    }
                }
            }
            return lstRows;
        }

        /// <summary>
        /// 获取操作数据
        /// 因为数据可能包括单据体数据，此时需要双层循环才能拿到单据头和单据体数据
        /// </summary>
        /// <param name="billData"></param>
        /// <returns></returns>
        private List<DynamicObject> GetOperationData(DynamicObject billData, bool isOnlyHasNoSrc = false)
        {
            // Collects the rows of opEntry. For a subentry, the child collections of every parent
            // entry row are flattened. For an entry, the bill's collection is used. For the head,
            // the bill object itself is the only row.
            List<DynamicObject> lstData = new List<DynamicObject>();
            List<DynamicObject> lstSrc = new List<DynamicObject>();
            DynamicObjectCollection srcCol = null;
            if (opEntry is SubEntryEntity)
            {
                // 特跳关系的处理方式，为参考单位换算转换关系的处理方法
                var parentEntity = (opEntry as SubEntryEntity).ParentEntity;
                var lstParentData = (billData[parentEntity.DynamicProperty.Name] as DynamicObjectCollection).ToList();
                foreach (var tmpData in lstParentData)
                {
                    var fields = tmpData[opEntry.DynamicProperty.Name] as DynamicObjectCollection;
                    if (!ListUtils.IsEmpty(fields))
                    {
                        lstSrc.AddRange(fields.ToList());
                    }
                }
            }
            else if (opEntry is EntryEntity)
            {
                lstSrc = (billData[opEntry.DynamicProperty.Name] as DynamicObjectCollection).ToList();
            }
            else
            {
                lstSrc.Add(billData);
            }
            // When set, a row is kept if its link collection is empty or absent, or if none of its
            // link records has SBillId above 0. For example, a row whose links all have SBillId 0
            // is kept, while a row with one link of SBillId 5 is dropped.
            if (isOnlyHasNoSrc)
            {
                // 获取存在源单行标识的数据
                foreach (var tmpData in lstSrc)
                {
                    srcCol = null;
                    if (srcLinkEntity != null)
                    {
                        srcCol = tmpData.GetDynamicObjectItemValue(srcLinkEntity.DynamicProperty.Name, null as DynamicObjectCollection);
                    }
                    if (ListUtils.IsEmpty(srcCol))
                    {
                        lstData.Add(tmpData);
                    }
                    else
                    {
                        var tmpLst = srcCol.Where(p => p.GetDynamicObjectItemValue("SBillId", 0L) > 0).ToList();
                        if (ListUtils.IsEmpty(tmpLst))
                        {
                            lstData.Add(tmpData);
                        }
                    }
                }
            }
            else
            {
                lstData = lstSrc.ToList();
            }
            return lstData;
        }

        /// <summary>
        /// Produces rows only when the current operation is Save; any other or blank operation
        /// yields an empty list.
        /// </summary>
        private List<ReleaseRowInfo> GetReleaseRowsbyDelRows(DynamicObject[] billDataSet)
        {
            List<ReleaseRowInfo> lstRows = new List<ReleaseRowInfo>();
            if (FormOperation == null)
            {
                return lstRows;
            }
            if (string.IsNullOrWhiteSpace(FormOperation.Operation))
            {
                return lstRows;
            }
            if (!StringUtils.EqualsIgnoreCase(FormOperation.Operation, "Save"))
            {
                return lstRows;
            }
            List<long> lstDelIds;
            foreach (var billData in billDataSet)
            {
                // Each bill is passed on its own, so every deleted id is paired with that bill's
                // Id and bill number.
                lstDelIds = GetDeleteEntryIds(new List<DynamicObject> { billData });
                if (!ListUtils.IsEmpty(lstDelIds))
                {
                    foreach (var id in lstDelIds)
                    {
                        ReleaseRowInfo release = new ReleaseRowInfo();
                        release.FormID = opFormId;
                        release.InterID = billData["Id"].ToString();
                        release.Entrykey = opEntry.Key;
                        if (billNoField != null)
                        {
                            release.BillNo = billData[billNoField.PropertyName].ToString();
                        }
                        if (opEntry is EntryEntity)
                        {
                            // Deleted ids become EntryID only for entry-type entities; head rows
                            // keep the default.
                            release.EntryID = id.ToString();
                        }
                        lstRows.Add(release);
                    }
                }
            }
            return lstRows;
        }

        /// <summary>
        /// 获取被删除的数据内码
        /// 这个逻辑在单据类型为库存单的时候无法用得上
        /// </summary>
        /// <param name="lstUpdateSave"></param>
        /// <returns></returns>        
        private List<long> GetDeleteEntryIds(IEnumerable<DynamicObject> lstUpdateSave)
        {
            // 执行保存操作前，第一件要做的就是让单据认识到要保存的所有的数据情况
            // 利用GetDynamicObjectType();来调用引擎，来计算出哪些数据呗增删改查
            Kingdee.BOS.Orm.Drivers.ISaveDataSet saveModelDataSet = MFGDataManagerUtil.GetSaveDataSet(Context, lstUpdateSave, this.BusinessInfo.GetDynamicObjectType(), false);
            var deleteRows = saveModelDataSet.Tables[opEntry.TableName].DeleteRows;
            if (ListUtils.IsEmpty(deleteRows))
            {
                return null;
            }
            return deleteRows.Select(w => Convert.ToInt64(w.Oid)).ToList();
        }
        private DynamicObject[] LoadBillData()
        {
            // One bill object per data entity in the batch args.
            return _appBusinessServiceArgs.DataEntities.Select(p => p.DataEntity).ToArray();
        }
    }
}
