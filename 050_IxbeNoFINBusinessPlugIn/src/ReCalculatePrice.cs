/*
 * Rescales an entry row's price when its pricing unit changes. It picks the tax-inclusive or
 * tax-exclusive price field from the header tax flag. It then asks the unit conversion service for
 * the rate from the new unit to the old unit for that row's material. Finally it writes the
 * converted price back to the same row and runs the field's update service.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD.ServiceArgs;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 分录重算价格
    /// </summary>
    public class ReCalculatePrice
    {
		private const string FPRICEUNITID = "FPRICEUNITID";
		private const string FMATERIALID = "FMATERIALID";
		private const string FISTAX = "FISTAX";

		/// <summary>
		/// 按计价单位换算价格
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="billView"></param>
		/// <param name="e"></param>
		/// <param name="FTaxPrice"></param>
		/// <param name="FPrice"></param>
		public static void UnitIdChangeReCalPrice(Context ctx, IBillView billView, DataChangedEventArgs e, string FTaxPrice, string FPrice)
		{
			// FISTAX is read without a row index, so one header flag picks the price field for
			// every row.
			bool isTax = Convert.ToBoolean(billView.Model.GetValue(FISTAX));
			// 确定物料、单位发生变化的行，再判断发票类型（是否含税），确定按单位换算的字段
			// 分录单行重置
			var objMaterial = billView.Model.GetValue(FMATERIALID, e.Row) as DynamicObject;
			// Rows without a material are left untouched.
			if (objMaterial == null)
			{
				return;
			}
			// When the unit is first set or is cleared, there is no old/new pair to convert
			// between, so the price is kept.
			if (e.NewValue == null || e.OldValue == null)
			{ return; }
			var MaterailID = Convert.ToInt64(objMaterial["Id"]);
			// take the field according to if tax
			var priceField = isTax ? FTaxPrice : FPrice;
			// priceUnit id
			var priceUnitId = Convert.ToInt64(e.NewValue);
			var oldPriceUnitId = Convert.ToInt64(e.OldValue);
			// call service and update the real price
			GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
			// The new unit is the source and the old unit is the destination, and the existing
			// price is converted along that direction.
			getUnitConvertRateArgs.SourceUnitId = priceUnitId;
			getUnitConvertRateArgs.DestUnitId = oldPriceUnitId;
			getUnitConvertRateArgs.MaterialId = MaterailID;
			var unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(ctx, getUnitConvertRateArgs);
			// If no conversion rate is found, the price stays as it was.
			if (unitConvert != null)
			{
				var oldValue = Convert.ToDecimal(billView.Model.GetValue(priceField, e.Row));
				var newValue = unitConvert.ConvertQty(oldValue, string.Empty);
				billView.Model.SetValue(priceField, newValue, e.Row);
				// Runs the price field's update actions for this row, as after a manual edit.
				billView.InvokeFieldUpdateService(priceField, e.Row);
			}
		}

		/// <summary>
		/// Returns true only when changeKey equals FPRICEUNITID, ignoring case.
		/// </summary>
		private bool CheckIsContinue(string changeKey)
		{
			bool flag = false;
			if (StringUtils.EqualsIgnoreCase(changeKey, FPRICEUNITID))
			{
				flag = true;
			}
			return flag;
		}
	}
}
