/*
 * Holds the options and working data for a bill matching and write-off run. This includes contact
 * units, currencies, organizations, date bounds, filter strings, write-off and logging switches,
 * and the collections that fill up as bills are matched. Its only behavior is lazy creation:
 * IsHisBorrowAutoMatch, CallBillInfo, MatchBillEntrys and RecoverRecBillData each build an empty
 * collection on first read, so callers can add to them without a null check. Other collections
 * differ: ContactUnitId, MultCurrencyId, SelectedSchemeId and the reference-type auto-properties
 * start null, while settleOrgId, outCustomerId, AllReturnDic and isRedList start empty. A consumer
 * must know which kind it is reading.
 */
using System;
using System.Collections.Generic;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Object.ARAP;
using IxbeNo.FIN.Core.Match.Object;
using Kingdee.BOS.Core.Permission.Objects;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// Runtime serialization walks the fields, including the lazy backing fields and the public
    /// list fields, so any type added as a field or auto-property must itself be serializable or
    /// serializing the whole object fails.
    /// </summary>
    [Serializable]
    public class MatchParameters_New
    {
        /// <summary>
        /// Starts null, unlike settleOrgId and outCustomerId, so readers must check for null before
        /// enumerating.
        /// </summary>
        public List<long> ContactUnitId = null;//往来单位

        /// <summary>
        /// Elements are typed object, so each entry needs a cast or conversion before it can be
        /// used as an id; like ContactUnitId it starts null.
        /// </summary>
        public List<object> MultCurrencyId = null;//多币别ID

        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<object> SelectedSchemeId;
        #region 是否统匹
        public bool JoinMatch { get; set; }
        #endregion

        #region 配比类型
        public int iMatchType { get; set; }
        #endregion

        /// <summary>
        /// 是否无法配比时不新增单据
        /// 2020-7-9 公共服务费系统总线改造新增
        /// </summary>
        private bool _IsNoAddBill;

        /// <summary>
        /// 是否无法配比时不新增单据
        /// 2020-7-9 公共服务费系统总线改造新增
        /// </summary>
        public bool IsNoAddBill
        {
            get { return _IsNoAddBill; }
            set { _IsNoAddBill = value; }
        }
        /// <summary>
        /// Backing field for the lazy property below; code inside this class should go through the
        /// property, since the field stays null until the first read.
        /// </summary>
        private Dictionary<long, bool> isHisBorrowAutoMatch;

        public Dictionary<long, bool> IsHisBorrowAutoMatch
        {
            get
            {
                // A null field, whether never set or set to null through the setter, is replaced
                // by a new empty dictionary that is kept. Later reads therefore see the same
                // instance and its additions, and the getter never returns null.
                if (isHisBorrowAutoMatch == null)
                {
                    isHisBorrowAutoMatch = new Dictionary<long, bool>();
                }
                return isHisBorrowAutoMatch;
            }
            set { isHisBorrowAutoMatch = value; }
        }

        /// <summary>
        /// 解配类型
        /// </summary>
        private int _unMatchType = 1;

        /// <summary>
        /// Defaults to 1 through the backing field initializer, while the other int members such as
        /// iMatchType and ReversedOperationType default to 0.
        /// </summary>
        public int UnMatchType
        {
            get { return _unMatchType; }
            set { _unMatchType = value; }
        }

        private bool isNewTimeMatch;

        public bool IsNewTimeMatch
        {
            get { return isNewTimeMatch; }
            set { isNewTimeMatch = value; }
        }

        /// <summary>
        /// Public fields created as empty lists, so ids can be added directly; assigning null to
        /// them is not undone by any getter.
        /// </summary>
        public List<long> settleOrgId = new List<long>();

        public List<long> outCustomerId = new List<long>();

        //2.0新增
        public string filterOrgList { get; set; }

        private bool isAllArrived;

        public bool IsAllArrived
        {
            get { return isAllArrived; }
            set { isAllArrived = value; }
        }

        #region 基本属性

        /// <summary>
        /// 业务员控制
        /// </summary>
        public List<BaseDataTempTable> baseDataTempTable { get; set; }

        /// <summary>
        /// Backing fields for CallBillInfo and MatchBillEntrys, which create them on first access.
        /// </summary>
        private Dictionary<string, List<long>> _callBillInfo;
        private List<JoinBillMatch> _matchBillEntrys;
        /// <summary>
        /// This string member is separate from the int iMatchType; setting one does not change the
        /// other.
        /// </summary>
        public string MatchType { get; set; }

        public long UserId { get; set; }

        public long SettOrgId { get; set; }

        public long CurrencyId { get; set; }

        public NumberNameId SettOrg { get; set; }

        public string MatchFromId { get; set; }

        public bool IsUnMatch { get; set; }
        /// <summary>
        /// 单据过滤条件
        /// </summary>
        public string FilterFromId { get; set; }

        public string SelectBillFromId { get; set; }

        public string BillDirection { get; set; }

        /// <summary>
        /// 借方最小起始日期
        /// </summary>
        public DateTime DebitDataTime { get; set; }

        /// <summary>
        /// 贷方最小起始日期
        /// </summary>
        public DateTime CreditDataTime { get; set; }

        /// <summary>
        /// 是否特殊匹配
        /// </summary>
        public bool SpecialMatch { get; set; }

        /// <summary>
        /// 各核算组织的启用日期
        /// </summary>
        public Dictionary<long, DateTime> OrgEndDate { get; set; }

        /// <summary>
        /// 应付单部分的各核算组织的启用日期
        /// </summary>
        public Dictionary<long, DateTime> APOrgEndDate { get; set; }

        /// <summary>
        /// 应收单部分的各核算组织的启用日期
        /// </summary>
        public Dictionary<long, DateTime> AROrgEndDate { get; set; }

        /// <summary>
        /// 各核算组织的启用情况
        /// </summary>
        public Dictionary<long, bool> orgId_IsEndInit_Dic { get; set; }

        /// <summary>
        /// 应收应付原币生单的各核算组织的启用情况
        /// </summary>
        public Dictionary<long, bool> orgId_IsEndInit_ArAp { get; set; }

        /// <summary>
        /// 是否调用其他核销单据
        /// </summary>
        public Dictionary<string, List<long>> CallBillInfo
        {
            get
            {
                // Same lazy pattern as IsHisBorrowAutoMatch: the first read stores a new empty
                // dictionary, so keys added through the returned reference persist.
                if (_callBillInfo == null)
                {
                    _callBillInfo = new Dictionary<string, List<long>>();
                }
                return _callBillInfo;
            }
            set { _callBillInfo = value; }
        }

        public List<JoinBillMatch> MatchBillEntrys
        {
            get
            {
                // Creates and keeps an empty list on first read, so MatchBillEntrys.Add works on a
                // fresh instance without any setup.
                if (this._matchBillEntrys == null)
                {
                    _matchBillEntrys = new List<JoinBillMatch>();
                }
                return this._matchBillEntrys;
            }
            set { this._matchBillEntrys = value; }
        }

        #endregion

        #region 借贷比例核销参数

        /// <summary>
        /// 是否内部清理
        /// </summary>
        public bool InnerClear { get; set; }

        /// <summary>
        /// 是否核销
        /// </summary>
        public bool WriteOff { get; set; }

        /// <summary>
        /// 是否批量核销
        /// </summary>
        public bool WriteOffBatch { get; set; }

        /// <summary>
        /// 扩展批量核销
        /// </summary>
        public List<WriteOffBatch> writenoffBatchList { get; set; }

        /// <summary>
        /// 业务日期
        /// </summary>
        public DateTime GenBillDate { get; set; }
        /// <summary>
        /// 是否核销坏账
        /// </summary>
        public bool IsBadDebt { get; set; }

        /// <summary>
        /// 是否核销坏账收回
        /// </summary>
        public bool IsBadDebtRecover { get; set; }

        /// <summary>
        /// 内部清理过滤条件
        /// </summary>
        public string FilterInnerClear { get; set; }

        /// <summary>
        /// 核销过滤条件
        /// </summary>
        public string FilterWriteOff { get; set; }

        /// <summary>
        /// 批量生单标识 
        /// 1.供应商结算单从保存界面批量配比生成核销单;
        /// 2.正确生成核销单;
        /// 3.不一定要实际生成核销单，需要单据体主键
        /// </summary>
        public bool BatchGeneRecord { get; set; }

        /// <summary>
        /// Both default to DateTime.MinValue when never assigned, as do the other DateTime members
        /// such as DebitDataTime and GenBillDate, so an unset date compares earlier than any real
        /// one.
        /// </summary>
        public DateTime MatchBillDate { get; set; }
        public DateTime MatchStartDate { get; set; }
        /// <summary>
        /// 更新界面上的 "n / N "的显示，n:表示当前第几个，N:表示匹配的总数
        /// 供批量保存时滚动更新界面的进度条显示
        /// </summary>
        public Action<string> SetProgressDesc { get; set; }
        /// <summary>
        /// 配比方案ID
        /// </summary>
        public long MatchMethodID { get; set; }
        /// <summary>
        /// 是否时间点自动配比
        /// </summary>
        public bool IsTimingMatch { get; set; }
        /// <summary>
        /// 定时配比任务ID
        /// </summary>
        public string MatchTaskId { get; set; }

        /// <summary>
        /// The qualified name Match.Object.BadDebtRecoverHand and the short name used in the getter
        /// refer to the same type, so the getter's assignment compiles.
        /// </summary>
        private Dictionary<long, List<Match.Object.BadDebtRecoverHand>> _recoverRecBillData;

        public Dictionary<long, List<Match.Object.BadDebtRecoverHand>> RecoverRecBillData
        {
            get
            {
                // Lazily creates the empty dictionary on first read, so entries can be added per
                // id without a null check.
                if (_recoverRecBillData == null)
                {
                    _recoverRecBillData = new Dictionary<long, List<BadDebtRecoverHand>>();
                }
                return _recoverRecBillData;
            }
            set { _recoverRecBillData = value; }
        }

        /// <summary>
        /// 配比方案过滤条件
        /// </summary>
        public string FilterString { get; set; }

        #endregion

        #region 全局配比参数

        /// <summary>
        /// 单据类型
        /// </summary>
        public string SelectedBillType { get; set; }

        #region 历史核销溯源界面创建相关参数

        /// <summary>
        /// 核销记录类型
        /// 0，核销
        /// 1，内部清理
        /// </summary>
        public long MatchRecordType { get; set; }
        /// <summary>
        /// No initializer, so it stays null until assigned.
        /// </summary>
        public List<OutBillDataType> OutAndInBillInfos { get; set; }
        /// <summary>
        /// 逆向操作类型
        /// 0,配单传递
        /// 1,解配删除
        /// 2.解配恢复
        /// 3.配比更新
        /// </summary>
        public int ReversedOperationType { get; set; }


        #endregion


        #endregion

        #region 核销日志参数

        /// <summary>
        /// Plain logging switches with no defaults set here: LogMatchID starts at 0 and the three
        /// flags start false.
        /// </summary>
        public long LogMatchID { get; set; }
        public bool LogMatchIsWriteforData { get; set; }
        public bool LogMatchIsWriteforProc { get; set; }
        public bool LogMatchIsWriteforProcToFile { get; set; }

        /// <summary>
        /// 配对日志文件存储路径
        /// </summary>
        public string LogMatchFilePath { get; set; }

        #endregion

        #region 应收检查

        /// <summary>
        /// 应收检查
        /// </summary>
        public CheckResult CheckResult { get; set; }

        #endregion

        #region 应收应付2.0属性
        /// <summary>
        /// 应收应付2.0红冲单传递标记
        /// </summary>
        public bool IsRedToBlue { get; set; }

        /// <summary>
        /// EAS服务时，队列中包含蓝字内转单据和红冲单据这种情况下，需要设置为true
        /// 主要是防止红冲单被队列中的蓝字内转单据参与配比
        /// </summary>
        public bool IsRedToBlueInPushMatch { get; set; }

        /// <summary>
        /// Starts as an empty list, as isRedList starts as an empty dictionary, so both can be
        /// appended to directly.
        /// </summary>
        public List<string> AllReturnDic = new List<string>();

        /// <summary>
        /// 用来存储红冲单号|被红冲单单据主键
        /// </summary>
        public Dictionary<string, string> isRedList = new Dictionary<string, string>();

        /// <summary>
        /// 全额退款的标志
        /// </summary>
        public bool isAllRefund { get; set; }

        /// <summary>
        /// 转核销方式 1:合并转(对应应付老成本满足条件的转核销) 2:单单转(对应应付老情形： 供应商标识为个人 或者 启用应付预存时 不满足合并转的转核销)
        /// 仅适用于供应商款退结算款的方式
        /// </summary>
        public String transferMode { get; set; }

        /// <summary>
        /// 坏账收回核销开关：是否核销费用开关
        /// </summary>
        public bool isWriteOffExpense
        { get; set; }

        /// <summary>
        /// 配比匹配规则,有些类型的单据组织和币别的字段名是不一样的
        /// 目前应收应主要匹配2.0的业务和财务关系，1表示匹配业务关系，2表示匹配财务关系，3id需要置空
        /// key:字典名称   value:id
        /// </summary>
        public Dictionary<string, string> MustFields { get; set; }

        /// <summary>
        /// 自定义配比字段
        /// </summary>
        public string strUserDefine { get; set; }
        #endregion

    }
}
