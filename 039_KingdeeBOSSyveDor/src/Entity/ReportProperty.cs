/*
 * Carries a report's header settings: identity, period, currency and amount unit, organisation,
 * account system and policy, control scope, profit centre, sheet list and budget fields. Its main
 * logic chooses the formula fetch parameters. It holds one report-level FormulaDefaultParams plus
 * an optional one per sheet id. AcctParameter returns the active sheet's own parameters when
 * present and the report-level ones otherwise. Set ActiveSheetId before reading AcctParameter to
 * get that sheet's settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.SyveDor.BusinessClass;

namespace Kingdee.BOS.SyveDor.Entity
{
    [Serializable]
    [HotUpdate]
    public class ReportProperty
    {
        private FormulaDefaultParams _acctParameter;
        /// <summary>
        /// Keyed by sheet id; it holds only the sheets given their own parameters through
        /// SetSheetFormulaDefaultParams.
        /// </summary>
        private Dictionary<string, FormulaDefaultParams> _dctSheetFormulaDefaultParams;

        /// <summary>
        /// Only the per-sheet dictionary is created here; SheetPropertyList, LstBudgetOrgId and the
        /// report-level parameters stay null until assigned.
        /// </summary>
        public ReportProperty()
        {
            _dctSheetFormulaDefaultParams = new Dictionary<string, FormulaDefaultParams>();
        }

        /// <summary>
        /// 报表ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 报表名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 报表类型
        /// </summary>
        public int ReportType { get; set; }

        /// <summary>
        /// 空白报表、样本报表
        /// </summary>
        public bool IsSample { get; set; }

        /// <summary>
        /// 报表周期
        /// </summary>
        public int Cycle { get; set; }

        /// <summary>
        /// 报表年
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// 报表期
        /// </summary>
        public int Period { get; set; }

        /// <summary>
        /// 报表日期
        /// </summary>
        public DateTime ReportDate { get; set; }


        /// <summary>
        /// 币别
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 币别编码
        /// </summary>
        public string CurrencyNumber { get; set; }

        /// <summary>
        /// 金额单位
        /// </summary>
        public long CurrencyUnitId { get; set; }

        /// <summary>
        /// 金额单位编码
        /// </summary>
        public string CurrencyUnitNumber { get; set; }

        /// <summary>
        /// 组织
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 组织编码
        /// </summary>
        public string OrgNumber { get; set; }




        /// <summary>
        /// 账簿
        /// </summary>
        public long AcctSystemId { get; set; }

        /// <summary>
        /// 账簿编码
        /// </summary>
        public string AcctSystemNumber { get; set; }

        /// <summary>
        /// 账簿类型
        /// </summary>
        public long AcctPolicyId { get; set; }

        /// <summary>
        /// 账簿类型编码
        /// </summary>
        public string AcctPolicyNumber { get; set; }



        /// <summary>
        /// 管控范围类型
        /// </summary>
        public long CRSocpeTypeId { get; set; }

        /// <summary>
        /// 管控范围类型编码
        /// </summary>
        public string CRSocpeTypeNumber { get; set; }


        /// <summary>
        /// 管控范围
        /// </summary>
        public long CRScopeId { get; set; }

        /// <summary>
        /// 管控范围编码
        /// </summary>
        public string CRScopeNumber { get; set; }


        /// <summary>
        /// 利润中心
        /// </summary>
        public long ProfitCenterId { get; set; }

        /// <summary>
        /// 利润中心
        /// </summary>
        public string ProfitCenterNumber { get; set; }



        /// <summary>
        /// 账簿编码
        /// </summary>
        public string DefaultAcctBookNumber { get; set; }

        /// <summary>
        /// 当前活动sheet的ID(用于公式取数的时候区分不同表的不同设置参数取数)
        /// </summary>
        public string ActiveSheetId { get; set; }
        /// <summary>
        /// 取数参数
        /// </summary>
        public FormulaDefaultParams AcctParameter
        {
            get
            {
                // With no active sheet (null, empty or blank) the report-level value is returned,
                // which is null if it was never set.
                if (string.IsNullOrWhiteSpace(ActiveSheetId))
                {
                    return _acctParameter;
                }

                // For example, ActiveSheetId "S2" with an entry for "S2" returns that entry; with
                // no entry, or a null one, it falls back to the report-level value.
                FormulaDefaultParams params1 = GetSheetFormulaDefaultParams(ActiveSheetId);
                if (params1 != null)
                {
                    return params1;
                }

                return _acctParameter;
            }

            // The setter changes only the report-level value; per-sheet entries are untouched, so
            // AcctParameter can still return a sheet's own parameters afterwards.
            set { _acctParameter = value; }
        }

        public void SetSheetFormulaDefaultParams(string sheetId, FormulaDefaultParams formulaDefaultParams)
        {
            // Indexer assignment replaces any earlier entry for the same id instead of throwing; a
            // null sheetId throws ArgumentNullException.
            _dctSheetFormulaDefaultParams[sheetId] = formulaDefaultParams;
        }

        public FormulaDefaultParams GetSheetFormulaDefaultParams(string sheetId)
        {
            FormulaDefaultParams retRefaultParams = null;
            // TryGetValue leaves the out value null when the id is missing; a null sheetId throws
            // ArgumentNullException.
            _dctSheetFormulaDefaultParams.TryGetValue(sheetId, out retRefaultParams);

            return retRefaultParams;
        }

        /// <summary>
        /// sheet清单
        /// </summary>
        public List<EKDSheetProperty> SheetPropertyList { get; set; }

        /// <summary>
        /// 方案ID
        /// </summary>
        public int SchemeId { get; set; }

        /// <summary>
        /// 周期类型
        /// </summary>
        public string CycleType { get; set; }

        /// <summary>
        /// 组织类型
        /// </summary>
        public string OrgType { get; set; }

        /// <summary>
        /// 预算组织
        /// </summary>
        public List<long> LstBudgetOrgId { get; set; }


        /// <summary>
        /// A single budget organisation id kept alongside the LstBudgetOrgId list; this class does
        /// not tie the two together.
        /// </summary>
        public long BudgetOrgId { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// DefaultValueAttribute only records a default for tools and serializers; the constructor
        /// does not set AmountDigits, PriceDigits or Sysmbol, so they hold whatever is assigned
        /// later.
        /// </summary>
        [DefaultValue(2)]
        public int AmountDigits { get; set; }

        [DefaultValue(2)]
        public int PriceDigits { get; set; }

        [DefaultValue("¥")]
        public string Sysmbol { get; set; }
    }
}
