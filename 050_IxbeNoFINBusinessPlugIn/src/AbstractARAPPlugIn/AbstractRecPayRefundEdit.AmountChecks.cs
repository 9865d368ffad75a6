/*
 * Keeps the amounts of a receipt, payment or refund bill consistent between its source entry,
 * which holds plan and current amounts per source row, and its main detail entry, which holds
 * settle type, purpose and business amount. Before-update checks can reject a current amount whose
 * sign differs from the plan amount, one that passes the plan amount, or one whose linked rows
 * together exceed the source plan total. UpdateRecPayRefundTotalAmountFor copies source amounts
 * into detail rows matched by settle type, purpose and order. ResetBusinessNature fills a detail
 * row's purpose from the bill type parameters. The system parameter FLINKAGESRC decides whether
 * the linked-row check or the amount copy runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using Convert = System.Convert;

namespace IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn
{
	public abstract partial class AbstractRecPayRefundEdit : AbstractBillPlugIn
	{
		/// <summary>
		/// Takes the default purpose from the FPURPOSEID_id parameter of the bill's current bill
		/// type and writes it to the given main detail row. Nothing happens when no bill type is
		/// chosen or its parameters lack that key.
		/// </summary>
		public virtual  void ResetBusinessNature(int row)
		{
			DynamicObject viewObject = this.View.Model.GetValue<DynamicObject>(this._BillHeadInfo.FBILLTYPEID, 0, null);
			if (!(viewObject == null))
			{
				string billTypePara = this.View.BillBusinessInfo.GetForm().BillTypePara;
				DynamicObject value = BusinessDataServiceHelper.LoadBillTypePara(this.Context, billTypePara, viewObject["Id"].ToString(), true);
				if (!(value == null || !value.DynamicObjectType.Properties.ContainsKey("FPURPOSEID_id")))
				{
					long num = Convert.ToInt64(value["FPURPOSEID_id"]);
					// Source system code. It stays '\0' when the data object has neither
					// SOURCESYSTEM nor FSOURCESYSTEM, and SOURCESYSTEM is preferred when both
					// exist.
					char c = '\0';
					if (this.View.Model.DataObject.DynamicObjectType.Properties.Contains("SOURCESYSTEM"))
					{
						c = Convert.ToChar(this.View.Model.DataObject["SOURCESYSTEM"]);
					}
					else
					{
						if (this.View.Model.DataObject.DynamicObjectType.Properties.Contains("FSOURCESYSTEM"))
						{
							c = Convert.ToChar(this.View.Model.DataObject["FSOURCESYSTEM"]);
						}
					}
					// A bill with no source system, or with code '0', that was opened new or as a
					// copy sets the purpose, refreshes only this row, then stops.
					if (c.Equals('0') || c.Equals('\0'))
					{
						if (this.View.OpenParameter.CreateFrom.Equals(CreateFrom.Default) || this.View.OpenParameter.CreateFrom.Equals(CreateFrom.Copy))
						{
							this.View.Model.SetValue(this.BillMainDetailInfo.FPURPOSEID, num, row);
							this.View.UpdateView(this.BillMainDetailInfo.FPURPOSEID, row);
							return;
						}
					}
					// Any other case still sets the purpose unless the source system is '5' or the
					// view was opened through CreateBill, and here the whole field is refreshed.
					// For example, code '0' with CreateFrom.CreateBill sets nothing.
					if (!(c.Equals('5') || this.View.OpenParameter.CreateFrom.Equals(CreateFrom.CreateBill)))
					{
						this.View.Model.SetValue(this.BillMainDetailInfo.FPURPOSEID, num, row);
						this.View.UpdateView(this.BillMainDetailInfo.FPURPOSEID);
					}
				}
			}
		}

		/// <summary>
		/// Empty virtual hook; it has an effect only where a derived class overrides it.
		/// </summary>
		public virtual  void UpdateAmountForConvert()
		{
		}

		public virtual  void DoSpecialAfterCopyData()
		{
		}

		/// <summary>
		/// Runs before the current business amount of a source row changes. e.Value is the new
		/// amount, the plan amount comes from the same row, and setting e.Cancel keeps the old
		/// value.
		/// </summary>
		public virtual  void CheckCurrAmountIsMorePlanAmount(BeforeUpdateValueEventArgs e)
		{
			decimal num = Convert.ToDecimal(e.Value);
			decimal planAmount = Convert.ToDecimal(this.View.Model.GetValue(this.BillSourceInfo.PlanBizAmount, e.Row));
			Field field = this.View.BillBusinessInfo.GetField(this.BillSourceInfo.CurrentBizAmount);
			Field field2 = this.View.BillBusinessInfo.GetField(this.BillSourceInfo.PlanBizAmount);
			// A sign change against the plan amount is rejected, e.g. plan 100 with new -5. The
			// checks below still run afterwards, so a second message can follow. A plan of 0
			// allows either sign.
			if (planAmount > 0m && num < 0m)
			{
				string content = field.Name + ResManager.LoadKDString("不能由正数改为负数", "003192030032675", SubSystemType.FIN, new object[0]);
				e.Cancel = true;
				this.View.ShowErrMessage(content, "", MessageBoxType.Notice);
			}
			else
			{
				if (planAmount < 0m && num > 0m)
				{
					string content2 = field.Name + ResManager.LoadKDString("不能由负数改为正数", "003192000021691", SubSystemType.FIN, new object[0]);
					e.Cancel = true;
					this.View.ShowErrMessage(content2, "", MessageBoxType.Notice);
				}
			}
			// Payment rows sourced from SC_BorrowInterest skip the upper limit checks entirely.
			if (!(this.FormId == "AP_PAYBILL" && StringUtils.EqualsIgnoreCase(this.View.Model.GetValue<string>("FSOURCETYPE", e.Row, null), "SC_BorrowInterest")))
			{
				// A receipt row from a sales order with no source material may pass the plan
				// amount when the cash system parameter FAllowOverAmount is set.
				if (this.FormId == "AR_RECEIVEBILL" && StringUtils.EqualsIgnoreCase(this.View.Model.GetValue<string>("FSRCBILLTYPEID", e.Row, null), "SAL_SaleOrder") && this.View.Model.GetBaseDataID("FSRCMATERIALID", e.Row).Equals(0L))
				{
					object paramter = Kingdee.BOS.Contracts.ServiceFactory.GetSystemParameterService(this.Context).GetParamter(this.Context, 0L, 0L, "CN_SystemParameter", "FAllowOverAmount", 0L);
					if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(paramter) && Convert.ToBoolean(paramter))
					{
						return;
					}
				}
				// IsCreditBusiness is false only for credit payment bills, so those have no limit.
				// Plan 100 with new 120 is cancelled, plan -100 with new -120 is cancelled, and
				// plan 100 with new 80 passes.
				if (this.IsCreditBusiness())
				{
					if (planAmount > 0m && num > planAmount)
					{
						string message = ResManager.LoadKDString("{0}不能大于{1}!", "003192000009330", SubSystemType.FIN, new object[0]);
						this.View.ShowMessage(string.Format(message, field.Name, field2.Name), MessageBoxType.Notice);
						e.Cancel = true;
						// Redraws the cell so the kept value shows again after the cancel.
						this.View.UpdateView(this.BillSourceInfo.CurrentBizAmount, e.Row);
					}
					else
					{
						if (planAmount < 0m && num < planAmount)
						{
							string message2 = ResManager.LoadKDString("{0}不能小于{1}!", "003192030037007", SubSystemType.FIN, new object[0]);
							this.View.ShowMessage(string.Format(message2, field.Name, field2.Name), MessageBoxType.Notice);
							e.Cancel = true;
							this.View.UpdateView(this.BillSourceInfo.CurrentBizAmount, e.Row);
						}
					}
				}
			}
		}

		public virtual  void CheckPreRecAmount(BeforeUpdateValueEventArgs e)
		{
		}

		public virtual  void CheckCurrEntryAmtIsMoreSrcPlanAmount(BeforeUpdateValueEventArgs e)
		{
			// The pre-receipt hook runs first; a cancel it sets does not stop the linkage check
			// below.
			this.CheckPreRecAmount(e);
			object paramter = SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "CN_SystemParameter", "FLINKAGESRC", 0L);
			// This check runs only when FLINKAGESRC is on, while UpdateRecPayRefundTotalAmountFor
			// does its work only when it is off.
			if (paramter != null && Convert.ToBoolean(paramter))
			{
				decimal num = Convert.ToDecimal(e.Value);
				string linkId = this.View.Model.GetValue<string>("FLinkRowId", e.Row, null);
				// Rows without a link row ID are not checked.
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(linkId))
				{
					Entity entity = this.View.BusinessInfo.GetEntity(this.BillRecPayBillInfo.FDETAILBILLENTRY);
					DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
					Field entryAmount = this.View.BusinessInfo.GetField(this.BillSourceInfo.CurrentEntryBizAmount);
					// Sums the current entry amounts of the other detail rows with the same link
					// ID, compared case-insensitively. The row at e.Row is left out, because SEQ
					// counts from 1, and its new amount is added instead of its old one.
					decimal otherRowsAmount = entityDataObject.Where((DynamicObject a) => StringUtils.EqualsIgnoreCase(Convert.ToString(a["FLINKROWID"]), linkId) && Convert.ToInt32(a["SEQ"]) != e.Row + 1).Sum((DynamicObject a) => Convert.ToDecimal(a[entryAmount.PropertyName]));
					decimal linkedTotal = otherRowsAmount + num;
					Entity entity2 = this.View.BusinessInfo.GetEntity(this.BillSourceInfo.EntryKey);
					DynamicObjectCollection entityDataObject2 = this.View.Model.GetEntityDataObject(entity2);
					Field srcPlanBizAmount = this.View.BusinessInfo.GetField(this.BillSourceInfo.PlanBizAmount);
					// The limit is the plan amount total of the source rows whose FSRCLINKROWID
					// equals the link ID, compared case-sensitively here. Other linked rows of 30
					// and 20 plus a new 60 give 110, so against a source total of 100 the edit is
					// cancelled. A link ID with no source rows gives a limit of 0.
					decimal srcPlanTotal = entityDataObject2.Where((DynamicObject a) => Convert.ToString(a["FSRCLINKROWID"]) == linkId).Sum((DynamicObject a) => Convert.ToDecimal(a[srcPlanBizAmount.PropertyName]));
					if (linkedTotal > srcPlanTotal)
					{
						e.Cancel = true;
						this.View.ShowMessage("当前单据数据明细相同关联行ID金额之和" + Math.Round(linkedTotal, 2) + "大于源单明细计划金额之和" + Math.Round(srcPlanTotal, 2) + "，请重新录入。", MessageBoxType.Notice);
					}
				}
			}
		}

		/// <summary>
		/// True unless FIsCredit is set on a payment bill (AP_PAYBILL); other forms always return
		/// true.
		/// </summary>
		protected virtual  bool IsCreditBusiness()
		{
			bool flag = Convert.ToBoolean(this.Model.GetValue("FIsCredit"));
			bool isCreditPayBill = flag && this.FormId == "AP_PAYBILL";
			return !isCreditPayBill;
		}

		/// <summary>
		/// Recomputes main detail business amounts after source row `row` changes. Rows with a
		/// source link ID are handed to UpdateAmountByLinkId, and the rest are matched by settle
		/// type, purpose and order.
		/// </summary>
		public virtual  void UpdateRecPayRefundTotalAmountFor(int row)
		{
			object paramter = SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "CN_SystemParameter", "FLINKAGESRC", 0L);
			if (!(paramter != null && Convert.ToBoolean(paramter)))
			{
				string @value = this.View.Model.GetValue<string>("FSRCLINKROWID", row, "");
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(@value))
				{
					this.UpdateAmountByLinkId(row, @value);
				}
				else
				{
					long baseDataID = this.View.Model.GetBaseDataID(this.BillSourceInfo.FSRCSETTLETYPEID, row);
					long payOrgId = this.View.Model.GetBaseDataID(this.BillHeadInfo.FPAYORGID, 0);
					long payPurposeId = this.View.Model.GetBaseDataID("FPAYPURPOSEID", row);
					this.View.Model.GetBaseDataID("FSRCCOSTID", row);
					// The result picks grouped mode, which sums amounts across source rows, or
					// ungrouped mode, which copies them per row.
					bool groupFlagBySysParam = this.GetGroupFlagBySysParam(this.Context, payOrgId);
					int entryRowCount = this.View.Model.GetEntryRowCount(this.BillSourceInfo.EntryKey);
					string text = string.Empty;
					if (this.View.Model.DataObject.DynamicObjectType.Properties.Contains("SOURCESYSTEM"))
					{
						text = Convert.ToString(this.View.Model.DataObject["SOURCESYSTEM"]);
					}
					// FSOURCESYSTEM is read second, so it wins when both properties exist, the
					// opposite of ResetBusinessNature's order.
					if (this.View.Model.DataObject.DynamicObjectType.Properties.Contains("FSOURCESYSTEM"))
					{
						text = Convert.ToString(this.View.Model.DataObject["FSOURCESYSTEM"]);
					}
					// Receipt bills keep the source type in FSRCBILLTYPEID and other forms keep it
					// in FSOURCETYPE. An empty value becomes an empty string.
					string propertyName = StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AR_RECEIVEBILL") ? "FSRCBILLTYPEID" : "FSOURCETYPE";
					object srcTypeValue = this.View.Model.GetValue(propertyName, row);
					string srcType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcTypeValue) ? string.Empty : srcTypeValue.ToString();
					// Grouped receipt bills from sales orders, and bills with source system "7",
					// are left unchanged here.
					if (!(groupFlagBySysParam && StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AR_RECEIVEBILL") && StringUtils.EqualsIgnoreCase(srcType, "SAL_SaleOrder")))
					{
						if (!(text == "7"))
						{
							this.View.Model.GetValue<long>("FSRCMATERIALSEQ", row, 0L);
							long srcorderEntryId = this.View.Model.GetValue<long>("FSRCORDERENTRYID", row, 0L);
							long srcmaterId = this.View.Model.GetValue<long>("FSRCMATERIALID", row, 0L);
							// detailOrderNoKey is the detail field holding the order number and srcOrderNoKey is the
							// source field. On forms outside the four listed, both stay empty.
							string orderno = string.Empty;
							string detailOrderNoKey = string.Empty;
							string srcOrderNoKey = string.Empty;
							if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AR_RECEIVEBILL"))
							{
								// A missing order number becomes a single space, so it matches
								// detail rows whose number is also missing, as they are normalised
								// the same way below.
								orderno = ((this.View.Model.GetValue<string>("FORDERBILLNO", row, null) == null) ? " " : this.View.Model.GetValue<string>("FORDERBILLNO", row, null));
								detailOrderNoKey = "FSALEORDERNO";
								srcOrderNoKey = "FORDERBILLNO";
							}
							if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AR_REFUNDBILL"))
							{
								orderno = ((this.View.Model.GetValue<string>("FORDERBILLNO", row, null) == null) ? " " : this.View.Model.GetValue<string>("FORDERBILLNO", row, null));
								detailOrderNoKey = "FSALEORDERNUMBER";
								srcOrderNoKey = "FORDERBILLNO";
							}
							if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AP_PAYBILL"))
							{
								orderno = ((this.View.Model.GetValue<string>("FPURORDERNO", row, null) == null) ? " " : this.View.Model.GetValue<string>("FPURORDERNO", row, null));
								detailOrderNoKey = "FPURCHASEORDERNO";
								srcOrderNoKey = "FPURORDERNO";
							}
							if (StringUtils.EqualsIgnoreCase(this.View.BusinessInfo.GetForm().Id, "AP_REFUNDBILL"))
							{
								orderno = ((this.View.Model.GetValue<string>("FSRCPURCHASEORDERNO", row, null) == null) ? " " : this.View.Model.GetValue<string>("FSRCPURCHASEORDERNO", row, null));
								detailOrderNoKey = "FPURCHASEORDERNUMBER";
								srcOrderNoKey = "FSRCPURCHASEORDERNO";
							}
							Entity entity = this.View.BusinessInfo.GetEntity(this.BillRecPayBillInfo.FDETAILBILLENTRY);
							DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
							// Finds detail rows with the same order number, order entry and
							// material. Rows are only found when the source material ID is
							// positive.
							IEnumerable<DynamicObject> source = from o in entityDataObject
							where Convert.ToString(o[detailOrderNoKey]) == orderno && Convert.ToInt64(o["FORDERENTRYID"]) == srcorderEntryId && Convert.ToInt64(o["FMATERIALID_id"]) == srcmaterId && srcmaterId > 0L
							select o;
							// In ungrouped mode, more than one matching detail row means no detail
							// amount is updated.
							if (!(!groupFlagBySysParam && source.Count<DynamicObject>() > 1))
							{
								decimal d = 0m;
								if (groupFlagBySysParam)
								{
									// Grouped mode sums the current amounts of all source rows
									// that share the edited row's settle type and purpose, e.g.
									// 100 and 50 give 150.
									for (int i = 0; i < entryRowCount; i++)
									{
										string srcOrderNo = this.View.Model.GetValue<string>(srcOrderNoKey, i, null);
										if (srcOrderNo != null)
										{
											this.View.Model.GetValue<string>(srcOrderNoKey, i, null);
										}
										if (baseDataID == this.View.Model.GetBaseDataID(this.BillSourceInfo.FSRCSETTLETYPEID, i))
										{
											if (payPurposeId == this.View.Model.GetBaseDataID("FPAYPURPOSEID", i))
											{
												d += Convert.ToDecimal(this.View.Model.GetValue(this.BillSourceInfo.CurrentBizAmount, i));
											}
										}
									}
								}
								orderno = ((orderno == null) ? " " : orderno);
								// BillMainDetailEntryRow bounds the pass over main detail rows.
								for (int j = 0; j < this.BillMainDetailEntryRow; j++)
								{
									long entrySettleTypeId = this.View.Model.GetBaseDataID(this.BillMainDetailInfo.FSETTLETYPEID, j);
									long entryPurposeId = this.View.Model.GetBaseDataID(this.BillMainDetailInfo.FPURPOSEID, j);
									this.View.Model.GetBaseDataID("FCOSTID", j);
									long detailOrderEntryId = this.View.Model.GetValue<long>("FORDERENTRYID", j, 0L);
									long detailMaterialId = this.View.Model.GetValue<long>("FMATERIALID", j, 0L);
									string detailOrderNo = (this.View.Model.GetValue<string>(detailOrderNoKey, j, null) == null) ? " " : this.View.Model.GetValue<string>(detailOrderNoKey, j, null);
									if (!groupFlagBySysParam)
									{
										// When ungrouped, d is re-read each pass from row j of the
										// source entry, so rows without a material are copied by
										// index; a row with one takes its own amount below.
										d = Convert.ToDecimal(this.View.Model.GetValue(this.BillSourceInfo.CurrentBizAmount, j));
									}
									// Credit and borrow-interest sources write d to each detail
									// row in turn, without the settle type, purpose or order
									// tests.
									bool isCreditSource = StringUtils.EqualsIgnoreCase(srcType, "SC_Credit");
									if (isCreditSource)
									{
										this.View.Model.SetValue(this.BillMainDetailInfo.FBUSINESSAMOUNT, d, j);
									}
									bool isBorrowInterestSource = StringUtils.EqualsIgnoreCase(srcType, "SC_BorrowInterest");
									if (isCreditSource || isBorrowInterestSource)
									{
										this.View.Model.SetValue(this.BillMainDetailInfo.FBUSINESSAMOUNT, d, j);
									}
									else
									{
										// Other sources need the same settle type. The purpose
										// must match too, unless the edited row has purpose 0.
										if (!(baseDataID != entrySettleTypeId))
										{
											if (!(payPurposeId != 0L && payPurposeId != entryPurposeId))
											{
												if (!groupFlagBySysParam)
												{
													if (detailOrderEntryId == srcorderEntryId && detailMaterialId == srcmaterId && StringUtils.EqualsIgnoreCase(detailOrderNo, orderno))
													{
														// The one detail row of an order material gets the
														// edited row's amount, wherever it stands.
														if (srcmaterId > 0L)
														{
															d = Convert.ToDecimal(this.View.Model.GetValue(this.BillSourceInfo.CurrentBizAmount, row));
														}
														this.View.Model.SetValue(this.BillMainDetailInfo.FBUSINESSAMOUNT, d, j);
														// Stops once the detail row at the same index as the
														// edited row has been written; matching rows before
														// it may also have been written.
														if (j == row)
														{
															return;
														}
													}
												}
												else
												{
													// Grouped mode writes the sum to the first detail
													// row with a matching settle type and purpose, then
													// stops.
													this.View.Model.SetValue(this.BillMainDetailInfo.FBUSINESSAMOUNT, d, j);
													return;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
