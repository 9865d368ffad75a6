/*
 * Holds the key names under which system profile values are stored and read. These values include
 * current year and period, the initialisation-complete flag and date, start and close dates per
 * module, lock and cost-library settings, and cost-calculation stop data. Several keys share one
 * string: the FA start date, current year and current period keys equal the general StartDate,
 * CurrentYear and CurrentPeriod keys. So a read or write through either name hits the same entry.
 * The two initial-rate keys end in '@', unlike all the others. Most members are const;
 * SHOWFORMPARAM, WRITETRACE and HSCLOSEACCTCHECKBILLCAL are static fields whose values are read at
 * run time.
 */
namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// Every member is static, so the class is only a namespace for names; an instance made through
    /// the public constructor carries no data.
    /// </summary>
    public class SystemProfileKeyConst
    {
        #region  公共参数

        /// <summary>
        ///当前会计年度
        /// </summary>
        public const string SYSTEMPROFILE_CURRENTYEAR = "CurrentYear";

        /// <summary>
        ///当前会计期间
        /// </summary>
        public const string SYSTEMPROFILE_CURRENTPERIOD = "CurrentPeriod";

        /// <summary>
        /// 初始化完成
        /// </summary>
        public const string SYSTEMPROFILE_CLOSEINIT = "IsEndInitial";

        /// <summary>
        /// 初始化完成日期
        /// </summary>
        public const string SYSTEMPROFILE_CLOSEINITDATE = "EndInitialDate";

        /// <summary>
        /// 科目初始余额汇率
        /// </summary>
        public const string SYSTEMPROFILE_INITBALEXCHANGERATE = "InitBalRate@";

        /// <summary>
        /// 往来业务初始余额汇率
        /// </summary>
        public const string SYSTEMPROFILE_INITCASHFLOWRATE = "InitCashflowRate@";

        /// <summary>
        /// 启用年度
        /// </summary>
        public const string SYSTEMPROFILE_ACCTBOOKSTARTYEAR = "StartYear";

        /// <summary>
        /// 启用期间
        /// </summary>
        public const string SYSTEMPROFILE_ACCTBOOKSTARTPERIOD = "StartPeriod";

        /// <summary>
        /// 启用日期
        /// </summary>
        public const string SYSTEMPROFILE_ACCTBOOKSTARTDATE = "StartDate";

        /// <summary>
        /// 应付启用日期
        /// </summary>
        public const string SYSTEMPROFILE_APSTARTDATE = "APStartDate";

        /// <summary>
        /// 应收启用日期
        /// </summary>
        public const string SYSTEMPROFILE_ARSTARTDATE = "ARStartDate";

        /// <summary>
        /// 应付结束日期
        /// </summary>
        public const string SYSTEMPROFILE_APCLOSEACCTENDDATE = "APCloseAcctEndDate";

        /// <summary>
        /// 应收结束日期
        /// </summary>
        public const string SYSTEMPROFILE_ARCLOSEACCTENDDATE = "ARCloseAcctEndDate";

        /// <summary>
        /// This lock date key has no module prefix, unlike the AP, AR and CN date keys.
        /// </summary>
        public const string SYSTEMPROFILE_LOCKACCOUNTDATE = "LockAccountDate";

        /// <summary>
        /// The CN keys cover start, un-start, close-end and close-start dates. CN is the only
        /// module here with both close start and close end keys.
        /// </summary>
        public const string SYSTEMPROFILE_CNSTARTDATE = "CNStartDate";

        public const string SYSTEMPROFILE_CNUNSTARTDATE = "CNUnStartDate";

        public const string SYSTEMPROFILE_CNCLOSEACCTDATE = "CNCloseAcctEndDate";

        public const string SYSTEMPROFILE_CNCLOSEACCTSTARTDATE = "CNCloseAcctStartDate";

        /// <summary>
        /// 应付当前年
        /// </summary>
        public const string SYSTEMPROFILE_APCURRENTYEAR = "APCurrentYear";
        /// <summary>
        /// 应付当前期间
        /// </summary>
        public const string SYSTEMPROFILE_APCURRENTPERIOD = "APCurrentPeriod";

        /// <summary>
        /// 应收当前年
        /// </summary>
        public const string SYSTEMPROFILE_ARCURRENTYEAR = "ARCurrentYear";
        /// <summary>
        /// 应收当前期间
        /// </summary>
        public const string SYSTEMPROFILE_ARCURRENTPERIOD = "ARCurrentPeriod";

        #endregion

        /// <summary>
        /// FASTARTDATE has the same value as SYSTEMPROFILE_ACCTBOOKSTARTDATE. FACLOSEACCTDATE uses
        /// the plain "EndDate", which no other key in this class shares.
        /// </summary>
        public const string SYSTEMPROFILE_FASTARTDATE = "StartDate";
        public const string SYSTEMPROFILE_FACLOSEACCTDATE = "EndDate";

        /// <summary>
        ///当前会计年度
        /// </summary>
        public const string SYSTEMPROFILE_FACURRENTYEAR = "CurrentYear";

        /// <summary>
        ///当前会计期间
        /// </summary>
        public const string SYSTEMPROFILE_FACURRENTPERIOD = "CurrentPeriod";

        /// <summary>
        /// InitialYear and InitialPeriod are separate strings from StartYear and StartPeriod, so
        /// they name different profile entries.
        /// </summary>
        public const string SYSTEMPROFILE_FAINITIALYEAR = "InitialYear";
        public const string SYSTEMPROFILE_FAINITIALPERIOD = "InitialPeriod";

        /// <summary>
        /// These two keys hold the date range of the current period, separate from the year and
        /// period numbers.
        /// </summary>
        public const string SYSTEMPROFILE_CURPERIODSTARTDATE = "CurrentPeriodStartDate";
        public const string SYSTEMPROFILE_CURPERIODENDDATE = "CurrentPeriodEndDate";

        public SystemProfileKeyConst()
        {
        }

        /// <summary>
        /// Being static readonly rather than const, this value is fixed once the type initialises
        /// but is not inlined into calling assemblies.
        /// </summary>
        public static readonly string SHOWFORMPARAM = "GL_ShowFormParam";

        /// <summary>
        /// 成本系统标识符
        /// </summary>
        public const string CB_ActivityCost = "ActivityCost";

        /// <summary>
        /// Constant names in this group match their values exactly, in upper case.
        /// </summary>
        public const string HSCLOSEOPENSTATUS = "HSCLOSEOPENSTATUS";

        /// <summary>
        /// This static field has no readonly, so any code in the process can reassign it, and the
        /// change is then visible to every later reader.
        /// </summary>
        public static string WRITETRACE = "WRITETRACE";

        /// <summary>
        /// Declared const, unlike WRITETRACE just above, so its value is inlined at compile time.
        /// </summary>
        public const string HSCALINGENAJDBYQTY = "HSCALINGENAJDBYQTY";

        //实现利得计算方式
        public const string SYSTEMPROFILE_ISREALIZEDMATCH = "IsRealizedMatch";

        //锁定科目
        public const string SYSTEMPROFILE_ISOPENCHECK = "IsOpenCheck";

        //成本日志记录时间间隔
        public const string SYSTEMPROFILE_INTERVALTIME = "INTERVALTIME";

        /// <summary>
        /// 启用成本库
        /// </summary>
        public const string SYSTEMPROFILE_ENABLECOSTLIBRARY = "EnableCostLibrary";

        /// <summary>
        /// 启用成本库年
        /// </summary>
        public const string SYSTEMPROFILE_ENABLECOSTLIBRARYYEAR = "EnableCostLibraryYear";
        /// <summary>
        /// 启用成本库期
        /// </summary>
        public const string SYSTEMPROFILE_ENABLECOSTLIBRARYPERIOD = "EnableCostLibraryPeriod";
        /// <summary>
        /// 关闭成本计算时间
        /// </summary>
        public const string SYSTEMPROFILE_STOPCBDATE = "STOPCBDATE";
        /// <summary>
        /// 关闭成本计算人
        /// </summary>
        public const string SYSTEMPROFILE_STOPCBMODIFIER = "STOPCBMODIFIER";

        /// <summary>
        /// Like WRITETRACE, this is a static field without readonly and can be reassigned at run
        /// time.
        /// </summary>
        public static string HSCLOSEACCTCHECKBILLCAL = "HSCLOSEACCTCHECKBILLCAL";
    }
}
