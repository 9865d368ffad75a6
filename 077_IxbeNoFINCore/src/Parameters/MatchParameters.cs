/*
 * Defines the parameter objects passed through write-off matching. MatchParameters carries the
 * user, settlement org, currency, direction and date limits, flags such as unmatch, inner clear,
 * bad debt and batch write-off, and collections of bills and per-org settings. MatchCalParameters
 * extends it with calculation hooks (maps of delegates that build SQL parameters, quantity fields
 * and constant values), match configuration and control objects, the temp table name and
 * close-date data. Several collection properties create an empty instance on first read, while
 * others, including the per-org date maps, the delegate maps and the plain public list fields,
 * stay null until assigned. Both classes are marked Serializable.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.Object.ARAP;
using Kingdee.BOS.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Permission.Objects;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// 核销参数
    /// </summary>
    [Serializable]
    public class MatchParameters
    {
        #region//单一属性
        /// <summary>
        /// 核销类型
        /// </summary>
        public string MatchType { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 核销会计账簿Id
        /// </summary>
        public long SettOrgId { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 核销账簿
        /// </summary>
        public NameNumberView SettOrg { get; set; }


        /// <summary>
        /// 入口对象标识
        /// </summary>
        public string MatchFromId { get; set; }

        /// <summary>
        /// 判断是核销还是反核销
        /// </summary>
        public bool IsUnMatch { get; set; }

        /// <summary>
        /// 过滤单据类型
        /// </summary>
        public string FilterFromId { get; set; }

        /// <summary>
        /// 核查类型
        /// </summary>
        public string SelectBillFromId { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string BillDirection { get; set; }

        /// <summary>
        /// 往来开始截至日期-赋值截至日期
        /// </summary>
        public DateTime DebitDataTime { get; set; }

        /// <summary>
        /// 往来开始截至日期-赋值截至日期
        /// </summary>
        public DateTime CreditDataTime { get; set; }

        /// <summary>
        /// 是否是底侧查询单据会计核算项目
        /// </summary>
        public bool SpecialMatch { get; set; }

        /// <summary>
        /// 核销机构的启用日期
        /// </summary>
        public Dictionary<long, DateTime> OrgEndDate { get; set; }
        /// <summary>
        /// 应付系统的机构启用日期
        /// </summary>
        public Dictionary<long, DateTime> APOrgEndDate { get; set; }
        /// <summary>
        /// 应收系统的机构启用日期
        /// </summary>
        public Dictionary<long, DateTime> AROrgEndDate { get; set; }
        /// <summary>
        /// 应收应付业务往来核销时使用
        /// </summary>
        public Dictionary<long, bool> orgId_IsEndInit_Dic { get; set; }
        /// <summary>
        /// 应收应付核销时使用,考虑期初现金流量非常规反核销
        /// </summary>
        public Dictionary<long, bool> orgId_IsEndInit_ArAp { get; set; }

        #endregion


        #region//对象属性

        /// <summary>
        /// ContactUnitId, MultCurrencyId and SelectedSchemeId are public fields with no
        /// initializer, so they are null until a caller assigns a list, unlike the lazily created
        /// properties below; the last two hold object elements, so values read back need a cast.
        /// </summary>
        public List<long> ContactUnitId;
        public List<object> MultCurrencyId;
        public List<object> SelectedSchemeId;
        
        /// <summary>
        /// Backing field for CallBillInfo, a map from a bill type key to the bill ids being
        /// checked.
        /// </summary>
        Dictionary<string, List<long>> _callBillInfo;
        /// <summary>
        /// 核查单据类型与单据ID
        /// </summary>
        public Dictionary<string, List<long>> CallBillInfo
        {
            get
            {
                // Lazy creation: the first read makes an empty dictionary. If a caller assigns
                // null, the next read builds a fresh empty one, so CallBillInfo never reads as
                // null.
                if (_callBillInfo == null)
                {
                    _callBillInfo = new Dictionary<string, List<long>>();
                }
                return _callBillInfo;
            }
            set
            {
                // The setter keeps the caller's dictionary instance itself, so later changes made
                // through either reference are seen by both.
                _callBillInfo = value;
            }
        }
        
        /// <summary>
        /// 核销记录叠核销表体
        /// </summary>
        public List<long> settleOrgId;
        /// <summary>
        /// Like settleOrgId above, outCustomerId is a plain public field with no initializer and is
        /// null until assigned.
        /// </summary>
        public List<long> outCustomerId;
        /// <summary>
        /// Backing field for MatchBillEntrys.
        /// </summary>
        List<Match.JoinBillMatch> _matchBillEntrys;
        public List<Match.JoinBillMatch> MatchBillEntrys
        {
            get
            {
                // Same lazy pattern as CallBillInfo: MatchBillEntrys never reads as null, and
                // assigning null only resets it to a new empty list on the next read.
                if (_matchBillEntrys == null)
                {
                    _matchBillEntrys = new List<Match.JoinBillMatch>();
                }
                return _matchBillEntrys;
            }
            set
            {
                _matchBillEntrys = value;
            }
        }

        /// <summary>
        /// 是否做内部清账
        /// </summary>
        public bool InnerClear { get; set; }

        /// <summary>
        /// 是否做核销
        /// </summary>
        public bool WriteOff { get; set; }

        /// <summary>
        /// 是否批量核销
        /// </summary>
        public bool WriteOffBatch { get; set; }

        /// <summary>
        /// 是否做坏账
        /// </summary>
        public bool IsBadDebt { get; set; }

        /// <summary>
        /// 是否做坏账回收
        /// </summary>
        public bool IsBadDebtRecover { get; set; }

        /// <summary>
        /// 坏账收回存储
        /// </summary>
        Dictionary<long, List<IxbeNo.FIN.Core.Match.Object.BadDebtRecoverHand>> _recoverRecBillData;
        /// <summary>
        /// Keyed by a long, with a list of BadDebtRecoverHand items per key.
        /// </summary>
        public Dictionary<long, List<IxbeNo.FIN.Core.Match.Object.BadDebtRecoverHand>> RecoverRecBillData
        {
            get
            {
                // Created empty on first read, like the other lazy collections; an assigned
                // dictionary is kept by reference.
                if (_recoverRecBillData == null)
                {
                    _recoverRecBillData = new Dictionary<long, List<IxbeNo.FIN.Core.Match.Object.BadDebtRecoverHand>>();
                }
                return _recoverRecBillData;
            }
            set
            {
                _recoverRecBillData = value;
            }
        }

        /// <summary>
        /// 批量核销列表
        /// </summary>
        public List<WriteOffBatch> writenoffBatchList { get; set; }

        #endregion

        #region//未使用参数

        /// <summary>
        /// 生单日期
        /// </summary>
        public DateTime GenBillDate { get; set; }


        /// <summary>
        /// 所有单据的sql语句
        /// </summary>
        public string FilterInnerClear { get; set; }
        /// <summary>
        /// 所有已审核的单据类型的sql语句
        /// </summary>
        public string FilterWriteOff { get; set; }

        /// <summary>
        /// 是否批量生成核销记录
        /// </summary>
        public bool BatchGeneRecord { get; set; }

        /// <summary>
        /// 核销日期
        /// </summary>
        public DateTime MatchBillDate { get; set; }
        /// <summary>
        /// 往来核销起始日期
        /// </summary>
        public DateTime MatchStartDate { get; set; }
        /// <summary>
        /// 进度描述
        /// </summary>
        public Action<string> SetProgressDesc { get; set; }

        /// <summary>
        /// 价格核算方案ID，用于匹配“核算方案”与“单据类型”，以及“核算方案”与“价格项目”的基础数据
        /// </summary>
        public long MatchMethodID { get; set; }

        /// <summary>
        /// 单据存储字段
        /// </summary>
        public List<Match.Object.OutBillDataType> OutAndInBillInfos { get; set; }

        /// <summary>
        /// 生成核销记录类型
        /// </summary>
        public long MatchRecordType { get; set; }

        /// <summary>
        ///  reversedOperationType反核销类型，（1：整单反核销，2：明细反核销）
        /// </summary>
        public int ReversedOperationType { get; set; }


        /// <summary>
        /// 是否自动核销
        /// </summary>
        public bool IsTimingMatch { get; set; }
        /// <summary>
        /// 计划任务log
        /// </summary>
        public string MatchTaskId { get; set; }

        /// <summary>
        /// 核查筛选条件
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 选择单据类型
        /// </summary>
        public string SelectedBillType { get; set; }

        /// <summary>
        /// 跟踪LOGID
        /// </summary>
        public long LogMatchID { get; set; }

        /// <summary>
        /// 跟踪核销参数
        /// </summary>
        public bool LogMatchIsWriteforData { get; set; }

        /// <summary>
        /// 跟踪匹配过程
        /// </summary>
        public bool LogMatchIsWriteforProc { get; set; }

        /// <summary>
        /// 匹配过程写入文件
        /// </summary>
        public bool LogMatchIsWriteforProcToFile { get; set; }

        /// <summary>
        /// 文件写入路径
        /// </summary>
        public string LogMatchFilePath { get; set; }

        /// <summary>
        /// 核销提交结果
        /// </summary>
        public CheckResult CheckResult { get; set; }
       
        /// <summary>
        /// 是否红冲转蓝字
        /// </summary>
        public bool IsRedToBlue { get; set; }

        /// <summary>
        /// 提单转变蓝字
        /// </summary>
        public bool IsRedToBlueInPushMatch { get; set; }
        /// <summary>
        /// 是否全额退款
        /// </summary>
        public bool isAllRefund { get; set; }
        /// <summary>
        /// 退款方式
        /// </summary>
        public string transferMode { get; set; }

        /// <summary>
        /// 是否核销费用
        /// </summary>
        public bool isWriteOffExpense { get; set; }
        /// <summary>
        /// 必填单据类型
        /// </summary>
        public Dictionary<string, string> MustFields { get; set; }

        /// <summary>
        /// 多级收款提示信息
        /// </summary>
        public List<String> AllReturnDic = new List<string>();
        /// <summary>
        /// 应收冲红正数提示信息
        /// </summary>
        public Dictionary<string, string> isRedList = new Dictionary<string, string>();
        /// <summary>
        /// 支持不同单据配置不同过滤条件，如 
        /// 1.应收模块：核销记录类型==应收单，则过滤条件为应收单核销记录类型字段=应收单
        /// 2.应收模块：单据类型==应收票据，则过滤条件为单据类型=应收票据
        /// </summary>
        public string strUserDefine { get; set; }

        /// <summary>
        /// 收14/10，付2/3的单据是否可以叠核销
        /// 用于往来核销-应收-核销
        /// </summary>
        public bool JoinMatch { get; set; }
        /// <summary>
        /// 核销类型
        /// 非常规往来核销 10B形式，反核销时，预收款 冲减刷钱时，发生错误
        /// </summary>
        public int iMatchType { get; set; }
        
        /// <summary>
        ///  是否不增加单据
        /// </summary>
        bool _IsNoAddBill;
        /// <summary>
        /// Plain wrapper over _IsNoAddBill, false until set.
        /// </summary>
        public bool IsNoAddBill
        {
            get { return _IsNoAddBill; }
            set { _IsNoAddBill = value; }
        }

        /// <summary>
        /// Backing field for IsHisBorrowAutoMatch, keyed by a long id.
        /// </summary>
        Dictionary<long, bool> isHisBorrowAutoMatch;
        /// <summary>
        /// 业务往来结算历史借款单等自动核销配置
        /// </summary>
        public Dictionary<long, bool> IsHisBorrowAutoMatch
        {
            get
            {
                // Created empty on first read, so callers can add entries directly. A key with no
                // entry is absent rather than false, so reads should use TryGetValue or
                // ContainsKey instead of the indexer, which throws KeyNotFoundException for a
                // missing key.
                if (isHisBorrowAutoMatch == null)
                {
                    isHisBorrowAutoMatch = new Dictionary<long, bool>();
                }
                return isHisBorrowAutoMatch;
            }
            set
            {
                isHisBorrowAutoMatch = value;
            }
        }

        /// <summary>
        /// The initializer makes 1 the starting value, so a new MatchParameters uses that mode
        /// unless UnMatchType is set; without it the int default would be 0, which matches neither
        /// described mode.
        /// </summary>
        int _unMatchType = 1;
        /// <summary>
        /// 多级收款反核销配置，1：日期优先；2：金额优先
        /// </summary>
        public int UnMatchType
        {
            get { return _unMatchType; }
            set { _unMatchType = value; }
        }

        /// <summary>
        /// 是否新增的日期条件核销
        /// </summary>
        bool isNewTimeMatch;
        /// <summary>
        /// Plain wrapper over isNewTimeMatch, false until set.
        /// </summary>
        public bool IsNewTimeMatch
        {
            get { return isNewTimeMatch; }
            set { isNewTimeMatch = value; }
        }
        /// <summary>
        /// 本次核销操作可用业务组织过滤（为解决权限过滤条件容易超字符串长度发生错误的情况而增加此属性）
        /// </summary>
        public string filterOrgList { get; set; }

        /// <summary>
        /// Backing field for IsAllArrived, false until set.
        /// </summary>
        bool isAllArrived;
        /// <summary>
        /// 业务往来结算分摊配置超额收入“合并分摊“
        /// </summary>
        public bool IsAllArrived
        {
            get { return isAllArrived; }
            set { isAllArrived = value; }
        }

        /// <summary>
        /// 本次核销操作可用临时表主键信息
        /// </summary>
        public List<BaseDataTempTable> baseDataTempTable { get; set; }
        #endregion
    }

    /// <summary>
    /// MatchCalParameters adds per-run calculation state to MatchParameters: delegate maps keyed by
    /// string, configuration and control objects, the temp table name, external cut-off dates and
    /// close-date data. CreateFieldPara, QrtyField, ConstValue and MatchFields have no initializer
    /// and are null until assigned, so readers must check for null or assign them first.
    /// </summary>
    [Serializable]
    public class MatchCalParameters : MatchParameters
    {
        /// <summary>
        /// 创建辅助列数据
        /// </summary>
        public Dictionary<string, Func<string, string, SqlParam>> CreateFieldPara { get; set; }
        /// <summary>
        /// 定制化数量字段
        /// </summary>
        public Dictionary<string, Func<MatchCalParameters, string>> QrtyField { get; set; }
        /// <summary>
        /// Each entry maps a string key to a function that takes these parameters, a MatchBillData
        /// and a long, and returns an object; the function receives the whole parameter object, so
        /// it can read any setting above.
        /// </summary>
        public Dictionary<string, Func<MatchCalParameters, Match.Object.MatchBillData, long, object>> ConstValue { get; set; }

        /// <summary>
        /// 定制化域
        /// </summary>
        public Dictionary<string, Object.MatchFieldConfig> MatchFields { get; set; }
        /// <summary>
        /// 结算日期
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// 核销类型配置
        /// </summary>
        public Match.MatchTypeConfig MatchConfig { get; set; }
        /// <summary>
        /// 核销临时表
        /// </summary>
        public string MatchTempTable { get; set; }
        /// <summary>
        /// 外部传入截止日期
        /// </summary>
        public DateTime ExtDebitDataTime { get; set; }
        /// <summary>
        /// 外部传入截止日期
        /// </summary>
        public DateTime ExtCreditDataTime { get; set; }
        /// <summary>
        /// 是否撤销
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// 核销控制类
        /// </summary>
        public Match.MatchControl MatchControlConfig { get; set; }
        /// <summary>
        /// 核销类型字段
        /// </summary>
        public string MatchFieldName { get; set; }

        /// <summary>
        /// 核销过程
        /// </summary>
        List<DynamicObject> _matchProcesss;
        /// <summary>
        /// Same lazy creation as the base class collections: MatchProcesss holds DynamicObject rows
        /// and never reads as null, and assigning null resets it to an empty list on the next read.
        /// </summary>
        public List<DynamicObject> MatchProcesss
        {
            get
            {
                if (_matchProcesss == null)
                {
                    _matchProcesss = new List<DynamicObject>();
                }
                return _matchProcesss;
            }
            set
            {
                _matchProcesss = value;
            }
        }

        /// <summary>
        /// 委外加工汇率调整单汇率正负差
        /// </summary>
        Dictionary<long, bool> _diffGeanAdjBills;
        /// <summary>
        /// Get-only with lazy creation: callers cannot replace this dictionary, only add to, remove
        /// from or clear the instance created on first read.
        /// </summary>
        public Dictionary<long, bool> DiffGeanAdjBills
        {
            get
            {
                if (_diffGeanAdjBills == null)
                {
                    _diffGeanAdjBills = new Dictionary<long, bool>();
                }
                return _diffGeanAdjBills;
            }
        }

        /// <summary>
        /// 是否叠核销
        /// </summary>
        public bool IsJoinFId { get; set; }

        /// <summary>
        /// 默认核算方案
        /// </summary>
        Dictionary<string, long> _defaultSchemeId;
        /// <summary>
        /// Built on first read with five fixed entries under the keys "1" to "5". For example,
        /// DefaultSchemeId["3"] gives 20008 and DefaultSchemeId["5"] gives 1, while a key outside
        /// "1" to "5" throws KeyNotFoundException with the indexer. With no setter, entries can
        /// only be changed in place, and such changes last for the life of this object.
        /// </summary>
        public Dictionary<string, long> DefaultSchemeId
        {
            get
            {
                if (_defaultSchemeId == null)
                {
                    _defaultSchemeId = new Dictionary<string, long>();
                    _defaultSchemeId.Add("1", 20006);
                    _defaultSchemeId.Add("2", 20007);
                    _defaultSchemeId.Add("3", 20008);
                    _defaultSchemeId.Add("4", 20009);
                    _defaultSchemeId.Add("5", 1L);
                }

                return _defaultSchemeId;
            }
        }


        /// <summary>
        /// Unlike the lazy collections, CloseGZDateHSList just returns this field, so it is null
        /// until assigned and callers must check before reading.
        /// </summary>
        Dictionary<long, DateTime> closeDateHsList;
        /// <summary>
        /// 关账时间
        /// </summary>
        public Dictionary<long, DateTime> CloseGZDateHSList
        {
            get
            {
                return closeDateHsList;
            }
            set
            {
                closeDateHsList = value;
            }
        }

        /// <summary>
        /// 物料大类科目集合
        /// </summary>
        public List<long> erpClsID_MaterialLst;

        /// <summary>
        /// 机构关账时间
        /// </summary>
        public List<CloseDateHS> ClostDateHsList
        {
            get; set;
        }

        /// <summary>
        /// One close-date record for a settlement org and account system; ClostDateHsList holds
        /// these records and, as an auto-property with no initializer, stays null until assigned.
        /// </summary>
        public class CloseDateHS
        {
            public long SettleOrgId { get; set; }
            public long AccontSysTemId { get; set; }
            public DateTime CloseDate { get; set; }

            /// <summary>
            /// Bill numbers for the record; null unless a caller sets the list.
            /// </summary>
            public List<string> Billnos { get; set; }
        }

        /// <summary>
        /// 核销业务单据中的费用信息,其他付款信息
        /// </summary>
        public DynamicObjectCollection OtherPayInfos { get; set; }
    }
}
