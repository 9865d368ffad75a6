/*
 * Implements ISCGaldeRoForBD as a stateless entry point for serial and lot numbering, lot picking,
 * sales lookups and a business-date range check. Serial and lot numbers come from a rule coder
 * built for the given bill metadata and code rule, which returns a CodeAppResult. Lot picking
 * parses the pick-service field list into a LotPickPivotalField, validates it, and then copies the
 * settings onto a BillLotPicker that does the picking. CheckFDateRange reads stock parameters
 * through CommonService and returns either a message or an empty string. The remaining methods
 * forward their arguments to services resolved through ServiceHelper.GetService.
 */
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.Contracts.SCM;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.SAL;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Core.ConvertBusinessService;
using IxbeNo.SCM.App.Core.RuleCode;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using static IxbeNo.Core.SCM.SCMEnums;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Has no fields, so nothing is carried between calls. Each method builds its own coder, picker
    /// or CommonService, or asks ServiceHelper for a service.
    /// </summary>
    public class SCGaldeRoForBD : ISCGaldeRoForBD
    {
        #region 序列号规则
        public CodeAppResult GenSerialMasterByCodeRule(Context ctx, BusinessInfo billInfo, SNSubEntryEntity snEntity, ExtendedDataEntity entity, long codeRuleId, Int32 qty)
        {
            // The serial coder takes one row and the quantity to produce, while the lot coder
            // below takes an array of rows. The serial path passes true to
            // GenerateResultByCodeRule and the lot path passes false.
            AbstractRuleCoder cr = new BillRuleSerialCoder(ctx, billInfo, snEntity, entity, codeRuleId, qty);
            return cr.GenerateResultByCodeRule(true);
        }
        #endregion

        #region 批号规则
        public CodeAppResult GenerateLotMasterByCodeRule(Context ctx, BusinessInfo billInfo, LotField lotField, ExtendedDataEntity[] entitys)
        {
            AbstractRuleCoder cr = new BillRuleLotCoder(ctx, billInfo, lotField, entitys);
            return cr.GenerateResultByCodeRule(false);
        }
        #endregion

        #region 单据按批次挑选
        #region 某些单据需要挑选批次
        /// <summary>
        /// 某些单据需要挑选批次，为了分解方法故提供此统一调用方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfo"></param>
        /// <param name="pickSet"></param>
        /// <param name="datEntitySet"></param>
        /// <returns></returns>
        public bool PickBillLot(Context ctx, BusinessInfo billInfo, LotPickingBusinessServiceMeta pickSet, ExtendedDataEntitySet datEntitySet, BOSExpression preCondition)
        {
            // Every guard below returns this value unchanged, so false covers both rejected input
            // and a false result from the picker.
            bool result = false;
            if (datEntitySet == null) { return result; }
            if (pickSet == null) { return result; }
            // At least three field mappings must exist before parsing; a list with 0, 1 or 2
            // entries returns false without building a picker.
            if (pickSet.FieldList == null || pickSet.FieldList.Count < 3) { return result; }
            LotPickPivotalField pivotalField = new LotPickPivotalField();
            pivotalField.ParseLotPickSet(pickSet.FieldList);
            // After parsing, the stock organization and material keys are both required. Of the
            // lot, production date and expiry date keys, any one is enough, and the call is
            // rejected only when all three are blank.
            if (string.IsNullOrWhiteSpace(pivotalField.StockOrgKey) || string.IsNullOrWhiteSpace(pivotalField.MaterialKey)) { return result; }
            if (string.IsNullOrWhiteSpace(pivotalField.LotKey) && string.IsNullOrWhiteSpace(pivotalField.ProduceDatekey) && string.IsNullOrWhiteSpace(pivotalField.ExpiryDateKey)) { return result; }
            #region 存放关键信息
            var fdLot = billInfo.GetField(pivotalField.LotKey) as LotField;
            var prodDate = billInfo.GetField(pivotalField.ProduceDatekey) as DateField;
            var expiryDate = billInfo.GetField(pivotalField.ExpiryDateKey) as DateField;
            // A key whose field does not resolve to the expected field type gives null and skips
            // its check. Any field that does resolve must not sit on the head or sub-head entity;
            // if it does, false is returned.
            if (fdLot != null)
            {
                if (fdLot.Entity is HeadEntity || fdLot.Entity is SubHeadEntity) { return result; }
            }
            if (prodDate != null)
            {
                if (prodDate.Entity is HeadEntity || prodDate.Entity is SubHeadEntity) { return result; }
            }
            if (expiryDate != null)
            {
                if (expiryDate.Entity is HeadEntity || expiryDate.Entity is SubHeadEntity) { return result; }
            }
            #endregion
            // Entity is taken from the lot field, or from a configured date field when no lot field
            // is set.
            BillLotPicker picker = new BillLotPicker()
            {
                BillInfo = billInfo,
                Ctx = ctx,
                Entity = fdLot != null ? fdLot.Entity : (prodDate != null ? prodDate.Entity : expiryDate.Entity),
                FieldSets = pickSet.FieldList,
                PivotalField = pivotalField,
                LinkEntityKey = pickSet.LinkEntityKey,
                LinkControlField = pickSet.BaseControlField,
                BaseDemandQtyField = pickSet.DemandBaseQtyField,
                PickSortRule = pickSet.SortRule,
                SortFields = pickSet.SortFieldList,
                AlwaysDoPicking = pickSet.AlwaysPickLot,
                PickRetFlagField = pickSet.PickRetFlagField,
                ReserveUseObjList = pickSet.ReserveObjSet,
                PreConditionExpress = preCondition,
                PlugInClassFullName = pickSet.PlugInClassFullName,
                ConsiderPickingByStock = pickSet.ConsiderPickingByStock,
                FilterBlankMto = pickSet.FilterBlankMto
            };
            // The picker holds every pickSet setting plus the caller's precondition, and its
            // boolean becomes this method's result.
            result = picker.PickBillLot(datEntitySet);
            return result;
        }
        #endregion

        #region 采购入库单按批次挑选（能满足条件则返回挑选过的数据）
        /// <summary>
        /// Unlike PickBillLot, nothing is validated here. pickSet, entitys and the field list are
        /// used directly, and the material key must resolve to a field because its Entity is read
        /// at once.
        /// </summary>
        public InvQueryRetRecord[] SingleLotPicking(Context ctx, BusinessInfo billInfo,
            ExtendedDataEntity[] entitys, LotPickingBusinessServiceMeta pickSet)
        {
            LotPickPivotalField pivotalField = new LotPickPivotalField();
            pivotalField.ParseLotPickSet(pickSet.FieldList);

            // The entity comes from the material field rather than the lot or date fields.
            // LinkEntityKey, LinkControlField and PreConditionExpress are not assigned, so they
            // keep whatever values a new BillLotPicker starts with.
            BillLotPicker picker = new BillLotPicker();
            picker.BillInfo = billInfo;
            picker.Ctx = ctx;
            picker.FieldSets = pickSet.FieldList;
            picker.Entity = billInfo.GetField(pivotalField.MaterialKey).Entity;
            picker.PivotalField = pivotalField;
            picker.BaseDemandQtyField = pickSet.DemandBaseQtyField;
            picker.PickSortRule = pickSet.SortRule;
            picker.SortFields = pickSet.SortFieldList;
            picker.AlwaysDoPicking = pickSet.AlwaysPickLot;
            picker.PickRetFlagField = pickSet.PickRetFlagField;
            picker.ReserveUseObjList = pickSet.ReserveObjSet;
            picker.PlugInClassFullName = pickSet.PlugInClassFullName;
            picker.ConsiderPickingByStock = pickSet.ConsiderPickingByStock;
            picker.FilterBlankMto = pickSet.FilterBlankMto;

            // Exactly one row goes to the single-entity overload; any other count, including an
            // empty array, goes to the array overload.
            if (entitys.Length == 1)
            {
                return picker.DoSingleLotPicking(entitys[0]);
            }
            else
            {
                return picker.DoSingleLotPicking(entitys);
            }
        }
        #endregion
        #endregion

        #region 自动生成唯一划序列号
        public Dictionary<string, Object> SaveAutoSerialMain(Context ctx, DynamicObject dataObject, long codeRule, int number)
        {
            // This method and every SaveSerialMain overload below pass false as the trailing flag
            // to ISerialService, so callers cannot set it.
            return ServiceHelper.GetService<ISerialService>().SaveAutoSerialMain(ctx, dataObject, codeRule, number, false);
        }
        #endregion

        #region 保存指定物料的序列号
        /// <summary>
        /// 保存指定物料的序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="matMasterId">物料内码</param>
        /// <param name="orgids">产生组织</param>
        /// <param name="lstSerialNos">序列号</param>
        /// <returns></returns>
        public Dictionary<string, Object> SaveSerialMain(Context ctx, long matMasterId, List<long> orgids, List<string> lstSerialNos)
        {
            return ServiceHelper.GetService<ISerialService>().SaveSerialMain(ctx, matMasterId, orgids, lstSerialNos, false);
        }

        /// <summary>
        /// 保存指定物料的序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="preGenSerialInfos">保存的序列化信息</param>
        /// <returns></returns>
        public Dictionary<string, Object> SaveSerialMain(Context ctx, List<PreGenSeriaslInfo> preGenSerialInfos)
        {
            return ServiceHelper.GetService<ISerialService>().SaveSerialMain(ctx, preGenSerialInfos, false);
        }

        /// <summary>
        /// 保存指定序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataObject">数据包，包含序列号、物料编码、物料客户端样式类型、物料客户端组织</param>
        /// <param name="lstSerialNo">序列号</param>
        /// <returns></returns>
        public Dictionary<string, Object> SaveSerialMain(Context ctx, DynamicObject dataObject, List<string> lstSerialNo)
        {
            return ServiceHelper.GetService<ISerialService>().SaveSerialMain(ctx, dataObject, lstSerialNo, false);
        }

        #endregion

        #region 序列号查询临时表插入数据
        /// <summary>
        /// The tranId is the only key that DeleteNoUseSerialBatchQueryDatas receives, so a caller
        /// that wants to remove these entries later must keep it.
        /// </summary>
        public void InsertSerialBatchQueryIdDatas(Context ctx, string tranId, List<string> snNumbers)
        {
            ServiceHelper.GetService<ISerialService>().InsertTranIdDatas(ctx, tranId, snNumbers);
        }
        #endregion

        #region 序列号查询临时表删除数据
        public void DeleteNoUseSerialBatchQueryDatas(Context ctx, string tranId)
        {
            ServiceHelper.GetService<ISerialService>().DeleteNoUseQueryDatas(ctx, tranId);
        }
        #endregion

        #region 序列号串号转换
        /// <summary>
        /// 序列号串号转换
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isRestore"></param>
        /// <param name="snNumbers"></param>
        /// <returns></returns>
        public SerialConvertResult ConvertSerialMainFile(Context ctx, bool isRestore, List<string> snNumbers)
        {
            // The two overloads differ only in identifying serials by number strings or by ids;
            // isRestore is forwarded unchanged.
            return ServiceHelper.GetService<ISerialService>().ConvertSerialMainFile(ctx, isRestore, snNumbers);
        }
        /// <summary>
        /// 序列号串号转换
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isRestore"></param>
        /// <param name="snIds"></param>
        /// <returns></returns>
        public SerialConvertResult ConvertSerialMainFile(Context ctx, bool isRestore, List<long> snIds)
        {
            return ServiceHelper.GetService<ISerialService>().ConvertSerialMainFile(ctx, isRestore, snIds);
        }
        #endregion

        #region 根据userid获取关联供应商的masterid rpt调用
        /// <summary>
        /// 根据userid获取关联供应商的masterid rpt调用
        /// </summary>
        /// <param name="userId">当前登录用户</param>
        /// <returns></returns>
        public long GetSupplierMasterIdByUserId(Context ctx, long userId)
        {
            return ServiceHelper.GetService<ISupplierService>().GetSupplierMasterIdByUserId(ctx, userId);
        }
        #endregion

        #region 销售价格
        #region 获取销售价格方案（自动）
        /// <summary>
        /// 获取销售价格方案（自动）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="priceArgs"></param>
        /// <returns></returns>
        public List<GetPriceArgs> GetSalePriceRustltByAuto(Context ctx, List<GetPriceArgs> priceArgs)
        {
            return ServiceHelper.GetService<ISaleGetPriceAuto>().GetSalePriceRustltByAuto(ctx, priceArgs);
        }
        #endregion
        #endregion

        #region 检查日期是否符合系统参数设置的事前、事后（即业务日期是默认为系统创建日期或当前日期倒退、增加系统参数设置的天数，到默认日期之间）
        /// <summary>
        /// 检查日期是否符合系统参数设置的事前、事后（即业务日期是默认为系统创建日期或当前日期倒退、增加系统参数设置的天数，到默认日期之间）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId">FStockOrgId库存组织或FOperOrgId销售组织或FStockOrgId采购组织或FReturnOrgId退库组织</param>
        /// <param name="fDate">业务日期</param>
        /// <param name="fCreateDate">保存时为创建日期；提交时，如果单据中是创建日期，则为创建日期；如果是提交日期，则为系统当前日期</param>
        /// <param name="isSave">保存时，如果主业务组织为空，则允许保存，但需要进行校验；提交时候，跳过此日期范围校验</param>
        /// <returns>如果不符合提示内容，符合为空</returns>
        public string CheckFDateRange(Context ctx, long orgId, DateTime fDate, DateTime fCreateDate, bool isSave = false)
        {
            // Every setting below is read from the STK_StockParameter profile of orgId, so the
            // window follows that organization's stock settings.
            CommonService svc = new CommonService();
            // 启用日期控制
            object enableDateControlObj = svc.GetSystemProfile(ctx, orgId, "STK_StockParameter", "EnableDateControl", false);
            // If date control is off or unset, any date passes, and this happens before orgId
            // itself is checked.
            if (enableDateControlObj == null || !Convert.ToBoolean(enableDateControlObj)) { return ""; }
            // An org id of zero or less fails only on save, with the missing-organization message;
            // on submit it returns an empty string.
            if (orgId <= 0)
            {
                if (!isSave) { return ""; }
                return ResManager.LoadKDString("未获取到单据头的主业务组织！", "004001000024550", SubSystemType.SCM);
            }
            object beforeDaysObj = svc.GetSystemProfile(ctx, orgId, "STK_StockParameter", "AllowBeforeDays", false);
            object afterDaysObj = svc.GetSystemProfile(ctx, orgId, "STK_StockParameter", "AllowAfterDays", false);
            // A missing or negative day count switches the check off and returns empty. Zero is
            // accepted and closes that side of the window at the default date itself.
            if (beforeDaysObj == null || Convert.ToInt64(beforeDaysObj) < 0 || afterDaysObj == null || Convert.ToInt64(afterDaysObj) < 0) { return ""; }
            // 开启事前、事后控制
            DateTime billDate = fDate.Date;
            // Time of day is dropped from both dates, so the comparison is by whole day. The lower
            // bound subtracts AllowAfterDays from this date and the upper bound adds
            // AllowBeforeDays.
            DateTime createDate = fCreateDate.Date;
            // 允许日期早于默认日期天数
            DateTime beforeDate = createDate.AddDays(-Convert.ToInt64(afterDaysObj));
            // 允许日期晚于默认日期天数
            DateTime afterDate = createDate.AddDays(Convert.ToInt64(beforeDaysObj));
            string defaultDateType = ResManager.LoadKDString("创建日期", "004001030009421", SubSystemType.SCM);
            // The profile for the current action (ComSaveDate on save, ComSubmitDate on submit)
            // only changes the label in the message; the window is always built from fCreateDate
            // as passed in.
            string paramKey = isSave ? "ComSaveDate" : "ComSubmitDate";
            object defaultDateValue = svc.GetSystemProfile(ctx, orgId, "STK_StockParameter", paramKey, "0");
            // object.Equals against the string "1" matches only a string value, so a boxed numeric
            // 1 keeps the creation-date label.
            if (defaultDateValue.Equals("1"))
            {
                defaultDateType = ResManager.LoadKDString("系统当前日期", "004001030009422", SubSystemType.SCM);
            }
            // The message is built before the range test, even when the date passes. For example,
            // creation day 10 with AllowAfterDays 3 and AllowBeforeDays 5 gives a window of day 7
            // to day 15; day 16 returns the message and day 15 returns empty.
            string errorLog = ResManager.LoadKDString("业务日期{0}需满足：{1}（{6}{2}-事后补录期限天数{3}）<=业务日期<={4}（{6}{2}+提前录单期限天数{5}）", "004076000024548", SubSystemType.SCM);
            // {1} and {4} are the window ends, {3} and {5} are the raw day counts, and {6} is the
            // default-date label.
            errorLog = string.Format(errorLog, billDate.ToShortDateString(), beforeDate.ToShortDateString(), createDate.ToShortDateString(),
                afterDaysObj, afterDate.ToShortDateString(), beforeDaysObj, defaultDateType);
            // Both ends of the window are inclusive.
            if (billDate >= beforeDate && billDate <= afterDate) { return ""; }
            return errorLog;
        }
        #endregion
        #region 获取初始化入库 质量信息(退货申请单新建要使用)
        public DynamicObjectCollection getOutSTKToReturnSTKSnInfo(Context ctx, List<long> entryIds, string srcBillType) 
        {
            return ServiceHelper.GetService<ISerialService>().getOutSTKToReturnSTKSnInfo(ctx, entryIds, srcBillType);
        }
        #endregion

        #region 根据客户内码和物料内码列表，查客户物料对照关系中的物料编码和客户物料编码
        public List<CustomerMaterialResult> GetRelativeCodeByMaterial(Context ctx, long materialId, List<long> customerId, long saleOrgId)
        {
            return ServiceHelper.GetService<ICommonService>().GetRelativeCodeByMaterial(ctx, materialId, customerId, saleOrgId);
        }

        /// <summary>
        /// This overload takes a single customer id instead of a list; both forward unchanged to
        /// ICommonService.
        /// </summary>
        public List<CustomerMaterialResult> GetRelativeCodeByMaterial(Context ctx, long materialId, long customerId, long saleOrgId)
        {
            return ServiceHelper.GetService<ICommonService>().GetRelativeCodeByMaterial(ctx, materialId, customerId, saleOrgId);
        }

        public CustomerMaterialResult GetCustomMaterialInfo(Context ctx, CustomerMaterialMappingArgs args)
        {
            return ServiceHelper.GetService<ICommonService>().GetCustomMaterialInfo(ctx, args);
        }

        public List<CustomerMaterialResult> GetRelativeCodeByBatchMaterialAndCust(Context ctx, List<long> listMatIds, List<long> listCustIds, long saleOrgId)
        {
            return ServiceHelper.GetService<ICommonService>().GetRelativeCodeByBatchMaterialAndCust(ctx, listMatIds, listCustIds, saleOrgId);
        }
        #endregion

        #region 销售操作员转换销售员
        /// <summary>
        /// 销售操作员转换销售员
        /// </summary>
        public long GetSellerIdFromUserId(Context ctx, long orgId, long userId)
        {
            return ServiceHelper.GetService<ISaleService>().GetSellerIdFromUserId(ctx, orgId, userId);
        }

        /// <summary>
        /// 获取对应所有使用组织内可用的销售组的销售员
        /// </summary>
        public List<long> GetSellerIdFromUserIdAll(Context ctx, long orgId, long userId)
        {
            return ServiceHelper.GetService<ISaleService>().GetSellerIdFromUserIdAll(ctx, orgId, userId);
        }
        #endregion

        #region 根据问题分析-初始单据包+序列号生成初始化单据包，并保存
        /// <summary>
        /// 保存根据问题分析-初始单据包+序列号生成的初始化单据
        /// </summary>
        /// <param name="oriValInfo">根据问题分析生成序列号过程中使用的参数包</param>
        /// <returns>保存失败返回null，保存成功返回已保存的序列号list</returns>
        public List<string> GenSerialMasterByOriValInfo(Context ctx, GenSerialByOriValInfo oriValInfo)
        {
            return ServiceHelper.GetService<ISerialService>().GenSerialMasterByOriValInfo(ctx, oriValInfo);
        }

        /// <summary>
        /// 查询现存的已经按此序列号规则生成的最大数字
        /// </summary>
        public long GetSerialMasterByOriValInfoMaxNum(Context ctx, GenSerialByOriValInfo oriValInfo)
        {
            return ServiceHelper.GetService<ISerialService>().GetSerialMasterByOriValInfoMaxNum(ctx, oriValInfo);
        }
        #endregion
    }
}
