/*
 * Plain data contracts for receivable-risk features: company risk scores and detail pages,
 * bad-debt model settings, collection tasks with their records and attachments, the forecast home
 * page, payment monitoring, and organization and currency pick lists. Almost all members are
 * unchecked auto-properties, so values pass through exactly as assigned or deserialized. The only
 * logic is in ForecastInfoRequest, whose getters replace non-positive ids and pages and blank
 * currency text with fallbacks. Four constructors also pre-fill nested objects, collections and
 * display strings. Requests and responses share field names such as taskID, settleOrgID and
 * actionType, but nothing here links them.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.ARAP
{
    #region 巨灵风险测试
    /// <summary>
    /// Generic page of risk detail rows. T is unconstrained, so any record class such as
    /// CompanyRiskDishonest or CompanyRiskWrit can fill companyRiskDetails. isLastPage and
    /// totalCount are stored as given and are not derived from the list, so a page holding three
    /// rows can report any totalCount.
    /// </summary>
    public  class CompanyRiskDetailResponse<T>
    {
        /// <summary>
        /// 关键词
        /// </summary>
        public string companyName { get; set; }
        /// <summary>
        /// 指标类型
        /// </summary>
        public string indicatorType { get; set; }
        /// <summary>
        /// 页码
        /// </summary>
        public int pageIndex { get; set; }
        /// <summary>
        /// 是否为最后一页
        /// </summary>
        public bool isLastPage { get; set; }

        /// <summary>
        /// Independent of companyRiskDetails.Count and of the values in totalPairs. Nothing here
        /// keeps the three consistent, so whoever fills the page must set each one.
        /// </summary>
        public int totalCount { get; set; }
        /// <summary>
        /// 风险明细
        /// </summary>
        public List<T> companyRiskDetails { get; set; }
        /// <summary>
        /// 总数统计
        /// </summary>
        public Dictionary<string, int> totalPairs { get; set; }
    }
    /// <summary>
    /// Envelope for an indicator query: status and desc carry the result text as received, and data
    /// holds the score rows. stat_company_list is a plain array that stays null unless assigned.
    /// </summary>
    public class CompanyRiskIndicatorResponse
    {

        /// <summary>
        /// 同行业所有企业编号
        /// </summary>
        public string[] stat_company_list { get; set; }
        public string status { get; set; }
        public string desc { get; set; }
        public List<CompanyRiskIndicatorItem> data { get; set; }
    }
    /// <summary>
    /// One row of integer risk scores whose scales do not point the same way. Per the existing
    /// comments, change_record rises with risk, while dishonest, tax_violation, stock_freeze and
    /// termination_case fall as risk rises. So a score of 90 is low risk on dishonest but high risk
    /// on change_record, and fields must be ranked one at a time, never against a shared threshold.
    /// </summary>
    public class CompanyRiskIndicatorItem
    {
        public string _id { get; set; }
        /// <summary>
        /// 近1年工商变更风险评分（0-100分，分值约大企业风险越大）
        /// </summary>
        public int change_record { get; set; }
        /// <summary>
        /// abnormal_operation has no documented range or direction; check its source before
        /// treating a larger value as better or worse.
        /// </summary>
        public int abnormal_operation { get; set; }
        /// <summary>
        /// 近1年失信风险评分（1-100分，分值越小，企业风险越大）
        /// </summary>
        public int dishonest { get; set; }
        /// <summary>
        /// 近1年欠税风险评分（1-100分，分值越小，企业风险越大）
        /// </summary>
        public int tax_violation { get; set; }
        /// <summary>
        /// court_notice through executor are likewise undocumented integer scores. An unset field
        /// reads as 0, which cannot be told apart from a real score of 0.
        /// </summary>
        public int court_notice { get; set; }
        public int illegal { get; set; }
        /// <summary>
        /// 近1年司法协助风险评分（1-100分，分值越小，企业风险越大）
        /// </summary>
        public int stock_freeze { get; set; }
        public int equity_pledge { get; set; }
        public int wenshu { get; set; }
        public int executor { get; set; }
        /// <summary>
        /// 企业名称
        /// </summary>
        public string company_name { get; set; }
        /// <summary>
        /// 近1年终本风险风险评分（1-100，分值越小，企业风险越大）
        /// </summary>
        public int termination_case { get; set; }
        /// <summary>
        /// adminis_punish and restricted_consumer follow the same pattern: int scores with no
        /// stated scale, reading 0 when absent.
        /// </summary>
        public int adminis_punish { get; set; }
        public int restricted_consumer { get; set; }
        /// <summary>
        /// 统计日期，YMD格式
        /// 20180412
        /// </summary>
        public DateTime stat_date { get; set; }
        /// <summary>
        /// 统计年份
        /// </summary>
        public int years { get; set; }
        /// <summary>
        /// 近1年风险数量（用以统计近1年风险项数量）
        /// </summary>
        public int count { get; set; }
    }
    /// <summary>
    /// 失信被执行人（10）
    /// </summary>
    public class CompanyRiskDishonest
    {
        /// <summary>
        /// 案号
        /// </summary>
        public string caseNo { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public string date { get; set; }
        /// <summary>
        /// 失信被执行人行为具体情形
        /// </summary>
        public string reason { get; set; }
        /// <summary>
        /// 履行情况
        /// </summary>
        public string behavior { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 法院
        /// </summary>
        public string court { get; set; }
        /// <summary>
        /// 执行标的
        /// </summary>
        public string obligation { get; set; }
    }
    /// <summary>
    /// 法律诉讼（4）
    /// </summary>
    public class CompanyRiskWrit
    {
        /// <summary>
        /// 案件名称
        /// 关键词
        /// </summary>
        public string writName { get; set; }
        /// <summary>
        /// 案号
        /// </summary>
        public string caseNo { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public string date { get; set; }
        /// <summary>
        /// 案件类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 角色
        /// </summary>
        public string role { get; set; }
    }
    /// <summary>
    /// 经营异常（11）
    /// </summary>
    public class CompanyRiskAbnormalOperation
    {
        /// <summary>
        /// 列入日期
        /// </summary>
        public string enterDate { get; set; }
        /// <summary>
        /// 列入经营异常名录原因类型名称
        /// </summary>
        public string enterReason { get; set; }
        /// <summary>
        /// 列入决定机关名称
        /// 关键词
        /// </summary>
        public string authority { get; set; }
        /// <summary>
        /// 移出日期
        /// </summary>
        public string leaveDate { get; set; }
        /// <summary>
        /// 移出经营异常名录原因类型名称
        /// </summary>
        public string leaveReason { get; set; }
        /// <summary>
        /// 移出决定机关名称
        /// </summary>
        public string leaveAuthority { get; set; }
    }
    /// <summary>
    /// 被执行人（2）
    /// </summary>
    public class CompanyRiskExecutor
    {
        /// <summary>
        /// 案号
        /// </summary>
        public string caseNo { get; set; }
        /// <summary>
        /// 立案时间
        /// </summary>
        public string date { get; set; }
        /// <summary>
        /// 执行标的
        /// </summary>
        public string subjectMatter { get; set; }
        /// <summary>
        /// 执行法院
        /// </summary>
        public string court { get; set; }
    }
    /// <summary>
    /// 限制高消费（12）
    /// </summary>
    public class CompanyRiskRestrictedConsumer
    {
        /// <summary>
        /// 被执行人姓名/名称
        /// </summary>
        public string personName { get; set; }
        /// <summary>
        /// 关联企业名称
        /// </summary>
        public string companyName { get; set; }
        /// <summary>
        /// 立案时间
        /// </summary>
        public string date { get; set; }
        /// <summary>
        /// 申请执行人
        /// 关键词
        /// </summary>
        public string execCompanyName { get; set; }
        /// <summary>
        /// 院
        /// </summary>
        public string court { get; set; }
    }
    /// <summary>
    /// 股权冻结（7）
    /// </summary>
    public class CompanyRiskStockFreeze
    {
        /// <summary>
        /// 执行通知书文号
        /// 案件编号
        /// </summary>
        public string caseNo { get; set; }
        /// <summary>
        /// 冻结金额
        /// </summary>
        public string amount { get; set; }

        /// <summary>
        /// 冻结类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 冻结状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 冻结起始日
        /// </summary>
        public string startDate { get; set; }
        /// <summary>
        /// 冻结截至日
        /// </summary>
        public string endDate { get; set; }
    }
    #endregion

    #region 企业欠款详情
    /// <summary>
    /// Request for one customer's risk details. Customer identity, settlement organization and
    /// currency say whose data is wanted. indicatorType, pageIndex and pageSize choose the category
    /// and page, and the first two share names with fields in CompanyRiskDetailResponse.
    /// </summary>
    public class CompanyRiskDetailRequest
    {
        public int customerID { get; set; }
        public string customerNumber { get; set; }
        public string customerName { get; set; }
        /// <summary>
        /// The receivable amount travels as text, unlike the decimal amounts in the collection and
        /// forecast classes, so it must be parsed before any arithmetic.
        /// </summary>
        public string customerARAmount { get; set; }
        public string customerTaxCode { get; set; }
        public int settleOrgID { get; set; }
        public int currencyID { get; set; }
        public string currencyNumber { get; set; }

        public string indicatorType { get; set; }
        public int pageIndex { get; set; }
        /// <summary>
        /// pageSize has no counterpart in CompanyRiskDetailResponse, and with no checks here, 0 or
        /// negative values pass straight through.
        /// </summary>
        public int pageSize { get; set; }
    }

    /// <summary>
    /// Bad-debt model configuration keyed by a settlement organization. saleBill is a text flag
    /// rather than a bool, and riskLevelList stays null until assigned.
    /// </summary>
    public class BadDebtModelSetting
    {
        /// <summary>
        /// 组织编码
        /// </summary>
        public int settleOrgID { get; set; }
        /// <summary>
        /// 是否启用直接和间接销售单
        /// </summary>
        public string saleBill { get; set; }
        /// <summary>
        /// 模型刷新频率
        /// </summary>
        public int refreshFrequency { get; set; }
        /// <summary>
        /// 应收账款模型维度
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 模型风险等级列表
        /// </summary>
        public List<BadDebtModelRiskLevel> riskLevelList { get; set; }
    }
    /// <summary>
    /// One risk-level rule: indicator and condition are integer codes, rate is kept as text, and
    /// riskLevel is a number stored beside the free-text riskLevelName and unscramble. Nothing here
    /// checks that the number and the name agree.
    /// </summary>
    public class BadDebtModelRiskLevel
    {
        public int indicator { get; set; }
        public int condition { get; set; }
        public string rate { get; set; }
        public int riskLevel { get; set; }
        public string riskLevelName { get; set; }
        public string unscramble { get; set; }
        
    }
    #endregion

    #region 催收结果

    /// <summary>
    /// Identifies collection data by customer, settlement organization, currency and task. Every id
    /// is an int that reads 0 when not sent.
    /// </summary>
    public class CallInArrearsRequest
    {
        /// <summary>
        /// 客户编码
        /// 默认值：0
        /// </summary>
        public int customerID { get; set; }
        /// <summary>
        /// 结算组织编码
        /// </summary>
        public int settleOrgID { get; set; }
        /// <summary>
        /// 币别编码
        /// </summary>
        public int currencyID { get; set; }
        /// <summary>
        /// 任务编码
        /// </summary>
        public int taskID { get; set; }
    }

    /// <summary>
    /// Response bundle: the ids sit beside the customer card, the task list and the records grouped
    /// by channel. None of the nested members is created here, so each is null until filled.
    /// </summary>
    public class CallInArrearsResponse
    {

        public int taskID { get; set; }
        public int settleOrgID { get; set; }
        public int currencyID { get; set; }
        public CallInArrearsCustomer customer { get; set; }
        public List<CallInArrearsTask> taskList { get; set; }
        public CallInArrearsRecordResponse record { get; set; }
    }

    public class CallInArrearsCustomer
    {
        /// <summary>
        /// customerID is long here but int in CallInArrearsRequest and CallInArrearsNewTaskRequest.
        /// Copying it into those requests needs an explicit cast, and an id above 2147483647 would
        /// not fit.
        /// </summary>
        public long customerID { get; set; }
        public string customerNumber { get; set; }
        public string customerName { get; set; }
        public string taxCode { get; set; }
        public string contactName { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string address { get; set; }
        public string salesman { get; set; }
        public string salesPhone { get; set; }
        public string salesDepartment { get; set; }
    }

    /// <summary>
    /// Summary of one collection task. allAmount, receivedAmount and debtAmount are stored
    /// separately, and nothing derives one from the others. For a task of 1000 with 400 received,
    /// the sender must set debtAmount to 600 itself. status and permission are bare int codes.
    /// </summary>
    public class CallInArrearsTask
    {
        public int taskID { get; set; }
        public string taskNumber { get; set; }
        public string taskName { get; set; }
        public decimal allAmount { get; set; }
        public decimal receivedAmount { get; set; }
        public decimal debtAmount { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public int elapsedDays { get; set; }
        public int status { get; set; }
        public int newRecordCount { get; set; }
        public int permission { get; set; }
    }

    /// <summary>
    /// Minimal input naming the organization, currency and customer a new task belongs to.
    /// </summary>
    public class CallInArrearsNewTaskRequest
    {
        public int settleOrgID { get; set; }
        public int currencyID { get; set; }
        public int customerID { get; set; }
    }

    /// <summary>
    /// The same kind of int code appears in CallInArrearsTaskResponse.actionType. The class does
    /// not check that actionType is one of the four listed codes, so any int is accepted.
    /// </summary>
    public class CallInArrearsTaskRequest
    {       
        /// <summary>
        /// //任务编码
        /// 默认值：0
        /// </summary>
        public int taskID { get; set; }

        /// <summary>
        /// 1:编辑中心，2：查看详情，3：获取应收款，4：获取执行人
        /// </summary>
        public int actionType { get; set; }
    }

    /// <summary>
    /// Task view combining ownership ids, task identity and amounts, the attached overdue bills and
    /// users, and creator details. The four amount fields are independent decimals, and both lists
    /// stay null until assigned.
    /// </summary>
    public class CallInArrearsTaskResponse
    {
        public int settleOrgID { get; set; }
        public int currencyID { get; set; }
        public int customerID { get; set; }


        public int taskID { get; set; }
        public string taskNumber { get; set; }
        public string taskName { get; set; }
        public decimal taskAmount { get; set; }
        public decimal taskTotalAmount { get; set; }
        public decimal totalAmount { get; set; }
        public decimal totalDebtAmount { get; set; }
        /// <summary>
        /// Each bill and each user has its own isAdd flag, a plain bool that reads false when
        /// absent.
        /// </summary>
        public List<CallInArrearsOverdueBill> overdueBillList { get; set; }
        public List<CallInArrearsUser> userList { get; set; }


        public string creator { get; set; }
        public int creatorID { get; set; }
        public DateTime createTime { get; set; }

        public int actionType { get; set; }
    }

    /// <summary>
    /// One overdue receivable line carrying both arID and entryID. Dates are strings and amounts
    /// are decimals. overdueDays is stored as given rather than computed from dueDate.
    /// </summary>
    public class CallInArrearsOverdueBill
    {
        public int arID { get; set; }
        public int entryID { get; set; }
        public int customerID { get; set; }
        public string customerNumber { get; set; }
        public string customerName { get; set; }
        public string currencyName { get; set; }
        public string billNo { get; set; }
        public string businessDate { get; set; }
        public string dueDate { get; set; }
        public decimal allAmount { get; set; }
        public decimal debtAmount { get; set; }
        public int overdueDays { get; set; }
        public string remarks { get; set; }
        public bool isAdd { get; set; }
    }

    /// <summary>
    /// The same user shape serves both the task's userList and the notifier pages.
    /// </summary>
    public class CallInArrearsUser
    {
        public int userID { get; set; }
        public string username { get; set; }
        public string department { get; set; }
        public string title { get; set; }
        public string phone { get; set; }
        public bool isAdd { get; set; }
    }

    /// <summary>
    /// One page of users. pageNumber and pageCount are set independently of pageUsers, so an empty
    /// list can still report page 1 of 3.
    /// </summary>
    public class CallInArrearsNotifierResponse
    {
        public List<CallInArrearsUser> pageUsers { get; set; }       
        public int pageNumber { get; set; }
        public int pageCount { get; set; }
    }

    /// <summary>
    /// Task payload. customerID is a string here although it is an int in the other requests, so it
    /// must be parsed. In receivablePlanPairs each int key maps to one list: Dictionary.Add with a
    /// repeated key throws ArgumentException, while the indexer replaces the earlier list.
    /// notifierIDs is a plain list and may hold the same id twice.
    /// </summary>
    public class CreateCallInArrearsTaskRequest
    {
        public int taskID { get; set; }
        public string customerID { get; set; }
        public int settleOrgID { get; set; }
        public int currencyID { get; set; }
        public string taskName { get; set; }
        public Dictionary<int, List<int>> receivablePlanPairs { get; set; }
        public List<int> notifierIDs { get; set; }
    }



    /// <summary>
    /// Records split by contact channel into five separate lists, each null until assigned.
    /// </summary>
    public class CallInArrearsRecordResponse
    {
        public List<CallInArrearsRecord> phoneRecordList { get; set; }
        public List<CallInArrearsRecord> letterRecordList { get; set; }
        public List<CallInArrearsRecord> visitRecordList { get; set; }
        public List<CallInArrearsRecord> lawsuitRecordList { get; set; }
        public List<CallInArrearsRecord> delegateRecordList { get; set; }
    }

    /// <summary>
    /// Summary row: date is a string, and unread is a plain bool that reads false when missing.
    /// </summary>
    public class CallInArrearsRecord
    {
        public int recordID { get; set; }
        public string title { get; set; }
        public string date { get; set; }
        public bool unread { get; set; }
    }

    /// <summary>
    /// Detail of one record. fileIDs is an int array while CallInArrearsFile.fileID is a string, so
    /// matching the two needs a conversion. Nothing here keeps fileIDs and files in step. way and
    /// permission are int codes, and timestamp is passed as text.
    /// </summary>
    public class CallInArrearsRecordDetails
    {
        public int recordID { get; set; }
        public int taskID { get; set; }
        public string title { get; set; }
        public string details { get; set; }
        public int permission { get; set; }
        public int way { get; set; }
        public string time { get; set; }
        public bool isDelete { get; set; }
        public int[] fileIDs { get; set; }
        public List<CallInArrearsFile> files { get; set; }
        public string timestamp { get; set; }
    }

    /// <summary>
    /// Attachment metadata. fileID and filesize are strings, so sizes must be parsed before
    /// comparing; as text, "2048" sorts before "512".
    /// </summary>
    public class CallInArrearsFile
    {
        public int entryID { get; set; }
        public string type { get; set; }
        public string filename { get; set; }
        public string extension { get; set; }
        public string fileID { get; set; }
        public string path { get; set; }
        public string filesize { get; set; }
    }

    /// <summary>
    /// Sends one file as Base64 text, which Convert.FromBase64String turns back into bytes. Base64
    /// maps every 3 bytes to 4 characters, so a 3 MB file arrives as about 4 MB of text.
    /// </summary>
    public class CallInArrearsRecordUploadRequest
    {
        public int taskID { get; set; }
        public int recordID { get; set; }
        public string filename { get; set; }
        public string fileBase64String { get; set; }
        public string timestamp { get; set; }
    }

    /// <summary>
    /// Upload result: taskID, recordID and timestamp come back together with the result text and
    /// the stored file's metadata.
    /// </summary>
    public class CallInArrearsRecordUploadResponse
    {
        public int taskID { get; set; }

        public int recordID { get; set; }
        public string result { get; set; }
        public string timestamp { get; set; }
        /// <summary>
        /// 附件
        /// </summary>
        public CallInArrearsFile file { get; set; }
    }

    /// <summary>
    /// Who last changed a record and when, both kept as text.
    /// </summary>
    public class CallInArrearsRecordModify
    {
        public string username { get; set; }
        public string modifyTime { get; set; }
    }
    #endregion

    #region 预警首页

    /// <summary>
    /// Query for the forecast home page, also the base of MonitorRequest. The getters substitute
    /// fallbacks instead of rejecting bad input: setting currencyID to 0 or page to -3 and reading
    /// them back gives 1. A null, empty or whitespace currencyNumber reads as "PRE001". The setters
    /// store the raw value, so the fallback is applied on every read and the unset state is never
    /// visible through the public properties.
    /// </summary>
    public class ForecastInfoRequest
    {
        /// <summary>
        /// Private auto-properties used as backing stores; only the public wrappers below read or
        /// write them.
        /// </summary>
        private int _currencyID { get; set; }
        private string _currencyNumber { get; set; }
        private string _currencyName { get; set; }

        private int _page { get; set; }

        /// <summary>
        /// 结算组织编码
        /// </summary>
        public int settleOrgID { get; set; }
        /// <summary>
        /// 币别编码
        /// </summary>
        public int currencyID
        {
            // The test is <= 0, so negative ids fall back as well as 0. Any positive id passes
            // unchanged, whether or not it exists.
            get { return _currencyID <= 0 ? 1 : _currencyID; }
            set { _currencyID = value; }
        }
        public string currencyNumber { get => string.IsNullOrWhiteSpace(_currencyNumber) ? "PRE001" : _currencyNumber; set => _currencyNumber = value; }
        /// <summary>
        /// Name and number fall back independently. Setting only currencyNumber to another code
        /// still leaves the fallback name, so the pair can disagree.
        /// </summary>
        public string currencyName { get => string.IsNullOrWhiteSpace(_currencyName) ? "人民币" : _currencyName; set => _currencyName = value; }

        /// <summary>
        /// 页码
        /// 默认值：1
        /// </summary>
        public int page { get => _page <= 0 ? 1 : _page; set { _page = value; } }

        /// <summary>
        /// 大数据检测开关
        /// false:不开启
        /// </summary>
        public bool bigDataStatus { get; set; }

        /// <summary>
        /// 风险管理排序条件
        /// </summary>
        public List<OrderCondition> orderConditions { get; set; }
    }

    /// <summary>
    /// One sort instruction made of a field name and a direction, both free text that nothing here
    /// checks against real fields or allowed values.
    /// </summary>
    public class OrderCondition
    {
        public string fieldname { get; set; }
        public string orderType { get; set; }
    }

    /// <summary>
    /// The constructor creates summary and manage, so callers can fill their members without null
    /// checks; bigDataStatus starts false.
    /// </summary>
    public class ForecastInfoResponse
    {
        public ForecastInfoResponse()
        {
            summary = new ForecastSummaryInfo();
            manage = new ForecastRiskManagement();
        }

        public ForecastSummaryInfo summary { get; set; }
        public ForecastRiskManagement manage { get; set; }
        public bool bigDataStatus { get; set; }
    }

    public class ForecastSummaryInfo
    {
        public ForecastSummaryInfo()
        {

            // Each amount is shown as two strings, an integer part and a decimal part carrying the
            // unit suffix, so the initial display reads "0" + ".00万" = "0.00万". These strings are
            // not linked to arAmount, bdAmount or fbdAmount, which stay 0 until set, and updating
            // a decimal does not refresh its text.
            arAmountInt = bdAmountInt = fbdAmountInt = "0";
            arAmountDecimal = bdAmountDecimal = fbdAmountDecimal = ".00万";

            // Starting as empty strings rather than null lets these fields be concatenated or
            // measured without null checks.
            riskLevel = salesGrowthRate = arGrowthRate = "";
            // The three level keys are seeded at 0 so an increment such as
            // riskLevelCounts[level]++ works for them; any other key throws KeyNotFoundException
            // on that increment. unscrambles is not created here and stays null.
            riskLevelCounts = new Dictionary<string, int>
            {
                {"高",0 },
                {"中",0 },
                {"低",0 }
            };
        }

        /// <summary>
        /// 风险程度高中低
        /// </summary>
        public string riskLevel { get; set; }
        /// <summary>
        /// 应收账款总额 = 计划回款之和 + 已开票金额 ？
        /// </summary>
        public decimal arAmount { get; set; }
        /// <summary>
        /// 应收账款总额-整数部分
        /// </summary>
        public string arAmountInt { get; set; }
        /// <summary>
        /// 应收账款总额-小数部分
        /// </summary>
        public string arAmountDecimal { get; set; }
        /// <summary>
        /// 逾期账款 包括逾期账款和超过3个月/超预期3个月/超预期账款
        /// </summary>
        public decimal bdAmount { get; set; }
        /// <summary>
        /// 逾期账款-整数部分
        /// </summary>
        public string bdAmountInt { get; set; }
        /// <summary>
        /// 逾期账款-小数部分
        /// </summary>
        public string bdAmountDecimal { get; set; }
        /// <summary>
        /// 前五大逾期账款
        /// </summary>
        public decimal fbdAmount { get; set; }
        /// <summary>
        /// 前五大逾期账款-整数部分
        /// </summary>
        public string fbdAmountInt { get; set; }
        /// <summary>
        /// 前五大逾期账款-小数部分
        /// </summary>
        public string fbdAmountDecimal { get; set; }

        /// <summary>
        /// 应收账款同比
        /// 近10日
        /// </summary>
        public string arGrowthRate { get; set; }

        /// <summary>
        /// 销售收入同比
        /// 近10日
        /// </summary>
        public string salesGrowthRate { get; set; }

        public Dictionary<string,int> riskLevelCounts { get; set; }

        public List<string> unscrambles { get; set; }
    }
    /// <summary>
    /// The constructor creates empty customerItems and searchPairs, but total stays null and
    /// pageCount 0 until assigned.
    /// </summary>
    public class ForecastRiskManagement
    {
        public ForecastRiskManagement()
        {
            
            customerItems = new List<ForecastRiskManagementItem>();
            searchPairs = new Dictionary<int, List<string>>();
        }
        /// <summary>
        /// Each int key holds one list of strings. Adding a repeated key through Add throws, while
        /// the indexer replaces the list.
        /// </summary>
        public Dictionary<int, List<string>> searchPairs { get; set; }
        public List<ForecastRiskManagementItem> customerItems { get; set; }
        public ForecastRiskManagementTotal total { get; set; }
        public int pageCount { get; set; }
    }

    /// <summary>
    /// One customer row. riskLevel is display text, and riskLevelOrder is the numeric rank from its
    /// comment, 1 for high down to 3 for low. Sort on riskLevelOrder: ordinal order of the text
    /// puts 中 (U+4E2D) before 低 (U+4F4E) before 高 (U+9AD8), which is not high-medium-low. The
    /// amounts and counters are stored values, and fbdRate is stored text, not computed from
    /// fbdAmount.
    /// </summary>
    public class ForecastRiskManagementItem
    {
        /// <summary>
        /// 客户id
        /// </summary>
        public long customerID { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string customerNumber { get; set; }
        /// <summary>
        /// 客户销售部门
        /// 关键词
        /// </summary>
        public string salesDept { get; set; }
        /// <summary>
        /// 客户销售员
        /// 关键词
        /// </summary>
        public string salesman { get; set; }
        /// <summary>
        /// 应收账款总额
        /// </summary>
        public decimal arBalance { get; set; }
        /// <summary>
        /// 逾期账款
        /// </summary>
        public decimal overdueAmount { get; set; }
        /// <summary>
        /// 风险程度 高、中、低
        /// 排序以高中低排序 关键词
        /// </summary>
        public string riskLevel { get; set; }
        /// <summary>
        /// 风险等级排序
        /// 1高 中 3低
        /// </summary>
        public int riskLevelOrder { get; set; }
        /// <summary>
        /// 风险条件个数
        /// </summary>
        public int riskCount { get; set; }
        /// <summary>
        /// |逾期账款 + 3个月以内/超预期30天合计
        /// </summary>
        public decimal fbdAmount { get; set; }
        /// <summary>
        /// 逾期账款率=前五大逾期账款/逾期账款
        /// </summary>
        public string fbdRate { get; set; }
        /// <summary>
        /// 收款记录量 关键词
        /// </summary>
        public int record { get; set; }
        /// <summary>
        /// 收款记录量
        /// </summary>
        public int recordCount { get; set; }
        /// <summary>
        /// 认领量 关键词
        /// </summary>
        public int arMatch { get; set; }
        /// <summary>
        /// 坏账损失
        /// </summary>
        public int badDebtLoss { get; set; }
        /// <summary>
        /// 坏账收回 关键词
        /// </summary>
        public int badDebtRecover { get; set; }
    }
    /// <summary>
    /// 总计
    /// </summary>
    public class ForecastRiskManagementTotal
    {
        /// <summary>
        /// Totals row with a subset of the item fields. The sums are stored as given, not computed
        /// from customerItems, and fbdRate is again text.
        /// </summary>
        public decimal arBalance { get; set; }
        public decimal overdueAmount { get; set; }
        public string riskLevel { get; set; }
        public decimal fbdAmount { get; set; }
        public string fbdRate { get; set; }
    }

    /// <summary>
    /// Chart series held as three separate lists. The class does not keep dateList, arAmountList
    /// and bdAmountList the same length, so check their counts before reading them by a shared
    /// index.
    /// </summary>
    public class BusinessTrendResponse
    {
        public List<string> dateList { get; set; }
        public List<decimal> arAmountList { get; set; }
        public List<decimal> bdAmountList { get; set; }
    }

    #endregion

    #region 回款逾期账款
    /// <summary>
    /// 回款逾期账款
    /// </summary>
    public class MonitorRequest : ForecastInfoRequest
    {
        /// <summary>
        /// 客户社会统一信用代码
        /// </summary>
        public string customerNumber { get; set; }
        /// <summary>
        /// The four int fields share names with the four MonitorIndicator properties of
        /// MonitorResponse, and type shares a name with MonitorResponse.type. Because the class
        /// derives from ForecastInfoRequest, it also reads currencyID and page as 1 when they are
        /// unset or non-positive. Its customerNumber is separate from the inherited currencyNumber.
        /// </summary>
        public int receive { get; set; }
        public int dueSoon  { get; set; }
        public int overdue { get; set; }
        public int badDebt { get; set; }

        public int type { get; set; }
    }
    /// <summary>
    /// There is no constructor, so the four indicators stay null until assigned.
    /// </summary>
    public class MonitorResponse
    {
        public MonitorIndicator receive { get; set; }
        public MonitorIndicator dueSoon { get; set; }
        public MonitorIndicator overdue { get; set; }
        public MonitorIndicator badDebt { get; set; }
        public int type { get; set; }
    }
    public class MonitorIndicator
    {
        /// <summary>
        /// Display strings start as "0" and ".00", which join to "0.00" with no unit suffix, unlike
        /// the "万" suffix in ForecastSummaryInfo. axisX, axisY and bills are not created and stay
        /// null.
        /// </summary>
        public MonitorIndicator() { amountInt = "0"; amountDecimal = ".00"; }
        public string amountInt { get; set; }
        public string amountDecimal { get; set; }
        /// <summary>
        /// axisX and axisY are separate lists; pairing them by index needs equal counts, which
        /// nothing here enforces.
        /// </summary>
        public List<string> axisX { get; set; }
        public List<decimal> axisY { get; set; }
        public List<MonitorBill> bills { get; set; }
        /// <summary>
        /// A plain flag stored as given, not derived from how many bills the list holds.
        /// </summary>
        public bool isMore { get; set; }
    }
    public class MonitorBill
    {
        /// <summary>
        /// days is stored as an int rather than computed from date.
        /// </summary>
        public string date { get; set; }
        public string customerName { get; set; }
        public decimal amount { get; set; }
        public int days { get; set; }
        public string billNo { get; set; }
    }
    #endregion
    #region 组织与币别
    /// <summary>
    /// Pick lists for organizations and currencies plus the refresh frequency; both lists stay null
    /// until assigned.
    /// </summary>
    public class OrgAndCurrencyResponse
    {
        public List<Organization> orgList { get; set; }
        public List<Currency> currencyList { get; set; }
        /// <summary>
        /// 模型刷新频率
        /// </summary>
        public int refreshFrequency { get; set; }
    }
    public class Organization
    {
        public int settleOrgID { get; set; }
        public string settleOrgNumber { get; set; }
        public string settleOrgName { get; set; }
        /// <summary>
        /// isDefault is set per entry, and nothing here stops several organizations, or none, from
        /// being marked default.
        /// </summary>
        public bool isDefault { get; set; }
    }
    public class Currency
    {
        public int currencyID { get; set; }
        public string currencyNumber { get; set; }
        public string currencyName { get; set; }
        /// <summary>
        /// The same holds for currencies: zero or several may carry isDefault.
        /// </summary>
        public bool isDefault { get; set; }
    }

    #endregion
}
