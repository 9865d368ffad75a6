/*
 * Groups the parameters that ReportProperty hands out as formula fetch settings. These cover
 * account book, organisation, profit centre, currency, year and period range, date range, include
 * and exclude switches, flexible-item parameters, a sheet order map and budget-side fields.
 * ReportProperty can keep one instance for the whole report and one per sheet id. Its
 * AcctParameter returns the instance that applies to the active sheet. The constructor sets a
 * known starting state, so a fresh instance has non-null lists and, for most strings, empty text
 * instead of null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    [Serializable]
    public class FormulaDefaultParams
    {
        public FormulaDefaultParams()
        {
            // Strings set here start empty rather than null, so comparisons and concatenation work
            // on a fresh instance; SheetId and CycleType are not assigned and stay null.
            AcctBookNumber = string.Empty;
            AcctBookID = 0;
            MultAcctBookID = string.Empty;
            AcctSystemId = 0;
            OrgId = 0;
            ProfitCenterNumber = string.Empty;
            ProfitCenterID = 0;
            // CurrencyNumber is the only string given a non-empty starting value here.
            CurrencyNumber = "ZHBWB";
            Year = 0;
            StartPeriod = 0;
            EndPeriod = 0;
            // DateTime.Today is the local date at construction with a zero time part, so both
            // dates equal that day until set, while Year, StartPeriod and EndPeriod stay 0.
            StartDate = DateTime.Today;
            EndDate = DateTime.Today;
            // Only IncludeUnPostVch, IncludeNullFlex and IncludeNullBudgetValue start true; every
            // other bool, including those not named in the constructor, starts false.
            IncludeUnPostVch = true;
            IncludeUnAuditBill = false;
            AutoCalcWhenOpen = false;
            IncludeUnAuditEntry = false;
            RecalWithItemSum = false;
            // Both collections start empty so callers can add to them directly; LstOrgId is not
            // created here and stays null until assigned.
            FlexItemParamList = new List<FlexItemParam>();
            RecalSheetOrder = new Dictionary<int, string>();
            IsInitEnd = false;
            FLexFullMatch = false;
            SubSystemName = string.Empty;
            IncludeUnAuditReport = false;
            ExcludeAdjustVch = false;
            IncludeNullFlex = true;
            FetchDataFromDetailAcct = false;
            IncludeNullBudgetValue = true;
            IsCloseCalculate = false;
        }

        public string AcctBookNumber
        {
            get;
            set;
        }

        public long AcctBookID
        {
            get;
            set;
        }

        /// <summary>
        /// MultAcctBookID is a string while AcctBookID is a long; they are separate fields and
        /// nothing here keeps them in step.
        /// </summary>
        public string MultAcctBookID
        {
            get;
            set;
        }

        public long AcctSystemId
        {
            get;
            set;
        }

        public long OrgId
        {
            get;
            set;
        }

        public string ProfitCenterNumber
        {
            get;
            set;
        }

        public string CurrencyNumber
        {
            get;
            set;
        }

        public int Year
        {
            get;
            set;
        }

        public int StartPeriod
        {
            get;
            set;
        }

        public int EndPeriod
        {
            get;
            set;
        }

        public DateTime StartDate
        {
            get;
            set;
        }

        public DateTime EndDate
        {
            get;
            set;
        }

        public bool RecalWithItemSum
        {
            get;
            set;
        }

        public bool IncludeUnPostVch
        {
            get;
            set;
        }

        /// <summary>
        /// 排除调整凭证
        /// </summary>
        public bool ExcludeAdjustVch
        {
            get;
            set;
        }

        public bool IncludeUnAuditEntry
        {
            get;
            set;
        }

        public bool IncludeUnAuditBill
        {
            get;
            set;
        }

        public bool AutoCalcWhenOpen
        {
            get;
            set;
        }

        /// <summary>
        /// 核算项目参数
        /// </summary>
        public List<FlexItemParam> FlexItemParamList
        {
            get;
            set;
        }

        /// <summary>
        /// Maps int keys to strings; starts as an empty dictionary, never null, on a fresh
        /// instance.
        /// </summary>
        public Dictionary<int, string> RecalSheetOrder
        {
            get;
            set;
        }

        public bool IsInitEnd
        {
            get;
            set;
        }

        public bool FLexFullMatch
        {
            get;
            set;
        }

        /// <summary>
        /// 含非核算性科目
        /// </summary>
        public bool IncludeNullFlex
        {
            get;
            set;
        }

        /// <summary>
        /// 穿透查询时根据明细科目查询
        /// </summary>
        public bool FetchDataFromDetailAcct
        {
            get;
            set;
        }

        /// <summary>
        /// 汇总基础资料下级期初期初明细表
        /// </summary>
        public bool UpdateParentByDspDetail
        {
            get;
            set;
        }

        /// <summary>
        /// 专门用于来自不同子系统（目前只用于：应收应付）的穿透查询，因为凭证都是来自同一个凭证表，不好区分，
        /// 所以加入该参数，来自不同子系统的穿透未来判断该按哪个子系统进行穿透
        /// </summary>
        public string SubSystemName
        {
            get;
            set;
        }

        public int FRptType
        {
            get;
            set;
        }

        /// <summary>
        /// ProfitCenterID starts at 0 and ProfitCenterNumber starts empty; the two are set
        /// independently.
        /// </summary>
        public long ProfitCenterID
        {
            get;
            set;
        }

        /// <summary>
        /// 工作表id(用于区分不同工作表获取不同的默认值)
        /// </summary>
        public string SheetId
        {
            get;
            set;
        }

        #region 预算属性 

        /// <summary>
        /// 方案ID
        /// </summary>
        public int SchemeId
        {
            get;
            set;
        }

        /// <summary>
        /// 周期类型
        /// </summary>
        public string CycleType
        {
            get;
            set;
        }

        /// <summary>
        /// 包含未审核报表
        /// </summary>
        public bool IncludeUnAuditReport
        {
            get;
            set;
        }

        /// <summary>
        /// 是否包含调整数据
        /// </summary>
        public bool IncludeAuditAdjustData
        {
            get;
            set;
        }

        /// <summary>
        /// 公式取数传入的组织列表
        /// </summary>
        public List<long> LstOrgId
        {
            get;
            set;
        }

        /// <summary>
        /// 组织类型
        /// </summary>
        [DefaultValue("ORG")]
        public string OrgType
        {
            get;
            set;
        }

        /// <summary>
        /// 管控规则
        /// </summary>
        [DefaultValue(0)]
        public int CtrlRule
        {
            // DefaultValueAttribute only records a default for designers and serializers and does
            // not assign the property, so CtrlRule and RptScheme start at 0 simply because int
            // does.
            get;
            set;
        }


        /// <summary>
        /// 编制类型
        /// </summary>
        [DefaultValue(0)]
        public int RptScheme
        {
            get;
            set;
        }

        /// <summary>
        /// 是否带管控规则过滤
        /// </summary>
        [DefaultValue(true)]
        public bool IsContainCtrlRuleFilter
        {
            get;
            set;
        }

        /// <summary>
        /// 是否包含辅助账项为空的取数
        /// </summary>
        [DefaultValue(false)]
        public bool IncludeNullBudgetValue
        {
            get;
            set;
        }

        #endregion


        /// <summary>
        /// 期末关账过滤
        /// </summary>
        [DefaultValue(false)]
        public bool IsCloseCalculate
        {
            // Starts false both from the constructor and from the int-free bool default, matching
            // the attribute.
            get;
            set;
        }
    }
}
