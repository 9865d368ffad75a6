/*
 * Drives a production-order reservation form. OnLoad reads order entry ids, schedule rows and
 * platform rows from the opener's custom parameters, caches the two reservation entities and fills
 * the order grid. Clicking an order row loads that order's component rows. Toolbar buttons run
 * demand calculation, supply retrieval, simulated allocation or reservation creation.
 * BeforeUpdateValue rejects edits that break quantity limits by showing a notice and setting
 * Cancel, so the model keeps the old value.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
	[Description("生产订单创建预留")]
	public partial class MoReserve : AbstractDynamicFormPlugIn
	{
		public List<DynamicObject> scheDatas;

		private List<long> moEntryIds { get; set; }

		private Entity reserveEntity { get; set; }

		private Entity srcReserveEntity { get; set; }

		public override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The "as" casts yield null when a parameter is absent or has another type, so these
			// fields may be null afterwards.
			this.moEntryIds = (base.View.OpenParameter.GetCustomParameter("MOENTRYIDS") as List<long>);
			this.scheDatas = (base.View.OpenParameter.GetCustomParameter("SCHEDATAS") as List<DynamicObject>);
			this.reserveEntity = base.View.BusinessInfo.GetEntity("FReserveEntity");
			this.srcReserveEntity = base.View.BusinessInfo.GetEntity("FSrcReserveEntity");
			this.pcPlatDatas = (base.View.OpenParameter.GetCustomParameter("PCPLATDATAS") as List<DynamicObject>);
			// Runs last, so the parameters and entity metadata read above are already set when the
			// grid is filled.
			this.FillMoDatas();
		}

		public override void EntityRowClick(EntityRowClickEventArgs e)
		{
			base.EntityRowClick(e);
			if (StringUtils.EqualsIgnoreCase(e.Key, "FPrdEntity"))
			{
				// The clicked row's entry id, or 0 when empty, selects whose component rows are
				// loaded.
				long value = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdEntryId", e.Row, 0L, null);
				this.FillPPbomEntitys(value);
			}
		}

		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			string barItemKey;
			// Only tbGetSupplyData falls through to the GetSupplyData call at the end; every other
			// handled key returns inside its branch.
			if ((barItemKey = e.BarItemKey) != null)
			{
				if (!(barItemKey == "tbCalNeedData"))
				{
					if (!(barItemKey == "tbGetSupplyData"))
					{
						if (barItemKey == "tbSimAllocate")
						{
							// One routine serves both buttons: "1" selects simulated allocation
							// and "2" selects reservation creation.
							this.SimAllocateAndCrateReserve("1");
							return;
						}
						if (barItemKey == "tbCreateReserve")
						{
							this.SimAllocateAndCrateReserve("2");
							return;
						}
						// Any other key is ignored.
						if (!(barItemKey == "tbExit"))
						{
							return;
						}
						this.View.Close();
						return;
					}
				}
				else
				{
					this.CalNeedData();
					return;
				}
				this.GetSupplyData(e);
			}
		}

		public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
		{
			base.BeforeUpdateValue(e);
			string key;
			if ((key = e.Key) != null)
			{
				if (!(key == "FPrdReQty"))
				{
					if (!(key == "FMustQty"))
					{
						if (key == "FBaseSupplyQty")
						{
							decimal d = Convert.ToDecimal(e.Value);
							decimal value = MFGBillUtil.GetValue<decimal>(this.View.Model, "FBaseTotalQty", e.Row, 0m, null);
							decimal baseActSupplyQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FBASEACTSUPPLYQTY", e.Row, 0m, null);
							// Reservable supply is capped at the base total less the quantity
							// already actually reserved. With a total of 50 and 20 reserved,
							// entering 31 is refused.
							if (value - baseActSupplyQty < d)
							{
								this.View.ShowMessage(ResManager.LoadKDString("可预留数量不能大于数量-已预留数量（强）！", "0151515153530000021424", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
								e.Cancel = true;
								return;
							}
						}
					}
					else
					{
						// The component need limit is enforced only when OverReservePermit reads
						// 0, with 0 also passed as the fallback value.
						int mfgCommonParamByMeta = MFGServiceHelper.GetMfgCommonParamByMeta<int>(this.Context, "MFG_COMMONPARAMSET", "RESERVEPARAMSET", "OverReservePermit", 0);
						if (mfgCommonParamByMeta == 0)
						{
							// Both ids come from the edited component row: the order entry it
							// belongs to and its own component entry id.
							long moEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FPPrdEntryId", e.Row, 0L, null);
							long ppEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FPPBOMENTRYID", e.Row, 0L, null);
							DynamicObjectCollection prdPPBomData = this.GetPrdPPBomData(moEntryId);
							if (!ListUtils.IsEmpty<DynamicObject>(this.ppbomDatas))
							{
								DynamicObjectCollection dynamicValue = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PrdEntity", null);
								List<DynamicObject> list = (from w in dynamicValue
								where w.GetDynamicValue<long>("PrdEntryId", 0L) == moEntryId
								select w).ToList<DynamicObject>();
								if (!ListUtils.IsEmpty<DynamicObject>(list))
								{
									// The order quantity of the matching order row is the set
									// count used to derive the component need.
									decimal qty = list.FirstOrDefault<DynamicObject>().GetDynamicValue<decimal>("PrdQty", 0m);
									List<DynamicObject> componentRows = (from w in prdPPBomData
									where w.GetDynamicValue<long>("PPBOMENTRYID", 0L) == ppEntryId
									select w).ToList<DynamicObject>();
									if (!ListUtils.IsEmpty<DynamicObject>(componentRows))
									{
										decimal remainMustQty = MoReserveServiceHelper.CalMustQty(this.Context, componentRows.FirstOrDefault<DynamicObject>(), qty);
										decimal pickedQty = componentRows.FirstOrDefault<DynamicObject>().GetDynamicValue<decimal>("PickedQty", 0m);
										decimal goodReturnQty = componentRows.FirstOrDefault<DynamicObject>().GetDynamicValue<decimal>("GoodReturnQty", 0m);
										decimal incDefectReturnQty = componentRows.FirstOrDefault<DynamicObject>().GetDynamicValue<decimal>("INCDefectReturnQty", 0m);
										decimal returnQty = componentRows.FirstOrDefault<DynamicObject>().GetDynamicValue<decimal>("ReturnQty", 0m);
										// Remaining need is the computed need, minus picked, plus
										// good returns and INCDefectReturnQty, minus ReturnQty.
										// For example, 100 - 30 + 5 + 2 - 4 = 73, so entering 80
										// is cancelled.
										remainMustQty = remainMustQty - pickedQty + goodReturnQty + incDefectReturnQty - returnQty;
										if (Convert.ToDecimal(e.Value) > remainMustQty)
										{
											this.View.ShowMessage(ResManager.LoadKDString("需求数量不能大于根据订单套数计算出来的子项需求数量！", "0151515153530000021423", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
											e.Cancel = true;
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// Reserved sets may not exceed the row's order quantity. With 10 ordered, 10
					// is accepted and 11 is cancelled.
					decimal prdQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FPrdQty", e.Row, 0m, null);
					if (Convert.ToDecimal(e.Value) > prdQty)
					{
						this.View.ShowMessage(ResManager.LoadKDString("预留套数不能大于订单数量！", "0151515153530000016473", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
						e.Cancel = true;
					}
				}
			}
		}
	}
}
