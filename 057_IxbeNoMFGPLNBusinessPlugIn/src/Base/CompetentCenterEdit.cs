/*
 * Keeps each entry row's FQty in step with the header values FCenterStdHour and FCenterSource and
 * the row's FMtrlStdHour, computing FQty as centerHour × sourceQty ÷ FMtrlStdHour. Changing a
 * row's material first derives FMtrlStdHour from the material's production data and then computes
 * that row's FQty. Changing either header value recomputes every row. Editing FMtrlStdHour
 * recomputes only that row. A nonpositive divisor sets FQty to 0 in the header and FMtrlStdHour
 * cases, but in the material case it returns early and leaves FQty as it was.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// <see cref="Description"> 能力中心单据插件</see>
    /// </summary>
    [Description("能力中心单据插件")]
    public class CompetentCenterEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// <see cref="Description"> 数据改变事件</see>
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // The field key picks one of three recalculations; any other field gets only the base
            // handling.
            switch (e.Field.Key)
            {
                case "FMaterialId":
                    {
                        #region 物料改变也需要更换单位换算
                        int iRow = e.Row;
                        var entity = this.View.BusinessInfo.GetEntity("FEntity");
                        var dyEntry = this.Model.GetEntityDataObject(entity, iRow);
                        // Header values are read once; a missing value defaults to 0, which makes
                        // the computed FQty 0 below.
                        decimal sourceQty = MFGBillUtil.GetValue<decimal>(this.Model, "FCenterSource", defValue: 0);
                        decimal centerhour = MFGBillUtil.GetValue<decimal>(this.Model, "FCenterStdHour", defValue: 0);
                        var material = dyEntry.GetDynamicObjectItemValue("MaterialId", default(DynamicObject));
                        // A row without a material keeps its current FMtrlStdHour and FQty.
                        if (material.IsNullOrEmptyOrWhiteSpace())
                        {
                            return;
                        }

                        // Only the first production-data row of the material is used.
                        var mtrProductData = material.GetDynamicObjectItemValue("MaterialProduce", default(DynamicObjectCollection)).FirstOrDefault();
                        var unitConvertDenominator = mtrProductData.GetDynamicObjectItemValue("PerUnitStandHour", 0M);
                        var standHourUnitID = Convert.ToInt32(mtrProductData.GetDynamicObjectItemValue("StandHourUnitId", "1"));

                        // Example: PerUnitStandHour 12 and StandHourUnitId 3 give FMtrlStdHour 4;
                        // the "1" default for the unit id leaves the value unchanged.
                        unitConvertDenominator /= standHourUnitID;

                        // The derived value is written before the guard, so the row shows it even
                        // when it is 0 or negative.
                        this.View.Model.SetValue("FMtrlStdHour", unitConvertDenominator, e.Row);

                        // 除数不能为0
                        if (unitConvertDenominator <= 0)
                        {
                            return;
                        }
                        
                        // Example: FCenterStdHour 8, FCenterSource 2 and FMtrlStdHour 4 give FQty
                        // 8 × 2 ÷ 4 = 4.
                        this.View.Model.SetValue("FQty", centerhour * sourceQty / unitConvertDenominator, e.Row);
                        #endregion
                    }
                    break;

                case "FCenterStdHour":
                case "FCenterSource":
                    {
                        #region 能力中心标准 能力中心标准占用一修改，明细的换算分子修改
                        if (e.NewValue == e.OldValue)
                        {
                            return;
                        }
                        var entity = this.View.BusinessInfo.GetEntity("FEntity");
                        // Every entry row is recomputed because both header values feed each row's
                        // FQty.
                        var dyEntryRows = this.View.Model.GetEntityDataObject(entity);
                        decimal sourceQty = MFGBillUtil.GetValue<decimal>(this.Model, "FCenterSource", defValue: 0);
                        decimal centerHour = MFGBillUtil.GetValue<decimal>(this.Model, "FCenterStdHour", defValue: 0);
                        
                        foreach (var item in dyEntryRows)
                        {
                            // The row's position in the collection is the row index passed to
                            // SetValue.
                            int index = dyEntryRows.IndexOf(item);
                            var unitConvertDenominator = item.GetDynamicObjectItemValue("MtrlStdHour", 0M);
                            // Any nonpositive factor zeroes the row's FQty instead of dividing;
                            // for example, FCenterSource 0 gives FQty 0 on every row.
                            if (unitConvertDenominator <= 0 || centerHour <= 0 || sourceQty <= 0)
                            {
                                // 除数不能为0
                                this.View.Model.SetValue("FQty", 0, index);
                            }
                            else
                            {
                                this.View.Model.SetValue("FQty", centerHour * sourceQty / unitConvertDenominator, index);
                            }
                        }
                        #endregion
                    }
                    break;

                case "FMtrlStdHour":
                    {
                        #region 换算分子修改，标准能力/换算分子=标准占用一
                        if (e.OldValue != e.NewValue)
                        {
                            int iRow = e.Row;
                            var entity = this.View.BusinessInfo.GetEntity("FEntity");
                            var dyEntry = this.View.Model.GetEntityDataObject(entity, iRow);
                            decimal sourceQty = MFGBillUtil.GetValue<decimal>(this.Model, "FCenterSource", defValue: 0);
                            decimal centerhour = MFGBillUtil.GetValue<decimal>(this.Model, "FCenterStdHour", defValue: 0);
                            // The divisor is taken from the event's new value rather than read
                            // back from the row.
                            decimal changeValue = Convert.ToDecimal(e.NewValue);

                            // 除数不能为0
                            if (changeValue <= 0)
                            {
                                this.View.Model.SetValue("FQty", 0, e.Row);
                            }
                            else
                            {
                                this.View.Model.SetValue("FQty", centerhour * sourceQty / changeValue, e.Row);
                            }
                        }
                        #endregion
                    }
                    break;
            }
        }
    }
}
