/*
 * Supplies a report control that builds the localized window caption for a report and creates its
 * report object. GetReportCaption reads fields inherited from ReportCtl (type, book, organization,
 * number, name, period, currency and unit ids) and resolves each id to a display name through
 * helper lookups. Custom reports get a short caption. Other reports get a slash-joined caption,
 * and non-sample reports add a period-and-currency suffix.
 */
using System;
using System.Linq;
using System.Text;

using System.Windows.Forms;
using Kingdee.BOS.WinForm;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using System.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.WinForm.GARTEDORCommon;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    /// <summary>
    /// 报表控制类
    /// </summary>
    public class SoldeRelCtl : ReportCtl
    {
        /// <summary>
        /// Hands both contexts to ReportCtl; this class keeps no state of its own.
        /// </summary>
        public SoldeRelCtl(Kingdee.BOS.Context ctx, Kingdee.BOS.GARTEDORContext gartedorContext)
            : base(ctx, gartedorContext)
        {
        }

        /// <summary>
        /// 获取报表名称
        /// </summary>
        /// <returns></returns>
        public override string GetReportCaption()
        {
            StringBuilder strbCaption = new StringBuilder();
            // Custom reports return early with only the localized label, number, name and unit
            // name, giving "label/number/name(unit)". They skip book, organization and period
            // details.
            if (FRptType == GARTEDOREnums.enuReportType.Custom)
            {
                string strCurrUnitName = CurrUnitHelper.GetCurrUnitNameById(FCurrUnitID);
                strbCaption.AppendFormat("{3}/{0}/{1}({2})", FNumber, FName, strCurrUnitName, ResManager.LoadKDString("自定义报表", "002417030025469", SubSystemType.GARTEDOR));
                return strbCaption.ToString();
            }

            //所属账簿、核算维度.
            string strAcctTitle = "";
            StringBuilder strbParaName = new StringBuilder();
            string strAcctSystemNam = string.Empty;//账簿名称           
            string strOrgName = string.Empty;//组织名称

            strAcctSystemNam = AcctSystemHelper.GetAcctSystemNameByID(FAcctSystemId);
            strOrgName = OrganizationHelper.GetOrganizationNameById(FOrgId);
            if (FIsSample)
            {
                // Picks the title from two tests: sample versus real, and whether the report type
                // is one of the two operating income types. That gives four possible titles.
                if (FRptType == GARTEDOREnums.enuReportType.OperIncomeStmt || FRptType == GARTEDOREnums.enuReportType.OperIncomeStmtFlow)
                {
                    strAcctTitle = ResManager.LoadKDString("利润中心报表模板", "002417030026551", SubSystemType.GARTEDOR);
                }
                else
                {
                    strAcctTitle = ResManager.LoadKDString("报表模板", "002417030020339", SubSystemType.GARTEDOR);
                }
            }
            else
            {
                if (FRptType == GARTEDOREnums.enuReportType.OperIncomeStmt || FRptType == GARTEDOREnums.enuReportType.OperIncomeStmtFlow)
                {

                    strAcctTitle = ResManager.LoadKDString("利润中心报表", "002417030026552", SubSystemType.GARTEDOR);
                }
                else
                {
                    strAcctTitle = ResManager.LoadKDString("报表", "002417030020324", SubSystemType.GARTEDOR);
                }

                // Only non-sample reports look up cycle, currency and unit. For sample templates
                // strbParaName stays empty, so their caption ends at the report name.
                string strCycleName = CommonHelper.GetCycleNameByID(FCycleID);
                System.Data.DataTable dtCurrency = CurrencyHelper.GetCurrencyInfoById(FCurrencyID);
                // Expects the currency lookup to return at least one row. The first row's FNumber
                // and FName columns supply the currency code and name shown in parentheses.
                string strNumber = dtCurrency.Rows[0]["FNumber"].ToString();
                string strName = dtCurrency.Rows[0]["FName"].ToString();
                string strCurrUnitName = CurrUnitHelper.GetCurrUnitNameById(FCurrUnitID);

                //会计年度，会计期间，周期，币别，单位

                strbParaName.Append("-");
                // The suffix takes the form "-" + year + 年 + period + 期 + cycle name + "(" +
                // currency code + "." + currency name + "." + unit name + ")".
                strbParaName.Append(FYear.ToString());
                strbParaName.Append(ResManager.LoadKDString("年", "002417030022521", SubSystemType.GARTEDOR));
                strbParaName.Append(FPeriod.ToString());
                strbParaName.Append(ResManager.LoadKDString("期", "002417030022522", SubSystemType.GARTEDOR));
                strbParaName.Append(strCycleName);
                strbParaName.Append("(");
                strbParaName.Append(strNumber);
                strbParaName.Append(".");
                strbParaName.Append(strName);
                strbParaName.Append(".");
                strbParaName.Append(strCurrUnitName);
                strbParaName.Append(")");
            }

            // Title, book, organization, report number and name are trimmed before being joined
            // with "/", so padded values leave no spaces beside the separators.
            strbCaption.Append(strAcctTitle.Trim());//报表类别
            strbCaption.Append("/");
            strbCaption.Append(strAcctSystemNam.Trim());//账簿
            strbCaption.Append("/");
            strbCaption.Append(strOrgName.Trim());//核算维度

            // Uses the same type test as the title choice. For operating income reports it inserts
            // the profit center name between the organization and the report number.
            if (FRptType == GARTEDOREnums.enuReportType.OperIncomeStmt || FRptType == GARTEDOREnums.enuReportType.OperIncomeStmtFlow)
            {
                strbCaption.Append("/");
                strbCaption.Append(ProfitCenterHelper.GetProfitCenterNameByID(FProfitCenterId));
            }

            strbCaption.Append("/");
            strbCaption.Append(FNumber.Trim());//报表编号
            strbCaption.Append("/");
            strbCaption.Append(FName.Trim());//报表名称
            // The suffix is appended straight after the name with no slash between them.
            strbCaption.Append(strbParaName.ToString());

            return strbCaption.ToString();
        }

        /// <summary>
        /// 创建新的报表实例
        /// </summary>
        /// <returns></returns>
        public override EDalvaVia CreateNewEDalvaViaInstance()
        {
            // Factory override that gives the base control a KDSESoldeRel as its EDalvaVia report
            // object.
            EDalvaVia newReportInfo = new KDSESoldeRel();//create new ESoldeRel
            return newReportInfo;
        }

    }
}
