/*
 * Wraps a consolidation-system report so that its extra settings and its catalog caption can be
 * stored and shown. Six properties keep their values as text in named entries of the base report's
 * Names collection, keyed by each property's own name. InitFromEDalvaVia copies these values in
 * from a CREDalvaVia, and GetEDalvaVia writes them back onto the instance made by
 * CreateNewEDalvaViaInstance. GetReportCaption chooses a caption builder by FRptType. Each builder
 * joins labels looked up from query services and helpers with the report's number, name, year,
 * period, cycle, currency and amount unit.
 */
using System;
using System.Data;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using CRSampleModel = Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.CRSampleModel;
using enuReportType = Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuReportType;
using CommonHelper = Kingdee.BOS.WinForm.GARTEDORCommon.Helper.CommonHelper;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    /// <summary>
    /// 合并报表系统报表容器类
    /// </summary>
    public class CRReportCtl : ReportCtl
    {
        #region 初始化
        public CRReportCtl(Context ctx, GARTEDORContext gartedorContext)
            : base(ctx, gartedorContext)
        {
        }

        #endregion 初始化

        #region 字段属性

        /// <summary>
        /// 合并报表模板ID
        /// </summary>
        public long FCRSampleTypeId
        {
            get
            {
                // An empty entry reads as -1, and any other text is parsed as a long. The setter
                // stores the decimal text, so a value round-trips. For example, setting 15 stores
                // "15", and the getter then returns 15.
                return Names["FCRSampleTypeId", true].RefersTo == "" ? -1 : 
                    Convert.ToInt64(Names["FCRSampleTypeId", true].RefersTo);
            }
            set
            {
                Names["FCRSampleTypeId", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 单户样表展示模式
        /// </summary>
        public CRSampleModel FSampleModel
        {
            get
            {
                // The enum is stored as its integer text. An empty entry falls back to
                // CRSampleModel.单户折叠, and any other text is cast from Convert.ToInt32 without
                // checking that it is a defined member.
                return Names["FSampleModel", true].RefersTo == "" ? CRSampleModel.单户折叠 :
                    (CRSampleModel)Convert.ToInt32(Names["FSampleModel", true].RefersTo);
            }
            set
            {
                Names["FSampleModel", true].RefersTo = ((int)value).ToString();
            }
        }

        /// <summary>
        /// Caches the result of the FScopeTypeNumber lookup. It starts empty, so the first read
        /// always queries ScopeTypeHelper.
        /// </summary>
        private string strScopeTypeNumber = "";
        /// <summary>
        /// 合并范围类型 ID
        /// </summary>
        public long FScopeTypeId
        {
            get
            {
                return Names["FScopeTypeId", true].RefersTo == "" ? -1 :
                    Convert.ToInt64(Names["FScopeTypeId", true].RefersTo);
            }
            set
            {
                Names["FScopeTypeId", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 合并范围类型 编码
        /// </summary>
        public string FScopeTypeNumber
        {
            get
            {
                // The value is looked up again only while the cache is blank. Once a non-blank
                // number has been cached, it is returned without another lookup, even if
                // FScopeTypeId is later set.
                if (string.IsNullOrWhiteSpace(strScopeTypeNumber))
                {
                    strScopeTypeNumber = ScopeTypeHelper.GetScopeTypeNumberById(FScopeTypeId);
                }

                return strScopeTypeNumber;
            }
        }

        /// <summary>
        /// 合并范围
        /// </summary>
        public long FScopeId
        {
            get
            {
                return Names["FScopeId", true].RefersTo == "" ? -1 :
                    Convert.ToInt64(Names["FScopeId", true].RefersTo);
            }
            set
            {
                Names["FScopeId", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 报表状态
        /// </summary>
        public string FReportStatus
        {
            get
            {
                // Unlike the numeric properties, the raw entry text is returned with no default or
                // conversion.
                return Names["FReportStatus", true].RefersTo;
            }
            set
            {
                Names["FReportStatus", true].RefersTo = value;
            }
        }

        /// <summary>
        /// 是否支持调整备查簿
        /// </summary>
        public bool FIsAdjustBackup
        {
            get
            {
                // Null, empty or whitespace text reads as false. Otherwise Convert.ToBoolean
                // parses it, and the "True"/"False" text written by the setter parses back to the
                // same value.
                return ObjectUtils.IsNullOrEmptyOrWhiteSpace(Names["FIsAdjustBackup", true].RefersTo) ? false :
                    Convert.ToBoolean(Names["FIsAdjustBackup", true].RefersTo);
            }
            set
            {
                Names["FIsAdjustBackup", true].RefersTo = value.ToString();
            }
        }

        #endregion 字段属性

        #region 父类方法 - 实现目录结构展示

        #region 实例化后加载

        /// <summary>
        /// 初始化报表内容
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="report"></param>
        public override void InitFromEDalvaVia(Context ctx, EDalvaVia report)
        {
            // The base class loads its own state first. The cast then requires the report to be a
            // CREDalvaVia, otherwise it throws InvalidCastException.
            base.InitFromEDalvaVia(ctx, report);
            CREDalvaVia crReport = (CREDalvaVia)report;
            // Each assignment goes through the property setter, so the value is written as text
            // into the matching Names entry.
            FCRSampleTypeId = crReport.FCRSampleTypeId;
            FSampleModel = crReport.FSampleModel;
            FScopeTypeId = crReport.FScopeTypeId;
            FScopeId = crReport.FScopeId;
            FReportStatus = crReport.FReportStatus;
            FIsAdjustBackup = crReport.FIsAdjustBackup;
        }

        /// <summary>
        /// 获取当前报表内容
        /// </summary>
        /// <returns></returns>
        public override EDalvaVia GetEDalvaVia()
        {
            // This cast relies on the base creating its instance through
            // CreateNewEDalvaViaInstance, which returns a CREDalvaVia here.
            CREDalvaVia report = (CREDalvaVia)base.GetEDalvaVia();
            report.FCRSampleTypeId = FCRSampleTypeId;
            report.FSampleModel = FSampleModel;
            report.FScopeTypeId = FScopeTypeId;
            report.FScopeId = FScopeId;
            report.FReportStatus = FReportStatus;
            report.FIsAdjustBackup = FIsAdjustBackup;
            return report;
        }

        /// <summary>
        /// The base uses this factory to create the instance it fills, and this override makes that
        /// instance a CREDalvaVia carrying the six consolidation fields.
        /// </summary>
        public override EDalvaVia CreateNewEDalvaViaInstance()
        {
            return new CREDalvaVia();
        }
        #endregion 实例化后加载

        #region 目录结构

        public override string GetReportCaption()
        {
            // This localized default is kept for CRInvest, CRIntegrates and any type not listed
            // below.
            string caption = ResManager.LoadKDString("合并报表系统", "002417030020317", SubSystemType.FIN);
            switch (FRptType)
            {
                case enuReportType.CRSingleSample:
                    caption = GetSingleSampleCaption();
                    break;
                // Three sample and template types share one builder, which then picks its prefix
                // label by FRptType.
                case enuReportType.CRConsdtSamp:
                case enuReportType.CRConsdtReport:
                case enuReportType.CRConsdtSystem:
                    caption = GetCRConsolidatedSampleCaption();
                    break;
                case enuReportType.CREliminationSample:
                    caption = GetCREliminationSampleCaption();
                    break;
                // The three single-report types share GetSingleReportCaption and differ only in
                // the prefix label passed in.
                case enuReportType.CRAdjust:            // 合并系统报表 - 调整系统报表
                    caption = GetSingleReportCaption(ResManager.LoadKDString("调整报表", "002417030020318", SubSystemType.FIN));
                    break;
                case enuReportType.CRSingue:            // 合并系统报表-个别报表
                    caption = GetSingleReportCaption(ResManager.LoadKDString("个别报表", "002417030026311", SubSystemType.FIN));
                    break;
                case enuReportType.CREliminate:            // 合并系统报表-抵销报表
                    caption = GetSingleReportCaption(ResManager.LoadKDString("抵销报表", "002417030026312", SubSystemType.FIN));
                    break;
                case enuReportType.CRWorkSheet:         // 合并系统报表-工作底稿
                case enuReportType.CRConsolidated:      // 合并系统报表-汇总报表
                case enuReportType.CRMergeSystem:      // 合并系统报表 - 合并报表
                    caption = GetConsolidatedReportCaption();
                    break;
                case enuReportType.CRInvest:            // 合并系统报表-投资参考报表
                case enuReportType.CRIntegrates:        // 合并系统报表-一体化报表
                default:
                    break;
            }

            return caption;
        }

        /// <summary>
        /// 取得合并报表system的目录说明 - 个别报表模板
        /// </summary>
        /// <returns></returns>
        private string GetSingleSampleCaption()
        {
            // The query returns the sample type row whose FID equals FCRSampleTypeId. With the -1
            // default, a matching row is expected to be absent, and the label stays at its
            // fallback.
            DynamicObjectCollection dyVoucherGroup = CommonHelper.GetDyCollectionWithQueryService("CR_SingleRptSmpType", "FID,FName",
                                                string.Format("FID={0}", FCRSampleTypeId));

            // This localized fallback label is used when the query returns nothing, or when the
            // first row's FName is blank.
            string strCr_SingleSmpType = ResManager.LoadKDString("全部", "002417030020319", SubSystemType.FIN);

            if ((dyVoucherGroup != null) && dyVoucherGroup.Count > 0 &&
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyVoucherGroup[0]["FName"]))
            {
                strCr_SingleSmpType = dyVoucherGroup[0]["FName"].ToString();
            }

            // The localized format string fills three slots in order: the sample type label, the
            // report number and the report name.
            return string.Format(ResManager.LoadKDString("个别报表模板/{0}/{1}/{2}", "002417030020320", SubSystemType.FIN),
                strCr_SingleSmpType, FNumber, FName);
        }

        /// <summary>
        /// 获取合并报表工作底稿说明
        /// </summary>
        /// <returns></returns>
        private string GetCRConsolidatedSampleCaption()
        {
            DynamicObjectCollection dyVoucherGroup = CommonHelper.GetDyCollectionWithQueryService("CR_ConsdtRptSmpType", "FID,FName",
                                    string.Format("FID={0}", FCRSampleTypeId));

            string strCr_ConsdtSmpType = ResManager.LoadKDString("全部", "002417030020319", SubSystemType.FIN);

            if ((dyVoucherGroup != null) && dyVoucherGroup.Count > 0 &&
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyVoucherGroup[0]["FName"]))
            {
                strCr_ConsdtSmpType = dyVoucherGroup[0]["FName"].ToString();
            }

            // The default prefix matches the CRConsdtReport case, so any type outside the three
            // listed cases still gets the consolidated template prefix.
            string fix = ResManager.LoadKDString("合并报表模板", "002417030020321", SubSystemType.FIN);
            switch (this.FRptType)
            {
                case enuReportType.CRConsdtReport:
                    fix = ResManager.LoadKDString("合并报表模板", "002417030020321", SubSystemType.FIN);
                    break;
                case enuReportType.CRConsdtSamp:
                    fix = ResManager.LoadKDString("汇总报表模板", "002417030020322", SubSystemType.FIN);
                    break;
                case enuReportType.CRConsdtSystem:
                    fix = ResManager.LoadKDString("工作底稿模板", "002417030020323", SubSystemType.FIN);
                    break;
            }

            // The result has four slash-separated parts. For example, with no sample type row, the
            // part after the prefix is the fallback label.
            return string.Format("{0}/{1}/{2}/{3}", fix, strCr_ConsdtSmpType, FNumber, FName);
        }

        /// <summary>
        /// 单个报表名称
        /// </summary>
        /// <param name="strPrefix">前缀</param>
        /// <returns></returns>
        private string GetSingleReportCaption(string strPrefix = "###")
        {
            // "###" is the default value for the parameter and means no prefix was passed. In that
            // case the generic localized report label is used instead.
            if (strPrefix == "###")
            {
                strPrefix = ResManager.LoadKDString("报表", "002417030020324", SubSystemType.FIN);
            }

            // 组织拼接字符串
            StringBuilder sb = new StringBuilder();
            StringBuilder sbSub = new StringBuilder();

            // 获取相关信息
            string strAcctSysNumber = AcctSystemHelper.GetAcctSystemNameByID(FAcctSystemId);

            string strOrg = OrganizationHelper.GetOrganizationNameById(FOrgId);

            string strCycleName = CommonHelper.GetCycleNameByID(FCycleID);

            DataTable dtCurInfo = CurrencyHelper.GetCurrencyInfoById(FCurrencyID);
            // When the currency table has no rows, both the currency number and name become empty.
            // The tail then still keeps its separators: with unit name U, it becomes "(..U)".
            string strCurrency = dtCurInfo.Rows.Count > 0 ? Convert.ToString(dtCurInfo.Rows[0]["FNumber"]) : string.Empty;
            string strCurrencyName = dtCurInfo.Rows.Count > 0 ? Convert.ToString(dtCurInfo.Rows[0]["FName"]) : string.Empty;

            string strCurrUnitName = CurrUnitHelper.GetCurrUnitNameById(FCurrUnitID);


            // 年期信息
            sbSub.Append("-");
            sbSub.Append(FYear.ToString());
            sbSub.Append(ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN));

            sbSub.Append(FPeriod.ToString());
            sbSub.Append(ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN));

            // 账簿类型
            sbSub.Append(strCycleName);

            // 币别 币种名称.金额单位
            sbSub.Append("(");
            sbSub.Append(strCurrency);
            sbSub.Append(".");

            sbSub.Append(strCurrencyName);
            sbSub.Append(".");

            sbSub.Append(strCurrUnitName);
            sbSub.Append(")");

            // The head is prefix/account system/organization/number/name, each part trimmed. The
            // suffix is appended directly, with no separator, because it already starts with "-".
            sb.Append(strPrefix.Trim());
            sb.Append("/");
            sb.Append(strAcctSysNumber.Trim());
            sb.Append("/");
            sb.Append(strOrg.Trim());
            sb.Append("/");
            sb.Append(FNumber.Trim());
            sb.Append("/");
            sb.Append(FName.Trim());
            sb.Append(sbSub.ToString());


            return sb.ToString();
        }

        /// <summary>
        /// 合并系统报表 名称
        /// </summary>
        /// <returns></returns>
        private string GetConsolidatedReportCaption()
        {
            // 组织拼接字符串
            StringBuilder sb = new StringBuilder();
            StringBuilder sbSub = new StringBuilder();
            // This stays empty for any type other than the three cases below. GetReportCaption
            // only calls this method for those three types.
            string fix = "";
            switch (this.FRptType)
            {
                case enuReportType.CRWorkSheet:
                    fix = ResManager.LoadKDString("工作底稿", "002417030020325", SubSystemType.FIN);
                    break;
                case enuReportType.CRConsolidated:
                    fix = ResManager.LoadKDString("汇总报表", "002417030020326", SubSystemType.FIN);
                    break;
                case enuReportType.CRMergeSystem:
                    fix = ResManager.LoadKDString("合并报表", "002417030020327", SubSystemType.FIN);
                    break;
            }

            // 获取相关信息
            string strCycleName = CommonHelper.GetCycleNameByID(FCycleID);

            DataTable dtCurInfo = CurrencyHelper.GetCurrencyInfoById(FCurrencyID);
            string strCurrency = dtCurInfo.Rows.Count > 0 ? Convert.ToString(dtCurInfo.Rows[0]["FNumber"]) : string.Empty;
            string strCurrencyName = dtCurInfo.Rows.Count > 0 ? Convert.ToString(dtCurInfo.Rows[0]["FName"]) : string.Empty;

            string strCurrUnitName = CurrUnitHelper.GetCurrUnitNameById(FCurrUnitID);


            // 年期信息
            sbSub.Append("-");
            sbSub.Append(FYear.ToString());
            sbSub.Append(ResManager.LoadKDString("年", "002417030022521", SubSystemType.FIN));

            sbSub.Append(FPeriod.ToString());
            sbSub.Append(ResManager.LoadKDString("期", "002417030022522", SubSystemType.FIN));

            // 账簿类型
            sbSub.Append(strCycleName);

            // 币别 币种名称.金额单位
            sbSub.Append("(");
            sbSub.Append(strCurrency);
            sbSub.Append(".");

            sbSub.Append(strCurrencyName);
            sbSub.Append(".");

            sbSub.Append(strCurrUnitName);
            sbSub.Append(")");

            // This uses the same suffix layout as GetSingleReportCaption, but the head has only
            // three parts: prefix/number/name. The account system and organization are left out.
            sb.Append(fix.Trim());
            sb.Append("/");
            sb.Append(FNumber.Trim());
            sb.Append("/");
            sb.Append(FName.Trim());
            sb.Append(sbSub.ToString());


            return sb.ToString();
        }
        /// <summary>
        /// 取得抵消报表模板的目录说明
        /// </summary>
        /// <returns></returns>
        private string GetCREliminationSampleCaption()
        {
            // The method follows the same lookup-and-fallback pattern as the other template
            // captions, but it queries the elimination sample type table.
            DynamicObjectCollection doElmnSampleType = CommonHelper.GetDyCollectionWithQueryService("CR_EliminationSmpType", "FID,FName",
                string.Format("FID={0}", FCRSampleTypeId));

            string strCr_ElimSmpType = ResManager.LoadKDString("全部", "002417030020319", SubSystemType.FIN);

            if ((doElmnSampleType != null) && doElmnSampleType.Count > 0 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(doElmnSampleType[0]["FName"]))
            {
                strCr_ElimSmpType = doElmnSampleType[0]["FName"].ToString();
            }

            return string.Format(ResManager.LoadKDString("抵消表模板/{0}/{1}/{2}", "002417030020328", SubSystemType.FIN),
                strCr_ElimSmpType, FNumber, FName);
        }
        #endregion 目录结构

        #endregion 父类方法 - 实现目录结构展示
    }
}
