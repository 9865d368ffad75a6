/*
 * Defines serializable holders that describe a voucher generation request. The source-bill
 * selection carries a list of templates; each template holds groups, each group holds entries,
 * each entry holds account mappings, and each mapping holds auxiliary items and factors. Most
 * members are plain properties. The exception is AccountFilterExt, which substitutes factor values
 * into a mapping's account filter and caches results in two static dictionaries shared by all
 * instances and threads. A few template getters derive field keys from SourceBillKey through
 * PublicFunction and VoucherCommon on every read.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core;
using IxbeNo.FIN.Core.Object;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 凭证来源单过滤用控制类
    /// </summary>
    [Serializable]
    public class VchSelectSourceBillInfor
    {
        /// <summary>
        /// 辅助性创建业务凭证（年初余额）
        /// </summary>
        private bool bCreateInitBizVch;

        #region 凭证关联信息

        /// <summary>
        /// 单据金额合并方式（系统参数设置的属性：singleUnoinType == Banll.全部合并,
        /// </summary>
        private VoucherUnionType unoinType = VoucherUnionType.UnoinAll;

        #endregion 凭证关联信息

        /// <summary>
        /// Starts with an empty template list so callers can add templates without a null check;
        /// BillIDS and LstCBTempTable are not created here and stay null until assigned.
        /// </summary>
        public VchSelectSourceBillInfor()
        {
            this.VchTemplate = new List<VCHTemplateInfor>();
            IgnoreBillNetControl = false;
        }

        #region 单据基本属性

        /// <summary>
        /// 单据Key
        /// </summary>
        public string SourceBillKey { get; set; }
        /// <summary>
        /// 业务对象
        /// </summary>
        public BusinessInfo BillBusinessInfo { get; set; }
        /// <summary>
        /// 单据名称
        /// </summary>
        public string SourceBillName
        {
            get
            {
                // Gives an empty string when no business info is set, otherwise the form name from
                // the metadata.
                return BillBusinessInfo == null ? "" : (string)BillBusinessInfo.GetForm().Name;
            }
        }
        /// <summary>
        /// 单据所属系统
        /// </summary>
        public string SystemID { get; set; }

        /// <summary>
        /// 单据单据ID键
        /// </summary>
        public String PKFieldName
        {
            get
            {
                // Unlike SourceBillName there is no null guard here, so BillBusinessInfo must be
                // assigned before this is read.
                return this.BillBusinessInfo.GetForm().PkFieldName;
            }
        }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNoFieldKey { get; set; }

        /// <summary>
        /// 单据ID（批量时不同单据ID都在这个对象）
        /// </summary>
        public string[] BillIDS { get; set; }

        #endregion 单据基本属性

        #region 凭证关联信息

        /// <summary>
        /// 单据金额合并方式（系统参数设置的属性：singleUnoinType == Banll.全部合并,
        /// </summary>
        public VoucherUnionType UnoinType
        {
            // Backed by unoinType, whose default is VoucherUnionType.UnoinAll, so all bill amounts
            // are merged unless a caller sets another mode.
            get { return this.unoinType; }
            set { unoinType = value; }
        }

        /// <summary>
        /// 合并字段描述（UnoinType == 按合并字段时，的字段描述）
        /// </summary>
        public string UnoinFieldDesc { get; set; }

        /// <summary>
        /// 合并字段（UnoinType == 按合并条件时，的字段KEY）
        /// </summary>
        public string UnoinField { get; set; }

        #endregion

        #region 凭证生成控制信息

        /// <summary>
        /// 是否存货核算明细查询界面生单
        /// </summary>
        public bool IsHSCalculate { get; set; }

        /// <summary>
        /// 存货核算明细查询界面模式(出入库|成本差异)
        /// </summary>
        public object OutInStockConfig { get; set; }

        #endregion 凭证生成控制信息
        #region 凭证模板信息处理

        /// <summary>
        /// 凭证模板对象
        /// </summary>
        public List<VCHTemplateInfor> VchTemplate { get; set; }

        #region 辅助性业务凭证

        /// <summary>
        /// 创建辅助核算类初始化凭证标证
        /// </summary>
        public bool CreateInitBizVch
        {
            // Backed by bCreateInitBizVch, which is false until set.
            get { return bCreateInitBizVch; }
            set { bCreateInitBizVch = value; }
        }

        #endregion

        #endregion

        #region 特殊控制
        /// <summary>
        /// 忽略单据网控
        /// </summary>
        public bool IgnoreBillNetControl { get; set; }
        /// <summary>
        /// 指定附加单据制单人
        /// </summary>
        public int SelCreatorId { get; set; }
        /// <summary>
        /// 设置单据的制单人Key
        /// </summary>
        public string SourceBillCreatorValue { get; set; }
        /// <summary>
        /// 对单据进行过滤
        /// </summary>
        public string BillFilter { get; set; }
        /// <summary>
        /// 临时表列表
        /// </summary>
        public List<Tuple<string,string,string>> LstCBTempTable { get; set; }

        #endregion 特殊控制
    }

    /// <summary>
    /// 凭证科目映射条目
    /// </summary>
    [Serializable]
    public class VchTemplateAcctItemInfor
    {
        /// <summary>
        /// String members start as empty strings so later comparisons and concatenations need no
        /// null check; ItemSourceCondition and MasterIDFieldKey are not set here and start as null.
        /// </summary>
        public VchTemplateAcctItemInfor()
        {
            this.FRecordID = "";
            this.ItemName = "";
            this.ItemKey = "";
            this.ItemSourceFieldKey = "";
            this.ItemSourceFieldDesc = "";
            this.ItemConstValueID = "";
            this.ItemConstValueDesc = "";
        }

        /// <summary>
        /// 记录标识
        /// </summary>
        public string FRecordID { get; set; }
        /// <summary>
        /// 核算维度名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 核算维度Key
        /// </summary>
        public string ItemKey { get; set; }
        /// <summary>
        /// 核算维度映射字段Key
        /// </summary>
        public string ItemSourceFieldKey { get; set; }
        /// <summary>
        /// 核算维度映射字段描述
        /// </summary>
        public string ItemSourceFieldDesc { get; set; }
        /// <summary>
        /// 核算维度映射常量值
        /// </summary>
        public string ItemConstValueID { get; set; }
        /// <summary>
        /// 核算维度映射常量值描述
        /// </summary>
        public string ItemConstValueDesc { get; set; }
        /// <summary>
        /// 辅助核算取值条件
        /// </summary>
        public string ItemSourceCondition { get; set; }
        /// <summary>
        /// 是否辅助核算类型折分
        /// </summary>
        public bool IsAllotType { get; set; }
        /// <summary>
        /// 核算维度主数据标识字段
        /// </summary>
        public string MasterIDFieldKey { get; set; }
    }

    /// <summary>
    /// 科目映射信息对象
    /// </summary>
    [Serializable]
    public class VchTemplateAcctMapInfor
    {
        /// <summary>
        /// Static cache shared by every instance and thread. It maps a filter that already has its
        /// factor values substituted to the result of PublicFunction.GetSpecalExpress. Every access
        /// locks the dictionary itself; entries are only added, so it grows with each distinct
        /// filter.
        /// </summary>
        private static Dictionary<string, string> dctAccountFilterExt = new Dictionary<string, string>();
        
        /// <summary>
        /// Static cache keyed by "filter;factorKey;factorValue". It holds the filter after that
        /// single factor has been substituted and is guarded by locking the dictionary itself.
        /// </summary>
        private static Dictionary<string, string> dctFactorKeyFactorValue = new Dictionary<string, string>();
        /// <summary>
        /// Account 0 with an empty filter and empty DetailItem and Factor lists is the starting
        /// state; FAcctMapID, FBillNo, AccountFilterDesc and AccountFieldKey start as null.
        /// </summary>
        public VchTemplateAcctMapInfor()
        {
            this.AccountID = 0;
            this.AccountFilter = "";
            this.DetailItem = new List<VchTemplateAcctItemInfor>();
            this.Factor = new List<VchTemplateAcctFactorInfor>();
            this.DetailIDFieldKey = "";
        }

        /// <summary>
        /// 科目映射ID
        /// </summary>
        public string FAcctMapID { get; set; }
        /// <summary>
        /// 帐套映射行单据编号
        /// </summary>
        public string FBillNo { get; set; }

        /// <summary>
        /// 会计科目表ID
        /// </summary>
        public long AccountTableID { get; set; }
        /// <summary>
        /// 科目ID
        /// </summary>
        public long AccountID { get; set; }
        /// <summary>
        /// 科目过滤条件 
        /// </summary>
        public string AccountFilter { get; set; }
        /// <summary>
        /// 科目过滤条件描述，用于界面显示
        /// </summary>
        public string AccountFilterDesc { get; set; }

        /// <summary>
        /// 现金流量类型
        /// </summary>
        public int CashFlowItem { get; set; }
        /// <summary>
        /// 现金流量间接类型
        /// </summary>
        public int CashFlowIndirectItem { get; set; }

        /// <summary>
        /// 是否单据科目
        /// </summary>
        public bool IsBillAccount { get; set; }
        /// <summary>
        /// 单据科目字段
        /// </summary>
        public string AccountFieldKey { get; set; }
        /// <summary>
        /// 单据明细ID字段,用于关联科目、核算项目与基础资料等
        /// </summary>
        public string DetailIDFieldKey { get; set; }
        /// <summary>
        /// 解析要素后的科目过滤条件
        /// </summary>
        public string AccountFilterExt
        {
            // Reading this property has a side effect: it sorts the Factor list in place by key
            // length, so other code sees the new order after the first read.
            get
            {
                if (this.Factor == null || this.Factor.Count == 0)
                {                  
                    // Without factors the raw AccountFilter is returned as is, and
                    // GetSpecalExpress is not applied.
                    return AccountFilter;
                }

                //2017-2-6 如果要素key中有包含另一个要素key的，要先换小的，后换大的。
                //如要素key有$700与$700A，先把$700A换掉，再换掉$700，避免$700A替换成002A的问题
                this.Factor.Sort(new TemplateAcctFactorComparer());

                // Carries the filter from one factor pass into the next, so each substitution
                // works on the output of the passes before it.
                string retAcctFilterExt = this.AccountFilter;              
                //倒序把制单人、制单机构替换的放在前面，避免在界面先添加要素，去掉条件，这里界面保存没有变更顺序处理（获取要素值的地方是顺序获取要素，获取值可能为空）导致要素没取到。
                for (int factoridx = this.Factor.Count - 1;factoridx>=0;factoridx--)
                {
                    //只有值有录入时可以替换
                    if (!String.IsNullOrWhiteSpace(Factor[factoridx].FactorValue))
                    {
                        // Because the current filter is part of the key, the same factor gets a
                        // separate cache entry for each filter state it meets.
                        string filterExprEncode = string.Format("{0};{1};{2}", retAcctFilterExt, Factor[factoridx].FactorKey, Factor[factoridx].FactorValue);
                        string filterExprEncodeEx = string.Empty;
                        bool factorCached;
                        // Only the lookup is locked. Two threads that miss at once both compute
                        // the result, and the later write overwrites the earlier one.
                        lock (dctFactorKeyFactorValue)
                        {
                            factorCached = dctFactorKeyFactorValue.TryGetValue(filterExprEncode, out filterExprEncodeEx);
                        }
                        
                        //查找缓存，提升性能，显示科目条数多时防止卡顿
                        if (!factorCached)
                        {
                            //使用系统工具类找表达式中值的位置，用于后面替换$字段
                            int[] posArray = CalcExprParser.GetExprValPosition(retAcctFilterExt);

                            // Collects the rebuilt filter. Pieces skipped by the dot checks are
                            // not appended on their own; they stay after exprPos and become part
                            // of the next appended segment.
                            StringBuilder bldExpr = new StringBuilder();

                            string singleExpr = "";
                            string singlePreExpr = "";
                            string singleNextExpr = "";
                            int exprPos = 0;
                            for (int i = 0; i < posArray.Length; i++)
                            {
                                // Runs from the last cut, exprPos, to just before index
                                // posArray[i] - 1, so after skipped pieces it spans several of
                                // them.
                                singleExpr = retAcctFilterExt.Substring(exprPos, posArray[i] - exprPos - 1);

                                // For the first boundary there is no earlier one, so the segment
                                // itself stands in; otherwise this is the piece between the
                                // previous boundary's cut and this one.
                                singlePreExpr = i - 1 >= 0 ? retAcctFilterExt.Substring(posArray[i - 1] - 1, posArray[i] - posArray[i - 1]) : singleExpr;

                                //因为要素KEY用小数点拼接的，如果存在$10数字的要素key，会替换返回$10.20这样的，会导致$10的替换
                                //所以排除$10的情况。
                                if (!StringUtils.EqualsIgnoreCase(singlePreExpr, "."))
                                {
                                    //如果不是最后一个，继续获取数据,如果是最后一个，不做特殊处理
                                    if (i + 1 < posArray.Length)
                                    {
                                        //因为要素key是小数点拼接，如果$10.20需要先获取.20的值，确定不是数字，则再获取当前值是否是，
                                        singleNextExpr = retAcctFilterExt.Substring(posArray[i] - 1, posArray[i + 1] - posArray[i]);

                                        //产生了替换要素中的小数点的都不做处理
                                        if (StringUtils.EqualsIgnoreCase(singleNextExpr, "."))
                                        {
                                            // Skipping leaves exprPos unchanged, so this piece and
                                            // the dot after it are joined with later pieces and
                                            // compared as one segment.
                                            continue;
                                        }
                                    }

                                    // A replacement happens only when the whole trimmed segment
                                    // equals the key, ignoring case. A segment that merely
                                    // contains the key, such as "$700A" for key "$700", is left
                                    // unchanged.
                                    if (StringUtils.EqualsIgnoreCase(singleExpr.Trim(), Factor[factoridx].FactorKey.Trim()))
                                    {
                                        // The key is escaped so characters such as $ or . in it
                                        // match literally; the replace works on the untrimmed
                                        // segment, so surrounding spaces are kept.
                                        singleExpr = Regex.Replace(singleExpr, Regex.Escape(Factor[factoridx].FactorKey), Factor[factoridx].FactorValue, RegexOptions.IgnoreCase);
                                    }
                                
                                    bldExpr.Append(singleExpr);
                                    // Moves the cut point so the next segment starts where this
                                    // one ended.
                                    exprPos = posArray[i] - 1;
                                }
                            }

                            // The remainder after the last cut is checked with the same
                            // whole-segment rule and appended; with an empty posArray this
                            // remainder is the whole filter.
                            if (exprPos < retAcctFilterExt.Length)
                            {
                                singleExpr = retAcctFilterExt.Substring(exprPos);
                                if (StringUtils.EqualsIgnoreCase(singleExpr.Trim(), Factor[factoridx].FactorKey.Trim()))
                                {
                                    singleExpr = Regex.Replace(singleExpr, Regex.Escape(Factor[factoridx].FactorKey), Factor[factoridx].FactorValue, RegexOptions.IgnoreCase);
                                }

                                bldExpr.Append(singleExpr);
                            }

                            // The rebuilt string becomes the working filter for the next, shorter
                            // key.
                            retAcctFilterExt = bldExpr.ToString();

                            //添加缓存
                            lock (dctFactorKeyFactorValue)
                            {
                                // Stores the result so the same filter, key and value are not
                                // parsed again.
                                dctFactorKeyFactorValue[filterExprEncode] = retAcctFilterExt;
                            }
                        }
                        else
                        {
                            // On a cache hit the stored substitution replaces the working filter
                            // and no parsing is done.
                            retAcctFilterExt = filterExprEncodeEx;
                        }    
                    }                         
                }

                //过滤条件中存在指定会计科目时，进行一次替换
                //如：会计科目=4001 and 核算项目=$20501（替换后如：会计科目in (4001,5301) and 核算项目=20501)
                //如：会计科目=4401 and 核算项目=$20502（替换后如：会计科目 like '4401%' and 核算项目=20502)
                //如：会计科目 like '1002%' and 核算项目=$20502
                string filterExprExt = string.Empty;
                // Second-stage lookup, keyed by the filter after all factors have been applied.
                bool filterCached;
                lock (dctAccountFilterExt)
                {
                    filterCached = dctAccountFilterExt.TryGetValue(retAcctFilterExt, out filterExprExt);
                }
                if (!filterCached)
                {
                    //获取特殊的科目表达式
                    filterExprExt = PublicFunction.GetSpecalExpress(retAcctFilterExt, false);
                    lock (dctAccountFilterExt)
                    {
                        // Stores the result under the substituted filter, so later reads with the
                        // same factor values skip GetSpecalExpress.
                        dctAccountFilterExt[retAcctFilterExt] = filterExprExt;
                    }
                }

                // Whenever at least one factor exists, the result goes through GetSpecalExpress,
                // even if no factor had a value to substitute.
                return filterExprExt;
            }
        }

        /// <summary>
        /// 优先级(小的优先粒度高)
        /// </summary>
        public int Priority { get; set; }
        /// <summary>
        /// 辅助核算条目
        /// </summary>
        public List<VchTemplateAcctItemInfor> DetailItem { get; set; }
        /// <summary>
        /// 科目映射要素的设置内容
        /// </summary>
        public List<VchTemplateAcctFactorInfor> Factor { get; set; }
        /// <summary>
        /// 核算项目的自定义条件表达式
        /// </summary>
        public string DetailCretiria { get; set; }
        /// <summary>
        /// 禁用状态
        /// </summary>
        public string ForbidStatus { get; set; }
        #region 比较方式
        /// <summary>
        /// 因为Factor里面维度之间存在包含的方式，所以用字符串比较，先处理字符串长度
        /// </summary>
        class TemplateAcctFactorComparer : IComparer<VchTemplateAcctFactorInfor>
        {
            /// <summary>
            /// Orders keys by ascending length, so after Sort the longest keys are at the end,
            /// where the reverse loop in AccountFilterExt starts. Keys of equal length keep no
            /// defined order because List.Sort is not stable, and a null FactorKey throws here.
            /// </summary>
            public int Compare(VchTemplateAcctFactorInfor x, VchTemplateAcctFactorInfor y)
            {
                return x.FactorKey.Length.CompareTo(y.FactorKey.Length);
            }

        }
        #endregion
    }

    /// <summary>
    /// 凭证模板条目对象
    /// </summary>
    [Serializable]
    public class VCHTemplateEntryInfor
    {
        /// <summary>
        /// Starts with an empty AccountMap list; all string members start as null.
        /// </summary>
        public VCHTemplateEntryInfor()
        {
            this.AccountMap = new List<VchTemplateAcctMapInfor>();
        }

        /// <summary>
        /// 分组标识
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// 分录标识
        /// </summary>
        public string TemplateEntryId { get; set; }

        /// <summary>
        /// 凭证分录类型
        /// </summary>
        public string VchEntryType { get; set; }

        /// <summary>
        /// 凭证分录类型
        /// </summary>
        public string VchEntryTypeName { get; set; }

        /// <summary>
        /// 科目映射信息
        /// </summary>
        public List<VchTemplateAcctMapInfor> AccountMap { get; set; }

        #region 借贷方向

        /// <summary>
        /// 借贷方向
        /// </summary>
        public string DCDirectory { get; set; }

        #endregion

        #region 分录值取值前台显示值

        /// <summary>
        /// 原币代码
        /// </summary>
        public string Currency { get; set; }
        /// <summary>
        /// 原币名称
        /// </summary>
        public string CurrencyDesc { get; set; }
        /// <summary>
        /// 汇率类型
        /// </summary>
        public string RateType { get; set; }
        /// <summary>
        /// 汇率
        /// </summary>
        public string Rate { get; set; }
        /// <summary>
        /// 原币汇率描述
        /// </summary>
        public string RateDesc { get; set; }
        /// <summary>
        /// 数量单位
        /// </summary>
        public string MeasureUnitID { get; set; }
        /// <summary>
        /// 数量单位
        /// </summary>
        public string MeasureUnitIDDesc { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public string Quantity { get; set; }
        /// <summary>
        /// 数量描述
        /// </summary>
        public string QuantityDesc { get; set; }
        /// <summary>
        /// 原币单价
        /// </summary>
        public string UnitPrice { get; set; }
        /// <summary>
        /// 原币单价描述
        /// </summary>
        public string UnitPriceDesc { get; set; }
        /// <summary>
        /// 原币转换因子
        /// </summary>
        public string AmountFor { get; set; }
        /// <summary>
        /// 原币转换因子描述
        /// </summary>
        public string AmountForDesc { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public string Amount { get; set; }
        /// <summary>
        /// 金额描述
        /// </summary>
        public string AmountDesc { get; set; }
        /// <summary>
        /// 摘要
        /// </summary>
        public string Expanation { get; set; }
        /// <summary>
        /// 摘要描述
        /// </summary>
        public string ExpanationDesc { get; set; }
        /// <summary>
        /// 结算方式ID
        /// </summary>
        public string SettleType { get; set; }
        /// <summary>
        /// 结算方式描述
        /// </summary>
        public string SettleTypeDesc { get; set; }
        /// <summary>
        /// 结算号
        /// </summary>
        public string SettleNo { get; set; }
        /// <summary>
        /// 结算号描述
        /// </summary>
        public string SettleNoDesc { get; set; }
        /// <summary>
        /// 过滤条件
        /// </summary>
        public string DataFilter { get; set; }
        /// <summary>
        /// 过滤条件描述
        /// </summary>
        public string DataFilterDesc { get; set; }

        #endregion

        #region 帐套条目部分

        /// <summary>
        /// 单据编号
        /// </summary>
        public string AcctMapBillNo { get; set; }

        /// <summary>
        /// 合并标志
        /// </summary>
        public bool NeedMerge { get; set; }

        /// <summary>
        /// 分录顺序
        /// </summary>
        public int FSeq { get; set; }

        /// <summary>
        /// 分录行号
        /// </summary>
        public int SubSeq { get; set; }

        /// <summary>
        /// 业务号
        /// </summary>
        public string BusNo { get; set; }
        /// <summary>
        /// 业务号描述
        /// </summary>
        public string BusNoDesc { get; set; }

        #endregion
    }

    /// <summary>
    /// 凭证模板分组对象
    /// </summary>
    [Serializable]
    public class VCHTemplateGroupInfor
    {
        /// <summary>
        /// Creates the lists and four of the dictionaries empty. DependenAmountFieldEntryPK and
        /// DependenAmountFieldEntryPKAs are not created here and stay null until assigned, so
        /// callers must set or check them before use.
        /// </summary>
        public VCHTemplateGroupInfor()
        {
            this.TemplateEntry = new List<VCHTemplateEntryInfor>();
            this.DependenField = new List<string>();
            this.DependenAmountField = new List<string>();
            this.DependenBaseDataOrgField = new List<string>();
            DependenAmountFieldEntry = new Dictionary<string, string>();
            DependenAmountFieldTempTbl = new Dictionary<string, string>();
            DependenAmountFieldTempTblCol = new Dictionary<string, string>();
            DependenAmountFieldTempTblColReal = new Dictionary<string, string>();
        }
        /// <summary>
        /// 模板标识
        /// </summary>
        public string TemplateId { get; set; }
        /// <summary>
        /// 分组序号
        /// </summary>
        public string GroupId { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName { get; set; }
        /// <summary>
        /// 单据过滤条件
        /// </summary>
        public String BillFilter { get; set; }
        /// <summary>
        /// 过滤条件说明
        /// </summary>
        public string DataFilterDesc { get; set; }
        /// <summary>
        /// 总账模式
        /// </summary>
        public string GlControl { get; set; }
        /// <summary>
        /// 分组排序号
        /// </summary>
        public int FSeq { get; set; }
        /// <summary>
        /// 模板分录对象
        /// </summary>
        public List<VCHTemplateEntryInfor> TemplateEntry { get; set; }
        /// <summary>
        /// 模版合并条件字段列表
        /// </summary>
        public List<String> DependenField { get; set; }
        /// <summary>
        /// 需要合并的金额字段（需要合并的条件可以下推出来）
        /// </summary>
        public List<string> DependenAmountField { get; set; }
        /// <summary>
        /// 组织内外部交易模式时，需要合并的业务组织相关的基础资料字段
        /// </summary>
        public List<string> DependenBaseDataOrgField { get; set; }
        /// <summary>
        /// 合并金额下推表头的价税合计（DependenAmount是HBaseQty，对应的是这个：价税合计字段Key）
        /// </summary>
        public Dictionary<string, string> DependenAmountFieldEntry { get; set; }

        /// <summary>
        ///二次确认需要下推的合并金额字段（DependenAmount是HBaseQty，对应的是这个：表头主键）
        /// </summary>
        public Dictionary<string, string> DependenAmountFieldEntryPK { get; set; }

        /// <summary>
        ///二次确认需要下推的合并金额字段（DependenAmount是HBaseQty，对应的是这个：表头主键，用于查询按业务日期汇总的表）
        /// </summary>
        public Dictionary<string, string> DependenAmountFieldEntryPKAs { get; set; }
        /// <summary>
        /// 合并金额下推临时表（DependenAmount是HBaseQty，对应的是这个：表名）
        /// </summary>
        public Dictionary<string, string> DependenAmountFieldTempTbl { get; set; }
        /// <summary>
        /// 合并金额下推临时表取值的列（DependenAmount是HBaseQty，对应的是这个：表名）
        /// </summary>
        public Dictionary<string, string> DependenAmountFieldTempTblCol { get; set; }
        /// <summary>
        /// 合并金额下推临时表实际需要比较的列（DependenAmount是HBaseQty，对应的是这个：表名）
        /// </summary>
        public Dictionary<string, string> DependenAmountFieldTempTblColReal { get; set; }
    }

    /// <summary>
    /// 凭证模板对象
    /// </summary>
    [Serializable]
    public class VCHTemplateInfor
    {
        /// <summary>
        /// Starts with an empty TemplateGroup list; PlugIns is not created and stays null until
        /// assigned.
        /// </summary>
        public VCHTemplateInfor()
        {
            this.TemplateGroup = new List<VCHTemplateGroupInfor>();
        }

        /// <summary>
        /// 模板标识
        /// </summary>
        public string TemplateId { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string SourceBillKey { get; set; }

        /// <summary>
        /// 是否特殊账簿
        /// </summary>
        public bool IsSpecialBook { get; set; }

        /// <summary>
        /// 模板描述
        /// </summary>
        public string TplDesc { get; set; }
        /// <summary>
        /// 模板编号
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// 科目体系
        /// </summary>
        public long AccountTableID { get; set; }
        /// <summary>
        /// 插件
        /// </summary>
        public List<IxbeNo.FIN.Core.PlugIn.AbstractBuildVoucherPlugIn> PlugIns { get; set; }
        /// <summary>
        /// 凭证字
        /// </summary>
        public string VoucherGroup { get; set; }
        /// <summary>
        /// 凭证字描述
        /// </summary>
        public string VoucherGroupDesc { get; set; }
        /// <summary>
        /// 凭证日期
        /// </summary>
        public string VoucherDate { get; set; }
        /// <summary>
        /// 凭证日期描述
        /// </summary>
        public string VoucherDateDesc { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        public string BusDate { get; set; }
        /// <summary>
        /// 核算体系
        /// </summary>
        public string AccountSystem
        {
            get
            {
                // Computed on each read from SourceBillKey through PublicFunction; nothing is
                // stored, so the value follows any change to SourceBillKey.
                return PublicFunction.GetBillFormAcctSysFieldKey(SourceBillKey);
            }
        }

        /// <summary>
        /// 核算组织
        /// </summary>
        public string AccountOrg { get; set; }
        /// <summary>
        /// 核算组织描述
        /// </summary>
        public string AccountOrgDesc { get; set; }
        /// <summary>
        /// 凭证排序
        /// </summary>
        public string VchSort { get; set; }
        /// <summary>
        /// 凭证排序描述
        /// </summary>
        public string VchSortDesc { get; set; }
        /// <summary>
        /// 模板分录分组
        /// </summary>
        public List<VCHTemplateGroupInfor> TemplateGroup { get; set; }
        /// <summary>
        /// 会计政策
        /// </summary>
        public string AccountAcctPolicyField
        {
            get
            {
                // Derived on each read from both SourceBillKey and MainEntryKey, so both should be
                // set before it is read.
                return PublicFunction.GetBillFormAcctPolicyFieldKey(SourceBillKey, MainEntryKey);
            }
        }
        /// <summary>
        /// 主表单ID
        /// </summary>
        public string MainEntryKey { get; set; }
        /// <summary>
        /// 特殊类型过滤字符串
        /// </summary>
        public string ExpecalBillTypeFilterString
        {
            get
            {
                // Evaluated again on each read through VoucherCommon, using SourceBillKey and a
                // false flag.
                return VoucherCommon.GetBillSpecialCriteria(this.SourceBillKey, false);
            }
        }
        /// <summary>
        /// 是否当日(当期)
        /// </summary>
        public bool IsSysDate { get; set; }
        /// <summary>
        /// 模板是否当(期)末
        /// </summary>
        public bool LastPeriodDay { get; set; }
        /// <summary>
        /// 表头凭证组ID控制
        /// </summary>
        public bool IsBookVchGroupId { get; set; }
        /// <summary>
        /// 分录合并控制：如果≥0，分录按模式合并
        /// </summary>
        public string VchEntryMergeMode { get; set; }
        /// <summary>
        /// 分录按摘要判断模式
        /// </summary>
        public string MergeBySummaryMode { get; set; }
        /// <summary>
        /// 常量值，公式返回报文的常量值获取地方（实际上，该常量值在凭证模板定义；增加该常量值结果的目的是做取值简化，不用得到分录列表之后，再搜索哪些分录的对方科目是应交增值税，增强可读性）
        /// </summary>
        public String ConstExp { get; set; }

        public string AttachSourceKey { get; set; }
    }
}
