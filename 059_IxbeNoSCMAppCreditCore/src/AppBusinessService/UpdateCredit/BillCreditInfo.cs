/*
 * Collects what a credit update needs for one business bill. The constructor reads header values
 * through the field keys in the update settings: sales organisation, customer and its group,
 * saler, sales group, department and settlement currency. It then decides whether the bill takes
 * part in credit at all. LoadCreditEntryData, called next with the candidate archive rule rows,
 * matches credit objects to the header, turns qualifying entry rows into forward or opposite rows,
 * totals them per object and builds the excess record. It then loads the credit already stored for
 * the bill and, for some settings, amounts carried from source bills, read from the track table or
 * by walking link tables level by level in a session temporary table. Callers read
 * IsActivationCreditBill, IsErrBill and ErrMessage, and several checks throw KDBusinessException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.OSS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Common.BusinessEntity.Credit.Update;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit
{
    /// <summary>
    /// 信用更新单据信息类
    /// </summary>
    public class BillCreditInfo
    {
        #region 构造函数
        /// <summary>
        /// Starts true and is only ever switched to false: by the preparation checks, the date and
        /// plug-in checks, the validation step and the empty-row case. Nothing in this class sets
        /// it back to true, so the first reason to skip credit sticks.
        /// </summary>
        private bool isActivationCreditBill = true;
        /// <summary>
        /// Reasons are appended without a separator. When several checks fail in one pass, for
        /// example a receivable filtered away and then a date before the credit start date, the
        /// texts end up joined in one string.
        /// </summary>
        private StringBuilder isnotActivationCreditBillReason = new StringBuilder();

        /// <summary>
        /// Set from the sales organisation's ParentOrg reference during preparation, and 0 when
        /// there is none. It is the organisation matched for control scope "2" in rule filtering,
        /// archive checks and material archive lookups.
        /// </summary>
        public long ParentOrgId { get; set; }

        /// <summary>
        /// 是否不需要进行信用更新
        /// </summary>
        public StringBuilder IsnotActivationCreditBillReason { get { return isnotActivationCreditBillReason; } }

        /// <summary>
        /// 是否不需要进行信用更新
        /// </summary>
        public bool IsActivationCreditBill { get { return isActivationCreditBill; } }

        /// <summary>
        /// 是否是错误单据
        /// </summary>
        public bool IsErrBill { get { return isErrBill; } }


        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrMessage { get { return errMessage; } }

        /// <summary>
        /// Stores the context first because both steps below use it. InitialVariable must run
        /// before Initialization, since preparation reads the metadata, entity, settings and system
        /// parameters that it stores.
        /// </summary>
        public BillCreditInfo(Context ctx, BillCreditInfoArgs args)
        {
            this.ctx = ctx;
            InitialVariable(args);
            Initialization();
        }
        #endregion

        /// <summary>
        /// 初始化一些之间流程传递的变量
        /// </summary>
        /// <param name="args"></param>
        private void InitialVariable(BillCreditInfoArgs args)
        {
            // Both lists are created up front so they exist even when preparation returns early,
            // for example on a bill without a sales organisation. Later loops and object lookups
            // read them without null checks.
            LstEntryData = new List<BillCreditInfoEntryRow>();
            LstObjectAmount = new List<BillCreditObjectAmount>();
            // One CreditService instance is shared by the customer strategy lookup, the source
            // detail reads and the credit setting reads further down.
            creditService = new CreditService();
            info = args.BillBusinessInfo;
            formId = info.GetForm().Id;
            dataEntity = args.DataEntity;
            updateSetting = args.ServerConfig;
            BillCreditSet = args.BillCreditSet;
            // The customer item type and item field keys come from the stored bill credit set and
            // overwrite the values on the server settings object. Preparation uses this pair when
            // no separate customer field is configured.
            updateSetting.CustItemType = Convert.ToString(this.BillCreditSet["FCUSTITEMTYPE"]);
            updateSetting.CustItemId= Convert.ToString(this.BillCreditSet["FCUSTITEMID"]);
            // The control intensity from the system parameters is kept as judgeTerm and handed
            // unchanged to the CreditExcessive record built after the rows are loaded.
            judgeTerm = args.CreditSysParam.RangeCtlIntensity;
            // A non-empty list of operated entry ids switches the instance to row mode. In row
            // mode LoadCreditEntryData skips every entry not in the list, and the sales order
            // close check behaves differently.
            rowEntryIds = args.OperatingRow;//要操作的行id信息
            if (rowEntryIds.Count > 0)
            {
                IsRowOperate = true;
            }
            IsCallByQuery = args.IsCallByQuery;//是否是在统计阶段更新
            IsCallByOrderChange = args.IsOrderChangeBillStart;//是否是订单变更流程
            IsCallByExternal = args.IsCallByExternal;//是否是手工更新
            creditSysParam = args.CreditSysParam;//信用系统参数
            PlugInProxy = args.PlugInProxy;//扩展服务提供对象
            // Header id of the loaded bill. It is the @FID parameter of the stored credit detail
            // query, the header filter in the link table inserts and the first argument of the
            // CreditExcessive record.
            BillFId = Convert.ToInt64(dataEntity["Id"]);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialization()
        {
            // Preparation must come first, because the credit start date comparison and the
            // plug-in check rely on values it reads. The result of the condition check is not used
            // here; callers read IsActivationCreditBill instead.
            PrepareBillCreditData();
            CheckIsMatchUpdateCondition();
        }


        #region Prepare Data
        /// <summary>
        /// 生成信用数据
        /// </summary>
        private void PrepareBillCreditData()
        {
            // Wraps the header entity so values can be read by field key, whichever entity the key
            // belongs to; all header reads below go through this set.
            dataEntitySet = FormDataReadUtil.LoadExtendedData(info, dataEntity);
            // Rows of the entity that holds the configured amount field. Every later row loop,
            // including the material archive lookup, walks this array.
            AmountDataEntry = FormDataReadUtil.GetFieldDataEntities(info, dataEntitySet, updateSetting.Amount); //更新字段数据实体 
            //应收单特殊处理：使用暂估核销更新应收金额的应收单
            if (StringUtils.EqualsIgnoreCase(formId, "AR_receivable") && this.creditSysParam.ReleaseARReltionByHX)
            {
                // Receivables only, and only when the system parameter ties them to write-off. For
                // a settle account type of "3" the rows are narrowed to those allowed to carry
                // credit.
                string setAccountType = Convert.ToString(FormDataReadUtil.GetValue(info, "FSetAccountType", dataEntitySet));
                if (setAccountType == "3")
                {
                    List<ExtendedDataEntity> lstEntryData = new List<ExtendedDataEntity>();
                    foreach (var item in AmountDataEntry)
                    {
                        var srcType = Convert.ToString(item.DataEntity["FSOURCETYPE"]);
                        if (srcType.IsNullOrEmptyOrWhiteSpace() || StringUtils.EqualsIgnoreCase(srcType, "SAL_OUTSTOCK") || StringUtils.EqualsIgnoreCase(srcType, "SAL_RETURNSTOCK"))//财务应收更新时，只有销售出库单，销售退货单，以及空行，可以更新信用
                        {
                            lstEntryData.Add(item);
                        }
                    }
                    // If at least one row survives, the amount rows are replaced by the filtered
                    // set. If none survives, the full set is kept, the bill is switched off with a
                    // reason, and preparation carries on.
                    if (lstEntryData.Count > 0)
                    {
                        AmountDataEntry = lstEntryData.ToArray();
                    }
                    else
                    {
                        this.isActivationCreditBill = false;
                        this.isnotActivationCreditBillReason.Append("财务应收的应收单不更新信用，通过暂估核销更新");//此单据不信用控制的原因
                    }

                }
            }
            // The material field key is optional. The resolved field is kept only when it is a
            // base data field; otherwise the cast yields null and every material step later treats
            // the bill as having no material.
            MaterialIdKey = Convert.ToString(BillCreditSet["FMATERIALID"]);
            if (!MaterialIdKey.IsNullOrEmptyOrWhiteSpace())
            {
                MaterialField = info.GetField(MaterialIdKey) as BaseDataField;
            }

            // Runs before the header values are read and throws when a check result key is
            // configured but not found on the form, so a bad configuration stops construction.
            SetCheckResultInfo();
            // The bill number is read before the sales organisation check so that error messages
            // built later can name the bill.
            BillNo = Convert.ToString(FormDataReadUtil.GetValue(info, updateSetting.BillNo, dataEntitySet));
            // An unset bill type leaves an empty string. Rule filters compare the fbilltypeid text
            // with this value or with the fixed bill type id string, so with no type only those
            // two texts can match.
            var objType = FormDataReadUtil.GetValue(info, updateSetting.BillTypeId, dataEntitySet) as DynamicObject;
            if (objType != null)
            {
                BillTypeId = objType["Id"].ToString();
            }
            else
            {
                BillTypeId = "";
            }

            // The configured date field is unboxed directly, so it has to hold a DateTime value.
            Date = (DateTime)FormDataReadUtil.GetValue(info, updateSetting.Date, dataEntitySet);

            // Without a sales organisation the bill is switched off and preparation stops here.
            // Customer, saler, group, department, currency and parent organisation stay at their
            // defaults of 0 or null.
            SaleOrgIdObj = FormDataReadUtil.GetValue(info, updateSetting.SaleOrgId, dataEntitySet) as DynamicObject;
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(SaleOrgIdObj))
            {
                this.isActivationCreditBill = false;
                this.isnotActivationCreditBillReason.Append(ResManager.LoadKDString("当前单据没有销售组织。", "004114030006458", SubSystemType.SCM));
                return;
            }
            // The sales organisation is matched by its own row id, unlike the customer and the
            // department, which use master ids.
            SaleOrgId = FormDataReadUtil.GetDynamicObjectId(SaleOrgIdObj, "Id");

            // A separate customer field wins when it is configured and is not the same key as the
            // customer item field. The customer id kept is the msterId value, so copies of one
            // customer in different organisations share it.
            if (!string.IsNullOrWhiteSpace(updateSetting.CustId) && !StringUtils.EqualsIgnoreCase(updateSetting.CustId, updateSetting.CustItemId))
            {
                CustIdObj = FormDataReadUtil.GetValue(info, updateSetting.CustId, dataEntitySet) as DynamicObject;
                CustId = FormDataReadUtil.GetDynamicObjectId(CustIdObj, "msterId");
            }
            else if (!updateSetting.CustItemId.IsNullOrEmptyOrWhiteSpace() && !updateSetting.CustItemType.IsNullOrEmptyOrWhiteSpace())
            {
                // Otherwise the customer item pair is used, and the type field's value must be
                // BD_Customer. If it is not, no customer is taken from the bill and only the
                // plug-in below can supply one.
                var custItemructureObj = Convert.ToString(FormDataReadUtil.GetValue(this.info, updateSetting.CustItemType, dataEntitySet)); //此处通过formid获取结构类型
                if (StringUtils.EqualsIgnoreCase(custItemructureObj, "BD_Customer"))
                {
                    CustIdObj = FormDataReadUtil.GetValue(info, updateSetting.CustItemId, dataEntitySet) as DynamicObject;
                    CustId = FormDataReadUtil.GetDynamicObjectId(CustIdObj, "msterId");
                    // When a customer was found through the item field, the object is replaced by
                    // a BD_Customer object loaded with the master id as its key. The later reads
                    // of IsGroup, FGroupCustId_Id and FISCREDITCHECK are therefore made on a
                    // customer object.
                    if (CustId > 0)
                    {
                        IViewService customerViewService = ServiceFactory.GetViewService(this.ctx);
                        IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(this.ctx);
                        FormMetadata customerMetadata = (FormMetadata)metaDataService.Load(this.ctx, "BD_Customer", true);
                        CustIdObj = customerViewService.LoadSingle(this.ctx, CustId, customerMetadata.BusinessInfo.GetDynamicObjectType());
                    }
                }
            }

            // The plug-in may name another customer. When it returns one, that object and its
            // msterId replace whatever the bill held.
            DynamicObject replaceCustomerObj = GetReplaceCustomer();
            if (replaceCustomerObj != null) //替换业务伙伴，修改业务伙伴顺序到前端
            {
                CustIdObj = replaceCustomerObj;
                CustId = Convert.ToInt64(CustIdObj["msterId"]);
            }
            if (CustIdObj != null)
            {
                // For any customer strategy type other than 1, the customer copy is switched to
                // the one used by the sales organisation. Example: the bill holds copy 100, whose
                // master is shared with copy 200 used by the sales organisation; GetNewCustId
                // returns 200 and copy 200 is loaded. When the organisation has no copy, 0 comes
                // back and the object is kept.
                var strategyType = creditService.GetBaseDataStrategyType(ctx, "BD_Customer");
                if (strategyType != 1)
                {
                    var currentCustId = Convert.ToInt64(CustIdObj["Id"]);
                    var newCustId = GetNewCustId(ctx, CustId, SaleOrgId);
                    if (currentCustId != newCustId && newCustId != 0)
                    {
                        IViewService customerViewService = ServiceFactory.GetViewService(this.ctx);
                        IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(this.ctx);
                        FormMetadata customerMetadata = (FormMetadata)metaDataService.Load(this.ctx, "BD_Customer", true);
                        CustIdObj = customerViewService.LoadSingle(this.ctx, newCustId, customerMetadata.BusinessInfo.GetDynamicObjectType());
                    }
                }
            }
             //不受控客户进行覆盖
            if (CustIdObj != null)
            {
                // A group customer is its own group. Otherwise the group comes from the sales
                // organisation's copy of the customer, which is looked up again here whatever the
                // strategy type is.
                bool isGroup = Convert.ToBoolean(CustIdObj["IsGroup"]);
                if (isGroup)
                {
                    GroupCustIdObj = CustIdObj;
                    GroupCustId = CustId;
                }
                else
                {
                    var currentCustId = Convert.ToInt64(CustIdObj["Id"]);
                    var newCustId = GetNewCustId(ctx, CustId, SaleOrgId);
                    var newCustIdObj = CustIdObj;
                    if (currentCustId != newCustId && newCustId != 0)
                    {
                        IViewService customerViewService = ServiceFactory.GetViewService(this.ctx);
                        IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(this.ctx);
                        FormMetadata customerMetadata = (FormMetadata)metaDataService.Load(this.ctx, "BD_Customer", true);
                        newCustIdObj = customerViewService.LoadSingle(this.ctx, newCustId, customerMetadata.BusinessInfo.GetDynamicObjectType());
                    }
                    // FGroupCustId_Id is a row id. After the group object is loaded it is replaced
                    // by that object's msterId, so GroupCustId ends as a master id like CustId. If
                    // the load returns null, the row id is kept.
                    GroupCustId = Convert.ToInt64(newCustIdObj["FGroupCustId_Id"]);
                    if (GroupCustId > 0)
                    {
                        IViewService customerViewService = ServiceFactory.GetViewService(this.ctx);
                        IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(this.ctx);
                        FormMetadata customerMetadata = (FormMetadata)metaDataService.Load(this.ctx, "BD_Customer", true);
                        GroupCustIdObj = customerViewService.LoadSingle(this.ctx, GroupCustId, customerMetadata.BusinessInfo.GetDynamicObjectType());
                        if (GroupCustIdObj != null)
                        {
                            GroupCustId = Convert.ToInt64(GroupCustIdObj["msterId"]);
                        }
                    }
                }
            }

            // The bill's customer master id is saved before the credit-check switch below may
            // clear CustId. AddLstObjectAmount compares it with archive exception customers.
            BillCustMasterId = CustId;
            // A customer not marked for credit check clears both the customer and its group, so
            // rule matching compares their ids with 0. A checked customer whose group is not
            // checked keeps itself but loses the group in the next step.
            if (CustIdObj != null && !Convert.ToBoolean(CustIdObj["FISCREDITCHECK"]))
            {
                CustId = 0;
                CustIdObj = null;
                GroupCustId = 0;
                GroupCustIdObj = null;
            }

            if (GroupCustIdObj != null && !Convert.ToBoolean(GroupCustIdObj["FISCREDITCHECK"]))
            {
                GroupCustId = 0;
                GroupCustIdObj = null;
            }


            // Parent organisation of the sales organisation. It is 0 when there is none, and then
            // rule filtering only matches scope "2" rows whose org id is 0.
            var ParentOrg = SaleOrgIdObj["ParentOrg"] as DynamicObject;
            if (ParentOrg!=null)
            {
                ParentOrgId =Convert.ToInt64(ParentOrg["Id"]);
            }
            else
            {
                ParentOrgId = 0;
            }

            // With no saler, SalerId is 0 and SalerOperEntryId keeps its default of 0.
            SalerIdObj = FormDataReadUtil.GetValue(info, updateSetting.SalerId, dataEntitySet) as DynamicObject;
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(SalerIdObj))
            {
                SalerId = 0;
            }
            else
            {
                // Two ids are kept. The operator entry id becomes the object entry id of BD_Saler
                // objects, and the staff person id derived from it is used for rule matching on
                // saler.
                var salerOperEntryId = FormDataReadUtil.GetDynamicObjectId(SalerIdObj, "Id");
                SalerOperEntryId = salerOperEntryId;
                SalerId = CreditUtils.GetStaffPersonIdFromSalerId(ctx, salerOperEntryId);
            }

            SaleGroupIdObj = FormDataReadUtil.GetValue(info, updateSetting.SaleGroupId, dataEntitySet) as DynamicObject;
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(SaleGroupIdObj))
            {
                SaleGroupId = 0;
            }
            else
            {
                // The sales group matches by its row id, while the department below matches by
                // msterId.
                SaleGroupId = FormDataReadUtil.GetDynamicObjectId(SaleGroupIdObj, "Id");
            }

            SaleDeptIdObj = FormDataReadUtil.GetValue(info, updateSetting.SaleDeptId, dataEntitySet) as DynamicObject;
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(SaleDeptIdObj))
            {
                SaleDeptId = 0;
            }
            else
            {
                SaleDeptId = FormDataReadUtil.GetDynamicObjectId(SaleDeptIdObj, "msterId");
            }
            
            // Reads the settlement currency's id and amount digits. With no currency object
            // SettleCurrPercision stays 0, so source amounts are rounded with decimal.Round to
            // whole units, 12.5 becoming 12 under the default to-even rule.
            SettleCurr = FormDataReadUtil.GetValue(info, updateSetting.SettleCurrId, dataEntitySet) as DynamicObject;
            SettleCurrId = FormDataReadUtil.GetDynamicObjectId(SettleCurr, "Id");
            if (SettleCurr != null)
            {
                SettleCurrPercision = Convert.ToInt32(SettleCurr["AmountDigits"]);
            }
        }

        /// <summary>
        /// Finds the customer copy that shares a master with custId and is used by orgId: the table
        /// is joined to itself on FMASTERID and filtered on FUSEORGID. With no such copy the
        /// default 0 is returned and callers keep the current object.
        /// </summary>
        private int GetNewCustId(Context ctx, long custId,long orgId)
        {
            var strSql = @"SELECT T2.FCUSTID FROM T_BD_CUSTOMER T1
JOIN T_BD_CUSTOMER T2 ON T1.FMASTERID = T2.FMASTERID
WHERE T1.FCUSTID = @custId AND T2.FUSEORGID=@useorgId ";
            SqlParam[] para = new SqlParam[]
                  {
                       new SqlParam("@custId",KDDbType.Int64,custId),
                       new SqlParam("@useorgId",KDDbType.Int64,orgId)
                  };
            return DBUtils.ExecuteScalar<int>(ctx, strSql, 0, para);

        }
         
        /// <summary>
        /// 设置信用检查结果信息。这里赋值的时候表名称和字段名称会比较有用
        /// </summary>
        private void SetCheckResultInfo()
        {
            // Skipped when no check result key is set. The table and column names stored here
            // belong to the field the key resolves to on this form.
            if (!string.IsNullOrWhiteSpace(updateSetting.CreditCheckResult))
            {
                Field resultField = info.GetField(updateSetting.CreditCheckResult);
                if (resultField == null)
                {
                    throw new KDBusinessException("", ResManager.LoadKDString("找不到信用检查结果字段对应关系实体键", "004001030001648", SubSystemType.SCM));
                }
                CreditCheckResultTableName = resultField.TableName;
                CreditCheckResultFieldName = resultField.FieldName;
            }
        }

        /// <summary>
        /// Delegates to the plug-in proxy with the raw bill entity; a null result means the bill's
        /// own customer is kept.
        /// </summary>
        private DynamicObject GetReplaceCustomer()
        {
            return PlugInProxy.GetReplaceCustomer(this.ctx, dataEntity);
        }
        #endregion

        #region 判断要已处理信用数据，且不是终止单据
        /// <summary>
        /// 判断是否匹配单据更新条件
        /// </summary>
        /// <returns></returns>
        private bool CheckIsMatchUpdateCondition()
        {
            // Any date earlier than the credit start date, even by one second, switches the bill
            // off; a date equal to the start date passes.
            if ((Date - this.creditSysParam.CreditStartDate).TotalSeconds < 0)//单据日期小于信用开始日期
            {
                this.isActivationCreditBill = false;
                this.isnotActivationCreditBillReason.Append(ResManager.LoadKDString("当前单据日期小于信用开始日期", "004001030001642", SubSystemType.SCM));//此单据不信用控制的原因
                return false;
            }

            string errmsg = string.Empty;
            // The plug-in decides whether the bill updates credit. When it says no, its message
            // becomes the recorded reason.
            var isNeedToUpdate = PlugInProxy.CheckIsNeedToUpdate(ctx, dataEntity, updateSetting, ref errmsg);//单据更新接口
            if (!isNeedToUpdate)
            {
                this.isActivationCreditBill = false;       //单据更新条件
                this.isnotActivationCreditBillReason.Append(errmsg);//此单据不信用控制的原因
                return false;
            }

            // Returns the flag as it stands, so a bill already switched off during preparation
            // yields false here even when both checks pass.
            return isActivationCreditBill;
        }

        #endregion

        #region 单据明细数据
        /// <summary>
        /// 加载信用的单据行数据
        /// </summary>
        /// <param name="checkRuleDycol"></param>
        public void LoadCreditEntryData(DynamicObjectCollection checkRuleDycol)
        {
            // Order matters: the credit objects must exist before validation, which fails on an
            // empty list, and before each row builds its per-object details from them.
            InitializationCreditObjectAmount(checkRuleDycol);
            // Validation may also throw for a missing archive or a missing sales organisation. A
            // false result only means no rule matched, and it leaves LstEntryIds, the totals and
            // CreditExcessiveObj unset.
            if (!ValidationCreditBill(checkRuleDycol))
            {
                return;
            }
            
            // The entry id list is rebuilt on every call. It is joined into the id text used in
            // the SQL IN lists of the source amount methods.
            LstEntryIds = new List<long>();
            foreach (var item in AmountDataEntry)
            {
                var entryId = Convert.ToInt64(item["Id"]);
                // In row mode only the operated entries go on; rows outside the list keep whatever
                // credit data they already have.
                if (IsRowOperate && !rowEntryIds.Contains(entryId))
                {
                    continue;
                }
                // Rows excluded by the sales order close or terminate rules are dropped before any
                // filter is evaluated.
                if (!IsRowDealCreditUpdate(item))
                {
                    continue;
                }

                // A row is forward when forward updating is enabled and the forward filter passes;
                // an empty filter always passes. The opposite flag is worked out the same way from
                // the opposite settings.
                bool isForFilterAccessSucceed = string.IsNullOrWhiteSpace(updateSetting.IsForFilter) || ValidateFilterExpression(item, updateSetting.IsForFilter);
                bool isForUpdate = updateSetting.IsForUpdate && isForFilterAccessSucceed;

                bool isOppFilterAccessSucceed = string.IsNullOrWhiteSpace(updateSetting.IsOppFilter) || ValidateFilterExpression(item, updateSetting.IsOppFilter);
                bool isOppUpdate = updateSetting.IsOppUpdate && isOppFilterAccessSucceed;
                //0 - 单据没有满足过滤条件的行；1 - 单据有满足正数过滤条件的行；2 - 单据有满足反向条件的行； 3 - 单据正反向都满足要求
                if (isForUpdate && isOppUpdate)
                {
                    // A row matching both directions makes the whole bill an error and stops
                    // loading at once. Rows added so far stay, but the totals and
                    // CreditExcessiveObj are not built.
                    this.isErrBill = true;
                    errMessage = string.Format(ResManager.LoadKDString("信用更新中、单据【{0}】出现单据行同时正向反向更新", "004001030001636", SubSystemType.SCM), BillNo);
                    return;
                }

                // A row matching neither direction does not take part in credit.
                if (!isForUpdate && !isOppUpdate)
                {
                    continue;
                }


                BillCreditInfoEntryRow entryData = new BillCreditInfoEntryRow();
                // The material is taken only when the material field sits on the same entity as
                // the amount rows, compared by entity type name. Otherwise the row has no material
                // and is left out of material and material-group totals.
                if (!ObjectUtils.IsNullOrEmpty(this.MaterialField)
                    && StringUtils.EqualsIgnoreCase(item.DataEntity.DynamicObjectType.Name, MaterialField.Entity.DynamicObjectType.Name))// 判断更新字段是否包含物料字段
                {
                      var materialKey = MaterialField.PropertyName;
                    entryData.Material = item[materialKey] as DynamicObject;
                }
                // Gives the row the current credit objects. SetNotExecuteCredit and the source
                // amount methods later look up the row's detail for an object by its archive entry
                // id.
                entryData.BuildCreditObjectDetail(LstObjectAmount);
                entryData.EntryId = entryId;
                // Amount, base unit and base quantity are read from this row with the configured
                // keys. Amount and base quantity feed SetBillAmount and the order-change
                // recomputation.
                entryData.Amount = Convert.ToDecimal(FormDataReadUtil.GetValue(info, updateSetting.Amount, item));
                entryData.BaseUnitID = FormDataReadUtil.GetDynamicObjectId(FormDataReadUtil.GetValue(info, updateSetting.BaseUnitID, item) as DynamicObject, "Id");
                entryData.BaseUnitQty = Convert.ToDecimal(FormDataReadUtil.GetValue(info, updateSetting.BaseUnitQty, item));
                entryData.SrcType = Convert.ToString(FormDataReadUtil.GetValue(info, updateSetting.SrcType, item));
                entryData.IsForUpdate = isForUpdate;
                entryData.IsOppUpdate = isOppUpdate;
                LstEntryData.Add(entryData);
                LstEntryIds.Add(entryId);
            }
            // Comma-joined entry ids, for example "101,102"; empty when no row qualified.
            StringEntryIDs = string.Join(",", LstEntryIds);
            SetBillAmount();
            // Built only once per instance, from the bill's net total, currency, precision and
            // control intensity.
            if (CreditExcessiveObj == null)
            {
                CreditExcessiveObj = new CreditExcessive(BillFId, info.GetForm().Id, this.BillTypeId, this.BillNo, this.Date, SaleOrgId, this.SettleCurrId, SettleCurrPercision, judgeTerm, TotalUpdateAmount);
            }

            // When no entry qualified, the bill is switched off without a reason being added, and
            // no stored or source data is loaded.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(StringEntryIDs))
            {
                isActivationCreditBill = false;
                return;
            }
            LoadDetailData();
        }

        /// <summary>
        /// 初始化每个客户实体的汇总信息
        /// </summary>
        /// <param name="checkRuleDycol"></param>
        /// <returns></returns>
        private void InitializationCreditObjectAmount(DynamicObjectCollection checkRuleDycol)
        {
            // Keeps the rule rows that fit this bill. The bill type must equal BillTypeId or the
            // fixed id. The scope must be "3" with the sales organisation, "2" with the parent
            // organisation, or "1" anywhere. Department, customer, saler and sales group must each
            // be equal or 0 as a wildcard. The object type's id must equal the bill's matching id.
            // Example: scope "2", org 10, ParentOrgId 10, department 0, object BD_Customer with
            // CustId matches.
            var lstCheckRule = checkRuleDycol.Where(p => ((p["fbilltypeid"]).ToString() == BillTypeId || (p["fbilltypeid"]).ToString() == "8F7BFAF1AB0A4DCFBCE09A540F19C5C3")//根据单据类型筛选
            && (((p["fctrlscope"]).ToString() == "3" && Convert.ToInt64(p["forgid"]) == SaleOrgId)//本组织
            || (((p["fctrlscope"]).ToString() == "2" && Convert.ToInt64(p["forgid"]) == this.ParentOrgId)|| (p["fctrlscope"]).ToString() == "1"))//上级组织、全局
            && (Convert.ToInt64(p["fdeptid"]) == SaleDeptId || Convert.ToInt64(p["fdeptid"]) == 0)//销售部门
            && (Convert.ToInt64(p["FCustomerId"]) == CustId || Convert.ToInt64(p["FCustomerId"]) == 0)//客户
            && (Convert.ToInt64(p["FSALEPERSONID"]) == SalerId || Convert.ToInt64(p["FSALEPERSONID"]) == 0)//业务员
            && (Convert.ToInt64(p["FSALEGROUPID"]) == SaleGroupId || Convert.ToInt64(p["FSALEGROUPID"]) == 0)//销售组
            && ((((p["fobjecttype"]).ToString() == "BD_Customer") && Convert.ToInt64(p["fobjectid"]) == CustId)//客户
            || (((p["fobjecttype"]).ToString() == "BD_GroupCustomer") && Convert.ToInt64(p["fobjectid"]) == GroupCustId)//客户组
            || (((p["fobjecttype"]).ToString() == "BD_Saler") && Convert.ToInt64(p["fobjectid"]) == SalerId)//业务员
            || (((p["fobjecttype"]).ToString() == "BD_Department") && Convert.ToInt64(p["fobjectid"]) == SaleDeptId)//部门
            || (((p["fobjecttype"]).ToString() == "BD_SaleGroup") && Convert.ToInt64(p["fobjectid"]) == SaleGroupId)//销售组
            || (((p["fobjecttype"]).ToString() == "ORG_Organizations") && Convert.ToInt64(p["fobjectid"]) == SaleOrgId)));  //使用组织

            // Each match becomes a credit object; duplicates by archive entry id and archive
            // exceptions are sorted out in AddLstObjectAmount.
            if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(lstCheckRule) && lstCheckRule.Count() > 0)
            {
                foreach (var item in lstCheckRule)
                {
                    AddLstObjectAmount(item);
                }
            }

            // Customer-material and customer-material-group archives are looked up only when one
            // of those control objects is enabled.
            if (this.creditSysParam.CtrlObjectCustMaterial || this.creditSysParam.CtrlObjectCustMaterialGroup)
            {
                PackageCustMaterialObjectEntry(checkRuleDycol);
            }
        }

        /// <summary>
        /// 增加没有在单据明细行存在，但是又有历史信用数据
        /// </summary>
        /// <param name="item"></param>
        private void AddLstObjectAmount(DynamicObject item)
        {
            // Builds one credit object from a rule row.
            var ctrlScope = Convert.ToString(item["FCtrlScope"]);
            var orgId = Convert.ToInt64(item["forgid"]);
            var objectId = Convert.ToInt64(item["fobjectid"]);
            var objectEntryId = objectId;
            var objectType = Convert.ToString(item["fobjecttype"]);
            // For BD_Saler the object entry id is the bill's operator entry id rather than the
            // rule's object id, since rule rows hold the staff person id that SalerId was derived
            // into.
            if (objectType == "BD_Saler")
            {
                objectEntryId = SalerOperEntryId;
            }
            var deptId = Convert.ToInt64(item["FDeptId"]);
            var customerId = Convert.ToInt64(item["FCustomerId"]);
            var salePersonId = Convert.ToInt64(item["FSALEPERSONID"]);
            var saleGroupId = Convert.ToInt64(item["FSALEGROUPID"]);

            //创建新的信用对象
            BillCreditObjectAmount objNew = new BillCreditObjectAmount(orgId, customerId, deptId, ctrlScope, objectType, objectId, SettleCurrId, objectEntryId, salePersonId, saleGroupId);
            objNew.FArchiveEntryId = Convert.ToInt64(item["FArchiveEntryId"]);

            // Rows found here list customer master ids excepted from this archive entry. If the
            // bill's customer is one of them, no object is added for the rule and a behaviour log
            // entry is queued instead. Example: the archive entry excepts master 501 and the
            // bill's customer master is 501.
            string strSql = @"SELECT FEXPCUSTMASTERID FROM T_CRE_EXPARCHIVESENTRY WHERE FENTRYID = @farchiveentryId";
            SqlParam param1 = new SqlParam("@farchiveentryId", KDDbType.Int64, objNew.FArchiveEntryId);
            var dyco = DBUtils.ExecuteDynamicObject(this.ctx, strSql, null, null, CommandType.Text, param1);
            //如果查到有数据，则表示要校验的客户和客户档案中的客户不是同一个人
            if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmpty(dyco) && dyco.Count > 0)
            {
                foreach (var expCustRow in dyco)
                {
                    var custId = Convert.ToInt64(expCustRow["FEXPCUSTMASTERID"]);
                    if (this.BillCustMasterId == custId)
                    {
                        WriteCustArchiveExceptionUserBehaviorLog(this.ctx);
                        return;
                    }
                }
            }

            // An object is added only if none with the same archive entry id exists, so the first
            // rule row for an archive entry wins.
            int count = (from p in this.LstObjectAmount
                        where p.FArchiveEntryId == objNew.FArchiveEntryId
                        select p).Count<BillCreditObjectAmount>();
            if (count == 0)
            {
                this.LstObjectAmount.Add(objNew);
            }

        }

        /// <summary>
        /// 写档案例外用户行为日志
        /// </summary>
        /// <param name="ctx"></param>
        private void WriteCustArchiveExceptionUserBehaviorLog(Context ctx)
        {
            // The logging work is queued and runs apart from the bill processing. A failed task
            // only writes an error log; nothing reaches the caller.
            MainWorker.QuequeTask(ctx, () =>
            {
                IOSLogService logService = ServiceFactory.GetService<IOSLogService>(ctx);
                IDataCenterService dataCenterService = ServiceFactory.GetService<IDataCenterService>(ctx);
                string productVersion = dataCenterService.GetProductVersion(ctx);
                // The entry is written only when the log service reports this log type as enabled
                // for this context.
                if (logService.IsOpen(ctx, LogType.Kingdee, 155))
                {
                    var log = new UserBehaviorLog(155, ctx.KDPassportId, "CRE_CustArchives", "DoAction", "ValueChange", 0L, Guid.NewGuid().ToString())
                    {
                        ObjectTypeName = "信用档案例外信息服务",
                        OperateName = "信用档案例外信息服务",
                        OperateType = "CustArchiveException",
                        DBID = ctx.DBId,
                        ErpUserName = ctx.UserName,
                        ProductVersion = productVersion
                    };
                    logService.Put(ctx, log);
                }
            }, (ar) =>
            {
                if (!ar.Success && ar.Exception != null)
                {
                    Logger.Error("CRE", "Error Message for Logged Queque Task :CustArchive-Exception", ar.Exception);
                }
            });
        }

        /// <summary>
        /// 获取客户_分组物料信用档案数据
        /// </summary>
        /// <param name="checkRuleDycol"></param>
        private void PackageCustMaterialObjectEntry(DynamicObjectCollection checkRuleDycol)
        {
            // The flags are checked again, so the method does nothing when neither material
            // control object is on. Each enabled scope adds its own archives: scope "1" with no
            // organisation filter, "2" with the parent organisation and "3" with the sales
            // organisation.
            if (this.creditSysParam.CtrlObjectCustMaterial || this.creditSysParam.CtrlObjectCustMaterialGroup)
            {
                //客户_分组物料
                if (this.creditSysParam.CtrlScopeGroup)
                {
                    // For scope "1" the lookup matches on bill type, customer and object only, so
                    // the organisation id given here is not compared.
                    string groupScope = "1";
                    long groupOrgId = 1;
                    PackageCustMaterialObjectToList(checkRuleDycol, groupScope, groupOrgId);
                }
                //客户_法人_分组物料
                if (this.creditSysParam.CtrlScopeArtificialPerson)
                {
                    string personScope = "2";
                    long personOrgId = ParentOrgId;
                    PackageCustMaterialObjectToList(checkRuleDycol, personScope, personOrgId);
                }
                //客户_组织_分组物料
                if (this.creditSysParam.CtrlScopeOrg)
                {
                    string orgScope = "3";
                    long saleOrgId = SaleOrgId;
                    PackageCustMaterialObjectToList(checkRuleDycol, orgScope, saleOrgId);
                }
            }
        }

        /// <summary>
        /// 获取信用档案数据，并添加到列表对象中去
        /// </summary>
        /// <param name="checkRuleDycol"></param>
        /// <param name="ctrlScope"></param>
        /// <param name="orgId"></param>
        private void PackageCustMaterialObjectToList(DynamicObjectCollection checkRuleDycol, string ctrlScope, long orgId)
        {
            // Every found archive row goes through AddLstObjectAmount, so duplicate and exception
            // handling also apply to material archives.
            List<DynamicObject> lstArchivesEntry = GetMaterialArchivesEntry(checkRuleDycol, ctrlScope, orgId);
            foreach (var item in lstArchivesEntry)
            {
                AddLstObjectAmount(item);
            }
        }

        /// <summary>
        /// For every amount row with a material, looks up at most one rule for the material's
        /// master id and one for its material group, both for this customer and scope. Without a
        /// material field the list is empty. All amount rows are scanned, including rows later
        /// skipped in row mode or by filters.
        /// </summary>
        private List<DynamicObject> GetMaterialArchivesEntry(DynamicObjectCollection checkRuleDycol, string ctrlScope, long orgId)
        {
            var lstInfo = new List<DynamicObject>();
            if (ObjectUtils.IsNullOrEmpty(MaterialField))
            {
                return lstInfo;
            }
            foreach (var item in AmountDataEntry)
            {
                //物料
                var materialObj = item[MaterialField.PropertyName] as DynamicObject;
                if (materialObj == null)
                {
                    continue;
                }

                //获取物料ID
                var materialId = Convert.ToInt64(materialObj[FormConst.MASTER_ID]);
                if (ctrlScope == "1")
                {
                    var archivesEntry = checkRuleDycol.Where(p => ((p["fbilltypeid"]).ToString() == BillTypeId || (p["fbilltypeid"]).ToString() == "8F7BFAF1AB0A4DCFBCE09A540F19C5C3") && ((p["fctrlscope"]).ToString() == "1" && Convert.ToInt64(p["fcustomerid"]) == CustId && (p["fobjecttype"]).ToString() == "BD_MATERIAL" && Convert.ToInt64(p["fobjectid"]) == materialId)).FirstOrDefault();

                    // The Contains check keeps a rule row from being listed twice when several
                    // rows carry the same material.
                    if (!ObjectUtils.IsNullOrEmpty(archivesEntry) && !lstInfo.Contains(archivesEntry))
                    {
                        lstInfo.Add(archivesEntry);
                    }
                }
                else
                {
                    var archivesEntry = checkRuleDycol.Where(p => ((p["fbilltypeid"]).ToString() == BillTypeId || (p["fbilltypeid"]).ToString() == "8F7BFAF1AB0A4DCFBCE09A540F19C5C3") && ((p["fctrlscope"]).ToString() == ctrlScope && Convert.ToInt64(p["forgid"]) == orgId && Convert.ToInt64(p["fcustomerid"]) == CustId && (p["fobjecttype"]).ToString() == "BD_MATERIAL" && Convert.ToInt64(p["fobjectid"]) == materialId)).FirstOrDefault();

                    if (!ObjectUtils.IsNullOrEmpty(archivesEntry) && !lstInfo.Contains(archivesEntry))
                    {
                        lstInfo.Add(archivesEntry);
                    }
                }

                // The same variable now holds the material group id for the group lookup.
                materialId = Convert.ToInt64(materialObj["MaterialGroup_Id"]);

                if (ctrlScope == "1")
                {
                    var archivesEntryGroup = checkRuleDycol.Where(p => ((p["fbilltypeid"]).ToString() == BillTypeId || (p["fbilltypeid"]).ToString() == "8F7BFAF1AB0A4DCFBCE09A540F19C5C3") && ((p["fctrlscope"]).ToString() == "1" && Convert.ToInt64(p["fcustomerid"]) == CustId && (p["fobjecttype"]).ToString() == "BD_MATERIALGROUP" && Convert.ToInt64(p["fobjectid"]) == materialId)).FirstOrDefault();

                    if (!ObjectUtils.IsNullOrEmpty(archivesEntryGroup) && !lstInfo.Contains(archivesEntryGroup))
                    {
                        lstInfo.Add(archivesEntryGroup);
                    }
                }
                else
                {
                    var orgArchivesEntryGroup = checkRuleDycol.Where(p => ((p["fbilltypeid"]).ToString() == BillTypeId || (p["fbilltypeid"]).ToString() == "8F7BFAF1AB0A4DCFBCE09A540F19C5C3") && ((p["fctrlscope"]).ToString() == ctrlScope && Convert.ToInt64(p["forgid"]) == orgId && Convert.ToInt64(p["fcustomerid"]) == CustId && (p["fobjecttype"]).ToString() == "BD_MATERIALGROUP" && Convert.ToInt64(p["fobjectid"]) == materialId)).FirstOrDefault();

                    if (!ObjectUtils.IsNullOrEmpty(orgArchivesEntryGroup) && !lstInfo.Contains(orgArchivesEntryGroup))
                    {
                        lstInfo.Add(orgArchivesEntryGroup);
                    }
                }

            }
            return lstInfo;
        }

        /// <summary>
        /// 检验单据的信用数据正确性
        /// </summary>
        /// <param name="checkRuleDycol"></param>
        /// <returns></returns>
        private bool ValidationCreditBill(DynamicObjectCollection checkRuleDycol)
        {
            // The archive configuration check runs first and may throw. The empty-object check
            // comes before the sales organisation check, so a bill with no sales organisation and
            // no matching rules is only switched off, not rejected.
            CheckCreditArchiveConfigIsCorrect();

            // No credit object matched, so the bill needs no credit control.
            if (LstObjectAmount.Count == 0)
            {
                this.isActivationCreditBill = false;
                this.isnotActivationCreditBillReason.Append(ResManager.LoadKDString("当前单据不需要进行信用控制", "004114030006133", SubSystemType.SCM));//此单据不信用控制的原因
                return false;
            }

            // Reached only when at least one object matched. A matched bill without a sales
            // organisation is an error that is both recorded and thrown.
            if (SaleOrgIdObj == null)
            {
                isErrBill = true;
                errMessage = string.Format(ResManager.LoadKDString("单据编号为{0}的单据的客户必须进行信用管理，但是没有录入销售组织", "004001030001714", SubSystemType.SCM), BillNo);
                throw new KDBusinessException("ecr013", errMessage);
            }

            return true;
        }

        /// <summary>
        /// 检查单据上客户的信用档案是否正确
        /// </summary>
        private void CheckCreditArchiveConfigIsCorrect()
        {
            // Runs only for update type "0", with customer control on and a credit-checked
            // customer; in every other case the check passes silently.
            if (updateSetting.UpdateType != "0")
            {
                return;
            }
            if (this.creditSysParam.CtrlObjectCustomer == false)
            {
                return;
            }
            if (this.CustIdObj == null)
            {
                return;
            }
            if (!Convert.ToBoolean(this.CustIdObj["FISCREDITCHECK"]))
            {
                return;
            }
            DynamicObjectCollection lstCreditArchive = GetCustCreditArchieve();
            List<int> haveGroupCust = new List<int>();
            bool isDefineInOrg = false;
            // Checks the three scopes in turn. A customer archive at a scope counts as defined.
            // Failing that, a group archive at that scope counts as defined unless its check rule
            // id is 10147, in which case the scope is recorded as a group setting problem.
            for (int type = 1; type <= 3; type++)
            {
                // A row counts for pass N when its own scope is "1", or its org id equals the org
                // for pass N (0, parent org, sales org). The row's scope is not compared with N,
                // so a global row satisfies every pass.
                if (CheckHaveCreditArchives(lstCreditArchive, type.ToString(), "BD_Customer", CustId))
                {
                    isDefineInOrg = true;
                }
                else
                {
                    var rule = GetCreditArchives(lstCreditArchive, type.ToString(), "BD_GroupCustomer", GroupCustId);
                    if (rule != null)
                    {
                        if (Convert.ToInt64(rule["fcheckruleid"]) == 10147)
                        {
                            haveGroupCust.Add(type);
                        }
                        else
                        {
                            isDefineInOrg = true;
                        }
                    }
                }
            }

            // With no customer or group archive found, any audited archive row of the customer at
            // the three scopes is accepted when material control is on.
            if (!isDefineInOrg)
            {
                if (this.creditSysParam.CtrlObjectCustMaterial || this.creditSysParam.CtrlObjectCustMaterialGroup)
                {
                    isDefineInOrg = GetCustMaterialCreditArchives();
                }
            }
            // With no archive anywhere, the bill is marked as an error and the message is thrown
            // as ecr001.
            if (isDefineInOrg == false)
            {
                isErrBill = true;
                errMessage = string.Format(ResManager.LoadKDString("单据{0}的客户{1}没有定义信用档案，请在信用管理设置客户信用档案。", "004001030005851", SubSystemType.SCM), BillNo, CustIdObj["Name"]);
                throw new KDBusinessException("ecr001", errMessage);
            }
            // Any recorded group scope fails the bill, even when another scope was defined.
            // Example: a customer archive only at scope "3" and a group archive at scope "1" with
            // rule 10147. Pass 1 records the group level, pass 3 finds the customer, and ecr002 is
            // thrown naming the group level.
            if (haveGroupCust.Count > 0)
            {
                StringBuilder groupInfo = new StringBuilder();
                foreach (var item in haveGroupCust)
                {
                    if (item == 1)
                    {
                        groupInfo.Append(ResManager.LoadKDString("【集团层级】", "004001030005854", SubSystemType.SCM));
                    }
                    else if (item == 2)
                    {
                        groupInfo.Append(ResManager.LoadKDString("【法人】", "004001030005857", SubSystemType.SCM));
                    }
                    else if (item == 3)
                    {
                        groupInfo.Append(ResManager.LoadKDString("【组织】", "004001030005860", SubSystemType.SCM));
                    }
                }
                isErrBill = true;
                errMessage = string.Format(ResManager.LoadKDString("单据{0}客户{1}在{2}设置信用档案有误，请在信用管理中设置信用档案。", "004001030005863", SubSystemType.SCM), BillNo, CustIdObj["Name"], groupInfo.ToString());
                throw new KDBusinessException("ecr002", errMessage);
            }

        }


        /// <summary>
        /// 根据客户信息从数据库获取客户的杠杆比率信息
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection GetCustCreditArchieve()
        {
            // Reads audited archive rows for the customer or its group, limited to no department
            // or the bill's department. The ids are written into the SQL text; with no group, the
            // group branch looks for object id 0.
            string strSql = string.Format(@"select distinct a.fid,a.forgid,a.fctrlscope,a.fobjecttype,b.fobjectid,b.fcheckruleid,a.fdeptid from t_cre_custarchives a
                                       inner join t_cre_custarchivesentry b on a.fid=b.fid
                                       where (
                                            (a.fobjecttype='BD_Customer' 
                                           and b.fobjectid in ({0})) 
                                        or 
                                            (a.fobjecttype='BD_GroupCustomer' 
                                           and b.fobjectid in ({1})) 
                                        )
                                       and b.frowauditstatus='A'
                                       and (a.fdeptId=0 OR a.fdeptId={2})", CustId.ToString(), GroupCustId.ToString(), SaleDeptId.ToString());
            return DBUtils.ExecuteDynamicObject(ctx, strSql);
        }

        /// <summary>
        /// 获取客户物料的信用档案
        /// </summary>
        /// <returns></returns>
        private bool GetCustMaterialCreditArchives()
        {
            // The query yields 1 for its first row, and ExecuteScalar falls back to 0 when there
            // is none. The result is true as soon as any audited archive row of the customer
            // exists at global scope, at scope "2" for the parent organisation or at scope "3" for
            // the sales organisation.
            string strSql = string.Format(@"SELECT 1 FROM t_cre_custarchives a
      inner join t_cre_custarchivesentry b on a.fid=b.fid
WHERE ((a.fcustomerid = {0}  AND a.fctrlscope = '1') OR
        (a.fcustomerid = {0}  AND a.forgid = {1} AND a.fctrlscope = '2')  OR
        (a.fcustomerid = {0}  AND a.forgid = {2} AND a.fctrlscope = '3') )
      AND b.frowauditstatus='A' 
", CustId.ToString(), ParentOrgId.ToString(), SaleOrgId.ToString());
            int count = DBUtils.ExecuteScalar<int>(ctx, strSql, 0);

            return count == 1;
        }

        /// <summary>
        /// 检查单据上客户的信用档案是否存在
        /// </summary>
        /// <param name="CustCreditArchieve"></param>
        /// <param name="ctrlScope"></param>
        /// <param name="objectType"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private bool CheckHaveCreditArchives(DynamicObjectCollection CustCreditArchieve,
            string ctrlScope, string objectType, long objectId)
        {
            // Scope "1" keeps org id 0, and any other unlisted scope text also keeps 0.
            long orgId = 0;
            switch (ctrlScope)
            {
                case "2"://上级组织
                    orgId = ParentOrgId;
                    break;
                case "3"://本组织
                    orgId = SaleOrgId;
                    break;
            }

            foreach (var item in CustCreditArchieve)
            {
                var tempCtrlScope = Convert.ToString(item["FCtrlScope"]);
                if (tempCtrlScope == "1"
                    || (tempCtrlScope != "1" && Convert.ToInt64(item["FOrgId"]) == orgId))
                {
                    if (Convert.ToString(item["FObjectType"]) == objectType && Convert.ToInt64(item["FObjectId"]) == objectId)
                    {
                        var FDeptId = Convert.ToInt64(item["FDeptId"]);
                        // Besides type and id, the row's department must be 0 or the bill's
                        // department; the first such row ends the search.
                        if (FDeptId == 0 || FDeptId == SaleDeptId)
                        {
                            return true;
                        }

                    }
                }

            }
            return false;

        }

        /// <summary>
        /// 检查单据上客户的信用档案是否存在
        /// </summary>
        /// <param name="CustCreditArchieve"></param>
        /// <param name="ctrlScope"></param>
        /// <param name="objectType"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private DynamicObject GetCreditArchives(DynamicObjectCollection CustCreditArchieve,
            string ctrlScope, string objectType, long objectId)
        {
            // Same scope and org matching as CheckHaveCreditArchives, but without the department
            // test; returns the first matching row or null.
            long orgId = 0;
            switch (ctrlScope)
            {
                case "2"://上级组织
                    orgId = ParentOrgId;
                    break;
                case "3"://本组织
                    orgId = SaleOrgId;
                    break;
            }

            foreach (var item in CustCreditArchieve)
            {
                var tempCtrlScope = Convert.ToString(item["FCtrlScope"]);
                if (tempCtrlScope == "1"
                    || (tempCtrlScope != "1" && Convert.ToInt64(item["FOrgId"]) == orgId))
                {
                    if (Convert.ToString(item["FObjectType"]) == objectType && Convert.ToInt64(item["FObjectId"]) == objectId)
                    {
                        return item;
                    }
                }

            }
            return null;
        }
        #endregion

        /// <summary>
        /// 判断当前记录是否要进行信用的处理
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool IsRowDealCreditUpdate(ExtendedDataEntity item)
        {
            //外部处理下，视为一直都是需要进行信用更新的
            if (IsCallByExternal)
            {
                // Manual calls treat every row as needing an update, so close and terminate states
                // are not looked at.
                return true;
            }

            //业务范围为履约，且单据是销售订单的，校验是否行终止，行关闭
            if (updateSetting.UpdateType == "3" && StringUtils.EqualsIgnoreCase(formId, "SAL_SaleOrder"))
            {
                // Only update type "3" on sales orders reaches here. The MRP close and terminate
                // states are read from the current row.
                var closeStatus = Convert.ToString(FormDataReadUtil.GetValue(info, "FCloseStatus", dataEntitySet));
                var mrpCloseStatus = Convert.ToString(FormDataReadUtil.GetValue(info, "FMrpCloseStatus", item));
                var mrpTerminateStatus = Convert.ToString(FormDataReadUtil.GetValue(info, "FMrpTerminateStatus", item));
                // In row mode only rows closed or terminated by MRP (state "B") are processed;
                // outside row mode exactly those rows are skipped. Example: a row with MRP close
                // state "B" is processed in row mode and skipped otherwise.
                if (IsRowOperate)
                {
                    if (mrpCloseStatus == "B" || mrpTerminateStatus == "B")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                if (mrpCloseStatus == "B" || mrpTerminateStatus == "B")
                {
                    //整单关闭,不再进行处理
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 对单据更新金额进行赋值
        /// </summary>
        private void SetBillAmount()
        {
            // Totals the loaded rows: forward rows add and opposite rows subtract. Example:
            // forward rows of 100 and 50 and an opposite row of 30 give ForUpdateAmount 150,
            // OppUpdateAmount 30 and TotalUpdateAmount 120.
            decimal amount = 0;
            amount = LstEntryData.Where(p => p.IsForUpdate == true).Select(p => p.Amount).Sum();
            ForUpdateAmount = amount;
            amount = LstEntryData.Where(p => p.IsOppUpdate == true).Select(p => p.Amount).Sum();
            OppUpdateAmount = amount;
            TotalUpdateAmount = ForUpdateAmount - OppUpdateAmount;

            // Material objects get only the net of rows whose material master id equals the object
            // id, and material group objects only rows whose MaterialGroup_Id equals it. Every
            // other object gets the bill's net total.
            foreach (var item in LstObjectAmount)
            {
                if (StringUtils.EqualsIgnoreCase(item.FObjectType, "BD_MATERIAL"))
                {
                    // Rows without a material are left out of material and material-group
                    // objects.
                    var forAmount = LstEntryData.Where(p => p.IsForUpdate == true && !ObjectUtils.IsNullOrEmpty(p.Material) && Convert.ToInt64(p.Material[FormConst.MASTER_ID]) == item.FObjectId).Select(p => p.Amount).Sum();
                    var oppAmount = LstEntryData.Where(p => p.IsOppUpdate == true && !ObjectUtils.IsNullOrEmpty(p.Material) && Convert.ToInt64(p.Material[FormConst.MASTER_ID]) == item.FObjectId).Select(p => p.Amount).Sum();
                    var updateAmount = forAmount - oppAmount;
                    item.FBillAmount = updateAmount;
                    continue;
                }
                if (StringUtils.EqualsIgnoreCase(item.FObjectType, "BD_MATERIALGROUP"))
                {
                    var forAmount = LstEntryData.Where(p => p.IsForUpdate == true && !ObjectUtils.IsNullOrEmpty(p.Material) && Convert.ToInt64(p.Material["MaterialGroup_Id"]) == item.FObjectId).Select(p => p.Amount).Sum();
                    var oppAmount = LstEntryData.Where(p => p.IsOppUpdate == true && !ObjectUtils.IsNullOrEmpty(p.Material) && Convert.ToInt64(p.Material["MaterialGroup_Id"]) == item.FObjectId).Select(p => p.Amount).Sum();
                    var updateAmount = forAmount - oppAmount;
                    item.FBillAmount = updateAmount;
                    continue;
                }
                item.FBillAmount = TotalUpdateAmount;
            }

        }
        #region 处理相关的信用单据信息
        /// <summary>
        /// 加载单据最新的信用细腻歌
        /// </summary>
        public void LoadDetailData()
        {
            //非独立执行数据
            DynamicObjectCollection billCreditDetail = GetBillCreditDetail();

            //设置计划执行数据
            SetNotExecuteCredit(billCreditDetail);

            //设置根据源单据的剩余占用金额
            if (updateSetting.UpdateType == "0" || updateSetting.UpdateType == "1")//可用金额处理接口
            {
                // Source amounts are added only for update types "0" and "1" with business type
                // "A" or "0". Other settings keep just the stored data set by SetNotExecuteCredit.
                if (updateSetting.BizType == "A" || updateSetting.BizType == "0")
                {
                    // Chooses between the track table and the link tables as the source of earlier
                    // credit.
                    NewSetUpdateWithSrcAmount();
                }
            }
        }
        /// <summary>
        /// Reads the track rows of this bill's entries and groups them by entry. For each row it
        /// asks CreditService for the source bill's latest credit detail, then adds the source
        /// amounts to the matching objects and row details.
        /// </summary>
        private void SetUpdateWithSrcAmount()
        {
            var entryIdField = Convert.ToString(BillCreditSet["FENTRYIDFIELD"]);
            var isPushField = Convert.ToString(BillCreditSet["FISPUSHFIELD"]);
            var priceField = Convert.ToString(BillCreditSet["FPRICEFIELD"]);
            var srcFormIdField = Convert.ToString(BillCreditSet["FSRCFORMIDFIELD"]);

            // Both the configured entry id column and the entry id list are written into the SQL
            // text.
            string strSql = string.Format(@"select * from t_cre_track where {0} in ({1}) ", entryIdField, this.StringEntryIDs);

            var dyColRelation = DBUtils.ExecuteDynamicObject(ctx, strSql);
            //<entryId,当前单据行关联数据>
            Dictionary<long, List<DynamicObject>> LstRelationWithBill = new Dictionary<long, List<DynamicObject>>();
            // Groups track rows by the bill's entry id so each entry row below finds its own.
            foreach (var item in dyColRelation)
            {
                long entryId = Convert.ToInt64(item[entryIdField]);
                if (LstRelationWithBill.ContainsKey(entryId))
                {
                    var lstTrackData = LstRelationWithBill[entryId];
                    lstTrackData.Add(item);
                }
                else
                {
                    var lstTrackData = new List<DynamicObject>();
                    lstTrackData.Add(item);
                    LstRelationWithBill.Add(entryId, lstTrackData);
                }
            }
            foreach (var entryItem in LstEntryData)
            {
                // Rows with entry id 0 cannot be matched with track data and are skipped.
                if (entryItem.EntryId == 0)
                {
                    continue;
                }
                if (!LstRelationWithBill.ContainsKey(entryItem.EntryId))
                {
                    continue;
                }
                var lstDerivedData = LstRelationWithBill[entryItem.EntryId];
                foreach (var srcItem in lstDerivedData)
                {
                    var srcType = Convert.ToString(srcItem[srcFormIdField]);
                    if (string.IsNullOrWhiteSpace(srcType))
                    {
                        continue;
                    }
                    // A track row with no latest source detail, or a detail without rows, adds
                    // nothing.
                    var lastSrcCreditTrackData = creditService.GetLastestCreditDetailData(ctx, srcItem, srcType);
                    if (lastSrcCreditTrackData == null)
                    {
                        continue;
                    }
                    var lastSrcCreditDetailDycol = lastSrcCreditTrackData.DetailRowData;

                    if (lastSrcCreditDetailDycol == null)
                    {
                        continue;
                    }
                    foreach (var lastSrcCreDetailDyObj in lastSrcCreditDetailDycol)
                    {
                        // Orientation "+" counts positively; anything else counts negatively.
                        int orient = Convert.ToString(lastSrcCreDetailDyObj["FORIENT"]) == "+" ? 1 : -1;
                        decimal amount = Convert.ToDecimal(lastSrcCreDetailDyObj["FBillCreditAmount"]);
                        decimal baseUnitQty = Convert.ToDecimal(lastSrcCreDetailDyObj["fbaseunitqty"]);
                        long entryId = Convert.ToInt64(lastSrcCreDetailDyObj["FEntryId"]);
                        long lastSrcArchiveEntryId = Convert.ToInt64(lastSrcCreDetailDyObj["FARCHIVEENTRYID"]);
                        var orgId = Convert.ToInt64(lastSrcCreDetailDyObj["FOrgId"]);
                        var deptId = Convert.ToInt64(lastSrcCreDetailDyObj["FDeptId"]);
                        string ctrlScope = Convert.ToString(lastSrcCreDetailDyObj["FCtrlScope"]);
                        string objectType = Convert.ToString(lastSrcCreDetailDyObj["FObjectType"]);
                        var objectId = Convert.ToInt64(lastSrcCreDetailDyObj["FObjectId"]);
                        // The source amount is the source price times the source base quantity,
                        // signed by the detail's base quantity and rounded to the settlement
                        // precision. Example: price 12.345, quantity 10, a positive detail
                        // quantity and precision 2 give 123.45; with a negative detail quantity
                        // the result is -123.45.
                        decimal srcAmount = decimal.Round(lastSrcCreditTrackData.Price * lastSrcCreditTrackData.BaseUnitQty * (baseUnitQty > 0 ? 1 : -1), this.SettleCurrPercision);

                        // A detail for an archive entry that none of this bill's objects has is
                        // kept on the row as unrelated source detail and adds to no total.
                        var creditObject = GetCreditObjectUpdateObjByEntryId(lastSrcArchiveEntryId);
                        if (creditObject == null)
                        {
                            BillCreditSrcEntry srcBillEntry = new BillCreditSrcEntry();
                            srcBillEntry.LinkEntryId = entryId;
                            srcBillEntry.LinkArchiveEntryId = lastSrcArchiveEntryId;
                            srcBillEntry.LinkBaseUnitQty = baseUnitQty;
                            srcBillEntry.LinkTableName = lastSrcCreditTrackData.CreCreditDetailTable;
                            srcBillEntry.LinkSrcCreditAmount = amount;
                            srcBillEntry.LinkExecCreditAmount = srcAmount;
                            entryItem.LstUnRelationSrcDetail.Add(srcBillEntry);
                            continue;
                        }
                        // In the query stage, an object that already has stored data from this
                        // bill takes no source totals here.
                        if (IsCallByQuery && creditObject.HaveSourceData)
                        {
                            //计划阶段不配置汇总值，而是分别获取待办和计划那边的
                            continue;
                        }
                        bool isSameDir = (amount > 0 && entryItem.Amount > 0 && entryItem.IsForUpdate)
                            || (!(amount > 0) && !(entryItem.Amount > 0) && !entryItem.IsForUpdate);


                        // Orientation is applied again when accumulating, so a "-" detail with a
                        // negative quantity adds positively.
                        creditObject.FSourceAmount += srcAmount * orient;


                        var detailObj = entryItem.GetDetailObjByEntryId(lastSrcArchiveEntryId);

                        // The source amount, source form and link record are stored only when the
                        // row has a detail for this archive entry. IsArchiveHaveSourceBill later
                        // relies on these link records.
                        if (!ObjectUtils.IsNullOrEmpty(detailObj))
                        {
                            detailObj.SrcCreditAmount += srcAmount * orient;
                            detailObj.CreditSrcFormId = lastSrcCreditTrackData.BillFormId;

                            BillCreditSrcEntry srcBillEntry = new BillCreditSrcEntry();
                            srcBillEntry.LinkEntryId = entryId;
                            srcBillEntry.LinkArchiveEntryId = lastSrcArchiveEntryId;
                            srcBillEntry.LinkBaseUnitQty = baseUnitQty;
                            srcBillEntry.LinkTableName = lastSrcCreditTrackData.CreCreditDetailTable;
                            srcBillEntry.LinkSrcCreditAmount = amount;
                            srcBillEntry.LinkExecCreditAmount = srcAmount;
                            detailObj.SrcBillEntry.Add(srcBillEntry);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// If any track row exists for these entries the track table is used; otherwise the
        /// relations are rebuilt from the link tables.
        /// </summary>
        private void NewSetUpdateWithSrcAmount()
        {
            var entryIdField = Convert.ToString(BillCreditSet["FENTRYIDFIELD"]);

            // The entry id column and id list go into the SQL text. LoadCreditEntryData only calls
            // into here with a non-empty id list.
            string strSql = string.Format(@"select count(1) from t_cre_track where {0} in ({1}) ", entryIdField, this.StringEntryIDs);
            var cnt = DBUtils.ExecuteScalar<int>(ctx, strSql, 0);
            if (cnt > 0)
            {
                NewSetUpdateWithSrcAmountByCreTrackData();
            }
            else
            {
                NewSetUpdateWithSrcAmountByLinkData();
            }
        }
        /// <summary>
        /// Same accumulation as the track-based variant, but the latest source details are fetched
        /// in one batch per source form instead of one call per track row.
        /// </summary>
        private void NewSetUpdateWithSrcAmountByCreTrackData()
        {
            var entryIdField = Convert.ToString(BillCreditSet["FENTRYIDFIELD"]);
            var isPushField = Convert.ToString(BillCreditSet["FISPUSHFIELD"]);
            var priceField = Convert.ToString(BillCreditSet["FPRICEFIELD"]);
            var SrcTypeKey = Convert.ToString(BillCreditSet["FSRCFORMIDFIELD"]);

            // Only track rows with a non-blank source form column are read.
            string strSql = string.Format(@"select * from t_cre_track where {0} in ({1}) AND ISNULL({2},' ') <> ' ' ", entryIdField, this.StringEntryIDs, SrcTypeKey);
            var dyColRelation = DBUtils.ExecuteDynamicObject(ctx, strSql);
            if (dyColRelation == null || dyColRelation.Count == 0)
            {
                return;
            }

            // Distinct source forms, so each form is fetched once.
            List<string> lstSrcForm = dyColRelation.Select(p => Convert.ToString(p[SrcTypeKey])).Distinct().ToList();
            //key:entryId|FID
            Dictionary<string, CreditTrackRow> srcFormTrackRows = new Dictionary<string, CreditTrackRow>();
            if (lstSrcForm.Count > 0)
            {
                foreach (var srcType in lstSrcForm)
                {
                    var lstTrackData = dyColRelation.Where(p => StringUtils.EqualsIgnoreCase(Convert.ToString(p[SrcTypeKey]), srcType)).ToList();
                    // The dictionary is passed in and read back below with keys built from the
                    // bill entry id and the track row FID.
                    creditService.GetBatchLastestCreditDetailData(ctx, entryIdField, lstTrackData, srcType, srcFormTrackRows, this.formId);
                }
            }
            //第一步，获取分组后的源数据
            var entryIdRelation = new Dictionary<long, List<DynamicObject>>();
            // Groups track rows by the bill entry id.
            foreach (var item in dyColRelation)
            {
                long entryId = Convert.ToInt64(item[entryIdField]);
                if (entryIdRelation.ContainsKey(entryId))
                {
                    var lstTrackData = entryIdRelation[entryId];
                    lstTrackData.Add(item);
                }
                else
                {
                    var lstTrackData = new List<DynamicObject>();
                    lstTrackData.Add(item);
                    entryIdRelation.Add(entryId, lstTrackData);
                }
            }



            foreach (var entryItem in LstEntryData)
            {
                long billentryId = entryItem.EntryId;
                if (billentryId == 0)
                {
                    continue;
                }
                if (!entryIdRelation.ContainsKey(entryItem.EntryId))
                {
                    continue;
                }
                var lstDerivedData = entryIdRelation[entryItem.EntryId];

                foreach (var trackItem in lstDerivedData)
                {
                    var srcType = Convert.ToString(trackItem[SrcTypeKey]);
                    if (string.IsNullOrWhiteSpace(srcType))
                    {
                        continue;
                    }
                    var trackId = Convert.ToString(trackItem["FID"]);
                    // The key is built exactly as the batch fetch stores it, for example
                    // "101|5001" for entry 101 and track row 5001. A track row without an entry in
                    // the dictionary adds nothing.
                    var trackKey = string.Format("{0}|{1}", entryItem.EntryId, trackId);

                    if (!srcFormTrackRows.ContainsKey(trackKey))
                    {
                        continue;
                    }
                    var lastSrcCreditTrackData = srcFormTrackRows[trackKey];

                    if (lastSrcCreditTrackData == null)
                    {
                        continue;
                    }
                    var lastSrcCreditDetailDycol = lastSrcCreditTrackData.DetailRowData;

                    if (lastSrcCreditDetailDycol == null)
                    {
                        continue;
                    }
                    foreach (var lastSrcCreDetailDyObj in lastSrcCreditDetailDycol)
                    {
                        int orient = Convert.ToString(lastSrcCreDetailDyObj["FORIENT"]) == "+" ? 1 : -1;
                        decimal amount = Convert.ToDecimal(lastSrcCreDetailDyObj["FBillCreditAmount"]);
                        decimal baseUnitQty = Convert.ToDecimal(lastSrcCreDetailDyObj["fbaseunitqty"]);
                        long entryId = Convert.ToInt64(lastSrcCreDetailDyObj["FEntryId"]);
                        long lastSrcArchiveEntryId = Convert.ToInt64(lastSrcCreDetailDyObj["FARCHIVEENTRYID"]);
                        var orgId = Convert.ToInt64(lastSrcCreDetailDyObj["FOrgId"]);
                        var deptId = Convert.ToInt64(lastSrcCreDetailDyObj["FDeptId"]);
                        string ctrlScope = Convert.ToString(lastSrcCreDetailDyObj["FCtrlScope"]);
                        string objectType = Convert.ToString(lastSrcCreDetailDyObj["FObjectType"]);
                        var objectId = Convert.ToInt64(lastSrcCreDetailDyObj["FObjectId"]);
                        // Same source amount rule as the other paths: price times base quantity,
                        // signed by the detail quantity, rounded to the settlement precision.
                        decimal srcAmount = decimal.Round(lastSrcCreditTrackData.Price * lastSrcCreditTrackData.BaseUnitQty * (baseUnitQty > 0 ? 1 : -1), this.SettleCurrPercision);

                        // Unknown archive entries again go to the row's unrelated source details.
                        var creditObject = GetCreditObjectUpdateObjByEntryId(lastSrcArchiveEntryId);
                        if (creditObject == null)
                        {
                            BillCreditSrcEntry srcBillEntry = new BillCreditSrcEntry();
                            srcBillEntry.LinkEntryId = entryId;
                            srcBillEntry.LinkArchiveEntryId = lastSrcArchiveEntryId;
                            srcBillEntry.LinkBaseUnitQty = baseUnitQty;
                            srcBillEntry.LinkTableName = lastSrcCreditTrackData.CreCreditDetailTable;
                            srcBillEntry.LinkSrcCreditAmount = amount;
                            srcBillEntry.LinkExecCreditAmount = srcAmount;
                            entryItem.LstUnRelationSrcDetail.Add(srcBillEntry);
                            continue;
                        }
                        if (IsCallByQuery && creditObject.HaveSourceData)
                        {
                            //计划阶段不配置汇总值，而是分别获取待办和计划那边的
                            continue;
                        }
                        bool isSameDir = (amount > 0 && entryItem.Amount > 0 && entryItem.IsForUpdate)
                            || (!(amount > 0) && !(entryItem.Amount > 0) && !entryItem.IsForUpdate);


                        // Net source amount per object, with orientation applied.
                        creditObject.FSourceAmount += srcAmount * orient;


                        var detailObj = entryItem.GetDetailObjByEntryId(lastSrcArchiveEntryId);

                        if (!ObjectUtils.IsNullOrEmpty(detailObj))
                        {
                            detailObj.SrcCreditAmount += srcAmount * orient;
                            detailObj.CreditSrcFormId = lastSrcCreditTrackData.BillFormId;

                            BillCreditSrcEntry srcBillEntry = new BillCreditSrcEntry();
                            srcBillEntry.LinkEntryId = entryId;
                            srcBillEntry.LinkArchiveEntryId = lastSrcArchiveEntryId;
                            srcBillEntry.LinkBaseUnitQty = baseUnitQty;
                            srcBillEntry.LinkTableName = lastSrcCreditTrackData.CreCreditDetailTable;
                            srcBillEntry.LinkSrcCreditAmount = amount;
                            srcBillEntry.LinkExecCreditAmount = srcAmount;
                            detailObj.SrcBillEntry.Add(srcBillEntry);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the link table of the link entity whose parent entity key equals entityKey,
        /// compared case-insensitively. Returns an empty string when the form has no link set, no
        /// link entities or no match.
        /// </summary>
        private string GetLKTableName(BusinessInfo thisinfo, string entityKey)
        {
            string tableName = "";
            if (ObjectUtils.IsNullOrEmpty(thisinfo.GetForm().LinkSet) || thisinfo.GetForm().LinkSet.LinkEntitys.Count == 0)
            {
                return tableName;
            }

            foreach (LinkEntity link in thisinfo.GetForm().LinkSet.LinkEntitys)
            {
                if (StringUtils.EqualsIgnoreCase(link.ParentEntityKey, entityKey))
                {
                    tableName = link.TableName;
                    return tableName;
                }
            }

            return tableName;
        }


        /// <summary>
        /// Flags rows of one level with FFLAG 'N' so the caller can delete them. Flagged are rows
        /// whose source entry is listed in the clean-reuse table, rows whose source form has a bill
        /// set with business type 'B', rows whose source entity key differs from that set's entry
        /// key, and blank-source rows.
        /// </summary>
        private void UpdateSrcRelationFlag(Context ctx, int level, string tempRelationTableName)
        {
            string updateString = "";
            try
            {


                // Rows whose source entry and form appear in T_CRE_CLEANCREUSEBILLINFO are
                // excluded.
                updateString = string.Format(@"MERGE INTO {0} LT USING (
SELECT distinct T1.FID
FROM {0} T1
JOIN T_CRE_CLEANCREUSEBILLINFO T2 ON T1.FSRCENTRYID = T2.FENTRYID AND T1.FSRCFORMID = T2.FBILLFORMID 
WHERE T1.FLEVEL = {1}
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG='N'", tempRelationTableName, level);
                DBUtils.Execute(ctx, updateString);
            }
            catch (Exception)
            {
                //2018年9月17日，如果源单类型是单据头，那么临时表的分录主键没有推出

                string strSql = string.Format(@"SELECT distinct FSRCFORMID FROM {0} WHERE  FLEVEL = {1}", tempRelationTableName, level);
                // Fallback when the merge fails: each distinct source form at this level is
                // loaded, and every form whose primary key is an entry key has all its rows at the
                // level flagged.
                var result = DBUtils.ExecuteDynamicObject(this.ctx, strSql);
                if (!ObjectUtils.IsNullOrEmpty(result) && result.Count > 0)
                {
                    var viewService = ServiceHelper.GetService<IMetaDataService>();
                    foreach (var row in result)
                    {
                        var formid = Convert.ToString(row["FSRCFORMID"]);
                        var formMetadata = viewService.Load(this.ctx, formid, true) as FormMetadata;
                        if (formMetadata.BusinessInfo.GetForm().PkFieldType == EnumPkFieldType.EntryPk)
                        {
                            updateString = string.Format(@"UPDATE {0} SET FFLAG='N' WHERE FLEVEL = {1} AND FSRCFORMID = @FSRCFORMID ", tempRelationTableName, level);
                            DBUtils.Execute(ctx, updateString, new SqlParam("@FSRCFORMID", KDDbType.String, formid));
                        }
                    }
                }


            }


            // Source forms configured with business type 'B' in the credit bill set are excluded.
            updateString = string.Format(@"MERGE INTO {0} LT USING (
SELECT distinct T1.FID
FROM {0} T1
JOIN  T_CRE_CREDITBILLSET T ON T1.FSRCFORMID = T.FBILLFORMID
WHERE T.FBIZTYPE = 'B'  AND T1.FLEVEL = {1}
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG='N'", tempRelationTableName, level);
            DBUtils.Execute(ctx, updateString);

            // Rows linked through an entity other than the one configured for the source form are
            // excluded; keys are compared in upper case.
            updateString = string.Format(@"MERGE INTO {0} LT USING (
SELECT distinct T1.FID
FROM {0} T1
JOIN  T_CRE_CREDITBILLSET T ON T1.FSRCFORMID = T.FBILLFORMID
WHERE T1.FLEVEL = {1} AND UPPER(T1.FSRCENTITYKEY) <> UPPER(T.FENTRYKEY)
) TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FFLAG='N'", tempRelationTableName, level);
            DBUtils.Execute(ctx, updateString);
            // Flags rows at this level that have a blank source form and an FSESSIONID equal to
            // the temporary table name.
            updateString = string.Format(@"UPDATE {0} SET FFLAG='N' WHERE FSRCFORMID = ' ' AND FSESSIONID = '{0}' AND FLEVEL = {1}", tempRelationTableName, level);
            DBUtils.Execute(ctx, updateString);
        }
        /// <summary>
        /// Builds, in a session temporary table, the chain from each entry of this bill to its
        /// credit-controlled source bills and returns those rows. Returns null when base quantity,
        /// amount or entry key is not configured.
        /// </summary>
        private DynamicObjectCollection GetBillRelationInfo(Context ctx)
        {
            var entryIdField = Convert.ToString(BillCreditSet["FENTRYIDFIELD"]);
            var isPushField = Convert.ToString(BillCreditSet["FISPUSHFIELD"]);
            var priceField = Convert.ToString(BillCreditSet["FPRICEFIELD"]);
            var srcFormIdField = Convert.ToString(BillCreditSet["FSRCFORMIDFIELD"]);
            var baseUnitQtyField = Convert.ToString(BillCreditSet["FBASEUNITQTY"]);
            if (baseUnitQtyField.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            var baseUnitQtyField1 = this.info.GetField(baseUnitQtyField).FieldName;
            var amountField = Convert.ToString(BillCreditSet["FAMOUNT"]);
            if (amountField.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            var amountField1 = info.GetField(amountField).FieldName;
            var entryKey = Convert.ToString(BillCreditSet["FENTRYKEY"]);
            if (entryKey.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            var entryIdField1 = info.GetEntity(entryKey).EntryPkFieldName;
            var pkKey = info.GetForm().PkFieldName;
            var entryTablename = info.GetEntity(entryKey).TableName;
            var amountTableName = info.GetField(amountField).Entity.TableName;
            // A field with a suffix lives in a split table named "<table>_<suffix>"; the base
            // quantity table below follows the same rule.
            var amountSuffix = info.GetField(amountField).Suffix;
            if (!amountSuffix.IsNullOrEmptyOrWhiteSpace())
            {
                amountTableName = amountTableName + "_" + amountSuffix;
            }
            var baseUnitQtyTableName = info.GetField(baseUnitQtyField).Entity.TableName;

            var baseUnitQtySuffix = info.GetField(baseUnitQtyField).Suffix;
            if (!baseUnitQtySuffix.IsNullOrEmptyOrWhiteSpace())
            {
                baseUnitQtyTableName = baseUnitQtyTableName + "_" + baseUnitQtySuffix;
            }
            string strSql = string.Empty;

            //2018年9月17日，取链接表传入的实体的主键
            using (new SessionScope())
            {
                // The temporary table lives only within this session scope and is dropped before
                // returning.
                var tempRelationTableName = CreditUtils.CreateCreditSourceRelationTable(ctx);
                var lkTableName = this.GetLKTableName(this.info, entryKey);
                // Level-0 rows: one per link of each entry, priced at amount divided by base
                // quantity, for example 200 over 8 giving 25. Rows with base quantity 0 are left
                // out so the division cannot fail. Consignment settlements join links by FENTRYID,
                // skip RETURN settle rows and read the old quantity from FSALBASEQTYROWOLD.
                if (StringUtils.EqualsIgnoreCase(this.formId, "SAL_ConsignmentSettle"))
                {
                    strSql = string.Format(@"INSERT INTO {0}(FID,FBILLID,FENTRYID,FSRCFORMID,FSRCENTITYKEY,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE,FLEVEL,FBILLCREDITAMOUNT,FSRCBASEUNITQTY)
    SELECT NEWID(),TE.{1},TE.{2},TD.FFORMID AS FSRCFORMID,TD.FENTITYKEY AS FSRCENTITYKEY,TLK.FSBILLID,TLK.FSID AS FSRCENTRYID,TEQ.{3} AS FBASEUNITQTY,
        CONVERT(decimal(23,10),TEF.{4} / TEQ.{3}) AS FPRICE,0 AS FLEVEL,TEF.{4},ISNULL(TLK.FSALBASEQTYROWOLD,0) AS FSRCBASEUNITQTY
    FROM {5} TE 
    JOIN T_SAL_CONSIGSETTENTRYROW TROW ON TE.FENTRYID=TROW.FENTRYID AND TROW.FSETTLETYPE<>'RETURN'
    JOIN {6} TLK ON TE.FENTRYID = TLK.FENTRYID 
    JOIN {7} TEF ON TE.{2} = TEF.{2}  
    JOIN {8} TEQ ON TE.{2} = TEQ.{2}          
    JOIN T_BF_TABLEDEFINE TD ON TLK.FSTABLENAME = TD.FTABLENUMBER   
    WHERE TE.{9}= {10} AND TEQ.{3} <> 0    ",
                    tempRelationTableName, pkKey, entryIdField1, baseUnitQtyField1, amountField1, entryTablename, lkTableName, amountTableName, baseUnitQtyTableName,
                    pkKey, BillFId);
                }
                else if(StringUtils.EqualsIgnoreCase(lkTableName, "T_AR_RECEIVABLEENTRY_LK"))
                {
                    // Receivable links: when the source is itself a receivable, its own link row
                    // is followed one step further to that receivable's source, falling back to
                    // the receivable's form or id '0'. The quantity is taken as an absolute value,
                    // and links whose FSALBASEQTYOLD is 0 are left out.
                    strSql = string.Format(@"INSERT  INTO {0}(FID,FBILLID,FENTRYID,FSRCFORMID,FSRCENTITYKEY,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE,FLEVEL,FBILLCREDITAMOUNT,FSRCBASEUNITQTY)
    SELECT NEWID(),TE.{1},TE.{2},
    CASE WHEN TD.FFORMID = 'AR_receivable' THEN ISNULL(TD1.FFORMID,TD.FFORMID) ELSE TD.FFORMID END FSRCFORMID,
    CASE WHEN TD.FFORMID = 'AR_receivable' THEN ISNULL(TD1.FENTITYKEY,TD.FENTITYKEY) ELSE TD.FENTITYKEY END FSRCENTITYKEY,
    CASE WHEN TD.FFORMID = 'AR_receivable' THEN ISNULL(TLK1.FSBILLID,'0') ELSE TLK.FSBILLID END FSBILLID,
    CASE WHEN TD.FFORMID = 'AR_receivable' THEN ISNULL(TLK1.FSID,'0') ELSE TLK.FSID END FSRCENTRYID,
    ABS(TLK.{3}) AS FBASEUNITQTY,CONVERT(decimal(23,10),TEF.{4} / TEQ.{3}) AS FPRICE,0 AS FLEVEL,TEF.{4},ISNULL(TLK.{3}OLD,0) AS FSRCBASEUNITQTY
    FROM {5} TE 
    JOIN {6} TLK ON TE.FENTRYID = TLK.FENTRYID    
    JOIN {7} TEF ON TE.{2} = TEF.{2}  
    JOIN {8} TEQ ON TE.{2} = TEQ.{2}     
    JOIN T_BF_TABLEDEFINE TD ON TLK.FSTABLENAME = TD.FTABLENUMBER
    LEFT JOIN  {6} TLK1 ON TLK.FSID = TLK1.FENTRYID AND TD.FFORMID = 'AR_receivable'
    LEFT JOIN  T_BF_TABLEDEFINE TD1 ON TLK1.FSTABLENAME = TD1.FTABLENUMBER
    WHERE TE.{9}= {10} AND TLK.FSALBASEQTYOLD <> 0 AND TEQ.{3} <> 0    ",
                 tempRelationTableName, pkKey, entryIdField1, baseUnitQtyField1, amountField1, entryTablename, lkTableName, amountTableName, baseUnitQtyTableName,
                 pkKey, BillFId);
                }
                else

                {
                    // Other forms join the link table on the entry key column and read the old
                    // source quantity from the quantity column name with OLD appended.
                    strSql = string.Format(@"INSERT  INTO {0}(FID,FBILLID,FENTRYID,FSRCFORMID,FSRCENTITYKEY,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE,FLEVEL,FBILLCREDITAMOUNT,FSRCBASEUNITQTY)
    SELECT NEWID(),TE.{1},TE.{2},TD.FFORMID AS FSRCFORMID,TD.FENTITYKEY AS FSRCENTITYKEY,TLK.FSBILLID,TLK.FSID AS FSRCENTRYID,TEQ.{3} AS FBASEUNITQTY,
        CONVERT(decimal(23,10),TEF.{4} / TEQ.{3}) AS FPRICE,0 AS FLEVEL,TEF.{4},ISNULL(TLK.{3}OLD,0) AS FSRCBASEUNITQTY
    FROM {5} TE 
    JOIN {6} TLK ON TE.{2} = TLK.{2}     
    JOIN {7} TEF ON TE.{2} = TEF.{2}  
    JOIN {8} TEQ ON TE.{2} = TEQ.{2}  
    JOIN T_BF_TABLEDEFINE TD ON TLK.FSTABLENAME = TD.FTABLENUMBER   
    WHERE TE.{9}= {10} AND TEQ.{3} <> 0  ",
                tempRelationTableName, pkKey, entryIdField1, baseUnitQtyField1, amountField1, entryTablename, lkTableName, amountTableName, baseUnitQtyTableName,
                pkKey, BillFId);
                }

                DBUtils.Execute(ctx, strSql);


                //更新删除，对pkfieldType==EnumPkFieldType.FormPk的方案做一次过滤
                UpdateSrcRelationFlag(ctx, 0, tempRelationTableName);

                //2018-07-10，击杀掉不能做信用处理的单子
                strSql = string.Format(@"DELETE {0} WHERE FFLAG='N'  ", tempRelationTableName);
                // Removes everything flagged 'N' at level 0 before deciding per source form.
                DBUtils.Execute(ctx, strSql);



                //2018-07-06，获取参与统计的源单据类型，这样子保证，参与统计的单据数据已经都在临时表中
                strSql = string.Format(@"SELECT DISTINCT T1.FSRCFORMID AS FSRCFORMID
FROM {0} T1   ", tempRelationTableName);

                // Distinct source forms left at level 0.
                var dycol = DBUtils.ExecuteDynamicObject(ctx, strSql);

                // Forms that the check rules of this bill's archive entries update; reaching one
                // of them ends a chain.
                var lstTotalCreditFormId = GetTotalCreditFormId(ctx);



                foreach (var item in dycol)
                {
                    var srcFormId = Convert.ToString(item["FSRCFORMID"]);
                    SqlParam srcFormIdParam = new SqlParam("@FSRCFORMID", KDDbType.String, srcFormId);

                    //销售开票-销售出库-发货通知关联时销售开票不进行更新
                    if (StringUtils.EqualsIgnoreCase(formId, "AR_receivable"))
                    {
                        // For receivables, negative-amount level-0 rows from sales outstock or
                        // delivery notice sources are removed.
                        if (StringUtils.EqualsIgnoreCase(srcFormId, "SAL_DELIVERYNOTICE") || StringUtils.EqualsIgnoreCase(srcFormId, "SAL_OUTSTOCK"))
                        {
                            strSql = string.Format("DELETE {0} WHERE FSRCFORMID IN ('SAL_OUTSTOCK','SAL_DELIVERYNOTICE')  AND FLEVEL = 0 AND FBILLCREDITAMOUNT<0 ", tempRelationTableName);
                            DBUtils.Execute(ctx, strSql);
                        }
                    }

                    // A source form under the credit rules is kept and marked 'V' when it has a
                    // credit setting with an entry id field and is not this bill's own form.
                    // Otherwise its level-0 rows are deleted.
                    if (lstTotalCreditFormId.Contains(srcFormId))
                    {
                        CreditSetting settingOfSrcType = creditService.ReadSingleCreditSetting(ctx, srcFormId);

                        if (srcFormId == this.formId || ObjectUtils.IsNullOrEmpty(settingOfSrcType) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(settingOfSrcType.EntryIdField))
                        {
                            strSql = string.Format(@"DELETE {0} WHERE FSRCFORMID=@FSRCFORMID  AND FLEVEL = 0  ", tempRelationTableName);
                            DBUtils.Execute(ctx, strSql, srcFormIdParam);
                        }
                        else
                        {
                            strSql = string.Format(@"UPDATE {0} SET FFLAG='V'  WHERE FSRCFORMID=@FSRCFORMID AND FLEVEL = 0 ", tempRelationTableName);
                            DBUtils.Execute(ctx, strSql, srcFormIdParam);
                        }




                    }
                    else
                    {
                        // A source form outside the credit rules is an intermediate step: its bill
                        // ids are collected and its own sources are looked up one level further.
                        strSql = string.Format(@"SELECT DISTINCT T1.FBILLID AS FBILLID 
FROM {0} T1  
WHERE T1.FFLAG<>'N'  AND T1.FSRCFORMID = @FSRCFORMID  ", tempRelationTableName);
                        var dycol1 = DBUtils.ExecuteDynamicObject(this.ctx, strSql, null, null, CommandType.Text, srcFormIdParam);
                        if (ObjectUtils.IsNullOrEmpty(dycol1) || dycol1.Count <= 0)
                        {
                            continue;
                        }

                        List<string> lstBillId = new List<string>();
                        foreach (var item1 in dycol1)
                        {
                            var billId = Convert.ToString(item1["FBILLID"]);
                            lstBillId.Add(billId);
                        }
                        //这里有个意料之外的情况，有成品入库单的关联处理了配置关联信息的生产领料单，但是对生产领料单没有配置信用更新
                        SaveTrackByBatchBillId(lstBillId, 1, tempRelationTableName, srcFormId, lstTotalCreditFormId);
                    }
                }

                //给所有需要做信用统计的处理加个FFLAG标记
                strSql = string.Format(@"SELECT FBILLID,FENTRYID,FSRCFORMID,FSRCENTITYKEY,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE,FLEVEL,FFLAG,FBILLCREDITAMOUNT,FSRCBASEUNITQTY
FROM {0} WHERE FFLAG = 'V' ", tempRelationTableName);
                // Only rows that reached a credit-controlled source, marked 'V', are returned.
                // Rows still flagged 'A' when the walk ends are discarded with the table.
                var dycol2 = DBUtils.ExecuteDynamicObject(ctx, strSql);

                //删除临时数据
                DBUtils.DropSessionTemplateTable(ctx, tempRelationTableName);

                // The table is dropped before this return, so the rows have been read into memory
                // first.
                return dycol2;
            }
        }

        /// <summary>
        /// 获取需要做统计处理的单据标识
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private List<string> GetTotalCreditFormId(Context ctx)
        {
            // Distinct archive entry ids of the matched objects. With none, the form list stays
            // empty and every source is treated as intermediate.
            List<long> archiveEntryId = new List<long>();
            List<string> totalCreditFormId = new List<string>();
            foreach (var item in LstObjectAmount)
            {
                if (!archiveEntryId.Contains(item.FArchiveEntryId))
                {
                    archiveEntryId.Add(item.FArchiveEntryId);
                }
            }
            if (archiveEntryId.Count > 0)
            {
                var value = string.Join(",", archiveEntryId);
                // Bill forms listed in the check rules of those archive entries, limited to forms
                // that have a credit bill set.
                string strSql = string.Format(@"SELECT DISTINCT T2.FBILLFORMID 
FROM T_CRE_CUSTARCHIVESENTRY T1
JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FCHECKRULEID = T2.FID
JOIN T_CRE_CREDITBILLSET TSET ON T2.FBILLFORMID  = TSET.FBILLFORMID
WHERE T1.FENTRYID IN ( {0} )", value);
                var dyCol = DBUtils.ExecuteDynamicObject(ctx, strSql);
                if (dyCol != null && dyCol.Count > 0)
                {
                    foreach (var item in dyCol)
                    {
                        var formId = Convert.ToString(item["FBILLFORMID"]);
                        totalCreditFormId.Add(formId);
                    }
                }
            }
            return totalCreditFormId;
        }

        /// <summary>
        /// 根据批量单据标识处理
        /// </summary>
        /// <param name="lstbillId">单据标识序列</param>
        /// <param name="level">层级</param>
        /// <param name="tempRelationTableName">临时表名</param>
        /// <param name="srcformId"></param>
        private void SaveTrackByBatchBillId(List<string> lstbillId, int level, string tempRelationTableName, string srcformId, List<string> lstTotalCreditFormId)
        {
            //信用配置了的列名
            var entryIdField = Convert.ToString(BillCreditSet["FENTRYIDFIELD"]);
            // Adds the next level of the chain for the given bills and source form. It then
            // decides, for each newly reached source form, whether to keep it, drop it or walk
            // further. Levels run from 1 up to 5.
            var isPushField = Convert.ToString(BillCreditSet["FISPUSHFIELD"]);
            var priceField = Convert.ToString(BillCreditSet["FPRICEFIELD"]);
            var srcFormIdField = Convert.ToString(BillCreditSet["FSRCFORMIDFIELD"]);
            var lastsrcFormIdField = srcFormIdField + "LAST";
            var baseUnitQtyField = Convert.ToString(BillCreditSet["FBASEUNITQTY"]);
            var baseUnitQtyFieldKDField = info.GetField(baseUnitQtyField).FieldName;
            var amountField = Convert.ToString(BillCreditSet["FAMOUNT"]);
            var amountField1 = info.GetField(amountField).FieldName;
            var entryKey = Convert.ToString(BillCreditSet["FENTRYKEY"]);
            var KeyField = info.GetEntity(entryKey).EntryPkFieldName;
            var viewService = ServiceHelper.GetService<IMetaDataService>();

            var lkTableName = this.GetLKTableName(this.info, entryKey);
            var entryTablename = info.GetEntity(entryKey).TableName;
            var pkKey = info.GetForm().PkFieldName;

            // The source form's metadata supplies its entry entity, its link table and its
            // write-back keys.
            var formMetadata = viewService.Load(ctx, srcformId, true) as FormMetadata;
            //需要更新的关联数据
            string srcEntryEntityKey = GetEntryEntityKey(formMetadata, srcformId);

            string lkSrcTablename = GetSourceLkTableName(formMetadata, srcEntryEntityKey);

            // Stops when the source form has no link table with write-back keys on that entity, or
            // when its primary key is an entry key.
            if (lkSrcTablename.IsNullOrEmptyOrWhiteSpace() || formMetadata.BusinessInfo.GetForm().PkFieldType == EnumPkFieldType.EntryPk)
            {
                return;
            }
            //信用写回的字段也关联着关键字段
            var creditPrimaryWriteBackInfo = GetCreditWBFieldKey(formMetadata.BusinessInfo);

            // With no write-back key there is no old-quantity column to read, so the walk ends
            // here.
            if (creditPrimaryWriteBackInfo.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            var srcPkFieldKey = formMetadata.BusinessInfo.GetForm().PkFieldName;
            // The link column on the source's link table is the entry key of the first link
            // entity's parent, or the form's key when that parent is a header or sub-header.
            var srcEntityKey = formMetadata.BusinessInfo.GetForm().LinkSet.LinkEntitys[0].ParentEntityKey;

            var srcEntity = formMetadata.BusinessInfo.GetEntity(srcEntityKey);
            var linkPk = srcEntity.EntryPkFieldName;

            if (srcEntity is HeadEntity || srcEntity is SubHeadEntity)
            {
                linkPk = srcPkFieldKey;
            }
            var lastOfferingField = formMetadata.BusinessInfo.GetField(creditPrimaryWriteBackInfo);

            if (ObjectUtils.IsNullOrEmpty(lastOfferingField))
            {
                return;
            }

            var lastOfferingColumn = lastOfferingField.FieldName;
            //更新上级单据信用检查的原金额字段名称，以及勾稽到的关联表的
            var creditPrimaryWriteBackInfoOld = creditPrimaryWriteBackInfo + "OLD";

            int cnt = lstbillId.Count();
            // The bill ids are passed as one structured parameter and split in SQL; the id count
            // is given to the optimizer as a cardinality hint.
            var lstBillIdParam = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", cnt.ToString());
            // Each new row keeps the bill's own FBILLID and FENTRYID, plus the price, base
            // quantity and amount from the previous level. Its source is the source of the
            // previous level's source entry, read through that form's link table. The old quantity
            // comes from the write-back key with OLD appended, and missing links give blank forms
            // and id '0'.
            string strSql = string.Format(@"INSERT INTO {0}(FID,FBILLID,FENTRYID,FSRCFORMID,FSRCENTITYKEY,FSRCBILLID,FSRCENTRYID,FBASEUNITQTY,FPRICE,FLEVEL,FFLAG,FBILLCREDITAMOUNT,FSRCBASEUNITQTY)
                SELECT NEWID(),T1.FBILLID,T1.FENTRYID, ISNULL(TD.FFORMID,' ') AS FSRCFORMID,ISNULL(TD.FENTITYKEY,' ') AS FSRCENTITYKEY,
    ISNULL(T21.FSBILLID,'0'),ISNULL(T21.FSID,'0'),T1.FBASEUNITQTY,T1.FPRICE,{1} ,'A',T1.FBILLCREDITAMOUNT,ISNULL(T21.{6},0) AS FSRCBASEUNITQTY
 FROM {0} T1 
 INNER JOIN {2} TMP ON T1.FBILLID=TMP.FID
 LEFT JOIN {3} T21 ON T1.FSRCENTRYID=T21.{4}
 LEFT JOIN T_BF_TABLEDEFINE TD ON T21.FSTABLENAME = TD.FTABLENUMBER
 WHERE T1.FLEVEL={5} AND T1.FSRCFORMID=@FSRCFORMID  ", tempRelationTableName, level, lstBillIdParam, lkSrcTablename, linkPk, (level - 1), creditPrimaryWriteBackInfoOld);
            SqlParam param1 = new SqlParam("@FID", KDDbType.Structured, lstbillId.ToArray());
            SqlParam srcFormIdParam = new SqlParam("@FSRCFORMID", KDDbType.String, srcformId);

            cnt = DBUtils.Execute(ctx, strSql, new List<SqlParam> { param1, srcFormIdParam });
            // Nothing inserted means none of the bills has a further source.
            if (cnt == 0)
            {
                return;
            }
            //源单据提到正确的临时表中
            UpdateSrcRelationFlag(ctx, level, tempRelationTableName);

            //临时表中没有勾稽到的单据，在进行信用数据汇总时，都不处理，临时表删除
            strSql = string.Format(@"DELETE {0} WHERE FFLAG='N' AND FLEVEL={1} ", tempRelationTableName, level);
            // Removes the rows flagged by UpdateSrcRelationFlag at this level.
            DBUtils.Execute(ctx, strSql);


            cnt = lstbillId.Count();
            var newLstBillIdParam = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", cnt.ToString());
            // Distinct source forms reached at this level by the given bills.
            strSql = string.Format(@"SELECT DISTINCT T1.FSRCFORMID AS FSRCFORMID
FROM {0} T1  
INNER JOIN {1} TMP ON T1.FBILLID=TMP.FID
WHERE FLEVEL = {2} ", tempRelationTableName, newLstBillIdParam, level);
            var dycol = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, param1);//获取当前配置信用的单据所关联的源单据
            if (!ObjectUtils.IsNullOrEmpty(dycol) && dycol.Count > 0)
            {
                foreach (var item in dycol)
                {
                    var srcFormId1 = Convert.ToString(item["FSRCFORMID"]);
                    SqlParam srcFormId1Param = new SqlParam("@FSRCFORMID", KDDbType.String, srcFormId1);
                    // A blank source, or one that leads back to this bill's own form, ends that
                    // branch.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcFormId1) || srcFormId1 == this.formId)
                    {
                        strSql = string.Format(@"DELETE {0} WHERE FSRCFORMID=@FSRCFORMID  AND FLEVEL = {1}  ", tempRelationTableName, level);
                        DBUtils.Execute(ctx, strSql, srcFormId1Param);
                    }
                    else
                    {
                        // The receivable rule for negative outstock and delivery notice rows is
                        // applied to level-0 rows.
                        if (StringUtils.EqualsIgnoreCase(formId, "AR_receivable"))
                        {
                            if (StringUtils.EqualsIgnoreCase(srcFormId1, "SAL_DELIVERYNOTICE") || StringUtils.EqualsIgnoreCase(srcFormId1, "SAL_OUTSTOCK"))
                            {
                                strSql = string.Format("DELETE {0} WHERE FSRCFORMID IN ('SAL_OUTSTOCK','SAL_DELIVERYNOTICE')  AND FLEVEL = 0 AND FBILLCREDITAMOUNT<0 ", tempRelationTableName);
                                DBUtils.Execute(ctx, strSql);
                            }
                        }

                        // Under the credit rules, the form is kept as 'V' when it has a credit
                        // setting with an entry id field and dropped otherwise.
                        if (lstTotalCreditFormId.Contains(srcFormId1))
                        {
                            CreditSetting settingOfSrcType = creditService.ReadSingleCreditSetting(ctx, srcFormId1);

                            if (settingOfSrcType == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(settingOfSrcType.EntryIdField))
                            {
                                //目标单据支持信用更新，源单据不支持信用更新
                                strSql = string.Format(@"DELETE {0} WHERE FSRCFORMID=@FSRCFORMID  AND FLEVEL = {1}  ", tempRelationTableName, level);
                                DBUtils.Execute(ctx, strSql, srcFormId1Param);
                            }
                            else
                            {
                                strSql = string.Format(@"UPDATE {0} SET FFLAG='V'  WHERE FSRCFORMID=@FSRCFORMID AND FLEVEL = {1}", tempRelationTableName, level);
                                DBUtils.Execute(ctx, strSql, srcFormId1Param);
                            }
                        }
                        else
                        {
                            // Outside the credit rules, the walk continues one level up for those
                            // bills while the level is below 5, so level 5 is the deepest reached.
                            strSql = string.Format(@"SELECT distinct FBILLID FROM {0} WHERE FSRCFORMID=@FSRCFORMID AND FLEVEL={1}  ", tempRelationTableName, level);
                            var dycol1 = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, srcFormId1Param);
                            if (ObjectUtils.IsNullOrEmpty(dycol1) || dycol1.Count <= 0)
                            {
                                continue;
                            }

                            List<string> lstBillId = new List<string>();
                            foreach (var item1 in dycol1)
                            {
                                var billId = Convert.ToString(item1["FBILLID"]);
                                lstBillId.Add(billId);
                            }
                            if (level < 5)
                            {
                                SaveTrackByBatchBillId(lstBillId, level + 1, tempRelationTableName, srcFormId1, lstTotalCreditFormId);
                            }
                        }

                    }
                }


            }


        }

        /// <summary>
        /// The source form's credit setting names its entry entity; otherwise the parent entity of
        /// its first link entity is used, and an empty string when there is neither.
        /// </summary>
        private string GetEntryEntityKey(FormMetadata meta, string srcformId)
        {
            string value = "";
            CreditService creditService = new CreditService();
            CreditSetting srcSetting = creditService.ReadSingleCreditSetting(ctx, srcformId);
            if (!ObjectUtils.IsNullOrEmpty(srcSetting))
            {
                value = srcSetting.EntryEntityKey;
            }
            else if (!ObjectUtils.IsNullOrEmpty(meta.BusinessInfo.GetForm().LinkSet)
              && meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count > 0)
            {
                value = meta.BusinessInfo.GetForm().LinkSet.LinkEntitys[0].ParentEntityKey;
            }
            return value;
        }
        /// <summary>
        /// Like GetLKTableName, but only a link entity with at least one write-back key qualifies.
        /// </summary>
        private string GetSourceLkTableName(FormMetadata meta, string entityKey)
        {
            string tableName = "";
            if (ObjectUtils.IsNullOrEmpty(meta.BusinessInfo.GetForm().LinkSet) || meta.BusinessInfo.GetForm().LinkSet.LinkEntitys.Count == 0)
            {
                return tableName;
            }
            foreach (LinkEntity link in meta.BusinessInfo.GetForm().LinkSet.LinkEntitys)
            {
                if (StringUtils.EqualsIgnoreCase(link.ParentEntityKey, entityKey) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(link.WriteBackFieldKeys))
                {
                    tableName = link.TableName;
                    return tableName;
                }
            }
            return tableName;
        }
        /// <summary>
        /// Picks a write-back key of the first link entity: the first one containing "Sal"
        /// (case-sensitive), else the first one, else an empty string. Example: keys FQty and
        /// FSalBaseQty give FSalBaseQty.
        /// </summary>
        private string GetCreditWBFieldKey(BusinessInfo info)
        {
            if (ObjectUtils.IsNullOrEmpty(info.GetForm().LinkSet) || info.GetForm().LinkSet.LinkEntitys.Count == 0)
            {
                return "";
            }
            var linkEntityList = info.GetForm().LinkSet.LinkEntitys[0].WriteBackFieldKeys;
            if (linkEntityList.Count == 0)
            {
                return "";
            }
            foreach (var link in linkEntityList)
            {
                if (link.IndexOf("Sal") >= 0)
                {
                    return link;
                }
            }
            return linkEntityList[0];
        }
        /// <summary>
        /// Used when there are no track rows. Takes the link-table relations from
        /// GetBillRelationInfo, reads each source form's credit detail in one query and accumulates
        /// source amounts as the other paths do.
        /// </summary>
        private void NewSetUpdateWithSrcAmountByLinkData()
        {
            //信用配置了的列名
            var entryIdField = Convert.ToString(BillCreditSet["FENTRYIDFIELD"]);
            var isPushField = Convert.ToString(BillCreditSet["FISPUSHFIELD"]);
            var priceField = Convert.ToString(BillCreditSet["FPRICEFIELD"]);
            var srcFormIdField = Convert.ToString(BillCreditSet["FSRCFORMIDFIELD"]);
            // With unconfigured keys or no credit-controlled source, there is nothing to add.
            var dycol = GetBillRelationInfo(ctx);

            if (dycol == null || dycol.Count == 0)
            {
                return;
            }


            CreditService service = new CreditService();


            // Source entry ids grouped by source form, each id listed once.
            Dictionary<string, List<long>> dicForm = new Dictionary<string, List<long>>();
            foreach (var item in dycol)
            {
                //单据分录标识
                var billentryId = Convert.ToInt64(item["FENTRYID"]);
                //上级单据标识
                var srcType = Convert.ToString(item["FSRCFORMID"]);
                var srcEntryId = Convert.ToInt64(item["FSRCENTRYID"]);

                if (dicForm.ContainsKey(srcType))
                {
                    var lstSrcId = dicForm[srcType];
                    if (!lstSrcId.Contains(srcEntryId))
                    {
                        lstSrcId.Add(srcEntryId);
                    }
                }
                else
                {
                    var Ids = new List<long>();
                    Ids.Add(srcEntryId);
                    dicForm[srcType] = Ids;
                }



            }

            Dictionary<string, DynamicObjectCollection> dicSrcLastDetailData = new Dictionary<string, DynamicObjectCollection>();
            Dictionary<string, BillCreditSet> settingData = new Dictionary<string, BillCreditSet>();

            //第一步先获取上级单据的明细数据列表
            foreach (var s in dicForm.Keys)
            {
                var lstIds = dicForm[s];

                // Source forms without a track setting are skipped. Only forms with a setting get
                // detail data, so the settingData lookup below always finds a setting.
                var billSetting = service.GetBillTrackSet(ctx, s);
                if (ObjectUtils.IsNullOrEmpty(billSetting))
                {
                    continue;
                }
                settingData[s] = billSetting;
                var tableName = billSetting.CreCreditDetailTable;
                // All credit detail rows of the source entries of this form, read in one call.
                var dyCol = service.GetBillCreditDetail(ctx, tableName, lstIds);
                dicSrcLastDetailData[s] = dyCol;
            }

            foreach (var lst in this.LstEntryData)
            {
                long billentryId = lst.EntryId;
                if (billentryId == 0)
                {
                    continue;
                }
                //遍历关联数据
                var detailSrcDatas = dycol.Where(p => Convert.ToInt64(p["FENTRYID"]) == billentryId);

                // One CreditTrackRow is built per relation row of this entry.
                List<CreditTrackRow> lstTrackwithPls = new List<CreditTrackRow>();

                foreach (var detailItem in detailSrcDatas)
                {
                    var srcType = Convert.ToString(detailItem["FSRCFORMID"]);
                    var srcEntryId = Convert.ToInt64(detailItem["FSRCENTRYID"]);
                    if (!dicSrcLastDetailData.ContainsKey(srcType))
                    {
                        continue;
                    }
                    // Source detail rows belonging to the linked source entry.
                    var lastSrcCreditTrackData = dicSrcLastDetailData[srcType].Where(p => Convert.ToInt64(p["FENTRYID"]) == srcEntryId).ToList();
                    if (ObjectUtils.IsNullOrEmpty(lastSrcCreditTrackData) || lastSrcCreditTrackData.Count() <= 0)
                    {
                        continue;
                    }
                    var lsLastSrcCreDetailData = new List<DynamicObject>();
                    foreach (var temp in lastSrcCreditTrackData)
                    {
                        lsLastSrcCreDetailData.Add(temp);
                    }
                    var lastSrcBaseUnitQty = Convert.ToDecimal(detailItem["FBASEUNITQTY"]);
                    var srcLastBaseUnitQty = Convert.ToDecimal(detailItem["FSRCBASEUNITQTY"]);
                    var lastSrcPrice = Convert.ToDecimal(detailItem["FPRICE"]);
                    CreditTrackRow trackLastSrcData = new CreditTrackRow();

                    trackLastSrcData.EntryId = srcEntryId;
                    // Example: this bill links 10 units but the source link recorded 6 before, so
                    // 6 is used; with 10 against 12, 10 is used.
                    if (srcLastBaseUnitQty >= lastSrcBaseUnitQty)         //处理源头废次品退货时,由于之前的出库单没有更新过信用,导致最后被退货的废次品计算出来的信用为0，流程出问题
                    {
                        trackLastSrcData.BaseUnitQty = lastSrcBaseUnitQty;
                    }
                    else
                    {
                        trackLastSrcData.BaseUnitQty = srcLastBaseUnitQty;
                    }

                    trackLastSrcData.Price = lastSrcPrice;
                    trackLastSrcData.DetailRowData = lsLastSrcCreDetailData;

                    //遍历来源单据数据
                    var srcSetting = settingData[srcType];
                    // The source's track setting supplies the form id, detail table and key names
                    // carried on the link records.
                    trackLastSrcData.BillFormId = srcSetting.BillFormId;
                    trackLastSrcData.CreCreditDetailTable = srcSetting.CreCreditDetailTable;
                    trackLastSrcData.EntryIdKey = srcSetting.EntryIdKey;
                    trackLastSrcData.IsPushedKey = srcSetting.IsPushedKey;
                    trackLastSrcData.SrcTypeKey = srcSetting.SrcTypeKey;
                    trackLastSrcData.PriceKey = srcSetting.PriceKey;
                    lstTrackwithPls.Add(trackLastSrcData);
                }

                if (lstTrackwithPls.Count() > 0)
                {
                    foreach (var lastSrcCreditTrackData in lstTrackwithPls)
                    {
                        var lastSrcCreditDetailDycol = lastSrcCreditTrackData.DetailRowData;
                        foreach (var lastSrcCreDetailDyObj in lastSrcCreditDetailDycol)
                        {
                            int orient = Convert.ToString(lastSrcCreDetailDyObj["FORIENT"]) == "+" ? 1 : -1;
                            decimal amount = Convert.ToDecimal(lastSrcCreDetailDyObj["FBillCreditAmount"]);
                            decimal baseUnitQty = Convert.ToDecimal(lastSrcCreDetailDyObj["fbaseunitqty"]);
                            long entryId = Convert.ToInt64(lastSrcCreDetailDyObj["FEntryId"]);
                            long lastSrcArchiveEntryId = Convert.ToInt64(lastSrcCreDetailDyObj["FARCHIVEENTRYID"]);
                            var orgId = Convert.ToInt64(lastSrcCreDetailDyObj["FOrgId"]);
                            var deptId = Convert.ToInt64(lastSrcCreDetailDyObj["FDeptId"]);
                            string ctrlScope = Convert.ToString(lastSrcCreDetailDyObj["FCtrlScope"]);
                            string objectType = Convert.ToString(lastSrcCreDetailDyObj["FObjectType"]);
                            var objectId = Convert.ToInt64(lastSrcCreDetailDyObj["FObjectId"]);
                            // Example: price 25 from the relation row, quantity 6 and a positive
                            // detail quantity give 150.00 at precision 2.
                            decimal srcAmount = decimal.Round(lastSrcCreditTrackData.Price * lastSrcCreditTrackData.BaseUnitQty * (baseUnitQty > 0 ? 1 : -1), this.SettleCurrPercision);

                            // An archive entry without a matching object goes to the row's
                            // unrelated list. Otherwise the object total and row detail receive
                            // the oriented source amount.
                            var creditObject = GetCreditObjectUpdateObjByEntryId(lastSrcArchiveEntryId);
                            if (creditObject == null)
                            {
                                BillCreditSrcEntry srcBillEntry = new BillCreditSrcEntry();
                                srcBillEntry.LinkEntryId = entryId;
                                srcBillEntry.LinkArchiveEntryId = lastSrcArchiveEntryId;
                                srcBillEntry.LinkBaseUnitQty = baseUnitQty;
                                srcBillEntry.LinkTableName = lastSrcCreditTrackData.CreCreditDetailTable;
                                srcBillEntry.LinkSrcCreditAmount = amount;
                                srcBillEntry.LinkExecCreditAmount = srcAmount;
                                lst.LstUnRelationSrcDetail.Add(srcBillEntry);
                                continue;
                            }
                            if (IsCallByQuery && creditObject.HaveSourceData)
                            {
                                //计划阶段不配置汇总值，而是分别获取待办和计划那边的
                                continue;
                            }
                            bool isSameDir = (amount > 0 && lst.Amount > 0 && lst.IsForUpdate)
                                || (!(amount > 0) && !(lst.Amount > 0) && !lst.IsForUpdate);


                            creditObject.FSourceAmount += srcAmount * orient;


                            var detailObj = lst.GetDetailObjByEntryId(lastSrcArchiveEntryId);

                            if (!ObjectUtils.IsNullOrEmpty(detailObj))
                            {
                                detailObj.SrcCreditAmount += srcAmount * orient;
                                detailObj.CreditSrcFormId = lastSrcCreditTrackData.BillFormId;

                                BillCreditSrcEntry srcBillEntry = new BillCreditSrcEntry();
                                srcBillEntry.LinkEntryId = entryId;
                                srcBillEntry.LinkArchiveEntryId = lastSrcArchiveEntryId;
                                srcBillEntry.LinkBaseUnitQty = baseUnitQty;
                                srcBillEntry.LinkTableName = lastSrcCreditTrackData.CreCreditDetailTable;
                                srcBillEntry.LinkSrcCreditAmount = amount;
                                srcBillEntry.LinkExecCreditAmount = srcAmount;
                                detailObj.SrcBillEntry.Add(srcBillEntry);
                            }
                        }
                    }

                }

            }
        }

        /// <summary>
        /// 当前关联行，归属的信用档案是否拉取到上级单据
        /// 上级单据可能一个物料被拆分成多张合同出货，而下级单据使用某一单的合同出货后使用，此时该物料认为是拉取到上级单据的
        /// </summary>
        /// <param name="archiveEntryId"></param>
        /// <returns></returns>
        public bool IsArchiveHaveSourceBill(long archiveEntryId)
        {
            // True when any entry row has, for this archive entry, a detail with at least one
            // linked source record. Only the source amount methods add these records.
            foreach (var entry in LstEntryData)
            {
                var detail = entry.GetDetailObjByEntryId(archiveEntryId);
                if (!ObjectUtils.IsNullOrEmpty(detail) && detail.SrcBillEntry.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 获取单据最新的信用设置数值
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection GetBillCreditDetail()
        {
            // Reads the credit detail rows already stored for this bill. The configured detail
            // table is joined with archive entry and archive header for object, org, department
            // and scope. Rows are limited to entries of the configured entry entity whose column
            // named after the first entity's key equals the bill id.
            string strSql = string.Format(@"
select 
srcTable.FENTRYID,
srcTable.FARCHIVEENTRYID,
srcTable.FBILLCREDITAMOUNT,
srcTable.FEXECCREDITAMOUNT,
srcTable.FSRCCREDITAMOUNT,
srcTable.FCLOSECREDITAMOUNT,
srcTable.FORIENT,
srcTable.FCURRENCYID,
srcTable.FBASEUNITQTY,
a.fobjectid,
b.fobjecttype,
b.forgid,
b.fdeptId,
b.fctrlscope
from {0} srcTable
    inner join t_cre_custarchivesentry a on srcTable.FARCHIVEENTRYID=a.fentryid
    inner join t_cre_custarchives b on a.fid=b.fid
    inner join {1} te on srcTable.FENTRYID = te.{2} 
WHERE te.{3} = @FID ", this.updateSetting.CreditDetailsTableName, info.GetEntity(updateSetting.Entry).TableName, info.GetEntity(updateSetting.Entry).EntryPkFieldName, info.GetEntity(0).EntryPkFieldName);

            SqlParam param1 = new SqlParam(@"@FID", KDDbType.Int64, BillFId);
            return DBUtils.ExecuteDynamicObject(this.ctx, strSql, null, null, CommandType.Text, param1);
        }

        private void SetNotExecuteCredit(DynamicObjectCollection billCreditDetail)
        {
            // Folds the stored detail rows into the credit objects and entry rows; rows for
            // archive entries with no matching object are ignored.
            foreach (DynamicObject dyRow in billCreditDetail)
            {
                int orient = Convert.ToString(dyRow["FORIENT"]) == "+" ? 1 : -1;
                decimal oldAmount = Convert.ToDecimal(dyRow["FBillCreditAmount"]);
                decimal oldSrcAmount = Convert.ToDecimal(dyRow["FSrcCreditAmount"]);
                decimal execAmount = Convert.ToDecimal(dyRow["FEXECCREDITAMOUNT"]);
                decimal closeAmount = Convert.ToDecimal(dyRow["FCloseCREDITAMOUNT"]);
                decimal baseUnitQty = Convert.ToDecimal(dyRow["fbaseunitqty"]);
                var fentryId = Convert.ToInt64(dyRow["FEntryId"]);
                long archiveEntryId = Convert.ToInt64(dyRow["FARCHIVEENTRYID"]);

                var creditObject = GetCreditObjectUpdateObjByEntryId(archiveEntryId);

                if (creditObject != null)
                {
                    // Executed and closed amounts are carried over in every call mode.
                    creditObject.FExcecuteAmount += execAmount;
                    creditObject.FCloseAmount += closeAmount;
                    // In the query stage and on order change, the amount this bill took in its own
                    // right is removed from the new bill amount, and the stored source part is
                    // carried as source amount. Example: orientation "+", stored 100 of which 40
                    // came from the source: FBillAmount drops by 60 and FSourceAmount rises by 40.
                    if (IsCallByQuery || IsCallByOrderChange)
                    {
                        creditObject.FBillAmount -= (oldAmount - oldSrcAmount) * orient;
                        creditObject.FSourceAmount += oldSrcAmount * orient;
                        if (oldAmount != 0 || oldSrcAmount != 0)
                        {
                            creditObject.HaveSourceData = true;
                        }
                    }
                    // A stored row updates every loaded entry row with the same entry id that has
                    // a detail for the archive entry.
                    var lstRows = LstEntryData.Where(p => p.EntryId == fentryId);
                    foreach (var rows in lstRows)
                    {
                        var detailrow = rows.GetDetailObjByEntryId(archiveEntryId);
                        if (detailrow != null)
                        {

                            // On order change for update type "0", the executed amount is rebased
                            // on the new price. Example: stored 100 for 10 units gives price 10,
                            // so executed 30 is 3 units. The new row at 150 for 12 units prices
                            // them at 12.5, so executed becomes 37.5.
                            if (IsCallByOrderChange && updateSetting.UpdateType == "0"
                                && oldAmount != 0 && baseUnitQty != 0 && execAmount != 0 && rows.BaseUnitQty != 0)
                            {
                                decimal newPrice = oldAmount / baseUnitQty;
                                decimal newQty = execAmount / newPrice;

                                execAmount = rows.Amount / rows.BaseUnitQty * newQty;
                            }


                            // The stored amounts are copied onto the row detail, and a non-zero
                            // stored amount marks the row as already holding credit.
                            detailrow.ExecCreditAmount = execAmount;
                            detailrow.BillCreditAmount = oldAmount;
                            detailrow.CloseCreditAmount = closeAmount;
                            if (oldAmount != 0 || oldSrcAmount != 0)
                            {
                                detailrow.IsHaveCreditRow = true;
                            }
                        }
                    }

                }
            }
        }
        #endregion

        #region 通用处理信用服务
        /// <summary>
        /// 根据单据类型，过滤匹配条件后的，获取到的规则数据
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="deptId"></param>
        /// <param name="ctrlScope"></param>
        /// <param name="objectType"></param>
        /// <param name="objectId"></param>
        /// <param name="customerId"></param>
        /// <returns></returns>
        internal BillCreditObjectAmount GetCreditObjectUpdateObj(long orgId, long deptId, string ctrlScope, string objectType, long objectId, long customerId)
        {
            // Returns the first object whose organisation, department, customer and object id are
            // equal and whose scope and object type match case-insensitively; null when none.
            foreach (var item in this.LstObjectAmount)
            {
                if (item.FOrgId == orgId
                    && item.FDeptId == deptId
                    && StringUtils.EqualsIgnoreCase(item.FCtrlScope, ctrlScope)
                    && StringUtils.EqualsIgnoreCase(item.FObjectType, objectType)
                    && item.FObjectId == objectId
                    && item.FCustomerId == customerId)
                {
                    return item;
                }
            }
            return null;
        }

        internal BillCreditObjectAmount GetCreditObjectUpdateObjByEntryId(long archiveEntryId)
        {
            // Returns the first object with this archive entry id. AddLstObjectAmount keeps these
            // ids unique, so there is at most one.
            foreach (var item in this.LstObjectAmount)
            {
                if (item.FArchiveEntryId == archiveEntryId)
                {
                    return item;
                }
            }
            return null;
        }
        #endregion

        #region 判定条件
        /// <summary>
        /// 判别/条件是否通过
        /// </summary>
        /// <param name="activeRowData"></param>
        /// <param name="sFormula"></param>
        private bool ValidateFilterExpression(ExtendedDataEntity activeRowData, string sFormula)
        {
            // The amount field is required because the expression is evaluated on the amount
            // field's entity; a missing field is a configuration error and throws.
            Field Amountfield = info.GetField(updateSetting.Amount);
            if (Amountfield == null)
            {
                throw new KDBusinessException("", ResManager.LoadKDString("找不到字段对应关系实体键", "004001030001630", SubSystemType.SCM));
            }
            var returnValue = true;
            // A null or empty formula passes.
            if (sFormula != null && sFormula.Length > 0)
            {
                var funcLib = GetFunctionLib();
                if (ObjectUtils.IsNullOrEmpty(funcLib))
                {
                    throw new KDBusinessException("", string.Format("FUNCLIB IS NULL,FORMULA:{0}", sFormula));
                }
                // The expression is checked against the row's own data entity.
                returnValue = ConditionParser.VerifyExpression(activeRowData.DataEntity, info, Amountfield.EntityKey, ctx, sFormula, funcLib);
            }
            return returnValue;
        }

        /// <summary>
        /// 初始化表达式函数库
        /// </summary>
        protected FunctionManage _funcLib;
        /// <summary>
        /// 根据表达式获取该表达式使用的函数库
        /// </summary>
        /// <returns></returns>
        protected FunctionManage GetFunctionLib()
        {
            // The function library is loaded once per instance and reused for every row filter.
            if (ObjectUtils.IsNullOrEmpty(_funcLib))
            {
                IFunctionService funcService = ServiceHelper.GetService<IFunctionService>();
                _funcLib = funcService.GetFunctionLib(ctx);
            }
            return _funcLib;
        }

        #region 单据信息
        /// <summary>
        /// 数据上下文
        /// </summary>
        private Context ctx;

        /// <summary>
        /// 表单的业务对象元数据
        /// </summary>
        public BusinessInfo info;

        /// <summary>
        /// 从数据库中读取到的源单据数据对象
        /// </summary>
        public DynamicObject dataEntity;

        /// <summary>
        /// System parameters passed in by the caller. They supply the credit start date, the
        /// control objects and scopes, and the receivable write-off switch.
        /// </summary>
        private CreditSystemParam creditSysParam;
        /// <summary>
        /// Plug-in proxy that supplies the replacement customer and the per-bill update check.
        /// </summary>
        private CreditServicePlugInProxy PlugInProxy;

        /// <summary>
        /// 更新设置元数据
        /// </summary>
        public UpdateCreditBusinessServiceMeta updateSetting;

        /// <summary>
        /// 更新设置的对象，此数据会存储在数据库中，保证信用计划和信用待办的数据的判断依据一致，但又不需要依赖当前userlocale环境
        /// </summary>
        public DynamicObject BillCreditSet;

        /// <summary>
        /// 构建的数据实体。服务端的计算和获取数据，通过数据实体方式获取，性能更优，且也是高级应用，信用的运算，保证了下尽可能多的情况下，不依赖单据头的数据，主要都是BillCreditInfoEntryRow的应用
        /// </summary>
        public ExtendedDataEntitySet dataEntitySet;

        /// <summary>
        /// 要处理的行id
        /// </summary>
        private List<long> rowEntryIds;

        /// <summary>
        /// 是否有要操作的记录。有，则只对要操作的记录计算信用，对其他记录进行了信用的数据不做处理
        /// </summary>
        private bool IsRowOperate;

        /// <summary>
        /// 关联表单标识
        /// </summary>
        private string formId;
        /// <summary>
        /// 获取或设置是否错误的单据
        /// </summary>
        public bool isErrBill;

        /// <summary>
        /// 要处理的行id
        /// </summary>
        public string StringEntryIDs { get; private set; }

        /// <summary>
        /// 要处理的Entry
        /// </summary>
        public List<long> LstEntryIds { get; private set; }

        /// <summary>
        /// 单据的待办金额
        /// </summary>
        public decimal ForUpdateAmount { get; private set; }

        /// <summary>
        /// 单据的反向金额
        /// </summary>
        public decimal OppUpdateAmount { get; private set; }

        /// <summary>
        /// 单据更新总金额
        /// </summary>
        public decimal TotalUpdateAmount { get; private set; }

        /// <summary>
        /// 单据更新后的使用信用数据
        /// </summary>
        public IxbeNo.SCM.Common.BusinessEntity.Credit.Update.CreditExcessive CreditExcessiveObj { get; private set; }

        /// <summary>
        /// 是否单据为工作流始于单据发出
        /// </summary>
        public bool IsCallByQuery { get; set; }

        /// <summary>
        /// 是否是订单变更始于单据
        /// </summary>
        public bool IsCallByOrderChange { get; set; }

        /// <summary>
        /// 是否手工更新
        /// </summary>
        public bool IsCallByExternal { get; set; }

        /// <summary>
        /// 账期
        /// </summary>
        public string judgeTerm { get; set; }

        /// <summary>
        ///客户主数据ID
        /// </summary>
        public long BillCustMasterId;

        #endregion

        #region 信用单据主要信息

        /// <summary>
        /// 单据表头内码
        /// </summary>
        public long BillFId { get; private set; }

        /// <summary>
        /// 获取单据编号
        /// </summary>
        public string BillNo { get; private set; }

        /// <summary>
        /// 获取单据类型对象。后续会修改为基础资料，编号和名称会证明所有的SCM类型都是有差异的，2017年12月27日
        /// </summary>
        public string BillTypeId { get; private set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime Date { get; private set; }

        /// <summary>
        /// 客户
        /// </summary>
        public long CustId { get; private set; }

        /// <summary>
        /// 客户类型
        /// </summary>
        public DynamicObject CustIdObj { get; private set; }

        /// <summary>
        /// 对象主键
        /// </summary>
        public string MaterialIdKey { get; private set; }

        /// <summary>
        /// Resolved from MaterialIdKey; null when the key is empty or the field is not a base data
        /// field.
        /// </summary>
        public Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField MaterialField { get; private set; }
        /// <summary>
        /// 客户所属集团
        /// </summary>
        public long GroupCustId { get; private set; }

        /// <summary>
        /// 客户所属集团类型
        /// </summary>
        public DynamicObject GroupCustIdObj { get; private set; }


        /// <summary>
        /// 业务员主键
        /// </summary>
        public long SalerId { get; private set; }

        /// <summary>
        /// 业务员的操作标识
        /// </summary>
        public long SalerOperEntryId { get; private set; }

        /// <summary>
        /// 业务员对象
        /// </summary>
        public DynamicObject SalerIdObj { get; private set; }

        /// <summary>
        /// 销售组
        /// </summary>
        public long SaleGroupId { get; private set; }

        /// <summary>
        /// 销售组对象
        /// </summary>
        public DynamicObject SaleGroupIdObj { get; private set; }


        /// <summary>
        /// 销售部门
        /// </summary>
        public long SaleDeptId { get; private set; }

        /// <summary>
        /// 销售组对象
        /// </summary>
        public DynamicObject SaleDeptIdObj { get; private set; }



        /// <summary>
        /// 销售组织
        /// </summary>
        public long SaleOrgId { get; private set; }

        /// <summary>
        /// 销售组织对象
        /// </summary>
        public DynamicObject SaleOrgIdObj { get; private set; }


        /// <summary>
        /// 逻辑的结算币别标识
        /// </summary>
        public long SettleCurrId { get; private set; }


        /// <summary>
        /// 逻辑的结算币别对象
        /// </summary>
        public DynamicObject SettleCurr { get; set; }


        /// <summary>
        /// 结算精度
        /// </summary>
        public int SettleCurrPercision { get; set; }
        /// <summary>
        /// 获取逻辑上信用计算的明细行数据
        /// </summary>
        public List<BillCreditInfoEntryRow> LstEntryData { get; private set; }

        /// <summary>
        /// 获取单据的客户实体行数据
        /// </summary>
        public List<BillCreditObjectAmount> LstObjectAmount { get; private set; }

        /// <summary>
        /// 这里根据客户、组织、部门、加载对应的定义信用的规则
        /// </summary>
        public CreditService creditService { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        private string errMessage = "";
        /// <summary>
        /// 信用检查结果的表名称
        /// </summary>
        public string CreditCheckResultTableName = "";
        /// <summary>
        /// 合并了信用的相关行数据
        /// </summary>
        public ExtendedDataEntity[] AmountDataEntry;
        /// <summary>
        /// 信用检查结果的字段名称
        /// </summary>
        public string CreditCheckResultFieldName = "";
        #endregion
        #endregion



    }


}
