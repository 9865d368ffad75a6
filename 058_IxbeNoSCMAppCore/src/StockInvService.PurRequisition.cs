/*
 * Builds unsaved purchase requisition bill objects from inventory outlook rows. Rows are grouped
 * by application organization; organizations outside the user's permitted set are reported by name
 * and skipped. The remaining rows are split again by FErpClsID, and each split becomes bills of
 * its own bill type. Each row becomes a ReqEntry line whose purchase organization, supplier and
 * purchaser come from the row's organization fields and business relationships, and whose
 * auxiliary property is rebuilt from the material's default values. Price arguments build up per
 * bill and are priced in one price-service call when the bill reaches 2000 lines or its group
 * ends; amounts and the header total are then written, and the bill is added to the returned list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Contracts;
using IxbeNo.Core.SCM.PUR;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    public partial class StockInvService : IStockInvService
    {
        #region 库存展望页面，生成采购申请单
        /// <summary>
        /// 生成采购申请单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lNoPreOrgs">未有权限返回结果</param>
        private List<DynamicObject> CreatePurRequisition(Context ctx, DynamicObjectCollection dataCollection, ref List<string> lNoPreOrgs)
        {
            // Loaded once at the start and shared by every bill built in this call, including the
            // extra bills created when a group passes 2000 lines.
            FormMetadata reqMeta = null;
            //按照组织分类
            var showDic = dataCollection.GroupBy(p => Convert.ToInt64(p["FAPPLICATIONORGID"]),
                                                 p => p).ToDictionary(p => p.Key);
            // Holds finished bills across all organizations and classes; a bill is added only
            // after its price call has run and its total is written.
            List<DynamicObject> lstObj = new List<DynamicObject>();
            List<long> lPreOrgIds = new List<long>();
            // Declared outside the loops because the 2000-line split replaces both mid-loop.
            // reqEntrys must always be the ReqEntry collection of the current reqBillObj, or new
            // lines would land on a bill already added to lstObj.
            DynamicObject reqBillObj;
            DynamicObjectCollection reqEntrys;
            //采购申请单
            var service = ServiceFactory.GetService<IMetaDataService>(ctx);
            reqMeta = (FormMetadata)service.Load(ctx, "PUR_Requisition", true);

            var perService = ServiceHelper.GetService<IPermissionService>();
            // Org ids for which the user holds the given permission item on PUR_Requisition; the
            // loop below tests each application organization against this list.
            var lPrepareOrg = perService.GetPermissionOrg(ctx, new BusinessObject() { Id = "PUR_Requisition" }, "fce8b1aca2144beeb3c6655eaf78bc34");

            var orgService = ServiceHelper.GetService<IOrganizationService>();

            var dbService = ServiceHelper.GetService<IDBService>();

            var flexService = ServiceHelper.GetService<IFlexService>();
            var priceService = ServiceHelper.GetService<IPriceService>();

            // Server time is read once, so every bill and line built in one call shares the same
            // application, create and modify time.
            DateTime dTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            // The custom price field configuration is read once for the requisition form; a null
            // result sends every line to the branch that sets all custom price arguments to zero
            // or empty.
            var purCustomPriceCom = new PurCustomPriceCom();
            //获取采购申请单自定义价格字段配置
            var purCustomPriceCfg =
                purCustomPriceCom.GetPurCustomPriceCfg(reqMeta.BusinessInfo, "FApproveQty");

            // One pass per distinct application organization. Convert.ToInt64 turns a null
            // FAPPLICATIONORGID into 0, so such rows group under organization 0.
            foreach (var keyVar in showDic.Keys)
            {
                //报错没有组织权限
                if (!lPrepareOrg.Contains(keyVar))
                {
                    // The organization's name is recorded for the caller and its rows are dropped,
                    // so one organization without permission does not stop bills for the others.
                    lNoPreOrgs.Add(orgService.ReadOrgInfoByOrgId(ctx, keyVar).Name.ToString());
                    continue;
                }
                // Convert.ToString turns a null FErpClsID into an empty string, which falls to the
                // default Material bill type in the switch below.
                var classifyDic = showDic[keyVar].GroupBy(p => Convert.ToString(p["FErpClsID"]),
                                                          p => p).ToDictionary(p => p.Key);

                // The three relationship lookups run once per organization and are reused for
                // every line. The first element of arrayPur is the fallback purchase organization,
                // arrayMatPur is only checked for membership, and the first element of
                // arrayReceive overrides each row's receive organization.
                var arrayPur = orgService.GetOrgByBizRelationship(ctx, keyVar, 104L, true, true);
                var arrayMatPur = orgService.GetOrgByBizRelationship(ctx, keyVar, 104L, true, false);
                var arrayReceive = orgService.GetOrgByBizRelationship(ctx, keyVar, 112L, true, true);

                //是否启用跨组织采购
                bool bIsEnableOffsetPur = CommonService.IsExistBizRelationship(ctx, 104L);

                //生成采购申请单
                foreach (var erpClsKey in classifyDic.Keys)
                {
                    //按照相同组织把数据插值到Dynamic单据体
                    reqBillObj = new DynamicObject(reqMeta.BusinessInfo.GetDynamicObjectType());
                    // The header set here is repeated field by field at the 2000-line split below;
                    // a header field added in one place must also be added in the other.
                    reqEntrys = reqBillObj["ReqEntry"] as DynamicObjectCollection;
                    DateTime billDate = dTime;
                    DateTime dt = dTime.Date;
                    //设置单据头
                    reqBillObj["DocumentStatus"] = "Z";//单据状态，保存状态
                    reqBillObj["FFormId"] = "PUR_Requisition";//单据标识
                    reqBillObj["ApplicationOrgId_Id"] = keyVar;//申请组织
                    //本位币
                    CommonService comgaldeRo = new CommonService();
                    // When no default currency is found, CurrencyId and ExchangeTypeId are not
                    // set. Their unset values still feed priceArgs.CurrencyId for every line.
                    Dictionary<string, object> locCur = comgaldeRo.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, keyVar);
                    if (locCur != null)
                    {
                        reqBillObj["CurrencyId_Id"] = Convert.ToInt64(locCur["FCyForID"]);
                        reqBillObj["ExchangeTypeId_Id"] = Convert.ToInt64(locCur["FRateType"]);
                    }
                    reqBillObj["ApplicationDate"] = billDate;//申请日期
                    reqBillObj["CreateDate"] = billDate;
                    reqBillObj["ModifyDate"] = billDate;
                    reqBillObj["CreatorId_Id"] = ctx.UserId;
                    reqBillObj["ModifierId_Id"] = ctx.UserId;
                    reqBillObj["CloseStatus"] = "A";//业务关闭状态
                    reqBillObj["CancelStatus"] = "A";//作废状态
                    reqBillObj["FISPRICEEXCLUDETAX"] = true;//单价是否不含税
                    //从员工表中取员工部门和员工
                    long lStaffId = 0;
                    long lDeptId = 0;
                    // Only the first staff record is used. With no match, applicant and department
                    // stay 0. These values are kept and reused for split bills without a new
                    // lookup.
                    DynamicObjectCollection collection = comgaldeRo.GetUserStaffMsgInUseOrg(ctx, ctx.UserId, keyVar);
                    if (collection != null && collection.Count > 0)
                    {
                        DynamicObject dynObj = collection.FirstOrDefault();
                        lStaffId = Convert.ToInt64(dynObj["FSTAFFID"]);
                        lDeptId = Convert.ToInt64(dynObj["FDEPTID"]);
                    }
                    reqBillObj["ApplicantId_Id"] = lStaffId;
                    reqBillObj["ApplicationDeptId_Id"] = lDeptId;
                    // "10" and "11" pick the Property and Expense bill types; any other key,
                    // including an empty one, gets Material. The same switch is repeated at the
                    // split and must stay in step.
                    switch (erpClsKey)
                    {
                        case "10":
                            //固定资产
                            reqBillObj["BillTypeID_Id"] = "60d2460b0e5742d58432f70a06f193b6";
                            reqBillObj["RequestType"] = "Property";
                            break;
                        case "11":
                            //费用
                            reqBillObj["BillTypeID_Id"] = "03c6c047c65c4a17a792f85dcf3cabec";
                            reqBillObj["RequestType"] = "Expense";
                            break;
                        default:
                            reqBillObj["BillTypeID_Id"] = "93591469feb54ca2b08eb635f8b79de3";
                            reqBillObj["RequestType"] = "Material";
                            break;
                    }

                    var dataclassify = classifyDic[erpClsKey];             
                    // One-based line number within the current bill. It becomes both Seq and
                    // priceArgs.Row, and price results are mapped back to entries by Row - 1. It
                    // resets to 1 when a bill is split.
                    int rows = 1;//初始行号
                    //计算价格
                    PurPriceArgsPackage priceArgsPackage = new PurPriceArgsPackage()
                    {
                        BusinessType = "InvalidBusinessType",
                        IsIgnoreBusinessType = true,
                        HeadPriceListId = 0,
                    };

                    //按照每单计算价格，最后统一核价

                    int rowCount;
                    // rowCount lives outside the loop because its final value, the number of rows
                    // in the group, decides below whether a last partial bill still needs pricing.
                    for (rowCount = 0; rowCount < dataclassify.ToArray().Count(); rowCount++)
                    {
                        var data = dataclassify.ToArray()[rowCount];
                        //整理数据到单据体
                        DynamicObject reqRow = new DynamicObject(reqEntrys.DynamicCollectionItemPropertyType);
                        reqRow["MaterialId_Id"] = Convert.ToInt64(data["FMATERIALID"]);
                        reqRow["MaterialDesc"] = Convert.ToString(data["FMaterialDesc"]);//物料描述
                        reqRow["BaseUnitId_Id"] = Convert.ToInt64(data["FBASEUNITID"]);//计量单位
                        reqRow["UnitID_Id"] = Convert.ToInt64(data["FUNITID"]);//申请单位
                        reqRow["ReqQty"] = Convert.ToDecimal(data["FREQQTY"]);//申请单位数量
                        reqRow["BaseReqQty"] = Convert.ToDecimal(data["FBASEQTY"]);//基本单位数量
                        
                        // The approved quantity and the remaining quantity both start equal to the
                        // requested quantity in the application unit.
                        reqRow["ApproveQty"] = Convert.ToDecimal(data["FREQQTY"]);
                        reqRow["FBaseUnitQty"] = Convert.ToDecimal(data["FBASEQTY"]);  
                        
                        //剩余数量=申请数量
                        reqRow["RemainQty"] = Convert.ToDecimal(data["FREQQTY"]);
                        reqRow["Seq"] = rows;
                        //需求组织
                        reqRow["ReceiveOrgId_Id"] = arrayReceive != null && arrayReceive.Length > 0 ? Convert.ToInt64(arrayReceive[0]) : Convert.ToInt64(data["FRECEIVEORGID"]);
                        reqRow["RequireOrgId_Id"] = Convert.ToInt64(data["FRequireOrgId"]);
                        reqRow["PriceUnitId_Id"] = Convert.ToInt64(data["FPURCHASEPRICEUNITID"]);
                        reqRow["PriceUnitQty"] = Convert.ToDecimal(data["FPRICEUNITQTY"]);
                        reqRow["PRICEBASEQTY"] = Convert.ToDecimal(data["FBASEQTY"]);

                        reqRow["LeadTime"] = Convert.ToInt64(data["FFixLeadTime"]);//固定提前期
                        // dt is the date part of dTime, so a row with FFixLeadTime 5 gets an
                        // arrival date five days after today at midnight, and a suggested purchase
                        // date of today.
                        reqRow["ArrivalDate"] = dt.AddDays(Convert.ToInt64(data["FFixLeadTime"]));//建议采购日期+固定提前期天数
                        reqRow["SuggestPurDate"] = dt;//建议采购日期

                        //行关闭状态
                        reqRow["PlanConfirm"] = true;
                        reqRow["MRPTerminateStatus"] = "A";
                        reqRow["MRPCloseStatus"] = "A";
                        reqRow["HasPublish"] = "A";
                        reqRow["RowPublishStatus"] = "0";

                        reqRow["AuxpropId_Id"] = Convert.ToInt64(data["FAuxProPID"]);//辅助属性

                        reqRow["ReqStockUnitId_Id"] = Convert.ToInt64(data["FSTOCKUNITID"]);

                        reqRow["ReqStockQty"] = Convert.ToDecimal(data["FSTOCKUNITQTY"]);//申请单位库存数量
                        reqRow["ReqStockBaseQty"] = Convert.ToDecimal(data["FBASEQTY"]);//申请单位基本库存数量
                       
                        //物料采购组织为空
                        if (data["FMATPURCHASEORGID"] == null || Convert.ToInt64(data["FMATPURCHASEORGID"]) == 0)
                        {
                            // This branch runs when the material's purchase organization is null
                            // or 0. Only the purchase organization is set: the first related
                            // organization, else the row's FPURCHASEORGID. No supplier or
                            // purchaser is assigned here.
                            reqRow["PurchaseOrgId_Id"] = arrayPur != null && arrayPur.Length > 0 ? Convert.ToInt64(arrayPur[0]) : Convert.ToInt64(data["FPURCHASEORGID"]);//默认通过库存组织向上查出的能采购物料的采购组织
                        }
                        else
                        {
                            //物料采购组织不为空
                            //判断是否是库存组织：物料采购组织等于库存组织的情况，下推采购申请单的时候，直接根据本组织分配，具体默认值如下：采购组织=物料的采购组织
                            if (data["FPURCHASEORGID"] != null && Convert.ToInt64(data["FMATPURCHASEORGID"]) == Convert.ToInt64(data["FPURCHASEORGID"]))
                            {
                                // The material's purchase organization equals the row's purchase
                                // organization, so that organization is used, together with the
                                // material's default vendor and purchaser.
                                reqRow["PurchaseOrgId_Id"] = Convert.ToInt64(data["FMATPURCHASEORGID"]);
                                reqRow["SuggestSupplierId_Id"] = Convert.ToInt64(data["FDEFAULTVENDORID"]);
                                reqRow["PurchaserId_id"] = Convert.ToInt64(data["FMATPURCHASERID"]);
                            }
                            else
                            {
                                //不是库存组织启用跨组织采购
                                if (bIsEnableOffsetPur)
                                {
                                    //找汇报关系，如果存在，需要供应商范围包含物料采购组织
                                    if (arrayMatPur != null && arrayMatPur.Length > 0 && data["FMATPURCHASEORGID"] != null && Convert.ToInt64(data["FMATPURCHASEORGID"]) != 0 && arrayMatPur.Contains(Convert.ToInt64(data["FMATPURCHASEORGID"])))
                                    {
                                        // With cross-organization purchasing enabled, the
                                        // material's purchase organization is used only if it is
                                        // in arrayMatPur. Otherwise this block sets no purchase
                                        // organization, supplier or purchaser on the line.
                                        reqRow["PurchaseOrgId_Id"] = Convert.ToInt64(data["FMATPURCHASEORGID"]);
                                        reqRow["SuggestSupplierId_Id"] = Convert.ToInt64(data["FDEFAULTVENDORID"]);
                                        reqRow["PurchaserId_id"] = Convert.ToInt64(data["FMATPURCHASERID"]);
                                    }
                                }
                                else
                                {
                                    //没有启用跨组织，采购组织赋成物料的采购组织
                                    reqRow["PurchaseOrgId_Id"] = Convert.ToInt64(data["FMATPURCHASEORGID"]);
                                    // With cross-organization purchasing not enabled, the
                                    // material's purchase organization is taken as is, even though
                                    // it differs from the row's purchase organization.
                                    reqRow["SuggestSupplierId_Id"] = Convert.ToInt64(data["FDEFAULTVENDORID"]);
                                    reqRow["PurchaserId_id"] = Convert.ToInt64(data["FMATPURCHASERID"]);
                                }
                            }
                        }
                        
                        // Fills the MaterialId, AuxpropId and SuggestSupplierId reference objects
                        // from the _Id values set above. It must run after all of those
                        // assignments so the three reads below see them.
                        dbService.LoadReferenceObject(ctx, new DynamicObject[] {reqRow}, reqRow.DynamicObjectType, false);
                        var dynMaterial = reqRow["MaterialId"] as DynamicObject;
                        var dynAuxprop = reqRow["AuxpropId"] as DynamicObject;
                        var dynSupplier= reqRow["SuggestSupplierId"] as DynamicObject;

                        #region 处理辅助属性
                        //处理辅助属性
                        PurPriceArgs priceArgs = new PurPriceArgs();
                        // The auxiliary property is rebuilt only when the row's reference loaded.
                        // A fresh object of the same type is filled with the material's default
                        // values, not the row's own values, and its id is then resolved.
                        if (dynAuxprop != null)
                        {
                            DynamicObject auxpropDynamicObject = new DynamicObject(dynAuxprop.DynamicObjectType);
                            //物料默认辅助属性
                            List<long> lstDefaAuxpropIds = new List<long>();
                            if (dynMaterial != null)
                            {
                                DynamicObjectCollection dyColl = dynMaterial["MaterialAuxPty"] as DynamicObjectCollection;
                                if (dyColl != null)
                                {
                                    // Collects the auxiliary property ids that the material has
                                    // enabled; only these are filled from the default values
                                    // below.
                                    if (dyColl.Count(p => Convert.ToBoolean(p["IsEnable1"])) > 0)
                                    {
                                        foreach (var vardyn in dyColl)
                                        {
                                            if (Convert.ToBoolean(vardyn["IsEnable1"]) && !lstDefaAuxpropIds.Contains(Convert.ToInt64(vardyn["Id"])))
                                            {
                                                lstDefaAuxpropIds.Add(Convert.ToInt64(vardyn["AuxPropertyId_Id"]));
                                            }
                                        }
                                    }
                                }
                            }
                            // Default values come straight from the database for the material id,
                            // one row per property and value pair.
                            var auxDynamicObjectCollection = GetAuxDynamicObjectCollection(ctx, Convert.ToInt64(data["FMATERIALID"]));
                            foreach (var dynAux in auxDynamicObjectCollection)
                            {
                                if (lstDefaAuxpropIds.Contains(Convert.ToInt64(dynAux["FMATERIALAUXPROPERTYID"])))
                                {
                                    // The field name is built from the property id, so property id
                                    // 100 writes "F100_Id" with the default value id.
                                    auxpropDynamicObject["F"+dynAux["FMATERIALAUXPROPERTYID"].ToString() + "_Id"] = dynAux["FAUXPTYID"];
                                }
                            }
                            // References are loaded so the filled auxiliary object carries full
                            // data before it is handed to GetAuxpropId.
                            dbService.LoadReferenceObject(ctx, new DynamicObject[] {auxpropDynamicObject }, auxpropDynamicObject.DynamicObjectType, false);
                            Dictionary<string, long> dicAuxpropName = new Dictionary<string, long>();
                            //反查辅助属性
                            long lbAuxpropId = GetAuxpropId(ctx, flexService, dynMaterial, auxpropDynamicObject, dicAuxpropName);
                            auxpropDynamicObject["Id"] = lbAuxpropId;
                            reqRow["AuxpropId_Id"] = lbAuxpropId;
                            reqRow["AuxpropId"] = auxpropDynamicObject;

                            priceArgs.AuxProp = auxpropDynamicObject;
                            priceArgs.AuxPropId = lbAuxpropId;
                        }
                        #endregion

                        // The line is added before its price arguments are built, so its index in
                        // reqEntrys equals rows - 1, which the price-result mapping depends on.
                        reqEntrys.Add(reqRow);

                        // Row ties the price result back to this line of the current bill.
                        priceArgs.Row = rows;
                        priceArgs.CurrentBill = "PUR_Requisition";
                        priceArgs.PurchaseOrgId = Convert.ToInt64(reqRow["PurchaseOrgId_Id"]);
                        priceArgs.CurrencyId = Convert.ToInt64(reqBillObj["CurrencyId_Id"]);
                        priceArgs.MaterialId = Convert.ToInt64(reqRow["MaterialId_Id"]);
                        // Master ids fall back to 0 when the material or suggested supplier
                        // reference did not load.
                        priceArgs.MaterialMasterId = dynMaterial == null ? 0 : Convert.ToInt64(dynMaterial[FormConst.MASTER_ID]);
                        priceArgs.Date = Convert.ToDateTime(reqRow["SuggestPurDate"]);
                        priceArgs.UnitId = Convert.ToInt64(reqRow["PriceUnitId_Id"]);
                        priceArgs.Qty = Convert.ToDecimal(reqRow["PriceUnitQty"]);
                        priceArgs.RequireOrgId = Convert.ToInt64(reqRow["RequireOrgId_Id"]);
                        priceArgs.SupplierMasterId = dynSupplier == null ? 0 : Convert.ToInt64(dynSupplier[FormConst.MASTER_ID]);
                        priceArgs.IsPriceExcludeTax = true;

                        // Custom price fields are read from the bill header and the current line
                        // under the "FEntity" key; without a configuration all six are zero or
                        // empty.
                        if (purCustomPriceCfg != null)
                        {
                            //基础资料
                            priceArgs.DefBaseDataOId = purCustomPriceCom.GetCustomGetPriceFieldValues_BaseData(reqBillObj, null, reqRow,
                                  purCustomPriceCfg.DefBaseDataOId_Field, null, "FEntity");
                            priceArgs.DefBaseDataTId = purCustomPriceCom.GetCustomGetPriceFieldValues_BaseData(reqBillObj, null, reqRow,
                                purCustomPriceCfg.DefBaseDataTId_Field, null, "FEntity");
                            //辅助资料
                            priceArgs.DefAssistantOId = purCustomPriceCom.GetCustomGetPriceFieldValues_Assistant(reqBillObj, null, reqRow,
                                purCustomPriceCfg.DefAssistantOId_Field, null, "FEntity");
                            priceArgs.DefAssistantTId = purCustomPriceCom.GetCustomGetPriceFieldValues_Assistant(reqBillObj, null, reqRow,
                                purCustomPriceCfg.DefAssistantTId_Field, null, "FEntity");
                            //文本类型
                            priceArgs.DefTextO = purCustomPriceCom.GetCustomGetPriceFieldValues_Text(reqBillObj, null, reqRow,
                                purCustomPriceCfg.DefTextO_Field, null, "FEntity");
                            priceArgs.DefTextT = purCustomPriceCom.GetCustomGetPriceFieldValues_Text(reqBillObj, null, reqRow,
                                purCustomPriceCfg.DefTextT_Field, null, "FEntity");
                        }
                        else
                        {//没有启用自定义字段
                            priceArgs.DefBaseDataOId = 0;
                            priceArgs.DefBaseDataTId = 0;
                            priceArgs.DefAssistantOId = String.Empty;
                            priceArgs.DefAssistantTId = String.Empty;
                            priceArgs.DefTextO = String.Empty;
                            priceArgs.DefTextT = String.Empty;
                        }

                        // Prices are not fetched per line; arguments build up here and are priced
                        // in one call per bill.
                        priceArgsPackage.PriceArgs.Add(priceArgs);

                        rows++;

                        // Flushes the bill every 2000 lines. For example, rowCount 1999 is the
                        // 2000th line: the bill is priced, added to lstObj and replaced by a new
                        // empty bill.
                        if (((rowCount + 1) % 2000) == 0)
                        {
                            decimal totalAmt = 0.0M;
                            // One price-service call covers every line of this bill; an empty or
                            // null result leaves all lines unpriced and the total at 0.
                            var priceResultLst = priceService.GetNewPurchasePriceFromPriceList(ctx, priceArgsPackage);
                            if (priceResultLst != null && priceResultLst.Count > 0)
                            {
                                for (int i = 0; i < priceResultLst.Count; i++)
                                {
                                    //返回第n行的价格结果
                                    var priceResult = priceResultLst[i];
                                    //把d的价格返回到对应的单据体
                                    if (reqEntrys.Count >= priceResult.Row)
                                    {
                                        DynamicObject priceRowObj = (reqBillObj["ReqEntry"] as DynamicObjectCollection)[priceResult.Row - 1];
                                        priceRowObj["EvaluatePrice"] = priceResult.Price;//采购单价
                                        priceRowObj["TaxPrice"] = priceResult.TaxPrice;//含税单价
                                        priceRowObj["TaxRate"] = priceResult.TaxRate;//税率
                                        priceRowObj["UpPrice"] = priceResult.UpperPrice;//上限单价
                                        priceRowObj["DownPrice"] = priceResult.LowerPrice;//下限单价
                                        priceRowObj["PriceListEntry_ID"] = priceResult.PriceListId;//价目表
                                        priceRowObj["PriLstEntryId"] = priceResult.PriLstEntryId;//价目分录ID
                                        //处理行上的价格
                                        decimal priceQty = Convert.ToDecimal(priceRowObj["PriceUnitQty"]);
                                        // For example, Price 10, TaxPrice 11.3 and PriceUnitQty 4
                                        // give Amount 40 and ReqAmount 45.2. The header total sums
                                        // the tax-included amounts only.
                                        decimal basicPrice = priceResult.Price * priceQty;//不含税金额
                                        decimal taxPrice = priceResult.TaxPrice * priceQty;//含税金额 
                                        totalAmt = totalAmt + taxPrice;
                                        priceRowObj["Amount"] = basicPrice;//不含税金额
                                        priceRowObj["ReqAmount"] = taxPrice;//含税金额 
                                    }
                                }
                            }
                            //给单据头上的金额赋值
                            reqBillObj["TotalAmount"] = totalAmt;
                            // The bill is added with whatever total was summed, including 0 when
                            // no prices came back.
                            lstObj.Add(reqBillObj);
                            //启动清零，重新开始一张单据
                            rows = 1;
                            // A new package is created so the next bill's price arguments start
                            // again at Row 1 and do not carry lines of the finished bill.
                            priceArgsPackage = new PurPriceArgsPackage()
                            {
                                BusinessType = "InvalidBusinessType",
                                IsIgnoreBusinessType = true,
                                HeadPriceListId = 0,
                            };
                            //重新开始，重新赋值
                            reqBillObj = new DynamicObject(reqMeta.BusinessInfo.GetDynamicObjectType());
                            // reqEntrys is repointed so the following lines go to the new bill,
                            // not to the one just added.
                            reqEntrys = reqBillObj["ReqEntry"] as DynamicObjectCollection;

                            //设置单据头
                            reqBillObj["DocumentStatus"] = "Z";//单据状态，保存状态
                            reqBillObj["FFormId"] = "PUR_Requisition";//单据标识
                            reqBillObj["ApplicationOrgId_Id"] = keyVar;//申请组织
                            //本位币
                            if (locCur != null)
                            {
                                reqBillObj["CurrencyId_Id"] = Convert.ToInt64(locCur["FCyForID"]);
                                reqBillObj["ExchangeTypeId_Id"] = Convert.ToInt64(locCur["FRateType"]);
                            }
                            // The header repeats the first bill's values, reusing locCur,
                            // billDate, lStaffId and lDeptId without new lookups.
                            reqBillObj["ApplicationDate"] = billDate;//申请日期
                            reqBillObj["CreateDate"] = billDate;
                            reqBillObj["ModifyDate"] = billDate;
                            reqBillObj["CreatorId_Id"] = ctx.UserId;
                            reqBillObj["ModifierId_Id"] = ctx.UserId;
                            reqBillObj["CloseStatus"] = "A";//业务关闭状态
                            reqBillObj["CancelStatus"] = "A";//作废状态
                            //从员工表中取员工部门和员工

                            reqBillObj["ApplicantId_Id"] = lStaffId;
                            reqBillObj["ApplicationDeptId_Id"] = lDeptId;
                            reqBillObj["FISPRICEEXCLUDETAX"] = true;//单价是否不含税
                            // Must match the bill-type switch used for the first bill of the
                            // group.
                            switch (erpClsKey)
                            {
                                case "10":
                                    //固定资产
                                    reqBillObj["BillTypeID_Id"] = "60d2460b0e5742d58432f70a06f193b6";
                                    reqBillObj["RequestType"] = "Property";
                                    break;
                                case "11":
                                    //费用
                                    reqBillObj["BillTypeID_Id"] = "03c6c047c65c4a17a792f85dcf3cabec";
                                    reqBillObj["RequestType"] = "Expense";
                                    break;
                                default:
                                    reqBillObj["BillTypeID_Id"] = "93591469feb54ca2b08eb635f8b79de3";
                                    reqBillObj["RequestType"] = "Material";
                                    break;
                            }
                        }

                    }
                    // Prices the last, partial bill. 4500 rows flush at 2000 and 4000, leaving 500
                    // lines here. With exactly 4000 rows, 4000 % 2000 is 0, so the empty bill
                    // created after the last flush is not added. Every group has at least one row,
                    // so rowCount is never 0 here.
                    if ((rowCount % 2000) != 0)
                    {
                        decimal totalAmt = 0.0M;
                        var priceResultLst = priceService.GetNewPurchasePriceFromPriceList(ctx, priceArgsPackage);
                        if (priceResultLst != null && priceResultLst.Count > 0)
                        {
                            for (int i = 0; i < priceResultLst.Count; i++)
                            {
                                //返回第n行的价格结果
                                var priceResult = priceResultLst[i];
                                //把d的价格返回到对应的单据体
                                DynamicObject priceRowObj = (reqBillObj["ReqEntry"] as DynamicObjectCollection)[priceResult.Row - 1];
                                priceRowObj["EvaluatePrice"] = priceResult.Price;//采购单价
                                priceRowObj["TaxPrice"] = priceResult.TaxPrice;//含税单价
                                priceRowObj["TaxRate"] = priceResult.TaxRate;//税率
                                priceRowObj["UpPrice"] = priceResult.UpperPrice;//上限单价
                                priceRowObj["DownPrice"] = priceResult.LowerPrice;//下限单价
                                priceRowObj["PriceListEntry_ID"] = priceResult.PriceListId;//价目表
                                priceRowObj["PriLstEntryId"] = priceResult.PriLstEntryId;//价目分录ID
                                //处理行上的价格
                                decimal priceQty = Convert.ToDecimal(priceRowObj["PriceUnitQty"]);
                                decimal basicPrice = priceResult.Price * priceQty;//不含税金额
                                decimal taxPrice = priceResult.TaxPrice * priceQty;//含税金额 
                                totalAmt = totalAmt + taxPrice;
                                priceRowObj["Amount"] = basicPrice;//不含税金额
                                priceRowObj["ReqAmount"] = taxPrice;//含税金额 
                            }
                        }
                        // The total is written and the bill is added even when the price call
                        // returned nothing.
                        reqBillObj["TotalAmount"] = totalAmt;
                        lstObj.Add(reqBillObj);
                    }
                }
            }
            // Bills for organizations without permission are absent; their names are in lNoPreOrgs
            // instead.
            return lstObj;
        }

        /// <summary>
        /// 得到物料的辅助属性和具体的值
        /// </summary>
        private DynamicObjectCollection GetAuxDynamicObjectCollection(Context ctx, long lMaterialID)
        {
            // Selects each auxiliary property id and value id of the material that is marked
            // selected and default and is not disabled; the material id is inserted into the text
            // as a number.
            string strSql = string.Format(@"
                                        SELECT a.FMATERIALAUXPROPERTYID,b.FAUXPTYID from T_BD_AuxPtyValue  a
                                        INNER JOIN T_BD_AUXPTYVALUEENTITY b on a.Fauxptyvalueid = b.Fauxptyvalueid
                                        WHERE FMATERIALID = {0} AND FISSELECT = '1' AND FISDEFAULT = '1' AND FISDISABLE = '0' ", lMaterialID);
            // The result may be empty, in which case the rebuilt auxiliary object keeps no filled
            // values.
            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }
        /// <summary>
        /// Loads the form metadata for formid, then loads the data packets for the given ids with
        /// that form's object type through the view service.
        /// </summary>
        private DynamicObject[] BatchGetFlexData(Context ctx, List<object> lstAuxptyId, string formid)
        {
            //取辅助属性数据包
            var metService = ServiceFactory.GetService<IMetaDataService>(ctx);
            FormMetadata reqMeta = (FormMetadata)metService.Load(ctx, formid, true);
            var viewService = ServiceFactory.GetService<IViewService>(ctx);
            return viewService.Load(ctx, lstAuxptyId.ToArray(), reqMeta.BusinessInfo.GetDynamicObjectType());
        }
        #endregion
    }
}
