/*
 * Tracks how much of one bill's quantity and amount has been matched, applying or reversing one
 * matching step per call through the AddTheMatchQty overloads. A forward step first trims the
 * requested quantity to what is still open. It then adds it to running totals inherited from the
 * base class, such as JoinQty, WriteMatchQty, SpecialQty, BuyIvQty, JoinAmount, MatchNoTaxAmount
 * and OpenAmount. Next it derives the step's amount. The step that makes JoinQty reach MatchQty
 * takes remainders so the totals close exactly. Earlier steps use one of three private calculators
 * chosen by FMatchCalMethod, or red-to-blue source values. Every call ends by refreshing the open
 * quantity and amount, MatchState and TheIsMatch, so the state read after a call reflects all
 * earlier calls in order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.Match.Object;
using System;

namespace IxbeNo.FIN.Core.Match
{
	/// <summary>
	/// Quantity-driven variant of AmountMatchBillData. On a forward step, amounts follow from the
	/// matched quantity; on a reversal, the caller's amounts are subtracted as given.
	/// </summary>
	[Serializable]
	public class QtyMatchBillData : AmountMatchBillData
	{
		/// <summary>
		/// All three constructors only forward their arguments to the base class; no state is set
		/// here.
		/// </summary>
		public QtyMatchBillData(bool isMatch = true)
	: base(isMatch) { }
		public QtyMatchBillData(string strRefMatchType, bool isMatch = true)
			: base(strRefMatchType, isMatch) { }

		public QtyMatchBillData(string strRefMatchType, bool isMatch, bool isRedToBlue)
			: base(strRefMatchType, isMatch, isRedToBlue) { }

		/// <summary>
		/// 单个核对计算
		/// </summary>
		/// <param name="qty"></param>
		/// <param name="BillNoTaxAmount"></param>
		/// <returns></returns>
		private decimal GetMatchCalAmount(decimal qty, out decimal BillNoTaxAmount)
		{
			// Prices are divided by ConversionRate and rounded to the price digits first, so a
			// zero ConversionRate or FPRICECOEFFICIENT makes the decimal division throw
			// DivideByZeroException.
			decimal MatchPriceCalMethodAmount = 0;
			decimal SourceBillNoTaxAmount = 0;
			decimal BillTaxAmount = 0;
			decimal Price = 0;
			decimal NoTaxPrice = 0;

			Price = FieldFormatterUtil.MathRound((Convert.ToDecimal(FieldValues["FPrice"]) / ConversionRate),
				(BOSEnums.Enu_RoundType)AmountRoundType, GetPriceDigits());
			NoTaxPrice = FieldFormatterUtil.MathRound((Convert.ToDecimal(FieldValues["FNoTaxPrice"]) / ConversionRate),
				(BOSEnums.Enu_RoundType)AmountRoundType, GetPriceDigits());

			// When FISTAX is "1", the tax-inclusive price is used and the tax is taken back out of the
			// discounted line amount. The two parts always add back to that discounted amount.
			// Example: qty 10, price 11.3, coefficient 1, discount 0, rate 13 gives 113, split
			// into 100 plus 13.
			if (FieldValues["FISTAX"].ToString() == "1")
			{
				// BillTaxAmount here holds the discount: qty times Price over FPRICECOEFFICIENT,
				// times FEntryDiscountRate percent. Example: qty 10, price 11.3, coefficient 1,
				// discount rate 10 gives 11.3.
				BillTaxAmount = FieldFormatterUtil.MathRound(((((qty * Convert.ToDecimal(Price)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"]))
					* Convert.ToDecimal(FieldValues["FEntryDiscountRate"])) / 100), (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);
				BillNoTaxAmount = FieldFormatterUtil.MathRound(((((qty * Convert.ToDecimal(Price)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"])) - BillTaxAmount)
					/ (1 + Convert.ToDecimal(FieldValues["FENTRYTAXRATE"]) / 100)), (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);

				SourceBillNoTaxAmount = FieldFormatterUtil.MathRound(((((qty * Convert.ToDecimal(Price)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"])) - BillTaxAmount)
					* Convert.ToDecimal(FieldValues["FENTRYTAXRATE"]) / 100) / (1 + Convert.ToDecimal(FieldValues["FENTRYTAXRATE"]) / 100), (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);
				MatchPriceCalMethodAmount = BillNoTaxAmount + SourceBillNoTaxAmount;
			}
			else
			{
				// Without FISTAX "1", Price is treated as net: the result is the discounted net
				// amount plus FENTRYTAXRATE percent on top. Example: qty 10, price 10, coefficient
				// 1, discount 0, rate 13 gives 100 plus 13, returning 113 with BillNoTaxAmount
				// 100.
				BillTaxAmount = FieldFormatterUtil.MathRound((((qty * Convert.ToDecimal(Price)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"]))
					* Convert.ToDecimal(FieldValues["FEntryDiscountRate"]) / 100), (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);
				BillNoTaxAmount = FieldFormatterUtil.MathRound(((qty * Convert.ToDecimal(Price)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"])) - BillTaxAmount,
					(BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);

				SourceBillNoTaxAmount = FieldFormatterUtil.MathRound((((qty * Convert.ToDecimal(Price)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"])) - BillTaxAmount)
					* Convert.ToDecimal(FieldValues["FENTRYTAXRATE"]) / 100, (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);
				MatchPriceCalMethodAmount = BillNoTaxAmount + SourceBillNoTaxAmount;
			}
			// Only the total is returned; BillNoTaxAmount goes out for the caller to store as this
			// step's no-tax amount.
			return MatchPriceCalMethodAmount;
		}

		/// <summary>
		/// Unlike GetMatchCalAmount, the returned amount is the rounded gross less the discount,
		/// not a sum of separately rounded parts. With FISTAX "1", qty 10, price 11.3, coefficient
		/// 1, discount 0 and rate 13, it returns 113 and sets BillNoTaxAmount to 100.
		/// </summary>
		private decimal GetMatchCalAmountCalTax(decimal qty, out decimal BillNoTaxAmount)
		{
			decimal MatchPriceCalMethodAmount = 0;
			decimal DifferTaxAmount = 0;
			decimal BillTaxAmount = 0;
			decimal Price = 0;
			decimal NoTaxPrice = 0;
			Price = FieldFormatterUtil.MathRound(Convert.ToDecimal(FieldValues["FPrice"]) / ConversionRate,
				(BOSEnums.Enu_RoundType)AmountRoundType, GetPriceDigits());
			NoTaxPrice = FieldFormatterUtil.MathRound(Convert.ToDecimal(FieldValues["FNoTaxPrice"]) / ConversionRate,
				(BOSEnums.Enu_RoundType)AmountRoundType, GetPriceDigits());
			if (FieldValues["FISTAX"].ToString() == "1")
			{
				BillTaxAmount = FieldFormatterUtil.MathRound(((((qty * Convert.ToDecimal(Price)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"]))
					* Convert.ToDecimal(FieldValues["FEntryDiscountRate"])) / 100), (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);
				MatchPriceCalMethodAmount = FieldFormatterUtil.MathRound((((qty * Convert.ToDecimal(Price)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"]))), (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits) - BillTaxAmount;
				BillNoTaxAmount = FieldFormatterUtil.MathRound(((((qty * Convert.ToDecimal(Price)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"]))) - BillTaxAmount) /
					(1 + Convert.ToDecimal(FieldValues["FENTRYTAXRATE"]) / 100), (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);
				DifferTaxAmount = MatchPriceCalMethodAmount - BillNoTaxAmount;
			}
			else
			{
				// In this branch the discount is taken on NoTaxPrice, the returned amount starts
				// from Price, and the no-tax amount starts from NoTaxPrice. Example: qty 10,
				// FPrice 11.3, FNoTaxPrice 10, conversion and coefficient 1, discount 0 returns
				// 113 with 100 out.
				BillTaxAmount = FieldFormatterUtil.MathRound((((qty * Convert.ToDecimal(NoTaxPrice)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"]))
					* Convert.ToDecimal(FieldValues["FEntryDiscountRate"]) / 100), (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);// 分录税额 
				MatchPriceCalMethodAmount = FieldFormatterUtil.MathRound((((qty * Convert.ToDecimal(Price)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"])) - BillTaxAmount),
					(BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits); // 单张核对价计算下的金额     
				BillNoTaxAmount = FieldFormatterUtil.MathRound(((qty * Convert.ToDecimal(NoTaxPrice)) / Convert.ToDecimal(FieldValues["FPRICECOEFFICIENT"])) - BillTaxAmount,
					(BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits); // 单张无税金额       
				DifferTaxAmount = MatchPriceCalMethodAmount - BillNoTaxAmount; // 差异额                                                      
			}
			return MatchPriceCalMethodAmount;
		}

		/// <summary>
		/// 核对计算默认计算
		/// </summary>
		/// <param name="qty"></param>
		/// <param name="BillNoTaxAmount"></param>
		/// <returns></returns>
		private decimal GetMatchCalAmountDefault(decimal qty, out decimal BillNoTaxAmount)
		{
			decimal amount = 0;
			// Prorates the bill's MatchAmount and NoTaxAmount by qty / MatchQty. Example: qty 3 of
			// MatchQty 10, with MatchAmount 113 and NoTaxAmount 100, gives 33.9 and 30. A MatchQty
			// of zero makes the division throw.
			amount = FieldFormatterUtil.MathRound(qty / MatchQty * MatchAmount, (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);
			BillNoTaxAmount = FieldFormatterUtil.MathRound(qty / MatchQty * NoTaxAmount, (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);
			return amount;
		}

		/// <summary>
		/// Applies one matching step when IsMatch is true, or reverses one when it is false. The
		/// forward path uses only qty and derives the amounts; the reverse path uses the caller's
		/// ivQty, noTaxAmount, amount and ivTaxAmount.
		/// </summary>
		public override void AddTheMatchQty(decimal qty, decimal ivQty = 0, decimal noTaxAmount = 0,
			decimal amount = 0, decimal ivTaxAmount = 0, bool isLastDiff = false)
		{
			// Special-quantity bookkeeping needs the FSpecialQTY property on the bill's entity
			// type. Without it, a last-difference step is treated as an ordinary one.
			if (isLastDiff && !FieldValues.DynamicObjectType.Properties.Contains("FSpecialQTY"))
			{
				isLastDiff = false;
			}
			if (IsMatch)
			{
				//计算该单本次核对数量
				decimal AvailableQuantity = MatchQty - JoinQty;
				// surplusQty records how much of qty the red-to-blue limit below cuts off, so that
				// part can still be added to the written totals.
				decimal surplusQty = 0;
				// For this match type and method the cap is one-sided: only a qty above
				// AvailableQuantity is lowered, so a negative qty passes unchanged. Example:
				// available 4 and qty 6 gives 4.
				if (strMatchType == "2" && strMatchMethodID == "10" && !IsExpenseBill
					&& (!this.IsReturn || this.NoTaxAmountExp > 0) && !this.IsRedToBlue)
				{
					if (qty > AvailableQuantity)
					{
						qty = AvailableQuantity;
					}
				}
				else if (Math.Abs(qty) > Math.Abs(AvailableQuantity) && !IsRedToBlue && qty * AvailableQuantity > 0)
				{
					// Otherwise the cap works by magnitude, and only when qty and
					// AvailableQuantity share a sign. Available 4 with qty -6 stays -6, and
					// red-to-blue steps are not capped here.
					qty = AvailableQuantity;
				}
				if (strMatchType == "2" || strMatchType == "4")
				{
					if (strMatchMethodID == "10" && IsRedToBlue && IsOneSourceEntry && !IsExpenseBill)
					{
						if (FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable"))
						{
							if (RedToBlueSourceQty * qty < 0 && Math.Abs(qty) >= Math.Abs(RedToBlueSourceQty))// 红蓝对冲数量大于应核对数量 ,对方单是相反
							{
								// Example: RedToBlueSourceQty -3 and qty 5 give qty 3 and
								// surplusQty 2.
								surplusQty = qty - (0 - RedToBlueSourceQty);
								qty = 0 - RedToBlueSourceQty;
							}
						}
					}
				}
				// TheMatchQty and JoinQty take the possibly trimmed qty, so JoinQty never includes
				// surplusQty.
				TheMatchQty = qty;
				JoinQty += qty;
				if (IsWriteAmount)
				{
					// A last-difference step is tallied in SpecialQty instead of WriteMatchQty;
					// both feed the TheIsMatch test at the end.
					if (isLastDiff)
					{
						SpecialQty += qty;
					}
					else
					{
						WriteMatchQty += qty;
					}
					// 重新计算已核对法本位币金额，保证最后一笔记录保存的时候进到else去
					// 如果最后一笔进else后金额会有误差，则进特殊数量判断
					if (MatchQty == WriteMatchQty)
					{
						// When the written quantity reaches MatchQty, the pricing-unit quantity
						// takes the remainder, so BuyIvQty ends exactly at ValuationQty despite
						// earlier rounding. Example: ValuationQty 10 and BuyIvQty 6.67 give
						// TheMatchIvQty 3.33.
						TheMatchIvQty = ValuationQty - BuyIvQty;
						BuyIvQty = ValuationQty;
					}
					else
					{
						if (!isLastDiff)
						{
							// qty is converted to the pricing unit by dividing by ConversionRate.
							// When ConversionRate is 0, the conversion is skipped and
							// TheMatchIvQty keeps its earlier value before being added.
							if (this.ConversionRate != 0)
							{
								TheMatchIvQty = FieldFormatterUtil.MathRound((qty / this.ConversionRate), (BOSEnums.Enu_RoundType)AmountRoundType, PriceUnitidDigits);
							}
							BuyIvQty += TheMatchIvQty;
						}
						if (this.IsRedToBlue)
						{
							if (strMatchType == "2" || strMatchType == "4")
							{
								if (strMatchMethodID == "10" && !IsExpenseBill)
								{
									if (FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable"))
									{
										// The quantity cut off by the red-to-blue limit is still
										// added to the written and pricing-unit totals, so
										// WriteMatchQty can run ahead of JoinQty by surplusQty.
										if (surplusQty != 0 && ConversionRate != 0)
										{
											BuyIvQty += FieldFormatterUtil.MathRound((surplusQty / this.ConversionRate), (BOSEnums.Enu_RoundType)AmountRoundType, PriceUnitidDigits);
											TheMatchIvQty += FieldFormatterUtil.MathRound((surplusQty / this.ConversionRate), (BOSEnums.Enu_RoundType)AmountRoundType, PriceUnitidDigits);
											WriteMatchQty += surplusQty;
										}
									}
								}
							}
						}
					}
				}
				decimal AmountCalMethod = 0;
				// The step that makes JoinQty equal MatchQty closes the bill with remainders
				// instead of a computed amount, so the accumulated amounts land exactly on the
				// bill totals.
				if (MatchQty == JoinQty)
				{
					if (strMatchType == "2" || strMatchType == "4")
					{
						if ((strMatchMethodID == "30" || strMatchMethodID == "60") &&
							(FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable")))
						{
							if (Math.Abs(MatchAmount) >= Math.Abs(JoinAmount))//红冲差异刚好形成二次红冲时
							{
								// Example: MatchAmount 1000 and JoinAmount 850 give 150 for this
								// step.
								AmountCalMethod = MatchAmount - JoinAmount;
							}
							else
							{
								AmountCalMethod = TheNoAllowJoinAmount;
							}
						}
						else
						{
							AmountCalMethod = TheNoAllowJoinAmount;
						}
					}
					else
					{
						AmountCalMethod = TheNoAllowJoinAmount;
					}
					TheMatchNoTaxAmount = NoTaxAmount - MatchNoTaxAmount;//本次核对无税金额
					MatchNoTaxAmount = NoTaxAmount;//已核对无税金额
					TheMatchOpenAmount = ALLAMOUNT - OpenAmount;//本次核对金额
					FCurMatchNoTaxAmount = NoTaxAmountLocal - MatchNotTaxAmtLocal;//本次核对本位币无税金额    
				}
				else
				{
					if (IsRedToBlue && (FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable"))) //红蓝浪票按源单核算
					{
						if (strMatchType == "2" || strMatchType == "4")
						{
							if (strMatchMethodID == "10" && !IsExpenseBill)
							{
								if (FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable"))
								{
									// FromId is already AP_Payable or AR_receivable in this
									// branch. For method 10 on a non-expense bill, the amount is
									// the negated RedToBlueSourceAmount, unless the previous
									// TheMatchAmount already has the same magnitude; then that
									// previous amount is reused.
									if (Math.Abs(TheMatchAmount) != Math.Abs(RedToBlueSourceAmount))
									{
										AmountCalMethod = 0 - RedToBlueSourceAmount;
									}
									else
									{
										AmountCalMethod = TheMatchAmount;
									}
								}
								else
								{
									AmountCalMethod = TheMatchAmount;
								}
							}
							else
							{
								AmountCalMethod = TheMatchAmount;
							}
						}
						else
						{
							AmountCalMethod = TheMatchAmount;
						}

						// No-tax and local amounts are the negated red-to-blue source values, not
						// derived from qty.
						TheMatchNoTaxAmount = 0 - RedToBlueSourceNoTaxAmount;
						TheMatchOpenAmount = 0 - RedToBlueSourceAmountLocal;
						FCurMatchNoTaxAmount = 0 - RedToBlueSourceNoTaxAmountLocal;
						MatchNoTaxAmount = MatchNoTaxAmount + TheMatchNoTaxAmount;
					}
					else
					{
						var noTaxAmt = 0M;
						// FMatchCalMethod is forced to "0" when it is null, when FIVFormID is null
						// or a receivable or payable form (compared case-insensitively), or when
						// FPrice is empty. The assignment changes the stored field, so it stays
						// "0" for later calls.
						if (FMatchCalMethod == null) FMatchCalMethod = "0";

						// 收付款单走默认算法
						if (FIVFormID == null || FIVFormID.ToString().ToUpperInvariant() == "AR_RECEIVABLE" || FIVFormID.ToUpperInvariant().ToString().ToUpperInvariant() == "AP_PAYABLE".ToUpperInvariant())
						{
							FMatchCalMethod = "0";
						}
						if (FieldValues["FPrice"].ToString().Length == 0)
						{
							FMatchCalMethod = "0";
						}
						// A value other than "0", "1" or "2" matches no case, which leaves
						// AmountCalMethod and noTaxAmt at 0 for this step.
						switch (FMatchCalMethod.ToString())
						{
							case "0":
								// 默认算法
								AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
								break;
							case "1":
								if (strMatchType == "2" || strMatchType == "4")
								{
									// && binds tighter than ||, so method "20" qualifies whatever
									// FGenType is, while method "10" needs FGenType 2. The
									// price-based calculator is used only for non-expense bills
									// from a receivable or payable form; every other combination
									// falls back to proration.
									if (strMatchMethodID == "10" && FGenType == 2 ||
										 strMatchMethodID == "20")
									{
										if (FromId.ToString().ToUpperInvariant() == "AR_RECEIVABLE".ToUpperInvariant()
										|| FromId.ToString().ToUpperInvariant() == "AP_PAYABLE".ToUpperInvariant())
										{
											if (!IsExpenseBill)
											{
												AmountCalMethod = this.GetMatchCalAmount(qty, out noTaxAmt);
											}
											else
											{
												AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
											}
										}
										else
										{
											AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
										}
									}
									else
									{
										AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
									}
								}
								else
								{
									AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
								}
								break;
							case "2":
								// Same routing as case "1", but the price-based path uses
								// GetMatchCalAmountCalTax.
								if (strMatchType == "2" || strMatchType == "4")
								{
									if (strMatchMethodID == "10" && FGenType == 2 ||
										 strMatchMethodID == "20")
									{
										if (FromId.ToString().ToUpperInvariant() == "AR_RECEIVABLE".ToUpperInvariant()
										|| FromId.ToString().ToUpperInvariant() == "AP_PAYABLE".ToUpperInvariant())
										{
											if (!IsExpenseBill)
											{
												AmountCalMethod = this.GetMatchCalAmountCalTax(qty, out noTaxAmt);
											}
											else
											{
												AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
											}
										}
										else
										{
											AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
										}
									}
									else
									{
										AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
									}
								}
								else
								{
									AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
								}
								break;
						}
						TheMatchNoTaxAmount = noTaxAmt;
						MatchNoTaxAmount = MatchNoTaxAmount + TheMatchNoTaxAmount;//已核对无税金额   
						// Local-currency amounts are the document amounts times FExchangeRate,
						// rounded with the local round type and digits. Example: 113 at rate 7
						// gives 791.
						TheMatchOpenAmount = FieldFormatterUtil.MathRound(AmountCalMethod * FExchangeRate, (BOSEnums.Enu_RoundType)AmountLocalRoundType, AmountLocalDigits);//本次核对金额
						FCurMatchNoTaxAmount = FieldFormatterUtil.MathRound(TheMatchNoTaxAmount * FExchangeRate, (BOSEnums.Enu_RoundType)AmountLocalRoundType, AmountLocalDigits);
					}
				}

				// The running totals are updated after every branch, so JoinAmount grows by
				// exactly the amount reported in TheMatchAmount.
				TheMatchAmount = AmountCalMethod;//单次核对金额
				OpenAmount = OpenAmount + TheMatchOpenAmount;//已核对金额
				MatchNotTaxAmtLocal = MatchNotTaxAmtLocal + FCurMatchNoTaxAmount;//本位币已核对无税金额
				JoinAmount = JoinAmount + AmountCalMethod; //已参与核对金额   
				if (isLastDiff)
				{
					SpecialAmountFor += AmountCalMethod;
				}
			}
			else
			{
				// Reversal takes the caller's figures as they are: qty and amount are subtracted
				// with no cap against what was matched.
				TheMatchQty = qty;
				TheMatchAmount = amount;//单次核对金额
				if (IsWriteAmount)
				{
					if (isLastDiff && FieldValues.DynamicObjectType.Properties.Contains("FSpecialQTY"))//特殊数量
					{
						SpecialAmountFor -= amount;
						SpecialQty -= qty;
					}
					else
					{
						WriteMatchQty -= qty;//更新单据已核对数量
						BuyIvQty -= ivQty;
						WriteMatchAmount -= ivTaxAmount;//更新单据已核应付借方金额
						HadMatchAmountFor -= ivTaxAmount;// 更新单据已核对金额
					}
				}
				JoinQty -= qty;//更新总核对数量
				MatchNoTaxAmount -= noTaxAmount;//更新已核对无税金额
				// On reversal this overload leaves OpenAmount and MatchNotTaxAmtLocal unchanged;
				// the nine-argument overload also subtracts the local amounts.
				JoinAmount -= amount;//更新已核对总金额
			}
			// Example: MatchQty 10 and JoinQty 4 leave NoWriteMatchQty 6.
			NoWriteMatchQty = MatchQty - JoinQty;//未开票核对数量
			NoWriteMatchAmount = MatchAmount - JoinAmount;//未核对发票金额

			// MatchState is "A" when nothing is joined, "C" once JoinQty reaches MatchQty in
			// magnitude, and "B" otherwise. MatchQty -10 with JoinQty -4 gives "B".
			if (JoinQty == 0)
			{
				this.MatchState = "A";
			}
			else if (Math.Abs(MatchQty) <= Math.Abs(JoinQty))
			{
				this.MatchState = "C";//已核对
			}
			else
			{
				this.MatchState = "B";//部分核对
			}

			// TheIsMatch tells whether more can still be written. For this type and method, on a
			// non-return bill or one with positive NoTaxAmountExp, the comparison is signed;
			// otherwise magnitudes are compared. Example: MaxMatchQty 10, WriteMatchQty 7 and
			// SpecialQty 3 give false.
			if (strMatchType == "2" && strMatchMethodID == "10" && !IsExpenseBill)
			{
				if (!this.IsReturn || this.NoTaxAmountExp > 0)
				{
					TheIsMatch = MaxMatchQty > (WriteMatchQty + SpecialQty);
					return;
				}
			}
			TheIsMatch = Math.Abs(MaxMatchQty) > Math.Abs(WriteMatchQty) + Math.Abs(SpecialQty);
		}

		/// <summary>
		/// Forwards to the nine-argument overload with srcQty 0, so the reversal adjustment that
		/// depends on srcQty never applies.
		/// </summary>
		public override void AddTheMatchQty(decimal qty, decimal ivQty, decimal noTaxAmount,
			decimal amount, decimal ivTaxAmount, bool isLastDiff,
			decimal noTaxAmountLocal, decimal amountLocal)
		{
			this.AddTheMatchQty(qty, ivQty, noTaxAmount, amount, ivTaxAmount, isLastDiff,
				noTaxAmountLocal, amountLocal, 0);
		}

		/// <summary>
		/// Same flow as the six-argument overload, with three differences. The red-to-blue limit
		/// uses JoinQty and keeps no surplus. The red-to-blue amount branch reuses the previous
		/// step's values. Reversal also subtracts local amounts and can widen the written-quantity
		/// reduction to srcQty.
		/// </summary>
		public override void AddTheMatchQty(decimal qty, decimal ivQty, decimal noTaxAmount,
			decimal amount, decimal ivTaxAmount, bool isLastDiff,
			decimal noTaxAmountLocal, decimal amountLocal, decimal srcQty)
		{
			if (isLastDiff && !FieldValues.DynamicObjectType.Properties.Contains("FSpecialQTY"))
			{
				isLastDiff = false;
			}
			if (IsMatch)
			{
				//计算该单本次核对数量
				decimal AvailableQuantity = MatchQty - JoinQty;
				if (strMatchType == "2" && strMatchMethodID == "10" && !IsExpenseBill
					&& (!this.IsReturn || this.NoTaxAmountExp > 0) && !this.IsRedToBlue)
				{
					if (qty > AvailableQuantity)
					{
						qty = AvailableQuantity;
					}
				}
				else if (Math.Abs(qty) > Math.Abs(AvailableQuantity) && !IsRedToBlue && qty * AvailableQuantity > 0)
				{
					qty = AvailableQuantity;
				}
				if ((strMatchType == "2" || strMatchType == "4")
					&& strMatchMethodID == "10" && IsRedToBlue && IsOneSourceEntry && !IsExpenseBill
					&& (FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable")))
				{
					// Example: JoinQty 5 and qty -8 give qty -5, which brings JoinQty to exactly 0
					// instead of past it.
					if (JoinQty * qty < 0 && Math.Abs(qty) >= Math.Abs(JoinQty))
					{
						qty = 0 - JoinQty;
					}
				}

				TheMatchQty = qty;
				JoinQty += qty;

				if (IsWriteAmount)
				{
					if (isLastDiff)
					{
						SpecialQty += qty;
					}
					else
					{
						WriteMatchQty += qty;
					}
					// 重新计算已核对法本位币金额，保证最后一笔记录保存的时候进到else去
					// 如果最后一笔进else后金额会有误差，则进特殊数量判断
					if (MatchQty == WriteMatchQty)
					{
						TheMatchIvQty = ValuationQty - BuyIvQty;
						BuyIvQty = ValuationQty;
					}
					else
					{
						if (!isLastDiff)
						{
							if (this.ConversionRate != 0)
							{
								TheMatchIvQty = FieldFormatterUtil.MathRound((qty / this.ConversionRate), (BOSEnums.Enu_RoundType)AmountRoundType, PriceUnitidDigits);
							}
							BuyIvQty += TheMatchIvQty;
						}
					}
				}
				decimal AmountCalMethod = 0;
				if (MatchQty == JoinQty)
				{
					if (strMatchType == "2" || strMatchType == "4")
					{
						if ((strMatchMethodID == "30" || strMatchMethodID == "60") &&
							(FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable")))
						{
							if (Math.Abs(MatchAmount) >= Math.Abs(JoinAmount))//红冲差异刚好形成二次红冲时
							{
								AmountCalMethod = MatchAmount - JoinAmount;
							}
							else
							{
								AmountCalMethod = TheNoAllowJoinAmount;
							}
						}
						else
						{
							AmountCalMethod = TheNoAllowJoinAmount;
						}
					}
					else
					{
						AmountCalMethod = TheNoAllowJoinAmount;
					}
					TheMatchNoTaxAmount = NoTaxAmount - MatchNoTaxAmount;//本次核对无税金额
					MatchNoTaxAmount = NoTaxAmount;//已核对无税金额
					TheMatchOpenAmount = ALLAMOUNT - OpenAmount;//本次核对金额
					FCurMatchNoTaxAmount = NoTaxAmountLocal - MatchNotTaxAmtLocal;//本次核对本位币无税金额    
				}
				else
				{
					if (IsRedToBlue && (FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable"))) //红蓝浪票按源单核算
					{
						// AmountCalMethod, TheMatchNoTaxAmount and the local amounts added below
						// are the values left from the previous call, not recomputed.
						AmountCalMethod = TheMatchAmount;
						MatchNoTaxAmount = MatchNoTaxAmount + TheMatchNoTaxAmount;
					}
					else
					{
						var noTaxAmt = 0M;
						if (FMatchCalMethod == null) FMatchCalMethod = "0";

						// 收付款单走默认算法
						if (FIVFormID == null || FIVFormID.ToString().ToUpperInvariant() == "AR_RECEIVABLE" || FIVFormID.ToUpperInvariant().ToString().ToUpperInvariant() == "AP_PAYABLE".ToUpperInvariant())
						{
							FMatchCalMethod = "0";
						}
						if (FieldValues["FPrice"].ToString().Length == 0)
						{
							FMatchCalMethod = "0";
						}
						switch (FMatchCalMethod.ToString())
						{
							case "0":
								// 默认算法
								AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
								break;
							case "1":
								if (strMatchType == "2" || strMatchType == "4")
								{
									if (strMatchMethodID == "10" && FGenType == 2 ||
										 strMatchMethodID == "20")
									{
										if (FromId.ToString().ToUpperInvariant() == "AR_RECEIVABLE".ToUpperInvariant()
										|| FromId.ToString().ToUpperInvariant() == "AP_PAYABLE".ToUpperInvariant())
										{
											if (!IsExpenseBill)
											{
												AmountCalMethod = this.GetMatchCalAmount(qty, out noTaxAmt);
											}
											else
											{
												AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
											}
										}
										else
										{
											AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
										}
									}
									else
									{
										AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
									}
								}
								else
								{
									AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
								}
								break;
							case "2":
								if (strMatchType == "2" || strMatchType == "4")
								{
									if (strMatchMethodID == "10" && FGenType == 2 ||
										 strMatchMethodID == "20")
									{
										if (FromId.ToString().ToUpperInvariant() == "AR_RECEIVABLE".ToUpperInvariant()
										|| FromId.ToString().ToUpperInvariant() == "AP_PAYABLE".ToUpperInvariant())
										{
											if (!IsExpenseBill)
											{
												AmountCalMethod = this.GetMatchCalAmountCalTax(qty, out noTaxAmt);
											}
											else
											{
												AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
											}
										}
										else
										{
											AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
										}
									}
									else
									{
										AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
									}
								}
								else
								{
									AmountCalMethod = this.GetMatchCalAmountDefault(qty, out noTaxAmt);
								}
								break;
						}
						TheMatchNoTaxAmount = noTaxAmt;
						MatchNoTaxAmount = MatchNoTaxAmount + TheMatchNoTaxAmount;//已核对无税金额   
						// Local amounts here are rounded with AmountRoundType and AmountDigits.
						TheMatchOpenAmount = FieldFormatterUtil.MathRound(AmountCalMethod * FExchangeRate, (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);//本次核对金额
						FCurMatchNoTaxAmount = FieldFormatterUtil.MathRound(TheMatchNoTaxAmount * FExchangeRate, (BOSEnums.Enu_RoundType)AmountRoundType, AmountDigits);
					}
				}

				TheMatchAmount = AmountCalMethod;//单次核对金额
				OpenAmount = OpenAmount + TheMatchOpenAmount;//已核对金额
				MatchNotTaxAmtLocal = MatchNotTaxAmtLocal + FCurMatchNoTaxAmount;//本位币已核对无税金额
				JoinAmount = JoinAmount + AmountCalMethod; //已参与核对金额   
				if (isLastDiff)
				{
					SpecialAmountFor += AmountCalMethod;
				}
			}
			else
			{
				TheMatchQty = qty;
				TheMatchAmount = amount;//单次核对金额

				decimal tempMatchQty = 0;
				if ((strMatchType == "2" || strMatchType == "4")
					&& (FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable")))
				{
					if (Math.Abs(srcQty) > Math.Abs(qty))
					{
						// tempMatchQty becomes srcQty minus qty, so WriteMatchQty is reduced by
						// srcQty in total. Example: qty 3 and srcQty 5 give tempMatchQty 2 and a
						// reduction of 5, while JoinQty drops by only 3.
						tempMatchQty = 0 - (qty - srcQty);
					}
				}
				if (IsWriteAmount)
				{
					if (isLastDiff && FieldValues.DynamicObjectType.Properties.Contains("FSpecialQTY"))//特殊数量
					{
						SpecialAmountFor -= amount;
						SpecialQty -= qty;
					}
					else
					{
						if ((strMatchType == "2" || strMatchType == "4")
							&& (FromId.Equals("AP_Payable") || FromId.Equals("AR_receivable"))
							&& Math.Abs(tempMatchQty) != 0)
						{
							WriteMatchQty -= qty + tempMatchQty;//更新单据已核对数量
						}
						else
						{
							WriteMatchQty -= qty;//更新单据已核对数量
						}
						BuyIvQty -= ivQty;
						WriteMatchAmount -= ivTaxAmount;//更新单据已核应付借方金额
						HadMatchAmountFor -= ivTaxAmount;// 更新单据已核对金额
					}
				}
				JoinQty -= qty;//更新总核对数量
				MatchNoTaxAmount -= noTaxAmount;//更新已核对无税金额
				JoinAmount -= amount;//更新已核对总金额
				// Unlike the six-argument overload, reversal here also takes back the
				// local-currency totals.
				OpenAmount -= amountLocal;//更新本位币已核对金额
				MatchNotTaxAmtLocal -= noTaxAmountLocal;//更新本位币已核对无税金额
			}
			NoWriteMatchQty = MatchQty - JoinQty;//未开票核对数量
			NoWriteMatchAmount = MatchAmount - JoinAmount;//未核对发票金额

			if (JoinQty == 0)
			{
				this.MatchState = "A";
			}
			else if (Math.Abs(MatchQty) <= Math.Abs(JoinQty))
			{
				this.MatchState = "C";//已核对
			}
			else
			{
				this.MatchState = "B";//部分核对
			}

			// The TheIsMatch rule is recomputed after every call, forward or reverse, just as in
			// the other overload.
			if (strMatchType == "2" && strMatchMethodID == "10" && !IsExpenseBill)
			{
				if (!this.IsReturn || this.NoTaxAmountExp > 0)
				{
					TheIsMatch = MaxMatchQty > (WriteMatchQty + SpecialQty);
					return;
				}
			}
			TheIsMatch = Math.Abs(MaxMatchQty) > Math.Abs(WriteMatchQty) + Math.Abs(SpecialQty);
		}
	}
}
