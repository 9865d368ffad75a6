using System.Collections.Generic;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass
{
    /// <summary>
    /// Parameters for filling formulas into cells: the book, currency, organization, unit and cycle
    /// apply to every entry in ListCellFormulaParams.
    /// </summary>
    public class CellFormulaFillInfo
    {
        /// <summary>
        /// 公式名
        /// </summary>
        public string FormulaName { get; set; }
        /// <summary>
        /// 核算账簿ID
        /// </summary>
        public long AcctBookID { get; set; }
        /// <summary>
        /// 账簿编码，用于前端
        /// </summary>
        public string AcctBookNumber { get; set; }
        /// <summary>
        /// 币别ID
        /// </summary>
        public long CurrencyID { get; set; }
        /// <summary>
        /// 币别编码，用于列名编写
        /// </summary>
        public string CurrencyNumber { get; set; }
        /// <summary>
        /// 核算组织ID
        /// </summary>
        public long OrgID { get; set; }
        /// <summary>
        /// Organization code, paired with OrgID the same way AcctBookNumber pairs with AcctBookID.
        /// </summary>
        public string OrgNumber { get; set; }
        /// <summary>
        /// 报表周期
        /// </summary>
        public Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuCycle RptCycle { get; set; }
        /// 报表单位ID
        public long CurrUnitID { get; set; }
        /// <summary>
        /// 报表单位编码
        /// </summary>
        public string CurrUnitNumber { get; set; }
        /// <summary>
        /// 调整选项
        /// </summary>
        public string AdjustOption { get; set; }
        /// <summary>
        /// 填充参数
        /// </summary>
        public List<CellFormulaParams> ListCellFormulaParams { get; set; }
    }
    /// <summary>
    /// One formula fill entry; the year and the start and end periods are plain integers with no
    /// range check here, so the caller keeps start no later than end.
    /// </summary>
    public class CellFormulaParams
    {
        /// <summary>
        /// 指标编码
        /// </summary>
        public string ItemDataTypeNumber { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public string FormulaDataType { get; set; }
        /// <summary>
        /// 年份参数
        /// </summary>
        public int FormulaYear { get; set; }
        /// <summary>
        /// 起始期间
        /// </summary>
        public int FormulaStartPeriod { get; set; }
        /// <summary>
        /// 结束期间
        /// </summary>
        public int FormulaEndPeriod { get; set; }
    }
}
