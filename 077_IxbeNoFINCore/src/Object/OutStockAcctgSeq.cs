/*
 * Turns raw entry rows and expense rows into accounting-entry objects for stock cost calculation.
 * Create groups the expense rows by their entry key, then builds one OutStockAcctgSeq per entry
 * row. For each one it copies the fields, works out whether the amount is fixed or still to be
 * calculated, and sets the price source. It then attaches the expense sub-entries, or a single
 * default one when the entry has none. The price, amount and surplus properties are not stored.
 * Each read adds them up again from the expense list and skips sub-entries marked for deletion, so
 * they follow any later edits to ListExpenses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN;


namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// One stock in/out entry being costed. Header fields are copied from a data row, while the
    /// money totals come from its Expenses children. Marked serializable so whole entries can be
    /// passed or copied as object graphs.
    /// </summary>
    [Serializable]
    public class OutStockAcctgSeq
    {
        /// <summary>
        /// 人工设定的核算单价
        /// </summary>
        public decimal SetAcctgPrice;
        /// <summary>
        /// 核算前的单价
        /// </summary>
        private decimal _prePrice;
        /// <summary>
        /// 核算前的金额
        /// </summary>
        private decimal _preAmount;
        /// <summary>
        /// Backing list for ListExpenses; built on first read, so callers never see null from the
        /// property.
        /// </summary>
        private List<Expenses> _listExpenses;
        /// <summary>
        /// Backing list for ListCFExpenses, the copy of the sub-entries used to compare data before
        /// saving; built on first read like _listExpenses.
        /// </summary>
        private List<Expenses> _listCFExpenses;
        /// <summary>
        /// Backing map for QuoteSeqQty, keyed by an upstream entry ID with a quantity value; built
        /// on first read.
        /// </summary>
        private Dictionary<long, decimal> _quoteSeqQty;

        #region 基本信息

        /// <summary>
        /// 存货维度ID
        /// </summary>
        public long StockDimeEntryId { get; set; }

        /// <summary>
        /// 成本维度ID
        /// </summary>
        public long AcctgDimeEntryId { get; set; }
        /// <summary>
        /// 取数量的小数位数
        /// </summary>
        public int QtyAccuracy { get; set; }

        /// <summary>
        /// 索引ID
        /// </summary>
        public long IndexEntryId { get; set; }

        /// <summary>
        /// 分录ID
        /// </summary>
        public long SeqEntryId { get; set; }

        /// <summary>
        /// 工序ID
        /// </summary>
        public long ProcessEntryId { get; set; }

        /// <summary>
        /// 来源单据类型
        /// </summary>
        public string BillFromId { get; set; }
        /// <summary>
        /// 来源单据名称
        /// </summary>
        public string BillFromName { get; set; }
        /// <summary>
        /// 来源单据类型
        /// </summary>
        public string BillTypeId { get; set; }
        /// <summary>
        /// 来源单据ID
        /// </summary>
        public long BillId { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessType { get; set; }
        /// <summary>
        /// 来源单据编码
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 来源单据单据体ID
        /// </summary>
        public long BillEntryId { get; set; }
        /// <summary>
        /// 来源单据单据体序号
        /// </summary>
        public long BillEntrySeq { get; set; }
        /// <summary>
        /// 来源单据期初是否直接传递
        /// </summary>
        public string TransferMDirect { get; set; }
        /// <summary>
        /// 金额是否已定
        /// </summary>
        public bool IsFixedAmount { get; set; }
        /// <summary>
        /// 记录核算前是否指定金额(即：记录外部传入时，分录金额是否已定，后续程序改变 IsFixedAmount的值，是否退回金额后增加一批存货材料)
        /// </summary>
        public bool IsFixedAmountBeforeAcctg { get; set; }
        /// <summary>
        /// 分录收发标识
        /// </summary>
        public InOutIndex InOutIndex { get; set; }
        /// <summary>
        /// 真实方向:包括期初
        /// </summary>
        public InOutIndex RealInOutIndex { get; set; }
        /// <summary>
        /// 是否需要生成单据还原凭证日志标识
        /// </summary>
        public bool VoucherLog { get; set; }
        /// <summary>
        /// 排序字段
        /// </summary>
        public int OrderByField { get; set; }
        /// <summary>
        /// 单据状态
        /// </summary>
        public string DocumentStatus { get; set; }
        /// <summary>
        /// 是否其他模块核算单据
        /// </summary>
        public bool IsOtherAcctg { get; set; }
        /// <summary>
        /// 出入库类型(领用出库，生产领用出库，采购退货出库)
        /// </summary>
        public OutInStockType OutInStockType { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 途耗数量
        /// </summary>
        public decimal PathLossQty { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 上一工序计算出来的金额
        /// </summary>
        public decimal UpCalAmount { get; set; }
        /// <summary>
        /// 是否移动平均法
        /// </summary>
        public bool IsWeightedAverageCal { get; set; }
        /// <summary>
        /// 计算数据类型
        /// </summary>
        public CalDataType CalDataType { get; set; }
        /// <summary>
        /// 调成本类型
        /// </summary>
        public string AdjCostBillType { get; set; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public long BaseUnitId { get; set; }
        /// <summary>
        /// 出入库单据是否已经调整发出成本
        /// </summary>
        public bool IsSettle { get; set; }
        /// <summary>
        /// 拿出库数量降成本(出入库单据是否已经调整发出成本)
        /// </summary>
        public decimal OutStockQty { get; set; }
        /// <summary>
        /// 结存数量(根据出库数量核算提前兑减，如果存在负库存则记录预暂估)
        /// </summary>
        public decimal SurplusQty { get; set; }
        /// <summary>
        /// 上一工序结存数量
        /// </summary>
        public decimal UpSurplusQty { get; set; }
        /// <summary>
        /// 工序计算路径
        /// </summary>
        public string CalProcess { get; set; }
        /// <summary>
        /// 是否需要重新提取单据上游单据(说明：需要取消发出成本计算、反结账 或者 非启用期间的入库核算后 必须重新取上游单据ID)
        /// </summary>
        public bool IsNeedAgainGetSourceBill { get; set; }
        /// <summary>
        /// 是否需要更新到来源单据上
        /// </summary>
        public bool IsUpdateSourceBill { get; set; }

        /// <summary>
        /// 分录核算后剩余金额
        /// </summary>
        public decimal SurplusAmount
        {
            // Recomputed on every read rather than cached, so it reflects the current expense
            // list.
            get
            {
                // Starts at zero, so an entry with no live sub-entries reports a surplus of 0.
                decimal lsAmount = new decimal(0);
                foreach (Expenses seqExpense in ListExpenses)
                {
                    // Sub-entries marked InsertType.Delete stay in the list until saving but no
                    // longer count toward any total.
                    if (seqExpense.InsertInto != InsertType.Delete)
                    {
                        lsAmount += seqExpense.SurplusAmount;
                    }
                }
                return lsAmount;
            }
        }

        /// <summary>
        /// 是否核算预处加工结转
        /// </summary>
        public bool ProphaseAdjSign { get; set; }

        /// <summary>
        /// 是否存在核算单据
        /// </summary>
        public AcctBillType IsAcctgBill { get; set; }
        /// <summary>
        /// 是否需要更新上游单据信息
        /// </summary>
        public bool IsUpBillInfo { get; set; }

        /// <summary>
        /// 期初计划跟踪号：
        /// 参数会计核算体系方案里设置的【期初来源中使用计划跟踪号】启用时，期初的上游单据跟踪号是存储在这个属性里，而不是SeqEntryId
        /// </summary>
        public long BeginSeqEntryId { get; set; }

        /// <summary>
        /// 存货_成本对象:材料Key用于判定材料对应的组件、部件（拆分拼装需要用来取所有料，该字段不为空才有这种逻辑）
        /// </summary>
        public string MaterialKey { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal AcctgPrice
        {
            // Picks the price in priority order: a manual price above zero first, then the
            // pre-accounting price when the entry must not be recalculated and its amount is
            // unchanged, and otherwise the sum of the live sub-entry prices.
            get
            {
                //存在人工调整优先处理该数据
                if (SetAcctgPrice > 0)
                {
                    // Only a strictly positive manual price takes precedence; a SetAcctgPrice of 0
                    // or less falls through to the checks below.
                    return SetAcctgPrice;
                }
                //人工调整存货单价  该金额是从明细单据传入的金额进行核算，核算后自动调整单价，为该核算单价，
                //避免在发总账后重新汇总时，重新计算物料单价，该值会发生变化，导致总账混乱
                //说明：总账余额表采用的物料的余额表数据;明细账采用的是单据单据核算数据，核算后的结果
                if (this.NoNeedAcctg && this._prePrice > 0 && this.AcctgAmount != 0 && this.AcctgAmount == this._preAmount)
                {
                    // Reached only when NoNeedAcctg is set, the stored pre-price is positive and
                    // the current non-zero amount still equals the stored pre-amount. For example,
                    // with a pre-price of 12.50 and amount 250 kept as 250, 12.50 is returned
                    // unchanged and is not recomputed from the sub-entries.
                    return this._prePrice;
                }
                // Fallback: the entry price is the sum of the live sub-entry unit prices. For
                // example, live expenses priced 2.50 and 1.25 give 3.75, while a deleted expense
                // priced 4.00 adds nothing.
                decimal lsPrice = new decimal(0);
                foreach (Expenses seqExpense in ListExpenses)
                {
                    if (seqExpense.InsertInto != InsertType.Delete)
                    {
                        lsPrice += seqExpense.AcctgExpensePrice;
                    }
                }
                return lsPrice;
            }
        }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal AcctgAmount
        {
            // Costed amount of the entry: the sum of AcctgExpenseAmount over sub-entries not
            // marked for deletion, recomputed on each read. AcctgPrice compares this against the
            // stored pre-amount.
            get
            {
                decimal lsAmount = new decimal(0);
                foreach (Expenses seqExpense in ListExpenses)
                {
                    if (seqExpense.InsertInto != InsertType.Delete)
                    {
                        lsAmount += seqExpense.AcctgExpenseAmount;
                    }
                }
                return lsAmount;
            }
        }

        /// <summary>
        /// 原始费用累计金额
        /// </summary>
        public decimal SumAmount
        {
            // Accumulated original expense amount: the sum of SumExpenseAmount over live
            // sub-entries. Create starts each sub-entry's SumExpenseAmount equal to its expense
            // amount.
            get
            {
                decimal lsAmount = new decimal(0);
                foreach (Expenses seqExpense in ListExpenses)
                {
                    if (seqExpense.InsertInto != InsertType.Delete)
                    {
                        lsAmount += seqExpense.SumExpenseAmount;
                    }
                }
                return lsAmount;
            }
        }

        /// <summary>
        /// 其他模块调用核算单的话:是否已更新前处理加工的标志
        /// </summary>
        public bool OhterCallUpdateProcess { get; set; }

        /// <summary>
        /// 分录核算后的差异金额
        /// </summary>
        public decimal DiffAcctgAmount
        {
            // Difference amount after costing: the sum of DiffExpenseAmount over live sub-entries,
            // with 0 when none are live.
            get
            {
                decimal lsAmount = new decimal(0);
                foreach (Expenses seqExpense in ListExpenses)
                {
                    if (seqExpense.InsertInto != InsertType.Delete)
                    {
                        lsAmount += seqExpense.DiffExpenseAmount;
                    }
                }
                return lsAmount;
            }
        }

        /// <summary>
        /// 子分录集合
        /// </summary>
        public List<Expenses> ListExpenses
        {
            // Creates the list on first read. Even after a null is assigned through the setter,
            // the next read returns a new empty list.
            get
            {
                if (this._listExpenses == null)
                {
                    this._listExpenses = new List<Expenses>();
                }
                return this._listExpenses;
            }
            // Replaces the whole list reference; the totals above then read from the new list.
            set
            {
                _listExpenses = value;
            }
        }

        /// <summary>
        /// 计保存前的子分录，为保存时做数据集比较而用
        /// </summary>
        public List<Expenses> ListCFExpenses
        {
            // Same lazy creation as ListExpenses, kept as a separate list so the pre-save snapshot
            // and the working list do not share one instance.
            get
            {
                if (this._listCFExpenses == null)
                {
                    this._listCFExpenses = new List<Expenses>();
                }
                return this._listCFExpenses;
            }
            set
            {
                _listCFExpenses = value;
            }
        }

        /// <summary>
        /// 后续核算对QuoteSeqAmount进行累积：目的是下级物料累积到父级物料上
        /// </summary>
        public Dictionary<long, decimal> QuoteSeqQty
        {
            // Creates the map on first read. Create adds the entry's own upstream key and quantity
            // here when isOtherCall is true.
            get
            {
                if (this._quoteSeqQty == null)
                {
                    this._quoteSeqQty = new Dictionary<long, decimal>();
                }
                return this._quoteSeqQty;
            }
            set
            {
                _quoteSeqQty = value;
            }
        }

        /// <summary>
        /// 维护需体现的 上游单据SeqID和对应数量
        /// </summary>
        public Dictionary<long, decimal> QuoteSeqAmount
        {
            // Stays null until GetQuoteSeqAmount runs; the private setter means only that method
            // fills it.
            get;
            private set;
        }

        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool GiveAway { get; set; }

        /// <summary>
        /// 维护获取所有费用值，用作更新上游单据时需核算费用值累加
        /// </summary>
        public void GetQuoteSeqAmount()
        {
            // Builds a new map each time, so calling the method again replaces any earlier result
            // instead of adding to it.
            Dictionary<long, decimal> resultQuoteSeqAmount = new Dictionary<long, decimal>();
            foreach (Expenses seqExpense in ListExpenses)
            {
                //存在相同的累加，不存在进行赋值
                foreach (var seq in seqExpense.QuoteSeqAmount)
                {
                    // Merges by key across all sub-entries, deleted ones included. For example,
                    // two expenses holding {7: 10} and {7: 5, 9: 3} produce {7: 15, 9: 3}.
                    if (resultQuoteSeqAmount.Any(p => p.Key == seq.Key))
                    {
                        resultQuoteSeqAmount[seq.Key] += seq.Value;
                    }
                    else
                    {
                        resultQuoteSeqAmount.Add(seq.Key, seq.Value);
                    }
                }
            }
            // Publishes the merged map. Sub-entries added after this call are not reflected until
            // the method runs again.
            this.QuoteSeqAmount = resultQuoteSeqAmount;
        }

        /// <summary>
        /// 供应商Id：主要用作采购发票处理中暂估入库获取供应商来源的信息
        /// </summary>
        public long SupplierId { get; set; }
        /// <summary>
        /// 生产接受工单使用 工单和生产任务单号
        /// </summary>
        public long ProduceDimeId { get; set; }

        /// <summary>
        /// 不允许核算核算
        /// </summary>
        public bool NoNeedAcctg { get; set; }
        /// <summary>
        /// 采购入库才会使用，取数组成物料时，取该部门的BOM
        /// </summary>
        public long DepartmentId { get; set; }
        /// <summary>
        /// 生成的出入库单据数据，需要包含IOS类型的出入库单据
        /// </summary>
        public bool IsGenForIOS { get; set; }

        /// <summary>
        /// 是否已经参与剩余价值核算
        /// </summary>
        public bool IsCaledRejectResidualValue { get; set; }
        /// <summary>
        /// 是否已取完下游单据的相关信息；主要用作没有归集下游单据需要判定是否取完下游单据
        /// </summary>
        public bool HaveDownBillInfo { get; set; }
        /// <summary>
        /// 已取完下游单据的相关信息
        /// </summary>
        public bool HaveGetDownBill { get; set; }
        /// <summary>
        /// 是否需要取加权平均计算的信息,旧标志，新的用 CalLevel=3来判定
        /// </summary>
        public bool NeedCalAverage { get; set; }
        /// <summary>
        /// 其他出库已经计算过，在使用的方式
        /// </summary>
        public bool OtherBillOutStockHaveCaled { get; set; }

        /// <summary>
        /// 核算价来源
        /// </summary>
        public AcctgPriceSource AcctgPriceSource { get; set; }

        /// <summary>
        /// 核算价日期：当核算价来源为系统暂估还原\手工暂估还原时取回写的日期，否则取数据主体的账期
        /// </summary>
        public DateTime AcctgPriceDate { get; set; }

        /// <summary>
        /// 核算层次【状态标记】
        /// 
        /// 类型:int     
        /// 用法示例:
        /// 0   库存核算
        /// 1   存货拆分
        /// 2   生产订单核算
        /// 3   加权平均计算
        /// 4   未处理
        /// 需求来源:成本归集核算引擎重构项目
        /// </summary>
        public int CalLevel { get; set; }
        /// <summary>
        /// 首次核算金额
        /// </summary>
        public decimal FirstCalAmount { get; set; }
        /// <summary>
        /// New entries default to updating upstream bill info. The residual-value flag starts
        /// false, and Create may set it again later.
        /// </summary>
        public OutStockAcctgSeq()
        {
            //新增默认勾选上(外部调用默认强制取值)
            IsUpBillInfo = true;
            //是否已处理服务类型日期反算物料剩余金额
            IsCaledRejectResidualValue = false;
        }
        #endregion

        /// <summary>
        /// 核心逻辑：从一个材料数组生成 OutStockAcctgSeq 对象集合
        /// </summary>
        public static List<OutStockAcctgSeq> Create(DynamicObjectCollection dySeqs, DynamicObjectCollection dyExpenses, OutStockAcctgParameters acctgParameters, bool isOtherCall = false)
        {
            // Groups the expense rows by their FSeqEntryId column, converted to long, so each
            // entry row can find its expenses by key in one lookup.
            Dictionary<long, List<DynamicObject>> dictExpenses = PublicFunction.GetDictInfoFromDynamicObjData<long>(dyExpenses, "FSeqEntryId",
                                                                                                                 o => Convert.ToInt64(o));
            List<OutStockAcctgSeq> result = new List<OutStockAcctgSeq>();
            List<DynamicObject> listDyExpenses = null;
            OutStockAcctgSeq newAcctgSeq = null;
            Expenses newExpenses = null;
            // Set once per call and shared by every row; it only decides whether the price-source
            // block further down runs.
            bool needSetAcctPrice = false;
            //判定是否需要处理核算价格的相关信息
            if (acctgParameters != null)
            {
                //当前是外部调用核算的话，则拿出外部传进来的特殊参数，控制当前的核算方式(目前客服维修业务不标准需要特殊处理)
                if (ParamUtil.HasCalType(acctgParameters, CalFlag.OutAcctg) ||
                    Convert.ToBoolean(acctgParameters.GetCurrParameter("CalOtherAcctgBillCal", false)))
                {
                    // Price-source handling is switched on when the parameters carry the OutAcctg
                    // calculation flag or the CalOtherAcctgBillCal parameter reads true.
                    needSetAcctPrice = true;
                }
            }

            #region 外部核算单据传入单据ID 和 对应是否固定的值(目前序列化，序列化方式较为特殊)
            // Optional map whose keys are "BillId&BillFromId". An entry that is marked as coming
            // from another module and matches a key is forced to a fixed amount below.
            Dictionary<string, bool> otherStockBillFixedDict = null;
            object tmpOtherStockBillFixedDictObj;
            if (acctgParameters != null)
            {
                tmpOtherStockBillFixedDictObj = acctgParameters.GetCurrParameter("otherStockBillFixedDict", false);
                if (tmpOtherStockBillFixedDictObj != null)
                {
                    // The "as" cast leaves the map null if the parameter holds a different type,
                    // and a null map skips the override later.
                    otherStockBillFixedDict = tmpOtherStockBillFixedDictObj as Dictionary<string, bool>;
                }
            }

            //缓存value值：单据ID&业务类型
            string keyValue = string.Empty;
            #endregion

            // Holds the current row's FSeqEntryId, used as the key for QuoteSeqQty and for each
            // expense's QuoteSeqAmount.
            int seqEntryId = 0;

            // Each row yields exactly one entry, and the result keeps the row order.
            foreach (DynamicObject dySeq in dySeqs)
            {
                newAcctgSeq = new OutStockAcctgSeq();
                // Flag columns in these rows hold "1" or "0" strings, so a flag is true only when
                // the text is exactly "1".
                newAcctgSeq.GiveAway = dySeq.GetValue("FGiveAway", "0").Equals("1");
                newAcctgSeq.SeqEntryId = dySeq.GetValue<long>("FEntryId", 0);
                newAcctgSeq.IndexEntryId = dySeq.GetValue<long>("FIndexEntryId", 0);
                newAcctgSeq.AcctgDimeEntryId = dySeq.GetValue<long>("FDimeEntryId", 0);
                newAcctgSeq.StockDimeEntryId = dySeq.GetValue<long>("FStockDimeEntryId", 0);
                newAcctgSeq.ProcessEntryId = dySeq.GetValue<long>("FProcessEntryId", 0);
                newAcctgSeq.BillFromId = dySeq.GetValue("FBillFromId", "");
                newAcctgSeq.BillFromName = dySeq.GetValue("FBillFromName", "");
                newAcctgSeq.Qty = dySeq.GetValue<decimal>("FQty", 0);
                newAcctgSeq.PathLossQty = dySeq.GetValue<decimal>("FPathLossQty", 0);
                newAcctgSeq.Amount = dySeq.GetValue<decimal>("FAcctgAmount", 0);
                newAcctgSeq.BaseUnitId = dySeq.GetValue<long>("FBaseUnitId", 0);
                // The stored integer is cast straight to InOutIndex. RealInOutIndex starts as the
                // same value and can later diverge for opening balances.
                newAcctgSeq.InOutIndex = (InOutIndex)dySeq.GetValue<int>("FInOutIndex", 0);
                //真实的方向
                newAcctgSeq.RealInOutIndex = newAcctgSeq.InOutIndex;
                newAcctgSeq.AdjCostBillType = dySeq.GetValue("FAdjCostBillType", "");
                newAcctgSeq.BusinessType = dySeq.GetValue("FBUSINESSTYPE", "0");
                //期初计划跟踪号
                newAcctgSeq.BeginSeqEntryId = dySeq.GetValue<long>("FBeginSeqEntryId", 0);
                //计算数据类型，如果计算数据类型为空，则从核算方向中取，期初的会涵盖期初时的处理
                if (dySeq.DynamicObjectType.Properties.ContainsKey("FCalDataType"))
                {
                    // An explicit FCalDataType column, when the row type has one, wins over the
                    // direction-based default below.
                    newAcctgSeq.CalDataType = (CalDataType)dySeq.GetValue<int>("FCalDataType", 0);
                }
                else
                {
                    // Without that column the type follows direction: Out gives CurrentOut, In
                    // gives CurrentIn and Other gives Begin. Any other value leaves CalDataType at
                    // its default.
                    switch (newAcctgSeq.InOutIndex)
                    {
                        case Core.InOutIndex.Out: newAcctgSeq.CalDataType = CalDataType.CurrentOut; break;
                        case Core.InOutIndex.In: newAcctgSeq.CalDataType = CalDataType.CurrentIn; break;
                        case Core.InOutIndex.Other: newAcctgSeq.CalDataType = CalDataType.Begin; break;
                        default: break;
                    }
                }
                // VoucherLog is only read when parameters are given and the call does not come
                // from the accounting bill itself; otherwise it stays false.
                if (acctgParameters != null && acctgParameters.IsAcctgBillCall == false)
                {
                    //凭证日志 该对象传递到 包装净重的时候是否还需要调用所以不需要判断核心库单据类型必须不为外部调用
                    //是否需要生成单据核算日志
                    newAcctgSeq.VoucherLog = dySeq.GetValue<string>("FVoucherLog", "0").Equals("1");
                }
                //来源单据 期初是否直接传递
                newAcctgSeq.TransferMDirect = dySeq.GetValue<string>("FTransferDirect", "");
                //单据状态
                newAcctgSeq.DocumentStatus = dySeq.GetValue<string>("FDocumentStatus", "");
                //是否其他类型的单据处理
                newAcctgSeq.IsOtherAcctg = dySeq.GetValue<string>("FIsOtherAcctg", "0").Equals("1");
                //出入库类型(领用出库，生产领用出库，采购退货出库)
                newAcctgSeq.OutInStockType = (OutInStockType)dySeq.GetValue<int>("FOutInStockType", 0);
                //单据类型
                newAcctgSeq.BillTypeId = dySeq.GetValue("FBillTypeId", "");
                //单据ID
                newAcctgSeq.BillId = dySeq.GetValue<long>("FBillId", 0);
                //单据编码
                newAcctgSeq.BillNo = dySeq.GetValue("FBillNo", "");
                //单据体ID
                newAcctgSeq.BillEntryId = dySeq.GetValue<long>("FBillEntryId", 0);
                //单据体序号
                newAcctgSeq.BillEntrySeq = dySeq.GetValue<long>("FBillSeqId", 0);
                //取数数量小数位
                newAcctgSeq.QtyAccuracy = dySeq.GetValue<int>("FPRECISION", 0);
                //出库核算数据是否已经调整发出成本
                newAcctgSeq.IsSettle = dySeq.GetValue<string>("FIsSettle", "0").Equals("1");
                //出库单据用于降成本的数量
                newAcctgSeq.OutStockQty = dySeq.GetValue<decimal>("FOutStockQty", 0);
                //是否核算预处加工结转的标志
                newAcctgSeq.ProphaseAdjSign = dySeq.GetValue<string>("FProphaseAdjSign", "0").Equals("1");
                //是否存出入库核算单据
                //比方预处理的时候，也有可能会调用K3.SCM.BizCtrl里的单据服务执行出入库核算操作，但是这个时候的出入库核算单据是预处理调整成本的，不会产生核算单据
                //生产订单关闭反核算的时候不需要存在核算单据(如：生产订单关闭是按组织进行关闭也允许跨组织关闭，所以有可能是外组织的协同核算，不能核算核算单据，因为核算单据没走OrgRelation关系取不到外组织核算单据)
                //此处的处理，需要对应注意同步到 OutStockAcctg 的同名字段中
                newAcctgSeq.IsAcctgBill = (AcctBillType)dySeq.GetValue<int>("FIsAcctgBill", 0);
                //剩余的数量
                newAcctgSeq.SurplusQty = newAcctgSeq.Qty;
                //是否需要更新到来源单据上
                newAcctgSeq.IsUpdateSourceBill = dySeq.GetValue<string>("FISUPDATESRCBILL", "0").Equals("1");
                //供应商 ：主要用作采购发票处理中暂估入库获取供应商来源的信息
                newAcctgSeq.SupplierId = dySeq.GetValue<long>("FSUPPLIERID", 0);
                //该参数只是针对生产入库客户工单的来源取值，其值是官链(工单任务跟踪号，生成任务单)
                newAcctgSeq.ProduceDimeId = dySeq.GetValue<long>("FProductDimeId", 0);
                //生成的出入库单据数据，需要包含IOS类型的出入库单据
                newAcctgSeq.IsGenForIOS = dySeq.GetValue<string>("FISGENFORIOS", "0").Equals("1");
                //采购入库会用到，BOM构成由这块的部门取
                newAcctgSeq.DepartmentId = dySeq.GetValue<long>("FDepartmentId", 0);

                //构建层级信息
                newAcctgSeq.CalLevel = dySeq.GetValue<int>("FLEVEL", 0);
                // Applies only when a system name other than "HS" is set and the run is not the
                // inner cycle calculation. In that case the listed source bill types never update
                // the accounting bill.
                if (!StringUtils.IsEmpty(acctgParameters.SysName) && acctgParameters.SysName != "HS"
                    && !acctgParameters.CurInnerCycleCal)//非手工暂估底稿
                {
                    if (newAcctgSeq.BillFromId == "SP_InStock" || newAcctgSeq.BillFromId == "SP_OUTSTOCK" ||
                        newAcctgSeq.BillFromId == "PRD_INSTOCK" || newAcctgSeq.BillFromId == "PRD_RetStock" || newAcctgSeq.BillFromId == "REM_INSTOCK" || newAcctgSeq.BillFromId == "REM_OUTSTOCK")//委外入库:委外入库没有采购发票单触发核算的情形，非法数据导致产成品作废成本为0
                    {
                        // NoUpdate here also affects the fixed-amount decision below, because
                        // NoUpdate does not match any of the update types that fix the amount.
                        newAcctgSeq.IsAcctgBill = AcctBillType.NoUpdate;
                    }
                }
                // For allocation entries from the two listed source types, an estimate or stock-in
                // accounting bill is dropped to NoUpdate when the entry is not yet settled.
                if (newAcctgSeq.OutInStockType == OutInStockType.Allocation)
                {
                    if (newAcctgSeq.BillFromId == "STK_InStock" || newAcctgSeq.BillFromId == "PUR_MRB")
                    {
                        //只使用分录核算单据的
                        if (newAcctgSeq.IsAcctgBill == AcctBillType.StockInEstimateUpdate || newAcctgSeq.IsAcctgBill == AcctBillType.StockInUpdate)
                        {
                            //该场景需要:取消采购入库调拨单的预暂估核算单据,并同步取消已更新调整后来源单据的段落
                            if (!newAcctgSeq.IsSettle)
                            {
                                newAcctgSeq.IsAcctgBill = AcctBillType.NoUpdate;
                            }
                        }
                    }
                }

                //当方向是入库的分录，检查是否赠品的类型
                if (newAcctgSeq.OutInStockType != OutInStockType.Allocation && (newAcctgSeq.OutInStockType != OutInStockType.Outsourcing && newAcctgSeq.GiveAway))
                {
                    //采购入库单的赠品需要处理，不核算预暂估
                    if (newAcctgSeq.BillFromId == "STK_InStock" || newAcctgSeq.BillFromId == "PUR_MRB")
                    {
                        //只使用分录核算单据的
                        if (newAcctgSeq.IsAcctgBill != AcctBillType.StockInEstimateUpdate && newAcctgSeq.IsAcctgBill != AcctBillType.StockInUpdate)
                        {
                            // Reached for gift entries that are neither allocation nor outsourcing
                            // and come from the listed source types. Any bill type other than the
                            // two stock-in updates becomes StockInEstimateUpdate, which then fixes
                            // the amount in the next step.
                            newAcctgSeq.IsAcctgBill = AcctBillType.StockInEstimateUpdate;
                        }
                    }
                }



                //入库核算单据，需要确定出入库核算单据的金额是否已经是核算后的金额
                //若核算的是客服维修业务，内部模块调用，则重新核算单据金额不能被当做固定的
                //出入库核算单据调整成本后、变更分录时
                if (newAcctgSeq.IsAcctgBill == AcctBillType.StockInUpdate || newAcctgSeq.IsAcctgBill == AcctBillType.StockInEstimateUpdate ||
                    newAcctgSeq.IsAcctgBill == AcctBillType.OutsourceInUpdate && (acctgParameters.SysName == "HS" || newAcctgSeq.ProduceDimeId == 0) ||
                    //在未产生核算凭证的情况下，未产生凭证的底稿的入库类单据不考虑马上连动处理
                    (newAcctgSeq.InOutIndex == InOutIndex.In && newAcctgSeq.VoucherLog) ||
                    (newAcctgSeq.VoucherLog && acctgParameters.VoucherIsUpdateBalance) ||
                    (acctgParameters.NoUpdateAcctgBillCost && newAcctgSeq.IsAcctgBill == AcctBillType.AcctgBillEdit))//取消更新
                {
                    // Because && binds tighter than ||, the outsourcing update type only counts
                    // when the system is "HS" or there is no production dimension; the other
                    // alternatives stand alone. Any match locks both the amount and recalculation.
                    newAcctgSeq.IsFixedAmount = true;
                    newAcctgSeq.NoNeedAcctg = true;
                }
                else if (acctgParameters.LevelCycleCal && newAcctgSeq.IsAcctgBill == AcctBillType.NoUpdate &&
                    !acctgParameters.CurInnerCycleCal && newAcctgSeq.ProduceDimeId > 0 && newAcctgSeq.InOutIndex == InOutIndex.In)//收货入库金额置为未定
                {
                    // In level-cycle runs outside the inner cycle, an incoming NoUpdate entry with
                    // a production dimension is left open so its amount can be calculated.
                    newAcctgSeq.IsFixedAmount = false;
                }
                else
                {
                    // Otherwise the row's own FIsFixedAmount flag decides.
                    newAcctgSeq.IsFixedAmount = dySeq.GetValue<string>("FIsFixedAmount", "0").Equals("1");
                }
                //程序互斥：当金额固定和更新出入库核算核算单据二者之间才需处理
                //特别处理：当核算单据未产生时不需要处理，产生凭证在根据更新核算单据(假设：产生凭证的时候不重新核算单据)
                if (newAcctgSeq.InOutIndex == InOutIndex.In && newAcctgSeq.IsSettle)
                {
                    // Incoming settled entries are checked again here, so these rules can clear a
                    // fixed flag set above. NoNeedAcctg is not cleared with it.
                    if (newAcctgSeq.Amount == 0 && !newAcctgSeq.GiveAway && !acctgParameters.OverOrgInSeqNoSettleCalAvg)
                    {
                        // A zero-amount, non-gift settled entry is treated as not fixed unless the
                        // cross-organization average parameter is set.
                        newAcctgSeq.IsFixedAmount = false;
                    }
                    if (newAcctgSeq.IsFixedAmount)
                    {
                        // A fixed settled entry with no voucher log and no accounting-bill update
                        // is reopened for calculation.
                        if (!newAcctgSeq.VoucherLog && newAcctgSeq.IsAcctgBill == AcctBillType.NoUpdate)
                        {
                            newAcctgSeq.IsFixedAmount = false;
                        }
                    }
                }

                //外部单据传递则需要覆盖
                if (newAcctgSeq.IsOtherAcctg && !ListUtils.IsEmpty<KeyValuePair<string, bool>>(otherStockBillFixedDict))
                {
                    // The key matches the map's format; for example, BillId 1001 with BillFromId
                    // STK_InStock gives "1001&STK_InStock".
                    keyValue = string.Format("{0}&{1}", dySeq.GetValue<long>("FBillId", 0), dySeq.GetValue<string>("FBillFromId", ""));
                    if (otherStockBillFixedDict.ContainsKey(keyValue))
                    {
                        // This override runs after all the earlier rules, so a listed bill from
                        // another module is always fixed and excluded from calculation.
                        newAcctgSeq.IsFixedAmount = true;
                        newAcctgSeq.NoNeedAcctg = true;
                    }
                }
                //存储非层次计算模式下的固定情况
                newAcctgSeq.IsFixedAmountBeforeAcctg = newAcctgSeq.IsFixedAmount;

                //标记层次核算时处理服务金额分配给剩余库存聚焦的存量	
                newAcctgSeq.IsCaledRejectResidualValue = false;
                //是否可以处理服务金额分配给剩余库存的参数
                //层次核算首次参与核算时，不历史核算单据取值时，金额设置为固定，所以没处理分配不应该退回
                if (acctgParameters.LevelCycleCal && newAcctgSeq.IsFixedAmountBeforeAcctg)
                {
                    // Recorded after every override, so IsFixedAmountBeforeAcctg holds the final
                    // fixed state as built. In level-cycle runs an entry fixed at this point
                    // counts as already handled for residual-value allocation.
                    newAcctgSeq.IsCaledRejectResidualValue = true;
                }

                //核算价的来源相关信息:当前有客服维修准则需求
                if (needSetAcctPrice)
                {
                    // Price source and date are read only when needSetAcctPrice was set for this
                    // call; otherwise both keep their defaults.
                    newAcctgSeq.AcctgPriceSource = (AcctgPriceSource)dySeq.GetValue<int>("FACCTGPRICESOURCE", 0);  //核算价 来源
                    newAcctgSeq.AcctgPriceDate = dySeq.GetValue<DateTime>("FACCTGPRICEDATE");   //核算价 日期
                    // A missing date (DateTime.MinValue) is replaced by the accounting start date.
                    // So is the date of any entry without a voucher log whose source is not one of
                    // the three hand-modified kinds.
                    if (newAcctgSeq.AcctgPriceDate == DateTime.MinValue    //核算价 日期 
                        || (!newAcctgSeq.VoucherLog && newAcctgSeq.AcctgPriceSource != AcctgPriceSource.HandModify_HSBill
                                                    && newAcctgSeq.AcctgPriceSource != AcctgPriceSource.HandModify_OutStockEstimate
                                                    && newAcctgSeq.AcctgPriceSource != AcctgPriceSource.HandModify_OtherAcctg))//取消还原 并且 非手工还原
                    {
                        newAcctgSeq.AcctgPriceDate = acctgParameters.AcctgTable.AcctgStartDate;
                    }


                    //调整单没有核算价来源，取默认值
                    if (newAcctgSeq.BillFromId == "HS_AdjustmentBill")
                    {
                        // Adjustment bills always get an Undefined price source, whatever was
                        // stored.
                        newAcctgSeq.AcctgPriceSource = AcctgPriceSource.Undefined;
                    }
                    //方向是入库
                    else if (newAcctgSeq.InOutIndex == InOutIndex.In)
                    {
                        //是由其他模块生成的核算单据
                        //当核算价来源未定  or  金额非固定时:置为由其他模块设置的核算单据
                        //对于客服维修来说，收货确认的时候回写核算价
                        if (newAcctgSeq.IsOtherAcctg)
                        {
                            // For incoming entries from other modules, an undefined source or an
                            // unfixed amount marks the price as set by the other module.
                            if (newAcctgSeq.AcctgPriceSource == AcctgPriceSource.Undefined ||
                                !newAcctgSeq.IsFixedAmount)
                            {
                                // A fixed entry that already has a source keeps it; only the two
                                // cases above are changed to OtherCal.
                                newAcctgSeq.AcctgPriceSource = AcctgPriceSource.OtherCal;
                            }
                        }
                        //核算价来源为空
                        else if (newAcctgSeq.AcctgPriceSource == AcctgPriceSource.Undefined && newAcctgSeq.Amount != 0)
                        {
                            //置为通过暂估价来进行核算的
                            newAcctgSeq.AcctgPriceSource = AcctgPriceSource.Estimate;
                        }
                    }
                    else
                    {
                        // For other directions an unfixed entry has its source cleared, except in
                        // the inner cycle calculation.
                        if (!newAcctgSeq.IsFixedAmount && !acctgParameters.CurInnerCycleCal)
                        {
                            newAcctgSeq.AcctgPriceSource = AcctgPriceSource.Undefined;
                        }
                    }
                }


                //若出入库核算单据已经是核算过的情况，记录核算前的单价和金额
                if (newAcctgSeq.NoNeedAcctg)
                {
                    // Keeps the row's price and amount from before costing, which AcctgPrice uses
                    // to return a stable price while the amount is unchanged.
                    newAcctgSeq._prePrice = dySeq.GetValue<decimal>("FPrice", 0);
                    newAcctgSeq._preAmount = dySeq.GetValue<decimal>("FAmount", 0);
                    // The pre-price becomes the manual price too, so AcctgPrice returns it first
                    // while it is above zero.
                    newAcctgSeq.SetAcctgPrice = newAcctgSeq._prePrice;
                }


                // A still-fixed entry takes FAcctgPrice as its manual price, replacing the
                // pre-price set just above. If the settle rules cleared IsFixedAmount, the FPrice
                // value remains instead.
                if (newAcctgSeq.IsFixedAmount)
                {
                    //取设定的
                    newAcctgSeq.SetAcctgPrice = dySeq.GetValue<decimal>("FAcctgPrice", 0);
                }
                // The upstream key comes from FSeqEntryId, a different column from FEntryId, which
                // becomes SeqEntryId and is used to look up the expenses.
                seqEntryId = dySeq.GetValue<int>("FSeqEntryId", 0);

                //防止后继核算时被清理掉，在构建时赋值
                if (isOtherCall)
                {
                    // Recorded while the object is built so this upstream quantity is in place
                    // before any later accounting step runs.
                    newAcctgSeq.QuoteSeqQty.Add(seqEntryId, newAcctgSeq.Qty);
                }

                //如果是组件拆分拼装,则记录子项材料对应组件
                if (newAcctgSeq.OutInStockType == OutInStockType.Assembly || newAcctgSeq.OutInStockType == OutInStockType.Splitbut)
                {
                    // The material key is only kept for assembly and split entries; all other
                    // entries leave it null.
                    newAcctgSeq.MaterialKey = dySeq.GetValue<string>("FMaterialKey", "");
                }

                #region 构建出入库核算费用头列表
                //出入库核算费用头项目
                newAcctgSeq.ListExpenses = new List<Expenses>();
                //有费用头时，则构建出入库核算费用头的内容
                if (dictExpenses.TryGetValue(newAcctgSeq.SeqEntryId, out listDyExpenses))
                {
                    // Each expense row becomes one sub-entry. The costed, original and accumulated
                    // amounts all start equal, and the unit price is amount divided by quantity,
                    // rounded to CalPricePrecision, or 0 when the quantity is 0. For example, 100
                    // over a quantity of 3 at precision 4 gives 33.3333.
                    foreach (DynamicObject dyItem in listDyExpenses)
                    {
                        newExpenses = new Expenses();
                        newExpenses.ExpensesId = dyItem.GetValue<long>("FExpensesItemId", 0);
                        //费用金额
                        newExpenses.AcctgExpenseAmount = dyItem.GetValue<decimal>("FExpensesAmount", 0);
                        //费用非核算过的
                        newExpenses.ExpensesAmount = newExpenses.AcctgExpenseAmount;
                        //费用累计金额 = 费用金额
                        newExpenses.SumExpenseAmount = newExpenses.AcctgExpenseAmount;
                        //核算单价 = 核算金额 / 数量
                        newExpenses.AcctgExpensePrice = newAcctgSeq.Qty == 0 ? 0 : Math.Round(newExpenses.ExpensesAmount / newAcctgSeq.Qty, acctgParameters.CalPricePrecision);
                        //费用累计单价 = 核算单价
                        newExpenses.SumExpensePrice = newExpenses.AcctgExpensePrice;

                        //注：QuoteSeqAmount不是复制获得，出入库单据校验用到了gidlist字段
                        if (isOtherCall)
                        {
                            // Each sub-entry records its amount against the same upstream key, and
                            // GetQuoteSeqAmount below adds these up per key.
                            newExpenses.QuoteSeqAmount.Add(seqEntryId, newExpenses.AcctgExpenseAmount);
                        }

                        // Expense rows that have no entry row under this key are never attached to
                        // any entry.
                        newAcctgSeq.ListExpenses.Add(newExpenses);
                    }
                }

                //构建接口方传递的费用相关信息
                newAcctgSeq.GetQuoteSeqAmount();

                //费用为空时，并且传入物料包含了金额时处理
                if (newAcctgSeq.ListExpenses.Count == 0)
                {
                    // Makes sure every entry has at least one sub-entry: a placeholder that uses
                    // the default expense item and is marked as new for saving.
                    newExpenses = new Expenses();
                    //对存在默认值设置为新增:缺省的情况下,标准已经没有这场景了，主要针对系统数据构建情况
                    newExpenses.InsertInto = InsertType.Insert;
                    //设置默认费用
                    newExpenses.ExpensesId = acctgParameters.DefaluteExpenseItemId;
                    //来源包含的存货金额 (的场景有：)
                    //1.接口传递了物料，指定费用时该标记为 ture(临时标记，带核算费用的时候该金额是不使用的) 
                    //2.系统中的数据来源  false 数据库构建有费用的时候，会将金额进行放置的AcctgExpenseAmount()
                    //3.采购退货物料导出时,没有传递保留费用列表该字段准备在此协同指向时设置
                    if (dyExpenses == null)
                    {
                        // Only when no expense data was passed at all does the placeholder take
                        // the row's FAcctgAmount. Otherwise it keeps whatever amount a new
                        // Expenses starts with.
                        newExpenses.AcctgExpenseAmount = dySeq.GetValue<decimal>("FAcctgAmount", 0);
                    }
                    // The placeholder gets no unit price here, so AcctgPrice for such an entry
                    // comes from SetAcctgPrice or from the Expenses default.
                    newAcctgSeq.ListExpenses.Add(newExpenses);
                }
                #endregion
                // Entries are added fully built. Later accounting steps read the flags and
                // expenses set above and do not re-read the rows.
                result.Add(newAcctgSeq);
            }
            // An empty dySeqs collection gives an empty list, not null.
            return result;
        }
    }
}
