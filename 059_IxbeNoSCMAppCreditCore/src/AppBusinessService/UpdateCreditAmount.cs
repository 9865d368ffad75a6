/*
 * Checks and updates customer credit usage for a batch of bills whose form is registered for
 * credit control. PreparePropertys asks the framework to load the fields named in the credit
 * service configuration. DoActionBatch then runs a fixed order of steps: load the bill's credit
 * setup, check that credit control is on, copy the operation arguments into fields, set up
 * plugins, and validate. LoadBillData then builds one BillCreditInfo per qualifying bill, with
 * temporary tables and check rules. Last, it rejects bills touched by a credit recalculation lock
 * before calling CreditChecking and StartUpdateCreditAmount. Most steps talk through the private
 * fields below, so each step depends on the ones that run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 更新信用额度并回写明细表
    /// </summary>
    public partial class UpdateCreditAmount : AbstractAppBusinessService
    {
        public const string CreditInteractionSponsor = "CRE_SpecialApprove";
        public const string CreditExceptionInteractionSponsor = "CRE_ExceptionInfo";
        public const string CreditUnAuditNotHaveArchiveSponsor = "UnAuditNotHaveArchiveSponsor";

        /// <summary>
        /// Set by LoadSystemParamData; processing continues only when it loads and StartCreditCtrl
        /// is true. It is also handed to every BillCreditInfo through its args.
        /// </summary>
        private CreditSystemParam creditSysParam;
        /// <summary>
        /// These id lists are filled by DealBillCreditInfoAfterCreate with one entry per activated
        /// bill, in bill order. Duplicates are kept, so two bills for the same customer put that
        /// customer id in lstCustId twice.
        /// </summary>
        private List<string> lstBillTypeId;
        private List<long> lstCustId;
        private List<long> lstGroupCustId;
        private List<long> lstSalerId;
        private List<long> lstSalerOperEntryId;
        private List<long> lstSaleGroupId;
        private List<long> lstSaleDeptId;
        private List<long> lstSaleOrgId;
        private List<Int64> lstBillMaterialEntryId;
        /// <summary>
        /// Names of session temporary tables. CreateTemplateTable sets them and DeleteTemplateTable
        /// drops them, both inside LoadBillData's session scope.
        /// </summary>
        private string creditArcheiveTmpTable;
        private string TmpcreditArcheiveTmpTable;
        private string tempDimensionTable;
        private string creditARTmpTable;
        /// <summary>
        /// Set from the operation number: "1" for Submit, "2" for Audit, "0" for any other
        /// operation. "0" makes IsGetCheckRuleByOper return false, and "1" turns on the credit
        /// cycle check.
        /// </summary>
        private string CurrentCheckPoint;
        /// <summary>
        /// Set first by GetCreditObjectAndCheckRule while bill info is built. LoadBillData then
        /// overwrites it with GetCreditCheckInfo when activated bills remain.
        /// </summary>
        private DynamicObjectCollection checkRuleDycol;
        private DynamicObjectCollection checkTmpRuleDycol;
        /// <summary>
        /// Comes from the operation's FormBusinessService. A blank UpdateType is defaulted to "0",
        /// and a blank CreditDetailsTableName is rejected.
        /// </summary>
        private UpdateCreditBusinessServiceMeta ServerConfig;
        /// <summary>
        /// The form's credit setup record, loaded once and reused. ValidateData reads the entry id,
        /// pushed, price, source form and business type field names from it.
        /// </summary>
        private DynamicObject BillCreditSet;
        private DynamicObject[] DataEntitys;
        private ExtendedDataEntity[] ExtendedDataEntitys;
        private string FormOperationNumber;
        private string BillFormId;
        private long permissonCurrencyId;
        private decimal permissonOverDays;
        private decimal permissonOverAmount;
        private decimal permissonOverDueAmount;
        private bool IsWarningTipsReturn;
        private bool IsUnAuditNotHaveArchiveWarnReturn;
        private bool IsCreditNeedTip;
        /// <summary>
        /// Created by InitialzationPlugIns. It must exist before PreparePropertys calls it and
        /// before the BillCreditInfoArgs are built, which carry it.
        /// </summary>
        private CreditServicePlugInProxy PlugInProxy;
        //新建信用时允许业务单据通过HasCredutModule,DoCheckModule控制更新信用或检查信用功能
        private bool DoUpdateMoudle = true;
        /// <summary>
        /// Both start true. An order-change operation sets DoUpdateMoudle to false, so only the
        /// check step runs.
        /// </summary>
        private bool DoCheckModule = true;
        //新建信用时允许业务单据通过IsNeedLockArchive,IsNeedValidation控制是否更新信用时变回写UpdateUsedAmount方法内的相关逻辑
        public bool IsNeedLockArchive = true;
        public bool IsNeedValidation = true;
        /// <summary>
        /// Entry ids chosen for the operation, taken from the option's OperationRows or, failing
        /// that, from API_pkEntryIds. The same list instance is passed to each BillCreditInfo.
        /// </summary>
        public List<long> OperatingRow = new List<long>();
        /// <summary>
        /// Read from the option key "IsOrderChange". When true, ValidateData lets Save go on, and
        /// special approval is read through the order-change path.
        /// </summary>
        private bool IsOrderChangeBillStart = false;
        private bool isCallByQuery = false;
        public long OrderChangeSpecialApproveUserId = 0;
        //提示警告未设权限情况，对话框未处理是否，是：跳过提交特批流程处理

        private bool IsSpecialApproveReturn;
        /// <summary>
        /// 优化模式，默认为true，新版的信用管理中的业务单据更新信用额度，执行效率往往非常慢，使用优化模式可以极大提升效率
        /// </summary>
        private bool IsOptimizationMode = true;
        /// <summary>
        /// 单据体主键字段名
        /// </summary>
        private string entryIdKey;
        /// <summary>
        /// 单据体下推字段名
        /// </summary>
        private string IsPushedKey;
        /// <summary>
        /// 单据体价格字段名
        /// </summary>
        private string PriceKey;
        /// <summary>
        /// 单据体来源类型标识
        /// </summary>
        private string SrcTypeKey;
        /// <summary>
        /// 业务类型
        /// </summary>
        private string bizType;
        private Dictionary<string, decimal> dctExchangeRate;
        #region 缓存业务对象数据
        /// <summary>
        /// Replaced in LoadBillData with the activated bills. When it ends up empty, DoActionBatch
        /// skips the lock check, the credit check and the update.
        /// </summary>
        private List<BillCreditInfo> lstBillCreditInfo = new List<BillCreditInfo>();
        #endregion

        /// <summary>
        /// Copied into each BillCreditInfoArgs, so it must be set before DoActionBatch builds bill
        /// info.
        /// </summary>
        public bool IsCallByQuery
        {
            get { return isCallByQuery; }
            set
            {
                isCallByQuery = value;
            }
        }

        /// <summary>
        /// 供外部系统接口调用标识
        /// </summary>
        public bool IsCallByExternal
        {
            get;
            set;
        }

        /// <summary>
        /// 是否需要处理每次批量调用，适用于UpdateCreditAmount操作
        /// </summary>
        public override bool RequestBatchProcess
        {
            // Returning true makes the framework call DoActionBatch once with all selected
            // entities rather than once per bill.
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Forms that are not credit bills return at once, so no field keys are added and no
        /// plugins are set up for them.
        /// </summary>
        public override void PreparePropertys(List<string> fieldKeys)
        {
            this.BillFormId = this.FullBusinessInfo.GetForm().Id;
            bool IsCredit = CreditUtils.IsCreditBillByTable(this.Context, this.BillFormId);
            if (!IsCredit)
            {
                return;
            }
            //字段的顺序不能错，错了代码就不对了,amount必须在最后，为了特殊价为0的处理兼容
            UpdateCreditBusinessServiceMeta config = this.FormBusinessService as UpdateCreditBusinessServiceMeta;
            if (config != null)
            {
                // AddFieldKey skips blank keys and keys already present in any letter case. A
                // field named twice in the configuration, or already requested, is added only
                // once.
                AddFieldKey(fieldKeys, config.BaseUnitID);
                AddFieldKey(fieldKeys, config.BaseUnitQty);
                AddFieldKey(fieldKeys, config.Amount);
                AddFieldKey(fieldKeys, config.SettleCurrId);
                AddFieldKey(fieldKeys, config.CustId);
                AddFieldKey(fieldKeys, config.BillTypeId);
                AddFieldKey(fieldKeys, config.BillNo);
                AddFieldKey(fieldKeys, config.SaleDeptId);
                AddFieldKey(fieldKeys, config.SaleGroupId);
                AddFieldKey(fieldKeys, config.SaleOrgId);
                AddFieldKey(fieldKeys, config.SalerId);
                AddFieldKey(fieldKeys, config.CustItemType);
                AddFieldKey(fieldKeys, config.CustItemId);
                AddFieldKey(fieldKeys, config.Date);
                AddFieldKey(fieldKeys, config.SrcType);
                AddFieldKey(fieldKeys, config.MaterialId);
                // Only the variables used in the filter expression are added, so the expression
                // can later be evaluated against the loaded data.
                if (config.IsOppUpdate)
                {
                    GetReferenceFields(config.IsOppFilter, fieldKeys);
                }
                if (config.IsForUpdate)
                {
                    GetReferenceFields(config.IsForFilter, fieldKeys);
                }
            }
            // Loaded lazily; DoActionBatch and GetEPToPrivateVariable reuse it if it is already
            // set.
            if (ObjectUtils.IsNullOrEmpty(BillCreditSet))
            {
                CreditService service = new CreditService();
                BillCreditSet = service.GetCreditBillSetByFormId(this.Context, BillFormId);
            }
            // Plugins are set up after the configured keys are added, so a plugin can add more
            // keys to the same list.
            InitialzationPlugIns();
            this.PlugInProxy.PrepareUpdatePropertys(fieldKeys);
        }

        /// <summary>
        /// Pulls the variable names out of the expression with CalcExprParser.GetExprVariables and
        /// adds those not already in the list. A blank or whitespace expression adds nothing.
        /// </summary>
        public void GetReferenceFields(String express, List<string> fieldKeys)
        {
            if (fieldKeys == null)
            {
                fieldKeys = new List<string>();
            }
            if (!string.IsNullOrWhiteSpace(express))
            {
                string[] keys = CalcExprParser.GetExprVariables(express);
                AddDiffKeys(fieldKeys, keys);
            }
        }

        /// <summary>
        /// 往集合里边增加元素，忽改字段大小
        /// </summary>
        /// <param name="fieldKeys">数组List</param>
        /// <param name="key">要添加的字段</param>
        private void AddFieldKey(List<string> fieldKeys, string key)
        {
            // Comparison is case-insensitive: with ["FAmount"] in the list, the key "FAMOUNT" is
            // not added.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
            {
                return;
            }
            List<string> upList = GetUpperList(fieldKeys);
            if (!upList.Contains(key.ToUpperInvariant()))
            {
                fieldKeys.Add(key);
            }
        }

        /// <summary>
        /// Returns an upper-cased copy that skips blank entries, and an empty list for null or
        /// empty input. The caller's list is not changed.
        /// </summary>
        private List<string> GetUpperList(List<string> fieldKeys)
        {
            List<string> upList = new List<string>();
            if (ObjectUtils.IsNullOrEmpty(fieldKeys) || fieldKeys.Count == 0)
            {
                return upList;
            }
            foreach (string str in fieldKeys)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(str))
                {
                    upList.Add(str.ToUpperInvariant());
                }
            }
            return upList;
        }

        /// <summary>
        /// 往集合里边增加元素，忽改字段大小
        /// </summary>
        /// <param name="fieldKeys">数组List</param>
        /// <param name="keyList">要添加的数组</param>
        private void AddDiffKeys(List<string> fieldKeys, string[] keyList)
        {
            if (ObjectUtils.IsNullOrEmpty(keyList) || keyList.Count() == 0)
            {
                return;
            }
            // The upper-cased snapshot is taken once before the loop. Two keys in keyList that
            // differ only in case, such as "FQty" and "FQTY", are therefore both added when
            // neither was already present.
            List<string> upList = GetUpperList(fieldKeys);
            foreach (string fieldKey in keyList)
            {
                if (!upList.Contains(fieldKey.ToUpperInvariant()))
                {
                    fieldKeys.Add(fieldKey);
                }
            }
        }

        /// <summary>
        /// 更新信用，指定前置事務
        /// </summary>
        /// <returns></returns>
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
            // Clears the ignore-interaction flag on the option before any check runs, so later
            // steps do not have interactions suppressed by that flag.
            Kingdee.BOS.Core.Interaction.OperateOptionExt.SetIgnoreInteractionFlag(e.Option, false);
            CreditService service = new CreditService();
            this.BillFormId = this.FullBusinessInfo.GetForm().Id;
            // Non-credit forms return here without calling base.DoActionBatch.
            bool IsCredit = CreditUtils.IsCreditBillByTable(this.Context, this.BillFormId);
            if (!IsCredit)
            {
                return;
            }
            if (ObjectUtils.IsNullOrEmpty(BillCreditSet))
            {
                BillCreditSet = service.GetCreditBillSetByFormId(this.Context, BillFormId);
            }
            // False when credit control is off, or when the operation is Save without an order
            // change; nothing further runs.
            if (!InitialVariable(e))
            {
                return;
            }
            LoadBillData();
            if (this.lstBillCreditInfo.Count > 0)
            {
                // Each FBILLID in the lock data is compared with the archive entry ids of the
                // loaded bills. Dictionary.Add needs every FBILLID in the result to be distinct.
                DynamicObjectCollection checkResult = service.GetCreditReCalNetLockData(base.Context);
                if ((!ObjectUtils.IsNullOrEmpty(checkResult)) && checkResult.Count > 0)
                {
                    Dictionary<long, long> dctArchiveDetId = new Dictionary<long, long>();
                    foreach (var item in checkResult)
                    {
                        long FArchiveDetailId = Convert.ToInt64(item["FBILLID"]);
                        dctArchiveDetId.Add(FArchiveDetailId, FArchiveDetailId);
                    }
                    foreach (BillCreditInfo billCreditInfo in this.lstBillCreditInfo)
                    {
                        foreach (var objectAmount in billCreditInfo.LstObjectAmount)
                        {
                            long FArchiveDetailId = objectAmount.FArchiveEntryId;
                            if (dctArchiveDetId.ContainsKey(FArchiveDetailId))
                            {
                                // A single matching archive entry in any bill rejects the whole
                                // batch.
                                throw new KDBusinessException("", ResManager.LoadKDString("系统正在进行信用重算，不允许执行当前操作", "004114030009460", SubSystemType.SCM));
                            }
                        }
                    }
                }
                // Checking runs before updating. On an order change only the check runs, because
                // DoUpdateMoudle was cleared.
                if (DoCheckModule)
                {
                    CreditChecking(e);
                }
                if (DoUpdateMoudle)
                {
                    StartUpdateCreditAmount(e.Context);
                }
            }
            // The base implementation is reached only for credit bills that passed initialization.
            base.DoActionBatch(e);
        }

        /// <summary>
        /// The order matters. The system parameters are checked first for a cheap exit;
        /// ValidateData then needs FormOperationNumber and BillCreditSet, which
        /// GetEPToPrivateVariable sets.
        /// </summary>
        private bool InitialVariable(AppBusinessServiceArgs e)
        {
            if (!LoadSystemParamData())
            {
                return false;
            }
            GetEPToPrivateVariable(e);

            InitialzationPlugIns();

            return ValidateData();
        }

        /// <summary>
        /// 校验信用参数和参数是否相同返回参数配置格式是否正确
        /// </summary>
        /// <returns>返回参数配置格式是否正确</returns>
        private bool ValidateData()
        {
            // Save stops credit processing unless it is an order change.
            if (StringUtils.EqualsIgnoreCase(this.FormOperationNumber, "Save") && !IsOrderChangeBillStart)
            {
                return false;
            }

            this.entryIdKey = Convert.ToString(BillCreditSet["FENTRYIDFIELD"]);
            this.IsPushedKey = Convert.ToString(BillCreditSet["FISPUSHFIELD"]);
            this.PriceKey = Convert.ToString(BillCreditSet["FPRICEFIELD"]);
            this.SrcTypeKey = Convert.ToString(BillCreditSet["FSRCFORMIDFIELD"]);
            this.bizType = Convert.ToString(BillCreditSet["FBIZTYPE"]);
            // For business type "A", all four entry field names must be set in the credit setup.
            // Otherwise a business exception naming the form id is thrown.
            if (StringUtils.EqualsIgnoreCase(this.bizType, "A"))
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.entryIdKey) ||
                    ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.IsPushedKey) ||
                    ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.PriceKey) ||
                    ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.SrcTypeKey))
                {
                    throw new KDBusinessException("errcre0501", string.Format(ResManager.LoadKDString("标识为{0}的单据信用配置有误，请检查BOSIDE中单据的信用配置。", "004114030006180", SubSystemType.SCM), BillFormId));
                }
            }
            return true;
        }

        /// <summary>
        /// 取外部环境至内部变量
        /// </summary>
        /// <param name="e"></param>
        private void GetEPToPrivateVariable(AppBusinessServiceArgs e)
        {
            this.FormOperationNumber = e.FormOperation.Operation;
            this.ExtendedDataEntitys = e.DataEntities;
            // DataEntitys holds the plain DynamicObjects behind the extended entities, in the same
            // order.
            this.DataEntitys = this.ExtendedDataEntitys.Select(p => p.DataEntity).ToArray();
            this.ServerConfig = e.FormBusinessService as UpdateCreditBusinessServiceMeta;
            BillFormId = this.BusinessInfo.GetForm().Id;
            if (ObjectUtils.IsNullOrEmpty(BillCreditSet))
            {
                CreditService service = new CreditService();
                BillCreditSet = service.GetCreditBillSetByFormId(this.Context, BillFormId);
            }
            // UpdateType "1" turns on the unaudited-archive check in LoadBillData; a blank value
            // is treated as "0".
            if (string.IsNullOrWhiteSpace(ServerConfig.UpdateType))
            {
                ServerConfig.UpdateType = "0";
            }
            if (string.IsNullOrWhiteSpace(ServerConfig.CreditDetailsTableName))
            {
                //系统内部错误，请在开发环境下配置该参数！
                throw new KDBusinessException("", ResManager.LoadKDString("当前单据没有配置信用明细表", "004001030001639", SubSystemType.SCM));
            }

            this.CurrentCheckPoint = "0";
            // Case-insensitive: an operation named "audit" also maps to "2".
            if (StringUtils.EqualsIgnoreCase(this.FormOperationNumber, "Submit"))
            {
                this.CurrentCheckPoint = "1";
            }
            else if (StringUtils.EqualsIgnoreCase(this.FormOperationNumber, "Audit"))
            {
                this.CurrentCheckPoint = "2";
            }

            List<long> lstEntryIds = new List<long>();
            // When Option is null, no rows are selected and the order-change settings stay at
            // their defaults.
            if (this.Option != null)
            {
                //先从Option中取是否选择了分录行，一般表单操作从这里取数据，序时簿操作没有选择分录行，lstEntryIds不会有数据
                this.Option.TryGetVariableValue<List<long>>("OperationRows", out lstEntryIds);

                if (!ObjectUtils.IsNullOrEmpty(lstEntryIds) && lstEntryIds.Count > 0)
                {
                    this.OperatingRow.AddRange(lstEntryIds);
                }
                else
                {
                    // Fallback for API calls. Only each pair's Value is used, split on commas.
                    // Values that IsInt rejects, zeros and repeats are dropped, so "101,0,101,102"
                    // yields [101, 102].
                    lstEntryIds = new List<long>();
                    List<KeyValuePair<object, object>> lstKvp = new List<KeyValuePair<object, object>>();
                    this.Option.TryGetVariableValue<List<KeyValuePair<object, object>>>("API_pkEntryIds", out lstKvp);
                    if (!ObjectUtils.IsNullOrEmpty(lstKvp) && lstKvp.Count > 0)
                    {
                        foreach (var kvp in lstKvp)
                        {
                            string strValue = Convert.ToString(kvp.Value);
                            string[] lstItem = strValue.Split(',');
                            foreach (string strItem in lstItem)
                            {
                                if (StringUtils.IsInt(strItem))
                                {
                                    long entryid = Convert.ToInt64(strItem);
                                    if (entryid != 0 && !lstEntryIds.Contains(entryid))
                                    {
                                        lstEntryIds.Add(entryid);
                                    }
                                }
                            }
                        }

                        if (lstEntryIds.Count > 0)
                        {
                            this.OperatingRow.AddRange(lstEntryIds);
                        }
                    }
                }


                // On an order change the credit update is switched off and the special-approval
                // user id is read from the option.
                this.Option.TryGetVariableValue<bool>("IsOrderChange", out this.IsOrderChangeBillStart);
                if (IsOrderChangeBillStart)
                {
                    DoUpdateMoudle = false;
                    this.Option.TryGetVariableValue<long>("SpecialApproveUserId", out this.OrderChangeSpecialApproveUserId);
                }
            }
        }

        /// <summary>
        /// 获取信用启用参数信息
        /// </summary>
        private bool LoadSystemParamData()
        {
            // Returns true only when the parameters load and StartCreditCtrl is set.
            creditSysParam = CreditUtils.LoadCreditSystemParamData(Context);
            if ((!ObjectUtils.IsNullOrEmpty(creditSysParam)) && creditSysParam.StartCreditCtrl)
            {
                return true;
            }
            return false;
        }

        private void LoadBillData()
        {
            // The temporary tables are created before bill info is built and dropped after the
            // check rules are read, all within one session scope.
            using (var session = new SessionScope())
            {
                //创建临时表
                this.CreateTemplateTable(this.Context);

                // Builds the bill info for every entity. This also fills the id lists and first
                // loads check rules through DealBillCreditInfoAfterCreate.
                List<BillCreditInfo> lstAllBillCreditInfo = this.GetAllBillCreditInfo(this.DataEntitys);

                // The unaudited-archive check runs only when UpdateType is "1" and some bills
                // qualified. It is skipped when GetUnAuditNotHaveArchiveWarn sets the warn-return
                // flag.
                if (lstAllBillCreditInfo.Count > 0 && ServerConfig.UpdateType == "1")
                {
                    GetUnAuditNotHaveArchiveWarn();
                    if (!this.IsUnAuditNotHaveArchiveWarnReturn)
                    {
                        CheckUnAuditHaveArchives(lstAllBillCreditInfo);
                    }
                }

                //重新创建集合，获取凡是GetCreditCheckInfo表中的数据
                this.lstBillCreditInfo = this.ReCreateBillCreditInfo(lstAllBillCreditInfo);

                if (this.lstBillCreditInfo.Count > 0)
                {
                    CreditService service = new CreditService();
                    // A recalculation lock over all data blocks the operation here. DoActionBatch
                    // later checks the per-entry lock separately.
                    if (service.IsCreditReCalAllLock(base.Context))
                    {
                        throw new KDBusinessException("", ResManager.LoadKDString("系统正在进行信用重算，不允许执行当前操作", "004114030009460", SubSystemType.SCM));
                    }
                    // Validation, special-approval lookup and the check-rule query run only when
                    // activated bills remain.
                    ValidCreditBillInfo();
                    GetSpecialApproveInfo();
                    //校验规则：信用对象与校验规则的关系表
                    this.checkRuleDycol = GetCreditCheckInfo(this.Context);
                }
                //删除临时表
                this.DeleteTemplateTable(this.Context);
            }
        }


        /// <summary>
        /// 获取特批信息
        /// </summary>
        private void GetSpecialApproveInfo()
        {
            // Order changes use their own special-approval query in place of the special-approval
            // and warning-tip queries.
            if (this.IsOrderChangeBillStart)
            {
                this.GetSpecialApproveDataByOrderChange();
            }
            else
            {
                this.GetSpecialApproveData();//查询下达单据特批记录表 
                this.GetWarningTipsOkData();//查询下达单据警告横幅表
            }
        }

        /// <summary>
        /// 返回BillCreditInfo
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <returns></returns>
        private List<BillCreditInfo> GetAllBillCreditInfo(DynamicObject[] dataEntities)
        {
            // Builds one BillCreditInfo per entity and keeps only those whose
            // IsActivationCreditBill is true; then it fills the shared lists and check rules.
            List<BillCreditInfo> lstBillCreditInfo = new List<BillCreditInfo>();
            foreach (DynamicObject item in dataEntities)
            {
                BillCreditInfoArgs args = this.GetBillCreditInfoArgs(item);

                BillCreditInfo billCreditInfo = new BillCreditInfo(base.Context, args);
                if (billCreditInfo.IsActivationCreditBill)
                {
                    lstBillCreditInfo.Add(billCreditInfo);
                }
            }
            this.DealBillCreditInfoAfterCreate(lstBillCreditInfo);
            return lstBillCreditInfo;
        }

        private BillCreditInfoArgs GetBillCreditInfoArgs(DynamicObject item)
        {
            // The args copy the current field values. OperatingRow, PlugInProxy, ServerConfig and
            // BillCreditSet must already be set by InitialVariable.
            return new BillCreditInfoArgs()
            {
                BillBusinessInfo = this.FullBusinessInfo,
                DataEntity = item,
                OperatingRow = this.OperatingRow,
                PlugInProxy = this.PlugInProxy,
                ServerConfig = this.ServerConfig,
                BillCreditSet = this.BillCreditSet,
                CreditSysParam = this.creditSysParam,
                IsCallByQuery = this.IsCallByQuery,
                IsOrderChangeBillStart = this.IsOrderChangeBillStart,
                IsCallByExternal=this.IsCallByExternal
            };
        }

        private void DealBillCreditInfoAfterCreate(List<BillCreditInfo> lstAllBillCreditInfo)
        {
            // With no activated bills, the id lists and checkRuleDycol are left as they were.
            if (lstAllBillCreditInfo.Count <= 0)
            {
                return;
            }
            this.lstBillTypeId = GetBillTypeIdList(lstAllBillCreditInfo);
            this.lstCustId = GetCustIdList(lstAllBillCreditInfo);
            this.lstGroupCustId = GetGroupCustIdList(lstAllBillCreditInfo);
            this.lstSalerOperEntryId = GetSalerOperEntryIdList(lstAllBillCreditInfo);
            this.lstSalerId = GetSalerIdList(lstAllBillCreditInfo);
            this.lstSaleGroupId = GetSaleGroupIdList(lstAllBillCreditInfo);
            this.lstSaleDeptId = GetSaleDeptIdList(lstAllBillCreditInfo);
            this.lstSaleOrgId = GetSaleOrgIdList(lstAllBillCreditInfo);
            this.lstBillMaterialEntryId = GetBillMaterialEntryIdList(lstAllBillCreditInfo);

            bool isGetCheckRuleByOper = IsGetCheckRuleByOper();
            // The credit cycle check runs only for Submit (check point "1").
            if (this.CurrentCheckPoint.Trim() == "1")//检查周期
            {
                CheckCreditCycle(this.Context, this.BillFormId, lstAllBillCreditInfo);
            }
            // Rules are read for this form and filtered by operation, except at check point "0".
            this.checkRuleDycol = GetCreditObjectAndCheckRule(this.Context, this.BillFormId, isGetCheckRuleByOper);
            foreach (BillCreditInfo item in lstAllBillCreditInfo)
            {
                if (item.IsActivationCreditBill)
                {
                    // Each activated bill loads its entry-level credit data against the rules just
                    // read.
                    item.LoadCreditEntryData(this.checkRuleDycol);
                }
            }
        }

        /// <summary>
        /// Returns false only for check point "0"; Submit and Audit return true.
        /// </summary>
        private bool IsGetCheckRuleByOper()
        {
            bool IsGetCheckRuleByOper = true;
            if (StringUtils.EqualsIgnoreCase(this.CurrentCheckPoint, "0"))//0-更新
            {
                IsGetCheckRuleByOper = false;
            }
            return IsGetCheckRuleByOper;
        }

        /// <summary>
        /// 重新创建BillCreditInfo，获取账期表中的所有BillCreditInfo
        /// </summary>
        /// <param name="lstAllBillCreditInfo"></param>
        /// <returns></returns>
        private List<BillCreditInfo> ReCreateBillCreditInfo(List<BillCreditInfo> lstAllBillCreditInfo)
        {
            // The first bill marked IsErrBill throws its own message and stops the whole batch.
            // Bills that are not activated are dropped.
            List<BillCreditInfo> lstBillCreditInfo = new List<BillCreditInfo>();
            foreach (BillCreditInfo item in lstAllBillCreditInfo)
            {
                if (item.IsErrBill)
                {
                    throw new KDBusinessException("", item.ErrMessage);
                }
                if (item.IsActivationCreditBill)
                {
                    lstBillCreditInfo.Add(item);
                }
            }
            return lstBillCreditInfo;
        }

        /// <summary>
        /// Creates the two archive temporary tables, the AR temporary table and the dimension
        /// temporary table, and stores their names for DeleteTemplateTable.
        /// </summary>
        private void CreateTemplateTable(Context ctx)
        {
            //创建临时 账期表template_bil_archives
            this.creditArcheiveTmpTable = CreditUtils.CreateArcheiveTmpTable(ctx);
            this.TmpcreditArcheiveTmpTable = CreditUtils.CreateTmpArcheiveTmpTable(ctx);
            //创建临时 账期表template_bil_creditar
            this.creditARTmpTable = CreditUtils.CreateCreditARTmpTable(ctx);
            //创建临时 维度表  template_bil_dimension
            this.tempDimensionTable = CreditUtils.CreateDimensionTmpTable(ctx);
        }

        private void DeleteTemplateTable(Context ctx)
        {
            DBUtils.DropSessionTemplateTable(ctx, this.creditArcheiveTmpTable);
            DBUtils.DropSessionTemplateTable(ctx, this.TmpcreditArcheiveTmpTable);
            DBUtils.DropSessionTemplateTable(ctx, this.creditARTmpTable);
            DBUtils.DropSessionTemplateTable(ctx, this.tempDimensionTable);
        }

        /// <summary>
        /// Like the other Get…IdList helpers, adds one value per activated bill in list order,
        /// without removing duplicates or zero ids.
        /// </summary>
        private List<long> GetSaleOrgIdList(List<BillCreditInfo> lstBillInfo)
        {
            List<long> lstId = new List<long>();
            foreach (BillCreditInfo item in lstBillInfo)
            {
                if (item.IsActivationCreditBill)
                {
                    lstId.Add(item.SaleOrgId);
                }
            }
            return lstId;
        }

        private List<long> GetSaleDeptIdList(List<BillCreditInfo> lstBillInfo)
        {
            List<long> lstId = new List<long>();
            foreach (BillCreditInfo item in lstBillInfo)
            {
                if (item.IsActivationCreditBill)
                {
                    lstId.Add(item.SaleDeptId);
                }
            }
            return lstId;
        }

        private List<long> GetSaleGroupIdList(List<BillCreditInfo> lstBillInfo)
        {
            List<long> lstId = new List<long>();
            foreach (BillCreditInfo item in lstBillInfo)
            {
                if (item.IsActivationCreditBill)
                {
                    lstId.Add(item.SaleGroupId);
                }
            }
            return lstId;
        }

        private List<long> GetSalerIdList(List<BillCreditInfo> lstBillInfo)
        {
            List<long> lstId = new List<long>();
            foreach (BillCreditInfo item in lstBillInfo)
            {
                if (item.IsActivationCreditBill)
                {
                    lstId.Add(item.SalerId);
                }
            }
            return lstId;
        }

        private List<long> GetSalerOperEntryIdList(List<BillCreditInfo> lstBillInfo)
        {
            List<long> lstOperEntryId = new List<long>();
            foreach (BillCreditInfo item in lstBillInfo)
            {
                if (item.IsActivationCreditBill)
                {
                    lstOperEntryId.Add(item.SalerOperEntryId);
                }
            }
            return lstOperEntryId;
        }

        /// <summary>
        /// Collects each activated bill's CustId; lstCustId gets one entry per bill.
        /// </summary>
        private List<long> GetCustIdList(List<BillCreditInfo> lstBillInfo)
        {
            List<long> lstId = new List<long>();
            foreach (BillCreditInfo item in lstBillInfo)
            {
                if (item.IsActivationCreditBill)
                {
                    lstId.Add(item.CustId);
                }
            }
            return lstId;
        }

        private List<long> GetGroupCustIdList(List<BillCreditInfo> lstBillInfo)
        {
            List<long> lstId = new List<long>();
            foreach (BillCreditInfo item in lstBillInfo)
            {
                if (item.IsActivationCreditBill)
                {
                    lstId.Add(item.GroupCustId);
                }
            }
            return lstId;
        }

        /// <summary>
        /// Same pattern with string bill type ids, so a batch of three bills of one type gives
        /// three equal entries.
        /// </summary>
        private List<string> GetBillTypeIdList(List<BillCreditInfo> lstBillInfo)
        {
            List<string> lstId = new List<string>();
            foreach (BillCreditInfo item in lstBillInfo)
            {
                if (item.IsActivationCreditBill)
                {
                    lstId.Add(item.BillTypeId);
                }
            }
            return lstId;
        }
    }
}
