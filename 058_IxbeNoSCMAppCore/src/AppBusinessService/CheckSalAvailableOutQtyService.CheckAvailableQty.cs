/*
 * Checks whether the entry rows of a batch of sales-side bills can be shipped, and throws the
 * KDInteractionException returned by CheckAndReturnErrorMsg when it reports a problem. The bill
 * kind comes from the form id, and branches exist for sales orders, delivery notices, sales
 * outbound bills and direct transfer bills. DoCheckAvailableQty first keeps only the bills whose
 * organization has at least one sales parameter with a control mode other than NONE. It then loads
 * the configured field names and builds a GetInvStockDetailArg for each entry row, skipping rows
 * whose quantity is already covered by locked stock. The remaining rows go into a session temp
 * table, which helper methods in the rest of the partial class merge, fill with awaiting and
 * available quantities, and check; instance fields carry the form id, field names and temp table
 * names between those helpers, and every temp table is dropped before the method returns or
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.App.Core.Util;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>检查销售订单和发货通知单可出数量服务插件</summary>
    public partial class CheckSalAvailableOutQtyService : AbstractAppBusinessService
    {
        /// <summary>
        /// 检查可用数量
        /// </summary>
        /// <param name="e"></param>
        private void DoCheckAvailableQty(AppBusinessServiceArgs e)
        {
            // Stays false unless the caller put an IsOrderChange variable into the operation
            // options; the value is passed on to CheckAndReturnErrorMsg at the end.
            bool isOrderChange = false;
            e.Option.TryGetVariableValue<bool>("IsOrderChange", ref isOrderChange);

            //记录单据标识
            sSrcBill = e.FullBusinessInfo.GetForm().Id;

            // Holds only the bills whose organization has at least one sales parameter row with a
            // control mode other than NONE; every later loop walks this list instead of
            // e.DataEntities.
            List<ExtendedDataEntity> noOrgSystemParamentList = new List<ExtendedDataEntity>();//记录需要校验可出库量的单据数据
            // Declared outside the loop, so after the loop it holds the organization id of the
            // last entity checked, and that value is what GetConfigItems receives.
            long ctrlOrgId = 0;
            IxbeNo.SCM.Contracts.ServiceFactory.GetSaleService(this.uContex);
            IxbeNo.SCM.Contracts.ICommonService commonService = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(this.uContex);
            //查询销售参数中库存组织的对应组织的可出库量控制
            foreach (ExtendedDataEntity item in e.DataEntities)
            {
                DynamicObject dataEntity = item.DataEntity;
                OrgField orgField = e.FullBusinessInfo.MainOrgField;
                DynamicObject ctrlOrg = null;
                string orgName = string.Empty;
                // Uses the business info's main organization field when there is one, otherwise
                // GetOrgFromEntity; a missing organization gives id 0, which is still passed to
                // the parameter query as the string "0".
                ctrlOrg = (null == orgField) ? GetOrgFromEntity(dataEntity) : dataEntity[orgField.PropertyName] as DynamicObject;
                ctrlOrgId = (null == ctrlOrg) ? 0 : Convert.ToInt64(ctrlOrg["Id"]);
                List<DynamicObject> lstSysParameter = commonService.GetSaleSystemParameters(this.uContex, Convert.ToString(ctrlOrgId));

                // An empty or null parameter list drops the bill from the check.
                if (lstSysParameter != null && lstSysParameter.Count > 0)
                {
                    // Example: three parameter rows, all with FCONTROL NONE, give 3 == 3 and the
                    // bill is skipped; if only two are NONE, 3 != 2 and the bill is kept.
                    int conunt = lstSysParameter
                        .Count(p => Convert.ToString(p["FCONTROL"]).Equals("NONE", StringComparison.CurrentCultureIgnoreCase));
                    //因为返回key,value对的时候Key对应的Value只有一个，所以此处判断库存组织数！=不校验类型的数，如果相等则不处理。
                    if (lstSysParameter.Count != conunt)
                    {
                        noOrgSystemParamentList.Add(item);
                    }
                }
            }
            // Nothing to check, so no field names are loaded and no temp tables are created.
            if (noOrgSystemParamentList.Count == 0)
            {
                return;
            }
            // An empty configuration means no fields are defined for the check, so the method ends
            // before touching any row.
            var filterFieldNames = GetConfigItems(e.FullBusinessInfo, commonService, ctrlOrgId);
            if (filterFieldNames.Count == 0)
            {
                return;
            }
            //设置字段参数
            this.SetFieldNameParam(filterFieldNames, e.FullBusinessInfo);
            //获取表单界面属性值
            string stockDirect = string.Empty;
            // Only the first data entity of the argument is inspected; the direction found there
            // applies to the whole batch.
            bool isTransfer = e.DataEntity.DynamicObjectType.Properties.Contains("TransferDirect");
            bool isMoveStock = e.DataEntity.DynamicObjectType.Properties.Contains("StockDirect");
            if (isTransfer || isMoveStock)
            {
                stockDirect = isTransfer ? e.DataEntity["TransferDirect"].ToString() : e.DataEntity["StockDirect"].ToString();
            }
            //直接调拨单//移仓单不需要做这个可发货校验
            bool isMainDirect = !ObjectUtils.IsNullOrEmpty(this.sStockDirect);
            // Leaves without checking when a configured direction exists and the bill's own
            // direction is set but different; a bill with no direction value is still checked.
            if (isMainDirect && (!ObjectUtils.IsNullOrEmpty(stockDirect) && sStockDirect != stockDirect))
            {
                return;
            }
            //创建临时表
            if (this.selfTempTableNameList == null || this.selfTempTableNameList.Count == 0)
            {
                this.CreateTmpTable(e);
            }
            #region 执行检查
            // Set only by CheckAndReturnErrorMsg; staying null means the batch passed.
            KDInteractionException exception = null;
            string billNo = string.Empty;
            string billStatus = string.Empty;
            // Runs across all bills and rows of the batch, never reset per bill, so every row gets
            // a unique key in dicBillInfo, dicArg and dicRowEntity.
            int rowNo = 0;
            // Per-row buffer of the linked order entry ids; it is filled and cleared for each
            // delivery notice row below.
            List<long> lstLockedSOEIds = new List<long>();//记录单据行关联的订单行，主要用于直接关联销售订单的发货通知单
            // Ids are added without de-duplication; the list is cleared once
            // GetInventoryAvaBaseQty has used it.
            List<long> lstUniqueLockedSOIds = new List<long>();
            //开启Session模式
            using (SessionScope scope = new SessionScope())
            {
                #region 依次取出每个单据的数据，逐行校验可出库量
                //创建检查用临时表
                string tmpTable = this.CreateTempTable();
                // Keyed by rowNo; holds the bill number and entry sequence used when the check
                // results are reported.
                Dictionary<int, BillInfo> dicBillInfo = new Dictionary<int, BillInfo>();
                // Caches the parameter list per organization id so repeated organizations in the
                // batch do not query again; only lists that passed the operation filter are
                // stored.
                Dictionary<long, List<DynamicObject>> dicSystemParam = new Dictionary<long, List<DynamicObject>>();//<组织ID, 参数信息>
                //记录每行的检查参数，Key：行序号
                Dictionary<int, GetInvStockDetailArg> dicArg = new Dictionary<int, GetInvStockDetailArg>();
                // Maps rowNo to the parameter row chosen for the bill, so GetSalAwaitBaseQty can
                // read per-row control settings.
                Dictionary<int, DynamicObject> dicRowEntity = new Dictionary<int, DynamicObject>();
                //构建待插入的数据表
                DataTable dtInsert = this.GetInsertTable(tmpTable);
                //依次插入各个表单需要检查的数据
                DynamicObject entity = null;
                // Shared by both passes; the first pass only gathers link ids, the second builds
                // the check rows.
                DynamicObjectCollection entrys = null;
                //收集所有单据行关联的订单分录行
                foreach (ExtendedDataEntity dataEntry in noOrgSystemParamentList)
                {
                    entity = dataEntry.DataEntity;
                    entrys = entity[this.sORMName] as DynamicObjectCollection;
                    foreach (DynamicObject row in entrys)
                    {
                        // Only delivery notices carry links to sales order entries that are looked
                        // up here; for other forms lockedMatInfos stays null.
                        if (sSrcBill == "SAL_DELIVERYNOTICE")
                        {
                            //取单据行中所有关联的订单分录行
                            DynamicObjectCollection colLinks = row["FEntity_Link"] as DynamicObjectCollection;
                            if (colLinks != null && colLinks.Count > 0)
                            {
                                foreach (DynamicObject linkRow in colLinks)
                                {
                                    // Only links whose source table is T_SAL_ORDERENTRY count; SID
                                    // is then the sales order entry id.
                                    if (DynamicObjectUtils.Contains(linkRow, "STableName") && StringUtils.EqualsIgnoreCase(Convert.ToString(linkRow["STableName"]), "T_SAL_ORDERENTRY"))
                                    {
                                        long salOrderEntryId = Convert.ToInt64(linkRow["SID"]);
                                        lstUniqueLockedSOIds.Add(salOrderEntryId);
                                    }
                                }
                            }
                        }
                    }
                }
                //查询关联订单的锁库信息
                DynamicObjectCollection lockedMatInfos = lstUniqueLockedSOIds != null && lstUniqueLockedSOIds.Count > 0 ?
                    GetSaleLockMatForCheckAvailableQty(this.uContex, lstUniqueLockedSOIds) : null;
                foreach (ExtendedDataEntity dataEntry in noOrgSystemParamentList)
                {
                    #region 填充到插入数据表中
                    //取出每个单据数据行
                    entity = dataEntry.DataEntity;
                    //获取单据编码
                    billNo = ObjectUtils.IsNullOrEmpty(this.billNoField.Trim()) ? string.Empty : Convert.ToString(entity[this.billNoField]);
                    //获取状态
                    BillStatusField statusField = e.FullBusinessInfo.GetBillStatusField();
                    // Forms without a status field report an empty status into the temp table.
                    billStatus = statusField != null ? Convert.ToString(entity[statusField.PropertyName]) : string.Empty;
                    DynamicObject materialObj = null;
                    DynamicObject objStock = null;
                    DynamicObject bomObj = null;
                    DynamicObject owner = null;
                    StringBuilder sbRecord = new StringBuilder();
                    entrys = entity[this.sORMName] as DynamicObjectCollection;
                    OrgField orgField = e.FullBusinessInfo.MainOrgField;
                    DynamicObject ctrlOrg = null;//发货库存组织
                    List<DynamicObject> lstSysParameter = null;
                    long entityOrgId = 0;
                    string orgName = string.Empty;
                    // Same organization lookup as the first loop, repeated because only the entity
                    // is kept in the list; orgName is filled from the organization's Name.
                    ctrlOrg = (null == orgField) ? GetOrgFromEntity(entity) : entity[orgField.PropertyName] as DynamicObject;
                    entityOrgId = (null == ctrlOrg) ? 0 : Convert.ToInt64(ctrlOrg["Id"]);
                    if (null != ctrlOrg) { orgName = Convert.ToString(ctrlOrg["Name"]); }
                    // Reuses a cached list; a missing key means either a first visit or an
                    // organization whose parameters failed the filter below, which is queried
                    // again.
                    if (dicSystemParam.ContainsKey(entityOrgId))
                    {
                        dicSystemParam.TryGetValue(entityOrgId, out lstSysParameter);
                    }
                    else
                    {
                        lstSysParameter = commonService.GetSaleSystemParameters(this.uContex, Convert.ToString(entityOrgId));
                        // Keeps the parameters only if at least one row's control time equals the
                        // running operation or has double check set to "1"; otherwise the list
                        // becomes null and the bill is skipped.
                        int doubleCheck = lstSysParameter.Count(p => StringUtils.EqualsIgnoreCase(Convert.ToString(p["FCONTROLTIME"]), e.FormOperation.Operation)
                            || Convert.ToString(p["FEnableDoubleCheck"]) == "1");
                        lstSysParameter = doubleCheck > 0 ? lstSysParameter : null;
                        if (lstSysParameter != null)
                        {
                            dicSystemParam.Add(entityOrgId, lstSysParameter);
                        }
                    }
                    bool setException = false;
                    if (lstSysParameter != null)
                    {
                        int conunt = lstSysParameter
                            .Count(p => Convert.ToString(p["FCONTROL"]).Equals("NONE", StringComparison.CurrentCultureIgnoreCase));
                        // True when every parameter row is NONE, the same rule used to fill
                        // noOrgSystemParamentList.
                        setException = lstSysParameter.Count == conunt;
                    }
                    if (lstSysParameter == null || lstSysParameter.Count == 0 || setException)
                    {
                        // Skipped bills add nothing to any dictionary and do not advance rowNo.
                        continue;
                    }
                    string billFormId = string.Empty;
                    // The sales order form is stored in the parameters under SAL_ORDER, so its id
                    // is mapped before matching FBillFormId; other forms match on sSrcBill as is.
                    if (sSrcBill == "SAL_SaleOrder")
                    {
                        //特殊处理
                        billFormId = "SAL_ORDER";
                    }
                    billFormId = ObjectUtils.IsNullOrEmpty(billFormId) ? sSrcBill : billFormId;
                    // Only the first parameter row for this form is used; when the organization
                    // has none for this form, none of the bill's rows are checked.
                    object firstOrg = lstSysParameter.Where(p => Convert.ToString(p["FBillFormId"]).Equals(billFormId, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                    DynamicObject org = firstOrg as DynamicObject;
                    if (org != null)
                    {
                        //存储物料辅助属性的映射关系<CombineID,AuxPropId>
                        Dictionary<string, long> dicCombineInfoMatch = new Dictionary<string, long>();
                        // Caches stock location lookups for this bill, the same way
                        // dicCombineInfoMatch caches auxiliary property lookups.
                        Dictionary<string, long> dicCombineInfoMatchStockLoc = new Dictionary<string, long>();
                        //记录每行的物料辅助属性的映射关系
                        DynamicObject matAux = null;
                        DynamicObject objStockLoc = null;
                        DynamicObject stockOrgObj = null;
                        // Per bill: order entry id to split lock quantity already given to earlier
                        // rows of this bill, so the same locked stock is not counted twice.
                        Dictionary<long, decimal> dicShortSOENoLockQty = new Dictionary<long, decimal>();
                        //获取单据类型并转换成字符串形式
                        BillTypeField billTypeField = e.FullBusinessInfo.GetBillTypeField();
                        // The bill type id is compared below with a fixed id to switch to the
                        // backup stock fields.
                        DynamicObject typeObj = this.GetValueFromDynamicObjectByPropName<DynamicObject>(entity, billTypeField.PropertyName);
                        string typeObjID = typeObj == null ? "" : Convert.ToString(typeObj["Id"]);
                        #region 单据行循环
                        foreach (DynamicObject row in entrys)
                        {
                            //循环读取单据每行数据
                            rowNo++;
                            GetInvStockDetailArg arg = new GetInvStockDetailArg();
                            //必填项
                            materialObj = ObjectUtils.IsNullOrEmpty(this.sMaterialId.Trim()) ? null : row[this.sMaterialId] as DynamicObject;//物料
                            bomObj = ObjectUtils.IsNullOrEmpty(this.sBom.Trim()) ? null : row[this.sBom] as DynamicObject;//bom
                            // The stock organization is read from the header when the header has
                            // the property, otherwise from the entry row, otherwise it stays null
                            // and StockOrgId becomes 0.
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.sOrgId.Trim()))
                            {
                                bool isPHead = entity.DynamicObjectType.Properties.Contains(this.sOrgId);
                                bool isPEntity = row.DynamicObjectType.Properties.Contains(this.sOrgId);
                                stockOrgObj = isPHead ? entity[this.sOrgId] as DynamicObject :
                                    (isPEntity ? row[this.sOrgId] as DynamicObject : null);//库存组织
                            }

                            // Null when no stock field is configured or the row lacks that
                            // property, in which case GetStockLocId receives no stock object.
                            objStock = (ObjectUtils.IsNullOrEmpty(this.sObjStock) || !row.DynamicObjectType.Properties.Contains(this.sObjStock)) ?
                                null : row[this.sObjStock] as DynamicObject;
                            if (materialObj != null)
                            {
                                #region 设置检查参数
                                // Treats a material as a suite when the first MaterialBase item
                                // has a Suite property equal to "1"; a missing or empty
                                // MaterialBase means not a suite.
                                Func<DynamicObject, bool> fromRow = (material) =>
                                {
                                    bool isSuite = false;
                                    if (material.DynamicObjectType.Properties.Contains("MaterialBase"))
                                    {
                                        DynamicObjectCollection baseCollection = material["MaterialBase"] as DynamicObjectCollection;
                                        if (baseCollection.Any())
                                        {
                                            isSuite = (baseCollection.FirstOrDefault().DynamicObjectType.Properties.Contains("Suite")) && Convert.ToString(baseCollection.FirstOrDefault()["Suite"]) == "1" ? true : false;

                                        }
                                    }
                                    return isSuite;
                                };
                                // Suite rows are skipped entirely; rowNo has already advanced, but
                                // no arg, no bill info and no dicRowEntity entry is written for
                                // them.
                                if (fromRow(materialObj)) continue;
                                long masterId = Convert.ToInt64(materialObj["MsterId"]);
                                arg.MaterialId = Convert.ToInt64(materialObj["Id"]);//物料内码
                                // Set to true when locked stock covers the row's quantity; such a
                                // row is then left out of the inventory check.
                                bool isHaveException = false;//锁库数量是否已满足出库
                                //可发数量
                                decimal baseunitQty = Convert.ToDecimal(row[this.baseunitQty]);
                                decimal invQty = 0;//锁库可用数
                                arg.StockOrgId = ObjectUtils.IsNullOrEmpty(stockOrgObj) ?
                                    0 : Convert.ToInt64(stockOrgObj["Id"]);//库存组织
                                arg.MaterialMasterId = Convert.ToInt64(materialObj["msterID"]);//物料主键
                                arg.StockId = ObjectUtils.IsNullOrEmpty(this.sStock.Trim()) ? 0 : Convert.ToInt64(row[this.sStock]);//仓库

                                objStockLoc = ObjectUtils.IsNullOrEmpty(this.sObjStockLocID) ? null : row[this.sObjStockLocID] as DynamicObject;
                                // The stock object and location object are combined through
                                // GetStockLocId, which uses the per-bill cache.
                                arg.StockLocId = GetStockLocId(this.uContex, objStock, objStockLoc, dicCombineInfoMatchStockLoc);//仓位

                                matAux = ObjectUtils.IsNullOrEmpty(this.sObjAuxPropId.Trim()) ? null : row[this.sObjAuxPropId] as DynamicObject;
                                arg.AuxPropId = GetAuxpropId(this.uContex, materialObj, matAux, dicCombineInfoMatch);//辅助属性
                                string mtoNo = ObjectUtils.IsNullOrEmpty(this.sMtoNo.Trim()) ? string.Empty : Convert.ToString(row[this.sMtoNo]);
                                // Blank tracking numbers become a single space; the lock
                                // comparisons below trim both sides, so a blank value still
                                // matches an empty lock value.
                                arg.MtoNo = ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo) ? " " : mtoNo;//物料跟踪号
                                arg.BomId = bomObj == null ? 0 : Convert.ToInt64(bomObj["msterID"]);//Bom
                                arg.LotId = ObjectUtils.IsNullOrEmpty(this.sLotId.Trim()) ? 0 : Convert.ToInt64(row[this.sLotId]);//批号
                                string lotText = ObjectUtils.IsNullOrEmpty(this.sLot.Trim()) ? string.Empty : Convert.ToString(row[this.sLot]).Trim();
                                // Same single-space rule as the tracking number, for the lot text.
                                arg.LotText = ObjectUtils.IsNullOrEmptyOrWhiteSpace(lotText) ? " " : lotText;//批号文本
                                // Unconfigured date fields become DateTime.MinValue instead of
                                // being read from the row.
                                arg.ProductDate = ObjectUtils.IsNullOrEmpty(this.sProduceDate.Trim()) ? DateTime.MinValue : Convert.ToDateTime(row[this.sProduceDate]);//生产日期
                                arg.ExpiryDate = ObjectUtils.IsNullOrEmpty(this.sExpiryDate.Trim()) ? DateTime.MinValue : Convert.ToDateTime(row[this.sExpiryDate]);//到期日期
                                arg.StockStatusId = ObjectUtils.IsNullOrEmpty(this.sStockStatus.Trim()) ? 0 : Convert.ToInt64(row[this.sStockStatus]);//库存状态
                                arg.OwnerTypeId = ObjectUtils.IsNullOrEmpty(this.sOwnerType.Trim()) ? string.Empty :
                                    (row.DynamicObjectType.Properties.Contains(this.sOwnerType) ? Convert.ToString(row[this.sOwnerType]) : string.Empty);//库存主
                                owner = ObjectUtils.IsNullOrEmpty(this.sOwner) ? null : row[this.sOwner] as DynamicObject;
                                // Prefers the owner's msterID when that property exists, otherwise
                                // its Id; OwnerId is left unset when no owner object is found.
                                if (owner != null)
                                    arg.OwnerId = owner.DynamicObjectType.Properties.Contains("msterID") ? (owner == null ? 0 : Convert.ToInt64(owner["msterID"])) : (owner == null ? 0 : Convert.ToInt64(owner["Id"]));
                                arg.BaseUnitQty = ObjectUtils.IsNullOrEmpty(this.baseunitQty.Trim()) ? 0 :
                                    (row.DynamicObjectType.Properties.Contains(this.baseunitQty) ? Convert.ToDecimal(row[this.baseunitQty]) : 0);
                                // Ties the argument to the row key used in every dictionary and
                                // temp table row.
                                arg.Row = rowNo;

                                //不良品仓库
                                if (typeObjID == "6a0f0eed3859428d901bdc3441384835")
                                {
                                    //存储物料辅助属性的映射关系
                                    Dictionary<string, long> combineInfoMatch = new Dictionary<string, long>();

                                    //退货单据，不良品仓库需要将字段处理至入库仓库中
                                    arg.StockId = GetValueFromDynamicObjectByPropName<long>(row, "BackupStockId_Id");
                                    // For this bill type the stock and location are replaced by
                                    // the row's backup stock fields, with a fresh cache used only
                                    // for this lookup.
                                    var backupStockLoc = GetValueFromDynamicObjectByPropName<DynamicObject>(row, "BackupStockLocId");
                                    var backupStockObj = GetValueFromDynamicObjectByPropName<DynamicObject>(row, "BackupStockId");
                                    arg.StockLocId = GetStockLocId(this.uContex, backupStockObj, backupStockLoc, combineInfoMatch);
                                }
                                #endregion
                                #region 处理关联或直接设置的数量大于0的出库量逻辑
                                // Delivery notice rows linked to sales order entries may be
                                // covered by the order's locked stock minus what other notices
                                // still wait to ship.
                                if (sSrcBill == "SAL_DELIVERYNOTICE")
                                {
                                    //取单据行中所有关联的订单分录行
                                    DynamicObjectCollection colLinks = row["FEntity_Link"] as DynamicObjectCollection;
                                    if (colLinks != null && colLinks.Count > 0)
                                    {
                                        foreach (DynamicObject linkRow in colLinks)
                                        {
                                            if (StringUtils.EqualsIgnoreCase(Convert.ToString(linkRow["STableName"]), "T_SAL_ORDERENTRY"))
                                            {
                                                lstLockedSOEIds.Add(Convert.ToInt64(linkRow["SID"]));
                                            }
                                        }
                                    }
                                    // Needs both some lock data for the batch and at least one
                                    // order link on this row.
                                    if (lockedMatInfos != null && lockedMatInfos.Count > 0 && lstLockedSOEIds.Distinct().Any())
                                    {
                                        long entryId = Convert.ToInt64(row["Id"]);
                                        //其他发货通知单已占用但未出库的数量
                                        string waitSql = string.Format(@"
SELECT TSDNEL.FSID AS FENTRYID, SUM(TSDNEE.FSTOCKBASEQTY)- SUM(TSDNEE.FSTOCKBASESUMOUTQTY) AS FWAITQTY 
FROM T_SAL_DELIVERYNOTICEENTRY_LK TSDNEL
INNER JOIN T_SAL_DELIVERYNOTICEENTRY_E TSDNEE ON TSDNEL.FENTRYID=TSDNEE.FENTRYID
WHERE TSDNEL.FSTABLENAME = 'T_SAL_ORDERENTRY'
AND EXISTS (SELECT {1} 1 FROM TABLE(fn_StrSplit(@LOCKSOEIDS,',',1)) B WHERE B.FID = TSDNEL.FSID)
AND TSDNEE.FENTRYID != {0}
GROUP BY TSDNEL.FSID", entryId, SCMCommonUtil.GetCardinalityString(base.Context, "B", lstLockedSOEIds.Distinct().Count()));
                                        List<SqlParam> paramList = new List<SqlParam>();
                                        // The distinct order entry ids are passed as an integer
                                        // table parameter and split in SQL, instead of being
                                        // formatted into the text.
                                        paramList.Add(new SqlParam("@LOCKSOEIDS", KDDbType.udt_inttable, lstLockedSOEIds.Distinct().ToArray()));
                                        // This query runs once per qualifying row, inside the row
                                        // loop.
                                        DynamicObjectCollection waitQtys = DBUtils.ExecuteDynamicObject(base.Context, waitSql, null, null, CommandType.Text, paramList.ToArray());
                                        foreach (DynamicObject lockMat in lockedMatInfos)
                                        {
                                            long lockMasterId = long.Parse(Convert.ToString(lockMat["FMasterMaterialId"]));
                                            long lockSOEId = long.Parse(Convert.ToString(lockMat["FSOEID"]));
                                            // A lock row applies only when both its master
                                            // material and its order entry match this row.
                                            if (lockMasterId == masterId && lstLockedSOEIds.Contains(lockSOEId))
                                            {
                                                invQty = Convert.ToDecimal(lockMat["FBASELOCKQTY"]);
                                                decimal usedLockQty = 0;
                                                // Missing keys leave usedLockQty at 0, so nothing is
                                                // subtracted for an order entry not yet used by a
                                                // split lock in this bill.
                                                dicShortSOENoLockQty.TryGetValue(lockSOEId, out usedLockQty);
                                                invQty -= usedLockQty;
                                                if (invQty > 0)
                                                {
                                                    // Waiting quantity of other notices for this order
                                                    // entry; 0 when no other notice is linked.
                                                    DynamicObject waitRow = waitQtys.Where(p => Convert.ToInt64(p["FENTRYID"]) == lockSOEId).FirstOrDefault();
                                                    decimal waitQty = waitRow == null ? 0 : Convert.ToDecimal(waitRow["FWAITQTY"]);
                                                    long splitLockEntryId = 0;
                                                    long.TryParse(Convert.ToString(row["SplitLockEntryId"]), out splitLockEntryId);
                                                    // A row tied to a split lock entry uses that entry's
                                                    // locked quantity instead of the whole order lock,
                                                    // but only when the lock's dimensions match the row.
                                                    if (splitLockEntryId > 0)
                                                    {
                                                        //拆分锁库行的锁库信息
                                                        string splitSql = string.Format(@"
SELECT TPRLE.FENTRYID AS FLOCKENTRYID, TSI.FLOT, TPRLE.FLOT_TEXT, TSI.FSTOCKID,TSI.FSTOCKLOCID,TSI.FOWNERTYPEID,TSI.FOWNERID,TSI.FKEEPERTYPEID,TSI.FKEEPERID,
  TSI.FSTOCKSTATUSID,TSI.FAUXPROPID,TSI.FSTOCKUNITID AS FUNITID,TSI.FBASEUNITID,TPRLE.FBASEQTY AS FBASELOCKQTY,TSI.FPRODUCEDATE,TSI.FEXPIRYDATE,
  TSI.FBOMID,TSI.FMTONO,TSI.FPROJECTNO,TSI.FSECUNITID, TPRLE.FSECQTY AS FSECLOCKQTY 
  FROM T_PLN_RESERVELINKENTRY TPRLE
INNER JOIN T_STK_INVENTORY TSI ON TPRLE.FSUPPLYINTERID = TSI.FID AND TPRLE.FSUPPLYFORMID = 'STK_Inventory'
WHERE TPRLE.FENTRYID = {0}", splitLockEntryId);
                                                        // Reads reserve link entries backed by inventory
                                                        // records; only the first result row is compared.
                                                        DynamicObjectCollection splitLocks = DBUtils.ExecuteDynamicObject(base.Context, splitSql, null, null, CommandType.Text, new SqlParam[0]);
                                                        if (splitLocks != null && splitLocks.Count > 0)
                                                        {
                                                            long splitBomId = Convert.ToInt64(splitLocks[0]["FBomId"]);
                                                            string splitMtoNo = Convert.ToString(splitLocks[0]["FMTONO"]).Trim();
                                                            long splitStockId = Convert.ToInt64(splitLocks[0]["FStockId"]);
                                                            long splitStockLocId = Convert.ToInt64(splitLocks[0]["FStockLocId"]);
                                                            long splitLot = Convert.ToInt64(splitLocks[0]["FLot"]);
                                                            string splitLotText = Convert.ToString(splitLocks[0]["FLOT_TEXT"]).Trim();
                                                            long splitAuxPropId = Convert.ToInt64(splitLocks[0]["FAuxpropId"]);
                                                            decimal splitLockQty = Convert.ToDecimal(splitLocks[0]["FBASELOCKQTY"]);
                                                            bool isSplitMatched = false;
                                                            // All six dimensions must agree: BOM, tracking
                                                            // number, stock, stock location, lot text and
                                                            // auxiliary property; the lot id is read but not
                                                            // compared.
                                                            isSplitMatched = arg.BomId == splitBomId && arg.MtoNo.Trim() == splitMtoNo && arg.StockId == splitStockId && arg.StockLocId == splitStockLocId && arg.LotText.Trim() == splitLotText && arg.AuxPropId == splitAuxPropId;
                                                            if (splitLockQty != 0 && isSplitMatched)
                                                            {
                                                                invQty = splitLockQty;
                                                                if (!dicShortSOENoLockQty.ContainsKey(lockSOEId))
                                                                {
                                                                    // Records the split quantity used for this order
                                                                    // entry, so a later row of the same bill linked to
                                                                    // it subtracts this amount first.
                                                                    dicShortSOENoLockQty.Add(lockSOEId, splitLockQty);
                                                                }
                                                                else
                                                                {
                                                                    decimal existQty = 0;
                                                                    dicShortSOENoLockQty.TryGetValue(lockSOEId, out existQty);
                                                                    dicShortSOENoLockQty[lockSOEId] = existQty + splitLockQty;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // Example: lock 100, nothing used, 30 waiting on
                                                    // other notices, row needs 60: 100 - 30 = 70 >= 60,
                                                    // so the row counts as covered and the lock loop
                                                    // stops.
                                                    if (invQty - waitQty >= baseunitQty)
                                                    {
                                                        isHaveException = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Cleared per row so the next row collects only its own links.
                                    lstLockedSOEIds.Clear();
                                }
                                if (isHaveException)
                                {
                                    // Covered rows never reach the temp table; only rows still
                                    // short continue to the inventory check.
                                    continue;
                                }
                                // Outbound rows add up the lock quantities of their source order
                                // entry whose dimensions match the row, starting from invQty,
                                // which is still 0 for this form.
                                if (StringUtils.EqualsIgnoreCase(sSrcBill, "SAL_OUTSTOCK"))
                                {
                                    //记录关联的锁定信息
                                    //分录内码
                                    long lockedSOEntryId = Convert.ToInt64(row["SOEntryId"]);
                                    // Lock details are fetched per row with the row's SOEntryId.
                                    DynamicObjectCollection lockedInvs = GetLockDetails(base.Context, lockedSOEntryId);
                                    if (lockedInvs != null && lockedInvs.Any())
                                    {
                                        foreach (var lockRow in lockedInvs)
                                        {
                                            long bomId = Convert.ToInt64(lockRow["FBomId"]);
                                            string lockMtoNo = Convert.ToString(lockRow["FMTONO"]).Trim();
                                            long stockId = Convert.ToInt64(lockRow["FStockId"]);
                                            long stockLocId = Convert.ToInt64(lockRow["FStockLocId"]);
                                            long lot = Convert.ToInt64(lockRow["FLot"]);
                                            string lockLotText = Convert.ToString(lockRow["FLOT_TEXT"]).Trim();
                                            long auxPropId = Convert.ToInt64(lockRow["FAuxpropId"]);
                                            decimal lockQty = Convert.ToDecimal(lockRow["FBASELOCKQTY"]);
                                            bool isMatched = false;
                                            isMatched = arg.BomId == bomId && arg.MtoNo.Trim() == lockMtoNo && arg.StockId == stockId && arg.StockLocId == stockLocId && arg.LotText.Trim() == lockLotText && arg.AuxPropId == auxPropId;
                                            if (lockQty != 0 && isMatched)
                                            {
                                                invQty += lockQty;
                                            }
                                        }
                                        // Example: two matching locks of 20 and 30 give 50; a row
                                        // needing 50 is covered, a row needing 60 is not and goes
                                        // on with invQty 50.
                                        if (invQty >= baseunitQty)
                                        {
                                            isHaveException = true;
                                        }
                                    }
                                }
                                if (isHaveException)
                                {
                                    continue;
                                }
                                // Direct transfer rows are matched against the row's own source
                                // stock, location, BOM, tracking, lot text and auxiliary property
                                // fields, not against arg.
                                if (StringUtils.EqualsIgnoreCase(sSrcBill, "STK_TransferDirect"))
                                {
                                    //记录关联的锁定信息
                                    //分录内码
                                    long lockedSOEntryId = Convert.ToInt64(row["SOEntryId"]);
                                    DynamicObjectCollection lockedInvs = GetLockDetails(base.Context, lockedSOEntryId);
                                    if (lockedInvs != null && lockedInvs.Any())
                                    {
                                        foreach (var lockRow in lockedInvs)
                                        {
                                            long bomId = Convert.ToInt64(lockRow["FBomId"]);
                                            string lockMtoNo = Convert.ToString(lockRow["FMTONO"]).Trim();
                                            long stockId = Convert.ToInt64(lockRow["FStockId"]);
                                            long stockLocId = Convert.ToInt64(lockRow["FStockLocId"]);
                                            string lockLotText = Convert.ToString(lockRow["FLOT_TEXT"]).Trim();
                                            long auxPropId = Convert.ToInt64(lockRow["FAuxpropId"]);
                                            if (row != null)
                                            {
                                                decimal lockQty = Convert.ToDecimal(lockRow["FBASELOCKQTY"]);
                                                bool isMatched = Convert.ToInt64(row["BOMID_ID"]) == bomId && Convert.ToString(row["MTONO"]).Trim() == lockMtoNo
                                                    && Convert.ToInt64(row["SrcStockId_ID"]) == stockId && Convert.ToInt64(row["SrcStockLocId_Id"]) == stockLocId &&
                                                    Convert.ToString(row["LOT_TEXT"]).Trim() == lockLotText && Convert.ToInt64(row["AuxpropId_Id"]) == auxPropId;
                                                if (lockQty != 0 && isMatched)
                                                {
                                                    invQty += lockQty;
                                                }
                                            }
                                        }
                                    }
                                    // This test runs even when no lock details were found; invQty
                                    // then stays 0, so a row with a positive quantity is not
                                    // covered.
                                    if (invQty >= baseunitQty)
                                    {
                                        isHaveException = true;
                                    }
                                }
                                if (isHaveException)
                                {
                                    continue;
                                }
                                #endregion
                                //记录每行的检查情况
                                dicBillInfo.Add(rowNo, new BillInfo { BillNo = billNo, Seq = Convert.ToInt32(row["Seq"]) });
                                dicArg.Add(rowNo, arg);
                                #region 填充到待插入的表中
                                // invQty carries any locked quantity found for a row that was
                                // still short, so the temp table row keeps the partial coverage.
                                this.InsertTable(dtInsert, arg, billNo, billStatus, dicBillInfo[rowNo].Seq, invQty);
                                #endregion
                            }
                            // Rows without a material reach this point too; they get an entry here
                            // but no argument or temp table row.
                            if (!dicRowEntity.ContainsKey(rowNo))
                            {
                                dicRowEntity.Add(rowNo, org);
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion
                // When every row was skipped or covered, no check runs and exception stays null.
                if (dtInsert.Rows.Count > 0)
                {
                    #region 可出库数量检查
                    //临时表数量大于0则插入数据，判断批量库存是否足够
                    this.InsertTableToDb(dtInsert);
                    this.MergeAndSumBillQty(dtInsert.TableName);
                    this.GetSalAwaitBaseQty(dicArg, dicRowEntity, dtInsert.TableName);
                    this.GetInventoryAvaBaseQty(dicArg, lstUniqueLockedSOIds, lockedMatInfos);
                    // Cleared after the inventory step, the last code in this method that reads
                    // it.
                    lstUniqueLockedSOIds.Clear();

                    //临时表判断
                    if (noOrgSystemParamentList.Count > 0)
                    {
                        // Merges the first self-created temp table into the check table before
                        // CheckAndReturnErrorMsg reads it, so the check sees stock and sales
                        // quantities together.
                        this.MergeStockQtyWithSalQty(selfTempTableNameList[0], tmpTable); //更新临时表数据
                        exception = this.CheckAndReturnErrorMsg(tmpTable, dicSystemParam, isOrderChange);
                    }
                    #endregion
                }

                //删除临时表数据
                IDBService dBService = ServiceHelper.GetService<IDBService>();
                // Both branches drop the same tables and release the same names; the failing
                // branch throws only after cleanup, so no session table or registered name is left
                // behind.
                if (exception != null)
                {
                    // The summary and matching tables are dropped only when their names are set,
                    // because they may not have been created in this run.
                    DBUtils.DropSessionTemplateTable(this.uContex, tmpTable);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.tmpTableForSummaryAvbQTY))
                    {
                        DBUtils.DropSessionTemplateTable(this.uContex, this.tmpTableForSummaryAvbQTY);
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.tmpTableForMatchData))
                    {
                        DBUtils.DropSessionTemplateTable(this.uContex, this.tmpTableForMatchData);
                    }
                    dBService.DeleteTemporaryTableName(this.uContex, selfTempTableNameList.ToArray());
                    selfTempTableNameList.Clear();
                    // Thrown inside the session scope, which is disposed as the exception leaves
                    // the using block.
                    throw exception;
                }
                else
                {
                    DBUtils.DropSessionTemplateTable(this.uContex, tmpTable);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.tmpTableForSummaryAvbQTY))
                    {
                        DBUtils.DropSessionTemplateTable(this.uContex, this.tmpTableForSummaryAvbQTY);
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.tmpTableForMatchData))
                    {
                        DBUtils.DropSessionTemplateTable(this.uContex, this.tmpTableForMatchData);
                    }
                    dBService.DeleteTemporaryTableName(this.uContex, selfTempTableNameList.ToArray());
                    // Emptying the list makes the next call create the helper temp tables again at
                    // the start.
                    selfTempTableNameList.Clear();
                }
            }
            #endregion
        }
    }
}
