/*
 * Handles edit events on the material list form and its change form, keeping each entry row's
 * quantities, BOM key, warehouse, owner, need date and substitute-group data consistent.
 * DataChanged sends each edited field to one handler, and most handlers recompute dependent
 * quantities through PPBOMCalQtyServiceHelper in a fixed order against the current DataObject.
 * BeforeUpdateValue runs four validators that can cancel an edit, after which the field is
 * re-rendered from the model. Two pieces of per-view state link calls: lastAuxpropId is captured
 * before the auxiliary-property picker opens and compared after it closes, and MoPlanDate holds
 * the order's plan dates that SetMoPlanDate loads for the need-date default and check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn
{
	/// <summary>
	/// 用料清单编辑界面通用插件类
	/// </summary>
	public class BasePPBOMCommonEdit : BaseControlEdit
	{
		/// <summary>
		/// 生产订单表体集合用来获取计划开工时间和计划完工时间
		/// </summary>
		protected DynamicObjectCollection MoPlanDate;

		/// <summary>
		/// 最后经过【父项物料】改变的辅助属性内码
		/// </summary>
		private long lastAuxpropId;

		/// <summary>
		/// 数据改变事件
		/// </summary>
		/// <param name="e"></param>
		public override void DataChanged(DataChangedEventArgs e)
		{
			// Only the first matching key is handled, because every branch returns. Keys not
			// listed here get only the base behaviour.
			base.DataChanged(e);
			// 分子
			if (e.Field.Key == "FNumerator"
				|| e.Field.Key == "FDenominator"
				|| e.Field.Key == "FFixScrapQty"
				|| e.Field.Key == "FScrapRate"
				|| e.Field.Key == "FDosageType")
			{
				// Numerator, denominator, fixed scrap, scrap rate and dosage type all change the
				// standard quantity, so they share one full recompute.
				this.NummeratorChanged(e.Row);
				return;
			}
			//是否计算损耗
			if (e.Field.Key == "FIsGetScrap")
			{
				this.IsGetScrapChanged(e.Row);
				return;
			}
			//子项物料
			if (e.Field.Key == "FMaterialID2")
			{
				// The edited key is passed on so Material2Changed can skip warehouse defaulting
				// when only the supply organisation changed.
				this.Material2Changed(e.Row, e.Field.Key);
				return;
			}
			//物料类型
			if (e.Field.Key == "FMaterialType")
			{
				this.MaterilTypeChanged(e.Row);
				// The type handler may rewrite FPickedQty, so the actual pick quantity is
				// recomputed after it.
				ActualQtyChanged(e.Row);
				return;
			}
			//发料方式
			if (e.Field.Key == "FIssueType")
			{
				this.IssueTypeChanged(e.Row);
				return;
			}
			//子项物料单位
			if (e.Field.Key == "FUnitID2")
			{
				// The whole event is passed because the unit conversion needs both the old and the
				// new unit id.
				this.Unit2Changed(e);
				return;
			}
			//供应组织
			if (e.Field.Key == "FChildSupplyOrgId")
			{
				this.Material2Changed(e.Row, e.Field.Key);
				return;
			}
			//子项最少领料量
			if (e.Field.Key == "FMustQty")
			{
				this.MustQtyChanged(e.Row);
				return;
			}
			//子项已领料量
			if (e.Field.Key == "FPickedQty")
			{
				this.ActualQtyChanged(e.Row);
				return;
			}
		}

		/// <summary>
		/// 编辑前辅助属性选择过滤
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
		{
			base.BeforeFlexSelect(e);
			// Stores the row's auxiliary property before the picker opens. AuxpropDataChanged
			// compares the value after the picker closes against this stored value.
			if (e.FieldKey.EqualsIgnoreCase("FAuxPropID"))
			{
				DynamicObjectCollection entryRows = this.View.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
				lastAuxpropId = entryRows[e.Row].GetDynamicValue<long>("AuxPropID_Id", 0);//编辑前的辅助属性
			}
		}

		/// <summary>
		/// 辅助属性编辑后，如果改变则按照改变后的辅助属性值设置子项BOM
		/// </summary>
		/// <param name="e"></param>
		public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
		{
			base.AfterShowFlexForm(e);
			// A cancelled picker leaves the row unchanged, so only an OK result is checked.
			if (e.Result == AfterShowFlexFormEventArgs.FormResult.OK && e.FlexField.Key.EqualsIgnoreCase("FAuxPropID"))
			{
				AuxpropDataChanged(e.Row);
			}
		}

		/// <summary>
		/// 辅助属性改变相关逻辑处理
		/// </summary>
		/// <param name="row">行索引</param>
		private void AuxpropDataChanged(int row)
		{
			DynamicObjectCollection entryRows = this.View.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
			// If the value equals the one stored by BeforeFlexSelect, the picker changed nothing
			// and the BOM lookup is skipped.
			long newAuxpropId = entryRows[row].GetDynamicValue<long>("AuxPropID_Id", 0);
			//如果辅助属性值没变，则不处理，否则再次重复查询子项BOM是低效的
			if (newAuxpropId == lastAuxpropId)
			{
				return;
			}
			long bomId = this.Model.GetValue<long>("FBomId2", row);
			long childItemID = this.Model.GetValue<long>("FMaterialID2", row);
			long childSupplyOrgId = this.Model.GetValue<long>("FChildSupplyOrgId", row);
			// Element 0 of the returned array is used as the material master id for the
			// default-BOM lookup.
			long[] materialMasterAndUserOrgId = BD.ServiceHelper.MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, childItemID);
			long newBomId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialMasterAndUserOrgId[0], childSupplyOrgId, newAuxpropId, 2);
			// FBomId2 is written only when the looked-up key differs. A lookup that returns the
			// current BOM leaves the row untouched.
			if (newBomId != bomId)
			{
				this.Model.SetValue("FBomId2", newBomId, row);
			}
			//将赋完值的辅助属性内码更新到lastAuxpropId
			lastAuxpropId = newAuxpropId;
		}

		/// <summary>
		/// 复制行后事件
		/// </summary>
		/// <param name="e"></param>
		public override void AfterCopyRow(AfterCopyRowEventArgs e)
		{
			// Copied rows get only the base handling; no row id, date or group logic runs here.
			base.AfterCopyRow(e);
		}

		/// <summary>
		/// 新建行后事件
		/// </summary>
		public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
		{
			base.AfterCreateNewEntryRow(e);
			// Only rows of the FEntity entry get defaults; other entries fall through.
			switch (e.Entity.Key)
			{
				case "FEntity":
					// Each new row gets its own sequential GUID as FRowId, so rows stay distinct
					// even when their other values match.
					Model.SetValue("FRowId", SequentialGuid.NewGuid().ToString(), e.Row);
					Model.SetValue("FRowExpandType", 16, e.Row);
					// May query the production order for its plan dates before the default need
					// date is set.
					SetNeedDateDef(e.Row);
					SetOwnerId(e);
					// Substitute groups are recomputed over all rows, because inserting a row can
					// shift the group values of others.
					SetReplaceGroup();
					break;
			}
		}

		/// <summary>
		/// 删除行后事件
		/// </summary>
		public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
		{
			base.AfterDeleteRow(e);
			switch (e.EntityKey)
			{
				case "FEntity":
					// Deleting a row can also shift the groups, so they are recomputed here too.
					SetReplaceGroup();
					break;
			}
		}

		/// <summary>
		/// 值改变前事件
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
		{
			base.BeforeUpdateValue(e);
			// The validators may show a message and write the old value back before returning
			// false.
			switch (e.Key)
			{
				//物料类型
				case "FMaterialType":
					if (!this.IsCanBCTypeUpdate(e))
						e.Cancel = true;
					break;
				case "FNeedDate2":
					if (!this.IsCanNeedDateUpdate(e))
						e.Cancel = true;
					break;
				case "FDosageType":
					if (!this.IsCanNeedDosageType(e))
						e.Cancel = true;
					break;
				case "FScrapRate":
					if (!this.IsCanUpdScrapRate(e))
						e.Cancel = true;
					break;
				default:
					break;
			}
			if (e.Cancel)
			{
				// Re-renders the field from the model, so a cancelled edit shows the kept value
				// and not what was typed.
				View.UpdateView(e.Key, e.Row);
			}
		}

		/// <summary>
		/// 初始化界面
		/// </summary>
		/// <param name="e"></param>
		public override void OnBillInitialize(BillInitializeEventArgs e)
		{
			base.OnBillInitialize(e);
			QtyField field = this.View.BusinessInfo.GetField("FNeedQty2") as QtyField;
			if (field != null)
			{
				// Sets RoundType 2 on the need and standard quantity fields of this view's
				// business info. The null checks skip forms whose metadata has no such field.
				field.RoundType = 2;
			}
			QtyField stdQtyField = this.View.BusinessInfo.GetField("FStdQty") as QtyField;
			if (stdQtyField != null)
			{
				stdQtyField.RoundType = 2;
			}
		}

		#region 私有方法
		/// <summary>
		/// 分子改变
		/// </summary>
		/// <param name="row"></param>
		protected void NummeratorChanged(int row)
		{
			// Each helper reads the current DataObject, so FStdQty is written first and is already
			// in the data when the later quantities are computed.
			this.Model.SetValue("FStdQty", PPBOMCalQtyServiceHelper.CalStdQty(this.Context, this.Model.DataObject, row), row);//标准用量
			int numeratorRowMaterialType = this.Model.GetValue<int>("FMaterialType", row);
			// Picked and not-yet-picked quantities are recomputed only for rows whose
			// FMaterialType is 2.
			if (numeratorRowMaterialType == 2)
			{
				this.Model.SetValue("FPICKEDQTY", PPBOMCalQtyServiceHelper.CalPickedQty(this.Context, this.Model.DataObject, row), row);//已领料
				this.Model.SetValue("FNoPickedQty", PPBOMCalQtyServiceHelper.CalNoPickedQty(this.Context, this.Model.DataObject, row), row);//尚需领料
			}
			this.Model.SetValue("FNeedQty2", PPBOMCalQtyServiceHelper.CalNeedQty(this.Context, this.Model.DataObject, row), row);//应领量
			this.Model.SetValue("FMustQty", PPBOMCalQtyServiceHelper.CalMustQty(this.Context, this.Model.DataObject, row), row);//子项最少领料量
			this.Model.SetValue("FConsumeQty", PPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, this.Model.DataObject, row), row);//已耗用量
			this.Model.SetValue("FWipQty", PPBOMCalQtyServiceHelper.CalWipQty(this.Context, this.Model.DataObject, row), row);//在制量
		}

		/// <summary>
		/// 是否计算损耗
		/// </summary>
		/// <param name="row">行索引</param>
		protected void IsGetScrapChanged(int row)
		{
			// The standard quantity is left as is. Only the quantities that depend on the scrap
			// flag are recomputed.
			this.Model.SetValue("FNeedQty2", PPBOMCalQtyServiceHelper.CalNeedQty(this.Context, this.Model.DataObject, row), row);//应领量
			this.Model.SetValue("FMustQty", PPBOMCalQtyServiceHelper.CalMustQty(this.Context, this.Model.DataObject, row), row);//子项最少领料量
			this.Model.SetValue("FConsumeQty", PPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, this.Model.DataObject, row), row);//已耗用量
			this.Model.SetValue("FWipQty", PPBOMCalQtyServiceHelper.CalWipQty(this.Context, this.Model.DataObject, row), row);//在制量
		}


		/// <summary>
		/// 使用率改变
		/// </summary>
		/// <param name="row"></param>
		protected void UseRateChanged(int row)
		{
			// Follows the same recompute order as NummeratorChanged, apart from FNoPickedQty, and
			// then rebalances the use rates of the row's substitute group.
			decimal currentUseRate = this.Model.GetValue<decimal>("FUseRate", row);
			this.Model.SetValue("FStdQty", PPBOMCalQtyServiceHelper.CalStdQty(this.Context, this.Model.DataObject, row), row);//标准用量
			int useRateRowMaterialType = this.Model.GetValue<int>("FMaterialType", row);
			if (useRateRowMaterialType == 2)
			{
				this.Model.SetValue("FPICKEDQTY", PPBOMCalQtyServiceHelper.CalPickedQty(this.Context, this.Model.DataObject, row), row);//已领料
			}
			this.Model.SetValue("FNeedQty2", PPBOMCalQtyServiceHelper.CalNeedQty(this.Context, this.Model.DataObject, row), row);//应领量
			this.Model.SetValue("FMustQty", PPBOMCalQtyServiceHelper.CalMustQty(this.Context, this.Model.DataObject, row), row);//子项最少领料量
			this.Model.SetValue("FConsumeQty", PPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, this.Model.DataObject, row), row);//已耗用量
			this.Model.SetValue("FWipQty", PPBOMCalQtyServiceHelper.CalWipQty(this.Context, this.Model.DataObject, row), row);//在制量
			// Runs last, after this row's own quantities have been rewritten with the new rate.
			CalUseRate(row);
		}

		/// <summary>
		/// 物料属性改变
		/// </summary>
		/// <param name="row"></param>
		protected void MaterilTypeChanged(int row)
		{
			this.Model.SetValue("FStdQty", PPBOMCalQtyServiceHelper.CalStdQty(this.Context, this.Model.DataObject, row), row);//标准用量
			int newMaterialType = this.Model.GetValue<int>("FMaterialType", row);
			// Type 2 rows refresh picked quantity and WIP, type 1 rows refresh consumed quantity
			// and WIP, and any other type refreshes neither. Need and minimum quantities are
			// refreshed for every type.
			if (newMaterialType == 2)
			{
				this.Model.SetValue("FPickedQty", PPBOMCalQtyServiceHelper.CalPickedQty(this.Context, this.Model.DataObject, row), row);//已领料
				this.Model.SetValue("FWipQty", PPBOMCalQtyServiceHelper.CalWipQty(this.Context, this.Model.DataObject, row), row);//在制量
			}
			else if (newMaterialType == 1)
			{
				this.Model.SetValue("FConsumeQty", PPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, this.Model.DataObject, row), row);//已耗用量
				this.Model.SetValue("FWipQty", PPBOMCalQtyServiceHelper.CalWipQty(this.Context, this.Model.DataObject, row), row);//在制量
			}
			this.Model.SetValue("FNeedQty2", PPBOMCalQtyServiceHelper.CalNeedQty(this.Context, this.Model.DataObject, row), row);//应领量
			this.Model.SetValue("FMustQty", PPBOMCalQtyServiceHelper.CalMustQty(this.Context, this.Model.DataObject, row), row);//子项最少领料量
		}

		/// <summary>
		/// 发料方式 改变
		/// </summary>
		/// <param name="row">行索引</param>
		protected void IssueTypeChanged(int row)
		{
			// With issue type 7 the consumed quantity is forced to 0 instead of being computed.
			if (this.Model.GetValue<int>("FIssueType", row) == 7)
			{
				this.Model.SetValue("FConsumeQty", 0, row);
				if (this.Model.GetValue<int>("FMaterialType", row) != 2)// 如果物料类型不是变动件，则在制量也设置为 0
				{
					this.Model.SetValue("FWipQty", 0, row);
				}
			}
			else
			{
				// Any other issue type computes consumed quantity and WIP from the row data.
				this.Model.SetValue("FConsumeQty", PPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, this.Model.DataObject, row), row);//已耗用量
				this.Model.SetValue("FWipQty", PPBOMCalQtyServiceHelper.CalWipQty(this.Context, this.Model.DataObject, row), row);//在制量
			}
		}

		/// <summary>
		/// 子项单位改变
		/// </summary>
		/// <param name="e"></param>
		protected void Unit2Changed(DataChangedEventArgs e)
		{
			// A unit set for the first time has no old unit to convert from, so the whole quantity
			// chain is recomputed from the current fraction.
			if (e.NewValue != null && e.OldValue == null)
			{// “子项单位”如果值由无到有变化，则“子项标准用量”=“母项数量”/“单位换算率”
				this.NummeratorChanged(e.Row);
			}
			// Only a switch from one real unit to another goes on to convert the fraction and the
			// fixed scrap. Clearing the unit does nothing further.
			if (e.NewValue == null || e.OldValue == null)
			{
				return;
			}
			long materialId = this.Model.GetValue<long>("FMaterialID2", e.Row);
			DynamicObject dynamicObjectItemValue3 = this.View.Model.GetValue<DynamicObject>("FMaterialID2", e.Row, null);
			// The key "msterID" is read as written from the row's material object.
			long masterId = dynamicObjectItemValue3.GetDynamicObjectItemValue<long>("msterID", 0L);
			UnitConvert unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, new GetUnitConvertRateArgs
			{
				MaterialId = materialId,
				MasterId = masterId,
				SourceUnitId = Convert.ToInt64(e.OldValue),
				DestUnitId = Convert.ToInt64(e.NewValue)
			});
			// If no conversion exists between the two units, the fraction and fixed scrap keep
			// their old values.
			if (unitConvert == null)
			{
				return;
			}

			decimal decNumerator = this.Model.GetValue<decimal>("FNumerator", e.Row);
			decimal decDenominator = this.Model.GetValue<decimal>("FDenominator", e.Row);

			// 换算率的分子分母要取绝对值
			decimal convertNumerator = Math.Abs(decNumerator * unitConvert.ConvertNumerator);
			decimal convertDenominator = Math.Abs(decDenominator * unitConvert.ConvertDenominator);

			long gcdNumerator, gcdDenominator;
			MFGServiceHelper.GetDecimalGcb(this.Context, convertNumerator, convertDenominator, out gcdNumerator, out gcdDenominator);
			// Only values that differ are written back, denominator first and then numerator.
			if (Convert.ToDecimal(gcdDenominator) != decDenominator)
			{
				this.Model.SetValue("FDenominator", gcdDenominator, e.Row);
			}
			if (Convert.ToDecimal(gcdNumerator) != decNumerator)
			{
				this.Model.SetValue("FNumerator", gcdNumerator, e.Row);
			}

			decimal decFixedQty = this.Model.GetValue<decimal>("FFixScrapQty", e.Row);
			// The fixed scrap quantity is converted from the old unit to the new one. The
			// formatted text is then parsed back into a decimal.
			string fixedValue = unitConvert.ConvertAndFormatQty(decFixedQty);
			this.Model.SetValue("FFixScrapQty", Convert.ToDecimal(fixedValue), e.Row);
		}

		/// <summary>
		/// 子项最少领料量改变
		/// </summary>
		/// <param name="row"></param>
		protected void MustQtyChanged(int row)
		{
			decimal mustQty = this.Model.GetValue<decimal>("FMustQty", row);
			decimal baseMustQty = this.Model.GetValue<decimal>("FBaseMustQty", row);
			decimal pickedQty = this.Model.GetValue<decimal>("FPickedQty", row);
			decimal basePickedQty = this.Model.GetValue<decimal>("FBasePickedQty", row);
			decimal goodReturnQty = this.Model.GetValue<decimal>("FGoodReturnQty", row);
			decimal baseGoodReturnQty = this.Model.GetValue<decimal>("FBaseGoodReturnQty", row);
			decimal incDefectReturnQty = this.Model.GetValue<decimal>("FINCDefectReturnQty", row);
			decimal baseIncDefectReturnQty = this.Model.GetValue<decimal>("FBaseIncDefectReturnQty", row);
			decimal returnQty = this.Model.GetValue<decimal>("FReturnQty", row);
			decimal baseReturnQty = this.Model.GetValue<decimal>("FBaseReturnQty", row);
			// Not-yet-picked equals minimum minus picked, plus good and incoming-defect returns,
			// minus returns. For example, 100 - 60 + 5 + 2 - 10 = 37. The base-unit fields are
			// computed the same way on the next line.
			this.Model.SetValue("FNoPickedQty", mustQty - pickedQty + goodReturnQty + incDefectReturnQty - returnQty, row);
			this.Model.SetValue("FBaseNoPickedQty", baseMustQty - basePickedQty + baseGoodReturnQty + baseIncDefectReturnQty - baseReturnQty, row);
		}

		/// <summary>
		/// 子项已领料量改变
		/// </summary>
		/// <param name="row"></param>
		protected void ActualQtyChanged(int row)
		{
			decimal value = this.Model.GetValue<decimal>("FPickedQty", row);
			decimal pickedBaseQty = this.Model.GetValue<decimal>("FBasePickedQty", row);
			decimal rePickedQty = this.Model.GetValue<decimal>("FRePickedQty", row);
			decimal baseRePickedQty = this.Model.GetValue<decimal>("FBaseRepickedQty", row);
			decimal scrapQty = this.Model.GetValue<decimal>("FScrapQty", row);
			decimal baseScrapQty = this.Model.GetValue<decimal>("FBaseScrapQty", row);
			decimal goodReturnedQty = this.Model.GetValue<decimal>("FGoodReturnQty", row);
			decimal baseGoodReturnedQty = this.Model.GetValue<decimal>("FBaseGoodReturnQty", row);
			decimal incDefectReturnedQty = this.Model.GetValue<decimal>("FINCDefectReturnQty", row);
			decimal baseIncDefectReturnedQty = this.Model.GetValue<decimal>("FBaseIncDefectReturnQty", row);
			decimal prcDefectReturnQty = this.Model.GetValue<decimal>("FProcessDefectReturnQty", row);
			decimal basePrcDefectReturnQty = this.Model.GetValue<decimal>("FBasePrcDefectReturnQty", row);
			// Actual pick equals picked plus re-picked, minus scrap, good returns, incoming-defect
			// returns and process-defect returns. For example, 50 + 5 - 2 - 3 - 1 - 4 = 45. The
			// same sum is repeated in base units.
			this.Model.SetValue("FACTUALPICKQTY", value + rePickedQty - scrapQty - goodReturnedQty - incDefectReturnedQty - prcDefectReturnQty, row);
			this.Model.SetValue("FBASEACTUALPICKQTY", pickedBaseQty + baseRePickedQty - baseScrapQty - baseGoodReturnedQty - baseIncDefectReturnedQty - basePrcDefectReturnQty, row);
		}

		/// <summary>
		/// 计算使用率
		/// </summary>
		/// <param name="rowIndex"></param>
		protected void CalUseRate(int rowIndex)
		{
			int value = this.Model.GetValue<int>("FReplaceGroup", rowIndex);
			int isKeyItem = this.Model.GetValue<int>("FIsKeyItem", rowIndex);
			// Only an edit on a row with FIsKeyItem = 1 rebalances the group.
			if (isKeyItem != 1)
			{
				return;
			}
			// The group is every row sharing this ReplaceGroup value, the edited row included. A
			// group of one has nothing to rebalance.
			List<DynamicObject> list = ((this.Model.DataObject["PPBomEntry"] as DynamicObjectCollection)).Where((DynamicObject w) => w.GetDynamicObjectItemValue<int>("ReplaceGroup", 0) == value).ToList<DynamicObject>();
			if (list.Count <= 1)
			{
				return;
			}
			Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
			List<int> groupRowIndexes = (from x in list
							   select this.Model.GetRowIndex(entity, x)).ToList<int>();
			// The remaining indexes are the group's other rows, key and non-key alike.
			groupRowIndexes.Remove(rowIndex);
			int replacePriority = this.Model.GetValue<int>("FReplacePriority", rowIndex);
			decimal editedUseRate = this.Model.GetValue<decimal>("FUseRate", rowIndex);
			List<int> zeroRateKeyRows = new List<int>(groupRowIndexes.Count);
			decimal num = editedUseRate;
			foreach (int groupRowIndex in groupRowIndexes)
			{
				int otherIsKeyItem = this.Model.GetValue<int>("FIsKeyItem", groupRowIndex);
				int otherReplacePriority = this.Model.GetValue<int>("FReplacePriority", groupRowIndex);
				// Non-key rows with the same replace priority copy the edited rate.
				if (otherIsKeyItem == 0 && replacePriority == otherReplacePriority)
				{
					this.Model.SetValue("FUseRate", editedUseRate, groupRowIndex);
				}
				else if (otherIsKeyItem == 1)
				{
					// If the edited rate is 100, or only one other row exists, each other key row
					// gets the complement. For example, 60 leaves 40 and 100 leaves 0. Otherwise
					// their rates are summed, and rows at 0 or below are noted.
					if (editedUseRate != 100m && groupRowIndexes.Count > 1)
					{
						decimal otherUseRate = this.Model.GetValue<decimal>("FUseRate", groupRowIndex);
						num += otherUseRate;
						if (otherUseRate <= 0m)
						{
							zeroRateKeyRows.Add(groupRowIndex);
						}
					}
					else
					{
						this.Model.SetValue("FUseRate", 100m - editedUseRate, groupRowIndex);
					}
				}
			}
			// The remainder goes only to a single zero-rate key row. For example, edited 30 plus
			// others 50 and 0 gives 80, so that row gets 20. With two or more zero rows, nothing
			// is filled.
			if (zeroRateKeyRows.Count<int>() == 1 && num < 100m)
			{
				this.Model.SetValue("FUseRate", 100m - num, zeroRateKeyRows.FirstOrDefault<int>());
			}
		}

		/// <summary>
		/// 子项物料或供应组织值改变时联动设置其他字段的值
		/// </summary>
		/// <param name="row"></param>
		protected void Material2Changed(int row, string key)
		{
			EntryEntity entryEntity = this.Model.BillBusinessInfo.GetEntryEntity("FEntity");
			DynamicObject entityDataObject = this.View.Model.GetEntityDataObject(entryEntity, row);
			DynamicObject dynamicObjectItemValue = entityDataObject.GetDynamicObjectItemValue<DynamicObject>("MaterialID", null);
			// A row without a material object is left unchanged.
			if (dynamicObjectItemValue == null)
			{
				return;
			}
			//子项供应组织
			long childSupplyOrgId = Model.GetValue<long>("FChildSupplyOrgId", row);
			long fAuxPropId = entityDataObject.GetDynamicValue<long>("AuxPropID_Id", 0L);
			// The BOM key is set to the highest-version BOM for the master, supply org and
			// auxiliary property when this check passes, and to 0 otherwise.
			if (MFGServiceHelper.IsMaterialInvptyAffectPlan(Context, dynamicObjectItemValue.GetDynamicObjectItemValue("MsterId", 0L), childSupplyOrgId, 10003L, 0L))
			{
				// 如果是存货，则允许BOM表体中替代BOM编号为0 
				long num = BOGaldeRoHelper.GetHightVersionBomKey(this.Context, dynamicObjectItemValue.GetDynamicObjectItemValue("MsterId", 0L), childSupplyOrgId, fAuxPropId);
				base.View.Model.SetValue("FBomId2", num, row);
			}
			else
			{
				base.View.Model.SetValue("FBomId2", 0, row);
			}
			// The order type is a header value (row -1). Its bill-type parameters decide whether
			// the row follows the entrusted branch.
			string moType = Model.GetValue<string>("FMOType", -1);
			DynamicObject dynamicObject = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "MoBillTypeParaSetting", moType);
			if (dynamicObject.GetDynamicValue("IsEntrust", false))
			{
				// Entrusted orders clear the warehouse first. If the header's entrusting org is 0,
				// the row keeps the cleared warehouse and its current owner fields.
				Model.SetValue("FStockID", 0, row); // 生产仓库
				Model.SetValue("FStockLOCID", 0, row); // 仓位
				long entrustOrgId = Model.GetValue<long>("FEntrustOrgId", -1);
				if (entrustOrgId != 0)
				{
					Model.SetValue("FOwnerID", entrustOrgId, row); // 货主
					Model.SetValue("FSupplyOrg", entrustOrgId, row); // 供货组织
					Model.SetValue("FChildSupplyOrgId", entrustOrgId, row); // 子项供应组织
					Model.SetValue("FEntrustPickOrgId", entrustOrgId, row); // 委外领料操作组织
					Model.SetValue("FSupplyMode", "A", row); // 供料方式
					// A supply-org edit stops after the org fields are set; only a material edit
					// goes on to warehouse defaults.
					if (key.EqualsIgnoreCase("FChildSupplyOrgId"))
					{
						return;
					}
					// Looks up the entrusting org's pick warehouse for this material, falling back
					// to the stock settings when none is found or its STOCKID is 0. If both fail,
					// the warehouse stays cleared.
					DynamicObject materialStockFromProduce = MFGServiceHelper.GetMaterialStockFromProduce(Context, entrustOrgId, dynamicObjectItemValue.GetDynamicValue<long>("Id")); // 获取物料设置里默认领料仓库
					if (ObjectUtils.IsNullOrEmpty(materialStockFromProduce) || materialStockFromProduce.GetDynamicValue<long>("STOCKID") == 0)
					{
						materialStockFromProduce = MFGServiceHelper.GetMaterialStockFromStock(Context, entrustOrgId, dynamicObjectItemValue.GetDynamicValue<long>("Id"));
						if (!ObjectUtils.IsNullOrEmpty(materialStockFromProduce))
						{
							Model.SetValue("FStockID", materialStockFromProduce.GetDynamicValue<long>("STOCKID"), row);
							Model.SetValue("FStockLOCID", materialStockFromProduce.GetDynamicValue<long>("STOCKPLACEID"), row);
							return;
						}
					}
					else
					{
						Model.SetValue("FStockID", materialStockFromProduce.GetDynamicValue<long>("STOCKID"), row);
						Model.SetValue("FStockLOCID", materialStockFromProduce.GetDynamicValue<long>("STOCKPLACEID"), row);
						return;
					}
				}
			}
			else if (!key.EqualsIgnoreCase("FChildSupplyOrgId"))
			{
				Model.SetValue("FStockID", 0, row); // 生产仓库
				Model.SetValue("FStockLOCID", 0, row); // 仓位
				// Takes the first production-settings row's pick warehouse and bin. If it is
				// missing or 0, the first stock-settings row is used, and if that is missing too,
				// both stay 0.
				DynamicObject materialProduceFirst = dynamicObjectItemValue.GetDynamicValue<DynamicObjectCollection>("MaterialProduce").FirstOrDefault<DynamicObject>();
				if (ObjectUtils.IsNullOrEmpty(materialProduceFirst) || materialProduceFirst.GetDynamicValue<long>("PickStockId_Id") == 0)
				{
					DynamicObject materialStockFirst = dynamicObjectItemValue.GetDynamicValue<DynamicObjectCollection>("MaterialStock").FirstOrDefault<DynamicObject>();
					if (!ObjectUtils.IsNullOrEmpty(materialStockFirst))
					{
						Model.SetValue("FStockID", materialStockFirst.GetDynamicValue<long>("StockId_Id"), row); // 生产仓库
						Model.SetValue("FStockLOCID", materialStockFirst.GetDynamicValue<long>("StockPlaceId_Id"), row); // 仓位
						return;
					}
				}
				else
				{
					Model.SetValue("FStockID", materialProduceFirst.GetDynamicValue<long>("PickStockId_Id"), row); // 生产仓库
					Model.SetValue("FStockLOCID", materialProduceFirst.GetDynamicValue<long>("PickBinId_Id"), row); // 仓位
				}
			}
		}

		/// <summary>
		/// 根据物料计划页签的计划模式设置 行【生产批号】值
		/// </summary>
		/// <param name="row"></param>
		protected void MaterialChanged(int row)
		{
			EntryEntity entryEntity = Model.BillBusinessInfo.GetEntryEntity("FEntity");
			DynamicObject entityRowData = View.Model.GetEntityDataObject(entryEntity, row);
			DynamicObject materialInfo = (entityRowData["MaterialID"] as DynamicObject);
			// Rows without a material, or whose plan policy has no id, keep their current FMTONO.
			if (materialInfo.IsNullOrEmpty())
			{
				return;
			}
			DynamicObject materialPlan = (materialInfo["MaterialPlan"] as DynamicObjectCollection).FirstOrDefault();
			DynamicObject mfgPolicy = materialPlan.GetDynamicValue<DynamicObject>("MfgPolicyId");
			string materialType = entityRowData.GetDynamicValue<string>("MOType_Id");
			string policyID = mfgPolicy.GetDynamicValue<string>("Id");
			if (ObjectUtils.IsNullOrEmpty(policyID))
			{
				return;
			}
			FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(Context, "PLN_MANUFACTUREPOLICY");
            // The policy form's metadata supplies the object type for a cached load of the policy
            // by id.
            DynamicObject policy = BusinessDataServiceHelper.LoadFromCache(Context, new object[] { policyID }, meta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
			string planMode = policy.GetDynamicValue<string>("PlanMode");
			// Plan modes "1" and "2" copy the production order's FMTONO into the row. Any other
			// mode clears it.
			if (planMode.Equals("1") || planMode.Equals("2"))
			{
				long moEntryId = Model.GetValue<long>("FMOEntryID");
				DynamicObject moData = GetMoData(moEntryId);
				// If no order entry matches, FMTONO is left as it was rather than cleared.
				if (moData == null)
				{
					return;
				}
				View.Model.SetValue("FMTONO", moData.GetDynamicValue<string>("FMTONO"), row);
			}
			else
			{
				View.Model.SetValue("FMTONO", string.Empty, row);
			}
		}

		/// <summary>
		/// 根据生产订单分录内码获取生产订单数据
		/// </summary>
		/// <param name="moEntryId"></param>
		/// <returns></returns>
		protected DynamicObject GetMoData(long moEntryId)
		{
			var moData = new List<string>();
			moData.Add("FMTONO as FMTONO");// 生产批号
			QueryBuilderParemeter moParemeter = new QueryBuilderParemeter
			{
				FormId = "PRD_MO",
				SelectItems = SelectorItemInfo.CreateItems(moData.ToArray()),
				FilterClauseWihtKey = string.Format(" FTreeEntity_FEntryId={0} ", moEntryId)
			};
			// Returns null when no order entry matches the id, because only the first row is
			// taken.
			return MFGServiceHelper.GetDynamicObjectCollection(Context, moParemeter).FirstOrDefault();
		}

		/// <summary>
		/// 是否可修改“物料属性”字段
		/// </summary>
		/// <param name="e"></param>
		protected bool IsCanBCTypeUpdate(BeforeUpdateValueEventArgs e)
		{
			bool result = true;
			// Web API calls skip every check here, including the reset of picked quantity and WIP.
			if (Context.ServiceType == WebType.WEBAPI)
				return result;

			int matType = this.View.Model.GetValue<int>("FMaterialType", e.Row);
			int newMatType = 0;
			int.TryParse(Convert.ToString(e.Value), out newMatType);
			// Changing from type 1 or 2 to 3 is refused. The old type is written back, and on the
			// change form the proxy type field is refreshed too.
			if (matType == 1 || matType == 2)
			{
				if (newMatType == 3)
				{
					View.ShowErrMessage(ResManager.LoadKDString("标准件或返还件不允许修改为替代件！", "015078000002317", SubSystemType.MFG), "");
					this.View.Model.SetValue("FMaterialType", matType, e.Row);
					result = false;
					if (this.View.BusinessInfo.GetForm().Id.Equals("PRD_PPBOMChange"))
                    {
						View.UpdateView("FProxyMaterialType", e.Row);
                    }
				}
			}
			// Moving from type 2 to 1 is allowed but zeroes picked quantity and WIP before the new
			// type is stored.
			if (matType == 2 && newMatType == 1)//变动件改为标准件
			{
				this.View.Model.SetValue("FPICKEDQTY", 0, e.Row);//已领料
				this.View.Model.SetValue("FWIPQTY", 0, e.Row);//在制量
			}
			return result;
		}

		/// <summary>
		/// 是否可以修改“需求日期”
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		protected bool IsCanNeedDateUpdate(BeforeUpdateValueEventArgs e)
		{
			bool result = true;
			DateTime oldDate = this.Model.GetValue<DateTime>("FNeedDate2", e.Row, DateTime.Today);
			DateTime newData;
			// Text that does not parse as a date is treated as missing and refused in the else
			// branch.
			if (DateTime.TryParse(Convert.ToString(e.Value), out newData))
			{
				// On the material list form the plan dates are loaded once and reused. On the
				// change form each row may point at a different order entry, so they are reloaded
				// every time.
				if (ListUtils.IsEmpty(MoPlanDate) || StringUtils.EqualsIgnoreCase(this.Model.BillBusinessInfo.GetForm().Id, "PRD_PPBOMChange"))
				{
					SetMoPlanDate(e.Row);
				}
				DateTime today = MFGServiceHelper.GetSysDate(this.Context);
				if (!ListUtils.IsEmpty(MoPlanDate))
				{
					// A later date is refused only while the plan finish date is today or later.
					// For example, finish tomorrow and need in two days is refused, while a finish
					// date already past allows any date.
					if (Convert.ToDateTime(MoPlanDate.FirstOrDefault()["FPlanFinishDate"]) >= today.BeginDateTimeOfDay() && newData > Convert.ToDateTime(MoPlanDate.FirstOrDefault()["FPlanFinishDate"]))
					{
						View.ShowErrMessage(ResManager.LoadKDString("需求日期不可晚于对应生产订单分录的计划完工日期！", "015078000002319", SubSystemType.MFG), "");
						result = false;
						View.UpdateView("FProxyNeedDate", e.Row);
					}
				}
				if (result)
				{
					// The workshop comes from the header on PRD_PPBOM and from FWorkshopID1 on
					// PRD_PPBOMChange. Any other form queries with 0.
					long workShopId = 0;
					if (this.View.BusinessInfo.GetForm().Id == "PRD_PPBOM")
					{
						workShopId = this.Model.GetValue<long>("FWorkshopID", -1, entityKey: "FBillHead");
					}
					else if (this.View.BusinessInfo.GetForm().Id == "PRD_PPBOMChange")
					{
						workShopId = this.Model.GetValue<long>("FWorkshopID1", -1);
					}
					List<long> lstWorkShopId = new List<long> { workShopId };
					// If the workshop calendar returns nothing for the date, the production org's
					// calendar is tried next.
					DynamicObjectCollection isWorkDay = IxbeNo.MFG.ServiceHelper.ENG.CalendarServiceHelper.GetIsWorkDay(base.Context, lstWorkShopId, 2, new DateTime?(newData));
					if (isWorkDay == null || isWorkDay.Count() == 0)
					{
						var orgId = this.Model.GetValue<long>("FPrdOrgId", -1);
						List<long> orgIdList = new List<long> { orgId };
						isWorkDay = IxbeNo.MFG.ServiceHelper.ENG.CalendarServiceHelper.GetIsWorkDay(base.Context, orgIdList, 1, new DateTime?(newData));
					}
					// 判断需求日期是否在工作日历域内
					if (isWorkDay == null || isWorkDay.Count() == 0)
					{
						View.ShowErrMessage(ResManager.LoadKDString("未找到对应生产车间或生产组织的工作日历！", "015078000002320", SubSystemType.MFG), "");
						// Returns false without its own refresh. The caller still re-renders the
						// field, because it cancels on false.
						return false;
					}
					// The date passes if any returned calendar record has fisworktime = 1.
					var selected = from w in isWorkDay.AsEnumerable()
								   where w.GetDynamicObjectItemValue<int>("fisworktime", 0) == 1
								   select w;
					if (selected.Count() == 0)
					{
						View.ShowErrMessage(ResManager.LoadKDString("需求日期需落在生产车间或生产组织的工作日历内！", "015078000002321", SubSystemType.MFG), "");
						result = false;
						View.UpdateView("FProxyNeedDate", e.Row);
					}
				}
			}
			else
			{
				View.ShowErrMessage(ResManager.LoadKDString("需求日期必录！", "015078000002318", SubSystemType.MFG), "");
				result = false;
				View.UpdateView("FProxyNeedDate", e.Row);
			}
			return result;
		}

		/// <summary>
		/// 是否可以修改用量类型字段
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		protected bool IsCanNeedDosageType(BeforeUpdateValueEventArgs e)
		{
			bool result = true;
			// Only dosage type 3 is refused. Unparseable input becomes 0 and is accepted.
			int matType = this.View.Model.GetValue<int>("FDOSAGETYPE", e.Row);

			int newMatType = 0;
			int.TryParse(Convert.ToString(e.Value), out newMatType);
			if (newMatType == 3)
			{
				View.ShowErrMessage(ResManager.LoadKDString("用料清单分录行不允许改为阶梯,请重新选择！", "015078000003406", Kingdee.BOS.Resource.SubSystemType.MFG), "");
				// The old type is written back before refusing; only the change form also
				// refreshes its proxy field.
				this.View.Model.SetValue("FDOSAGETYPE", matType, e.Row);
				result = false;
				if (this.View.BusinessInfo.GetForm().Id.Equals("PRD_PPBOMChange"))
				{
					View.UpdateView("FProxyDosageType", e.Row);
				}
				return result;
			}

			return result;
		}

		/// <summary>
		/// 是否可以修改“变动损耗率”%字段
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		protected bool IsCanUpdScrapRate(BeforeUpdateValueEventArgs e)
		{
			bool result = true;
			decimal oldScrapRate = this.View.Model.GetValue<int>("FScrapRate", e.Row);
			decimal newScrapRate = decimal.Zero;
			decimal.TryParse(Convert.ToString(e.Value), out newScrapRate);
			// Only exactly 100 is checked, and it is refused only when the LossFormula parameter
			// for the main org is 2 (default 1), since 1/(1-rate) would divide by zero.
			if (newScrapRate == 100)
			{
				long org = MFGBillUtil.GetMainOrgId<long>(this.View);
				int lossFormula = MFGServiceHelper.GetSystemProfile<int>(this.Context, org, "MFG_EngParameter", "LossFormula", 1);
				if (lossFormula == 2)
				{
					View.ShowErrMessage(ResManager.LoadKDString("当损耗率公式为:1/(1-损耗率)时，变动损耗不能为100%！", "015078000002323", SubSystemType.MFG), "");
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// 设置主页签 默认FNeedDate2 值
		/// </summary>
		/// <param name="row"></param>
		protected void SetNeedDateDef(int row)
		{
			// Uses the same loading rule as IsCanNeedDateUpdate and shares the loaded dates with
			// it.
			if (ListUtils.IsEmpty(MoPlanDate) || StringUtils.EqualsIgnoreCase(this.Model.BillBusinessInfo.GetForm().Id, "PRD_PPBOMChange"))
			{
				SetMoPlanDate(row);
			}
			if (!ListUtils.IsEmpty(MoPlanDate))
			{
				// The default need date is the order's plan start date. If no order entry is
				// found, FNeedDate2 is left unset.
				this.Model.SetValue("FNeedDate2", Convert.ToDateTime(MoPlanDate.FirstOrDefault()["FPlanStartDate"]), row);
			}
		}

		/// <summary>
		/// 设置FOWNERID的默认值
		/// </summary>
		/// <param name="e"></param>
		protected void SetOwnerId(CreateNewEntryEventArgs e)
		{
			// Fills owner fields only when the owner type is an organisation and no owner is set
			// yet. A row with an owner keeps it.
			if (this.Model.GetValue<string>("FOWNERTYPEID", e.Row, "").Equals("BD_OwnerOrg", System.StringComparison.InvariantCultureIgnoreCase)
				&& this.Model.GetValue<long>("FOWNERID", e.Row) == 0)
			{
				// Both the owner and the group-by owner take the header's production org.
				this.Model.SetValue("FOWNERID", this.Model.GetValue<long>("FPRDORGID"), e.Row);
				this.Model.SetValue("FGroupByOwnerId", this.Model.GetValue<long>("FPRDORGID"), e.Row);
			}
		}

		/// <summary>
		/// 设置替代组
		/// </summary>
		private void SetReplaceGroup()
		{
			DynamicObjectCollection bomEntry = this.View.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;

			// The helper rewrites ReplaceGroup on the row objects, so each row's field is
			// refreshed afterwards to show the new values.
			SubStituteServiceHelper.SetReplaceGroupValue(this.Context, bomEntry);

			// 替代组重新赋值后，刷新界面UI
			foreach (DynamicObject materialInfo in bomEntry)
			{
				this.View.UpdateView("FReplaceGroup", bomEntry.IndexOf(materialInfo));
			}
		}

		protected void SetMoPlanDate(int row = -1)
		{
			long moId = 0;
			long moEntryId = 0;
			// The material list form reads the order id and entry id from the header. Other forms
			// read them from the given row, and the default -1 reads the header.
			if (this.View.BusinessInfo.GetForm().Id.Equals("PRD_PPBOM"))
			{
				moId = this.Model.GetValue<long>("FMoId", -1, entityKey: "FBillHead");
				moEntryId = this.Model.GetValue<long>("FMOEntryID", -1, entityKey: "FBillHead");
			}
			else
			{
				moId = this.Model.GetValue<long>("FMoId1", row);
				moEntryId = this.Model.GetValue<long>("FMoEntryId1", row);
			}

			var moData = new string[] { "FPlanStartDate", "FPlanFinishDate" };
			// Both FID and FEntryID must match, so the result holds at most the dates of that one
			// order entry.
			var filter = string.Format("{0}={1} AND {2}={3} ", "FID", moId.ToString(), "FEntryID", moEntryId.ToString());
			QueryBuilderParemeter moParemeter = new QueryBuilderParemeter
			{
				FormId = "PRD_MO",
				SelectItems = SelectorItemInfo.CreateItems(string.Join(",", moData)),
				FilterClauseWihtKey = filter
			};
			// Overwrites the shared field. An empty result makes SetNeedDateDef skip the default
			// and IsCanNeedDateUpdate skip the finish-date check.
			MoPlanDate = MFGServiceHelper.GetDynamicObjectCollection(Context, moParemeter);
		}
		#endregion
	}
}
