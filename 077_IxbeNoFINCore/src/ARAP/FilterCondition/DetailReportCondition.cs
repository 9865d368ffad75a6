using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using IxbeNo.FIN.Core.ARAP;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.Core.ARAP.FilterCondition
{
    /// <summary>
    /// 往来明细账报告查询过滤条件
    /// </summary>
    public class DetailReportCondition : AbstractFilterCondition
    {
        #region 公共属性
        /// <summary>
        /// 报表对应的FORMID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 结算组织
        /// </summary>
        public List<long> SettleOrgList { get; set; }
        /// <summary>
        /// 结算组织
        /// </summary>
        public string SettleOrg { get; set; }

        /// <summary>
        /// 往来单位类型组织ID
        /// </summary>
        public long AffiliationID { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 开始日期最小日期
        /// </summary>
        public DateTime MinStartDate { get; set; }

        /// <summary>
        /// 结束日期最大日期
        /// </summary>
        public DateTime MaxEndDate { get; set; }

        /// <summary>
        /// 开始年
        /// </summary>
        public long StartYear { get; set; }

        /// <summary>
        /// 结束年
        /// </summary>
        public long EndYear { get; set; }

        /// <summary>
        /// 开始期间
        /// </summary>
        public long StartPeriod { get; set; }

        /// <summary>
        /// 结束期间
        /// </summary>
        public long EndPeriod { get; set; }

        /// <summary>
        /// 包含转出结算子公司暂估
        /// </summary>
        public bool IncludeOutSettle { get; set; }

        /// <summary>
        /// 包含转入结算子公司暂估
        /// </summary>
        public bool IncludeInSettle { get; set; }

        /// <summary>
        /// 是否包含未审核的单据
        /// </summary>
        public bool IncludeNoAudit { get; set; }

        /// <summary>
        /// 往来单位类型：供应商、客户
        /// </summary>
        public string ContactUnitType { get; set; }

        /// <summary>
        /// 往来单位起始
        /// </summary>
        public NumberNameId StartContactObj { get; set; }

        /// <summary>
        /// 往来单位结束
        /// </summary>
        public NumberNameId EndContactObj { get; set; }

        /// <summary>
        /// 按客户分组显示往来单位
        /// </summary>
        public bool ByGroupCustomer { get; set; }

        /// <summary>
        /// 按供应商分组显示往来单位
        /// </summary>
        public bool ByGroupSupplier { get; set; }

        /// <summary>
        /// 会计年查询
        /// </summary>
        public bool QueryByYearPeriod { get; set; }

        /// <summary>
        /// 会计日期查询
        /// </summary>
        public bool QueryByDate { get; set; }

        /// <summary>
        /// 往来单位多选查询
        /// </summary>
        public bool QueryByCteContact { get; set; }

        /// <summary>
        /// 是否往来单位多选查询
        /// </summary>
        public bool QueryByMulContact { get; set; }

        /// <summary>
        /// 往来单位多选查询值
        /// </summary>
        public string MulContact { get; set; }

        /// <summary>
        /// 币别起始
        /// </summary>
        public List<NumberNameId> Currency { get; set; }

        /// <summary>
        /// 币别流水起始
        /// </summary>
        public string CurrencySerial { get; set; }

        /// <summary>
        /// 高级过滤条件字符串
        /// </summary>
        public string AdvanceFilterString { get; set; }
        /// <summary>
        /// 分组字段
        /// </summary>
        public string GroupbyFields { get; set; }
        /// <summary>
        /// 排序字段
        /// </summary>
        public string OrderbyFields { get; set; }
        /// <summary>
        /// 打开UI时传递的参数
        /// </summary>
        public Dictionary<String, object> OpenParameter { get; set; }

        /// <summary>
        /// 不显示发生额为0的记录
        /// </summary>
        public bool DontShowWithNoAmount { get; set; }

        /// <summary>
        /// 不显示余额为0的记录
        /// </summary>
        public bool DontShowWithZeroBalance { get; set; }

        /// <summary>
        /// 包含付款评估单
        /// </summary>
        public Boolean IncludePayEvaluate { get; set; }

        /// <summary>
        /// 仅显示付款评估单
        /// </summary>
        public Boolean OnlyShowPayEvaluate { get; set; }

        /// <summary>
        /// 不显示(发生金额=0并且期初余额=0)的记录
        /// </summary>
        public bool DontShowWithNoAmountAndZeroBalance { get; set; }

        /// <summary>
        /// 核算成本中体现价内税
        /// </summary>
        public bool PurTaxInCost { get; set; }

        /// <summary>
        /// 显示物料明细
        /// </summary>
        public bool ShowMaterialDetail { get; set; }

        /// <summary>
        /// 包含费用发票
        /// </summary>
        public bool IncludeExpBill { get; set; }

        /// <summary>
        /// 包含全部费用发票
        /// </summary>
        public bool IncludeAllExpBill { get; set; }

        /// <summary>
        /// 包含暂估单
        /// </summary>
        public bool IncludeZCBill { get; set; }

        /// <summary>
        /// 是否包含预开票
        /// </summary>
        public bool HaveOPenInvoice { get; set; }

        /// <summary>
        /// 含其它应付
        /// </summary>
        public Boolean IncludeOtherPayable { get; set; }

        public bool FIVTakeNoTaxAmount { get; set; }

        /// <summary>
        /// 本位币金额
        /// </summary>
        public bool ShowLocal { get; set; }

        /// <summary>
        /// 本位币金额--汇总字段
        /// </summary>
        public bool FShowSumLocal { get; set; }

        /// <summary>
        /// 汇总本期发生金额字段
        /// </summary>
        public decimal FPeriodAmount { get; set; }

        /// <summary>
        /// 汇总至本期发生金额字段
        /// </summary>
        public decimal FToPeriodAmount { get; set; }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public DetailReportCondition()
        {
            // 初始化属性
            // 报表对应的FORMID
            FormId = "";
            // 往来明细查询开始日期
            MinStartDate = new DateTime(1900, 1, 1);
            // Upper bound is December 30, not 31, so a query end date is capped one day short of
            // the calendar maximum.
            MaxEndDate = new DateTime(9999, 12, 30);
            //结算组织
            SettleOrgList = new List<long>();
            // 结算组织
            SettleOrg = string.Empty;
            //往来单位类型组织ID
            AffiliationID = 0;
            // 开始日期
            StartDate = null;
            // 结束日期
            EndDate = null;
            // 开始年
            StartYear = 0;
            // 结束年
            EndYear = 0;
            // 开始期间
            StartPeriod = 0;
            // 结束期间
            EndPeriod = 0;
            // 包含转出结算子公司暂估
            IncludeOutSettle = false;
            // 包含转入结算子公司暂估
            IncludeInSettle = false;
            // 包含未审核单据
            IncludeNoAudit = false;
            //往来单位类型
            ContactUnitType = string.Empty;
            // 高级过滤条件字符串
            AdvanceFilterString = string.Empty;
            //往来单位起始
            StartContactObj = new NumberNameId();
            // 往来单位结束
            EndContactObj = new NumberNameId();
            //按客户分组显示往来单位
            ByGroupCustomer = false;
            // 按供应商分组显示往来单位
            ByGroupSupplier = false;
            // 币别起始
            Currency = new List<NumberNameId>();
            // 币别流水起始
            CurrencySerial = string.Empty;
            // 分组字段
            GroupbyFields = string.Empty;
            // 排序字段
            OrderbyFields = string.Empty;
            // 不显示发生额为0的记录
            DontShowWithNoAmount = false;
            // 不显示余额为0的记录
            DontShowWithZeroBalance = false;
            // 不显示发生额与余额都为0的记录
            DontShowWithNoAmountAndZeroBalance = false;

            // Date query is the default mode; the year/period range is used only when the caller
            // flips these two flags.
            QueryByDate = true;
            QueryByYearPeriod = false;

            //往来单位多选查询
            QueryByCteContact = true;
            // Multi-select contact filtering is off by default, so the from/to contact range
            // applies unless MulContact is filled and this is set.
            QueryByMulContact = false;
            MulContact = string.Empty;

            //核算成本中体现价内税
            PurTaxInCost = false;
            //显示物料明细
            ShowMaterialDetail = false;
            //包含费用发票
            IncludeExpBill = false;
            //包含全部费用发票
            IncludeAllExpBill = false;
            ShowLocal = false;
            FShowSumLocal = false;
            // Lists and strings start empty rather than null so readers can enumerate or compare
            // them without null checks.
            lstColumnFields = new List<ColumnField>();
            //默认账期ID
            defaultAcctCalendarId = 0;

            //不含预收预付
            NoPrePaymentOrPreReceive = false;
            //仅显示预收预付
            OnlyShowPrePaymentAndPreReceive = false;
            ShowAmountInCost = false;

            ShowZeroAmountBill = false;
            FRedHookNotDisp = false;
            FBalZeroNotDisp = false;
            FSAccountSystem = "";
            FIsDefaultAS = true;
            DisplayALLRec = false;
            SHOWPAYEVALUATENOREC = false;
            MERGEPUSH = false;
            IncludeOtherPayable = false;
            ////////////////缺省参数，////////////////
            FPRESETBASE1 = "";
            FPRESETBASE2 = "";
            // Stored as text; "0" means no inbound-stock business type is selected (see the
            // property comment for 1, 2, 3).
            FINSTOCKBUSTYPE = "0";
            FEXCLUDEB2C = false;
            FMergeSameMaterial = false;
            FIVTakeNoTaxAmount = false;
            FPeriodAmount = 0;
            FToPeriodAmount = 0;
            IncludeZCBill = false;
            HaveOPenInvoice = false;
            ISARAPALLOCATE = false;
            FShowMatchBill = false;
        }

        /// <summary>
        /// 判断是否从往来明细账汇总报表进来的
        /// </summary>
        public bool ViewFromSumReport
        {
            get
            {
                // True only when the opening parameters carry a "GroupTableName" key; its value is
                // not checked, so a null value still counts.
                if (null == OpenParameter ||
                    !OpenParameter.Keys.Contains("GroupTableName"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// 是否经过检验
        /// </summary>
        public override bool IsValid()
        {
            // Both dates must be set and the contact type non-empty; a null ContactUnitType passes
            // this check because it differs from string.Empty.
            if (StartDate != null && EndDate != null &&
                ContactUnitType != string.Empty)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 包含付款评估单
        /// </summary>
        public Boolean IncludePayEvaluate_New { get; set; }

        /// <summary>
        /// 仅显示付款评估单
        /// </summary>
        public Boolean OnlyShowPayEvaluate_New { get; set; }

        /// <summary>
        /// 来源WebApi接口调用
        /// </summary>
        public Boolean WebAPI { get; set; }

        //选择的列
        public List<Kingdee.BOS.Core.CommonFilter.ColumnField> lstColumnFields { get; set; }
        //默认账期ID
        public long defaultAcctCalendarId { get; set; }

        /// <summary>
        /// 不含预收预付
        /// </summary>
        public bool NoPrePaymentOrPreReceive { get; set; }

        /// <summary>
        /// 仅显示预收预付
        /// </summary>
        public bool OnlyShowPrePaymentAndPreReceive { get; set; }

        public bool ShowAmountInCost { get; set; }

        /// <summary>
        /// 显示入库金额为0的单据
        /// </summary>
        public bool ShowZeroAmountBill { get; set; }

        /// <summary>
        /// 不显示红冲
        /// </summary>
        public bool FRedHookNotDisp { get; set; }

        /// <summary>
        /// 不显示余额为零
        /// </summary>
        public bool FBalZeroNotDisp { get; set; }

        /// <summary>
        /// 账簿
        /// </summary>
        public string FSAccountSystem { get; set; }

        /// <summary>
        /// 是否平台账簿
        /// </summary>
        public bool FIsDefaultAS { get; set; }

        /// <summary>
        /// 显示全部
        /// </summary>
        public bool DisplayALLRec { get; set; }

        /// <summary>
        /// 显示付款评估单不对应收款
        /// </summary>
        public bool SHOWPAYEVALUATENOREC { get; set; }

        /// <summary>
        /// 单据类型靠拢
        /// </summary>
        public bool MERGEPUSH { get; set; }

        /// <summary>
        /// 预置基础资料1
        /// </summary>
        public string FPRESETBASE1 { get; set; }

        /// <summary>
        /// 预置基础资料2
        /// </summary>
        public string FPRESETBASE2 { get; set; }

        /// <summary>
        /// 用于判定【采购入库、生产退料、委外退料】是否勾选：0不含入库/1入库/2生产退料/3委外退料
        /// </summary>
        public string FINSTOCKBUSTYPE { get; set; }

        /// <summary>
        /// 赠品不计费
        /// </summary>
        public bool ExcludeGiftEntry { get; set; }

        /// <summary>
        /// 不含B2C单据
        /// </summary>
        public bool FEXCLUDEB2C { get; set; }

        /// <summary>
        /// 自定义过滤条件
        /// </summary>
        public DynamicObject CustomFilter { get; set; }

        /// <summary>
        /// 合并相同物料
        /// </summary>
        public bool FMergeSameMaterial { get; set; }

        /// <summary>
        /// 计提列
        /// </summary>
        public string FDebitARAP { get; set; }
        /// <summary>
        /// 应收折扣
        /// </summary>
        public Boolean ISARAPALLOCATE { get; set; }
        /// <summary>
        /// 显示匹配数额
        /// </summary>
        public bool FShowMatchBill { get; set; }
    }
}
