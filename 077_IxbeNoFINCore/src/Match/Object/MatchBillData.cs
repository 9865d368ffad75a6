/*
 * Wraps one DynamicObject row (FieldValues) from a write-off query and exposes its columns as
 * typed properties: ids, state, precisions, quantities and amounts. Alongside these are plain
 * in-memory properties for values that live only for one run. Static factories turn query rows
 * into objects, choosing an amount-based or quantity-based subtype from the row's FMatchFieldName.
 * They either list the objects, group them by FId or key them by FEntryId, and attach the row only
 * after construction. Setting the allowed quantity or amount also rebuilds the stored ceiling from
 * which the "not allowed" values are derived, and GetPriceDigits reads the currency's price
 * precision once through StrCtx.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Parameters;

#endregion

namespace IxbeNo.FIN.Core.Match.Object
{
    /// <summary>
    /// 核销单据专用数据
    /// </summary>
    [Serializable]
    public class MatchBillData
    {
        #region 属性

        /// <summary>
        /// 核销状态变化标志，生成收款幅时候用
        /// </summary>
        public bool TheIsMatch
        {
            // The value is stored as text, so the getter is true only when the stored value's
            // ToString is exactly "1", and the setter writes "1" or "0" rather than a bool.
            get { return FieldValues["FTheIsMatch"].ToString().Equals("1"); }
            set { FieldValues["FTheIsMatch"] = value ? "1" : "0"; }
        }

        /// <summary>
        /// 结算组织Id
        /// </summary>
        public long SettOrgId
        {
            // Like every FieldValues-backed getter, this needs FieldValues assigned first; the
            // factories assign it right after constructing each object.
            get { return Convert.ToInt64(FieldValues["FSETTLEORGID"]); }
        }

        /// <summary>
        /// 中间结果表Id
        /// </summary>
        public string FromId
        {
            get { return FieldValues["FFromId"].ToString(); }
        }

        /// <summary>
        /// 单据编码
        /// </summary>
        public string BillNo
        {
            get { return FieldValues["FSRCBILLNO"].ToString(); }
            set { FieldValues["FSRCBILLNO"] = value; }
        }

        /// <summary>
        /// 核销状态：核销、单边核销、取消核销
        /// </summary>
        public string MatchState
        {
            get { return FieldValues["FWRITTENOFFSTATUS"].ToString(); }
            set { FieldValues["FWRITTENOFFSTATUS"] = value; }
        }

        /// <summary>
        /// 往来单位
        /// </summary>
        public long Contacts
        {
            get { return Convert.ToInt64(FieldValues["FCONTACTUNIT"]); }
            set { FieldValues["FCONTACTUNIT"] = value; }
        }

        /// <summary>
        /// 往来单位类型
        /// </summary>
        public string ContactsType
        {
            get { return FieldValues["FCONTACTUNITTYPE"].ToString(); }
            set { FieldValues["FCONTACTUNITTYPE"] = value; }
        }

        /// <summary>
        /// 单据Id
        /// </summary>
        public long BillId
        {
            get { return Convert.ToInt64(FieldValues["FSRCBILLID"]); }
        }

        /// <summary>
        /// 业务配置Id
        /// </summary>
        public long BillConfigId
        {
            get { return Convert.ToInt64(FieldValues["FID"]); }
        }

        /// <summary>
        /// 是否费用单据
        /// </summary>
        public bool IsExpenseBill
        {
            // This compares the stored object itself with the string "1" through object.Equals,
            // without ToString, so it is true only when the column holds the string "1".
            get { return FieldValues["FIsExpenseBill"].Equals("1"); }
        }

        /// <summary>
        /// 单据方向（是否退货单）
        /// </summary>
        public bool IsReturn
        {
            // The test trims and ignores case, so " return " or "Return" count as a return; any
            // other direction text gives false.
            get { return FieldValues["FAmountDir"].ToString().Trim().Equals("RETURN", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// 单据分录Id
        /// </summary>
        public long EntryId
        {
            get
            {
                // Row-level data uses FSRCROWID; a zero row id falls back to the bill id. For
                // example, FSRCROWID 0 with FSRCBILLID 1001 returns 1001.
                var entryId = Convert.ToInt64(FieldValues["FSRCROWID"]);
                if (entryId == 0)
                {
                    entryId = Convert.ToInt64(FieldValues["FSRCBILLID"]);
                }
                return entryId;
            }
        }

        /// <summary>
        /// 本核销单实际核销数量 绝对值，临时数据，不保存数据库
        /// </summary>
        public decimal TheMatchQty
        {
            // This uses the same FTheMatchQty column as TheAllowMatchQty, but writing through this
            // setter leaves MaxMatchQty unchanged, while TheAllowMatchQty's setter recomputes it.
            get { return Convert.ToDecimal(FieldValues["FTheMatchQty"]); }
            set { FieldValues["FTheMatchQty"] = value; }
        }


        /// <summary>
        /// 本单金额精度
        /// </summary>
        public int AmountDigits
        {
            get { return Convert.ToInt32(FieldValues["FAmountDigits"]); }
        }

        /// <summary>
        /// 金额类字段本位币精度
        /// </summary>
        public int AmountLocalDigits
        {
            get { return Convert.ToInt32(FieldValues["FAmount_LCDigits"]); }
        }

        /// <summary>
        /// 单据金额舍入类型
        /// </summary>
        public int AmountRoundType
        {
            get
            {
                // The rounding-type column is optional in the row's dynamic type; when the type
                // lacks it, the getter returns 1 without touching FieldValues.
                if (FieldValues.DynamicObjectType.Properties.Contains("FAmountRoundType"))
                {
                    return Convert.ToInt32(FieldValues["FAmountRoundType"]);
                }
                return 1;
            }
        }

        /// <summary>
        /// 金额类字段本位币舍入类型
        /// </summary>
        public int AmountLocalRoundType
        {
            get
            {
                // The local-currency rounding type follows the same optional-column rule as
                // AmountRoundType: an absent column gives 1.
                if (FieldValues.DynamicObjectType.Properties.Contains("FAmount_LCRoundType"))
                {
                    return Convert.ToInt32(FieldValues["FAmount_LCRoundType"]);
                }
                return 1;
            }
        }

        /// <summary>
        /// 单据源金额已核金额，绝对值
        /// </summary>
        public decimal HadMatchAmountFor
        {
            get { return Convert.ToDecimal(FieldValues["FHadMatchAmountFor"]); }
            set { FieldValues["FHadMatchAmountFor"] = value; }
        }

        /// <summary>
        /// 核销状态为“核销”的金额总和
        /// </summary>
        public decimal WriteMatchAmount
        {
            get { return Convert.ToDecimal(FieldValues["FWriteMatchAmount"]); }
            set { FieldValues["FWriteMatchAmount"] = value; }
        }

        /// <summary>
        /// 源单金额
        /// </summary>
        public decimal OpenAmount
        {
            get { return Convert.ToDecimal(FieldValues["FOpenAmount"]); }
            set { FieldValues["FOpenAmount"] = value; }
        }

        /// <summary>
        /// 源单不含税金额本位币
        /// </summary>
        public decimal NoTaxAmountLocal
        {
            get { return Convert.ToDecimal(FieldValues["FNoTaxAmountLocal"]); }
            set { FieldValues["FNoTaxAmountLocal"] = value; }
        }

        /// <summary>
        /// 源单金额中已经核销的不含税金额本位币
        /// </summary>
        public decimal MatchNotTaxAmtLocal
        {
            get { return Convert.ToDecimal(FieldValues["FMatchNotTaxAmtLocal"]); }
            set { FieldValues["FMatchNotTaxAmtLocal"] = value; }
        }

        /// <summary>
        /// 汇率
        /// </summary>
        public decimal FExchangeRate
        {
            get { return Convert.ToDecimal(FieldValues["FEXCHANGERATE"]); }
            set { FieldValues["FEXCHANGERATE"] = value; }
        }

        /// <summary>
        /// 未核销金额(带小数)
        /// </summary>
        public decimal TheMatchOpenAmount
        {
            // The property name differs from its column; it reads and writes FCurOpenAmount.
            get { return Convert.ToDecimal(FieldValues["FCurOpenAmount"]); }
            set { FieldValues["FCurOpenAmount"] = value; }
        }

        /// <summary>
        /// 本次核销不含税金额
        /// </summary>
        public decimal FCurMatchNoTaxAmount
        {
            // This is backed by FCurMatchNotTaxAmount, which is a separate column from
            // FMatchNoTaxAmount and FTheMatchNoTaxAmount.
            get { return Convert.ToDecimal(FieldValues["FCurMatchNotTaxAmount"]); }
            set { FieldValues["FCurMatchNotTaxAmount"] = value; }
        }

        /// <summary>
        /// 本核销单实际的核销金额
        /// </summary>
        public decimal TheMatchAmount
        {
            // This shares FTheMatchAmount with TheAllowMatchAmount, but setting it here does not
            // rebuild MaxMatchAmount.
            get { return Convert.ToDecimal(FieldValues["FTheMatchAmount"]); }
            set { FieldValues["FTheMatchAmount"] = value; }
        }

        /// <summary>
        /// 差异表头核销金额
        /// </summary>
        public decimal DiffIvTaxAmount
        {
            // The value is the in-memory TheMatchIvAmount, which is not kept in FieldValues, minus
            // the stored FTheMatchAmount. For example, 105 − 100 = 5, and the result is negative
            // when the Iv amount is smaller.
            get { return TheMatchIvAmount - TheMatchAmount; }
        }

        /// <summary>
        /// 不含税金额
        /// </summary>
        public decimal NoTaxAmount
        {
            get { return Convert.ToDecimal(FieldValues["FNoTaxAmount"]); }
            set { FieldValues["FNoTaxAmount"] = value; }
        }

        /// <summary>
        /// 已核销不含税金额
        /// </summary>
        public decimal MatchNoTaxAmount
        {
            get { return Convert.ToDecimal(FieldValues["FMatchNoTaxAmount"]); }
            set { FieldValues["FMatchNoTaxAmount"] = value; }
        }

        /// <summary>
        /// 已核数量
        /// </summary>
        public decimal MatchQty
        {
            get { return Convert.ToDecimal(FieldValues["FMatchQty"]); }
            set { FieldValues["FMatchQty"] = value; }
        }

        /// <summary>
        /// 已加载数量
        /// </summary>
        public decimal JoinQty
        {
            get { return Convert.ToDecimal(FieldValues["FJOINQTY"]); }
            set { FieldValues["FJOINQTY"] = value; }
        }

        /// <summary>
        /// 换算系数
        /// </summary>
        public decimal ConversionRate
        {
            get { return Convert.ToDecimal(FieldValues["FConversionRate"]); }
            set { FieldValues["FConversionRate"] = value; }
        }

        /// <summary>
        /// 采购计价基本数量
        /// </summary>
        public decimal BuyIvQty
        {
            get { return Convert.ToDecimal(FieldValues["FBUYIVQTY"]); }
            set { FieldValues["FBUYIVQTY"] = value; }
        }

        /// <summary>
        /// 暂估数量
        /// </summary>
        public decimal ValuationQty
        {
            get { return Convert.ToDecimal(FieldValues["FValuationQty"]); }
            set { FieldValues["FValuationQty"] = value; }
        }

        /// <summary>
        /// 价格精度
        /// </summary>
        public int PriceUnitidDigits
        {
            get { return Convert.ToInt32(FieldValues["FPRICEUNITIDDigits"]); }
            set { FieldValues["FPRICEUNITIDDigits"] = value; }
        }

        /// <summary>
        /// 已核销数量
        /// </summary>
        public decimal WriteMatchQty
        {
            get { return Convert.ToDecimal(FieldValues["FWriteMatchQty"]); }
            set { FieldValues["FWriteMatchQty"] = value; }
        }

        /// <summary>
        /// 核销状态为“未核销”的数量总和
        /// </summary>
        public decimal NoWriteMatchQty
        {
            // The backing column is FNOMatchQty, which differs from the FNOTMatchAmount spelling
            // used by NoWriteMatchAmount.
            get { return Convert.ToDecimal(FieldValues["FNOMatchQty"]); }
            set { FieldValues["FNOMatchQty"] = value; }
        }

        /// <summary>
        /// 源分录剩余可核销数量，未核数量
        /// </summary>
        public decimal TheAllowMatchQty
        {
            // The read is identical to TheMatchQty, because both go to FTheMatchQty.
            get { return Convert.ToDecimal(FieldValues["FTheMatchQty"]); }
            set
            {
                // The remaining quantity must be stored before the ceiling is rebuilt; the next
                // line reads the current WriteMatchQty and SpecialQty.
                FieldValues["FTheMatchQty"] = value;
                // The ceiling is quantity already written + other side's quantity + remaining. For
                // example, WriteMatchQty 3, SpecialQty 2 and value 5 give MaxMatchQty 10.
                MaxMatchQty = (WriteMatchQty + SpecialQty + value);
            }
        }

        /// <summary>
        /// 单据其他方的已核销数量
        /// </summary>
        public decimal SpecialQty
        {
            get
            {
                decimal specialQty = 0;
                // FSpecialQTY is optional in the row type; when it is missing, the other side's
                // quantity counts as 0 in MaxMatchQty and TheNoAllowWMatchQty.
                if (FieldValues.DynamicObjectType.Properties.Contains("FSpecialQTY"))
                {
                    specialQty = Convert.ToDecimal(FieldValues["FSpecialQTY"]);
                }
                return specialQty;
            }
            set
            {
                // When the column is missing, the assignment is dropped silently and later reads
                // still return 0.
                if (FieldValues.DynamicObjectType.Properties.Contains("FSpecialQTY"))
                {
                    FieldValues["FSpecialQTY"] = value;
                }
            }
        }

        /// <summary>
        /// 单据最大核销数量
        /// </summary>
        public decimal MaxMatchQty
        {
            get { return Convert.ToDecimal(FieldValues["FMaxMatchQty"]); }
            set { FieldValues["FMaxMatchQty"] = value; }
        }

        /// <summary>
        /// 不允许核销的数量
        /// </summary>
        public decimal TheNoAllowWMatchQty
        {
            // The stored ceiling minus written and other-side quantities equals the last value
            // passed to TheAllowMatchQty until either term changes. With Max 10 and Special 2,
            // raising WriteMatchQty from 3 to 4 turns 5 into 4.
            get { return MaxMatchQty - WriteMatchQty - SpecialQty; }
        }

        /// <summary>
        /// 已加载金额
        /// </summary>
        public decimal JoinAmount
        {
            get { return Convert.ToDecimal(FieldValues["FJOINAMOUNT"]); }
            set { FieldValues["FJOINAMOUNT"] = value; }
        }

        /// <summary>
        /// 财务已核金额
        /// </summary>
        public decimal MatchAmount
        {
            get { return Convert.ToDecimal(FieldValues["FMatchAmount"]); }
            set { FieldValues["FMatchAmount"] = value; }
        }

        /// <summary>
        /// 财务已核本位币金额(未核销下带进来的)
        /// </summary>
        public decimal MatchAmountLocal
        {
            get { return Convert.ToDecimal(FieldValues["FMatchAmountLocal"]); }
            set { FieldValues["FMatchAmountLocal"] = value; }
        }

        /// <summary>
        /// 应付/应收总额
        /// </summary>
        public decimal ALLAMOUNT
        {
            get { return Convert.ToDecimal(FieldValues["FALLAMOUNT"]); }
            set { FieldValues["FALLAMOUNT"] = value; }
        }

        /// <summary>
        /// 核销状态为“未核销”的金额总和
        /// </summary>
        public decimal NoWriteMatchAmount
        {
            get { return Convert.ToDecimal(FieldValues["FNOTMatchAmount"]); }
            set { FieldValues["FNOTMatchAmount"] = value; }
        }

        /// <summary>
        /// 单据其他方的已核销金额
        /// </summary>
        public decimal SpecialAmountFor
        {
            get
            {
                decimal specialAmount = 0;
                // FSpecialAmountFor is optional, like FSpecialQTY; an absent column gives 0.
                if ((FieldValues.DynamicObjectType.Properties.Contains("FSpecialAmountFor")))
                {
                    specialAmount = Convert.ToDecimal(FieldValues["FSpecialAmountFor"]);
                }
                return specialAmount;
            }
            set
            {
                // A write to an absent column is ignored, so later reads still return 0.
                if (FieldValues.DynamicObjectType.Properties.Contains("FSpecialAmountFor"))
                {
                    FieldValues["FSpecialAmountFor"] = value;
                }
            }
        }

        /// <summary>
        /// 源分录剩余可核销金额，未核金额
        /// </summary>
        public decimal TheAllowMatchAmount
        {
            get { return Convert.ToDecimal(FieldValues["FTheMatchAmount"]); }
            set
            {
                // The allowed amount must be written before the ceiling is computed from the
                // current WriteMatchAmount and SpecialAmountFor.
                FieldValues["FTheMatchAmount"] = value;
                // For example, WriteMatchAmount 200, SpecialAmountFor 50 and value 150 give
                // MaxMatchAmount 400.
                MaxMatchAmount = (WriteMatchAmount + SpecialAmountFor + value);
            }
        }

        /// <summary>
        /// 最大金额
        /// </summary>
        public decimal MaxMatchAmount
        {
            get { return Convert.ToDecimal(FieldValues["FMaxMatchAmount"]); }
            set { FieldValues["FMaxMatchAmount"] = value; }
        }

        /// <summary>
        /// 不允许核销的金额
        /// </summary>
        public decimal TheNoAllowWriteAmount
        {
            // This mirrors TheNoAllowWMatchQty for amounts; with the figures above it returns 400
            // − 200 − 50 = 150.
            get { return MaxMatchAmount - WriteMatchAmount - SpecialAmountFor; }
        }

        /// <summary>
        /// 不允许加载的金额
        /// </summary>
        public decimal TheNoAllowJoinAmount
        {
            // Only the ceiling and the loaded amount count here. For example, MaxMatchAmount 400
            // and JoinAmount 120 give 280, and WriteMatchAmount and SpecialAmountFor play no part.
            get { return MaxMatchAmount - JoinAmount; }
        }

        /// <summary>
        /// 核销金额
        /// </summary>
        public decimal TheMatchIvAmount { get; set; }

        /// <summary>
        /// 核销数量
        /// </summary>
        public decimal TheMatchIvQty { get; set; }

        /// <summary>
        /// 核销金额(不含税)
        /// </summary>
        public decimal TheMatchNoTaxAmount
        {
            // This value is stored in FieldValues, unlike TheMatchIvAmount and NoTaxAmountExp,
            // which exist only on the object.
            get { return Convert.ToDecimal(FieldValues["FTheMatchNoTaxAmount"]); }
            set { FieldValues["FTheMatchNoTaxAmount"] = value; }
        }

        /// <summary>
        /// 核销金额(费用单据专用)
        /// </summary>
        public decimal NoTaxAmountExp { get; set; }

        /// <summary>
        /// 核销单生成方式：人工生成、自动生成（预存生成）、匹配（销售出库单）匹配（简单）、匹配（复杂）
        /// </summary>
        public long FGenType { get; set; }

        /// <summary>
        /// 差异单据表单标识
        /// </summary>
        public string FIVFormID { get; set; }

        /// <summary>
        /// 核销方法
        /// </summary>
        public string FMatchCalMethod { get; set; }

        /// <summary>
        /// 转入往来客户
        /// </summary>
        public long FInCustomerId { get; set; }

        /// <summary>
        /// 新截止时间
        /// </summary>
        public DateTime? FNewEndDate { get; set; }

        /// <summary>
        /// 新业务日期
        /// </summary>
        public DateTime? FNewDate { get; set; }

        /// <summary>
        /// 转出汇率
        /// </summary>
        public decimal ExchangeRateOut { get; set; }

        /// <summary>
        /// 转入汇率
        /// </summary>
        public decimal ExchangeRateIn { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string FRemark { get; set; }

        #endregion
        /// <summary>
        /// 创建下推生成的核销对象
        /// </summary>
        /// <param name="dys"></param>
        /// <param name="isMatch"></param>
        /// <returns></returns>
        public static List<MatchBillData> CreateWriteOffDatas(DynamicObjectCollection dys, bool isMatch = true)
        {
            // The method builds one object per row in input order, with no grouping and no removal
            // of duplicates. Unlike the grouping Create overloads, it leaves IsWriteSpecailAmount
            // false.
            var listData = new List<MatchBillData>();
            MatchBillData data;
            foreach (DynamicObject dy in dys)
            {
                // The subtype is chosen from the row's FMatchFieldName before the row is attached,
                // so FieldValues-backed properties cannot be read until the next line runs.
                data = CreateBilldata(dy, isMatch);
                data.FieldValues = dy;
                listData.Add(data);
            }
            return listData;
        }

        /// <summary>
        /// 获取本单核销的差异不含税金额
        /// </summary>
        public decimal DiffNoTaxAmount { get; set; }

        /// <summary>
        /// 业务配置属性字段
        /// </summary>
        public DynamicObject FieldValues { get; set; }

        /// <summary>
        /// 核销运行的上下文（数量核销按它取价格精度）
        /// </summary>
        public Kingdee.BOS.Context StrCtx { get; set; }

        /// <summary>
        /// Because this field is excluded from serialization, a deserialized object starts with no
        /// cached value and queries again on its next GetPriceDigits call.
        /// </summary>
        [NonSerialized]
        private int? _priceDigits;

        /// <summary>
        /// 单价精度：本单币别（FCURRENCYID）在币别资料 T_BD_CURRENCY 中的 FPRICEDIGITS，经 StrCtx 读取，每个对象只取一次
        /// </summary>
        public int GetPriceDigits()
        {
            // The query runs only on the first call. Later calls return the cached digits even if
            // FieldValues["FCURRENCYID"] has since changed.
            if (!_priceDigits.HasValue)
            {
                // Both StrCtx and FieldValues with FCURRENCYID must be set before this call; the
                // currency id is passed as an Int64 SQL parameter.
                System.Data.DataSet ds = Kingdee.BOS.ServiceHelper.DBServiceHelper.ExecuteDataSet(StrCtx,
                    "SELECT FPRICEDIGITS FROM T_BD_CURRENCY WHERE FCURRENCYID = @FCURRENCYID",
                    new List<Kingdee.BOS.SqlParam> { new Kingdee.BOS.SqlParam("@FCURRENCYID", Kingdee.BOS.KDDbType.Int64, Convert.ToInt64(FieldValues["FCURRENCYID"])) });
                // The method takes the first column of the first row. If no currency row matches,
                // there is no Rows[0], the indexer throws, and the cache stays empty, so the next
                // call queries again.
                _priceDigits = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            }
            return _priceDigits.Value;
        }

        /// <summary>
        /// 是否修改过来金额，以此产生未核金额差，实现未核销过来的金额最后一笔核销时候补差
        /// </summary>
        public bool IsWriteAmount { get; set; }

        /// <summary>
        /// 是否修改过未核金额（除未核销操作外）
        /// </summary>
        public bool IsNoChangeAmount { get; set; }

        /// <summary>
        /// 核销分组参数
        /// </summary>
        public MatchCalParameters MatchPara { get; set; }

        /// <summary>
        /// 是否是核销对象
        /// </summary>
        public bool IsMatch { get; set; }

        /// <summary>
        /// 是否直接修改未核销特殊单据金额
        /// </summary>
        public bool IsWriteSpecailAmount { get; set; }

        /// <summary>
        /// 是否从中间结果表核销
        /// </summary>
        public bool IsOneSourceEntry { get; set; }

        /// <summary>
        /// 红冲蓝补，回冲金额
        /// </summary>
        public decimal RedToBlueSourceAmount { get; set; }

        /// <summary>
        /// 红冲蓝补，回冲数量
        /// </summary>
        public decimal RedToBlueSourceQty { get; set; }

        /// <summary>
        /// 红冲蓝补，回冲不含税金额
        /// </summary>
        public decimal RedToBlueSourceNoTaxAmount { get; set; }

        /// <summary>
        /// 红冲蓝补，回冲本位币金额
        /// </summary>
        public decimal RedToBlueSourceAmountLocal { get; set; }

        /// <summary>
        /// 红冲蓝补，回冲本位币不含税金额
        /// </summary>
        public decimal RedToBlueSourceNoTaxAmountLocal { get; set; }

        #region 函数

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="isMatch"></param>
        public MatchBillData(bool isMatch = true)
        {
            // Only IsMatch is set here; FieldValues stays null until a factory or the caller
            // assigns it.
            IsMatch = isMatch;
        }

        /// <summary>
        /// 由核销过来的金额数据计算本单的金额数据
        /// </summary>
        /// <param name="debitEntrys">源核销对象集合</param>
        /// <param name="isWriteIvAmount">是否需要赋值到核销金额和核销不含税金额</param>
        public virtual void CalIvTaxAmount<T>(IEnumerable<T> debitEntrys, bool isWriteIvAmount = true) where T : MatchBillData
        {
        }

        /// <summary>
        /// 增加本单核销当前数量
        /// </summary>
        /// <param name="qty">核销数量</param>
        /// <param name="ivQty">计价数量</param>
        /// <param name="noTaxAmount">核销不含税金额</param>
        /// <param name="amount">核销含税金额</param>
        /// <param name="ivTaxAmount">差异核销不含税金</param>
        /// <param name="isLastDiff">是否最后一笔差异核销</param>
        /// <param name="noTaxAmountLocal">核销不含税本位币金额</param>
        /// <param name="amountLocal">核销含税本位币金额</param>
        public virtual void AddTheMatchQty(decimal qty, decimal ivQty, decimal noTaxAmount, decimal amount,
            decimal ivTaxAmount, bool isLastDiff, decimal noTaxAmountLocal, decimal amountLocal)
        {
        }

        /// <summary>
        /// 匹配场景增加本单核销当前数量
        /// </summary>
        /// <param name="qty"></param>
        /// <param name="ivQty"></param>
        /// <param name="noTaxAmount"></param>
        /// <param name="amount"></param>
        /// <param name="ivTaxAmount"></param>
        /// <param name="isLastDiff"></param>
        public virtual void AddTheMatchQty(decimal qty, decimal ivQty = 0m,
            decimal noTaxAmount = 0m, decimal amount = 0m, decimal ivTaxAmount = 0m, bool isLastDiff = false)
        {
        }

        /// <summary>
        /// 增加本单核销当前数量
        /// </summary>
        /// <param name="qty">核销数量</param>
        /// <param name="ivQty">计价数量</param>
        /// <param name="noTaxAmount">核销不含税金额</param>
        /// <param name="amount">核销含税金额</param>
        /// <param name="ivTaxAmount">差异核销不含税金</param>
        /// <param name="isLastDiff">是否最后一笔差异核销</param>
        /// <param name="noTaxAmountLocal">核销不含税本位币金额</param>
        /// <param name="amountLocal">核销含税本位币金额</param>
        /// <param name="srcQty">源单核销数量</param>
        public virtual void AddTheMatchQty(decimal qty, decimal ivQty, decimal noTaxAmount, decimal amount,
            decimal ivTaxAmount, bool isLastDiff, decimal noTaxAmountLocal, decimal amountLocal, decimal srcQty)
        {
        }

        /// <summary>
        /// 增加本单核销当前金额
        /// </summary>
        /// <param name="amount">步骤一：源核销单的组核销金额合计</param>
        /// <param name="ivTaxAmount">步骤三：差异单的组核销金额（不含税）合计</param>
        /// <param name="isLastDiff">是否最后一笔差异核销</param>
        /// <param name="ivNotTaxAmount">步骤三：差异单的组核销金额合计</param>
        public virtual void AddTheMatchAmount(decimal amount, decimal ivTaxAmount = 0m, bool isLastDiff = false, decimal ivNotTaxAmount = 0m)
        {
        }

        /// <summary>
        /// 创建数据对象类
        /// </summary>
        /// <param name="dys"></param>
        /// <param name="isMatch">核销对象为false，按预核销对象创建</param>
        /// <returns></returns>
        public static Dictionary<long, List<MatchBillData>> Create(List<DynamicObject> dys, bool isMatch = true)
        {
            // Rows are grouped by FId, and each list keeps input order. For example, FId values 7,
            // 9, 7 give key 7 → [first, third] and key 9 → [second].
            Dictionary<long, List<MatchBillData>> matchDatas =
                new Dictionary<long, List<MatchBillData>>();
            MatchBillData data;
            foreach (DynamicObject dy in dys)
            {
                long id = Convert.ToInt64(dy["FId"]);
                // The subtype comes from FMatchFieldName, and the row is attached immediately
                // afterwards.
                data = CreateBilldata(dy, isMatch);
                data.FieldValues = dy;
                // Objects grouped by the Create overloads get true here. Objects from
                // CreateWriteOffDatas, CreateSpecialDatas and the single-row Create keep the
                // default false.
                data.IsWriteSpecailAmount = true;
                // A row whose FId is already a key is appended to that list; otherwise a new
                // one-element list starts the group.
                if (matchDatas.Any(p => p.Key == id))
                {
                    matchDatas[id].Add(data);
                }
                else
                {
                    var tmpDatas = new List<MatchBillData> { data };
                    matchDatas.Add(id, tmpDatas);
                }
            }

            return matchDatas;
        }

        /// <summary>
        /// 创建数据对象类
        /// </summary>
        /// <param name="dys"></param>
        /// <param name="isMatch">核销对象为false，按预核销对象创建</param>
        /// <returns></returns>
        public static Dictionary<long, List<MatchBillData>> Create(DynamicObjectCollection dys, bool isMatch = true)
        {
            // The collection is copied into a List and handed to the List overload, so grouping
            // and flags are identical.
            return Create(dys.ToList(), isMatch);
        }

        /// <summary>
        /// 创建数据对象类
        /// </summary>
        /// <param name="dys"></param>
        /// <param name="isMatch"></param>
        /// <param name="strMatchType"></param>
        /// <returns></returns>
        public static Dictionary<long, List<MatchBillData>> Create(DynamicObjectCollection dys, bool isMatch, string strMatchType)
        {
            // The grouping by FId and the IsWriteSpecailAmount flag match the List overload; the
            // only difference is that strMatchType is forwarded to the subtype constructors.
            Dictionary<long, List<MatchBillData>> matchDatas =
               new Dictionary<long, List<MatchBillData>>();
            MatchBillData data;
            foreach (DynamicObject dy in dys)
            {
                long id = Convert.ToInt64(dy["FId"]);
                data = CreateBilldata(dy, isMatch, strMatchType);
                data.FieldValues = dy;
                data.IsWriteSpecailAmount = true;
                if (matchDatas.Any(p => p.Key == id))
                {
                    matchDatas[id].Add(data);
                }
                else
                {
                    var tmpDatas = new List<MatchBillData> { data };
                    matchDatas.Add(id, tmpDatas);
                }
            }

            return matchDatas;
        }

        /// <summary>
        /// 将中间结果表数据转换为特殊单据数据对象
        /// </summary>
        /// <param name="dys"></param>
        /// <param name="isMatch"></param>
        /// <param name="strMatchType"></param>
        /// <returns></returns>
        public static Dictionary<long, MatchBillData> CreateSpecialDatas(DynamicObjectCollection dys, bool isMatch, string strMatchType = "")
        {
            // The result is keyed by FEntryId with one object per key. Dictionary.Add throws
            // ArgumentException when two rows share an FEntryId, so entry ids in dys must be
            // distinct.
            Dictionary<long, MatchBillData> matchDatas =
               new Dictionary<long, MatchBillData>();
            MatchBillData data;
            foreach (DynamicObject dy in dys)
            {
                var entryId = Convert.ToInt64(dy["FEntryId"]);
                // The optional strMatchType defaults to an empty string and is forwarded unchanged
                // to the subtype constructor.
                data = CreateBilldata(dy, isMatch, strMatchType);
                data.FieldValues = dy;
                matchDatas.Add(entryId, data);
            }
            return matchDatas;
        }

        /// <summary>
        /// 将中间结果表数据中可匹配数据转换为特殊单据数据对象（主要针对红蓝冲回写专有数据）
        /// </summary>
        /// <param name="dys"></param>
        /// <param name="isMatch"></param>
        /// <param name="strMatchType"></param>
        /// <returns></returns>
        public static Dictionary<long, MatchBillData> CreateSpecialDatas(DynamicObjectCollection dys, bool isMatch, string strMatchType, bool isRedToBlue)
        {
            Dictionary<long, MatchBillData> matchDatas =
               new Dictionary<long, MatchBillData>();
            MatchBillData data;
            foreach (DynamicObject dy in dys)
            {
                var entryId = Convert.ToInt64(dy["FEntryId"]);
                // Besides strMatchType, isRedToBlue is forwarded to the subtype constructor. The
                // same FEntryId uniqueness rule applies at the Add below.
                data = CreateBilldata(dy, isMatch, strMatchType, isRedToBlue);
                data.FieldValues = dy;
                matchDatas.Add(entryId, data);
            }
            return matchDatas;
        }

        /// <summary>
        /// 将中间结果表数据转换为特殊单据数据对象
        /// </summary>
        /// <param name="dys"></param>
        /// <param name="isMatch"></param>
        /// <returns></returns>
        public static Dictionary<long, MatchBillData> CreateSpecialDatas(DynamicObjectCollection dys, bool isMatch = true)
        {
            Dictionary<long, MatchBillData> matchDatas =
               new Dictionary<long, MatchBillData>();
            MatchBillData data;
            foreach (DynamicObject dy in dys)
            {
                var entryId = Convert.ToInt64(dy["FEntryId"]);
                // This overload passes no strMatchType, so the subtypes are built with only
                // isMatch; the Add still rejects duplicate FEntryId values.
                data = CreateBilldata(dy, isMatch);
                data.FieldValues = dy;
                matchDatas.Add(entryId, data);
            }
            return matchDatas;
        }

        /// <summary>
        /// 将中间结果表数据转换为特殊单据数据对象
        /// </summary>
        /// <param name="dys"></param>
        /// <param name="isMatch"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static Dictionary<long, MatchBillData> CreateSpecialDatas(DynamicObjectCollection dys, bool isMatch, MatchCalParameters para)
        {
            Dictionary<long, MatchBillData> matchDatas =
               new Dictionary<long, MatchBillData>();
            MatchBillData data;
            foreach (DynamicObject dy in dys)
            {
                var entryId = Convert.ToInt64(dy["FEntryId"]);
                // The para overload of CreateBilldata attaches MatchPara to each object; the row
                // is still attached afterwards here.
                data = CreateBilldata(dy, isMatch, para);
                data.FieldValues = dy;
                matchDatas.Add(entryId, data);
            }
            return matchDatas;
        }

        /// <summary>
        /// 创建数据对象
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="isMatch"></param>
        /// <returns></returns>
        public static MatchBillData Create(DynamicObject dy, bool isMatch = true)
        {
            // This builds a single object for one row; IsWriteSpecailAmount stays false and
            // MatchPara stays unset.
            MatchBillData data = CreateBilldata(dy, isMatch);
            data.FieldValues = dy;
            return data;
        }

        /// <summary>
        /// 创建数据对象
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="isMatch"></param>
        /// <returns></returns>
        private static MatchBillData CreateBilldata(DynamicObject dy, bool isMatch = true)
        {
            MatchBillData data;
            // If FMatchFieldName equals "FMatchAmount" ignoring case (for example "fmatchamount"),
            // an AmountMatchBillData is created. Any other text, such as "FMatchQty", yields a
            // QtyMatchBillData. The column must hold a value, since ToString is called on it.
            if (dy["FMatchFieldName"].ToString().Equals("FMatchAmount", StringComparison.OrdinalIgnoreCase))
            {
                data = new AmountMatchBillData(isMatch);
            }
            else
            {
                data = new QtyMatchBillData(isMatch);
            }
            return data;
        }

        /// <summary>
        /// 创建数据对象
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="isMatch"></param>
        /// <param name="strMatchType"></param>
        /// <returns></returns>
        private static MatchBillData CreateBilldata(DynamicObject dy, bool isMatch, string strMatchType)
        {
            MatchBillData data;
            // This uses the same amount-or-quantity rule as the basic CreateBilldata, passing
            // strMatchType ahead of isMatch to either constructor.
            if (dy["FMatchFieldName"].ToString().Equals("FMatchAmount", StringComparison.OrdinalIgnoreCase))
            {
                data = new AmountMatchBillData(strMatchType, isMatch);
            }
            else
            {
                data = new QtyMatchBillData(strMatchType, isMatch);
            }
            return data;
        }

        /// <summary>
        /// 创建数据对象
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="isMatch"></param>
        /// <param name="strMatchType"></param>
        /// <param name="isRedToBlue"></param>
        /// <returns></returns>
        private static MatchBillData CreateBilldata(DynamicObject dy, bool isMatch, string strMatchType, bool isRedToBlue)
        {
            MatchBillData data;
            // This uses the same selection rule, forwarding strMatchType, isMatch and isRedToBlue
            // in that order.
            if (dy["FMatchFieldName"].ToString().Equals("FMatchAmount", StringComparison.OrdinalIgnoreCase))
            {
                data = new AmountMatchBillData(strMatchType, isMatch, isRedToBlue);
            }
            else
            {
                data = new QtyMatchBillData(strMatchType, isMatch, isRedToBlue);
            }
            return data;
        }

        /// <summary>
        /// 创建数据对象
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="isMatch"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        private static MatchBillData CreateBilldata(DynamicObject dy, bool isMatch, MatchCalParameters para)
        {
            MatchBillData data;
            // This uses the same selection rule; the constructors receive only isMatch.
            if (dy["FMatchFieldName"].ToString().Equals("FMatchAmount", StringComparison.OrdinalIgnoreCase))
            {
                data = new AmountMatchBillData(isMatch);
            }
            else
            {
                data = new QtyMatchBillData(isMatch);
            }
            // MatchPara is assigned after construction, so during the subtype constructor it is
            // still null.
            data.MatchPara = para;
            return data;
        }
        #endregion
    }
}
