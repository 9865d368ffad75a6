using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.Object.BizVoucher;
using IxbeNo.FIN.Core.Object.GL;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// Scheme-level wrapper holding the selected books plus the jump source, log type and record
    /// id.
    /// </summary>
    [Serializable]
    public class BizVchMakeSchemeInfor
    {
        public List<VchSelectBookInfor> SelectBooks { get; set; }

        public BizVchMakeSchemeInfor()
        {
            // The list is created up front so callers can add books without a null check.
            // JumpFromWhere defaults to No.
            SelectBooks = new List<VchSelectBookInfor>();
            JumpFromWhere = JumpFromWhere.No;
        }

        public JumpFromWhere JumpFromWhere { get; set; }

        public LogType LogType { get; set; }

        public string RecordId { get; set; }
    }

    /// <summary>
    /// 生成业务凭证方案排序筛选中【筛选】的参数类
    /// </summary>
    [Serializable]
    public class BizVchTplFilter
    {
        public BizVchTplFilter()
        {
            // Every string starts empty rather than null, so string checks on a new filter do not
            // throw.
            Id = "";
            FilterSetting = "";
            FilterString = "";
            SelectEntitis = "";
            CustomFilterSetting = "";
            // 生成业务凭证筛选中数据外持久化加上这个属性，默认空也不会影响其它业务
            DataRuleFormId = "";
        }


        [SimpleProperty]
        public string Id { get; set; }

        [SimpleProperty]
        public string FilterString { get; set; }

        [SimpleProperty]
        public string SelectEntitis { get; set; }

        [SimpleProperty]
        public string FilterSetting { get; set; }

        // 生成业务凭证筛选中的数据来源，如果有暂时序列化，无则给空 
        public string DataRuleFormId { get; set; }

        [SimpleProperty]
        public string CustomFilterSetting { get; set; }

        public DynamicObject CustomFilterObject { get; set; }

        /// <summary>
        /// Counts as empty for a null filter, for a blank Id, or when there is neither a filter
        /// string nor a custom filter object. A blank Id makes it empty even if filter conditions
        /// exist.
        /// </summary>
        public static bool IsEmpty(BizVchTplFilter rule)
        {
            if (rule == null)
            {
                return true;
            }
            if (StringUtils.IsEmpty(rule.Id))
            {
                return true;
            }
            // Either a filter string or a CustomFilterObject on its own is enough to make the
            // filter non-empty.
            if (StringUtils.IsEmpty(rule.FilterString) && rule.CustomFilterObject == null)
            {
                return true;
            }
            return false;
        }
    }

    [Serializable]
    public class MakeGlIniBalanceInfor
    {
        public MakeGlIniBalanceInfor()
        {
            // The list is created in the constructor so callers can append filters directly.
            Filter = new List<MakeGLIniBalanceFilterInfo>();
        }
        public List<MakeGLIniBalanceFilterInfo> Filter { get; set; }
    }

    /// <summary>
    /// 总账结转凭证过滤参数
    /// </summary>
    [Serializable]
    public class MakeGLIniBalanceFilterInfo
    {
        public MakeGLIniBalanceFilterInfo()
        {
            // All three lists start empty, not null.
            BookIds = new List<long>();
            AcctIds = new List<long>();
            SystemIds = new List<string>();
        }
        //账簿ID
        public List<long> BookIds { get; set; }
        //科目ID
        public List<long> AcctIds { get; set; }
        //系统ID 如 供应链，应收，应付等
        public List<string> SystemIds { get; set; }
    }

    /// <summary>
    /// 生成供应链凭证必要参数封装对象
    /// </summary>
    [Serializable]
    public class MakeIniBizVchParaInfor
    {
        public MakeIniBizVchParaInfor()
        {
            // A book object is created up front, and SystemID starts empty rather than null.
            SelectBook = new VchSelectBookInfor();
            SystemID = "";
        }

        public VchSelectBookInfor SelectBook { get; set; }

        public string SystemID { get; set; }
    }

    /// <summary>
    /// 会计科目里包含的FactorKey和FactorValue
    /// </summary>
    [Serializable]
    public class VchTemplateAcctFactorInfor
    {
        public VchTemplateAcctFactorInfor()
        {
            // Both values start empty rather than null.
            FactorKey = "";
            FactorValue = "";
        }
        /// <summary>
        /// 核算项目Key
        /// </summary>
        public string FactorKey { get; set; }

        /// <summary>
        /// 核算项目Value
        /// </summary>
        public string FactorValue { get; set; }
    }

    /// <summary>
    /// 凭证业务账簿信息
    /// </summary>
    [Serializable]
    public class VchSelectBookInfor
    {
        /// <summary>
        /// 账簿ID
        /// </summary>
        public long BookID { get; set; }
        /// <summary>
        /// 常规核算科目分配
        /// </summary>
        public Dictionary<long, long> DctDistributeAccountId { get; set; }

        /// <summary>
        /// 核算科目分配类型
        /// </summary>
        public IxbeNo.FIN.Core.Object.GL.AccountDistTypeObject AcctDistTypeObject { get; set; }
        /// <summary>
        /// 账簿名称
        /// </summary>
        public string BookName { get; set; }
        /// <summary>
        /// 会计体系ID
        /// </summary>
        public long AcctSystemID { get; set; }

        /// <summary>
        /// 账簿组织Id
        /// </summary>
        public long AcctOrgID { get; set; }

        /// <summary>
        /// 账簿组织Name
        /// </summary>
        public string AcctOrgName { get; set; }
        /// <summary>
        /// 核算组织列表
        /// </summary>
        public List<long> AcctSubOrgID { get; set; }
        /// <summary>
        /// 科目表ID
        /// </summary>
        public long AccountTableID { get; set; }
        /// <summary>
        /// 当前年
        /// </summary>
        public int CurrentYear { get; set; }
        /// <summary>
        /// 当前期
        /// </summary>
        public int CurrentPeriod { get; set; }
        /// <summary>
        /// 期间
        /// </summary>
        public string Period { get; set; }
        /// <summary>
        /// 会计年度
        /// </summary>
        public int SelectYear
        {
            // Period is read as "year.period". With no text or no '.', this returns 0. Example:
            // "2023.7" gives 2023. Convert.ToInt32 throws when the text before the first '.' is
            // not a number.
            get
            {
                if (string.IsNullOrWhiteSpace(Period))
                {
                    return 0;
                }
                if (this.Period.IndexOf('.') < 0)
                {
                    return 0;
                }
                string[] strArray = this.Period.Split('.');
                return Convert.ToInt32(strArray[0]);
            }
        }
        /// <summary>
        /// 会计期间
        /// </summary>
        public int SelectPeriod
        {
            // Takes the part after the first '.'. Example: "2023.7" gives 7, and "2023." gives 0
            // because Convert.ToInt32 turns an empty string into 0. In "2023.7.1" the trailing
            // ".1" is ignored.
            get
            {
                if (string.IsNullOrWhiteSpace(Period))
                {
                    return 0;
                }
                if (this.Period.IndexOf('.') < 0)
                {
                    return 0;
                }
                string[] strArray = this.Period.Split('.');
                return Convert.ToInt32(strArray[1]);
            }
        }
        /// <summary>
        /// 业务起始日期，用于供应链按日生成凭证
        /// </summary>
        public DateTime SelectDateStart { get; set; }
        /// <summary>
        /// 业务结束日期，用于供应链按日生成凭证
        /// </summary>
        public DateTime SelectDateEnd { get; set; }
        /// <summary>
        /// 前台存放过账过年反执行期间
        /// </summary>
        public List<string> PrePeriod { get; set; }

        /// <summary>
        /// 核算期间类型
        /// </summary>
        public long AcctBookCalID { get; set; }

        /// <summary>
        /// 核算期间集合
        /// </summary>
        public DynamicObjectCollection AcctBookCalPeriods { get; set; }

        /// <summary>
        /// 主账簿结算币别
        /// </summary>
        public long MainBookCyForID { get; set; }
        /// <summary>
        /// 账簿汇率类型
        /// </summary>
        public long FBookRateTypeID { get; set; }
        /// <summary>
        /// 结算币别
        /// </summary>
        public long CyForID { get; set; }

        /// <summary>
        /// 起始年
        /// </summary>
        public int FStartYear { get; set; }
        /// <summary>
        /// 起始会计期间
        /// </summary>
        public int FStartPeriod { get; set; }
        /// <summary>
        ///是否截止结转
        /// </summary>
        public bool FEndIni { get; set; }
        /// <summary>
        /// 差异金额（下限）
        /// </summary>
        public decimal DiffFrom { get; set; }
        /// <summary>
        /// 差异金额（上限）
        /// </summary>
        public decimal FDiffTo { get; set; }
        /// <summary>
        /// 差异调整方式
        /// </summary>
      public string DiffAdjustType { get; set; }

        /// <summary>
        /// 差异调整科目（SubSystemID = BD_ACCOUNT）
        /// </summary>
        public long DiffAccountID { get; set; }
        /// <summary>
        /// 凭证分录生成合并
        /// </summary>
        public bool IsVchEntryMerge { get; set; }
        /// <summary>
        /// 合并时忽略组织分录改为【不忽略费用项目分录】以及【按所属部门合并分录】和【按对方按单】
        /// </summary>
        public bool UnionIgnoreExp { get; set; }
        /// <summary>
        /// 合并时是否合并单价
        /// </summary>
        public bool UnitPriceMerge { get; set; }
        /// <summary>
        /// 费用类型（不忽略）&&（忽略,费用项目科目确认，按费用项目合并）
        /// </summary>
        public string ExpUnionType { get; set; }

       
        /// <summary>
        /// 费用类型(忽略,报表取值科目确认,按报表科目合并)
        /// </summary>
        public string ConstExp { get; set; }

        /// <summary>
        /// 是否按核算项目价值量确认
        /// </summary>
        public bool IsCategoryValue { get; set; }

        /// <summary>
        /// 核算项目价值量是否单独确认
        /// 暂只处理工序自制执行的单独确认
        /// </summary>
        public bool IsFactorCategoryValue { get; set; }

        /// <summary>
        /// 排序方式,当前只支持单据内码排序
        /// </summary>
        public string VchSort { get; set; }

        /// <summary>
        /// 分录排序方式
        /// </summary>
        public string VchEntrySort { get; set; }

        /// <summary>
        /// 按照关键项目分组
        /// </summary>
        public bool IsDiffUnitGrp { get; set; }
        /// <summary>
        /// 数量单价可以为空
        /// </summary>
        public bool IsPriceQtyNullable { get; set; }
        /// <summary>
        /// 忽略汇率合并（跟合并有关 实际归集时不忽略汇率）
        /// </summary>
        public bool UnionIgnoreRate {
            // Read-only mirror of RateDiffUnion, so setting RateDiffUnion also changes this value.
            get { return RateDiffUnion; }
        }

        /// <summary>
        /// 汇率一致，合并（跟归集有关 就算凭证生成合并建议忽略了汇率，在内部方法details使用此属性时 还是需要区分汇率的）
        /// </summary>
        public bool RateDiffUnion { get; set; }

        /// <summary>
        /// 业务交易账簿基础资料是否选择【是】生成供应链期初凭证
        /// </summary>
        public bool IsMakeIniBizVoucher { get; set; }


        #region 侧账
        /// <summary>
        /// 侧账会计政策 -> 用于币别与汇率类型
        /// </summary>
        public long AcctPolicyID { get; set; }

        /// <summary>
        /// 侧账结算币别
        /// </summary>
        public long AcctPolicyCyID { get; set; }

        /// <summary>
        /// 侧账汇率类型
        /// </summary>
        public long AcctPolicyRateTypeID { get; set; }

        /// <summary>
        /// 主账会计政策
        /// </summary>
        public long MainPolicyID { get; set; }

        /// <summary>
        /// 主账币别
        /// </summary>
        public long MainPolicyCyID { get; set; }

        /// <summary>
        /// 主账汇率类型
        /// </summary>
        public long MainPolicyRateTypeID { get; set; }

        #endregion

        #region BOTP
        /// <summary>
        /// 是否选中覆盖明细账凭证
        /// </summary>
        public bool CoverMakeGlVch { get; set; }

        /// <summary>
        /// 生成业务凭证的类型 NEW重新生成&tryagain重试&cover覆盖
        /// </summary>
        public string GenerateType { get; set; }

        /// <summary>
        /// 明细账生成凭证事物标识
        /// </summary>
        public string TransactionID { get; set; }

        /// <summary>
        /// 应付业务类型
        /// </summary>
        public string APFinType { get; set; }

        /// <summary>
        /// 应收业务类型
        /// </summary>
        public string ARFinType { get; set; }
        #endregion

        /// <summary>
        /// 暂估类型为零成本时
        /// </summary>
        public bool HSCostZeroType { get; set; }

        /// <summary>
        /// 生成凭证的单据内码(非必填，传空则不按照内码筛选,存货核算只支持按开始月份先进先出)
        /// </summary>
        public List<VchSelectSourceBillInfor> SelectSourceBills { get; set; }

        /// <summary>
        /// 内码按照顺序还是倒叙传入
        /// </summary>
        public bool NeedCheckSelectBillID { get; set; }

        public VchSelectBookInfor()
        {
            // SelectSourceBills starts as an empty list, which means no bill-id filter is applied.
            // DctDistributeAccountId, AcctSubOrgID, PrePeriod and MergeScheme are not created here
            // and stay null until assigned.
            SelectSourceBills = new List<VchSelectSourceBillInfor>();
            NeedCheckSelectBillID = false;
        }

		/// <summary>
        /// 是否自动生成红冲凭证
        /// </summary>
        public bool IsAutoCoverExBizVch { get; set; }

        /// <summary>
        /// 是否自动生成蓝字凭证
        /// </summary>
        public bool IsAutoCoverBizVch { get; set; }

        /// <summary>
        /// 委外加工单，委外订单默认物料费用科目ID
        /// </summary>
        public long DefaultMaterialExpenseID { get; set; }

        /// <summary>
        /// 成本域维度ID
        /// </summary>
        public long HSDimensionID { get; set; }

        /// <summary>
        /// 零成本启用日期后不能反启用
        /// </summary>
        public bool HSZeroCostAllowClose { get; set; }


        /// <summary>
        /// 单据业类型默认凭证类型ID
        /// </summary>
        public long DefaultVoucherTypeID { get; set; }

        /// <summary>
        /// 合并参数
        /// </summary>
        public MergeBuildVchSchemeInfo MergeScheme { get; set; }

      /// <summary>
      /// 供应链凭证方案【生成业务凭证规则：按笔数 || 按汇总】
      /// </summary>
      public string VchGenertaeResultType { get; set; }

        /// <summary>
        /// 是否按成本分解	
        /// </summary>
        public bool IsHSCalByExpItem { get; set; }

        /// <summary>
        /// 摘要是否为空
        /// </summary>
        public bool IsExplanationNull { get; set; }
        /// <summary>
        /// 是否自动指定现金流量
        /// </summary>
        public bool IsAutoCashFlow { get; set; }
        /// <summary>
        /// 现金流量计算类型
        /// </summary>
        public string StrCFAllocateType { get; set; }
        /// <summary>
        /// 总账成功&失败全部不生成 
        /// </summary>
        public bool IsSumFailureNoBuild { get; set; }

        /// <summary>
        /// 零金额是否生成业务凭证
        /// </summary>
        public bool IsZeroBuildBizVch { get; set; }

        /// <summary>
        /// 组织不一致
        /// </summary>
        public bool IsNotCheckOrg { get; set; }
        /// <summary>
        /// 借贷科目相同，金额相加
        /// </summary>
        public bool IsDebitCreditMerge { get; set; }
    }
}
