/*
 * Builds the payment-condition plan rows (entity FENTITYPLAN) of a receivable/payable bill from
 * its detail rows (AP_PAYABLEENTRY). GetEntryDetailByLCon turns the detail rows into one
 * dictionary per plan row, either grouped by order or grouped by order line and material. For the
 * order-line grouping it looks up each source line's sequence number with one query on SRCFORMID.
 * EntendBindEntity copies such a dictionary onto plan rows. SetPlanConditionDefault writes amounts
 * already grouped by cost item into the plan entity, converting them to local currency with the
 * header exchange rate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;


namespace IxbeNo.FIN.Business.PlugIn
{
	public partial class ArAPableBillEdit : AbstractBillPlugIn
	{
		#region 一揽子合同执行情况查询
		/// <summary>
		/// Writes the same source dictionary onto every plan row from beginRow up to, but not
		/// including, endRow. For the BD_RecCondition form the order-number field key gets an "F"
		/// prefix; other forms use ORDERIDNAME_P as it is.
		/// </summary>
		private void EntendBindEntity(string sFormID, int beginRow, int endRow, Dictionary<string, object> srcData)
		{
			for (int i = beginRow; i < endRow; i++)
			{
				if (sFormID == "BD_RecCondition")
				{
					//客户：自定义了
					this.View.Model.SetValue("F" + ORDERIDNAME_P, srcData[FORDERNUMBER], i);
				}
				else
				{
					this.View.Model.SetValue(ORDERIDNAME_P, srcData[FORDERNUMBER], i);
				}

				// The material object and its "_Id" key are both set from the dictionary, so the
				// dictionary must carry both MATERIALID and MATERIALID_Id.
				this.View.Model.SetValue(FMATERIALID_P, srcData["MATERIALID"], i);
				this.View.Model.SetValue(FMATERIALID_P + "_Id", srcData["MATERIALID_Id"], i);

				//来源依据
				this.View.Model.SetValue(FORDERSEQ, srcData[FORDERSEQ], i);
				//订单内码
				this.View.Model.SetValue(FORDERENTRYID_P, srcData[FORDERENTRYID], i);

				this.View.Model.SetValue(FPRICE_P, srcData[PRICE_P], i);
				// Quantity comes from the amount already on this plan row, not from the
				// dictionary, so FPAYAMOUNTFOR must be filled before this runs. Example: row
				// amount 1000, price 50, nonzero source quantity gives 20.
				this.View.Model.SetValue(FQTY_P, GetQty(this.View.Model.GetValue(FPAYAMOUNTFOR, i), srcData[PRICE_P], srcData[QTY_P]), i);
				// Dictionaries built by order grouping carry 0 here, so the row keeps its existing
				// price unit. A null id also converts to 0 and is skipped.
				if (
					Convert.ToInt64(srcData[PRICEUNITID_P]) > 0
					)
				{
					this.View.Model.SetItemValueByID(FPRICEUNITID_P, srcData[PRICEUNITID_P], i);
				}
			}
		}
		#endregion

		#region 付款条件方法
		/// <summary>
		/// 删除现有的条件分摊计划
		/// </summary>
		private void DeletePlan(DynamicObjectCollection objCol)
		{
			// The collection is only checked for rows; when it has any, the whole plan entity is
			// cleared, not just those rows.
			if (objCol.Count > 0)
			{
				this.View.Model.DeleteEntryData(FENTITYPLAN);
			}
		}
		/// <summary>
		///刷新条件分摊计划分录列表
		/// </summary>
		private void RefreshPlan()
		{
			// Redraws the plan entity so that model changes become visible.
			this.View.UpdateView(FENTITYPLAN);
		}

		/// <summary>
		/// 根据传入的按付款条件分摊 生成 对应的 条件计划集合
		/// </summary>
		/// <param name="paymentMethod">条件分摊方式</param>
		/// <returns></returns>
		private List<Dictionary<string, object>> GetEntryDetailByLCon(string paymentMethod)
		{
			// Returns null for no method or "1", and also when there are no detail rows. Any value
			// other than "2" or "3" returns an empty list, so callers must handle both null and
			// empty.
			if (string.IsNullOrEmpty(paymentMethod) || paymentMethod == "1")//不按条件分摊
			{
				return null;
			}
			DynamicObjectCollection source = this.View.Model.DataObject["AP_PAYABLEENTRY"] as DynamicObjectCollection;
			if (source == null || source.Count < 1)
			{
				return null;
			}

			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

			// 根据不同按明细条件分摊进行数据插入分录
			var mStr = "MATERIALID";
			var mIdStr = "MATERIALID_Id";
			switch (paymentMethod)
			{
				// Order grouping uses the key "order&presetBase1Id&trimmedText1", with a blank
				// order number treated as "". Example: two rows on order PO1 with the same preset
				// values give one plan row whose amount is their sum. Line-level fields stay null,
				// and the price unit is 0.
				case "2":
					// 按订单分组生成条件分摊
					Dictionary<string, List<DynamicObject>> dicOrderGroup =
						source.GroupBy(
							e => String.Format("{0}&{1}&{2}", (String.IsNullOrWhiteSpace(Convert.ToString(e[FORDERNUMBER])) ? "" : Convert.ToString(e[FORDERNUMBER])),
							Convert.ToString(e[this.presetBasicData1_Id]),
							Convert.ToString(e[this.presetTextData1]).Trim())).ToDictionary(e => e.Key, r => r.ToList());
					// ToDictionary never returns null, so only the empty case stops here.
					if (dicOrderGroup == null || dicOrderGroup.Count <= 0)
					{
						break;
					}
					foreach (var item in dicOrderGroup)
					{
						// Each group has at least one row, so the first row is present and
						// supplies the shared order, preset and remark values.
						object orderNumberValue = item.Value.FirstOrDefault()[FORDERNUMBER];
						string orderNumberText = string.IsNullOrWhiteSpace(Convert.ToString(orderNumberValue)) ? "" : Convert.ToString(orderNumberValue);
						Dictionary<string, object> dic = new Dictionary<string, object>();

						dic.Add(FORDERNUMBER, orderNumberText);
						dic.Add(FALLAMOUNTFOR_D, item.Value.Sum(e => Convert.ToDecimal(e[FALLAMOUNTFOR_D]))); // 货款原币
						dic.Add(mStr, null);
						dic.Add(mIdStr, null);
						dic.Add(this.FORDERENTRYID, null);
						dic.Add(this.FORDERSEQ, null);
						dic.Add(this.PRICE_P, null);
						dic.Add(this.QTY_P, null);
						dic.Add(this.PRICEUNITID_P, 0);
						dic.Add(this.presetBasicData1, item.Value.FirstOrDefault()[this.presetBasicData1]);
						dic.Add(this.presetBasicData2, item.Value.FirstOrDefault()[this.presetBasicData2]);
						dic.Add(this.presetTextData1, item.Value.FirstOrDefault()[this.presetTextData1]);
						dic.Add(this.presetTextData2, item.Value.FirstOrDefault()[this.presetTextData2]);

						dic.Add(this.presetBasicData1_Id, item.Value.FirstOrDefault()[this.presetBasicData1_Id]);
						dic.Add(this.presetBasicData2_Id, item.Value.FirstOrDefault()[this.presetBasicData2_Id]);

						dic.Add(this.remark, item.Value.FirstOrDefault()[this.remark]);
						list.Add(dic);
					}

					break;
				case "3":
					// 生成应收明细条件分摊的
					IEnumerable<DynamicObject> entryNotNullDC = source.Where(e => true);
					if (entryNotNullDC != null && entryNotNullDC.Count() > 0)
					{
						// Distinct non-empty order numbers are collected so that one query fetches
						// the sequence numbers for all of them.
						string[] orderNumber = entryNotNullDC.Where(w => !string.IsNullOrEmpty(Convert.ToString(w[FORDERNUMBER]))).Select(s => Convert.ToString(s[FORDERNUMBER])).Distinct().ToArray();
						DynamicObjectCollection seqDC = GetEntrySeqDC(orderNumber);
						Dictionary<string, object> seqDCDict = new Dictionary<string, object>();
						if (seqDC != null && seqDC.Count > 0)
						{
							foreach (var item in seqDC)
							{
								// The key "billNo|entryId" must match the format built in
								// GetSeqBySeqDC. When two results share a key, the first sequence
								// number is kept.
								var key = string.Format("{0}|{1}", Convert.ToString(item[FBILLNO]), Convert.ToString(item["FEntryID"]));
								if (!seqDCDict.ContainsKey(key))
								{
									seqDCDict.Add(key, item[FSEQ]);
								}
							}
						}

						// Groups rows by order, order line, material, preset base 1 and trimmed
						// preset text 1, so each plan row maps to one source order line.
						Dictionary<string, List<DynamicObject>> dicGroupEntry = GetEntryGroup(entryNotNullDC, mIdStr);
						foreach (var item in dicGroupEntry)
						{
							List<DynamicObject> entryDCSub = item.Value;
							if (entryDCSub.Count < 1)
							{
								continue;
							}
							Dictionary<string, object> dic = new Dictionary<string, object>();

							// The material object is taken from the first row, and its Id is
							// stored separately. Both stay null when the row has no material.
							DynamicObject material = entryDCSub[0][mStr] as DynamicObject;

							dic.Add(mIdStr, material == null ? null : material["Id"]);
							dic.Add(mStr, material);


							dic.Add(FORDERNUMBER, entryDCSub[0][FORDERNUMBER]);

							// 来源订单内码
							dic.Add(this.FORDERENTRYID, entryDCSub[0][this.FORDERENTRYID]);

							dic.Add(FALLAMOUNTFOR_D, entryDCSub.Sum(e => Convert.ToDecimal(e[FALLAMOUNTFOR_D]))); // 货款原币
							dic.Add(this.FORDERSEQ, GetSeqBySeqDC(seqDCDict, entryDCSub)); // 来源依据

							// Price is the summed amount divided by the summed PriceQty. Example:
							// amounts 300 and 200 with PriceQty 5 and 5 give 50. When the summed
							// quantity is zero, the first row's TaxPrice is used instead.
							decimal entityAmount_PMCoP = entryDCSub.Sum(e => Convert.ToDecimal(e["PriceQty"]));
							// 价格字段
							dic.Add(this.PRICE_P, entityAmount_PMCoP != 0 ? (entryDCSub.Sum(e => Convert.ToDecimal(e[FALLAMOUNTFOR_D])) / entityAmount_PMCoP) : entryDCSub[0]["TaxPrice"]);
							// Quantity is the summed amount divided by the derived price. Example:
							// 500 / 50 = 10. The first row's PriceQty only decides whether the
							// result is forced to 0.
							dic.Add(this.QTY_P, GetQty(dic[FALLAMOUNTFOR_D], dic[this.PRICE_P], entryDCSub[0]["PriceQty"])); // 数量
							dic.Add(this.PRICEUNITID_P, entryDCSub[0]["PRICEUNITID_Id"]);
							dic.Add(this.presetBasicData1, entryDCSub[0][this.presetBasicData1]);
							dic.Add(this.presetBasicData2, entryDCSub[0][this.presetBasicData2]);
							dic.Add(this.presetTextData1, entryDCSub[0][this.presetTextData1]);
							dic.Add(this.presetTextData2, entryDCSub[0][this.presetTextData2]);

							dic.Add(this.presetBasicData1_Id, entryDCSub[0][this.presetBasicData1_Id]);
							dic.Add(this.presetBasicData2_Id, entryDCSub[0][this.presetBasicData2_Id]);

							dic.Add(this.remark, entryDCSub[0][this.remark]);
							list.Add(dic);
						}
					}

					break;
				default:
					break;
			}

			return list;
		}

		/// <summary>
		/// 根据物料分组获取 collection
		/// </summary>
		/// <param name="entryNotNullDC">非空集合</param>
		/// <param name="mIdFieldName">物料字段</param>
		/// <returns></returns>
		public virtual Dictionary<string, List<DynamicObject>> GetEntryGroup(IEnumerable<DynamicObject> entryNotNullDC, string mIdFieldName)
		{
			// The grouping key joins five values with "&", with a blank order number normalised to
			// "". Rows that differ in any of these values land in separate plan rows.
			return
				entryNotNullDC.GroupBy(
					e => String.Format("{0}&{1}&{2}&{3}&{4}", (String.IsNullOrWhiteSpace(Convert.ToString(e[FORDERNUMBER])) ? "" : Convert.ToString(e[FORDERNUMBER])),
					Convert.ToString(e[this.FORDERENTRYID]),
					Convert.ToString(e[mIdFieldName]), Convert.ToString(e[this.presetBasicData1_Id]),
					Convert.ToString(e[this.presetTextData1]).Trim())).ToDictionary(e => e.Key, r => r.ToList());
		}
		/// <summary>
		/// 当“金额”和“价格”的值都不为空时，根据实收实付金额、价格计算数量。
		/// </summary>
		/// <param name="amount">金额，非空</param>
		/// <param name="price">价格，非空</param>
		/// <param name="sQty">单据体数量</param>
		/// <returns>数量</returns>
		private decimal GetQty(object amount, object price, object sQty)
		{
			// Null inputs convert to 0. The result is 0 when the body quantity, the amount or the
			// price is 0; otherwise it is amount / price. The body quantity acts only as that
			// gate.
			decimal iamount = Convert.ToDecimal(amount);//金额
			decimal iprice = Convert.ToDecimal(price);//价格

			decimal numto = Convert.ToDecimal(sQty);
			if (numto == decimal.Zero)
				return decimal.Zero;

			if (iamount == decimal.Zero || iprice == decimal.Zero)
				return decimal.Zero;

			return iamount / iprice;
		}

		/// <summary>
		/// 获取来源单据的序列号
		/// </summary>
		/// <param name="dc">key：订单号+订单内码，value：行号</param>
		/// <param name="entryDCSub">单据体的集合</param>
		/// <returns></returns>
		private object GetSeqBySeqDC(Dictionary<string, object> dc, List<DynamicObject> entryDCSub)
		{
			// Returns null when there is no lookup data, no order number, or an order-line id of
			// 0.
			if (dc == null || dc.Count < 1)
			{
				return null;
			}
			string orderNumber = Convert.ToString(entryDCSub[0][FORDERNUMBER]);
			long orderEntryId = Convert.ToInt64(entryDCSub[0][this.FORDERENTRYID]);

			if (string.IsNullOrEmpty(orderNumber) || orderEntryId == 0L)
			{
				return null;
			}

			// The id is formatted as a long, so the text in this key has to match the FEntryID
			// text read from the query results.
			string key = string.Format("{0}|{1}", orderNumber, orderEntryId);
			if (dc.ContainsKey(key))
			{
				return dc[key];
			}
			return null;
		}

		/// <summary>
		/// 获取来源单据序列号的集合
		/// </summary>
		/// <param name="orderNumber">单据编号的集合</param>
		/// <returns></returns>
		private DynamicObjectCollection GetEntrySeqDC(string[] orderNumber)
		{
			// Returns null when there are no order numbers, and no query runs.
			if (orderNumber == null || orderNumber.Length < 1)
			{
				return null;
			}

			// Selects the bill number plus the SRCENTRYKEY entity's entry id and sequence, aliased
			// as FEntryID and FSeq, for the bills named in the list. Single quotes in numbers are
			// doubled inside the IN clause.
			QueryBuilderParemeter parameter = new QueryBuilderParemeter()
			{
				FormId = this.SRCFORMID,
				SelectItems = new List<SelectorItemInfo>()
				{
					new SelectorItemInfo(FBILLNO),
					new SelectorItemInfo(string.Format("{0}_FEntryID AS FEntryID",this.SRCENTRYKEY)),
					new SelectorItemInfo(string.Format("{0}_FSeq AS FSeq",this.SRCENTRYKEY))
				},
				FilterClauseWihtKey = string.Format("FBillNo IN ('{0}')", string.Join("','", orderNumber.Select(n => n.Replace("'", "''")))),
				DefaultJoinOption = QueryBuilderParemeter.JoinOption.InnerJoin
			};
			return QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameter);
		}

		#region 3.1 新增的
		/// <summary>
		/// 生成计划条件
		/// </summary>
		/// <param name="itemAmount">生成明细根据费用分组的结果集</param>
		/// <param name="isgeneratebycostitem">TRUE</param>
		/// <param name="planCollection">付款计划的集合（目前代码没有使用）</param>
		/// <param name="entrys">单据体条件集合</param>
		private void SetPlanConditionDefault(Dictionary<string, groupPlanInfo> itemAmount, bool isgeneratebycostitem, DynamicObjectCollection planCollection, DynamicObjectCollection entrys)
		{
			// The exchange rate is read once and applied to every row's local-currency amount.
			var exchangerate = Convert.ToDecimal(Model.GetValue(FEXCHANGERATE));
			this.View.Model.BeginIniti();
			//生成明细条件分摊
			if (isgeneratebycostitem)
			{
				// When the row count differs from the number of groups, the plan entity is rebuilt
				// from scratch. Otherwise the existing rows are overwritten by position, in
				// dictionary enumeration order.
				if (Model.GetEntryRowCount(FENTITYPLAN) != itemAmount.Count)
				{
					Model.DeleteEntryData(FENTITYPLAN);
					int count = 0;
					foreach (var item in itemAmount)
					{
						var costitem_id = item.Value.costItemId;

						// Finds the first detail row whose cost-item id (null counts as 0) matches
						// the group's cost item and takes its cost-item object, or null when there
						// is no match.
						var costitemitem = entrys.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id) == null ? null : entrys.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id)["FCOSTID"];
						Model.CreateNewEntryRow(FENTITYPLAN);
						Model.SetValue(FENDDATE, Model.GetValue("FACCNTTIMEJUDGETIME"), count);//收付款日期， 应收单或初始化应收时间
						Model.SetValue(FPAYRATE, 100, count);//比例默认100
						Model.SetValue(FPAYAMOUNTFOR, item.Value.amount, count);//增加收款金额]
						Model.SetValue("FCOSTID_P", costitemitem, count);//增加实体明细的费用科目
						Model.SetValue("FPRESETENTRYBASE_P1", item.Value.presetBase1, count);//增加实体明细的预置字段
						Model.SetValue("FPRESETENTRYBASE_P2", item.Value.presetBase2, count);//增加实体明细的预置字段
						Model.SetValue("FPRESETENTRYTEXT_P1", item.Value.presetText1, count);//增加实体明细的预置字段
						Model.SetValue("FPRESETENTRYTEXT_P2", item.Value.presetText2, count);//增加实体明细的预置字段
						Model.SetValue("FCOSTDEPARTMENTID_P", item.Value.costDepartment, count);
						Model.SetValue("FREMARK", item.Value.remark, count);
						// Local amount is the foreign amount times the rate. Example: 1000 × 6.5
						// gives 6500.
						var Price = item.Value.amount * exchangerate;
						Model.SetValue(FPAYAMOUNT, Price, count);
						count++;
					}
				}
				else
				{
					int count = 0;
					foreach (var item in itemAmount)
					{
						var costitem_id = item.Value.costItemId;

						// Same cost-item lookup as in the rebuild branch, with the rows written in
						// place at index count.
						var costitemitem = entrys.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id) == null ? null : entrys.FirstOrDefault(p => (p["FCOSTID_Id"] == null ? 0 : Convert.ToInt64(p["FCOSTID_Id"])) == costitem_id)["FCOSTID"];

						Model.SetValue(FENDDATE, Model.GetValue("FACCNTTIMEJUDGETIME"), count);//收付款日期， 应收单或初始化应收时间
						Model.SetValue(FPAYRATE, 100, count);//比例默认100
						Model.SetValue(FPAYAMOUNTFOR, item.Value.amount, count);//增加收款金额]
						Model.SetValue("FCOSTID_P", costitemitem, count);//增加实体明细的费用科目
						Model.SetValue("FPRESETENTRYBASE_P1", item.Value.presetBase1, count);//增加实体明细的预置字段
						Model.SetValue("FPRESETENTRYBASE_P2", item.Value.presetBase2, count);//增加实体明细的预置字段
						Model.SetValue("FPRESETENTRYTEXT_P1", item.Value.presetText1, count);//增加实体明细的预置字段
						Model.SetValue("FPRESETENTRYTEXT_P2", item.Value.presetText2, count);//增加实体明细的预置字段
						Model.SetValue("FCOSTDEPARTMENTID_P", item.Value.costDepartment, count);
						Model.SetValue("FREMARK", item.Value.remark, count);

						var Price = item.Value.amount * exchangerate;
						Model.SetValue(FPAYAMOUNT, Price, count);
						count++;
					}
				}
			}
			else
			{
				// Without cost-item grouping, the plan becomes a single row at 100 % of the header
				// total FALLAMOUNTFOR, with an empty cost item.
				Model.DeleteEntryData(FENTITYPLAN);
				Model.CreateNewEntryRow(FENTITYPLAN);
				Model.SetValue(FENDDATE, Model.GetValue("FACCNTTIMEJUDGETIME"), 0);//收付款日期， 应收单或初始化应收时间
				Model.SetValue("FCOSTID_P", 0, 0);//增加默认分录 费用科目为 空
				Model.SetValue(FPAYRATE, 100, 0);//比例默认100
				Model.SetValue(FPAYAMOUNTFOR, Model.GetValue(FALLAMOUNTFOR), 0);//增加收款金额
				var Price = Convert.ToDecimal(Model.GetValue(FALLAMOUNTFOR)) * exchangerate;
				Model.SetValue(FPAYAMOUNT, Price, 0);//增加收款金额
			}
			this.View.Model.EndIniti();
			// The list is refreshed after the model writes finish, then the header due date is set
			// to the same judge date as the rows.
			this.View.UpdateView(FENTITYPLAN);//刷新列表显示
											  // 更新付款条件头的默认收付款日期
			Model.SetValue(FENDDATE_H, Model.GetValue("FACCNTTIMEJUDGETIME"));
		}
		#endregion
		#endregion
	}
}
