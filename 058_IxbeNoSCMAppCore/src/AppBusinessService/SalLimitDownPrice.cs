/*
 * Checks the lines of sales documents on save, submit or audit and reports any line whose unit
 * price is below a floor price. DoActionBatch first loads all active floor-price rules in one
 * pass, keyed by organisation, control time and bill type, together with the materials and
 * customers each rule exempts. It then picks the bills to check and takes them from the operation
 * or reloads them by id. For each bill it resolves the matching rule, optionally asks the
 * price-list service for floors, and compares every entry row, collecting each violation as a row
 * of the SAL_DOWNPRICECHECK form. Found violations are thrown as one interaction exception
 * carrying the rows and the rule's level. InitInfo runs first because every helper reads the Field
 * members, priceCtrlTime and the per-bill priceDigits it sets up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;
using Kingdee.BOS.Util;

using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.Validation;
using ServiceFactory = IxbeNo.SCM.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// Application-side business service. The platform calls PreparePropertys to choose which
    /// properties are loaded, and then calls DoActionBatch with the selected bills.
    /// </summary>
    [System.ComponentModel.Description("销售限价检查服务")]
    public class SalLimitDownPrice : AbstractAppBusinessService
    {
        /// <summary>
        /// Rounding precision for the floor comparison and for the prices shown in error rows. It
        /// starts at 6 and DoActionBatch overwrites it per bill from the settlement currency's
        /// PriceDigits, so a bill whose currency object is empty keeps the value of the previous
        /// bill in the batch.
        /// </summary>
        private int priceDigits = 6;                            //价格精度
        private string billFormId = "SAL_SaleOrder";            //单据FormID
        private string priceCtrlTime = string.Empty;            //价格控制时间
        /// <summary>
        /// Set by the second constructor and cleared in InitInfo when the form carries no
        /// SalLimitDownPriceBusinessServiceMeta.
        /// </summary>
        private bool isDoLimitDownPriceCheck = false;           //是否需要执行单据限价检查
        /// <summary>
        /// Read from the option variable IsOrderChange. When true, rules for every control time are
        /// loaded and keyed under SAVE; see GetLimitPriceCtrlInfoOneTime.
        /// </summary>
        private bool isOrderChange = false;                     //是否销售变更
        private Context uContex;                                //上下文信息
        private BusinessInfo businessInfo;                      //BusinessInfo
        /// <summary>
        /// Service configuration whose key properties (FMaterialIdKey and the rest) InitInfo turns
        /// into the Field members below.
        /// </summary>
        private SalLimitDownPriceBusinessServiceMeta bussinessMeta;
        private Field billTypeId;               //单据类型
        private Field isFreeField;              //赠送
        /// <summary>
        /// The price compared against the floor in IsPriceOK; it is also shown, rounded, as Price
        /// in the error rows.
        /// </summary>
        private Field purPriceFieldName;        //单价
        /// <summary>
        /// Row-level floor. It is used whenever price-list floors are off, have no result for the
        /// row, or are replaced by the manual-price fallback.
        /// </summary>
        private Field limitDownPriceField;      //限价(含税)
        private Field materialIdField;          //物料代码
        private Field unitIdField;              //单位
        private Field priceUnitIdField;         //价格单位
        private Field currencyIdField;          //币种
        /// <summary>
        /// Row-level divisor applied to the floor in IsPriceOK; a value of zero leaves the floor
        /// unchanged.
        /// </summary>
        private Field priceCoefficient;         //价格系数
        /// <summary>
        /// Source of the bill-level price list in GetPriceResult. Its entity decides whether the
        /// list is read from a collection or from the bill object itself.
        /// </summary>
        private Field priceListIdField;         //价目表
        /// <summary>
        /// Row-level price list. A non-zero id sends that row to the price service on its own list
        /// in GetPriceResult, and a zero id enables the manual-price fallback in DoActionBatch.
        /// </summary>
        private Field entryPriceListField;      //明细中的价目表
        /// <summary>
        /// Its entity kind, header or entry, decides where GetPriceResult reads each row's
        /// EntryDate from.
        /// </summary>
        private Field billDateKeyField;         //日期
        private Field entryTaxRateKeyField;     //表体税率
        private Field qtyKeyField;              //数量
        private Field auxPropIdKeyField;        //辅助属性
        private Field saleOrgIdKeyField;        //销售组织
        private Field bomIdField;               //BOM版本
        private Field lotField;                 //批号
        /// <summary>
        /// Null-checked before use. Rows whose value equals Son in any case are skipped unless the
        /// organisation's SonMaterialGetPrice parameter is on.
        /// </summary>
        private Field rowTypeKeyField;          //行类型（子件）
        /// <summary>
        /// Resolved from the fixed key FPromotionMatchType rather than from the service meta. It is
        /// null when the form lacks that key, and then no row is skipped for promotion matching.
        /// </summary>
        private Field PromotionMatchTypeField;  //促销活动匹配类型（子件）
        private Field custIdKeyField;           //客户

        #region 维度相关字段
        /// <summary>
        /// These six optional dimension fields are copied onto the price-service arguments in
        /// GetPriceResult only when resolved. An empty base-data value is sent as "0", an empty
        /// assistant value as an empty string, and text values are trimmed.
        /// </summary>
        private Field defBaseDataOField;
        private Field defBaseDataTField;
        private Field defAssistantOField;
        private Field defAssistantTField;
        private Field defTextOField;
        private Field defTextTField;
        #endregion

        /// <summary>
        /// Leaves isDoLimitDownPriceCheck at its default of false.
        /// </summary>
        public SalLimitDownPrice()
        {

        }
        public SalLimitDownPrice(bool isDoLimitDownPriceCheck)
        {
            // Stores the flag, which InitInfo still clears when no service meta is configured.
            this.isDoLimitDownPriceCheck = isDoLimitDownPriceCheck;
        }

        /// <summary>
        /// Returning true routes the work through DoActionBatch, which receives every selected bill
        /// in one call.
        /// </summary>
        public override bool RequestBatchProcess
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Asks the platform to load these properties on the entities passed to DoActionBatch. The
        /// keys here are fixed strings, while InitInfo resolves the Field objects from the key
        /// names configured in the service meta.
        /// </summary>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            fieldKeys.Add("FBillTypeId");//单据类型
            fieldKeys.Add("FIsFree");//赠品
            fieldKeys.Add("FTaxNetPrice");//单价
            fieldKeys.Add("FLimitDownPrice");//限价含税
            fieldKeys.Add("FMaterialId");//物料
            fieldKeys.Add("FUnitId");//库存单位
            fieldKeys.Add("FPriceUnitId");//价格单位
            fieldKeys.Add("FSettleCurrId");//币种
            fieldKeys.Add("FPriceCoefficient"); //价格系数
            fieldKeys.Add("FPriceListId"); //价目表
            fieldKeys.Add("FDate");                 //日期
            fieldKeys.Add("FEntryTaxRate");         //表体税率
            fieldKeys.Add("FQty");                  //数量
            fieldKeys.Add("FAuxPropId");            //辅助属性
            fieldKeys.Add("FSaleOrgId");            //销售组织
            fieldKeys.Add("FPriceListEntry");       //价目表
            // Needed because DoActionBatch reads ISGENFORIOS from the first finance row of
            // outbound and return bills to decide whether they are checked.
            fieldKeys.Add("FISGENFORIOS");          //生成应收应付依据
            fieldKeys.Add("FBomId");                //BOM版本
            fieldKeys.Add("FLot");                  //批号
            fieldKeys.Add("FRowType");              //行类型
            fieldKeys.Add("FCustId");               //客户
            fieldKeys.Add("FPromotionMatchType");

            base.PreparePropertys(fieldKeys);
        }

        /// <summary>
        /// Entry point for the whole batch. It returns quietly when no rule is active, no bill
        /// qualifies, or the operation is not SAVE, SUBMIT or AUDIT. It throws KDException when the
        /// batch spans organisations or a required field is unresolved. It throws
        /// KDInteractionException when any row is priced below its floor under a level that reports
        /// violations.
        /// </summary>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {

            // Will hold the bills actually checked. It stays an empty array for any operation
            // other than SAVE, SUBMIT or AUDIT, which ends the method before any rule is applied.
            DynamicObject[] updateData = null;

            #region 预处理
            // Must come before the rule query, because it sets billFormId and priceCtrlTime, which
            // the query uses as parameters.
            InitInfo(e);
            // Read before the rule query because this flag switches GetLimitPriceCtrlInfoOneTime
            // between its two SQL variants.
            e.Option.TryGetVariableValue("IsOrderChange", ref isOrderChange);

            //参与控制的单据类型
            Dictionary<String, char> strBillTyepOrgg = new Dictionary<String, char>();

            // Filled by the rule query: for each rule key, the material ids and customer ids
            // exempt from that rule. Keys with no exemptions are absent from both maps.
            Dictionary<PriceCtrlClass, List<Int64>> priceUnCtrlMaterial, priceUnCtrlCustId;

            //从数据库一次性获取配置数据(只查询未禁用的)
            Dictionary<PriceCtrlClass, SalePriceCtrlInfo> dictCtrl = GetLimitPriceCtrlInfoOneTime(e.Context, out priceUnCtrlMaterial, out priceUnCtrlCustId);

            //没有配置数据
            if (dictCtrl.Count == 0)
            {
                // Only rules whose FLimitPriceCtrl is not '1' are loaded, so a form whose rules
                // are all at that level also ends here.
                return;	//如果从缓存表或者db没有获取到配置信息，则认为不需要做价格控制
            }


            //开启价格控制
            //重新读取DB，因为FormOperation获取的操作有可能是super状态
            updateData = new DynamicObject[0];
            // Upper-cased so the comparisons below match Save, Submit or Audit regardless of case.
            String operation = e.FormOperation.Operation.ToUpperInvariant();

            List<object> billIds = new List<object>();
            foreach (ExtendedDataEntity extDataEntity in e.DataEntities)
            {
                // The entity type name is upper-cased and compared with the outbound and return
                // form ids. Bills of any other type are always collected.
                string stype = extDataEntity.DataEntity.DynamicObjectType.ToString().ToUpperInvariant();
                if (stype == "SAL_OUTSTOCK".ToUpperInvariant())
                {
                    // Outbound bills are checked only when ISGENFORIOS on the first finance row
                    // reads false; the boolean's text is upper-cased on both sides, so False
                    // matches.
                    if (((DynamicObjectCollection)extDataEntity.DataEntity["SAL_OUTSTOCKFIN"])[0]["ISGENFORIOS"].ToString().ToUpperInvariant() == ("false").ToUpperInvariant())
                    {
                        billIds.Add(extDataEntity["Id"]);
                    }
                }
                else if (stype == "SAL_RETURNSTOCK".ToUpperInvariant())
                {
                    // The same test for return bills, read from their own finance entity.
                    if (((DynamicObjectCollection)extDataEntity.DataEntity["SAL_RETURNSTOCKFIN"])[0]["ISGENFORIOS"].ToString().ToUpperInvariant() == ("false").ToUpperInvariant())
                    {
                        billIds.Add(extDataEntity["Id"]);
                    }
                }
                else
                {
                    billIds.Add(extDataEntity["Id"]);
                }
            }

            // Nothing qualified. For example, a batch made only of outbound bills that all have
            // ISGENFORIOS set ends here.
            if (billIds.Count < 1)
            {
                return;
            }

            if (operation == "SAVE")
            {
                // Keeps the in-memory entities being saved, in their original order, and drops the
                // outbound or return bills excluded above.
                updateData = e.DataEntities.Where(p => billIds.Contains(p["Id"])).Select(p => p.DataEntity).ToArray();
            }
            else if (operation == "SUBMIT" || operation == "AUDIT")
            {
                // Submit and audit check the bills as reloaded by id through the session cache or
                // the database, not the objects handed to the operation.
                updateData = ReLoadData(e.Context, billIds.ToArray(), e.FullBusinessInfo.GetDynamicObjectType());
            }

            #endregion

            if (updateData.Count() < 1)
            {
                return;
            }

            // These four are the fields DoActionBatch dereferences without its own null check:
            // material, sales organisation, currency and customer.
            List<Field> fieldList = new List<Field>();
            fieldList.Add(materialIdField);
            fieldList.Add(saleOrgIdKeyField);
            fieldList.Add(currencyIdField);
            fieldList.Add(custIdKeyField);

            //检查必需的字段是否为空
            this.CheckFieldIsNull(fieldList);

            OperateResultCollection lstOperateRst = new OperateResultCollection();
            KDInteractionException interactionEx = null;	//交互性异常抛出，此变量用于临时存储异常信息
            DynamicObjectType dynamicTypeDownPriceException = null;
            // Serves three roles: its metadata supplies the error-row type, it names the
            // interaction form, and it is the option key under which the error rows are stored.
            string formIdDownPriceException = "SAL_DOWNPRICECHECK";
            SalePriceCtrlInfo priceCtrlInfo = null;
            GetSalLimitDownPriceType(e.Context, formIdDownPriceException, out dynamicTypeDownPriceException);
            DynamicObjectCollection errorDatasDownPrice = new DynamicObjectCollection(dynamicTypeDownPriceException);
            long imOrgId = 0;                                       //用于判断是否是同一销售组织
            // Distinct sales-organisation ids seen so far, where a bill without an organisation
            // counts as 0. A second distinct value aborts the whole batch, so after the loop the
            // set holds exactly one id.
            SortedSet<long> st = new SortedSet<long>();
            Field billNoField = base.BusinessInfo.GetBillNoField();
            // Reads the three SAL_SystemParameter profile values for each bill's organisation.
            CommonService currService = new CommonService();
            #region 检查价格是否未过低
            foreach (DynamicObject orderObj in updateData)
            {
                Int64 custIdOne = 0;
                DynamicObject saleOrgObj = (DynamicObject)orderObj[saleOrgIdKeyField.PropertyName];
                imOrgId = (saleOrgObj != null ? Convert.ToInt64(saleOrgObj["Id"]) : 0);
                bool para_cb_SonMaterialGetPrice = false;
                bool para_SOAutoManualPrice = false;
                bool para_GetLimitSalePriceFromPriceList = false;
                #region 检查单据组织是否是多个组织，多个组织不让进行限价控制
                // The three parameters are read only for a real organisation. With no organisation
                // all three stay false: son rows are skipped, the manual-price fallback is off,
                // and floors come from the row field.
                if (imOrgId > 0)
                {
                    //子件是否参与限价检查
                    object obj_SonMaterialGetPrice = currService.GetSystemProfile(e.Context, imOrgId, "SAL_SystemParameter", "SonMaterialGetPrice", false);
                    para_cb_SonMaterialGetPrice = obj_SonMaterialGetPrice == null ? false : Convert.ToBoolean(obj_SonMaterialGetPrice);
                    //获取手动调价参数
                    object obj_SOAutoManualPrice = currService.GetSystemProfile(e.Context, imOrgId, "SAL_SystemParameter", "SOAutoManualPrice", false);	//手工调价
                    para_SOAutoManualPrice = obj_SOAutoManualPrice == null ? false : Convert.ToBoolean(obj_SOAutoManualPrice);
                    //获取价目表取价参数
                    object obj_GetLimitSalePriceFromPriceList = currService.GetSystemProfile(e.Context, imOrgId, "SAL_SystemParameter", "GetLimitSalePriceFromPriceList", false);	//限价取价目表价格检查
                    para_GetLimitSalePriceFromPriceList = obj_GetLimitSalePriceFromPriceList == null ? false : Convert.ToBoolean(obj_GetLimitSalePriceFromPriceList);
                }

                // 如果组织不相同 抛出异常
                if (!st.Contains(imOrgId))
                    st.Add(imOrgId);

                // Example: bills from organisations 100 and 200 give st two ids, and the batch
                // fails before any error row is built. A bill with no organisation plus one from
                // 100 fails as well, since 0 counts as a distinct id.
                if (st.Count > 1)
                {
                    base.OperationResult.IsSuccess = false;
                    throw new KDException("", ResManager.LoadKDString("不能同时选择多个组织下的单据进行限价控制", "004001030029619", SubSystemType.SCM));
                }
                #endregion
                // 从明细实体中取值 
                DynamicObjectCollection entryRowCollection = orderObj[materialIdField.Entity.EntryName] as DynamicObjectCollection;
                // financeEntry is the first row of the entity that holds the currency field. A
                // bill with no such row is skipped without any check.
                DynamicObjectCollection selectColl1 = orderObj[currencyIdField.Entity.EntryName] as DynamicObjectCollection;
                if (selectColl1.Count == 0)
                    continue;
                DynamicObject financeEntry = selectColl1[0];
                DynamicObject priceDigitsObejct = financeEntry[currencyIdField.PropertyName] as DynamicObject;
                if (priceDigitsObejct != null)
                {
                    // Updates the shared precision used by IsPriceOK and InitErrorObjInfo for
                    // every row of this bill.
                    priceDigits = Convert.ToInt32(priceDigitsObejct["PriceDigits"]);
                }

                List<long> materialUnCtrl = new List<long>();
                List<long> custidUnCtrl = new List<long>();
                string flimitctrlorgs = "";
                // Resolves this bill's rule, first by its own bill type and then by the all-types
                // key. flimitctrlorgs reports which key matched, and the two lists carry that
                // rule's exemptions. A null result means no rule applies and the bill is skipped.
                SalePriceCtrlInfo billCtrlInfo = CanStartupPriceCtrl(orderObj, dictCtrl, priceUnCtrlMaterial, priceUnCtrlCustId, out flimitctrlorgs, out materialUnCtrl, out custidUnCtrl);
                if (billCtrlInfo != null)
                {
                    priceCtrlInfo = billCtrlInfo;
                    DynamicObject custObj = orderObj[custIdKeyField.PropertyName] as DynamicObject;// 客户
                    custIdOne = custObj == null ? 0 : Convert.ToInt64(custObj["Id"]);

                    // Bills without a customer are always checked. Otherwise the customer must not
                    // appear in the rule's exempt list.
                    if (custIdOne <= 0 || !(custidUnCtrl.Contains(custIdOne)))
                    {
                        // Records the matched bill-type key, either the bill's own type or the
                        // all-types id. The number of keys later decides the FBILLTYPEID sent with
                        // the interaction.
                        if (!strBillTyepOrgg.ContainsKey(flimitctrlorgs))
                        {
                            strBillTyepOrgg.Add(flimitctrlorgs, 'c');

                        }
                        Dictionary<Int32, PriceResult> dicPrice = new Dictionary<Int32, PriceResult>();
                        // Floors come from the price-list service only when
                        // GetLimitSalePriceFromPriceList is on. Otherwise dicPrice stays empty and
                        // IsPriceOK uses each row's limit field.
                        if (para_GetLimitSalePriceFromPriceList)
                        {
                            dicPrice = GetPriceResult(orderObj, e.Context);
                        }
                        // Counted for every entry row before any skip, like the counter in
                        // GetPriceResult, so dicPrice keys and the row numbers in messages refer
                        // to the same 1-based row.
                        int row = 0; //表体行号
                        Int64 empId = 0;
                        //价目表的字段
                        Field entryPrice = entryPriceListField;
                        Boolean getPriceFromPriceListbySourceBill = false;    //下游直接从上游单据取价目表取部分信息
                        foreach (DynamicObject entriesItem in entryRowCollection)
                        {
                            row = row + 1;
                            DynamicObject material = entriesItem[materialIdField.PropertyName] as DynamicObject;// 物料
                            Int64 materialId = material == null ? 0 : Convert.ToInt64(material["Id"]);// 物料代码
                            // Rows of an exempt material are skipped; a row without a material (id
                            // 0) is still checked.
                            if (materialId > 0 && materialUnCtrl.Contains(materialId))
                            {
                                continue;
                            }

                            // When no row-type field is resolved, the empty string never matches
                            // Son, so no row is skipped on this test.
                            String rowType = rowTypeKeyField == null ? string.Empty : Convert.ToString(entriesItem[rowTypeKeyField.PropertyName]);
                            //子件不用做价格控制
                            if (StringUtils.EqualsIgnoreCase(rowType, "Son") && !para_cb_SonMaterialGetPrice)
                            {
                                continue;
                            }

                            #region 促销匹配类型为子件则不用做价格校验
                            String promotionMatchType = PromotionMatchTypeField == null ? "" : Convert.ToString(entriesItem[PromotionMatchTypeField.PropertyName]);
                            //子件不用做价格控制
                            if (StringUtils.EqualsIgnoreCase(promotionMatchType, "1") || StringUtils.EqualsIgnoreCase(promotionMatchType, "2"))
                            {
                                continue;
                            }
                            #endregion

                            // empId is reassigned only when the row-level price-list field exists.
                            // Without that field it stays 0 for every row.
                            if (entryPrice != null)
                            {
                                empId = entriesItem[entryPrice.PropertyName] == null ? 0 : Convert.ToInt64(((DynamicObject)entriesItem[entryPrice.PropertyName])["Id"]);
                            }

                            // Example: with SOAutoManualPrice on, a row that carries no price list
                            // (empId 0) is compared against its own limit field even when floors
                            // come from the price list. A row that carries a list uses the service
                            // result.
                            if (para_SOAutoManualPrice && empId == 0)
                            {
                                getPriceFromPriceListbySourceBill = true;
                            }
                            else
                            {
                                getPriceFromPriceListbySourceBill = false;
                            }

                            //比较是否超低
                            bool res = IsPriceOK(entriesItem, financeEntry, e.Context, dicPrice, row, getPriceFromPriceListbySourceBill, para_GetLimitSalePriceFromPriceList);
                            // A true result from IsPriceOK means this row's price is below its
                            // floor.
                            if (res)//如果超低
                            {
                                ErrorLevel errorLevel;
                                // Repeats the rule lookup to read the rule's level. Only levels 2,
                                // 3 and 4 produce an error row, so a violation under any other
                                // level is dropped.
                                bool IsNeedShowMessage = this.IsNeedShowMessage(orderObj, dictCtrl, out errorLevel);
                                if (IsNeedShowMessage)//如果要进行检查
                                {
                                    DynamicObject materialTmp = entriesItem[materialIdField.PropertyName] as DynamicObject;
                                    // The message is built from the operation label taken from
                                    // priceCtrlTime, the bill number, the 1-based row, and the
                                    // material's Number and Name.
                                    var blockMessage = string.Format(ResManager.LoadKDString("{0}失败，单据{1}中第{2}行物料(编码：{3}，名称：{4})不符合限价控制逻辑", "004001030029497", SubSystemType.SCM), GetOperationDesc(priceCtrlTime), orderObj[billNoField.PropertyName], row.ToString(), materialTmp["Number"], materialTmp["Name"]);
                                    DynamicObject errorObj = new DynamicObject(dynamicTypeDownPriceException);
                                    //根据违背信息，生成错误数据;
                                    this.InitErrorObjInfo(errorObj, (DynamicObject)entriesItem, orderObj[billNoField.PropertyName], row, dicPrice, blockMessage, getPriceFromPriceListbySourceBill, para_GetLimitSalePriceFromPriceList);
                                    errorDatasDownPrice.Add(errorObj);

                                }
                            }
                        }
                    }
                }
            }
            #endregion


            #region 处理控制结果
            //如果需要进行限价检查，且发现低于限价销售的记录
            if (errorDatasDownPrice.Count > 0 && !base.Option.HasInteractionFlag(formIdDownPriceException))
            {
                //创建检查单据限价异常的交互性类，用来返回交互信息
                interactionEx = new KDInteractionException(base.Option, formIdDownPriceException);
                // The interaction context carries the context, the messages, and the option
                // variables set below, including the collected error rows.
                interactionEx.InteractionContext.Context = e.Context;//在交互性消息类中存放上下文
                // priceCtrlInfo is the rule of the last bill that matched one. Because all bills
                // share one organisation, its level is taken as the batch's level.
                string downPricingCtrlType = priceCtrlInfo.PriceCtrlLevel;//业务参数中设置的低于限价销售时的价格控制措施

                // Level 2 asks whether to continue. Level 3 is marked non-interactive. Level 4
                // asks for special-approval credentials and is not offered on mobile. Any other
                // value gets a generic interactive message.
                switch (downPricingCtrlType)
                {
                    //接下来就是根据价格控制类型，拼装错误信息，让用户确定；
                    case "2":
                        interactionEx.InteractionContext.SimpleMessage = ResManager.LoadKDString("存在记录不符合限价控制条件，是否继续操作？", "004001000033253", SubSystemType.SCM);
                        interactionEx.InteractionContext.SupportMobile = true;//默认显示：存在记录不符合限价控制条件，是否继续操作？
                        interactionEx.InteractionContext.IsInteractive = true;
                        break;
                    //如果控制措施为“禁止销售”
                    case "3":
                        interactionEx.InteractionContext.SimpleMessage = ResManager.LoadKDString("不符合限价控制条件，操作执行失败！", "004001000033254", SubSystemType.SCM);
                        interactionEx.InteractionContext.SupportMobile = true;//文案：不符合限价控制条件，操作执行失败！
                        interactionEx.InteractionContext.IsInteractive = false;
                        break;
                    //如果控制措施均为“允许销售但必须经过特批”
                    case "4":
                        interactionEx.InteractionContext.SimpleMessage = ResManager.LoadKDString("不符合限价控制条件，请输入特批用户和密码！", "004001000033255", SubSystemType.SCM);
                        interactionEx.InteractionContext.SupportMobile = false;
                        interactionEx.InteractionContext.IsInteractive = true;
                        break;
                    default:
                        interactionEx.InteractionContext.SimpleMessage = ResManager.LoadKDString("单据不符合限价控制策略的控制要求！", "004001030030427", SubSystemType.SCM);
                        interactionEx.InteractionContext.SupportMobile = false;
                        interactionEx.InteractionContext.IsInteractive = true;
                        break;
                }
                // The interaction form is the same SAL_DOWNPRICECHECK form whose FEntity type
                // shaped the error rows.
                interactionEx.InteractionContext.InteractionFormId = formIdDownPriceException;
                interactionEx.InteractionContext.Option = base.Option;
                // A second organisation would have thrown earlier, so st holds exactly one id here
                // and Max is simply that id.
                interactionEx.InteractionContext.Option.SetVariableValue("FSALORGID", st.Max);
                // This is the rule's configured control time. In order-change mode it can differ
                // from the SAVE used to build the rule's key.
                interactionEx.InteractionContext.Option.SetVariableValue("FCONTROLTIME", priceCtrlInfo.CtrlTime);
                interactionEx.InteractionContext.Option.SetVariableValue("FCONTROLLEVEL", priceCtrlInfo.PriceCtrlLevel);
                interactionEx.InteractionContext.Option.SetVariableValue("FBILLFORMID", e.FullBusinessInfo.GetForm().Id);
                // strBillTyepOrgg is never empty when error rows exist, because a key is added
                // before any row of that bill is compared. With one key that bill type is sent;
                // with two or more, the all-types id is sent.
                interactionEx.InteractionContext.Option.SetVariableValue("FBILLTYPEID", strBillTyepOrgg.Count < 2 ? strBillTyepOrgg.Keys.ToArray()[0] : "8F7BFAF1AB0A4DCFBCE09A540F19C5C3");
                // The error rows are stored under the form id itself, alongside the scalar
                // variables above.
                interactionEx.InteractionContext.Option.SetVariableValue<DynamicObjectCollection>(formIdDownPriceException, errorDatasDownPrice);
                // Throwing ends the operation and hands the interaction context to the platform.
                throw interactionEx;
            }
            #endregion
        }

        #region 检查必须要有的集合是否为空

        /// <summary>
        /// 检查必须要有的集合是否为空
        /// </summary>
        /// <param name="fields"></param>
        private void CheckFieldIsNull(List<Field> fields)
        {
            // Collects a localized label for each required field found null. If any were found, it
            // fails the operation with one exception that lists them comma-separated. It runs only
            // after the early returns, so a form with no active rule or no qualifying bill never
            // reaches it.
            List<string> arrNames = new List<string>();
            foreach (Field item in fields)
            {
                //物料
                if (item == null && item == materialIdField)
                {
                    arrNames.Add(ResManager.LoadKDString("物料编码", "004001000021853", SubSystemType.SCM));//物料代码
                }
                //销售组织
                if (item == null && item == saleOrgIdKeyField)
                {
                    arrNames.Add(ResManager.LoadKDString("销售组织", "004001000021854", SubSystemType.SCM));//销售组织
                }
                //币种
                if (item == null && item == currencyIdField)
                {
                    arrNames.Add(ResManager.LoadKDString("结算币别", "004001000021857", SubSystemType.SCM));//币种
                }
                if (item == null && item == custIdKeyField)
                {
                    arrNames.Add(ResManager.LoadKDString("客户", "004001030001615", SubSystemType.SCM));//客户
                }
            }
            if (arrNames.Count > 0)
            {
                string retErrorNames = string.Join(",", arrNames.ToArray());
                base.OperationResult.IsSuccess = false;
                throw new KDException("", ResManager.LoadKDString("限价服务的以下参数配置为空，请先在设计器中补全：", "004001000021858", SubSystemType.SCM) + retErrorNames);
            }
        }
        #endregion

        /// <summary>
        /// 填充不符合限价要求的记录信息
        /// </summary>
        /// <param name="errorObj"></param>
        /// <param name="orderDetail"></param>
        /// <param name="billNo"></param>
        /// <param name="rowNo"></param>
        /// <param name="priceResultDict"> 价格</param>
        private void InitErrorObjInfo(DynamicObject errorObj, DynamicObject orderDetail, object billNo, int rowNo, Dictionary<Int32, PriceResult> priceResultDict, string Message, bool isSOAutoManualPriceAndNoPriceList, bool para_GetLimitSalePriceFromPriceList)
        {
            // Fills one error row for a violating entry. The floor is chosen by the same rule as
            // in IsPriceOK, but it is not divided by the price coefficient. Both the unit price
            // and the floor are rounded to priceDigits and also stored as text.
            DynamicObject materialId = orderDetail[materialIdField.PropertyName] as DynamicObject;// 物料
            DynamicObject priceUnit = orderDetail[priceUnitIdField.PropertyName] as DynamicObject;// 价格单位
            decimal lowerPrice = 0;
            // Example: with the price-list parameter on and row 3 present in priceResultDict,
            // DownPrice is that result's LowerPrice. If row 3 is absent, the row's own limit field
            // is used instead.
            if (!para_GetLimitSalePriceFromPriceList || isSOAutoManualPriceAndNoPriceList)
                lowerPrice = Convert.ToDecimal(orderDetail[limitDownPriceField.PropertyName]);
            else
                lowerPrice = priceResultDict.ContainsKey(rowNo) ? priceResultDict[rowNo].LowerPrice : Convert.ToDecimal(orderDetail[limitDownPriceField.PropertyName]);

            errorObj["BillNo"] = billNo;//单据编码
            errorObj["Row"] = rowNo;//行号
            errorObj["MaterialNumber"] = materialId["Number"];//物料代码
            errorObj["MaterialName"] = materialId["Name"] == null ? "" : Convert.ToString(materialId["Name"]);//名称
            errorObj["PriceUnitName"] = priceUnit["Name"] == null ? "" : Convert.ToString(priceUnit["Name"]);//单位

            // Rounded with the precision set for the current bill, matching the rounding used in
            // the comparison.
            errorObj["Price"] = decimal.Round(Convert.ToDecimal(orderDetail[purPriceFieldName.PropertyName]), priceDigits);//单价
            errorObj["DownPrice"] = decimal.Round(lowerPrice, priceDigits);//低价
            errorObj["Description"] = Message;

            errorObj["PriceText"] = Convert.ToString(decimal.Round(Convert.ToDecimal(orderDetail[purPriceFieldName.PropertyName]), priceDigits));//单价
            errorObj["MaterialIdId"] = materialId["Id"];
            errorObj["MaterialId"] = materialId;
            errorObj["DownPriceText"] = Convert.ToString(decimal.Round(lowerPrice, priceDigits));//低价
        }

        /// <summary>
        /// 通过价目表的方式获取限价
        /// </summary>
        /// <param name="item"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private Dictionary<Int32, PriceResult> GetPriceResult(DynamicObject item, Context ctx)
        {
            // Builds price-service arguments for one bill and returns the results keyed by 1-based
            // entry row. Rows without a row-level price list share one request on the bill's price
            // list, and each row with its own list gets a separate request. The result is empty
            // when the price-list collection or the entry collection is empty, or when the service
            // returns nothing.
            Dictionary<Int32, PriceResult> DicRet = new Dictionary<Int32, PriceResult>();
            PriceArgs arg = new PriceArgs();
            List<Int64> listPrice = new List<Int64>();
            Field priceList = priceListIdField;//单据头的价目表
            DynamicObject value = null;
            string entryName = priceList.Entity.EntryName;
            DynamicObjectCollection priceListCollecton = null;
            // When the price-list field's entity name is a property of the bill, the first row of
            // that collection supplies the price list. Otherwise the bill itself is wrapped as the
            // only row, which covers a field placed on the header.
            if (item.DynamicObjectType.Properties.Contains(entryName))
                priceListCollecton = item[entryName] as DynamicObjectCollection;
            else
            {
                priceListCollecton = new DynamicObjectCollection(item.DynamicObjectType);
                priceListCollecton.Add(item);
            }
            if (priceListCollecton == null || priceListCollecton.Count == 0)
            {
                return DicRet;
            }
            DynamicObject priceListVal = priceListCollecton[0];
            value = priceListVal[priceList.PropertyName] as DynamicObject;
            // A missing price list gives id 0, which is still sent as the only list id of the
            // shared request.
            Int64 priceListId = value == null ? 0 : Convert.ToInt64(value["Id"]);


            listPrice.Add(priceListId);

            // 单据日期属性
            priceList = billDateKeyField;
            value = item;
            // Read from the bill object itself. For an entry-level date field, each row's date is
            // read again below.
            arg.BillDate = Convert.ToDateTime(value[priceList.PropertyName]);
            arg.PriceListIds = listPrice;

            #region 从明细中获取价格计算所需参数
            // 物料明细
            priceList = materialIdField;
            Field info = priceList;
            string eName = priceList.Entity.EntryName;
            DynamicObjectCollection entityCollection = item[eName] as DynamicObjectCollection;
            if (entityCollection == null || entityCollection.Count == 0)
            {
                return DicRet;
            }
            int row = 0;
            DynamicObject obj = null;
            Int64 materialId = 0;
            Int64 empid = 0;
            Field entryPrice = entryPriceListField;
            Dictionary<Int32, PriceArgs> DicBillDetailPrice = new Dictionary<int, PriceArgs>();
            Int64 auxPropId = 0;
            foreach (var row_enity in entityCollection)
            {
                // Incremented before the zero-material skip so that numbering matches the counter
                // in DoActionBatch.
                row = row + 1;
                if (entryPrice != null)
                {
                    empid = row_enity[entryPrice.PropertyName] == null ? 0 : Convert.ToInt64(((DynamicObject)row_enity[entryPrice.PropertyName])["Id"]);
                }
                obj = row_enity[info.PropertyName] as DynamicObject;
                materialId = obj == null ? 0 : Convert.ToInt64(obj["Id"]);
                // Rows without a material get no price request and so no dictionary entry; the
                // callers then fall back to the row's limit field.
                if (materialId == 0)
                    continue;
                PriceDetailArg subarg = new PriceDetailArg();
                subarg.Row = row;
                subarg.MaterialId = Convert.ToInt64(materialId);
                subarg.MaterialMasterId = Convert.ToInt64(obj[FormConst.MASTER_ID]);
                subarg.MaterialGroupId = Convert.ToInt64(obj["MaterialGroup_Id"]);
                subarg.TaxRate = Convert.ToDecimal(row_enity[entryTaxRateKeyField.PropertyName]); // 税率
                // 辅助属性
                value = row_enity[auxPropIdKeyField.PropertyName] as DynamicObject;
                auxPropId = value == null ? 0 : Convert.ToInt64(value["Id"]);
                subarg.AuxProp = value;
                subarg.AuxPropId = auxPropId;
                // 计价单位：用于针对数量折算成匹配条件适用的计量单位上的数量 
                value = row_enity[priceUnitIdField.PropertyName] as DynamicObject;
                subarg.MaterialPriceUnitId = value == null ? 0 : Convert.ToInt64(value["Id"]);
                // A null quantity is sent as zero.
                subarg.Qty = row_enity[qtyKeyField.PropertyName] == null ? 0.0M : Convert.ToDecimal(row_enity[qtyKeyField.PropertyName]);
                value = row_enity[unitIdField.PropertyName] as DynamicObject;
                subarg.UnitId = (value == null || value["Id"] == null) ? 0 : Convert.ToInt64(value["Id"]);
                // BOM版本属性 
                value = row_enity[bomIdField.PropertyName] as DynamicObject;
                subarg.BomId = value == null ? 0 : Convert.ToInt64(value["Id"]);
                // The lot is read from the Lot_Text property when the row type has it, trimmed,
                // and sent as an empty string otherwise.
                subarg.Lot = row_enity.DynamicObjectType.Properties.Contains("Lot_Text") ? Convert.ToString(row_enity["Lot_Text"]).Trim() : string.Empty;
                // Header dates reuse the bill date and entry-level dates come from the row. For
                // any other entity kind, EntryDate is left unset.
                if (billDateKeyField.Entity is HeadEntity)
                {
                    subarg.EntryDate = arg.BillDate;
                }
                else if (billDateKeyField.Entity is EntryEntity)
                {
                    subarg.EntryDate = Convert.ToDateTime(row_enity[billDateKeyField.PropertyName]);
                }
                if (defBaseDataOField != null)
                {
                    value = row_enity[defBaseDataOField.PropertyName] as DynamicObject;
                    subarg.DefBaseDataOId = value == null ? "0" : Convert.ToString(value["Id"]);
                }
                if (defBaseDataTField != null)
                {
                    value = row_enity[defBaseDataTField.PropertyName] as DynamicObject;
                    subarg.DefBaseDataTId = value == null ? "0" : Convert.ToString(value["Id"]);
                }
                if (defAssistantOField != null)
                {
                    value = row_enity[defAssistantOField.PropertyName] as DynamicObject;
                    subarg.DefAssistantOId = value == null ? string.Empty : Convert.ToString(value["Id"]);
                }
                if (defAssistantTField != null)
                {
                    value = row_enity[defAssistantTField.PropertyName] as DynamicObject;
                    subarg.DefAssistantTId = value == null ? string.Empty : Convert.ToString(value["Id"]);
                }
                if (defTextOField != null)
                {
                    subarg.DefTextO = Convert.ToString(row_enity[defTextOField.PropertyName] ?? string.Empty).Trim();
                }
                if (defTextTField != null)
                {
                    subarg.DefTextT = Convert.ToString(row_enity[defTextTField.PropertyName] ?? string.Empty).Trim();
                }

                // Example: rows 1 and 3 carry no price list and row 2 carries list 500. Rows 1 and
                // 3 go into arg on the bill's list, while row 2 gets its own PriceArgs on list 500
                // and is priced in a second call.
                if (entryPrice != null && empid != 0)
                {
                    //如果行上携带价目表，则需要从其他价目表获取价格;
                    PriceArgs priceArgs = new PriceArgs();
                    priceArgs.BillDate = arg.BillDate;
                    List<long> Plist = new List<long>();
                    List<PriceDetailArg> LprceArg = new List<PriceDetailArg>();
                    LprceArg.Add(subarg);
                    Plist.Add(empid);
                    priceArgs.PriceListIds = Plist;
                    priceArgs.PriceDetailArg = LprceArg;
                    if (!DicBillDetailPrice.ContainsKey(row))
                    {
                        DicBillDetailPrice.Add(row, priceArgs);
                    }
                }
                else
                {
                    arg.PriceDetailArg.Add(subarg);
                }
            }
            #endregion

            //调用价格计算服务IPriceService.GetSalPriceArray
            IPriceService bilService = ServiceFactory.GetPriceService(ctx);
            // One call for the shared request, then one call per row-level request, with all
            // results appended to the same list.
            List<PriceResult> LPrice = bilService.GetSalPriceArray(ctx, arg);
            if (DicBillDetailPrice != null && DicBillDetailPrice.Count != 0)
            {
                foreach (var detailPriceEntry in DicBillDetailPrice)
                {
                    var LPrice2 = bilService.GetSalPriceArray(ctx, detailPriceEntry.Value);
                    LPrice.AddRange(LPrice2); ;
                }
            }
            if (arg == null || LPrice.Count == 0)
            {
                return DicRet;
            }
            // Results are keyed by their Row. If the service returns more than one result for a
            // row, the last one in the list wins.
            foreach (PriceResult priceResult in LPrice)
            {

                if (!DicRet.ContainsKey(priceResult.Row))
                {
                    DicRet.Add(priceResult.Row, priceResult);
                }
                else
                {
                    DicRet[priceResult.Row] = priceResult;
                }
            }
            return DicRet;
        }

        /// <summary>
        /// 初始化一些字段属性等相关信息
        /// </summary>
        /// <param name="e"></param>
        private void InitInfo(AppBusinessServiceArgs e)
        {
            // Captures the context, form id and operation name, then resolves every Field from the
            // key names configured on the service meta. With no
            // SalLimitDownPriceBusinessServiceMeta it returns before resolving anything, and all
            // Field members stay null.
            this.uContex = e.Context;
            billFormId = e.FullBusinessInfo.GetForm().Id;
            //单据的BusinessInfo,并不强制获取，因为有些业务没有这个MetaData，但是使用了AbstractBusinessService
            priceCtrlTime = e.FormOperation.Operation;
            businessInfo = e.FullBusinessInfo as BusinessInfo;
            //获取配置文件中配置的信息
            SalLimitDownPriceBusinessServiceMeta metabill = e.FormBusinessService as SalLimitDownPriceBusinessServiceMeta;
            this.bussinessMeta = metabill;
            if (metabill == null)
            {
                isDoLimitDownPriceCheck = false;
                return;
            }
            this.billTypeId = businessInfo.GetField(bussinessMeta.FBillTypeIdKey);
            this.isFreeField = businessInfo.GetField(bussinessMeta.FIsFreeKey);
            this.materialIdField = businessInfo.GetField(bussinessMeta.FMaterialIdKey);
            this.purPriceFieldName = businessInfo.GetField(bussinessMeta.FTaxNetPriceKey);
            this.priceCoefficient = businessInfo.GetField(bussinessMeta.FPriceCoefficientKey);
            this.priceUnitIdField = businessInfo.GetField(bussinessMeta.FPriceUnitIdKey);
            this.limitDownPriceField = businessInfo.GetField(bussinessMeta.FLimitDownPriceKey);
            this.unitIdField = businessInfo.GetField(bussinessMeta.FUnitIdKey);
            this.currencyIdField = businessInfo.GetField(bussinessMeta.FCurrencyIdKey);
            this.priceListIdField = businessInfo.GetField(bussinessMeta.FPriceListIdKey);
            this.entryPriceListField = businessInfo.GetField(bussinessMeta.FPriceListEntryKey);
            this.billDateKeyField = businessInfo.GetField(bussinessMeta.FBillDateKey);
            this.entryTaxRateKeyField = businessInfo.GetField(bussinessMeta.FEntryTaxRateKey);
            this.qtyKeyField = businessInfo.GetField(bussinessMeta.FQtyKey);
            this.auxPropIdKeyField = businessInfo.GetField(bussinessMeta.FAuxPropIdKey);
            this.saleOrgIdKeyField = businessInfo.GetField(bussinessMeta.FSaleOrgIdKey);
            this.bomIdField = businessInfo.GetField(bussinessMeta.FBomIdKey);
            this.lotField = businessInfo.GetField(bussinessMeta.FLotKey);
            this.rowTypeKeyField = businessInfo.GetField(bussinessMeta.FRowTypeKey);
            // Checked with ContainsKey first because this key is fixed rather than taken from the
            // service meta, so a form without it yields null instead of a lookup.
            this.PromotionMatchTypeField = businessInfo.ContainsKey("FPromotionMatchType") ? businessInfo.GetField("FPromotionMatchType") : null;
            this.custIdKeyField = businessInfo.GetField(bussinessMeta.FCustIdKey);
            this.defBaseDataOField = businessInfo.GetField(bussinessMeta.FDefBaseDataOKey);
            this.defBaseDataTField = businessInfo.GetField(bussinessMeta.FDefBaseDataTKey);
            this.defAssistantOField = businessInfo.GetField(bussinessMeta.FDefAssistantOKey);
            this.defAssistantTField = businessInfo.GetField(bussinessMeta.FDefAssistantTKey);
            this.defTextOField = businessInfo.GetField(bussinessMeta.FDefTextOKey);
            this.defTextTField = businessInfo.GetField(bussinessMeta.FDefTextTKey);
        }

        /// <summary>
        /// Loads the metadata of the given form and returns the row type of its FEntity entry.
        /// DoActionBatch uses that type for each error row and for the collection that carries
        /// them. The parameter billFormId hides the field of the same name, so the field is left
        /// untouched.
        /// </summary>
        void GetSalLimitDownPriceType(Context ctx, string billFormId, out DynamicObjectType entryType)
        {
            IMetaDataService srv = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata operatingMeta = srv.Load(ctx, billFormId, true) as FormMetadata;
            entryType = ((Entity)operatingMeta.BusinessInfo.GetEntryEntity("FEntity")).DynamicObjectType; ;
        }

        /// <summary>
        /// 从缓存表查询控制数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private Dictionary<PriceCtrlClass, SalePriceCtrlInfo> GetLimitPriceCtrlInfoOneTime(Context ctx, out Dictionary<PriceCtrlClass, List<Int64>> priceUnCtrlMaterial, out Dictionary<PriceCtrlClass, List<Int64>> priceUnCtrlCustId)
        {
            // Runs three queries with the same parameters: active rules first, then the exempt
            // materials and exempt customers of those rules. It returns the rules keyed by
            // organisation, control time and bill type, and fills the two exemption maps under the
            // same keys.
            String strSql = "";
            String strSqlMaterial = "";
            String strSqlCust = "";
            List<SqlParam> paramList = new List<SqlParam>();
            // Upper-cased here because every query compares against UPPER(FBillFormId).
            paramList.Add(new SqlParam("@FormId", KDDbType.String, billFormId.ToUpperInvariant()));
            // In order-change mode the queries ignore the control time and sort the rules by it:
            // SAVE first, then SUBMIT, then AUDIT. Combined with the first-wins insert below, the
            // earliest configured time decides the level for each organisation and bill type.
            if (isOrderChange)
            {
                strSql = @" SELECT FORGID,FBILLTYPEID,FLIMITPRICECTRL as PriceControlLevel,FLIMITPRICECTRLTIME as PriceControlTime,FPRICECHECKSOURCE FPRICESRCCHECKLEVEL,
                                       CASE FLIMITPRICECTRLTIME  WHEN 'SAVE' THEN 'A' WHEN 'SUBMIT' THEN 'B' WHEN 'AUDIT' THEN 'C' END ORDERCOLUMN
                                       FROM t_sal_pricesysparam WHERE FLimitPriceCtrl <> '1' AND UPPER(FBillFormId) = @FormId ORDER BY ORDERCOLUMN "; //此处需要按优先级别去取值

                strSqlMaterial = @"SELECT A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FMATERIALID FROM T_SAL_PRICESYSPARAMUCMAT A WHERE EXISTS
                    (SELECT B.FORGID,B.FBILLTYPEID,B.FLIMITPRICECTRLTIME,B.FBILLFORMID
                    FROM T_SAL_PRICESYSPARAM B WHERE B.FLimitPriceCtrl <> '1' AND UPPER(B.FBillFormId) = @FormId
                    AND A.FORGID=B.FORGID AND UPPER(A.FBILLFORMID)=UPPER(B.FBILLFORMID) AND A.FBILLTYPEID=B.FBILLTYPEID AND A.FLIMITPRICECTRLTIME=B.FLIMITPRICECTRLTIME)
                    GROUP BY A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FMATERIALID";//不受控物料

                strSqlCust = @"SELECT A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FCUSTID FROM T_SAL_PRICESYSPARAMUCCUST A WHERE EXISTS
                    (SELECT B.FORGID,B.FBILLTYPEID,B.FLIMITPRICECTRLTIME,B.FBILLFORMID
                    FROM T_SAL_PRICESYSPARAM B WHERE B.FLimitPriceCtrl <> '1' AND UPPER(B.FBillFormId) = @FormId
                    AND A.FORGID=B.FORGID AND UPPER(A.FBILLFORMID)=UPPER(B.FBILLFORMID) AND A.FBILLTYPEID=B.FBILLTYPEID AND A.FLIMITPRICECTRLTIME=B.FLIMITPRICECTRLTIME)
                    GROUP BY A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FCUSTID";//不受控客户

            }
            else
            {
                // @CtrlTime exists only in this branch, and all three queries in it filter on it.
                paramList.Add(new SqlParam("@CtrlTime", KDDbType.String, priceCtrlTime.ToUpperInvariant()));

                // Rules with FLimitPriceCtrl '1' are excluded here and in both exemption queries,
                // so they never produce a key.
                strSql = @" SELECT FORGID,FBILLTYPEID,FLIMITPRICECTRL as PriceControlLevel,FLIMITPRICECTRLTIME as PriceControlTime,FPRICECHECKSOURCE FPRICESRCCHECKLEVEL 
                                       FROM t_sal_pricesysparam WHERE FLimitPriceCtrl <> '1' AND UPPER(FBillFormId) = @FormId AND UPPER(FLIMITPRICECTRLTIME) = @CtrlTime "; //此处需要按优先级别去取值

                // EXISTS ties each exempt material to an active rule with the same organisation,
                // form, bill type and control time. GROUP BY removes duplicate rows.
                strSqlMaterial = @"SELECT A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FMATERIALID FROM T_SAL_PRICESYSPARAMUCMAT A WHERE EXISTS
                    (SELECT B.FORGID,B.FBILLTYPEID,B.FLIMITPRICECTRLTIME,B.FBILLFORMID
                    FROM T_SAL_PRICESYSPARAM B WHERE B.FLimitPriceCtrl <> '1' AND UPPER(B.FBillFormId) = @FormId AND UPPER(B.FLIMITPRICECTRLTIME) = @CtrlTime 
                    AND A.FORGID=B.FORGID AND UPPER(A.FBILLFORMID)=UPPER(B.FBILLFORMID) AND A.FBILLTYPEID=B.FBILLTYPEID AND UPPER(A.FLIMITPRICECTRLTIME)=UPPER(B.FLIMITPRICECTRLTIME))
                    GROUP BY A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FMATERIALID";//不受控物料

                strSqlCust = @"SELECT A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FCUSTID FROM T_SAL_PRICESYSPARAMUCCUST A WHERE EXISTS
                    (SELECT B.FORGID,B.FBILLTYPEID,B.FLIMITPRICECTRLTIME,B.FBILLFORMID
                    FROM T_SAL_PRICESYSPARAM B WHERE B.FLimitPriceCtrl <> '1' AND UPPER(B.FBillFormId) = @FormId AND UPPER(B.FLIMITPRICECTRLTIME) = @CtrlTime 
                    AND A.FORGID=B.FORGID AND UPPER(A.FBILLFORMID)=UPPER(B.FBILLFORMID) AND A.FBILLTYPEID=B.FBILLTYPEID AND UPPER(A.FLIMITPRICECTRLTIME)=UPPER(B.FLIMITPRICECTRLTIME))
                    GROUP BY A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FCUSTID";//不受控客户

            }


            Dictionary<PriceCtrlClass, SalePriceCtrlInfo> dict = new Dictionary<PriceCtrlClass, SalePriceCtrlInfo>();
            priceUnCtrlMaterial = new Dictionary<PriceCtrlClass, List<Int64>>();   //优先级高不参与限价检查的物料
            priceUnCtrlCustId = new Dictionary<PriceCtrlClass, List<Int64>>();   //优先级高不参与限价检查的客户



            List<PriceCtrlClass> listInfoKeys = new List<PriceCtrlClass>();
            String orign = string.Empty;
            String billtype = string.Empty;
            String ctrlTime = string.Empty;
            String priceCtrlLv = string.Empty;

            // 根据组织分类
            using (IDataReader rder = DBUtils.ExecuteReader(ctx, strSql, paramList))
            {
                //分组获取数据
                while (rder.Read())
                {

                    // Keys are built from the raw column text. PriceCtrlClass upper-cases the
                    // result, so case differences in stored ids or times do not split keys.
                    orign = Convert.ToString(rder["FORGID"]);
                    billtype = Convert.ToString(rder["FBILLTYPEID"]);
                    if (isOrderChange)
                    {
                        // Every rule is keyed under SAVE in this mode, which matches the key
                        // CanStartupPriceCtrl builds only when priceCtrlTime is Save.
                        ctrlTime = "SAVE";
                    }
                    else {
                        ctrlTime = Convert.ToString(rder["PriceControlTime"]);
                    }
                    priceCtrlLv = Convert.ToString(rder["PriceControlLevel"]);
                    //在价格控制分类集合的数据
                    PriceCtrlClass obj = new PriceCtrlClass(orign, billtype, ctrlTime);
                    // Every returned row is listed, duplicates included; the list only drives the
                    // exemption grouping below.
                    listInfoKeys.Add(obj);
                    // First wins: a later row with the same key, such as a SUBMIT rule after a
                    // SAVE rule in order-change mode, is ignored.
                    if (!dict.ContainsKey(obj))
                    {
                        //存放价格控制策略
                        SalePriceCtrlInfo ifo = new SalePriceCtrlInfo();
                        ifo.PriceCtrlLevel = priceCtrlLv;
                        // Keeps the configured control time even when the key was forced to SAVE.
                        ifo.CtrlTime = Convert.ToString(rder["PriceControlTime"]);
                        dict.Add(obj, ifo);
                    }
                }
            }
            //限价检查物料
            List<Int64> ucMaterial = new List<Int64>();
            List<PriceCtrlMaterialClass> metLst = new List<PriceCtrlMaterialClass>();
            // The same parameter list serves all three queries. In order-change mode it holds only
            // @FormId, which is all that those queries reference.
            using (IDataReader rder2 = DBUtils.ExecuteReader(ctx, strSqlMaterial, paramList))
            {
                while (rder2.Read())
                {
                    orign = Convert.ToString(rder2["FORGID"]);
                    billtype = Convert.ToString(rder2["FBILLTYPEID"]);
                    if (isOrderChange)
                    {
                        ctrlTime = "SAVE";
                    }
                    else
                    {
                        ctrlTime = Convert.ToString(rder2["FLIMITPRICECTRLTIME"]);
                    }

                    PriceCtrlClass obj = new PriceCtrlClass(orign, billtype, ctrlTime);
                    PriceCtrlMaterialClass objClass = new PriceCtrlMaterialClass();
                    objClass.PriceCtrlInfo = obj;
                    objClass.materialId = Convert.ToInt64(rder2["FMATERIALID"]);
                    metLst.Add(objClass);
                }
            }

            List<Int64> custIdUnCtrl = new List<Int64>();
            List<PriceCtrlCustIdClass> custLst = new List<PriceCtrlCustIdClass>();
            using (IDataReader rdCust = DBUtils.ExecuteReader(ctx, strSqlCust, paramList))
            {
                while (rdCust.Read())
                {
                    orign = Convert.ToString(rdCust["FORGID"]);
                    billtype = Convert.ToString(rdCust["FBILLTYPEID"]);
                    if (isOrderChange)
                    {
                        ctrlTime = "SAVE";
                    }
                    else
                    {
                        ctrlTime = Convert.ToString(rdCust["FLIMITPRICECTRLTIME"]);
                    }

                    PriceCtrlClass obj = new PriceCtrlClass(orign, billtype, ctrlTime);
                    PriceCtrlCustIdClass objClass = new PriceCtrlCustIdClass();
                    objClass.PriceCtrlInfo = obj;
                    objClass.custId = Convert.ToInt64(rdCust["FCUSTID"]);
                    custLst.Add(objClass);
                }
            }

            // For each rule key, gathers the exempt materials and customers whose key string
            // matches. A key that is already present or has no exemptions is not added, so
            // duplicates in listInfoKeys do no harm.
            if (listInfoKeys.Count > 0)
            {
                for (int i = 0; i < listInfoKeys.Count; i++)
                {
                    ucMaterial = new List<Int64>();
                    PriceCtrlClass obj = listInfoKeys[i];
                    var materialLst = metLst.Where(p => p.PriceCtrlInfo.PriceCtrlInfoString == obj.PriceCtrlInfoString).ToList();
                    foreach (PriceCtrlMaterialClass item in materialLst)
                    {
                        ucMaterial.Add(item.materialId);
                    }
                    if (!priceUnCtrlMaterial.ContainsKey(obj) && ucMaterial.Count > 0)
                    {
                        priceUnCtrlMaterial.Add(obj, ucMaterial);
                    }

                    custIdUnCtrl = new List<Int64>();
                    var custidLst = custLst.Where(p => p.PriceCtrlInfo.PriceCtrlInfoString == obj.PriceCtrlInfoString).ToList();
                    foreach (PriceCtrlCustIdClass item in custidLst)
                    {
                        custIdUnCtrl.Add(item.custId);
                    }
                    if (!priceUnCtrlCustId.ContainsKey(obj) && custIdUnCtrl.Count > 0)
                    {
                        priceUnCtrlCustId.Add(obj, custIdUnCtrl);
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// 销售价格控制的配置对象
        /// </summary>
        internal class PriceCtrlClass
        {
            /// <summary>
            /// Key text in the form ORG-TIME-BILLTYPE, upper-cased. Example: organisation 100, time
            /// Save and bill type abc give 100-SAVE-ABC.
            /// </summary>
            internal String PriceCtrlInfoString;

            internal PriceCtrlClass(string orign, string billtype, string ctrlTime)
            {
                PriceCtrlInfoString = (orign + "-" + ctrlTime + "-" + billtype).ToUpperInvariant();
            }

            /// <summary>
            /// Compares the key text ignoring case. Because the text is already upper-cased, the
            /// case-sensitive hash code stays consistent with this comparison, which the dictionary
            /// lookups rely on.
            /// </summary>
            public override bool Equals(object obj)
            {
                PriceCtrlClass other = obj as PriceCtrlClass;
                return this.PriceCtrlInfoString.Equals(other.PriceCtrlInfoString, StringComparison.CurrentCultureIgnoreCase);
            }

            public override int GetHashCode()
            {
                return this.PriceCtrlInfoString.GetHashCode();
            }

        }

        /// <summary>
        /// Settings of one rule: PriceCtrlLevel decides whether and how violations are reported,
        /// and CtrlTime is passed on to the interaction form.
        /// </summary>
        internal class SalePriceCtrlInfo
        {

            private String priceCtrlLevel;

            internal String PriceCtrlLevel
            {
                get { return priceCtrlLevel; }
                set { priceCtrlLevel = value; }
            }

            private String priceSourceCheckLevel;

            internal String PriceSourceCheckLevel
            {
                get { return priceSourceCheckLevel; }
                set { priceSourceCheckLevel = value; }
            }

            private String ctrlTime;

            internal String CtrlTime
            {
                get { return ctrlTime; }
                set { ctrlTime = value; }
            }
        }


        /// <summary>
        /// Pairs an exempt material id with the rule key it belongs to, so exemptions can be
        /// grouped per key.
        /// </summary>
        internal class PriceCtrlMaterialClass
        {
            public PriceCtrlClass PriceCtrlInfo { get; set; }
            public long materialId { get; set; }
        }

        /// <summary>
        /// Pairs an exempt customer id with its rule key, for the same grouping.
        /// </summary>
        internal class PriceCtrlCustIdClass
        {
            public PriceCtrlClass PriceCtrlInfo { get; set; }
            public long custId { get; set; }
        }

        /// <summary>
        /// 根据一次查询的缓存表结果集，判断是否要进行限价控制
        /// </summary>
        /// <param name="item"></param>
        /// <param name="dict"></param>
        /// <returns></returns>
        private SalePriceCtrlInfo CanStartupPriceCtrl(DynamicObject item, Dictionary<PriceCtrlClass, SalePriceCtrlInfo> dict, Dictionary<PriceCtrlClass, List<Int64>> priceUnCtrlMaterial, Dictionary<PriceCtrlClass, List<Int64>> priceUnCtrlCustId, out String billTypeId, out List<Int64> ucMaterial, out List<Int64> ucCustId)
        {
            // These empty lists are replaced below. The lists returned for a found key are the
            // ones stored in the maps, not copies.
            ucMaterial = new List<Int64>();
            ucCustId = new List<Int64>();
            String all = "8F7BFAF1AB0A4DCFBCE09A540F19C5C3";
            DynamicObject value = item[this.billTypeId.PropertyName] as DynamicObject;
            string type = value == null ? "" : Convert.ToString(value["Id"]);
            value = item[saleOrgIdKeyField.PropertyName] as DynamicObject;
            // A bill without an organisation looks up keys that begin with 0.
            string orign = value == null ? "0" : Convert.ToString(value["Id"]);

            PriceCtrlClass obj = new PriceCtrlClass(orign, type, priceCtrlTime);  //独立单据类型

            PriceCtrlClass objAll = new PriceCtrlClass(orign, all, priceCtrlTime);//全部单据类型

            // Exemptions and rules are each looked up first by the bill's own type, then by the
            // all-types key. Example: a bill of type T in organisation 100 on Save, where only the
            // all-types rule exists, gets that rule and its exemptions, and billTypeId returns the
            // all-types id.
            if (priceUnCtrlMaterial.ContainsKey(obj))
            {
                ucMaterial = priceUnCtrlMaterial[obj];
            }
            else if (priceUnCtrlMaterial.ContainsKey(objAll))
            {
                ucMaterial = priceUnCtrlMaterial[objAll];
            }
            else
            {
                ucMaterial = new List<Int64>();
            }

            if (priceUnCtrlCustId.ContainsKey(obj))
            {
                ucCustId = priceUnCtrlCustId[obj];
            }
            else if (priceUnCtrlCustId.ContainsKey(objAll))
            {
                ucCustId = priceUnCtrlCustId[objAll];
            }
            else
            {
                ucCustId = new List<Int64>();
            }

            // A rule for the bill's own type takes precedence over the all-types rule of the same
            // organisation and time.
            if (dict.ContainsKey(obj))
            {
                billTypeId = type;
                return dict[obj];
            }
            else if (dict.ContainsKey(objAll))
            {
                billTypeId = all;
                return dict[objAll];
            }
            else
            {
                billTypeId = string.Empty;
                return null;
            }

        }

        /// <summary>
        /// 比较明细中的价格，看其是否超低
        /// </summary>
        /// <param name="orderDetail"></param>
        /// <param name="finacialObj"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool IsPriceOK(DynamicObject orderDetail, DynamicObject finacialObj, Context ctx, Dictionary<Int32, PriceResult> limitPriceDict, int row, bool isSOAutoManualPriceAndNoPriceList, bool para_GetLimitSalePriceFromPriceList)
        {
            // Returns true when the row's price is below its floor, meaning the row violates the
            // rule. Free rows never do.
            bool isFree = this.isFreeField != null && Convert.ToBoolean(orderDetail[isFreeField.PropertyName]);
            if (isFree)//是赠品则返回false，不做价格管控
            {
                return false;
            }

            decimal priceStander = Convert.ToDecimal(orderDetail[this.purPriceFieldName.PropertyName]);// 单价
            decimal lowerPrice = 0;
            // The floor source matches InitErrorObjInfo: the row field when price-list floors are
            // off or the manual-price fallback applies, otherwise the service result for this row
            // if there is one.
            if (!para_GetLimitSalePriceFromPriceList || isSOAutoManualPriceAndNoPriceList)
                lowerPrice = Convert.ToDecimal(orderDetail[limitDownPriceField.PropertyName]);
            else
                lowerPrice = limitPriceDict.ContainsKey(row) ? limitPriceDict[row].LowerPrice : Convert.ToDecimal(orderDetail[limitDownPriceField.PropertyName]);

            decimal priceBodyRatio = Convert.ToDecimal(orderDetail[priceCoefficient.PropertyName]);// 价格系数7.3.9新增


            // Example: a floor of 10 with coefficient 4 becomes 2.5, so with priceDigits 2 a price
            // of 2.49 violates and 2.50 does not. A coefficient of 0 leaves the floor at 10.
            if (priceBodyRatio != 0)
            {
                lowerPrice = lowerPrice / priceBodyRatio;
            }

            // Only the floor is rounded, to the bill currency's priceDigits; the unit price is
            // compared as stored. Example: 10 / 3 = 3.3333... rounds to 3.33 at two digits, so a
            // price of 3.33 passes.
            if (priceStander < decimal.Round(lowerPrice, priceDigits))
            {
                return true;
            }
            return false;
        }

        #region 辅助方法

        /// <summary>
        /// 根据不同操作获取不同描述
        /// </summary>
        /// <param name="ctrlTime"></param>
        /// <returns></returns>
        private string GetOperationDesc(String ctrlTime)
        {
            // Maps the operation name to its localized label regardless of case. Any other
            // operation gives an empty string in the message.
            switch (ctrlTime.ToUpper())
            {
                case "SAVE":
                    return ResManager.LoadKDString("保存", "005116030001405", SubSystemType.SCM);
                case "SUBMIT":
                    return ResManager.LoadKDString("提交", "004103000014300", SubSystemType.SCM);
                case "AUDIT":
                    return ResManager.LoadKDString("审核", "004103000014301", SubSystemType.SCM);
            }
            return "";
        }

        /// <summary>
        /// 是否要显示信息
        /// </summary>
        /// <param name="item"></param>
        /// <param name="dict"></param>
        /// <returns></returns>
        private bool IsNeedShowMessage(DynamicObject item, Dictionary<PriceCtrlClass, SalePriceCtrlInfo> dict, out ErrorLevel errorLevel)
        {
            // Looks up the bill's rule the same way as CanStartupPriceCtrl, own type first and
            // then all types, and reports whether its level is 2, 3 or 4. With no matching rule
            // the level stays empty and the result is false.
            String all = "8F7BFAF1AB0A4DCFBCE09A540F19C5C3";
            DynamicObject value = item[this.billTypeId.PropertyName] as DynamicObject;
            string type = value == null ? "" : Convert.ToString(value["Id"]);

            value = item[saleOrgIdKeyField.PropertyName] as DynamicObject;
            string orign = value == null ? "" : Convert.ToString(value["Id"]);

            bool needShowMessage = false;
            {
                string priceCtrlLevel = string.Empty;
                PriceCtrlClass obj = new PriceCtrlClass(orign, type, priceCtrlTime);
                if (dict.ContainsKey(obj))
                {
                    priceCtrlLevel = dict[obj].PriceCtrlLevel;
                }
                else
                {
                    PriceCtrlClass objAll = new PriceCtrlClass(orign, all, priceCtrlTime);
                    if (dict.ContainsKey(objAll))
                    {
                        priceCtrlLevel = dict[objAll].PriceCtrlLevel;
                    }
                }

                needShowMessage = priceCtrlLevel.Equals("3") || priceCtrlLevel.Equals("4") || priceCtrlLevel.Equals("2");
                // Level 2 maps to Prompt, and every other level, including an empty one, maps to
                // Error.
                errorLevel = priceCtrlLevel.Equals("2") ? ErrorLevel.Prompt : ErrorLevel.Error;
            }
            return needShowMessage;
        }

        /// <summary>
        /// 根据ID集合重新加载数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billIds">ID集合</param>
        /// <param name="type">数据实体类</param>
        /// <returns></returns>
        private DynamicObject[] ReLoadData(Context ctx, object[] billIds, DynamicObjectType type)
        {
            // Reads the bills by id, trying the session cache first and going to the database only
            // when the cache returns no bills at all.
            DynamicObject[] ret;
            IViewService viewService = ServiceHelper.GetService<IViewService>();

            //先从会话缓存（相当于本地缓存）中获取单据
            ret = viewService.LoadFromCache(ctx, billIds, type);
            //如果没有从会话缓存获取到，则强制查询数据库
            if (ret.Count() == 0)
            {
                ret = viewService.Load(ctx, billIds, type);
            }
            return ret;
        }
        #endregion

    }
}
