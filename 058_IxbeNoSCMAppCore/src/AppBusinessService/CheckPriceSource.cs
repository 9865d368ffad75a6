/*
 * Checks that sales bill rows have a system price wherever the price parameter table asks for a
 * price source check, and raises an interaction prompt listing the rows that fail. DoActionBatch
 * drops store-retail outbound and return bills, then calls InitInfo, which turns the configured
 * field keys into Field members that the later steps read. GetLimitPriceCtrlInfoOneTime loads the
 * control rules and the uncontrolled material and customer lists once per batch, keyed by
 * PriceCtrlClass. For each bill, CanStartupPriceCtrl picks its rule, rows are filtered, and
 * failures become rows of the check form's entry, passed to the prompt through the operation
 * option.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.Common.BusinessEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// 销售价格来源检查服务插件
    /// </summary>
    [Description("销售价格来源检查服务")]
    public class CheckPriceSource : AbstractAppBusinessService
    {
        #region 全局变量
        private string billFormId = "";
        /// <summary>
        /// Field members resolved by InitInfo from the keys configured on the service metadata.
        /// They stay null when GetField finds no field for a key, so each read below must run after
        /// InitInfo.
        /// </summary>
        private Field materialField;
        private Field systemPriceField;
        private Field billnoField;
        private Field saleOrgIdField;
        private Field billTypeIdField;
        /// <summary>
        /// Optional fields; each read below tests for null and falls back to "not free", an empty
        /// row type or an empty customer.
        /// </summary>
        private Field isFreeField;//是否赠品
        private Field rowTypeKeyField;//行类型
        private Field custIdKeyField;//客户
        /// <summary>
        /// 促销匹配类型
        /// </summary>
        private Field PromotionMatchTypeField;
        /// <summary>
        /// Context, operation code and business info for the current call. InitInfo overwrites them
        /// each time, so the instance carries state from one call to the next.
        /// </summary>
        private Context uContex;
        /// <summary>
        /// Operation code of the current call, such as SAVE, SUBMIT or AUDIT. It is the
        /// control-time part of every PriceCtrlClass key built in CanStartupPriceCtrl.
        /// </summary>
        private string ctrlTime;
        private BusinessInfo businessInfo;
        private CheckPriceSourceBusinessServiceMeta bussinessMeta;
        /// <summary>
        /// Read from the IsOrderChange option variable. When true, control rows of every control
        /// time are loaded and all are keyed as SAVE.
        /// </summary>
        private bool isOrderChange = false;

        #endregion

        #region 属性   

        /// <summary>
        /// Returning true asks the platform to pass the whole set of selected bills to
        /// DoActionBatch in one call, so the control queries run once per batch and not once per
        /// bill.
        /// </summary>
        public override bool RequestBatchProcess
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region 重写方法
        /// <summary>
        /// 获取服务需要用到的字段
        /// </summary>
        /// <param name="fieldKeys"></param>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            // 获取单据类型
            fieldKeys.Add("FBillTypeId");

            // Free-item flag; rows marked free are never checked.
            fieldKeys.Add("FIsFree");
            // 获取物料
            fieldKeys.Add("FMaterialId");
            // 销售组织
            fieldKeys.Add("FSaleOrgId");
            // 单据编号
            fieldKeys.Add("FBillNo");
            // 系统定价
            fieldKeys.Add("FSysPrice");
            // Store-retail flag on the outbound and return finance entities. DoActionBatch reads
            // it to skip store-retail bills, so it must be loaded here.
            fieldKeys.Add("FISGENFORIOS");//门店零售

            //行类型来源销售价格
            fieldKeys.Add("FRowType");
            //客户，无销售账号时无法获取系统定价
            fieldKeys.Add("FCustId");
            // 促销匹配类型
            fieldKeys.Add("FPromotionMatchType");
            // The base call runs after the keys are added, so the platform sees the whole list
            // when it decides which properties to load.
            base.PreparePropertys(fieldKeys);
        }

        /// <summary>
        /// 执行批量操作的插件逻辑入口。
        /// </summary>
        /// <param name="e">包括操作数据的操作服务端参数</param>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            // ========================================================================== 【BIGIN】过滤不参与特殊业务环节的单据
            List<object> billIds = new List<object>();
            // 批量处理或单张处理
            if (e.DataEntities.Length == 0)
            {
                // Nothing was selected, so no check runs and no prompt is raised.
                return;
            }
            // Upper-cased name of the entity type, compared with the form ids of the two stock
            // bills that carry a store-retail flag.
            string entityKey;
            // Decides which bills take part. Outbound and return bills are kept only when the flag
            // in the first row of their finance entity reads "FALSE", so store-retail bills are
            // skipped. Every other bill type is always kept.
            foreach (ExtendedDataEntity dataEntity in e.DataEntities)
            {
                entityKey = dataEntity.DataEntity.DynamicObjectType.ToString().ToUpperInvariant();

                if (entityKey == "SAL_OUTSTOCK".ToUpperInvariant())
                {// 销售出库单
                    if (((DynamicObjectCollection)dataEntity.DataEntity["SAL_OUTSTOCKFIN"])[0]["ISGENFORIOS"].ToString().ToUpperInvariant() == "FALSE")
                    {// 非门店零售
                        billIds.Add(dataEntity["Id"]);
                    }
                }
                else if (entityKey == "SAL_RETURNSTOCK".ToUpperInvariant())
                {// 退货单
                    if (((DynamicObjectCollection)dataEntity.DataEntity["SAL_RETURNSTOCKFIN"])[0]["ISGENFORIOS"].ToString().ToUpperInvariant() == "FALSE")
                    {// 非门店零售
                        billIds.Add(dataEntity["Id"]);
                    }
                }
                else
                {
                    billIds.Add(dataEntity["Id"]);
                }
            }
            // Every selected bill was store-retail, so there is nothing to check.
            if (billIds.Count < 1)
            {
                return;
            }
            // ========================================================================== 【END 】过滤不参与特殊业务环节的单据

            ExtendedDataEntity[] dyObjs = e.DataEntities.Where(p => billIds.Contains(p["Id"])).ToArray();
            // Keeps the bills that passed the filter, in their original order, matching on the Id
            // value.
            if (dyObjs.Count() < 1)
            {
                return;
            }

            // 初始化服务的一些信息
            bool ifInitSucess = this.InitInfo(e);
            // InitInfo returns false when the service metadata is not a
            // CheckPriceSourceBusinessServiceMeta. The field members are then unset, so the method
            // stops here instead of reading them.
            if (!ifInitSucess)
            {
                return;
            }

            // This must run before GetLimitPriceCtrlInfoOneTime, because that method picks its SQL
            // and its control time from isOrderChange.
            e.Option.TryGetVariableValue<bool>("IsOrderChange", ref isOrderChange);

            Dictionary<PriceCtrlClass, List<long>> priceUnCtrlMaterial = new Dictionary<PriceCtrlClass, List<long>>();
            Dictionary<PriceCtrlClass, List<long>> priceUnCtrlCustId = new Dictionary<PriceCtrlClass, List<long>>();
            // One read for the whole batch. It returns the check level per org, bill type and
            // control time, plus the material and customer ids that are exempt for each such key.
            Dictionary<PriceCtrlClass, SalePriceCtrlInfo> salePriceCtlInfoDict = GetLimitPriceCtrlInfoOneTime(e.Context, out priceUnCtrlMaterial, out priceUnCtrlCustId);
            if (salePriceCtlInfoDict.Count == 0)
            {//无需要控制的组织、单据
                // No rule enables a price source check for this form and control time, so every
                // bill passes.
                return;
            }

            // Throws when any of the four fields needed for every row is missing, so the loop
            // below never reads through a null Field.
            this.CheckFieldIsNull(new List<Field> { this.materialField, this.saleOrgIdField, this.systemPriceField, this.custIdKeyField });

            bool isOpenSoGenPur = false;
            CommonService commonService = new CommonService();

            HashSet<long> orgList = new HashSet<long>();
            DynamicObject saleOrg = null;
            long saleOrgId = 0;
            long custId = 0;

            SalePriceCtrlInfo currentPriceCtrlInfo = null;
            SalePriceCtrlInfo errorPriceCtrlInfo = null;
            DynamicObjectType errorEntityType = null;
            // The check form whose entry type shapes the error rows. Its id is also the
            // interaction key, the form shown by the prompt and the option variable that carries
            // the rows.
            string checkPriceSourceTypeFormId = "SAL_CHECKPRICESOURCEFB";
            GetCheckPriceSourceType(e.Context, checkPriceSourceTypeFormId, out errorEntityType);
            DynamicObjectCollection errorDynObjCollection = new DynamicObjectCollection(errorEntityType);

            // Template filled with bill number, 1-based row position and material name.
            string checkMessage = ResManager.LoadKDString("价格参数控制，单据{0}中第{1}行物料{2}需要有系统定价", "004001030029476", SubSystemType.SCM);
            // Each kept bill is checked on its own, but every failing row is gathered into one
            // collection so that the prompt lists all of them together.
            foreach (ExtendedDataEntity item in dyObjs)
            {
                saleOrg = item[this.saleOrgIdField.PropertyName] as DynamicObject;
                saleOrgId = (saleOrg != null) ? Convert.ToInt64(saleOrg["Id"]) : 0;
                // The sales-org system parameter SonMaterialGetPrice decides below whether rows of
                // type "Son" are checked. Without an org the parameter is treated as off.
                if (saleOrgId > 0)
                {//获取销售组织账套下是否启用委外商的销售订单生成采购订单物料根据销售订单委外加工物料自动代入
                    object systemProfileObj = commonService.GetSystemProfile(e.Context, saleOrgId, "SAL_SystemParameter", "SonMaterialGetPrice", false);
                    isOpenSoGenPur = systemProfileObj != null && Convert.ToBoolean(systemProfileObj);
                }
                else
                {
                    isOpenSoGenPur = false;
                }
                // A missing org counts as id 0, so a batch with one bill that has no org and one
                // that does also counts as two orgs.
                if (!orgList.Contains(saleOrgId))
                {
                    orgList.Add(saleOrgId);
                }
                // The check is limited to one sales org per batch. The second distinct org aborts
                // the whole operation with an exception before any prompt is built.
                if (orgList.Count > 1)
                {
                    // 不能同时选择多个组织下的单据进行价格来源检查控制！
                    this.OperationResult.IsSuccess = false;
                    throw new KDException("", ResManager.LoadKDString("不能同时选择多个组织下的单据进行价格来源检查控制", "004001030029475", SubSystemType.SCM));
                }

                // 获取组织单据的价格控制信息
                List<long> skuIDList = new List<long>();
                List<long> custIdList = new List<long>();
                // Returns the control entry for this bill's org, bill type and operation, or null
                // when no rule applies. It also returns the exempt material and customer lists for
                // the same key.
                currentPriceCtrlInfo = this.CanStartupPriceCtrl(item, salePriceCtlInfoDict,
                    priceUnCtrlMaterial, priceUnCtrlCustId, out skuIDList, out custIdList);
                if (currentPriceCtrlInfo != null)
                {// 表示测物料或客户需要启用价格控制
                    DynamicObject custObj = item[this.custIdKeyField.PropertyName] as DynamicObject;
                    custId = (custObj != null) ? Convert.ToInt64(custObj["Id"]) : 0;
                    // A bill with no customer is always checked. A bill whose customer is on the
                    // exempt list is skipped whole.
                    if (custId <= 0 || !custIdList.Contains(custId))
                    {//如果客户ID不在不控制的客户ID列表中
                        DynamicObjectCollection entryRows = item[this.materialField.Entity.EntryName] as DynamicObjectCollection;
                        // Counts every entry row, including the ones skipped below, so the row
                        // number in the message is the row's 1-based position in the entry.
                        int i = 0;
                        foreach (DynamicObject entryRow in entryRows)
                        {
                            i++;
                            //这里，物料不能为空，否则会报错
                            DynamicObject materialObj = entryRow[this.materialField.PropertyName] as DynamicObject;
                            long materialId = (materialObj != null) ? Convert.ToInt64(materialObj["Id"]) : 0;
                            // Materials on the exempt list are not checked. A row without a
                            // material gives id 0 and carries on to the next tests.
                            if (materialId > 0 && skuIDList.Contains(materialId))
                            {//如果不控制的SKU列表中包含物料ID
                                continue;
                            }
                            DynamicObject material = entryRow["MaterialId"] as DynamicObject;
                            string clsId = string.Empty;
                            // Reads the ERP class from the first MaterialBase row when that
                            // property exists; otherwise the class is empty and this skip is not
                            // taken.
                            if (material != null && material.DynamicObjectType.Properties.ContainsKey("MaterialBase"))
                            {
                                DynamicObjectCollection materialBaseCol = material["MaterialBase"] as DynamicObjectCollection;
                                if (materialBaseCol != null && materialBaseCol.Count > 0)
                                {
                                    DynamicObject materialBaseObj = materialBaseCol[0];
                                    clsId = materialBaseObj.DynamicObjectType.Properties.ContainsKey("ErpClsID") ? Convert.ToString(materialBaseObj["ErpClsID"]) : string.Empty;
                                }
                            }
                            if (clsId == "6")//ERP物料类别   6=成套件
                                continue;

                            string rowType = this.rowTypeKeyField == null ? string.Empty : Convert.ToString(entryRow[this.rowTypeKeyField.PropertyName]);
                            // Rows of type "Son" are checked only when the org parameter read
                            // above is on; otherwise they are skipped.
                            if (StringUtils.EqualsIgnoreCase(rowType, "Son") && !isOpenSoGenPur)
                            {// 对于子件来源是销售价格，且没开启【销售订单生成采购订单后，采购委外物料根据销售订单委外加工物料自动代入】参数的，不检查子件价格是否为销售价格
                                continue;
                            }
                            string promotionMatchType = this.PromotionMatchTypeField == null ? "" : Convert.ToString(entryRow[this.PromotionMatchTypeField.PropertyName]);
                            // Rows whose promotion match type is "1" or "2" are exempt from the
                            // price source check.
                            if (StringUtils.EqualsIgnoreCase(promotionMatchType, "1") || StringUtils.EqualsIgnoreCase(promotionMatchType, "2"))
                            {
                                //促销匹配类型为1、2的，不受价格来源限制
                                continue;
                            }

                            // 是否赠品
                            bool isFree = this.isFreeField == null ? false : Convert.ToBoolean(entryRow[this.isFreeField.PropertyName]);
                            // A row fails only when it is not free, the level is not NONE and its
                            // system price is exactly zero. For example, a paid row with SysPrice
                            // 0 under level WARNINGS is added to the error list.
                            if (!isFree && !currentPriceCtrlInfo.PriceSourceCheckLevel.Equals("NONE", StringComparison.CurrentCultureIgnoreCase))
                            {
                                decimal sysPrice = Convert.ToDecimal(entryRow[this.systemPriceField.PropertyName]);
                                if (sysPrice != 0m)
                                {
                                    // 已有系统定价的不需检查
                                    continue;
                                }

                                // 获取不符合条件的订单，添加错误提示
                                // "价格参数控制，单据{0}中第{1}行物料{2}需要有系统定价"
                                DynamicObject materialInfo = entryRow[this.materialField.PropertyName] as DynamicObject;
                                // The material is taken again from the same field as at the start
                                // of the row; its Name fills the third placeholder.
                                string message = string.Format(checkMessage, item["BillNo"], i, materialInfo["Name"]);

                                DynamicObject errorDynObj = new DynamicObject(errorEntityType);
                                this.InitErrorObjInfo(errorDynObj, entryRow, item["BillNo"], i, message);
                                errorDynObjCollection.Add(errorDynObj);
                                // Remembers the control entry of the latest failing row. Its level
                                // later decides how the prompt behaves for the whole batch.
                                errorPriceCtrlInfo = currentPriceCtrlInfo;
                            }
                        }
                    }
                }
            }

            // 存在不符合条件的记录时，进行交互提示
            if (errorDynObjCollection.Count > 0 && !OperateOptionExt.HasInteractionFlag(this.Option, checkPriceSourceTypeFormId))
            {
                // The prompt is raised only when there are failures and the option does not
                // already carry the interaction flag for the check form. A call that comes back
                // with that flag set finishes without a prompt.
                KDInteractionException interactionException = new KDInteractionException(this.Option, checkPriceSourceTypeFormId);
                currentPriceCtrlInfo = errorPriceCtrlInfo;
                // WARNINGS makes the prompt interactive so the user can choose to continue,
                // FORTHFROMPRICRLIST makes it non-interactive so the operation fails, and any
                // other level gets a generic limit-price message that is interactive but not shown
                // on mobile.
                switch (currentPriceCtrlInfo.PriceSourceCheckLevel)
                {
                    case "WARNINGS":
                        interactionException.InteractionContext.SimpleMessage = ResManager.LoadKDString("存在记录不符合价格来源检查控制条件，是否继续操作？", "004001000033251", SubSystemType.SCM);
                        interactionException.InteractionContext.SupportMobile = true;
                        interactionException.InteractionContext.IsInteractive = true;
                        break;
                    case "FORTHFROMPRICRLIST":
                        interactionException.InteractionContext.SimpleMessage = ResManager.LoadKDString("存在记录不符合价格来源检查控制条件，操作执行失败！", "004001000033252", SubSystemType.SCM);
                        interactionException.InteractionContext.SupportMobile = true;
                        interactionException.InteractionContext.IsInteractive = false;
                        break;
                    default:
                        interactionException.InteractionContext.SimpleMessage = ResManager.LoadKDString("单据不符合限价控制策略的控制要求！", "004001030030427", SubSystemType.SCM);
                        interactionException.InteractionContext.SupportMobile = false;
                        interactionException.InteractionContext.IsInteractive = true;
                        break;
                }

                interactionException.InteractionContext.Context = e.Context;
                interactionException.InteractionContext.InteractionFormId = checkPriceSourceTypeFormId;
                interactionException.InteractionContext.Option = this.Option;
                // The operation code, check level, bill FormId and the error rows are stored on
                // the option as variables, which is how the check form receives them.
                interactionException.InteractionContext.Option.SetVariableValue("FCONTROLTIME", e.FormOperation.Operation);
                interactionException.InteractionContext.Option.SetVariableValue("FCONTROLLEVEL", currentPriceCtrlInfo.PriceSourceCheckLevel);
                interactionException.InteractionContext.Option.SetVariableValue("FBILLFORMID", e.FullBusinessInfo.GetForm().Id);
                interactionException.InteractionContext.Option.SetVariableValue(checkPriceSourceTypeFormId, errorDynObjCollection);

                // Throwing ends the operation here, so nothing after the service runs until the
                // interaction is resolved.
                throw interactionException;
            }
        }

        /// <summary>
        /// 检查必填参数是否为空
        /// </summary>
        /// <param name="fields"></param>
        private void CheckFieldIsNull(List<Field> fields)
        {
            // A name is added only when the entry is null and compares equal to the matching
            // member. The collected names are joined with commas after the localized prefix of the
            // exception message.
            List<string> noConfigNames = new List<string>();
            foreach (Field f in fields)
            {
                if (f == null && f == materialField)
                {
                    noConfigNames.Add(ResManager.LoadKDString("物料编码", "004001000021853", SubSystemType.SCM));
                }
                if (f == null && f == saleOrgIdField)
                {
                    noConfigNames.Add(ResManager.LoadKDString("销售组织", "004001000021854", SubSystemType.SCM));
                }
                if (f == null && f == systemPriceField)
                {
                    noConfigNames.Add(ResManager.LoadKDString("系统定价", "004001000021855", SubSystemType.SCM));
                }
                if (f == null && f == custIdKeyField)
                {
                    noConfigNames.Add(ResManager.LoadKDString("客户", "004001030001615", SubSystemType.SCM));
                }
            }
            // When any name was collected, the operation is marked failed and an exception naming
            // the missing settings is thrown.
            if (noConfigNames.Count > 0)
            {
                string tips = string.Join(",", noConfigNames.ToArray());
                this.OperationResult.IsSuccess = false;
                throw new KDException("", ResManager.LoadKDString("价格来源检查服务的以下参数配置为空，请先在设计器中补全：", "004001000021856", SubSystemType.SCM) + tips);
            }
        }

        /// <summary>
        /// Loads the check form's metadata and returns the entity type of its FEntity entry.
        /// DoActionBatch builds its error collection and error rows from this type, so they match
        /// the form the prompt opens.
        /// </summary>
        private void GetCheckPriceSourceType(Context ctx, string billFormId, out DynamicObjectType entryType)
        {
            IMetaDataService metaService = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata formMetadata = metaService.Load(ctx, billFormId, true) as FormMetadata;
            entryType = ((Entity)formMetadata.BusinessInfo.GetEntryEntity("FEntity")).DynamicObjectType;
        }

        /// <summary>
        /// Stores the context, FormId, operation code and business info for later steps. It then
        /// resolves each configured key into a Field on the bill. Any key the bill lacks leaves its
        /// field null.
        /// </summary>
        private bool InitInfo(AppBusinessServiceArgs e)
        {
            this.uContex = e.Context;
            this.billFormId = e.FullBusinessInfo.GetForm().Id;//单据FormId
            this.ctrlTime = e.FormOperation.Operation;//控制时机
            this.businessInfo = e.FullBusinessInfo;//当前单据的全信息
            CheckPriceSourceBusinessServiceMeta currentBusinessServices = e.FormBusinessService as CheckPriceSourceBusinessServiceMeta;
            this.bussinessMeta = currentBusinessServices;
            if (currentBusinessServices == null)
            {
                return false;
            }
            // 获取物料
            this.materialField = this.businessInfo.GetField(this.bussinessMeta.FMaterialId);
            this.billnoField = this.businessInfo.GetField(this.bussinessMeta.FBillNo);
            // 系统定价
            this.systemPriceField = this.businessInfo.GetField(this.bussinessMeta.FSysPrice);
            this.saleOrgIdField = this.businessInfo.GetField(this.bussinessMeta.FSaleOrgId);
            this.billTypeIdField = this.businessInfo.GetField(this.bussinessMeta.FBillTypeId);
            this.isFreeField = this.businessInfo.GetField(this.bussinessMeta.FIsFree);
            this.rowTypeKeyField = this.businessInfo.GetField(bussinessMeta.FRowTypeKey);
            this.custIdKeyField = this.businessInfo.GetField(bussinessMeta.FCustIdKey);
            // The promotion type is read by a fixed key rather than from the service metadata, and
            // only when the bill defines that key.
            this.PromotionMatchTypeField = businessInfo.ContainsKey("FPromotionMatchType") ? businessInfo.GetField("FPromotionMatchType") : null;
            return true;
        }

        /// <summary>
        /// 批量处理，将价格控制的要求信息取出来
        /// </summary>
        /// <returns></returns>
        private Dictionary<PriceCtrlClass, SalePriceCtrlInfo> GetLimitPriceCtrlInfoOneTime(Context ctx, out Dictionary<PriceCtrlClass, List<long>> priceUnCtrlMaterial, out Dictionary<PriceCtrlClass, List<long>> priceUnCtrlCustId)
        {
            // Builds three queries that share one parameter list: control rows, exempt materials
            // and exempt customers. The exempt queries keep only rows whose org, form, bill type
            // and control time match an enabled control row.
            string sql = "";
            string materialSql = "";
            string custSql = "";
            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@FBillFormId", KDDbType.String, this.billFormId.ToUpperInvariant()));
            // In order-change mode the operation code is not used as a filter, so rows for SAVE,
            // SUBMIT and AUDIT are all read.
            if (isOrderChange == true)
            {
                //获取所有启用了价格来源检查的组织、控制时机、单据控制要求，以组织期间为主，如果组织没有设置，就取系统级
                sql = @"SELECT FORGID,FBILLTYPEID,FLIMITPRICECTRLTIME as PriceControlTime,FPRICECHECKSOURCE FPRICESRCCHECKLEVEL,
                    CASE FLIMITPRICECTRLTIME  WHEN 'SAVE' THEN 'A' WHEN 'SUBMIT' THEN 'B' WHEN 'AUDIT' THEN 'C' END ORDERCOLUMN 
                    FROM t_sal_pricesysparam WHERE FPriceCheckSource <> 'NONE' AND UPPER(FBillFormId) = @FBillFormId ORDER BY ORDERCOLUMN ";

                //控制时机为ORDERCHANGE时，将控制时机转成SAVE
                materialSql = @"SELECT A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FMATERIALID FROM T_SAL_PRICESYSPARAMUCMAT A WHERE EXISTS
                    (SELECT B.FORGID,B.FBILLTYPEID,B.FLIMITPRICECTRLTIME,B.FBILLFORMID
                    FROM T_SAL_PRICESYSPARAM B WHERE B.FPriceCheckSource <> 'NONE' AND UPPER(B.FBillFormId) = @FBillFormId
                    AND A.FORGID=B.FORGID AND UPPER(A.FBILLFORMID)=UPPER(B.FBILLFORMID) AND A.FBILLTYPEID=B.FBILLTYPEID AND A.FLIMITPRICECTRLTIME=B.FLIMITPRICECTRLTIME)
                    GROUP BY A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FMATERIALID";

                custSql = @"SELECT A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FCUSTID FROM T_SAL_PRICESYSPARAMUCCUST A WHERE EXISTS
                    (SELECT B.FORGID,B.FBILLTYPEID,B.FLIMITPRICECTRLTIME,B.FBILLFORMID
                    FROM T_SAL_PRICESYSPARAM B WHERE B.FPriceCheckSource <> 'NONE' AND UPPER(B.FBillFormId) = @FBillFormId
                    AND A.FORGID=B.FORGID AND UPPER(A.FBILLFORMID)=UPPER(B.FBILLFORMID) AND A.FBILLTYPEID=B.FBILLTYPEID AND A.FLIMITPRICECTRLTIME=B.FLIMITPRICECTRLTIME)
                    GROUP BY A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FCUSTID";
            }
            else
            {
                // The operation code is upper-cased on both sides of the comparison, so the stored
                // control time matches regardless of case.
                paramList.Add(new SqlParam("@FCtrlTime", KDDbType.String, this.ctrlTime.ToUpperInvariant()));

                //获取所有启用了价格来源检查的组织、控制时机、单据控制要求，以组织期间为主，如果组织没有设置，就取系统级
                sql = @"SELECT FORGID,FBILLTYPEID,FLIMITPRICECTRLTIME as PriceControlTime,FPRICECHECKSOURCE FPRICESRCCHECKLEVEL 
                    FROM t_sal_pricesysparam WHERE FPriceCheckSource <> 'NONE' AND UPPER(FBillFormId) = @FBillFormId AND UPPER(FLIMITPRICECTRLTIME) = @FCtrlTime ";

                materialSql = @"SELECT A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FMATERIALID FROM T_SAL_PRICESYSPARAMUCMAT A WHERE EXISTS
                    (SELECT B.FORGID,B.FBILLTYPEID,B.FLIMITPRICECTRLTIME,B.FBILLFORMID
                    FROM T_SAL_PRICESYSPARAM B WHERE B.FPriceCheckSource <> 'NONE' AND UPPER(B.FBillFormId) = @FBillFormId AND UPPER(B.FLIMITPRICECTRLTIME) = @FCtrlTime 
                    AND A.FORGID=B.FORGID AND UPPER(A.FBILLFORMID)=UPPER(B.FBILLFORMID) AND A.FBILLTYPEID=B.FBILLTYPEID AND UPPER(A.FLIMITPRICECTRLTIME)=UPPER(B.FLIMITPRICECTRLTIME))
                    GROUP BY A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FMATERIALID";

                custSql = @"SELECT A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FCUSTID FROM T_SAL_PRICESYSPARAMUCCUST A WHERE EXISTS
                    (SELECT B.FORGID,B.FBILLTYPEID,B.FLIMITPRICECTRLTIME,B.FBILLFORMID
                    FROM T_SAL_PRICESYSPARAM B WHERE B.FPriceCheckSource <> 'NONE' AND UPPER(B.FBillFormId) = @FBillFormId AND UPPER(B.FLIMITPRICECTRLTIME) = @FCtrlTime 
                    AND A.FORGID=B.FORGID AND UPPER(A.FBILLFORMID)=UPPER(B.FBILLFORMID) AND A.FBILLTYPEID=B.FBILLTYPEID AND UPPER(A.FLIMITPRICECTRLTIME)=UPPER(B.FLIMITPRICECTRLTIME))
                    GROUP BY A.FORGID,A.FBILLFORMID,A.FBILLTYPEID,A.FLIMITPRICECTRLTIME,A.FCUSTID";
            }


            // Both out dictionaries are created before any read, so callers always get empty
            // dictionaries rather than null when no rows exist.
            Dictionary<PriceCtrlClass, SalePriceCtrlInfo> retDict = new Dictionary<PriceCtrlClass, SalePriceCtrlInfo>();
            priceUnCtrlMaterial = new Dictionary<PriceCtrlClass, List<long>>();
            priceUnCtrlCustId = new Dictionary<PriceCtrlClass, List<long>>();

            // Holds every control key in read order, duplicates included. The grouping loop below
            // uses it to bucket the exempt rows.
            List<PriceCtrlClass> priceCtrlClassList = new List<PriceCtrlClass>();

            string tempOrg = string.Empty, tempBiilType = string.Empty, priceControlTime = string.Empty, tempPriceCheckLevel = string.Empty;
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramList))
            {
                while (reader.Read())
                {
                    tempOrg = Convert.ToString(reader["FORGID"]);
                    tempBiilType = Convert.ToString(reader["FBILLTYPEID"]);
                    // All rows are keyed as SAVE here. CanStartupPriceCtrl builds its keys from
                    // the operation code, so in this mode the entries are found when that code is
                    // SAVE.
                    if (isOrderChange == true)
                    {
                        priceControlTime = "SAVE";
                    }
                    else
                    {
                        priceControlTime = Convert.ToString(reader["PriceControlTime"]);
                    }
                    tempPriceCheckLevel = Convert.ToString(reader["FPRICESRCCHECKLEVEL"]);

                    PriceCtrlClass priceCtrlClass = new PriceCtrlClass(tempOrg, tempBiilType, priceControlTime);

                    priceCtrlClassList.Add(priceCtrlClass);//先保存PriceCtrlClass，供物料表与客户表查询时使用
                    // When two rows give the same key, the first one read keeps its check level
                    // and the later one is ignored.
                    if (!retDict.ContainsKey(priceCtrlClass))
                    {
                        SalePriceCtrlInfo init = new SalePriceCtrlInfo();
                        init.PriceSourceCheckLevel = tempPriceCheckLevel;
                        retDict.Add(priceCtrlClass, init);
                    }
                }
            }

            List<long> unCtrlMaterialIDList = new List<long>();
            List<PriceCtrlMaterialClass> materialList = new List<PriceCtrlMaterialClass>();
            // The same parameter list is reused. Each exempt material is stored with the key of
            // its own row so it can be grouped under the matching control key.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, materialSql, paramList))
            {
                while (reader.Read())
                {
                    tempOrg = Convert.ToString(reader["FORGID"]);
                    tempBiilType = Convert.ToString(reader["FBILLTYPEID"]);
                    if (isOrderChange == true)
                    {
                        priceControlTime = "SAVE";
                    }
                    else
                    {
                        priceControlTime = Convert.ToString(reader["FLIMITPRICECTRLTIME"]);
                    }
                    PriceCtrlClass priceCtrlClass = new PriceCtrlClass(tempOrg, tempBiilType, priceControlTime);
                    PriceCtrlMaterialClass mc = new PriceCtrlMaterialClass();
                    mc.PriceCtrlInfo = priceCtrlClass;
                    mc.materialId = Convert.ToInt64(reader["FMATERIALID"]);
                    materialList.Add(mc);
                }
            }

            List<long> unCtrlCustIdIDList = new List<long>();
            List<PriceCtrlCustIdClass> custIdList = new List<PriceCtrlCustIdClass>();
            // Same pattern as the material read, for exempt customer ids.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, custSql, paramList))
            {
                while (reader.Read())
                {
                    tempOrg = Convert.ToString(reader["FORGID"]);
                    tempBiilType = Convert.ToString(reader["FBILLTYPEID"]);
                    if (isOrderChange == true)
                    {
                        priceControlTime = "SAVE";
                    }
                    else
                    {
                        priceControlTime = Convert.ToString(reader["FLIMITPRICECTRLTIME"]);
                    }
                    PriceCtrlClass priceCtrlClass = new PriceCtrlClass(tempOrg, tempBiilType, priceControlTime);
                    PriceCtrlCustIdClass mc = new PriceCtrlCustIdClass();
                    mc.PriceCtrlInfo = priceCtrlClass;
                    mc.custId = Convert.ToInt64(reader["FCUSTID"]);
                    custIdList.Add(mc);
                }
            }

            //按单据及控制时机分类化数据
            if (priceCtrlClassList.Count > 0)
            {
                // For each control key, collects the ids of the exempt rows whose key string is
                // the same. A key enters the dictionary only with a non-empty list and only the
                // first time it appears, so duplicate control keys do not replace it.
                for (int i = 0; i < priceCtrlClassList.Count; i++)
                {
                    unCtrlMaterialIDList = new List<long>();
                    PriceCtrlClass current = priceCtrlClassList[i];
                    List<PriceCtrlMaterialClass> rows = materialList.Where(p => p.PriceCtrlInfo.PriceCtrlInfoString == current.PriceCtrlInfoString).ToList();
                    foreach (PriceCtrlMaterialClass row in rows)
                    {
                        unCtrlMaterialIDList.Add(row.materialId);
                    }
                    if (!priceUnCtrlMaterial.ContainsKey(current) && unCtrlMaterialIDList.Count > 0)
                    {
                        priceUnCtrlMaterial.Add(current, unCtrlMaterialIDList);
                    }
                    unCtrlCustIdIDList = new List<long>();
                    List<PriceCtrlCustIdClass> rows2 = custIdList.Where(p => p.PriceCtrlInfo.PriceCtrlInfoString == current.PriceCtrlInfoString).ToList();
                    foreach (PriceCtrlCustIdClass row in rows2)
                    {
                        unCtrlCustIdIDList.Add(row.custId);
                    }
                    if (!priceUnCtrlCustId.ContainsKey(current) && unCtrlCustIdIDList.Count > 0)
                    {
                        priceUnCtrlCustId.Add(current, unCtrlCustIdIDList);
                    }
                }
            }

            return retDict;
        }

        /// <summary>
        /// 是否需要启用价格控制
        /// </summary>
        /// <param name="operateType"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool NeedStartupPriceCtrl(string operateType, ExtendedDataEntity item)
        {
            // Upper-cased document status code of the bill.
            string status = item["DocumentStatus"].ToString().ToUpper();

            bool needCtrl = false;
            // For SAVE and SUBMIT, control applies unless the status is A, D or Z. For AUDIT it
            // applies only when the status is B. Any other operation code gives no control.
            switch (operateType.ToUpperInvariant())//控制时机
            {
                case "SAVE":
                case "SUBMIT":
                    needCtrl = !status.Equals("A") && !status.Equals("D") && !status.Equals("Z");
                    break;

                case "AUDIT":
                    needCtrl = status.Equals("B");
                    break;

                default:

                    needCtrl = false;
                    break;
            }

            return needCtrl;
        }

        private SalePriceCtrlInfo CanStartupPriceCtrl(ExtendedDataEntity item, Dictionary<PriceCtrlClass, SalePriceCtrlInfo> dict,
            Dictionary<PriceCtrlClass, List<long>> priceUnCtrlMaterial, Dictionary<PriceCtrlClass, List<long>> priceUnCtrlCustId,
            out List<long> ucMaterial, out List<long> ucCustId)
        {
            // Both out lists start empty, so a bill with no exempt rows gets empty lists rather
            // than null.
            ucMaterial = new List<long>();
            ucCustId = new List<long>();
            // 单据类型
            DynamicObject billType = item[this.billTypeIdField.PropertyName] as DynamicObject;
            string billTypeId = (billType != null) ? Convert.ToString(billType["Id"]) : "";
            // 业务组织
            DynamicObject saleOrg = item[this.saleOrgIdField.PropertyName] as DynamicObject;
            // A missing org becomes "0", so it only matches control rows stored with org id 0.
            string orgId = (saleOrg != null) ? Convert.ToString(saleOrg["Id"]) : "0";//如果为0，则表示默认

            // Fixed bill type id used as a fallback key when no rule exists for the bill's own
            // type.
            string billTypeDefaultId = "8F7BFAF1AB0A4DCFBCE09A540F19C5C3";//默认销售订单

            // Two candidate keys that differ only in bill type. The bill's own type is looked up
            // first and the fixed fallback type second, for the exempt lists and the control entry
            // alike. For example, org "100", SAVE and type "X" give "100-SAVE-X".
            PriceCtrlClass priceCtrlOrg = new PriceCtrlClass(orgId, billTypeId, this.ctrlTime);
            PriceCtrlClass priceCtrlOrgDefault = new PriceCtrlClass(orgId, billTypeDefaultId, this.ctrlTime);

            if (priceUnCtrlMaterial.ContainsKey(priceCtrlOrg))
            {
                ucMaterial = priceUnCtrlMaterial[priceCtrlOrg];
            }
            else if (priceUnCtrlMaterial.ContainsKey(priceCtrlOrgDefault))
            {
                ucMaterial = priceUnCtrlMaterial[priceCtrlOrgDefault];
            }
            else
            {
                ucMaterial = new List<long>();
            }

            if (priceUnCtrlCustId.ContainsKey(priceCtrlOrg))
            {
                ucCustId = priceUnCtrlCustId[priceCtrlOrg];
            }
            else if (priceUnCtrlCustId.ContainsKey(priceCtrlOrgDefault))
            {
                ucCustId = priceUnCtrlCustId[priceCtrlOrgDefault];
            }
            else
            {
                ucCustId = new List<long>();
            }

            if (dict.ContainsKey(priceCtrlOrg))
            {
                return dict[priceCtrlOrg];
            }
            else if (dict.ContainsKey(priceCtrlOrgDefault))
            {
                return dict[priceCtrlOrgDefault];
            }
            // Neither key has a rule, so DoActionBatch skips every row of this bill.
            return null;
        }

        /// <summary>
        /// 添加报错信息
        /// </summary>
        /// <param name="errorObj"></param>
        /// <param name="orderDetail"></param>
        /// <param name="billNo"></param>
        /// <param name="rowNo"></param>
        /// <param name="message"></param>
        private void InitErrorObjInfo(DynamicObject errorObj, DynamicObject orderDetail, object billNo, int rowNo, string message)
        {
            // 不符合价格控制的物料
            DynamicObject material = orderDetail[this.materialField.PropertyName] as DynamicObject;
            // Fills the fields of the check form's entry row: bill number, row position, material
            // number and name, the message, and the material both as an id and as an object. The
            // material is read without a null test.
            errorObj["BillNo"] = billNo;
            errorObj["Row"] = rowNo;
            errorObj["MaterialNumber"] = material["Number"];
            errorObj["MaterialName"] = material["Name"] == null ? "" : Convert.ToString(material["Name"]);
            errorObj["Description"] = message;
            errorObj["MaterialIdId"] = material["Id"];
            errorObj["MaterialId"] = material;
        }
        #endregion

        #region 类
        /// <summary>
        /// Key for a control rule. Org, control time and bill type are joined with dashes and
        /// upper-cased; for example ("100", "abc", "Save") gives "100-SAVE-ABC". Equality and
        /// hashing both use only this string, so the key works in dictionaries.
        /// </summary>
        internal class PriceCtrlClass
        {
            internal PriceCtrlClass(string orign, string billtype, string ctrlTime)
            {
                this.PriceCtrlInfoString = string.Format("{0}-{1}-{2}", orign, ctrlTime, billtype).ToUpperInvariant();
            }

            internal string PriceCtrlInfoString;

            public override bool Equals(object obj)
            {
                // The argument is cast directly, so comparing with an object of another type
                // throws instead of returning false.
                PriceCtrlClass next = (PriceCtrlClass)obj;
                return this.PriceCtrlInfoString.Equals(next.PriceCtrlInfoString, StringComparison.CurrentCultureIgnoreCase);
            }

            public override int GetHashCode()
            {
                // The string is already upper-cased, so the case-insensitive Equals and this hash
                // agree for strings that differ only in case.
                return PriceCtrlInfoString.GetHashCode();
            }
        }

        /// <summary>
        /// Result of a control lookup. PriceSourceCheckLevel holds the FPRICESRCCHECKLEVEL value,
        /// which DoActionBatch compares with NONE, WARNINGS and FORTHFROMPRICRLIST.
        /// </summary>
        internal class SalePriceCtrlInfo
        {
            private string priceCtrlLevel;
            private string priceSourceCheckLevel;

            internal string PriceCtrlLevel
            {
                get { return priceCtrlLevel; }
                set { priceCtrlLevel = value; }
            }

            internal string PriceSourceCheckLevel
            {
                get { return priceSourceCheckLevel; }
                set { priceSourceCheckLevel = value; }
            }
        }


        /// <summary>
        /// One exempt material row together with the control key it belongs to, used only while
        /// grouping in GetLimitPriceCtrlInfoOneTime.
        /// </summary>
        internal class PriceCtrlMaterialClass
        {
            public PriceCtrlClass PriceCtrlInfo { get; set; }
            public long materialId { get; set; }
        }


        /// <summary>
        /// One exempt customer row together with its control key, grouped the same way as the
        /// material rows.
        /// </summary>
        internal class PriceCtrlCustIdClass
        {
            public PriceCtrlClass PriceCtrlInfo { get; set; }
            public long custId { get; set; }
        }
        #endregion
    }

}
